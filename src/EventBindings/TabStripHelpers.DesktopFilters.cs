/*
 * Small F# function objects that TabStripDecorator hands to list, map and event helpers. They
 * build 32- and 16-pixel tab icon images with a per-window cache, filter a group's windows by
 * virtual-desktop presence, format window labels, choose which windows split off to other
 * desktops, and adapt curried callbacks to event delegates. Most capture their inputs (a desktop
 * snapshot, a decorator, a base desktop) in public fields when built, so each Invoke reads only
 * that captured state. The classes with a static Instance field carry no state and are shared.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings {
    internal static partial class TabStripHelpers {

        internal sealed partial class TabIconLoader : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.IntPtr,TabInfo>,Tuple<System.IntPtr,Tuple<System.Object,System.Object,Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>>>> {
			/// <summary>
			/// Reuses the cached images only when this window's cache entry holds the very same
			/// small and big icon objects (reference equality, not equal content); otherwise it
			/// rebuilds both images. The current icon objects are returned as the entry's keys, so
			/// the next call compares against what the tab shows now. updateGroupInfo builds the
			/// whole cache from these returned tuples, so windows no longer in the strip drop out
			/// of it.
			/// </summary>
			public override Tuple<System.IntPtr,Tuple<System.Object,System.Object,Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>>> Invoke(Tuple<System.IntPtr,TabInfo> tupledArg) {
				System.IntPtr hwnd = tupledArg.Item1;
				TabInfo info = tupledArg.Item2;
				object key = (object)info.smallIcon;
				object key1 = (object)info.bigIcon;
				Tuple<FSharpOption<Img>,FSharpOption<Img>> resolved;
				FSharpOption<Tuple<object,object,Tuple<FSharpOption<Img>,FSharpOption<Img>>>> cached = MapModule.TryFind<System.IntPtr,Tuple<object,object,Tuple<FSharpOption<Img>,FSharpOption<Img>>>>(hwnd, @this.tabIconCache);
				if (cached != null && object.ReferenceEquals(cached.Value.Item1, key) && object.ReferenceEquals(cached.Value.Item2, key1)) {
					resolved = cached.Value.Item3;
				}
				else {
					FSharpOption<Img> large;
					// Each image is built in its own try, so a failed conversion yields None for
					// that size only and never fails the group update.
					try {
						// When the big icon is the very SystemIcons.Application object, the small
						// icon is scaled up to 32 instead.
						System.Drawing.Icon source = object.ReferenceEquals((object)info.bigIcon, (object)System.Drawing.SystemIcons.Application) ? info.smallIcon : info.bigIcon;
						// ScaledIcon.at picks or scales the icon for 32 pixels, and the bitmap is
						// then resized to exactly 32x32.
						System.Drawing.Icon scaled = ScaledIcon.at(source, 32);
						large = FSharpOption<Img>.Some(new Img(scaled.ToBitmap()).resize(new Qualerel.Size(32, 32)));
					}
					catch (Exception) {
						large = null;
					}
					FSharpOption<Img> small;
					try {
						// The 16x16 image always comes from the small icon, whatever the large
						// path chose.
						small = FSharpOption<Img>.Some(new Img(info.smallIcon.ToBitmap()).resize(new Qualerel.Size(16, 16)));
					}
					catch (Exception) {
						small = null;
					}
					resolved = new Tuple<FSharpOption<Img>,FSharpOption<Img>>(large, small);
				}
				return new Tuple<System.IntPtr,Tuple<System.Object,System.Object,Tuple<FSharpOption<Img>,FSharpOption<Img>>>>(hwnd, new Tuple<System.Object,System.Object,Tuple<FSharpOption<Img>,FSharpOption<Img>>>(key, key1, resolved));
			}
        }
        [Serializable]
        internal sealed class CachedIconSelector : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.IntPtr, Tuple<System.Object,System.Object,Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>>, Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal CachedIconSelector() { }
			/// <summary>
			/// Drops the two icon keys of a cache entry and returns only its (large, small) image
			/// pair. The handle is unused; it is present because MapModule.Map passes key and
			/// value.
			/// </summary>
			public override Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>> Invoke(System.IntPtr hwnd, Tuple<System.Object,System.Object,Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>> tupledArg) {
				Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>> resolved = tupledArg.Item3;
				return resolved;
			}
            internal static readonly CachedIconSelector Instance = new CachedIconSelector();
        }
        [Serializable]
        internal sealed class ShouldKeepWindow : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Boolean> {
            /// <summary>
            /// The snapshot every call reads. It is captured once, so all windows in one filtering
            /// pass are judged against the same reading.
            /// </summary>
            public VirtualDesktopGroups.Live.Snapshot state;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ShouldKeepWindow(VirtualDesktopGroups.Live.Snapshot state) {
                this.state = state;
            }
            /// <summary>
            /// Keeps a window unless the snapshot reads it as Away. An Away window is still kept
            /// when its desktop is None, so only windows read as Away with a known desktop are
            /// dropped.
            /// </summary>
            public override Boolean Invoke(System.IntPtr hwnd) { VirtualDesktopGroups.WindowRead read = VirtualDesktopGroups.Live.read(state, hwnd); VirtualDesktopGroups.Presence presence = read.presenceValue; VirtualDesktopGroups.Presence away = VirtualDesktopGroups.Presence.Away; if (!presence.Equals(away, LanguagePrimitives.GenericEqualityComparer)) return true; return read.desktopValue == null; }
        }
        [Serializable]
        internal sealed class IsWindowHere : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Boolean> {
            public VirtualDesktopGroups.Live.Snapshot state;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IsWindowHere(VirtualDesktopGroups.Live.Snapshot state) {
                this.state = state;
            }
            /// <summary>
            /// True only for presence Here; every other presence fails. isOnCurrentDesktop requires
            /// at least one window to pass.
            /// </summary>
            public override Boolean Invoke(System.IntPtr hwnd) { VirtualDesktopGroups.Presence presence = VirtualDesktopGroups.Live.read(this.state, hwnd).presenceValue; VirtualDesktopGroups.Presence here = VirtualDesktopGroups.Presence.Here; return presence.Equals(here, LanguagePrimitives.GenericEqualityComparer); }
        }
        [Serializable]
        internal sealed class ShouldKeepWindowPair : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.IntPtr,System.String>,Boolean> {
            public VirtualDesktopGroups.Live.Snapshot state;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ShouldKeepWindowPair(VirtualDesktopGroups.Live.Snapshot state) {
                this.state = state;
            }
            /// <summary>
            /// The same rule as ShouldKeepWindow, applied to the handle of a (handle, title) pair.
            /// hereInfo filters the zipped windows and titles through it, which keeps the two lists
            /// aligned.
            /// </summary>
            public override Boolean Invoke(Tuple<System.IntPtr,System.String> tupledArg) { System.IntPtr hwnd = tupledArg.Item1; VirtualDesktopGroups.WindowRead read = VirtualDesktopGroups.Live.read(this.state, hwnd); VirtualDesktopGroups.Presence presence = read.presenceValue; VirtualDesktopGroups.Presence away = VirtualDesktopGroups.Presence.Away; if (!presence.Equals(away, LanguagePrimitives.GenericEqualityComparer)) return true; return read.desktopValue == null; }
        }
        [Serializable]
        internal sealed class LookupTabIcons : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.IntPtr,System.String>,Microsoft.FSharp.Core.FSharpOption<Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>>> {
            public TabGroupInfo info;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal LookupTabIcons(TabGroupInfo info) {
                this.info = info;
            }
            /// <summary>
            /// Looks the handle up in the captured group info's icon map; a window without an entry
            /// gives None. The title half of the pair is ignored.
            /// </summary>
            public override FSharpOption<Tuple<Microsoft.FSharp.Core.FSharpOption<Img>,Microsoft.FSharp.Core.FSharpOption<Img>>> Invoke(Tuple<System.IntPtr,System.String> tupledArg) { System.IntPtr hwnd = tupledArg.Item1; return MapModule.TryFind<System.IntPtr,Tuple<FSharpOption<Img>,FSharpOption<Img>>>(hwnd, this.info.icons); }
        }
        [Serializable]
        internal sealed class ExtractHandle : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.IntPtr,System.String>,System.IntPtr> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExtractHandle() { }
            /// <summary>
            /// Projects out the handle half of a (handle, title) pair; hereInfo uses it to rebuild
            /// the window list after filtering.
            /// </summary>
            public override System.IntPtr Invoke(Tuple<System.IntPtr,System.String> tupledArg) { System.IntPtr desired = tupledArg.Item1; return desired; }
            internal static readonly ExtractHandle Instance = new ExtractHandle();
        }
        [Serializable]
        internal sealed class ExtractTitle : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.IntPtr,System.String>,System.String> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExtractTitle() { }
            /// <summary>
            /// Projects out the title half; hereInfo uses it to rebuild the title list in the same
            /// order as the windows.
            /// </summary>
            public override System.String Invoke(Tuple<System.IntPtr,System.String> tupledArg) { System.String id = tupledArg.Item2; return id; }
            internal static readonly ExtractTitle Instance = new ExtractTitle();
        }
        [Serializable]
        internal sealed class FormatWindowLabel : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,System.String> {
            public VirtualDesktopGroups.Live.Snapshot state;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FormatWindowLabel(VirtualDesktopGroups.Live.Snapshot state) {
                this.state = state;
            }
            /// <summary>
            /// Builds "handle-in-hex:tag". No entry in resultsValue gives "unread". A status of 0
            /// gives the first 8 characters of the desktop Guid in its default hyphenated form,
            /// which is its first hex group. Any other status gives "hr=" and eight hex digits.
            /// Example: handle 0x1A2B with no entry gives "1A2B:unread", and status 5 gives
            /// "1A2B:hr=00000005".
            /// </summary>
            public override System.String Invoke(System.IntPtr hwnd) {
                string tag;
                FSharpOption<Tuple<System.Int32,System.Guid>> read = MapModule.TryFind<System.IntPtr,Tuple<System.Int32,System.Guid>>(hwnd, state.resultsValue);
                if (read == null) {
                    tag = "unread";
                }
                else if (read.Value.Item1 == 0) {
                    tag = read.Value.Item2.ToString(null, CultureInfo.InvariantCulture).Substring(0, 8);
                }
                else {
                    tag = PrintfModule.PrintFormatToStringThen<FSharpFunc<int,string>>(new PrintfFormat<FSharpFunc<int,string>,Unit,string,string,int>("hr=%08X")).Invoke(read.Value.Item1);
                }
                FSharpFunc<long,FSharpFunc<string,string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<long,FSharpFunc<string,string>>>(new PrintfFormat<FSharpFunc<long,FSharpFunc<string,string>>,Unit,string,string,Tuple<long,string>>("%X:%s"));
                // The handle is widened to Int64 for %X. The curried format is passed through
                // CurriedStringWrapper, and InvokeFast applies handle and tag in a single call.
                return FSharpFunc<long,string>.InvokeFast<string>(new CurriedStringWrapper(format), hwnd.ToInt64(), tag);
            }
        }
        [Serializable]
        internal sealed class CurriedStringWrapper : Microsoft.FSharp.Core.FSharpFunc<long,FSharpFunc<string,string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<long,FSharpFunc<string,string>> Inner;
            [DebuggerNonUserCode]
            internal CurriedStringWrapper(Microsoft.FSharp.Core.FSharpFunc<long,FSharpFunc<string,string>> clo1) {
                this.Inner = clo1;
            }
            /// <summary>
            /// Applies the first argument to the wrapped curried function and wraps the remaining
            /// one-argument function in a new StringFunctionWrapper, so each application returns a
            /// fresh wrapper.
            /// </summary>
            public override Microsoft.FSharp.Core.FSharpFunc<string,string> Invoke(long arg10) {
                Microsoft.FSharp.Core.FSharpFunc<string,string> inner = Inner.Invoke(arg10);
                return new StringFunctionWrapper(inner);

            }
        }
        [Serializable]
        internal sealed class StringFunctionWrapper : Microsoft.FSharp.Core.FSharpFunc<string,string> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<string,string> Inner;
            [DebuggerNonUserCode]
            internal StringFunctionWrapper(Microsoft.FSharp.Core.FSharpFunc<string,string> clo2) {
                this.Inner = clo2;
            }
            /// <summary>
            /// Forwards the string to the wrapped function and returns its result unchanged.
            /// </summary>
            public override string Invoke(string arg20) {
                return Inner.Invoke(arg20);
            }
        }
        [Serializable]
        internal sealed class WindowDesktopId : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,System.Guid> {
            public VirtualDesktopGroups.Live.Snapshot state;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal WindowDesktopId(VirtualDesktopGroups.Live.Snapshot state) {
                this.state = state;
            }
            /// <summary>
            /// The window's desktop in the snapshot. None gives Guid.Empty, so all windows with an
            /// unread desktop fall under one GroupBy key in reconcileVirtualDesktop.
            /// </summary>
            public override System.Guid Invoke(System.IntPtr hwnd) { FSharpOption<System.Guid> desktop = VirtualDesktopGroups.Live.read(this.state, hwnd).desktopValue; return OptionModule.DefaultValue<System.Guid>(Guid.Empty, desktop); }
        }
        [Serializable]
        internal sealed class WindowDesktopMatcher : Microsoft.FSharp.Core.FSharpFunc<Qualerel.VirtualDesktopIntegrity.WindowDesktop,Boolean> {
            public FSharpFunc<System.Guid,Boolean> desktop;
            public System.IntPtr hwnd;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal WindowDesktopMatcher(FSharpFunc<System.Guid,Boolean> desktop, System.IntPtr hwnd) {
                this.desktop = desktop;
                this.hwnd = hwnd;
            }
            /// <summary>
            /// Matches only an entry for exactly this window whose desktop also passes the captured
            /// predicate; both conditions must hold.
            /// </summary>
            public override Boolean Invoke(Qualerel.VirtualDesktopIntegrity.WindowDesktop w) { return w.hwnd == hwnd && desktop.Invoke(w.desktop); }
        }
        [Serializable]
        internal sealed class StrayWindowFilter : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Boolean> {
            /// <summary>
            /// strays are handles rejected outright. fresh lists the windows whose desktop was
            /// read, each paired with that desktop.
            /// </summary>
            public System.Guid baseDesktop;
            public FSharpList<System.IntPtr> strays;
            public FSharpList<Qualerel.VirtualDesktopIntegrity.WindowDesktop> fresh;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StrayWindowFilter(System.Guid baseDesktop, FSharpList<System.IntPtr> strays, FSharpList<Qualerel.VirtualDesktopIntegrity.WindowDesktop> fresh) {
                this.baseDesktop = baseDesktop;
                this.strays = strays;
                this.fresh = fresh;
            }
            /// <summary>
            /// A window listed in strays is rejected. Any other window is accepted only when
            /// ContainsWindowOnDesktop finds it in fresh with a desktop accepted by
            /// DesktopIdMatcher for baseDesktop.
            /// </summary>
            public override Boolean Invoke(System.IntPtr hwnd) {
                if (!TabStripHelpers.ListContains<System.IntPtr>(hwnd, strays))
                    return TabStripHelpers.ContainsWindowOnDesktop(fresh, new DesktopIdMatcher(baseDesktop), hwnd);
                return false;
            }
        }
        [Serializable]
        internal sealed class DesktopIdMatcher : Microsoft.FSharp.Core.FSharpFunc<System.Guid,Boolean>
        {
            public System.Guid baseDesktop;
            [DebuggerNonUserCode]
            internal DesktopIdMatcher(System.Guid baseDesktop) { this.baseDesktop = baseDesktop; }
            /// <summary>
            /// Plain Guid equality with the base desktop.
            /// </summary>
            public override bool Invoke(System.Guid id) {
                return id == baseDesktop;
            }
        }
        [Serializable]
        internal sealed class MayLeaveFilter : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Boolean> {
            /// <summary>
            /// baseDesktop is the desktop of the group's top window. shared is the snapshot's
            /// shared set, and fresh holds the windows whose desktop was read.
            /// </summary>
            public System.Guid baseDesktop;
            public VirtualDesktopGroups.Live.Snapshot state;
            public FSharpSet<System.IntPtr> shared;
            public FSharpList<Qualerel.VirtualDesktopIntegrity.WindowDesktop> fresh;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MayLeaveFilter(System.Guid baseDesktop, VirtualDesktopGroups.Live.Snapshot state, FSharpSet<System.IntPtr> shared, FSharpList<Qualerel.VirtualDesktopIntegrity.WindowDesktop> fresh) {
                this.baseDesktop = baseDesktop;
                this.state = state;
                this.shared = shared;
                this.fresh = fresh;
            }
            /// <summary>
            /// A window can leave only when fresh shows it on a desktop other than baseDesktop.
            /// Windows with no reading, or on the base desktop, stay. For the rest,
            /// VirtualDesktopGroups.mayLeave decides from two inputs: whether the window is in the
            /// shared set, and its presence.
            /// </summary>
            public override Boolean Invoke(System.IntPtr hwnd) {
                if (TabStripHelpers.ContainsWindowOnDesktop(fresh, new DesktopIdDiffers(baseDesktop), hwnd))
                    return VirtualDesktopGroups.mayLeave(shared.Contains(hwnd), VirtualDesktopGroups.Live.read(state, hwnd).presenceValue);
                return false;
            }
        }
        [Serializable]
        internal sealed class DesktopIdDiffers : Microsoft.FSharp.Core.FSharpFunc<System.Guid,Boolean>
        {
            public System.Guid baseDesktop;
            [DebuggerNonUserCode]
            internal DesktopIdDiffers(System.Guid baseDesktop) { this.baseDesktop = baseDesktop; }
            /// <summary>
            /// The inverse of DesktopIdMatcher: true for every desktop except the base.
            /// </summary>
            public override bool Invoke(System.Guid id) {
                return id != baseDesktop;
            }
        }

        [Serializable]
        internal sealed class ExtractTabHandle : Microsoft.FSharp.Core.FSharpFunc<Tab,System.IntPtr> {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ExtractTabHandle() { }
            public override System.IntPtr Invoke(Tab tab) {
                // The tab's window handle. updateGroupInfo and reconcileVirtualDesktop map the
                // strip's visual order through it to get the group's windows in order.
                return tab.item;
            }
            internal static readonly ExtractTabHandle Instance = new ExtractTabHandle();
        }
        [Serializable]
        internal sealed class HandleOrderFilter : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Boolean> {
            public FSharpList<System.IntPtr> Handles;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal HandleOrderFilter(FSharpList<System.IntPtr> hwnds) {
                this.Handles = hwnds;
            }
            /// <summary>
            /// True when ListContainsItem reports the handle in the captured list; this is a
            /// membership test.
            /// </summary>
            public override Boolean Invoke(System.IntPtr hwnd) { return TabStripHelpers.ListContainsItem<System.IntPtr>(hwnd, Handles); }
        }
        [Serializable]
        internal sealed class HandleMembershipFilter : Microsoft.FSharp.Core.FSharpFunc<IntPtr, bool>
        {
            public FSharpList<IntPtr> order;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal HandleMembershipFilter(FSharpList<IntPtr> order) {
                this.order = order;
            }
            public override bool Invoke(IntPtr hwnd) {
                // The negation of a membership test: true for handles not in order.
                return !TabStripHelpers.ListContainsValue<IntPtr>(hwnd, order);
            }
        }
        [Serializable]
        internal sealed class IsInSharedSet : Microsoft.FSharp.Core.FSharpFunc<IntPtr,Boolean>
        {
            public FSharpSet<IntPtr> several;
            [DebuggerNonUserCode]
            internal IsInSharedSet(FSharpSet<IntPtr> several) { this.several = several; }
            public override bool Invoke(IntPtr value) {
                // Membership in the captured set; it allocates nothing per call.
                return several.Contains(value);
            }
        }
        [Serializable]
        internal sealed class RemoveWindowTab : Microsoft.FSharp.Core.FSharpFunc<IntPtr,Unit> {
            public TabStripDecorator @this;
            /// <summary>
            /// Removes the window's tab from the strip and then the window from the group. It acts
            /// only while the group holds more than one window and the window is one of them, so
            /// the last window is never removed. The set is copied into a list only to count it.
            /// Example: with windows {a, b}, removing a proceeds; with {a} alone, nothing happens.
            /// </summary>
            public override Unit Invoke(IntPtr hwnd) {
                Set2<IntPtr> windows = @this.group.windows;
                List2<IntPtr> windowList = new List2<IntPtr>(FSharpOption<System.Collections.Generic.IEnumerable<System.IntPtr>>.Some(windows.@set.ToList()));
                if (windowList.listValue.Length > 1) {
                    windows = @this.group.windows;
                    if (windows.@set.Contains(hwnd)) {
                        @this.ts.removeTab(Tab.NewTab(hwnd));
                        @this.group.removeWindow(hwnd, null);
                    }
                }
                return null;
            }
        }
        [Serializable]
        internal sealed class DetachTabsHandler : Microsoft.FSharp.Core.FSharpFunc<Tuple<System.Guid,FSharpList<System.IntPtr>>,Unit>
        {
            public TabStripDecorator @this;
            public FSharpList<IntPtr> order;
            /// <summary>
            /// Receives one (desktop, windows) group from reconcileVirtualDesktop's GroupBy; the
            /// desktop key is not used. ReorderHandles is given the strip's whole order together
            /// with the group's windows. An empty result detaches nothing, one window goes to a
            /// group of its own, and two or more are detached together into one new group.
            /// </summary>
            public override Unit Invoke(Tuple<Guid,FSharpList<IntPtr>> tupledArg) {
                FSharpList<IntPtr> handles = tupledArg.Item2;
                FSharpList<IntPtr> keep = TabStripHelpers.ReorderHandles(order, handles);
                // TailOrNull is null only on the empty list. The second test is null only for a
                // one-element list: [a] has tail [], whose TailOrNull is null.
                if (keep.TailOrNull == null)
                    return null;
                if (keep.TailOrNull.TailOrNull == null) {
                    IntPtr hwnd = keep.HeadOrDefault;
                    @this.detachToOwnGroup(hwnd);
                    return null;
                }
                @this.detachTabsCommon(keep, TabStripHelpers.PlaceBoundsAction.Instance);
                return null;
            }
        }
        [Serializable]
        internal sealed class PlaceBoundsAction : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<MonitorScreen, Rect, FSharpFunc<Rect, Unit>, Unit>
        {
            [DebuggerNonUserCode]
            internal PlaceBoundsAction() { }
            /// <summary>
            /// Ignores the screen and calls place with the given bounds unchanged. In
            /// detachTabsCommon these are the first detached window's bounds, so the new group
            /// stands where that window stood.
            /// </summary>
            public override Unit Invoke(MonitorScreen screen, Rect bounds, FSharpFunc<Rect, Unit> place) {
                return place.Invoke(bounds);
            }
            internal static readonly PlaceBoundsAction Instance = new PlaceBoundsAction();
        }
        [Serializable]
        internal sealed class ClearEdgeGuardOrder : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Unit> {
            public TabStripDecorator @this;
            /// <summary>
            /// Clears the guard's remembered order before running the check. The handle argument is
            /// unused.
            /// </summary>
            public override Unit Invoke(System.IntPtr hwnd) {
                @this.topEdgeGuard.lastOrder = null;
                TabStripHelpers.CheckTopEdgeGuard(@this, null);
                return null;
            }
        }
        [Serializable]
        internal sealed class RefreshLayoutHandler : Microsoft.FSharp.Core.FSharpFunc<System.IntPtr,Unit>
        {
            public TabStripDecorator @this;
            /// <summary>
            /// Runs only the top edge guard check and leaves its remembered order in place. The
            /// handle is unused.
            /// </summary>
            public override Unit Invoke(System.IntPtr hwnd) {
                TabStripHelpers.CheckTopEdgeGuard(@this, null);
                return null;
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CallbackEventHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<System.Object,FSharpFunc<EventArgs,Unit>> callback;

            public CallbackEventHandler(Microsoft.FSharp.Core.FSharpFunc<System.Object,FSharpFunc<EventArgs,Unit>> callback)
            {
                this.callback = callback;
            }
            /// <summary>
            /// Adapts the curried F# callback to the (sender, EventArgs) shape of an event
            /// delegate. InvokeFast passes both arguments in one call instead of applying them one
            /// at a time.
            /// </summary>
            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        [Serializable]
        internal sealed class RefreshAfterChange : Microsoft.FSharp.Core.FSharpFunc<EventArgs,Unit>
        {
            public TabStripDecorator @this;
            /// <summary>
            /// Handles each tick of the decorator's one-second group-info timer; the event args are
            /// ignored. The steps run in this order: the group's entry and window margins are
            /// refreshed, the top edge guard is checked, then windows on other desktops may be
            /// detached, and titles are refreshed last, after any detaching.
            /// </summary>
            public override Unit Invoke(EventArgs args) {
                @this.updateGroupInfo();
                @this.group.refreshWindowMargins();
                TabStripHelpers.CheckTopEdgeGuard(@this, null);
                @this.reconcileVirtualDesktop();
                @this.group.refreshTitles();
                return null;
            }
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EventCallbackWrapper
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<System.Object,FSharpFunc<EventArgs,Unit>> callback;

            public EventCallbackWrapper(Microsoft.FSharp.Core.FSharpFunc<System.Object,FSharpFunc<EventArgs,Unit>> callback)
            {
                this.callback = callback;
            }
            /// <summary>
            /// The same adaptation as CallbackEventHandler: both delegate arguments are passed to
            /// the curried callback in one call.
            /// </summary>
            internal void Invoke(object delegateArg0, System.EventArgs delegateArg1) {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        [Serializable]
        internal sealed partial class TabStripEventHandler : Microsoft.FSharp.Core.FSharpFunc<EventArgs,Unit>
        {
            /// <summary>
            /// The decorator this handler acts for. The TabStripDecorator constructor sets it and
            /// subscribes the handler to a strip event through
            /// DragHandlerClosures.FormClosedSubscriber.
            /// </summary>
            public TabStripDecorator @this;
        }
    }
}
