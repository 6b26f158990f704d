/*
 * Plans how marked windows are spread over numbered groups: plan takes every window with its
 * process path, category, z-order, current group and target flag, and returns Move records that
 * name a window handle, the group it leaves and the Destination it goes to. Targets are placed
 * from the lowest z-order up. Each one joins the first existing or newly opened group that
 * chooseGroup finds for it, and a numbered Fresh destination is opened when none qualifies. A
 * second pass lets a Fresh destination take over an existing group that one of its members came
 * from, if every window in that group is a target. A last pass drops moves that would leave a
 * window where it already is, or pull it out alone from a group that keeps other windows.
 * GroupView, WindowView, Destination and Move are immutable values with structural equality,
 * ordering and hashing, and the small FSharpFunc subclasses are the predicates, keys and folds
 * that the list pipelines call.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Linq.RuntimeHelpers;

namespace Qualerel
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Regroup
  {
    /// <summary>
    /// Returns the id of the group that a window with this process path and category should join,
    /// or None. Groups at or above the tab limit and empty groups are dropped, and the rest are
    /// ordered by rank, lowest first. The first group whose members share the category, or the
    /// process path when category is not positive, wins. Example: with limit Some 3, A(count 3),
    /// B(count 1, rank 2, paths [x]) and C(count 2, rank 1, paths [y]), and a target with path x
    /// and category 0: A is removed, the order is C then B, C has no x, so B's id comes back.
    /// </summary>
    public static FSharpOption<id> chooseGroup<id>(FSharpOption<int> tabLimit, string procPath, int category, FSharpList<Regroup.GroupView<id>> groups)
    {
      // With tabLimit None every group passes; with Some n only groups with fewer than n members
      // pass, so a full group is never chosen.
      FSharpList<Regroup.GroupView<id>> withinLimit = ListModule.Filter<Regroup.GroupView<id>>(new Regroup.TabLimitFilter<id>(tabLimit), groups);
      // A zero-count group has no members to match against, so it is removed before matching.
      FSharpList<Regroup.GroupView<id>> nonEmpty = ListModule.Filter<Regroup.GroupView<id>>(Regroup.NonEmptyGroupFilter<id>.Shared, withinLimit);
      // SortBy is stable, so groups with equal rank keep their input order; in plan the rank is
      // the smallest z-order in the group.
      FSharpList<Regroup.GroupView<id>> byRank = ListModule.SortBy<Regroup.GroupView<id>, int>(Regroup.GroupRankSelector<id>.Shared, nonEmpty);
      // TryFind stops at the first match in rank order, so when several groups match, the one with
      // the lowest rank is chosen.
      FSharpOption<Regroup.GroupView<id>> match = ListModule.TryFind<Regroup.GroupView<id>>(new Regroup.GroupMatcher<id>(procPath, category), byRank);
      // None passes through unchanged; a match yields just the group's id.
      return OptionModule.Map<Regroup.GroupView<id>, id>(Regroup.GroupIdSelector<id>.Shared, match);
    }

    /// <summary>
    /// Builds the move list for all windows. Existing groups start out holding only their
    /// non-target windows, keyed Existing(index). Targets are then placed one by one into these
    /// groups or into Fresh(n) destinations numbered from 0. Fresh destinations that can inherit an
    /// emptied existing group are renamed to it, and MoveBuilder turns each (window, destination)
    /// assignment into a Move or drops it. The result follows target z-order, and an input with no
    /// targets yields an empty list.
    /// </summary>
    public static FSharpList<Regroup.Move> plan(FSharpOption<int> tabLimit, FSharpList<Regroup.WindowView> windows)
    {
      // Targets are placed in ascending z-order, so the lowest z-order target is placed first and
      // later targets can join the groups it opened.
      FSharpList<Regroup.WindowView> targets = ListModule.SortBy<Regroup.WindowView, int>(Regroup.ZOrderSelector.Shared, ListModule.Filter<Regroup.WindowView>(Regroup.TargetWindowFilter.Shared, windows));
      // Only non-target windows that already have a group seed the candidate groups. Ungrouped
      // non-targets are dropped and targets are left out of their own groups, so a group whose
      // members are all targets does not appear here at all.
      FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>> placed = ListModule.Choose<Regroup.WindowView, Tuple<Regroup.Destination, Regroup.WindowView>>(Regroup.ExistingGroupMapper.Shared, ListModule.Filter<Regroup.WindowView>(Regroup.NonTargetWindowFilter.Shared, windows));
      // GroupBy keys on the Destination's structural equality, which gives one entry per distinct
      // Existing index.
      FSharpList<Tuple<Regroup.Destination, FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>>>> byDestination = ListModule.GroupBy<Tuple<Regroup.Destination, Regroup.WindowView>, Regroup.Destination>(Regroup.DestinationSelector.Shared, placed);
      // groups is the working state of the loop below: a list of destinations with their current
      // members, replaced rather than mutated whenever a target is added.
      FSharpList<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>> groups = ListModule.Map<Tuple<Regroup.Destination, FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>>>, Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>(Regroup.DestinationWindowsProjector.Shared, byDestination);
      // Counter for the next Fresh number. After the loop it equals how many Fresh destinations
      // were opened, and the reuse pass runs over 0 to nextFresh - 1.
      int nextFresh = 0;
      FSharpList<Tuple<Regroup.WindowView, Regroup.Destination>> assignments = FSharpList<Tuple<Regroup.WindowView, Regroup.Destination>>.Empty;
      foreach (Regroup.WindowView target in targets)
      {
        // Views are rebuilt from groups on every iteration, so counts, paths, categories and
        // minimum z-order include targets placed earlier in this loop; the tab limit and matching
        // therefore see them.
        FSharpList<Regroup.GroupView<Regroup.Destination>> views = ListModule.Map<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>, Regroup.GroupView<Regroup.Destination>>(Regroup.GroupViewBuilder.Shared, groups);
        // Fresh destinations opened by earlier targets are valid candidates here, so later targets
        // can gather into them.
        FSharpOption<Regroup.Destination> chosen = Regroup.chooseGroup<Regroup.Destination>(tabLimit, target.processPath, target.windowCategory, views);
        Regroup.Destination destination;
        if (chosen != null)
        {
          destination = chosen.Value;
        }
        else
        {
          // No group qualified, so a new Fresh destination is opened. Example: the first two
          // targets that find nothing get Fresh 0 and Fresh 1, and nextFresh becomes 2.
          destination = Regroup.Destination.NewFresh(nextFresh);
          nextFresh = nextFresh + 1;
        }
        // A chosen destination comes from views built from groups, so it is already listed; only a
        // newly opened Fresh destination is missing, and it is added as a one-member entry.
        if (ListModule.Exists<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>(new Regroup.DestinationEqualityMatcher(destination), groups))
        {
          // Map rebuilds the list with the target appended to the matching entry's members; other
          // entries keep their members.
          groups = ListModule.Map<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>, Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>(new Regroup.DestinationAppender(target, destination), groups);
        }
        else
        {
          Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> newGroup = new Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>(destination, FSharpList<Regroup.WindowView>.Cons(target, FSharpList<Regroup.WindowView>.Empty));
          // Appending at the end keeps earlier entries in their positions, so the stable rank sort
          // in chooseGroup breaks ties by the order in which groups were introduced.
          groups = Operators.op_Append<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>(groups, FSharpList<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>.Cons(newGroup, FSharpList<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>.Empty));
        }
        // Assignments are kept in placement order, and that becomes the order of the returned
        // moves.
        assignments = Operators.op_Append<Tuple<Regroup.WindowView, Regroup.Destination>>(assignments, FSharpList<Tuple<Regroup.WindowView, Regroup.Destination>>.Cons(new Tuple<Regroup.WindowView, Regroup.Destination>(target, destination), FSharpList<Tuple<Regroup.WindowView, Regroup.Destination>>.Empty));
      }

      // This pass looks at all windows that carry a group index, targets included.
      FSharpList<Tuple<int, Regroup.WindowView>> indexed = ListModule.Choose<Regroup.WindowView, Tuple<int, Regroup.WindowView>>(Regroup.GroupIndexTagger.Shared, windows);
      FSharpList<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>> byGroup = ListModule.GroupBy<Tuple<int, Regroup.WindowView>, int>(Regroup.IndexSelector.Shared, indexed);
      // Keeps only groups in which every window is a target. These are exactly the original groups
      // that never appeared among the seeded Existing destinations.
      FSharpList<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>> allTargeted = ListModule.Filter<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>>(Regroup.AllTargetedChecker.Shared, byGroup);
      // emptied maps each such group index to the smallest z-order among its windows; that value
      // orders the candidates when a Fresh destination picks a group to take over.
      FSharpMap<int, int> emptied = MapModule.OfList<int, int>(ListModule.Map<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>, Tuple<int, int>>(Regroup.MinZOrderByGroup.Shared, allTargeted));

      // taken and reuse are ref cells: AvailableFreshIdFilter reads taken during each iteration
      // and MoveBuilder reads reuse afterwards, and both see updates made through the cell.
      FSharpRef<FSharpSet<int>> taken = new FSharpRef<FSharpSet<int>>(SetModule.Empty<int>());
      FSharpRef<FSharpMap<int, int>> reuse = new FSharpRef<FSharpMap<int, int>>(MapModule.Empty<int, int>());
      // Fresh numbers are handled in ascending order, so a lower-numbered Fresh destination gets
      // first pick of an emptied group.
      for (int freshId = 0; freshId < nextFresh; freshId++)
      {
        // The assignments that were put into Fresh(freshId).
        FSharpList<Tuple<Regroup.WindowView, Regroup.Destination>> members = ListModule.Filter<Tuple<Regroup.WindowView, Regroup.Destination>>(new Regroup.FreshDestinationMatcher(freshId), assignments);
        // Source groups of those members, with ungrouped members skipped and duplicates removed.
        FSharpList<int> sources = ListModule.Distinct<int>(ListModule.Choose<Tuple<Regroup.WindowView, Regroup.Destination>, int>(Regroup.GroupOfWindowSelector.Shared, members));
        // A source qualifies only if it is an emptied group not yet claimed by a lower Fresh
        // number, so each emptied group is reused at most once.
        FSharpList<int> available = ListModule.Filter<int>(new Regroup.AvailableFreshIdFilter(emptied, taken), sources);
        // Candidates sort by (smallest z-order in the group, group index), so the group whose top
        // window is lowest in z-order wins and ties go to the lower index. Example: group 7 and
        // group 2, both with minimum z-order 4, give keys (4,7) and (4,2), so group 2 is chosen.
        FSharpOption<int> candidate = ListModule.TryHead<int>(ListModule.SortBy<int, Tuple<int, int>>(new Regroup.SortKeyBySize(emptied), available));
        if (candidate != null)
        {
          int group = candidate.Value;
          // Recording the group in taken keeps later Fresh numbers from choosing it; reuse maps
          // this Fresh number to the existing group it becomes.
          taken.contents = taken.contents.Add(group);
          reuse.contents = reuse.contents.Add(freshId, group);
        }
      }

      // Indices of groups that still contain at least one non-target window.
      FSharpSet<int> mixedSources = new FSharpSet<int>(ListModule.Choose<Regroup.WindowView, int>(Regroup.UntargetedGroupSelector.Shared, windows));
      // freshSize counts assignments per Fresh number, before any reuse renaming; it tells
      // MoveBuilder whether a Fresh destination holds just one window.
      FSharpMap<int, int> freshSize = MapModule.OfList<int, int>(ListModule.CountBy<int, int>(Regroup.IdentityInt.Shared, ListModule.Choose<Tuple<Regroup.WindowView, Regroup.Destination>, int>(Regroup.FreshIdSelector.Shared, assignments)));
      // Each assignment becomes at most one Move. Example with no tab limit: targets t1 (z 1) and
      // t2 (z 2) make up all of group 4 and match each other, so both go to Fresh 0. Group 4 is
      // emptied and reused, both destinations become Existing 4, which equals each window's own
      // group, and no moves are returned.
      return ListModule.Choose<Tuple<Regroup.WindowView, Regroup.Destination>, Regroup.Move>(new Regroup.MoveBuilder(reuse, mixedSources, freshSize), assignments);
    }

    /// <summary>
    /// Field-by-field ordering of everything but the id, using the default generic comparer;
    /// CompareTo compares ids before calling this.
    /// </summary>
    internal static int CompareGroupViews<id>(Regroup.GroupView<id> @this, Regroup.GroupView<id> obj, Unit unitVar)
    {
      return Regroup.CompareGroupViewsWith<id>(LanguagePrimitives.GenericComparer, @this, obj, unitVar);
    }

    /// <summary>
    /// Orders by process paths, then categories (lists compared element by element through comp),
    /// then count, then rank. The first nonzero result is returned, so later fields only break
    /// ties.
    /// </summary>
    internal static int CompareGroupViewsWith<id>(IComparer comp, Regroup.GroupView<id> @this, Regroup.GroupView<id> objTemp, Unit unitVar)
    {
      int result = @this.groupProcPaths.CompareTo((object) objTemp.groupProcPaths, comp);
      if (result != 0)
        return result;
      result = @this.groupCategories.CompareTo((object) objTemp.groupCategories, comp);
      if (result != 0)
        return result;
      result = @this.groupCount.CompareTo(objTemp.groupCount);
      if (result != 0)
        return result;
      return @this.groupRank.CompareTo(objTemp.groupRank);
    }

    /// <summary>
    /// Field ordering for WindowView with the default generic comparer.
    /// </summary>
    internal static int CompareWindowViews(Regroup.WindowView @this, Regroup.WindowView obj, Unit unitVar)
    {
      return Regroup.CompareWindowViewsWith(LanguagePrimitives.GenericComparer, @this, obj, unitVar);
    }

    /// <summary>
    /// Orders by category, z-order, group option and target flag, in that sequence; the window
    /// handle and process path are not read here.
    /// </summary>
    internal static int CompareWindowViewsWith(IComparer comp, Regroup.WindowView @this, Regroup.WindowView objTemp, Unit unitVar)
    {
      int result = @this.windowCategory.CompareTo(objTemp.windowCategory);
      if (result != 0)
        return result;
      result = @this.stackRank.CompareTo(objTemp.stackRank);
      if (result != 0)
        return result;
      // Option comparison: None sorts before any Some, and two Some values compare their indices.
      result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, @this.groupIndex, objTemp.groupIndex);
      if (result != 0)
        return result;
      return @this.targetFlag.CompareTo(objTemp.targetFlag);
    }

    /// <summary>
    /// Immutable summary of one candidate group as chooseGroup sees it: its id, its members'
    /// process paths and categories, the member count and a rank, which plan sets to the smallest
    /// member z-order. Equality, hashing and ordering are structural over all five fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GroupView<T0> : IEquatable<Regroup.GroupView<T0>>, IComparable, IComparable<Regroup.GroupView<T0>>, IStructuralEquatable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly T0 groupId;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<string> groupProcPaths;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpList<int> groupCategories;
      /// <summary>
      /// Number of members; chooseGroup compares it with the tab limit and rejects zero.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int groupCount;
      /// <summary>
      /// chooseGroup tries lower ranks first. GroupViewBuilder fills this with the smallest member
      /// z-order, or int.MaxValue for an empty member list.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int groupRank;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public T0 id
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupId;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpList<string> procPaths
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupProcPaths;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpList<int> categories
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupCategories;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public int count
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupCount;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public int rank
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupRank;
        }
      }

      /// <summary>
      /// Stores the arguments as given; FSharpList values are immutable, so the stored lists cannot
      /// change afterwards.
      /// </summary>
      public GroupView(T0 id, FSharpList<string> procPaths, FSharpList<int> categories, int count, int rank)
      {
        this.groupId = id;
        this.groupProcPaths = procPaths;
        this.groupCategories = categories;
        this.groupCount = count;
        this.groupRank = rank;
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Regroup.GroupView<T0>, string>>(new PrintfFormat<FSharpFunc<Regroup.GroupView<T0>, string>, Unit, string, string, Regroup.GroupView<T0>>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by id with the generic comparer, then by the remaining fields through
      /// CompareGroupViews; a null argument sorts before this instance.
      /// </summary>
      public int CompareTo(Regroup.GroupView<T0> obj)
      {
        if (this == null)
          return obj == null ? 0 : -1;
        if (obj != null)
        {
          T0 thisId = this.groupId;
          T0 otherId = obj.groupId;
          int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T0>(LanguagePrimitives.GenericComparer, thisId, otherId);
          if (result < 0)
            return result;
          if (result > 0)
            return result;
          return Regroup.CompareGroupViews<T0>(this, obj, (Unit) null);
        }
        return 1;
      }

      public int CompareTo(object obj)
      {
        // The cast throws InvalidCastException for an argument that is not a GroupView of the same
        // type argument.
        return this.CompareTo((Regroup.GroupView<T0>) obj);
      }

      /// <summary>
      /// Same order as CompareTo(GroupView), but the caller's comparer is passed to the id and list
      /// comparisons.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        Regroup.GroupView<T0> groupView = (Regroup.GroupView<T0>) obj;
        if (this == null)
          return groupView == null ? 0 : -1;
        if (groupView != null)
        {
          T0 thisId = this.groupId;
          T0 otherId = groupView.groupId;
          int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T0>(comp, thisId, otherId);
          if (result < 0)
            return result;
          if (result > 0)
            return result;
          return Regroup.CompareGroupViewsWith<T0>(comp, this, groupView, (Unit) null);
        }
        return 1;
      }

      /// <summary>
      /// Folds rank, count, categories, procPaths and finally id into one hash. Each step adds the
      /// field hash, the running value shifted left by 6 and right by 2, and a fixed constant;
      /// arithmetic wraps on overflow. Lists and id are hashed through comp, so the result agrees
      /// with Equals(obj, comp).
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num = 0;
        num = -1640531527 + (this.rank + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.count + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.categories.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.procPaths.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        int idHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<T0>(comp, this.groupId);
        return -1640531527 + (idHash + ((num << 6) + (num >> 2)));
      }

      [CompilerGenerated]
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality with the caller's comparer: ids first, then both lists, count and
      /// rank. A null argument gives false.
      /// </summary>
      public bool Equals(Regroup.GroupView<T0> obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        if (obj != null)
        {
          T0 thisId = this.groupId;
          T0 otherId = obj.groupId;
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<T0>(comp, thisId, otherId))
            return this.procPaths.Equals((object) obj.procPaths, comp) && this.categories.Equals((object) obj.categories, comp) && (this.count == obj.count && this.rank == obj.rank);
          return false;
        }
        return false;
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        Regroup.GroupView<T0> local = this;
        Regroup.GroupView<T0> groupView = obj as Regroup.GroupView<T0>;
        if (groupView != null)
          return local.Equals(groupView, comp);
        return false;
      }

      /// <summary>
      /// Equality with F#'s default structural equality for the id and both lists, followed by
      /// plain integer checks on count and rank.
      /// </summary>
      public bool Equals(Regroup.GroupView<T0> obj)
      {
        if (this == null)
          return obj == null;
        if (obj != null)
        {
          T0 thisId = this.groupId;
          T0 otherId = obj.groupId;
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<T0>(thisId, otherId))
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<string>>(this.procPaths, obj.procPaths) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<int>>(this.categories, obj.categories) && (this.count == obj.count && this.rank == obj.rank);
          return false;
        }
        return false;
      }

      [CompilerGenerated]
      public sealed override bool Equals(object obj)
      {
        Regroup.GroupView<T0> groupView = obj as Regroup.GroupView<T0>;
        if (groupView != null)
          return this.Equals(groupView);
        return false;
      }
    }

    /// <summary>
    /// Where a target window goes. Existing(n) is group index n from the input windows, and
    /// Fresh(n) is the n-th new group opened by plan.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class Destination : IEquatable<Regroup.Destination>, IComparable, IComparable<Regroup.Destination>, IStructuralEquatable, IStructuralComparable
    {
      [DebuggerNonUserCode]
      internal Destination()
      {
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      [DebuggerNonUserCode]
      public static Regroup.Destination NewExisting(int item)
      {
        return new Regroup.Destination.Existing(item);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsExisting
      {
        [DebuggerNonUserCode] get
        {
          return this is Regroup.Destination.Existing;
        }
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      [DebuggerNonUserCode]
      public static Regroup.Destination NewFresh(int item)
      {
        return new Regroup.Destination.Fresh(item);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsFresh
      {
        [DebuggerNonUserCode] get
        {
          return this is Regroup.Destination.Fresh;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode] get
        {
          // Returns 1 for Fresh and 0 otherwise, matching the Tags constants.
          return !(this is Regroup.Destination.Fresh) ? 0 : 1;
        }
      }

      [CompilerGenerated]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Regroup.Destination, string>>(new PrintfFormat<FSharpFunc<Regroup.Destination, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Regroup.Destination, string>>(new PrintfFormat<FSharpFunc<Regroup.Destination, string>, Unit, string, string, Regroup.Destination>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders Existing before Fresh, and within one case by the number, so Existing 5 &lt; Fresh
      /// 0 &lt; Fresh 2. A null argument sorts before this value.
      /// </summary>
      public int CompareTo(Regroup.Destination obj)
      {
        if (this == null)
          return obj == null ? 0 : -1;
        if (obj != null)
        {
          if ((!(this is Regroup.Destination.Fresh) ? 0 : 1) == (!(obj is Regroup.Destination.Fresh) ? 0 : 1))
          {
            if (this is Regroup.Destination.Existing)
            {
              Regroup.Destination.Existing existing1 = (Regroup.Destination.Existing) this;
              Regroup.Destination.Existing existing2 = (Regroup.Destination.Existing) obj;
              int num = existing1.item;
              int intOrder = num.CompareTo(existing2.item);
              if (intOrder < 0)
                return -1;
              return intOrder > 0 ? 1 : 0;
            }
            Regroup.Destination.Fresh fresh1 = (Regroup.Destination.Fresh) this;
            Regroup.Destination.Fresh fresh2 = (Regroup.Destination.Fresh) obj;
            int num1 = fresh1.item;
            int num2 = fresh2.item;
            int intOrder1 = Operators.Compare<int>(num1, num2);
            if (intOrder1 < 0)
              return -1;
            return intOrder1 > 0 ? 1 : 0;
          }
          // Different cases: this difference is -1 when this is Existing and obj is Fresh, and 1
          // the other way round.
          return ((!(this is Regroup.Destination.Fresh) ? 0 : 1) - (!(obj is Regroup.Destination.Fresh) ? 0 : 1));
        }
        return 1;
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((Regroup.Destination) obj);
      }

      public int CompareTo(object obj, IComparer comp)
      {
        Regroup.Destination destination = (Regroup.Destination) obj;
        if (this == null)
          return obj == null ? 0 : -1;
        if (destination != null)
        {
          if ((!(this is Regroup.Destination.Fresh) ? 0 : 1) == (!(destination is Regroup.Destination.Fresh) ? 0 : 1))
          {
            if (this is Regroup.Destination.Existing)
            {
              Regroup.Destination.Existing existing1 = (Regroup.Destination.Existing) this;
              Regroup.Destination.Existing existing2 = (Regroup.Destination.Existing) destination;
              int num = existing1.item;
              int intOrder = num.CompareTo(existing2.item);
              if (intOrder < 0)
                return -1;
              return intOrder > 0 ? 1 : 0;
            }
            Regroup.Destination.Fresh fresh1 = (Regroup.Destination.Fresh) this;
            Regroup.Destination.Fresh fresh2 = (Regroup.Destination.Fresh) destination;
            int num1 = fresh1.item;
            int num2 = fresh2.item;
            int intOrder1 = Operators.Compare<int>(num1, num2);
            if (intOrder1 < 0)
              return -1;
            return intOrder1 > 0 ? 1 : 0;
          }
          return ((!(this is Regroup.Destination.Fresh) ? 0 : 1) - (!(destination is Regroup.Destination.Fresh) ? 0 : 1));
        }
        return 1;
      }

      /// <summary>
      /// The hash is a constant plus the item plus a case offset: 0 for Existing and 64 (1 &lt;&lt;
      /// 6) for Fresh. So Existing 64 and Fresh 0 share a hash, and Equals still tells them apart.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num;
        if (!(this is Regroup.Destination.Existing))
        {
          Regroup.Destination.Fresh fresh = (Regroup.Destination.Fresh) this;
          num = -1640531527 + (fresh.item + ((1 << 6) + (1 >> 2)));
        }
        else
        {
          Regroup.Destination.Existing existing = (Regroup.Destination.Existing) this;
          num = -1640531527 + (existing.item + ((0 << 6) + (0 >> 2)));
        }
        return num;
      }

      [CompilerGenerated]
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only when both values are the same case with the same number; comp is not consulted
      /// because the items are plain ints.
      /// </summary>
      public bool Equals(Regroup.Destination obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        if (obj != null)
        {
          if ((!(this is Regroup.Destination.Fresh) ? 0 : 1) != (!(obj is Regroup.Destination.Fresh) ? 0 : 1))
            return false;
          if (this is Regroup.Destination.Existing)
          {
            Regroup.Destination.Existing existing1 = (Regroup.Destination.Existing) this;
            Regroup.Destination.Existing existing2 = (Regroup.Destination.Existing) obj;
            return existing1.item == existing2.item;
          }
          Regroup.Destination.Fresh fresh1 = (Regroup.Destination.Fresh) this;
          Regroup.Destination.Fresh fresh2 = (Regroup.Destination.Fresh) obj;
          return fresh1.item == fresh2.item;
        }
        return false;
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        Regroup.Destination local = this;
        Regroup.Destination destination = obj as Regroup.Destination;
        if (destination != null)
          return local.Equals(destination, comp);
        return false;
      }

      public bool Equals(Regroup.Destination obj)
      {
        if (this == null)
          return obj == null;
        if (obj != null)
        {
          if ((!(this is Regroup.Destination.Fresh) ? 0 : 1) != (!(obj is Regroup.Destination.Fresh) ? 0 : 1))
            return false;
          if (this is Regroup.Destination.Existing)
          {
            Regroup.Destination.Existing existing1 = (Regroup.Destination.Existing) this;
            Regroup.Destination.Existing existing2 = (Regroup.Destination.Existing) obj;
            return existing1.item == existing2.item;
          }
          Regroup.Destination.Fresh fresh1 = (Regroup.Destination.Fresh) this;
          Regroup.Destination.Fresh fresh2 = (Regroup.Destination.Fresh) obj;
          return fresh1.item == fresh2.item;
        }
        return false;
      }

      [CompilerGenerated]
      public sealed override bool Equals(object obj)
      {
        Regroup.Destination destination = obj as Regroup.Destination;
        if (destination != null)
          return this.Equals(destination);
        return false;
      }

      /// <summary>
      /// Destination naming an existing group index taken from WindowView.group.
      /// </summary>
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
      [CompilerGenerated]
      [DebuggerTypeProxy(typeof (Regroup.Destination.ExistingItemProxy))]
      public class Existing : Regroup.Destination
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item;

        [DebuggerNonUserCode]
        internal Existing(int item)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode] get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Destination naming a group opened during plan, numbered from 0 in the order it was opened.
      /// </summary>
      [CompilerGenerated]
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
      [DebuggerTypeProxy(typeof (Regroup.Destination.FreshItemProxy))]
      public class Fresh : Regroup.Destination
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item;

        [DebuggerNonUserCode]
        internal Fresh(int item)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode] get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger view that exposes the number wrapped by an Existing value.
      /// </summary>
      internal class ExistingItemProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Regroup.Destination.Existing _obj;

        [DebuggerNonUserCode]
        public ExistingItemProxy(Regroup.Destination.Existing obj)
        {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode] get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Debugger view that exposes the number wrapped by a Fresh value.
      /// </summary>
      internal class FreshItemProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Regroup.Destination.Fresh _obj;

        [DebuggerNonUserCode]
        public FreshItemProxy(Regroup.Destination.Fresh obj)
        {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode] get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Integer tags matching the Tag property.
      /// </summary>
      [CompilerGenerated]
      public static class Tags
      {
        public const int Existing = 0;
        public const int Fresh = 1;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class Move : IEquatable<Regroup.Move>, IComparable, IComparable<Regroup.Move>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Handle of the window to move, copied from WindowView.hwnd.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IntPtr windowHandle;
      /// <summary>
      /// Group the window was in before the move, or None if it had none.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<int> sourceGroup;
      /// <summary>
      /// Existing(n) when the window joins group n, including a group taken over by a Fresh
      /// destination; Fresh(n) when it goes to a new group that did not inherit one.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Regroup.Destination targetDestination;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public IntPtr hwnd
      {
        [DebuggerNonUserCode]
        get
        {
          return this.windowHandle;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpOption<int> source
      {
        [DebuggerNonUserCode]
        get
        {
          return this.sourceGroup;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public Regroup.Destination destination
      {
        [DebuggerNonUserCode]
        get
        {
          return this.targetDestination;
        }
      }

      /// <summary>
      /// MoveBuilder builds each Move from the window's handle and current group plus the resolved
      /// destination.
      /// </summary>
      public Move(IntPtr hwnd, FSharpOption<int> source, Regroup.Destination destination)
      {
        this.windowHandle = hwnd;
        this.sourceGroup = source;
        this.targetDestination = destination;
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Regroup.Move, string>>(new PrintfFormat<FSharpFunc<Regroup.Move, string>, Unit, string, string, Regroup.Move>("%+A")).Invoke(this);
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((Regroup.Move) obj);
      }

      [CompilerGenerated]
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        Regroup.Move local = this;
        Regroup.Move move = obj as Regroup.Move;
        if (move != null)
          return local.Equals(move, comp);
        return false;
      }

      [CompilerGenerated]
      public sealed override bool Equals(object obj)
      {
        Regroup.Move move = obj as Regroup.Move;
        if (move != null)
          return this.Equals(move);
        return false;
      }
    }

    /// <summary>
    /// Predicate for chooseGroup's first filter; it carries the optional limit captured when
    /// chooseGroup runs.
    /// </summary>
    [Serializable]
    internal sealed class TabLimitFilter<id> : FSharpFunc<Regroup.GroupView<id>, bool>
    {
      public FSharpOption<int> tabLimit;

      [DebuggerNonUserCode]
      internal TabLimitFilter(FSharpOption<int> tabLimit)
      {
        this.tabLimit = tabLimit;
      }

      public override bool Invoke(Regroup.GroupView<id> g)
      {
        if (this.tabLimit == null)
          return true;
        FSharpOption<int> limit = this.tabLimit;
        // Strictly below the limit: with Some 3 a group of 2 passes and a group of 3 does not. A
        // limit of 0 or less rejects every group.
        return g.groupCount < limit.Value;
      }
    }

    /// <summary>
    /// Drops groups with no members.
    /// </summary>
    [Serializable]
    internal sealed class NonEmptyGroupFilter<id> : FSharpFunc<Regroup.GroupView<id>, bool>
    {
      [DebuggerNonUserCode]
      internal NonEmptyGroupFilter()
      {
      }

      public override bool Invoke(Regroup.GroupView<id> g)
      {
        return g.groupCount > 0;
      }

      /// <summary>
      /// Stateless, so one shared instance serves every call.
      /// </summary>
      internal static readonly Regroup.NonEmptyGroupFilter<id> Shared = new Regroup.NonEmptyGroupFilter<id>();
    }

    /// <summary>
    /// Sort key for chooseGroup: the group's rank.
    /// </summary>
    [Serializable]
    internal sealed class GroupRankSelector<id> : FSharpFunc<Regroup.GroupView<id>, int>
    {
      [DebuggerNonUserCode]
      internal GroupRankSelector()
      {
      }

      public override int Invoke(Regroup.GroupView<id> g)
      {
        return g.groupRank;
      }

      internal static readonly Regroup.GroupRankSelector<id> Shared = new Regroup.GroupRankSelector<id>();
    }

    /// <summary>
    /// Decides whether a target can join a group. A positive category takes precedence and matches
    /// any member with that category; otherwise the process path must equal a member's path.
    /// </summary>
    [Serializable]
    internal sealed class GroupMatcher<id> : FSharpFunc<Regroup.GroupView<id>, bool>
    {
      public string procPath;
      public int category;

      [DebuggerNonUserCode]
      internal GroupMatcher(string procPath, int category)
      {
        this.procPath = procPath;
        this.category = category;
      }

      public override bool Invoke(Regroup.GroupView<id> g)
      {
        // When category > 0 the process path is ignored, so windows of different processes can
        // share a group by category.
        if (this.category > 0)
          return ListModule.Exists<int>(new Regroup.CategoryMatcher(this.category), g.groupCategories);
        // Category 0 or below falls back to exact process-path matching.
        return ListModule.Exists<string>(new Regroup.ProcPathMatcher(this.procPath), g.groupProcPaths);
      }
    }

    /// <summary>
    /// Exists predicate comparing a member's category with the target's.
    /// </summary>
    [Serializable]
    internal sealed class CategoryMatcher : FSharpFunc<int, bool>
    {
      public int category;

      [DebuggerNonUserCode]
      internal CategoryMatcher(int category)
      {
        this.category = category;
      }

      public override bool Invoke(int y)
      {
        return this.category == y;
      }
    }

    /// <summary>
    /// Exists predicate comparing a member's process path with the target's.
    /// </summary>
    [Serializable]
    internal sealed class ProcPathMatcher : FSharpFunc<string, bool>
    {
      public string procPath;

      [DebuggerNonUserCode]
      internal ProcPathMatcher(string procPath)
      {
        this.procPath = procPath;
      }

      public override bool Invoke(string y)
      {
        // Ordinal, case-sensitive comparison; two null paths compare equal.
        return string.Equals(this.procPath, y);
      }
    }

    /// <summary>
    /// Extracts the id that chooseGroup returns.
    /// </summary>
    [Serializable]
    internal sealed class GroupIdSelector<id> : FSharpFunc<Regroup.GroupView<id>, id>
    {
      [DebuggerNonUserCode]
      internal GroupIdSelector()
      {
      }

      public override id Invoke(Regroup.GroupView<id> g)
      {
        return g.groupId;
      }

      internal static readonly Regroup.GroupIdSelector<id> Shared = new Regroup.GroupIdSelector<id>();
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class WindowView : IEquatable<Regroup.WindowView>, IComparable, IComparable<Regroup.WindowView>, IStructuralEquatable, IStructuralComparable
    {
      /// <summary>
      /// Native window handle, carried into Move.hwnd unchanged.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly IntPtr windowHandle;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly string processPath;
      /// <summary>
      /// Category number; GroupMatcher treats values above 0 as a grouping key and ignores the
      /// rest.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int windowCategory;
      /// <summary>
      /// Z-order position. Lower values are placed first and give a group its rank.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int stackRank;
      /// <summary>
      /// Current group index, or None for a window in no group.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly FSharpOption<int> groupIndex;
      /// <summary>
      /// True for windows plan must place; other windows stay where they are and only shape the
      /// existing groups.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool targetFlag;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public IntPtr hwnd
      {
        [DebuggerNonUserCode]
        get
        {
          return this.windowHandle;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string procPath
      {
        [DebuggerNonUserCode]
        get
        {
          return this.processPath;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int category
      {
        [DebuggerNonUserCode]
        get
        {
          return this.windowCategory;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public int zorder
      {
        [DebuggerNonUserCode]
        get
        {
          return this.stackRank;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public FSharpOption<int> group
      {
        [DebuggerNonUserCode]
        get
        {
          return this.groupIndex;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public bool isTarget
      {
        [DebuggerNonUserCode]
        get
        {
          return this.targetFlag;
        }
      }

      /// <summary>
      /// Positional constructor; the arguments are stored as given.
      /// </summary>
      public WindowView(IntPtr hwnd, string procPath, int category, int zorder, FSharpOption<int> group, bool isTarget)
      {
        this.windowHandle = hwnd;
        this.processPath = procPath;
        this.windowCategory = category;
        this.stackRank = zorder;
        this.groupIndex = group;
        this.targetFlag = isTarget;
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Regroup.WindowView, string>>(new PrintfFormat<FSharpFunc<Regroup.WindowView, string>, Unit, string, string, Regroup.WindowView>("%+A")).Invoke(this);
      }

      public int CompareTo(object obj)
      {
        return this.CompareTo((Regroup.WindowView) obj);
      }

      [CompilerGenerated]
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        Regroup.WindowView local = this;
        Regroup.WindowView windowView = obj as Regroup.WindowView;
        if (windowView != null)
          return local.Equals(windowView, comp);
        return false;
      }

      [CompilerGenerated]
      public sealed override bool Equals(object obj)
      {
        Regroup.WindowView windowView = obj as Regroup.WindowView;
        if (windowView != null)
          return this.Equals(windowView);
        return false;
      }
    }

    /// <summary>
    /// Selects the windows that plan places.
    /// </summary>
    [Serializable]
    internal sealed class TargetWindowFilter : FSharpFunc<Regroup.WindowView, bool>
    {
      [DebuggerNonUserCode]
      internal TargetWindowFilter()
      {
      }

      public override bool Invoke(Regroup.WindowView w)
      {
        return w.targetFlag;
      }

      internal static readonly Regroup.TargetWindowFilter Shared = new Regroup.TargetWindowFilter();
    }

    /// <summary>
    /// Sort key giving ascending z-order.
    /// </summary>
    [Serializable]
    internal sealed class ZOrderSelector : FSharpFunc<Regroup.WindowView, int>
    {
      [DebuggerNonUserCode]
      internal ZOrderSelector()
      {
      }

      public override int Invoke(Regroup.WindowView w)
      {
        return w.stackRank;
      }

      internal static readonly Regroup.ZOrderSelector Shared = new Regroup.ZOrderSelector();
    }

    /// <summary>
    /// Selects the windows that form the initial Existing groups.
    /// </summary>
    [Serializable]
    internal sealed class NonTargetWindowFilter : FSharpFunc<Regroup.WindowView, bool>
    {
      [DebuggerNonUserCode]
      internal NonTargetWindowFilter()
      {
      }

      public override bool Invoke(Regroup.WindowView w)
      {
        return !w.targetFlag;
      }

      internal static readonly Regroup.NonTargetWindowFilter Shared = new Regroup.NonTargetWindowFilter();
    }

    /// <summary>
    /// Pairs a grouped window with Existing(index); Map on None gives None, so Choose drops
    /// ungrouped windows.
    /// </summary>
    [Serializable]
    internal sealed class ExistingGroupMapper : FSharpFunc<Regroup.WindowView, FSharpOption<Tuple<Regroup.Destination, Regroup.WindowView>>>
    {
      [DebuggerNonUserCode]
      internal ExistingGroupMapper()
      {
      }

      public override FSharpOption<Tuple<Regroup.Destination, Regroup.WindowView>> Invoke(Regroup.WindowView w)
      {
        return OptionModule.Map<int, Tuple<Regroup.Destination, Regroup.WindowView>>(new Regroup.ExistingDestinationPairer(w), w.groupIndex);
      }

      internal static readonly Regroup.ExistingGroupMapper Shared = new Regroup.ExistingGroupMapper();
    }

    /// <summary>
    /// Wraps a group index as Existing and pairs it with the captured window.
    /// </summary>
    [Serializable]
    internal sealed class ExistingDestinationPairer : FSharpFunc<int, Tuple<Regroup.Destination, Regroup.WindowView>>
    {
      public Regroup.WindowView window;

      [DebuggerNonUserCode]
      internal ExistingDestinationPairer(Regroup.WindowView window)
      {
        this.window = window;
      }

      public override Tuple<Regroup.Destination, Regroup.WindowView> Invoke(int g)
      {
        return new Tuple<Regroup.Destination, Regroup.WindowView>(Regroup.Destination.NewExisting(g), this.window);
      }
    }

    /// <summary>
    /// Grouping key for the Existing seeds.
    /// </summary>
    [Serializable]
    internal sealed class DestinationSelector : FSharpFunc<Tuple<Regroup.Destination, Regroup.WindowView>, Regroup.Destination>
    {
      [DebuggerNonUserCode]
      internal DestinationSelector()
      {
      }

      public override Regroup.Destination Invoke(Tuple<Regroup.Destination, Regroup.WindowView> tupledArg)
      {
        return tupledArg.Item1;
      }

      internal static readonly Regroup.DestinationSelector Shared = new Regroup.DestinationSelector();
    }

    /// <summary>
    /// Turns GroupBy's (key, pairs) output into (destination, windows) by dropping the repeated key
    /// from each pair.
    /// </summary>
    [Serializable]
    internal sealed class DestinationWindowsProjector : FSharpFunc<Tuple<Regroup.Destination, FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>>>, Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>
    {
      [DebuggerNonUserCode]
      internal DestinationWindowsProjector()
      {
      }

      public override Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> Invoke(Tuple<Regroup.Destination, FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>>> tupledArg)
      {
        Regroup.Destination destination = tupledArg.Item1;
        FSharpList<Tuple<Regroup.Destination, Regroup.WindowView>> tupleLst = tupledArg.Item2;
        return new Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>(destination, ListModule.Map<Tuple<Regroup.Destination, Regroup.WindowView>, Regroup.WindowView>(Regroup.TupleWindowSelector.Shared, tupleLst));
      }

      internal static readonly Regroup.DestinationWindowsProjector Shared = new Regroup.DestinationWindowsProjector();
    }

    /// <summary>
    /// Keeps the window from a (destination, window) pair.
    /// </summary>
    [Serializable]
    internal sealed class TupleWindowSelector : FSharpFunc<Tuple<Regroup.Destination, Regroup.WindowView>, Regroup.WindowView>
    {
      [DebuggerNonUserCode]
      internal TupleWindowSelector()
      {
      }

      public override Regroup.WindowView Invoke(Tuple<Regroup.Destination, Regroup.WindowView> tupledArg)
      {
        return tupledArg.Item2;
      }

      internal static readonly Regroup.TupleWindowSelector Shared = new Regroup.TupleWindowSelector();
    }

    /// <summary>
    /// Builds the GroupView that chooseGroup works with from one entry of plan's working groups.
    /// </summary>
    [Serializable]
    internal sealed class GroupViewBuilder : FSharpFunc<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>, Regroup.GroupView<Regroup.Destination>>
    {
      [DebuggerNonUserCode]
      internal GroupViewBuilder()
      {
      }

      public override Regroup.GroupView<Regroup.Destination> Invoke(Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> tupledArg)
      {
        Regroup.Destination destination = tupledArg.Item1;
        FSharpList<Regroup.WindowView> windows = tupledArg.Item2;
        // Count is the member list length, and rank is the smallest member z-order. The fold
        // starts at int.MaxValue, so a lone member's z-order becomes the rank. Example: members
        // with z-orders 5, 2 and 9 give count 3 and rank 2.
        return new Regroup.GroupView<Regroup.Destination>(destination, ListModule.Map<Regroup.WindowView, string>(Regroup.ProcPathSelector.Shared, windows), ListModule.Map<Regroup.WindowView, int>(Regroup.CategorySelector.Shared, windows), windows.Length, ListModule.Fold<Regroup.WindowView, int>(Regroup.ZOrderMinFolder.Shared, int.MaxValue, windows));
      }

      internal static readonly Regroup.GroupViewBuilder Shared = new Regroup.GroupViewBuilder();
    }

    /// <summary>
    /// Member process paths feed GroupMatcher's path test.
    /// </summary>
    [Serializable]
    internal sealed class ProcPathSelector : FSharpFunc<Regroup.WindowView, string>
    {
      [DebuggerNonUserCode]
      internal ProcPathSelector()
      {
      }

      public override string Invoke(Regroup.WindowView m)
      {
        return m.processPath;
      }

      internal static readonly Regroup.ProcPathSelector Shared = new Regroup.ProcPathSelector();
    }

    /// <summary>
    /// Member categories feed GroupMatcher's category test.
    /// </summary>
    [Serializable]
    internal sealed class CategorySelector : FSharpFunc<Regroup.WindowView, int>
    {
      [DebuggerNonUserCode]
      internal CategorySelector()
      {
      }

      public override int Invoke(Regroup.WindowView m)
      {
        return m.windowCategory;
      }

      internal static readonly Regroup.CategorySelector Shared = new Regroup.CategorySelector();
    }

    /// <summary>
    /// Fold step that keeps the smaller of the running minimum and a member's z-order.
    /// </summary>
    [Serializable]
    internal sealed class ZOrderMinFolder : OptimizedClosures.FSharpFunc<int, Regroup.WindowView, int>
    {
      [DebuggerNonUserCode]
      internal ZOrderMinFolder()
      {
      }

      public override int Invoke(int best, Regroup.WindowView m)
      {
        int zorder = m.stackRank;
        // On a tie it returns the member's z-order, which equals best, so the result is the same
        // either way.
        if (best < zorder)
          return best;
        return zorder;
      }

      internal static readonly Regroup.ZOrderMinFolder Shared = new Regroup.ZOrderMinFolder();
    }

    /// <summary>
    /// Tests whether a working-group entry has the given destination.
    /// </summary>
    [Serializable]
    internal sealed class DestinationEqualityMatcher : FSharpFunc<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>, bool>
    {
      public Regroup.Destination destination;

      [DebuggerNonUserCode]
      internal DestinationEqualityMatcher(Regroup.Destination destination)
      {
        this.destination = destination;
      }

      public override bool Invoke(Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> tupledArg)
      {
        // Structural equality: same case and same number.
        return tupledArg.Item1.Equals(this.destination, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Map step that adds a target to the end of the entry whose destination matches and rebuilds
    /// every other entry with its members unchanged.
    /// </summary>
    [Serializable]
    internal sealed class DestinationAppender : FSharpFunc<Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>, Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>>
    {
      public Regroup.WindowView target;
      public Regroup.Destination destination;

      [DebuggerNonUserCode]
      internal DestinationAppender(Regroup.WindowView target, Regroup.Destination destination)
      {
        this.target = target;
        this.destination = destination;
      }

      public override Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> Invoke(Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>> tupledArg)
      {
        Regroup.Destination destination = tupledArg.Item1;
        FSharpList<Regroup.WindowView> group = tupledArg.Item2;
        // Appending at the end keeps members in placement order, and the path and category lists
        // in GroupView follow that order.
        if (destination.Equals(this.destination, LanguagePrimitives.GenericEqualityComparer))
          return new Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>(destination, Operators.op_Append<Regroup.WindowView>(group, FSharpList<Regroup.WindowView>.Cons(this.target, FSharpList<Regroup.WindowView>.Empty)));
        return new Tuple<Regroup.Destination, FSharpList<Regroup.WindowView>>(destination, group);
      }
    }

    /// <summary>
    /// Pairs each grouped window with its group index for the emptied-group pass; ungrouped windows
    /// are dropped.
    /// </summary>
    [Serializable]
    internal sealed class GroupIndexTagger : FSharpFunc<Regroup.WindowView, FSharpOption<Tuple<int, Regroup.WindowView>>>
    {
      [DebuggerNonUserCode]
      internal GroupIndexTagger()
      {
      }

      public override FSharpOption<Tuple<int, Regroup.WindowView>> Invoke(Regroup.WindowView w)
      {
        return OptionModule.Map<int, Tuple<int, Regroup.WindowView>>(new Regroup.IndexedWindowPairer(w), w.groupIndex);
      }

      internal static readonly Regroup.GroupIndexTagger Shared = new Regroup.GroupIndexTagger();
    }

    /// <summary>
    /// Pairs a group index with the captured window.
    /// </summary>
    [Serializable]
    internal sealed class IndexedWindowPairer : FSharpFunc<int, Tuple<int, Regroup.WindowView>>
    {
      public Regroup.WindowView window;

      [DebuggerNonUserCode]
      internal IndexedWindowPairer(Regroup.WindowView window)
      {
        this.window = window;
      }

      public override Tuple<int, Regroup.WindowView> Invoke(int g)
      {
        return new Tuple<int, Regroup.WindowView>(g, this.window);
      }
    }

    /// <summary>
    /// GroupBy key: the group index.
    /// </summary>
    [Serializable]
    internal sealed class IndexSelector : FSharpFunc<Tuple<int, Regroup.WindowView>, int>
    {
      [DebuggerNonUserCode]
      internal IndexSelector()
      {
      }

      public override int Invoke(Tuple<int, Regroup.WindowView> tupledArg)
      {
        return tupledArg.Item1;
      }

      internal static readonly Regroup.IndexSelector Shared = new Regroup.IndexSelector();
    }

    /// <summary>
    /// Keeps a group only when ForAll finds that every window in it is a target. GroupBy never
    /// produces an empty group, so ForAll is never true for an empty one here.
    /// </summary>
    [Serializable]
    internal sealed class AllTargetedChecker : FSharpFunc<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>, bool>
    {
      [DebuggerNonUserCode]
      internal AllTargetedChecker()
      {
      }

      public override bool Invoke(Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>> tupledArg)
      {
        FSharpList<Tuple<int, Regroup.WindowView>> list = tupledArg.Item2;
        return ListModule.ForAll<Tuple<int, Regroup.WindowView>>(Regroup.TargetFlagSelector.Shared, list);
      }

      internal static readonly Regroup.AllTargetedChecker Shared = new Regroup.AllTargetedChecker();
    }

    /// <summary>
    /// ForAll predicate: the window's target flag.
    /// </summary>
    [Serializable]
    internal sealed class TargetFlagSelector : FSharpFunc<Tuple<int, Regroup.WindowView>, bool>
    {
      [DebuggerNonUserCode]
      internal TargetFlagSelector()
      {
      }

      public override bool Invoke(Tuple<int, Regroup.WindowView> tupledArg)
      {
        Regroup.WindowView w = tupledArg.Item2;
        return w.targetFlag;
      }

      internal static readonly Regroup.TargetFlagSelector Shared = new Regroup.TargetFlagSelector();
    }

    /// <summary>
    /// Reduces a group to (index, smallest z-order of its windows) for the emptied map.
    /// </summary>
    [Serializable]
    internal sealed class MinZOrderByGroup : FSharpFunc<Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>>, Tuple<int, int>>
    {
      [DebuggerNonUserCode]
      internal MinZOrderByGroup()
      {
      }

      public override Tuple<int, int> Invoke(Tuple<int, FSharpList<Tuple<int, Regroup.WindowView>>> tupledArg)
      {
        int group = tupledArg.Item1;
        FSharpList<Tuple<int, Regroup.WindowView>> tupleLst = tupledArg.Item2;
        // The fold is seeded with int.MaxValue; every group here has at least one window, so the
        // seed never survives.
        return new Tuple<int, int>(group, ListModule.Fold<Tuple<int, Regroup.WindowView>, int>(Regroup.MinZOrderFolder.Shared, int.MaxValue, tupleLst));
      }

      internal static readonly Regroup.MinZOrderByGroup Shared = new Regroup.MinZOrderByGroup();
    }

    /// <summary>
    /// The same minimum fold as ZOrderMinFolder, reading the window out of an (index, window) pair.
    /// </summary>
    [Serializable]
    internal sealed class MinZOrderFolder : OptimizedClosures.FSharpFunc<int, Tuple<int, Regroup.WindowView>, int>
    {
      [DebuggerNonUserCode]
      internal MinZOrderFolder()
      {
      }

      public override int Invoke(int best, Tuple<int, Regroup.WindowView> tupledArg)
      {
        int zorder = tupledArg.Item2.stackRank;
        if (best < zorder)
          return best;
        return zorder;
      }

      internal static readonly Regroup.MinZOrderFolder Shared = new Regroup.MinZOrderFolder();
    }

    /// <summary>
    /// Selects the assignments that went to Fresh(freshId).
    /// </summary>
    [Serializable]
    internal sealed class FreshDestinationMatcher : FSharpFunc<Tuple<Regroup.WindowView, Regroup.Destination>, bool>
    {
      public int freshId;

      [DebuggerNonUserCode]
      internal FreshDestinationMatcher(int freshId)
      {
        this.freshId = freshId;
      }

      public override bool Invoke(Tuple<Regroup.WindowView, Regroup.Destination> tupledArg)
      {
        Regroup.Destination destination = tupledArg.Item2;
        // A new Fresh value is built for each call and compared structurally, so reference
        // identity does not matter.
        Regroup.Destination fresh = Regroup.Destination.NewFresh(this.freshId);
        return destination.Equals(fresh, LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Source group of an assigned window; None lets Choose skip ungrouped windows.
    /// </summary>
    [Serializable]
    internal sealed class GroupOfWindowSelector : FSharpFunc<Tuple<Regroup.WindowView, Regroup.Destination>, FSharpOption<int>>
    {
      [DebuggerNonUserCode]
      internal GroupOfWindowSelector()
      {
      }

      public override FSharpOption<int> Invoke(Tuple<Regroup.WindowView, Regroup.Destination> tupledArg)
      {
        return tupledArg.Item1.groupIndex;
      }

      internal static readonly Regroup.GroupOfWindowSelector Shared = new Regroup.GroupOfWindowSelector();
    }

    /// <summary>
    /// Filters source group indices: a group passes only if it is in emptied and not yet in taken.
    /// </summary>
    [Serializable]
    internal sealed class AvailableFreshIdFilter : FSharpFunc<int, bool>
    {
      public FSharpMap<int, int> emptied;
      public FSharpRef<FSharpSet<int>> taken;

      [DebuggerNonUserCode]
      internal AvailableFreshIdFilter(FSharpMap<int, int> emptied, FSharpRef<FSharpSet<int>> taken)
      {
        this.emptied = emptied;
        this.taken = taken;
      }

      public override bool Invoke(int g)
      {
        // taken is read through the ref cell on each call, so groups claimed earlier in plan's
        // loop are excluded.
        if (this.emptied.ContainsKey(g))
          return !this.taken.contents.Contains(g);
        return false;
      }
    }

    /// <summary>
    /// Sort key (smallest z-order of the emptied group, group index) for ranking reuse candidates.
    /// </summary>
    [Serializable]
    internal sealed class SortKeyBySize : FSharpFunc<int, Tuple<int, int>>
    {
      public FSharpMap<int, int> emptied;

      [DebuggerNonUserCode]
      internal SortKeyBySize(FSharpMap<int, int> emptied)
      {
        this.emptied = emptied;
      }

      public override Tuple<int, int> Invoke(int g)
      {
        // The indexer throws KeyNotFoundException for a missing key; plan only passes groups that
        // AvailableFreshIdFilter already found in emptied.
        return new Tuple<int, int>(this.emptied[g], g);
      }
    }

    /// <summary>
    /// Current group of a non-target window; None for targets and ungrouped windows. plan collects
    /// these into mixedSources.
    /// </summary>
    [Serializable]
    internal sealed class UntargetedGroupSelector : FSharpFunc<Regroup.WindowView, FSharpOption<int>>
    {
      [DebuggerNonUserCode]
      internal UntargetedGroupSelector()
      {
      }

      public override FSharpOption<int> Invoke(Regroup.WindowView w)
      {
        if (w.targetFlag)
          return null;
        return w.groupIndex;
      }

      internal static readonly Regroup.UntargetedGroupSelector Shared = new Regroup.UntargetedGroupSelector();
    }

    /// <summary>
    /// Fresh number of an assignment, or None for Existing, so CountBy counts only Fresh
    /// destinations.
    /// </summary>
    [Serializable]
    internal sealed class FreshIdSelector : FSharpFunc<Tuple<Regroup.WindowView, Regroup.Destination>, FSharpOption<int>>
    {
      [DebuggerNonUserCode]
      internal FreshIdSelector()
      {
      }

      public override FSharpOption<int> Invoke(Tuple<Regroup.WindowView, Regroup.Destination> tupledArg)
      {
        Regroup.Destination destination = tupledArg.Item2;
        if (destination is Regroup.Destination.Fresh)
        {
          Regroup.Destination.Fresh fresh = (Regroup.Destination.Fresh) destination;
          return FSharpOption<int>.Some(fresh.item);
        }
        return null;
      }

      internal static readonly Regroup.FreshIdSelector Shared = new Regroup.FreshIdSelector();
    }

    /// <summary>
    /// Key selector for CountBy, so each Fresh number counts under itself.
    /// </summary>
    [Serializable]
    internal sealed class IdentityInt : FSharpFunc<int, int>
    {
      [DebuggerNonUserCode]
      internal IdentityInt()
      {
      }

      public override int Invoke(int x)
      {
        return x;
      }

      internal static readonly Regroup.IdentityInt Shared = new Regroup.IdentityInt();
    }

    /// <summary>
    /// Final step of plan: resolves each assignment's destination through reuse and decides whether
    /// it produces a Move.
    /// </summary>
    [Serializable]
    internal sealed class MoveBuilder : FSharpFunc<Tuple<Regroup.WindowView, Regroup.Destination>, FSharpOption<Regroup.Move>>
    {
      public FSharpRef<FSharpMap<int, int>> reuse;
      public FSharpSet<int> mixedSources;
      public FSharpMap<int, int> freshSize;

      [DebuggerNonUserCode]
      internal MoveBuilder(FSharpRef<FSharpMap<int, int>> reuse, FSharpSet<int> mixedSources, FSharpMap<int, int> freshSize)
      {
        this.reuse = reuse;
        this.mixedSources = mixedSources;
        this.freshSize = freshSize;
      }

      public override FSharpOption<Regroup.Move> Invoke(Tuple<Regroup.WindowView, Regroup.Destination> tupledArg)
      {
        Regroup.WindowView window = tupledArg.Item1;
        Regroup.Destination planned = tupledArg.Item2;
        Regroup.Destination destination;
        // A Fresh destination that took over an emptied group becomes Existing of that group; a
        // Fresh number with no reuse entry stays Fresh.
        if (planned is Regroup.Destination.Fresh)
        {
          int freshId = ((Regroup.Destination.Fresh) planned).item;
          // reuse is read through the ref cell, so it holds every entry the reuse pass added.
          FSharpOption<int> reused = this.reuse.contents.TryFind(freshId);
          if (reused == null)
            destination = Regroup.Destination.NewFresh(freshId);
          else
            destination = Regroup.Destination.NewExisting(reused.Value);
        }
        else
          destination = planned;

        bool skip;
        // A Fresh destination with exactly one window is skipped when that window's source group
        // still has non-target windows. A larger Fresh group, or a lone window that has no group
        // or comes from a group without non-target windows, still moves.
        if (destination is Regroup.Destination.Fresh)
        {
          int freshId = ((Regroup.Destination.Fresh) destination).item;
          FSharpOption<int> size = this.freshSize.TryFind(freshId);
          // freshSize is keyed by the original Fresh number, which equals the resolved number here
          // because only Fresh destinations without a reuse entry reach this branch.
          if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(size, FSharpOption<int>.Some(1)))
            skip = window.groupIndex != null && this.mixedSources.Contains(window.groupIndex.Value);
          else
            skip = false;
        }
        else
        {
          // Example: a target in group 3 whose destination resolves to Existing 3 is already there
          // and yields no Move; the same target sent to Existing 5 does.
          int groupId = ((Regroup.Destination.Existing) destination).item;
          skip = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(window.groupIndex, FSharpOption<int>.Some(groupId));
        }
        if (skip)
          return null;
        // source records the window's group before the move, or None for an ungrouped window.
        return FSharpOption<Regroup.Move>.Some(new Regroup.Move(window.windowHandle, window.groupIndex, destination));
      }
    }
  }
}
