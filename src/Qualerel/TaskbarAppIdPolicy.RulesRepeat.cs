/*
 * Text codecs and single-step decision rules for taskbar application-id bookkeeping. format writes
 * entries of type Written as CRLF-joined diary lines, and parse reads them back while reporting
 * whether any line was lost. TryParseWritten, ParsePhase and ParseOptionalId decode single fields;
 * idText writes "-" for an absent id, which ParseOptionalId reads back as none. The remaining
 * predicates take already-read state (liveness, desktop GUIDs, count readings, elapsed time) and
 * return one decision each, with no shared mutable state. Some of them pair up: retryCount and
 * returnWithoutShell split a temporary count failure into one retry, then a fallback. The Place
 * union at the end tags a window as either on a known desktop or unknown.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
	public static partial class TaskbarAppIdPolicy
	{
		/// <summary>
		/// Returns the id text after the group prefix only when the id is present and isOurs
		/// accepts it; otherwise it returns "-", the marker ParseOptionalId reads back as no id.
		/// </summary>
		internal static string idText(FSharpOption<string> id)
		{
			if (id != null)
				if (isOurs(FSharpOption<string>.Some(id.Value)))
					return id.Value.Substring("WindowTabs.Group.".Length);
			return "-";
		}

		// -------- diary format ---------------------------------------------------

		public static string format(FSharpList<TaskbarAppIdPolicy.Written> entries)
		{
			// Each entry becomes one line through PolicyLogFormatter, and the lines are joined by
			// CRLF with no trailing newline; an empty list gives an empty string.
			return string.Join("\r\n", ListModule.Map<TaskbarAppIdPolicy.Written, string>(
				TaskbarAppIdPolicy.PolicyLogFormatter.Instance,
				entries));
		}

		/// <summary>
		/// The flag in the result reports that at least one non-blank line failed to parse; null
		/// text is treated as an empty diary with nothing damaged.
		/// </summary>
		public static Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool> parse(string text)
		{
			if (text == null)
				return new Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool>(FSharpList<TaskbarAppIdPolicy.Written>.Empty, false);
			// Splitting on both CR and LF with empty entries removed drops blank lines and the
			// empty piece between CR and LF, so only content lines are counted.
			FSharpList<string> lines = ArrayModule.ToList(text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
			FSharpList<TaskbarAppIdPolicy.Written> entries = ListModule.Choose<string, TaskbarAppIdPolicy.Written>(TaskbarAppIdPolicy.LineParser.Instance, lines);
			// Example: five content lines of which four parse give four entries and true, because
			// the counts differ.
			return new Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool>(entries, entries.Length != lines.Length);
		}

		/// <summary>
		/// A dead process or a different pid is Gone. With a known start time, matching ticks mean
		/// Same and a mismatch means Gone, since that pid now belongs to a process started at
		/// another time. Without a start time the result is Undecided, not Gone.
		/// </summary>
		public static TaskbarAppIdPolicy.Identity identity(
			TaskbarAppIdPolicy.Written entry, bool alive, uint pid, FSharpOption<long> started)
		{
			// Absent data is not a loser. The caller asks once more.
			if (!alive || pid != entry.processId)
				return TaskbarAppIdPolicy.Identity.Gone;
			else if (started != null)
			{
				if (started.Value == entry.startedTicks)
					return TaskbarAppIdPolicy.Identity.Same;
				else
					return TaskbarAppIdPolicy.Identity.Gone;
			}
			else
				return TaskbarAppIdPolicy.Identity.Undecided;
		}

		/// <summary>
		/// Lines that TextToHandles cannot turn into a handle are skipped, duplicates collapse in
		/// the set, and null text gives an empty set.
		/// </summary>
		public static FSharpSet<IntPtr> damagedHandles(string text)
		{
			if (text == null)
				return SetModule.Empty<IntPtr>();
			return SetModule.OfArray(ArrayModule.Choose<string, IntPtr>(
				TaskbarAppIdPolicy.TextToHandles.Instance,
				text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		// -------- taking a generation back --------------------------------------

		/// True if either name is live. They differ only in the window member's generation.
		public static bool ownsGeneration(TaskbarAppIdPolicy.Written entry, FSharpOption<string> current)
		{
			// With no current value, no generation is owned.
			if (current != null)
			{
				string m = current.Value;
				// Either the entry's id or its previous id may match, so a window still carrying
				// the generation from before its latest rewrite is counted as well.
				if (
					LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(entry.idValue, FSharpOption<string>.Some(m))
					? true
					: LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(entry.previousValue, FSharpOption<string>.Some(m))
				)
					return true;
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// True only when the entry is pinned, still owns the current generation, and the window
		/// sits on windowPinnedDesktop; a failure at any step yields false.
		/// </summary>
		public static bool unpinBeforeReturn(TaskbarAppIdPolicy.Written entry, FSharpOption<string> current, FSharpOption<Guid> desktop)
		{
			var pinned = entry.pinned;
			bool match;
			if (pinned)
				match = ownsGeneration(entry, current);
			else
				match = false;
			bool _match;
			if (match)
				_match = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop));
			else
				_match = false;
			return _match;
		}

		/// <summary>
		/// Unpinned entries need no check. A pinned entry is verified only once the desktop reads
		/// as appPinnedDesktop, so an unreadable desktop (none) fails.
		/// </summary>
		public static bool pinReturnVerified(TaskbarAppIdPolicy.Written entry, FSharpOption<Guid> desktop)
		{
			if (!entry.pinned)
				return true;
			else
				return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop));
		}

		/// <summary>
		/// While rotating, a pin write needs the desktop to be windowPinnedDesktop; otherwise it
		/// needs appPinnedDesktop. A non-pin write is refused only on appPinnedDesktop, and an
		/// unknown desktop allows it.
		/// </summary>
		public static bool pinWriteAllowed(bool pin, bool rotating, FSharpOption<Guid> desktop)
		{
			if (pin)
				if (rotating)
					return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop));
				else
					return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop));
			else if (desktop != null)
			{
				if (desktop.Value == TaskbarAppIdPolicy.appPinnedDesktop)
					return false;
				else
					return true;
			}
			else
				return true;
		}

		/// <summary>
		/// Only a Counted reading carries a map; every other case yields none.
		/// </summary>
		public static FSharpOption<FSharpMap<string, int>> countMap(TaskbarAppIdPolicy.CountReading reading)
		{
			if (reading is TaskbarAppIdPolicy.CountReading.Counted counted)
			{
				return FSharpOption<FSharpMap<string, int>>.Some(counted.item);
			}
			else
				return null;
		}

		/// <summary>
		/// A temporary failure earns exactly one retry: true when not yet retried, false after
		/// that. Other readings never retry.
		/// </summary>
		public static bool retryCount(bool retried, TaskbarAppIdPolicy.CountReading reading)
		{
			if (reading is TaskbarAppIdPolicy.CountReading._TemporaryFailure)
				return !retried;
			else
				return false;
		}

		/// <summary>
		/// Secondary inclusion needs enabled to be present and equal to 1, and then defers to
		/// alwaysCombined on glom; none or any other value gives false.
		/// </summary>
		public static bool includeSecondary(FSharpOption<int> enabled, FSharpOption<int> glom)
		{
			var enabledIsOne = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(enabled, FSharpOption<int>.Some(1));
			if (enabledIsOne)
				return alwaysCombined(glom);
			else
				return false;
		}

		/// <summary>
		/// Applies only when same holds and the current value still equals original; a current
		/// value of none never matches.
		/// </summary>
		public static bool canApply<TApply>(bool same, TApply original, FSharpOption<TApply> current)
		{
			if (same)
				return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(current, FSharpOption<TApply>.Some(original));
			else
				return false;
		}

		/// <summary>
		/// The outer option tells whether the value could be read, and the inner one whether a
		/// value was there. Some(Some expected) rewrites, Some of anything else (including Some
		/// none) means the application changed it, and none is Unreadable.
		/// </summary>
		public static TaskbarAppIdPolicy.Rewrite rewriteGeneration<G>(G expected, FSharpOption<FSharpOption<G>> current)
		{
			if (current != null && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(current.Value, FSharpOption<G>.Some(expected)))
				return TaskbarAppIdPolicy.Rewrite.RewriteCase;
			else if (current != null)
				return TaskbarAppIdPolicy.Rewrite.ApplicationChanged;
			else
				return TaskbarAppIdPolicy.Rewrite.Unreadable;
		}

		public static bool resumeAfterReturn(bool enabled, bool completed)
		{
			if (enabled)
				return completed;
			else
				return false;
		}

		/// <summary>
		/// Example: now 1200 and writtenAt 700 give 500, so the check is due; writtenAt 701 gives
		/// 499 and waits. A final check is due at once.
		/// </summary>
		public static bool givenCheckDue(bool final, int now, int writtenAt)
		{
			if (final)
				return true;
			else
				return now - writtenAt >= 500;
		}

		/// <summary>
		/// A final pass never retries; otherwise the one-retry rule of retryCount applies.
		/// </summary>
		public static bool retryGivenCount(bool final, bool retried, TaskbarAppIdPolicy.CountReading reading)
		{
			if (!final)
				return retryCount(retried, reading);
			else
				return false;
		}

		/// <summary>
		/// Complements retryCount. A temporary failure goes on without the shell only after its
		/// retry was used, a Counted reading never does, and any other reading always does.
		/// </summary>
		public static bool returnWithoutShell(bool retried, TaskbarAppIdPolicy.CountReading reading)
		{
			if (reading is TaskbarAppIdPolicy.CountReading._TemporaryFailure)
				return retried;
			else if (reading is TaskbarAppIdPolicy.CountReading.Counted)
				return false;
			else
				return true;
		}

		/// <summary>
		/// When the current desktop is unknown, the group-wide check runs lazily through
		/// allMembersHere. Otherwise a sharedDesktop target accepts any current desktop, and other
		/// targets need an exact match.
		/// </summary>
		public static bool verificationHere(FSharpOption<Guid> current, Guid desktop, FSharpFunc<Unit, bool> allMembersHere)
		{
			if (current != null)
			{
				var c = current.Value;
				if (desktop == TaskbarAppIdPolicy.sharedDesktop)
					return true;
				else
					return c == desktop;
			}
			else
				return allMembersHere.Invoke(null);
		}

		/// Freshly written marks hold no evidence: they may be completing an
		/// assignment already under way and have not settled.
		public static bool needsSettledObservation(int now, int writtenAt, FSharpFunc<Unit, bool> isHere)
		{
			// Example: writtenAt 1000 and now 1300 give 300, below 500, so the result is true
			// without calling isHere; at now 1500, isHere decides.
			if (now - writtenAt < 500)
				return true;
			else
				return isHere.Invoke(null);
		}

		/// <summary>
		/// Checks run in this order. A ready pin wins even when late. An un-issued pin on a desktop
		/// accepted by IssuedDesktopCheck asks to issue. Then 500 elapsed units expire it;
		/// otherwise it keeps waiting.
		/// </summary>
		public static TaskbarAppIdPolicy.PinObservation pinObservation(int now, int at, bool issued, FSharpOption<Guid> desktop)
		{
			if (issued && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop)))
				return TaskbarAppIdPolicy.PinObservation.PinReady;
			else if (!issued && OptionModule.Exists<Guid>(TaskbarAppIdPolicy.IssuedDesktopCheck.Instance, desktop))
				return TaskbarAppIdPolicy.PinObservation.PinIssue;
			else if (now - at >= 500)
				return TaskbarAppIdPolicy.PinObservation.PinExpired;
			else
				return TaskbarAppIdPolicy.PinObservation.PinWait;
		}

		/// <summary>
		/// Both pinned desktops map to sharedDesktop for the return; any other desktop, or none,
		/// passes through unchanged.
		/// </summary>
		public static FSharpOption<Guid> returnDesktop(FSharpOption<Guid> desktop)
		{
			if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop))
				|| LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop)))
				return FSharpOption<Guid>.Some(TaskbarAppIdPolicy.sharedDesktop);
			else
				return desktop;
		}

		/// <summary>
		/// Folds Guid.Empty into none, so callers handle a single absent case.
		/// </summary>
		internal static FSharpOption<Guid> NonEmptyDesktop(FSharpOption<Guid> desktop)
		{
			if (desktop != null && desktop.Value != Guid.Empty)
				return FSharpOption<Guid>.Some(desktop.Value);
			else
				return null;
		}

		/// <summary>
		/// Looks up h's memberships (the map indexer throws if h has none) and takes the first
		/// handle of each pair. It then sorts them stably by the ShownFirstOrder key built from
		/// shown and returns the head, which throws on an empty list.
		/// </summary>
		internal static IntPtr FirstMemberToShow(FSharpSet<IntPtr> shown, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships, IntPtr h)
		{
			return ListModule.Head(
				ListModule.SortBy<IntPtr, Tuple<int, long>>(
					new TaskbarAppIdPolicy.ShownFirstOrder(shown),
					ListModule.Map<Tuple<IntPtr, IntPtr>, IntPtr>(TaskbarAppIdPolicy.FirstOfTuple.Instance, memberships[h])));
		}

		/// <summary>
		/// A window on a known desktop gets a fresh slot for group and that desktop. Otherwise its
		/// previous slot is reused only if GroupSlotFilter for this group accepts it, else the
		/// result is none.
		/// </summary>
		internal static FSharpOption<TaskbarAppIdPolicy.SlotKey> SlotKeyFor(FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place> placeOf, FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> previous, IntPtr group, IntPtr h)
		{
			var place = placeOf.Invoke(h);
			if (place is TaskbarAppIdPolicy.Place.OnDesktop onDesktop)
			{
				var desktop = onDesktop.item;
				return FSharpOption<TaskbarAppIdPolicy.SlotKey>.Some(
					new TaskbarAppIdPolicy.SlotKey(group, desktop));
			}
			else
				return OptionModule.Filter<TaskbarAppIdPolicy.SlotKey>(new TaskbarAppIdPolicy.GroupSlotFilter(group), previous.TryFind(h));
		}

		/// <summary>
		/// Linear scan with F# generic equality. The empty list node has a null tail, so the loop
		/// visits every element and returns false for an empty list.
		/// </summary>
		internal static bool ContainsItem<TItem>(TItem e, FSharpList<TItem> xs1)
		{
			while (xs1.TailOrNull != null)
			{
				var x = xs1.HeadOrDefault;
				if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x))
					return true;
				xs1 = xs1.TailOrNull;
			}
			return false;
		}

		/// <summary>
		/// Keeps, in their original order, the members that NotSharedHandlePredicate built from
		/// shared accepts.
		/// </summary>
		internal static FSharpList<IntPtr> KeepSharedMembers(FSharpSet<IntPtr> shared, FSharpList<IntPtr> members)
		{
			return ListModule.Filter<IntPtr>(new TaskbarAppIdPolicy.NotSharedHandlePredicate(shared), members);
		}

		/// <summary>
		/// Same scan as ContainsItem.
		/// </summary>
		internal static bool ContainsMember<TMember>(TMember e, FSharpList<TMember> xs1)
		{
			while (xs1.TailOrNull != null)
			{
				var x = xs1.HeadOrDefault;
				if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x))
					return true;
				xs1 = xs1.TailOrNull;
			}
			return false;
		}

		/// <summary>
		/// Same scan as ContainsItem.
		/// </summary>
		internal static bool ContainsValue<TValue>(TValue e, FSharpList<TValue> xs1)
		{
			while (xs1.TailOrNull != null)
			{
				var x = xs1.HeadOrDefault;
				if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x))
					return true;
				xs1 = xs1.TailOrNull;
			}
			return false;
		}

		/// <summary>
		/// Lexicographic order over secretValue, idValue, previousValue, cookieValue, then pinned;
		/// the first nonzero comparison decides. None sorts before Some and false before true, and
		/// processId and startedTicks take no part.
		/// </summary>
		internal static int CompareWritten(TaskbarAppIdPolicy.Written @this, TaskbarAppIdPolicy.Written obj, Unit unitVar)
		{
			var _a1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				LanguagePrimitives.GenericComparer, @this.secretValue, obj.secretValue);
			if (_a1 != 0)
				return _a1;
			var _a2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				LanguagePrimitives.GenericComparer, @this.idValue, obj.idValue);
			if (_a2 != 0)
				return _a2;
			var _a3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				LanguagePrimitives.GenericComparer, @this.previousValue, obj.previousValue);
			if (_a3 != 0)
				return _a3;
			var _a4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(
				LanguagePrimitives.GenericComparer, @this.cookieValue, obj.cookieValue);
			if (_a4 != 0)
				return _a4;
			return @this.pinned.CompareTo(obj.pinned);
		}

		/// <summary>
		/// Same field order as CompareWritten, but the option fields use the supplied comparer.
		/// </summary>
		internal static int CompareWrittenWith(IComparer comp, TaskbarAppIdPolicy.Written @this, TaskbarAppIdPolicy.Written objTemp, Unit unitVar)
		{
			var _b1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				comp, @this.secretValue, objTemp.secretValue);
			if (_b1 != 0)
				return _b1;
			var _b2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				comp, @this.idValue, objTemp.idValue);
			if (_b2 != 0)
				return _b2;
			var _b3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(
				comp, @this.previousValue, objTemp.previousValue);
			if (_b3 != 0)
				return _b3;
			var _b4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(
				comp, @this.cookieValue, objTemp.cookieValue);
			if (_b4 != 0)
				return _b4;
			return @this.pinned.CompareTo(objTemp.pinned);
		}

		/// <summary>
		/// The three numeric fields are hex, so "1A" gives 26. A value too big for its type, such
		/// as 100000000 for the uint pid, throws and turns the whole line into none. The last three
		/// constructor arguments start as none, none and false.
		/// </summary>
		internal static FSharpOption<TaskbarAppIdPolicy.Written> TryParseWritten(string h, string p, string s, TaskbarAppIdPolicy.Phase phase, FSharpOption<string> secret, FSharpOption<string> id)
		{
			FSharpOption<TaskbarAppIdPolicy.Written> tryWithValue;
			try
			{
				tryWithValue = FSharpOption<TaskbarAppIdPolicy.Written>.Some(
					new TaskbarAppIdPolicy.Written(
						Convert.ToInt64(h, fromBase: 16), Convert.ToUInt32(p, fromBase: 16), Convert.ToInt64(s, fromBase: 16), phase, secret, id, null, null, false));
			}
			catch (Exception)
			{
				tryWithValue = null;
			}

			return tryWithValue;
		}

		/// <summary>
		/// Only the exact uppercase letters A and R are phases; any other text, lowercase included,
		/// gives none.
		/// </summary>
		internal static FSharpOption<TaskbarAppIdPolicy.Phase> ParsePhase(string text)
		{
			if (string.Equals(text, "A"))
				return FSharpOption<TaskbarAppIdPolicy.Phase>.Some(TaskbarAppIdPolicy.Phase.Applied);
			else if (string.Equals(text, "R"))
				return FSharpOption<TaskbarAppIdPolicy.Phase>.Some(TaskbarAppIdPolicy.Phase.Returned);
			else
				return null;
		}

		/// <summary>
		/// "-" is the marker idText writes for no id; any other text is kept exactly as written.
		/// </summary>
		internal static FSharpOption<string> ParseOptionalId(string text)
		{
			if (string.Equals(text, "-"))
				return null;
			else
				return FSharpOption<string>.Some(text);
		}

		/// <summary>
		/// The prefix test is ordinal, so culture settings cannot change the match; one shared
		/// Instance is reused for every call.
		/// </summary>
		[Serializable]
		internal sealed class GroupIdPrefixTest : FSharpFunc<string, bool>
		{
			internal GroupIdPrefixTest()
			{}

			public override bool Invoke(string id) =>
				id.StartsWith("WindowTabs.Group.", StringComparison.Ordinal);

			internal static readonly TaskbarAppIdPolicy.GroupIdPrefixTest Instance = new TaskbarAppIdPolicy.GroupIdPrefixTest();
		}

		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		[CompilationMapping(SourceConstructFlags.SumType)]
		public abstract partial class Place : IEquatable<TaskbarAppIdPolicy.Place>, IStructuralEquatable, IComparable<TaskbarAppIdPolicy.Place>, IComparable,
			IStructuralComparable
		{
			/// <summary>
			/// Unknown carries no data, so one shared instance serves every use.
			/// </summary>
			internal static readonly TaskbarAppIdPolicy.Place _unique_Unknown = new TaskbarAppIdPolicy.Place._Unknown();

			internal Place()
			{}

			/// <summary>
			/// OnDesktop carries the desktop GUID and has tag 0.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
			public static TaskbarAppIdPolicy.Place NewOnDesktop(Guid item) =>
				new TaskbarAppIdPolicy.Place.OnDesktop(item);

			public bool IsOnDesktop =>
				this is TaskbarAppIdPolicy.Place.OnDesktop;

			public static TaskbarAppIdPolicy.Place Unknown
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
				get { return _unique_Unknown; }
			}

			public bool IsUnknown =>
				this is TaskbarAppIdPolicy.Place._Unknown;

			/// <summary>
			/// Tag comes from a type test: 1 for Unknown and 0 for the only other case, OnDesktop.
			/// </summary>
			public int Tag =>
				this is TaskbarAppIdPolicy.Place._Unknown ? 1 : 0;

			/// <summary>
			/// The debugger display text is built with F# structured "%A" formatting.
			/// </summary>
			[SpecialName]
			internal object __DebugDisplay() =>
				ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TaskbarAppIdPolicy.Place, string>>(
					new PrintfFormat<
						FSharpFunc<TaskbarAppIdPolicy.Place, string>,
						Unit,
						string,
						string,
						string>("%+0.8A")).Invoke(this);
		}
	}
}
