/*
 * Describes context menus as data: a record for a plain entry, a record for a submenu, and a
 * closed union over them that menu code tells apart by Tag. Submenus nest through their items
 * list, so a menu is a tree whose leaves are plain entries, separators and preview entries.
 */
using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>A menu entry that runs click; flags: 1 greyed, 8 checked.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CmiRegular
    {
        public string text { get; }
        /// <summary>
        /// None, which is null at run time, means the entry has no image.
        /// </summary>
        public FSharpOption<Img> image { get; }
        public FSharpFunc<Unit, Unit> click { get; }
        public List2<int> flags { get; }
        public CmiRegular(string text, FSharpOption<Img> image, FSharpFunc<Unit, Unit> click, List2<int> flags)
        { this.text = text; this.image = image; this.click = click; this.flags = flags; }
    }

    /// <summary>A submenu holding items; flags as CmiRegular's.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CmiPopUp
    {
        public string text { get; }
        public FSharpOption<Img> image { get; }
        public List2<ContextMenuItem> items { get; }
        public List2<int> flags { get; }
        public CmiPopUp(string text, FSharpOption<Img> image, List2<ContextMenuItem> items, List2<int> flags)
        { this.text = text; this.image = image; this.items = items; this.flags = flags; }
    }

    /// <summary>
    /// One entry of a context menu (an F# union): a plain item, a submenu, a separator, or a plain
    /// item that shows a preview frame (from the first thunk, else the second) while it is hovered.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ContextMenuItem
    {
        /// <summary>
        /// Each case class returns one of these constants as its Tag, so a switch on Tag picks the
        /// case without type tests. These numbers must stay in step with the Tag overrides below.
        /// </summary>
        public static class Tags { public const int CmiRegular = 0, CmiPopUp = 1, CmiSeparator = 2, CmiPreviewFrom = 3; }
        public abstract int Tag { get; }
        /// <summary>
        /// Inside ContextMenuItem the name CmiRegular means the nested case, so the record type has
        /// to be spelled Qualerel.CmiRegular; the same holds for CmiPopUp.
        /// </summary>
        public static ContextMenuItem NewCmiRegular(Qualerel.CmiRegular item) => new CmiRegular(item);
        public static ContextMenuItem NewCmiPopUp(Qualerel.CmiPopUp item) => new CmiPopUp(item);
        /// <summary>
        /// One shared instance serves every separator, since that case carries no data. Its class
        /// is internal, so code outside the assembly can only get a separator from this property.
        /// </summary>
        public static ContextMenuItem CmiSeparator { get; } = new _CmiSeparator();
        public static ContextMenuItem NewCmiPreviewFrom(Qualerel.CmiRegular item1, FSharpFunc<Unit, FSharpOption<Rect>> item2, FSharpFunc<Unit, FSharpOption<Rect>> item3) => new CmiPreviewFrom(item1, item2, item3);

        public sealed class CmiRegular : ContextMenuItem
        {
            public Qualerel.CmiRegular item { get; }
            /// <summary>
            /// Case constructors are internal, so code outside the assembly can make cases only
            /// through the New factory methods.
            /// </summary>
            internal CmiRegular(Qualerel.CmiRegular item) { this.item = item; }
            public override int Tag => Tags.CmiRegular;
        }
        public sealed class CmiPopUp : ContextMenuItem
        {
            public Qualerel.CmiPopUp item { get; }
            internal CmiPopUp(Qualerel.CmiPopUp item) { this.item = item; }
            public override int Tag => Tags.CmiPopUp;
        }
        internal sealed class _CmiSeparator : ContextMenuItem { public override int Tag => Tags.CmiSeparator; }
        public sealed class CmiPreviewFrom : ContextMenuItem
        {
            /// <summary>
            /// The entry is shown and run like a plain item. item2 and item3 are thunks, so a frame
            /// is computed only when one is called, not when the menu is built.
            /// </summary>
            public Qualerel.CmiRegular item1 { get; }
            public FSharpFunc<Unit, FSharpOption<Rect>> item2 { get; }
            public FSharpFunc<Unit, FSharpOption<Rect>> item3 { get; }
            internal CmiPreviewFrom(Qualerel.CmiRegular item1, FSharpFunc<Unit, FSharpOption<Rect>> item2, FSharpFunc<Unit, FSharpOption<Rect>> item3)
            { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
            public override int Tag => Tags.CmiPreviewFrom;
        }
    }
}
