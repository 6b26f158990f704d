/*
 * Defines the immutable values that describe tabs laid along a strip and the strip's measured
 * lengths, together with small function objects that the TabEdges module hands to list operations
 * as predicates, projections and fold steps. StripTab pairs a tab id with its alignment and pinned
 * flag. StripLengths carries four doubles. Both records compare, test equality and hash field by
 * field. The function objects capture a strip list, lengths or a single id. TabPositionMapper
 * combines a same-alignment filter, an id projection, an index search and an overlap fold with a
 * supplied length lookup to turn each StripTab into its id and an integer offset along the strip.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections;
using System.Diagnostics;
namespace Qualerel {
  public static partial class TabEdges {
    internal sealed partial class NotEqualPredicate<id> : FSharpFunc<id, bool> {
      /// <summary>
      /// Returns true when y differs from the Expected value under F# generic equality, so used as
      /// a filter it drops every occurrence of that one value.
      /// </summary>
      public override bool Invoke(id y)
      {
        return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(this.Expected, y);
      }
    }

    /// <summary>
    /// Immutable record for one tab on a strip: its id, its alignment and whether it is pinned.
    /// Equality, ordering and hashing all work on these three fields, so two StripTabs with the
    /// same id but a different pinned flag are distinct values.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class StripTab<id>: IEquatable<StripTab<id>>, IStructuralEquatable, IComparable<StripTab<id>>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly id tabValue;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly TabEdges.Align tabAlignment;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool pinned2;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public id tab
      {
        [DebuggerNonUserCode]
        get
        {
          return this.tabValue;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public TabEdges.Align tabAlign
      {
        [DebuggerNonUserCode]
        get
        {
          return this.tabAlignment;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public bool tabPinned
      {
        [DebuggerNonUserCode]
        get
        {
          return this.pinned2;
        }
      }
      public StripTab(id tab, TabEdges.Align tabAlign, bool tabPinned)
      {
        this.tabValue = tab;
        this.tabAlignment = tabAlign;
        this.pinned2 = tabPinned;
      }
      public override String ToString()
      {
        // The %+A format prints the record structurally, with field names, through F# formatting.
        var format = new PrintfFormat<FSharpFunc<StripTab<id>, String>, Unit, String, String, StripTab<id>>("%+A");
        return ExtraTopLevelOperators.PrintFormatToString(format).Invoke(this);
      }
      /// <summary>
      /// Ordering compares the tab id first, then the alignment, then the pinned flag, and returns
      /// at the first nonzero result. A null operand sorts before any instance, and two nulls
      /// compare equal.
      /// </summary>
      public int CompareTo(StripTab<id> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            id left = this.tab;
            id right = obj.tab;
            num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<id>(genericComparer, left, right);
            if (num < 0)
              return num;
            if (0 < num)
              return num;
            IComparer comparer = LanguagePrimitives.GenericComparer;
            int num2;
            TabEdges.Align left2 = this.tabAlign;
            TabEdges.Align right2 = obj.tabAlign;
            num2 = left2.CompareTo(right2, comparer);
            if (num2 < 0)
              return num2;
            if (0 < num2)
              return num2;
            bool left3 = this.tabPinned;
            bool right3 = obj.tabPinned;
            // Booleans are compared as 0 and 1, so an unpinned tab sorts before an otherwise equal
            // pinned one: false against true gives 0 < 1 and returns -1.
            if ((left3 ? 1 : 0) < (right3 ? 1 : 0))
              return -1;
            return (left3 ? 1 : 0) > (right3 ? 1 : 0) ? 1 : 0;
          }
          return 1;
        }
        if (obj != null)
          return -1;
        return 0;
      }
      public int CompareTo(object obj)
      {
        // The cast throws InvalidCastException when obj is not a StripTab of the same id type. A
        // null obj casts through, and the typed overload then returns 1.
        return CompareTo((StripTab<id>)((obj)));
      }
      /// <summary>
      /// Uses the same field order as the typed CompareTo, but hands the caller's comparer to the
      /// id and alignment comparisons instead of the F# generic comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        StripTab<id> other = (StripTab<id>)obj;
        if (this != null)
        {
          if (other != null)
          {
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<id>(comp, this.tabValue, other.tabValue);
            if (num < 0)
              return num;
            if (0 < num)
              return num;
            int num2 = this.tabAlignment.CompareTo(other.tabAlignment, comp);
            if (num2 < 0)
              return num2;
            if (0 < num2)
              return num2;
            bool left = this.pinned2;
            bool right = other.pinned2;
            if ((left ? 1 : 0) < (right ? 1 : 0))
              return -1;
            return (left ? 1 : 0) > (right ? 1 : 0) ? 1 : 0;
          }
          return 1;
        }
        if (other != null)
          return -1;
        return 0;
      }
      /// <summary>
      /// Folds the fields in reverse declaration order. Each step takes the running value shifted
      /// left by 6 plus shifted right by 2, adds the field's hash, and then adds the constant. For
      /// example, a pinned tab starting from 0 gives -1640531527 + 1 = -1640531526 before the
      /// alignment is mixed in. The sums wrap on overflow in the default unchecked context.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num = 0;
        num = -1640531527 + ((this.pinned2 ? 1 : 0) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (this.tabAlignment.GetHashCode(comp) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<id>(comp, this.tab) + ((num << 6) + (num >> 2)));
        return num;
      }
      public sealed override int GetHashCode()
      {
        // The parameterless hash reuses the comparer overload with F# generic equality, so the id
        // is hashed by F# structural rules.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Checks the id, then the alignment, then the pinned flag, each through the supplied
      /// comparer where one applies, and stops at the first mismatch. A null receiver equals only a
      /// null argument.
      /// </summary>
      public bool Equals(StripTab<id> obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj != null)
          {
            id tab = this.tab;
            id tab2 = obj.tab;
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<id>(comp, tab, tab2))
            {
              TabEdges.Align align = this.tabAlign;
              TabEdges.Align tabAlign = obj.tabAlign;
              if (align.Equals(tabAlign, comp))
              {
                return this.tabPinned == obj.tabPinned;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        else
        {
          return !(obj != null);
        }
      }
      public bool Equals(object obj, IEqualityComparer comp)
      {
        StripTab<id> other;
        // Any object that is not a StripTab of this id type, including null, gives false rather
        // than throwing.
        if ((other = (obj as StripTab<id>)) != null)
          return Equals(other, comp);
        return false;
      }
      /// <summary>
      /// This is the IEquatable path that .NET collections use by default. The id is tested with
      /// the ER form of F# generic equality and the alignment with its own parameterless Equals,
      /// not through a passed comparer.
      /// </summary>
      public bool Equals(StripTab<id> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            id tab = this.tab;
            id tab2 = obj.tab;
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<id>(tab, tab2))
            {
              if (this.tabAlign.Equals(obj.tabAlign))
              {
                return this.tabPinned == obj.tabPinned;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        else
        {
          return !(obj != null);
        }
      }
      public sealed override bool Equals(object obj)
      {
        StripTab<id> other;
        if ((other = (obj as StripTab<id>)) != null)
          return Equals(other);
        return false;
      }
    }
    /// <summary>
    /// Immutable record of four doubles. TabPositionMapper uses stripLength as the end position
    /// that end-placed groups are pushed against. The pinned and unpinned lengths are the values
    /// that the length functions below pass on to lengthIn.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class StripLengths: IEquatable<StripLengths>, IStructuralEquatable, IComparable<StripLengths>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double stripSize;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double overlapSize;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double pinnedSize;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double unpinnedSize;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public double stripLength
      {
        [DebuggerNonUserCode]
        get
        {
          return this.stripSize;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public double tabOverlap
      {
        [DebuggerNonUserCode]
        get
        {
          return this.overlapSize;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public double pinnedLength
      {
        [DebuggerNonUserCode]
        get
        {
          return this.pinnedSize;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public double unpinnedLength
      {
        [DebuggerNonUserCode]
        get
        {
          return this.unpinnedSize;
        }
      }
      public StripLengths(double stripLength, double tabOverlap, double pinnedLength, double unpinnedLength)
      {
        this.stripSize = stripLength;
        this.overlapSize = tabOverlap;
        this.pinnedSize = pinnedLength;
        this.unpinnedSize = unpinnedLength;
      }
      public override String ToString()
      {
        var format = new PrintfFormat<FSharpFunc<StripLengths, String>, Unit, String, String, StripLengths>("%+A");
        return ExtraTopLevelOperators.PrintFormatToString(format).Invoke(this);
      }
      public int CompareTo(StripLengths obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int num;
            IComparer genericComparer = LanguagePrimitives.GenericComparer;
            double left = this.stripSize;
            double right = obj.stripSize;
            // The three-way test settles ordinary numbers directly. Only when none of <, > or ==
            // holds, which happens when a NaN is involved, does it fall back to F# generic
            // comparison.
            num = ((left < right) ? (-1) : ((left > right) ? 1 : ((left == right) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, left, right))));
            if (num < 0)
              return num;
            if (0 < num)
              return num;
            // Once the strip lengths tie, ordering of the remaining fields is left to
            // TabEdges.CompareStripLengths.
            return TabEdges.CompareStripLengths(this, obj, null);
          }
          return 1;
        }
        if (obj != null)
          return -1;
        return 0;
      }
      public int CompareTo(object obj)
      {
        return CompareTo((StripLengths)((obj)));
      }
      public int CompareTo(object obj, IComparer comp)
      {
        StripLengths other = (StripLengths)obj;
        if (this != null)
        {
          if (other != null)
          {
            double left = this.stripSize;
            double right = other.stripSize;
            // Uses the same NaN fallback as the typed overload, but goes through the caller's
            // comparer.
            int num = ((left < right) ? (-1) : ((left > right) ? 1 : ((left == right) ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right))));
            if (num < 0)
              return num;
            if (0 < num)
              return num;
            // Ties on strip length go to TabEdges.CompareStripLengthsWith together with the
            // caller's comparer.
            return TabEdges.CompareStripLengthsWith(comp, this, other, null);
          }
          return 1;
        }
        if (other != null)
          return -1;
        return 0;
      }
      /// <summary>
      /// Uses the same mixing scheme as StripTab, folding in the unpinned length, the pinned
      /// length, the overlap and then the strip length, so the last declared field is mixed in
      /// first.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num = 0;
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.unpinnedSize) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.pinnedSize) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.overlapSize) + ((num << 6) + (num >> 2)));
        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.stripSize) + ((num << 6) + (num >> 2)));
        return num;
      }
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Compares the four doubles with ==, so the comparer is never consulted, and a NaN in any
      /// field makes this return false.
      /// </summary>
      public bool Equals(StripLengths obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (this.stripLength == obj.stripLength)
            {
              if (this.tabOverlap == obj.tabOverlap)
              {
                if (this.pinnedLength == obj.pinnedLength)
                {
                  return this.unpinnedLength == obj.unpinnedLength;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        else
        {
          return !(obj != null);
        }
      }
      public bool Equals(object obj, IEqualityComparer comp)
      {
        StripLengths other;
        if ((other = (obj as StripLengths)) != null)
          return Equals(other, comp);
        return false;
      }
      public bool Equals(StripLengths obj)
      {
        if (this != null)
        {
          // Field equality on the IEquatable path is delegated to TabEdges.StripLengthsEqual; only
          // the null cases are settled here.
          if (obj != null)
            return TabEdges.StripLengthsEqual(this, obj, null);
          return false;
        }
        else
        {
          return !(obj != null);
        }
      }
      public sealed override bool Equals(object obj)
      {
        StripLengths other;
        if ((other = (obj as StripLengths)) != null)
          return Equals(other);
        return false;
      }
    }

    /// <summary>
    /// Stateless converter from a Placed&lt;id&gt; to a StripTab that copies the id, alignment and
    /// pinned flag. The shared Instance avoids allocating one converter per use.
    /// </summary>
    [Serializable]
    internal sealed class TabStopFactory<id> : FSharpFunc<Placed<id>, StripTab<id>> {
      [DebuggerNonUserCode]
      internal TabStopFactory(){}
      public override StripTab<id> Invoke(Placed<id> p)
      {
        return new StripTab<id>(p.idValue, p.alignValue, p.pinnedValue);
      }
      internal static readonly TabStopFactory<id> Instance = new TabEdges.TabStopFactory<id>();
    }

    /// <summary>
    /// Matches a StripTab only when its id equals the captured id and it is pinned. An unpinned tab
    /// with that id gives false.
    /// </summary>
    [Serializable]
    internal sealed class HasTabPredicate<TTab> : FSharpFunc<StripTab<TTab>, bool> {
      [DebuggerNonUserCode]
      internal HasTabPredicate(TTab id)
      {
        this.id = id;
      }
      public override bool Invoke(StripTab<TTab> t)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<TTab>(t.tabValue, this.id) && t.pinned2;
      }
      public TTab id;
    }

    /// <summary>
    /// Matches on the id alone, whatever the tab's pin state or alignment. When ids are duplicated,
    /// each of them matches.
    /// </summary>
    [Serializable]
    internal sealed class FindStripTabPredicate<TTab> : FSharpFunc<StripTab<TTab>, bool> {
      [DebuggerNonUserCode]
      internal FindStripTabPredicate(TTab id)
      {
        this.id = id;
      }
      public override bool Invoke(StripTab<TTab> t)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<TTab>(t.tabValue, this.id);
      }
      public TTab id;
    }

    /// <summary>
    /// Captures a strip and two lengths so that a tab's length can be asked for by id alone. Each
    /// call forwards to TabEdges.lengthIn with the captured values.
    /// </summary>
    [Serializable]
    internal sealed class StripLengthFunc<id> : FSharpFunc<id, double> {
      [DebuggerNonUserCode]
      internal StripLengthFunc(FSharpList<StripTab<id>> strip, double pinnedLength, double unpinnedLength)
      {
        this.strip = strip;
        this.pinnedLength = pinnedLength;
        this.unpinnedLength = unpinnedLength;
      }
      public override double Invoke(id tab)
      {
        return TabEdges.lengthIn<id>(strip, pinnedLength, unpinnedLength, tab);
      }
      public FSharpList<StripTab<id>> strip;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public double pinnedLength;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public double unpinnedLength;
    }

    /// <summary>
    /// Maps a StripTab to its id and an integer offset along the strip. Tabs are grouped by
    /// alignment in strip order. A tab's offset is the group's start plus, for each earlier tab in
    /// its group, that tab's length minus the overlap.
    /// </summary>
    [Serializable]
    internal sealed class TabPositionMapper<id> : FSharpFunc<StripTab<id>, Tuple<id, int>> {
      [DebuggerNonUserCode]
      internal TabPositionMapper(StripLengths lengths, FSharpList<StripTab<id>> strip, FSharpFunc<id, double> lengthOf, double overlap)
      {
        this.lengths = lengths;
        this.strip = strip;
        this.lengthOf = lengthOf;
        this.overlap = overlap;
      }
      public override Tuple<id, int> Invoke(StripTab<id> t)
      {
        // u holds the ids of all strip tabs that share t's alignment, in strip order; when t came
        // from this strip, its own id is among them.
        FSharpList<id> u = ListModule.Map<StripTab<id>, id>(TabEdges.TabIdSelector<id>.Instance, ListModule.Filter<StripTab<id>>(new TabEdges.SameAlignFilter<id>(t), strip));
        double start;
        // For the alignment case with tag 1, the group is placed so its last tab ends at
        // stripSize, and the group length is the sum of lengths less one overlap per join.
        // Example: strip 500, lengths 100, 120 and 80, overlap 10 gives 300 - 2*10 = 280 and a
        // start of 220. Math.Max clamps the start to 0 when the group is longer than the strip.
        // Every other alignment starts at 0.
        if (t.tabAlignment.Tag == 1)
        {
          double groupLength = 0d;
          if (!u.IsEmpty)
          {
            double sum = 0d;
            foreach (id tab in u)
              sum += lengthOf.Invoke(tab);
            groupLength = sum - (u.Length - 1) * overlap;
          }
          start = Math.Max(0d, lengths.stripSize - groupLength);
        }
        else
          start = 0d;
        // FindIndex returns the first match, so duplicate ids all get the offset of the first one,
        // and it throws when t's id is absent from u.
        int index = ListModule.FindIndex<id>(new TabEdges.EqualToValue<id>(t.tabValue), u);
        // Continuing the example, the third tab has index 2, so before = (100-10) + (120-10) = 200
        // and its offset is 420; then 420 + 80 = 500 confirms the group ends at the strip's end.
        // The int cast truncates any fraction toward zero.
        double before = SeqModule.Fold<id, double>(new TabEdges.OverlapAccumulator<id>(lengthOf, overlap), 0d, SeqModule.Take<id>(index, u));
        return new Tuple<id, int>(t.tabValue, (int) (start + before));
      }
      public StripLengths lengths;
      public FSharpList<StripTab<id>> strip;
      public FSharpFunc<id, double> lengthOf;
      public double overlap;
    }

    /// <summary>
    /// Keeps StripTabs whose alignment equals the captured tab's under the F# generic equality
    /// comparer, so the captured tab always passes its own filter.
    /// </summary>
    [Serializable]
    internal sealed class SameAlignFilter<id> : FSharpFunc<StripTab<id>, bool> {
      [DebuggerNonUserCode]
      internal SameAlignFilter(StripTab<id> t)
      {
        this.t = t;
      }
      public override bool Invoke(StripTab<id> u)
      {
        return u.tabAlignment.Equals(this.t.tabAlignment, LanguagePrimitives.GenericEqualityComparer);
      }
      public StripTab<id> t;
    }

    /// <summary>
    /// Projects a StripTab to its id. It holds no state, so one shared Instance serves every call.
    /// </summary>
    [Serializable]
    internal sealed class TabIdSelector<id> : FSharpFunc<StripTab<id>, id> {
      [DebuggerNonUserCode]
      internal TabIdSelector(){}
      public override id Invoke(StripTab<id> u)
      {
        return u.tabValue;
      }
      internal static readonly TabIdSelector<id> Instance = new TabEdges.TabIdSelector<id>();
    }

    /// <summary>
    /// Tests a value for F# generic equality with the captured x. TabPositionMapper uses it to find
    /// a tab's index within its group.
    /// </summary>
    [Serializable]
    internal sealed class EqualToValue<id> : FSharpFunc<id, bool> {
      [DebuggerNonUserCode]
      internal EqualToValue(id x)
      {
        this.x = x;
      }
      public override bool Invoke(id y)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(this.x, y);
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public id x;
    }

    /// <summary>
    /// Fold step in which each tab adds its length and removes one overlap, so folding n tabs from
    /// 0 gives their total length minus n overlaps.
    /// </summary>
    [Serializable]
    internal sealed class OverlapAccumulator<id> : OptimizedClosures.FSharpFunc<double, id, double> {
      [DebuggerNonUserCode]
      internal OverlapAccumulator(FSharpFunc<id, double> lengthOf, double overlap)
      {
        this.lengthOf = lengthOf;
        this.overlap = overlap;
      }
      public override double Invoke(double acc, id u)
      {
        return acc + this.lengthOf.Invoke(u) - this.overlap;
      }
      public FSharpFunc<id, double> lengthOf;
      public double overlap;
    }

    /// <summary>
    /// Forwards to TabEdges.lengthIn with the captured strip and lengths, with the same behaviour
    /// as StripLengthFunc.
    /// </summary>
    [Serializable]
    internal sealed class DragLengthFunc<id> : FSharpFunc<id, double> {
      [DebuggerNonUserCode]
      internal DragLengthFunc(FSharpList<StripTab<id>> strip, double pinnedLength, double unpinnedLength)
      {
        this.strip = strip;
        this.pinnedLength = pinnedLength;
        this.unpinnedLength = unpinnedLength;
      }
      public override double Invoke(id tab)
      {
        return TabEdges.lengthIn<id>(strip, pinnedLength, unpinnedLength, tab);
      }
      public FSharpList<StripTab<id>> strip;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public double pinnedLength;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public double unpinnedLength;
    }

    /// <summary>
    /// Looks up a tab's alignment by id through TabEdges.alignIn over the captured strip.
    /// </summary>
    [Serializable]
    internal sealed class AlignOfFunc<id> : FSharpFunc<id, Align> {
      [DebuggerNonUserCode]
      internal AlignOfFunc(FSharpList<StripTab<id>> strip)
      {
        this.strip = strip;
      }
      public override Align Invoke(id tab)
      {
        return TabEdges.alignIn<id>(strip, tab);
      }
      public FSharpList<StripTab<id>> strip;
    }

    /// <summary>
    /// Tests for F# generic equality against the captured pivot id.
    /// </summary>
    [Serializable]
    internal sealed class PivotEquality<id> : FSharpFunc<id, bool> {
      [DebuggerNonUserCode]
      internal PivotEquality(id pivot)
      {
        this.pivot = pivot;
      }
      public override bool Invoke(id y)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(this.pivot, y);
      }
      public id pivot;
    }

    /// <summary>
    /// Tests for F# generic equality against the captured tab id.
    /// </summary>
    [Serializable]
    internal sealed class TabEquality<id> : FSharpFunc<id, bool> {
      [DebuggerNonUserCode]
      internal TabEquality(id tab)
      {
        this.tab = tab;
      }
      public override bool Invoke(id y)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(this.tab, y);
      }
      public id tab;
    }

    /// <summary>
    /// Projects a StripTab to its id, the same result as TabIdSelector.
    /// </summary>
    [Serializable]
    internal sealed class StripTabId<id> : FSharpFunc<StripTab<id>, id> {
      [DebuggerNonUserCode]
      internal StripTabId(){}
      public override id Invoke(StripTab<id> t)
      {
        return t.tabValue;
      }
      internal static readonly StripTabId<id> Instance = new TabEdges.StripTabId<id>();
    }

    /// <summary>
    /// Selects tabs outside the captured group whose alignment, as reported by alignOf, is
    /// AlignStart. The group check runs first, so alignOf is never called for tabs in the group.
    /// </summary>
    [Serializable]
    internal sealed class FreeStartAlignPredicate<id> : FSharpFunc<id, bool> {
      [DebuggerNonUserCode]
      internal FreeStartAlignPredicate(FSharpFunc<id, Align> alignOf, FSharpList<id> groupTabs)
      {
        this.alignOf = alignOf;
        this.groupTabs = groupTabs;
      }
      public override bool Invoke(id t)
      {
        return !TabEdges.GroupContainsTab<id>(this.groupTabs, t) && this.alignOf.Invoke(t).Equals(Align.AlignStart, LanguagePrimitives.GenericEqualityComparer);
      }
      public FSharpFunc<id, Align> alignOf;
      public FSharpList<id> groupTabs;
    }

    [Serializable]
    internal sealed partial class EndAlignedNonGroupPredicate<id> : FSharpFunc<id, bool> {
      /// <summary>
      /// Holds the same kind of alignment lookup and group of ids that FreeStartAlignPredicate
      /// captures.
      /// </summary>
      public FSharpFunc<id, Align> alignOf;
      public FSharpList<id> groupTabs;
    }
  }
}
