using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;
using static Qualerel.VirtualDesktopGroups;

namespace Qualerel
{
  public sealed partial class WindowGroup
  {
    const int SW_SHOWNOACTIVATE = 4, SW_MAXIMIZE = 3, SW_RESTORE = 9;

    /// <summary>An event of a member (or the foreground), run as one update of the group's cells.</summary>
    public void main(IntPtr h, WinEvent evt)
    {
      if (isDestroyed.value) return;
      var press = evt == WinEvent.EVENT_SYSTEM_MOVESIZESTART ? CaptionDragTargets.pressFor(h) : null;
      withUpdate<Unit>(new StripCallbacks.CaptionDragStep(this, h, evt, press));
    }

    public void dispatchStripEvent(IntPtr h, WinEvent evt, FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> press) =>
      new StripCallbacks.CaptionDragState(this, h, evt, press).Invoke(null);

    /// <summary>
    /// An event while the group's desktop is hidden: the top window that moves there gives the
    /// group its bounds still (the strip stands above it when the desktop is shown); another
    /// member is brought back to the group's bounds (a ticket per move, the last wins).
    /// </summary>
    public void backgroundEvent(IntPtr h, WinEvent evt)
    {
      if (evt != WinEvent.EVENT_OBJECT_LOCATIONCHANGE || !windowSet.Contains(h)) return;
      if (isTop(h)) { saveTopWindowPlacement(); return; }
      long ticket = ++backgroundTicket;
      pendingBackgroundMoves[h] = ticket;
      Window w = os.windowFromHwnd.Invoke(h);
      new StripCallbacks.DelayedPostBackFactory(this).Invoke(250, FuncConvert.FromAction(() =>
      {
        if (new StripCallbacks.LiveWindowPredicate(this, h, w, ticket).Invoke(null)) adjustWindowPlacement(h);
        new StripCallbacks.PendingBackgroundMoveAction(this, h, ticket).Invoke(null);
      }));
    }

    /// <summary>True (and forgotten) when the event is the echo of a minimize or restore the group made itself.</summary>
    public bool consumeMinMaxEcho(IntPtr h, WinEvent evt)
    {
      var key = Tuple.Create(h, evt);
      if (!pendingMinMaxEchoes.TryGetValue(key, out DateTime at)) return false;
      pendingMinMaxEchoes.Remove(key);
      return (DateTime.Now - at).TotalSeconds < 5;
    }

    public void minimizeAll()
    {
      stripGroupMinimized = true;
      ListModule.Iterate(new StripCallbacks.MinimizeStartAction(this), zorderCell.value.listValue);
    }

    public void restoreAll() => ListModule.Iterate(new StripCallbacks.RestoreEchoAction(this), zorderCell.value.listValue);

    public void onEnterMoveSize()
    {
      inMoveSize.set(true);
      followerPlacements.CancelAll();
    }

    public void onExitMoveSize()
    {
      inMoveSize.set(false);
      new StripCallbacks.SaveAndRefreshState(this).Invoke(null);
      if (tryTopWindow != null) refreshWindowMargin(topWindow);
      queueChildPlacement();
      repairStripZorder("move-end");
    }

    /// <summary>The group's bounds are the top window's (its restored bounds while it is maximized or minimized).</summary>
    public void saveTopWindowPlacement()
    {
      if (tryTopWindow == null) return;
      Window top = os.windowFromHwnd.Invoke(topWindow);
      if (!top.isWindow) return;
      if (top.isMinimized) placementBounds = top.placement.normalPosition;
      else if (top.isMaximized)
      {
        placementBounds = top.placement.normalPosition;
        maximizedFrameBounds = FSharpOption<Rect>.Some(top.bounds);
      }
      else
      {
        placementBounds = top.bounds;
        maximizedFrameBounds = null;
      }
      Cell.notify();
    }

    /// <summary>Moves every other member to the group's bounds (through its follower lane).</summary>
    public void queueChildPlacement()
    {
      if (maximizedScreenMove || inMoveSize.value) return;
      ListModule.Iterate(new StripCallbacks.AdjustFollowerAction(this), ListModule.Filter(new StripCallbacks.HwndPredicate3(topWindow), zorderCell.value.listValue));
    }

    public void adjustWindowPlacement(IntPtr h) => adjustWindowPlacementCore(h, null);

    /// <summary>
    /// Puts a member other than the top one where the top one is: same bounds (each with its own
    /// frame margin), same maximized and minimized state. False when there was nothing to do.
    /// </summary>
    public bool adjustWindowPlacementCore(IntPtr h, Unit unitVar)
    {
      if (tryTopWindow == null || isTop(h) || !isSameWindow(h) || !shown) return false;
      Window top = os.windowFromHwnd.Invoke(topWindow), w = os.windowFromHwnd.Invoke(h);
      if (!top.isWindow) return false;
      if (top.isMinimized)
      {
        if (!w.isMinimized) new StripCallbacks.MinimizeStartAction(this).Invoke(h);
        return true;
      }
      bool maximized = top.isMaximized;
      Rect adjusted = applyWindowMarginForWrite(h, placementBounds);
      var placement = new OSWindowPlacement(0, maximized ? SW_MAXIMIZE : SW_SHOWNOACTIVATE, adjusted);
      new StripCallbacks.ApplyWindowPlacementAction(this, h, new FSharpRef<bool>(false), w, placement, !synchronousFollowers.Contains(h), maximized, adjusted).Invoke(null);
      return true;
    }

