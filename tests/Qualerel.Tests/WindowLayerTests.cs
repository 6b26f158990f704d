/*
 * Checks WinEventHub with fake hooks. The install function records each event number's dispatcher
 * in hooks and returns a release that logs the number. An event's process is taken as 1000 plus
 * its thread id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

/// <summary>The managed window layer: the WinEvent hub.</summary>
public class WindowLayerTests
{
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
        // There is one hook per event number across all ranges: 5 for all four subscriptions, and
        // 6 only for global's range of 5 to 6.
        Assert.Equal(new[] { 5, 6 }, hooks.Keys.OrderBy(n => n));

        // Window 1 on thread 7, which gives process 1007, matches every subscription. Window 2 on
        // thread 8 matches only global.
        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(1), IntPtr.Zero, IntPtr.Zero, 7, 0));
        Assert.Equal(new[] { "global", "window", "thread", "process" }, got);
        got.Clear();
        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(2), IntPtr.Zero, IntPtr.Zero, 8, 0));
        Assert.Equal(new[] { "global" }, got);

        global.Dispose();
        global.Dispose();
        // The second Dispose does nothing. Only hook 6 is released, since hook 5 still has
        // subscribers.
        Assert.Equal(new[] { 6 }, released);
        got.Clear();
        hooks[5].Invoke(new HubEvent(IntPtr.Zero, 5, new IntPtr(2), IntPtr.Zero, IntPtr.Zero, 7, 0));
        Assert.Equal(new[] { "thread", "process" }, got);

        hub.SetEnabled(false);
        // Disabling the hub releases the remaining hook, 5.
        Assert.Equal(new[] { 6, 5 }, released);
        Assert.Equal(0, hub.HookCount);
    }
}
