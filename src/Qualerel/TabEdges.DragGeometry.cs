/*
 * Provides the geometry and bookkeeping for tab edges and tab dragging. It builds default per-edge
 * layouts, converts edges to and from their saved form, and restores an edge through the
 * allowed-edge fallback. It also computes drag-preview drop points and the arrangement of window
 * and tab inside a preview, and tracks hover timing during a drag. The remaining helpers sum strip
 * lengths, find shifts within dragged groups, test list membership and order several record types.
 * All of these are static functions that take their inputs as arguments and keep no shared state.
 * The only state is the hover record, which each UpdateDragHover call returns to its caller for
 * use in the next call.
 */
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq.RuntimeHelpers;

namespace Qualerel
{
public static partial class TabEdges
{
  /// <summary>
  /// Both branches give the same align (AlignStart), direction (Outside), initial margin (10,10)
  /// and preferred size (150,150). Only the label differs: edges for which runsHorizontally holds
  /// get no side text, and the others get Vertical.
  /// </summary>
  public static TabEdges.EdgeLayout newEdgeLayout(TabEdges.Edge edge) {
    TabEdges.Align align = TabEdges.Align.AlignStart;
    TabEdges.Direction direction = TabEdges.Direction.Outside;
    Tuple<int, int> tuple1 = new Tuple<int, int>(10, 10);
    Tuple<int, int> tuple2 = new Tuple<int, int>(150, 150);
    Tuple<int, int> initialMargin;
    TabEdges.Direction direction1;
    TabEdges.Align align1;
    Tuple<int, int> preferredDims;
    FSharpOption<TabEdges.SideText> some;
    if (TabEdges.runsHorizontally(edge)) {
      Tuple<int, int> tuple3 = tuple2;
      Tuple<int, int> tuple4 = tuple1;
      TabEdges.Direction direction3 = direction;
      TabEdges.Align align3 = align;
      align1 = align3;
      direction1 = direction3;
      initialMargin = tuple4;
      preferredDims = tuple3;
      // A null FSharpOption is how F# represents None, so horizontal edges carry no label.
      some = (FSharpOption<TabEdges.SideText>) null;
    }
    else {
      Tuple<int, int> tuple3 = tuple2;
      Tuple<int, int> tuple4 = tuple1;
      TabEdges.Direction direction3 = direction;
      TabEdges.Align align3 = align;
      align1 = align3;
      direction1 = direction3;
      initialMargin = tuple4;
      preferredDims = tuple3;
      some = FSharpOption<TabEdges.SideText>.Some(TabEdges.SideText.Vertical);
    }
    return new TabEdges.EdgeLayout(align1, direction1, initialMargin, preferredDims, some);
  }

  /// <summary>
  /// Maps union tags 0–3 to top, left, right and bottom. Any other tag falls back to EdgeTop, so an
  /// unexpected tag is saved as top rather than failing.
  /// </summary>
  public static SavedTabState.SavedEdge savedOfEdge(TabEdges.Edge edge) {
    switch (edge.Tag) {
      case 0:
        return SavedTabState.SavedEdge.EdgeTop;
      case 1:
        return SavedTabState.SavedEdge.EdgeLeft;
      case 2:
        return SavedTabState.SavedEdge.EdgeRight;
      case 3:
        return SavedTabState.SavedEdge.EdgeBottom;
      default:
        return SavedTabState.SavedEdge.EdgeTop;
    }
  }

  /// <summary>
  /// Mirrors savedOfEdge tag for tag, so the four edges survive a save and restore unchanged. An
  /// unknown saved tag comes back as Top.
  /// </summary>
  public static TabEdges.Edge edgeOfSaved(SavedTabState.SavedEdge saved) {
    switch (saved.Tag) {
      case 0:
        return TabEdges.Edge.Top;
      case 1:
        return TabEdges.Edge.Left;
      case 2:
        return TabEdges.Edge.Right;
      case 3:
        return TabEdges.Edge.Bottom;
      default:
        return TabEdges.Edge.Top;
    }
  }

