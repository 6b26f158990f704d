using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using Qualerel;
using Xunit;
using static TestUi;

/// <summary>The settings screens, each against a fresh settings file ($XDG_CONFIG_HOME under Mono).</summary>
public class ScreensTests : WithProgramServices
{
    static JObject root => GlobalServices.Services.get<ISettings>().root;

    [Fact]
    public void ATabHeightSetInAnEdgesPanelIsStoredForThatEdgeAndUsedByItsStrip()
    {
        var left = new EdgeSettingsPanel(TabEdges.Edge.Left, FuncConvert.FromAction(() => { }));
        left.heightInput.Value = 40;
        Assert.Equal(40, (int)root["tabEdges"]["left"]["tabHeight"]);
        Assert.Equal(40, TabStrip.withValues(Program.Appearances.standard, TabEdges.Edge.Left).tabHeight);
        Assert.Equal(Program.Appearances.standard.tabHeight, TabStrip.withValues(Program.Appearances.standard, TabEdges.Edge.Top).tabHeight);
    }

    [Fact]
    public void CopyToTheOppositeEdgeGivesItThePanelsValues()
    {
        bool copied = false;
        var left = new EdgeSettingsPanel(TabEdges.Edge.Left, FuncConvert.FromAction(() => copied = true));
        left.heightInput.Value = 40;
        left.overlapInput.Value = 7;
        left.directionCombo.SelectedIndex = 1;
        left.copyButton.PerformClick();
        var right = TabEdgeSettings.valuesOf(root, TabEdges.Edge.Right);
        Assert.True(copied);
        Assert.Equal(40, right.tabHeightValue.Value);
        Assert.Equal(7, right.tabOverlapValue.Value);
        Assert.Equal(TabEdges.Direction.AlwaysInside, right.tabDirectionValue.Value);
        Assert.Equal(40, new EdgeSettingsPanel(TabEdges.Edge.Right, null).heightInput.Value);
    }

    [Fact]
    public void APickedPresetAppliesItsColoursAndASavedThemeIsListedAfterTheSettingsAreLoadedAgain()
    {
        var view = new AppearanceView();
        view.colorThemeComboBox.SelectedIndex = view.colorThemeComboBox.Items.IndexOf("Dark");
        var dark = Program.Appearances.darkMode;
        var stored = TabStrip.withValues(Program.Appearances.standard, TabEdges.Edge.Top);
        Assert.Equal(dark.fillNormal.ToArgb(), stored.fillNormal.ToArgb());
        Assert.Equal(dark.textNormal.ToArgb(), stored.textNormal.ToArgb());

        view.saveTheme(ColorThemes.make("Mine", view.getCurrentColors().values));
        GlobalServices.Services.register<ISettings>(new SettingsStore());
        var again = new AppearanceView();
        Assert.Contains("Mine", again.colorThemeComboBox.Items.Cast<object>());
    }

    [Fact]
    public void AfterAPastedThemeIsSavedTheListStillShowsTheThemeWhoseColoursAreInUse()
    {
        var view = new AppearanceView();
        view.colorThemeComboBox.SelectedIndex = view.colorThemeComboBox.Items.IndexOf("Dark");
        view.saveTheme(ColorThemes.make("Pasted", view.getPresetColors("Light").values));
        Assert.Equal("Dark", view.colorThemeComboBox.SelectedItem);
        Assert.Equal(Program.Appearances.darkMode.fillNormal.ToArgb(), TabStrip.withValues(Program.Appearances.standard, TabEdges.Edge.Top).fillNormal.ToArgb());
    }

