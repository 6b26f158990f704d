/*
 * Defines the records a session saves, with tabs grouped into SavedGroup, and turns a list of
 * groups into a JSON array and back. Writing drops every None field through some and props, so a
 * missing key on reading means None. Reading accepts missing or malformed fields and fills in
 * defaults: no window handle gives zero, an unknown edge gives EdgeTop, and entries that are not
 * objects are skipped. The edge and alignment cases are FieldlessUnion instances, compared, hashed
 * and ordered by Tag alone.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>An F# union whose cases carry no fields: one shared instance per case, told apart by Tag.</summary>
    [Serializable]
    public abstract class FieldlessUnion<T> : IEquatable<T>, IStructuralEquatable, IComparable<T>, IComparable, IStructuralComparable where T : FieldlessUnion<T>
    {
        /// <summary>
        /// The case number; equality, hashing and ordering all use only it.
        /// </summary>
        public int Tag { get; }

        protected FieldlessUnion(int tag) { Tag = tag; }

        /// <summary>
        /// Two values of the same T are equal exactly when their Tags match; null is never equal.
        /// </summary>
        public bool Equals(T obj) => (object)obj != null && obj.Tag == Tag;
        public bool Equals(T obj, IEqualityComparer comp) => Equals(obj);
        /// <summary>
        /// An object that is not a T, or null, casts to null and so compares unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as T);
        public override bool Equals(object obj) => Equals(obj as T);
        /// <summary>
        /// The hash is the Tag itself, in line with Equals.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) => Tag;
        public override int GetHashCode() => Tag;
        /// <summary>
        /// Cases order by Tag, e.g. EdgeTop (0) before EdgeBottom (3); any value sorts after null.
        /// </summary>
        public int CompareTo(T obj) => (object)obj == null ? 1 : Tag.CompareTo(obj.Tag);
        /// <summary>
        /// The cast throws InvalidCastException for an object of another type; null passes through
        /// and gives 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((T)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((T)obj);
    }

    /// <summary>
    /// Tabs and groups as the session keeps them in the settings, so that groups come back after a
    /// restart. toJson / ofJson turn a list of groups into the settings' JSON and back.
    /// </summary>
    public static class SavedTabState
    {
        [Serializable]
        public sealed class SavedEdge : FieldlessUnion<SavedEdge>
        {
            /// <summary>
            /// These numbers are what the JSON "edge" field holds and the index into all.
            /// </summary>
            public static class Tags
            {
                public const int EdgeTop = 0;
                public const int EdgeLeft = 1;
                public const int EdgeRight = 2;
                public const int EdgeBottom = 3;
            }

            internal SavedEdge(int tag) : base(tag) { }

            public static SavedEdge EdgeTop { get; } = new SavedEdge(Tags.EdgeTop);
            public static SavedEdge EdgeLeft { get; } = new SavedEdge(Tags.EdgeLeft);
            public static SavedEdge EdgeRight { get; } = new SavedEdge(Tags.EdgeRight);
            public static SavedEdge EdgeBottom { get; } = new SavedEdge(Tags.EdgeBottom);
            /// <summary>
            /// Ordered by tag, since tabOfJson picks the edge as all[stored number].
            /// </summary>
            internal static readonly SavedEdge[] all = { EdgeTop, EdgeLeft, EdgeRight, EdgeBottom };
        }

        /// <summary>A tab's own alignment on its edge: at the start or at the end.</summary>
        [Serializable]
        public sealed class SavedAlign : FieldlessUnion<SavedAlign>
        {
            /// <summary>
            /// Not stored as numbers: tabToJson writes "start" or "end".
            /// </summary>
            public static class Tags
            {
                public const int AlignStart = 0;
                public const int AlignEnd = 1;
            }

            internal SavedAlign(int tag) : base(tag) { }

            public static SavedAlign AlignStart { get; } = new SavedAlign(Tags.AlignStart);
            public static SavedAlign AlignEnd { get; } = new SavedAlign(Tags.AlignEnd);
        }

        /// <summary>
        /// One tab: hwnd its window when saved, name the name the user gave it, title its title, rect its
        /// window's rectangle (x, y, width, height), program the program it shows (its identity), pinned
        /// whether it was pinned, fillColor / underlineColor / borderColor its fill, underline and border colours (RRGGBBAA), align its own
        /// alignment, lastSeen when its window was last seen, edge its edge.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SavedTab
        {
            public IntPtr hwnd { get; }
            public FSharpOption<string> name { get; }
            public FSharpOption<string> title { get; }
            public FSharpOption<Tuple<int, int, int, int>> rect { get; }
            public FSharpOption<string> program { get; }
            public bool pinned { get; }
            public FSharpOption<string> fillColor { get; }
            public FSharpOption<string> underlineColor { get; }
            public FSharpOption<string> borderColor { get; }
            public FSharpOption<SavedAlign> align { get; }
            public FSharpOption<DateTime> lastSeen { get; }
            public SavedEdge edge { get; }

            /// <summary>
            /// Arguments are positional; tabOfJson passes them in this order.
            /// </summary>
            public SavedTab(IntPtr hwnd, FSharpOption<string> name, FSharpOption<string> title, FSharpOption<Tuple<int, int, int, int>> rect, FSharpOption<string> program, bool pinned,
                FSharpOption<string> fillColor, FSharpOption<string> underlineColor, FSharpOption<string> borderColor, FSharpOption<SavedAlign> align, FSharpOption<DateTime> lastSeen, SavedEdge edge)
            {
                this.hwnd = hwnd; this.name = name; this.title = title; this.rect = rect; this.program = program; this.pinned = pinned;
                this.fillColor = fillColor; this.underlineColor = underlineColor; this.borderColor = borderColor; this.align = align; this.lastSeen = lastSeen; this.edge = edge;
            }
        }

        /// <summary>
        /// None, which F# represents as null, gives a null token for props to skip; Some is
        /// converted by token, e.g. Some "x" gives the string "x".
        /// </summary>
        internal static JToken some<T>(FSharpOption<T> value, Func<T, JToken> token) => value == null ? null : token(value.Value);

        /// <summary>
        /// Pairs with a null token are left out, so an absent option leaves no key at all; a
        /// repeated key keeps its last value.
        /// </summary>
        internal static JObject props(params Tuple<string, JToken>[] values)
        {
            JObject obj = new JObject();
            foreach (Tuple<string, JToken> value in values)
                if (value.Item2 != null) obj[value.Item1] = value.Item2;
            return obj;
        }

        /// <summary>
        /// hwnd, pinned and edge are always written, hwnd as a 64-bit number and edge as its Tag;
        /// rect becomes an array [x, y, width, height], and lastSeen goes under "seen".
        /// </summary>
        internal static JObject tabToJson(SavedTab t)
        {
            return props(
                Tuple.Create("hwnd", (JToken)t.hwnd.ToInt64()),
                Tuple.Create("name", some(t.name, v => v)),
                Tuple.Create("title", some(t.title, v => v)),
                Tuple.Create("rect", some(t.rect, r => (JToken)new JArray(r.Item1, r.Item2, r.Item3, r.Item4))),
                Tuple.Create("program", some(t.program, v => v)),
                Tuple.Create("pinned", (JToken)t.pinned),
                Tuple.Create("fillColor", some(t.fillColor, v => v)),
                Tuple.Create("underlineColor", some(t.underlineColor, v => v)),
                Tuple.Create("borderColor", some(t.borderColor, v => v)),
                Tuple.Create("align", some(t.align, a => (JToken)(a.Tag == SavedAlign.Tags.AlignEnd ? "end" : "start"))),
                Tuple.Create("seen", some(t.lastSeen, v => v)),
                Tuple.Create("edge", (JToken)t.edge.Tag));
        }

        internal static SavedTab tabOfJson(JObject o)
        {
            // A rect is read only from an array of exactly four entries; anything else gives None.
            FSharpOption<int[]> rect = o["rect"] is JArray r && r.Count == 4 ? FSharpOption<int[]>.Some(r.Values<int>().ToArray()) : null;
            FSharpOption<string> align = JObjectHelper.getStringOption(o, "align");
            FSharpOption<int> edge = JObjectHelper.getIntOption(o, "edge");
            // seen is looked up through field with JTokenType.Date; a null result gives no
            // lastSeen.
            JToken seen = JObjectHelper.field(o, "seen", JTokenType.Date);
            // Missing values default: hwnd to zero and pinned to false. Any align text other than
            // "end" means AlignStart, e.g. "centre" gives AlignStart. An edge outside 0 to 3, or a
            // missing one, gives EdgeTop, while 2 gives EdgeRight.
            return new SavedTab(
                new IntPtr(o["hwnd"]?.Value<long>() ?? 0L), JObjectHelper.getStringOption(o, "name"), JObjectHelper.getStringOption(o, "title"),
                rect == null ? null : FSharpOption<Tuple<int, int, int, int>>.Some(Tuple.Create(rect.Value[0], rect.Value[1], rect.Value[2], rect.Value[3])),
                JObjectHelper.getStringOption(o, "program"), Operators.DefaultArg(JObjectHelper.bool_(o, "pinned"), false),
                JObjectHelper.getStringOption(o, "fillColor"), JObjectHelper.getStringOption(o, "underlineColor"), JObjectHelper.getStringOption(o, "borderColor"),
                align == null ? null : FSharpOption<SavedAlign>.Some(align.Value == "end" ? SavedAlign.AlignEnd : SavedAlign.AlignStart),
                seen == null ? null : FSharpOption<DateTime>.Some(seen.Value<DateTime>()),
                edge != null && edge.Value >= 0 && edge.Value < 4 ? SavedEdge.all[edge.Value] : SavedEdge.EdgeTop);
        }

        /// <summary>
        /// One object per group in list order; tabs and hwnd are always written, even when there
        /// are no tabs, and a desktop Guid is written in "D" form, 32 hex digits with hyphens.
        /// </summary>
        public static JArray toJson(FSharpList<SavedGroup> groups)
        {
            return new JArray(groups.Select(g => props(
                Tuple.Create("tabs", (JToken)new JArray(g.tabs.Select(tabToJson))),
                Tuple.Create("tabPosition", some(g.tabPosition, v => v)),
                Tuple.Create("snapTabHeightMargin", some(g.snapTabHeightMargin, v => v)),
                Tuple.Create("lockWindowPosition", some(g.lockWindowPosition, v => v)),
                Tuple.Create("snapTabMarginMode", some(g.snapTabMarginMode, v => v)),
                Tuple.Create("hwnd", (JToken)g.hwnd.ToInt64()),
                Tuple.Create("desktop", some(g.desktop, v => (JToken)v.ToString("D"))))));
        }

        /// <summary>The groups in the JSON; what is not an array of groups gives none.</summary>
        public static FSharpList<SavedGroup> ofJson(JToken json)
        {
            JArray groups = json as JArray;
            // Anything that is not an array, null included, gives an empty list.
            if (groups == null) return FSharpList<SavedGroup>.Empty;
            // Entries that are not objects are dropped, and a group whose tabs key is missing or
            // not an array gets no tabs.
            return ListModule.OfSeq(groups.OfType<JObject>().Select(g =>
            {
                // A desktop string is parsed with Guid.Parse, which throws FormatException on text
                // that is not a GUID; the exception leaves ofJson.
                FSharpOption<string> desktop = JObjectHelper.getStringOption(g, "desktop");
                // SavedGroup takes desktop before snapTabMarginMode, unlike the order in which
                // toJson writes them.
                return new SavedGroup(
                    ListModule.OfSeq((g["tabs"] as JArray ?? new JArray()).OfType<JObject>().Select(tabOfJson)),
                    JObjectHelper.getStringOption(g, "tabPosition"), JObjectHelper.bool_(g, "snapTabHeightMargin"), JObjectHelper.bool_(g, "lockWindowPosition"),
                    new IntPtr(g["hwnd"]?.Value<long>() ?? 0L),
                    desktop == null ? null : FSharpOption<Guid>.Some(Guid.Parse(desktop.Value)), JObjectHelper.getStringOption(g, "snapTabMarginMode"));
            }));
        }
    }

    /// <summary>
    /// One saved group: tabs its tabs in order, then the group's own tab position, snap margin and
    /// position lock (None where it had none of its own), its window when saved and its desktop.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SavedGroup
    {
        /// <summary>
        /// Kept in tab order; toJson and ofJson both keep that order.
        /// </summary>
        public FSharpList<SavedTabState.SavedTab> tabs { get; }
        public FSharpOption<string> tabPosition { get; }
        public FSharpOption<bool> snapTabHeightMargin { get; }
        public FSharpOption<bool> lockWindowPosition { get; }
        public IntPtr hwnd { get; }
        public FSharpOption<Guid> desktop { get; }
        /// <summary>The group's tab room when snapping or moving (its snapTabMarginMode).</summary>
        public FSharpOption<string> snapTabMarginMode { get; }

        /// <summary>
        /// snapTabMarginMode defaults to null, which is None, so callers may leave it out.
        /// </summary>
        public SavedGroup(FSharpList<SavedTabState.SavedTab> tabs, FSharpOption<string> tabPosition, FSharpOption<bool> snapTabHeightMargin,
            FSharpOption<bool> lockWindowPosition, IntPtr hwnd, FSharpOption<Guid> desktop, FSharpOption<string> snapTabMarginMode = null)
        {
            this.tabs = tabs; this.tabPosition = tabPosition; this.snapTabHeightMargin = snapTabHeightMargin;
            this.lockWindowPosition = lockWindowPosition; this.hwnd = hwnd; this.desktop = desktop; this.snapTabMarginMode = snapTabMarginMode;
        }
    }
}
