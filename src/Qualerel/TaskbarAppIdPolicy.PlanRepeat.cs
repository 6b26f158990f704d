/*
 * Function objects for a planning pass of the taskbar app-id policy, which compares the current
 * desired grouping of handles per SlotKey with the last desired grouping and turns the difference
 * into Apply and Restore steps. Each type captures F# maps and sets through its constructor and
 * does its work in Invoke, so it can be handed to List, Map and Option functions such as Choose,
 * Filter, Exists, ForAll and fold-style updates. KeptSlotFilter picks changed keys whose previous
 * slot still has members carrying that slot's id. KeptMembersSelector, SlotMapUpdater and
 * KeptSlotSelector take a kept map of the shape KeptSlotFilter yields. SlotStepBuilder and
 * ApplyStepPicker emit Apply steps for members whose carried id differs from their slot's id. The
 * shared, returning and blocked handle sets drive the remaining predicates, which decide which
 * slots and members are recorded, retained or dropped.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        internal sealed partial class GroupHandlesSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>
        {
            /// <summary>
            /// One shared instance, assigned by the static constructor below when the type is first
            /// used; callers reach it through this field rather than constructing their own.
            /// </summary>
            internal static readonly global::Qualerel.TaskbarAppIdPolicy.GroupHandlesSelector Instance;

            static GroupHandlesSelector()
            {
                global::Qualerel.TaskbarAppIdPolicy.GroupHandlesSelector.Instance = new global::Qualerel.TaskbarAppIdPolicy.GroupHandlesSelector();
            }
        }

        /// <summary>
        /// Chooser over (handle, id) pairs that yields a Restore step for a handle outside the
        /// wanted set and None for a handle inside it. The string half of the pair is read but
        /// plays no part in the result. Example: wanted {A} with pairs (A,"x") and (B,"y") yields
        /// None for A and Restore B for B.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RestoreStepPicker : FSharpFunc<Tuple<IntPtr, string>, FSharpOption<TaskbarAppIdPolicy.Step>>
        {
            /// <summary>
            /// Handles that must keep their current state; no Restore step is produced for any of
            /// them.
            /// </summary>
            public FSharpSet<IntPtr> wanted;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal RestoreStepPicker(FSharpSet<IntPtr> wanted)
            {
                this.wanted = wanted;
            }

            public override FSharpOption<TaskbarAppIdPolicy.Step> Invoke(global::System.Tuple<global::System.IntPtr, string> tupledArg)
            {
                var item = tupledArg.Item1;
                var item2 = tupledArg.Item2;
                if (wanted.Contains(item))
                {
                    // In F#, null is the None option, so this pair produces no step.
                    return null;
                }
                return FSharpOption<TaskbarAppIdPolicy.Step>.Some(TaskbarAppIdPolicy.Step.NewRestore(item));
            }
        }

        /// <summary>
        /// For one slot key and its member list, looks up the slot's id in next and produces an
        /// Apply step for each member that does not already carry that id, keeping member order.
        /// The FSharpMap indexer throws KeyNotFoundException for a missing key, so every key passed
        /// in must already have an entry in next.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SlotStepBuilder : FSharpFunc<Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>, FSharpList<TaskbarAppIdPolicy.Step>>
        {
            /// <summary>
            /// Current id per handle; ApplyStepPicker uses it to skip members that already carry
            /// the target id.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;
            /// <summary>
            /// Slots after planning, keyed by SlotKey; only their slotId is read here.
            /// </summary>
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SlotStepBuilder(FSharpMap<IntPtr, string> carried, FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next)
            {
                this.carried = carried;
                this.next = next;
            }

            public override FSharpList<TaskbarAppIdPolicy.Step> Invoke(global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                var item = tupledArg.Item1;
                var item2 = tupledArg.Item2;
                var id = next[item].slotId;
                // Choose drops the None results, so the step list can be shorter than the member
                // list, or empty when every member already carries the id.
                return global::Microsoft.FSharp.Collections.ListModule.Choose<global::System.IntPtr, global::Qualerel.TaskbarAppIdPolicy.Step>(new global::Qualerel.TaskbarAppIdPolicy.ApplyStepPicker(carried, id), item2);
            }
        }

        /// <summary>
        /// Produces an Apply step that gives one handle the slot's id, unless carried already maps
        /// that handle to exactly this id. Example: carried {A-&gt;"s1", B-&gt;"s2"} with id "s1"
        /// gives None for A and Apply(B,"s1") for B. A handle C that is missing from carried gives
        /// Apply(C,"s1"), because None is never equal to Some "s1".
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplyStepPicker : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr, FSharpOption<TaskbarAppIdPolicy.Step>>
        {
            /// <summary>
            /// Handle-to-id map compared against id to detect members that need no change.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;
            /// <summary>
            /// Id of the slot whose members are being processed, supplied per slot by
            /// SlotStepBuilder.
            /// </summary>
            public string id;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ApplyStepPicker(FSharpMap<IntPtr, string> carried, string id)
            {
                this.carried = carried;
                this.id = id;
            }

            public override FSharpOption<TaskbarAppIdPolicy.Step> Invoke(global::System.IntPtr h)
            {
                var fSharpOption = carried.TryFind(h);
                // Structural option equality: true only when carried has an entry for h and that
                // string equals id by value.
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.String>>(fSharpOption, global::Microsoft.FSharp.Core.FSharpOption<global::System.String>.Some(id)))
                {
                    return null;
                }
                return FSharpOption<TaskbarAppIdPolicy.Step>.Some(TaskbarAppIdPolicy.Step.NewApply(h, id));
            }
        }

        /// <summary>
        /// Decides whether a changed slot can keep its previous slot. A key whose members equal the
        /// last desired list yields None, and so does a key with no previous slot. Otherwise
        /// members are narrowed to those whose carried id matches the previous slot's id. If any
        /// remain, the result pairs the previous Slot with that narrowed list, with the previous
        /// leader moved to the front when it survived. The list in a Some result is never empty,
        /// which SlotMapUpdater depends on when it takes its head.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeptSlotFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>, FSharpOption<Tuple<TaskbarAppIdPolicy.SlotKey, Tuple<TaskbarAppIdPolicy.Slot, FSharpList<global::System.IntPtr>>>>>
        {
            /// <summary>
            /// Members per key from the previous plan, used to recognise unchanged slots.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>> lastDesired;
            /// <summary>
            /// Slots from the previous plan, which supply the id and leader to test against.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot> previous;
            /// <summary>
            /// Current id per handle, compared with the previous slot's id.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr, global::System.String> carried;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeptSlotFilter(global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>> lastDesired, global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot> previous, global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr, global::System.String> carried)
            {
                this.lastDesired = lastDesired;
                this.previous = previous;
                this.carried = carried;
            }

            public override global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, FSharpList<global::System.IntPtr>>>> Invoke(global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                var item = tupledArg.Item1;
                var item2 = tupledArg.Item2;
                var fSharpOption = lastDesired.TryFind(item);
                var fSharpOption2 = global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>.Some(item2);
                // TryFind yields None for a key absent from lastDesired, and None never equals
                // Some members, so a newly appearing key always counts as changed. List equality
                // compares elements in order.
                bool flag = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>>(fSharpOption, fSharpOption2);
                if (!flag)
                {
                    // Only keys that had a slot before can keep it; a changed key without one
                    // falls through to None.
                    var fSharpOption3 = previous.TryFind(item);
                    if (fSharpOption3 != null)
                    {
                        var fSharpOption4 = fSharpOption3;
                        var value = fSharpOption4.Value;
                        // Keeps, in their original order, the members whose carried id equals the
                        // previous slot's id; members with no carried entry are dropped.
                        var source = global::Microsoft.FSharp.Collections.ListModule.Filter<global::System.IntPtr>(new global::Qualerel.TaskbarAppIdPolicy.CarriedMatchPredicate(carried, value), item2);
                        // An F# list's TailOrNull is null only for the empty list, so this branch
                        // runs when at least one member still carries the slot's id.
                        if (source.TailOrNull != null)
                        {
                            var item3 = value.slotLeader;
                            var h = value.slotLeader;
                            // If the previous leader is among the surviving members, it becomes
                            // the head, followed by the survivors that OtherThanHandlePredicate
                            // built from the leader accepts; otherwise the filtered list stands as
                            // is. Example: members [A;B;C], carried A->"s", B->"t", C->"s", slot
                            // id "s", leader B: the survivors are [A;C], B is not among them, so
                            // [A;C] is returned and A heads it.
                            FSharpList<IntPtr> list = ((!global::Qualerel.TaskbarAppIdPolicy.ContainsItem<global::System.IntPtr>(h, source)) ? source : FSharpList<global::System.IntPtr>.Cons(item3, global::Microsoft.FSharp.Collections.ListModule.Filter<global::System.IntPtr>(new global::Qualerel.TaskbarAppIdPolicy.OtherThanHandlePredicate(h), source)));
                            // The Slot returned is the previous one with its previous leader; the
                            // reordered list travels beside it so a later step can derive a new
                            // leader from the list head.
                            return FSharpOption<global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>>>.Some(new global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>>(item, new global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>(value, list)));
                        }
                    }
                }
                // Reached for unchanged keys, keys without a previous slot, and keys where no
                // member carries the previous id.
                return null;
            }
        }

        /// <summary>
        /// True when carried maps the handle to the given slot's id; a handle with no carried entry
        /// never matches.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CarriedMatchPredicate : FSharpFunc<IntPtr, bool>
        {
            public FSharpMap<IntPtr, string> carried;
            public TaskbarAppIdPolicy.Slot slot;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CarriedMatchPredicate(FSharpMap<IntPtr, string> carried, TaskbarAppIdPolicy.Slot slot)
            {
                this.carried = carried;
                this.slot = slot;
            }

            public override bool Invoke(global::System.IntPtr h)
            {
                FSharpOption<string> x = carried.TryFind(h);
                var id = slot.slotId;
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(x, FSharpOption<string>.Some(id));
            }
        }

        [global::System.Serializable]
        internal sealed partial class OtherThanHandlePredicate : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Handle given to the constructor; KeptSlotFilter builds this type with the previous
            /// slot leader.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public IntPtr Handle;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal OtherThanHandlePredicate(IntPtr handle)
            {
                this.Handle = handle;
            }
        }

        /// <summary>
        /// Two-argument filter over key and members that passes a slot when its members equal the
        /// last desired list for that key, or when the key is in kept. Example: lastDesired
        /// {k1-&gt;[A]}, kept has k2: k1-&gt;[A] passes, k2-&gt;[B] passes, k3-&gt;[C] is rejected.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnchangedOrKeptPredicate : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>, bool>
        {
            public global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>> lastDesired;
            /// <summary>
            /// Kept slots keyed by SlotKey, shaped as KeptSlotFilter yields them: the previous Slot
            /// with its narrowed member list.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>> kept;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UnchangedOrKeptPredicate(global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>> lastDesired, global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>> kept)
            {
                this.lastDesired = lastDesired;
                this.kept = kept;
            }

            public override bool Invoke(global::Qualerel.TaskbarAppIdPolicy.SlotKey key, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> members)
            {
                var fSharpOption = lastDesired.TryFind(key);
                var fSharpOption2 = global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>.Some(members);
                // The equality test runs first; the kept lookup only matters for keys whose
                // members changed.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>>(fSharpOption, fSharpOption2) ? true : kept.ContainsKey(key);
            }
        }

        /// <summary>
        /// Mapping over key and members that substitutes the narrowed, leader-first list stored in
        /// kept for kept keys and returns members unchanged for every other key.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeptMembersSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>
        {
            public global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>> kept;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeptMembersSelector(global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>> kept)
            {
                this.kept = kept;
            }

            public override global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> Invoke(global::Qualerel.TaskbarAppIdPolicy.SlotKey key, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> members)
            {
                var fSharpOption = kept.TryFind(key);
                if (fSharpOption != null)
                {
                    var fSharpOption2 = fSharpOption;
                    return fSharpOption2.Value.Item2;
                }
                return members;
            }
        }

        /// <summary>
        /// Fold step that writes a slot for one kept key into the accumulated map, keeping the kept
        /// slot's id and taking the first handle of the kept list as the new leader. FSharpMap.Add
        /// replaces any entry already present for the key. ListModule.Head throws on an empty list;
        /// the lists KeptSlotFilter produces are never empty, so Head always has an element for
        /// them.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SlotMapUpdater : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot>, global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>, global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot>>
        {
            /// <summary>
            /// One shared instance, assigned by the static constructor when the type is first used.
            /// </summary>
            internal static readonly global::Qualerel.TaskbarAppIdPolicy.SlotMapUpdater Instance;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SlotMapUpdater()
            {
            }

            public override global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot> Invoke(global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Qualerel.TaskbarAppIdPolicy.Slot> m, global::Qualerel.TaskbarAppIdPolicy.SlotKey key, global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.Slot, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>> tupledArg)
            {
                var item = tupledArg.Item1;
                var item2 = tupledArg.Item2;
                // Example: kept entry (Slot("s", B), [A;C]) is written as Slot("s", A), because A
                // heads the list; had B survived, it would head the list and stay leader.
                return m.Add(key, new TaskbarAppIdPolicy.Slot(item.slotId, ListModule.Head(item2)));
            }

            static SlotMapUpdater()
            {
                global::Qualerel.TaskbarAppIdPolicy.SlotMapUpdater.Instance = new global::Qualerel.TaskbarAppIdPolicy.SlotMapUpdater();
            }
        }

        /// <summary>
        /// Mapping over key and slot that replaces a slot with the one stored in kept when the key
        /// is kept. Unlike SlotMapUpdater, the leader taken here is the one stored with the
        /// previous slot, not the head of the kept member list.
        /// </summary>
        [global::System.Serializable]
        internal sealed class KeptSlotSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot, TaskbarAppIdPolicy.Slot>
        {
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, Tuple<TaskbarAppIdPolicy.Slot, FSharpList<IntPtr>>> kept;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal KeptSlotSelector(FSharpMap<TaskbarAppIdPolicy.SlotKey, Tuple<TaskbarAppIdPolicy.Slot, FSharpList<IntPtr>>> kept)
            {
                this.kept = kept;
            }

            public override TaskbarAppIdPolicy.Slot Invoke(TaskbarAppIdPolicy.SlotKey key, TaskbarAppIdPolicy.Slot slot)
            {
                var fSharpOption = kept.TryFind(key);
                if (fSharpOption != null)
                {
                    return fSharpOption.Value.Item1;
                }
                return slot;
            }
        }

        /// <summary>
        /// True when the members differ from the last desired list for the key, including a key
        /// with no previous entry. Because list equality is ordered, the same handles in a
        /// different order also count as changed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChangedMembersPredicate : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>, bool>
        {
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> lastDesired;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ChangedMembersPredicate(FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> lastDesired)
            {
                this.lastDesired = lastDesired;
            }

            public override bool Invoke(TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                var fSharpOption = lastDesired.TryFind(key);
                var fSharpOption2 = FSharpOption<FSharpList<IntPtr>>.Some(members);
                bool flag = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(fSharpOption, fSharpOption2);
                return !flag;
            }
        }

        /// <summary>
        /// Passes handles that are not in the shared set.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NotSharedHandlePredicate : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal NotSharedHandlePredicate(FSharpSet<IntPtr> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(IntPtr h)
            {
                bool flag = !this.shared.Contains(h);
                return flag;
            }
        }

        /// <summary>
        /// Fold step over desired entries that adds key-&gt;members to the accumulator only when
        /// KeepSharedMembers of the current members equals KeepSharedMembers of the last desired
        /// list for the key. An absent key is compared as an empty list. When the two differ, the
        /// accumulator is returned unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SharedMembersRecorder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>, global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>, global::Microsoft.FSharp.Collections.FSharpMap<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>>
        {
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> lastDesired;
            public FSharpSet<IntPtr> shared;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SharedMembersRecorder(FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> lastDesired, FSharpSet<IntPtr> shared)
            {
                this.lastDesired = lastDesired;
                this.shared = shared;
            }

            public override FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> Invoke(FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> last, TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                FSharpList<IntPtr> left = global::Qualerel.TaskbarAppIdPolicy.KeepSharedMembers(shared, members);
                FSharpOption<FSharpList<IntPtr>> x = lastDesired.TryFind(key);
                FSharpList<IntPtr> defaultValue = FSharpList<IntPtr>.Empty;
                // DefaultArg turns a missing previous entry into the empty list, so a new key is
                // compared against KeepSharedMembers of an empty list instead of failing.
                FSharpList<IntPtr> right = global::Qualerel.TaskbarAppIdPolicy.KeepSharedMembers(shared, global::Microsoft.FSharp.Core.Operators.DefaultArg<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>(x, defaultValue));
                // GenericEqualityComparer compares the two lists element by element in order;
                // FSharpMap.Add replaces an existing entry for the key.
                return (!left.Equals(right, LanguagePrimitives.GenericEqualityComparer)) ? last : last.Add(key, members);
            }
        }

        /// <summary>
        /// Chooser over (handle, members) pairs that yields the pair's handle when at least one
        /// member is in returning and not in shared. An empty member list yields None. Example:
        /// returning {B}, shared {} with (K,[A;B]) gives Some K; with shared {B} it gives None.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturningHandleFinder : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpOption<IntPtr>>
        {
            public FSharpSet<IntPtr> returning;
            public FSharpSet<IntPtr> shared;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturningHandleFinder(FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared)
            {
                this.returning = returning;
                this.shared = shared;
            }

            public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
            {
                var keyHwnd = tupledArg.Item1;
                var members = tupledArg.Item2;
                // Exists stops at the first member that satisfies ReturningOnlyPredicate.
                var exists = ListModule.Exists(new TaskbarAppIdPolicy.ReturningOnlyPredicate(returning, shared), members);
                return exists ? FSharpOption<global::System.IntPtr>.Some(keyHwnd) : null;
            }
        }

        /// <summary>
        /// True for a handle that is in returning but not in shared; a handle in both sets is
        /// rejected.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturningOnlyPredicate : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> returning;
            public FSharpSet<IntPtr> shared;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturningOnlyPredicate(FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared)
            {
                this.returning = returning;
                this.shared = shared;
            }

            public override bool Invoke(IntPtr h)
            {
                if (this.returning.Contains(h))
                {
                    return !this.shared.Contains(h);
                }
                return false;
            }
        }

        /// <summary>
        /// Two-argument keep filter that rejects a slot only when its group handle is in blocked
        /// and every member is in shared. ForAll is true for an empty list, so a blocked group with
        /// no members is rejected as well. Example: blocked {G}, shared {A}: key with group G and
        /// [A] is rejected, group G with [A;B] is kept, and any other group is kept.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BlockedSlotPredicate : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>, bool>
        {
            public FSharpSet<IntPtr> shared;
            public FSharpSet<IntPtr> blocked;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BlockedSlotPredicate(FSharpSet<IntPtr> shared, FSharpSet<IntPtr> blocked)
            {
                this.shared = shared;
                this.blocked = blocked;
            }

            public override bool Invoke(TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                bool flag = this.blocked.Contains(key.groupHandle) ? global::Microsoft.FSharp.Collections.ListModule.ForAll<global::System.IntPtr>(new global::Qualerel.TaskbarAppIdPolicy.SharedHandlePredicate(shared), members) : false;
                return !flag;
            }
        }

        /// <summary>
        /// Membership test against the shared set, used by BlockedSlotPredicate through ForAll.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SharedHandlePredicate : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SharedHandlePredicate(FSharpSet<IntPtr> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(global::System.IntPtr value)
            {
                return this.shared.Contains(value);
            }
        }

        /// <summary>
        /// Filters one slot's member list with a FiledHandleMatcher bound to that slot's key,
        /// preserving member order.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RetainedMembersFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<global::Qualerel.TaskbarAppIdPolicy.SlotKey, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>, global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>>
        {
            public FSharpSet<IntPtr> shared;
            public FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> filed;
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal RetainedMembersFilter(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> filed, FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired)
            {
                this.shared = shared;
                this.filed = filed;
                this.desired = desired;
            }

            public override FSharpList<IntPtr> Invoke(Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                var key = tupledArg.Item1;
                var item = tupledArg.Item2;
                return ListModule.Filter(new TaskbarAppIdPolicy.FiledHandleMatcher(shared, filed, desired, key), item);
            }
        }

        /// <summary>
        /// Decides whether a member handle of the slot with the given key is retained. Handles
        /// outside shared are never retained. If desired still has the key, every shared member is
        /// retained. Otherwise a shared member is retained only when filed has an entry for it that
        /// SlotKeyMatcher built from key accepts.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FiledHandleMatcher : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;
            /// <summary>
            /// SlotKey recorded per handle, consulted only for slots that are no longer in desired.
            /// </summary>
            public FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> filed;
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;
            /// <summary>
            /// Key of the slot whose members this matcher judges.
            /// </summary>
            public TaskbarAppIdPolicy.SlotKey key;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FiledHandleMatcher(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> filed, FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired, TaskbarAppIdPolicy.SlotKey key)
            {
                this.shared = shared;
                this.filed = filed;
                this.desired = desired;
                this.key = key;
            }

            public override bool Invoke(IntPtr h)
            {
                if (!shared.Contains(h))
                {
                    return false;
                }
                // A slot still present in desired keeps all of its shared members, whatever filed
                // says about them.
                if (desired.ContainsKey(key))
                {
                    return true;
                }
                FSharpOption<TaskbarAppIdPolicy.SlotKey> slotKeyOption = filed.TryFind(h);
                // Option.exists is false when filed has no entry for the handle, so an unfiled
                // shared member of a slot missing from desired is dropped.
                return OptionModule.Exists(new TaskbarAppIdPolicy.SlotKeyMatcher(key), slotKeyOption);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SlotKeyMatcher : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.SlotKey, bool>
        {
            /// <summary>
            /// Slot key given to the constructor; FiledHandleMatcher passes the key of the slot it
            /// is judging.
            /// </summary>
            public global::Qualerel.TaskbarAppIdPolicy.SlotKey key;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SlotKeyMatcher(global::Qualerel.TaskbarAppIdPolicy.SlotKey key)
            {
                this.key = key;
            }
        }

        [global::System.Serializable]
        internal sealed partial class RetainedNotIn : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.Step, bool>
        {
            /// <summary>
            /// Handle set given to the constructor; the type takes a Step and returns a bool.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpSet<global::System.IntPtr> retained;
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal RetainedNotIn(global::Microsoft.FSharp.Collections.FSharpSet<global::System.IntPtr> retained)
            {
                this.retained = retained;
            }
        }
    }
}
