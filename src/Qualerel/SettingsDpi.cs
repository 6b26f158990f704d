using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Qualerel;

namespace Qualerel
{
    public static partial class SettingsDpi
    {
        // Process-wide current scale; every read site scales by this.
        internal static double currentScale
        {
            get { return EventBindings.DpiStore.currentScale; }
            set { EventBindings.DpiStore.currentScale = value; }
        }

        // Per-tree last-applied scale: weak-keyed, so a disposed tree drops its entry with no unregister.
        internal static ConditionalWeakTable<Aga.Controls.Tree.TreeControl, FSharpRef<double>> treeScales
        {
            get { return EventBindings.DpiStore.treeScales; }
        }

        public static double current()
        {
            return currentScale;
        }

        public static void setCurrent(double scale)
        {
            currentScale = scale;
        }

        public static int px(int value)
        {
            return Dpi.px(currentScale, value);
        }

        public static float pxFloat(float value)
        {
            return Dpi.pxFloat(currentScale, value);
        }

        // Scale for the monitor under the mouse cursor, falling back to 1.0 on failure.
        public static double forCursor()
        {
            try
            {
                System.Drawing.Point c = Control.MousePosition;
                WindowPoint pt = new WindowPoint(c.X, c.Y);
                // 96 DPI is the Windows 100% baseline, so 144 DPI gives 1.5.
                return DpiNative.GetDpiForPoint(pt.x, pt.y) / Dpi.BaseDpi;
            }
            catch { return 1; }
        }

        // The backing store of the interned pixel-size fonts, process-wide shared.
        internal static System.Collections.Generic.Dictionary<Tuple<string, float, FontStyle, byte>, Font> fonts
        {
            get { return EventBindings.DpiStore.fonts; }
        }

        // The intern lock object.
        internal static object fontsLock
        {
            get { return EventBindings.DpiStore.fontsLock; }
        }

        // A pixel-em copy of the given font at the scale; the font itself when the copy cannot be created.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Font scaledCopy(Font font, double scale)
        {
            try
            {
                // The size is taken as a pixel em, so fonts authored in points are converted
                // before scaling.
                return pixelFont(font.FontFamily.Name, Dpi.pxFloat(scale, Dpi.pixelEmSize(font)), font.Style, font.GdiCharSet);
            }
            catch
            {
                // On failure the original, unscaled font is returned rather than none.
                return font;
            }
        }

        // The legacy dialog font at the scale: unscaled at 1.0, else a pixel-em copy, or null when the system font cannot be had at all.
        public static FSharpOption<Font> font(double scale)
        {
            FSharpOption<Font> dialog = Dpi.legacyDialogFont();
            if (dialog == null)
                return null;

            FSharpOption<Font> matchValue = dialog;
            // The comparison is exact, so only exactly 1.0 skips the copy.
            if (scale == 1)
            {
                var f1 = matchValue.Value;
                return FSharpOption<Font>.Some(f1);
            }
            else
            {
                var f2 = matchValue.Value;
                double scale_1 = scale;
                return FSharpOption<Font>.Some(scaledCopy(f2, scale_1));
            }
        }

        // The check box's side: the stock 13 logical pixels at the current scale.
        public static int checkBoxSize()
        {
            return px(13);
        }

        // The check box's side for a tree: the tree's own scale when it is registered, the process-wide current scale otherwise.
        public static int checkBoxSizeFor(Aga.Controls.Tree.TreeControl tree)
        {
            FSharpRef<double> matchValue;
            double scale;
            // A null tree or an unregistered one falls back to the process-wide scale.
            if (tree == null)
            {
                scale = currentScale;
            }
            else if (treeScales.TryGetValue(tree, out matchValue))
            {
                scale = matchValue.contents;
            }
            else
            {
                scale = currentScale;
            }
            return Dpi.px(scale, 13);
        }

        // The glyph's side: the stock 13 logical pixels at the current scale.
        public static int winFormsGlyphSize()
        {
            return px(13);
        }

        internal static FieldInfo headerHeightField
        {
            get { return EventBindings.DpiStore.headerHeightField; }
        }

