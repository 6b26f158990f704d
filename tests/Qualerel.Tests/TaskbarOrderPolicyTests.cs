/*
 * Checks TaskbarOrderPolicy.decide for a change at time 1000 with a settle time of 500.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using Qualerel;
using Xunit;

public class TaskbarOrderPolicyTests
{
    static FSharpSet<int> Set(params int[] xs) => SetModule.OfArray(xs);

    [Fact]
    public void DecideWaitsForTheSettleTimeThenExecutesOnceAndIgnoresARepeat()
    {
        var members = Set(1, 2, 3);
        // At 1200 the wait left is 1000 + 500 - 1200 = 300. At 1600 that time has passed, so the
        // decision is Execute, unless (2, members) was already done or the id, 9, is not among the
        // members.
        var wait = TaskbarOrderPolicy.decide(500, 1000, 1200, 2, members, null);
        Assert.Equal(300, ((TaskbarOrderPolicy.Decision.Wait)wait).Item);
        Assert.Equal(TaskbarOrderPolicy.Decision.Execute, TaskbarOrderPolicy.decide(500, 1000, 1600, 2, members, null));
        var done = FSharpOption<Tuple<int, FSharpSet<int>>>.Some(Tuple.Create(2, members));
        Assert.Equal(TaskbarOrderPolicy.Decision.Ignore, TaskbarOrderPolicy.decide(500, 1000, 1600, 2, members, done));
        Assert.Equal(TaskbarOrderPolicy.Decision.Ignore, TaskbarOrderPolicy.decide(500, 1000, 1600, 9, members, null));
    }
}
