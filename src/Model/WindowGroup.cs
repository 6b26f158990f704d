using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using EventBindings;
using static Qualerel.VirtualDesktopGroups;

namespace Qualerel
{
  /// <summary>
  /// A tab group: windows of other programs shown as the tabs of one strip. It keeps the windows
  /// in tab order (pinned zones first on each side, TabOrder), shows the top one and keeps the
  /// others behind it at the same bounds, follows the top window's moves and its members'
  /// minimize / restore / maximize, and shows its strip only on the desktop its windows are on.
  /// It runs on the thread that made it; other threads go through invokeAsync / invokeSync.
  /// The bodies of its event handling are its closures in EventBindings.StripCallbacks.
  /// </summary>
  public sealed partial class WindowGroup
  {
    public readonly WindowSystem os;
    public readonly Invoker invoker;
    readonly SynchronizationContext context;
    readonly int threadId = Thread.CurrentThread.ManagedThreadId;
    public readonly TabStrip ts;
    public IntPtr hwnd => ts.hwnd;

    /// <summary>The group's cells report their changes here (once per update).</summary>
    public readonly CellScope Cell = new CellScope();
    public readonly Cell<List2<IntPtr>> zorderCell;
    public readonly Cell<Set2<IntPtr>> selectedTabsCell;
    public readonly Cell<bool> desktopHiddenCell, isVisibleCell, isDestroyed, inMoveSize;
    public readonly Cell<FSharpMap<IntPtr, Tuple<int, int>>> marginShrunkSizes;
    public readonly Export<bool> isMaximizedExport, isFullscreenExport;
    public Cell<List2<IntPtr>> zorder => zorderCell;

    Set2<IntPtr> windowSet = new Set2<IntPtr>(new IntPtr[0]);
    public Set2<IntPtr> windows => windowSet;
    readonly Dictionary<IntPtr, Tuple<int, int, string>> identities = new Dictionary<IntPtr, Tuple<int, int, string>>();
    readonly Dictionary<IntPtr, List<IDisposable>> hooks = new Dictionary<IntPtr, List<IDisposable>>();
    IDisposable foregroundHook;
    readonly FSharpHandler<Live.PredictionRequest> predictionHandler;
    volatile FSharpList<IntPtr> visualOrderCopy = FSharpList<IntPtr>.Empty;

    public IntPtr foreground;
    public FSharpOption<Tab> foregroundTab => OptionModule.Map(StripCallbacks.TabFactory.Instance, zorderCell.value.tryHead);
    public Rect placementBounds;
    public FSharpOption<Rect> maximizedFrameBounds;
    public bool maximizedScreenMove;

    public VirtualDesktopGroups.StripView stripView = new VirtualDesktopGroups.StripView(null, MapModule.Empty<IntPtr, Presence>(), null);
    public FSharpOption<Tuple<bool, VirtualDesktopGroups.StripView>> appliedStripView;
    volatile bool shown = true;
    public bool desktopShown { get => shown; set => shown = value; }
    public bool isDesktopShownThreadSafe => shown;
    public readonly FSharpEvent<Unit> desktopChangedEvent = new FSharpEvent<Unit>();
    public readonly FSharpEvent<bool> snapRoomEvent = new FSharpEvent<bool>();
    public readonly FSharpEvent<Unit> snapRoomStateEvent = new FSharpEvent<Unit>();
    readonly FSharpEvent<Unit> destroyedEvent = new FSharpEvent<Unit>();
    public IEvent<FSharpHandler<Unit>, Unit> destroyed => destroyedEvent.Publish;

    public readonly Stopwatch stripClock = Stopwatch.StartNew();
    public long stripSwitchUntil;
    public bool stripSwitchActive => stripClock.ElapsedMilliseconds < stripSwitchUntil;
    public FSharpOption<VirtualDesktopGroups.StripPreview> stripPreview;
    public FSharpOption<Unit> predictedContent;
    public bool predictingOtherGroup, shellStripHold, stripGroupMinimized;
    public DateTime stripClickedAt, suppressFlashUntil;

