/*
 * Defines function objects (FSharpFunc subclasses) that TaskbarAppId uses as F# closures; those
 * with state keep it in public fields set by their constructors, and stateless ones are reused
 * through a static Instance. The largest, ActiveOrderContinuation, works through a shared list of
 * window handles, one handle per call: it checks the head against the front window's identity,
 * calls rebuildWith with a WindowIdentityCheck snapshot, records rebuild times, and tells its
 * caller whether to stop, finish or keep going. Several closures read or replace TaskbarAppId's
 * static collections, such as held, filed, given, stuck, offSavePending and orderRebuiltAt, so
 * they see those fields as they stand when invoked, not when created. Most of the rest are small
 * predicates, selectors and mappers over Written entries, handle tuples and Retry or Given
 * records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppId
    {
        /// <summary>
        /// Handles the list in remaining one handle per Invoke and reports through an option. None
        /// means a handle was rebuilt and more remain. Some true means the last handle was rebuilt
        /// with Rebuilt.Done. Some false means one of these: the list was empty, the head failed
        /// the identity checks, the rebuild returned something other than Done, or the token was
        /// cancelled.
        /// </summary>
        [Serializable]
        internal sealed class ActiveOrderContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpOption<bool>> {
            /// <summary>
            /// Checked for cancellation only after a rebuild, and also passed to IsManageableWindow
            /// for both windows.
            /// </summary>
            public System.Threading.CancellationToken token;
            /// <summary>
            /// The id of this window is read again through readId on every call and must still
            /// equal identity before any handle is processed.
            /// </summary>
            public System.IntPtr front;
            /// <summary>
            /// Compared with structural equality, so None, Some None and Some(Some id) are three
            /// distinct values that must match exactly.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> identity;
            public uint pid;
            /// <summary>
            /// Ref cell shared with the creator of the closure, so advancing it here is visible
            /// outside. It advances only after rebuildWith returns normally; if rebuildWith throws,
            /// the head stays in the list.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Collections.FSharpList<System.IntPtr>> remaining;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ActiveOrderContinuation(System.Threading.CancellationToken token, System.IntPtr front, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> identity, uint pid, Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Collections.FSharpList<System.IntPtr>> remaining) {
                this.token = token;
                this.front = front;
                this.identity = identity;
                this.pid = pid;
                this.remaining = remaining;
            }

            /// <summary>
            /// An empty F# list has a null TailOrNull, so the first test means at least one handle
            /// is pending; an empty list falls through to Some false.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpOption<bool> Invoke(Microsoft.FSharp.Core.Unit unit) {
                Microsoft.FSharp.Collections.FSharpList<System.IntPtr> pending = this.remaining.contents;
                if (pending.TailOrNull != null) {
                    Microsoft.FSharp.Collections.FSharpList<System.IntPtr> current = pending;
                    System.IntPtr headOrDefault = current.HeadOrDefault;
                    bool matches;
                    // The && chain stops at the first failure. Both windows must pass
                    // IsManageableWindow and the front window's id must still equal identity
                    // before MatchesIdentity is even called for the head.
                    if (TaskbarAppId.IsManageableWindow(this.token, this.front) && TaskbarAppId.IsManageableWindow(this.token, headOrDefault) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>>>(TaskbarAppId.readId(this.front), this.identity)) {
                        matches = TaskbarAppId.MatchesIdentity(this.identity, this.pid, headOrDefault);
                    }
                    else {
                        matches = false;
                    }
                    if (matches) {
                        Microsoft.FSharp.Collections.FSharpList<System.IntPtr> tailOrNull = current.TailOrNull;
                        headOrDefault = current.HeadOrDefault;
                        // This local pid shadows the field. It is the head window's process, and
                        // its start time comes from startedOf and the window's desktop from
                        // desktopOf.
                        uint pid = TaskbarAppId.processOf(headOrDefault);
                        Microsoft.FSharp.Core.FSharpOption<long> fSharpOption = TaskbarAppId.startedOf(pid);
                        Microsoft.FSharp.Core.FSharpOption<System.Guid> fSharpOption2 = TaskbarAppId.desktopOf(headOrDefault);
                        // Snapshot taken before the rebuild and handed to rebuildWith as check;
                        // when invoked it compares the window's live values against these captured
                        // ones.
                        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> check = new TaskbarAppId.WindowIdentityCheck(headOrDefault, pid, fSharpOption, fSharpOption2);
                        // Stamped before the rebuild, then overwritten with the finish time in the
                        // finally block.
                        TaskbarAppId.lastOrderRebuild = Microsoft.FSharp.Core.FSharpOption<int>.Some(System.Environment.TickCount);
                        TaskbarAppId.Rebuilt item;
                        TaskbarAppId.Rebuilt item2;
                        try
                        {
                            // Returns a Rebuilt value; only Rebuilt.Done lets the walk continue
                            // past this handle.
                            item2 = TaskbarAppId.rebuildWith(3, check, "active-order", headOrDefault);
                        }
                        finally
                        {
                            // Runs even when rebuildWith throws. It records the finish time,
                            // prunes orderRebuiltAt of entries 500 or more ticks old, then stamps
                            // the head handle with the finish time. Example: with tickCount 10000,
                            // an entry at 9400 (600 old) is dropped and one at 9600 (400 old) is
                            // kept.
                            int tickCount = System.Environment.TickCount;
                            TaskbarAppId.lastOrderRebuild = Microsoft.FSharp.Core.FSharpOption<int>.Some(tickCount);
                            TaskbarAppId.orderRebuiltAt = Microsoft.FSharp.Collections.MapModule.Filter<System.IntPtr, int>(new TaskbarAppId.RecentWindowFilter(tickCount), TaskbarAppId.orderRebuiltAt);
                            // Map.Add replaces any earlier stamp for this handle, so each handle
                            // keeps only its latest rebuild time.
                            TaskbarAppId.orderRebuiltAt = TaskbarAppId.orderRebuiltAt.Add(headOrDefault, tickCount);
                        }
                        item = item2;
                        // The list advances before the result is examined. A handle whose rebuild
                        // returned anything other than Done is therefore still removed and is not
                        // retried by the next call.
                        this.remaining.contents = tailOrNull;
                        item2 = TaskbarAppId.Rebuilt.Done;
                        // item2 is reused here to hold Rebuilt.Done for the structural comparison
                        // with the rebuild result.
                        if (!item.Equals(item2, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer) || this.token.IsCancellationRequested) {
                            return Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
                        }
                        // Some true only when the handle just removed was the last one; otherwise
                        // null, which is F# None, tells the caller that more handles remain.
                        if (tailOrNull.TailOrNull == null) {
                            return Microsoft.FSharp.Core.FSharpOption<bool>.Some(true);
                        }
                        return null;
                    }
                }
                // Reached when the list was empty or the head failed the checks; remaining is left
                // unchanged in both cases.
                return Microsoft.FSharp.Core.FSharpOption<bool>.Some(false);
            }
        }

        /// <summary>
        /// Answers whether hwnd still refers to the captured window. It must pass IsWindow and
        /// still belong to pid, and startedOf for that pid must equal the captured start option.
        /// The window must also be on the current desktop, and desktopOf must return the captured
        /// desktop option. The comparisons are structural on options, so a captured None matches
        /// only a None now, and the first failing test ends the check with false.
        /// </summary>
        [Serializable]
        internal sealed class WindowIdentityCheck : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, bool> {
            public System.IntPtr hwnd;
            public uint pid;
            public Microsoft.FSharp.Core.FSharpOption<long> started;
            public Microsoft.FSharp.Core.FSharpOption<System.Guid> desktop;

            [System.Diagnostics.DebuggerNonUserCode]
            internal WindowIdentityCheck(System.IntPtr hwnd, uint pid, Microsoft.FSharp.Core.FSharpOption<long> started, Microsoft.FSharp.Core.FSharpOption<System.Guid> desktop) {
                this.hwnd = hwnd;
                this.pid = pid;
                this.started = started;
                this.desktop = desktop;
            }

            public override bool Invoke(Microsoft.FSharp.Core.Unit unit) {
                if (TaskbarAppId.IsWindow(this.hwnd) && TaskbarAppId.processOf(this.hwnd) == this.pid && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Microsoft.FSharp.Core.FSharpOption<long>>(TaskbarAppId.startedOf(this.pid), this.started) && TaskbarAppId.onCurrentDesktop(this.hwnd)) {
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Microsoft.FSharp.Core.FSharpOption<System.Guid>>(TaskbarAppId.desktopOf(this.hwnd), this.desktop);
                }
                return false;
            }
        }

        /// <summary>
        /// Map filter that keeps entries stamped less than 500 ticks before now. A stamp later than
        /// now gives a negative difference and is also kept. Example: with now 2000, a stamp of
        /// 1501 (499 old) is kept and a stamp of 1500 (exactly 500 old) is dropped.
        /// </summary>
        [Serializable]
        internal sealed class RecentWindowFilter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.IntPtr, int, bool> {
            public int now;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RecentWindowFilter(int now) {
                this.now = now;
            }

            public override bool Invoke(System.IntPtr window, int at) {
                // The window key is ignored; only the stamp decides whether the entry stays.
                return this.now - at >= 500 == false;
            }
        }

        /// <summary>
        /// Calls PinView when pin is true and UnpinView otherwise, for the same IPins and view. The
        /// returned status becomes a bool by treating any non-negative value as success, so zero
        /// and positive codes both count.
        /// </summary>
        [Serializable]
        internal sealed class PinChangeAction : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<TaskbarAppId.IPins, System.IntPtr, bool> {
            public bool pin;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PinChangeAction(bool pin) {this.pin = pin; }

            public override bool Invoke(TaskbarAppId.IPins pins, System.IntPtr view) {
                int num;
                if (this.pin) {
                    num = pins.PinView(view);
                }
                else {
                    num = pins.UnpinView(view);
                }
                return num >= 0;
            }
        }

        /// <summary>
        /// Writes each failure code it receives into the shared hr cell, overwriting any earlier
        /// code, so the owner of the cell afterwards reads the last code reported. Returns null,
        /// which is the F# unit value.
        /// </summary>
        [Serializable]
        internal sealed class FailureRecorder : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
            public Microsoft.FSharp.Core.FSharpRef<int> hr;

            [System.Diagnostics.DebuggerNonUserCode]
            internal FailureRecorder(Microsoft.FSharp.Core.FSharpRef<int> hr) {this.hr = hr; }

            public override Microsoft.FSharp.Core.Unit Invoke(int failure) {
                hr.contents = failure;
                return null;
            }
        }

        /// <summary>
        /// Queries IsView for the view and stores the status in the shared hr cell whatever it is.
        /// On a non-negative status it stores Some(flag) in result, reading any non-zero flag as
        /// true. Both cells are shared with the code that created the closure, which reads the
        /// outcome from them; the return value says whether result holds a value after the call.
        /// </summary>
        [Serializable]
        internal sealed class PinResultSetter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<TaskbarAppId.IPins, System.IntPtr, bool> {
            public Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<bool>> result;
            public Microsoft.FSharp.Core.FSharpRef<int> hr;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PinResultSetter(Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Core.FSharpOption<bool>> result, Microsoft.FSharp.Core.FSharpRef<int> hr) {
                this.result = result;
                this.hr = hr;
            }

            public override bool Invoke(TaskbarAppId.IPins pins, System.IntPtr view) {
                // Starts at zero and is filled by IsView through the ref argument.
                int num = 0;
                this.hr.contents = pins.IsView(view, ref num);
                if (this.hr.contents >= 0) {
                    this.result.contents = Microsoft.FSharp.Core.FSharpOption<bool>.Some(num != 0);
                }
                return this.result.contents != null;
            }
        }

        /// <summary>
        /// Selects handles for which TaskbarAppId.IsWindow returns false.
        /// </summary>
        [Serializable]
        internal sealed class ClosedOffFilter : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool> {
            internal static readonly TaskbarAppId.ClosedOffFilter Instance = new TaskbarAppId.ClosedOffFilter();

            [System.Diagnostics.DebuggerNonUserCode]
            internal ClosedOffFilter() {
            }

            public override bool Invoke(System.IntPtr hwnd) {
                return TaskbarAppId.IsWindow(hwnd) == false;
            }
        }

        /// <summary>
        /// Entries store their handle as a 64-bit number, so it is wrapped in an IntPtr before it
        /// is looked up in the closed set.
        /// </summary>
        [Serializable]
        internal sealed class ClosedWindowPredicate : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            public Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> closed;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ClosedWindowPredicate(Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> closed) {this.closed = closed; }
            /// <summary>
            /// Keeps the entries of windows that are not closed.
            /// </summary>
            public override bool Invoke(TaskbarAppIdPolicy.Written entry) { return !this.closed.Contains(new System.IntPtr(entry.windowHandle)); }
        }

        /// <summary>
        /// Chooses the id to restore for an entry and pairs it with the entry, or returns None. The
        /// original id comes from held as Some(OriginalId) when hwnd has an entry there, and
        /// otherwise from unsealing the entry's secretText. offCanUseRecord then decides using
        /// sameWindow(entry), the entry, the flattened current id and that original. When it
        /// accepts, a Some original becomes Some(entry, value) through EntryWithValueMapper; a None
        /// original stays None.
        /// </summary>
        [Serializable]
        internal sealed class HeldEntryMapper : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>>>> {
            public System.IntPtr hwnd;
            /// <summary>
            /// Flattened before the policy call, so None and Some None both reach offCanUseRecord
            /// as None.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> current;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HeldEntryMapper(System.IntPtr hwnd, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> current) {
                this.hwnd = hwnd;
                this.current = current;
            }

            public override Microsoft.FSharp.Core.FSharpOption<System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>>> Invoke(TaskbarAppIdPolicy.Written entry) {
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> fSharpOption;
                // Looked up by the captured hwnd, not by the entry's own windowHandle. held is
                // read when the closure is invoked, so an entry added after construction still
                // takes precedence over the sealed text.
                Microsoft.FSharp.Core.FSharpOption<TaskbarAppId.Held> heldEntry = TaskbarAppId.held.TryFind(this.hwnd);
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> original;
                Microsoft.FSharp.Core.FSharpOption<TaskbarAppId.Held> found;
                if (heldEntry != null) {
                    found = heldEntry;
                    original = Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>>.Some(found.Value.OriginalId);
                }
                else {
                    original = TaskbarAppId.unseal(entry.secretText);
                }
                fSharpOption = original;
                if (TaskbarAppIdPolicy.offCanUseRecord(TaskbarAppId.sameWindow(entry), entry, Microsoft.FSharp.Core.OptionModule.Flatten<string>(this.current), fSharpOption)) {
                    return Microsoft.FSharp.Core.OptionModule.Map<Microsoft.FSharp.Core.FSharpOption<string>, System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>>>(new TaskbarAppId.EntryWithValueMapper(entry), fSharpOption);
                }
                return null;
            }
        }

        /// <summary>
        /// Used by HeldEntryMapper through Option.map to pair the captured entry with the id value,
        /// including when that value is itself None.
        /// </summary>
        [Serializable]
        internal sealed class EntryWithValueMapper : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<string>, System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>>> {
            public TaskbarAppIdPolicy.Written entry;

            [System.Diagnostics.DebuggerNonUserCode]
            internal EntryWithValueMapper(TaskbarAppIdPolicy.Written entry) {this.entry = entry; }
            public override System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>> Invoke(Microsoft.FSharp.Core.FSharpOption<string> value) {
                return new System.Tuple<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>>(this.entry, value);
            }
        }

        /// <summary>
        /// Returns unseal's result for the entry's secretText as it is, unlike TamGetter, which
        /// returns the sealed text without unsealing.
        /// </summary>
        [Serializable]
        internal sealed class UnsealedValueGetter : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>>> {
            internal static readonly TaskbarAppId.UnsealedValueGetter Instance = new TaskbarAppId.UnsealedValueGetter();

            [System.Diagnostics.DebuggerNonUserCode]
            internal UnsealedValueGetter() {
            }

            public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> Invoke(TaskbarAppIdPolicy.Written e) {
                return TaskbarAppId.unseal(e.secretText);
            }
        }

        /// <summary>
        /// Returns the entry's secretText unchanged, without passing it through unseal.
        /// </summary>
        [Serializable]
        internal sealed class TamGetter : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.FSharpOption<string>> {
            internal static readonly TaskbarAppId.TamGetter Instance = new TaskbarAppId.TamGetter();

            [System.Diagnostics.DebuggerNonUserCode]
            internal TamGetter() {
            }

            public override Microsoft.FSharp.Core.FSharpOption<string> Invoke(TaskbarAppIdPolicy.Written e) {
                return e.secretText;
            }
        }

        /// <summary>
        /// Projects each entry to its isPinned flag.
        /// </summary>
        [Serializable]
        internal sealed class TarFlagGetter : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            internal static readonly TaskbarAppId.TarFlagGetter Instance = new TaskbarAppId.TarFlagGetter();

            [System.Diagnostics.DebuggerNonUserCode]
            internal TarFlagGetter() {
            }

            public override bool Invoke(TaskbarAppIdPolicy.Written e) {
                return e.isPinned;
            }
        }

        /// <summary>
        /// Matches entries whose stored 64-bit handle equals hwnd widened with ToInt64.
        /// </summary>
        [Serializable]
        internal sealed class WindowHandleMatcher : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            public System.IntPtr hwnd;

            [System.Diagnostics.DebuggerNonUserCode]
            internal WindowHandleMatcher(System.IntPtr hwnd) {this.hwnd = hwnd; }
            public override bool Invoke(TaskbarAppIdPolicy.Written entry) { return entry.windowHandle == this.hwnd.ToInt64(); }
        }

        /// <summary>
        /// The negation of WindowHandleMatcher: it keeps every entry except those stored for hwnd.
        /// </summary>
        [Serializable]
        internal sealed class PendingWindowFilter : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            public System.IntPtr hwnd;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PendingWindowFilter(System.IntPtr hwnd) {this.hwnd = hwnd; }
            public override bool Invoke(TaskbarAppIdPolicy.Written entry) { return entry.windowHandle != this.hwnd.ToInt64(); }
        }

        /// <summary>
        /// For the entry it receives, this marks hwnd in offSavePending, drops hwnd from held,
        /// filed and given, and files the entry under hwnd in stuck. Each static collection is
        /// replaced by a new immutable F# set or map. Map.Add overwrites any entry already filed in
        /// stuck for hwnd. The key is always the captured hwnd, never the entry's own windowHandle.
        /// </summary>
        [Serializable]
        internal sealed class ForgetWindowState : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, Microsoft.FSharp.Core.Unit> {
            public System.IntPtr hwnd;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ForgetWindowState(System.IntPtr hwnd) {this.hwnd = hwnd; }

            public override Microsoft.FSharp.Core.Unit Invoke(TaskbarAppIdPolicy.Written entry) {
                TaskbarAppId.offSavePending = TaskbarAppId.offSavePending.Add(this.hwnd);
                TaskbarAppId.held = TaskbarAppId.held.Remove(this.hwnd);
                TaskbarAppId.filed = TaskbarAppId.filed.Remove(this.hwnd);
                TaskbarAppId.given = TaskbarAppId.given.Remove(this.hwnd);
                TaskbarAppId.stuck = TaskbarAppId.stuck.Add(this.hwnd, entry);
                return null;
            }
        }

        /// <summary>
        /// Keys each entry by its stored handle, producing (handle, entry) pairs.
        /// </summary>
        [Serializable]
        internal sealed class WrittenPairMaker : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written>> {
            internal static readonly TaskbarAppId.WrittenPairMaker Instance = new TaskbarAppId.WrittenPairMaker();

            [System.Diagnostics.DebuggerNonUserCode]
            internal WrittenPairMaker() {
            }
            public override System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written> Invoke(TaskbarAppIdPolicy.Written entry) { return System.Tuple.Create(new System.IntPtr(entry.windowHandle), entry); }
        }

        /// <summary>
        /// Takes the handle out of a (handle, entry) pair.
        /// </summary>
        [Serializable]
        internal sealed class FirstItemSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written>, System.IntPtr> {
            internal static readonly TaskbarAppId.FirstItemSelector Instance = new TaskbarAppId.FirstItemSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal FirstItemSelector() {
            }

            public override System.IntPtr Invoke(System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written> tupledArg) {
                return tupledArg.Item1;
            }
        }

        /// <summary>
        /// Reduces a SlotKey to its desktopId.
        /// </summary>
        [Serializable]
        internal sealed class FiledSlotMapper : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.SlotKey, System.Guid> {
            internal static readonly TaskbarAppId.FiledSlotMapper Instance = new TaskbarAppId.FiledSlotMapper();

            [System.Diagnostics.DebuggerNonUserCode]
            internal FiledSlotMapper() {
            }

            public override System.Guid Invoke(TaskbarAppIdPolicy.SlotKey key) {
                return key.desktopId;
            }
        }

        /// <summary>
        /// Passes the text to TaskbarAppIdPolicy.damagedHandles and returns the resulting set of
        /// handles.
        /// </summary>
        [Serializable]
        internal sealed class DamagedHandlesParser : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Collections.FSharpSet<System.IntPtr>> {
            internal static readonly TaskbarAppId.DamagedHandlesParser Instance = new TaskbarAppId.DamagedHandlesParser();

            [System.Diagnostics.DebuggerNonUserCode]
            internal DamagedHandlesParser() {
            }

            public override Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> Invoke(string text) {
                return TaskbarAppIdPolicy.damagedHandles(text);
            }
        }

        /// <summary>
        /// Same comparison as WindowHandleMatcher: the stored handle must equal hwnd.ToInt64().
        /// </summary>
        [Serializable]
        internal sealed class HandleMatcher : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            public System.IntPtr hwnd;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HandleMatcher(System.IntPtr hwnd) {this.hwnd = hwnd; }
            public override bool Invoke(TaskbarAppIdPolicy.Written entry) { return entry.windowHandle == this.hwnd.ToInt64(); }
        }

        /// <summary>
        /// Keep-test for stuck entries. An entry stays unless discardOffStuck says to discard it,
        /// given whether hwnd is still in offSavePending and the id readId reports for it now. The
        /// Written value itself is not consulted.
        /// </summary>
        [Serializable]
        internal sealed class StuckDiscardPredicate : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.IntPtr, TaskbarAppIdPolicy.Written, bool> {
            internal static readonly TaskbarAppId.StuckDiscardPredicate Instance = new TaskbarAppId.StuckDiscardPredicate();

            [System.Diagnostics.DebuggerNonUserCode]
            internal StuckDiscardPredicate() {
            }

            public override bool Invoke(System.IntPtr hwnd, TaskbarAppIdPolicy.Written entry) {
                return TaskbarAppIdPolicy.discardOffStuck(TaskbarAppId.offSavePending.Contains(hwnd), TaskbarAppId.readId(hwnd)) == false;
            }
        }

        /// <summary>
        /// Forwards a bool to the wrapped function and returns its string.
        /// </summary>
        [Serializable]
        internal sealed class BoolToStringAdapter : Microsoft.FSharp.Core.FSharpFunc<bool, string> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<bool, string> Inner;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BoolToStringAdapter(Microsoft.FSharp.Core.FSharpFunc<bool, string> inner) {
                this.Inner = inner;
            }

            public override string Invoke(bool value) {
                return this.Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Applies an int to the wrapped curried function and wraps the resulting bool-to-string
        /// function in a BoolToStringAdapter.
        /// </summary>
        [Serializable]
        internal sealed class IntToBoolStringAdapter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>> Inner;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IntToBoolStringAdapter(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>> inner) {
                this.Inner = inner;
            }

            public override Microsoft.FSharp.Core.FSharpFunc<bool, string> Invoke(int value) {
                Microsoft.FSharp.Core.FSharpFunc<bool, string> next = this.Inner.Invoke(value);
                return new TaskbarAppId.BoolToStringAdapter(next);
            }
        }

        /// <summary>
        /// Outermost stage of a three-step chain. An int applied here yields an
        /// IntToBoolStringAdapter, a second int yields a BoolToStringAdapter, and a final bool
        /// calls through to the wrapped function. Example: f.Invoke(1).Invoke(2).Invoke(true)
        /// reaches the innermost function with 1, 2 and true in that order.
        /// </summary>
        [Serializable]
        internal sealed class IntIntToBoolStringAdapter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>>> {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>>> Inner;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IntIntToBoolStringAdapter(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>>> inner) {
                this.Inner = inner;
            }

            public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>> Invoke(int value) {
                Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<bool, string>> next = this.Inner.Invoke(value);
                return new TaskbarAppId.IntToBoolStringAdapter(next);
            }
        }

        /// <summary>
        /// Takes the handle out of a (handle, Held) pair.
        /// </summary>
        [Serializable]
        internal sealed class HeldHandleSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.IntPtr, TaskbarAppId.Held>, System.IntPtr> {
            internal static readonly TaskbarAppId.HeldHandleSelector Instance = new TaskbarAppId.HeldHandleSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal HeldHandleSelector() {
            }

            public override System.IntPtr Invoke(System.Tuple<System.IntPtr, TaskbarAppId.Held> tupledArg) {
                return tupledArg.Item1;
            }
        }

        /// <summary>
        /// Keeps entries not stored for hwnd, the same test as PendingWindowFilter.
        /// </summary>
        [Serializable]
        internal sealed class HandleFilter : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
            public System.IntPtr hwnd;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HandleFilter(System.IntPtr hwnd) {this.hwnd = hwnd; }
            public override bool Invoke(TaskbarAppIdPolicy.Written entry) { return entry.windowHandle != this.hwnd.ToInt64(); }
        }

        /// <summary>
        /// Decides for each given handle. A paused entry gives false, even if it is also confirmed;
        /// a confirmed one gives true. Otherwise the handle must be on the current desktop before
        /// returnedCheckDue judges final, g.Slow, now and g.At. Because now is captured once, every
        /// entry checked with one instance is judged against the same instant.
        /// </summary>
        [Serializable]
        internal sealed class GivenReturnCheck : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.IntPtr, TaskbarAppId.Given, bool> {
            public bool final;
            public int now;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GivenReturnCheck(bool final, int now) {
                this.final = final;
                this.now = now;
            }

            public override bool Invoke(System.IntPtr h, TaskbarAppId.Given g) {
                if (!g.Paused) {
                    if (g.Confirmed) {
                        return true;
                    }
                    if (TaskbarAppId.onCurrentDesktop(h)) {
                        return TaskbarAppIdPolicy.returnedCheckDue(this.final, g.Slow, this.now, g.At);
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Takes the handle out of a (handle, Held) pair; its input type is the same as
        /// HeldHandleSelector's.
        /// </summary>
        [Serializable]
        internal sealed class GivenHandleSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.IntPtr, TaskbarAppId.Held>, System.IntPtr> {
            internal static readonly TaskbarAppId.GivenHandleSelector Instance = new TaskbarAppId.GivenHandleSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal GivenHandleSelector() {
            }

            public override System.IntPtr Invoke(System.Tuple<System.IntPtr, TaskbarAppId.Held> tupledArg) {
                return tupledArg.Item1;
            }
        }

        /// <summary>
        /// Takes the handle out of a (handle, Written) pair.
        /// </summary>
        [Serializable]
        internal sealed class WrittenHandleSelector : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written>, System.IntPtr> {
            internal static readonly TaskbarAppId.WrittenHandleSelector Instance = new TaskbarAppId.WrittenHandleSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal WrittenHandleSelector() {
            }

            public override System.IntPtr Invoke(System.Tuple<System.IntPtr, TaskbarAppIdPolicy.Written> tupledArg) {
                return tupledArg.Item1;
            }
        }

        /// <summary>
        /// Returns its option argument unchanged.
        /// </summary>
        [Serializable]
        internal sealed class OptionIdentity : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.FSharpOption<string>> {
            internal static readonly TaskbarAppId.OptionIdentity Instance = new TaskbarAppId.OptionIdentity();

            [System.Diagnostics.DebuggerNonUserCode]
            internal OptionIdentity() {
            }

            public override Microsoft.FSharp.Core.FSharpOption<string> Invoke(Microsoft.FSharp.Core.FSharpOption<string> x) {
                return x;
            }
        }

        /// <summary>
        /// Builds the verdict for one id and passes it through givenVerdict with g.Rebuilt2, the
        /// count map option, Some id and a carrier count. The carrier count is computed only when
        /// the count map exists and gives id a count above zero: it is then the number of carriers
        /// that ButtonIdMatcher accepts. Otherwise the count is 0 and the carriers are not scanned.
        /// counts is Lazy, so its reading is produced on first access and reused afterwards.
        /// Example: a map giving id 2, with three carriers of which one matches, yields 1.
        /// </summary>
        [Serializable]
        internal sealed class GivenVerdictFactory : Microsoft.FSharp.Core.FSharpFunc<string, TaskbarAppIdPolicy.GivenVerdict> {
            public Lazy<TaskbarAppIdPolicy.CountReading> counts;
            public TaskbarAppId.Given g;
            public Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> carriers;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GivenVerdictFactory(Lazy<TaskbarAppIdPolicy.CountReading> counts, TaskbarAppId.Given g, Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> carriers) {
                this.counts = counts;
                this.g = g;
                this.carriers = carriers;
            }

            public override TaskbarAppIdPolicy.GivenVerdict Invoke(string id) {
                int num;
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpMap<string, int>> fSharpOption = TaskbarAppIdPolicy.countMap(this.counts.Value);
                Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpMap<string, int>> fSharpOption2 = fSharpOption;
                int carrierCount;
                if (fSharpOption2 != null) {
                    Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Collections.FSharpMap<string, int>> fSharpOption3 = fSharpOption2;
                    Microsoft.FSharp.Collections.FSharpMap<string, int> fSharpMap = fSharpOption3.Value;
                    // DefaultArg turns an id missing from the map into 0, which is treated the
                    // same as an explicit zero count.
                    if (Microsoft.FSharp.Core.Operators.DefaultArg<int>(fSharpMap.TryFind(id), 0) > 0) {
                        fSharpMap = fSharpOption3.Value;
                        carrierCount = Microsoft.FSharp.Collections.SeqModule.Length<System.IntPtr>(Microsoft.FSharp.Collections.SeqModule.Filter<System.IntPtr>(new TaskbarAppId.ButtonIdMatcher(id), this.carriers));
                    }
                    else {
                        carrierCount = 0;
                    }
                }
                else {
                    carrierCount = 0;
                }
                num = carrierCount;
                return TaskbarAppIdPolicy.givenVerdict(this.g.Rebuilt2, TaskbarAppIdPolicy.countMap(this.counts.Value), Microsoft.FSharp.Core.FSharpOption<string>.Some(id), num);
            }
        }

        /// <summary>
        /// Accepts a handle only if hasButton and onCurrentDesktop both hold and readId returns
        /// exactly Some(Some id); a reading of None or Some None fails.
        /// </summary>
        [Serializable]
        internal sealed class ButtonIdMatcher : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool> {
            public string id;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ButtonIdMatcher(string id) {this.id = id; }

            public override bool Invoke(System.IntPtr h) {
                if (TaskbarAppId.hasButton(h) && TaskbarAppId.onCurrentDesktop(h)) {
                    Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>> v = TaskbarAppId.readId(h);
                    Microsoft.FSharp.Core.FSharpOption<string> o = Microsoft.FSharp.Core.FSharpOption<string>.Some(this.id);
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>>>(v, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpOption<string>>.Some(o));
                }
                return false;
            }
        }

        /// <summary>
        /// Projects a Retry to its IsActive flag.
        /// </summary>
        [Serializable]
        internal sealed class RetryFlagSelector : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppId.Retry, bool> {
            internal static readonly TaskbarAppId.RetryFlagSelector Instance = new TaskbarAppId.RetryFlagSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal RetryFlagSelector() {
            }

            public override bool Invoke(TaskbarAppId.Retry r) {
                return r.IsActive;
            }
        }

        /// <summary>
        /// Calls externalRetryAttempt with the clock read at call time, r.NextDue and r.Attempts,
        /// so the same Retry can yield different results on different calls.
        /// </summary>
        [Serializable]
        internal sealed class RetryAttemptSelector : Microsoft.FSharp.Core.FSharpFunc<TaskbarAppId.Retry, int> {
            internal static readonly TaskbarAppId.RetryAttemptSelector Instance = new TaskbarAppId.RetryAttemptSelector();

            [System.Diagnostics.DebuggerNonUserCode]
            internal RetryAttemptSelector() {
            }

            public override int Invoke(TaskbarAppId.Retry r) {
                return TaskbarAppIdPolicy.externalRetryAttempt(System.Environment.TickCount, r.NextDue, r.Attempts);
            }
        }
    }
}
