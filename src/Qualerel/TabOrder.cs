/*
 * Computes where tabs go in a list split into four ordered zones by alignment and pinning, and
 * rebuilds a remembered tab order. zoneOf maps two flags to zones 0 to 3. addTab inserts a new tab
 * into a generic list, either right after an anchor in the same zone or at the end of its zone.
 * restoreOrder and placeRestoredTab work on Placed records (a handle plus its zone) and a saved
 * list of handles. Both find saved positions through rankIn, which also tries an older handle
 * returned by the caller's oldHandleOf function.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Qualerel {
  public static partial class TabOrder {
    /// <summary>
    /// Zones are numbered so that sorting by zone puts left-aligned tabs before right-aligned ones
    /// and, on each side, pinned before unpinned: left pinned 0, left unpinned 1, right pinned 2,
    /// right unpinned 3.
    /// </summary>
    public static int zoneOf(bool isLeftAligned, bool isPinned) {
      bool obj = isLeftAligned;
      if (obj) {
        if (isPinned) {
          return 0;
        } else {
          return 1;
        }
      } else {
        if (isPinned) {
          return 2;
        } else {
          return 3;
        }
      }
    }
    /// <summary>
    /// Pairs the given alignment, or defaultAlignment when it is None, with pinned unchanged.
    /// </summary>
    public static Tuple<a, b> initialState<a, b>(a defaultAlignment, FSharpOption<a> alignment, b pinned) => Tuple.Create(OptionModule.DefaultValue(defaultAlignment, alignment), pinned);
    public static FSharpList<a> addTab<a, b>(a tab, b zone, FSharpOption<a> after, FSharpFunc<a, b> zoneOfTab, FSharpList<a> tabs) {
      // A tab already in the list (by F# structural equality) is not inserted again, and the list
      // comes back unchanged.
      if (ListModule.Contains(tab, tabs)) {
        return tabs;
      } else {
        // The anchor counts only if an equal tab exists and zoneOfTab puts it in the same zone as
        // the new tab. An anchor in another zone falls through to the zone-end path, just like a
        // missing or None anchor.
        FSharpOption<int> option = OptionModule.Bind(FuncConvert.FromFunc<a, FSharpOption<int>>(anchor => ListModule.TryFindIndex(FuncConvert.FromFunc<a, bool>(t => LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(t, anchor) && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(zoneOfTab.Invoke(t), zone)), tabs)), after);
        if (option == null) {
          // TakeWhile stops at the first tab with a greater zone, so the new tab goes after the
          // leading run whose zones are at most its own. Example: zones [0,1,1,3] and a new zone-1
          // tab give a prefix of 3, so the tab lands just before the zone-3 tab.
          Tuple<FSharpList<a>, FSharpList<a>> tuple = ListModule.SplitAt(ListModule.TakeWhile(FuncConvert.FromFunc<a, bool>(t => LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(zoneOfTab.Invoke(t), zone)), tabs).Length, tabs);
          FSharpList<a> item = tuple.Item1;
          FSharpList<a> item2 = tuple.Item2;
          return Operators.op_Append(item, Operators.op_Append(FSharpList<a>.Cons(tab, FSharpList<a>.Empty), item2));
        } else {
          FSharpOption<int> value = option;
          int item3 = value.Value;
          // Splitting at index + 1 puts the new tab immediately after the anchor.
          Tuple<FSharpList<a>, FSharpList<a>> tuple2 = ListModule.SplitAt(item3 + 1, tabs);
          FSharpList<a> item4 = tuple2.Item1;
          FSharpList<a> item5 = tuple2.Item2;
          return Operators.op_Append(item4, Operators.op_Append(FSharpList<a>.Cons(tab, FSharpList<a>.Empty), item5));
        }
      }
    }
    public static Placed placed(IntPtr handle, int zone) => new Placed(handle, zone);
    /// <summary>
    /// Looks up the handle itself first. Only if that fails does it ask oldHandleOf for an earlier
    /// handle and look that one up instead. None means neither handle is ranked.
    /// </summary>
    public static FSharpOption<int> rankIn(FSharpList<IntPtr> savedOrder, FSharpFunc<IntPtr, FSharpOption<IntPtr>> oldHandleOf, IntPtr handle) {
      FSharpOption<int> direct = FindSavedIndex(savedOrder, handle);
      if (direct != null) {
        return FSharpOption<int>.Some(direct.Value);
      } else {
        return OptionModule.Bind(FuncConvert.FromFunc<IntPtr, FSharpOption<int>>(h => FindSavedIndex(savedOrder, h)), oldHandleOf.Invoke(handle));
      }
    }

    /// <summary>
    /// Returns the first index in savedOrder accepted by the SavedHandleMatch predicate built from
    /// h, or None.
    /// </summary>
    internal static FSharpOption<int> FindSavedIndex(FSharpList<IntPtr> savedOrder, IntPtr h) => ListModule.TryFindIndex(new SavedHandleMatch(h), savedOrder);

    public static FSharpList<IntPtr> restoreOrder(FSharpList<IntPtr> savedOrder, FSharpFunc<IntPtr, FSharpOption<IntPtr>> oldHandleOf, FSharpList<Placed> current) {
      // TailOrNull is null only for the empty list, so when nothing is saved the current order is
      // returned as it is.
      if (savedOrder.TailOrNull == null) {
        return ListModule.Map(FuncConvert.FromFunc<Placed, IntPtr>(p => p.handle), current);
      } else {
        // Tabs are tagged with their current index and grouped by zone. The groups are sorted by
        // zone number and concatenated, so the result is in zone order even if current was not.
        return ListModule.Collect(FuncConvert.FromFunc<Tuple<int, FSharpList<Tuple<int, Placed>>>, FSharpList<IntPtr>>(tupledArg => {
          FSharpList<Tuple<int, Placed>> item2 = tupledArg.Item2;
          return ListModule.Map(FuncConvert.FromFunc<Tuple<Tuple<int, int, int>, IntPtr>, IntPtr>(tupledArg2 => {
            Tuple<Tuple<int, int, int>, IntPtr> tuple2 = tupledArg2;
            return tuple2.Item2;
          }), ListModule.SortBy(FuncConvert.FromFunc<Tuple<Tuple<int, int, int>, IntPtr>, Tuple<int, int, int>>(tupledArg2 => {
            Tuple<Tuple<int, int, int>, IntPtr> tuple = tupledArg2;
            return tuple.Item1;
          }), ListModule.MapFold(FuncConvert.FromFunc<int, Tuple<int, Placed>, Tuple<Tuple<Tuple<int, int, int>, IntPtr>, int>>((previousRank, indexed) => {
              Tuple<Tuple<Tuple<int, int, int>, IntPtr>, int> desired;
              int index = indexed.Item1;
              IntPtr handle = indexed.Item2.handle;
              FSharpOption<int> savedRank = rankIn(savedOrder, oldHandleOf, handle);
              if (savedRank == null) {
                int previousRank2 = previousRank;
                desired = Tuple.Create(Tuple.Create(Tuple.Create(previousRank2, 1, index), handle), previousRank2);
              } else {
                FSharpOption<int> value2 = savedRank;
                int value3 = value2.Value;
                desired = Tuple.Create(Tuple.Create(Tuple.Create(value3, 0, index), handle), value3);
              }
              return desired;
            }), -1, item2).Item1));
          }), ListModule.SortBy(FuncConvert.FromFunc<Tuple<int, FSharpList<Tuple<int, Placed>>>, int>(group => group.Item1),
            ListModule.GroupBy(FuncConvert.FromFunc<Tuple<int, Placed>, int>(indexed => indexed.Item2.zone),
              ListModule.MapIndexed(FuncConvert.FromFunc<int, Placed, Tuple<int, Placed>>((i, p) => Tuple.Create(i, p)), current))));
      }
    }

    public static FSharpList<IntPtr> placeRestoredTab(FSharpList<IntPtr> savedOrder, FSharpFunc<IntPtr, FSharpOption<IntPtr>> oldHandleOf, IntPtr handle, IntPtr savedHandle, int fallbackIndex, FSharpList<Placed> current) {
      FSharpList<IntPtr> handles = ListModule.Map(FuncConvert.FromFunc<Placed, IntPtr>(p => p.handle), current);
      FSharpOption<Placed> found = ListModule.TryFind(new PlacedHandleMatch(handle), current);
      // If no tab matches handle, the current order is returned unchanged.
      if (found == null) {
        return handles;
      }
      Placed self = found.Value;
      FSharpList<Placed> others = ListModule.Filter(new HandleFilter(handle), current);
      // sameZone is taken from current rather than others, so it includes self, which always
      // shares its own zone.
      FSharpList<Placed> sameZone = ListModule.Filter(FuncConvert.FromFunc<Placed, bool>(p => p.zone == self.zone), current);
      // zoneStart counts the leading tabs of others whose zone is below self's, and zoneCount
      // counts the tabs of others in self's zone. The two sets are disjoint, so zoneStart +
      // zoneCount never exceeds the length of others.
      int zoneStart = ListModule.TakeWhile(FuncConvert.FromFunc<Placed, bool>(p => p.zone < self.zone), others).Length;
      int zoneCount = ListModule.Filter(FuncConvert.FromFunc<Placed, bool>(p => p.zone == self.zone), others).Length;
      int target;
      if (ListModule.Contains(savedHandle, savedOrder)) {
        // When savedHandle is on record, the saved list is filtered and mapped by SavedOrderFilter
        // and SavedOrderMapper. restoreOrder then ranks the same-zone tabs against it, and the
        // last handle of the leading run accepted by HandlePrefix becomes the predecessor.
        FSharpList<IntPtr> ownerOrder = restoreOrder(ListModule.Map(new SavedOrderMapper(handle, savedHandle), ListModule.Filter(new SavedOrderFilter(handle, savedHandle), savedOrder)), oldHandleOf, sameZone);
        FSharpOption<IntPtr> predecessor = ListModule.TryLast(ListModule.TakeWhile(new HandlePrefix(handle), ownerOrder));
        if (predecessor != null) {
          // The tab goes one past the entry of others that PreviousHandleMatch accepts.
          // ListModule.FindIndex raises KeyNotFoundException when no entry matches.
          target = ListModule.FindIndex(new PreviousHandleMatch(predecessor.Value), others) + 1;
        } else {
          // With no predecessor, the tab opens its zone.
          target = zoneStart;
        }
      } else {
        // fallbackIndex is clamped into the range [zoneStart, zoneEnd]. Example: zoneStart 2 and
        // zoneCount 3 give zoneEnd 5, so a fallback of 9 becomes 5 and a fallback of 0 becomes 2.
        int zoneEnd = zoneStart + zoneCount;
        int capped;
        if (zoneEnd < fallbackIndex) {
          capped = zoneEnd;
        } else {
          capped = fallbackIndex;
        }
        if (zoneStart < capped) {
          target = capped;
        } else {
          target = zoneStart;
        }
      }
      // self is reinserted into others at target, and the handles are returned in that order.
      Tuple<FSharpList<Placed>, FSharpList<Placed>> tuple = ListModule.SplitAt(target, others);
      FSharpList<Placed> item = tuple.Item1;
      FSharpList<Placed> item2 = tuple.Item2;
      return ListModule.Map(FuncConvert.FromFunc<Placed, IntPtr>(p => p.handle), Operators.op_Append(item, Operators.op_Append(FSharpList<Placed>.Cons(self, FSharpList<Placed>.Empty), item2)));
    }

    [Serializable]
    internal sealed partial class SavedHandleMatch : FSharpFunc<IntPtr, bool> {
      /// <summary>
      /// Holds the h passed to the constructor, used on every call of the predicate.
      /// </summary>
      public IntPtr h;
      internal SavedHandleMatch(IntPtr h) {
        this.h = h;
      }
    }

    [Serializable]
    internal sealed partial class PlacedHandleMatch : FSharpFunc<Placed, bool> {
      public IntPtr handle;
      internal PlacedHandleMatch(IntPtr handle) {
        this.handle = handle;
      }
    }

    [Serializable]
    internal sealed partial class HandleFilter : FSharpFunc<Placed, bool> {
      public IntPtr handle;
      internal HandleFilter(IntPtr handle) {
        this.handle = handle;
      }
    }

    [Serializable]
    internal sealed partial class SavedOrderFilter : FSharpFunc<IntPtr, bool> {
      /// <summary>
      /// Both handles come from placeRestoredTab's arguments and stay the same for the whole
      /// filtering pass.
      /// </summary>
      public IntPtr handle;
      public IntPtr savedHandle;
      internal SavedOrderFilter(IntPtr handle, IntPtr savedHandle) {
        this.handle = handle;
        this.savedHandle = savedHandle;
      }
    }

    [Serializable]
    internal sealed partial class SavedOrderMapper : FSharpFunc<IntPtr, IntPtr> {
      public IntPtr handle;
      public IntPtr savedHandle;
      internal SavedOrderMapper(IntPtr handle, IntPtr savedHandle) {
        this.handle = handle;
        this.savedHandle = savedHandle;
      }
    }

    [Serializable]
    internal sealed partial class HandlePrefix : FSharpFunc<IntPtr, bool> {
      public IntPtr handle;
      internal HandlePrefix(IntPtr handle) {
        this.handle = handle;
      }
    }

    [Serializable]
    internal sealed partial class PreviousHandleMatch : FSharpFunc<Placed, bool> {
      /// <summary>
      /// Holds the predecessor handle chosen in placeRestoredTab.
      /// </summary>
      public IntPtr previous;
      internal PreviousHandleMatch(IntPtr previous) {
        this.previous = previous;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class Placed : IEquatable<Placed>, IStructuralEquatable, IComparable<Placed>, IComparable, IStructuralComparable {
      /// <summary>
      /// Backing field for handle, hidden from the debugger view in favour of the property.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal IntPtr NativeHandle;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int ZoneIndex;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public IntPtr handle {
        [DebuggerNonUserCode]
        get => NativeHandle;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int zone {
        [DebuggerNonUserCode]
        get => ZoneIndex;
      }
      public Placed(IntPtr handle, int zone) {
        NativeHandle = handle;
        ZoneIndex = zone;
      }
      /// <summary>
      /// Formats the record with F#'s %+A layout.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Placed, string>>(new PrintfFormat<FSharpFunc<Placed, string>, Unit, string, string, Placed>("%+A")).Invoke(this);
      /// <summary>
      /// Any non-Placed argument makes the cast throw InvalidCastException.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((Placed)obj);
      /// <summary>
      /// Hashes with F#'s generic equality comparer.
      /// </summary>
      public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      /// <summary>
      /// null or a non-Placed object is unequal. Otherwise the work goes to the typed overload with
      /// the same comparer.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        Placed placed = this;
        Placed placed2 = obj as Placed;
        if (placed2 != null) {
          return placed.Equals(placed2, comp);
        } else {
          return false;
        }
      }
      /// <summary>
      /// Same rule as above, but passes to the typed Equals without a comparer.
      /// </summary>
      public sealed override bool Equals(object obj) {
        Placed placed = obj as Placed;
        if (placed != null) {
          return Equals(placed);
        } else {
          return false;
        }
      }
    }
  }
}
