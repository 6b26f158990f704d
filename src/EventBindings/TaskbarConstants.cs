/*
 * Shared static values for the taskbar app-id code: two fixed GUIDs, an empty GUID, a schedule of
 * retry waits and a mutable retry position, all hidden from debugger variable views.
 */
using System;
using System.Diagnostics;

namespace EventBindings
{
    internal static class TaskbarConstants
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Guid PrimaryGuid = new Guid("c2ddea68-66f2-4cf9-8264-1bfd00fbbbac");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Guid SecondaryGuid = new Guid("bb64d5b7-4de3-4ab2-a87c-db7601aea7dc");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Guid EmptyGuid = Guid.Empty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly int[] RetryWaitsMs = new int[7] { 5000, 10000, 20000, 30000, 60000, 120000, 300000 };

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly int RetryWaitCount = Qualerel.TaskbarAppIdPolicy.retryWaitsMs.Length;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int RetryIndex;
    }
}
