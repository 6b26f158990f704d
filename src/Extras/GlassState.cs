using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
    /// <summary>The glass host's state (TabGlassHost reads and writes it through its own names).</summary>
    internal static class SharedState
    {
        internal static int initTrigger;
        internal static int generation;
        internal static int conditionsQueued;
        internal static long conditionsAt;
        internal static bool closing;
        internal static readonly FSharpEvent<Unit> changedEvent = new FSharpEvent<Unit>();
        internal static IEvent<FSharpHandler<Unit>, Unit> changed => changedEvent.Publish;
        internal static readonly Dictionary<Invoker, Dictionary<object, FSharpFunc<IntPtr, Unit>>> stripListeners = new Dictionary<Invoker, Dictionary<object, FSharpFunc<IntPtr, Unit>>>();
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static readonly ConcurrentDictionary<IntPtr, Slot> slots = new ConcurrentDictionary<IntPtr, Slot>();
        internal static readonly Dictionary<IntPtr, TabGlassHost.Composition> compositions = new Dictionary<IntPtr, TabGlassHost.Composition>();
        internal static readonly Dictionary<object, FSharpFunc<Unit, Unit>> previewCleanups = new Dictionary<object, FSharpFunc<Unit, Unit>>();
        internal static readonly Lazy<Thread> thread = new Lazy<Thread>(() => TabGlassHost.ThreadFactory.Instance.Invoke(null));
        internal static TabGlassWay.Start startState = TabGlassWay.Start.NotStarted;
        /// <summary>Before the first reading: nothing known blocks glass.</summary>
        internal static readonly TabGlassWay.Conditions unread = new TabGlassWay.Conditions(true, false, false, null, false, null, null);
        internal static TabGlassWay.Conditions conditions = unread;
        internal static Invoker invoker;
        internal static IntPtr controller, compositor, desktopInterop, brush, capabilities, uiSettings, powerManager;
        /// <summary>HWND_TOPMOST, HWND_NOTOPMOST.</summary>
        internal static readonly IntPtr hwndTopmost = new IntPtr(-1), hwndNoTopmost = new IntPtr(-2);
        /// <summary>IIDs: ICompositor, ICompositor3, ICompositorDesktopInterop, ICompositionTarget, ICompositionBrush, IContainerVisual, IVisual, IClosable.</summary>
        internal static readonly Guid iidCompositor = new Guid("B403CA50-7F8C-4E83-985F-CC45060036D8"), iidCompositor3 = new Guid("C9DD8EF0-6EB1-4E3C-A658-675D9C64D4AB"),
            iidCompositorDesktopInterop = new Guid("29E691FA-4567-4DCA-B319-D0F207EB6807"), iidCompositionTarget = new Guid("A1BEA8BA-D726-4663-8129-6B5E7927FFA6"),
            iidCompositionBrush = new Guid("AB0D7608-30C0-40E9-B568-B60A6BD1FB46"), iidContainerVisual = new Guid("02F6BC74-ED20-4773-AFE6-D49B4A93DB32"),
            iidVisual = new Guid("117E202D-A859-4C89-873B-C2AA566788E3"), iidClosable = new Guid("30D5A829-7FA4-4026-83BB-D75BAE4EA99E");
        /// <summary>IIDs: ICompositionCapabilitiesStatics, IDispatcherQueueController, IAsyncInfo, IUISettings4, IPowerManagerStatics.</summary>
        internal static readonly Guid iidCompositionCapabilitiesStatics = new Guid("F7B7A86E-6416-49E5-8DDF-AFE949E20562"), iidDispatcherQueueController = new Guid("22F34E66-50DB-4E36-A98D-61C01B384D20"),
            iidAsyncInfo = new Guid("00000036-0000-0000-C000-000000000046"), iidUISettings4 = new Guid("52BB3002-919B-4D6B-9B78-8DD66FF4B93B"),
            iidPowerManagerStatics = new Guid("1394825D-62CE-4364-98D5-AA28C7FBD15B");
        /// <summary>The vtable delegates made so far (TabGlassHostNative.method).</summary>
        internal static readonly Dictionary<Tuple<IntPtr, Type>, Delegate> calls = new Dictionary<Tuple<IntPtr, Type>, Delegate>();
    }

    internal static class WallpaperInterop
    {
        /// <summary>CLSID of the shell's DesktopWallpaper object.</summary>
        internal static readonly Guid rem = new Guid("C2CF3110-460E-4FC1-B9D0-8A1C0C9CC4BD");
    }
}

namespace Qualerel
{
    /// <summary>One monitor as the wallpaper object tells it: its rectangle, its wallpaper file, and when that file was written.</summary>
    public sealed class WallpaperMonitor
    {
        public readonly Rectangle bounds;
        public readonly FSharpOption<string> wallpaper;
        public readonly DateTime lastWrite;

        public WallpaperMonitor(Rectangle bounds, FSharpOption<string> wallpaper, DateTime lastWrite)
        {
            this.bounds = bounds;
            this.wallpaper = wallpaper;
            this.lastWrite = lastWrite;
        }
    }

    internal static partial class TabGlassNative
    {
        /// <summary>The text of a string the shell allocated, which is freed here; zero gives "".</summary>
        internal static string takeString(IntPtr text)
        {
            if (text == IntPtr.Zero) return "";
            try { return Marshal.PtrToStringUni(text); }
            finally { Marshal.FreeCoTaskMem(text); }
        }
    }

    public static partial class TabGlassHost
    {
        /// <summary>
        /// A strip's backdrop: the window below the strip, its composition target, the root visual
        /// and its children, and the glass sprites (IVisual, ISpriteVisual) cut to rects; the first
        /// used sprites are the ones shown.
        /// </summary>
        internal sealed class Composition
        {
            internal readonly IntPtr hostWindow;
            internal readonly NativeWindow window;
            internal IntPtr target, root, children;
            internal readonly List<Tuple<IntPtr, IntPtr>> spriteVisuals = new List<Tuple<IntPtr, IntPtr>>();
            internal int used;
            internal FSharpList<Rectangle> rects = FSharpList<Rectangle>.Empty;

            internal Composition(NativeWindow window)
            {
                this.window = window;
                hostWindow = window.Handle;
            }

            internal int shownCount => used;
        }

        /// <summary>The time the host thread has, once shutdown began, to give its composition objects back (2.5 s, within shutdown's 3 s wait).</summary>
        internal static class ShutdownDeadline
        {
            static long at;

            internal static void start() => Volatile.Write(ref at, clock.ElapsedMilliseconds + 2500);

            /// <summary>Milliseconds left; a host that ends without shutdown starts the deadline itself.</summary>
            internal static int remaining()
            {
                if (Volatile.Read(ref at) == 0) start();
                return (int)Math.Max(0, Volatile.Read(ref at) - clock.ElapsedMilliseconds);
            }
        }
    }
}
