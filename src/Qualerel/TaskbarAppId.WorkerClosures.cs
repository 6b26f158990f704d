/*
 * Holds the small function objects that the TaskbarAppId worker passes to F# collection and option
 * functions, together with the Inbox record that carries queued orders and control flags. Most are
 * predicates over retry, held, given and slot entries; the two-argument ones take a key and its
 * value, and several ignore one of them. Some closures capture a Snapshot or a Check and hand it
 * on through nested closures, so that policy functions such as needsSettledObservation and
 * verificationHere get a deferred callback they may run or skip. Other state is read from shared
 * members such as retries, held, monitored and lastWrite, and most stateless closures keep one
 * Shared instance for reuse.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Qualerel.TaskbarAppIdPolicy;

namespace Qualerel {
  public static partial class TaskbarAppId {
    internal sealed partial class RetryAction : FSharpFunc<Retry, Unit> {
      /// <summary>
      /// Builds a fresh retry record for hwnd from entry and the fields of r, then stores it under
      /// hwnd in retries; the constructor argument just before IsVerified is always passed as false
      /// here.
      /// </summary>
      public override Unit Invoke(Retry r) {
        // A verified retry takes lastWrite as its next due time, and an unverified one keeps its
        // own; e.g. IsVerified true, lastWrite 5000 and NextDue 7000 give 5000.
        int nextDue = r.IsVerified ? lastWrite : r.NextDue;
        retries = retries.Add(hwnd, new Retry(entry, r.AppId, r.Attempts, nextDue, r.Groups, false, r.IsVerified, r.Identity));
        // Returns null because F# represents its unit value as null.
        return null;
      }
    }

    [Serializable]
    internal sealed class HeldIdMatcher : FSharpFunc<Held, bool> {
      public string id;
      [DebuggerNonUserCode]
      internal HeldIdMatcher(string id) {
        this.id = id;
      }
      /// <summary>
      /// Ordinal comparison of the held item id with the captured id; two null ids count as equal.
      /// </summary>
      public override bool Invoke(Held h) {
        return string.Equals(h.ItemId, this.id);
      }
    }

    [Serializable]
    internal sealed class RetryFlaggedPredicate : FSharpFunc<Retry, bool> {
      [DebuggerNonUserCode]
      internal RetryFlaggedPredicate() {
      }
      /// <summary>
      /// True only when the retry is both verified and active; either flag alone is not enough.
      /// </summary>
      public override bool Invoke(Retry r) {
        return r.IsVerified && r.IsActive;
      }

      internal static readonly RetryFlaggedPredicate Shared = new RetryFlaggedPredicate();
    }

    [Serializable]
    internal sealed class DesiredSlotPresence : OptimizedClosures.FSharpFunc<SlotKey, Check, bool> {
      public FSharpMap<SlotKey, FSharpList<IntPtr>> desired;
      public FSharpMap<SlotKey, TaskbarAppIdPolicy.Slot> next;
      [DebuggerNonUserCode]
      internal DesiredSlotPresence(FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpMap<SlotKey, TaskbarAppIdPolicy.Slot> next) {
        this.desired = desired;
        this.next = next;
      }
      /// <summary>
      /// Keeps a slot only when its key is in both next and desired; the check value is not looked
      /// at.
      /// </summary>
      public override bool Invoke(SlotKey key, Check _arg13) {
        return next.ContainsKey(key) && desired.ContainsKey(key);
      }
    }

    [Serializable]
    internal sealed class FilterDesiredByCheck : OptimizedClosures.FSharpFunc<SlotKey, Check, Check> {
      public FSharpMap<SlotKey, FSharpList<IntPtr>> desired;
      [DebuggerNonUserCode]
      internal FilterDesiredByCheck(FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
        this.desired = desired;
      }
      /// <summary>
      /// Looks up desired[key], which throws KeyNotFoundException for a missing key, so this needs
      /// keys already known to be in desired, as DesiredSlotPresence ensures.
      /// </summary>
      public override Check Invoke(SlotKey key, Check c) {
        string checkId = c.checkId;
        // Rebuilds the check with its second field replaced by the desired handles whose held
        // entry carries this check's id; every other field is copied over unchanged.
        return new Check(checkId, Microsoft.FSharp.Collections.ListModule.Filter(new HandleMatchesCheck(c), desired[key]), c.isRebuilt, c.index, c.sequence, c.wasRetried);
      }
    }

    [Serializable]
    internal sealed class HandleMatchesCheck : FSharpFunc<IntPtr, bool> {
      public Check Check2;
      [DebuggerNonUserCode]
      internal HandleMatchesCheck(Check c) {
        this.Check2 = c;
      }
      /// <summary>
      /// A handle with no held entry yields false, since Option.exists on None is false, so such
      /// windows drop out of the filtered list.
      /// </summary>
      public override bool Invoke(IntPtr h) {
        return Microsoft.FSharp.Core.OptionModule.Exists(new HeldSameAppId(Check2), held.TryFind(h));
      }
    }

    [Serializable]
    internal sealed class HeldSameAppId : FSharpFunc<Held, bool> {
      public Check Check3;
      [DebuggerNonUserCode]
      internal HeldSameAppId(Check c) {
        this.Check3 = c;
      }
      public override bool Invoke(Held x) {
        return string.Equals(x.ItemId, Check3.checkId);
      }
    }

    [Serializable]
    internal sealed class BoolToStringFunc : FSharpFunc<bool, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<bool, string> BoolFunc;

      [DebuggerNonUserCode]
      internal BoolToStringFunc(FSharpFunc<bool, string> clo3) {
        this.BoolFunc = clo3;
      }
      /// <summary>
      /// Passes the bool on to the wrapped function and returns its string unchanged.
      /// </summary>
      public override string Invoke(bool arg30) {
        return BoolFunc.Invoke(arg30);
      }
    }

    [Serializable]
    internal sealed class IntToBoolStringFunc : FSharpFunc<int, FSharpFunc<bool, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<bool, string>> IntToFunc;

      [DebuggerNonUserCode]
      internal IntToBoolStringFunc(FSharpFunc<int, FSharpFunc<bool, string>> clo2) {
        this.IntToFunc = clo2;
      }
      /// <summary>
      /// Applies the wrapped function to the int and wraps the resulting bool-to-string function in
      /// a BoolToStringFunc.
      /// </summary>
      public override FSharpFunc<bool, string> Invoke(int arg20) {
        FSharpFunc<bool, string> clo3 = IntToFunc.Invoke(arg20);
        return new BoolToStringFunc(clo3);
      }
    }

    [Serializable]
    internal sealed class IntIntToBoolStringFunc : FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>> IntToIntFunc;

      [DebuggerNonUserCode]
      internal IntIntToBoolStringFunc(FSharpFunc<int, FSharpFunc<int, FSharpFunc<bool, string>>> clo1) {
        this.IntToIntFunc = clo1;
      }
      /// <summary>
      /// Together with the two classes above, this gives a curried int, int, bool to string
      /// function one layer per argument; applying 3, then 7, then true returns the same string as
      /// the wrapped function would for those values.
      /// </summary>
      public override FSharpFunc<int, FSharpFunc<bool, string>> Invoke(int arg10) {
        FSharpFunc<int, FSharpFunc<bool, string>> clo2 = IntToIntFunc.Invoke(arg10);
        return new IntToBoolStringFunc(clo2);
      }
    }

    [Serializable]
    internal sealed class GivenUnsettledPredicate : OptimizedClosures.FSharpFunc<IntPtr, Given, bool> {
      [DebuggerNonUserCode]
      internal GivenUnsettledPredicate() {
      }
      /// <summary>
      /// True for a given entry that is slow and not paused; the handle argument is ignored.
      /// </summary>
      public override bool Invoke(IntPtr _arg1, Given g) {
        return !g.Paused && g.Slow;
      }

      internal static readonly GivenUnsettledPredicate Shared = new GivenUnsettledPredicate();
    }

    [Serializable]
    internal sealed class SettledObservationCheck : OptimizedClosures.FSharpFunc<SlotKey, Check, bool> {
      public Snapshot Snapshot5;
      [DebuggerNonUserCode]
      internal SettledObservationCheck(Snapshot s) {
        this.Snapshot5 = s;
      }
      /// <summary>
      /// Keeps a check only when needsSettledObservation returns false for the current tick count
      /// and the check's index; the verification closure is passed lazily, so it runs only if that
      /// function calls it.
      /// </summary>
      public override bool Invoke(SlotKey key, Check c) {
        // Environment.TickCount wraps to negative values after about 24.9 days of uptime, so any
        // time arithmetic on it downstream must allow for that.
        return !needsSettledObservation(Environment.TickCount, c.index, new VerificationDeferred(Snapshot5, key, c));
      }
    }

    [Serializable]
    internal sealed class VerificationDeferred : FSharpFunc<Unit, bool> {
      public Snapshot Snapshot6;
      public SlotKey key;
      public Check Check4;
      [DebuggerNonUserCode]
      internal VerificationDeferred(Snapshot s, SlotKey key, Check c) {
        this.Snapshot6 = s;
        this.key = key;
        this.Check4 = c;
      }
      /// <summary>
      /// Gives verificationHere the snapshot's current desktop guid, the slot's desktop id and one
      /// more thunk that tests where the check's windows are.
      /// </summary>
      public override bool Invoke(Unit unitVar0) {
        return verificationHere(Snapshot6.currentGuid, key.desktopId, new AllOnDesktopCheck2(Check4));
      }
    }

    [Serializable]
    internal sealed class AllOnDesktopCheck2 : FSharpFunc<Unit, bool> {
      public Check Check5;
      [DebuggerNonUserCode]
      internal AllOnDesktopCheck2(Check c) {
        this.Check5 = c;
      }
      public override bool Invoke(Unit unitVar0) {
        // True when every member window is on the current desktop; an empty member list gives
        // true.
        return Microsoft.FSharp.Collections.ListModule.ForAll(OnCurrentDesktopPredicate.Shared, Check5.memberList);
      }
    }

    [Serializable]
    internal sealed class OnCurrentDesktopPredicate : FSharpFunc<IntPtr, bool> {
      [DebuggerNonUserCode]
      internal OnCurrentDesktopPredicate() {
      }
      public override bool Invoke(IntPtr hwnd) {
        return onCurrentDesktop(hwnd);
      }

      internal static readonly OnCurrentDesktopPredicate Shared = new OnCurrentDesktopPredicate();
    }

    [Serializable]
    internal sealed class GivenDueRetryPredicate : OptimizedClosures.FSharpFunc<IntPtr, Given, bool> {
      public Snapshot Snapshot7;
      [DebuggerNonUserCode]
      internal GivenDueRetryPredicate(Snapshot s) {
        this.Snapshot7 = s;
      }
      /// <summary>
      /// Returns true for a paused entry and false for a confirmed one, in that order, so an entry
      /// that is both paused and confirmed gives true.
      /// </summary>
      public override bool Invoke(IntPtr h, Given g) {
        if (g.Paused) {
          return true;
        }
        if (g.Confirmed) {
          return false;
        }
        // Otherwise true unless the check is due, the desktop is due, and either a current guid is
        // known or the window is on the current desktop. onCurrentDesktop is called only when the
        // guid is null; e.g. due, desktop due, null guid and the window on another desktop give
        // true.
        return !(returnedCheckDue(false, g.Slow, Environment.TickCount, g.At) && dueHere(g.Desktop) && ((Snapshot7.currentGuid != null) || onCurrentDesktop(h)));
      }
    }

    [Serializable]
    internal sealed class PinSettledPredicate : OptimizedClosures.FSharpFunc<IntPtr, Held, bool> {
      [DebuggerNonUserCode]
      internal PinSettledPredicate() {
      }
      /// <summary>
      /// True once pinSettling reports that the held entry's pin-pending flag and lost desktop id
      /// no longer mean settling.
      /// </summary>
      public override bool Invoke(IntPtr _arg2, Held h) {
        return !pinSettling(h.PinPendingFlag, h.LostDesktopId);
      }

      internal static readonly PinSettledPredicate Shared = new PinSettledPredicate();
    }

    [Serializable]
    internal sealed class HeldHandleSelector2 : FSharpFunc<Tuple<IntPtr, Held>, IntPtr> {
      [DebuggerNonUserCode]
      internal HeldHandleSelector2() {
      }
      /// <summary>
      /// Projects a (handle, held) pair down to its handle.
      /// </summary>
      public override IntPtr Invoke(Tuple<IntPtr, Held> tupledArg) {
        return tupledArg.Item1;
      }

      internal static readonly HeldHandleSelector2 Shared = new HeldHandleSelector2();
    }

    [Serializable]
    internal sealed class MonitoredContainsFirst : OptimizedClosures.FSharpFunc<IntPtr, int, bool> {
      [DebuggerNonUserCode]
      internal MonitoredContainsFirst() {
      }
      /// <summary>
      /// True for windows in the monitored set; the int value is ignored.
      /// </summary>
      public override bool Invoke(IntPtr hwnd, int _arg3) {
        return TaskbarAppId.monitored.Contains(hwnd);
      }

      internal static readonly MonitoredContainsFirst Shared = new MonitoredContainsFirst();
    }

    [Serializable]
    internal sealed class IdReadFilter : OptimizedClosures.FSharpFunc<IntPtr, int, bool> {
      [DebuggerNonUserCode]
      internal IdReadFilter() {
      }
      /// <summary>
      /// Applies the same monitored-set test as MonitoredContainsFirst under another name.
      /// </summary>
      public override bool Invoke(IntPtr hwnd, int _arg4) {
        return TaskbarAppId.monitored.Contains(hwnd);
      }

      internal static readonly IdReadFilter Shared = new IdReadFilter();
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed partial class Inbox {
      /// <summary>
      /// Queued orders, each a cancellation token, the window handles it concerns and the action to
      /// run.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>> OrdersStore;
      /// <summary>
      /// Recover request flag, kept together with the other inbox fields.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool RecoverFlag;
      /// <summary>
      /// Optional release text; None when no release is pending.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<string> ReleaseText;
      /// <summary>
      /// Optional snapshot; None when no snapshot has been posted.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<Snapshot> SnapshotValue;
      /// <summary>
      /// Stop request flag.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool StopFlag;
      /// <summary>
      /// Sequence counter stored as a 64-bit value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal long SeqNumber;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      internal FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>> orders {
        [DebuggerNonUserCode]
        get {
          return this.OrdersStore;
        }
        [DebuggerNonUserCode]
        set {
          this.OrdersStore = value;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      internal bool recover {
        [DebuggerNonUserCode]
        get {
          return this.RecoverFlag;
        }
        [DebuggerNonUserCode]
        set {
          this.RecoverFlag = value;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      internal FSharpOption<string> release {
        [DebuggerNonUserCode]
        get {
          return this.ReleaseText;
        }
        [DebuggerNonUserCode]
        set {
          this.ReleaseText = value;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      internal FSharpOption<Snapshot> snapshot {
        [DebuggerNonUserCode]
        get {
          return this.SnapshotValue;
        }
        [DebuggerNonUserCode]
        set {
          this.SnapshotValue = value;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      internal bool stop {
        [DebuggerNonUserCode]
        get {
          return this.StopFlag;
        }
        [DebuggerNonUserCode]
        set {
          this.StopFlag = value;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      internal long seq {
        [DebuggerNonUserCode]
        get {
          return this.SeqNumber;
        }
        [DebuggerNonUserCode]
        set {
          this.SeqNumber = value;
        }
      }

      /// <summary>
      /// Sets all six fields in the order of their CompilationMapping indices 0 to 5.
      /// </summary>
      internal Inbox(FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>> orders, bool recover, FSharpOption<string> release, FSharpOption<Snapshot> snapshot, bool stop, long seq) {
        this.OrdersStore = orders;
        this.RecoverFlag = recover;
        this.ReleaseText = release;
        this.SnapshotValue = snapshot;
        this.StopFlag = stop;
        this.SeqNumber = seq;
      }
      /// <summary>
      /// Formats the record with F# %+A, which prints field names together with their values.
      /// </summary>
      public override string ToString() => Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Inbox, string>>(new PrintfFormat<FSharpFunc<Inbox, string>, Unit, string, string, Inbox>("%+A")).Invoke(this);
    }

    [Serializable]
    internal sealed class NewAutoResetEvent : FSharpFunc<Unit, AutoResetEvent> {
      [DebuggerNonUserCode]
      internal NewAutoResetEvent() {
      }
      /// <summary>
      /// Each call makes a new event in the non-signalled state; as an AutoResetEvent it lets one
      /// waiter through per Set and then resets itself.
      /// </summary>
      public override AutoResetEvent Invoke(Unit unitVar) {
        return new AutoResetEvent(false);
      }

      internal static readonly NewAutoResetEvent Shared = new NewAutoResetEvent();
    }

    [Serializable]
    internal sealed class MessageTupleIdentity : FSharpFunc<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>, Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>> {
      [DebuggerNonUserCode]
      internal MessageTupleIdentity() {
      }
      /// <summary>
      /// Widens an order triple into a four-tuple whose last element is None, which F# represents
      /// as null.
      /// </summary>
      public override Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>> Invoke(Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>> tupledArg) {
        CancellationToken ct = tupledArg.Item1;
        FSharpList<IntPtr> p = tupledArg.Item2;
        FSharpFunc<Unit, Unit> act = tupledArg.Item3;
        return new Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>(ct, p, act, null);
      }

      internal static readonly MessageTupleIdentity Shared = new MessageTupleIdentity();
    }

    [Serializable]
    internal sealed class NotCancelledFilter : FSharpFunc<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>, bool> {
      [DebuggerNonUserCode]
      internal NotCancelledFilter() {
      }
      public override bool Invoke(Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>> tupledArg) {
        CancellationToken ct = tupledArg.Item1;
        FSharpList<IntPtr> arg = tupledArg.Item2;
        FSharpFunc<Unit, Unit> arg_1 = tupledArg.Item3;
        FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>> arg_2 = tupledArg.Item4;
        // Keeps an order only while its token has not had cancellation requested; the other three
        // elements are ignored.
        return !ct.IsCancellationRequested;
      }

      internal static readonly NotCancelledFilter Shared = new NotCancelledFilter();
    }

    [Serializable]
    internal sealed partial class HandleListDefault : FSharpFunc<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>, FSharpList<IntPtr>> {
      [DebuggerNonUserCode]
      internal HandleListDefault() {
      }
      /// <summary>
      /// The windows of a queued order.
      /// </summary>
      public override FSharpList<IntPtr> Invoke(Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>> order) {
        // Returns the second element, the same immutable list instance stored in the order.
        return order.Item2;
      }
    }
  }
}