    public bool taskbarOrderEnabled;
    public int taskbarOrderSettleMs = 500;
    public long taskbarOrderChangedAt;
    public IDisposable taskbarOrderTimer;
    public FSharpOption<Tuple<IntPtr, FSharpSet<IntPtr>>> taskbarOrderObserved, taskbarOrderCompleted;
    public FSharpOption<CancellationTokenSource> taskbarOrderWork;
    public FSharpOption<IntPtr> taskbarOrderFront;

    public readonly FollowerPlacementQueue followerPlacements;
    public readonly HashSet<IntPtr> synchronousFollowers = new HashSet<IntPtr>();
    public readonly Dictionary<IntPtr, long> pendingBackgroundMoves = new Dictionary<IntPtr, long>();
    long backgroundTicket;
    public readonly Dictionary<IntPtr, Rect> sharedPlacementWrites = new Dictionary<IntPtr, Rect>();
    public readonly Dictionary<Tuple<IntPtr, WinEvent>, DateTime> pendingMinMaxEchoes = new Dictionary<Tuple<IntPtr, WinEvent>, DateTime>();
    public readonly WindowFrameMargin.Cache frameMargins = new WindowFrameMargin.Cache();

    public readonly object captionDragOwner = new object();
    Set2<IntPtr> captionDragRegistered = new Set2<IntPtr>(new IntPtr[0]);
    FSharpOption<Tuple<IntPtr, Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>>> captionDragArmed;
    public bool fallbackCorrectionQueued;

    public string snapTabMarginMode;
    public bool canApplySnapRoom => !isDestroyed.value && shown && !isMaximizedExport.value && !isFullscreenExport.value;
    readonly Dictionary<IntPtr, FSharpOption<string>> tabNames = new Dictionary<IntPtr, FSharpOption<string>>();

    /// <summary>A value computed from the group's windows; update recomputes it and reports a change.</summary>
    public sealed class Export<T>
    {
      readonly Cell<T> cell;
      readonly Func<T> compute;
      internal Export(CellScope scope, Func<T> compute) { cell = new Cell<T>(default(T), scope); this.compute = compute; }
      public T value => cell.value;
      public void update()
      {
        T v = compute();
        if (!EqualityComparer<T>.Default.Equals(v, cell.value)) cell.set(v);
      }
    }

    public WindowGroup(WindowSystem os)
    {
      this.os = os;
      invoker = InvokerService.invoker;
      context = new InvokerContext(invoker);
      zorderCell = new Cell<List2<IntPtr>>(new List2<IntPtr>(null), Cell);
      selectedTabsCell = new Cell<Set2<IntPtr>>(new Set2<IntPtr>(new IntPtr[0]), Cell);
      desktopHiddenCell = new Cell<bool>(false, Cell);
      isVisibleCell = new Cell<bool>(false, Cell);
      isDestroyed = new Cell<bool>(false, Cell);
      inMoveSize = new Cell<bool>(false, Cell);
      marginShrunkSizes = new Cell<FSharpMap<IntPtr, Tuple<int, int>>>(MapModule.Empty<IntPtr, Tuple<int, int>>(), Cell);
      isMaximizedExport = new Export<bool>(Cell, () => tryTopWindow != null && os.windowFromHwnd.Invoke(topWindow).isMaximized);
      isFullscreenExport = new Export<bool>(Cell, () => tryTopWindow != null && isFullscreen(os.windowFromHwnd.Invoke(topWindow)));
      followerPlacements = new FollowerPlacementQueue(context);
      ts = new TabStrip(this);
      foregroundHook = os.setWinEventHook(WinEvent.EVENT_SYSTEM_FOREGROUND, WinEvent.EVENT_SYSTEM_FOREGROUND,
        new StripCallbacks.WinEventHookCallback(FuncConvert.FromAction(() => main(os.foreground.hwnd, WinEvent.EVENT_SYSTEM_FOREGROUND))), 0, 0, null, null);
      predictionHandler = new FSharpHandler<Live.PredictionRequest>((sender, request) => invokeAsync(FuncConvert.FromAction(() => predictDesktopSwitch(request))));
      Live.predicted.AddHandler(predictionHandler);
      new TabStripDecorator(this);
    }

