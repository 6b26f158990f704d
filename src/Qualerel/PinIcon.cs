/*
 * Builds the icon font at a 16-pixel base size in regular style, scaled by the given factor and
 * returned as an option.
 */
using System.Drawing;
using Microsoft.FSharp.Core;
using static Qualerel.Native;
using static Qualerel.Win32;

namespace Qualerel {
internal static class PinIcon {
  internal const float basePixelSize = 16f;
  internal static FSharpOption<Font> font(double scale) {
    return Dpi.scaledFontFamily("Segoe MDL2 Assets", basePixelSize, FontStyle.Regular, scale);
  }
}}
