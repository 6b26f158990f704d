using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Qualerel;
using Xunit;

/// <summary>The remaining jobs: run at startup, the watchdog's restart, hot keys, previews, frameless windows.</summary>
public class ExtrasTests
{
    /// <summary>
    /// Turning run-at-startup on writes a shortcut that starts the program (a second one gets a
    /// free name); turning it off removes the Run value that starts it, even where the startup
    /// folder is unknown (Mono has none: the change then fails, and the program shows its
    /// failure text), and leaves other programs' values alone.
    /// </summary>
    [Fact]
    public void RunAtStartupMakesTheShortcutAndOffRemovesTheRunValue()
    {
        string folder = Path.Combine(Path.GetTempPath(), "startup-" + Guid.NewGuid().ToString("N")), exe = Path.Combine(folder, "app", "q.exe");
        StartupRegistration.addShortcut(folder, exe);
        StartupRegistration.addShortcut(folder, exe);
        string[] links = Directory.GetFiles(folder, "*.lnk");
        Assert.Equal(2, links.Length);
        Assert.All(links, link => Assert.Equal(exe, StartupRegistration.readShortcut(link)));
        Directory.Delete(folder, true);

        const string windowsExe = @"C:\apps\q.exe";
        using (RegistryKey run = Registry.CurrentUser.CreateSubKey(StartupRegistration.runKey))
        {
            run.SetValue("q-test", "\"" + windowsExe + "\" /min");
            run.SetValue("other-test", @"C:\apps\other.exe");
        }
        Assert.True(StartupRegistration.isEnabled(windowsExe));
        Assert.ThrowsAny<Exception>(() => StartupRegistration.change(windowsExe, false));
        Assert.False(StartupRegistration.isEnabled(windowsExe));
        using (RegistryKey run = Registry.CurrentUser.OpenSubKey(StartupRegistration.runKey, true))
        {
            Assert.Equal(@"C:\apps\other.exe", run.GetValue("other-test"));
            run.DeleteValue("other-test");
        }
    }

    /// <summary>
    /// The process the watchdog starts is told --watchdog-restart with the old process's id and
    /// stamp: it waits until that process has ended. Other arguments are no restart, and a
    /// stamp that is not the process's own (its id reused) is not waited for.
    /// </summary>
    [Fact]
    public void TheRestartHandshakeWaitsForTheOldProcess()
    {
        Assert.False(Watchdog.awaitRestartParent(new[] { "--watchdog-restart", "0", "1" }));
        using (Process old = Process.Start(new ProcessStartInfo("sleep", "1") { UseShellExecute = false }))
        {
            Stopwatch waited = Stopwatch.StartNew();
            Assert.True(Watchdog.awaitRestartParent(new[] { "--watchdog-restart", old.Id.ToString(), "12345" }));
            Assert.False(old.HasExited);
            Assert.True(Watchdog.awaitRestartParent(new[] { "--watchdog-restart", old.Id.ToString(), Watchdog.processStamp(old).ToString() }));
            Assert.True(old.HasExited);
            Assert.InRange(waited.ElapsedMilliseconds, 500, 20000);
        }
    }


