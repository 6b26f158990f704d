/*
 * The trace entry points take lazily built messages, but their bodies are empty, so callers'
 * callbacks are never invoked.
 */
using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TabGlassTrace
    {
        public static void log(FSharpFunc<Unit, string> _f)
        {
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static void note(string _key, FSharpFunc<Unit, Tuple<string, string>> _f)
        {
        }

        public static void forget(string _prefix)
        {
        }
    }
}
