using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Operators = Microsoft.FSharp.Core.Operators;
using OptimizedClosures = Microsoft.FSharp.Core.OptimizedClosures;

namespace Qualerel{

public static partial class TaskbarAppIdPolicy
{
        internal sealed partial class GroupSlotMapper : FSharpFunc<IntPtr, FSharpOption<Tuple<SlotKey, IntPtr>>>
        {
            public override FSharpOption<Tuple<SlotKey, IntPtr>> Invoke(IntPtr h)
            {
                // Captured values are copied to locals before the call so the closure's fields are
                // read once per window.
                FSharpFunc<IntPtr, Place> placeOf = this.placeOf;
                FSharpMap<IntPtr, SlotKey> previous = this.previous;
                IntPtr group = this.group;
                // Resolves the slot for window h within this group; when SlotKeyFor yields none,
                // the window gets no pair and is left out of the group's slots.
                return OptionModule.Map(new KeyWithHandle(h), SlotKeyFor(placeOf, previous, group, h));
            }
        }

        [Serializable]
        internal sealed class KeyWithHandle : FSharpFunc<SlotKey, Tuple<SlotKey, IntPtr>>
        {
            public IntPtr h;

            [DebuggerNonUserCode]
            internal KeyWithHandle(IntPtr h)
            {
                this.h = h;
            }

            public override Tuple<SlotKey, IntPtr> Invoke(SlotKey key)
            {
                // Pairs the resolved key with the window it came from, so later grouping by key
                // still knows the members.
                return new Tuple<SlotKey, IntPtr>(key, h);
            }
        }

        [Serializable]
        internal sealed class GuidMatchPredicate : FSharpFunc<Tuple<SlotKey, IntPtr>, bool>
        {
            /// <summary>
            /// The desktop the pairs are being narrowed to.
            /// </summary>
            public Guid TargetGuid;

            [DebuggerNonUserCode]
            internal GuidMatchPredicate(Guid d)
            {
                this.TargetGuid = d;
            }

            public override bool Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                SlotKey x = tupledArg.Item1;
                IntPtr item = tupledArg.Item2;
                // Matches on the desktop id alone; the handle in the pair is ignored, so every
                // window of a slot on that desktop passes.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(x.desktopId, TargetGuid);
            }
        }

        [Serializable]
        internal sealed class SharedSetContains : FSharpFunc<IntPtr, bool>
        {
            public FSharpSet<IntPtr> shared;

            [DebuggerNonUserCode]
            internal SharedSetContains(FSharpSet<IntPtr> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(IntPtr value)
            {
                // Membership test against the shared window set; a handle absent from the set
                // yields false.
                return shared.Contains(value);
            }
        }

        [Serializable]
        internal sealed class PreviousGroupFinder : FSharpFunc<IntPtr, FSharpOption<SlotKey>>
        {
            public FSharpMap<IntPtr, SlotKey> previous;

            public IntPtr group;

            [DebuggerNonUserCode]
            internal PreviousGroupFinder(FSharpMap<IntPtr, SlotKey> previous, IntPtr group)
            {
                this.previous = previous;
                this.group = group;
            }

            public override FSharpOption<SlotKey> Invoke(IntPtr h)
            {
                // A remembered slot is reused only if it was recorded for this same group; a
                // window that moved to another group falls through as None, so it does not carry
                // its old group's slot across.
                return OptionModule.Filter<SlotKey>(new SameGroupPredicate(group), previous.TryFind(h));
            }
        }

        [Serializable]
        internal sealed partial class SameGroupPredicate : FSharpFunc<SlotKey, bool>
        {
            public IntPtr group;

            [DebuggerNonUserCode]
            internal SameGroupPredicate(IntPtr group)
            {
                this.group = group;
            }

          public override bool Invoke(SlotKey key)
          {
              return key.groupHandle == group;
          }
        }

        [Serializable]
        internal sealed partial class GroupMembershipFilter : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Windows that belong to more than one group.
            /// </summary>
            public FSharpSet<IntPtr> shared;

            /// <summary>
            /// Windows currently shown.
            /// </summary>
            public FSharpSet<IntPtr> shown;

            /// <summary>
            /// For each window, the group-related handle pairs it appears in.
            /// </summary>
            public FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships;

            public IntPtr group;

            [DebuggerNonUserCode]
            internal GroupMembershipFilter(FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships, IntPtr group)
            {
                this.shared = shared;
                this.shown = shown;
                this.memberships = memberships;
                this.group = group;
            }

          public override bool Invoke(IntPtr h)
          {
              return (shared.Contains(h) || memberships[h].Length != 1) && FirstMemberToShow(shown, memberships, h) == group;
          }
        }

