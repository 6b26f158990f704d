/*
 * Blends two colors by averaging their red, green and blue channels.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Security;
using Microsoft.FSharp.Core;
using Qualerel;
using System.Drawing;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ColorMix
    {
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Color midpoint(Color c1, Color c2)
        {
            // Integer division truncates, so R values 255 and 0 give 127. Alpha is not averaged,
            // and the three-argument FromArgb makes the result opaque.
            return Color.FromArgb((c1.R + c2.R) / 2, (c1.G + c2.G) / 2, (c1.B + c2.B) / 2);
        }
    }
}