  [CompilationArgumentCounts(new int[] {1, 1})]
  public static TabEdges.Edge restoredEdge(TabEdges.Allowed allowed, SavedTabState.SavedTab t) {
    // The stored edge is first converted and then passed through fallback with the allowed set. A
    // saved edge is therefore never used directly without that check.
    return TabEdges.fallback(allowed, TabEdges.edgeOfSaved(t.edge));
  }

  /// <summary>
  /// dragPreviewDropPoint writes the factor 0.5 inline instead of reading this property. Changing
  /// the preview scale means changing both places.
  /// </summary>
  public static double dragPreviewScale
  {
    [DebuggerNonUserCode]
    get
    {
      return 0.5;
    }
  }

  [CompilationArgumentCounts(new int[] {2, 2, 1, 2})]
  public static Tuple<int, int> dragPreviewDropPoint(
    int px,
    int py,
    int ix,
    int iy,
    FSharpOption<Tuple<int, int>> windowOffset,
    int wx,
    int wy)
  {
    // With a window offset, the pointer offset inside the image and the window offset are each
    // halved and truncated toward zero separately. Example: px=400, ix=100, offset x=30 gives 400
    // − 50 + 15 = 365.
    if (windowOffset != null)
    {
      Tuple<int, int> tuple = windowOffset.Value;
      return new Tuple<int, int>(px - (int) ((double) ix * 0.5) + (int) ((double) tuple.Item1 * 0.5), py - (int) ((double) iy * 0.5) + (int) ((double) tuple.Item2 * 0.5));
    }
    // Without an offset the values are used at full size. Example: px=400, ix=100, wx=20 gives
    // 320.
    return new Tuple<int, int>(px - ix + wx, py - iy + wy);
  }

  /// <summary>
  /// Returns three points: the overall preview size, the tab's position, and the offset that moves
  /// the window clear of the tab. Along the run, the preview size is the larger of window and tab,
  /// so a tab wider than the window widens the preview.
  /// </summary>
  [CompilationArgumentCounts(new int[] {1, 1, 2, 2})]
  public static Tuple<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>> dragPreviewPlacement(
    TabEdges.Edge edge,
    TabEdges.Align align,
    int windowWidth,
    int windowHeight,
    int tabWidth,
    int tabHeight)
  {
    int x;
    if (windowWidth >= tabWidth)
    {
      x = windowWidth;
    }
    else
    {
      x = tabWidth;
    }
    int num1 = x;
    int y;
    if (windowHeight >= tabHeight)
    {
      y = windowHeight;
    }
    else
    {
      y = tabHeight;
    }
    int num2 = y;
    switch (edge.Tag)
    {
      // Top (tag 0): the tab sits at y=0 and the window is pushed down by tabHeight. Example:
      // window 300×200 and tab 80×24 give a 300×224 preview with the window at (0,24).
      case 0:
        return new Tuple<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>>(new Tuple<int, int>(num1, windowHeight + tabHeight), new Tuple<int, int>(TabEdges.ComputeTabOffset(align, num1, tabWidth), 0), new Tuple<int, int>(0, tabHeight));
      // Right (tag 2): the tab sits just past the window's right side and the window stays at the
      // origin.
      case 2:
        return new Tuple<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>>(new Tuple<int, int>(windowWidth + tabWidth, num2), new Tuple<int, int>(windowWidth, TabEdges.ComputeTabOffset(align, num2, tabHeight)), new Tuple<int, int>(0, 0));
      // Bottom (tag 3): the tab sits at y=windowHeight below the window, which stays at the
      // origin.
      case 3:
        return new Tuple<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>>(new Tuple<int, int>(num1, windowHeight + tabHeight), new Tuple<int, int>(TabEdges.ComputeTabOffset(align, num1, tabWidth), windowHeight), new Tuple<int, int>(0, 0));
      // Left (tag 1) and any other tag: the tab sits at x=0 and the window is pushed right by
      // tabWidth.
      default:
        return new Tuple<Tuple<int, int>, Tuple<int, int>, Tuple<int, int>>(new Tuple<int, int>(windowWidth + tabWidth, num2), new Tuple<int, int>(0, TabEdges.ComputeTabOffset(align, num2, tabHeight)), new Tuple<int, int>(tabWidth, 0));
    }
  }

