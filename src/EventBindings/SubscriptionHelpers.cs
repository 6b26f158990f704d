/*
 * Closures that manage the lifetime of one QueuedSubscription. ActivationHandler checks
 * Owner.active() and, if it is true, calls the supplied subscribe function and stores the returned
 * IDisposable in Owner.subscription. It passes subscribe an ActiveCheck bound to the same owner,
 * so the subscriber can ask again later whether the owner is still active. Unsubscriber later
 * disposes whatever is stored and clears the field. DisposeAction is the stateless function that
 * performs that disposal.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
  internal static partial class SubscriptionHelpers
  {
    [Serializable]
    internal sealed class ActivationHandler : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QueuedSubscription Owner;
      public FSharpFunc<FSharpFunc<Unit, bool>, IDisposable> subscribe;

      [DebuggerNonUserCode]
      internal ActivationHandler(QueuedSubscription owner, FSharpFunc<FSharpFunc<Unit, bool>, IDisposable> subscribe)
      {
        this.Owner = owner;
        this.subscribe = subscribe;
      }

      public override Unit Invoke(Unit unit)
      {
        // When the owner is inactive, subscribe is never called and Owner.subscription keeps its
        // previous value.
        if (Owner.active())
        {
          Owner.subscription = FSharpOption<IDisposable>.Some(subscribe.Invoke(new ActiveCheck(Owner)));
          return null;
        }
        return null;
      }
    }

    [Serializable]
    internal sealed partial class ActiveCheck : FSharpFunc<Unit, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public QueuedSubscription Owner;

      [DebuggerNonUserCode]
      internal ActiveCheck(QueuedSubscription owner)
      {
        this.Owner = owner;
      }

      /// <summary>
      /// Re-reads active() on every call instead of caching it, so the answer follows the owner's
      /// current state.
      /// </summary>
      public override bool Invoke(Unit unit)
      {
        return Owner.active();
      }
    }

    [Serializable]
    internal sealed class Unsubscriber : FSharpFunc<Unit, Unit>
    {
      public QueuedSubscription Owner;

      [DebuggerNonUserCode]
      internal Unsubscriber(QueuedSubscription owner)
      {
        this.Owner = owner;
      }

      public override Unit Invoke(Unit unit)
      {
        // Iterate does nothing when subscription is None, so Unsubscriber may run before
        // activation or more than once.
        OptionModule.Iterate<IDisposable>(DisposeAction.Instance, Owner.subscription);
        // null is F# None, so the owner is left with no stored subscription.
        Owner.subscription = null;
        return null;
      }
    }

    [Serializable]
    internal sealed class DisposeAction : FSharpFunc<IDisposable, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeAction()
      {
      }

      public override Unit Invoke(IDisposable value)
      {
        value.Dispose();
        return null;
      }

      /// <summary>
      /// One shared instance is enough because DisposeAction holds no state.
      /// </summary>
      internal static readonly DisposeAction Instance = new DisposeAction();
    }
  }
}
