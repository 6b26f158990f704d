using System;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

public static partial class Program
{
    /// <summary>
    /// A closed tab that can be opened again: its name, title and program, whether it was pinned,
    /// fillColor / underlineColor / borderColor its fill, underline and border colours, align its own alignment, group
    /// the group it was in, indexInGroup its index there, groupHwnd the window that stood for the group, closedAt
    /// when it was closed, fromSavedSession whether it came from the saved session, mayBeOnTaskbar whether its window may
    /// still be on the taskbar, rect its window's rectangle, desktop its group's desktop, savedGroupIndex the index
    /// of the saved group it was restored from, lastSeen when its window was last seen, groupTabIdentities the
    /// identities of its group's tabs, indexInSavedGroup its index in its saved group.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ClosedTabInfo
    {
        public string name { get; }
        public string title { get; }
        public FSharpOption<string> program { get; }
        public bool pinned { get; }
        public FSharpOption<Color> fillColor { get; }
        public FSharpOption<Color> underlineColor { get; }
        public FSharpOption<Color> borderColor { get; }
        public FSharpOption<TabAlign> align { get; }
        public GroupRef group { get; }
        public int indexInGroup { get; }
        public IntPtr groupHwnd { get; }
        public DateTime closedAt { get; }
        public bool fromSavedSession { get; }
        public bool mayBeOnTaskbar { get; }
        public FSharpOption<Tuple<int, int, int, int>> rect { get; }
        public FSharpOption<Guid> desktop { get; }
        public FSharpOption<int> savedGroupIndex { get; }
        public FSharpOption<DateTime> lastSeen { get; }
        public FSharpList<string> groupTabIdentities { get; }
        public int indexInSavedGroup { get; }

        public ClosedTabInfo(string name, string title, FSharpOption<string> program, bool pinned, FSharpOption<Color> fillColor, FSharpOption<Color> underlineColor, FSharpOption<Color> borderColor,
            FSharpOption<TabAlign> align, GroupRef group, int indexInGroup, IntPtr groupHwnd, DateTime closedAt, bool fromSavedSession, bool mayBeOnTaskbar, FSharpOption<Tuple<int, int, int, int>> rect,
            FSharpOption<Guid> desktop, FSharpOption<int> savedGroupIndex, FSharpOption<DateTime> lastSeen, FSharpList<string> groupTabIdentities, int indexInSavedGroup)
        {
            this.name = name; this.title = title; this.program = program; this.pinned = pinned; this.fillColor = fillColor; this.underlineColor = underlineColor; this.borderColor = borderColor; this.align = align;
            this.group = group; this.indexInGroup = indexInGroup; this.groupHwnd = groupHwnd; this.closedAt = closedAt; this.fromSavedSession = fromSavedSession; this.mayBeOnTaskbar = mayBeOnTaskbar; this.rect = rect;
            this.desktop = desktop; this.savedGroupIndex = savedGroupIndex; this.lastSeen = lastSeen; this.groupTabIdentities = groupTabIdentities; this.indexInSavedGroup = indexInSavedGroup;
        }
    }
}
