using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Qualerel
{
    public static partial class ScaledChoiceGlyph
    {
        /// <summary>
        /// Draws the check box (or radio) glyph of that visual-style state into bounds: the stock
        /// 13-pixel glyph, rendered once per state and kind, stretched smoothly to the size.
        /// </summary>
        public static void draw(Graphics g, Rectangle bounds, bool radio, int state)
        {
            var key = Tuple.Create(radio, state, Application.RenderWithVisualStyles);
            Bitmap glyph;
            if (!images.TryGetValue(key, out glyph))
            {
                glyph = new Bitmap(13, 13);
                using (Graphics gg = Graphics.FromImage(glyph))
                {
                    if (key.Item3 && radio) RadioButtonRenderer.DrawRadioButton(gg, Point.Empty, (RadioButtonState)state);
                    else if (key.Item3) CheckBoxRenderer.DrawCheckBox(gg, Point.Empty, (CheckBoxState)state);
                    else
                    {
                        // States run Normal, Hot, Pressed, Disabled per unchecked / checked / mixed.
                        ButtonState look = ((state - 1) % 4 == 3 ? ButtonState.Inactive : (state - 1) % 4 == 2 ? ButtonState.Pushed : ButtonState.Normal)
                            | ((state - 1) / 4 > 0 ? ButtonState.Checked : ButtonState.Normal);
                        if (radio) ControlPaint.DrawRadioButton(gg, 0, 0, 13, 13, look);
                        else if ((state - 1) / 4 == 2) ControlPaint.DrawMixedCheckBox(gg, 0, 0, 13, 13, look);
                        else ControlPaint.DrawCheckBox(gg, 0, 0, 13, 13, look);
                    }
                }
                images[key] = glyph;
            }
            InterpolationMode mode = g.InterpolationMode;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(glyph, bounds);
            g.InterpolationMode = mode;
        }

        /// <summary>
        /// Has the check box or radio button paint its glyph at the size its padding makes room for
        /// (SettingsCheckBoxLayout.glyph), following hover and press; once per control.
        /// </summary>
        public static void attach(Control control, bool radio)
        {
            object marker;
            if (attached.TryGetValue(control, out marker)) return;
            attached.Add(control, null);
            FSharpRef<bool> hot = new FSharpRef<bool>(false), pressed = new FSharpRef<bool>(false);
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new MouseEnterSubscriber(control), new MouseEnterUnsubscriber(control), MouseEnterHandlerFactory.Instance), new MarkHotAndInvalidate(control, hot));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new MouseLeaveSubscriber(control), new MouseLeaveUnsubscriber(control), MouseLeaveHandlerFactory.Instance), new ClearHotAndPressedAction(control, hot, pressed));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs>(new MouseDownSubscriber(control), new MouseDownUnsubscriber(control), MouseEventHandlerFactory.Instance), new MousePressedAction(control, pressed));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<MouseEventHandler, MouseEventArgs>(new MouseUpSubscriber(control), new MouseUpUnsubscriber(control), MouseEventHandlerBuilder.Instance), new MouseReleasedAction(control, pressed));
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<PaintEventHandler, PaintEventArgs>(new PaintSubscriber(control), new PaintUnsubscriber(control), PaintEventHandlerFactory.Instance), new ChoiceGlyphPainter(control, radio, hot, pressed));
        }

        internal sealed partial class ChoiceGlyphPainter
        {
            /// <summary>Paints over the stock glyph: the control's back colour, then the glyph for its state at the padded size.</summary>
            public override Unit Invoke(PaintEventArgs e)
            {
                CheckState check = control is CheckBox box ? box.CheckState : ((RadioButton)control).Checked ? CheckState.Checked : CheckState.Unchecked;
                int look = !control.Enabled ? 4 : pressed.contents ? 3 : hot.contents ? 2 : 1;
                Rectangle glyph = SettingsCheckBoxLayout.glyph(control);
                using (Brush back = new SolidBrush(control.BackColor)) e.Graphics.FillRectangle(back, glyph);
                draw(e.Graphics, glyph, radio, (int)check * 4 + look);
                return null;
            }
        }
    }

    public static partial class FlatDisabledLabel
    {
        /// <summary>Has the label draw its disabled text flat (see paint); once per label.</summary>
        public static void attach(Label label)
        {
            object marker;
            if (attached.TryGetValue(label, out marker)) return;
            attached.Add(label, null);
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<PaintEventHandler, PaintEventArgs>(new LabelPaintSubscriber(label), new LabelPaintUnsubscriber(label), LabelPaintHandlerFactory.Instance), new LabelPaintForwarder(label));
        }

        /// <summary>Covers the etched text the label drew with its back colour and draws the text once, in the flat colour.</summary>
        internal static void paintText(Label label, PaintEventArgs e, Unit unitVar)
        {
            Rectangle area = label.ClientRectangle;
            using (Brush back = new SolidBrush(label.BackColor)) e.Graphics.FillRectangle(back, area);
            Rectangle text = new Rectangle(area.X + label.Padding.Left, area.Y + label.Padding.Top, Math.Max(0, area.Width - label.Padding.Horizontal), Math.Max(0, area.Height - label.Padding.Vertical));
            TextRenderer.DrawText(e.Graphics, label.Text, label.Font, text, color, flagsOf(label.TextAlign) | TextFormatFlags.WordBreak | (label.UseMnemonic ? 0 : TextFormatFlags.NoPrefix));
        }

        static TextFormatFlags flagsOf(System.Drawing.ContentAlignment a)
        {
            int i = (int)Math.Log((int)a, 2);
            return new[] { TextFormatFlags.Top | TextFormatFlags.Left, TextFormatFlags.Top | TextFormatFlags.HorizontalCenter, TextFormatFlags.Top | TextFormatFlags.Right }[i % 4]
                | new[] { TextFormatFlags.Top, TextFormatFlags.VerticalCenter, TextFormatFlags.Bottom }[i / 4];
        }
    }

    public static partial class SettingsCheckBoxLayout
    {
        /// <summary>Where the themed caption stands: the text measured in the inset area, at its left and centred in its height.</summary>
        internal static Rectangle measureThemedCaption(CheckBox cb, Rectangle full, Rectangle inset, Unit unitVar)
        {
            System.Drawing.Size size = TextRenderer.MeasureText(cb.Text, cb.Font, inset.Size, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
            return Rectangle.Intersect(full, new Rectangle(inset.X, inset.Y + (inset.Height - size.Height) / 2, size.Width, size.Height));
        }
    }
}
