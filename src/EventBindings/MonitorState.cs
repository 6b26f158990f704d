/*
 * Holds process-wide mutable statics: a cached handle, an initialization flag, the last monitor
 * handle, a saved DPI and a lock object, all hidden from debugger variable views.
 */
using System;
using Qualerel;

namespace EventBindings {
internal static class MonitorState {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static IntPtr CachedHandle = IntPtr.Zero;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static bool IsInitialized = false;
    /// <summary>
    /// Readonly, so every lock taken on it uses the same object.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly object SyncRoot = new object();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static IntPtr LastMonitorHandle = IntPtr.Zero;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int SavedDpi = 0;
}

}
