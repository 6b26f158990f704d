/*
 * Bridges Windows accessibility events (SetWinEventHook) to managed subscribers, and decides how
 * and when a window is moved across a DPI change. Each hooked event becomes a HubEvent and passes
 * to the hub. A subscription then filters it on the pump thread: its active flag, the gate's
 * generation stamp and an optional beforePost test on the window handle. A surviving event is
 * handed to the subscriber's Invoker, which checks the flag and stamp again before calling proc.
 * BackgroundPlacementPolicy works on its own through caller-supplied callbacks, polling the
 * window's DPI for a bounded time before applying bounds.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Win32;

namespace Qualerel;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class WinEventHooks
{
    /// <summary>
    /// Used by sourcePid with OpenThread and CloseHandle to map an event's thread id to its owning
    /// process.
    /// </summary>
    [DllImport("kernel32.dll")]
    internal static extern IntPtr OpenThread(uint access, bool inheritHandle, uint threadId);

    [DllImport("kernel32.dll")]
    internal static extern uint GetProcessIdOfThread(IntPtr handle);

    [DllImport("kernel32.dll")]
    internal static extern bool CloseHandle(IntPtr handle);

    /// <summary>
    /// The hook callback: runs on the pump thread, which registered the hook, and passes the event
    /// on as it came.
    /// </summary>
    internal static void handleWinEvent(FSharpFunc<HubEvent, Unit> dispatch, IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId, int threadId, int time)
    {
        // The raw hook arguments are copied into a HubEvent unchanged; any filtering happens later
        // in the subscribers' dispatch functions.
        dispatch.Invoke(new HubEvent(hook, eventType, hwnd, objectId, childId, threadId, time));
    }

    /// <summary>
    /// The process of the thread that raised the event; 0 when the thread cannot be opened.
    /// </summary>
    internal static int sourcePid(HubEvent evt)
    {
        // 0x0800: THREAD_QUERY_LIMITED_INFORMATION, all GetProcessIdOfThread needs.
        IntPtr handle = OpenThread(0x0800u, false, (uint)evt.ThreadId);
        // A zero handle means the thread could not be opened, for example because it has exited or
        // access was refused, so the process id is reported as 0.
        if (handle == IntPtr.Zero)
            return 0;
        try
        {
            return (int)GetProcessIdOfThread(handle);
        }
        finally
        {
            // Runs even if the query throws, so each handle opened above is closed exactly once.
            CloseHandle(handle);
        }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static WinEventDeliveryGate gate => EventBindings.WinEventHooksStartup.gate;

    /// <summary>
    /// Installs one hook for a single event type, since min and max are both number, and returns
    /// the function that removes it.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static FSharpFunc<Unit, bool> register(int number, FSharpFunc<HubEvent, Unit> dispatch)
    {
        // The native hook holds only a function pointer, so the delegate must stay reachable from
        // managed code for the hook's whole lifetime.
        WinEventProc eventProc = new(new WinEventHooks.HookDispatcher(dispatch).Invoke);
        // A normal GCHandle keeps eventProc alive until HookRegistration.Invoke frees it; without
        // it the collector could reclaim the delegate while Windows still calls it.
        GCHandle root = GCHandle.Alloc(eventProc);
        // Process and thread 0 make the hook see events from every process and thread. Flags 0 is
        // WINEVENT_OUTOFCONTEXT, so callbacks arrive on the thread that made this call, which must
        // pump messages. A failed call returns IntPtr.Zero, and that value is still wrapped below.
        IntPtr hook = WinEventNative.SetWinEventHook(number, number, IntPtr.Zero, eventProc, 0, 0, 0);
        return new WinEventHooks.HookRegistration(root, hook);
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static WinEventHub hub => EventBindings.WinEventHooksStartup.hub;

    internal static void traceSubscribers()
    {
    }

    public static void setEnabled(bool enabled)
    {
        // The gate is updated at once on the calling thread, so deliveries checked after this
        // point see the new state before the pump has processed the posted action.
        WinEventHooks.gate.SetEnabled(enabled);
        // The hub is changed only on the pump thread, through this posted action, keeping hub
        // state on the thread that owns the hooks.
        WinEventPump.post(new WinEventHooks.SetEnabledAction(enabled));
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
    public static IDisposable subscribe(int minEvent, int maxEvent, int pid, int tid, FSharpOption<IntPtr> target, FSharpOption<FSharpFunc<IntPtr, bool>> beforePost, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc)
    {
        // The receiver is captured when subscribe is called, so proc runs through this Invoker
        // even if InvokerService.invoker later changes.
        Invoker receiver = InvokerService.invoker;
        // The factory is not run here; QueuedSubscription receives both the posting function and
        // the factory, and supplies the active predicate the factory needs.
        return new QueuedSubscription(WinEventHooks.PostActionFunction.Instance, new WinEventHooks.SubscriptionFactory(minEvent, maxEvent, pid, tid, target, beforePost, proc, receiver));
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class HookDispatcher
    {
        public FSharpFunc<HubEvent, Unit> dispatch;

        public HookDispatcher(FSharpFunc<HubEvent, Unit> dispatch)
        {
            this.dispatch = dispatch;
        }

        /// <summary>
        /// Matches the WinEventProc signature, so an instance method can be bound directly as the
        /// native callback target.
        /// </summary>
        internal void Invoke(IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId, int threadId, int time)
        {
            WinEventHooks.handleWinEvent(this.dispatch, hook, eventType, hwnd, objectId, childId, threadId, time);
        }
    }

    [Serializable]
    internal sealed partial class HookRegistration : FSharpFunc<Unit, bool>
    {
        /// <summary>
        /// Owned by this registration and freed at most once, by a successful Invoke.
        /// </summary>
        public GCHandle root;
        public IntPtr hook;

        [DebuggerNonUserCode]
        internal HookRegistration(GCHandle root, IntPtr hook)
        {
            this.root = root;
            this.hook = hook;
        }

        /// <summary>
        /// Unhooks, and only once that succeeded frees the delegate the hook calls. A hook that was
        /// never made has nothing to release.
        /// </summary>
        public override bool Invoke(Unit unitVar0)
        {
            // When unhooking fails, the delegate stays rooted and false is returned, because
            // Windows may still call it; a later call can try again.
            if (this.hook != IntPtr.Zero && !WinEventNative.UnhookWinEvent(this.hook))
                return false;
            this.root.Free();
            return true;
        }
    }

    /// <summary>
    /// A shared, stateless wrapper that lets register be passed where a two-argument F# function is
    /// expected.
    /// </summary>
    [Serializable]
    internal sealed class RegisterHookFunction : OptimizedClosures.FSharpFunc<int, FSharpFunc<HubEvent, Unit>, FSharpFunc<Unit, bool>>
    {
        [DebuggerNonUserCode]
        internal RegisterHookFunction()
        {
        }

        public override FSharpFunc<Unit, bool> Invoke(
          int number,
          FSharpFunc<HubEvent, Unit> dispatch)
        {
            return WinEventHooks.register(number, dispatch);
        }

        internal static readonly WinEventHooks.RegisterHookFunction Instance = new WinEventHooks.RegisterHookFunction();
    }

    /// <summary>
    /// Wraps sourcePid as an F# function from an event to its process id; Instance is shared
    /// because the class holds no state.
    /// </summary>
    [Serializable]
    internal sealed class SourcePidSelector : FSharpFunc<HubEvent, int>
    {
        [DebuggerNonUserCode]
        internal SourcePidSelector()
        {
        }

        public override int Invoke(HubEvent evt)
        {
            return WinEventHooks.sourcePid(evt);
        }

        internal static readonly WinEventHooks.SourcePidSelector Instance = new WinEventHooks.SourcePidSelector();
    }

    [Serializable]
    internal sealed class SetEnabledAction : FSharpFunc<Unit, Unit>
    {
        public bool enabled;

        [DebuggerNonUserCode]
        internal SetEnabledAction(bool enabled) => this.enabled = enabled;

        public override Unit Invoke(Unit unitVar0)
        {
            // Runs on the pump thread after setEnabled posts it, finishing the change the gate
            // already made.
            WinEventHooks.hub.SetEnabled(this.enabled);
            return null;
        }
    }

    [Serializable]
    internal sealed class PostActionFunction : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
    {
        [DebuggerNonUserCode]
        internal PostActionFunction()
        {
        }

        public override Unit Invoke(FSharpFunc<Unit, Unit> action)
        {
            // Used by QueuedSubscription to run subscription work on the pump thread.
            WinEventPump.post(action);
            return null;
        }

        internal static readonly WinEventHooks.PostActionFunction Instance = new WinEventHooks.PostActionFunction();
    }

    /// <summary>
    /// Holds every argument of a subscribe call until the active predicate is supplied, then builds
    /// the hub subscription from them.
    /// </summary>
    [Serializable]
    internal sealed class SubscriptionFactory : FSharpFunc<FSharpFunc<Unit, bool>, IDisposable>
    {
        public int minEvent;
        public int maxEvent;
        public int pid;
        public int tid;
        public FSharpOption<IntPtr> target;
        public FSharpOption<FSharpFunc<IntPtr, bool>> beforePost;
        public FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc;
        public Invoker receiver;

        [DebuggerNonUserCode]
        internal SubscriptionFactory(
          int minEvent,
          int maxEvent,
          int pid,
          int tid,
          FSharpOption<IntPtr> target,
          FSharpOption<FSharpFunc<IntPtr, bool>> beforePost,
          FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc,
          Invoker receiver)
        {
            this.minEvent = minEvent;
            this.maxEvent = maxEvent;
            this.pid = pid;
            this.tid = tid;
            this.target = target;
            this.beforePost = beforePost;
            this.proc = proc;
            this.receiver = receiver;
        }

        public override IDisposable Invoke(FSharpFunc<Unit, bool> active)
        {
            // The same active predicate is passed both to the filter and to the hub subscription,
            // so either side can see that the subscription has ended.
            FSharpFunc<HubEvent, Unit> dispatch = new WinEventHooks.EventDeliveryFilter(this.beforePost, this.proc, this.receiver, active);
            IDisposable subscription = WinEventHooks.hub.Subscribe(new HubSubscription(this.minEvent, this.maxEvent, this.pid, this.tid, this.target, active, dispatch));
            // Wrapping the hub's disposable means that disposing what the factory returned
            // disposes the hub subscription.
            return new WinEventHooks.SubscriptionDisposable(subscription);
        }
    }

    /// <summary>
    /// Runs on the pump thread for each event the hub routes here, and decides whether to queue it
    /// for the subscriber's receiver.
    /// </summary>
    [Serializable]
    internal sealed class EventDeliveryFilter : FSharpFunc<HubEvent, Unit>
    {
        public FSharpOption<FSharpFunc<IntPtr, bool>> beforePost;
        public FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc;
        public Invoker receiver;
        public FSharpFunc<Unit, bool> active;

        [DebuggerNonUserCode]
        internal EventDeliveryFilter(
          FSharpOption<FSharpFunc<IntPtr, bool>> beforePost,
          FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc,
          Invoker receiver,
          FSharpFunc<Unit, bool> active)
        {
            this.beforePost = beforePost;
            this.proc = proc;
            this.receiver = receiver;
            this.active = active;
        }

        public override Unit Invoke(HubEvent evt)
        {
            // The generation is read once, before any other check; the same stamp is carried into
            // DeferredDelivery, so both checks test the gate against the moment the event arrived.
            int stamp = Volatile.Read(ref WinEventHooks.gate.generation);
            // An event is dropped when the subscription is no longer active or the gate rejects
            // the stamp.
            if (!this.active.Invoke(null) || !WinEventHooks.gate.IsCurrent(stamp))
                return null;
            int num;
            // A null option is None: with no beforePost test every event passes. With Some, the
            // test sees only the window handle and runs on the pump thread, before anything is
            // queued.
            if (this.beforePost != null)
            {
                FSharpOption<FSharpFunc<IntPtr, bool>> beforePost = this.beforePost;
                num = beforePost.Value.Invoke(evt.Hwnd) ? 1 : 0;
            }
            else
                num = 1;
            // Only passing events are handed to the receiver; tryAsyncInvoke queues the delivery,
            // so proc runs later on the receiver's side rather than inside the hook callback.
            if (num != 0)
                this.receiver.tryAsyncInvoke(new WinEventHooks.DeferredDelivery(this.proc, this.active, evt, stamp));
            return null;
        }
    }
    /// <summary>
    /// The queued half of a delivery: it runs on the receiver and carries the event together with
    /// the stamp taken in EventDeliveryFilter.
    /// </summary>
    [Serializable]
    internal sealed class DeferredDelivery : FSharpFunc<Unit, Unit>
    {
        public FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc;
        public FSharpFunc<Unit, bool> active;
        public HubEvent evt;
        public int stamp;

        [DebuggerNonUserCode]
        internal DeferredDelivery(
          FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc,
          FSharpFunc<Unit, bool> active,
          HubEvent evt,
          int stamp)
        {
            this.proc = proc;
            this.active = active;
            this.evt = evt;
            this.stamp = stamp;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            // Checked again because time passes between queueing and running. If the subscription
            // was disposed, or the gate stopped accepting the stamp, in between, the event is
            // dropped rather than delivered late.
            if (!this.active.Invoke(null) || !WinEventHooks.gate.IsCurrent(this.stamp))
                return null;
            FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>>>>> proc = this.proc;
            IntPtr hook = this.evt.Hook;
            int eventType = this.evt.EventType;
            IntPtr hwnd = this.evt.Hwnd;
            IntPtr objectId = this.evt.ObjectId;
            IntPtr childId = this.evt.ChildId;
            int threadId = this.evt.ThreadId;
            int time = this.evt.Time;
            int threadId1 = threadId;
            // Calls the curried seven-argument proc by applying the first five values in one fast
            // call and the remaining two (thread id and time) to the function that returns.
            return FSharpFunc<int, int>.InvokeFast<Unit>(FSharpFunc<IntPtr, int>.InvokeFast<IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>(proc, hook, eventType, hwnd, objectId, childId), threadId1, time);
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class SubscriptionDisposable : IDisposable
    {
        /// <summary>
        /// The hub's subscription, released when this wrapper is disposed.
        /// </summary>
        public IDisposable subscription;

        [DebuggerNonUserCode]
        internal SubscriptionDisposable(IDisposable subscription) => this.subscription = subscription;

        void IDisposable.Dispose()
        {
            this.subscription.Dispose();
        }
    }
}

/// <summary>
/// Pure decision helpers and a DPI-aware move sequence that depend only on the flags and callbacks
/// passed in, with no window access of their own.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class BackgroundPlacementPolicy
{
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
    public static bool useAsync(
      bool requested,
      bool background,
      bool foreignThread,
      bool normalSource,
      bool normalTarget,
      bool shared)
    {
        // Example: requested, background, foreignThread, normalSource and normalTarget all true
        // and shared false gives true; making any one of the first five false, or shared true,
        // gives false.
        bool flag = requested && background && foreignThread && normalSource;
        if (normalTarget && flag)
            return !shared;
        return false;
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static bool needsSecondPass(
      bool queuedAsync,
      bool minimizedAtEntry,
      bool minimizedNow)
    {
        // True only when all three flags are false. A queued move, or a window minimized at entry
        // or now, needs no second pass.
        if (!queuedAsync && !minimizedAtEntry)
            return !minimizedNow;
        return false;
    }

    /// <summary>
    /// Positions the window, waits until its DPI moves off the value read at entry or a time limit
    /// passes, then applies bounds. Every path that ends the wait calls completed exactly once,
    /// even after valid turns false.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
    public static void move(
      FSharpFunc<Unit, uint> readDpi,
      uint targetDpi,
      FSharpFunc<Unit, long> elapsed,
      FSharpFunc<int, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> later,
      FSharpFunc<Unit, bool> valid,
      FSharpFunc<Unit, Unit> position,
      FSharpFunc<Unit, Unit> bounds,
      FSharpFunc<Unit, Unit> completed)
    {
        // Named complete here but stored as the finish field of DpiWaitStep; it is the step that
        // runs once a DPI change has been seen.
        FSharpFunc<Unit, Unit> complete = new BackgroundPlacementPolicy.PlacementFinisher(valid, bounds, completed);
        uint dpi = readDpi.Invoke(null);
        // When the DPI already equals targetDpi no change is expected, so bounds are applied at
        // once. An invalid target goes the same way, and RunWithCompletion then skips bounds but
        // still calls completed.
        if (!valid.Invoke(null) || dpi == targetDpi)
        {
            BackgroundPlacementPolicy.RunWithCompletion(valid, bounds, completed, null);
        }
        else
        {
            // Position is applied before waiting, which is what should make the DPI change the
            // wait step watches for.
            position.Invoke(null);
            // The local finish is the polling step; it compares later readings with dpi, the value
            // read before position ran, not with targetDpi.
            FSharpFunc<Unit, Unit> finish = new BackgroundPlacementPolicy.DpiWaitStep(readDpi, elapsed, later, valid, bounds, completed, complete, dpi);
            FSharpFunc<int, FSharpFunc<Unit, Unit>>.InvokeFast<Unit>(later, 10, finish);
        }
    }

    /// <summary>
    /// Applies bounds only while the target is still valid, checked now rather than when the step
    /// was scheduled; the finally block calls completed even when valid is false or bounds throws.
    /// </summary>
    internal static void RunWithCompletion(
      FSharpFunc<Unit, bool> valid,
      FSharpFunc<Unit, Unit> bounds,
      FSharpFunc<Unit, Unit> completed,
      Unit unitVar0)
    {
        try
        {
            if (!valid.Invoke(null))
                return;
            bounds.Invoke(null);
        }
        finally
        {
            completed.Invoke(null);
        }
    }
    [Serializable]
    internal sealed class PlacementFinisher : FSharpFunc<Unit, Unit>
    {
        public FSharpFunc<Unit, bool> valid;
        public FSharpFunc<Unit, Unit> bounds;
        public FSharpFunc<Unit, Unit> completed;

        [DebuggerNonUserCode]
        internal PlacementFinisher(
          FSharpFunc<Unit, bool> valid,
          FSharpFunc<Unit, Unit> bounds,
          FSharpFunc<Unit, Unit> completed)
        {
            this.valid = valid;
            this.bounds = bounds;
            this.completed = completed;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            BackgroundPlacementPolicy.RunWithCompletion(this.valid, this.bounds, this.completed, unitVar0);
            return null;
        }
    }
    /// <summary>
    /// One polling tick, rescheduled through later until the DPI changes, the target becomes
    /// invalid, or elapsed reaches 200.
    /// </summary>
    [Serializable]
    internal sealed class DpiWaitStep : FSharpFunc<Unit, Unit>
    {
        public FSharpFunc<Unit, uint> readDpi;
        public FSharpFunc<Unit, long> elapsed;
        public FSharpFunc<int, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> later;
        public FSharpFunc<Unit, bool> valid;
        public FSharpFunc<Unit, Unit> bounds;
        public FSharpFunc<Unit, Unit> completed;
        public FSharpFunc<Unit, Unit> finish;
        public uint initialDpi;

        [DebuggerNonUserCode]
        internal DpiWaitStep(
          FSharpFunc<Unit, uint> readDpi,
          FSharpFunc<Unit, long> elapsed,
          FSharpFunc<int, FSharpFunc<FSharpFunc<Unit, Unit>, Unit>> later,
          FSharpFunc<Unit, bool> valid,
          FSharpFunc<Unit, Unit> bounds,
          FSharpFunc<Unit, Unit> completed,
          FSharpFunc<Unit, Unit> finish,
          uint initialDpi)
        {
            this.readDpi = readDpi;
            this.elapsed = elapsed;
            this.later = later;
            this.valid = valid;
            this.bounds = bounds;
            this.completed = completed;
            this.finish = finish;
            this.initialDpi = initialDpi;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            // An invalid target ends the sequence at once: bounds are skipped and only completed
            // runs.
            if (!this.valid.Invoke(null))
                return this.completed.Invoke(null);
            // A change from initialDpi means the DPI switch has begun; finish (the
            // PlacementFinisher) is scheduled at a delay of 20 and then applies bounds and
            // completes.
            if (this.readDpi.Invoke(null) != this.initialDpi)
                return FSharpFunc<int, FSharpFunc<Unit, Unit>>.InvokeFast<Unit>(this.later, 20, this.finish);
            // Gives up waiting at 200 and applies bounds at whatever DPI the window has. Example:
            // initial 96, target 144, and readings stay 96 until elapsed returns 200, so bounds
            // run at 96.
            if (this.elapsed.Invoke(null) >= 200L)
            {
                BackgroundPlacementPolicy.RunWithCompletion(this.valid, this.bounds, this.completed, null);
                return null;
            }
            // Otherwise the same instance polls again at a delay of 10, keeping its fields,
            // initialDpi included.
            return FSharpFunc<int, FSharpFunc<Unit, Unit>>.InvokeFast<Unit>(this.later, 10, this);
        }
    }
}
