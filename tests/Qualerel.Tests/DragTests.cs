using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;
using static TestUi;

/// <summary>
/// Tab drags on stand-in windows: started as the strip starts them (its dragRequested), then
/// moved and ended through the drag's own steps, in one go on the groups' UI thread (its timer,
/// which follows the real pointer, gets no tick in between).
/// </summary>
public class DragTests : WithProgramServices, IDisposable
{
    static int next = 0x10800;

    readonly Desktop desktop;
    /// <summary>Group a: two windows side by side with group b: one window; their handles, a's first.</summary>
    readonly GroupInfo a, b;
    readonly IntPtr[] hs;

    public DragTests()
    {
        desktop = new Desktop(new TestProgram());
        GlobalServices.Services.register<IDesktop>(desktop);
        hs = Enumerable.Range(0, 3).Select(i => new IntPtr(Interlocked.Add(ref next, 0x10))).ToArray();
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), string.Concat(hs.Select((h, i) =>
            $"open\t0x{h.ToInt64():x}\t6100\t6101\t{(i < 2 ? 20 : 330)},100,280,150\t-\t-\tv\t0\tApp\t/usr/bin/app\t-\tdrag {i}\n")));
        Assert.True(SpinWait.SpinUntil(() => hs.All(WindowApi.GetWindowsInZOrder().Contains), 5000));
        a = OnUi(() => { var g = (GroupInfo)desktop.createGroup(); g.addWindow(hs[0]); g.addWindow(hs[1]); return g; });
        b = OnUi(() => { var g = (GroupInfo)desktop.createGroup(); g.addWindow(hs[2]); return g; });
        Assert.True(SpinWait.SpinUntil(() => OnUi(() => a.group.ts.Visible && b.group.ts.Visible), 5000));
    }

    void IDisposable.Dispose()
    {
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), string.Concat(hs.Select(h => $"close\t0x{h.ToInt64():x}\n")));
        Dispose();
    }

    static Pt Middle(IntPtr hwnd)
    {
        Rect r = new Window(hwnd).bounds;
        return new Pt(r.pos.x + r.size.w / 2, r.pos.y + r.size.h / 2);
    }

    /// <summary>Drags a's first tab from a's strip to the point, then ends the drag (drop or Esc) there.</summary>
    void Drag(Func<Pt> to, bool drop) => OnUi(() =>
    {
        a.group.ts.dragRequested.Trigger(Tuple.Create(Tab.NewTab(hs[0]), Middle(a.group.ts.hwnd)));
        FSharpOption<Qualerel.DragAction> started = DragDropController.shared.dragActionCell.value;
        Assert.True(started != null, "the drag started");
        Qualerel.DragAction drag = started.Value;
        Pt pt = to();
        drag.moveDrag(pt);
        if (drop) drag.captureEnded(pt);
        else drag.finish(drag.ptScreenCell.value, false);
        return drag.hasEnded;
    });

    [Fact]
    public void ATabDroppedOnAnotherGroupsStripJoinsThatGroup()
    {
        Drag(() => Middle(b.group.ts.hwnd), true);
        Assert.Equal(new[] { hs[1] }, a.windows.listValue);
        Assert.Equal(new[] { hs[0], hs[2] }, b.windows.listValue.OrderBy(h => h.ToInt64()));
        Assert.Equal(new Window(hs[2]).bounds, new Window(hs[0]).bounds);
    }

    [Fact]
    public void ATabDroppedInFreeSpaceLeavesForAGroupOfItsOwnWhereItWasDropped()
    {
        Drag(() => new Pt(300, 8), true);
        Assert.Equal(new[] { hs[1] }, a.windows.listValue);
        Assert.Equal(new[] { hs[2] }, b.windows.listValue);
        IGroup own = desktop.groups.listValue.Single(g => g.windows.listValue.Contains(hs[0]));
        Assert.Equal(new[] { hs[0] }, own.windows.listValue);
        Assert.True(new Window(hs[0]).bounds.pos.x < 300);
    }

    [Fact]
    public void EscWhileOverAnotherGroupsStripLeavesBothGroupsAsTheyWere()
    {
        Drag(() => Middle(b.group.ts.hwnd), false);
        Assert.Equal(new[] { hs[0], hs[1] }, a.windows.listValue);
        Assert.Equal(new[] { hs[2] }, b.windows.listValue);
        Assert.Equal(new Window(hs[1]).bounds, new Window(hs[0]).bounds);
    }
}
