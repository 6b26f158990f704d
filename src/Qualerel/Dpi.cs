using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Qualerel;
using Microsoft.FSharp.Core;
using System.Threading;
using FSF = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpOption<System.Drawing.Font>>;

namespace Qualerel {
  /// <summary>
  /// DPI scale factors and scaled GDI+ fonts.
  /// </summary>
  public static partial class Dpi {
    public const double BaseDpi = 96.0;
    internal const int fontCacheLimit = 32;
    public static double scaleForMonitorHandle(IntPtr hMonitor) {
      return DpiNative.GetDpiForMonitorHandle(hMonitor) / BaseDpi;
    }
    public static double scaleForRect(Rect r) {
      int left = r.pos.x;
      int top = r.pos.y;
      int width = r.size.width;
      int width2;
      // Width and height below 1 are raised to 1 so the rect passed on is never empty.
      if (1 >= width) width2 = 1;
      else width2 = width;

      int height = r.size.height;
      int height2;
      if (1 >= height) height2 = 1;
      else height2 = height;

      return DpiNative.GetDpiForRect(left, top, width2, height2) / BaseDpi;
    }
    public static double scaleForPoint(WindowPoint pt) {
      return DpiNative.GetDpiForPoint(pt.x, pt.y) / BaseDpi;
    }
    public static double scaleForHwnd(IntPtr hwnd) {
      // Flag 0 asks for no monitor when the window touches none. Without monitor info the scale
      // falls back to 1.0.
      FSharpOption<MonitorInfo> f = MonitorInfo.fromHMonitor(NativeWindowApi.MonitorFromWindow(hwnd, 0));
      if (f == null) return 1.0;
      FSharpOption<MonitorInfo> monOption = f;
      MonitorInfo value = monOption.Value;
      IntPtr zero = value.hMonitor;
      return DpiNative.GetDpiForMonitorHandle(zero) / BaseDpi;
    }
    /// <summary>
    /// Scale for the monitor under a window's top edge.
    ///
    /// Probes a one-pixel-high rect along the top of the window rather than
    /// the whole window rect.
    /// </summary>
    public static double scaleForStripAnchor(Rect windowRect) {
      WindowPoint pt = new WindowPoint(windowRect.pos.x, windowRect.pos.y);
      int width = windowRect.size.width;
      int width2;
      if (1 >= width) width2 = 1;
      else width2 = width;

      // The probe is one pixel high, at least 1 wide, and starts at the window's top-left corner.
      return scaleForRect(new Rect(pt, new Size(width2, 1)));
    }
    public static int px(double scale, int value) {
      // A scale of exactly 1.0 returns the value untouched. Otherwise halves round away from zero:
      // scale 1.25 turns 10 into 12.5, then 13, and -10 into -13.
      if (scale == 1.0) return value;
      else return (int)Math.Round(value * scale, MidpointRounding.AwayFromZero);
    }
    public static float pxFloat(double scale, float value) {
      if (scale == 1.0) return value;
      else return (float)(value * scale);
    }
    /// <summary>
    /// Font cache
    /// 
    /// Scaled fonts are cached per thread by family/pixel size/style and reused on
    /// later paints instead of being disposed at the call site. When the cache is
    /// full its fonts are moved to the retired list, whose fonts from the fill before
    /// are disposed, and the cache starts over.
    /// </summary>
    internal static readonly ThreadLocal<Dictionary<Tuple<string, float, FontStyle>, Font>> fontCache =
      new ThreadLocal<Dictionary<Tuple<string, float, FontStyle>, Font>>(() => new Dictionary<Tuple<string, float, FontStyle>, Font>());

    internal static readonly ThreadLocal<List<Font>> retiredFonts = new ThreadLocal<List<Font>>(() => new List<Font>());

    internal static Font makeFont(string family, float pixelSize, FontStyle style) {
      Dictionary<Tuple<string, float, FontStyle>, Font> c = fontCache.Value;
      Tuple<string, float, FontStyle> tpl = new Tuple<string, float, FontStyle>(family, pixelSize, style);
      Font font;
      if (c.TryGetValue(tpl, out var font2)) return font2;

      // Once the cache holds fontCacheLimit (32) fonts, all of them move to the retired list
      // instead of being disposed, so fonts already handed to callers stay valid; the cache then
      // refills from empty. Callers use a font within one paint, so the fonts retired at the
      // fill before are disposed now.
      if (1 <= c.Count && c.Count >= fontCacheLimit) {
        foreach (Font old in retiredFonts.Value) old.Dispose();
        retiredFonts.Value.Clear();
        foreach (KeyValuePair<Tuple<string, float, FontStyle>, Font> kvp in c) {
          retiredFonts.Value.Add(kvp.Value);
        }
        c.Clear();
      }

      font = new Font(family, pixelSize, style, GraphicsUnit.Pixel);
      c[tpl] = font;
      return font;
    }

    internal static float pixelSizeOf(Font font) {
      return (float)(font.SizeInPoints * 96f / 72f);
    }

