using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Qualerel
{
    public static partial class EdgeRows
    {
        /// <summary>
        /// Gives the caption columns (0 and 2) of all the pairs the width of the widest caption in
        /// that column, so their value boxes line up; syncing keeps the layouts this causes from
        /// running it again.
        /// </summary>
        internal static void SyncCaptionWidths(IEnumerable<TableLayoutPanel> pairs, FSharpRef<bool> syncing, Unit unitVar)
        {
            if (syncing.contents) return;
            syncing.contents = true;
            try
            {
                foreach (int column in new[] { 0, 2 })
                {
                    int width = pairs.Select(new ColumnWidthMeasure(column).Invoke).Max();
                    foreach (TableLayoutPanel pair in pairs)
                    {
                        ColumnStyle style = pair.ColumnStyles[column];
                        if (style.SizeType != SizeType.Absolute || (int)style.Width != width)
                            pair.ColumnStyles[column] = new ColumnStyle(SizeType.Absolute, width);
                    }
                }
            }
            finally
            {
                syncing.contents = false;
            }
        }

        /// <summary>Keeps the caption columns of the pairs equally wide whenever one of them is laid out.</summary>
        public static void syncCaptions(FSharpList<TableLayoutPanel> pairs)
        {
            FSharpRef<bool> syncing = new FSharpRef<bool>(false);
            foreach (TableLayoutPanel pair in pairs)
                CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<LayoutEventHandler, LayoutEventArgs>(new LayoutSubscriber(pair), new LayoutUnsubscriber(pair), LayoutHandlerFactory.Instance), new CaptionWidthSyncHandler(pairs, syncing));
        }

        /// <summary>
        /// Draws a tab of that shape, as it stands on the edge, at (left, top) and height high: the
        /// tab is twice as wide as high, times scale, its slanted or rounded ends as wide as the
        /// overlap (at most the height); the outline in the text colour over the background.
        /// Returns the width drawn.
        /// </summary>
        public static int drawTabShapePreview(TabEdges.Edge edge, FSharpOption<TabEdges.SideText> orientation, bool inside, Graphics g, string shape,
            int left, int top, int height, int scale, int overlap, Color textColor, Color background)
        {
            int width = height * 2 * scale;
            float band = Math.Max(1, Math.Min(overlap, height)) * scale;
            using (GraphicsPath path = new GraphicsPath())
            using (Pen pen = new Pen(textColor))
            using (Brush fill = new SolidBrush(background))
            {
                TabShape.addToPath(path, previewOutline(edge, orientation, inside, shape, width, height, band));
                path.Transform(new Matrix(1, 0, 0, 1, left, top));
                SmoothingMode mode = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.FillPath(fill, path);
                g.DrawPath(pen, path);
                g.SmoothingMode = mode;
            }
            return width;
        }

        internal sealed partial class PreviewDrawer
        {
            /// <summary>One row of the shape list: its background (dark or selected), then the preview and caption.</summary>
            public override Unit Invoke(DrawItemEventArgs e)
            {
                if (e.Index < 0) return null;
                bool darkOn = DarkMode.darkModeEnabled;
                bool selected = (e.State & DrawItemState.Selected) != DrawItemState.None;
                Color background = darkOn ? (selected ? EventBindings.DarkModeTheme.HoverColor : DarkMode.darkSurface) : (selected ? SystemColors.Highlight : combo.BackColor);
                using (Brush brush = new SolidBrush(background)) e.Graphics.FillRectangle(brush, e.Bounds);
                DrawTabPreviewItem(edge, overlap, combo, sideways, e, darkOn, background, shapes.Invoke(null), null);
                e.DrawFocusRectangle();
                return null;
            }
        }
    }
}
