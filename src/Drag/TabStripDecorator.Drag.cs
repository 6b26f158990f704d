using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using EventBindings;
using Edge = Qualerel.TabEdges.Edge;

namespace Qualerel
{
    /// <summary>
    /// The group's side of tab drags: its strip windows (one per edge) are drop targets, a tab
    /// dragged on the strip starts a drag of it and the selected tabs next to it, the group comes
    /// forward when a drag rests on it, and its own dragged tabs move between its window's edges.
    /// </summary>
    public sealed partial class TabStripDecorator : IDragHoverGroup, IOwnWindowDragSource
    {
        /// <summary>A drag of this strip's tabs is running.</summary>
        bool dragSource;

        /// <summary>
        /// Made part of the drags (the constructor calls it last): the strip's windows become drop
        /// targets (files too), a tab dragged on the strip starts a drag; the strip's closing ends both.
        /// </summary>
        public void attachDrag()
        {
            IDragDrop drags = DragDropController.shared;
            var hwnds = ListModule.Map(FuncConvert.FromFunc<Edge, IntPtr>(ts.hwndOf), TabEdges.priority);
            foreach (Edge edge in TabEdges.priority) drags.registerTarget(ts.hwndOf(edge), new StripDragTarget(this, edge));
            ts.dragRequested.Publish.AddHandler(new FSharpHandler<Tuple<Tab, Pt>>((sender, args) => beginTabDrag(args.Item1, args.Item2)));
            foreach (IntPtr h in hwnds) new OleDropTarget(os, ts, (Form)Control.FromHandle(h));
            ts.FormClosed += (sender, args) => { foreach (IntPtr h in hwnds) drags.unregisterTarget(h); };
        }

        /// <summary>Starts a drag of the tab (with the selected tabs next to it) at the screen point.</summary>
        void beginTabDrag(Tab tab, Pt pt)
        {
            FSharpList<Tab> block = contiguousSelectedFromTab(tab);
            FSharpList<IntPtr> others = ListModule.Map(FuncConvert.FromFunc<Tab, IntPtr>(t => t.item), ListModule.Filter(new DragHandlerClosures.NotEqualTabFilter(tab), block));
            Edge edge = ts.edgeOf(tab);
            Rect bounds = os.windowFromHwnd.Invoke(tab.item).bounds;
            TabAppearanceInfo look = group.tabAppearanceAt(menuScale);
            int tw = look.tabMaxWidth, th = look.tabHeight;
            var place = TabEdges.dragPreviewPlacement(edge, toEdgesAlign(ts.getTabAlign(tab)), Math.Max(1, bounds.size.w), Math.Max(1, bounds.size.h), tw, th);
            Point tabAt = new Point(place.Item2.Item1, place.Item2.Item2), windowAt = new Point(place.Item3.Item1, place.Item3.Item2);
            Pt grip = new Pt(tabAt.X + tw / 2, tabAt.Y + th / 2);
            // What the tabs were, to put a window back that comes back from another strip.
            FSharpList<Tab> order = ts.visualOrder.listValue;
            var states = ListModule.Map(new DragHandlerClosures.TabStateCapture(this), block);
            TabDragInfo info = null;
            info = new TabDragInfo(tab, others,
                FuncConvert.FromAction<IntPtr>(h => takeBack(h, order, states)),
                FuncConvert.FromAction<Unit>(_ => dragEnded(info)),
                FuncConvert.FromFunc<Unit, IDisposable>(_ => new TabMonitoringLease()),
                FuncConvert.FromAction<Unit>(_ => group.raiseDragWindow(tab.item, null, FSharpOption<FSharpList<IntPtr>>.Some(ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(group.windows.Contains), info.hwnds)), FSharpOption<string>.Some("drag-return"))),
                FuncConvert.FromFunc<Pt, Pt>(p => { var o = TabEdges.dragPreviewDropPoint(p.x, p.y, grip.x, grip.y, FSharpOption<Tuple<int, int>>.Some(Tuple.Create(windowAt.X, windowAt.Y)), 0, 0); return new Pt(o.Item1, o.Item2); }));
            dragSource = true;
            dragInfoCell.set(FSharpOption<TabDragInfo>.Some(info));
            ts.dragGroup = block;
            ((IDragDrop)DragDropController.shared).beginDrag(Tuple.Create(ts.hwndOf(edge),
                FuncConvert.FromFunc<Unit, Img>(_ => dragImage(tab, new Sz(place.Item1.Item1, place.Item1.Item2), new Rectangle(windowAt, bounds.Rectangle.Size), new Rectangle(tabAt, new System.Drawing.Size(tw, th)), look)), grip, pt, (object)info));
        }

