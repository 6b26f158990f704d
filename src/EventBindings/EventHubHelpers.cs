/*
 * Adapts a WinEventHub to F# callers. HubEventForwarder is an F# function that passes each
 * HubEvent to the hub's Dispatch. HubSubscriptionToken is the IDisposable handed back for one
 * subscription id; disposing it removes that id from the hub's subscriptions.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
  internal static class EventHubHelpers
  {
    [Serializable]
    internal sealed class HubEventForwarder : FSharpFunc<HubEvent, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WinEventHub Hub;

      [DebuggerNonUserCode]
      internal HubEventForwarder(WinEventHub hub)
      {
        this.Hub = hub;
      }

      public override Unit Invoke(HubEvent evt)
      {
        Hub.Dispatch(evt);
        // F# represents unit as null, so this is the normal return value.
        return null;
      }
    }

    [Serializable]
    internal sealed class HubSubscriptionToken : IDisposable
    {
      public WinEventHub Hub;
      public int SubscriptionId;

      [DebuggerNonUserCode]
      internal HubSubscriptionToken(WinEventHub hub, int subscriptionId)
      {
        this.Hub = hub;
        this.SubscriptionId = subscriptionId;
      }

      void IDisposable.Dispose()
      {
        // rebuild runs only when Remove reports that something was removed, so disposing a token
        // whose id is already gone leaves the hub untouched.
        if (Hub.subscriptions.Remove(SubscriptionId))
        {
          Hub.rebuild();
        }
      }
    }
  }
}
