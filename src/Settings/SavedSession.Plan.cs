using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// How a restore plans the saved groups: each saved tab is matched to a window (or not), and
    /// the tabs whose windows are gone become closed-tab entries that can be opened again.
    /// </summary>
    public static partial class SavedSession
    {
        /// <summary>What became of a saved tab when the session was restored.</summary>
        [Serializable]
        public sealed class Outcome : FieldlessUnion<Outcome>
        {
            public static class Tags
            {
                /// <summary>Its window was found and joins the group.</summary>
                public const int Matched = 0;
                /// <summary>Several windows could be it; it is kept as a closed tab.</summary>
                public const int Ambiguous = 1;
                /// <summary>Its window is already tabbed elsewhere.</summary>
                public const int Taken = 2;
                /// <summary>No window is it; it is kept as a closed tab.</summary>
                public const int Missing = 3;
                /// <summary>Too old to restore (SavedSession.sts).</summary>
                public const int Expired = 4;
            }

            internal Outcome(int tag) : base(tag) { }

            public static Outcome Matched { get; } = new Outcome(Tags.Matched);
            public static Outcome Ambiguous { get; } = new Outcome(Tags.Ambiguous);
            public static Outcome Taken { get; } = new Outcome(Tags.Taken);
            public static Outcome Missing { get; } = new Outcome(Tags.Missing);
            public static Outcome Expired { get; } = new Outcome(Tags.Expired);
        }

        /// <summary>A saved group as planned: tabPosition / snapTabHeightMargin / lockWindowPosition its own tab position, snap margin and
        /// position lock, tabIdentities the identities of its tabs, savedHwnd its window when saved, desktop its desktop.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PlannedGroup
        {
            public FSharpOption<string> tabPosition { get; }
            public FSharpOption<bool> snapTabHeightMargin { get; }
            public FSharpOption<bool> lockWindowPosition { get; }
            public FSharpList<string> tabIdentities { get; }
            public IntPtr savedHwnd { get; }
            public FSharpOption<Guid> desktop { get; }

            public PlannedGroup(FSharpOption<string> tabPosition, FSharpOption<bool> snapTabHeightMargin, FSharpOption<bool> lockWindowPosition, FSharpList<string> tabIdentities, IntPtr savedHwnd, FSharpOption<Guid> desktop)
            {
                this.tabPosition = tabPosition; this.snapTabHeightMargin = snapTabHeightMargin; this.lockWindowPosition = lockWindowPosition; this.tabIdentities = tabIdentities; this.savedHwnd = savedHwnd; this.desktop = desktop;
            }
        }

        /// <summary>A saved tab as planned: tab the tab, matchedHwnd the window it was matched to, indexInSavedGroup its
        /// index in its saved group, outcome what became of it.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PlannedTab
        {
            public SavedTabState.SavedTab tab { get; }
            public FSharpOption<IntPtr> matchedHwnd { get; }
            public int indexInSavedGroup { get; }
            public Outcome outcome { get; }

            public PlannedTab(SavedTabState.SavedTab tab, FSharpOption<IntPtr> matchedHwnd, int indexInSavedGroup, Outcome outcome)
            {
                this.tab = tab; this.matchedHwnd = matchedHwnd; this.indexInSavedGroup = indexInSavedGroup; this.outcome = outcome;
            }
        }

        /// <summary>A saved tab waiting for its window: tab the tab, indexInSavedGroup its index in its saved
        /// group, fromSavedSession whether it came from the saved session.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PendingTab
        {
            public SavedTabState.SavedTab tab { get; }
            public int indexInSavedGroup { get; }
            public bool fromSavedSession { get; }

            public PendingTab(SavedTabState.SavedTab tab, int indexInSavedGroup, bool fromSavedSession)
            {
                this.tab = tab; this.indexInSavedGroup = indexInSavedGroup; this.fromSavedSession = fromSavedSession;
            }
        }

        public static PendingTab pendingOfPlanned(PlannedTab t) => new PendingTab(t.tab, t.indexInSavedGroup, true);

        /// <summary>The program a saved tab shows; a tab without one cannot be matched to a window.</summary>
        public static FSharpOption<string> identityOf(SavedTabState.SavedTab t) => t.program;

        /// <summary>The first order, then what only the second has, each window once.</summary>
        public static FSharpList<IntPtr> mergedOrder(FSharpList<IntPtr> first, FSharpList<IntPtr> second)
        {
            return ListModule.OfSeq(first.Concat(second).Distinct());
        }

        /// <summary>
        /// Whether a saved tab is ruled out of the restore: its window was last seen longer ago
        /// than both the seed and the closed-tab ages allow, or a group before this one already has
        /// a tab of the same identity.
        /// </summary>
        internal static bool sts(DateTime now, double seedMaxAgeDays, double closedTabMaxAgeDays, FSharpList<SavedGroup> groups, int groupIndex, string id, SavedTabState.SavedTab st)
        {
            if (st.lastSeen != null && (now - st.lastSeen.Value).TotalDays > Math.Max(seedMaxAgeDays, closedTabMaxAgeDays)) return true;
            return groups.Take(groupIndex).Any(g => g.tabs.Any(t => identityOf(t)?.Value == id));
        }
    }
}
