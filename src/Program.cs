/*
 * Part of the application state that keeps tab groups in step with Windows virtual desktops: it
 * finds the group that owns a window, picks restore targets for closed tabs, and decides whether a
 * new window may start a group on the current desktop. refreshDesktopStrips and desktopPass form
 * the periodic pass. The pass reads the current desktop, has VirtualDesktopGroups.decide rule each
 * group Shown or not, and pushes the result into each GroupInfo strip. It then asks desktopReader
 * for a new reading of every window of interest. The methods share the Live snapshot,
 * desktopReader's latest publication, pendingDesktopWindows, firstTabWaiters and several published
 * cells, and scheduleDesktopPass coalesces requests for another pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Collections;
using Qualerel;
using Keys = System.Windows.Forms.Keys;
using static Qualerel.VirtualDesktopGroups;
using Qualerel_Services = Qualerel.GlobalServices.Services;

public static partial class Program {
    public partial class AppState : IDesktopNotification, IProgram {

        /// <summary>
        /// Looks up the owning group in two passes over desktop.groups. A WindowGroupMatcher hit
        /// wins, and GroupHwndPredicate is tried only when no group matches it.
        /// </summary>
        public FSharpOption<IGroup> groupOfWindow(IntPtr hwnd) {
            AppState d = this;
            List2<IGroup> a = d.desktop.groups;
            FSharpOption<IGroup> b = ListModule.TryFind<IGroup>(new Program.WindowGroupMatcher(hwnd), a.listValue);
            if (b == null) {
            } else {
                FSharpOption<IGroup> c = b;
                return FSharpOption<IGroup>.Some(c.Value);
            }
            return ListModule.TryFind<IGroup>(new Program.GroupHwndPredicate(hwnd), a.listValue);
        }

        public FSharpList<IGroup> joinableGroups {
            get {
                AppState a = this;
                // Each group is paired with a Display by JoinableGroupProjection, and
                // VirtualDesktopGroups.joinable picks the groups from those pairs.
                return VirtualDesktopGroups.joinable<IGroup>(ListModule.Map<IGroup, Tuple<IGroup, Display>>(Program.JoinableGroupProjection.Instance, a.desktop.groups.listValue));
            }
        }

        internal FSharpOption<IGroup> closedInfoGroupForReturn(IntPtr hwnd, ClosedTabInfo info) {
            AppState a = this;
            // Whether hwnd is in the live snapshot's shared set, together with the group found for
            // the closed tab, decides through restoreInto whether that group is offered.
            // RestoreTargetGroup is passed as the selector.
            return VirtualDesktopGroups.restoreInto<IGroup>(Live.snapshot().sharedValue.Contains(hwnd), a.findGroupForClosedInfo(info), Program.RestoreTargetGroup.Instance);
        }

        internal void traceRestoreRetention(IntPtr hwnd, IntPtr token, int rank, string reason) {
            // Returns at once without using its arguments, so calls have no effect.
            return;
        }

        internal void traceRestoreTarget(IntPtr hwnd, ClosedTabInfo info, bool across, string reason) {
            // Returns at once without using its arguments, so calls have no effect.
            return;
        }

        internal FSharpOption<IGroup> closedInfoGroupForRestore(IntPtr hwnd, ClosedTabInfo info) {
            AppState f = this;
            FSharpOption<IGroup> a = f.findGroupForClosedInfo(info);
            bool b = Live.snapshot().sharedValue.Contains(hwnd);
            // Same inputs as closedInfoGroupForReturn but with RestoreTargetGroupDefault as the
            // selector. The branches below inspect the found group, yet every path returns this c
            // unchanged.
            FSharpOption<IGroup> c = VirtualDesktopGroups.restoreInto<IGroup>(b, a, Program.RestoreTargetGroupDefault.Instance);
            FSharpOption<IGroup> d;
            IGroup e;
            if (a != null) {
                d = a;
                if (c != null) {
                    return c;
                }
                e = d.Value;
                if (e.isDesktopShown) {
                    return c;
                }
            } else {
                return c;
            }

            e = d.Value;
            return c;
        }

        /// <summary>
        /// Each entry pairs a group with its saved window handles. The result is a curried
        /// predicate (int, hwnd) built from per-handle placements, plus the set of handles that
        /// SavedMembersFilter keeps.
        /// </summary>
        internal Tuple<FSharpFunc<int, FSharpFunc<IntPtr, bool>>, FSharpSet<IntPtr>> savedMembers(FSharpList<Tuple<IGroup, FSharpList<IntPtr>>> groups) {
            FSharpSet<IntPtr> a = Live.shared();
            Program.GroupSavedTabsSelector g = Program.GroupSavedTabsSelector.Instance;
            Program.GroupIdentityKey h = Program.GroupIdentityKey.Instance;
            FSharpMap<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>> b;
            // MapIndexed hands IndexedTabGroupMapping each entry's zero-based position, so every
            // handle gets tagged with an (int, Guid option) pair derived from its entry.
            FSharpList<FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>> c = ListModule.MapIndexed<Tuple<IGroup, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>>(Program.IndexedTabGroupMapping.Instance, groups);
            // The pairs are flattened and grouped by handle. A handle saved under entries 0 and 2
            // ends up with one map key holding both tagged pairs, so duplicates across groups
            // merge rather than overwrite.
            b = MapModule.OfList<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>>(ListModule.Map<Tuple<IntPtr, FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>>, Tuple<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>>>(g, ListModule.GroupBy<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>, IntPtr>(h, ListModule.Concat<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>(c))));
            // PlacementSelector turns each handle's tag list into (int list, bool), using the live
            // shared set captured at the start.
            FSharpMap<IntPtr, Tuple<FSharpList<int>, bool>> d = MapModule.Map<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>, Tuple<FSharpList<int>, bool>>(new Program.PlacementSelector(a), b);
            FSharpFunc<int, FSharpFunc<IntPtr, bool>> e = new Program.SavedMembersPredicate(d);
            FSharpFunc<int, FSharpFunc<IntPtr, bool>> i = e;
            // Only handles passing SavedMembersFilter go into the returned set. The predicate
            // still covers every handle in d.
            FSharpList<IntPtr> f = ListModule.Map<Tuple<IntPtr, Tuple<FSharpList<int>, bool>>, IntPtr>(Program.HandleSelector.Instance, MapModule.ToList<IntPtr, Tuple<FSharpList<int>, bool>>(MapModule.Filter<IntPtr, Tuple<FSharpList<int>, bool>>(Program.SavedMembersFilter.Instance, d)));
            return new Tuple<FSharpFunc<int, FSharpFunc<IntPtr, bool>>, FSharpSet<IntPtr>>(i, new FSharpSet<IntPtr>(f));
        }

        /// <summary>
        /// Does nothing unless canReadDesktops holds, so a disabled, shutting-down or restoring
        /// state never touches strips.
        /// </summary>
        internal void refreshDesktopStrips(FSharpOption<uint> noticeTick) {
            AppState bb = this;
            if (bb.canReadDesktops) {
                FSharpList<IGroup> a = bb.desktop.groups.listValue;
                Live.Snapshot b = Live.snapshot();
                Guid c = Guid.Empty;
                // A direct read of the current desktop id is preferred, and the snapshot's
                // currentValue is used only when that read fails.
                bool d = DesktopIdReader.TryReadCurrentDesktopId(out c);
                FSharpOption<Guid> at;
                if (d) {
                    at = FSharpOption<Guid>.Some(c);
                }else {
                    at = b.currentValue;
                }
                FSharpOption<Guid> e = at;
                FSharpOption<Guid> f, g, h;
                Guid i, j;
                FSharpOption<Live.PredictionRequest> k;
                // Change tracking runs only for direct reads, so a snapshot fallback never updates
                // observedStripDesktop.
                if (d) {
                    f = observedStripDesktop;
                    if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(e, f)) {
                        // The previous desktop is the snapshot's current id, or else the last
                        // observed one. Example: observed A, direct read B, snapshot still A gives
                        // f = A, which differs from B, so a prediction is requested for B. If the
                        // snapshot already says B, no request is made, though observedStripDesktop
                        // still becomes B.
                        f = OptionModule.OrElse<Guid>(b.currentValue, observedStripDesktop);
                        observedStripDesktop = e;
                        if (f != null) {
                            g = f;
                            if (e != null) {
                                h = e;
                                i = g.Value;
                                j = h.Value;
                                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(i, j)) {
                                    i = g.Value;
                                    j = h.Value;
                                    k = Live.requestPrediction(j, "registry", IntPtr.Zero);
                                }
                            }
                        }
                    }
                }
                // Distinct handles of all groups; a window in two groups is read once.
                FSharpList<IntPtr> l = ListModule.Distinct<IntPtr>(ListModule.Collect<IGroup, IntPtr>(Program.GroupWindowCollector.Instance, a));
                // True only when a reader publication exists and NotPendingFilter accepts it.
                bool m = OptionModule.Exists<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>>(Program.NotPendingFilter.Instance, desktopReader.Latest);
                FSharpMap<IntPtr, WindowRead> n = MapModule.OfList<IntPtr, WindowRead>(ListModule.Map<IntPtr, Tuple<IntPtr, WindowRead>>(new Program.WindowReadBuilder(this, b, e, m), l));
                // States are built by position over the same list a, because each decision's
                // indexValue is used below to index back into a.
                FSharpList<GroupState> o = ListModule.MapIndexed<IGroup, GroupState>(Program.GroupStateBuilder.Instance, a);
                FSharpList<GroupDecision> p = VirtualDesktopGroups.decide(new Desktops(e, b.desktopsValue), n, b.sharedValue, o);
                StripView q = new StripView(e, MapModule.Map<IntPtr, WindowRead, Presence>(Program.PresenceSelector.Instance, n), null);
                FSharpList<GroupDecision> r = p;
                FSharpList<GroupDecision> s = r.TailOrNull;
                // Standard F# list walk: the empty-list node has a null TailOrNull, so the body
                // runs once per decision.
                while (s != null) {
                    GroupDecision t = r.HeadOrDefault;
                    bool u;
                    Display v = t.displayValue;
                    Display w = Display.Shown;
                    u = v.Equals(w, LanguagePrimitives.GenericEqualityComparer);
                    IGroup x = a[t.indexValue];
                    List2<IntPtr> y;
                    // Tab state is published to every window only when a group turns Shown while
                    // not already flagged isDesktopShown, which avoids republishing on every pass.
                    if (u && !x.isDesktopShown) {
                        y = x.windows;
                        ListModule.Iterate<IntPtr>(new Program.MultiGroupTabPublisher(this, a, x), y.listValue);
                    }
                    GroupInfo z = (object)x as GroupInfo;
                    if (z != null) {
                        GroupInfo @as = z;
                        // Only GroupInfo groups have a strip to update; other IGroup
                        // implementations are skipped.
                        @as.applyStripDesktop(u, q);
                    }
                    r = s;
                    s = r.TailOrNull;
                }
                return;
            }
        }

        /// <summary>
        /// Coalesces bursts: while desktopPassPending is set, further calls are ignored and only
        /// one pass is posted after delayMs. The flag is not cleared here, and the returned cancel
        /// handle is discarded.
        /// </summary>
        internal void scheduleDesktopPass(int delayMs) {
            if (!desktopPassPending) {
                desktopPassPending = true; 
                IDisposable a = ThreadHelper.cancelablePostBack(delayMs, new Program.DesktopPassResumer(this));
            }
        }

        /// <summary>
        /// Mirrors a window's pin state, explicit alignment and three colors from group g into
        /// shared cells. Each cell gets a new wrapper around an updated immutable set or map.
        /// </summary>
        internal void publishTabState(IGroup g, IntPtr hwnd) {
            if (g.isPinnedThreadSafe(hwnd)) {
                Cell<Set2<IntPtr>> cell = windowPinned;
                Set2<IntPtr> set2 = windowPinned.value;
                // Adding an existing handle or removing an absent one leaves the set unchanged, so
                // repeated calls are harmless.
                cell.@set(new Set2<IntPtr>(set2.@set.Add(hwnd)));
            } else {
                Cell<Set2<IntPtr>> cell = windowPinned;
                Set2<IntPtr> set2 = windowPinned.value;
                cell.@set(new Set2<IntPtr>(set2.@set.Remove(hwnd)));
            }
            FSharpOption<TabAlign> b = g.explicitTabAlign(hwnd);
            FSharpOption<TabAlign> c;
            TabAlign d;
            Cell<Map2<IntPtr, TabAlign>> cell2;
            Map2<IntPtr, TabAlign> map;
            if (b == null) {
                cell2 = windowAlignment;
                map = windowAlignment.value;
                // With no explicit alignment the entry is removed, so readers fall back to
                // whatever default they apply instead of a stale value.
                cell2.@set(new Map2<IntPtr, TabAlign>(map.map.Remove(hwnd)));
            } else {
                c = b;
                d = c.Value;
                cell2 = windowAlignment;
                map = windowAlignment.value;
                // F# Map.Add replaces an existing key, so a changed alignment overwrites the old
                // one.
                cell2.@set(new Map2<IntPtr, TabAlign>(map.map.Add(hwnd, d)));
            }
            Program.publishWindowColor(hwnd, new Program.FillColorSelector(g), windowFillColor);
            Program.publishWindowColor(hwnd, new Program.ThreadSafeUnderlineColorGetter(g), windowUnderlineColor);
            Program.publishWindowColor(hwnd, new Program.BorderColorSelector(g), windowBorderColor);
        }

        internal void makeDesktopGroup(IGroup source, FSharpList<IntPtr> members, Guid desktop) {
            Live.Snapshot live = Live.snapshot();
            // Drops members that DuplicateChecker rejects against the snapshot, and no group is
            // created when none remain.
            FSharpList<IntPtr> members2 = ListModule.Filter<IntPtr>(new Program.DuplicateChecker(live), members);
            if (members2.TailOrNull != null) {
                IGroup iGroup = Qualerel_Services.@get<IDesktop>().createGroup();
                // The new group is homed on the target desktop and copies source's tab position,
                // snap margin and position lock.
                iGroup.desktopHome = FSharpOption<Guid>.Some(desktop);

                iGroup.perGroupTabPositionValue = source.perGroupTabPositionValue;
                iGroup.snapTabHeightMargin = source.snapTabHeightMargin;
                iGroup.lockWindowPosition = source.lockWindowPosition;
                
                FSharpList<IntPtr> source2 = members2;
                FSharpList<IntPtr> tailOrNull = source2.TailOrNull;
                while (tailOrNull != null) {
                    IntPtr headOrDefault = source2.HeadOrDefault;
                    // Tab state is published from source, not the new group, so duplicated windows
                    // keep source's pin, alignment and colors.
                    publishTabState(source, headOrDefault);
                    // A fresh snapshot is taken per window, so each add is checked against current
                    // state rather than the one from the start.
                    Live.Snapshot live2 = Live.snapshot();
                    if (Live.mayDuplicate(live2, headOrDefault)) {
                        iGroup.addWindowUnplaced(headOrDefault);
                    }
                    source2 = tailOrNull;
                    tailOrNull = source2.TailOrNull;
                }
            }
        }

        internal void moveDesktopGroup(IGroup source, FSharpList<IntPtr> members, Guid desktop) {
            Live.Snapshot live = Live.snapshot();
            FSharpOption<Guid> desktopHome = source.desktopHome;
            FSharpList<IntPtr> members2 = ListModule.Filter<IntPtr>(new Program.DesktopMoveFilter(live, desktopHome), members);
            // Moves start only for a live GroupInfo with at least one eligible member and no
            // transfer already pending. desktopTransferPending is what blocks a second concurrent
            // move.
            if (source is GroupInfo gi
                    && members2.TailOrNull != null
                    && !gi.isExited
                    && !desktopTransferPending) {
                GroupInfo gi2 = gi;
                // Settings are captured before the windows are handled so the deferred move can
                // recreate them on the destination.
                string text = source.perGroupTabPositionValue;
                bool flag = source.snapTabHeightMargin;
                bool flag2 = source.lockWindowPosition;
                ListModule.Iterate<IntPtr>(new Program.MoveWindowAction(this, source), members2);
                Qualerel.IProgram program = this;
                // Monitoring is suspended and its generation recorded before the action is queued,
                // so GroupMoveAction receives the generation in effect when the move began.
                program.suspendTabMonitoring();
                int gen = tabMonitoringSuspendGeneration;
                desktopTransferPending = true;
                gi2.invokeGroup.Invoke(new Program.GroupMoveAction(this, desktop, desktopHome, members2, gi2, text, flag, flag2, program, gen));
            }
        }

        /// <summary>
        /// For a grouped window the answer is simply whether it is on the current desktop.
        /// Otherwise firstTabDecision weighs how long the window has waited against the latest
        /// reader data.
        /// </summary>
        internal bool canAddFirstTab(IntPtr hwnd) {
            AppState state = this;
            long num = state.monotonic.ElapsedMilliseconds;
            if (state.isInGroup(hwnd)) {
                return state.isOnDesktopFromReader(hwnd);
            } else {
                // Time the window has waited so far, measured against the monotonic clock sampled
                // above.
                long num2 = state.firstTabWaiters.Elapsed(hwnd, num);
                bool flag = state.pendingDesktopWindows.Add(hwnd);
                FSharpOption<VirtualDesktopReader.Reading> fSharpOption;
                {
                    FSharpOption<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>> option = state.desktopReader.Latest;
                    fSharpOption = OptionModule.Filter<VirtualDesktopReader.Reading>
                     (Program.ReadingFilter.Instance, OptionModule.Map<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>, VirtualDesktopReader.Reading>(
                        Program.ReadingProjection.Instance, option));
                }
                // Treated as pending when no usable reading exists, so the decision leans toward
                // waiting.
                flag = OptionModule.DefaultValue<bool>(
                    true, OptionModule.Map<VirtualDesktopReader.Reading, bool>(Program.PendingFilter.Instance, fSharpOption));
                FSharpOption<WindowRead> option2 = OptionModule.Bind<VirtualDesktopReader.Reading, WindowRead>
                     (new Program.WindowReadBinder(hwnd), fSharpOption);
                FSharpOption<bool> fSharpOption2 = OptionModule.Flatten<bool>(
                    OptionModule.Bind<VirtualDesktopReader.Reading, FSharpOption<bool>>(new Program.PresenceBinder(hwnd), fSharpOption));
                FSharpOption<int> fSharpOption3 = OptionModule.Flatten<int>(
                    OptionModule.Bind<VirtualDesktopReader.Reading, FSharpOption<int>>(new Program.WindowIndexBinder(hwnd), fSharpOption));
                Live.Snapshot live = Live.snapshot();
                FSharpOption<Guid> option3;
                FSharpOption<VirtualDesktopReader.Reading> option4;
                VirtualDesktopReader.Reading reading;
                FSharpOption<Guid> desktopId = null;
                if (fSharpOption != null) {
                    option4 = fSharpOption;
                    reading = option4.Value;
                    // The snapshot's current desktop is trusted only when its readAt equals the
                    // reading's timestamp, meaning both describe the same read. Otherwise the
                    // current desktop is left as None.
                    if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<DateTime>(reading.readAtValue, live.readAtValue)) {
                        desktopId = live.currentValue;
                    }
                }
                option3 = desktopId;
                FSharpOption<Guid> fSharpOption4 = OptionModule.Bind<WindowRead, Guid>(Program.WindowDesktopSelector.Instance, option2);
                FSharpOption<bool> fSharpOption5 = VirtualDesktopReader.firstTabDecision(num2, flag, option3, fSharpOption4, fSharpOption2, fSharpOption3, option2 != null);
                // None means undecided: a pass is scheduled in 15 ms and the window is refused for
                // now. A later call may accept it once newer data arrives.
                if (fSharpOption5 == null) {
                    state.scheduleDesktopPass(15);
                    return false;
                } else {
                    FSharpOption<bool> option5 = fSharpOption5;
                    bool flag2 = option5.Value;
                    VirtualDesktopReader.FirstTabWaiters waitingWindows = state.firstTabWaiters;
                    FSharpMap<IntPtr, long> waiting = waitingWindows.waiting;
                    // Once decided, the window stops being a first-tab waiter, whichever way the
                    // decision went.
                    waitingWindows.waiting = waiting.Remove(hwnd);
                    return flag2;
                }
            }
        }

        internal bool isOnDesktopFromReader(IntPtr hwnd) {
            // Registers the window so the next desktopPass includes it in its reader request.
            bool flag = pendingDesktopWindows.Add(hwnd);
            FSharpOption<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>> latest = desktopReader.Latest;
            FSharpOption<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>> option;
            VirtualDesktopReader.Publication<VirtualDesktopReader.Reading> value;
            if (latest != null) {
                option = latest;
                value = option.Value;
                // When the reader reports desktops as unsupported, every window counts as present.
                if (!value.payloadValue.supportedValue) {
                    value = option.Value;
                    return true;
                }
            }
            Live.Snapshot live = Live.snapshot();
            if (Live.isHere(live, hwnd)) {
                return true;
            }
            // Away is believed only from a fresh snapshot. Otherwise checkWindowDesktop makes the
            // final check directly.
            if (Live.isFresh(live)) {
                Presence presence = Live.read(live, hwnd).presenceValue;
                Presence presence2 = Presence.Away;
                if (presence.Equals(presence2, LanguagePrimitives.GenericEqualityComparer)) {
                    return false;
                }
            }
            return Program.checkWindowDesktop(this, hwnd, null);
        }

        /// <summary>
        /// Desktop work is allowed only when all six blocking states are clear: disabled, shutdown,
        /// session end, restore in progress, restore pending at startup, and reader stopped.
        /// </summary>
        internal bool canReadDesktops {
            get {
                return !isDisabledCell.value
                    && !inShutdown.value
                    && !inSessionEnd.value
                    && !isRestoringTabGroups.value
                    && !needsRestoreOnStartup.value
                    && !desktopReader.IsStopped;
            }
        }

        public void desktopPass() {
            AppState c = this;
            if (c.canReadDesktops) {
                // Waiters whose wait has run out. App windows are refreshed once before any are
                // handed to FirstTabExpiredHandler.
                FSharpList<IntPtr> a = c.firstTabWaiters.Expired(c.monotonic.ElapsedMilliseconds);
                VirtualDesktopReader.FirstTabWaiters b;
                if (a.TailOrNull != null) {
                    c.updateAppWindows();
                    b = firstTabWaiters;
                    ListModule.Iterate<IntPtr>(new Program.FirstTabExpiredHandler(b), a);
                }
                c.refreshDesktopStrips(null);
                FSharpList<IntPtr> c2 = ListModule.Collect<IGroup, IntPtr>(Program.GroupWindowList.Instance, c.desktop.groups.listValue);
                FSharpSet<IntPtr> fSharpSet = new FSharpSet<IntPtr>(c2);
                // The request covers group windows plus pending, waiting and first-tab windows,
                // with duplicates removed by the set union. The first argument stays limited to
                // group windows.
                c2 = SetModule.ToList<IntPtr>(SetModule.UnionMany<IntPtr>(FSharpList<FSharpSet<IntPtr>>.Cons(fSharpSet, FSharpList<FSharpSet<IntPtr>>.Cons(
                    new FSharpSet<IntPtr>(pendingDesktopWindows), FSharpList<FSharpSet<IntPtr>>.Cons(c.waitingDesktopWindows.waiting, FSharpList<FSharpSet<IntPtr>>.Cons(c.firstTabWaiters.Windows, FSharpList<FSharpSet<IntPtr>>.Empty))))));
                // pendingDesktopWindows is cleared only when the reader accepts the request. On
                // refusal those windows carry over to the next pass.
                if (desktopReader.Request(new VirtualDesktopReader.Request(fSharpSet, c2))) {
                    pendingDesktopWindows.Clear();
                }
            }
        }
    }
}
