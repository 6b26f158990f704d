/*
 * Routes window events for one tab-strip window group into the group's shared state.
 * CaptionDragState.Invoke handles one event for one handle. It updates the foreground, z-order,
 * minimize, move-size and placement state held on the WindowGroup, then triggers the snap-room
 * events. WinEventHookFactory builds one hook per event kind. It wraps WinEventDispatcher in
 * conflation and caption-drag throttling, and cloak events reach CloakStateHandler through
 * invokeAsync. The placement closures nest: FollowerPlacementWriter builds
 * TransitionlessPlacement, which runs MaximizedPlacementApplier. DpiUnawarePlacement runs
 * WorkspacePlacementWriter the same way. MaximizedFrameResolver returns the tuple shape that
 * FollowerPlacementWriter takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualerel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EventBindings
{
	internal static partial class StripCallbacks
	{
		internal sealed partial class CaptionDragState : FSharpFunc<Unit, Unit>
		{
			/// <summary>
			/// Handles the Event for the Handle in a fixed order. The bookkeeping before the
			/// desktopShown check runs for every event. The switch and the final snap-room trigger
			/// run only while the desktop is shown.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				// A location change drops a pending shared placement write for the handle only
				// once the handle has left the live shared set.
				if (Event == WinEvent.EVENT_OBJECT_LOCATIONCHANGE && @this.sharedPlacementWrites.ContainsKey(Handle) && !VirtualDesktopGroups.Live.shared().Contains(Handle))
				{
					@this.sharedPlacementWrites.Remove(Handle);
				}
				// Move-size start and minimize start or end always drop a pending shared placement
				// write, so none outlives a user move or minimize of that handle.
				if (Event == WinEvent.EVENT_SYSTEM_MOVESIZESTART || Event == WinEvent.EVENT_SYSTEM_MINIMIZESTART || Event == WinEvent.EVENT_SYSTEM_MINIMIZEEND)
				{
					@this.sharedPlacementWrites.Remove(Handle);
				}
				// This sits before the desktopShown check, so a member's minimize end clears the
				// group-minimized flag even while the desktop is hidden.
				if (Event == WinEvent.EVENT_SYSTEM_MINIMIZEEND && @this.windows.set.Contains(Handle))
				{
					@this.stripGroupMinimized = false;
				}
				// Computed from a fresh copy of the member set and the foreground recorded before
				// this event, because the foreground case below overwrites it.
				bool involvesForeground = VirtualDesktopGroups.stripForegroundInvolves(new FSharpSet<IntPtr>(new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(@this.windows.set.ToList())).listValue), @this.foreground, Handle);
				// Foreground events refresh the strip only when the group is involved. Any other
				// event refreshes it only for members. The reason passed is "member-show",
				// "member-reorder" or an empty string.
				if (Event == WinEvent.EVENT_SYSTEM_FOREGROUND && involvesForeground || (Event != WinEvent.EVENT_SYSTEM_FOREGROUND && @this.windows.set.Contains(Handle)))
				{
					WindowGroup windowGroup = @this;
					((Event == WinEvent.EVENT_OBJECT_SHOW) ? windowGroup : ((Event == WinEvent.EVENT_OBJECT_REORDER) ? windowGroup : windowGroup)).refreshStripState((Event == WinEvent.EVENT_OBJECT_SHOW) ? "member-show" : ((Event == WinEvent.EVENT_OBJECT_REORDER) ? "member-reorder" : ""));
				}
				// Margins are recomputed for members on these five events, but not during a
				// move-size unless this is its end, so dragging does not recompute them on every
				// step. The boolean result is discarded.
				if (@this.windows.set.Contains(Handle) && (Event == WinEvent.EVENT_OBJECT_LOCATIONCHANGE || Event == WinEvent.EVENT_OBJECT_SHOW || Event == WinEvent.EVENT_SYSTEM_MOVESIZEEND || Event == WinEvent.EVENT_SYSTEM_MINIMIZEEND || Event == WinEvent.EVENT_SYSTEM_FOREGROUND) && (!@this.inMoveSize.value || Event == WinEvent.EVENT_SYSTEM_MOVESIZEEND))
				{
					bool refreshed = @this.refreshWindowMargin(Handle);
				}
				// While the desktop is not shown, backgroundEvent receives the event instead and
				// nothing below runs.
				if (!@this.desktopShown)
				{
					@this.backgroundEvent(Handle, Event);
					return null;
				}
				switch (Event)
				{
				// The z-order is saved only when the group is involved, but the strip z-order is
				// repaired on every foreground change. Fullscreen and tab visibility update only
				// when a member becomes foreground.
				case WinEvent.EVENT_SYSTEM_FOREGROUND:
					@this.foreground = Handle;
					if (involvesForeground)
					{
						@this.saveZorder();
					}
					@this.repairStripZorder("foreground");
					@this.updateIsVisible();
					if (@this.windows.set.Contains(Handle))
					{
						@this.isFullscreenExport.update();
						@this.updateTabVisibility();
					}
					break;
				// Move-size start and end act only for the top window. At start the caption-drag
				// fallback is armed with fallbackPress before move-size state is entered. At end
				// it is enforced before that state is exited.
				case WinEvent.EVENT_SYSTEM_MOVESIZESTART:
					if (@this.isTop(Handle))
					{
						@this.beginCaptionDragFallback(Handle, fallbackPress);
						@this.onEnterMoveSize();
					}
					break;
				case WinEvent.EVENT_SYSTEM_MOVESIZEEND:
					if (@this.isTop(Handle))
					{
						@this.enforceCaptionDragFallback(Handle);
						@this.onExitMoveSize();
					}
					break;
				case WinEvent.EVENT_SYSTEM_MINIMIZESTART:
					// When consumeMinMaxEcho returns true, this minimize belongs to the group's
					// own min/max action and only visibility is updated. Otherwise a user minimize
					// of one member minimizes all members and passes setZorder the z-order as
					// moveToFront rearranges it for Handle.
					if (@this.windows.set.Contains(Handle))
					{
						if (@this.consumeMinMaxEcho(Handle, Event))
						{
							@this.updateIsVisible();
						}
						else
						{
							// Evaluated before minimizeAll, so the group is minimized only if some
							// member in the saved z-order is still restored. Flash suppression
							// lasts 3 seconds from now either way.
							bool anyRestored = ListModule.Exists<IntPtr>(new IsNotMinimizedPredicate(@this), @this.zorderCell.value.listValue);
							@this.suppressFlashUntil = DateTime.Now.AddSeconds(3.0);
							if (anyRestored)
							{
								@this.minimizeAll();
								@this.os.setZorder(List2Module.moveToFront<IntPtr>(@this.zorderCell.value, new HwndPredicate4(Handle)));
							}
							if (@this.taskbarOrderEnabled)
							{
								@this.requestTaskbarOrder(Handle, true);
							}
							@this.updateIsVisible();
						}
					}
					break;
				case WinEvent.EVENT_SYSTEM_MINIMIZEEND:
					// For a non-echo restore, the taskbar order is requested first. Then all
					// members are restored and Handle is brought to front, but only if any member
					// is still minimized.
					if (@this.windows.set.Contains(Handle))
					{
						@this.stripGroupMinimized = false;
						if (!@this.consumeMinMaxEcho(Handle, Event))
						{
							if (@this.taskbarOrderEnabled)
							{
								@this.requestTaskbarOrder(Handle, false);
							}
							bool anyMinimized = ListModule.Exists<IntPtr>(new IsMinimizedPredicate(@this), @this.zorderCell.value.listValue);
							@this.suppressFlashUntil = DateTime.Now.AddSeconds(3.0);
							if (anyMinimized)
							{
								@this.restoreAll();
								@this.bringRestoredToFront(Handle);
							}
						}
						// These run for echoes too: the foreground is re-read from the OS rather
						// than taken from Handle, and the restore front is reasserted.
						@this.updateIsVisible();
						@this.foreground = @this.os.foreground.hwnd;
						@this.reassertRestoreFront();
					}
					break;
				// Reorder events are not limited to members. Any reorder saves the z-order and
				// then repairs the strip order.
				case WinEvent.EVENT_OBJECT_REORDER:
					@this.saveZorder();
					@this.repairStripZorder("member-reorder");
					break;
				case WinEvent.EVENT_OBJECT_LOCATIONCHANGE:
					// For the top window the fallback is enforced on every location change. A drag
					// the OS reports as in move-size, with no start event seen, enters move-size
					// state here.
					if (@this.isTop(Handle))
					{
						@this.enforceCaptionDragFallback(Handle);
						if (!@this.inMoveSize.value)
						{
							Window window3 = @this.os.windowFromHwnd.Invoke(Handle);
							if (window3.isInMoveSize)
							{
								@this.onEnterMoveSize();
							}
							else
							{
								// A settled move or resize of the top window saves its placement,
								// refreshes the maximized, fullscreen and tab state, queues child
								// placement and fires the snap-room event with false.
								@this.saveTopWindowPlacement();
								@this.isMaximizedExport.update();
								@this.isFullscreenExport.update();
								@this.updateTabVisibility();
								@this.queueChildPlacement();
								@this.snapRoomEvent.Trigger(false);
							}
						}
						else
						{
							// During a move-size only the placement is saved. The rest waits for
							// the move-size end or a later settled location change.
							@this.saveTopWindowPlacement();
						}
					}
					else if (@this.windows.set.Contains(Handle) && !@this.inMoveSize.value && VirtualDesktopGroups.adoptsMoveOf(supersetMove: true, VirtualDesktopGroups.Live.shared().Contains(Handle), followControllerMove: false))
					{
						@this.followSharedWindow(Handle);
					}
					break;
				// The taskbar app id hears of every member rename, but tab info is refreshed only
				// outside move-size.
				case WinEvent.EVENT_OBJECT_NAMECHANGE:
					if (@this.windows.set.Contains(Handle))
					{
						TaskbarAppId.nameChanged(Handle);
					}
					if (@this.windows.set.Contains(Handle) && !@this.inMoveSize.value)
					{
						@this.setTabInfo(Handle);
					}
					break;
				}
				// Location changes are left out here, so dragging does not fire the snap-room
				// state event. It fires for members after a restore, show, foreground change or
				// move-size end.
				if (@this.windows.set.Contains(Handle) && (Event == WinEvent.EVENT_SYSTEM_MINIMIZEEND || Event == WinEvent.EVENT_OBJECT_SHOW || Event == WinEvent.EVENT_SYSTEM_FOREGROUND || Event == WinEvent.EVENT_SYSTEM_MOVESIZEEND))
				{
					@this.snapRoomStateEvent.Trigger(null);
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class IsNotMinimizedPredicate(WindowGroup @this) : FSharpFunc<IntPtr, bool>
		{
			public WindowGroup @this = @this;

			public override bool Invoke(IntPtr hwnd)
			{
				return !@this.os.windowFromHwnd.Invoke(hwnd).isMinimized;
			}
		}

		[Serializable]
		internal sealed class HwndPredicate4(IntPtr hwnd) : FSharpFunc<IntPtr, bool>
		{
			public IntPtr hwnd = hwnd;

			public override bool Invoke(IntPtr h)
			{
				return h == hwnd;
			}
		}

		[Serializable]
		internal sealed class IsMinimizedPredicate(WindowGroup @this) : FSharpFunc<IntPtr, bool>
		{
			public WindowGroup @this = @this;

			public override bool Invoke(IntPtr hwnd)
			{
				return @this.os.windowFromHwnd.Invoke(hwnd).isMinimized;
			}
		}

		[Serializable]
		internal sealed class DpiUnawarePlacement(IntPtr hwnd, OSWindowPlacement placement) : FSharpFunc<Unit, Unit>
		{
			public IntPtr hwnd = hwnd;

			public OSWindowPlacement placement = placement;

			public override Unit Invoke(Unit unitVar0)
			{
				return Dpi.withUnawareContext<Unit>(new WorkspacePlacementWriter(hwnd, placement));
			}
		}

		[Serializable]
		internal sealed class WorkspacePlacementWriter(IntPtr hwnd, OSWindowPlacement placement) : FSharpFunc<Unit, Unit>
		{
			public IntPtr hwnd = hwnd;

			public OSWindowPlacement placement = placement;

			public override Unit Invoke(Unit unitVar0)
			{
				// A showCmd of 3 is the maximized state, as in MaximizedFrameResolver. A refused
				// placement throws rather than returning silently.
				if (!KeyboardNative.PlaceWorkspaceWindowNoActivate(hwnd, placement.normalPosition.RECT, placement.showCmd == 3))
				{
					throw new InvalidOperationException("Workspace placement was refused.");
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class FrontWindowPredicate(IntPtr front) : FSharpFunc<IntPtr, bool>
		{
			public IntPtr front = front;

			public override bool Invoke(IntPtr h)
			{
				return h == front;
			}
		}

		[Serializable]
		internal sealed class GroupBoundsApplier(WindowGroup @this, Rect groupBounds) : FSharpFunc<IntPtr, Unit>
		{
			public WindowGroup @this = @this;

			public Rect groupBounds = groupBounds;

			public override Unit Invoke(IntPtr hwnd)
			{
				Window window = @this.os.windowFromHwnd.Invoke(hwnd);
				if (window.isWindow && !window.isMinimized && !window.isMaximized)
				{
					Rect target = @this.applyWindowMarginForWrite(hwnd, groupBounds);
					Rect current = window.bounds;
					if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Rect>(current, target))
					{
						@this.applyWindowBoundsWithDpiHandling(hwnd, target, null, null);
						if (@this.hasWindowMargin(hwnd))
						{
							@this.marginShrunkSizes.set(@this.marginShrunkSizes.value.Add(hwnd, new Tuple<int, int>(target.size.width, target.size.height)));
						}
					}
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class MaximizedFrameResolver(WindowGroup @this) : FSharpFunc<Tuple<Rect, OSWindowPlacement>, Tuple<Rect, bool, OSWindowPlacement>>
		{
			public WindowGroup @this = @this;

			public override Tuple<Rect, bool, OSWindowPlacement> Invoke(Tuple<Rect, OSWindowPlacement> tupledArg)
			{
				Rect rect = tupledArg.Item1;
				OSWindowPlacement placement = tupledArg.Item2;
				bool maximized = placement.showCmd == 3;
				return new Tuple<Rect, bool, OSWindowPlacement>(maximized ? OptionModule.DefaultValue<Rect>(rect, @this.maximizedFrameBounds) : rect, maximized, placement);
			}
		}

		[Serializable]
		internal sealed class FollowerPlacementWriter(WindowGroup @this, IntPtr hwnd) : FSharpFunc<Tuple<Rect, bool, OSWindowPlacement>, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public override Unit Invoke(Tuple<Rect, bool, OSWindowPlacement> tupledArg)
			{
				Rect rect = tupledArg.Item1;
				bool maximized = tupledArg.Item2;
				_ = tupledArg.Item3;
				if (rect.size.width <= 0 || rect.size.height <= 0)
				{
					return null;
				}
				Window window = @this.os.windowFromHwnd.Invoke(hwnd);
				Rect target = (maximized ? rect : @this.applyWindowMarginForWrite(hwnd, rect));
				@this.followerPlacements.Synchronous(hwnd, new TransitionlessPlacement(@this, hwnd, maximized, window, target));
				if (@this.hasWindowMargin(hwnd) && !maximized)
				{
					@this.marginShrunkSizes.set(@this.marginShrunkSizes.value.Add(hwnd, new Tuple<int, int>(target.size.width, target.size.height)));
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class TransitionlessPlacement(WindowGroup @this, IntPtr hwnd, bool maximized, Window window, Rect bounds) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public bool maximized = maximized;

			public Window window = window;

			public Rect bounds = bounds;

			public override Unit Invoke(Unit unitVar0)
			{
				@this.withoutTransitions(hwnd, new MaximizedPlacementApplier(@this, hwnd, maximized, window, bounds));
				return null;
			}
		}

		[Serializable]
		internal sealed class MaximizedPlacementApplier(WindowGroup @this, IntPtr hwnd, bool maximized, Window window, Rect bounds) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public bool maximized = maximized;

			public Window window = window;

			public Rect bounds = bounds;

			public override Unit Invoke(Unit unitVar0)
			{
				if (window.isMinimized)
				{
					window.showWindow(4);
				}
				if (!KeyboardNative.SetWindowMaximizedNoActivate(hwnd, maximized, bounds.RECT))
				{
					@this.applyWindowBoundsWithDpiHandling(hwnd, bounds, null, null);
				}
				else
				{
					@this.applyWindowBoundsWithDpiHandling(hwnd, bounds, null, null);
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class FrameMarginSeeder(WindowGroup @this, IntPtr hwnd) : FSharpFunc<FramePlacement.Prepared, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public override Unit Invoke(FramePlacement.Prepared value)
			{
				int windowDpi = (int)NativeWindowApi.GetDpiForWindow(hwnd);
				int clampedDpi = ((96 < windowDpi) ? windowDpi : 96);
				int dpi = clampedDpi;
				Tuple<int, int, int, int> insets = FramelessWindow.scaledInsets(dpi, false, @this.configuredInsets(hwnd));
				WindowFrameMargin.Cache cache = @this.frameMargins;
				IntPtr target = hwnd;
				int logicalDpi = dpi;
				Tuple<int, int, int, int> margins = value.marginFunc.Invoke(dpi);
				cache.Seed(target, logicalDpi, FramelessWindow.externalMargins(margins.Item1, margins.Item2, margins.Item3, margins.Item4, insets.Item1, insets.Item2, insets.Item3, insets.Item4));
				return null;
			}
		}

		[Serializable]
		internal sealed class WinEventHookFactory(WindowGroup @this, IntPtr hwnd, FSharpMap<WinEvent, TimeSpan> conflateIntervals, Window window) : FSharpFunc<WinEvent, IDisposable>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public FSharpMap<WinEvent, TimeSpan> conflateIntervals = conflateIntervals;

			public Window window = window;

			public override IDisposable Invoke(WinEvent evt)
			{
				FSharpFunc<Unit, Unit> dispatch = new WinEventDispatcher(@this, hwnd, evt);
				// TryFind gives null when the event has no conflation interval, so the dispatcher
				// is used unwrapped.
				FSharpOption<TimeSpan> interval = MapModule.TryFind<WinEvent, TimeSpan>(evt, conflateIntervals);
				FSharpFunc<Unit, Unit> handler;
				if (interval != null)
				{
					TimeSpan value = interval.Value;
					if (evt == WinEvent.EVENT_OBJECT_LOCATIONCHANGE)
					{
						FSharpFunc<Unit, Unit> throttled = Helper.conflateWithTrailing(value, dispatch);
						handler = new CaptionDragCorrectionThrottle(@this, hwnd, throttled);
					}
					else
					{
						handler = Helper.conflate(value, dispatch);
					}
				}
				else
				{
					handler = dispatch;
				}
				if (evt == WinEvent.EVENT_OBJECT_CLOAKED || evt == WinEvent.EVENT_OBJECT_UNCLOAKED)
				{
					return @this.os.setWinEventHook(evt, evt, new WinEventHookCallback(handler), 0, 0, FSharpOption<FSharpFunc<IntPtr, bool>>.Some(new HwndFilter(hwnd)), FSharpOption<IntPtr>.Some(hwnd));
				}
				if (evt == WinEvent.EVENT_OBJECT_SHOW)
				{
					// Separate from handler, this 50 ms trailing-conflated refresh lets a burst of
					// show events trigger one frame-margin refresh after the burst.
					FSharpFunc<Unit, Unit> refreshFrames = Helper.conflateWithTrailing(TimeSpan.FromMilliseconds(50.0), new ShowEventDeferral(@this, hwnd));
					return @this.os.setWinEventHook(WinEvent.EVENT_OBJECT_CREATE, WinEvent.EVENT_OBJECT_SHOW, new WinEventHookRegistration(hwnd, handler, refreshFrames), window.pid.value, 0, null, null);
				}
				return window.setWinEventHook(evt, handler);
			}
		}

		[Serializable]
		internal sealed class WinEventDispatcher(WindowGroup @this, IntPtr hwnd, WinEvent evt) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public WinEvent evt = evt;

			public override Unit Invoke(Unit unitVar0)
			{
				if (evt == WinEvent.EVENT_OBJECT_CLOAKED || evt == WinEvent.EVENT_OBJECT_UNCLOAKED)
				{
					@this.invokeAsync(new CloakStateHandler(@this, evt));
				}
				else
				{
					@this.main(hwnd, evt);
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class CloakStateHandler(WindowGroup @this, WinEvent evt) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public WinEvent evt = evt;

			public override Unit Invoke(Unit unitVar0)
			{
				FSharpList<IntPtr> handles = FSharpList<IntPtr>.Cons(@this.ts.hwnd, @this.ts.edgeHwnds);
				FSharpList<IntPtr> rest = handles.TailOrNull;
				while (rest != null)
				{
					IntPtr handle = handles.HeadOrDefault;
					TabGlassHost.cloakNotice(handle);
					handles = rest;
					rest = handles.TailOrNull;
				}
				@this.stripSwitchUntil = @this.stripClock.ElapsedMilliseconds + 1500;
				WindowGroup windowGroup = @this;
				((evt == WinEvent.EVENT_OBJECT_UNCLOAKED) ? windowGroup : windowGroup).repairStripZorder((evt == WinEvent.EVENT_OBJECT_UNCLOAKED) ? "uncloak" : "cloak");
				if (evt == WinEvent.EVENT_OBJECT_UNCLOAKED)
				{
					@this.snapRoomStateEvent.Trigger(null);
					return null;
				}
				return null;
			}
		}

		[Serializable]
		internal sealed class CaptionDragCorrectionThrottle(WindowGroup @this, IntPtr hwnd, FSharpFunc<Unit, Unit> throttled) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public FSharpFunc<Unit, Unit> throttled = throttled;

			public override Unit Invoke(Unit unitVar0)
			{
				if (@this.isCaptionDragFallbackArmedFor(hwnd) && !@this.fallbackCorrectionQueued)
				{
					@this.fallbackCorrectionQueued = true;
					@this.invokeAsync(new CaptionDragCorrection(@this, hwnd));
				}
				return throttled.Invoke(null);
			}
		}

		[Serializable]
		internal sealed class CaptionDragCorrection(WindowGroup @this, IntPtr hwnd) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public override Unit Invoke(Unit unitVar0)
			{
				@this.fallbackCorrectionQueued = false;
				@this.enforceCaptionDragFallback(hwnd);
				return null;
			}
		}

		[Serializable]
		internal sealed class WinEventHookCallback(FSharpFunc<Unit, Unit> handler) : OptimizedClosures.FSharpFunc<IntPtr, int, IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>
		{
			public FSharpFunc<Unit, Unit> handler = handler;

			public override FSharpFunc<int, FSharpFunc<int, Unit>> Invoke(IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId)
			{
				return new WinEventHookInvocation(handler, this, hook, eventType, hwnd, objectId, childId);
			}
		}

		[Serializable]
		internal sealed class WinEventHookInvocation(FSharpFunc<Unit, Unit> handler, WinEventHookCallback self, IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId) : OptimizedClosures.FSharpFunc<int, int, Unit>
		{
			public FSharpFunc<Unit, Unit> handler = handler;

			public WinEventHookCallback hookCallback = self;

			public IntPtr hook = hook;

			public int eventType = eventType;

			public IntPtr hwnd = hwnd;

			public IntPtr objectId = objectId;

			public IntPtr childId = childId;

			public override Unit Invoke(int threadId, int eventTime)
			{
				WinEventHookCallback callback = hookCallback;
				return callback.handler.Invoke(null);
			}
		}

		[Serializable]
		internal sealed class HwndFilter(IntPtr hwnd) : FSharpFunc<IntPtr, bool>
		{
			public IntPtr hwnd = hwnd;

			public override bool Invoke(IntPtr h)
			{
				return h == hwnd;
			}
		}

		[Serializable]
		internal sealed class ShowEventDeferral(WindowGroup @this, IntPtr hwnd) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public override Unit Invoke(Unit unitVar0)
			{
				@this.invokeAsync(new FrameMarginRefresh(@this, hwnd));
				return null;
			}
		}

		[Serializable]
		internal sealed class FrameMarginRefresh(WindowGroup @this, IntPtr hwnd) : FSharpFunc<Unit, Unit>
		{
			public WindowGroup @this = @this;

			public IntPtr hwnd = hwnd;

			public override Unit Invoke(Unit unitVar0)
			{
				if (@this.windows.set.Contains(hwnd))
				{
					@this.frameMargins.Invalidate(hwnd);
					bool refreshed = @this.refreshWindowMargin(hwnd);
				}
				return null;
			}
		}

		[Serializable]
		internal sealed partial class WinEventHookRegistration(IntPtr hwnd, FSharpFunc<Unit, Unit> handler, FSharpFunc<Unit, Unit> refreshFrames) : OptimizedClosures.FSharpFunc<IntPtr, int, IntPtr, IntPtr, IntPtr, FSharpFunc<int, FSharpFunc<int, Unit>>>
		{
			/// <summary>
			/// Holds the hwnd, conflated handler and 50 ms frame refresh that WinEventHookFactory
			/// passes to the CREATE-to-SHOW process hook.
			/// </summary>
			public IntPtr hwnd = hwnd;

			public FSharpFunc<Unit, Unit> handler = handler;

			public FSharpFunc<Unit, Unit> refreshFrames = refreshFrames;
		}
	}
}
