/*
 * Decides when the taskbar's presentation order should be reapplied, and carries out the
 * delete-then-add re-registration that reapplies it. `decide` looks at a snapshot (front item,
 * member set, last applied snapshot) and returns a `Decision`: Ignore, Wait a number of
 * milliseconds, or Execute. `paceRemaining` tells the caller how long to hold off before the next
 * shell call phase. `reRegister` runs caller-supplied delete and add callbacks with bounded
 * retries. No state is kept between calls: the caller passes in clock readings, the previous
 * snapshot and the callbacks.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Pure, platform-independent policy for keeping taskbar contiguous presentation order.</summary>
    public static class TaskbarOrderPolicy
    {
        /// <summary>Minimum spacing between the shell call phases we control.</summary>
        public const int paceMs = 300;

        /// <summary>How many times an add is attempted during one logical re-register.</summary>
        public const int addAttempts = 3;

        /// <summary>Remaining pace window after a shell call phase at <paramref name="previous"/> (none → 0).</summary>
        public static int paceRemaining(int now, FSharpOption<int> previous)
        {
            // No previous phase means there is no pace window left to wait out.
            if (previous == null) return 0;
            // Unsigned subtraction tolerates a wrapping tick counter, e.g. previous = int.MaxValue
            // and now = int.MinValue + 99 gives elapsed 100; a `now` earlier than `previous`
            // becomes a huge value and counts as fully elapsed.
            uint elapsed = unchecked((uint)(now - previous.Value));
            // Clamping `elapsed` to `paceMs` keeps the cast in range, e.g. elapsed 120 leaves 180
            // ms and elapsed 5000 leaves 0.
            int remaining = paceMs - (int)Math.Min((uint)paceMs, elapsed);
            return Math.Max(0, remaining);
        }

        /// <summary>Delete, then add; a refused add is retried up to <paramref name="attempts"/> times
        /// while <paramref name="canRetry"/> allows it. Succeeds only if both the delete and an add succeeded.</summary>
        public static bool reRegister(int attempts, FSharpFunc<Unit, bool> canRetry, FSharpFunc<Unit, bool> delete, FSharpFunc<Unit, bool> add)
        {
            bool added = false;
            // Both the try and the catch assign this, so it is always set before the return.
            bool deleted;
            try
            {
                // An exception from `delete` is treated as a refusal rather than being propagated,
                // and the add phase still runs.
                try
                {
                    deleted = delete.Invoke(null);
                }
                catch (Exception)
                {
                    deleted = false;
                }
            }
            finally
            {
                // Because this is in `finally`, adding is attempted even when the delete failed.
                // The first attempt skips `canRetry`; each later one asks it first. With attempts
                // = 3 and `add` always false, the calls go add, canRetry, add, canRetry, add. If
                // `attempts` is 0 or less, `add` never runs and the result is false.
                int attempt = 0;
                while (!added && attempt < attempts && (attempt == 0 || canRetry.Invoke(null)))
                {
                    attempt++;
                    try
                    {
                        added = add.Invoke(null);
                    }
                    catch (Exception)
                    {
                        added = false;
                    }
                }
            }
            return deleted && added;
        }

        /// <summary>Apply the policy to a snapshot.</summary>
        public static Decision decide<T>(int settleMs, long changedAt, long now, T front, FSharpSet<T> members, FSharpOption<Tuple<T, FSharpSet<T>>> previous)
        {
            // An empty or single-member set has nothing to order, and a front item outside the set
            // is not ours to place.
            if (SetModule.Count(members) < 2 || !SetModule.Contains(front, members)) return Decision.Ignore;
            long age = now - changedAt;
            // The snapshot must stay unchanged for `settleMs` first, e.g. settleMs 500, changedAt
            // 1000, now 1200 gives Wait 300.
            if (age < settleMs) return Decision.NewWait((int)(settleMs - age));
            var current = FSharpOption<Tuple<T, FSharpSet<T>>>.Some(new Tuple<T, FSharpSet<T>>(front, members));
            // Structural comparison of the front item and the whole member set means a snapshot
            // equal to the last applied one is ignored. This check runs only after settling, so an
            // unchanged snapshot still waits first.
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(previous, current)) return Decision.Ignore;
            return Decision.Execute;
        }

        /// <summary>
        /// A three-case result: Wait carries a delay in milliseconds, while Execute and Ignore
        /// carry no data. Equality, hashing and ordering all go by case, then by the Wait delay.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class Decision : IEquatable<Decision>, IStructuralEquatable, IComparable<Decision>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Decision executeInstance = new ExecuteCase();
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Decision ignoreInstance = new IgnoreCase();

            /// <summary>
            /// The internal constructor keeps new cases from being added outside this assembly.
            /// </summary>
            internal Decision()
            {
            }

            public static Decision NewWait(int item)
            {
                return new Wait(item);
            }

            public bool IsWait => this is Wait;

            public static Decision Execute => executeInstance;

            public bool IsExecute => this is ExecuteCase;

            public static Decision Ignore => ignoreInstance;

            public bool IsIgnore => this is IgnoreCase;

            /// <summary>
            /// Case number taken from `Tags`; `CompareTo` and the non-Wait hash depend on it.
            /// </summary>
            public int Tag
            {
                get
                {
                    if (this is IgnoreCase) return Tags.Ignore;
                    if (this is ExecuteCase) return Tags.Execute;
                    return Tags.Wait;
                }
            }

            internal object __DebugDisplay()
            {
                return ToString();
            }

            public override string ToString()
            {
                if (this is Wait wait) return "Wait " + wait.item;
                if (this is ExecuteCase) return "Execute";
                return "Ignore";
            }

            public int CompareTo(Decision obj)
            {
                // A null sorts before any Decision.
                if (obj == null) return 1;
                int tag = Tag;
                int otherTag = obj.Tag;
                // Cases sort by tag, e.g. Wait against Ignore gives 0 − 2 = −2, so all Waits come
                // before Execute and Execute before Ignore.
                if (tag != otherTag) return tag - otherTag;
                // Tags matched, so `obj` is also a Wait and the cast below holds; Waits are
                // ordered by delay.
                if (this is Wait wait)
                {
                    int item = wait.item;
                    int otherItem = ((Wait)obj).item;
                    if (item < otherItem) return -1;
                    return item > otherItem ? 1 : 0;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                // A non-Decision argument makes the cast throw; null goes on to return 1.
                return CompareTo((Decision)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The supplied comparer is not used; ordering is the same as the typed overload.
                return CompareTo((Decision)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this is Wait wait)
                {
                    // A Wait hashes to a fixed offset plus its delay, so Waits with equal delays
                    // share a hash; the other cases hash to their tag.
                    return unchecked(-1640531527 + wait.item);
                }
                return Tag;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(Decision obj, IEqualityComparer comp)
            {
                // The comparer is ignored, which keeps this consistent with the typed Equals.
                return Equals(obj);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Decision other = obj as Decision;
                if (other != null) return Equals(other, comp);
                return false;
            }

            public bool Equals(Decision obj)
            {
                if (obj == null) return false;
                // Equal tags mean the same case, which makes the cast to Wait below valid.
                if (Tag != obj.Tag) return false;
                if (this is Wait wait)
                {
                    return wait.item == ((Wait)obj).item;
                }
                return true;
            }

            public sealed override bool Equals(object obj)
            {
                Decision other = obj as Decision;
                if (other != null) return Equals(other);
                return false;
            }

            /// <summary>
            /// The only case with a payload, namely the number of milliseconds still to wait.
            /// </summary>
            [Serializable]
            [DebuggerTypeProxy(typeof(WaitDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Wait : Decision
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly int item;

                internal Wait(int item)
                {
                    this.item = item;
                }

                public int Item => item;
            }

            [Serializable]
            [DebuggerTypeProxy(typeof(ExecuteDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class ExecuteCase : Decision
            {
                internal ExecuteCase()
                {
                }
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(IgnoreDebugView))]
            internal class IgnoreCase : Decision
            {
                internal IgnoreCase()
                {
                }
            }

            /// <summary>
            /// Shows the Wait delay in the debugger in place of the hidden field.
            /// </summary>
            internal class WaitDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Wait _obj;

                public WaitDebugView(Wait obj)
                {
                    _obj = obj;
                }

                public int Item => _obj.item;
            }

            internal class ExecuteDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ExecuteCase _obj;

                public ExecuteDebugView(ExecuteCase obj)
                {
                    _obj = obj;
                }
            }

            internal class IgnoreDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal IgnoreCase _obj;

                public IgnoreDebugView(IgnoreCase obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Case numbers Wait 0, Execute 1, Ignore 2; changing them changes the sort order.
            /// </summary>
            public static class Tags
            {
                public const int Wait = 0;
                public const int Execute = 1;
                public const int Ignore = 2;
            }
        }
    }
}
