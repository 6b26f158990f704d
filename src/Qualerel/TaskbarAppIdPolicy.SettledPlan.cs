/*
 * Holds the F# function objects that the taskbar app-id policy passes to list, map, set and option
 * operations when it settles a plan. SettledSlotChooser picks, for each group key whose desired
 * member list changed since the last plan, the previous slot and the members still carried under
 * that slot's id, with the previous leader first. SettledSlotFolder turns picks of that shape into
 * slots led by the list head, and KeptMembersSelector and KeptSlotSelector let picked entries
 * override desired members and slots. Other closures drop shared handles, find groups with
 * returning handles, drop blocked groups made only of shared members, filter Restore steps for
 * retained handles, and add shared-desktop slots whose leader is still in its group. Each closure
 * keeps the immutable F# maps and sets given to its constructor in public fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {

        internal sealed partial class SettledSlotChooser : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpOption<Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>>>
        {
            /// <summary>
            /// Returns None in three cases: the key's members equal its last desired list, previous
            /// has no slot for the key, or no member is carried under that slot's id. Otherwise it
            /// returns Some(key, (slot, members)), with the previous leader moved to the front when
            /// it survived the filter.
            /// </summary>
            public override FSharpOption<Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Options are compared structurally, and lists element by element in order. A key
                // missing from lastDesired gives None, which never equals Some, so it counts as
                // changed. [a; b] against [b; a] also counts as changed.
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(lastDesired.TryFind(item), FSharpOption<FSharpList<IntPtr>>.Some(item2)))
                {
                    return null;
                }
                FSharpOption<Slot> fSharpOption = previous.TryFind(item);
                if (fSharpOption == null)
                {
                    return null;
                }
                FSharpOption<Slot> fSharpOption2 = fSharpOption;
                Slot value = fSharpOption2.Value;
                // Keeps, in their original order, only the members whose carried id equals the
                // previous slot's slotId.
                FSharpList<IntPtr> fSharpList = ListModule.Filter(new MatchesSlotTitle(carried, value), item2);
                // TailOrNull is null only for the empty list. Stopping here means every Some
                // result carries at least one member, which SettledSlotFolder's Head relies on.
                if (fSharpList.TailOrNull == null)
                {
                    return null;
                }
                FSharpList<IntPtr> fSharpList2;
                IntPtr value2 = value.leaderHandle;
                FSharpList<IntPtr> fSharpList3;
                // Example: filtered [a; L; b] with leader L becomes [L; a; b]. HandleFilter
                // removes every copy of L so it appears once. If L did not survive, the list stays
                // [a; b] and a later becomes the leader.
                if (TaskbarAppIdPolicy.ListContainsItem(value2, fSharpList))
                {
                    IntPtr value3 = value.leaderHandle;
                    value2 = value.leaderHandle;
                    fSharpList3 = FSharpList<IntPtr>.Cons(value3, ListModule.Filter(new HandleFilter(value2), fSharpList));
                }
                else
                {
                    fSharpList3 = fSharpList;
                }

                fSharpList2 = fSharpList3;
                return FSharpOption<Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>>.Some(new Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>(item, new Tuple<Slot, FSharpList<IntPtr>>(value, fSharpList2)));
            }
        }

        [Serializable]
        internal sealed class MatchesSlotTitle : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Maps a window handle to its carried id; a handle missing from this map never matches
            /// any slot.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;

            public Slot slot;

            [DebuggerNonUserCode]
            internal MatchesSlotTitle(FSharpMap<IntPtr, string> carried, Slot slot)
            {
                this.carried = carried;
                this.slot = slot;
            }

            public override bool Invoke(IntPtr h)
            {
                FSharpOption<string> fSharpOption = carried.TryFind(h);
                string appId = slot.slotId;
                // Compares Some(slotId) with the lookup, so only a handle present in carried with
                // an equal string passes.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(fSharpOption, FSharpOption<string>.Some(appId));
            }
        }

        [Serializable]
        internal sealed partial class HandleFilter : FSharpFunc<IntPtr, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IntPtr x;

            [DebuggerNonUserCode]
            internal HandleFilter(IntPtr x)
            {
                this.x = x;
            }

            public override bool Invoke(IntPtr h)
            {
                // Keeps every handle except x; used to strip the leader before it is put back at
                // the front.
                return h != x;
            }
        }

        [Serializable]
        internal sealed class KeepUnchangedPredicate : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, bool>
        {
            /// <summary>
            /// Previous desired members per key, compared in order against the incoming members.
            /// </summary>
            public FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired;

            /// <summary>
            /// Entries in the (slot, members) shape produced by SettledSlotChooser.
            /// </summary>
            public FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept;

            [DebuggerNonUserCode]
            internal KeepUnchangedPredicate(FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept)
            {
                this.lastDesired = lastDesired;
                this.kept = kept;
            }

            /// <summary>
            /// True when members match the last desired list exactly in order, or when the key has
            /// a kept entry whatever its members are.
            /// </summary>
            public override bool Invoke(SlotKey key, FSharpList<IntPtr> members)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(lastDesired.TryFind(key), FSharpOption<FSharpList<IntPtr>>.Some(members)))
                {
                    return true;
                }

                return kept.ContainsKey(key);
            }
        }

        [Serializable]
        internal sealed class KeptMembersSelector : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, FSharpList<IntPtr>>
        {
            public FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept;

            [DebuggerNonUserCode]
            internal KeptMembersSelector(FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept)
            {
                this.kept = kept;
            }

            public override FSharpList<IntPtr> Invoke(SlotKey key, FSharpList<IntPtr> members)
            {
                // Keys without a kept entry pass their incoming members through unchanged.
                FSharpOption<Tuple<Slot, FSharpList<IntPtr>>> fSharpOption = kept.TryFind(key);
                if (fSharpOption == null)
                {
                    return members;
                }
                FSharpOption<Tuple<Slot, FSharpList<IntPtr>>> fSharpOption2 = fSharpOption;
                return fSharpOption2.Value.Item2;
            }
        }

        [Serializable]
        internal sealed class SettledSlotFolder : OptimizedClosures.FSharpFunc<FSharpMap<SlotKey, Slot>, SlotKey, Tuple<Slot, FSharpList<IntPtr>>, FSharpMap<SlotKey, Slot>>
        {
            /// <summary>
            /// One shared instance suffices because this closure captures nothing.
            /// </summary>
            internal static readonly SettledSlotFolder Instance = new SettledSlotFolder();

            [DebuggerNonUserCode]
            internal SettledSlotFolder()
            {
            }

            public override FSharpMap<SlotKey, Slot> Invoke(FSharpMap<SlotKey, Slot> m, SlotKey key, Tuple<Slot, FSharpList<IntPtr>> tupledArg)
            {
                Slot item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Head throws on an empty list; lists from SettledSlotChooser are never empty and
                // start with the previous leader when it survived. Example: (slot S, [L; a]) gives
                // a slot with S's id led by L, while (S, [a; b]) gives one led by a. Map.Add
                // replaces any existing entry for the key.
                return m.Add(key, new Slot(item.slotId, ListModule.Head(item2)));
            }
        }

        [Serializable]
        internal sealed class KeptSlotSelector : OptimizedClosures.FSharpFunc<SlotKey, Slot, Slot>
        {
            public FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept;

            [DebuggerNonUserCode]
            internal KeptSlotSelector(FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept)
            {
                this.kept = kept;
            }

            public override Slot Invoke(SlotKey key, Slot slot)
            {
                // A kept entry's slot overrides the incoming slot; otherwise the incoming slot is
                // returned as is.
                FSharpOption<Tuple<Slot, FSharpList<IntPtr>>> fSharpOption = kept.TryFind(key);
                Slot result;
                if (fSharpOption != null)
                {
                    FSharpOption<Tuple<Slot, FSharpList<IntPtr>>> fSharpOption2 = fSharpOption;
                    return fSharpOption2.Value.Item1;
                }
                else
                {
                    result = slot;
                }

                return result;
            }
        }

        [Serializable]
        internal sealed class ChangedDesiredTest : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, bool>
        {
            public FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired;

            [DebuggerNonUserCode]
            internal ChangedDesiredTest(FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired)
            {
                this.lastDesired = lastDesired;
            }

            public override bool Invoke(SlotKey key, FSharpList<IntPtr> members)
            {
                FSharpOption<FSharpList<IntPtr>> fSharpOption = lastDesired.TryFind(key);
                FSharpOption<FSharpList<IntPtr>> optionFirst = FSharpOption<FSharpList<IntPtr>>.Some(members);
                // True for a key missing from lastDesired as well as for any difference in content
                // or order.
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(fSharpOption, optionFirst);
            }
        }

        [Serializable]
        internal sealed class NotSharedFilter : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal NotSharedFilter(FSharpSet<IntPtr> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(IntPtr h)
            {
                // Keeps only handles that are not in the shared set.
                return !shared.Contains(h);
            }
        }

        [Serializable]
        internal sealed class DesiredUpdater : OptimizedClosures.FSharpFunc<FSharpMap<SlotKey, FSharpList<IntPtr>>, SlotKey, FSharpList<IntPtr>, FSharpMap<SlotKey, FSharpList<IntPtr>>>
        {
            public FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired;

            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal DesiredUpdater(FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpSet<IntPtr> shared)
            {
                this.lastDesired = lastDesired;
                this.shared = shared;
            }

            /// <summary>
            /// Fold step over desired entries. It compares members with the key's previous desired
            /// list, using an empty list when absent, after passing both through
            /// FilterSharedMembers with the same shared set. On a match it records the unfiltered
            /// members. Otherwise it returns the accumulator untouched, so an earlier entry for the
            /// key stays.
            /// </summary>
            public override FSharpMap<SlotKey, FSharpList<IntPtr>> Invoke(FSharpMap<SlotKey, FSharpList<IntPtr>> last, SlotKey key, FSharpList<IntPtr> members)
            {
                FSharpList<IntPtr> fSharpList = TaskbarAppIdPolicy.FilterSharedMembers(shared, members);
                FSharpList<IntPtr> second = TaskbarAppIdPolicy.FilterSharedMembers(shared, Operators.DefaultArg(lastDesired.TryFind(key), FSharpList<IntPtr>.Empty));
                if (fSharpList.Equals(second, LanguagePrimitives.GenericEqualityComparer))
                {
                    return last.Add(key, members);
                }

                return last;
            }
        }

        [Serializable]
        internal sealed class ReturningGroupChooser : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpOption<IntPtr>>
        {
            public FSharpSet<IntPtr> returning;

            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal ReturningGroupChooser(FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared)
            {
                this.returning = returning;
                this.shared = shared;
            }

            /// <summary>
            /// Yields the group handle when at least one member is returning and not shared. A
            /// group with an empty member list yields None.
            /// </summary>
            public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
            {
                IntPtr item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                if (ListModule.Exists(new ReturningOnlyPredicate(returning, shared), item2))
                {
                    return FSharpOption<IntPtr>.Some(item);
                }

                return null;
            }
        }

        [Serializable]
        internal sealed class ReturningOnlyPredicate : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> returning;

            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal ReturningOnlyPredicate(FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared)
            {
                this.returning = returning;
                this.shared = shared;
            }

            public override bool Invoke(IntPtr h)
            {
                // A handle must be in returning and also outside shared; a returning handle that
                // is shared does not count.
                if (returning.Contains(h))
                {
                    return !shared.Contains(h);
                }

                return false;
            }
        }

        [Serializable]
        internal sealed class BlockedGroupPredicate : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, bool>
        {
            public FSharpSet<IntPtr> shared;

            public FSharpSet<IntPtr> blocked;

            [DebuggerNonUserCode]
            internal BlockedGroupPredicate(FSharpSet<IntPtr> shared, FSharpSet<IntPtr> blocked)
            {
                this.shared = shared;
                this.blocked = blocked;
            }

            /// <summary>
            /// Returns false only when the group handle is blocked and every member is shared.
            /// ForAll is true on an empty list, so a blocked group with no members is also dropped.
            /// Unblocked groups are always kept.
            /// </summary>
            public override bool Invoke(SlotKey key, FSharpList<IntPtr> members)
            {
                bool flag;
                if (blocked.Contains(key.groupHandle))
                {
                    flag = ListModule.ForAll(new SharedMemberPredicate(shared), members);
                }
                else
                {
                    flag = false;
                }

                return !flag;
            }
        }

        [Serializable]
        internal sealed class SharedMemberPredicate : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal SharedMemberPredicate(FSharpSet<IntPtr> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(IntPtr value)
            {
                return shared.Contains(value);
            }
        }

        [Serializable]
        internal sealed class FiledMemberFilter : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<IntPtr>>
        {
            public FSharpSet<IntPtr> shared;

            public FSharpMap<IntPtr, SlotKey> filed;

            public FSharpMap<SlotKey, FSharpList<IntPtr>> desired;

            [DebuggerNonUserCode]
            internal FiledMemberFilter(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, SlotKey> filed, FSharpMap<SlotKey, FSharpList<IntPtr>> desired)
            {
                this.shared = shared;
                this.filed = filed;
                this.desired = desired;
            }

            /// <summary>
            /// Maps each (key, members) pair to the members FiledHandleFilter keeps for that key,
            /// in their original order.
            /// </summary>
            public override FSharpList<IntPtr> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                return ListModule.Filter(new FiledHandleFilter(shared, filed, desired, item), item2);
            }
        }

        [Serializable]
        internal sealed class FiledHandleFilter : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;

            public FSharpMap<IntPtr, SlotKey> filed;

            public FSharpMap<SlotKey, FSharpList<IntPtr>> desired;

            public SlotKey key;

            [DebuggerNonUserCode]
            internal FiledHandleFilter(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, SlotKey> filed, FSharpMap<SlotKey, FSharpList<IntPtr>> desired, SlotKey key)
            {
                this.shared = shared;
                this.filed = filed;
                this.desired = desired;
                this.key = key;
            }

            /// <summary>
            /// Non-shared handles are always dropped. A shared handle is kept for any key that has
            /// a desired entry. Otherwise it is kept only when filed maps that handle to this same
            /// key, so a shared handle absent from filed is dropped.
            /// </summary>
            public override bool Invoke(IntPtr h)
            {
                if (shared.Contains(h))
                {
                    if (desired.ContainsKey(key))
                    {
                        return true;
                    }

                    return OptionModule.Exists(new KeyMatcher(key), filed.TryFind(h));
                }

                return false;
            }
        }

        [Serializable]
        internal sealed partial class KeyMatcher : FSharpFunc<SlotKey, bool>
        {
            public SlotKey key;

            [DebuggerNonUserCode]
            internal KeyMatcher(SlotKey key)
            {
                this.key = key;
            }

            public override bool Invoke(SlotKey other)
            {
                // Uses SlotKey's own Equals for the comparison with the captured key.
                return other.Equals(key);
            }
        }

        [Serializable]
        internal sealed class RestoreRetentionFilter : FSharpFunc<Step, bool>
        {
            public FSharpSet<IntPtr> retained;

            [DebuggerNonUserCode]
            internal RestoreRetentionFilter(FSharpSet<IntPtr> retained)
            {
                this.retained = retained;
            }

            /// <summary>
            /// Only Restore steps are tested; every other Step case passes through.
            /// </summary>
            public override bool Invoke(Step _arg1)
            {
                if (_arg1 is Step.Restore)
                {
                    Step.Restore restore = (Step.Restore)_arg1;
                    IntPtr item = restore.item;
                    // A Restore step is dropped when its handle is in the retained set.
                    return !retained.Contains(item);
                }

                return true;
            }
        }

        [Serializable]
        internal sealed class SharedGroupAdder : OptimizedClosures.FSharpFunc<FSharpMap<SlotKey, Slot>, SlotKey, Slot, FSharpMap<SlotKey, Slot>>
        {
            public FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups;

            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal SharedGroupAdder(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> shared)
            {
                this.groups = groups;
                this.shared = shared;
            }

            /// <summary>
            /// Fold step that adds the pair only when four conditions all hold: the key is on
            /// sharedDesktop, state has no entry for it yet, the slot's leaderHandle is shared, and
            /// a group with the key's group handle still lists slot.leader. Entries already in
            /// state win over later ones. The &amp;&amp; order means the group list is scanned only
            /// after the cheaper checks pass.
            /// </summary>
            public override FSharpMap<SlotKey, Slot> Invoke(FSharpMap<SlotKey, Slot> state, SlotKey key, Slot slot)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(key.desktopId, TaskbarAppIdPolicy.sharedDesktop) && !state.ContainsKey(key) && shared.Contains(slot.leaderHandle) && ListModule.Exists(new GroupExistsPredicate(key, slot), groups))
                {
                    return state.Add(key, slot);
                }

                return state;
            }
        }

        [Serializable]
        internal sealed partial class GroupExistsPredicate : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, bool>
        {
            public SlotKey key;

            public Slot slot;

            [DebuggerNonUserCode]
            internal GroupExistsPredicate(SlotKey key, Slot slot)
            {
                this.key = key;
                this.slot = slot;
            }

            /// <summary>
            /// The group of the slot's key, still holding the slot's leader.
            /// </summary>
            public override bool Invoke(Tuple<IntPtr, FSharpList<IntPtr>> group)
            {
                // Any group in the list with a matching handle can satisfy this, so several groups
                // sharing one handle need only one of them to hold the leader.
                return group.Item1 == key.groupHandle && ListModule.Contains(slot.leader, group.Item2);
            }
        }

    }

}
