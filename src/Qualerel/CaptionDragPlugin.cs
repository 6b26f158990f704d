/*
 * Runs a background input thread for the plugin's lifetime: init copies timing settings from
 * CaptionDragTargets into fields, resets the resize-suspend gate, installs a wake callback built
 * on this plugin, then creates and starts an STA worker thread. Dispose raises the stopping flag,
 * wakes the worker and joins it with a timeout.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    [Serializable]
    public partial class CaptionDragPlugin : IDisposable, IPlugin
    {
        /// <summary>
        /// Dispose sets this to 1 with Volatile.Write so the worker thread sees the stop request.
        /// </summary>
        internal int stopping;
        internal int resizeSuspend;
        /// <summary>
        /// Stays None until init runs, so Dispose before init joins nothing.
        /// </summary>
        internal FSharpOption<Thread> worker = FSharpOption<Thread>.None;
        internal readonly object dispatchGate = new object();
        internal FSharpOption<FSharpFunc<Unit, Unit>> dispatch = FSharpOption<FSharpFunc<Unit, Unit>>.None;
        internal bool doubleClickBySystemCommand;
        internal int hitTestBudgetMs = CaptionDragTargets.HitTestBudgetMs;
        internal int hitTestTimeoutMs = CaptionDragTargets.HitTestTimeoutMs;
        internal int healthCheckMs = CaptionDragTargets.HealthCheckMs;
        internal int retryMs = CaptionDragTargets.RetryMs;
        internal int releasePollMs = CaptionDragTargets.ReleasePollMs;
        internal double slowCallbackMs = CaptionDragTargets.LinkedHitTestCallbackSlowMs;

        void IPlugin.init()
        {
            // True whenever TryGetBothNames returns Some.
            this.doubleClickBySystemCommand = FSharpOption<string>.get_IsSome(Qualerel.CaptionDragTargets.TryGetBothNames());
            this.hitTestBudgetMs = CaptionDragTargets.HitTestBudgetMs;
            this.hitTestTimeoutMs = CaptionDragTargets.HitTestTimeoutMs;
            this.healthCheckMs = CaptionDragTargets.HealthCheckMs;
            this.retryMs = CaptionDragTargets.RetryMs;
            this.releasePollMs = CaptionDragTargets.ReleasePollMs;
            this.slowCallbackMs = CaptionDragTargets.LinkedHitTestCallbackSlowMs;
            CaptionDragPlugin plugin = this;
            ResizeSuspendService.Gate.Reset();
            CaptionDragTargets.wake = new WakeCallback(plugin);
            // A background thread does not keep the process alive; the worker shares this plugin's
            // fields.
            Thread value = new Thread(new ThreadStart(new HitTestWorker(plugin).Invoke)) { IsBackground = true, Name = "Caption drag input" };
            // Must precede Start.
            value.SetApartmentState(ApartmentState.STA);
            // Stored before Start so Dispose can always find the thread.
            plugin.worker = FSharpOption<Thread>.Some(value);
            value.Start();
        }

        void IDisposable.Dispose()
        {
            var plugin = this;
            // Written before wake so a woken worker observes the flag.
            Volatile.Write(ref plugin.stopping, 1);
            plugin.wake();
            var worker = plugin.worker;
            OptionModule.Iterate<Thread>(ThreadJoin.joinWithTimeout, worker);
        }
    }

}
