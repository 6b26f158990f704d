using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>The rules of a tab dragged over its own window (which edge, whether covered, the order put back).</summary>
    public static partial class TabEdges
    {
        /// <summary>
        /// The edge of the window (x, y, w, h) a point inside it belongs to: the nearest allowed
        /// edge within 48 px (scaled) of it; farther in, the current edge stays (when allowed).
        /// None outside the window.
        /// </summary>
        public static FSharpOption<Edge> ownWindowEdgeAt(double scale, Allowed allowed, int x, int y, int w, int h, int px, int py, FSharpOption<Edge> current)
        {
            if (px < x || py < y || px >= x + w || py >= y + h) return null;
            FSharpOption<Edge> nearest = null;
            int best = (int)(48 * scale);
            foreach (Edge edge in allowed.edgeList)
            {
                int d = DistanceToEdge(y, x, w, h, py, px, edge);
                if (d < best) { best = d; nearest = FSharpOption<Edge>.Some(edge); }
            }
            return nearest ?? OptionModule.Filter(new AllowedFilter(allowed.edgeList), current);
        }

        /// <summary>
        /// The point is on the strip band of the window (x, y, w, h): the window itself when the
        /// strip is inside it, else the window widened by band across the strip's run (above and
        /// below for a horizontal strip, left and right for a vertical one).
        /// </summary>
        public static bool ownWindowStripContains(bool inside, bool horizontal, int band, int x, int y, int w, int h, int px, int py)
        {
            int bx = inside || horizontal ? 0 : band, by = inside || !horizontal ? 0 : band;
            return px >= x - bx && px < x + w + bx && py >= y - by && py < y + h + by;
        }

        /// <summary>
        /// The tabs that restore accepts and are still present go back to their places in
        /// original; the others keep their order around them.
        /// </summary>
        public static FSharpList<T> ownWindowRestoreOrder<T>(FSharpList<T> original, FSharpFunc<T, bool> restore, FSharpList<T> current)
        {
            FSharpList<T> restoring = ListModule.Filter(new RestoreFilter<T>(restore, current), original);
            var result = new List<T>(ListModule.Filter(new MovingFilter<T>(restoring), current));
            foreach (T t in restoring)
                result.Insert(Math.Min(ListModule.FindIndex(new EqualToPredicate<T>(t), original), result.Count), t);
            return ListModule.OfSeq(result);
        }

        /// <summary>
        /// No window stands over the group's home where the pointer is: the window under it lies
        /// at or below the anchor that marks the home's place in the z-order.
        /// </summary>
        public static bool ownWindowHomeUncovered<T>(FSharpFunc<T, T> above, T anchor, T zero, T visible) =>
            IsWindowAbove(above, anchor, zero, new HashSet<T>(), visible);

        /// <summary>Moving from the active strip to the window's one leaves it first only when the two are different groups' strips.</summary>
        public static bool exitBeforeStripChange<T>(FSharpFunc<T, FSharpFunc<T, bool>> sameGroup, FSharpOption<T> active, T window) =>
            active != null && !FSharpFunc<T, T>.InvokeFast(sameGroup, active.Value, window);
    }
}
