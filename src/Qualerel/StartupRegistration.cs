/*
 * Decides whether an executable starts at logon, and turns that on or off, using shortcut files in
 * the Startup folder plus a legacy entry checked by legacyMatches and removed by
 * LegacyEntryRemover. Paths read from shortcuts or registry command lines are compared with the
 * executable by samePath, which expands environment variables, requires rooted paths and ignores
 * case. Shortcut access goes through one shell-link COM object lent by withLink and released when
 * its callback returns, so lazy scans must be consumed inside that callback. change scans for
 * matching shortcuts, builds a Change plan, then runs creation, deletions and legacy removal,
 * rethrowing the last captured error after every step has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
public static partial class StartupRegistration
{
/// <summary>
/// Accepts only drive-rooted paths such as "C:\a" and paths starting with two separators such as
/// "\\server\share"; "C:a" and "\a" are rejected, so relative or drive-relative paths never reach
/// GetFullPath, where they would resolve against the current directory.
/// </summary>
internal static bool fullyQualified(string path)
{
{
if (path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && IsPathSeparator(path[2])) return true;
// Strictly greater than 2, so a bare "\\" with nothing after it is rejected.
return path.Length > 2 && IsPathSeparator(path[0]) && IsPathSeparator(path[1]);
}
}

/// <summary>
/// Only the target has environment variables expanded; exe is taken literally. Any exception, for
/// example from GetFullPath on invalid characters, is reported as "no match" rather than thrown.
/// </summary>
public static bool samePath(string exe, string target)
{
try
{
{
var matchValue = Environment.ExpandEnvironmentVariables(target);
// Both sides must be fully qualified before normalisation, so "%VAR%\a.exe" matches only if the
// expansion yields a rooted path.
return !string.IsNullOrWhiteSpace(matchValue) && fullyQualified(matchValue) && fullyQualified(exe) ? string.Equals(Path.GetFullPath(exe), Path.GetFullPath(matchValue), StringComparison.OrdinalIgnoreCase) : false;
}
}
catch (Exception)
{
return false;
}
}

/// <summary>
/// Treats a registry value as a command line and reports whether its program part is exe;
/// non-string values never match.
/// </summary>
public static bool registryMatches(string exe, object value)
{
var matchValue = value as string;
if (matchValue != null)
{
var command = matchValue;
var text = command.Trim();
if (text.StartsWith("\""))
{
var num = text.IndexOf('"', 1);
// For "\"C:\App\a.exe\" --min", the closing quote is at index 13, the quoted part "C:\App\a.exe"
// is compared, and the next character is a space, so this is a match. num > 1 rejects an empty
// "\"\"". The quote must end the text or be followed by whitespace.
return num > 1 && samePath(exe, text.Substring(1, num - 1)) ? num == text.Length - 1 || char.IsWhiteSpace(text[num + 1]) : false;
}
else
{
// Unquoted commands may contain spaces in the path, so the whole text is tried first, then every
// prefix ending just before a whitespace character. "C:\Program Files\a.exe -x" matches at the
// prefix cut at the second space.
return samePath(exe, text) || SeqModule.Exists<Tuple<int, char>>(FuncConvert.FromFunc<Tuple<int, char>, bool>(tupledArg => {
var i = tupledArg.Item1;
var c = tupledArg.Item2;
return char.IsWhiteSpace(c) && samePath(exe, text.Substring(0, i));
}), SeqModule.MapIndexed<char, Tuple<int, char>>(FuncConvert.FromFunc<int, char, Tuple<int, char>>((i, c) => new Tuple<int, char>(i, c)), text));
}
}
else
{
return false;
}
}

/// <summary>
/// Creates the COM object for that class ID and passes it as both interfaces. The object is fully
/// released in the finally block, even if the action throws, so the action must not keep either
/// reference after it returns.
/// </summary>
internal static T withLink<T>(FSharpFunc<IShellLink, FSharpFunc<IPersistFile, T>> action)
{
var obj = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00021401-0000-0000-C000-000000000046")));
try
{
return FSharpFunc<IShellLink, IPersistFile>.InvokeFast<T>(action, (IShellLink)obj, (IPersistFile)obj);
}
finally
{
Marshal.FinalReleaseComObject(obj);
}
}

/// <summary>
/// Shell-link calls are made on a single-threaded apartment. The action runs inline when the caller
/// is already STA; otherwise a dedicated STA thread runs it and the caller blocks until that thread
/// finishes.
/// </summary>
internal static T onSta<T>(FSharpFunc<Unit, T> action)
{
if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
{
return action.Invoke(null);
}
else
{
// Reference cells let the thread lambda hand back either a value or the exception it caught,
// because a thread cannot return one directly.
var result = new FSharpRef<FSharpOption<T>>(null);
var error = new FSharpRef<FSharpOption<Exception>>(null);
var thread = new Thread(() => {
try
{
{
result.contents = new FSharpOption<T>(action.Invoke(null));
return;
}
}
catch (Exception obj)
{
error.contents = new FSharpOption<Exception>(obj);
return;
}
});
// The apartment state must be set before Start; setting it afterwards throws.
thread.SetApartmentState(ApartmentState.STA);
thread.Start();
thread.Join();
var matchValue = error.contents;
if (matchValue == null)
{
}
else
{
var ex = matchValue;
// An exception from the worker thread is rethrown on the caller, so callers see failures as if the
// action had run inline.
throw ex.Value;
}
return result.contents.Value;
}
}

public static string readShortcut(string path)
{
return onSta<string>(FuncConvert.FromFunc<Unit, string>(unitVar0 => {
return withLink<string>(FuncConvert.FromFunc<IShellLink, IPersistFile, string>((link, f) => {
return readTarget(link, f, path);
}));
}));
}

/// <summary>
/// The shortcut points at the absolute path of exe and uses exe's own directory as its working
/// directory. Saving overwrites any file already at path.
/// </summary>
public static void createShortcut(string path, string exe)
{
onSta<Unit>(FuncConvert.FromFunc<Unit, Unit>(unitVar0 => {
return withLink<Unit>(FuncConvert.FromFunc<IShellLink, IPersistFile, Unit>((link, f) => {
link.SetPath(Path.GetFullPath(exe));
link.SetWorkingDirectory(Path.GetDirectoryName(Path.GetFullPath(exe)));
f.Save(path, true);
return null;
}));
}));
}

/// <summary>
/// Lazy: targets are read only while the result is enumerated, in input order. A path whose read
/// throws is passed to onError and skipped, so one unreadable shortcut does not end the scan.
/// </summary>
public static IEnumerable<T> matchingTargets<T>(string exe, FSharpFunc<T, string> readTarget, FSharpFunc<Exception, Unit> onError, IEnumerable<T> paths)
{
return SeqModule.Choose<T, T>(FuncConvert.FromFunc<T, FSharpOption<T>>(path => {
try
{
{
if (samePath(exe, readTarget.Invoke(path)))
{
return FSharpOption<T>.Some(path);
}
else
{
return null;
}
}
}
catch (Exception e)
{
onError.Invoke(e);
return null;
}
}), paths);
}

/// <summary>
/// Read errors are ignored here, so unreadable shortcuts simply do not appear in the list.
/// </summary>
public static FSharpList<string> matchingShortcuts(string folder, string exe)
{
return inspectShortcuts<FSharpList<string>>(folder, exe, FuncConvert.FromFunc<Exception, Unit>(_arg1 => {
return null;
}), FuncConvert.FromFunc<IEnumerable<string>, FSharpList<string>>(source => {
return SeqModule.ToList<string>(source);
}));
}

/// <summary>
/// The emptiness test stops enumerating at the first match, so later shortcuts are not read.
/// </summary>
public static bool hasMatchingShortcut(string folder, string exe)
{
return inspectShortcuts<bool>(folder, exe, FuncConvert.FromFunc<Exception, Unit>(_arg2 => {
return null;
}), FuncConvert.FromFunc<IEnumerable<string>, bool>(x => {
return !SeqModule.IsEmpty<string>(x);
}));
}

/// <summary>
/// When enabling, a shortcut is created only if no matching shortcut exists, and nothing is
/// deleted. For example, enabling with ["a.lnk"] gives Create false. When disabling, every listed
/// shortcut is deleted and the legacy flag is passed through. A TailOrNull of null marks the empty
/// list.
/// </summary>
public static Change plan(bool enabled, FSharpList<string> shortcuts, bool legacy)
{
return enabled ? new Change(shortcuts.TailOrNull == null, FSharpList<string>.Empty, false) : new Change(false, shortcuts, legacy);
}

/// <summary>
/// Any failure while writing deletes the possibly partial file, then rethrows the original
/// exception. A failure of that delete is swallowed so it cannot hide the first error.
/// </summary>
public static void addShortcut(string folder, string exe)
{
Directory.CreateDirectory(folder);
var shortcutPath = freeShortcutPath(folder, 0);
try
{
createShortcut(shortcutPath, exe);
}
catch (Exception)
{
try
{
File.Delete(shortcutPath);
}
catch (Exception)
{
}
throw;
}
}

/// <summary>
/// Relative subkey path only; it names no registry hive.
/// </summary>
internal static string runKey
{
[DebuggerNonUserCode]
get
{
return "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
}
}

/// <summary>
/// An empty result means the folder is unavailable. It becomes an exception so that no caller
/// builds shortcut paths from an empty folder name.
/// </summary>
internal static string startupFolder()
{
var s = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
if (string.IsNullOrWhiteSpace(s))
{
throw new Exception("Startup folder is unavailable.");
}
return s;
}

/// <summary>
/// The two checks are independent, and a failure in either counts as "not found", so the result is
/// true if either source still matches.
/// </summary>
public static bool isEnabled(string exe)
{
var scanValue = false;
try
{
scanValue = hasMatchingShortcut(startupFolder(), exe);
}
catch (Exception)
{
}
var runValue = false;
try
{
runValue = legacyMatches(exe);
}
catch (Exception)
{
}
return scanValue || runValue;
}

/// <summary>
/// Every step is attempted even after an earlier one fails. Each failure overwrites the stored
/// error, so only the last one is thrown at the end. If the scan fails, it is treated as finding no
/// shortcuts, and when enabling this leads to a create attempt.
/// </summary>
public static void applyChange<a>(bool enabled, FSharpFunc<FSharpFunc<a, Unit>, FSharpList<string>> scan, FSharpFunc<Unit, Unit> create, FSharpFunc<string, Unit> delete, FSharpFunc<Unit, Unit> deleteLegacy)
{
var error = new FSharpRef<FSharpOption<Exception>>(null);
FSharpList<string> shortcuts;
try
{
// The per-shortcut error callback is a no-op, so only a failure of the scan as a whole is
// recorded.
shortcuts = scan.Invoke(FuncConvert.FromFunc<a, Unit>(p => null));
}
catch (Exception ex)
{
error.contents = new FSharpOption<Exception>(ex);
shortcuts = FSharpList<string>.Empty;
}
// The plan is built with the legacy flag false. Legacy removal is driven by enabled below instead
// of by the plan.
var modifyPlan = plan(enabled, shortcuts, false);
if (modifyPlan.Create)
{
RunCapturingError(error, create);
}
foreach (var path in modifyPlan.Delete)
{
RunCapturingError(error, FuncConvert.FromFunc<Unit, Unit>(unitVar0 => {
return delete.Invoke(path);
}));
}
if (!enabled)
{
RunCapturingError(error, deleteLegacy);
}
var matchValue = error.contents;
if (matchValue == null)
{
}
else
{
var e = matchValue;
throw e.Value;
}
}

/// <summary>
/// Applies a change, then reads the resulting state whether or not the change threw. The flag is
/// true if the change threw or if the state read back differs from the request. For example,
/// requested true, a successful change and a read of false give (false, true).
/// </summary>
public static Tuple<a, bool> changeAndRead<a>(a requested, FSharpFunc<Unit, Unit> change, FSharpFunc<Unit, a> read)
{
bool actionFailed;
try
{
change.Invoke(null);
actionFailed = false;
}
catch (Exception)
{
actionFailed = true;
}
var after = read.Invoke(null);
return new Tuple<a, bool>(after, actionFailed || !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(after, requested));
}

/// <summary>
/// startupFolder is evaluated separately inside the scan and create steps, so an unavailable folder
/// surfaces as an error captured by applyChange.
/// </summary>
public static void change(string exe, bool enabled)
{
applyChange<Exception>(enabled, FuncConvert.FromFunc<FSharpFunc<Exception, Unit>, FSharpList<string>>(onError => {
return inspectShortcuts<FSharpList<string>>(startupFolder(), exe, onError, FuncConvert.FromFunc<IEnumerable<string>, FSharpList<string>>(source => {
return SeqModule.ToList<string>(source);
}));
}), FuncConvert.FromAction(() => {
addShortcut(startupFolder(), exe);
}), FuncConvert.FromAction<string>(path => {
File.Delete(path);
}), new LegacyEntryRemover(exe));
}

/// <summary>
/// Both slash styles are accepted, because Windows APIs accept either.
/// </summary>
internal static bool IsPathSeparator(char c)
{
return c == '\\' || c == '/';
}

/// <summary>
/// Overwrites any earlier captured error, which is why applyChange ends up reporting the last
/// failure.
/// </summary>
internal static void RunCapturingError(FSharpRef<FSharpOption<Exception>> error, FSharpFunc<Unit, Unit> action)
{
try
{
action.Invoke(null);
}
catch (Exception e)
{
error.contents = new FSharpOption<Exception>(e);
}
}

/// <summary>
/// Carries no data, so any two ChangeFailed instances compare equal, and the constant hash code
/// keeps that consistent.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.Exception)]
public class ChangeFailed : Exception, IStructuralEquatable
{
public ChangeFailed()
{
}

[DebuggerNonUserCode]
protected ChangeFailed(SerializationInfo info, StreamingContext context) : base(info, context)
{
}

/// <summary>
/// The message is the structured "%+A" rendering of this instance.
/// </summary>
public override string Message => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChangeFailed, string>>(new PrintfFormat<FSharpFunc<ChangeFailed, string>, Unit, string, string, ChangeFailed>("%+A")).Invoke(this);

public int GetHashCode(IEqualityComparer comp)
{
return 0;
}

public override int GetHashCode()
{
return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}

public bool Equals(Exception obj, IEqualityComparer comp)
{
return this != null ? obj != null ? obj is ChangeFailed ? true : false : false : obj == null;
}

public bool Equals(object obj, IEqualityComparer comp)
{
var other = obj as Exception;
return other != null ? Equals(other, comp) : false;
}

public bool Equals(Exception obj)
{
return this != null ? obj != null ? obj is ChangeFailed ? true : false : false : obj == null;
}

public override bool Equals(object obj)
{
var other = obj as Exception;
return other != null ? Equals(other) : false;
}
}

/// <summary>
/// Plan produced by plan: whether to create a shortcut, which shortcut paths to delete, and whether
/// to remove the legacy entry.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class Change : IEquatable<Change>, IStructuralEquatable, IComparable<Change>, IComparable, IStructuralComparable
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool createFlag;

[CompilationMapping(SourceConstructFlags.Field, 0)]
public bool Create
{
[DebuggerNonUserCode]
get
{
return createFlag;
}
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal FSharpList<string> deleteList;

[CompilationMapping(SourceConstructFlags.Field, 1)]
public FSharpList<string> Delete
{
[DebuggerNonUserCode]
get
{
return deleteList;
}
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal bool deleteLegacyFlag;

[CompilationMapping(SourceConstructFlags.Field, 2)]
public bool DeleteLegacy
{
[DebuggerNonUserCode]
get
{
return deleteLegacyFlag;
}
}

public Change(bool create, FSharpList<string> delete, bool deleteLegacy)
{
createFlag = create;
deleteList = delete;
deleteLegacyFlag = deleteLegacy;
}

public override string ToString()
{
return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Change, string>>(new PrintfFormat<FSharpFunc<Change, string>, Unit, string, string, Change>("%+A")).Invoke(this);
}

/// <summary>
/// Ordering compares Create, then the Delete list, then DeleteLegacy, with false sorting before
/// true; the first difference decides.
/// </summary>
public int CompareTo(Change obj)
{
if (this != null)
{
if (obj != null)
{
var num2 = createFlag;
var num3 = obj.createFlag;
int num4 = (num2 ? 1 : 0) < (num3 ? 1 : 0) ? -1 : (num2 ? 1 : 0) > (num3 ? 1 : 0) ? 1 : 0;
int num5 = num4;
if (num5 != 0)
{
return num5;
}
var num6 = LanguagePrimitives.GenericComparer;
int num7 = deleteList.CompareTo(obj.deleteList, num6);
int num8 = num7;
if (num8 != 0)
{
return num8;
}
bool num10 = deleteLegacyFlag;
bool num11 = obj.deleteLegacyFlag;
int result = (num10 ? 1 : 0) < (num11 ? 1 : 0) ? -1 : (num10 ? 1 : 0) > (num11 ? 1 : 0) ? 1 : 0;
return result;
}
else
{
return 1;
}
}
else
{
return obj == null ? 0 : -1;
}
}

/// <summary>
/// A non-Change argument fails the cast and throws instead of returning an ordering.
/// </summary>
public int CompareTo(object obj)
{
return CompareTo((Change)obj);
}

public int CompareTo(object obj, IComparer comp)
{
var other = (Change)obj;
if (this != null)
{
if ((Change)obj != null)
{
var num = createFlag;
var other2 = other.createFlag;
int num2 = (num ? 1 : 0) < (other2 ? 1 : 0) ? -1 : (num ? 1 : 0) > (other2 ? 1 : 0) ? 1 : 0;
int num3 = num2;
if (num3 != 0)
{
return num3;
}
int num4 = deleteList.CompareTo(other.deleteList, comp);
int num5 = num4;
if (num5 != 0)
{
return num5;
}
var num6 = deleteLegacyFlag;
var otherItem = other.deleteLegacyFlag;
int result = (num6 ? 1 : 0) < (otherItem ? 1 : 0) ? -1 : (num6 ? 1 : 0) > (otherItem ? 1 : 0) ? 1 : 0;
return result;
}
else
{
return 1;
}
}
else
{
return (Change)obj == null ? 0 : -1;
}
}

/// <summary>
/// Folds the fields in reverse declaration order, mixing the running value with shifts at each
/// step, so equal records always hash alike.
/// </summary>
public int GetHashCode(IEqualityComparer comp)
{
if (this != null)
{
int num = 0;
num = -1640531527 + ((deleteLegacyFlag ? 1 : 0) + ((num << 6) + (num >> 2)));
num = -1640531527 + (deleteList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
num = -1640531527 + ((createFlag ? 1 : 0) + ((num << 6) + (num >> 2)));
return num;
}
else
{
return 0;
}
}

public sealed override int GetHashCode()
{
return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
}

public bool Equals(Change obj, IEqualityComparer comp)
{
return this != null ? obj != null ? createFlag == obj.createFlag ? deleteList.Equals(obj.deleteList, comp) ? deleteLegacyFlag == obj.deleteLegacyFlag : false : false : false : obj == null;
}

public bool Equals(object obj, IEqualityComparer comp)
{
var other = obj as Change;
return other != null ? Equals(other, comp) : false;
}

/// <summary>
/// The Delete lists are compared element by element, so two plans listing the same paths in a
/// different order are unequal.
/// </summary>
public bool Equals(Change obj)
{
return this != null ? obj != null ? createFlag == obj.createFlag ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(deleteList, obj.deleteList) ? deleteLegacyFlag == obj.deleteLegacyFlag : false : false : false : obj == null;
}

public sealed override bool Equals(object obj)
{
var other = obj as Change;
return other != null ? Equals(other) : false;
}
}

/// <summary>
/// Deferred scan over a fixed array of paths. When invoked, it borrows one shell-link object
/// through withLink for the whole scan.
/// </summary>
[Serializable]
internal sealed class MatchingShortcutScanner<T> : FSharpFunc<Unit, T>
{
public string exe;
public FSharpFunc<Exception, Unit> onError;
public FSharpFunc<IEnumerable<string>, T> collect;
public string[] paths;

internal MatchingShortcutScanner(string exe, FSharpFunc<Exception, Unit> onError, FSharpFunc<IEnumerable<string>, T> collect, string[] paths)
{
this.exe = exe;
this.onError = onError;
this.collect = collect;
this.paths = paths;
}

public override T Invoke(Unit unitVar0)
{
return withLink<T>(new MatchingShortcutCollector<T>(exe, onError, collect, paths));
}
}

/// <summary>
/// Calls collect inside withLink, so the lazy matchingTargets sequence is fully consumed before the
/// COM object is released.
/// </summary>
[Serializable]
internal sealed class MatchingShortcutCollector<T> : OptimizedClosures.FSharpFunc<IShellLink, IPersistFile, T>
{
public string exe;
public FSharpFunc<Exception, Unit> onError;
public FSharpFunc<IEnumerable<string>, T> collect;
public string[] paths;

internal MatchingShortcutCollector(string exe, FSharpFunc<Exception, Unit> onError, FSharpFunc<IEnumerable<string>, T> collect, string[] paths)
{
this.exe = exe;
this.onError = onError;
this.collect = collect;
this.paths = paths;
}

public override T Invoke(IShellLink link, IPersistFile file)
{
return collect.Invoke(matchingTargets<string>(exe, new LinkTargetReader(link, file), onError, paths));
}
}

/// <summary>
/// Reuses the same link and file objects for every path, reading one shortcut after another through
/// a single COM instance.
/// </summary>
[Serializable]
internal sealed class LinkTargetReader : FSharpFunc<string, string>
{
public IShellLink link;
public IPersistFile file;

internal LinkTargetReader(IShellLink link, IPersistFile file)
{
this.link = link;
this.file = file;
}

public override string Invoke(string path)
{
return readTarget(link, file, path);
}
}

[Serializable]
internal sealed partial class LegacyEntryRemover : FSharpFunc<Unit, Unit>
{
/// <summary>
/// Executable path handed to this object when change passes it as the legacy-removal step.
/// </summary>
public string exe;

internal LegacyEntryRemover(string exe)
{
this.exe = exe;
}
}

/// <summary>
/// For a ComImport interface derived from IUnknown, methods must keep their vtable order;
/// reordering or removing a declaration would make calls reach the wrong native method.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("000214F9-0000-0000-C000-000000000046")]
internal interface IShellLink
{
/// <summary>
/// count is the capacity of the caller's StringBuilder, which receives the path.
/// </summary>
void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder path, int count, IntPtr data, uint flags);
void GetIDList(ref IntPtr p0);
void SetIDList(IntPtr p0);
void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder text, int count);
void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string text);
void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder path, int count);
void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string path);
void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder text, int count);
void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string text);
void GetHotkey(ref short p0);
void SetHotkey(short p0);
void GetShowCmd(ref int p0);
void SetShowCmd(int p0);
void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder path, int count, ref int index);
void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string path, int index);
void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string path, uint reserved);
void Resolve(IntPtr p0, uint flags);
void SetPath([MarshalAs(UnmanagedType.LPWStr)] string path);
}
}
}