    static bool isFullscreen(Window w)
    {
      var screen = System.Windows.Forms.Screen.FromHandle(w.hwnd).Bounds;
      Rect b = w.bounds;
      return !w.isMinimized && b.pos.x <= screen.X && b.pos.y <= screen.Y && b.pos.x + b.size.w >= screen.Right && b.pos.y + b.size.h >= screen.Bottom;
    }

    // ---- threads ----

    public void invokeAsync(FSharpFunc<Unit, Unit> f) => invoker.asyncInvoke(f);

    /// <summary>Runs f on the group's thread and waits for its result (at once when called there).</summary>
    public T invokeSync<T>(FSharpFunc<Unit, T> f)
    {
      if (Thread.CurrentThread.ManagedThreadId == threadId) return f.Invoke(null);
      T result = default(T);
      Exception error = null;
      context.Send(_ => { try { result = f.Invoke(null); } catch (Exception e) { error = e; } }, null);
      if (error != null) throw error;
      return result;
    }

    public T withUpdate<T>(FSharpFunc<Unit, T> f)
    {
      Cell._inUpdate = Cell._inUpdate + 1;
      try { return f.Invoke(null); }
      finally { Cell.endUpdate(); }
    }

    // ---- members and tabs ----

    public IntPtr topWindow => zorderCell.value.tryHead == null ? IntPtr.Zero : zorderCell.value.tryHead.Value;
    public FSharpOption<IntPtr> tryTopWindow => zorderCell.value.tryHead;
    public bool isTop(IntPtr h) => h != IntPtr.Zero && topWindow == h;
    public bool isMinimized(IntPtr h) => os.windowFromHwnd.Invoke(h).isMinimized;

    /// <summary>The program of the window, read when it joined (its process may have ended since); "" when not known.</summary>
    public string processPathOf(IntPtr h) => identities.TryGetValue(h, out Tuple<int, int, string> id) ? id.Item3 : "";

    /// <summary>The handle still names the window that joined: it exists, in the same process and thread.</summary>
    public bool isSameWindow(IntPtr h) =>
      identities.TryGetValue(h, out Tuple<int, int, string> id) && NativeWindowApi.IsWindow(h)
      && WindowProcessInfo.GetWindowProcessId(h) == id.Item1 && WindowProcessInfo.GetWindowThreadId(h) == id.Item2;

    /// <summary>The windows in tab order.</summary>
    public FSharpList<IntPtr> tabOrder => ListModule.Map(StripCallbacks.TabItemSelector.Instance, ts.visualOrder.item);
    public FSharpList<IntPtr> visualOrderThreadSafe => visualOrderCopy;

    public TabAlign getTabAlign(IntPtr h) => ts.getTabAlign(Tab.NewTab(h));
    public FSharpOption<TabAlign> explicitTabAlign(IntPtr h) => ts.explicitTabAlignThreadSafe(Tab.NewTab(h));
    public bool isPinned(IntPtr h) => ts.isPinned(Tab.NewTab(h));
    internal int zoneOf(IntPtr h) => TabOrder.zoneOf(getTabAlign(h).IsLeft, isPinned(h));

    internal void setTabOrder(FSharpList<IntPtr> order)
    {
      ts.setVisualOrder(ListModule.Map(StripCallbacks.NewTabFactory.Instance, order));
      visualOrderCopy = tabOrder;
      Cell.notify();
    }

    /// <summary>Puts the tabs in zone order (left pinned, left, right pinned, right), each zone keeping its order.</summary>
    internal void applyZones(FSharpList<IntPtr> order) => setTabOrder(ListModule.SortBy(FuncConvert.FromFunc<IntPtr, int>(zoneOf), order));

    public void addWindow(IntPtr hwnd, bool withDelay, FSharpOption<TabAlign> alignment, FSharpOption<bool> pinned, FSharpOption<IntPtr> after,
      FSharpOption<TabEdges.Edge> edge, FSharpOption<FSharpFunc<FSharpList<TabOrder.Placed>, FSharpList<IntPtr>>> restoreOrder = null) =>
      new StripCallbacks.PlaceTabAndRestoreAction(this, hwnd, withDelay, true, alignment, pinned, after, restoreOrder, edge).Invoke(null);

