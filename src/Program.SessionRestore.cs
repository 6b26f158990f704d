/*
 * Holds the F# function objects that restoring a saved session passes around: a per-window
 * computation of restore targets, per-tab matching and recording, and setters that write saved
 * per-window and per-group options into AppState cells or onto live groups. Each per-window setter
 * reads a cell's current Map2, adds one key with map.Add, which replaces any existing entry for
 * that handle, and sets the cell to a new Map2. Planned tabs that are not restored go into the
 * closed-tab cache only when no entry with the same title and program is already there, and the
 * cache is cut to closedTabCacheLimit after each insert. Resuming tab monitoring is guarded by a
 * generation number: a completer or delayed resumer acts only if tabMonitoringSuspendGeneration
 * still equals the generation it captured, so a newer suspension turns older scheduled resumes
 * into no-ops.
 */
using Qualerel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Drawing;

public static partial class Program
{
    /// <summary>
    /// Drops the window handle from an (hwnd, (index, desktop option)) pair and keeps the per-place
    /// tuple. It holds no state, so the single Instance is shared.
    /// </summary>
    [System.Serializable]
    internal sealed class TupleSecondSelector : FSharpFunc<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>, Tuple<int, FSharpOption<Guid>>>
    {
        [DebuggerNonUserCode]
        internal TupleSecondSelector() {
        }
        public override Tuple<int, FSharpOption<Guid>> Invoke(Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>> tupledArg) {
            return tupledArg.Item2;
        }
        internal static readonly TupleSecondSelector Instance = new TupleSecondSelector();
    }
    /// <summary>
    /// A two-argument closure that computes, for one window and its saved places, the list of
    /// restore target indices and the UTC time they were computed. It captures the app state, the
    /// current desktop id as read from the registry, and the known desktops.
    /// </summary>
    [System.Serializable]
    internal sealed class RestoreTargetsFunc : OptimizedClosures.FSharpFunc<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>, Tuple<FSharpList<int>, DateTime>>
    {
        internal RestoreTargetsFunc(AppState @this, FSharpOption<Guid> registryCurrent, VirtualDesktopGroups.Desktops desktops) { this.@this = @this; this.registryCurrent = registryCurrent; this.desktops = desktops; }
        public AppState @this;
        public FSharpOption<Guid> registryCurrent;
        public VirtualDesktopGroups.Desktops desktops;
        public override Tuple<FSharpList<int>, DateTime> Invoke(IntPtr hwnd, FSharpList<Tuple<int, FSharpOption<Guid>>> places) {
            // Taken once so the liveness check and the returned timestamp use the same instant.
            DateTime utcNow = System.DateTime.UtcNow;
            Window window = @this.os.windowFromHwnd.Invoke(hwnd);
            VirtualDesktopGroups.Presence presence;
            // Reading the window's desktop presence can throw. A failure becomes Presence.Unsure
            // instead of aborting the computation.
            try
            {
                presence = window.desktopPresence;
            }
            catch (Exception)
            {
                presence = VirtualDesktopGroups.Presence.Unsure;
            }
            FSharpOption<Guid> desktopId;
            // A failed desktop id read becomes None (null is F# None), so the window is still
            // described, just without a desktop.
            try
            {
                desktopId = window.desktopIdOrNone;
            }
            catch (Exception)
            {
                desktopId = null;
            }
            VirtualDesktopGroups.WindowRead win = new VirtualDesktopGroups.WindowRead(hwnd, presence, desktopId);
            // Starts as Guid.Empty and only counts when TryReadCurrentDesktopId returns true.
            Guid source = Guid.Empty;
            // All three must hold, checked left to right with short-circuiting. The read must
            // succeed, Some(read id) must equal registryCurrent structurally, and Live.accepts
            // must allow utcNow. If the read gives id X and registryCurrent is Some X, the last
            // check decides. If registryCurrent is None, Some X never equals it and the result is
            // not live.
            bool live = DesktopIdReader.TryReadCurrentDesktopId(out source)
                && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(FSharpOption<Guid>.Some(source), registryCurrent)
                && VirtualDesktopGroups.Live.accepts(utcNow);
            // The captured desktops are used only when live. Otherwise restoreTargets receives a
            // Desktops value built from two nulls instead of the captured data.
            VirtualDesktopGroups.Desktops current = live ? desktops : new VirtualDesktopGroups.Desktops(null, null);
            FSharpList<int> targets = VirtualDesktopGroups.restoreTargets(current,
                FSharpOption<VirtualDesktopGroups.WindowRead>.Some(win), places);
            // The timestamp travels with the targets, which is why the per-handle map used by
            // TabRestoreMatcher stores (targets, time) pairs.
            return new Tuple<FSharpList<int>, DateTime>(targets, utcNow);
        }
    }
    /// <summary>
    /// A predicate over planned tabs, bound to one group index and to the precomputed map from
    /// handle to (targets, time). The decision for a matched handle is left entirely to ndx, called
    /// with the same state, map and index.
    /// </summary>
    [System.Serializable]
    internal sealed class TabRestoreMatcher : FSharpFunc<SavedSession.PlannedTab, bool>
    {
        internal TabRestoreMatcher(AppState @this, FSharpMap<IntPtr, Tuple<FSharpList<int>, DateTime>> restoreTargets, int groupIndex) { this.@this = @this; this.restoreTargets = restoreTargets; this.GroupIndex = groupIndex; }
        public AppState @this;
        public FSharpMap<IntPtr, Tuple<FSharpList<int>, DateTime>> restoreTargets;
        public int GroupIndex;
        /// <summary>
        /// A planned tab with no matchedHwnd value never matches, so it is not counted against this group.
        /// </summary>
        public override bool Invoke(SavedSession.PlannedTab t) {
            if (t.matchedHwnd != null) {
                return ndx(this.@this, restoreTargets, GroupIndex, t.matchedHwnd.Value);
            }
            return false;
        }
    }
    /// <summary>
    /// An (index, tab) callback that does nothing and returns unit, represented as null. It is
    /// stateless and shared through Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class NoOpTabAction : OptimizedClosures.FSharpFunc<int, SavedSession.PlannedTab, Unit>
    {
        [DebuggerNonUserCode]
        internal NoOpTabAction() {
        }
        public override Unit Invoke(int i, SavedSession.PlannedTab t) {
            return null;
        }
        internal static readonly NoOpTabAction Instance = new NoOpTabAction();
    }
    /// <summary>
    /// Writes a tab position string onto the captured group. Each call overwrites the previous
    /// value.
    /// </summary>
    [System.Serializable]
    internal sealed class GroupPositionSetter : FSharpFunc<string, Unit>
    {
        public IGroup group;
        [DebuggerNonUserCode]
        internal GroupPositionSetter(IGroup group) {
            this.group = group;
        }
        public override Unit Invoke(string pos) {
            group.perGroupTabPositionValue = pos;
            return null;
        }
    }
    /// <summary>
    /// Returns the given set with hwnd added. F# sets are immutable, so the argument is unchanged,
    /// and adding a handle that is already present gives an equal set.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowSetAdder : FSharpFunc<FSharpSet<IntPtr>, FSharpSet<IntPtr>>
    {
        public IntPtr hwnd;
        [DebuggerNonUserCode]
        internal WindowSetAdder(IntPtr hwnd) {
            this.hwnd = hwnd;
        }
        public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set) {
            return set.Add(hwnd);
        }
    }
    /// <summary>
    /// Stores Some(name) as the name override for the captured handle, replacing any earlier
    /// override for that handle.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowNameSetter : FSharpFunc<string, Unit>
    {
        internal WindowNameSetter(AppState @this, IntPtr hwnd) { this.@this = @this; this.hwnd = hwnd; }
        public AppState @this;
        public IntPtr hwnd;
        public override Unit Invoke(string name) {
            Cell<Map2<IntPtr, FSharpOption<string>>> cell = @this.windowNameOverride;
            Map2<IntPtr, FSharpOption<string>> value = @this.windowNameOverride.value;
            Microsoft.FSharp.Core.FSharpOption<string> newName = Microsoft.FSharp.Core.FSharpOption<string>.Some(name);
            // The map is rebuilt rather than changed in place: Add returns a new map, which is
            // wrapped in a fresh Map2 and set into the cell.
            cell.@set(new Map2<IntPtr, FSharpOption<string>>(value.map.Add(hwnd, newName)));
            return null;
        }
    }
    /// <summary>
    /// Exposes parseColorRRGGBBAA as an F# function value so it can be given to option combinators.
    /// It has the same body as the other color parser classes in this file.
    /// </summary>
    [System.Serializable]
    internal sealed class FillColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal FillColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly FillColorParser Instance = new FillColorParser();
    }

    /// <summary>
    /// Records c as the captured handle's fill color in windowFillColor, with the same
    /// rebuild-and-set pattern as the name override.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowFillColorSetter : FSharpFunc<Color, Unit>
    {
        internal WindowFillColorSetter(AppState @this, IntPtr hwnd) { this.@this = @this; this.hwnd = hwnd; }
        public AppState @this;
        public IntPtr hwnd;
        public override Unit Invoke(Color c) {
            Cell<Map2<IntPtr, Color>> cell = @this.windowFillColor;
            Map2<IntPtr, Color> value = @this.windowFillColor.value;
            cell.@set(new Map2<IntPtr, Color>(value.map.Add(hwnd, c)));
            return null;
        }
    }
    /// <summary>
    /// Same parser wrapper as FillColorParser, used for the underline color.
    /// </summary>
    [System.Serializable]
    internal sealed class UnderlineColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal UnderlineColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly UnderlineColorParser Instance = new UnderlineColorParser();
    }
    /// <summary>
    /// Records c as the captured handle's underline color, replacing any earlier value.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowUnderlineColorSetter : FSharpFunc<Color, Unit>
    {
        internal WindowUnderlineColorSetter(AppState @this, IntPtr hwnd) { this.@this = @this; this.hwnd = hwnd; }
        public AppState @this;
        public IntPtr hwnd;
        public override Unit Invoke(Color c) {
            Cell<Map2<IntPtr, Color>> cell = @this.windowUnderlineColor;
            Map2<IntPtr, Color> value = @this.windowUnderlineColor.value;
            cell.@set(new Map2<IntPtr, Color>(value.map.Add(hwnd, c)));
            return null;
        }
    }
    /// <summary>
    /// Same parser wrapper again, used for the border color.
    /// </summary>
    [System.Serializable]
    internal sealed class BorderColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal BorderColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly BorderColorParser Instance = new BorderColorParser();
    }
    /// <summary>
    /// Records c as the captured handle's border color, replacing any earlier value.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowBorderColorSetter : FSharpFunc<Color, Unit>
    {
        internal WindowBorderColorSetter(AppState @this, IntPtr hwnd) { this.@this = @this; this.hwnd = hwnd; }
        public AppState @this;
        public IntPtr hwnd;
        public override Unit Invoke(Color c) {
            Cell<Map2<IntPtr, Color>> cell = @this.windowBorderColor;
            Map2<IntPtr, Color> value = @this.windowBorderColor.value;
            cell.@set(new Map2<IntPtr, Color>(value.map.Add(hwnd, c)));
            return null;
        }
    }
    /// <summary>
    /// Unlike the color setters, it converts the saved alignment with tabAlignOfSavedAlign before
    /// storing it in windowAlignment.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowAlignmentSetter : FSharpFunc<SavedTabState.SavedAlign, Unit>
    {
        internal WindowAlignmentSetter(AppState @this, IntPtr hwnd) { this.@this = @this; this.hwnd = hwnd; }
        public AppState @this;
        public IntPtr hwnd;
        public override Unit Invoke(SavedTabState.SavedAlign a) {
            Cell<Map2<IntPtr, TabAlign>> cell = @this.windowAlignment;
            Map2<IntPtr, TabAlign> value = @this.windowAlignment.value;
            TabAlign value2 = tabAlignOfSavedAlign(a);
            cell.@set(new Map2<IntPtr, TabAlign>(value.map.Add(hwnd, value2)));
            return null;
        }
    }
    /// <summary>
    /// Adds the captured window, with its saved tab options, to whichever WindowGroup the function
    /// is applied to.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowAdder : FSharpFunc<WindowGroup, Unit>
    {
        public IntPtr hwnd;
        public SavedTabState.SavedTab Tab;
        [DebuggerNonUserCode]
        internal WindowAdder(IntPtr hwnd, SavedTabState.SavedTab tab) {
            this.hwnd = hwnd;
            this.Tab = tab;
        }
        /// <summary>
        /// Adds the window using its saved alignment, if there is one, and its saved pinned flag. An
        /// exception is passed on to the caller.
        /// </summary>
        public override Unit Invoke(WindowGroup wg) {
            try {
                // The alignment is converted only when the saved tab has one, because Map over
                // None gives None. Pinned is always passed as Some of the saved flag, false is
                // passed for the second argument, and the last two options are None.
                wg.addWindow(this.hwnd, false, OptionModule.Map(SavedAlignConverter.Instance, this.Tab.align),
                    FSharpOption<bool>.Some(this.Tab.pinned), null, null);
            } 
            catch (Exception) {
                throw;
            }
            return null;
        }
    }
    /// <summary>
    /// Stateless wrapper around tabAlignOfSavedAlign. It is used by WindowAdder through Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class SavedAlignConverter : FSharpFunc<SavedTabState.SavedAlign, TabAlign>
    {
        [DebuggerNonUserCode]
        internal SavedAlignConverter() {
        }
        public override TabAlign Invoke(SavedTabState.SavedAlign align) {
            return tabAlignOfSavedAlign(align);
        }
        internal static readonly SavedAlignConverter Instance = new SavedAlignConverter();
    }
    /// <summary>
    /// Sets snapTabHeightMargin on the captured group to the given value.
    /// </summary>
    [System.Serializable]
    internal sealed class SnapTabHeightMarginSetter : FSharpFunc<bool, Unit>
    {
        public IGroup group;
        [DebuggerNonUserCode]
        internal SnapTabHeightMarginSetter(IGroup group) {
            this.group = group;
        }
        public override Unit Invoke(bool v) {
            group.snapTabHeightMargin = v;
            return null;
        }
    }
    /// <summary>
    /// Sets lockWindowPosition on the captured group to the given value.
    /// </summary>
    [System.Serializable]
    internal sealed class LockWindowPositionSetter : FSharpFunc<bool, Unit>
    {
        public IGroup group;
        [DebuggerNonUserCode]
        internal LockWindowPositionSetter(IGroup group) {
            this.group = group;
        }
        public override Unit Invoke(bool v) {
            group.lockWindowPosition = v;
            return null;
        }
    }
    [System.Serializable]
    internal sealed class PlannedGroupEntryMapper : FSharpFunc<Map2<IntPtr, Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>>, Map2<IntPtr, Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>>>
    {
        public SavedSession.PlannedGroup Group;
        [DebuggerNonUserCode]
        internal PlannedGroupEntryMapper(SavedSession.PlannedGroup group) {
            this.Group = group;
        }
        /// <summary>
        /// Records the group's tabPosition, snapTabHeightMargin and lockWindowPosition options under the group's savedHwnd handle. A second call
        /// for the same handle replaces the first entry.
        /// </summary>
        public override Map2<IntPtr, Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>> Invoke(Map2<IntPtr, Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>> m) {
            IntPtr savedHwnd = this.Group.savedHwnd;
            FSharpOption<string> item = this.Group.tabPosition;
            FSharpOption<bool> rows = this.Group.snapTabHeightMargin;
            FSharpOption<bool> col = this.Group.lockWindowPosition;
            // The tuple order is tabPosition, snapTabHeightMargin, lockWindowPosition, whatever
            // the local names say. Anyone reading these entries must unpack them in that order.
            Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>> value = new Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>(item, rows, col);
            return new Map2<IntPtr, Tuple<FSharpOption<string>, FSharpOption<bool>, FSharpOption<bool>>>(m.map.Add(savedHwnd, value));
        }
    }
    /// <summary>
    /// Given a desktop id, passes SeededDesktopNameMapper to the seededGroupDesktops cell's map, so
    /// the id is recorded as text under this group's savedHwnd.
    /// </summary>
    [System.Serializable]
    internal sealed class SeedGroupDesktopSetter : FSharpFunc<Guid, Unit>
    {
        internal SeedGroupDesktopSetter(AppState @this, SavedSession.PlannedGroup group) { this.@this = @this; this.Group = group; }
        public AppState @this;
        public SavedSession.PlannedGroup Group;
        public override Unit Invoke(Guid desktopId) {
            @this.seededGroupDesktops.map(new SeededDesktopNameMapper(Group, desktopId));
            return null;
        }
    }

    [System.Serializable]
    internal sealed class SeededDesktopNameMapper : FSharpFunc<Map2<IntPtr, string>, Map2<IntPtr, string>>
    {
        public SavedSession.PlannedGroup Group;
        public Guid DesktopId;
        [DebuggerNonUserCode]
        internal SeededDesktopNameMapper(SavedSession.PlannedGroup group, Guid desktopId) {
            this.Group = group;
            this.DesktopId = desktopId;
        }
        /// <summary>
        /// The desktop id is stored as text in the hyphenated "D" form, 32 hex digits in 8-4-4-4-12
        /// groups, 36 characters in all, keyed by the group's savedHwnd handle.
        /// </summary>
        public override Map2<IntPtr, string> Invoke(Map2<IntPtr, string> m) {
            IntPtr savedHwnd = this.Group.savedHwnd;
            string value = (this.DesktopId).ToString("D");
            return new Map2<IntPtr, string>(m.map.Add(savedHwnd, value));
        }
    }
    /// <summary>
    /// Captures both the planned group, whose savedHwnd becomes the key, and the live group that
    /// was created for it.
    /// </summary>
    [System.Serializable]
    internal sealed class GroupMapAdder : FSharpFunc<Map2<IntPtr, IGroup>, Map2<IntPtr, IGroup>>
    {
        public SavedSession.PlannedGroup Group;
        public IGroup grp;
        [DebuggerNonUserCode]
        internal GroupMapAdder(SavedSession.PlannedGroup group, IGroup grp) {
            this.Group = group;
            this.grp = grp;
        }
        /// <summary>
        /// Registers the live group under its saved savedHwnd handle, replacing any group already stored
        /// for that handle.
        /// </summary>
        public override Map2<IntPtr, IGroup> Invoke(Map2<IntPtr, IGroup> m) {
            IntPtr savedHwnd = this.Group.savedHwnd;
            return new Map2<IntPtr, IGroup>(m.map.Add(savedHwnd, this.grp));
        }
    }
    /// <summary>
    /// Runs for each planned tab of one group. Depending on its outcome, it may add the tab to the
    /// closed-tab cache so it can still be reopened later. It records the tab's saved options, the
    /// group's saved token, its desktop and its index.
    /// </summary>
    [System.Serializable]
    internal sealed class PlannedTabApplier : FSharpFunc<SavedSession.PlannedTab, Unit>
    {
        internal PlannedTabApplier(AppState @this, int groupIndex, SavedSession.PlannedGroup group) { this.@this = @this; this.GroupIndex = groupIndex; this.Group = group; }
        public AppState @this;
        public int GroupIndex;
        public SavedSession.PlannedGroup Group;
        public override Unit Invoke(SavedSession.PlannedTab t) {
            SavedTabState.SavedTab sav = t.tab;
            // A missing title value becomes the empty string, so the record always has text.
            string text = Microsoft.FSharp.Core.OptionModule.DefaultValue("", sav.title);
            // Only outcome tags 1 and 3 go on to the recording code below. Tag 4 performs the
            // initialization check and then returns, and every other tag returns at once.
            switch (t.outcome.Tag) {
                case 1:
                case 3:
                    break;
                case 4:
                    // initState below 1 means AppState has not finished construction. FailInit
                    // raises the F# initialization error instead of using a half-built object.
                    if (this.@this.initState < 1) {
                        LanguagePrimitives.IntrinsicFunctions.FailInit();
                    }
                    return null;
                default:
                    return null;
            }
            SavedSession.Outcome val = t.outcome;
            SavedSession.Outcome other = SavedSession.Outcome.Ambiguous;
            // An Ambiguous outcome gets the same initialization check before more app state is
            // read.
            if (val.Equals(other, LanguagePrimitives.GenericEqualityComparer)) {
                if (this.@this.initState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
            }
            // If the cache already has an entry with this tab's title and program, nothing is
            // added. Restoring the same session twice therefore does not duplicate cache entries.
            if (!ListModule.Exists(new ClosedTabMatcher(sav), this.@this.closedTabCache.value)) {
                SavedSession.PendingTab pending = SavedSession.pendingOfPlanned(t);
                string name = OptionModule.DefaultValue("", pending.tab.name);
                FSharpOption<string> pubLink = pending.tab.program;
                bool write = pending.tab.pinned;
                // Bind is used because parsing can fail: a missing color string and an unparsable
                // one both give None.
                FSharpOption<Color> fillTabColor = OptionModule.Bind(SavedFillColorParser.Instance, pending.tab.fillColor);
                FSharpOption<Color> underlineTabColor = OptionModule.Bind(SavedUnderlineColorParser.Instance, pending.tab.underlineColor);
                FSharpOption<Color> colorTabBorder = OptionModule.Bind(SavedBorderColorParser.Instance, pending.tab.borderColor);
                // Map is used for the alignment because the conversion always produces a value.
                // Only a missing saved alignment gives None.
                FSharpOption<TabAlign> align = OptionModule.Map(SavedAlignMapper.Instance, pending.tab.align);
                // The original group is stored as a saved token built from savedHwnd rather than as a
                // live group, so the record still makes sense if that group no longer exists.
                GroupRef originalGroup = GroupRef.NewSavedToken(Group.savedHwnd);
                int originalIndex = pending.indexInSavedGroup;
                IntPtr groupRepresentationHwnd = pending.tab.hwnd;
                // This is local time, unlike the UTC time returned by RestoreTargetsFunc.
                DateTime time = System.DateTime.Now;
                bool populatedFromSession = pending.fromSavedSession;
                val = t.outcome;
                other = SavedSession.Outcome.Ambiguous;
                // True exactly when the outcome is Ambiguous. The outcome is read again from t
                // rather than reusing the earlier comparison.
                bool closingTabTaskbarSuspect = val.Equals(other, LanguagePrimitives.GenericEqualityComparer);
                Microsoft.FSharp.Core.FSharpOption<Tuple<int, int, int, int>> originalRect = pending.tab.rect;
                // Always Some, holding the index of the group this applier was built for.
                Microsoft.FSharp.Core.FSharpOption<int> terminalIdx = FSharpOption<int>.Some(GroupIndex);
                // The arguments follow the ClosedTabInfo constructor order. The last one is the
                // planned tab's own indexInSavedGroup, while originalIndex comes from the pending
                // tab.
                ClosedTabInfo entry = new ClosedTabInfo(name, text, pubLink, write, fillTabColor, underlineTabColor, colorTabBorder, align,
                    originalGroup, originalIndex, groupRepresentationHwnd, time, populatedFromSession, closingTabTaskbarSuspect, originalRect,
                    RestorePosition.desktop(Group.desktop), terminalIdx, pending.tab.lastSeen, Group.tabIdentities, t.indexInSavedGroup);
                // The new entry is put at the front of the cache through the truncator, which
                // keeps the cache within its limit.
                this.@this.closedTabCache.map(new ClosedTabCacheTruncator(this.@this, entry));
                return null;
            }
            return null;
        }
    }
    [System.Serializable]
    internal sealed class ClosedTabMatcher : FSharpFunc<ClosedTabInfo, bool>
    {
        public SavedTabState.SavedTab Tab;
        [DebuggerNonUserCode]
        internal ClosedTabMatcher(SavedTabState.SavedTab tab) {
            this.Tab = tab;
        }
        /// <summary>An entry for the same tab: the same title of the same program.</summary>
        public override bool Invoke(ClosedTabInfo info) {
            // A missing title is treated as the empty string, as in PlannedTabApplier. An untitled
            // saved tab therefore matches a cached entry whose title is empty. Program options are
            // compared structurally, so None matches only None.
            return string.Equals(info.title, OptionModule.DefaultValue("", this.Tab.title))
                && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(info.program, this.Tab.program);
        }
    }
    /// <summary>
    /// Color parser wrapper used for the fill color when recording a closed tab.
    /// </summary>
    [System.Serializable]
    internal sealed class SavedFillColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal SavedFillColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly SavedFillColorParser Instance = new SavedFillColorParser();
    }
    /// <summary>
    /// Color parser wrapper used for the underline color when recording a closed tab.
    /// </summary>
    [System.Serializable]
    internal sealed class SavedUnderlineColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal SavedUnderlineColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly SavedUnderlineColorParser Instance = new SavedUnderlineColorParser();
    }

    /// <summary>
    /// Color parser wrapper used for the border color when recording a closed tab.
    /// </summary>
    [System.Serializable]
    internal sealed class SavedBorderColorParser : FSharpFunc<string, FSharpOption<Color>>
    {
        [DebuggerNonUserCode]
        internal SavedBorderColorParser() {
        }
        public override FSharpOption<Color> Invoke(string s) {
            return parseColorRRGGBBAA(s);
        }
        internal static readonly SavedBorderColorParser Instance = new SavedBorderColorParser();
    }
    /// <summary>
    /// Stateless alignment conversion used by PlannedTabApplier.
    /// </summary>
    [System.Serializable]
    internal sealed class SavedAlignMapper : FSharpFunc<SavedTabState.SavedAlign, TabAlign>
    {
        [DebuggerNonUserCode]
        internal SavedAlignMapper() {
        }
        public override TabAlign Invoke(SavedTabState.SavedAlign align) {
            return tabAlignOfSavedAlign(align);
        }
        internal static readonly SavedAlignMapper Instance = new SavedAlignMapper();
    }
    /// <summary>
    /// Keeps the cache newest first and bounded in size.
    /// </summary>
    [System.Serializable]
    internal sealed class ClosedTabCacheTruncator : FSharpFunc<FSharpList<ClosedTabInfo>, FSharpList<ClosedTabInfo>>
    {
        internal ClosedTabCacheTruncator(AppState @this, ClosedTabInfo info) { this.@this = @this; this.info = info; }
        public AppState @this;
        public ClosedTabInfo info;
        public override FSharpList<ClosedTabInfo> Invoke(FSharpList<ClosedTabInfo> l) {
            // Prepends the new entry, then keeps the first closedTabCacheLimit items, so the
            // oldest entries fall off. With a limit of 3 and a list [b; c; d], adding a gives [a;
            // b; c]. A limit larger than the list keeps every entry.
            return ListModule.Truncate(this.@this.closedTabCacheLimit, FSharpList<ClosedTabInfo>.Cons(this.info, l));
        }
    }
    /// <summary>
    /// Finishes a workspace restore exactly once, using the shared finished ref. Any closure
    /// holding the same ref sees the flag set by the first call.
    /// </summary>
    [System.Serializable]
    internal sealed class WorkspaceRestoreCompleter : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
        public AppState Owner;
        public int generation;
        public FSharpRef<bool> finished;
        [DebuggerNonUserCode]
        internal WorkspaceRestoreCompleter(AppState owner, int generation, FSharpRef<bool> finished) {
            this.Owner = owner;
            this.generation = generation;
            this.finished = finished;
        }
        public override Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
            // The flag is set first, so any later call, through this object or another sharing the
            // ref, does nothing.
            if (!finished.contents) {
                finished.contents = true;
                this.Owner.workspaceRestorePending = false;
                // Tab monitoring is resumed only if no newer suspension has started since this
                // completer was created. A newer suspension's generation leaves monitoring
                // suspended.
                if (this.generation == this.Owner.tabMonitoringSuspendGeneration) {
                    ((IProgram)LanguagePrimitives.IntrinsicFunctions.CheckThis(this.Owner.@this.contents)).resumeTabMonitoring();
                }
                return null;
            }
            return null;
        }
    }
    /// <summary>
    /// Schedules a TabMonitoringResumer to run after delayMs through cancelablePostBack. The
    /// generation check happens when the resumer fires, not when it is scheduled.
    /// </summary>
    [System.Serializable]
    internal sealed class DelayedResumeScheduler : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
        public AppState Owner;
        public int delayMs;
        public int generation;
        [DebuggerNonUserCode]
        internal DelayedResumeScheduler(AppState owner, int delayMs, int generation) {
            this.Owner = owner;
            this.delayMs = delayMs;
            this.generation = generation;
        }
        public override Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
            ThreadHelper.cancelablePostBack(this.delayMs, new TabMonitoringResumer(this.Owner, this.generation));
            return null;
        }
    }
    [System.Serializable]
    internal sealed class TabMonitoringResumer : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
        public AppState Owner;
        public int generation;
        [DebuggerNonUserCode]
        internal TabMonitoringResumer(AppState owner, int generation) {
            this.Owner = owner;
            this.generation = generation;
        }
        public override Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
            // Checked at run time, so a suspension started during the delay makes this resume do
            // nothing. The flag is cleared before refresh runs.
            if (this.Owner.tabMonitoringSuspendGeneration == this.generation) {
                LanguagePrimitives.IntrinsicFunctions.CheckThis(this.Owner.@this.contents).isTabMonitoringSuspended = false;
                LanguagePrimitives.IntrinsicFunctions.CheckThis(this.Owner.@this.contents).refresh();
            }
            return null;
        }
    }
    /// <summary>
    /// Empties a group by removing each of its windows one at a time. It is stateless and shared
    /// through Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class GroupWindowsRemover : FSharpFunc<IGroup, Unit>
    {
        [DebuggerNonUserCode]
        internal GroupWindowsRemover() {
        }
        public override Unit Invoke(IGroup group) {
            List2<IntPtr> windows = group.windows;
            // The window list is read once before iterating. F# lists are immutable, so removals
            // made during the loop do not change what is traversed.
            ListModule.Iterate(new GroupWindowRemover(group), windows.listValue);
            return null;
        }
        internal static readonly GroupWindowsRemover Instance = new GroupWindowsRemover();
    }
    /// <summary>
    /// Removes one window from the captured group.
    /// </summary>
    [System.Serializable]
    internal sealed class GroupWindowRemover : FSharpFunc<IntPtr, Unit>
    {
        public IGroup Group;
        [DebuggerNonUserCode]
        internal GroupWindowRemover(IGroup group) {
            this.Group = group;
        }
        public override Unit Invoke(IntPtr window) {
            this.Group.removeWindow(window);
            return null;
        }
    }
}
