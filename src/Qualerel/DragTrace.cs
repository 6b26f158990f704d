/*
 * Tracing calls receive their text as F# functions; these bodies never invoke them, so no text
 * gets built.
 */
using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static class DragTrace
    {
        public static void log(FSharpFunc<Unit, string> f) { }
        public static void activation(FSharpFunc<Unit, string> label, IntPtr watchedHwnd) { }
        public static void windowMessage(FSharpFunc<Unit, string> label, Win32Message msg) { }
        /// <summary>
        /// Returns an empty string whatever depth is given.
        /// </summary>
        public static string callers(int depth) { return ""; }
    }
}
