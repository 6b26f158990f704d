/*
 * Keeps at most one settings window through the static open field, reusing it until it is
 * disposed. The constructor puts the general, programs, nested four-edge and colour pages into one
 * TabControl, then sizes the window for the DPI under the cursor and centres it there. The four
 * edge panels share one callback that refreshes all of them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// The settings window, opened from the tab menu: the general page, the programs page, the tab
    /// pages of the four edges and the colour page. Every control writes its setting as it changes.
    /// </summary>
    public sealed class SettingsWindow : DpiAwareDialog
    {
        static SettingsWindow open;

        internal readonly GeneralPage general = new GeneralPage();
        internal readonly ProgramsPage programs = new ProgramsPage();
        internal readonly EdgeSettingsPanel[] edges;
        internal readonly AppearanceView appearance = new AppearanceView();
        internal readonly TabControl pages = new TabControl { Dock = DockStyle.Fill };

        /// <summary>Opens the settings window, or brings the open one forward (on the UI thread).</summary>
        public static void show()
        {
            // A form shown with Show is disposed when it is closed, so after the window closes the
            // next call builds a new one.
            if (open == null || open.IsDisposed)
            {
                open = new SettingsWindow();
                open.Show();
            }
            else open.Activate();
        }

        static TabPage page(string key, Control content)
        {
            TabPage tab = new TabPage(Localization.getString(key)) { AutoScroll = true, Padding = new Padding(8) };
            tab.Controls.Add(content);
            return tab;
        }

        internal SettingsWindow()
        {
            // Trailing dots are trimmed, e.g. "Settings..." becomes "Settings".
            Text = Localization.getString("Settings").TrimEnd('.');
            StartPosition = FormStartPosition.Manual;
            // The lambda reads the edges field only when it is called, so it can be made before
            // edges is assigned below.
            FSharpFunc<Unit, Unit> refreshEdges = FuncConvert.FromAction(() => { foreach (EdgeSettingsPanel edge in edges) edge.refresh(); });
            edges = new[] { TabEdges.Edge.Top, TabEdges.Edge.Left, TabEdges.Edge.Right, TabEdges.Edge.Bottom }
                .Select(edge => new EdgeSettingsPanel(edge, refreshEdges)).ToArray();
            TabControl edgePages = new TabControl { Dock = DockStyle.Fill };
            // In the same order as edges: Top, Left, Right, Bottom.
            string[] edgeKeys = { "TopTabs", "LeftTabs", "RightTabs", "BottomTabs" };
            for (int i = 0; i < edges.Length; i++) edgePages.TabPages.Add(page(edgeKeys[i], edges[i].control));
            pages.TabPages.Add(page("General", general.control));
            pages.TabPages.Add(page("Programs", programs.control));
            TabPage tabsPage = page("Appearance", edgePages);
            // Each nested edge page scrolls itself, as page sets AutoScroll on it.
            tabsPage.AutoScroll = false;
            pages.TabPages.Add(tabsPage);
            pages.TabPages.Add(page("ColorPage", appearance.control));
            Controls.Add(pages);
            SettingsDpi.setWindowDesign(this, new Size(760, 680));
            // The window is sized for the scale at the cursor and centred on the cursor, which is
            // why StartPosition is Manual.
            double scale = SettingsDpi.forCursor();
            InitializeDpi(scale);
            System.Drawing.Point cursor = Cursor.Position;
            SettingsDpi.placeWindow(this, SettingsDpi.centeredAt(new WindowPoint(cursor.X, cursor.Y), SettingsDpi.windowSizeAt(this, scale)));
            if (DarkMode.darkModeEnabled) DarkMode.applyDarkThemeBranch15ToForm(this, true);
        }
    }
}
