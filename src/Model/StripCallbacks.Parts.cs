using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
  // The halves WindowGroup's closures lack in the first commit (their fields are there).
  internal static partial class StripCallbacks
  {
    const int SW_SHOWNOACTIVATE = 4, SW_MAXIMIZE = 3, SW_RESTORE = 9;

    /// <summary>The handle is one of the group's: a member, its strip or an edge window of the strip.</summary>
    internal static bool isGroupHandle(WindowGroup group, IntPtr h) =>
      NativeWindowApi.IsWindow(h) && (h == group.ts.hwnd || ListModule.Contains(h, group.ts.edgeHwnds) || group.windows.Contains(h));

    /// <summary>A boundary window to stack under: none, or one that still exists.</summary>
    internal static bool isUsableBoundary(WindowGroup group, IntPtr boundary) => boundary == IntPtr.Zero || NativeWindowApi.IsWindow(boundary);

    /// <summary>The background move of h with this ticket is still the latest one.</summary>
    internal static bool isLatestBackgroundMove(WindowGroup group, IntPtr h, long ticket, Unit unitVar) =>
      group.pendingBackgroundMoves.TryGetValue(h, out long latest) && latest == ticket;

    /// <summary>An amount measured at one DPI, at another: 8 at 96 is 12 at 144.</summary>
    internal static int scaleToDpi(int fromDpi, int toDpi, int amount) => (int)Math.Round(amount * (double)toDpi / fromDpi);

    /// <summary>A rectangle as left, top, width, height.</summary>
    internal static Tuple<int, int, int, int> rectTuple(Rect r) => Tuple.Create(r.pos.x, r.pos.y, r.size.w, r.size.h);

    internal static bool isMember<T>(T item, FSharpList<T> list) => ListModule.Contains(item, list);
    internal static bool isInZorder<T>(T item, FSharpList<T> list) => ListModule.Contains(item, list);

    internal sealed partial class TaskbarOrderTimerCallback
    {
      public WindowGroup @this;
      internal TaskbarOrderTimerCallback(WindowGroup @this) { this.@this = @this; }
    }

    internal sealed partial class WindowReader
    {
      public WindowGroup @this;
      public VirtualDesktopGroups.Live.Snapshot state;
      internal WindowReader(WindowGroup @this, VirtualDesktopGroups.Live.Snapshot state) { this.@this = @this; this.state = state; }
    }

    internal sealed partial class HwndPredicate3 { public override bool Invoke(IntPtr h) => h != Handle; }
    internal sealed partial class HwndEqualityPredicate2 { public override bool Invoke(IntPtr h) => h == Handle; }
    internal sealed partial class MinimizedEchoPredicate { public override bool Invoke(IntPtr h) => h != Handle; }

    /// <summary>The process's show events: the window's own goes to its handler, any other refreshes its frames.</summary>
    internal sealed partial class WinEventHookRegistration
    {
      public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(IntPtr hook, int eventType, IntPtr h, IntPtr objectId, IntPtr childId) =>
        new WinEventHookInvocation(null, new WinEventHookCallback(h == hwnd && objectId == IntPtr.Zero && eventType == (int)WinEvent.EVENT_OBJECT_SHOW ? handler : refreshFrames),
          hook, eventType, h, objectId, childId);
    }

    /// <summary>Gives the joined window its tab: its alignment, pin and edge, its place in its zone, its title and icons.</summary>
    internal sealed partial class PlaceTabAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        if (!@this.windows.Contains(Handle)) return null;
        TabStrip ts = @this.ts;
        Tab tab = Tab.NewTab(Handle);
        ts.addTab(tab);
        if (alignment != null) ts.setTabAlign(tab, alignment.Value);
        if (pinned != null) { if (pinned.Value) ts.pinTab(tab); else ts.unpinTab(tab); }
        if (edge != null) ts.setTabEdge(tab, edge.Value);
        var zone = FuncConvert.FromFunc<IntPtr, int>(@this.zoneOf);
        var others = ListModule.SortBy(zone, ListModule.Filter(new HwndPredicate2(Handle), @this.tabOrder));
        var order = TabOrder.addTab(Handle, @this.zoneOf(Handle), after, zone, others);
        if (restoreOrder != null)
          order = restoreOrder.Value.Invoke(ListModule.Map(FuncConvert.FromFunc<IntPtr, TabOrder.Placed>(h => TabOrder.placed(h, @this.zoneOf(h))), order));
        @this.setTabOrder(order);
        @this.setTabInfo(Handle);
        // A window still being made may set its title a moment later.
        if (withDelay) new DelayedPostBackFactory(@this).Invoke(500, new RepaintAction(@this, Handle));
        return null;
      }
    }

    [Serializable]
    internal sealed class RepaintAction : FSharpFunc<Unit, Unit>
    {
      public WindowGroup @this;
      public IntPtr Handle;
      internal RepaintAction(WindowGroup @this, IntPtr Handle) { this.@this = @this; this.Handle = Handle; }
      public override Unit Invoke(Unit unitVar0) => new RepaintStripAction(@this).Invoke(Handle);
    }

    /// <summary>
    /// A window joins: it takes the group's bounds and state and comes in front (place), or keeps
    /// its own and goes last; the first window gives the group its bounds.
    /// </summary>
    internal sealed partial class PlaceTabAndRestoreAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        if (@this.isDestroyed.value || @this.windows.Contains(Handle) || !NativeWindowApi.IsWindow(Handle)) return null;
        return @this.withUpdate<Unit>(FuncConvert.FromAction(() =>
        {
          bool first = @this.windows.Count == 0;
          @this.join(Handle, first || place);
          new PlaceTabAction(@this, Handle, withDelay, alignment, pinned, after, restoreOrder, edge).Invoke(null);
          @this.refreshWindowMargin(Handle);
          if (first) @this.saveTopWindowPlacement();
          else if (place)
          {
            FSharpFunc<Unit, Unit> move = new TakeGroupPlacement(@this, Handle);
            if (withDelay) new DelayedPostBackFactory(@this).Invoke(200, move); else move.Invoke(null);
          }
          @this.isMaximizedExport.update();
          @this.isFullscreenExport.update();
          @this.updateIsVisible();
          @this.updateTabVisibility();
          @this.syncCaptionDragTargets();
          @this.repairStripZorder("add");
        }));
      }
    }

    /// <summary>The new top window takes the group's bounds and maximized state; the others follow it.</summary>
    [Serializable]
    internal sealed class TakeGroupPlacement : FSharpFunc<Unit, Unit>
    {
      public WindowGroup @this;
      public IntPtr Handle;
      internal TakeGroupPlacement(WindowGroup @this, IntPtr Handle) { this.@this = @this; this.Handle = Handle; }
      public override Unit Invoke(Unit unitVar0)
      {
        if (!@this.isSameWindow(Handle)) return null;
        var placement = new OSWindowPlacement(0, @this.maximizedFrameBounds != null ? SW_MAXIMIZE : SW_SHOWNOACTIVATE, @this.placementBounds);
        new FollowerPlacementWriter(@this, Handle).Invoke(new MaximizedFrameResolver(@this).Invoke(Tuple.Create(@this.placementBounds, placement)));
        @this.os.windowFromHwnd.Invoke(Handle).bringToTop();
        @this.bringToTop(Handle);
        return null;
      }
    }

    /// <summary>A follower move Windows refused: tried again at once, unless a newer one came.</summary>
    internal sealed partial class ZorderRevisionAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        if (@this.followerPlacements.IsCurrent(Handle, revision))
          @this.followerPlacements.Synchronous(Handle, new AddSyncFollowerStep(@this, Handle));
        return null;
      }
    }

    /// <summary>
    /// Places a follower: through its lane, once, when asynchronous; else now, restoring it first
    /// (its restore echo registered) when it is minimized.
    /// </summary>
    internal sealed partial class ApplyWindowPlacementAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        if (useAsync)
        {
          if (queuedAsync.contents) return null;
          queuedAsync.contents = true;
          @this.followerPlacements.Schedule(@this.os.windowFromHwnd.Invoke(@this.topWindow).bounds, @this.topWindow, new RevisionAsyncInvoke(@this, Handle), targetMaximized, Handle, adjustedBounds);
          return null;
        }
        if (window.isMinimized)
        {
          @this.pendingMinMaxEchoes[Tuple.Create(Handle, WinEvent.EVENT_SYSTEM_MINIMIZEEND)] = DateTime.Now;
          @this.withoutTransitions(Handle, new RestorePlacementStep(@this, Handle, window, Placement, targetMaximized, adjustedBounds, true));
        }
        else @this.withoutTransitions(Handle, new SetMaximizedPlacementStep(@this, Handle, window, Placement, targetMaximized, adjustedBounds));
        return null;
      }
    }

    /// <summary>A window above front that a restack must keep above it: visible, not excluded, not the group's.</summary>
    internal sealed partial class IsSelectableWindowPredicate
    {
      public override bool Invoke(IntPtr h) => h != front && !ListModule.Contains(h, excluded) && NativeWindowApi.IsWindowVisible(h) && !isGroupHandle(@this, h);
    }

    internal sealed partial class RepaintStripAction
    {
      public override Unit Invoke(IntPtr h)
      {
        if (@this.windows.Contains(h)) @this.setTabInfo(h);
        return null;
      }
    }

    /// <summary>The front window, maximized on the target monitor with its restored frame at visible.</summary>
    internal sealed partial class ApplyTargetAreaAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        if (!KeyboardNative.SetWindowMaximizedNoActivate(front, true, visible.RECT))
        {
          window.showWindow(SW_RESTORE);
          @this.applyWindowBoundsWithDpiHandling(front, visible, null, null);
          window.showWindow(SW_MAXIMIZE);
        }
        // A window that changed DPI on the way is maximized again at its new scale.
        if (NativeWindowApi.GetDpiForWindow(front) != targetDpi) window.showWindow(SW_MAXIMIZE);
        @this.maximizedFrameBounds = FSharpOption<Rect>.Some(window.bounds);
        return null;
      }
    }

    /// <summary>A follower, maximized like the front one (at finalMaximized), stacked right behind the one before it.</summary>
    internal sealed partial class ApplyMaximizedAnchorAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        Window w = @this.os.windowFromHwnd.Invoke(Handle);
        if (!KeyboardNative.SetWindowMaximizedNoActivate(Handle, true, visible.RECT)) @this.applyWindowBoundsWithDpiHandling(Handle, finalMaximized, null, null);
        else if (!w.bounds.Equals(finalMaximized)) @this.applyWindowBoundsWithDpiHandling(Handle, finalMaximized, null, null);
        w.insertAfter(anchor.contents);
        anchor.contents = Handle;
        return null;
      }
    }

    /// <summary>The second window is right below the first in the desktop's z-order.</summary>
    internal sealed partial class HandlePairPredicate
    {
      public override bool Invoke(Tuple<IntPtr, IntPtr> pair)
      {
        IntPtr[] order = KeyboardNative.GetWindowsInZOrder();
        int i = Array.IndexOf(order, pair.Item1);
        return i >= 0 && i + 1 < order.Length && order[i + 1] == pair.Item2;
      }
    }

    /// <summary>Restores a minimized member into the group's bounds (its restore echo registered).</summary>
    internal sealed partial class RestoreWindowAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        Window w = @this.os.windowFromHwnd.Invoke(Handle);
        if (!w.isMinimized || !@this.isSameWindow(Handle)) return null;
        Rect bounds = @this.applyWindowMarginForWrite(Handle, @this.placementBounds);
        @this.pendingMinMaxEchoes[Tuple.Create(Handle, WinEvent.EVENT_SYSTEM_MINIMIZEEND)] = DateTime.Now;
        @this.withoutTransitions(Handle, new RestorePlacementStep(@this, Handle, w, new OSWindowPlacement(0, SW_SHOWNOACTIVATE, bounds), false, bounds, true));
        return null;
      }
    }

    internal sealed partial class IsTabbedWindowPredicate
    {
      public override bool Invoke(IntPtr h) => @this.windows.Contains(h) && @this.ts.tabs.Contains(Tab.NewTab(h));
    }

    internal sealed partial class RefreshStripAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        @this.updateIsVisible();
        @this.updateTabVisibility();
        @this.repairStripZorder("refresh");
        return null;
      }
    }

    /// <summary>A member hidden behind the top window: not the top one, not minimized.</summary>
    internal sealed partial class IsHiddenWindowPredicate
    {
      public override bool Invoke(IntPtr h) => !@this.isTop(h) && !@this.isMinimized(h);
    }

    internal sealed partial class SelectWindowAction
    {
      public override Unit Invoke(Unit unitVar0)
      {
        @this.setSelected(Handle, true);
        if (Operators.DefaultArg(activate, false)) @this.tabActivate(Tab.NewTab(Handle), false, null);
        return null;
      }
    }

    /// <summary>As StripInsertionCheck: the strip goes behind front only when every window involved is in order.</summary>
    internal sealed partial class GuardedFrontCheck
    {
      public override bool Invoke(Unit unitVar0) =>
        isGroupHandle(@this, strip.hwnd) && isGroupHandle(@this, front) && ListModule.ForAll(normal, guards) && isUsableBoundary(@this, boundary) && strip.tryInsertAfter(front);
    }

    /// <summary>The window is here by the (stable or cached) state, or in the preview's stack.</summary>
    internal sealed partial class StableStateMatchPredicate
    {
      public override bool Invoke(IntPtr h) =>
        new PresenceResolver(@this, state, stable).Invoke(h).Equals(VirtualDesktopGroups.Presence.Here)
        || (preview != null && ListModule.Contains(h, preview.Value.stack));
    }

    /// <summary>Where a follower belongs: the group's bounds, whether the top window is maximized, and its placement.</summary>
    internal sealed partial class LookupPlacementFunc
    {
      public override FSharpOption<Tuple<Rect, bool, OSWindowPlacement>> Invoke(IntPtr h)
      {
        if (!@this.windows.Contains(h) || @this.tryTopWindow == null || @this.isTop(h)) return null;
        Window top = @this.os.windowFromHwnd.Invoke(@this.topWindow);
        return top.isWindow ? FSharpOption<Tuple<Rect, bool, OSWindowPlacement>>.Some(Tuple.Create(@this.placementBounds, top.isMaximized, top.placement)) : null;
      }
    }
  }
}
