/*
 * Builds the Windows Forms rows for a settings page: captions, two-column row tables, copy
 * buttons, paired numeric entries, a hide-mode selector with a delay box, a pinned-width chooser
 * and an owner-drawn combo that previews tab outlines. Every builder gives its controls the same
 * vertical margin from marginPx, so captions and entries line up across rows. Controls are wired
 * to F# function values through small adapter classes that subscribe, unsubscribe and turn a
 * curried callback into a .NET event delegate. The hide-mode selector shares one mutable
 * refreshing flag between its apply step and its two change handlers, so values written while
 * reloading settings are not saved back. Builders whose controls need resyncing later return a
 * refresh function beside the control.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Numerics;

namespace Qualerel
{
    public static partial class EdgeRows
    {
        /// <summary>
        /// Vertical margin used above and below nearly every control built here. It is read from
        /// EventBindings on each access rather than cached, so a change there shows up in controls
        /// built afterwards.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static int marginPx
        {
          get
          {
            return EventBindings.ControlEventBindings.RowMarginPx;
          }
        }
  
        /// <summary>
        /// Minimum caption height, taken from the row inner height in EventBindings, so a caption
        /// is never shorter than the entry beside it.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static int captionHeightPx
        {
          get
          {
            return EventBindings.ControlEventBindings.RowInnerHeightPx;
          }
        }
  
        /// <summary>
        /// Reports the DarkMode flag as it stands at the moment of the call; no value is kept here.
        /// </summary>
        public static bool isDarkModeEnabled()
        {
            return DarkMode.darkModeEnabled;
        }

        /// caption is centered vertically in its grid row, so it is self-aligned
        /// beside the control it describes, never above it
        public static Label caption(string text)
        {
            // AutoSize lets the label take its text width, while the minimum height below keeps it
            // as tall as the row's entries. Without that, MiddleLeft would center the text in a
            // shorter box and it would sit higher than its control.
            Label label = new Label();
            label.AutoSize = true;
            label.Text = text;
            label.TextAlign = ContentAlignment.MiddleLeft;
            // Anchoring only to Left, without Top or Bottom, is what lets the grid cell center the
            // label vertically.
            label.Anchor = AnchorStyles.Left;
            label.Margin = new Padding(0, marginPx, 0, marginPx);
            label.MinimumSize = new System.Drawing.Size(0, captionHeightPx);

            return label;
        }

        /// <summary>
        /// Creates a two-column grid with a fixed number of rows: captions go in a 250-pixel first
        /// column and controls fill the rest. Callers fill it with place.
        /// </summary>
        public static TableLayoutPanel rowTable(int rows)
        {
            TableLayoutPanel table = new TableLayoutPanel();

            table.Dock = DockStyle.Top;
            table.AutoSize = true;
            table.Margin = new Padding(0);
            // FixedSize stops the grid from adding rows or columns on its own, so the row count
            // passed in is the whole capacity of the table.
            table.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;

            table.RowCount = rows;
            table.ColumnCount = 2;

            // Adds exactly `rows` auto-size row styles; with rows = 0 none are added and the table
            // has no rows.
            for (int r = 1; r <= rows; r++)
                table.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250f));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

            return table;
        }

        /// <summary>
        /// Adds the control first and then assigns its cell. The argument order is column then row,
        /// which is the reverse of the SetRow/SetColumn call order below, so callers must pass them
        /// in that order.
        /// </summary>
        public static void place(TableLayoutPanel table, Control control, int column, int row)
        {
            table.Controls.Add(control);
            table.SetRow(control, row);
            table.SetColumn(control, column);
        }

        /// <summary>
        /// Builds a right-anchored button whose text comes from the localization key. Each Click
        /// runs onClick with unit and ignores the sender and event arguments.
        /// </summary>
        public static Button copyButton(string key, FSharpFunc<Unit, Unit> onClick)
        {
            Button button = new Button();
            button.Text = Localization.getString(key);
            button.AutoSize = true;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // A fixed minimum height of 26 keeps the button the same height as the numeric boxes
            // elsewhere, while AutoSize with GrowAndShrink fits the width to the localized text.
            button.MinimumSize = new System.Drawing.Size(0, 26);
            button.Anchor = AnchorStyles.Right;
            button.Margin = new Padding(0, marginPx, 0, marginPx);

            // Subscribes a ClickHandler to the button's Click event through the
            // add/remove/delegate-factory triple that CreateEvent needs to expose a .NET event as
            // an F# observable.
            CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new ButtonClickAdder(button), new ButtonClickRemover(button), ButtonClickHandlerFactory.Instance), new ClickHandler(onClick));

            return button;
        }

        /// <summary>
        /// Puts the check box and a copy button on one row: the check box takes the stretching
        /// first column and the button sits in an auto-size second column at the right. The button
        /// is returned too, so the caller can change it later.
        /// </summary>
        public static Tuple<TableLayoutPanel, Button> pageHeader(CheckBox check, string key, FSharpFunc<Unit, Unit> onClick)
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.AutoSize = true;
            panel.Dock = DockStyle.Top;
            panel.Margin = new Padding(0);
            panel.ColumnCount = 2;
            panel.RowCount = 1;

            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            panel.Controls.Add(check, 0, 0);

            Button button = copyButton(key, onClick);
            panel.Controls.Add(button, 1, 0);

            return new Tuple<TableLayoutPanel, Button>(panel, button);
        }

        /// <summary>
        /// Creates a one-row, four-column grid for two caption/value pairs. Columns 0 and 2
        /// auto-size to their captions and columns 1 and 3 share the remaining width at 50% each.
        /// </summary>
        public static TableLayoutPanel pairTable()
        {
            TableLayoutPanel pair = new TableLayoutPanel();
            pair.AutoSize = true;
            pair.Dock = DockStyle.Fill;
            pair.Margin = new Padding(0);
            pair.ColumnCount = 4;
            pair.RowCount = 1;
            // With FixedSize, adding more controls than the four cells raises an exception instead
            // of growing the grid.
            pair.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;

            pair.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            for (int i = 1; i <= 2; i++)
            {
                pair.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                pair.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            }

            return pair;
        }

        /// <summary>
        /// Re-styles a pair table that is already filled, such as one from distancePair. It walks
        /// the caption columns 0 and 2 and expects a control in each of them and in the value
        /// column to its right; an empty cell returns null and the property assignments would fail.
        /// </summary>
        public static void preparePair(TableLayoutPanel pair)
        {
            // The F# list [0; 2] is walked by hand: the loop stops when TailOrNull of the current
            // node is null, which happens only on the empty list, so both 0 and 2 are processed.
            FSharpList<int> columns = FSharpList<int>.Cons(0, FSharpList<int>.Cons(2, FSharpList<int>.Empty));
            FSharpList<int> tail = columns.TailOrNull;

            while (tail != null)
            {
                int column = columns.HeadOrDefault;

                Control post = pair.GetControlFromPosition(column, 0);

                // The first caption gets no left margin and the second gets 30, which gaps the two
                // pairs. Example: column 0 gives Padding(0, m, 5, m), column 2 gives Padding(30,
                // m, 5, m), where m is marginPx.
                post.Margin = new Padding((column == 0 ? 0 : 30), marginPx, 5, marginPx);
    
                // The value control right of each caption gets a minimum of 50 by 26, so a narrow
                // layout cannot squeeze it below a usable size.
                pair.GetControlFromPosition(column + 1, 0).MinimumSize = new System.Drawing.Size(50, 26);
                columns = tail;
                tail = columns.TailOrNull;
            }
        }

        /// <summary>
        /// Builds a read-only drop-down list (DropDownList style) with one item per caption, in
        /// list order. It uses ChoiceComboBox so layout never reports a height below the box's real
        /// height.
        /// </summary>
        public static ComboBox choice(FSharpList<string> captions)
        {
            ComboBox combo = new ChoiceComboBox();
            combo.AutoSize = true;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            // SettingsField.apply runs before the items and the anchor are set, so anything it
            // sets on the box can still be overridden by the lines below.
            SettingsField.apply(combo);

            // Walks the F# list by hand: each pass adds the head and moves to the tail, and the
            // loop ends when the current node is the empty list, whose TailOrNull is null. An
            // empty captions list adds no items.
            FSharpList<string> tail_3 = captions;
            FSharpList<string> tail_4 = tail_3.TailOrNull;

            while (tail_4 != null)
            {
                string caption = tail_3.HeadOrDefault;
                int _ = combo.Items.Add(caption);
                tail_3 = tail_4;
                tail_4 = tail_3.TailOrNull;
            }

            combo.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            combo.Margin = new Padding(0, marginPx, 0, marginPx);
            return combo;
        }

        /// <summary>
        /// Sets the box's minimum width to the widest item text plus a DPI-scaled 28, and makes the
        /// drop-down at least that wide. Example: if the widest item measures 120 and px(28) yields
        /// 28, the minimum becomes 148; a box already 200 wide keeps a 200-wide drop-down.
        /// </summary>
        public static void fitChoiceWidth(ComboBox combo)
        {
            // Measures every item with ItemWidthMeasure and folds with MaxIntOperator from a seed
            // of 0, so an empty list gives 0 and the result is just the scaled padding.
            int widest = SeqModule.Fold<int, int>(MaxIntOperator.Instance, 0, SeqModule.Map<object, int>(new ItemWidthMeasure(combo), SeqModule.Cast<object>(combo.Items)));

            int width = widest + SettingsDpi.px(28);
            ((Control)combo).MinimumSize = new System.Drawing.Size(width, 0);
            combo.DropDownWidth = Math.Max(((Control)combo).Width, width);
        }

        /// <summary>
        /// Builds the hide-mode selector with a millisecond delay box beside it. It returns the
        /// panel and a refresh function that reloads both controls from read without triggering a
        /// save. read supplies the stored (mode, delay) pair and save takes the mode, then the
        /// delay.
        /// </summary>
        public static Tuple<TableLayoutPanel, FSharpFunc<Unit, Unit>> hideTabsControls(FSharpFunc<Unit, Tuple<string, int>> read, FSharpFunc<string, FSharpFunc<int, Unit>> save)
        {
            // Each entry pairs the stored mode value with the localization key of its caption. The
            // list order fixes the combo index of each mode, and the change handler maps indexes
            // back through this same list.
            FSharpList<Tuple<string, string>> modes = ListModule.OfArray<Tuple<string, string>>(new Tuple<string, string>[]
            {
                new Tuple<string, string>("never", "HideTabsNever"),
                new Tuple<string, string>("down", "HideTabsWhenDown"),
                new Tuple<string, string>("doubleclick", "HideTabsOnClick")
            });

            ComboBox combo = choice(ListModule.Map<Tuple<string, string>, string>(HideModeCaptionMapper.Instance, modes));
            fitChoiceWidth(combo);
            // Each time the list drops down, its width is measured again, so captions that changed
            // since construction still fit.
            CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new ComboDropDownAdder(combo), new ComboDropDownRemover(combo), ComboDropDownHandlerFactory.Instance), new ComboWidthRefresher(combo));

            SettingsNumericUpDown delay = SettingsNumericUpDown.Create();
            // The delay range is 0 to 10000, the same bounds that ApplyHideTabsMode clamps stored
            // values to before showing them.
            delay.Minimum = new Decimal(0, 0, 0, false, 0);
            delay.Maximum = new Decimal(10000, 0, 0, false, 0);
            delay.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            delay.Margin = new Padding(0, marginPx, 0, marginPx);

            Label delayCaption = caption(Localization.getString("HideTabsDelayMilliseconds"));
            // The extra 10-pixel left margin separates the delay caption from the combo in the
            // column before it.
            delayCaption.Margin = new Padding(10, marginPx, 5, marginPx);

            // The caption and the delay box share a nested cell, so both can be enabled or
            // disabled together through cell.Enabled.
            TableLayoutPanel cell = new TableLayoutPanel();
            cell.ColumnCount = 2;
            cell.RowCount = 1;
            cell.Dock = DockStyle.Fill;
            cell.Margin = new Padding(0);
            cell.AutoSize = true;
            cell.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            cell.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            cell.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            cell.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            cell.Controls.Add(delayCaption, 0, 0);
            cell.Controls.Add(delay, 1, 0);

            TableLayoutPanel panel = new TableLayoutPanel();
            panel.ColumnCount = 2;
            panel.RowCount = 1;
            panel.Margin = new Padding(0);
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // The combo gets 60% of the width and the delay cell 40%.
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60f));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.Controls.Add(combo, 0, 0);
            panel.Controls.Add(cell, 1, 0);

            // Shared flag: it is true while ApplyHideTabsMode writes the controls, and both change
            // handlers skip saving while it is set. Without it, loading settings would fire
            // SelectedIndexChanged and ValueChanged and write the loaded values straight back.
            FSharpRef<bool> refreshing = new FSharpRef<bool>(false);
            FSharpFunc<Unit, Unit> refresh = new HideTabsApply(read, modes, combo, delay, cell, refreshing);
            // Loads the stored values once before the change handlers are attached below, so this
            // first fill cannot reach save even apart from the flag.
            ApplyHideTabsMode(read, modes, combo, delay, cell, refreshing, null);

            CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new ComboSelectionAdder(combo), new ComboSelectionRemover(combo), ComboSelectionHandlerFactory.Instance), new ModeChangedHandler(read, save, modes, combo, cell, refreshing));
            CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new NumericValueAdder(delay), new NumericValueRemover(delay), NumericValueHandlerFactory.Instance), new DelayChangedHandler(read, save, delay, refreshing));

            // The default delay is whatever hideSettings yields for an empty settings object on
            // the top edge. It feeds the delay box's reset item, shown as invariant-culture text,
            // so every hide-mode selector offers the same reset value.
            int defaultDelay = TabEdgeSettings.hideSettings(new Newtonsoft.Json.Linq.JObject(), TabEdges.Edge.Top).Item2;
            string defaultText = defaultDelay.ToString((string)null, CultureInfo.InvariantCulture);
            // The reset action writes the default straight to Value. That value must lie within 0
            // to 10000, or the NumericUpDown setter throws.
            delay.SetNumericMenu(FSharpOption<Tuple<string, FSharpFunc<Unit, Unit>>>.Some(new Tuple<string, FSharpFunc<Unit, Unit>>(defaultText, new DelayResetAction(delay, defaultDelay))));

            return new Tuple<TableLayoutPanel, FSharpFunc<Unit, Unit>>(panel, refresh);
        }

        /// <summary>
        /// Creates the standard numeric entry used in distance pairs, limited to 1 to 1000 and
        /// stretched across its cell.
        /// </summary>
        public static SettingsNumericUpDown number()
        {
            SettingsNumericUpDown value = SettingsNumericUpDown.Create();
            value.Minimum = new Decimal(1, 0, 0, false, 0);
            value.Maximum = new Decimal(1000, 0, 0, false, 0);
            value.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            value.Margin = new Padding(0, marginPx, 0, marginPx);
            return value;
        }

        /// <summary>
        /// Clamps value into the box's own range before assigning it, so out-of-range settings
        /// never make the Value setter throw. Example: with bounds 1 to 1000, 1500 becomes 1000 and
        /// -3 becomes 1. The decimal bounds are cast to int, so fractional bounds are truncated.
        /// </summary>
        public static void setNumber(NumericUpDown n, int value)
        {
            int minimum = (int)n.Minimum;
            int maximum = (int)n.Maximum;
            n.Value = Convert.ToDecimal(Math.Max(minimum, Math.Min(maximum, value)));
        }
  
        /// <summary>
        /// Maps a shape name, after TabShape.normalize, to the localization key of its caption. Any
        /// name that matches none of the listed cases, including an unknown one, gets the S-curve
        /// caption key.
        /// </summary>
        public static string shapeCaption(string shape)
        {
            switch (TabShape.normalize(shape))
            {
                case "Strong rounded vertical line": return "TabShapeStrong";
                case "Trapezoid": return "TabShapeSlant";
                case "Rounded vertical line": return "TabShapeRounded";
                case "Angular vertical line": return "TabShapeAngular";
                case "Left-cut trapezoid": return "TabShapeCutLeft";
                case "Right-cut trapezoid": return "TabShapeCutRight";
                case "Rectangle": return "TabShapeRectangle";
                case "Rounded rectangle": return "TabShapeRoundedRectangle";
                case "Strong rounded rectangle": return "TabShapeStrongRoundedRectangle";
                case "Angular rectangle": return "TabShapeAngularRectangle";
                default: return "TabShapeSCurve";
            }
        }

        /// <summary>
        /// Returns the outline segments for a preview of one shape on the given edge. Side edges
        /// whose text runs horizontally use sideOutline. Every other case uses the vertical
        /// outline, whose tip and base rows depend on whether the tab points down into the strip.
        /// </summary>
        public static FSharpList<TabShape.Segment> previewOutline(TabEdges.Edge edge, FSharpOption<TabEdges.SideText> orientation, bool inside, string shape, float width, float height, float band)
        {
            // This branch applies only to edges that do not run horizontally and whose orientation
            // is exactly Some Horizontal; None or any other orientation falls through to the
            // vertical outline below.
            if (!TabEdges.runsHorizontally(edge) && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<TabEdges.SideText>>(orientation, FSharpOption<TabEdges.SideText>.Some(TabEdges.SideText.Horizontal)))
            {
                bool isLeft = edge.Equals(TabEdges.Edge.Left, LanguagePrimitives.GenericEqualityComparer);
                // The side flag is the exclusive-or of isLeft and inside: a left edge drawn
                // outside and a right edge drawn inside both pass true.
                return TabShape.sideOutline(shape, width, height, isLeft != inside, band);
            }

            // On the top edge, inside means flipped; on every other edge, including side edges
            // that reach this line, flipped means not inside.
            bool flipped = edge.Equals(TabEdges.Edge.Top, LanguagePrimitives.GenericEqualityComparer) ? inside : !inside;
            // Flipped puts the tip one pixel above the box and the base on the last row. Example:
            // with height 20, flipped gives tipY -1 and baseY 19, unflipped gives tipY 20 and
            // baseY 0.
            float tipY = flipped ? -1f : height;
            float baseY = flipped ? height - 1f : 0f;
            return TabShape.outline(shape, width, tipY, baseY, band);
        }

        /// <summary>
        /// Builds an owner-drawn combo whose items each draw a shape preview beside their text. It
        /// returns the combo with a function that recomputes the drop-down size. shapes and overlap
        /// are read through functions, so each draw can pick up current values.
        /// </summary>
        public static Tuple<DarkMode.PreviewComboBox, FSharpFunc<Unit, Unit>> shapeCombo(TabEdges.Edge edge, FSharpFunc<Unit, FSharpList<Tuple<FSharpOption<TabEdges.SideText>, string>>> shapes, FSharpFunc<Unit, int> overlap)
        {
            DarkMode.PreviewComboBox combo = new DarkMode.PreviewComboBox();
            bool sideways = !TabEdges.runsHorizontally(edge);
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            // OwnerDrawVariable makes the combo raise MeasureItem for each item, which
            // ItemHeightSetter answers with a DPI-scaled 30. The ItemHeight of 20 set here is only
            // a starting value.
            combo.DrawMode = DrawMode.OwnerDrawVariable;
            combo.ItemHeight = 20;
            CommonExtensions.AddToObservable<MeasureItemEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<MeasureItemEventHandler, MeasureItemEventArgs>(new MeasureSubscriber(combo), new MeasureUnsubscriber(combo), MeasureHandlerFactory.Instance), ItemHeightSetter.Instance);
            // IntegralHeight is turned off so the explicit DropDownHeight from RefreshComboLayout
            // is used as given, instead of being rounded to whole items.
            combo.IntegralHeight = false;
            FSharpFunc<Unit, Unit> refresh = new ComboPreviewRefresher(combo);
            // The drop-down size is recomputed each time the list opens, so items added after
            // construction are covered. The returned refresh does the same work on demand.
            CommonExtensions.AddToObservable<EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new PreviewComboDropDownAdder(combo), new PreviewComboDropDownRemover(combo), PreviewComboDropDownHandlerFactory.Instance), new ComboRefreshHandler(combo));
            combo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            combo.Margin = new Padding(0, marginPx, 0, marginPx);
            // PreviewDrawer receives the edge, the shapes and overlap functions, the combo and the
            // sideways flag, and handles every DrawItem.
            CommonExtensions.AddToObservable<DrawItemEventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<DrawItemEventHandler, DrawItemEventArgs>(new DrawSubscriber(combo), new DrawUnsubscriber(combo), DrawHandlerFactory.Instance), new PreviewDrawer(edge, shapes, overlap, combo, sideways));
            return new Tuple<DarkMode.PreviewComboBox, FSharpFunc<Unit, Unit>>(combo, refresh);
        }

        /// <summary>
        /// Builds the row that chooses between icon-only pinned tabs and a given pixel width. The
        /// two radio buttons share one panel, so Windows Forms keeps at most one of them checked;
        /// neither is checked here, and the caller must set the initial state.
        /// </summary>
        public static PinnedWidth pinnedWidth()
        {
            RadioButton iconOnly = new RadioButton();
            RadioButton specify = new RadioButton();
            SettingsNumericUpDown width = SettingsNumericUpDown.Create();
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.ColumnCount = 3;
            panel.RowCount = 1;
            panel.Dock = DockStyle.Fill;
            panel.Margin = new Padding(0, marginPx, 0, marginPx);
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            iconOnly.Text = Localization.getString("PinnedWidthIconOnly");
            iconOnly.AutoSize = true;
            iconOnly.Margin = new Padding(0, 0, 10, 3);
            iconOnly.Anchor = AnchorStyles.Left;
            specify.Text = Localization.getString("PinnedWidthSpecify");
            specify.AutoSize = true;
            specify.Margin = new Padding(0, 0, 5, 3);
            specify.Anchor = AnchorStyles.Left;
            // The width box allows 50 to 500 and starts at 90. A caller that loads a stored width
            // outside this range must clamp it, for example with setNumber.
            width.Minimum = new Decimal(50, 0, 0, false, 0);
            width.Maximum = new Decimal(500, 0, 0, false, 0);
            width.Value = new Decimal(90, 0, 0, false, 0);
            width.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            width.Margin = new Padding(0);
            panel.Controls.Add(iconOnly, 0, 0);
            panel.Controls.Add(specify, 1, 0);
            panel.Controls.Add(width, 2, 0);
            return new PinnedWidth(panel, iconOnly, specify, width);
        }

        /// caption/numeric-entry pair; resetValue populates the entry's right-click Reset-to-default item too
        public static DistancePair distancePair(string firstCaption, string secondCaption, int resetValue)
        {
            // Builds the pair table and fills it with a caption in column 0 and its entry in
            // column 1, then a second caption in column 2 and its entry in column 3. Both entries
            // share the same reset value.
            TableLayoutPanel panel = pairTable();
            return new DistancePair(panel, CreateNumberRow(resetValue, panel, firstCaption, 0), CreateNumberRow(resetValue, panel, secondCaption, 2));
        }

        /// <summary>
        /// Reloads the selector from read: the combo selects the matching mode, the delay is
        /// clamped into 0 to 10000 and the delay cell is enabled only for "down". refreshing is
        /// raised for the duration, so the change events these writes cause do not save, and the
        /// finally block clears it even if read throws.
        /// </summary>
        internal static void ApplyHideTabsMode(FSharpFunc<Unit, Tuple<string, int>> read, FSharpList<Tuple<string, string>> modes, ComboBox combo, SettingsNumericUpDown delay, TableLayoutPanel cell, FSharpRef<bool> refreshing, Unit unitVar0)
        {
            refreshing.contents = true;
            try
            {
                Tuple<string, int> settings = read.Invoke(null);
                string rawMode = settings.Item1;
                int currentDelay = settings.Item2;
                string mode = TabEdgeSettings.normalizeHideMode(rawMode);
                // Finds the first mode whose stored value equals the normalized mode; if none
                // matches, index 0 is used. Example: a normalized "doubleclick" selects index 2,
                // while an unknown value selects "never" at index 0.
                combo.SelectedIndex = OptionModule.DefaultValue<int>(0, ListModule.TryFindIndex<Tuple<string, string>>(new ModeMatcher(mode), modes));
                // Clamps the stored delay before the assignment, since Value throws outside the
                // box's range. Example: 20000 is shown as 10000 and -5 as 0.
                delay.Value = Convert.ToDecimal(Math.Max(0, Math.Min(10000, currentDelay)));
                cell.Enabled = string.Equals(mode, "down");
            }
            finally
            {
                refreshing.contents = false;
            }
        }

        /// <summary>
        /// Returns the larger of a DPI-scaled 30 and the height the combo reports for that item.
        /// RefreshComboLayout uses this per item so no item is counted shorter than the height
        /// ItemHeightSetter sets.
        /// </summary>
        internal static int MeasureItemHeight(DarkMode.PreviewComboBox combo, int item)
        {
            int defaultHeight = SettingsDpi.px(30);
            int item2 = combo.GetItemHeight(item);
            return defaultHeight >= item2 ? defaultHeight : item2;
        }

        /// <summary>
        /// Sizes the drop-down to show every item without scrolling. Its width covers the widest
        /// text plus a DPI-scaled 140, which leaves room for the preview that DrawTabPreviewItem
        /// draws before the text.
        /// </summary>
        internal static void RefreshComboLayout(DarkMode.PreviewComboBox combo, Unit unitVar)
        {
            // MaxDropDownItems must be at least 1, so an empty list still gets 1.
            combo.MaxDropDownItems = Math.Max(1, combo.Items.Count);

            int height = 0;
            // Sums the per-item heights; checked arithmetic throws OverflowException instead of
            // wrapping if the total ever passes int.MaxValue. Example: three items at 30 each give
            // 90, plus px(4).
            for (int i = 0; i < combo.Items.Count; i++)
            {
                height = checked(height + MeasureItemHeight(combo, i));
            }
            combo.DropDownHeight = height + SettingsDpi.px(4);

            // Text widths come from ItemTextWidth and are folded with MaxWidthFolder from a seed
            // of 0, so an empty list gives width 0 plus the padding.
            int max = SeqModule.Fold<int, int>(MaxWidthFolder.Instance, 0, SeqModule.Map<object, int>(new ItemTextWidth(combo), SeqModule.Cast<object>(combo.Items)));

            int val = combo.Width;
            int val2 = max + SettingsDpi.px(140);
            combo.DropDownWidth = Math.Max(val, val2);
        }

        /// <summary>
        /// Draws one combo item: a shape preview at the left, then the item text, vertically
        /// centered and cut with an ellipsis. e.Index must be a valid index into both listed and
        /// combo.Items, and the two are expected to line up entry by entry.
        /// </summary>
        internal static void DrawTabPreviewItem(TabEdges.Edge edge, FSharpFunc<Unit, int> overlap, DarkMode.PreviewComboBox combo, bool sideways, DrawItemEventArgs e, bool darkOn, Color background, FSharpList<Tuple<FSharpOption<TabEdges.SideText>, string>> listed, Unit unitVar)
        {
            // Dark mode swaps in the dark text color; otherwise the system fore color of the item
            // state is used.
            Color textColor = darkOn ? DarkMode.darkText : e.ForeColor;
            // Padding is a sixth of the item height, at least 2; the preview takes what is left,
            // at least 4. Example: height 30 gives pad 5 and previewHeight 30 - 10 - 1 = 19.
            int pad = Math.Max(e.Bounds.Height / 6, 2);
            int previewHeight = Math.Max(e.Bounds.Height - 2 * pad - 1, 4);

            // ComboBoxEdit marks the drawing of the closed box's selected-item area rather than a
            // row of the open list.
            bool comboEdit = (e.State & DrawItemState.ComboBoxEdit) != DrawItemState.None;

            Tuple<FSharpOption<TabEdges.SideText>, string> entry = listed[e.Index];
            string shape = entry.Item2;
            FSharpOption<TabEdges.SideText> orientation = entry.Item1;

            // On a side edge, an entry whose orientation is Some Horizontal is drawn as a side
            // shape, one pixel taller at the top and bottom. Any other entry on a side edge is
            // drawn as if on the top edge.
            bool horizontalSide = sideways && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<TabEdges.SideText>>(orientation, FSharpOption<TabEdges.SideText>.Some(TabEdges.SideText.Horizontal));
            bool flat = sideways && !horizontalSide;
            int grow = horizontalSide ? 1 : 0;
            TabEdges.Edge previewEdge = flat ? TabEdges.Edge.Top : edge;

            int left = e.Bounds.Left + pad + 2;
            int top = e.Bounds.Top + pad - grow;
            int height = previewHeight + 2 * grow;
            // List rows draw the preview at scale 2. The closed box and horizontal side shapes use
            // scale 1, which keeps them within the smaller space.
            int scale = (comboEdit || horizontalSide) ? 1 : 2;

            // drawTabShapePreview returns the width it drew, and that width decides where the text
            // starts. The third argument is always false here.
            int drawnWidth = drawTabShapePreview(previewEdge, orientation, false, e.Graphics, shape, left, top, height, scale, overlap.Invoke(null), textColor, background);

            // Example: with bounds left L and width 200, pad 5 and a preview 40 wide, the text
            // starts at L + 5 + 2 + 40 + 10 = L + 57 and is 200 - 40 - 20 - 2 = 138 wide. A
            // negative width is raised to 0.
            int textLeft = e.Bounds.Left + pad + 2 + drawnWidth + pad * 2;
            int textWidth = Math.Max(e.Bounds.Width - drawnWidth - pad * 4 - 2, 0);
            Rectangle bounds = new Rectangle(textLeft, e.Bounds.Top, textWidth, e.Bounds.Height);

            TextRenderer.DrawText(e.Graphics, combo.Items[e.Index].ToString(), e.Font, bounds, textColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// Adds one caption/entry pair to row 0 of tbl: the caption in the given column and the
        /// entry in the next. The entry's right-click menu gets a reset item labeled with
        /// resetValue in invariant culture.
        /// </summary>
        internal static SettingsNumericUpDown CreateNumberRow(int resetValue, TableLayoutPanel tbl, string text, int column)
        {
            SettingsNumericUpDown value = number();

            string resetText = resetValue.ToString((string)null, CultureInfo.InvariantCulture);
            // The reset item writes resetValue directly. It must lie within the entry's 1 to 1000
            // range, or the Value setter throws.
            value.SetNumericMenu(FSharpOption<Tuple<string, FSharpFunc<Unit, Unit>>>.Some(new Tuple<string, FSharpFunc<Unit, Unit>>(resetText, new DelayResetter(resetValue, value))));

            tbl.Controls.Add(caption(text), column, 0);
            tbl.Controls.Add(value, column + 1, 0);

            return value;
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ButtonClickInvoker
        {
            /// <summary>
            /// Curried handler that receives the sender and then the event arguments.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ButtonClickInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// Matches the EventHandler signature and passes both arguments to the curried callback
            /// in one InvokeFast call.
            /// </summary>
            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Click handler for copyButton: it discards the EventArgs and runs the stored action with
        /// unit.
        /// </summary>
        [Serializable]
        internal sealed class ClickHandler : FSharpFunc<EventArgs, Unit>
        {
            public FSharpFunc<Unit, Unit> onClick;

            [DebuggerNonUserCode]
            internal ClickHandler(FSharpFunc<Unit, Unit> onClick)
            {
                this.onClick = onClick;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                return onClick.Invoke(null);
            }
        }

        /// <summary>
        /// Measures the total width the control in the given column of row 0 would need: its
        /// preferred width with no size limit, plus its left and right margins. A null cell makes
        /// the call fail, so the column must be filled first.
        /// </summary>
        [Serializable]
        internal sealed class ColumnWidthMeasure : FSharpFunc<TableLayoutPanel, int>
        {
            public int column;

            [DebuggerNonUserCode]
            internal ColumnWidthMeasure(int column)
            {
                this.column = column;
            }

            public override int Invoke(TableLayoutPanel pair)
            {
                Control control = pair.GetControlFromPosition(column, 0);
                System.Drawing.Size preferred = control.GetPreferredSize(System.Drawing.Size.Empty);
                return preferred.Width + control.Margin.Horizontal;
            }
        }

        /// <summary>
        /// Subscriber half of the pair that exposes a TableLayoutPanel's Layout event as an
        /// observable; LayoutUnsubscriber is the matching removal.
        /// </summary>
        [Serializable]
        internal sealed class LayoutSubscriber : FSharpFunc<LayoutEventHandler, Unit>
        {
            public TableLayoutPanel pair;

            [DebuggerNonUserCode]
            internal LayoutSubscriber(TableLayoutPanel pair)
            {
                this.pair = pair;
            }

            public override Unit Invoke(LayoutEventHandler eventDelegate)
            {
                pair.Layout += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class LayoutUnsubscriber : FSharpFunc<LayoutEventHandler, Unit>
        {
            public TableLayoutPanel pair;

            [DebuggerNonUserCode]
            internal LayoutUnsubscriber(TableLayoutPanel pair)
            {
                this.pair = pair;
            }

            public override Unit Invoke(LayoutEventHandler eventDelegate)
            {
                pair.Layout -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class LayoutEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback;

            public LayoutEventAdapter(FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, LayoutEventArgs delegateArg1)
            {
                FSharpFunc<object, LayoutEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Wraps a curried callback in a LayoutEventAdapter and returns its Invoke as a
        /// LayoutEventHandler. A single shared Instance is used because the factory has no state.
        /// </summary>
        [Serializable]
        internal sealed class LayoutHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>>, LayoutEventHandler>
        {
            [DebuggerNonUserCode]
            internal LayoutHandlerFactory()
            {
            }

            public override LayoutEventHandler Invoke(FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback)
            {
                return new LayoutEventHandler(new LayoutEventAdapter(callback).Invoke);
            }

            internal static readonly LayoutHandlerFactory Instance = new LayoutHandlerFactory();
        }

        /// <summary>
        /// On each Layout event, passes every pair table and the shared flag to SyncCaptionWidths.
        /// The flag object is shared, not copied, so each handler given the same reference sees the
        /// same value.
        /// </summary>
        [Serializable]
        internal sealed class CaptionWidthSyncHandler : FSharpFunc<LayoutEventArgs, Unit>
        {
            public IEnumerable<TableLayoutPanel> pairs;

            public FSharpRef<bool> syncingCaptionWidths;

            [DebuggerNonUserCode]
            internal CaptionWidthSyncHandler(IEnumerable<TableLayoutPanel> pairs, FSharpRef<bool> syncingCaptionWidths)
            {
                this.pairs = pairs;
                this.syncingCaptionWidths = syncingCaptionWidths;
            }

            public override Unit Invoke(LayoutEventArgs _arg1)
            {
                EdgeRows.SyncCaptionWidths(pairs, syncingCaptionWidths, null);
                return null;
            }
        }

        /// <summary>
        /// Keeps the reported preferred height from falling below the box's real Height, so an
        /// auto-sizing layout does not clip the box or move it out of line with its caption. The
        /// width is passed through unchanged.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal class ChoiceComboBox : ComboBox
        {
            public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                System.Drawing.Size size = base.GetPreferredSize(proposedSize);
                int item = size.Width;
                int item2 = size.Height;
                int num = this.Height;
                if (item2 < num)
                {
                    return new System.Drawing.Size(item, num);
                }
                return new System.Drawing.Size(item, item2);
            }
        }

        /// <summary>
        /// Measures one item's text in the combo's font. A null item counts as an empty string,
        /// formattable items are formatted with invariant culture, and all others use ToString.
        /// </summary>
        [Serializable]
        internal sealed class ItemWidthMeasure : FSharpFunc<object, int>
        {
            public ComboBox combo;

            [DebuggerNonUserCode]
            internal ItemWidthMeasure(ComboBox combo)
            {
                this.combo = combo;
            }

            public override int Invoke(object item)
            {
                string text = item == null ? "" : (item is IFormattable formattable ? formattable.ToString((string)null, CultureInfo.InvariantCulture) : item.ToString());
                System.Drawing.Size size = TextRenderer.MeasureText(text, combo.Font);
                return size.Width;
            }
        }

        /// <summary>
        /// Folding step that keeps the larger of two ints; equal inputs return the first.
        /// </summary>
        [Serializable]
        internal sealed class MaxIntOperator : OptimizedClosures.FSharpFunc<int, int, int>
        {
            [DebuggerNonUserCode]
            internal MaxIntOperator()
            {
            }

            public override int Invoke(int e1, int e2)
            {
                return e1 < e2 ? e2 : e1;
            }

            internal static readonly MaxIntOperator Instance = new MaxIntOperator();
        }

        /// <summary>
        /// Turns a (stored value, key) mode entry into its localized caption, so the combo shows
        /// captions in the same order as the mode list.
        /// </summary>
        [Serializable]
        internal sealed class HideModeCaptionMapper : FSharpFunc<Tuple<string, string>, string>
        {
            [DebuggerNonUserCode]
            internal HideModeCaptionMapper()
            {
            }

            public override string Invoke(Tuple<string, string> x)
            {
                return Localization.getString(x.Item2);
            }

            internal static readonly HideModeCaptionMapper Instance = new HideModeCaptionMapper();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ComboDropDownInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ComboDropDownInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// On each drop-down, measures the hide-mode combo again so its width follows the current
        /// item texts.
        /// </summary>
        [Serializable]
        internal sealed class ComboWidthRefresher : FSharpFunc<EventArgs, Unit>
        {
            public ComboBox combo;

            [DebuggerNonUserCode]
            internal ComboWidthRefresher(ComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                EdgeRows.fitChoiceWidth(combo);
                return null;
            }
        }

        /// <summary>
        /// Function form of ApplyHideTabsMode bound to one selector's controls and flag.
        /// hideTabsControls returns it so the caller can reload the selector after the settings
        /// change elsewhere.
        /// </summary>
        [Serializable]
        internal sealed class HideTabsApply : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Unit, Tuple<string, int>> read;

            public FSharpList<Tuple<string, string>> modes;

            public ComboBox combo;

            public SettingsNumericUpDown delay;

            public TableLayoutPanel cell;

            public FSharpRef<bool> refreshing;

            [DebuggerNonUserCode]
            internal HideTabsApply(FSharpFunc<Unit, Tuple<string, int>> read, FSharpList<Tuple<string, string>> modes, ComboBox combo, SettingsNumericUpDown delay, TableLayoutPanel cell, FSharpRef<bool> refreshing)
            {
                this.read = read;
                this.modes = modes;
                this.combo = combo;
                this.delay = delay;
                this.cell = cell;
                this.refreshing = refreshing;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                EdgeRows.ApplyHideTabsMode(read, modes, combo, delay, cell, refreshing, unitVar0);
                return null;
            }
        }

        /// <summary>
        /// Matches a mode entry by its stored value only, with ordinal, case-sensitive string
        /// equality.
        /// </summary>
        [Serializable]
        internal sealed class ModeMatcher : FSharpFunc<Tuple<string, string>, bool>
        {
            public string mode;

            [DebuggerNonUserCode]
            internal ModeMatcher(string mode)
            {
                this.mode = mode;
            }

            public override bool Invoke(Tuple<string, string> tupledArg)
            {
                return string.Equals(tupledArg.Item1, mode);
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ComboSelectionInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ComboSelectionInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Handles a new selection in the hide-mode combo. Outside a refresh and with a real
        /// selection, it saves the picked mode together with the currently stored delay, but only
        /// if the mode differs from the stored one. It then enables the delay cell only for "down".
        /// </summary>
        [Serializable]
        internal sealed class ModeChangedHandler : FSharpFunc<EventArgs, Unit>
        {
            public FSharpFunc<Unit, Tuple<string, int>> read;

            public FSharpFunc<string, FSharpFunc<int, Unit>> save;

            public FSharpList<Tuple<string, string>> modes;

            public ComboBox combo;

            public TableLayoutPanel cell;

            public FSharpRef<bool> refreshing;

            [DebuggerNonUserCode]
            internal ModeChangedHandler(FSharpFunc<Unit, Tuple<string, int>> read, FSharpFunc<string, FSharpFunc<int, Unit>> save, FSharpList<Tuple<string, string>> modes, ComboBox combo, TableLayoutPanel cell, FSharpRef<bool> refreshing)
            {
                this.read = read;
                this.save = save;
                this.modes = modes;
                this.combo = combo;
                this.cell = cell;
                this.refreshing = refreshing;
            }

            public override Unit Invoke(EventArgs _arg3)
            {
                // SelectedIndex is -1 when nothing is selected, and modes would throw on that
                // index, so the check must come before the lookup.
                if (!refreshing.contents && combo.SelectedIndex >= 0)
                {
                    string picked = modes[combo.SelectedIndex].Item1;
                    Tuple<string, int> settings = read.Invoke(null);
                    int currentDelay = settings.Item2;
                    string saved = settings.Item1;
                    if (!string.Equals(picked, saved))
                    {
                        FSharpFunc<string, int>.InvokeFast<Unit>(save, picked, currentDelay);
                    }
                    // The enable state is updated even when nothing was saved, so reselecting the
                    // stored mode still corrects the cell.
                    cell.Enabled = string.Equals(picked, "down");
                }
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DelayEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public DelayEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Handles a change of the delay value. Outside a refresh it saves when the whole-number
        /// value differs from the stored delay, keeping the stored mode rather than the combo's
        /// current selection.
        /// </summary>
        [Serializable]
        internal sealed class DelayChangedHandler : FSharpFunc<EventArgs, Unit>
        {
            public FSharpFunc<Unit, Tuple<string, int>> read;

            public FSharpFunc<string, FSharpFunc<int, Unit>> save;

            public SettingsNumericUpDown delay;

            public FSharpRef<bool> refreshing;

            [DebuggerNonUserCode]
            internal DelayChangedHandler(FSharpFunc<Unit, Tuple<string, int>> read, FSharpFunc<string, FSharpFunc<int, Unit>> save, SettingsNumericUpDown delay, FSharpRef<bool> refreshing)
            {
                this.read = read;
                this.save = save;
                this.delay = delay;
                this.refreshing = refreshing;
            }

            public override Unit Invoke(EventArgs _arg4)
            {
                if (!refreshing.contents)
                {
                    Tuple<string, int> settings = read.Invoke(null);
                    int savedDelay = settings.Item2;
                    string mode = settings.Item1;
                    // The decimal value is cast to int, so only changes in the whole number of
                    // milliseconds count; the bounds 0 to 10000 keep the cast in range.
                    if ((int)delay.Value != savedDelay)
                    {
                        return FSharpFunc<string, int>.InvokeFast<Unit>(save, mode, (int)delay.Value);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Reset item action for the delay box: it writes the default delay, and the resulting
        /// ValueChanged then goes through DelayChangedHandler like any user edit.
        /// </summary>
        [Serializable]
        internal sealed class DelayResetAction : FSharpFunc<Unit, Unit>
        {
            public SettingsNumericUpDown delay;

            public int defaultDelay;

            [DebuggerNonUserCode]
            internal DelayResetAction(SettingsNumericUpDown delay, int defaultDelay)
            {
                this.delay = delay;
                this.defaultDelay = defaultDelay;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                delay.Value = Convert.ToDecimal(defaultDelay);
                return null;
            }
        }

        /// <summary>
        /// Adds a MeasureItem handler to the preview combo; MeasureUnsubscriber removes it again.
        /// </summary>
        [Serializable]
        internal sealed class MeasureSubscriber : FSharpFunc<MeasureItemEventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal MeasureSubscriber(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(MeasureItemEventHandler eventDelegate)
            {
                combo.MeasureItem += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MeasureUnsubscriber : FSharpFunc<MeasureItemEventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal MeasureUnsubscriber(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(MeasureItemEventHandler eventDelegate)
            {
                combo.MeasureItem -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MeasureEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback;

            public MeasureEventAdapter(FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, MeasureItemEventArgs delegateArg1)
            {
                FSharpFunc<object, MeasureItemEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class MeasureHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>>, MeasureItemEventHandler>
        {
            [DebuggerNonUserCode]
            internal MeasureHandlerFactory()
            {
            }

            public override MeasureItemEventHandler Invoke(FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback)
            {
                return new MeasureItemEventHandler(new MeasureEventAdapter(callback).Invoke);
            }

            internal static readonly MeasureHandlerFactory Instance = new MeasureHandlerFactory();
        }

        /// <summary>
        /// Gives every measured item the DPI-scaled height of 30, whatever item is being measured.
        /// </summary>
        [Serializable]
        internal sealed class ItemHeightSetter : FSharpFunc<MeasureItemEventArgs, Unit>
        {
            [DebuggerNonUserCode]
            internal ItemHeightSetter()
            {
            }

            public override Unit Invoke(MeasureItemEventArgs e)
            {
                e.ItemHeight = SettingsDpi.px(30);
                return null;
            }

            internal static readonly ItemHeightSetter Instance = new ItemHeightSetter();
        }

        /// <summary>
        /// The refresh function returned by shapeCombo. Each call recomputes the drop-down size
        /// from the current items.
        /// </summary>
        [Serializable]
        internal sealed class ComboPreviewRefresher : FSharpFunc<Unit, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal ComboPreviewRefresher(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                EdgeRows.RefreshComboLayout(combo, unitVar0);
                return null;
            }
        }

        /// <summary>
        /// Measures an item's text in the preview combo's font, with the same null, IFormattable
        /// and ToString rules as ItemWidthMeasure.
        /// </summary>
        [Serializable]
        internal sealed class ItemTextWidth : FSharpFunc<object, int>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal ItemTextWidth(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override int Invoke(object item)
            {
                string text = item == null ? "" : (item is IFormattable formattable ? formattable.ToString((string)null, CultureInfo.InvariantCulture) : item.ToString());
                System.Drawing.Size size = TextRenderer.MeasureText(text, combo.Font);
                return size.Width;
            }
        }

        /// <summary>
        /// Folding step for the widest item text: keeps the larger of two ints, starting from the
        /// caller's seed.
        /// </summary>
        [Serializable]
        internal sealed class MaxWidthFolder : OptimizedClosures.FSharpFunc<int, int, int>
        {
            [DebuggerNonUserCode]
            internal MaxWidthFolder()
            {
            }

            public override int Invoke(int e1, int e2)
            {
                return e1 < e2 ? e2 : e1;
            }

            internal static readonly MaxWidthFolder Instance = new MaxWidthFolder();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ComboEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ComboEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Runs on each drop-down of the preview combo, so its list size matches the items at the
        /// moment it opens.
        /// </summary>
        [Serializable]
        internal sealed class ComboRefreshHandler : FSharpFunc<EventArgs, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal ComboRefreshHandler(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                EdgeRows.RefreshComboLayout(combo, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class DrawSubscriber : FSharpFunc<DrawItemEventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal DrawSubscriber(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(DrawItemEventHandler eventDelegate)
            {
                combo.DrawItem += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class DrawUnsubscriber : FSharpFunc<DrawItemEventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;

            [DebuggerNonUserCode]
            internal DrawUnsubscriber(DarkMode.PreviewComboBox combo)
            {
                this.combo = combo;
            }

            public override Unit Invoke(DrawItemEventHandler eventDelegate)
            {
                combo.DrawItem -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DrawEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback;

            public DrawEventAdapter(FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, DrawItemEventArgs delegateArg1)
            {
                FSharpFunc<object, DrawItemEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds DrawItemEventHandler delegates from curried callbacks through DrawEventAdapter;
        /// the single Instance has no state.
        /// </summary>
        [Serializable]
        internal sealed class DrawHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>>, DrawItemEventHandler>
        {
            [DebuggerNonUserCode]
            internal DrawHandlerFactory()
            {
            }

            public override DrawItemEventHandler Invoke(FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback)
            {
                return new DrawItemEventHandler(new DrawEventAdapter(callback).Invoke);
            }

            internal static readonly DrawHandlerFactory Instance = new DrawHandlerFactory();
        }

        [Serializable]
        internal sealed partial class PreviewDrawer : FSharpFunc<DrawItemEventArgs, Unit>
        {
            /// <summary>
            /// Edge the combo's previews are drawn for.
            /// </summary>
            public TabEdges.Edge edge;

            /// <summary>
            /// Read through a function, so each draw can use the shape list current at that moment;
            /// each entry pairs an optional side orientation with a shape name.
            /// </summary>
            public FSharpFunc<Unit, FSharpList<Tuple<FSharpOption<TabEdges.SideText>, string>>> shapes;

            public FSharpFunc<Unit, int> overlap;

            public DarkMode.PreviewComboBox combo;

            /// <summary>
            /// True when the edge does not run horizontally, worked out once in shapeCombo.
            /// </summary>
            public bool sideways;

            [DebuggerNonUserCode]
            internal PreviewDrawer(TabEdges.Edge edge, FSharpFunc<Unit, FSharpList<Tuple<FSharpOption<TabEdges.SideText>, string>>> shapes, FSharpFunc<Unit, int> overlap, DarkMode.PreviewComboBox combo, bool sideways)
            {
                this.edge = edge;
                this.shapes = shapes;
                this.overlap = overlap;
                this.combo = combo;
                this.sideways = sideways;
            }
        }

        /// <summary>
        /// Record that holds the controls of the pinned-width row, so callers can read and write
        /// the choice after the row is built. Equality and hashing cover all four controls.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PinnedWidth : IEquatable<PinnedWidth>, IStructuralEquatable
        {
            /// <summary>
            /// Backing fields for the four record members, in record order; the properties below
            /// only read them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TableLayoutPanel panelControl;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal RadioButton iconOnlyButton;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal RadioButton specifyButton;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SettingsNumericUpDown widthBox;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public TableLayoutPanel panel
            {
                [DebuggerNonUserCode]
                get
                {
                    return panelControl;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public RadioButton iconOnly
            {
                [DebuggerNonUserCode]
                get
                {
                    return iconOnlyButton;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public RadioButton specify
            {
                [DebuggerNonUserCode]
                get
                {
                    return specifyButton;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public SettingsNumericUpDown width
            {
                [DebuggerNonUserCode]
                get
                {
                    return widthBox;
                }
            }

            // The spellings the panel's closures read.
            public RadioButton icon => iconOnlyButton;
            /// <summary>
            /// Same field as specify.
            /// </summary>
            public RadioButton wide => specifyButton;
            /// <summary>
            /// Same field as width.
            /// </summary>
            public SettingsNumericUpDown original => widthBox;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(PinnedWidth))]
            public PinnedWidth(TableLayoutPanel panel, RadioButton iconOnly, RadioButton specify, SettingsNumericUpDown width)
            {
                this.panelControl = panel;
                this.iconOnlyButton = iconOnly;
                this.specifyButton = specify;
                this.widthBox = width;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<PinnedWidth, string>>(new PrintfFormat<FSharpFunc<PinnedWidth, string>, Unit, string, string, PinnedWidth>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Hashes the fields from last to first, folding each hash into the total as num = C +
            /// (h + (num &lt;&lt; 6) + (num &gt;&gt; 2)) with the constant C used on every step.
            /// Changing the order or the fields changes every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.widthBox) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<RadioButton>(comp, this.specifyButton) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<RadioButton>(comp, this.iconOnlyButton) + ((num << 6) + (num >> 2)));
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TableLayoutPanel>(comp, this.panelControl) + ((num << 6) + (num >> 2)));
            }

            /// <summary>
            /// Uses F# generic equality hashing, so this hash agrees with the parameterless Equals.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the four controls in record order, returning false at the first mismatch
            /// and for a null argument.
            /// </summary>
            public bool Equals(PinnedWidth obj, IEqualityComparer comp)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TableLayoutPanel>(comp, this.panelControl, obj.panelControl)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<RadioButton>(comp, this.iconOnlyButton, obj.iconOnlyButton)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<RadioButton>(comp, this.specifyButton, obj.specifyButton)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.widthBox, obj.widthBox);
            }

            /// <summary>
            /// Any object that is not a PinnedWidth, null included, is unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (obj is PinnedWidth)
                {
                    return this.Equals((PinnedWidth)obj, comp);
                }
                return false;
            }

            /// <summary>
            /// Compares the four controls with F# ER equality; these control types compare through
            /// their Equals.
            /// </summary>
            public bool Equals(PinnedWidth obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TableLayoutPanel>(this.panelControl, obj.panelControl)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<RadioButton>(this.iconOnlyButton, obj.iconOnlyButton)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<RadioButton>(this.specifyButton, obj.specifyButton)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SettingsNumericUpDown>(this.widthBox, obj.widthBox);
            }

            public sealed override bool Equals(object obj)
            {
                if (obj is PinnedWidth)
                {
                    return this.Equals((PinnedWidth)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Record for a caption/entry pair row: the table and its two numeric entries in column
        /// order, with the first in column 1 and the second in column 3.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class DistancePair : IEquatable<DistancePair>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TableLayoutPanel pairPanel;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SettingsNumericUpDown firstBox;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SettingsNumericUpDown secondBox;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public TableLayoutPanel panel
            {
                [DebuggerNonUserCode]
                get
                {
                    return pairPanel;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public SettingsNumericUpDown first
            {
                [DebuggerNonUserCode]
                get
                {
                    return firstBox;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public SettingsNumericUpDown second
            {
                [DebuggerNonUserCode]
                get
                {
                    return secondBox;
                }
            }

            /// <summary>
            /// Same field as panel.
            /// </summary>
            public TableLayoutPanel table => pairPanel;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(DistancePair))]
            public DistancePair(TableLayoutPanel panel, SettingsNumericUpDown first, SettingsNumericUpDown second)
            {
                this.pairPanel = panel;
                this.firstBox = first;
                this.secondBox = second;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DistancePair, string>>(new PrintfFormat<FSharpFunc<DistancePair, string>, Unit, string, string, DistancePair>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Same hash fold as PinnedWidth, over second, then first, then the panel.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.secondBox) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.firstBox) + ((num << 6) + (num >> 2)));
                return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TableLayoutPanel>(comp, this.pairPanel) + ((num << 6) + (num >> 2)));
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the panel, then first, then second, returning false at the first mismatch
            /// and for a null argument.
            /// </summary>
            public bool Equals(DistancePair obj, IEqualityComparer comp)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TableLayoutPanel>(comp, this.pairPanel, obj.pairPanel)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.firstBox, obj.firstBox)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SettingsNumericUpDown>(comp, this.secondBox, obj.secondBox);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (obj is DistancePair)
                {
                    return this.Equals((DistancePair)obj, comp);
                }
                return false;
            }

            /// <summary>
            /// Same field order as the comparer overload, using F# ER equality.
            /// </summary>
            public bool Equals(DistancePair obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TableLayoutPanel>(this.pairPanel, obj.pairPanel)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SettingsNumericUpDown>(this.firstBox, obj.firstBox)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<SettingsNumericUpDown>(this.secondBox, obj.secondBox);
            }

            public sealed override bool Equals(object obj)
            {
                if (obj is DistancePair)
                {
                    return this.Equals((DistancePair)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Reset item action for a distance entry. It writes resetValue straight to Value, and the
        /// entry's own ValueChanged subscribers then react as they would to a user edit.
        /// </summary>
        [Serializable]
        internal sealed class DelayResetter : FSharpFunc<Unit, Unit>
        {
            public int resetValue;

            public SettingsNumericUpDown n;

            [DebuggerNonUserCode]
            internal DelayResetter(int resetValue, SettingsNumericUpDown n)
            {
                this.resetValue = resetValue;
                this.n = n;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                n.Value = Convert.ToDecimal(resetValue);
                return null;
            }
        }
    }
}