        // The tree's column header height at the current scale: 24 logical pixels, at least the font height plus 8 scaled pixels.
        public static int treeHeaderHeight(Aga.Controls.Tree.TreeControl tree)
        {
            int d1 = px(24);
            int d2 = tree.Font.Height + px(8);
            // At 1.5 with a 20-pixel font, px(24) is 36 and 20 + 12 is 32, so the header is 36.
            return d1 < d2 ? d2 : d1;
        }

        // Per-instance tree row metrics.
        internal static ConditionalWeakTable<Aga.Controls.Tree.TreeControl, TreeDesign> treeDesigns
        {
            get { return EventBindings.DpiStore.treeDesigns; }
        }

        internal partial class TreeDesign
        {
            internal Font TreeFont;
            internal int TreeRowHeight;
            internal int TreeIndent;
            internal int[] TreeLeftMargins;

            internal Font font
            {
                get { return TreeFont; }
            }

            internal int rowHeight
            {
                get { return TreeRowHeight; }
            }

            internal int indent
            {
                get { return TreeIndent; }
            }

            internal int[] leftMargins
            {
                get { return TreeLeftMargins; }
            }
        }

        // Per-instance strip image scale.
        internal static ConditionalWeakTable<ToolStrip, StripDesign> stripDesigns
        {
            get { return EventBindings.DpiStore.stripDesigns; }
        }

        internal partial class StripDesign
        {
            internal System.Drawing.Size ImageSize;

            internal System.Drawing.Size imageScalingSize
            {
                get { return ImageSize; }
            }
        }

        // Per-instance combo box item height.
        internal static ConditionalWeakTable<ComboBox, ComboDesign> comboDesigns
        {
            get { return EventBindings.DpiStore.comboDesigns; }
        }

        internal partial class ComboDesign
        {
            internal int ItemHeightPx;

            internal int itemHeight
            {
                get { return ItemHeightPx; }
            }
        }

        // Per-instance logical control heights.
        internal static ConditionalWeakTable<Control, CellDesign> cellDesigns
        {
            get { return EventBindings.DpiStore.cellDesigns; }
        }

        internal partial class CellDesign
        {
            internal int HeightPx;

            internal int height
            {
                get { return HeightPx; }
            }
        }

        // The logical height of a control: its height divided by the scale it was captured at, floored at 1.
        internal sealed class CellDesignFactory
        {
            public double fromScale;

            public CellDesignFactory(double fromScale)
            {
                this.fromScale = fromScale;
            }

            internal CellDesign Invoke(Control c)
            {
                // For example, 30 pixels captured at 1.5 gives 20, and 22.5 rounds away from zero
                // to 23. The floor keeps a zero-height control from recording 0.
                int d1 = (int)Math.Round(c.Height / fromScale, MidpointRounding.AwayFromZero);
                return new CellDesign(1 < d1 ? d1 : 1);
            }
        }

        internal static bool isTableCellFiller(Control control)
        {
            Control p = control.Parent;
            TableLayoutPanel t = p as TableLayoutPanel;
            // Such a control takes its size from the table cell, not from its own Height.
            if (control.Dock == DockStyle.Fill && !control.AutoSize && t != null)
                return true;
            else
                return false;
        }

        // Per-instance authored margins and size constraints.
        internal static ConditionalWeakTable<Control, ControlLayoutDesign> controlLayoutDesigns
        {
            get { return EventBindings.DpiStore.controlLayoutDesigns; }
        }

        internal partial class ControlLayoutDesign
        {
            internal Padding MarginValue;
            internal System.Drawing.Size MinimumSizeValue;
            internal System.Drawing.Size MaximumSizeValue;

            internal Padding margin
            {
                get { return MarginValue; }
            }

            internal System.Drawing.Size minimumSize
            {
                get { return MinimumSizeValue; }
            }

            internal System.Drawing.Size maximumSize
            {
                get { return MaximumSizeValue; }
            }
        }

        internal static class ControlLayoutDesignFactory
        {
            internal static ControlLayoutDesign Invoke(Control c)
            {
                return new ControlLayoutDesign(c);
            }
        }

        internal sealed class ScaleRefFactory
        {
            public double toScale;