    /// <summary>The follower's bounds for the group's: the top window's visible frame, outset by the follower's own margin.</summary>
    public Rect applyWindowMarginForWrite(IntPtr h, Rect groupBounds)
    {
      var topMargin = tryTopWindow == null ? null : frameMargins.TryGet(topWindow);
      var own = frameMargins.TryGet(h);
      var b = new WindowFrameMargin.Bounds(groupBounds.pos.x, groupBounds.pos.y, groupBounds.size.w, groupBounds.size.h);
      if (topMargin != null) b = WindowFrameMargin.inset(topMargin.Value.Item2.top, topMargin.Value.Item2.left, topMargin.Value.Item2.right, topMargin.Value.Item2.bottom, b);
      if (own != null) b = WindowFrameMargin.outset(own.Value.Item2.top, own.Value.Item2.left, own.Value.Item2.right, own.Value.Item2.bottom, b);
      return new Rect(new Pt(b.left, b.top), new Sz(b.width, b.height));
    }

    public bool hasWindowMargin(IntPtr h)
    {
      var m = frameMargins.TryGet(h);
      return m != null && (m.Value.Item2.top != 0 || m.Value.Item2.left != 0 || m.Value.Item2.right != 0 || m.Value.Item2.bottom != 0);
    }

    /// <summary>The frameless-window insets configured for the window's program (none when not listed).</summary>
    public FramelessWindow.Insets configuredInsets(IntPtr h)
    {
      try { return FramelessWindowSettings.insetsForName(System.Diagnostics.Process.GetProcessById(WindowProcessInfo.GetWindowProcessId(h)).ProcessName); }
      catch (Exception) { return FramelessWindow.zeroInsets; }
    }

    /// <summary>
    /// Measures how far the window reaches past its visible frame (DWM's extended frame bounds),
    /// plus its configured insets, at its DPI; true when that changed.
    /// </summary>
    public bool refreshWindowMargin(IntPtr h)
    {
      Window w = os.windowFromHwnd.Invoke(h);
      if (!w.isWindow || w.isMinimized) return false;
      int dpi = Math.Max(96, (int)NativeWindowApi.GetDpiForWindow(h));
      Rect r = w.bounds;
      var frameInsets = DwmApi.DwmGetWindowAttribute(h, 9, out NativeRect2 frame, 16) == 0
        ? WindowFrameMargin.frameInsets(new WindowFrameMargin.Bounds(r.pos.x, r.pos.y, r.size.w, r.size.h), new WindowFrameMargin.Bounds(frame.Left, frame.Top, frame.Right - frame.Left, frame.Bottom - frame.Top))
        : Tuple.Create(0, 0, 0, 0);
      var insets = FramelessWindow.scaledInsets(dpi, w.isMaximized, configuredInsets(h));
      var margin = FramelessWindow.externalMargins(frameInsets.Item1, frameInsets.Item2, frameInsets.Item3, frameInsets.Item4, insets.Item1, insets.Item2, insets.Item3, insets.Item4);
      var old = frameMargins.TryGet(h);
      if (old != null && old.Value.Item1 == dpi && Tuple.Create(old.Value.Item2.top, old.Value.Item2.left, old.Value.Item2.right, old.Value.Item2.bottom).Equals(margin)) return false;
      frameMargins.Seed(h, dpi, margin);
      return true;
    }

    public void refreshWindowMargins()
    {
      foreach (IntPtr h in windowSet.ToList()) refreshWindowMargin(h);
      queueChildPlacement();
    }

    /// <summary>The window's margin at any DPI: its configured one, else the measured one (negated, as FramePlacement insets by it).</summary>
    public FSharpFunc<int, Tuple<int, int, int, int>> capturePlacementMargin(IntPtr h)
    {
      int windowDpi = Math.Max(96, (int)NativeWindowApi.GetDpiForWindow(h));
      var none = WindowFrameMargin.StickyNone;
      var configured = new StripCallbacks.StickyMarginInsetsReader(new WindowFrameMargin.Sticky(none, none, none, none), configuredInsets(h), windowDpi, windowDpi);
      return new StripCallbacks.FallbackMarginScaler(configured, frameMargins.TryGet(h));
    }

    public Tuple<FSharpFunc<int, Tuple<int, int, int, int>>, bool> normalMoveMargin(IntPtr h) => Tuple.Create(capturePlacementMargin(h), hasWindowMargin(h));

