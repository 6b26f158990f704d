using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{

    public static partial class TaskbarAppIdPolicy
    {
        public abstract partial class Place : IEquatable<Place>, IStructuralEquatable, IComparable<Place>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Comparer-based equality applies only between Places. Any other type, or null, is
            /// unequal.
            /// </summary>
            public bool Equals(object? obj, IEqualityComparer comp)
            {
                if(obj is Place otherObj)
                {
                    return Equals(otherObj, comp);
                }
                return false;
            }

            public bool Equals(Place? obj)
            {
                if(this != null)
                {
                    if(obj != null)
                    {
                        // Tags are compared first, so an OnDesktop never equals an _Unknown. The
                        // values match Tags.OnDesktop = 0 and Tags.Unknown = 1.
                        int num = this switch
                        {
                            _Unknown _ => 1,
                            _ => 0,
                        };
                        int num2 = obj switch
                        {
                            _Unknown _ => 1,
                            _ => 0,
                        };
                        if(num != num2)
                        {
                            return false;
                        }
                        if(this is OnDesktop onDesktop)
                        {
                            // The cast relies on the tag check above, which has already shown that
                            // obj is not an _Unknown.
                            OnDesktop onDesktop2 = (OnDesktop)obj;
                            return onDesktop.item.Equals(onDesktop2.item);
                        }
                        // All _Unknown instances are equal to each other, since they carry no
                        // data.
                        return true;
                    }
                    return false;
                }
                // A null Place equals only another null.
                return obj == null;
            }

            public sealed override bool Equals(object? obj)
            {
                if(obj is Place otherObj)
                {
                    return Equals(otherObj);
                }
                return false;
            }

            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(OnDesktopDebugView))]
            public class OnDesktop : Place
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Guid item;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Place))]
                [DebuggerNonUserCode]
                internal OnDesktop(Guid item)
                    : base()
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public Guid Item => item;
            }

            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(UnknownDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _Unknown : Place
            {
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Place))]
                internal _Unknown()
                    : base()
                {
                }
            }
            [SpecialName]
            internal class OnDesktopDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal OnDesktop _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Place))]
                public OnDesktopDebugView(OnDesktop obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public Guid Item => _obj.item;
            }
            [SpecialName]
            internal class UnknownDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _Unknown _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Place))]
                public UnknownDebugView(_Unknown obj)
                {
                    _obj = obj;
                }
            }

            public static class Tags
            {
                public const int OnDesktop = 0;

                public const int Unknown = 1;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class SlotKey : IEquatable<SlotKey>, IStructuralEquatable, IComparable<SlotKey>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal nint groupHandle;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Guid desktopId;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public nint group
            {
                [DebuggerNonUserCode]
                get
                {
                    return groupHandle;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Guid desktop
            {
                [DebuggerNonUserCode]
                get
                {
                    return desktopId;
                }
            }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotKey))]
            public SlotKey(nint group, Guid desktop)
            {
                groupHandle = group;
                desktopId = desktop;
            }

            public override string ToString()
            {
                // %+A prints the record with its field names, which makes this useful for logging
                // and debugging.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SlotKey, string>, Unit, string, string, SlotKey>("%+A")).Invoke(this);
            }

            /// <summary>
            /// obj must be a SlotKey. Any other type throws InvalidCastException before the
            /// comparison runs.
            /// </summary>
            public int CompareTo(object? obj)
            {
                return CompareTo((SlotKey)obj);
            }

            /// <summary>
            /// The hash uses the F# generic equality comparer, so it stays consistent with the
            /// structural Equals below.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object? obj, IEqualityComparer comp)
            {
                if(obj is SlotKey otherObj)
                {
                    return Equals(otherObj, comp);
                }
                return false;
            }

            public sealed override bool Equals(object? obj)
            {
                if(obj is SlotKey otherObj)
                {
                    return Equals(otherObj);
                }
                return false;
            }
        }

        [Serializable]
        internal sealed class GroupPairMapper : FSharpFunc<Tuple<nint, FSharpList<nint>>, FSharpList<Tuple<nint, nint>>>
        {
            [DebuggerNonUserCode]
            internal GroupPairMapper()
            {
            }

            public override FSharpList<Tuple<nint, nint>> Invoke(Tuple<nint, FSharpList<nint>> tupledArg)
            {
                nint group = tupledArg.Item1;
                FSharpList<nint> handles = tupledArg.Item2;
                // Duplicate handles within one group yield a single (handle, group) pair. A window
                // counts once per group when memberships are built.
                return ListModule.Map(new PairWithGroup(group), ListModule.Distinct(handles));
            }

            internal static readonly GroupPairMapper Instance = new GroupPairMapper();
        }

        [Serializable]
        internal sealed class PairWithGroup : FSharpFunc<nint, Tuple<nint, nint>>
        {
            public nint Group;

            [DebuggerNonUserCode]
            internal PairWithGroup(nint group)
            {
                this.Group = group;
            }

            /// <summary>
            /// The pair is ordered (handle, group), with the window first. TakeFirstHandle and
            /// PairFirstSelector read it in that layout.
            /// </summary>
            public override Tuple<nint, nint> Invoke(nint h)
            {
                return new Tuple<nint, nint>(h, Group);
            }
        }

        [Serializable]
        internal sealed class TakeFirstHandle : FSharpFunc<Tuple<nint, nint>, nint>
        {
            [DebuggerNonUserCode]
            internal TakeFirstHandle()
            {
            }

            public override nint Invoke(Tuple<nint, nint> tupledArg)
            {
                // Item1 is the window handle of a (handle, group) pair.
                return tupledArg.Item1;
            }

            internal static readonly TakeFirstHandle Instance = new TakeFirstHandle();
        }

        [Serializable]
        internal sealed class PairFirstSelector : FSharpFunc<Tuple<nint, nint>, nint>
        {
            [DebuggerNonUserCode]
            internal PairFirstSelector()
            {
            }

            public override nint Invoke(Tuple<nint, nint> tupledArg)
            {
                // This returns Item2, the group handle of a (handle, group) pair, not the first
                // item.
                return tupledArg.Item2;
            }

            internal static readonly PairFirstSelector Instance = new PairFirstSelector();
        }

        [Serializable]
        internal sealed class SharedOrderComparer : FSharpFunc<nint, Tuple<int, long>>
        {
            public FSharpSet<nint> shown;

            [DebuggerNonUserCode]
            internal SharedOrderComparer(FSharpSet<nint> shown)
            {
                this.shown = shown;
            }

            /// <summary>
            /// Sort key is (0 if the group is shown else 1, group handle). Shown groups come first,
            /// and ties are ordered by handle so the order is stable. Example: shown = {20}, groups
            /// 10 and 20 give (1,10) and (0,20), so group 20 sorts first.
            /// </summary>
            public override Tuple<int, long> Invoke(nint g)
            {
                int order = (shown.Contains(g) ? 0 : 1);
                return new Tuple<int, long>(order, g);
            }
        }

        [Serializable]
        internal sealed partial class InGroupPredicate : FSharpFunc<SlotKey, bool>
        {
            public nint group;

            [DebuggerNonUserCode]
            internal InGroupPredicate(nint group)
            {
                this.group = group;
            }

            public override bool Invoke(SlotKey key)
            {
                return key.groupHandle == group;
            }
        }

        /// <summary>
        /// Captures the inputs shared by every group's assignment so that Invoke can be mapped over
        /// the groups.
        /// </summary>
        [Serializable]
        internal sealed class SlotAssignment : FSharpFunc<Tuple<nint, FSharpList<nint>>, FSharpList<Tuple<SlotKey, nint>>>
        {
            public FSharpSet<nint> excluded;

            public FSharpFunc<nint, Place> placeOf;

            public FSharpMap<nint, SlotKey> previous;

            public FSharpSet<nint> shared;

            public FSharpSet<nint> shown;

            public FSharpOption<Guid> current;

            public FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships;

            [DebuggerNonUserCode]
            internal SlotAssignment(FSharpSet<nint> excluded, FSharpFunc<nint, Place> placeOf, FSharpMap<nint, SlotKey> previous, FSharpSet<nint> shared, FSharpSet<nint> shown, FSharpOption<Guid> current, FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships)
            {
                this.excluded = excluded;
                this.placeOf = placeOf;
                this.previous = previous;
                this.shared = shared;
                this.shown = shown;
                this.current = current;
                this.memberships = memberships;
            }

            /// <summary>
            /// Runs once per (group, window handles) entry. It returns (slot, window) pairs for
            /// that group.
            /// </summary>
            public override FSharpList<Tuple<SlotKey, nint>> Invoke(Tuple<nint, FSharpList<nint>> tupledArg)
            {
                nint group = tupledArg.Item1;
                FSharpList<nint> handles = tupledArg.Item2;
                // Duplicates are dropped before the excluded windows are removed, so a window
                // listed twice is assigned at most once per group.
                FSharpList<nint> kept = ListModule.Filter(new NotExcludedPredicate(excluded), ListModule.Distinct(handles));
                // Only windows that are not shared and have exactly one membership get their own
                // slot. Choose drops any window for which SlotKeyForWindow returns None, so those
                // windows get no entry at all.
                FSharpList<Tuple<SlotKey, nint>> choices = ListModule.Choose(new PreviousSlotMatcher(placeOf, previous, group), ListModule.Filter(new SoleMembershipPredicate(shared, memberships), kept));
                SlotKey sharedKey;
                if (current == null)
                {
                    // With no current desktop (a null FSharpOption means None), the shared slot
                    // reuses the earlier slot of the first shared window, in list order, that
                    // PreviousSlotFinder accepts for this group. Otherwise it falls back to
                    // sharedDesktop.
                    sharedKey = OptionModule.DefaultValue(new SlotKey(group, sharedDesktop), ListModule.TryPick(new PreviousSlotFinder(previous, group), ListModule.Filter(new SharedPredicate(shared), kept)));
                }
                else if (ListModule.Exists(new SameDesktopPredicate(current.Value), choices))
                {
                    sharedKey = new SlotKey(group, current.Value);
                }
                else
                {
                    sharedKey = new SlotKey(group, sharedDesktop);
                }
                // Own-slot choices come first in the result, followed by the windows that
                // NeedsSharedSlotPredicate selects, all under the single sharedKey. Shared windows
                // that it rejects get no entry here.
                return Operators.op_Append(choices, ListModule.Map(new PairWithSharedKey(sharedKey), ListModule.Filter(new NeedsSharedSlotPredicate(shared, shown, memberships, group), kept)));
            }
        }

        [Serializable]
        internal sealed class NotExcludedPredicate : FSharpFunc<nint, bool>
        {
            public FSharpSet<nint> excluded;

            [DebuggerNonUserCode]
            internal NotExcludedPredicate(FSharpSet<nint> excluded)
            {
                this.excluded = excluded;
            }

            public override bool Invoke(nint h)
            {
                // Windows in the excluded set never receive a slot from this group.
                return !excluded.Contains(h);
            }
        }

        [Serializable]
        internal sealed class SoleMembershipPredicate : FSharpFunc<nint, bool>
        {
            public FSharpSet<nint> shared;

            public FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships;

            [DebuggerNonUserCode]
            internal SoleMembershipPredicate(FSharpSet<nint> shared, FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships)
            {
                this.shared = shared;
                this.memberships = memberships;
            }

            /// <summary>
            /// True for a window that has its own slot, meaning it is not shared and belongs to
            /// exactly one group.
            /// </summary>
            public override bool Invoke(nint h)
            {
                if (!shared.Contains(h))
                {
                    // The F# Map indexer throws KeyNotFoundException for a missing key. So every
                    // non-shared handle reaching here must have an entry in memberships. Shared
                    // handles return before the lookup.
                    return memberships[h].Length == 1;
                }
                return false;
            }
        }

        [Serializable]
        internal sealed class PreviousSlotMatcher : FSharpFunc<nint, FSharpOption<Tuple<SlotKey, nint>>>
        {
            public FSharpFunc<nint, Place> placeOf;

            public FSharpMap<nint, SlotKey> previous;

            public nint group;

            [DebuggerNonUserCode]
            internal PreviousSlotMatcher(FSharpFunc<nint, Place> placeOf, FSharpMap<nint, SlotKey> previous, nint group)
            {
                this.placeOf = placeOf;
                this.previous = previous;
                this.group = group;
            }

            /// <summary>
            /// The earlier slot comes from SlotKeyForWindow. When it yields a slot, the slot is
            /// paired as (slot, window) to match the SlotAssignment output.
            /// </summary>
            public override FSharpOption<Tuple<SlotKey, nint>> Invoke(nint h)
            {
                return OptionModule.Map(new PairSlotWithHandle(h), SlotKeyForWindow(placeOf, previous, group, h));
            }
        }

        [Serializable]
        internal sealed class PairSlotWithHandle : FSharpFunc<SlotKey, Tuple<SlotKey, nint>>
        {
            public nint Handle;

            [DebuggerNonUserCode]
            internal PairSlotWithHandle(nint handle)
            {
                this.Handle = handle;
            }

            public override Tuple<SlotKey, nint> Invoke(SlotKey key)
            {
                return new Tuple<SlotKey, nint>(key, Handle);
            }
        }

        [Serializable]
        internal sealed class SameDesktopPredicate : FSharpFunc<Tuple<SlotKey, nint>, bool>
        {
            public Guid Desktop;

            [DebuggerNonUserCode]
            internal SameDesktopPredicate(Guid desktop)
            {
                this.Desktop = desktop;
            }

            /// <summary>
            /// Only the slot's desktop is compared, using F# generic equality. The window handle is
            /// ignored.
            /// </summary>
            public override bool Invoke(Tuple<SlotKey, nint> tupledArg)
            {
                SlotKey key = tupledArg.Item1;
                nint handle = tupledArg.Item2;
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(key.desktop, Desktop);
            }
        }

        [Serializable]
        internal sealed class SharedPredicate : FSharpFunc<nint, bool>
        {
            public FSharpSet<nint> shared;

            [DebuggerNonUserCode]
            internal SharedPredicate(FSharpSet<nint> shared)
            {
                this.shared = shared;
            }

            public override bool Invoke(nint value)
            {
                return shared.Contains(value);
            }
        }

        [Serializable]
        internal sealed class PreviousSlotFinder : FSharpFunc<nint, FSharpOption<SlotKey>>
        {
            public FSharpMap<nint, SlotKey> previous;

            public nint group;

            [DebuggerNonUserCode]
            internal PreviousSlotFinder(FSharpMap<nint, SlotKey> previous, nint group)
            {
                this.previous = previous;
                this.group = group;
            }

            public override FSharpOption<SlotKey> Invoke(nint h)
            {
                // An earlier slot counts only if SameGroupSlotPredicate, built with this group,
                // accepts it. A window with no earlier entry gives None.
                return OptionModule.Filter(new SameGroupSlotPredicate(group), previous.TryFind(h));
            }
        }

        [Serializable]
        internal sealed partial class SameGroupSlotPredicate : FSharpFunc<SlotKey, bool>
        {
            public nint group;

            [DebuggerNonUserCode]
            internal SameGroupSlotPredicate(nint group)
            {
                this.group = group;
            }

            public override bool Invoke(SlotKey key)
            {
                return key.groupHandle == group;
            }
        }

        [Serializable]
        internal sealed partial class NeedsSharedSlotPredicate : FSharpFunc<nint, bool>
        {
            public FSharpSet<nint> shared;

            public FSharpSet<nint> shown;

            public FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships;

            public nint group;

            [DebuggerNonUserCode]
            internal NeedsSharedSlotPredicate(FSharpSet<nint> shared, FSharpSet<nint> shown, FSharpMap<nint, FSharpList<Tuple<nint, nint>>> memberships, nint group)
            {
                this.shared = shared;
                this.shown = shown;
                this.memberships = memberships;
                this.group = group;
            }

            /// <summary>
            /// A window that is shared or sits in more than one group takes the shared slot of the one
            /// group PickPrimaryWindow chooses for it.
            /// </summary>
            public override bool Invoke(nint h)
            {
                return (shared.Contains(h) || memberships[h].Length != 1) && PickPrimaryWindow(shown, memberships, h) == group;
            }
        }

        [Serializable]
        internal sealed class PairWithSharedKey : FSharpFunc<nint, Tuple<SlotKey, nint>>
        {
            public SlotKey sharedKey;

            [DebuggerNonUserCode]
            internal PairWithSharedKey(SlotKey sharedKey)
            {
                this.sharedKey = sharedKey;
            }

            /// <summary>
            /// Every shared window of the group gets the same key. That way each group has one
            /// common shared slot.
            /// </summary>
            public override Tuple<SlotKey, nint> Invoke(nint h)
            {
                return new Tuple<SlotKey, nint>(sharedKey, h);
            }
        }

        [Serializable]
        internal sealed partial class SlotKeyExtractor : FSharpFunc<Tuple<SlotKey, IntPtr>, SlotKey>
        {
            [DebuggerNonUserCode]
            internal SlotKeyExtractor()
            {
            }
        }
    }
}
