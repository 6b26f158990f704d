using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Qualerel
{
    // The members of TabEdges that the first commit reads but lacks.
    public static partial class TabEdges
    {
        /// <summary>Top and bottom strips run horizontally; left and right ones vertically.</summary>
        public static bool runsHorizontally(Edge edge) => edge.Tag == Edge.Tags.Top || edge.Tag == Edge.Tags.Bottom;

        /// <summary>The order edges are tried and listed in: top, left, right, bottom.</summary>
        public static FSharpList<Edge> priority => ListModule.OfArray(new[] { Edge.Top, Edge.Left, Edge.Right, Edge.Bottom });

        /// <summary>An edge's place in priority, also its bit in an allowed-edges mask.</summary>
        public static int rank(Edge edge) => edge.Tag;

        public static bool isAllowed(Allowed allowed, Edge edge) => ContainsItem(edge, allowed.edgeList);

        /// <summary>Only the top edge is allowed: the strip never moves to another edge.</summary>
        public static bool isTopOnly(Allowed allowed) =>
            allowed.edgeList.TailOrNull != null && allowed.edgeList.TailOrNull.TailOrNull == null && allowed.edgeList.HeadOrDefault.Tag == Edge.Tags.Top;

        /// <summary>The edge when it is allowed, else the first allowed edge.</summary>
        public static Edge fallback(Allowed allowed, Edge edge) => isAllowed(allowed, edge) ? edge : ListModule.Head(allowed.edgeList);

        /// <summary>
        /// Tabs sort by edge, then alignment (start first), pinned before unpinned within each:
        /// rank * 4 + TabOrder's zone.
        /// </summary>
        public static int zoneOf(Edge edge, Align align, bool pinned) => rank(edge) * 4 + TabOrder.zoneOf(align.Tag == Align.Tags.AlignStart, pinned);

        /// <summary>The tabs on one edge, in zone order (the sort is stable, so each zone keeps its order).</summary>
        public static FSharpList<Placed<id>> band<id>(Edge edge, FSharpList<Placed<id>> tabs) =>
            ListModule.SortBy(BandSortKey<id>.Instance, ListModule.Filter(new BandFilter<id>(edge), tabs));

        /// <summary>Every non-empty set of edges, as masks 1 to 15 over rank (edges in priority order).</summary>
        [Serializable]
        internal sealed class DefaultAllowedSource : GeneratedSequenceBase<Allowed>
        {
            public IEnumerator<int> masks;
            public int pc;
            public Allowed current;
            public DefaultAllowedSource(IEnumerator<int> masks, int pc, Allowed current) { this.masks = masks; this.pc = pc; this.current = current; }
            public override int GenerateNext(ref IEnumerable<Allowed> next)
            {
                if (pc == 0) { masks = ((IEnumerable<int>)new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 }).GetEnumerator(); pc = 1; }
                if (pc == 1 && masks.MoveNext())
                {
                    current = new Allowed(ListModule.Filter(new RankInMaskPredicate(masks.Current), priority));
                    return 1;
                }
                pc = 2; current = null;
                return 0;
            }
            public override void Close() { pc = 2; }
            public override bool CheckClose => false;
            public override Allowed LastGenerated => current;
            public override IEnumerator<Allowed> GetFreshEnumerator() => new DefaultAllowedSource(null, 0, null);
        }
    }
}
