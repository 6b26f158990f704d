/*
 * Holds pure decision helpers for repairing window application IDs. Place is a two-case union that
 * records whether a window's desktop GUID is known. Static functions decide whether an observed ID
 * was changed externally, when an ID may be read again, how retry attempts grow, what order repair
 * steps run in, and whether an ID is rewritten; externallyChangedId feeds idRewriteDecision.
 * Observed IDs arrive as an option of an option, where an outer None means nothing was read. The
 * parsing helpers turn hex and code strings into Written values and phases and return None instead
 * of throwing, while TrackPinnedDesktop threads a (desktop, first-seen time) pair between calls so
 * a desktop must stay put before it counts.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract partial class Place : IEquatable<Place>, IStructuralEquatable, IComparable<Place>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Single shared instance of the Unknown case, so every read of Place.Unknown returns
            /// the same object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Place _unique_Unknown = new Place._Unknown();

            [DebuggerNonUserCode]
            internal Place()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            public static Place NewOnDesktop(Guid item)
            {
                // Each call allocates a new OnDesktop case; two of them holding the same GUID are
                // still equal under Equals and compare as 0, because comparison is structural.
                return new OnDesktop(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsOnDesktop => this is Place.OnDesktop;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static Place Unknown
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                [DebuggerNonUserCode]
                get
                {
                    return _unique_Unknown;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsUnknown => this is Place._Unknown;

            /// <summary>
            /// Tag 0 is OnDesktop and 1 is Unknown; CompareTo orders cases by this number first, so
            /// every OnDesktop sorts before Unknown.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag => this is Place._Unknown ? 1 : 0;

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                // Debugger text comes from the F# %A structured printer, the same printer ToString
                // uses below.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Place, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Place, string>, Unit, string, string, Place>("%+A")).Invoke(this);
            }

            public int CompareTo(Place obj)
            {
                // A null receiver sorts first: null against null is 0 and null against any case is
                // -1.
                if (this == null)
                {
                    if (obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (obj == null)
                {
                    return 1;
                }
                // Cases are compared by tag first; num - num2 gives -1 when this is OnDesktop and
                // obj is Unknown, and 1 the other way round.
                int num = (this is Place._Unknown) ? 1 : 0;
                int num2 = (obj is Place._Unknown) ? 1 : 0;
                if (num == num2)
                {
                    // Equal tags with this being OnDesktop mean obj is OnDesktop too, so the cast
                    // is sound and the two GUIDs decide the order; two Unknown values compare as
                    // 0.
                    if (this is OnDesktop)
                    {
                        OnDesktop onDesktop = (OnDesktop)this;
                        OnDesktop onDesktop2 = (OnDesktop)obj;
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, onDesktop.item, onDesktop2.item);
                    }
                    return 0;
                }
                return num - num2;
            }

            public int CompareTo(object obj)
            {
                // A non-Place argument makes the cast throw InvalidCastException.
                return CompareTo((Place)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // Same ordering as CompareTo(Place), except the GUIDs are compared with the
                // supplied comparer instead of the generic one.
                Place place = (Place)obj;
                if (this == null)
                {
                    if ((Place)obj == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if ((Place)obj == null)
                {
                    return 1;
                }
                int num = (this is Place._Unknown) ? 1 : 0;
                int num2 = (place is Place._Unknown) ? 1 : 0;
                if (num == num2)
                {
                    if (this is OnDesktop)
                    {
                        OnDesktop onDesktop = (OnDesktop)this;
                        OnDesktop onDesktop2 = (OnDesktop)place;
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, onDesktop.item, onDesktop2.item);
                    }
                    return 0;
                }
                return num - num2;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (this is OnDesktop)
                    {
                        OnDesktop onDesktop = (OnDesktop)this;
                        int acc = 0;
                        // acc starts at 0, so the shift term adds nothing and the hash is the
                        // fixed constant plus the GUID's hash under comp.
                        acc = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, onDesktop.item) + ((acc << 6) + (acc >> 2)));
                        return acc;
                    }
                    // Unknown always hashes to 1; a null receiver hashes to 0.
                    return (this is Place._Unknown) ? 1 : 0;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses the generic F# equality comparer, so the hash agrees with structural Equals
                // for equal GUIDs.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(Place obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Different tags are never equal; equal tags fall through to a GUID check
                        // for OnDesktop, or to true for the single Unknown case.
                        int num = (this is Place._Unknown) ? 1 : 0;
                        int num2 = (obj is Place._Unknown) ? 1 : 0;
                        if (num == num2)
                        {
                            if (this is OnDesktop)
                            {
                                OnDesktop onDesktop = (OnDesktop)this;
                                OnDesktop onDesktop2 = (OnDesktop)obj;
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, onDesktop.item, onDesktop2.item);
                            }
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                // A null receiver equals only null.
                return obj == null;
            }
        }

        [Serializable]
        internal sealed class OwnedIdTest : FSharpFunc<string, bool>
        {
            [DebuggerNonUserCode]
            internal OwnedIdTest()
            {
            }

            public override bool Invoke(string id)
            {
                // True when id begins with the fixed group prefix; the check is ordinal and
                // case-sensitive, and a null id throws NullReferenceException.
                return id.StartsWith("WindowTabs.Group.", StringComparison.Ordinal);
            }

            /// <summary>
            /// One stateless instance is reused for every test.
            /// </summary>
            internal static readonly OwnedIdTest Instance = new OwnedIdTest();
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static bool externallyChangedId(string expected, FSharpOption<FSharpOption<string>> current)
        {
            // None (nothing read) gives false, and a read of exactly Some expected also gives
            // false. Any other read, including an inner None, counts as external only when isOurs
            // rejects it. For example, expected "X" with Some(Some "Y") returns !isOurs(Some "Y").
            if (current != null)
            {
                FSharpOption<FSharpOption<string>> fSharpOption = current;
                FSharpOption<string> value = fSharpOption.Value;
                FSharpOption<string> y = FSharpOption<string>.Some(expected);
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, y))
                {
                    return !isOurs(value);
                }
                return false;
            }
            return false;
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static bool idObservationDue(int now, FSharpOption<int> changedAt, FSharpOption<int> readAt, bool slow)
        {
            // Unless slow is set, a read is due only when changedAt holds a time that passes
            // ChangeTimeCheck for now, so a None changedAt blocks it. Past that gate, a None
            // readAt allows the read, and a Some readAt must pass ElapsedAtLeast1000Ms for now.
            if (!slow && !OptionModule.Exists(new ChangeTimeCheck(now), changedAt))
            {
                return false;
            }
            return OptionModule.ForAll(new ElapsedAtLeast1000Ms(now), readAt);
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static int externalRetryAttempt(int now, int succeededAt, int attempt)
        {
            // Time since the last success. The unsigned cast turns a negative difference (now
            // before succeededAt) into a huge value, so that case resets to 1 as well. For
            // example, now 20000 with succeededAt 30000 gives -10000, which as uint is 4294957296,
            // so the result is 1.
            int num = now - succeededAt;
            if ((uint)num >= 15000u)
            {
                return 1;
            }
            int num2 = attempt + 1;
            // Caps the count at retryStageCount. For example, now 20000, succeededAt 10000 and
            // attempt 2 give 10000 < 15000 and so 3, unless retryStageCount is smaller.
            if (retryStageCount < num2)
            {
                return retryStageCount;
            }
            return num2;
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
        public static FSharpList<Step> orderIdRepairs(FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpMap<SlotKey, Slot> next, FSharpSet<IntPtr> pending, FSharpSet<IntPtr> ready, FSharpList<Step> steps)
        {
            // Steps accepted by RestoreStepPredicate keep their input order and always come first
            // in the result.
            FSharpList<Step> first = ListModule.Filter(RestoreStepPredicate.Instance, steps);
            // Window-to-string pairs taken from the steps; if a window occurs more than once, the
            // later pair wins in the map.
            FSharpMap<IntPtr, string> mapping = MapModule.OfList(ListModule.Choose(ApplyStepArgsExtractor.Instance, steps));
            // ChooseApplySteps builds the remaining steps for each desired slot, visiting slots in
            // SlotKey order because Map.ToList returns keys sorted. Input steps that
            // RestoreStepPredicate rejects are not appended themselves; they contribute only
            // through mapping.
            return Operators.op_Append(first, ListModule.Collect(new ChooseApplySteps(next, pending, ready, mapping), MapModule.ToList(desired)));
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static FSharpOption<Rewrite> idRewriteDecision(bool repairing, bool here, string expected, FSharpOption<FSharpOption<string>> value)
        {
            // While repairing, no decision (None) is made for a window that is not here.
            if (repairing && !here)
            {
                return null;
            }
            // While repairing, an externally changed ID yields RewriteCase. Otherwise, and always
            // when not repairing, rewriteGeneration chooses the rewrite from expected and the
            // observed value.
            if (repairing && externallyChangedId(expected, value))
            {
                return FSharpOption<Rewrite>.Some(Rewrite.RewriteCase);
            }
            return FSharpOption<Rewrite>.Some(rewriteGeneration(expected, value));
        }

        internal static FSharpOption<Guid> NonEmptyDesktop(FSharpOption<Guid> desktop)
        {
            // None and Guid.Empty both give None; any other GUID comes back unchanged in a new
            // Some.
            if (desktop != null)
            {
                FSharpOption<Guid> fSharpOption = desktop;
                Guid value = fSharpOption.Value;
                Guid empty = Guid.Empty;
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, empty))
                {
                    value = fSharpOption.Value;
                    return FSharpOption<Guid>.Some(value);
                }
            }
            return null;
        }

        internal static IntPtr PickPrimaryWindow(FSharpSet<IntPtr> shown, FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> memberships, IntPtr h)
        {
            // Takes the first item of each membership pair of window h, sorts those items by the
            // key SharedOrderComparer builds from shown, and returns the head. The sort is stable,
            // so ties keep list order. h must be in memberships or the map lookup throws, and its
            // list must be non-empty or Head throws.
            return ListModule.Head(ListModule.SortBy<IntPtr, Tuple<int, long>>(new SharedOrderComparer(shown), ListModule.Map<Tuple<IntPtr, IntPtr>, IntPtr>(PairFirstSelector.Instance, memberships[h])));
        }

        internal static FSharpOption<SlotKey> SlotKeyForWindow(FSharpFunc<IntPtr, Place> placeOf, FSharpMap<IntPtr, SlotKey> previous, IntPtr group, IntPtr h)
        {
            // A known desktop yields a fresh SlotKey from group and the GUID; Place has only two
            // cases, so anything that is not Unknown is OnDesktop.
            Place place = placeOf.Invoke(h);
            if (!(place is Place._Unknown))
            {
                Place.OnDesktop onDesktop = (Place.OnDesktop)place;
                Guid item = onDesktop.item;
                return FSharpOption<SlotKey>.Some(new SlotKey(group, item));
            }
            // With no known desktop, the window's previous slot is reused only when
            // InGroupPredicate accepts it for this group; otherwise the result is None.
            return OptionModule.Filter(new InGroupPredicate(group), previous.TryFind(h));
        }

        internal static bool ListContainsItem<T>(T e, FSharpList<T> xs1)
        {
            // Linear scan using F# generic equality. The node whose tail is null is the empty
            // list, so an empty list gives false. Only xs1 advances each round; e is reassigned to
            // itself.
            while (xs1.TailOrNull != null)
            {
                FSharpList<T> fSharpList = xs1;
                FSharpList<T> tailOrNull = fSharpList.TailOrNull;
                T headOrDefault = fSharpList.HeadOrDefault;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, headOrDefault))
                {
                    return true;
                }
                T val = e;
                xs1 = tailOrNull;
                e = val;
            }
            return false;
        }

        internal static FSharpList<IntPtr> FilterSharedMembers(FSharpSet<IntPtr> shared, FSharpList<IntPtr> members)
        {
            // Keeps members in their original order and drops those that NotSharedFilter rejects
            // for shared.
            return ListModule.Filter(new NotSharedFilter(shared), members);
        }

        internal static bool ListHasItem<T>(T e, FSharpList<T> xs1)
        {
            // Same linear equality scan as ListContainsItem; an empty list gives false.
            while (xs1.TailOrNull != null)
            {
                FSharpList<T> fSharpList = xs1;
                FSharpList<T> tailOrNull = fSharpList.TailOrNull;
                T headOrDefault = fSharpList.HeadOrDefault;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, headOrDefault))
                {
                    return true;
                }
                T val = e;
                xs1 = tailOrNull;
                e = val;
            }
            return false;
        }

        internal static bool ListIncludesItem<T>(T e, FSharpList<T> xs1)
        {
            // Same linear equality scan as ListContainsItem; an empty list gives false.
            while (xs1.TailOrNull != null)
            {
                FSharpList<T> fSharpList = xs1;
                FSharpList<T> tailOrNull = fSharpList.TailOrNull;
                T headOrDefault = fSharpList.HeadOrDefault;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, headOrDefault))
                {
                    return true;
                }
                T val = e;
                xs1 = tailOrNull;
                e = val;
            }
            return false;
        }

        internal static int CompareWritten(Written @this, Written obj, Unit unitVar)
        {
            // Orders Written values field by field (secretText, appId, previousAppId, cookieValue,
            // then isPinned) and returns at the first difference; unitVar is unused.
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.secretText, obj.secretText);
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.appId, obj.appId);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.previousAppId, obj.previousAppId);
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @this.cookieValue, obj.cookieValue);
            if (num4 < 0)
            {
                return num4;
            }
            if (num4 > 0)
            {
                return num4;
            }
            bool b = @this.isPinned;
            bool b2 = obj.isPinned;
            // false sorts before true, so (false, true) gives -1, (true, false) gives 1 and equal
            // flags give 0.
            if ((b ? 1 : 0) < (b2 ? 1 : 0))
            {
                return -1;
            }
            return ((b ? 1 : 0) > (b2 ? 1 : 0)) ? 1 : 0;
        }

        internal static int CompareWrittenWith(IComparer comp, Written @this, Written objTemp, Unit unitVar)
        {
            // Same field order as CompareWritten, but every field goes through the supplied
            // comparer.
            int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.secretText, objTemp.secretText);
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.appId, objTemp.appId);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.previousAppId, objTemp.previousAppId);
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @this.cookieValue, objTemp.cookieValue);
            if (num4 < 0)
            {
                return num4;
            }
            if (num4 > 0)
            {
                return num4;
            }
            bool b = @this.isPinned;
            bool b2 = objTemp.isPinned;
            if ((b ? 1 : 0) < (b2 ? 1 : 0))
            {
                return -1;
            }
            return ((b ? 1 : 0) > (b2 ? 1 : 0)) ? 1 : 0;
        }

        internal static FSharpOption<Written> ParseWritten(string h, string p, string s, Phase phase, FSharpOption<string> secret, FSharpOption<string> id)
        {
            try
            {
                // h and s are read as hex Int64 and p as hex UInt32, so "1A" gives 26. In base 16
                // a full-width value with its top bit set reads as negative, so "FFFFFFFFFFFFFFFF"
                // gives -1. The remaining fields start as None and unpinned.
                return FSharpOption<Written>.Some(new Written(Convert.ToInt64(h, 16), Convert.ToUInt32(p, 16), Convert.ToInt64(s, 16), phase, secret, id, null, null, false));
            }
            catch (Exception)
            {
                // Any parse failure, such as a bad digit or a value too large for its type, yields
                // None instead of an exception.
                return null;
            }
        }

        internal static FSharpOption<Phase> ParsePhase(string code)
        {
            // Codes match exactly and case-sensitively: "A" gives Applied and "R" gives Returned.
            // Anything else, including lowercase letters or null, gives None.
            if (string.Equals(code, "A"))
            {
                return FSharpOption<Phase>.Some(Phase.Applied);
            }
            if (string.Equals(code, "R"))
            {
                return FSharpOption<Phase>.Some(Phase.Returned);
            }
            return null;
        }

        internal static FSharpOption<string> ParseOptionalText(string text)
        {
            // A lone "-" marks a missing value; every other string, including whitespace, is kept
            // as Some.
            if (string.Equals(text, "-"))
            {
                return null;
            }
            return FSharpOption<string>.Some(text);
        }

        internal static Tuple<FSharpOption<Tuple<Guid, int>>, bool> TrackPinnedDesktop(Written entry, int now, FSharpOption<Tuple<Guid, int>> previous, FSharpOption<Guid> desktop, Unit unitVar)
        {
            // A verified pin return ends tracking: no pending desktop, and true.
            if (pinReturnVerified(entry, desktop))
            {
                return new Tuple<FSharpOption<Tuple<Guid, int>>, bool>(null, true);
            }
            if (desktop != null)
            {
                FSharpOption<Guid> fSharpOption = desktop;
                Guid value = fSharpOption.Value;
                Guid empty = Guid.Empty;
                int num;
                // Only a real desktop is tracked. None, Guid.Empty and the two pinned-desktop
                // GUIDs drop any pending pair and give false.
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, empty) && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, windowPinnedDesktop))
                {
                    num = (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(value, appPinnedDesktop) ? 1 : 0);
                    if (num == 0)
                    {
                        value = fSharpOption.Value;
                        if (previous != null)
                        {
                            FSharpOption<Tuple<Guid, int>> fSharpOption2 = previous;
                            // The same desktop as last time keeps its original first-seen time and
                            // reports true once it has held for 500 or more. For example, first
                            // seen at 1000 gives true at now 1600 and false at now 1300.
                            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(fSharpOption2.Value.Item1, value))
                            {
                                int since = fSharpOption2.Value.Item2;
                                return new Tuple<FSharpOption<Tuple<Guid, int>>, bool>(previous, now - since >= 500);
                            }
                        }
                        // A new or different desktop restarts tracking at now and is not yet
                        // reported as stable.
                        return new Tuple<FSharpOption<Tuple<Guid, int>>, bool>(FSharpOption<Tuple<Guid, int>>.Some(new Tuple<Guid, int>(value, now)), false);
                    }
                }
            }
            return new Tuple<FSharpOption<Tuple<Guid, int>>, bool>(null, false);
        }

        internal static bool ListHasValue<T>(T e, FSharpList<T> xs1)
        {
            // Same linear equality scan as ListContainsItem; an empty list gives false.
            while (xs1.TailOrNull != null)
            {
                FSharpList<T> fSharpList = xs1;
                FSharpList<T> tailOrNull = fSharpList.TailOrNull;
                T headOrDefault = fSharpList.HeadOrDefault;
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e, headOrDefault))
                {
                    return true;
                }
                T val = e;
                xs1 = tailOrNull;
                e = val;
            }
            return false;
        }
    }
}
