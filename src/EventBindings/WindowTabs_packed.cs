/*
 * Parses watchdog restart arguments, picks a restart action from liveness facts and waits, with a
 * time limit, for a dispatched save callback. parse and restartDecision depend only on their
 * inputs. waitForSave runs dispatch on a new background thread through DispatchThreadRunner and
 * passes it a CompletionSignal. Both share one TaskCompletionSource, which is set true when the
 * callback runs or false if dispatch throws.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace Qualerel {
    // Startup watchdog handshake.
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class RestartRequest {
        /// <summary>
        /// Accepts exactly three arguments: the case-sensitive flag, then two values that parse as
        /// positive numbers. For example "--watchdog-restart 42 7" yields (42, 7), while 0 for
        /// either number yields null, which F# treats as None.
        /// </summary>
        public static FSharpOption<Tuple<int, long>> parse(string[] args) {
            if (args != null && args.Length == 3 && string.Equals(args[0], "--watchdog-restart")) {
                int processId;
                long stamp;
                if (int.TryParse(args[1], out processId) && long.TryParse(args[2], out stamp) && processId > 0 && stamp > 0L) {
                    return FSharpOption<Tuple<int, long>>.Some(new Tuple<int, long>(processId, stamp));
                }
            }
            return null;
        }

        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static bool matches<a>(a expected, a actual) {
            // Uses F# generic equality, so structured values compare by content.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(expected, actual);
        }

        // Decide restart action from liveness facts; a hung desktop owner is waited on, not clobbered.
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static string restartDecision(bool probeKnown, bool foreignHung, long deferredElapsedMs) {
            // For example, 119999 ms gives "wait-desktop-hung" and 120000 ms gives
            // "restart-after-wait".
            return probeKnown && foreignHung
                ? (deferredElapsedMs >= 120000L ? "restart-after-wait" : "wait-desktop-hung")
                : "restart-local";
        }

        // Give the dispatcher a bounded turn to run the callback; timeout fails safe.
        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static bool waitForSave(int timeoutMs, FSharpFunc<FSharpFunc<Unit, Unit>, Unit> dispatch) {
            var completion = new TaskCompletionSource<bool>();
            Thread thread = new Thread(new ThreadStart(new DispatchThreadRunner(dispatch, completion).Invoke));
            // Background, so a thread stuck in dispatch does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            // Wait returns false on timeout, and the short-circuit skips reading Result. A
            // dispatch that neither calls the callback nor throws also yields false after the full
            // timeout.
            return completion.Task.Wait(timeoutMs) && completion.Task.Result;
        }

        [Serializable]
        internal sealed class DispatchThreadRunner {
            public FSharpFunc<FSharpFunc<Unit, Unit>, Unit> dispatch;

            public TaskCompletionSource<bool> completion;

            public DispatchThreadRunner(FSharpFunc<FSharpFunc<Unit, Unit>, Unit> dispatch, TaskCompletionSource<bool> completion) {
                this.dispatch = dispatch;
                this.completion = completion;
            }

            internal void Invoke() {
                try {
                    dispatch.Invoke(new CompletionSignal(completion));
                } catch (Exception) {
                    // TrySetResult keeps the first outcome and does not throw if the callback
                    // already set true.
                    completion.TrySetResult(false);
                }
            }
        }

        [Serializable]
        internal sealed class CompletionSignal : FSharpFunc<Unit, Unit> {
            public TaskCompletionSource<bool> completion;

            internal CompletionSignal(TaskCompletionSource<bool> completion) {
                this.completion = completion;
            }

            public override Unit Invoke(Unit unitVar0) {
                completion.TrySetResult(true);
                return null;
            }
        }
    }
}
