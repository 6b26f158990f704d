/*
 * Splits a packed IntPtr into two signed 16-bit words through PackedWords and builds sizes and
 * points from them.
 */
using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class WindowExtensions
    {
        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static short HighWord(IntPtr value) { return PackedWords.HIWORD(value); }

        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static short LowWord(IntPtr value) { return PackedWords.LOWORD(value); }

        /// <summary>
        /// Size takes the high word first and WindowPoint the low word first, so HighWord 32 and
        /// LowWord 16 give Size(32, 16) but WindowPoint(16, 32).
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static Size ToWindowSize(IntPtr value) { return new Size(HighWord(value), LowWord(value)); }

        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static WindowPoint ToWindowPoint(IntPtr value) { return new WindowPoint(LowWord(value), HighWord(value)); }
    }
}
