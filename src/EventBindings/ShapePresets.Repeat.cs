/*
 * Holds shape preset data: eleven preset names and a float ratio, both set once in the static
 * constructor, plus a writable preset index.
 */
using System.Diagnostics;
using System.Drawing;
using Microsoft.FSharp.Collections;
namespace EventBindings
{
    internal static class ShapePresets
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> PresetNames;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly float ArcControlRatio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int PresetIndex;
        static ShapePresets()
        {
            // Each Cons puts its string in front of the list built inside it, so "S-curve" is the
            // head at position 0 and "Angular rectangle" is last, at position 10.
            PresetNames = FSharpList<string>.Cons("S-curve", FSharpList<string>.Cons("Rounded vertical line", FSharpList<string>.Cons("Strong rounded vertical line", FSharpList<string>.Cons("Angular vertical line", FSharpList<string>.Cons("Trapezoid", FSharpList<string>.Cons("Right-cut trapezoid", FSharpList<string>.Cons("Left-cut trapezoid", FSharpList<string>.Cons("Rectangle", FSharpList<string>.Cons("Rounded rectangle", FSharpList<string>.Cons("Strong rounded rectangle", FSharpList<string>.Cons("Angular rectangle", FSharpList<string>.Empty)))))))))));
            ShapePresets.ArcControlRatio = 0.5522847498f;
        }
    }
}
