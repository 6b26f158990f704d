// Stand-in for the Aga.Controls tree library (no package registry serves it): the node controls
// that measure and draw one cell of a tree row.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>One column of the tree's rows: it measures and draws its cell for each node.</summary>
    public abstract class NodeControl
    {
        internal TreeViewAdv Tree;

        /// <summary>The tree holding this control, when it is a TreeControl; null before it is added.</summary>
        public TreeControl Parent => Tree as TreeControl;
        public int LeftMargin { get; set; }

        public abstract Size MeasureSize(TreeNodeInfo node, DrawContext context);
        public abstract void Draw(TreeNodeInfo node, DrawContext context);

        /// <summary>The measured size, at the left of the cell and centred in the row.</summary>
        protected Rectangle GetBounds(TreeNodeInfo node, DrawContext context)
        {
            Size size = MeasureSize(node, context);
            Rectangle cell = context.Bounds;
            return new Rectangle(cell.X, cell.Y + (cell.Height - size.Height) / 2, size.Width, size.Height);
        }
    }

    /// <summary>A check box per node, showing and toggling the node's CheckState.</summary>
    public abstract class CheckBoxNodeBase : NodeControl
    {
        public event EventHandler<TreeNodeInfo> CheckStateChanged;

        public override Size MeasureSize(TreeNodeInfo node, DrawContext context) => new Size(13, 13);

        public override void Draw(TreeNodeInfo node, DrawContext context)
        {
            CheckState state = GetCheckState(node);
            ButtonState look = (context.Enabled ? ButtonState.Normal : ButtonState.Inactive) | (state == CheckState.Unchecked ? 0 : ButtonState.Checked);
            if (state == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(context.Graphics, GetBounds(node, context), look);
            else
                ControlPaint.DrawCheckBox(context.Graphics, GetBounds(node, context), look);
        }

        protected CheckState GetCheckState(TreeNodeInfo node) => node.CheckState;

        internal void Toggle(TreeNodeInfo node)
        {
            node.CheckState = node.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            CheckStateChanged?.Invoke(this, node);
        }
    }

    /// <summary>The node's text in the tree's font and colour.</summary>
    public class NodeTextBox : NodeControl
    {
        public override Size MeasureSize(TreeNodeInfo node, DrawContext context) => TextRenderer.MeasureText(node.Text ?? "", context.Font);

        public override void Draw(TreeNodeInfo node, DrawContext context)
        {
            TextRenderer.DrawText(context.Graphics, node.Text, context.Font, context.Bounds,
                context.Enabled ? Tree.ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }
}
