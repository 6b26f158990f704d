using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// A window's frame margin: how far its window rectangle reaches past the frame that shows.
    /// Margins and insets travel as (top, left, right, bottom) tuples, as in FramePlacement.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class WindowFrameMargin
    {
        public static class Native
        {
            [DllImport("kernel32.dll")]
            public static extern uint GetCurrentProcessId();
        }

        /// <summary>A rectangle as left, top, width and height.</summary>
        [Serializable]
        public sealed class Bounds
        {
            public int left { get; }
            public int top { get; }
            public int width { get; }
            public int height { get; }

            public Bounds(int left, int top, int width, int height)
            {
                this.left = left;
                this.top = top;
                this.width = width;
                this.height = height;
            }
        }

        [Serializable]
        public sealed class Margin
        {
            public int top { get; }
            public int left { get; }
            public int right { get; }
            public int bottom { get; }

            public Margin(int top, int left, int right, int bottom)
            {
                this.top = top;
                this.left = left;
                this.right = right;
                this.bottom = bottom;
            }
        }

        /// <summary>One length in pixels, measured at a DPI; a DPI of 0 means nothing was measured.</summary>
        [Serializable]
        public sealed class Measurement
        {
            public int value { get; }
            public int dpi { get; }

            public Measurement(int value, int dpi)
            {
                this.value = value;
                this.dpi = dpi;
            }
        }

        /// <summary>The last measurement kept for each edge.</summary>
        [Serializable]
        public sealed class Sticky
        {
            public Measurement top { get; }
            public Measurement left { get; }
            public Measurement right { get; }
            public Measurement bottom { get; }

            public Sticky(Measurement top, Measurement left, Measurement right, Measurement bottom)
            {
                this.top = top;
                this.left = left;
                this.right = right;
                this.bottom = bottom;
            }
        }

        /// <summary>A window's margin as seeded, with the DPI it holds for.</summary>
        [Serializable]
        public sealed class Entry
        {
            public int dpi { get; }
            public Margin margin { get; }

            public Entry(int dpi, Margin margin)
            {
                this.dpi = dpi;
                this.margin = margin;
            }
        }

        /// <summary>Margins known per window handle, until invalidated.</summary>
        [Serializable]
        public sealed class Cache
        {
            private readonly Dictionary<IntPtr, Entry> entries = new Dictionary<IntPtr, Entry>();

            public void Seed(IntPtr hwnd, int dpi, Tuple<int, int, int, int> margin)
            {
                lock (entries)
                    entries[hwnd] = new Entry(dpi, new Margin(margin.Item1, margin.Item2, margin.Item3, margin.Item4));
            }

            public void Invalidate(IntPtr hwnd)
            {
                lock (entries)
                    entries.Remove(hwnd);
            }

            /// <summary>The DPI and margin seeded for the window, or None.</summary>
            public FSharpOption<Tuple<int, Margin>> TryGet(IntPtr hwnd)
            {
                Entry entry;
                lock (entries)
                    return entries.TryGetValue(hwnd, out entry) ? FSharpOption<Tuple<int, Margin>>.Some(Tuple.Create(entry.dpi, entry.margin)) : null;
            }
        }

        /// <summary>An edge with no measurement.</summary>
        public static Measurement StickyNone { get; } = new Measurement(0, 0);

        private static int scaled(int value, int fromDpi, int toDpi) => (int)Math.Round((double)value * toDpi / fromDpi);

        private static int readEdge(int dpi, Measurement m) => m.dpi == 0 ? 0 : scaled(m.value, m.dpi, dpi);

        /// <summary>The kept edges, each scaled from the DPI it was measured at to dpi.</summary>
        public static Tuple<int, int, int, int> readSticky(int dpi, Sticky sample) =>
            Tuple.Create(readEdge(dpi, sample.top), readEdge(dpi, sample.left), readEdge(dpi, sample.right), readEdge(dpi, sample.bottom));

        public static Tuple<int, int, int, int> scale(int fromDpi, int toDpi, Margin margin) =>
            Tuple.Create(scaled(margin.top, fromDpi, toDpi), scaled(margin.left, fromDpi, toDpi), scaled(margin.right, fromDpi, toDpi), scaled(margin.bottom, fromDpi, toDpi));

        /// <summary>How far the window's rectangle reaches past its visible frame on each side.</summary>
        public static Tuple<int, int, int, int> frameInsets(Bounds window, Bounds frame) =>
            Tuple.Create(
                frame.top - window.top,
                frame.left - window.left,
                window.left + window.width - (frame.left + frame.width),
                window.top + window.height - (frame.top + frame.height));

        public static Bounds inset(int top, int left, int right, int bottom, Bounds b) =>
            new Bounds(b.left + left, b.top + top, b.width - left - right, b.height - top - bottom);

        public static Bounds outset(int top, int left, int right, int bottom, Bounds b) =>
            inset(-top, -left, -right, -bottom, b);

        /// <summary>
        /// Carries a restored (normal) placement from the source work area to the target one. The
        /// visible frame (the placement inset by the source margin) keeps its offset in the work
        /// area and its size, both cut to fit the target area. Gives the target window bounds (the
        /// frame outset by the target margin), the target frame and the source frame. Areas are
        /// left, top, width, height; margins top, left, right, bottom.
        /// </summary>
        public static Tuple<Bounds, Bounds, Bounds> mapNormalPlacement(
            int sourceLeft, int sourceTop, int sourceWidth, int sourceHeight,
            int targetLeft, int targetTop, int targetWidth, int targetHeight,
            int sourceMarginTop, int sourceMarginLeft, int sourceMarginRight, int sourceMarginBottom,
            int targetMarginTop, int targetMarginLeft, int targetMarginRight, int targetMarginBottom,
            Bounds normal)
        {
            Bounds frame = inset(sourceMarginTop, sourceMarginLeft, sourceMarginRight, sourceMarginBottom, normal);
            int width = Math.Min(frame.width, targetWidth);
            int height = Math.Min(frame.height, targetHeight);
            int left = targetLeft + Math.Max(0, Math.Min(frame.left - sourceLeft, targetWidth - width));
            int top = targetTop + Math.Max(0, Math.Min(frame.top - sourceTop, targetHeight - height));
            Bounds visible = new Bounds(left, top, width, height);
            return Tuple.Create(outset(targetMarginTop, targetMarginLeft, targetMarginRight, targetMarginBottom, visible), visible, frame);
        }
    }
}