            public ScaleRefFactory(double toScale)
            {
                this.toScale = toScale;
            }

            internal FSharpRef<double> Invoke(Aga.Controls.Tree.TreeControl tree)
            {
                // Each tree gets its own ref, so updating one tree's scale never changes
                // another's.
                return new FSharpRef<double>(toScale);
            }
        }

        internal static class TreeDesignFactory
        {
            internal static TreeDesign Invoke(Aga.Controls.Tree.TreeControl t)
            {
                return new TreeDesign(t);
            }
        }

        internal static class StripDesignFactory
        {
            internal static StripDesign Invoke(ToolStrip s)
            {
                return new StripDesign(s);
            }
        }

        internal static class ComboDesignFactory
        {
            internal static ComboDesign Invoke(ComboBox c)
            {
                return new ComboDesign(c);
            }
        }

        internal static class EmptyDesignFactory
        {
            internal static object Invoke(Control control)
            {
                return null;
            }
        }

        // The px-scaled form of an authored constraint: 0 stays unconstrained, any other value floors at 1.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int scaleConstraint(double scale, int value)
        {
            // In Windows Forms a MinimumSize or MaximumSize dimension of 0 means no constraint, so
            // it must stay 0 at any scale.
            if (value == 0)
            {
                return 0;
            }

            int d1 = Dpi.px(scale, value);
            // If px rounds a small value down to 0, the floor keeps that dimension constrained
            // instead of turning it into no limit.
            return 1 < d1 ? d1 : 1;
        }

        // Per-instance glyph-inset padding markers.
        internal static ConditionalWeakTable<Control, object> glyphPadded
        {
            get { return EventBindings.DpiStore.glyphPadded; }
        }

        // A left padding of the extra pixels the 13-pixel glyph gains at the scale.
        internal static Padding glyphPaddingAt(double scale)
        {
            // If px gives 20 at 1.5, the glyph gains 7 pixels and that becomes the left padding.
            // Below 1.0 the difference is negative and is clamped to 0.
            int d1 = Dpi.px(scale, 13) - 13;
            int d2 = d1 > 0 ? d1 : 0;
            return new Padding(d2, 0, 0, 0);
        }

        // The value times the factor, rounded half away from zero.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static int roundTo(double factor, int value)
        {
            // For example, 2.5 becomes 3 and -2.5 becomes -3, unlike the default banker's
            // rounding, which gives 2 and -2.
            return (int)Math.Round(value * factor, MidpointRounding.AwayFromZero);
        }

