/*
 * Glazes shell tab strips with composition glass and routes all glass work through one host
 * thread. Callers on any thread look up per-strip Slot records in a concurrent map, or queue work
 * through post, which checks ready and wraps each action in GuardedAction so nothing runs once
 * closing is set. Condition reads are throttled by requestConditions. It uses conditionsQueued as
 * a one-item gate and a 3-second window on clock. publishConditions then stores the reading on the
 * host thread and calls notify only on a real change, which bumps generation and fires changed.
 * Per-strip failures become a Broken state plus a retry time, and small function objects carry
 * arguments into the posted work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EventBindings;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// <para>Glass panes for the shell-level tabs.</para>
    /// <para>THREADING. The compositor is in a thread of its own. Every composition object and every change to one is posted into that thread, so they are only ever created, changed and released there.</para>
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class TabGlassHost
    {
        /// <summary>
        /// The cap on the rectangles that are cut out of one window's glass.
        /// </summary>
        [global::Microsoft.FSharp.Core.Literal]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public const int MaxRects = 96;

        /// <summary>Override for testing, compiled off.</summary>
        public static TabGlassWay.Forced forced
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Always Auto, so every caller that reads forced takes the automatic path and the
                // mode is decided by startState and conditions alone.
                return TabGlassWay.Forced.Auto;
            }
            
        }

        /// <summary>One event for every change of condition.</summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static FSharpEvent<Unit> changedEvent
        {
            get
            {
                // notify triggers this after it has bumped generation, and subscribers attach
                // through changed rather than through this object.
                return SharedState.changedEvent;
            }
        }

        /// <summary>A change to how the strips should be glazed.</summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        public static IEvent<FSharpHandler<Unit>, Unit> changed
        {
            get
            {
                // Each notify call fires these handlers once with no payload. By then generation()
                // already returns the new number, so a handler can record it and ignore repeats.
                return SharedState.changed;
            }
        }

        /// <summary>Registrations, by the component that made them. The host only keeps the map; what the registrations do is up to whoever put them here.</summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Dictionary<Invoker, Dictionary<object, FSharpFunc<IntPtr, Unit>>> stripListeners
        {
            get
            {
                // Two levels of maps: the outer one is keyed by the Invoker that registered, the
                // inner one by the caller's key. RemoveStripListener drops an inner map once it
                // empties, and GetStripListeners finds the inner map through a slot's invokerRef.
                return SharedState.stripListeners;
            }
        }

        /// <summary>Bumped on every change that matters, so callers read one number instead of polling eight things.</summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static int generationValue
        {
            get
            {
                return SharedState.generation;
            }
            // A plain write to the same field that notify increments with Interlocked and that
            // generation() reads with Volatile.Read.
            set
            {
                SharedState.generation = value;
            }
        }

        /// <summary>Bumped on every change that matters, so callers read one number instead of polling eight things.</summary>
        public static int generation()
        {
            // Volatile.Read makes a caller on another thread see the latest increment from notify
            // rather than a stale value. Comparing two readings shows whether anything changed in
            // between: 41 and then 43 means two changes.
            return global::System.Threading.Volatile.Read(ref SharedState.generation);
        }

        /// <summary>Bump the generation and raise the change event. A handler that throws must not reach the code that fired it.</summary>
        internal static void notify()
        {
            // The increment comes before the trigger, so a handler that calls generation() already
            // sees the bumped number. The returned value itself is not used.
            int bumped = Interlocked.Increment(ref SharedState.generation);
            
            // Exceptions from handlers are swallowed so that publishConditions, and the posted
            // work that ran it, carry on past a faulty subscriber.
            try
            {
                changedEvent.Trigger(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Start state of the host thread. ready requires IsStarted before any work is posted, and
        /// unavailable passes this to hostRefused.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static TabGlassWay.Start startState
        {
            get
            {
                return SharedState.startState;
            }
            set
            {
                SharedState.startState = value;
            }
        }

        /// <summary>
        /// The last conditions read. publishConditions replaces them, and unavailable hands them to
        /// hostRefused.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static TabGlassWay.Conditions conditions
        {
            get
            {
                return SharedState.conditions;
            }
            set
            {
                SharedState.conditions = value;
            }
        }

        /// <summary>
        /// The host thread's invoker. post and shutdown send work through it, and ready treats null
        /// as "cannot post".
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Invoker invoker
        {
            get
            {
                return SharedState.invoker;
            }
            set
            {
                SharedState.invoker = value;
            }
        }

        /// <summary>
        /// The single time base for every millisecond stamp here, conditionsAt and each slot's
        /// retryTicks, so all of them compare on one scale.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Stopwatch clock
        {
            get
            {
                return SharedState.clock;
            }
        }

        /// <summary>
        /// Clock time of the last completed condition read. requestConditions subtracts it from the
        /// current clock time to apply the 3-second throttle.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static long conditionsAt
        {
            get
            {
                return SharedState.conditionsAt;
            }
            set
            {
                SharedState.conditionsAt = value;
            }
        }

        /// <summary>
        /// 0 or 1. It is set to 1 by the CompareExchange in requestConditions and set back to 0
        /// when PublishConditionsAction runs or when the post fails, so at most one read is queued.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static int conditionsQueued
        {
            get
            {
                return SharedState.conditionsQueued;
            }
            set
            {
                SharedState.conditionsQueued = value;
            }
        }

        /// <summary>
        /// Once true, ready returns false, post refuses new work, and GuardedAction skips work that
        /// was already queued.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static bool closing
        {
            get
            {
                return SharedState.closing;
            }
            set
            {
                SharedState.closing = value;
            }
        }

        /// <summary>
        /// Per-strip records keyed by the strip's window handle. This map is concurrent because
        /// hide and cloakNotice look slots up directly from the caller's thread.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static ConcurrentDictionary<IntPtr, Slot> slots
        {
            get
            {
                return SharedState.slots;
            }
        }

        /// <summary>
        /// This and the pointer properties below are plain, unlocked reads and writes of
        /// SharedState fields. The threading rule in the class summary is what keeps them
        /// consistent.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr controller
        {
            get
            {
                return SharedState.controller;
            }
            set
            {
                SharedState.controller = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr compositor
        {
            get
            {
                return SharedState.compositor;
            }
            set
            {
                SharedState.compositor = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr desktopInterop
        {
            get
            {
                return SharedState.desktopInterop;
            }
            set
            {
                SharedState.desktopInterop = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr brush
        {
            get
            {
                return SharedState.brush;
            }
            set
            {
                SharedState.brush = value;
            }
        }

        /// <summary>
        /// capabilities, uiSettings and powerManager are filled in by startOptional, each through
        /// its own ActivateOptional call.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr capabilities
        {
            get
            {
                return SharedState.capabilities;
            }
            set
            {
                SharedState.capabilities = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr uiSettings
        {
            get
            {
                return SharedState.uiSettings;
            }
            set
            {
                SharedState.uiSettings = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static IntPtr powerManager
        {
            get
            {
                return SharedState.powerManager;
            }
            set
            {
                SharedState.powerManager = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Dictionary<IntPtr, Composition> compositions
        {
            get
            {
                // Compositions keyed by window handle; cut works on one of these entries at a
                // time.
                return SharedState.compositions;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static FSharpOption<bool> readBoolean(IntPtr instance, int slot, string name)
        {
            // BooleanReader calls the boolean getter at vtable position slot and pairs its HRESULT
            // with the byte it wrote, where nonzero means true. readProperty turns that pair into
            // the returned option.
            return readProperty<bool>(instance, name, new TabGlassHost.BooleanReader(slot));
        }

        /// <summary>Read the conditions, store them, and announce them only when they changed.</summary>
        internal static void publishConditions()
        {
            // Item2 of the reading is not used here; only the conditions value is stored.
            Tuple<TabGlassWay.Conditions, string> read = readConditions();
            
            TabGlassWay.Conditions next = read.Item1;
            
            // The time is stamped before the comparison, so an unchanged reading still counts as
            // fresh and keeps the 3-second throttle closed.
            conditionsAt = clock.ElapsedMilliseconds;
            
            TabGlassWay.Conditions previous = conditions;
            
            // The new value is stored every time, but listeners hear about it only when it differs
            // from the old one under F# structural equality.
            conditions = next;
            
            if (!next.Equals(previous, LanguagePrimitives.GenericEqualityComparer))
            {
                notify();
            }
        }

        internal static void startOptional()
        {
            // Each optional object is activated on its own from its WinRT class name, so one
            // failing does not stop the other two from being tried.
            capabilities = ActivateOptional("capabilities", TabGlassHost.CapabilitiesFactory.Instance);
            
            uiSettings = ActivateOptional("ui-settings", TabGlassHost.UiSettingsFactory.Instance);
            
            powerManager = ActivateOptional("power-manager", TabGlassHost.PowerManagerFactory.Instance);
        }

        /// <summary>Whether the host thread is up and not closing, so work can be posted to it.</summary>
        internal static bool ready()
        {
            // All three checks must pass: the thread has started, shutdown has not begun, and an
            // invoker exists.
            if (startState.IsStarted)
            {
                if (!closing)
                {
                    return invoker != null;
                }
                
                return false;
            }
            
            return false;
        }

        /// <summary>Post work into the host thread. Never throws; a post that can not be made is reported as false.</summary>
        internal static bool post(FSharpFunc<Unit, Unit> f)
        {
            // When ready fails, the invoker is never touched and the caller just gets false.
            if (ready())
            {
                bool sent;
                
                try
                {
                    // The GuardedAction wrapper checks closing again when the work actually runs,
                    // because closing can turn true between this post and the run.
                    sent = invoker.tryAsyncInvoke(new TabGlassHost.GuardedAction(f));
                }
                catch (Exception)
                {
                    // Exceptions from the invoker become false. That lets callers such as
                    // requestConditions undo their own bookkeeping instead of unwinding.
                    sent = false;
                }
                
                return sent;
            }
            
            return false;
        }

        /// <summary>Queue a condition read, at most one at a time, and no more often than every 3 seconds unless forced.</summary>
        internal static void requestConditions(bool force)
        {
            // When the host is not ready nothing is queued and conditionsAt stays as it was, so
            // the next request after start-up is due at once once 3 seconds have passed.
            if (ready())
            {
                bool due;
                
                if (force)
                {
                    due = true;
                }
                else
                {
                    // Example: conditionsAt is 10000 and the clock reads 12500, so 2500 is below
                    // 3000 and the read is not due. At 13000 it is due.
                    due = clock.ElapsedMilliseconds - conditionsAt >= 3000L;
                }
                
                // The swap of 0 for 1 lets exactly one of many racing callers post the read. The
                // others see 1 and return, and PublishConditionsAction puts 0 back when it runs.
                if (due && Interlocked.CompareExchange(ref SharedState.conditionsQueued, 1, 0) == 0)
                {
                    bool sent = post(TabGlassHost.PublishConditionsAction.Instance);
                    
                    if (!sent)
                    {
                        // The flag is cleared when the post fails. Without this it would stay at 1
                        // and no later request could ever queue a read.
                        int cleared = Interlocked.Exchange(ref SharedState.conditionsQueued, 0);
                    }
                }
            }
        }

        /// <summary>Request a condition refresh the way the 3-second timer would: one read at a time and at most one queued. It can only delay conditions, never start a system that is switched off.</summary>
        public static void refresh()
        {
            // force is false, so this waits out the same 3-second window as any other caller and
            // adds no second queued read.
            requestConditions(false);
            return;
        }

        /// <summary>
        /// <para>The cloak bit, and the only way to ask it. It only exists on DWM windows; on anything else the call fails, and that is "not cloaked" rather than an exception, so an odd window can not be mistaken for a hidden one.</para>
        /// </summary>
        internal static bool cloaked(IntPtr hwnd)
        {
            var v = 0;
            
            // Attribute 14 with a 4-byte buffer, which the summary calls the cloak bit; DWM writes
            // the flag into v.
            int hr = TabGlassHostNative.DwmGetWindowAttribute(hwnd, 14, ref v, 4);
            
            // A negative HRESULT means the call failed, and that is reported as not cloaked.
            if (hr >= 0)
            {
                return v != 0;
            }
            
            return false;
        }

        /// <summary>
        /// <para>Whether a strip is topmost. A TOP-LEVEL window has one extended style, so this costs next to nothing.</para>
        /// </summary>
        internal static bool topmost(IntPtr hwnd)
        {
            // Index -20 reads the extended window style, and bit 8 in it is the topmost flag.
            return ((TabGlassHostNative.GetWindowLong(hwnd, -20) & 8) != 0);
        }

        /// <summary>
        /// <para>Cut a set of rectangles out of a composition, creating and discarding sprites as the count changes. The caller is inside the batch this runs in.</para>
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void cut(Composition c, FSharpList<Rectangle> rects)
        {
            // The sprite list only grows here, one sprite per rectangle. Surplus sprites are
            // hidden further down, not released.
            while (c.spriteVisuals.Count < rects.Length)
            {
                addSprite(c);
            }
            
            // SpriteLayoutAction moves and sizes the sprite at each rectangle's index, and
            // switches on any sprite whose index is at or past shownCount.
            ListModule.IterateIndexed<Rectangle>(new TabGlassHost.SpriteLayoutAction(c), rects);
            
            // This hides the sprites that were shown before but have no rectangle now. With
            // shownCount 5 and 3 rectangles it hides indices 3 and 4. With 7 rectangles it runs
            // from 7 to 4, which is no iterations at all.
            for (int i = rects.Length, to_ = c.shownCount - 1; i <= to_; i++)
            {
                var sp = c.spriteVisuals[i];
                
                var s = sp.Item1;
                
                // Writes 0 through the boolean setter at position 19, labelled "hidden".
                // checkQuiet receives the HRESULT under that label.
                TabGlassHostNative.checkQuiet("hidden", TabGlassHostNative.method<TabGlassHostNative.PutBooleanCall>(s, 19).Invoke(s, 0));
            }
            
            // used and rects record what was cut. shownCount is only read in this method.
            c.used = rects.Length;
            
            c.rects = rects;
            
            return;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Dictionary<object, FSharpFunc<Unit, Unit>> previewCleanups
        {
            get
            {
                return SharedState.previewCleanups;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void failure(IntPtr strip, Exception e)
        {
        }

        /// <summary>
        /// <para>Why a block was skipped, for the log. A failed COM call is reported as its HRESULT rather than as the exception type, because the HRESULT is recognisable from somewhere else: "E_ACCESSDENIED" names a thing to look for in the log, "ComFailure" does not.</para>
        /// </summary>
        internal static string reason(Exception e)
        {
            // HostStepFailed carries the name of the failing step and its HRESULT, and both go
            // into the message.
            var hr = e as TabGlassHostNative.HostStepFailed;
            
            if (hr != null)
            {
                var step = ((TabGlassHostNative.HostStepFailed)(object)e).Data0;
                
                var num = ((TabGlassHostNative.HostStepFailed)(object)e).Data1;
                
                // Builds "%s hr=%s", with the HRESULT formatted as eight hex digits. Example: step
                // "size" with Data1 -2147467259 gives "size hr=0x80004005".
                var format = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s hr=%s"));
                
                return FSharpFunc<string, string>.InvokeFast<string>(new TabGlassHost.CurriedStringFormatter(format), step, global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("0x%08X")).Invoke(num));
            }
            
            // Any other exception is named by its type alone, for example "InvalidCastException".
            return ((MemberInfo)e.GetType()).Name;
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static void scheduleRetry(Slot slot, bool transient)
        {
            // A retry that is already set is not postponed, and a parked -1 is not replaced; only
            // a slot with retryTicks at 0 gets a new time.
            if (!(slot.retryTicks != 0L))
            {
                long delay = TabGlassWay.retryDelay(slot.failureCount, transient);
                
                // A negative delay parks the slot at -1, which IsSlotReadyToPlace treats as not
                // ready. Otherwise the time is absolute: a clock of 20000 with a delay of 500
                // gives 20500.
                slot.retryTicks = ((delay < 0L) ? -1L : (clock.ElapsedMilliseconds + delay));
            }
            
            return;
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Lazy<Thread> thread
        {
            get
            {
                // Lazy, so the host thread is created on the first read of Value, which
                // unavailable does; until then shutdown has nothing to stop.
                return SharedState.thread;
            }
        }

        public static void shutdown()
        {
            // Checking IsValueCreated keeps shutdown from creating the thread just to stop it.
            if (thread.IsValueCreated)
            {
                ShutdownDeadline.start();
                
                Thread owner = thread.Value;
                
                bool sent;
                
                if (invoker != null)
                {
                    try
                    {
                        // Sent straight through the invoker instead of through post, so it still
                        // goes out once closing is set, and it is not wrapped in GuardedAction,
                        // which would skip it.
                        sent = invoker.tryAsyncInvoke(TabGlassHost.ExitThreadAction.Instance);
                    }
                    catch (Exception)
                    {
                        sent = false;
                    }
                }
                else
                {
                    sent = false;
                }
                
                // Waits at most 3000 ms for the host thread to end. A timeout or a failed send
                // returns just the same, with nothing further done.
                if (sent && owner.Join(3000))
                {
                    return;
                }
                
                return;
            }
            
            return;
        }

        /// <summary>
        /// <para>Why the compositor can not be used, or None if it can.</para>
        /// </summary>
        public static FSharpOption<string> unavailable()
        {
            // Reading Value creates the host thread on the first call, so asking whether glass is
            // available also starts it.
            Thread started = thread.Value;
            
            // This only queues a throttled read. The answer below uses the conditions already
            // stored, so an early call can see the conditions from before this read.
            requestConditions(false);
            
            return TabGlassWay.hostRefused(forced, startState, conditions, false);
        }

        public static bool previewAvailable()
        {
            bool ok;
            
            try
            {
                // An F# None is null, so equality with null means hostRefused gave no reason. Any
                // exception along the way counts as unavailable.
                ok = Operators.op_Equality(unavailable(), null);
            }
            catch (Exception)
            {
                ok = false;
            }
            
            return ok;
        }

        [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static FSharpOption<string> place(string at, Slot slot)
        {
            // A place call for this slot is already in progress. Instead of nesting, it marks that
            // another pass is wanted and reports "place-again".
            if (slot.placingFlag)
            {
                slot.againFlag = true;
                
                return FSharpOption<string>.Some("place-again");
            }
            
            slot.againFlag = false;
            
            // againFlag was cleared just above, so after this call it is set only if another place
            // call came in during this pass.
            FSharpOption<string> first = placeOnce(at, slot);
            
            if (!slot.againFlag)
            {
                return first;
            }
            
            slot.againFlag = false;
            
            // A second pass applies whatever the nested request wanted.
            FSharpOption<string> second = placeOnce(at, slot);
            
            // A third request during the second pass is not followed. The slot is hidden instead,
            // which caps one place call at two placeOnce passes.
            if (slot.againFlag)
            {
                bool hid = hideSlot("place-again", slot);
                
                return FSharpOption<string>.Some("place-again-exhausted");
            }
            
            return second;
        }

        public static void hide(IntPtr strip)
        {
            Slot s;
            
            if (slots.TryGetValue(strip, out s))
            {
                // Both flags are cleared before hiding, so code that checks them afterwards sees
                // the strip as neither wanted nor being prepared. An unknown strip is ignored.
                s.wantedFlag = false;
                s.preparingFlag = false;
                
                bool ok = hideSlot("hide", s);
                
                return;
            }
            
            return;
        }

        public static void follow(IntPtr strip)
        {
            // Follows under the label "follow", where FollowReorderAction uses "reorder".
            followAt("follow", strip);
            
            return;
        }

        /// <summary>
        /// <para>A strip's cloak state changed.</para>
        /// </summary>
        public static void cloakNotice(IntPtr strip)
        {
            // cloakChanged runs for every notice, even when no slot exists for the strip.
            cloakChanged(strip);
            
            Slot s;
            
            if (slots.TryGetValue(strip, out s))
            {
                // Only one timer per slot: notices that arrive while cloakGuard is set start no
                // new timer, so a burst collapses into one call-back 100 ms after the first
                // notice.
                if (s.cloakGuard == null)
                {
                    Slot slot = s;
                    
                    IDisposable timer = ThreadHelper.cancelablePostBack(100, new TabGlassHost.PostBackCallback(strip, slot));
                    
                    // The timer is stored so that later notices see it. It can be disposed through
                    // the IDisposable held here.
                    slot.cloakGuard = FSharpOption<IDisposable>.Some(timer);
                }
                
                return;
            }
            
            return;
        }

        static TabGlassHost()
        {
            // Writing and then reading a SharedState field makes the SharedState type initialise
            // before any property of this class is used.
            SharedState.initTrigger = 0;
            int observe = SharedState.initTrigger;
            
            return;
        }

        internal static void AddStripListener(Invoker owner, FSharpFunc<IntPtr, Unit> callback, object key, Unit unitVar0)
        {
            Dictionary<object, FSharpFunc<IntPtr, Unit>> bucket;
            
            Dictionary<object, FSharpFunc<IntPtr, Unit>> existing;
            
            // The inner map for an owner is created on first registration and reused after that.
            if (stripListeners.TryGetValue(owner, out existing))
            {
                bucket = existing;
            }
            else
            {
                bucket = new Dictionary<object, FSharpFunc<IntPtr, Unit>>();
                
                stripListeners.Add(owner, bucket);
            }
            
            // Dictionary.Add throws on a key that is already registered for the same owner, so
            // each key can be added only once per owner until it is removed.
            bucket.Add(key, callback);
            return;
        }

        internal static void RemoveStripListener(Invoker owner, object key, Unit unitVar0)
        {
            Dictionary<object, FSharpFunc<IntPtr, Unit>> bucket;
            
            if (stripListeners.TryGetValue(owner, out bucket))
            {
                // Removing a key that is not there is harmless, and an owner left with no keys is
                // dropped from the outer map altogether.
                bool removed = bucket.Remove(key);
                
                if (bucket.Count == 0)
                {
                    removed = stripListeners.Remove(owner);
                }
            }
            
            return;
        }

        internal static FSharpFunc<IntPtr, Unit>[] GetStripListeners(Slot slot, Unit unitVar0)
        {
            Dictionary<object, FSharpFunc<IntPtr, Unit>> bucket;
            
            bool found = stripListeners.TryGetValue(slot.invokerRef, out bucket);
            
            if (found)
            {
                // Returns a copy as an array, so a callback can add or remove listeners while the
                // caller walks the result. An owner with no entry gives an empty array.
                return SeqModule.ToArray<FSharpFunc<IntPtr, Unit>>(bucket.Values);
            }
            
            return new FSharpFunc<IntPtr, Unit>[0];
        }

        internal static void RearmSlot(Slot slot, Unit unitVar0)
        {
            // failureCount is reset so that TryAdvanceRetry's limit of 3 starts over.
            slot.failureCount = 0;
            // A waiting slot, including one parked at -1, is moved to 1 ms from now so it is due
            // almost at once. A slot with 0 has no retry and is left alone.
            if (slot.retryTicks != 0L)
            {
                slot.retryTicks = clock.ElapsedMilliseconds + 1L;
            }
            
            return;
        }

        internal static bool QueuePreview(PreviewSurface a, System.Drawing.Size size, uint color, Unit unitVar0)
        {
            // Disposed surfaces and surfaces with a negative status accept nothing.
            if (!a.disposed && a.status >= 0)
            {
                bool unchanged;
                
                // Only at status 1 is a request with the same size and colour as wanted treated as
                // unchanged and dropped. Every other status takes the request.
                if (a.status == 1)
                {
                    var wanted = a.wanted;
                    
                    unchanged = wanted.Item1 == size && wanted.Item2 == color;
                }
                else
                {
                    unchanged = false;
                }
                
                if (!unchanged)
                {
                    // wanted is replaced even when a render is already queued, so the queued
                    // render picks up the latest size and colour.
                    a.wanted = new Tuple<System.Drawing.Size, uint>(size, color);
                    
                    // True only for the call that turns queued from false to true. Two quick
                    // requests give true and then false, so the caller posts one render.
                    if (a.queued)
                    {
                        return false;
                    }
                    
                    a.queued = true;
                    
                    return true;
                }
            }
            
            return false;
        }

        internal static bool DisposeSurface(PreviewSurface a, Unit unitVar0)
        {
            // True only on the first call, so cleanup is scheduled once however often Dispose is
            // called.
            if (!a.disposed)
            {
                a.disposed = true;
                
                return true;
            }
            
            return false;
        }

        internal static void ReleaseSprite(IntPtr sprite, Unit unitVar0)
        {
            // This and the three wrappers below just hand a pointer to TabGlassHostNative, taking
            // a unit argument so they can be passed around as function values.
            TabGlassHostNative.release(sprite);
            
            return;
        }

        internal static void ReleaseVisual(IntPtr visual, Unit unitVar0)
        {
            TabGlassHostNative.release(visual);
            
            return;
        }

        internal static void ClosePointer(IntPtr pointer, Unit unitVar0)
        {
            TabGlassHostNative.close(pointer);
            
            return;
        }

        internal static void ReleasePointer(IntPtr pointer, Unit unitVar0)
        {
            TabGlassHostNative.release(pointer);
            
            return;
        }

        internal static FSharpOption<Tuple<System.Drawing.Size, uint>> TakePreviewWanted(PreviewSurface @this, Unit unitVar0)
        {
            // queued is cleared before anything else, so a QueuePreview call from now on queues a
            // fresh render even while this one runs.
            @this.queued = false;
            
            if (!@this.disposed && @this.status >= 0)
            {
                // Hands over the latest wanted pair. A surface that was disposed or failed in the
                // meantime gives None.
                return FSharpOption<Tuple<System.Drawing.Size, uint>>.Some(@this.wanted);
            }
            
            return null;
        }

        internal static bool BreakSlot(Slot slot, string why, Unit unitVar0)
        {
            // True only when the slot was not already Broken; the reason is replaced either way.
            bool changed = !(slot.stateValue is SlotState.Broken);
            
            slot.stateValue = SlotState.NewBroken(why);
            
            // A break labelled "retry-cleanup" schedules no retry. Every other reason goes through
            // scheduleRetry.
            if (!string.Equals(why, "retry-cleanup"))
            {
                scheduleRetry(slot, false);
            }
            
            return changed;
        }

        internal static bool BreakSlotOnce(Slot slot, string why, Unit unitVar0)
        {
            // cleanupPending lets only the first call mark the slot Broken and schedule a retry.
            // Later calls change nothing and return false.
            if (!slot.cleanupPending)
            {
                slot.cleanupPending = true;
                
                slot.stateValue = SlotState.NewBroken(why);
                
                scheduleRetry(slot, false);
                
                return true;
            }
            
            return false;
        }

        internal static bool IsSlotMade(Slot slot, Unit unitVar0)
        {
            // Cleanup pending or release wins over a Made state, so a slot that is being torn down
            // never counts as made.
            if (!slot.cleanupPending && !slot.releasedFlag)
            {
                return slot.stateValue is SlotState.Made;
            }
            
            return false;
        }

        internal static void CompleteWaitWithResult(ManualResetEvent completed, bool ok, FSharpRef<FSharpOption<bool>> result, FSharpRef<bool> cancelled, Unit unitVar0)
        {
            // When the waiting side has already given up, cancelled is set and the late result is
            // dropped: result is not written and the event is not set.
            if (!cancelled.contents)
            {
                result.contents = FSharpOption<bool>.Some(ok);
                
                bool released = completed.Set();
            }
        }

        internal static void CompleteWaitAsFalse(ManualResetEvent completed, FSharpRef<FSharpOption<bool>> result, FSharpRef<bool> cancelled, Unit unitVar0)
        {
            // The same handshake as CompleteWaitWithResult, but always reporting false.
            if (!cancelled.contents)
            {
                result.contents = FSharpOption<bool>.Some(false);
                
                bool released = completed.Set();
            }
        }

        internal static FSharpOption<bool> ReadWaitResult(FSharpRef<FSharpOption<bool>> result, FSharpRef<bool> cancelled, Unit unitVar0)
        {
            FSharpOption<bool> ok = result.contents;
            
            FSharpOption<bool> read;
            
            // A value present means the work finished and its result is passed on.
            if (ok != null)
            {
                var value = ok.Value;
                
                read = FSharpOption<bool>.Some(value);
            }
            else
            {
                // No value yet means the wait is abandoned. Setting cancelled stops a late
                // completion from writing a result or setting the event.
                cancelled.contents = true;
                
                read = null;
            }
            
            return read;
        }

        internal static void MarkHostCallTimeout(Slot slot, Unit unitVar0)
        {
            // A timed-out host call marks the slot Broken and schedules a retry. Unlike BreakSlot,
            // it does not check what state the slot was in.
            slot.stateValue = SlotState.NewBroken("host-call-timeout");
            
            scheduleRetry(slot, false);
            
            return;
        }

        internal static bool MarkSlotMade(Slot slot, Composition c, Unit unitVar0)
        {
            // A released slot is never marked Made again. Otherwise it takes the composition's
            // hostWindow as both its owned handle and its Made state.
            if (!slot.releasedFlag)
            {
                slot.ownedHandle = c.hostWindow;
                
                slot.stateValue = SlotState.NewMade(c.hostWindow);
                
                return true;
            }
            
            return false;
        }

        internal static void MarkSlotFailed(Slot slot, Exception e, Unit unitVar0)
        {
            if (!slot.releasedFlag)
            {
                // The stored reason comes from reason, so the log line names the step and HRESULT
                // when the failure was a HostStepFailed.
                slot.stateValue = SlotState.NewBroken(reason(e));
                
                scheduleRetry(slot, false);
                
                return;
            }
            
            return;
        }

        internal static FSharpOption<FSharpList<Rectangle>> TakePendingRects(Slot slot, Unit unitVar0)
        {
            var rects = slot.spriteList;
            
            // Take and clear in one go: a second call returns None until StorePendingRects stores
            // rectangles again.
            slot.spriteList = null;
            
            return rects;
        }

        internal static FSharpOption<int> ReadInt32Info(FSharpRef<IntPtr> info, Unit unitVar0)
        {
            var rc = 0;
            
            // Calls the integer getter at vtable position 7. A negative HRESULT gives None, so
            // InfoEqualsOneCheck is false when the read fails.
            int hr = TabGlassHostNative.method<TabGlassHostNative.GetInt32Call>(info.contents, 7).Invoke(info.contents, ref rc);
            
            if (hr < 0)
            {
                return null;
            }
            
            return FSharpOption<int>.Some(rc);
        }

        internal static bool IsSlotSettled(Slot slot, Unit unitVar0)
        {
            // A slot with cleanup pending counts as settled whatever its state. Otherwise only a
            // Broken slot does.
            if (!slot.cleanupPending)
            {
                return slot.stateValue is SlotState.Broken;
            }
            
            return true;
        }

        internal static void MarkHostNotReady(Slot slot, Unit unitVar0)
        {
            // Used when work cannot reach the host. The slot is Broken and waits out a normal,
            // non-transient delay.
            slot.stateValue = SlotState.NewBroken("host-not-ready");
            
            scheduleRetry(slot, false);
            
            return;
        }

        internal static bool TryAdvanceRetry(Slot slot, Unit unitVar0)
        {
            // All five must hold: the retry time is due, the slot is not released, no retry or
            // cleanup is in progress, and fewer than 3 failures have been counted. A slot at 2
            // failures may retry once more, and at 3 it waits for RearmSlot.
            if (TabGlassWay.retryDue(clock.ElapsedMilliseconds, slot.retryTicks) && !slot.releasedFlag && !slot.retryPending && !slot.cleanupPending && slot.failureCount < 3)
            {
                slot.failureCount = TabGlassWay.nextFailures(slot.failureCount, false);
                
                // Clearing the time lets the next scheduleRetry set a fresh one; while it is
                // nonzero, scheduleRetry leaves it alone.
                slot.retryTicks = 0L;
                
                return true;
            }
            
            return false;
        }

        internal static void ResumeSlotRetry(Slot slot, Unit unitVar0)
        {
            // retryPending is cleared before scheduling, so IsSlotWaiting sees only the new retry
            // time.
            slot.retryPending = false;
            scheduleRetry(slot, false);
            return;
        }

        internal static void ScheduleTransientRetry(Slot slot, string why, Unit unitVar0)
        {
            // TabGlassWay.transientFailure decides from the reason whether the shorter or the
            // longer delay from retryDelay applies.
            scheduleRetry(slot, TabGlassWay.transientFailure(why));
            return;
        }

        internal static bool IsSlotWaiting(Slot slot, Unit unitVar0)
        {
            // The single | evaluates all three operands. A time of 0 or -1 is never ahead of the
            // clock, so it does not count as waiting on its own.
            return (clock.ElapsedMilliseconds < slot.retryTicks) | slot.retryPending | slot.cleanupPending;
        }

        internal static bool StorePendingRects(FSharpList<Rectangle> rects, Slot slot, Unit unitVar0)
        {
            // True only when nothing was pending, so the caller posts one TakeSpritesAction. Later
            // calls before it runs just overwrite the rectangles, and the last set wins.
            bool queued = slot.spriteList == null;
            
            slot.spriteList = FSharpOption<FSharpList<Rectangle>>.Some(rects);
            
            return queued;
        }

        internal static bool IsSlotReadyToPlace(FSharpRef<Slot> slot, Unit unitVar0)
        {
            // Ready only with no retry time set, including no parked -1, and no cleanup pending.
            if (!(slot.contents.retryTicks != 0L))
            {
                return !slot.contents.cleanupPending;
            }
            
            return false;
        }

        [global::System.Serializable]
        internal sealed class BooleanReader : FSharpFunc<IntPtr, Tuple<int, bool>>
        {
            /// <summary>
            /// The vtable position of the boolean getter to call.
            /// </summary>
            public int slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BooleanReader(int slot)
            {
                this.slot = slot;
            }
            
            public override Tuple<int, bool> Invoke(IntPtr instance)
            {
                // The getter writes one byte, and any nonzero value reads as true.
                var value = (byte)0;
                
                return new Tuple<int, bool>(TabGlassHostNative.method<TabGlassHostNative.GetBooleanCall>(instance, slot).Invoke(instance, ref value), value != 0);
            }
        }

        [global::System.Serializable]
        internal sealed class IntPairReader : FSharpFunc<IntPtr, Tuple<int, int>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IntPairReader()
            {
            }
            
            public override Tuple<int, int> Invoke(IntPtr instance)
            {
                // Returns the HRESULT of the getter at vtable position 6 together with the integer
                // it wrote. That integer is still 0 when the call failed.
                int rc = 0;
                
                return new Tuple<int, int>(TabGlassHostNative.method<TabGlassHostNative.GetInt32Call>(instance, 6).Invoke(instance, ref rc), rc);
            }
            
            internal static readonly TabGlassHost.IntPairReader Instance = new TabGlassHost.IntPairReader();
        }

        [global::System.Serializable]
        internal sealed class CapabilitiesFactory : FSharpFunc<Unit, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CapabilitiesFactory()
            {
            }
            
            public override IntPtr Invoke(Unit unitVar0)
            {
                // The WinRT class name goes to withString together with HandleIdentity, and the
                // pointer produced is returned as is.
                return TabGlassHostNative.withString<IntPtr>("Windows.UI.Composition.CompositionCapabilities", TabGlassHost.HandleIdentity.Instance);
            }
            
            internal static readonly TabGlassHost.CapabilitiesFactory Instance = new TabGlassHost.CapabilitiesFactory();
        }

        [global::System.Serializable]
        internal sealed partial class HandleIdentity : FSharpFunc<IntPtr, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal HandleIdentity()
            {
            }
            
            internal static readonly TabGlassHost.HandleIdentity Instance = new TabGlassHost.HandleIdentity();
        }

        [global::System.Serializable]
        internal sealed class UiSettingsFactory : FSharpFunc<Unit, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UiSettingsFactory()
            {
            }
            
            public override IntPtr Invoke(Unit unitVar0)
            {
                // Built the same way as CapabilitiesFactory, with UiSettingsHandle as the
                // function.
                return TabGlassHostNative.withString<IntPtr>("Windows.UI.ViewManagement.UISettings", TabGlassHost.UiSettingsHandle.Instance);
            }
            
            internal static readonly TabGlassHost.UiSettingsFactory Instance = new TabGlassHost.UiSettingsFactory();
        }

        [global::System.Serializable]
        internal sealed partial class UiSettingsHandle : FSharpFunc<IntPtr, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UiSettingsHandle()
            {
            }
            
            internal static readonly TabGlassHost.UiSettingsHandle Instance = new TabGlassHost.UiSettingsHandle();
        }

        [global::System.Serializable]
        internal sealed class PowerManagerFactory : FSharpFunc<Unit, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PowerManagerFactory()
            {
            }
            
            public override IntPtr Invoke(Unit unitVar0)
            {
                // Built the same way again, with PowerManagerHandle as the function.
                return TabGlassHostNative.withString<IntPtr>("Windows.System.Power.PowerManager", TabGlassHost.PowerManagerHandle.Instance);
            }
            
            internal static readonly TabGlassHost.PowerManagerFactory Instance = new TabGlassHost.PowerManagerFactory();
        }

        [global::System.Serializable]
        internal sealed partial class PowerManagerHandle : FSharpFunc<IntPtr, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PowerManagerHandle()
            {
            }
            
            internal static readonly TabGlassHost.PowerManagerHandle Instance = new TabGlassHost.PowerManagerHandle();
        }

        [global::System.Serializable]
        internal sealed partial class HandleConverter : FSharpFunc<IntPtr, IntPtr>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal HandleConverter()
            {
            }
            
            internal static readonly TabGlassHost.HandleConverter Instance = new TabGlassHost.HandleConverter();
        }

        [global::System.Serializable]
        internal sealed class GuardedAction : FSharpFunc<Unit, Unit>
        {
            public FSharpFunc<Unit, Unit> continuation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal GuardedAction(FSharpFunc<Unit, Unit> continuation)
            {
                this.continuation = continuation;
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // closing is checked when the work runs, not when it was posted, so work queued
                // before shutdown does nothing once closing is set.
                if (!TabGlassHost.closing)
                {
                    return continuation.Invoke(null);
                }
                
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class PublishConditionsAction : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PublishConditionsAction()
            {
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // The gate is reset before the read, so a request that arrives during a slow read
                // can queue the next one instead of being lost.
                var cleared = Interlocked.Exchange(ref SharedState.conditionsQueued, 0);
                
                try
                {
                    // Exceptions are swallowed so that a failed condition read never escapes from
                    // the posted work.
                    TabGlassHost.publishConditions();
                }
                catch (Exception)
                {
                }
                return null;
            }
            
            internal static readonly TabGlassHost.PublishConditionsAction Instance = new TabGlassHost.PublishConditionsAction();
        }

        [global::System.Serializable]
        internal sealed class SpriteLayoutAction : OptimizedClosures.FSharpFunc<int, Rectangle, Unit>
        {
            public Composition composition;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SpriteLayoutAction(Composition composition)
            {
                this.composition = composition;
            }
            
            public override Unit Invoke(int i, Rectangle r)
            {
                var sp = composition.spriteVisuals[i];
                
                var s = sp.Item1;
                
                // Pixel coordinates become floats, with z fixed at 0.
                TabGlassHostNative.checkQuiet("offset", TabGlassHostNative.method<TabGlassHostNative.PutVector3Call>(s, 21).Invoke(s, new TabGlassHostNative.Vector3((float)r.X, (float)r.Y, 0f)));
                
                TabGlassHostNative.checkQuiet("size", TabGlassHostNative.method<TabGlassHostNative.PutVector2Call>(s, 36).Invoke(s, new TabGlassHostNative.Vector2((float)r.Width, (float)r.Height)));
                
                // Sprites at or past shownCount were hidden or are new, so they are switched on.
                // Those below it are left as they were.
                if (!(i < composition.shownCount))
                {
                    TabGlassHostNative.checkQuiet("visible", TabGlassHostNative.method<TabGlassHostNative.PutBooleanCall>(s, 19).Invoke(s, 1));
                    
                    return null;
                }
                
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class PreviewCleanupAction : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public PreviewSurface @this;

            public override Unit Invoke(Unit a)
            {
                // Runs the surface's own cleanup; @this is set by whoever builds this object.
                this.@this.cleanup();
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class PreviewRenderAction : FSharpFunc<Unit, Unit>
        {
            public PreviewSurface surface;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PreviewRenderAction(PreviewSurface surface)
            {
                this.surface = surface;
            }
            
            public override Unit Invoke(Unit a)
            {
                // Draws the surface. Posting this is how a request accepted by QueuePreview gets
                // drawn.
                surface.render();
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class SurfaceCleanupAction : FSharpFunc<Unit, Unit>
        {
            public PreviewSurface surface;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SurfaceCleanupAction(PreviewSurface surface)
            {
                this.surface = surface;
            }
            
            public override Unit Invoke(Unit a)
            {
                // Same as PreviewCleanupAction, but the surface is passed in through the
                // constructor.
                surface.cleanup();
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class StringFormatter : FSharpFunc<string, string>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> inner;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StringFormatter(FSharpFunc<string, string> inner)
            {
                this.inner = inner;
            }
            
            public override string Invoke(string value)
            {
                return this.inner.Invoke(value);
            }
        }

        [global::System.Serializable]
        internal sealed class CurriedStringFormatter : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> first;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CurriedStringFormatter(FSharpFunc<string, FSharpFunc<string, string>> first)
            {
                this.first = first;
            }
            
            /// <summary>
            /// Wraps the curried two-string formatter from reason so that InvokeFast can apply the
            /// step name and the hex text in one call.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string value)
            {
                var inner = this.first.Invoke(value);
                
                return new TabGlassHost.StringFormatter(inner);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SlotFailureAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The slot that failed and the reason to record for it.
            /// </summary>
            public Slot slot;

            public string why;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SlotFailureAction(Slot slot, string why)
            {
                this.slot = slot;
                this.why = why;
            }
        }

        [global::System.Serializable]
        internal sealed partial class CompletionWaiter : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The shared parts of one blocking host call: work runs against a handle, and result,
            /// cancelled and completed carry the outcome through CompleteWaitWithResult,
            /// CompleteWaitAsFalse and ReadWaitResult.
            /// </summary>
            public Slot slot;

            public FSharpFunc<IntPtr, bool> work;

            public object gate;

            public ManualResetEvent completed;

            public FSharpRef<FSharpOption<bool>> result;

            public FSharpRef<bool> cancelled;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompletionWaiter(Slot slot, FSharpFunc<IntPtr, bool> work, object gate, ManualResetEvent completed, FSharpRef<FSharpOption<bool>> result, FSharpRef<bool> cancelled)
            {
                this.slot = slot;
                this.work = work;
                this.gate = gate;
                this.completed = completed;
                this.result = result;
                this.cancelled = cancelled;
            }
        }

        [global::System.Serializable]
        internal sealed class InfoEqualsOneCheck : FSharpFunc<Unit, bool>
        {
            public FSharpRef<IntPtr> info;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal InfoEqualsOneCheck(FSharpRef<IntPtr> info)
            {
                this.info = info;
            }
            
            public override bool Invoke(Unit unitVar0)
            {
                // True only when ReadInt32Info succeeds and reads exactly 1. A failed read, None,
                // compares unequal.
                return Operators.op_Equality(TabGlassHost.ReadInt32Info(this.info, null), FSharpOption<int>.Some(1));
            }
        }

        [global::System.Serializable]
        internal sealed class AlwaysFalse : FSharpFunc<Unit, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AlwaysFalse()
            {
            }
            
            public override bool Invoke(Unit unitVar0)
            {
                // Always false; used as a constant function value.
                return false;
            }
            
            internal static readonly TabGlassHost.AlwaysFalse Instance = new TabGlassHost.AlwaysFalse();
        }

        [global::System.Serializable]
        internal sealed partial class ThreadFactory : FSharpFunc<Unit, Thread>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ThreadFactory()
            {
            }
            
            internal static readonly TabGlassHost.ThreadFactory Instance = new TabGlassHost.ThreadFactory();
        }

        [global::System.Serializable]
        internal sealed class StringFormatterCopy : FSharpFunc<string, string>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> inner;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StringFormatterCopy(FSharpFunc<string, string> inner)
            {
                this.inner = inner;
            }
            
            public override string Invoke(string value)
            {
                return this.inner.Invoke(value);
            }
        }

        [global::System.Serializable]
        internal sealed class CurriedStringFormatterCopy : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> first;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CurriedStringFormatterCopy(FSharpFunc<string, FSharpFunc<string, string>> first)
            {
                this.first = first;
            }
            
            /// <summary>
            /// Does the same as CurriedStringFormatter, producing StringFormatterCopy instances.
            /// </summary>
            public override FSharpFunc<string, string> Invoke(string value)
            {
                var inner = this.first.Invoke(value);
                
                return new TabGlassHost.StringFormatterCopy(inner);
            }
        }

        [global::System.Serializable]
        internal sealed class FalseSupplier : FSharpFunc<Unit, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FalseSupplier()
            {
            }
            
            public override bool Invoke(Unit unitVar0)
            {
                // Always false, like AlwaysFalse.
                return false;
            }
            
            internal static readonly TabGlassHost.FalseSupplier Instance = new TabGlassHost.FalseSupplier();
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal static class StartupInvoker
        {
            internal static void Invoke()
            {
                // Starts the host thread's body with a null unit argument.
                TabGlassHost.RunHostThread(null);
            }
        }

        [global::System.Serializable]
        internal sealed class ExitThreadAction : FSharpFunc<Unit, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ExitThreadAction()
            {
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // Application.ExitThread ends the message loop of whichever thread runs it, so
                // this must run on the host thread, which is where shutdown sends it.
                Application.ExitThread();
                
                return null;
            }
            
            internal static readonly TabGlassHost.ExitThreadAction Instance = new TabGlassHost.ExitThreadAction();
        }

        [global::System.Serializable]
        internal sealed partial class HandlePredicate : FSharpFunc<IntPtr, bool>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal HandlePredicate()
            {
            }
            
            internal static readonly TabGlassHost.HandlePredicate Instance = new TabGlassHost.HandlePredicate();
        }

        [global::System.Serializable]
        internal sealed partial class StripBounds : FSharpFunc<IntPtr, bool>
        {
            public IntPtr strip;

            public Rectangle bounds;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StripBounds(IntPtr strip, Rectangle bounds)
            {
                this.strip = strip;
                this.bounds = bounds;
            }
        }

        [global::System.Serializable]
        internal sealed class WindowPositioner : FSharpFunc<IntPtr, bool>
        {
            public Slot slot;

            public IntPtr strip;

            public Rectangle bounds;

            public bool below;

            public bool moved;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WindowPositioner(Slot slot, IntPtr strip, Rectangle bounds, bool below, bool moved)
            {
                this.slot = slot;
                this.strip = strip;
                this.bounds = bounds;
                this.below = below;
                this.moved = moved;
            }
            
            public override bool Invoke(IntPtr h)
            {
                // SetWindowPos puts h behind strip in z-order and gives it strip's bounds.
                // placeFlags chooses the flags from below, moved and whether the slot is shown,
                // and the call's success is returned.
                return TabGlassHostNative.SetWindowPos(h, strip, bounds.X, bounds.Y, bounds.Width, bounds.Height, TabGlassWay.placeFlags(below, moved, slot.shownFlag));
            }
        }

        [global::System.Serializable]
        internal sealed class MakeAction : FSharpFunc<Unit, Unit>
        {
            public Slot slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal MakeAction(Slot slot)
            {
                this.slot = slot;
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // Builds the slot's glass on the host thread.
                TabGlassHost.make(this.slot);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class SlotHolder : FSharpFunc<Unit, Unit>
        {
            public Slot slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal SlotHolder(Slot slot)
            {
                this.slot = slot;
            }
        }

        [global::System.Serializable]
        internal sealed class RegionSetter : FSharpFunc<IntPtr, bool>
        {
            public FSharpList<Rectangle> rects;

            public FSharpRef<FSharpOption<string>> error;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal RegionSetter(FSharpList<Rectangle> rects, FSharpRef<FSharpOption<string>> error)
            {
                this.rects = rects;
                this.error = error;
            }
            
            public override bool Invoke(IntPtr h)
            {
                // The error is kept in the shared ref so the caller can log it. The return value
                // is true only when setRegion reported no error.
                error.contents = TabGlassHost.setRegion(h, rects);
                
                return error.contents == null;
            }
        }

        [global::System.Serializable]
        internal sealed class TakeSpritesAction : FSharpFunc<Unit, Unit>
        {
            public Slot slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TakeSpritesAction(Slot slot)
            {
                this.slot = slot;
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // Applies the slot's pending rectangles on the host thread.
                TabGlassHost.takeSprites(this.slot);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class PostBackCallback : FSharpFunc<Unit, Unit>
        {
            public IntPtr strip;

            public Slot slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal PostBackCallback(IntPtr strip, Slot slot)
            {
                this.strip = strip;
                this.slot = slot;
            }
        }

        [global::System.Serializable]
        internal sealed class TimerDisposer : FSharpFunc<IDisposable, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TimerDisposer()
            {
            }
            
            public override Unit Invoke(IDisposable timer)
            {
                // This and DisposableCloser both dispose the timer they are given. The guard timer
                // in cloakNotice is an IDisposable of this kind.
                timer.Dispose();
                
                return null;
            }
            
            internal static readonly TabGlassHost.TimerDisposer Instance = new TabGlassHost.TimerDisposer();
        }

        [global::System.Serializable]
        internal sealed class FollowReorderAction : FSharpFunc<Unit, Unit>
        {
            public Slot slot;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FollowReorderAction(Slot slot)
            {
                this.slot = slot;
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // The flag is cleared before following, so a reorder that comes in while followAt
                // runs queues another pass rather than being lost.
                var cleared = Interlocked.Exchange(ref this.slot.followQueued, 0);
                
                TabGlassHost.followAt("reorder", this.slot.stripHandle);
                
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class DisposableCloser : FSharpFunc<IDisposable, Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DisposableCloser()
            {
            }
            
            public override Unit Invoke(IDisposable timer)
            {
                timer.Dispose();
                
                return null;
            }
            
            internal static readonly TabGlassHost.DisposableCloser Instance = new TabGlassHost.DisposableCloser();
        }

        [global::System.Serializable]
        internal sealed class UnmakeAction : FSharpFunc<Unit, Unit>
        {
            public IntPtr strip;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UnmakeAction(IntPtr strip)
            {
                this.strip = strip;
            }
            
            public override Unit Invoke(Unit unitVar0)
            {
                // Tears down the glass for this strip on the host thread.
                TabGlassHost.unmake(this.strip);
                return null;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        [global::System.Serializable]
        public partial class PreviewSurface : IDisposable
        {
            /// <summary>
            /// The window handle the surface draws into.
            /// </summary>
            internal IntPtr hwnd;

            /// <summary>
            /// Lock object kept with the surface.
            /// </summary>
            internal object gate;

            internal object key;

            internal bool disposed;

            /// <summary>
            /// True from the QueuePreview call that asked for a render until TakePreviewWanted
            /// clears it.
            /// </summary>
            internal bool queued;

            /// <summary>
            /// Negative values stop both QueuePreview and TakePreviewWanted, and 1 lets
            /// QueuePreview drop requests identical to wanted.
            /// </summary>
            internal int status;

            /// <summary>
            /// The size and colour most recently requested, which TakePreviewWanted hands to the
            /// render.
            /// </summary>
            internal Tuple<System.Drawing.Size, uint> wanted;

            internal IntPtr target;

            internal IntPtr root;

            internal IntPtr children;

            internal IntPtr backdrop;

            internal IntPtr tint;

            /// <summary>
            /// The tint colour held by the surface, kept as an option.
            /// </summary>
            internal FSharpOption<uint> tintColor;

            /// <summary>
            /// Pairs of native pointers, one pair per sprite.
            /// </summary>
            internal List<Tuple<IntPtr, IntPtr>> sprites;
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class ListenerKey : IDisposable
        {
            /// <summary>
            /// The owner and key that identify one registration in stripListeners, matching the
            /// arguments RemoveStripListener takes.
            /// </summary>
            public Invoker owner;

            public object key;
        }
    }
}
