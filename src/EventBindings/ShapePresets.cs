/*
 * Holds static shape-preset data: eleven fixed names and a float factor, both set once by the
 * static constructor, plus a writable index shared across the assembly.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EventBindings
{
    internal static class ShapePresets
    {
        #region Private Fields: (3)

        /// <summary>
        /// Hidden from debugger variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> PresetNames;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly float ArcControlFactor;
        /// <summary>
        /// The only writable field; it starts at zero and every caller shares it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int PresetIndex;

        #endregion Private Fields

        #region Private Static Constructors: (1)

        static ShapePresets()
        {
            // Each Cons prepends to the list built inside it, so "S-curve" becomes the head and
            // Empty ends it.
            PresetNames = FSharpList<string>.Cons("S-curve", FSharpList<string>.Cons("Rounded vertical line", FSharpList<string>.Cons("Strong rounded vertical line", FSharpList<string>.Cons("Angular vertical line", FSharpList<string>.Cons("Trapezoid", FSharpList<string>.Cons("Right-cut trapezoid", FSharpList<string>.Cons("Left-cut trapezoid", FSharpList<string>.Cons("Rectangle", FSharpList<string>.Cons("Rounded rectangle", FSharpList<string>.Cons("Strong rounded rectangle", FSharpList<string>.Cons("Angular rectangle", FSharpList<string>.Empty)))))))))));
            ArcControlFactor = 0.5522847498f;
        }

        #endregion Private Static Constructors
    }
}
