using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using EventBindings;
using Edge = Qualerel.TabEdges.Edge;

namespace Qualerel
{
    /// <summary>
    /// What a group's strip does: it activates, closes and pins tabs on clicks, builds and runs
    /// the tab menu, moves tabs between groups and edges, keeps the group's entry in the list of
    /// groups the menus offer, and holds the strip's side of a tab drag. One per group, made right
    /// after the group; the statics are set by TabStripHelpers' initializer.
    /// </summary>
    public sealed partial class TabStripDecorator
    {
        public static Dictionary<IntPtr, TabStripDecorator> decorators;
        public static Dictionary<IntPtr, TabGroupInfo> groupInfos;
        public static int initStage;
        public static DateTime startedAt;
        public static TimeSpan restoreSettles;
        public static int straddleTicksNeeded;
        public static Dictionary<IntPtr, DateTime> straddlingGroups;
        public static object straddleGate;
        public static FSharpSet<string> shellSwitcherClasses;

        public readonly WindowGroup group;
        public WindowGroup windowGroup => group;
        /// <summary>The group, as the tab menu reads its lock and z-order.</summary>
        public WindowGroup groupProperties => group;
        /// <summary>F#'s self reference ("as this").</summary>
        public readonly FSharpRef<TabStripDecorator> @this;
        public readonly TabStrip ts;
        public WindowSystem os => group.os;
        public readonly TopEdgeGuard topEdgeGuard;
        internal FSharpMap<IntPtr, Tuple<object, object, Tuple<FSharpOption<Img>, FSharpOption<Img>>>> tabIconCache =
            MapModule.Empty<IntPtr, Tuple<object, object, Tuple<FSharpOption<Img>, FSharpOption<Img>>>>();
        readonly Timer groupInfoTimer = new Timer { Interval = 1000 };

        // The strip's side of a tab drag.
        public readonly Cell<FSharpOption<TabDragInfo>> dragInfoCell = new Cell<FSharpOption<TabDragInfo>>(null);
        public readonly Cell<Pt> dragPtCell = new Cell<Pt>(new Pt(0, 0));
        /// <summary>The tabs of this strip being dragged together, set when a drag of them starts.</summary>
        public FSharpOption<FSharpList<Tab>> ownDragBlock;
        /// <summary>Puts the tabs that stayed behind back in place, when the dragged ones leave.</summary>
        public FSharpFunc<Unit, Unit> restoreOwnRemainder = TabStripHelpers.NoOpUnitAction.Instance;
        /// <summary>Undoes what hovering a foreign drag over this group changed, once taken.</summary>
        public FSharpOption<FSharpFunc<Unit, Unit>> pendingHoverRestore;
        /// <summary>The window a foreign drag brought to the front of this group while hovering.</summary>
        public FSharpOption<IntPtr> foreignDragFront;

