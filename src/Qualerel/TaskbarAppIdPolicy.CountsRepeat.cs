/*
 * Defines two closed sets of cases and gives them value semantics: CountReading is either Counted,
 * which carries an immutable F# map from string keys to int counts, or one of two cases with no
 * data, Configuration and TemporaryFailure. PinObservation is a sealed type whose only state is an
 * integer tag, with one shared static instance for each of its four cases, PinReady, PinIssue,
 * PinWait and PinExpired. Both types work out a case number first and let it drive equality,
 * hashing and ordering, so callers can compare, sort and use the values as keys by content rather
 * than by reference. Text for display and for the debugger comes from the F# printf structured
 * formatter.
 */
using System;
using System.Collections;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.Drawing.Design;
using System.Numerics;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using Microsoft.Win32;

namespace Qualerel
{
  public static partial class TaskbarAppIdPolicy
  {
    public abstract partial class CountReading : global::System.IEquatable<global::Qualerel.TaskbarAppIdPolicy.CountReading>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Qualerel.TaskbarAppIdPolicy.CountReading>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The only case of CountReading that carries data: one map of string keys to int counts. Its
      /// Tag is 0, because the Tag getter returns 0 for anything that is neither _TemporaryFailure
      /// nor _Configuration. Equality, hashing and ordering for this case all look inside the map,
      /// so two Counted values built from maps with the same pairs compare as equal.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading.CountedDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Counted : global::Qualerel.TaskbarAppIdPolicy.CountReading
      {
        /// <summary>
        /// The payload set once by the constructor and never reassigned. The comparison, equality
        /// and hash members of CountReading read this field directly after casting to Counted.
        /// CountedDebugView reads it as well.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Microsoft.FSharp.Collections.FSharpMap<string, int> item;

        /// <summary>
        /// The constructor is internal, so only code in the same assembly can build a Counted. It
        /// stores the given map without checking it, and a null map is accepted as it stands.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        internal Counted(global::Microsoft.FSharp.Collections.FSharpMap<string, int> item)
          : base()
        {
          this.item = item;
        }

        /// <summary>
        /// Public read-only access to the stored map. Because FSharpMap is immutable, a caller
        /// holding this map cannot change the counts that equality and hashing depend on.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::Microsoft.FSharp.Collections.FSharpMap<string, int> Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Returns the value of the static field _unique_TemporaryFailure rather than allocating a
      /// new object. That is why the property has no constructor call. Equality for this case still
      /// goes through the tag check in Equals, so a separately built _TemporaryFailure would also
      /// compare equal to it.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static global::Qualerel.TaskbarAppIdPolicy.CountReading TemporaryFailure
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        get
        {
          return global::Qualerel.TaskbarAppIdPolicy.CountReading._unique_TemporaryFailure;
        }
      }

