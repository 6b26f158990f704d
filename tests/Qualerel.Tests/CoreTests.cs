using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Qualerel;
using Xunit;

public class CoreTests
{
    [Fact]
    public void RectContainsItsLeftAndTopEdgesButNotItsRightAndBottomOnes()
    {
        var r = new Rect(new Pt(10, 20), new Sz(100, 50));
        Assert.True(r.containsPoint(new Pt(10, 20)));
        Assert.True(r.containsPoint(new Pt(109, 69)));
        Assert.False(r.containsPoint(new Pt(110, 40)));
        Assert.False(r.containsPoint(new Pt(50, 70)));
        Assert.False(r.containsPoint(new Pt(9, 40)));
    }

    [Fact]
    public void SetsUpdateIntoNewValuesAndTakeItemsThatCannotBeCompared()
    {
        object a = new object(), b = new object();
        var empty = new Set2<object>(new object[0]);
        var s = new Set2<object>(new Set2<object>(empty.set.Add(a)).set.Add(b).Add(a));
        Assert.Equal(2, s.set.Count);
        Assert.Empty(empty);
        var removed = new Set2<object>(s.set.Remove(a));
        Assert.False(removed.set.Contains(a));
        Assert.True(removed.set.Contains(b) && s.set.Contains(a));
    }

    [Fact]
    public void ZorderMovesTheMatchingWindowToTheFrontAndCellsReportChangesAtTheEndOfAnUpdate()
    {
        var z = new List2<int>(FSharpOption<IEnumerable<int>>.Some(new[] { 1, 2, 3 }));
        Assert.Equal(new[] { 3, 1, 2 }, List2Module.tjs(z, FuncConvert.FromFunc<int, bool>(h => h == 3)).listValue);

        var scope = new CellScope();
        var cell = new Cell<int>(1, scope);
        int notices = 0;
        scope.changed.AddHandler((sender, e) => notices++);
        scope._inUpdate = scope._inUpdate + 1;
        cell.set(2);
        cell.map(FuncConvert.FromFunc<int, int>(v => v + 1));
        Assert.Equal(0, notices);
        scope.endUpdate();
        Assert.Equal(1, notices);
        cell.set(4);
        Assert.Equal(new[] { 2, 4 }, new[] { notices, cell.value });
    }

    [Fact]
    public void WorkPostedFromAnotherThreadOrAfterADelayRunsOnTheInvokersThreadAndACancelledPostBackNever()
    {
        int me = Thread.CurrentThread.ManagedThreadId, invokedOn = 0, postedOn = 0, trailedOn = 0, calls = 0;
        bool cancelledRan = false;
        var invoker = InvokerService.invoker;
        Task.Run(() => invoker.asyncInvoke(FuncConvert.FromAction(() => invokedOn = Thread.CurrentThread.ManagedThreadId))).Wait();
        ThreadHelper.cancelablePostBack(20, FuncConvert.FromAction(() => postedOn = Thread.CurrentThread.ManagedThreadId));
        ThreadHelper.cancelablePostBack(20, FuncConvert.FromAction(() => cancelledRan = true)).Dispose();
        // Three calls within the interval: the first runs, the other two as one call at its end.
        var conflated = Helper.conflateWithTrailing(TimeSpan.FromMilliseconds(30), FuncConvert.FromAction(() => { calls++; trailedOn = Thread.CurrentThread.ManagedThreadId; }));
        for (int i = 0; i < 3; i++) conflated.Invoke(null);
        for (int i = 0; i < 500 && (invokedOn == 0 || postedOn == 0 || calls < 2); i++) { Application.DoEvents(); Thread.Sleep(10); }
        Assert.Equal(new[] { me, me, me, 2 }, new[] { invokedOn, postedOn, trailedOn, calls });
        Assert.False(cancelledRan);
    }

    [Fact]
    public void LocalizationReadsTheEnglishTableAndShowsAMissingKeyAsItself()
    {
        Assert.Equal("Tab", Localization.getString("TabSingular"));
        Assert.Equal("NoSuchKey", Localization.getString("NoSuchKey"));
    }
}