        /// <summary>The drag image at full size: the window as it draws itself, and its tab on its edge.</summary>
        Img dragImage(Tab tab, Sz size, Rectangle window, Rectangle tabRect, TabAppearanceInfo look)
        {
            var img = new Img(size);
            Graphics g = img.graphics;
            g.FillRectangle(SystemBrushes.Window, window);
            using (Bitmap shot = KeyboardNative.PrintWindow(tab.item)) g.DrawImage(shot, window);
            g.DrawRectangle(SystemPens.ControlDark, window.X, window.Y, window.Width - 1, window.Height - 1);
            using (var fill = new SolidBrush(look.fillTop)) g.FillRectangle(fill, tabRect);
            using (var border = new Pen(look.borderTop)) g.DrawRectangle(border, tabRect.X, tabRect.Y, tabRect.Width - 1, tabRect.Height - 1);
            using (var font = new Font(SystemFonts.DefaultFont.FontFamily, Math.Max(1, look.tabFontSize)))
                TextRenderer.DrawText(g, ts.tabText(tab), font, tabRect, look.textTop, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter);
            return img;
        }

        /// <summary>A dragged window came back from a strip it had entered: it joins this group again where it was.</summary>
        void takeBack(IntPtr h, FSharpList<Tab> order, FSharpList<Tuple<Tab, Edge, FSharpOption<TabAlign>, bool, FSharpOption<Edge>>> states)
        {
            if (group.isDestroyed.value)
            {
                GlobalServices.Services.get<IDesktop>().createGroup().addWindowUnplaced(h);
                return;
            }
            if (group.windows.Contains(h)) return;
            var state = ListModule.TryFind(FuncConvert.FromFunc<Tuple<Tab, Edge, FSharpOption<TabAlign>, bool, FSharpOption<Edge>>, bool>(s => s.Item1.item == h), states);
            if (state == null) group.addWindow(h, false, null, null, null, null);
            else group.addWindow(h, false, state.Value.Item3, FSharpOption<bool>.Some(state.Value.Item4), null, FSharpOption<Edge>.Some(state.Value.Item2));
            ts.setVisualOrder(order);
        }

        /// <summary>The drag is over: the dragged tab comes forward in the group it ended in.</summary>
        void dragEnded(TabDragInfo info)
        {
            dragSource = false;
            TabStripDecorator holder = ts.tabs.Contains(info.tab) ? this : TabStripHelpers.FindOtherDecorator(this, info.tab.item, null)?.Value;
            if (holder != null) holder.group.invokeAsync(new DragHandlerClosures.TabActivateDragGroup(holder, info));
        }

        /// <summary>The dragged windows leave this group for another strip.</summary>
        void releaseDragged(TabDragInfo info)
        {
            foreach (IntPtr h in info.hwnds.Where(group.windows.Contains))
            {
                ts.removeTab(Tab.NewTab(h));
                group.removeWindow(h, null);
            }
        }

        /// <summary>The drag came onto the strip of edge: another group's tabs enter it, this group's move to that edge.</summary>
        bool dragEnterStrip(Edge edge, TabDragInfo info, Pt pt)
        {
            if (info == null) return false;
            if (!ts.tabs.Contains(info.tab))
            {
                TabStripHelpers.FindOtherDecorator(this, info.tab.item, null)?.Value?.releaseDragged(info);
                if (!enterFromOutside(edge, info, pt))
                {
                    ListModule.Iterate(info.takeBack, info.hwnds);
                    return false;
                }
                foreach (IntPtr h in info.otherHwnds) group.addWindow(h, false, null, null, null, FSharpOption<Edge>.Some(edge));
                dragInfoCell.set(FSharpOption<TabDragInfo>.Some(info));
                ts.dragGroup = ListModule.Map(DragHandlerClosures.TabFromHwndMapper.Instance, info.hwnds);
            }
            FSharpList<Tab> moving = ts.dragGroup.IsEmpty ? FSharpList<Tab>.Cons(info.tab, FSharpList<Tab>.Empty) : ts.dragGroup;
            if (!ts.edgeOf(info.tab).Equals(edge)) ts.setTabsEdge(moving, edge);
            new DragHandlerClosures.DragPointUpdater { @this = this, pt = pt }.Invoke(null);
            return true;
        }