      /// <summary>
      /// Tests the runtime type rather than a stored tag. This agrees with Tag, because Tag returns
      /// 2 for exactly the same type test.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsTemporaryFailure
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure;
        }
      }

      /// <summary>
      /// Works out the case number from the runtime type on every call, since CountReading keeps no
      /// tag field. _TemporaryFailure gives 2 and _Configuration gives 1. Everything else gives 0,
      /// which covers Counted.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          // The order of the tests matters only for readability: each subclass matches one branch.
          // These numbers equal the constants in Tags and the case numbers in the attributes on
          // the properties.
          return
          this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
          ? 2
          : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
          ? 1
          : 0;
        }
      }

      /// <summary>
      /// The Configuration case, which carries no data. Two instances of it are always equal,
      /// because after the tag check Equals returns true for every case that is not Counted, and
      /// its hash is the constant 1.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading.ConfigurationDebugView))]
      internal class _Configuration : global::Qualerel.TaskbarAppIdPolicy.CountReading
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        internal _Configuration()
          : base()
        {
        }
      }

      /// <summary>
      /// The TemporaryFailure case, which carries no data and has tag 2. It sorts after both
      /// Counted and Configuration, because CompareTo orders by tag first.
      /// </summary>
      [global::System.Serializable]
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading.TemporaryFailureDebugView))]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _TemporaryFailure : global::Qualerel.TaskbarAppIdPolicy.CountReading
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        internal _TemporaryFailure()
          : base()
        {
        }
      }

      /// <summary>
      /// A debugger proxy for Counted, wired up through the DebuggerTypeProxy attribute on Counted.
      /// It shows the map as a single Item member and hides the wrapped object itself.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class CountedDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        public CountedDebugView(global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted obj)
        {
          this._obj = obj;
        }

        /// <summary>
        /// Reads the internal field of the wrapped Counted rather than its public Item property.
        /// Both give the same map.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public global::Microsoft.FSharp.Collections.FSharpMap<string, int> Item
        {
          [global::System.Diagnostics.DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// A debugger proxy for Configuration. It holds the object but has nothing to show, because
      /// the case has no fields.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class ConfigurationDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        public ConfigurationDebugView(global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration obj)
        {
          this._obj = obj;
        }
      }

      /// <summary>
      /// A debugger proxy for TemporaryFailure. Like the Configuration proxy, it holds only the
      /// wrapped object.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      internal class TemporaryFailureDebugView
      {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure _obj;

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.CountReading))]
        public TemporaryFailureDebugView(global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure obj)
        {
          this._obj = obj;
        }
      }

      /// <summary>
      /// Supplies the text for the DebuggerDisplay attribute. It runs the F# printf %A structured
      /// formatter with the "%+0.8A" format spec on this value.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Runtime.CompilerServices.SpecialName]
      internal object __DebugDisplay()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.CountReading, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.CountReading, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Builds the string with the F# "%+A" structured format, so the output shows the case and,
      /// for Counted, the map contents.
      /// </summary>
      public override string ToString()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.CountReading, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.CountReading, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppIdPolicy.CountReading>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders values by case number first and by content second, so Counted (0) comes before
      /// Configuration (1), which comes before TemporaryFailure (2). Two Counted values compare
      /// their maps with F# generic comparison. A null argument sorts below any value, and the
      /// result is 1 in that case.
      /// </summary>
      public int CompareTo(global::Qualerel.TaskbarAppIdPolicy.CountReading obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // The case numbers are worked out the same way as in Tag, for both operands. This
            // keeps the ordering consistent with Tag and with the Tags constants.
            int i1 = 
            this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            int i2 = 
            obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            // The casts below are reached only when both case numbers are 0. Because that number
            // is 0 only for a Counted instance, casting obj to Counted cannot fail here.
            if (i1 == i2)
            {
              if (this is global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)
              {
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)this;
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i3 = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)obj;
                // Uses the default F# GenericComparer. A caller that needs its own comparer for
                // the map contents should go through the IStructuralComparable overload instead.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Collections.FSharpMap<string, int>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, i.item, i3.item);
              }
              else
              {
                return 0;
              }
            }
            else
            {
              // The result is the difference of the case numbers, so its sign gives the order and
              // its size can be more than 1. For example, Counted against TemporaryFailure gives 0
              // - 2 = -2, and TemporaryFailure against Configuration gives 2 - 1 = 1.
              return i1 - i2;
            }
          }
          else
          {
            // A non-null value is treated as greater than null.
            return 1;
          }
        }
        else
        {
          // Reached only when this is null. The result is -1 against a non-null argument and 0
          // when both are null, which mirrors the branch above.
          if (obj != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Casts the argument to CountReading before delegating. A null argument passes through and
      /// gives 1, but a non-null object of another type makes the cast throw InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((global::Qualerel.TaskbarAppIdPolicy.CountReading)obj);
      }

      /// <summary>
      /// Used for IStructuralComparable comparison. It follows the same steps as the typed
      /// CompareTo, but passes the caller's comparer down to the map comparison.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        // The argument is cast once up front, so an argument of the wrong type throws here before
        // any case is examined.
        global::Qualerel.TaskbarAppIdPolicy.CountReading i4 = 
        (global::Qualerel.TaskbarAppIdPolicy.CountReading)obj;
        if (this != null)
        {
          if ((global::Qualerel.TaskbarAppIdPolicy.CountReading)obj != null)
          {
            int i1 =
            this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            int i2 =
            i4 is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : i4 is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            if (i1 == i2)
            {
              if (this is global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)
              {
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)this;
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i3 = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)i4;
                // Passes the caller's comparer to the comparison of the two maps. Tie-breaking
                // between Counted values can therefore differ from the typed CompareTo.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Collections.FSharpMap<string, int>>(comp, i.item, i3.item);
              }
              else
              {
                return 0;
              }
            }
            else
            {
              // The same signed difference of case numbers as in the typed overload. For example,
              // Configuration against Counted gives 1 - 0 = 1.
              return i1 - i2;
            }
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if ((global::Qualerel.TaskbarAppIdPolicy.CountReading)obj != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Hashes by case. A Counted value mixes a fixed constant with the hash of its map, worked
      /// out with the given comparer. Configuration hashes to 1 and TemporaryFailure to 2.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int tmp = 0;
          if (this is global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)
          {
            global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)this;
            tmp = 0;
            // tmp is still 0 when this expression runs, so both shift terms add nothing. The
            // result is -1640531527 plus the hash of the map, which wraps around on overflow under
            // unchecked arithmetic. For example, a map hash of 100 gives -1640531427.
            tmp =
            -1640531527
            + global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Collections.FSharpMap<string, int>>(comp, i.item)
            + (((tmp) << 6)
            + ((tmp) >> 2));
            return tmp;
          }
          else
          {
            // The cases without data hash to their case number. This is consistent with Equals,
            // which treats all instances of one such case as equal.
            return
            this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
          }
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Delegates to the comparer overload with the F# GenericEqualityComparer, so GetHashCode and
      /// Equals both use F# generic equality on the map. The override is sealed, so the Counted
      /// subclass and the cases without data cannot change it.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Checks equality under a caller-supplied comparer. Values of different cases are never
      /// equal. Counted values compare their maps through the comparer, and cases without data are
      /// equal whenever their case numbers match. A null argument gives false.
      /// </summary>
      public bool Equals(global::Qualerel.TaskbarAppIdPolicy.CountReading obj, global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int i1 = 
            this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            int i2 =
            obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            if (i1 == i2)
            {
              if (this is global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)
              {
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)this;
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i3 = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)obj;
                // The comparer is passed down to the map comparison, so a structural comparer
                // supplied by the caller decides how the maps match.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Collections.FSharpMap<string, int>>(comp, i.item, i3.item);
              }
              else
              {
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          // Reached only when this is null. Two nulls count as equal.
          return object.ReferenceEquals(obj, null);
        }
      }

      /// <summary>
      /// Untyped entry point for IStructuralEquatable. An argument that is null or not a
      /// CountReading yields false instead of throwing.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        global::Qualerel.TaskbarAppIdPolicy.CountReading i = obj as global::Qualerel.TaskbarAppIdPolicy.CountReading;
        if (i != null)
        {
          return this.Equals(i, comp);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Typed equality used by IEquatable and by the Equals(object) override. It follows the same
      /// case-then-content steps as the comparer overload, but without an external comparer.
      /// </summary>
      public bool Equals(global::Qualerel.TaskbarAppIdPolicy.CountReading obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int i1 = 
            this is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : this is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            int i2 =
            obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._TemporaryFailure
            ? 2
            : obj is global::Qualerel.TaskbarAppIdPolicy.CountReading._Configuration
            ? 1
            : 0;
            if (i1 == i2)
            {
              if (this is global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)
              {
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)this;
                global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted i3 = (global::Qualerel.TaskbarAppIdPolicy.CountReading.Counted)obj;
                // Compares the two maps with F# generic equality and no external comparer.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpMap<string, int>>(i.item, i3.item);
              }
              else
              {
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return object.ReferenceEquals(obj, null);
        }
      }

      /// <summary>
      /// Sealed override of Equals(object). It uses an as-cast, so an argument of another type, or
      /// null, gives false rather than an exception, and it then defers to the typed Equals.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        global::Qualerel.TaskbarAppIdPolicy.CountReading i = obj as global::Qualerel.TaskbarAppIdPolicy.CountReading;
        if (i != null)
        {
          return this.Equals(i);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Constants for the values Tag returns, so callers can switch on a CountReading case without
      /// knowing its subclass types.
      /// </summary>
      public static class Tags
      {
        public const int Counted = 0;

        public const int Configuration = 1;

        public const int TemporaryFailure = 2;
      }
    }

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed partial class PinObservation : global::System.IEquatable<global::Qualerel.TaskbarAppIdPolicy.PinObservation>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Qualerel.TaskbarAppIdPolicy.PinObservation>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The case number of a PinObservation. It is set once by the constructor and read through
      /// Tag, which equality, ordering and the IsX properties all depend on.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Shared instances, one for each case, built when the type is first initialized with tags 0
      /// to 3. The case properties below return these instances rather than allocating new ones.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly global::Qualerel.TaskbarAppIdPolicy.PinObservation _unique_PinReady = new global::Qualerel.TaskbarAppIdPolicy.PinObservation(0);

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly global::Qualerel.TaskbarAppIdPolicy.PinObservation _unique_PinIssue = new global::Qualerel.TaskbarAppIdPolicy.PinObservation(1);

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly global::Qualerel.TaskbarAppIdPolicy.PinObservation _unique_PinWait = new global::Qualerel.TaskbarAppIdPolicy.PinObservation(2);

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly global::Qualerel.TaskbarAppIdPolicy.PinObservation _unique_PinExpired = new global::Qualerel.TaskbarAppIdPolicy.PinObservation(3);

      /// <summary>
      /// Internal, so code in this assembly could build an instance with any integer tag. The IsX
      /// properties recognize only 0 to 3.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppIdPolicy.PinObservation))]
      internal PinObservation(int _tag)
        : base()
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Returns the shared instance with tag 0, which sorts first among the four cases.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public static global::Qualerel.TaskbarAppIdPolicy.PinObservation PinReady
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        get
        {
          return global::Qualerel.TaskbarAppIdPolicy.PinObservation._unique_PinReady;
        }
      }

      /// <summary>
      /// Compares the stored tag rather than testing the type, because every case shares this one
      /// sealed class.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsPinReady
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.Tag == 0;
        }
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static global::Qualerel.TaskbarAppIdPolicy.PinObservation PinIssue
      {
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return global::Qualerel.TaskbarAppIdPolicy.PinObservation._unique_PinIssue;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public bool IsPinIssue
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.Tag == 1;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public static global::Qualerel.TaskbarAppIdPolicy.PinObservation PinWait
      {
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return global::Qualerel.TaskbarAppIdPolicy.PinObservation._unique_PinWait;
        }
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsPinWait
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.Tag == 2;
        }
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static global::Qualerel.TaskbarAppIdPolicy.PinObservation PinExpired
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        get
        {
          return global::Qualerel.TaskbarAppIdPolicy.PinObservation._unique_PinExpired;
        }
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public bool IsPinExpired
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.Tag == 3;
        }
      }

      /// <summary>
      /// Returns the stored tag as it stands. PinReady is 0, PinIssue is 1, PinWait is 2 and
      /// PinExpired is 3.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this._tag;
        }
      }

      /// <summary>
      /// Text for the DebuggerDisplay attribute, produced by the F# printf formatter with the
      /// "%+0.8A" format spec.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::System.Runtime.CompilerServices.SpecialName]
      internal object __DebugDisplay()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.PinObservation, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.PinObservation, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Builds the case name with the F# "%+A" structured format.
      /// </summary>
      public override string ToString()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.PinObservation, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppIdPolicy.PinObservation, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppIdPolicy.PinObservation>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders observations by tag alone, since no case carries data: PinReady &lt; PinIssue &lt;
      /// PinWait &lt; PinExpired. Equal tags give 0, and a null argument sorts below any value.
      /// </summary>
      public int CompareTo(global::Qualerel.TaskbarAppIdPolicy.PinObservation obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int i1 = this.Tag;
            int i2 = obj.Tag;
            if (i1 == i2)
            {
              return 0;
            }
            else
            {
              // The result is the signed difference of the tags. For example, PinExpired against
              // PinIssue gives 3 - 1 = 2, and PinReady against PinWait gives 0 - 2 = -2.
              return i1 - i2;
            }
          }
          else
          {
            // A non-null observation is treated as greater than null. The branch below gives -1 or
            // 0 when this is null.
            return 1;
          }
        }
        else
        {
          if (obj != null)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }
    }
  }
}
