/*
 * Defines the F# record types that describe edge strips: EdgeSpec for how a strip is placed,
 * Placement for where it goes, and Rows for its row geometry, each with structural equality,
 * ordering and hashing. It also holds the closures that TabEdgeLayout's functions pass to list
 * operations, to measure the room beside a frame on each monitor, test an outside strip width
 * against the monitors, sort widths and filter tab lists. The record comparisons hand their work
 * to static helpers such as CompareEdgeFlags, ComparePlacements and CompareRows. Placement and
 * Rows define equality as comparison returning 0, so the two agree. ExternalSnapRetry's Input and
 * State are tagged unions: cases without data are single shared instances, while Checking and
 * ButtonWaiting carry an int item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Qualerel
{
    // The members of TabEdgeLayout that the first commit reads but lacks.
    public static partial class TabEdgeLayout
    {
        /// <summary>
        /// How a side or bottom strip is placed (an F# record): its edge and direction, whether its
        /// tabs lie across (rows), its thickness and the least it may shrink to, the distances
        /// kept from the frame's ends outside and inside, and a height offset.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EdgeSpec : IEquatable<EdgeSpec>, IStructuralEquatable, IComparable<EdgeSpec>, IComparable, IStructuralComparable
        {
            internal TabEdges.Edge edgeValue;
            internal TabEdges.Direction directionValue;
            internal bool acrossValue;
            internal int thicknessValue;
            internal int minThicknessValue;
            /// <summary>
            /// Each pair is passed as its two items to inset together with the edge, which gives
            /// the pair its meaning.
            /// </summary>
            internal Tuple<int, int> outsideDistanceValue;
            internal Tuple<int, int> insideDistanceValue;
            internal int heightOffsetValue;
            public EdgeSpec(TabEdges.Edge edge, TabEdges.Direction direction, bool across, int thickness, int minThickness, Tuple<int, int> outsideDistance, Tuple<int, int> insideDistance, int heightOffset)
            {
                edgeValue = edge; directionValue = direction; acrossValue = across; thicknessValue = thickness; minThicknessValue = minThickness;
                outsideDistanceValue = outsideDistance; insideDistanceValue = insideDistance; heightOffsetValue = heightOffset;
            }
            public TabEdges.Edge edge => edgeValue;
            public TabEdges.Direction direction => directionValue;
            public bool across => acrossValue;
            public int thickness => thicknessValue;
            public int minThickness => minThicknessValue;
            public Tuple<int, int> outsideDistance => outsideDistanceValue;
            public Tuple<int, int> insideDistance => insideDistanceValue;
            public int heightOffset => heightOffsetValue;

            /// <summary>
            /// Orders by edge, then direction, then the remaining fields through CompareEdgeFlags;
            /// any instance sorts after null.
            /// </summary>
            public int CompareTo(EdgeSpec obj)
            {
                if (obj == null) return 1;
                int c = edgeValue.CompareTo(obj.edgeValue);
                if (c != 0) return c;
                c = directionValue.CompareTo(obj.directionValue);
                return c != 0 ? c : CompareEdgeFlags(this, obj, null);
            }
            /// <summary>
            /// The object overloads cast directly, so an argument that is not an EdgeSpec throws
            /// InvalidCastException. A null argument compares as 1, and the IComparer overload
            /// ignores comp.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((EdgeSpec)obj);
            public int CompareTo(object obj, IComparer comp) => CompareTo((EdgeSpec)obj);
            /// <summary>
            /// Both hash overloads end in HashEdgeSpan.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => HashEdgeSpan(comp, this, null);
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            /// <summary>
            /// Edge and direction are compared with comp, across directly, and the rest by
            /// EdgeSpanEquals. The object overloads use as, so a null or foreign argument gives
            /// false.
            /// </summary>
            public bool Equals(EdgeSpec obj, IEqualityComparer comp) =>
                obj != null && edgeValue.Equals(obj.edgeValue, comp) && directionValue.Equals(obj.directionValue, comp) && acrossValue == obj.acrossValue && EdgeSpanEquals(this, obj, null);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as EdgeSpec, comp);
            public bool Equals(EdgeSpec obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
            public override bool Equals(object obj) => Equals(obj as EdgeSpec);
        }

        /// <summary>Where a strip goes: its rectangle (x, y, w, h) and whether it lies inside the frame.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Placement : IEquatable<Placement>, IStructuralEquatable, IComparable<Placement>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The rectangle as (x, y, width, height).
            /// </summary>
            internal Tuple<int, int, int, int> rectValue;
            internal bool insideValue;
            public Placement(Tuple<int, int, int, int> rect, bool inside) { rectValue = rect; insideValue = inside; }
            public Tuple<int, int, int, int> rect => rectValue;
            public bool inside => insideValue;
            public int CompareTo(Placement obj) => obj == null ? 1 : ComparePlacements(this, obj, null);
            public int CompareTo(object obj) => CompareTo((Placement)obj);
            public int CompareTo(object obj, IComparer comp) => CompareTo((Placement)obj);
            /// <summary>
            /// The hash is the rectangle tuple's hash shifted left by 6, plus 1 when inside, plus
            /// the shared constant; comp is not used.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => -1640531527 + ((insideValue ? 1 : 0) + (rectValue.GetHashCode() << 6));
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            /// <summary>
            /// Equal exactly when ComparePlacements returns 0; null is never equal.
            /// </summary>
            public bool Equals(Placement obj) => obj != null && ComparePlacements(this, obj, null) == 0;
            public bool Equals(Placement obj, IEqualityComparer comp) => Equals(obj);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Placement);
            public override bool Equals(object obj) => Equals(obj as Placement);
        }

        /// <summary>
        /// The rows of a side strip: each row's length along the edge, how much neighbours
        /// overlap, the band across, and the icon size. Rows start pitch = length - overlap apart.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Rows : IEquatable<Rows>, IStructuralEquatable, IComparable<Rows>, IComparable, IStructuralComparable
        {
            internal int lengthValue;
            internal int overlapValue;
            internal int bandValue;
            internal int iconValue;
            public Rows(int length, int overlap, int band, int icon) { lengthValue = length; overlapValue = overlap; bandValue = band; iconValue = icon; }
            public int length => lengthValue;
            public int overlap => overlapValue;
            public int band => bandValue;
            public int icon => iconValue;
            /// <summary>
            /// With length 30 and overlap 6, rows start 24 apart.
            /// </summary>
            public int pitch => lengthValue - overlapValue;
            public int CompareTo(Rows obj) => obj == null ? 1 : CompareRows(this, obj, null);
            public int CompareTo(object obj) => CompareTo((Rows)obj);
            public int CompareTo(object obj, IComparer comp) => obj == null ? 1 : CompareRowsTemp(this, (Rows)obj, null);
            public int GetHashCode(IEqualityComparer comp)
            {
                int h = 0;
                // Mixes icon, band, overlap and length in that order, starting from 0, so the
                // first step gives the constant plus icon.
                foreach (int v in new[] { iconValue, bandValue, overlapValue, lengthValue }) h = -1640531527 + (v + ((h << 6) + (h >> 2)));
                return h;
            }
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            /// <summary>
            /// Equality is CompareRows returning 0, so it agrees with ordering.
            /// </summary>
            public bool Equals(Rows obj) => obj != null && CompareRows(this, obj, null) == 0;
            public bool Equals(Rows obj, IEqualityComparer comp) => Equals(obj);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Rows);
            public override bool Equals(object obj) => Equals(obj as Rows);
        }

        /// <summary>The room beside the frame on one monitor, as a strip width (None when no icon fits).</summary>
        [Serializable]
        internal sealed class AcrossWidthFinder : FSharpFunc<Tuple<int, int, int, int>, FSharpOption<int>>
        {
            /// <summary>
            /// t and the frame rectangle fx, fy, fw, fh are captured once and reused for every
            /// monitor in the list.
            /// </summary>
            public EdgeSpec spec; public int t, fx, fy, fw, fh;
            internal AcrossWidthFinder(EdgeSpec spec, int t, int fx, int fy, int fw, int fh) { this.spec = spec; this.t = t; this.fx = fx; this.fy = fy; this.fw = fw; this.fh = fh; }
            public override FSharpOption<int> Invoke(Tuple<int, int, int, int> m)
            {
                // m is a monitor rectangle (x, y, w, h). The probe column is one pixel left of the
                // frame for a left strip, or the first column past the frame's right edge
                // otherwise.
                bool isLeft = spec.edgeValue.Equals(TabEdges.Edge.Left, LanguagePrimitives.GenericEqualityComparer);
                int column = isLeft ? fx - 1 : fx + fw;
                // A monitor that lacks the probe column or does not overlap the frame vertically
                // gives None.
                if (!new ColumnHitTest(fy, fh, column).Invoke(m)) return null;
                // The room is the gap between the monitor's near edge and the frame. For a left
                // strip with the monitor at x 0 and the frame at x 200 that is 200; for a right
                // strip with the monitor spanning 0 to 1920 and the frame at 1600 with width 200
                // it is 120. acrossWidth turns that room, t and minThickness into the result.
                return acrossWidth(t, spec.minThicknessValue, isLeft ? fx - m.Item1 : m.Item1 + m.Item3 - fx - fw);
            }
        }

        /// <summary>A strip of that width outside the frame, inset by the outside distances, stays on a monitor.</summary>
        [Serializable]
        internal sealed class OutsideFitTest : FSharpFunc<int, bool>
        {
            public EdgeSpec spec; public FSharpList<Tuple<int, int, int, int>> monitors, corners; public bool isLeft; public int fx, fy, fw, fh;
            internal OutsideFitTest(EdgeSpec spec, FSharpList<Tuple<int, int, int, int>> monitors, FSharpList<Tuple<int, int, int, int>> corners, bool isLeft, int fx, int fy, int fw, int fh)
            { this.spec = spec; this.monitors = monitors; this.corners = corners; this.isLeft = isLeft; this.fx = fx; this.fy = fy; this.fw = fw; this.fh = fh; }
            /// <summary>
            /// Builds the rectangle beside the frame for this width with OutsideStripRect, insets
            /// it by the edge's two outside distances, and returns the negation of ShowsOnMonitor
            /// for that inset rectangle against the monitors and corners.
            /// </summary>
            public override bool Invoke(int width)
            {
                var r = OutsideStripRect(isLeft, fx, fy, fw, fh, width);
                var shown = inset(spec.edgeValue, spec.outsideDistanceValue.Item1, spec.outsideDistanceValue.Item2, r.Item1, r.Item2, r.Item3, r.Item4);
                return !ShowsOnMonitor(spec, monitors, corners, shown.Item1, shown.Item2, shown.Item3, shown.Item4);
            }
        }

        /// <summary>Sorts widths widest first.</summary>
        [Serializable]
        internal sealed class IntComparer : OptimizedClosures.FSharpFunc<int, int, int>
        {
            /// <summary>
            /// The arguments are swapped, so comparing 80 with 120 gives a positive result and 120
            /// sorts first. One shared Instance suffices because the closure has no state.
            /// </summary>
            public override int Invoke(int a, int b) => b.CompareTo(a);
            internal static readonly IntComparer Instance = new IntComparer();
        }

        [Serializable]
        internal sealed class TabMembershipFilter<a> : FSharpFunc<a, bool>
        {
            public FSharpList<a> tabs;
            internal TabMembershipFilter(FSharpList<a> tabs) { this.tabs = tabs; }
            /// <summary>
            /// Keeps the items that ContainsItem finds in tabs.
            /// </summary>
            public override bool Invoke(a x) => ContainsItem(x, tabs);
        }

        [Serializable]
        internal sealed class ZOrderExclusionPredicate<a> : FSharpFunc<a, bool>
        {
            public FSharpList<a> zorder;
            internal ZOrderExclusionPredicate(FSharpList<a> zorder) { this.zorder = zorder; }
            /// <summary>
            /// Keeps the items that ContainsValue does not find in zorder.
            /// </summary>
            public override bool Invoke(a x) => !ContainsValue(x, zorder);
        }

        internal sealed partial class DragGroupFilter<T>
        {
            public FSharpList<T> dragGroup;
        }

        internal sealed partial class ColumnHitTest
        {
            /// <summary>The monitor holds the probe column and overlaps the frame's rows.</summary>
            public override bool Invoke(Tuple<int, int, int, int> m) =>
                column >= m.Item1 && column < m.Item1 + m.Item3 && OverlapLength(FixedY, FixedHeight, m) > 0;
        }

        public static partial class ExternalSnapRetry
        {
            public partial class Input
            {
                /// <summary>
                /// _tag is the case number. Cases without data are the shared instances below, so
                /// two reads of one case give the same object.
                /// </summary>
                internal readonly int _tag;
                internal static readonly Input _unique_Position = new Input(0);
                internal static readonly Input _unique_StateChanged = new Input(1);
                internal static readonly Input _unique_Blocked = new Input(3);
                internal static readonly Input _unique_Complete = new Input(4);
                internal static readonly Input _unique_Reset = new Input(5);
                internal Input(int tag) { _tag = tag; }
                public static Input Position => _unique_Position;
                public static Input StateChanged => _unique_StateChanged;
            }

            public partial class State
            {
                /// <summary>
                /// Checking passes tag 1 and ButtonWaiting tag 2 to this constructor; the cases
                /// without data use the shared instances.
                /// </summary>
                internal State(int tag) { _tag = tag; }
                public int Tag => _tag;
                public static State Idle => _unique_Idle;
                public static State StateWaiting => _unique_StateWaiting;
                public static State NotificationWaiting => _unique_NotificationWaiting;
                public static State NewChecking(int item) => new Checking(item);
                public static State NewButtonWaiting(int item) => new ButtonWaiting(item);
                /// <summary>
                /// Gives the payload of the two data cases and 0 for every other case, so
                /// comparison, hashing and equality can treat all cases the same way.
                /// </summary>
                int item => this is Checking c ? c.Item : this is ButtonWaiting b ? b.Item : 0;

                [Serializable]
                public class Checking : State
                {
                    internal readonly int item;
                    internal Checking(int item) : base(1) { this.item = item; }
                    public int Item => item;
                }
                [Serializable]
                public class ButtonWaiting : State
                {
                    internal readonly int item;
                    internal ButtonWaiting(int item) : base(2) { this.item = item; }
                    public int Item => item;
                }

                /// <summary>
                /// Orders by tag first, then by item. Checking(5) sorts before ButtonWaiting(1)
                /// because tag 1 &lt; 2, and Checking(2) sorts before Checking(5).
                /// </summary>
                public int CompareTo(State obj)
                {
                    if (obj == null) return 1;
                    int c = _tag.CompareTo(obj._tag);
                    return c != 0 ? c : item.CompareTo(obj.item);
                }
                public int CompareTo(object obj) => CompareTo((State)obj);
                public int CompareTo(object obj, IComparer comp) => CompareTo((State)obj);
                /// <summary>
                /// A case without data hashes to its tag; a data case mixes its item with the tag
                /// using the shared constant.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp) => _tag == 1 || _tag == 2 ? -1640531527 + (item + ((_tag << 6) + (_tag >> 2))) : _tag;
                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                /// <summary>
                /// Equal when both tag and item match, so two Checking(3) objects made by separate
                /// NewChecking calls are equal.
                /// </summary>
                public bool Equals(State obj) => obj != null && _tag == obj._tag && item == obj.item;
                public bool Equals(State obj, IEqualityComparer comp) => Equals(obj);
                public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as State);
                public override bool Equals(object obj) => Equals(obj as State);
            }
        }
    }
}
