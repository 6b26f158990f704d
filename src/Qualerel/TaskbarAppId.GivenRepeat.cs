/*
 * Defines three records nested in TaskbarAppId, Given, Unpinning and Check, each with structural
 * equality, hashing, ordering and %+A text formatting built on FSharp.Core helpers. Each record is
 * filled once through its internal constructor and then read through getter-only properties whose
 * CompilationMapping Field index fixes the record's field order. Equality and hashing cover every
 * field. Ordering compares at most the leading fields here and hands remaining ties to static
 * helpers on TaskbarAppId: CompareGiven, OrderGiven, CompareUnpinning, CompareUnpinningWith,
 * CompareChecks and CompareChecksOrdinal. Hash codes fold fields from last to first with one
 * shared shift-and-add step, so records that are equal field by field also hash alike.
 */
namespace Qualerel
{
    using System;
    using System.Runtime;
    using Microsoft.FSharp.Core;
    
    public static partial class TaskbarAppId
    {
        /// <summary>
        /// Record of seven values: a TaskbarAppIdPolicy.Written entry, an optional desktop Guid, an
        /// int position and four booleans. The RecordType and NonPublicRepresentation flags tell
        /// FSharp.Core to treat it as a record, which is how %+A formatting finds its fields.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
        internal sealed class Given : global::System.IEquatable<Given>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Given>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing fields are hidden from the debugger; the same values show through the mapped
            /// properties below, which only return them.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Qualerel.TaskbarAppIdPolicy.Written entryPolicy;
            
            /// <summary>
            /// FSharpOption&lt;Guid&gt;. None is held as a null reference, which the generic option
            /// equality, hash and comparison helpers used below accept.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktopId;
            
            /// <summary>
            /// Plain int with no range check; ordering compares it with a three-way test rather
            /// than by subtraction.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int atPosition;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool rebuiltFlag;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool retriedFlag;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool pausedFlag;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool confirmedFlag;
            
