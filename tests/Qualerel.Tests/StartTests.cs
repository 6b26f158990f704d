using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The program as a user starts it, on a stand-in desktop of its own.</summary>
public class StartTests
{
    static string window(int hwnd, int pid, string bounds, string flags, string path, string title) =>
        $"0x{hwnd:x}\t{pid}\t{pid + 1}\t{bounds}\t-\t-\t{flags}\t0\tFrame\t{path}\t-\t{title}\n";

    /// <summary>
    /// With grouping by program on, the two windows of one program become one group (the second
    /// takes the group's place), the other program's window stays where it is, and a window of
    /// the first program opened later joins its group.
    /// </summary>
    [Fact]
    public void StartTabsTheWindowsGroupedByProgramAsTheSettingsSayAndAWindowOpenedLaterGetsItsTab()
    {
        string windows = window(0x10010, 3001, "100,100,800,600", "vf", "/opt/edit/edit.exe", "one") + window(0x10020, 3003, "150,150,800,600", "v", "/opt/edit/edit.exe", "two")
            + window(0x10030, 3005, "300,300,500,400", "v", "/opt/view/view.exe", "three");
        ExtrasTests.withProgram("start", windows, dir =>
        {
            Assert.True(ExtrasTests.stateShows(dir, "0x10020", "100,100,800,600"));
            Assert.True(ExtrasTests.stateShows(dir, "0x10030", "300,300,500,400"));
            File.AppendAllText(Path.Combine(dir, "desk", "control"), "open\t" + window(0x10040, 3007, "400,400,600,500", "v", "/opt/edit/edit.exe", "four"));
            Assert.True(ExtrasTests.stateShows(dir, "0x10040", "100,100,800,600"));
        }, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true}"));
    }

    /// <summary>
    /// A program in a version folder (Settings/VersionFolder.json) is in the category that names it
    /// as the Programs page saves it, without that folder: it joins the other program of its category.
    /// </summary>
    [Fact]
    public void AProgramInAVersionFolderJoinsTheCategoryThatNamesItsPathWithoutTheFolder()
    {
        string windows = window(0x10010, 3001, "100,100,800,600", "vf", "/opt/view/view.exe", "one") + window(0x10020, 3003, "300,300,500,400", "v", "/opt/edit/edit-1.2/edit.exe", "two");
        ExtrasTests.withProgram("version", windows, dir =>
        {
            Assert.True(ExtrasTests.stateShows(dir, "0x10020", "100,100,800,600"));
        }, Tuple.Create(Path.Combine("Settings", "VersionFolder.json"), "{\"edit\": \"edit.exe\"}"),
            Tuple.Create("settings.json", "{\"enableAutoGrouping\": true, \"category1\": [\"/opt/edit/edit.exe\", \"/opt/view/view.exe\"]}"));
    }

    /// <summary>The window's rectangle as the stand-in's state shows it, null while it has none.</summary>
    internal static string rect(string dir, string hwnd) => ExtrasTests.state(dir).Where(line => line[0] == "window" && line[1] == hwnd).Select(line => line[4]).FirstOrDefault();

    static void control(string dir, string line) => File.AppendAllText(Path.Combine(dir, "desk", "control"), line + "\n");

    /// <summary>A click on a tab brings its window to the front: the second tab's, then the first tab's.</summary>
    [Fact]
    public void ClickingATabActivatesItsWindow()
    {
        string windows = window(0x10010, 3001, "500,700,600,250", "vf", "/opt/edit/edit.exe", "one") + window(0x10020, 3003, "550,650,600,250", "v", "/opt/edit/edit.exe", "two");
        ExtrasTests.withProgram("click", windows, dir =>
        {
            Func<string, string, bool> click = (x, hwnd) => ExtrasTests.waitFor(() =>
            {
                ExtrasTests.xdotool("mousemove " + x + " 688 click 1");
                return ExtrasTests.state(dir).Any(line => line[0] == "foreground" && line[1] == hwnd);
            });
            Assert.True(ExtrasTests.stateShows(dir, "0x10020", "500,700,600,250"));
            // The strip stands on the group's top edge (y 673 to 700), its tabs from x 512: one's to 750, two's to 985.
            Assert.True(click("850", "0x10020"));
            Assert.True(click("600", "0x10010"));
        }, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true}"));
    }

