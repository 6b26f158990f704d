/*
 * Routes window events to subscribers: WinEventHub keeps every HubSubscription under an integer id
 * and, after each change, rebuilds a table from event number to HubBucket and adds or drops one
 * registered hook per event number in that table. An incoming HubEvent is looked up by its
 * EventType, and the bucket hands it to the subscriptions whose window, thread, process and active
 * checks pass, resolving the process id only when some filter needs it. QueuedSubscription runs
 * its subscribe and unsubscribe work through a post function. PublishedSnapshot lets one value be
 * replaced and read across threads without locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EventBindings;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// Min and Max bound an inclusive range of event numbers. A Pid or Tid of zero means no process
    /// or thread filter, and Hwnd None means no window filter. Active is asked before each
    /// delivery, and Deliver receives the matching event.
    /// </summary>
    [Serializable]
    public sealed class HubSubscription
    {
        internal int minValue;
        internal int maxValue;
        internal int pidFilter;
        internal int tidFilter;
        internal FSharpOption<IntPtr> hwndFilter;
        internal FSharpFunc<Unit, bool> activeTest;
        internal FSharpFunc<HubEvent, Unit> deliverAction;

        public HubSubscription(int min, int max, int pid, int tid, FSharpOption<IntPtr> hwnd,
                               FSharpFunc<Unit, bool> active, FSharpFunc<HubEvent, Unit> deliver)
        {
            minValue = min;
            maxValue = max;
            pidFilter = pid;
            tidFilter = tid;
            hwndFilter = hwnd;
            activeTest = active;
            deliverAction = deliver;
        }

        public int Min => minValue;
        public int Max => maxValue;
        public int Pid => pidFilter;
        public int Tid => tidFilter;
        public FSharpOption<IntPtr> Hwnd => hwndFilter;
        public FSharpFunc<Unit, bool> Active => activeTest;
        public FSharpFunc<HubEvent, Unit> Deliver => deliverAction;

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<HubSubscription, string>>(
                new PrintfFormat<FSharpFunc<HubSubscription, string>, Unit, string, string, HubSubscription>("%+A")).Invoke(this);
    }

    // The per-hook dispatch table: every subscription that wants events from one hook.
    [Serializable]
    internal partial class HubBucket
    {
        /// <summary>
        /// A subscription sits in exactly one of these four places, under one key. Each array keeps
        /// subscriptions in the order they were filed.
        /// </summary>
        internal Dictionary<IntPtr, HubSubscription[]> byWindow;
        internal Dictionary<int, HubSubscription[]> byThread;
        internal Dictionary<int, HubSubscription[]> byProcess;
        internal HubSubscription[] globals;

        /// <summary>
        /// Files each subscription under its most specific filter: the window when it names one,
        /// else its thread, else its process; the rest are global.
        /// </summary>
        internal HubBucket(HubSubscription[] entries)
        {
            byWindow = new Dictionary<IntPtr, HubSubscription[]>();
            byThread = new Dictionary<int, HubSubscription[]>();
            byProcess = new Dictionary<int, HubSubscription[]>();
            var rest = new List<HubSubscription>();
            foreach (var entry in entries)
            {
                // Hwnd is tested first, so a subscription with both a window and a thread filter
                // is filed only by window. Its Tid and Pid are still checked at delivery.
                if (entry.Hwnd != null)
                    AddSubscription(byWindow, entry.Hwnd.Value, entry);
                else if (entry.Tid != 0)
                    AddSubscription(byThread, entry.Tid, entry);
                else if (entry.Pid != 0)
                    AddSubscription(byProcess, entry.Pid, entry);
                else
                    rest.Add(entry);
            }
            globals = rest.ToArray();
        }

        internal void Dispatch(HubEvent evt, FSharpFunc<HubEvent, int> resolvePid)
        {
            var e = this;
            var byWindow = e.find(this.byWindow, evt.Hwnd);
            var byThread = e.find(this.byThread, evt.ThreadId);
            // The process id is resolved only when it can matter: there are process-filed
            // subscriptions, or an active window- or thread-filed one has a Pid and a Tid that is
            // zero or matches. Otherwise pid1 stays 0, which fails every non-zero Pid check in
            // deliver.
            var pid1 = ((this.byProcess.Count == 0) && !(e.needsPid(byWindow, evt.ThreadId)) && !(e.needsPid(byThread, evt.ThreadId))) ? (0) : (resolvePid.Invoke(evt));
            var byProcess = e.find<int>(this.byProcess, pid1);
            // Delivery order is globals, window, thread, then process.
            e.deliver(this.globals, evt, pid1);
            e.deliver(byWindow, evt, pid1);
            e.deliver(byThread, evt, pid1);
            // No process entry is ever filed under key 0, because the constructor files only
            // non-zero Pid values. A resolved pid of 0 therefore has nothing to deliver to.
            if (pid1 != 0)
            {
                e.deliver(byProcess, evt, pid1);
            }
        }

        internal void AddSubscription<k>(Dictionary<k, HubSubscription[]> table, k key, HubSubscription entry)
        {
            HubSubscription[] entries;
            if (table.TryGetValue(key, out entries))
            {
                // Append builds a new array, so arrays already handed out by find are not changed
                // in place.
                table[key] = ArrayModule.Append(entries, new[] { entry });
            }
            else
            {
                table[key] = new[] { entry };
            }
        }

        internal HubSubscription[] find<k>(Dictionary<k, HubSubscription[]> table, k key)
        {
            HubSubscription[] result = null;
            if (table.TryGetValue(key, out result))
            {
                return result;
            }
            // A shared empty array lets callers loop without null checks.
            return Array.Empty<HubSubscription>();
        }

        /// <summary>
        /// Returns true at the first entry that needs a process match: a non-zero Pid, a Tid that
        /// is zero or equal to tid, and Active true. Because of short-circuiting, Active is invoked
        /// only once the cheaper checks pass.
        /// </summary>
        internal bool needsPid(HubSubscription[] entries, int tid)
        {
            var satisfied = false;
            var i = 0;
            while (i < entries.Length && !(satisfied))
            {
                var e = entries[i];
                satisfied = (e.Pid != 0) && ((e.Tid == 0) || (e.Tid == tid)) && e.Active.Invoke(null);
                i += 1;
            }
            return satisfied;
        }

        internal void deliver(HubSubscription[] entries, HubEvent evt, int pid)
        {
            for (var i = 0; i < entries.Length; i += 1)
            {
                var e = entries[i];
                // Global and window-filed entries can also carry Tid and Pid filters, so every
                // list is checked here, not only the lists found by key.
                var targeted = (e.Tid == 0) || (e.Tid == evt.ThreadId);
                var processOk = (e.Pid == 0) || (e.Pid == pid);
                if (targeted && (processOk && e.Active.Invoke(null)))
                {
                    e.Deliver.Invoke(evt);
                }
            }
        }
    }

    [Serializable]
    public class WinEventHub
    {
        internal FSharpFunc<HubEvent, int> resolvePid;
        /// <summary>
        /// register takes an event number and a handler and returns a function. A true result from
        /// that function lets rebuild drop the hook.
        /// </summary>
        internal FSharpFunc<int, FSharpFunc<FSharpFunc<HubEvent, Unit>, FSharpFunc<Unit, bool>>> register;
        internal Dictionary<int, HubSubscription> subscriptions;
        /// <summary>
        /// Maps an event number to the removal function returned by register.
        /// </summary>
        internal Dictionary<int, FSharpFunc<Unit, bool>> hooks;
        internal Dictionary<int, HubBucket> table;
        internal bool enabled;
        /// <summary>
        /// Starts at 0, so the first key handed out is 1, and keys are never reused.
        /// </summary>
        internal int nextId;

        public WinEventHub(FSharpFunc<HubEvent, int> resolvePid, FSharpFunc<int, FSharpFunc<FSharpFunc<HubEvent, Unit>, FSharpFunc<Unit, bool>>> register)
        {
            this.resolvePid = resolvePid;
            this.register = register;
            subscriptions = new Dictionary<int, HubSubscription>();
            hooks = new Dictionary<int, FSharpFunc<Unit, bool>>();
            table = new Dictionary<int, HubBucket>();
            enabled = true;
        }

        /// <summary>Hands the event to the subscriptions of its event number, if any.</summary>
        public void Dispatch(HubEvent evt)
        {
            HubBucket bucket;
            if (table.TryGetValue(evt.EventType, out bucket))
            {
                bucket.Dispatch(evt, resolvePid);
            }
        }

        public IDisposable Subscribe(HubSubscription entry)
        {
            nextId = nextId + 1;
            var key = nextId;
            subscriptions.Add(key, entry);
            // Each Subscribe rebuilds the whole table and reconciles the hooks.
            rebuild();
            return new EventHubHelpers.HubSubscriptionToken(this, key);
        }

        /// <summary>
        /// Disabling rebuilds to an empty table, so Dispatch finds nothing and every hook is
        /// offered for removal. Re-enabling restores the buckets from the kept subscriptions.
        /// </summary>
        public void SetEnabled(bool value)
        {
            enabled = value;
            rebuild();
        }

        public int SubscriptionCount => subscriptions.Count;

        public int HookCount => hooks.Count;

        internal void rebuild()
        {
            var built = new Dictionary<int, HubBucket>();
            if (enabled)
            {
                var byPid = new Dictionary<int, List<HubSubscription>>();
                foreach (var e in subscriptions.Values)
                {
                    // The loop variable pid walks event numbers from Min to Max inclusive. For
                    // example, Min 3 and Max 5 file the entry under 3, 4 and 5, while a Min
                    // greater than Max files it nowhere.
                    var pid = e.Min;
                    var last = e.Max;
                    while (last >= pid)
                    {
                        List<HubSubscription> entries = null;
                        if (!(byPid.TryGetValue(pid, out entries)))
                        {
                            entries = new List<HubSubscription>();
                            byPid.Add(pid, entries);
                        }
                        entries.Add(e);
                        // Breaking on equality before the increment keeps a Max of int.MaxValue
                        // from wrapping around and looping forever.
                        if (pid == last)
                        {
                            break;
                        }
                        pid += 1;
                    }
                }
                foreach (var kv in byPid)
                {
                    built.Add(kv.Key, new HubBucket(kv.Value.ToArray()));
                }
            }
            table = built;
            // Keys are copied first because entries are removed inside the loop. A hook no longer
            // needed is kept if its removal function returns false, so it is tried again on the
            // next rebuild.
            foreach (var pid in hooks.Keys.ToArray())
            {
                if (!(built.ContainsKey(pid)) && hooks[pid].Invoke(null))
                {
                    hooks.Remove(pid);
                }
            }
            foreach (var pid in built.Keys)
            {
                // Event numbers that already have a hook are not registered twice. Each new hook
                // forwards its events to this hub.
                if (!(hooks.ContainsKey(pid)))
                {
                    hooks.Add(pid, register.Invoke(pid).Invoke(new EventHubHelpers.HubEventForwarder(this)));
                }
            }
        }
    }

    // Disposal is idempotent.
    [Serializable]
    public class QueuedSubscription : IDisposable
    {
        internal FSharpFunc<FSharpFunc<Unit, Unit>, Unit> post;
        /// <summary>
        /// Holds 0 until Dispose and 1 afterwards. It is an int so that Interlocked.Exchange can
        /// swap it.
        /// </summary>
        internal int disposed;
        internal FSharpOption<IDisposable> subscription;

        /// <summary>
        /// The subscription itself is made by the posted work, on the thread that post runs it on.
        /// </summary>
        public QueuedSubscription(FSharpFunc<FSharpFunc<Unit, Unit>, Unit> post, FSharpFunc<FSharpFunc<Unit, bool>, IDisposable> subscribe)
        {
            this.post = post;
            post.Invoke(new SubscriptionHelpers.ActivationHandler(this, subscribe));
        }

        void IDisposable.Dispose()
        {
            // Only the first Dispose gets 0 back, so the unsubscribe work is posted once even when
            // Dispose is called from several threads.
            if (Interlocked.Exchange(ref disposed, 1) == 0)
            {
                post.Invoke(new SubscriptionHelpers.Unsubscriber(this));
            }
        }

        /// <summary>
        /// Volatile.Read sees the latest write from any thread. The result is true until Dispose
        /// has run.
        /// </summary>
        internal bool active() => Volatile.Read(ref disposed) == 0;
    }

    [Serializable]
    public class DialogGate
    {
        internal object sync;
        internal bool occupied;
        internal FSharpEvent<Unit> available;

        /// <summary>
        /// Subscribers get only the Publish side, so they can add handlers but cannot raise the
        /// event.
        /// </summary>
        public IEvent<FSharpHandler<Unit>, Unit> Available => available.Publish;
    }

    // A single value that readers can sample at any time and writers can refresh.
    [Serializable]
    public class PublishedSnapshot<a>
    {
        /// <summary>
        /// Stored as object so that each publish swaps a single reference, and readers never see a
        /// half-written large struct.
        /// </summary>
        internal object current;

        /// <summary>
        /// Before the first publish, current is null, so the cast gives null for reference types
        /// and throws NullReferenceException for value types.
        /// </summary>
        public a value => (a)Volatile.Read(ref current);

        public void publish(a value)
        {
            Volatile.Write(ref current, (object)value);
        }
    }
}