    /// <summary>
    /// Scaled copy of a font, resolved per paint from the current DPI scale.
    /// 
    /// The size in points is converted to pixels at the base scale
    /// (1 pt = 96/72 px) and then scaled; the copy is created in pixel units
    /// with the same family name and style. If creation fails the font
    /// itself is returned.
    /// </summary>
    public static Font scaledFont(Font font, double scale) {
      Font result;
      try {
        // Points become pixels at 96 DPI before scaling: 12 pt is 16 px, and at scale 1.5 the
        // cached font is 24 px.
        result = makeFont(font.FontFamily.Name, Dpi.pxFloat(scale, (float)(font.SizeInPoints * 96f / 72f)), font.Style);
      }
      catch (Exception aFail) {
        result = font;
      }
      return result;
    }

    public static FSharpOption<Font> scaledFontFamily(string family, float basePixelSize, FontStyle style, double scale) {
      FSharpOption<Font> none;
      try {
        Font font = makeFont(family, Dpi.pxFloat(scale, basePixelSize), style);
        // The comparison is ordinal and case-sensitive. A font whose family name differs from the
        // request, as when a substitute family was used, yields none.
        none = string.Equals(font.FontFamily.Name, family)
          ? FSharpOption<Font>.Some(font) : null;
      }
      catch (Exception aFail) {
        none = null;
      }
      return none;
    }

    public static TabAppearanceInfo scaleAppearance(double scale, TabAppearanceInfo a) {
      if (scale == 1.0) return a;
      else return new TabAppearanceInfo(px(scale, a.tabHeight),
          px(scale, a.tabMargin),
          px(scale, a.tabPinnedTabWidth),
          a.tabPinnedTabWidthIcon,
          px(scale, a.tabOverlap),
          px(scale, a.tabMaxWidth),
          px(scale, a.tabIndent),
          px(scale, a.tabTextPadding),
          px(scale, a.tabIconSize),
          px(scale, a.tabFontSize),
          a.textNormal,
          a.textSelected,
          a.textHover,
          a.textTop,
          a.textCustom,
          a.fillNormal,
          a.fillSelected,
          a.fillHover,
          a.fillTop,
          a.fillFlash,
          a.borderNormal,
          a.borderSelected,
          a.borderHover,
          a.borderTop,
          a.borderCustom,
          a.tabShape);
    }
    public static void enablePerMonitorV2() {
      try {
        // Failure is ignored, and the process keeps its existing awareness.
        bool b = DpiNative.EnablePerMonitorV2();
      }
      catch (Exception aFail) {
      }
    }

    public static A withUnawareContext<A>(FSharpFunc<Unit, A> f) {
      IntPtr a = DpiNative.SetThreadUnaware();
      // The screen list is rebuilt under the unaware context so f sees screen bounds for that
      // context. Restoring in finally keeps the thread's context intact when f throws.
      ScreenCache.refresh();
      A result;
      try {
        result = f.Invoke(null);
      }
      finally {
        DpiNative.RestoreThreadContext(a);
        // The screen list is rebuilt again so later callers see bounds for the restored context.
        ScreenCache.refresh();
      }
      return result;
    }

    /// <summary>
    /// Legacy dialog font.
    /// 
    /// Resolved once under a DPI-unaware thread context; none if resolution fails.
    /// </summary>
    internal static readonly Lazy<FSharpOption<Font>> legacyDialogFontCell =
      new Lazy<FSharpOption<Font>>(() => {
        FSharpOption<Font> result;
        try {
          // Lazy stores none too, so a failed resolution is never retried.
          result = withUnawareContext(UnawareLegacyFontFunc.Instance);
        }
        catch (Exception aFail) {
          result = null;
        }
        return result;
      });
    public static FSharpOption<Font> legacyDialogFont() {
      return legacyDialogFontCell.Value;
    }

    public static float pixelEmSize(Font font) {
      GraphicsUnit u = font.Unit;
      switch (u) {
        case GraphicsUnit.Point:
          // Conversions assume 96 px per inch. Document is 1/300 inch, so 300 units give 96 px,
          // and 25.4 mm give 96 px.
          return (float)(font.Size * 96f / 72f);
        case GraphicsUnit.Inch:
          return font.Size * 96f;
        case GraphicsUnit.Document:
          return font.Size * 96f / 300f;
        case GraphicsUnit.Millimeter:
          return font.Size * 96f / 25.4f;
        default:
          return font.Size;
      }
    }

    internal sealed partial class UnawareLegacyFontFunc : FSharpFunc<Unit, FSharpOption<Font>> {
      internal UnawareLegacyFontFunc() {
      }

      internal static readonly UnawareLegacyFontFunc Instance = new UnawareLegacyFontFunc();
    }
  } // module Dpi

  /// <summary>
  /// WinForms screen cache.
  /// 
  /// refresh clears the cached screen list held in a static WinForms field so
  /// that it is rebuilt under the calling thread's current DPI awareness context.
  /// </summary>
  public static class ScreenCache {
    internal static readonly FieldInfo screensField = typeof(Screen).GetField("screens",
      System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
    public static void refresh() {
      try {
        if (screensField != null) {
          // Nulling the field makes WinForms rebuild its screen list on next use. If the field is
          // absent, nothing is reset.
          screensField.SetValue(null, null);
        }
      }
      catch (Exception aFail) {
      }
    }
  } // module ScreenCache
} // ns Qualerel