        [Serializable]
        internal sealed class SharedKeyWithHandle : FSharpFunc<IntPtr, Tuple<SlotKey, IntPtr>>
        {
            /// <summary>
            /// The one key every handle passed in is paired with.
            /// </summary>
            public SlotKey sharedKey;

            [DebuggerNonUserCode]
            internal SharedKeyWithHandle(SlotKey sharedKey)
            {
                this.sharedKey = sharedKey;
            }

            /// <summary>
            /// Pairs every window with one common key, so all of them fall into a single slot when
            /// the pairs are grouped by key.
            /// </summary>
            public override Tuple<SlotKey, IntPtr> Invoke(IntPtr h)
            {
                return new Tuple<SlotKey, IntPtr>(sharedKey, h);
            }
        }

        [Serializable]
        internal sealed class KeyOfPairSelector : FSharpFunc<Tuple<SlotKey, IntPtr>, SlotKey>
        {
            internal static readonly KeyOfPairSelector Instance = new KeyOfPairSelector();

            [DebuggerNonUserCode]
            internal KeyOfPairSelector()
            {
            }

            public override SlotKey Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                // Key used to group window pairs into slots.
                return tupledArg.Item1;
            }
        }

        [Serializable]
        internal sealed class SlotHandlesSelector : FSharpFunc<Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>>, Tuple<SlotKey, FSharpList<IntPtr>>>
        {
            internal static readonly SlotHandlesSelector Instance = new SlotHandlesSelector();

            [DebuggerNonUserCode]
            internal SlotHandlesSelector()
            {
            }

            public override Tuple<SlotKey, FSharpList<IntPtr>> Invoke(Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<Tuple<SlotKey, IntPtr>> item2 = tupledArg.Item2;
                // Drops the repeated key from each pair, leaving the slot key once with the plain
                // list of its windows; the list keeps the order of the input pairs.
                return new Tuple<SlotKey, FSharpList<IntPtr>>(item, ListModule.Map<Tuple<SlotKey, IntPtr>, IntPtr>(HandleOfPairSelector.Instance, item2));
            }
        }

        [Serializable]
        internal sealed class HandleOfPairSelector : FSharpFunc<Tuple<SlotKey, IntPtr>, IntPtr>
        {
            internal static readonly HandleOfPairSelector Instance = new HandleOfPairSelector();

            [DebuggerNonUserCode]
            internal HandleOfPairSelector()
            {
            }

            public override IntPtr Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                // Recovers the window handle from a slot-window pair.
                return tupledArg.Item2;
            }
        }

        [Serializable]
        internal sealed class RefusedGroupPredicate : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, bool>
        {
            /// <summary>
            /// Window sets already refused as slots, compared as whole sets.
            /// </summary>
            public FSharpSet<FSharpSet<IntPtr>> refused;

            [DebuggerNonUserCode]
            internal RefusedGroupPredicate(FSharpSet<FSharpSet<IntPtr>> refused)
            {
                this.refused = refused;
            }

            /// <summary>
            /// Keeps a slot only when its exact window set is not in the refused collection; a slot
            /// whose members are a subset or superset of a refused set is still kept.
            /// </summary>
            public override bool Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // The handle list is turned into a set before the lookup, so the order of the
                // windows and duplicate handles do not matter: the lists [a; b] and [b; a] both
                // match a refused set {a, b}.
                return !refused.Contains(new FSharpSet<IntPtr>(item2));
            }
        }



        [Serializable]
        internal sealed partial class SlotAssigner2 : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, Slot>
        {
            /// <summary>
            /// Called with unit to produce a new id; each call may return a different value.
            /// </summary>
            public FSharpFunc<Unit, string> newId;

            /// <summary>
            /// Slots from the last pass, keyed by slot, so that an unchanged slot keeps its id.
            /// </summary>
            public FSharpMap<SlotKey, Slot> previous;

            [DebuggerNonUserCode]
            internal SlotAssigner2(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, Slot> previous)
            {
                this.newId = newId;
                this.previous = previous;
            }

          /// <summary>
          /// A slot from the last pass keeps its id and leader; a new slot gets a fresh id and the first
          /// member as its leader.
          /// </summary>
          public override Slot Invoke(SlotKey key, FSharpList<IntPtr> members)
          {
              FSharpOption<Slot> kept = previous.TryFind(key);
              return kept != null ? kept.Value : new Slot(newId.Invoke(null), ListModule.Head(members));
          }
        }

        [Serializable]
        internal sealed partial class GroupHandlesSelector : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<IntPtr>>
        {
            [DebuggerNonUserCode]
            internal GroupHandlesSelector()
            {
            }

            /// <summary>
            /// Drops the slot key and returns the group's window list as it stands.
            /// </summary>
            public override FSharpList<IntPtr> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                return tupledArg.Item2;
            }
        }
}
}
