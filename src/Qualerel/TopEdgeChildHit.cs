/*
 * Measures how many rows, counted down from a window's top edge, return the hit value 12 when
 * probed one point at a time. The same is done for child windows that straddle that edge. children
 * enumerates child windows with EnumChildWindows and keeps only visible, child-styled windows that
 * pass sampleColumn. measureColumn probes one column of each target through a hit function.
 * HitSampler bounds that function by a 28-call budget and a 100-unit clock. Scan keeps per-handle
 * results across passes, re-probing the owner until complete and one pending child per pass.
 * combine folds the heights into one value or a fallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TopEdgeChildHit
    {
        /// <summary>
        /// Calls callback once for each child window of owner, passing parameter as the callback's
        /// second argument; children passes IntPtr.Zero and ignores it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnumChildWindows")]
        internal static extern bool EnumChildWindows(IntPtr owner, EnumCallback callback, IntPtr parameter);

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        internal static extern bool IsWindowVisible(IntPtr hwnd);

        /// <summary>
        /// Used only with index -16, which reads the window style bits tested in
        /// ChildWindowCollector.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Returns false on failure; WindowRect turns that into None instead of returning an
        /// all-zero rectangle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        internal static extern bool GetWindowRect(IntPtr hwnd, ref NativeRect bounds);

        /// <summary>
        /// The four ints are laid out in left, top, right, bottom order, matching the rectangle
        /// GetWindowRect fills, so reordering these fields would scramble every rectangle read from
        /// Win32.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        public struct NativeRect : IEquatable<NativeRect>, IStructuralEquatable, IComparable<NativeRect>, IComparable, IStructuralComparable
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Orders rectangles field by field: left first, then top, right, bottom; for example
            /// (0,5,9,9) sorts before (0,7,1,1) because the tops differ.
            /// </summary>
            public int CompareTo(NativeRect obj)
            {
                int order = left.CompareTo(obj.left);
                if (order != 0)
                {
                    return order;
                }
                order = top.CompareTo(obj.top);
                if (order != 0)
                {
                    return order;
                }
                order = right.CompareTo(obj.right);
                if (order != 0)
                {
                    return order;
                }
                return bottom.CompareTo(obj.bottom);
            }

            /// <summary>
            /// The argument is unboxed to NativeRect, so any other type makes the cast throw rather
            /// than return an order.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((NativeRect)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((NativeRect)obj);
            }

            /// <summary>
            /// Folds bottom, right, top, then left into the running hash, shifting it left 6 and
            /// right 2 and adding a fixed constant at each step. The comparer is ignored, and only
            /// the four fields feed in, so rectangles that Equals accepts always hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (bottom + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (right + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (top + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (left + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Plain field-by-field equality; the comparer plays no part.
            /// </summary>
            public bool Equals(NativeRect obj, IEqualityComparer comp)
            {
                return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (obj is NativeRect)
                {
                    return Equals((NativeRect)obj, comp);
                }
                return false;
            }

            public bool Equals(NativeRect obj)
            {
                return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
            }

            public override bool Equals(object obj)
            {
                if (obj is NativeRect)
                {
                    return Equals((NativeRect)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Shape of the EnumChildWindows callback: the first argument is the child handle and the
        /// second is the parameter passed to EnumChildWindows; returning true asks for the next
        /// child.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public delegate bool EnumCallback(IntPtr p0, IntPtr p1);

        /// <summary>
        /// Sends a message and waits at most timeout milliseconds for the reply, which is written
        /// to result.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageTimeoutW")]
        internal static extern IntPtr NativeSendMessageTimeout(IntPtr hwnd, uint message, IntPtr wparam, IntPtr lparam, uint flags, uint timeout, ref IntPtr result);

        /// <summary>
        /// Immutable rectangle record; WindowRect fills it from GetWindowRect, and sampleColumn and
        /// ProbeColumnHeight read its edges directly.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class Box : IEquatable<Box>, IStructuralEquatable, IComparable<Box>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int leftEdge;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int topEdge;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int rightEdge;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int bottomEdge;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int left
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return leftEdge;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int top
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return topEdge;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int right
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return rightEdge;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int bottom
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return bottomEdge;
                }
            }

            /// <summary>
            /// Stores the edges as given, with no check that left ≤ right or top ≤ bottom;
            /// sampleColumn and ProbeColumnHeight cope with empty or inverted boxes by returning
            /// nothing or probing zero rows.
            /// </summary>
            public Box(int left, int top, int right, int bottom)
            {
                leftEdge = left;
                topEdge = top;
                rightEdge = right;
                bottomEdge = bottom;
            }

            /// <summary>
            /// Uses F# "%+A" structured formatting, which prints the record with its field names.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Box, string>, Unit, string, string, Box>("%+A")).Invoke(this);
            }

            /// <summary>
            /// A null argument sorts before any Box, hence 1. Otherwise the result comes from
            /// CompareBoxes, in left, top, right, bottom order.
            /// </summary>
            public int CompareTo(Box obj)
            {
                if (obj != null)
                {
                    return CompareBoxes(this, obj, null);
                }
                return 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Box)obj);
            }

            /// <summary>
            /// The comparer is ignored; ordering is the same as CompareTo(Box).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Box other = (Box)obj;
                if (other != null)
                {
                    return CompareBoxesStructural(this, other, null);
                }
                return 1;
            }

            /// <summary>
            /// Uses the same mixing as NativeRect over the same four edges, so a Box and a
            /// NativeRect with equal edges hash to the same value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (bottomEdge + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (rightEdge + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (topEdge + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (leftEdge + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Null never equals a Box; otherwise all four edges must match.
            /// </summary>
            public bool Equals(Box obj, IEqualityComparer comp)
            {
                if (obj != null)
                {
                    return leftEdge == obj.leftEdge && topEdge == obj.topEdge && rightEdge == obj.rightEdge && bottomEdge == obj.bottomEdge;
                }
                return false;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Box other = obj as Box;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public bool Equals(Box obj)
            {
                if (obj != null)
                {
                    return leftEdge == obj.leftEdge && topEdge == obj.topEdge && rightEdge == obj.rightEdge && bottomEdge == obj.bottomEdge;
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                Box other = obj as Box;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed partial class Target : IEquatable<Target>, IStructuralEquatable, IComparable<Target>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Handle that the hit function is called with, and the key Scan uses for its
            /// per-target results.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IntPtr windowHandle;

            /// <summary>
            /// Rectangle that sampleColumn checks against the owner to choose the probe column.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Box targetBounds;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public IntPtr hwnd
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return windowHandle;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Box bounds
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return targetBounds;
                }
            }

            /// <summary>
            /// Scan.Advance also builds one of these for the owner itself, pairing the owner's
            /// handle with its own bounds.
            /// </summary>
            public Target(IntPtr hwnd, Box bounds)
            {
                windowHandle = hwnd;
                targetBounds = bounds;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Target, string>, Unit, string, string, Target>("%+A")).Invoke(this);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Target)obj);
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Target other = obj as Target;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                Target other = obj as Target;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class Measurement : IEquatable<Measurement>, IStructuralEquatable, IComparable<Measurement>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Number of consecutive rows from the owner's top that returned the hit value 12.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int measuredHeight;

            /// <summary>
            /// False when probing stopped because the hit function gave no answer (None, exception,
            /// budget or time exhausted), so height may be too small.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isComplete;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int height
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return measuredHeight;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool complete
            {
                [DebuggerHidden]
                [DebuggerStepThrough]
                get
                {
                    return isComplete;
                }
            }

            public Measurement(int height, bool complete)
            {
                measuredHeight = height;
                isComplete = complete;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Measurement, string>, Unit, string, string, Measurement>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by height first, then by completeness with false before true; null sorts
            /// first, hence 1.
            /// </summary>
            public int CompareTo(Measurement obj)
            {
                if (obj != null)
                {
                    int order = measuredHeight.CompareTo(obj.measuredHeight);
                    if (order != 0)
                    {
                        return order;
                    }
                    return isComplete.CompareTo(obj.isComplete);
                }
                return 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Measurement)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Measurement)obj);
            }

            /// <summary>
            /// Mixes the flag in as 0 or 1 first, then the height, with the same shift-and-add step
            /// used by Box.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + ((isComplete ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (measuredHeight + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(Measurement obj, IEqualityComparer comp)
            {
                if (obj != null)
                {
                    return measuredHeight == obj.measuredHeight && isComplete == obj.isComplete;
                }
                return false;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                Measurement other = obj as Measurement;
                if (other != null)
                {
                    return Equals(other, comp);
                }
                return false;
            }

            public bool Equals(Measurement obj)
            {
                if (obj != null)
                {
                    return measuredHeight == obj.measuredHeight && isComplete == obj.isComplete;
                }
                return false;
            }

            public sealed override bool Equals(object obj)
            {
                Measurement other = obj as Measurement;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        public static bool isVisible(IntPtr hwnd)
        {
            return IsWindowVisible(hwnd);
        }

        /// <summary>
        /// Copies the Win32 rectangle into a Box, or returns None when GetWindowRect fails.
        /// </summary>
        public static FSharpOption<Box> WindowRect(IntPtr hwnd)
        {
            NativeRect nativeRect = default(NativeRect);
            if (GetWindowRect(hwnd, ref nativeRect))
            {
                return FSharpOption<Box>.Some(new Box(nativeRect.left, nativeRect.top, nativeRect.right, nativeRect.bottom));
            }
            return null;
        }

        /// <summary>
        /// Chooses where to probe a child relative to the owner. The horizontal overlap runs from
        /// the larger left to the smaller right, and the child must cover the owner's top row:
        /// child.top ≤ owner.top &lt; child.bottom. Returns the overlap's midpoint x and the lower
        /// of the two bottoms, or None. Example: owner (100,50,500,400) and child (300,40,700,90)
        /// overlap over 300..500, giving x 400 and bottom 90.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static FSharpOption<Tuple<int, int>> sampleColumn(Box owner, Box child)
        {
            int left = owner.leftEdge;
            int childLeft = child.leftEdge;
            int maxLeft;
            if (left < childLeft)
            {
                maxLeft = childLeft;
            }
            else
            {
                maxLeft = left;
            }
            left = maxLeft;
            int ownerRight = owner.rightEdge;
            int childRight = child.rightEdge;
            int minRight;
            if (ownerRight < childRight)
            {
                minRight = ownerRight;
            }
            else
            {
                minRight = childRight;
            }
            int right = minRight;
            // Rejects an empty overlap, where touching edges count as empty, a child starting
            // below the owner's top, and a child ending at or above it.
            if (left >= right || child.topEdge > owner.topEdge || child.bottomEdge <= owner.topEdge)
            {
                return null;
            }
            // Width is positive here, so the halving rounds toward left: an overlap of 300..501
            // gives 400.
            int middle = left + (right - left) / 2;
            int ownerBottom = owner.bottomEdge;
            int childBottom = child.bottomEdge;
            int bottom;
            if (ownerBottom < childBottom)
            {
                bottom = ownerBottom;
            }
            else
            {
                bottom = childBottom;
            }
            // Taking the smaller bottom keeps ProbeColumnHeight from probing below either window.
            return FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>(middle, bottom));
        }

        /// <summary>
        /// Lexicographic order on left, top, right, bottom; the unit argument is unused.
        /// </summary>
        internal static int CompareBoxes(Box first, Box second, Unit unitVar)
        {
            int order = first.leftEdge.CompareTo(second.leftEdge);
            if (order != 0)
            {
                return order;
            }
            order = first.topEdge.CompareTo(second.topEdge);
            if (order != 0)
            {
                return order;
            }
            order = first.rightEdge.CompareTo(second.rightEdge);
            if (order != 0)
            {
                return order;
            }
            return first.bottomEdge.CompareTo(second.bottomEdge);
        }

        /// <summary>
        /// Same ordering as CompareBoxes; this one serves the IComparer overload of Box.CompareTo.
        /// </summary>
        internal static int CompareBoxesStructural(Box first, Box second, Unit unitVar)
        {
            int order = first.leftEdge.CompareTo(second.leftEdge);
            if (order != 0)
            {
                return order;
            }
            order = first.topEdge.CompareTo(second.topEdge);
            if (order != 0)
            {
                return order;
            }
            order = first.rightEdge.CompareTo(second.rightEdge);
            if (order != 0)
            {
                return order;
            }
            return first.bottomEdge.CompareTo(second.bottomEdge);
        }

        /// <summary>
        /// Requires matchValue to be Some, since .Value is read directly; measureColumn checks this
        /// first. The probe limit is min(28, max(1, ownerHeight/2), columnBottom − owner.top).
        /// Owner 50..400 with column bottom 90 gives half 175, span 40, limit 28. Owner 50..60 with
        /// column bottom 60 gives half 5, span 10, limit 5.
        /// </summary>
        internal static Measurement ProbeColumnHeight(Box owner, Target target, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> hitAt, FSharpOption<Tuple<int, int>> matchValue, Unit unitVar)
        {
            Tuple<int, int> column = matchValue.Value;
            int x = column.Item1;
            int columnBottom = column.Item2;
            int halfHeight = (owner.bottomEdge - owner.topEdge) / 2;
            int atLeastOne;
            if (1 < halfHeight)
            {
                atLeastOne = halfHeight;
            }
            else
            {
                atLeastOne = 1;
            }
            // If the owner's bottom is at or above its top, span is zero or less, the loop never
            // runs, and the result is height 0 and complete.
            int span = columnBottom - owner.topEdge;
            int limited;
            if (atLeastOne < span)
            {
                limited = atLeastOne;
            }
            else
            {
                limited = span;
            }
            int limit;
            if (28 < limited)
            {
                limit = 28;
            }
            else
            {
                limit = limited;
            }
            int height = 0;
            bool complete = true;
            bool probing = true;
            // Probes y = owner.top, owner.top+1, … in column x and counts rows while each answer
            // is 12. The first other answer stops with complete still true; a missing answer stops
            // with complete false.
            while (probing && height < limit)
            {
                FSharpOption<int> hit;
                try
                {
                    // Calls the curried hit function with handle, x and y in one step.
                    hit = FSharpFunc<IntPtr, int>.InvokeFast(hitAt, target.windowHandle, x, owner.topEdge + height);
                }
                catch (Exception)
                {
                    hit = null;
                }
                if (hit == null)
                {
                    complete = false;
                    probing = false;
                    continue;
                }
                if (hit.Value == 12)
                {
                    height++;
                    continue;
                }
                // Any answer other than 12 ends the run; the count so far is final.
                probing = false;
            }
            return new Measurement(height, complete);
        }

        /// <summary>
        /// Returns the largest of ownerHeight and the child heights, or fallback when that maximum
        /// is zero or less. combine(16, 3, [7]) gives 7; combine(16, 0, [0; 0]) gives 16.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1
        })]
        public static int combine(int fallback, int ownerHeight, FSharpList<int> childHeights)
        {
            int tallest = ListModule.Fold(MaxFolder.Instance, ownerHeight, childHeights);
            if (tallest > 0)
            {
                return tallest;
            }
            return fallback;
        }

        /// <summary>
        /// Lists the child windows of owner that pass ChildWindowCollector's checks, in enumeration
        /// order, each with its current rectangle.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static FSharpList<Target> children(IntPtr owner, Box bounds)
        {
            List<Target> found = new List<Target>();
            EnumCallback callback = new EnumCallback(new ChildWindowCollector(bounds, found).Invoke);
            bool result = EnumChildWindows(owner, callback, IntPtr.Zero);
            return SeqModule.ToList(found);
        }

        /// <summary>
        /// Reduces each target to its handle, left and top offsets from the owner, and bottom
        /// offset capped at 28, then sorts the tuples. Sorting makes the result independent of the
        /// order children were enumerated in. Example: owner left 100 and top 50, child
        /// (300,40,700,90) gives (handle, 200, −10, 28), the bottom offset 40 being capped.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static FSharpList<Tuple<IntPtr, int, int, int>> signature(Box owner, FSharpList<Target> targets)
        {
            return ListModule.Sort(ListModule.Map(new TargetSignatureMapper(owner), targets));
        }

        /// <summary>
        /// A target that no longer straddles the owner's top edge yields height 0 marked complete,
        /// so Scan stops revisiting it.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1
        })]
        public static Measurement measureColumn(Box owner, Target target, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> hitAt)
        {
            FSharpOption<Tuple<int, int>> column = sampleColumn(owner, target.targetBounds);
            if (column != null)
            {
                return ProbeColumnHeight(owner, target, hitAt, column, null);
            }
            return new Measurement(0, complete: true);
        }

        /// <summary>
        /// Gives this target a fresh budget of 28 hit calls. The FSharpRef is shared with
        /// HitSampler, which decrements it on each call. The probe limit is itself at most 28, so
        /// one column cannot probe more rows than the budget.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1,
            1
        })]
        public static Measurement measureTargetWith(FSharpFunc<Unit, int> elapsed, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> send, Box bounds, Target target)
        {
            FSharpRef<int> remaining = new FSharpRef<int>(28);
            return measureColumn(bounds, target, new HitSampler(elapsed, send, remaining));
        }

        /// <summary>
        /// The stopwatch starts here, so each target measured gets its own time window rather than
        /// sharing one across the scan.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static Measurement measureTarget(Box bounds, Target target)
        {
            Stopwatch timer = Stopwatch.StartNew();
            return measureTargetWith(new ElapsedClock(timer), SendHitFunc.Instance, bounds, target);
        }

        /// <summary>
        /// Runs max(1, targets.Length) passes over a fresh Scan and returns only the last pass's
        /// result. 0 targets give 1 pass; 3 targets give 3. Each pass probes the owner while
        /// incomplete and one pending child. If every probe completes on its first try, the passes
        /// reach every child once. Otherwise some children are still unprobed and the result stays
        /// incomplete.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1,
            1
        })]
        public static Measurement measure(IntPtr owner, Box bounds, FSharpList<Target> targets, int fallback)
        {
            Scan scan = new Scan();
            Measurement result = new Measurement(0, complete: false);
            int lastPass;
            int pass = 0;
            // With an empty list this is −1, which the clamp below raises to 0, so the owner is
            // still probed once.
            int lastIndex = targets.Length - 1;
            int clampedLast;
            if (0 < lastIndex)
            {
                clampedLast = lastIndex;
            }
            else
            {
                clampedLast = 0;
            }
            lastPass = clampedLast;
            if (lastPass >= pass)
            {
                do
                {
                    result = scan.Advance(owner, bounds, targets, fallback, TargetMeasurer.Instance);
                    pass++;
                }
                while (pass != lastPass + 1);
            }
            return result;
        }

        /// <summary>
        /// Pairs key with the height only when the measurement is complete; incomplete results give
        /// None.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static FSharpOption<Tuple<TKey, int>> completedEntry<TKey>(TKey key, Measurement result)
        {
            if (result.isComplete)
            {
                return FSharpOption<Tuple<TKey, int>>.Some(new Tuple<TKey, int>(key, result.measuredHeight));
            }
            return null;
        }

        /// <summary>
        /// True only when geometry is unchanged and now − last &lt; 1000. now 5400 and last 4500
        /// give true; last 4400 gives false.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1
        })]
        public static bool reuseChildren(long now, long last, bool sameGeometry)
        {
            if (sameGeometry)
            {
                return now - last < 1000;
            }
            return false;
        }

        /// <summary>
        /// Uses the complementary threshold: exactly 1000 apart counts as due. For the same two
        /// timestamps, reuseChildren (with same geometry) and retryDue are never both true.
        /// </summary>
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static bool retryDue(long now, long last)
        {
            return now - last >= 1000;
        }

        /// <summary>
        /// A complete measurement replaces whatever came before. An incomplete one keeps the larger
        /// of the old and new heights and stays incomplete, so a cut-short retry never lowers a
        /// stored height. Previous (9, complete) and current (4, incomplete) give (9, incomplete);
        /// no previous and current (4, incomplete) give (4, incomplete).
        /// </summary>
        internal static Measurement MergeMeasurement(FSharpOption<Measurement> previous, Measurement current)
        {
            if (current.isComplete)
            {
                return current;
            }
            int previousHeight = OptionModule.DefaultValue(0, OptionModule.Map(HeightSelector.Instance, previous));
            int currentHeight = current.measuredHeight;
            int height;
            if (previousHeight < currentHeight)
            {
                height = currentHeight;
            }
            else
            {
                height = previousHeight;
            }
            return new Measurement(height, current.isComplete);
        }

        /// <summary>
        /// Two-argument max, used by combine as the fold step.
        /// </summary>
        [Serializable]
        internal sealed class MaxFolder : OptimizedClosures.FSharpFunc<int, int, int>
        {
            internal static readonly MaxFolder Instance = new MaxFolder();

            [DebuggerNonUserCode]
            internal MaxFolder()
            {
            }

            public override int Invoke(int e1, int e2)
            {
                if (e1 < e2)
                {
                    return e2;
                }
                return e1;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ChildWindowCollector
        {
            /// <summary>
            /// Owner rectangle each child's rectangle is checked against with sampleColumn.
            /// </summary>
            public Box bounds;

            /// <summary>
            /// List that children reads after EnumChildWindows returns; the callback adds to it in
            /// place.
            /// </summary>
            public List<Target> found;

            public ChildWindowCollector(Box bounds, List<Target> found)
            {
                this.bounds = bounds;
                this.found = found;
            }

            internal bool Invoke(IntPtr hwnd, IntPtr _arg1)
            {
                // Skips invisible windows and windows whose style (index −16) lacks bit
                // 0x40000000.
                if (IsWindowVisible(hwnd) && (GetWindowLong(hwnd, -16) & 0x40000000) != 0)
                {
                    FSharpOption<Box> childRect = WindowRect(hwnd);
                    if (childRect != null)
                    {
                        Box value = childRect.Value;
                        // Keeps a child only if it overlaps the owner horizontally and covers the
                        // owner's top row.
                        if (sampleColumn(bounds, value) != null)
                        {
                            found.Add(new Target(hwnd, value));
                        }
                    }
                }
                // Returning true every time lets enumeration continue past rejected windows.
                return true;
            }
        }

        [Serializable]
        internal sealed class TargetSignatureMapper : FSharpFunc<Target, Tuple<IntPtr, int, int, int>>
        {
            /// <summary>
            /// Owner rectangle the offsets are measured from.
            /// </summary>
            public Box owner;

            [DebuggerNonUserCode]
            internal TargetSignatureMapper(Box owner)
            {
                this.owner = owner;
            }

            public override Tuple<IntPtr, int, int, int> Invoke(Target t)
            {
                IntPtr handle = t.windowHandle;
                int leftOffset = t.targetBounds.leftEdge - owner.leftEdge;
                int topOffset = t.targetBounds.topEdge - owner.topEdge;
                int bottomOffset = t.targetBounds.bottomEdge - owner.topEdge;
                int cappedBottom;
                if (28 < bottomOffset)
                {
                    cappedBottom = 28;
                }
                else
                {
                    cappedBottom = bottomOffset;
                }
                // Capping the bottom at 28 matches the probe limit, so growth beyond 28 rows below
                // the top does not change the signature.
                return new Tuple<IntPtr, int, int, int>(handle, leftOffset, topOffset, cappedBottom);
            }
        }

        [Serializable]
        internal sealed class HitSampler : OptimizedClosures.FSharpFunc<IntPtr, int, int, FSharpOption<int>>
        {
            /// <summary>
            /// Returns time used so far; Invoke subtracts it from 100 before each call.
            /// </summary>
            public FSharpFunc<Unit, int> elapsed;

            public FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> send;

            /// <summary>
            /// Call budget shared with measureTargetWith; it only falls on calls that actually
            /// reach send.
            /// </summary>
            public FSharpRef<int> remaining;

            [DebuggerNonUserCode]
            internal HitSampler(FSharpFunc<Unit, int> elapsed, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> send, FSharpRef<int> remaining)
            {
                this.elapsed = elapsed;
                this.send = send;
                this.remaining = remaining;
            }

            public override FSharpOption<int> Invoke(IntPtr hwnd, int x, int y)
            {
                // Elapsed 75 leaves 25 and a timeout of 25; elapsed 10 leaves 90, and the timeout
                // is capped at 60.
                int timeLeft = 100 - elapsed.Invoke(null);
                // Returning None here makes ProbeColumnHeight stop and mark the measurement
                // incomplete.
                if (remaining.contents <= 0 || timeLeft <= 0)
                {
                    return null;
                }
                remaining.contents--;
                FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, FSharpOption<int>>>> sender = send;
                IntPtr arg = hwnd;
                // y goes in the high 16 bits and x in the low 16. x 400 and y 50 give 50×65536 +
                // 400 = 3277200. A negative coordinate keeps only its low 16 two's-complement
                // bits, and y ≥ 0x8000 makes the packed value negative.
                int packed = ((y & 0xFFFF) << 16) | (x & 0xFFFF);
                int timeout;
                if (60 < timeLeft)
                {
                    timeout = 60;
                }
                else
                {
                    timeout = timeLeft;
                }
                return FSharpFunc<IntPtr, int>.InvokeFast(sender, arg, packed, timeout);
            }
        }

        [Serializable]
        internal sealed class ElapsedClock : FSharpFunc<Unit, int>
        {
            /// <summary>
            /// Started by measureTarget; Invoke truncates its milliseconds to int.
            /// </summary>
            public Stopwatch timer;

            [DebuggerNonUserCode]
            internal ElapsedClock(Stopwatch timer)
            {
                this.timer = timer;
            }

            public override int Invoke(Unit unitVar0)
            {
                return (int)timer.ElapsedMilliseconds;
            }
        }

        [Serializable]
        internal sealed class SendHitFunc : OptimizedClosures.FSharpFunc<IntPtr, int, int, FSharpOption<int>>
        {
            /// <summary>
            /// Shared stateless instance that adapts sendHit to the curried three-argument shape
            /// that HitSampler calls.
            /// </summary>
            internal static readonly SendHitFunc Instance = new SendHitFunc();

            [DebuggerNonUserCode]
            internal SendHitFunc()
            {
            }

            public override FSharpOption<int> Invoke(IntPtr hwnd, int packed, int timeout)
            {
                return sendHit(hwnd, packed, timeout);
            }
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        public partial class Scan
        {
            /// <summary>
            /// Scan's merged measurement of the owner itself: None before the first Advance, then
            /// kept and re-probed only while incomplete.
            /// </summary>
            internal FSharpOption<Measurement> ownResult;

            /// <summary>
            /// Merged result per child handle; once an entry is complete, PendingTargetFilter drops
            /// that child from further probing.
            /// </summary>
            internal Dictionary<IntPtr, Measurement> results;

            /// <summary>
            /// Round-robin cursor that only grows; Advance takes it modulo the current pending
            /// count.
            /// </summary>
            internal int nextChild;

            /// <summary>
            /// One pass: probe the owner if needed, probe one pending child, then combine the
            /// owner's result and every target's stored result into a single Measurement. sample is
            /// called as sample(bounds, target); measure passes TargetMeasurer.
            /// </summary>
            public Measurement Advance(IntPtr owner, Box bounds, FSharpList<Target> targets, int fallback, FSharpFunc<Box, FSharpFunc<Target, Measurement>> sample)
            {
                // ForAll on None is true, so the owner is probed on the first pass and again on
                // each pass while its result is incomplete.
                if (OptionModule.ForAll(IncompleteFilter.Instance, ownResult))
                {
                    // The owner is measured as a Target of itself; sampleColumn(bounds, bounds)
                    // then picks its own midpoint and bottom.
                    ownResult = FSharpOption<Measurement>.Some(MergeMeasurement(ownResult, FSharpFunc<Box, Target>.InvokeFast(sample, bounds, new Target(owner, bounds))));
                }
                // Pending means no stored result yet or an incomplete one.
                FSharpList<Target> pending = ListModule.Filter(new PendingTargetFilter(this), targets);
                // A non-null tail means the list is non-empty.
                if (pending.TailOrNull != null)
                {
                    // The pending list shrinks as children complete, so the modulo keeps the index
                    // in range. With pending [B; C] and nextChild 1, C is probed; with [B] and
                    // nextChild 2, B is probed.
                    Target target = pending[nextChild % pending.Length];
                    nextChild++;
                    // The stored result, if any, goes into the merge so an incomplete retry cannot
                    // lower its height.
                    FSharpOption<Measurement> previous = ((!results.ContainsKey(target.windowHandle)) ? null : FSharpOption<Measurement>.Some(results[target.windowHandle]));
                    results[target.windowHandle] = MergeMeasurement(previous, FSharpFunc<Box, Target>.InvokeFast(sample, bounds, target));
                }
                // Targets never probed map to height 0 incomplete, which keeps the overall result
                // incomplete until they are measured.
                FSharpList<Measurement> measurements = ListModule.Map(new ResultLookup(this), targets);
                // Always Some here, because the first step fills it whenever it was None.
                Measurement ownMeasurement = ownResult.Value;
                int height = combine(fallback, ownMeasurement.measuredHeight, ListModule.Map(HeightOf.Instance, measurements));
                bool complete;
                // Complete only when the owner and every listed target are complete; stored
                // results for handles not in targets are ignored.
                if (ownMeasurement.isComplete)
                {
                    complete = ListModule.ForAll(CompleteSelector.Instance, measurements);
                }
                else
                {
                    complete = false;
                }
                return new Measurement(height, complete);
            }
        }

        [Serializable]
        internal sealed class HeightSelector : FSharpFunc<Measurement, int>
        {
            /// <summary>
            /// Shared instance that reads a measurement's height, used by MergeMeasurement on the
            /// optional previous result.
            /// </summary>
            internal static readonly HeightSelector Instance = new HeightSelector();

            [DebuggerNonUserCode]
            internal HeightSelector()
            {
            }

            public override int Invoke(Measurement p)
            {
                return p.measuredHeight;
            }
        }

        [Serializable]
        internal sealed class IncompleteFilter : FSharpFunc<Measurement, bool>
        {
            /// <summary>
            /// Shared instance whose test is true for incomplete measurements; with ForAll it also
            /// accepts None.
            /// </summary>
            internal static readonly IncompleteFilter Instance = new IncompleteFilter();

            [DebuggerNonUserCode]
            internal IncompleteFilter()
            {
            }

            public override bool Invoke(Measurement r)
            {
                return !r.isComplete;
            }
        }

        [Serializable]
        internal sealed partial class PendingTargetFilter : FSharpFunc<Target, bool>
        {
            /// <summary>
            /// Scan whose results this filter reads.
            /// </summary>
            public Scan @this;

            public override bool Invoke(Target t)
            {
                if (!@this.results.ContainsKey(t.windowHandle))
                {
                    return true;
                }
                // Targets with a stored but incomplete result stay pending so they are retried.
                return !@this.results[t.windowHandle].isComplete;
            }
        }

        [Serializable]
        internal sealed partial class ResultLookup : FSharpFunc<Target, Measurement>
        {
            /// <summary>
            /// Scan whose results this lookup reads.
            /// </summary>
            public Scan @this;

            public override Measurement Invoke(Target t)
            {
                if (@this.results.ContainsKey(t.windowHandle))
                {
                    return @this.results[t.windowHandle];
                }
                return new Measurement(0, complete: false);
            }
        }

        [Serializable]
        internal sealed class HeightOf : FSharpFunc<Measurement, int>
        {
            /// <summary>
            /// Shared instance that extracts heights for combine.
            /// </summary>
            internal static readonly HeightOf Instance = new HeightOf();

            [DebuggerNonUserCode]
            internal HeightOf()
            {
            }

            public override int Invoke(Measurement r)
            {
                return r.measuredHeight;
            }
        }

        [Serializable]
        internal sealed class CompleteSelector : FSharpFunc<Measurement, bool>
        {
            /// <summary>
            /// Shared instance used to test that every target measurement is complete.
            /// </summary>
            internal static readonly CompleteSelector Instance = new CompleteSelector();

            [DebuggerNonUserCode]
            internal CompleteSelector()
            {
            }

            public override bool Invoke(Measurement r)
            {
                return r.isComplete;
            }
        }

        [Serializable]
        internal sealed class TargetMeasurer : OptimizedClosures.FSharpFunc<Box, Target, Measurement>
        {
            /// <summary>
            /// Default sampler for measure: each call runs measureTarget, so every owner or child
            /// probe gets its own stopwatch and its own 28-call budget.
            /// </summary>
            internal static readonly TargetMeasurer Instance = new TargetMeasurer();

            [DebuggerNonUserCode]
            internal TargetMeasurer()
            {
            }

            public override Measurement Invoke(Box bounds, Target target)
            {
                return measureTarget(bounds, target);
            }
        }
    }
}
