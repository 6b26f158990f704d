/*
 * Builds the F# closure objects used while tabs are dragged away from and back onto their own tab
 * strip's windows. At drag start, PlacementCapture and TabStateCapture take a snapshot of each
 * window's placement and of each tab's edge, alignment, pin flag and alignment edge. Later,
 * RestorePlacements, RestoreTabState and RestoreDragState write those snapshots back for the tabs
 * a predicate selects. Mutable drag state lives in FSharpRef cells, so the session and any closure
 * built on the same cells, such as PrepareSourceDrop or ClearHitAction, see each other's writes.
 * Every OwnWindowDragSession call except complete runs through invokeSync.
 */
namespace EventBindings
{
    using Qualerel;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static partial class DragHandlerClosures
    {
        /// <summary>
        /// Takes a snapshot of one tab's window as (hwnd, process id, thread id, placement,
        /// bounds). The ids let RestorePlacements skip a handle that no longer belongs to the same
        /// window.
        /// </summary>
        internal sealed class PlacementCapture : FSharpFunc<Tab, Tuple<IntPtr, int, int, OSWindowPlacement, Rect>>
        {
            public TabStripDecorator @this;

            internal PlacementCapture(TabStripDecorator @this)
            {
                this.@this = @this;
            }

            public override Tuple<IntPtr, int, int, OSWindowPlacement, Rect> Invoke(Tab tab)
            {
                IntPtr hwnd = tab.item;
                // The window is looked up live, so the tuple holds its state at the moment of the
                // call and not at any later time.
                Window window = this.@this.os.windowFromHwnd.Invoke(hwnd);
                return new Tuple<IntPtr, int, int, OSWindowPlacement, Rect>(hwnd, window.pid.value, window.tid, window.placement, window.bounds);
            }
        }

        /// <summary>
        /// Sets the shared returned cell before it runs dragInfo.onReturn. The flag is therefore
        /// already true while onReturn runs, and it stays true even if onReturn fails.
        /// </summary>
        internal sealed class MarkReturnedAndRun : FSharpFunc<Unit, Unit>
        {
            public TabDragInfo dragInfo;
            public FSharpRef<bool> returned;

            internal MarkReturnedAndRun(TabDragInfo dragInfo, FSharpRef<bool> returned)
            {
                this.dragInfo = dragInfo;
                this.returned = returned;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                returned.contents = true;
                return dragInfo.onReturn.Invoke(null);
            }
        }

        /// <summary>
        /// Moves each captured window back to its saved normal-position rectangle through
        /// PlaceWorkspaceWindowNoActivate, but only when the checks below still hold.
        /// </summary>
        internal sealed class RestorePlacements : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> placements;

            public override Unit Invoke(Unit unitVar0)
            {
                // Walks the F# list by hand. The TailOrNull of an empty list is null, so an empty
                // placements list does nothing, and a list of n entries runs the body n times.
                FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> remaining = placements;
                FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> tail = remaining.TailOrNull;
                while (tail != null)
                {
                    Tuple<IntPtr, int, int, OSWindowPlacement, Rect> entry = remaining.HeadOrDefault;
                    int tid = entry.Item3;
                    OSWindowPlacement placement = entry.Item4;
                    int pid = entry.Item2;
                    IntPtr hwnd = entry.Item1;
                    Window window = this.@this.os.windowFromHwnd.Invoke(hwnd);
                    Set2<IntPtr> windows = this.@this.group.windows;
                    // A window is moved only if all of these hold: it is still in the group, it is
                    // still a window, its pid and tid match the snapshot (so a reused handle is
                    // skipped), it is now neither minimized nor maximized, and its saved showCmd
                    // was 3. In any other case the window is left alone.
                    if (windows.set.Contains(hwnd) && window.isWindow && window.pid.value == pid && window.tid == tid && !window.isMinimized && !window.isMaximized && placement.showCmd == 3)
                    {
                        KeyboardNative.PlaceWorkspaceWindowNoActivate(hwnd, placement.normalPosition.RECT, true);
                    }
                    remaining = tail;
                    tail = remaining.TailOrNull;
                }
                return null;
            }
        }

