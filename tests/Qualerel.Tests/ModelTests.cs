using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;
using static Qualerel.VirtualDesktopGroups;
using static TestUi;

/// <summary>Tab groups on stand-in windows: a group runs on a UI thread of its own here.</summary>
public class ModelTests : WithProgramServices, IDisposable
{
    static int next = 0x10400;
    IntPtr[] opened = new IntPtr[0];

    /// <summary>Closes the test's windows: their strips go.</summary>
    void IDisposable.Dispose()
    {
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), string.Concat(opened.Select(h => $"close\t0x{h.ToInt64():x}\n")));
        Dispose();
    }

    /// <summary>Opens stand-in windows on desktop 0, each at its own place, and waits until the desktop lists them.</summary>
    IntPtr[] Open(int count)
    {
        string dir = DesktopStandInTests.Dir;
        var hs = Enumerable.Range(0, count).Select(i => new IntPtr(Interlocked.Add(ref next, 0x10))).ToArray();
        File.AppendAllText(Path.Combine(dir, "control"), string.Concat(hs.Select((h, i) =>
            $"open\t0x{h.ToInt64():x}\t{6000 + h.ToInt32() % 1000}\t{7000 + h.ToInt32() % 1000}\t{50 + 40 * i},{60 + 30 * i},{600 + 20 * i},{400 + 10 * i}\t-\t-\tv\t0\tApp\t/usr/bin/app\t-\ttab {i}\n")));
        Assert.True(SpinWait.SpinUntil(() => hs.All(WindowApi.GetWindowsInZOrder().Contains), 5000));
        return opened = hs;
    }

    static GroupInfo Group(Desktop desktop, params IntPtr[] hs) => OnUi(() =>
    {
        var g = (GroupInfo)desktop.createGroup();
        foreach (var h in hs) g.addWindow(h);
        return g;
    });

    [Fact]
    public void TwoWindowsGiveTwoTabsInOrderTheLastOneInFrontAndTheOtherBehindItAtTheSameBounds()
    {
        var hs = Open(2);
        var g = Group(new Desktop(new TestProgram()), hs);
        Assert.Equal(hs, g.windows.listValue);
        Assert.Equal(hs[1], g.group.topWindow);
        Assert.Equal(new Window(hs[1]).bounds, new Window(hs[0]).bounds);
        var z = WindowApi.GetWindowsInZOrder();
        Assert.True(Array.IndexOf(z, hs[1]) < Array.IndexOf(z, hs[0]));
        Assert.Equal("tab 1", new Window(hs[1]).text);
    }

    [Fact]
    public void RemovingAWindowLeavesAGroupOfOneAndTheLastOneEndsTheGroup()
    {
        var hs = Open(2);
        var desktop = new Desktop(new TestProgram());
        var g = Group(desktop, hs);
        OnUi(() => g.removeWindow(hs[1]));
        Assert.Equal(new[] { hs[0] }, g.windows.listValue);
        Assert.Equal(hs[0], g.group.topWindow);
        Assert.False(g.isExited);
        OnUi(() => g.removeWindow(hs[0]));
        Assert.True(g.isExited);
        Assert.Empty(desktop.groups.listValue);
    }

    [Fact]
    public void APinnedTabStaysInThePinnedZoneAheadOfTheTabsAddedLater()
    {
        var hs = Open(4);
        var g = Group(new Desktop(new TestProgram()), hs[0], hs[1]);
        OnUi(() => g.group.addWindow(hs[2], false, null, FSharpOption<bool>.Some(true), null, null));
        OnUi(() => g.group.addWindow(hs[3], false, null, null, null, null));
        Assert.Equal(new[] { hs[2], hs[0], hs[1], hs[3] }, g.windows.listValue);
        Assert.True(g.isPinnedThreadSafe(hs[2]));
    }

    /// <summary>
    /// A group whose desktop is hidden still takes the bounds its top window moves to there (as a
    /// window split off to a group of its own is put back in place), so its strip stands above
    /// the window when the desktop is shown again.
    /// </summary>
    [Fact]
    public void TheTopWindowsMoveWhileTheGroupsDesktopIsHiddenGivesTheGroupItsBounds()
    {
        var hs = Open(1);
        var g = Group(new Desktop(new TestProgram()), hs);
        var view = new StripView(null, MapModule.Empty<IntPtr, Presence>(), null);
        OnUi(() => g.applyStripDesktop(false, view));
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"move\t0x{hs[0].ToInt64():x}\t300,200,640,480\n");
        var moved = new Rect(new Pt(300, 200), new Sz(640, 480));
        Assert.True(SpinWait.SpinUntil(() => g.group.placementBounds.Equals(moved), 5000));
        OnUi(() => g.applyStripDesktop(true, view));
        Assert.Equal(moved, g.group.placementBounds);
    }

    /// <summary>
    /// The desktops come from the registry as Windows keeps them (the stand-in writes them): with a
    /// group on another desktop, the tab menu's link list has a submenu for that desktop holding
    /// the group, and choosing it takes this group's windows to that desktop and into that group.
    /// </summary>
    [Fact]
    public void TheLinkMenuListsTheGroupsOfAnotherDesktopAndChoosingOneTakesTheWindowsThere()
    {
        var hs = Open(3);
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"todesktop\t0x{hs[2].ToInt64():x}\t1\n");
        Assert.True(SpinWait.SpinUntil(() => new Window(hs[2]).desktopPresence.Equals(Presence.Away), 5000));
        FSharpList<Guid> listed = null;
        Assert.True(SpinWait.SpinUntil(() => DesktopIdReader.TryReadDesktopIds(out listed) && listed.Length >= 2, 5000));
        Assert.True(DesktopIdReader.TryReadCurrentDesktopId(out Guid current));
        var desktop = new Desktop(new TestProgram());
        GlobalServices.Services.register<IDesktop>(desktop);
        GroupInfo here = Group(desktop, hs[0], hs[1]), there = Group(desktop, hs[2]);
        var now = FSharpOption<Guid>.Some(current);
        var reads = MapModule.OfSeq(hs.Select(h => Tuple.Create(h, new WindowRead(h, new Window(h).desktopPresence, new Window(h).desktopIdOrNone))));
        Live.publish(new VirtualDesktopReader.Reading(new VirtualDesktopReader.Request(new FSharpSet<IntPtr>(hs), ListModule.OfArray(hs)), DateTime.UtcNow, true,
            FSharpOption<FSharpList<Guid>>.Some(listed), now, now, reads, MapModule.OfSeq(hs.Select(h => Tuple.Create(h, new Window(h).virtualDesktopIdWithHr))),
            MapModule.Empty<IntPtr, FSharpOption<int>>(), MapModule.Empty<IntPtr, FSharpOption<bool>>()));
        // As the program's desktop pass does for a group whose windows are all away.
        OnUi(() => there.applyStripDesktop(false, new StripView(now, MapModule.Map(FuncConvert.FromFunc<IntPtr, WindowRead, Presence>((h, r) => r.presenceValue), reads), null)));
        // The strips publish their groups on their own timers.
        ContextMenuItem.CmiPopUp other = null;
        Assert.True(SpinWait.SpinUntil(() => (other = OnUi(() => TabStripDecorator.decorators[here.hwnd].contextMenu(hs[0]))
            .OfType<ContextMenuItem.CmiPopUp>().Single(m => m.item.text == Localization.getString("DockingTabGroupToGroup")).item.items
            .OfType<ContextMenuItem.CmiPopUp>().SingleOrDefault(m => m.item.text == string.Format(Localization.getString("OtherDesktopGroupsMenu"), 2))) != null, 5000));
        var choice = (ContextMenuItem.CmiPreviewFrom)other.item.items.Single();
        OnUi(() => choice.item1.click.Invoke(null));
        Assert.Contains(hs[0], there.windows.listValue);
        Assert.Contains(hs[1], there.windows.listValue);
        Assert.All(hs.Take(2), h => Assert.Equal(new Window(hs[2]).desktopIdOrNone.Value, new Window(h).desktopIdOrNone.Value));
    }
}
