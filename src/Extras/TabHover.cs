using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>
    /// While the pointer rests on a tab: the tab's title in a tooltip beside the tab and, unless
    /// the setting EnableTabPreview is off, a preview of the tab's window beside the tooltip, its
    /// long edge TabPreviewSize pixels (at 96 DPI). The strip tells where the pointer is, on the UI thread.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TabHover
    {
        internal const string PreviewKey = "EnableTabPreview", PreviewSizeKey = "TabPreviewSize";
        internal const int DefaultPreviewSize = 300, Gap = 2;

        static Timer delay;
        static Tuple<IntPtr, string, Rectangle, TabEdges.Edge> pending;
        static TabTooltipForm tooltip;
        static Label label;
        internal static TabPreview preview;

        /// <summary>The pointer came onto the tab of window hwnd (text: its title, bounds: the tab on screen).</summary>
        public static void enter(IntPtr hwnd, string text, Rectangle bounds, TabEdges.Edge edge)
        {
            leave();
            pending = Tuple.Create(hwnd, text, bounds, edge);
            if (delay == null)
            {
                delay = new Timer { Interval = SystemInformation.MouseHoverTime };
                delay.Tick += (sender, e) => show();
            }
            delay.Start();
        }

        /// <summary>The pointer left the tab, or the tab was pressed: tooltip and preview go.</summary>
        public static void leave()
        {
            pending = null;
            delay?.Stop();
            tooltip?.Hide();
            preview?.Dismiss();
        }

        static void show()
        {
            delay.Stop();
            Tuple<IntPtr, string, Rectangle, TabEdges.Edge> at = pending;
            if (at == null) return;
            JObject settings = GlobalServices.Services.get<ISettings>().root;
            bool dark = DarkMode.darkModeEnabled;
            if (tooltip == null)
            {
                tooltip = new TabTooltipForm { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, TopMost = true };
                label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(4, 2, 4, 2) };
                tooltip.Controls.Add(label);
            }
            label.Text = at.Item2;
            label.ForeColor = dark ? Color.White : SystemColors.InfoText;
            tooltip.BackColor = dark ? DarkMode.darkSurface : SystemColors.Info;
            System.Drawing.Size size = TextRenderer.MeasureText(at.Item2, label.Font) + label.Padding.Size + new System.Drawing.Size(2, 2);
            Rectangle tab = at.Item3, work = Screen.FromRectangle(tab).WorkingArea;
            Point place;
            switch (at.Item4.Tag)
            {
                case TabEdges.Edge.Tags.Bottom: place = new Point(tab.Left, tab.Top - Gap - size.Height); break;
                case TabEdges.Edge.Tags.Left: place = new Point(tab.Right + Gap, tab.Top); break;
                case TabEdges.Edge.Tags.Right: place = new Point(tab.Left - Gap - size.Width, tab.Top); break;
                default: place = new Point(tab.Left, tab.Bottom + Gap); break;
            }
            tooltip.Bounds = new Rectangle(Math.Max(work.Left, Math.Min(place.X, work.Right - size.Width)), Math.Max(work.Top, Math.Min(place.Y, work.Bottom - size.Height)), size.Width, size.Height);
            tooltip.Show();
            if (OptionModule.DefaultValue(true, JObjectHelper.tryGetBool(settings, PreviewKey)))
                (preview ?? (preview = new TabPreview())).ShowPreview(at.Item1, new PixelPoint(tab.Left + tab.Width / 2, tab.Top + tab.Height / 2), at.Item4,
                    tooltip.Bounds, OptionModule.DefaultValue(DefaultPreviewSize, JObjectHelper.getIntOption(settings, PreviewSizeKey)));
        }
    }
}
