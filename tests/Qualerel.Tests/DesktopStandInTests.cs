using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

/// <summary>The program's Win32 wrappers reach the stand-in desktop of stubs/win32.</summary>
public class DesktopStandInTests
{
    /// <summary>
    /// The stand-in's folder for this test process, with one window in it: the stand-in reads it
    /// on its first call after WIN32_STANDIN_DIR is set.
    /// </summary>
    internal static readonly string Dir = Start();

    static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "windows"), "0x10010\t4242\t4243\t100,100,800,600\t-\t-\tvf\t0\tNotepad\t/usr/bin/notepad\t-\tnotes\n");
        Environment.SetEnvironmentVariable("WIN32_STANDIN_DIR", dir);
        return dir;
    }

    [Fact]
    public void WindowsAreEnumeratedAndAWindowOpenedLaterRaisesItsCreateEventOnThePump()
    {
        var listed = new IntPtr(0x10010);
        Assert.Contains(listed, WindowApi.GetWindowsInZOrder());
        Assert.Equal(4242, WindowApi.GetWindowProcessId(listed));

        var created = new BlockingCollection<Tuple<IntPtr, int>>();
        WinEventProc proc = (hook, eventType, hwnd, objectId, childId, threadId, time) => created.Add(Tuple.Create(hwnd, threadId));
        var hooked = new ManualResetEventSlim();
        IntPtr handle = IntPtr.Zero;
        WinEventPump.post(FuncConvert.FromAction(() => { handle = WinEventNative.SetWinEventHook(0x8000, 0x8000, IntPtr.Zero, proc, 0, 0, 0); hooked.Set(); }));
        Assert.True(hooked.Wait(5000));
        File.AppendAllText(Path.Combine(Dir, "control"), "open\t0x10020\t77\t78\t0,0,300,200\t-\t-\tv\t0\tX\t/x\t-\tnew\n");
        Assert.True(created.TryTake(out Tuple<IntPtr, int> seen, 5000));
        Assert.Equal(Tuple.Create(new IntPtr(0x10020), 78), seen);
        WinEventPump.post(FuncConvert.FromAction(() => WinEventNative.UnhookWinEvent(handle)));
        GC.KeepAlive(proc);
    }
}
