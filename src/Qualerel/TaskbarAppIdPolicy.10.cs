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























		internal static IntPtr FirstMemberToShow(FSharpSet<IntPtr> shown, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships, IntPtr h)
		{
			// Head throws on an empty list, so h must be present in memberships with at least one
			// member.
			return ListModule.Head(
				ListModule.SortBy<IntPtr, Tuple<int, long>>(
					new TaskbarAppIdPolicy.ShownFirstOrder(shown),
					ListModule.Map<Tuple<IntPtr, IntPtr>, IntPtr>(TaskbarAppIdPolicy.FirstOfTuple.Instance, memberships[h])));
		}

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

		internal static bool ContainsItem<TItem>(TItem e, FSharpList<TItem> xs1)
		{
			// The loop stops at the empty list, whose TailOrNull is null, so an empty list returns
			// false.
			while (xs1.TailOrNull != null)
			{
				var x = xs1.HeadOrDefault;
				if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, x))
					return true;
				xs1 = xs1.TailOrNull;
			}
			return false;
		}

		internal static FSharpList<IntPtr> KeepSharedMembers(FSharpSet<IntPtr> shared, FSharpList<IntPtr> members)
		{
			return ListModule.Filter<IntPtr>(new TaskbarAppIdPolicy.NotSharedHandlePredicate(shared), members);
		}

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



		internal static FSharpOption<TaskbarAppIdPolicy.Written> TryParseWritten(string h, string p, string s, TaskbarAppIdPolicy.Phase phase, FSharpOption<string> secret, FSharpOption<string> id)
		{
			FSharpOption<TaskbarAppIdPolicy.Written> tryWithValue;
			try
			{
				// Handle, process id and start ticks are read as hexadecimal. Any conversion
				// failure, such as bad digits or overflow, yields None so the line counts as
				// damaged.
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


		internal static FSharpOption<string> ParseOptionalId(string text)
		{
			if (string.Equals(text, "-"))
				return null;
			else
				return FSharpOption<string>.Some(text);
		}

		[Serializable]
		internal sealed class GroupIdPrefixTest : FSharpFunc<string, bool>
		{
			internal GroupIdPrefixTest()
			{}

			/// <summary>
			/// An ordinal comparison makes the prefix test independent of the current culture.
			/// </summary>
			public override bool Invoke(string id) =>
				id.StartsWith("WindowTabs.Group.", StringComparison.Ordinal);

			internal static readonly TaskbarAppIdPolicy.GroupIdPrefixTest Instance = new TaskbarAppIdPolicy.GroupIdPrefixTest();
		}

	}
}