        /// <summary>
        /// Dropped on the strip of edge; tabs still held by another group are taken from it first.
        /// The program records the edge the dropped windows' tabs now have.
        /// </summary>
        bool dropOnStrip(Edge edge, object data, Pt pt)
        {
            if (!(data is TabDragInfo info)) return false;
            if (!ts.tabs.Contains(info.tab)) TabStripHelpers.FindOtherDecorator(this, info.tab.item, null)?.Value?.releaseDragged(info);
            if (!new DragHandlerClosures.TabDropHandler { @this = this, data = data, edge = edge, pt = pt }.Invoke(null)) return false;
            ListModule.Iterate(new DragHandlerClosures.ApplyWindowAlignment(this), ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(group.windows.Contains), info.hwnds));
            return true;
        }

        public bool ownsHoverWindow(IntPtr hwnd) => !ts.IsDisposed && (group.windows.Contains(hwnd) || ts.edgeOfHwnd(hwnd) != null);

        public FSharpOption<IntPtr> bodyDragTarget(Pt pt, FSharpOption<IntPtr> current) => new DragHandlerClosures.HoverWindowLookup(this, pt, current).Invoke(null);

        /// <summary>
        /// The group's front window comes to the top (the windows that covered it go back over it
        /// unless the drag drops here), with the dragged window when it has entered this strip.
        /// </summary>
        public void hoverFront(FSharpOption<object> data, FSharpFunc<Unit, bool> valid) => group.invokeAsync(FuncConvert.FromAction<Unit>(_ =>
        {
            if (!valid.Invoke(null) || group.tryTopWindow == null) return;
            IntPtr front = group.topWindow;
            if (foreignDragFront == null)
            {
                var above = KeyboardNative.GetWindowsInZOrder().TakeWhile(h => h != front).Where(h => Control.FromHandle(h) == null && os.windowFromHwnd.Invoke(h).isVisible);
                pendingHoverRestore = FSharpOption<FSharpFunc<Unit, Unit>>.Some(new DragHandlerClosures.RestoreFrontAdapter { @this = this }.Invoke(Tuple.Create(front, ListModule.OfSeq(above))));
                foreignDragFront = FSharpOption<IntPtr>.Some(front);
            }
            group.raiseDragWindow(front, null, null, FSharpOption<string>.Some("hover-front"));
            new DragHandlerClosures.DragWindowRaiser(this, data, valid).Invoke(null);
            new DragHandlerClosures.RepairZorderAction { @this = this }.Invoke(null);
        }));

        public void endHover(bool dropped) => invokeSync(FuncConvert.FromAction<Unit>(_ => finishDragHover(dropped)));

        public FSharpOption<IOwnWindowDragSession> beginOwnWindowDrag(object data, FSharpFunc<IntPtr, bool> registered) =>
            invokeSync(new DragHandlerClosures.OwnWindowDragSessionFactory { @this = this, data = data, registered = registered });

        /// <summary>The program gives no tabs to new windows while tabs are dragged.</summary>
        sealed class TabMonitoringLease : IDisposable
        {
            readonly IProgram program = GlobalServices.Services.get<IProgram>();
            public TabMonitoringLease() { program.suspendTabMonitoring(); }
            public void Dispose() => program.resumeTabMonitoring();
        }

        /// <summary>One of the group's strip windows (the strip of one edge) as a drop target.</summary>
        sealed class StripDragTarget : IGroupDragTarget
        {
            readonly TabStripDecorator d;
            readonly Edge edge;
            public StripDragTarget(TabStripDecorator d, Edge edge) { this.d = d; this.edge = edge; }

            public object group => d;
            public bool runsAcross => !TabEdges.runsHorizontally(edge);

            public void dragBegin() => d.invokeSync(FuncConvert.FromAction<Unit>(_ =>
            {
                if (TabEdges.clearBlockOnBegin(d.ts.allowedEdges, d.dragInfoCell.value != null)) d.ownDragBlock = null;
            }));
            public bool dragEnter(object data, Pt pt) => d.invokeSync(FuncConvert.FromFunc<Unit, bool>(_ => d.dragEnterStrip(edge, data as TabDragInfo, pt)));
            public void dragMove(Pt pt) => d.invokeSync(new DragHandlerClosures.DragPointUpdater { @this = d, pt = pt });
            /// <summary>Tabs that entered from another group leave again; the source's own tabs stay.</summary>
            public void dragExit() => d.invokeSync(d.dragSource ? FuncConvert.FromAction<Unit>(_ => { d.finishDragHover(false); d.updateTsSlide(); }) : (FSharpFunc<Unit, Unit>)new DragHandlerClosures.DragCancelAction { @this = d });
            public bool dragDrop(object data, Pt pt) => d.invokeSync(FuncConvert.FromFunc<Unit, bool>(_ => d.dropOnStrip(edge, data, pt)));
            public void dragEnd() => d.invokeSync(new DragHandlerClosures.EndEdgeDragClosure { @this = d });
        }
    }
}
