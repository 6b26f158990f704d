using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Newtonsoft.Json.Linq;
using Qualerel;
using static Qualerel.VirtualDesktopGroups;
using Timer = System.Windows.Forms.Timer;
using Reader = Qualerel.VirtualDesktopReader.Reader<Qualerel.VirtualDesktopReader.Request, Qualerel.VirtualDesktopReader.Reading>;

public static partial class Program
{
    /// <summary>
    /// The running program: the desktop and its groups, the windows waiting for a tab, what the
    /// program remembers of each tab for the saved session, and the hooks, timers and hot keys
    /// that drive it. Everything but the desktop reader runs on the thread that made it.
    /// </summary>
    public partial class AppState
    {
        /// <summary>The settings keys the program itself reads.</summary>
        internal const string TabGroupsKey = "tabGroups", AutoGroupingKey = "enableAutoGrouping", RunAtStartupKey = "runAtStartup",
            TaskbarGroupingKey = "groupTaskbarButtons", NextTabKey = "nextTab", PrevTabKey = "prevTab",
            CtrlNumberKey = "enableCtrlNumberHotKey", AltNumberKey = "enableAltNumberHotKey";
        /// <summary>Program path lists of the auto-grouping categories: category1 .. category10.</summary>
        internal static readonly FSharpList<string> categoryKeys = ListModule.OfSeq(Enumerable.Range(1, 10).Select(i => "category" + i));
        /// <summary>Saved tabs whose windows were last seen longer ago are not restored.</summary>
        internal const double SessionMaxAgeDays = 30.0;

        /// <summary>The F# self reference the closures go through; initState is 1 once the constructor is done.</summary>
        internal readonly FSharpRef<AppState> @this;
        internal int initState;
        internal readonly ISettings settings;
        internal readonly Invoker invoker;
        internal readonly WindowSystem os = new WindowSystem();
        /// <summary>The reader thread's own view of the windows.</summary>
        internal readonly Lazy<WindowSystem> readerOS = new Lazy<WindowSystem>(() => new WindowSystem());
        public readonly Desktop desktop;
        internal readonly Stopwatch monotonic = Stopwatch.StartNew();
        internal readonly Reader desktopReader;
        internal readonly VirtualDesktopReader.FirstTabWaiters firstTabWaiters = new VirtualDesktopReader.FirstTabWaiters();
        internal readonly VirtualDesktopReader.WaitingWindows waitingDesktopWindows = new VirtualDesktopReader.WaitingWindows();
        internal readonly HashSet<IntPtr> pendingDesktopWindows = new HashSet<IntPtr>();
        internal FSharpList<Visit> pendingDesktopVisits = FSharpList<Visit>.Empty;
        internal bool desktopPassPending, desktopTransferPending, workspaceRestorePending, isTabMonitoringSuspended, windowPassDeferred;
        internal int shellTraceCount, tabMonitoringSuspendGeneration;
        internal long appliedReading;
        internal FSharpOption<Guid> observedStripDesktop;
        internal readonly Timer desktopPassTimer = new Timer { Interval = 1000 }, periodicSaveTimer = new Timer { Interval = 60000 },
            titleSyncTimer = new Timer { Interval = 1000 }, hotKeyRetryTimer = new Timer { Interval = 5000 };
        internal readonly Cell<bool> inSessionEnd = new Cell<bool>(false), inShutdown = new Cell<bool>(false), isDisabledCell = new Cell<bool>(false),
            isRestoringTabGroups = new Cell<bool>(false), needsRestoreOnStartup;
        /// <summary>Windows on their way into a group (the group adds them on its own thread).</summary>
        internal readonly Cell<Set2<IntPtr>> isDroppedAndAwaitingGrouping = new Cell<Set2<IntPtr>>(new Set2<IntPtr>(new IntPtr[0]));
        internal readonly Cell<Set2<IntPtr>> windowPinned = new Cell<Set2<IntPtr>>(new Set2<IntPtr>(new IntPtr[0]));
        internal readonly Cell<Map2<IntPtr, TabAlign>> windowAlignment = mapCell<TabAlign>();
        internal readonly Cell<Map2<IntPtr, TabEdges.Edge>> windowAlignmentEdge = mapCell<TabEdges.Edge>();
        internal readonly Cell<Map2<IntPtr, Color>> windowFillColor = mapCell<Color>(), windowUnderlineColor = mapCell<Color>(), windowBorderColor = mapCell<Color>();
        internal readonly Cell<Map2<IntPtr, FSharpOption<string>>> windowNameOverride = mapCell<FSharpOption<string>>();
        internal readonly Cell<FSharpList<ClosedTabInfo>> closedTabCache = new Cell<FSharpList<ClosedTabInfo>>(FSharpList<ClosedTabInfo>.Empty);
        internal readonly int closedTabCacheLimit = 20;
        /// <summary>The desktop each restored group was saved on, by the group's saved window.</summary>
        internal readonly Cell<Map2<IntPtr, string>> seededGroupDesktops = mapCell<string>();
        /// <summary>The program's version, as the settings record it.</summary>
        internal readonly string programVersion = Application.ProductVersion;
        readonly ShellHookWindow shellHook;
        readonly HotKeyWindow hotKeys;
        readonly Dictionary<int, Keys> hotKeysWanted = new Dictionary<int, Keys>();
        readonly HashSet<int> hotKeysFailed = new HashSet<int>();
        readonly List<IDisposable> hooks = new List<IDisposable>();

        static Cell<Map2<IntPtr, V>> mapCell<V>() => new Cell<Map2<IntPtr, V>>(new Map2<IntPtr, V>(MapModule.Empty<IntPtr, V>()));

        static FSharpFunc<object, FSharpFunc<T, Unit>> senderless<T>(FSharpFunc<T, Unit> f) => FuncConvert.FromFunc<object, FSharpFunc<T, Unit>>(sender => f);

