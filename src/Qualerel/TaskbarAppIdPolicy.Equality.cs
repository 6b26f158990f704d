using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>
  /// The structural comparison, equality and hashing that the records SlotKey and Slot and the
  /// union Step lack: fields in declaration order (a union by its tag first), null before any
  /// value, hashes folded like the other records of the module.
  /// </summary>
  public static partial class TaskbarAppIdPolicy
  {
    internal static int CompareHandles(IntPtr x, IntPtr y)
    {
      return x.ToInt64().CompareTo(y.ToInt64());
    }

    internal static int HashStep(int acc, int value)
    {
      return -1640531527 + (value + ((acc << 6) + (acc >> 2)));
    }

    public sealed partial class SlotKey
    {
      public int CompareTo(SlotKey obj)
      {
        return CompareTo(obj, LanguagePrimitives.GenericComparer);
      }

      public int CompareTo(object obj, IComparer comp)
      {
        SlotKey other = (SlotKey)obj;
        if (other == null)
          return 1;
        int c = CompareHandles(groupHandle, other.groupHandle);
        return c != 0 ? c : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, desktopId, other.desktopId);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        return HashStep(HashStep(0, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, desktopId)), groupHandle.GetHashCode());
      }

      internal bool Equals(SlotKey obj, IEqualityComparer comp)
      {
        return obj != null && groupHandle == obj.groupHandle && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, desktopId, obj.desktopId);
      }

      public bool Equals(SlotKey obj)
      {
        return obj != null && groupHandle == obj.groupHandle && desktopId == obj.desktopId;
      }
    }

    public sealed partial class Slot
    {
      public int CompareTo(Slot obj)
      {
        return CompareTo(obj, LanguagePrimitives.GenericComparer);
      }

      public int CompareTo(object obj, IComparer comp)
      {
        Slot other = (Slot)obj;
        if (other == null)
          return 1;
        int c = string.CompareOrdinal(slotId, other.slotId);
        return c != 0 ? c : CompareHandles(leaderHandle, other.leaderHandle);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        return HashStep(HashStep(0, leaderHandle.GetHashCode()), slotId == null ? 0 : slotId.GetHashCode());
      }

      internal bool Equals(Slot obj, IEqualityComparer comp)
      {
        return Equals(obj);
      }

      public bool Equals(Slot obj)
      {
        return obj != null && string.Equals(slotId, obj.slotId) && leaderHandle == obj.leaderHandle;
      }
    }

    public abstract partial class Step
    {
      public int CompareTo(Step obj)
      {
        return CompareTo(obj, LanguagePrimitives.GenericComparer);
      }

      public int CompareTo(object obj, IComparer comp)
      {
        Step other = (Step)obj;
        if (other == null)
          return 1;
        if (Tag != other.Tag)
          return Tag - other.Tag;
        Apply apply = this as Apply;
        if (apply == null)
          return CompareHandles(((Restore)this).item, ((Restore)other).item);
        Apply otherApply = (Apply)other;
        int c = CompareHandles(apply.item1, otherApply.item1);
        return c != 0 ? c : string.CompareOrdinal(apply.item2, otherApply.item2);
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        Apply apply = this as Apply;
        if (apply == null)
          return HashStep(1, ((Restore)this).item.GetHashCode());
        return HashStep(HashStep(0, apply.item2 == null ? 0 : apply.item2.GetHashCode()), apply.item1.GetHashCode());
      }

      internal bool Equals(Step obj, IEqualityComparer comp)
      {
        return Equals(obj);
      }

      public bool Equals(Step obj)
      {
        return obj != null && CompareTo(obj) == 0;
      }
    }
  }
}
