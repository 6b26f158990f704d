using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Microsoft.FSharp.Core;
using static Qualerel.SettingsDpi;

namespace EventBindings
{
    /// <summary>
    /// The settings screens' scaling state, shared by the process: the current scale, the interned
    /// pixel fonts and, per control (weakly keyed), the designs captured at 1.0.
    /// </summary>
    internal static class DpiStore
    {
        internal static double currentScale = 1.0;
        internal static readonly Dictionary<Tuple<string, float, FontStyle, byte>, Font> fonts = new Dictionary<Tuple<string, float, FontStyle, byte>, Font>();
        internal static readonly object fontsLock = new object();
        internal static readonly ConditionalWeakTable<TreeControl, FSharpRef<double>> treeScales = new ConditionalWeakTable<TreeControl, FSharpRef<double>>();
        internal static readonly ConditionalWeakTable<TreeControl, TreeDesign> treeDesigns = new ConditionalWeakTable<TreeControl, TreeDesign>();
        internal static readonly ConditionalWeakTable<ToolStrip, StripDesign> stripDesigns = new ConditionalWeakTable<ToolStrip, StripDesign>();
        internal static readonly ConditionalWeakTable<ComboBox, ComboDesign> comboDesigns = new ConditionalWeakTable<ComboBox, ComboDesign>();
        internal static readonly ConditionalWeakTable<Control, CellDesign> cellDesigns = new ConditionalWeakTable<Control, CellDesign>();
        internal static readonly ConditionalWeakTable<Control, ControlLayoutDesign> controlLayoutDesigns = new ConditionalWeakTable<Control, ControlLayoutDesign>();
        internal static readonly ConditionalWeakTable<Control, object> glyphPadded = new ConditionalWeakTable<Control, object>();
        internal static readonly ConditionalWeakTable<Form, WindowDesign> windowDesigns = new ConditionalWeakTable<Form, WindowDesign>();
        /// <summary>The tree's column header height (the tree library keeps it private).</summary>
        internal static readonly FieldInfo headerHeightField = typeof(TreeViewAdv).GetField("_columnHeaderHeight", BindingFlags.NonPublic | BindingFlags.Instance);
    }

    /// <summary>The choice glyphs drawn at other sizes than 13 pixels, and the controls that draw them.</summary>
    internal static class ModuleScaledChoiceGlyph
    {
        internal static readonly Dictionary<Tuple<bool, int, bool>, Bitmap> images = new Dictionary<Tuple<bool, int, bool>, Bitmap>();
        internal static readonly ConditionalWeakTable<Control, object> attached = new ConditionalWeakTable<Control, object>();
    }

    /// <summary>The look of the settings controls: the dark surface and the flat text of disabled labels.</summary>
    internal static class SettingsControlsState
    {
        internal static readonly Color darkSurface = Qualerel.DarkMode.darkSurface;
        internal static readonly Color flatLabelColor = SystemColors.GrayText;
        internal static readonly ConditionalWeakTable<Control, object> flatLabelAttached = new ConditionalWeakTable<Control, object>();
    }
}
