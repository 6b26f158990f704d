/*
 * Decides whether a tab that comes back shortly after being hidden should be activated again.
 * remember records a Pending entry (process id, time and neighbor tab) when a selected, existing,
 * hidden tab belonging to a nonzero process loses visibility. frontHeld reports whether the
 * foreground is one of the two tabs involved and the neighbor is not minimized. shouldActivate
 * checks a later arrival against the stored entry: the same process, the neighbor as the
 * selection, and an arrival within lifetimeMs of the removal; if all match, it returns the
 * frontHeld result.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class HiddenReplacement
  {
    /// <summary>
    /// Immutable record of one pending replacement, with structural equality, hashing and ordering
    /// over all three fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Pending<tab> : global::System.IEquatable<Pending<tab>>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Pending<tab>>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Backing fields are assigned only by the constructor and exposed read-only through the
      /// properties below.
      /// </summary>
      internal int storedProcessId;

      internal long storedRemovedAt;

      internal tab storedNeighbor;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int processId
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return storedProcessId;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public long removedAt
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return storedRemovedAt;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public tab neighbor
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return storedNeighbor;
        }
      }

      public Pending(int processId, long removedAt, tab neighbor)
      {
        storedProcessId = processId;
        storedRemovedAt = removedAt;
        storedNeighbor = neighbor;
      }

      public override string ToString()
      {
        // Formats the record with the %+A pattern, so each field is printed by name.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Pending<tab>, string>>(new PrintfFormat<FSharpFunc<Pending<tab>, string>, global::Microsoft.FSharp.Core.Unit, string, string, Pending<tab>>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by processId, then by removedAt, and only then by neighbor through the
      /// generic comparer, so two entries for the same process sort by removal time.
      /// </summary>
      public int CompareTo(Pending<tab> obj)
      {
        if ((object)this == null)
        {
          return ((object)obj != null) ? (-1) : 0;
        }
        if ((object)obj != null)
        {
          global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          int num = storedProcessId;
          int num4 = obj.storedProcessId;
          int num2 = (num < num4) ? (-1) : ((num > num4) ? 1 : 0);
          if (num2 != 0)
          {
            return num2;
          }
          genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          long num3 = storedRemovedAt;
          long num5 = obj.storedRemovedAt;
          num2 = (num3 < num5) ? (-1) : ((num3 > num5) ? 1 : 0);
          if (num2 != 0)
          {
            return num2;
          }
          genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          tab val = storedNeighbor;
          tab val2 = obj.storedNeighbor;
          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<tab>(genericComparer, val, val2);
        }
        // A non-null record sorts after a null argument.
        return 1;
      }

      public int CompareTo(object obj)
      {
        // Casts directly, so an argument that is not a Pending of the same tab type throws
        // InvalidCastException.
        return CompareTo((Pending<tab>)obj);
      }

      /// <summary>
      /// Same field order as the typed CompareTo, but neighbor is compared with the supplied
      /// comparer instead of the default one.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        Pending<tab> pending = (Pending<tab>)obj;
        if ((object)this == null)
        {
          return ((object)(Pending<tab>)obj != null) ? (-1) : 0;
        }
        if ((object)(Pending<tab>)obj != null)
        {
          int num = storedProcessId;
          int num4 = pending.storedProcessId;
          int num2 = (num < num4) ? (-1) : ((num > num4) ? 1 : 0);
          if (num2 != 0)
          {
            return num2;
          }
          long num3 = storedRemovedAt;
          long num5 = pending.storedRemovedAt;
          num2 = (num3 < num5) ? (-1) : ((num3 > num5) ? 1 : 0);
          if (num2 != 0)
          {
            return num2;
          }
          tab val = storedNeighbor;
          tab val2 = pending.storedNeighbor;
          return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<tab>(comp, val, val2);
        }
        return 1;
      }

      /// <summary>
      /// Folds the fields in the order neighbor, removedAt, processId, adding the constant at each
      /// step and mixing in the running value shifted left 6 and right 2.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          int num = 0;
          int num2 = -1640531527;
          tab val = neighbor;
          num = num2 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<tab>(comp, val) + ((num << 6) + (num >> 2)));
          int num3 = -1640531527;
          long num4 = removedAt;
          // removedAt is reduced to 32 bits by XORing its low and high halves; for example
          // 4294967297 has low half 1 and high half 1, so it adds 0.
          num = num3 + (((int)num4 ^ (int)(num4 >> 32)) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (processId + ((num << 6) + (num >> 2)));
          return num;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only when processId and removedAt match exactly and the comparer judges the
      /// neighbors equal.
      /// </summary>
      public bool Equals(Pending<tab> obj, global::System.Collections.IEqualityComparer comp)
      {
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            if (storedProcessId == obj.storedProcessId)
            {
              if (storedRemovedAt == obj.storedRemovedAt)
              {
                tab val = storedNeighbor;
                tab val2 = obj.storedNeighbor;
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<tab>(comp, val, val2);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return (object)obj == null;
      }

      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        // Any argument that is not a Pending of the same tab type, null included, gives false
        // rather than throwing.
        Pending<tab> pending = obj as Pending<tab>;
        if (pending != null)
        {
          return Equals(pending, comp);
        }
        return false;
      }

      /// <summary>
      /// Matches the comparer overload except that neighbor uses default generic equality.
      /// </summary>
      public bool Equals(Pending<tab> obj)
      {
        if ((object)this != null)
        {
          if ((object)obj != null)
          {
            if (storedProcessId == obj.storedProcessId)
            {
              if (storedRemovedAt == obj.storedRemovedAt)
              {
                tab val = storedNeighbor;
                tab val2 = obj.storedNeighbor;
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<tab>(val, val2);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return (object)obj == null;
      }

      public sealed override bool Equals(object obj)
      {
        Pending<tab> pending = obj as Pending<tab>;
        if (pending != null)
        {
          return Equals(pending);
        }
        return false;
      }
    }

    /// <summary>
    /// Function object capturing processId and now, so that mapping an optional neighbor yields a
    /// Pending stamped with those values.
    /// </summary>
    [Serializable]
    internal sealed class PendingFactory<Tab> : FSharpFunc<Tab, Pending<Tab>>
    {
      public int processId;

      public long now;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PendingFactory(int processId, long now)
      {
        this.processId = processId;
        this.now = now;
      }

      public override Pending<Tab> Invoke(Tab tab)
      {
        return new Pending<Tab>(processId, now, tab);
      }
    }

    /// <summary>
    /// Window in milliseconds after removal during which a returning tab can still trigger
    /// activation; shouldActivate writes the same value as a literal.
    /// </summary>
    [Literal]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public const long lifetimeMs = 1500L;

    /// <summary>
    /// Records a pending entry only for a selected tab that exists, is not visible, is not marked
    /// to skip activation and has a nonzero process id; otherwise it returns no entry.
    /// </summary>
    public static FSharpOption<Pending<Tab>> remember<Tab>(bool selected, bool exists, bool visible, bool skipActivation, int processId, long now, FSharpOption<Tab> neighbor)
    {
      if (selected && exists && !visible && !skipActivation && processId != 0)
      {
        // With no neighbor the mapping yields no entry even when every flag test passes.
        return OptionModule.Map<Tab, Pending<Tab>>(new PendingFactory<Tab>(processId, now), neighbor);
      }
      return null;
    }

    /// <summary>
    /// True when the foreground tab is either the neighbor or the arriving tab and the neighbor is
    /// not minimized; any other foreground gives false.
    /// </summary>
    public static bool frontHeld<Tab>(Tab foreground, Tab neighbor, Tab arriving, bool neighborMinimized)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(foreground, neighbor) || LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(foreground, arriving))
      {
        return !neighborMinimized;
      }
      return false;
    }

    /// <summary>
    /// Returns frontHeld only when a pending entry exists and every match test below passes;
    /// otherwise false.
    /// </summary>
    public static bool shouldActivate<Tab>(long now, Tab selected, int processId, bool exists, bool visible, bool skipActivation, bool frontHeld, FSharpOption<Pending<Tab>> pending)
    {
      FSharpOption<Pending<Tab>> fSharpOption = pending;
      if (fSharpOption != null)
      {
        Pending<Tab> value = fSharpOption.Value;
        // Elapsed time since removal must lie between 0 and 1500 inclusive: with removedAt 1000,
        // now 2400 gives 1400 and passes, now 2600 gives 1600 and fails, and now 900 gives -100
        // and fails.
        long num = now - value.removedAt;
        if (num >= 0L && num <= 1500L && processId != 0 && value.processId == processId)
        {
          Tab neighbor = value.neighbor;
          // The stored neighbor must now be the selected tab, and that tab must exist, be visible
          // and not be marked to skip activation.
          if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(neighbor, selected) && exists && visible && !skipActivation)
          {
            return frontHeld;
          }
        }
      }
      return false;
    }
  }
}
