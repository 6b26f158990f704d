using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

// The settings and taskbar tests point the process-wide XDG_CONFIG_HOME (Mono's application data)
// at their own folders, so test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Taskbar app ids on the stand-in desktop, through the module's worker, and the rules they rest on.</summary>
public class TaskbarTests
{
    static readonly Guid Desk = new Guid("00000001-0000-0000-0000-000000000000");
    static readonly string Recovery = Isolate();

    /// <summary>The recovery file goes to a folder of this test run (read once, by the store's type initializer).</summary>
    static string Isolate()
    {
        string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DesktopStandInTests.Dir, "config"));
        RuntimeHelpers.RunClassConstructor(typeof(EventBindings.TaskbarAppIdStore).TypeHandle);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
        TaskbarAppId.IsWindow(IntPtr.Zero);  // the stand-in reads its folder on its first call
        return EventBindings.TaskbarAppIdStore.StateFilePath;
    }

    static string[][] State()
    {
        string path = Path.Combine(DesktopStandInTests.Dir, "state");
        return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToArray() : new string[0][];
    }

    static string[] Window(int hwnd) => State().FirstOrDefault(f => f[0] == "window" && f[1] == "0x" + hwnd.ToString("x")) ?? new string[12];

    static string AppId(int hwnd) => Window(hwnd)[11];

    static string[] Taskbar() => (State().FirstOrDefault(f => f[0] == "taskbar") ?? new string[1]).Skip(1).ToArray();

    static void Open(int hwnd, string appId) =>
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"open\t0x{hwnd:x}\t{hwnd}\t{hwnd + 1}\t10,10,400,300\t-\t-\tv\t0\tNote\t/usr/bin/note\t{appId}\tw{hwnd:x}\n");

    /// <summary>The taskbar window whose buttons TaskbarAppId.readCounts counts (opened once).</summary>
    static void Tray()
    {
        if (Window(0x11f00)[0] != "window")
            File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), "open\t0x11f00\t1\t2\t0,0,800,40\t0x94000000\t0x88\tv\t0\tShell_TrayWnd\t/explorer\t-\ttaskbar\n");
        Until(() => Window(0x11f00)[0] == "window");
    }

    static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        Assert.True(condition());
    }

    /// <summary>Publishes the groups twice, as the program's title sync does: a changed plan is applied once it holds.</summary>
    static void Publish(params int[][] groups)
    {
        var snapshot = new TaskbarAppId.Snapshot(true,
            ListModule.OfSeq(groups.Select(g => Tuple.Create(new IntPtr(g[0]), ListModule.OfSeq(g.Select(h => new IntPtr(h)))))),
            SetModule.Empty<IntPtr>(), SetModule.Empty<IntPtr>(), SetModule.OfSeq(groups.Select(g => new IntPtr(g[0]))),
            MapModule.OfSeq(groups.SelectMany(g => g).Select(h => Tuple.Create(new IntPtr(h), TaskbarAppIdPolicy.Place.NewOnDesktop(Desk)))),
            FSharpOption<Guid>.Some(Desk));
        TaskbarAppId.publish(snapshot);
        Thread.Sleep(300);
        TaskbarAppId.publish(snapshot);
    }

    [Fact]
    public void TwoWindowsOfAGroupShareOneIdAndTheirButtonsAreReAddedAndCountedAndOneLeavingGetsItsOwnIdBack()
    {
        Tray();
        Open(0x11010, "own.A"); Open(0x11020, "-"); Open(0x11030, "-");
        Until(() => Taskbar().Contains("0x11030"));
        Publish(new[] { 0x11010, 0x11020 });
        Until(() => AppId(0x11010).StartsWith("WindowTabs.Group.") && AppId(0x11010) == AppId(0x11020));
        // Both buttons were deleted and added again, so they now follow the window opened after them.
        Assert.True(Array.IndexOf(Taskbar(), "0x11030") < Array.IndexOf(Taskbar(), "0x11010"));
        Assert.True(Array.IndexOf(Taskbar(), "0x11010") < Array.IndexOf(Taskbar(), "0x11020"));
        // The taskbar shows one button for both; the worker's check of it, once settled, ends without a retry.
        Assert.Equal(2, TaskbarAppIdPolicy.countMap(TaskbarAppId.readCounts()).Value[AppId(0x11010)]);
        Until(() => !TaskbarAppId.checks.IsEmpty);
        Thread.Sleep(500);
        Publish(new[] { 0x11010, 0x11020 });
        Until(() => TaskbarAppId.checks.IsEmpty && !TaskbarAppId.retries.ContainsKey(new IntPtr(0x11010)));

        Publish(new[] { 0x11020 });
        Until(() => AppId(0x11010) == "own.A");
    }

    /// <summary>
    /// At start the group asks for its buttons in order (its front window, 0x10020, first); the
    /// group's ids, applied after that, re-register both buttons, and the order holds after them.
    /// </summary>
    [Fact]
    public void TheOrderAskedForAtStartHoldsOnceTheGroupsIdsAreApplied()
    {
        string windows = "0x10010\t100\t101\t100,100,800,600\t-\t-\tvf\t0\tEditor\t/opt/edit/edit.exe\t-\tone\n0x10020\t100\t103\t150,150,800,600\t-\t-\tv\t0\tEditor\t/opt/edit/edit.exe\t-\ttwo\n";
        ExtrasTests.withProgram("order", windows, dir =>
        {
            string state = Path.Combine(dir, "desk", "state");
            Assert.True(ExtrasTests.waitFor(() => File.Exists(state) && File.ReadAllLines(state).Count(l => l.Contains("\tWindowTabs.Group.")) == 2));
            Thread.Sleep(1000);
            Assert.Contains("\ntaskbar\t0x10020\t0x10010\n", File.ReadAllText(state));
        }, Tuple.Create("settings.json", "{\"enableAutoGrouping\": true, \"groupTaskbarButtons\": true}"));
    }

    [Fact]
    public void AGroupTheTaskbarDoesNotShowAsOneButtonIsReRegisteredOnceThenRetriedAfterFiveSeconds()
    {
        Tray();
        Open(0x13010, "-");
        // A tool window has no button of its own, so the taskbar counts one window under the group's id.
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), "open\t0x13020\t5\t6\t10,10,400,300\t-\t0x80\tv\t0\tNote\t/usr/bin/note\t-\ttool\n");
        Until(() => Window(0x13020)[0] == "window");
        Publish(new[] { 0x13010, 0x13020 });
        Until(() => AppId(0x13020).StartsWith("WindowTabs.Group.") && !TaskbarAppId.checks.IsEmpty);
        for (int i = 0; i < 2; i++)
        {
            Thread.Sleep(500);
            Publish(new[] { 0x13010, 0x13020 });
        }
        Until(() => TaskbarAppId.retries.ContainsKey(new IntPtr(0x13010)));
        var retry = TaskbarAppId.retries[new IntPtr(0x13010)];
        Assert.Equal(1, retry.Attempts);
        Assert.True(retry.IsActive);
        Publish();
        Until(() => TaskbarAppId.retries.IsEmpty);
    }

    [Fact]
    public void TheRecoveryFileOfHeldWindowsIsReadBackAndReleasedAfterARestart()
    {
        Open(0x12010, "own.D"); Open(0x12020, "-");
        Until(() => Window(0x12020)[0] == "window");
        Publish(new[] { 0x12010, 0x12020 });
        Until(() => AppId(0x12010).StartsWith("WindowTabs.Group.") && File.Exists(Recovery));
        Assert.Equal(2, TaskbarAppIdPolicy.parse(File.ReadAllText(Recovery)).Item1.Count(e => e.windowHandle == 0x12010 || e.windowHandle == 0x12020));
        Thread.Sleep(200);

        // A new run starts with nothing held; its first pass finds the file.
        lock (TaskbarAppId.gate)
        {
            TaskbarAppId.held = MapModule.Empty<IntPtr, TaskbarAppId.Held>();
            TaskbarAppId.saved = FSharpList<TaskbarAppIdPolicy.Written>.Empty;
            TaskbarAppId.slotState = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>();
            TaskbarAppId.filed = MapModule.Empty<IntPtr, TaskbarAppIdPolicy.SlotKey>();
            TaskbarAppId.lastDesired = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>();
        }
        Publish();
        Until(() => AppId(0x12010) == "own.D" && AppId(0x12020) == "-");
        Thread.Sleep(600);
        Publish(new[] { 0x12020 });
        Until(() => !TaskbarAppIdPolicy.parse(File.Exists(Recovery) ? File.ReadAllText(Recovery) : "").Item1.Any(e => e.windowHandle == 0x12010));
    }

    [Fact]
    public void RecoveryLinesReadBackAsWrittenAndADamagedLineIsReported()
    {
        var entry = new TaskbarAppIdPolicy.Written(0x1F, 42u, 99L, TaskbarAppIdPolicy.Phase.Returned, FSharpOption<string>.Some("c2VhbGVk"),
            FSharpOption<string>.Some("WindowTabs.Group.ab"), FSharpOption<string>.Some("WindowTabs.Group.cd"), FSharpOption<int>.Some(7), true);
        string text = TaskbarAppIdPolicy.format(ListModule.OfSeq(new[] { entry, entry }));
        Assert.Equal("1F 2A 63 R c2VhbGVk ab cd 7 P", text.Split('\r')[0]);
        var read = TaskbarAppIdPolicy.parse(text);
        Assert.Equal(new[] { entry, entry }, read.Item1);
        Assert.False(read.Item2);
        Assert.True(TaskbarAppIdPolicy.parse(text + "\r\nnot a line").Item2);
        Assert.Equal(SetModule.OfSeq(new[] { new IntPtr(0x1F) }), TaskbarAppIdPolicy.damagedHandles(text + "\nzz"));
    }

    [Fact]
    public void PinWritesNeedTheRightDesktopAndAnUnpinNeedsAKnownOne()
    {
        var windowPinned = FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop);
        var appPinned = FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop);
        Assert.True(TaskbarAppIdPolicy.pinWriteAllowed(true, true, windowPinned));
        Assert.False(TaskbarAppIdPolicy.pinWriteAllowed(true, true, appPinned));
        Assert.True(TaskbarAppIdPolicy.pinWriteAllowed(true, false, appPinned));
        Assert.True(TaskbarAppIdPolicy.pinWriteAllowed(false, false, FSharpOption<Guid>.Some(Desk)));
        Assert.False(TaskbarAppIdPolicy.pinWriteAllowed(false, false, appPinned));
        Assert.False(TaskbarAppIdPolicy.pinWriteAllowed(false, false, null));
    }

    [Fact]
    public void RetriesWaitFromFiveSecondsUpToFiveMinutes()
    {
        Assert.Equal(5000, TaskbarAppIdPolicy.retryWaitMs(0));
        Assert.Equal(10000, TaskbarAppIdPolicy.retryWaitMs(2));
        Assert.Equal(300000, TaskbarAppIdPolicy.retryWaitMs(99));
        Assert.False(TaskbarAppIdPolicy.retryDue(14999, 10000, 1, false));
        Assert.True(TaskbarAppIdPolicy.retryDue(15000, 10000, 1, false));
        Assert.True(TaskbarAppIdPolicy.retryDue(int.MinValue + 4000, int.MaxValue - 1000, 1, false));
        Assert.True(TaskbarAppIdPolicy.retryDue(10000, 10000, 7, true));
    }
}
