/*
 * Function objects that the taskbar app-id planning code passes to F# collection functions to
 * filter windows, fold them into sets, build Apply steps and rebuild Written entries. Per-slot
 * member lists go to StepListBuilder, which makes a StepBuilder for each slot. StepBuilder emits
 * an Apply step only when retry, held, desired-list, timing and desktop checks all pass.
 * StepConflictFilter then drops Apply steps whose slot leader is still settling a pin.
 * ApplyStepFilter, StepIdSelector, WrittenEntryMapper and WrittenEntryBuilder turn the surviving
 * steps into Written entries. Several of these read or set state of the enclosing class (held,
 * retries, lastDesired, nameChanges, replan), so their results depend on that state when they are
 * invoked.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Qualerel.TaskbarAppIdPolicy;

namespace Qualerel
{
    public static partial class TaskbarAppId
    {
        /// <summary>
        /// Two-argument predicate: a handle and a tuple of which only Item1, a process id, is read.
        /// IsWindow is checked first, so a handle that fails it gives false and processOf is never
        /// called for it.
        /// </summary>
        internal sealed class ProcessIdMatcher : OptimizedClosures.FSharpFunc<IntPtr, Tuple<uint, int, int>, bool>
        {
            internal ProcessIdMatcher()
            {
            }

            public override bool Invoke(IntPtr hwnd, Tuple<uint, int, int> tupledArg)
            {
                uint processId = tupledArg.Item1;
                if (IsWindow(hwnd))
                {
                    return processOf(hwnd) == processId;
                }
                return false;
            }

            /// <summary>
            /// Shared instance; the class has no fields, so one object serves every call.
            /// </summary>
            internal static readonly ProcessIdMatcher Instance = new ProcessIdMatcher();
        }

        /// <summary>
        /// True when the stored predicate holds for every handle in the set. Set.forall on an empty
        /// set gives true, so an empty set always matches.
        /// </summary>
        internal sealed class AllWindowsMatcher : FSharpFunc<FSharpSet<IntPtr>, bool>
        {
            /// <summary>
            /// Set once by the constructor and applied to each set element in Invoke.
            /// </summary>
            public FSharpFunc<IntPtr, bool> predicate;

            internal AllWindowsMatcher(FSharpFunc<IntPtr, bool> predicate)
            {
                this.predicate = predicate;
            }

            public override bool Invoke(FSharpSet<IntPtr> set)
            {
                return SetModule.ForAll<IntPtr>(predicate, set);
            }
        }

        /// <summary>
        /// Wraps IsWindow as an F# function value so it can be passed to set and list functions.
        /// </summary>
        internal sealed class WindowValidityCheck : FSharpFunc<IntPtr, bool>
        {
            internal WindowValidityCheck()
            {
            }

            public override bool Invoke(IntPtr h)
            {
                return IsWindow(h);
            }

            internal static readonly WindowValidityCheck Instance = new WindowValidityCheck();
        }

        /// <summary>
        /// Chooser over (handle, Held) pairs: keeps the handle only when the held policy entry is
        /// pinned.
        /// </summary>
        internal sealed class PinnedWindowSelector : FSharpFunc<Tuple<IntPtr, Held>, FSharpOption<IntPtr>>
        {
            internal PinnedWindowSelector()
            {
            }

            public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, Held> tupledArg)
            {
                IntPtr hwnd = tupledArg.Item1;
                Held h = tupledArg.Item2;
                if (h.PolicyEntry.isPinned)
                {
                    return FSharpOption<IntPtr>.Some(hwnd);
                }
                // A null FSharpOption is F# None, so List.choose or Map-based choosers skip this
                // pair.
                return null;
            }

            internal static readonly PinnedWindowSelector Instance = new PinnedWindowSelector();
        }

        /// <summary>
        /// Fold step over a handle-to-process-id map: adds each key to the set and ignores the
        /// value. Folding {h1→10, h2→12} from an empty set gives {h1, h2}.
        /// </summary>
        internal sealed class WindowSetAccumulator : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, uint, FSharpSet<IntPtr>>
        {
            internal WindowSetAccumulator()
            {
            }

            public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, uint processId)
            {
                return set.Add(hwnd);
            }

            internal static readonly WindowSetAccumulator Instance = new WindowSetAccumulator();
        }

        /// <summary>
        /// Same fold shape as WindowSetAccumulator, but over a map whose values are Written
        /// entries.
        /// </summary>
        internal sealed class WrittenWindowAccumulator : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, TaskbarAppIdPolicy.Written, FSharpSet<IntPtr>>
        {
            internal WrittenWindowAccumulator()
            {
            }

            public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, TaskbarAppIdPolicy.Written written)
            {
                return set.Add(hwnd);
            }

            internal static readonly WrittenWindowAccumulator Instance = new WrittenWindowAccumulator();
        }

        /// <summary>
        /// Same fold shape, over a map whose values are Unpinning records; only the keys are
        /// collected.
        /// </summary>
        internal sealed class UnpinningWindowAccumulator : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, Unpinning, FSharpSet<IntPtr>>
        {
            internal UnpinningWindowAccumulator()
            {
            }

            public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, Unpinning unpinning)
            {
                return set.Add(hwnd);
            }

            internal static readonly UnpinningWindowAccumulator Instance = new UnpinningWindowAccumulator();
        }

        /// <summary>
        /// Same fold shape, over a map whose values are Given records; only the keys are collected.
        /// </summary>
        internal sealed class GivenWindowAccumulator : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, Given, FSharpSet<IntPtr>>
        {
            internal GivenWindowAccumulator()
            {
            }

            public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, Given given)
            {
                return set.Add(hwnd);
            }

            internal static readonly GivenWindowAccumulator Instance = new GivenWindowAccumulator();
        }

        /// <summary>
        /// Maps a handle to its Place in the captured snapshot's placeMap, falling back to
        /// Place.Unknown when the handle has no entry.
        /// </summary>
        internal sealed class PlaceLookup : FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>
        {
            public Snapshot Snapshot2;

            internal PlaceLookup(Snapshot s)
            {
                this.Snapshot2 = s;
            }

            public override TaskbarAppIdPolicy.Place Invoke(IntPtr h)
            {
                return Operators.DefaultArg<TaskbarAppIdPolicy.Place>(Snapshot2.placeMap.TryFind(h), TaskbarAppIdPolicy.Place.Unknown);
            }
        }

        /// <summary>
        /// Chooser over (handle, Given) pairs: drops a handle whose Given record is Paused or Slow,
        /// and keeps it otherwise.
        /// </summary>
        internal sealed class UnsuppressedWindowSelector : FSharpFunc<Tuple<IntPtr, Given>, FSharpOption<IntPtr>>
        {
            internal UnsuppressedWindowSelector()
            {
            }

            public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, Given> tupledArg)
            {
                IntPtr hwnd = tupledArg.Item1;
                Given given = tupledArg.Item2;
                if (given.Paused || given.Slow)
                {
                    return null;
                }
                return FSharpOption<IntPtr>.Some(hwnd);
            }

            internal static readonly UnsuppressedWindowSelector Instance = new UnsuppressedWindowSelector();
        }

        /// <summary>
        /// Each call yields a new name: the "N" format writes the Guid as 32 hex digits with no
        /// hyphens after the fixed prefix.
        /// </summary>
        internal sealed class GroupNameGenerator : FSharpFunc<Unit, string>
        {
            internal GroupNameGenerator()
            {
            }

            public override string Invoke(Unit unitVar)
            {
                return "WindowTabs.Group." + Guid.NewGuid().ToString("N");
            }

            internal static readonly GroupNameGenerator Instance = new GroupNameGenerator();
        }

        /// <summary>
        /// Projects a held entry to its ItemId; the handle argument is ignored.
        /// </summary>
        internal sealed class HeldGroupIdSelector : OptimizedClosures.FSharpFunc<IntPtr, Held, string>
        {
            internal HeldGroupIdSelector()
            {
            }

            public override string Invoke(IntPtr hwnd, Held h)
            {
                return h.ItemId;
            }

            internal static readonly HeldGroupIdSelector Instance = new HeldGroupIdSelector();
        }

        /// <summary>
        /// For one (slot key, member list) pair, runs a StepBuilder over the members with
        /// List.choose. The result keeps member order and contains Apply steps only for members
        /// that pass every check.
        /// </summary>
        internal sealed class StepListBuilder : FSharpFunc<Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>, FSharpList<TaskbarAppIdPolicy.Step>>
        {
            public Snapshot Snapshot3;
            /// <summary>
            /// Planned slots by key; StepBuilder reads the target slot id from it.
            /// </summary>
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next;

            internal StepListBuilder(Snapshot s, FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next)
            {
                this.Snapshot3 = s;
                this.next = next;
            }

            public override FSharpList<TaskbarAppIdPolicy.Step> Invoke(Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                TaskbarAppIdPolicy.SlotKey key = tupledArg.Item1;
                FSharpList<IntPtr> members = tupledArg.Item2;
                // The full member list is captured so StepBuilder can compare it with the list
                // last desired for this key.
                return ListModule.Choose<IntPtr, TaskbarAppIdPolicy.Step>(new StepBuilder(Snapshot3, next, key, members), members);
            }
        }

        /// <summary>
        /// Decides for a single member window whether to emit an Apply step toward the planned slot
        /// for its key.
        /// </summary>
        internal sealed class StepBuilder : FSharpFunc<IntPtr, FSharpOption<TaskbarAppIdPolicy.Step>>
        {
            public Snapshot Snapshot4;
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next;
            public TaskbarAppIdPolicy.SlotKey key;
            /// <summary>
            /// The whole member list of the slot, not only the window under test.
            /// </summary>
            public FSharpList<IntPtr> members;

            internal StepBuilder(Snapshot s, FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next, TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                this.Snapshot4 = s;
                this.next = next;
                this.key = key;
                this.members = members;
            }

            public override FSharpOption<TaskbarAppIdPolicy.Step> Invoke(IntPtr hwnd)
            {
                FSharpOption<Retry> retry = retries.TryFind(hwnd);
                FSharpOption<Held> heldEntry = held.TryFind(hwnd);
                // A window lacking either a retry record or a held entry never produces a step.
                if (retry != null && heldEntry != null)
                {
                    Retry r = retry.Value;
                    Held h = heldEntry.Value;
                    // The checks short-circuit in order. The lastDesired comparison is structural
                    // equality on an option of a list, so the stored list must equal these members
                    // exactly, in the same order. retryDue sees the current Environment.TickCount.
                    // verificationHere receives a CurrentDesktopCheck function rather than a bool,
                    // so onCurrentDesktop runs only if verificationHere invokes it. A held entry
                    // still settling a pin blocks the step.
                    bool ready =
                        r.IsVerified
                        && r.IsActive
                        && next.ContainsKey(key)
                        && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpList<IntPtr>>>(lastDesired.TryFind(key), FSharpOption<FSharpList<IntPtr>>.Some(members))
                        && TaskbarAppIdPolicy.retryDue(Environment.TickCount, r.NextDue, r.Attempts, false)
                        && TaskbarAppIdPolicy.verificationHere(Snapshot4.currentGuid, key.desktopId, new CurrentDesktopCheck(hwnd))
                        && !TaskbarAppIdPolicy.pinSettling(h.PinPendingFlag, h.LostDesktopId);
                    if (ready)
                    {
                        // next[key] cannot throw here because ContainsKey was checked above; the
                        // step carries the slot id from the planned slot.
                        return FSharpOption<TaskbarAppIdPolicy.Step>.Some(TaskbarAppIdPolicy.Step.NewApply(hwnd, next[key].slotId));
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Defers onCurrentDesktop for the captured handle until the function is invoked.
        /// </summary>
        internal sealed class CurrentDesktopCheck : FSharpFunc<Unit, bool>
        {
            public IntPtr hwnd;

            internal CurrentDesktopCheck(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }

            public override bool Invoke(Unit unitVar)
            {
                return onCurrentDesktop(hwnd);
            }
        }

        /// <summary>
        /// Chooser that extracts the window handle from Apply steps; every other step case gives
        /// None.
        /// </summary>
        internal sealed class ApplyStepHandleSelector : FSharpFunc<TaskbarAppIdPolicy.Step, FSharpOption<IntPtr>>
        {
            internal ApplyStepHandleSelector()
            {
            }

            public override FSharpOption<IntPtr> Invoke(TaskbarAppIdPolicy.Step step)
            {
                TaskbarAppIdPolicy.Step.Apply apply = step as TaskbarAppIdPolicy.Step.Apply;
                if (apply != null)
                {
                    return FSharpOption<IntPtr>.Some(apply.item1);
                }
                return null;
            }

            internal static readonly ApplyStepHandleSelector Instance = new ApplyStepHandleSelector();
        }

        /// <summary>
        /// Keeps a handle whose retry record is both verified and active, the same pair of
        /// conditions StepBuilder tests first.
        /// </summary>
        internal sealed class RetryReadyWindowSelector : FSharpFunc<Tuple<IntPtr, Retry>, FSharpOption<IntPtr>>
        {
            internal RetryReadyWindowSelector()
            {
            }

            public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, Retry> tupledArg)
            {
                IntPtr hwnd = tupledArg.Item1;
                Retry r = tupledArg.Item2;
                if (r.IsVerified && r.IsActive)
                {
                    return FSharpOption<IntPtr>.Some(hwnd);
                }
                return null;
            }

            internal static readonly RetryReadyWindowSelector Instance = new RetryReadyWindowSelector();
        }

        /// <summary>
        /// Filter predicate over steps. Non-Apply steps always pass. An Apply step fails when any
        /// desired slot containing its window has a leader whose held entry is still settling a
        /// pin.
        /// </summary>
        internal sealed class StepConflictFilter : FSharpFunc<TaskbarAppIdPolicy.Step, bool>
        {
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next;

            internal StepConflictFilter(FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired, FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next)
            {
                this.desired = desired;
                this.next = next;
            }

            public override bool Invoke(TaskbarAppIdPolicy.Step step)
            {
                TaskbarAppIdPolicy.Step.Apply apply = step as TaskbarAppIdPolicy.Step.Apply;
                if (apply != null)
                {
                    IntPtr hwnd = apply.item1;
                    // Map.exists stops at the first matching slot, so a window listed in several
                    // slots is dropped if any one of them has a settling leader.
                    bool leaderSettling = MapModule.Exists<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>(new DesiredSlotMatcher(next, hwnd), desired);
                    if (leaderSettling)
                    {
                        // Dropping a step sets the shared replan flag as a side effect of
                        // filtering; this predicate only ever sets it to true.
                        replan = true;
                    }
                    return !leaderSettling;
                }
                return true;
            }
        }

        /// <summary>
        /// True when the slot's member list contains the handle and the slot's leader has a held
        /// entry that is settling a pin. A leader with no held entry gives false, because
        /// Option.exists on None is false.
        /// </summary>
        internal sealed class DesiredSlotMatcher : OptimizedClosures.FSharpFunc<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>, bool>
        {
            public FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next;
            public IntPtr hwnd;

            internal DesiredSlotMatcher(FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> next, IntPtr hwnd)
            {
                this.next = next;
                this.hwnd = hwnd;
            }

            public override bool Invoke(TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                if (ListContains<IntPtr>(hwnd, members))
                {
                    // The F# Map indexer throws when a key is absent, so every desired key whose
                    // members include the handle must also be present in next.
                    return OptionModule.Exists<Held>(PinSettlingCheck.Instance, held.TryFind(next[key].leaderHandle));
                }
                return false;
            }
        }

        /// <summary>
        /// Wraps pinSettling over a held entry's pin-pending flag and lost desktop id, for
        /// Option.exists.
        /// </summary>
        internal sealed class PinSettlingCheck : FSharpFunc<Held, bool>
        {
            internal PinSettlingCheck()
            {
            }

            public override bool Invoke(Held h)
            {
                return TaskbarAppIdPolicy.pinSettling(h.PinPendingFlag, h.LostDesktopId);
            }

            internal static readonly PinSettlingCheck Instance = new PinSettlingCheck();
        }

        /// <summary>
        /// Expands one (key, members) pair into (handle, key) pairs, keeping member order. For
        /// example, (k, [a; b]) gives [(a, k); (b, k)].
        /// </summary>
        internal sealed class MemberSlotMapper : FSharpFunc<Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey>>>
        {
            internal MemberSlotMapper()
            {
            }

            public override FSharpList<Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey>> Invoke(Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                TaskbarAppIdPolicy.SlotKey key = tupledArg.Item1;
                FSharpList<IntPtr> members = tupledArg.Item2;
                return ListModule.Map<IntPtr, Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey>>(new SlotKeyPairer(key), members);
            }

            internal static readonly MemberSlotMapper Instance = new MemberSlotMapper();
        }

        /// <summary>
        /// Pairs a handle with the captured slot key.
        /// </summary>
        internal sealed class SlotKeyPairer : FSharpFunc<IntPtr, Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey>>
        {
            public TaskbarAppIdPolicy.SlotKey key;

            internal SlotKeyPairer(TaskbarAppIdPolicy.SlotKey key)
            {
                this.key = key;
            }

            public override Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey> Invoke(IntPtr h)
            {
                return new Tuple<IntPtr, TaskbarAppIdPolicy.SlotKey>(h, key);
            }
        }

        /// <summary>
        /// Picks Apply steps for live windows that have no held entry and hands them to prepareApply with
        /// the full step list.
        /// </summary>
        internal sealed class ApplyStepFilter : FSharpFunc<TaskbarAppIdPolicy.Step, FSharpOption<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>>>
        {
            /// <summary>
            /// The complete step list; prepareApply gets all of it with each chosen window, not
            /// only the current step.
            /// </summary>
            public FSharpList<TaskbarAppIdPolicy.Step> steps;

            internal ApplyStepFilter(FSharpList<TaskbarAppIdPolicy.Step> steps)
            {
                this.steps = steps;
            }

            public override FSharpOption<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>> Invoke(TaskbarAppIdPolicy.Step step)
            {
                TaskbarAppIdPolicy.Step.Apply apply = step as TaskbarAppIdPolicy.Step.Apply;
                if (apply != null)
                {
                    IntPtr hwnd = apply.item1;
                    // A window that already has a held entry, or that fails IsWindow, is skipped
                    // even if it has an Apply step.
                    if (!held.ContainsKey(hwnd) && IsWindow(hwnd))
                    {
                        // The third argument is null, which is F# None.
                        return prepareApply(steps, hwnd, null);
                    }
                }
                return null;
            }
        }

        internal sealed partial class StepIdSelector : FSharpFunc<TaskbarAppIdPolicy.Step, FSharpOption<string>>
        {
            /// <summary>
            /// Only Apply steps targeting this handle yield an id.
            /// </summary>
            public IntPtr hwnd;

            internal StepIdSelector(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }

            /// <summary>
            /// The id an Apply step gives this window; None for any other step.
            /// </summary>
            public override FSharpOption<string> Invoke(TaskbarAppIdPolicy.Step step)
            {
                TaskbarAppIdPolicy.Step.Apply apply = step as TaskbarAppIdPolicy.Step.Apply;
                return apply != null && apply.item1 == hwnd ? FSharpOption<string>.Some(apply.item2) : null;
            }
        }

        /// <summary>
        /// For an Apply step, yields a rebuilt Written entry only when the window has a held entry
        /// that is not settling a pin. The filter runs before the map, so a missing or settling
        /// entry gives None.
        /// </summary>
        internal sealed class WrittenEntryMapper : FSharpFunc<TaskbarAppIdPolicy.Step, FSharpOption<Tuple<IntPtr, TaskbarAppIdPolicy.Written>>>
        {
            internal WrittenEntryMapper()
            {
            }

            public override FSharpOption<Tuple<IntPtr, TaskbarAppIdPolicy.Written>> Invoke(TaskbarAppIdPolicy.Step step)
            {
                TaskbarAppIdPolicy.Step.Apply apply = step as TaskbarAppIdPolicy.Step.Apply;
                if (apply != null)
                {
                    string id = apply.item2;
                    IntPtr hwnd = apply.item1;
                    return OptionModule.Map<Held, Tuple<IntPtr, TaskbarAppIdPolicy.Written>>(new WrittenEntryBuilder(id, hwnd), OptionModule.Filter<Held>(SettledCheck.Instance, held.TryFind(hwnd)));
                }
                return null;
            }

            internal static readonly WrittenEntryMapper Instance = new WrittenEntryMapper();
        }

        /// <summary>
        /// Negation of PinSettlingCheck: accepts held entries whose pin has settled.
        /// </summary>
        internal sealed class SettledCheck : FSharpFunc<Held, bool>
        {
            internal SettledCheck()
            {
            }

            public override bool Invoke(Held h)
            {
                return !TaskbarAppIdPolicy.pinSettling(h.PinPendingFlag, h.LostDesktopId);
            }

            internal static readonly SettledCheck Instance = new SettledCheck();
        }

        /// <summary>
        /// Copies every field of the held policy entry except two option fields. Those are replaced
        /// with Some(step id) and Some(held ItemId), in the positions the Written constructor
        /// expects.
        /// </summary>
        internal sealed class WrittenEntryBuilder : FSharpFunc<Held, Tuple<IntPtr, TaskbarAppIdPolicy.Written>>
        {
            public string id;
            public IntPtr hwnd;

            internal WrittenEntryBuilder(string id, IntPtr hwnd)
            {
                this.id = id;
                this.hwnd = hwnd;
            }

            public override Tuple<IntPtr, TaskbarAppIdPolicy.Written> Invoke(Held h)
            {
                TaskbarAppIdPolicy.Written entry = h.PolicyEntry;
                return new Tuple<IntPtr, TaskbarAppIdPolicy.Written>(
                    hwnd,
                    new TaskbarAppIdPolicy.Written(
                        entry.windowHandle,
                        entry.processId,
                        entry.startedAt,
                        entry.phaseState,
                        entry.secretText,
                        FSharpOption<string>.Some(id),
                        FSharpOption<string>.Some(h.ItemId),
                        entry.cookieValue,
                        entry.isPinned));
            }
        }

        internal sealed partial class RotatingWrittenReplacer : FSharpFunc<TaskbarAppIdPolicy.Written, TaskbarAppIdPolicy.Written>
        {
            /// <summary>
            /// Replacement entries keyed by window handle.
            /// </summary>
            public FSharpMap<IntPtr, TaskbarAppIdPolicy.Written> rotating;

            internal RotatingWrittenReplacer(FSharpMap<IntPtr, TaskbarAppIdPolicy.Written> rotating)
            {
                this.rotating = rotating;
            }

            /// <summary>
            /// The entry being rotated in for the same window replaces the given one.
            /// </summary>
            public override TaskbarAppIdPolicy.Written Invoke(TaskbarAppIdPolicy.Written entry)
            {
                // windowHandle is wrapped in an IntPtr to match the map's key type. When the
                // window has no entry in rotating, the given entry is returned unchanged.
                return OptionModule.DefaultValue(entry, rotating.TryFind(new IntPtr(entry.windowHandle)));
            }
        }

        /// <summary>
        /// Takes the Written entry out of a (handle, (Written, optional string)) tuple, the shape
        /// ApplyStepFilter returns, and drops the handle and the string.
        /// </summary>
        internal sealed class WrittenItemSelector : FSharpFunc<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>, TaskbarAppIdPolicy.Written>
        {
            internal WrittenItemSelector()
            {
            }

            public override TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>> tupledArg)
            {
                return tupledArg.Item2.Item1;
            }

            internal static readonly WrittenItemSelector Instance = new WrittenItemSelector();
        }

        internal sealed partial class WindowTickPredicate : FSharpFunc<int, bool>
        {
            /// <summary>
            /// Window whose recorded tick in nameChanges is compared.
            /// </summary>
            public IntPtr hwnd;

            internal WindowTickPredicate(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }

            /// <summary>
            /// True when tick is the first title change recorded for the window.
            /// </summary>
            public override bool Invoke(int tick)
            {
                // Option equality, so a window with no entry in nameChanges never matches any
                // tick.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(nameChanges.TryFind(hwnd), FSharpOption<int>.Some(tick));
            }
        }

        internal sealed partial class RetryAction : FSharpFunc<Retry, Unit>
        {
            /// <summary>
            /// Window handle and Written entry held for use when this action runs on a Retry
            /// record.
            /// </summary>
            public IntPtr hwnd;
            public TaskbarAppIdPolicy.Written entry;

            internal RetryAction(IntPtr hwnd, TaskbarAppIdPolicy.Written entry)
            {
                this.hwnd = hwnd;
                this.entry = entry;
            }
        }
    }
}