            /// <summary>
            /// The Field index (0 to 6) gives each property's position in the record and matches
            /// the constructor's parameter order. Reflection-based readers such as %+A list the
            /// fields in this order.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            internal global::Qualerel.TaskbarAppIdPolicy.Written entry
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return entryPolicy;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            internal Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return desktopId;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            internal int at
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return atPosition;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            internal bool rebuilt
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return rebuiltFlag;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            internal bool retried
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return retriedFlag;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            internal bool paused
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return pausedFlag;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            internal bool confirmed
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return confirmedFlag;
                }
            }
            
            /// <summary>
            /// DynamicDependency keeps the fields and properties of Given from being trimmed,
            /// because %+A formatting reads them by reflection at run time. The constructor only
            /// copies its seven arguments and does no validation, so any int for at and a null
            /// desktop (None) are stored as given.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppId.Given))]
            internal Given(global::Qualerel.TaskbarAppIdPolicy.Written entry, Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop, int at, bool rebuilt, bool retried, bool paused, bool confirmed)
            {
                entryPolicy = entry;
                desktopId = desktop;
                atPosition = at;
                rebuiltFlag = rebuilt;
                retriedFlag = retried;
                pausedFlag = paused;
                confirmedFlag = confirmed;
            }
            
            /// <summary>
            /// The %+A specifier prints the record with its field names. The format object is built
            /// anew on each call.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Given, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Given, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppId.Given>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by entry, then desktop, then at, and returns the first non-zero result. Only
            /// a full tie on those three reaches CompareGiven, which gets a null third argument, so
            /// the four flags can change the order only through that call.
            /// </summary>
            public int CompareTo(Given obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num;
                        System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        TaskbarAppIdPolicy.Written written = entryPolicy;
                        TaskbarAppIdPolicy.Written written2 = obj.entryPolicy;
                        // Written's structural CompareTo runs under FSharp.Core's default generic
                        // comparer. Any non-zero sign ends the comparison at once.
                        num = written.CompareTo((object)written2, genericComparer);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // Generic option comparison puts None before any Some, and two Some values
                        // compare by their Guid.
                        int num2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, desktopId, obj.desktopId);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        genericComparer = LanguagePrimitives.GenericComparer;
                        int num3;
                        int num4 = atPosition;
                        int num5 = obj.atPosition;
                        int num6;
                        // A three-way test instead of subtraction, so extreme values cannot
                        // overflow. For example, at 5 against 9 gives -1, 9 against 5 gives 1, and
                        // equal values give 0. Computing 1 minus int.MinValue would wrap to a
                        // negative number and reverse the order.
                        if (num4 < num5)
                        {
                            num6 = -1;
                        }
                        else
                        {
                            num6 = (num4 > num5) ? 1 : 0;
                        }
                        num3 = num6;
                        if (num3 < 0)
                        {
                            return num3;
                        }
                        if (num3 > 0)
                        {
                            return num3;
                        }
                        return global::Qualerel.TaskbarAppId.CompareGiven(this, obj, null);
                    }
                    // Any record sorts after a null one.
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Casts without a type test, so a non-Given argument throws InvalidCastException. Null
            /// passes the cast and yields 1 from the typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Given)obj);
            }

            /// <summary>
            /// Same field order as CompareTo(Given), but the caller's comparer is passed into the
            /// entry and desktop comparisons. A tie on entry, desktop and at goes to OrderGiven,
            /// not CompareGiven.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                // The cast runs before any null test, so a wrong type throws here while null is
                // still accepted.
                var other = (Given)obj;
                if (this != null)
                {
                    if ((Given)obj != null)
                    {
                        int num;
                        TaskbarAppIdPolicy.Written written = entryPolicy;
                        TaskbarAppIdPolicy.Written written2 = other.entryPolicy;
                        num = written.CompareTo((object)written2, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // The desktop option is compared under comp instead of the default
                        // comparer.
                        int num2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, desktopId, other.desktopId);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        int num3;
                        int num4 = atPosition;
                        int num5 = other.atPosition;
                        int num6;
                        // at uses plain int order; comp is never consulted for it.
                        if (num4 < num5)
                        {
                            num6 = -1;
                        }
                        else
                        {
                            num6 = (num4 > num5) ? 1 : 0;
                        }
                        num3 = num6;
                        if (num3 < 0)
                        {
                            return num3;
                        }
                        if (num3 > 0)
                        {
                            return num3;
                        }
                        return global::Qualerel.TaskbarAppId.OrderGiven(this, other, null);
                    }
                    return 1;
                }
                if ((Given)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds fields from last (confirmed) to first (entry). Each step adds the field's hash
            /// to the running value shifted left by 6 plus the running value shifted right by 2,
            /// then adds -1640531527. For example, starting from 0 with confirmed true gives
            /// -1640531527 + 1 + 0 = -1640531526, which then feeds the paused step.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // A boolean adds 1 for true and 0 for false. Flags with the same value still
                    // spread apart because each one enters at a different point in the chain.
                    num = (-1640531527 + (((confirmedFlag ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + (((pausedFlag ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + (((retriedFlag ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + (((rebuiltFlag ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    // at is added as its own value, so negative positions are mixed in unchanged.
                    num = (-1640531527 + ((atPosition + ((num << 6) + (num >> 2)))));
                    // The desktop option is hashed through comp, the same comparer that structural
                    // equality receives.
                    num = (-1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, desktopId) + ((num << 6) + (num >> 2)))));
                    // entry enters last through its own structural hash with comp. Every field
                    // compared by Equals(Given, comp) is folded here, so records equal under that
                    // overload get the same hash.
                    return -1640531527 + ((entryPolicy.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                }
                return 0;
            }

            /// <summary>
            /// Uses GenericEqualityComparer so the plain hash agrees with Equals(Given) and
            /// Equals(object) when Given is a Dictionary or HashSet key.
            /// </summary>
            public override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality with a caller-supplied comparer. entry and desktop go through
            /// comp, the int and the four flags compare directly, and &amp;&amp; stops at the first
            /// mismatch.
            /// </summary>
            internal bool Equals(Given obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return entryPolicy.Equals((object)obj.entryPolicy, comp) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, desktopId, obj.desktopId)) && (atPosition == obj.atPosition) && (rebuiltFlag == obj.rebuiltFlag) && (retriedFlag == obj.retriedFlag) && (pausedFlag == obj.pausedFlag) && (confirmedFlag == obj.confirmedFlag);
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Returns false for null or any object that is not a Given, without calling the typed
            /// overload.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                Given given = this;
                var given2 = obj as Given;
                if (given2 != null)
                {
                    return given.Equals(given2, comp);
                }
                return false;
            }

            /// <summary>
            /// The IEquatable path used by generic collections. It checks the same seven fields,
            /// but entry uses its own Equals and desktop uses FSharp.Core's ER
            /// (equivalence-relation) equality instead of a supplied comparer. For Guid values both
            /// kinds of equality give the same answer.
            /// </summary>
            public bool Equals(Given obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return entryPolicy.Equals(obj.entryPolicy) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(desktopId, obj.desktopId)) && (atPosition == obj.atPosition) && (rebuiltFlag == obj.rebuiltFlag) && (retriedFlag == obj.retriedFlag) && (pausedFlag == obj.pausedFlag) && (confirmedFlag == obj.confirmedFlag);
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// `as` yields null for a null or non-Given argument, so either case returns false
            /// before Equals(Given) runs.
            /// </summary>
            public override bool Equals(object obj)
            {
                var rhs = obj as Given;
                if (rhs != null)
                {
                    return Equals(rhs);
                }
                return false;
            }
        }
        /// <summary>
        /// Record of an entry policy, an optional string, an optional desktop Guid and an int
        /// position, with no flags. Its ordering is left entirely to static helpers on
        /// TaskbarAppId, while equality and hashing compare all four fields here.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
        internal sealed class Unpinning : global::System.IEquatable<Unpinning>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Unpinning>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Qualerel.TaskbarAppIdPolicy.Written entryPolicy;
            
            /// <summary>
            /// Optional string. Under the generic option helpers, None matches only None, and two
            /// Some values match when their strings are equal.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<string> originalValue;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktopId;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int atPosition;
            
            /// <summary>
            /// Field indices 0 to 3 follow the constructor order entry, original, desktop, at.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            internal global::Qualerel.TaskbarAppIdPolicy.Written entry
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return entryPolicy;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            internal Microsoft.FSharp.Core.FSharpOption<string> original
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return originalValue;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            internal Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return desktopId;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            internal int at
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return atPosition;
                }
            }
            
            /// <summary>
            /// DynamicDependency keeps Unpinning's members available to %+A reflection after
            /// trimming. The constructor stores its four arguments unchecked.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppId.Unpinning))]
            internal Unpinning(global::Qualerel.TaskbarAppIdPolicy.Written entry, Microsoft.FSharp.Core.FSharpOption<string> original, Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop, int at)
            {
                entryPolicy = entry;
                originalValue = original;
                desktopId = desktop;
                atPosition = at;
            }
            
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Unpinning, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Unpinning, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppId.Unpinning>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Hands the whole comparison to CompareUnpinning with a null third argument, including
            /// the case where obj is null. No field is compared here first, unlike Given and Check.
            /// </summary>
            public int CompareTo(Unpinning obj)
            {
                if (this != null)
                {
                    return global::Qualerel.TaskbarAppId.CompareUnpinning(this, obj, null);
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Unpinning)obj);
            }

            /// <summary>
            /// Passes comp, the untyped obj and its cast form together to CompareUnpinningWith. The
            /// cast comes first, so a non-Unpinning argument throws InvalidCastException before the
            /// helper runs.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var other = (Unpinning)obj;
                if (this != null)
                {
                    return global::Qualerel.TaskbarAppId.CompareUnpinningWith(comp, this, obj, other, null);
                }
                if ((Unpinning)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Uses the same fold step as Given, starting with at and ending with entry, four steps
            /// in all. For example, at = 3 gives -1640531527 + 3 + 0 = -1640531524 before the
            /// desktop step.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = (-1640531527 + ((atPosition + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, desktopId) + ((num << 6) + (num >> 2)))));
                    // Both option fields hash through comp, matching how Equals(Unpinning, comp)
                    // compares them.
                    num = (-1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<string>>(comp, originalValue) + ((num << 6) + (num >> 2)))));
                    return -1640531527 + ((entryPolicy.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// entry, original and desktop compare through comp and at compares directly; the first
            /// mismatch ends the check.
            /// </summary>
            internal bool Equals(Unpinning obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return entryPolicy.Equals((object)obj.entryPolicy, comp) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<string>>(comp, originalValue, obj.originalValue)) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, desktopId, obj.desktopId)) && (atPosition == obj.atPosition);
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Non-Unpinning or null arguments return false without reaching the typed comparer
            /// overload.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                Unpinning unpinning = this;
                var unpinning2 = obj as Unpinning;
                if (unpinning2 != null)
                {
                    return unpinning.Equals(unpinning2, comp);
                }
                return false;
            }

            /// <summary>
            /// Same four fields as the comparer overload, with ER equality for both options and
            /// entry's own Equals.
            /// </summary>
            public bool Equals(Unpinning obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return entryPolicy.Equals(obj.entryPolicy) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<string>>(originalValue, obj.originalValue)) && (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(desktopId, obj.desktopId)) && (atPosition == obj.atPosition);
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// A null or wrongly typed argument gives false through the `as` cast.
            /// </summary>
            public override bool Equals(object obj)
            {
                var rhs = obj as Unpinning;
                if (rhs != null)
                {
                    return Equals(rhs);
                }
                return false;
            }
        }
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
        internal sealed partial class Check : global::System.IEquatable<Check>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Check>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Check records an id string, a list of window handles, two booleans, an int and a
            /// long. The properties read fields under different names, so code using the property
            /// names sees these fields.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string AppId;
            
            /// <summary>
            /// Immutable FSharpList of IntPtr. It is compared and hashed element by element through
            /// the list's own structural interfaces.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> Handles;
            
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Pinned;
            
            /// <summary>
            /// Exposed through the property at.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int SinceTick;
            
            /// <summary>
            /// 64-bit value exposed as seq; hashing folds its two 32-bit halves together.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal long Token;
            
            /// <summary>
            /// Exposed through the property retried.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Active;
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            internal string id
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return AppId;
                }
            }
            
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            internal Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> members
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Handles;
                }
            }
            
            /// <summary>
            /// rebuilt returns the Pinned field, not a field of its own name.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            internal bool rebuilt
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Pinned;
                }
            }
            
            /// <summary>
            /// at returns SinceTick.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            internal int at
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return SinceTick;
                }
            }
            
            /// <summary>
            /// seq returns Token.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            internal long seq
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Token;
                }
            }
            
            /// <summary>
            /// retried returns Active.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            internal bool retried
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Active;
                }
            }
            
            /// <summary>
            /// Parameters follow the property names, so rebuilt fills Pinned, at fills SinceTick,
            /// seq fills Token and retried fills Active. Nothing is validated, and a null id is
            /// stored as is.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppId.Check))]
            internal Check(string id, Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> members, bool rebuilt, int at, long seq, bool retried)
            {
                AppId = id;
                Handles = members;
                Pinned = rebuilt;
                SinceTick = at;
                Token = seq;
                Active = retried;
            }
            
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Check, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Check, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppId.Check>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by AppId with ordinal character-code comparison, then by the Handles list,
            /// and passes any remaining tie to CompareChecks. For example, "a" against "B" is
            /// positive because 'a' (97) is above 'B' (66), whereas a culture-aware comparison
            /// would put "a" first.
            /// </summary>
            public int CompareTo(Check obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num;
                        System.Collections.IComparer genericComparer = LanguagePrimitives.GenericComparer;
                        // CompareOrdinal accepts null: a null AppId sorts before any non-null
                        // string and ties with another null.
                        num = string.CompareOrdinal(AppId, obj.AppId);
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
                        Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> fSharpList = Handles;
                        Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> fSharpList2 = obj.Handles;
                        // List comparison is lexicographic. The first differing IntPtr decides,
                        // and a list that is a prefix of the other sorts first.
                        num2 = fSharpList.CompareTo((object)fSharpList2, genericComparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return global::Qualerel.TaskbarAppId.CompareChecks(this, obj, null);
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
            /// Same order as CompareTo(Check), with comp passed into the list comparison. AppId
            /// still compares ordinally whatever comp is, and a tie goes to CompareChecksOrdinal.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var other = (Check)obj;
                if (this != null)
                {
                    if ((Check)obj != null)
                    {
                        int num = string.CompareOrdinal(AppId, other.AppId);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        int num2;
                        Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> fSharpList = Handles;
                        Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> fSharpList2 = other.Handles;
                        num2 = fSharpList.CompareTo((object)fSharpList2, comp);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return global::Qualerel.TaskbarAppId.CompareChecksOrdinal(this, other, null);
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
            /// Folds Active, Token, SinceTick, Pinned, Handles and AppId in that order, with the
            /// same shift-and-add step as Given.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = (-1640531527 + (((Active ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    // Reduces Token to 32 bits by XOR of its low and high halves. For example,
                    // Token 0x1_0000_0002 gives 2 ^ 1 = 3. The shift is arithmetic, so Token -1
                    // gives -1 ^ -1 = 0.
                    num = (-1640531527 + (((((int)Token) ^ (int)(Token >> 32)) + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + ((SinceTick + ((num << 6) + (num >> 2)))));
                    num = (-1640531527 + (((Pinned ? 1 : 0) + ((num << 6) + (num >> 2)))));
                    // Handles hashes structurally through comp.
                    num = (-1640531527 + ((Handles.GetHashCode(comp) + ((num << 6) + (num >> 2)))));
                    string s = AppId;
                    // AppId uses string.GetHashCode rather than comp, and a null AppId contributes
                    // 0.
                    return -1640531527 + ((((s == null) ? 0 : s.GetHashCode()) + ((num << 6) + (num >> 2))));
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// AppId uses string.Equals, which is ordinal and accepts null, Handles compares
            /// structurally through comp, and the four scalar fields compare directly. These are
            /// the same six values GetHashCode(comp) folds, so equal records hash alike.
            /// </summary>
            internal bool Equals(Check obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return (string.Equals(AppId, obj.AppId)) && (Handles.Equals((object)obj.Handles, comp)) && (Pinned == obj.Pinned) && (SinceTick == obj.SinceTick) && (Token == obj.Token) && (Active == obj.Active);
                    }
                    return false;
                }
                return !(obj != null);
            }
        }
    }
}
