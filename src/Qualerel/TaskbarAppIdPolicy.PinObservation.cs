/*
 * Defines two F#-style discriminated unions and a set of function objects for the taskbar app-id
 * policy. CountReading is either a Counted map from string keys to integer counts, or one of two
 * cases with no data, Configuration and TemporaryFailure. Its equality first compares a case
 * number taken from the runtime type and then, for Counted only, the two maps. PinObservation is a
 * four-case enumeration served from shared singleton instances, and its equality, ordering and
 * hash all reduce to one integer tag. The FSharpFunc subclasses are predicates and a mapper over
 * desktop GUIDs, elapsed times and window-handle groups; the stateless ones are reached through a
 * static Instance, and the other two capture a value in their constructor.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        public abstract partial class CountReading : IEquatable<CountReading>
        {
            /// <summary>
            /// Equality that passes the caller's comparer down to the Counted maps, as used by F#
            /// structural equality; it returns false for null because a non-null instance never
            /// equals null.
            /// </summary>
            public bool Equals(CountReading obj, IEqualityComparer comp)
            {
                if (obj == null)
                {
                    return false;
                }
                // The case number is worked out from the runtime type in the same order as Tags:
                // TemporaryFailure 2, Configuration 1, anything else (Counted) 0, so adding a case
                // means updating both this chain and the one in the other Equals.
                int thisTag = this is _TemporaryFailure ? 2 : this is _Configuration ? 1 : 0;
                int otherTag = obj is _TemporaryFailure ? 2 : obj is _Configuration ? 1 : 0;
                if (thisTag != otherTag)
                {
                    return false;
                }
                // Once the case numbers match, a Counted receiver means obj is also Counted, so
                // the cast on the next line cannot fail; Configuration and TemporaryFailure carry
                // no data and fall through to true.
                if (this is Counted counted)
                {
                    Counted other = (Counted)obj;
                    // The maps are compared with the supplied comparer, so two Counted values are
                    // equal when their maps hold the same keys with equal counts.
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, counted.item, other.item);
                }
                return true;
            }

            /// <summary>
            /// Untyped overload: anything that is not a CountReading, null included, gives false
            /// instead of throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                CountReading other = obj as CountReading;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            /// <summary>
            /// Same tag-then-map check as the comparer overload, but without an outside comparer,
            /// for IEquatable and Equals(object).
            /// </summary>
            public bool Equals(CountReading obj)
            {
                if (obj == null)
                {
                    return false;
                }
                int thisTag = this is _TemporaryFailure ? 2 : this is _Configuration ? 1 : 0;
                int otherTag = obj is _TemporaryFailure ? 2 : obj is _Configuration ? 1 : 0;
                if (thisTag != otherTag)
                {
                    return false;
                }
                if (this is Counted counted)
                {
                    Counted other = (Counted)obj;
                    // Uses F#'s equivalence-relation equality on the maps, which for string keys
                    // and int counts gives the same answer as the comparer overload with the
                    // default comparer.
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(counted.item, other.item);
                }
                return true;
            }

            /// <summary>
            /// Sealed so that derived cases cannot change the equality rule; non-CountReading
            /// arguments give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                CountReading other = obj as CountReading;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Case 0, the only case with data: a map from string keys to counts.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(CountedDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Counted : CountReading
            {
                /// <summary>
                /// Backing field read directly by both Equals methods and the debug view; the map
                /// is kept as given, with no copy or check.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpMap<string, int> item;

                [DebuggerNonUserCode]
                internal Counted(FSharpMap<string, int> item)
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                public FSharpMap<string, int> Item
                {
                    get { return item; }
                }
            }

            /// <summary>
            /// Case 1, with no data; values are told apart only by type, so every instance of this
            /// case equals every other.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(ConfigurationDebugView))]
            internal class _Configuration : CountReading
            {
                [DebuggerNonUserCode]
                internal _Configuration()
                {
                }
            }

            /// <summary>
            /// Case 2, with no data, and equal to any other TemporaryFailure in the same way.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(TemporaryFailureDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _TemporaryFailure : CountReading
            {
                [DebuggerNonUserCode]
                internal _TemporaryFailure()
                {
                }
            }

            /// <summary>
            /// Debugger proxy that shows only the map of a Counted value and hides the proxy's own
            /// reference field.
            /// </summary>
            internal class CountedDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Counted _obj;

                [DebuggerNonUserCode]
                public CountedDebugView(Counted obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                public FSharpMap<string, int> Item
                {
                    get { return _obj.item; }
                }
            }

            /// <summary>
            /// Debugger proxy for Configuration; with no public members it shows nothing beyond the
            /// case itself.
            /// </summary>
            internal class ConfigurationDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _Configuration _obj;

                [DebuggerNonUserCode]
                public ConfigurationDebugView(_Configuration obj)
                {
                    _obj = obj;
                }
            }

            internal class TemporaryFailureDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _TemporaryFailure _obj;

                [DebuggerNonUserCode]
                public TemporaryFailureDebugView(_TemporaryFailure obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Case numbers matching the values the type tests in Equals work out; callers can
            /// switch on these constants.
            /// </summary>
            public static class Tags
            {
                public const int Counted = 0;
                public const int Configuration = 1;
                public const int TemporaryFailure = 2;
            }
        }

        /// <summary>
        /// Four-case enumeration whose identity is just _tag, so equality, ordering and hashing all
        /// agree on it.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class PinObservation : IEquatable<PinObservation>, IStructuralEquatable, IComparable<PinObservation>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// 0 PinReady, 1 PinIssue, 2 PinWait, 3 PinExpired, as listed in Tags; the Is*
            /// properties and comparisons read this value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Shared singletons handed out by the static properties below, so normal use never
            /// allocates more instances.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PinObservation _unique_PinReady = new PinObservation(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PinObservation _unique_PinIssue = new PinObservation(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PinObservation _unique_PinWait = new PinObservation(2);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly PinObservation _unique_PinExpired = new PinObservation(3);

            /// <summary>
            /// Internal, so outside code can only get the four singletons; equality still goes by
            /// tag and not by reference.
            /// </summary>
            [DebuggerNonUserCode]
            internal PinObservation(int _tag)
            {
                this._tag = _tag;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static PinObservation PinReady
            {
                get { return _unique_PinReady; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPinReady
            {
                get { return Tag == 0; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static PinObservation PinIssue
            {
                get { return _unique_PinIssue; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPinIssue
            {
                get { return Tag == 1; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static PinObservation PinWait
            {
                get { return _unique_PinWait; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPinWait
            {
                get { return Tag == 2; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static PinObservation PinExpired
            {
                get { return _unique_PinExpired; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsPinExpired
            {
                get { return Tag == 3; }
            }

            /// <summary>
            /// Same value as _tag, exposed for switching against PinObservation.Tags.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                get { return _tag; }
            }

            /// <summary>
            /// The debugger display text, produced with F#'s structured %A printing in a compact
            /// form.
            /// </summary>
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<PinObservation, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Formats with F#'s %A printer, which for a case with no data prints its case name.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<PinObservation, string>, Unit, string, string, PinObservation>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so PinReady &lt; PinIssue &lt; PinWait &lt; PinExpired; a null
            /// argument sorts first and gives 1.
            /// </summary>
            public int CompareTo(PinObservation obj)
            {
                if (obj == null)
                {
                    return 1;
                }
                // The result is a tag difference rather than plain -1/0/1, e.g. PinExpired (3)
                // against PinIssue (1) returns 2; only the sign should be relied on.
                return _tag == obj._tag ? 0 : _tag - obj._tag;
            }

            /// <summary>
            /// A null argument reaches the null check above, but a non-null object of another type
            /// makes the cast throw InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((PinObservation)obj);
            }

            /// <summary>
            /// The comparer is ignored because there is no nested data to compare; the cast throws
            /// for a non-null argument of another type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                PinObservation other = (PinObservation)obj;
                if (other == null)
                {
                    return 1;
                }
                return _tag == other._tag ? 0 : _tag - other._tag;
            }

            /// <summary>
            /// The hash is the tag itself (0 to 3), which keeps equal values with equal hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                return _tag;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural overload; the comparer is unused because equal tags mean equal values.
            /// </summary>
            public bool Equals(PinObservation obj, IEqualityComparer comp)
            {
                if (obj == null)
                {
                    return false;
                }
                return _tag == obj._tag;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                PinObservation other = obj as PinObservation;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public bool Equals(PinObservation obj)
            {
                if (obj == null)
                {
                    return false;
                }
                return _tag == obj._tag;
            }

            /// <summary>
            /// Sealed, and false for null or any non-PinObservation argument.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                PinObservation other = obj as PinObservation;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            /// <summary>
            /// Constants matching the _tag values of the four singletons.
            /// </summary>
            public static class Tags
            {
                public const int PinReady = 0;
                public const int PinIssue = 1;
                public const int PinWait = 2;
                public const int PinExpired = 3;
            }
        }

        /// <summary>
        /// Predicate over desktop GUIDs that keeps only a real desktop id: it rejects Guid.Empty,
        /// appPinnedDesktop and windowPinnedDesktop.
        /// </summary>
        [Serializable]
        internal sealed class ExcludeEmptyAndPinnedGuid : FSharpFunc<Guid, bool>
        {
            [DebuggerNonUserCode]
            internal ExcludeEmptyAndPinnedGuid()
            {
            }

            public override bool Invoke(Guid d)
            {
                // The checks are joined by &&, so the first match returns false at once and the
                // result is true only when d differs from all three values.
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, Guid.Empty)
                    && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, appPinnedDesktop))
                {
                    return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, windowPinnedDesktop);
                }
                return false;
            }

            internal static readonly ExcludeEmptyAndPinnedGuid Instance = new ExcludeEmptyAndPinnedGuid();
        }

        /// <summary>
        /// Like the previous filter but without the Guid.Empty check, so an empty GUID passes and
        /// only the two pinned-desktop ids are rejected.
        /// </summary>
        [Serializable]
        internal sealed class ExcludeWindowAndAppPinnedGuid : FSharpFunc<Guid, bool>
        {
            [DebuggerNonUserCode]
            internal ExcludeWindowAndAppPinnedGuid()
            {
            }

            public override bool Invoke(Guid d)
            {
                // True only when d is neither windowPinnedDesktop nor appPinnedDesktop.
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, windowPinnedDesktop))
                {
                    return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, appPinnedDesktop);
                }
                return false;
            }

            internal static readonly ExcludeWindowAndAppPinnedGuid Instance = new ExcludeWindowAndAppPinnedGuid();
        }

        /// <summary>
        /// Rejects the same three GUIDs as ExcludeEmptyAndPinnedGuid, checking the two pinned ids
        /// in the other order, so for every input both give the same result.
        /// </summary>
        [Serializable]
        internal sealed class ExcludeEmptyAndWindowPinnedGuid : FSharpFunc<Guid, bool>
        {
            [DebuggerNonUserCode]
            internal ExcludeEmptyAndWindowPinnedGuid()
            {
            }

            public override bool Invoke(Guid d)
            {
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, Guid.Empty)
                    && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, windowPinnedDesktop))
                {
                    return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(d, appPinnedDesktop);
                }
                return false;
            }

            internal static readonly ExcludeEmptyAndWindowPinnedGuid Instance = new ExcludeEmptyAndWindowPinnedGuid();
        }

        /// <summary>
        /// Predicate that captures the current reading and tests whether at least 30000 units have
        /// passed since an earlier reading.
        /// </summary>
        [Serializable]
        internal sealed class ElapsedThirtySecondsCheck : FSharpFunc<int, bool>
        {
            public int now;

            [DebuggerNonUserCode]
            internal ElapsedThirtySecondsCheck(int now)
            {
                this.now = now;
            }

            /// <summary>
            /// For example, now 50000 and at 10000 gives 40000, true; at 25000 gives 25000, false.
            /// </summary>
            public override bool Invoke(int at)
            {
                // The int subtraction wraps in unchecked code and the uint cast removes the sign,
                // so a counter that wrapped still works: now int.MinValue+100 and at
                // int.MaxValue-100 gives 201, false; an at later than now gives a huge unsigned
                // gap and so true.
                return (uint)(now - at) >= 30000u;
            }
        }

        /// <summary>
        /// Predicate over (key, handle list) pairs that captures one handle and keeps the groups
        /// whose list contains it.
        /// </summary>
        [Serializable]
        internal sealed class HandleInListFilter : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, bool>
        {
            public IntPtr hwnd;

            [DebuggerNonUserCode]
            internal HandleInListFilter(IntPtr hwnd)
            {
                this.hwnd = hwnd;
            }

            /// <summary>
            /// Only the list part of the pair is searched; the key in Item1 plays no part in the
            /// match.
            /// </summary>
            public override bool Invoke(Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
            {
                FSharpList<IntPtr> handles = tupledArg.Item2;
                return ListHasValue<IntPtr>(hwnd, handles);
            }
        }

        /// <summary>
        /// Turns each (key, handle list) pair into (key, handle set) so later membership checks use
        /// the set.
        /// </summary>
        [Serializable]
        internal sealed class GroupSetMapper : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<IntPtr, FSharpSet<IntPtr>>>
        {
            [DebuggerNonUserCode]
            internal GroupSetMapper()
            {
            }

            public override Tuple<IntPtr, FSharpSet<IntPtr>> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
            {
                IntPtr key = tupledArg.Item1;
                FSharpList<IntPtr> handles = tupledArg.Item2;
                // Building the set drops duplicate handles and the list's order; an empty list
                // becomes an empty set.
                return new Tuple<IntPtr, FSharpSet<IntPtr>>(key, new FSharpSet<IntPtr>(handles));
            }

            /// <summary>
            /// Stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly GroupSetMapper Instance = new GroupSetMapper();
        }
    }
}
