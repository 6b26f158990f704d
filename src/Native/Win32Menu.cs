using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Context menus (tab strip, shell drop) at a screen point.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Win32Menu
    {
        /// <summary>
        /// Shows the items at pt with the menu font scaled by scale, in dark colours when asked. An
        /// item with a preview frame shows the frame while it is hovered. The menu is disposed once
        /// it has closed and its click has run.
        /// </summary>
        public static void show(IntPtr owner, Pt pt, double scale, List2<ContextMenuItem> items, bool darkMode)
        {
            var menu = new ContextMenuStrip();
            Font font = SystemFonts.MenuFont;
            menu.Font = new Font(font.FontFamily, (float)(font.SizeInPoints * scale), font.Style, GraphicsUnit.Point);
            // The frame takes no input; disabled, its moves (native, under Mono a system move of the
            // form) do not count as a click on the program, which would close the menu.
            var preview = new Lazy<SnapPreview>(() => new SnapPreview { Enabled = false });
            menu.Items.AddRange(build(items, darkMode, preview));
            if (darkMode)
                paint(menu.Items);
            menu.Closed += (sender, e) => menu.BeginInvoke(new Action(() =>
            {
                if (preview.IsValueCreated)
                    preview.Value.Dispose();
                menu.Dispose();
            }));
            menu.Show(new Point(pt.x, pt.y));
        }

        private static ToolStripItem[] build(IEnumerable<ContextMenuItem> items, bool darkMode, Lazy<SnapPreview> preview) =>
            items.Select(item =>
            {
                switch (item)
                {
                    case ContextMenuItem.CmiRegular regular:
                        return entry(regular.item.text, regular.item.image, regular.item.flags, regular.item.click);
                    case ContextMenuItem.CmiPopUp popUp:
                        ToolStripMenuItem sub = entry(popUp.item.text, popUp.item.image, popUp.item.flags, null);
                        sub.DropDownItems.AddRange(build(popUp.item.items, darkMode, preview));
                        return sub;
                    case ContextMenuItem.CmiPreviewFrom previewed:
                        ToolStripMenuItem shown = entry(previewed.item1.text, previewed.item1.image, previewed.item1.flags, previewed.item1.click);
                        shown.MouseEnter += (sender, e) =>
                            preview.Value.UpdateBounds(previewed.item2.Invoke(null) ?? previewed.item3.Invoke(null), darkMode, FSharpList<IntPtr>.Empty, null);
                        shown.MouseLeave += (sender, e) => preview.Value.UpdateBounds(null, darkMode, FSharpList<IntPtr>.Empty, null);
                        return shown;
                    default:
                        return (ToolStripItem)new ToolStripSeparator();
                }
            }).ToArray();

        /// <summary>flags: 1 greyed, 8 checked.</summary>
        private static ToolStripMenuItem entry(string text, FSharpOption<Img> image, List2<int> flags, FSharpFunc<Unit, Unit> click)
        {
            var menuItem = new ToolStripMenuItem(text, image == null ? null : image.Value.bitmap);
            menuItem.Enabled = !flags.Contains(1);
            menuItem.Checked = flags.Contains(8);
            if (click != null)
                menuItem.Click += (sender, e) => click.Invoke(null);
            return menuItem;
        }

        private static void paint(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                item.BackColor = Color.FromArgb(43, 43, 43);
                item.ForeColor = Color.White;
                if (item is ToolStripMenuItem sub)
                    paint(sub.DropDownItems);
            }
        }
    }
}
