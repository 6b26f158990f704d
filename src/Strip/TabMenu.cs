using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;
using Edge = Qualerel.TabEdges.Edge;

namespace Qualerel
{
    // The tab menu: built from the right-clicked tab and the tabs its actions target.
    public sealed partial class TabStripDecorator
    {
        static ContextMenuItem Item(string text, Action click, bool grayed = false, bool check = false) =>
            ContextMenuItem.NewCmiRegular(new CmiRegular(text, null, FuncConvert.FromFunc<Unit, Unit>(_ => { click(); return null; }), Flags(grayed, check)));

        static List2<int> Flags(bool grayed, bool check) =>
            new List2<int>(FSharpOption<IEnumerable<int>>.Some((grayed ? new[] { 1 } : new int[0]).Concat(check ? new[] { 8 } : new int[0])));

        static ContextMenuItem PopUp(string text, IEnumerable<ContextMenuItem> items) =>
            ContextMenuItem.NewCmiPopUp(new CmiPopUp(text, null, new List2<ContextMenuItem>(FSharpOption<IEnumerable<ContextMenuItem>>.Some(items)), new List2<int>(null)));

        static string L(string key) => Localization.getString(key);

        FSharpList<IntPtr> hwndsOf(FSharpList<Tab> tabs) => ListModule.Map(TabStripHelpers.ExtractTabHandle.Instance, tabs);

        /// <summary>"top tabs", "left tabs"... for an edge, as the menus name a band.</summary>
        static string edgeTabs(Edge edge) => L(new[] { "TopTabsInMenu", "LeftTabsInMenu", "RightTabsInMenu", "BottomTabsInMenu" }[edge.Tag]);

        void closeAll(IEnumerable<IntPtr> hwnds) { foreach (var h in hwnds.ToList()) closeTab(tabOf(h)); }

        /// <summary>The tab menu of hwnd's tab, top to bottom.</summary>
        public FSharpList<ContextMenuItem> contextMenu(IntPtr hwnd)
        {
            var tab = tabOf(hwnd);
            var state = VirtualDesktopGroups.Live.snapshot();
            bool usable = VirtualDesktopGroups.Live.isFresh(state);
            var link = linkScreens();
            var infos = TabStripHelpers.GetAllGroupInfos(null);
            var linkBounds = MapModule.OfSeq(ListModule.Map(new TabStripHelpers.LinkBoundsSelector { @this = this }, infos));
            var edge = ts.edgeOf(tab);
            var band = ts.bandOf(edge).listValue.ToList();
            var all = ts.visualOrder.listValue.ToList();
            var targets = actionTargets(hwnd);
            int at = band.IndexOf(tab);
            bool showEdgeActions = ts.allowedEdges.edgeList.Length > 1 && all.Any(t => !ts.edgeOf(t).Equals(edge));
            string tabName = TabNameHelper.truncate(ts.tabText(tab));
            bool vertical = !TabEdges.runsHorizontally(edge);

            var right = band.Skip(at + 1).Select(t => t.item).ToList();
            var left = band.Take(Math.Max(at, 0)).Select(t => t.item).ToList();
            var closeTabItem = Item(string.Format(L("CloseTab"), tabName), () => closeAll(targets));
            var closeRightTabsItem = Item(string.Format(L(vertical ? "CloseTabsBelowFormat" : "CloseTabsToTheRightFormat"), right.Count), () => closeAll(right), right.Count == 0);
            var closeLeftTabsItem = Item(string.Format(L(vertical ? "CloseTabsAboveFormat" : "CloseTabsToTheLeftFormat"), left.Count), () => closeAll(left), left.Count == 0);
            var others = all.Where(t => !t.Equals(tab)).Select(t => t.item).ToList();
            var closeOtherTabsItem = Item(string.Format(L("CloseOtherTabsFormat"), others.Count), () => closeAll(others), others.Count == 0);
            var closeEdgeTabsItem = Item(string.Format(L("CloseEdgeTabsFormat"), edgeTabs(edge), band.Count), () => closeAll(band.Select(t => t.item)));
            var closeAllTabsItem = Item(string.Format(L("CloseAllTabsFormat"), all.Count), () => closeAll(all.Select(t => t.item)));

            var seq = new DragHandlerClosures.TabContextMenuSequence(this, hwnd, menuScale, state, usable, link.Item1, link.Item2, linkBounds, showEdgeActions,
                directionMenu(hwnd, targets), positionMenu(hwnd, targets), pinMenu(hwnd, targets, edge, showEdgeActions), colorMenu(hwnd, targets),
                nameMenu(hwnd, tabName), systemMenu(hwnd, tabName),
                closeTabItem, closeRightTabsItem, closeLeftTabsItem, closeOtherTabsItem, closeEdgeTabsItem, closeAllTabsItem,
                Item(L("SettingsMenu"), () => SettingsWindow.show()),
                detachPositionItems(targets),
                PopUp(L("DockingTabGroupToGroup"), DragHandlerClosures.BuildGroupTargetMenu(this, menuScale, state, usable, link.Item1, link.Item2, linkBounds,
                    new DragHandlerClosures.HwndGroupFilter(hwnd), FuncConvert.FromAction<TabStripDecorator>(target =>
                    {
                        var hwnds = hwndsOf(ts.visualOrder.listValue);
                        takeToDesktopOf(hwnds, target.group);
                        ListModule.Iterate(new TabStripHelpers.MoveTabToGroupHandler { @this = this, targetGroup = target.group }, hwnds);
                    }))),
                0, null);
            return ListModule.Choose(DragHandlerClosures.OptionIdentity.Instance, ListModule.OfSeq(seq));
        }