    /// <summary>The group follows its active window: moved, minimized, restored and maximized, the other tab's window does the same.</summary>
    [Fact]
    public void TheGroupFollowsItsActiveWindowMovedMinimizedRestoredAndMaximized()
    {
        string windows = window(0x10010, 3001, "300,650,600,300", "vf", "/opt/edit/edit.exe", "one") + window(0x10020, 3003, "350,600,600,300", "v", "/opt/edit/edit.exe", "two");
        ExtrasTests.withProgram("follow", windows, dir =>
        {
            Assert.True(ExtrasTests.stateShows(dir, "0x10020", "300,650,600,300"));
            control(dir, "move\t0x10020\t320,660,500,250");
            Assert.True(ExtrasTests.stateShows(dir, "0x10010", "320,660,500,250"));
            control(dir, "minimize\t0x10020");
            Assert.True(ExtrasTests.stateShows(dir, "0x10010", "vi"));
            control(dir, "restore\t0x10020");
            Assert.True(ExtrasTests.stateShows(dir, "0x10010", "320,660,500,250", "v"));
            control(dir, "maximize\t0x10020");
            Assert.True(ExtrasTests.stateShows(dir, "0x10010", "vz"));
        }, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true}"));
    }

    /// <summary>
    /// The saved session comes back at start: the saved groups (of two programs' windows, with
    /// grouping by program off) are made again with their tabs in their order and their names,
    /// as the session saved again when the program is told to quit shows.
    /// </summary>
    [Fact]
    public void TheSavedGroupsComeBackAtStartInTheirOrderWithTheirNames()
    {
        string dir = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
        Func<int, string, string, string> tab = (hwnd, path, name) => $"{{\"hwnd\": {hwnd}, \"title\": \"t{hwnd}\", \"program\": \"{path}\"{name}}}";
        string session = "{\"tabGroups\": [{\"tabs\": [" + tab(0x10030, "/opt/edit/edit.exe", ", \"name\": \"Third\"") + ", " + tab(0x10010, "/opt/edit/edit.exe", "") + "], \"hwnd\": 1}, "
            + "{\"tabs\": [" + tab(0x10040, "/opt/view/view.exe", "") + ", " + tab(0x10020, "/opt/edit/edit.exe", ", \"name\": \"Bee\"") + "], \"hwnd\": 2}]}";
        string windows = string.Concat(new[] { 0x10010, 0x10020, 0x10030, 0x10040 }.Select((h, i) =>
            window(h, 3001 + 2 * i, (100 + 50 * i) + ",400,500,400", i == 0 ? "vf" : "v", h == 0x10040 ? "/opt/view/view.exe" : "/opt/edit/edit.exe", "t" + h)));
        using (Process program = ExtrasTests.startProgram(dir, windows, Tuple.Create("settings.json", session)))
            try
            {
                Assert.True(ExtrasTests.waitFor(() => rect(dir, "0x10010") == rect(dir, "0x10030") && rect(dir, "0x10020") == rect(dir, "0x10040") && rect(dir, "0x10010") != rect(dir, "0x10020")));
                control(dir, "quit");
                Assert.True(program.WaitForExit(20000));
            }
            finally
            {
                if (!program.HasExited) program.Kill();
            }
        var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dir, "cfg", "WindowTabs", "settings.json")))["tabGroups"];
        Assert.Equal(new[] { "65600,65568:Bee", "65584:Third,65552" }, saved.Select(g => string.Join(",", g["tabs"].Select(t => t["hwnd"] + (t["name"] == null ? "" : ":" + t["name"])))).OrderByDescending(g => g));
        Directory.Delete(dir, true);
    }

    /// <summary>Switching virtual desktops shows the strips of the windows on the desktop switched to and hides the others.</summary>
    [Fact]
    public void SwitchingDesktopsShowsTheStripsOfThatDesktopOnly()
    {
        string windows = window(0x10010, 3001, "700,750,400,200", "vf", "/opt/edit/edit.exe", "here") + "0x10020\t3003\t3004\t200,750,400,200\t-\t-\tv\t1\tFrame\t/opt/view/view.exe\t-\tthere\n";
        // The strips shown: the visible X windows at a strip's place above each window.
        Func<string, bool> shown = at =>
        {
            using (Process search = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name \"\" getwindowgeometry %@") { UseShellExecute = false, RedirectStandardOutput = true }))
                return search.StandardOutput.ReadToEnd().Contains("Position: " + at + " ");
        };
        ExtrasTests.withProgram("desktops", windows, dir =>
        {
            Assert.True(ExtrasTests.waitFor(() => shown("710,723") && !shown("210,723")));
            control(dir, "desktop\t1");
            Assert.True(ExtrasTests.waitFor(() => shown("210,723") && !shown("710,723")));
            control(dir, "desktop\t0");
            Assert.True(ExtrasTests.waitFor(() => shown("710,723") && !shown("210,723")));
        });
    }
}
