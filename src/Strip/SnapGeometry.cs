using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Align = Qualerel.TabEdges.Align;

namespace Qualerel
{
    /// <summary>Geometry of snapping: previews, realignment of tabs, the room kept for the strip.</summary>
    public static class SnapGeometry
    {
        /// <summary>The preview for r: r within the work area, inset by iw on every side (at least 1 x 1).</summary>
        public static Tuple<int, int, int, int> previewInset(int iw, int wx, int wy, int ww, int wh, int rx, int ry, int rw, int rh)
        {
            int l = Math.Max(rx, wx) + iw, t = Math.Max(ry, wy) + iw;
            int r = Math.Min(rx + rw, wx + ww) - iw, b = Math.Min(ry + rh, wy + wh) - iw;
            return Tuple.Create(l, t, Math.Max(1, r - l), Math.Max(1, b - t));
        }

        /// <summary>The rectangle scaled by fraction about its centre: 0 gives its centre point, 1 itself.</summary>
        public static Tuple<int, int, int, int> previewCentered(double fraction, int x, int y, int w, int h)
        {
            int nw = (int)(w * fraction), nh = (int)(h * fraction);
            return Tuple.Create(x + (w - nw) / 2, y + (h - nh) / 2, nw, nh);
        }

        /// <summary>
        /// The alignment the tabs of an edge take when their window snaps: to the start on a left
        /// snap, to the end on a right one (corners alike), when enabled and all of them share one
        /// alignment; None otherwise.
        /// </summary>
        public static FSharpOption<Align> realignment(bool enabled, string mode, FSharpList<Align> tabs, Align start, Align end)
        {
            if (!enabled || tabs.IsEmpty || !ListModule.ForAll(FuncConvert.FromFunc<Align, bool>(a => a.Equals(tabs.Head)), tabs)) return null;
            if (mode == "snapleft" || mode == "snaptopleft" || mode == "snapbottomleft") return FSharpOption<Align>.Some(start);
            if (mode == "snapright" || mode == "snaptopright" || mode == "snapbottomright") return FSharpOption<Align>.Some(end);
            return null;
        }

        /// <summary>The area less top pixels at its top, kept for the tabs.</summary>
        public static Tuple<int, int, int, int> reserveTabHeight(int top, int x, int y, int w, int h) => Tuple.Create(x, y + top, w, h - top);
    }
}
