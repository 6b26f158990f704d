/*
 * Closure classes that plan the Apply and Restore steps of the app-id policy. Each class
 * subclasses FSharpFunc, so F# list and option functions such as ListModule.Choose and
 * OptionModule.Map can call it. ChooseApplySteps works on one slot key and its window handles at a
 * time. It builds a TryCreateApplyStep for each slot whose leader is usable, and that in turn uses
 * ApplyStepFactory for handles known only through the applies map. The two time checks and the two
 * step inspectors are standalone predicates and selectors over tick values and steps.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        [Serializable]
        internal sealed class ChangeTimeCheck : FSharpFunc<int, bool>
        {
            public int now;

            [DebuggerNonUserCode]
            internal ChangeTimeCheck(int now)
            {
                this.now = now;
            }

            /// <summary>
            /// The subtraction is cast to uint so that a wrapped tick counter still gives the right
            /// gap. For example, now = int.MinValue + 100 and at = int.MaxValue - 200 gives 301,
            /// which is under 400, so the check is false. An at later than now gives a huge
            /// unsigned value, so the check is true.
            /// </summary>
            public override bool Invoke(int at)
            {
                return (uint)(now - at) >= 400u;
            }
        }

        [Serializable]
        internal sealed class ElapsedAtLeast1000Ms : FSharpFunc<int, bool>
        {
            public int now;

            [DebuggerNonUserCode]
            internal ElapsedAtLeast1000Ms(int now)
            {
                this.now = now;
            }

            /// <summary>
            /// Uses the same wrap-tolerant unsigned gap as ChangeTimeCheck, with a 1000 ms
            /// threshold.
            /// </summary>
            public override bool Invoke(int at)
            {
                return (uint)(now - at) >= 1000u;
            }
        }

        [Serializable]
        internal sealed class RestoreStepPredicate : FSharpFunc<Step, bool>
        {
            [DebuggerNonUserCode]
            internal RestoreStepPredicate()
            {
            }

            /// <summary>
            /// Selects Restore steps, for example when filtering a step list.
            /// </summary>
            public override bool Invoke(Step step)
            {
                if (step is Step.Restore)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The closure keeps no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly RestoreStepPredicate Instance = new RestoreStepPredicate();
        }

        [Serializable]
        internal sealed class ApplyStepArgsExtractor : FSharpFunc<Step, FSharpOption<Tuple<IntPtr, string>>>
        {
            [DebuggerNonUserCode]
            internal ApplyStepArgsExtractor()
            {
            }

            /// <summary>
            /// For an Apply step, returns its handle and id. For any other step it returns null,
            /// which is F# None, so Choose-style callers drop it.
            /// </summary>
            public override FSharpOption<Tuple<IntPtr, string>> Invoke(Step step)
            {
                if (step is Step.Apply)
                {
                    var apply = (Step.Apply)step;
                    string id = apply.item2;
                    IntPtr handle = apply.item1;
                    return FSharpOption<Tuple<IntPtr, string>>.Some(new Tuple<IntPtr, string>(handle, id));
                }
                return null;
            }

            internal static readonly ApplyStepArgsExtractor Instance = new ApplyStepArgsExtractor();
        }

        [Serializable]
        internal sealed class ChooseApplySteps : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<Step>>
        {
            public FSharpMap<SlotKey, Slot> next;

            public FSharpSet<IntPtr> pending;

            public FSharpSet<IntPtr> ready;

            public FSharpMap<IntPtr, string> applies;

            [DebuggerNonUserCode]
            internal ChooseApplySteps(FSharpMap<SlotKey, Slot> next, FSharpSet<IntPtr> pending, FSharpSet<IntPtr> ready, FSharpMap<IntPtr, string> applies)
            {
                this.next = next;
                this.pending = pending;
                this.ready = ready;
                this.applies = applies;
            }

            /// <summary>
            /// A key missing from next gives an empty list, and so does a slot whose leader is
            /// still pending but not yet ready.
            /// </summary>
            public override FSharpList<Step> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey key = tupledArg.Item1;
                FSharpList<IntPtr> handles = tupledArg.Item2;
                FSharpOption<Slot> found = next.TryFind(key);
                if (found != null)
                {
                    FSharpOption<Slot> someSlot = found;
                    Slot slot = someSlot.Value;
                    bool leaderReady;
                    // A leader that is not pending counts as ready. A pending leader counts as
                    // ready only once it is also in ready.
                    if (!pending.Contains(slot.leaderHandle))
                    {
                        leaderReady = true;
                    }
                    else
                    {
                        leaderReady = ready.Contains(slot.leaderHandle);
                    }
                    if (leaderReady)
                    {
                        slot = someSlot.Value;
                        // Keeps only the handles for which TryCreateApplyStep produces a step, in
                        // their original order.
                        return ListModule.Choose(new TryCreateApplyStep(pending, ready, applies, slot), handles);
                    }
                }
                return FSharpList<Step>.Empty;
            }
        }

        [Serializable]
        internal sealed class TryCreateApplyStep : FSharpFunc<IntPtr, FSharpOption<Step>>
        {
            public FSharpSet<IntPtr> pending;

            public FSharpSet<IntPtr> ready;

            public FSharpMap<IntPtr, string> applies;

            public Slot slot;

            [DebuggerNonUserCode]
            internal TryCreateApplyStep(FSharpSet<IntPtr> pending, FSharpSet<IntPtr> ready, FSharpMap<IntPtr, string> applies, Slot slot)
            {
                this.pending = pending;
                this.ready = ready;
                this.applies = applies;
                this.slot = slot;
            }

            /// <summary>
            /// Decides the step for one handle, in priority order: a ready handle gets the slot's
            /// id; a pending handle that is not ready is skipped; any other handle reuses its id
            /// from applies, or is skipped if it has none.
            /// </summary>
            public override FSharpOption<Step> Invoke(IntPtr h)
            {
                if (ready.Contains(h))
                {
                    return FSharpOption<Step>.Some(Step.NewApply(h, slot.slotId));
                }
                if (pending.Contains(h))
                {
                    return null;
                }
                // Maps the optional id from applies into an Apply step. A missing id stays None.
                return OptionModule.Map(new ApplyStepFactory(h), applies.TryFind(h));
            }
        }

        [Serializable]
        internal sealed class ApplyStepFactory : FSharpFunc<string, Step>
        {
            public IntPtr WindowHandle;

            [DebuggerNonUserCode]
            internal ApplyStepFactory(IntPtr h)
            {
                this.WindowHandle = h;
            }

            /// <summary>
            /// Pairs the captured handle with the given id to make an Apply step.
            /// </summary>
            public override Step Invoke(string id)
            {
                return Step.NewApply(WindowHandle, id);
            }
        }
    }
}
