/*
 * Supplies the function objects behind an appearance settings view: turning colour themes into and
 * out of JSON objects, building the theme list and its combo box entries, and reacting to combo
 * box events. ColorThemeParser and ColorThemeSerializer work as a pair over the same fifteen
 * colour keys plus "name". The adder classes fill a shared List<ThemeItem>, and
 * ThemeItemComboAdder mirrors each item into the combo box. ThemeSelectionChangedHandler later
 * reads themeItems at the combo's SelectedIndex, so the list and the combo must hold items in the
 * same order. The remaining classes turn curried F# callbacks into WinForms delegates and attach
 * or detach them on a ComboBox.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Qualerel;
using Newtonsoft.Json.Linq;
namespace EventBindings{
 internal static partial class AppearanceClosures 
{
internal sealed partial class ColorThemeParser : FSharpFunc<JObject, FSharpOption<Qualerel.ColorThemeData>> 
{public override FSharpOption<Qualerel.ColorThemeData> Invoke(JObject item)
{try
{var inactiveTab = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "inactiveTabColor"));var mouseOverTab = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "mouseOverTabColor"));var inactiveText = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "inactiveTextColor"));var inactiveBorder = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "inactiveBorderColor"));var name = OptionModule.DefaultValue<string>("", Qualerel.JObjectHelper.getStringOption(item, "name"));var selectedText = OptionModule.DefaultValue<int>(inactiveText, Qualerel.JObjectHelper.getIntOption(item, "selectedTextColor"));var mouseOverText = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "mouseOverTextColor"));var activeText = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "activeTextColor"));var flashText = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "flashTextColor"));var selectedTabOption = Qualerel.JObjectHelper.getIntOption(item, "selectedTabColor");var selectedTab = OptionModule.DefaultValue<int>(AppearanceClosures.defaultSelectedTabColor(inactiveTab, mouseOverTab), selectedTabOption);var activeTab = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "activeTabColor"));var flashTab = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "flashTabColor"));var selectedBorder = OptionModule.DefaultValue<int>(inactiveBorder, Qualerel.JObjectHelper.getIntOption(item, "selectedBorderColor"));var mouseOverBorder = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "mouseOverBorderColor"));var activeBorder = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "activeBorderColor"));var flashBorder = OptionModule.DefaultValue<int>(0, Qualerel.JObjectHelper.getIntOption(item, "flashBorderColor"));return FSharpOption<Qualerel.ColorThemeData>.Some(new Qualerel.ColorThemeData(name, inactiveText, selectedText, mouseOverText, activeText, flashText, inactiveTab, selectedTab, mouseOverTab, activeTab, flashTab, inactiveBorder, selectedBorder, mouseOverBorder, activeBorder, flashBorder));}
catch (Exception)
{return null;}
}
/// <summary>
/// Shared parser. Each colour key is read as an int and defaults to 0, except three that fall back
/// to other fields: selectedText takes inactiveText, selectedBorder takes inactiveBorder, and
/// selectedTab takes defaultSelectedTabColor(inactiveTab, mouseOverTab). Those sources are read
/// first for this reason. Any exception while reading returns null, which is F#'s None, so bad
/// input skips the theme rather than failing the caller.
/// </summary>
internal static readonly ColorThemeParser Instance = new ColorThemeParser();}
/// <summary>
/// Writes the name and all fifteen colour keys that ColorThemeParser reads, so none of the parser's
/// defaults apply to its output.
/// </summary>
[Serializable]
internal sealed class ColorThemeSerializer : FSharpFunc<Qualerel.ColorThemeData, JObject> 
{[DebuggerNonUserCode]
internal ColorThemeSerializer()
 {}
/// <summary>
/// Values are boxed to object before setValue; the key names must stay identical to the parser's or
/// saved themes would come back with default colours.
/// </summary>
public override JObject Invoke(Qualerel.ColorThemeData t)
{var jObject = new JObject();Qualerel.JObjectHelper.setValue(jObject, "name", t.themeName);Qualerel.JObjectHelper.setValue(jObject, "inactiveTextColor", (object)t.inactiveTextColor);Qualerel.JObjectHelper.setValue(jObject, "selectedTextColor", (object)t.selectedTextColor);Qualerel.JObjectHelper.setValue(jObject, "mouseOverTextColor", (object)t.mouseOverTextColor);Qualerel.JObjectHelper.setValue(jObject, "activeTextColor", (object)t.activeTextColor);Qualerel.JObjectHelper.setValue(jObject, "flashTextColor", (object)t.flashTextColor);Qualerel.JObjectHelper.setValue(jObject, "inactiveTabColor", (object)t.inactiveTabColor);Qualerel.JObjectHelper.setValue(jObject, "selectedTabColor", (object)t.selectedTabColor);Qualerel.JObjectHelper.setValue(jObject, "mouseOverTabColor", (object)t.mouseOverTabColor);Qualerel.JObjectHelper.setValue(jObject, "activeTabColor", (object)t.activeTabColor);Qualerel.JObjectHelper.setValue(jObject, "flashTabColor", (object)t.flashTabColor);Qualerel.JObjectHelper.setValue(jObject, "inactiveBorderColor", (object)t.inactiveBorderColor);Qualerel.JObjectHelper.setValue(jObject, "selectedBorderColor", (object)t.selectedBorderColor);Qualerel.JObjectHelper.setValue(jObject, "mouseOverBorderColor", (object)t.mouseOverBorderColor);Qualerel.JObjectHelper.setValue(jObject, "activeBorderColor", (object)t.activeBorderColor);Qualerel.JObjectHelper.setValue(jObject, "flashBorderColor", (object)t.flashBorderColor);return jObject;}
internal static readonly ColorThemeSerializer Instance = new ColorThemeSerializer();}
/// <summary>
/// Appends a preset entry, holding only the name, to a list it shares with the caller.
/// </summary>
[Serializable]
internal sealed class PresetThemeAdder : FSharpFunc<string, Unit> 
{[DebuggerNonUserCode]
internal PresetThemeAdder(List<ThemeItem> items)
 {this.items = items;}
/// <summary>
/// Returns null, the runtime value of F# unit.
/// </summary>
public override Unit Invoke(string name)
{this.items.Add(Qualerel.ThemeItem.NewPreset(name));return null;}
public List<ThemeItem> items;}
/// <summary>
/// Appends a custom entry holding only the theme name; the colours stay in the ColorThemeData and
/// are looked up by name later.
/// </summary>
[Serializable]
internal sealed class CustomThemeAdder : FSharpFunc<Qualerel.ColorThemeData, Unit> 
{[DebuggerNonUserCode]
internal CustomThemeAdder(List<Qualerel.ThemeItem> items)
 {this.items = items;}
public override Unit Invoke(Qualerel.ColorThemeData t)
{this.items.Add(Qualerel.ThemeItem.NewCustomTheme(t.themeName));return null;}
public List<Qualerel.ThemeItem> items;}
/// <summary>
/// Adapts a curried F# callback to the (sender, EventArgs) shape of an EventHandler delegate.
/// </summary>
[Serializable]
 internal sealed class EventHandlerForwarder 
{public EventHandlerForwarder(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
 {this.callback = callback;}
public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
/// <summary>
/// InvokeFast passes both arguments in one call instead of first building a partially applied
/// function.
/// </summary>
internal void Invoke(object delegateArg0, EventArgs delegateArg1)
{FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);}}
/// <summary>
/// Sizes the drop-down so it shows at most sixteen items without a scroll bar.
/// </summary>
[Serializable]
internal sealed class DropDownHeightUpdater : FSharpFunc<EventArgs, Unit> 
{[DebuggerNonUserCode]
internal DropDownHeightUpdater(ComboBox combo)
 {this.combo = combo;}
/// <summary>
/// Item count is capped at 16; an empty combo gives zero items to measure.
/// </summary>
public override Unit Invoke(EventArgs e)
{var count = this.combo.Items.Count;int visibleCount;if (16 < count)
 {visibleCount = 16;}
else
 {visibleCount = count;}
// Sums the real height of each visible item. With 20 items of 24 pixels each, only the first 16
// count, giving 384. The checked addition throws OverflowException rather than wrapping.
var totalHeight = 0;for (var i = 0; i < visibleCount; i++)
 {totalHeight = checked(totalHeight + this.combo.GetItemHeight(i));}
// Adds a DPI-scaled 4-pixel margin, so an empty combo still gets a drop-down of that margin alone.
this.combo.DropDownHeight = totalHeight + Qualerel.SettingsDpi.px(4);return null;}
public ComboBox combo;}
/// <summary>
/// Adds the display text for one theme item to colorThemeComboBox. Custom themes show their name,
/// the unsaved custom entry shows "Custom", and presets show their preset name.
/// </summary>
[Serializable]
internal sealed class ThemeItemComboAdder : FSharpFunc<ThemeItem, Unit> 
{internal ThemeItemComboAdder(AppearanceView @this) { this.@this = @this; }
public override Unit Invoke(ThemeItem item)
{if (item is ThemeItem.CustomTheme)
 {this.@this.colorThemeComboBox.Items.Add(((ThemeItem.CustomTheme)item).item);}
else if (item is ThemeItem._UnsavedCustom)
 {this.@this.colorThemeComboBox.Items.Add("Custom");}
else
 {this.@this.colorThemeComboBox.Items.Add(((ThemeItem.Preset)item).item);}
return null;}
public AppearanceView @this;}
/// <summary>
/// Finds the index of the first theme item whose colours equal the current colours, and stores it
/// in the shared found reference.
/// </summary>
[Serializable]
internal sealed class ThemeMatchFinder : OptimizedClosures.FSharpFunc<int, ThemeItem, Unit> 
{internal ThemeMatchFinder(AppearanceView @this, ColorThemeData current, FSharpRef<int> found) { this.@this = @this; this.current = current; this.found = found; }
/// <summary>
/// Stops updating once found is zero or more, so the first match wins; the caller must start found
/// below zero or nothing is recorded. The unsaved custom entry never matches.
/// </summary>
public override Unit Invoke(int i, ThemeItem item)
{if (this.found.contents < 0)
 {if (item is ThemeItem.Preset)
 {var presetName = ((ThemeItem.Preset)item).item;if (this.@this.colorsMatch(this.@this.getPresetColors(presetName), this.current))
 {this.found.contents = i;}
}
 else if (item is ThemeItem.CustomTheme)
 {var themeName = ((ThemeItem.CustomTheme)item).item;var match = ListModule.TryFind<Qualerel.ColorThemeData>(new ColorThemeNameMatch(themeName), this.@this.customThemes);if (match != null && this.@this.colorsMatch(match.Value, this.current))
 {this.found.contents = i;}
}
}
// A custom entry whose name is not in customThemes is skipped rather than treated as an error.
return null;}
public AppearanceView @this;
public ColorThemeData current;
public FSharpRef<int> found;}
/// <summary>
/// Predicate matching a theme by exact, case-sensitive name.
/// </summary>
[Serializable]
internal sealed class ColorThemeNameMatch : FSharpFunc<Qualerel.ColorThemeData, bool> 
{[DebuggerNonUserCode]
internal ColorThemeNameMatch(string name)
 {this.name = name;}
public override bool Invoke(Qualerel.ColorThemeData t)
{return string.Equals(t.themeName, this.name);}
public string name;}
/// <summary>
/// Same exact-name predicate as ColorThemeNameMatch, built separately for its own call site.
/// </summary>
[Serializable]
internal sealed class ColorThemeNameFilter : FSharpFunc<Qualerel.ColorThemeData, bool> 
{[DebuggerNonUserCode]
internal ColorThemeNameFilter(string name)
 {this.name = name;}
public override bool Invoke(Qualerel.ColorThemeData t)
{return string.Equals(t.themeName, this.name);}
public string name;}
/// <summary>
/// Subscribes a MeasureItem handler to the captured combo box; paired with
/// ComboMeasureHandlerRemover so the same delegate can later be detached.
/// </summary>
[Serializable]
internal sealed class ComboMeasureHandlerAdder : FSharpFunc<MeasureItemEventHandler, Unit> 
{[DebuggerNonUserCode]
internal ComboMeasureHandlerAdder(ComboBox eventTarget)
 {this.eventTarget = eventTarget;}
public override Unit Invoke(MeasureItemEventHandler eventDelegate)
{this.eventTarget.MeasureItem += eventDelegate;return null;}
public ComboBox eventTarget;}
/// <summary>
/// Detaches a MeasureItem handler; it only has an effect when given the same delegate instance that
/// was added.
/// </summary>
[Serializable]
internal sealed class ComboMeasureHandlerRemover : FSharpFunc<MeasureItemEventHandler, Unit> 
{[DebuggerNonUserCode]
internal ComboMeasureHandlerRemover(ComboBox eventTarget)
 {this.eventTarget = eventTarget;}
public override Unit Invoke(MeasureItemEventHandler eventDelegate)
{this.eventTarget.MeasureItem -= eventDelegate;return null;}
public ComboBox eventTarget;}
/// <summary>
/// Adapts a curried callback to the MeasureItemEventHandler signature.
/// </summary>
[Serializable]
 internal sealed class MeasureItemHandlerWrapper 
{public MeasureItemHandlerWrapper(FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback)
 {this.callback = callback;}
public FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback;
internal void Invoke(object delegateArg0, MeasureItemEventArgs delegateArg1)
{FSharpFunc<object, MeasureItemEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);}}
/// <summary>
/// Builds a new delegate around each callback, so two calls with the same callback yield delegates
/// that do not compare equal for removal.
/// </summary>
[Serializable]
internal sealed class MeasureItemHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>>, MeasureItemEventHandler> 
{[DebuggerNonUserCode]
internal MeasureItemHandlerFactory()
 {}
public override MeasureItemEventHandler Invoke(FSharpFunc<object, FSharpFunc<MeasureItemEventArgs, Unit>> callback)
{return new MeasureItemEventHandler(new AppearanceClosures.MeasureItemHandlerWrapper(callback).Invoke);}
internal static readonly MeasureItemHandlerFactory Instance = new MeasureItemHandlerFactory();}
/// <summary>
/// Gives every combo item the same DPI-scaled height of 20, whatever its index.
/// </summary>
[Serializable]
internal sealed class ComboItemHeightSetter : FSharpFunc<MeasureItemEventArgs, Unit> 
{[DebuggerNonUserCode]
internal ComboItemHeightSetter()
 {}
public override Unit Invoke(MeasureItemEventArgs e)
{e.ItemHeight = Qualerel.SettingsDpi.px(20);return null;}
internal static readonly ComboItemHeightSetter Instance = new ComboItemHeightSetter();}
/// <summary>
/// Subscribes a DrawItem handler; paired with ComboDrawHandlerRemover.
/// </summary>
[Serializable]
internal sealed class ComboDrawHandlerAdder : FSharpFunc<DrawItemEventHandler, Unit> 
{[DebuggerNonUserCode]
internal ComboDrawHandlerAdder(ComboBox eventTarget)
 {this.eventTarget = eventTarget;}
public override Unit Invoke(DrawItemEventHandler eventDelegate)
{this.eventTarget.DrawItem += eventDelegate;return null;}
public ComboBox eventTarget;}
/// <summary>
/// Detaches a DrawItem handler; it needs the same delegate instance that was added.
/// </summary>
[Serializable]
internal sealed class ComboDrawHandlerRemover : FSharpFunc<DrawItemEventHandler, Unit> 
{[DebuggerNonUserCode]
internal ComboDrawHandlerRemover(ComboBox eventTarget)
 {this.eventTarget = eventTarget;}
public override Unit Invoke(DrawItemEventHandler eventDelegate)
{this.eventTarget.DrawItem -= eventDelegate;return null;}
public ComboBox eventTarget;}
/// <summary>
/// Adapts a curried callback to the DrawItemEventHandler signature.
/// </summary>
[Serializable]
 internal sealed class DrawItemHandlerWrapper 
{public DrawItemHandlerWrapper(FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback)
 {this.callback = callback;}
public FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback;
internal void Invoke(object delegateArg0, DrawItemEventArgs delegateArg1)
{FSharpFunc<object, DrawItemEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);}}
/// <summary>
/// Wraps each callback in a fresh DrawItemEventHandler; keep the returned delegate if it must be
/// removed later.
/// </summary>
[Serializable]
internal sealed class DrawItemHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>>, DrawItemEventHandler> 
{[DebuggerNonUserCode]
internal DrawItemHandlerFactory()
 {}
public override DrawItemEventHandler Invoke(FSharpFunc<object, FSharpFunc<DrawItemEventArgs, Unit>> callback)
{return new DrawItemEventHandler(new AppearanceClosures.DrawItemHandlerWrapper(callback).Invoke);}
internal static readonly DrawItemHandlerFactory Instance = new DrawItemHandlerFactory();}
/// <summary>
/// Same adapter as EventHandlerForwarder, a separate instance for another subscription.
/// </summary>
[Serializable]
 internal sealed class EventHandlerWrapper 
{public EventHandlerWrapper(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
 {this.callback = callback;}
public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
internal void Invoke(object delegateArg0, EventArgs delegateArg1)
{FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);}}
/// <summary>
/// Applies the theme chosen in colorThemeComboBox.
/// </summary>
[Serializable]
internal sealed class ThemeSelectionChangedHandler : FSharpFunc<EventArgs, Unit> 
{internal ThemeSelectionChangedHandler(AppearanceView @this) { this.@this = @this; }
/// <summary>
/// When initializingTheme or suppressEvents is set, it does nothing at all, so code can change the
/// selection without reapplying colours or refreshing buttons. SelectedIndex is -1 when nothing is
/// selected, which the bounds check rejects. A custom theme missing from customThemes applies
/// nothing. The unsaved custom entry reapplies savedCustomColors, or the "Light" preset colours
/// when none were saved. Each preset name maps to one appearance-info property on IProgram; a name
/// outside the nine listed applies nothing.
/// </summary>
public override Unit Invoke(EventArgs e)
{if (!this.@this.initializingTheme && !this.@this.suppressEvents)
 {var selectedIndex = this.@this.colorThemeComboBox.SelectedIndex;if (selectedIndex >= 0 && selectedIndex < this.@this.themeItems.Length)
 {var themeItem = this.@this.themeItems[selectedIndex];if (themeItem is ThemeItem.CustomTheme)
 {var customTheme = ListModule.TryFind<Qualerel.ColorThemeData>(new ColorThemeNameLookup(((ThemeItem.CustomTheme)themeItem).item), this.@this.customThemes);if (customTheme != null)
 {this.@this.applyCustomTheme(customTheme.Value);}
}
 else if (themeItem is ThemeItem._UnsavedCustom)
 {var savedColors = this.@this.savedCustomColors;if (savedColors == null)
 {this.@this.applyCustomTheme(this.@this.getPresetColors("Light"));}
 else
 {this.@this.applyCustomTheme(savedColors.Value);}
}
 else
 {var preset = ((ThemeItem.Preset)themeItem).item;if (string.Equals(preset, "Light"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo);}
 else if (string.Equals(preset, "Light Mono"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().lightMonoTabAppearanceInfo);}
 else if (string.Equals(preset, "Dark"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkModeTabAppearanceInfo);}
 else if (string.Equals(preset, "Dark Blue"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkModeBlueTabAppearanceInfo);}
 else if (string.Equals(preset, "Dark Mono 1"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkMonoTabAppearanceInfo);}
 else if (string.Equals(preset, "Dark Mono 2"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkMono2TabAppearanceInfo);}
 else if (string.Equals(preset, "Dark Mono 3"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkMono3TabAppearanceInfo);}
 else if (string.Equals(preset, "Night Horizon"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().nightHorizonTabAppearanceInfo);}
 else if (string.Equals(preset, "Dark Red Frame"))
 {this.@this.applyColorPreset(GlobalServices.Services.get<IProgram>().darkRedFrameTabAppearanceInfo);}
}
}
// Runs whenever the guard passes, including when the index was out of range or no theme was
// applied.
this.@this.updateButtonState();return null;}
// Reached only when one of the guard flags is set.
return null;}
public AppearanceView @this;}
/// <summary>
/// Exact-name predicate used for the custom theme lookup in ThemeSelectionChangedHandler.
/// </summary>
[Serializable]
internal sealed class ColorThemeNameLookup : FSharpFunc<Qualerel.ColorThemeData, bool> 
{[DebuggerNonUserCode]
internal ColorThemeNameLookup(string name)
 {this.name = name;}
public override bool Invoke(Qualerel.ColorThemeData t)
{return string.Equals(t.themeName, this.name);}
public string name;}
/// <summary>
/// Passes each int straight to the wrapped function and returns its string unchanged.
/// </summary>
[Serializable]
internal sealed class FunctionAdapter : FSharpFunc<int, string> 
{[DebuggerNonUserCode]
internal FunctionAdapter(FSharpFunc<int, string> inner)
 {this.Inner = inner;}
public override string Invoke(int value)
{return this.Inner.Invoke(value);}
public FSharpFunc<int, string> Inner;}
/// <summary>
/// Wraps a two-argument curried function. Applying the first int wraps the inner partial result in
/// a FunctionAdapter, so both arguments still reach the original function.
/// </summary>
[Serializable]
internal sealed class CurriedFunctionAdapter : FSharpFunc<int, FSharpFunc<int, string>> 
{[DebuggerNonUserCode]
internal CurriedFunctionAdapter(FSharpFunc<int, FSharpFunc<int, string>> inner)
 {this.Inner = inner;}
public override FSharpFunc<int, string> Invoke(int value)
{return new FunctionAdapter(this.Inner.Invoke(value));}
public FSharpFunc<int, FSharpFunc<int, string>> Inner;}}}
