/*
 * Lays out and rearranges tabs docked along window edges, working on immutable F# lists and
 * returning new lists rather than changing the input. The main drag path is dropOnStripAt: it
 * builds the edge's strip with stripTabsOf, turns the pointer offset into a slot and alignment
 * with dropPositionWithAlignment, then moveIntoStrip inserts the dragged tabs there and may flip
 * their pinned flag. Other members handle shift-style range selection, the receiver window's hit
 * rectangle and alpha, error handling when a drag ends, moving tabs off edges that are no longer
 * allowed, and reading a saved top layout. Several members walk the shared priority edge list, so
 * its order sets the order of their output.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;

namespace Qualerel
{
	public static partial class TabEdges
	{
		/// <summary>
		/// Acts like a shift-click range: with no active tab only the target is selected, and
		/// clicking the active tab again clears the selection.
		/// </summary>
		public static Qualerel.TabEdges.RangeSelection<id> selectRange<id>(FSharpList<Qualerel.TabEdges.Placed<id>> tabs, FSharpOption<id> active, id target)
		{
			if (active == null)
			{
				return Qualerel.TabEdges.RangeSelection<id>.NewSelectTabs(FSharpList<id>.Cons(target, FSharpList<id>.Empty));
			}
			id value = active.Value;
			if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(value, target))
			{
				return Qualerel.TabEdges.RangeSelection<id>.ClearSelection;
			}
			// Positions are taken after sorting by PlacedOrderKey, so the range follows that
			// order, not the order of the incoming list.
			FSharpList<Qualerel.TabEdges.Placed<id>> list = ListModule.SortBy<Qualerel.TabEdges.Placed<id>, int>(PlacedOrderKey<id>.Instance, tabs);
			FSharpOption<int> activeIndex = FindPlacedIndex(list, value);
			FSharpOption<int> targetIndex = FindPlacedIndex(list, target);
			if (activeIndex != null && targetIndex != null)
			{
				int activeAt = activeIndex.Value;
				int targetAt = targetIndex.Value;
				// A range is built only when both tabs sit on the same edge; otherwise, or when
				// either id is missing, the selection is kept.
				if (list[activeAt].edgeValue.Equals(list[targetAt].edgeValue, LanguagePrimitives.GenericEqualityComparer))
				{
					int first = (activeAt < targetAt) ? activeAt : targetAt;
					int last = (activeAt < targetAt) ? targetAt : activeAt;
					// GetSlice includes both ends, so active at 1 and target at 4 yield the ids at
					// 1 through 4, minus the active id itself.
					return Qualerel.TabEdges.RangeSelection<id>.NewSelectTabs(ListModule.Filter(new NotEqualPredicate<id>(value), ListModule.Map(PlacedToTabId<id>.Instance, list.GetSlice(FSharpOption<int>.Some(first), FSharpOption<int>.Some(last)))));
				}
			}
			return Qualerel.TabEdges.RangeSelection<id>.KeepSelection;
		}

		public static FSharpList<Qualerel.TabEdges.StripTab<id>> stripTabsOf<id>(Qualerel.TabEdges.Edge edge, FSharpList<Qualerel.TabEdges.Placed<id>> tabs)
		{
			return ListModule.Map(TabStopFactory<id>.Instance, band(edge, tabs));
		}

		/// <summary>
		/// Returns pinnedLength when any strip entry matches a under HasTabPredicate, otherwise
		/// unpinnedLength.
		/// </summary>
		internal static double lengthIn<id>(FSharpList<Qualerel.TabEdges.StripTab<id>> strip, double pinnedLength, double unpinnedLength, id a) => (!ListModule.Exists(new HasTabPredicate<id>(a), strip)) ? unpinnedLength : pinnedLength;

		/// <summary>
		/// Uses the first strip entry matching a and falls back to AlignStart when none matches.
		/// </summary>
		internal static Qualerel.TabEdges.Align alignIn<id>(FSharpList<Qualerel.TabEdges.StripTab<id>> strip, id a)
		{
			FSharpOption<Qualerel.TabEdges.StripTab<id>> found = ListModule.TryFind(new FindStripTabPredicate<id>(a), strip);
			if (found != null)
			{
				return found.Value.tabAlignment;
			}
			return Qualerel.TabEdges.Align.AlignStart;
		}

		/// <summary>
		/// Each strip tab is mapped to an (id, start) pair; the mapper is given the lengths, the
		/// strip, a per-id length function and the overlap size.
		/// </summary>
		public static FSharpList<Tuple<id, int>> tabStartsAt<id>(Qualerel.TabEdges.StripLengths lengths, FSharpList<Qualerel.TabEdges.StripTab<id>> strip)
		{
			double pinnedLength = lengths.pinnedSize;
			double unpinnedLength = lengths.unpinnedSize;
			FSharpFunc<id, double> lenOf = new StripLengthFunc<id>(strip, pinnedLength, unpinnedLength);
			double gap = lengths.overlapSize;
			return ListModule.Map(new TabPositionMapper<id>(lengths, strip, lenOf, gap), strip);
		}

		/// <summary>
		/// Returns the insertion index among the strip tabs that are not being dragged, plus the
		/// alignment group they join. When forcedAlignment is given it replaces the alignment
		/// chosen from the pointer.
		/// </summary>
		public static Tuple<int, Qualerel.TabEdges.Align> dropPositionWithAlignment<id>(FSharpOption<Qualerel.TabEdges.Align> forcedAlignment, Qualerel.TabEdges.StripLengths lengths, FSharpList<Qualerel.TabEdges.StripTab<id>> strip, FSharpList<id> dragGroup, id pivot, int at)
		{
			int length = strip.Length;
			if (length == 0)
			{
				return new Tuple<int, Qualerel.TabEdges.Align>(0, Operators.DefaultArg(forcedAlignment, Qualerel.TabEdges.Align.AlignStart));
			}
			double pinnedLength = lengths.pinnedSize;
			double unpinnedLength = lengths.unpinnedSize;
			FSharpFunc<id, double> lenOf = new DragLengthFunc<id>(strip, pinnedLength, unpinnedLength);
			FSharpFunc<id, Qualerel.TabEdges.Align> alignOf = new AlignOfFunc<id>(strip);
			double tGap = lengths.overlapSize;
			double avail = lengths.stripSize;
			FSharpList<id> selection;
			// An empty drag group means only the pivot is being dragged.
			if (dragGroup.TailOrNull == null)
			{
				selection = FSharpList<id>.Cons(pivot, FSharpList<id>.Empty);
			}
			else
			{
				selection = dragGroup;
			}
			id activeMember;
			if (dragGroup.TailOrNull == null)
			{
				activeMember = pivot;
			}
			else
			{
				activeMember = ListModule.Head(dragGroup);
			}
			double activeLength = lenOf.Invoke(activeMember);
			// The drag start is the pointer offset shifted by ComputeDragShift; the active tab's
			// midpoint then decides which side the drop lands on.
			double dragStart = at + ComputeDragShift(dragGroup, pivot, lenOf, tGap, activeMember);
			double dragCenter = dragStart + activeLength / 2.0;
			FSharpList<id> list = ListModule.Map(StripTabId<id>.Instance, strip);
			FSharpList<id> principals = ListModule.Filter(new FreeStartAlignPredicate<id>(alignOf, selection), list);
			FSharpList<id> alts = ListModule.Filter(new EndAlignedNonGroupPredicate<id>(alignOf, selection), list);
			double principalLength = TotalStripLength(lenOf, tGap, principals);
			double altLength = TotalStripLength(lenOf, tGap, alts);
			// Start-aligned tabs fill from 0 and end-aligned tabs fill back from avail, so the
			// midpoint lies halfway across the free space between them. Example: avail 1000,
			// principals 300, alts 200 give altStart 800 and midpoint 550, so a drag center of 600
			// picks AlignEnd.
			double altStart = avail - altLength;
			double midpoint = (principalLength + altStart) / 2.0;
			Qualerel.TabEdges.Align defaultValue;
			if (dragCenter >= midpoint)
			{
				defaultValue = Qualerel.TabEdges.Align.AlignEnd;
			}
			else
			{
				defaultValue = Qualerel.TabEdges.Align.AlignStart;
			}
			Qualerel.TabEdges.Align tAlign = Operators.DefaultArg(forcedAlignment, defaultValue);
			double endLength;
			// Adjacent tabs overlap by tGap, so adding the dragged tab to a non-empty end group
			// lengthens it by activeLength minus one overlap.
			if (tAlign.Equals(Qualerel.TabEdges.Align.AlignEnd, LanguagePrimitives.GenericEqualityComparer))
			{
				double withDragged = altLength + activeLength;
				endLength = (alts.TailOrNull == null) ? withDragged : (withDragged - tGap);
			}
			else
			{
				endLength = altLength;
			}
			FSharpList<id> tSide;
			double settleLen;
			if (tAlign.Equals(Qualerel.TabEdges.Align.AlignEnd, LanguagePrimitives.GenericEqualityComparer))
			{
				tSide = alts;
				// End-side slots are measured from where the end group would begin once the
				// dragged tab is added.
				settleLen = avail - endLength;
			}
			else
			{
				tSide = principals;
				settleLen = 0.0;
			}
			double groupLength = 0.0;
			foreach (id member in selection)
			{
				groupLength = groupLength + lenOf.Invoke(member);
			}
			int gaps = selection.Length - 1;
			if (gaps < 0)
			{
				gaps = 0;
			}
			// Neighbouring tabs in the group overlap by tGap, so three 100-wide tabs with tGap 10
			// span 280.
			double groupSpan = groupLength - gaps * tGap;
			double pointer;
			// For a multi-tab group dropped on the end side, the pointer is moved to the middle of
			// the whole group.
			if (tAlign.Equals(Qualerel.TabEdges.Align.AlignEnd, LanguagePrimitives.GenericEqualityComparer) && selection.Length > 1)
			{
				pointer = dragStart + groupSpan / 2.0;
			}
			else
			{
				pointer = dragStart;
			}
			int sideIndex;
			if (tSide.TailOrNull == null)
			{
				sideIndex = 0;
			}
			else
			{
				int found = tSide.Length;
				double offset = 0.0;
				bool stopped = false;
				// Finds the first tab whose center lies past the pointer; tabs advance by their
				// length minus the overlap. Example: settleLen 0, tGap 10 and three 100-wide tabs
				// give centers 50, 140 and 230, so a pointer of 120 gives slot 1.
				for (int i = 0; i < tSide.Length; i++)
				{
					if (!stopped)
					{
						double tabLength = lenOf.Invoke(tSide[i]);
						double tabCenter = settleLen + offset + tabLength / 2.0;
						if (pointer < tabCenter)
						{
							found = i;
							stopped = true;
						}
						offset = offset + (tabLength - tGap);
					}
				}
				// If no center lies past the pointer, found stays at tSide.Length and the drop
				// goes after every tab on that side.
				int clamped = (found < tSide.Length) ? found : tSide.Length;
				sideIndex = (0 < clamped) ? clamped : 0;
			}
			// Turns the slot within the chosen side into an index in the full list of non-dragged
			// tabs. Example: rest [A start, B end, C start] with AlignStart and slot 1 passes A
			// (seen 1, result 1), skips B and stops at C with result 2.
			FSharpList<id> restInIndexOrder = ListModule.Filter(new NotInGroupPredicate<id>(selection), list);
			int seen = 0;
			// If no tab on the chosen side is reached, result stays at the end of the list, or
			// just after the last tab with that alignment.
			int result = restInIndexOrder.Length;
			bool done = false;
			for (int i = 0; i < restInIndexOrder.Length; i++)
			{
				if (!done)
				{
					id other = restInIndexOrder[i];
					if (alignOf.Invoke(other).Equals(tAlign, LanguagePrimitives.GenericEqualityComparer))
					{
						if (seen == sideIndex)
						{
							result = i;
							done = true;
						}
						else
						{
							seen++;
							result = i + 1;
						}
					}
				}
			}
			int bounded = (restInIndexOrder.Length < result) ? restInIndexOrder.Length : result;
			int index = (0 < bounded) ? bounded : 0;
			return new Tuple<int, Qualerel.TabEdges.Align>(index, tAlign);
		}

		/// <summary>
		/// Lets the pointer position alone choose the alignment.
		/// </summary>
		public static Tuple<int, Qualerel.TabEdges.Align> dropPositionAt<a>(Qualerel.TabEdges.StripLengths lengths, FSharpList<Qualerel.TabEdges.StripTab<a>> strip, FSharpList<a> dragGroup, a pivot, int at)
		{
			return dropPositionWithAlignment(null, lengths, strip, dragGroup, pivot, at);
		}

		/// <summary>
		/// Inserts the moving ids at index within the edge's strip, giving them edge and align. Ids
		/// not found in tabs are dropped, and if none are found the input is returned sorted by the
		/// z-order key.
		/// </summary>
		public static FSharpList<Qualerel.TabEdges.Placed<id>> moveIntoStrip<id>(Qualerel.TabEdges.Edge edge, FSharpList<id> moving, int index, FSharpOption<Qualerel.TabEdges.Align> align, FSharpList<Qualerel.TabEdges.Placed<id>> tabs)
		{
			FSharpList<Qualerel.TabEdges.Placed<id>> list = ListModule.SortBy<Qualerel.TabEdges.Placed<id>, int>(PlacedZOrderKey<id>.Shared, tabs);
			FSharpList<Qualerel.TabEdges.Placed<id>> list2 = ListModule.Map(new WithEdgeAlign<id>(edge, align), ListModule.Choose(new FindTabByIdFunction<id>(list), moving));
			if (list2.TailOrNull == null)
			{
				return list;
			}
			FSharpFunc<Qualerel.TabEdges.Placed<id>, bool> groupHead = new IsMovingTabPredicate<id>(list2);
			FSharpList<Qualerel.TabEdges.Placed<id>> stripOnly = ListModule.Filter(new IsOtherEdgeTabPredicate<id>(edge, list2), list);
			int length = stripOnly.Length;
			// The index is clamped to 0 through stripOnly.Length, so an oversized index appends
			// the moving tabs to the end.
			int bounded = (length < index) ? length : index;
			int at = (0 < bounded) ? bounded : 0;
			FSharpList<Qualerel.TabEdges.Placed<id>> value = Operators.op_Append(ListModule.Truncate(at, stripOnly), Operators.op_Append(list2, ListModule.Skip(at, stripOnly)));
			Qualerel.TabEdges.Placed<id> arg = ListModule.Head(list2);
			int first = ListModule.FindIndex(groupHead, value);
			int last = ListModule.FindIndexBack(groupHead, value);
			// insertAfter and insertBefore are the nearest matching neighbours just after the last
			// moving tab and just before the first one.
			FSharpOption<Qualerel.TabEdges.Placed<id>> insertAfter = ListModule.TryFind(new FindAfterMovingPredicate<id>(list2, arg), ListModule.Skip(last + 1, value));
			FSharpOption<Qualerel.TabEdges.Placed<id>> insertBefore;
			if (first > 0)
			{
				insertBefore = ListModule.TryLast(ListModule.Filter(new FindBeforeMovingPredicate<id>(list2, arg), ListModule.Truncate(first, value)));
			}
			else
			{
				insertBefore = null;
			}
			FSharpOption<bool> pinned;
			// Keeps pin state consistent with where the group lands: a pinned group placed after
			// an unpinned neighbour becomes unpinned, and an unpinned group placed before a pinned
			// neighbour becomes pinned. The head moving tab decides which case applies.
			if (arg.pinnedValue)
			{
				if (insertBefore != null && !insertBefore.Value.pinnedValue)
				{
					pinned = FSharpOption<bool>.Some(false);
				}
				else
				{
					pinned = null;
				}
			}
			else
			{
				if (insertAfter != null && insertAfter.Value.pinnedValue)
				{
					pinned = FSharpOption<bool>.Some(true);
				}
				else
				{
					pinned = null;
				}
			}
			FSharpList<Qualerel.TabEdges.Placed<id>> withArrival;
			if (pinned == null)
			{
				withArrival = value;
			}
			else
			{
				withArrival = ListModule.Map(new PinMovingTabs<id>(list2, pinned.Value), value);
			}
			// Tabs left out of the strip are added back, and the combined list is re-sorted by
			// EdgeZoneKeySelector.
			FSharpList<Qualerel.TabEdges.Placed<id>> fixedSide = ListModule.Filter(new NotEdgeNotMovingPredicate<id>(edge, list2), list);
			return ListModule.SortBy<Qualerel.TabEdges.Placed<id>, int>(EdgeZoneKeySelector<id>.Shared, Operators.op_Append(fixedSide, withArrival));
		}

		public static FSharpList<Qualerel.TabEdges.Placed<id>> dropOnStripAt<id>(Qualerel.TabEdges.StripLengths lengths, Qualerel.TabEdges.Edge edge, FSharpList<id> dragGroup, id pivot, int at, FSharpList<Qualerel.TabEdges.Placed<id>> tabs)
		{
			Tuple<int, Qualerel.TabEdges.Align> tuple = dropPositionWithAlignment(null, lengths, stripTabsOf(edge, tabs), dragGroup, pivot, at);
			int item = tuple.Item1;
			Qualerel.TabEdges.Align item2 = tuple.Item2;
			FSharpList<id> moving;
			// The dragged set is the same one dropPositionWithAlignment measured, so the index and
			// alignment match what is moved.
			if (dragGroup.TailOrNull == null)
			{
				moving = FSharpList<id>.Cons(pivot, FSharpList<id>.Empty);
			}
			else
			{
				moving = dragGroup;
			}
			// The alignment is passed on forced, so the tabs take the side chosen by the pointer.
			return moveIntoStrip(edge, moving, item, FSharpOption<Qualerel.TabEdges.Align>.Some(item2), tabs);
		}

		public static FSharpList<Qualerel.TabEdges.Edge> receiverEdges(Qualerel.TabEdges.Allowed allowed, FSharpList<Qualerel.TabEdges.Edge> inUse)
		{
			// A top-only setup has no receiver edges at all; otherwise allowed edges are kept in
			// allowed.edgeList order.
			if (isTopOnly(allowed))
			{
				return FSharpList<Qualerel.TabEdges.Edge>.Empty;
			}
			return ListModule.Filter(new InUseEdgeFilter(inUse), allowed.edgeList);
		}

		public static int receiverPixelAlpha(byte windowAlpha)
		{
			int num = windowAlpha;
			// A zero alpha returns 0 and avoids dividing by zero.
			if (num == 0)
			{
				return 0;
			}
			// Integer ceiling of 255 / alpha, so the result ranges from 1 to 255. Example: alpha
			// 128 gives (255 + 127) / 128 = 2, and alpha 255 gives 1.
			return (255 + num - 1) / num;
		}

		public static Tuple<int, int, int, int> receiverHitRect(Qualerel.TabEdges.Edge edge, int tabHeight, int x, int y, int w, int h)
		{
			int span = runsHorizontally(edge) ? h : w;
			// The thickness is tabHeight, never below 1, and never more than the window span.
			int minimum = (1 < tabHeight) ? tabHeight : 1;
			int thickness = (span < minimum) ? span : minimum;
			// Returns (x, y, width, height) of a band of the given thickness along one side of the
			// rectangle. Tag 1 is the right side, tag 2 the left, tag 3 the top, and any other tag
			// the bottom. Example: x 0, w 800 and thickness 30 put the right band at x 770.
			switch (edge.Tag)
			{
				case 1:
					return new Tuple<int, int, int, int>(x + w - thickness, y, thickness, h);
				case 2:
					return new Tuple<int, int, int, int>(x, y, thickness, h);
				case 3:
					return new Tuple<int, int, int, int>(x, y, w, thickness);
				default:
					return new Tuple<int, int, int, int>(x, y + h - thickness, w, thickness);
			}
		}

		public static void endDrag(Qualerel.TabEdges.Allowed allowed, FSharpFunc<Unit, Unit> body, FSharpFunc<Unit, Unit> cleanup)
		{
			// In a top-only setup the body runs without cleanup, so any exception passes straight
			// through.
			if (isTopOnly(allowed))
			{
				body.Invoke(null);
				return;
			}
			try
			{
				body.Invoke(null);
			}
			catch (Exception)
			{
				// Cleanup runs only when the body throws, and a failure in cleanup is swallowed so
				// the body's own exception is rethrown with its stack.
				try
				{
					cleanup.Invoke(null);
				}
				catch (Exception)
				{
				}
				throw;
			}
		}

		/// <summary>
		/// True in a top-only setup; otherwise true only when nothing is incoming.
		/// </summary>
		public static bool clearBlockOnBegin(Qualerel.TabEdges.Allowed allowed, bool hasIncoming)
		{
			if (isTopOnly(allowed))
			{
				return true;
			}
			return !hasIncoming;
		}

		/// <summary>
		/// Runs every step in list order; an exception from one step is swallowed so that later
		/// steps still run.
		/// </summary>
		public static void cleanupDrag(FSharpList<FSharpFunc<Unit, Unit>> steps)
		{
			FSharpList<FSharpFunc<Unit, Unit>> list = steps;
			// The loop stops when the current cell has no tail, that is when the empty list is
			// reached.
			for (FSharpList<FSharpFunc<Unit, Unit>> fSharpList = list.TailOrNull; fSharpList != null; fSharpList = list.TailOrNull)
			{
				FSharpFunc<Unit, Unit> step = list.HeadOrDefault;
				try
				{
					step.Invoke(null);
				}
				catch (Exception)
				{
				}
				list = fSharpList;
			}
		}

		public static FSharpList<Qualerel.TabEdges.Placed<id>> moveOffUnchecked<id>(Qualerel.TabEdges.Allowed allowed, FSharpList<Qualerel.TabEdges.Placed<id>> tabs)
		{
			// ListModule.Head throws on an empty list, so allowed.edgeList must hold at least one
			// edge; that first edge receives the displaced tabs.
			Qualerel.TabEdges.Edge edge = ListModule.Head(allowed.edgeList);
			FSharpList<Qualerel.TabEdges.Placed<id>> list = ListModule.SortBy<Qualerel.TabEdges.Placed<id>, int>(PriorityOrderKey<id>.Shared, tabs);
			FSharpList<Qualerel.TabEdges.Placed<id>> list2 = ListModule.Filter(new AllowedTabFilter<id>(allowed), list);
			// Tabs on each edge in priority that passes AllowedEdgeFilter are moved to the first
			// allowed edge, gathered in priority order, then merged with the kept tabs and sorted
			// by MoveOrderKey.
			FSharpList<Qualerel.TabEdges.Placed<id>> list3 = ListModule.Map(new MoveToEdge2<id>(edge), ListModule.Collect(new PlacedOnEdgeCollector<id>(list), ListModule.Filter(new AllowedEdgeFilter(allowed), priority)));
			return ListModule.SortBy<Qualerel.TabEdges.Placed<id>, int>(MoveOrderKey<id>.Shared, Operators.op_Append(list2, list3));
		}

		/// <summary>
		/// Returns saved entries whose edge is allowed in their saved order, followed by entries on
		/// the other edges grouped by priority order.
		/// </summary>
		public static FSharpList<a> residentsFirst<a>(Qualerel.TabEdges.Allowed allowed, FSharpFunc<a, Qualerel.TabEdges.Edge> edgeOf, FSharpList<a> saved)
		{
			FSharpList<a> list = ListModule.Filter(new AllowedByEdgeOfPredicate<a>(allowed, edgeOf), saved);
			return Operators.op_Append(list, ListModule.Collect(new ResidentsOnEdge<a>(edgeOf, saved), ListModule.Filter(new NotAllowedEdgePredicate(allowed), priority)));
		}

		/// <summary>
		/// Only the head of zorderBefore is checked: if it is a different id that has an edge, the
		/// joiner joins that edge; an empty list, the joiner itself, or a head with no edge starts
		/// a new group.
		/// </summary>
		public static Qualerel.TabEdges.Arrival arrivalOf<id>(FSharpList<id> zorderBefore, id joining, FSharpFunc<id, FSharpOption<Qualerel.TabEdges.Edge>> edgeOfMember)
		{
			if (zorderBefore.TailOrNull != null)
			{
				id headOrDefault = zorderBefore.HeadOrDefault;
				if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<id>(headOrDefault, joining))
				{
					FSharpOption<Qualerel.TabEdges.Edge> memberEdge = edgeOfMember.Invoke(headOrDefault);
					if (memberEdge != null)
					{
						Qualerel.TabEdges.Edge value = memberEdge.Value;
						return Qualerel.TabEdges.Arrival.NewJoins(FSharpOption<Qualerel.TabEdges.Edge>.Some(value));
					}
					return Qualerel.TabEdges.Arrival.StartsGroup;
				}
			}
			return Qualerel.TabEdges.Arrival.StartsGroup;
		}

		public static FSharpList<Tuple<Qualerel.TabEdges.Edge, Qualerel.TabEdges.Align>> snapRealign(bool enabled, string snapDirection, FSharpList<Tuple<Qualerel.TabEdges.Edge, Qualerel.TabEdges.Align>> tabs)
		{
			// Yields at most one entry per priority edge, in priority order; edges for which
			// SnapRealignment returns None are left out.
			return ListModule.Choose(new SnapRealignment(enabled, snapDirection, tabs), priority);
		}

		public static FSharpList<Tuple<FSharpList<id>, Qualerel.TabEdges.Align>> snapRealignTabs<id>(bool enabled, string snapDirection, FSharpList<Tuple<id, Qualerel.TabEdges.Edge, Qualerel.TabEdges.Align>> tabs)
		{
			// Removes the ids before realigning, then maps each realigned entry back to the ids
			// taken from tabs by TabsForEdgeSelector.
			return ListModule.Map(new TabsForEdgeSelector<id>(tabs), snapRealign(enabled, snapDirection, ListModule.Map(DropIdSelector<id>.Shared, tabs)));
		}

		[DebuggerNonUserCode]
		public static int defaultOutsideDistance => 10;

		[DebuggerNonUserCode]
		public static int defaultInsideDistance => 150;

		public static Qualerel.TabEdges.EdgeLayout topLayoutOf(Qualerel.TabEdges.LoadedTop loaded)
		{
			Qualerel.TabEdges.Align align;
			// Any key other than exactly "TopLeft", null included, gives AlignEnd; the static
			// string.Equals is ordinal and handles null.
			if (string.Equals(loaded.Key, "TopLeft"))
			{
				align = Qualerel.TabEdges.Align.AlignStart;
			}
			else
			{
				align = Qualerel.TabEdges.Align.AlignEnd;
			}
			Qualerel.TabEdges.Direction direction;
			// Only the exact label "down" gives AlwaysInside; every other label gives Outside.
			if (string.Equals(loaded.Label, "down"))
			{
				direction = Qualerel.TabEdges.Direction.AlwaysInside;
			}
			else
			{
				direction = Qualerel.TabEdges.Direction.Outside;
			}
			// Both halves of each pair repeat the same loaded value, IndentNormal for the first
			// pair and Column for the second.
			return new Qualerel.TabEdges.EdgeLayout(align, direction, new Tuple<int, int>(loaded.IndentNormal, loaded.IndentNormal), new Tuple<int, int>(loaded.Column, loaded.Column), null);
		}
	}
}