    /// <summary>
    /// The UI thread hangs (Settings/FramelessWindow.json, read for a window without a caption, is
    /// a pipe nobody writes): the watchdog starts the program again with --watchdog-restart and the
    /// hung process's id, and the hung process ends.
    /// </summary>
    [Fact]
    public void AProgramWhoseUiThreadHangsIsStartedAgainByItsWatchdog()
    {
        string dir = Path.Combine(Path.GetTempPath(), "watchdog-" + Guid.NewGuid().ToString("N")), settings = Path.Combine(dir, "cfg", "WindowTabs", "Settings");
        Directory.CreateDirectory(settings);
        Process.Start("mkfifo", Path.Combine(settings, "FramelessWindow.json")).WaitForExit();
        using (Process program = startProgram(dir, "0x10020\t4244\t4245\t300,300,500,400\t0x90000000\t0\tvf\t0\tPlayer\t/usr/bin/player\t-\tplayer\n"))
        {
            string restart = "--watchdog-restart\0" + program.Id + "\0";
            Func<Process> restarted = () => Process.GetProcesses().FirstOrDefault(p =>
            {
                try { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(restart); } catch (Exception) { return false; }
            });
            try
            {
                Assert.True(program.WaitForExit(60000));
                Assert.NotNull(restarted());
            }
            finally
            {
                if (!program.HasExited) program.Kill();
                restarted()?.Kill();
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// The program as a user starts it (its Main, under Mono), on a stand-in desktop of its own
    /// with these windows, and its settings folder holding these files (path, text).
    /// </summary>
    internal static Process startProgram(string dir, string windows, params Tuple<string, string>[] files)
    {
        Directory.CreateDirectory(Path.Combine(dir, "desk"));
        File.WriteAllText(Path.Combine(dir, "desk", "windows"), windows);
        foreach (Tuple<string, string> file in files)
        {
            string path = Path.Combine(dir, "cfg", "WindowTabs", file.Item1);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, file.Item2);
        }
        string exe = new Uri(typeof(StartupRegistration).Assembly.CodeBase).LocalPath;
        var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
        start.EnvironmentVariables["WIN32_STANDIN_DIR"] = Path.Combine(dir, "desk");
        start.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.GetDirectoryName(exe);
        start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "cfg");
        start.EnvironmentVariables["HOME"] = dir;
        return Process.Start(start);
    }

    /// <summary>
    /// Starts the program as startProgram does, in a fresh folder named from name, runs check on
    /// that folder, then ends the program and removes the folder.
    /// </summary>
    internal static void withProgram(string name, string windows, Action<string> check, params Tuple<string, string>[] files)
    {
        string dir = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
        using (Process program = startProgram(dir, windows, files))
            try
            {
                check(dir);
            }
            finally
            {
                program.Kill();
            }
        Directory.Delete(dir, true);
    }

    /// <summary>Waits (at most 20 s) until done holds.</summary>
    internal static bool waitFor(Func<bool> done)
    {
        for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 20000; Thread.Sleep(100))
            if (done()) return true;
        return false;
    }

    /// <summary>The stand-in's state, a line's fields each.</summary>
    internal static string[][] state(string dir)
    {
        try
        {
            return File.ReadAllLines(Path.Combine(dir, "desk", "state")).Select(line => line.Split('\t')).ToArray();
        }
        catch (IOException)
        {
            return new string[0][];
        }
    }

    internal static bool stateShows(string dir, params string[] parts) => waitFor(() => state(dir).Any(line => parts.All(line.Contains)));

