/*
 * Holds the function objects behind the tab strip's context menus and window tracking. Each class
 * captures its inputs as fields and does its work in Invoke, so it can be passed wherever an F#
 * function is expected. BuildGroupTargetMenu is the main path: it filters every group through the
 * caller's predicate and lists the current desktop's groups ordered by their link bounds. It then
 * adds one submenu per other desktop, and each item calls click with the chosen group's decorator.
 * The rest are small predicates over window handles, menu actions that change the group, and the
 * cleanup run when a strip's window closes, which touches the TabStripDecorator.decorators
 * registry that all strips share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
    // The halves the first commit's menu and strip closures lack: fields, constructors and bodies.
    internal static partial class DragHandlerClosures
    {
        internal sealed partial class GroupInfoTimerHolder
        {
            /// <summary>
            /// The timer whose Tick gets the handler. It must be set before Invoke, or the
            /// subscription throws a NullReferenceException.
            /// </summary>
            public Timer groupInfoTimer;
            /// <summary>
            /// Returns null because that is how F# unit is represented at run time.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { groupInfoTimer.Tick += eventDelegate; return null; }
        }
        internal sealed partial class GroupInfoTimerUnsubscriber { public Timer groupInfoTimer; }
        internal sealed partial class CallbackToEventHandler { internal static readonly CallbackToEventHandler Instance; }
        internal sealed partial class TimerTickHolder
        {
            /// <summary>
            /// Works like GroupInfoTimerHolder, but for whatever timer is stored in eventTarget.
            /// </summary>
            public Timer eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.Tick += eventDelegate; return null; }
        }
        internal sealed partial class TimerTickUnsubscriber { public Timer eventTarget; }
        internal sealed partial class CallbackToEventHandlerFactory { internal static readonly CallbackToEventHandlerFactory Instance; }
        internal sealed partial class TextBoxLostFocusSubscriber { public TextBox eventTarget; }
        internal sealed partial class TextBoxLostFocusUnsubscriber { public TextBox eventTarget; }
        internal sealed partial class CallbackToLostFocusHandler { internal static readonly CallbackToLostFocusHandler Instance; }
        internal sealed partial class FormClosedSubscriber { public Win32.Forms.AppForm form; }
        internal sealed partial class FormClosedUnsubscriber { public Win32.Forms.AppForm form; }
        internal sealed partial class CallbackToClosedHandler { internal static readonly CallbackToClosedHandler Instance; }

        sealed partial class OffScreenDirectionLabels
        {
            /// <summary>
            /// The screen and centre point the labels are placed around; pc and current are the
            /// values the sequence keeps between steps.
            /// </summary>
            public Qualerel.MonitorScreen screen;
            public int centerX, centerY, pc;
            public string current;
        }

        sealed partial class PinMenuItemSequence
        {
            public bool showEdgeActions;
            public Qualerel.ContextMenuItem pinItem, unpinItem, pinEdgeItem, unpinEdgeItem, pinAllItem, unpinAllItem, current;
            public int pc;
        }

        sealed partial class CloseTabMenuSequence
        {
            public bool showEdgeActions;
            public Qualerel.ContextMenuItem closeTabItem, closeRightTabsItem, closeLeftTabsItem, closeOtherTabsItem, closeEdgeTabsItem, closeAllTabsItem, current;
            public int pc;
        }

        sealed partial class TabContextMenuSequence
        {
            /// <summary>
            /// Gathers everything the tab menu sequence needs into one object: the decorator, the
            /// clicked window, the menu scale and desktop snapshot, the link layout, and the items
            /// already built.
            /// </summary>
            public TabStripDecorator Owner;
            public IntPtr hwnd;
            public double menuScale;
            public VirtualDesktopGroups.Live.Snapshot state;
            public bool usable;
            /// <summary>
            /// The link layout: the screens, the display bounds, and each window's bounds keyed by
            /// handle. All are passed unchanged to the group menu builders.
            /// </summary>
            public MonitorScreen[] linkScreens;
            public FSharpList<LinkGroupLayout.Bounds> linkDisplays;
            public FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds;
            public bool showEdgeActions;
            public Qualerel.ContextMenuItem tabDirectionSubMenu, tabPositionSubMenu, tabPinSubMenu, tabColorSubMenu, tabNameSubMenu, systemSubMenu;
            public Qualerel.ContextMenuItem closeTabItem, closeRightTabsItem, closeLeftTabsItem, closeOtherTabsItem, closeEdgeTabsItem, closeAllTabsItem, managerItem;
            public FSharpList<Qualerel.ContextMenuItem> detachTabPositionItems;
            public Qualerel.ContextMenuItem moveTabGroupToGroupMenu;
            public int pc;
            /// <summary>
            /// Here current is an option of an item, while the pin and close sequences hold a bare
            /// item.
            /// </summary>
            public FSharpOption<Qualerel.ContextMenuItem> current;

            /// <summary>
            /// Copies every argument into the field of the same name, with no checks. pc and
            /// current come in from the caller as well.
            /// </summary>
            public TabContextMenuSequence(TabStripDecorator owner, IntPtr hwnd, double menuScale, VirtualDesktopGroups.Live.Snapshot state, bool usable,
                MonitorScreen[] linkScreens, FSharpList<LinkGroupLayout.Bounds> linkDisplays, FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds, bool showEdgeActions,
                Qualerel.ContextMenuItem tabDirectionSubMenu, Qualerel.ContextMenuItem tabPositionSubMenu, Qualerel.ContextMenuItem tabPinSubMenu,
                Qualerel.ContextMenuItem tabColorSubMenu, Qualerel.ContextMenuItem tabNameSubMenu, Qualerel.ContextMenuItem systemSubMenu,
                Qualerel.ContextMenuItem closeTabItem, Qualerel.ContextMenuItem closeRightTabsItem, Qualerel.ContextMenuItem closeLeftTabsItem,
                Qualerel.ContextMenuItem closeOtherTabsItem, Qualerel.ContextMenuItem closeEdgeTabsItem, Qualerel.ContextMenuItem closeAllTabsItem,
                Qualerel.ContextMenuItem managerItem, FSharpList<Qualerel.ContextMenuItem> detachTabPositionItems, Qualerel.ContextMenuItem moveTabGroupToGroupMenu,
                int pc, FSharpOption<Qualerel.ContextMenuItem> current)
            {
                Owner = owner; this.hwnd = hwnd; this.menuScale = menuScale; this.state = state; this.usable = usable;
                this.linkScreens = linkScreens; this.linkDisplays = linkDisplays; this.linkBounds = linkBounds; this.showEdgeActions = showEdgeActions;
                this.tabDirectionSubMenu = tabDirectionSubMenu; this.tabPositionSubMenu = tabPositionSubMenu; this.tabPinSubMenu = tabPinSubMenu;
                this.tabColorSubMenu = tabColorSubMenu; this.tabNameSubMenu = tabNameSubMenu; this.systemSubMenu = systemSubMenu;
                this.closeTabItem = closeTabItem; this.closeRightTabsItem = closeRightTabsItem; this.closeLeftTabsItem = closeLeftTabsItem;
                this.closeOtherTabsItem = closeOtherTabsItem; this.closeEdgeTabsItem = closeEdgeTabsItem; this.closeAllTabsItem = closeAllTabsItem;
                this.managerItem = managerItem; this.detachTabPositionItems = detachTabPositionItems; this.moveTabGroupToGroupMenu = moveTabGroupToGroupMenu;
                this.pc = pc; this.current = current;
            }
        }

        /// <summary>Moves the right-clicked tab's targets into the group the item names.</summary>
        [Serializable]
        internal sealed class AttachTabToGroupAction : FSharpFunc<TabStripDecorator, Unit>
        {
            public TabStripDecorator Owner; public IntPtr hwnd;
            internal AttachTabToGroupAction(TabStripDecorator owner, IntPtr hwnd) { Owner = owner; this.hwnd = hwnd; }
            public override Unit Invoke(TabStripDecorator target)
            {
                // The windows to move come from the decorator's actionTargets, not from hwnd
                // alone, so one choice may move several windows. The same list feeds both steps
                // below.
                var hwnds = Owner.actionTargets(hwnd);
                // All the windows go to the target group's desktop first. Only then is each one
                // moved into target.group by MoveTabToGroupHandler, in list order.
                TabStripDecorator.takeToDesktopOf(hwnds, target.group);
                ListModule.Iterate(new TabStripHelpers.MoveTabToGroupHandler { @this = Owner, targetGroup = target.group }, hwnds);
                return null;
            }
        }

        /// <summary>The groups a tab may go to: every group but its own.</summary>
        [Serializable]
        internal sealed class HwndGroupFilter : FSharpFunc<TabGroupInfo, bool>
        {
            public IntPtr hwnd;
            internal HwndGroupFilter(IntPtr hwnd) { this.hwnd = hwnd; }
            /// <summary>
            /// For example, if hwnd is in group A's windows, A gives false and is dropped, so the
            /// tab's own group is filtered out.
            /// </summary>
            public override bool Invoke(TabGroupInfo info) => !ListModule.Contains(hwnd, info.windows);
        }

        /// <summary>Turns the group's window lock on or off.</summary>
        [Serializable]
        internal sealed class LockWindowPositionToggle : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator Owner;
            internal LockWindowPositionToggle(TabStripDecorator owner) { Owner = owner; }
            public override Unit Invoke(Unit unitVar0)
            {
                // Flips the lock rather than setting it, so the same menu item both locks and
                // unlocks. queueTopEdgeGuard runs after either change.
                Owner.group.lockWindowPosition = !Owner.group.lockWindowPosition;
                Owner.queueTopEdgeGuard();
                return null;
            }
        }

        [Serializable]
        internal sealed class MenuItemToOption : FSharpFunc<Qualerel.ContextMenuItem, FSharpOption<Qualerel.ContextMenuItem>>
        {
            /// <summary>
            /// The class holds no state, so one shared Instance serves every use. Wrapping each
            /// item in Some lets a plain list of items go where a list of options is expected.
            /// </summary>
            public override FSharpOption<Qualerel.ContextMenuItem> Invoke(Qualerel.ContextMenuItem item) => FSharpOption<Qualerel.ContextMenuItem>.Some(item);
            internal static readonly MenuItemToOption Instance = new MenuItemToOption();
        }

        /// <summary>One choice of the group's tab room when snapping: checked when it is the group's, choosing it makes it so.</summary>
        [Serializable]
        internal sealed class SnapTabMarginModeItem : FSharpFunc<Tuple<string, string>, Qualerel.ContextMenuItem>
        {
            public TabStripDecorator Owner;
            internal SnapTabMarginModeItem(TabStripDecorator owner) { Owner = owner; }
            public override Qualerel.ContextMenuItem Invoke(Tuple<string, string> choice)
            {
                // The group's stored mode is normalized before the ordinal, case-sensitive
                // comparison, so a stored value that normalizes to Item1 still gets its entry
                // checked. Item2 is used only as the localization key for the label.
                bool current = string.Equals(SnapTabMarginMode.normalize(Owner.group.snapTabMarginMode), choice.Item1);
                // Flag 8 marks the current choice as checked; every other choice passes None to
                // List2.
                var flags = new List2<int>(current ? FSharpOption<IEnumerable<int>>.Some(new[] { 8 }) : null);
                // Copied to a local so the click handler captures the decorator itself. On click
                // it stores the raw Item1, not a normalized value.
                var owner = Owner;
                return Qualerel.ContextMenuItem.NewCmiRegular(new CmiRegular(Localization.getString(choice.Item2), null,
                    FuncConvert.FromFunc<Unit, Unit>(_ => { owner.group.snapTabMarginMode = choice.Item1; return null; }), flags));
            }
        }

        /// <summary>
        /// The groups the filter keeps, as menu items that run click on the chosen group's
        /// decorator: those on the current desktop, then a submenu per other desktop.
        /// </summary>
        internal static FSharpList<Qualerel.ContextMenuItem> BuildGroupTargetMenu(TabStripDecorator owner, double menuScale, VirtualDesktopGroups.Live.Snapshot state, bool usable,
            MonitorScreen[] linkScreens, FSharpList<LinkGroupLayout.Bounds> linkDisplays, FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds,
            FSharpFunc<TabGroupInfo, bool> filter, FSharpFunc<TabStripDecorator, Unit> click)
        {
            // The caller's filter runs first, and its result feeds both parts of the menu, so a
            // group the filter rejects appears on no desktop.
            var infos = ListModule.Filter(filter, TabStripHelpers.GetAllGroupInfos(null));
            // Only groups with an entry in linkBounds are listed here, sorted by GroupOrderKey.
            // Choose then drops every group for which CurrentDesktopGroupMenu gives None.
            var here = ListModule.Choose(new CurrentDesktopGroupMenu { @this = owner, menuScale = menuScale, state = state, usable = usable, linkScreens = linkScreens, linkDisplays = linkDisplays, linkBounds = linkBounds, click = click },
                ListModule.SortBy(new GroupOrderKey(linkBounds), ListModule.Filter(new HasLinkBoundsCheck(linkBounds), infos)));
            // With an unusable snapshot or no desktop list, only the current desktop's items are
            // returned.
            if (!usable || state.desktopsValue == null) return here;
            // views are built from all the filtered infos, not just those with link bounds, so a
            // group on another desktop needs no entry in linkBounds.
            var others = new OtherDesktopGroupMenu { @this = owner, menuScale = menuScale, state = state, linkScreens = linkScreens, linkDisplays = linkDisplays, linkBounds = linkBounds, click = click,
                views = ListModule.Map(new GroupInfoWithTabs(state), infos) };
            // Each desktop is mapped together with its index, OptionIdentity drops the desktops
            // that yield no submenu, and the rest follow the current desktop's items. For example,
            // three desktops where only the second yields a submenu give the current desktop's
            // items plus that one submenu.
            return ListModule.Append(here, ListModule.Choose(OptionIdentity.Instance, ListModule.MapIndexed(others, state.desktopsValue.Value)));
        }

        // The strip's helpers that the menus and group closures call.
        internal sealed partial class TabAlignmentMapper
        {
            public TabStripDecorator @this;
            public FSharpFunc<IntPtr, TabEdges.Edge> edgeOf;
        }

        internal static TabEdges.Align toEdgesAlign(TabAlign align) => TabStripDecorator.toEdgesAlign(align);
        /// <summary>
        /// Wraps the handle as a Tab and asks the decorator's strip which edge that tab is on.
        /// </summary>
        internal static TabEdges.Edge edgeOfWindow(TabStripDecorator decorator, IntPtr hwnd) => decorator.ts.edgeOf(Tab.NewTab(hwnd));
        /// <summary>
        /// Hands the work to TabStripHelpers.SelectGroupImage, passing the menu scale with the
        /// group info.
        /// </summary>
        internal static FSharpOption<Img> groupImage(double menuScale, TabGroupInfo info) => TabStripHelpers.SelectGroupImage(menuScale, info);
        /// <summary>
        /// A plain membership test on the list; an empty list gives false.
        /// </summary>
        internal static bool isDesktopInList(Guid desktop, FSharpList<Guid> desktops) => ListModule.Contains(desktop, desktops);

        /// <summary>The menu item for the group info names, bound to that group's live decorator; None when it has none.</summary>
        internal static FSharpOption<Qualerel.ContextMenuItem> groupMenuItem<T>(TabStripDecorator @this, double menuScale, MonitorScreen[] linkScreens, FSharpList<LinkGroupLayout.Bounds> linkDisplays,
            FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds, FSharpFunc<TabStripDecorator, Unit> click, TabGroupInfo info, FSharpList<Tuple<IntPtr, T>> preferred)
        {
            // FindValidDecorator gives None as null, so a group with no live decorator gets no
            // item.
            var target = TabStripHelpers.FindValidDecorator(info, null);
            if (target == null) return null;
            // The builder is applied to the decorator that was found. T only types the preferred
            // list and is never read here.
            return FSharpOption<Qualerel.ContextMenuItem>.Some(new GroupContextMenuBuilder<T> { @this = @this, menuScale = menuScale, linkScreens = linkScreens, linkDisplays = linkDisplays,
                linkBounds = linkBounds, click = click, info = info, preferred = preferred }.Invoke(target.Value));
        }

        /// <summary>
        /// Only captures its arguments; nothing is computed until the returned thunk is called with
        /// unit, which matches the thunk type a CmiPreviewFrom holds.
        /// </summary>
        internal static FSharpFunc<Unit, FSharpOption<Rect>> menuPlacementPreviewFunc(TabStripDecorator @this, IntPtr hwnd, bool detached, FSharpOption<MonitorScreen> target, FSharpOption<string> position,
            FSharpOption<string> direction, FSharpOption<int> percent) =>
            new MenuPlacementPreviewCompute { @this = @this, hwnd = hwnd, detached = detached, target = target, position = position, direction = direction, percent = percent };

        /// <summary>A placement preview that shows nothing, whatever it is asked.</summary>
        internal static FSharpFunc<T2, FSharpFunc<T3, FSharpFunc<T4, FSharpFunc<Unit, FSharpOption<T5>>>>> noPlacementPreview<T1, T2, T3, T4, T5>(T1 _) => NoneClosure<T2, T3, T4, T5>.Instance;

        internal sealed partial class LinkMenuItemFactory
        {
            /// <summary>
            /// Stores each argument in its field, with no checks.
            /// </summary>
            [DebuggerNonUserCode]
            internal LinkMenuItemFactory(TabStripDecorator @this, double menuScale, MonitorScreen[] linkScreens, FSharpList<LinkGroupLayout.Bounds> linkDisplays,
                FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds, FSharpFunc<TabStripDecorator, Unit> click, TabGroupInfo info)
            { this.@this = @this; this.menuScale = menuScale; this.linkScreens = linkScreens; this.linkDisplays = linkDisplays; this.linkBounds = linkBounds; this.click = click; this.info = info; }
        }
        internal sealed partial class PreviewFrameProvider { [DebuggerNonUserCode] internal PreviewFrameProvider(TabStripDecorator @this) { this.@this = @this; } }
        internal sealed partial class MenuPlacementPreviewThunk
        {
            /// <summary>
            /// factory is kept as Factory, next to the placement values; all of them are stored
            /// unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            internal MenuPlacementPreviewThunk(TabStripDecorator @this, IntPtr hwnd, MenuPlacementPreviewFactory factory, bool detached, FSharpOption<MonitorScreen> target,
                FSharpOption<string> position, FSharpOption<string> direction, FSharpOption<int> percent)
            { this.@this = @this; this.hwnd = hwnd; Factory = factory; this.detached = detached; this.target = target; this.position = position; this.direction = direction; this.percent = percent; }
        }

        internal sealed partial class PercentSnapNone
        {
            /// <summary>
            /// InvokeFast applies the string and pct in one call. The result is the same as calling
            /// snapPercentFn with "snapnone" and then with pct, as the other snap actions do.
            /// </summary>
            public override Unit Invoke(Unit unitVar0) => FSharpFunc<string, int>.InvokeFast(snapPercentFn, "snapnone", pct);
        }
    }

    internal static partial class TabStripHelpers
    {
        internal sealed partial class TabIconLoader { public TabStripDecorator @this; }

        /// <summary>The strip's window closed: the group's entries go from the lists of groups.</summary>
        internal sealed partial class TabStripEventHandler
        {
            public override Unit Invoke(EventArgs e)
            {
                RemoveGroupInfo(@this, null);
                ClearStraddlingGroup(@this, null);
                // Removes the registry entry only while it still maps to this decorator, so a
                // newer decorator registered under the same group handle is kept.
                if (TabStripDecorator.decorators.TryGetValue(@this.group.hwnd, out var d) && d == @this) TabStripDecorator.decorators.Remove(@this.group.hwnd);
                return null;
            }
        }

        internal sealed partial class MoveWindowJob
        {
            public IntPtr WindowHandle;
            public bool away, linked;
            /// <summary>
            /// These are shared reference cells, so any holder of the same cell sees the move's
            /// completion flag and any exception stored in the other cell.
            /// </summary>
            public FSharpRef<bool> moveCompleted;
            public FSharpRef<FSharpOption<Exception>> moveException;
            public WindowGroup targetGroup;
            public Window window;
        }

        /// <summary>A window's bounds as a link layout's bounds.</summary>
        [Serializable]
        internal sealed class WindowBoundsSelector : FSharpFunc<IntPtr, LinkGroupLayout.Bounds>
        {
            public TabStripDecorator @this;
            internal WindowBoundsSelector(TabStripDecorator @this) { this.@this = @this; }
            /// <summary>
            /// Looks the window up through the decorator's os on every call, then converts its
            /// bounds rectangle with ToBounds.
            /// </summary>
            public override LinkGroupLayout.Bounds Invoke(IntPtr hwnd) => ToBounds(@this.os.windowFromHwnd.Invoke(hwnd).bounds.Rectangle);
        }

        /// <summary>The window is known to be on the current desktop.</summary>
        [Serializable]
        internal sealed class FreshSnapshotMatcher : FSharpFunc<IntPtr, bool>
        {
            public VirtualDesktopGroups.Live.Snapshot snapshot;
            internal FreshSnapshotMatcher(VirtualDesktopGroups.Live.Snapshot snapshot) { this.snapshot = snapshot; }
            /// <summary>
            /// The snapshot is fixed when the matcher is built, so every window it checks is judged
            /// against that one snapshot.
            /// </summary>
            public override bool Invoke(IntPtr hwnd) => VirtualDesktopGroups.Live.isHere(snapshot, hwnd);
        }

        /// <summary>Another decorator whose group holds the window.</summary>
        [Serializable]
        internal sealed class OtherDecoratorFinder : FSharpFunc<TabStripDecorator, bool>
        {
            public TabStripDecorator @this; public IntPtr firstHwnd;
            internal OtherDecoratorFinder(TabStripDecorator @this, IntPtr firstHwnd) { this.@this = @this; this.firstHwnd = firstHwnd; }
            /// <summary>
            /// Reference inequality keeps the asking decorator out. Only firstHwnd is tested, so
            /// holding that one window is enough for a match.
            /// </summary>
            public override bool Invoke(TabStripDecorator d) => d != @this && d.group.windows.Contains(firstHwnd);
        }

        /// <summary>Another group that began straddling desktops less than restoreSettles ago.</summary>
        [Serializable]
        internal sealed class StraddlingAgeFilter : FSharpFunc<KeyValuePair<IntPtr, DateTime>, bool>
        {
            public TabStripDecorator @this; public DateTime now;
            internal StraddlingAgeFilter(TabStripDecorator @this, DateTime now) { this.@this = @this; this.now = now; }
            /// <summary>
            /// now is captured once, so every entry is aged against the same instant. The test is
            /// strict, so an entry exactly restoreSettles old is dropped, and this group's own
            /// entry is always dropped.
            /// </summary>
            public override bool Invoke(KeyValuePair<IntPtr, DateTime> kv) => kv.Key != @this.group.hwnd && now - kv.Value < TabStripDecorator.restoreSettles;
        }

        /// <summary>The window belongs to this group.</summary>
        [Serializable]
        internal sealed class TargetWindowMatcher : FSharpFunc<IntPtr, bool>
        {
            public TabStripDecorator @this;
            internal TargetWindowMatcher(TabStripDecorator @this) { this.@this = @this; }
            /// <summary>
            /// Reads group.windows on every call, so windows added or removed after the matcher was
            /// built are seen.
            /// </summary>
            public override bool Invoke(IntPtr hwnd) => @this.group.windows.Contains(hwnd);
        }

        /// <summary>The window is this group's top window.</summary>
        [Serializable]
        internal sealed class ZOrderHeadMatcher : FSharpFunc<IntPtr, bool>
        {
            public TabStripDecorator @this;
            internal ZOrderHeadMatcher(TabStripDecorator @this) { this.@this = @this; }
            /// <summary>
            /// Reads group.topWindow on every call, so a change of top window after the matcher was
            /// built is seen.
            /// </summary>
            public override bool Invoke(IntPtr hwnd) => hwnd == @this.group.topWindow;
        }

        /// <summary>The window still exists.</summary>
        [Serializable]
        internal sealed class ZOrderHeadPredicates : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// IsWindow only tells whether some window currently has this handle. The class holds
            /// no state, so one shared Instance serves every use.
            /// </summary>
            public override bool Invoke(IntPtr hwnd) => NativeWindowApi.IsWindow(hwnd);
            internal static readonly ZOrderHeadPredicates Instance = new ZOrderHeadPredicates();
        }

        internal sealed partial class SnapCenterAction
        {
            [DebuggerNonUserCode] internal SnapCenterAction(FSharpFunc<string, FSharpFunc<int, Unit>> snapPercentFn, int pct) { this.snapPercentFn = snapPercentFn; this.pct = pct; }
            /// <summary>
            /// pct is fixed when the action is built. The three centre actions differ only in the
            /// command string passed first.
            /// </summary>
            public override Unit Invoke(Unit unitVar0) => snapPercentFn.Invoke("snapcenter").Invoke(pct);
        }
        [Serializable]
        internal sealed class SnapCenterHorizontalAction : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<string, FSharpFunc<int, Unit>> snapPercentFn; public int pct;
            [DebuggerNonUserCode] internal SnapCenterHorizontalAction(FSharpFunc<string, FSharpFunc<int, Unit>> snapPercentFn, int pct) { this.snapPercentFn = snapPercentFn; this.pct = pct; }
            public override Unit Invoke(Unit unitVar0) => snapPercentFn.Invoke("snapcenterhorizontal").Invoke(pct);
        }
        [Serializable]
        internal sealed class SnapCenterVerticalAction : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<string, FSharpFunc<int, Unit>> snapPercentFn; public int pct;
            [DebuggerNonUserCode] internal SnapCenterVerticalAction(FSharpFunc<string, FSharpFunc<int, Unit>> snapPercentFn, int pct) { this.snapPercentFn = snapPercentFn; this.pct = pct; }
            public override Unit Invoke(Unit unitVar0) => snapPercentFn.Invoke("snapcentervertical").Invoke(pct);
        }

        /// <summary>As DragHandlerClosures.groupMenuItem, through this module's closures.</summary>
        internal static FSharpOption<Qualerel.ContextMenuItem> BuildLinkMenuItem<T>(TabStripDecorator @this, double menuScale, MonitorScreen[] linkScreens, FSharpList<LinkGroupLayout.Bounds> linkDisplays,
            FSharpMap<IntPtr, LinkGroupLayout.Bounds> linkBounds, FSharpFunc<TabStripDecorator, Unit> click, TabGroupInfo info, FSharpList<Tuple<IntPtr, T>> preferred)
        {
            // A group without a valid decorator yields None here too; otherwise
            // LinkMenuItemFactory builds the item from the decorator that was found.
            var target = FindValidDecorator(info, null);
            if (target == null) return null;
            return FSharpOption<Qualerel.ContextMenuItem>.Some(new LinkMenuItemFactory<T> { @this = @this, menuScale = menuScale, linkScreens = linkScreens, linkDisplays = linkDisplays,
                linkBounds = linkBounds, click = click, info = info, preferred = preferred }.Invoke(target.Value));
        }
    }
}
