/*
 * Draws a tab's window icon, its round close and pin buttons, and the tab body itself into
 * bitmaps. ISprite.render yields an Img and Sprite.render wraps that Img's bitmap. ButtonSprite
 * paints the face that both buttons share (the hover or held shade, an inset box and a pen), and
 * each subclass draws only its glyph into that box. AcrossTabSprite.paint fills and outlines the
 * tab's shape, then adds the underline and the title. ControlEventBindings2 holds function objects
 * over placed entries of (tab, row start, x position, sprite), plus the hashing and equality
 * helpers of AcrossLayout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>A small picture drawn onto a tab: its icon or one of its buttons.</summary>
    public interface ISprite
    {
        /// <summary>
        /// Each read builds its picture afresh for button sprites; an icon sprite may return a
        /// cached one.
        /// </summary>
        Img render { get; }
    }

    /// <summary>A sprite's rendered bitmap (image).</summary>
    public struct SpriteBitmap
    {
        public readonly Bitmap image;
        public SpriteBitmap(Bitmap bitmap) { image = bitmap; }
    }

    /// <summary>
    /// Each call reads sprite.render again, so button faces are redrawn on every call.
    /// </summary>
    public static class Sprite
    {
        /// <summary>Renders the sprite.</summary>
        public static SpriteBitmap render(ISprite sprite) => new SpriteBitmap(sprite.render.bitmap);
    }

    /// <summary>The tab's window icon at size, from the per-thread icon cache.</summary>
    public sealed class IconSprite : ISprite
    {
        /// <summary>
        /// The icon may be null, which yields an empty image of the requested size.
        /// </summary>
        readonly Icon icon; readonly PixelSize size; readonly double scale;
        public IconSprite(Icon icon, PixelSize size, double scale) { this.icon = icon; this.size = size; this.scale = scale; }
        /// <summary>
        /// Sizes below 1 are raised to 1 so that no bitmap has a zero side. The function passed to
        /// the cache renders the icon by its width through ScaledIcon.at and then resizes the
        /// result to the exact size, so non-square sizes stretch.
        /// </summary>
        public Img render =>
            icon == null ? new Img(new Sz(Math.Max(size.width, 1), Math.Max(size.height, 1)))
            : IconBitmapCache.GetOrRender(icon, new Size(size.width, size.height), scale,
                FuncConvert.FromFunc<Unit, Img>(_ => new Img(ScaledIcon.at(icon, size.width).ToBitmap()).resize(new Sz(Math.Max(size.width, 1), Math.Max(size.height, 1)))));
    }

    /// <summary>A round button face: shaded when hovered, darker while held.</summary>
    public abstract class ButtonSprite : ISprite
    {
        /// <summary>
        /// captured takes precedence over hover when choosing the shade.
        /// </summary>
        protected readonly bool hover, captured; protected readonly PixelSize size; protected readonly double scale;
        protected ButtonSprite(bool hover, bool captured, PixelSize size, double scale) { this.hover = hover; this.captured = captured; this.size = size; this.scale = scale; }
        protected abstract void glyph(Graphics g, RectangleF r, Pen pen);
        public Img render
        {
            get
            {
                // At least 1 x 1, as with the other sprites.
                var img = new Img(new Sz(Math.Max(size.width, 1), Math.Max(size.height, 1)));
                var g = img.graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The rectangle is one pixel smaller than the bitmap, so an ellipse drawn with it
                // stays inside pixels 0 to size - 1.
                var r = new RectangleF(0, 0, size.width - 1, size.height - 1);
                // The shade's alpha is 96 while held and 48 on hover; when neither holds, no shade
                // is drawn.
                if (hover || captured)
                    using (var b = new SolidBrush(Color.FromArgb(captured ? 96 : 48, Color.Black))) g.FillEllipse(b, r);
                // Both axes are inset by 30% of the width, with a floor of 1. For a 16-pixel
                // button, r.Width is 15 and the inset is 4.5, which leaves a 6 x 6 glyph box.
                float inset = Math.Max(r.Width * 0.3f, 1f);
                // The pen is 1.5 pixels scaled, with a floor of 1; at scale 2 it is 3 pixels wide.
                using (var pen = new Pen(Color.FromArgb(200, 40, 40, 40), Math.Max(1f, (float)(1.5 * scale))))
                    glyph(g, RectangleF.Inflate(r, -inset, -inset), pen);
                return img;
            }
        }
    }

    /// <summary>The close button: a cross.</summary>
    public sealed class CloseButtonSprite : ButtonSprite
    {
        public CloseButtonSprite(bool hover, bool captured, PixelSize size, double scale) : base(hover, captured, size, scale) { }
        protected override void glyph(Graphics g, RectangleF r, Pen pen)
        {
            // These two diagonals of the inset box form the cross.
            g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
            g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
        }
    }

    /// <summary>The pin button: the pin glyph of the icon font, or a drawn pin head where that font is missing.</summary>
    public sealed class PinButtonSprite : ButtonSprite
    {
        public PinButtonSprite(bool hover, bool captured, PixelSize size, double scale) : base(hover, captured, size, scale) { }
        protected override void glyph(Graphics g, RectangleF r, Pen pen)
        {
            // The factor sizes the glyph to 70% of the button's height relative to
            // PinIcon.basePixelSize. A null result means the icon font is absent.
            var font = PinIcon.font(size.height * 0.7 / PinIcon.basePixelSize);
            if (font != null)
                using (var b = new SolidBrush(pen.Color))
                {
                    // The glyph is centred in the whole sprite, not in the inset box r.
                    var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    // The font is Dpi's cached one, reused by later paints, so it is not disposed here.
                    g.DrawString("\uE718", font.Value, b, new RectangleF(0, 0, size.width, size.height), sf);
                    return;
                }
            // The fallback draws a head in the top half of the box, half its width and centred,
            // with a stem running from the centre down to the bottom.
            g.DrawEllipse(pen, r.Left + r.Width / 4, r.Top, r.Width / 2, r.Height / 2);
            g.DrawLine(pen, r.Left + r.Width / 2, r.Top + r.Height / 2, r.Left + r.Width / 2, r.Bottom);
        }
    }

    /// <summary>
    /// Holds point tests and a sprite equality helper.
    /// </summary>
    public static class HitTest
    {
        /// <summary>Whether p lies in the rectangle at location of that size (right and bottom edges outside).</summary>
        public static bool isInside(PixelPoint p, PixelPoint location, PixelSize size) =>
            p.x >= location.x && p.y >= location.y && p.x < location.x + size.width && p.y < location.y + size.height;

        /// <summary>The sprites' fields after displayInfo, compared as AcrossTabSprite.Equals needs.</summary>
        public static bool equalsAfterDisplayInfo<T>(AcrossTabSprite<T> a, AcrossTabSprite<T> b, Unit unitVar) =>
            a.size.width == b.size.width && a.size.height == b.size.height && a.isPinned == b.isPinned && a.standsOnRight == b.standsOnRight
            && a.band == b.band && a.iconSide == b.iconSide
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(a.hover, b.hover)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(a.captured, b.captured) && a.scale == b.scale;
    }

    public sealed partial class AcrossTabSprite<T>
    {
        /// <summary>The tab without its icon and button: its shape filled and outlined, and its title.</summary>
        public Img image => paint(borderPath);

        /// <summary>The tab with the outline path: background, border, underline and title.</summary>
        internal Img paint(GraphicsPath path)
        {
            var img = new Img(new Sz(Math.Max(size.width, 1), Math.Max(size.height, 1)));
            var g = img.graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // A flashing tab uses the appearance's flash fill in place of its normal background.
            Color fill = displayInfo.flashing ? appearance.fillFlash : tabBgColor;
            // paint disposes the path it is given, so a caller must not use that path afterwards.
            using (path)
            {
                using (var b = new SolidBrush(fill)) g.FillPath(b, path);
                // The tab's own border colour, when it has one, overrides the appearance's border
                // colour.
                using (var p = new Pen(displayInfo.border != null ? displayInfo.border.Value : borderColor)) g.DrawPath(p, path);
            }
            // The bar sits at the bottom of the body and is ScaleToPixels(3) high. If that gives
            // 3, with bodyOffset 2 and bodyHeight 24, it covers y 23 to 25.
            if (displayInfo.underline != null)
                using (var b = new SolidBrush(displayInfo.underline.Value))
                    g.FillRectangle(b, 0, bodyOffset + bodyHeight - ScaleToPixels(3), size.width, ScaleToPixels(3));
            var ts = textSize;
            // No title is drawn when there is no room for text or when the title is empty.
            if (ts.width > 0 && !string.IsNullOrEmpty(displayInfo.text))
            {
                // Alpha 128 draws a dimmed title at about half opacity.
                Color tc = displayInfo.dimmed ? Color.FromArgb(128, textColor) : textColor;
                // The font size is tabFontSize in points, with a floor of 1. The font is created
                // and disposed on every paint.
                using (var font = new Font(SystemFonts.DefaultFont.FontFamily, Math.Max(appearance.tabFontSize, 1), GraphicsUnit.Point))
                using (var b = new SolidBrush(tc))
                using (var sf = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    g.DrawString(displayInfo.text, font, b, new RectangleF(textLocation.x, textLocation.y, ts.width, ts.height), sf);
            }
            return img;
        }
    }

    /// <summary>The closures and equality helpers of AcrossLayout.</summary>
    public static class ControlEventBindings2
    {
        /// <summary>
        /// Maps an entry for tab to Some(row start, x, sprite) and any other entry to None.
        /// </summary>
        [Serializable]
        internal sealed class RowOfTab : FSharpFunc<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, FSharpOption<Tuple<int, int, AcrossTabSprite<Tab>>>>
        {
            public Tab tab;
            internal RowOfTab(Tab tab) { this.tab = tab; }
            public override FSharpOption<Tuple<int, int, AcrossTabSprite<Tab>>> Invoke(Tuple<Tab, int, int, AcrossTabSprite<Tab>> p) =>
                p.Item1.Equals(tab) ? FSharpOption<Tuple<int, int, AcrossTabSprite<Tab>>>.Some(Tuple.Create(p.Item2, p.Item3, p.Item4)) : null;
        }

        /// <summary>(tab, row start) of a placed entry.</summary>
        [Serializable]
        internal sealed class TabRowStart : FSharpFunc<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, Tuple<Tab, int>>
        {
            /// <summary>
            /// Keeps the tab and its row start and drops the x position and the sprite.
            /// </summary>
            public override Tuple<Tab, int> Invoke(Tuple<Tab, int, int, AcrossTabSprite<Tab>> p) => Tuple.Create(p.Item1, p.Item2);
            /// <summary>
            /// One shared instance is enough because the function holds no state.
            /// </summary>
            internal static readonly TabRowStart Instance = new TabRowStart();
        }

        /// <summary>
        /// Finds the first placed entry whose tab equals the given one, or None.
        /// </summary>
        [Serializable]
        internal sealed class PlacedOfTab : FSharpFunc<Tab, FSharpOption<Tuple<Tab, int, int, AcrossTabSprite<Tab>>>>
        {
            public AcrossLayout layout;
            internal PlacedOfTab(AcrossLayout layout) { this.layout = layout; }
            public override FSharpOption<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> Invoke(Tab tab) =>
                ListModule.TryFind(FuncConvert.FromFunc<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, bool>(p => p.Item1.Equals(tab)), layout.placed);
        }

        /// <summary>The rounded vertical line leaves gaps between rows: a point there hits the row whose span holds it.</summary>
        [Serializable]
        internal sealed class RoundedLineHit : FSharpFunc<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, bool>
        {
            public AcrossLayout layout; public PixelPoint pt; public FSharpList<Tuple<Tab, int>> rows;
            internal RoundedLineHit(AcrossLayout layout, PixelPoint pt, FSharpList<Tuple<Tab, int>> rows) { this.layout = layout; this.pt = pt; this.rows = rows; }
            /// <summary>
            /// The span is [row start, row start + row length). With row start 32 and length 28, y
            /// from 32 to 59 hits.
            /// </summary>
            public override bool Invoke(Tuple<Tab, int, int, AcrossTabSprite<Tab>> p) => pt.y >= p.Item2 && pt.y < p.Item2 + layout.rows.lengthValue;
        }

        /// <summary>The part of the hit tab under the point, in the tab's own coordinates.</summary>
        [Serializable]
        internal sealed class PartOfHit : FSharpFunc<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, Tuple<Tab, TabPart>>
        {
            public AcrossLayout layout; public PixelPoint pt;
            internal PartOfHit(AcrossLayout layout, PixelPoint pt) { this.layout = layout; this.pt = pt; }
            /// <summary>
            /// Item2 is the row's y and Item3 the tab's x. A point (105,40) on an entry at y 32 and
            /// x 90 becomes (15,8) in tab coordinates.
            /// </summary>
            public override Tuple<Tab, TabPart> Invoke(Tuple<Tab, int, int, AcrossTabSprite<Tab>> p) =>
                Tuple.Create(p.Item1, p.Item4.partAt(new PixelPoint(pt.x - p.Item3, pt.y - p.Item2)));
        }

        /// <summary>
        /// The order of these twelve values fixes the hash. Placed entries and rows are hashed with
        /// comp.
        /// </summary>
        internal static int HashAcrossLayout(IEqualityComparer comp, AcrossLayout l, Unit unitVar)
        {
            int h = 0;
            foreach (int v in new[] { l.hiddenAfter, l.hiddenBefore, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, l.placed), l.layoutLength,
                l.stripLength, l.stripWidth, l.count, l.button, l.scroll, l.viewLength, l.viewStart, l.rows.GetHashCode(comp) })
                h = -1640531527 + (v + ((h << 6) + (h >> 2)));
            return h;
        }

        /// <summary>The fields after viewLength.</summary>
        internal static bool EqualsAcrossLayoutWith(AcrossLayout a, AcrossLayout b, IEqualityComparer comp, Unit unitVar) =>
            a.scroll == b.scroll && a.button == b.button && a.count == b.count && a.stripWidth == b.stripWidth && a.stripLength == b.stripLength
            && a.layoutLength == b.layoutLength && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, a.placed, b.placed)
            && a.hiddenBefore == b.hiddenBefore && a.hiddenAfter == b.hiddenAfter;

        /// <summary>The fields after viewStart.</summary>
        internal static bool EqualsAcrossLayout(AcrossLayout a, AcrossLayout b, Unit unitVar) =>
            a.viewLength == b.viewLength && EqualsAcrossLayoutWith(a, b, LanguagePrimitives.GenericEqualityERComparer, null);
    }
}
