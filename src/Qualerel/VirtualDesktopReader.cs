/*
 * Decides whether a newly seen window should get its first tab, and runs a single-slot
 * request/result handoff with a background reader thread. Callers post one request at a time with
 * TryEnqueue, the reader thread blocks in TakePending, and PublishResult stores each successful
 * Reading as a numbered Publication. All of these share the reader's fields under its gate lock.
 * FirstTabWaiters and WaitingWindows track windows that are still waiting for a reading that
 * covers them.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class VirtualDesktopReader
    {
        /// <summary>How long a new window may wait for a desktop reading before it gets its first tab anyway.</summary>
        internal const long FirstTabTimeoutMs = 1000L;

        /// <summary>Set in a window's cloak value while it is cloaked, e.g. because it lives on another desktop.</summary>
        internal const int CloakedFlag = 2;

        /// <summary>
        /// Returns Some(true) to give the tab now, Some(false) to withhold it, or None to keep
        /// waiting. For example, a cloak of 3 has the flag bit set (3 &amp; 2 = 2), so the result
        /// is Some(false). With no cloak, matching desktops and an elapsed time of 1200 ms, the
        /// result is Some(true).
        /// </summary>
        public static FSharpOption<bool> firstTabDecision(long elapsedMs, bool supported, FSharpOption<Guid> current, FSharpOption<Guid> desktop, FSharpOption<bool> onCurrent, FSharpOption<int> cloak, bool hasReading)
        {
            // When desktops cannot be read, no hiding check applies and the tab is always given.
            if (!supported)
            {
                return FSharpOption<bool>.Some(true);
            }
            bool knownOff = onCurrent != null && !onCurrent.Value;
            bool cloaked = cloak != null && (cloak.Value & CloakedFlag) != 0;
            // The desktop GUIDs are compared only when onCurrent has no answer, so an explicit
            // onCurrent value overrides them.
            bool otherDesktop = onCurrent == null && current != null && desktop != null && current.Value != desktop.Value;
            if (knownOff || cloaked || otherDesktop)
            {
                return FSharpOption<bool>.Some(false);
            }
            // A window not shown to be elsewhere still waits until a reading exists or the timeout
            // passes.
            if (hasReading || elapsedMs >= FirstTabTimeoutMs)
            {
                return FSharpOption<bool>.Some(true);
            }
            return null;
        }

        /// <summary>
        /// The caller must hold the lock on reader.gate, because Monitor.Pulse throws without it.
        /// Only one request can be in flight at a time: busy stays set until PublishResult clears
        /// it, and a refused item is not queued.
        /// </summary>
        internal static bool TryEnqueue<request, reading>(Reader<request, reading> reader, request item)
        {
            if (reader.stopped || reader.busy)
            {
                return false;
            }
            reader.busy = true;
            reader.pending = FSharpOption<request>.Some(item);
            Monitor.Pulse(reader.gate);
            return true;
        }

        /// <summary>
        /// Clearing pending and pulsing the gate wakes a blocked TakePending, which then returns
        /// None. The caller must hold the gate lock.
        /// </summary>
        internal static void Stop<request, reading>(Reader<request, reading> reader)
        {
            reader.stopped = true;
            reader.pending = null;
            Monitor.Pulse(reader.gate);
        }

        internal static FSharpOption<request> TakePending<request, reading>(Reader<request, reading> reader)
        {
            // The loop rechecks both conditions after every wake, so a pulse that arrives without
            // a request sends the thread back to waiting.
            while (!reader.stopped && reader.pending == null)
            {
                Monitor.Wait(reader.gate);
            }
            // A stop takes precedence: any pending request is dropped and None tells the reader
            // thread to finish.
            if (reader.stopped)
            {
                return null;
            }
            // Taking the request clears the slot. busy stays true, so TryEnqueue keeps refusing
            // new items until the result is published.
            FSharpOption<request> next = reader.pending;
            reader.pending = null;
            return next;
        }

        internal static bool PublishResult<request, reading>(Reader<request, reading> reader, FSharpOption<reading> result)
        {
            // busy is cleared before the early returns, so a stopped reader or a failed read
            // (None) still lets the next request in.
            reader.busy = false;
            if (reader.stopped)
            {
                return false;
            }
            if (result == null)
            {
                return false;
            }
            // Generations count up from the last stored publication, and the first one gets 1. For
            // example, if the latest publication has generation 4, the new one gets 5. A None
            // result leaves the previous publication and its number in place.
            long generation = reader.latest == null ? 0L : reader.latest.Value.generation;
            reader.latest = FSharpOption<Publication<reading>>.Some(new Publication<reading>(generation + 1L, result.Value));
            return true;
        }

        /// <summary>
        /// Pairs a payload with its generation, so a consumer can tell a new reading from one it
        /// has already seen by comparing numbers.
        /// </summary>
        public sealed class Publication<T>
        {
            internal long generationValue;
            internal T payloadValue;

            public long generation
            {
                get { return generationValue; }
            }

            public T value
            {
                get { return payloadValue; }
            }

            public Publication(long generation, T value)
            {
                generationValue = generation;
                payloadValue = value;
            }
        }

        public partial class Reader<request, reading> : IDisposable
        {
            internal FSharpFunc<request, reading> read;
            internal FSharpFunc<Unit, Unit> completed;
            internal FSharpFunc<Unit, Unit> cleanup;
            /// <summary>
            /// Lock object used with Monitor by TryEnqueue, Stop, TakePending and PublishResult.
            /// </summary>
            internal object gate;
            internal bool stopped;
            internal bool busy;
            internal FSharpOption<request> pending;
            /// <summary>
            /// Holds the most recent successful publication, or None before the first one.
            /// </summary>
            internal FSharpOption<Publication<reading>> latest;
            internal Thread thread;

            public bool IsAlive
            {
                get { return thread.IsAlive; }
            }

            void IDisposable.Dispose()
            {
                Stop();
            }
        }

        /// <summary>
        /// Says which windows a read should cover, with the grouped set kept beside the window
        /// list.
        /// </summary>
        public sealed class Request
        {
            internal FSharpSet<IntPtr> groupedValue;
            internal FSharpList<IntPtr> windowsValue;

            public FSharpSet<IntPtr> grouped
            {
                get { return groupedValue; }
            }

            public FSharpList<IntPtr> windows
            {
                get { return windowsValue; }
            }

            public Request(FSharpSet<IntPtr> grouped, FSharpList<IntPtr> windows)
            {
                groupedValue = grouped;
                windowsValue = windows;
            }
        }

        public sealed class Reading
        {
            internal Request requestValue;
            internal DateTime readAtValue;
            internal bool supportedValue;
            internal FSharpOption<FSharpList<Guid>> listedValue;
            /// <summary>
            /// The registry value is taken before and after the read, and TakeReady refuses a
            /// supported reading in which the two differ.
            /// </summary>
            internal FSharpOption<Guid> registryBeforeValue;
            internal FSharpOption<Guid> registryAfterValue;
            internal FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> readsValue;
            internal FSharpMap<IntPtr, Tuple<int, Guid>> desktopResultsValue;
            internal FSharpMap<IntPtr, FSharpOption<int>> cloakValue;
            internal FSharpMap<IntPtr, FSharpOption<bool>> onCurrentValue;

            public Request request
            {
                get { return requestValue; }
            }

            public DateTime readAt
            {
                get { return readAtValue; }
            }

            public bool supported
            {
                get { return supportedValue; }
            }

            public FSharpOption<FSharpList<Guid>> listed
            {
                get { return listedValue; }
            }

            public FSharpOption<Guid> registryBefore
            {
                get { return registryBeforeValue; }
            }

            public FSharpOption<Guid> registryAfter
            {
                get { return registryAfterValue; }
            }

            public FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> reads
            {
                get { return readsValue; }
            }

            public FSharpMap<IntPtr, Tuple<int, Guid>> desktopResults
            {
                get { return desktopResultsValue; }
            }

            public FSharpMap<IntPtr, FSharpOption<int>> cloak
            {
                get { return cloakValue; }
            }

            public FSharpMap<IntPtr, FSharpOption<bool>> onCurrent
            {
                get { return onCurrentValue; }
            }

            public Reading(Request request, DateTime readAt, bool supported, FSharpOption<FSharpList<Guid>> listed, FSharpOption<Guid> registryBefore, FSharpOption<Guid> registryAfter, FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> reads, FSharpMap<IntPtr, Tuple<int, Guid>> desktopResults, FSharpMap<IntPtr, FSharpOption<int>> cloak, FSharpMap<IntPtr, FSharpOption<bool>> onCurrent)
            {
                requestValue = request;
                readAtValue = readAt;
                supportedValue = supported;
                listedValue = listed;
                registryBeforeValue = registryBefore;
                registryAfterValue = registryAfter;
                readsValue = reads;
                desktopResultsValue = desktopResults;
                cloakValue = cloak;
                onCurrentValue = onCurrent;
            }
        }

        public class FirstTabWaiters
        {
            /// <summary>
            /// Maps each waiting window to the time it was first asked about, in the caller's
            /// millisecond clock.
            /// </summary>
            internal FSharpMap<IntPtr, long> waiting = MapModule.Empty<IntPtr, long>();

            /// <summary>
            /// The first call for a window records now and returns 0, and later calls measure from
            /// that start. For example, a first call at 500 followed by a call at 1700 returns
            /// 1200.
            /// </summary>
            public long Elapsed(IntPtr hwnd, long now)
            {
                FSharpOption<long> started = waiting.TryFind(hwnd);
                if (started != null)
                {
                    return now - started.Value;
                }
                waiting = waiting.Add(hwnd, now);
                return 0L;
            }

            /// <summary>
            /// Without this, a window that already got its tab would keep appearing in Expired and
            /// HasReading.
            /// </summary>
            public void Remove(IntPtr hwnd)
            {
                waiting = waiting.Remove(hwnd);
            }

            public FSharpSet<IntPtr> Windows
            {
                get { return new FSharpSet<IntPtr>(waiting.Select(entry => entry.Key)); }
            }

            /// <summary>
            /// Returns true when any waiting window appears in the reading's onCurrent map, or when
            /// the reading is unsupported and anything is waiting. It returns false when nothing is
            /// waiting.
            /// </summary>
            public bool HasReading(Reading reading)
            {
                return waiting.Any(entry => !reading.supportedValue || reading.onCurrentValue.ContainsKey(entry.Key));
            }

            /// <summary>
            /// Uses the same 1000 ms threshold as firstTabDecision, so both agree on when waiting
            /// ends.
            /// </summary>
            public FSharpList<IntPtr> Expired(long now)
            {
                return ListModule.OfSeq(waiting.Where(entry => now - entry.Value >= FirstTabTimeoutMs).Select(entry => entry.Key));
            }
        }

        public class WaitingWindows
        {
            internal FSharpSet<IntPtr> waiting = SetModule.Empty<IntPtr>();

            public void Add(IntPtr hwnd)
            {
                waiting = waiting.Add(hwnd);
            }

            public FSharpSet<IntPtr> Windows
            {
                get { return waiting; }
            }

            /// <summary>
            /// Removes every waiting window the reading covers, which is all of them when desktops
            /// are unsupported. It returns true if any removed window is not grouped according to
            /// isGrouped.
            /// </summary>
            public bool TakeReady(Reading reading, FSharpFunc<IntPtr, bool> isGrouped)
            {
                // F# option equality treats two None values as equal and compares Some values by
                // content. Differing registry values mean nothing is taken and the set is left
                // unchanged.
                if (reading.supportedValue && !object.Equals(reading.registryBeforeValue, reading.registryAfterValue))
                {
                    return false;
                }
                FSharpSet<IntPtr> ready = new FSharpSet<IntPtr>(waiting.Where(hwnd => !reading.supportedValue || reading.onCurrentValue.ContainsKey(hwnd)));
                waiting = waiting - ready;
                return ready.Any(hwnd => !isGrouped.Invoke(hwnd));
            }
        }
    }
}
