// Stand-in for the Aga.Controls tree library (no package registry serves it): a WinForms tree that
// lays out its visible nodes in rows and draws each row through its node controls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>A node of the tree: its text, check state and children, shown while expanded.</summary>
    public class TreeNodeInfo
    {
        public TreeNodeInfo(string text) { Text = text; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public CheckState CheckState { get; set; }
        public bool IsExpanded { get; set; } = true;
        public List<TreeNodeInfo> Nodes { get; } = new List<TreeNodeInfo>();
    }

    /// <summary>What a node control draws with: the graphics, its cell in the row and the tree's font.</summary>
    public class DrawContext
    {
        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }
        public Font Font { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// The tree view: one row per visible node, an expander column per level, then the node controls
    /// left to right. A click on a check box toggles it; a click on the expander opens or closes the node.
    /// </summary>
    public class TreeViewAdv : ScrollableControl
    {
        // The column header's height, shown in column mode only (which the program does not use);
        // the program's DPI code reads and writes it by reflection.
        private int _columnHeaderHeight = 20;
        private int rowHeight = 16, indent = 19;

        public TreeViewAdv()
        {
            NodeControls = new NodeControlCollection(this);
            BackColor = SystemColors.Window;
            AutoScroll = true;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Collection<NodeControl> NodeControls { get; }
        public List<TreeNodeInfo> Nodes { get; } = new List<TreeNodeInfo>();
        public int RowHeight { get => rowHeight; set { rowHeight = value; Invalidate(); } }
        public int Indent { get => indent; set { indent = value; Invalidate(); } }

        private static IEnumerable<KeyValuePair<TreeNodeInfo, int>> Rows(List<TreeNodeInfo> nodes, int level)
        {
            foreach (TreeNodeInfo node in nodes)
            {
                yield return new KeyValuePair<TreeNodeInfo, int>(node, level);
                if (node.IsExpanded)
                    foreach (var row in Rows(node.Nodes, level + 1))
                        yield return row;
            }
        }

        private IEnumerable<KeyValuePair<NodeControl, Rectangle>> Cells(TreeNodeInfo node, int level, int y, DrawContext context)
        {
            int x = (level + 1) * indent;
            foreach (NodeControl control in NodeControls)
            {
                x += control.LeftMargin;
                int width = control.MeasureSize(node, context).Width;
                yield return new KeyValuePair<NodeControl, Rectangle>(control, new Rectangle(x, y, width, rowHeight));
                x += width;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var rows = Rows(Nodes, 0).ToList();
            var extent = new Size(0, rows.Count * rowHeight);
            if (AutoScrollMinSize != extent)
                AutoScrollMinSize = extent;
            var context = new DrawContext { Graphics = e.Graphics, Font = Font, Enabled = Enabled };
            int y = AutoScrollPosition.Y;
            foreach (var row in rows)
            {
                if (row.Key.Nodes.Count > 0)
                {
                    var box = new Rectangle(row.Value * indent + (indent - 9) / 2, y + (rowHeight - 9) / 2, 8, 8);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                    e.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                    if (!row.Key.IsExpanded)
                        e.Graphics.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                }
                foreach (var cell in Cells(row.Key, row.Value, y, context))
                {
                    context.Bounds = cell.Value;
                    cell.Key.Draw(row.Key, context);
                }
                y += rowHeight;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int offset = e.Y - AutoScrollPosition.Y;
            var rows = Rows(Nodes, 0).ToList();
            if (offset / rowHeight >= rows.Count)
                return;
            var row = rows[offset / rowHeight];
            if (row.Key.Nodes.Count > 0 && e.X >= row.Value * indent && e.X < (row.Value + 1) * indent)
                row.Key.IsExpanded = !row.Key.IsExpanded;
            foreach (var cell in Cells(row.Key, row.Value, e.Y - offset % rowHeight, new DrawContext { Font = Font, Enabled = Enabled }))
                if (cell.Value.Contains(e.Location) && cell.Key is CheckBoxNodeBase box)
                    box.Toggle(row.Key);
            Invalidate();
        }

        private sealed class NodeControlCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv tree;
            public NodeControlCollection(TreeViewAdv tree) { this.tree = tree; }

            protected override void InsertItem(int index, NodeControl item)
            {
                item.Tree = tree;
                base.InsertItem(index, item);
                tree.Invalidate();
            }

            protected override void SetItem(int index, NodeControl item)
            {
                this[index].Tree = null;
                item.Tree = tree;
                base.SetItem(index, item);
                tree.Invalidate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Tree = null;
                base.RemoveItem(index);
                tree.Invalidate();
            }

            protected override void ClearItems()
            {
                foreach (NodeControl control in this)
                    control.Tree = null;
                base.ClearItems();
                tree.Invalidate();
            }
        }
    }

    /// <summary>The tree the program creates; its node controls see it as their Parent.</summary>
    public class TreeControl : TreeViewAdv
    {
    }
}
