/*
 * Closures and a record used by the taskbar app-id worker to filter planned steps, turn them into
 * window writes, and reconcile checks and given entries against the desired slot layout. Most of
 * them read the shared static held map, keyed by window handle, to learn each window's pin-pending
 * flag and id text. StepReplanPredicate is the one place here that writes shared state: it sets
 * the static replan flag. A step list can pass through StepReplanPredicate and then
 * ApplyStepWriter, whose result tuples WrittenFromTupleSelector unpacks. Checks go through
 * SlotPresentInDesired, FilterCheckMembers and SettlementCheck2, and given entries through
 * GivenSettlementCheck; these lean on policy helpers and deferred thunks.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
    public static partial class TaskbarAppId
    {
        /// <summary>
        /// Step filter that keeps every step except an Apply step whose window belongs to a desired
        /// slot with a pin-pending leader. Dropping such a step also sets the static replan flag,
        /// so filtering has a side effect and is not pure.
        /// </summary>
        [Serializable]
        internal sealed class StepReplanPredicate : FSharpFunc<Qualerel.TaskbarAppIdPolicy.Step, bool>
        {
            /// <summary>
            /// Desired membership, mapping each slot key to the window handles that should belong
            /// to that slot.
            /// </summary>
            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;

            /// <summary>
            /// Slot details by key; MemberHeldMatch reads slotLeader from this map.
            /// </summary>
            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next;

            [DebuggerNonUserCode]
            internal StepReplanPredicate(FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired, FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next)
            {
                this.desired = desired;
                this.next = next;
            }

            /// <summary>
            /// Non-Apply steps always return true, so this predicate drops only Apply steps.
            /// </summary>
            public override bool Invoke(Qualerel.TaskbarAppIdPolicy.Step _arg1)
            {
                if (_arg1 is Qualerel.TaskbarAppIdPolicy.Step.Apply apply)
                {
                    IntPtr item = apply.item1;
                    // Scans every desired slot. It is true when the step's handle is a member of a
                    // slot whose leader is in held with pinPendingValue set. It is false on an
                    // empty desired map.
                    bool flag = MapModule.Exists(new MemberHeldMatch(next, item), desired);

                    if (flag)
                    {
                        // The flag is only ever set here, never cleared, so one blocked step in
                        // any filtering pass is enough to leave it true.
                        Qualerel.TaskbarAppId.replan = true;
                    }
                    // The result is inverted because a blocked step must be removed from the list,
                    // not kept.
                    return !flag;
                }
                return true;
            }
        }

        /// <summary>
        /// Two-argument Map.exists predicate over desired entries, built for one window handle and
        /// the next slot map.
        /// </summary>
        [Serializable]
        internal sealed class MemberHeldMatch : OptimizedClosures.FSharpFunc<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>, bool>
        {
            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next;

            public IntPtr hwnd;

            [DebuggerNonUserCode]
            internal MemberHeldMatch(FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next, IntPtr hwnd)
            {
                this.next = next;
                this.hwnd = hwnd;
            }

            public override bool Invoke(Qualerel.TaskbarAppIdPolicy.SlotKey key, FSharpList<IntPtr> members)
            {
                // Membership is tested first, so the next lookup runs only for slots that actually
                // contain the handle.
                if (Qualerel.TaskbarAppId.ListMembership(hwnd, members))
                {
                    // next[key] throws KeyNotFoundException if the key is missing, so every
                    // desired key holding this handle must also be in next. A leader that is
                    // absent from held yields None, and Exists on None is false.
                    return OptionModule.Exists(HeldFlagSelector2.HeldPinnedInstance, Qualerel.TaskbarAppId.held.TryFind(next[key].slotLeader));
                }
                return false;
            }
        }

        /// <summary>
        /// Shared stateless projection of a held entry's pinPendingValue flag, exposed through the
        /// HeldPinnedInstance singleton.
        /// </summary>
        [Serializable]
        internal sealed class HeldFlagSelector2 : FSharpFunc<Qualerel.TaskbarAppId.Held, bool>
        {
            [DebuggerNonUserCode]
            internal HeldFlagSelector2()
            {
            }

            public override bool Invoke(Qualerel.TaskbarAppId.Held h)
            {
                return h.pinPendingValue;
            }

            /// <summary>
            /// Single reusable instance, set by the static constructor, so callers allocate no
            /// closure.
            /// </summary>
            internal static readonly HeldFlagSelector2 HeldPinnedInstance;

            static HeldFlagSelector2()
            {
                HeldPinnedInstance = new HeldFlagSelector2();
            }
        }

        /// <summary>
        /// Flattening step that turns one (slot key, handles) map entry into (handle, key) pairs,
        /// for example (K, [h1; h2]) becomes [(h1, K); (h2, K)]. An empty handle list gives an
        /// empty list.
        /// </summary>
        [Serializable]
        internal sealed class PairHwndsWithKey : FSharpFunc<Tuple<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey>>>
        {
            [DebuggerNonUserCode]
            internal PairHwndsWithKey()
            {
            }

            public override FSharpList<Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey>> Invoke(Tuple<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                Qualerel.TaskbarAppIdPolicy.SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Order follows the input handle list, and duplicate handles produce duplicate
                // pairs.
                return ListModule.Map(new HwndKeyPairer(item), item2);
            }

            internal static readonly PairHwndsWithKey PairingInstance;

            static PairHwndsWithKey()
            {
                PairingInstance = new PairHwndsWithKey();
            }
        }

        /// <summary>
        /// Pairs one handle with the slot key it was built with; PairHwndsWithKey creates one per
        /// map entry.
        /// </summary>
        [Serializable]
        internal sealed class HwndKeyPairer : FSharpFunc<IntPtr, Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey>>
        {
            public Qualerel.TaskbarAppIdPolicy.SlotKey key;

            [DebuggerNonUserCode]
            internal HwndKeyPairer(Qualerel.TaskbarAppIdPolicy.SlotKey key)
            {
                this.key = key;
            }

            public override Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey> Invoke(IntPtr h)
            {
                return new Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey>(h, key);
            }
        }

        [Serializable]
        internal sealed class ApplyStepWriter : FSharpFunc<Qualerel.TaskbarAppIdPolicy.Step, FSharpOption<Tuple<IntPtr, Tuple<Qualerel.TaskbarAppIdPolicy.Written, FSharpOption<string>>>>>
        {
            public FSharpList<Qualerel.TaskbarAppIdPolicy.Step> steps;

            [DebuggerNonUserCode]
            internal ApplyStepWriter(FSharpList<Qualerel.TaskbarAppIdPolicy.Step> steps)
            {
                this.steps = steps;
            }

            /// <summary>
            /// Yields a write only for Apply steps whose window is not already held and still
            /// passes IsWindow. Held or destroyed windows give None, and so do all other step
            /// kinds. The full step list goes to prepareApply along with the handle.
            /// </summary>
            public override FSharpOption<Tuple<IntPtr, Tuple<Qualerel.TaskbarAppIdPolicy.Written, FSharpOption<string>>>> Invoke(Qualerel.TaskbarAppIdPolicy.Step _arg2)
            {
                // The && chain short-circuits, so IsWindow is only called for Apply steps whose
                // handle is not already in held.
                if (_arg2 is Qualerel.TaskbarAppIdPolicy.Step.Apply apply && !held.ContainsKey(apply.item1) && IsWindow(apply.item1))
                {
                    IntPtr item2 = apply.item1;
                    return prepareApply(steps, item2, null);
                }
                // A null FSharpOption is F#'s None, so Choose-style callers simply skip this step.
                return null;
            }
        }

        /// <summary>
        /// Holds the window handle it was built with.
        /// </summary>
        [Serializable]
        internal sealed class HwndStepFilter : FSharpFunc<Qualerel.TaskbarAppIdPolicy.Step, FSharpOption<string>>
        {
            public IntPtr hwnd;

            [DebuggerNonUserCode]
            internal HwndStepFilter(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }
        }

        /// <summary>
        /// Maps an Apply step to a rebuilt Written record, but only when its window is held and has
        /// no pin pending. Any other step, an unheld window, or a pin-pending window gives None.
        /// </summary>
        [Serializable]
        internal sealed class ApplyHeldMapper : FSharpFunc<Qualerel.TaskbarAppIdPolicy.Step, FSharpOption<Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.Written>>>
        {
            [DebuggerNonUserCode]
            internal ApplyHeldMapper()
            {
            }

            public override FSharpOption<Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.Written>> Invoke(Qualerel.TaskbarAppIdPolicy.Step _arg4)
            {
                if (_arg4 is Qualerel.TaskbarAppIdPolicy.Step.Apply apply)
                {
                    string item = apply.item2;
                    IntPtr item2 = apply.item1;
                    // TryFind gives None for an unheld window. Filter turns a pin-pending entry
                    // into None, and Map then rebuilds the write only from a surviving entry.
                    return OptionModule.Map(new WrittenHeldMapper(item, item2), OptionModule.Filter(HeldUnpinnedPredicate.UnpinnedInstance, Qualerel.TaskbarAppId.held.TryFind(item2)));
                }
                return null;
            }

            internal static readonly ApplyHeldMapper ApplyMapperInstance;

            static ApplyHeldMapper()
            {
                ApplyMapperInstance = new ApplyHeldMapper();
            }
        }

        /// <summary>
        /// Negation of HeldFlagSelector2: true for held entries whose pin is not pending.
        /// </summary>
        [Serializable]
        internal sealed class HeldUnpinnedPredicate : FSharpFunc<Qualerel.TaskbarAppId.Held, bool>
        {
            [DebuggerNonUserCode]
            internal HeldUnpinnedPredicate()
            {
            }

            public override bool Invoke(Qualerel.TaskbarAppId.Held h)
            {
                return !h.pinPendingValue;
            }

            internal static readonly HeldUnpinnedPredicate UnpinnedInstance;

            static HeldUnpinnedPredicate()
            {
                UnpinnedInstance = new HeldUnpinnedPredicate();
            }
        }

        /// <summary>
        /// Rebuilds a held window's stored Written record using the id carried by the Apply step.
        /// The nine constructor arguments keep seven values from h.written. The sixth becomes
        /// Some(step id) and the seventh Some(h.idText). For example, a step id "B" on a window
        /// held with idText "A" yields Some "B" and Some "A" in those two positions.
        /// </summary>
        [Serializable]
        internal sealed class WrittenHeldMapper : FSharpFunc<Qualerel.TaskbarAppId.Held, Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.Written>>
        {
            public string id;

            public IntPtr hwnd;

            [DebuggerNonUserCode]
            internal WrittenHeldMapper(string id, IntPtr hwnd)
            {
                this.id = id;
                this.hwnd = hwnd;
            }

            public override Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.Written> Invoke(Qualerel.TaskbarAppId.Held h)
            {
                Qualerel.TaskbarAppIdPolicy.Written output = h.written;
                IntPtr item3 = hwnd;
                FSharpOption<string> some = FSharpOption<string>.Some(id);
                string idText = h.idText;
                // The record is rebuilt with a new tuple, so the held entry's own written value is
                // left as it was.
                return new Tuple<IntPtr, Qualerel.TaskbarAppIdPolicy.Written>(item3, new Qualerel.TaskbarAppIdPolicy.Written(output.windowHandle, output.processId, output.startedTicks, output.currentPhase, output.secretValue, some, FSharpOption<string>.Some(idText), output.cookieValue, output.pinned));
            }
        }

        /// <summary>
        /// Captures a map from window handle to Written record.
        /// </summary>
        [Serializable]
        internal sealed class RotatingWrittenMapper : FSharpFunc<Qualerel.TaskbarAppIdPolicy.Written, Qualerel.TaskbarAppIdPolicy.Written>
        {
            public FSharpMap<IntPtr, Qualerel.TaskbarAppIdPolicy.Written> rotating;

            [DebuggerNonUserCode]
            internal RotatingWrittenMapper(FSharpMap<IntPtr, Qualerel.TaskbarAppIdPolicy.Written> rotating)
            {
                this.rotating = rotating;
            }
        }

        /// <summary>
        /// Unpacks the Written record from the (handle, (Written, optional text)) tuples that
        /// ApplyStepWriter produces, and drops the handle and the text.
        /// </summary>
        [Serializable]
        internal sealed class WrittenFromTupleSelector : FSharpFunc<Tuple<IntPtr, Tuple<Qualerel.TaskbarAppIdPolicy.Written, FSharpOption<string>>>, Qualerel.TaskbarAppIdPolicy.Written>
        {
            [DebuggerNonUserCode]
            internal WrittenFromTupleSelector()
            {
            }

            public override Qualerel.TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, Tuple<Qualerel.TaskbarAppIdPolicy.Written, FSharpOption<string>>> tupledArg)
            {
                Tuple<Qualerel.TaskbarAppIdPolicy.Written, FSharpOption<string>> item2 = tupledArg.Item2;
                return item2.Item1;
            }

            internal static readonly WrittenFromTupleSelector WrittenSelectorInstance;

            static WrittenFromTupleSelector()
            {
                WrittenSelectorInstance = new WrittenFromTupleSelector();
            }
        }

        /// <summary>
        /// Captures a single window handle.
        /// </summary>
        [Serializable]
        internal sealed class HwndIntPredicate : FSharpFunc<int, bool>
        {
            public IntPtr hwnd;

            [DebuggerNonUserCode]
            internal HwndIntPredicate(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }
        }

        /// <summary>
        /// Check-map filter that keeps a slot key only when it is in both next and desired; the
        /// check value itself is ignored.
        /// </summary>
        [Serializable]
        internal sealed class SlotPresentInDesired : OptimizedClosures.FSharpFunc<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppId.Check, bool>
        {
            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;

            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next;

            [DebuggerNonUserCode]
            internal SlotPresentInDesired(FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired, FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> next)
            {
                this.desired = desired;
                this.next = next;
            }

            public override bool Invoke(Qualerel.TaskbarAppIdPolicy.SlotKey key, Qualerel.TaskbarAppId.Check _arg12)
            {
                // A key missing from next short-circuits to false before desired is consulted.
                if (next.ContainsKey(key))
                {
                    return desired.ContainsKey(key);
                }
                return false;
            }
        }

        /// <summary>
        /// Rebuilds a check so its handle list is the slot's desired members whose held idText
        /// equals the check's AppId. Pinned, SinceTick, Token and Active are copied unchanged.
        /// </summary>
        [Serializable]
        internal sealed class FilterCheckMembers : OptimizedClosures.FSharpFunc<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppId.Check, Qualerel.TaskbarAppId.Check>
        {
            public FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired;

            [DebuggerNonUserCode]
            internal FilterCheckMembers(FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired)
            {
                this.desired = desired;
            }

            public override Qualerel.TaskbarAppId.Check Invoke(Qualerel.TaskbarAppIdPolicy.SlotKey key, Qualerel.TaskbarAppId.Check c)
            {
                string appId = c.AppId;
                Qualerel.TaskbarAppId.Check check = c;
                // desired[key] throws for an absent key, so keys must already be limited to
                // desired, which is the test SlotPresentInDesired performs. Example: desired[K] =
                // [h1; h2], held gives h1 "A" and h2 "B", and AppId "A" leaves [h1]. Unheld
                // handles are always dropped.
                return new Qualerel.TaskbarAppId.Check(appId, ListModule.Filter(new HwndMatchesCheckHeld(check), desired[key]), c.Pinned, c.SinceTick, c.Token, c.Active);
            }
        }

        [Serializable]
        internal sealed class HwndMatchesCheckHeld : FSharpFunc<IntPtr, bool>
        {
            public Qualerel.TaskbarAppId.Check c;

            [DebuggerNonUserCode]
            internal HwndMatchesCheckHeld(Qualerel.TaskbarAppId.Check c)
            {
                this.c = c;
            }

            public override bool Invoke(IntPtr h)
            {
                // An unheld handle gives None, which makes Exists false.
                return OptionModule.Exists(new HeldIdMatchesCheck(c), Qualerel.TaskbarAppId.held.TryFind(h));
            }
        }

        [Serializable]
        internal sealed class HeldIdMatchesCheck : FSharpFunc<Qualerel.TaskbarAppId.Held, bool>
        {
            public Qualerel.TaskbarAppId.Check c;

            [DebuggerNonUserCode]
            internal HeldIdMatchesCheck(Qualerel.TaskbarAppId.Check c)
            {
                this.c = c;
            }

            public override bool Invoke(Qualerel.TaskbarAppId.Held x)
            {
                // The static string.Equals is ordinal and treats two nulls as equal, so a null
                // idText matches a null AppId.
                return string.Equals(x.idText, c.AppId);
            }
        }

        /// <summary>
        /// Last layer of the curried int -&gt; int -&gt; bool -&gt; string wrapper chain; it
        /// forwards the bool to the inner function unchanged.
        /// </summary>
        [Serializable]
        internal sealed class BoolToStringWrapper : FSharpFunc<bool, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<bool, string> InnerStringFunc;

            [DebuggerNonUserCode]
            internal BoolToStringWrapper(FSharpFunc<bool, string> clo3)
            {
                this.InnerStringFunc = clo3;
            }

            public override string Invoke(bool arg30)
            {
                return InnerStringFunc.Invoke(arg30);
            }
        }

        /// <summary>
        /// Middle layer: it applies the second int and wraps the resulting bool function in a
        /// BoolToStringWrapper.
        /// </summary>
        [Serializable]
        internal sealed class IntToBoolStringWrapper : FSharpFunc<int, FSharpFunc<bool, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<bool, string>> InnerCurriedFunc;

            [DebuggerNonUserCode]
            internal IntToBoolStringWrapper(FSharpFunc<int, FSharpFunc<bool, string>> clo2)
            {
                this.InnerCurriedFunc = clo2;
            }

            public override FSharpFunc<bool, string> Invoke(int arg20)
            {
                FSharpFunc<bool, string> clo3 = InnerCurriedFunc.Invoke(arg20);
                return new BoolToStringWrapper(clo3);
            }
        }

        /// <summary>
        /// Outer layer over a curried int -&gt; int -&gt; bool -&gt; string function. Each Invoke
        /// forwards one argument to the wrapped function and wraps the partial result, so full
        /// application yields the inner function's string with one new wrapper per step.
        /// </summary>
        [Serializable]
        internal sealed class PartialApplyCurried : FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>> InnerPartialFunc;

            [DebuggerNonUserCode]
            internal PartialApplyCurried(FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>> clo1)
            {
                this.InnerPartialFunc = clo1;
            }

            public override FSharpFunc<int, FSharpFunc<bool, string>> Invoke(int arg10)
            {
                FSharpFunc<int, FSharpFunc<bool, string>> clo2 = InnerPartialFunc.Invoke(arg10);
                return new IntToBoolStringWrapper(clo2);
            }
        }

        /// <summary>
        /// Check-map predicate that is true once a check no longer needs a settled observation,
        /// measured from its SinceTick.
        /// </summary>
        [Serializable]
        internal sealed class SettlementCheck2 : OptimizedClosures.FSharpFunc<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppId.Check, bool>
        {
            public Qualerel.TaskbarAppId.Snapshot s;

            [DebuggerNonUserCode]
            internal SettlementCheck2(Qualerel.TaskbarAppId.Snapshot s)
            {
                this.s = s;
            }

            public override bool Invoke(Qualerel.TaskbarAppIdPolicy.SlotKey key, Qualerel.TaskbarAppId.Check c)
            {
                // Environment.TickCount is milliseconds since system start as an int. The desktop
                // verification is passed as a thunk, so needsSettledObservation decides whether it
                // runs at all.
                return !Qualerel.TaskbarAppIdPolicy.needsSettledObservation(Environment.TickCount, c.SinceTick, new SettledObservationCheck(s, key, c));
            }
        }

        /// <summary>
        /// Deferred verification for one check. It hands the snapshot's appGuid, the slot's desktop
        /// id and a desktop test over the check's handles to verificationHere.
        /// </summary>
        [Serializable]
        internal sealed class SettledObservationCheck : FSharpFunc<Unit, bool>
        {
            public Qualerel.TaskbarAppId.Snapshot s;

            public Qualerel.TaskbarAppIdPolicy.SlotKey key;

            public Qualerel.TaskbarAppId.Check c;

            [DebuggerNonUserCode]
            internal SettledObservationCheck(Qualerel.TaskbarAppId.Snapshot s, Qualerel.TaskbarAppIdPolicy.SlotKey key, Qualerel.TaskbarAppId.Check c)
            {
                this.s = s;
                this.key = key;
                this.c = c;
            }

            public override bool Invoke(Unit unitVar0)
            {
                return Qualerel.TaskbarAppIdPolicy.verificationHere(s.appGuid, key.desktopId, new CheckAllOnDesktop(c));
            }
        }

        /// <summary>
        /// Thunk that is true when every handle of the check reports onCurrentDesktop.
        /// </summary>
        [Serializable]
        internal sealed class CheckAllOnDesktop : FSharpFunc<Unit, bool>
        {
            public Qualerel.TaskbarAppId.Check c;

            [DebuggerNonUserCode]
            internal CheckAllOnDesktop(Qualerel.TaskbarAppId.Check c)
            {
                this.c = c;
            }

            public override bool Invoke(Unit unitVar0)
            {
                // ForAll on an empty handle list is true, so a check with no handles passes.
                return ListModule.ForAll(OnCurrentDesktopPredicate2.DesktopInstance, c.Handles);
            }
        }

        /// <summary>
        /// Shared stateless wrapper that lets onCurrentDesktop be passed as an F# function value.
        /// </summary>
        [Serializable]
        internal sealed class OnCurrentDesktopPredicate2 : FSharpFunc<IntPtr, bool>
        {
            [DebuggerNonUserCode]
            internal OnCurrentDesktopPredicate2()
            {
            }

            public override bool Invoke(IntPtr hwnd)
            {
                return onCurrentDesktop(hwnd);
            }

            internal static readonly OnCurrentDesktopPredicate2 DesktopInstance;

            static OnCurrentDesktopPredicate2()
            {
                DesktopInstance = new OnCurrentDesktopPredicate2();
            }
        }

        /// <summary>
        /// Given-map predicate with three outcomes. A paused entry is always true, a confirmed
        /// entry is always false, and an unconfirmed one is true only when no settled observation
        /// is needed since atPosition.
        /// </summary>
        [Serializable]
        internal sealed class GivenSettlementCheck : OptimizedClosures.FSharpFunc<IntPtr, Qualerel.TaskbarAppId.Given, bool>
        {
            public Qualerel.TaskbarAppId.Snapshot s;

            [DebuggerNonUserCode]
            internal GivenSettlementCheck(Qualerel.TaskbarAppId.Snapshot s)
            {
                this.s = s;
            }

            public override bool Invoke(IntPtr h, Qualerel.TaskbarAppId.Given g)
            {
                // The paused check comes first, so a paused entry counts even when it is also
                // confirmed.
                if (g.pausedFlag)
                {
                    return true;
                }
                if (!g.confirmedFlag)
                {
                    // The desktop check is deferred into DueSettlementCheck so that it runs only
                    // if needsSettledObservation calls the thunk.
                    return !Qualerel.TaskbarAppIdPolicy.needsSettledObservation(Environment.TickCount, g.atPosition, new DueSettlementCheck(s, h, g));
                }
                return false;
            }
        }

        /// <summary>
        /// Thunk that decides whether a given entry's window counts as observed here. It is false
        /// when dueHere rejects the entry's desktop id.
        /// </summary>
        [Serializable]
        internal sealed class DueSettlementCheck : FSharpFunc<Unit, bool>
        {
            public Qualerel.TaskbarAppId.Snapshot s;

            public IntPtr h;

            public Qualerel.TaskbarAppId.Given g;

            [DebuggerNonUserCode]
            internal DueSettlementCheck(Qualerel.TaskbarAppId.Snapshot s, IntPtr h, Qualerel.TaskbarAppId.Given g)
            {
                this.s = s;
                this.h = h;
                this.g = g;
            }

            public override bool Invoke(Unit unitVar0)
            {
                if (dueHere(g.desktopId))
                {
                    // A non-null appGuid ends the test as true without asking where the window is.
                    if (s.appGuid != null)
                    {
                        return true;
                    }
                    // Without an appGuid, the window must be on the current desktop.
                    return onCurrentDesktop(h);
                }
                return false;
            }
        }

        /// <summary>
        /// Two-argument form of HeldUnpinnedPredicate for filtering the held map; the handle key is
        /// ignored.
        /// </summary>
        [Serializable]
        internal sealed class HwndUnpinnedPredicate : OptimizedClosures.FSharpFunc<IntPtr, Qualerel.TaskbarAppId.Held, bool>
        {
            [DebuggerNonUserCode]
            internal HwndUnpinnedPredicate()
            {
            }

            public override bool Invoke(IntPtr _arg1, Qualerel.TaskbarAppId.Held h)
            {
                return !h.pinPendingValue;
            }

            internal static readonly HwndUnpinnedPredicate HwndUnpinnedInstance;

            static HwndUnpinnedPredicate()
            {
                HwndUnpinnedInstance = new HwndUnpinnedPredicate();
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
        internal sealed partial class Inbox : IEquatable<Qualerel.TaskbarAppId.Inbox>, System.Collections.IStructuralEquatable, IComparable<Qualerel.TaskbarAppId.Inbox>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing field for recover. Setters exist, so an Inbox can be changed after
            /// construction.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool recoverValue;

            /// <summary>
            /// Backing field for the optional release text; None is stored as null.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> releaseValue;

            /// <summary>
            /// Backing field for the optional snapshot; None is stored as null.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Qualerel.TaskbarAppId.Snapshot> snapshotValue;

            /// <summary>
            /// Backing field for the stop flag.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool stopValue;

            /// <summary>
            /// Backing field for the 64-bit seq counter.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal long seqValue;

            /// <summary>
            /// The CompilationMapping Field indexes 0 to 4 give the record's declared field order,
            /// which F# reflection and %A printing follow.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal bool recover
            {
                [DebuggerNonUserCode]
                get
                {
                    return recoverValue;
                }
                [DebuggerNonUserCode]
                set
                {
                    recoverValue = value;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            internal FSharpOption<string> release
            {
                [DebuggerNonUserCode]
                get
                {
                    return releaseValue;
                }
                [DebuggerNonUserCode]
                set
                {
                    releaseValue = value;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            internal FSharpOption<Qualerel.TaskbarAppId.Snapshot> snapshot
            {
                [DebuggerNonUserCode]
                get
                {
                    return snapshotValue;
                }
                [DebuggerNonUserCode]
                set
                {
                    snapshotValue = value;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            internal bool stop
            {
                [DebuggerNonUserCode]
                get
                {
                    return stopValue;
                }
                [DebuggerNonUserCode]
                set
                {
                    stopValue = value;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            internal long seq
            {
                [DebuggerNonUserCode]
                get
                {
                    return seqValue;
                }
                [DebuggerNonUserCode]
                set
                {
                    seqValue = value;
                }
            }

            /// <summary>
            /// DynamicDependency tells the trimmer to keep Inbox's public and non-public fields and
            /// properties, which %A formatting reads through reflection.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Qualerel.TaskbarAppId.Inbox))]
            internal Inbox(bool recover, FSharpOption<string> release, FSharpOption<Qualerel.TaskbarAppId.Snapshot> snapshot, bool stop, long seq)
            {
                this.recover = recover;
                this.release = release;
                this.snapshot = snapshot;
                this.stop = stop;
                this.seq = seq;
            }

            /// <summary>
            /// %+A prints the record with its field names, including None values for release and
            /// snapshot.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Qualerel.TaskbarAppId.Inbox, string>, Unit, string, string, Qualerel.TaskbarAppId.Inbox>("%+A")).Invoke(this);
            }
        }
    }

}