        /// <summary>Detach to a group of its own: where it is, or snapped to a side or a part of its display.</summary>
        FSharpList<ContextMenuItem> detachPositionItems(FSharpList<IntPtr> targets)
        {
            void detach(FSharpFunc<MonitorScreen, FSharpFunc<Rect, FSharpFunc<FSharpFunc<Rect, Unit>, Unit>>> placer) => detachTabsCommon(targets, placer);
            var snapPercent = FuncConvert.FromFunc<string, FSharpFunc<int, Unit>>(dir => FuncConvert.FromFunc<int, Unit>(pct =>
            {
                detach(new TabStripHelpers.SnapPercentPlacer { @this = this, snapDirection = dir, percent = pct });
                return null;
            }));
            var items = new List<ContextMenuItem> { Item(L("DetachTabSamePosition"), () => detach(TabStripHelpers.PlaceBoundsAction.Instance)) };
            foreach (var side in new[] { "Left", "Right", "Top", "Bottom" })
            {
                string dir = "snap" + side.ToLowerInvariant();
                items.Add(Item(L("Snap" + side), () => detach(new TabStripHelpers.SnapPlacer { @this = this, snapDirection = dir })));
            }
            foreach (int pct in new[] { 33, 50, 67 }) items.Add(TabStripHelpers.BuildSnapPercentMenu(snapPercent, pct));
            return ListModule.OfSeq(new[] { PopUp(L("DetachAndMovePosTab"), items) });
        }

        /// <summary>Moves the targets to another edge.</summary>
        ContextMenuItem directionMenu(IntPtr hwnd, FSharpList<IntPtr> targets)
        {
            var items = ts.allowedEdges.edgeList.Select(e => Item(L(new[] { "MoveEdgeTop", "MoveEdgeLeft", "MoveEdgeRight", "MoveEdgeBottom" }[e.Tag]), () =>
            {
                ts.setTabsEdge(ListModule.OfSeq(targets.Select(tabOf)), e);
                ListModule.Iterate(new DragHandlerClosures.ApplyWindowAlignment(this), targets);
            }, check: targets.All(h => ts.edgeOf(tabOf(h)).Equals(e))));
            return PopUp(targets.Length > 1 ? formatSelectedTabs(hwnd, targets, "MoveTabEdgeSelectedFormat") : L("TabDirectionMenu"), items);
        }

        /// <summary>Aligns the targets, or all tabs of their edge, to the start or the end of the edge.</summary>
        ContextMenuItem positionMenu(IntPtr hwnd, FSharpList<IntPtr> targets)
        {
            var edge = ts.edgeOf(tabOf(hwnd));
            bool vertical = !TabEdges.runsHorizontally(edge);
            var setAlign = new TabStripHelpers.SetTabsAlignAction { @this = this };
            var band = hwndsOf(ts.bandOf(edge).listValue);
            ContextMenuItem align(string text, FSharpList<IntPtr> hs, TabAlign a) =>
                Item(text, () => setAlign.Invoke(hs, a), check: hs.All(h => ts.getTabAlign(tabOf(h)).Equals(a)));
            return PopUp(L("TabAlignMenu"), new[]
            {
                align(L(vertical ? "AlignThisTabTop" : "AlignThisTabLeft"), targets, TabAlign.Left),
                align(L(vertical ? "AlignThisTabBottom" : "AlignThisTabRight"), targets, TabAlign.Right),
                ContextMenuItem.CmiSeparator,
                align(string.Format(L(vertical ? "AlignAllToTopFormat" : "AlignAllTopLeftFormat"), edgeTabs(edge)), band, TabAlign.Left),
                align(string.Format(L(vertical ? "AlignAllToBottomFormat" : "AlignAllTopRightFormat"), edgeTabs(edge)), band, TabAlign.Right),
            });
        }

