using System;
using System.Collections;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// How tabs look (an F# record): ten sizes (scaled together by Dpi.scaleAppearance; the font
    /// size in points), the pinned-width icon flag, fifteen colours (text, fill and border for an
    /// inactive, selected, hovered and active tab, the text and border of a tab with a colour of
    /// its own, the fill of a flashing tab) and the shape name.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TabAppearanceInfo : IEquatable<TabAppearanceInfo>, IStructuralEquatable
    {
        readonly object[] v;
        public TabAppearanceInfo(int tabHeight, int tabMargin, int tabPinnedTabWidth, bool tabPinnedTabWidthIcon, int tabOverlap, int tabMaxWidth,
            int tabIndent, int tabTextPadding, int tabIconSize, int tabFontSize,
            Color textNormal, Color textSelected, Color textHover, Color textTop, Color textCustom,
            Color fillNormal, Color fillSelected, Color fillHover, Color fillTop, Color fillFlash,
            Color borderNormal, Color borderSelected, Color borderHover, Color borderTop, Color borderCustom, string tabShape)
        {
            v = new object[] { tabHeight, tabMargin, tabPinnedTabWidth, tabPinnedTabWidthIcon, tabOverlap, tabMaxWidth, tabIndent, tabTextPadding, tabIconSize, tabFontSize,
                textNormal, textSelected, textHover, textTop, textCustom, fillNormal, fillSelected, fillHover, fillTop, fillFlash,
                borderNormal, borderSelected, borderHover, borderTop, borderCustom, tabShape };
        }
        int I(int i) => (int)v[i];
        Color C(int i) => (Color)v[i];
        public int tabHeight => I(0); public int tabMargin => I(1); public int tabPinnedTabWidth => I(2);
        public bool tabPinnedTabWidthIcon => (bool)v[3]; public int tabOverlap => I(4); public int tabMaxWidth => I(5);
        public int tabIndent => I(6); public int tabTextPadding => I(7); public int tabIconSize => I(8); public int tabFontSize => I(9);
        public string tabShape => (string)v[25]; public string shape => tabShape;
        public Color textNormal => C(10); public Color textSelected => C(11); public Color textHover => C(12); public Color textTop => C(13); public Color textCustom => C(14);
        public Color fillNormal => C(15); public Color fillSelected => C(16); public Color fillHover => C(17); public Color fillTop => C(18); public Color fillFlash => C(19);
        public Color borderNormal => C(20); public Color borderSelected => C(21); public Color borderHover => C(22); public Color borderTop => C(23); public Color borderCustom => C(24);

        public bool Equals(TabAppearanceInfo obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public bool Equals(TabAppearanceInfo obj, IEqualityComparer comp)
        {
            if (obj == null) return false;
            for (int i = 0; i < v.Length; i++) if (!Equals(v[i], obj.v[i])) return false;
            return true;
        }
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TabAppearanceInfo, comp);
        public override bool Equals(object obj) => Equals(obj as TabAppearanceInfo);
        public int GetHashCode(IEqualityComparer comp)
        {
            int h = 0;
            for (int i = v.Length - 1; i >= 0; i--) h = -1640531527 + ((v[i]?.GetHashCode() ?? 0) + ((h << 6) + (h >> 2)));
            return h;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// What one tab shows besides the appearance: its title and icon, the colours the user gave
    /// it (fill, underline, border), and whether it is dimmed or flashing.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TabDisplayInfo : IEquatable<TabDisplayInfo>, IStructuralEquatable
    {
        public string text { get; }
        public Icon icon { get; }
        public FSharpOption<Color> fill { get; }
        public FSharpOption<Color> underline { get; }
        public FSharpOption<Color> border { get; }
        public bool dimmed { get; }
        public bool flashing { get; }
        public TabDisplayInfo(string text, Icon icon, FSharpOption<Color> fill, FSharpOption<Color> underline, FSharpOption<Color> border, bool dimmed, bool flashing)
        { this.text = text; this.icon = icon; this.fill = fill; this.underline = underline; this.border = border; this.dimmed = dimmed; this.flashing = flashing; }
        public bool Equals(TabDisplayInfo obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public bool Equals(TabDisplayInfo obj, IEqualityComparer comp) =>
            obj != null && string.Equals(text, obj.text) && ReferenceEquals(icon, obj.icon) && Equals(fill, obj.fill) && Equals(underline, obj.underline)
            && Equals(border, obj.border) && dimmed == obj.dimmed && flashing == obj.flashing;
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as TabDisplayInfo, comp);
        public override bool Equals(object obj) => Equals(obj as TabDisplayInfo);
        public int GetHashCode(IEqualityComparer comp) =>
            ((text?.GetHashCode() ?? 0) * 31 + (icon?.GetHashCode() ?? 0)) * 31 + (fill?.GetHashCode() ?? 0) + (underline?.GetHashCode() ?? 0) * 7
            + (border?.GetHashCode() ?? 0) * 13 + (dimmed ? 2 : 0) + (flashing ? 1 : 0);
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>Which part of a tab a user colour paints (an F# union).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class TabColorType : IEquatable<TabColorType>
    {
        public int Tag { get; }
        TabColorType(int tag) { Tag = tag; }
        public static TabColorType Fill { get; } = new TabColorType(0);
        public static TabColorType Underline { get; } = new TabColorType(1);
        public static TabColorType Border { get; } = new TabColorType(2);
        public bool Equals(TabColorType obj) => obj != null && obj.Tag == Tag;
        public override bool Equals(object obj) => Equals(obj as TabColorType);
        public override int GetHashCode() => Tag;
    }

    /// <summary>One colour of the tab colour menus: the colour, its localization key and its kind.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TabColorDef
    {
        public Color color { get; }
        public string key { get; }
        public TabColorType colorType { get; }
        public TabColorDef(Color color, string key, TabColorType colorType) { this.color = color; this.key = key; this.colorType = colorType; }
    }

    /// <summary>The tab colour menus' colours; their values are kept in TabStripHelpers.</summary>
    public static class TabColorDefs
    {
        /// <summary>An HTML colour ("#rrggbb"); the empty string gives Color.Empty.</summary>
        public static Color c(string html) => ColorTranslator.FromHtml(html);
        public static FSharpList<TabColorDef> fillDefs => TabStripHelpers.FillTabColors;
        public static FSharpList<TabColorDef> underlineDefs => TabStripHelpers.UnderlineTabColors;
        public static FSharpList<TabColorDef> borderDefs => TabStripHelpers.BorderTabColors;
    }

    public static class TabNameHelper
    {
        /// <summary>A tab name for a menu title: at most 30 characters, longer ones cut and ended with "...".</summary>
        public static string truncate(string name) => name == null ? "" : name.Length > 30 ? name.Substring(0, 30) + "..." : name;
    }
}
