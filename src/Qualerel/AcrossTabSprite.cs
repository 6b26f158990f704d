/*
 * Describes one tab in an across layout as an immutable value: the constructor stores every input,
 * and every layout, colour and hit-test property is recomputed from those inputs on each access,
 * with nothing cached. The layout properties place the icon at the left padding and the button at
 * the right edge, both centred in the body band, and give the title whatever room is left between
 * them. buttonDecision joins the button modes, pin state and room check, and textSize, children
 * and partAt all read it. render draws the children onto the base image, and partAt maps a local
 * point back to a TabPart. Structural hashing and equality cover every constructor input.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using EventBindings;

namespace Qualerel
{
    // An across-layout tab: a cell with a leading icon, a title area and a
    // trailing close or pin button. Value-only: all state comes in through
    // the constructor.
    [Serializable]
    public sealed partial class AcrossTabSprite<T> : IEquatable<AcrossTabSprite<T>>, IStructuralEquatable
    {
        /// <summary>
        /// Backing fields for the read-only properties below; the constructor assigns each one
        /// once.
        /// </summary>
        internal T idValue;
        internal bool isTopValue;
        internal bool isSelectedValue;
        internal Tuple<string, string> buttonModesValue;
        internal TabAppearanceInfo appearanceValue;
        internal TabDisplayInfo displayInfoValue;
        internal PixelSize sizeValue;
        internal bool isPinnedValue;
        internal bool standsOnRightValue;
        internal int bandValue;
        internal int iconSideValue;
        /// <summary>
        /// hover and captured are F# options, so None is stored as null; the null checks further
        /// down test for "no part hovered" and "no part captured".
        /// </summary>
        internal FSharpOption<TabPart> hoverValue;
        internal FSharpOption<TabPart> capturedValue;
        internal double scaleValue;

        public T id => idValue;
        public bool isTop => isTopValue;
        public bool isSelected => isSelectedValue;
        public Tuple<string, string> buttonModes => buttonModesValue;
        public TabAppearanceInfo appearance => appearanceValue;
        public TabDisplayInfo displayInfo => displayInfoValue;
        public PixelSize size => sizeValue;
        public bool isPinned => isPinnedValue;
        public bool standsOnRight => standsOnRightValue;
        public int band => bandValue;
        public int iconSide => iconSideValue;
        public FSharpOption<TabPart> hover => hoverValue;
        public FSharpOption<TabPart> captured => capturedValue;
        public double scale => scaleValue;

        /// <summary>
        /// Stores the arguments without validating them, so odd values such as a zero size or a
        /// negative band flow straight into the derived geometry.
        /// </summary>
        public AcrossTabSprite(
            T id,
            bool isTop,
            bool isSelected,
            Tuple<string, string> buttonModes,
            TabAppearanceInfo appearance,
            TabDisplayInfo displayInfo,
            PixelSize size,
            bool isPinned,
            bool standsOnRight,
            int band,
            int iconSide,
            FSharpOption<TabPart> hover,
            FSharpOption<TabPart> captured,
            double scale)
        {
            idValue = id;
            isTopValue = isTop;
            isSelectedValue = isSelected;
            buttonModesValue = buttonModes;
            appearanceValue = appearance;
            displayInfoValue = displayInfo;
            sizeValue = size;
            isPinnedValue = isPinned;
            standsOnRightValue = standsOnRight;
            bandValue = band;
            iconSideValue = iconSide;
            hoverValue = hover;
            capturedValue = captured;
            scaleValue = scale;
        }

        /// <summary>
        /// Uses F# structured formatting ("%+A"), which prints the record with its field names.
        /// </summary>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<AcrossTabSprite<T>, string>, Unit, string, string, AcrossTabSprite<T>>("%+A")).Invoke(this);

        /// <summary>
        /// Folds one value into the running hash by adding it to the constant plus hash shifted
        /// left 6 and right 2; unchecked lets the sum wrap around instead of throwing.
        /// </summary>
        private static int Mix(int hash, int value) => unchecked(-1640531527 + (value + ((hash << 6) + (hash >> 2))));

        /// <summary>
        /// Mixes the fields in reverse declaration order, from scale back to id, and passes the
        /// comparer to the generic and nested values so that custom comparers reach them.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                var h = 0;
                h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, scale));
                h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, captured));
                h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, hover));
                h = Mix(h, iconSide);
                h = Mix(h, band);
                h = Mix(h, standsOnRight ? 1 : 0);
                h = Mix(h, isPinned ? 1 : 0);
                h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, size));
                h = Mix(h, displayInfo.GetHashCode(comp));
                h = Mix(h, appearance.GetHashCode(comp));
                // A null title string hashes as 0; the pair is combined as first*33 ^ second, so
                // ("a","b") and ("b","a") usually give different hashes.
                int first = buttonModes.Item1 == null ? 0 : buttonModes.Item1.GetHashCode();
                int second = buttonModes.Item2 == null ? 0 : buttonModes.Item2.GetHashCode();
                h = Mix(h, ((first << 5) + first) ^ second);
                h = Mix(h, isSelected ? 1 : 0);
                h = Mix(h, isTop ? 1 : 0);
                h = Mix(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, id));
                return h;
            }
        }
        /// <summary>
        /// The parameterless hash uses F#'s generic equality comparer, which keeps it consistent
        /// with the generic-equality Equals.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Compares field by field in declaration order and stops at the first mismatch; the two
        /// buttonModes strings are compared ordinally, and a null argument gives false.
        /// </summary>
        public bool Equals(AcrossTabSprite<T> obj, IEqualityComparer comp)
        {
            if (obj == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, id, obj.id)
                && isTop == obj.isTop
                && isSelected == obj.isSelected
                && string.Equals(buttonModes.Item1, obj.buttonModes.Item1)
                && string.Equals(buttonModes.Item2, obj.buttonModes.Item2)
                && appearance.Equals(obj.appearance, comp)
                && displayInfo.Equals(obj.displayInfo, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, size, obj.size)
                && isPinned == obj.isPinned
                && standsOnRight == obj.standsOnRight
                && band == obj.band
                && iconSide == obj.iconSide
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, hover, obj.hover)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, captured, obj.captured)
                && scale == obj.scale;
        }

        /// <summary>
        /// Any object that is not an AcrossTabSprite&lt;T&gt;, null included, compares unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is AcrossTabSprite<T> o && Equals(o, comp);

    }
    public sealed partial class AcrossTabSprite<T> // Constructed properties
    {
        /// <summary>
        /// Every pixel constant in the layout is scaled through this helper, so one scale value
        /// sizes the whole tab.
        /// </summary>
        internal int ScaleToPixels(int value) => Dpi.px(scale, value);

        /// <summary>
        /// Gives the rounded-up half of the scaled 18: if ScaleToPixels(18) is 27, the padding is
        /// 27 - 13 = 14.
        /// </summary>
        public int padding { get { int p = ScaleToPixels(18); return p - p / 2; } }
        /// <summary>
        /// One pixel less than the tab height, never below 1; a tabHeight of 0 or 1 still yields 1.
        /// </summary>
        public int bodyHeight => Math.Max(appearance.tabHeight - 1, 1);
        public int bodyOffset => TabShape.sideMargins(appearance.tabMargin, band).Item1;
        public PixelSize iconSize => new PixelSize(iconSide, iconSide);
        /// <summary>
        /// Centres the icon vertically inside the body band; with bodyHeight 24 and iconSide 16 it
        /// sits 4px below bodyOffset, and integer division drops any odd pixel.
        /// </summary>
        public PixelPoint iconLocation => new PixelPoint(padding, bodyOffset + (bodyHeight - iconSize.height) / 2);
        /// <summary>
        /// Right-aligns the button inside the padding and then nudges it px(3) to the right: with
        /// width 120, padding 14, a button side of 18 and px(3) of 3, x is 120 - 14 - 18 + 3 = 91.
        /// </summary>
        public PixelPoint closeButtonLocation => new PixelPoint(size.width - padding - buttonSize.width + ScaleToPixels(3), bodyOffset + (bodyHeight - buttonSize.height) / 2);

        /// The button's square side: px(18), capped two pixels short of the
        /// body's height, floored at 1px.
        internal PixelSize buttonSize => new PixelSize(Math.Max(Math.Min(ScaleToPixels(18), Math.Max(bodyHeight - 2, 1)), 1), Math.Max(Math.Min(ScaleToPixels(18), Math.Max(bodyHeight - 2, 1)), 1));
        /// <summary>
        /// The icon's right edge, from which both the title position and the button-room check are
        /// measured.
        /// </summary>
        internal int iconRight => iconLocation.x + iconSize.width;
        /// A button is shown only when the title keeps px(2) of room before it.
        internal bool canShowButton => closeButtonLocation.x >= iconRight + ScaleToPixels(2);

        /// <summary>
        /// Callers pass the hover flag: textSize and children pass whether a part is hovered or
        /// captured, while partAt always passes true.
        /// </summary>
        internal TabButtonPolicy.Decision buttonDecision(bool hover) =>
            TabButtonPolicy.decide(buttonModes.Item1, buttonModes.Item2, isTop, hover, isPinned, false,
                canShowButton, canShowButton);

        /// <summary>
        /// The title starts px(5) right of the icon, at the top of the body band.
        /// </summary>
        public PixelPoint textLocation => new PixelPoint(iconRight + ScaleToPixels(5), bodyOffset);
        /// The title's room runs up to the button's left edge, or to the
        /// padding's mirror when no button is drawn.
        public PixelSize textSize
        {
            get
            {
                // Hover and capture both count as hovered here, so the title shrinks exactly when
                // children adds the button.
                var decision = buttonDecision(hover != null || captured != null);
                int right = decision.showPin || decision.showClose
                    ? closeButtonLocation.x
                    : size.width - padding;
                // Clamped at 0, so a very narrow tab gives an empty title area rather than a
                // negative width.
                return new PixelSize(Math.Max(right - textLocation.x, 0), bodyHeight);
            }
        }
    }
    public sealed partial class AcrossTabSprite<T> // Composited properties
    {
        /// 0 when the display info carries its own colour, 1 top, 2 hovered or
        /// captured, 3 selected, else 4.
        internal int state =>
            displayInfo.fill != null ? 0
            : isTop                    ? 1
            : hover != null || captured != null ? 2
            : isSelected               ? 3
            : 4;
        /// <summary>
        /// State 0 arises only when fill is set, so the custom fill is used directly; state 4 and
        /// any other value fall through to fillNormal.
        /// </summary>
        internal Color tabBgColor => displayInfo.fill != null ? displayInfo.fill.Value
            : state switch { 1 => appearance.fillTop, 2 => appearance.fillHover, 3 => appearance.fillSelected, _ => appearance.fillNormal };
        /// <summary>
        /// Unlike the background, the custom state takes its border colour from the appearance, not
        /// from the display info.
        /// </summary>
        internal Color borderColor => state switch { 0 => appearance.borderCustom, 1 => appearance.borderTop, 2 => appearance.borderHover, 3 => appearance.borderSelected, _ => appearance.borderNormal };
        internal Color textColor => state switch { 0 => appearance.textCustom, 1 => appearance.textTop, 2 => appearance.textHover, 3 => appearance.textSelected, _ => appearance.textNormal };
        public GraphicsPath borderPath
        {
            get
            {
                // Each read builds a new GraphicsPath, which the caller owns and must dispose.
                var path = new GraphicsPath();
                TabShape.addToPath(path, TabShape.sideOutline(appearance.tabShape, size.width, size.height, standsOnRight, band));
                return path;
            }
        }
        /// <summary>
        /// Returns the icon first, then at most one button; when the decision shows both, the pin
        /// wins and the close button is left out.
        /// </summary>
        public FSharpList<Tuple<PixelPoint, ISprite>> children
        {
            get
            {
                var icon = Tuple.Create(iconLocation, (ISprite)new IconSprite(displayInfo.icon, new PixelSize(iconSide, iconSide), scale));
                var decision = buttonDecision(hover != null || captured != null);
                FSharpOption<Tuple<PixelPoint, ISprite>> button;
                if (decision.showPin)
                {
                    var location = closeButtonLocation;
                    var sz = buttonSize;
                    // Pin highlighting also needs pinClickable, so a pin that is shown but not
                    // clickable never renders as hovered or pressed; the close button has no such
                    // check.
                    bool pinHover = decision.pinClickable && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(hover, FSharpOption<TabPart>.Some(TabPart.TabPin));
                    bool pinCaptured = decision.pinClickable && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(captured, FSharpOption<TabPart>.Some(TabPart.TabPin));
                    button = FSharpOption<Tuple<PixelPoint, ISprite>>.Some(Tuple.Create(location, (ISprite)new PinButtonSprite(pinHover, pinCaptured, sz, scale)));
                }
                else if (decision.showClose)
                {
                    var location = closeButtonLocation;
                    var sz = buttonSize;
                    bool closeHover = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(hover, FSharpOption<TabPart>.Some(TabPart.TabClose));
                    bool closeCaptured = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(captured, FSharpOption<TabPart>.Some(TabPart.TabClose));
                    button = FSharpOption<Tuple<PixelPoint, ISprite>>.Some(Tuple.Create(location, (ISprite)new CloseButtonSprite(closeHover, closeCaptured, sz, scale)));
                }
                else
                {
                    // null is F# None, so ToList yields an empty tail and the list holds only the
                    // icon.
                    button = null;
                }
                return FSharpList<Tuple<PixelPoint, ISprite>>.Cons(icon, OptionModule.ToList(button));
            }
        }

        public Img render
        {
            get
            {
                Img result = image;
                var graphics = result.graphics;
                // Drawn in reverse list order, so the button is painted before the icon and each
                // child is placed unscaled at its stored point.
                foreach (var child in ListModule.Reverse(children))
                {
                    var p = child.Item1;
                    var sprite = child.Item2;
                    graphics.DrawImageUnscaled(Sprite.render(sprite).image, new Point(p.x, p.y));
                }
                return result;
            }
        }

        /// <summary>
        /// Assumes hover, so the hit areas match the button that is drawn while the pointer is over
        /// the tab.
        /// </summary>
        public TabPart partAt(PixelPoint local) {
            var decision = buttonDecision(true);
            // Close is tested before pin; both share one rectangle, so when both apply the close
            // button wins.
            if (decision.showClose && HitTest.isInside(local, closeButtonLocation, buttonSize)) return TabPart.TabClose;
            if (decision.pinClickable && HitTest.isInside(local, closeButtonLocation, buttonSize)) return TabPart.TabPin;
            // A point outside the icon and the active button area falls through to the background.
            if (HitTest.isInside(local, iconLocation, new PixelSize(iconSide, iconSide))) return TabPart.TabIcon;
            return TabPart.TabBackground;
        }

        /// <summary>
        /// The IEquatable path; a null argument gives false.
        /// </summary>
        public bool Equals(AcrossTabSprite<T> obj) {
            if (obj == null) return false;
            // Compares id and buttonModes with ER equality. The fields after displayInfo are
            // handed to HitTest.equalsAfterDisplayInfo.
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(id, obj.id)
                && isTop == obj.isTop
                && isSelected == obj.isSelected
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(buttonModes, obj.buttonModes)
                && appearance.Equals(obj.appearance)
                && displayInfo.Equals(obj.displayInfo)
                && HitTest.equalsAfterDisplayInfo<T>(this, obj, null);
        }

        /// <summary>
        /// Routes object equality through the typed Equals; every other type compares unequal.
        /// </summary>
        public override bool Equals(object obj) => obj is AcrossTabSprite<T> o && Equals(o);
    }
}
