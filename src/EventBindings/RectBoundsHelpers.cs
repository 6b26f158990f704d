/*
 * Supplies structural hashing and equality for WindowDecorator. Both compare its bounds rectangle,
 * its region list and six integer edge and size fields. Two function objects turn a Rect into an
 * (x, y, width, height) tuple wherever an F# function value is expected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
	internal static class RectBoundsHelpers
	{
		/// <summary>
		/// Each field is folded into a running value as constant + field + (result &lt;&lt; 6) +
		/// (result &gt;&gt; 2). The order is height, width, bottom, right, top, left, then regions
		/// and bounds hashed through comp. For example, height 10 makes the first step the constant
		/// plus 10. Every field that DecoratorEquals compares must stay in this fold so that equal
		/// decorators hash equally.
		/// </summary>
		internal static int ComputeDecoratorHash(IEqualityComparer comp, WindowDecorator @this, Unit unitVar)
		{
			int result = 0;
			result = -1640531527 + (@this.height + ((result << 6) + (result >> 2)));
			result = -1640531527 + (@this.width + ((result << 6) + (result >> 2)));
			result = -1640531527 + (@this.bottom + ((result << 6) + (result >> 2)));
			result = -1640531527 + (@this.right + ((result << 6) + (result >> 2)));
			result = -1640531527 + (@this.top + ((result << 6) + (result >> 2)));
			result = -1640531527 + (@this.left + ((result << 6) + (result >> 2)));
			result = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<List2<Rect>>(comp, @this.regions) + ((result << 6) + (result >> 2)));
			return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Rect>(comp, @this.bounds) + ((result << 6) + (result >> 2)));
		}

		/// <summary>
		/// A null obj is unequal. Otherwise bounds and regions are compared through comp first,
		/// then the six ints, and the method returns false at the first mismatch.
		/// </summary>
		internal static bool DecoratorEquals(WindowDecorator @this, WindowDecorator obj, IEqualityComparer comp, Unit unitVar)
		{
			if (object.ReferenceEquals(obj, null))
			{
				return false;
			}
			if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Rect>(comp, @this.bounds, obj.bounds))
			{
				return false;
			}
			if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<List2<Rect>>(comp, @this.regions, obj.regions))
			{
				return false;
			}
			if (@this.left != obj.left)
			{
				return false;
			}
			if (@this.top != obj.top)
			{
				return false;
			}
			if (@this.right != obj.right)
			{
				return false;
			}
			if (@this.bottom != obj.bottom)
			{
				return false;
			}
			if (@this.width != obj.width)
			{
				return false;
			}
			return @this.height == obj.height;
		}

		/// <summary>
		/// Position comes from r.l and size from r.sz, in that order; RectToBoundsKey below builds
		/// the identical tuple.
		/// </summary>
		internal static Tuple<int, int, int, int> RectToBounds(Rect r)
		{
			return new Tuple<int, int, int, int>(r.l.x, r.l.y, r.sz.x, r.sz.y);
		}

		internal static Tuple<int, int, int, int> RectToBoundsKey(Rect r)
		{
			return new Tuple<int, int, int, int>(r.l.x, r.l.y, r.sz.x, r.sz.y);
		}

		/// <summary>
		/// Stateless, so the single shared Instance can be passed wherever a Rect-to-tuple function
		/// is needed.
		/// </summary>
		[Serializable]
		internal sealed class RectBoundsSelector : FSharpFunc<Rect, Tuple<int, int, int, int>>
		{
			[System.Diagnostics.DebuggerNonUserCode]
			internal RectBoundsSelector()
			{
			}

			public override Tuple<int, int, int, int> Invoke(Rect r)
			{
				return RectBoundsHelpers.RectToBounds(r);
			}

			internal static readonly RectBoundsSelector Instance = new RectBoundsSelector();
		}

		[Serializable]
		internal sealed class RectBoundsKeySelector : FSharpFunc<Rect, Tuple<int, int, int, int>>
		{
			[System.Diagnostics.DebuggerNonUserCode]
			internal RectBoundsKeySelector()
			{
			}

			public override Tuple<int, int, int, int> Invoke(Rect r)
			{
				return RectBoundsHelpers.RectToBoundsKey(r);
			}

			internal static readonly RectBoundsKeySelector Instance = new RectBoundsKeySelector();
		}
	}
}
