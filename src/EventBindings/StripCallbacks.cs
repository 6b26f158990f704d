/*
 * These F# function objects are closures over a Qualerel.WindowGroup (@this) and a few captured
 * values, and they drive a tab strip's window handling. The main flow is taskbar ordering. The
 * timer callback checks the group state and asks TaskbarOrderPolicy.decide whether to wait, ignore
 * or execute. On execute it starts TaskbarAppId.orderActive with a cancellation token. The
 * activation and completion closures then record the finished (front, members) pair back on the
 * group through invokeAsync. The other closures are predicates, selectors and actions for z-order
 * insertion, caption-drag registration, snapshots, presence lookup and desktop-switch prediction,
 * all reading or writing shared WindowGroup fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using FsWindow = Qualerel.Window;
namespace EventBindings
{
  internal static partial class StripCallbacks
  {
    internal sealed partial class TaskbarOrderTimerCallback : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Runs when the taskbar-order timer fires, so taskbarOrderTimer is cleared first. Every path
      /// that neither reschedules nor starts work, and is not an Ignore or a failed member check,
      /// ends by calling cancelTaskbarOrder.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        (@this).taskbarOrderTimer = null;
        // Ordering proceeds only while it is enabled, the group is not destroyed and the desktop
        // is shown; otherwise the pending order is cancelled at the bottom.
        if (((@this).taskbarOrderEnabled && !(@this).isDestroyed.value) && (@this).desktopShown)
        {
          FSharpOption<Tuple<IntPtr, FSharpSet<IntPtr>>> observed = (@this).taskbarOrderObserved;
          // An F# None option is represented as null, so a missing observation skips to the cancel
          // call below.
          if (observed != null)
          {
            FSharpOption<Tuple<IntPtr, FSharpSet<IntPtr>>> current = observed;
            FSharpSet<IntPtr> observedMembers = current.Value.Item2;
            FSharpList<IntPtr> windowList;
            Qualerel.Set2<IntPtr> windows = (@this).windows;
            // The live window set is copied into a list and rebuilt as an F# set, so the
            // comparison below is set equality and ignores order.
            windowList = new Qualerel.List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(windows.@set.ToList<IntPtr>())).listValue;
            // The observed member set must still equal the group's current windows; if a window
            // was added or removed since the observation, control falls through to
            // cancelTaskbarOrder.
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<IntPtr>>(observedMembers, SetModule.OfList<IntPtr>(windowList)))
            {
              FSharpSet<IntPtr> members = current.Value.Item2;
              IntPtr front = current.Value.Item1;
              // The policy gets the settle time, the time of the last change, the strip clock's
              // elapsed milliseconds, the observed front and members, and the last completed
              // order, and from these returns Ignore, Wait or Execute.
              Qualerel.TaskbarOrderPolicy.Decision decision = Qualerel.TaskbarOrderPolicy.decide<IntPtr>((@this).taskbarOrderSettleMs, (@this).taskbarOrderChangedAt, (@this).stripClock.ElapsedMilliseconds, front, members, (@this).taskbarOrderCompleted);
              // An Ignore decision returns without cancelling, so any other state on the group is
              // left as it is.
              if (!(decision is Qualerel.TaskbarOrderPolicy.Decision.IgnoreCase))
              {
                if (!(decision is Qualerel.TaskbarOrderPolicy.Decision.ExecuteCase))
                {
                  // Any decision that is neither Ignore nor Execute is treated as Wait, and the
                  // timer is rescheduled with the delay it carries.
                  Qualerel.TaskbarOrderPolicy.Decision.Wait wait = (Qualerel.TaskbarOrderPolicy.Decision.Wait)decision;
                  (@this).scheduleTaskbarOrder(wait.item);
                  return null;
                }
                // On Execute, every observed member must pass isSameWindow. If any fails, the
                // callback returns without starting work and without cancelling.
                bool allKnown = SeqModule.ForAll<IntPtr>(new StripCallbacks.SameWindowPredicate(@this), members);
                if (allKnown)
                {
                  CancellationTokenSource cancellationTokenSource;
                  // A fresh token source is created per run and stored in taskbarOrderWork, so a
                  // later cancel can stop this run's orderActive call and its completion.
                  cancellationTokenSource = new CancellationTokenSource();
                  CancellationToken token = cancellationTokenSource.Token;
                  (@this).taskbarOrderCompleted = null;
                  (@this).taskbarOrderWork = FSharpOption<CancellationTokenSource>.Some(cancellationTokenSource);
                  // The requested order is front followed by the cached z-order with front
                  // removed. For example, z-order [a; b; c] with front b gives [b; a; c].
                  FSharpList<IntPtr> others = ListModule.Filter<IntPtr>(new StripCallbacks.FrontWindowFilter(front), (@this).zorderCell.value.listValue);
                  FSharpList<IntPtr> order = FSharpList<IntPtr>.Cons(front, others);
                  // The TaskbarOrderActivation closure captures the same members, front and token,
                  // so the completion it queues can be matched to this run.
                  Qualerel.TaskbarAppId.orderActive(token, order, new StripCallbacks.TaskbarOrderActivation(@this, members, front, token));
                  return null;
                }
                return null;
              }
              return null;
            }
          }
          (@this).cancelTaskbarOrder();
          return null;
        }
        (@this).cancelTaskbarOrder();
        return null;
      }
    }

    /// <summary>
    /// Predicate for SeqModule.ForAll over the observed members; it defers each handle to the
    /// group's isSameWindow check.
    /// </summary>
    [Serializable]
    internal sealed class SameWindowPredicate : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SameWindowPredicate(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr hwnd)
      {
        return (@this).isSameWindow(hwnd);
      }
    }

    /// <summary>
    /// Keeps every handle that differs from front, so ListModule.Filter drops all occurrences of
    /// front from the z-order list.
    /// </summary>
    [Serializable]
    internal sealed class FrontWindowFilter : FSharpFunc<IntPtr, bool>
    {
      public IntPtr front;
      [DebuggerNonUserCode]
      internal FrontWindowFilter(IntPtr front)
      {
        (this).front = front;
      }

      public override bool Invoke(IntPtr h)
      {
        return h != (this).front;
      }
    }

    /// <summary>
    /// Callback handed to TaskbarAppId.orderActive. It does no work itself and only queues a
    /// TaskbarOrderCompletion through the group's invokeAsync.
    /// </summary>
    [Serializable]
    internal sealed class TaskbarOrderActivation : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;
      public FSharpSet<IntPtr> members;
      public IntPtr front;
      public CancellationToken token;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TaskbarOrderActivation(Qualerel.WindowGroup @this, FSharpSet<IntPtr> members, IntPtr front, CancellationToken token)
      {
        this.@this = @this;
        this.members = members;
        this.front = front;
        this.token = token;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        (@this).invokeAsync(new StripCallbacks.TaskbarOrderCompletion(@this, members, front, token));
        return null;
      }
    }

    /// <summary>
    /// Queued through invokeAsync. It stores (front, members) in taskbarOrderCompleted, which the
    /// timer callback passes to TaskbarOrderPolicy.decide on later ticks.
    /// </summary>
    [Serializable]
    internal sealed class TaskbarOrderCompletion : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;
      public FSharpSet<IntPtr> members;
      public IntPtr front;
      public CancellationToken token;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TaskbarOrderCompletion(Qualerel.WindowGroup @this, FSharpSet<IntPtr> members, IntPtr front, CancellationToken token)
      {
        this.@this = @this;
        this.members = members;
        this.front = front;
        this.token = token;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // A cancelled token, disabled ordering or a destroyed group discards the result, so a run
        // superseded by cancelTaskbarOrder never records a completion.
        if ((token.IsCancellationRequested || !(@this).taskbarOrderEnabled) || (@this).isDestroyed.value)
          return null;
        (@this).taskbarOrderCompleted = FSharpOption<Tuple<IntPtr, FSharpSet<IntPtr>>>.Some(Tuple.Create<IntPtr, FSharpSet<IntPtr>>(front, members));
        return null;
      }
    }

    /// <summary>
    /// True only for handles that are not in the group's windows and are not minimized; isMinimized
    /// is called only for non-members.
    /// </summary>
    [Serializable]
    internal sealed class UnmanagedNotMinimizedPredicate : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal UnmanagedNotMinimizedPredicate(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h)
      {
        Qualerel.Set2<IntPtr> windows = (@this).windows;
        if (!windows.@set.Contains(h))
          return !(@this).isMinimized(h);
        return false;
      }
    }

    /// <summary>
    /// Applied to each handle. It removes the handle from the caption-drag targets of
    /// captionDragOwner unless the handle is in newWindows and register is true. For example, with
    /// register false every handle is removed, and with register true only handles outside
    /// newWindows are removed.
    /// </summary>
    [Serializable]
    internal sealed class CaptionDragRemover : FSharpFunc<IntPtr, Unit>
    {
      public Qualerel.WindowGroup @this;
      public Qualerel.Set2<IntPtr> newWindows;
      public bool register;

      [System.Diagnostics.DebuggerNonUserCode]
      internal CaptionDragRemover(Qualerel.WindowGroup @this, Qualerel.Set2<IntPtr> newWindows, bool register)
      {
        this.@this = @this;
        this.newWindows = newWindows;
        this.register = register;
      }
      public override Unit Invoke(IntPtr hwnd)
      {
        if (!newWindows.@set.Contains(hwnd) || !register)
        {
          Qualerel.CaptionDragTargets.@remove<object>((@this).captionDragOwner, hwnd);
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Registers each handle it receives as a caption-drag target under the captured owner; it is
    /// the counterpart of CaptionDragRemover.
    /// </summary>
    [Serializable]
    internal sealed class CaptionDragAdder : FSharpFunc<IntPtr, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public object owner;
      [DebuggerNonUserCode]
      internal CaptionDragAdder(object owner)
      {
        (this).owner = owner;
      }
      public override Unit Invoke(IntPtr hwnd)
      {
        Qualerel.CaptionDragTargets.@add<object>(owner, hwnd);
        return null;
      }
    }

    /// <summary>
    /// Projects a (front, members) pair to its front handle.
    /// </summary>
    [Serializable]
    internal sealed class TupleFirstSelector : FSharpFunc<Tuple<IntPtr, FSharpSet<IntPtr>>, IntPtr>
    {
      [DebuggerNonUserCode]
      internal TupleFirstSelector()
      {
      }
      public override IntPtr Invoke(Tuple<IntPtr, FSharpSet<IntPtr>> tupledArg)
      {
        return tupledArg.Item1;
      }
      /// <summary>
      /// The stateless closures share one static Instance each, so no allocation is needed per use.
      /// </summary>
      internal static readonly StripCallbacks.TupleFirstSelector Instance = new StripCallbacks.TupleFirstSelector();
    }

    /// <summary>
    /// Membership test against the newWindows set captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class NewWindowMembership : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.Set2<IntPtr> newWindows;
      [DebuggerNonUserCode]
      internal NewWindowMembership(Qualerel.Set2<IntPtr> newWindows)
      {
        (this).newWindows = newWindows;
      }
      public override bool Invoke(IntPtr item)
      {
        return newWindows.@set.Contains(item);
      }
    }

    /// <summary>
    /// Matches only the one captured handle, by value equality.
    /// </summary>
    [Serializable]
    internal sealed class HwndPredicate : FSharpFunc<IntPtr, bool>
    {
      public IntPtr hwnd;
      [DebuggerNonUserCode]
      internal HwndPredicate(IntPtr hwnd)
      {
        (this).hwnd = hwnd;
      }

      public override bool Invoke(IntPtr h)
      {
        return h == (this).hwnd;
      }
    }

    /// <summary>
    /// True only for handles in the group's windows whose OS window still reports isWindow;
    /// windowFromHwnd is called only for members.
    /// </summary>
    [Serializable]
    internal sealed class ManagedWindowIsWindow : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ManagedWindowIsWindow(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h)
      {
        Qualerel.Set2<IntPtr> windows = (@this).windows;
        if (windows.@set.Contains(h))
          return ((@this).os.windowFromHwnd.Invoke(h)).isWindow;
        return false;
      }
    }

    [Serializable]
    internal sealed class SetMembershipPredicate : FSharpFunc<IntPtr, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Qualerel.Set2<IntPtr> objectArg;
      [DebuggerNonUserCode]
      internal SetMembershipPredicate(Qualerel.Set2<IntPtr> objectArg)
      {
        (this).objectArg = objectArg;
      }
      public override bool Invoke(IntPtr item)
      {
        return objectArg.@set.Contains(item);
      }
    }

    /// <summary>
    /// Given the front handle, returns front paired with the selectable windows that come before it
    /// in the live OS z-order.
    /// </summary>
    [Serializable]
    internal sealed class FrontZOrderSplit : FSharpFunc<IntPtr, Tuple<IntPtr, FSharpList<IntPtr>>>
    {
      public Qualerel.WindowGroup @this;
      public FSharpList<IntPtr> excluded;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FrontZOrderSplit(Qualerel.WindowGroup @this, FSharpList<IntPtr> excluded)
      {
        this.@this = @this;
        this.excluded = excluded;
      }
      public override Tuple<IntPtr, FSharpList<IntPtr>> Invoke(IntPtr front)
      {
        FSharpList<IntPtr> zorder;
        // The z-order is read live from the OS on each call, not from zorderCell, and tab glass
        // backdrops are removed first.
        zorder = ArrayModule.ToList<IntPtr>(Qualerel.TabGlassBackdrops.without(Qualerel.KeyboardNative.GetWindowsInZOrder()));
        IntPtr first = front;
        // TakeWhile keeps the handles before the first front, and Reverse puts the one nearest
        // front first; the selectable-window filter then applies the excluded list. For example,
        // [x; y; front; z] gives [y; x] before filtering. If front is absent, the whole list is
        // taken.
        FSharpList<IntPtr> above = ListModule.Filter<IntPtr>(new StripCallbacks.IsSelectableWindowPredicate(@this, excluded, front), ListModule.Reverse<IntPtr>(ListModule.TakeWhile<IntPtr>(new StripCallbacks.FrontBeforePredicate(front), zorder)));
        return new Tuple<IntPtr, FSharpList<IntPtr>>(first, above);
      }
    }

    /// <summary>
    /// Stop condition for TakeWhile in FrontZOrderSplit; it is false at the first handle equal to
    /// front.
    /// </summary>
    [Serializable]
    internal sealed class FrontBeforePredicate : FSharpFunc<IntPtr, bool>
    {
      public IntPtr front;
      [DebuggerNonUserCode]
      internal FrontBeforePredicate(IntPtr front)
      {
        (this).front = front;
      }

      public override bool Invoke(IntPtr h)
      {
        return h != (this).front;
      }
    }

    /// <summary>
    /// True only for handles in the group's windows whose OS window still reports isWindow.
    /// </summary>
    [Serializable]
    internal sealed class ManagedWindowIsValid : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ManagedWindowIsValid(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h)
      {
        Qualerel.Set2<IntPtr> windows = (@this).windows;
        if (windows.@set.Contains(h))
          return ((@this).os.windowFromHwnd.Invoke(h)).isWindow;
        return false;
      }
    }

    /// <summary>
    /// Checks isWindow before isVisible; windowFromHwnd is called once per check, so twice for a
    /// live window.
    /// </summary>
    [Serializable]
    internal sealed class WindowVisibleCheck : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal WindowVisibleCheck(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h)
      {
        if (((@this).os.windowFromHwnd.Invoke(h)).isWindow)
          return ((@this).os.windowFromHwnd.Invoke(h)).isVisible;
        return false;
      }
    }

    /// <summary>
    /// Chooses the size used for placement. A minimized window uses the group's placementBounds
    /// size, any other uses its current bounds size, and an empty area becomes 1x1 so callers never
    /// get a zero-sized result.
    /// </summary>
    [Serializable]
    internal sealed class PlacementSizeResolver : FSharpFunc<Unit, Qualerel.Sz>
    {
      public Qualerel.WindowGroup @this;
      public FsWindow window;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PlacementSizeResolver(Qualerel.WindowGroup @this, FsWindow window)
      {
        this.@this = @this;
        this.window = window;
      }
      public override Qualerel.Sz Invoke(Unit unitVar0)
      {
        Qualerel.Sz size;
        if (window.isMinimized)
          size = (@this).placementBounds.size;
        else
          size = window.bounds.size;
        if (size.isEmptyArea)
          return new Qualerel.Sz(1, 1);
        return size;
      }
    }

    /// <summary>
    /// Produces a preview image of a window. A minimized window gets a light-gray canvas of the
    /// placementBounds size with its large icon centered, and any other window is captured with
    /// PrintWindow.
    /// </summary>
    [Serializable]
    internal sealed class WindowSnapshotRenderer : FSharpFunc<Unit, Qualerel.Img>
    {
      public Qualerel.WindowGroup @this;
      public IntPtr hwnd;
      public FsWindow window;

      [System.Diagnostics.DebuggerNonUserCode]
      internal WindowSnapshotRenderer(Qualerel.WindowGroup @this, IntPtr hwnd, FsWindow window)
      {
        this.@this = @this;
        this.hwnd = hwnd;
        this.window = window;
      }
      public override Qualerel.Img Invoke(Unit unitVar0)
      {
        Qualerel.Img result;
        try
        {
          if (window.isMinimized)
          {
            Qualerel.Sz area = (@this).placementBounds.size;
            System.Drawing.Icon icon = window.iconBig;
            System.Drawing.Size iconSize = icon.Size;
            Qualerel.Sz iconArea = new Qualerel.Sz(iconSize.Width, iconSize.Height);
            Qualerel.Img img = new Qualerel.Img(area);
            System.Drawing.Graphics graphics = img.graphics;
            graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.LightGray), new Qualerel.Rect(new Qualerel.Pt(), area).Rectangle);
            // The icon offset is half the leftover space. For a 200x100 area and a 32x32 icon this
            // draws at (84, 34). A canvas smaller than the icon gives negative offsets.
            graphics.DrawIcon(icon, (int)((area.width - iconArea.width) / 2d), (int)((area.height - iconArea.height) / 2d));
            result = img;
          }
          else
          {
            result = new Qualerel.Img(Qualerel.KeyboardNative.PrintWindow(hwnd));
          }
        }
        catch (Exception)
        {
          result = new Qualerel.Img(new Qualerel.Sz(1, 1));
        }
        return result;
      }
    }

    /// <summary>
    /// Mapping applied to strip members; its effect depends on the group's stripSwitchActive flag
    /// at the time of each call.
    /// </summary>
    [Serializable]
    internal sealed class ActiveStripMemberFocus : FSharpFunc<VirtualDesktopGroups.StripMember, VirtualDesktopGroups.StripMember>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ActiveStripMemberFocus(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override VirtualDesktopGroups.StripMember Invoke(VirtualDesktopGroups.StripMember w)
      {
        // While a strip switch is active, a member whose stackIndexValue is Some 0 is reported as Here; all
        // other fields are copied unchanged. Any other member is returned as is.
        if ((@this).stripSwitchActive && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(w.stackIndexValue, FSharpOption<int>.Some(0)))
          return new VirtualDesktopGroups.StripMember(w.hwndValue, w.isWindowValue, w.isVisibleValue, w.isMinimizedValue, w.stackIndexValue, VirtualDesktopGroups.Presence.Here);
        return w;
      }
    }

    /// <summary>
    /// Sort or comparison key: maps a member to the captured position function's value for its
    /// handle.
    /// </summary>
    [Serializable]
    internal sealed class StripMemberPositionKey : FSharpFunc<VirtualDesktopGroups.StripMember, int>
    {
      public FSharpFunc<IntPtr, int> position;
      [DebuggerNonUserCode]
      internal StripMemberPositionKey(FSharpFunc<IntPtr, int> position)
      {
        (this).position = position;
      }
      public override int Invoke(VirtualDesktopGroups.StripMember w)
      {
        return position.Invoke(w.hwndValue);
      }
    }

    /// <summary>
    /// Projects a strip preview to its window handle.
    /// </summary>
    [Serializable]
    internal sealed class StripPreviewWindowSelector : FSharpFunc<VirtualDesktopGroups.StripPreview, IntPtr>
    {
      [DebuggerNonUserCode]
      internal StripPreviewWindowSelector()
      {
      }
      public override IntPtr Invoke(VirtualDesktopGroups.StripPreview p)
      {
        return p.hwndValue;
      }
      internal static readonly StripCallbacks.StripPreviewWindowSelector Instance = new StripCallbacks.StripPreviewWindowSelector();
    }

    /// <summary>
    /// Defers to isGroupHandle for the captured group.
    /// </summary>
    [Serializable]
    internal sealed class WindowGroupContainsPredicate : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal WindowGroupContainsPredicate(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h)
      {
        return StripCallbacks.isGroupHandle((@this), h);
      }
    }

    /// <summary>
    /// True when every adjacent pair in strip, guards and then front passes HandlePairPredicate.
    /// For strip s, guards [g1; g2] and front f the pairs are (s,g1), (g1,g2) and (g2,f); with no
    /// guards the only pair is (s,f).
    /// </summary>
    [Serializable]
    internal sealed class StripFrontGuardPairs : FSharpFunc<Unit, bool>
    {
      public Qualerel.WindowGroup @this;
      public FsWindow strip;
      public IntPtr front;
      public FSharpList<IntPtr> guards;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StripFrontGuardPairs(Qualerel.WindowGroup @this, FsWindow strip, IntPtr front, FSharpList<IntPtr> guards)
      {
        this.@this = @this;
        this.strip = strip;
        this.front = front;
        this.guards = guards;
      }
      public override bool Invoke(Unit unitVar0)
      {
        return ListModule.ForAll<Tuple<IntPtr, IntPtr>>(new StripCallbacks.HandlePairPredicate(@this), ListModule.Pairwise<IntPtr>(Operators.op_Append<IntPtr>(FSharpList<IntPtr>.Cons(strip.hwnd, guards), FSharpList<IntPtr>.Cons(front, FSharpList<IntPtr>.Empty))));
      }
    }

    /// <summary>
    /// Guarded z-order move. It captures the strip window, the front handle, the guard handles, a
    /// boundary handle and a caller-supplied normality test for guards.
    /// </summary>
    [Serializable]
    internal sealed class StripInsertionCheck : FSharpFunc<Unit, bool>
    {
      public Qualerel.WindowGroup @this;
      public FsWindow strip;
      public IntPtr front;
      public FSharpList<IntPtr> guards;
      public IntPtr boundary;
      public FSharpFunc<IntPtr, bool> normal;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StripInsertionCheck(Qualerel.WindowGroup @this, FsWindow strip, IntPtr front, FSharpList<IntPtr> guards, IntPtr boundary, FSharpFunc<IntPtr, bool> normal)
      {
        this.@this = @this;
        this.strip = strip;
        this.front = front;
        this.guards = guards;
        this.boundary = boundary;
        this.normal = normal;
      }
      public override bool Invoke(Unit unitVar0)
      {
        // These checks short-circuit left to right. tryInsertAfter is attempted only when strip
        // and front pass isGroupHandle, every guard is normal and boundary passes isUsableBoundary; otherwise the result
        // is false with no z-order change.
        if (StripCallbacks.isGroupHandle((@this), strip.hwnd) && StripCallbacks.isGroupHandle((@this), front) && ListModule.ForAll<IntPtr>(normal, guards) && StripCallbacks.isUsableBoundary((@this), boundary))
          return strip.tryInsertAfter(front);
        return false;
      }
    }

    /// <summary>
    /// Delegates lowering of the strip relative to front and guards to
    /// VirtualDesktopGroups.lowerStripFront, supplying TryInsertAfterOperation as its insertion
    /// step.
    /// </summary>
    [Serializable]
    internal sealed class StripLowerFrontAction : FSharpFunc<Unit, bool>
    {
      public Qualerel.WindowGroup @this;
      public FsWindow strip;
      public IntPtr front;
      public FSharpList<IntPtr> guards;

      [System.Diagnostics.DebuggerNonUserCode]
      internal StripLowerFrontAction(Qualerel.WindowGroup @this, FsWindow strip, IntPtr front, FSharpList<IntPtr> guards)
      {
        this.@this = @this;
        this.strip = strip;
        this.front = front;
        this.guards = guards;
      }
      public override bool Invoke(Unit unitVar0)
      {
        return VirtualDesktopGroups.lowerStripFront<IntPtr>(strip.hwnd, front, guards, new StripCallbacks.TryInsertAfterOperation(@this));
      }
    }

    /// <summary>
    /// Two-argument closure, so lowerStripFront can call it without currying. It resolves h to its
    /// OS window and returns whether inserting it after anchor succeeded.
    /// </summary>
    [Serializable]
    internal sealed class TryInsertAfterOperation : OptimizedClosures.FSharpFunc<IntPtr, IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TryInsertAfterOperation(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override bool Invoke(IntPtr h, IntPtr anchor)
      {
        return ((@this).os.windowFromHwnd.Invoke(h)).tryInsertAfter(anchor);
      }
    }

    /// <summary>
    /// Unconditional variant: places the captured strip after the given anchor and reports no
    /// success value.
    /// </summary>
    [Serializable]
    internal sealed class StripInsertAfterAction : FSharpFunc<IntPtr, Unit>
    {
      public FsWindow strip;
      [DebuggerNonUserCode]
      internal StripInsertAfterAction(FsWindow strip)
      {
        (this).strip = strip;
      }
      public override Unit Invoke(IntPtr anchor)
      {
        strip.insertAfter(anchor);
        return null;
      }
    }

    /// <summary>
    /// Rebuilds the tab strip's z-order tabs from the cached zorderCell list and then copies
    /// foregroundTab. Foreground is set after the new z-order is in place.
    /// </summary>
    [Serializable]
    internal sealed class ZOrderTabRefresh : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ZOrderTabRefresh(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        Qualerel.TabStrip tabStrip = (@this).ts;
        Qualerel.List2<IntPtr> zorder = (@this).zorderCell.value;
        FSharpList<Tab> tabs = ListModule.Map<IntPtr, Tab>(StripCallbacks.TabFactory.Instance, zorder.listValue);
        tabStrip.zorder = new Qualerel.List2<Tab>(FSharpOption<IEnumerable<Tab>>.Some(tabs));
        (@this).ts.foreground = (@this).foregroundTab;
        return null;
      }
    }

    /// <summary>
    /// Wraps a handle in a Tab.
    /// </summary>
    [Serializable]
    internal sealed class TabFactory : FSharpFunc<IntPtr, Tab>
    {
      [DebuggerNonUserCode]
      internal TabFactory()
      {
      }
      public override Tab Invoke(IntPtr Item)
      {
        return Tab.NewTab(Item);
      }
      internal static readonly StripCallbacks.TabFactory Instance = new StripCallbacks.TabFactory();
    }

    /// <summary>
    /// Resolves a handle's presence. When stable, it is read from the live snapshot; otherwise it
    /// comes from the cached stripView presence map, and a handle missing from that map is Unsure.
    /// </summary>
    [Serializable]
    internal sealed class PresenceResolver : FSharpFunc<IntPtr, VirtualDesktopGroups.Presence>
    {
      public Qualerel.WindowGroup @this;
      public VirtualDesktopGroups.Live.Snapshot state;
      public bool stable;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PresenceResolver(Qualerel.WindowGroup @this, VirtualDesktopGroups.Live.Snapshot state, bool stable)
      {
        this.@this = @this;
        this.state = state;
        this.stable = stable;
      }
      public override VirtualDesktopGroups.Presence Invoke(IntPtr h)
      {
        if (stable)
          return (VirtualDesktopGroups.Live.read(state, h)).presenceValue;
        return OptionModule.DefaultValue<VirtualDesktopGroups.Presence>(VirtualDesktopGroups.Presence.Unsure, MapModule.TryFind<IntPtr, VirtualDesktopGroups.Presence>(h, (@this).stripView.presenceValue));
      }
    }

    /// <summary>
    /// Membership test against the captured set.
    /// </summary>
    [Serializable]
    internal sealed class SetContainsPredicate : FSharpFunc<IntPtr, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Qualerel.Set2<IntPtr> objectArg;
      [DebuggerNonUserCode]
      internal SetContainsPredicate(Qualerel.Set2<IntPtr> objectArg)
      {
        (this).objectArg = objectArg;
      }
      public override bool Invoke(IntPtr item)
      {
        return objectArg.@set.Contains(item);
      }
    }

    /// <summary>
    /// Wraps a handle in a Tab.
    /// </summary>
    [Serializable]
    internal sealed class TabFromWindowFactory : FSharpFunc<IntPtr, Tab>
    {
      [DebuggerNonUserCode]
      internal TabFromWindowFactory()
      {
      }
      public override Tab Invoke(IntPtr Item)
      {
        return Tab.NewTab(Item);
      }
      internal static readonly StripCallbacks.TabFromWindowFactory Instance = new StripCallbacks.TabFromWindowFactory();
    }

    /// <summary>
    /// Tests visibility as if the member were present Here: every other field is copied, so the
    /// member's real presence does not enter the stripMemberVisible check.
    /// </summary>
    [Serializable]
    internal sealed class StripMemberVisibility : FSharpFunc<VirtualDesktopGroups.StripMember, bool>
    {
      [DebuggerNonUserCode]
      internal StripMemberVisibility()
      {
      }
      public override bool Invoke(VirtualDesktopGroups.StripMember w)
      {
        return VirtualDesktopGroups.stripMemberVisible(new VirtualDesktopGroups.StripMember(w.hwndValue, w.isWindowValue, w.isVisibleValue, w.isMinimizedValue, w.stackIndexValue, VirtualDesktopGroups.Presence.Here));
      }
      internal static readonly StripCallbacks.StripMemberVisibility Instance = new StripCallbacks.StripMemberVisibility();
    }

    /// <summary>
    /// Projects a strip member to its window handle.
    /// </summary>
    [Serializable]
    internal sealed class StripMemberWindowSelector : FSharpFunc<VirtualDesktopGroups.StripMember, IntPtr>
    {
      [DebuggerNonUserCode]
      internal StripMemberWindowSelector()
      {
      }
      public override IntPtr Invoke(VirtualDesktopGroups.StripMember w)
      {
        return w.hwndValue;
      }
      internal static readonly StripCallbacks.StripMemberWindowSelector Instance = new StripCallbacks.StripMemberWindowSelector();
    }

    /// <summary>
    /// Pairs each handle with a presence, preferring the cached strip view over the predicted live
    /// state.
    /// </summary>
    [Serializable]
    internal sealed class PresencePrediction : FSharpFunc<IntPtr, Tuple<IntPtr, VirtualDesktopGroups.Presence>>
    {
      public Qualerel.WindowGroup @this;
      public VirtualDesktopGroups.Live.PredictionRequest request;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PresencePrediction(Qualerel.WindowGroup @this, VirtualDesktopGroups.Live.PredictionRequest request)
      {
        this.@this = @this;
        this.request = request;
      }
      public override Tuple<IntPtr, VirtualDesktopGroups.Presence> Invoke(IntPtr h)
      {
        IntPtr window = h;
        FSharpOption<VirtualDesktopGroups.Presence> known = (@this).stripView.presenceValue.TryFind(h);
        // The cached presence from stripView.presenceValue wins, and the live read is only the fallback.
        // Live.read is still called for every handle, because the argument is evaluated before
        // DefaultValue runs.
        VirtualDesktopGroups.Presence presence = OptionModule.DefaultValue<VirtualDesktopGroups.Presence>((VirtualDesktopGroups.Live.read(request.predictedValue, h)).presenceValue, known);
        return new Tuple<IntPtr, VirtualDesktopGroups.Presence>(window, presence);
      }
    }

    [Serializable]
    internal sealed class DesktopSwitchPrediction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;
      public VirtualDesktopGroups.StripPrediction plan;
      public IntPtr front;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DesktopSwitchPrediction(Qualerel.WindowGroup @this, VirtualDesktopGroups.StripPrediction plan, IntPtr front)
      {
        this.@this = @this;
        this.plan = plan;
        this.front = front;
      }
      /// <summary>
      /// This hands the strip the front tab, the predicted tabs from plan.zorderValue and the planned order
      /// from plan.stackValue, tagged "prediction", ahead of the desktop switch.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        Qualerel.TabStrip tabStrip = (@this).ts;
        Tab frontTab = Tab.NewTab(front);
        Qualerel.List2<Tab> predicted = new Qualerel.List2<Tab>(FSharpOption<IEnumerable<Tab>>.Some(ListModule.Map<IntPtr, Tab>(StripCallbacks.PredictedTabFactory.Instance, plan.zorderValue)));
        FSharpList<Tab> planned = ListModule.Map<IntPtr, Tab>(StripCallbacks.PlannedOrderTabFactory.Instance, plan.stackValue);
        tabStrip.prepareDesktopSwitch(frontTab, predicted, planned, FSharpOption<string>.Some("prediction"));
        return null;
      }
    }

    /// <summary>
    /// Wraps each predicted z-order handle in a Tab for DesktopSwitchPrediction.
    /// </summary>
    [Serializable]
    internal sealed class PredictedTabFactory : FSharpFunc<IntPtr, Tab>
    {
      [DebuggerNonUserCode]
      internal PredictedTabFactory()
      {
      }
      public override Tab Invoke(IntPtr Item)
      {
        return Tab.NewTab(Item);
      }
      internal static readonly StripCallbacks.PredictedTabFactory Instance = new StripCallbacks.PredictedTabFactory();
    }

    /// <summary>
    /// Wraps each planned stack handle in a Tab for DesktopSwitchPrediction.
    /// </summary>
    [Serializable]
    internal sealed class PlannedOrderTabFactory : FSharpFunc<IntPtr, Tab>
    {
      [DebuggerNonUserCode]
      internal PlannedOrderTabFactory()
      {
      }
      public override Tab Invoke(IntPtr Item)
      {
        return Tab.NewTab(Item);
      }
      internal static readonly StripCallbacks.PlannedOrderTabFactory Instance = new StripCallbacks.PlannedOrderTabFactory();
    }

    /// <summary>
    /// Two-argument selector that ignores the handle and returns the read's presence, for example
    /// when mapping a handle-to-read map into a handle-to-presence map.
    /// </summary>
    [Serializable]
    internal sealed class PresenceReader : OptimizedClosures.FSharpFunc<IntPtr, VirtualDesktopGroups.WindowRead, VirtualDesktopGroups.Presence>
    {
      [DebuggerNonUserCode]
      internal PresenceReader()
      {
      }
      public override VirtualDesktopGroups.Presence Invoke(IntPtr _arg5, VirtualDesktopGroups.WindowRead r)
      {
        return r.presenceValue;
      }
      internal static readonly StripCallbacks.PresenceReader Instance = new StripCallbacks.PresenceReader();
    }

    /// <summary>
    /// Runs a DesktopShownHandler with the same captured shown flag and view inside the group's
    /// withUpdate, returning whatever withUpdate returns.
    /// </summary>
    [Serializable]
    internal sealed class WindowUpdateAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;
      public bool shown;
      public VirtualDesktopGroups.StripView view;

      [System.Diagnostics.DebuggerNonUserCode]
      internal WindowUpdateAction(Qualerel.WindowGroup @this, bool shown, VirtualDesktopGroups.StripView view)
      {
        this.@this = @this;
        this.shown = shown;
        this.view = view;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        return (@this).withUpdate<Unit>(new StripCallbacks.DesktopShownHandler(@this, shown, view));
      }
    }

    [Serializable]
    internal sealed partial class DesktopShownHandler : FSharpFunc<Unit, Unit>
    {
      public Qualerel.WindowGroup @this;
      public bool shown;
      public VirtualDesktopGroups.StripView view;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DesktopShownHandler(Qualerel.WindowGroup @this, bool shown, VirtualDesktopGroups.StripView view)
      {
        this.@this = @this;
        this.shown = shown;
        this.view = view;
      }
    }
  }
}
