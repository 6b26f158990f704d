/*
 * Models tab placement as small closed sets of values: four edges a tab strip can sit on, two
 * alignments, a record holding a list of allowed edges, and a generic set of drag outcomes within
 * a window. ComputeTabOffset turns an alignment into a start offset. AllowedFilter is an F#
 * function object that tests one edge against a list it holds. Each case-only type keeps one
 * shared instance per case in a static field and marks its case with an integer tag. Equality,
 * hashing and ordering reduce to comparing those tags, and Allowed builds its versions of them on
 * its edge list.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;

namespace Qualerel
{
    public static partial class TabEdges
    {
        /// <summary>
        /// Returns where a tab starts inside a span: AlignStart gives 0, and any other alignment
        /// gives the space left over, length - tabLength. Example: length 300 and tabLength 120
        /// with AlignEnd give 180. If the tab is wider than the span, such as length 100, the
        /// result is -20, because nothing clamps it. The test calls Equals on align itself, so a
        /// null align throws NullReferenceException.
        /// </summary>
        internal static int ComputeTabOffset(Align align, int length, int tabLength) =>
            align.Equals(Align.AlignStart, LanguagePrimitives.GenericEqualityComparer) ? 0 : length - tabLength;


        /// <summary>
        /// Closed set of four edges: Top, Left, Right and Bottom, with tags 0 to 3 in that order.
        /// Each case is one shared instance. Equality, hashing and ordering look only at the tag,
        /// so ordering follows that sequence: Top sorts before Left, Left before Right, and Right
        /// before Bottom.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class Edge : IEquatable<Edge>, IStructuralEquatable, IComparable<Edge>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Integer constants equal to _tag and Tag, usable in switch statements. They must stay
            /// in step with the numbers passed to the constructor in the _unique_ fields.
            /// </summary>
            public static class Tags
            {
                public const int Top = 0;

                public const int Left = 1;

                public const int Right = 2;

                public const int Bottom = 3;
            }

            /// <summary>
            /// The only state of an instance. It is set once in the constructor and read by every
            /// Is property and by Tag, Equals, GetHashCode and CompareTo.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Backs the DebuggerDisplay attribute on the class, where ",nq" shows the returned
            /// text without quotes. The F# structured printer formats a union value by its case
            /// name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Edge, string>>(
                new PrintfFormat<FSharpFunc<Edge, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            /// <summary>
            /// Created once when the type initializes. Top returns this same object every time, so
            /// two Top values taken from the property are also reference-equal.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.Edge _unique_Top = new TabEdges.Edge(0);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static TabEdges.Edge Top
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                [System.Diagnostics.DebuggerNonUserCode] get { return _unique_Top; }
            }
            /// <summary>
            /// Tests the tag rather than the reference, so an Edge built with tag 0 through the
            /// internal constructor still counts as Top.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsTop
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 0;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.Edge _unique_Left = new TabEdges.Edge(1);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static TabEdges.Edge Left
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                [System.Diagnostics.DebuggerNonUserCode] get { return _unique_Left; }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsLeft
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 1;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.Edge _unique_Right = new TabEdges.Edge(2);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static TabEdges.Edge Right
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
                [System.Diagnostics.DebuggerNonUserCode] get { return _unique_Right; }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsRight
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 2;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly Edge _unique_Bottom = new Edge(3);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static Edge Bottom
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
                [System.Diagnostics.DebuggerNonUserCode] get { return _unique_Bottom; }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsBottom
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 3;
                }
            }

            /// <summary>
            /// Case number from 0 to 3, with the same values as Edge.Tags.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag => this._tag;

            /// <summary>
            /// Tells the trimmer to keep the fields, nested types and properties of Edge whenever
            /// this constructor is kept. Reflection, such as the "%A" printer, can look these
            /// members up at run time.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.DynamicDependency(
                System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Edge))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal Edge(int _tag)
            {
                // There is no range check: any int is stored. A value outside 0 to 3 makes all
                // four Is properties false.
                this._tag = _tag;
            }

            /// <summary>
            /// Formats with the F# "%+A" printer, which yields the edge's case name.
            /// </summary>
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Edge, string>>(new PrintfFormat<FSharpFunc<Edge, string>, Unit, string, string, Edge>("%+A")).Invoke(this);

            /// <summary>
            /// Orders by tag difference. Example: Top against Bottom gives 0 - 3 = -3, and Bottom
            /// against Left gives 3 - 1 = 2. Tags are small, so the subtraction cannot overflow. A
            /// null argument sorts below any edge and gives 1.
            /// </summary>
            public int CompareTo(Edge obj)
            {
                if (this == null)
                {
                    return obj == null ? 0 : -1;
                }

                // The object cast makes this a plain reference check against null.
                if ((object)obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            /// <summary>
            /// Casts with no type test: a non-Edge argument throws InvalidCastException. A null
            /// argument casts fine and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Edge)obj);
            }

            /// <summary>
            /// Uses the same tag-difference ordering as CompareTo(Edge). The comp argument is never
            /// consulted, because tags need no custom comparison.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                Edge edge = (Edge)obj;
                if (this == null)
                {
                    return (Edge)obj == null ? 0 : -1;
                }

                if ((Edge)obj != null)
                {
                    int tag = this._tag;
                    int tag2 = edge._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            /// <summary>
            /// The hash is the tag itself, so Top hashes to 0 and Bottom to 3, and comp is ignored.
            /// Equal edges share a tag, so they always share a hash.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                return this == null ? 0 : this._tag;
            }

            /// <summary>
            /// Routes through the comparer overload with the F# generic equality comparer, so both
            /// hashing paths give the same number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Two edges are equal exactly when their tags match. A null argument is never equal to
            /// an instance.
            /// </summary>
            public bool Equals(Edge obj, System.Collections.IEqualityComparer comp)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                int tag = this._tag;
                int tag2 = obj._tag;
                return tag == tag2;
            }

            /// <summary>
            /// Any object that is not an Edge, including null, gives false before the typed
            /// overload runs.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                Edge @this = this;
                Edge edge = obj as Edge;
                if (edge == null)
                {
                    return false;
                }

                return @this.Equals(edge, comp);
            }

            /// <summary>
            /// Applies the same tag test as the comparer overload. This is the path taken by
            /// IEquatable&lt;Edge&gt; callers such as generic collections.
            /// </summary>
            public bool Equals(Edge obj)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                int tag = this._tag;
                int tag2 = obj._tag;
                return tag == tag2;
            }

            /// <summary>
            /// Non-Edge objects, including null, are unequal. Otherwise this defers to
            /// Equals(Edge), so it agrees with GetHashCode, which also uses only the tag.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Edge edge = obj as Edge;
                if (edge == null)
                {
                    return false;
                }

                return this.Equals(edge);
            }
        }

        /// <summary>
        /// Two alignments: AlignStart with tag 0 and AlignEnd with tag 1. The type is built the
        /// same way as Edge, with one shared instance per case and equality, hashing and ordering
        /// on the tag, so AlignStart sorts before AlignEnd. ComputeTabOffset is the consumer shown
        /// here.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class Align : IEquatable<Align>, IStructuralEquatable, IComparable<Align>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Constants matching the values given to the constructor for _unique_AlignStart and
            /// _unique_AlignEnd.
            /// </summary>
            public static class Tags
            {
                public const int AlignStart = 0;

                public const int AlignEnd = 1;
            }

            /// <summary>
            /// The only state: 0 for AlignStart and 1 for AlignEnd.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TabEdges.Align, string>>(
                new PrintfFormat<FSharpFunc<TabEdges.Align, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            /// <summary>
            /// Shared instance returned by AlignStart. ComputeTabOffset compares against it by tag,
            /// not by reference.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.Align _unique_AlignStart = new TabEdges.Align(0);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static TabEdges.Align AlignStart
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                [System.Diagnostics.DebuggerNonUserCode] get { return TabEdges.Align._unique_AlignStart; }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsAlignStart
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 0;
                }
            }

            /// <summary>
            /// Shared instance returned by AlignEnd. ComputeTabOffset has no explicit test for it
            /// and reaches its end branch only because the tag is not 0.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.Align _unique_AlignEnd = new TabEdges.Align(1);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static TabEdges.Align AlignEnd
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                [System.Diagnostics.DebuggerNonUserCode] get { return TabEdges.Align._unique_AlignEnd; }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.Diagnostics.DebuggerNonUserCode]
            public bool IsAlignEnd
            {
                [System.Diagnostics.DebuggerNonUserCode] get
                {
                    return this._tag == 1;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag => this._tag;

            [System.Diagnostics.CodeAnalysis.DynamicDependency(
                System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Align))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal Align(int _tag)
            {
                this._tag = _tag;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Align, string>>(new PrintfFormat<FSharpFunc<Align, string>, Unit, string, string, Align>("%+A")).Invoke(this);

            /// <summary>
            /// AlignStart against AlignEnd gives 0 - 1 = -1, and the reverse gives 1. A null
            /// argument gives 1.
            /// </summary>
            public int CompareTo(Align obj)
            {
                if (this == null)
                {
                    return obj == null ? 0 : -1;
                }

                if ((object)obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Align)obj);
            }

            /// <summary>
            /// The cast throws for non-Align arguments. The comp argument is not used.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                Align align = (Align)obj;
                if (this == null)
                {
                    return (Align)obj == null ? 0 : -1;
                }

                if ((Align)obj != null)
                {
                    int tag = this._tag;
                    int tag2 = align._tag;
                    return tag == tag2 ? 0 : tag - tag2;
                }

                return 1;
            }

            /// <summary>
            /// The hash equals the tag, so it is 0 or 1.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                return this == null ? 0 : this._tag;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// ComputeTabOffset calls this overload directly. Overload resolution picks it over the
            /// object version because the argument is typed Align. It returns true only when the
            /// tags match.
            /// </summary>
            public bool Equals(Align obj, System.Collections.IEqualityComparer comp)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                int tag = this._tag;
                int tag2 = obj._tag;
                return tag == tag2;
            }

            /// <summary>
            /// Non-Align objects, including null, give false. Otherwise this defers to the typed
            /// comparer overload.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                Align @this = this;
                Align align = obj as Align;
                if (align == null)
                {
                    return false;
                }

                return @this.Equals(align, comp);
            }

            public bool Equals(Align obj)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                int tag = this._tag;
                int tag2 = obj._tag;
                return tag == tag2;
            }

            /// <summary>
            /// Falls back to false for non-Align objects and otherwise applies the tag test of
            /// Equals(Align).
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Align align = obj as Align;
                if (align == null)
                {
                    return false;
                }

                return this.Equals(align);
            }
        }

        /// <summary>
        /// Record wrapping one F# list of edges. Equality, hashing and ordering all delegate to
        /// that list's structural behaviour. As a result, two Allowed values are equal when they
        /// hold the same edges in the same order, and a different order makes them unequal.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
        public sealed class Allowed : IEquatable<Allowed>, IStructuralEquatable, IComparable<Allowed>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Holds the list reference passed to the constructor. The edges property exposes the
            /// same reference. F# lists are immutable, so the contents cannot change through it.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal FSharpList<Edge> edgeList;

            /// <summary>
            /// Read-only view of edgeList, marked as field 0 of the record for F# reflection and
            /// printing.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal FSharpList<Edge> edges
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get => this.edgeList;
            }

            /// <summary>
            /// Keeps the fields and properties of Allowed for reflection, such as the "%A" printer
            /// that lists the record's field.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.DynamicDependency(
                System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Allowed))]
            internal Allowed(FSharpList<Edge> edges)
            {
                this.edgeList = edges;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Allowed, string>>(new PrintfFormat<FSharpFunc<Allowed, string>, Unit, string, string, Allowed>("%+A")).Invoke(this);

            /// <summary>
            /// Compares the lists with the F# generic comparer, element by element using Edge
            /// ordering. A list that is a prefix of the other sorts first. Example: [Top] against
            /// [Left] is negative because Top's tag is lower, and [Top] against [Top; Left] is
            /// negative as well.
            /// </summary>
            public int CompareTo(Allowed obj)
            {
                if (this == null)
                {
                    return obj == null ? 0 : -1;
                }

                if ((object)obj != null)
                {
                    return this.edgeList.CompareTo(obj.edgeList, LanguagePrimitives.GenericComparer);
                }

                return 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Allowed)obj);
            }

            /// <summary>
            /// Passes the caller's comparer into the list comparison, whereas CompareTo(Allowed)
            /// always uses the F# generic comparer.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                Allowed allowed = (Allowed)obj;
                if (this == null)
                {
                    return (Allowed)obj == null ? 0 : -1;
                }

                if ((Allowed)obj != null)
                {
                    return this.edgeList.CompareTo(allowed.edgeList, comp);
                }

                return 1;
            }

            /// <summary>
            /// A null instance hashes to 0. Otherwise the list's hash under comp is mixed into a
            /// running value.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this == null)
                {
                    return 0;
                }

                int num = 0;
                // num starts at 0, so (num << 6) + (num >> 2) adds nothing, and the result is
                // -1640531527 plus the list's hash. Equal lists therefore give equal hashes.
                num = -1640531527 + (this.edgeList.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                return num;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Null handling matches Edge. Two non-null values are equal when their lists are equal
            /// under comp.
            /// </summary>
            public bool Equals(Allowed obj, System.Collections.IEqualityComparer comp)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                return this.edgeList.Equals(obj.edgeList, comp);
            }

            /// <summary>
            /// Non-Allowed objects, including null, are unequal. Otherwise this defers to the typed
            /// comparer overload.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                Allowed @this = this;
                Allowed allowed = obj as Allowed;
                if (allowed == null)
                {
                    return false;
                }

                return @this.Equals(allowed, comp);
            }

            /// <summary>
            /// Used by IEquatable&lt;Allowed&gt; callers and by Equals(object).
            /// </summary>
            public bool Equals(Allowed obj)
            {
                if (this == null)
                {
                    return (object)obj == null;
                }

                if ((object)obj == null)
                {
                    return false;
                }

                // Compares the two lists with F# generic equality, element by element, which for
                // Edge means tag by tag.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Edge>>(this.edgeList, obj.edgeList);
            }

            /// <summary>
            /// Returns false for anything that is not an Allowed and otherwise defers to
            /// Equals(Allowed).
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Allowed allowed = obj as Allowed;
                if (allowed == null)
                {
                    return false;
                }

                return this.Equals(allowed);
            }
        }

        /// <summary>
        /// F# function object from Edge to bool that holds a list of edges, so it can be passed
        /// wherever an Edge -&gt; bool function is expected, such as F# list filtering.
        /// </summary>
        [Serializable]
        internal sealed class AllowedFilter : FSharpFunc<Edge, bool>
        {
            /// <summary>
            /// Public and writable. Invoke reads whatever list the field holds at call time, not
            /// necessarily the one given to the constructor.
            /// </summary>
            public FSharpList<Edge> edges;

            [System.Diagnostics.DebuggerNonUserCode]
            internal AllowedFilter(FSharpList<Edge> edges)
            {
                this.edges = edges;
            }

            /// <summary>
            /// The result is whatever TabEdges.ContainsItem returns for this edge and the held
            /// list. This method adds no logic of its own.
            /// </summary>
            public override bool Invoke(Edge e) => TabEdges.ContainsItem<Edge>(e, this.edges);
        }

        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public partial class OwnWindowDragRoute<target> : IEquatable<OwnWindowDragRoute<target>>, IStructuralEquatable, IComparable<OwnWindowDragRoute<target>>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Generic union of drag outcomes within a window, with the case tag as its only base
            /// state. LeaveOwn (tag 2) and ContinueDrag (tag 3) are shared instances. Because they
            /// are static fields of a generic class, each closed type, such as
            /// OwnWindowDragRoute&lt;int&gt;, gets its own pair.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Created once per closed generic type, with tag 2.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.OwnWindowDragRoute<target> _unique_LeaveOwn = new TabEdges.OwnWindowDragRoute<target>(2);
            /// <summary>
            /// Builds a fresh MoveOwn case instance carrying item on every call, unlike the shared
            /// LeaveOwn and ContinueDrag instances.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public static OwnWindowDragRoute<target> NewMoveOwn(target item)
            {
                return new OwnWindowDragRoute<target>.MoveOwn(item);
            }

            /// <summary>
            /// Created once per closed generic type, with tag 3.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TabEdges.OwnWindowDragRoute<target> _unique_ContinueDrag = new TabEdges.OwnWindowDragRoute<target>(3);
            /// <summary>
            /// Refers to the open generic type, so the trimmer keeps these members for every type
            /// argument, including the nested case classes.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.DynamicDependency(
                System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
                | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(OwnWindowDragRoute<>))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal OwnWindowDragRoute(int _tag)
            {
                // Stores the tag with no range check.
                this._tag = _tag;
            }
        }
    }
}
