/*
 * Defines two-case enumerations and two records that compare and hash by value using FSharp.Core.
 * Direction and SideText each store one integer tag and expose each case as a shared static
 * instance. Their equality, hashing and ordering look only at that tag. EdgeLayout bundles an
 * alignment, a Direction, two integer pairs and an optional SideText. It orders itself by
 * Alignment, then Heading, and hands any remaining tie to TabEdges.CompareEdgeLayout or
 * CompareEdgeLayoutWith. The overloads that take IComparer or IEqualityComparer let FSharp.Core's
 * generic comparison pass one comparer down through nested fields, and LoadedTop simply carries
 * two strings and two integers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;

namespace Qualerel
{
    public static partial class TabEdges
    {
        public sealed partial class Direction : IEquatable<Direction>, IComparable<Direction>, IComparable, IStructuralComparable, IStructuralEquatable
        {
            /// <summary>
            /// True only when the tag equals Tags.Outside (0); Tags defines just 0 and 1, so false
            /// here means the value is AlwaysInside.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsOutside
            {
                [DebuggerNonUserCode]
                get { return Tag == Direction.Tags.Outside; }
            }

            /// <summary>
            /// Returns the shared _unique_AlwaysInside instance instead of building a new object,
            /// so callers using this property get the same reference; the mapping attribute marks
            /// it as union case 1, matching Tags.AlwaysInside.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Direction AlwaysInside
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get { return _unique_AlwaysInside; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsAlwaysInside
            {
                [DebuggerNonUserCode]
                get { return Tag == Direction.Tags.AlwaysInside; }
            }

            /// <summary>
            /// The tag is the only state that equality, hashing and ordering below look at.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get { return _tag; }
            }

            /// <summary>
            /// Formats the value with FSharp.Core's structured %A formatting using the "+0.8"
            /// flags; a new format object is built on every call.
            /// </summary>
            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Direction, string>>(new PrintfFormat<FSharpFunc<Direction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Uses %A with the + flag, so the result is the case name as FSharp.Core prints it
            /// rather than the raw tag number.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Direction, string>>(new PrintfFormat<FSharpFunc<Direction, string>, Unit, string, string, Direction>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so Outside (0) sorts before AlwaysInside (1): comparing Outside with
            /// AlwaysInside gives 0 - 1 = -1. A non-null value sorts after null and returns 1. With
            /// tags limited to 0 and 1 the subtraction cannot overflow.
            /// </summary>
            public int CompareTo(Direction obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        // Equal tags short-circuit to 0 before the subtraction.
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if (obj != null) { return -1; }
                return 0;
            }
            /// <summary>
            /// Casts directly, so an argument of another type throws InvalidCastException; a null
            /// argument passes the cast and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Direction)obj);
            }
            /// <summary>
            /// The comparer is never consulted, because the tag alone decides the order; the result
            /// matches the typed CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Direction direction = (Direction)obj;
                if (this != null)
                {
                    if ((Direction)obj != null)
                    {
                        int tag = _tag;
                        int tag2 = direction._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if ((Direction)obj != null) { return -1; }
                return 0;
            }

            /// <summary>
            /// The hash is the tag itself, so Outside hashes to 0 and AlwaysInside to 1; the
            /// comparer argument is ignored.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null) { return _tag; }
                return 0;
            }

            /// <summary>
            /// Routes through the comparer overload with FSharp.Core's generic equality comparer,
            /// so both hash paths give the same number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Two values are equal exactly when their tags match; comp is unused.
            /// </summary>
            public bool Equals(Direction obj, IEqualityComparer comp)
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
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Returns false for null or any object that is not a Direction, before comp could be
            /// used.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                Direction direction = this;
                Direction direction2 = obj as Direction;
                if (direction2 != null)
                {
                    return direction.Equals(direction2, comp);
                }
                return false;
            }

            /// <summary>
            /// Same tag test as the comparer overload, used by IEquatable and the object override.
            /// </summary>
            public bool Equals(Direction obj)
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
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// A non-Direction or null argument gives false rather than an exception.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Direction direction = obj as Direction;
                if (direction != null)
                {
                    return Equals(direction);
                }
                return false;
            }

            /// <summary>
            /// These numbers fix both the sort order and the hash values of the cases, so
            /// renumbering changes how stored or sorted values behave.
            /// </summary>
            public static class Tags
            {
                public const int Outside = 0;

                public const int AlwaysInside = 1;
            }
        }

        /// <summary>
        /// Holds either Horizontal (tag 0) or Vertical (tag 1) as a shared instance, and compares,
        /// hashes and orders by that tag. The debugger shows it through __DebugDisplay without
        /// surrounding quotes.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class SideText : IEquatable<SideText>, IComparable<SideText>, IComparable, IStructuralComparable, IStructuralEquatable
        {
            /// <summary>
            /// Set once by the constructor and read by every comparison, hash and case test.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Returns the static _unique_Horizontal instance, so repeated calls give one
            /// reference; mapped as union case 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static SideText Horizontal
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get { return SideText._unique_Horizontal; }
            }

            /// <summary>
            /// True only for tag 0.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsHorizontal
            {
                [DebuggerNonUserCode]
                get { return Tag == SideText.Tags.Horizontal; }
            }

            /// <summary>
            /// Returns the static _unique_Vertical instance; mapped as union case 1.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static SideText Vertical
            {
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get { return _unique_Vertical; }
            }

            /// <summary>
            /// True only for tag 1.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsVertical
            {
                [DebuggerNonUserCode]
                get { return Tag == SideText.Tags.Vertical; }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get { return _tag; }
            }

            /// <summary>
            /// Internal, so only this assembly can create instances. DynamicDependency keeps the
            /// listed fields, nested types and properties from being trimmed, so reflection over
            /// them, such as %A formatting, still finds them.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SideText))]
            [DebuggerNonUserCode]
            internal SideText(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Target of the class's DebuggerDisplay attribute; formats with %A and the "+0.8"
            /// flags.
            /// </summary>
            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SideText, string>>(new PrintfFormat<FSharpFunc<SideText, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Prints the case name through FSharp.Core's %A formatting.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SideText, string>>(new PrintfFormat<FSharpFunc<SideText, string>, Unit, string, string, SideText>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Horizontal (0) sorts before Vertical (1): 0 - 1 = -1. Non-null sorts after null, and
            /// two nulls compare equal.
            /// </summary>
            public int CompareTo(SideText obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = _tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if (obj != null) { return -1; }
                return 0;
            }
            /// <summary>
            /// Direct cast, so a foreign type throws InvalidCastException, while null becomes a
            /// result of 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((SideText)obj);
            }
            /// <summary>
            /// The comparer is ignored, so this gives the same result as the typed CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                SideText sideText = (SideText)obj;
                if (this != null)
                {
                    if ((SideText)obj != null)
                    {
                        int tag = _tag;
                        int tag2 = sideText._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if ((SideText)obj != null) { return -1; }
                return 0;
            }

            /// <summary>
            /// The hash equals the tag, so 0 for Horizontal and 1 for Vertical.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null) { return _tag; }
                return 0;
            }

            /// <summary>
            /// Delegates with the generic equality comparer so both hash overloads agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal exactly when tags match; comp plays no part.
            /// </summary>
            public bool Equals(SideText obj, IEqualityComparer comp)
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
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// A non-SideText or null argument returns false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                SideText sideText = this;
                SideText sideText2 = obj as SideText;
                if (sideText2 != null)
                {
                    return sideText.Equals(sideText2, comp);
                }
                return false;
            }

            /// <summary>
            /// Tag equality, as in the comparer overload.
            /// </summary>
            public bool Equals(SideText obj)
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
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// A null or foreign-type argument gives false without throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                SideText sideText = obj as SideText;
                if (sideText != null)
                {
                    return Equals(sideText);
                }
                return false;
            }

            /// <summary>
            /// Static readonly singletons created once when the type is initialised. The public
            /// case properties return these, so equality by tag and equality by reference agree for
            /// values taken from them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly SideText _unique_Horizontal = new SideText(SideText.Tags.Horizontal);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly SideText _unique_Vertical = new SideText(SideText.Tags.Vertical);

            /// <summary>
            /// These numbers set the order and the hash of each case.
            /// </summary>
            public static class Tags
            {
                public const int Horizontal = 0;

                public const int Vertical = 1;
            }
        }

        /// <summary>
        /// A five-field record whose fields are read through the lowercase properties. Equality,
        /// hashing and ordering all walk the fields by value instead of comparing references.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EdgeLayout : IEquatable<EdgeLayout>, IComparable<EdgeLayout>, IComparable, IStructuralComparable, IStructuralEquatable
        {
            /// <summary>
            /// First field in both comparison and equality, so it dominates ordering; the hash
            /// mixes it in last.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Align Alignment;

            /// <summary>
            /// Compared second. Its Direction tag breaks ties left by Alignment.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Direction Heading;

            /// <summary>
            /// An integer pair that must not be null, because hashing and the comparer-based Equals
            /// read Item1 and Item2 directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<int, int> OutsideOffset;

            /// <summary>
            /// An integer pair under the same non-null rule as OutsideOffset; it is checked only
            /// after OutsideOffset matches.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Tuple<int, int> InsideOffset;

            /// <summary>
            /// An optional SideText, compared and hashed through FSharp.Core generic helpers, which
            /// accept the None case.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<SideText> Label;

            /// <summary>
            /// The Field indexes 0 to 4 give the record's field order, which %A printing follows.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Align defaultAlign
            {
                [DebuggerNonUserCode]
                get { return Alignment; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Direction direction
            {
                [DebuggerNonUserCode]
                get { return Heading; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Tuple<int, int> outsideDistance
            {
                [DebuggerNonUserCode]
                get { return OutsideOffset; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public Tuple<int, int> insideDistance
            {
                [DebuggerNonUserCode]
                get { return InsideOffset; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpOption<SideText> text
            {
                [DebuggerNonUserCode]
                get { return Label; }
            }

            /// <summary>
            /// Stores the arguments as given with no checks; a null tuple is accepted here but
            /// throws once GetHashCode or the comparer-based Equals reads it.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(EdgeLayout))]
            public EdgeLayout(Align defaultAlign, Direction direction, Tuple<int, int> outsideDistance, Tuple<int, int> insideDistance, FSharpOption<SideText> text)
            {
                this.Alignment = defaultAlign;
                this.Heading = direction;
                this.OutsideOffset = outsideDistance;
                this.InsideOffset = insideDistance;
                this.Label = text;
            }

            /// <summary>
            /// Prints every record field through FSharp.Core's %A formatting.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EdgeLayout, string>>(new PrintfFormat<FSharpFunc<EdgeLayout, string>, Unit, string, string, EdgeLayout>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders lexicographically: Alignment first, then Heading, and only when both tie does
            /// TabEdges.CompareEdgeLayout decide. For example, equal alignments with headings
            /// Outside and AlwaysInside return -1 from the Heading step and never reach the helper.
            /// </summary>
            public int CompareTo(EdgeLayout obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Uses Align's comparer-taking overload with FSharp.Core's
                        // GenericComparer. A negative or positive result ends the comparison at
                        // once.
                        int num2 = this.Alignment.CompareTo((object)obj.Alignment, LanguagePrimitives.GenericComparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        // Reached only when the alignments tie. Direction ignores the comparer and
                        // subtracts tags.
                        num2 = this.Heading.CompareTo((object)obj.Heading, LanguagePrimitives.GenericComparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        // Both leading fields are equal here, so the helper's result is the final
                        // answer; null is passed as its third argument.
                        return TabEdges.CompareEdgeLayout(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null) { return -1; }
                return 0;
            }
            /// <summary>
            /// Casts directly, so a foreign type throws, while a null argument compares as less and
            /// yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((EdgeLayout)obj);
            }

            /// <summary>
            /// Threads the caller's comparer into Alignment, Heading and CompareEdgeLayoutWith, so
            /// nested comparisons all follow it.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                EdgeLayout edgeLayout = (EdgeLayout)obj;
                if (this != null)
                {
                    if ((EdgeLayout)obj != null)
                    {
                        int num = this.Alignment.CompareTo((object)edgeLayout.Alignment, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        int num2 = this.Heading.CompareTo((object)edgeLayout.Heading, comp);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (num2 > 0)
                        {
                            return num2;
                        }
                        return TabEdges.CompareEdgeLayoutWith(comp, this, edgeLayout, null);
                    }
                    return 1;
                }
                if ((EdgeLayout)obj != null) { return -1; }
                return 0;
            }

            /// <summary>
            /// Folds the fields from last to first. Each step adds a fixed constant, the field's
            /// hash and the running value shifted left by 6 and right by 2. The int arithmetic
            /// wraps on overflow in the default unchecked context.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // The running value starts at 0, so this first step is the constant plus
                    // Label's hash.
                    num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, Label) + ((num << 6) + (num >> 2)));
                    int num2 = -1640531527;
                    Tuple<int, int> tuple = InsideOffset;
                    int item = tuple.Item1;
                    // Mixes a pair as Item1 * 33 XOR Item2. For (2,3) that is 66 ^ 3 = 65, which
                    // is then added to the shifted running value and the constant.
                    num = num2 + (((item << 5) + item ^ tuple.Item2) + ((num << 6) + (num >> 2)));
                    int num3 = -1640531527;
                    tuple = OutsideOffset;
                    item = tuple.Item1;
                    // OutsideOffset is mixed by the same rule as InsideOffset, so swapping the two
                    // pairs usually changes the hash.
                    num = num3 + (((item << 5) + item ^ tuple.Item2) + ((num << 6) + (num >> 2)));
                    // Heading contributes its tag, 0 or 1.
                    num = -1640531527 + (Heading.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    // Alignment is folded in last, and this sum is the returned hash.
                    return -1640531527 + (Alignment.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks fields in declaration order and stops at the first mismatch. The pairs are
            /// compared item by item without comp, and only Label goes through comp.
            /// </summary>
            public bool Equals(EdgeLayout obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (Alignment.Equals(obj.Alignment, comp))
                        {
                            if (Heading.Equals(obj.Heading, comp))
                            {
                                // For (1,2) against (1,3), Item1 matches but Item2 does not, so
                                // the result is false and InsideOffset is never read.
                                Tuple<int, int> tuple = OutsideOffset;
                                Tuple<int, int> tuple2 = obj.OutsideOffset;
                                int item = tuple.Item1;
                                int item2 = tuple.Item2;
                                int item3 = tuple2.Item1;
                                int item4 = tuple2.Item2;
                                bool result;
                                if (item == item3)
                                {
                                    result = (item2 == item4);
                                }
                                else
                                {
                                    result = false;
                                }
                                if (result)
                                {
                                    tuple = InsideOffset;
                                    tuple2 = obj.InsideOffset;
                                    item = tuple.Item1;
                                    item2 = tuple.Item2;
                                    item3 = tuple2.Item1;
                                    item4 = tuple2.Item2;
                                    bool result2;
                                    if (item == item3)
                                    {
                                        result2 = (item2 == item4);
                                    }
                                    else
                                    {
                                        result2 = false;
                                    }
                                    if (result2)
                                    {
                                        // Label equality uses comparer-based generic equality, so
                                        // two None labels count as equal.
                                        return HashCompare.GenericEqualityWithComparerIntrinsic(comp, Label, obj.Label);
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
                // With this null, the result is true only when obj is also null.
                return obj == null;
            }

            /// <summary>
            /// A null or foreign-type argument gives false before comp is used.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                EdgeLayout edgeLayout = obj as EdgeLayout;
                if (edgeLayout != null)
                {
                    return Equals(edgeLayout, comp);
                }
                return false;
            }

            /// <summary>
            /// Same field order as the comparer overload, but the pairs and the label go through
            /// FSharp.Core's generic equality, which compares tuple items by value.
            /// </summary>
            public bool Equals(EdgeLayout obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (Alignment.Equals(obj.Alignment))
                        {
                            if (Heading.Equals(obj.Heading))
                            {
                                if (HashCompare.GenericEqualityERIntrinsic(OutsideOffset, obj.OutsideOffset))
                                {
                                    if (HashCompare.GenericEqualityERIntrinsic(InsideOffset, obj.InsideOffset))
                                    {
                                        return HashCompare.GenericEqualityERIntrinsic(Label, obj.Label);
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
            /// Falls back to false for null or any other type rather than throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                EdgeLayout edgeLayout = obj as EdgeLayout;
                if (edgeLayout != null)
                {
                    return Equals(edgeLayout);
                }
                return false;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class LoadedTop : IEquatable<LoadedTop>, IComparable<LoadedTop>, IComparable, IStructuralComparable, IStructuralEquatable
        {
            /// <summary>
            /// Holds the constructor's tabPositionByDefault argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Key;

            /// <summary>
            /// Holds the constructor's tabVerticalDirection argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string Label;

            /// <summary>
            /// Holds the constructor's tabIndentNormal argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int IndentNormal;

            /// <summary>
            /// Holds the constructor's tabIndentFlipped argument and backs the tabIndentFlipped
            /// property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int Column;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string tabPositionByDefault
            {
                [DebuggerNonUserCode]
                get { return Key; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string tabVerticalDirection
            {
                [DebuggerNonUserCode]
                get { return Label; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int tabIndentNormal
            {
                [DebuggerNonUserCode]
                get { return IndentNormal; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int tabIndentFlipped
            {
                [DebuggerNonUserCode]
                get { return Column; }
            }

            /// <summary>
            /// Copies the four arguments into fields in order, with no null or range checks on
            /// them.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(LoadedTop))]
            public LoadedTop(string tabPositionByDefault, string tabVerticalDirection, int tabIndentNormal, int tabIndentFlipped)
            {
                this.Key = tabPositionByDefault;
                this.Label = tabVerticalDirection;
                this.IndentNormal = tabIndentNormal;
                this.Column = tabIndentFlipped;
            }
        }
    }
}
