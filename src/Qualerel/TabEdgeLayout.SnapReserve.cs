/*
 * Computes tab-edge layout geometry: reserved strips around a work area, snap readiness and
 * snap-room results, popup fitting, and edge-strip placement inside or outside a frame.
 * snapReserve builds a Reserve that reserveArea subtracts from an area. externalSnapReadiness and
 * externalSnapRoom act only when the normalized mode is "all". FindPlacement chooses between an
 * outside and an inside strip from monitor bounds and corners, and MakePlacement applies the inset
 * and belowCorners. The remaining helpers give ordering, hashing and equality for EdgeSpec,
 * Placement and Rows values, plus linear membership tests over F# lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel;

public static partial class TabEdgeLayout
{
  /// <summary>
  /// When disabled the result is noReserve. Otherwise the top reserve is topHeight minus one,
  /// floored at zero (24 gives 23, 0 gives 0, None gives 0), and left, right and bottom come from
  /// GetOutsideSpacing over specs for that edge.
  /// </summary>
  public static TabEdgeLayout.Reserve snapReserve(bool enabled, FSharpOption<int> topHeight, FSharpList<TabEdgeLayout.EdgeSpec> specs)
  {
    return enabled ? new TabEdgeLayout.Reserve(topHeight == null
      ? 0
      : Operators.Max(topHeight.Value - 1, 0),
      GetOutsideSpacing(specs, TabEdges.Edge.Left),
      GetOutsideSpacing(specs, TabEdges.Edge.Right),
      GetOutsideSpacing(specs, TabEdges.Edge.Bottom)) : TabEdgeLayout.noReserve;
  }

  /// <summary>Where a window may sit once the reserved top, left, right and bottom strips are taken.</summary>
  public static Tuple<int, int, int, int> reserveArea(TabEdgeLayout.Reserve r, int ax, int ay, int aw, int ah)
  {
    int left;
    int width;
    // If the left and right reserves together reach or exceed the width, both are ignored so the
    // width never drops to zero or below; e.g. aw=100, left=60, right=40 keeps ax and 100.
    if (r.leftValue + r.rightValue >= aw)
    {
      left = ax;
      width = aw;
    }
    else
    {
      // Example: ax=0, aw=1000, left=10, right=20 gives left 10 and width 970.
      left = ax + r.leftValue;
      width = aw - r.leftValue - r.rightValue;
    }
    // The top reserve is handled the same way: it is skipped when it is at least the height, and
    // otherwise SnapGeometry.reserveTabHeight builds the rectangle from the horizontally reduced
    // values.
    Tuple<int, int, int, int> tuple = r.topValue >= ah ? new Tuple<int, int, int, int>(left, ay, width, ah) : SnapGeometry.reserveTabHeight(r.topValue, left, ay, width, ah);
    // The bottom reserve is taken from the height returned above and is dropped when it would use
    // all of it; x, y and width pass through unchanged.
    int height = r.bottomValue >= tuple.Item4 ? tuple.Item4 : tuple.Item4 - r.bottomValue;
    return new Tuple<int, int, int, int>(tuple.Item1, tuple.Item2, tuple.Item3, height);
  }

  /// <summary>
  /// Returns 0 unless the normalized mode equals "all" under ordinal comparison. In that case it
  /// returns 1 when not normal or moving, 6 when held, and 5 otherwise; moving takes priority over
  /// held.
  /// </summary>
  public static int externalSnapReadiness(string mode, bool normal, bool moving, bool held)
  {
    return !string.Equals(SnapTabMarginMode.normalize(mode), "all", StringComparison.Ordinal) ? 0 : !normal || moving ? 1 : held ? 6 : 5;
  }

  /// <summary>Same rectangle, within one pixel per edge.</summary>
  internal static bool sameSnapRoomBox(int x, int y, int w, int h, int ox, int oy, int ow, int oh)
  {
    // Widening to long keeps the differences and the x+w and y+h sums from overflowing int.
    // Example: (10,10,100,100) against (11,9,100,101) has right edges 110 and 111 and bottom edges
    // 110 and 110, so the result is true.
    return Math.Abs((long)x - ox) <= 1L && Math.Abs((long)y - oy) <= 1L && Math.Abs((long)x + w - ((long)ox + ow)) <= 1L ? Math.Abs((long)y + h - ((long)oy + oh)) <= 1L : false;
  }

  /// <summary>
  /// Returns a triple of memory option, int and rectangle option. Any mode that does not normalize
  /// to "all" gives (None, 0, None); every other case is handled by TrySnapRoom with all inputs and
  /// the gaps derived below.
  /// </summary>
  public static Tuple<FSharpOption<TabEdgeLayout.ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>> externalSnapRoom(string mode, bool normal, bool moving, bool released, int arranged, FSharpOption<TabEdgeLayout.ExternalSnapRoomMemory> remembered, int ax, int ay, int aw, int ah, int rx, int ry, int rw, int rh, int x, int y, int w, int h)
  {
    Tuple<int, int, int, int> area = new Tuple<int, int, int, int>(ax, ay, aw, ah);
    Tuple<int, int, int, int> box = new Tuple<int, int, int, int>(x, y, w, h);
    // Gaps measure each side of the r rectangle from the matching side of the area; e.g. area
    // (0,0,1000,800) and r (10,20,900,700) give left 10, top 20, right 90, bottom 80.
    int leftGap = rx - ax;
    int topGap = ry - ay;
    int rightGap = ax + aw - rx - rw;
    int bottomGap = ay + ah - ry - rh;
    // False when remembered is None; otherwise it is the result of RoomMemoryPredicate on the
    // stored memory.
    bool matchesRemembered = OptionModule.Exists<TabEdgeLayout.ExternalSnapRoomMemory>(new TabEdgeLayout.RoomMemoryPredicate(released, arranged, ax, ay, aw, ah, x, y, w, h), remembered);
    return !string.Equals(SnapTabMarginMode.normalize(mode), "all", StringComparison.Ordinal)
      ? new Tuple<FSharpOption<TabEdgeLayout.ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>((FSharpOption<TabEdgeLayout.ExternalSnapRoomMemory>) null, 0, (FSharpOption<Tuple<int, int, int, int>>) null)
      : TrySnapRoom(normal, moving, remembered, area, box, matchesRemembered, x, y, w, h, rx, ry, rw, rh, ax, ay, aw, ah, leftGap, topGap, rightGap, bottomGap, null);
  }

  /// <summary>Shrinks the requested size so the pop-in does not leave the usable rectangle, while never sliding it off the window.</summary>
  public static Tuple<int, int, int, int> fitPopup(int wx, int wy, int ww, int wh, int x, int y, int w, int h)
  {
    // The size is capped at the window size. The window extent is floored at 1, so a zero or
    // negative window still allows 1, while a requested size of 0 stays 0.
    int w1 = Operators.Min(w, Operators.Max(1, ww));
    int h1 = Operators.Min(h, Operators.Max(1, wh));
    // The position is clamped into [wx, wx+ww-w1], with the lower bound applied last. Example:
    // wx=0, ww=800, x=700, w=300 gives w1=300 and x1=min(700,500)=500.
    int x1 = Operators.Max(wx, Operators.Min(x, wx + ww - w1));
    int y1 = Operators.Max(wy, Operators.Min(y, wy + wh - h1));
    return new Tuple<int, int, int, int>(x1, y1, w1, h1);
  }

  internal static int ClampToLayoutRange(int value)
  {
    // Clamps into 0..32 inclusive; -5 gives 0 and 40 gives 32.
    return Operators.Max(Operators.Min(value, 32), 0);
  }

  internal static Tuple<int, int> ClipSpanToBounds(int last, int first, int length)
  {
    // The parameters come in the order last, first, length. first is clipped to the last valid
    // index, and last is clipped to the room left after it. Example: length=10, first=3, last=4
    // gives start 3, width 3. With first=12, last=5, first clips to 9, room is 0 and width is 1.
    int lastIndex = Operators.Max(length - 1, 0);
    int clippedFirst = Operators.Min(first, lastIndex);
    int room = Operators.Max(length - clippedFirst - 1, 0);
    int clippedLast = Operators.Min(last, room);
    int start = clippedFirst;
    int width = Operators.Max(length - clippedFirst - clippedLast, 1);
    return new Tuple<int, int>(start, width);
  }

  internal static int OverlapLength<TX, TW>(int fy, int fh, Tuple<TX, int, TW, int> tupledArg)
  {
    int item2 = tupledArg.Item2;
    int item4 = tupledArg.Item4;
    // Vertical overlap between [fy, fy+fh) and the tuple's Item2..Item2+Item4, negative when the
    // spans are apart; e.g. fy=0, fh=100 against y=80, h=50 gives min(130,100)-max(80,0)=20.
    return Operators.Min(item2 + item4, fy + fh) - Operators.Max(item2, fy);
  }

  /// <summary>
  /// Lexicographic order: the outside distance pair, then the inside distance pair, then
  /// heightOffset.
  /// </summary>
  internal static int CompareEdgeSpans(TabEdgeLayout.EdgeSpec spec, TabEdgeLayout.EdgeSpec obj, Unit unitVar)
  {
    int result = spec.outsideDistanceValue.Item1.CompareTo(obj.outsideDistanceValue.Item1);
    if (result == 0)
      result = spec.outsideDistanceValue.Item2.CompareTo(obj.outsideDistanceValue.Item2);
    if (result != 0)
      return result;
    result = spec.insideDistanceValue.Item1.CompareTo(obj.insideDistanceValue.Item1);
    if (result == 0)
      result = spec.insideDistanceValue.Item2.CompareTo(obj.insideDistanceValue.Item2);
    if (result != 0)
      return result;
    return spec.heightOffsetValue.CompareTo(obj.heightOffsetValue);
  }

  /// <summary>
  /// Orders by across, thickness and minThickness first, then falls through to CompareEdgeSpans for
  /// the distances and heightOffset.
  /// </summary>
  internal static int CompareEdgeFlags(TabEdgeLayout.EdgeSpec spec, TabEdgeLayout.EdgeSpec obj, Unit unitVar)
  {
    int result = spec.acrossValue.CompareTo(obj.acrossValue);
    if (result != 0)
      return result;
    result = spec.thicknessValue.CompareTo(obj.thicknessValue);
    if (result != 0)
      return result;
    result = spec.minThicknessValue.CompareTo(obj.minThicknessValue);
    if (result != 0)
      return result;
    return TabEdgeLayout.CompareEdgeSpans(spec, obj, null);
  }

  /// <summary>
  /// Same ordering as CompareEdgeSpans.
  /// </summary>
  internal static int CompareEdgeSpansTemp(TabEdgeLayout.EdgeSpec spec, TabEdgeLayout.EdgeSpec objTemp, Unit unitVar)
  {
    int result = spec.outsideDistanceValue.Item1.CompareTo(objTemp.outsideDistanceValue.Item1);
    if (result == 0)
      result = spec.outsideDistanceValue.Item2.CompareTo(objTemp.outsideDistanceValue.Item2);
    if (result != 0)
      return result;
    result = spec.insideDistanceValue.Item1.CompareTo(objTemp.insideDistanceValue.Item1);
    if (result == 0)
      result = spec.insideDistanceValue.Item2.CompareTo(objTemp.insideDistanceValue.Item2);
    if (result != 0)
      return result;
    return spec.heightOffsetValue.CompareTo(objTemp.heightOffsetValue);
  }

  internal static int CompareEdgeSpansThen(TabEdgeLayout.EdgeSpec spec, TabEdgeLayout.EdgeSpec objTemp, int n, Unit unitVar)
  {
    // A nonzero n from an earlier comparison is returned unchanged. Only a tie continues to
    // across, thickness, minThickness and then the span fields.
    if (n != 0)
      return n;
    int result = spec.acrossValue.CompareTo(objTemp.acrossValue);
    if (result != 0)
      return result;
    result = spec.thicknessValue.CompareTo(objTemp.thicknessValue);
    if (result != 0)
      return result;
    result = spec.minThicknessValue.CompareTo(objTemp.minThicknessValue);
    if (result != 0)
      return result;
    return TabEdgeLayout.CompareEdgeSpansTemp(spec, objTemp, null);
  }

  internal static int HashEdgeSpan(IEqualityComparer comp, TabEdgeLayout.EdgeSpec spec, Unit unitVar)
  {
    int hash = 0;
    // Each step computes hash = -1640531527 + value + (hash<<6) + (hash>>2) in unchecked int
    // arithmetic. Fields are mixed in a fixed order, so reordering these lines changes every hash
    // value.
    hash = -1640531527 + (spec.heightOffsetValue + ((hash << 6) + (hash >> 2)));
    int first = spec.insideDistanceValue.Item1;
    // A distance pair (a, b) is folded into one value as ((a<<5)+a) ^ b before mixing.
    hash = -1640531527 + (((first << 5) + first ^ spec.insideDistanceValue.Item2) + ((hash << 6) + (hash >> 2)));
    first = spec.outsideDistanceValue.Item1;
    hash = -1640531527 + (((first << 5) + first ^ spec.outsideDistanceValue.Item2) + ((hash << 6) + (hash >> 2)));
    hash = -1640531527 + (spec.minThicknessValue + ((hash << 6) + (hash >> 2)));
    hash = -1640531527 + (spec.thicknessValue + ((hash << 6) + (hash >> 2)));
    hash = -1640531527 + ((spec.acrossValue ? 1 : 0) + ((hash << 6) + (hash >> 2)));
    // comp is passed to the direction and edge hashes only; the int and bool fields are mixed
    // directly.
    hash = -1640531527 + (spec.directionValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
    hash = -1640531527 + (spec.edgeValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
    return hash;
  }

  internal static bool EdgeSpanEquals(TabEdgeLayout.EdgeSpec spec, TabEdgeLayout.EdgeSpec obj, Unit unitVar)
  {
    // True only when thickness, minThickness, both items of both distance pairs, and heightOffset
    // all match.
    return spec.thicknessValue == obj.thicknessValue
      && spec.minThicknessValue == obj.minThicknessValue
      && spec.outsideDistanceValue.Item1 == obj.outsideDistanceValue.Item1
      && spec.outsideDistanceValue.Item2 == obj.outsideDistanceValue.Item2
      && spec.insideDistanceValue.Item1 == obj.insideDistanceValue.Item1
      && spec.insideDistanceValue.Item2 == obj.insideDistanceValue.Item2
      && spec.heightOffsetValue == obj.heightOffsetValue;
  }

  /// <summary>
  /// Orders by rectangle x, y, width and height, then by insideValue, where false sorts before
  /// true.
  /// </summary>
  internal static int ComparePlacements(TabEdgeLayout.Placement placement, TabEdgeLayout.Placement obj, Unit unitVar)
  {
    Tuple<int, int, int, int> rect = placement.rectValue;
    Tuple<int, int, int, int> other = obj.rectValue;
    int result = rect.Item1.CompareTo(other.Item1);
    if (result == 0)
      result = rect.Item2.CompareTo(other.Item2);
    if (result == 0)
      result = rect.Item3.CompareTo(other.Item3);
    if (result == 0)
      result = rect.Item4.CompareTo(other.Item4);
    if (result != 0)
      return result;
    return placement.insideValue.CompareTo(obj.insideValue);
  }

  /// <summary>
  /// Same ordering as ComparePlacements.
  /// </summary>
  internal static int ComparePlacementsTemp(TabEdgeLayout.Placement placement, TabEdgeLayout.Placement objTemp, Unit unitVar)
  {
    Tuple<int, int, int, int> rect = placement.rectValue;
    Tuple<int, int, int, int> other = objTemp.rectValue;
    int result = rect.Item1.CompareTo(other.Item1);
    if (result == 0)
      result = rect.Item2.CompareTo(other.Item2);
    if (result == 0)
      result = rect.Item3.CompareTo(other.Item3);
    if (result == 0)
      result = rect.Item4.CompareTo(other.Item4);
    if (result != 0)
      return result;
    return placement.insideValue.CompareTo(objTemp.insideValue);
  }

  /// <summary>
  /// Places a strip of width w just outside the frame: on the left it ends at fx, on the right it
  /// starts at fx+fw. Example: fx=100, fw=400, w=20 gives x=80 on the left and 500 on the right.
  /// </summary>
  internal static Tuple<int, int, int, int> OutsideStripRect(bool isLeft, int fx, int fy, int fw, int fh, int w)
  {
    int x;
    if (isLeft)
      x = fx - w;
    else
      x = fx + fw;
    return new Tuple<int, int, int, int>(x, fy, w, fh);
  }

  internal static Tuple<int, int, int, int> InsideStripRect(bool isLeft, int fx, int fy, int fw, int fh, int w)
  {
    // The width is capped at the frame width (floored at 1), so the strip stays inside the frame;
    // with fx=100, fw=400, w=20 on the right, x=480.
    int width = Operators.Min(w, Operators.Max(1, fw));
    int x;
    if (isLeft)
      x = fx;
    else
      x = fx + fw - width;
    return new Tuple<int, int, int, int>(x, fy, width, fh);
  }

  internal static TabEdgeLayout.Placement MakePlacement(TabEdgeLayout.EdgeSpec spec, FSharpList<Tuple<int, int, int, int>> corners, bool isInside, int strip0, int strip1, int strip2, int strip3)
  {
    // isInside selects which distance pair is used for the inset along spec's edge. belowCorners
    // then adjusts the strip against corners, and the Placement records isInside.
    Tuple<int, int> distance = isInside ? spec.insideDistanceValue : spec.outsideDistanceValue;
    Tuple<int, int, int, int> strip = TabEdgeLayout.inset(spec.edgeValue, distance.Item1, distance.Item2, strip0, strip1, strip2, strip3);
    return new TabEdgeLayout.Placement(TabEdgeLayout.belowCorners(strip.Item1, strip.Item2, strip.Item3, strip.Item4, corners), isInside);
  }

  internal static bool ShowsOnMonitor(TabEdgeLayout.EdgeSpec spec, FSharpList<Tuple<int, int, int, int>> monitors, FSharpList<Tuple<int, int, int, int>> corners, int outside0, int outside1, int outside2, int outside3)
  {
    TabEdges.Edge edge = spec.edgeValue;
    // The strip is run through belowCorners before showsInsideHome judges it for the edge and
    // monitors.
    Tuple<int, int, int, int> tuple = TabEdgeLayout.belowCorners(outside0, outside1, outside2, outside3, corners);
    return TabEdgeLayout.showsInsideHome(edge, monitors, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
  }

  internal static TabEdgeLayout.Placement FindPlacement(TabEdgeLayout.EdgeSpec spec, FSharpList<Tuple<int, int, int, int>> monitors, FSharpList<Tuple<int, int, int, int>> corners, int t, bool isLeft, int fx, int fy, int fw, int fh, Unit unitVar)
  {
    Tuple<int, int, int, int> tuple;
    // A nonzero direction tag skips the outside search and gives an inside strip of the full
    // thickness t.
    if (spec.directionValue.Tag != 0)
    {
      tuple = TabEdgeLayout.InsideStripRect(isLeft, fx, fy, fw, fh, t);
      return TabEdgeLayout.MakePlacement(spec, corners, true, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
    }
    // Each monitor may give a candidate width through AcrossWidthFinder, and Choose drops monitors
    // that give none. The candidates are sorted with IntComparer, and the first one that passes
    // OutsideFitTest wins.
    FSharpOption<int> fitted = ListModule.TryFind<int>(new TabEdgeLayout.OutsideFitTest(spec, monitors, corners, isLeft, fx, fy, fw, fh), ListModule.SortWith<int>(TabEdgeLayout.IntComparer.Instance, ListModule.Choose<Tuple<int, int, int, int>, int>(new TabEdgeLayout.AcrossWidthFinder(spec, t, fx, fy, fw, fh), monitors)));
    // With no fitting candidate, the width comes from acrossWidth using t, minThickness and the
    // sideGap for the edge, which may also be None.
    FSharpOption<int> width = fitted ?? TabEdgeLayout.acrossWidth(t, spec.minThicknessValue, TabEdgeLayout.sideGap(spec.edgeValue, monitors, fx, fy, fw, fh));
    if (width != null)
    {
      Tuple<int, int> outside = spec.outsideDistanceValue;
      Tuple<int, int, int, int> outsideRect = TabEdgeLayout.OutsideStripRect(isLeft, fx, fy, fw, fh, width.Value);
      Tuple<int, int, int, int> shown = TabEdgeLayout.inset(spec.edgeValue, outside.Item1, outside.Item2, outsideRect.Item1, outsideRect.Item2, outsideRect.Item3, outsideRect.Item4);
      // The check uses the inset outside rectangle. When it shows on a monitor, the strip moves
      // inside at thickness min(t, minThickness). Otherwise the un-inset outside rectangle goes to
      // MakePlacement, which applies the outside inset itself.
      if (TabEdgeLayout.ShowsOnMonitor(spec, monitors, corners, shown.Item1, shown.Item2, shown.Item3, shown.Item4))
      {
        tuple = TabEdgeLayout.InsideStripRect(isLeft, fx, fy, fw, fh, Operators.Min(t, spec.minThicknessValue));
        return TabEdgeLayout.MakePlacement(spec, corners, true, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
      }
      return TabEdgeLayout.MakePlacement(spec, corners, false, outsideRect.Item1, outsideRect.Item2, outsideRect.Item3, outsideRect.Item4);
    }
    // With no width at all, the strip goes inside at thickness min(t, minThickness).
    tuple = TabEdgeLayout.InsideStripRect(isLeft, fx, fy, fw, fh, Operators.Min(t, spec.minThicknessValue));
    return TabEdgeLayout.MakePlacement(spec, corners, true, tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4);
  }

  /// <summary>
  /// Orders by length, then overlap, then band, then icon.
  /// </summary>
  internal static int CompareRows(TabEdgeLayout.Rows rows, TabEdgeLayout.Rows obj, Unit unitVar)
  {
    int result = rows.lengthValue.CompareTo(obj.lengthValue);
    if (result != 0)
      return result;
    result = rows.overlapValue.CompareTo(obj.overlapValue);
    if (result != 0)
      return result;
    result = rows.bandValue.CompareTo(obj.bandValue);
    if (result != 0)
      return result;
    return rows.iconValue.CompareTo(obj.iconValue);
  }

  /// <summary>
  /// Same ordering as CompareRows.
  /// </summary>
  internal static int CompareRowsTemp(TabEdgeLayout.Rows rows, TabEdgeLayout.Rows objTemp, Unit unitVar)
  {
    int result = rows.lengthValue.CompareTo(objTemp.lengthValue);
    if (result != 0)
      return result;
    result = rows.overlapValue.CompareTo(objTemp.overlapValue);
    if (result != 0)
      return result;
    result = rows.bandValue.CompareTo(objTemp.bandValue);
    if (result != 0)
      return result;
    return rows.iconValue.CompareTo(objTemp.iconValue);
  }

  internal static bool ContainsItem<T>(T e, FSharpList<T> xs1)
  {
    // A node whose TailOrNull is null is the empty end of the list, so an empty list returns
    // false. Each head is tested with F# generic equality, and the walk stops at the first match.
    while (xs1.TailOrNull != null)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, xs1.HeadOrDefault))
        return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }

  internal static bool ContainsValue<T>(T e, FSharpList<T> xs1)
  {
    // Same linear search as ContainsItem.
    while (xs1.TailOrNull != null)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, xs1.HeadOrDefault))
        return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }

  internal static bool ContainsElement<T>(T e, FSharpList<T> xs1)
  {
    // Same linear search as ContainsItem.
    while (xs1.TailOrNull != null)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, xs1.HeadOrDefault))
        return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }

  internal static bool ContainsMember<T>(T e, FSharpList<T> xs1)
  {
    // Same linear search as ContainsItem.
    while (xs1.TailOrNull != null)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, xs1.HeadOrDefault))
        return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }
}
