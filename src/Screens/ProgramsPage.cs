/*
 * Shows an auto-grouping check box over a two-level tree: a node per category, each listing every
 * known program with a check box. reload rebuilds the tree from the settings and the running
 * windows; toggled writes a category's checked programs back at once. Category nodes carry their
 * number as an int Tag and program nodes their path as a string Tag, which is how toggled tells
 * them apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>
    /// The programs page: auto-grouping on or off (enableAutoGrouping) and a tree of the ten
    /// categories (category1 .. category10), each with a check box per program, the programs that
    /// have windows now and those the categories name. A program checked in a category joins it.
    /// </summary>
    public class ProgramsPage
    {
        /// <summary>
        /// Only the count of categoryKeys is used; the keys themselves are built as "category" + n,
        /// with n starting at 1.
        /// </summary>
        internal static int categoryCount => Program.AppState.categoryKeys.Length;
        internal readonly CheckBox autoGrouping;
        internal readonly TreeControl tree;
        internal readonly TableLayoutPanel panel;

        public Control control => panel;

        static ISettings settings => GlobalServices.Services.get<ISettings>();

        public ProgramsPage()
        {
            autoGrouping = new CheckBox { Text = Localization.getString("EnableAutoGrouping"), AutoSize = true, Margin = new Padding(0, EdgeRows.marginPx, 0, EdgeRows.marginPx) };
            // Set before the handler below is attached, so loading does not write the setting.
            autoGrouping.Checked = Operators.DefaultArg(JObjectHelper.tryGetBool(settings.root, Program.AppState.AutoGroupingKey), false);
            autoGrouping.CheckedChanged += (sender, e) => settings.setValue(Tuple.Create(Program.AppState.AutoGroupingKey, (object)autoGrouping.Checked));
            // Hands reload over as an F# function for the header's Refresh button.
            Tuple<TableLayoutPanel, Button> header = EdgeRows.pageHeader(autoGrouping, "Refresh", Microsoft.FSharp.Core.FuncConvert.FromAction(reload));
            tree = new TreeControl { Dock = DockStyle.Fill, MinimumSize = new System.Drawing.Size(0, 300) };
            CheckBoxNodeBase check = DarkModeFactory.makeNodeCheckBox();
            check.CheckStateChanged += (sender, node) => toggled(node);
            tree.NodeControls.Add(check);
            tree.NodeControls.Add(new NodeTextBox { LeftMargin = 3 });
            panel = new TableLayoutPanel { ColumnCount = 1, RowCount = 3, Dock = DockStyle.Fill, Margin = new Padding(0) };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            panel.Controls.Add(header.Item1, 0, 0);
            panel.Controls.Add(EdgeRows.caption(Localization.getString("ProcessName")), 0, 1);
            panel.Controls.Add(tree, 0, 2);
            reload();
        }

        /// <summary>The program paths the category names.</summary>
        internal static List<string> category(int n) => new Program.CategoryKeyLookup(settings.root).Invoke("category" + n).ToList();

        /// <summary>The programs of the other programs' visible windows, as the settings keep paths.</summary>
        internal static IEnumerable<string> runningPrograms()
        {
            int own = Process.GetCurrentProcess().Id;
            // Only visible windows with a known path count; paths are made canonical so they match
            // the stored ones, and duplicates stay in for reload to remove.
            return new WindowSystem().windowsInZorder.listValue.Where(w => w.isVisible && w.pid.value != own)
                .Select(w => w.pid.processPath).Where(p => !string.IsNullOrEmpty(p)).Select(AppPath.canonical);
        }

        /// <summary>Lists the categories again with the programs running now and the ones they name.</summary>
        internal void reload()
        {
            List<string>[] categories = Enumerable.Range(1, categoryCount).Select(category).ToArray();
            // Distinct keeps the first spelling it meets, and running programs come first, so
            // "C:\A.exe" running and "c:\a.exe" stored give one entry, "C:\A.exe"; the list is
            // then sorted ignoring case.
            List<string> programs = runningPrograms().Concat(categories.SelectMany(c => c)).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(p => p, StringComparer.OrdinalIgnoreCase).ToList();
            tree.Nodes.Clear();
            for (int n = 1; n <= categoryCount; n++)
            {
                TreeNodeInfo node = new TreeNodeInfo(Localization.getString("Category") + n) { Tag = n, IsExpanded = categories[n - 1].Count > 0 };
                foreach (string path in programs)
                    node.Nodes.Add(new TreeNodeInfo(path) { Tag = path, CheckState = categories[n - 1].Contains(path, StringComparer.OrdinalIgnoreCase) ? CheckState.Checked : CheckState.Unchecked });
                node.CheckState = stateOf(node);
                tree.Nodes.Add(node);
            }
            tree.Invalidate();
        }

        /// <summary>
        /// Checked when there is at least one program and every one is checked, Indeterminate when
        /// some are, else Unchecked; e.g. 1 of 3 checked gives Indeterminate, and an empty category
        /// gives Unchecked.
        /// </summary>
        static CheckState stateOf(TreeNodeInfo category) =>
            category.Nodes.Count > 0 && category.Nodes.All(p => p.CheckState == CheckState.Checked) ? CheckState.Checked
            : category.Nodes.Any(p => p.CheckState == CheckState.Checked) ? CheckState.Indeterminate : CheckState.Unchecked;

        /// <summary>A program checked or unchecked in a category, or a whole category: its list is written.</summary>
        internal void toggled(TreeNodeInfo node)
        {
            TreeNodeInfo categoryNode = node.Tag is int ? node : tree.Nodes.First(c => c.Nodes.Contains(node));
            // Checking a category pushes its state down to every program in it; checking a program
            // recomputes its category from all of its programs.
            if (node == categoryNode)
                foreach (TreeNodeInfo program in node.Nodes) program.CheckState = node.CheckState;
            else categoryNode.CheckState = stateOf(categoryNode);
            // The category's whole list is replaced by the paths of its Checked programs, under
            // "category" + its number, e.g. "category3"; Indeterminate children are not written.
            settings.setValue(Tuple.Create("category" + categoryNode.Tag, (object)new JArray(categoryNode.Nodes.Where(p => p.CheckState == CheckState.Checked).Select(p => (string)p.Tag))));
            tree.Invalidate();
        }
    }
}
