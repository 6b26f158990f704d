using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>A monitor with its whole area and its work area (the area less the taskbar).</summary>
    public class DisplayMonitor
    {
        public IntPtr hMonitor { get; }
        public Rect displayRect { get; }
        public Rect workRect { get; }

        protected DisplayMonitor(IntPtr hMonitor, Rect displayRect, Rect workRect)
        {
            this.hMonitor = hMonitor;
            this.displayRect = displayRect;
            this.workRect = workRect;
        }

        /// <summary>None when the handle names no monitor.</summary>
        protected static FSharpOption<T> read<T>(IntPtr hMonitor, Func<IntPtr, Rect, Rect, T> make)
        {
            var info = new Native.MONITORINFO { cbSize = Marshal.SizeOf(typeof(Native.MONITORINFO)) };
            return Native.GetMonitorInfo(hMonitor, ref info) ? FSharpOption<T>.Some(make(hMonitor, Window.toRect(info.monitor), Window.toRect(info.work))) : null;
        }

        public static FSharpOption<DisplayMonitor> fromHMonitor(IntPtr hMonitor) =>
            read(hMonitor, (h, display, work) => new DisplayMonitor(h, display, work));
    }

    /// <summary>The same monitor record, under the name the DPI code reads it by.</summary>
    public sealed class MonitorInfo : DisplayMonitor
    {
        private MonitorInfo(IntPtr hMonitor, Rect displayRect, Rect workRect) : base(hMonitor, displayRect, workRect)
        {
        }

        public static new FSharpOption<MonitorInfo> fromHMonitor(IntPtr hMonitor) =>
            read(hMonitor, (h, display, work) => new MonitorInfo(h, display, work));
    }

    /// <summary>A screen the tab menus offer as a target.</summary>
    public sealed class MonitorScreen
    {
        public DisplayMonitor mon { get; }

        public MonitorScreen(DisplayMonitor mon)
        {
            this.mon = mon;
        }
    }
}