  /// <summary>
  /// Scans the F# list one node at a time; a node with a null TailOrNull is the empty list, which
  /// ends the loop. Matching uses F# structural equality, and an empty list returns false.
  /// </summary>
  internal static bool ContainsItem<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Gives the inward distance from point (px,py) to one side of the rectangle; note that y comes
  /// before x in the parameters. Right and bottom count from the last pixel (x+width−1), so x=0,
  /// width=100, px=95 gives 4. A point outside that side gives a negative value.
  /// </summary>
  internal static int DistanceToEdge(int y, int x, int width, int height, int py, int px, TabEdges.Edge edge) {
    switch (edge.Tag) {
      case 0:
        return py - y;
      case 1:
        return px - x;
      case 2:
        return x + width - 1 - px;
      case 3:
        return y + height - 1 - py;
      default:
        return py - y;
    }
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsValue<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Follows the above chain from hwnd and returns true once it reaches anchor, including when hwnd
  /// is anchor itself. It stops with false at zero, or when seen.Add reports a repeated handle,
  /// which ends cycles. The caller's seen set keeps every visited handle afterwards.
  /// </summary>
  internal static bool IsWindowAbove<T>(FSharpFunc<T, T> above, T anchor, T zero, HashSet<T> seen, T hwnd) {
    while (true)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(hwnd, anchor))
        return true;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(hwnd, zero) || !seen.Add(hwnd))
        return false;
      hwnd = above.Invoke(hwnd);
    }
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsElement<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsEntry<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsMember<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Orders lexicographically by hover point X, then Y, then hoverSince, then hoverFired, where
  /// false sorts before true. hoverTarget takes no part in the order.
  /// </summary>
  internal static int CompareDragHover<id>(TabEdges.DragHoverState<id> @this, TabEdges.DragHoverState<id> obj, Unit unitVar) {
    Tuple<int, int> p1 = @this.hoverPoint;
    Tuple<int, int> p = obj.hoverPoint;
    int item1_1 = p1.Item1;
    int item2_1 = p1.Item2;
    int item1_2 = p.Item1;
    int item2_2 = p.Item2;
    int num2 = item1_1 >= item1_2 ? (item1_2 >= item1_1 ? (item2_1 >= item2_2 ? (item2_2 >= item2_1 ? 0 : 1) : -1) : 1) : -1;
    int num3;
    if (num2 != 0)
    {
      num3 = num2;
    }
    else
    {
      long tcx1 = @this.hoverSince;
      long tcx2 = obj.hoverSince;
      int num4;
      if (tcx1 >= tcx2)
        num4 = tcx2 >= tcx1 ? 0 : 1;
      else
        num4 = -1;
      int num5 = num4;
      if (num5 != 0)
      {
        num3 = num5;
      }
      else
      {
        bool tcy1 = @this.hoverFired;
        bool tcy2 = obj.hoverFired;
        num3 = (tcy1 ? 1 : 0) < (tcy2 ? 1 : 0) ? -1 : (tcy1 ? 1 : 0) > (tcy2 ? 1 : 0) ? 1 : 0;
      }
    }
    return num3;
  }

  /// <summary>
  /// Same ordering as CompareDragHover: point, then start time, then the fired flag.
  /// </summary>
  internal static int CompareDragHoverOrder<id>(TabEdges.DragHoverState<id> @this, TabEdges.DragHoverState<id> objTemp, Unit unitVar) {
    Tuple<int, int> p = @this.hoverPoint;
    Tuple<int, int> p1 = objTemp.hoverPoint;
    int item1_1 = p.Item1;
    int item2_1 = p.Item2;
    int item1_2 = p1.Item1;
    int item2_2 = p1.Item2;
    int num2 = item1_1 >= item1_2 ? (item1_2 >= item1_1 ? (item2_1 >= item2_2 ? (item2_2 >= item2_1 ? 0 : 1) : -1) : 1) : -1;
    int num3;
    if (num2 != 0)
    {
      num3 = num2;
    }
    else
    {
      long tcx1 = @this.hoverSince;
      long tcx2 = objTemp.hoverSince;
      int num4;
      if (tcx1 >= tcx2)
        num4 = tcx2 >= tcx1 ? 0 : 1;
      else
        num4 = -1;
      int num5 = num4;
      if (num5 != 0)
      {
        num3 = num5;
      }
      else
      {
        bool tcy1 = @this.hoverFired;
        bool tcy2 = objTemp.hoverFired;
        num3 = (tcy1 ? 1 : 0) < (tcy2 ? 1 : 0) ? -1 : (tcy1 ? 1 : 0) > (tcy2 ? 1 : 0) ? 1 : 0;
      }
    }
    return num3;
  }

