using System;
using System.Diagnostics;
using System.IO;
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
        string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
        string windows = window(0x10010, 3001, "100,100,800,600", "vf", "/opt/edit/edit.exe", "one") + window(0x10020, 3003, "150,150,800,600", "v", "/opt/edit/edit.exe", "two")
            + window(0x10030, 3005, "300,300,500,400", "v", "/opt/view/view.exe", "three");
        using (Process program = ExtrasTests.startProgram(dir, windows, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true}")))
            try
            {
                Assert.True(ExtrasTests.stateShows(dir, "0x10020", "100,100,800,600"));
                Assert.True(ExtrasTests.stateShows(dir, "0x10030", "300,300,500,400"));
                File.AppendAllText(Path.Combine(dir, "desk", "control"), "open\t" + window(0x10040, 3007, "400,400,600,500", "v", "/opt/edit/edit.exe", "four"));
                Assert.True(ExtrasTests.stateShows(dir, "0x10040", "100,100,800,600"));
            }
            finally
            {
                program.Kill();
            }
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// A program in a version folder (Settings/VersionFolder.json) is in the category that names it
    /// as the Programs page saves it, without that folder: it joins the other program of its category.
    /// </summary>
    [Fact]
    public void AProgramInAVersionFolderJoinsTheCategoryThatNamesItsPathWithoutTheFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "version-" + Guid.NewGuid().ToString("N"));
        string windows = window(0x10010, 3001, "100,100,800,600", "vf", "/opt/view/view.exe", "one") + window(0x10020, 3003, "300,300,500,400", "v", "/opt/edit/edit-1.2/edit.exe", "two");
        using (Process program = ExtrasTests.startProgram(dir, windows, Tuple.Create(Path.Combine("Settings", "VersionFolder.json"), "{\"edit\": \"edit.exe\"}"),
            Tuple.Create("settings.json", "{\"enableAutoGrouping\": true, \"category1\": [\"/opt/edit/edit.exe\", \"/opt/view/view.exe\"]}")))
            try
            {
                Assert.True(ExtrasTests.stateShows(dir, "0x10020", "100,100,800,600"));
            }
            finally
            {
                program.Kill();
            }
        Directory.Delete(dir, true);
    }
}
