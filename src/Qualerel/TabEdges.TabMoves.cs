/*
 * Small F# function objects that TabEdges uses to select, rebuild and order tabs when they move
 * between edges. Each class keeps what it captures in fields set by its constructor and answers
 * through one Invoke override, so instances go straight into ListModule and OptionModule calls
 * such as Filter, Map and TryFind. Predicates pick Placed<id> records by edge, alignment, group
 * membership or membership in a moving set, and mappers rebuild a Placed<id> with a new edge,
 * alignment or pinned flag while keeping its id. Key selectors hand zoneOf results to ordering,
 * SnapRealignment chains three helpers to turn a snap direction into an optional edge and
 * alignment, and the file ends with the Direction union.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdges
    {
        internal sealed partial class EndAlignedNonGroupPredicate<id> : FSharpFunc<id, bool>
        {
            /// <summary>
            /// Captures the function that reports a tab's alignment and the tab ids of a group; the
            /// predicate keeps tabs outside that group whose alignment is AlignEnd.
            /// </summary>
            [DebuggerNonUserCode]
            internal EndAlignedNonGroupPredicate(FSharpFunc<id, Align> alignOf, FSharpList<id> groupTabs)
            {
                this.alignOf = alignOf;
                this.groupTabs = groupTabs;
            }

            public override bool Invoke(id t)
            {
                // The group check runs first and && short-circuits, so alignOf is invoked only for
                // tabs not in groupTabs; with groupTabs [a; b], tab b yields false without its
                // alignment being asked, while tab c yields true only if alignOf c equals AlignEnd
                // under F# generic equality.
                return !Qualerel.TabEdges.GroupContainsTab(this.groupTabs, t) && this.alignOf.Invoke(t).Equals(Align.AlignEnd, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class NotInGroupPredicate<id> : FSharpFunc<id, bool>
        {
            /// <summary>
            /// Tab ids of the group to exclude, scanned through GroupContainsTab on every Invoke.
            /// </summary>
            public FSharpList<id> groupTabs;

            [DebuggerNonUserCodeAttribute]
            internal NotInGroupPredicate(FSharpList<id> groupTabs)
            {
                this.groupTabs = groupTabs;
            }

            public override bool Invoke(id t)
            {
                // True for every tab GroupContainsTab does not find in groupTabs; unlike
                // EndAlignedNonGroupPredicate there is no alignment test.
                return !Qualerel.TabEdges.GroupContainsTab<id>(this.groupTabs, t);
            }
        }

        [Serializable]
        internal sealed class PlacedZOrderKey<id> : FSharpFunc<Placed<id>, int>
        {
            [DebuggerNonUserCode]
            internal PlacedZOrderKey()
            {
            }

            /// <summary>
            /// Ordering key for a placed tab: the int zoneOf computes from its edge, alignment and
            /// pinned flag, passed in that order.
            /// </summary>
            public override int Invoke(Placed<id> p)
            {
                return TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }

            /// <summary>
            /// The class holds no state, so one shared instance per id type is reused instead of
            /// allocating a key function for each sort.
            /// </summary>
            internal static readonly Qualerel.TabEdges.PlacedZOrderKey<id> Shared = new Qualerel.TabEdges.PlacedZOrderKey<id>();
        }

        [Serializable]
        internal sealed class FindTabByIdFunction<id> : FSharpFunc<id, FSharpOption<Placed<id>>>
        {
            /// <summary>
            /// Candidate list searched by id, captured once and reused for each lookup.
            /// </summary>
            public FSharpList<Placed<id>> tabs;

            [DebuggerNonUserCode]
            internal FindTabByIdFunction(FSharpList<Placed<id>> tabs)
            {
                this.tabs = tabs;
            }

            public override FSharpOption<Placed<id>> Invoke(id a)
            {
                // Builds a fresh MatchesIdPredicate for the requested id and lets TryFind walk
                // tabs from the head, so the first tab with that id wins if ids repeat, and None
                // comes back when nothing matches or the list is empty.
                return ListModule.TryFind<Placed<id>>(new Qualerel.TabEdges.MatchesIdPredicate<id>(a), this.tabs);
            }
        }

        [Serializable]
        internal sealed class MatchesIdPredicate<T0> : FSharpFunc<Placed<T0>, bool>
        {
            public T0 id;

            [DebuggerNonUserCode]
            internal MatchesIdPredicate(T0 id)
            {
                this.id = id;
            }

            public override bool Invoke(Placed<T0> p)
            {
                T0 tabId = p.idValue;
                // Uses F# generic equality rather than reference equality, so structurally equal
                // ids such as equal strings or records count as a match.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(tabId, this.id);
            }
        }

        [Serializable]
        internal sealed class WithEdgeAlign<id> : FSharpFunc<Placed<id>, Placed<id>>
        {
            /// <summary>
            /// Edge every mapped tab is moved onto, replacing its current edge unconditionally.
            /// </summary>
            public TabEdges.Edge edge;

            /// <summary>
            /// Optional new alignment; None means each tab keeps the alignment it already has.
            /// </summary>
            public FSharpOption<Align> align;

            [DebuggerNonUserCode]
            internal WithEdgeAlign(TabEdges.Edge edge, FSharpOption<Align> align)
            {
                this.edge = edge;
                this.align = align;
            }

            public override Placed<id> Invoke(Placed<id> p)
            {
                // DefaultArg picks align when it is Some and otherwise p.alignValue, and the id
                // and pinned flag carry over; with align None a tab at AlignEnd moved to a new
                // edge stays AlignEnd, while Some AlignStart forces AlignStart.
                return new Placed<id>(p.idValue, this.edge, Operators.DefaultArg<Align>(this.align, p.alignValue), p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class IsMovingTabPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            /// <summary>
            /// Tabs currently being moved; whether another tab belongs to them is decided by
            /// AnyMovingTab against this list.
            /// </summary>
            public FSharpList<Placed<id>> movingTabs;

            [DebuggerNonUserCode]
            internal IsMovingTabPredicate(FSharpList<Placed<id>> movingTabs)
            {
                this.movingTabs = movingTabs;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Delegates entirely to AnyMovingTab, the same membership test used by the edge,
                // pivot and pin helpers in this file.
                return TabEdges.AnyMovingTab<id>(this.movingTabs, p);
            }
        }

        [Serializable]
        internal sealed class PlacedMatchPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            /// <summary>
            /// Reference tab whose id is matched; only its id is read, so edge, alignment and
            /// pinned state of either tab do not affect the result.
            /// </summary>
            public Placed<id> p;

            [DebuggerNonUserCode]
            internal PlacedMatchPredicate(Placed<id> p)
            {
                this.p = p;
            }

            public override bool Invoke(Placed<id> m)
            {
                id tabId = m.idValue;
                id otherTabId = this.p.idValue;
                // Same generic equality on ids as MatchesIdPredicate, but the id comes from a
                // captured Placed<id> instead of a bare id value.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(tabId, otherTabId);
            }
        }

        [Serializable]
        internal sealed class IsOtherEdgeTabPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            public TabEdges.Edge edge;

            public FSharpList<Placed<id>> movingTabs;

            [DebuggerNonUserCode]
            internal IsOtherEdgeTabPredicate(Qualerel.TabEdges.Edge edge, FSharpList<Placed<id>> movingTabs)
            {
                this.edge = edge;
                this.movingTabs = movingTabs;
            }

            public override bool Invoke(Placed<id> p)
            {
                // A tab qualifies only when it already sits on edge and is not among movingTabs;
                // the edge comparison comes first, so AnyMovingTab is consulted only for tabs on
                // that edge.
                return p.edgeValue.Equals(this.edge, LanguagePrimitives.GenericEqualityComparer) && !TabEdges.AnyMovingTab<id>(this.movingTabs, p);
            }
        }

        [Serializable]
        internal sealed class FindAfterMovingPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            public FSharpList<Placed<id>> movingTabs;

            /// <summary>
            /// Tab whose alignment defines the run being searched; only its alignValue is read.
            /// </summary>
            public Placed<id> pivot;

            [DebuggerNonUserCode]
            internal FindAfterMovingPredicate(FSharpList<Placed<id>> movingTabs, Placed<id> pivot)
            {
                this.movingTabs = movingTabs;
                this.pivot = pivot;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Keeps tabs that are not moving and share the pivot's alignment; with the pivot
                // at AlignStart, a stationary AlignEnd tab is rejected and a stationary AlignStart
                // tab accepted, whatever edge either sits on.
                return !TabEdges.AnyMovingTab<id>(this.movingTabs, p) && p.alignValue.Equals(this.pivot.alignValue, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class FindBeforeMovingPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            public FSharpList<Placed<id>> movingTabs;

            public Placed<id> pivot;

            [DebuggerNonUserCode]
            internal FindBeforeMovingPredicate(FSharpList<Placed<id>> movingTabs, Placed<id> pivot)
            {
                this.movingTabs = movingTabs;
                this.pivot = pivot;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Applies exactly the condition of FindAfterMovingPredicate: not moving and
                // aligned like the pivot, with the edge not examined.
                return !TabEdges.AnyMovingTab<id>(this.movingTabs, p) && p.alignValue.Equals(this.pivot.alignValue, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class PinMovingTabs<id> : FSharpFunc<Placed<id>, Placed<id>>
        {
            public FSharpList<Placed<id>> movingTabs;

            /// <summary>
            /// Pinned value written onto each moving tab; true pins and false unpins.
            /// </summary>
            public bool pin;

            [DebuggerNonUserCode]
            internal PinMovingTabs(FSharpList<Placed<id>> movingTabs, bool pin)
            {
                this.movingTabs = movingTabs;
                this.pin = pin;
            }

            public override Placed<id> Invoke(Placed<id> p)
            {
                // Tabs outside movingTabs come back as the same instance; a moving tab is rebuilt
                // with only the pinned flag replaced, so mapping with pin false over a pinned
                // moving x and a pinned stationary y gives x unpinned and y still pinned.
                return (!TabEdges.AnyMovingTab<id>(this.movingTabs, p)) ? p : new Placed<id>(p.idValue, p.edgeValue, p.alignValue, this.pin);
            }
        }

        [Serializable]
        internal sealed class NotEdgeNotMovingPredicate<id> : FSharpFunc<Placed<id>, bool>
        {
            public TabEdges.Edge edge;

            public FSharpList<Placed<id>> movingTabs;

            [DebuggerNonUserCode]
            internal NotEdgeNotMovingPredicate(TabEdges.Edge edge, FSharpList<Placed<id>> movingTabs)
            {
                this.edge = edge;
                this.movingTabs = movingTabs;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Mirror of the edge test in IsOtherEdgeTabPredicate: keeps stationary tabs on any
                // edge except edge, and AnyMovingTab runs only for tabs already off that edge.
                return !p.edgeValue.Equals(this.edge, LanguagePrimitives.GenericEqualityComparer) && !TabEdges.AnyMovingTab<id>(this.movingTabs, p);
            }
        }

        [Serializable]
        internal sealed class EdgeZoneKeySelector<id> : FSharpFunc<Placed<id>, int>
        {
            [DebuggerNonUserCode]
            internal EdgeZoneKeySelector()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                // Same key as PlacedZOrderKey, zoneOf over edge, alignment and pinned flag,
                // exposed under its own type with its own shared instance.
                return TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }

            internal static readonly Qualerel.TabEdges.EdgeZoneKeySelector<id> Shared = new Qualerel.TabEdges.EdgeZoneKeySelector<id>();
        }

        [Serializable]
        internal sealed class InUseEdgeFilter : FSharpFunc<Edge, bool>
        {
            /// <summary>
            /// Edges already taken; each candidate edge is checked against this list.
            /// </summary>
            public FSharpList<Edge> inUse;

            [DebuggerNonUserCode]
            internal InUseEdgeFilter(FSharpList<Edge> inUse)
            {
                this.inUse = inUse;
            }

            public override bool Invoke(Edge e)
            {
                // True for an edge ContainsCandidateItem does not find in inUse, so a Filter with
                // this drops every edge reported as in use.
                return !TabEdges.ContainsCandidateItem<Edge>(e, this.inUse);
            }
        }

        [Serializable]
        internal sealed class PriorityOrderKey<id> : FSharpFunc<Placed<id>, int>
        {
            [DebuggerNonUserCode]
            internal PriorityOrderKey()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                // Again the zoneOf key over edge, alignment and pinned flag, so sorting by it
                // orders tabs the same way as the other zoneOf key selectors here.
                return TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }

            internal static readonly Qualerel.TabEdges.PriorityOrderKey<id> Shared = new Qualerel.TabEdges.PriorityOrderKey<id>();
        }

        [Serializable]
        internal sealed class AllowedTabFilter<id> : FSharpFunc<Placed<id>, bool>
        {
            public Allowed allowed;

            [DebuggerNonUserCode]
            internal AllowedTabFilter(Allowed allowed)
            {
                this.allowed = allowed;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Keeps a placed tab when isAllowed accepts its current edge; alignment and pinned
                // state play no part.
                return TabEdges.isAllowed(this.allowed, p.edgeValue);
            }
        }

        [Serializable]
        internal sealed class AllowedEdgeFilter : FSharpFunc<Edge, bool>
        {
            public Allowed allowed;

            [DebuggerNonUserCode]
            internal AllowedEdgeFilter(Allowed allowed)
            {
                this.allowed = allowed;
            }

            public override bool Invoke(Edge x)
            {
                // Returns the negation of isAllowed, so this filter is true for edges the allowed
                // setting rejects, not for the ones it accepts.
                return !TabEdges.isAllowed(allowed, x);
            }
        }

        [Serializable]
        internal sealed class PlacedOnEdgeCollector<id> : FSharpFunc<Edge, FSharpList<Placed<id>>>
        {
            /// <summary>
            /// Full tab list; each Invoke filters it for one edge and leaves the captured list as
            /// it is.
            /// </summary>
            public FSharpList<Placed<id>> tabs;

            [DebuggerNonUserCode]
            internal PlacedOnEdgeCollector(FSharpList<Placed<id>> tabs)
            {
                this.tabs = tabs;
            }

            public override FSharpList<Placed<id>> Invoke(Edge e)
            {
                // Returns the tabs on edge e in their original list order, or an empty list if
                // none are on it; a new EdgeEqualsPredicate2 is built per call.
                return ListModule.Filter<Placed<id>>(new Qualerel.TabEdges.EdgeEqualsPredicate2<id>(e), this.tabs);
            }
        }

        [Serializable]
        internal sealed class EdgeEqualsPredicate2<id> : FSharpFunc<Placed<id>, bool>
        {
            public Edge e;

            [DebuggerNonUserCode]
            internal EdgeEqualsPredicate2(Edge e)
            {
                this.e = e;
            }

            public override bool Invoke(Placed<id> p)
            {
                // Edge equality only; tabs on e match whatever their alignment or pinned state.
                return p.edgeValue.Equals(this.e, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class MoveToEdge2<id> : FSharpFunc<Placed<id>, Placed<id>>
        {
            public Edge target;

            [DebuggerNonUserCode]
            internal MoveToEdge2(Edge target)
            {
                this.target = target;
            }

            public override Placed<id> Invoke(Placed<id> p)
            {
                // Keeps id, alignment and pinned flag and swaps only the edge, unlike
                // WithEdgeAlign, which can also change alignment.
                return new Placed<id>(p.idValue, this.target, p.alignValue, p.pinnedValue);
            }
        }

        [Serializable]
        internal sealed class MoveOrderKey<id> : FSharpFunc<Placed<id>, int>
        {
            [DebuggerNonUserCode]
            internal MoveOrderKey()
            {
            }

            public override int Invoke(Placed<id> p)
            {
                // zoneOf key computed from the same three fields as the other key selectors, under
                // its own type and shared instance.
                return TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            }

            internal static readonly Qualerel.TabEdges.MoveOrderKey<id> Shared = new Qualerel.TabEdges.MoveOrderKey<id>();
        }

        [Serializable]
        internal sealed class AllowedByEdgeOfPredicate<a> : FSharpFunc<a, bool>
        {
            public Allowed allowed;

            /// <summary>
            /// Caller-supplied projection from any item to its edge, letting the allowed check work
            /// on values that are not Placed&lt;id&gt;.
            /// </summary>
            public FSharpFunc<a, Edge> edgeOf;

            [DebuggerNonUserCode]
            internal AllowedByEdgeOfPredicate(Allowed allowed, FSharpFunc<a, Edge> edgeOf)
            {
                this.allowed = allowed;
                this.edgeOf = edgeOf;
            }

            public override bool Invoke(a x)
            {
                // Projects the item to its edge first, then asks isAllowed; the item is kept
                // exactly when its projected edge is allowed.
                return TabEdges.isAllowed(this.allowed, this.edgeOf.Invoke(x));
            }
        }

        [Serializable]
        internal sealed class NotAllowedEdgePredicate : FSharpFunc<Edge, bool>
        {
            public Allowed allowed;

            [DebuggerNonUserCode]
            internal NotAllowedEdgePredicate(Allowed allowed)
            {
                this.allowed = allowed;
            }

            public override bool Invoke(Edge x)
            {
                // True for edges isAllowed rejects, the same test AllowedEdgeFilter makes.
                return !TabEdges.isAllowed(this.allowed, x);
            }
        }

        [Serializable]
        internal sealed class ResidentsOnEdge<a> : FSharpFunc<Edge, FSharpList<a>>
        {
            /// <summary>
            /// Items to split by edge; the constructor takes edgeOf before saved, the reverse of
            /// the field order here.
            /// </summary>
            public FSharpList<a> saved;

            public FSharpFunc<a, Edge> edgeOf;

            [DebuggerNonUserCode]
            internal ResidentsOnEdge(FSharpFunc<a, Edge> edgeOf, FSharpList<a> saved)
            {
                this.saved = saved;
                this.edgeOf = edgeOf;
            }

            public override FSharpList<a> Invoke(Edge e)
            {
                // Returns the saved items whose projected edge equals e, keeping their order;
                // edgeOf runs once per item on every call.
                return ListModule.Filter<a>(new TabEdges.EdgeOfMatchesPredicate<a>(this.edgeOf, e), this.saved);
            }
        }

        [Serializable]
        internal sealed class EdgeOfMatchesPredicate<a> : FSharpFunc<a, bool>
        {
            public Edge e;

            public FSharpFunc<a, Edge> edgeOf;

            [DebuggerNonUserCode]
            internal EdgeOfMatchesPredicate(FSharpFunc<a, Edge> edgeOf, Edge e)
            {
                this.e = e;
                this.edgeOf = edgeOf;
            }

            public override bool Invoke(a x)
            {
                // Compares the projected edge with generic equality, so the item type itself never
                // needs an equality of its own.
                return this.edgeOf.Invoke(x).Equals(this.e, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class SnapRealignment : FSharpFunc<Edge, FSharpOption<Tuple<Edge, Align>>>
        {
            /// <summary>
            /// Edge and alignment pairs for all tabs; each Invoke narrows them to the requested
            /// edge.
            /// </summary>
            public FSharpList<Tuple<Edge, Align>> tabs;

            /// <summary>
            /// Raw snap direction string, used as given where runsHorizontally holds for the edge
            /// and translated to snapleft or snapright otherwise.
            /// </summary>
            public string snapDirection;

            /// <summary>
            /// Flag forwarded unchanged to SnapGeometry.realignment.
            /// </summary>
            public bool enabled;

            [DebuggerNonUserCode]
            internal SnapRealignment(bool enabled, string snapDirection, FSharpList<Tuple<Edge, Align>> tabs)
            {
                this.enabled = enabled;
                this.snapDirection = snapDirection;
                this.tabs = tabs;
            }

            public override FSharpOption<Tuple<Edge, Align>> Invoke(Edge edge)
            {
                FSharpFunc<Tuple<Edge, Align>, Align> projection = Qualerel.TabEdges.SecondItemSelector.Shared;
                FSharpFunc<Tuple<Edge, Align>, bool> predicate = new Qualerel.TabEdges.TupleEdgeMatchesPredicate(edge);
                FSharpList<Tuple<Edge, Align>> tabs = this.tabs;
                // Keeps only pairs on the requested edge and projects their alignments; with tabs
                // [(e1, AlignStart); (e2, AlignEnd); (e1, AlignEnd)] and edge e1, tabs2 is
                // [AlignStart; AlignEnd].
                FSharpList<Align> tabs2 = ListModule.Map<Tuple<Edge, Align>, Align>(projection, ListModule.Filter<Tuple<Edge, Align>>(predicate, tabs));
                string applyMode;
                // On an edge where runsHorizontally is true the direction string passes through
                // untouched.
                if (TabEdges.runsHorizontally(edge))
                {
                    applyMode = this.snapDirection;
                }
                else if (string.Equals(this.snapDirection, "snaptop") || string.Equals(this.snapDirection, "snaptopleft") || string.Equals(this.snapDirection, "snaptopright") || string.Equals(this.snapDirection, "top") || string.Equals(this.snapDirection, "topleft") || string.Equals(this.snapDirection, "topright"))
                {
                    // Otherwise a direction naming top, with or without the snap prefix and a left
                    // or right suffix, becomes snapleft; topright, for example, maps to snapleft.
                    applyMode = "snapleft";
                }
                else
                {
                    // Bottom variants likewise become snapright, and any other direction, such as
                    // left or snapleft itself, falls through to the empty string.
                    applyMode = (string.Equals(this.snapDirection, "snapbottom") || string.Equals(this.snapDirection, "snapbottomleft") || string.Equals(this.snapDirection, "snapbottomright") || string.Equals(this.snapDirection, "bottom") || string.Equals(this.snapDirection, "bottomleft") || string.Equals(this.snapDirection, "bottomright")) ? "snapright" : "";
                }
                // realignment receives the enabled flag, the mapped mode, the alignments on this
                // edge and both Align cases; a Some result is paired with this edge by
                // EdgeAlignTupler, and None stays None.
                return OptionModule.Map<Align, Tuple<Edge, Align>>(new Qualerel.TabEdges.EdgeAlignTupler(edge), SnapGeometry.realignment(this.enabled, applyMode, tabs2, Align.AlignStart, Align.AlignEnd));
            }
        }

        [Serializable]
        internal sealed class TupleEdgeMatchesPredicate : FSharpFunc<Tuple<Edge, Align>, bool>
        {
            public Edge edge;

            [DebuggerNonUserCode]
            internal TupleEdgeMatchesPredicate(Edge edge)
            {
                this.edge = edge;
            }

            public override bool Invoke(Tuple<Edge, Align> tupledArg)
            {
                Edge item = tupledArg.Item1;
                Align item2 = tupledArg.Item2;
                // Only Item1 decides the match; the alignment is read but plays no part.
                return item.Equals(this.edge, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class SecondItemSelector : FSharpFunc<Tuple<Edge, Align>, Align>
        {
            [DebuggerNonUserCode]
            internal SecondItemSelector()
            {
            }

            public override Align Invoke(Tuple<Edge, Align> tupledArg)
            {
                return tupledArg.Item2;
            }

            /// <summary>
            /// Stateless projection shared by every SnapRealignment call.
            /// </summary>
            internal static readonly Qualerel.TabEdges.SecondItemSelector Shared = new Qualerel.TabEdges.SecondItemSelector();
        }

        [Serializable]
        internal sealed class EdgeAlignTupler : FSharpFunc<Align, Tuple<Edge, Align>>
        {
            public Edge edge;

            [DebuggerNonUserCode]
            internal EdgeAlignTupler(Edge edge)
            {
                this.edge = edge;
            }

            public override Tuple<Edge, Align> Invoke(Align a)
            {
                // Pairs a realigned value with the edge captured when the tupler was built.
                return new Tuple<Edge, Align>(this.edge, a);
            }
        }

        [Serializable]
        internal sealed class DropIdSelector<id> : FSharpFunc<Tuple<id, Edge, Align>, Tuple<Edge, Align>>
        {
            [DebuggerNonUserCode]
            internal DropIdSelector()
            {
            }

            public override Tuple<Edge, Align> Invoke(Tuple<id, Edge, Align> tupledArg)
            {
                _ = tupledArg.Item1;
                Edge item = tupledArg.Item2;
                Align item2 = tupledArg.Item3;
                // Drops the id and keeps edge and alignment in their order, giving the pair shape
                // SnapRealignment works on.
                return new Tuple<Edge, Align>(item, item2);
            }

            internal static readonly Qualerel.TabEdges.DropIdSelector<id> Shared = new Qualerel.TabEdges.DropIdSelector<id>();
        }

        [Serializable]
        internal sealed class TabsForEdgeSelector<id> : FSharpFunc<Tuple<Edge, Align>, Tuple<FSharpList<id>, Align>>
        {
            public FSharpList<Tuple<id, Edge, Align>> tabs;

            [DebuggerNonUserCode]
            internal TabsForEdgeSelector(FSharpList<Tuple<id, Edge, Align>> tabs)
            {
                this.tabs = tabs;
            }

            public override Tuple<FSharpList<id>, Align> Invoke(Tuple<Edge, Align> tupledArg)
            {
                Edge item = tupledArg.Item1;
                Align item2 = tupledArg.Item2;
                FSharpFunc<Tuple<id, Edge, Align>, id> projection = Qualerel.TabEdges.FirstItemSelector<id>.Shared;
                FSharpFunc<Tuple<id, Edge, Align>, bool> predicate = new Qualerel.TabEdges.TripleEdgeMatchesPredicate<id>(item);
                FSharpList<Tuple<id, Edge, Align>> tabs = this.tabs;
                // Collects the ids of every triple on the given edge, in list order, and pairs
                // them with the incoming alignment rather than the triples' own; an edge with no
                // tabs yields an empty id list with that alignment.
                return new Tuple<FSharpList<id>, Align>(ListModule.Map<Tuple<id, Edge, Align>, id>(projection, ListModule.Filter<Tuple<id, Edge, Align>>(predicate, tabs)), item2);
            }
        }

        [Serializable]
        internal sealed class TripleEdgeMatchesPredicate<id> : FSharpFunc<Tuple<id, Edge, Align>, bool>
        {
            public Edge edge;

            [DebuggerNonUserCode]
            internal TripleEdgeMatchesPredicate(Edge edge)
            {
                this.edge = edge;
            }

            public override bool Invoke(Tuple<id, Edge, Align> tupledArg)
            {
                _ = tupledArg.Item1;
                Edge item = tupledArg.Item2;
                _ = tupledArg.Item3;
                // Only the edge component decides; id and alignment are ignored.
                return item.Equals(this.edge, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class FirstItemSelector<id> : FSharpFunc<Tuple<id, Edge, Align>, id>
        {
            [DebuggerNonUserCode]
            internal FirstItemSelector()
            {
            }

            public override id Invoke(Tuple<id, Edge, Align> tupledArg)
            {
                id item = tupledArg.Item1;
                _ = tupledArg.Item2;
                _ = tupledArg.Item3;
                // Returns the id component; edge and alignment are discarded.
                return item;
            }

            internal static readonly Qualerel.TabEdges.FirstItemSelector<id> Shared = new Qualerel.TabEdges.FirstItemSelector<id>();
        }

        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [RequireQualifiedAccess]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed partial class Direction : IEquatable<Direction>, IStructuralEquatable, IComparable<Direction>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case tag: 0 for Outside and 1 for AlwaysInside, as set by the two singletons below.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// These cases carry no data, so one shared instance per case stands for every value of
            /// it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Direction _unique_Outside = new Direction(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Direction _unique_AlwaysInside = new Direction(1);

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Direction))]
            [DebuggerNonUserCode]
            internal Direction(int _tag)
            {
                // Stores the tag only; the constructor is internal, so instances are made inside
                // the assembly, as the static singletons are.
                this._tag = _tag;
            }

            /// <summary>
            /// Returns the single shared Outside instance, so every Outside value obtained here is
            /// the same object with tag 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Direction Outside => _unique_Outside;
        }
    }
}
