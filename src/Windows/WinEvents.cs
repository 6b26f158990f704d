using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>The WinEvent numbers the program hooks (winuser.h values).</summary>
    public enum WinEvent
    {
        EVENT_SYSTEM_FOREGROUND = 0x0003,
        EVENT_SYSTEM_MOVESIZESTART = 0x000A,
        EVENT_SYSTEM_MOVESIZEEND = 0x000B,
        EVENT_SYSTEM_MINIMIZESTART = 0x0016,
        EVENT_SYSTEM_MINIMIZEEND = 0x0017,
        EVENT_OBJECT_CREATE = 0x8000,
        EVENT_OBJECT_SHOW = 0x8002,
        EVENT_OBJECT_REORDER = 0x8004,
        EVENT_OBJECT_LOCATIONCHANGE = 0x800B,
        EVENT_OBJECT_NAMECHANGE = 0x800C,
        EVENT_OBJECT_CLOAKED = 0x8017,
        EVENT_OBJECT_UNCLOAKED = 0x8018,
    }

    /// <summary>The shell hook codes (wParam of the shell hook message).</summary>
    public enum ShellEvent
    {
        HSHELL_WINDOWCREATED = 1,
        HSHELL_WINDOWDESTROYED = 2,
        HSHELL_WINDOWACTIVATED = 4,
        HSHELL_REDRAW = 6,
        HSHELL_RUDEAPPACTIVATED = 0x8004,
        HSHELL_FLASH = 0x8006,
    }

    /// <summary>One WinEvent as the hook callback received it.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class HubEvent
    {
        public IntPtr Hook { get; }
        public int EventType { get; }
        public IntPtr Hwnd { get; }
        public IntPtr ObjectId { get; }
        public IntPtr ChildId { get; }
        public int ThreadId { get; }
        public int Time { get; }

        public HubEvent(IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId, int threadId, int time)
        {
            Hook = hook;
            EventType = eventType;
            Hwnd = hwnd;
            ObjectId = objectId;
            ChildId = childId;
            ThreadId = threadId;
            Time = time;
        }
    }

    /// <summary>
    /// Every enable or disable starts a new generation; a delivery stamped with an older one, or
    /// made while disabled, is no longer current.
    /// </summary>
    [Serializable]
    public sealed class WinEventDeliveryGate
    {
        public int generation;
        internal volatile bool enabled = true;

        public void SetEnabled(bool value)
        {
            enabled = value;
            Interlocked.Increment(ref generation);
        }

        public bool IsCurrent(int stamp) => enabled && stamp == Volatile.Read(ref generation);
    }

    /// <summary>
    /// The thread that owns the WinEvent hooks: it runs a message loop, so out-of-context hook
    /// callbacks arrive on it, and it runs the work posted to it in order.
    /// </summary>
    public static class WinEventPump
    {
        private const uint WM_APP = 0x8000;
        private static readonly ConcurrentQueue<FSharpFunc<Unit, Unit>> work = new ConcurrentQueue<FSharpFunc<Unit, Unit>>();
        private static readonly int threadId = start();

        // The imports sit in a class of their own: the pump thread calls them while the static
        // initializer of WinEventPump still waits for it.
        internal static class User32
        {
            [DllImport("user32.dll")]
            internal static extern int GetMessage(ref TabGlassHostNative.Msg msg, IntPtr hwnd, uint filterMin, uint filterMax);

            [DllImport("user32.dll")]
            internal static extern bool PostThreadMessage(int threadId, uint msg, IntPtr wParam, IntPtr lParam);

            [DllImport("kernel32.dll")]
            internal static extern int GetCurrentThreadId();
        }

        private static int start()
        {
            int id = 0;
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    HookThreadTiming.registerCurrentThread();
                    // Peeking creates the thread's message queue, so posts made from now on land.
                    var first = new TabGlassHostNative.Msg();
                    TabGlassHostNative.PeekMessage(ref first, IntPtr.Zero, 0, 0, 0);
                    id = User32.GetCurrentThreadId();
                    ready.Set();
                    loop();
                });
                thread.IsBackground = true;
                thread.Name = "WinEventPump";
                thread.Start();
                ready.Wait();
            }
            return id;
        }

        private static void loop()
        {
            var msg = new TabGlassHostNative.Msg();
            while (User32.GetMessage(ref msg, IntPtr.Zero, 0, 0) > 0)
            {
                if (msg.hwnd == IntPtr.Zero && msg.message == WM_APP)
                {
                    FSharpFunc<Unit, Unit> action;
                    while (work.TryDequeue(out action))
                        action.Invoke(null);
                }
                else
                {
                    TabGlassHostNative.TranslateMessage(ref msg);
                    TabGlassHostNative.DispatchMessage(ref msg);
                }
            }
        }

        /// <summary>Queues the action to run on the pump thread, after the work posted before it.</summary>
        public static void post(FSharpFunc<Unit, Unit> action)
        {
            work.Enqueue(action);
            User32.PostThreadMessage(threadId, WM_APP, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