    internal static void xdotool(string args) => Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }).WaitForExit();

    /// <summary>
    /// With "Ctrl+1 ... Ctrl+9" on and a Next Tab key set, Ctrl+2 brings the second tab of the
    /// foreground group forward and the Next Tab key the one after it.
    /// </summary>
    [Fact]
    public void CtrlTwoActivatesTheSecondTabAndTheNextTabKeyTheNextOne()
    {
        string windows = string.Concat(new[] { "0x10010\tvf\tone", "0x10020\tv\ttwo", "0x10030\tv\tthree" }.Select(w => w.Split('\t')).Select((w, i) =>
            w[0] + "\t4242\t" + (4243 + i) + "\t" + (100 + 20 * i) + ",100,800,600\t-\t-\t" + w[1] + "\t0\tNotepad\t/usr/bin/notepad\t-\t" + w[2] + "\n"));
        int nextTab = (int)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.N);
        withProgram("hotkeys", windows, dir =>
        {
            Assert.True(stateShows(dir, "0x10030", "100,100,800,600"));
            Assert.True(stateShows(dir, "foreground", "0x10010"));
            xdotool("key ctrl+2");
            Assert.True(stateShows(dir, "foreground", "0x10020"));
            xdotool("key ctrl+shift+n");
            Assert.True(stateShows(dir, "foreground", "0x10030"));
        }, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true, \"enableCtrlNumberHotKey\": true, \"nextTab\": " + nextTab + "}"));
    }

    /// <summary>
    /// The pointer resting on a window's tab asks for that window's preview (the stand-in records
    /// the thumbnail asked for; its DWM refuses it, so nothing is shown).
    /// </summary>
    [Fact]
    public void HoveringATabAsksForItsPreview()
    {
        withProgram("hover", "0x10010\t4242\t4243\t100,100,800,600\t-\t-\tvf\t0\tNotepad\t/usr/bin/notepad\t-\tnotes\n", dir =>
        {
            Assert.True(stateShows(dir, "taskbar", "0x10010"));
            // The strip stands on the window's top edge: the pointer goes up from there until it rests on the tab.
            Assert.True(Enumerable.Range(0, 14).Any(step =>
            {
                xdotool("mousemove 160 " + (99 - 3 * step));
                Thread.Sleep(700);
                return state(dir).Any(line => line[0] == "thumbnail" && line[1] == "0x10010");
            }));
        });
    }

    /// <summary>
    /// A program named in Settings/FramelessWindow.json gets tabs on its windows that have no
    /// caption, and its insets count: grouped with another program's window (one category), the
    /// frameless window stands out from the group's bounds by its insets.
    /// </summary>
    [Fact]
    public void AFramelessEntryGivesThatProgramsWindowsTabsWithItsInsets()
    {
        string dir = Path.Combine(Path.GetTempPath(), "frameless-" + Guid.NewGuid().ToString("N"));
        using (Process owner = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
        using (Process program = startProgram(dir,
            "0x10010\t4242\t4243\t100,100,800,600\t-\t-\tvf\t0\tNotepad\t/usr/bin/notepad\t-\tnotes\n" +
            "0x10020\t" + owner.Id + "\t4244\t300,300,500,400\t0x90000000\t0\tv\t0\tPlayer\t/usr/bin/sleep\t-\tplayer\n",
            Tuple.Create("settings.json", "{\"enableAutoGrouping\": true, \"category1\": [\"/usr/bin/notepad\", \"/usr/bin/sleep\"]}"),
            Tuple.Create(Path.Combine("Settings", "FramelessWindow.json"), "{\"sleep\": {\"left\": 5, \"top\": 30, \"right\": 7, \"bottom\": 9}}")))
            try
            {
                Func<string, int[]> rect = hwnd => state(dir).Where(line => line[0] == "window" && line[1] == hwnd).Select(line => line[4].Split(',').Select(int.Parse).ToArray()).FirstOrDefault();
                Assert.True(waitFor(() =>
                {
                    int[] frameless = rect("0x10020"), other = rect("0x10010");
                    return frameless != null && other != null && frameless.SequenceEqual(new[] { other[0] - 5, other[1] - 30, other[2] + 12, other[3] + 39 });
                }));
            }
            finally
            {
                program.Kill();
                owner.Kill();
            }
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// A closed tab comes back: the renamed, pinned tab of a group of three (from the saved
    /// session), the only window of its process, is closed; a window of another program with its
    /// title stays where it opens, and a window of its program with its title takes its place in
    /// the group, pinned and named, as the session saved when the program is told to quit shows.
    /// </summary>
    [Fact]
    public void AWindowOfAClosedTabsProgramAndTitleReturnsToItsGroupPinnedAndNamed()
    {
        string dir = Path.Combine(Path.GetTempPath(), "closed-" + Guid.NewGuid().ToString("N"));
        Func<int, int, string, string, string, string> window = (hwnd, pid, bounds, path, title) => $"0x{hwnd:x}\t{pid}\t{pid + 1}\t{bounds}\t-\t-\tv\t0\tFrame\t{path}\t-\t{title}\n";
        Func<int, string, string, string> tab = (hwnd, title, extra) => $"{{\"hwnd\": {hwnd}, \"title\": \"{title}\", \"program\": \"/opt/edit/edit.exe\"{extra}}}";
        string session = "{\"tabGroups\": [{\"tabs\": [" + tab(0x10020, "todo.txt", ", \"name\": \"Shopping\", \"pinned\": true") + ", " + tab(0x10010, "My list", "") + ", " + tab(0x10030, "notes.txt", "") + "], \"hwnd\": 1}]}";
        Func<string, string> rect = hwnd => state(dir).Where(line => line[0] == "window" && line[1] == hwnd).Select(line => line[4]).FirstOrDefault();
        using (Process program = startProgram(dir, window(0x10010, 4242, "100,100,800,600", "/opt/edit/edit.exe", "My list")
            + window(0x10020, 4300, "150,150,800,600", "/opt/edit/edit.exe", "todo.txt") + window(0x10030, 4242, "200,200,800,600", "/opt/edit/edit.exe", "notes.txt"),
            Tuple.Create("settings.json", session)))
            try
            {
                Assert.True(waitFor(() => rect("0x10010") != null && rect("0x10010") == rect("0x10020") && rect("0x10020") == rect("0x10030")));
                string control = Path.Combine(dir, "desk", "control"), bounds = rect("0x10010");
                File.AppendAllText(control, "close\t0x10020\n");
                Assert.True(waitFor(() => rect("0x10020") == null));
                File.AppendAllText(control, "open\t" + window(0x10050, 5000, "600,500,500,400", "/opt/view/view.exe", "todo.txt"));
                File.AppendAllText(control, "open\t" + window(0x10060, 4242, "400,400,600,400", "/opt/edit/edit.exe", "todo.txt"));
                Assert.True(waitFor(() => rect("0x10060") == bounds));
                Assert.Equal("600,500,500,400", rect("0x10050"));
                File.AppendAllText(control, "quit\n");
                Assert.True(program.WaitForExit(20000));
            }
            finally
            {
                if (!program.HasExited) program.Kill();
            }
        var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dir, "cfg", "WindowTabs", "settings.json")))["tabGroups"]
            .Single(g => g["tabs"].Any(t => (int)t["hwnd"] == 0x10010))["tabs"];
        Assert.Equal(new[] { 0x10060, 0x10010, 0x10030 }, saved.Select(t => (int)t["hwnd"]));
        Assert.Equal("Shopping", (string)saved[0]["name"]);
        Assert.True((bool)saved[0]["pinned"]);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Tab room when snapping, as saved with each group: a window Windows snaps to the left half
    /// is moved down by its strip's height where its group takes Windows' snapping too, and stays
    /// where it was snapped where its group takes no room; both choices are saved again at quit.
    /// </summary>
    [Fact]
    public void AWindowSnappedByWindowsGetsRoomForItsStripOnlyWhereItsGroupTakesWindowsSnapping()
    {
        string dir = Path.Combine(Path.GetTempPath(), "snaproom-" + Guid.NewGuid().ToString("N"));
        Func<int, string, string, string> group = (hwnd, path, mode) =>
            $"{{\"tabs\": [{{\"hwnd\": {hwnd}, \"title\": \"t{hwnd}\", \"program\": \"{path}\"}}], \"hwnd\": {hwnd + 1}, \"snapTabMarginMode\": \"{mode}\"}}";
        Func<string, string> rect = hwnd => state(dir).Where(line => line[0] == "window" && line[1] == hwnd).Select(line => line[4]).FirstOrDefault();
        using (Process program = startProgram(dir, "0x10010\t4242\t4243\t100,100,800,600\t-\t-\tvf\t0\tFrame\t/opt/edit/edit.exe\t-\tt65552\n"
            + "0x10020\t5252\t5253\t300,300,500,400\t-\t-\tv\t0\tFrame\t/opt/view/view.exe\t-\tt65568\n",
            Tuple.Create("settings.json", "{\"tabGroups\": [" + group(0x10010, "/opt/edit/edit.exe", "all") + ", " + group(0x10020, "/opt/view/view.exe", "none") + "]}")))
            try
            {
                string control = Path.Combine(dir, "desk", "control");
                // Snapped again until the group, restored at start, answers.
                Assert.True(waitFor(() =>
                {
                    File.AppendAllText(control, "move\t0x10010\t10,10,700,700\nmove\t0x10010\t0,0,640,1024\n");
                    Thread.Sleep(900);
                    string r = rect("0x10010");
                    return r != null && r != "0,0,640,1024" && r != "10,10,700,700" && r.EndsWith(",640," + (1024 - int.Parse(r.Split(',')[1])));
                }));
                File.AppendAllText(control, "move\t0x10020\t640,0,640,1024\n");
                Thread.Sleep(1500);
                Assert.Equal("640,0,640,1024", rect("0x10020"));
                File.AppendAllText(control, "quit\n");
                Assert.True(program.WaitForExit(20000));
            }
            finally
            {
                if (!program.HasExited) program.Kill();
            }
        var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dir, "cfg", "WindowTabs", "settings.json")))["tabGroups"];
        Assert.Equal(new[] { "all", "none" }, saved.OrderBy(g => (int)g["tabs"][0]["hwnd"]).Select(g => (string)g["snapTabMarginMode"]));
        Directory.Delete(dir, true);
    }
}
