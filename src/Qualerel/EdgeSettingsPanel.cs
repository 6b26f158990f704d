/*
 * Builds a Windows Forms panel that edits one tab edge's settings stored in the shared JSON
 * settings root, and writes edits back to it. The constructor creates and lays out the controls
 * and hooks their handlers. It then sets initCount and calls refresh, which loads stored values
 * into the controls and falls back to the program's default tab appearance for anything unset.
 * While the refreshing flag is set, write and copyToOpposite change nothing, so filling controls
 * in code never writes back. showShapes rebuilds listedShapes and the shape combo's items in one
 * order, and selectedStyle depends on that order. Public members fail until initCount is set,
 * which is the constructor's last step before refresh.
 */
using System;
using System.Windows.Forms;
namespace Qualerel {
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class EdgeSettingsPanel {
    internal TabEdges.Edge targetEdge;
    internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> copied;
    /// <summary>
    /// True when the edge does not run horizontally. Only such edges get the text-direction
    /// controls and a three-row placement panel, and their alignment captions read top and bottom
    /// instead of top-left and top-right.
    /// </summary>
    internal bool sideways;
    /// <summary>
    /// Set while controls are filled in code. write and copyToOpposite check it so that handlers
    /// fired by those changes do not write settings back.
    /// </summary>
    internal bool refreshing;
    internal TableLayoutPanel table;
    internal Button copyButton;
    internal TableLayoutPanel panel;
    /// <summary>
    /// Next free row of table. row reads and advances it, so captions and inputs stack in the order
    /// row is called.
    /// </summary>
    internal int nextRow;
    /// <summary>
    /// Shape choices in the same order as shapeCombo's items, so combo index i selects entry i.
    /// Each entry pairs the side-text orientation with a shape name.
    /// </summary>
    internal global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string>> listedShapes;
    /// <summary>
    /// Row index that row returned for the pinned-width row. showShapes hides and collapses this
    /// row when side text is horizontal.
    /// </summary>
    internal int pinnedRow;
    internal SettingsNumericUpDown heightInput;
    internal SettingsNumericUpDown widthInput;
    internal SettingsNumericUpDown overlapInput;
    internal EdgeRows.PinnedWidth pinned;
    internal ComboBox textBottomCombo;
    internal ComboBox textCombo;
    internal ComboBox alignCombo;
    internal ComboBox directionCombo;
    internal DarkMode.PreviewComboBox shapeCombo;
    internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> fitShapes;
    internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> refreshHideTabs;
    internal TableLayoutPanel placementPanel;
    internal EdgeRows.DistancePair outside;
    internal EdgeRows.DistancePair inside;
    /// <summary>
    /// Label of a fresh layout for this edge. selectedStyle returns it as the orientation when no
    /// valid shape is selected.
    /// </summary>
    internal global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText> defaultText;
    /// <summary>
    /// Set to 1 as the constructor's last assignment. The public members fail while it is below 1,
    /// which guards against use during construction.
    /// </summary>
    internal int initCount;
    /// <summary>
    /// The panel of one edge: its rows (tab height, maximum width, overlap, pinned width, shape,
    /// hide mode, alignment, direction), the distances from the edge for outer and inner tabs
    /// (and on the side edges the text direction), and the button that copies the values to the
    /// opposite edge; copied runs after a copy. Each control writes its key of this edge.
    /// </summary>
    public EdgeSettingsPanel(TabEdges.Edge edge, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> copied) {
      // Wrapped in a reference cell so the copy button's action can call back into this instance.
      var self = new global::Microsoft.FSharp.Core.FSharpRef<EdgeSettingsPanel>(this);
      targetEdge = edge;
      this.copied = copied;
      // For example, with the left edge runsHorizontally is false, so sideways is true.
      sideways = !TabEdges.runsHorizontally(edge);
      listedShapes = global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string>>.Empty;
      var layout = TabEdges.newEdgeLayout(edge);
      defaultText = layout.Label;
      // The default appearance supplies the values offered by the numeric menus below, and also
      // the fallbacks that refresh uses through defaults().
      var appearance = GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo;
      // The table is sized for eight rows.
      table = EdgeRows.rowTable(8);
      // Ranges: tab height 10 to 100, maximum width 30 to 1000, overlap 0 to 100.
      heightInput = numberInput(10, 100);
      widthInput = numberInput(30, 1000);
      overlapInput = numberInput(0, 100);
      pinned = EdgeRows.pinnedWidth();
      global::EventBindings.ControlEventBindings.BindNumericMenu(this, "Height", heightInput, appearance.tabHeight);
      global::EventBindings.ControlEventBindings.BindNumericMenu(this, "Width (max)", widthInput, appearance.tabMaxWidth);
      global::EventBindings.ControlEventBindings.BindNumericMenu(this, "Tab Overlap", overlapInput, appearance.tabOverlap);
      // The pinned-width input gets a menu entry built from the default pinned width, formatted
      // with the invariant culture so the text does not depend on the user's locale. The
      // PinnedOrgSetter runs when that entry is chosen.
      pinned.original.SetNumericMenu(global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<string, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>>>.Some(global::System.Tuple.Create<string, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>>(appearance.tabPinnedTabWidth.ToString(global::System.Globalization.CultureInfo.InvariantCulture), new global::EventBindings.ControlEventBindings.PinnedOrgSetter(this, appearance))));
      pinnedRow = row("Pinned Tab Width", pinned.panel);
      // shapeCombo gets getters for the current listed shapes and the overlap value, so it can
      // read them later instead of copying them now. The returned function fits the combo to its
      // items.
      var shapes = EdgeRows.shapeCombo(edge, new global::EventBindings.ControlEventBindings.ListedShapesGetter(this), new global::EventBindings.ControlEventBindings.OverlapValueGetter(this));
      shapeCombo = shapes.Item1;
      fitShapes = shapes.Item2;
      row("Tab Shape", shapeCombo);
      // The hide-tabs controls read and write through handlers bound to this instance. The
      // returned function reloads them, and refresh calls it first.
      var hideTabs = EdgeRows.hideTabsControls(new global::EventBindings.ControlEventBindings.HideSettingsGetter(this), new global::EventBindings.ControlEventBindings.HideSettingsWriteAction(this));
      refreshHideTabs = hideTabs.Item2;
      row("HideTabsWhenDownByDefault", hideTabs.Item1);
      // Index 0 of alignCombo is the start alignment and index 1 the end; refresh and
      // copyToOpposite map AlignEnd to index 1 on that basis. Likewise index 1 of directionCombo
      // is AlwaysInside.
      alignCombo = EdgeRows.choice(captions(sideways ? "AlignTop" : "AlignTopLeft", sideways ? "AlignBottom" : "AlignTopRight"));
      row("TabPositionByDefault", alignCombo);
      directionCombo = EdgeRows.choice(captions("TabVerticalAuto", "TabVerticalAlwaysDown"));
      row("TabVerticalDirection", directionCombo);
      textCombo = EdgeRows.choice(captions("SideTextVertical", "SideTextHorizontal"));
      textBottomCombo = EdgeRows.choice(captions("SideTextBottomInside", "SideTextBottomOutside"));
      var combos = new ComboBox[] { textCombo, textBottomCombo };
      // Takes the widest item width over both text combos. Each combo's minimum width is then that
      // width plus 28 pixels scaled for DPI; for example a widest item of 120 gives 120 + px(28).
      // This keeps the two side by side at one width.
      int widest = global::Microsoft.FSharp.Collections.SeqModule.Max(global::Microsoft.FSharp.Collections.SeqModule.Collect<ComboBox, global::System.Collections.Generic.IEnumerable<int>, int>(global::EventBindings.ControlEventBindings.ComboItemWidthMapper.Instance, combos));
      foreach (var combo in combos) combo.MinimumSize = new global::System.Drawing.Size(widest + SettingsDpi.px(28), 0);
      // The starting value of each distance pair is the first offset of the fresh layout. refresh
      // overwrites both boxes with the stored or derived offsets.
      outside = EdgeRows.distancePair(text(sideways ? "AlignTop" : "AlignTopLeft"), text(sideways ? "AlignBottom" : "AlignTopRight"), layout.OutsideOffset.Item1);
      inside = EdgeRows.distancePair(text(sideways ? "AlignTop" : "AlignTopLeft"), text(sideways ? "AlignBottom" : "AlignTopRight"), layout.InsideOffset.Item1);
      EdgeRows.preparePair(outside.table);
      EdgeRows.preparePair(inside.table);
      // Syncs the captions of both distance tables as one group.
      EdgeRows.syncCaptions(global::Microsoft.FSharp.Collections.ListModule.OfArray(new[] { outside.table, inside.table }));
      // Rows: on sideways edges the text options, then Indent Normal, then Indent Flipped. On
      // other edges only the last two.
      placementPanel = EdgeRows.rowTable(sideways ? 3 : 2);
      int placementRow = 0;
      if (sideways) {
        // Holds the text-direction and bottom-text combos in one row. Its first column starts at
        // zero width, and the handler hooked to outside.table's Layout event below receives this
        // table.
        var textOptions = new TableLayoutPanel { ColumnCount = 2, RowCount = 1, AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(0) };
        textOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
        textOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        textOptions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        textOptions.Controls.Add(textCombo, 0, 0);
        textOptions.Controls.Add(textBottomCombo, 1, 0);
        // Placed in column 1 with no caption, so it lines up under the input column.
        // placementRow++ moves the later rows down by one.
        EdgeRows.place(placementPanel, textOptions, 1, placementRow++);
        global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<LayoutEventHandler, LayoutEventArgs>(new global::EventBindings.ControlEventBindings.LayoutHandlerAdder(outside.table), new global::EventBindings.ControlEventBindings.LayoutHandlerRemover(outside.table), global::EventBindings.ControlEventBindings.LayoutHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.TextOptionsLayoutHandler(this, textOptions));
        global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.ComboSelectionAdder(textCombo), new global::EventBindings.ControlEventBindings.ComboSelectionRemover(textCombo), global::EventBindings.ControlEventBindings.ComboSelectionHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.ShapeComboChangedHandler(this));
        global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.ComboBoxSelectionAdder(textBottomCombo), new global::EventBindings.ControlEventBindings.ComboBoxSelectionRemover(textBottomCombo), global::EventBindings.ControlEventBindings.ComboBoxSelectionHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.TextBottomChangedHandler(this));
      }
      EdgeRows.place(placementPanel, EdgeRows.caption(text("Indent Normal")), 0, placementRow);
      EdgeRows.place(placementPanel, outside.table, 1, placementRow++);
      EdgeRows.place(placementPanel, EdgeRows.caption(text("Indent Flipped")), 0, placementRow);
      EdgeRows.place(placementPanel, inside.table, 1, placementRow);
      // Binds each input to its settings key for this edge. Outer distances go to tabIndentNormal
      // and tabIndentNormalEnd, inner distances to tabIndentFlipped and tabIndentFlippedEnd,
      // matching the Indent Normal and Indent Flipped captions above.
      new global::EventBindings.ControlEventBindings.FirstKeyWrapperFactory(this).Invoke(heightInput).Invoke("tabHeight");
      new global::EventBindings.ControlEventBindings.SecondKeyWrapperFactory(this).Invoke(widthInput).Invoke("tabMaxWidth");
      new global::EventBindings.ControlEventBindings.ThirdKeyWrapperFactory(this).Invoke(overlapInput).Invoke("tabOverlap");
      new global::EventBindings.ControlEventBindings.FourthKeyWrapperFactory(this).Invoke(pinned.original).Invoke("tabPinnedTabWidth");
      new global::EventBindings.ControlEventBindings.FifthKeyWrapperFactory(this).Invoke(outside.first).Invoke("tabIndentNormal");
      new global::EventBindings.ControlEventBindings.SixthKeyWrapperFactory(this).Invoke(outside.second).Invoke("tabIndentNormalEnd");
      new global::EventBindings.ControlEventBindings.SeventhKeyWrapperFactory(this).Invoke(inside.first).Invoke("tabIndentFlipped");
      new global::EventBindings.ControlEventBindings.EighthKeyWrapperFactory(this).Invoke(inside.second).Invoke("tabIndentFlippedEnd");
      // Overlap changes trigger a shape invalidate handler, since the shape combo reads the
      // overlap value.
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.SettingsValueAdder(overlapInput), new global::EventBindings.ControlEventBindings.SettingsValueRemover(overlapInput), global::EventBindings.ControlEventBindings.SettingsValueHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.ShapeInvalidateHandler(this));
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.PreviewComboSelectionAdder(shapeCombo), new global::EventBindings.ControlEventBindings.PreviewComboSelectionRemover(shapeCombo), global::EventBindings.ControlEventBindings.PreviewComboSelectionHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.SaveShapeHandler(this));
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.RadioCheckedAdder(pinned.icon), new global::EventBindings.ControlEventBindings.RadioCheckedRemover(pinned.icon), global::EventBindings.ControlEventBindings.RadioCheckedHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.PinnedToggleHandler(this));
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.ListSelectionAdder(alignCombo), new global::EventBindings.ControlEventBindings.ListSelectionRemover(alignCombo), global::EventBindings.ControlEventBindings.ListSelectionHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.AlignChangedHandler(this));
      global::Microsoft.FSharp.Control.CommonExtensions.AddToObservable(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<global::System.EventHandler, global::System.EventArgs>(new global::EventBindings.ControlEventBindings.ListSelectionChangeAdder(directionCombo), new global::EventBindings.ControlEventBindings.ListSelectionChangeRemover(directionCombo), global::EventBindings.ControlEventBindings.ListSelectionChangeHandlerFactory.Instance), new global::EventBindings.ControlEventBindings.DirectionChangedHandler(this));
      // The caption key is built from the opposite edge's name with its first letter upper-cased.
      // For example, if that name is "left" the key is "ApplySameSettingsToLeftEdge".
      copyButton = EdgeRows.copyButton("ApplySameSettingsTo" + TabEdgeSettings.edgeNames[TabEdgeSettings.opposite(edge).Tag].Substring(0, 1).ToUpperInvariant() + TabEdgeSettings.edgeNames[TabEdgeSettings.opposite(edge).Tag].Substring(1) + "Edge", new global::EventBindings.ControlEventBindings.CopyToOppositeAction(self));
      // Stacks the row table, the placement panel and the copy button in one column, docked to the
      // top.
      panel = new TableLayoutPanel { ColumnCount = 1, RowCount = 3, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0) };
      panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      panel.Controls.Add(table, 0, 0);
      panel.Controls.Add(placementPanel, 0, 1);
      panel.Controls.Add(copyButton, 0, 2);
      // From here on the public members work. refresh must come after this, because it checks
      // initCount.
      initCount = 1;
      refresh();
    }
    /// <summary>
    /// Creates a numeric input limited to [minimum, maximum], stretched across its cell, with
    /// vertical margins only. Setting Minimum raises the default Value of 0 to the minimum when the
    /// minimum is above it.
    /// </summary>
    internal static SettingsNumericUpDown numberInput(int minimum, int maximum) {
      var input = SettingsNumericUpDown.Create();
      input.Minimum = minimum;
      input.Maximum = maximum;
      input.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      input.Margin = new Padding(0, EdgeRows.marginPx, 0, EdgeRows.marginPx);
      return input;
    }
    /// <summary>
    /// Localizes two keys into a two-item list in the given order. Combo index 0 is the first key's
    /// caption.
    /// </summary>
    internal global::Microsoft.FSharp.Collections.FSharpList<string> captions(string first, string second) {
      return global::Microsoft.FSharp.Collections.ListModule.OfArray(new[] { text(first), text(second) });
    }
    public TabEdges.Edge edge {
      get {
        if (initCount < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return targetEdge;
      }
    }
    public global::System.Windows.Forms.Control control {
      get {
        if (initCount < 1)
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        return panel;
      }
    }
    /// <summary>
    /// Enables or disables the editing parts: the row table, the placement panel and the copy
    /// button. The outer panel itself is left as it is.
    /// </summary>
    public void setEnabled(bool enabled) {
      if (initCount < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      table.Enabled = enabled;
      placementPanel.Enabled = enabled;
      copyButton.Enabled = enabled;
    }
    /// <summary>
    /// Copies what the controls show to the opposite edge. Hide mode and delay are read from the
    /// stored settings of this edge, not from controls. Every other value comes from the controls,
    /// and each is wrapped as Some.
    /// </summary>
    internal void copyToOpposite() {
      if (initCount < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      TabEdgeSettings.EdgeValues edgeValues;
      // hideSettings is called twice on the same root, once for the mode and once for the delay.
      var hideMode = TabEdgeSettings.hideSettings(GlobalServices.Services.get<ISettings>().root, targetEdge).Item1;
      var hideModeOption = global::Microsoft.FSharp.Core.FSharpOption<string>.Some(hideMode);
      var hideDelay = TabEdgeSettings.hideSettings(GlobalServices.Services.get<ISettings>().root, targetEdge).Item2;
      var hideDelayOption = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(hideDelay);
      var height = (int)heightInput.Value;
      var heightOption = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(height);
      var width = (int)widthInput.Value;
      var widthOption = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(width);
      var pinnedWidth = (int)pinned.widthBox.Value;
      var pinnedWidthOption = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(pinnedWidth);
      var iconOnly = pinned.iconOnlyButton.Checked;
      var iconOnlyOption = global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(iconOnly);
      var overlap = (int)overlapInput.Value;
      var overlapOption = global::Microsoft.FSharp.Core.FSharpOption<int>.Some(overlap);
      var shape = shownShape();
      var shapeOption = global::Microsoft.FSharp.Core.FSharpOption<string>.Some(shape);
      // Orientation and shape both come from selectedStyle, so an invalid selection copies the
      // edge's default label and shape.
      var orientation = sideText();
      global::Microsoft.FSharp.Core.FSharpOption<bool> textBottomInside;
      // Only sideways edges carry the bottom-text choice. Index 1 means outside, giving
      // Some(false); any other index gives Some(true). Other edges pass None.
      if (sideways) textBottomInside = global::Microsoft.FSharp.Core.FSharpOption<bool>.Some(!(textBottomCombo.SelectedIndex == 1)); else textBottomInside = null;
      TabEdges.Align align;
      if (alignCombo.SelectedIndex == 1)
        align = TabEdges.Align.AlignEnd;
      else
        align = TabEdges.Align.AlignStart;
      TabEdges.Direction direction;
      if (directionCombo.SelectedIndex == 1)
        direction = TabEdges.Direction.AlwaysInside;
      else
        direction = TabEdges.Direction.Outside;
      edgeValues = new TabEdgeSettings.EdgeValues(hideModeOption, hideDelayOption, heightOption, widthOption, pinnedWidthOption, iconOnlyOption, overlapOption, shapeOption, global::Microsoft.FSharp.Core.FSharpOption<TabEdges.Align>.Some(align), global::Microsoft.FSharp.Core.FSharpOption<TabEdges.Direction>.Some(direction), orientation, textBottomInside, global::Microsoft.FSharp.Core.FSharpOption<int>.Some((int)outside.firstBox.Value), global::Microsoft.FSharp.Core.FSharpOption<int>.Some((int)outside.secondBox.Value), global::Microsoft.FSharp.Core.FSharpOption<int>.Some((int)inside.firstBox.Value), global::Microsoft.FSharp.Core.FSharpOption<int>.Some((int)inside.secondBox.Value));
      // During refresh the values above are built but nothing is written.
      if (!refreshing) {
        global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, object>> globalSettings;
        // Only the bottom edge lists these five global keys for the check below. For other edges
        // the list is empty.
        if ((targetEdge).Equals(TabEdges.Edge.Bottom))
          globalSettings = global::Microsoft.FSharp.Collections.ListModule.Map<string, global::System.Tuple<string, object>>(global::EventBindings.ControlEventBindings.SettingTupleFactory.Instance, global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("tabAppearance", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("tabPositionByDefault", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("tabVerticalDirection", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("hideTabsWhenDownByDefault", global::Microsoft.FSharp.Collections.FSharpList<string>.Cons("hideTabsDelayMilliseconds", global::Microsoft.FSharp.Collections.FSharpList<string>.Empty))))));
        else globalSettings = global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, object>>.Empty;
        var root = GlobalServices.Services.get<ISettings>().root;
        // copyOppositeValues returns a root with edgeValues applied to the opposite edge. The
        // settings root is replaced, and the changed event fired, only when the new root differs
        // in deep comparison.
        var copiedRoot = TabEdgeSettings.copyOppositeValues(root, targetEdge, edgeValues);
        var changed = !global::Newtonsoft.Json.Linq.JToken.DeepEquals(root, copiedRoot);
        if (changed) GlobalServices.Services.get<ISettings>().root = copiedRoot;
        foreach (var setting in globalSettings) {
          var savedValue = setting.Item2;
          var key = setting.Item1;
          var currentValue = GlobalServices.Services.get<ISettings>().getValue(key);
          if (!(global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(currentValue, savedValue)))
            GlobalServices.Services.get<ISettings>().setValue(new global::System.Tuple<string, object>(key, currentValue));
        }
        if (changed) TabEdgeSettings.changed.Trigger(null);
        // The copied callback runs after every copy, even when nothing changed.
        copied.Invoke(null);
        return;
      }
    }
    /// <summary>
    /// Loads stored values into the controls under the refreshing flag. Each value falls back to
    /// the program's default appearance when unset. The flag's previous value is restored in
    /// finally, so a nested call does not clear it for the outer one and an exception still resets
    /// it.
    /// </summary>
    public void refresh() {
      if (initCount < 1)
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      var wasRefreshing = refreshing;
      refreshing = true;
      try {
        refreshHideTabs.Invoke(null);
        var edgeValues = values();
        // With no stored bottom-text value the default is true, which selects index 0 (inside).
        if (global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(edgeValues.textBottomInsideValue, true))
          textBottomCombo.SelectedIndex = 0;
        else
          textBottomCombo.SelectedIndex = 1;
        var defaultInfo = defaults();
        // layoutOf merges the stored values into a fresh layout for this edge. Label, alignment,
        // direction and both offset pairs are read from this merged layout, not from the raw
        // values.
        var layout = TabEdgeSettings.layoutOf(edgeValues, TabEdges.newEdgeLayout(targetEdge));
        // showShapes also sets the side-text combo and the pinned row's visibility from the label,
        // and selects the stored shape or the edge's default shape.
        showShapes(layout.Label, TabEdgeSettings.edgeShape(targetEdge, edgeValues, defaultInfo.tabShape));
        EdgeRows.setNumber(heightInput, global::Microsoft.FSharp.Core.Operators.DefaultArg<int>(edgeValues.tabHeightValue, defaultInfo.tabHeight));
        EdgeRows.setNumber(widthInput, global::Microsoft.FSharp.Core.Operators.DefaultArg<int>(edgeValues.tabMaxWidthValue, defaultInfo.tabMaxWidth));
        EdgeRows.setNumber(overlapInput, global::Microsoft.FSharp.Core.Operators.DefaultArg<int>(edgeValues.tabOverlapValue, defaultInfo.tabOverlap));
        var iconOnly = global::Microsoft.FSharp.Core.Operators.DefaultArg<bool>(edgeValues.tabPinnedTabWidthIconValue, defaultInfo.tabPinnedTabWidthIcon);
        // The two radio buttons are set as opposites, and the width box is enabled only when a
        // width is specified rather than icon-only.
        pinned.iconOnlyButton.Checked = iconOnly;
        pinned.specifyButton.Checked = !(iconOnly);
        pinned.widthBox.Enabled = !(iconOnly);
        EdgeRows.setNumber(pinned.widthBox, global::Microsoft.FSharp.Core.Operators.DefaultArg<int>(edgeValues.tabPinnedTabWidthValue, defaultInfo.tabPinnedTabWidth));
        // Any alignment other than AlignEnd shows as index 0.
        if ((layout.Alignment).Equals(TabEdges.Align.AlignEnd))
          alignCombo.SelectedIndex = 1;
        else
          alignCombo.SelectedIndex = 0;
        if ((layout.Heading).Equals(TabEdges.Direction.AlwaysInside))
          directionCombo.SelectedIndex = 1;
        else
          directionCombo.SelectedIndex = 0;
        // Item1 and Item2 of each offset pair fill the first and second distance boxes, matching
        // the start and end keys bound in the constructor.
        EdgeRows.setNumber(outside.firstBox, layout.OutsideOffset.Item1);
        EdgeRows.setNumber(outside.secondBox, layout.OutsideOffset.Item2);
        EdgeRows.setNumber(inside.firstBox, layout.InsideOffset.Item1);
        EdgeRows.setNumber(inside.secondBox, layout.InsideOffset.Item2);
      }
      finally {
        refreshing = wasRefreshing;
      }
    }
    internal TabAppearanceInfo defaults() {
      return GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo;
    }
    /// <summary>
    /// If reading this edge's values from the root throws, noValues is returned, so refresh shows
    /// defaults instead of failing.
    /// </summary>
    internal TabEdgeSettings.EdgeValues values() {
      TabEdgeSettings.EdgeValues result;
      try {
        result = TabEdgeSettings.valuesOf(GlobalServices.Services.get<ISettings>().root, targetEdge); }
      catch (global::System.Exception) {
        result = TabEdgeSettings.noValues;
      }
      return result;
    }
    /// <summary>
    /// Lets f change the settings root, assigns the root back to the settings service, and fires
    /// TabEdgeSettings.changed. Nothing happens while refreshing.
    /// </summary>
    internal void write(global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JObject, global::Microsoft.FSharp.Core.Unit> f) {
      if (!refreshing) {
        var root = GlobalServices.Services.get<ISettings>().root;
        f.Invoke(root);
        GlobalServices.Services.get<ISettings>().root = root;
        TabEdgeSettings.changed.Trigger(null);
        return;
      }
    }
    internal string text(string key) {
      return Localization.getString(key);
    }
    /// <summary>
    /// Puts the localized caption in column 0 and the input in column 1 of the next free row of
    /// table. Returns that row's index, which the constructor keeps for the pinned row.
    /// </summary>
    internal int row(string captionKey, Control input) {
      var rowIndex = nextRow;
      nextRow = nextRow + 1;
      EdgeRows.place(table, EdgeRows.caption(text(captionKey)), 0, rowIndex);
      EdgeRows.place(table, input, 1, rowIndex);
      return rowIndex;
    }
    /// <summary>
    /// The shape this edge would show with nothing stored, given the default appearance shape.
    /// </summary>
    internal string defaultShape() {
      return TabEdgeSettings.edgeShape(targetEdge, TabEdgeSettings.noValues, defaults().tabShape);
    }
    /// <summary>
    /// Reads the entry at the combo's selected index. If the index is -1 (no selection) or past the
    /// end of listedShapes, it falls back to the default label and default shape.
    /// </summary>
    internal global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string> selectedStyle() {
      int index = shapeCombo.SelectedIndex;
      if (index >= 0 && index < listedShapes.Length)
        return listedShapes[index];
      else return new global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string>(defaultText, defaultShape());
    }
    internal global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText> sideText() {
      return selectedStyle().Item1;
    }
    internal string shownShape() {
      return selectedStyle().Item2;
    }
    /// <summary>
    /// The writer runs through write, so nothing is saved while refreshing.
    /// </summary>
    internal void saveShape() {
      write(new global::EventBindings.ControlEventBindings.ShapeSettingsWriter(this));
    }
    /// <summary>
    /// Rebuilds the shape list for an orientation and selects a shape, with refreshing set so the
    /// selection changes do not save anything.
    /// </summary>
    internal void showShapes(global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText> orientation, string shape) {
      var wasRefreshing = refreshing;
      refreshing = true;
      try {
        if (sideways) {
          // Only Some(Horizontal) selects index 1. None or any other orientation shows index 0.
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>>(orientation, global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>.Some(TabEdges.SideText.Horizontal)))
            textCombo.SelectedIndex = 1;
          else
            textCombo.SelectedIndex = 0;
        }
        // Each shape for the orientation is paired with that orientation. The combo items are then
        // rebuilt in the same order, which keeps index i of the combo matching listedShapes[i].
        listedShapes = global::Microsoft.FSharp.Collections.ListModule.Map<string, global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string>>(new global::EventBindings.ControlEventBindings.OrientationPairer(orientation), TabEdgeSettings.shapesFor(orientation));
        shapeCombo.Items.Clear();
        foreach (var style in listedShapes) {
          shapeCombo.Items.Add(text(EdgeRows.shapeCaption(style.Item2)));
        }
        bool horizontal;
        // Horizontal side text only applies on sideways edges. Other edges always count as not
        // horizontal.
        if (sideways)
          horizontal = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>>(orientation, global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>.Some(TabEdges.SideText.Horizontal)); else horizontal = false;
        // Under horizontal side text both the bottom-text choice and the pinned-width row are
        // hidden.
        textBottomCombo.Visible = !(horizontal);
        if (pinnedRow >= 0) {
          // Layout is suspended while both cells of the pinned row are hidden and the row switches
          // between a fixed zero height and automatic sizing. It resumes once afterward.
          table.SuspendLayout();
          for (var column = 0; column < 2; column = column + 1) {
            table.GetControlFromPosition(column, pinnedRow).Visible = !(horizontal);
          }
          var rowStyle = table.RowStyles[pinnedRow];
          if (horizontal)
            rowStyle.SizeType = SizeType.Absolute;
          else
            rowStyle.SizeType = SizeType.AutoSize;
          table.RowStyles[pinnedRow].Height = 0F;
          table.ResumeLayout(true);
        }
        var selectedShape = TabEdgeSettings.shapeFor(orientation, shape);
        // List.findIndex throws when no entry matches, so shapeFor must return a shape listed for
        // this orientation.
        shapeCombo.SelectedIndex = global::Microsoft.FSharp.Collections.ListModule.FindIndex<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<TabEdges.SideText>, string>>(new global::EventBindings.ControlEventBindings.OrientationShownMatcher(orientation, selectedShape), listedShapes);
        // Fits the combo to its new items after they are replaced.
        fitShapes.Invoke(null);
      }
      finally {
        refreshing = wasRefreshing;
      }
    }
  }

}
