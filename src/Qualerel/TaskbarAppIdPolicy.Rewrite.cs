/*
 * Defines two F# union types, Verdict and Rewrite, and a set of single-purpose function objects
 * that the policy's list pipelines pass to List.choose, filter, groupBy, map and Map.fold. Button
 * entries move through them as (id, name) pairs. ChooseAppIdButtons uses MapButtonToAppId to keep
 * only buttons whose buttonAppId result is present, and IsGroupEntry narrows those to ids carrying
 * the group prefix. CountGroupsByAppId with SingleWindowCount turns each id group into a window
 * count, where -1 marks an id held by more than one entry. AggregateWindowCounts merges counts per
 * id by sum or maximum, and SharedGroupFilter is a fold step that gathers shared-desktop slots
 * belonging to a listed group.
 */
namespace Qualerel;

using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class TaskbarAppIdPolicy
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public partial class Verdict : IEquatable<Verdict>, IStructuralEquatable, IComparable<Verdict>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number of this instance: Merged is 0, Declined 1, RebuildOnce 2, Short 3 and
        /// Unverified 4. The Is* properties test it through Tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instances for the cases that carry no data, so every Merged is the same object.
        /// Tag 1 has no shared instance because Declined carries a list and is built on each call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Verdict _unique_Merged = new Verdict(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Verdict _unique_RebuildOnce = new Verdict(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Verdict _unique_Short = new Verdict(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Verdict _unique_Unverified = new Verdict(4);

        /// <summary>
        /// Internal so outside code obtains values only through the case members. The
        /// DynamicDependency keeps fields, properties and nested case types from being trimmed,
        /// because %A printing reads them by reflection.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Verdict))]
        [DebuggerNonUserCode]
        internal Verdict(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the shared tag-0 instance instead of allocating a new one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static Verdict Merged
        {
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Merged; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsMerged
        {
            [DebuggerNonUserCode]
            get { return Tag == 0; }
        }

        /// <summary>
        /// Allocates a fresh Declined case holding the given list of IntPtr values; two calls with
        /// equal lists give distinct objects.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Verdict NewDeclined(FSharpList<IntPtr> item)
        {
            return new Verdict.Declined(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDeclined
        {
            [DebuggerNonUserCode]
            get { return Tag == 1; }
        }
    }

    /// <summary>
    /// Three-case union in which no case carries data, so each value is one of three shared
    /// instances and equality, ordering and hashing all reduce to the tag.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Rewrite : IEquatable<Rewrite>, IStructuralEquatable, IComparable<Rewrite>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Constructor arguments 0, 1 and 2 must match the constants in Tags and the checks in the
        /// Is* properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Rewrite _unique_Rewrite = new Rewrite(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Rewrite _unique_ApplicationChanged = new Rewrite(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Rewrite _unique_Unreadable = new Rewrite(2);

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Rewrite))]
        [DebuggerNonUserCode]
        internal Rewrite(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Named RewriteCase because C# forbids a member with the same name as its enclosing type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public static Rewrite RewriteCase
        {
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Rewrite; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsRewrite
        {
            [DebuggerNonUserCode]
            get { return Tag == 0; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static Rewrite ApplicationChanged
        {
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_ApplicationChanged; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsApplicationChanged
        {
            [DebuggerNonUserCode]
            get { return Tag == 1; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static Rewrite Unreadable
        {
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get { return _unique_Unreadable; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnreadable
        {
            [DebuggerNonUserCode]
            get { return Tag == 2; }
        }

        /// <summary>
        /// Single source of the case number for the Is* properties; the values match the Tags
        /// constants.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get { return _tag; }
        }

        /// <summary>
        /// Text shown by the DebuggerDisplay attribute, produced by F# structured %A printing of
        /// this value.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Rewrite, string>>(new PrintfFormat<FSharpFunc<Rewrite, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Rewrite, string>>(new PrintfFormat<FSharpFunc<Rewrite, string>, Unit, string, string, Rewrite>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag and returns the raw difference instead of -1, 0 or 1. ApplicationChanged
        /// (1) against Unreadable (2) gives -1, and RewriteCase (0) against Unreadable gives -2. A
        /// null argument sorts first, so any instance compared with null gives 1.
        /// </summary>
        public int CompareTo(Rewrite obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        return 0;
                    }

                    return num - num2;
                }

                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Uses a direct cast, so a non-Rewrite argument throws InvalidCastException; null passes
        /// through and compares as smaller.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((Rewrite)obj);
        }

        /// <summary>
        /// The comparer is never consulted because no case carries data, so the results equal those
        /// of CompareTo(Rewrite).
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Rewrite rewrite = (Rewrite)obj;
            if (this != null)
            {
                if (rewrite != null)
                {
                    int num = _tag;
                    int num2 = rewrite._tag;
                    if (num == num2)
                    {
                        return 0;
                    }

                    return num - num2;
                }

                return 1;
            }

            if (rewrite != null)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The hash is the tag itself (0, 1 or 2), which stays consistent with equality by tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two values are equal exactly when their tags match; the comparer is ignored.
        /// </summary>
        public bool Equals(Rewrite obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    return num == num2;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// The as-cast makes a null or non-Rewrite argument return false instead of throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            Rewrite rewrite = this;
            Rewrite rewrite2 = obj as Rewrite;
            if (rewrite2 != null)
            {
                return rewrite.Equals(rewrite2, comp);
            }

            return false;
        }

        public bool Equals(Rewrite obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int num2 = obj._tag;
                    return num == num2;
                }

                return false;
            }

            return obj == null;
        }

        /// <summary>
        /// Same as the typed overload, except that any other type or null gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Rewrite rewrite = obj as Rewrite;
            if (rewrite != null)
            {
                return Equals(rewrite);
            }

            return false;
        }

        /// <summary>
        /// Case numbers for switching on Tag; they must stay in step with the arguments passed to
        /// the shared instances above.
        /// </summary>
        public static class Tags
        {
            public const int Rewrite = 0;

            public const int ApplicationChanged = 1;

            public const int Unreadable = 2;
        }
    }

    /// <summary>
    /// Char predicate wrapping char.IsDigit, reused through DigitPredicate. char.IsDigit accepts
    /// any Unicode decimal digit, not only ASCII 0 to 9.
    /// </summary>
    [Serializable]
    internal sealed class IsDigitChar : FSharpFunc<char, bool>
    {
        [DebuggerNonUserCode]
        internal IsDigitChar()
        {
        }

        public override bool Invoke(char c)
        {
            return char.IsDigit(c);
        }

        internal static readonly IsDigitChar DigitPredicate = new IsDigitChar();
    }

    /// <summary>
    /// Closure capturing a name so that Option.map can turn an app id into the pair (id, name).
    /// </summary>
    [Serializable]
    internal sealed class PairWithName : FSharpFunc<string, System.Tuple<string, string>>
    {
        public string name;

        [DebuggerNonUserCode]
        internal PairWithName(string name)
        {
            this.name = name;
        }

        public override System.Tuple<string, string> Invoke(string id)
        {
            return new System.Tuple<string, string>(id, name);
        }
    }

    [Serializable]
    internal sealed class MapButtonToAppId : FSharpFunc<System.Tuple<string, string>, FSharpOption<System.Tuple<string, string>>>
    {
        [DebuggerNonUserCode]
        internal MapButtonToAppId()
        {
        }

        /// <summary>
        /// The first item changes meaning here: a (buttonId, name) pair becomes Some(appId, name)
        /// when buttonAppId returns an id, and None when it returns none. For example, a button
        /// whose buttonAppId is Some "A" gives Some("A", name).
        /// </summary>
        public override FSharpOption<System.Tuple<string, string>> Invoke(System.Tuple<string, string> tupledArg)
        {
            string buttonId = tupledArg.Item1;
            string name = tupledArg.Item2;
            return OptionModule.Map<string, System.Tuple<string, string>>(new PairWithName(name), TaskbarAppIdPolicy.buttonAppId(buttonId));
        }

        internal static readonly MapButtonToAppId MapButtonToAppIdSingleton = new MapButtonToAppId();
    }

    [Serializable]
    internal sealed class ChooseAppIdButtons : FSharpFunc<FSharpList<System.Tuple<string, string>>, FSharpList<System.Tuple<string, string>>>
    {
        [DebuggerNonUserCode]
        internal ChooseAppIdButtons()
        {
        }

        /// <summary>
        /// List.choose drops the pairs mapped to None and keeps the rest in their input order. An
        /// empty list gives an empty list.
        /// </summary>
        public override FSharpList<System.Tuple<string, string>> Invoke(FSharpList<System.Tuple<string, string>> buttons)
        {
            return ListModule.Choose<System.Tuple<string, string>, System.Tuple<string, string>>(MapButtonToAppId.MapButtonToAppIdSingleton, buttons);
        }

        internal static readonly ChooseAppIdButtons ChooseButtonsSingleton = new ChooseAppIdButtons();
    }

    [Serializable]
    internal sealed class IsEmptyListTest : FSharpFunc<FSharpList<System.Tuple<string, string>>, bool>
    {
        [DebuggerNonUserCode]
        internal IsEmptyListTest()
        {
        }

        /// <summary>
        /// An F# list is empty exactly when its TailOrNull is null, so this test does not walk the
        /// list.
        /// </summary>
        public override bool Invoke(FSharpList<System.Tuple<string, string>> list)
        {
            return list.TailOrNull == null;
        }

        internal static readonly IsEmptyListTest IsEmptyListSingleton = new IsEmptyListTest();
    }

    [Serializable]
    internal sealed class IsGroupEntry : FSharpFunc<System.Tuple<string, string>, bool>
    {
        [DebuggerNonUserCode]
        internal IsGroupEntry()
        {
        }

        /// <summary>
        /// Ordinal comparison makes the prefix match independent of culture. Only the id is tested;
        /// the name plays no part.
        /// </summary>
        public override bool Invoke(System.Tuple<string, string> tupledArg)
        {
            string appId = tupledArg.Item1;
            string value = tupledArg.Item2;
            return appId.StartsWith("WindowTabs.Group.", StringComparison.Ordinal);
        }

        internal static readonly IsGroupEntry IsGroupEntrySingleton = new IsGroupEntry();
    }

    [Serializable]
    internal sealed class FirstItemSelector : FSharpFunc<System.Tuple<string, string>, string>
    {
        [DebuggerNonUserCode]
        internal FirstItemSelector()
        {
        }

        /// <summary>
        /// Key selector that lets groupBy gather entries by app id.
        /// </summary>
        public override string Invoke(System.Tuple<string, string> tupledArg)
        {
            return tupledArg.Item1;
        }

        internal static readonly FirstItemSelector FirstItemSelectorSingleton = new FirstItemSelector();
    }

    [Serializable]
    internal sealed class SingleWindowCount : FSharpFunc<System.Tuple<string, FSharpList<System.Tuple<string, string>>>, System.Tuple<string, int>>
    {
        [DebuggerNonUserCode]
        internal SingleWindowCount()
        {
        }

        /// <summary>
        /// Exactly one entry is present when the tail is non-null and the tail's tail is null. A
        /// single entry yields windowCount of its name, or 1 when that is None. Two or more entries
        /// under one id yield -1. For example, [("A", n)] with windowCount n = Some 3 gives ("A",
        /// 3), while [("A", n1); ("A", n2)] gives ("A", -1).
        /// </summary>
        public override System.Tuple<string, int> Invoke(System.Tuple<string, FSharpList<System.Tuple<string, string>>> tupledArg)
        {
            string appId = tupledArg.Item1;
            FSharpList<System.Tuple<string, string>> entries = tupledArg.Item2;
            if (entries.TailOrNull != null && entries.TailOrNull.TailOrNull == null)
            {
                string name = entries.HeadOrDefault.Item2;
                int count = Operators.DefaultArg<int>(TaskbarAppIdPolicy.windowCount(name), 1);
                return new System.Tuple<string, int>(appId, count);
            }

            return new System.Tuple<string, int>(appId, -1);
        }

        internal static readonly SingleWindowCount SingleWindowCountSingleton = new SingleWindowCount();
    }

    [Serializable]
    internal sealed class FirstItemOfCountPair : FSharpFunc<System.Tuple<string, int>, string>
    {
        [DebuggerNonUserCode]
        internal FirstItemOfCountPair()
        {
        }

        public override string Invoke(System.Tuple<string, int> tupledArg)
        {
            return tupledArg.Item1;
        }

        internal static readonly FirstItemOfCountPair FirstItemOfCountPairSingleton = new FirstItemOfCountPair();
    }

    [Serializable]
    internal sealed class CountGroupsByAppId : FSharpFunc<FSharpList<System.Tuple<string, string>>, FSharpList<System.Tuple<string, int>>>
    {
        [DebuggerNonUserCode]
        internal CountGroupsByAppId()
        {
        }

        /// <summary>
        /// Filter, then groupBy, then map. groupBy yields each id once, in order of first
        /// appearance. For example, [("G1", x); ("G2", y); ("G1", z)], all carrying the group
        /// prefix, gives [("G1", -1); ("G2", count of y)].
        /// </summary>
        public override FSharpList<System.Tuple<string, int>> Invoke(FSharpList<System.Tuple<string, string>> ours)
        {
            return ListModule.Map<System.Tuple<string, FSharpList<System.Tuple<string, string>>>, System.Tuple<string, int>>(SingleWindowCount.SingleWindowCountSingleton, ListModule.GroupBy<System.Tuple<string, string>, string>(FirstItemSelector.FirstItemSelectorSingleton, ListModule.Filter<System.Tuple<string, string>>(IsGroupEntry.IsGroupEntrySingleton, ours)));
        }

        internal static readonly CountGroupsByAppId CountGroupsSingleton = new CountGroupsByAppId();
    }

    [Serializable]
    internal sealed class SecondItemSelector : FSharpFunc<System.Tuple<string, int>, int>
    {
        [DebuggerNonUserCode]
        internal SecondItemSelector()
        {
        }

        /// <summary>
        /// Extracts the count so AggregateWindowCounts can work on a plain int list.
        /// </summary>
        public override int Invoke(System.Tuple<string, int> tupledArg)
        {
            return tupledArg.Item2;
        }

        internal static readonly SecondItemSelector SecondItemSelectorSingleton = new SecondItemSelector();
    }

    [Serializable]
    internal sealed class AggregateWindowCounts : FSharpFunc<System.Tuple<string, FSharpList<System.Tuple<string, int>>>, System.Tuple<string, int>>
    {
        /// <summary>
        /// Fixed at construction: true adds the counts of an id together, false keeps the largest.
        /// </summary>
        public bool split;

        [DebuggerNonUserCode]
        internal AggregateWindowCounts(bool split)
        {
            this.split = split;
        }

        /// <summary>
        /// Merges all counts listed for one id. With split, [2; 3] gives 5; without split it gives
        /// 3.
        /// </summary>
        public override System.Tuple<string, int> Invoke(System.Tuple<string, FSharpList<System.Tuple<string, int>>> tupledArg)
        {
            string appId = tupledArg.Item1;
            FSharpList<int> counts = ListModule.Map<System.Tuple<string, int>, int>(SecondItemSelector.SecondItemSelectorSingleton, tupledArg.Item2);
            // The -1 marker is checked before any arithmetic so that a sum cannot hide it. [2; -1]
            // gives -1 in both modes.
            if (TaskbarAppIdPolicy.ListHasValue<int>(-1, counts))
            {
                return new System.Tuple<string, int>(appId, -1);
            }

            if (split)
            {
                int total = 0;
                foreach (int count in counts)
                {
                    // Checked addition throws OverflowException instead of wrapping past
                    // int.MaxValue. An empty list sums to 0.
                    total = checked(total + count);
                }

                return new System.Tuple<string, int>(appId, total);
            }

            // Only the max mode rejects an empty list, throwing the same ArgumentException that
            // List.max throws.
            if (counts.IsEmpty)
            {
                throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "list");
            }

            // Starts from the head and keeps any strictly larger value, so [2; 5; 3] gives 5.
            int max = counts.Head;
            foreach (int count in counts.Tail)
            {
                if (count > max)
                {
                    max = count;
                }
            }

            return new System.Tuple<string, int>(appId, max);
        }
    }

    /// <summary>
    /// Three-argument step for Map.fold over a SlotKey to Slot map. The state is the map gathered
    /// so far, and each key and slot are either added to it or skipped.
    /// </summary>
    [Serializable]
    internal sealed class SharedGroupFilter : OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>, TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot, Microsoft.FSharp.Collections.FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>>
    {
        /// <summary>
        /// Pairs whose first item is matched against key.groupHandle and whose list must contain
        /// slot.leader.
        /// </summary>
        public FSharpList<System.Tuple<IntPtr, FSharpList<IntPtr>>> groups;

        /// <summary>
        /// Set that a slot's slotLeader must belong to before the slot is kept.
        /// </summary>
        public FSharpSet<IntPtr> shared;

        [DebuggerNonUserCode]
        internal SharedGroupFilter(FSharpList<System.Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> shared)
        {
            this.groups = groups;
            this.shared = shared;
        }

        public override FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> Invoke(FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> state, TaskbarAppIdPolicy.SlotKey key, TaskbarAppIdPolicy.Slot slot)
        {
            // The conditions are checked in order with short-circuiting, so the group scan runs
            // only after the desktop, key and set checks pass. The ContainsKey test keeps any
            // entry already in state for this key instead of letting Add replace it. FSharpMap is
            // immutable, so Add returns a new map and leaves the old state unchanged.
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(key.desktopId, TaskbarAppIdPolicy.sharedDesktop) && !state.ContainsKey(key) && shared.Contains(slot.slotLeader) && ListModule.Exists<System.Tuple<IntPtr, FSharpList<IntPtr>>>(new GroupMatchPredicate(key, slot), groups))
            {
                return state.Add(key, slot);
            }

            return state;
        }
    }

    [Serializable]
    internal sealed partial class GroupMatchPredicate : FSharpFunc<System.Tuple<IntPtr, FSharpList<IntPtr>>, bool>
    {
        /// <summary>
        /// Key and slot of the fold step, captured so that Exists can test each group against them.
        /// </summary>
        public TaskbarAppIdPolicy.SlotKey key;

        public TaskbarAppIdPolicy.Slot slot;

        [DebuggerNonUserCode]
        internal GroupMatchPredicate(TaskbarAppIdPolicy.SlotKey key, TaskbarAppIdPolicy.Slot slot)
        {
            this.key = key;
            this.slot = slot;
        }

        /// <summary>
        /// The group of the slot's key, still holding the slot's leader.
        /// </summary>
        public override bool Invoke(Tuple<IntPtr, FSharpList<IntPtr>> group)
        {
            // IntPtr equality compares values. List.contains scans the member list in order, and
            // the caller's Exists stops at the first group for which this returns true.
            return group.Item1 == key.groupHandle && ListModule.Contains(slot.leader, group.Item2);
        }
    }

}
