/*
 * Keeps process-wide lookup tables keyed by IntPtr values, each static and shared by every caller
 * in the process; ConcurrentDictionary lets several threads read and write them without extra
 * locking.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;

namespace EventBindings
{
    internal static class TopEdgeGuardCaches
    {
        /// <summary>
        /// DebuggerBrowsable Never hides each of these members from debugger variable windows; this
        /// table stores one byte per key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConcurrentDictionary<IntPtr, byte> HandleFlags = new ConcurrentDictionary<IntPtr, byte>();

        /// <summary>
        /// Pairs each key with an F# immutable list of IntPtr values and one Band.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConcurrentDictionary<IntPtr, Tuple<FSharpList<IntPtr>, Qualerel.TopEdgeGuardPolicy.Band>> HandleBandMembers = new ConcurrentDictionary<IntPtr, Tuple<FSharpList<IntPtr>, Qualerel.TopEdgeGuardPolicy.Band>>();

        /// <summary>
        /// Pairs each key with one Band and an F# list of Band values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConcurrentDictionary<IntPtr, Tuple<Qualerel.TopEdgeGuardPolicy.Band, FSharpList<Qualerel.TopEdgeGuardPolicy.Band>>> HandleBandLists = new ConcurrentDictionary<IntPtr, Tuple<Qualerel.TopEdgeGuardPolicy.Band, FSharpList<Qualerel.TopEdgeGuardPolicy.Band>>>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConcurrentDictionary<IntPtr, Qualerel.TopEdgeGuardPlacement.StripOwnerControl> HandleStripOwner = new ConcurrentDictionary<IntPtr, Qualerel.TopEdgeGuardPlacement.StripOwnerControl>();

        /// <summary>
        /// Unlike the dictionaries, this plain int has no built-in thread safety, so concurrent
        /// updates need Interlocked or a lock.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int EntryCount;

    }
}