        // Runs every pending layout pass, then settles the tab pages.
        internal static void settleLayout(Form form)
        {
            ((Control)form).PerformLayout();

            settleTabPages(form);
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static void applyScale(Form form, double fromScale, double toScale)
        {
            // The scale is published before any step runs so that code reading currentScale during
            // the font change, the layout passes and the fixups already sees the target scale.
            currentScale = toScale;

            // Only a form still at 1.0 gets the unscaled dialog font first, so the layout captured
            // next is measured with the font its sizes were authored for.
            if (fromScale == 1)
            {
                FSharpOption<Font> matchValue = font(1);
                if (matchValue != null)
                {
                    var f1 = matchValue.Value;
                    try
                    {
                        ((Control)form).Font = f1;
                    }
                    catch { }
                }
            }

            try
            {
                // Pending layout is run before capturing, so the heights and margins recorded are
                // the settled ones rather than those left from before the font change.
                settleLayout(form);
            }
            catch { }
            try
            {
                // The capture divides by fromScale, so heights measured on an already scaled form
                // are stored as logical values.
                captureCellDesigns(form, fromScale);
            }
            catch { }
            try
            {
                captureControlLayout(form);
            }
            catch { }

            // The font is changed before Control.Scale, so the font change does not resize
            // controls after the scale factor has been applied.
            FSharpOption<Font> matchValue_1 = font(toScale);
            if (matchValue_1 != null)
            {
                var f2 = matchValue_1.Value;
                try
                {
                    ((Control)form).Font = f2;
                }
                catch { }
            }

            // The factor is relative: 1.0 to 1.5 gives 1.5, and 1.25 to 1.5 gives 1.2, so a form
            // is never scaled from 1.0 twice.
            double factor = toScale / fromScale;
            // With an unchanged scale, Control.Scale is skipped, so repeated calls do not add
            // rounding drift.
            if (factor != 1)
            {
                try
                {
                    float f = (float)factor;
                    ((Control)form).Scale(new SizeF(f, f));
                }
                catch { }
                try
                {
                    // Cell designs are reasserted only after Control.Scale, so whatever they set
                    // is not scaled a second time.
                    reassertCellDesigns(form, toScale);
                }
                catch { }
            }

            try
            {
                applyControlLayout(form, toScale);
            }
            catch { }
            // Each step above has its own try, so one failing step does not stop the rest. fixups
            // is outside any try, so its exceptions reach the caller.
            fixups(form, toScale, factor);
        }

        // Captures the form's control layout designs.
        public static void captureLayoutDesigns(Form form)
        {
            try
            {
                captureControlLayout(form);
            }
            catch { }
        }

        // Reapplies the captured designs at the current scale once the form is shown.
        public static void reassertAfterShow(Form form)
        {
            try
            {
                reassertCellDesigns(form, currentScale);
            }
            catch { }
            try
            {
                applyControlLayout(form, currentScale);
            }
            catch { }
            // No Control.Scale happens here, so the factor passed to fixups is 1.
            fixups(form, currentScale, 1);
        }

        // A child dialog opening mid-session: scaled from 1.0 to the current scale.
        public static void applyToChildDialog(Form form)
        {
            applyScale(form, 1, currentScale);
        }

        // A control added to a form after its birth: captures its designs, sets the scaled font, scales it to the current scale and applies the designs.
        public static void applyToAddedControl(Control control)
        {
            double scale = currentScale;
            try
            {
                // A newly added control is taken as authored at 1.0, so its heights are captured
                // unchanged and it is then scaled by the full current scale.
                captureCellDesigns(control, 1);
            }
            catch { }
            try
            {
                captureControlLayout(control);
            }
            catch { }
            FSharpOption<Font> matchValue = font(scale);
            if (matchValue != null)
            {
                var f1 = matchValue.Value;
                try
                {
                    control.Font = f1;
                }
                catch { }
            }

            if (scale != 1)
            {
                try
                {
                    float f = (float)scale;
                    control.Scale(new SizeF(f, f));
                }
                catch { }
                try
                {
                    reassertCellDesigns(control, scale);
                }
                catch { }
            }

            try
            {
                applyControlLayout(control, scale);
            }
            catch { }
            // The factor equals the scale because the control is scaled from 1.0.
            fixups(control, scale, scale);
        }

        // Scales the form from 1.0 to the scale of the monitor under the cursor.
        public static void applyAtCursor(Form form)
        {
            applyScale(form, 1, forCursor());
        }

        // A rectangle clamped onto the display of the monitor under its center; the rectangle unchanged when no monitor is found.
        public static Rect fitToScreen(Rect desired)
        {
            Rect m0;
            try
            {
                // The probe point is the rectangle's center, with integer halves, so a window
                // mostly on one monitor is clamped to that monitor.
                WindowPoint pt = new WindowPoint(desired.origin.x + desired.size.width / 2, desired.origin.y + desired.size.height / 2);
                // Flag 2 is MONITOR_DEFAULTTONEAREST, so a point off every screen still resolves
                // to the closest monitor.
                FSharpOption<MonitorInfo> monitor = MonitorInfo.fromHMonitor(NativeWindowApi.MonitorFromPoint(new NativePoint(pt.x, pt.y), 2));
                if (monitor != null)
                {
                    m0 = ClampToDisplay(desired, monitor, null);
                }
                else
                {
                    m0 = desired;
                }
            }
            catch { m0 = desired; }

            return m0;
        }

        // A window of the given size centered on the monitor under the probe point; at the origin when no monitor is found.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Rect centeredAt(WindowPoint probe, Size size)
        {
            try
            {
                FSharpOption<MonitorInfo> monitor = MonitorInfo.fromHMonitor(NativeWindowApi.MonitorFromPoint(new NativePoint(probe.x, probe.y), 2));
                if (monitor != null)
                {
                    return CenterOnDisplay(size, monitor, null);
                }
                else
                {
                    return new Rect(new WindowPoint(), size);
                }
            }
            catch { return new Rect(new WindowPoint(), size); }
        }

        // Per-instance logical and applied window sizes.
        internal static ConditionalWeakTable<Form, WindowDesign> windowDesigns
        {
            get { return EventBindings.DpiStore.windowDesigns; }
        }

        internal partial class WindowDesign
        {
            internal Size LogicalSizeValue;
            internal Size AppliedSizeValue;

            internal Size logicalSize
            {
                get { return LogicalSizeValue; }
                set { LogicalSizeValue = value; }
            }

            internal Size appliedSize
            {
                get { return AppliedSizeValue; }
                set { AppliedSizeValue = value; }
            }
        }

        internal sealed class WindowDesignFactory
        {
            public Size size;

            public WindowDesignFactory(Size size)
            {
                this.size = size;
            }

            internal WindowDesign Invoke(Form form)
            {
                return new WindowDesign(size);
            }
        }

        // Records the form's logical size; a non-positive size is ignored.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static void setWindowDesign(Form form, Size size)
        {
            try
            {
                if (size.width > 0 && size.height > 0)
                {
                    // The entry is created on first use, and the assignment after it also updates
                    // an entry that already exists.
                    WindowDesign e0 = windowDesigns.GetValue(form, (Form _arg1) => new WindowDesign(size));
                    e0.logicalSize = size;
                }
            }
            catch { }
        }

        // The form's recorded logical size px-scaled to the scale and floored at 1; the current size without a record.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Size windowSizeAt(Form form, double scale)
        {
            Size m0;
            try
            {
                WindowDesign matchValue;
                if (windowDesigns.TryGetValue(form, out matchValue))
                {
                    // If px multiplies and rounds, a logical 600x400 at 1.25 gives 750x500.
                    int width = Dpi.px(scale, matchValue.logicalSize.width);
                    int d1 = width;

                    width = 1 < d1 ? d1 : 1;

                    int height = Dpi.px(scale, matchValue.logicalSize.height);
                    d1 = height;

                    height = 1 < d1 ? d1 : 1;

                    m0 = new Size(width, height);
                }
                else
                {
                    m0 = new Size(form.Width, form.Height);
                }
            }
            catch { m0 = new Size(form.Width, form.Height); }

            return m0;
        }

        // A form fitted onto the screen, with the size it ended up at recorded as applied.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static void placeWindow(Form form, Rect desired)
        {
            try
            {
                form.Bounds = SettingsDpi.fitToScreen(desired).Rectangle;
                WindowDesign matchValue;
                if (windowDesigns.TryGetValue(form, out matchValue))
                {
                    // The form's actual size is recorded, not the fitted rectangle, because
                    // setting Bounds is still limited by the form's MinimumSize and MaximumSize.
                    matchValue.appliedSize = new Size(form.Width, form.Height);
                }
            }
            catch { }
        }

        // Adopts each dimension the user changed since the last applied size as the new logical size at the scale.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static void adoptWindowSize(Form form, double scale)
        {
            try
            {
                // A non-positive scale would make ReconcileDimension divide by zero or produce a
                // negative size, so nothing is adopted.
                if (scale > 0)
                {
                    WindowDesign matchValue;
                    if (windowDesigns.TryGetValue(form, out matchValue)) {
                        Size design = matchValue.appliedSize;

                        Size current = new Size(form.Width, form.Height);

                        matchValue.logicalSize = new Size(SettingsDpi.ReconcileDimension(scale, design.width, current.width, matchValue.logicalSize.width), SettingsDpi.ReconcileDimension(scale, design.height, current.height, matchValue.logicalSize.height));
                        // The current size becomes the new baseline, so the next call only adopts
                        // changes made after this one.
                        matchValue.appliedSize = current;
                    }
                }
            }
            catch { }
        }

        internal static Font PixelFont(string family, float pixelSize, FontStyle style, byte charSet, Unit unitVar0)
        {
            // Fonts are interned by family, pixel size, style and charset, so equal requests share
            // one Font. A caller that disposes the returned font disposes it for every other
            // holder.
            var key = new Tuple<string, float, FontStyle, byte>(family, pixelSize, style, charSet);

            Font font;
            if (SettingsDpi.fonts.TryGetValue(key, out font))
            {
                return font;
            }
            else
            {
                // GraphicsUnit.Pixel makes the size independent of the system DPI, so scaling is
                // done only through the pixel size.
                Font font_1 = new Font(family, pixelSize, style, GraphicsUnit.Pixel, charSet, false);

                SettingsDpi.fonts[key] = font_1;
                return font_1;
            }
        }

        // The desired rectangle shrunk to fit the monitor's display and moved inside it.
        internal static Rect ClampToDisplay(Rect desired, FSharpOption<MonitorInfo> matchValue, Unit unitVar)
        {
            FSharpOption<MonitorInfo> matchValue_1 = matchValue;
            var monitor = matchValue_1.Value;
            Rect work = monitor.displayRect;
            int x;
            int width;

            int d1;
            // Width and height are clamped first, because the right and bottom limits for the
            // origin depend on the final size.
            d1 = desired.size.width < work.size.width ? desired.size.width : work.size.width;

            width = d1;

            int y;
            int height;

            d1 = desired.size.height < work.size.height ? desired.size.height : work.size.height;

            height = d1;

            d1 = desired.origin.x > work.origin.x ? desired.origin.x : work.origin.x;

            int d3 = work.origin.x + work.size.width - width;
            // The origin is pushed right of the display's left edge, then pulled back so the right
            // edge fits. With a display of 0..1920, x 1500 and width 800 give x 1120.
            x = d1 < d3 ? d1 : d3;

            d1 = desired.origin.y > work.origin.y ? desired.origin.y : work.origin.y;

            d3 = work.origin.y + work.size.height - height;
            y = d1 < d3 ? d1 : d3;

            return new Rect(new WindowPoint(x, y), new Size(width, height));
        }

        // A rectangle of the size, at most the display's, centered on the monitor's work area and kept inside the display.
        internal static Rect CenterOnDisplay(Size size, FSharpOption<MonitorInfo> matchValue, Unit unitVar)
        {
            FSharpOption<MonitorInfo> matchValue_1 = matchValue;
            var monitor = matchValue_1.Value;
            // Centering uses the work area, which excludes the taskbar, while size and bounds use
            // the full display.
            Rect work = monitor.workRect;
            Rect display = monitor.displayRect;
            int x;
            int width;

            int d1;
            int d2;
            d1 = size.width < display.size.width ? size.width : display.size.width;

            width = d1;

            int y;
            int height;

            d1 = size.height < display.size.height ? size.height : display.size.height;

            height = d1;

            // With a work area of 0..1920 and width 800, x is 0 + 1120 / 2 = 560.
            d1 = work.origin.x + (work.size.width - width) / 2;

            d2 = display.origin.x;
            int d3 = d1 > d2 ? d1 : d2;

            int d4 = display.origin.x + display.size.width - width;
            x = d3 < d4 ? d3 : d4;

            d1 = work.origin.y + (work.size.height - height) / 2;

            d2 = display.origin.y;
            d3 = d1 > d2 ? d1 : d2;

            d4 = display.origin.y + display.size.height - height;
            y = d3 < d4 ? d3 : d4;

            return new Rect(new WindowPoint(x, y), new Size(width, height));
        }

        // The adopted dimension: the existing logical value where it did not change, else the current value divided by the scale, floored at 1.
        internal static int ReconcileDimension(double scale, int applied, int current, int existing)
        {
            // An unchanged dimension keeps its exact logical value, so repeated adoption cannot
            // drift through rounding.
            if (current == applied)
            {
                return existing;
            }
            else
            {
                // For example, 1050 pixels at 1.5 gives a logical 700.
                int d1 = (int)Math.Round(current / scale, MidpointRounding.AwayFromZero);
                return 1 < d1 ? d1 : 1;
            }
        }
    }
}