        ContextMenuItem pinMenu(IntPtr hwnd, FSharpList<IntPtr> targets, Edge edge, bool showEdgeActions)
        {
            var band = hwndsOf(ts.bandOf(edge).listValue);
            var all = hwndsOf(ts.visualOrder.listValue);
            bool many = targets.Length > 1;
            var seq = new DragHandlerClosures.PinMenuItemSequence(showEdgeActions,
                Item(many ? formatSelectedTabs(hwnd, targets, "PinSelectedTabsFormat") : L("PinThisTab"), () => setPinned(targets, true), targets.All(h => ts.isPinned(tabOf(h)))),
                Item(many ? formatSelectedTabs(hwnd, targets, "UnpinSelectedTabsFormat") : L("UnpinThisTab"), () => setPinned(targets, false), !targets.Any(h => ts.isPinned(tabOf(h)))),
                Item(string.Format(L("PinEdgeTabsFormat"), edgeTabs(edge)), () => setPinned(band, true)),
                Item(string.Format(L("UnpinEdgeTabsFormat"), edgeTabs(edge)), () => setPinned(band, false)),
                Item(L("PinAllTabs"), () => setPinned(all, true)),
                Item(L("UnpinAllTabs"), () => setPinned(all, false)), 0, null);
            return PopUp(L("PinTabMenu"), seq);
        }

        /// <summary>The user colours: each fill, underline and border colour, and clearing them.</summary>
        ContextMenuItem colorMenu(IntPtr hwnd, FSharpList<IntPtr> targets)
        {
            var types = new[] { TabColorType.Fill, TabColorType.Underline, TabColorType.Border };
            void set(IEnumerable<IntPtr> hs, TabColorType type, FSharpOption<Color> color) { foreach (var h in hs) ts.setTabColor(tabOf(h), type, color); }
            var items = new List<ContextMenuItem>();
            foreach (var defs in new[] { TabColorDefs.fillDefs, TabColorDefs.underlineDefs, TabColorDefs.borderDefs })
            {
                foreach (var d in defs)
                    items.Add(Item(L(d.key), () => set(targets, d.colorType, FSharpOption<Color>.Some(d.color)),
                        check: targets.All(h => Equals(ts.getTabColor(tabOf(h), d.colorType), FSharpOption<Color>.Some(d.color)))));
                items.Add(ContextMenuItem.CmiSeparator);
            }
            items.Add(Item(targets.Length > 1 ? formatSelectedTabs(hwnd, targets, "TabColorClearSelectedTabsFormat") : L("TabColorClearThisTab"),
                () => { foreach (var t in types) set(targets, t, null); }));
            items.Add(Item(L("TabColorClearAllTabs"), () => { foreach (var t in types) set(hwndsOf(ts.visualOrder.listValue), t, null); }));
            return PopUp(L("TabColorMenu"), items);
        }

        ContextMenuItem nameMenu(IntPtr hwnd, string tabName) => PopUp(L("TabNameEdit"), new[]
        {
            Item(string.Format(L("RenameTabFormat"), tabName), () => beginRename(hwnd)),
            Item(string.Format(L("ResetTabNameFormat"), tabName), () => group.setTabName(hwnd, null)),
        });

        ContextMenuItem systemMenu(IntPtr hwnd, string tabName) => PopUp(L("SystemMenu"), new[]
        {
            Item(string.Format(L("SystemCopyWindowTitle"), tabName), () => Clipboard.SetText(ts.titleInfo(tabOf(hwnd)).text ?? "")),
            Item(L("SystemKillProcess"), () =>
            {
                // A process that has already gone, or that may not be ended, is left as it is.
                try { Process.GetProcessById(os.windowFromHwnd.Invoke(hwnd).pid.value).Kill(); }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is System.ComponentModel.Win32Exception) { }
            }),
        });

        /// <summary>
        /// Opens a text box over the tab with the tab's title: Enter or leaving it renames the
        /// tab (an empty name gives back the window's title), Escape cancels.
        /// </summary>
        public void beginRename(IntPtr hwnd)
        {
            var tab = tabOf(hwnd);
            string shown = ts.tabText(tab);
            var form = new Win32.Forms.AppForm { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual };
            var box = new TextBox { Text = shown, Dock = DockStyle.Fill };
            form.Controls.Add(box);
            var at = ts.tabScreenBounds(tab);
            form.Bounds = new Rectangle(at.X, at.Y, Math.Max(at.Width, 120), box.PreferredHeight);
            bool done = false;
            void finish(bool commit)
            {
                if (done) return;
                done = true;
                if (commit) TabStripHelpers.RenameTab(this, hwnd, shown, box.Text.Trim());
                form.Close();
            }
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) finish(true); else if (e.KeyCode == Keys.Escape) finish(false); };
            Microsoft.FSharp.Control.ObservableModule.Add(FuncConvert.FromFunc<EventArgs, Unit>(_ => { finish(true); return null; }),
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new DragHandlerClosures.TextBoxLostFocusSubscriber(box),
                    new DragHandlerClosures.TextBoxLostFocusUnsubscriber(box), DragHandlerClosures.CallbackToLostFocusHandler.Instance));
            form.Show();
            box.Focus();
            box.SelectAll();
        }
    }
}
