using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// The outlines of the tab shapes (ShapePresets.PresetNames). An outline runs from the tab's
    /// open side (the tip, where it meets the window) over its far side (the base) and back; band
    /// is how wide the slanted or rounded ends are.
    /// </summary>
    public static class TabShape
    {
        /// <summary>A straight piece (only p0 and p3 count) or a cubic Bezier from p0 to p3.</summary>
        [Serializable]
        public sealed class Segment
        {
            public bool isCurve { get; }
            public PointF p0 { get; }
            public PointF p1 { get; }
            public PointF p2 { get; }
            public PointF p3 { get; }
            public Segment(bool isCurve, PointF p0, PointF p1, PointF p2, PointF p3) { this.isCurve = isCurve; this.p0 = p0; this.p1 = p1; this.p2 = p2; this.p3 = p3; }
            internal Segment swapped => new Segment(isCurve, Swap(p0), Swap(p1), Swap(p2), Swap(p3));
            static PointF Swap(PointF p) => new PointF(p.Y, p.X);
        }

        /// <summary>The preset with that name, case and spaces aside; any other name is the S-curve.</summary>
        public static string normalize(string shape)
        {
            string s = (shape ?? "").Trim();
            foreach (string name in ShapePresets.PresetNames)
                if (string.Equals(name, s, StringComparison.OrdinalIgnoreCase)) return name;
            return "S-curve";
        }

        /// <summary>The four rectangle shapes, which keep a band of space between tabs.</summary>
        public static bool isBox(string shape) => normalize(shape).EndsWith("rectangle", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Space before and after a side tab's body: the margin, plus half the band each side for
        /// the box shapes (the strip passes band 0 for the others).
        /// </summary>
        public static Tuple<int, int> sideMargins(int margin, int band) => Tuple.Create(margin + band / 2, margin + (band - band / 2));

        static Segment Line(float x0, float y0, float x1, float y1) => new Segment(false, new PointF(x0, y0), PointF.Empty, PointF.Empty, new PointF(x1, y1));
        static Segment Curve(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3) =>
            new Segment(true, new PointF(x0, y0), new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3));

        /// <summary>
        /// A horizontal tab of that width whose open side lies at tipY and far side at baseY.
        /// The vertical-line shapes are only the separator at the tab's right end.
        /// </summary>
        public static FSharpList<Segment> outline(string shape, float width, float tipY, float baseY, float band)
        {
            float w = width, b = Math.Max(0f, Math.Min(band, w / 2)), dir = baseY < tipY ? 1f : -1f;
            float h = Math.Abs(tipY - baseY), k = ShapePresets.ArcControlFactor;
            float r = Math.Min(b, h / 2), rs = Math.Min(b * 2, h / 2);
            Segment[] segs;
            switch (normalize(shape))
            {
                case "Trapezoid": segs = new[] { Line(0, tipY, b, baseY), Line(b, baseY, w - b, baseY), Line(w - b, baseY, w, tipY) }; break;
                case "Right-cut trapezoid": segs = new[] { Line(0, tipY, 0, baseY), Line(0, baseY, w - b, baseY), Line(w - b, baseY, w, tipY) }; break;
                case "Left-cut trapezoid": segs = new[] { Line(0, tipY, b, baseY), Line(b, baseY, w, baseY), Line(w, baseY, w, tipY) }; break;
                case "Rectangle": segs = Box(w, tipY, baseY, 0, false, dir, k); break;
                case "Rounded rectangle": segs = Box(w, tipY, baseY, r, true, dir, k); break;
                case "Strong rounded rectangle": segs = Box(w, tipY, baseY, rs, true, dir, k); break;
                case "Angular rectangle": segs = Box(w, tipY, baseY, r, false, dir, k); break;
                case "Rounded vertical line":
                    segs = new[] { Curve(w - 1 - r, baseY, w - 1 - r * (1 - k), baseY, w - 1, baseY + dir * r * (1 - k), w - 1, baseY + dir * r), Line(w - 1, baseY + dir * r, w - 1, tipY) }; break;
                case "Strong rounded vertical line":
                    segs = new[] { Curve(w - 1 - rs, baseY, w - 1 - rs * (1 - k), baseY, w - 1, baseY + dir * rs * (1 - k), w - 1, baseY + dir * rs), Line(w - 1, baseY + dir * rs, w - 1, tipY) }; break;
                case "Angular vertical line": segs = new[] { Line(w - 1 - r, baseY, w - 1, baseY + dir * r), Line(w - 1, baseY + dir * r, w - 1, tipY) }; break;
                default:
                    segs = new[] { Curve(0, tipY, b / 2, tipY, b / 2, baseY, b, baseY), Line(b, baseY, w - b, baseY), Curve(w - b, baseY, w - b / 2, baseY, w - b / 2, tipY, w, tipY) }; break;
            }
            return ListModule.OfArray(segs);
        }

        static Segment[] Box(float w, float tipY, float baseY, float r, bool round, float dir, float k)
        {
            float c = round ? r * (1 - k) : 0;
            Segment left = round ? Curve(0, baseY + dir * r, 0, baseY + dir * c, c, baseY, r, baseY) : Line(0, baseY + dir * r, r, baseY);
            Segment right = round ? Curve(w - r, baseY, w - c, baseY, w, baseY + dir * c, w, baseY + dir * r) : Line(w - r, baseY, w, baseY + dir * r);
            return new[] { Line(0, tipY, 0, baseY + dir * r), left, Line(r, baseY, w - r, baseY), right, Line(w, baseY + dir * r, w, tipY) };
        }

        /// <summary>
        /// A tab on a side edge, width across and height along the edge; standsOnRight puts its
        /// open side at the right (x = width), else at the left.
        /// </summary>
        public static FSharpList<Segment> sideOutline(string shape, float width, float height, bool standsOnRight, float band) =>
            ListModule.Map(FuncConvert.FromFunc<Segment, Segment>(s => s.swapped), outline(shape, height, standsOnRight ? width : -1f, standsOnRight ? 0f : width - 1f, band));

        /// <summary>Adds the segments to path as one figure.</summary>
        public static void addToPath(GraphicsPath path, FSharpList<Segment> segments)
        {
            foreach (Segment s in segments)
                if (s.isCurve) path.AddBezier(s.p0, s.p1, s.p2, s.p3);
                else path.AddLine(s.p0, s.p3);
        }
    }
}
