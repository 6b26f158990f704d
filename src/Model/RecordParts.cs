using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel {
  // The halves of TabOrder's and Regroup's records and closures that the first commit lacks:
  // structural equality, ordering and hashing by fields in declaration order, and the closures' bodies.
  public static partial class TabOrder {
    internal sealed partial class SavedHandleMatch { public override bool Invoke(IntPtr saved) => saved == h; }
    internal sealed partial class PlacedHandleMatch { public override bool Invoke(Placed p) => p.handle == handle; }
    internal sealed partial class HandleFilter { public override bool Invoke(Placed p) => p.handle != handle; }
    // The tab's saved entry stands for it; any other entry with its current handle is stale.
    internal sealed partial class SavedOrderFilter { public override bool Invoke(IntPtr h) => h == savedHandle || h != handle; }
    internal sealed partial class SavedOrderMapper { public override IntPtr Invoke(IntPtr h) => h == savedHandle ? handle : h; }
    internal sealed partial class HandlePrefix { public override bool Invoke(IntPtr h) => h != handle; }
    internal sealed partial class PreviousHandleMatch { public override bool Invoke(Placed p) => p.handle == previous; }

    public sealed partial class Placed {
      public int CompareTo(Placed obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
      public int CompareTo(object obj, IComparer comp) {
        if (!(obj is Placed o)) return 1;
        int c = handle.ToInt64().CompareTo(o.handle.ToInt64());
        return c != 0 ? c : zone.CompareTo(o.zone);
      }
      public int GetHashCode(IEqualityComparer comp) => Hash.Combine(Hash.Combine(0, zone), handle.GetHashCode());
      public bool Equals(Placed obj, IEqualityComparer comp) => Equals(obj);
      public bool Equals(Placed obj) => obj != null && handle == obj.handle && zone == obj.zone;
    }
  }

  public static partial class Regroup {
    public sealed partial class Move {
      public int CompareTo(Move obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
      public int CompareTo(object obj, IComparer comp) {
        if (!(obj is Move o)) return 1;
        int c = hwnd.ToInt64().CompareTo(o.hwnd.ToInt64());
        if (c != 0) return c;
        c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, source, o.source);
        return c != 0 ? c : destination.CompareTo(o.destination, comp);
      }
      public int GetHashCode(IEqualityComparer comp) =>
        Hash.Combine(Hash.Combine(Hash.Combine(0, destination.GetHashCode(comp)), LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, source)), hwnd.GetHashCode());
      public bool Equals(Move obj, IEqualityComparer comp) =>
        obj != null && hwnd == obj.hwnd && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, source, obj.source) && destination.Equals(obj.destination, comp);
      public bool Equals(Move obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
    }

    public sealed partial class WindowView {
      public int CompareTo(WindowView obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
      public int CompareTo(object obj, IComparer comp) {
        if (!(obj is WindowView o)) return 1;
        int c = hwnd.ToInt64().CompareTo(o.hwnd.ToInt64());
        if (c != 0) return c;
        c = string.CompareOrdinal(procPath, o.procPath);
        return c != 0 ? c : CompareWindowViewsWith(comp, this, o, null);
      }
      public int GetHashCode(IEqualityComparer comp) {
        int h = Hash.Combine(0, isTarget ? 1 : 0);
        h = Hash.Combine(h, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, group));
        h = Hash.Combine(Hash.Combine(h, zorder), category);
        return Hash.Combine(Hash.Combine(h, procPath == null ? 0 : procPath.GetHashCode()), hwnd.GetHashCode());
      }
      public bool Equals(WindowView obj, IEqualityComparer comp) =>
        obj != null && hwnd == obj.hwnd && string.Equals(procPath, obj.procPath) && category == obj.category && zorder == obj.zorder
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, group, obj.group) && isTarget == obj.isTarget;
      public bool Equals(WindowView obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
    }
  }

  // F#'s record hash step: fields folded last to first.
  internal static class Hash {
    internal static int Combine(int acc, int field) => -1640531527 + (field + ((acc << 6) + (acc >> 2)));
  }
}
