/*
 * Turns AppState operations into F# function objects and event-handler targets that other code can
 * pass around. One group reads the virtual-desktop facts for a window handle and tolerates
 * failures; a set of selectors then turns each read into an (hwnd, value) pair for per-window
 * maps. Another group forwards shell, hot-key, foreground and group events to the AppState reached
 * through @this.contents, sometimes by queueing the work on the AppState's invoker instead of
 * running it at once. The settings helpers stamp the program version into a settings record and
 * remove repeated entries from category lists through one shared HashSet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class Program
{
    /// <summary>
    /// Holds the AppState whose readerOS supplies windowFromHwnd. Each call resolves the handle
    /// again, and this class caches nothing between calls.
    /// </summary>
    [System.Serializable]
    internal sealed class WindowReadFactory : FSharpFunc<IntPtr, System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>>
    {
        internal WindowReadFactory(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        /// <summary>
        /// Reads one window into a WindowRead plus the raw values behind it: the (result, Guid)
        /// pair, the desktop flag and the cloaked value. The selectors below key each value by the
        /// window's hwndValue, so one read can feed several per-window maps.
        /// </summary>
        public override System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>> Invoke(IntPtr hwnd)
        {
            // Resolving the handle is not guarded. Only the three property reads below fall back
            // when they throw.
            Qualerel.Window window = this.@this.readerOS.Value.windowFromHwnd.Invoke(hwnd);
            FSharpOption<bool> onCurrentDesktop;

            try
            {
                // If this query throws, the option becomes null, which F# treats as None. The read
                // then carries an unknown value instead of failing as a whole.
                onCurrentDesktop = window.onCurrentVirtualDesktopOrNone;
            }
            catch (Exception)
            {
                onCurrentDesktop = null;
            }

            FSharpOption<int> cloaked;

            try
            {
                // The cloaked value uses the same fallback: an exception becomes None.
                cloaked = window.cloakedValue;
            }
            catch (Exception)
            {
                cloaked = null;
            }

            // presence is computed from both options, even when one or both fell back to None.
            Qualerel.VirtualDesktopGroups.Presence presence = Qualerel.VirtualDesktopGroups.presence(onCurrentDesktop, cloaked);
            System.Tuple<int, System.Guid> desktopIdWithHr;

            try
            {
                desktopIdWithHr = window.virtualDesktopIdWithHr;
            }
            catch (Exception)
            {
                // A read that throws is reported as the pair (-2, Guid.Empty), and that pair still
                // reaches the raw tuple returned below.
                desktopIdWithHr = new System.Tuple<int, System.Guid>(-2, System.Guid.Empty);
            }

            System.Guid vdId = desktopIdWithHr.Item2;
            int vdHr = desktopIdWithHr.Item1;
            // The desktop id is kept only when hr is 0 and the Guid is non-empty. For example, (0,
            // g) gives Some g, (0, Guid.Empty) gives None, and the (-2, Guid.Empty) fallback gives
            // None.
            FSharpOption<Guid> hwndDesktopIdOption = vdHr == 0 && vdId != System.Guid.Empty
                ? FSharpOption<Guid>.Some(vdId)
                : null;

            // The WindowRead gets the filtered option. The raw (hr, Guid) pair and the two options
            // are returned unchanged, so callers can see why a value was missing.
            return new System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>(new Qualerel.VirtualDesktopGroups.WindowRead(hwnd, presence, hwndDesktopIdOption), new System.Tuple<int, System.Guid>(vdHr, vdId), onCurrentDesktop, cloaked);
        }
    }

    /// <summary>
    /// Selector that keeps the WindowRead itself, keyed by its hwndValue, and ignores the other
    /// three tuple items.
    /// </summary>
    [Serializable]
    internal sealed class WindowToPix : FSharpFunc<System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>, System.Tuple<IntPtr, Qualerel.VirtualDesktopGroups.WindowRead>>
    {
        [DebuggerNonUserCode]
        internal WindowToPix()
        {
        }

        public override System.Tuple<IntPtr, Qualerel.VirtualDesktopGroups.WindowRead> Invoke(System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>> tupledArg)
        {
            Qualerel.VirtualDesktopGroups.WindowRead windowRead = tupledArg.Item1;
            return new System.Tuple<IntPtr, Qualerel.VirtualDesktopGroups.WindowRead>(windowRead.hwndValue, windowRead);
        }

        /// <summary>
        /// The selector holds no state, so this one shared instance serves every call.
        /// </summary>
        internal static readonly WindowToPix WindowPixSelector = new WindowToPix();
    }

    /// <summary>
    /// Pairs hwndValue with the raw (hr, Guid) tuple, including the (-2, Guid.Empty) fallback,
    /// rather than the filtered desktop id stored in the WindowRead.
    /// </summary>
    [Serializable]
    internal sealed class WindowToDesktopId : FSharpFunc<System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>, System.Tuple<IntPtr, System.Tuple<int, System.Guid>>>
    {
        [DebuggerNonUserCode]
        internal WindowToDesktopId()
        {
        }

        public override System.Tuple<IntPtr, System.Tuple<int, System.Guid>> Invoke(System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>> tupledArg)
        {
            Qualerel.VirtualDesktopGroups.WindowRead windowRead = tupledArg.Item1;
            System.Tuple<int, System.Guid> desktopIdWithHr = tupledArg.Item2;
            return new System.Tuple<IntPtr, System.Tuple<int, System.Guid>>(windowRead.hwndValue, desktopIdWithHr);
        }

        internal static readonly WindowToDesktopId DesktopIdSelector = new WindowToDesktopId();
    }

    /// <summary>
    /// Pairs hwndValue with the cloaked option, which is None when reading it threw.
    /// </summary>
    [Serializable]
    internal sealed class WindowToCloakedValue : FSharpFunc<System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>, System.Tuple<IntPtr, FSharpOption<int>>>
    {
        [DebuggerNonUserCode]
        internal WindowToCloakedValue()
        {
        }

        public override System.Tuple<IntPtr, FSharpOption<int>> Invoke(System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>> tupledArg)
        {
            Qualerel.VirtualDesktopGroups.WindowRead windowRead = tupledArg.Item1;
            FSharpOption<int> cloaked = tupledArg.Item4;
            return new System.Tuple<IntPtr, FSharpOption<int>>(windowRead.hwndValue, cloaked);
        }

        internal static readonly WindowToCloakedValue CloakedValueSelector = new WindowToCloakedValue();
    }

    /// <summary>
    /// Pairs hwndValue with the current-desktop option taken from the third tuple item.
    /// </summary>
    [Serializable]
    internal sealed class WindowToOnCurrentDesktop : FSharpFunc<System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>>, System.Tuple<IntPtr, FSharpOption<bool>>>
    {
        [DebuggerNonUserCode]
        internal WindowToOnCurrentDesktop()
        {
        }

        public override System.Tuple<IntPtr, FSharpOption<bool>> Invoke(System.Tuple<Qualerel.VirtualDesktopGroups.WindowRead, System.Tuple<int, System.Guid>, FSharpOption<bool>, FSharpOption<int>> tupledArg)
        {
            Qualerel.VirtualDesktopGroups.WindowRead windowRead = tupledArg.Item1;
            FSharpOption<bool> onCurrentDesktop = tupledArg.Item3;
            return new System.Tuple<IntPtr, FSharpOption<bool>>(windowRead.hwndValue, onCurrentDesktop);
        }

        internal static readonly WindowToOnCurrentDesktop OnDesktopSelector = new WindowToOnCurrentDesktop();
    }

    /// <summary>
    /// Exposes AppState.readDesktops as a function value from a request to a reading, for code that
    /// takes an F# function rather than a method.
    /// </summary>
    [Serializable]
    internal sealed class ReadDesktopsHandler : FSharpFunc<Qualerel.VirtualDesktopReader.Request, Qualerel.VirtualDesktopReader.Reading>
    {
        internal ReadDesktopsHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Qualerel.VirtualDesktopReader.Reading Invoke(Qualerel.VirtualDesktopReader.Request request) => this.@this.readDesktops(request);
    }

    /// <summary>
    /// Ignores its argument and only queues ApplyDesktopReadingWork on the AppState's invoker. The
    /// reading is applied when the invoker runs that work, not during this call.
    /// </summary>
    [Serializable]
    internal sealed class StartDesktopReading : FSharpFunc<Unit, Unit>
    {
        internal StartDesktopReading(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Unit unitVar0)
        {
            // A new work object is made on each call, so repeated triggers queue repeated
            // applyDesktopReading runs.
            this.@this.invoker.asyncInvoke(new Program.ApplyDesktopReadingWork(this.@this));
            return null;
        }
    }

    [Serializable]
    internal sealed class ApplyDesktopReadingWork : FSharpFunc<Unit, Unit>
    {
        internal ApplyDesktopReadingWork(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Unit unitVar0)
        {
            // CheckThis throws if contents is still null, so use before initialisation has
            // finished raises an exception instead of a null dereference.
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.applyDesktopReading();
            return null;
        }
    }

    /// <summary>
    /// Calls DesktopIdReader.ReleaseCurrentThread, so the effect applies to whichever thread runs
    /// Invoke. It must run on the thread meant to be released. ReleaseThreadAction is the single
    /// shared instance.
    /// </summary>
    [Serializable]
    internal sealed class ReleaseThreadWork : FSharpFunc<Unit, Unit>
    {
        [DebuggerNonUserCode]
        internal ReleaseThreadWork()
        {
        }

        public override Unit Invoke(Unit unitVar0)
        {
            Qualerel.DesktopIdReader.ReleaseCurrentThread();
            return null;
        }

        internal static readonly ReleaseThreadWork ReleaseThreadAction = new ReleaseThreadWork();
    }

    /// <summary>
    /// Holds a curried (sender, EventArgs) callback and exposes Invoke in the EventHandler shape,
    /// so an F# function can be bound as a .NET event delegate target.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ForegroundEventAdapter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public ForegroundEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

        internal void Invoke(object delegateArg0, EventArgs delegateArg1)
        {
            // InvokeFast applies both arguments in one call rather than first building the partly
            // applied function.
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Stops desktopReader only when invoked on the thread recorded at construction. When the event
    /// is raised on any other thread it does nothing.
    /// </summary>
    [Serializable]
    internal sealed class DesktopReaderStopHandler : FSharpFunc<EventArgs, Unit>
    {
        internal DesktopReaderStopHandler(Program.AppState @this, int desktopReaderOwnerThread) { this.@this = @this; this.desktopReaderOwnerThread = desktopReaderOwnerThread; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;
        public int desktopReaderOwnerThread;

        public override Unit Invoke(EventArgs _arg10)
        {
            // For example, with owner thread 1 and the event raised on thread 7, this returns
            // without stopping the reader.
            if (Thread.CurrentThread.ManagedThreadId != this.desktopReaderOwnerThread)
                return null;
            this.@this.desktopReader.Stop();
            return null;
        }
    }

    [Serializable]
    internal sealed class SettingsUpdater : FSharpFunc<Qualerel.SettingsRec, Qualerel.SettingsRec>
    {
        /// <summary>
        /// Invoke reads programVersion from this field on every call. The class has no constructor
        /// that sets it, so it must be assigned before the updater is first used.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        /// <summary>
        /// Copies every settings field unchanged except the sixth, which is replaced with the
        /// AppState's current programVersion value.
        /// </summary>
        public override Qualerel.SettingsRec Invoke(Qualerel.SettingsRec s) => new Qualerel.SettingsRec(s.muo, s.mup, s.muq, s.mur, s.mus, this.@this.programVersion, s.tabAppearance, s.muv, s.muw, s.mux, s.muy, s.muz, s.mva, s.mvb, s.mvc, s.mvd, s.mve, s.mvf, s.mvg, s.mvh, s.mvi, s.mvj, s.mvk, s.mvl, s.mvm, s.mvn);
    }

    /// <summary>
    /// Maps a settings key to the string list stored under that key in settingsJson.
    /// </summary>
    [Serializable]
    internal sealed class CategoryKeyLookup : FSharpFunc<string, FSharpList<string>>
    {
        public Newtonsoft.Json.Linq.JObject settingsJson;

        [DebuggerNonUserCode]
        internal CategoryKeyLookup(Newtonsoft.Json.Linq.JObject settingsJson) => this.settingsJson = settingsJson;

        /// <summary>
        /// When getListOption returns None, DefaultArg substitutes a List2 built from null. Invoke
        /// returns the listValue of whichever List2 it ends up with.
        /// </summary>
        public override FSharpList<string> Invoke(string k) => Operators.DefaultArg<Qualerel.List2<string>>(Qualerel.JObjectHelper.getListOption<string>(this.settingsJson, k), new Qualerel.List2<string>(null)).listValue;
    }

    /// <summary>
    /// Passes each path list straight to AppPath.canonicalise. CanonicaliseAction is the shared
    /// instance.
    /// </summary>
    [Serializable]
    internal sealed class PathCanonicaliser : FSharpFunc<FSharpList<string>, FSharpList<string>>
    {
        [DebuggerNonUserCode]
        internal PathCanonicaliser()
        {
        }

        public override FSharpList<string> Invoke(FSharpList<string> paths) => Qualerel.AppPath.canonicalise(paths);

        internal static readonly PathCanonicaliser CanonicaliseAction = new PathCanonicaliser();
    }

    /// <summary>
    /// For each (key, list) pair, a list whose key is in categoryKeys loses any item already in
    /// claimed. Lists under other keys pass through untouched and claim nothing.
    /// </summary>
    [Serializable]
    internal sealed class UnclaimedCategoryFilter : FSharpFunc<System.Tuple<string, FSharpList<string>>, FSharpList<string>>
    {
        public FSharpList<string> categoryKeys;
        public HashSet<string> claimed;

        [DebuggerNonUserCode]
        internal UnclaimedCategoryFilter(FSharpList<string> categoryKeys, HashSet<string> claimed)
        {
            this.categoryKeys = categoryKeys;
            this.claimed = claimed;
        }

        public override FSharpList<string> Invoke(System.Tuple<string, FSharpList<string>> tupledArg)
        {
            string key = tupledArg.Item1;
            FSharpList<string> listB = tupledArg.Item2;
            // Each call builds a new ClaimOnceFilter, but all of them share the same claimed set.
            // An item kept under an earlier listed key is therefore dropped from every later one.
            // For example, ("a",[x;y]) then ("b",[y;z]) give [x;y] and [z], and [x;x] becomes [x].
            return Program.listContains<string>(key, this.categoryKeys) ? ListModule.Filter<string>(new Program.ClaimOnceFilter(this.claimed), listB) : listB;
        }
    }

    /// <summary>
    /// Keeps an item only the first time it is seen. HashSet.Add returns true when it adds the item
    /// and false when the item is already present, and the add itself is what claims it.
    /// </summary>
    [Serializable]
    internal sealed class ClaimOnceFilter : FSharpFunc<string, bool>
    {
        public HashSet<string> claimed;

        [DebuggerNonUserCode]
        internal ClaimOnceFilter(HashSet<string> claimed) => this.claimed = claimed;

        /// <summary>
        /// Filtering changes claimed, so running the filter twice over the same list drops
        /// everything the first run kept.
        /// </summary>
        public override bool Invoke(string item) => this.claimed.Add(item);
    }

    /// <summary>
    /// Forwards window-created, window-destroyed and both activation shell events to the AppState
    /// as ProgramInput.NewShellEvent. Any other event is dropped.
    /// </summary>
    [Serializable]
    internal sealed class ShellEventDispatcher : FSharpFunc<System.Tuple<IntPtr, Qualerel.ShellEvent>, Unit>
    {
        internal ShellEventDispatcher(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(System.Tuple<IntPtr, Qualerel.ShellEvent> tupledArg)
        {
            IntPtr hwnd = tupledArg.Item1;
            Qualerel.ShellEvent shellEvent = tupledArg.Item2;
            switch (shellEvent)
            {
                case Qualerel.ShellEvent.HSHELL_WINDOWCREATED:
                    // Counts window-created events up to 60 and then holds there: 59 becomes 60,
                    // and 60 stays 60. Forwarding happens either way.
                    if (this.@this.shellTraceCount < 60)
                        this.@this.shellTraceCount = this.@this.shellTraceCount + 1;
                    Program.AppState contents1 = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
                    contents1.receive(Program.ProgramInput.NewShellEvent(new System.Tuple<IntPtr, Qualerel.ShellEvent>(hwnd, shellEvent)));
                    return null;
                case Qualerel.ShellEvent.HSHELL_WINDOWDESTROYED:
                    Program.AppState contents2 = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
                    contents2.receive(Program.ProgramInput.NewShellEvent(new System.Tuple<IntPtr, Qualerel.ShellEvent>(hwnd, shellEvent)));
                    return null;
                case Qualerel.ShellEvent.HSHELL_WINDOWACTIVATED:
                // A rude activation is forwarded under its own event value, so the receiver can
                // still tell which of the two arrived.
                case Qualerel.ShellEvent.HSHELL_RUDEAPPACTIVATED:
                    Program.AppState contents3 = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
                    contents3.receive(Program.ProgramInput.NewShellEvent(new System.Tuple<IntPtr, Qualerel.ShellEvent>(hwnd, shellEvent)));
                    return null;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Same structure as ForegroundEventAdapter: Invoke passes the sender and EventArgs together to
    /// the stored callback.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class VirtualDesktopEventAdapter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public VirtualDesktopEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

        internal void Invoke(object delegateArg0, EventArgs delegateArg1)
        {
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Ignores its EventArgs and calls retryHotKeys on the AppState in contents directly, on the
    /// thread that raises the event.
    /// </summary>
    [Serializable]
    internal sealed class RetryHotKeysHandler : FSharpFunc<EventArgs, Unit>
    {
        internal RetryHotKeysHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(EventArgs _arg11)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.retryHotKeys();
            return null;
        }
    }

    /// <summary>
    /// Same adapter structure again: Invoke forwards the sender and EventArgs to the curried
    /// callback in one call.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class HotKeyEventAdapter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public HotKeyEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

        internal void Invoke(object delegateArg0, EventArgs delegateArg1)
        {
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Ignores its EventArgs and calls catchUpDeferredWindowPass at once, without queueing the call
    /// through the invoker.
    /// </summary>
    [Serializable]
    internal sealed class CatchUpDeferredPassHandler : FSharpFunc<EventArgs, Unit>
    {
        internal CatchUpDeferredPassHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(EventArgs _arg12)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.catchUpDeferredWindowPass();
            return null;
        }
    }

    /// <summary>
    /// The handle passed in is ignored, and onForegroundChanged receives no window, so it must work
    /// out the foreground itself.
    /// </summary>
    [Serializable]
    internal sealed class ForegroundChangedHandler : FSharpFunc<IntPtr, Unit>
    {
        internal ForegroundChangedHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(IntPtr _arg13)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.onForegroundChanged();
            return null;
        }
    }

    /// <summary>
    /// This handler and SyncHotKeysOnChangeHandler both ignore their argument and call syncHotKeys,
    /// so they behave the same whatever triggers them.
    /// </summary>
    [Serializable]
    internal sealed class SyncHotKeysHandler : FSharpFunc<object, Unit>
    {
        internal SyncHotKeysHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(object _arg14)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.syncHotKeys();
            return null;
        }
    }

    [Serializable]
    internal sealed class SyncHotKeysOnChangeHandler : FSharpFunc<object, Unit>
    {
        internal SyncHotKeysOnChangeHandler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(object _arg15)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.syncHotKeys();
            return null;
        }
    }

    /// <summary>
    /// Passes its argument unchanged to updateRunAtStartup on objectArg. That AppState is called
    /// directly, not through contents.
    /// </summary>
    [Serializable]
    internal sealed class RunAtStartupUpdater : FSharpFunc<object, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState objectArg;

        [DebuggerNonUserCode]
        internal RunAtStartupUpdater(Program.AppState objectArg) => this.objectArg = objectArg;

        public override Unit Invoke(object value)
        {
            this.objectArg.updateRunAtStartup(value);
            return null;
        }
    }

    /// <summary>
    /// Ignores the group passed in and queues UpdateAppWindowsWork on the invoker. The update is
    /// deferred and is not tied to the group that triggered it.
    /// </summary>
    [Serializable]
    internal sealed class UpdateAppWindowsScheduler : FSharpFunc<Qualerel.IGroup, Unit>
    {
        internal UpdateAppWindowsScheduler(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Qualerel.IGroup _arg16)
        {
            this.@this.invoker.asyncInvoke(new Program.UpdateAppWindowsWork(this.@this));
            return null;
        }
    }

    [Serializable]
    internal sealed class UpdateAppWindowsWork : FSharpFunc<Unit, Unit>
    {
        internal UpdateAppWindowsWork(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Unit unitVar0)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.updateAppWindows();
            return null;
        }
    }

    /// <summary>
    /// Defers the same way as UpdateAppWindowsScheduler, queueing UpdateAppWindowsRefreshWork,
    /// which also ends in updateAppWindows.
    /// </summary>
    [Serializable]
    internal sealed class GroupChangedRefresh : FSharpFunc<Qualerel.IGroup, Unit>
    {
        internal GroupChangedRefresh(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Qualerel.IGroup _arg17)
        {
            this.@this.invoker.asyncInvoke(new Program.UpdateAppWindowsRefreshWork(this.@this));
            return null;
        }
    }

    [Serializable]
    internal sealed class UpdateAppWindowsRefreshWork : FSharpFunc<Unit, Unit>
    {
        internal UpdateAppWindowsRefreshWork(Program.AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Program.AppState @this;

        public override Unit Invoke(Unit unitVar0)
        {
            Program.AppState contents = LanguagePrimitives.IntrinsicFunctions.CheckThis<Program.AppState>(this.@this.@this.contents);
            contents.updateAppWindows();
            return null;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class GenericEventAdapter
    {
        /// <summary>
        /// The curried (sender, EventArgs) callback, stored in the same form the other adapters
        /// use.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public GenericEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;
    }
}
