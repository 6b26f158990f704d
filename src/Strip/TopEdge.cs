using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Automation;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    public static partial class TopEdgeChildHit
    {
        /// <summary>The hit-test code (WM_NCHITTEST) the window gives the packed screen point, None when it does not answer in time.</summary>
        public static FSharpOption<int> sendHit(IntPtr hwnd, int packed, int timeout)
        {
            IntPtr result = IntPtr.Zero;
            return NativeSendMessageTimeout(hwnd, 0x0084, IntPtr.Zero, new IntPtr(packed), 0x0002, (uint)Math.Max(timeout, 1), ref result) == IntPtr.Zero
                ? null : FSharpOption<int>.Some(result.ToInt32());
        }

        public sealed partial class Target
        {
            public int CompareTo(Target obj)
            {
                if (obj == null) return 1;
                int c = windowHandle.ToInt64().CompareTo(obj.windowHandle.ToInt64());
                return c != 0 ? c : targetBounds.CompareTo(obj.targetBounds);
            }
            public int CompareTo(object obj, IComparer comp) => CompareTo((Target)obj);
            public int GetHashCode(IEqualityComparer comp) => -1640531527 + (targetBounds.GetHashCode(comp) + ((windowHandle.GetHashCode() << 6) + (windowHandle.GetHashCode() >> 2)));
            public bool Equals(Target obj) => obj != null && windowHandle == obj.windowHandle && targetBounds.Equals(obj.targetBounds);
            public bool Equals(Target obj, IEqualityComparer comp) => Equals(obj);
        }

        public partial class Scan
        {
            public Scan() { results = new Dictionary<IntPtr, Measurement>(); }
        }

        internal sealed partial class PendingTargetFilter { internal PendingTargetFilter(Scan @this) { this.@this = @this; } }
        internal sealed partial class ResultLookup { internal ResultLookup(Scan @this) { this.@this = @this; } }
    }

    /// <summary>The edge rows a top edge guard covers (F# record): from top, height pixels.</summary>
    public static class TopEdgeGuardPolicy
    {
        [Serializable]
        public sealed class Band : IEquatable<Band>
        {
            public int top { get; }
            public int height { get; }
            public Band(int top, int height) { this.top = top; this.height = height; }
            public bool Equals(Band obj) => obj != null && top == obj.top && height == obj.height;
            public override bool Equals(object obj) => Equals(obj as Band);
            public override int GetHashCode() => top * 31 + height;
        }
    }

    /// <summary>The top edge guards that exist, and where the windows above others are.</summary>
    public static class TopEdgeGuardPlacement
    {
        /// <summary>The window a strip is kept above (its owner) and the guard that goes with it.</summary>
        [Serializable]
        public sealed class StripOwnerControl
        {
            public IntPtr owner { get; }
            public IntPtr guard { get; }
            public StripOwnerControl(IntPtr owner, IntPtr guard) { this.owner = owner; this.guard = guard; }
        }

        static readonly ConcurrentDictionary<IntPtr, TopEdgeGuard> guards = new ConcurrentDictionary<IntPtr, TopEdgeGuard>();

        internal static void registerGuard(IntPtr hwnd, TopEdgeGuard guard) => guards[hwnd] = guard;
        public static void unregisterGuard(IntPtr hwnd) => guards.TryRemove(hwnd, out _);

        /// <summary>The window right above hwnd in the z-order (a guard counts as its window), IntPtr.Zero at the top.</summary>
        public static IntPtr above(IntPtr hwnd)
        {
            var order = MaintenanceZorder.WindowsInZOrder(null).Where(h => !guards.ContainsKey(h)).ToList();
            int at = order.IndexOf(hwnd);
            return at > 0 ? order[at - 1] : IntPtr.Zero;
        }
    }

    /// <summary>
    /// While the group's window position is locked, a window of the program's own lies over the
    /// top window's top edge, from its left end to its caption buttons, and takes the mouse there,
    /// so that the window cannot be moved or resized from the top. It follows the strip.
    /// </summary>
    public sealed class TopEdgeGuard
    {
        readonly TabStripDecorator owner;
        Window window;
        System.Drawing.Rectangle lastStrip;
        /// <summary>The z-order (strip, guard) last seen; None forces the next check to re-place the guard.</summary>
        public FSharpOption<FSharpList<IntPtr>> lastOrder;

        internal TopEdgeGuard(TabStripDecorator owner) { this.owner = owner; }

        /// <summary>The guard follows the strip while the lock is on (a restored lock too) and until it is gone.</summary>
        public bool followsStrip => window != null || owner.group.lockWindowPosition;

        /// <summary>Whether the strip moved or the z-order changed since the last check.</summary>
        public bool stripChanged(IntPtr strip)
        {
            var r = owner.os.windowFromHwnd.Invoke(strip).bounds.Rectangle;
            var order = FSharpList<IntPtr>.Cons(strip, FSharpList<IntPtr>.Cons(window == null ? IntPtr.Zero : window.hwnd, FSharpList<IntPtr>.Empty));
            bool changed = r != lastStrip || lastOrder == null || !lastOrder.Value.Equals(order);
            lastStrip = r;
            lastOrder = FSharpOption<FSharpList<IntPtr>>.Some(order);
            return changed;
        }

        /// <summary>The guard answers every hit test as its client area, which holds no controls: a press there moves nothing.</summary>
        public int wndProc(Win32Message m) => m.msg == 0x0084 ? 1 : m.def();

        /// <summary>Shows, moves or removes the guard as the lock and the top window now stand.</summary>
        internal void update()
        {
            var top = owner.group.tryTopWindow;
            if (!owner.group.lockWindowPosition || top == null)
            {
                if (window != null) TopEdgeGuardHelpers.DisposeGuardWindowFunc.Instance.Invoke(window);
                window = null;
                return;
            }
            if (window == null)
            {
                window = owner.os.createWindow(new TopEdgeGuardHelpers.WndProcForwarder { @this = this }, unchecked((int)0x80000000), 0x08000080);
                TopEdgeGuardPlacement.registerGuard(window.hwnd, this);
            }
            var b = owner.os.windowFromHwnd.Invoke(top.Value).bounds;
            int dpi = (int)Math.Max(96, NativeWindowApi.GetDpiForWindow(top.Value));
            int height = TopEdgeGuardHelpers.GetDpiScaledMetric(dpi, 4) + TopEdgeGuardHelpers.GetDpiScaledMetric(dpi, 33);
            var buttons = TopEdgeGuardHelpers.FindGuardColumn(top.Value, b.pos.x + b.size.w - 1, b.size.w / 2, new FSharpRef<int>(0), b.pos.y + height / 2);
            int right = buttons == null ? b.pos.x + b.size.w : buttons.Value;
            window.move(new Rect(b.pos, new Sz(Math.Max(1, right - b.pos.x), height)));
            window.insertAfter(owner.ts.hwnd);
            window.showWindow(4);
        }
    }

    /// <summary>
    /// The caption buttons of windows, read through UI Automation on a worker thread: ask(hwnd)
    /// queues a window, entries holds what was read for it. The worker runs until it fails.
    /// </summary>
    public sealed class CaptionButtonCache
    {
        internal readonly ConcurrentDictionary<IntPtr, CaptionDragPolicy.CaptionRect[]> entries = new ConcurrentDictionary<IntPtr, CaptionDragPolicy.CaptionRect[]>();
        internal readonly AutoResetEvent changed = new AutoResetEvent(false);
        internal int stopped;
        readonly ConcurrentQueue<IntPtr> asked = new ConcurrentQueue<IntPtr>();

        public CaptionButtonCache()
        {
            new Thread(new AutomationBounds.CacheWorker { @this = this }.Invoke) { IsBackground = true }.Start();
        }

        /// <summary>Reads the window's caption buttons soon.</summary>
        public void ask(IntPtr hwnd) { asked.Enqueue(hwnd); changed.Set(); }

        /// <summary>The worker: each time windows are asked for, reads their caption buttons.</summary>
        internal void run()
        {
            while (changed.WaitOne())
                while (asked.TryDequeue(out var hwnd))
                {
                    var element = AutomationElement.FromHandle(hwnd);
                    var b = element.Current.BoundingRectangle;
                    var bounds = new CaptionDragPolicy.CaptionRect((int)b.Left, (int)b.Top, (int)b.Right, (int)b.Bottom);
                    var buttons = element.FindAll(TreeScope.Descendants, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Button));
                    entries[hwnd] = buttons.Cast<AutomationElement>().SelectMany(e => AutomationBounds.ToCaptionRects(bounds, e.Current, null)).ToArray();
                }
        }
    }
}
