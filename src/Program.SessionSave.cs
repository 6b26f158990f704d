/*
 * Small F# function objects used by the application state: event handlers, adapters that turn
 * curried F# functions into .NET delegates, and predicates and updaters over immutable maps and
 * lists. Handlers hold an AppState and reach the live instance through its @this.contents cell.
 * The save and title-sync handlers check the inShutdown and inSessionEnd flags first and discard
 * exceptions. StopTimersOnSessionEnd sets inSessionEnd before stopping its timers, so later save
 * and sync events skip their work. Map and list updaters never modify their input; each returns a
 * new Map2 or list for the caller to store.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Numerics;
using System.Linq.Expressions;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using ST=System.Threading;
using SG=System.Collections.Generic;
using FSCore=Microsoft.FSharp.Core;
using W=System.Windows.Forms;
using R=Qualerel.Regroup;
using SD=System.Drawing;
using Qualerel;

public static partial class Program {
    internal sealed partial class GenericEventAdapter {
        /// <summary>
        /// Forwards a .NET event call to the stored curried callback. InvokeFast applies both
        /// arguments in one call when the callback supports two-argument invocation; otherwise it
        /// applies them one at a time.
        /// </summary>
        internal void Invoke(object delegateArg0, EventArgs delegateArg1) {
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Event handler that writes tab groups to settings, except during shutdown or once the session
    /// is ending.
    /// </summary>
    [Serializable]
    internal sealed class TabGroupSaveHandler : FSharpFunc<EventArgs, Unit> {
        internal TabGroupSaveHandler(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        public override Unit Invoke(EventArgs args) {
            // Any exception from the save is discarded, so the event source never sees a failure
            // from this handler.
            try {
                // Both flags are tested. Once StopTimersOnSessionEnd has set inSessionEnd, later
                // timer or UI events no longer trigger a save.
                if (!@this.inShutdown.value && !@this.inSessionEnd.value) {
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(@this.@this.contents).saveTabGroupsToSettings();
                }
            } catch (Exception) {
            }

            // F# represents unit as null, so every handler in this file returns null.
            return null;
        }
    }

    /// <summary>
    /// Stateless singleton that subscribes a delegate to the static SystemEvents.SessionEnding
    /// event. The subscription lasts until RemoveSessionEndingHandler is given the same delegate.
    /// </summary>
    [Serializable]
    internal sealed class AddSessionEndingHandler : FSharpFunc<Microsoft.Win32.SessionEndingEventHandler, Unit> {
        [DebuggerNonUserCode]
        internal AddSessionEndingHandler() { }

        public override Unit Invoke(Microsoft.Win32.SessionEndingEventHandler eventDelegate) {
            Microsoft.Win32.SystemEvents.SessionEnding += eventDelegate;
            return null;
        }

        internal static readonly AddSessionEndingHandler Instance = new AddSessionEndingHandler();
    }

    /// <summary>
    /// Stateless singleton that unsubscribes a delegate from SessionEnding. Delegate removal
    /// matches target and method, so it must receive the exact delegate that was added.
    /// </summary>
    [Serializable]
    internal sealed class RemoveSessionEndingHandler : FSharpFunc<Microsoft.Win32.SessionEndingEventHandler, Unit> {
        [DebuggerNonUserCode]
        internal RemoveSessionEndingHandler() { }

        public override Unit Invoke(Microsoft.Win32.SessionEndingEventHandler eventDelegate) {
            Microsoft.Win32.SystemEvents.SessionEnding -= eventDelegate;
            return null;
        }

        internal static readonly RemoveSessionEndingHandler Instance = new RemoveSessionEndingHandler();
    }

    /// <summary>
    /// Holds the curried session-ending callback. Its Invoke method becomes the body of the
    /// delegate built by SessionEndingHandlerFactory.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SessionEndingAdapter {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<Microsoft.Win32.SessionEndingEventArgs, Unit>> callback;

        public SessionEndingAdapter(FSharpFunc<object, FSharpFunc<Microsoft.Win32.SessionEndingEventArgs, Unit>> callback) {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, Microsoft.Win32.SessionEndingEventArgs delegateArg1) {
            FSharpFunc<object, Microsoft.Win32.SessionEndingEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Turns a curried F# function into a SessionEndingEventHandler. Each call wraps a new adapter,
    /// so two calls with the same callback produce delegates that do not compare equal. Keep the
    /// returned delegate if it must be removed later.
    /// </summary>
    [Serializable]
    internal sealed class SessionEndingHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<Microsoft.Win32.SessionEndingEventArgs, Unit>>, Microsoft.Win32.SessionEndingEventHandler> {
        [DebuggerNonUserCode]
        internal SessionEndingHandlerFactory() { }

        public override Microsoft.Win32.SessionEndingEventHandler Invoke(FSharpFunc<object, FSharpFunc<Microsoft.Win32.SessionEndingEventArgs, Unit>> callback) {
            return new Microsoft.Win32.SessionEndingEventHandler(new SessionEndingAdapter(callback).Invoke);
        }

        internal static readonly SessionEndingHandlerFactory Instance = new SessionEndingHandlerFactory();
    }

    /// <summary>
    /// Session-ending handler that marks the session as ending and stops the desktop reader and two
    /// timers, once.
    /// </summary>
    [Serializable]
    internal sealed class StopTimersOnSessionEnd : FSharpFunc<Microsoft.Win32.SessionEndingEventArgs, Unit> {
        internal StopTimersOnSessionEnd(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        public override Unit Invoke(Microsoft.Win32.SessionEndingEventArgs args) {
            try {
                // Repeated SessionEnding events do nothing after the first. The flag is set before
                // any Stop call, so it stays set even if a Stop throws.
                if (!@this.inSessionEnd.value) {
                    @this.inSessionEnd.@set(true);
                    @this.desktopReader.Stop();
                    @this.desktopPassTimer.Stop();
                    @this.periodicSaveTimer.Stop();
                }
            } catch (Exception) {
            }

            return null;
        }
    }

    /// <summary>
    /// Same delegate adapter shape as GenericEventAdapter, for plain EventArgs callbacks.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class EventArgsAdapter {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public EventArgsAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, EventArgs delegateArg1) {
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Event handler that does nothing during shutdown. Otherwise it either reports the disabled
    /// state to TaskbarAppId or syncs window titles; exceptions are discarded.
    /// </summary>
    [Serializable]
    internal sealed class WindowTitleSyncHandler : FSharpFunc<EventArgs, Unit> {
        internal WindowTitleSyncHandler(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        public override Unit Invoke(EventArgs args) {
            try {
                if (!@this.inShutdown.value) {
                    // While isDisabledCell is set, titles are not synced.
                    // TaskbarAppId.observeDisabled instead gets a WindowHandleLister, a function
                    // that returns current window handles when invoked.
                    if (@this.isDisabledCell.value) {
                        TaskbarAppId.observeDisabled(new WindowHandleLister(@this));
                    } else {
                        LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(@this.@this.contents).syncWindowTitles();
                    }
                }
            } catch (Exception) {
            }

            return null;
        }
    }

    /// <summary>
    /// Function that returns the hwnds of os.windowsInZorder in that list's order. The list is read
    /// on each call, so the result reflects state at call time, not at construction.
    /// </summary>
    [Serializable]
    internal sealed class WindowHandleLister : FSharpFunc<Unit, FSharpList<IntPtr>> {
        internal WindowHandleLister(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        public override FSharpList<IntPtr> Invoke(Unit unitVar0) {
            return ListModule.Map<Window, IntPtr>(WindowToHwnd.Instance, @this.os.windowsInZorder.listValue);
        }
    }

    /// <summary>
    /// Stateless projection from a Window to its hwnd, shared through Instance.
    /// </summary>
    [Serializable]
    internal sealed class WindowToHwnd : FSharpFunc<Window, IntPtr> {
        [DebuggerNonUserCode]
        internal WindowToHwnd() { }

        public override IntPtr Invoke(Window w) {
            return w.hwnd;
        }

        internal static readonly WindowToHwnd Instance = new WindowToHwnd();
    }

    /// <summary>
    /// Same adapter shape as EventArgsAdapter: forwards sender and args to a curried callback.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class EventHandlerAdapter {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

        public EventHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, EventArgs delegateArg1) {
            FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Timer handler that runs desktopPass. Unlike the save and title handlers, it checks no flags
    /// and catches nothing, so exceptions from desktopPass reach the event source.
    /// </summary>
    [Serializable]
    internal sealed class DesktopPassHandler : FSharpFunc<EventArgs, Unit> {
        internal DesktopPassHandler(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        public override Unit Invoke(EventArgs args) {
            LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(@this.@this.contents).desktopPass();
            return null;
        }
    }

    /// <summary>
    /// First stage of a seven-argument curried callback. It stores the first five values in a
    /// DesktopChangeHandler, which runs when the last two arrive. Both stages share the same
    /// AppState.
    /// </summary>
    [Serializable]
    internal sealed class DesktopChangeHandlerFactory : OptimizedClosures.FSharpFunc<IntPtr, int, IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>> {
        internal DesktopChangeHandlerFactory(AppState @this) { this.@this = @this; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;

        [DebuggerNonUserCode]
        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(IntPtr hook, int evt, IntPtr hwnd, IntPtr objectId, IntPtr childId) {
            return new DesktopChangeHandler(@this, this, hook, evt, hwnd, objectId, childId);
        }
    }

    [Serializable]
    internal sealed class DesktopChangeHandler : OptimizedClosures.FSharpFunc<int, int, Unit> {
        internal DesktopChangeHandler(AppState @this, DesktopChangeHandlerFactory factory, IntPtr hook, int evt, IntPtr hwnd, IntPtr objectId, IntPtr childId) { this.@this = @this; this.factory = factory; this.hook = hook; this.evt = evt; this.hwnd = hwnd; this.objectId = objectId; this.childId = childId; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AppState @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DesktopChangeHandlerFactory factory;
        public IntPtr hook;
        public int evt;
        /// <summary>
        /// The window the event concerns. It is the only first-stage value that Invoke reads.
        /// </summary>
        public IntPtr hwnd;
        public IntPtr objectId;
        public IntPtr childId;

        /// <summary>
        /// threadId and eventTick are ignored. factory.@this is the same AppState this handler was
        /// built with, so both paths reach the same state.
        /// </summary>
        public override Unit Invoke(int threadId, int eventTick) {
            var _this_ = factory;
            var hwnd_ = hwnd;
            // Reacts only to windows held by a desktop group. Example: groups A with hwnds 0x10
            // and 0x20, and B with 0x30. For hwnd 0x20 the predicate matches A and the refresh
            // runs; for 0x40 no group matches and nothing happens.
            if (ListModule.Exists<IGroup>(new GroupContainsHwndPredicate(hwnd_), LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(_this_.@this.@this.contents).desktop.groups.listValue)) {
                // When it matches, it invalidates the live desktop-group data, clears pending
                // desktop visits, refreshes the strips with a null argument, then schedules a
                // desktop pass with argument 15.
                VirtualDesktopGroups.Live.invalidate();
                _this_.@this.pendingDesktopVisits = FSharpList<VirtualDesktopGroups.Visit>.Empty;
                LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(_this_.@this.@this.contents).refreshDesktopStrips(null);
                LanguagePrimitives.IntrinsicFunctions.CheckThis<AppState>(_this_.@this.@this.contents).scheduleDesktopPass(15);
            }

            return null;
        }
    }

    /// <summary>
    /// True when the group's windows list contains hwnd; the search stops at the first match.
    /// </summary>
    [Serializable]
    internal sealed class GroupContainsHwndPredicate : FSharpFunc<IGroup, bool> {
        public IntPtr hwnd;

        [DebuggerNonUserCode]
        internal GroupContainsHwndPredicate(IntPtr hwnd) {
            this.hwnd = hwnd;
        }

        public override bool Invoke(IGroup g) {
            var w = g.windows;
            var p = new HwndMatchPredicate(hwnd);
            // ListModule.TryFind returns an F# option whose None is null, so a non-null result
            // means hwnd was found.
            return ListModule.TryFind<IntPtr>(p, w.listValue) != null;
        }
    }

    /// <summary>
    /// Equality test against one captured hwnd, used per element by GroupContainsHwndPredicate.
    /// </summary>
    [Serializable]
    internal sealed class HwndMatchPredicate : FSharpFunc<IntPtr, bool> {
        public IntPtr hwnd;

        [DebuggerNonUserCode]
        internal HwndMatchPredicate(IntPtr hwnd) {
            this.hwnd = hwnd;
        }

        public override bool Invoke(IntPtr h) {
            return h == hwnd;
        }
    }

    /// <summary>
    /// Stateless projection of a ClosedTabInfo to a tuple of name, title and closedAt, in that
    /// order.
    /// </summary>
    [Serializable]
    internal sealed class ClosedTabInfoToTuple : FSharpFunc<ClosedTabInfo, Tuple<string, string, DateTime>> {
        [DebuggerNonUserCode]
        internal ClosedTabInfoToTuple() { }

        public override Tuple<string, string, DateTime> Invoke(ClosedTabInfo e) {
            return new Tuple<string, string, DateTime>(e.name, e.title, e.closedAt);
        }

        internal static readonly ClosedTabInfoToTuple Instance = new ClosedTabInfoToTuple();
    }

    /// <summary>
    /// Map updater that stores request2 under the window's hwnd. F# Map.Add replaces an existing
    /// entry, so each hwnd keeps at most one request. Example: {h1→r1} with window h1 and request
    /// r2 gives {h1→r2}; the input map is unchanged.
    /// </summary>
    [Serializable]
    internal sealed class AddRequestForWindow : FSharpFunc<Map2<IntPtr, ExplicitLaunch.Request<ExplicitDestination>>, Map2<IntPtr, ExplicitLaunch.Request<ExplicitDestination>>> {
        public Window window;
        public ExplicitLaunch.Request<ExplicitDestination> request2;

        [DebuggerNonUserCode]
        internal AddRequestForWindow(Window window, ExplicitLaunch.Request<ExplicitDestination> request2) {
            this.window = window;
            this.request2 = request2;
        }

        public override Map2<IntPtr, ExplicitLaunch.Request<ExplicitDestination>> Invoke(Map2<IntPtr, ExplicitLaunch.Request<ExplicitDestination>> m) {
            var k = window.hwnd;
            var m_ = m.map;
            var t = m_.Add(k, request2);
            return new Map2<IntPtr, ExplicitLaunch.Request<ExplicitDestination>>(t);
        }
    }

    /// <summary>
    /// True for the group whose hwnd equals groupHwnd.
    /// </summary>
    [Serializable]
    internal sealed class GroupHwndPredicate : FSharpFunc<IGroup, bool> {
        public IntPtr groupHwnd;

        [DebuggerNonUserCode]
        internal GroupHwndPredicate(IntPtr groupHwnd) {
            this.groupHwnd = groupHwnd;
        }

        public override bool Invoke(IGroup g) {
            return g.hwnd == groupHwnd;
        }
    }

    /// <summary>
    /// Equality test on hwnds against invokerHwnd.
    /// </summary>
    [Serializable]
    internal sealed class InvokerHwndPredicate : FSharpFunc<IntPtr, bool> {
        public IntPtr invokerHwnd;

        [DebuggerNonUserCode]
        internal InvokerHwndPredicate(IntPtr invokerHwnd) {
            this.invokerHwnd = invokerHwnd;
        }

        public override bool Invoke(IntPtr h) {
            return h == invokerHwnd;
        }
    }

    /// <summary>
    /// Map updater that records anchor under the window's hwnd. A second call for the same window
    /// replaces the earlier anchor.
    /// </summary>
    [Serializable]
    internal sealed class SetAnchorForWindow : FSharpFunc<Map2<IntPtr, IntPtr>, Map2<IntPtr, IntPtr>> {
        public Window window;
        public IntPtr anchor;

        [DebuggerNonUserCode]
        internal SetAnchorForWindow(Window window, IntPtr anchor) {
            this.window = window;
            this.anchor = anchor;
        }

        public override Map2<IntPtr, IntPtr> Invoke(Map2<IntPtr, IntPtr> m) {
            var k = window.hwnd;
            var m_ = m.map;
            var t = m_.Add(k, anchor);
            return new Map2<IntPtr, IntPtr>(t);
        }
    }

    /// <summary>
    /// Map updater that records postAction under the window's hwnd. It replaces any earlier action
    /// for that window rather than chaining them.
    /// </summary>
    [Serializable]
    internal sealed class SetPostActionForWindow : FSharpFunc<Map2<IntPtr, FSharpFunc<IntPtr, Unit>>, Map2<IntPtr, FSharpFunc<IntPtr, Unit>>> {
        public Window window;
        public FSharpFunc<IntPtr, Unit> postAction;

        [DebuggerNonUserCode]
        internal SetPostActionForWindow(Window window, FSharpFunc<IntPtr, Unit> postAction) {
            this.window = window;
            this.postAction = postAction;
        }

        public override Map2<IntPtr, FSharpFunc<IntPtr, Unit>> Invoke(Map2<IntPtr, FSharpFunc<IntPtr, Unit>> m) {
            var k = window.hwnd;
            var m_ = m.map;
            var t = m_.Add(k, postAction);
            return new Map2<IntPtr, FSharpFunc<IntPtr, Unit>>(t);
        }
    }

    /// <summary>
    /// Same projection as WindowToHwnd: a Window to its hwnd, as a separate singleton.
    /// </summary>
    [Serializable]
    internal sealed class WindowToHwndMapper : FSharpFunc<Window, IntPtr> {
        [DebuggerNonUserCode]
        internal WindowToHwndMapper() { }

        public override IntPtr Invoke(Window w) {
            return w.hwnd;
        }

        internal static readonly WindowToHwndMapper Instance = new WindowToHwndMapper();
    }

    /// <summary>
    /// List updater that adds request at the end, so the pending list keeps arrival order. The
    /// append copies the existing list, so its cost grows with the number pending.
    /// </summary>
    [Serializable]
    internal sealed class AppendRequest : FSharpFunc<FSharpList<ExplicitLaunch.Request<ExplicitDestination>>, FSharpList<ExplicitLaunch.Request<ExplicitDestination>>> {
        public ExplicitLaunch.Request<ExplicitDestination> request;

        [DebuggerNonUserCode]
        internal AppendRequest(ExplicitLaunch.Request<ExplicitDestination> request) {
            this.request = request;
        }

        public override FSharpList<ExplicitLaunch.Request<ExplicitDestination>> Invoke(FSharpList<ExplicitLaunch.Request<ExplicitDestination>> pending) {
            // The request is wrapped in a one-element list because F# append joins two lists.
            return Operators.op_Append<ExplicitLaunch.Request<ExplicitDestination>>(pending, FSharpList<ExplicitLaunch.Request<ExplicitDestination>>.Cons(request, FSharpList<ExplicitLaunch.Request<ExplicitDestination>>.Empty));
        }
    }

    /// <summary>
    /// List updater that keeps only the requests for which predicate is true, in their original
    /// order.
    /// </summary>
    [Serializable]
    internal sealed class FilterRequests : FSharpFunc<FSharpList<ExplicitLaunch.Request<ExplicitDestination>>, FSharpList<ExplicitLaunch.Request<ExplicitDestination>>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<ExplicitLaunch.Request<ExplicitDestination>, bool> predicate;

        [DebuggerNonUserCode]
        internal FilterRequests(FSharpFunc<ExplicitLaunch.Request<ExplicitDestination>, bool> predicate) {
            this.predicate = predicate;
        }

        public override FSharpList<ExplicitLaunch.Request<ExplicitDestination>> Invoke(FSharpList<ExplicitLaunch.Request<ExplicitDestination>> list) {
            return ListModule.Filter<ExplicitLaunch.Request<ExplicitDestination>>(predicate, list);
        }
    }

    /// <summary>
    /// True for requests whose id differs from the captured request's id. Used with FilterRequests,
    /// it removes every request with that id. Example: ids [a, b, a] filtered against a give [b].
    /// </summary>
    [Serializable]
    internal sealed class RequestGuidDiffers : FSharpFunc<ExplicitLaunch.Request<ExplicitDestination>, bool> {
        public ExplicitLaunch.Request<ExplicitDestination> request;

        [DebuggerNonUserCode]
        internal RequestGuidDiffers(ExplicitLaunch.Request<ExplicitDestination> request) {
            this.request = request;
        }

        public override bool Invoke(ExplicitLaunch.Request<ExplicitDestination> r) {
            var id = r.id;
            var wrappedId_0 = request.id;
            return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(id, wrappedId_0);
        }
    }

    /// <summary>
    /// Memoizes getCategoryForProcess per process path in a dictionary supplied by the caller, so
    /// the cache lasts as long as that dictionary. The default string comparer is case-sensitive,
    /// so paths that differ only in case are cached separately.
    /// </summary>
    [Serializable]
    internal sealed class CachedCategoryLookup : FSharpFunc<string, int> {
        internal CachedCategoryLookup(AppState @this, Dictionary<string, int> cache) { this.@this = @this; this.cache = cache; }
        public AppState @this;
        public Dictionary<string, int> cache;

        public override int Invoke(string procPath) {
            // Empty paths return 0 without a lookup or cache entry. Example: "" gives 0. The first
            // call for a path computes and stores its category; later calls return the stored
            // value.
            if (procPath == null || procPath.Length != 0) {
                var src = 0;
                var r = cache.TryGetValue(procPath, out src);
                if (!r) {
                    var res = @this.getCategoryForProcess(procPath);
                cache[procPath] = res;
                    return res;
                } else {
                    return src;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// Builds the Regroup view of one group: each window's process path in window order, the
    /// category of each path, the window count, and the lowest known z-order among its windows.
    /// </summary>
    [Serializable]
    internal sealed class GroupViewBuilder : FSharpFunc<IGroup, R.GroupView<IGroup>> {
        public AppState @this;
        public FSharpFunc<string, int> categoryOf;
        public Map2<IntPtr, int> hwndZorders;

        public override R.GroupView<IGroup> Invoke(IGroup g) {
            // Process paths are resolved once per window, then reused for categories. A window
            // whose lookup fails contributes "", which CachedCategoryLookup maps to 0.
            var pids = ListModule.Map<IntPtr, string>(new WindowProcessPathLookup(@this), g.windows.listValue);
            var g_ = g;
            var procPaths = pids;
            var categories = ListModule.Map<string, int>(categoryOf, pids);
            var w = g.windows;
            var liveCount = w.listValue.Length;
            // The fold starts at int.MaxValue, and windows missing from hwndZorders also count as
            // int.MaxValue. Example: zorders {h1→3, h2→1} and windows [h1, h2, h9] give 3, then 1,
            // then 1. An empty group or one with no known windows yields int.MaxValue.
            var firstZ = ListModule.Fold<IntPtr, int>(new MinZorderFolder(hwndZorders), int.MaxValue, g.windows.listValue);
            return new R.GroupView<IGroup>(g_, procPaths, categories, liveCount, firstZ);
        }
    }

    /// <summary>
    /// Resolves an hwnd to the process path of its owning process. Any exception during resolution
    /// yields "" instead of propagating.
    /// </summary>
    [Serializable]
    internal sealed class WindowProcessPathLookup : FSharpFunc<IntPtr, string> {
        internal WindowProcessPathLookup(AppState @this) { this.@this = @this; }
        public AppState @this;

        public override string Invoke(IntPtr hwnd) {
            string result;
            try {
                var patternInput_2 = @this.os.windowFromHwnd.Invoke(hwnd);
                var patternInput_Item_3 = patternInput_2.pid;
                var t1 = patternInput_Item_3.processPath;
                result = t1;
            } catch (Exception) {
                result = "";
            }

            return result;
        }
    }

    /// <summary>
    /// Fold step that keeps the smaller of the running best and the hwnd's z-order. An hwnd not in
    /// the map counts as int.MaxValue and never lowers the result.
    /// </summary>
    [Serializable]
    internal sealed class MinZorderFolder : OptimizedClosures.FSharpFunc<int, IntPtr, int> {
        public Map2<IntPtr, int> hwndZorders;

        [DebuggerNonUserCode]
        internal MinZorderFolder(Map2<IntPtr, int> hwndZorders) {
            this.hwndZorders = hwndZorders;
        }

        public override int Invoke(int best, IntPtr hwnd) {
            var m_ = hwndZorders.map;
            var pz = m_.TryFind(hwnd);
            var z = Operators.DefaultArg<int>(pz, int.MaxValue);
            return best < z ? best : z;
        }
    }

    /// <summary>
    /// Map updater that drops the window's pending regroup entry. F# Map.Remove returns an equal
    /// map when the key is absent, so removing twice is harmless.
    /// </summary>
    [Serializable]
    internal sealed class RemovePendingRegroupForWindow : FSharpFunc<Map2<IntPtr, PendingRegroup>, Map2<IntPtr, PendingRegroup>> {
        public Window window;

        [DebuggerNonUserCode]
        internal RemovePendingRegroupForWindow(Window window) {
            this.window = window;
        }

        public override Map2<IntPtr, PendingRegroup> Invoke(Map2<IntPtr, PendingRegroup> m) {
            var k = window.hwnd;
            var m_ = m.map;
            var t = m_.Remove(k);
            return new Map2<IntPtr, PendingRegroup>(t);
        }
    }

    /// <summary>
    /// Matches by object identity, not equality: two distinct group objects with the same content
    /// do not match.
    /// </summary>
    [Serializable]
    internal sealed class GroupReferenceMatcher : FSharpFunc<IGroup, bool> {
        public IGroup group;

        [DebuggerNonUserCode]
        internal GroupReferenceMatcher(IGroup group) {
            this.group = group;
        }

        public override bool Invoke(IGroup g) {
            return object.ReferenceEquals(g, group);
        }
    }

    /// <summary>
    /// Behaves the same as RemovePendingRegroupForWindow: removes the window's hwnd from the
    /// pending regroup map and leaves the input unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ClearPendingRegroupForWindow : FSharpFunc<Map2<IntPtr, PendingRegroup>, Map2<IntPtr, PendingRegroup>> {
        public Window window;

        [DebuggerNonUserCode]
        internal ClearPendingRegroupForWindow(Window window) {
            this.window = window;
        }

        public override Map2<IntPtr, PendingRegroup> Invoke(Map2<IntPtr, PendingRegroup> m) {
            var k = window.hwnd;
            var m_ = m.map;
            var t = m_.Remove(k);
            return new Map2<IntPtr, PendingRegroup>(t);
        }
    }

    [Serializable]
    internal sealed partial class HwndHolder : FSharpFunc<Map2<IntPtr, PendingRegroup>, Map2<IntPtr, PendingRegroup>> {
        /// <summary>
        /// Key removed from the pending regroup map by Invoke.
        /// </summary>
        public IntPtr hwnd;

        /// <summary>
        /// Returns a new map without hwnd; an absent key leaves the contents as they were.
        /// </summary>
        public override Map2<IntPtr, PendingRegroup> Invoke(Map2<IntPtr, PendingRegroup> m) {
            return new Map2<IntPtr, PendingRegroup>(m.map.Remove(hwnd));
        }
    }
}
