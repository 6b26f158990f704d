/*
 * Builds each preset once, when Appearances is first used, from three strings of five hex colours
 * each. Every preset shares the same fixed size values and differs only in its fifteen colours.
 */
using System.Drawing;
using System.Linq;
using Qualerel;

public static partial class Program
{
    /// <summary>
    /// The tab appearance presets the program offers (IProgram's *TabAppearanceInfo): one size
    /// set, and per preset the text, fill and border colours for an inactive, selected, hovered,
    /// active and flashing tab, as RRGGBB.
    /// </summary>
    internal static class Appearances
    {
        /// <summary>
        /// Joins the three strings and splits on spaces into 15 colours, each prefixed with "#"
        /// before parsing. c[0]–c[4] are the text colours, c[5]–c[9] the fill colours and
        /// c[10]–c[14] the border colours, each group in the state order given above; for standard,
        /// c[5] is parsed from "#C8D2E1". Each string must hold exactly five tokens, or colours
        /// shift into the wrong slots or the index runs past the array.
        /// </summary>
        static TabAppearanceInfo make(string text, string fill, string border)
        {
            Color[] c = (text + " " + fill + " " + border).Split(' ').Select(h => ColorTranslator.FromHtml("#" + h)).ToArray();
            return new TabAppearanceInfo(25, 2, 90, false, 20, 250, 10, 8, 16, 9,
                c[0], c[1], c[2], c[3], c[4], c[5], c[6], c[7], c[8], c[9], c[10], c[11], c[12], c[13], c[14], "S-curve");
        }

        const string LightText = "000000 000000 000000 000000 000000", DarkText = "C8C8C8 FFFFFF E6E6E6 FFFFFF FFFFFF";

        /// <summary>
        /// A bad token or a wrong count throws while these static fields initialise. The error then
        /// surfaces as a TypeInitializationException on the first use of Appearances.
        /// </summary>
        internal static readonly TabAppearanceInfo standard = make(LightText, "C8D2E1 F0F0F0 DCE4F0 FFFFFF FFB347", "8C9BB4 8C9BB4 8C9BB4 8C9BB4 8C9BB4");
        internal static readonly TabAppearanceInfo lightMono = make(LightText, "D0D0D0 F0F0F0 E0E0E0 FFFFFF FFC864", "909090 909090 909090 909090 909090");
        internal static readonly TabAppearanceInfo darkMode = make(DarkText, "2D2D30 3E3E42 45454A 505055 B46414", "1E1E1E 1E1E1E 1E1E1E 1E1E1E 1E1E1E");
        internal static readonly TabAppearanceInfo darkModeBlue = make(DarkText, "1E2837 2A3A55 31456A 3C5A8C B46414", "141C28 141C28 141C28 141C28 141C28");
        internal static readonly TabAppearanceInfo darkMono = make(DarkText, "202020 303030 383838 484848 906020", "101010 101010 101010 101010 101010");
        internal static readonly TabAppearanceInfo darkMono2 = make(DarkText, "282828 3C3C3C 444444 5A5A5A 906020", "000000 000000 000000 000000 000000");
        internal static readonly TabAppearanceInfo darkMono3 = make(DarkText, "181818 2A2A2A 333333 3F3F3F 906020", "3F3F3F 3F3F3F 3F3F3F 3F3F3F 3F3F3F");
        internal static readonly TabAppearanceInfo nightHorizon = make("B4BAE0 E6E9FF D2D6F5 FFFFFF FFFFFF", "1A1C2C 2B2F4A 33385A 3F4670 C05A28", "0E1020 0E1020 0E1020 0E1020 0E1020");
        internal static readonly TabAppearanceInfo darkRedFrame = make(DarkText, "202020 303030 383838 484848 906020", "8B1A1A 8B1A1A 8B1A1A 8B1A1A 8B1A1A");
    }
}