  /// <summary>
  /// target must be Some. Its value is read before anything else, so a None (null) target cannot be
  /// handled here.
  /// </summary>
  internal static Tuple<FSharpOption<TabEdges.DragHoverState<T>>, bool> UpdateDragHover<T>(long now, int slop, FSharpOption<T> target, int y, int x, FSharpOption<TabEdges.DragHoverState<T>> state, Unit unitVar) {
    T current = target.Value;
    if (state != null)
    {
      TabEdges.DragHoverState<T> dragHoverState = state.Value;
      T hoverTarget = dragHoverState.hoverTarget;
      int num;
      // The hover continues only on the same target and within slop on both axes, inclusive. The
      // stored point stays the first point, so drift is measured from where the hover began, not
      // from the last call.
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(hoverTarget, current) && Math.Abs(x - dragHoverState.hoverPoint.Item1) <= slop)
        num = Math.Abs(y - dragHoverState.hoverPoint.Item2) <= slop ? 1 : 0;
      else
        num = 0;
      if (num != 0)
      {
        int num1;
        // The delay fires once, when 300 units of now have passed since hoverSince. Example: a
        // hover begun at 1000 fires at 1300 with flag true, and later calls return false because
        // hoverFired is already set.
        if (!dragHoverState.hoverFired)
          num1 = now - dragHoverState.hoverSince >= 300L ? 1 : 0;
        else
          num1 = 0;
        bool flag = num1 != 0;
        return new Tuple<FSharpOption<TabEdges.DragHoverState<T>>, bool>(FSharpOption<TabEdges.DragHoverState<T>>.Some(new TabEdges.DragHoverState<T>(dragHoverState.hoverTarget, dragHoverState.hoverPoint, dragHoverState.hoverSince, dragHoverState.hoverFired || flag)), flag);
      }
    }
    // A new target, movement beyond slop, or no prior state restarts the timer at the current
    // point and time with fired cleared.
    return new Tuple<FSharpOption<TabEdges.DragHoverState<T>>, bool>(FSharpOption<TabEdges.DragHoverState<T>>.Some(new TabEdges.DragHoverState<T>(current, new Tuple<int, int>(x, y), now, false)), false);
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsCandidate<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Gives the position of the first placed entry that PlacedTabMatcher accepts for tab, or None
  /// when no entry matches.
  /// </summary>
  internal static FSharpOption<int> FindPlacedIndex<id>(FSharpList<TabEdges.Placed<id>> order, id tab) {
    return ListModule.TryFindIndex<TabEdges.Placed<id>>((FSharpFunc<TabEdges.Placed<id>, bool>) new TabEdges.PlacedTabMatcher<id>(tab), order);
  }

  /// <summary>
  /// Orders by overlapSize, then pinnedSize, then unpinnedSize. The generic comparer is reached
  /// only when both values are equal. If either value is NaN, the &gt;= test fails and the result
  /// is −1 whichever side holds the NaN.
  /// </summary>
  internal static int CompareStripLengths(TabEdges.StripLengths @this, TabEdges.StripLengths obj, Unit unitVar) {
    IComparer genericComparer = LanguagePrimitives.GenericComparer;
    double tdo1 = @this.overlapSize;
    double tdo2 = obj.overlapSize;
    int num1 = tdo1 >= tdo2 ? (!(tdo1 > tdo2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, tdo1, tdo2) : 1) : -1;
    int num2;
    if (num1 != 0)
    {
      num2 = num1;
    }
    else
    {
      IComparer comp = LanguagePrimitives.GenericComparer;
      double tdp1 = @this.pinnedSize;
      double tdp2 = obj.pinnedSize;
      int num3 = tdp1 >= tdp2 ? (!(tdp1 > tdp2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, tdp1, tdp2) : 1) : -1;
      if (num3 != 0)
      {
        num2 = num3;
      }
      else
      {
        IComparer genericComparer1 = LanguagePrimitives.GenericComparer;
        double tdq1 = @this.unpinnedSize;
        double tdq2 = obj.unpinnedSize;
        num2 = tdq1 >= tdq2 ? (!(tdq1 > tdq2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer1, tdq1, tdq2) : 1) : -1;
      }
    }
    return num2;
  }

