/*
 * Provides the closures and record types for assigning windows to taskbar slots. Window handles
 * are paired with a SlotKey: GroupSlotMapper pairs each handle with the key computed for it, and
 * SharedKeyWithHandle gives all handles one fixed key. Those pairs can be filtered by desktop
 * Guid, by membership in a shared handle set, or by a key recorded earlier for the same group.
 * SlotHandlesSelector reduces a key with its pairs to the key with a plain handle list, which is
 * the shape RefusedGroupPredicate and GroupHandlesSelector take. Slot holds an AppUserModelID and
 * the member it was chosen from, and Step is a two-case union that either stamps a window with an
 * id or restores it.
 */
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
            /// <summary>
            /// Gets an optional slot key for one handle from SlotKeyFor, using the captured place
            /// lookup, the previous key map and the group, then pairs the key with the handle. A
            /// None result stays None, so a caller can skip handles that get no key.
            /// </summary>
            public override FSharpOption<Tuple<SlotKey, IntPtr>> Invoke(IntPtr h)
            {
                FSharpFunc<IntPtr, Place> placeOf = this.placeOf;
                FSharpMap<IntPtr, SlotKey> previous = this.previous;
                IntPtr group = this.group;
                // OptionModule.Map runs KeyWithHandle only on Some, so Some k becomes Some (k, h)
                // and None passes through unchanged.
                return OptionModule.Map(new KeyWithHandle(h), SlotKeyFor(placeOf, previous, group, h));
            }
        }

        /// <summary>
        /// Closure that holds one handle and attaches it to whatever key it is given. This turns an
        /// optional key into an optional (key, handle) pair without a lambda for each handle.
        /// </summary>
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
                return new Tuple<SlotKey, IntPtr>(key, h);
            }
        }

        /// <summary>
        /// Predicate over (key, handle) pairs that keeps a pair when the key belongs to the
        /// captured desktop.
        /// </summary>
        [Serializable]
        internal sealed class GuidMatchPredicate : FSharpFunc<Tuple<SlotKey, IntPtr>, bool>
        {
            public Guid TargetGuid;

            [DebuggerNonUserCode]
            internal GuidMatchPredicate(Guid d)
            {
                this.TargetGuid = d;
            }

            /// <summary>
            /// Only Item1's desktopId is compared. The handle in Item2 is read but plays no part in
            /// the result.
            /// </summary>
            public override bool Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                SlotKey x = tupledArg.Item1;
                IntPtr item = tupledArg.Item2;
                // F# generic equality compares the two Guids by value, so equal Guids from
                // different sources still match.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(x.desktopId, TargetGuid);
            }
        }

        /// <summary>
        /// Membership test of a handle against a captured FSharpSet. F# sets are immutable, so the
        /// answer for a given handle does not change while this instance is kept.
        /// </summary>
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
                return shared.Contains(value);
            }
        }

        /// <summary>
        /// For one handle, finds the key recorded for it in the earlier map, but only when that key
        /// passes the group check for the captured group.
        /// </summary>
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
                // TryFind gives None for a handle absent from previous. Filter then turns Some key
                // into None when SameGroupPredicate rejects it, so only an earlier key accepted
                // for this group survives.
                return OptionModule.Filter<SlotKey>(new SameGroupPredicate(group), previous.TryFind(h));
            }
        }

        [Serializable]
        internal sealed partial class SameGroupPredicate : FSharpFunc<SlotKey, bool>
        {
            /// <summary>
            /// Group handle that this predicate tests slot keys against.
            /// </summary>
            public IntPtr group;

            [DebuggerNonUserCode]
            internal SameGroupPredicate(IntPtr group)
            {
                this.group = group;
            }
        }

        [Serializable]
        internal sealed partial class GroupMembershipFilter : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Captured set of shared handles.
            /// </summary>
            public FSharpSet<IntPtr> shared;

            /// <summary>
            /// Captured set of shown handles.
            /// </summary>
            public FSharpSet<IntPtr> shown;

            /// <summary>
            /// Captured map from a handle to a list of handle pairs, held with the two sets for the
            /// filter's test.
            /// </summary>
            public FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships;

            /// <summary>
            /// Group handle the filter is built for.
            /// </summary>
            public IntPtr group;

            [DebuggerNonUserCode]
            internal GroupMembershipFilter(FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships, IntPtr group)
            {
                this.shared = shared;
                this.shown = shown;
                this.memberships = memberships;
                this.group = group;
            }
        }

        /// <summary>
        /// Pairs every handle with the same captured key, so mapping it over a list puts all those
        /// handles under one slot key. For example, key k over [A; B] gives [(k, A); (k, B)].
        /// </summary>
        [Serializable]
        internal sealed class SharedKeyWithHandle : FSharpFunc<IntPtr, Tuple<SlotKey, IntPtr>>
        {
            public SlotKey sharedKey;

            [DebuggerNonUserCode]
            internal SharedKeyWithHandle(SlotKey sharedKey)
            {
                this.sharedKey = sharedKey;
            }

            public override Tuple<SlotKey, IntPtr> Invoke(IntPtr h)
            {
                return new Tuple<SlotKey, IntPtr>(sharedKey, h);
            }
        }

        /// <summary>
        /// Projects the key out of a (key, handle) pair. It captures nothing, so the one static
        /// Instance is reused instead of allocating a closure per use.
        /// </summary>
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
                return tupledArg.Item1;
            }
        }

        /// <summary>
        /// Turns a key with its list of (key, handle) pairs into the key with just the handles,
        /// keeping list order. For example, (k, [(k, A); (k, B)]) becomes (k, [A; B]). The keys
        /// inside the pairs are dropped without checking that they equal the outer key.
        /// </summary>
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
                // ListModule.Map builds a new list of the same length, and an empty pair list
                // gives an empty handle list.
                return new Tuple<SlotKey, FSharpList<IntPtr>>(item, ListModule.Map<Tuple<SlotKey, IntPtr>, IntPtr>(HandleOfPairSelector.Instance, item2));
            }
        }

        /// <summary>
        /// Projects the handle out of a (key, handle) pair. It has no state, so the shared Instance
        /// serves every call, including SlotHandlesSelector's.
        /// </summary>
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
                return tupledArg.Item2;
            }
        }

        /// <summary>
        /// Keeps a key and its handle list unless that exact set of handles was recorded as
        /// refused.
        /// </summary>
        [Serializable]
        internal sealed class RefusedGroupPredicate : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, bool>
        {
            public FSharpSet<FSharpSet<IntPtr>> refused;

            [DebuggerNonUserCode]
            internal RefusedGroupPredicate(FSharpSet<FSharpSet<IntPtr>> refused)
            {
                this.refused = refused;
            }

            public override bool Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Building a set discards order and duplicates, so [B; A; A] matches a refused
                // entry {A; B}, while a subset such as {A} does not. The slot key is not
                // consulted, so the same handles under any key get the same answer.
                return !refused.Contains(new FSharpSet<IntPtr>(item2));
            }
        }

        /// <summary>One slot: its AppUserModelID plus the member the id was chosen from.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class Slot : IEquatable<Slot>, IStructuralEquatable, IComparable<Slot>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backing field returned by the id property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string slotId;

            /// <summary>
            /// Backing field returned by the leader property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IntPtr slotLeader;

            /// <summary>The group's AppUserModelID.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string id
            {
                [DebuggerNonUserCode]
                get
                {
                    return slotId;
                }
            }

            /// <summary>The member the id was chosen from.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public IntPtr leader
            {
                [DebuggerNonUserCode]
                get
                {
                    return slotLeader;
                }
            }

            /// <summary>
            /// Stores both values exactly as given. Neither the id nor the handle is checked here.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Slot))]
            public Slot(string id, IntPtr leader)
            {
                this.slotId = id;
                this.slotLeader = leader;
            }

            public override string ToString()
            {
                // The "%+A" format prints the record with its field names and values through F#
                // structured formatting.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Slot, string>, Unit, string, string, Slot>("%+A")).Invoke(this);
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object that is not a Slot, whereas
            /// Equals(object) returns false in that case.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Slot)obj);
            }

            public sealed override int GetHashCode()
            {
                // Hashes through the structural path with F#'s generic equality comparer, so the
                // hash follows the same field values that equality compares.
                return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Any object that is not a Slot, null included, is unequal rather than an error.
                if (!(obj is Slot slot))
                {
                    return false;
                }
                return Equals(slot, comp);
            }

            public sealed override bool Equals(object obj)
            {
                if (!(obj is Slot slot))
                {
                    return false;
                }
                // Delegates to the typed Equals(Slot) for field-wise comparison.
                return Equals(slot);
            }
        }

        /// <summary>
        /// One step for a window: stamp it with an id, or restore it.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class Step : IEquatable<Step>, IStructuralEquatable, IComparable<Step>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Integer case tags that match the Tag property: 0 for Apply and 1 for Restore.
            /// </summary>
            public static class Tags
            {
                public const int Apply = 0;

                public const int Restore = 1;
            }

            /// <summary>
            /// Apply case: Item1 is the window handle and Item2 is the AppUserModelID string to
            /// stamp on it.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ApplyDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Apply : Step
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly IntPtr item1;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item2;

                /// <summary>
                /// Internal, so outside this assembly an Apply is only made through Step.NewApply.
                /// </summary>
                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Step))]
                internal Apply(IntPtr item1, string item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public IntPtr Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public string Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
            }

            /// <summary>
            /// Restore case: it carries only the window handle, with no id.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(RestoreDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Restore : Step
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly IntPtr item;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Step))]
                internal Restore(IntPtr item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public IntPtr Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy that shows an Apply's hidden backing fields as Item1 and Item2.
            /// </summary>
            [SpecialName]
            internal class ApplyDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Apply _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Step))]
                public ApplyDebugView(Apply obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public IntPtr Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public string Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy that shows a Restore's hidden backing field as Item.
            /// </summary>
            [SpecialName]
            internal class RestoreDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Restore _obj;

                [DebuggerNonUserCode]
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Step))]
                public RestoreDebugView(Restore obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public IntPtr Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }

            /// <summary>
            /// The internal constructor keeps the union closed, so outside this assembly no type
            /// beyond Apply and Restore can derive from Step.
            /// </summary>
            [DebuggerNonUserCode]
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Step))]
            internal Step()
            {
            }

            /// <summary>
            /// Factory for the Apply case, pairing a window handle with the id to give it.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            public static Step NewApply(IntPtr item1, string item2)
            {
                return new Apply(item1, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsApply
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Apply;
                }
            }

            /// <summary>
            /// Factory for the Restore case for one window handle.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            public static Step NewRestore(IntPtr item)
            {
                return new Restore(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRestore
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Restore;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    // Only Restore is tested explicitly. Every other Step reports 0, which is
                    // Apply because those are the two cases.
                    if (this is Restore)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                // The "%+0.8A" format renders the value through F# structured printing for the
                // DebuggerDisplay string.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Step, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException for a non-Step argument before any
                // comparison runs.
                return CompareTo((Step)obj);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // A non-Step or null argument yields false.
                if (!(obj is Step step))
                {
                    return false;
                }
                return Equals(step, comp);
            }

            public sealed override int GetHashCode()
            {
                // Uses the structural hash with F#'s generic equality comparer, so equal cases
                // with equal fields hash alike.
                return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public sealed override bool Equals(object obj)
            {
                if (!(obj is Step step))
                {
                    return false;
                }
                return Equals(step);
            }

            public override string ToString()
            {
                // Prints the case name and its fields with "%+A".
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Step, string>, Unit, string, string, Step>("%+A")).Invoke(this);
            }
        }

        [Serializable]
        internal sealed partial class SlotAssigner2 : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, Slot>
        {
            /// <summary>
            /// Two-argument closure from a slot key and its handle list to a Slot. This field holds
            /// the unit-to-string function kept for producing id strings.
            /// </summary>
            public FSharpFunc<Unit, string> newId;

            /// <summary>
            /// Earlier Slot for each key, captured alongside newId for the assignment.
            /// </summary>
            public FSharpMap<SlotKey, Slot> previous;

            [DebuggerNonUserCode]
            internal SlotAssigner2(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, Slot> previous)
            {
                this.newId = newId;
                this.previous = previous;
            }
        }

        [Serializable]
        internal sealed partial class GroupHandlesSelector : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<IntPtr>>
        {
            /// <summary>
            /// A plain constructor with no static Instance, so each use allocates its own closure.
            /// </summary>
            [DebuggerNonUserCode]
            internal GroupHandlesSelector()
            {
            }

            /// <summary>
            /// Drops the slot key and returns the handle list itself, without copying it.
            /// </summary>
            public override FSharpList<IntPtr> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                return tupledArg.Item2;
            }
        }
}
}
