/*
 * Function objects that carry a TabStripDecorator, plus any values they need, into callbacks for
 * the end of a tab drag and for finding where a drag point lands. To end an edge drag,
 * TabEdges.endDrag gets the strip's allowed edges and two callbacks. One stops drag scrolling,
 * clears isReceiving and runs dragEndBody. The other runs cleanupEdgeDrag.
 * FindCoveredWindowClosure resolves the strip window under a point and shares a timed
 * covered/uncovered result with later calls through a ref cell. The rest are predicates and
 * actions over decorators, groups, timestamps, mouse events and windows joining the group.
 */
using System;
using System.Collections.Generic;
using Qualerel;
using Microsoft.FSharp.Core;

namespace EventBindings
{
  internal static partial class DragHandlerClosures
  {
    /// <summary>
    /// Runs cleanupEdgeDrag on the decorator; returning null yields the F# unit value.
    /// </summary>
    [Serializable]
    internal sealed class CleanupEdgeDragClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar)
      {
        this.@this.cleanupEdgeDrag();
        return null;
      }
    }

    [Serializable]
    internal sealed class EndEdgeDragClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar0)
      {
        // The stop-scroll callback goes in as endDrag's second argument and the cleanup callback
        // as its third; TabEdges.endDrag decides which runs and when.
        FSharpFunc<Unit, Unit> onReturn = new DragHandlerClosures.StopDragScrollClosure { @this = this.@this };
        TabEdges.endDrag(this.@this.ts.allowedEdges, onReturn, new DragHandlerClosures.CleanupEdgeDragOnEndClosure { @this = this.@this });
        return null;
      }
    }

    [Serializable]
    internal sealed class StopDragScrollClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar0)
      {
        // Scrolling stops and isReceiving is cleared first, so dragEndBody runs with both already
        // settled.
        this.@this.ts.stopDragScroll();
        this.@this.ts.isReceiving = false;
        this.@this.dragEndBody();
        return null;
      }
    }

    /// <summary>
    /// Same action as CleanupEdgeDragClosure, as a separate type used for endDrag's third argument.
    /// </summary>
    [Serializable]
    internal sealed class CleanupEdgeDragOnEndClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar)
      {
        this.@this.cleanupEdgeDrag();
        return null;
      }
    }

    [Serializable]
    internal sealed class FindCoveredWindowClosure : FSharpFunc<Unit, FSharpOption<IntPtr>>
    {
      public TabStripDecorator @this;
      /// <summary>
      /// Tells whether a window handle is registered; used both for the direct hit and for the edge
      /// fallback target.
      /// </summary>
      public FSharpFunc<IntPtr, bool> registered;
      /// <summary>
      /// Read through the ref at call time, so the latest home bounds are used.
      /// </summary>
      public FSharpRef<Rect> homeBounds;
      public FSharpRef<FSharpOption<IWindow>> anchor;
      /// <summary>
      /// Cache shared across calls: window, whether its home was uncovered, and the tick count when
      /// that was found.
      /// </summary>
      public FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit;
      public Pt pt;
      /// <summary>
      /// The window under the point; current is the strip window the drag is on, if any.
      /// </summary>
      public IntPtr visible;
      public FSharpOption<IntPtr> current;

      internal FindCoveredWindowClosure(TabStripDecorator @this, FSharpFunc<IntPtr, bool> registered, FSharpRef<Rect> homeBounds, FSharpRef<FSharpOption<IWindow>> anchor,
        FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit, Pt pt, IntPtr visible, FSharpOption<IntPtr> current)
      {
        this.@this = @this; this.registered = registered; this.homeBounds = homeBounds; this.anchor = anchor;
        this.lastCoveredHit = lastCoveredHit; this.pt = pt; this.visible = visible; this.current = current;
      }

      /// <summary>
      /// The group's strip the point is on: a strip window of the group under it; else, on the
      /// group's window (or the current strip's band around it) where no other window covers its
      /// home, the strip of the edge the point is nearest. Whether the home is covered under a
      /// window is kept for a quarter second (or until refreshHit).
      /// </summary>
      public override FSharpOption<IntPtr> Invoke(Unit unitVar0)
      {
        var edgeOfHwnd = new DragHandlerClosures.EdgeOfHwndFn(this.@this.ts);
        // A registered strip window under the point wins outright, before any cover check.
        if (edgeOfHwnd.Invoke(visible) != null && registered.Invoke(visible)) return FSharpOption<IntPtr>.Some(visible);
        // With no current strip, the current edge is None.
        FSharpOption<TabEdges.Edge> currentEdge = OptionModule.Bind(edgeOfHwnd, current);
        long now = Environment.TickCount;
        FSharpOption<Tuple<IntPtr, bool, long>> hit = lastCoveredHit.contents;
        bool uncovered;
        // Reused only for the same window within 250 ms. Example: cached at tick 1000, a call at
        // 1200 reuses it (200 < 250), one at 1250 recomputes.
        if (hit != null && hit.Value.Item1 == visible && now - hit.Value.Item3 < 250) uncovered = hit.Value.Item2;
        else
        {
          // Uncovered if the decorator owns the hover window, or an anchor exists and
          // UncoveredPredicate holds for it; a None anchor counts as covered.
          uncovered = this.@this.ownsHoverWindow(visible) || OptionModule.Exists(new DragHandlerClosures.UncoveredPredicate(visible), anchor.contents);
          // Overwrites any entry, even one for another window, with a fresh timestamp.
          lastCoveredHit.contents = FSharpOption<Tuple<IntPtr, bool, long>>.Some(Tuple.Create(visible, uncovered, now));
        }
        // None when covered, or when the group has no top window or StripContainsWindow rejects it
        // for this point and current edge.
        if (!uncovered || !OptionModule.Exists(new DragHandlerClosures.StripContainsWindow { @this = this.@this, Point = pt, currentEdge = currentEdge }, this.@this.group.tryTopWindow)) return null;
        Rect home = homeBounds.contents;
        // Ratio of the DPI at the point to Dpi.BaseDpi, passed with the home rectangle into the
        // edge lookup.
        double scale = DpiHelper.GetDpiForPoint(pt.x, pt.y) / Dpi.BaseDpi;
        FSharpOption<TabEdges.Edge> bodyEdge = new DragHandlerClosures.EdgeAtPointFn(pt, currentEdge, home.pos.x, home.pos.y, home.size.w, home.size.h, scale).Invoke(this.@this.ts.allowedEdges);
        // Invoke(null) passes unit; the edge found, if any, is resolved to a registered strip
        // through EdgeRegisteredTarget.
        return new DragHandlerClosures.RealStripFallback(new DragHandlerClosures.EdgeRegisteredTarget { @this = this.@this, registered = registered }, bodyEdge).Invoke(null);
      }
    }

    [Serializable]
    internal sealed class FirstHwndMatchPredicate : FSharpFunc<TabStripDecorator, bool>
    {
      public TabStripDecorator @this;
      /// <summary>
      /// The window searched for in other decorators' groups.
      /// </summary>
      public IntPtr firstHwnd;

      /// <summary>Another group's decorator whose group holds the window.</summary>
      public override bool Invoke(TabStripDecorator other) => !ReferenceEquals(other, this.@this) && other.group.windows.Contains(firstHwnd);
    }

    [Serializable]
    internal sealed class StaleEntryPredicate : FSharpFunc<KeyValuePair<IntPtr, DateTime>, bool>
    {
      public TabStripDecorator @this;
      /// <summary>
      /// One instant shared by every entry tested, so all ages are measured alike.
      /// </summary>
      public DateTime now;

      /// <summary>An entry older than the time a restore takes to settle.</summary>
      public override bool Invoke(KeyValuePair<IntPtr, DateTime> entry) => now - entry.Value > TabStripDecorator.restoreSettles;
    }

    [Serializable]
    internal sealed class ExcludeGroupFilter : FSharpFunc<TabGroupInfo, bool>
    {
      public TabStripDecorator @this;
      public FSharpFunc<TabGroupInfo, bool> exclude;

      /// <summary>Groups other than this one that exclude leaves in.</summary>
      public override bool Invoke(TabGroupInfo info) => info.groupHwnd != this.@this.group.hwnd && !exclude.Invoke(info);
    }

    [Serializable]
    internal sealed class MouseCaptureHandler : FSharpFunc<Tuple<IntPtr, MouseButton, TabPart, MouseAction, Pt>, Unit>
    {
      public TabStripDecorator @this;
      /// <summary>
      /// Shared across events; holds the window whose tab body got a left press.
      /// </summary>
      public FSharpRef<FSharpOption<IntPtr>> capturedHwnd;

      /// <summary>A left press on a tab's body holds it; a move while held drags the tab; any other event lets go.</summary>
      public override Unit Invoke(Tuple<IntPtr, MouseButton, TabPart, MouseAction, Pt> e)
      {
        // The move that fires here is then cleared by the assignment below, so one press yields at
        // most one drag request.
        if (e.Item4 == MouseAction.Move && capturedHwnd.contents != null && capturedHwnd.contents.Value == e.Item1)
          this.@this.ts.dragRequested.Trigger(Tuple.Create(Tab.NewTab(e.Item1), e.Item5));
        // Only a left Down on TabBackground sets the capture; every other event, moves included,
        // resets it to None.
        capturedHwnd.contents = e.Item4 == MouseAction.Down && e.Item2 == MouseButton.Left && e.Item3.Equals(TabPart.TabBackground) ? FSharpOption<IntPtr>.Some(e.Item1) : null;
        return null;
      }
    }

    [Serializable]
    internal sealed class HwndActionClosure : FSharpFunc<IntPtr, Unit>
    {
      public TabStripDecorator @this;
      /// <summary>
      /// The window whose tab the new one is placed after.
      /// </summary>
      public IntPtr hwnd;

      /// <summary>The window joins the group, its tab right after hwnd's.</summary>
      public override Unit Invoke(IntPtr window)
      {
        this.@this.group.addWindow(window, false, null, null, FSharpOption<IntPtr>.Some(hwnd), null);
        return null;
      }
    }

    [Serializable]
    internal sealed class HwndBoundsSelector : FSharpFunc<IntPtr, LinkGroupLayout.Bounds>
    {
      public TabStripDecorator @this;

      internal HwndBoundsSelector(TabStripDecorator @this) { this.@this = @this; }

      /// <summary>
      /// Looks the handle up through the OS window lookup and converts its rectangle to layout
      /// bounds.
      /// </summary>
      public override LinkGroupLayout.Bounds Invoke(IntPtr hwnd) => TabStripHelpers.ToBounds(this.@this.os.windowFromHwnd.Invoke(hwnd).bounds.Rectangle);
    }

    [Serializable]
    internal sealed class TabHwndActionClosure : FSharpFunc<Tab, Unit>
    {
      public TabStripDecorator @this;
      public IntPtr hwnd;

      /// <summary>
      /// Unwraps the tab's window and hands it to a new HwndActionClosure with the same decorator
      /// and anchor window.
      /// </summary>
      public override Unit Invoke(Tab tab) => new HwndActionClosure { @this = this.@this, hwnd = hwnd }.Invoke(tab.item);
    }
  }
}
