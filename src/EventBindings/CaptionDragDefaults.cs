/*
 * Holds shared static defaults: one prebuilt policy state, two boolean flags and a counter, set
 * once by the static constructor.
 */
using System.Diagnostics;

namespace EventBindings
{
    internal static class CaptionDragDefaults
    {
        #region state 状态变量

        /// <summary>
        /// Hidden from debugger variable windows, as is each field here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Qualerel.CaptionDragPolicy.State DefaultState;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool DefaultFlagOff;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool DefaultFlagOn;

        /// <summary>
        /// Not assigned here, so it starts at zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;
        #endregion


        static CaptionDragDefaults()
        {
            // Built once before first use and shared by every reader.
            DefaultState = new Qualerel.CaptionDragPolicy.State(false, null);
            DefaultFlagOff = false;
            DefaultFlagOn = true;
        }
    }
}
