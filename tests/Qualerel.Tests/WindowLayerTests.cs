using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

/// <summary>The managed window layer: WinEvent subscriptions, the hub, Window.</summary>
public class WindowLayerTests
{
    /// <summary>Records (event, hwnd) of each delivery; the last two arguments are ignored.</summary>
    sealed class Recorder : OptimizedClosures.FSharpFunc<IntPtr, int, IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>
    {
        internal readonly ConcurrentQueue<Tuple<int, IntPtr>> seen = new ConcurrentQueue<Tuple<int, IntPtr>>();
        static readonly FSharpFunc<int, FSharpFunc<int, Unit>> Ignore =
            FuncConvert.FromFunc<int, FSharpFunc<int, Unit>>(thread => FuncConvert.FromFunc<int, Unit>(time => null));

        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId)
        {
            seen.Enqueue(Tuple.Create(eventType, hwnd));
            return Ignore;
        }
    }

    static void Control(string line) => File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), line + "\n");

    /// <summary>Runs this thread's queued invokes (where deliveries land) until done or 5 s pass.</summary>
    static bool Await(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return done();
    }

    /// <summary>Waits until the pump has run the work posted before this call.</summary>
    static void Drain()
    {
        var done = new ManualResetEventSlim();
        WinEventPump.post(FuncConvert.FromAction(() => done.Set()));
        Assert.True(done.Wait(5000));
    }

    [Fact]
    public void AWindowTheDesktopOpensMovesAndClosesIsSeenThroughHooksAndWindow()
    {
        Assert.NotNull(DesktopStandInTests.Dir);
        var hwnd = new IntPtr(0x10030);
        var recorder = new Recorder();
        // EVENT_OBJECT_CREATE .. EVENT_OBJECT_DESTROY, every process and thread.
        IDisposable subscription = WinEventHooks.subscribe(0x8000, 0x8001, 0, 0, null, null, recorder);
        Drain();
        Control("open\t0x10030\t91\t92\t10,20,300,200\t-\t-\tv\t0\tX\t/x\t-\tlayer");
        Assert.True(Await(() => recorder.seen.Contains(Tuple.Create(0x8000, hwnd))));

        Window window = new WindowSystem().windowFromHwnd.Invoke(hwnd);
        Assert.True(window.isWindow);
        Assert.Equal(new Rect(new Pt(10, 20), new Sz(300, 200)), window.bounds);
        Assert.Equal(91, window.pid.value);

        bool moved = false;
        IDisposable onMove = window.setWinEventHook(WinEvent.EVENT_OBJECT_LOCATIONCHANGE, FuncConvert.FromAction(() => moved = true));
        Drain();
        Control("move\t0x10030\t50,60,400,300");
        Assert.True(Await(() => moved));
        Assert.Equal(new Rect(new Pt(50, 60), new Sz(400, 300)), window.bounds);

        Control("close\t0x10030");
        Assert.True(Await(() => recorder.seen.Contains(Tuple.Create(0x8001, hwnd))));
        Assert.False(window.isWindow);
        onMove.Dispose();
        subscription.Dispose();
    }

    [Fact]
    public void TheHubDeliversByWindowThreadAndProcessAndReleasesTheHooksNoLongerWanted()
    {
        var hooks = new Dictionary<int, FSharpFunc<HubEvent, Unit>>();
        var released = new List<int>();
        var hub = new WinEventHub(
            FuncConvert.FromFunc<HubEvent, int>(e => 1000 + e.ThreadId),
            FuncConvert.FromFunc<int, FSharpFunc<FSharpFunc<HubEvent, Unit>, FSharpFunc<Unit, bool>>>(n =>
                FuncConvert.FromFunc<FSharpFunc<HubEvent, Unit>, FSharpFunc<Unit, bool>>(dispatch =>
                {
                    hooks[n] = dispatch;
                    return FuncConvert.FromFunc<Unit, bool>(_ => { released.Add(n); return true; });
                })));
        var got = new List<string>();
        var always = FuncConvert.FromFunc<Unit, bool>(_ => true);
        HubSubscription Entry(string name, int max, int pid, int tid, FSharpOption<IntPtr> hwnd) =>
            new HubSubscription(5, max, pid, tid, hwnd, always, FuncConvert.FromAction<HubEvent>(e => got.Add(name)));
        hub.Subscribe(Entry("window", 5, 0, 0, FSharpOption<IntPtr>.Some(new IntPtr(1))));
        hub.Subscribe(Entry("thread", 5, 0, 7, null));
        hub.Subscribe(Entry("process", 5, 1007, 0, null));
        IDisposable global = hub.Subscribe(Entry("global", 6, 0, 0, null));
        Assert.Equal(new[] { 5, 6 }, hooks.Keys.OrderBy(n => n));

        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(1), IntPtr.Zero, IntPtr.Zero, 7, 0));
        Assert.Equal(new[] { "global", "window", "thread", "process" }, got);
        got.Clear();
        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(2), IntPtr.Zero, IntPtr.Zero, 8, 0));
        Assert.Equal(new[] { "global" }, got);

        global.Dispose();
        global.Dispose();
        Assert.Equal(new[] { 6 }, released);
        got.Clear();
        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(2), IntPtr.Zero, IntPtr.Zero, 7, 0));
        Assert.Equal(new[] { "thread", "process" }, got);

        hub.SetEnabled(false);
        Assert.Equal(new[] { 6, 5 }, released);
        Assert.Equal(0, hub.HookCount);
    }
}
