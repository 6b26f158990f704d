/*
 * Connects the controls of a tab-edge settings panel to the settings store through small
 * FSharpFunc objects, each holding the panel and any extra value it needs. Control events arrive
 * through bridge classes that adapt a curried (sender, args) function to a WinForms delegate. The
 * handlers read the control's current state and pass the panel's write method a writer that, given
 * a JSON settings root, sets one or more keys for the panel's targetEdge. Numeric inputs take a
 * two-step path: a key handler is built per input, and only when it is called with a setting key
 * does it subscribe, so each later value change writes that key. Getters read back panel state or
 * stored hide settings, and a layout handler keeps the text-options column lined up with the
 * outside table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using static Qualerel.TabEdges;

namespace EventBindings {
internal static partial class ControlEventBindings {
		/// <summary>
		/// Copied once from UIHelper.settingsRowMarginPx by the static constructor; being a plain
		/// int copy, it does not follow any later change to that source.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly int RowMarginPx;

		/// <summary>
		/// The row height less the EdgeRows margin above and below; for example, a 30 px row with a
		/// 3 px margin would leave 30 - 2 * 3 = 24 px.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly int RowInnerHeightPx;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int SharedRowValue;

		/// <summary>
		/// Runs once before any static member of the class is first used, so the UIHelper and
		/// EdgeRows values are read at that moment and fixed afterward.
		/// </summary>
		static ControlEventBindings () {
			RowMarginPx = Qualerel.UIHelper.settingsRowMarginPx;
			RowInnerHeightPx = Qualerel.UIHelper.settingsRowHeightPx - 2 * Qualerel.EdgeRows.marginPx;
		}

		/// <summary>
		/// Sets up one numeric row. It gives the input a menu entry whose label shows the default
		/// value and whose action restores it, then asks the panel to add the captioned row.
		/// </summary>
		internal static void BindNumericMenu (Qualerel.EdgeSettingsPanel @this, string captionKey, Qualerel.SettingsNumericUpDown input, int defaultValue) {
			Qualerel.EdgeSettingsPanel panel = @this;
			Qualerel.SettingsNumericUpDown numericInput = input;
			object boxedDefault = defaultValue;
			string defaultText;
			// An int always boxes to a non-null IFormattable, so the invariant-culture branch
			// runs: 1500 becomes "1500" and -5 becomes "-5", with no group separator whatever the
			// user's culture.
			if ((boxedDefault) != (null)) {
			if (boxedDefault is IFormattable) {
IFormattable formattable = ((IFormattable) boxedDefault);
			defaultText = formattable.ToString(null, CultureInfo.InvariantCulture);
			} else   {
object plainValue = boxedDefault;
			defaultText = plainValue.ToString();
			}} else {
			defaultText = "";
			}
			// The menu option is Some (label, action). NumericValueSetter captures both the input
			// and defaultValue, so choosing the entry later sets the input back to that number.
			numericInput.SetNumericMenu (FSharpOption<Tuple<string, FSharpFunc<Unit, Unit>>>.Some (new Tuple<string, FSharpFunc<Unit, Unit>> (defaultText, new ControlEventBindings.NumericValueSetter (input, defaultValue))));
			// The row is added only after the menu is attached, so the input already carries its
			// menu when it is placed on the panel.
			int rowIndex = panel.row (captionKey, input);
		}

		/// <summary>
		/// Only builds the handler and subscribes nothing yet. The returned function subscribes to
		/// the input's value changes when it is invoked with a setting key, and that key is written
		/// on each change.
		/// </summary>
		internal static FSharpFunc<string, Unit> CreateSettingKeyHandler (Qualerel.EdgeSettingsPanel @this, NumericUpDown input) {
			Qualerel.EdgeSettingsPanel panel = @this;
			return new ControlEventBindings.NumericEventSubscriber (input, panel);
		}

		/// <summary>
		/// A unit action that asks the panel held in a reference cell to copy its settings to the
		/// opposite edge.
		/// </summary>
		[System.Serializable]
		internal sealed class CopyToOppositeAction : FSharpFunc<Unit, Unit> {
			internal CopyToOppositeAction (FSharpRef<Qualerel.EdgeSettingsPanel> @this) { this.@this = @this; }

			/// <summary>
			/// A mutable reference cell that is read only at Invoke time, so the action can exist
			/// before the panel is stored in contents.
			/// </summary>
			public FSharpRef<Qualerel.EdgeSettingsPanel> @this;

			public override Unit Invoke (Unit unitVar0) {
				// CheckThis raises an error when contents is still null, so invoking the action
				// before the cell is filled fails instead of calling through a null panel.
				LanguagePrimitives.IntrinsicFunctions.CheckThis<Qualerel.EdgeSettingsPanel> (this.@this.contents).copyToOpposite ();
				return null;
			}
		}

		/// <summary>
		/// Maps a combo box to the pixel widths of its item texts, one width per item and in item
		/// order.
		/// </summary>
		[System.Serializable]
		internal sealed class ComboItemWidthMapper : FSharpFunc<ComboBox, IEnumerable<int>> {

			[DebuggerNonUserCode]
			internal ComboItemWidthMapper () {
			}

			public override IEnumerable<int> Invoke (ComboBox combo) {
				ControlEventBindings.ComboItemWidthMeasurer measurer = new ControlEventBindings.ComboItemWidthMeasurer (combo);
				System.Windows.Forms.ComboBox.ObjectCollection objectCollection = combo.Items;
				// The sequence is lazy, so each item is measured only when the result is
				// enumerated, using the items and font the combo has at that moment.
				return SeqModule.Map<object, int> (measurer, SeqModule.Cast<object> (objectCollection));
			}

			/// <summary>
			/// One shared instance; the mapper holds no state, so a single object serves every
			/// combo.
			/// </summary>
			internal static readonly ControlEventBindings.ComboItemWidthMapper Instance = new ControlEventBindings.ComboItemWidthMapper ();
		}

		/// <summary>
		/// Measures one combo item's text in pixels with the combo's own font.
		/// </summary>
		[System.Serializable]
		internal sealed class ComboItemWidthMeasurer : FSharpFunc<object, int> {
			public ComboBox combo;

			[DebuggerNonUserCode]
			internal ComboItemWidthMeasurer (ComboBox combo) {
				this.combo = combo;
			}

			public override int Invoke (object item) {
				Size textSize;
				object boxedItem = ((object) item);
				string itemText;
				// A null item is measured as the empty string. Formattable items such as numbers
				// use the invariant culture, so 1.5 is measured as "1.5" even under a culture that
				// writes "1,5".
				if ((boxedItem) != (null)) {
				if (boxedItem is IFormattable) {
IFormattable formattable = ((IFormattable) boxedItem);
				itemText = formattable.ToString(null, CultureInfo.InvariantCulture);
				} else   {
object plainItem = boxedItem;
				itemText = plainItem.ToString();
				}} else {
				itemText = "";
				}
				// Only the width of the measured size is returned; the height is dropped.
				textSize = TextRenderer.MeasureText (itemText, ((Control) combo).Font);
				return textSize.Width;
			}
		}

		/// <summary>
		/// Returns the panel's listedShapes list as it stands at call time, with each entry pairing
		/// an optional text orientation with a shape name.
		/// </summary>
		[System.Serializable]
		internal sealed class ListedShapesGetter : FSharpFunc<Unit, FSharpList<Tuple<FSharpOption<SideText>, string>>> {
			internal ListedShapesGetter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpList<Tuple<FSharpOption<SideText>, string>> Invoke (Unit unitVar0) {
				return this.@this.listedShapes;
			}
		}

		/// <summary>
		/// Reads the panel's overlap input at call time.
		/// </summary>
		[System.Serializable]
		internal sealed class OverlapValueGetter : FSharpFunc<Unit, int> {
			internal OverlapValueGetter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override int Invoke (Unit unitVar0) {
				// The decimal-to-int cast truncates toward zero, so 7.9 gives 7. A value outside
				// the int range throws an OverflowException.
				return (int) this.@this.overlapInput.Value;
			}
		}

		/// <summary>
		/// Reads the stored hide mode and delay for the panel's edge from the global settings root
		/// on every call, not from the panel's controls.
		/// </summary>
		[System.Serializable]
		internal sealed class HideSettingsGetter : FSharpFunc<Unit, Tuple<string, int>> {
			internal HideSettingsGetter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Tuple<string, int> Invoke (Unit unitVar0) {
				// Resolves the ISettings service at each call, so the result reflects the root the
				// service holds at that moment.
				return Qualerel.TabEdgeSettings.hideSettings (Qualerel.GlobalServices.Services.get<Qualerel.ISettings> ().root, this.@this.targetEdge);
			}
		}

		/// <summary>
		/// A two-argument function object, so callers that pass mode and delay together skip
		/// building an intermediate partial function.
		/// </summary>
		[System.Serializable]
		internal sealed class HideSettingsWriteAction : OptimizedClosures.FSharpFunc<string, int, Unit> {
			internal HideSettingsWriteAction (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (string mode, int delay) {
				// Captures the pair in a HideSettingsWriter and hands it to the panel's write,
				// which supplies the JSON root.
				this.@this.write (new ControlEventBindings.HideSettingsWriter (this.@this, mode, delay));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class HideSettingsWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes the hide mode and delay for the panel's edge, but only the fields that differ
			/// from what the root already holds.
			/// </summary>
			internal HideSettingsWriter (Qualerel.EdgeSettingsPanel @this, string mode, int delay) { this.@this = @this; this.mode = mode; this.delay = delay; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public string mode;

			public int delay;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// Current values are read from the same root that is about to be changed, so the
				// comparison sees the state this writer actually edits.
				Tuple<string, int> current = Qualerel.TabEdgeSettings.hideSettings (root, this.@this.targetEdge);
				string currentMode = current.Item1;
				int currentDelay = current.Item2;
				// string.Equals compares ordinally and accepts nulls, so a null mode matches a
				// null stored mode and then nothing is written.
				if (!string.Equals (mode, currentMode)) {
				Qualerel.TabEdgeSettings.writeString (root, this.@this.targetEdge, "hideTabsWhenDownByDefault", mode);
				}
				// For example, with the mode unchanged, a stored delay of 500 and a new delay of
				// 300, only hideTabsDelayMilliseconds is written, as 300.
				if (delay != currentDelay) {
				Qualerel.TabEdgeSettings.writeInt (root, this.@this.targetEdge, "hideTabsDelayMilliseconds", delay);
				return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Writes the panel's current shape choice to the root: the text orientation, if there is
		/// one, and then the shape name.
		/// </summary>
		[System.Serializable]
		internal sealed class ShapeSettingsWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			internal ShapeSettingsWriter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// Option iterate runs SideTextWriter only when sideText() returns Some, so a None
				// orientation leaves any stored tabText untouched.
				OptionModule.Iterate<SideText> (new ControlEventBindings.SideTextWriter (this.@this, root), this.@this.sideText ());
				// tabShape is written every time, whether or not an orientation was written above.
				Qualerel.TabEdgeSettings.writeString (root, this.@this.targetEdge, "tabShape", this.@this.shownShape ());
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class SideTextWriter : FSharpFunc<SideText, Unit> {
			/// <summary>
			/// Writes the tabText key for one orientation, using the root passed in at
			/// construction.
			/// </summary>
			internal SideTextWriter (Qualerel.EdgeSettingsPanel @this, Newtonsoft.Json.Linq.JObject root) { this.@this = @this; this.root = root; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public Newtonsoft.Json.Linq.JObject root;

			public override Unit Invoke (SideText t) {
				// Only the Horizontal tag maps to "horizontal"; every other tag is written as
				// "vertical".
				Qualerel.TabEdgeSettings.writeString (root, this.@this.targetEdge, "tabText", t.Tag != (Qualerel.TabEdges.SideText.Tags.Horizontal) ? "vertical" : "horizontal");
				return null;
			}
		}

		/// <summary>
		/// Pairs a shape name with a fixed optional orientation, producing tuples of the same type
		/// as the entries in listedShapes.
		/// </summary>
		[System.Serializable]
		internal sealed class OrientationPairer : FSharpFunc<string, Tuple<FSharpOption<SideText>, string>> {
			public FSharpOption<SideText> orientation;

			[DebuggerNonUserCode]
			internal OrientationPairer (FSharpOption<SideText> orientation) {
				this.orientation = orientation;
			}

			public override Tuple<FSharpOption<SideText>, string> Invoke (string s) {
				return new Tuple<FSharpOption<SideText>, string> (orientation, s);
			}
		}

		/// <summary>
		/// A predicate that matches a listed entry when both its orientation and its shape name
		/// equal the captured ones.
		/// </summary>
		[System.Serializable]
		internal sealed class OrientationShownMatcher : FSharpFunc<Tuple<FSharpOption<SideText>, string>, bool> {
			public FSharpOption<SideText> orientation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string ShownText;

			[DebuggerNonUserCode]
			internal OrientationShownMatcher (FSharpOption<SideText> orientation, string shownText) {
				this.orientation = orientation;
				this.ShownText = shownText;
			}

			public override bool Invoke (Tuple<FSharpOption<SideText>, string> y) {
				FSharpOption<SideText> item = y.Item1;
				string item2 = y.Item2;
				// Generic equality compares the options structurally, so None matches None and
				// Some Horizontal matches only Some Horizontal.
				if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<SideText>> (LanguagePrimitives.GenericEqualityComparer, orientation, item)) {
				// The orientation already matches here, and the names are then compared ordinally
				// and case-sensitively.
				return string.Equals (ShownText, item2);
				} else {
				return false;
				}
			}
		}

		/// <summary>
		/// Restores a fixed default into a numeric input when invoked; used as the action of the
		/// menu built in BindNumericMenu.
		/// </summary>
		[System.Serializable]
		internal sealed class NumericValueSetter : FSharpFunc<Unit, Unit> {
			public Qualerel.SettingsNumericUpDown input;

			public int defaultValue;

			[DebuggerNonUserCode]
			internal NumericValueSetter (Qualerel.SettingsNumericUpDown input, int defaultValue) {
				this.input = input;
				this.defaultValue = defaultValue;
			}

			public override Unit Invoke (Unit unitVar0) {
				// The NumericUpDown Value setter throws ArgumentOutOfRangeException when the value
				// lies outside the input's Minimum and Maximum, so the default has to fit that
				// range.
				input.Value = Convert.ToDecimal (defaultValue);
				return null;
			}
		}

		/// <summary>
		/// Sets a numeric input to a value fixed at construction. It works like NumericValueSetter,
		/// but its constructor takes the value first and then the input.
		/// </summary>
		[System.Serializable]
		internal sealed class NumericValueAssigner : FSharpFunc<Unit, Unit> {
			public int value;

			public Qualerel.SettingsNumericUpDown input;

			[DebuggerNonUserCode]
			internal NumericValueAssigner (int value, Qualerel.SettingsNumericUpDown input) {
				this.value = value;
				this.input = input;
			}

			/// <summary>
			/// The same Minimum and Maximum rule applies here: a value outside the input's range
			/// makes this assignment throw.
			/// </summary>
			public override Unit Invoke (Unit unitVar0) {
				input.Value = Convert.ToDecimal (value);
				return null;
			}
		}

		/// <summary>
		/// Loads the pinned-tab width from the captured appearance into the pinned group's original
		/// input.
		/// </summary>
		[System.Serializable]
		internal sealed class PinnedOrgSetter : FSharpFunc<Unit, Unit> {
			internal PinnedOrgSetter (Qualerel.EdgeSettingsPanel @this, Qualerel.TabAppearanceInfo appearance) { this.@this = @this; this.Appearance = appearance; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public Qualerel.TabAppearanceInfo Appearance;

			/// <summary>
			/// Appearance is read only here, at call time, so the width used is the one the
			/// appearance object holds when the action runs.
			/// </summary>
			public override Unit Invoke (Unit unitVar0) {
				// Appearance.tabPinnedTabWidth must fall within the range of original, or the assignment throws.
				this.@this.pinned.original.Value = Convert.ToDecimal (Appearance.tabPinnedTabWidth);
				return null;
			}
		}

		/// <summary>
		/// Adds a delegate to the table's Layout event. With the remover and LayoutHandlerFactory
		/// it makes the add, remove and create triple that RuntimeHelpers.CreateEvent takes.
		/// </summary>
		[System.Serializable]
		internal sealed class LayoutHandlerAdder : FSharpFunc<LayoutEventHandler, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TableLayoutPanel eventTarget;

			[DebuggerNonUserCode]
			internal LayoutHandlerAdder (TableLayoutPanel eventTarget) {
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke (LayoutEventHandler eventDelegate) {
				((Control) eventTarget).Layout += eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// The removal half of the same triple; it must remove the exact delegate instance that the
		/// adder added, or the handler stays attached.
		/// </summary>
		[System.Serializable]
		internal sealed class LayoutHandlerRemover : FSharpFunc<LayoutEventHandler, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public TableLayoutPanel eventTarget;

			[DebuggerNonUserCode]
			internal LayoutHandlerRemover (TableLayoutPanel eventTarget) {
				this.eventTarget = eventTarget;
			}

			public override Unit Invoke (LayoutEventHandler eventDelegate) {
				((Control) eventTarget).Layout -= eventDelegate;
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried Layout callback to the two-argument LayoutEventHandler signature.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class LayoutEventHandlerBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback;

			public LayoutEventHandlerBridge (FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, LayoutEventArgs delegateArg1) {
				// InvokeFast passes sender and args in one call and takes the direct two-argument
				// path when the callback is an optimized two-argument closure.
				FSharpFunc<object, LayoutEventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Builds a LayoutEventHandler from a curried callback by wrapping it in a new bridge, so
		/// each call yields a distinct delegate.
		/// </summary>
		[System.Serializable]
		internal sealed class LayoutHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>>, LayoutEventHandler> {
			[DebuggerNonUserCode]
			internal LayoutHandlerFactory () {
			}

			public override LayoutEventHandler Invoke (FSharpFunc<object, FSharpFunc<LayoutEventArgs, Unit>> callback) {
				// The delegate targets the bridge's Invoke, so the bridge, and through it the
				// callback, lives as long as the delegate stays subscribed.
				return new LayoutEventHandler (new ControlEventBindings.LayoutEventHandlerBridge (callback).Invoke);
			}

			/// <summary>
			/// One shared instance; the factory holds no state.
			/// </summary>
			internal static readonly ControlEventBindings.LayoutHandlerFactory Instance = new ControlEventBindings.LayoutHandlerFactory ();
		}

		/// <summary>
		/// On each layout of the text options, lines up textCombo and the first column with the
		/// control in column 2, row 0 of the outside table.
		/// </summary>
		[System.Serializable]
		internal sealed class TextOptionsLayoutHandler : FSharpFunc<LayoutEventArgs, Unit> {
			internal TextOptionsLayoutHandler (Qualerel.EdgeSettingsPanel @this, TableLayoutPanel textOptions) { this.@this = @this; this.textOptions = textOptions; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public TableLayoutPanel textOptions;

			public override Unit Invoke (LayoutEventArgs _arg1) {
				// The outside table must hold a control at column 2, row 0; its left margin and
				// its left edge drive both adjustments below.
				Control controlFromPosition = this.@this.outside.table.GetControlFromPosition (2, 0);
				int leftMargin;
				Padding margin = controlFromPosition.Margin;
				leftMargin = margin.Left;
				Padding comboMargin = ((Control) this.@this.textCombo).Margin;
				// The margin is replaced only when its right side differs, which also resets the
				// left to 0 and the top and bottom to EdgeRows.marginPx. Skipping equal values
				// avoids setting a margin from inside a Layout handler when nothing would change.
				if (comboMargin.Right != leftMargin) {
				((Control) this.@this.textCombo).Margin = new Padding (0, Qualerel.EdgeRows.marginPx, leftMargin, Qualerel.EdgeRows.marginPx);
				}
				int columnWidth;
				Size minimumSize = ((Control) this.@this.textCombo).MinimumSize;
				// For example, a minimum combo width of 120 and a left margin of 6 give 126. If
				// the outside control starts at 140, the column becomes 140; if it starts at 100,
				// the column stays at 126.
				int minimumWidth = minimumSize.Width + leftMargin;
				int left = controlFromPosition.Left;
				int widest;
				if (minimumWidth < left) {
				widest = left;
				} else {
				widest = minimumWidth;
				}
				columnWidth = widest;
				// The stored width is a float, cast to int for the comparison, so it is reassigned
				// only when the whole-pixel width has changed and an unchanged width does not
				// cause another round of layout.
				if ((int) textOptions.ColumnStyles[0].Width != columnWidth) {
				textOptions.ColumnStyles[0].Width = (float) columnWidth;
				return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback to an EventHandler-shaped Invoke.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class ArgsEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public ArgsEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Ignores the event arguments and calls the panel's saveShape.
		/// </summary>
		[System.Serializable]
		internal sealed class SaveShapeHandler : FSharpFunc<EventArgs, Unit> {
			internal SaveShapeHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg2) {
				this.@this.saveShape ();
				return null;
			}
		}

		/// <summary>
		/// Another (sender, EventArgs) adapter with the same body as ArgsEventBridge, used for the
		/// shape combo's selection events.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class ComboSelectionInvoker {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public ComboSelectionInvoker (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Handles a change in the text orientation selection by redisplaying the shapes for that
		/// orientation and saving the result.
		/// </summary>
		[System.Serializable]
		internal sealed class ShapeComboChangedHandler : FSharpFunc<EventArgs, Unit> {
			internal ShapeComboChangedHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg3) {
				// While the panel is refreshing, the event is ignored, so setting controls from
				// code does not redisplay or save.
				if (!this.@this.refreshing) {
				SideText sideText;
				// Index 1 means Horizontal; index 0, any other index, and -1 when nothing is
				// selected all mean Vertical.
				if (((ListControl) this.@this.textCombo).SelectedIndex == 1) {
				sideText = SideText.Horizontal;
				} else {
				sideText = SideText.Vertical;
				}
				SideText sideText2 = sideText;
				FSharpOption<SideText> orientation = FSharpOption<SideText>.Some (sideText2);
				// Shapes are reshown for the new orientation with the currently shown shape before
				// saveShape runs, so the save reads the updated display.
				this.@this.showShapes (orientation, this.@this.shownShape ());
				this.@this.saveShape ();
				return null;
				}
				return null;
			}
		}

		/// <summary>
		/// Another (sender, EventArgs) adapter with the same body as the others, used for combo box
		/// selection events.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class ComboBoxSelectionInvoker {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public ComboBoxSelectionInvoker (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// On any change of the text-bottom combo, passes a TextBottomInsideWriter to the panel's
		/// write.
		/// </summary>
		[System.Serializable]
		internal sealed class TextBottomChangedHandler : FSharpFunc<EventArgs, Unit> {
			internal TextBottomChangedHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg4) {
				this.@this.write (new ControlEventBindings.TextBottomInsideWriter (this.@this));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class TextBottomInsideWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes whether tab text sits inside at the bottom, reading the combo's selection
			/// when the writer runs rather than when it is made.
			/// </summary>
			internal TextBottomInsideWriter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// Only index 1 writes false: index 0 and -1 (no selection) both write true.
				Qualerel.TabEdgeSettings.writeBool (root, this.@this.targetEdge, "tabTextBottomInside", ((ListControl) this.@this.textBottomCombo).SelectedIndex != 1);
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class NumericEventSubscriber : FSharpFunc<string, Unit> {
			/// <summary>
			/// When invoked with a key, subscribes to the input's value changes so that each change
			/// writes that key as an int for the panel's edge.
			/// </summary>
			internal NumericEventSubscriber (NumericUpDown input, Qualerel.EdgeSettingsPanel @this) { this.input = input; this.@this = @this; }

			public NumericUpDown input;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (string key) {
				// CreateEvent builds an event from the NumericInputValueAdder, the
				// NumericInputValueRemover and the handler factory, and AddToObservable attaches
				// NumericChangedHandler to it. Calling this twice with the same input adds a
				// second handler, so one change then writes twice.
				CommonExtensions.AddToObservable<EventArgs> (RuntimeHelpers.CreateEvent<EventHandler, EventArgs> (new ControlEventBindings.NumericInputValueAdder (input), new ControlEventBindings.NumericInputValueRemover (input), ControlEventBindings.NumericInputValueHandlerFactory.Instance), new ControlEventBindings.NumericChangedHandler (input, this.@this, key));
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback for numeric input events, in the same way
		/// as the other bridges.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class NumericEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public NumericEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		[System.Serializable]
		internal sealed partial class NumericChangedHandler : FSharpFunc<EventArgs, Unit> {
			/// <summary>
			/// Handles one value change by handing the panel's write a NumericValueWriter for the
			/// bound input and key.
			/// </summary>
			internal NumericChangedHandler (NumericUpDown input, Qualerel.EdgeSettingsPanel @this, string key) { this.input = input; this.@this = @this; this.key = key; }

			public NumericUpDown input;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public string key;

			public override Unit Invoke (EventArgs _arg5) {
				// A new writer is built for each change and reads input.Value only when it runs,
				// so the value written is the one at write time.
				this.@this.write (new ControlEventBindings.NumericValueWriter (input, this.@this, key));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class NumericValueWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes a numeric input's current value under a fixed key for the panel's edge.
			/// </summary>
			internal NumericValueWriter (NumericUpDown input, Qualerel.EdgeSettingsPanel @this, string key) { this.input = input; this.@this = @this; this.key = key; }

			public NumericUpDown input;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public string key;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// The decimal is truncated to an int, so 12.7 is stored as 12; values outside the
				// int range throw.
				Qualerel.TabEdgeSettings.writeInt (root, this.@this.targetEdge, key, (int) input.Value);
				return null;
			}
		}

		/// <summary>
		/// Forwards a key unchanged to the wrapped handler; it exists only to give this slot its
		/// own function type.
		/// </summary>
		[System.Serializable]
		internal sealed class FirstKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal FirstKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Builds the key handler for a numeric input through CreateSettingKeyHandler and wraps it,
		/// so calling the result with a key makes the subscription.
		/// </summary>
		[System.Serializable]
		internal sealed class FirstKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal FirstKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.FirstKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Plain pass-through to the wrapped key handler, the same as FirstKeyWrapper.
		/// </summary>
		[System.Serializable]
		internal sealed class SecondKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal SecondKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Same steps as FirstKeyWrapperFactory for the second numeric slot: it creates the
		/// handler, then wraps it.
		/// </summary>
		[System.Serializable]
		internal sealed class SecondKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal SecondKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.SecondKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the third slot; it adds no behavior of its own.
		/// </summary>
		[System.Serializable]
		internal sealed class ThirdKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal ThirdKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Third-slot factory; nothing subscribes until the returned function receives a key.
		/// </summary>
		[System.Serializable]
		internal sealed class ThirdKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal ThirdKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.ThirdKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the fourth slot.
		/// </summary>
		[System.Serializable]
		internal sealed class FourthKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal FourthKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Fourth-slot factory, with the same handler-then-wrap order as the others.
		/// </summary>
		[System.Serializable]
		internal sealed class FourthKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal FourthKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.FourthKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the fifth slot.
		/// </summary>
		[System.Serializable]
		internal sealed class FifthKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal FifthKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Fifth-slot factory; the panel is captured at construction and the input is passed per
		/// call.
		/// </summary>
		[System.Serializable]
		internal sealed class FifthKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal FifthKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.FifthKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the sixth slot.
		/// </summary>
		[System.Serializable]
		internal sealed class SixthKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal SixthKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Sixth-slot factory, identical in behavior to the other seven.
		/// </summary>
		[System.Serializable]
		internal sealed class SixthKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal SixthKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.SixthKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the seventh slot.
		/// </summary>
		[System.Serializable]
		internal sealed class SeventhKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal SeventhKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Seventh-slot factory; each call builds a new handler, so one input passed twice can end
		/// up subscribed twice once both results are given keys.
		/// </summary>
		[System.Serializable]
		internal sealed class SeventhKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal SeventhKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.SeventhKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Pass-through wrapper for the eighth and last slot.
		/// </summary>
		[System.Serializable]
		internal sealed class EighthKeyWrapper : FSharpFunc<string, Unit> {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, Unit> Inner;

			[DebuggerNonUserCode]
			internal EighthKeyWrapper (FSharpFunc<string, Unit> inner) {
				this.Inner = inner;
			}

			public override Unit Invoke (string arg10) {
				return Inner.Invoke (arg10);
			}
		}

		/// <summary>
		/// Eighth-slot factory; all eight factories share CreateSettingKeyHandler and differ only
		/// in which wrapper type they return.
		/// </summary>
		[System.Serializable]
		internal sealed class EighthKeyWrapperFactory : FSharpFunc<Qualerel.SettingsNumericUpDown, FSharpFunc<string, Unit>> {
			internal EighthKeyWrapperFactory (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override FSharpFunc<string, Unit> Invoke (Qualerel.SettingsNumericUpDown arg00) {
				FSharpFunc<string, Unit> handler = ControlEventBindings.CreateSettingKeyHandler (this.@this, arg00);
				return new ControlEventBindings.EighthKeyWrapper (handler);
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback to an EventHandler-shaped Invoke for
		/// events that should repaint the shape combo.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class InvalidateEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public InvalidateEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Marks the shape combo for repainting; it changes no setting and writes nothing.
		/// </summary>
		[System.Serializable]
		internal sealed class ShapeInvalidateHandler : FSharpFunc<EventArgs, Unit> {
			internal ShapeInvalidateHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg6) {
				((Control) this.@this.shapeCombo).Invalidate ();
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback for the pinned-width controls.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class PinnedEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public PinnedEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Handles a change in the pinned-width controls: the original-width input is enabled only
		/// while wide is checked, and the icon state is then written.
		/// </summary>
		[System.Serializable]
		internal sealed class PinnedToggleHandler : FSharpFunc<EventArgs, Unit> {
			internal PinnedToggleHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			/// <summary>
			/// The input's enabled state follows wide before the write is queued, so the control
			/// updates even if writing fails.
			/// </summary>
			public override Unit Invoke (EventArgs _arg7) {
				((Control) this.@this.pinned.original).Enabled = this.@this.pinned.wide.Checked;
				this.@this.write (new ControlEventBindings.PinnedWidthIconWriter (this.@this));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class PinnedWidthIconWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes the pinned icon checkbox state as a bool for the panel's edge, reading
			/// Checked when the writer runs.
			/// </summary>
			internal PinnedWidthIconWriter (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				Qualerel.TabEdgeSettings.writeBool (root, this.@this.targetEdge, "tabPinnedTabWidthIcon", this.@this.pinned.icon.Checked);
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback for alignment combo events.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class AlignEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public AlignEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Maps the alignment selection to an Align value and writes it for the panel's edge.
		/// </summary>
		[System.Serializable]
		internal sealed class AlignChangedHandler : FSharpFunc<EventArgs, Unit> {
			internal AlignChangedHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg8) {
				Align align;
				// Index 1 gives AlignEnd; index 0, any other index, and -1 with no selection give
				// AlignStart.
				if (((ListControl) this.@this.alignCombo).SelectedIndex == 1) {
				align = Align.AlignEnd;
				} else {
				align = Align.AlignStart;
				}
				Align align2 = align;
				this.@this.write (new ControlEventBindings.AlignWriter (this.@this, align2));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class AlignWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes a fixed Align value, chosen at construction, as the tabAlignment string.
			/// </summary>
			internal AlignWriter (Qualerel.EdgeSettingsPanel @this, Align align) { this.@this = @this; this.align = align; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public Align align;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// AlignEnd is written as "TopRight" and every other tag as "TopLeft".
				Qualerel.TabEdgeSettings.writeString (root, this.@this.targetEdge, "tabAlignment", this.align.Tag != (Qualerel.TabEdges.Align.Tags.AlignEnd) ? "TopLeft" : "TopRight");
				return null;
			}
		}

		/// <summary>
		/// Adapts a curried (sender, EventArgs) callback for direction combo events.
		/// </summary>
		[System.Serializable]
		[StructLayout (LayoutKind.Auto, CharSet = CharSet.Auto)]
		[System.Runtime.CompilerServices.SpecialName]
		[Microsoft.FSharp.Core.CompilationMapping (SourceConstructFlags.Closure)]
		internal sealed class DirectionEventBridge {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public DirectionEventBridge (FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
				this.callback = callback;
			}

			internal void Invoke (object delegateArg0, EventArgs delegateArg1) {
				FSharpFunc<object, EventArgs>.InvokeFast<Unit> (callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Maps the direction selection to a Direction value and writes it for the panel's edge.
		/// </summary>
		[System.Serializable]
		internal sealed class DirectionChangedHandler : FSharpFunc<EventArgs, Unit> {
			internal DirectionChangedHandler (Qualerel.EdgeSettingsPanel @this) { this.@this = @this; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public override Unit Invoke (EventArgs _arg9) {
				Direction direction;
				// Index 1 gives AlwaysInside; anything else, including -1, gives Outside.
				if (((ListControl) this.@this.directionCombo).SelectedIndex == 1) {
				direction = Direction.AlwaysInside;
				} else {
				direction = Direction.Outside;
				}
				Direction direction2 = direction;
				this.@this.write (new ControlEventBindings.DirectionWriter (this.@this, direction2));
				return null;
			}
		}

		[System.Serializable]
		internal sealed partial class DirectionWriter : FSharpFunc<Newtonsoft.Json.Linq.JObject, Unit> {
			/// <summary>
			/// Writes a fixed Direction value, chosen at construction, as the tabDirection string.
			/// </summary>
			internal DirectionWriter (Qualerel.EdgeSettingsPanel @this, Direction direction) { this.@this = @this; this.direction = direction; }

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public Qualerel.EdgeSettingsPanel @this;

			public Direction direction;

			public override Unit Invoke (Newtonsoft.Json.Linq.JObject root) {
				// AlwaysInside is written as "inside" and every other tag as "outside".
				Qualerel.TabEdgeSettings.writeString (root, this.@this.targetEdge, "tabDirection", this.direction.Tag != (Qualerel.TabEdges.Direction.Tags.AlwaysInside) ? "outside" : "inside");
				return null;
			}
		}

		/// <summary>
		/// Pairs a setting key with its current value from the global settings service.
		/// </summary>
		[System.Serializable]
		internal sealed class SettingTupleFactory : FSharpFunc<string, Tuple<string, object>> {
			[DebuggerNonUserCode]
			internal SettingTupleFactory () {
			}

			public override Tuple<string, object> Invoke (string key) {
				// The ISettings service is resolved on every call, so each pair reflects the value
				// stored when the key is looked up.
				return new Tuple<string, object> (key, Qualerel.GlobalServices.Services.get<Qualerel.ISettings> ().getValue (key));
			}

			/// <summary>
			/// One shared instance; the factory keeps no state between calls.
			/// </summary>
			internal static readonly ControlEventBindings.SettingTupleFactory Instance = new ControlEventBindings.SettingTupleFactory ();
		}
	}
}
