/*
 * Process-wide caches that attach extra data to WinForms controls, NumericUpDown instances and
 * fonts without subclassing them, plus one lazily computed double and a shared counter.
 */
namespace EventBindings
{
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal static class ControlStateCache
    {
        /// <summary>
        /// Keys are held weakly, so an entry disappears once its control is collected, and the
        /// stored function does not keep the control alive.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConditionalWeakTable<Control, FSharpFunc<Unit, Unit>> ControlHandlers;
        /// <summary>
        /// The factory runs on the first read of Value, and its result is reused afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Lazy<double> LazySettingValue;
        /// <summary>
        /// Stores a pair of integers per Font, dropped once that Font is collected.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConditionalWeakTable<Font, Tuple<int, int>> FontMetrics;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConditionalWeakTable<NumericUpDown, FSharpFunc<Unit, Unit>> NumericUpDownHandlers;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ConditionalWeakTable<NumericUpDown, object> NumericUpDownTags;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;

        /// <summary>
        /// Runs once, before any field is first used, so every table starts empty.
        /// </summary>
        static ControlStateCache()
        {
            ControlHandlers = new ConditionalWeakTable<Control, FSharpFunc<Unit, Unit>>();
            LazySettingValue = LazyExtensions.Create<double>(Qualerel.SettingsField.ScaleSettings.Instance);
            FontMetrics = new ConditionalWeakTable<Font, Tuple<int, int>>();
            NumericUpDownHandlers = new ConditionalWeakTable<NumericUpDown, FSharpFunc<Unit, Unit>>();
            NumericUpDownTags = new ConditionalWeakTable<NumericUpDown, object>();
        }
    }
}
