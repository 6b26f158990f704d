/*
 * Holds small immutable F#-style records and gives each one structural equality, hashing, ordering
 * and `%+A` text formatting, so they can be compared by value and used as keys or set elements.
 * `Unpinning` holds a policy entry, an optional string, an optional Guid and a position. `Check`
 * holds a string id, a list of native handles, two flags, an index and a 64-bit sequence. `Retry`
 * holds a policy entry, an optional string, counters, a set of handle groups, two flags and an
 * optional Guid/int pair. The interface overloads cast their argument and funnel into typed
 * overloads. Those either compare fields inline or hand off to shared static helpers of
 * `TaskbarAppId`, passing along any caller-supplied comparer.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;

namespace Qualerel
{
    public static partial class TaskbarAppId
    {
        internal sealed partial class Given : IEquatable<Given>, System.Collections.IStructuralEquatable, IComparable<Given>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Structural equality under a caller-supplied comparer: a null argument is unequal to
            /// this instance, and the field comparison is left to EqualsGivenWithComparer, which
            /// receives the comparer unchanged.
            /// </summary>
            internal bool Equals(Given obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return EqualsGivenWithComparer(this, obj, comp, null);
                    }
                    return false;
                }
                // Null-receiver branch: two nulls count as equal and null differs from any
                // instance, matching the rule the other types below follow.
                return obj == null;
            }
            /// <summary>
            /// IStructuralEquatable entry point: an argument that is null or not a Given yields
            /// false before any field is looked at; otherwise the typed overload runs with the same
            /// comparer.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                var obj2 = this;
                var obj4 = (obj as Given);
                if (obj4 != null)
                {
                    return obj2.Equals(obj4, comp);
                }
                return false;
            }
            /// <summary>
            /// Default equality with no comparer: for a non-null receiver everything, including a
            /// null argument, is handed to EqualsGiven.
            /// </summary>
            public bool Equals(Given obj)
            {
                if (this == null)
                {
                    return obj == null;
                }
                return EqualsGiven(this, obj, null);
            }
            /// <summary>
            /// Sealed override so that callers holding an object, such as Dictionary or HashSet,
            /// get the same answer as Equals(Given); null or any other type gives false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var obj2 = (obj as Given);
                if (obj2 != null)
                {
                    return Equals(obj2);
                }
                return false;
            }
        }
        [Serializable]
        internal sealed partial class Unpinning : IEquatable<Unpinning>, System.Collections.IStructuralEquatable, IComparable<Unpinning>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing fields are hidden from the debugger so the property view shows each value
            /// once, under its record name.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TaskbarAppIdPolicy.Written policyEntry;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> originalValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Guid> desktopId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int position;
            /// <summary>
            /// Read-only accessors; DebuggerNonUserCode lets the debugger step over them.
            /// </summary>
            internal TaskbarAppIdPolicy.Written entry { [DebuggerNonUserCode] get { return policyEntry; } }
            internal FSharpOption<string> original { [DebuggerNonUserCode] get { return originalValue; } }
            internal FSharpOption<Guid> desktop { [DebuggerNonUserCode] get { return desktopId; } }
            internal int Position { [DebuggerNonUserCode] get { return position; } }
            /// <summary>
            /// Stores the four values as given, with at becoming Position; no argument is validated
            /// here.
            /// </summary>
            internal Unpinning(TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop, int at)
            {
                policyEntry = entry;
                originalValue = original;
                desktopId = desktop;
                position = at;
            }
            /// <summary>
            /// Renders through F#'s `%+A` structured formatter, which lays out the record's fields
            /// by name.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Unpinning, string>, Unit, string, string, Unpinning>("%+A")).Invoke(this);
            }
            /// <summary>
            /// For a non-null receiver the ordering is entirely CompareUnpinning's; the other
            /// branches put null before any instance and treat two nulls as equal.
            /// </summary>
            public int CompareTo(Unpinning obj)
            {
                if (this != null)
                {
                    return CompareUnpinning(this, obj, null);
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// The cast throws InvalidCastException for an argument of another type, while null
            /// casts cleanly and reaches the typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Unpinning)obj);
            }
            /// <summary>
            /// Passes the caller's comparer together with both the raw and the cast argument to
            /// CompareUnpinningWithComparer; a wrong argument type fails at the cast before that.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var obj2 = (Unpinning)(obj);
                if (this != null)
                {
                    return CompareUnpinningWithComparer(comp, this, obj, obj2, null);
                }
                if ((Unpinning)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Folds the four fields in reverse declaration order, Position first and entry last.
            /// Each step computes num = -1640531527 + (num &lt;&lt; 6) + (num &gt;&gt; 2) +
            /// fieldHash with silent wraparound. Starting from 0 with Position 5, the first step
            /// gives -1640531522. It covers exactly the fields Equals compares, so equal records
            /// hash equally.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (((num << 6) + (num >> 2)) + Position);
                    // Options go through F#'s generic hash with the supplied comparer, which also
                    // handles None, represented by F# as null.
                    num = -1640531527 + (((num << 6) + (num >> 2)) + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, desktop));
                    num = -1640531527 + (((num << 6) + (num >> 2)) + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, original));
                    // entry contributes its own comparer-aware hash, so its structure is hashed by
                    // the same comparer as the options.
                    num = -1640531527 + (((num << 6) + (num >> 2)) + entry.GetHashCode(comp));
                    return num;
                }
                return 0;
            }
            /// <summary>
            /// The object-level hash reuses the comparer-based fold with F#'s default generic
            /// equality comparer, so Dictionary and HashSet see the same value as structural
            /// hashing with that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares entry, original, desktop and then Position, stopping at the first mismatch;
            /// the supplied comparer goes to entry's comparer-aware Equals and to the generic
            /// option equality.
            /// </summary>
            internal bool Equals(Unpinning obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var written = entry;
                        var written2 = obj.entry;
                        if (written.Equals(written2, comp))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, original, obj.original))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, desktop, obj.desktop))
                                {
                                    return ((this.Position == obj.Position));
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                var obj2 = this;
                var obj4 = (obj as Unpinning);
                if (obj4 != null)
                {
                    return obj2.Equals(obj4, comp);
                }
                return false;
            }
            /// <summary>
            /// Same field order as the comparer overload, but the options use F#'s ER generic
            /// equality and entry uses its own default Equals, with no comparer involved.
            /// </summary>
            public bool Equals(Unpinning obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (entry.Equals(obj.entry))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(original, obj.original))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(desktop, obj.desktop))
                                {
                                    return ((this.Position == obj.Position));
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Object-level equality: null or a non-Unpinning argument is false; otherwise the
            /// typed Equals decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var obj2 = (obj as Unpinning);
                if (obj2 != null)
                {
                    return Equals(obj2);
                }
                return false;
            }
        }
        [Serializable]
        internal sealed partial class Check : IEquatable<Check>, System.Collections.IStructuralEquatable, IComparable<Check>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Hidden backing fields for the six properties below, which are what the debugger and
            /// `%+A` output show.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string checkId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<IntPtr> memberList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isRebuilt;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int index;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal long sequence;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool wasRetried;
            internal string id { [DebuggerNonUserCode] get { return checkId; } }
            /// <summary>
            /// members is an immutable F# list of native handle values, so its order matters:
            /// equality and ordering both walk the lists element by element.
            /// </summary>
            internal FSharpList<IntPtr> members { [DebuggerNonUserCode] get { return memberList; } }
            internal bool rebuilt { [DebuggerNonUserCode] get { return isRebuilt; } }
            internal int Index { [DebuggerNonUserCode] get { return index; } }
            internal long Sequence { [DebuggerNonUserCode] get { return sequence; } }
            internal bool retried { [DebuggerNonUserCode] get { return wasRetried; } }
            /// <summary>
            /// Stores the six values unchecked; at becomes Index and seq becomes Sequence.
            /// </summary>
            internal Check(string id, FSharpList<IntPtr> members, bool rebuilt, int at, long seq, bool retried)
            {
                checkId = id;
                memberList = members;
                isRebuilt = rebuilt;
                index = at;
                sequence = seq;
                wasRetried = retried;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Check, string>, Unit, string, string, Check>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders first by id with ordinal comparison, then by the member lists; only when both
            /// tie does CompareChecks decide on the remaining fields. Ordinal means no case or
            /// culture folding: "B" sorts before "a" because 66 is less than 97. A non-null Check
            /// sorts after null.
            /// </summary>
            public int CompareTo(Check obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var num = 0;
                        System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        // string.CompareOrdinal accepts null ids and ranks null below any string;
                        // the raw difference is returned, so callers may rely only on its sign.
                        num = string.CompareOrdinal(checkId, obj.checkId);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        genericComparer = LanguagePrimitives.GenericComparer;
                        int num2;
                        var ptrs = memberList;
                        var ptrs2 = obj.memberList;
                        // Lists compare element by element with F#'s generic comparer, and a list
                        // that is a prefix of the other sorts first, so [h1] comes before [h1;
                        // h2].
                        num2 = ptrs.CompareTo(ptrs2, genericComparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return CompareChecks(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }
            public int CompareTo(object obj)
            {
                return CompareTo((Check)obj);
            }
            /// <summary>
            /// Comparer-aware ordering keeps the id-then-members sequence, but members are compared
            /// with the supplied comparer and a tie goes to CompareChecksOrdinal instead of
            /// CompareChecks; a non-Check argument throws at the cast.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var obj2 = (Check)(obj);
                if (this != null)
                {
                    if ((Check)obj != null)
                    {
                        var num = string.CompareOrdinal(checkId, obj2.checkId);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        var num2 = memberList.CompareTo(obj2.memberList, comp);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return CompareChecksOrdinal(this, obj2, null);
                    }
                    return 1;
                }
                if ((Check)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Hashes all six fields in reverse declaration order, retried first and id last, with
            /// the same shift-and-add step as Unpinning; each bool contributes 0 or 1.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (((((num << 6) + (num >> 2)) + (retried ? 1 : 0))));
                    var num2 = -1640531527;
                    var num3 = Sequence;
                    // Folds the 64-bit Sequence to 32 bits by XOR of its low and high halves. For
                    // example, 4294967298 has low half 2 and high half 1, so it contributes 3.
                    // Values that collide this way still differ under Equals.
                    num = num2 + (((((num << 6) + (num >> 2)) + ((int)num3 ^ (int)(num3 >> 32)))));
                    num = -1640531527 + (((((num << 6) + (num >> 2)) + Index)));
                    num = -1640531527 + (((((num << 6) + (num >> 2)) + (rebuilt ? 1 : 0))));
                    // members is hashed with the supplied comparer, so the list's handle values
                    // feed the hash in order.
                    num = -1640531527 + (((((num << 6) + (num >> 2)) + members.GetHashCode(comp))));
                    int num4 = -1640531527;
                    var text5 = id;
                    int num5;
                    // A null id contributes 0; a non-null id uses its own string hash, independent
                    // of the supplied comparer.
                    if (text5 == null)
                    {
                        num5 = 0;
                    }
                    else
                    {
                        num5 = text5.GetHashCode();
                    }
                    num = num4 + (((num << 6) + (num >> 2)) + num5);
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares id with ordinal string equality, then members through the supplied
            /// comparer, then rebuilt, Index, Sequence and retried, stopping at the first
            /// difference; these are the same six fields the hash covers.
            /// </summary>
            internal bool Equals(Check obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (string.Equals(checkId, obj.checkId))
                        {
                            var ptrs = memberList;
                            var ptrs2 = obj.memberList;
                            if (ptrs.Equals(ptrs2, comp))
                            {
                                if ((isRebuilt == obj.isRebuilt))
                                {
                                    if ((index == obj.index))
                                    {
                                        if ((sequence == obj.sequence))
                                        {
                                            return ((retried == obj.retried));
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                var obj2 = this;
                var obj4 = (obj as Check);
                if (obj4 != null)
                {
                    return obj2.Equals(obj4, comp);
                }
                return false;
            }
            /// <summary>
            /// Default equality keeps the same field order, but compares members with F#'s ER
            /// generic equality instead of a supplied comparer.
            /// </summary>
            public bool Equals(Check obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (string.Equals(checkId, obj.checkId))
                        {
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(memberList, obj.memberList))
                            {
                                if ((isRebuilt == obj.isRebuilt))
                                {
                                    if ((index == obj.index))
                                    {
                                        if ((sequence == obj.sequence))
                                        {
                                            return ((retried == obj.retried));
                                        }
                                        return false;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// Object-level equality: null or a non-Check argument is false; otherwise the typed
            /// Equals decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var obj2 = (obj as Check);
                if (obj2 != null)
                {
                    return Equals(obj2);
                }
                return false;
            }
        }
        [Serializable]
        internal sealed partial class Retry : IEquatable<Retry>, System.Collections.IStructuralEquatable, IComparable<Retry>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Field names differ from the properties that expose them: State backs entry, AppId
            /// backs original, Attempts backs attempt, NextDue backs Index, Groups backs members,
            /// IsActive backs pending, IsVerified backs externalId and Identity backs observation.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TaskbarAppIdPolicy.Written State;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<string> AppId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int Attempts;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int NextDue;
            /// <summary>
            /// An F# set of pairs, each a handle with its own set of handles; F# sets keep elements
            /// sorted and unique, so duplicate pairs collapse to one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> Groups;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsActive;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool IsVerified;
            /// <summary>
            /// Optional Guid-and-int pair; F# stores None as null here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<Tuple<Guid, int>> Identity;
            internal TaskbarAppIdPolicy.Written entry { [DebuggerNonUserCode] get { return State; } }
            internal FSharpOption<string> original { [DebuggerNonUserCode] get { return AppId; } }
            internal int attempt { [DebuggerNonUserCode] get { return Attempts; } }
            internal int Index { [DebuggerNonUserCode] get { return NextDue; } }
            internal FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> members { [DebuggerNonUserCode] get { return Groups; } }
            internal bool pending { [DebuggerNonUserCode] get { return IsActive; } }
            internal bool externalId { [DebuggerNonUserCode] get { return IsVerified; } }
            internal FSharpOption<Tuple<Guid, int>> observation { [DebuggerNonUserCode] get { return Identity; } }
            /// <summary>
            /// Stores all eight values as given; the parameter at lands in NextDue, which the Index
            /// property returns.
            /// </summary>
            internal Retry(TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, int attempt, int at, FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> members, bool pending, bool externalId, FSharpOption<Tuple<Guid, int>> observation)
            {
                State = entry;
                AppId = original;
                Attempts = attempt;
                NextDue = at;
                Groups = members;
                IsActive = pending;
                IsVerified = externalId;
                Identity = observation;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Retry, string>, Unit, string, string, Retry>("%+A")).Invoke(this);
            }
            /// <summary>
            /// When both sides are non-null, CompareRetries alone decides the order; null sorts
            /// before any Retry, and two nulls compare equal.
            /// </summary>
            public int CompareTo(Retry obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return CompareRetries(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }
            public int CompareTo(object obj)
            {
                return CompareTo((Retry)obj);
            }
            /// <summary>
            /// Same null rules as the typed overload, with the supplied comparer passed to
            /// CompareRetriesWithComparer; a non-Retry argument throws at the cast.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var obj2 = (Retry)(obj);
                if (this != null)
                {
                    if ((Retry)obj != null)
                    {
                        return CompareRetriesWithComparer(comp, this, obj2, null);
                    }
                    return 1;
                }
                if ((Retry)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// For a non-null receiver, hashing is done entirely by HashRetry with the supplied
            /// comparer; the parameterless override routes through here with F#'s generic equality
            /// comparer, so both paths share one formula.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    return HashRetry(comp, this, null);
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Field comparison is left to EqualsRetry with the supplied comparer; a null argument
            /// is unequal to an instance, and two nulls are equal.
            /// </summary>
            internal bool Equals(Retry obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return EqualsRetry(this, obj, comp, null);
                    }
                    return false;
                }
                return obj == null;
            }
            /// <summary>
            /// IStructuralEquatable entry point: an argument that is null or not a Retry gives
            /// false; otherwise the comparer-aware typed overload runs.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                var obj2 = this;
                var obj4 = (obj as Retry);
                if (obj4 != null)
                {
                    return obj2.Equals(obj4, comp);
                }
                return false;
            }
        }
    }
}
