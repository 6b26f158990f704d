/*
 * Tree-view checkbox node controls that size their box from SettingsDpi.checkBoxSizeFor on the
 * owning tree rather than using a fixed size. DarkNodeCheckBox only changes measurement.
 * ScaledNodeCheckBox also draws the box itself at that size, and otherwise falls back to the base
 * drawing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Qualerel
{
    [Serializable]
    public class DarkNodeCheckBox : CheckBoxNodeBase
    {
        /// <summary>
        /// Reports a square whose side is the per-tree size, so row layout reserves the same space
        /// that Draw later fills.
        /// </summary>
        public override System.Drawing.Size MeasureSize(TreeNodeInfo _node, DrawContext _context)
        {
            int size = SettingsDpi.checkBoxSizeFor(this.Parent);
            return new System.Drawing.Size(size, size);
        }
    }

    [Serializable]
    public class ScaledNodeCheckBox : CheckBoxNodeBase
    {
        public override System.Drawing.Size MeasureSize(TreeNodeInfo _node, DrawContext _context)
        {
            int size = SettingsDpi.checkBoxSizeFor(this.Parent);
            return new System.Drawing.Size(size, size);
        }

        public override void Draw(TreeNodeInfo node, DrawContext context)
        {
            int size = SettingsDpi.checkBoxSizeFor(this.Parent);
            // A size of 13, or visual styles being off, leaves drawing to the base class; any
            // other size draws a size by size glyph.
            if (size == 13 || !Application.RenderWithVisualStyles)
            {
                base.Draw(node, context);
                return;
            }

            var bounds = GetBounds(node, context);
            // Checked maps to CheckedNormal, Indeterminate to MixedNormal and anything else to
            // UncheckedNormal; only the element's State is passed on.
            var element = GetCheckState(node) == CheckState.Checked
                ? System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.CheckedNormal
                : GetCheckState(node) == CheckState.Indeterminate
                    ? System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.MixedNormal
                    : System.Windows.Forms.VisualStyles.VisualStyleElement.Button.CheckBox.UncheckedNormal;
            // The rectangle keeps the node bounds' top-left corner but takes the measured size, so
            // the glyph matches what MeasureSize reported.
            ScaledChoiceGlyph.draw(
                context.Graphics,
                new Rectangle(bounds.X, bounds.Y, size, size),
                false,
                element.State);
        }
    }
}
