/*
 * Pure layout arithmetic for tab strips placed along a window frame's edge. It positions a strip
 * rectangle against a frame, monitor rectangles and corner rectangles, decides whether the strip
 * sits inside the frame, sizes rows and icons, and scrolls a list of rows. Rectangles travel as
 * (x, y, width, height) tuples. place is the placement entry point: it builds candidate strips
 * with inset and the strip helpers, then asks fitsOutside, showsInsideHome or ShowsOnMonitor which
 * side to use. For scrolling, a Rows value from rowsOf or rowsWithMargins feeds contentLength,
 * viewport and clampScroll, and every step helper goes through rowsOn.
 */
namespace Qualerel {
public static partial class TabEdgeLayout {
    /// <summary>
    /// Yields None when FlaggedItemFilter keeps no pair; otherwise the smallest first element among
    /// the kept pairs, by the list's default ordering.
    /// </summary>
    public static Microsoft.FSharp.Core.FSharpOption<a> ordinaryFrameSource<a>(Microsoft.FSharp.Collections.FSharpList<System.Tuple<a, bool>> members) {
        // The filter runs before the map, so the boolean in each pair can still be tested; sorting
        // then taking the head yields the minimum.
        return Microsoft.FSharp.Collections.ListModule.TryHead<a>(Microsoft.FSharp.Collections.ListModule.Sort<a>(
          Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<a, bool>, a>(FirstOfPair<a>.Instance,
            Microsoft.FSharp.Collections.ListModule.Filter<System.Tuple<a, bool>>(FlaggedItemFilter<a>.Instance, members))));
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Microsoft.FSharp.Core.FSharpOption<System.Tuple<a, b>> frameSample<a, b>(Microsoft.FSharp.Core.FSharpOption<System.Tuple<a, b>> previous, Microsoft.FSharp.Core.FSharpOption<a> source, Microsoft.FSharp.Core.FSharpFunc<a, Microsoft.FSharp.Core.FSharpOption<b>> read) {
        // A None source short-circuits to None without calling read; otherwise ChainedLookup,
        // given previous and read, produces the result.
        return Microsoft.FSharp.Core.OptionModule.Bind<a, System.Tuple<a, b>>(new ChainedLookup<a, b>(previous, read), source);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 4, 4 })]
    public static System.Tuple<int, int, int, int> ordinaryFrame(int left, int top, int right, int bottom, int x, int y, int w, int h) {
        int right_1;
        int bottom_1;
        // Left inset: ClampToLayoutRange(left), capped at w - 1 (0 when w < 1). The right inset
        // below is capped by what remains, w - right_1 - 1.
        var clamp_4_ = w - 1;
        var clamp_0_ = 0 < clamp_4_ ? clamp_4_ : 0;
        var clamp_3_ = ClampToLayoutRange(left);
        right_1 = clamp_0_ < clamp_3_ ? clamp_0_ : clamp_3_;
        // Example with w = 100, and ClampToLayoutRange passing 10 and 95 through: left inset =
        // min(99, 10) = 10, right inset = min(89, 95) = 89, width = max(100 - 10 - 89, 1) = 1.
        clamp_4_ = w - right_1 - 1;
        clamp_3_ = 0 < clamp_4_ ? clamp_4_ : 0;
        clamp_0_ = ClampToLayoutRange(right);
        bottom_1 = clamp_3_ < clamp_0_ ? clamp_3_ : clamp_0_;
        clamp_4_ = h - 1;
        clamp_0_ = 0 < clamp_4_ ? clamp_4_ : 0;
        clamp_3_ = ClampToLayoutRange(top);
        top = clamp_0_ < clamp_3_ ? clamp_0_ : clamp_3_;
        clamp_4_ = h - top - 1;
        clamp_3_ = 0 < clamp_4_ ? clamp_4_ : 0;
        clamp_0_ = ClampToLayoutRange(bottom);
        bottom = clamp_3_ < clamp_0_ ? clamp_3_ : clamp_0_;
        // Both sizes are floored at 1, so even a frame of w = 0 or h = 0 yields a 1×1 rectangle.
        clamp_4_ = w - right_1 - bottom_1;
        return new System.Tuple<int, int, int, int>(
          x + right_1,
          y + top,
          1 < clamp_4_ ? clamp_4_ : 1,
          1 < h - top - bottom ? h - top - bottom : 1);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Microsoft.FSharp.Collections.FSharpList<a> placementMonitors<a>(bool topOnly,
      Microsoft.FSharp.Core.FSharpOption<a> home,
      Microsoft.FSharp.Collections.FSharpList<a> monitors) {
        // topOnly uses every monitor; otherwise the home option becomes a list of zero or one
        // items.
        if (topOnly) {
            return monitors;
        } else {
            return Microsoft.FSharp.Core.OptionModule.ToList<a>(home);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 4, 4 })]
    internal static int acrossOn(TabEdges.Edge edge,
      int mx, int my, int mw, int mh,
      int sx, int sy, int sw, int sh) {
        // Intersects rectangle m with rectangle s. startX and startY take the larger origin, and
        // stopX and stopY the smaller far edge.
        int startX, stopX;
        var clamp_1_ = sx + sw;
        var clamp_0_ = mx + mw;
        stopX = clamp_0_ < clamp_1_ ? clamp_0_ : clamp_1_;
        startX = mx < sx ? sx : mx;
        clamp_1_ = sy + sh;
        clamp_0_ = my + mh;
        int stopY = clamp_0_ < clamp_1_ ? clamp_0_ : clamp_1_;
        int startY = my < sy ? sy : my;
        // Returns the overlap across the edge: for a horizontal edge the vertical overlap, else
        // the horizontal one. It is 0 unless the other axis also overlaps positively. Example: m =
        // (0,0,100,50), s = (90,40,20,20) gives x overlap 10 and y overlap 10, so 10.
        if (TabEdges.runsHorizontally(edge)) {
            if (stopX - startX > 0) {
                return 0 < stopY - startY ? stopY - startY : 0;
            } else {
                return 0;
            }
        } else {
            if (stopY - startY > 0) {
                return 0 < stopX - startX ? stopX - startX : 0;
            } else {
                return 0;
            }
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 4 })]
    internal static bool fitsOutside(TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int sx, int sy, int sw, int sh) {
        // A strip with no width or height never fits, whatever the monitors.
        if (sw <= 0) {
            return false;
        } else if (sh <= 0) {
            return false;
        } else {
            // True as soon as any monitor passes EdgeCoverageTest; an empty monitor list gives
            // false.
            return Microsoft.FSharp.Collections.ListModule.Exists<System.Tuple<int, int, int, int>>(new EdgeCoverageTest(edge, sx, sy, sw, sh), monitors);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 4, 4, 4 })]
    internal static bool showsInsideForStrip(TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int inside_0, int inside_1, int inside_2, int inside_3,
      int outside_0, int outside_1, int outside_2, int outside_3,
      int visibleOutside_0, int visibleOutside_1, int visibleOutside_2, int visibleOutside_3) {
        // When the visible outside strip fits, the outside wins outright; only then are monitors
        // checked for one where InsideBeatsOutside holds.
        if (fitsOutside(edge, monitors, visibleOutside_0, visibleOutside_1, visibleOutside_2, visibleOutside_3)) {
            return false;
        } else {
            return Microsoft.FSharp.Collections.ListModule.Exists<System.Tuple<int, int, int, int>>(
              new InsideBeatsOutside(edge, inside_0, inside_1, inside_2, inside_3, outside_0, outside_1, outside_2, outside_3),
              monitors);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 4, 4 })]
    public static bool showsInside(TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int inside_0, int inside_1, int inside_2, int inside_3,
      int outside_0, int outside_1, int outside_2, int outside_3) {
        // The full outside rectangle serves as both the outside candidate and the visible part
        // tested by fitsOutside.
        return showsInsideForStrip(edge, monitors,
          inside_0, inside_1, inside_2, inside_3,
          outside_0, outside_1, outside_2, outside_3,
          outside_0, outside_1, outside_2, outside_3);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 4 })]
    public static bool showsInsideHome(TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int outside_0, int outside_1, int outside_2, int outside_3) {
        // An F# list whose TailOrNull is null is empty, so with no monitors the strip stays
        // outside.
        if (monitors.TailOrNull == null) {
            return false;
        } else {
            return !fitsOutside(edge, monitors, outside_0, outside_1, outside_2, outside_3);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 4, 4 })]
    public static bool goesInside(TabEdges.Direction direction,
      TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int inside_0, int inside_1, int inside_2, int inside_3,
      int outside_0, int outside_1, int outside_2, int outside_3) {
        // Any direction whose Tag is not 0 goes inside unconditionally; Tag 0 defers to the
        // monitor test.
        if (direction.Tag != 0) {
            return true;
        } else {
            return showsInside(edge, monitors,
              inside_0, inside_1, inside_2, inside_3,
              outside_0, outside_1, outside_2, outside_3);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 2, 4 })]
    public static System.Tuple<int, int, int, int> inset(TabEdges.Edge edge, int first, int last, int x, int y, int w, int h) {
        System.Tuple<int, int> clampfun_params;
        int clampfun_params1;
        int clampfun_params0;
        // Horizontal edges clip along x with w, other edges along y with h. Note the argument
        // order last, first; ClipSpanToBounds returns an offset (Item1) added to the origin and a
        // length (Item2) replacing the size.
        if (TabEdges.runsHorizontally(edge)) {
            clampfun_params = ClipSpanToBounds(last, first, w);
            clampfun_params1 = clampfun_params.Item2;
            clampfun_params0 = clampfun_params.Item1;
            return new System.Tuple<int, int, int, int>(x + clampfun_params0, y, clampfun_params1, h);
        } else {
            clampfun_params = ClipSpanToBounds(last, first, h);
            clampfun_params1 = clampfun_params.Item2;
            clampfun_params0 = clampfun_params.Item1;
            return new System.Tuple<int, int, int, int>(x, y + clampfun_params0, w, clampfun_params1);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 4, 1 })]
    public static System.Tuple<int, int, int, int> belowCorners(int x, int y, int w, int h,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> corners) {
        // mid is the rectangle's vertical centre (integer division); exclusiveTop and
        // exclusiveBottom start at its top and bottom and shrink toward it.
        int mid = y + (h / 2);
        int exclusiveTop = y;
        int exclusiveBottom = y + h;
        Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> list = corners;
        Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> list2 = list.TailOrNull;
        System.Tuple<int, int, int, int> tuple;
        int top;
        // list2 is the tail of list, so the loop body runs once per element and stops at the empty
        // list; no corners returns the rectangle unchanged.
        while (list2 != null) {
            tuple = list.HeadOrDefault;
            top = tuple.Item2;
            var left_ = tuple.Item1;
            var bottom_ = tuple.Item3;
            var right_ = tuple.Item4;
            // Corner tuples are read as (left_, top, width in bottom_, height in right_). Only
            // corners with positive size that overlap the rectangle on both axes count.
            var matchValue = !(bottom_ <= 0) && !(right_ <= 0) && !(left_ >= (x + w)) && !(x >= (left_ + bottom_)) && !(top >= (y + h)) && !(y >= (top + right_));
            if (matchValue) {
                // A corner centred above mid pushes the top down to its bottom edge; any other
                // overlapping corner pulls the bottom up to its top. Example: rect (0,0,100,200)
                // with corners (0,0,20,30) and (0,180,20,20) gives (0,30,100,150).
                if (top + (right_/2) < mid) {
                    var index = exclusiveTop;
                    var b = top + right_;
                    exclusiveTop = index < b ? b : index;
                } else {
                    var index = exclusiveBottom;
                    exclusiveBottom = index < top ? index : top;
                }
            }
            list = list2;
            list2 = list.TailOrNull;
        }
        // Height is floored at 0 when corners from above and below cross each other.
        var clamp_2_ = exclusiveBottom - exclusiveTop;
        return new System.Tuple<int, int, int, int>(
          x,
          exclusiveTop,
          w,
          0 < clamp_2_ ? clamp_2_ : 0);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 4 })]
    public static int sideGap(TabEdges.Edge edge,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      int fx, int fy, int fw, int fh) {
        // Left probes the column just left of the frame (fx - 1); every other edge probes the
        // column just right of it (fx + fw).
        var matchValue = edge.Equals(TabEdges.Edge.Left, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        int alignedLocation;
        if (matchValue) {
            alignedLocation = fx - 1;
        } else {
            alignedLocation = fx + fw;
        }
        Microsoft.FSharp.Core.FSharpTypeFunc generic = new RivSpecializer(fy, fh);
        // Keeps monitors that ColumnHitTest accepts for the probe column and the frame's vertical
        // span; none means no gap, 0.
        Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> alignment = Microsoft.FSharp.Collections.ListModule.Filter<System.Tuple<int, int, int, int>>(
          new ColumnHitTest(fy, fh, alignedLocation), monitors);
        if (alignment.TailOrNull == null) {
            return 0;
        } else {
            System.Tuple<int, int, int, int> tuple;
            int index;
            Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int, int, int>, int> clampfun = (Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int, int, int>, int>)((Microsoft.FSharp.Core.FSharpTypeFunc)generic.Specialize<int>()).Specialize<int>();
            if (alignment.TailOrNull == null) {
                throw new System.ArgumentException(Microsoft.FSharp.Core.LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "list");
            } else {
                Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> list = alignment;
                Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> tmpX = list.TailOrNull;
                System.Tuple<int, int, int, int> head = list.HeadOrDefault;
                System.Tuple<int, int, int, int> tmpY = head;
                // Picks the monitor with the largest OverlapLength against fy and fh. The strict >
                // keeps the earliest monitor on ties.
                int tmpIndex = OverlapLength<int, int>(fy, fh, head);
                Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> list2 = tmpX;
                Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> list3 = list2.TailOrNull;
                System.Tuple<int, int, int, int> tuple2;
                int num;
                while (list3 != null) {
                    tuple2 = list2.HeadOrDefault;
                    num = OverlapLength<int, int>(fy, fh, tuple2);
                    if (num > tmpIndex) {
                        tmpY = tuple2;
                        tmpIndex = num;
                    }
                    list2 = list3;
                    list3 = list2.TailOrNull;
                }
                tuple = tmpY;
                index = tuple.Item1;
                var width = tuple.Item3;
                // Gap from frame to the chosen monitor's near edge. Example, right side: monitor x
                // 0, width 1920; frame fx 1000, fw 800 gives 1920 - 1800 = 120.
                if (matchValue) {
                    return fx - index;
                } else {
                    return (index + width) - fx - fw;
                }
            }
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Microsoft.FSharp.Core.FSharpOption<int> acrossWidth(int maxWidth, int iconWidth, int gap) {
        // Width is the gap capped at maxWidth. It is rejected when below min(maxWidth, iconWidth).
        // Example maxWidth 40, iconWidth 24: gap 30 gives Some 30, gap 20 gives None; with
        // maxWidth 10 any gap ≥ 10 gives Some 10.
        var clamp_1_ = maxWidth < gap ? maxWidth : gap;
        var result = clamp_1_;
        return result < (maxWidth < iconWidth ? maxWidth : iconWidth) ? null : Microsoft.FSharp.Core.FSharpOption<int>.Some(result);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static int iconOnlyWidth(int padding, int iconSize) {
        // Padding on both sides plus the icon plus one pixel; iconOnlyRow uses the same formula
        // with px(18) as padding.
        return padding * 2 + iconSize + 1;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static int rowIconSize(Microsoft.FSharp.Core.FSharpFunc<int, int> px, int length) {
        // Icon size is length - px(8) but at least px(16), capped at px(24), then at length - 2,
        // and finally floored at 1.
        var clamp_5_ = px.Invoke(16);
        var clamp_3_ = length - px.Invoke(8);
        var clamp_2_ = clamp_5_ < clamp_3_ ? clamp_3_ : clamp_5_;
        var clamp_5_1 = clamp_2_;
        var clamp_3_1 = px.Invoke(24);
        var clamp_2_1 = clamp_5_1 < clamp_3_1 ? clamp_5_1 : clamp_3_1;
        var rowIcon = clamp_2_1;
        // Example with px as identity: length 30 gives max(16,22) = 22, min(22,24) = 22,
        // min(22,28) = 22. Length 10 gives 16, then min(16,8) = 8. Length 2 gives 0, floored to 1.
        var clamp_5_2 = length - 2;
        var clamp_3_2 = rowIcon < clamp_5_2 ? rowIcon : clamp_5_2;
        var clamp_2_2 = clamp_3_2;
        return 1 < clamp_2_2 ? clamp_2_2 : 1;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 4, 1, 1 })]
    public static Placement place(EdgeSpec spec, int fx, int fy, int fw, int fh,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> monitors,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<int, int, int, int>> corners) {
        // Thickness below 1 is raised to 1 so every strip has at least one pixel of depth.
        var lineLength = 1 < spec.thicknessValue ? spec.thicknessValue : 1;
        // Top is rejected with an ArgumentException before any geometry is computed; callers must
        // not pass it.
        if (spec.edgeValue.Equals(TabEdges.Edge.Top, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)) {
            throw new System.ArgumentException("the top strip is WindowDecorator's", "spec");
        }
        if (spec.edgeValue.Equals(TabEdges.Edge.Bottom, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)) {
            // Bottom strip depth is the line length, capped at the frame height (itself floored at
            // 1).
            var clamp_2 = 1 < fh ? fh : 1;
            var clamp_3 = lineLength < clamp_2 ? lineLength : clamp_2;
            var clamp_4 = clamp_3;
            // The rectangle named inside starts at fy + fh, just below the frame, and uses the
            // outside distances. The one named outside ends at the frame's bottom edge and uses
            // the inside distances.
            var inside = inset(TabEdges.Edge.Bottom, spec.outsideDistanceValue.Item1, spec.outsideDistanceValue.Item2, fx, fy + fh, fw, clamp_4);
            var outside = inset(TabEdges.Edge.Bottom, spec.insideDistanceValue.Item1, spec.insideDistanceValue.Item2, fx, (fy + fh) - clamp_4, fw, clamp_4);
            // AlwaysInside skips the monitor test; otherwise the below-frame rectangle is tested
            // as the outside candidate via showsInsideHome.
            var matchValue = spec.directionValue.Equals(TabEdges.Direction.AlwaysInside, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)
              ? true : showsInsideHome(TabEdges.Edge.Bottom, monitors, inside.Item1, inside.Item2, inside.Item3, inside.Item4);
            // When the inside flag is set, the within-frame rectangle (named outside) is returned;
            // otherwise the below-frame one.
            var clampfun_params57 = matchValue ? outside : inside;
            return new Placement(clampfun_params57, matchValue);
        }
        var outside1 = spec.edgeValue.Equals(TabEdges.Edge.Left, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        // outside1 is true only for the left edge. Across placements are delegated wholesale to
        // FindPlacement with a null final argument.
        if (spec.acrossValue) {
            return FindPlacement(spec, monitors, corners, lineLength, outside1, fx, fy, fw, fh, null);
        } else {
            // The inset strip is used only to decide inside or outside; MakePlacement receives the
            // un-inset strip rectangle.
            var clampfun_params1 = OutsideStripRect(outside1, fx, fy, fw, fh, lineLength);
            var inside1 = inset(spec.edgeValue, spec.outsideDistanceValue.Item1, spec.outsideDistanceValue.Item2,
              clampfun_params1.Item1, clampfun_params1.Item2,
              clampfun_params1.Item3, clampfun_params1.Item4);
            var matchValue1 = spec.directionValue.Equals(TabEdges.Direction.AlwaysInside, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer)
              ? true : ShowsOnMonitor(spec, monitors, corners, inside1.Item1, inside1.Item2, inside1.Item3, inside1.Item4);
            // Both strip helpers take the same frame and line length, so only the flag picks
            // between them.
            var clampfun_params2 = matchValue1
              ? InsideStripRect(outside1, fx, fy, fw, fh, lineLength)
              : OutsideStripRect(outside1, fx, fy, fw, fh, lineLength);
            var outside2 = clampfun_params2;
            return MakePlacement(spec, corners, matchValue1,
              outside2.Item1, outside2.Item2, outside2.Item3, outside2.Item4);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Rows rowsOf(Microsoft.FSharp.Core.FSharpFunc<int, int> px, int tabHeight, int tabOverlap) {
        // Row length is tabHeight - 1, floored at 1, and both icon and overlap derive from it.
        var clamp_3_ = tabHeight - 1;
        var clamp_1_ = 1 < clamp_3_ ? clamp_3_ : 1;
        var clamp_3_1 = clamp_1_;
        var icon = rowIconSize(px, clamp_3_1);
        var pitch_ = clamp_3_1;
        // Overlap is capped at length - 1. The lower bound length - int.MaxValue cannot overflow
        // because length ≥ 1. Example: tabHeight 25, tabOverlap 3 gives length 24 and overlap
        // min(23, 3) = 3.
        var clamp_4_ = clamp_3_1 - int.MaxValue;
        var clamp_3_2 = clamp_3_1 - 1 < tabOverlap ? clamp_3_1 - 1 : tabOverlap;
        var clamp_2_ = clamp_4_ < clamp_3_2 ? clamp_3_2 : clamp_4_;
        var overlap = clamp_2_;
        var clamp_0_ = px.Invoke(18);
        var clamp_0_1 = 0 < clamp_0_ ? clamp_0_ : 0;
        return new Rows(pitch_, overlap, clamp_0_1, icon);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 2 })]
    public static Rows rowsWithMargins(Microsoft.FSharp.Core.FSharpFunc<int, int> px, int tabHeight, int tabOverlap,
      int before, int after) {
        var clamp_2_ = tabHeight - 1;
        var clamp_0_ = 1 < clamp_2_ ? clamp_2_ : 1;
        var clamp_2_1 = clamp_0_;
        // Length, overlap and band come from the height with margins added, but the icon is sized
        // from the tab height alone, so margins never enlarge it.
        var rows = rowsOf(px, (tabHeight + before) + after, tabOverlap);
        return new Rows(rows.lengthValue, rows.overlapValue, rows.bandValue, rowIconSize(px, clamp_2_1));
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static Microsoft.FSharp.Collections.FSharpList<a> rowOrder<a>(Microsoft.FSharp.Collections.FSharpList<a> zorder,
      Microsoft.FSharp.Collections.FSharpList<a> tabs,
      Microsoft.FSharp.Collections.FSharpList<a> dragGroup) {
        // The base order is the zorder items TabMembershipFilter keeps, followed by the tabs
        // ZOrderExclusionPredicate keeps.
        var matchValue = (Microsoft.FSharp.Core.Operators.op_Append<a>(Microsoft.FSharp.Collections.ListModule.Filter<a>(new TabMembershipFilter<a>(tabs), zorder), Microsoft.FSharp.Collections.ListModule.Filter<a>(new ZOrderExclusionPredicate<a>(zorder), tabs)));
        var item = matchValue;
        if (dragGroup.TailOrNull == null) {
            return matchValue;
        } else {
            // With a non-empty drag group, the base order is filtered by DragGroupFilter, then the
            // tabs InDragGroupPredicate keeps are appended in tabs order.
            return Microsoft.FSharp.Core.Operators.op_Append<a>(Microsoft.FSharp.Collections.ListModule.Filter<a>(new DragGroupFilter<a>(dragGroup), item), Microsoft.FSharp.Collections.ListModule.Filter<a>(new InDragGroupPredicate<a>(dragGroup), tabs));
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static int contentLength(Rows rows, int count) {
        // Rows overlap, so n rows span (n - 1) pitches plus one full row. Example: pitch 21,
        // length 24, count 3 gives 42 + 24 = 66.
        if (count <= 0) {
            return 0;
        } else {
            return ((count - 1) * rows.pitch) + rows.lengthValue;
        }
    }

    public static int rowPadding(Microsoft.FSharp.Core.FSharpFunc<int, int> px) {
        // The same px(18) value rowsOf stores as the band, though here it is not floored at 0.
        return px.Invoke(18);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static int iconOnlyRow(Microsoft.FSharp.Core.FSharpFunc<int, int> px, Rows rows) {
        // Matches iconOnlyWidth(px(18), rows.iconValue).
        return (px.Invoke(18) * 2) + rows.iconValue + 1;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static System.Tuple<int, int> viewport(Rows rows, int count, int stripLength, int button) {
        // Scroll buttons appear only when content exceeds the strip, the button size is positive,
        // and a full row still fits between two buttons.
        var clamp_0_ = 0 < button ? button : 0;
        var clamp_0_1 = clamp_0_;
        // Example: content 66, strip 50, button 10, row length 24: 50 - 20 = 30 ≥ 24, so (10, 30).
        // With strip 40, 20 < 24, so (0, 40), a non-scrolling view.
        var clampfun_params = !(contentLength(rows, count) <= stripLength)
          && clamp_0_1 > 0 && (stripLength - (2 * clamp_0_1) >= rows.lengthValue);
        return clampfun_params ? new System.Tuple<int, int>(clamp_0_1, stripLength - (2 * clamp_0_1))
          : new System.Tuple<int, int>(0, 0 < stripLength ? stripLength : 0);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static bool scrolls(Rows rows, int count, int stripLength, int button) {
        // The viewport offset is positive only when buttons were granted.
        return viewport(rows, count, stripLength, button).Item1 > 0;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static int layoutLength(Rows rows, int count, int view) {
        var length = contentLength(rows, count);
        // The layout is never shorter than the visible view.
        return view < length ? length : view;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static int maxScroll(Rows rows, int count, int view) {
        // A negative view counts as 0; content that fits gives 0.
        var clamp_2_ = contentLength(rows, count) - (0 < view ? view : 0);
        return 0 < clamp_2_ ? clamp_2_ : 0;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static int clampScroll(Rows rows, int count, int view, int scroll) {
        // Caps at maxScroll first, then floors at 0, so the result is always within [0,
        // maxScroll].
        var clamp_2_ = maxScroll(rows, count, view);
        var clamp_0_ = clamp_2_ < scroll ? clamp_2_ : scroll;
        var clamp_0_1 = clamp_0_;
        return 0 < clamp_0_1 ? clamp_0_1 : 0;
    }

    public static int pitch(Rows rows) {
        return rows.pitch;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    internal static int rowsOn(Rows rows, int count, int view, int scroll, int n) {
        var pitch_ = rows.pitch;
        // The incoming scroll is clamped first so stepping starts from a reachable position.
        var current = clampScroll(rows, count, view, scroll);
        Rows tmpX;
        int tmpX1, tmpY, tmpX2;
        if (n == 0) {
            var u = view;
            var u1 = count;
            var u2 = rows;
            tmpX = u2;
            tmpX1 = u1;
            tmpY = u;
            tmpX2 = current;
        } else {
            var v = view;
            var v1 = count;
            var v2 = rows;
            var v3 = v2;
            var newValue = v1;
            var v4 = v;
            Rows clampfun_params;
            int clampfun_params1, clampfun_params2;
            if (n > 0) {
                var clampfun_params_ = v3;
                var clampfun_params1_ = newValue;
                var clampfun_params2_ = v4;
                clampfun_params = clampfun_params_;
                clampfun_params1 = clampfun_params1_;
                clampfun_params2 = clampfun_params2_;
                // Stepping down snaps to the row boundary at or above current, then moves n
                // pitches. Example: pitch 20, current 45, n = 1 gives (2 + 1) × 20 = 60. pitch
                // must be nonzero when n is not 0, or the integer division throws.
                tmpX2 = ((current / pitch_) + n) * pitch_;
            } else {
                var clampfun_params_1 = v3;
                var clampfun_params1_1 = newValue;
                var clampfun_params2_1 = v4;
                clampfun_params = clampfun_params_1;
                clampfun_params1 = clampfun_params1_1;
                clampfun_params2 = clampfun_params2_1;
                // Stepping up rounds current up to a boundary first, so a partly scrolled row
                // counts as the first step. Example: pitch 20, current 45, n = -1 gives (3 - 1) ×
                // 20 = 40.
                tmpX2 = (((((current + pitch_) - 1) / pitch_)) + n) * pitch_;
            }
            tmpX = clampfun_params;
            tmpX1 = clampfun_params1;
            tmpY = clampfun_params2;
        }
        return clampScroll(tmpX, tmpX1, tmpY, tmpX2);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static int wheelScroll(Rows rows, int count, int view, int scroll, int delta) {
        // Whole multiples of 120 become rows, truncated toward zero, and the sign is flipped:
        // delta 240 moves up two rows, and delta 60 moves nothing.
        var rows_ = delta / 120;
        return rowsOn(rows, count, view, scroll, -rows_);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static int pageRows(Rows rows, int view) {
        var clamp_2_ = view - rows.overlapValue;
        var clamp_0_ = 0 < clamp_2_ ? clamp_2_ : 0;
        var clamp_0_1 = clamp_0_;
        // Division binds before the subtraction, so one row is kept back. Example: view 200,
        // overlap 3, pitch 21 gives 197 / 21 - 1 = 8. At least one row is always paged.
        var rows_ = clamp_0_1 / rows.pitch - 1;
        return 1 < rows_ ? rows_ : 1;
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static int pageScroll(Rows rows, int count, int view, int scroll, bool down) {
        // The page size is the same either way; only its sign follows down.
        var rows_ = pageRows(rows, view);
        var clamp_0_ = down;
        Rows clampfun_params;
        int clampfun_params1, clampfun_params2, clampfun_params3, clampfun_params4;
        if (clamp_0_) {
            var u = scroll;
            var u1 = view;
            var u2 = count;
            var u3 = rows;
            clampfun_params = u3;
            clampfun_params1 = u2;
            clampfun_params2 = u1;
            clampfun_params3 = u;
            clampfun_params4 = rows_;
        } else {
            var u = scroll;
            var u1 = view;
            var u2 = count;
            var u3 = rows;
            clampfun_params = u3;
            clampfun_params1 = u2;
            clampfun_params2 = u1;
            clampfun_params3 = u;
            clampfun_params4 = -rows_;
        }
        return rowsOn(clampfun_params, clampfun_params1, clampfun_params2, clampfun_params3, clampfun_params4);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static int rowScroll(Rows rows, int count, int view, int scroll, bool down) {
        var clamp_0_ = down;
        Rows clampfun_params;
        int clampfun_params1, clampfun_params2, clampfun_params3;
        if (clamp_0_) {
            var u = scroll;
            var u1 = view;
            var u2 = count;
            var u3 = rows;
            clampfun_params = u3;
            clampfun_params1 = u2;
            clampfun_params2 = u1;
            clampfun_params3 = u;
        } else {
            var u = scroll;
            var u1 = view;
            var u2 = count;
            var u3 = rows;
            clampfun_params = u3;
            clampfun_params1 = u2;
            clampfun_params2 = u1;
            clampfun_params3 = u;
        }
        // A single-row step; the two branches pass identical arguments.
        return rowsOn(clampfun_params, clampfun_params1, clampfun_params2, clampfun_params3, clamp_0_ ? 1 : -1);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
    public static System.Tuple<int, int> accumulateWheel(Rows rows, int count, int view, int scroll, int remainder, int delta) {
        // The sum carries leftover wheel units between calls. Example: remainder 80, delta 60
        // gives 140, one row up, leaving 20.
        var remainder_ = remainder + delta;
        Rows tmpX;
        int tmpX1, tmpX2, tmpX3;
        var w = remainder_;
        var w1 = scroll;
        var w2 = view;
        var w3 = count;
        var w4 = rows;
        tmpX = w4;
        tmpX1 = w3;
        tmpX2 = w2;
        tmpX3 = w1;
        // C# % keeps the dividend's sign, so -140 gives one row down (n = 1) and a remainder of
        // -20.
        return new System.Tuple<int, int>(wheelScroll(tmpX, tmpX1, tmpX2, tmpX3, w), remainder_ % 120);
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    public static System.Tuple<int, int> hiddenRows(Rows rows, int count, int view, int scroll) {
        if (count <= 0) {
            return new System.Tuple<int, int>(0, 0);
        } else {
            Rows tmpX;
            int tmpX1, tmpX2;
            // An empty list gives (0, 0) without building offsets. Otherwise the offsets from
            // RowOffsetSequence are counted twice against the clamped scroll.
            var tmpCountList = Microsoft.FSharp.Collections.SeqModule.ToList<int>(new RowOffsetSequence(rows, count));
            var b = clampScroll(rows, count, view, scroll);
            var b1 = count;
            var b2 = view;
            var b3 = tmpCountList;
            var b4 = b;
            var b5 = b1;
            var b6 = b2;
            var u = b3;
            var u1 = b4;
            var u2 = b5;
            var u3 = b6;
            var u4 = rows;
            tmpX = u4;
            tmpX1 = u2;
            tmpX2 = u3;
            // Item1 counts offsets BeforeScrollPredicate keeps, and Item2 those HiddenRowFilter
            // keeps, given rows, view and scroll.
            return new System.Tuple<int, int>(Microsoft.FSharp.Collections.ListModule.Filter<int>(new BeforeScrollPredicate(u1), u).Length, Microsoft.FSharp.Collections.ListModule.Filter<int>(new HiddenRowFilter(tmpX, tmpX2, u1), tmpCountList).Length);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static int scrollToShow(Rows rows, int count, int view, int scroll, int start) {
        var current = clampScroll(rows, count, view, scroll);
        // A row starting above the view scrolls so it starts at the top, subject to clamping.
        if (start < current) {
            var w = current;
            var w1 = count;
            var w2 = view;
            var w3 = rows;
            var w4 = w3;
            var clampfun_params = w1;
            var clampfun_params1 = w2;
            var clampfun_params2 = start;
            return clampScroll(w4, clampfun_params, clampfun_params1, clampfun_params2);
        } else {
            var w = current;
            var w1 = count;
            var w2 = view;
            var w3 = rows;
            var w4 = w3;
            var clampfun_params_ = w1;
            var clampfun_params1_ = w2;
            var clampfun_params = w4;
            // A row ending below the view scrolls by whole pitches, rounded up until its end fits.
            // Example: pitch 20, length 24, view 60, current 0, start 80 gives (104 - 60 + 19) /
            // 20 × 20 = 60. Otherwise current stays.
            return (start + rows.lengthValue) > (current + view) ? clampScroll(clampfun_params,
              clampfun_params_,
              clampfun_params1_,
              ((((start + rows.lengthValue) - view) + rows.pitch) - 1) / rows.pitch * rows.pitch)
              : clampScroll(clampfun_params, clampfun_params_, clampfun_params1_, current);
        }
    }

    [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    public static Microsoft.FSharp.Core.FSharpOption<id> rowAt<id>(Rows rows,
      Microsoft.FSharp.Collections.FSharpList<System.Tuple<id, int>> starts,
      double leading, double trailing, int at) {
        // Starts are sorted by ItemIndexSelector, and the array handed to HitTestRowBand shares
        // that order, so per-row indices line up.
        var tmpList = Microsoft.FSharp.Collections.ListModule.SortBy<System.Tuple<id, int>, int>(ItemIndexSelector<id>.Instance,
          starts);
        // Returns the first Some from HitTestRowBand in sorted order; an empty starts list, or no
        // hit, gives None.
        return Microsoft.FSharp.Collections.ArrayModule.TryPick<Microsoft.FSharp.Core.FSharpOption<id>, id>(FirstHitPicker<id>.Instance,
          Microsoft.FSharp.Collections.ArrayModule.MapIndexed<System.Tuple<id, int>, Microsoft.FSharp.Core.FSharpOption<id>>(
            new HitTestRowBand<id>(rows, leading, trailing, at,
              Microsoft.FSharp.Collections.ListModule.ToArray<System.Tuple<id, int>>(tmpList)),
            Microsoft.FSharp.Collections.ListModule.ToArray<System.Tuple<id, int>>(tmpList)));
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static Reserve noReserve {
        // Each read returns whatever EventBindings.ReserveRegistry.SharedReserve holds at that
        // moment.
        get { return EventBindings.ReserveRegistry.SharedReserve; }
    }
}
}
