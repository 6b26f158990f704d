/*
 * Represents two closed sets of outcome values as classes whose case is an integer tag, plus two
 * function objects used with F# maps and options. Verdict has five cases listed in its Tags class;
 * only Declined carries data, a list of pointer-sized values, while RebuildOnce, Short and
 * Unverified are returned from stored instances. Verdict's equality and ordering compare tags
 * first and, for two Declined values, then their lists, so different cases sort in Tags order.
 * GivenVerdict has four payload-free cases and compares and hashes by tag alone. CountLookup reads
 * a count for a fixed id from a string-keyed map, defaulting to 0, and HandleFinder keeps a
 * pointer from a pair whose nested optional string is not Some of its fixed id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Qualerel
{
  public static partial class TaskbarAppIdPolicy
  {
    public partial class Verdict : IEquatable<Verdict>, IStructuralEquatable, IComparable<Verdict>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Returns the stored _unique_RebuildOnce instance instead of allocating, since this case has
      /// no data; its tag is 2.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2), DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Verdict RebuildOnce
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_RebuildOnce;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRebuildOnce
      {
        [DebuggerNonUserCode]
        get
        {
          // Case tests read only the integer tag, so no type check is needed; the number must stay
          // equal to Tags.RebuildOnce.
          return Tag == 2;
        }
      }

      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 3), DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Verdict Short
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_Short;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsShort
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 3;
        }
      }

      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 4), DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Verdict Unverified
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_Unverified;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUnverified
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 4;
        }
      }

      /// <summary>
      /// The case index listed in Tags; ordering, hashing and equality all start from it.
      /// </summary>
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      [SpecialName, DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Backs the DebuggerDisplay attribute on Declined, using the same structured %A formatting
        // as ToString with a precision setting for the debugger view.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Verdict, string>>(new PrintfFormat<FSharpFunc<Verdict, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // FSharp.Core's %+A formatter prints the case name and, for Declined, the list contents.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Verdict, string>>(new PrintfFormat<FSharpFunc<Verdict, string>, Unit, string, string, Verdict>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by tag first, then compares the lists of two Declined values; any instance sorts
      /// after a null argument.
      /// </summary>
      public int CompareTo(Verdict obj)
      {
        if (this == null)
        {
          return obj == null ? 0 : -1;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          if (num == num2)
          {
            // Only Declined (tag 1) has a payload, so any other pair with equal tags is equal and
            // returns 0.
            if (Tag == 1)
            {
              var declined = (Declined)this;
              var declined2 = (Declined)obj;
              IComparer genericComparer = LanguagePrimitives.GenericComparer;
              // F# list comparison goes element by element, and a list that is a prefix of the
              // other sorts first, e.g. [1; 2] before [1; 2; 3].
              return declined.item.CompareTo(declined2.item, genericComparer);
            }
            return 0;
          }
          // Tags lie between 0 and 4, so the difference cannot overflow; e.g. Short (3) against
          // RebuildOnce (2) gives 1, and Declined (1) against Unverified (4) gives -3.
          return num - num2;
        }
        return 1;
      }

      public int CompareTo(object obj)
      {
        // The cast throws InvalidCastException when obj is not a Verdict; a null obj passes the
        // cast and yields 1.
        return CompareTo((Verdict)obj);
      }

      /// <summary>
      /// Same ordering as the typed overload, except that two Declined lists are compared with the
      /// caller's comparer instead of the generic one.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        var verdict = (Verdict)obj;
        if (this == null)
        {
          return verdict == null ? 0 : -1;
        }
        if ((Verdict)obj != null)
        {
          var num = _tag;
          var num2 = verdict._tag;
          if (num == num2)
          {
            if (Tag == 1)
            {
              var declined = (Declined)this;
              var declined2 = (Declined)verdict;
              FSharpList<IntPtr> item = declined.item;
              FSharpList<IntPtr> item2 = declined2.item;
              return item.CompareTo(item2, comp);
            }
            else
            {
              return 0;
            }
          }
          return num - num2;
        }
        return 1;
      }

      /// <summary>
      /// Mixes the list hash into the result only for Declined; every other case hashes to its tag.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          var num = 0;
          if (Tag == 1)
          {
            var declined = (Declined)this;
            num = 1;
            // With num = 1 the shift term is (1 << 6) + (1 >> 2) = 64 + 0 = 64, so the result is
            // -1640531527 plus the list hash plus 64.
            num = -1640531527 + (declined.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return num;
          }
          // Matches Equals, which treats any two data-free values with the same tag as equal.
          return _tag;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        // Uses the generic equality comparer so the hash agrees with the comparer-free Equals
        // overloads.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// True only when tags match and, for Declined, the lists are equal under the given comparer;
      /// an instance never equals null.
      /// </summary>
      public bool Equals(Verdict obj, IEqualityComparer comp)
      {
        if (this == null)
        {
          return obj == null;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          if (num == num2)
          {
            if (Tag == 1)
            {
              var declined = (Declined)this;
              var declined2 = (Declined)obj;
              FSharpList<IntPtr> item = declined.item;
              FSharpList<IntPtr> item2 = declined2.item;
              return item.Equals(item2, comp);
            }
            return true;
          }
          return false;
        }
        return false;
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        // A null or non-Verdict argument yields false instead of an exception, unlike
        // CompareTo(object).
        var verdict = obj as Verdict;
        return verdict != null && Equals(verdict, comp);
      }

      public bool Equals(Verdict obj)
      {
        if (this == null)
        {
          return obj == null;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          if (num == num2)
          {
            if (Tag == 1)
            {
              var declined = (Declined)this;
              var declined2 = (Declined)obj;
              // Compares the two lists with FSharp.Core's generic structural equality, element by
              // element, without a caller-supplied comparer.
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(declined.item, declined2.item);
            }
            return true;
          }
          return false;
        }
        return false;
      }

      public sealed override bool Equals(object obj)
      {
        var obj2 = obj as Verdict;
        return obj2 != null && Equals(obj2);
      }

      /// <summary>
      /// The only Verdict case with data; its constructor passes tag 1 to the base so Tag and
      /// Tags.Declined agree.
      /// </summary>
      [Serializable, DebuggerTypeProxy(typeof(DeclinedDebugView)), SpecialName, DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Declined : Verdict
      {
        /// <summary>
        /// Set once in the constructor and readonly afterwards, so a Declined value's hash and sort
        /// position stay the same over its lifetime.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<IntPtr> item;
        /// <summary>
        /// DynamicDependency keeps Verdict's fields and properties from being trimmed, since the %A
        /// printer reaches them through reflection.
        /// </summary>
        [DebuggerNonUserCode, System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties, typeof(Verdict))]
        internal Declined(FSharpList<IntPtr> item)
          : base(1)
        {
          this.item = item;
        }
        [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpList<IntPtr> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return item;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for Declined that shows the list through Item while the raw field stays
      /// hidden.
      /// </summary>
      [SpecialName]
      internal class DeclinedDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Declined _obj;
        [DebuggerNonUserCode, System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties, typeof(Verdict))]
        public DeclinedDebugView(Declined obj)
        {
          _obj = obj;
        }
        [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public FSharpList<IntPtr> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item;
          }
        }
      }

      /// <summary>
      /// Case numbers for Verdict; their order decides how cases sort in CompareTo and the hash of
      /// data-free cases, so renumbering changes both.
      /// </summary>
      public static class Tags
      {
        public const int Merged = 0;
        public const int Declined = 1;
        public const int RebuildOnce = 2;
        public const int Short = 3;
        public const int Unverified = 4;
      }
    }
    /// <summary>
    /// Function object that looks up its captured id in a string-to-int map; a key missing from the
    /// map reads as a count of 0.
    /// </summary>
    [Serializable]
    internal sealed class CountLookup : FSharpFunc<FSharpMap<string, int>, int>
    {
      /// <summary>
      /// Captured at construction and used as the key on every Invoke.
      /// </summary>
      public string id;

      [DebuggerNonUserCode]
      internal CountLookup(string id)
      {
        this.id = id;
      }

      public override int Invoke(FSharpMap<string, int> m)
      {
        return Operators.DefaultArg(m.TryFind(id), 0);
      }
    }

    /// <summary>
    /// Function object meant for choosing over pairs of a pointer and a nested optional string,
    /// returning the pointer for pairs that do not match the captured id.
    /// </summary>
    [Serializable]
    internal sealed class HandleFinder : FSharpFunc<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>, FSharpOption<IntPtr>>
    {
      public string id;

      [DebuggerNonUserCode]
      internal HandleFinder(string id)
      {
        this.id = id;
      }

      public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, FSharpOption<FSharpOption<string>>> tupledArg)
      {
        var item = tupledArg.Item1;
        FSharpOption<FSharpOption<string>> item2 = tupledArg.Item2;
        // An outer None yields None at once, so pairs with no entry are never kept.
        if (item2 != null)
        {
          var fSharpOption = item2;
          var value = fSharpOption.Value;
          var optionAppId = FSharpOption<string>.Some(id);
          // The pointer is kept when the inner option differs from Some(id), and an inner None
          // differs too; e.g. with id "a", (p, Some(Some "b")) and (p, Some None) give Some p,
          // while (p, Some(Some "a")) gives None.
          if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, optionAppId))
          {
            return FSharpOption<IntPtr>.Some(item);
          }
        }
        // Null is how FSharpOption represents None.
        return null;
      }
    }

    /// <summary>
    /// Four-case value with no data in any case; each case is exposed as one static readonly
    /// instance built with its tag.
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto), CompilationMapping(SourceConstructFlags.SumType), DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class GivenVerdict : IEquatable<GivenVerdict>, IStructuralEquatable, IComparable<GivenVerdict>, IComparable, IStructuralComparable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Shared instance returned by Refiled; the three fields below do the same for the other
      /// cases with tags 1 to 3.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly GivenVerdict _unique_Refiled = new GivenVerdict(0);
      [CompilationMapping(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static GivenVerdict Refiled
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_Refiled;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRefiled
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly GivenVerdict _unique_RebuildGiven = new GivenVerdict(1);
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 1), DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static GivenVerdict RebuildGiven
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_RebuildGiven;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRebuildGiven
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly GivenVerdict _unique_GivenStuck = new GivenVerdict(2);
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 2), DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static GivenVerdict GivenStuck
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_GivenStuck;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsGivenStuck
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly GivenVerdict _unique_GivenUnverified = new GivenVerdict(3);
      [DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.UnionCase, 3), DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static GivenVerdict GivenUnverified
      {
        [DebuggerNonUserCode]
        get
        {
          return _unique_GivenUnverified;
        }
      }
      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsGivenUnverified
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 3;
        }
      }

      [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      /// <summary>
      /// Internal so that outside code obtains values only through the four static properties; the
      /// tag passed in must be one of Tags.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties, typeof(GivenVerdict))]
      [DebuggerNonUserCode]
      internal GivenVerdict(int _tag)
      {
        this._tag = _tag;
      }

      [SpecialName, DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GivenVerdict, string>>(new PrintfFormat<FSharpFunc<GivenVerdict, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GivenVerdict, string>>(new PrintfFormat<FSharpFunc<GivenVerdict, string>, Unit, string, string, GivenVerdict>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Ordering uses the tag alone: Refiled &lt; RebuildGiven &lt; GivenStuck &lt;
      /// GivenUnverified, and any instance sorts after null.
      /// </summary>
      public int CompareTo(GivenVerdict obj)
      {
        if (this == null)
        {
          return obj == null ? 0 : -1;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          if (num == num2)
          {
            return 0;
          }
          // Tags lie between 0 and 3, so the difference stays small; e.g. GivenUnverified against
          // Refiled gives 3.
          return num - num2;
        }
        return 1;
      }

      public int CompareTo(object obj)
      {
        return CompareTo((GivenVerdict)obj);
      }

      /// <summary>
      /// The comparer is not used because no case has a payload; a non-GivenVerdict argument throws
      /// on the cast.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        var givenVerdict = (GivenVerdict)obj;
        if (this == null)
        {
          return givenVerdict == null ? 0 : -1;
        }
        if ((GivenVerdict)obj != null)
        {
          var num = _tag;
          var num2 = givenVerdict._tag;
          if (num == num2)
          {
            return 0;
          }
          return num - num2;
        }
        return 1;
      }

      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          // The hash is the tag, 0 to 3, which fits the tag-only equality below.
          return _tag;
        }
        return 0;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// comp is not used, since two values are equal exactly when their tags are.
      /// </summary>
      public bool Equals(GivenVerdict obj, IEqualityComparer comp)
      {
        if (this == null)
        {
          return obj == null;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          return num == num2;
        }
        return false;
      }

      /// <summary>
      /// A null or non-GivenVerdict argument yields false instead of throwing.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        var givenVerdict = obj as GivenVerdict;
        return givenVerdict != null && Equals(givenVerdict, comp);
      }

      public bool Equals(GivenVerdict obj)
      {
        if (this == null)
        {
          return obj == null;
        }
        if (obj != null)
        {
          var num = _tag;
          var num2 = obj._tag;
          return num == num2;
        }
        return false;
      }

      public sealed override bool Equals(object obj)
      {
        var obj2 = obj as GivenVerdict;
        return obj2 != null && Equals(obj2);
      }

      /// <summary>
      /// Case numbers for GivenVerdict; they set the sort order in CompareTo and the hash values,
      /// so changing them changes both.
      /// </summary>
      public static class Tags
      {
        public const int Refiled = 0;
        public const int RebuildGiven = 1;
        public const int GivenStuck = 2;
        public const int GivenUnverified = 3;
      }
    }

  }
}