    /// <summary>Adds the window where it stands: it keeps its bounds (a copy of a shared window's group).</summary>
    public void addWindowUnplaced(IntPtr hwnd) =>
      new StripCallbacks.PlaceTabAndRestoreAction(this, hwnd, false, false, null, null, null, null, null).Invoke(null);

    /// <summary>Adds a window that stays in a group of another desktop too: it keeps its bounds there.</summary>
    public void addWindowLinked(IntPtr hwnd, bool withDelay, FSharpOption<TabAlign> alignment, FSharpOption<bool> pinned, FSharpOption<IntPtr> after, FSharpOption<TabEdges.Edge> edge) =>
      new StripCallbacks.PlaceTabAndRestoreAction(this, hwnd, withDelay, false, alignment, pinned, after, null, edge).Invoke(null);

    /// <summary>Takes the window in: its identity, its event hooks, its place in z-order (in front, or last).</summary>
    internal void join(IntPtr h, bool front)
    {
      Window w = os.windowFromHwnd.Invoke(h);
      windowSet = windowSet.Add(h);
      identities[h] = Tuple.Create(w.pid.value, w.tid, w.pid.processPath);
      var conflate = MapModule.OfList(ListModule.OfArray(new[] {
        Tuple.Create(WinEvent.EVENT_OBJECT_LOCATIONCHANGE, TimeSpan.FromMilliseconds(15)), Tuple.Create(WinEvent.EVENT_OBJECT_NAMECHANGE, TimeSpan.FromMilliseconds(100)) }));
      var factory = new StripCallbacks.WinEventHookFactory(this, h, conflate, w);
      hooks[h] = new[] { WinEvent.EVENT_SYSTEM_MOVESIZESTART, WinEvent.EVENT_SYSTEM_MOVESIZEEND, WinEvent.EVENT_SYSTEM_MINIMIZESTART, WinEvent.EVENT_SYSTEM_MINIMIZEEND,
        WinEvent.EVENT_OBJECT_LOCATIONCHANGE, WinEvent.EVENT_OBJECT_NAMECHANGE, WinEvent.EVENT_OBJECT_REORDER, WinEvent.EVENT_OBJECT_SHOW,
        WinEvent.EVENT_OBJECT_CLOAKED, WinEvent.EVENT_OBJECT_UNCLOAKED }.Select(e => factory.Invoke(e)).ToList();
      var others = ListModule.Filter(new StripCallbacks.HwndPredicate2(h), zorderCell.value.listValue);
      var one = FSharpList<IntPtr>.Cons(h, FSharpList<IntPtr>.Empty);
      zorderCell.set(new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(front ? ListModule.Append(one, others) : ListModule.Append(others, one))));
    }

