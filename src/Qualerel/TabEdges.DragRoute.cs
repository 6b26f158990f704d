/*
 * Defines a five-case tagged value whose cases are told apart by an integer tag from 0 to 4,
 * together with two small predicate objects over F# lists. Three cases (tags 0, 1 and 4) each
 * carry one value of the generic type. The two payload-less cases (tags 2 and 3) are single shared
 * instances. Callers build values through the New* factories and the static LeaveOwn and
 * ContinueDrag properties, branch on Tag or the Is* properties, and then cast to the matching case
 * class to read Item. Equality, hashing and ordering all compare tags first and only then compare
 * the payload, using FSharp.Core's generic comparers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Automation;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Linq.RuntimeHelpers;
using Microsoft.FSharp.NativeInterop;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Reflection;
using Qualerel;

namespace Qualerel
{
    public static partial class TabEdges
    {
        public partial class OwnWindowDragRoute<target> : IEquatable<OwnWindowDragRoute<target>>, IComparable<OwnWindowDragRoute<target>>, IStructuralEquatable, IStructuralComparable, IComparable
        {
            /// <summary>
            /// True only when the tag is 0. Test this before casting to MoveOwn to read Item,
            /// because the cast throws for any other case.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsMoveOwn
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag == 0;
                }
            }

            /// <summary>
            /// Each call allocates a new EnterOwn with tag 1. Two routes built from the same item
            /// are therefore different references, yet they still count as equal through Equals and
            /// give the same hash.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static OwnWindowDragRoute<target> NewEnterOwn(target item)
            {
                return new EnterOwn(item);
            }

            /// <summary>
            /// True only for tag 1, the value built by NewEnterOwn.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsEnterOwn
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag == 1;
                }
            }

            /// <summary>
            /// LeaveOwn carries no payload, so this tag test of 2 is all there is to inspect for
            /// that case.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsLeaveOwn
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag == 2;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsContinueDrag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag == 3;
                }
            }

            /// <summary>
            /// Returns the instance held in a static field instead of allocating, so every read of
            /// this property yields the same reference.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static OwnWindowDragRoute<target> LeaveOwn
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                [DebuggerNonUserCode]
                get
                {
                    return _unique_LeaveOwn;
                }
            }

            /// <summary>
            /// Shared instance for tag 3, handed out the same way as LeaveOwn. It has no payload,
            /// so any two ContinueDrag values are equal and compare as 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static OwnWindowDragRoute<target> ContinueDrag
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                [DebuggerNonUserCode]
                get
                {
                    return _unique_ContinueDrag;
                }
            }

            /// <summary>
            /// Tag 4 is the highest case number, so an EnterForeign value sorts after every other
            /// case in CompareTo.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static OwnWindowDragRoute<target> NewEnterForeign(target item)
            {
                return new EnterForeign(item);
            }

            /// <summary>
            /// True only for tag 4, the value built by NewEnterForeign.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsEnterForeign
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag == 4;
                }
            }

            /// <summary>
            /// Holds the raw case number, matching the constants in Tags. The comparison methods
            /// switch on it, and ordering between different cases is decided by it alone, so
            /// MoveOwn sorts first and EnterForeign last.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Feeds the DebuggerDisplay text of the case classes. It formats the whole value with
            /// FSharp.Core's %A structured printing, and the debugger shows the result unquoted
            /// because of nq.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OwnWindowDragRoute<target>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Uses the same %A structured printing as the debugger text, so the case name and
            /// payload appear in the string.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<OwnWindowDragRoute<target>, string>, Unit, string, string, OwnWindowDragRoute<target>>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Used by structural comparison with a caller-supplied comparer, which is passed down
            /// to compare payloads. A non-null obj of another type makes the cast throw before any
            /// comparison happens.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                OwnWindowDragRoute<target> i = (OwnWindowDragRoute<target>)obj;
                if (this != null)
                {
                    if ((object)obj != null)
                    {
                        int tag = _tag;
                        int tag2 = i._tag;
                        int num = tag;
                        int num2 = tag2;
                        // The payload is compared only when both tags match. Otherwise the tag
                        // difference alone decides the order.
                        if (num == num2)
                        {
                            switch (Tag)
                            {
                            case 0:
                                {
                                    target item = ((MoveOwn)this).item;
                                    target item2 = ((MoveOwn)i).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, item, item2);
                                }
                            case 1:
                                {
                                    target item = ((EnterOwn)this).item;
                                    target item2 = ((EnterOwn)i).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, item, item2);
                                }
                            // LeaveOwn and ContinueDrag have no payload, so two values of the same
                            // one of these cases always compare as 0.
                            case 2:
                                return 0;
                            case 3:
                                return 0;
                            case 4:
                                {
                                    target item = ((EnterForeign)this).item;
                                    target item2 = ((EnterForeign)i).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, item, item2);
                                }
                            default:
                                return 0;
                            }
                        }
                        // Worked example: MoveOwn (0) against EnterForeign (4) gives 0 - 4 = -4.
                        // Callers should rely only on the sign, not the size.
                        return num - num2;
                    }
                    // A null argument sorts before any route, so comparing a route against null
                    // returns 1.
                    return 1;
                }
                return (!((object)obj != null)) ? 0 : (-1);
            }

            /// <summary>
            /// Same ordering as the comparer overload, except that payloads are compared with
            /// LanguagePrimitives.GenericComparer instead of a supplied comparer.
            /// </summary>
            public int CompareTo(OwnWindowDragRoute<target> obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        int num = tag;
                        int num2 = tag2;
                        if (num == num2)
                        {
                            switch (Tag)
                            {
                            case 0:
                                {
                                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                    target item = ((MoveOwn)this).item;
                                    target item2 = ((MoveOwn)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, item, item2);
                                }
                            case 1:
                                {
                                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                    target item = ((EnterOwn)this).item;
                                    target item2 = ((EnterOwn)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, item, item2);
                                }
                            case 2:
                                return 0;
                            case 3:
                                return 0;
                            case 4:
                                {
                                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                    target item = ((EnterForeign)this).item;
                                    target item2 = ((EnterForeign)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, item, item2);
                                }
                            default:
                                return 0;
                            }
                        }
                        return num - num2;
                    }
                    return 1;
                }
                return (obj != null) ? (-1) : 0;
            }

            /// <summary>
            /// A null obj reaches the typed overload and yields 1. A non-null obj of another type
            /// throws an invalid-cast exception.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((OwnWindowDragRoute<target>)obj);
            }

            /// <summary>
            /// Mixes the tag into the payload hash, so equal items in different cases usually hash
            /// apart. Worked numbers: for EnterOwn, num = 1 and (1 &lt;&lt; 6) + (1 &gt;&gt; 2) =
            /// 64, giving -1640531527 + hash(item) + 64. For EnterForeign, (4 &lt;&lt; 6) + (4
            /// &gt;&gt; 2) = 257 is added instead. For MoveOwn, the added term is 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    switch (Tag)
                    {
                    case 0:
                        {
                            MoveOwn moveOwn = (MoveOwn)this;
                            num = 0;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, moveOwn.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 1:
                        {
                            EnterOwn enterOwn = (EnterOwn)this;
                            num = 1;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, enterOwn.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 4:
                        {
                            EnterForeign enterForeign = (EnterForeign)this;
                            num = 4;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, enterForeign.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // LeaveOwn and ContinueDrag hash to their bare tags, 2 and 3. This agrees with
                    // Equals treating every value of one of those cases as equal.
                    default:
                        return _tag;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Hashes the payload with LanguagePrimitives.GenericEqualityComparer, matching the
            /// equality that Equals(object) uses, so routes behave consistently as dictionary or
            /// set keys.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// The as cast yields null both for a null obj and for an object of another type, and
            /// either way the result is false without an exception.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                OwnWindowDragRoute<target> ownWindowDragRoute = obj as OwnWindowDragRoute<target>;
                if (ownWindowDragRoute != null)
                {
                    return Equals(ownWindowDragRoute, comp);
                }
                return false;
            }

            /// <summary>
            /// Compares payloads with FSharp.Core's equivalence-relation equality, the form meant
            /// for Equals, instead of a supplied comparer.
            /// </summary>
            public bool Equals(OwnWindowDragRoute<target> obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        int num = tag;
                        int num2 = tag2;
                        if (num == num2)
                        {
                            switch (Tag)
                            {
                            case 0:
                                {
                                    target item = ((MoveOwn)this).item;
                                    target item2 = ((MoveOwn)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
                                }
                            case 1:
                                {
                                    target item = ((EnterOwn)this).item;
                                    target item2 = ((EnterOwn)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
                                }
                            case 2:
                                return true;
                            case 3:
                                return true;
                            case 4:
                                {
                                    target item = ((EnterForeign)this).item;
                                    target item2 = ((EnterForeign)(object)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(item, item2);
                                }
                            default:
                                return true;
                            }
                        }
                        // Different tags are never equal, even when both cases happen to carry
                        // equal items.
                        return false;
                    }
                    return false;
                }
                return (obj != null) ? false : true;
            }

            /// <summary>
            /// Same case-by-case shape as the typed Equals, but each payload is compared through
            /// the supplied comparer. This lets structural equality over nested collections control
            /// how items are matched.
            /// </summary>
            public bool Equals(OwnWindowDragRoute<target> obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        int num = tag;
                        int num2 = tag2;
                        if (num == num2)
                        {
                            switch (Tag)
                            {
                            case 0:
                                {
                                    target item = ((MoveOwn)this).item;
                                    target item2 = ((MoveOwn)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item, item2);
                                }
                            case 1:
                                {
                                    target item = ((EnterOwn)this).item;
                                    target item2 = ((EnterOwn)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item, item2);
                                }
                            case 2:
                                return true;
                            case 3:
                                return true;
                            case 4:
                                {
                                    target item = ((EnterForeign)this).item;
                                    target item2 = ((EnterForeign)obj).item;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, item, item2);
                                }
                            default:
                                return true;
                            }
                        }
                        return false;
                    }
                    return false;
                }
                return (obj != null) ? false : true;
            }

            /// <summary>
            /// Returns false for null or for any object that is not an OwnWindowDragRoute of the
            /// same type argument, and defers to the typed Equals otherwise.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                OwnWindowDragRoute<target> ownWindowDragRoute = obj as OwnWindowDragRoute<target>;
                if (ownWindowDragRoute != null)
                {
                    return Equals(ownWindowDragRoute);
                }
                return false;
            }

            /// <summary>
            /// Case class for tag 0. The debugger shows the __DebugDisplay text for it and expands
            /// it through MoveOwnDebugProxy, which exposes only Item.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OwnWindowDragRoute<>.MoveOwnDebugProxy))]
            [Serializable]
            public class MoveOwn : OwnWindowDragRoute<target>
            {
                /// <summary>
                /// Set once in the constructor and hidden from the debugger, which shows the
                /// proxy's Item instead.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly target item;

                /// <summary>
                /// Passes 0 to the base constructor, and that number becomes the tag read by
                /// IsMoveOwn, Tag and the comparison switches. DynamicDependency keeps the fields
                /// and properties of OwnWindowDragRoute&lt;&gt; from being removed by trimming.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                [DebuggerNonUserCode]
                internal MoveOwn(target item)
                    : base(0)
                {
                    this.item = item;
                }

                /// <summary>
                /// Read-only access to the payload. It is reachable only after a cast, since the
                /// base type has no Item.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Case class for tag 1. It has the same layout as MoveOwn, and only its tag differs,
            /// which keeps its values unequal to MoveOwn values holding the same item.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OwnWindowDragRoute<>.EnterOwnDebugProxy))]
            [Serializable]
            public class EnterOwn : OwnWindowDragRoute<target>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly target item;

                /// <summary>
                /// The 1 passed to the base constructor must stay equal to Tags.EnterOwn and to the
                /// check in IsEnterOwn.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                [DebuggerNonUserCode]
                internal EnterOwn(target item)
                    : base(1)
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Case class for tag 4, the last in sort order.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OwnWindowDragRoute<>.EnterForeignDebugProxy))]
            [Serializable]
            public class EnterForeign : OwnWindowDragRoute<target>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly target item;

                /// <summary>
                /// The 4 passed to the base constructor must stay equal to Tags.EnterForeign and to
                /// the check in IsEnterForeign.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                [DebuggerNonUserCode]
                internal EnterForeign(target item)
                    : base(4)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                [DebuggerNonUserCode]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Shown by the debugger in place of a MoveOwn value. It wraps the case object and
            /// surfaces its hidden item field as Item.
            /// </summary>
            [SpecialName]
            internal class MoveOwnDebugProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal MoveOwn _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                [DebuggerNonUserCode]
                public MoveOwnDebugProxy(MoveOwn obj)
                {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger view of an EnterOwn value, reading its item field directly.
            /// </summary>
            [SpecialName]
            internal class EnterOwnDebugProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal EnterOwn _obj;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                [DebuggerNonUserCode]
                public EnterOwnDebugProxy(EnterOwn obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger view of an EnterForeign value, reading its item field directly.
            /// </summary>
            [SpecialName]
            internal class EnterForeignDebugProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal EnterForeign _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OwnWindowDragRoute<>))]
                public EnterForeignDebugProxy(EnterForeign obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public target Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// Named case numbers for switching on Tag. Each one must match the number its case
            /// class passes to the base constructor and the number its Is* property tests.
            /// </summary>
            public static class Tags
            {
                public const int MoveOwn = 0;

                public const int EnterOwn = 1;

                public const int LeaveOwn = 2;

                public const int ContinueDrag = 3;

                public const int EnterForeign = 4;
            }
        }

        /// <summary>
        /// Predicate object over T that can be passed wherever an F# function from T to bool is
        /// expected. It holds a test function and a list, both given at construction.
        /// </summary>
        [Serializable]
        internal sealed class RestoreFilter<T> : FSharpFunc<T, bool>
        {
            /// <summary>
            /// Both fields are public and not readonly, so they can be replaced after construction
            /// and the next Invoke will use the new values.
            /// </summary>
            public FSharpFunc<T, bool> restore;

            public FSharpList<T> present;

            [DebuggerNonUserCode]
            internal RestoreFilter(FSharpFunc<T, bool> restore, FSharpList<T> present)
            {
                this.restore = restore;
                this.present = present;
            }

            /// <summary>
            /// Evaluation is short-circuited. restore sees every item, but ContainsElement runs
            /// against present only for items that restore accepts. For example, if restore returns
            /// false, the result is false without touching present. If restore returns true, the
            /// result is exactly what ContainsElement returns for t and present.
            /// </summary>
            public override bool Invoke(T t)
            {
                if (restore.Invoke(t))
                {
                    return ContainsElement(t, present);
                }
                return false;
            }
        }

        [Serializable]
        internal sealed partial class MovingFilter<a> : FSharpFunc<a, bool>
        {
            /// <summary>
            /// Public and writable list held by this predicate object, not readonly, so it can be
            /// reassigned after construction.
            /// </summary>
            public FSharpList<a> moving;
        }
    }
}
