using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using Edge = Qualerel.TabEdges.Edge;
using TabState = System.Tuple<Qualerel.Tab, Qualerel.TabEdges.Edge, Microsoft.FSharp.Core.FSharpOption<Qualerel.TabAlign>, bool, Microsoft.FSharp.Core.FSharpOption<Qualerel.TabEdges.Edge>>;

namespace EventBindings
{
    // The drag helpers the first commit's strip closures call, and the halves their partial closures lack.
    internal static partial class DragHandlerClosures
    {
        internal static bool isMember<T>(T x, FSharpList<T> xs) => ListModule.Contains(x, xs);
        internal static bool contains<T>(T x, FSharpList<T> xs) => isMember(x, xs);

        /// <summary>The strip window of the edge, when the drag may drop on it.</summary>
        internal static FSharpOption<IntPtr> targetOnEdge(TabStripDecorator @this, FSharpFunc<IntPtr, bool> registered, Edge edge) =>
            OptionModule.Filter(registered, FSharpOption<IntPtr>.Some(@this.ts.hwndOf(edge)));

        /// <summary>Puts the tabs that restore accepts back as they were (edge, pin, alignment, order) and lays the strip out again.</summary>
        internal static void invalidate(TabStripDecorator @this, FSharpList<Tab> order, FSharpList<TabState> state, FSharpFunc<Tab, bool> restore)
        {
            new RestoreTabState { @this = @this, originalOrder = order, originalState = state, predicate = restore }.Invoke(null);
            @this.updateTsPlacement();
        }

        /// <summary>The drag dropped: when it left its window for good, the windows left behind get their saved maximized placements back.</summary>
        internal static void complete(TabStripDecorator @this, FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> placements, FSharpRef<bool> returned, FSharpRef<bool> leftSource, Unit unitVar)
        {
            if (leftSource.contents && !returned.contents)
                @this.invokeSync(new RestorePlacements { @this = @this, placements = placements });
        }

        /// <summary>A cancelled drag over the own window: the dragged tabs' state and order come back, and the front window.</summary>
        internal sealed class CancelDragAction : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public TabDragInfo dragInfo;
            public IntPtr originalFront;
            public FSharpList<Tab> originalOrder;
            public FSharpRef<bool> returned;
            public FSharpList<TabState> originalState;

            internal CancelDragAction(TabStripDecorator @this, TabDragInfo dragInfo, IntPtr originalFront, FSharpList<Tab> originalOrder, FSharpRef<bool> returned, FSharpList<TabState> originalState)
            {
                this.@this = @this; this.dragInfo = dragInfo; this.originalFront = originalFront; this.originalOrder = originalOrder; this.returned = returned; this.originalState = originalState;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                invalidate(@this, originalOrder, originalState, new IsDraggableTab(dragInfo, FSharpList<Tab>.Empty));
                @this.group.tabActivate(Tab.NewTab(originalFront), false, FSharpOption<bool>.Some(true));
                @this.cleanupEdgeDrag();
                return null;
            }
        }

        /// <summary>The session's z-order anchor window is destroyed.</summary>
        internal sealed class DisposeAnchorAction : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public FSharpRef<FSharpOption<IWindow>> anchor;

            internal DisposeAnchorAction(TabStripDecorator @this, FSharpRef<FSharpOption<IWindow>> anchor) { this.@this = @this; this.anchor = anchor; }

            public override Unit Invoke(Unit unitVar0)
            {
                OptionModule.Iterate(FuncConvert.FromAction<IWindow>(w => ((IDisposable)w).Dispose()), anchor.contents);
                anchor.contents = null;
                return null;
            }
        }

        internal sealed partial class TabDropHandler
        {
            public TabStripDecorator @this;
            public object data;
            public Edge edge;
            public Pt pt;
        }

        /// <summary>The group's windows other than the dragged ones (the pivot aside) are not dragged.</summary>
        internal sealed partial class OtherWindowsPredicate
        {
            public override bool Invoke(IntPtr hwnd) => hwnd == pivot || !isMember(hwnd, dragInfo.otherHwnds);
        }

        internal sealed partial class InsertBehindAnchor
        {
            internal InsertBehindAnchor(TabStripDecorator @this, IntPtr front) { this.@this = @this; this.front = front; }
        }

        /// <summary>The real strip of the body's edge, when there is one.</summary>
        internal sealed partial class RealStripFallback
        {
            internal RealStripFallback(FSharpFunc<Edge, FSharpOption<IntPtr>> realStrip, FSharpOption<Edge> bodyEdge) { this.realStrip = realStrip; this.bodyEdge = bodyEdge; }
            public override FSharpOption<IntPtr> Invoke(Unit unitVar0) => OptionModule.Bind(realStrip, bodyEdge);
        }

        internal sealed partial class OwnWindowDragSession
        {
            internal OwnWindowDragSession(TabStripDecorator @this, FSharpFunc<IntPtr, bool> registered, TabDragInfo dragInfo, IntPtr originalFront, FSharpRef<Rect> homeBounds,
                FSharpList<Tab> originalOrder, FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> placements, FSharpRef<bool> returned, FSharpRef<bool> leftSource,
                FSharpFunc<Unit, Unit> restoreSourceWindows, FSharpList<TabState> originalState, FSharpRef<FSharpOption<IWindow>> anchor,
                FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit, FSharpFunc<Unit, Unit> refreshHit, FSharpFunc<Unit, Unit> leaving)
            {
                this.@this = @this; this.registered = registered; this.dragInfo = dragInfo; this.originalFront = originalFront; this.homeBounds = homeBounds;
                this.originalOrder = originalOrder; this.placements = placements; this.returned = returned; this.leftSource = leftSource;
                this.restoreSourceWindows = restoreSourceWindows; this.originalState = originalState; this.anchor = anchor;
                this.lastCoveredHit = lastCoveredHit; this.refreshHit = refreshHit; this.leaving = leaving;
            }
        }
    }
}
