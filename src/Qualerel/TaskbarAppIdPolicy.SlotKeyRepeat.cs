/*
 * Gives two F# union and record types, Place and SlotKey, structural equality, ordering and
 * hashing, and defines closures that turn group-to-members lists into per-window taskbar slot
 * assignments. Place orders every OnDesktop value before every Unknown value, then orders by
 * desktop Guid. SlotAssigner is applied to one (group, members) pair at a time. It removes
 * duplicate and excluded members, gives keys to windows that belong to only one group, then gives
 * a single shared key to windows that the shared filter picks. The smaller closures supply its
 * filters, mappers and sort keys.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        /// Where a top-level window currently lives for taskbar-affinity purposes.
        public abstract partial class Place : IEquatable<Place>, IStructuralEquatable, IComparable<Place>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Maps a case to its Tags value: anything that is not _Unknown counts as OnDesktop (0)
            /// and _Unknown counts as 1, so sorting puts desktop places first.
            /// </summary>
            private static int CaseOrder(Place place)
            {
                return place is _Unknown ? Tags.Unknown : Tags.OnDesktop;
            }

            public override string ToString()
            {
                // The "%+A" format prints the value with F# structured printing, including the
                // case name and its fields.
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<Place, string>, Unit, string, string, Place>("%+A")).Invoke(this);
            }

            public int CompareTo(Place obj)
            {
                // A non-null Place sorts after null.
                if (obj == null)
                {
                    return 1;
                }
                int thisCase = CaseOrder(this);
                int otherCase = CaseOrder(obj);
                if (thisCase != otherCase)
                {
                    // Different cases are ordered by tag difference, e.g. OnDesktop against
                    // Unknown gives 0 - 1 = -1.
                    return thisCase - otherCase;
                }
                OnDesktop desktop = this as OnDesktop;
                if (desktop != null)
                {
                    // Both values have the same case here, so obj is also OnDesktop and the order
                    // falls to the Guid comparison.
                    return desktop.item.CompareTo(((OnDesktop)obj).item);
                }
                // Only _Unknown reaches this point, and all Unknown values compare equal.
                return 0;
            }

            public int CompareTo(object obj)
            {
                // A non-Place argument throws InvalidCastException, while null casts to null and
                // yields 1.
                return CompareTo((Place)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The comparer is ignored, so the ordering is always the default structural one.
                return CompareTo((Place)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                OnDesktop desktop = this as OnDesktop;
                if (desktop != null)
                {
                    // unchecked lets the addition wrap around instead of throwing when the code
                    // runs in a checked context.
                    return unchecked(-1640531527 + desktop.item.GetHashCode());
                }
                // Every Unknown hashes to its tag, 1, which matches all Unknown values being
                // equal.
                return CaseOrder(this);
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(Place obj, IEqualityComparer comp)
            {
                // The comparer is ignored and the typed Equals decides.
                return Equals(obj);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Place other = obj as Place;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public bool Equals(Place obj)
            {
                // A mismatched tag rejects early, so the cast to OnDesktop below only runs when
                // both sides share the case.
                if (obj == null || CaseOrder(this) != CaseOrder(obj))
                {
                    return false;
                }
                OnDesktop desktop = this as OnDesktop;
                if (desktop != null)
                {
                    return desktop.item.Equals(((OnDesktop)obj).item);
                }
                return true;
            }

            public sealed override bool Equals(object obj)
            {
                Place other = obj as Place;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OnDesktopDebugProxy))]
            public class OnDesktop : Place
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Guid item;

                internal OnDesktop(Guid item)
                {
                    this.item = item;
                }

                public Guid Item
                {
                    get { return item; }
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(UnknownPlaceDebugProxy))]
            internal class _Unknown : Place
            {
                internal _Unknown()
                {
                }
            }

            internal class OnDesktopDebugProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal OnDesktop _obj;

                public OnDesktopDebugProxy(OnDesktop obj)
                {
                    _obj = obj;
                }

                public Guid Item
                {
                    get { return _obj.item; }
                }
            }

            internal class UnknownPlaceDebugProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _Unknown _obj;

                public UnknownPlaceDebugProxy(_Unknown obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Tag constants that CaseOrder returns. Their numeric order sets the sort order
            /// between cases.
            /// </summary>
            public static class Tags
            {
                public const int OnDesktop = 0;
                public const int Unknown = 1;
            }
        }

        /// A taskbar group's identity, keyed by desktop as well as group.
        [Serializable]
        public sealed partial class SlotKey : IEquatable<SlotKey>, IStructuralEquatable, IComparable<SlotKey>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backing fields for the group and desktop properties. A key therefore tells windows
            /// of one group apart when they are on different desktops.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IntPtr groupHandle;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Guid desktopId;

            public IntPtr group
            {
                get { return groupHandle; }
            }

            public Guid desktop
            {
                get { return desktopId; }
            }

            public SlotKey(IntPtr group, Guid desktop)
            {
                groupHandle = group;
                desktopId = desktop;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(
                    new PrintfFormat<FSharpFunc<SlotKey, string>, Unit, string, string, SlotKey>("%+A")).Invoke(this);
            }

            public int CompareTo(object obj)
            {
                // A non-SlotKey argument throws InvalidCastException.
                return CompareTo((SlotKey)obj);
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                SlotKey other = obj as SlotKey;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                SlotKey other = obj as SlotKey;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [Serializable]
        internal sealed class PairsByGroup : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, IntPtr>>>
        {
            internal PairsByGroup()
            {
            }

            /// <summary>
            /// Turns one group-to-members entry into (member, group) pairs, with duplicates removed
            /// first so each member appears once for the group, e.g. (G, [a; b; a]) gives [(a, G);
            /// (b, G)].
            /// </summary>
            public override FSharpList<Tuple<IntPtr, IntPtr>> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> groupAndMembers)
            {
                IntPtr group = groupAndMembers.Item1;
                FSharpList<IntPtr> members = groupAndMembers.Item2;
                return ListModule.Map<IntPtr, Tuple<IntPtr, IntPtr>>(new PairWithGroup(group), ListModule.Distinct(members));
            }

            internal static readonly PairsByGroup Instance = new PairsByGroup();
        }

        [Serializable]
        internal sealed class PairWithGroup : FSharpFunc<IntPtr, Tuple<IntPtr, IntPtr>>
        {
            public IntPtr Group;

            internal PairWithGroup(IntPtr group)
            {
                Group = group;
            }

            public override Tuple<IntPtr, IntPtr> Invoke(IntPtr h)
            {
                // The window handle comes first and the captured group second.
                return new Tuple<IntPtr, IntPtr>(h, Group);
            }
        }

        [Serializable]
        internal sealed class FirstItem : FSharpFunc<Tuple<IntPtr, IntPtr>, IntPtr>
        {
            internal FirstItem()
            {
            }

            public override IntPtr Invoke(Tuple<IntPtr, IntPtr> pair)
            {
                // Returns the first element, which is the window handle for pairs built by
                // PairWithGroup.
                return pair.Item1;
            }

            internal static readonly FirstItem Instance = new FirstItem();
        }

        [Serializable]
        internal sealed class FirstOfTuple : FSharpFunc<Tuple<IntPtr, IntPtr>, IntPtr>
        {
            internal FirstOfTuple()
            {
            }

            public override IntPtr Invoke(Tuple<IntPtr, IntPtr> pair)
            {
                // Returns the second element, which is the group handle for pairs built by
                // PairWithGroup.
                return pair.Item2;
            }

            internal static readonly FirstOfTuple Instance = new FirstOfTuple();
        }

        [Serializable]
        internal sealed class ShownFirstOrder : FSharpFunc<IntPtr, Tuple<int, long>>
        {
            public FSharpSet<IntPtr> shown;

            internal ShownFirstOrder(FSharpSet<IntPtr> shown)
            {
                this.shown = shown;
            }

            public override Tuple<int, long> Invoke(IntPtr g)
            {
                // The sort key puts shown groups first (rank 0) and then orders by raw handle
                // value; with shown = {0x20}, group 0x20 keys to (0, 32) and 0x10 to (1, 16), so
                // 0x20 sorts first.
                int rank = shown.Contains(g) ? 0 : 1;
                return new Tuple<int, long>(rank, g.ToInt64());
            }
        }

        [Serializable]
        internal sealed partial class GroupSlotFilter : FSharpFunc<SlotKey, bool>
        {
            /// <summary>
            /// The group handle captured by this predicate over SlotKey.
            /// </summary>
            public IntPtr group;

            internal GroupSlotFilter(IntPtr group)
            {
                this.group = group;
            }
        }

        /// <summary>
        /// Builds the (SlotKey, window) list for one group, using context captured at construction:
        /// excluded windows, a Place lookup, the previous assignment map, the shared and shown
        /// sets, the optional current desktop and each window's memberships.
        /// </summary>
        [Serializable]
        internal sealed class SlotAssigner : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpList<Tuple<SlotKey, IntPtr>>>
        {
            public FSharpSet<IntPtr> excluded;
            public FSharpFunc<IntPtr, Place> placeOf;
            public FSharpMap<IntPtr, SlotKey> previous;
            public FSharpSet<IntPtr> shared;
            public FSharpSet<IntPtr> shown;
            public FSharpOption<Guid> current;
            public FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships;

            internal SlotAssigner(FSharpSet<IntPtr> excluded, FSharpFunc<IntPtr, Place> placeOf, FSharpMap<IntPtr, SlotKey> previous, FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpOption<Guid> current, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships)
            {
                this.excluded = excluded;
                this.placeOf = placeOf;
                this.previous = previous;
                this.shared = shared;
                this.shown = shown;
                this.current = current;
                this.memberships = memberships;
            }

            public override FSharpList<Tuple<SlotKey, IntPtr>> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> groupAndMembers)
            {
                IntPtr group = groupAndMembers.Item1;
                // Duplicates are removed before exclusion, so each remaining member is handled
                // once per group.
                FSharpList<IntPtr> members = ListModule.Filter<IntPtr>(new NotExcludedFilter(excluded), ListModule.Distinct(groupAndMembers.Item2));

                // Windows that are not shared and have exactly one membership get individual keys
                // from GroupSlotMapper. Because Choose is used, that mapper may drop a window by
                // returning None.
                FSharpList<Tuple<SlotKey, IntPtr>> singles = ListModule.Choose<IntPtr, Tuple<SlotKey, IntPtr>>(
                    new GroupSlotMapper(placeOf, previous, group),
                    ListModule.Filter<IntPtr>(new SingleMembershipFilter(shared, memberships), members));

                SlotKey sharedKey;
                // An F# None option is null from C#, so this branch runs when no current desktop
                // is known.
                if (current == null)
                {
                    // With no current desktop, the key is the first shared member's key that
                    // PreviousGroupFinder picks from the previous map, or the group on
                    // sharedDesktop if none is found.
                    sharedKey = OptionModule.DefaultValue<SlotKey>(
                        new SlotKey(group, sharedDesktop),
                        ListModule.TryPick<IntPtr, SlotKey>(
                            new PreviousGroupFinder(previous, group),
                            ListModule.Filter<IntPtr>(new SharedSetContains(shared), members)));
                }
                else if (ListModule.Exists<Tuple<SlotKey, IntPtr>>(new GuidMatchPredicate(current.Value), singles))
                {
                    // A current desktop is known and at least one single-membership entry matches
                    // it, so the shared windows join that desktop's slot.
                    sharedKey = new SlotKey(group, current.Value);
                }
                else
                {
                    // With a current desktop but no matching single entry, the shared windows go
                    // to the sharedDesktop slot.
                    sharedKey = new SlotKey(group, sharedDesktop);
                }

                // The result lists single-membership entries first, then every window that
                // GroupMembershipFilter accepts, each paired with the one sharedKey.
                return Operators.op_Append(
                    singles,
                    ListModule.Map<IntPtr, Tuple<SlotKey, IntPtr>>(
                        new SharedKeyWithHandle(sharedKey),
                        ListModule.Filter<IntPtr>(new GroupMembershipFilter(shared, shown, memberships, group), members)));
            }
        }

        [Serializable]
        internal sealed class NotExcludedFilter : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> excluded;

            internal NotExcludedFilter(FSharpSet<IntPtr> excluded)
            {
                this.excluded = excluded;
            }

            public override bool Invoke(IntPtr h)
            {
                // Keeps only windows absent from the excluded set.
                return !excluded.Contains(h);
            }
        }

        [Serializable]
        internal sealed class SingleMembershipFilter : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;
            public FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships;

            internal SingleMembershipFilter(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships)
            {
                this.shared = shared;
                this.memberships = memberships;
            }

            public override bool Invoke(IntPtr h)
            {
                // && stops before the lookup for shared windows, but every other window must have
                // an entry in memberships, or the FSharpMap indexer throws KeyNotFoundException.
                return !shared.Contains(h) && memberships[h].Length == 1;
            }
        }

        [Serializable]
        internal sealed partial class GroupSlotMapper : FSharpFunc<IntPtr, FSharpOption<Tuple<SlotKey, IntPtr>>>
        {
            /// <summary>
            /// Context captured for mapping a window to an optional individual slot in this group:
            /// its Place lookup, the previous assignments and the group handle.
            /// </summary>
            public FSharpFunc<IntPtr, Place> placeOf;
            public FSharpMap<IntPtr, SlotKey> previous;
            public IntPtr group;

            internal GroupSlotMapper(FSharpFunc<IntPtr, Place> placeOf, FSharpMap<IntPtr, SlotKey> previous, IntPtr group)
            {
                this.placeOf = placeOf;
                this.previous = previous;
                this.group = group;
            }
        }
    }
}
