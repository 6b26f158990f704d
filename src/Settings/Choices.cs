using System;
using Microsoft.FSharp.Collections;
using Qualerel;

namespace Qualerel
{
    /// <summary>
    /// Whether the tab strip gets room when windows are snapped or moved: "none", "own" (by
    /// this program's own snapping and moving) or "all" (by Windows' snapping too).
    /// </summary>
    public static class SnapTabMarginMode
    {
        /// <summary>Each mode with the localization key of its caption, in menu order.</summary>
        public static FSharpList<Tuple<string, string>> choices { get; } = ListModule.OfArray(new[]
        {
            Tuple.Create("none", "SnapTabMarginNone"),
            Tuple.Create("own", "SnapTabMarginWindowTabs"),
            Tuple.Create("all", "SnapTabMarginAll"),
        });

        /// <summary>A mode that is none of the choices, null included, counts as "own".</summary>
        public static string normalize(string mode)
        {
            foreach (Tuple<string, string> choice in choices)
                if (string.Equals(choice.Item1, mode)) return mode;
            return "own";
        }
    }

    /// <summary>How a workspace entry's title is matched against a window title.</summary>
    public enum WorkspaceWindowTitleMatchType
    {
        ExactMatch,
        StartsWith,
        EndsWith,
        Contains,
        RegEx,
    }
}

namespace EventBindings
{
    internal static class MatchTypeRegistry
    {
        internal static FSharpList<WorkspaceWindowTitleMatchType> allMatchTypes { get; } = ListModule.OfArray((WorkspaceWindowTitleMatchType[])Enum.GetValues(typeof(WorkspaceWindowTitleMatchType)));
    }
}
