/*
 * Defines the values passed through a snap-retry step. Input is a set of tagged cases in which
 * only Tick carries data (one bool), and Action is three data-free outcomes: Nothing, Schedule and
 * Inspect. Each case is identified by an integer Tag. Equality, hashing and ordering all work from
 * that tag first, and look at Tick's bool only when both sides are Tick. Data-free cases come from
 * static properties that return stored instances, and text for ToString and the debugger goes
 * through F# structured printing. A separate registry class holds one Reserve built when that
 * class is first used, plus a static counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdgeLayout
    {
        public static partial class ExternalSnapRetry
        {
            public partial class Input : IEquatable<Input>, IComparable, IComparable<Input>, IStructuralEquatable, IStructuralComparable
            {
                /// <summary>
                /// Builds a Tick holding the given flag; its constructor passes 2 to the base, so
                /// the result reports Tag 2 and IsTick.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                [DebuggerNonUserCode]
                public static Input NewTick(bool item)
                {
                    return new Tick(item);
                }

                /// <summary>
                /// Each case test compares Tag against the same numbers listed in Tags, so IsTick
                /// is true exactly when Tag is 2.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsTick
                {
                    get { return Tag == 2; }
                }

                /// <summary>
                /// Blocked, Complete and Reset each return one stored instance rather than a new
                /// object, so two reads of the same case are the same reference; Equals still
                /// decides by tag.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Input Blocked
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                    get { return _unique_Blocked; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsBlocked
                {
                    get { return Tag == 3; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Input Complete
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
                    get { return _unique_Complete; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsComplete
                {
                    get { return Tag == 4; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Input Reset
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
                    get { return _unique_Reset; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsReset
                {
                    get { return Tag == 5; }
                }

                /// <summary>
                /// Tag is the integer that every case test, comparison and hash below relies on;
                /// Tags lists its values from 0 to 5.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int Tag
                {
                    get { return _tag; }
                }

                /// <summary>
                /// Called through the DebuggerDisplay attribute on Tick to give the one-line
                /// debugger text, using F# structured printing with its own format string.
                /// </summary>
                [SpecialName]
                [DebuggerNonUserCode]
                internal object __DebugDisplay()
                {
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Input, string>>(
                        new PrintfFormat<FSharpFunc<Input, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
                }

                /// <summary>
                /// Formats through F# %+A structured printing, the same route as the debugger
                /// display but with a different format string.
                /// </summary>
                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Input, string>>(
                        new PrintfFormat<FSharpFunc<Input, string>, Unit, string, string, Input>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Orders by tag first; only when both sides are Tick does it then compare flags,
                /// with false before true, and a non-null value sorts after null. Example:
                /// Tick(false) against Tick(true) gives -1, and Tick against Reset gives 2 - 5 =
                /// -3.
                /// </summary>
                public int CompareTo(Input obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int num = _tag;
                            int tag = obj._tag;
                            // With matching tags, only Tick has a field to compare, so any other
                            // matching pair compares as 0 here.
                            if (num == tag)
                            {
                                if (Tag == 2)
                                {
                                    // The casts rely on Tag 2 meaning the object is a Tick, which
                                    // is the tag the Tick constructor sets.
                                    Tick tick = (Tick)(object)this;
                                    Tick item = (Tick)(object)obj;
                                    var item2 = tick.item;
                                    var item3 = item.item;
                                    // Flags are mapped to 0 and 1 so that false sorts before true.
                                    if ((item2 ? 1 : 0) < (item3 ? 1 : 0))
                                    {
                                        return -1;
                                    }

                                    return (item2 ? 1 : 0) > (item3 ? 1 : 0) ? 1 : 0;
                                }

                                return 0;
                            }

                            // With different tags, the sign of the difference gives the order.
                            // Tags stay between 0 and 5, so the subtraction cannot overflow.
                            return num - tag;
                        }

                        // A non-null value is greater than a null argument.
                        return 1;
                    }

                    if (obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// Casts the argument, so a non-null object that is not an Input throws
                /// InvalidCastException, while null reaches the typed overload and yields 1.
                /// </summary>
                public int CompareTo(object obj)
                {
                    return CompareTo((Input)obj);
                }

                /// <summary>
                /// The result depends only on tags and Tick flags, exactly as in CompareTo(Input),
                /// including the null ordering.
                /// </summary>
                public int CompareTo(object obj, IComparer comp)
                {
                    Input input = (Input)obj;
                    if (this != null)
                    {
                        if ((Input)obj != null)
                        {
                            int num = _tag;
                            int tag = input._tag;
                            if (num == tag)
                            {
                                if (Tag == 2)
                                {
                                    Tick tick = (Tick)(object)this;
                                    Tick tick2 = (Tick)(object)input;
                                    var item = tick.item;
                                    var item2 = tick2.item;
                                    if ((item ? 1 : 0) < (item2 ? 1 : 0))
                                    {
                                        return -1;
                                    }

                                    return (item ? 1 : 0) > (item2 ? 1 : 0) ? 1 : 0;
                                }

                                return 0;
                            }

                            return num - tag;
                        }

                        return 1;
                    }

                    if ((Input)obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// Tick mixes its flag into a seed of 2: -1640531527 + (flag + (2 &lt;&lt; 6) + (2
                /// &gt;&gt; 2)) = -1640531527 + flag + 128. So Tick(true) hashes to -1640531398 and
                /// Tick(false) to -1640531399. Every other case hashes to its tag, for example
                /// Blocked to 3, which keeps hashes in step with Equals.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        int num = 0;
                        if (Tag == 2)
                        {
                            Tick tick = (Tick)(object)this;
                            num = 2;
                            num = -1640531527 + ((tick.item ? 1 : 0) + (num << 6) + (num >> 2));
                            return num;
                        }

                        return _tag;
                    }

                    return 0;
                }

                /// <summary>
                /// Goes through the structural overload so both hash entry points give the same
                /// number.
                /// </summary>
                public sealed override int GetHashCode()
                {
                    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                }

                /// <summary>
                /// Equal when the tags match and, for two Ticks, the flags also match; a null
                /// argument never equals a non-null value.
                /// </summary>
                public bool Equals(Input obj, IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int num = _tag;
                            int tag = obj._tag;
                            if (num == tag)
                            {
                                if (Tag == 2)
                                {
                                    Tick tick = (Tick)(object)this;
                                    Tick tick2 = (Tick)(object)obj;
                                    return tick.item == tick2.item;
                                }

                                return true;
                            }

                            return false;
                        }

                        return false;
                    }

                    // On this branch equality holds only if the argument is null too.
                    return (Input)obj == null;
                }

                /// <summary>
                /// The as-cast turns any non-Input argument, including null, into false without
                /// throwing.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp)
                {
                    Input input = obj as Input;
                    if (input != null)
                    {
                        return this.Equals(input, comp);
                    }

                    return false;
                }

                /// <summary>
                /// Applies the same rules as the structural overload above, without taking a
                /// comparer.
                /// </summary>
                public bool Equals(Input obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int num = _tag;
                            int tag = obj._tag;
                            if (num == tag)
                            {
                                if (Tag == 2)
                                {
                                    Tick tick = (Tick)(object)this;
                                    Tick tick2 = (Tick)(object)obj;
                                    return tick.item == tick2.item;
                                }

                                return true;
                            }

                            return false;
                        }

                        return false;
                    }

                    return (Input)obj == null;
                }

                /// <summary>
                /// A non-Input argument becomes null through the as-cast, so it compares unequal
                /// instead of throwing.
                /// </summary>
                public sealed override bool Equals(object obj)
                {
                    return Equals(obj as Input);
                }

                /// <summary>
                /// The one Input case with data; its Tag is 2 and its flag is fixed when it is
                /// built.
                /// </summary>
                [Serializable]
                [DebuggerDisplay("{__DebugDisplay(),nq}")]
                [DebuggerTypeProxy(typeof(TickDebugView))]
                public class Tick : Input
                {
                    /// <summary>
                    /// Readonly, so a Tick's hash and ordering never change after construction,
                    /// which keeps its place valid in hashed or sorted collections.
                    /// </summary>
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal readonly bool item;

                    /// <summary>
                    /// Internal, so code outside the assembly creates Ticks through NewTick.
                    /// DynamicDependency asks trimming tools to keep Input's fields and properties,
                    /// which the formatting and debugger views read.
                    /// </summary>
                    [DebuggerNonUserCode]
                    [DynamicDependency(
                        DynamicallyAccessedMemberTypes.NonPublicFields
                        | DynamicallyAccessedMemberTypes.NonPublicProperties
                        | DynamicallyAccessedMemberTypes.PublicFields
                        | DynamicallyAccessedMemberTypes.PublicProperties,
                        typeof(Input)
                    )]
                    internal Tick(bool item)
                        : base(2)
                    {
                        this.item = item;
                    }

                    [DebuggerNonUserCode]
                    [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                    public bool Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return item;
                        }
                    }
                }

                /// <summary>
                /// The proxy named by Tick's DebuggerTypeProxy attribute. It shows only Item, so
                /// the debugger inspector lists the flag rather than the hidden field.
                /// </summary>
                internal class TickDebugView
                {
                    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                    internal Tick _obj;

                    [DebuggerNonUserCode]
                    [DynamicDependency(
                        DynamicallyAccessedMemberTypes.NonPublicFields
                        | DynamicallyAccessedMemberTypes.NonPublicProperties
                        | DynamicallyAccessedMemberTypes.PublicFields
                        | DynamicallyAccessedMemberTypes.PublicProperties,
                        typeof(Input)
                    )]
                    public TickDebugView(Tick obj)
                    {
                        _obj = obj;
                    }

                    [DebuggerNonUserCode]
                    [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                    public bool Item
                    {
                        [DebuggerNonUserCode]
                        get
                        {
                            return _obj.item;
                        }
                    }
                }

                /// <summary>
                /// These named Tag values match the numbers tested by the Is* properties. Position
                /// and StateChanged take 0 and 1, and Tick through Reset follow at 2 to 5.
                /// </summary>
                public static class Tags
                {
                    public const int Position = 0;
                    public const int StateChanged = 1;
                    public const int Tick = 2;
                    public const int Blocked = 3;
                    public const int Complete = 4;
                    public const int Reset = 5;
                }
            }

            /// <summary>
            /// None of Action's cases carry data, so every comparison, hash and equality check
            /// below looks only at the tag.
            /// </summary>
            [Serializable]
            [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [CompilationMapping(SourceConstructFlags.SumType)]
            public sealed class Action : IEquatable<Action>, IComparable, IComparable<Action>, IStructuralEquatable, IStructuralComparable
            {
                /// <summary>
                /// Set once in the constructor; the static instances use 0, 1 and 2.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int _tag;

                /// <summary>
                /// Built once when Action's static fields are initialized; the matching property
                /// returns this object on every read.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal static readonly Action _unique_Nothing = new Action(0);

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal static readonly Action _unique_Schedule = new Action(1);

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal static readonly Action _unique_Inspect = new Action(2);

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Action Nothing
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                    get { return _unique_Nothing; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsNothing
                {
                    get { return Tag == 0; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Action Schedule
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                    get { return _unique_Schedule; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsSchedule
                {
                    get { return Tag == 1; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public static Action Inspect
                {
                    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                    get { return _unique_Inspect; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public bool IsInspect
                {
                    get { return Tag == 2; }
                }

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int Tag
                {
                    get { return _tag; }
                }

                [SpecialName]
                [DebuggerNonUserCode]
                internal object __DebugDisplay()
                {
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Action, string>>(
                        new PrintfFormat<FSharpFunc<Action, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
                }

                public override string ToString()
                {
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Action, string>>(
                        new PrintfFormat<FSharpFunc<Action, string>, Unit, string, string, Action>("%+A")).Invoke(this);
                }

                /// <summary>
                /// Orders by tag alone, with non-null after null. Example: Nothing against Inspect
                /// gives 0 - 2 = -2.
                /// </summary>
                public int CompareTo(Action obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int num = _tag;
                            int tag = obj._tag;
                            return (num == tag) ? 0 : (num - tag);
                        }

                        return 1;
                    }

                    if (obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// Casts the argument, so a non-Action object throws InvalidCastException, while
                /// null reaches the typed overload and yields 1.
                /// </summary>
                public int CompareTo(object obj)
                {
                    return CompareTo((Action)obj);
                }

                /// <summary>
                /// Gives the same result as CompareTo(Action): tag difference, with null ordered
                /// first.
                /// </summary>
                public int CompareTo(object obj, IComparer comp)
                {
                    Action action = (Action)obj;
                    if (this != null)
                    {
                        if ((Action)obj != null)
                        {
                            int num = _tag;
                            int tag = action._tag;
                            return (num == tag) ? 0 : (num - tag);
                        }

                        return 1;
                    }

                    if ((Action)obj != null)
                    {
                        return -1;
                    }

                    return 0;
                }

                /// <summary>
                /// The hash is the tag itself (Nothing 0, Schedule 1, Inspect 2), which matches the
                /// tag-only equality below.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        return _tag;
                    }

                    return 0;
                }

                public sealed override int GetHashCode()
                {
                    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                }

                /// <summary>
                /// The as-cast turns any non-Action argument, including null, into false without
                /// throwing.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp)
                {
                    Action action = obj as Action;
                    if (action != null)
                    {
                        return this.Equals(action, comp);
                    }

                    return false;
                }

                /// <summary>
                /// Two non-null Actions are equal exactly when their tags match.
                /// </summary>
                public bool Equals(Action obj, IEqualityComparer comp)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int tag = _tag;
                            int tag2 = obj._tag;
                            return tag == tag2;
                        }

                        return false;
                    }

                    return (Action)obj == null;
                }

                public bool Equals(Action obj)
                {
                    if (this != null)
                    {
                        if (obj != null)
                        {
                            int tag = _tag;
                            int tag2 = obj._tag;
                            return tag == tag2;
                        }

                        return false;
                    }

                    return (Action)obj == null;
                }

                public sealed override bool Equals(object obj)
                {
                    return Equals(obj as Action);
                }

                /// <summary>
                /// Internal, so the static properties are the public way to obtain an Action.
                /// DynamicDependency asks trimming tools to keep Action's fields, properties and
                /// nested types such as Tags.
                /// </summary>
                [DebuggerNonUserCode]
                [DynamicDependency(
                    DynamicallyAccessedMemberTypes.NonPublicFields
                    | DynamicallyAccessedMemberTypes.NonPublicProperties
                    | DynamicallyAccessedMemberTypes.PublicFields
                    | DynamicallyAccessedMemberTypes.PublicProperties
                    | DynamicallyAccessedMemberTypes.PublicNestedTypes
                    | DynamicallyAccessedMemberTypes.NonPublicNestedTypes,
                    typeof(Action)
                )]
                internal Action(int _tag)
                {
                    this._tag = _tag;
                }

                /// <summary>
                /// These constants match the tags given to the three static instances above.
                /// </summary>
                public static class Tags
                {
                    public const int Nothing = 0;
                    public const int Schedule = 1;
                    public const int Inspect = 2;
                }
            }
        }
    }
}

namespace EventBindings
{
    /// <summary>
    /// Holds one Reserve shared by all code that reads SharedReserve, alongside a static counter.
    /// </summary>
    internal static class ReserveRegistry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Qualerel.TabEdgeLayout.Reserve SharedReserve;

        /// <summary>
        /// Starts at 0 as a static int; nothing in this class changes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int ReserveCount;

        /// <summary>
        /// The runtime runs this once, before the first use of either static field, so every reader
        /// sees the same Reserve built with four zero arguments.
        /// </summary>
        static ReserveRegistry()
        {
            SharedReserve = new Qualerel.TabEdgeLayout.Reserve(0, 0, 0, 0);
        }
    }
}
