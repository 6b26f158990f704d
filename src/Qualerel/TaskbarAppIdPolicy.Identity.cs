/*
 * Defines the small F# function objects and union types the taskbar app-id policy uses when it
 * reads, matches and filters window records. PhaseWriter holds raw texts and builds a Written
 * entry for each phase through ParseWritten, while IdentityMatcher, ClosedHandleFilter and the two
 * isOurs wrappers act as predicates over entries and optional strings. HandleParser pulls a
 * hexadecimal window handle from the start of a recovery line. Identity is a three-case union with
 * no payload whose cases are shared instances, and CountReading carries either a string-to-int
 * count map or one of two payload-free failure cases. The stateless function objects are shared
 * through static Instance fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        /// <summary>
        /// Holds four strings so the same text can be parsed against any number of phases; each
        /// Invoke calls ParseWritten again, so nothing is cached between phases.
        /// </summary>
        [Serializable]
        internal sealed class PhaseWriter : FSharpFunc<Phase, FSharpOption<Written>>
        {
            /// <summary>
            /// Parameters arrive third, second, first; all four are strings, so a caller that swaps
            /// two of them still compiles and only the parsed result shows it.
            /// </summary>
            [DebuggerNonUserCode]
            internal PhaseWriter(string secret, string thirdText, string secondText, string firstText)
            {
                this.secret = secret;
                this.ThirdText = thirdText;
                this.SecondText = secondText;
                this.FirstText = firstText;
            }

            /// <summary>
            /// ParseOptionalText runs on every call rather than once in the constructor, so a later
            /// change to the public secret field is seen by the next Invoke.
            /// </summary>
            public override FSharpOption<Written> Invoke(Phase phase)
            {
                // Unlike GroupedPhaseBinder, this never passes a group id: the last argument is
                // always None. The fields are passed first, second, third, which is the reverse of
                // the constructor's parameter order.
                return TaskbarAppIdPolicy.ParseWritten(this.FirstText, this.SecondText, this.ThirdText, phase, TaskbarAppIdPolicy.ParseOptionalText(this.secret), null);
            }

            public string secret;

            public string ThirdText;

            public string SecondText;

            public string FirstText;
        }

        /// <summary>
        /// Three payload-free cases told apart only by _tag; the static getters hand out shared
        /// instances, and equality, ordering and hashing read nothing but the tag.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class Identity : IEquatable<Identity>, IStructuralEquatable, IComparable<Identity>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The tag should be 0, 1 or 2 to match one of the Is properties; the three static
            /// instances below are built through here.
            /// </summary>
            [DebuggerNonUserCode]
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes, typeof(Identity))]
            internal Identity(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Returns the one shared instance with tag 0; Gone and Undecided below work the same
            /// way with tags 1 and 2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Identity Same
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return Identity._unique_Same;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSame
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Identity Gone
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return Identity._unique_Gone;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsGone
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Identity Undecided
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return Identity._unique_Undecided;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsUndecided
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }

            /// <summary>
            /// Values line up with the constants in Tags, so callers can switch on Tag against
            /// Tags.Same, Tags.Gone and Tags.Undecided.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Debugger display uses the same structured %A printing as ToString, with extra
                // flags in the format string.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Identity, string>>(new PrintfFormat<FSharpFunc<Identity, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Identity, string>>(new PrintfFormat<FSharpFunc<Identity, string>, Unit, string, string, Identity>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so Same &lt; Gone &lt; Undecided; comparing Same with Undecided gives
            /// 0 - 2 = -2, and only the sign is meant to be read. A null argument gives 1, so null
            /// sorts before every case.
            /// </summary>
            public int CompareTo(Identity obj)
            {
                if (this == null)
                {
                    return (obj == null) ? 0 : (-1);
                }
                else if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return (tag == tag2) ? 0 : (tag - tag2);
                }
                return 1;
            }

            /// <summary>
            /// The cast throws InvalidCastException for any non-Identity object; a null argument
            /// passes the cast and reaches the null branch.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Identity)obj);
            }

            /// <summary>
            /// The comparer is never used because there is no payload to compare; the result
            /// matches CompareTo(Identity).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Identity identity = (Identity)obj;
                if (this == null)
                {
                    return ((Identity)obj == null) ? 0 : (-1);
                }
                else if ((Identity)obj != null)
                {
                    int num = this._tag;
                    int num2 = identity._tag;
                    return (num == num2) ? 0 : (num - num2);
                }
                return 1;
            }

            /// <summary>
            /// The hash is the tag itself: Same 0, Gone 1, Undecided 2; the comparer plays no part.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    return this._tag;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equality is a tag comparison only, and the comparer is ignored.
            /// </summary>
            public bool Equals(Identity obj, IEqualityComparer comp)
            {
                if (this == null)
                {
                    return obj == null;
                }
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }
                return false;
            }

            /// <summary>
            /// Uses as rather than a cast, so null or any other type returns false instead of
            /// throwing as CompareTo(object) does.
            /// </summary>
            public override sealed bool Equals(object obj)
            {
                var y = obj as Identity;
                if (y != null)
                {
                    return this.Equals(y);
                }
                return false;
            }

            public bool Equals(Identity obj)
            {
                if (this == null)
                {
                    return obj == null;
                }
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }
                return false;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var y = obj as Identity;
                return y != null && this.Equals(y, comp);
            }

            /// <summary>
            /// Fixed at construction and never changed, which keeps the hash stable while an
            /// instance sits in a set or map.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Created once at type initialisation; the Same, Gone and Undecided getters always
            /// return these instances.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Identity _unique_Same = new Identity(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Identity _unique_Gone = new Identity(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Identity _unique_Undecided = new Identity(2);

            /// <summary>
            /// Constant mirrors of the Tag values, usable as case labels in a switch.
            /// </summary>
            public static class Tags
            {
                public const int Same = 0;

                public const int Gone = 1;

                public const int Undecided = 2;

                /// <summary>The tag the release paths read an undecided window under.</summary>
                public const int Different = Undecided;
            }
        }

        [Serializable]
        internal sealed partial class HandleParser : FSharpFunc<string, FSharpOption<IntPtr>>
        {
            /// <summary>
            /// Holds no state, so the single Instance below is shared by all callers.
            /// </summary>
            [DebuggerNonUserCode]
            internal HandleParser()
            {
            }

            internal static readonly HandleParser Instance = new HandleParser();

            /// <summary>
            /// The window handle a recovery line starts with (hexadecimal); None when it does not parse.
            /// </summary>
            public override FSharpOption<IntPtr> Invoke(string line)
            {
                // Trims, takes the text before the first space and reads it as base 16: "  1f4
                // rest" becomes "1f4", that is 500. Only spaces split, so a tab after the number
                // leaves it attached and the parse fails.
                try
                {
                    return FSharpOption<IntPtr>.Some(new IntPtr(Convert.ToInt64(line.Trim().Split(' ')[0], 16)));
                }
                catch (Exception)
                {
                    // A null option is None, so every failure ends here: a null line, an empty or
                    // non-hex token, a value beyond Int64, or in a 32-bit process a value too
                    // large for IntPtr.
                    return null;
                }
            }
        }

        /// <summary>
        /// Wraps isOurs as an F# function value so it can be handed to collection functions; it
        /// holds no state and is shared through Instance.
        /// </summary>
        [Serializable]
        internal sealed class IsOursPredicate : FSharpFunc<FSharpOption<string>, bool>
        {
            [DebuggerNonUserCode]
            internal IsOursPredicate()
            {
            }

            public override bool Invoke(FSharpOption<string> value)
            {
                return TaskbarAppIdPolicy.isOurs(value);
            }

            internal static readonly IsOursPredicate Instance = new IsOursPredicate();
        }

        /// <summary>
        /// Captures alive, pid and started once, then tests each entry against them with identity.
        /// </summary>
        [Serializable]
        internal sealed class IdentityMatcher : FSharpFunc<Written, bool>
        {
            [DebuggerNonUserCode]
            internal IdentityMatcher(bool alive, uint pid, FSharpOption<long> started)
            {
                this.alive = alive;
                this.pid = pid;
                this.started = started;
            }

            public override bool Invoke(Written entry)
            {
                Identity identity = TaskbarAppIdPolicy.identity(entry, this.alive, this.pid, this.started);
                Identity same = Identity.Same;
                // Only Same passes; Gone and Undecided both count as no match, so entries whose
                // identity cannot be decided are rejected too.
                return identity.Equals(same, LanguagePrimitives.GenericEqualityComparer);
            }

            public bool alive;

            public uint pid;

            public FSharpOption<long> started;
        }

        /// <summary>
        /// Two-argument form shaped for a key-value filter: an entry is kept only when its handle
        /// is absent from closed, and the Written value is ignored. With closed = {0x10}, handle
        /// 0x10 is dropped and 0x20 kept.
        /// </summary>
        [Serializable]
        internal sealed class ClosedHandleFilter : OptimizedClosures.FSharpFunc<IntPtr, Written, bool>
        {
            [DebuggerNonUserCode]
            internal ClosedHandleFilter(FSharpSet<IntPtr> closed)
            {
                this.closed = closed;
            }

            public override bool Invoke(IntPtr hwnd, Written _arg1)
            {
                return !this.closed.Contains(hwnd);
            }

            public FSharpSet<IntPtr> closed;
        }

        /// <summary>
        /// Exact negation of IsOursPredicate, so for any value exactly one of the two returns true.
        /// </summary>
        [Serializable]
        internal sealed class NotOursPredicate : FSharpFunc<FSharpOption<string>, bool>
        {
            [DebuggerNonUserCode]
            internal NotOursPredicate()
            {
            }

            public override bool Invoke(FSharpOption<string> value)
            {
                return !TaskbarAppIdPolicy.isOurs(value);
            }

            internal static readonly NotOursPredicate Instance = new NotOursPredicate();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class CountReading : IEquatable<CountReading>, IStructuralEquatable, IComparable<CountReading>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Counted is the only case with a payload and is allocated on each call; Configuration
            /// and TemporaryFailure are shared instances.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static CountReading NewCounted(FSharpMap<string, int> item)
            {
                return new CountReading.Counted(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsCounted
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is CountReading.Counted;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static CountReading Configuration
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return CountReading._unique_Configuration;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsConfiguration
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is CountReading._Configuration;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static CountReading TemporaryFailure
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return CountReading._unique_TemporaryFailure;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsTemporaryFailure
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is CountReading._TemporaryFailure;
                }
            }

            /// <summary>
            /// Worked out by type tests rather than read from a field: TemporaryFailure is 2,
            /// Configuration 1, and anything else falls through to 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return (this is CountReading._TemporaryFailure) ? 2 : ((this is CountReading._Configuration) ? 1 : 0);
                }
            }

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CountReading, string>>(new PrintfFormat<FSharpFunc<CountReading, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CountReading, string>>(new PrintfFormat<FSharpFunc<CountReading, string>, Unit, string, string, CountReading>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag first, so Counted &lt; Configuration &lt; TemporaryFailure; Counted
            /// against TemporaryFailure gives 0 - 2 = -2. With equal tags only two Counted values
            /// compare their maps, and two equal failure cases give 0.
            /// </summary>
            public int CompareTo(CountReading obj)
            {
                if (this == null)
                {
                    return (obj == null) ? 0 : (-1);
                }
                else if (obj != null)
                {
                    int num = (this is CountReading._TemporaryFailure) ? 2 : ((this is CountReading._Configuration) ? 1 : 0);
                    int num2 = (obj is CountReading._TemporaryFailure) ? 2 : ((obj is CountReading._Configuration) ? 1 : 0);
                    if (num == num2)
                    {
                        return (this is CountReading.Counted) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<string, int>>(LanguagePrimitives.GenericComparer, ((CountReading.Counted)this).item, ((CountReading.Counted)obj).item) : 0;
                    }
                    return num - num2;
                }
                return 1;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((CountReading)obj);
            }

            /// <summary>
            /// Same order as CompareTo(CountReading), but the supplied comparer, not
            /// GenericComparer, is passed into the map comparison, so it reaches the map's keys and
            /// values.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                CountReading countReading = (CountReading)obj;
                if (this == null)
                {
                    return ((CountReading)obj == null) ? 0 : (-1);
                }
                else if ((CountReading)obj != null)
                {
                    int num = (this is CountReading._TemporaryFailure) ? 2 : ((this is CountReading._Configuration) ? 1 : 0);
                    int num2 = (countReading is CountReading._TemporaryFailure) ? 2 : ((countReading is CountReading._Configuration) ? 1 : 0);
                    if (num == num2)
                    {
                        return (this is CountReading.Counted) ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<string, int>>(comp, ((CountReading.Counted)this).item, ((CountReading.Counted)countReading).item) : 0;
                    }
                    return num - num2;
                }
                return 1;
            }

            /// <summary>
            /// For Counted, num is still 0 when mixed, so (num &lt;&lt; 6) + (num &gt;&gt; 2) adds
            /// nothing and the hash is the map's hash plus -1640531527; Configuration hashes to 1
            /// and TemporaryFailure to 2.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (this is CountReading.Counted)
                    {
                        CountReading.Counted counted = (CountReading.Counted)this;
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<string, int>>(comp, counted.item) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    return (this is CountReading._TemporaryFailure) ? 2 : ((this is CountReading._Configuration) ? 1 : 0);
                }
                return 0;
            }

            /// <summary>
            /// Delegates with F#'s generic equality comparer, so the map payload hashes by content
            /// rather than by reference.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Internal so that only the case subclasses, Counted and the two payload-free cases,
            /// can derive from CountReading.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes, typeof(CountReading))]
            [DebuggerNonUserCode]
            internal CountReading()
            {
            }

            /// <summary>
            /// Built once, so every Configuration or TemporaryFailure value handed out by the
            /// getters is the same instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CountReading _unique_Configuration = new CountReading._Configuration();

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CountReading _unique_TemporaryFailure = new CountReading._TemporaryFailure();
        }
    }
}
