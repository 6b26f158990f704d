/*
 * Supplies small function objects that capture one value and test or rank list elements against
 * it, plus two value types with structural equality, hashing and ordering. Most predicates compare
 * each argument with the captured value using F# generic equality, so equal values match even when
 * they are different instances. InOrderListPredicate and OrderPositionSelector share no copy of
 * their list: they read a reference cell at each call and see whatever it holds then.
 * DragHoverState records a hover target, point, time and fired flag. Arrival is a five-case union
 * told apart by an integer tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;

namespace Qualerel
{
	public static partial class TabEdges
	{
		internal sealed partial class MovingFilter<a> : FSharpFunc<a, bool>
		{
			internal MovingFilter(FSharpList<a> moving)
			{
				this.moving = moving;
			}

			public override bool Invoke(a t)
			{
				// Gives true exactly when ContainsEntry gives false for t against the list
				// captured at construction.
				return !ContainsEntry<a>(t, moving);
			}
		}

		internal sealed class NotEqualToPredicate<a> : FSharpFunc<a, bool>
		{
			public a tab;

			internal NotEqualToPredicate(a tab)
			{
				this.tab = tab;
			}

			public override bool Invoke(a y)
			{
				return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(tab, y);
			}
		}

		internal sealed class InOrderListPredicate<a> : FSharpFunc<a, bool>
		{
			public FSharpRef<FSharpList<a>> order;

			internal InOrderListPredicate(FSharpRef<FSharpList<a>> order)
			{
				this.order = order;
			}

			public override bool Invoke(a t)
			{
				// The cell's contents are read on every call, so assigning a new list to the cell
				// changes later answers from this same instance.
				FSharpList<a> list = order.contents;
				return ContainsMember<a>(t, list);
			}
		}

		internal sealed class OrderPositionSelector<a> : FSharpFunc<a, int>
		{
			public FSharpRef<FSharpList<a>> order;

			internal OrderPositionSelector(FSharpRef<FSharpList<a>> order)
			{
				this.order = order;
			}

			public override int Invoke(a t)
			{
				// FindIndex is zero-based and throws when no element matches, so an element
				// missing from the list fails here. Adding 1 makes positions one-based: the head
				// yields 1 and the third element yields 3.
				return 1 + ListModule.FindIndex<a>(new EqualToPredicate<a>(t), order.contents);
			}
		}

		internal sealed class EqualToPredicate<a> : FSharpFunc<a, bool>
		{
			public a t;

			internal EqualToPredicate(a t)
			{
				this.t = t;
			}

			public override bool Invoke(a y)
			{
				return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(t, y);
			}
		}

		internal sealed class NotAnchorPredicate<a> : FSharpFunc<a, bool>
		{
			public a anchor;

			internal NotAnchorPredicate(a anchor)
			{
				this.anchor = anchor;
			}

			public override bool Invoke(a y)
			{
				return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(anchor, y);
			}
		}

		/// <summary>
		/// All four fields take part in equality and hashing, so two states differing only in the
		/// fired flag are unequal.
		/// </summary>
		public sealed class DragHoverState<id> : IEquatable<DragHoverState<id>>, IStructuralEquatable, IComparable<DragHoverState<id>>, IComparable, IStructuralComparable
		{
			internal id hoverTarget;
			internal Tuple<int, int> hoverPoint;
			internal long hoverSince;
			internal bool hoverFired;

			public id target
			{
				get { return hoverTarget; }
			}

			public Tuple<int, int> point
			{
				get { return hoverPoint; }
			}

			public long since
			{
				get { return hoverSince; }
			}

			public bool fired
			{
				get { return hoverFired; }
			}

			public DragHoverState(id target, Tuple<int, int> point, long since, bool fired)
			{
				hoverTarget = target;
				hoverPoint = point;
				hoverSince = since;
				hoverFired = fired;
			}

			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DragHoverState<id>, string>>(
					new PrintfFormat<FSharpFunc<DragHoverState<id>, string>, Unit, string, string, DragHoverState<id>>("%+A")).Invoke(this);
			}

			/// <summary>
			/// A null argument ranks below this instance. Targets are compared first with the
			/// generic comparer, and only a tie reaches CompareDragHover.
			/// </summary>
			public int CompareTo(DragHoverState<id> obj)
			{
				if (obj == null)
				{
					return 1;
				}
				int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<id>(LanguagePrimitives.GenericComparer, hoverTarget, obj.hoverTarget);
				if (result != 0)
				{
					return result;
				}
				return CompareDragHover<id>(this, obj, null);
			}

			public int CompareTo(object obj)
			{
				// A non-null argument of another type throws InvalidCastException here. A null
				// argument passes the cast and yields 1.
				return CompareTo((DragHoverState<id>)obj);
			}

			/// <summary>
			/// The caller's comparer orders targets, but ties go to CompareDragHoverOrder rather
			/// than the helper the typed overload uses.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				DragHoverState<id> other = (DragHoverState<id>)obj;
				if (other == null)
				{
					return 1;
				}
				int result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<id>(comp, hoverTarget, other.hoverTarget);
				if (result != 0)
				{
					return result;
				}
				return CompareDragHoverOrder<id>(this, other, null);
			}

			public int GetHashCode(IEqualityComparer comp)
			{
				int hash = 0;
				// Fields are folded in the order fired, since, point, target. Each step adds the
				// field's hash and (hash << 6) + (hash >> 2) to a fixed constant. The first step,
				// starting from 0 with fired true, yields -1640531527 + 1.
				hash = -1640531527 + ((hoverFired ? 1 : 0) + ((hash << 6) + (hash >> 2)));
				long sinceValue = hoverSince;
				// The 64-bit time is folded by xoring its low and high halves. Since = 1 and since
				// = 1L << 32 therefore both contribute 1.
				hash = -1640531527 + (((int)sinceValue ^ (int)(sinceValue >> 32)) + ((hash << 6) + (hash >> 2)));
				Tuple<int, int> pointValue = hoverPoint;
				int x = pointValue.Item1;
				// The point contributes (x * 33) ^ y, so (2, 3) gives 66 ^ 3 = 65.
				hash = -1640531527 + ((((x << 5) + x) ^ pointValue.Item2) + ((hash << 6) + (hash >> 2)));
				hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<id>(comp, hoverTarget) + ((hash << 6) + (hash >> 2)));
				return hash;
			}

			public sealed override int GetHashCode()
			{
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			public bool Equals(DragHoverState<id> obj, IEqualityComparer comp)
			{
				if (obj == null)
				{
					return false;
				}
				if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<id>(comp, hoverTarget, obj.hoverTarget))
				{
					return false;
				}
				// This overload compares the point's items as plain ints and ignores comp. For int
				// items it agrees with the ER equality used by the parameterless Equals.
				if (hoverPoint.Item1 != obj.hoverPoint.Item1 || hoverPoint.Item2 != obj.hoverPoint.Item2)
				{
					return false;
				}
				return hoverSince == obj.hoverSince && hoverFired == obj.hoverFired;
			}

			public bool Equals(object obj, IEqualityComparer comp)
			{
				DragHoverState<id> other = obj as DragHoverState<id>;
				if (other != null)
				{
					return Equals(other, comp);
				}
				return false;
			}

			public bool Equals(DragHoverState<id> obj)
			{
				if (obj == null)
				{
					return false;
				}
				if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<id>(hoverTarget, obj.hoverTarget))
				{
					return false;
				}
				if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<int, int>>(hoverPoint, obj.hoverPoint))
				{
					return false;
				}
				return hoverSince == obj.hoverSince && hoverFired == obj.hoverFired;
			}

			public sealed override bool Equals(object obj)
			{
				DragHoverState<id> other = obj as DragHoverState<id>;
				if (other != null)
				{
					return Equals(other);
				}
				return false;
			}
		}

		internal sealed class RankInMaskPredicate : FSharpFunc<Edge, bool>
		{
			public int mask;

			internal RankInMaskPredicate(int mask)
			{
				this.mask = mask;
			}

			public override bool Invoke(Edge e)
			{
				int bits = mask;
				int position = rank(e);
				// Accepts an edge when the mask bit at the edge's rank is set. A mask of 5 (binary
				// 101) accepts ranks 0 and 2 and rejects rank 1.
				return (bits & (1 << position)) != 0;
			}
		}

		internal sealed class AllowedOrEdgePredicate : FSharpFunc<Edge, bool>
		{
			public Allowed allowed;
			public Edge edge;

			internal AllowedOrEdgePredicate(Allowed allowed, Edge edge)
			{
				this.allowed = allowed;
				this.edge = edge;
			}

			public override bool Invoke(Edge e)
			{
				// The captured edge passes even when isAllowed would reject it. Every other edge
				// is left to isAllowed.
				if (e.Equals(edge, LanguagePrimitives.GenericEqualityComparer))
				{
					return true;
				}
				return isAllowed(allowed, e);
			}
		}

		internal sealed class NotEdgePredicate : FSharpFunc<Edge, bool>
		{
			public Edge edge;

			internal NotEdgePredicate(Edge edge)
			{
				this.edge = edge;
			}

			public override bool Invoke(Edge y)
			{
				// Uses structural equality through the generic comparer, so an edge equal in value
				// to the captured one is rejected.
				return !edge.Equals(y, LanguagePrimitives.GenericEqualityComparer);
			}
		}

		[DebuggerDisplay("{DebugDisplay(),nq}")]
		public partial class Arrival : IEquatable<Arrival>, IStructuralEquatable, IComparable<Arrival>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// 0 is Restored, 1 Joins, 2 NewTabBeside, 3 DroppedOnStrip and 4 StartsGroup. The Is
			/// properties, comparison and hashing all switch on this value.
			/// </summary>
			internal readonly int _tag;

			/// <summary>
			/// StartsGroup carries no data, so this one shared instance is what the StartsGroup
			/// property returns.
			/// </summary>
			internal static readonly Arrival _unique_StartsGroup = new Arrival(4);

			internal Arrival(int _tag)
			{
				this._tag = _tag;
			}

			public static Arrival NewRestored(Edge _savedEdge)
			{
				return new Restored(_savedEdge);
			}

			public bool IsRestored
			{
				get { return Tag == 0; }
			}

			public static Arrival NewJoins(FSharpOption<Edge> _activeEdge)
			{
				return new Joins(_activeEdge);
			}

			public bool IsJoins
			{
				get { return Tag == 1; }
			}

			public static Arrival NewNewTabBeside(Edge _invokerEdge)
			{
				return new NewTabBeside(_invokerEdge);
			}

			public bool IsNewTabBeside
			{
				get { return Tag == 2; }
			}

			public static Arrival NewDroppedOnStrip(Edge _stripEdge)
			{
				return new DroppedOnStrip(_stripEdge);
			}

			public bool IsDroppedOnStrip
			{
				get { return Tag == 3; }
			}

			public static Arrival StartsGroup
			{
				get { return _unique_StartsGroup; }
			}

			public bool IsStartsGroup
			{
				get { return Tag == 4; }
			}

			public int Tag
			{
				get { return _tag; }
			}

			/// <summary>
			/// Backs the DebuggerDisplay attribute on the type, formatting the value with the
			/// %+0.8A pattern.
			/// </summary>
			internal object DebugDisplay()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Arrival, string>>(
					new PrintfFormat<FSharpFunc<Arrival, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
			}

			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Arrival, string>>(
					new PrintfFormat<FSharpFunc<Arrival, string>, Unit, string, string, Arrival>("%+A")).Invoke(this);
			}

			public int CompareTo(Arrival obj)
			{
				// Routes through the comparer overload with the generic comparer, so both entry
				// points order values the same way.
				return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
			}

			public int CompareTo(object obj)
			{
				return CompareTo((Arrival)obj);
			}

			public int CompareTo(object obj, IComparer comp)
			{
				Arrival other = (Arrival)obj;
				if (other == null)
				{
					return 1;
				}
				// Different cases order by tag difference: Restored against DroppedOnStrip gives 0
				// - 3 = -3. Only equal cases go on to compare their payloads.
				if (_tag != other._tag)
				{
					return _tag - other._tag;
				}
				switch (Tag)
				{
					case 0:
						return ((Restored)this)._savedEdge.CompareTo((object)((Restored)other)._savedEdge, comp);
					case 1:
						// Generic comparison on the option places None before any Some.
						return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Edge>>(comp, ((Joins)this)._activeEdge, ((Joins)other)._activeEdge);
					case 2:
						return ((NewTabBeside)this)._invokerEdge.CompareTo((object)((NewTabBeside)other)._invokerEdge, comp);
					case 3:
						return ((DroppedOnStrip)this)._stripEdge.CompareTo((object)((DroppedOnStrip)other)._stripEdge, comp);
					// Only StartsGroup reaches this branch. Two StartsGroup values carry no
					// payload and compare equal.
					default:
						return 0;
				}
			}

			public int GetHashCode(IEqualityComparer comp)
			{
				int hash;
				// Each data case seeds the mix with its tag before adding the payload hash, so
				// equal edges in different cases usually hash apart. StartsGroup returns its tag,
				// 4.
				switch (Tag)
				{
					case 0:
						hash = 0;
						return -1640531527 + (((Restored)this)._savedEdge.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
					case 1:
						hash = 1;
						return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Edge>>(comp, ((Joins)this)._activeEdge) + ((hash << 6) + (hash >> 2)));
					case 2:
						hash = 2;
						return -1640531527 + (((NewTabBeside)this)._invokerEdge.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
					case 3:
						hash = 3;
						return -1640531527 + (((DroppedOnStrip)this)._stripEdge.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
					default:
						return _tag;
				}
			}

			public sealed override int GetHashCode()
			{
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
		}
	}
}
