/*
 * Shares a flag and counter as mutable static fields, hidden from debugger displays.
 */
using System.Diagnostics;

namespace EventBindings
{
    internal static class FeatureState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool IsEnabled = false;

        /// <summary>
        /// Starts at zero, the default for an uninitialized int.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;
    }
}
