using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    /// <summary>
    /// A colour theme (an F# record): its name and the fifteen tab colours as 0xRRGGBB, text, fill
    /// and border for an inactive, selected, hovered, active and flashing tab, in the order of
    /// TabAppearanceInfo's colours.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ColorThemeData
    {
        public string themeName { get; }
        readonly int[] colors;
        public ColorThemeData(string name, int inactiveText, int selectedText, int mouseOverText, int activeText, int flashText,
            int inactiveTab, int selectedTab, int mouseOverTab, int activeTab, int flashTab,
            int inactiveBorder, int selectedBorder, int mouseOverBorder, int activeBorder, int flashBorder)
        {
            themeName = name;
            colors = new[] { inactiveText, selectedText, mouseOverText, activeText, flashText, inactiveTab, selectedTab, mouseOverTab, activeTab, flashTab,
                inactiveBorder, selectedBorder, mouseOverBorder, activeBorder, flashBorder };
        }
        /// <summary>The fifteen colours in order.</summary>
        public int[] values => (int[])colors.Clone();
        public int inactiveTextColor => colors[0]; public int selectedTextColor => colors[1]; public int mouseOverTextColor => colors[2]; public int activeTextColor => colors[3]; public int flashTextColor => colors[4];
        public int inactiveTabColor => colors[5]; public int selectedTabColor => colors[6]; public int mouseOverTabColor => colors[7]; public int activeTabColor => colors[8]; public int flashTabColor => colors[9];
        public int inactiveBorderColor => colors[10]; public int selectedBorderColor => colors[11]; public int mouseOverBorderColor => colors[12]; public int activeBorderColor => colors[13]; public int flashBorderColor => colors[14];
    }

    /// <summary>An entry of the theme list (an F# union): a preset, a saved custom theme, or the unsaved custom colours.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ThemeItem
    {
        public static class Tags { public const int Preset = 0, CustomTheme = 1, _UnsavedCustom = 2; }
        public abstract int Tag { get; }
        public bool IsCustomTheme => Tag == Tags.CustomTheme;
        public bool IsUnsavedCustom => Tag == Tags._UnsavedCustom;
        public static ThemeItem NewPreset(string item) => new Preset(item);
        public static ThemeItem NewCustomTheme(string item) => new CustomTheme(item);
        public static ThemeItem UnsavedCustom { get; } = new _UnsavedCustom();

        [Serializable] public sealed class Preset : ThemeItem { public string item { get; } public Preset(string item) { this.item = item; } public override int Tag => Tags.Preset; }
        [Serializable] public sealed class CustomTheme : ThemeItem { public string item { get; } public CustomTheme(string item) { this.item = item; } public override int Tag => Tags.CustomTheme; }
        [Serializable] public sealed class _UnsavedCustom : ThemeItem { public override int Tag => Tags._UnsavedCustom; }
    }

    /// <summary>
    /// Where the tab colours live in the settings: the fifteen colours of the theme in use in
    /// tabAppearance (the keys of a theme: inactiveTextColor ... flashBorderColor). The tab strips
    /// take their colours from there.
    /// </summary>
    public static class ColorThemes
    {
        
        public static readonly string[] colorKeys = {
            "inactiveTextColor", "selectedTextColor", "mouseOverTextColor", "activeTextColor", "flashTextColor",
            "inactiveTabColor", "selectedTabColor", "mouseOverTabColor", "activeTabColor", "flashTabColor",
            "inactiveBorderColor", "selectedBorderColor", "mouseOverBorderColor", "activeBorderColor", "flashBorderColor" };

        public static int toInt(Color c) => c.ToArgb() & 0xFFFFFF;
        public static Color toColor(int rgb) => Color.FromArgb(255, Color.FromArgb(rgb));

        static Color[] colorsOf(TabAppearanceInfo a) => new[] { a.textNormal, a.textSelected, a.textHover, a.textTop, a.textCustom, a.fillNormal, a.fillSelected, a.fillHover, a.fillTop, a.fillFlash, a.borderNormal, a.borderSelected, a.borderHover, a.borderTop, a.borderCustom };

        public static ColorThemeData make(string name, int[] c) =>
            new ColorThemeData(name, c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14]);

        /// <summary>The colours of an appearance as a theme of that name.</summary>
        public static ColorThemeData themeOf(string name, TabAppearanceInfo a) => make(name, colorsOf(a).Select(toInt).ToArray());

        /// <summary>The appearance with the theme's colours.</summary>
        public static TabAppearanceInfo withTheme(TabAppearanceInfo a, ColorThemeData t)
        {
            Color[] c = t.values.Select(toColor).ToArray();
            return new TabAppearanceInfo(a.tabHeight, a.tabMargin, a.tabPinnedTabWidth, a.tabPinnedTabWidthIcon, a.tabOverlap, a.tabMaxWidth, a.tabIndent,
                a.tabTextPadding, a.tabIconSize, a.tabFontSize, c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14], a.tabShape);
        }

        /// <summary>The appearance with the colours the settings hold in place of its own (each colour the settings lack stays).</summary>
        public static TabAppearanceInfo withStoredColors(JObject root, TabAppearanceInfo a)
        {
            JObject stored = root["tabAppearance"] as JObject;
            if (stored == null) return a;
            int[] c = colorsOf(a).Select(toInt).ToArray();
            for (int i = 0; i < 15; i++) c[i] = OptionModule.DefaultValue(c[i], JObjectHelper.getIntOption(stored, colorKeys[i]));
            return withTheme(a, make("", c));
        }

        /// <summary>Stores the theme's colours as the ones in use.</summary>
        public static void store(JObject root, ColorThemeData t)
        {
            JObject stored = TabEdgeSettings.child(root, true, "tabAppearance");
            int[] c = t.values;
            for (int i = 0; i < 15; i++) stored[colorKeys[i]] = c[i];
        }
    }
}