    /// <summary>Moves the window; a second write puts it right when the first one crossed to a monitor of another DPI.</summary>
    public void applyWindowBoundsWithDpiHandling(IntPtr h, Rect bounds, FSharpOption<bool> async, Unit unitVar)
    {
      Window w = os.windowFromHwnd.Invoke(h);
      if (OptionModule.DefaultValue(false, async)) { w.moveAsync(bounds); return; }
      var dpi = new StripCallbacks.DpiQuery(h);
      uint before = dpi.Invoke(null);
      w.move(bounds);
      if (dpi.Invoke(null) != before && !w.bounds.Equals(bounds)) w.move(bounds);
    }

    /// <summary>Runs f with the window's DWM transitions off; they come back a moment later.</summary>
    public void withoutTransitions(IntPtr h, FSharpFunc<Unit, Unit> f)
    {
      int on = 1;
      DwmApi.DwmSetWindowAttribute(h, 3, ref on, 4);
      try { f.Invoke(null); }
      finally { new StripCallbacks.DelayedPostBackFactory(this).Invoke(100, new StripCallbacks.EnableTransitionsStep(this, h)); }
    }

    public void enableTransitions(IntPtr h)
    {
      int off = 0;
      DwmApi.DwmSetWindowAttribute(h, 3, ref off, 4);
    }

    public void showWindowNoAnimation(IntPtr h, int cmd) =>
      withoutTransitions(h, FuncConvert.FromAction(() => os.windowFromHwnd.Invoke(h).showWindow(cmd)));

    public void showWindowAsyncNoAnimation(IntPtr h, int cmd) => invokeAsync(FuncConvert.FromAction(() => showWindowNoAnimation(h, cmd)));

    /// <summary>A shared member moved (on another desktop): the group takes its bounds, the top window first.</summary>
    public void followSharedWindow(IntPtr h)
    {
      Window w = os.windowFromHwnd.Invoke(h);
      if (w.isMinimized || w.isMaximized) return;
      Rect bounds = w.bounds;
      if (bounds.Equals(placementBounds)) return;
      placementBounds = bounds;
      Window top = os.windowFromHwnd.Invoke(topWindow);
      sharedPlacementWrites[topWindow] = bounds;
      (top.bounds.size.Equals(bounds.size) ? (FSharpFunc<Unit, Unit>)new StripCallbacks.SharedPlacementMoveAction(this, topWindow, bounds, top)
        : new StripCallbacks.SharedPlacementWriteAction(this, topWindow, bounds, top)).Invoke(null);
      queueChildPlacement();
    }

    /// <summary>
    /// Caption drags the window does not carry out itself: armed with the press seen on its
    /// caption when its move starts, the group keeps the grabbed point under the cursor.
    /// </summary>
    public void beginCaptionDragFallback(IntPtr h, FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> press) =>
      captionDragArmed = press == null ? null : FSharpOption<Tuple<IntPtr, Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>>>.Some(Tuple.Create(h, press.Value));

    public bool isCaptionDragFallbackArmedFor(IntPtr h) => captionDragArmed != null && captionDragArmed.Value.Item1 == h;

    public void enforceCaptionDragFallback(IntPtr h)
    {
      if (!isCaptionDragFallbackArmedFor(h)) return;
      Window w = os.windowFromHwnd.Invoke(h);
      if (!KeyboardNative.IsKeyPressed(1) || !w.isWindow || w.isMaximized || w.isMinimized) { captionDragArmed = null; return; }
      if (!NativeWindowApi.GetCursorPos(out NativePoint cursor)) return;
      Pt offset = captionDragArmed.Value.Item2.Item2.offset;
      Rect r = w.bounds;
      if (r.pos.x != cursor.X - offset.x || r.pos.y != cursor.Y - offset.y) w.setPositionOnly(cursor.X - offset.x, cursor.Y - offset.y);
    }

    // ---- taskbar order ----

    /// <summary>Asks for the taskbar buttons in group order, with h first when asFront (else the top window), once it settles.</summary>
    public void requestTaskbarOrder(IntPtr h, bool asFront)
    {
      if (!taskbarOrderEnabled || isDestroyed.value) return;
      IntPtr front = asFront || tryTopWindow == null ? h : topWindow;
      taskbarOrderFront = FSharpOption<IntPtr>.Some(front);
      taskbarOrderObserved = FSharpOption<Tuple<IntPtr, FSharpSet<IntPtr>>>.Some(Tuple.Create(front, new FSharpSet<IntPtr>(windowSet)));
      taskbarOrderChangedAt = stripClock.ElapsedMilliseconds;
      if (taskbarOrderTimer == null) scheduleTaskbarOrder(taskbarOrderSettleMs);
    }

    public void scheduleTaskbarOrder(int delayMs)
    {
      taskbarOrderTimer?.Dispose();
      taskbarOrderTimer = ThreadHelper.cancelablePostBack(delayMs, new StripCallbacks.TaskbarOrderTimerCallback(this));
    }

    public void cancelTaskbarOrder()
    {
      taskbarOrderTimer?.Dispose();
      taskbarOrderTimer = null;
      if (taskbarOrderWork != null) taskbarOrderWork.Value.Cancel();
      taskbarOrderWork = null;
      taskbarOrderObserved = null;
      taskbarOrderCompleted = null;
    }
  }
}