    /// <summary>
    /// Takes the window out of the group; activateNext (default true) brings the next tab forward
    /// when the window was the top one. The last window's leaving ends the group.
    /// </summary>
    public void removeWindow(IntPtr h, FSharpOption<bool> activateNext)
    {
      if (!windowSet.Contains(h)) return;
      withUpdate<Unit>(FuncConvert.FromAction(() =>
      {
        bool wasTop = isTop(h);
        windowSet = windowSet.Remove(h);
        identities.Remove(h);
        if (hooks.TryGetValue(h, out List<IDisposable> hs)) foreach (var d in hs) d?.Dispose();
        hooks.Remove(h);
        followerPlacements.Cancel(h);
        followerPlacements.lanes.Remove(h);
        pendingBackgroundMoves.Remove(h);
        sharedPlacementWrites.Remove(h);
        tabNames.Remove(h);
        CaptionDragTargets.remove(captionDragOwner, h);
        captionDragRegistered = captionDragRegistered.Remove(h);
        var tab = Tab.NewTab(h);
        if (ts.tabs.set.Contains(tab)) ts.removeTab(tab);
        zorderCell.set(new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(ListModule.Filter(new StripCallbacks.HwndPredicate2(h), zorderCell.value.listValue))));
        selectedTabsCell.set(selectedTabsCell.value.Remove(h));
        visualOrderCopy = tabOrder;
        if (windowSet.Count == 0) { destroy(); return; }
        if (wasTop && OptionModule.DefaultValue(true, activateNext)) tabActivate(Tab.NewTab(topWindow), false, null);
        updateIsVisible();
        updateTabVisibility();
        syncCaptionDragTargets();
      }));
    }

    void destroy()
    {
      isDestroyed.set(true);
      cancelTaskbarOrder();
      followerPlacements.CancelAll();
      foregroundHook?.Dispose();
      foregroundHook = null;
      Live.predicted.RemoveHandler(predictionHandler);
      isVisibleCell.set(false);
      ts.Close();
      destroyedEvent.Trigger(null);
    }

    public void setTabInfo(IntPtr h)
    {
      Window w = os.windowFromHwnd.Invoke(h);
      ts.setTabInfo(Tab.NewTab(h), new TabInfo(w.text, w.iconSmall, w.iconBig));
    }

    public void setTabName(IntPtr h, FSharpOption<string> name)
    {
      tabNames[h] = name;
      ts.setTabName(Tab.NewTab(h), name);
    }

    public FSharpOption<string> tabName(IntPtr h) => tabNames.TryGetValue(h, out FSharpOption<string> n) ? n : null;

    public void refreshTitles() => ListModule.Iterate(new StripCallbacks.RepaintStripAction(this), windowSet.ToList().ToFSharpList());

    public void setTabsAlign(FSharpList<IntPtr> hs, TabAlign alignment)
    {
      foreach (IntPtr h in hs) ts.setTabAlign(Tab.NewTab(h), alignment);
      ListModule.Iterate(new StripCallbacks.AlignmentSetAction(alignment), hs);
      applyZones(tabOrder);
    }

    public void setSelected(IntPtr h, bool selected) =>
      applySelected(selected ? selectedTabsCell.value.Add(h) : selectedTabsCell.value.Remove(h));

    public void applySelected(Set2<IntPtr> selected)
    {
      selectedTabsCell.set(new Set2<IntPtr>(selected.Where(windowSet.Contains)));
      ts.setSelected(new Set2<Tab>(selectedTabsCell.value.Select(Tab.NewTab)));
    }

    public void flashTab(Tab tab, bool flash)
    {
      if (DateTime.Now >= suppressFlashUntil) ts.flashTab(tab, flash);
    }

    public TabAppearanceInfo tabAppearanceAt(double scale) => ts.appearanceAt(scale);

    // ---- activation and z-order ----

    /// <summary>Brings the tab's window forward; one on another desktop is shown there first (a strip preview).</summary>
    public void tabActivate(Tab tab, bool force, FSharpOption<bool> drag)
    {
      IntPtr h = tab.item;
      if (!windowSet.Contains(h)) return;
      FSharpOption<VirtualDesktopGroups.StripPreview> preview = null;
      var read = Live.read(Live.snapshot(), h);
      if (shown && read.presenceValue.Equals(Presence.Away) && read.desktopValue != null && !Live.shared().Contains(h))
        preview = FSharpOption<VirtualDesktopGroups.StripPreview>.Some(new VirtualDesktopGroups.StripPreview(h,
          FSharpList<IntPtr>.Cons(h, ListModule.Filter(new StripCallbacks.HwndPredicate2(h), zorderCell.value.listValue)), read.desktopValue.Value));
      withUpdate<Unit>(new StripCallbacks.ActivateWindowAction(this, force, drag, h, preview));
    }

    /// <summary>The window becomes the group's top: first in z-order, the others placed behind it.</summary>
    public void bringToTop(IntPtr h)
    {
      if (!windowSet.Contains(h)) return;
      zorderCell.set(List2Module.moveToFront(zorderCell.value, new StripCallbacks.HwndEqualityPredicate(h)));
      saveTopWindowPlacement();
      new StripCallbacks.ZOrderTabRefresh(this).Invoke(null);
      isMaximizedExport.update();
      isFullscreenExport.update();
      queueChildPlacement();
    }

    /// <summary>Reads the members' order from the desktop's z-order (front first).</summary>
    public void saveZorder()
    {
      var members = zorderCell.value.listValue;
      var seen = ListModule.Filter(new StripCallbacks.ManagedWindowIsWindow(this), ArrayModule.ToList(KeyboardNative.GetWindowsInZOrder())).ToList();
      var order = seen.Concat(members.Where(h => !seen.Contains(h)));
      zorderCell.set(new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(order.ToList())));
      new StripCallbacks.ZOrderTabRefresh(this).Invoke(null);
    }

    /// <summary>Puts the strip (and its edge windows) right above the top window.</summary>
    public void repairStripZorder(string reason)
    {
      if (isDestroyed.value || !shown || tryTopWindow == null || !isVisibleCell.value) return;
      Window strip = os.windowFromHwnd.Invoke(ts.hwnd);
      IntPtr front = topWindow;
      var guards = ts.edgeHwnds;
      if (new StripCallbacks.StripFrontGuardPairs(this, strip, front, guards).Invoke(null)) return;
      // The strip goes right below the nearest shown window above front that is not the group's
      // (to the top when there is none), then its edge windows and front follow it.
      var above = new StripCallbacks.FrontZOrderSplit(this, FSharpList<IntPtr>.Empty).Invoke(front).Item2;
      if (above.IsEmpty) strip.bringToTop(); else new StripCallbacks.StripInsertAfterAction(strip).Invoke(above.Head);
      new StripCallbacks.StripLowerFrontAction(this, strip, front, guards).Invoke(null);
    }

    /// <summary>Restacks the windows of stack (in order) right behind after, then mends the strip.</summary>
    public void applyDragStack(string reason, FSharpList<IntPtr> stack, IntPtr after)
    {
      IntPtr anchor = after;
      foreach (IntPtr h in stack)
      {
        Window w = os.windowFromHwnd.Invoke(h);
        if (anchor == IntPtr.Zero) w.bringToTop(); else w.insertAfter(anchor);
        anchor = h;
      }
      repairStripZorder(reason);
    }

    /// <summary>During a drag: raises the dragged window (or the stack), leaving out a window that has left.</summary>
    public void raiseDragWindow(IntPtr h, FSharpOption<IntPtr> departed, FSharpOption<FSharpList<IntPtr>> stack, FSharpOption<string> reason)
    {
      var order = stack != null ? stack.Value : FSharpList<IntPtr>.Cons(h, FSharpList<IntPtr>.Empty);
      if (departed != null) order = ListModule.Filter(new StripCallbacks.HwndPredicate2(departed.Value), order);
      applyDragStack(OptionModule.DefaultValue("drag-raise", reason), order, NativeWindowPositions.HWND_TOP);
    }

    /// <summary>While a tab is dragged over the strip: shows its window in front of front for a moment.</summary>
    public void previewDragGroupFront(IntPtr h, IntPtr front)
    {
      if (h == front) return;
      os.windowFromHwnd.Invoke(h).bringToTop();
      os.windowFromHwnd.Invoke(front).insertAfter(h);
      repairStripZorder("drag-preview");
    }

    /// <summary>Ends a drag preview: the predecessors, then front, back on top in that order.</summary>
    public void restoreDragGroupFront(IntPtr front, FSharpList<IntPtr> predecessors) =>
      applyDragStack("drag-restore", ListModule.Append(predecessors, FSharpList<IntPtr>.Cons(front, FSharpList<IntPtr>.Empty)), NativeWindowPositions.HWND_TOP);

    public void reassertRestoreFront()
    {
      if (tryTopWindow == null || isMinimized(topWindow)) return;
      os.windowFromHwnd.Invoke(topWindow).bringToTop();
      repairStripZorder("restore-front");
    }

    public void bringRestoredToFront(IntPtr h)
    {
      bringToTop(h);
      os.windowFromHwnd.Invoke(h).bringToTop();
    }

    // ---- visibility ----

    FSharpList<VirtualDesktopGroups.StripMember> stripMembers()
    {
      var state = Live.snapshot();
      var presence = new StripCallbacks.PresenceResolver(this, state, Live.isFresh(state));
      var focus = new StripCallbacks.ActiveStripMemberFocus(this);
      var stack = stripPreview == null ? FSharpList<IntPtr>.Empty : stripPreview.Value.stack;
      var visible = new StripCallbacks.WindowVisibleCheck(this);
      return ListModule.Map(FuncConvert.FromFunc<IntPtr, VirtualDesktopGroups.StripMember>(h =>
      {
        Window w = os.windowFromHwnd.Invoke(h);
        return focus.Invoke(new VirtualDesktopGroups.StripMember(h, w.isWindow, visible.Invoke(h), w.isMinimized,
          ListModule.TryFindIndex(new StripCallbacks.HwndEqualityPredicate(h), stack), presence.Invoke(h)));
      }), zorderCell.value.listValue);
    }

    /// <summary>The strip shows while the group's desktop is shown and a member is a restored, visible window here.</summary>
    public void updateIsVisible() =>
      isVisibleCell.set(!isDestroyed.value && shown && ListModule.Exists(FuncConvert.FromFunc<VirtualDesktopGroups.StripMember, bool>(stripMemberVisible), stripMembers()));

    /// <summary>Gives the strip the tabs in z-order and the front tab.</summary>
    public void updateTabVisibility() => new StripCallbacks.ZOrderTabRefresh(this).Invoke(null);

    /// <summary>Tabs of windows seen on another desktop are dimmed while the group is shown.</summary>
    public void updateDimmedTabs(bool shownNow)
    {
      var away = shownNow
        ? windowSet.Where(h => stripView.presenceValue.TryFind(h) is FSharpOption<Presence> p && p.Value.Equals(Presence.Away)).Select(Tab.NewTab)
        : Enumerable.Empty<Tab>();
      ts.setDimmed(new FSharpSet<Tab>(away));
    }

    public void refreshStripState(string reason) => invokeAsync(new StripCallbacks.RepairZorderAction(this, reason));

    /// <summary>Ends a strip preview once its window is here or its switch time is over.</summary>
    public bool finishStripPreview()
    {
      if (stripPreview == null) return false;
      IntPtr h = stripPreview.Value.hwndValue;
      if (stripSwitchActive && !Live.isHere(Live.snapshot(), h) && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(stripView.presenceValue.TryFind(h), FSharpOption<Presence>.Some(Presence.Here))) return false;
      stripPreview = null;
      predictedContent = null;
      return true;
    }

    /// <summary>A desktop switch is coming: the strip shows at once the tabs that will be here.</summary>
    internal void predictDesktopSwitch(Live.PredictionRequest request)
    {
      if (isDestroyed.value || request.strip == ts.hwnd) return;
      var predicted = ListModule.Map(new StripCallbacks.PresencePrediction(this, request), zorderCell.value.listValue);
      var here = ListModule.Map(FuncConvert.FromFunc<Tuple<IntPtr, Presence>, IntPtr>(p => p.Item1),
        ListModule.Filter(FuncConvert.FromFunc<Tuple<IntPtr, Presence>, bool>(p => p.Item2.Equals(Presence.Here)), predicted));
      predictingOtherGroup = here.IsEmpty;
      if (here.IsEmpty) return;
      stripSwitchUntil = stripClock.ElapsedMilliseconds + 1500L;
      ts.withContentSource("prediction", new StripCallbacks.DesktopSwitchPrediction(this, new VirtualDesktopGroups.StripPrediction(here, here), here.Head));
      ts.presentDesktopSwitch();
    }

    /// <summary>Registers the members' captions with the caption-drag plugin while the group is shown.</summary>
    public void syncCaptionDragTargets()
    {
      bool register = shown && !isDestroyed.value;
      ListModule.Iterate(new StripCallbacks.CaptionDragRemover(this, windowSet, register), captionDragRegistered.ToList().ToFSharpList());
      if (register) ListModule.Iterate(new StripCallbacks.CaptionDragAdder(captionDragOwner), windowSet.ToList().ToFSharpList());
      captionDragRegistered = register ? windowSet : new Set2<IntPtr>(new IntPtr[0]);
    }

    public void shellEvent(IntPtr h, ShellEvent e) => new StripCallbacks.ShellEventHandler(this, h, e).Invoke(null);
  }

  internal static class SeqExtensions
  {
    internal static FSharpList<T> ToFSharpList<T>(this IEnumerable<T> items) => ListModule.OfSeq(items);
  }
}
