/*
 * Converts between a window's bounds and its visible frame using a caller-supplied function that
 * maps a DPI to (top, left, right, bottom) margins, and moves windows with those results. read,
 * target and snapBase all go through convert, which applies WindowFrameMargin.outset or inset with
 * the four margins bound. When the margins at a DPI are all zero, the snap paths measure the real
 * frame from the DWM extended frame bounds instead. Moves record a Prepared entry, keyed by window
 * handle, in a process-wide concurrent map through prepare, and take claims it later. Both check
 * the handle's process and thread IDs, so an entry for a reused handle is dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static class FramePlacement
    {
        /// <summary>
        /// DWM attribute index for the extended frame bounds, the screen rectangle covered by the
        /// window's visible frame; snapInsets reads it.
        /// </summary>
        private const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;

        /// <summary>
        /// Backing store for pending: one Prepared per window handle, shared across all threads.
        /// </summary>
        private static readonly ConcurrentDictionary<IntPtr, Prepared> pendingStore = new ConcurrentDictionary<IntPtr, Prepared>();

        /// <summary>
        /// Record of a move in progress: the margin function, the bounds recorded by prepare, and
        /// the window's (process ID, thread ID) when it was recorded.
        /// </summary>
        public sealed class Prepared
        {
            internal FSharpFunc<int, Tuple<int, int, int, int>> marginFunc;
            internal Rect boundsRect;
            internal Tuple<int, int> identityPair;

            public FSharpFunc<int, Tuple<int, int, int, int>> margin { get { return marginFunc; } }
            public Rect bounds { get { return boundsRect; } }
            public Tuple<int, int> identity { get { return identityPair; } }

            public Prepared(FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds, Tuple<int, int> identity)
            {
                marginFunc = margin;
                boundsRect = bounds;
                identityPair = identity;
            }

            public override string ToString()
            {
                // "%+A" prints the object with F#'s structured formatter.
                var format = new PrintfFormat<FSharpFunc<Prepared, string>, Unit, string, string, Prepared>("%+A");
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Prepared, string>>(format).Invoke(this);
            }
        }

        /// <summary>
        /// WindowFrameMargin.outset with the four margins already bound, so that convert can apply
        /// it to a Bounds.
        /// </summary>
        internal sealed class OutsetClosure : FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds>
        {
            private readonly int top;
            private readonly int left;
            private readonly int right;
            private readonly int bottom;

            internal OutsetClosure(int top, int left, int right, int bottom)
            {
                this.top = top;
                this.left = left;
                this.right = right;
                this.bottom = bottom;
            }

            public override WindowFrameMargin.Bounds Invoke(WindowFrameMargin.Bounds bounds)
            {
                return WindowFrameMargin.outset(top, left, right, bottom, bounds);
            }
        }

        /// <summary>
        /// Builds an OutsetClosure from a margin tuple, taking Item1 to Item4 as top, left, right,
        /// bottom.
        /// </summary>
        internal sealed class OutsetFactory : FSharpFunc<Tuple<int, int, int, int>, FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds>>
        {
            internal static readonly OutsetFactory Instance = new OutsetFactory();

            public override FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds> Invoke(Tuple<int, int, int, int> margins)
            {
                return new OutsetClosure(margins.Item1, margins.Item2, margins.Item3, margins.Item4);
            }
        }

        /// <summary>
        /// Same shape as OutsetClosure, but it binds WindowFrameMargin.inset.
        /// </summary>
        internal sealed class InsetClosure : FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds>
        {
            private readonly int top;
            private readonly int left;
            private readonly int right;
            private readonly int bottom;

            internal InsetClosure(int top, int left, int right, int bottom)
            {
                this.top = top;
                this.left = left;
                this.right = right;
                this.bottom = bottom;
            }

            public override WindowFrameMargin.Bounds Invoke(WindowFrameMargin.Bounds bounds)
            {
                return WindowFrameMargin.inset(top, left, right, bottom, bounds);
            }
        }

        /// <summary>
        /// Singleton factory that builds an InsetClosure from a (top, left, right, bottom) tuple.
        /// </summary>
        internal sealed class InsetFactory : FSharpFunc<Tuple<int, int, int, int>, FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds>>
        {
            internal static readonly InsetFactory Instance = new InsetFactory();

            public override FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds> Invoke(Tuple<int, int, int, int> margins)
            {
                return new InsetClosure(margins.Item1, margins.Item2, margins.Item3, margins.Item4);
            }
        }

        internal static ConcurrentDictionary<IntPtr, Prepared> pending => pendingStore;

        /// <summary>
        /// Returns the same (process ID, thread ID) pair that prepare records, so a handle that has
        /// been reused can be detected.
        /// </summary>
        internal static Tuple<int, int> identity(IntPtr hwnd)
        {
            return Tuple.Create(WindowApi.GetWindowProcessId(hwnd), WindowApi.GetWindowThreadId(hwnd));
        }

        internal static int dpi(Rect bounds)
        {
            // Rounds the monitor scale to a DPI with a floor of 96. For example, scale 1.5 gives
            // 144, and scale 0.9 gives 86, which is raised to 96.
            var actual = (int)Math.Round(Dpi.scaleForRect(bounds) * 96.0);
            return 96 < actual ? actual : 96;
        }

        /// <summary>
        /// Copies the Rect into a Bounds of left, top, width and height. It applies f first to
        /// margin and then to that frame, and copies the result back into a Rect.
        /// </summary>
        internal static Rect convert<a>(
            FSharpFunc<a, FSharpFunc<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds>> f,
            a margin,
            Rect bounds)
        {
            var frame = new WindowFrameMargin.Bounds(bounds.pos.x, bounds.pos.y, bounds.size.w, bounds.size.h);
            var previewFrame = f.Invoke(margin).Invoke(frame);
            return new Rect(
                new PixelPoint(previewFrame.left, previewFrame.top),
                new PixelSize(previewFrame.width, previewFrame.height));
        }

        /// <summary>
        /// The window's restored (normal) bounds on the screen: its placement's normal position,
        /// which counts from its monitor's work area.
        /// </summary>
        public static Rect restoredBounds(Window window)
        {
            var normal = window.placement.normalPosition;
            // Flag 2 is MONITOR_DEFAULTTONEAREST, so a window that lies off every monitor still
            // maps to the closest one.
            var mon = DisplayMonitor.fromHMonitor(NativeWindowApi.MonitorFromWindow(window.hwnd, 2));
            // If no monitor is found, the normal position is returned without adjustment.
            if (mon == null) return normal;
            Pt work = mon.Value.workRect.pos, display = mon.Value.displayRect.pos;
            // Adds the work area's offset from the display origin. With a 40-pixel taskbar on the
            // left (work.x 40, display.x 0), a normal x of 100 becomes 140.
            return new Rect(new Pt(normal.pos.x + work.x - display.x, normal.pos.y + work.y - display.y), normal.size);
        }

        public static Rect read(IntPtr hwnd, FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds)
        {
            // The margins are looked up at the DPI of the given bounds, not at the window's own
            // DPI.
            var insets = margin.Invoke(dpi(bounds));
            var measured = convert(
                OutsetFactory.Instance,
                insets,
                bounds);
            // Negative margins can collapse the outset rectangle. When any margin is negative and
            // the width or height comes out zero or less, the input bounds are returned unchanged.
            return (insets.Item1 < 0 || insets.Item2 < 0 || insets.Item3 < 0 || insets.Item4 < 0) &&
                   (measured.size.w <= 0 || measured.size.h <= 0)
                ? bounds
                : measured;
        }

        /// <summary>
        /// Works in the opposite direction to read: it insets bounds by the margins at their DPI,
        /// which gives the rectangle to hand to a move.
        /// </summary>
        public static Rect target(IntPtr hwnd, FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds)
        {
            return convert(InsetFactory.Instance, margin.Invoke(dpi(bounds)), bounds);
        }

        internal static Tuple<int, int, int, int> snapInsets(
            IntPtr hwnd,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            Rect bounds)
        {
            // A nonzero margin means the caller already supplies the frame, so nothing is measured
            // and zero insets are returned.
            var target = margin.Invoke(dpi(bounds));
            if (target.Item1 != 0 || target.Item2 != 0 || target.Item3 != 0 || target.Item4 != 0)
            {
                return Tuple.Create(0, 0, 0, 0);
            }

            try
            {
                var window = new WindowSystem().windowFromHwnd.Invoke(hwnd);
                // A minimized or maximized window gives zero insets, the same as a failed DWM call
                // or any exception.
                if (window.isMinimized || window.isMaximized)
                {
                    return Tuple.Create(0, 0, 0, 0);
                }

                var current = window.bounds;
                NativeRect2 outer;
                // A nonzero return is a failed HRESULT.
                if (DwmApi.DwmGetWindowAttribute(hwnd, DWMWA_EXTENDED_FRAME_BOUNDS, out outer, Marshal.SizeOf(typeof(NativeRect2))) != 0)
                {
                    return Tuple.Create(0, 0, 0, 0);
                }
                // The insets come from comparing the window's current bounds with the DWM frame
                // rectangle. They therefore reflect where the window is now, not the bounds
                // argument, which only selects the DPI for the margin lookup.
                return WindowFrameMargin.frameInsets(
                    new WindowFrameMargin.Bounds(current.pos.x, current.pos.y, current.size.w, current.size.h),
                    new WindowFrameMargin.Bounds(outer.Left, outer.Top, outer.Right - outer.Left, outer.Bottom - outer.Top));
            }
            catch (Exception)
            {
                return Tuple.Create(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Removes the measured frame from bounds with an inset, then passes the result through
        /// read with the margin function.
        /// </summary>
        public static Rect readSnap(
            IntPtr hwnd,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            Rect bounds)
        {
            return read(
                hwnd,
                margin,
                convert(InsetFactory.Instance, snapInsets(hwnd, margin, bounds), bounds));
        }

        public static Rect previewVisible(
            IntPtr hwnd,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            bool isSnap,
            Rect bounds)
        {
            // Snap previews and nonzero margins are returned as they are; only the zero-margin
            // case is adjusted.
            if (isSnap)
            {
                return bounds;
            }
            var target = margin.Invoke(dpi(bounds));
            if (target.Item1 != 0 || target.Item2 != 0 || target.Item3 != 0 || target.Item4 != 0)
            {
                return bounds;
            }
            var window = new WindowSystem().windowFromHwnd.Invoke(hwnd);
            // The measured insets are in the window's current DPI (at least 96), and each is
            // rescaled to the DPI of bounds before insetting. For example, an inset of 7 at 96 DPI
            // with bounds at 144 gives 7*144/96 = 10.5, which Math.Round's default
            // round-half-to-even makes 10.
            var sourceDpi = (int)DpiApi2.GetDpiForWindow(hwnd);
            var sourceMargin = 96 < sourceDpi ? sourceDpi : 96;
            var sourceInsets = snapInsets(hwnd, margin, window.bounds);
            return convert(
                InsetFactory.Instance,
                Tuple.Create(
                    ScaleCoordinate(bounds, sourceMargin, sourceInsets.Item1),
                    ScaleCoordinate(bounds, sourceMargin, sourceInsets.Item2),
                    ScaleCoordinate(bounds, sourceMargin, sourceInsets.Item3),
                    ScaleCoordinate(bounds, sourceMargin, sourceInsets.Item4)),
                bounds);
        }

        /// <summary>
        /// Outsets bounds by the measured frame insets, the reverse of the inset that readSnap
        /// applies.
        /// </summary>
        internal static Rect snapBase(
            IntPtr hwnd,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            Rect bounds)
        {
            return convert(OutsetFactory.Instance, snapInsets(hwnd, margin, bounds), bounds);
        }

        public static Rect moveSnap(
            Window window,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            Rect bounds)
        {
            // If the target lies on a monitor with a different scale, the window is first moved
            // there by position only, so that its DPI change settles before the frame is measured.
            if (Dpi.scaleForRect(window.bounds) != Dpi.scaleForRect(bounds))
            {
                var source = DpiApi2.GetDpiForWindow(window.hwnd);
                window.setPositionOnly(bounds.pos.x, bounds.pos.y);
                // Polls every 10 ms for roughly 200 ms until the window reports a new DPI, then
                // waits another 20 ms if it did change.
                for (var waited = 0; waited < 200 && DpiApi2.GetDpiForWindow(window.hwnd) == source; waited += 10)
                {
                    Thread.Sleep(10);
                }
                if (DpiApi2.GetDpiForWindow(window.hwnd) != source)
                {
                    Thread.Sleep(20);
                }
            }
            // snapBase measures the frame at the window's current DPI, so the first move can
            // itself change the DPI and the frame size.
            var firstSource = DpiApi2.GetDpiForWindow(window.hwnd);
            var first = target(window.hwnd, margin, snapBase(window.hwnd, margin, bounds));
            window.move(first);
            if (DpiApi2.GetDpiForWindow(window.hwnd) != firstSource)
            {
                Thread.Sleep(20);
            }
            // Measuring again after the move gives the final rectangle. A second move happens only
            // if it differs from the first, and final is returned in either case.
            var final = target(window.hwnd, margin, snapBase(window.hwnd, margin, bounds));
            if (!Equals(final, first))
            {
                window.move(final);
            }
            return final;
        }

        public static void prepare(IntPtr hwnd, FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds)
        {
            // Before recording, drops every entry whose handle no longer reports its recorded
            // process and thread IDs. The ICollection Remove removes an entry only when the stored
            // value still equals the one enumerated, so an entry another thread replaced in the
            // meantime is kept.
            foreach (var entry in pending.ToArray())
            {
                var stale = entry.Key;
                var processId = WindowApi.GetWindowProcessId(stale);
                var threadId = WindowApi.GetWindowThreadId(stale);
                var preparedIdentity = entry.Value.identity;
                if (processId != preparedIdentity.Item1 || threadId != preparedIdentity.Item2)
                {
                    ((ICollection<KeyValuePair<IntPtr, Prepared>>)pending).Remove(entry);
                }
            }
            // Overwrites any entry already held for hwnd.
            pending[hwnd] = new Prepared(
                margin,
                bounds,
                Tuple.Create(WindowApi.GetWindowProcessId(hwnd), WindowApi.GetWindowThreadId(hwnd)));
        }

        /// <summary>
        /// Removes the entry for hwnd whether or not it still matches. It returns Some only if the
        /// handle still has the recorded process and thread IDs; otherwise it returns null, which
        /// is F#'s None.
        /// </summary>
        public static FSharpOption<Prepared> take(IntPtr hwnd)
        {
            Prepared prepared;
            if (pending.TryRemove(hwnd, out prepared))
            {
                var processId = WindowApi.GetWindowProcessId(hwnd);
                var threadId = WindowApi.GetWindowThreadId(hwnd);
                var preparedIdentity = prepared.identity;
                if (processId == preparedIdentity.Item1 && threadId == preparedIdentity.Item2)
                {
                    return FSharpOption<Prepared>.Some(prepared);
                }
            }

            return null;
        }

        public static void moveDetached(Window window, FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds)
        {
            // The target is computed from the requested bounds, and the pending entry stores those
            // requested bounds, not the inset rectangle that is moved to.
            var target = FramePlacement.target(window.hwnd, margin, bounds);
            prepare(window.hwnd, margin, bounds);
            try
            {
                window.move(target);
            }
            catch (Exception)
            {
                // If the move fails, the pending entry is removed so that no record outlives it,
                // and the exception is rethrown.
                take(window.hwnd);
                throw;
            }
        }
        /// <summary>
        /// Records the frame-outset base of bounds, as computed by snapBase, rather than bounds
        /// itself.
        /// </summary>
        public static void prepareSnap(IntPtr hwnd, FSharpFunc<int, Tuple<int, int, int, int>> margin, Rect bounds)
        {
            prepare(hwnd, margin, snapBase(hwnd, margin, bounds));
        }

        public static void moveDetachedSnap(
            Window window,
            FSharpFunc<int, Tuple<int, int, int, int>> margin,
            Rect bounds)
        {
            var target = margin.Invoke(dpi(bounds));
            // Nonzero margins use the plain detached path, where the margins alone define the
            // frame.
            if (target.Item1 != 0 || target.Item2 != 0 || target.Item3 != 0 || target.Item4 != 0)
            {
                moveDetached(window, margin, bounds);
                return;
            }
            try
            {
                var final = moveSnap(window, margin, bounds);
                // The recorded bounds are the final moved rectangle passed through read, not the
                // bounds that were requested.
                prepare(window.hwnd, margin, read(window.hwnd, margin, final));
            }
            catch (Exception)
            {
                // As in moveDetached, a failure clears the pending entry before the exception is
                // rethrown.
                take(window.hwnd);
                throw;
            }
        }

        /// <summary>
        /// Rescales value from sourceDpi to the DPI of bounds, rounding to the nearest integer.
        /// </summary>
        internal static int ScaleCoordinate(Rect bounds, int sourceDpi, int value)
        {
            return (int)Math.Round((double)value * (double)dpi(bounds) / (double)sourceDpi);
        }
    }

    public static class TitleTrace
    {
        /// <summary>
        /// The callback is never invoked, so the message string is never built.
        /// </summary>
        public static void log(FSharpFunc<Unit, string> f)
        {
        }
    }
}
