/*
 * Builds a settings page of check boxes, a number field and two hot-key fields, stacked by column
 * into single-column auto-sized tables, with the shortcut controls inside a group box. Each
 * control is first filled from the settings (run at startup from StartupRegistration, dark mode
 * from DarkMode) and only then given a handler that writes its key through write, so filling a
 * control never writes a setting.
 */
using System;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// The general page: run at startup (runAtStartup), taskbar grouping (groupTaskbarButtons),
    /// dark mode (EnableDarkMode), the tab preview and its size (EnableTabPreview, TabPreviewSize),
    /// and the shortcut keys: Ctrl+1..9, Alt+1..9, next and previous tab (enableCtrlNumberHotKey,
    /// enableAltNumberHotKey, nextTab, prevTab). Every control writes its setting as it changes,
    /// and the program follows the change while it runs.
    /// </summary>
    public class GeneralPage
    {
        internal readonly CheckBox runAtStartup, groupTaskbarButtons, darkMode, tabPreview, ctrlNumber, altNumber;
        internal readonly SettingsNumericUpDown previewSize;
        internal readonly Win32.HotKeyControl nextTab, prevTab;
        internal readonly TableLayoutPanel panel;

        public Control control => panel;

        static ISettings settings => GlobalServices.Services.get<ISettings>();

        /// <summary>
        /// The value is boxed before it goes into the tuple: a bool from a check box, an int from
        /// the number field or a hot key.
        /// </summary>
        static void write(string key, object value) => settings.setValue(Tuple.Create(key, value));

        /// <summary>
        /// Gives the stored flag when the lookup returns Some, and byDefault when it returns None.
        /// </summary>
        static bool setting(string key, bool byDefault) => Operators.DefaultArg(JObjectHelper.tryGetBool(settings.root, key), byDefault);

        static CheckBox box(string caption, string key, bool isChecked)
        {
            CheckBox check = new CheckBox { Text = Localization.getString(caption), AutoSize = true, Checked = isChecked, Margin = new Padding(0, EdgeRows.marginPx, 0, EdgeRows.marginPx) };
            // Attached after Checked is set in the initializer, so the starting value is not
            // written back.
            check.CheckedChanged += (sender, e) => write(key, check.Checked);
            return check;
        }

        static Win32.HotKeyControl hotKey(TableLayoutPanel table, string caption, string key, int row)
        {
            Win32.HotKeyControl field = new Win32.HotKeyControl { Anchor = AnchorStyles.Left | AnchorStyles.Right, Margin = new Padding(0, EdgeRows.marginPx, 0, EdgeRows.marginPx) };
            // An absent key gives 0, which is Keys.None, so the field starts empty; the stored int
            // is the Keys value with its modifier bits included.
            field.HotKey = (Keys)Operators.DefaultArg(JObjectHelper.getIntOption(settings.root, key), 0);
            field.HotKeyChanged += (sender, e) => write(key, (int)field.HotKey);
            // The caption goes in column 0 and the field in column 1 of the same row, so each hot
            // key needs its own row number from the caller.
            EdgeRows.place(table, EdgeRows.caption(Localization.getString(caption)), 0, row);
            EdgeRows.place(table, field, 1, row);
            return field;
        }

        static TableLayoutPanel column(params Control[] rows)
        {
            // With one column and one AutoSize row style added per control, the controls land in
            // rows in argument order; the table sizes itself to them and docks to the top.
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 1, RowCount = rows.Length, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            foreach (Control row in rows)
            {
                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                table.Controls.Add(row);
            }
            return table;
        }

        public GeneralPage()
        {
            // Its starting state is read from the startup registration of the running executable,
            // not from the settings key it writes to.
            runAtStartup = box("RunAtStartup", Program.AppState.RunAtStartupKey, StartupRegistration.isEnabled(Application.ExecutablePath));
            groupTaskbarButtons = box("GroupTaskbarButtons", Program.AppState.TaskbarGroupingKey, setting(Program.AppState.TaskbarGroupingKey, false));
            darkMode = box("DarkMode", DarkMode.settingKey, DarkMode.darkModeEnabled);
            tabPreview = box("EnableTabPreview", TabHover.PreviewKey, setting(TabHover.PreviewKey, true));
            TableLayoutPanel sizeRow = EdgeRows.rowTable(1);
            previewSize = EdgeRows.CreateNumberRow(TabHover.DefaultPreviewSize, sizeRow, Localization.getString("TabPreviewSize"), 0);
            // The field starts at the stored size, or at DefaultPreviewSize when none is stored,
            // before its handler is attached.
            EdgeRows.setNumber(previewSize, Operators.DefaultArg(JObjectHelper.getIntOption(settings.root, TabHover.PreviewSizeKey), TabHover.DefaultPreviewSize));
            previewSize.ValueChanged += (sender, e) => write(TabHover.PreviewSizeKey, (int)previewSize.Value);
            ctrlNumber = box("EnableCtrlNumberHotKey", Program.AppState.CtrlNumberKey, setting(Program.AppState.CtrlNumberKey, false));
            altNumber = box("EnableAltNumberHotKey", Program.AppState.AltNumberKey, setting(Program.AppState.AltNumberKey, false));
            TableLayoutPanel keys = EdgeRows.rowTable(2);
            nextTab = hotKey(keys, "NextTab", Program.AppState.NextTabKey, 0);
            prevTab = hotKey(keys, "PrevTab", Program.AppState.PrevTabKey, 1);
            GroupBox shortcuts = new GroupBox { Text = Localization.getString("ShortcutKeys"), AutoSize = true, Dock = DockStyle.Top, Padding = new Padding(8) };
            shortcuts.Controls.Add(column(ctrlNumber, altNumber, keys));
            panel = column(runAtStartup, groupTaskbarButtons, darkMode, tabPreview, sizeRow, shortcuts);
        }
    }
}
