/*
 * Arrival is a union of five tagged cases: four carry one value (three an Edge, one an optional
 * Edge) and the fifth carries nothing. Placed is a record pairing an id of any type with an Edge,
 * an Align and a pinned flag. Arrival's equality checks that the two tags match and then compares
 * the one payload field, with the object overloads type-testing and forwarding to the typed ones.
 * Placed compares, hashes and tests equality over its four fields in a fixed order. Two function
 * objects map a Placed to an int zone through TabEdges.zoneOf, for use wherever an F# function
 * value is expected as a key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdges
    {
        public partial class Arrival : IEquatable<Arrival>, IStructuralEquatable, IComparable<Arrival>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Structural equality under a caller-supplied comparer. A null equals only null,
            /// values with different tags are unequal, and values with matching tags compare their
            /// one payload field, passing comp on so nested Edge fields use the same comparer. For
            /// example, a Restored and a NewTabBeside holding the same Edge are unequal, because
            /// tags 0 and 2 differ before any payload is looked at.
            /// </summary>
            public bool Equals(Arrival obj, IEqualityComparer comp)
            {
                bool result;
                if (this == null)
                {
                    result = obj == null;
                }
                else if (obj == null)
                {
                    result = false;
                }
                else
                {
                    // Tags are read from the base field so the cases can be told apart before any
                    // downcast. The casts in each branch are sound only because both tags are
                    // already known to be equal.
                    int num = _tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        switch (Tag)
                        {
                            case 0:
                                {
                                    Arrival.Restored restored = (Arrival.Restored)this;
                                    Arrival.Restored restored2 = (Arrival.Restored)obj;
                                    Edge savedEdge = restored._savedEdge;
                                    Edge savedEdge2 = restored2._savedEdge;
                                    return savedEdge.Equals(savedEdge2, comp);
                                }
                            case 1:
                                {
                                    Arrival.Joins joins = (Arrival.Joins)this;
                                    Arrival.Joins joins2 = (Arrival.Joins)obj;
                                    // The Joins payload is an FSharpOption<Edge>, so it goes
                                    // through F#'s generic equality with comp rather than a method
                                    // call on the option itself. This lets an empty option on
                                    // either side be compared without dereferencing it.
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, joins._activeEdge, joins2._activeEdge);
                                }
                            case 2:
                                {
                                    Arrival.NewTabBeside newTabBeside = (Arrival.NewTabBeside)this;
                                    Arrival.NewTabBeside newTabBeside2 = (Arrival.NewTabBeside)obj;
                                    Edge invokerEdge = newTabBeside._invokerEdge;
                                    Edge invokerEdge2 = newTabBeside2._invokerEdge;
                                    return invokerEdge.Equals(invokerEdge2, comp);
                                }
                            case 3:
                                {
                                    Arrival.DroppedOnStrip droppedOnStrip = (Arrival.DroppedOnStrip)this;
                                    Arrival.DroppedOnStrip droppedOnStrip2 = (Arrival.DroppedOnStrip)obj;
                                    Edge stripEdge = droppedOnStrip._stripEdge;
                                    Edge stripEdge2 = droppedOnStrip2._stripEdge;
                                    return stripEdge.Equals(stripEdge2, comp);
                                }
                            case 4:
                                {
                                    // Tag 4 carries no payload, so any two values with this tag
                                    // are equal.
                                    return true;
                                }
                        }
                    }
                    // Reached when the tags differ, or when a matching tag falls outside 0 to 4
                    // and so matches no case label.
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// A non-Arrival object, including null since the type test fails for it, is unequal.
            /// Otherwise the comparer-aware typed overload decides.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (!(obj is Arrival))
                {
                    result = false;
                }
                else
                {
                    Arrival arrival = (Arrival)obj;
                    result = Equals(arrival, comp);
                }
                return result;
            }

            /// <summary>
            /// Same case-by-case logic as the comparer overload, with no comparer passed down. Edge
            /// payloads use their own parameterless Equals. The optional Joins payload uses F#
            /// equivalence-relation equality, under which NaN compares equal to itself.
            /// </summary>
            public bool Equals(Arrival obj)
            {
                bool result;
                if (this == null)
                {
                    result = obj == null;
                }
                else if (obj == null)
                {
                    result = false;
                }
                else
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        switch (Tag)
                        {
                            case 0:
                                {
                                    Arrival.Restored restored = (Arrival.Restored)this;
                                    Arrival.Restored restored2 = (Arrival.Restored)obj;
                                    return restored._savedEdge.Equals(restored2._savedEdge);
                                }
                            case 1:
                                {
                                    Arrival.Joins joins = (Arrival.Joins)this;
                                    Arrival.Joins joins2 = (Arrival.Joins)obj;
                                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(joins._activeEdge, joins2._activeEdge);
                                }
                            case 2:
                                {
                                    Arrival.NewTabBeside newTabBeside = (Arrival.NewTabBeside)this;
                                    Arrival.NewTabBeside newTabBeside2 = (Arrival.NewTabBeside)obj;
                                    return newTabBeside._invokerEdge.Equals(newTabBeside2._invokerEdge);
                                }
                            case 3:
                                {
                                    Arrival.DroppedOnStrip droppedOnStrip = (Arrival.DroppedOnStrip)this;
                                    Arrival.DroppedOnStrip droppedOnStrip2 = (Arrival.DroppedOnStrip)obj;
                                    return droppedOnStrip._stripEdge.Equals(droppedOnStrip2._stripEdge);
                                }
                            case 4:
                                {
                                    return true;
                                }
                        }
                    }
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Routes through the typed Equals, so the object and typed overloads give the same
            /// answer for an Arrival argument. Null and other types give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                bool flag = obj is Arrival;
                bool result;
                if (flag)
                {
                    Arrival arrival = (Arrival)obj;
                    result = Equals(arrival);
                }
                else
                {
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Case with tag 0, holding one Edge. The field is readonly and the constructor is
            /// internal, so the payload is fixed at creation and code outside the assembly can't
            /// build one directly.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [CompilerGenerated]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Arrival.RestoredProxy))]
            public class Restored : Arrival
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Edge _savedEdge;

                /// <summary>
                /// DynamicDependency keeps Arrival's public and non-public fields and properties
                /// from being trimmed, since they may be reached only by reflection, for example by
                /// the debugger display.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                [DebuggerNonUserCode]
                internal Restored(Edge _savedEdge) : base(0)
                {
                    // The base constructor has already recorded tag 0. That tag is what both
                    // Equals methods switch on to cast back to this case.
                    this._savedEdge = _savedEdge;
                }

                /// <summary>
                /// Read-only public view of the payload, marked as field 0 of case 0 for F#
                /// reflection.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public Edge savedEdge => _savedEdge;
            }
            /// <summary>
            /// Case with tag 1. Its payload is an option, so a value of this case may carry an Edge
            /// or none at all.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [CompilerGenerated]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Arrival.JoinsProxy))]
            public class Joins : Arrival
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FSharpOption<Edge> _activeEdge;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                internal Joins(FSharpOption<Edge> _activeEdge) : base(1)
                {
                    // Stores the option as given; an empty option is kept as is and compared
                    // through F# generic equality.
                    this._activeEdge = _activeEdge;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public FSharpOption<Edge> activeEdge => _activeEdge;
            }
            /// <summary>
            /// Case with tag 2, holding one Edge that Equals compares with Edge's own equality.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [CompilerGenerated]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Arrival.NewTabBesideProxy))]
            public class NewTabBeside : Arrival
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Edge _invokerEdge;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                [DebuggerNonUserCode]
                internal NewTabBeside(Edge _invokerEdge) : base(2)
                {
                    this._invokerEdge = _invokerEdge;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Edge invokerEdge => _invokerEdge;
            }
            /// <summary>
            /// Case with tag 3, holding one Edge that Equals compares with Edge's own equality.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            [CompilerGenerated]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(Arrival.DroppedOnStripProxy))]
            public class DroppedOnStrip : Arrival
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Edge _stripEdge;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                [DebuggerNonUserCode]
                internal DroppedOnStrip(Edge _stripEdge) : base(3)
                {
                    this._stripEdge = _stripEdge;
                }
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public Edge stripEdge => _stripEdge;
            }

            /// <summary>
            /// The debugger shows this object in place of a Restored value, as named by the
            /// DebuggerTypeProxy on that case. It exposes the hidden payload field as a property it
            /// can browse.
            /// </summary>
            [CompilerGenerated]
            internal class RestoredProxy
            {
                /// <summary>
                /// The wrapped case value; hidden so the debugger lists only the payload property.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Arrival.Restored _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                public RestoredProxy(Arrival.Restored obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public Edge savedEdge => _obj._savedEdge;
            }

            /// <summary>
            /// Debugger view of a Joins value, exposing its optional Edge.
            /// </summary>
            [CompilerGenerated]
            internal class JoinsProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Arrival.Joins _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                public JoinsProxy(Arrival.Joins obj) => _obj = obj;

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public FSharpOption<Edge> activeEdge => _obj._activeEdge;
            }

            /// <summary>
            /// Debugger view of a NewTabBeside value, exposing its Edge.
            /// </summary>
            [CompilerGenerated]
            internal class NewTabBesideProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Arrival.NewTabBeside _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                public NewTabBesideProxy(Arrival.NewTabBeside obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Edge invokerEdge => _obj._invokerEdge;

            }

            /// <summary>
            /// Debugger view of a DroppedOnStrip value, exposing its Edge.
            /// </summary>
            [CompilerGenerated]
            internal class DroppedOnStripProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Arrival.DroppedOnStrip _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Arrival))]
                public DroppedOnStripProxy(Arrival.DroppedOnStrip obj) => _obj = obj;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public Edge stripEdge => _obj._stripEdge;
            }
             
            /// <summary>
            /// Numeric tag of each case. These values match the numbers each case constructor
            /// passes to the base and the case labels in both Equals methods, so changing one means
            /// changing all three.
            /// </summary>
            public static class Tags
            {
                public const int Restored = 0;

                public const int Joins = 1;

                public const int NewTabBeside = 2;

                public const int DroppedOnStrip = 3;

                /// <summary>
                /// Tag 4 has no payload, and Equals treats every pair with this tag as equal.
                /// </summary>
                public const int StartsGroup = 4;
            }
        }


        /// <summary>
        /// Record of an id, an Edge, an Align and a pinned flag, exposed through read-only
        /// properties. Equality, ordering and hashing all cover exactly these four fields and
        /// nothing else.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Placed<T0> : IEquatable<Placed<T0>>, IStructuralEquatable, IComparable<Placed<T0>>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal T0 idValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Edge edgeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Align alignValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool pinnedValue;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public T0 id => idValue;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Edge edge => edgeValue;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public Align align => alignValue;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool pinned => pinnedValue;

            /// <summary>
            /// Stores the four arguments unchanged, with no checks on them.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Placed<>))]
            public Placed(T0 id, Edge edge, Align align, bool pinned)
            {
                idValue = id;
                edgeValue = edge;
                alignValue = align;
                pinnedValue = pinned;
            }

            /// <summary>
            /// Renders the record with F# structured %A formatting, with the + flag added.
            /// </summary>
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Placed<T0>, string>, Unit, string, string, Placed<T0>>("%+A")).Invoke(this);

            /// <summary>
            /// Lexicographic order: id first through F#'s generic comparer, then edge, then align,
            /// and pinned last with false before true. The first nonzero field result is returned
            /// unchanged, so its size isn't limited to -1 or 1 except at the pinned step. For
            /// example, equal ids and edges with aligns comparing to -1 return -1 without looking
            /// at pinned.
            /// </summary>
            public int CompareTo(Placed<T0> obj)
            {
                int result;
                // A null sorts before any non-null value and equals another null.
                if (this == null)
                {
                    result = ((obj == null) ? 0 : -1);
                }
                else if (obj == null)
                {
                    result = 1;
                }
                else
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, idValue, obj.idValue);
                    bool flag = num < 0;
                    if (flag)
                    {
                        result = num;
                    }
                    else
                    {
                        bool flag2 = num > 0;
                        if (flag2)
                        {
                            result = num;
                        }
                        else
                        {
                            int num2 = edgeValue.CompareTo(obj.edgeValue, LanguagePrimitives.GenericComparer);
                            bool flag3 = num2 < 0;
                            if (flag3)
                            {
                                result = num2;
                            }
                            else
                            {
                                bool flag4 = num2 > 0;
                                if (flag4)
                                {
                                    result = num2;
                                }
                                else
                                {
                                    int num3 = alignValue.CompareTo(obj.alignValue, LanguagePrimitives.GenericComparer);
                                    bool flag5 = num3 < 0;
                                    if (flag5)
                                    {
                                        result = num3;
                                    }
                                    else
                                    {
                                        bool flag6 = num3 > 0;
                                        if (flag6)
                                        {
                                            result = num3;
                                        }
                                        else
                                        {
                                            // pinned is compared as 0 or 1. The pair (false, true)
                                            // gives -1, (true, false) gives 1, and equal flags
                                            // give 0.
                                            bool flag7 = pinnedValue;
                                            bool flag8 = obj.pinnedValue;
                                            if ((flag7 ? 1 : 0) < (flag8 ? 1 : 0))
                                            {
                                                result = -1;
                                            }
                                            else
                                            {
                                                result = (((flag7 ? 1 : 0) > (flag8 ? 1 : 0)) ? 1 : 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// The cast throws InvalidCastException when obj is not a Placed&lt;T0&gt;. A null obj
            /// passes the cast and yields 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((Placed<T0>)obj);

            /// <summary>
            /// Same field order as the typed CompareTo, but the given comparer is used for the id
            /// and handed into Edge and Align. This lets a custom comparison reach every nested
            /// field.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Placed<T0> placed = (Placed<T0>)obj;
                int result;
                if (this == null)
                {
                    result = ((placed == null) ? 0 : -1);
                }
                else if (placed == null)
                {
                    result = 1;
                }
                else
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, idValue, placed.idValue);
                    bool flag = num < 0;
                    if (flag)
                    {
                        result = num;
                    }
                    else
                    {
                        bool flag2 = num > 0;
                        if (flag2)
                        {
                            result = num;
                        }
                        else
                        {
                            int num2 = edgeValue.CompareTo(placed.edgeValue, comp);
                            bool flag3 = num2 < 0;
                            if (flag3)
                            {
                                result = num2;
                            }
                            else
                            {
                                bool flag4 = num2 > 0;
                                if (flag4)
                                {
                                    result = num2;
                                }
                                else
                                {
                                    int num3 = alignValue.CompareTo(placed.alignValue, comp);
                                    bool flag5 = num3 < 0;
                                    if (flag5)
                                    {
                                        result = num3;
                                    }
                                    else
                                    {
                                        bool flag6 = num3 > 0;
                                        if (flag6)
                                        {
                                            result = num3;
                                        }
                                        else
                                        {
                                            bool flag7 = pinnedValue;
                                            bool flag8 = placed.pinnedValue;
                                            if ((flag7 ? 1 : 0) < (flag8 ? 1 : 0))
                                            {
                                                result = -1;
                                            }
                                            else
                                            {
                                                result = (((flag7 ? 1 : 0) > (flag8 ? 1 : 0)) ? 1 : 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Folds the fields in reverse order (pinned, align, edge, then id), each step adding
            /// the field's hash to a shifted mix of the running value plus a fixed constant. Int
            /// arithmetic wraps silently in C#'s default unchecked context. The first step from num
            /// = 0 gives -1640531527 + 1 = -1640531526 when pinned is true, and -1640531527 when it
            /// is false.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this == null)
                {
                    // A null receiver hashes to 0.
                    result = 0;
                }
                else
                {
                    int num = 0;
                    // The right shift is arithmetic, so a negative running value stays negative
                    // after the shift.
                    num = -1640531527 + ((pinnedValue ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((alignValue.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                    num = -1640531527 + ((edgeValue.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                    // The id is hashed through F#'s generic hashing with comp, which works for an
                    // id of any type, including null.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, idValue) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                return result;
            }

            /// <summary>
            /// Default hash through F#'s generic equality comparer, which is handed down to Align,
            /// Edge and the id.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Short-circuits in field order (id, edge, align, pinned), so later fields aren't
            /// examined once one differs. A null equals only null.
            /// </summary>
            public bool Equals(Placed<T0> obj, IEqualityComparer comp)
            {
                bool result;
                if (this == null)
                {
                    result = (obj == null);
                }
                else if (obj == null)
                {
                    result = false;
                }
                else if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, idValue, obj.idValue))
                {
                    if (edgeValue.Equals(obj.edgeValue, comp))
                    {
                        if (alignValue.Equals(obj.alignValue, comp))
                        {
                            result = (pinnedValue == obj.pinnedValue);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Anything not a Placed&lt;T0&gt; is unequal, including null and a Placed with a
            /// different type argument.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                Placed<T0> placed = this;
                bool result;
                if (!(obj is Placed<T0>))
                {
                    result = false;
                }
                else
                {
                    Placed<T0> obj2 = (Placed<T0>)obj;
                    result = placed.Equals(obj2, comp);
                }
                return result;
            }

            /// <summary>
            /// Like the comparer overload, but the id uses F# equivalence-relation equality, so a
            /// NaN id equals itself. Edge and Align use their own parameterless Equals.
            /// </summary>
            public bool Equals(Placed<T0> obj)
            {
                bool result;
                if (this == null)
                {
                    result = (obj == null);
                }
                else if (obj == null)
                {
                    result = false;
                }
                else if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(idValue, obj.idValue))
                {
                    if (edgeValue.Equals(obj.edgeValue))
                    {
                        if (alignValue.Equals(obj.alignValue))
                        {
                            result = (pinnedValue == obj.pinnedValue);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Routes through the typed Equals, so both overloads agree for a Placed&lt;T0&gt;
            /// argument. Null and other types give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                bool flag = obj is Placed<T0>;
                bool result;
                if (flag)
                {
                    Placed<T0> obj2 = (Placed<T0>)obj;
                    result = this.Equals(obj2);
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }


        /// <summary>
        /// F# function value mapping a Placed to the int zone that TabEdges.zoneOf computes from
        /// its edge, alignment and pinned flag. The id is ignored, so items differing only in id
        /// get the same key.
        /// </summary>
        [Serializable]
        internal sealed class PlacedSortKey<id> : FSharpFunc<Placed<id>, int>
        {
            [DebuggerNonUserCode]
            internal PlacedSortKey() { }
            /// <summary>
            /// Reads the backing fields directly; the result depends only on these three values.
            /// </summary>
            public override int Invoke(Placed<id> p) =>  TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
            
            /// <summary>
            /// Shared instance, one per type argument because the static field lives in a generic
            /// class. The function holds no state, so a single instance serves every caller.
            /// </summary>
            internal static readonly PlacedSortKey<id> Instance = new PlacedSortKey<id>();
        }


        [Serializable]
        internal sealed partial class PartitionKey<id> : FSharpFunc<Placed<id>, int>
        {
            /// <summary>
            /// Holds no state, so every instance behaves the same.
            /// </summary>
            [DebuggerNonUserCode]
            internal PartitionKey ()
            {

            }

            /// <summary>
            /// Computes the same zone as PlacedSortKey from the same three fields. Keys from the
            /// two functions therefore agree for every Placed, and grouping by one matches grouping
            /// by the other.
            /// </summary>
            public override int Invoke(Placed<id> p) =>  TabEdges.zoneOf(p.edgeValue, p.alignValue, p.pinnedValue);
        }
    }
}
