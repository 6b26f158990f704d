using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Qualerel
{
    /// <summary>Custom-drawn check box and radio glyphs with hover and pressed states.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ScaledChoiceGlyph
    {
        /// <summary>
        /// Glyph bitmaps shared by all controls. The property only forwards to the field in
        /// SettingsControlsState and holds no state of its own.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Dictionary<Tuple<bool, int, bool>, Bitmap> images => EventBindings.SettingsControlsState.choiceGlyphImages;

        /// <summary>
        /// ConditionalWeakTable holds its keys weakly. An entry goes away once its control is
        /// collected, and the table alone never keeps a control alive.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static ConditionalWeakTable<System.Windows.Forms.Control, object> attached => EventBindings.SettingsControlsState.choiceGlyphAttached;

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EventInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                // InvokeFast passes both arguments to the curried callback in one call.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class HoverEnterHandler : FSharpFunc<EventArgs, Unit>
        {
            public System.Windows.Forms.Control control;
            public FSharpRef<bool> hot;

            [DebuggerNonUserCode()]
            internal HoverEnterHandler(System.Windows.Forms.Control control, FSharpRef<bool> hot)
            {
                this.control = control;
                this.hot = hot;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                hot.contents = true;
                // Invalidate queues a repaint so the glyph picks up the new hot state.
                control.Invalidate();
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ReleaseEventInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ReleaseEventInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class HoverLeaveHandler : FSharpFunc<EventArgs, Unit>
        {
            public System.Windows.Forms.Control control;
            public FSharpRef<bool> hot;
            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode()]
            internal HoverLeaveHandler(System.Windows.Forms.Control control, FSharpRef<bool> hot, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.hot = hot;
                this.pressed = pressed;
            }

            public override Unit Invoke(EventArgs _arg2)
            {
                // Leaving clears pressed as well as hot, so after this runs the glyph never shows
                // pressed without hot.
                hot.contents = false;
                pressed.contents = false;
                control.Invalidate();
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseDownSubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal MouseDownSubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                // Adds the delegate as given. The matching unsubscriber removes it only when
                // handed that same delegate.
                control.MouseDown += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseDownUnsubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal MouseDownUnsubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseDown -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PressMouseInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

            public PressMouseInvoker(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, MouseEventArgs delegateArg1)
            {
                FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class PressMouseHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
        {
            [DebuggerNonUserCode()]
            internal PressMouseHandlerFactory()
            {
            }

            public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new invoker. Two calls therefore give
                // delegates with different targets that never compare equal, so removing a handler
                // needs the very delegate that was added.
                return (new PressMouseInvoker(callback)).Invoke;
            }

            internal static readonly PressMouseHandlerFactory Instance = new PressMouseHandlerFactory();
        }

        [Serializable]
        internal sealed class MouseDownPressHandler : FSharpFunc<MouseEventArgs, Unit>
        {
            public System.Windows.Forms.Control control;
            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode()]
            internal MouseDownPressHandler(System.Windows.Forms.Control control, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.pressed = pressed;
            }

            public override Unit Invoke(MouseEventArgs _arg3)
            {
                pressed.contents = true;
                control.Invalidate();
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseUpSubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal MouseUpSubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseUp += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseUpUnsubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal MouseUpUnsubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseUp -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ReleaseMouseInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

            public ReleaseMouseInvoker(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, MouseEventArgs delegateArg1)
            {
                FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class ReleaseMouseHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
        {
            [DebuggerNonUserCode()]
            internal ReleaseMouseHandlerFactory()
            {
            }

            public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                return (new ReleaseMouseInvoker(callback)).Invoke;
            }

            internal static readonly ReleaseMouseHandlerFactory Instance = new ReleaseMouseHandlerFactory();
        }

        [Serializable]
        internal sealed class MouseUpReleaseHandler : FSharpFunc<MouseEventArgs, Unit>
        {
            public System.Windows.Forms.Control control;
            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode()]
            internal MouseUpReleaseHandler(System.Windows.Forms.Control control, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.pressed = pressed;
            }

            public override Unit Invoke(MouseEventArgs _arg4)
            {
                // Mouse up clears only pressed; hot stays set until the pointer leaves.
                pressed.contents = false;
                control.Invalidate();
                return null;
            }
        }

        [Serializable]
        internal sealed class PaintSubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal PaintSubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                control.Paint += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class PaintUnsubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public System.Windows.Forms.Control control;

            [DebuggerNonUserCode()]
            internal PaintUnsubscriber(System.Windows.Forms.Control control) => this.control = control;

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                control.Paint -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PaintEventInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback;

            public PaintEventInvoker(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, PaintEventArgs delegateArg1)
            {
                FSharpFunc<object, PaintEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class PaintHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>>, PaintEventHandler>
        {
            [DebuggerNonUserCode()]
            internal PaintHandlerFactory()
            {
            }

            public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
            {
                return (new PaintEventInvoker(callback)).Invoke;
            }

            internal static readonly PaintHandlerFactory Instance = new PaintHandlerFactory();
        }

        [Serializable]
        internal sealed partial class CheckBoxPainter : FSharpFunc<PaintEventArgs, Unit>
        {
            /// <summary>
            /// hot and pressed are ref cells, so state written through the same cells by other
            /// handlers is seen here at paint time.
            /// </summary>
            public System.Windows.Forms.Control control;
            public bool radio;
            public FSharpRef<bool> hot;
            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode()]
            internal CheckBoxPainter(System.Windows.Forms.Control control, bool radio, FSharpRef<bool> hot, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.radio = radio;
                this.hot = hot;
                this.pressed = pressed;
            }
        }
    }

    /// <summary>Draws the text of a disabled label that has no image.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class FlatDisabledLabel
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static ConditionalWeakTable<System.Windows.Forms.Control, object> attached => EventBindings.SettingsControlsState.flatLabelAttached;

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Color color => EventBindings.SettingsControlsState.flatLabelColor;

        /// <summary>
        /// Curried form: the label and the event args are taken as two separate arguments.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void paint(System.Windows.Forms.Label label, PaintEventArgs e)
        {
            // Draws only when all of these hold: disabled, non-empty text, no image, a fully
            // opaque back color and no AutoEllipsis. In every other case this handler draws
            // nothing and the label keeps its normal painting.
            if (!label.Enabled && !string.IsNullOrEmpty(label.Text) && label.Image == null && label.BackColor.A == byte.MaxValue && !label.AutoEllipsis)
            {
                // Labels set to RightToLeft.Yes are skipped; No and Inherit both pass.
                if (label.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
                {
                    paintText(label, e, null);
                }
            }
        }

        [Serializable]
        internal sealed class LabelPaintSubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public System.Windows.Forms.Label label;

            [DebuggerNonUserCode()]
            internal LabelPaintSubscriber(System.Windows.Forms.Label label) => this.label = label;

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                label.Paint += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class LabelPaintUnsubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public System.Windows.Forms.Label label;

            [DebuggerNonUserCode()]
            internal LabelPaintUnsubscriber(System.Windows.Forms.Label label) => this.label = label;

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                label.Paint -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class LabelPaintInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback;

            public LabelPaintInvoker(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback) => this.callback = callback;

            internal void Invoke(object delegateArg0, PaintEventArgs delegateArg1)
            {
                FSharpFunc<object, PaintEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class LabelPaintHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>>, PaintEventHandler>
        {
            [DebuggerNonUserCode()]
            internal LabelPaintHandlerFactory()
            {
            }

            public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
            {
                return (new LabelPaintInvoker(callback)).Invoke;
            }

            internal static readonly LabelPaintHandlerFactory Instance = new LabelPaintHandlerFactory();
        }

        [Serializable]
        internal sealed class LabelPaintForwarder : FSharpFunc<PaintEventArgs, Unit>
        {
            public System.Windows.Forms.Label label;

            [DebuggerNonUserCode()]
            internal LabelPaintForwarder(System.Windows.Forms.Label label) => this.label = label;

            public override Unit Invoke(PaintEventArgs e)
            {
                // Forwards every Paint of this label; the filtering happens inside paint.
                paint(label, e);
                return null;
            }
        }
    }

    /// <summary>Lays out a settings checkbox caption, with a variant for dark flat checkboxes.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SettingsCheckBoxLayout
    {
        public static bool isDark(System.Windows.Forms.CheckBox cb)
        {
            // Color.Equals also compares known-color and name state, not just ARGB. A back color
            // with the same channels but built another way does not count as dark.
            return cb.FlatStyle == System.Windows.Forms.FlatStyle.Flat && SettingsColors.darkSurface.Equals(cb.BackColor);
        }

        public static System.Windows.Forms.TextFormatFlags darkCaptionFlags
        {
            [DebuggerNonUserCode] get => System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.NoPadding;
        }

        public static System.Drawing.Rectangle glyph(System.Windows.Forms.Control control)
        {
            int num = 13;
            System.Windows.Forms.Padding padding = control.Padding;
            int num1 = num + padding.Left;
            // The glyph is a square of 13 plus the left padding, centered vertically, and integer
            // division drops the odd pixel. Height 24 with no padding gives side 13 and top (24 -
            // 13) / 2 = 5. A control shorter than the side gives a negative top, e.g. height 9
            // gives -2.
            return new System.Drawing.Rectangle(0, (control.Height - num1) / 2, num1, num1);
        }

        public static System.Drawing.Rectangle darkCaptionArea(System.Windows.Forms.CheckBox cb)
        {
            System.Drawing.Rectangle rectangle = glyph(cb);
            // The caption starts after the glyph plus a gap of SettingsDpi.px(4) and spans the
            // full height. Its width is floored at 0 on a check box narrower than that offset.
            int num = rectangle.Width + SettingsDpi.px(4);
            int num1 = num;
            int num2 = 0;
            int width = cb.Width - num;
            int num3;
            if (0 < width)
            {
                num3 = width;
            }
            else
            {
                num3 = 0;
            }
            return new System.Drawing.Rectangle(num1, num2, num3, cb.Height);
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static System.Drawing.Rectangle caption(System.Windows.Forms.CheckBox cb, System.Drawing.Graphics graphics)
        {
            // Null or empty text gives Rectangle.Empty, and nothing is measured.
            if (!string.IsNullOrEmpty(cb.Text))
            {
                return MeasureCaptionBounds(cb, graphics, null);
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// unitVar is never read.
        /// </summary>
        internal static System.Drawing.Rectangle MeasureCaptionBounds(System.Windows.Forms.CheckBox cb, System.Drawing.Graphics graphics, Unit unitVar)
        {
            if (isDark(cb))
            {
                System.Drawing.Rectangle rectangle = darkCaptionArea(cb);
                // A zero-sized area yields Rectangle.Empty without measuring.
                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    // These flags have the same value as darkCaptionFlags, written out again here
                    // rather than read from it.
                    System.Drawing.Size size = TextRenderer.MeasureText(graphics, cb.Text, cb.Font, rectangle.Size, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.NoPadding);
                    // Centers the measured text vertically in the area and clips it there. With an
                    // area 20 high and text 14 high, the top is Y + 3. Text 24 high gives Y - 2,
                    // which the intersection cuts back to the area.
                    return System.Drawing.Rectangle.Intersect(rectangle, new System.Drawing.Rectangle(rectangle.X, rectangle.Y + (rectangle.Height - size.Height) / 2, size.Width, size.Height));
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
            else
            {
                // Glyph width is 11 at 96 DPI, scaled by the graphics' horizontal DPI and
                // truncated by the cast. At 144 DPI that is 16.5, so 16.
                int num = (int)((double)11 * (double)graphics.DpiX / 96);
                Padding padding = cb.Padding;
                int left = padding.Left + num + 1;
                Padding padding1 = cb.Padding;
                int top = padding1.Top;
                System.Drawing.Size clientSize = cb.ClientSize;
                int width = clientSize.Width;
                int num1;
                Padding padding2 = cb.Padding;
                // Room right of the glyph is the client width less the horizontal padding, the
                // glyph and the 1-pixel gap, floored at 0. Client width 120, no padding, 96 DPI:
                // 120 - 0 - 11 - 1 = 108.
                num1 = width - padding2.Horizontal - num - 1;
                int num2;
                if (0 < num1)
                {
                    num2 = num1;
                }
                else
                {
                    num2 = 0;
                }
                System.Drawing.Size clientSize1 = cb.ClientSize;
                int height = clientSize1.Height;
                Padding padding3 = cb.Padding;
                // Height inside the vertical padding, floored at 0.
                num1 = height - padding3.Vertical;
                int num3;
                if (0 < num1)
                {
                    num3 = num1;
                }
                else
                {
                    num3 = 0;
                }
                System.Drawing.Rectangle rectangle1 = new System.Drawing.Rectangle(left, top, num2, num3);
                // Shrinks by 2 on every side, so width and height each drop by 4: 108 x 20 becomes
                // 104 x 16 at (left + 2, top + 2). Both the full and the inset rectangle go to
                // measureThemedCaption.
                System.Drawing.Rectangle rectangle2 = System.Drawing.Rectangle.Inflate(rectangle1, -2, -2);
                // An inset with no area left gives Rectangle.Empty instead of being measured.
                if (rectangle2.Width > 0 && rectangle2.Height > 0)
                {
                    return measureThemedCaption(cb, rectangle1, rectangle2, null);
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class SettingsColors
    {
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Color darkSurface => EventBindings.SettingsControlsState.darkSurface;
    }
}