    /// <summary>
    /// Each control of the general page writes the setting that the program reads, to the file at
    /// once, and hands the change to the program's change handlers; opened again, the page shows it.
    /// </summary>
    [Fact]
    public void EachControlOfTheGeneralPageWritesTheSettingTheProgramReadsAndAnnouncesTheChange()
    {
        var changed = new List<string>();
        GlobalServices.Services.get<ISettings>().notifyValue.AddHandler((sender, change) => changed.Add(change.Item1));
        var page = new GeneralPage();
        Assert.True(page.tabPreview.Checked);
        page.runAtStartup.Checked = true;
        page.groupTaskbarButtons.Checked = true;
        page.darkMode.Checked = true;
        page.tabPreview.Checked = false;
        page.previewSize.Value = 450;
        page.ctrlNumber.Checked = true;
        page.altNumber.Checked = true;
        page.nextTab.HotKey = Keys.Control | Keys.Shift | Keys.N;
        page.prevTab.HotKey = Keys.Control | Keys.Shift | Keys.P;
        Assert.Equal(new[] { "runAtStartup", "groupTaskbarButtons", "EnableDarkMode", "EnableTabPreview", "TabPreviewSize",
            "enableCtrlNumberHotKey", "enableAltNumberHotKey", "nextTab", "prevTab" }, changed);
        JObject saved = new SettingsStore().root;
        Assert.True((bool)saved["groupTaskbarButtons"] && (bool)saved["enableCtrlNumberHotKey"] && (bool)saved["enableAltNumberHotKey"] && !(bool)saved["EnableTabPreview"]);
        Assert.Equal(450, (int)saved["TabPreviewSize"]);
        Assert.Equal((int)(Keys.Control | Keys.Shift | Keys.P), (int)saved["prevTab"]);
        Assert.True(DarkMode.darkModeEnabled);
        var again = new GeneralPage();
        Assert.Equal(Keys.Control | Keys.Shift | Keys.N, again.nextTab.HotKey);
        Assert.False(again.tabPreview.Checked);
    }

    /// <summary>
    /// The settings window at another DPI: opened at 96 and then told 144 (the stand-in's WM_DPICHANGED),
    /// it is 1.5 times as wide; then, as in one opened at 144, the plain choice lists have the captions' font.
    /// </summary>
    [Fact]
    public void TheSettingsWindowFollowsADpiChangeAndItsChoiceListsHaveTheCaptionsFontAtEveryDpi()
    {
        string control = Path.Combine(DesktopStandInTests.Dir, "control");
        void choiceListsHaveTheCaptionsFont(SettingsWindow window) => OnUi(() =>
        {
            Assert.All(SettingsDpi.tree(window).OfType<ComboBox>().Where(list => list.DrawMode == DrawMode.Normal), list => Assert.Equal(window.Font.Size, list.Font.Size));
            window.Close();
        });
        SettingsWindow opened = OnUi(() => { var w = new SettingsWindow(); w.Show(); return w; });
        try
        {
            int width = OnUi(() => opened.Width);
            File.AppendAllText(control, "dpi\t144\n");
            // The stand-in scales the window's X11 rectangle, a few pixels narrower than the form's bounds.
            Assert.True(SpinWait.SpinUntil(() => OnUi(() => opened.Width) >= width * 1.45, 5000));
            choiceListsHaveTheCaptionsFont(opened);
            choiceListsHaveTheCaptionsFont(OnUi(() => new SettingsWindow()));
        }
        finally
        {
            File.AppendAllText(control, "dpi\t96\n");
            Assert.True(SpinWait.SpinUntil(() => DpiNative.GetDpiForPoint(0, 0) == 96, 5000));
        }
    }

    /// <summary>
    /// On the programs page, with auto-grouping ticked, a program with a window now (the desktop's
    /// notepad) ticked in a category joins it: the program started with these settings puts that
    /// program's next window into the group of the category's other program.
    /// </summary>
    [Fact]
    public void AProgramTickedInACategoryJoinsItAndItsNextWindowJoinsThatCategorysGroup()
    {
        Assert.NotNull(DesktopStandInTests.Dir);
        ISettings settings = GlobalServices.Services.get<ISettings>();
        settings.setValue(Tuple.Create("category1", (object)new JArray("/opt/edit/edit.exe")));
        var page = new ProgramsPage();
        page.autoGrouping.Checked = true;
        var notepad = page.tree.Nodes[0].Nodes.Single(p => (string)p.Tag == "/usr/bin/notepad");
        notepad.CheckState = CheckState.Checked;
        page.toggled(notepad);
        string dir = Path.Combine(Path.GetTempPath(), "programs-" + Guid.NewGuid().ToString("N"));
        using (var program = ExtrasTests.startProgram(dir, "0x10010\t4242\t4243\t720,120,500,300\t-\t-\tvf\t0\tFrame\t/opt/edit/edit.exe\t-\tedit\n", Tuple.Create("settings.json", settings.root.ToString())))
            try
            {
                File.AppendAllText(Path.Combine(dir, "desk", "control"), "open\t0x10020\t5252\t5253\t300,300,500,400\t-\t-\tv\t0\tNotepad\t/usr/bin/notepad\t-\tnotes\n");
                Assert.True(ExtrasTests.waitFor(() => StartTests.rect(dir, "0x10020") != null && StartTests.rect(dir, "0x10020") == StartTests.rect(dir, "0x10010")));
            }
            finally
            {
                program.Kill();
            }
        Directory.Delete(dir, true);
    }
}
