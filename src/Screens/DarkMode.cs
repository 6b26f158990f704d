using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// The dark look of menus and the settings dialog, switched by the setting EnableDarkMode: dark
    /// surfaces and light text for the dialog's controls, a dark menu renderer, and (where Windows
    /// offers them) the dark application mode for native menus and a dark title bar.
    /// </summary>
    public static class DarkMode
    {
        public const string settingKey = "EnableDarkMode";

        public delegate int SetPreferredAppModeDelegate(int mode);
        public delegate void FlushMenuThemesDelegate();

        /// <summary>The setting EnableDarkMode; off when it is missing.</summary>
        public static bool darkModeEnabled => Operators.DefaultArg(JObjectHelper.tryGetBool(GlobalServices.Services.get<ISettings>().root, settingKey), false);

        public static Color darkSurface => DarkModeTheme.SurfaceColor;
        public static Color darkText => DarkModeTheme.LightBackColor;
        public static Color darkBorder => DarkModeTheme.HoverColor;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)] static extern IntPtr LoadLibrary(string name);
        [DllImport("kernel32.dll")] static extern IntPtr GetProcAddress(IntPtr module, IntPtr ordinal);
        [DllImport("dwmapi.dll")] static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        /// <summary>
        /// Finds uxtheme's SetPreferredAppMode (ordinal 135) and FlushMenuThemes (136), which
        /// Windows 10 1903 and later have; where they are missing both stay None.
        /// </summary>
        public static void initializeDarkModeForMenus()
        {
            try
            {
                IntPtr uxtheme = LoadLibrary("uxtheme.dll");
                IntPtr setMode = uxtheme == IntPtr.Zero ? IntPtr.Zero : GetProcAddress(uxtheme, new IntPtr(135));
                IntPtr flush = uxtheme == IntPtr.Zero ? IntPtr.Zero : GetProcAddress(uxtheme, new IntPtr(136));
                if (setMode != IntPtr.Zero && flush != IntPtr.Zero)
                {
                    DarkModeTheme.SetPreferredAppMode = FSharpOption<SetPreferredAppModeDelegate>.Some(Marshal.GetDelegateForFunctionPointer<SetPreferredAppModeDelegate>(setMode));
                    DarkModeTheme.FlushMenuThemes = FSharpOption<FlushMenuThemesDelegate>.Some(Marshal.GetDelegateForFunctionPointer<FlushMenuThemesDelegate>(flush));
                }
            }
            catch (Exception)
            {
            }
            DarkModeTheme.IsInitialized = true;
        }

        /// <summary>Native menus follow the mode: 2 forces dark, 0 is the default.</summary>
        static void setMenuMode(bool dark)
        {
            int mode = dark ? 2 : 0;
            if (DarkModeTheme.ThemeState == mode || DarkModeTheme.SetPreferredAppMode == null) return;
            DarkModeTheme.SetPreferredAppMode.Value(mode);
            DarkModeTheme.FlushMenuThemes.Value();
            DarkModeTheme.ThemeState = mode;
        }

        /// <summary>
        /// Gives the dialog and its controls the dark colours (dark true) or the ones they had
        /// before (false), its tool strips the dark renderer, and its title bar the dark attribute
        /// (DWMWA_USE_IMMERSIVE_DARK_MODE, 20 since Windows 10 build 19041, 19 before).
        /// </summary>
        public static void applyDarkThemeBranch15ToForm(DpiAwareDialog form, bool dark)
        {
            setMenuMode(dark);
            int on = dark ? 1 : 0;
            try
            {
                if (DwmSetWindowAttribute(form.Handle, 20, ref on, 4) != 0) DwmSetWindowAttribute(form.Handle, 19, ref on, 4);
            }
            catch (Exception)
            {
            }
            foreach (Control c in SettingsDpi.tree(form))
            {
                object saved;
                // Controls whose colours are their content (colour swatches) keep them.
                if (DarkModeTheme.ControlOverrides.TryGetValue(c, out saved)) continue;
                if (!DarkModeTheme.ControlStates.TryGetValue(c, out saved))
                    DarkModeTheme.ControlStates.Add(c, saved = Tuple.Create(c.BackColor, c.ForeColor));
                Tuple<Color, Color> light = (Tuple<Color, Color>)saved;
                bool field = c is TextBoxBase || c is ComboBox || c is NumericUpDown || c is ListBox || c is Aga.Controls.Tree.TreeViewAdv;
                c.BackColor = dark ? (field ? DarkModeTheme.DeepBackColor : darkSurface) : light.Item1;
                c.ForeColor = dark ? darkText : light.Item2;
                if (c is ToolStrip strip) strip.Renderer = dark ? (ToolStripRenderer)DarkModeTheme.MenuRenderer : new ToolStripProfessionalRenderer();
                if (c is ButtonBase button && !(c is CheckBox) && !(c is RadioButton)) button.FlatStyle = dark ? FlatStyle.Flat : FlatStyle.Standard;
            }
        }

        /// <summary>The owner-drawn list of tab shapes; dark when dark mode is on.</summary>
        [Serializable]
        public class PreviewComboBox : ComboBox
        {
            public PreviewComboBox()
            {
                if (darkModeEnabled)
                {
                    BackColor = DarkModeTheme.DeepBackColor;
                    ForeColor = darkText;
                }
            }
        }

        /// <summary>Menus and tool strips in the dark colours: dark ground, light text, a lighter hovered item.</summary>
        public class DarkModeMenuRenderer : ToolStripProfessionalRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) =>
                e.Graphics.FillRectangle(DarkModeTheme.MenuBackgroundBrush, e.AffectedBounds);

            protected override void OnRenderImageMargin(ToolStripRenderEventArgs e) =>
                e.Graphics.FillRectangle(DarkModeTheme.MenuBackgroundBrush, e.AffectedBounds);

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                using (Pen pen = new Pen(darkBorder)) e.Graphics.DrawRectangle(pen, 0, 0, e.AffectedBounds.Width - 1, e.AffectedBounds.Height - 1);
            }

            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
                if (e.Item.Selected && e.Item.Enabled)
                    using (Brush hover = new SolidBrush(DarkModeTheme.HoverColor)) e.Graphics.FillRectangle(hover, r);
                else e.Graphics.FillRectangle(DarkModeTheme.MenuBackgroundBrush, r);
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                e.TextColor = e.Item.Enabled ? darkText : SystemColors.GrayText;
                base.OnRenderItemText(e);
            }

            protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
                int y = e.Item.Height / 2;
                using (Pen pen = new Pen(darkBorder)) e.Graphics.DrawLine(pen, 4, y, e.Item.Width - 4, y);
            }
        }
    }
}
