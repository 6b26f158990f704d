using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Per-monitor DPI (96 where it cannot be read) and the DPI awareness contexts.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class DpiNative
    {
        public static uint GetDpiForMonitorHandle(IntPtr monitor) =>
            Native.GetDpiForMonitor(monitor, 0, out uint x, out uint _) >= 0 ? x : 96u;

        public static uint GetDpiForPoint(int x, int y) =>
            GetDpiForMonitorHandle(NativeWindowApi.MonitorFromPoint(new NativePoint(x, y), 2));

        public static uint GetDpiForRect(int left, int top, int width, int height)
        {
            var rect = new NativeRect2 { Left = left, Top = top, Right = left + width, Bottom = top + height };
            return GetDpiForMonitorHandle(Native.MonitorFromRect(ref rect, 2));
        }

        /// <summary>DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 for the process.</summary>
        public static bool EnablePerMonitorV2() => Native.SetProcessDpiAwarenessContext(new IntPtr(-4));

        /// <summary>Makes the calling thread DPI unaware; returns the context to restore.</summary>
        public static IntPtr SetThreadUnaware() => Native.SetThreadDpiAwarenessContext(new IntPtr(-1));

        public static void RestoreThreadContext(IntPtr context) => Native.SetThreadDpiAwarenessContext(context);

        public static void DestroyScaledIcon(IntPtr icon) => Native.DestroyIcon(icon);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class DpiHelper
    {
        public static uint GetDpiForMonitorHandle(IntPtr monitor) => DpiNative.GetDpiForMonitorHandle(monitor);
        public static uint GetDpiForPoint(int x, int y) => DpiNative.GetDpiForPoint(x, y);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class DpiApi2
    {
        public static uint GetDpiForWindow(IntPtr hwnd) => NativeWindowApi.GetDpiForWindow(hwnd);
    }
}
