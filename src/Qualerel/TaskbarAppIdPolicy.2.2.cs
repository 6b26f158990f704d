using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {


        [Serializable]
        internal sealed class PairsByGroup : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, IntPtr>>>
        {
            internal PairsByGroup()
            {
            }

            public override FSharpList<Tuple<IntPtr, IntPtr>> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> groupAndMembers)
            {
                IntPtr group = groupAndMembers.Item1;
                FSharpList<IntPtr> members = groupAndMembers.Item2;
                // Duplicate members are dropped before pairing, so each (window, group) pair
                // appears once per group.
                return ListModule.Map<IntPtr, Tuple<IntPtr, IntPtr>>(new PairWithGroup(group), ListModule.Distinct(members));
            }

            internal static readonly PairsByGroup Instance = new PairsByGroup();
        }


        [Serializable]
        internal sealed class FirstItem : FSharpFunc<Tuple<IntPtr, IntPtr>, IntPtr>
        {
            internal FirstItem()
            {
            }

            /// <summary>
            /// Returns the window handle, which is the first element of a (window, group) pair.
            /// </summary>
            public override IntPtr Invoke(Tuple<IntPtr, IntPtr> pair)
            {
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

            /// <summary>
            /// Despite its name, this returns Item2, which is the group handle of a (window, group)
            /// pair.
            /// </summary>
            public override IntPtr Invoke(Tuple<IntPtr, IntPtr> pair)
            {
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
                // Shown groups sort ahead of hidden ones, and ties break on the raw handle value.
                // For example, shown handle 0x500 gives (0, 1280), which orders before hidden
                // handle 0x100 at (1, 256).
                int rank = shown.Contains(g) ? 0 : 1;
                return new Tuple<int, long>(rank, g.ToInt64());
            }
        }

        [Serializable]
        internal sealed partial class GroupSlotFilter : FSharpFunc<SlotKey, bool>
        {
            public IntPtr group;

            internal GroupSlotFilter(IntPtr group)
            {
                this.group = group;
            }

          public override bool Invoke(SlotKey key)
          {
              return key.groupHandle == group;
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
                // The memberships indexer throws KeyNotFoundException for a handle with no entry,
                // so every member that is not in the shared set needs an entry in memberships. A
                // window listed in two or more groups is not treated as a single.
                return !shared.Contains(h) && memberships[h].Length == 1;
            }
        }

        [Serializable]
        internal sealed partial class GroupSlotMapper : FSharpFunc<IntPtr, FSharpOption<Tuple<SlotKey, IntPtr>>>
        {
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
