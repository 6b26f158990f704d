/*
 * Holds shared defaults for window-frame tracking, decides which close and pin buttons a tab
 * shows, and reads per-program frameless-window insets from a JSON settings object. The tab button
 * choices come from pure functions over the tab's state and two mode strings, and are returned as
 * an equatable, comparable Decision record. Settings flow from SettingsLoader through parse, which
 * runs EntryCollector over each property and parseEntry over each value, into a case-insensitive
 * dictionary from name to insets. SnapshotCache builds that dictionary once, on the first read of
 * its Value, and load, hasInsets and insetsForName all read that same cached dictionary.
 */
using Qualerel;
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Numerics;
using Newtonsoft.Json.Linq;
using FramelessWindow = Qualerel.FramelessWindow;
namespace EventBindings {
/// <summary>
/// Static state set once by the static constructor before first use: a zero margin, a measurement
/// of 0 and 96, sticky edges all set to StickyNone, a lock object, an entry table keyed by window
/// handle, and the current process id read from a native call.
/// </summary>
internal static class WindowFrameDefaults {
internal static readonly WindowFrameMargin.Margin ZeroMargin;
internal static readonly WindowFrameMargin.Sticky StickyEdges;
internal static readonly WindowFrameMargin.Measurement DefaultMeasurement;
internal static readonly Object SyncRoot;
internal static readonly Dictionary<IntPtr, WindowFrameMargin.Entry> EntriesByHandle;
internal static readonly uint ProcessId;
/// <summary>
/// The static constructor does not set this, so it starts at zero.
/// </summary>
internal static int PendingCount;
static WindowFrameDefaults() {
ZeroMargin = new WindowFrameMargin.Margin(0, 0, 0, 0);
DefaultMeasurement = new WindowFrameMargin.Measurement(0, 96);
StickyEdges = new WindowFrameMargin.Sticky(WindowFrameMargin.StickyNone, WindowFrameMargin.StickyNone, WindowFrameMargin.StickyNone, WindowFrameMargin.StickyNone);
SyncRoot = new Object();
EntriesByHandle = new Dictionary<IntPtr, WindowFrameMargin.Entry>();
ProcessId = WindowFrameMargin.Native.GetCurrentProcessId();
}
}
}
namespace Qualerel {
public static class TabButtonPolicy {
public static string activeOnly { get { return "activeOnly"; } }
public static string all { get { return "all"; } }
public static string none { get { return "none"; } }
/// <summary>
/// Matching is ordinal and case-sensitive, so only the exact strings "all" and "none" pass through;
/// null, "All" or any other text becomes "activeOnly".
/// </summary>
public static string normalize(string mode) {
if (System.String.Equals(mode, "all") || System.String.Equals(mode, "none")) return mode;
return "activeOnly";
}
/// <summary>
/// A pinned tab never shows a close button and an unpinned tab never shows a pin, so showClose and
/// showPin are never both true. Close also needs hover and room, even when closeMode is "all".
/// Example: pinned, not icon-only, pinRoom true, pinMode "activeOnly" and isActive false give
/// showPin true but pinClickable false.
/// </summary>
public static TabButtonPolicy.Decision decide(string closeMode, string pinMode, bool isActive, bool hover, bool pinned, bool iconOnly, bool closeRoom, bool pinRoom) {
bool showPin = pinned && ! iconOnly && pinRoom;
bool showClose = ! pinned && ! iconOnly && closeRoom && hover && TabButtonPolicy.ShouldShowForMode(isActive, closeMode);
bool pinClickable = showPin && TabButtonPolicy.ShouldShowForMode(isActive, pinMode);
return new TabButtonPolicy.Decision(showClose, showPin, pinClickable);
}
/// <summary>
/// After normalizing, "all" yields true and "none" yields false whatever isActive is; any other
/// mode follows isActive.
/// </summary>
internal static bool ShouldShowForMode(bool isActive, string mode) {
string m = TabButtonPolicy.normalize(mode);
if (System.String.Equals(m, "all") || System.String.Equals(m, "none")) return m == "all";
return isActive;
}
[global::System.Serializable]
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)] public sealed class Decision : IEquatable<Decision>, System.Collections.IStructuralEquatable, IComparable<Decision>, IComparable, System.Collections.IStructuralComparable {
[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool showCloseValue;
[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool showPinValue;
[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] internal bool pinClickableValue;
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)] public bool showClose {
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
get {
return showCloseValue;
}
}
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)] public bool showPin {
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
get {
return showPinValue;
}
}
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)] public bool pinClickable {
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
get {
return pinClickableValue;
}
}
public Decision(bool showClose, bool showPin, bool pinClickable) {
this.showCloseValue = showClose;
this.showPinValue = showPin;
this.pinClickableValue = pinClickable;
}
public override string ToString() { return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabButtonPolicy.Decision, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabButtonPolicy.Decision, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TabButtonPolicy.Decision>("%+A")).Invoke(this); }
/// <summary>
/// Orders by showClose, then showPin, then pinClickable, with false before true; a null argument
/// sorts before this instance, so the result is 1.
/// </summary>
public int CompareTo(global::Qualerel.TabButtonPolicy.Decision obj) {
if ((object)this == null) {
return !((object)obj == null) ? -1 : 0; } else {
global::Qualerel.TabButtonPolicy.Decision objTyped = (global::Qualerel.TabButtonPolicy.Decision)obj;
if ((object)objTyped != null) {
int num = System.Collections.Generic.Comparer<bool>.Default.Compare(this.showClose, objTyped.showClose);
if (num < 0) {
return num;} else {
if (num > 0) {
return num;} else {
int num2 = System.Collections.Generic.Comparer<bool>.Default.Compare(this.showPin, objTyped.showPin);
if (num2 < 0) {
return num2;} else {
if (num2 > 0) {
return num2;} else {
return System.Collections.Generic.Comparer<bool>.Default.Compare(this.pinClickable, objTyped.pinClickable);} }} } } else {
return 1; } }
}
/// <summary>
/// A null argument casts to null and gives 1; an object of another type makes the cast throw
/// InvalidCastException.
/// </summary>
public int CompareTo(object obj) {
return this.CompareTo((global::Qualerel.TabButtonPolicy.Decision)obj);
}
/// <summary>
/// Same field order as the typed CompareTo, but each flag goes through the supplied comparer.
/// </summary>
public int CompareTo(object obj, global::System.Collections.IComparer comp) {
global::Qualerel.TabButtonPolicy.Decision objTyped = (global::Qualerel.TabButtonPolicy.Decision)obj;
if ((object)this == null) {
return !((object)((global::Qualerel.TabButtonPolicy.Decision)obj) == null) ? -1 : 0; } else if ((global::Qualerel.TabButtonPolicy.Decision)obj != null) {
int num = comp.Compare(this.showClose, objTyped.showClose);
if (num < 0) {
return num;} else {
if (num > 0) {
return num;} else {
int num2 = comp.Compare(this.showPin, objTyped.showPin);
if (num2 < 0) {
return num2;} else {
if (num2 > 0) {
return num2;} else {
return comp.Compare(this.pinClickable, objTyped.pinClickable);} }} } } else {
return 1; }
}
public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
// Mixes the flags with a fixed constant and bit shifts; it reads only the fields, so equal
// decisions hash alike.
return (object)this == null ? 0 : ((-1640531527 + ((this.pinClickable) ? 1 : 0))+(((-1640531527 + ((this.showPin) ? 1 : 0)))<<6)+(((-1640531527 + ((this.showPin) ? 1 : 0)))>>2)+(((-1640531527 + ((this.showClose) ? 1 : 0))+(((-1640531527 + ((this.showPin) ? 1 : 0)))<<6)+(((-1640531527 + ((this.showPin) ? 1 : 0)))>>2))<<6)+(((-1640531527 + ((this.showClose) ? 1 : 0))+(((-1640531527 + ((this.showPin) ? 1 : 0)))<<6)+(((-1640531527 + ((this.showPin) ? 1 : 0)))>>2))>>2));
}
public sealed override int GetHashCode() {
// Delegates to the structural hash with the F# generic equality comparer, which keeps it
// consistent with Equals.
return ((global::System.Collections.IStructuralEquatable)this).GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
}
public bool Equals(global::Qualerel.TabButtonPolicy.Decision obj, global::System.Collections.IEqualityComparer comp) {
if ((object)this == null) {
return (object)obj == null; } else return (object)obj != null && comp.Equals(this.showClose, obj.showClose) && comp.Equals(this.showPin, obj.showPin) && comp.Equals(this.pinClickable, obj.pinClickable);
}
public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
return (object)(obj as global::Qualerel.TabButtonPolicy.Decision) != null && this.Equals((global::Qualerel.TabButtonPolicy.Decision)obj, comp);
}
public bool Equals(global::Qualerel.TabButtonPolicy.Decision obj) {
if ((object)this == null) {
return (object)obj == null; } else return (object)obj != null && global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEquality<bool>(this.showClose, obj.showClose) && global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEquality<bool>(this.showPin, obj.showPin) && global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEquality<bool>(this.pinClickable, obj.pinClickable);}
public sealed override bool Equals(object obj) {
// Anything that is not a Decision, including null, is unequal.
return (object)(obj as global::Qualerel.TabButtonPolicy.Decision) != null && this.Equals((global::Qualerel.TabButtonPolicy.Decision)obj);
}
}
}
public static class FramelessWindowSettings {
[global::Microsoft.FSharp.Core.Literal] [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public const string fileName = "FramelessWindow.json";
/// <summary>
/// Turns one inset side into a count from 0 to 200. Only JSON integers and floats count; NaN and
/// negatives give 0, larger values are capped and fractions are truncated. Example: 12.7 gives 12,
/// 350 gives 200, -5 gives 0, and the string "10" gives 0.
/// </summary>
internal static int side(global::Newtonsoft.Json.Linq.JToken value) {
if ((object)value == null) {
return 0;
}
if (value.Type == global::Newtonsoft.Json.Linq.JTokenType.Integer || value.Type == global::Newtonsoft.Json.Linq.JTokenType.Float) {
try {
double number = global::Newtonsoft.Json.Linq.Extensions.Value<double>(value);
if (double.IsNaN(number) || number < 0d) return 0;
return (int)System.Math.Min(200d, number);
} catch (System.Exception) {
return 0;
}
}
return 0;
}
/// <summary>
/// Returns None, which is null, to leave a program out. An object is enabled unless its enabled
/// property is the JSON boolean false; a string "false" does not disable it. Missing sides become
/// 0, so {} gives Some of all-zero insets.
/// </summary>
public static global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.FramelessWindow.Insets> parseEntry(global::Newtonsoft.Json.Linq.JToken value) {
if ((object)value == null) {
return null;
}
global::Newtonsoft.Json.Linq.JObject obj = value as global::Newtonsoft.Json.Linq.JObject;
if ((object)obj != null) {
global::Newtonsoft.Json.Linq.JToken item = obj["enabled"];
if (((object)item != null) && item.Type == global::Newtonsoft.Json.Linq.JTokenType.Boolean && !global::Newtonsoft.Json.Linq.Extensions.Value<bool>(item)) {
return null; } else {
return global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.FramelessWindow.Insets>.Some(new FramelessWindow.Insets(global::Qualerel.FramelessWindowSettings.side(obj["left"]), global::Qualerel.FramelessWindowSettings.side(obj["top"]), global::Qualerel.FramelessWindowSettings.side(obj["right"]), global::Qualerel.FramelessWindowSettings.side(obj["bottom"]))); }
}
// A bare true enables the name with zero insets; false, numbers, strings and arrays leave it out.
if (value.Type == global::Newtonsoft.Json.Linq.JTokenType.Boolean && global::Newtonsoft.Json.Linq.Extensions.Value<bool>(value))
return global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.FramelessWindow.Insets>.Some(global::Qualerel.FramelessWindow.zeroInsets);
return null;
}
public static global::System.Collections.Generic.Dictionary<string, global::Qualerel.FramelessWindow.Insets> parse(global::Microsoft.FSharp.Core.FSharpOption<global::Newtonsoft.Json.Linq.JObject> parsed) {
// Ordinal case-insensitive keys make "App" and "app" a single entry.
global::System.Collections.Generic.Dictionary<string, FramelessWindow.Insets> dictionary = new System.Collections.Generic.Dictionary<string, FramelessWindow.Insets>(System.StringComparer.OrdinalIgnoreCase);
// For None the collector never runs and the dictionary stays empty.
global::Microsoft.FSharp.Core.OptionModule.Iterate<global::Newtonsoft.Json.Linq.JObject>(new global::Qualerel.FramelessWindowSettings.EntryCollector(dictionary), parsed);
return dictionary;
}
public static global::System.Collections.Generic.HashSet<string> enabledNames(global::Microsoft.FSharp.Core.FSharpOption<global::Newtonsoft.Json.Linq.JObject> parsed) {
return new System.Collections.Generic.HashSet<string>(global::Qualerel.FramelessWindowSettings.parse(parsed).Keys, System.StringComparer.OrdinalIgnoreCase);
}
/// <summary>
/// The dictionary is built on the first read of Value and the same instance is returned afterwards,
/// so later edits to the settings are not picked up.
/// </summary>
internal static System.Lazy<System.Collections.Generic.Dictionary<string, FramelessWindow.Insets>> snapshot {
get {
return global::EventBindings.SnapshotCache.SnapshotLazy;
}
}
public static global::System.Collections.Generic.HashSet<string> load() {
global::System.Collections.Generic.HashSet<string> hashSet;
// Copies the names into a new set, so callers can change it without touching the cached
// dictionary.
hashSet = new System.Collections.Generic.HashSet<string>(global::Qualerel.FramelessWindowSettings.snapshot.Value.Keys, System.StringComparer.OrdinalIgnoreCase);
return hashSet;
}
public static bool hasInsets() {
System.Collections.Generic.Dictionary<string, FramelessWindow.Insets>.ValueCollection values;
values = global::Qualerel.FramelessWindowSettings.snapshot.Value.Values;
// True when at least one enabled name has insets that differ from zeroInsets; names enabled only
// by a bare true do not count.
return global::Microsoft.FSharp.Collections.SeqModule.Exists<global::Qualerel.FramelessWindow.Insets>(global::Qualerel.FramelessWindowSettings.NonZeroInsetsPredicate.NonZeroInsetsInstance, values);
}
public static FramelessWindow.Insets insetsForName(string name) {
FramelessWindow.Insets insets;
bool flag;
// Lookup ignores case. An unknown name yields zeroInsets, the same result as a name enabled
// without sides, and a null name makes TryGetValue throw ArgumentNullException.
flag = global::Qualerel.FramelessWindowSettings.snapshot.Value.TryGetValue(name, out insets);
return (!flag) ? FramelessWindow.zeroInsets : insets;
}
[global::System.Serializable]
internal sealed class EntryCollector : global::Microsoft.FSharp.Core.FSharpFunc<global::Newtonsoft.Json.Linq.JObject, global::Microsoft.FSharp.Core.Unit> {
public global::System.Collections.Generic.Dictionary<string, global::Qualerel.FramelessWindow.Insets> entries;
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal EntryCollector(global::System.Collections.Generic.Dictionary<string, FramelessWindow.Insets> entries) {
this.entries = entries;
}
/// <summary>
/// Each property is one program name; the names whose value enables them are kept with their insets.
/// </summary>
public override global::Microsoft.FSharp.Core.Unit Invoke(global::Newtonsoft.Json.Linq.JObject obj) {
foreach (global::Newtonsoft.Json.Linq.JProperty property in obj.Properties()) {
global::Microsoft.FSharp.Core.FSharpOption<FramelessWindow.Insets> insets = global::Qualerel.FramelessWindowSettings.parseEntry(property.Value);
// The indexer overwrites, so when two property names differ only by case, the later one wins.
if (insets != null) entries[property.Name] = insets.Value;
}
// Null is the F# unit value here.
return null;
}
}
[global::System.Serializable]
internal sealed class SettingsLoader : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::System.Collections.Generic.Dictionary<string, global::Qualerel.FramelessWindow.Insets>> {
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SettingsLoader() {
}
public override global::System.Collections.Generic.Dictionary<string, FramelessWindow.Insets> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
// Any exception while loading or parsing yields an empty dictionary, so reading the snapshot does
// not throw from here.
try {
return global::Qualerel.FramelessWindowSettings.parse(global::Qualerel.UserOverrides.loadObjectIgnoreCase("Settings", "FramelessWindow.json"));
} catch (System.Exception) {
return global::Qualerel.FramelessWindowSettings.parse(null);}
}
/// <summary>
/// One shared instance, handed to SnapshotCache.
/// </summary>
internal static readonly global::Qualerel.FramelessWindowSettings.SettingsLoader LoaderInstance = new global::Qualerel.FramelessWindowSettings.SettingsLoader();
}
[global::System.Serializable]
internal sealed class NonZeroInsetsPredicate : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.FramelessWindow.Insets, bool> {
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
internal NonZeroInsetsPredicate() {
}
public override bool Invoke(FramelessWindow.Insets y) {
// Compares with zeroInsets using structural equality, so only insets with some side above 0 count.
return !global::Qualerel.FramelessWindow.zeroInsets.Equals(y, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);}
internal static readonly global::Qualerel.FramelessWindowSettings.NonZeroInsetsPredicate NonZeroInsetsInstance = new global::Qualerel.FramelessWindowSettings.NonZeroInsetsPredicate();
}
}
}
namespace EventBindings {
internal static class SnapshotCache {
/// <summary>
/// Created in the static constructor, but the loader does not run until Value is first read; after
/// that the result is cached.
/// </summary>
internal static readonly Lazy<Dictionary<string, global::Qualerel.FramelessWindow.Insets>> SnapshotLazy;
internal static int InitFlag;
static SnapshotCache() {
SnapshotLazy = global::Microsoft.FSharp.Control.LazyExtensions.Create<System.Collections.Generic.Dictionary<string, global::Qualerel.FramelessWindow.Insets>>(global::Qualerel.FramelessWindowSettings.SettingsLoader.LoaderInstance);
}
}
}