        /// <summary>
        /// Wires the program on the calling (UI) thread: desktop, desktop reader, shell hook,
        /// WinEvent hooks, settings notices, hot keys, timers and the session-ending handler. The
        /// first pass over the windows (restoring the saved session first) is posted, so it runs in
        /// the message loop, once Main has registered the services.
        /// </summary>
        public AppState()
        {
            @this = new FSharpRef<AppState>(null);
            @this.contents = this;
            settings = GlobalServices.Services.get<ISettings>();
            invoker = InvokerService.invoker;
            desktop = new Desktop(this);
            needsRestoreOnStartup = new Cell<bool>(!SavedTabState.ofJson(settings.getValue(TabGroupsKey) as JToken).IsEmpty);
            desktopReader = new Reader(new ReadDesktopsHandler(this), new StartDesktopReading(this), ReleaseThreadWork.ReleaseThreadAction);
            Application.ThreadExit += new ForegroundEventAdapter(senderless(new DesktopReaderStopHandler(this, Thread.CurrentThread.ManagedThreadId))).Invoke;
            shellHook = new ShellHookWindow(new ShellEventDispatcher(this));
            hooks.Add(os.setWinEventHook(WinEvent.EVENT_SYSTEM_FOREGROUND, WinEvent.EVENT_SYSTEM_FOREGROUND, new WindowEventProc(new ForegroundChangedHandler(this)), 0, 0, null, null));
            hooks.Add(os.setWinEventHook(WinEvent.EVENT_OBJECT_CLOAKED, WinEvent.EVENT_OBJECT_UNCLOAKED, new DesktopChangeHandlerFactory(this), 0, 0, null, null));
            CommonExtensions.AddToObservable(desktop.groupAdded, new UpdateAppWindowsScheduler(this));
            CommonExtensions.AddToObservable(desktop.groupAdded, FuncConvert.FromAction<IGroup>(g => ((GroupInfo)g).group.taskbarOrderEnabled = setting(TaskbarGroupingKey, false)));
            CommonExtensions.AddToObservable(desktop.groupRemoved, new GroupChangedRefresh(this));
            CommonExtensions.AddToObservable(settings.notifyValue, new SettingChanged(this));
            hotKeys = new HotKeyWindow(this);
            hotKeyRetryTimer.Tick += new VirtualDesktopEventAdapter(senderless(new RetryHotKeysHandler(this))).Invoke;
            Application.Idle += new HotKeyEventAdapter(senderless(new CatchUpDeferredPassHandler(this))).Invoke;
            periodicSaveTimer.Tick += new GenericEventAdapter(senderless(new TabGroupSaveHandler(this))).Invoke;
            titleSyncTimer.Tick += new EventArgsAdapter(senderless(new WindowTitleSyncHandler(this))).Invoke;
            desktopPassTimer.Tick += new EventHandlerAdapter(senderless(new DesktopPassHandler(this))).Invoke;
            CommonExtensions.AddToObservable(RuntimeHelpers.CreateEvent<Microsoft.Win32.SessionEndingEventHandler, Microsoft.Win32.SessionEndingEventArgs>(
                AddSessionEndingHandler.Instance, RemoveSessionEndingHandler.Instance, SessionEndingHandlerFactory.Instance), new StopTimersOnSessionEnd(this));
            syncHotKeys();
            initState = 1;
            desktopPassTimer.Start();
            periodicSaveTimer.Start();
            titleSyncTimer.Start();
            invoker.asyncInvoke(new UpdateAppWindowsWork(this));
        }

        internal FSharpList<IGroup> groups => desktop.groups.listValue;

        internal bool isInGroup(IntPtr hwnd) => groupOfWindow(hwnd) != null;

