using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TabGlassBackdrops
    {
        /// <summary>
        /// Backdrop window handles are held as dictionary keys with an ignored byte value. The
        /// getter returns the shared dictionary on each read, so registering, unregistering and
        /// filtering all work on one set.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static ConcurrentDictionary<IntPtr, byte> windows
        {
            get
            {
                return EventBindings.AppRuntime.SharedState.backdropWindows;
            }
        }

        public static void register(IntPtr hwnd)
        {
            // Indexer assignment adds or overwrites, so registering the same handle twice still
            // leaves a single entry.
            windows[hwnd] = 0;
        }

        public static void unregister(IntPtr hwnd)
        {
            byte _;
            // TryRemove returns false for a handle that was never registered, and the result is
            // discarded, so that case does nothing.
            bool _2 = windows.TryRemove(hwnd, out _);
        }

        public static IntPtr[] without(IntPtr[] order)
        {
            // With no backdrops registered, the caller's own array comes back unchanged. Otherwise
            // Filter builds a new array that keeps the input order.
            return windows.IsEmpty ? order : ArrayModule.Filter<IntPtr>(NotBackdropPredicate.Instance, order);
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static IntPtr Skip(FSharpFunc<IntPtr, IntPtr> step, IntPtr hwnd)
        {
            // The cap of 64 steps makes the walk end even if step keeps returning backdrop
            // handles.
            return SkipWhileBackdrop(step, hwnd, 64);
        }

        internal static IntPtr SkipWhileBackdrop(FSharpFunc<IntPtr, IntPtr> step, IntPtr hwnd, int remaining)
        {
            // If every step lands on a handle that isBackdrop accepts, the loop stops after the
            // remaining count and returns that handle anyway.
            while (remaining > 0 && isBackdrop(hwnd))
            {
                IntPtr _2 = step.Invoke(hwnd);
                remaining = remaining - 1;
                hwnd = _2;
            }
            return hwnd;
        }

        [Serializable]
        internal sealed class NotBackdropPredicate : FSharpFunc<IntPtr, bool>
        {
            internal static readonly NotBackdropPredicate Instance = new NotBackdropPredicate();

            [DebuggerNonUserCode]
            internal NotBackdropPredicate()
            {
            }

            public override bool Invoke(IntPtr hwnd)
            {
                // True for unregistered handles, so Filter keeps only windows that are not
                // backdrops.
                return !TabGlassBackdrops.windows.ContainsKey(hwnd);
            }
        }
    }
}
