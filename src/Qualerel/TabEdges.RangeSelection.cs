/*
 * Provides F# function objects over Placed<id> tab records and the RangeSelection<id> union of
 * selection outcomes. The function objects serve as predicates, sort keys and mappers: they pick
 * tabs by id set, edge or single id, move a tab to another edge by building a new record, derive
 * an ordering key through zoneOf, and project a tab to its id. RangeSelection has three cases:
 * SelectTabs carries a list of ids, while ClearSelection and KeepSelection are field-less cases
 * served from shared static instances. Equality, hashing and ordering of RangeSelection first
 * compare case tags and only then, for SelectTabs, the id lists. Each function object keeps its
 * captured values in fields set by its constructor, and none of the shown methods writes to them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdges
    {
        internal sealed partial class PartitionKey<id> : FSharpFunc<Placed<id>, int>
        {
            /// <summary>
            /// Shared instance, reused so callers need not allocate a new key function per use.
            /// </summary>
            internal static readonly PartitionKey<id> Instance = new PartitionKey<id>();
        }

        /// <summary>
        /// True only for a tab whose id is in targets and whose edge differs from edge. With
        /// targets {a} and edge Left: a on Right gives true, a on Left gives false, and b on Right
        /// gives false.
        /// </summary>
        [Serializable]
        internal sealed class MovingPartition<id> : FSharpFunc<Placed<id>, bool>
        {
            public Edge edge;
            public FSharpSet<id> targets;

            internal MovingPartition(Edge edge, FSharpSet<id> targets)
            {
                this.edge = edge;
                this.targets = targets;
            }

            public override bool Invoke(Placed<id> p)
            {
                // The set lookup runs first, so the edge comparison happens only for targeted
                // tabs.
                if (targets.Contains(p.idValue))
                {
                    Edge current = p.edgeValue;
                    // Edges are compared with F# generic equality, so the structural Equals of
                    // Edge decides the result, not reference identity.
                    return !current.Equals(edge, LanguagePrimitives.GenericEqualityComparer);
                }
                return false;
            }
        }

        [Serializable]
        internal sealed class MovedSortKey<id> : FSharpFunc<Placed<id>, int>
        {
            /// <summary>
            /// Shared instance; the class has no fields, so one object serves every call.
            /// </summary>
            internal static readonly MovedSortKey<id> Instance = new MovedSortKey<id>();

            internal MovedSortKey()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                // Gives the same key as BandSortKey and PlacedOrderKey, so a list sorted by any of
                // the three comes out in the same order.
                return zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class MoveToEdge<id> : FSharpFunc<Placed<id>, Placed<id>>
        {
            public Edge edge;

            internal MoveToEdge(Edge edge)
            {
                this.edge = edge;
            }

            public override Placed<id> Invoke(Placed<id> p)
            {
                // Builds a new record instead of changing p. Only the edge is replaced; id, align
                // and pinned carry over, so moving a Right tab to Left keeps its alignment and pin
                // state.
                return new Placed<id>(p.idValue, edge, p.alignValue, p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class BandSortKey<id> : FSharpFunc<Placed<id>, int>
        {
            internal static readonly BandSortKey<id> Instance = new BandSortKey<id>();

            internal BandSortKey()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                return zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class BandFilter<id> : FSharpFunc<Placed<id>, bool>
        {
            public Edge edge;

            internal BandFilter(Edge edge)
            {
                this.edge = edge;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Keeps only tabs placed on exactly this edge, using the same generic equality as
                // MovingPartition.
                return p.edgeValue.Equals(edge, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class EdgesInUseFilter<id> : FSharpFunc<Edge, bool>
        {
            /// <summary>
            /// Tab list captured at construction. F# lists are immutable, so each Invoke sees the
            /// same tabs.
            /// </summary>
            public FSharpList<Placed<id>> tabs;

            internal EdgesInUseFilter(FSharpList<Placed<id>> tabs)
            {
                this.tabs = tabs;
            }

            public override bool Invoke(Edge e)
            {
                // Allocates one predicate per edge tested. Exists returns false on an empty list,
                // so when this is used as a filter, every edge with no tabs is dropped.
                return ListModule.Exists(new EdgeEqualsPredicate<id>(e), tabs);
            }
        }

        [Serializable]
        internal sealed class EdgeEqualsPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            public Edge edge;

            internal EdgeEqualsPredicate(Edge edge)
            {
                this.edge = edge;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Same edge test as BandFilter, here used as the Exists predicate inside
                // EdgesInUseFilter.
                return p.edgeValue.Equals(edge, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        // Range selection for window interactions
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class RangeSelection<id> : IEquatable<RangeSelection<id>>, IStructuralEquatable, IComparable<RangeSelection<id>>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Single instance of the field-less case. The Is* properties test the runtime type
            /// rather than this reference, and equality compares tags, so another _ClearSelection
            /// instance would still behave the same.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RangeSelection<id> uniqueClearSelection = new _ClearSelection();

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RangeSelection<id> uniqueKeepSelection = new _KeepSelection();

            internal RangeSelection()
            {
            }

            /// <summary>
            /// Factory for the only case that carries data. The list is stored as given, without
            /// copying or sorting.
            /// </summary>
            public static RangeSelection<id> NewSelectTabs(FSharpList<id> item)
            {
                return new SelectTabs(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSelectTabs
            {
                get { return this is SelectTabs; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static RangeSelection<id> ClearSelection
            {
                get { return uniqueClearSelection; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsClearSelection
            {
                get { return this is _ClearSelection; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static RangeSelection<id> KeepSelection
            {
                get { return uniqueKeepSelection; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsKeepSelection
            {
                get { return this is _KeepSelection; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                get
                {
                    // KeepSelection and ClearSelection are tested by type, and anything else falls
                    // through to SelectTabs. The returned numbers come from Tags and drive both
                    // ordering and the hash of field-less cases.
                    if (this is _KeepSelection)
                    {
                        return Tags.KeepSelection;
                    }
                    if (this is _ClearSelection)
                    {
                        return Tags.ClearSelection;
                    }
                    return Tags.SelectTabs;
                }
            }

            internal object __DebugDisplay()
            {
                // The "%+0.8A" format prints the value in F# structured form for the debugger
                // display.
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<RangeSelection<id>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<RangeSelection<id>, string>, Unit, string, string, RangeSelection<id>>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Null ranks below any value, so this returns 1. Different cases order by tag
            /// difference: SelectTabs (0) before ClearSelection (1) before KeepSelection (2). For
            /// example, SelectTabs against KeepSelection gives 0 - 2 = -2.
            /// </summary>
            private int CompareWith(RangeSelection<id> other, IComparer comp)
            {
                if (other == null)
                {
                    return 1;
                }
                int tag = Tag;
                int otherTag = other.Tag;
                if (tag != otherTag)
                {
                    return tag - otherTag;
                }
                SelectTabs selected = this as SelectTabs;
                if (selected != null)
                {
                    // The tags are equal here, so other is also a SelectTabs.
                    SelectTabs otherSelected = (SelectTabs)other;
                    // The id lists compare structurally through comp, element by element in list
                    // order.
                    return ((IStructuralComparable)selected.item).CompareTo(otherSelected.item, comp);
                }
                // Two field-less values of the same case compare as equal.
                return 0;
            }

            public int CompareTo(RangeSelection<id> obj)
            {
                return CompareWith(obj, LanguagePrimitives.GenericComparer);
            }

            public int CompareTo(object obj)
            {
                // A non-RangeSelection argument makes the cast throw InvalidCastException. A null
                // argument stays null and makes the comparison return 1.
                return CompareTo((RangeSelection<id>)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareWith((RangeSelection<id>)obj, comp);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                SelectTabs selected = this as SelectTabs;
                if (selected != null)
                {
                    // The hash starts at 0, so both shift terms add nothing, and the result is
                    // -1640531527 plus the list hash.
                    int hash = 0;
                    // unchecked lets the sum wrap around on overflow instead of throwing.
                    hash = unchecked(-1640531527 + (((IStructuralEquatable)selected.item).GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
                    return hash;
                }
                // Field-less cases hash to their tag, 1 or 2, so all ClearSelection values share
                // one hash and all KeepSelection values share another.
                return Tag;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(RangeSelection<id> obj, IEqualityComparer comp)
            {
                // A null argument or a differing case returns false before any cast.
                if (obj == null || Tag != obj.Tag)
                {
                    return false;
                }
                SelectTabs selected = this as SelectTabs;
                if (selected != null)
                {
                    SelectTabs otherSelected = (SelectTabs)obj;
                    // Ids are compared through the supplied comparer, not the default one.
                    return ((IStructuralEquatable)selected.item).Equals(otherSelected.item, comp);
                }
                return true;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Null or any non-RangeSelection object yields false instead of throwing.
                RangeSelection<id> other = obj as RangeSelection<id>;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public bool Equals(RangeSelection<id> obj)
            {
                if (obj == null || Tag != obj.Tag)
                {
                    return false;
                }
                SelectTabs selected = this as SelectTabs;
                if (selected != null)
                {
                    SelectTabs otherSelected = (SelectTabs)obj;
                    // The ER form of F# generic equality treats NaN as equal to itself, keeping
                    // Equals consistent with GetHashCode.
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(selected.item, otherSelected.item);
                }
                return true;
            }

            public sealed override bool Equals(object obj)
            {
                RangeSelection<id> other = obj as RangeSelection<id>;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// The only case with a payload: an ordered list of ids. The raw field is hidden from
            /// the debugger and exposed through Item and SelectTabsDebugView instead.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RangeSelection<>.SelectTabsDebugView))]
            public class SelectTabs : RangeSelection<id>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpList<id> item;

                internal SelectTabs(FSharpList<id> item)
                {
                    this.item = item;
                }

                public FSharpList<id> Item
                {
                    get { return item; }
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RangeSelection<>.ClearSelectionDebugView))]
            internal class _ClearSelection : RangeSelection<id>
            {
                internal _ClearSelection()
                {
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RangeSelection<>.KeepSelectionDebugView))]
            internal class _KeepSelection : RangeSelection<id>
            {
                internal _KeepSelection()
                {
                }
            }

            /// <summary>
            /// Debugger proxy that shows only the id list of a SelectTabs.
            /// </summary>
            internal class SelectTabsDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SelectTabs target;

                public SelectTabsDebugView(SelectTabs obj)
                {
                    target = obj;
                }

                public FSharpList<id> Item
                {
                    get { return target.item; }
                }
            }

            /// <summary>
            /// Debugger proxy for ClearSelection; it exposes no members because the case has no
            /// data.
            /// </summary>
            internal class ClearSelectionDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _ClearSelection target;

                public ClearSelectionDebugView(_ClearSelection obj)
                {
                    target = obj;
                }
            }

            internal class KeepSelectionDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _KeepSelection target;

                public KeepSelectionDebugView(_KeepSelection obj)
                {
                    target = obj;
                }
            }

            /// <summary>
            /// These numbers set the case order in CompareWith and the hash of field-less cases, so
            /// changing them changes sorting and hashing.
            /// </summary>
            public static class Tags
            {
                public const int SelectTabs = 0;
                public const int ClearSelection = 1;
                public const int KeepSelection = 2;
            }
        }

        [Serializable]
        internal sealed class PlacedOrderKey<id> : FSharpFunc<Placed<id>, int>
        {
            /// <summary>
            /// Shared instance. Its key matches the one computed by MovedSortKey and BandSortKey.
            /// </summary>
            internal static readonly PlacedOrderKey<id> Instance = new PlacedOrderKey<id>();

            internal PlacedOrderKey()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                return zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class PlacedTabMatcher<TId> : FSharpFunc<Placed<TId>, bool>
        {
            /// <summary>
            /// Id captured at construction and compared against each tab's id.
            /// </summary>
            public TId id;

            internal PlacedTabMatcher(TId id)
            {
                this.id = id;
            }

            public override bool Invoke(Placed<TId> p)
            {
                TId placedId = p.idValue;
                // The plain generic equality form is used here, so a NaN id never matches itself,
                // unlike RangeSelection.Equals.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(placedId, id);
            }
        }

        [Serializable]
        internal sealed class PlacedToTabId<id> : FSharpFunc<Placed<id>, id>
        {
            /// <summary>
            /// Shared projection from a tab to its id, for mapping a tab list to an id list.
            /// </summary>
            internal static readonly PlacedToTabId<id> Instance = new PlacedToTabId<id>();

            internal PlacedToTabId()
            {
            }

            public override id Invoke(Placed<id> p)
            {
                return p.idValue;
            }
        }

        [Serializable]
        internal sealed partial class NotEqualPredicate<id> : FSharpFunc<id, bool>
        {
            /// <summary>
            /// Value captured by the constructor for this predicate to compare against.
            /// </summary>
            public id Expected;

            internal NotEqualPredicate(id expected)
            {
                Expected = expected;
            }
        }
    }
}
