/*
 * Defines a two-case phase value, a nine-field record, and a function-typed formatter over that
 * record. The record holds a window handle, process id, start ticks, a phase, three optional
 * strings, an optional int and a flag. Phase stores its case as an integer tag, exposes one shared
 * instance per case, and orders, hashes and tests equality purely by that tag. Written sets its
 * internal fields once in the constructor and exposes them through same-named read-only
 * properties. Its equality and hashing cover all nine fields; ordering compares window handle,
 * process id, start ticks and phase in turn, then hands any remaining tie to
 * TaskbarAppIdPolicy.CompareWritten or CompareWrittenWith.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System.Runtime.CompilerServices;

namespace Qualerel
{
  public static partial class TaskbarAppIdPolicy
  {
    /// <summary>
    /// Each case is a tag value: Applied is 0 and Returned is 1, matching the constants in Tags and
    /// the indices on the case getters.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Phase : IEquatable<Phase>, IStructuralEquatable, IComparable<Phase>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The case number; every comparison, hash and equality test on Phase reads only this field.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Shared instance returned by Applied, so callers normally reuse one object per case;
      /// equality still goes by tag, not by reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Phase _unique_Applied = new Phase(0);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Phase _unique_Returned = new Phase(1);

      /// <summary>
      /// Keeps the listed members of Phase from being trimmed away when this constructor is kept,
      /// so reflection over them, as the %A printing below does, still finds them.
      /// </summary>
      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Phase))]
      [DebuggerNonUserCode]
      internal Phase(int _tag)
      {
        // No range check is made: any int is stored, though only 0 and 1 have named cases and Is
        // properties.
        this._tag = _tag;
      }

      #pragma warning disable 1591

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public static Phase Applied
      {
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_Applied;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsApplied
      {
        [DebuggerNonUserCode]
        get
        {
          // True for any Phase whose tag is 0, not only the shared Applied instance.
          return Tag == 0;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public static Phase Returned
      {
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return _unique_Returned;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsReturned
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        // Backs the DebuggerDisplay attribute on Phase; the nq in that attribute drops the quotes
        // around the returned string.
        return (object)ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Phase, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString()
      {
        // %+A prints the value in F# structured form, naming the case.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Phase, string>, Unit, string, string, Phase>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders by tag, so Applied sorts before Returned: Applied.CompareTo(Returned) gives 0 - 1 =
      /// -1. A null argument sorts below any instance, so the result is 1.
      /// </summary>
      public int CompareTo(Phase obj)
      {
        if (this == null)
        {
          if (obj == null)
            return 0;
          else
            return -1;
        }
        else
        {
          if ((Phase)obj == null)
          {
            return 1;
          }
          int a = _tag;
          int b = ((Phase)obj)._tag;
          if (a == b)
          {
            return 0;
          }
          else
          {
            // With the two named tags the difference is -1 or 1; other stored tags could give
            // larger magnitudes, so only the sign carries meaning.
            return a - b;
          }
        }
      }

      public int CompareTo(object obj)
      {
        // A non-Phase argument throws InvalidCastException here, unlike Equals(object), which
        // returns false for it.
        return CompareTo((Phase)obj);
      }

      /// <summary>
      /// Same tag ordering as CompareTo(Phase); the comparer argument is never consulted because
      /// the tag is a plain int.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast comes before the null checks: null passes through, while any other non-Phase
        // type throws.
        Phase a = (Phase)obj;
        if (this == null)
        {
          if ((Phase)obj == null)
            return 0;
          else
            return -1;
        }
        else
        {
          if ((Phase)obj == null)
          {
            return 1;
          }
          int a_tag = _tag;
          int b_tag = a._tag;
          if (a_tag == b_tag)
          {
            return 0;
          }
          else
          {
            return a_tag - b_tag;
          }
        }
      }

      /// <summary>
      /// The hash is the tag itself, so Applied hashes to 0 and Returned to 1; the comparer is
      /// unused.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
          return _tag;
        else
          return 0;
      }

      public sealed override int GetHashCode()
      {
        // Routes through the comparer overload so both hash forms give the same value.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(Phase obj, IEqualityComparer comp)
      {
        // Two Phase values are equal when their tags match; a null argument gives false.
        if (this == null)
          return (object)obj == null;
        else if ((Phase)obj == null)
          return false;
        else
          return _tag == obj._tag;
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        // as yields null for a non-Phase object, which the typed overload turns into false.
        return this.Equals(obj as Phase, comp);
      }

      public bool Equals(Phase obj)
      {
        if (this == null)
          return (object)obj == null;
        else if ((Phase)obj == null)
          return false;
        else
          return _tag == obj._tag;
      }

      public sealed override bool Equals(object obj)
      {
        return this.Equals(obj as Phase);
      }

      #pragma warning restore 1591

      /// <summary>
      /// Integer constants mirroring the tag values, usable in switch statements over Tag.
      /// </summary>
      public static class Tags
      {
        public const int Applied = 0;

        public const int Returned = 1;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class Written : IEquatable<Written>, IStructuralEquatable, IComparable<Written>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// First ordering key.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal long windowHandle;

      /// <summary>
      /// Second ordering key, compared as unsigned.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal uint processId;

      /// <summary>
      /// Third ordering key, in ticks.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal long startedTicks;

      /// <summary>
      /// Fourth ordering key. CompareTo, GetHashCode and Equals call methods on it directly, so a
      /// null here throws NullReferenceException there.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Phase currentPhase;

      /// <summary>
      /// The three string options and the int option follow F# option semantics, where None is held
      /// as null.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<string> secretValue;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<string> idValue;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<string> previousValue;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpOption<int> cookieValue;

      /// <summary>
      /// First value folded into the hash and last one compared by Equals.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal bool pinned;

      [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Written))]
      public Written(long hwnd, uint pid, long started, Phase phase, FSharpOption<string> secret, FSharpOption<string> id, FSharpOption<string> previous, FSharpOption<int> cookie, bool pin)
      {
        // Values are stored as given, with no validation; a null phase is accepted here and fails
        // only later in comparison, hashing or equality.
        windowHandle = hwnd;
        processId = pid;
        startedTicks = started;
        currentPhase = phase;
        secretValue = secret;
        idValue = id;
        previousValue = previous;
        cookieValue = cookie;
        pinned = pin;
      }

      #pragma warning disable 1591

      /// <summary>
      /// The CompilationMapping index on each property gives the field's position, 0 to 8, in the
      /// constructor's parameter order.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public long hwnd
      {
        [DebuggerNonUserCode]
        get
        {
          return windowHandle;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public uint pid
      {
        [DebuggerNonUserCode]
        get
        {
          return processId;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public long started
      {
        [DebuggerNonUserCode]
        get
        {
          return startedTicks;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public Phase phase
      {
        [DebuggerNonUserCode]
        get
        {
          return currentPhase;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public FSharpOption<string> secret
      {
        [DebuggerNonUserCode]
        get
        {
          return secretValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public FSharpOption<string> id
      {
        [DebuggerNonUserCode]
        get
        {
          return idValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public FSharpOption<string> previous
      {
        [DebuggerNonUserCode]
        get
        {
          return previousValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public FSharpOption<int> cookie
      {
        [DebuggerNonUserCode]
        get
        {
          return cookieValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public bool pin
      {
        [DebuggerNonUserCode]
        get
        {
          return pinned;
        }
      }

      public override string ToString()
      {
        // %+A prints every field with its name.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Written, string>, Unit, string, string, Written>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders lexicographically by window handle, then process id, then start ticks, then phase,
      /// returning at the first difference. For example, handles 10 and 20 give -1 without looking
      /// at any other field. A null argument sorts below this instance and yields 1.
      /// </summary>
      public int CompareTo(Written obj)
      {
        if (this == null)
        {
          if (obj == null)
            return 0;
          else
            return -1;
        }
        else
        {
          if (obj == null)
          {
            return 1;
          }
          // GenericComparer is reassigned before each key, but only the phase comparison uses it.
          IComparer gcomp = LanguagePrimitives.GenericComparer;
          int num;
          long num1 = windowHandle;
          long num2 = obj.windowHandle;
          // An explicit three-way test gives exactly -1, 0 or 1; subtracting the longs could
          // overflow and flip the sign.
          if (num1 < num2)
          {
            num = -1;
          }
          else
          {
            if (num1 > num2)
            {
              num = 1;
            }
            else
            {
              num = 0;
            }
          }
          int num5 = num;
          if (num5 < 0)
            return num5;
          else if (num5 > 0)
            return num5;
          gcomp = LanguagePrimitives.GenericComparer;
          int num2_;
          uint num3 = processId;
          uint num4 = obj.processId;
          // processId is unsigned, so 4000000000 sorts above 1 here even though it would be
          // negative as an int.
          if (num3 < num4)
          {
            num2_ = -1;
          }
          else
          {
            if (num3 > num4)
            {
              num2_ = 1;
            }
            else
            {
              num2_ = 0;
            }
          }
          int num6 = num2_;
          if (num6 < 0)
            return num6;
          else if (num6 > 0)
            return num6;
          gcomp = LanguagePrimitives.GenericComparer;
          num1 = startedTicks;
          num2 = obj.startedTicks;
          int num7;
          if (num1 < num2)
          {
            num7 = -1;
          }
          else
          {
            if (num1 > num2)
            {
              num7 = 1;
            }
            else
            {
              num7 = 0;
            }
          }
          int num8 = num7;
          if (num8 < 0)
            return num8;
          else if (num8 > 0)
            return num8;
          gcomp = LanguagePrimitives.GenericComparer;
          int num9;
          Phase obj1 = currentPhase;
          Phase obj2 = obj.currentPhase;
          // Phase comparison ignores the comparer and goes by tag, so Applied sorts before
          // Returned when the first three keys tie.
          num9 = obj1.CompareTo((object)obj2, gcomp);
          // A nonzero phase result is returned as is; on a tie, the result of
          // TaskbarAppIdPolicy.CompareWritten called with this, obj and null is returned
          // unchanged.
          if (num9 < 0)
            return num9;
          else if (num9 > 0)
            return num9;
          else
            return TaskbarAppIdPolicy.CompareWritten(this, obj, null);
        }
      }

      public int CompareTo(object obj)
      {
        // The cast comes first, so a non-Written argument throws InvalidCastException, while null
        // reaches the typed overload and yields 1.
        return this.CompareTo((Written)obj);
      }

      /// <summary>
      /// Same key order as CompareTo(Written), but the supplied comparer goes to the phase
      /// comparison and to TaskbarAppIdPolicy.CompareWrittenWith for ties.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // Cast before the null checks: null passes through, while any other type throws
        // InvalidCastException.
        Written objTyped = (Written)obj;
        if (this == null)
        {
          if ((Written)obj == null)
            return 0;
          else
            return -1;
        }
        else
        {
          if ((Written)obj == null)
          {
            return 1;
          }
          int num;
          long hwnd = windowHandle;
          long hwnd1 = objTyped.windowHandle;
          if (hwnd < hwnd1)
          {
            num = -1;
          }
          else
          {
            if (hwnd > hwnd1)
            {
              num = 1;
            }
            else
            {
              num = 0;
            }
          }
          int num1 = num;
          if (num1 < 0)
            return num1;
          else if (num1 > 0)
            return num1;
          int num2;
          uint pid = processId;
          uint pid1 = objTyped.processId;
          if (pid < pid1)
          {
            num2 = -1;
          }
          else
          {
            if (pid > pid1)
            {
              num2 = 1;
            }
            else
            {
              num2 = 0;
            }
          }
          int num3 = num2;
          if (num3 < 0)
            return num3;
          else if (num3 > 0)
            return num3;
          // The hwnd locals are reused to hold the start ticks.
          hwnd = startedTicks;
          hwnd1 = objTyped.startedTicks;
          int num4;
          if (hwnd < hwnd1)
          {
            num4 = -1;
          }
          else
          {
            if (hwnd > hwnd1)
            {
              num4 = 1;
            }
            else
            {
              num4 = 0;
            }
          }
          int num5 = num4;
          if (num5 < 0)
            return num5;
          else if (num5 > 0)
            return num5;
          int num6;
          Phase started = currentPhase;
          Phase started1 = objTyped.currentPhase;
          // Phase.CompareTo receives comp but orders only by tag, so the comparer has no effect at
          // this step.
          num6 = started.CompareTo((object)started1, comp);
          if (num6 < 0)
            return num6;
          else if (num6 > 0)
            return num6;
          else
            return TaskbarAppIdPolicy.CompareWrittenWith(comp, this, objTyped, null);
        }
      }

      /// <summary>
      /// Folds the fields into an accumulator that starts at 0, going from pinned back to
      /// windowHandle. Each step adds the constant, the field's hash and (num &lt;&lt; 6) + (num
      /// &gt;&gt; 2) to form the next num. With pinned false, the first step gives -1640531527 + 0
      /// + 0 = -1640531527.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          num = (-1640531527 + ((pinned ? 1 : 0) + ((num << 6) + (num >> 2))));
          // Option fields are hashed through the supplied comparer, so their contribution follows
          // that comparer.
          num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, cookieValue) + ((num << 6) + (num >> 2))));
          num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, previousValue) + ((num << 6) + (num >> 2))));
          num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, idValue) + ((num << 6) + (num >> 2))));
          num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, secretValue) + ((num << 6) + (num >> 2))));
          // Contributes the phase's tag, 0 or 1.
          num = (-1640531527 + (currentPhase.GetHashCode(comp) + ((num << 6) + (num >> 2))));
          // The 64-bit ticks fold to 32 bits by XOR of the low and high halves; for example,
          // 0x100000002 gives 2 ^ 1 = 3.
          long i = startedTicks;
          num = (-1640531527 + (((int)i ^ (int)(i >> 32)) + ((num << 6) + (num >> 2))));
          // The unsigned id is reinterpreted as int, so ids above int.MaxValue contribute negative
          // values.
          num = (-1640531527 + ((int)processId + ((num << 6) + (num >> 2))));
          i = windowHandle;
          // windowHandle uses the same low-half XOR high-half fold, written as one XOR before the
          // cast.
          num = (-1640531527 + ((int)(i ^ (i >> 32)) + ((num << 6) + (num >> 2))));
          return num;
        }
        else
          return 0;
      }

      public sealed override int GetHashCode()
      {
        // Uses the generic equality comparer so this hash lines up with the plain Equals.
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Fields are checked in declaration order, and the first mismatch returns false. The
      /// supplied comparer is used for the phase and for the four option fields.
      /// </summary>
      public bool Equals(Written obj, IEqualityComparer comp)
      {
        if (this == null)
          return (object)obj == null;
        else if ((Written)obj == null)
          return false;
        else if (windowHandle != obj.windowHandle)
          return false;
        else if (processId != obj.processId)
          return false;
        else if (startedTicks != obj.startedTicks)
          return false;
        else if (!currentPhase.Equals(obj.currentPhase, comp))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, secretValue, obj.secretValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, idValue, obj.idValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, previousValue, obj.previousValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, cookieValue, obj.cookieValue))
          return false;
        else
          return pinned == obj.pinned;
      }

      public bool Equals(object obj, IEqualityComparer comp)
      {
        // as turns a non-Written object into null, so the result is false rather than an
        // exception.
        return this.Equals(obj as Written, comp);
      }

      /// <summary>
      /// Same field-by-field test as the comparer overload, but with the comparer-free equality
      /// intrinsic for the option fields.
      /// </summary>
      public bool Equals(Written obj)
      {
        if (this == null)
          return (object)obj == null;
        else if ((Written)obj == null)
          return false;
        else if (windowHandle != obj.windowHandle)
          return false;
        else if (processId != obj.processId)
          return false;
        else if (startedTicks != obj.startedTicks)
          return false;
        else if (!currentPhase.Equals(obj.currentPhase))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(secretValue, obj.secretValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(idValue, obj.idValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(previousValue, obj.previousValue))
          return false;
        else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(cookieValue, obj.cookieValue))
          return false;
        else
          return pinned == obj.pinned;
      }

      public sealed override bool Equals(object obj)
      {
        // A non-Written argument becomes null through as and yields false.
        return this.Equals(obj as Written);
      }

      #pragma warning restore 1591
    }

    [Serializable]
    internal sealed partial class PolicyLogFormatter : FSharpFunc<Written, string>
    {
      /// <summary>
      /// An instance is a function value from a Written record to a string; the constructor
      /// captures no state.
      /// </summary>
      [DebuggerNonUserCode]
      internal PolicyLogFormatter()
      {
      }
    }
  }
}
