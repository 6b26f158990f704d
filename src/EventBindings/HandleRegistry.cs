/*
 * Holds process-wide state keyed by window handle: one byte per handle, one strip owner control
 * per handle, and a shared integer counter.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using Qualerel;

namespace EventBindings
{
    internal static class HandleRegistry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ConcurrentDictionary<IntPtr, byte> HandleFlags = new ConcurrentDictionary<IntPtr, byte>();

        /// <summary>
        /// This map is separate from HandleFlags, so a handle can appear in one without the other.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static readonly ConcurrentDictionary<IntPtr, TopEdgeGuardPlacement.StripOwnerControl> StripOwners = new ConcurrentDictionary<IntPtr, TopEdgeGuardPlacement.StripOwnerControl>();

        /// <summary>
        /// Unlike the dictionaries, this field has no built-in synchronization, so updates from
        /// several threads must go through Interlocked or a lock.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal static int Count;
    }
}
