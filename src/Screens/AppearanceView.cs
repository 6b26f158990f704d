using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Newtonsoft.Json.Linq;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// The colour page: the theme list (the presets, the saved custom themes, and "Custom" for
    /// colours that are neither), buttons to save the colours as a theme, rename or delete a saved
    /// theme and copy or paste themes, and one button per tab colour. Picking a theme or a colour
    /// stores the colours (ColorThemes) and tells the strips.
    /// </summary>
    public class AppearanceView
    {
        internal readonly FSharpList<string> presetThemes = ListModule.OfArray(new[] { "Light", "Light Mono", "Dark", "Dark Blue", "Dark Mono 1", "Dark Mono 2", "Dark Mono 3", "Night Horizon", "Dark Red Frame" });
        internal FSharpList<ColorThemeData> customThemes = FSharpList<ColorThemeData>.Empty;
        internal ThemeItem[] themeItems = new ThemeItem[0];
        internal FSharpOption<ColorThemeData> savedCustomColors;
        internal bool initializingTheme, suppressEvents;
        internal readonly ComboBox colorThemeComboBox;
        internal readonly Button saveButton, editButton, clipboardButton;
        internal readonly Button[] colorButtons = new Button[15];
        internal readonly TableLayoutPanel panel;

        public Control control => panel;

        public const string customThemesKey = "customColorThemes";

        /// <summary>The saved custom themes; entries that cannot be read are left out.</summary>
        public static FSharpList<ColorThemeData> storedThemes(JObject root)
        {
            JArray list = root[customThemesKey] as JArray;
            return list == null ? FSharpList<ColorThemeData>.Empty
                : ListModule.Choose(EventBindings.AppearanceClosures.ColorThemeParser.Instance, ListModule.OfSeq(list.OfType<JObject>()));
        }

        public static void storeCustomThemes(JObject root, FSharpList<ColorThemeData> themes) =>
            root[customThemesKey] = new JArray(themes.Select(EventBindings.AppearanceClosures.ColorThemeSerializer.Instance.Invoke));

        static ISettings settings => GlobalServices.Services.get<ISettings>();
        static string text(string key) => Localization.getString(key);
        static FSharpFunc<object, FSharpFunc<EventArgs, Unit>> curried(FSharpFunc<EventArgs, Unit> handler) => FuncConvert.FromFunc<object, FSharpFunc<EventArgs, Unit>>(sender => handler);
        static Button button(string key, Action click)
        {
            Button b = new Button { Text = text(key), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(6, EdgeRows.marginPx, 0, EdgeRows.marginPx) };
            b.Click += (sender, e) => click();
            return b;
        }

        public AppearanceView()
        {
            colorThemeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Left | AnchorStyles.Right, Margin = new Padding(0, EdgeRows.marginPx, 0, EdgeRows.marginPx) };
            SettingsField.apply(colorThemeComboBox);
            colorThemeComboBox.DropDown += new AppearanceClosures.EventHandlerForwarder(curried(new AppearanceClosures.DropDownHeightUpdater(colorThemeComboBox))).Invoke;
            colorThemeComboBox.SelectedIndexChanged += new AppearanceClosures.EventHandlerWrapper(curried(new AppearanceClosures.ThemeSelectionChangedHandler(this))).Invoke;
            saveButton = button("SaveAs", saveAs);
            editButton = button("Edit", edit);
            ContextMenuStrip clipboard = new ContextMenuStrip();
            NumericFieldMenu.CreateMenuItem(clipboard, "CopySelectedTheme", new AppearanceClosures.CopyCurrentThemeToClipboard(this));
            NumericFieldMenu.CreateMenuItem(clipboard, "CopyAllPresetThemes", new AppearanceClosures.CopyPresetThemesToClipboard(this));
            NumericFieldMenu.CreateMenuItem(clipboard, "CopyAllSavedThemes", new AppearanceClosures.CopyCustomThemesToClipboard(this));
            NumericFieldMenu.CreateMenuItem(clipboard, "PasteThemes", FuncConvert.FromAction(pasteThemes));
            clipboardButton = button("ClipboardOperations", () => clipboard.Show(clipboardButton, new Point(0, clipboardButton.Height)));

            TableLayoutPanel themeRow = new TableLayoutPanel { ColumnCount = 5, RowCount = 1, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0) };
            themeRow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
            themeRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            for (int i = 0; i < 3; i++) themeRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            themeRow.Controls.Add(EdgeRows.caption(text("ColorTheme")), 0, 0);
            themeRow.Controls.Add(colorThemeComboBox, 1, 0);
            themeRow.Controls.Add(saveButton, 2, 0);
            themeRow.Controls.Add(editButton, 3, 0);
            themeRow.Controls.Add(clipboardButton, 4, 0);

            // Rows: text, fill, border; columns: inactive, selected, hovered, active, flashing tab.
            TableLayoutPanel grid = new TableLayoutPanel { ColumnCount = 6, RowCount = 4, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0) };
            string[] columns = { "Inactive", "Selected", "MouseOver", "Active", "Flash" }, rows = { "TextColor", "TabColor", "BorderColor" };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
            for (int c = 0; c < 5; c++)
            {
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
                grid.Controls.Add(EdgeRows.caption(text(columns[c])), c + 1, 0);
            }
            for (int r = 0; r < 3; r++)
            {
                grid.Controls.Add(EdgeRows.caption(text(rows[r])), 0, r + 1);
                for (int c = 0; c < 5; c++)
                {
                    Button swatch = colorButtons[r * 5 + c] = new Button { FlatStyle = FlatStyle.Flat, Dock = DockStyle.Fill, MinimumSize = new System.Drawing.Size(40, 24), Margin = new Padding(2, EdgeRows.marginPx, 2, EdgeRows.marginPx) };
                    swatch.Click += (sender, e) => pickColor(swatch);
                    DarkModeTheme.ControlOverrides.Add(swatch, null);
                    grid.Controls.Add(swatch, c + 1, r + 1);
                }
            }

            panel = new TableLayoutPanel { ColumnCount = 1, RowCount = 3, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0) };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            panel.Controls.Add(themeRow, 0, 0);
            panel.Controls.Add(EdgeRows.caption(text("TabColorHeader")), 0, 1);
            panel.Controls.Add(grid, 0, 2);
            reload();
        }

        /// <summary>The preset's appearance (Light for a name that is none).</summary>
        internal static TabAppearanceInfo presetAppearance(string name)
        {
            IProgram program = GlobalServices.Services.get<IProgram>();
            switch (name)
            {
                case "Light Mono": return program.lightMonoTabAppearanceInfo;
                case "Dark": return program.darkModeTabAppearanceInfo;
                case "Dark Blue": return program.darkModeBlueTabAppearanceInfo;
                case "Dark Mono 1": return program.darkMonoTabAppearanceInfo;
                case "Dark Mono 2": return program.darkMono2TabAppearanceInfo;
                case "Dark Mono 3": return program.darkMono3TabAppearanceInfo;
                case "Night Horizon": return program.nightHorizonTabAppearanceInfo;
                case "Dark Red Frame": return program.darkRedFrameTabAppearanceInfo;
                default: return program.defaultTabAppearanceInfo;
            }
        }

        internal ColorThemeData getPresetColors(string name) => ColorThemes.themeOf(name, presetAppearance(name));

        internal ColorThemeData getCurrentColors() => ColorThemes.make("", colorButtons.Select(b => ColorThemes.toInt(b.BackColor)).ToArray());

        internal bool colorsMatch(ColorThemeData a, ColorThemeData b) => a.values.SequenceEqual(b.values);

        internal void applyColorPreset(TabAppearanceInfo a) => applyCustomTheme(ColorThemes.themeOf("", a));

        /// <summary>Shows the theme's colours, stores them as the ones in use and tells the strips.</summary>
        internal void applyCustomTheme(ColorThemeData t)
        {
            showColors(t);
            JObject root = settings.root;
            ColorThemes.store(root, t);
            settings.root = root;
            TabEdgeSettings.changed.Trigger(null);
        }

        void showColors(ColorThemeData t)
        {
            int[] c = t.values;
            for (int i = 0; i < 15; i++) colorButtons[i].BackColor = ColorThemes.toColor(c[i]);
        }

        internal string themeToJsonObject(ColorThemeData t) => AppearanceClosures.ColorThemeSerializer.Instance.Invoke(t).ToString();

        internal string themesToJson(FSharpList<ColorThemeData> themes) =>
            "[" + string.Join(",", ListModule.Map(new AppearanceClosures.ThemeToJsonConverter(this), themes)) + "]";

        /// <summary>Rename and delete are for a saved theme only.</summary>
        internal void updateButtonState()
        {
            int i = colorThemeComboBox.SelectedIndex;
            editButton.Enabled = i >= 0 && i < themeItems.Length && themeItems[i].IsCustomTheme;
        }

        /// <summary>
        /// Lists the themes again from the settings and selects the first that has the colours in use,
        /// else "Custom" with those colours (select names a saved theme to pick instead if it has them).
        /// </summary>
        internal void reload(string select = null)
        {
            initializingTheme = true;
            try
            {
                ColorThemeData current = ColorThemes.themeOf("", ColorThemes.withStoredColors(settings.root, GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo));
                showColors(current);
                customThemes = storedThemes(settings.root);
                var items = new System.Collections.Generic.List<ThemeItem>();
                ListModule.Iterate(new AppearanceClosures.PresetThemeAdder(items), presetThemes);
                ListModule.Iterate(new AppearanceClosures.CustomThemeAdder(items), customThemes);
                FSharpRef<int> found = new FSharpRef<int>(-1);
                if (customThemes.FirstOrDefault(t => t.themeName == select && colorsMatch(t, current)) is ColorThemeData named) found.contents = items.FindIndex(new AppearanceClosures.ThemeItemNameMatcher(named).Invoke);
                if (found.contents < 0) ArrayModule.IterateIndexed(new AppearanceClosures.ThemeMatchFinder(this, current, found), items.ToArray());
                if (found.contents < 0)
                {
                    savedCustomColors = FSharpOption<ColorThemeData>.Some(current);
                    found.contents = items.Count;
                    items.Add(ThemeItem.UnsavedCustom);
                }
                themeItems = items.ToArray();
                colorThemeComboBox.Items.Clear();
                ArrayModule.Iterate(new AppearanceClosures.ThemeItemComboAdder(this), themeItems);
                colorThemeComboBox.SelectedIndex = found.contents;
            }
            finally
            {
                initializingTheme = false;
            }
            updateButtonState();
        }

        void pickColor(Button swatch)
        {
            using (ColorDialog dialog = new ColorDialog { Color = swatch.BackColor, FullOpen = true })
            {
                if (dialog.ShowDialog(panel.FindForm()) != DialogResult.OK) return;
                swatch.BackColor = dialog.Color;
            }
            applyCustomTheme(getCurrentColors());
            reload();
        }

        void saveThemes(FSharpList<ColorThemeData> themes, string select)
        {
            JObject root = settings.root;
            storeCustomThemes(root, themes);
            settings.root = root;
            reload(select);
        }

        /// <summary>Adds the theme, or replaces the saved theme of that name.</summary>
        internal void saveTheme(ColorThemeData theme)
        {
            int i = ListModule.TryFindIndex(new AppearanceClosures.ThemeNameMatcher(theme.themeName), customThemes) is FSharpOption<int> at ? at.Value : -1;
            saveThemes(i >= 0 ? ListModule.MapIndexed(new AppearanceClosures.ReplaceThemeAtIndex(theme, i), customThemes)
                : ListModule.Append(customThemes, FSharpList<ColorThemeData>.Cons(theme, FSharpList<ColorThemeData>.Empty)), theme.themeName);
        }

        /// <summary>Renames the saved theme; an empty name deletes it.</summary>
        internal void renameTheme(string name, string newName)
        {
            FSharpFunc<ColorThemeData, bool> isIt = new AppearanceClosures.ColorThemeNameFilter(name);
            saveThemes(newName.Length == 0 ? ListModule.Filter(FuncConvert.FromFunc<ColorThemeData, bool>(t => !isIt.Invoke(t)), customThemes)
                : ListModule.Map(FuncConvert.FromFunc<ColorThemeData, ColorThemeData>(t => isIt.Invoke(t) ? ColorThemes.make(newName, t.values) : t), customThemes), newName);
        }

        /// <summary>A small dialog: the prompt, the input, an optional hint, OK and Cancel.</summary>
        static DpiAwareDialog prompt(string titleKey, string promptKey, Control input, string hintKey, out Button ok)
        {
            DpiAwareDialog form = new DpiAwareDialog { Text = text(titleKey), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(10) };
            FlowLayoutPanel flow = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, WrapContents = false };
            input.Width = 300;
            flow.Controls.Add(new Label { Text = text(promptKey), AutoSize = true });
            flow.Controls.Add(input);
            if (hintKey != null) flow.Controls.Add(new Label { Text = text(hintKey), AutoSize = true });
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Anchor = AnchorStyles.Right };
            Button cancel = new Button { Text = text("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            ok = new Button { Text = text("OK"), DialogResult = DialogResult.OK, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            flow.Controls.Add(buttons);
            form.Controls.Add(flow);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.InitializeDpi(SettingsDpi.current());
            return form;
        }

        void saveAs()
        {
            ComboBox names = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            ListModule.Iterate(new AppearanceClosures.AddThemeNameToComboBox(names), customThemes);
            Button ok;
            using (DpiAwareDialog form = prompt("SaveThemeTitle", "EnterThemeName", names, null, out ok))
            {
                names.TextChanged += new AppearanceClosures.CallbackEventForwarderC(curried(new AppearanceClosures.ApplyPresetSelection(this, names, ok))).Invoke;
                if (DarkMode.darkModeEnabled) form.Load += new AppearanceClosures.CallbackEventForwarderD(curried(new AppearanceClosures.ApplyDarkModeToForm(form))).Invoke;
                AppearanceClosures.updateSaveOkButton(this, names, ok, null);
                if (form.ShowDialog(panel.FindForm()) == DialogResult.OK) saveTheme(ColorThemes.make(names.Text.Trim(), getCurrentColors().values));
            }
        }

        void edit()
        {
            int i = colorThemeComboBox.SelectedIndex;
            if (i < 0 || i >= themeItems.Length || !themeItems[i].IsCustomTheme) return;
            string name = ((ThemeItem.CustomTheme)themeItems[i]).item;
            TextBox box = new TextBox { Text = name };
            Button ok;
            using (DpiAwareDialog form = prompt("EditThemeTitle", "EditThemePrompt", box, "DeleteThemeHint", out ok))
            {
                box.TextChanged += new AppearanceClosures.CallbackEventForwarder(curried(new AppearanceClosures.EnableOkOnNameChange(name, box, ok))).Invoke;
                if (DarkMode.darkModeEnabled) form.Load += new AppearanceClosures.CallbackEventForwarderB(curried(new AppearanceClosures.ApplyDarkModeToForm(form))).Invoke;
                ok.Enabled = false;
                if (form.ShowDialog(panel.FindForm()) == DialogResult.OK) renameTheme(name, box.Text.Trim());
            }
        }

        /// <summary>Saves the named themes of the clipboard's JSON (one theme or a list); unreadable text changes nothing.</summary>
        void pasteThemes()
        {
            try
            {
                JToken token = JToken.Parse(Clipboard.GetText());
                foreach (JObject item in token is JArray list ? list.OfType<JObject>() : new[] { (JObject)token })
                {
                    FSharpOption<ColorThemeData> theme = AppearanceClosures.ColorThemeParser.Instance.Invoke(item);
                    if (theme != null && theme.Value.themeName.Length > 0) saveTheme(theme.Value);
                }
            }
            catch (Exception)
            {
                // not a theme list
            }
        }
    }
}
