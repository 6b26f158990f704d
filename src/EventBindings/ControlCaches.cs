/*
 * Holds process-wide caches that attach data to WinForms controls and fonts without owning them:
 * weak tables map controls, spinners and fonts to handlers, state objects and integer pairs, and a
 * lazily computed scale factor is shared by all callers.
 */
namespace EventBindings {
  internal static class ControlCaches {
    /// <summary>
    /// ConditionalWeakTable keys are held weakly, so an entry disappears once its control is
    /// collected, and the cached handler never keeps the control alive.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.Control, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> ControlHandlers;
    
    /// <summary>
    /// The factory runs on the first read of Value, and every later read returns that same double.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Lazy<double> ScaleFactor;
    
    /// <summary>
    /// Each font maps to one pair of ints; entries vanish when the font is collected.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Drawing.Font, System.Tuple<int, int>> FontMetrics;
    
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.NumericUpDown, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> SpinnerHandlers;
    
    /// <summary>
    /// Values are typed as object, so readers must cast what they fetch.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.NumericUpDown, object> SpinnerStates;
    
    /// <summary>
    /// Not set in the static constructor, so it starts at zero.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static int PendingCount;
    
    /// <summary>
    /// Runs once before any field here is first used, so callers never see a null table.
    /// </summary>
    static ControlCaches() {
      EventBindings.ControlCaches.ControlHandlers = new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.Control, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>();
      EventBindings.ControlCaches.ScaleFactor = Microsoft.FSharp.Control.LazyExtensions.Create<double>(Qualerel.SettingsField.ScaleSettings.Instance);
      EventBindings.ControlCaches.FontMetrics = new System.Runtime.CompilerServices.ConditionalWeakTable<System.Drawing.Font, System.Tuple<int, int>>();
      EventBindings.ControlCaches.SpinnerHandlers = new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.NumericUpDown, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>();
      EventBindings.ControlCaches.SpinnerStates = new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Forms.NumericUpDown, object>();
    }
  }
}
