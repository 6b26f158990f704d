/*
 * Provides structural hashing and equality for Qualerel.SettingsRec, and per-window lane
 * bookkeeping for a Qualerel.FollowerPlacementQueue. The equality helpers form chains. Each checks
 * a run of fields in order, returns false at the first mismatch and hands the remaining fields to
 * the next helper, so the chain entered at AreTabFieldsEqual compares the same fields
 * GetSettingsHashCode mixes. On the placement side, ScheduleMove stores one pending continuation
 * per window handle and marks the lane as draining. TakePendingAction hands that continuation out
 * until none is left, and the cancel helpers call bump and drop whatever is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace EventBindings
{
internal static class SettingsComparer {
    /// <summary>
    /// Folds the fields into one int. Each step adds a fixed constant, the field's hash and (num
    /// &lt;&lt; 6) + (num &gt;&gt; 2) of the running value, so the order of the steps changes the
    /// result. Booleans count as 1 or 0 and a null reference field as 0. mvh is added as is, and
    /// only tabAppearance and mup..mus go through comp. For the first step with mvn true, num
    /// becomes -1640531527 + 1 + 0 = -1640531526. Overflow wraps in C#'s default unchecked context.
    /// </summary>
    internal static int GetSettingsHashCode(IEqualityComparer comp, Qualerel.SettingsRec @this, Unit unitVar)
    {
        int num = 0;
        num = -1640531527 + (@this.mvn ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvm?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvl ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvk ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvj ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvi ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + @this.mvh + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvg?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvf?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mve?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvd?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvc?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mvb ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mva ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.muz ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.muy ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.mux ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.muw ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.muv ? 1 : 0) + ((num << 6) + (num >> 2));
        num = -1640531527 + @this.tabAppearance.GetHashCode(comp) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.version?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        // mus..mup go through F#'s generic hashing with comp, matching the comparer-based equality
        // AreTabFieldsEqual applies to the same four fields.
        num = -1640531527 + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.mus) + ((num << 6) + (num >> 2));
        num = -1640531527 + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.mur) + ((num << 6) + (num >> 2));
        num = -1640531527 + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.muq) + ((num << 6) + (num >> 2));
        num = -1640531527 + HashCompare.GenericHashWithComparerIntrinsic(comp, @this.mup) + ((num << 6) + (num >> 2));
        num = -1640531527 + (@this.muo?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2));
        return num;
    }

    /// <summary>
    /// Last link of the chain started at AreTabFieldsEqual; it compares mvf through mvn. The static
    /// string.Equals is used, so two null strings count as equal and a null never throws.
    /// </summary>
    internal static bool AreLayoutFieldsEqual(Qualerel.SettingsRec @this, Qualerel.SettingsRec obj, Unit unitVar)
    {
        if (string.Equals(@this.mvf, obj.mvf))
        {
            if (string.Equals(@this.mvg, obj.mvg))
            {
                if (@this.mvh == obj.mvh)
                {
                    if (@this.mvi == obj.mvi)
                    {
                        if (@this.mvj == obj.mvj)
                        {
                            if (@this.mvk == obj.mvk)
                            {
                                if (@this.mvl == obj.mvl)
                                {
                                    if (string.Equals(@this.mvm, obj.mvm))
                                        return @this.mvn == obj.mvn;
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
        return false;
    }

    /// <summary>
    /// Middle link of the full chain: it checks muw..mvb, then mvc, mvd and mve. Only when all of
    /// them match does it defer to AreLayoutFieldsEqual for the rest. The unit argument is ignored
    /// and passed on as null.
    /// </summary>
    internal static bool AreGeometryFieldsEqual(Qualerel.SettingsRec @this, Qualerel.SettingsRec obj, Unit unitVar)
    {
        if (@this.muw == obj.muw)
        {
            if (@this.mux == obj.mux)
            {
                if (@this.muy == obj.muy)
                {
                    if (@this.muz == obj.muz)
                    {
                        if (@this.mva == obj.mva)
                        {
                            if (@this.mvb == obj.mvb)
                            {
                                if (string.Equals(@this.mvc, obj.mvc))
                                {
                                    if (string.Equals(@this.mvd, obj.mvd))
                                    {
                                        if (string.Equals(@this.mve, obj.mve))
                                            return AreLayoutFieldsEqual(@this, obj, null);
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
            return false;
        }
        return false;
    }

    /// <summary>
    /// Entry point of the full equality chain: it checks muo, mup..mus through comp, version,
    /// tabAppearance with the same comparer, then muv, before moving to AreGeometryFieldsEqual. The
    /// three links together cover exactly the fields GetSettingsHashCode hashes, so records judged
    /// equal here also hash equally, as long as comp hashes and compares consistently.
    /// </summary>
    internal static bool AreTabFieldsEqual(Qualerel.SettingsRec @this, Qualerel.SettingsRec obj, IEqualityComparer comp, Unit unitVar)
    {
        if (string.Equals(@this.muo, obj.muo))
        {
            if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.mup, obj.mup))
            {
                if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.muq, obj.muq))
                {
                    if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.mur, obj.mur))
                    {
                        if (HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this.mus, obj.mus))
                        {
                            if (string.Equals(@this.version, obj.version))
                            {
                                Qualerel.TabAppearanceInfo tabAppearanceInfo = @this.tabAppearance;
                                Qualerel.TabAppearanceInfo other = obj.tabAppearance;
                                if (tabAppearanceInfo.Equals(other, comp))
                                {
                                    if (@this.muv == obj.muv)
                                        return AreGeometryFieldsEqual(@this, obj, null);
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
        return false;
    }

    /// <summary>
    /// Ends the chain begun by AreFlagFieldsEqual. It matches AreLayoutFieldsEqual with an extra
    /// mve check in front, because the flag chain stops at mvd.
    /// </summary>
    internal static bool AreNameFieldsEqual(Qualerel.SettingsRec @this, Qualerel.SettingsRec obj, Unit unitVar)
    {
        if (string.Equals(@this.mve, obj.mve))
        {
            if (string.Equals(@this.mvf, obj.mvf))
            {
                if (string.Equals(@this.mvg, obj.mvg))
                {
                    if (@this.mvh == obj.mvh)
                    {
                        if (@this.mvi == obj.mvi)
                        {
                            if (@this.mvj == obj.mvj)
                            {
                                if (@this.mvk == obj.mvk)
                                {
                                    if (@this.mvl == obj.mvl)
                                    {
                                        if (string.Equals(@this.mvm, obj.mvm))
                                            return @this.mvn == obj.mvn;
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
            return false;
        }
        return false;
    }

    /// <summary>
    /// A second chain covering muv..mvn without the comparer-based fields, so it ignores muo..tabAppearance
    /// entirely.
    /// </summary>
    internal static bool AreFlagFieldsEqual(Qualerel.SettingsRec @this, Qualerel.SettingsRec obj, Unit unitVar)
    {
        if (@this.muv == obj.muv)
        {
            if (@this.muw == obj.muw)
            {
                if (@this.mux == obj.mux)
                {
                    if (@this.muy == obj.muy)
                    {
                        if (@this.muz == obj.muz)
                        {
                            if (@this.mva == obj.mva)
                            {
                                if (@this.mvb == obj.mvb)
                                {
                                    if (string.Equals(@this.mvc, obj.mvc))
                                    {
                                        // mve is left to AreNameFieldsEqual here, whereas
                                        // AreGeometryFieldsEqual checks it itself.
                                        if (string.Equals(@this.mvd, obj.mvd))
                                            return AreNameFieldsEqual(@this, obj, null);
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
            return false;
        }
        return false;
    }
}

internal static partial class FollowerPlacement {
    /// <summary>
    /// True only when a lane exists for hwnd and its stamp equals revision. An unknown handle
    /// counts as not current.
    /// </summary>
    internal static bool IsRevisionCurrent(Qualerel.FollowerPlacementQueue a, long revision, IntPtr hwnd, Unit unitVar0)
    {
        Qualerel.FollowerLane followerLane = null;
        if (a.lanes.TryGetValue(hwnd, out followerLane))
            return followerLane.stamp == revision;
        return false;
    }

    /// <summary>
    /// Reports the lane's draining flag, which ScheduleMove sets and TakePendingAction clears;
    /// false for an unknown handle.
    /// </summary>
    internal static bool IsLaneMarked(Qualerel.FollowerPlacementQueue a, IntPtr hwnd, Unit unitVar0)
    {
        Qualerel.FollowerLane followerLane = null;
        if (a.lanes.TryGetValue(hwnd, out followerLane))
            return followerLane.draining;
        return false;
    }

    /// <summary>
    /// Calls bump and drops the pending action but leaves draining alone, so the next
    /// TakePendingAction on this lane returns None and clears the flag. Does nothing when hwnd has
    /// no lane.
    /// </summary>
    internal static void CancelPending(Qualerel.FollowerPlacementQueue a, IntPtr hwnd, Unit unitVar0)
    {
        Qualerel.FollowerLane followerLane = null;
        if (a.lanes.TryGetValue(hwnd, out followerLane))
        {
            long num = a.bump(followerLane);
            followerLane.pending = null;
            return;
        }
    }

    /// <summary>
    /// Applies CancelPending's steps to every lane in the dictionary; lanes are not removed and
    /// their draining flags stay as they were.
    /// </summary>
    internal static void CancelAll(Qualerel.FollowerPlacementQueue a, Unit unitVar0)
    {
        Dictionary<IntPtr, Qualerel.FollowerLane>.ValueCollection values = a.lanes.Values;
        Dictionary<IntPtr, Qualerel.FollowerLane>.ValueCollection.Enumerator enumerator = values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Qualerel.FollowerLane followerLane = enumerator.Current;
                long num = a.bump(followerLane);
                followerLane.pending = null;
            }
        }
        finally
        {
            // The struct enumerator is disposed even if bump throws partway through the loop.
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Gets the lane through lane, bumps it and clears any pending action, returning the lane with
    /// draining unchanged.
    /// </summary>
    internal static Qualerel.FollowerLane TakeLane(Qualerel.FollowerPlacementQueue a, IntPtr hwnd, Unit unitVar0)
    {
        Qualerel.FollowerLane followerLane = a.lane(hwnd);
        long num = a.bump(followerLane);
        followerLane.pending = null;
        return followerLane;
    }

    /// <summary>
    /// The revision check through IsCurrent runs first, and the native calls run only if it passes.
    /// Matching process and thread ids on top of IsWindow rejects a handle that still names a live
    /// window now owned by a different process or thread.
    /// </summary>
    internal static bool IsWindowCurrent(Qualerel.FollowerPlacementQueue @this, IntPtr hwnd, long revision, int pid, int tid, Unit unitVar0)
    {
        if (@this.IsCurrent(hwnd, revision) && Qualerel.NativeWindowApi.IsWindow(hwnd) && Qualerel.WindowProcessInfo.GetWindowProcessId(hwnd) == pid)
            return Qualerel.WindowProcessInfo.GetWindowThreadId(hwnd) == tid;
        return false;
    }

    /// <summary>
    /// Queues the newest placement for hwnd, overwriting any earlier pending action so only the
    /// latest request per window survives. The bool is true only when the lane was not already
    /// draining, which tells the caller to start a drain. For example, two calls before any drain
    /// return true then false, and the second continuation replaces the first. The long is the
    /// revision from bump that the continuation carries.
    /// </summary>
    internal static System.Tuple<Qualerel.FollowerLane, bool, long> ScheduleMove(
        Qualerel.FollowerPlacementQueue @this, Qualerel.Rect sourceBounds, IntPtr source, FSharpFunc<long, Unit> refused,
        bool maximized, IntPtr hwnd, Qualerel.Rect bounds, uint dpi, IntPtr monitor, int pid, int tid, Unit unitVar0)
    {
        Qualerel.FollowerLane followerLane = @this.lane(hwnd);
        long num = @this.bump(followerLane);
        // The continuation captures every argument along with num, the revision for this request.
        FSharpFunc<Unit, Unit> ct = new PlacementContinuation(@this, sourceBounds, source, refused, maximized, hwnd, bounds, dpi, monitor, pid, tid, num);
        var pair = new System.Tuple<long, FSharpFunc<Unit, Unit>>(num, ct);
        followerLane.pending = FSharpOption<System.Tuple<long, FSharpFunc<Unit, Unit>>>.Some(pair);
        // Read before draining is set, so flag reflects the state from before this call.
        bool flag = !followerLane.draining;
        followerLane.draining = true;
        return new System.Tuple<Qualerel.FollowerLane, bool, long>(followerLane, flag, num);
    }

    /// <summary>
    /// Pops the pending action for a drain loop. When nothing is pending, it clears draining and
    /// returns None (null), so the next ScheduleMove reports that a new drain must start. Otherwise
    /// it clears pending and leaves draining set.
    /// </summary>
    internal static FSharpOption<System.Tuple<long, FSharpFunc<Unit, Unit>>> TakePendingAction(Qualerel.FollowerLane item, Unit unitVar0)
    {
        FSharpOption<System.Tuple<long, FSharpFunc<Unit, Unit>>> fSharpOption = item.pending;
        if (fSharpOption == null)
        {
            item.draining = false;
            return null;
        }
        FSharpOption<System.Tuple<long, FSharpFunc<Unit, Unit>>> fSharpOption2 = fSharpOption;
        System.Tuple<long, FSharpFunc<Unit, Unit>> value = fSharpOption2.Value;
        item.pending = null;
        return FSharpOption<System.Tuple<long, FSharpFunc<Unit, Unit>>>.Some(value);
    }

    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal static class TimingReporter {
        /// <summary>
        /// Discards name and ms; a call has no effect.
        /// </summary>
        internal static void Invoke(string name, double ms) {
        }
    }

    /// <summary>
    /// Holds the values a placement was scheduled with, so the validity test can run later; Invoke
    /// passes them unchanged to IsWindowCurrent.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class WindowValidityCheck {
        public Qualerel.FollowerPlacementQueue @this;

        public IntPtr Hwnd;

        public long revision;

        public int pid;

        public int ThreadId;

        internal bool Invoke() {
            return IsWindowCurrent(@this, Hwnd, revision, pid, ThreadId, null);
        }
    }

    /// <summary>
    /// Closure that runs drain on a captured lane; Invoke ignores its object argument.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class DrainAction {
        public Qualerel.FollowerPlacementQueue @this;

        public Qualerel.FollowerLane item;

        internal void Invoke(object _arg1) {
            @this.drain(item);
        }
    }

    [global::System.Serializable]
    internal sealed partial class PlacementContinuation : FSharpFunc<Unit, Unit> {
        /// <summary>
        /// These fields are filled one for one from ScheduleMove's parameters.
        /// </summary>
        public Qualerel.FollowerPlacementQueue @this;

        public Qualerel.Rect sourceBounds;

        public IntPtr source;

        public FSharpFunc<long, Unit> refused;

        public bool maximized;

        public IntPtr Hwnd;

        public Qualerel.Rect bounds;

        public uint dpi;

        public IntPtr monitor;

        public int pid;

        public int ThreadId;

        /// <summary>
        /// The revision ScheduleMove got from bump for this request. The same value is stored
        /// beside this object in the lane's pending slot and returned to the caller.
        /// </summary>
        public long revision;
    }
}
}