        /// <summary>
        /// A window that gets a tab: a visible, captioned top-level window (or a frameless one of a
        /// program listed in FramelessWindow.json) of another program that no other window owns
        /// and that has a title (not a tool window or a child).
        /// </summary>
        internal bool isTabbableWindow(Window w)
        {
            IntPtr h = w.hwnd;
            int style = Win.GetWindowLongW(h, -16), exStyle = Win.GetWindowLongW(h, -20);
            return w.isWindow && w.isVisible && (style & 0x40000000) == 0 && ((style & 0x00C00000) == 0x00C00000
                || FramelessWindow.acceptsWindow(style, exStyle, FramelessWindowSettings.snapshot.Value.Count > 0, FuncConvert.FromFunc<Unit, bool>(_ =>
                {
                    try { return FramelessWindowSettings.load().Contains(Process.GetProcessById(w.pid.value).ProcessName); } catch (Exception) { return false; }
                })))
                && (exStyle & (0x80 | 0x08000000)) == 0 && Win.GetWindow(h, 4) == IntPtr.Zero && Win.GetWindowTextLengthW(h) > 0
                && w.pid.value != Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// The auto-grouping category of a program: the number of the first category list that
        /// holds its path (a path is claimed by the first list that has it), 0 for none.
        /// </summary>
        internal int getCategoryForProcess(string procPath)
        {
            FSharpFunc<string, FSharpList<string>> lookup = new CategoryKeyLookup(settings.root);
            FSharpList<Tuple<string, FSharpList<string>>> lists = ListModule.Map(
                FuncConvert.FromFunc<string, Tuple<string, FSharpList<string>>>(k => Tuple.Create(k, PathCanonicaliser.CanonicaliseAction.Invoke(lookup.Invoke(k)))), categoryKeys);
            FSharpList<FSharpList<string>> claimed = ListModule.Map(new UnclaimedCategoryFilter(categoryKeys, new HashSet<string>(StringComparer.OrdinalIgnoreCase)), lists);
            string path = AppPath.canonical(procPath);
            int category = 0;
            foreach (FSharpList<string> paths in claimed)
            {
                category++;
                if (paths.Contains(path, StringComparer.OrdinalIgnoreCase)) return category;
            }
            return 0;
        }

        internal bool setting(string key, bool byDefault) => OptionModule.DefaultValue(byDefault, JObjectHelper.bool_(settings.root, key));

        /// <summary>
        /// Gives every tabbable window without a group its tab: restores the saved session first if
        /// it is still due, then places the new windows (with auto-grouping by program path or
        /// category, Regroup.plan, else each in a group of its own). Put off while tab monitoring
        /// is suspended or the program disabled; catchUpDeferredWindowPass runs it later.
        /// </summary>
        internal void updateAppWindows()
        {
            if (needsRestoreOnStartup.value && !inShutdown.value) restoreTabGroups();
            if (isDisabledCell.value || inShutdown.value || inSessionEnd.value || isTabMonitoringSuspended || isRestoringTabGroups.value)
            {
                windowPassDeferred = !inShutdown.value;
                return;
            }
            windowPassDeferred = false;
            FSharpList<IntPtr> zorder = ListModule.Map(WindowToHwndMapper.Instance, os.windowsInZorder.listValue);
            FSharpList<IntPtr> ungrouped = ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(h => !isInGroup(h)), zorder);
            // A window refused for good (it is on another desktop) waits for a reading that shows it here.
            FSharpList<IntPtr> targets = ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(h =>
            {
                if (canAddFirstTab(h)) return true;
                if (!firstTabWaiters.waiting.ContainsKey(h)) waitingDesktopWindows.Add(h);
                return false;
            }), ListModule.Filter(new IsTabbableUngrouped(this), ungrouped));
            targets = ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(h => !returnClosedTab(h)), targets);
            if (targets.IsEmpty) return;
            FSharpList<IGroup> joinable = joinableGroups;
            FSharpList<Regroup.Move> moves;
            if (setting(AutoGroupingKey, false))
            {
                FSharpFunc<IntPtr, string> pathOf = new WindowProcessPathLookup(this);
                FSharpFunc<string, int> categoryOf = new CachedCategoryLookup(this, new Dictionary<string, int>());
                Func<IntPtr, FSharpOption<int>, bool, Regroup.WindowView> view = (h, group, target) =>
                {
                    string path = pathOf.Invoke(h);
                    int z = ListModule.FindIndex(new HandleMatcher(h), ListModule.Append(zorder, FSharpList<IntPtr>.Cons(h, FSharpList<IntPtr>.Empty)));
                    return new Regroup.WindowView(h, path, categoryOf.Invoke(path), z, group, target);
                };
                IEnumerable<Regroup.WindowView> grouped = joinable.SelectMany((g, i) => g.windows.listValue.Select(h => view(h, FSharpOption<int>.Some(i), false)));
                moves = Regroup.plan(null, ListModule.OfSeq(grouped.Concat(targets.Select(h => view(h, null, true)))));
            }
            else
            {
                moves = ListModule.OfSeq(targets.Select((h, i) => new Regroup.Move(h, null, Regroup.Destination.NewFresh(i))));
            }
            var fresh = new Dictionary<int, IGroup>();
            foreach (Regroup.Move move in moves)
            {
                IGroup g;
                if (move.destination is Regroup.Destination.Existing existing) g = joinable[existing.Item];
                else
                {
                    int id = ((Regroup.Destination.Fresh)move.destination).Item;
                    if (!fresh.TryGetValue(id, out g)) fresh[id] = g = desktop.createGroup();
                }
                g.addWindow(move.hwnd);
            }
        }

        internal void catchUpDeferredWindowPass()
        {
            if (windowPassDeferred) updateAppWindows();
        }

        /// <summary>The shell's notices: a new window may get its tab, a closed one leaves its group.</summary>
        internal void receive(ProgramInput input)
        {
            IntPtr hwnd = input.Item.Item1;
            switch (input.Item.Item2)
            {
                case ShellEvent.HSHELL_WINDOWCREATED:
                    firstTabWaiters.Elapsed(hwnd, monotonic.ElapsedMilliseconds);
                    pendingDesktopWindows.Add(hwnd);
                    updateAppWindows();
                    break;
                case ShellEvent.HSHELL_WINDOWDESTROYED:
                    windowClosed(hwnd);
                    break;
                default:
                    FSharpOption<IGroup> g = groupOfWindow(hwnd);
                    if (g != null) ((GroupInfo)g.Value).group.shellEvent(hwnd, input.Item.Item2);
                    onForegroundChanged();
                    break;
            }
        }

        /// <summary>
        /// Forgets a closed window: its tab is kept among the closed tabs, its group drops it, and
        /// what was kept for the tab goes.
        /// </summary>
        void windowClosed(IntPtr hwnd)
        {
            FSharpOption<IGroup> g = groupOfWindow(hwnd);
            if (g != null && g.Value.hwnd != hwnd)
            {
                closedTabCache.map(new ClosedTabCacheTruncator(this, closedTabOf(g.Value, hwnd)));
                g.Value.removeWindow(hwnd);
            }
            firstTabWaiters.Remove(hwnd);
            pendingDesktopWindows.Remove(hwnd);
            windowPinned.set(windowPinned.value.Remove(hwnd));
            windowAlignment.set(new Map2<IntPtr, TabAlign>(windowAlignment.value.map.Remove(hwnd)));
            windowAlignmentEdge.set(new Map2<IntPtr, TabEdges.Edge>(windowAlignmentEdge.value.map.Remove(hwnd)));
            windowNameOverride.set(new Map2<IntPtr, FSharpOption<string>>(windowNameOverride.value.map.Remove(hwnd)));
            foreach (Cell<Map2<IntPtr, Color>> colors in new[] { windowFillColor, windowUnderlineColor, windowBorderColor })
                colors.set(new Map2<IntPtr, Color>(colors.value.map.Remove(hwnd)));
        }

        /// <summary>A window came to the front: it may be one that can have its tab now, or one on another desktop.</summary>
        internal void onForegroundChanged()
        {
            updateAppWindows();
            scheduleDesktopPass(15);
        }

        /// <summary>Runs on the reader thread: reads each requested window's desktop, between two reads of the current desktop, and the desktops that exist.</summary>
        internal VirtualDesktopReader.Reading readDesktops(VirtualDesktopReader.Request request)
        {
            DateTime readAt = DateTime.UtcNow;
            Guid id;
            FSharpOption<Guid> before = DesktopIdReader.TryReadCurrentDesktopId(out id) ? FSharpOption<Guid>.Some(id) : null;
            var rows = ListModule.Map(new WindowReadFactory(this), request.windows);
            FSharpOption<Guid> after = DesktopIdReader.TryReadCurrentDesktopId(out id) ? FSharpOption<Guid>.Some(id) : null;
            FSharpList<Guid> desktops;
            return new VirtualDesktopReader.Reading(request, readAt, DesktopIdReader.IsSupported,
                DesktopIdReader.TryReadDesktopIds(out desktops) ? FSharpOption<FSharpList<Guid>>.Some(desktops) : null, before, after,
                MapModule.OfList(ListModule.Map(WindowToPix.WindowPixSelector, rows)),
                MapModule.OfList(ListModule.Map(WindowToDesktopId.DesktopIdSelector, rows)),
                MapModule.OfList(ListModule.Map(WindowToCloakedValue.CloakedValueSelector, rows)),
                MapModule.OfList(ListModule.Map(WindowToOnCurrentDesktop.OnDesktopSelector, rows)));
        }

        /// <summary>
        /// Takes in the reader's newest reading: it becomes the live snapshot, the strips follow
        /// it, moves put off for the desktop run, and windows it answered for may get their tabs.
        /// </summary>
        internal void applyDesktopReading()
        {
            FSharpOption<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>> latest = desktopReader.Latest;
            if (latest == null || latest.Value.generation == appliedReading || !canReadDesktops) return;
            appliedReading = latest.Value.generation;
            VirtualDesktopReader.Reading reading = latest.Value.value;
            Live.Snapshot snapshot = Live.publish(reading);
            refreshDesktopStrips(null);
            FSharpList<Visit> visits = pendingDesktopVisits;
            pendingDesktopVisits = FSharpList<Visit>.Empty;
            if (!visits.IsEmpty && snapshot.currentValue != null)
                ListModule.Iterate(new MoveVisitor(this, MapModule.OfSeq(groups.Select((g, i) => Tuple.Create(i, g))), snapshot.currentValue.Value), visits);
            if (waitingDesktopWindows.TakeReady(reading, new IsInGroupCheck(this)) | firstTabWaiters.HasReading(reading)) updateAppWindows();
        }

        internal void retryHotKeys()
        {
            foreach (int id in hotKeysFailed.ToList())
                if (hotKeys.register(id, hotKeysWanted[id])) hotKeysFailed.Remove(id);
            hotKeyRetryTimer.Enabled = hotKeysFailed.Count > 0;
        }

        /// <summary>
        /// Registers the hot keys the settings ask for: next and previous tab, Ctrl+1..9 and
        /// Alt+1..9. Those another program holds are tried again on the retry timer.
        /// </summary>
        internal void syncHotKeys()
        {
            foreach (int id in hotKeysWanted.Keys) hotKeys.unregister(id);
            hotKeysWanted.Clear();
            hotKeysFailed.Clear();
            foreach (Tuple<int, string> key in new[] { Tuple.Create(1, NextTabKey), Tuple.Create(2, PrevTabKey) })
            {
                FSharpOption<int> keys = JObjectHelper.getIntOption(settings.root, key.Item2);
                if (keys != null && keys.Value != 0) hotKeysWanted[key.Item1] = (Keys)keys.Value;
            }
            for (int n = 1; n <= 9; n++)
            {
                if (setting(CtrlNumberKey, false)) hotKeysWanted[10 + n] = Keys.Control | (Keys.D0 + n);
                if (setting(AltNumberKey, false)) hotKeysWanted[20 + n] = Keys.Alt | (Keys.D0 + n);
            }
            foreach (KeyValuePair<int, Keys> key in hotKeysWanted)
                if (!hotKeys.register(key.Key, key.Value)) hotKeysFailed.Add(key.Key);
            hotKeyRetryTimer.Enabled = hotKeysFailed.Count > 0;
        }

        /// <summary>A hot key: the tab after or before the foreground window's, or the n-th tab, comes to the front.</summary>
        internal void onHotKey(int id)
        {
            IntPtr foreground = os.foreground.hwnd;
            FSharpOption<IGroup> g = groupOfWindow(foreground);
            if (g == null) return;
            FSharpList<IntPtr> order = g.Value.visualOrder.listValue;
            int at = ListModule.FindIndex(new HandleEqualityMatcher(foreground), ListModule.Append(order, FSharpList<IntPtr>.Cons(foreground, FSharpList<IntPtr>.Empty)));
            int target = id == 1 ? at + 1 : id == 2 ? at - 1 : id % 10 - 1;
            if (order.Length > 0 && id <= 2) target = (target + order.Length) % order.Length;
            if (target >= 0 && target < order.Length) os.windowFromHwnd.Invoke(order[target]).setForegroundOrRestore(true);
        }

        internal void updateRunAtStartup(object value)
        {
            bool enabled = value is JToken token ? token.Type == JTokenType.Boolean && token.Value<bool>() : value is bool b && b;
            try
            {
                StartupRegistration.change(Application.ExecutablePath, enabled);
            }
            catch (Exception)
            {
                MessageBox.Show(Localization.getString("StartupRegistrationFailed"));
            }
        }

        /// <summary>
        /// Tells the taskbar's app-id keeper how the tabs stand: the groups in their tab order, the
        /// windows on every desktop, the groups shown here and where each window is.
        /// </summary>
        internal void syncWindowTitles()
        {
            FSharpList<IGroup> all = groups;
            Live.Snapshot live = Live.snapshot();
            var placeOf = new FSharpRef<FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>>(DesktopIdReader.IsSupported
                ? (FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>)new PlaceOfHandle(live.readsValue, live.currentValue) : EmptyPlaceFactory.Instance);
            TaskbarAppId.publish(new TaskbarAppId.Snapshot(setting(TaskbarGroupingKey, false),
                ListModule.Map(GroupOrderTuple.Instance, all),
                new FSharpSet<IntPtr>(isDroppedAndAwaitingGrouping.value),
                live.sharedValue,
                new FSharpSet<IntPtr>(ListModule.Map(GroupHandleSelector.Instance, ListModule.Filter(DesktopShownFilter.Instance, all))),
                MapModule.OfList(ListModule.Map(new WindowPlaceMapper(placeOf), os.windowsInZorder.listValue)),
                live.currentValue));
        }

        /// <summary>One saved tab from what the group and the program know of the window now.</summary>
        SavedTabState.SavedTab savedTabOf(IGroup g, IntPtr hwnd)
        {
            Window w = os.windowFromHwnd.Invoke(hwnd);
            Rect r = w.bounds;
            FSharpOption<TabEdges.Edge> edge = windowAlignmentEdge.value.map.TryFind(hwnd);
            return new SavedTabState.SavedTab(hwnd,
                ((GroupInfo)g).group.tabName(hwnd),
                FSharpOption<string>.Some(Win.text(hwnd)),
                FSharpOption<Tuple<int, int, int, int>>.Some(Tuple.Create(r.pos.x, r.pos.y, r.size.w, r.size.h)),
                FSharpOption<string>.Some(new WindowProcessPathLookup(this).Invoke(hwnd)),
                g.isPinnedThreadSafe(hwnd),
                OptionModule.Map(ColorHexFormatterA.Instance, g.getTabFillColorThreadSafe(hwnd)),
                OptionModule.Map(ColorHexFormatterB.Instance, g.getTabUnderlineColorThreadSafe(hwnd)),
                OptionModule.Map(ColorHexFormatterC.Instance, g.getTabBorderColorThreadSafe(hwnd)),
                OptionModule.Map(SavedAlignFromTabAlign.Instance, g.explicitTabAlign(hwnd)),
                FSharpOption<DateTime>.Some(DateTime.Now),
                SavedTabState.SavedEdge.all[edge == null ? 0 : edge.Value.Tag]);
        }

        /// <summary>
        /// Keeps the groups in the settings for the next start, when they changed. Not before the
        /// saved session was restored, so a start cannot overwrite it.
        /// </summary>
        internal void saveTabGroupsToSettings()
        {
            if (needsRestoreOnStartup.value || isRestoringTabGroups.value) return;
            FSharpList<SavedGroup> saved = ListModule.Map(FuncConvert.FromFunc<IGroup, SavedGroup>(g =>
                new SavedGroup(ListModule.Map(FuncConvert.FromFunc<IntPtr, SavedTabState.SavedTab>(h => savedTabOf(g, h)), GroupOrderTuple.Instance.Invoke(g).Item2),
                    g.perGroupTabPositionValue == null ? null : FSharpOption<string>.Some(g.perGroupTabPositionValue), FSharpOption<bool>.Some(g.snapTabHeightMargin),
                    FSharpOption<bool>.Some(g.lockWindowPosition), g.hwnd, g.desktopHome, OptionModule.OfObj(((GroupInfo)g).group.snapTabMarginMode))), groups);
            JArray json = SavedTabState.toJson(ListModule.Filter(FuncConvert.FromFunc<SavedGroup, bool>(g => !g.tabs.IsEmpty), saved));
            if (!JToken.DeepEquals(json, settings.getValue(TabGroupsKey) as JToken)) settings.setValue(Tuple.Create(TabGroupsKey, (object)json));
        }

        /// <summary>
        /// Brings the saved groups back: each saved tab finds its window (the same window if it is
        /// still there, else a window of the same program, front first), the groups are made
        /// again with their settings and the tabs' names, colours, alignment and pin, and the tabs
        /// whose windows are gone become closed tabs that can be opened again.
        /// </summary>
        internal void restoreTabGroups()
        {
            needsRestoreOnStartup.set(false);
            isRestoringTabGroups.set(true);
            try
            {
                FSharpList<SavedGroup> saved = SavedTabState.ofJson(settings.getValue(TabGroupsKey) as JToken);
                FSharpList<IntPtr> free = ListModule.Filter(new IsTabbableUngrouped(this), ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(h => !isInGroup(h)),
                    ListModule.Map(WindowToHwndMapper.Instance, os.windowsInZorder.listValue)));
                FSharpFunc<IntPtr, string> pathOf = new WindowProcessPathLookup(this);
                var identity = free.ToDictionary(h => h, h => pathOf.Invoke(h));
                var resolved = new Dictionary<Tuple<int, int>, IntPtr>();
                for (int gi = 0; gi < saved.Length; gi++)
                    for (int ti = 0; ti < saved[gi].tabs.Length; ti++)
                    {
                        SavedTabState.SavedTab st = saved[gi].tabs[ti];
                        if (identity.ContainsKey(st.hwnd) && !resolved.ContainsValue(st.hwnd) && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(SavedSession.identityOf(st), FSharpOption<string>.Some(identity[st.hwnd])))
                            resolved[Tuple.Create(gi, ti)] = st.hwnd;
                    }
                var open = new HashSet<Tuple<int, int>>();
                foreach (Tuple<string, Tuple<int, int, SavedTabState.SavedTab>> entry in SavedSession.SavedTabSequence(DateTime.Now, SessionMaxAgeDays, SessionMaxAgeDays, saved, resolved).ToList())
                {
                    var key = Tuple.Create(entry.Item2.Item1, entry.Item2.Item2);
                    IntPtr match = free.FirstOrDefault(h => identity[h] == entry.Item1 && !resolved.ContainsValue(h));
                    if (match != IntPtr.Zero) resolved[key] = match; else open.Add(key);
                }
                Guid current;
                FSharpOption<Guid> registryCurrent = DesktopIdReader.TryReadCurrentDesktopId(out current) ? FSharpOption<Guid>.Some(current) : null;
                FSharpMap<IntPtr, Tuple<FSharpList<int>, DateTime>> restoreTargets = MapModule.Map(
                    new RestoreTargetsFunc(this, registryCurrent, new Desktops(registryCurrent, Live.snapshot().desktopsValue)),
                    MapModule.OfSeq(resolved.Select(kv => Tuple.Create(kv.Value, FSharpList<Tuple<int, FSharpOption<Guid>>>.Cons(Tuple.Create(kv.Key.Item1, saved[kv.Key.Item1].desktop), FSharpList<Tuple<int, FSharpOption<Guid>>>.Empty)))));
                for (int gi = 0; gi < saved.Length; gi++)
                {
                    SavedGroup sg = saved[gi];
                    var pg = new SavedSession.PlannedGroup(sg.tabPosition, sg.snapTabHeightMargin, sg.lockWindowPosition,
                        ListModule.Choose(FuncConvert.FromFunc<SavedTabState.SavedTab, FSharpOption<string>>(SavedSession.identityOf), sg.tabs), sg.hwnd, sg.desktop);
                    int index = gi;
                    FSharpList<SavedSession.PlannedTab> planned = ListModule.OfSeq(sg.tabs.Select((st, ti) =>
                    {
                        IntPtr h;
                        var key = Tuple.Create(index, ti);
                        return resolved.TryGetValue(key, out h) ? new SavedSession.PlannedTab(st, FSharpOption<IntPtr>.Some(h), ti, SavedSession.Outcome.Matched)
                            : new SavedSession.PlannedTab(st, null, ti, open.Contains(key) ? SavedSession.Outcome.Missing : SavedSession.Outcome.Expired);
                    }));
                    FSharpList<SavedSession.PlannedTab> here = ListModule.Filter(new TabRestoreMatcher(this, restoreTargets, gi), planned);
                    if (!here.IsEmpty)
                    {
                        IGroup g = desktop.createGroup();
                        OptionModule.Iterate(new GroupPositionSetter(g), pg.tabPosition);
                        OptionModule.Iterate(new SnapTabHeightMarginSetter(g), pg.snapTabHeightMargin);
                        OptionModule.Iterate(new LockWindowPositionSetter(g), pg.lockWindowPosition);
                        g.desktopHome = pg.desktop;
                        ((GroupInfo)g).group.snapTabMarginMode = OptionModule.ToObj(sg.snapTabMarginMode);
                        OptionModule.Iterate(new SeedGroupDesktopSetter(this, pg), pg.desktop);
                        foreach (SavedSession.PlannedTab t in here) restoreTab(g, t.matchedHwnd.Value, t.tab);
                    }
                    ListModule.Iterate(new PlannedTabApplier(this, gi, pg), planned);
                }
            }
            finally
            {
                isRestoringTabGroups.set(false);
            }
        }

        /// <summary>A restored tab: what the program keeps for it is taken from the saved tab, then its window joins the group.</summary>
        void restoreTab(IGroup g, IntPtr hwnd, SavedTabState.SavedTab st)
        {
            OptionModule.Iterate(new WindowNameSetter(this, hwnd), st.name);
            OptionModule.Iterate(new WindowFillColorSetter(this, hwnd), OptionModule.Bind(FillColorParser.Instance, st.fillColor));
            OptionModule.Iterate(new WindowUnderlineColorSetter(this, hwnd), OptionModule.Bind(UnderlineColorParser.Instance, st.underlineColor));
            OptionModule.Iterate(new WindowBorderColorSetter(this, hwnd), OptionModule.Bind(BorderColorParser.Instance, st.borderColor));
            OptionModule.Iterate(new WindowAlignmentSetter(this, hwnd), st.align);
            if (st.pinned) windowPinned.set(windowPinned.value.Add(hwnd));
            WindowGroup wg = ((GroupInfo)g).group;
            new WindowAdder(hwnd, st).Invoke(wg);
            if (st.name != null) wg.setTabName(hwnd, st.name);
            foreach (Tuple<TabColorType, Cell<Map2<IntPtr, Color>>> color in new[] { Tuple.Create(TabColorType.Fill, windowFillColor),
                Tuple.Create(TabColorType.Underline, windowUnderlineColor), Tuple.Create(TabColorType.Border, windowBorderColor) })
                if (color.Item2.value.map.ContainsKey(hwnd)) wg.ts.setTabColor(Tab.NewTab(hwnd), color.Item1, color.Item2.value.map.TryFind(hwnd));
        }

        /// <summary>
        /// A closing tab as it can come back: its name, title, program, pin, colours, alignment,
        /// its group (the group's strip stands for it) and its place there, the group's bounds and
        /// desktop, and the programs of the group's tabs.
        /// </summary>
        ClosedTabInfo closedTabOf(IGroup g, IntPtr hwnd)
        {
            WindowGroup wg = ((GroupInfo)g).group;
            string path = wg.processPathOf(hwnd);
            Rect r = wg.placementBounds;
            int index = ListModule.FindIndex(new HandleEqualityMatcher(hwnd), ListModule.Append(g.visualOrder.listValue, FSharpList<IntPtr>.Cons(hwnd, FSharpList<IntPtr>.Empty)));
            return new ClosedTabInfo(OptionModule.DefaultValue("", wg.tabName(hwnd)), wg.ts.titleInfo(Tab.NewTab(hwnd)).text,
                path == "" ? null : FSharpOption<string>.Some(path), g.isPinnedThreadSafe(hwnd),
                g.getTabFillColorThreadSafe(hwnd), g.getTabUnderlineColorThreadSafe(hwnd), g.getTabBorderColorThreadSafe(hwnd), g.explicitTabAlign(hwnd),
                GroupRef.NewSavedToken(g.hwnd), index, g.hwnd, DateTime.Now, false, false, FSharpOption<Tuple<int, int, int, int>>.Some(Tuple.Create(r.pos.x, r.pos.y, r.size.w, r.size.h)),
                g.desktopHome, null, FSharpOption<DateTime>.Some(DateTime.Now),
                ListModule.Map(new WindowProcessPathLookup(this), ListModule.Filter(new EventBindings.StripCallbacks.HwndPredicate2(hwnd), g.windows.listValue)), index);
        }

        /// <summary>
        /// A new window of the program and title of a closed tab whose group is still tabbed goes
        /// back into that group at its place, with the tab's name, pin, colours and alignment, and
        /// the closed tab is forgotten. False when no closed tab takes the window.
        /// </summary>
        internal bool returnClosedTab(IntPtr hwnd)
        {
            FSharpOption<string> program = FSharpOption<string>.Some(new WindowProcessPathLookup(this).Invoke(hwnd));
            string title = Win.text(hwnd);
            FSharpOption<ClosedTabInfo> found = ListModule.TryFind(FuncConvert.FromFunc<ClosedTabInfo, bool>(c =>
                c.title == title && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(c.program, program)), new FilterClosedTabs(ClosedTabIsTabbed.Instance).Invoke(closedTabCache.value));
            FSharpOption<IGroup> g = found == null ? null : closedInfoGroupForReturn(hwnd, found.Value);
            if (g == null) return false;
            ClosedTabInfo info = found.Value;
            closedTabCache.set(ListModule.Filter(FuncConvert.FromFunc<ClosedTabInfo, bool>(c => !ReferenceEquals(c, info)), closedTabCache.value));
            WindowGroup wg = ((GroupInfo)g.Value).group;
            FSharpList<IntPtr> order = g.Value.visualOrder.listValue;
            wg.addWindow(hwnd, false, info.align, FSharpOption<bool>.Some(info.pinned), info.indexInGroup > 0 && info.indexInGroup <= order.Length ? FSharpOption<IntPtr>.Some(order[info.indexInGroup - 1]) : null, null);
            if (info.name != "") wg.setTabName(hwnd, FSharpOption<string>.Some(info.name));
            foreach (Tuple<TabColorType, FSharpOption<Color>> color in new[] { Tuple.Create(TabColorType.Fill, info.fillColor), Tuple.Create(TabColorType.Underline, info.underlineColor), Tuple.Create(TabColorType.Border, info.borderColor) })
                if (color.Item2 != null) wg.ts.setTabColor(Tab.NewTab(hwnd), color.Item1, color.Item2);
            publishTabState(g.Value, hwnd);
            return true;
        }

        /// <summary>The group a closed tab goes back to: the group of the window that stood for its group, if it is still tabbed.</summary>
        internal FSharpOption<IGroup> findGroupForClosedInfo(ClosedTabInfo info) => groupOfWindow(info.groupHwnd);

        /// <summary>The pass put off while tab monitoring was suspended.</summary>
        internal void refresh() => updateAppWindows();

        public void suspendTabMonitoring()
        {
            tabMonitoringSuspendGeneration = tabMonitoringSuspendGeneration + 1;
            isTabMonitoringSuspended = true;
        }

        /// <summary>Tab monitoring resumes after a short delay, unless it was suspended again meanwhile.</summary>
        public void resumeTabMonitoring() => new DelayedResumeScheduler(this, 500, tabMonitoringSuspendGeneration).Invoke(null);

        public void setWindowAlignment(IntPtr hwnd, FSharpOption<TabAlign> alignment)
        {
            FSharpMap<IntPtr, TabAlign> map = windowAlignment.value.map;
            windowAlignment.set(new Map2<IntPtr, TabAlign>(alignment == null ? map.Remove(hwnd) : map.Add(hwnd, alignment.Value)));
        }

        public void setWindowAlignmentEdge(IntPtr hwnd, TabEdges.Edge edge) =>
            windowAlignmentEdge.set(new Map2<IntPtr, TabEdges.Edge>(windowAlignmentEdge.value.map.Add(hwnd, edge)));

        public FSharpOption<TabEdges.Edge> getWindowAlignmentEdge(IntPtr hwnd) => windowAlignmentEdge.value.map.TryFind(hwnd);

        public void setWindowPinned(IntPtr hwnd, bool pinned) =>
            windowPinned.set(pinned ? windowPinned.value.Add(hwnd) : windowPinned.value.Remove(hwnd));

        public void saveTabGroupsBeforeExit() => saveTabGroupsToSettings();

        public bool isDisabled => isDisabledCell.value;
        public bool isShuttingDown => inShutdown.value;
        public TabAppearanceInfo defaultTabAppearanceInfo => Appearances.standard;
        public TabAppearanceInfo lightMonoTabAppearanceInfo => Appearances.lightMono;
        public TabAppearanceInfo darkModeTabAppearanceInfo => Appearances.darkMode;
        public TabAppearanceInfo darkModeBlueTabAppearanceInfo => Appearances.darkModeBlue;
        public TabAppearanceInfo darkMonoTabAppearanceInfo => Appearances.darkMono;
        public TabAppearanceInfo darkMono2TabAppearanceInfo => Appearances.darkMono2;
        public TabAppearanceInfo darkMono3TabAppearanceInfo => Appearances.darkMono3;
        public TabAppearanceInfo nightHorizonTabAppearanceInfo => Appearances.nightHorizon;
        public TabAppearanceInfo darkRedFrameTabAppearanceInfo => Appearances.darkRedFrame;

        /// <summary>Ends the program's work when its message loop has ended: no more passes, the groups saved, the taskbar ids given back, the reader stopped.</summary>
        internal void shutdown()
        {
            inShutdown.set(true);
            foreach (Timer t in new[] { desktopPassTimer, periodicSaveTimer, titleSyncTimer, hotKeyRetryTimer }) t.Stop();
            saveTabGroupsBeforeExit();
            TaskbarAppId.release("exit");
            foreach (IDisposable hook in hooks) hook.Dispose();
            desktopReader.Stop();
        }
    }

    /// <summary>A settings change the program follows: run at startup, the hot keys, the taskbar grouping.</summary>
    [Serializable]
    internal sealed class SettingChanged : FSharpFunc<Tuple<string, object>, Unit>
    {
        public AppState @this;
        internal SettingChanged(AppState @this) { this.@this = @this; }

        public override Unit Invoke(Tuple<string, object> change)
        {
            switch (change.Item1)
            {
                case AppState.RunAtStartupKey:
                    new RunAtStartupUpdater(@this).Invoke(change.Item2);
                    break;
                case AppState.NextTabKey:
                case AppState.PrevTabKey:
                    new SyncHotKeysHandler(@this).Invoke(change.Item2);
                    break;
                case AppState.CtrlNumberKey:
                case AppState.AltNumberKey:
                    new SyncHotKeysOnChangeHandler(@this).Invoke(change.Item2);
                    break;
                case AppState.TaskbarGroupingKey:
                    bool enabled = @this.setting(AppState.TaskbarGroupingKey, false);
                    foreach (IGroup g in @this.groups) ((GroupInfo)g).group.taskbarOrderEnabled = enabled;
                    if (!enabled) TaskbarAppId.release("disable");
                    break;
            }
            return null;
        }
    }

    /// <summary>A WinEvent hook callback that hands on only the window the event is about.</summary>
    [Serializable]
    internal sealed class WindowEventProc : OptimizedClosures.FSharpFunc<IntPtr, int, IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>
    {
        public FSharpFunc<IntPtr, Unit> handler;
        internal WindowEventProc(FSharpFunc<IntPtr, Unit> handler) { this.handler = handler; }

        public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(IntPtr hook, int evt, IntPtr hwnd, IntPtr objectId, IntPtr childId)
        {
            FSharpFunc<IntPtr, Unit> h = handler;
            return FuncConvert.FromFunc<int, FSharpFunc<int, Unit>>(threadId => FuncConvert.FromFunc<int, Unit>(time => h.Invoke(hwnd)));
        }
    }

    /// <summary>The window the shell tells of its top-level windows (RegisterShellHookWindow).</summary>
    internal sealed class ShellHookWindow : NativeWindow
    {
        readonly FSharpFunc<Tuple<IntPtr, ShellEvent>, Unit> dispatch;
        readonly int message;

        internal ShellHookWindow(FSharpFunc<Tuple<IntPtr, ShellEvent>, Unit> dispatch)
        {
            this.dispatch = dispatch;
            CreateHandle(new CreateParams { Caption = "" });
            message = Win.RegisterWindowMessageW("SHELLHOOK");
            Win.RegisterShellHookWindow(Handle);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == message) dispatch.Invoke(Tuple.Create(m.LParam, (ShellEvent)(int)m.WParam.ToInt64()));
            else base.WndProc(ref m);
        }
    }

    /// <summary>The window the program's hot keys are registered on (WM_HOTKEY).</summary>
    internal sealed class HotKeyWindow : NativeWindow
    {
        readonly AppState state;

        internal HotKeyWindow(AppState state)
        {
            this.state = state;
            CreateHandle(new CreateParams { Caption = "" });
        }

        /// <summary>Keys with Alt, Control, Shift as RegisterHotKey's modifiers (MOD_ALT 1, MOD_CONTROL 2, MOD_SHIFT 4).</summary>
        internal bool register(int id, Keys keys) =>
            Win.RegisterHotKey(Handle, id, ((keys & Keys.Alt) != 0 ? 1 : 0) | ((keys & Keys.Control) != 0 ? 2 : 0) | ((keys & Keys.Shift) != 0 ? 4 : 0), (int)(keys & Keys.KeyCode));

        internal void unregister(int id) => Win.UnregisterHotKey(Handle, id);

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0312) state.onHotKey(m.WParam.ToInt32());
            else base.WndProc(ref m);
        }
    }

    /// <summary>The few user32 calls the start needs beyond the windows' own wrappers.</summary>
    internal static class Win
    {
        [DllImport("user32.dll")] internal static extern int GetWindowLongW(IntPtr hwnd, int index);
        [DllImport("user32.dll")] internal static extern IntPtr GetWindow(IntPtr hwnd, int cmd);
        [DllImport("user32.dll")] internal static extern int GetWindowTextLengthW(IntPtr hwnd);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetWindowTextW(IntPtr hwnd, System.Text.StringBuilder text, int max);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] internal static extern int RegisterWindowMessageW(string name);
        [DllImport("user32.dll")] internal static extern bool RegisterShellHookWindow(IntPtr hwnd);
        [DllImport("user32.dll")] internal static extern bool RegisterHotKey(IntPtr hwnd, int id, int modifiers, int vk);
        [DllImport("user32.dll")] internal static extern bool UnregisterHotKey(IntPtr hwnd, int id);

        internal static string text(IntPtr hwnd)
        {
            var text = new System.Text.StringBuilder(GetWindowTextLengthW(hwnd) + 1);
            GetWindowTextW(hwnd, text, text.Capacity);
            return text.ToString();
        }
    }
}
