using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public partial class TabPreview
    {
        /// <summary>Gives the registered thumbnail back, if any; called again it does nothing.</summary>
        internal void release()
        {
            IntPtr registered = thumbnail;
            thumbnail = IntPtr.Zero;
            if (registered != IntPtr.Zero) ThumbnailNative.DwmUnregisterThumbnail(registered);
        }

        /// <summary>The thumbnail is drawn by DWM inside the padding; the form draws the border around it.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(border)) e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>The size and place of a tab's preview.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TabPreviewPolicy
    {
        /// <summary>
        /// The source scaled so that its long edge is longEdge, then shrunk further to fit within
        /// maxWidth by maxHeight, keeping its proportions (at least 1 by 1).
        /// </summary>
        public static Tuple<int, int> fit(int width, int height, int longEdge, int maxWidth, int maxHeight)
        {
            double scale = Math.Min((double)longEdge / Math.Max(width, height), Math.Min((double)maxWidth / width, (double)maxHeight / height));
            return Tuple.Create(Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
        }

        /// <summary>
        /// Where a width by height preview goes beside the tooltip, gap pixels away, on the side away
        /// from the strip's edge: below it for top tabs, above for bottom tabs, right of it for left
        /// tabs, left of it for right tabs; slid along that side to stay in the work area. None when
        /// that side has no room.
        /// </summary>
        public static FSharpOption<Tuple<int, int>> besideTooltip(TabEdges.Edge edge, int left, int top, int right, int bottom,
            int tipLeft, int tipTop, int tipRight, int tipBottom, int gap, int width, int height)
        {
            Func<int, int, int, int> slide = (at, low, high) => Math.Max(low, Math.Min(at, high));
            int x, y;
            switch (edge.Tag)
            {
                case TabEdges.Edge.Tags.Bottom: x = slide(tipLeft, left, right - width); y = tipTop - gap - height; break;
                case TabEdges.Edge.Tags.Left: x = tipRight + gap; y = slide(tipTop, top, bottom - height); break;
                case TabEdges.Edge.Tags.Right: x = tipLeft - gap - width; y = slide(tipTop, top, bottom - height); break;
                default: x = slide(tipLeft, left, right - width); y = tipBottom + gap; break;
            }
            return x >= left && y >= top && x + width <= right && y + height <= bottom ? FSharpOption<Tuple<int, int>>.Some(Tuple.Create(x, y)) : null;
        }
    }
}