        /// <summary>
        /// Takes a snapshot of a tab's edge, its explicit alignment (None when it has none), its
        /// pin flag and the program's alignment edge for its window. The tuple order is the one
        /// RestoreTabState reads back.
        /// </summary>
        internal sealed class TabStateCapture : FSharpFunc<Tab, Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>>
        {
            public TabStripDecorator @this;

            internal TabStateCapture(TabStripDecorator @this)
            {
                this.@this = @this;
            }

            public override Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>> Invoke(Tab tab)
            {
                TabEdges.Edge edge = this.@this.ts.edgeOf(tab);
                FSharpOption<TabAlign> align = this.@this.ts.explicitTabAlignThreadSafe(tab);
                bool pinned = this.@this.ts.isPinned(tab);
                // IProgram is fetched from GlobalServices on each call and is not cached in the
                // closure.
                IProgram program = GlobalServices.Services.get<IProgram>();
                return new Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>(tab, edge, align, pinned, program.getWindowAlignmentEdge(tab.item));
            }
        }

        internal sealed class RestoreTabState : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public FSharpList<Tab> originalOrder;
            public FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> originalState;
            /// <summary>
            /// Chooses which saved tabs are restored. The same predicate is also passed to
            /// ownWindowRestoreOrder, so reordering is limited to the same selection.
            /// </summary>
            public FSharpFunc<Tab, bool> predicate;

