/*
 * Provides the ordering, hashing and snapping helpers for tab edge layout, along with small F#
 * closure classes that carry captured values as fields. TrySnapRoom first checks its normal,
 * moving and repeats flags and that the box lies within one unit of an anchor rectangle. It then
 * hands off to ComputeSnapRoom, which moves each enabled side of the box onto a reference
 * rectangle's matching side. Both return a triple: an optional ExternalSnapRoomMemory, an integer
 * code and the optional snapped rectangle. The comparison methods form tie-break chains, each
 * falling through to the next tuple when the current one is equal. The nested FSharpFunc and
 * FSharpTypeFunc subclasses are predicates, projections and lookups whose only state is their
 * constructor arguments.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdgeLayout
    {
        /// <summary>
        /// Orders two reserves lexicographically by top, then left, then right, then bottom,
        /// returning the first nonzero CompareTo result. For example, (top 5, left 0) sorts before
        /// (top 5, left 1) whatever their right and bottom values are, because left decides once
        /// the tops tie. The Unit argument is not read.
        /// </summary>
        internal static int CompareReservesForward(Reserve @this, Reserve obj, Unit unitVar)
        {
            int result = @this.topValue.CompareTo(obj.topValue);
            if (result != 0)
            {
                return result;
            }
            result = @this.leftValue.CompareTo(obj.leftValue);
            if (result != 0)
            {
                return result;
            }
            result = @this.rightValue.CompareTo(obj.rightValue);
            if (result != 0)
            {
                return result;
            }
            return @this.bottomValue.CompareTo(obj.bottomValue);
        }

        /// <summary>
        /// Uses the same field order as CompareReservesForward, so both give the same sign for the
        /// same pair of reserves.
        /// </summary>
        internal static int CompareReservesDirect(Reserve @this, Reserve objTemp, Unit unitVar)
        {
            int result = @this.topValue.CompareTo(objTemp.topValue);
            if (result != 0)
            {
                return result;
            }
            result = @this.leftValue.CompareTo(objTemp.leftValue);
            if (result != 0)
            {
                return result;
            }
            result = @this.rightValue.CompareTo(objTemp.rightValue);
            if (result != 0)
            {
                return result;
            }
            return @this.bottomValue.CompareTo(objTemp.bottomValue);
        }

        /// <summary>
        /// Returns the thickness of the edge's spec only when that spec points Outside; every other
        /// case yields 0.
        /// </summary>
        internal static int GetOutsideSpacing(FSharpList<EdgeSpec> specs, TabEdges.Edge edge)
        {
            // TryFind stops at the first spec the edge predicate accepts, so a later spec for the
            // same edge is never consulted, even if it is the Outside one.
            FSharpOption<EdgeSpec> found = ListModule.TryFind<EdgeSpec>(new EdgeMatchPredicate(edge), specs);
            if (found != null)
            {
                EdgeSpec spec = found.Value;
                if (spec.directionValue.Equals(TabEdges.Direction.Outside, LanguagePrimitives.GenericEqualityComparer))
                {
                    int thickness = found.Value.thicknessValue;
                    // Negative thickness is clamped: a thickness of -3 gives 0, while 6 gives 6.
                    return 0 < thickness ? thickness : 0;
                }
            }
            // Reached when no spec matches the edge or the matching spec's direction is not
            // Outside.
            return 0;
        }

        /// <summary>
        /// Compares the afterValue tuples item by item. This is the final tie-break of the chain
        /// that CompareSnapRoomThirdTuple starts.
        /// </summary>
        internal static int CompareSnapRoomFirstTuple(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory obj, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.afterValue;
            Tuple<int, int, int, int> other = obj.afterValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result != 0)
            {
                return result;
            }
            result = mine.Item2.CompareTo(other.Item2);
            if (result != 0)
            {
                return result;
            }
            result = mine.Item3.CompareTo(other.Item3);
            if (result != 0)
            {
                return result;
            }
            return mine.Item4.CompareTo(other.Item4);
        }

        /// <summary>
        /// Compares the beforeValue tuples and defers to the afterValue comparison only when all
        /// four items tie.
        /// </summary>
        internal static int CompareSnapRoomSecondTuple(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory obj, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.beforeValue;
            Tuple<int, int, int, int> other = obj.beforeValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result == 0)
            {
                result = mine.Item2.CompareTo(other.Item2);
            }
            if (result == 0)
            {
                result = mine.Item3.CompareTo(other.Item3);
            }
            if (result == 0)
            {
                result = mine.Item4.CompareTo(other.Item4);
            }
            if (result != 0)
            {
                return result;
            }
            // null stands in for the Unit argument, which none of these comparers read.
            return CompareSnapRoomFirstTuple(@this, obj, null);
        }

        /// <summary>
        /// Entry of the chain: the order is workAreaValue, then beforeValue, then afterValue, so 0
        /// comes back only when all twelve integers match. For example, work areas (0,0,800,600)
        /// and (0,0,800,601) decide the order on Item4 before the other tuples are looked at.
        /// </summary>
        internal static int CompareSnapRoomThirdTuple(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory obj, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.workAreaValue;
            Tuple<int, int, int, int> other = obj.workAreaValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result == 0)
            {
                result = mine.Item2.CompareTo(other.Item2);
            }
            if (result == 0)
            {
                result = mine.Item3.CompareTo(other.Item3);
            }
            if (result == 0)
            {
                result = mine.Item4.CompareTo(other.Item4);
            }
            if (result != 0)
            {
                return result;
            }
            return CompareSnapRoomSecondTuple(@this, obj, null);
        }

        /// <summary>
        /// Same item order and result as CompareSnapRoomFirstTuple; the chain of Direct variants
        /// mirrors the chain above.
        /// </summary>
        internal static int CompareSnapRoomFirstTupleDirect(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory objTemp, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.afterValue;
            Tuple<int, int, int, int> other = objTemp.afterValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result != 0)
            {
                return result;
            }
            result = mine.Item2.CompareTo(other.Item2);
            if (result != 0)
            {
                return result;
            }
            result = mine.Item3.CompareTo(other.Item3);
            if (result != 0)
            {
                return result;
            }
            return mine.Item4.CompareTo(other.Item4);
        }

        /// <summary>
        /// Compares beforeValue tuples, then falls through to the Direct afterValue comparison on a
        /// tie.
        /// </summary>
        internal static int CompareSnapRoomSecondTupleDirect(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory objTemp, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.beforeValue;
            Tuple<int, int, int, int> other = objTemp.beforeValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result == 0)
            {
                result = mine.Item2.CompareTo(other.Item2);
            }
            if (result == 0)
            {
                result = mine.Item3.CompareTo(other.Item3);
            }
            if (result == 0)
            {
                result = mine.Item4.CompareTo(other.Item4);
            }
            if (result != 0)
            {
                return result;
            }
            return CompareSnapRoomFirstTupleDirect(@this, objTemp, null);
        }

        /// <summary>
        /// Compares workAreaValue tuples, then falls through to the Direct beforeValue comparison
        /// on a tie.
        /// </summary>
        internal static int CompareSnapRoomThirdTupleDirect(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory objTemp, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.workAreaValue;
            Tuple<int, int, int, int> other = objTemp.workAreaValue;
            int result = mine.Item1.CompareTo(other.Item1);
            if (result == 0)
            {
                result = mine.Item2.CompareTo(other.Item2);
            }
            if (result == 0)
            {
                result = mine.Item3.CompareTo(other.Item3);
            }
            if (result == 0)
            {
                result = mine.Item4.CompareTo(other.Item4);
            }
            if (result != 0)
            {
                return result;
            }
            return CompareSnapRoomSecondTupleDirect(@this, objTemp, null);
        }

        /// <summary>
        /// Folds afterValue, beforeValue and workAreaValue into one hash in that order, so swapping
        /// two tuples normally changes the result.
        /// </summary>
        internal static int HashSnapRoom(ExternalSnapRoomMemory @this, Unit unitVar)
        {
            int hash = 0;
            Tuple<int, int, int, int> rect = @this.afterValue;
            // (a << 5) + a equals a * 33. For the tuple (1,2,3,4), head = 33 ^ 2 = 35, and the
            // full fold is (35*33) ^ ((3*33) ^ 4) = 1155 ^ 103 = 1252.
            int head = ((rect.Item1 << 5) + rect.Item1) ^ rect.Item2;
            // Each tuple's fold is added to a shifted mix of the running hash (hash << 6 plus hash
            // >> 2) and a fixed constant. On the first step hash is 0, so the result is the
            // constant plus 1252 for the example tuple.
            hash = -1640531527 + ((((head << 5) + head) ^ (((rect.Item3 << 5) + rect.Item3) ^ rect.Item4)) + ((hash << 6) + (hash >> 2)));

            rect = @this.beforeValue;
            head = ((rect.Item1 << 5) + rect.Item1) ^ rect.Item2;
            hash = -1640531527 + ((((head << 5) + head) ^ (((rect.Item3 << 5) + rect.Item3) ^ rect.Item4)) + ((hash << 6) + (hash >> 2)));

            rect = @this.workAreaValue;
            head = ((rect.Item1 << 5) + rect.Item1) ^ rect.Item2;
            hash = -1640531527 + ((((head << 5) + head) ^ (((rect.Item3 << 5) + rect.Item3) ^ rect.Item4)) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Tests beforeValue first and only then afterValue, returning false at the first mismatch.
        /// workAreaValue is not compared.
        /// </summary>
        internal static bool SnapRoomEquals(ExternalSnapRoomMemory @this, ExternalSnapRoomMemory obj, Unit unitVar)
        {
            Tuple<int, int, int, int> mine = @this.beforeValue;
            Tuple<int, int, int, int> other = obj.beforeValue;
            if (mine.Item1 == other.Item1 && mine.Item2 == other.Item2 && mine.Item3 == other.Item3 && mine.Item4 == other.Item4)
            {
                mine = @this.afterValue;
                other = obj.afterValue;
                return mine.Item1 == other.Item1 && mine.Item2 == other.Item2 && mine.Item3 == other.Item3 && mine.Item4 == other.Item4;
            }
            return false;
        }

        /// <summary>
        /// Snaps each side of box (x,y,w,h) to the matching side of reference rect (rx,ry,rw,rh). A
        /// side snaps only when its flag among left/top/right/bottom is positive and that side lies
        /// within one unit of the same side of anchor rect (ax,ay,aw,ah).
        /// </summary>
        internal static Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>> ComputeSnapRoom(Tuple<int, int, int, int> area, Tuple<int, int, int, int> bounds, int x, int y, int w, int h, int rx, int ry, int rw, int rh, int ax, int ay, int aw, int ah, int left, int top, int right, int bottom, Unit unitVar)
        {
            // Example: x=10, ax=9, left=1 gives |10-9| = 1, so the left side moves to rx. With
            // left=0, or with x=12, the side stays at x.
            int snappedLeft = (left > 0 && Math.Abs(x - ax) <= 1) ? rx : x;
            int snappedTop = (top > 0 && Math.Abs(y - ay) <= 1) ? ry : y;
            // Right and bottom are compared as far edges (x+w against ax+aw), and when snapped
            // they take the reference far edge rx+rw or ry+rh.
            int snappedRight = (right > 0 && Math.Abs((x + w) - (ax + aw)) <= 1) ? rx + rw : x + w;
            int snappedBottom = (bottom > 0 && Math.Abs((y + h) - (ay + ah)) <= 1) ? ry + rh : y + h;
            // The width and height are taken from the snapped sides, so snapping left to rx=0 with
            // an unsnapped right at 110 gives a width of 110.
            int width = snappedRight - snappedLeft;
            int height = snappedBottom - snappedTop;
            Tuple<int, int, int, int> room = new Tuple<int, int, int, int>(snappedLeft, snappedTop, width, height);
            // A snapped box with zero or negative extent yields code 4 with no memory and no
            // rectangle.
            if (snappedRight <= snappedLeft || snappedBottom <= snappedTop)
            {
                return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(null, 4, null);
            }
            // If snapping changed nothing, code 3 is returned with no memory, so the caller gets
            // no rectangle to apply.
            if (snappedLeft == x && snappedTop == y && width == w && height == h)
            {
                return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(null, 3, null);
            }
            // Code 5 carries a new memory built from area, bounds and the snapped room, plus the
            // room itself.
            return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(
                FSharpOption<ExternalSnapRoomMemory>.Some(new ExternalSnapRoomMemory(area, bounds, room)),
                5,
                FSharpOption<Tuple<int, int, int, int>>.Some(room));
        }

        /// <summary>
        /// Gatekeeper for ComputeSnapRoom. The first two exits pass the remembered memory back
        /// unchanged, while later failures return None for the memory.
        /// </summary>
        internal static Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>> TrySnapRoom(bool normal, bool moving, FSharpOption<ExternalSnapRoomMemory> remembered, Tuple<int, int, int, int> area, Tuple<int, int, int, int> bounds, bool repeats, int x, int y, int w, int h, int rx, int ry, int rw, int rh, int ax, int ay, int aw, int ah, int left, int top, int right, int bottom, Unit unitVar)
        {
            // When normal is false or moving is true, code 1 keeps the remembered memory and no
            // rectangle is produced.
            if (!normal || moving)
            {
                return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(remembered, 1, null);
            }
            // When repeats is true, code 2 likewise keeps the remembered memory.
            if (repeats)
            {
                return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(remembered, 2, null);
            }
            // Rejects empty sizes and any box that sticks out of the anchor by more than one unit.
            // For example, with ax=9 and aw=102, x must be at least 8 and x+w at most 112.
            if (w <= 0 || h <= 0 || aw <= 0 || ah <= 0 || x < ax - 1 || y < ay - 1 || x + w > ax + aw + 1 || y + h > ay + ah + 1)
            {
                return new Tuple<FSharpOption<ExternalSnapRoomMemory>, int, FSharpOption<Tuple<int, int, int, int>>>(null, 4, null);
            }
            return ComputeSnapRoom(area, bounds, x, y, w, h, rx, ry, rw, rh, ax, ay, aw, ah, left, top, right, bottom, null);
        }

        /// <summary>
        /// Predicate over (item, flag) pairs that returns true only when the flag is false.
        /// </summary>
        [Serializable]
        internal sealed class FlaggedItemFilter<TItem> : FSharpFunc<Tuple<TItem, bool>, bool>
        {
            [DebuggerNonUserCode]
            internal FlaggedItemFilter()
            {
            }

            public override bool Invoke(Tuple<TItem, bool> tupledArg)
            {
                bool include = tupledArg.Item2;
                return !include;
            }

            /// <summary>
            /// One shared stateless instance exists per TItem, so callers need not allocate a new
            /// one.
            /// </summary>
            internal static readonly FlaggedItemFilter<TItem> Instance = new FlaggedItemFilter<TItem>();
        }

        /// <summary>
        /// Projection that drops the flag from an (item, flag) pair and returns the item.
        /// </summary>
        [Serializable]
        internal sealed class FirstOfPair<TItem> : FSharpFunc<Tuple<TItem, bool>, TItem>
        {
            [DebuggerNonUserCode]
            internal FirstOfPair()
            {
            }

            public override TItem Invoke(Tuple<TItem, bool> tupledArg)
            {
                return tupledArg.Item1;
            }

            internal static readonly FirstOfPair<TItem> Instance = new FirstOfPair<TItem>();
        }

        /// <summary>
        /// Looks up a key with read first, then falls back to a single remembered pair in previous.
        /// </summary>
        [Serializable]
        internal sealed class ChainedLookup<TKey, TValue> : FSharpFunc<TKey, FSharpOption<Tuple<TKey, TValue>>>
        {
            public FSharpOption<Tuple<TKey, TValue>> previous;
            public FSharpFunc<TKey, FSharpOption<TValue>> read;

            [DebuggerNonUserCode]
            internal ChainedLookup(FSharpOption<Tuple<TKey, TValue>> previous, FSharpFunc<TKey, FSharpOption<TValue>> read)
            {
                this.previous = previous;
                this.read = read;
            }

            public override FSharpOption<Tuple<TKey, TValue>> Invoke(TKey key)
            {
                // A value from read always wins and is paired with the requested key.
                FSharpOption<TValue> found = read.Invoke(key);
                if (found != null)
                {
                    return FSharpOption<Tuple<TKey, TValue>>.Some(new Tuple<TKey, TValue>(key, found.Value));
                }
                // Otherwise previous is returned only when its stored key equals the requested
                // key; a mismatch or an empty previous gives None.
                return OptionModule.Filter<Tuple<TKey, TValue>>(new MatchesKey<TKey, TValue>(key), previous);
            }
        }

        /// <summary>
        /// Predicate that compares a pair's key to the captured key using F# generic (structural)
        /// equality.
        /// </summary>
        [Serializable]
        internal sealed class MatchesKey<TKey, TValue> : FSharpFunc<Tuple<TKey, TValue>, bool>
        {
            public TKey key;

            [DebuggerNonUserCode]
            internal MatchesKey(TKey key)
            {
                this.key = key;
            }

            public override bool Invoke(Tuple<TKey, TValue> tupledArg)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<TKey>(tupledArg.Item1, key);
            }
        }

        /// <summary>
        /// Tests whether a rectangle covers the captured region along the given edge: it needs full
        /// overlap across the edge and at least 90% overlap along it.
        /// </summary>
        [Serializable]
        internal sealed class EdgeCoverageTest : FSharpFunc<Tuple<int, int, int, int>, bool>
        {
            public TabEdges.Edge edge;
            public int RegionX;
            public int RegionY;
            public int RegionWidth;
            public int RegionHeight;

            [DebuggerNonUserCode]
            internal EdgeCoverageTest(TabEdges.Edge edge, int regionX, int regionY, int regionWidth, int regionHeight)
            {
                this.edge = edge;
                RegionX = regionX;
                RegionY = regionY;
                RegionWidth = regionWidth;
                RegionHeight = regionHeight;
            }

            public override bool Invoke(Tuple<int, int, int, int> tupledArg)
            {
                int x = tupledArg.Item1;
                int y = tupledArg.Item2;
                int w = tupledArg.Item3;
                int h = tupledArg.Item4;
                // The overlap on each axis is the intersection length, floored at 0. For example,
                // x=0, w=50 against RegionX=40, RegionWidth=20 gives min(50,60) - max(0,40) = 10.
                int overlapX = Math.Max(0, Math.Min(x + w, RegionX + RegionWidth) - Math.Max(x, RegionX));
                int overlapY = Math.Max(0, Math.Min(y + h, RegionY + RegionHeight) - Math.Max(y, RegionY));
                // For a horizontal edge, the region's height must be fully covered. The
                // multiplication is done in long so that large widths cannot overflow int.
                if (TabEdges.runsHorizontally(edge))
                {
                    if (overlapY == RegionHeight)
                    {
                        // With RegionWidth=100, an overlapX of 90 passes (900 >= 900) but 89 fails
                        // (890 < 900).
                        return overlapX * 10L >= RegionWidth * 9L;
                    }
                    return false;
                }
                // For other edges the roles swap: the width must be fully covered and the height
                // must reach 90%.
                if (overlapX == RegionWidth)
                {
                    return overlapY * 10L >= RegionHeight * 9L;
                }
                return false;
            }
        }

        /// <summary>
        /// Predicate that is true when the tested rectangle's acrossOn measure against the inside
        /// rectangle is strictly greater than against the outside one. Ties return false.
        /// </summary>
        [Serializable]
        internal sealed class InsideBeatsOutside : FSharpFunc<Tuple<int, int, int, int>, bool>
        {
            public TabEdges.Edge edge;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int InsideX;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int InsideY;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int InsideWidth;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int InsideHeight;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int OutsideX;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int OutsideY;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int OutsideWidth;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int OutsideHeight;

            [DebuggerNonUserCode]
            internal InsideBeatsOutside(TabEdges.Edge edge, int insideX, int insideY, int insideWidth, int insideHeight, int outsideX, int outsideY, int outsideWidth, int outsideHeight)
            {
                this.edge = edge;
                InsideX = insideX;
                InsideY = insideY;
                InsideWidth = insideWidth;
                InsideHeight = insideHeight;
                OutsideX = outsideX;
                OutsideY = outsideY;
                OutsideWidth = outsideWidth;
                OutsideHeight = outsideHeight;
            }

            public override bool Invoke(Tuple<int, int, int, int> m)
            {
                return acrossOn(edge, m.Item1, m.Item2, m.Item3, m.Item4, InsideX, InsideY, InsideWidth, InsideHeight)
                    > acrossOn(edge, m.Item1, m.Item2, m.Item3, m.Item4, OutsideX, OutsideY, OutsideWidth, OutsideHeight);
            }
        }

        /// <summary>
        /// First stage of a two-step generic closure: Specialize fixes TFirst and passes the
        /// captured Y span on to the second stage.
        /// </summary>
        [Serializable]
        internal sealed class RivSpecializer : FSharpTypeFunc
        {
            public int FixedY;
            public int FixedHeight;

            [DebuggerNonUserCode]
            internal RivSpecializer(int fixedY, int fixedHeight)
            {
                FixedY = fixedY;
                FixedHeight = fixedHeight;
            }

            [DebuggerNonUserCode]
            public override object Specialize<TFirst>()
            {
                return new RivInnerSpecializer<TFirst>(FixedY, FixedHeight, this);
            }
        }

        /// <summary>
        /// Second stage: Specialize fixes TSecond and builds the invoker, handing it both itself
        /// and the first stage.
        /// </summary>
        [Serializable]
        internal sealed class RivInnerSpecializer<TFirst> : FSharpTypeFunc
        {
            public int FixedY;
            public int FixedHeight;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RivSpecializer Outer;

            [DebuggerNonUserCode]
            internal RivInnerSpecializer(int fixedY, int fixedHeight, RivSpecializer outer)
            {
                FixedY = fixedY;
                FixedHeight = fixedHeight;
                Outer = outer;
            }

            [DebuggerNonUserCode]
            public override object Specialize<TSecond>()
            {
                return new RivInvoker<TFirst, TSecond>(FixedY, FixedHeight, Outer, this);
            }
        }

        /// <summary>
        /// Final callable that applies OverlapLength to a four-part tuple, using the Y span
        /// captured in the first stage.
        /// </summary>
        [Serializable]
        internal sealed class RivInvoker<TFirst, TSecond> : FSharpFunc<Tuple<TFirst, int, TSecond, int>, int>
        {
            public int FixedY;
            public int FixedHeight;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RivSpecializer Outer;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RivInnerSpecializer<TFirst> Inner;

            [DebuggerNonUserCode]
            internal RivInvoker(int fixedY, int fixedHeight, RivSpecializer outer, RivInnerSpecializer<TFirst> inner)
            {
                FixedY = fixedY;
                FixedHeight = fixedHeight;
                Outer = outer;
                Inner = inner;
            }

            public override int Invoke(Tuple<TFirst, int, TSecond, int> tupledArg)
            {
                // Inner.Outer is the same first-stage object that was passed in as Outer, so
                // FixedY and FixedHeight come from the first stage either way.
                RivSpecializer outer = Inner.Outer;
                return OverlapLength<TFirst, TSecond>(outer.FixedY, outer.FixedHeight, tupledArg);
            }
        }

        [Serializable]
        internal sealed partial class ColumnHitTest : FSharpFunc<Tuple<int, int, int, int>, bool>
        {
            public int FixedY;
            public int FixedHeight;
            public int column;

            /// <summary>
            /// Stores the fixed vertical span and the column index in public fields.
            /// </summary>
            [DebuggerNonUserCode]
            internal ColumnHitTest(int fixedY, int fixedHeight, int column)
            {
                FixedY = fixedY;
                FixedHeight = fixedHeight;
                this.column = column;
            }
        }
    }
}
