/*
 * Static functions over immutable F# collections that decide which taskbar application id each
 * window group gets and check whether the taskbar grouped them as planned. slots turns window
 * groups into a map from slot keys to window handles. plan and its settled variants turn that map
 * into Slot records and a list of Steps. countsById, windowCount and buttonAppId read taskbar
 * buttons into per-id window counts, which verdict and givenVerdict compare against what was
 * expected. No shared mutable state is kept, so each result depends only on its arguments and the
 * constants below.
 */
using System;
using EventBindings;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel {
    /// <summary>Naming rule and grouping policy for every application id this tool hands to the taskbar.</summary>
    public static partial class TaskbarAppIdPolicy {
        /// <summary>
        /// A fixed prefix string, returned unchanged on every get.
        /// </summary>
        public static string prefix {
            get { return "WindowTabs.Group."; }
        }

        public static Guid windowPinnedDesktop {
            get { return AppRuntime.TaskbarConstants.PrimaryGuid; }
        }

        /// <summary>
        /// isAppPinned compares a window's desktop against this value.
        /// </summary>
        public static Guid appPinnedDesktop {
            get { return AppRuntime.TaskbarConstants.SecondaryGuid; }
        }

        /// <summary>
        /// An F# None arrives as null, so an unknown desktop gives false.
        /// </summary>
        public static bool isAppPinned(FSharpOption<Guid> desktop) {
            return desktop != null && desktop.Value == appPinnedDesktop;
        }

        /// <summary>
        /// OptionModule.Exists gives false for None, so a window without an id is never counted as
        /// ours.
        /// </summary>
        public static bool isOurs(FSharpOption<string> value) {
            return OptionModule.Exists<string>(OwnedIdTest.Instance, value);
        }

        /// <summary>The id a window had before this tool wrote one; none when the value is already ours.</summary>
        public static FSharpOption<FSharpOption<string>> originalOf(FSharpOption<string> value) {
            // A window with no id at all yields Some(None), which tells it apart from the None
            // returned for an id we wrote.
            if (isOurs(value)) {
                return null;
            }
            return FSharpOption<FSharpOption<string>>.Some(value);
        }

        /// <summary>
        /// Suspension overrides both flags: enabled=false, holding=true, suspended=false gives
        /// true, but any input with suspended=true gives false.
        /// </summary>
        public static bool shouldPass(bool enabled, bool holding, bool suspended) {
            return (enabled || holding) && !suspended;
        }

        public static Place placeOf(FSharpOption<Guid> current, FSharpOption<Tuple<FSharpOption<bool>, FSharpOption<Guid>>> read) {
            // A failed read (None) gives Unknown.
            if (read == null) {
                return Place.Unknown;
            }
            FSharpOption<bool> onCurrent = read.Value.Item1;
            FSharpOption<Guid> desktop = NonEmptyDesktop(read.Value.Item2);
            // The current desktop takes precedence when the read says the window is on it. With
            // (Some true, _) but current None, it falls through to the read desktop instead. With
            // (Some false, Some g), it gives OnDesktop g when g survives NonEmptyDesktop.
            if (onCurrent != null && onCurrent.Value && current != null) {
                return Place.NewOnDesktop(current.Value);
            }
            if (desktop != null) {
                return Place.NewOnDesktop(desktop.Value);
            }
            return Place.Unknown;
        }

        public static Guid sharedDesktop {
            get { return AppRuntime.TaskbarConstants.EmptyGuid; }
        }

        /// <summary>
        /// Builds the slot map in stages. Group memberships are indexed by handle. Each group is
        /// assigned (key, handle) pairs. The pairs are gathered per key, and key sets matching the
        /// refused filter are dropped.
        /// </summary>
        public static FSharpMap<SlotKey, FSharpList<IntPtr>> slots(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> excluded, FSharpFunc<IntPtr, Place> placeOf, FSharpMap<IntPtr, SlotKey> previous, FSharpSet<FSharpSet<IntPtr>> refused, FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpOption<Guid> current) {
            FSharpList<Tuple<IntPtr, IntPtr>> memberships = ListModule.Collect<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<IntPtr, IntPtr>>(GroupPairMapper.Instance, groups);
            // Indexed by the first handle of each pair, so SlotAssignment can look up every
            // membership of one handle without rescanning groups.
            FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> groupsByHandle = MapModule.OfList<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>>(ListModule.GroupBy<Tuple<IntPtr, IntPtr>, IntPtr>(TakeFirstHandle.Instance, memberships));
            FSharpList<Tuple<SlotKey, IntPtr>> assigned = ListModule.Collect<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<SlotKey, IntPtr>>(new SlotAssignment(excluded, placeOf, previous, shared, shown, current, groupsByHandle), groups);
            // GroupBy yields each key once, so OfList below never has to settle a duplicate key.
            FSharpList<Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>>> bySlot = ListModule.GroupBy<Tuple<SlotKey, IntPtr>, SlotKey>(SlotKeyExtractor.Instance, assigned);
            FSharpList<Tuple<SlotKey, FSharpList<IntPtr>>> slotMembers = ListModule.Map<Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>>, Tuple<SlotKey, FSharpList<IntPtr>>>(SlotGroupMapper.Instance, bySlot);
            FSharpList<Tuple<SlotKey, FSharpList<IntPtr>>> accepted = ListModule.Filter<Tuple<SlotKey, FSharpList<IntPtr>>>(new RefusedSetFilter(refused), slotMembers);
            return MapModule.OfList<SlotKey, FSharpList<IntPtr>>(accepted);
        }

        /// <summary>
        /// The keys of the returned slot map are exactly the keys of desired. Carried steps come
        /// before apply steps in the returned list.
        /// </summary>
        public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>> plan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
            FSharpMap<SlotKey, Slot> assignedSlots = MapModule.Map<SlotKey, FSharpList<IntPtr>, Slot>(new SlotAssigner(newId, previous), desired);
            FSharpList<Tuple<SlotKey, FSharpList<IntPtr>>> desiredList = MapModule.ToList<SlotKey, FSharpList<IntPtr>>(desired);
            // Every window that appears in any desired slot; CarriedStepChooser is given this set.
            FSharpSet<IntPtr> wanted = new FSharpSet<IntPtr>(ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, IntPtr>(DesiredWindowsFlattener.Instance, desiredList));
            FSharpList<Step> carriedSteps = ListModule.Choose<Tuple<IntPtr, string>, Step>(new CarriedStepChooser(wanted), MapModule.ToList<IntPtr, string>(carried));
            FSharpList<Step> applySteps = ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, Step>(new ApplyStepsBuilder(carried, assignedSlots), desiredList);
            return Tuple.Create(assignedSlots, ListModule.Append<Step>(carriedSteps, applySteps));
        }

        /// <summary>
        /// Desired entries that SettledSlotChooser picks keep their Slot and are folded into
        /// previous before planning. Entries that KeepUnchangedPredicate keeps are planned with
        /// KeptMembersSelector's member lists. The bool reports whether any desired entry differs
        /// from lastDesired according to ChangedDesiredTest.
        /// </summary>
        public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>, bool> settledPlan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
            FSharpList<Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>> settledList = ListModule.Choose<Tuple<SlotKey, FSharpList<IntPtr>>, Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>>(new SettledSlotChooser(lastDesired, previous, carried), MapModule.ToList<SlotKey, FSharpList<IntPtr>>(desired));
            FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> settledSlots = MapModule.OfList<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>(settledList);
            FSharpMap<SlotKey, FSharpList<IntPtr>> unchanged = MapModule.Filter<SlotKey, FSharpList<IntPtr>>(new KeepUnchangedPredicate(lastDesired, settledSlots), desired);
            FSharpMap<SlotKey, FSharpList<IntPtr>> remaining = MapModule.Map<SlotKey, FSharpList<IntPtr>, FSharpList<IntPtr>>(new KeptMembersSelector(settledSlots), unchanged);
            FSharpMap<SlotKey, Slot> startingSlots = MapModule.Fold<SlotKey, Tuple<Slot, FSharpList<IntPtr>>, FSharpMap<SlotKey, Slot>>(SettledSlotFolder.Instance, previous, settledSlots);
            // plan only sees the entries in remaining, so resultSlots holds only keys of
            // remaining, which is a subset of desired.
            Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>> planned = plan(newId, startingSlots, carried, remaining);
            FSharpMap<SlotKey, Slot> resultSlots = MapModule.Map<SlotKey, Slot, Slot>(new KeptSlotSelector(settledSlots), planned.Item1);
            bool changed = MapModule.Exists<SlotKey, FSharpList<IntPtr>>(new ChangedDesiredTest(lastDesired), desired);
            return Tuple.Create(resultSlots, planned.Item2, changed);
        }

        public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>, bool> settledSharedPlan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpSet<IntPtr> shared) {
            // lastDesired is both the seed and an argument of DesiredUpdater, so the updater can
            // compare each desired entry with the old value while rebuilding it.
            FSharpMap<SlotKey, FSharpList<IntPtr>> updatedLast = MapModule.Fold<SlotKey, FSharpList<IntPtr>, FSharpMap<SlotKey, FSharpList<IntPtr>>>(new DesiredUpdater(lastDesired, shared), lastDesired, desired);
            return settledPlan(newId, updatedLast, previous, carried, desired);
        }

        /// <summary>
        /// The result keeps a subset of desired's entries, chosen by BlockedGroupPredicate using
        /// the set of group handles that ReturningGroupChooser picks.
        /// </summary>
        public static FSharpMap<SlotKey, FSharpList<IntPtr>> deferReturningGroups(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
            FSharpSet<IntPtr> returningGroups = new FSharpSet<IntPtr>(ListModule.Choose<Tuple<IntPtr, FSharpList<IntPtr>>, IntPtr>(new ReturningGroupChooser(returning, shared), groups));
            return MapModule.Filter<SlotKey, FSharpList<IntPtr>>(new BlockedGroupPredicate(shared, returningGroups), desired);
        }

        public static FSharpList<Step> retainWaitingShared(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, SlotKey> filed, FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpMap<SlotKey, FSharpList<IntPtr>> eligible, FSharpList<Step> steps) {
            // Handles gathered from eligible, with shared, filed and desired passed to
            // FiledMemberFilter.
            FSharpSet<IntPtr> waiting = new FSharpSet<IntPtr>(ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, IntPtr>(new FiledMemberFilter(shared, filed, desired), MapModule.ToList<SlotKey, FSharpList<IntPtr>>(eligible)));
            // Only removes entries; the kept steps stay in their original order.
            return ListModule.Filter<Step>(new RestoreRetentionFilter(waiting), steps);
        }

        /// <summary>
        /// The fold starts from next and visits each entry of previous, so next's entries are the
        /// base and SharedGroupAdder decides which previous slots are added.
        /// </summary>
        public static FSharpMap<SlotKey, Slot> retainSharedSlots(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> shared, FSharpMap<SlotKey, Slot> previous, FSharpMap<SlotKey, Slot> next) {
            return MapModule.Fold<SlotKey, Slot, FSharpMap<SlotKey, Slot>>(new SharedGroupAdder(groups, shared), next, previous);
        }

        /// <summary>The application id the taskbar puts in a button's automation id after "Appid: ".</summary>
        public static FSharpOption<string> buttonAppId(string automationId) {
            // Ordinal comparison, so culture settings cannot change the match. A null automation
            // id gives None.
            if (automationId != null && automationId.StartsWith("Appid: ", StringComparison.Ordinal)) {
                // Seven is the length of "Appid: ", so "Appid: X" yields "X".
                return FSharpOption<string>.Some(automationId.Substring(7));
            }
            return null;
        }

        /// <summary>The window count a combined button's name ends with (" - N" followed by the end or a space).</summary>
        public static FSharpOption<int> windowCount(string name) {
            if (name == null) {
                return null;
            }
            // The last separator wins: "Notes - Draft - 3" gives tail "3".
            int separator = name.LastIndexOf(" - ", StringComparison.Ordinal);
            if (separator < 0) {
                return null;
            }
            string tail = name.Substring(separator + 3);
            int digits = SeqModule.Length<char>(SeqModule.TakeWhile<char>(IsDigitChar.DigitPredicate, tail));
            // At most four digits are accepted, so the parse below always fits in an int. "12345"
            // is rejected.
            if (digits == 0 || digits > 4) {
                return null;
            }
            // "3 windows" gives 3, while "3x" gives None.
            if (digits < tail.Length && tail[digits] != ' ') {
                return null;
            }
            return FSharpOption<int>.Some(LanguagePrimitives.ParseInt32(tail.Substring(0, digits)));
        }

        /// <summary>
        /// A sentinel count of -1. verdict and givenVerdict both exclude it from their success
        /// cases.
        /// </summary>
        public static int splitButton {
            get { return -1; }
        }

        public static FSharpOption<FSharpMap<string, int>> countsById(bool combined, bool split, FSharpList<FSharpList<Tuple<string, string>>> trays) {
            FSharpList<FSharpList<Tuple<string, string>>> buttons = ListModule.Map<FSharpList<Tuple<string, string>>, FSharpList<Tuple<string, string>>>(ChooseAppIdButtons.ChooseButtonsSingleton, trays);
            // An empty trays list also returns None, because ForAll over an empty list is true.
            if (!combined || ListModule.ForAll<FSharpList<Tuple<string, string>>>(IsEmptyListTest.IsEmptyListSingleton, buttons)) {
                return null;
            }
            var aggregate = new AggregateWindowCounts(split);
            var byId = FirstItemOfCountPair.FirstItemOfCountPairSingleton;
            // Buttons are counted per tray. The counts are then concatenated and grouped by id, so
            // an id present on several trays is combined by AggregateWindowCounts with the split
            // flag.
            FSharpList<FSharpList<Tuple<string, int>>> perTray = ListModule.Map<FSharpList<Tuple<string, string>>, FSharpList<Tuple<string, int>>>(CountGroupsByAppId.CountGroupsSingleton, buttons);
            FSharpList<Tuple<string, FSharpList<Tuple<string, int>>>> grouped = ListModule.GroupBy<Tuple<string, int>, string>(byId, ListModule.Concat<Tuple<string, int>>(perTray));
            FSharpList<Tuple<string, int>> totals = ListModule.Map<Tuple<string, FSharpList<Tuple<string, int>>>, Tuple<string, int>>(aggregate, grouped);
            return FSharpOption<FSharpMap<string, int>>.Some(MapModule.OfList<string, int>(totals));
        }

        public static bool splitAcrossTaskbars(FSharpOption<int> mode) {
            // Only Some 2 counts; None and any other mode give false.
            return mode != null && mode.Value == 2;
        }

        public static bool alwaysCombined(FSharpOption<int> glom) {
            // A missing setting is treated like 0.
            return glom == null || glom.Value == 0;
        }

        public static Verdict verdict(bool rebuilt, int expected, FSharpOption<FSharpMap<string, int>> counts, string id, FSharpFunc<Unit, FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>> values) {
            // Map keeps None only when counts is None, so count is null exactly when no counts
            // were read.
            FSharpOption<int> count = OptionModule.Map<FSharpMap<string, int>, int>(new CountLookup(id), counts);
            // With expected 3, a count of 3 or more gives Merged, while 2 or -1 falls through. The
            // values function is only invoked past this point.
            if (count != null && count.Value >= expected && count.Value != splitButton) {
                return Verdict.Merged;
            }
            FSharpList<IntPtr> declined = ListModule.Choose<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>, IntPtr>(new HandleFinder(id), values.Invoke(null));
            if (!declined.IsEmpty) {
                return Verdict.NewDeclined(declined);
            }
            if (count == null) {
                return Verdict.Unverified;
            }
            // A short count, or the -1 sentinel, first gets one rebuild and gives Short only after
            // rebuilt is true.
            if (!rebuilt) {
                return Verdict.RebuildOnce;
            }
            return Verdict.Short;
        }

        public static GivenVerdict givenVerdict(bool rebuilt, FSharpOption<FSharpMap<string, int>> counts, FSharpOption<string> id, int holders) {
            if (counts != null && id != null) {
                // An id missing from counts is read as 0. With holders 0, that gives Refiled.
                int count = Operators.DefaultArg<int>(counts.Value.TryFind(id.Value), 0);
                // -1 never counts as refiled, even though it is below any holder count.
                if (count != splitButton && count <= holders) {
                    return GivenVerdict.Refiled;
                }
                if (!rebuilt) {
                    return GivenVerdict.RebuildGiven;
                }
                return GivenVerdict.GivenStuck;
            }
            return GivenVerdict.GivenUnverified;
        }

        public static int settleMs {
            get { return 500; }
        }

        /// <summary>
        /// With writtenAt 700, now 1199 gives false and now 1200 gives true.
        /// </summary>
        public static bool settled(int now, int writtenAt) {
            return now - writtenAt >= settleMs;
        }

        internal static string phaseText(Phase phase) {
            // Tag 1 gives "R"; any other tag gives "A".
            return phase.Tag == 1 ? "R" : "A";
        }
    }
}
