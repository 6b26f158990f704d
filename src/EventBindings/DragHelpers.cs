/*
 * Provides the helpers and small function objects that a drag-and-drop controller and its running
 * DragAction use over a drag's life. BeginDragRequest starts a drag: it numbers the request and
 * either aborts the running drag at once or defers the request until the old drag's rollback ends.
 * It then builds a DragAction whose callbacks clear the controller's drag cell, release a tab
 * lease and forward begin, preview, drop and end to the parent. While a drag runs,
 * MouseTrackingAction polls the cursor into ptScreenCell and moves, hovers or ends the drag, and
 * the picker classes choose hover groups and targets. End and cancel paths wrap each callback so
 * that an exception does not skip the cleanup after it, and ParkWindow and RestoreParkedWindows
 * move windows off screen and back using a homes dictionary keyed by handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EventBindings
{
  internal static partial class DragHelpers
  {
    /// <summary>
    /// Records a window's on-screen home once, then hides the window off screen. The home is stored
    /// only on the first park of that handle, and only for a visible, non-empty, on-screen
    /// rectangle. A window that fails those checks is still hidden but gets no home, so
    /// RestoreParkedWindows never brings it back. For example, a 0x300 window is hidden without a
    /// record.
    /// </summary>
    internal static void ParkWindow(Qualerel.DragWindowParking @this, IntPtr hwnd, Unit unitVar0)
    {
      // windowFromHwnd is called for any handle, including ones that no longer name a window;
      // isWindow then filters those out.
      Qualerel.Window window = @this.os.windowFromHwnd.Invoke(hwnd);
      // A non-window or a minimized window is left untouched: it is neither recorded nor moved.
      if (window.isWindow && !window.isMinimized)
      {
        Qualerel.Rect bounds = window.bounds;
        // ContainsKey keeps the first home. Once a window is hidden its bounds are off screen, so
        // a second park must not overwrite the real position. The isOnScreen test likewise avoids
        // storing an off-screen rectangle as a home.
        if (!@this.homes.ContainsKey(hwnd) && bounds.size.width > 0 && bounds.size.height > 0 && @this.os.isOnScreen(bounds))
        {
          // The tuple order is (process id, thread id, bounds). RestoreParkedWindows reads Item1
          // as the process and Item2 as the thread, so the two must stay in step.
          @this.homes[hwnd] = new Tuple<int, int, Qualerel.Rect>(window.pid.value, window.tid, bounds);
        }
        // This runs whether or not a home was stored, for example when the handle was parked
        // before.
        window.hideOffScreen(null);
        return; }
      else
      {
        return;
      }
    }

    /// <summary>
    /// Moves each parked window back to its stored bounds, then forgets every entry. A window moves
    /// only when its handle still names a window with the same process and thread ids as recorded,
    /// so a reused handle belonging to another window is left alone. It must also not be minimized
    /// and must still be off screen, so a window the user has already brought back is not moved
    /// again.
    /// </summary>
    internal static void RestoreParkedWindows(Qualerel.DragWindowParking @this, Unit unitVar0)
    {
      Dictionary<IntPtr, Tuple<int, int, Qualerel.Rect>> homes = @this.homes;
      Dictionary<IntPtr, Tuple<int, int, Qualerel.Rect>>.Enumerator enumerator = homes.GetEnumerator();
      try
      {
        // The enumerator is driven by hand inside try/finally so that it is disposed even if an
        // exception escapes the loop.
        while (enumerator.MoveNext())
        {
          KeyValuePair<IntPtr, Tuple<int, int, Qualerel.Rect>> entry = enumerator.Current;
          // Each entry has its own try, so a failure on one handle is swallowed and the remaining
          // windows are still restored.
          try
          {
            Qualerel.Window window = @this.os.windowFromHwnd.Invoke(entry.Key);
            Tuple<int, int, Qualerel.Rect> home = entry.Value;
            int threadId = home.Item2;
            int processId = home.Item1;
            Qualerel.Rect homeBounds = home.Item3;
            if (window.isWindow && window.pid.value == processId && window.tid == threadId && !window.isMinimized && !@this.os.isOnScreen(window.bounds))
            {
              window.move(homeBounds);
              continue; }
          }
          catch (Exception)
          {
          }
        }
      }
      finally
      {
        // Disposing the struct enumerator explicitly matches what foreach would do.
        enumerator.Dispose();
      }
      // Clearing waits until after the loop, because changing a Dictionary during enumeration
      // throws. Entries that failed the checks are dropped as well, so each park can be restored
      // at most once.
      @this.homes.Clear();
    }

    /// <summary>
    /// Scans the F# list from the head and returns true at the first element equal to item under F#
    /// generic equality, which is structural for records, tuples and unions. An empty list returns
    /// false. The loop walks the tail in place of recursion, so long lists use no extra stack.
    /// </summary>
    internal static bool ContainsItem<T>(T item, FSharpList<T> xs1)
    {
      while (true)
      {
        // TailOrNull is null only for the empty list, which ends the search with false.
        if (xs1.TailOrNull != null)
        {
          FSharpList<T> list = xs1; FSharpList<T> tail = list.TailOrNull; T head = list.HeadOrDefault; if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, head))
          {
            return true; }
          else
          {
            T current = item;
            xs1 = tail;
            item = current; continue;
          }
        }
        else
        {
          return false; }
      }
    }

    /// <summary>
    /// Forwards to the drag action's isOwnTarget; NotOwnTargetTest negates this result.
    /// </summary>
    internal static bool IsOwnTarget(Qualerel.DragAction @this, IntPtr hwnd)
    {
      return @this.isOwnTarget(hwnd);
    }

    /// <summary>
    /// Runs the tab's onEnd callback only when the drag data is a TabDragInfo; any other data does
    /// nothing. An exception from onEnd is swallowed so the caller's end sequence goes on.
    /// </summary>
    internal static void InvokeTabDragCallback(Qualerel.DragAction @this, Unit unitVar0)
    {
      object data = @this.info.data; Qualerel.TabDragInfo tabInfo = data as Qualerel.TabDragInfo;
      if (tabInfo != null)
      {
        FSharpFunc<Unit, Unit> callback = tabInfo.onEnd;
        try
        {
          callback.Invoke(null); }
        catch (Exception)
        {
        }
        return; }
    }

    /// <summary>
    /// Hands every registered target's dragEnd to step under the label "target.dragEnd" instead of
    /// calling it directly, so step decides how each call runs. SafeInvokeStep is one such step: it
    /// ignores the label and swallows exceptions, so one failing target does not stop the others.
    /// </summary>
    internal static void ForEachDragTarget(Qualerel.DragAction @this, FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step, Unit unitVar0)
    {
      Qualerel.List2<Qualerel.IDragDropTarget> targets = @this.info.targets.values; Microsoft.FSharp.Collections.ListModule.Iterate<Qualerel.IDragDropTarget>(new DragHelpers.TargetDragEndStep(step), targets.listValue);
    }

    /// <summary>
    /// Works like ForEachDragTarget for notifications, under the label "notification.dragEnd". The
    /// notification set is first copied to a list, so the calls run in the set's enumeration order.
    /// </summary>
    internal static void ForEachDragNotification(Qualerel.DragAction @this, FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step, Unit unitVar0)
    {
      Qualerel.List2<Qualerel.IDragDropNotification> notifications; Qualerel.Set2<Qualerel.IDragDropNotification> notificationSet = @this.info.notifications; notifications = new Qualerel.List2<Qualerel.IDragDropNotification>(FSharpOption<IEnumerable<Qualerel.IDragDropNotification>>.Some(notificationSet.@set.ToList())); Microsoft.FSharp.Collections.ListModule.Iterate<Qualerel.IDragDropNotification>(new DragHelpers.NotificationDragEndStep(step), notifications.listValue);
    }

    /// <summary>
    /// Returns the cursor's screen position and also stores it in ptScreenCell. If GetCursorPos
    /// fails, it falls back to the message's lParam. The low and high words hold x and y relative
    /// to the capture window, and ptToScreen turns them into screen coordinates. For example,
    /// lParam words (30, 12) on a capture window at screen (400, 200) would give about (430, 212).
    /// </summary>
    internal static Qualerel.Pt UpdateScreenPoint(Qualerel.DragAction @this, Qualerel.Win32Message msg, Unit unitVar0)
    {
      Qualerel.NativePoint cursor = default(Qualerel.NativePoint);
      Qualerel.Pt point;
      if (Qualerel.NativeWindowApi.GetCursorPos(out cursor))
      {
        Point screen = cursor.ToPoint(); point = new Qualerel.Pt(screen.X, screen.Y); }
      else
      {
        Qualerel.Window capture = @this.captureWindow; IntPtr lParam = msg.lParam; point = capture.ptToScreen(new Qualerel.Pt((int)Qualerel.MessageCoords.LOWORD(lParam), (int)Qualerel.MessageCoords.HIWORD(lParam))); }
      // The cached point is what FinishDragAction, FinishAtCellAction and the other end actions
      // later pass to finish.
      @this.ptScreenCell.@set(point); return point;
    }

    /// <summary>
    /// Disposes the lease if there is one; a None lease, as for non-tab drags, does nothing.
    /// ClearDragActionAction and ParentDragEndAction both call this with the same captured lease,
    /// so either end path releases it.
    /// </summary>
    internal static void DisposeLease(FSharpOption<IDisposable> sourceLease, Unit unitVar0)
    {
      Microsoft.FSharp.Core.OptionModule.Iterate<IDisposable>(DragHelpers.DisposeLeaseAction.Instance, sourceLease);
    }

    [global::System.Serializable]
    internal sealed class NonAcrossTargetFilter : FSharpFunc<Qualerel.IDragDropTarget, bool>
    {
      [DebuggerNonUserCode]
      internal NonAcrossTargetFilter()
      {
      }
      /// <summary>
      /// Accepts a target only when it is a group target whose runsAcross is false; targets that
      /// are not IGroupDragTarget are always rejected.
      /// </summary>
      public override bool Invoke(Qualerel.IDragDropTarget target)
      {
        Qualerel.IGroupDragTarget groupTarget = (object)target as Qualerel.IGroupDragTarget;
        if (groupTarget != null)
        {
          return !groupTarget.runsAcross; }
        else
        {
          return false; }
      }
      internal static readonly DragHelpers.NonAcrossTargetFilter Instance = new DragHelpers.NonAcrossTargetFilter();
    }
    [global::System.Serializable]
    internal sealed class GroupTargetSelector : FSharpFunc<Qualerel.IDragDropTarget, FSharpOption<Tuple<object, Qualerel.IDragHoverGroup>>>
    {
      [DebuggerNonUserCode]
      internal GroupTargetSelector()
      {
      }
      /// <summary>
      /// Picks a hover group out of a target. It returns None (null) unless the target is a group
      /// target whose group also implements IDragHoverGroup.
      /// </summary>
      public override FSharpOption<Tuple<object, Qualerel.IDragHoverGroup>> Invoke(Qualerel.IDragDropTarget target)
      {
        Qualerel.IGroupDragTarget groupTarget = (object)target as Qualerel.IGroupDragTarget;
        if (groupTarget != null)
        {
          object group = groupTarget.group; Qualerel.IDragHoverGroup hoverGroup = group as Qualerel.IDragHoverGroup;
          if (hoverGroup != null)
          {
            // The same group instance fills both slots: as a plain object for reference tests such
            // as OwnerEqualityTest and TupleObjectSelector, and typed for hover calls.
            return FSharpOption<Tuple<object, Qualerel.IDragHoverGroup>>.Some(new Tuple<object, Qualerel.IDragHoverGroup>(groupTarget.group, hoverGroup)); }
          else
          {
            return null; }
        }
        else
        {
          return null; }
      }
      internal static readonly DragHelpers.GroupTargetSelector Instance = new DragHelpers.GroupTargetSelector();
    }
    [global::System.Serializable]
    internal sealed class TupleObjectSelector : FSharpFunc<Tuple<object, Qualerel.IDragHoverGroup>, object>
    {
      [DebuggerNonUserCode]
      internal TupleObjectSelector()
      {
      }
      /// <summary>
      /// Keeps only the owner object from a (group, hover group) pair.
      /// </summary>
      public override object Invoke(Tuple<object, Qualerel.IDragHoverGroup> tupledArg)
      {
        return tupledArg.Item1;
      }
      internal static readonly DragHelpers.TupleObjectSelector Instance = new DragHelpers.TupleObjectSelector();
    }
    [global::System.Serializable]
    internal sealed class LeaveSessionAction : FSharpFunc<Qualerel.IOwnWindowDragSession, Unit>
    {
      [DebuggerNonUserCode]
      internal LeaveSessionAction()
      {
      }
      /// <summary>
      /// Calls leaving on the session. Unlike CancelSessionAction and CompleteSessionAction, this
      /// does not catch exceptions, so they reach the caller.
      /// </summary>
      public override Unit Invoke(Qualerel.IOwnWindowDragSession session)
      {
        session.leaving(); return null;
      }
      internal static readonly DragHelpers.LeaveSessionAction Instance = new DragHelpers.LeaveSessionAction();
    }
    [global::System.Serializable]
    internal sealed class HoverWindowPicker : FSharpFunc<Tuple<object, Qualerel.IDragHoverGroup>, FSharpOption<IntPtr>>
    {
      /// <summary>
      /// Captured state for one pick: the drag, the current screen point and the handle of the
      /// hover window now shown.
      /// </summary>
      public Qualerel.DragAction @this;
      public Qualerel.Pt Point;
      public IntPtr visible;
      /// <summary>
      /// Finds a body target in another group under the cursor. The drag's own group is skipped,
      /// comparing ownGroup by reference, and a group that does not own the visible hover window
      /// gives None. Otherwise the handle from bodyDragTarget for the point and active target is
      /// kept only if it is registered in info.targets, so unregistered windows never become drop
      /// targets.
      /// </summary>
      public override FSharpOption<IntPtr> Invoke(Tuple<object, Qualerel.IDragHoverGroup> tupledArg)
      {
        object owner = tupledArg.Item1; Qualerel.IDragHoverGroup hoverGroup = tupledArg.Item2;
        if (Microsoft.FSharp.Core.OptionModule.Exists<object>(new DragHelpers.OwnerEqualityTest(owner), this.@this.ownGroup))
        {
          return null; }
        if (hoverGroup.ownsHoverWindow(visible))
        {
          return Microsoft.FSharp.Core.OptionModule.Filter<IntPtr>(new DragHelpers.TargetRegisteredTest(this.@this), hoverGroup.bodyDragTarget(Point, this.@this.activeTarget)); }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class OwnerEqualityTest : FSharpFunc<object, bool>
    {
      public object owner;
      [DebuggerNonUserCode]
      internal OwnerEqualityTest(object owner)
      {
        this.owner = owner;
      }
      /// <summary>
      /// Reference equality is used, so an equal but distinct group object does not match.
      /// </summary>
      public override bool Invoke(object source)
      {
        return object.ReferenceEquals(source, owner);
      }
    }
    [global::System.Serializable]
    internal sealed partial class TargetRegisteredTest : FSharpFunc<IntPtr, bool>
    {
      /// <summary>
      /// Holds the drag whose info.targets map is searched.
      /// </summary>
      public Qualerel.DragAction @this;
      /// <summary>
      /// True when the handle has an entry in the drag's target map. RegisteredTargetTest, which
      /// BeginDragAction hands to beginOwnWindowDrag, runs the same lookup.
      /// </summary>
      public override bool Invoke(IntPtr h)
      {
        Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets = this.@this.info.targets; return targets.map.TryFind(h) != null;
      }
    }
    [global::System.Serializable]
    internal sealed class HoverGroupPicker : FSharpFunc<Unit, FSharpOption<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>>>
    {
      public Qualerel.DragAction @this;
      public IntPtr hoverWindow;
      /// <summary>
      /// Returns the first hover group in hoverGroups, in list order, that owns hoverWindow, paired
      /// with Some(info.data). It returns None when no group claims the window.
      /// </summary>
      public override FSharpOption<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>> Invoke(Unit unitVar0)
      {
        return Microsoft.FSharp.Collections.ListModule.TryPick<Tuple<object, Qualerel.IDragHoverGroup>, Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>>(new DragHelpers.HoverWindowOwnerPicker(this.@this, hoverWindow), this.@this.hoverGroups);
      }
    }
    [global::System.Serializable]
    internal sealed partial class HoverWindowOwnerPicker : FSharpFunc<Tuple<object, Qualerel.IDragHoverGroup>, FSharpOption<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>>>
    {
      public Qualerel.DragAction @this;
      public IntPtr hoverWindow;
      /// <summary>
      /// One step of that search: a match pairs the group with the drag's current data, which
      /// info.data supplies at call time.
      /// </summary>
      public override FSharpOption<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>> Invoke(Tuple<object, Qualerel.IDragHoverGroup> tupledArg)
      {
        Qualerel.IDragHoverGroup hoverGroup = tupledArg.Item2;
        if (hoverGroup.ownsHoverWindow(hoverWindow))
        {
          return FSharpOption<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>>.Some(new Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>(hoverGroup, FSharpOption<object>.Some(this.@this.info.data))); }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class OwnGroupActiveTargetTest : FSharpFunc<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>, bool>
    {
      public Qualerel.DragAction @this;
      /// <summary>
      /// True only when the picked hover group is the drag's own group, by reference, and the
      /// active target is one of the drag's own targets. A None ownGroup or a None activeTarget
      /// gives false.
      /// </summary>
      public override bool Invoke(Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>> tupledArg)
      {
        Qualerel.IDragHoverGroup hoverGroup = tupledArg.Item1;
        if (Microsoft.FSharp.Core.OptionModule.Exists<object>(new DragHelpers.HoverGroupEqualityTest(hoverGroup), this.@this.ownGroup))
        {
          return Microsoft.FSharp.Core.OptionModule.Exists<IntPtr>(new DragHelpers.OwnTargetTest(this.@this), this.@this.activeTarget); }
        else
        {
          return false; }
      }
    }
    [global::System.Serializable]
    internal sealed class HoverGroupEqualityTest : FSharpFunc<object, bool>
    {
      public Qualerel.IDragHoverGroup hover;
      [DebuggerNonUserCode]
      internal HoverGroupEqualityTest(Qualerel.IDragHoverGroup hover)
      {
        this.hover = hover;
      }
      /// <summary>
      /// ownGroup holds the group object that BeginDragAction stored, so a match means the hover
      /// group is that very instance, not merely an equal one.
      /// </summary>
      public override bool Invoke(object owner)
      {
        return object.ReferenceEquals(owner, (object)hover);
      }
    }
    [global::System.Serializable]
    internal sealed partial class OwnTargetTest : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      /// <summary>
      /// Forwards to isOwnTarget; OwnTargetCheck, OwnTargetFilter and OwnTargetSkip make the same
      /// call.
      /// </summary>
      public override bool Invoke(IntPtr hwnd)
      {
        return this.@this.isOwnTarget(hwnd);
      }
    }
    [global::System.Serializable]
    internal sealed class ConstantWindowSelector : FSharpFunc<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>, IntPtr>
    {
      public IntPtr visible;
      [DebuggerNonUserCode]
      internal ConstantWindowSelector(IntPtr visible)
      {
        this.visible = visible;
      }
      /// <summary>
      /// Ignores the picked pair and returns the handle fixed at construction.
      /// </summary>
      public override IntPtr Invoke(Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>> _arg3)
      {
        return visible;
      }
    }
    [global::System.Serializable]
    internal sealed class RefreshHitAction : FSharpFunc<Qualerel.IOwnWindowDragSession, Unit>
    {
      [DebuggerNonUserCode]
      internal RefreshHitAction()
      {
      }
      public override Unit Invoke(Qualerel.IOwnWindowDragSession session)
      {
        // Exceptions from refreshHit are not caught here; RefreshHitSessionAction makes the same
        // call.
        session.refreshHit(); return null;
      }
      internal static readonly DragHelpers.RefreshHitAction Instance = new DragHelpers.RefreshHitAction();
    }
    [global::System.Serializable]
    internal sealed class HoverFrontAction : FSharpFunc<Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>>, Unit>
    {
      public Qualerel.DragAction @this;
      public Qualerel.Pt Point;
      public IntPtr visible;
      public long epoch;
      public IntPtr captureHwnd;
      public int captureThread;
      /// <summary>
      /// Asks the picked hover group to bring its window to the front for the drag data. The group
      /// receives a DragEpochPredicate built from the captured point, visible handle, epoch,
      /// capture handle and capture thread, so the group can test that state later.
      /// </summary>
      public override Unit Invoke(Tuple<Qualerel.IDragHoverGroup, FSharpOption<object>> tupledArg)
      {
        Qualerel.IDragHoverGroup hoverGroup = tupledArg.Item1; FSharpOption<object> data = tupledArg.Item2; hoverGroup.hoverFront(data, new DragHelpers.DragEpochPredicate(this.@this, Point, visible, epoch, captureHwnd, captureThread)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class OwnTargetCheck : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr hwnd)
      {
        return this.@this.isOwnTarget(hwnd);
      }
    }
    [global::System.Serializable]
    internal sealed class AboveEdgeSelector : FSharpFunc<IntPtr, IntPtr>
    {
      [DebuggerNonUserCode]
      internal AboveEdgeSelector()
      {
      }
      public override IntPtr Invoke(IntPtr hwnd)
      {
        // Maps a handle to whatever TopEdgeGuardPlacement.above returns for it.
        return Qualerel.TopEdgeGuardPlacement.above(hwnd);
      }
      internal static readonly DragHelpers.AboveEdgeSelector Instance = new DragHelpers.AboveEdgeSelector();
    }
    [global::System.Serializable]
    internal sealed class OutsideWorkAreaTest : FSharpFunc<Qualerel.DisplayMonitor, bool>
    {
      public Qualerel.Pt Point;
      [DebuggerNonUserCode]
      internal OutsideWorkAreaTest(Qualerel.Pt pt)
      {
        this.Point = pt;
      }
      /// <summary>
      /// True when the captured point lies outside this monitor's work rectangle, as containsPoint
      /// decides. A point can be outside one monitor's work area and inside another's, so callers
      /// test each monitor.
      /// </summary>
      public override bool Invoke(Qualerel.DisplayMonitor mon)
      {
        return !mon.workRect.containsPoint(Point);
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeStateAction : FSharpFunc<Qualerel.IDragState, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeStateAction()
      {
      }
      public override Unit Invoke(Qualerel.IDragState state)
      {
        // Disposes one drag state; DisposeDragState makes the same call.
        state.dispose(); return null;
      }
      internal static readonly DragHelpers.DisposeStateAction Instance = new DragHelpers.DisposeStateAction();
    }
    [global::System.Serializable]
    internal sealed class RefreshHitSessionAction : FSharpFunc<Qualerel.IOwnWindowDragSession, Unit>
    {
      [DebuggerNonUserCode]
      internal RefreshHitSessionAction()
      {
      }
      public override Unit Invoke(Qualerel.IOwnWindowDragSession session)
      {
        session.refreshHit(); return null;
      }
      internal static readonly DragHelpers.RefreshHitSessionAction Instance = new DragHelpers.RefreshHitSessionAction();
    }
    [global::System.Serializable]
    internal sealed class FinishDragAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        // Ends the drag at the last point stored in ptScreenCell, with false as finish's second
        // argument. FinishAtCellAction makes the same call.
        this.@this.finish(this.@this.ptScreenCell.value, false); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class NotOwnTargetTest : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr x)
      {
        // True for any handle the drag does not count as its own.
        return !DragHelpers.IsOwnTarget(this.@this, x);
      }
    }
    [global::System.Serializable]
    internal sealed class FinishThenCompleteAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public FSharpFunc<Unit, Unit> complete;
      /// <summary>
      /// Finishes the drag and then runs complete. Because complete is in finally, it runs even
      /// when finish throws, and finish's exception still propagates afterwards. If complete also
      /// throws, its exception replaces finish's.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        try
        {
          this.@this.finish(this.@this.ptScreenCell.value, false);
        }
        finally
        {
          complete.Invoke(null);
        } return null;
      }
    }
    [global::System.Serializable]
    internal sealed class SafeInvokeStep : OptimizedClosures.FSharpFunc<string, FSharpFunc<Unit, Unit>, Unit>
    {
      [DebuggerNonUserCode]
      internal SafeInvokeStep()
      {
      }
      /// <summary>
      /// Runs f and ignores the name. Any exception is swallowed, so when this is the step for
      /// ForEachDragTarget or ForEachDragNotification, every item still gets its dragEnd call.
      /// </summary>
      public override Unit Invoke(string name, FSharpFunc<Unit, Unit> f)
      {
        try
        {
          f.Invoke(null); }
        catch (Exception)
        {
        }
        return null;
      }
      internal static readonly DragHelpers.SafeInvokeStep Instance = new DragHelpers.SafeInvokeStep();
    }
    [global::System.Serializable]
    internal sealed class CancelSessionAction : FSharpFunc<Qualerel.IOwnWindowDragSession, Unit>
    {
      public Qualerel.DragAction @this;
      /// <summary>
      /// Cancels an own-window session after undoing hover side effects, in a fixed order. First
      /// the active target is exited if it is not an own target. Then every stored hover restore
      /// runs and the list is emptied. Finally session.cancel is called. Each call has its own try,
      /// so a failure in one still lets the later steps run.
      /// </summary>
      public override Unit Invoke(Qualerel.IOwnWindowDragSession session)
      {
        FSharpFunc<Unit, Unit> action = new DragHelpers.ExitActiveTargetAction(this.@this); try
        {
          action.Invoke(null); }
        catch (Exception)
        {
        }
        // Restores run head first; PushHoverRestoreAction puts the newest at the head, so the
        // latest restore runs first. The loop stops when the tail is null, which is the empty
        // list, so every element runs exactly once.
        FSharpList<FSharpFunc<Unit, Unit>> restores = this.@this.hoverRestores; FSharpList<FSharpFunc<Unit, Unit>> rest = restores.TailOrNull;
        while (rest != null)
        {
          action = restores.HeadOrDefault;
          try
          {
            action.Invoke(null); }
          catch (Exception)
          {
          }
          restores = rest;
          rest = restores.TailOrNull;
        }
        // Emptied before cancel, so a later pass over hoverRestores finds nothing and no restore
        // runs twice.
        this.@this.hoverRestores = FSharpList<FSharpFunc<Unit, Unit>>.Empty;
        try
        {
          session.cancel(); }
        catch (Exception)
        {
        }
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class ExitActiveTargetAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        // With no active target (None) this does nothing.
        Microsoft.FSharp.Core.OptionModule.Iterate<IntPtr>(new DragHelpers.ExitUnownedTargetAction(this.@this), this.@this.activeTarget); return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class ExitUnownedTargetAction : FSharpFunc<IntPtr, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(IntPtr hwnd)
      {
        // Own targets are skipped; only targets the drag does not own get exitTarget.
        if (!this.@this.isOwnTarget(hwnd))
        {
          this.@this.exitTarget(hwnd); return null; }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class EndHoverAction : FSharpFunc<Tuple<object, Qualerel.IDragHoverGroup>, Unit>
    {
      public bool dropAllowed;
      [DebuggerNonUserCode]
      internal EndHoverAction(bool dropAllowed)
      {
        this.dropAllowed = dropAllowed;
      }
      /// <summary>
      /// Ends hovering on one group with the dropAllowed flag captured at construction. A throwing
      /// group is ignored, so the other groups can still end.
      /// </summary>
      public override Unit Invoke(Tuple<object, Qualerel.IDragHoverGroup> tupledArg)
      {
        Qualerel.IDragHoverGroup hoverGroup = tupledArg.Item2;
        try
        {
          hoverGroup.endHover(dropAllowed); }
        catch (Exception)
        {
        }
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed class ReleaseCaptureAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        // Exceptions from releaseCapture are not caught here.
        this.@this.captureWindow.releaseCapture(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeCaptureAction : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Requires captureWindowCell to hold a value, since .Value is read without a None check.
      /// </summary>
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        ((IDisposable)(object)this.@this.captureWindowCell.value.Value).Dispose(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeTimerAction : FSharpFunc<Unit, Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Timer objectArg;
      [DebuggerNonUserCode]
      internal DisposeTimerAction(Timer objectArg)
      {
        this.objectArg = objectArg;
      }
      /// <summary>
      /// Disposes the WinForms Timer captured at construction through its Component base.
      /// </summary>
      public override Unit Invoke(Unit unitVar)
      {
        ((Component)objectArg).Dispose(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeOptionalStateAction : FSharpFunc<Unit, Unit>
    {
      /// <summary>
      /// Captured once at construction; later changes elsewhere do not affect which state is
      /// disposed.
      /// </summary>
      public FSharpOption<Qualerel.IDragState> state;
      [DebuggerNonUserCode]
      internal DisposeOptionalStateAction(FSharpOption<Qualerel.IDragState> state)
      {
        this.state = state;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Does nothing when the captured state is None.
        Microsoft.FSharp.Core.OptionModule.Iterate<Qualerel.IDragState>(DragHelpers.DisposeDragState.Instance, state); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeDragState : FSharpFunc<Qualerel.IDragState, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeDragState()
      {
      }
      public override Unit Invoke(Qualerel.IDragState s)
      {
        s.dispose(); return null;
      }
      internal static readonly DragHelpers.DisposeDragState Instance = new DragHelpers.DisposeDragState();
    }
    [global::System.Serializable]
    internal sealed class DisposeAnimationAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      /// <summary>
      /// Reads animationWindowCell when it runs, not when it is built, so it disposes whichever
      /// window is current at that moment. None does nothing.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        Microsoft.FSharp.Core.OptionModule.Iterate<Qualerel.AnimationWindow>(DragHelpers.DisposeAnimationWindow.Instance, this.@this.animationWindowCell.value); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeAnimationWindow : FSharpFunc<Qualerel.AnimationWindow, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeAnimationWindow()
      {
      }
      public override Unit Invoke(Qualerel.AnimationWindow window)
      {
        window.Dispose(); return null;
      }
      internal static readonly DragHelpers.DisposeAnimationWindow Instance = new DragHelpers.DisposeAnimationWindow();
    }
    [global::System.Serializable]
    internal sealed class TargetDragEndStep : FSharpFunc<Qualerel.IDragDropTarget, Unit>
    {
      public FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step;
      [DebuggerNonUserCode]
      internal TargetDragEndStep(FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step)
      {
        this.step = step;
      }
      public override Unit Invoke(Qualerel.IDragDropTarget target)
      {
        // step is curried: the label is applied first, and the resulting function is given the
        // wrapped dragEnd. Whether and how dragEnd runs is up to step.
        return step.Invoke("target.dragEnd").Invoke(new DragHelpers.TargetDragEndAction(target)); }
    }
    [global::System.Serializable]
    internal sealed class TargetDragEndAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.IDragDropTarget target;
      [DebuggerNonUserCode]
      internal TargetDragEndAction(Qualerel.IDragDropTarget target)
      {
        this.target = target;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Called only through whatever step the caller passed in.
        target.dragEnd(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class NotificationDragEndStep : FSharpFunc<Qualerel.IDragDropNotification, Unit>
    {
      public FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step;
      [DebuggerNonUserCode]
      internal NotificationDragEndStep(FSharpFunc<string, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> step)
      {
        this.step = step;
      }
      public override Unit Invoke(Qualerel.IDragDropNotification n)
      {
        // Uses the same curried label-then-action call as TargetDragEndStep.
        return step.Invoke("notification.dragEnd").Invoke(new DragHelpers.NotificationDragEndAction(n)); }
    }
    [global::System.Serializable]
    internal sealed class NotificationDragEndAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.IDragDropNotification Notification;
      [DebuggerNonUserCode]
      internal NotificationDragEndAction(Qualerel.IDragDropNotification n)
      {
        this.Notification = n;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        Notification.dragEnd(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class CompleteSessionAction : FSharpFunc<Qualerel.IOwnWindowDragSession, Unit>
    {
      [DebuggerNonUserCode]
      internal CompleteSessionAction()
      {
      }
      /// <summary>
      /// Completes and then disposes the session. The two calls are guarded separately, so Dispose
      /// runs even when complete throws, and neither exception leaves this method.
      /// </summary>
      public override Unit Invoke(Qualerel.IOwnWindowDragSession session)
      {
        try
        {
          session.complete(); }
        catch (Exception)
        {
        }
        try
        {
          ((IDisposable)session).Dispose(); }
        catch (Exception)
        {
        }
        return null;
      }
      internal static readonly DragHelpers.CompleteSessionAction Instance = new DragHelpers.CompleteSessionAction();
    }
    [global::System.Serializable]
    internal sealed class TargetLookup : FSharpFunc<IntPtr, FSharpOption<Qualerel.IDragDropTarget>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> objectArg;
      [DebuggerNonUserCode]
      internal TargetLookup(Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> objectArg)
      {
        this.objectArg = objectArg;
      }
      public override FSharpOption<Qualerel.IDragDropTarget> Invoke(IntPtr key)
      {
        // TryFind gives None for an unknown handle instead of throwing.
        return objectArg.map.TryFind(key);
      }
    }
    [global::System.Serializable]
    internal sealed class StripKeepPredicate : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public Qualerel.Pt Point;
      public IntPtr hit;
      public override bool Invoke(IntPtr hwnd)
      {
        // A handle is kept only when the point lies inside that window's bounds and stripKeeps
        // agrees for (hwnd, hit, point). The bounds test runs first, so stripKeeps is never asked
        // about windows away from the cursor.
        if (this.@this.os.windowFromHwnd.Invoke(hwnd).bounds.containsPoint(Point))
        {
          return this.@this.stripKeeps(hwnd, hit, Point); }
        else
        {
          return false; }
      }
    }
    [global::System.Serializable]
    internal sealed class TargetAtFunc : FSharpFunc<Unit, FSharpOption<IntPtr>>
    {
      public Qualerel.DragAction @this;
      public Qualerel.Pt Point;
      public Qualerel.IOwnWindowDragSession session;
      public IntPtr visible;
      public override FSharpOption<IntPtr> Invoke(Unit unitVar0)
      {
        // Asks the own-window session for the target at the point. The active target is passed
        // only if it is one of the drag's own targets; a foreign active target is passed as None.
        return session.targetAt(Point, visible, Microsoft.FSharp.Core.OptionModule.Filter<IntPtr>(new DragHelpers.OwnTargetFilter(this.@this), this.@this.activeTarget)); }
    }
    [global::System.Serializable]
    internal sealed partial class OwnTargetFilter : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr hwnd)
      {
        return this.@this.isOwnTarget(hwnd);
      }
    }
    [global::System.Serializable]
    internal sealed class OwnTargetSkip : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr hwnd)
      {
        return this.@this.isOwnTarget(hwnd);
      }
    }
    [global::System.Serializable]
    internal sealed class StripChangeExitAction : FSharpFunc<IntPtr, Unit>
    {
      public Qualerel.DragAction @this;
      public IntPtr Window;
      public override Unit Invoke(IntPtr previous)
      {
        // Exits the previous target only when TabEdges.exitBeforeStripChange, given sameGroup, the
        // active target and the new window, calls for it. Otherwise the previous target stays
        // entered across the strip change.
        if (Qualerel.TabEdges.exitBeforeStripChange<IntPtr>(new DragHelpers.SameGroupComparer(this.@this), this.@this.activeTarget, Window))
        {
          this.@this.exitTarget(previous); return null; }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed partial class SameGroupComparer : OptimizedClosures.FSharpFunc<IntPtr, IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr first, IntPtr second)
      {
        // Asks the drag whether two handles belong to the same group, for exitBeforeStripChange.
        return this.@this.sameGroup(first, second);
      }
    }
    [global::System.Serializable]
    internal sealed class ExitPreviousTargetAction : FSharpFunc<IntPtr, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(IntPtr previous)
      {
        // Own targets are skipped, the same rule as ExitUnownedTargetAction.
        if (!this.@this.isOwnTarget(previous))
        {
          this.@this.exitTarget(previous); return null; }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class ExitTargetAction : FSharpFunc<IntPtr, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(IntPtr hwnd)
      {
        // Exits the target whether or not it is one of the drag's own, unlike
        // ExitPreviousTargetAction.
        this.@this.exitTarget(hwnd); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class AnimationWindowHandleSelector : FSharpFunc<Qualerel.AnimationWindow, IntPtr>
    {
      [DebuggerNonUserCode]
      internal AnimationWindowHandleSelector()
      {
      }
      public override IntPtr Invoke(Qualerel.AnimationWindow window)
      {
        // Maps a preview window to its handle.
        return window.hwnd;
      }
      internal static readonly DragHelpers.AnimationWindowHandleSelector Instance = new DragHelpers.AnimationWindowHandleSelector();
    }
    [global::System.Serializable]
    internal sealed class FinishAtCellAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        this.@this.finish(this.@this.ptScreenCell.value, false); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class DragEnterAction : FSharpFunc<Tuple<IntPtr, Qualerel.Pt>, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Tuple<IntPtr, Qualerel.Pt> tupledArg)
      {
        // Enters the window at the point with false as the third argument. BeginDragAction's first
        // entry passes true instead.
        IntPtr hwnd = tupledArg.Item1; Qualerel.Pt point = tupledArg.Item2; this.@this.dragEnter(hwnd, point, false); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class PushHoverRestoreAction : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(FSharpFunc<Unit, Unit> restore)
      {
        // Puts the restore at the head of the list, so CancelSessionAction runs restores newest
        // first.
        this.@this.hoverRestores = FSharpList<FSharpFunc<Unit, Unit>>.Cons(restore, this.@this.hoverRestores);
        return null;
      }
    }
    /// <summary>
    /// Starts a drag in this order: optional own-window session, preview window, scaled image,
    /// begin callbacks for targets, notifications and info.onBegin, then entering the initial window.
    /// hasEnded is rechecked between steps because any callback may end the drag, and once it has,
    /// the remaining steps are skipped.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BeginDragAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Unit unitVar0)
      {
        // An own-window session is set up only when the initial handle is a registered target
        // whose group is both an IGroupDragTarget group and an IOwnWindowDragSource.
        FSharpOption<Qualerel.IDragDropTarget> initialTarget; Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets = this.@this.info.targets; initialTarget = targets.map.TryFind(this.@this.info.initialHwnd);
        if (initialTarget != null)
        {
          Qualerel.IGroupDragTarget groupTarget = (object)initialTarget.Value as Qualerel.IGroupDragTarget;
          if (groupTarget != null)
          {
            object group = groupTarget.group; Qualerel.IOwnWindowDragSource source = group as Qualerel.IOwnWindowDragSource;
            if (source != null)
            {
              // The session gets RegisteredTargetTest so it can ask whether a handle belongs to
              // this drag. ownGroup is set only when beginOwnWindowDrag returns a session; a null
              // result leaves the drag without an own group.
              this.@this.ownSession = source.beginOwnWindowDrag(this.@this.info.data, new DragHelpers.RegisteredTargetTest(this.@this)); if (this.@this.ownSession != null)
              {
                this.@this.ownGroup = FSharpOption<object>.Some(groupTarget.group); }
            }
          }
        }
        // The preview window is stored in animationWindowCell before anything else can fail or end
        // the drag, so DisposeAnimationAction can always find and dispose it.
        Qualerel.AnimationWindow animationWindow = new Qualerel.AnimationWindow(this.@this.os); this.@this.animationWindowCell.@set(FSharpOption<Qualerel.AnimationWindow>.Some(animationWindow)); animationWindow.setAlpha.Invoke((byte)170);

        FSharpOption<Qualerel.Img> image;
        // If the image callback or resize throws, image becomes None and the drag goes on without
        // a picture. The image is scaled by dragScale on both axes; for example, dragScale 0.5
        // turns a 200x100 image into 100x50.
        try
        {
          Qualerel.Img source = this.@this.info.image.Invoke(null); double scale = this.@this.dragScale; image = FSharpOption<Qualerel.Img>.Some(source.resize(source.size.mulf(scale, scale))); }
        catch (Exception)
        {
          image = null;
        }

        if (!this.@this.hasEnded)
        {
          Microsoft.FSharp.Core.OptionModule.Iterate<Qualerel.Img>(new DragHelpers.SetAnimationImageAction(animationWindow), image);

          // began is set before any begin callback, and only when side targets exist.
          if (this.@this.hasSideTargets)
          {
            this.@this.began = true; }

          Qualerel.List2<Qualerel.IDragDropTarget> targetList = this.@this.info.targets.values;
          // TargetDragBeginAction checks hasEnded for each target, so a target that ends the drag
          // stops dragBegin for the rest of the list.
          Microsoft.FSharp.Collections.ListModule.Iterate<Qualerel.IDragDropTarget>(new DragHelpers.TargetDragBeginAction(this.@this), targetList.listValue);

          // Notifications are copied from the set to a list, and each gets dragBegin under the
          // same hasEnded check.
          Qualerel.List2<Qualerel.IDragDropNotification> notifications; Qualerel.Set2<Qualerel.IDragDropNotification> notificationSet = this.@this.info.notifications; notifications = new Qualerel.List2<Qualerel.IDragDropNotification>(FSharpOption<IEnumerable<Qualerel.IDragDropNotification>>.Some(notificationSet.@set.ToList())); Microsoft.FSharp.Collections.ListModule.Iterate<Qualerel.IDragDropNotification>(new DragHelpers.NotificationDragBeginAction(this.@this), notifications.listValue);

          if (!this.@this.hasEnded)
          {
            this.@this.info.onBegin.Invoke(null); }

          if (!this.@this.hasEnded)
          {
            // true marks this as the first entry of the drag.
            this.@this.dragEnter(this.@this.info.initialHwnd, this.@this.info.initialPt, true); return null; }
          else
          {
            return null; } }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed partial class RegisteredTargetTest : FSharpFunc<IntPtr, bool>
    {
      public Qualerel.DragAction @this;
      public override bool Invoke(IntPtr h)
      {
        // The same lookup as TargetRegisteredTest; it gives the own-window session its
        // registration test.
        Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets = this.@this.info.targets; return targets.map.TryFind(h) != null;
      }
    }
    [global::System.Serializable]
    internal sealed class SetAnimationImageAction : FSharpFunc<Qualerel.Img, Unit>
    {
      public Qualerel.AnimationWindow animationWindow;
      [DebuggerNonUserCode]
      internal SetAnimationImageAction(Qualerel.AnimationWindow animationWindow)
      {
        this.animationWindow = animationWindow;
      }
      public override Unit Invoke(Qualerel.Img value)
      {
        // Runs only when an image was produced.
        animationWindow.setImage(value); return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class TargetDragBeginAction : FSharpFunc<Qualerel.IDragDropTarget, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Qualerel.IDragDropTarget target)
      {
        if (!this.@this.hasEnded)
        {
          // Skipped once the drag has ended, even partway through the list.
          target.dragBegin(); return null; }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed partial class NotificationDragBeginAction : FSharpFunc<Qualerel.IDragDropNotification, Unit>
    {
      public Qualerel.DragAction @this;
      public override Unit Invoke(Qualerel.IDragDropNotification n)
      {
        if (!this.@this.hasEnded)
        {
          n.dragBegin(); return null; }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class WindowProcHandler : FSharpFunc<Qualerel.Win32Message, int>
    {
      public Qualerel.DragAction @this;
      public override int Invoke(Qualerel.Win32Message msg)
      {
        // Routes window messages to the drag action's wndProc and returns its result unchanged.
        return this.@this.wndProc(msg);
      }
    }
    [global::System.Serializable]
    internal sealed class EventForwarder
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
      public EventForwarder(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object delegateArg0, EventArgs delegateArg1)
      {
        // InvokeFast applies both arguments in one call, adapting the curried callback to an
        // (object, EventArgs) handler.
        Microsoft.FSharp.Core.FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
      }
    }
    [global::System.Serializable]
    internal sealed class MouseTrackingAction : FSharpFunc<EventArgs, Unit>
    {
      public Qualerel.DragAction @this;
      /// <summary>
      /// Polling step for a running drag. If the key with code 27 is down, it finishes at the last
      /// stored point. Otherwise it reads the cursor, stores it, and then branches. If the left
      /// button is up, capture ends. If capture was lost, the drag finishes at the new point. If
      /// the cursor moved, moveDrag runs. Afterwards hoverTick runs only if the drag is still live
      /// with the button down and capture held.
      /// </summary>
      public override Unit Invoke(EventArgs _arg5)
      {
        if (!this.@this.hasEnded && Qualerel.KeyboardNative.IsKeyPressed(27))
        {
          this.@this.finish(this.@this.ptScreenCell.value, false); return null; }
        if (!this.@this.hasEnded)
        {
          Qualerel.NativePoint cursor = default(Qualerel.NativePoint);
          // If GetCursorPos fails, this tick does nothing, not even hoverTick.
          if (Qualerel.NativeWindowApi.GetCursorPos(out cursor))
          {
            // moved compares the new point with the stored one before it is overwritten. For
            // example, a previous (100, 40) and a new (100, 40) mean no moveDrag call on this
            // tick.
            Point screen = cursor.ToPoint(); Qualerel.Pt point = new Qualerel.Pt(screen.X, screen.Y); bool moved; Qualerel.Pt previous = this.@this.ptScreenCell.value; moved = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Qualerel.Pt>(point, previous); this.@this.ptScreenCell.@set(point); if (!this.@this.isLeftMouseButtonDown())
            {
              FSharpOption<Qualerel.IDragState> state = this.@this.dragStateCell.value; if (state != null)
              {
                Qualerel.DragDetectingState detecting = (object)state.Value as Qualerel.DragDetectingState;
                // The final point goes to the drag state only when detection is over, meaning the
                // state is not a DragDetectingState, and no own-window session runs.
                if (detecting == null && this.@this.ownSession == null)
                {
                  Qualerel.IDragState current = state.Value;
                  current.mouseMove(point); }
              }
              this.@this.captureEnded(point); }
            else if (!this.@this.captureWindow.hasCapture)
            {
              this.@this.finish(point, false); }
            else if (moved)
            {
              this.@this.moveDrag(point); }
            // Checked again because captureEnded, finish or moveDrag above may have ended the drag
            // or lost capture.
            if (!this.@this.hasEnded && this.@this.isLeftMouseButtonDown() && this.@this.captureWindow.hasCapture)
            {
              this.@this.hoverTick(point); return null; }
            else
            {
              return null; } }
          else
          {
            return null; }
        }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed partial class LockHolder : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
      public object lockObj;
      [DebuggerNonUserCode]
      internal LockHolder(object lockObj)
      {
        this.lockObj = lockObj;
      }
    }
    [global::System.Serializable]
    internal sealed class AddNotificationAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Qualerel.IDragDropNotification notify;
      [DebuggerNonUserCode]
      internal AddNotificationAction(Qualerel.DragDropController x, Qualerel.IDragDropNotification notify)
      {
        this.Controller = x;
        this.notify = notify;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // notificationsCell.map replaces the cell's value with a new Set2 wrapping the set
        // returned by Add.
        Controller.notificationsCell.map(new DragHelpers.AddNotificationUpdater(notify)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class AddNotificationUpdater : FSharpFunc<Qualerel.Set2<Qualerel.IDragDropNotification>, Qualerel.Set2<Qualerel.IDragDropNotification>>
    {
      public Qualerel.IDragDropNotification notify;
      [DebuggerNonUserCode]
      internal AddNotificationUpdater(Qualerel.IDragDropNotification notify)
      {
        this.notify = notify;
      }
      public override Qualerel.Set2<Qualerel.IDragDropNotification> Invoke(Qualerel.Set2<Qualerel.IDragDropNotification> l)
      {
        // The incoming Set2 is not changed; a new wrapper is returned.
        return new Qualerel.Set2<Qualerel.IDragDropNotification>(l.@set.Add(notify));
      }
    }
    [global::System.Serializable]
    internal sealed class RemoveNotificationAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Qualerel.IDragDropNotification notify;
      [DebuggerNonUserCode]
      internal RemoveNotificationAction(Qualerel.DragDropController x, Qualerel.IDragDropNotification notify)
      {
        this.Controller = x;
        this.notify = notify;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Same replacement through notificationsCell.map, here removing notify.
        Controller.notificationsCell.map(new DragHelpers.RemoveNotificationUpdater(notify)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class RemoveNotificationUpdater : FSharpFunc<Qualerel.Set2<Qualerel.IDragDropNotification>, Qualerel.Set2<Qualerel.IDragDropNotification>>
    {
      public Qualerel.IDragDropNotification notify;
      [DebuggerNonUserCode]
      internal RemoveNotificationUpdater(Qualerel.IDragDropNotification notify)
      {
        this.notify = notify;
      }
      public override Qualerel.Set2<Qualerel.IDragDropNotification> Invoke(Qualerel.Set2<Qualerel.IDragDropNotification> l)
      {
        return new Qualerel.Set2<Qualerel.IDragDropNotification>(l.@set.Remove(notify));
      }
    }
    [global::System.Serializable]
    internal sealed class AddTargetAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Qualerel.IDragDropTarget target;
      public IntPtr Window;
      [DebuggerNonUserCode]
      internal AddTargetAction(Qualerel.DragDropController x, Qualerel.IDragDropTarget target, IntPtr hwnd)
      {
        this.Controller = x;
        this.target = target;
        this.Window = hwnd;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // targetsCell.map swaps in a new Map2 that holds the added handle.
        Controller.targetsCell.map(new DragHelpers.AddTargetUpdater(target, Window)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class AddTargetUpdater : FSharpFunc<Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>, Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>>
    {
      public Qualerel.IDragDropTarget target;
      public IntPtr Window;
      [DebuggerNonUserCode]
      internal AddTargetUpdater(Qualerel.IDragDropTarget target, IntPtr hwnd)
      {
        this.target = target;
        this.Window = hwnd;
      }
      public override Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> Invoke(Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets)
      {
        // The map's TryFind returns an option, which marks it as an F# Map. Add on an existing
        // handle replaces that handle's target, so the newest registration wins.
        return new Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>(targets.map.Add(Window, target));
      }
    }
    [global::System.Serializable]
    internal sealed class RemoveTargetAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public IntPtr Window;
      [DebuggerNonUserCode]
      internal RemoveTargetAction(Qualerel.DragDropController x, IntPtr hwnd)
      {
        this.Controller = x;
        this.Window = hwnd;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Same replacement through targetsCell.map, here dropping the handle.
        Controller.targetsCell.map(new DragHelpers.RemoveTargetUpdater(Window)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class RemoveTargetUpdater : FSharpFunc<Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>, Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>>
    {
      public IntPtr Window;
      [DebuggerNonUserCode]
      internal RemoveTargetUpdater(IntPtr hwnd)
      {
        this.Window = hwnd;
      }
      public override Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> Invoke(Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets)
      {
        // Removing a handle that is not present gives an unchanged map.
        return new Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget>(targets.map.Remove(Window));
      }
    }
    [global::System.Serializable]
    internal sealed class BeginDragRequest : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request;
      public Qualerel.Pt initialPt;
      public IntPtr initialHwnd;
      public Qualerel.Pt imageOffset;
      public FSharpFunc<Unit, Qualerel.Img> image;
      public object data;
      [DebuggerNonUserCode]
      internal BeginDragRequest(Qualerel.DragDropController x, Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request, Qualerel.Pt initialPt, IntPtr initialHwnd, Qualerel.Pt imageOffset, FSharpFunc<Unit, Qualerel.Img> image, object data)
      {
        this.Controller = x;
        this.request = request;
        this.initialPt = initialPt;
        this.initialHwnd = initialHwnd;
        this.imageOffset = imageOffset;
        this.image = image;
        this.data = data;
      }
      /// <summary>
      /// Starts a drag for request. If a drag is running and requiresOwnRollback, that drag is
      /// aborted with a continuation that retries this request later. Otherwise the running drag is
      /// aborted at once, ignoring exceptions, and the cell is cleared. A new DragAction is built
      /// only when nothing was deferred and the cell is empty.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        // The id is taken before any abort. A newer request raises nextDragId and makes a deferred
        // retry holding this id give up. For example, requests numbered 5 and 6 in a row leave
        // nextDragId at 6, so the retry holding 5 does nothing.
        Controller.nextDragId = Controller.nextDragId + 1; int dragId = Controller.nextDragId; bool deferred = false; FSharpOption<Qualerel.DragAction> current = Controller.dragActionCell.value;

        Qualerel.DragAction action;
        if (current != null)
        {
          if (current.Value.requiresOwnRollback)
          {
            action = current.Value;
            // The invoker is captured now so the retry can be posted through it once the rollback
            // finishes.
            deferred = true; Qualerel.Invoker caller = Qualerel.InvokerService.invoker;
            action.abortThen(new DragHelpers.AbortRollbackAction(Controller, request, initialHwnd, dragId, caller));
          }
          else
          {
            action = current.Value; try
            {
              action.abort(); }
            catch (Exception)
            {
            }
            // The cell is cleared here whatever abort did, so the check below sees it empty.
            Controller.dragActionCell.@set(null);
          }
        }

        // When deferred, nothing more happens now; AbortRollbackAction starts the retry later.
        if (!deferred && Controller.dragActionCell.value == null)
        {
          Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets = Controller.targetsCell.value;
          Qualerel.Set2<Qualerel.IDragDropNotification> notifications = Controller.notificationsCell.value;
          // Tab drags take a lease from their TabDragInfo now. ClearDragActionAction or
          // ParentDragEndAction releases it through DisposeLease when the drag ends.
          FSharpOption<IDisposable> sourceLease; Qualerel.TabDragInfo tabInfo = data as Qualerel.TabDragInfo;
          if (tabInfo != null)
          {
            sourceLease = FSharpOption<IDisposable>.Some(tabInfo.takeLease.Invoke(null)); }
          else
          {
            sourceLease = null; }
          // The info carries the target map and notification set read above, so registrations made
          // after this point do not reach this drag. The callback objects tie the action back to
          // the controller: they clear the drag cell and lease and forward begin, preview, drop
          // and end to the parent.
          action = new Qualerel.DragAction(new Qualerel.DragActionInfo(targets, notifications, initialHwnd, image, imageOffset, initialPt, data, new DragHelpers.ClearDragActionAction(Controller, sourceLease), new DragHelpers.ParentDragBeginAction(Controller), new DragHelpers.ParentDragPreviewAction(Controller, data), new DragHelpers.ParentDragDropAction(Controller, data), new DragHelpers.ParentDragEndAction(Controller, sourceLease)), dragId);
          // The action is stored before start runs, so code reached from start sees it as the
          // current drag.
          Controller.dragActionCell.@set(FSharpOption<Qualerel.DragAction>.Some(action));

          try
          {
            // A failed start becomes an abort and the start exception is not rethrown; an
            // exception from abort itself still propagates.
            action.start(); }
          catch (Exception)
          {
            action.abort();
          } }
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed class AbortRollbackAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request;
      public IntPtr initialHwnd;
      public int dragId;
      public Qualerel.Invoker caller;
      [DebuggerNonUserCode]
      internal AbortRollbackAction(Qualerel.DragDropController x, Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request, IntPtr initialHwnd, int dragId, Qualerel.Invoker caller)
      {
        this.Controller = x;
        this.request = request;
        this.initialHwnd = initialHwnd;
        this.dragId = dragId;
        this.caller = caller;
      }
      /// <summary>
      /// Runs after the old drag's rollback. It does not begin the drag itself; it posts
      /// AsyncDragStartAction through the captured invoker, so the retry runs later and not inside
      /// the abort.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        caller.asyncInvoke(new DragHelpers.AsyncDragStartAction(Controller, request, initialHwnd, dragId)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class AsyncDragStartAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request;
      public IntPtr initialHwnd;
      public int dragId;
      [DebuggerNonUserCode]
      internal AsyncDragStartAction(Qualerel.DragDropController x, Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request, IntPtr initialHwnd, int dragId)
      {
        this.Controller = x;
        this.request = request;
        this.initialHwnd = initialHwnd;
        this.dragId = dragId;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // The retry runs under the controller's withLock.
        return Controller.withLock.Invoke(new DragHelpers.DeferredBeginDragAction(Controller, request, initialHwnd, dragId)); }
    }
    [global::System.Serializable]
    internal sealed class DeferredBeginDragAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request;
      public IntPtr initialHwnd;
      public int dragId;
      [DebuggerNonUserCode]
      internal DeferredBeginDragAction(Qualerel.DragDropController x, Tuple<IntPtr, FSharpFunc<Unit, Qualerel.Img>, Qualerel.Pt, Qualerel.Pt, object> request, IntPtr initialHwnd, int dragId)
      {
        this.Controller = x;
        this.request = request;
        this.initialHwnd = initialHwnd;
        this.dragId = dragId;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // The retry goes ahead only when no newer request has taken a new id, the initial handle
        // is still a registered target, and the key with code 1 reads as pressed. Otherwise the
        // request is dropped silently. When it goes ahead, beginDrag is called again with the
        // original request.
        if (Controller.nextDragId == dragId)
        {
          Qualerel.Map2<IntPtr, Qualerel.IDragDropTarget> targets = Controller.targetsCell.value;
          if (targets.map.TryFind(initialHwnd) != null && Qualerel.KeyboardNative.IsKeyPressed(1))
          {
            ((Qualerel.IDragDrop)Controller).beginDrag(request); return null; }
          else
          {
            return null; }
        }
        else
        {
          return null; }
      }
    }
    [global::System.Serializable]
    internal sealed class DisposeLeaseAction : FSharpFunc<IDisposable, Unit>
    {
      [DebuggerNonUserCode]
      internal DisposeLeaseAction()
      {
      }
      public override Unit Invoke(IDisposable lease)
      {
        // Called through DisposeLease only when a lease exists.
        lease.Dispose(); return null;
      }
      internal static readonly DragHelpers.DisposeLeaseAction Instance = new DragHelpers.DisposeLeaseAction();
    }
    [global::System.Serializable]
    internal sealed class ClearDragActionAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public FSharpOption<IDisposable> sourceLease;
      [DebuggerNonUserCode]
      internal ClearDragActionAction(Qualerel.DragDropController x, FSharpOption<IDisposable> sourceLease)
      {
        this.Controller = x;
        this.sourceLease = sourceLease;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // The cell is cleared before the lease is disposed, so a throwing Dispose still leaves the
        // controller with no current drag.
        Controller.dragActionCell.@set(null); DragHelpers.DisposeLease(sourceLease, null);
        return null;
      }
    }
    [global::System.Serializable]
    internal sealed class ParentDragBeginAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      [DebuggerNonUserCode]
      internal ParentDragBeginAction(Qualerel.DragDropController x)
      {
        this.Controller = x;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Forwards begin to the controller's parent; exceptions are not caught here.
        Controller.parent.dragBegin(); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class ParentDragPreviewAction : FSharpFunc<Tuple<FSharpOption<Qualerel.Pt>, IntPtr>, Unit>
    {
      public Qualerel.DragDropController Controller;
      public object data;
      [DebuggerNonUserCode]
      internal ParentDragPreviewAction(Qualerel.DragDropController x, object data)
      {
        this.Controller = x;
        this.data = data;
      }
      public override Unit Invoke(Tuple<FSharpOption<Qualerel.Pt>, IntPtr> tupledArg)
      {
        // Adds the drag data captured at request time when forwarding a preview to the parent; the
        // point may be None.
        FSharpOption<Qualerel.Pt> point = tupledArg.Item1; IntPtr hwnd = tupledArg.Item2; Controller.parent.dragPreview(new Tuple<FSharpOption<Qualerel.Pt>, object, IntPtr>(point, data, hwnd)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class ParentDragDropAction : FSharpFunc<Qualerel.Pt, Unit>
    {
      public Qualerel.DragDropController Controller;
      public object data;
      [DebuggerNonUserCode]
      internal ParentDragDropAction(Qualerel.DragDropController x, object data)
      {
        this.Controller = x;
        this.data = data;
      }
      public override Unit Invoke(Qualerel.Pt pt)
      {
        // Forwards the drop point together with the data captured at request time.
        Controller.parent.dragDrop(new Tuple<Qualerel.Pt, object>(pt, data)); return null;
      }
    }
    [global::System.Serializable]
    internal sealed class ParentDragEndAction : FSharpFunc<Unit, Unit>
    {
      public Qualerel.DragDropController Controller;
      public FSharpOption<IDisposable> sourceLease;
      [DebuggerNonUserCode]
      internal ParentDragEndAction(Qualerel.DragDropController x, FSharpOption<IDisposable> sourceLease)
      {
        this.Controller = x;
        this.sourceLease = sourceLease;
      }
      public override Unit Invoke(Unit unitVar0)
      {
        // Clearing the cell and releasing the lease sit in finally, so they happen even when the
        // parent's dragEnd throws; that exception still propagates afterwards.
        try
        {
          Controller.parent.dragEnd(); }
        finally
        {
          Controller.dragActionCell.@set(null); DragHelpers.DisposeLease(sourceLease, null);
        } return null;
      }
    }
    [global::System.Serializable]
    internal sealed partial class TargetPointDropAction : FSharpFunc<Qualerel.Pt, Unit>
    {
      /// <summary>
      /// Captures the drag, the target's handle and the target object for a drop at a point.
      /// </summary>
      public Qualerel.DragAction @this;
      public IntPtr targetHwnd;
      public Qualerel.IDragDropTarget target;
    }
    [global::System.Serializable]
    internal sealed partial class DragEpochPredicate : FSharpFunc<Unit, bool>
    {
      /// <summary>
      /// Filled from the values HoverFrontAction captured; hoverFront receives this object as its
      /// predicate.
      /// </summary>
      public Qualerel.DragAction @this;
      public Qualerel.Pt Point;
      public IntPtr visible;
      public long epoch;
      public IntPtr captureHwnd;
      public int captureThread;
    }
  }
}
