using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class SettingsDpi
    {
        /// <summary>The left margins of the tree's node controls, in order (moved here from TabGlassApp.cs).</summary>
        internal sealed class LeftMarginSequence : IEnumerable<int>
        {
            private readonly TreeViewAdv tree;

            public LeftMarginSequence(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            public IEnumerator<int> GetEnumerator()
            {
                foreach (NodeControl control in tree.NodeControls)
                    yield return control.LeftMargin;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        internal partial class CellDesign { internal CellDesign(int height) { HeightPx = height; } }

        internal partial class TreeDesign
        {
            internal TreeDesign(TreeControl t)
            {
                TreeFont = t.Font; TreeRowHeight = t.RowHeight; TreeIndent = t.Indent;
                TreeLeftMargins = new LeftMarginSequence(t).ToArray();
            }
        }

        internal partial class StripDesign { internal StripDesign(ToolStrip s) { ImageSize = s.ImageScalingSize; } }

        internal partial class ComboDesign { internal ComboDesign(ComboBox c) { ItemHeightPx = c.ItemHeight; } }

        internal partial class ControlLayoutDesign
        {
            internal ControlLayoutDesign(Control c) { MarginValue = c.Margin; MinimumSizeValue = c.MinimumSize; MaximumSizeValue = c.MaximumSize; }
        }

        internal partial class WindowDesign { internal WindowDesign(Size size) { LogicalSizeValue = size; AppliedSizeValue = size; } }

        /// <summary>The interned font of that family, pixel size, style and charset.</summary>
        internal static Font pixelFont(string family, float pixelSize, FontStyle style, byte charSet)
        {
            lock (fontsLock) return PixelFont(family, pixelSize, style, charSet, null);
        }

        /// <summary>The control and every control below it, parents first.</summary>
        public static IEnumerable<Control> tree(Control root) =>
            new[] { root }.Concat(root.Controls.Cast<Control>().SelectMany(tree));

        /// <summary>
        /// Records, once per control, the logical height of each control placed in a table cell that
        /// keeps its own height (not AutoSize, not filling its cell), measured at fromScale.
        /// </summary>
        internal static void captureCellDesigns(Control root, double fromScale)
        {
            CellDesignFactory factory = new CellDesignFactory(fromScale);
            foreach (Control c in tree(root))
                if (c.Parent is TableLayoutPanel && !c.AutoSize && !isTableCellFiller(c))
                    cellDesigns.GetValue(c, factory.Invoke);
        }

        /// <summary>Gives each control with a recorded height that height at the scale.</summary>
        internal static void reassertCellDesigns(Control root, double scale)
        {
            foreach (Control c in tree(root))
            {
                CellDesign d;
                if (cellDesigns.TryGetValue(c, out d))
                {
                    int h = Math.Max(1, Dpi.px(scale, d.height));
                    if (c.Height != h) c.Height = h;
                }
            }
        }

        /// <summary>
        /// Records, once per control, its margin and size limits, and the row metrics of trees, the
        /// image size of tool strips and the item height of combo boxes, as authored.
        /// </summary>
        internal static void captureControlLayout(Control root)
        {
            foreach (Control c in tree(root))
            {
                controlLayoutDesigns.GetValue(c, ControlLayoutDesignFactory.Invoke);
                if (c is TreeControl t) treeDesigns.GetValue(t, TreeDesignFactory.Invoke);
                else if (c is ToolStrip s) stripDesigns.GetValue(s, StripDesignFactory.Invoke);
                else if (c is ComboBox cb) comboDesigns.GetValue(cb, ComboDesignFactory.Invoke);
            }
        }

        static Padding scalePadding(double scale, Padding p) => new Padding(Dpi.px(scale, p.Left), Dpi.px(scale, p.Top), Dpi.px(scale, p.Right), Dpi.px(scale, p.Bottom));

        static System.Drawing.Size scaleLimit(double scale, System.Drawing.Size s) => new System.Drawing.Size(scaleConstraint(scale, s.Width), scaleConstraint(scale, s.Height));

        /// <summary>Sets every recorded design at the scale: margins, size limits, tree rows, strip images, plain combos' fonts, combo items.</summary>
        internal static void applyControlLayout(Control root, double scale)
        {
            foreach (Control c in tree(root))
            {
                ControlLayoutDesign d;
                if (controlLayoutDesigns.TryGetValue(c, out d))
                {
                    c.Margin = scalePadding(scale, d.margin);
                    c.MinimumSize = scaleLimit(scale, d.minimumSize);
                    c.MaximumSize = scaleLimit(scale, d.maximumSize);
                }
                TreeDesign td; StripDesign sd; ComboDesign cd;
                if (c is TreeControl t && treeDesigns.TryGetValue(t, out td))
                {
                    t.Font = scale == 1 ? td.font : scaledCopy(td.font, scale);
                    t.RowHeight = Dpi.px(scale, td.rowHeight);
                    t.Indent = Dpi.px(scale, td.indent);
                    for (int i = 0; i < t.NodeControls.Count && i < td.leftMargins.Length; i++)
                        t.NodeControls[i].LeftMargin = Dpi.px(scale, td.leftMargins[i]);
                    treeScales.GetValue(t, new ScaleRefFactory(scale).Invoke).contents = scale;
                }
                else if (c is ToolStrip s && stripDesigns.TryGetValue(s, out sd))
                    s.ImageScalingSize = new System.Drawing.Size(Dpi.px(scale, sd.imageScalingSize.Width), Dpi.px(scale, sd.imageScalingSize.Height));
                else if (c is ComboBox cb && comboDesigns.TryGetValue(cb, out cd))
                {
                    if (cb.DrawMode == DrawMode.Normal) SettingsField.apply(cb);
                    cb.ItemHeight = Math.Max(1, Dpi.px(scale, cd.itemHeight));
                }
            }
        }

        /// <summary>
        /// What scaling leaves out: check boxes and radio buttons get glyphs of the scaled size (and
        /// room for them), disabled labels flat text, trees their header height; after a rescale
        /// (factor other than 1) the layout runs again.
        /// </summary>
        internal static void fixups(Control root, double scale, double factor)
        {
            foreach (Control c in tree(root).ToList())
            {
                object marker;
                if ((c is CheckBox || c is RadioButton) && (scale != 1 || glyphPadded.TryGetValue(c, out marker)))
                {
                    c.Padding = glyphPaddingAt(scale);
                    if (!glyphPadded.TryGetValue(c, out marker)) glyphPadded.Add(c, null);
                    ScaledChoiceGlyph.attach(c, c is RadioButton);
                }
                else if (c is Label label) FlatDisabledLabel.attach(label);
                else if (c is TreeControl t) headerHeightField?.SetValue(t, treeHeaderHeight(t));
            }
            if (factor != 1) root.PerformLayout();
        }

        /// <summary>Lays out every page of each tab control, the hidden ones too, so that each shows settled when picked.</summary>
        internal static void settleTabPages(Form form)
        {
            foreach (TabControl tabs in tree(form).OfType<TabControl>().ToList())
                foreach (TabPage page in tabs.TabPages)
                    page.PerformLayout();
        }
    }
}
