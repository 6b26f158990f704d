/*
 * Provides paint-time helpers for settings controls. A disabled label passes through a set of
 * checks before its text is drawn by paintText, and small closure classes attach or detach a
 * label's Paint handler and forward each event to that check. Checkbox helpers work out where the
 * tick glyph and caption text sit, using one layout for dark flat checkboxes and another for every
 * other checkbox. The dark surface color, the label color and the weak table of labels are all
 * read from EventBindings.SettingsControlsState.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Qualerel
{
    /// <summary>Draws the text of a disabled label that has no image.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class FlatDisabledLabel
    {
        /// <summary>
        /// Because this is a ConditionalWeakTable keyed by control, an entry does not keep its
        /// label alive once nothing else holds the label.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static ConditionalWeakTable<System.Windows.Forms.Control, object> attached => EventBindings.SettingsControlsState.flatLabelAttached;

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Color color => EventBindings.SettingsControlsState.flatLabelColor;

        /// <summary>
        /// Custom drawing happens only when every condition holds: the label is disabled, has text,
        /// has no image, has a fully opaque BackColor (alpha 255) and does not use AutoEllipsis. In
        /// every other case the method draws nothing.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void paint(System.Windows.Forms.Label label, PaintEventArgs e)
        {
            if (!label.Enabled && !string.IsNullOrEmpty(label.Text) && label.Image == null && label.BackColor.A == byte.MaxValue && !label.AutoEllipsis)
            {
                // Only RightToLeft.Yes is excluded, so labels set to No or Inherit both reach
                // paintText.
                if (label.RightToLeft != System.Windows.Forms.RightToLeft.Yes)
                {
                    paintText(label, e, null);
                }
            }
        }

        /// <summary>
        /// Adds the given delegate to label.Paint. LabelPaintUnsubscriber can remove it later only
        /// if it is handed this same delegate instance.
        /// </summary>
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

        /// <summary>
        /// Removes a handler from label.Paint. Nothing happens unless the delegate is the same
        /// instance that was added.
        /// </summary>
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

        /// <summary>
        /// Adapts a curried two-step callback, which takes the sender and then the event args, to
        /// the two-argument PaintEventHandler shape.
        /// </summary>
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

            /// <summary>
            /// Each call returns a new delegate bound to a new LabelPaintInvoker, so two calls with
            /// the same callback give delegates that are not equal.
            /// </summary>
            public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
            {
                return (new LabelPaintInvoker(callback)).Invoke;
            }

            /// <summary>
            /// The factory holds no state, so one shared instance is enough.
            /// </summary>
            internal static readonly LabelPaintHandlerFactory Instance = new LabelPaintHandlerFactory();
        }

        /// <summary>
        /// Sends every Paint event of its stored label through paint, where the enabled, image and
        /// color checks decide whether anything is drawn.
        /// </summary>
        [Serializable]
        internal sealed class LabelPaintForwarder : FSharpFunc<PaintEventArgs, Unit>
        {
            public System.Windows.Forms.Label label;

            [DebuggerNonUserCode()]
            internal LabelPaintForwarder(System.Windows.Forms.Label label) => this.label = label;

            public override Unit Invoke(PaintEventArgs e)
            {
                paint(label, e);
                return null;
            }
        }
    }

    /// <summary>Lays out a settings checkbox caption, with a variant for dark flat checkboxes.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SettingsCheckBoxLayout
    {
        /// <summary>
        /// A checkbox counts as dark only if it uses the Flat style and its BackColor equals
        /// darkSurface according to Color.Equals.
        /// </summary>
        public static bool isDark(System.Windows.Forms.CheckBox cb)
        {
            return cb.FlatStyle == System.Windows.Forms.FlatStyle.Flat && SettingsColors.darkSurface.Equals(cb.BackColor);
        }

        /// <summary>
        /// These are the same flags that MeasureCaptionBounds passes by value to
        /// TextRenderer.MeasureText in the dark layout.
        /// </summary>
        public static System.Windows.Forms.TextFormatFlags darkCaptionFlags
        {
            [DebuggerNonUserCode] get => System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.NoPadding;
        }

        /// <summary>
        /// Returns a square at the left edge, centered vertically with integer division. For
        /// example, a height of 20 with Padding.Left 0 gives side 13 and y = (20 - 13) / 2 = 3.
        /// </summary>
        public static System.Drawing.Rectangle glyph(System.Windows.Forms.Control control)
        {
            int num = 13;
            System.Windows.Forms.Padding padding = control.Padding;
            int num1 = num + padding.Left;
            return new System.Drawing.Rectangle(0, (control.Height - num1) / 2, num1, num1);
        }

        /// <summary>
        /// The caption area starts after the glyph plus a px(4) gap and spans the full height. If
        /// px(4) returned 4, a 100-wide box would give x 17 and width 83.
        /// </summary>
        public static System.Drawing.Rectangle darkCaptionArea(System.Windows.Forms.CheckBox cb)
        {
            System.Drawing.Rectangle rectangle = glyph(cb);
            int num = rectangle.Width + SettingsDpi.px(4);
            int num1 = num;
            int num2 = 0;
            int width = cb.Width - num;
            int num3;
            // Clamps the width to zero so that a checkbox narrower than the glyph plus the gap
            // gives an empty area, never a negative width.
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

        /// <summary>
        /// Returns Rectangle.Empty for null or empty text, without measuring anything.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static System.Drawing.Rectangle caption(System.Windows.Forms.CheckBox cb, System.Drawing.Graphics graphics)
        {
            if (!string.IsNullOrEmpty(cb.Text))
            {
                return MeasureCaptionBounds(cb, graphics, null);
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        internal static System.Drawing.Rectangle MeasureCaptionBounds(System.Windows.Forms.CheckBox cb, System.Drawing.Graphics graphics, Unit unitVar)
        {
            if (isDark(cb))
            {
                System.Drawing.Rectangle rectangle = darkCaptionArea(cb);
                // If the caption area is degenerate, no text is measured and the result is empty.
                if (rectangle.Width > 0 && rectangle.Height > 0)
                {
                    System.Drawing.Size size = TextRenderer.MeasureText(graphics, cb.Text, cb.Font, rectangle.Size, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.NoPadding);
                    // Centers the measured text vertically inside the area, then intersects the
                    // result with the area so that text taller or wider than the area is clipped
                    // to it.
                    return System.Drawing.Rectangle.Intersect(rectangle, new System.Drawing.Rectangle(rectangle.X, rectangle.Y + (rectangle.Height - size.Height) / 2, size.Width, size.Height));
                }
                else
                {
                    return Rectangle.Empty;
                }
            }
            else
            {
                // Scales an 11-pixel glyph width by DpiX and truncates it. At 96 DPI this is 11;
                // at 144 DPI, 16.5 truncates to 16.
                int num = (int)((double)11 * (double)graphics.DpiX / 96);
                Padding padding = cb.Padding;
                int left = padding.Left + num + 1;
                Padding padding1 = cb.Padding;
                int top = padding1.Top;
                System.Drawing.Size clientSize = cb.ClientSize;
                int width = clientSize.Width;
                int num1;
                Padding padding2 = cb.Padding;
                // Both the width and the height are clamped at zero before the rectangle is built,
                // so large padding yields an empty box, not a negative size.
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
                // Shrinks the box by 2 on every side. For a 100x20 client area with no padding at
                // 96 DPI, (12,0,88,20) becomes (14,2,84,16).
                System.Drawing.Rectangle rectangle2 = System.Drawing.Rectangle.Inflate(rectangle1, -2, -2);
                if (rectangle2.Width > 0 && rectangle2.Height > 0)
                {
                    // Both the unshrunk box and the shrunk box are passed to measureThemedCaption.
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
        /// <summary>
        /// Each access reads the color again from the shared settings state, so any change there is
        /// seen by isDark.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Color darkSurface => EventBindings.SettingsControlsState.darkSurface;
    }
}
