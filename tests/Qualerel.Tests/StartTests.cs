using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

/// <summary>The program started through its own start code on the stand-in desktop.</summary>
public class StartTests
{
    static string open(long hwnd, int pid, string path, string title) =>
        string.Format("open\t0x{0:x}\t{1}\t{2}\t100,100,640,480\t-\t-\tv\t0\tFrame\t{3}\t-\t{4}\n", hwnd, pid, pid + 1, path, title);

    /// <summary>The window's group, asked on the program's thread, once it has one (null after 10 s).</summary>
    static IGroup groupOf(Program.AppState app, long hwnd)
    {
        for (int i = 0; i < 100; i++)
        {
            FSharpOption<IGroup> group = null;
            var asked = new ManualResetEventSlim();
            app.invoker.asyncInvoke(FuncConvert.FromAction(() => { group = app.groupOfWindow(new IntPtr(hwnd)); asked.Set(); }));
            Assert.True(asked.Wait(5000));
            if (group != null) return group.Value;
            Thread.Sleep(100);
        }
        return null;
    }

    [Fact]
    public void StartTabsTheWindowsGroupedByProgramAsTheSettingsSayAndAWindowOpenedLaterGetsItsTab()
    {
        string control = Path.Combine(DesktopStandInTests.Dir, "control");
        string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")));
        Directory.CreateDirectory(SettingsStore.folder);
        File.WriteAllText(Path.Combine(SettingsStore.folder, "settings.json"), "{\"enableAutoGrouping\": true}");
        File.AppendAllText(control, open(0x30010, 3001, "/opt/edit/edit.exe", "one") + open(0x30020, 3003, "/opt/edit/edit.exe", "two")
            + open(0x30030, 3005, "/opt/view/view.exe", "three"));
        Assert.True(SpinWait.SpinUntil(() => WindowApi.GetWindowsInZOrder().Contains(new IntPtr(0x30030)), 5000));

        Program.AppState app = null;
        var started = new ManualResetEventSlim();
        var ui = new Thread(() => { app = Program.start(new string[0]); started.Set(); Application.Run(); Program.stop(app); });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(started.Wait(10000));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        try
        {
            IGroup edit = groupOf(app, 0x30010), view = groupOf(app, 0x30030);
            Assert.NotNull(edit);
            Assert.NotNull(view);
            Assert.Same(edit, groupOf(app, 0x30020));
            Assert.NotSame(edit, view);
            File.AppendAllText(control, open(0x30040, 3007, "/opt/note/note.exe", "four"));
            Assert.NotNull(groupOf(app, 0x30040));
        }
        finally
        {
            app.invoker.asyncInvoke(FuncConvert.FromAction(Application.ExitThread));
            ui.Join(10000);
        }
    }
}