            public override Unit Invoke(Unit unitVar0)
            {
                FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> remaining = originalState;
                FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> tail = remaining.TailOrNull;
                while (tail != null)
                {
                    Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>> tuple = remaining.HeadOrDefault;
                    Tab tab = tuple.Item1;
                    bool pinned = tuple.Item4;
                    IntPtr hwnd = tuple.Item1.item;
                    TabEdges.Edge savedEdge = tuple.Item2;
                    FSharpOption<TabEdges.Edge> savedAlignmentEdge = tuple.Item5;
                    FSharpOption<TabAlign> savedAlign = tuple.Item3;
                    // A tab is skipped if the predicate rejects it or if it has left the strip
                    // since the snapshot, so no edge, pin or alignment is set on it.
                    if (predicate.Invoke(tab))
                    {
                        Set2<Tab> tabs = this.@this.ts.tabs;
                        if (tabs.set.Contains(tab))
                        {
                            // alignChanged is decided before the edge is restored, so a tab that
                            // changed edge has its alignment reapplied even when its option is
                            // unchanged. Example: saved (edge A, Some a), now (edge B, Some a);
                            // the edges differ, so alignChanged is true, the edge goes back to A
                            // and a is set again.
                            bool alignChanged;
                            TabEdges.Edge edge = this.@this.ts.edgeOf(tab);
                            if (!edge.Equals(savedEdge, LanguagePrimitives.GenericEqualityComparer))
                            {
                                alignChanged = true;
                            }
                            else
                            {
                                FSharpOption<TabAlign> currentAlign = this.@this.ts.explicitTabAlignThreadSafe(tab);
                                alignChanged = !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<TabAlign>>(currentAlign, savedAlign);
                            }
                            TabEdges.Edge edge2 = this.@this.ts.edgeOf(tab);
                            if (!edge2.Equals(savedEdge, LanguagePrimitives.GenericEqualityComparer))
                            {
                                this.@this.ts.setTabEdge(tab, savedEdge);
                            }
                            // Pinning is touched only when it differs from the snapshot. The
                            // program is then told the restored pin flag in the same step, which
                            // keeps the strip and the program in agreement.
                            if (this.@this.ts.isPinned(tab) != pinned)
                            {
                                if (pinned)
                                {
                                    this.@this.ts.pinTab(tab);
                                }
                                else
                                {
                                    this.@this.ts.unpinTab(tab);
                                }
                                GlobalServices.Services.get<IProgram>().setWindowPinned(hwnd, pinned);
                            }
                            // A saved None clears the explicit alignment instead of setting one.
                            // In both cases the program gets the saved option, and the saved
                            // alignment edge is reapplied only when it was Some.
                            if (alignChanged)
                            {
                                if (savedAlign == null)
                                {
                                    this.@this.ts.clearTabAlign(tab);
                                }
                                else
                                {
                                    TabAlign value = savedAlign.Value;
                                    this.@this.ts.setTabAlign(tab, value);
                                }
                                GlobalServices.Services.get<IProgram>().setWindowAlignment(hwnd, savedAlign);
                                OptionModule.Iterate<TabEdges.Edge>(new AlignmentEdgeSetter(hwnd), savedAlignmentEdge);
                            }
                        }
                    }
                    remaining = tail;
                    tail = remaining.TailOrNull;
                }
                // Order is restored after edges, pins and alignments. setVisualOrder is called
                // only when ownWindowRestoreOrder gives a list that differs from the current one,
                // so an unchanged order causes no call.
                FSharpList<Tab> currentOrder = this.@this.ts.visualOrder.item;
                FSharpList<Tab> restoredOrder = TabEdges.ownWindowRestoreOrder<Tab>(originalOrder, predicate, currentOrder);
                if (!currentOrder.Equals(restoredOrder, LanguagePrimitives.GenericEqualityComparer))
                {
                    this.@this.ts.setVisualOrder(restoredOrder);
                }
                return null;
            }
        }

        /// <summary>
        /// Used with OptionModule.Iterate, so the program's alignment edge for Window is set only
        /// when a saved edge exists.
        /// </summary>
        internal sealed class AlignmentEdgeSetter : FSharpFunc<TabEdges.Edge, Unit>
        {
            public IntPtr Window;

            internal AlignmentEdgeSetter(IntPtr window)
            {
                this.Window = window;
            }

            public override Unit Invoke(TabEdges.Edge edge)
            {
                GlobalServices.Services.get<IProgram>().setWindowAlignmentEdge(Window, edge);
                return null;
            }
        }

        /// <summary>
        /// Hands the saved order and state to invalidate, together with an IsDraggableTab predicate
        /// built from this drag's info and block.
        /// </summary>
        internal sealed class RestoreDragState : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public TabDragInfo dragInfo;
            public FSharpList<Tab> originalOrder;
            public FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> originalState;
            public FSharpList<Tab> block;

            internal RestoreDragState(TabStripDecorator @this, TabDragInfo dragInfo, FSharpList<Tab> originalOrder, FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> originalState, FSharpList<Tab> block)
            {
                this.@this = @this;
                this.dragInfo = dragInfo;
                this.originalOrder = originalOrder;
                this.originalState = originalState;
                this.block = block;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                DragHandlerClosures.invalidate(this.@this, originalOrder, originalState, new IsDraggableTab(dragInfo, block));
                return null;
            }
        }

        /// <summary>
        /// A tab is selected only if its window is one of the dragged hwnds and the tab is not in
        /// block. Example: hwnds [h1; h2] and block holding the h2 tab give true for h1, false for
        /// h2 and false for any h3.
        /// </summary>
        internal sealed class IsDraggableTab : FSharpFunc<Tab, bool>
        {
            public TabDragInfo dragInfo;
            public FSharpList<Tab> block;

            internal IsDraggableTab(TabDragInfo dragInfo, FSharpList<Tab> block)
            {
                this.dragInfo = dragInfo;
                this.block = block;
            }

            public override bool Invoke(Tab tab)
            {
                IntPtr hwnd = tab.item;
                FSharpList<IntPtr> draggedHwnds = dragInfo.hwnds;
                if (DragHandlerClosures.isMember<IntPtr>(hwnd, draggedHwnds))
                {
                    return !DragHandlerClosures.contains<Tab>(tab, block);
                }
                return false;
            }
        }

        /// <summary>
        /// Empties the shared lastCoveredHit cell by setting it back to None.
        /// </summary>
        internal sealed class ClearHitAction : FSharpFunc<Unit, Unit>
        {
            public FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit;

            internal ClearHitAction(FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit)
            {
                this.lastCoveredHit = lastCoveredHit;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                lastCoveredHit.contents = null;
                return null;
            }
        }

        /// <summary>
        /// Runs when the drag leaves its source. It records where the group's top window sits and
        /// keeps a lazily created anchor window placed relative to it.
        /// </summary>
        internal sealed class PrepareSourceDrop : FSharpFunc<Unit, Unit>
        {
            public TabStripDecorator @this;
            public TabDragInfo dragInfo;
            public FSharpRef<Rect> homeBounds;
            public FSharpRef<bool> leftSource;
            public FSharpRef<FSharpOption<IWindow>> anchor;
            public FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit;

            internal PrepareSourceDrop(TabStripDecorator @this, TabDragInfo dragInfo, FSharpRef<Rect> homeBounds, FSharpRef<bool> leftSource, FSharpRef<FSharpOption<IWindow>> anchor, FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit)
            {
                this.@this = @this;
                this.dragInfo = dragInfo;
                this.homeBounds = homeBounds;
                this.leftSource = leftSource;
                this.anchor = anchor;
                this.lastCoveredHit = lastCoveredHit;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // leftSource is set on every call, even when the checks below fail and nothing
                // else changes.
                leftSource.contents = true;
                Tab tab = dragInfo.tab;
                IntPtr pivot = tab.item;
                OtherWindowsPredicate others = new OtherWindowsPredicate(dragInfo, pivot);
                Set2<IntPtr> windows = this.@this.group.windows;
                // Copies the group's window set to an F# list and requires every window to satisfy
                // OtherWindowsPredicate for the dragged tab's window. An empty group passes ForAll
                // trivially.
                bool allMatch = ListModule.ForAll<IntPtr>(others, new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(windows.set.ToList())).item);
                FSharpOption<IntPtr> top = this.@this.group.tryTopWindow;
                // Both a top window and a passing check are needed. When they hold, homeBounds
                // takes the top window's current bounds.
                if (top != null && allMatch)
                {
                    IntPtr front = top.Value;
                    homeBounds.contents = this.@this.os.windowFromHwnd.Invoke(front).bounds;
                    // The anchor is created only while its cell is None, so later calls reuse the
                    // same window. DefaultWindowProc handles its messages.
                    if (anchor.contents == null)
                    {
                        anchor.contents = FSharpOption<IWindow>.Some(this.@this.os.createWindow(DefaultWindowProc.Instance, int.MinValue, 134217856));
                    }
                    // Iterate runs only for Some, which holds here, and it places the anchor
                    // relative to front. The cached covered hit is cleared afterward.
                    OptionModule.Iterate<IWindow>(new InsertBehindAnchor(this.@this, front), anchor.contents);
                    lastCoveredHit.contents = null;
                }
                return null;
            }
        }

        internal sealed partial class OtherWindowsPredicate : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Carries the drag info and the dragged tab's window handle for the test applied to
            /// each group window.
            /// </summary>
            public TabDragInfo dragInfo;
            public IntPtr pivot;

            internal OtherWindowsPredicate(TabDragInfo dragInfo, IntPtr pivot)
            {
                this.dragInfo = dragInfo;
                this.pivot = pivot;
            }
        }

        /// <summary>
        /// A stateless window procedure shared through Instance, which hands every message to its
        /// def().
        /// </summary>
        internal sealed class DefaultWindowProc : FSharpFunc<Win32Message, int>
        {
            internal static readonly DefaultWindowProc Instance = new DefaultWindowProc();

            internal DefaultWindowProc()
            {
            }

            public override int Invoke(Win32Message msg)
            {
                return msg.def();
            }
        }

        internal sealed partial class InsertBehindAnchor : FSharpFunc<IWindow, Unit>
        {
            /// <summary>
            /// front is the handle passed to insertAfter on the given window, whose Window object
            /// is looked up by its hwnd through os.windowFromHwnd.
            /// </summary>
            public TabStripDecorator @this;
            public IntPtr front;

            public override Unit Invoke(IWindow window)
            {
                this.@this.os.windowFromHwnd.Invoke(window.hwnd).insertAfter(front);
                return null;
            }
        }

        /// <summary>
        /// Tests a window's handle with ownWindowHomeUncovered, passing TopEdgeAbove as the lookup
        /// function, IntPtr.Zero as the third argument and the stored visible handle.
        /// </summary>
        internal sealed class UncoveredPredicate : FSharpFunc<IWindow, bool>
        {
            public IntPtr visible;

            internal UncoveredPredicate(IntPtr visible)
            {
                this.visible = visible;
            }

            public override bool Invoke(IWindow window)
            {
                return TabEdges.ownWindowHomeUncovered<IntPtr>(TopEdgeAbove.Instance, window.hwnd, IntPtr.Zero, visible);
            }
        }

        /// <summary>
        /// A stateless adapter, shared through Instance, that exposes TopEdgeGuardPlacement.above
        /// as an FSharpFunc.
        /// </summary>
        internal sealed class TopEdgeAbove : FSharpFunc<IntPtr, IntPtr>
        {
            internal static readonly TopEdgeAbove Instance = new TopEdgeAbove();

            internal TopEdgeAbove()
            {
            }

            public override IntPtr Invoke(IntPtr hwnd)
            {
                return TopEdgeGuardPlacement.above(hwnd);
            }
        }

        internal sealed partial class OwnWindowDragSession : IDisposable, IOwnWindowDragSession
        {
            public TabStripDecorator @this;
            /// <summary>
            /// The predicate over window handles that the target lookups receive.
            /// </summary>
            public FSharpFunc<IntPtr, bool> registered;
            public TabDragInfo dragInfo;
            public IntPtr originalFront;
            /// <summary>
            /// homeBounds, returned, leftSource, anchor and lastCoveredHit are shared cells, so
            /// writes by closures built on the same cells show up in this session.
            /// </summary>
            public FSharpRef<Rect> homeBounds;
            public FSharpList<Tab> originalOrder;
            /// <summary>
            /// Placement snapshots are passed to complete, while the tab order and tab state
            /// snapshots are passed to cancel.
            /// </summary>
            public FSharpList<Tuple<IntPtr, int, int, OSWindowPlacement, Rect>> placements;
            public FSharpRef<bool> returned;
            public FSharpRef<bool> leftSource;
            public FSharpFunc<Unit, Unit> restoreSourceWindows;
            public FSharpList<Tuple<Tab, TabEdges.Edge, FSharpOption<TabAlign>, bool, FSharpOption<TabEdges.Edge>>> originalState;
            public FSharpRef<FSharpOption<IWindow>> anchor;
            public FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit;
            public FSharpFunc<Unit, Unit> refreshHit;
            public FSharpFunc<Unit, Unit> leaving;

            /// <summary>
            /// Builds a new FindCoveredWindowClosure on each call, carrying the point, the visible
            /// handle, the current target and the shared cells. The result comes back through
            /// invokeSync.
            /// </summary>
            FSharpOption<IntPtr> IOwnWindowDragSession.targetAt(Pt pt, IntPtr visible, FSharpOption<IntPtr> current)
            {
                return this.@this.invokeSync<FSharpOption<IntPtr>>(new FindCoveredWindowClosure(this.@this, registered, homeBounds, anchor, lastCoveredHit, pt, visible, current));
            }

            void IOwnWindowDragSession.leaving()
            {
                this.@this.invokeSync<Unit>(leaving);
            }

            void IOwnWindowDragSession.refreshHit()
            {
                this.@this.invokeSync<Unit>(refreshHit);
            }

            /// <summary>
            /// complete is the only member that does not go through invokeSync. It passes the
            /// placements and the returned and leftSource cells, with null as the last argument.
            /// </summary>
            void IOwnWindowDragSession.complete()
            {
                DragHandlerClosures.complete(this.@this, placements, returned, leftSource, null);
            }

            void IOwnWindowDragSession.prepareReturn()
            {
                this.@this.invokeSync<Unit>(restoreSourceWindows);
            }

            /// <summary>
            /// Builds a CancelDragAction from the drag-start snapshots, the original front window
            /// and the returned cell, and runs it through invokeSync.
            /// </summary>
            void IOwnWindowDragSession.cancel()
            {
                this.@this.invokeSync<Unit>(new CancelDragAction(this.@this, dragInfo, originalFront, originalOrder, returned, originalState));
            }

            /// <summary>
            /// The anchor cell goes to DisposeAnchorAction through invokeSync, in the same way as
            /// the other calls.
            /// </summary>
            void IDisposable.Dispose()
            {
                this.@this.invokeSync<Unit>(new DisposeAnchorAction(this.@this, anchor));
            }
        }

        /// <summary>
        /// Binds targetOnEdge to a strip and a registered predicate, so the lookup can be applied
        /// to one edge at a time.
        /// </summary>
        internal sealed class EdgeRegisteredTarget : FSharpFunc<TabEdges.Edge, FSharpOption<IntPtr>>
        {
            public TabStripDecorator @this;
            public FSharpFunc<IntPtr, bool> registered;

            public override FSharpOption<IntPtr> Invoke(TabEdges.Edge edge)
            {
                return DragHandlerClosures.targetOnEdge(this.@this, registered, edge);
            }
        }

        /// <summary>
        /// True when targetOnEdge returns Some for the edge. It runs the same test as
        /// IsRegisteredEdge.
        /// </summary>
        internal sealed class HasRegisteredEdge : FSharpFunc<TabEdges.Edge, bool>
        {
            public TabStripDecorator @this;
            public FSharpFunc<IntPtr, bool> registered;

            public override bool Invoke(TabEdges.Edge edge)
            {
                return DragHandlerClosures.targetOnEdge(this.@this, registered, edge) != null;
            }
        }

        /// <summary>
        /// Adapts strip.edgeOfHwnd to an FSharpFunc over window handles.
        /// </summary>
        internal sealed class EdgeOfHwndFn : FSharpFunc<IntPtr, FSharpOption<TabEdges.Edge>>
        {
            public TabStrip strip;

            internal EdgeOfHwndFn(TabStrip strip)
            {
                this.strip = strip;
            }

            public override FSharpOption<TabEdges.Edge> Invoke(IntPtr hwnd)
            {
                return strip.edgeOfHwnd(hwnd);
            }
        }

        /// <summary>
        /// The arguments reach ownWindowEdgeAt in the order scale, allowed edges, left, top, right,
        /// bottom, x, y, current edge. The rectangle is stored as its four sides, not as a location
        /// and a size.
        /// </summary>
        internal sealed class EdgeAtPointFn : FSharpFunc<TabEdges.Allowed, FSharpOption<TabEdges.Edge>>
        {
            public Pt Point;
            public FSharpOption<TabEdges.Edge> currentEdge;
            public int RectLeft;
            public int RectTop;
            public int RectRight;
            public int RectBottom;
            public double scale;

            internal EdgeAtPointFn(Pt point, FSharpOption<TabEdges.Edge> currentEdge, int left, int top, int right, int bottom, double scale)
            {
                this.Point = point;
                this.currentEdge = currentEdge;
                this.RectLeft = left;
                this.RectTop = top;
                this.RectRight = right;
                this.RectBottom = bottom;
                this.scale = scale;
            }

            public override FSharpOption<TabEdges.Edge> Invoke(TabEdges.Allowed edges)
            {
                return TabEdges.ownWindowEdgeAt(scale, edges, RectLeft, RectTop, RectRight, RectBottom, Point.x, Point.y, currentEdge);
            }
        }

        /// <summary>
        /// True when targetOnEdge returns Some for the edge. It runs the same test as
        /// HasRegisteredEdge.
        /// </summary>
        internal sealed class IsRegisteredEdge : FSharpFunc<TabEdges.Edge, bool>
        {
            public TabStripDecorator @this;
            public FSharpFunc<IntPtr, bool> registered;

            public override bool Invoke(TabEdges.Edge edge)
            {
                return DragHandlerClosures.targetOnEdge(this.@this, registered, edge) != null;
            }
        }

        /// <summary>
        /// Tests the point against the given window's live bounds. The horizontal flag is true only
        /// when currentEdge is Some and that edge runs horizontally, so None counts as not
        /// horizontal.
        /// </summary>
        internal sealed class StripContainsWindow : FSharpFunc<IntPtr, bool>
        {
            public TabStripDecorator @this;
            public Pt Point;
            public FSharpOption<TabEdges.Edge> currentEdge;

            public override bool Invoke(IntPtr hwnd)
            {
                Rect bounds = this.@this.os.windowFromHwnd.Invoke(hwnd).bounds;
                // The 20 is passed through Dpi.px at the scale for this window's rect. The bounds
                // go in as a location and a size, unlike the side coordinates that EdgeAtPointFn
                // uses.
                return TabEdges.ownWindowStripContains(false, OptionModule.Exists<TabEdges.Edge>(RunsHorizontallyFn.Instance, currentEdge), Dpi.px(Dpi.scaleForRect(bounds), 20), bounds.location.x, bounds.location.y, bounds.size.width, bounds.size.height, Point.x, Point.y);
            }
        }

        /// <summary>
        /// A stateless adapter, shared through Instance, so OptionModule.Exists can apply
        /// runsHorizontally to an optional edge.
        /// </summary>
        internal sealed class RunsHorizontallyFn : FSharpFunc<TabEdges.Edge, bool>
        {
            internal static readonly RunsHorizontallyFn Instance = new RunsHorizontallyFn();

            internal RunsHorizontallyFn()
            {
            }

            public override bool Invoke(TabEdges.Edge edge)
            {
                return TabEdges.runsHorizontally(edge);
            }
        }

        /// <summary>
        /// Makes the same ownWindowEdgeAt call as EdgeAtPointFn, but the point is held as two
        /// separate ints.
        /// </summary>
        internal sealed class EdgeAtPixelFn : FSharpFunc<TabEdges.Allowed, FSharpOption<TabEdges.Edge>>
        {
            public FSharpOption<TabEdges.Edge> currentEdge;
            public int RectLeft;
            public int RectTop;
            public int RectRight;
            public int RectBottom;
            public double scale;
            public int PointX;
            public int PointY;

            internal EdgeAtPixelFn(FSharpOption<TabEdges.Edge> currentEdge, int left, int top, int right, int bottom, double scale, int pointX, int pointY)
            {
                this.currentEdge = currentEdge;
                this.RectLeft = left;
                this.RectTop = top;
                this.RectRight = right;
                this.RectBottom = bottom;
                this.scale = scale;
                this.PointX = pointX;
                this.PointY = pointY;
            }

            public override FSharpOption<TabEdges.Edge> Invoke(TabEdges.Allowed edges)
            {
                return TabEdges.ownWindowEdgeAt(scale, edges, RectLeft, RectTop, RectRight, RectBottom, PointX, PointY, currentEdge);
            }
        }

        internal sealed partial class RealStripFallback : FSharpFunc<Unit, FSharpOption<IntPtr>>
        {
            /// <summary>
            /// Holds a per-edge target lookup and an optional edge for this fallback.
            /// </summary>
            public FSharpFunc<TabEdges.Edge, FSharpOption<IntPtr>> realStrip;
            public FSharpOption<TabEdges.Edge> bodyEdge;
        }
    }
}
