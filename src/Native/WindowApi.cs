using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class WindowApi
    {
        public static int GetWindowProcessId(IntPtr hwnd)
        {
            Native.GetWindowThreadProcessId(hwnd, out uint pid);
            return (int)pid;
        }

        public static int GetWindowThreadId(IntPtr hwnd) => (int)Native.GetWindowThreadProcessId(hwnd, out uint _);

        /// <summary>Every top-level window, front first (EnumWindows order).</summary>
        public static IntPtr[] GetWindowsInZOrder()
        {
            var list = new List<IntPtr>();
            Native.EnumWindows((hwnd, _) => { list.Add(hwnd); return true; }, IntPtr.Zero);
            return list.ToArray();
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class WindowProcessInfo
    {
        public static int GetWindowProcessId(IntPtr hwnd) => WindowApi.GetWindowProcessId(hwnd);
        public static int GetWindowThreadId(IntPtr hwnd) => WindowApi.GetWindowThreadId(hwnd);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class KeyboardNative
    {
        /// <summary>Told how long each step of a placement took, in milliseconds.</summary>
        public delegate void PlacementTiming(string step, double ms);

        public static bool IsKeyPressed(int vk) => (Native.GetAsyncKeyState(vk) & 0x8000) != 0;

        public static IntPtr[] GetWindowsInZOrder() => WindowApi.GetWindowsInZOrder();

        public static bool FlashWindow(IntPtr hwnd, uint flags, int count)
        {
            var info = new Native.FLASHWINFO { cbSize = Marshal.SizeOf(typeof(Native.FLASHWINFO)), hwnd = hwnd, flags = flags, count = (uint)count };
            return Native.FlashWindowEx(ref info);
        }

        /// <summary>The window as it draws itself (PW_RENDERFULLCONTENT), at its window size.</summary>
        public static Bitmap PrintWindow(IntPtr hwnd)
        {
            Native.GetWindowRect(hwnd, out NativeRect2 r);
            var bitmap = new Bitmap(Math.Max(1, r.Right - r.Left), Math.Max(1, r.Bottom - r.Top));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = g.GetHdc();
                try { Native.PrintWindow(hwnd, hdc, 2); }
                finally { g.ReleaseHdc(hdc); }
            }
            return bitmap;
        }

        /// <summary>
        /// Sets the restored rectangle (workspace coordinates) and the maximized state without
        /// activating the window: a maximize, which Windows always activates, hands the foreground
        /// back to the window that had it.
        /// </summary>
        public static bool PlaceWorkspaceWindowNoActivate(IntPtr hwnd, NativeRect2 bounds, bool maximized) =>
            place(hwnd, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, maximized, null, null);

        /// <summary>As PlaceWorkspaceWindowNoActivate, with bounds in screen coordinates.</summary>
        public static bool SetWindowMaximizedNoActivate(IntPtr hwnd, bool maximized, NativeRect2 bounds, PlacementTiming timing = null, string label = null)
        {
            var info = new Native.MONITORINFO { cbSize = Marshal.SizeOf(typeof(Native.MONITORINFO)) };
            int dx = 0, dy = 0;
            if (Native.GetMonitorInfo(Native.MonitorFromRect(ref bounds, 2), ref info))
            {
                dx = info.work.Left - info.monitor.Left;
                dy = info.work.Top - info.monitor.Top;
            }
            return place(hwnd, bounds.Left - dx, bounds.Top - dy, bounds.Right - dx, bounds.Bottom - dy, maximized, timing, label);
        }

        private static bool place(IntPtr hwnd, int left, int top, int right, int bottom, bool maximized, PlacementTiming timing, string label)
        {
            var clock = Stopwatch.StartNew();
            var placement = new Native.WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(Native.WINDOWPLACEMENT)) };
            if (!Native.GetWindowPlacement(hwnd, ref placement))
                return false;
            placement.normalPosition = new NativeRect2 { Left = left, Top = top, Right = right, Bottom = bottom };
            // SW_SHOWMAXIMIZED, or SW_SHOWNOACTIVATE for the restored state.
            placement.showCmd = maximized ? 3 : 4;
            IntPtr foreground = Native.GetForegroundWindow();
            bool ok = Native.SetWindowPlacement(hwnd, ref placement);
            timing?.Invoke((label ?? "") + "SetWindowPlacement", clock.Elapsed.TotalMilliseconds);
            if (ok && maximized && foreground != hwnd && foreground != IntPtr.Zero)
                Native.SetForegroundWindow(foreground);
            return ok;
        }
    }
}
