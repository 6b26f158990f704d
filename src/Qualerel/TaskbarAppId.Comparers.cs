/*
 * Supplies the ordering, equality and hashing for Snapshot, Held, Given and Unpinning values, plus
 * observeDisabled, which posts a snapshot while holding is active and the desktop reading has
 * changed. Each compare method walks fields in a fixed order and returns at the first nonzero
 * result, so earlier fields dominate later ones. The WithComparer variants keep the same field
 * order but pass the caller's IComparer down to the F# generic helpers at the bottom of the class.
 * Equality methods return false at the first differing field, and both hash methods fold fields
 * with the same combine step. The trailing Unit parameters are never read, and callers pass null
 * for them.
 */
using System;
using EventBindings;
using System.Collections;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  public static partial class TaskbarAppId
  {
    /// <summary>
    /// Reads the current desktop and ends early when the reading would repeat the last posted one.
    /// Otherwise it publishes a snapshot whose list and three sets are empty, whose place map comes
    /// from the windows callback, and whose desktop is the new reading. The windows callback runs
    /// only on the publish path, after both early returns.
    /// </summary>
    public static void observeDisabled(FSharpFunc<Unit, FSharpList<IntPtr>> windows)
    {
      // Nothing is read or published unless isHolding() returns true.
      if (!isHolding())
      {
        return;
      }
      // found ends in one of three states: Some of an empty GUID when probing isn't supported,
      // Some of the read id when the read succeeds, and None when a supported read fails. Because
      // the unsupported case is still a Some, it stays distinct from a failed read.
      FSharpOption<Guid> found;
      if (!DesktopProbe.IsSupported)
      {
        found = FSharpOption<Guid>.Some(Guid.Empty);
      }
      else if (DesktopProbe.TryReadCurrentDesktopId(out Guid identity))
      {
        found = FSharpOption<Guid>.Some(identity);
      }
      else
      {
        // F# represents None as null, so the Equals check below treats this value as None.
        found = null;
      }
      FSharpOption<Guid> posted = found;
      // While IsSaving is set, which is read through Volatile.Read, the duplicate check is skipped
      // and the snapshot is always published. Otherwise Bind extracts the desktop from lastPosted
      // through SnapshotDesktopGetter and yields None if lastPosted is None. If that desktop
      // equals posted, the call returns without publishing. For example, no prior snapshot (None)
      // and a failed read (None) give Equals(null, null) == true, so nothing is posted.
      if (
        !Volatile.Read(ref AppRuntime.TaskbarAppIdStore.IsSaving) &&
        Equals(
          OptionModule.Bind<Snapshot, Guid>(SnapshotDesktopGetter.Instance, lastPosted),
          posted))
      {
        return;
      }
      // WindowPlaceMapper turns each handle from windows() into a (handle, place) pair, and
      // MapModule.OfList builds the map from these pairs. If a handle appears twice, the later
      // pair wins. The callback is invoked with null, which is how the F# unit value is passed.
      publish(new Snapshot(
        false,
        FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>>.Empty,
        SetModule.Empty<IntPtr>(),
        SetModule.Empty<IntPtr>(),
        SetModule.Empty<IntPtr>(),
        MapModule.OfList<IntPtr, TaskbarAppIdPolicy.Place>(ListModule.Map<IntPtr, Tuple<IntPtr, TaskbarAppIdPolicy.Place>>(
          WindowPlaceMapper.Instance,
          windows.Invoke(null))),
        posted));
    }

    /// <summary>
    /// Orders snapshots lexicographically by heldSet, sharedSet, shownSet, placeMap and finally
    /// currentGuid, and returns the first nonzero result. F# generic comparison compares sets by
    /// their sorted contents, so {1,2} sorts before {1,3}. Only these five fields are read.
    /// </summary>
    internal static int CompareSnapshots(Snapshot @this, Snapshot obj, Unit unitVar)
    {
      int byHeld = CompareTo(@this.heldSet,
            obj.heldSet);
      // Both the < 0 and > 0 branches return the value unchanged, so only an exact 0 falls through
      // to the next field. The same shape repeats in every compare method below.
      if (byHeld < 0)
      {
        return byHeld;
      }
      if (byHeld > 0)
      {
        return byHeld;
      }
      int byShared = CompareTo(@this.sharedSet,
            obj.sharedSet);
      if (byShared < 0)
      {
        return byShared;
      }
      if (byShared > 0)
      {
        return byShared;
      }
      int byShown = CompareTo(@this.shownSet,
            obj.shownSet);
      if (byShown < 0)
      {
        return byShown;
      }
      if (byShown > 0)
      {
        return byShown;
      }
      int byPlace = CompareTo(@this.placeMap,
            obj.placeMap);
      if (byPlace < 0)
      {
        return byPlace;
      }
      if (byPlace > 0)
      {
        return byPlace;
      }
      // currentGuid is the final tie-breaker, and its result is returned as is.
      return CompareTo(@this.currentGuid,
            obj.currentGuid);
    }

    /// <summary>
    /// Uses the same field order as CompareSnapshots, but every step receives comp. A
    /// caller-supplied comparer therefore governs how the set, map and desktop contents are
    /// compared.
    /// </summary>
    internal static int CompareSnapshotsWithComparer(IComparer comp, Snapshot @this, Snapshot objTemp, Unit unitVar)
    {
      int byHeld = CompareTo(comp, @this.heldSet,
            objTemp.heldSet);
      if (byHeld < 0)
      {
        return byHeld;
      }
      if (byHeld > 0)
      {
        return byHeld;
      }
      int byShared = CompareTo(comp, @this.sharedSet,
            objTemp.sharedSet);
      if (byShared < 0)
      {
        return byShared;
      }
      if (byShared > 0)
      {
        return byShared;
      }
      int byShown = CompareTo(comp, @this.shownSet,
            objTemp.shownSet);
      if (byShown < 0)
      {
        return byShown;
      }
      if (byShown > 0)
      {
        return byShown;
      }
      int byPlace = CompareTo(comp, @this.placeMap,
            objTemp.placeMap);
      if (byPlace < 0)
      {
        return byPlace;
      }
      if (byPlace > 0)
      {
        return byPlace;
      }
      return CompareTo(comp, @this.currentGuid,
            objTemp.currentGuid);
    }

    /// <summary>
    /// This is the second half of the Held ordering, called from CompareHeld with n holding the
    /// PinIssuedFlag result. CompareHeld only passes 0 or 1 here. A positive n is returned at once;
    /// n = 0 continues through PinAtTime, LostDesktopId, LostAttempts and LostRejectedAtTime.
    /// </summary>
    internal static int CompareHeldFrom(Held @this, Held obj, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int leftAt = @this.PinAtTime;
      int rightAt = obj.PinAtTime;
      int byPinAt;
      // Explicit branches give -1, 0 or 1 without subtraction. This means extreme values, such as
      // int.MinValue against 1, can't overflow into the wrong sign.
      if (leftAt < rightAt)
      {
        byPinAt = -1;
      }
      else if (leftAt > rightAt)
      {
        byPinAt = 1;
      }
      else
      {
        byPinAt = 0;
      }
      if (byPinAt < 0)
      {
        return byPinAt;
      }
      if (byPinAt > 0)
      {
        return byPinAt;
      }
      int byLostDesktop = CompareTo(@this.LostDesktopId,
            obj.LostDesktopId);
      if (byLostDesktop < 0)
      {
        return byLostDesktop;
      }
      if (byLostDesktop > 0)
      {
        return byLostDesktop;
      }
      // LostAttempts uses the same overflow-free three-way pattern as PinAtTime.
      int leftLost = @this.LostAttempts;
      int rightLost = obj.LostAttempts;
      int byLost;
      if (leftLost < rightLost)
      {
        byLost = -1;
      }
      else if (leftLost > rightLost)
      {
        byLost = 1;
      }
      else
      {
        byLost = 0;
      }
      if (byLost < 0)
      {
        return byLost;
      }
      if (byLost > 0)
      {
        return byLost;
      }
      // LostRejectedAtTime is the last tie-breaker, so two Held values compare as 0 only when
      // every field read along the chain ties.
      return CompareTo(@this.LostRejectedAtTime,
            obj.LostRejectedAtTime);
    }

    /// <summary>
    /// Orders Held values by OriginalId, then ItemId, PinPendingFlag and PinIssuedFlag, and hands
    /// off to CompareHeldFrom for the rest. PolicyEntry is not read by this ordering.
    /// </summary>
    internal static int CompareHeld(Held @this, Held obj, Unit unitVar)
    {
      int byOriginal = CompareTo(@this.OriginalId,
            obj.OriginalId);
      if (byOriginal < 0)
      {
        return byOriginal;
      }
      if (byOriginal > 0)
      {
        return byOriginal;
      }
      // Ordinal comparison compares UTF-16 code units. So "B" sorts before "a", and a null ItemId
      // sorts before any string.
      int byItem = string.CompareOrdinal(@this.ItemId,
            obj.ItemId);
      if (byItem < 0)
      {
        return byItem;
      }
      if (byItem > 0)
      {
        return byItem;
      }
      bool left = @this.PinPendingFlag;
      bool right = obj.PinPendingFlag;
      int byPending;
      // Booleans map to 0 and 1, so false sorts before true.
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byPending = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byPending = 1;
      }
      else
      {
        byPending = 0;
      }
      if (byPending < 0)
      {
        return byPending;
      }
      if (byPending > 0)
      {
        return byPending;
      }
      left = @this.PinIssuedFlag;
      right = obj.PinIssuedFlag;
      int byIssued;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byIssued = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byIssued = 1;
      }
      else
      {
        byIssued = 0;
      }
      // Only the negative case returns here. A result of 0 or 1 is passed on as n, and
      // CompareHeldFrom either returns the positive value or continues with the later fields.
      if (byIssued < 0)
      {
        return byIssued;
      }
      return CompareHeldFrom(@this, obj, byIssued, null);
    }

    /// <summary>
    /// This is the comparer-aware twin of CompareHeldFrom. It uses the same field order, with comp
    /// passed to the LostDesktopId and LostRejectedAtTime compares.
    /// </summary>
    internal static int CompareHeldFromWithComparer(IComparer comp, Held @this, Held objTemp, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int leftAt = @this.PinAtTime;
      int rightAt = objTemp.PinAtTime;
      int byPinAt;
      if (leftAt < rightAt)
      {
        byPinAt = -1;
      }
      else if (leftAt > rightAt)
      {
        byPinAt = 1;
      }
      else
      {
        byPinAt = 0;
      }
      if (byPinAt < 0)
      {
        return byPinAt;
      }
      if (byPinAt > 0)
      {
        return byPinAt;
      }
      int byLostDesktop = CompareTo(comp, @this.LostDesktopId,
            objTemp.LostDesktopId);
      if (byLostDesktop < 0)
      {
        return byLostDesktop;
      }
      if (byLostDesktop > 0)
      {
        return byLostDesktop;
      }
      int leftLost = @this.LostAttempts;
      int rightLost = objTemp.LostAttempts;
      int byLost;
      if (leftLost < rightLost)
      {
        byLost = -1;
      }
      else if (leftLost > rightLost)
      {
        byLost = 1;
      }
      else
      {
        byLost = 0;
      }
      if (byLost < 0)
      {
        return byLost;
      }
      if (byLost > 0)
      {
        return byLost;
      }
      return CompareTo(comp, @this.LostRejectedAtTime,
            objTemp.LostRejectedAtTime);
    }

    /// <summary>
    /// This is the comparer-aware twin of CompareHeld. It passes comp to the OriginalId compare and
    /// ends in CompareHeldFromWithComparer.
    /// </summary>
    internal static int CompareHeldWithComparer(IComparer comp, Held @this, Held objTemp, Unit unitVar)
    {
      int byOriginal = CompareTo(comp, @this.OriginalId,
            objTemp.OriginalId);
      if (byOriginal < 0)
      {
        return byOriginal;
      }
      if (byOriginal > 0)
      {
        return byOriginal;
      }
      int byItem = string.CompareOrdinal(@this.ItemId,
            objTemp.ItemId);
      if (byItem < 0)
      {
        return byItem;
      }
      if (byItem > 0)
      {
        return byItem;
      }
      bool left = @this.PinPendingFlag;
      bool right = objTemp.PinPendingFlag;
      int byPending;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byPending = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byPending = 1;
      }
      else
      {
        byPending = 0;
      }
      if (byPending < 0)
      {
        return byPending;
      }
      if (byPending > 0)
      {
        return byPending;
      }
      left = @this.PinIssuedFlag;
      right = objTemp.PinIssuedFlag;
      int byIssued;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byIssued = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byIssued = 1;
      }
      else
      {
        byIssued = 0;
      }
      if (byIssued < 0)
      {
        return byIssued;
      }
      return CompareHeldFromWithComparer(comp, @this, objTemp, byIssued, null);
    }

    /// <summary>
    /// Folds the Held fields into one int. It starts from 0 and runs from LostRejectedAtTime back
    /// to PolicyEntry, so PolicyEntry is mixed in last. Each step computes C + (fieldHash + (hash
    /// &lt;&lt; 6) + (hash &gt;&gt; 2)) with C = -1640531527, and in C#'s default unchecked context
    /// any overflow wraps. For example, the first step yields C + h(LostRejectedAtTime), because
    /// both shifts of 0 are 0.
    /// </summary>
    internal static int HashHeld(IEqualityComparer comp, Held @this, Unit unitVar)
    {
      int hash = 0;
      hash = -1640531527 + (GetHashCode(comp,
            @this.LostRejectedAtTime) + ((hash << 6) + (hash >> 2)));
      // Integer fields contribute their raw value, while the bools below contribute 0 or 1.
      hash = -1640531527 + (@this.LostAttempts + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (GetHashCode(comp,
            @this.LostDesktopId) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.PinAtTime + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.PinIssuedFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.PinPendingFlag ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      // ItemId is hashed with string.GetHashCode rather than through comp. A null id contributes 0
      // instead of throwing.
      int seed = -1640531527;
      string itemId = @this.ItemId;
      int itemHash;
      if (itemId == null)
      {
        itemHash = 0;
      }
      else
      {
        itemHash = itemId.GetHashCode();
      }
      hash = seed + (itemHash + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (GetHashCode(comp,
            @this.OriginalId) + ((hash << 6) + (hash >> 2)));
      // PolicyEntry supplies its own comparer-aware hash.
      hash = -1640531527 + (@this.PolicyEntry.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    /// <summary>
    /// Checks every Held field, PolicyEntry first and LostRejectedAtTime last, and returns false at
    /// the first mismatch. There is no null guard, so obj must be non-null; EqualsHeld is the
    /// variant that handles a null obj.
    /// </summary>
    internal static bool EqualsHeldWithComparer(Held @this, Held obj, IEqualityComparer comp, Unit unitVar)
    {
      TaskbarAppIdPolicy.Written entry = @this.PolicyEntry;
      TaskbarAppIdPolicy.Written otherEntry = obj.PolicyEntry;
      if (!entry.Equals(otherEntry, comp))
      {
        return false;
      }
      if (!Equality(@this.OriginalId, obj.OriginalId, comp))
      {
        return false;
      }
      // string.Equals is ordinal and case-sensitive, and two null ids count as equal.
      if (!string.Equals(@this.ItemId, obj.ItemId))
      {
        return false;
      }
      if (!(@this.PinPendingFlag == obj.PinPendingFlag))
      {
        return false;
      }
      if (!(@this.PinIssuedFlag == obj.PinIssuedFlag))
      {
        return false;
      }
      if (!(@this.PinAtTime == obj.PinAtTime))
      {
        return false;
      }
      if (!Equality(@this.LostDesktopId,
            obj.LostDesktopId, comp))
      {
        return false;
      }
      if (!(@this.LostAttempts == obj.LostAttempts))
      {
        return false;
      }
      return Equality(@this.LostRejectedAtTime,
            obj.LostRejectedAtTime, comp);
    }

    /// <summary>
    /// Checks the same fields in the same order as EqualsHeldWithComparer, but with default
    /// equality. PolicyEntry.Equals is called without a comparer, and the wrapped fields use the
    /// equivalence-relation form of F# generic equality. A null obj gives false before any field is
    /// read.
    /// </summary>
    internal static bool EqualsHeld(Held @this, Held obj, Unit unitVar)
    {
      if (obj == null)
      {
        return false;
      }
      TaskbarAppIdPolicy.Written entry = @this.PolicyEntry;
      TaskbarAppIdPolicy.Written otherEntry = obj.PolicyEntry;
      if (!entry.Equals(otherEntry))
      {
        return false;
      }
      if (!Equality(@this.OriginalId, obj.OriginalId))
      {
        return false;
      }
      if (!string.Equals(@this.ItemId, obj.ItemId))
      {
        return false;
      }
      if (!(@this.PinPendingFlag == obj.PinPendingFlag))
      {
        return false;
      }
      if (!(@this.PinIssuedFlag == obj.PinIssuedFlag))
      {
        return false;
      }
      if (!(@this.PinAtTime == obj.PinAtTime))
      {
        return false;
      }
      if (!Equality(@this.LostDesktopId, obj.LostDesktopId))
      {
        return false;
      }
      if (!(@this.LostAttempts == obj.LostAttempts))
      {
        return false;
      }
      return Equality(@this.LostRejectedAtTime, obj.LostRejectedAtTime);
    }

    /// <summary>
    /// This is the tail of the Given ordering: Paused, then Confirmed, ReturnObservation and Slow,
    /// with false before true for the flags. The last step returns -1, 0 or 1 directly rather than
    /// testing a stored value.
    /// </summary>
    internal static int CompareGivenTail(Given @this, Given obj, Unit unitVar)
    {
      bool left = @this.Paused;
      bool right = obj.Paused;
      int byPaused;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byPaused = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byPaused = 1;
      }
      else
      {
        byPaused = 0;
      }
      if (byPaused < 0)
      {
        return byPaused;
      }
      if (byPaused > 0)
      {
        return byPaused;
      }
      left = @this.Confirmed;
      right = obj.Confirmed;
      int byConfirmed;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byConfirmed = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byConfirmed = 1;
      }
      else
      {
        byConfirmed = 0;
      }
      if (byConfirmed < 0)
      {
        return byConfirmed;
      }
      if (byConfirmed > 0)
      {
        return byConfirmed;
      }
      int byReturn = CompareTo(@this.ReturnObservation,
            obj.ReturnObservation);
      if (byReturn < 0)
      {
        return byReturn;
      }
      if (byReturn > 0)
      {
        return byReturn;
      }
      left = @this.Slow;
      right = obj.Slow;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        return -1;
      }
      return (left ? 1 : 0) > (right ? 1 : 0) ? 1 : 0;
    }

    /// <summary>
    /// Orders Given values by At, then Rebuilt2 and Retried, and defers to CompareGivenTail for the
    /// rest. Desktop and PolicyEntry are read by equality and hashing but not by this ordering.
    /// </summary>
    internal static int CompareGiven(Given @this, Given obj, Unit unitVar)
    {
      int leftAt = @this.At;
      int rightAt = obj.At;
      int byAt;
      if (leftAt < rightAt)
      {
        byAt = -1;
      }
      else if (leftAt > rightAt)
      {
        byAt = 1;
      }
      else
      {
        byAt = 0;
      }
      if (byAt < 0)
      {
        return byAt;
      }
      if (byAt > 0)
      {
        return byAt;
      }
      bool left = @this.Rebuilt2;
      bool right = obj.Rebuilt2;
      int byRebuilt;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byRebuilt = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byRebuilt = 1;
      }
      else
      {
        byRebuilt = 0;
      }
      if (byRebuilt < 0)
      {
        return byRebuilt;
      }
      if (byRebuilt > 0)
      {
        return byRebuilt;
      }
      left = @this.Retried;
      right = obj.Retried;
      int byRetried;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byRetried = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byRetried = 1;
      }
      else
      {
        byRetried = 0;
      }
      if (byRetried < 0)
      {
        return byRetried;
      }
      if (byRetried > 0)
      {
        return byRetried;
      }
      // This is reached only when At, Rebuilt2 and Retried all tie.
      return CompareGivenTail(@this, obj, null);
    }

    /// <summary>
    /// This is the comparer-aware twin of CompareGivenTail. It uses the same order and passes comp
    /// only to the ReturnObservation compare.
    /// </summary>
    internal static int CompareGivenTailWithComparer(IComparer comp, Given @this, Given objTemp, Unit unitVar)
    {
      bool left = @this.Paused;
      bool right = objTemp.Paused;
      int byPaused;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byPaused = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byPaused = 1;
      }
      else
      {
        byPaused = 0;
      }
      if (byPaused < 0)
      {
        return byPaused;
      }
      if (byPaused > 0)
      {
        return byPaused;
      }
      left = @this.Confirmed;
      right = objTemp.Confirmed;
      int byConfirmed;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byConfirmed = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byConfirmed = 1;
      }
      else
      {
        byConfirmed = 0;
      }
      if (byConfirmed < 0)
      {
        return byConfirmed;
      }
      if (byConfirmed > 0)
      {
        return byConfirmed;
      }
      int byReturn = CompareTo(comp, @this.ReturnObservation,
            objTemp.ReturnObservation);
      if (byReturn < 0)
      {
        return byReturn;
      }
      if (byReturn > 0)
      {
        return byReturn;
      }
      left = @this.Slow;
      right = objTemp.Slow;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        return -1;
      }
      return (left ? 1 : 0) > (right ? 1 : 0) ? 1 : 0;
    }

    /// <summary>
    /// This comparer-aware version of CompareGiven also takes an earlier result n. A positive n is
    /// returned at once; zero or a negative n falls through to the At comparison, so a negative n
    /// has no effect on the result.
    /// </summary>
    internal static int CompareGivenWithComparer(IComparer comp, Given @this, Given objTemp, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int leftAt = @this.At;
      int rightAt = objTemp.At;
      int byAt;
      if (leftAt < rightAt)
      {
        byAt = -1;
      }
      else if (leftAt > rightAt)
      {
        byAt = 1;
      }
      else
      {
        byAt = 0;
      }
      if (byAt < 0)
      {
        return byAt;
      }
      if (byAt > 0)
      {
        return byAt;
      }
      bool left = @this.Rebuilt2;
      bool right = objTemp.Rebuilt2;
      int byRebuilt;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byRebuilt = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byRebuilt = 1;
      }
      else
      {
        byRebuilt = 0;
      }
      if (byRebuilt < 0)
      {
        return byRebuilt;
      }
      if (byRebuilt > 0)
      {
        return byRebuilt;
      }
      left = @this.Retried;
      right = objTemp.Retried;
      int byRetried;
      if ((left ? 1 : 0) < (right ? 1 : 0))
      {
        byRetried = -1;
      }
      else if ((left ? 1 : 0) > (right ? 1 : 0))
      {
        byRetried = 1;
      }
      else
      {
        byRetried = 0;
      }
      if (byRetried < 0)
      {
        return byRetried;
      }
      if (byRetried > 0)
      {
        return byRetried;
      }
      return CompareGivenTailWithComparer(comp, @this, objTemp, null);
    }

    /// <summary>
    /// Uses the same fold as HashHeld, taking fields from Slow back to PolicyEntry.
    /// ReturnObservation and Desktop are hashed through comp, At goes in raw, and the flags
    /// contribute 0 or 1.
    /// </summary>
    internal static int HashGiven(IEqualityComparer comp, Given @this, Unit unitVar)
    {
      int hash = 0;
      hash = -1640531527 + ((@this.Slow ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (GetHashCode(comp,
            @this.ReturnObservation) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.Confirmed ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.Paused ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.Retried ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + ((@this.Rebuilt2 ? 1 : 0) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.At + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (GetHashCode(comp,
            @this.Desktop) + ((hash << 6) + (hash >> 2)));
      hash = -1640531527 + (@this.PolicyEntry.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
      return hash;
    }

    /// <summary>
    /// Performs field-by-field equality, PolicyEntry first and Slow last, and returns false at the
    /// first mismatch. There is no null guard, so obj must be non-null.
    /// </summary>
    internal static bool EqualsGivenWithComparer(Given @this, Given obj, IEqualityComparer comp, Unit unitVar)
    {
      TaskbarAppIdPolicy.Written entry = @this.PolicyEntry;
      TaskbarAppIdPolicy.Written otherEntry = obj.PolicyEntry;
      if (!entry.Equals(otherEntry, comp))
      {
        return false;
      }
      if (!Equality(@this.Desktop,
            obj.Desktop, comp))
      {
        return false;
      }
      if (!(@this.At == obj.At))
      {
        return false;
      }
      if (!(@this.Rebuilt2 == obj.Rebuilt2))
      {
        return false;
      }
      if (!(@this.Retried == obj.Retried))
      {
        return false;
      }
      if (!(@this.Paused == obj.Paused))
      {
        return false;
      }
      if (!(@this.Confirmed == obj.Confirmed))
      {
        return false;
      }
      if (!Equality(@this.ReturnObservation,
            obj.ReturnObservation, comp))
      {
        return false;
      }
      return (@this.Slow == obj.Slow);
    }

    /// <summary>
    /// This is the default-equality version of EqualsGivenWithComparer. A null obj yields false
    /// before any field is read.
    /// </summary>
    internal static bool EqualsGiven(Given @this, Given obj, Unit unitVar)
    {
      if (obj == null)
      {
        return false;
      }
      TaskbarAppIdPolicy.Written entry = @this.PolicyEntry;
      TaskbarAppIdPolicy.Written otherEntry = obj.PolicyEntry;
      if (!entry.Equals(otherEntry))
      {
        return false;
      }
      if (!Equality(@this.Desktop, obj.Desktop))
      {
        return false;
      }
      if (!(@this.At == obj.At))
      {
        return false;
      }
      if (!(@this.Rebuilt2 == obj.Rebuilt2))
      {
        return false;
      }
      if (!(@this.Retried == obj.Retried))
      {
        return false;
      }
      if (!(@this.Paused == obj.Paused))
      {
        return false;
      }
      if (!(@this.Confirmed == obj.Confirmed))
      {
        return false;
      }
      if (!Equality(@this.ReturnObservation, obj.ReturnObservation))
      {
        return false;
      }
      return (@this.Slow == obj.Slow);
    }

    /// <summary>
    /// Orders Unpinning values by policyEntry, then originalValue, desktopId and position. A null
    /// obj returns 1, so a non-null value sorts after null. policyEntry is compared through
    /// LanguagePrimitives.GenericComparer, the F# default structural comparer.
    /// </summary>
    internal static int CompareUnpinning(Unpinning @this, Unpinning obj, Unit unitVar)
    {
      if (!(obj != null))
      {
        return 1;
      }
      IComparer comparer = LanguagePrimitives.GenericComparer;
      TaskbarAppIdPolicy.Written entry = @this.policyEntry;
      TaskbarAppIdPolicy.Written otherEntry = obj.policyEntry;
      int byEntry = entry.CompareTo((object)otherEntry, comparer);
      if (byEntry < 0)
      {
        return byEntry;
      }
      if (byEntry > 0)
      {
        return byEntry;
      }
      int byOriginal = CompareTo(@this.originalValue, obj.originalValue);
      if (byOriginal < 0)
      {
        return byOriginal;
      }
      if (byOriginal > 0)
      {
        return byOriginal;
      }
      int byDesktop = CompareTo(@this.desktopId,
            obj.desktopId);
      if (byDesktop < 0)
      {
        return byDesktop;
      }
      if (byDesktop > 0)
      {
        return byDesktop;
      }
      int leftPosition = @this.position;
      int rightPosition = obj.position;
      // This three-way compare avoids subtraction, so large positions can't overflow into the
      // wrong sign.
      return (leftPosition < rightPosition) ? -1 : ((leftPosition > rightPosition) ? 1 : 0);
    }

    /// <summary>
    /// This is the comparer-aware version of CompareUnpinning, passing comp to every field compare.
    /// obj is cast to Unpinning only for the null test, and that cast throws InvalidCastException
    /// for a non-null value of another type. The fields themselves are read from objTemp.
    /// </summary>
    internal static int CompareUnpinningWithComparer(IComparer comp, Unpinning @this, object obj, Unpinning objTemp, Unit unitVar)
    {
      if (!((Unpinning)obj != null))
      {
        return 1;
      }
      TaskbarAppIdPolicy.Written entry = @this.policyEntry;
      TaskbarAppIdPolicy.Written otherEntry = objTemp.policyEntry;
      int byEntry = entry.CompareTo((object)otherEntry, comp);
      if (byEntry < 0)
      {
        return byEntry;
      }
      if (byEntry > 0)
      {
        return byEntry;
      }
      int byOriginal = CompareTo(comp, @this.originalValue,
            objTemp.originalValue);
      if (byOriginal < 0)
      {
        return byOriginal;
      }
      if (byOriginal > 0)
      {
        return byOriginal;
      }
      int byDesktop = CompareTo(comp, @this.desktopId,
            objTemp.desktopId);
      if (byDesktop < 0)
      {
        return byDesktop;
      }
      if (byDesktop > 0)
      {
        return byDesktop;
      }
      int leftPosition = @this.position;
      int rightPosition = objTemp.position;
      return (leftPosition < rightPosition) ? -1 : ((leftPosition > rightPosition) ? 1 : 0);
    }

    /// <summary>
    /// The helpers from here on route every field compare through F# generic comparison. The
    /// overloads without a comparer use LanguagePrimitives.GenericComparer. For options, this
    /// ordering puts None before any Some and compares Some values by their contents.
    /// </summary>
    private static int CompareTo(FSharpSet<IntPtr> @this, FSharpSet<IntPtr> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpSet<IntPtr> @this, FSharpSet<IntPtr> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }

    /// <summary>
    /// Equality overloads that take comp use GenericEqualityWithComparerIntrinsic. Those without it
    /// use the equivalence-relation form of F# generic equality.
    /// </summary>
    private static bool Equality(FSharpOption<string> @this, FSharpOption<string> obj, IEqualityComparer comp)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this, obj);
    }

    private static bool Equality(FSharpOption<string> @this, FSharpOption<string> obj)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this, obj);
    }

    private static int CompareTo(FSharpOption<Guid> @this, FSharpOption<Guid> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Guid>>(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpOption<Guid> @this, FSharpOption<Guid> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }

    private static bool Equality(FSharpOption<Guid> @this, FSharpOption<Guid> obj)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this, obj);
    }

    private static bool Equality(FSharpOption<Guid> @this, FSharpOption<Guid> obj, IEqualityComparer comp)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this, obj);
    }

    private static int CompareTo(FSharpOption<int> @this, FSharpOption<int> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpOption<int> @this, FSharpOption<int> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }

    private static bool Equality(FSharpOption<int> @this, FSharpOption<int> obj)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this, obj);
    }

    private static bool Equality(FSharpOption<int> @this, FSharpOption<int> obj, IEqualityComparer comp)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this, obj);
    }

    /// <summary>
    /// The hash wrappers pass comp to F# generic hashing, so structurally equal values hash alike
    /// under the same comparer.
    /// </summary>
    private static int GetHashCode(IEqualityComparer comp, FSharpOption<int> x)
    {
      return LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x);
    }

    private static int GetHashCode(IEqualityComparer comp, FSharpOption<Guid> x)
    {
      return LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x);
    }

    private static int GetHashCode(IEqualityComparer comp, FSharpOption<string> x)
    {
      return LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x);
    }

    private static int GetHashCode(IEqualityComparer comp, FSharpOption<Tuple<Guid, int>> x)
    {
      return LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x);
    }

    private static int CompareTo(FSharpOption<string> @this, FSharpOption<string> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpOption<string> @this, FSharpOption<string> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }

    private static int CompareTo(FSharpOption<Tuple<Guid, int>> @this, FSharpOption<Tuple<Guid, int>> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<Guid, int>>>(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpOption<Tuple<Guid, int>> @this, FSharpOption<Tuple<Guid, int>> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }

    private static bool Equality(FSharpOption<Tuple<Guid, int>> @this, FSharpOption<Tuple<Guid, int>> obj, IEqualityComparer comp)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @this, obj);
    }

    private static bool Equality(FSharpOption<Tuple<Guid, int>> @this, FSharpOption<Tuple<Guid, int>> obj)
    {
      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@this, obj);
    }

    /// <summary>
    /// Maps compare by their key-ordered contents, comparing keys first and then the Place values.
    /// </summary>
    private static int CompareTo(FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> @this, FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this, obj);
    }

    private static int CompareTo(IComparer comp, FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> @this, FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> obj)
    {
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this, obj);
    }
  }
}
