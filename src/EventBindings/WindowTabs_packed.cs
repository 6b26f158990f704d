using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace EventBindings
{
    internal static class EventHubHelpers
    {
        internal static Tuple<Tuple<int, int>, bool> EnsureSubscription(Qualerel.WinEventHub @this, Tuple<int, int> key) {
            var pair = key;
            // Pairs the key with ensure's result, which FlagSelector later reads.
            return new Tuple<Tuple<int, int>, bool>(pair, @this.ensure(pair.Item1, pair.Item2));
        }

        // Only the retiring entry that still holds the same token is removed.
        internal static void RemoveRetiredSubscription(Qualerel.WinEventHub @this, Tuple<int, int> key, object token, Unit unitVar0) {
            Tuple<int, object> entry;
            // If the key was retired again, its token has changed, so an older removal action
            // leaves the newer entry and its subscription in place.
            if (@this.retiring.TryGetValue(key, out entry) && object.ReferenceEquals(entry.Item2, token)) {
                var resultVar1 = @this.retiring.Remove(key);
                var handle = key.Item1; var process = key.Item2;
                // Runs only after the retiring entry is gone, so the hub is removed once per
                // token.
                @this.@remove(handle, process);
            }
        }

        [Serializable]
        internal sealed class EventForwarder : FSharpFunc<Qualerel.HubEvent, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Qualerel.WinEventHub @this;

            public Tuple<int, int> key;

            public override Unit Invoke(Qualerel.HubEvent evt) {
                Tuple<int, object> _s0;
                // Events pass while the key is desired, or while it is retiring and the event's
                // ope is not later than the stored stamp. The difference is compared with zero so
                // the order holds across int wraparound while the gap stays under 2^31.
                if (this.@this.desired.Contains(key) || (this.@this.retiring.TryGetValue(key, out _s0) && (evt.ope - _s0.Item1) <= 0)) {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<Qualerel.WinEventHub>(this.@this.@this.contents).Dispatch(evt);
                    return null;
                } else {
                    return null;
                }
            }
        }

        [Serializable]
        internal sealed class ActiveSubscriptionFilter : FSharpFunc<Qualerel.HubSubscription, bool>
        {
            internal ActiveSubscriptionFilter() {
            }

            public override bool Invoke(Qualerel.HubSubscription entry) {
                return entry.processId == 0;
            }

            internal static readonly ActiveSubscriptionFilter Instance = new ActiveSubscriptionFilter();
        }

        [Serializable]
        internal sealed class FirstItemMatcher : FSharpFunc<Tuple<int, int>, bool>
        {
            public int number;

            internal FirstItemMatcher(int number) {
                this.number = number;
            }

            public override bool Invoke(Tuple<int, int> tupledArg) {
                return tupledArg.Item1 == number;
            }
        }

        [Serializable]
        internal sealed class FlagSelector : FSharpFunc<Tuple<Tuple<int, int>, bool>, bool>
        {
            internal FlagSelector() {
            }

            public override bool Invoke(Tuple<Tuple<int, int>, bool> tupledArg) {
                return tupledArg.Item2;
            }

            internal static readonly FlagSelector Instance = new FlagSelector();
        }

        [Serializable]
        internal sealed class RetireRemoveAction : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Qualerel.WinEventHub @this;

            public Tuple<int, int> key;

            public object token;

            public override Unit Invoke(Unit unitVar0) {
                EventHubHelpers.RemoveRetiredSubscription(this.@this, key, token, unitVar0);
                return null;
            }
        }

        [Serializable]
        internal sealed class SubscriptionHandle : IDisposable
        {
            public Qualerel.WinEventHub hub;

            public int id;

            void IDisposable.Dispose() {
                // Rebuilds only when the id was present, so a second Dispose changes nothing.
                if (hub.subscriptions.Remove(id)) {
                    hub.rebuild();
                }
            }
        }
    }
}

namespace Qualerel {
    // Startup watchdog handshake.
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class RestartRequest {
        public static FSharpOption<Tuple<int, long>> parse(string[] args) {
            if (args != null && args.Length == 3 && string.Equals(args[0], "--watchdog-restart")) {
                int processId;
                long stamp;
                // Any other argument count, an unparsable value, or a process id or stamp of zero
                // or less yields None.
                if (int.TryParse(args[1], out processId) && long.TryParse(args[2], out stamp) && processId > 0 && stamp > 0L) {
                    return FSharpOption<Tuple<int, long>>.Some(new Tuple<int, long>(processId, stamp));
                }
            }
            return null;
        }

        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static bool matches<a>(a expected, a actual) {
            // Uses F# structural equality, so tuples with equal items match.
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(expected, actual);
        }

        // Decide restart action from liveness facts; a hung desktop owner is waited on, not clobbered.
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static string restartDecision(bool probeKnown, bool foreignHung, long deferredElapsedMs) {
            // With a known probe and a hung owner, 119999 ms gives "wait-desktop-hung" and 120000
            // ms gives "restart-after-wait". If the probe is unknown, the result is always
            // "restart-local".
            return probeKnown && foreignHung
                ? (deferredElapsedMs >= 120000L ? "restart-after-wait" : "wait-desktop-hung")
                : "restart-local";
        }

        // Give the dispatcher a bounded turn to run the callback; timeout fails safe.
        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static bool waitForSave(int timeoutMs, FSharpFunc<FSharpFunc<Unit, Unit>, Unit> dispatch) {
            var completion = new TaskCompletionSource<bool>();
            // Dispatch runs on its own thread so the caller's wait stays bounded even if dispatch
            // blocks.
            Thread thread = new Thread(new ThreadStart(new DispatchThreadRunner(dispatch, completion).Invoke));
            thread.IsBackground = true;
            thread.Start();
            // Result is read only after Wait succeeds, and a timeout returns false. The thread is
            // background, so a dispatch that never returns does not keep the process alive.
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
                    // TrySetResult keeps a true already set by the signal if the dispatch throws
                    // afterwards.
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