        public TabStripDecorator(WindowGroup group)
        {
            this.group = group;
            @this = new FSharpRef<TabStripDecorator>(this);
            ts = group.ts;
            ts.decorator = this;
            topEdgeGuard = new TopEdgeGuard(this);
            TabStripHelpers.RegisterDecorator(this, null);
            ObservableModule.Add(new TabStripHelpers.TabStripEventHandler { @this = this },
                RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new DragHandlerClosures.FormClosedSubscriber(ts), new DragHandlerClosures.FormClosedUnsubscriber(ts), DragHandlerClosures.CallbackToClosedHandler.Instance));
            ObservableModule.Add(new TabStripHelpers.RefreshAfterChange { @this = this },
                RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new DragHandlerClosures.GroupInfoTimerHolder(groupInfoTimer), new DragHandlerClosures.GroupInfoTimerUnsubscriber(groupInfoTimer), DragHandlerClosures.CallbackToEventHandler.Instance));
            groupInfoTimer.Start();
            ts.Disposed += (sender, args) => groupInfoTimer.Dispose();
            updateGroupInfo();
            ts.refresh();
            attachDrag();
            attachSnapRoom();
        }

        /// <summary>Runs f on the group's thread and waits for its result.</summary>
        public T invokeSync<T>(FSharpFunc<Unit, T> f) => group.invokeSync(f);

        Tab tabOf(IntPtr hwnd) => Tab.NewTab(hwnd);

        // ---- clicks ----

        /// <summary>
        /// A press on a tab: with Ctrl it toggles the tab's selection, with Shift it selects the
        /// tabs from the active one to it, else it activates the tab's window.
        /// </summary>
        internal void tabClick(Tab tab, bool ctrl, bool shift)
        {
            if (ctrl) { group.setSelected(tab.item, !ts.selectedTabs.Contains(tab)); return; }
            if (shift)
            {
                var range = TabEdges.selectRange(TabEdges.band(ts.edgeOf(tab), placedTabs()), ts.zorder.tryHead, tab);
                if (range is TabEdges.RangeSelection<Tab>.SelectTabs sel)
                    foreach (var t in sel.Item) group.setSelected(t.item, true);
                return;
            }
            group.tabActivate(tab, false, null);
        }

        FSharpList<TabEdges.Placed<Tab>> placedTabs() =>
            ListModule.Map(FuncConvert.FromFunc<Tab, TabEdges.Placed<Tab>>(t => new TabEdges.Placed<Tab>(t, ts.edgeOf(t), toEdgesAlign(ts.getTabAlign(t)), ts.isPinned(t))), ts.visualOrder.listValue);

        internal static TabEdges.Align toEdgesAlign(TabAlign align) => align.IsRight ? TabEdges.Align.AlignEnd : TabEdges.Align.AlignStart;

        /// <summary>Closes the tab's window (the window may ask first, as on its own close button).</summary>
        internal void closeTab(Tab tab) => os.windowFromHwnd.Invoke(tab.item).close();

        /// <summary>The tab's pin flips; the program takes the strip's pin state.</summary>
        internal void togglePin(Tab tab)
        {
            if (ts.isPinned(tab)) ts.unpinTab(tab); else ts.pinTab(tab);
            new StripCallbacks.PinStateSyncAction(group).Invoke(tab);
        }

        internal void setPinned(FSharpList<IntPtr> hwnds, bool pin)
        {
            var tabs = ListModule.Map(StripCallbacks.NewTabFactory.Instance, hwnds);
            foreach (var t in tabs) if (pin) ts.pinTab(t); else ts.unpinTab(t);
            ListModule.Iterate(pin ? StripCallbacks.PinWindowAction.Instance : (FSharpFunc<Tab, Unit>)StripCallbacks.UnpinWindowAction.Instance, tabs);
        }

        /// <summary>Shows the tab menu for the tab at a screen point.</summary>
        internal void tabMenu(Tab tab, Pt screenPt)
        {
            Win32Menu.show(ts.hwnd, screenPt, menuScale, new List2<ContextMenuItem>(FSharpOption<IEnumerable<ContextMenuItem>>.Some(contextMenu(tab.item))), DarkMode.darkModeEnabled);
        }

        double menuScale => Math.Max(1, NativeWindowApi.GetDpiForWindow(ts.hwnd)) / 96.0;

        /// <summary>The windows a menu action on hwnd acts on: the selected tabs with it, or it alone.</summary>
        public FSharpList<IntPtr> actionTargets(IntPtr hwnd)
        {
            var selected = SetModule.OfSeq(group.selectedTabsCell.value);
            if (!selected.Contains(hwnd)) return FSharpList<IntPtr>.Cons(hwnd, FSharpList<IntPtr>.Empty);
            return ListModule.Choose(new TabStripHelpers.TabHandleFilter(selected), ts.visualOrder.listValue);
        }

        /// <summary>A menu title naming the targets: "{0} selected tabs" (hwnd among them).</summary>
        public string formatSelectedTabs(IntPtr hwnd, FSharpList<IntPtr> targets, string formatKey) =>
            string.Format(Localization.getString(formatKey), targets.Length);

        /// <summary>The selected tabs next to tab on its edge, with it, in order: the block a drag of tab moves.</summary>
        public FSharpList<Tab> contiguousSelectedFromTab(Tab tab)
        {
            var band = ts.bandOf(ts.edgeOf(tab)).listValue.ToList();
            var selected = ts.selectedTabs;
            int at = band.IndexOf(tab);
            if (at < 0 || !selected.Contains(tab)) return FSharpList<Tab>.Cons(tab, FSharpList<Tab>.Empty);
            int first = at, last = at;
            while (first > 0 && selected.Contains(band[first - 1])) first--;
            while (last < band.Count - 1 && selected.Contains(band[last + 1])) last++;
            return ListModule.OfSeq(band.GetRange(first, last - first + 1));
        }

        // ---- moving tabs between groups ----

        /// <summary>
        /// Takes the windows to the desktop of a target group shown on another one: its home,
        /// else where its windows were last read.
        /// </summary>
        public static void takeToDesktopOf(FSharpList<IntPtr> hwnds, WindowGroup targetGroup)
        {
            if (targetGroup.isDesktopShownThreadSafe) return;
            var state = VirtualDesktopGroups.Live.snapshot();
            var there = targetGroup.desktopHome ?? targetGroup.windows.Where(h => !state.sharedValue.Contains(h))
                .Select(h => VirtualDesktopGroups.Live.read(state, h).desktopValue).FirstOrDefault(d => d != null);
            if (there != null) foreach (var h in hwnds) DesktopProbe.TryMoveWindowToDesktop(h, there.Value);
        }

        /// <summary>Moves the window out of this group into target (on target's thread).</summary>
        public void moveTabToGroup(IntPtr hwnd, WindowGroup targetGroup)
        {
            ts.removeTab(tabOf(hwnd));
            group.removeWindow(hwnd, null);
            var completed = new FSharpRef<bool>(false);
            var failed = new FSharpRef<FSharpOption<Exception>>(null);
            targetGroup.invokeSync(new TabStripHelpers.MoveWindowJob
            {
                WindowHandle = hwnd, away = !targetGroup.isDesktopShownThreadSafe, linked = false, moveCompleted = completed, moveException = failed,
                targetGroup = targetGroup, window = os.windowFromHwnd.Invoke(hwnd)
            });
            if (failed.contents != null) throw failed.contents.Value;
        }

        /// <summary>Detaches the window into a group of its own, where it stands.</summary>
        public void detachToOwnGroup(IntPtr hwnd) =>
            detachTabsCommon(FSharpList<IntPtr>.Cons(hwnd, FSharpList<IntPtr>.Empty), TabStripHelpers.PlaceBoundsAction.Instance);

        /// <summary>
        /// Detaches the windows together into one new group, then places it: placer gets the
        /// screen and bounds of the first window and a function that moves the new group there.
        /// </summary>
        public void detachTabsCommon(FSharpList<IntPtr> hwnds, FSharpFunc<MonitorScreen, FSharpFunc<Rect, FSharpFunc<FSharpFunc<Rect, Unit>, Unit>>> placer)
        {
            if (hwnds.IsEmpty) return;
            var first = os.windowFromHwnd.Invoke(hwnds.Head);
            var bounds = first.bounds;
            var margins = MapModule.OfSeq(ListModule.Map(new TabStripHelpers.CapturePlacementMarginMapper { @this = this }, hwnds));
            var created = (GroupInfo)GlobalServices.Services.get<IDesktop>().createGroup();
            var target = decorators[created.hwnd];
            foreach (var h in hwnds) new TabStripHelpers.TabDetachHandler { @this = this, margins = margins, targetDecorator = target }.Invoke(h);
            var screen = screenOf(bounds);
            FSharpFunc<Rect, FSharpFunc<FSharpFunc<Rect, Unit>, Unit>> withScreen = placer.Invoke(screen);
            // The new group's top window is placed; the others follow it.
            var top = OptionModule.DefaultValue(hwnds.Head, created.group.tryTopWindow);
            withScreen.Invoke(bounds).Invoke(new TabStripHelpers.FramePlacementPlacer(os.windowFromHwnd.Invoke(top), margins[top]));
        }

        internal static MonitorScreen screenOf(Rect r)
        {
            var h = NativeWindowApi.MonitorFromPoint(new NativePoint(r.pos.x + r.size.w / 2, r.pos.y + r.size.h / 2), 2);
            return new MonitorScreen(DisplayMonitor.fromHMonitor(h).Value);
        }

        /// <summary>The monitors as the group-target menus list them: screens, their display rectangles.</summary>
        internal static Tuple<MonitorScreen[], FSharpList<LinkGroupLayout.Bounds>> linkScreens()
        {
            var screens = Screen.AllScreens.Select(s => screenOf(new Rect(new Pt(s.Bounds.X, s.Bounds.Y), new Sz(s.Bounds.Width, s.Bounds.Height)))).ToArray();
            return Tuple.Create(screens, ListModule.OfSeq(screens.Select(s => TabStripHelpers.ToBounds(s.mon.displayRect.Rectangle))));
        }

        public string getScreenName(MonitorScreen screen)
        {
            var all = linkScreens().Item1;
            int i = Array.FindIndex(all, s => s.mon.hMonitor == screen.mon.hMonitor);
            return (i < 0 ? all.Length + 1 : i + 1).ToString();
        }

        /// <summary>(x, y) of a window of size w x h at position ("left", "right", "top", "bottom", their corners, "center") in the work area; None keeps (x, y).</summary>
        public Tuple<int, int> calculatePositionInWorkArea(FSharpOption<string> position, Rectangle work, int x, int y, int w, int h)
        {
            if (position == null) return Tuple.Create(x, y);
            string p = position.Value.ToLowerInvariant();
            int nx = p.Contains("left") ? work.Left : p.Contains("right") ? work.Right - w : p == "center" || p == "top" || p == "bottom" ? work.Left + (work.Width - w) / 2 : x;
            int ny = p.Contains("top") ? work.Top : p.Contains("bottom") ? work.Bottom - h : p == "center" || p == "left" || p == "right" ? work.Top + (work.Height - h) / 2 : y;
            return Tuple.Create(nx, ny);
        }

        /// <summary>The half of the work area a snap ("snapleft", "snapright", "snaptop", "snapbottom") fills; any other keeps the size, centred.</summary>
        public Tuple<int, int, int, int> calculateSnapBounds(string direction, Rectangle work, int w, int h) =>
            direction == "snapleft" || direction == "snapright" || direction == "snaptop" || direction == "snapbottom"
                ? calculateSnapBoundsWithPercent(direction, 50, work)
                : Tuple.Create(work.Left + (work.Width - w) / 2, work.Top + (work.Height - h) / 2, w, h);

        /// <summary>
        /// The part of the work area a snap fills: percent of its width, height or both, at the side,
        /// corner or centre; the strip's room is kept free unless the group's snap room is off.
        /// </summary>
        public Tuple<int, int, int, int> calculateSnapBoundsWithPercent(string direction, int percent, Rectangle work)
        {
            var area = snapRoomArea(work, SnapTabMarginMode.normalize(group.snapTabMarginMode) != "none");
            work = new Rectangle(area.Item1, area.Item2, area.Item3, area.Item4);
            string d = direction.StartsWith("snap") ? direction.Substring(4) : direction;
            int pw = work.Width * percent / 100, ph = work.Height * percent / 100;
            bool left = d.EndsWith("left"), right = d.EndsWith("right"), top = d.StartsWith("top"), bottom = d.StartsWith("bottom");
            int w = left || right || d == "center" || d == "centerhorizontal" ? pw : work.Width;
            int h = top || bottom || d == "center" || d == "centervertical" ? ph : work.Height;
            int x = right ? work.Right - w : left ? work.Left : work.Left + (work.Width - w) / 2;
            int y = bottom ? work.Bottom - h : top ? work.Top : work.Top + (work.Height - h) / 2;
            return Tuple.Create(x, y, w, h);
        }

        /// <summary>The frame the group has now: the preview a menu item shows when it moves nothing.</summary>
        public FSharpOption<Rect> currentPreviewFrame() => FSharpOption<Rect>.Some(group.placementBounds);

        /// <summary>Where the window would go if the placement menu item were chosen.</summary>
        public Rect menuPlacementPreview(IntPtr hwnd, bool detached, FSharpOption<MonitorScreen> target, FSharpOption<string> position, FSharpOption<string> direction, FSharpOption<int> percent)
        {
            var bounds = os.windowFromHwnd.Invoke(hwnd).bounds;
            var screen = target == null ? screenOf(bounds) : target.Value;
            var work = screen.mon.workRect.Rectangle;
            Tuple<int, int, int, int> r;
            if (direction != null && percent != null) r = calculateSnapBoundsWithPercent(direction.Value, percent.Value, work);
            else if (direction != null) r = calculateSnapBounds(direction.Value, work, bounds.size.w, bounds.size.h);
            else { var p = calculatePositionInWorkArea(position, work, bounds.pos.x, bounds.pos.y, bounds.size.w, bounds.size.h); r = Tuple.Create(p.Item1, p.Item2, bounds.size.w, bounds.size.h); }
            return new Rect(new Pt(r.Item1, r.Item2), new Sz(r.Item3, r.Item4));
        }

        // ---- the list of groups ----

        /// <summary>Refreshes this group's entry (titles, count, icons) in groupInfos.</summary>
        public void updateGroupInfo()
        {
            var hwnds = ListModule.Map(TabStripHelpers.ExtractTabHandle.Instance, ts.visualOrder.listValue);
            if (hwnds.IsEmpty) { TabStripHelpers.RemoveGroupInfo(this, null); return; }
            var loaded = ListModule.Map(new TabStripHelpers.TabIconLoader { @this = this },
                ListModule.Map(FuncConvert.FromFunc<IntPtr, Tuple<IntPtr, TabInfo>>(h => Tuple.Create(h, ts.tabInfo(tabOf(h)))), hwnds));
            tabIconCache = MapModule.OfSeq(loaded);
            var icons = MapModule.Map(TabStripHelpers.CachedIconSelector.Instance, tabIconCache);
            var titles = ListModule.Map(FuncConvert.FromFunc<IntPtr, string>(h => ts.tabText(tabOf(h))), hwnds);
            var top = group.tryTopWindow ?? FSharpOption<IntPtr>.Some(hwnds.Head);
            var topIcons = MapModule.TryFind(top.Value, icons);
            TabStripHelpers.SetGroupInfo(this, new TabGroupInfo(group.hwnd, titles, hwnds.Length, topIcons?.Value.Item2, topIcons?.Value.Item1, hwnds, icons), null);
        }

        /// <summary>The group's info with only the windows on the current desktop (all of them when desktops cannot be told apart).</summary>
        public TabGroupInfo hereInfo(VirtualDesktopGroups.Live.Snapshot state, bool usable, TabGroupInfo info)
        {
            if (!usable) return info;
            var here = ListModule.Filter(new TabStripHelpers.ShouldKeepWindowPair(state), ListModule.Zip(info.windows, info.titles));
            return new TabGroupInfo(info.groupHwnd, ListModule.Map(TabStripHelpers.ExtractTitle.Instance, here), here.Length, info.normalImage, info.scaledImage,
                ListModule.Map(TabStripHelpers.ExtractHandle.Instance, here), info.icons);
        }

        /// <summary>Whether the group is shown on the current desktop: always when desktops cannot be told apart.</summary>
        public bool isOnCurrentDesktop(VirtualDesktopGroups.Live.Snapshot state, bool usable, TabGroupInfo info) =>
            !usable || (TabStripHelpers.IsGroupDesktopShown(info, null) && ListModule.Exists(new TabStripHelpers.IsWindowHere(state), info.windows));

        /// <summary>
        /// Detaches the windows that are on another desktop than the group's home (the desktop of
        /// its top window) and may leave it: each desktop's windows go to a group of their own.
        /// </summary>
        public void reconcileVirtualDesktop()
        {
            var state = VirtualDesktopGroups.Live.snapshot();
            var top = group.tryTopWindow;
            if (top == null || !VirtualDesktopGroups.Live.isFresh(state)) return;
            var baseDesktop = VirtualDesktopGroups.Live.read(state, top.Value).desktopValue;
            if (baseDesktop == null) return;
            var hwnds = ListModule.Map(TabStripHelpers.ExtractTabHandle.Instance, ts.visualOrder.listValue);
            var fresh = ListModule.Choose(FuncConvert.FromFunc<IntPtr, FSharpOption<VirtualDesktopIntegrity.WindowDesktop>>(h =>
            {
                var d = VirtualDesktopGroups.Live.read(state, h).desktopValue;
                return d == null ? null : FSharpOption<VirtualDesktopIntegrity.WindowDesktop>.Some(new VirtualDesktopIntegrity.WindowDesktop(h, d.Value));
            }), hwnds);
            var leaving = ListModule.Filter(new TabStripHelpers.MayLeaveFilter(baseDesktop.Value, state, state.sharedValue, fresh), hwnds);
            if (leaving.IsEmpty || leaving.Length == hwnds.Length) return;
            var byDesktop = ListModule.GroupBy(new TabStripHelpers.WindowDesktopId(state), leaving);
            ListModule.Iterate(new TabStripHelpers.DetachTabsHandler { @this = this, order = hwnds }, byDesktop);
        }

        /// <summary>Re-places the top edge guard when the strip moved.</summary>
        public void queueTopEdgeGuard() => group.invokeAsync(FuncConvert.FromFunc<Unit, Unit>(_ => { topEdgeGuard.update(); return null; }));

        // ---- the strip's side of a drag ----

        /// <summary>
        /// Lays the dragged tabs (ts.dragGroup, else the drag's tab) out where the drag point now
        /// is along their edge, which makes that the visual order.
        /// </summary>
        public void updateTsSlide()
        {
            ts.dragScrollAt(dragPtCell.value);
            var info = dragInfoCell.value;
            var moving = !ts.dragGroup.IsEmpty ? ts.dragGroup : info != null ? FSharpList<Tab>.Cons(info.Value.tab, FSharpList<Tab>.Empty) : FSharpList<Tab>.Empty;
            if (!moving.IsEmpty && ts.tabs.Contains(moving.Head)) ts.slide(moving, moving.Head, dragPtCell.value);
            else ts.refresh();
        }
        public void updateTsPlacement() => ts.refresh();

        /// <summary>
        /// Tabs dragged from another group enter this strip at edge: their windows join this
        /// group on that edge. False when the window could not be added.
        /// </summary>
        public bool enterFromOutside(Edge edge, TabDragInfo info, Pt pt)
        {
            var hwnd = info.tab.item;
            if (ts.tabs.Contains(info.tab)) return true;
            try
            {
                group.addWindow(hwnd, false, null, null, null, FSharpOption<Edge>.Some(edge));
                dragPtCell.set(pt);
                ts.isReceiving = true;
                return ts.tabs.Contains(info.tab);
            }
            catch (Exception) { return false; }
        }

        /// <summary>A foreign drag stops hovering this group: unless it dropped here, what the hover changed is undone.</summary>
        public void finishDragHover(bool dropped)
        {
            var restore = new DragHandlerClosures.PendingHoverTaker(this).Invoke(null);
            if (!dropped && restore != null) restore.Value.Invoke(null);
            new DragHandlerClosures.ClearForeignDrag(this).Invoke(null);
        }

        /// <summary>Forgets the drag's block and lays the strip out without it.</summary>
        public void cleanupEdgeDrag()
        {
            ownDragBlock = null;
            restoreOwnRemainder = TabStripHelpers.NoOpUnitAction.Instance;
            ts.dragGroup = FSharpList<Tab>.Empty;
            ts.isReceiving = false;
            ts.refresh();
        }

        /// <summary>The end of a drag over this strip: the drag state goes, and the tabs keep where they were dropped.</summary>
        public void dragEndBody()
        {
            dragInfoCell.set(null);
            cleanupEdgeDrag();
            updateGroupInfo();
        }
    }
}
