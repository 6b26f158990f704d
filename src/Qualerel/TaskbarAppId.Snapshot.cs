/*
 * Holds the static state behind a background worker that tracks window handles, and the record and
 * key types it uses. Callers queue work in the shared inbox (FillInbox, TryRecover, RequestStop)
 * and then call start(). The worker drains the inbox with TakeInbox and asks ComputeOrderDelay how
 * long to wait, or whether to exit. ApplySnapshot, RecordNameChange and NeedsRefresh keep the
 * monitored set and its timestamp maps consistent with the latest Snapshot. Snapshot is an
 * immutable record with structural equality, hashing and ordering, and PropertyKey pairs one fixed
 * format Guid with a numeric pid.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;

namespace Qualerel
{
    public static partial class TaskbarAppId
    {
        /// <summary>
        /// Linear membership test over an F# list, done as a loop rather than recursion so long
        /// lists use no extra stack. It is true on the first element equal to e and false for an
        /// empty list.
        /// </summary>
        internal static bool ListContains<T>(T e, FSharpList<T> xs1)
        {
            while (true)
            {
                // A non-null TailOrNull means the current cell holds a head; the empty list is the
                // only cell whose tail is null.
                if (xs1.TailOrNull != null)
                {
                    FSharpList<T> list = xs1;
                    FSharpList<T> tail = list.TailOrNull;
                    T head = list.HeadOrDefault;
                    // F# generic equality compares structurally, so two distinct tuples or records
                    // with equal contents count as a match.
                    if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, head))
                    {
                        return true;
                    }
                    T value2 = e;
                    // Steps to the tail and loops again; e is carried over unchanged.
                    xs1 = tail;
                    e = value2;
                    continue;
                }
                // Reached the empty end without a match, or the list was empty to begin with.
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the monitored set from the current held map when the snapshot is enabled, and
        /// empties it otherwise. It then prunes the two timestamp maps.
        /// </summary>
        internal static void ApplySnapshot(TaskbarAppId.Snapshot s, Unit unit)
        {
            // Each (handle, Held) entry of held is projected to one IntPtr, and the results are
            // gathered into a set, so duplicate projections collapse to one member.
            monitored = (s.enabledFlag ? new FSharpSet<IntPtr>(SeqModule.Map<Tuple<IntPtr, Held>, IntPtr>(TaskbarAppId.HeldHandleSelector2.Shared, MapModule.ToSeq<IntPtr, Held>(held))) : SetModule.Empty<IntPtr>());
            // Both filters run after monitored has been reassigned, so any predicate that consults
            // monitored sees the new set.
            nameChanges = MapModule.Filter<IntPtr, int>(TaskbarAppId.MonitoredContainsFirst.Shared, nameChanges);
            idReadAt = MapModule.Filter<IntPtr, int>(TaskbarAppId.IdReadFilter.Shared, idReadAt);
        }

        /// <summary>
        /// Takes everything queued in the inbox as one tuple of (orders, recover, release,
        /// snapshot, seq, stop), read before any reset. It then clears the one-shot parts so the
        /// same work is not handed out twice.
        /// </summary>
        internal static Tuple<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>, bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool> TakeInbox(Unit unit)
        {
            FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>> orders = inbox.OrdersStore;
            bool recover = inbox.RecoverFlag;
            FSharpOption<string> release = inbox.ReleaseText;
            FSharpOption<TaskbarAppId.Snapshot> snapshot = inbox.SnapshotValue;
            long seq = inbox.SeqNumber;
            bool stop = inbox.StopFlag;
            Tuple<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>, bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool> pendingBundle = new Tuple<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>, bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool>(orders, recover, release, snapshot, seq, stop);
            // Only orders, recover, release and snapshot are reset. seq keeps counting across
            // takes, and stop stays set once requested.
            inbox.orders = FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>.Empty;
            inbox.recover = false;
            inbox.release = null;
            inbox.snapshot = null;
            return pendingBundle;
        }

        /// <summary>
        /// True when a stop, a release text, a recovery or a snapshot is queued. Queued orders
        /// alone do not count here.
        /// </summary>
        internal static bool HasPendingWork(Unit unit)
        {
            if (!(inbox.StopFlag || inbox.ReleaseText != null || inbox.RecoverFlag))
            {
                return inbox.SnapshotValue != null;
            }
            return true;
        }

        /// <summary>
        /// Decides the worker's next wait. Some(0) means work is queued now. Some(n) is the pacing
        /// time left for pending orders. Some(-1) is returned while isHolding() is true. None means
        /// the worker reference has been cleared.
        /// </summary>
        internal static FSharpOption<int> ComputeOrderDelay(FSharpRef<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>> pending, Unit unit)
        {
            // Any queued order, recovery, release or snapshot wins over everything below, even a
            // stop request, so queued work is handed out before stopping.
            if (!(inbox.OrdersStore.TailOrNull == null && !inbox.RecoverFlag && inbox.ReleaseText == null && inbox.SnapshotValue == null))
            {
                return FSharpOption<int>.Some(0);
            }
            if (inbox.StopFlag)
            {
                // On stop, undelivered pending orders are dropped and the busy set and worker
                // reference are cleared before returning None.
                pending.contents = FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>.Empty;
                orderBusy = SetModule.Empty<IntPtr>();
                worker = null;
                return null;
            }
            if (pending.contents.TailOrNull != null)
            {
                // The remaining pace is derived from the current tick count and the time of the
                // last order rebuild.
                return FSharpOption<int>.Some(TaskbarOrderPolicy.paceRemaining(Environment.TickCount, lastOrderRebuild));
            }
            if (isHolding())
            {
                return FSharpOption<int>.Some(-1);
            }
            // No inbox work, no stop, no pending orders and not holding: the worker state is
            // cleared just as on stop, but pending is left as it is.
            orderBusy = SetModule.Empty<IntPtr>();
            worker = null;
            return null;
        }

        /// <summary>
        /// Lets the caller mutate the inbox through fill, then marks a new request by bumping seq
        /// and starts the worker. The start comes last so the worker sees the completed inbox.
        /// </summary>
        internal static void FillInbox(bool consumeRecovery, FSharpFunc<TaskbarAppId.Inbox, Unit> fill, Unit unit)
        {
            fill.Invoke(inbox);
            // A pending recovery is folded into this request only when the caller asks for it;
            // otherwise the flag waits for a later FillInbox or TryRecover.
            if (consumeRecovery && recoveryPending)
            {
                inbox.recover = true;
                recoveryPending = false;
            }
            TaskbarAppId.Inbox obj = inbox;
            long seqNumber = inbox.SeqNumber;
            // Every fill bumps the sequence by one, for example 4 becomes 5, whether or not fill
            // changed anything.
            obj.seq = seqNumber + 1L;
            start();
        }

        /// <summary>
        /// Reports whether an enabled snapshot needs fresh identity data. That is the case when
        /// monitored handles exist and the last slow id read is at least 30000 ms old, or when any
        /// recorded name change satisfies NameChangeExpired at the current tick.
        /// </summary>
        internal static bool NeedsRefresh(TaskbarAppId.Snapshot snapshot, Unit unit)
        {
            int now = Environment.TickCount;
            bool possible_identity_change;
            if (!monitored.IsEmpty)
            {
                // The subtraction is cast to uint so that wraparound of Environment.TickCount
                // still yields the elapsed time. With slowIdReadAt = int.MaxValue - 1000 and now =
                // int.MinValue + 29000, the unchecked difference wraps to 30001, which passes the
                // check.
                possible_identity_change = (uint)(now - slowIdReadAt) >= 30000u;
            }
            else
            {
                possible_identity_change = false;
            }
            // A disabled snapshot never asks for a refresh, whatever the timers say.
            if (snapshot.enabledFlag)
            {
                if (possible_identity_change)
                {
                    return true;
                }
                return MapModule.Exists<IntPtr, int>(new TaskbarAppId.NameChangeExpired(now), nameChanges);
            }
            return false;
        }

        /// <summary>
        /// Stamps the first name change seen for a monitored handle. Handles outside monitored are
        /// ignored.
        /// </summary>
        internal static void RecordNameChange(IntPtr hwnd, Unit unit)
        {
            // A handle that already has an entry keeps its original tick, so repeated changes do
            // not push back its expiry.
            if (monitored.Contains(hwnd) && !nameChanges.ContainsKey(hwnd))
            {
                nameChanges = nameChanges.Add(hwnd, Environment.TickCount);
                return;
            }
        }

        /// <summary>
        /// True exactly when a worker thread reference is held, that is, when worker is not null.
        /// </summary>
        internal static bool IsWorkerRunning(Unit unit)
        {
            int num;
            if (worker == null)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            return num == 0;
        }

        /// <summary>
        /// Clears the monitored set and both timestamp maps together so that they cannot disagree.
        /// </summary>
        internal static void ResetMonitoring(Unit unit)
        {
            monitored = SetModule.Empty<IntPtr>();
            nameChanges = MapModule.Empty<IntPtr, int>();
            idReadAt = MapModule.Empty<IntPtr, int>();
        }

        /// <summary>
        /// Only raises the flag and does not call start(). TakeInbox never clears it, and
        /// ComputeOrderDelay acts on it only once no other inbox work is queued.
        /// </summary>
        internal static void RequestStop(Unit unit)
        {
            inbox.stop = true;
        }

        internal static Thread GetWorker(Unit unit)
        {
            return worker;
        }

        /// <summary>
        /// Sets the flag that the next FillInbox with consumeRecovery, or TryRecover, turns into an
        /// inbox recovery.
        /// </summary>
        internal static void MarkRecoveryPending(Unit unit)
        {
            recoveryPending = true;
        }

        /// <summary>
        /// If a recovery is pending, queues it together with the release text "disable", clears the
        /// flag and starts the worker. Otherwise it does nothing.
        /// </summary>
        internal static void TryRecover(Unit unit)
        {
            if (recoveryPending)
            {
                inbox.recover = true;
                inbox.release = FSharpOption<string>.Some("disable");
                recoveryPending = false;
                start();
                return;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class Snapshot : IEquatable<TaskbarAppId.Snapshot>, IStructuralEquatable, IComparable<TaskbarAppId.Snapshot>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Immutable record of seven fields: enabled, groups, excluded, shared, shown, places
            /// and current. The read-only properties expose the backing fields, and equality,
            /// hashing and ordering are structural over all seven.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool enabledFlag;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groupList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpSet<IntPtr> excludedSet;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpSet<IntPtr> sharedSet;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpSet<IntPtr> shownSet;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> placeMap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Guid> currentGuid;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool enabled
            {
                [DebuggerNonUserCode]
                get
                {
                    return enabledFlag;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups
            {
                [DebuggerNonUserCode]
                get
                {
                    return groupList;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public FSharpSet<IntPtr> excluded
            {
                [DebuggerNonUserCode]
                get
                {
                    return excludedSet;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpSet<IntPtr> shared
            {
                [DebuggerNonUserCode]
                get
                {
                    return sharedSet;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpSet<IntPtr> shown
            {
                [DebuggerNonUserCode]
                get
                {
                    return shownSet;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> places
            {
                [DebuggerNonUserCode]
                get
                {
                    return placeMap;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public FSharpOption<Guid> current
            {
                [DebuggerNonUserCode]
                get
                {
                    return currentGuid;
                }
            }

            /// <summary>
            /// Stores each argument as given, with no checks or copying by this code.
            /// </summary>
            public Snapshot(bool enabled, FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> excluded, FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> places, FSharpOption<Guid> current)
            {
                enabledFlag = enabled;
                groupList = groups;
                excludedSet = excluded;
                sharedSet = shared;
                shownSet = shown;
                placeMap = places;
                currentGuid = current;
            }

            public override string ToString()
            {
                // Formats the record with the F# "%+A" pattern, which prints field names along
                // with their values.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TaskbarAppId.Snapshot, string>>(new PrintfFormat<FSharpFunc<TaskbarAppId.Snapshot, string>, Unit, string, string, TaskbarAppId.Snapshot>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders first by enabled, then by groups in list order, and hands the remaining
            /// fields to CompareSnapshots. A null argument sorts before any instance.
            /// </summary>
            public int CompareTo(TaskbarAppId.Snapshot obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num;
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        bool thisEnabled = enabledFlag;
                        bool otherEnabled = obj.enabledFlag;
                        int result;
                        // false sorts before true. For example, disabled against enabled gives -1.
                        if ((thisEnabled ? 1 : 0) < (otherEnabled ? 1 : 0))
                        {
                            result = -1;
                        }
                        else
                        {
                            result = (thisEnabled ? 1 : 0) > (otherEnabled ? 1 : 0) ? 1 : 0;
                        }
                        num = result;
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        int num2;
                        FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> thisGroups = groupList;
                        FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> otherGroups = obj.groupList;
                        // The F# list comparison is lexicographic. A list that is a prefix of the
                        // other sorts first.
                        num2 = thisGroups.CompareTo(otherGroups, comparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return TaskbarAppId.CompareSnapshots(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                // A non-Snapshot argument throws InvalidCastException; null casts to null and
                // yields 1.
                return this.CompareTo((TaskbarAppId.Snapshot)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(Snapshot), except that comp is passed down to the groups
            /// comparison and to CompareSnapshotsWithComparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                TaskbarAppId.Snapshot other = (TaskbarAppId.Snapshot)obj;
                if (this != null)
                {
                    if (other != null)
                    {
                        int num;
                        bool thisEnabled = enabledFlag;
                        bool otherEnabled = other.enabledFlag;
                        int result;
                        if ((thisEnabled ? 1 : 0) < (otherEnabled ? 1 : 0))
                        {
                            result = -1;
                        }
                        else
                        {
                            result = (thisEnabled ? 1 : 0) > (otherEnabled ? 1 : 0) ? 1 : 0;
                        }
                        num = result;
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        int num2;
                        FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> thisGroups = groupList;
                        FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> otherGroups = other.groupList;
                        num2 = thisGroups.CompareTo(otherGroups, comp);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return TaskbarAppId.CompareSnapshotsWithComparer(comp, this, other, null);
                    }
                    return 1;
                }
                if (other != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds the field hashes from current back to enabled, each step computing hash = C +
            /// (fieldHash + (hash &lt;&lt; 6) + (hash &gt;&gt; 2)). Because the order matters,
            /// equal field values in different fields still tend to hash apart.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Guid>>(comp, currentGuid) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<IntPtr, TaskbarAppIdPolicy.Place>>(comp, placeMap) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, shownSet) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, sharedSet) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, excludedSet) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (groupList.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    // enabled adds 1 or 0 in the last mixing step.
                    hash = -1640531527 + ((enabledFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses the F# generic equality comparer, so equal records as judged by
                // Equals(Snapshot) hash alike.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares fields in declaration order with comp and stops at the first mismatch. A
            /// null argument is unequal to any instance.
            /// </summary>
            public bool Equals(TaskbarAppId.Snapshot obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (enabledFlag == obj.enabledFlag)
                        {
                            FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> thisGroups = groupList;
                            FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> otherGroups = obj.groupList;
                            if (thisGroups.Equals(otherGroups, comp))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, excludedSet, obj.excludedSet))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, sharedSet, obj.sharedSet))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, shownSet, obj.shownSet))
                                        {
                                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, placeMap, obj.placeMap))
                                            {
                                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, currentGuid, obj.currentGuid);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Any object that is not a Snapshot, null included, is unequal.
                TaskbarAppId.Snapshot snapshot = obj as TaskbarAppId.Snapshot;
                if (snapshot != null)
                {
                    TaskbarAppId.Snapshot snapshot2 = snapshot;
                    return this.Equals(snapshot2, comp);
                }
                return false;
            }

            /// <summary>
            /// Same field-by-field check as the comparer overload, but it uses F#
            /// equivalence-relation equality for each field.
            /// </summary>
            public bool Equals(TaskbarAppId.Snapshot obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (enabledFlag == obj.enabledFlag)
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(groupList, obj.groupList))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(excludedSet, obj.excludedSet))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(sharedSet, obj.sharedSet))
                                    {
                                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(shownSet, obj.shownSet))
                                        {
                                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(placeMap, obj.placeMap))
                                            {
                                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(currentGuid, obj.currentGuid);
                                            }
                                            return false;
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public sealed override bool Equals(object obj)
            {
                // Object overload used by collections. A non-Snapshot or null argument gives
                // false.
                TaskbarAppId.Snapshot snapshot = obj as TaskbarAppId.Snapshot;
                if (snapshot != null)
                {
                    return this.Equals(snapshot);
                }
                return false;
            }
        }

        /// <summary>
        /// Key: pid + fmtid.
        /// </summary>
        [Serializable]
        [Struct]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        internal partial struct PropertyKey : IEquatable<TaskbarAppId.PropertyKey>, IStructuralEquatable, IComparable<TaskbarAppId.PropertyKey>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Compared before pid in ordering and equality. The constructor always sets it to the
            /// same fixed Guid.
            /// </summary>
            internal Guid format;

            /// <summary>
            /// Compared as an unsigned value, so large pids sort after small ones.
            /// </summary>
            internal uint pid;

            /// <summary>
            /// Orders by format first and then by pid.
            /// </summary>
            public int CompareTo(TaskbarAppId.PropertyKey obj)
            {
                int new_item = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, this.format, obj.format);
                if (new_item < 0)
                {
                    return new_item;
                }
                if (new_item > 0)
                {
                    return new_item;
                }
                uint num = this.pid;
                uint num2 = obj.pid;
                // Unsigned comparison: pid 0xFFFFFFFF sorts after pid 1, where a signed view would
                // reverse them.
                if (num < num2)
                {
                    return -1;
                }
                return (num > num2) ? 1 : 0;
            }

            public int CompareTo(object obj)
            {
                // Unboxes obj: null throws NullReferenceException, and another type throws
                // InvalidCastException.
                return this.CompareTo((TaskbarAppId.PropertyKey)obj);
            }

            /// <summary>
            /// Same ordering, but the Guids are compared with comp instead of the generic comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                TaskbarAppId.PropertyKey other = (TaskbarAppId.PropertyKey)obj;
                int new_item = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, this.format, other.format);
                if (new_item < 0)
                {
                    return new_item;
                }
                if (new_item > 0)
                {
                    return new_item;
                }
                uint num = this.pid;
                uint num2 = other.pid;
                if (num < num2)
                {
                    return -1;
                }
                return (num > num2) ? 1 : 0;
            }

            /// <summary>
            /// Mixes pid first and then format, with the same step used in Snapshot. Equal keys
            /// therefore always hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int output = 0;
                // The uint pid is reinterpreted as int, so values above int.MaxValue enter the mix
                // as negative numbers.
                output = -1640531527 + ((int)pid + (output << 6) + (output >> 2));
                output = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, this.format) + (output << 6) + (output >> 2));
                return output;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only when the format Guids match under comp and the pids are identical.
            /// </summary>
            internal bool Equals(TaskbarAppId.PropertyKey obj, IEqualityComparer comp)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, this.format, obj.format))
                {
                    return this.pid == obj.pid;
                }
                return false;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // A boxed value of any other type is unequal rather than an error.
                if (obj is TaskbarAppId.PropertyKey)
                {
                    TaskbarAppId.PropertyKey propertyKey = (TaskbarAppId.PropertyKey)obj;
                    return Equals(propertyKey, comp);
                }
                return false;
            }

            /// <summary>
            /// Every key built here shares the same format Guid, so keys from this constructor
            /// differ only by pid.
            /// </summary>
            public PropertyKey(uint pid)
            {
                format = new Guid("9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3");
                this.pid = pid;
            }

            /// <summary>
            /// Non-comparer equality: format first, then pid.
            /// </summary>
            public bool Equals(TaskbarAppId.PropertyKey obj)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(this.format, obj.format))
                {
                    return this.pid == obj.pid;
                }
                return false;
            }
        }
    }
}