  /// <summary>
  /// Same order as CompareStripLengths; the supplied comparer is consulted only for values that are
  /// already equal.
  /// </summary>
  internal static int CompareStripLengthsWith(IComparer comp, TabEdges.StripLengths @this, TabEdges.StripLengths objTemp, Unit unitVar) {
    double tdo1 = @this.overlapSize;
    double tdo2 = objTemp.overlapSize;
    int num1 = tdo1 >= tdo2 ? (!(tdo1 > tdo2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, tdo1, tdo2) : 1) : -1;
    int num2;
    if (num1 != 0)
    {
      num2 = num1;
    }
    else
    {
      double tdp1 = @this.pinnedSize;
      double tdp2 = objTemp.pinnedSize;
      int num3 = tdp1 >= tdp2 ? (!(tdp1 > tdp2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, tdp1, tdp2) : 1) : -1;
      if (num3 != 0)
      {
        num2 = num3;
      }
      else
      {
        double tdq1 = @this.unpinnedSize;
        double tdq2 = objTemp.unpinnedSize;
        num2 = tdq1 >= tdq2 ? (!(tdq1 > tdq2) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, tdq1, tdq2) : 1) : -1;
      }
    }
    return num2;
  }

  /// <summary>
  /// Checks stripSize, overlapSize, pinnedSize and unpinnedSize in turn. The x != x test makes NaN
  /// equal to NaN, so two NaNs match while NaN against 1.0 does not.
  /// </summary>
  internal static bool StripLengthsEqual(TabEdges.StripLengths @this, TabEdges.StripLengths obj, Unit unitVar) {
    double tdn1 = @this.stripSize;
    double tdn2 = obj.stripSize;
    if ((tdn1 != tdn2 ? (!(tdn1 != tdn1) ? 0 : (!(tdn2 != tdn2) ? 1 : 0)) : 1) != 0)
    {
      double tdo1 = @this.overlapSize;
      double tdo2 = obj.overlapSize;
      if ((tdo1 != tdo2 ? (!(tdo1 != tdo1) ? 0 : (!(tdo2 != tdo2) ? 1 : 0)) : 1) != 0)
      {
        double tdp1 = @this.pinnedSize;
        double tdp2 = obj.pinnedSize;
        if ((tdp1 != tdp2 ? (!(tdp1 != tdp1) ? 0 : (!(tdp2 != tdp2) ? 1 : 0)) : 1) != 0)
        {
          double tdq1 = @this.unpinnedSize;
          double tdq2 = obj.unpinnedSize;
          return tdq1 == tdq2 || tdq1 != tdq1 && !(tdq2 == tdq2);
        }
      }
    }
    return false;
  }

  internal static double ComputeDragShift<id>(FSharpList<id> dragGroup, id pivot, FSharpFunc<id, double> lengthOf, double overlap, id tab) {
    // Both indexes default to 0 when the id is not in the group. A missing pivot or tab is treated
    // as the first element.
    int num1 = OptionModule.DefaultValue<int>(0, ListModule.TryFindIndex<id>((FSharpFunc<id, bool>) new TabEdges.PivotEquality<id>(pivot), dragGroup));
    int num2 = OptionModule.DefaultValue<int>(0, ListModule.TryFindIndex<id>((FSharpFunc<id, bool>) new TabEdges.TabEquality<id>(tab), dragGroup));
    if (num2 == num1)
      return 0.0;
    // If the tab lies after the pivot, the shift is the sum of (length − overlap) for the items
    // from the pivot up to the tab, excluding the tab. Example: lengths [100,120,90], overlap 10,
    // pivot 0, tab 2 gives 90 + 110 = 200.
    if (num2 > num1)
    {
      double num3 = 0.0;
      int num4 = num1;
      int num5 = num2 - 1;
      if (num5 >= num4)
      {
        do
        {
          double num6 = lengthOf.Invoke(dragGroup[num4]);
          num3 = num3 + num6 - overlap;
          ++num4;
        }
        while (num4 != num5 + 1);
      }
      return num3;
    }
    // If the tab lies before the pivot, the items from the tab up to the pivot are summed,
    // excluding the pivot, and negated. With the same lengths, tab 0 and pivot 2 give −200.
    double num7 = 0.0;
    int num8 = num2;
    int num9 = num1 - 1;
    if (num9 >= num8)
    {
      do
      {
        double num6 = lengthOf.Invoke(dragGroup[num8]);
        num7 = num7 - (num6 - overlap);
        ++num8;
      }
      while (num8 != num9 + 1);
    }
    return num7;
  }

  internal static bool ContainsGroupMember<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Only swaps the argument order so the group comes first.
  /// </summary>
  internal static bool GroupContainsTab<id>(FSharpList<id> groupTabs, id t) {
    return TabEdges.ContainsGroupMember<id>(t, groupTabs);
  }

  /// <summary>
  /// Total length is the sum of the tab lengths minus one overlap per joint. Example: [100,120,90]
  /// with overlap 10 gives 310 − 20 = 290. A single tab gives its own length, and an empty list
  /// returns 0 before Length − 1 could go negative.
  /// </summary>
  internal static double TotalStripLength<id>(FSharpFunc<id, double> lengthOf, double overlap, FSharpList<id> tabs) {
    if (tabs.TailOrNull == null)
      return 0.0;
    double num;
    if (tabs.TailOrNull == null)
    {
      num = 0.0;
    }
    else
    {
      double num1 = 0.0;
      FSharpList<id> fsharpList = tabs;
      for (FSharpList<id> tailOrNull = fsharpList.TailOrNull; tailOrNull != null; tailOrNull = fsharpList.TailOrNull)
      {
        id headOrDefault = fsharpList.HeadOrDefault;
        num1 += lengthOf.Invoke(headOrDefault);
        fsharpList = tailOrNull;
      }
      num = num1;
    }
    return num - (double) (tabs.Length - 1) * overlap;
  }

  /// <summary>
  /// True when PlacedMatchPredicate built for p accepts at least one moving tab.
  /// </summary>
  internal static bool AnyMovingTab<id>(FSharpList<TabEdges.Placed<id>> movingTabs, TabEdges.Placed<id> p) {
    return ListModule.Exists<TabEdges.Placed<id>>(new TabEdges.PlacedMatchPredicate<id>(p), movingTabs);
  }

  /// <summary>
  /// Same structural-equality scan as ContainsItem.
  /// </summary>
  internal static bool ContainsCandidateItem<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null)
    {
      FSharpList<T> tailOrNull = xs1.TailOrNull;
      T headOrDefault = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, headOrDefault))
        return true;
      xs1 = tailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Orders by OutsideOffset (X, then Y), then InsideOffset (X, then Y), then Label using the
  /// generic comparer, where None sorts before Some.
  /// </summary>
  internal static int CompareEdgeLayout(TabEdges.EdgeLayout @this, TabEdges.EdgeLayout obj, Unit unitVar) {
    Tuple<int, int> p1 = @this.OutsideOffset;
    Tuple<int, int> p = obj.OutsideOffset;
    int item1_1 = p1.Item1;
    int item2_1 = p1.Item2;
    int item1_2 = p.Item1;
    int item2_2 = p.Item2;
    int num2 = item1_1 >= item1_2 ? (item1_2 >= item1_1 ? (item2_1 >= item2_2 ? (item2_2 >= item2_1 ? 0 : 1) : -1) : 1) : -1;
    int num3;
    if (num2 != 0)
    {
      num3 = num2;
    }
    else
    {
      Tuple<int, int> p2 = @this.InsideOffset;
      Tuple<int, int> p3 = obj.InsideOffset;
      int item1_3 = p2.Item1;
      int item2_3 = p2.Item2;
      int item1_4 = p3.Item1;
      int item2_4 = p3.Item2;
      int num5 = item1_3 >= item1_4 ? (item1_4 >= item1_3 ? (item2_3 >= item2_4 ? (item2_4 >= item2_3 ? 0 : 1) : -1) : 1) : -1;
      num3 = num5 == 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<TabEdges.SideText>>(LanguagePrimitives.GenericComparer, @this.Label, obj.Label) : num5;
    }
    return num3;
  }

  /// <summary>
  /// Same order as CompareEdgeLayout; comp is used only for the Label comparison.
  /// </summary>
  internal static int CompareEdgeLayoutWith(IComparer comp, TabEdges.EdgeLayout @this, TabEdges.EdgeLayout objTemp, Unit unitVar) {
    Tuple<int, int> p1 = @this.OutsideOffset;
    Tuple<int, int> p = objTemp.OutsideOffset;
    int item1_1 = p1.Item1;
    int item2_1 = p1.Item2;
    int item1_2 = p.Item1;
    int item2_2 = p.Item2;
    int num2 = item1_1 >= item1_2 ? (item1_2 >= item1_1 ? (item2_1 >= item2_2 ? (item2_2 >= item2_1 ? 0 : 1) : -1) : 1) : -1;
    int num3;
    if (num2 != 0)
    {
      num3 = num2;
    }
    else
    {
      Tuple<int, int> p2 = @this.InsideOffset;
      Tuple<int, int> p3 = objTemp.InsideOffset;
      int item1_3 = p2.Item1;
      int item2_3 = p2.Item2;
      int item1_4 = p3.Item1;
      int item2_4 = p3.Item2;
      int num5 = item1_3 >= item1_4 ? (item1_4 >= item1_3 ? (item2_3 >= item2_4 ? (item2_4 >= item2_3 ? 0 : 1) : -1) : 1) : -1;
      num3 = num5 == 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<TabEdges.SideText>>(comp, @this.Label, objTemp.Label) : num5;
    }
    return num3;
  }

  /// <summary>
  /// A null obj sorts before this one. Key and Label compare ordinally by character code without
  /// culture, so "B" sorts before "a"; after them come IndentNormal and then Column.
  /// </summary>
  internal static int CompareLoadedTop(TabEdges.LoadedTop @this, TabEdges.LoadedTop obj, Unit unitVar) {
    if (obj == null)
      return 1;
    int num1 = string.CompareOrdinal(@this.Key, obj.Key);
    if (num1 != 0)
      return num1;
    int num2 = string.CompareOrdinal(@this.Label, obj.Label);
    if (num2 != 0)
      return num2;
    int indent1 = @this.IndentNormal;
    int indent2 = obj.IndentNormal;
    int num3 = indent1 < indent2 ? -1 : (indent1 > indent2 ? 1 : 0);
    if (num3 != 0)
      return num3;
    int column1 = @this.Column;
    int column2 = obj.Column;
    return column1 < column2 ? -1 : (column1 > column2 ? 1 : 0);
  }

  internal static int CompareLoadedTopBoxed(TabEdges.LoadedTop @this, object obj, TabEdges.LoadedTop objTemp, Unit unitVar) {
    // obj is only null-checked here, and the cast throws if obj is another type. All fields are
    // then read from objTemp.
    if ((TabEdges.LoadedTop) obj == null)
      return 1;
    int num1 = string.CompareOrdinal(@this.Key, objTemp.Key);
    if (num1 != 0)
      return num1;
    int num2 = string.CompareOrdinal(@this.Label, objTemp.Label);
    if (num2 != 0)
      return num2;
    int indent1 = @this.IndentNormal;
    int indent2 = objTemp.IndentNormal;
    int num3 = indent1 < indent2 ? -1 : (indent1 > indent2 ? 1 : 0);
    if (num3 != 0)
      return num3;
    int column1 = @this.Column;
    int column2 = objTemp.Column;
    return column1 < column2 ? -1 : (column1 > column2 ? 1 : 0);
  }
}
}
