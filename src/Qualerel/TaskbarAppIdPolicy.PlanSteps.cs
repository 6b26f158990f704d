/*
 * Describes and plans which window handles get an id applied and which are restored. Slot is an F#
 * record that pairs an id string with a leader window handle. Step is a two-case union: Apply
 * holds a handle and the id to give it, and Restore holds only a handle. The other classes are
 * small FSharpFunc closures shaped for F# list pipelines. They project and group key/handle pairs
 * by SlotKey, drop groups whose handle set appears in a refused set, and turn groups into Apply
 * steps. They turn carried handles that are no longer wanted into Restore steps. SlotAssigner
 * reuses the previous slot for a known key and creates one otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class Slot : IEquatable<Slot>, IComparable<Slot>, IComparable, IStructuralEquatable, IStructuralComparable
        {
            /// <summary>
            /// Backing field for the id property, set by the constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string slotId;

            /// <summary>
            /// Backing field for leader; SlotAssigner gives a new slot the first handle of its
            /// member list here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IntPtr leaderHandle;

            /// <summary>
            /// Record field 0, matching the constructor's first argument.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string id
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.slotId;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public IntPtr leader
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.leaderHandle;
                }
            }

            /// <summary>
            /// Stores both values as given, with no checks, so a null id or a zero handle is
            /// accepted.
            /// </summary>
            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Slot))]
            public Slot(string id, IntPtr leader)
            {
                this.slotId = id;
                this.leaderHandle = leader;
            }

            public override string ToString()
            {
                // F# structured "%+A" printing of the record, so the text shows both fields.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Slot, string>, Unit, string, string, Slot>("%+A")).Invoke(this);
            }

            public int CompareTo(object obj)
            {
                // The cast comes before delegating, so an argument of another type throws
                // InvalidCastException instead of giving a result.
                return ((IComparable<Slot>)this).CompareTo((Slot)obj);
            }

            public sealed override int GetHashCode()
            {
                // Hashes through the structural overload with F#'s generic equality comparer, so
                // records that compare equal also hash alike.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Slot y = this;
                // A null or non-Slot argument gives false without reaching the typed comparison.
                Slot slot = obj as Slot;
                if (slot != null)
                {
                    return y.Equals(slot, comp);
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                // Delegates to the typed IEquatable<Slot> Equals; null and non-Slot arguments fall
                // through to false.
                Slot slot = obj as Slot;
                if (slot != null)
                {
                    return ((IEquatable<Slot>)this).Equals(slot);
                }
                return false;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class Step : IEquatable<Step>, IComparable, IComparable<Step>, IStructuralEquatable, IStructuralComparable
        {
            /// <summary>
            /// Integer tags that match the Tag property: Apply is 0 and Restore is 1.
            /// </summary>
            public static class Tags
            {
                public const int Apply = 0;

                public const int Restore = 1;
            }

            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                typeof(Step))]
            [DebuggerNonUserCode]
            internal Step()
            {
            }

            /// <summary>
            /// Factory for the Apply case; item1 is the window handle and item2 the id to set, as
            /// ApplyStepChooser builds it.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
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
            /// Factory for the Restore case, which holds only a window handle; CarriedStepChooser
            /// builds it for carried handles that are not wanted.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static Step NewRestore(IntPtr item)
            {
                return new Restore(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsRestore
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is Restore;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    // Restore yields 1 and every other instance yields 0, which is Apply's tag.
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

            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Supplies the text for the DebuggerDisplay attribute on Step and its cases, using
                // "%+0.8A" formatting.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Step, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Step, string>, Unit, string, string, Step>("%+A")).Invoke(this);
            }

            public int CompareTo(object obj)
            {
                // Same cast-then-delegate pattern as Slot: an argument of another type throws
                // InvalidCastException.
                return ((IComparable<Step>)this).CompareTo((Step)obj);
            }

            public sealed override int GetHashCode()
            {
                // Structural hash with the generic equality comparer, consistent with the
                // structural Equals overloads below.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Step y = this;
                // A null or non-Step argument gives false.
                Step step = obj as Step;
                if (step != null)
                {
                    return y.Equals(step, comp);
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                Step step = obj as Step;
                if (step != null)
                {
                    return ((IEquatable<Step>)this).Equals(step);
                }
                return false;
            }

            /// <summary>
            /// Apply case: a handle paired with the id to put on it; the debugger shows it through
            /// ApplyDebugView.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(ApplyDebugView))]
            public class Apply : Step
            {
                /// <summary>
                /// The window handle the step targets.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly IntPtr item1;

                /// <summary>
                /// The id to apply, taken from the next slot's id in ApplyStepsBuilder.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string item2;

                [DynamicDependency(
                    DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                    typeof(Step))]
                [DebuggerNonUserCode]
                internal Apply(IntPtr item1, string item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public IntPtr Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                public string Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
            }

            /// <summary>
            /// Restore case, holding only the window handle; the debugger shows it through
            /// RestoreDebugView.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(RestoreDebugView))]
            public class Restore : Step
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly IntPtr item;

                [DynamicDependency(
                    DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                    typeof(Step))]
                [DebuggerNonUserCode]
                internal Restore(IntPtr item)
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public IntPtr Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy that shows Apply's two fields as Item1 and Item2 by reading the
            /// internal fields directly.
            /// </summary>
            [SpecialName]
            internal class ApplyDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Apply _obj;

                [DynamicDependency(
                    DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                    typeof(Step))]
                [DebuggerNonUserCode]
                public ApplyDebugView(Apply obj)
                {
                    this._obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public IntPtr Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                public string Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy that shows Restore's single handle as Item.
            /// </summary>
            [SpecialName]
            internal class RestoreDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Restore _obj;

                [DynamicDependency(
                    DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                    typeof(Step))]
                [DebuggerNonUserCode]
                public RestoreDebugView(Restore obj)
                {
                    this._obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public IntPtr Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        internal sealed partial class SlotKeyExtractor : FSharpFunc<Tuple<SlotKey, IntPtr>, SlotKey>
        {
            /// <summary>
            /// Projects the SlotKey out of a key/handle pair, the shape a grouping key function
            /// takes.
            /// </summary>
            public override SlotKey Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                return tupledArg.Item1;
            }

            /// <summary>
            /// Stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly SlotKeyExtractor Instance = new SlotKeyExtractor();
        }

        [Serializable]
        internal sealed class SlotGroupMapper : FSharpFunc<Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>>, Tuple<SlotKey, FSharpList<IntPtr>>>
        {
            [DebuggerNonUserCode]
            internal SlotGroupMapper()
            {
            }

            /// <summary>
            /// Turns a group (key, list of key/handle pairs) into (key, handle list). Each
            /// element's repeated key is dropped and member order is kept. Example: (k, [(k,h1);
            /// (k,h2)]) becomes (k, [h1; h2]).
            /// </summary>
            public override Tuple<SlotKey, FSharpList<IntPtr>> Invoke(Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<Tuple<SlotKey, IntPtr>> item2 = tupledArg.Item2;
                return new Tuple<SlotKey, FSharpList<IntPtr>>(item, ListModule.Map<Tuple<SlotKey, IntPtr>, IntPtr>(HandleSelector.Instance, item2));
            }

            internal static readonly SlotGroupMapper Instance = new SlotGroupMapper();
        }

        [Serializable]
        internal sealed class HandleSelector : FSharpFunc<Tuple<SlotKey, IntPtr>, IntPtr>
        {
            [DebuggerNonUserCode]
            internal HandleSelector()
            {
            }

            /// <summary>
            /// Returns the handle half of a key/handle pair; SlotGroupMapper maps each group
            /// element through it.
            /// </summary>
            public override IntPtr Invoke(Tuple<SlotKey, IntPtr> tupledArg)
            {
                return tupledArg.Item2;
            }

            internal static readonly HandleSelector Instance = new HandleSelector();
        }

        [Serializable]
        internal sealed class RefusedSetFilter : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, bool>
        {
            /// <summary>
            /// Each element is one set of handles that forms a refused grouping.
            /// </summary>
            public FSharpSet<FSharpSet<IntPtr>> refused;

            [DebuggerNonUserCode]
            internal RefusedSetFilter(FSharpSet<FSharpSet<IntPtr>> refused)
            {
                this.refused = refused;
            }

            public override bool Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Building a set from the group ignores order and duplicates, so a group is
                // dropped only when its exact handle set is refused. Example: with refused =
                // {{h1,h2}}, the group [h2; h1] gives {h1,h2} and returns false. The group [h1]
                // gives {h1}, which is not in refused, so it returns true.
                return !this.refused.Contains(new FSharpSet<IntPtr>((IEnumerable<IntPtr>)item2));
            }
        }

        [Serializable]
        internal sealed class DesiredWindowsFlattener : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<IntPtr>>
        {
            [DebuggerNonUserCode]
            internal DesiredWindowsFlattener()
            {
            }

            /// <summary>
            /// Returns a group's handle list unchanged, so a List.collect over the groups would
            /// join every group's handles into one list.
            /// </summary>
            public override FSharpList<IntPtr> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                return tupledArg.Item2;
            }

            internal static readonly DesiredWindowsFlattener Instance = new DesiredWindowsFlattener();
        }

        [Serializable]
        internal sealed class CarriedStepChooser : FSharpFunc<Tuple<IntPtr, string>, FSharpOption<Step>>
        {
            /// <summary>
            /// Handles that are still wanted; carried entries for these produce no step.
            /// </summary>
            public FSharpSet<IntPtr> wanted;

            [DebuggerNonUserCode]
            internal CarriedStepChooser(FSharpSet<IntPtr> wanted)
            {
                this.wanted = wanted;
            }

            public override FSharpOption<Step> Invoke(Tuple<IntPtr, string> tupledArg)
            {
                IntPtr item = tupledArg.Item1;
                string item2 = tupledArg.Item2;
                // Example: with wanted = {h1}, the pair (h1, "a") yields None and (h2, "a") yields
                // Restore h2.
                if (this.wanted.Contains(item))
                {
                    // A null FSharpOption is None, so Choose-style callers skip this entry.
                    return null;
                }
                return FSharpOption<Step>.Some(Step.NewRestore(item));
            }
        }

        [Serializable]
        internal sealed class ApplyStepsBuilder : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpList<Step>>
        {
            /// <summary>
            /// Map from a window handle to the id it currently carries.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;

            /// <summary>
            /// Slots for the coming pass, keyed by SlotKey; each group's handles get the id of
            /// their slot here.
            /// </summary>
            public FSharpMap<SlotKey, Slot> next;

            [DebuggerNonUserCode]
            internal ApplyStepsBuilder(FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, Slot> next)
            {
                this.carried = carried;
                this.next = next;
            }

            public override FSharpList<Step> Invoke(Tuple<SlotKey, FSharpList<IntPtr>> tupledArg)
            {
                SlotKey item = tupledArg.Item1;
                FSharpList<IntPtr> item2 = tupledArg.Item2;
                // Indexing an F# map throws KeyNotFoundException for an absent key, so every group
                // key must be present in next.
                string id = this.next[item].id;
                // Choose keeps member order and drops handles for which ApplyStepChooser returns
                // None, meaning handles that already carry this id.
                return ListModule.Choose<IntPtr, Step>(new ApplyStepChooser(this.carried, id), item2);
            }
        }

        [Serializable]
        internal sealed class ApplyStepChooser : FSharpFunc<IntPtr, FSharpOption<Step>>
        {
            /// <summary>
            /// The same handle-to-id map ApplyStepsBuilder holds, passed on unchanged.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;

            /// <summary>
            /// The target id for every handle in one group.
            /// </summary>
            public string id;

            [DebuggerNonUserCode]
            internal ApplyStepChooser(FSharpMap<IntPtr, string> carried, string id)
            {
                this.carried = carried;
                this.id = id;
            }

            public override FSharpOption<Step> Invoke(IntPtr h)
            {
                // Compares the optional carried id with Some id, so a handle missing from carried
                // (None) or carrying a different id gets a step. Example: carried = {h1 -> "a"}
                // and id "a": h1 gives None and h2 gives Apply(h2, "a"). With id "b", h1 gives
                // Apply(h1, "b").
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(this.carried.TryFind(h), FSharpOption<string>.Some(this.id)))
                {
                    return null;
                }
                return FSharpOption<Step>.Some(Step.NewApply(h, this.id));
            }
        }

        [Serializable]
        internal sealed partial class SettledSlotChooser : FSharpFunc<Tuple<SlotKey, FSharpList<IntPtr>>, FSharpOption<Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>>>
        {
            /// <summary>
            /// Handle lists by SlotKey, held for this chooser, whose result pairs a key with a Slot
            /// and a handle list.
            /// </summary>
            public FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired;

            /// <summary>
            /// Slots from the previous pass by key, the same shape SlotAssigner reads.
            /// </summary>
            public FSharpMap<SlotKey, Slot> previous;

            /// <summary>
            /// Handle-to-id map, the same shape ApplyStepsBuilder and ApplyStepChooser read.
            /// </summary>
            public FSharpMap<IntPtr, string> carried;

            [DebuggerNonUserCode]
            internal SettledSlotChooser(FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried)
            {
                this.lastDesired = lastDesired;
                this.previous = previous;
                this.carried = carried;
            }
        }

        [Serializable]
        internal sealed partial class SlotAssigner : OptimizedClosures.FSharpFunc<SlotKey, FSharpList<IntPtr>, Slot>
        {
            /// <summary>
            /// Called with unit to produce a fresh slot id.
            /// </summary>
            public FSharpFunc<Unit, string> newId;

            /// <summary>
            /// Slots kept from the previous pass, looked up by key.
            /// </summary>
            public FSharpMap<SlotKey, Slot> previous;

            [DebuggerNonUserCode]
            internal SlotAssigner(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, Slot> previous)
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
                // The conditional evaluates newId only on the new-slot branch, so kept slots use
                // up no ids. ListModule.Head throws ArgumentException on an empty list, so a new
                // key needs at least one member; a kept key does not. Example: previous = {k1 ->
                // Slot("s1", h9)}. Then (k1, [h2]) returns that same slot with leader h9, while
                // (k2, [h3; h4]) returns a slot with a fresh id and leader h3.
                return kept != null ? kept.Value : new Slot(newId.Invoke(null), ListModule.Head(members));
            }
        }
    }
}
