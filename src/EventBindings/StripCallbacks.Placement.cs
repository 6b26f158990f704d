/*
 * Holds F# function objects, each capturing a WindowGroup and some arguments, that the group
 * passes as deferred steps to calls such as followerPlacements.Synchronous, withoutTransitions,
 * invoker.asyncInvoke and ts.withContentSource. The largest, MaximizedMoveAction, moves a
 * maximized group from one work area to another. It computes the frame overhang and the visible
 * restored bounds, then runs one TargetAreaMoveStep per qualifying member in z-order, and all of
 * those steps share one anchor reference. Two margin functions map a dpi to a four-side margin
 * tuple: one combines sticky and scaled insets, the other falls back to a cached non-client
 * margin. The min/max steps add entries to pendingMinMaxEchoes before the show or placement call
 * that should produce the matching event, and remove them when that call fails.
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
        internal sealed partial class StickyMarginInsetsReader : FSharpFunc<int, Tuple<int, int, int, int>>
        {
            /// <summary>
            /// Builds the margin for a given dpi by adding two four-side tuples through
            /// combineMargins. The first is the sticky margin read for that dpi from sample. The
            /// second is the insets scaled for the chosen dpi, with false passed to scaledInsets.
            /// </summary>
            public override Tuple<int, int, int, int> Invoke(int dpi)
            {
                // Each call reads the sticky margin again, so the result follows the dpi passed in
                // rather than a value computed once.
                Tuple<int, int, int, int> sticky = WindowFrameMargin.readSticky(dpi, sample);
                // On the window's own monitor the insets are scaled at the window's dpi.
                int insetDpi = monitorDpi == dpi ? windowDpi : dpi;
                // Example: with monitorDpi 144, windowDpi 120 and dpi 144, the insets are scaled
                // at 120. With dpi 96 they are scaled at 96.
                Tuple<int, int, int, int> scaled = FramelessWindow.scaledInsets(insetDpi, false, insets);
                return FramelessWindow.combineMargins(
                    sticky.Item1, sticky.Item2, sticky.Item3, sticky.Item4,
                    scaled.Item1, scaled.Item2, scaled.Item3, scaled.Item4);
            }
        }

        /// <summary>
        /// Wraps a configured dpi-to-margin function and uses the cached margin only when the
        /// configured one gives zero on every side.
        /// </summary>
        [Serializable]
        internal sealed class FallbackMarginScaler : FSharpFunc<int, Tuple<int, int, int, int>>
        {
            /// <summary>
            /// Function that produces the margin normally used for a dpi; it is asked first on
            /// every call.
            /// </summary>
            public FSharpFunc<int, Tuple<int, int, int, int>> configured;
            /// <summary>
            /// Optional pair of the dpi the margin was measured at and the non-client margin
            /// itself. A null value is F#'s None and disables the fallback.
            /// </summary>
            public FSharpOption<Tuple<int, WindowFrameMargin.Margin>> cached;

            internal FallbackMarginScaler(FSharpFunc<int, Tuple<int, int, int, int>> configured, FSharpOption<Tuple<int, WindowFrameMargin.Margin>> cached)
            {
                this.configured = configured;
                this.cached = cached;
            }

            public override Tuple<int, int, int, int> Invoke(int dpi)
            {
                // The configured result decides the path. A tuple such as (0,0,5,0) has one
                // non-zero side and is returned unchanged.
                Tuple<int, int, int, int> margin = configured.Invoke(dpi);
                bool isZero = margin.Item1 == 0 && margin.Item2 == 0 && margin.Item3 == 0 && margin.Item4 == 0;
                if (!isZero)
                {
                    return margin;
                }
                // With all four sides zero and no cached margin, the zero tuple itself is
                // returned.
                if (cached == null)
                {
                    return margin;
                }
                // Scale the cached non-client margin from its dpi to this dpi, then negate it
                // so a child's outer bounds meet the slot's non-client edges.
                int cachedDpi = cached.Value.Item1;
                WindowFrameMargin.Margin cachedMargin = cached.Value.Item2;
                // WindowFrameMargin.scale converts the margin from the dpi it was stored at to the
                // requested one. Each scaled side is then negated, so a positive cached side
                // becomes a negative offset.
                Tuple<int, int, int, int> scaled = WindowFrameMargin.scale(cachedDpi, dpi, cachedMargin);
                return new Tuple<int, int, int, int>(-scaled.Item1, -scaled.Item2, -scaled.Item3, -scaled.Item4);
            }
        }

        /// <summary>
        /// Moves the group's maximized top window, and every member that isSameWindow accepts, from
        /// sourceArea to targetArea on targetDisplay. It keeps the amount by which each maximized
        /// frame overhangs its work area.
        /// </summary>
        [Serializable]
        internal sealed class MaximizedMoveAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Group whose windows, pending work and exported state the move reads and resets.
            /// </summary>
            public WindowGroup @this;
            /// <summary>
            /// Work area the maximized window currently fills; the overhang is measured against it.
            /// </summary>
            public Rect sourceArea;
            /// <summary>
            /// Work area the windows are moved into.
            /// </summary>
            public Rect targetArea;
            /// <summary>
            /// Display holding targetArea; it is passed on to each per-window action.
            /// </summary>
            public Rect targetDisplay;

            [System.Diagnostics.DebuggerNonUserCode]
            internal MaximizedMoveAction(WindowGroup @this, Rect sourceArea, Rect targetArea, Rect targetDisplay)
            {
                this.@this = @this;
                this.sourceArea = sourceArea;
                this.targetArea = targetArea;
                this.targetDisplay = targetDisplay;
            }

            /// <summary>
            /// Does nothing unless the top window is maximized and not minimized. A minimized or
            /// normal window falls through to the early return with no state touched.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                IntPtr front = this.@this.topWindow;
                Window window = this.@this.os.windowFromHwnd.Invoke(front);
                if (!window.isMaximized || window.isMinimized)
                {
                    return null;
                }

                // The member set is copied into an F# list first, so the later loops walk a fixed
                // snapshot of the members.
                Set2<IntPtr> windows = this.@this.windows;
                FSharpList<IntPtr> members =
                    new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(windows.set.ToList())).listValue;

                // Queued placement work and background moves are dropped before the move. Then
                // each member goes through followerPlacements.Synchronous with a no-op body before
                // any real move step is queued.
                this.@this.followerPlacements.CancelAll();
                this.@this.pendingBackgroundMoves.Clear();
                this.@this.sharedPlacementWrites.Clear(); // do not keep restoring followers to the old monitor

                foreach (IntPtr hwnd in members)
                {
                    this.@this.followerPlacements.Synchronous(hwnd, NoOpUnitFunction.Instance);
                }

                // The margin function actually used is the first item from normalMoveMargin, so
                // the value from capturePlacementMargin is replaced. The bool normalMoveMargin
                // returns is not read here.
                FSharpFunc<int, Tuple<int, int, int, int>> topMargin = this.@this.capturePlacementMargin(front);
                Tuple<FSharpFunc<int, Tuple<int, int, int, int>>, bool> movedMargin = this.@this.normalMoveMargin(front);
                topMargin = movedMargin.Item1;

                Rect restoredBounds = FramePlacement.restoredBounds(window);
                Rect bounds = window.bounds;
                // Each dpi is the rect's scale times 96, rounded and floored at 96. Example: a
                // scale of 1.5 gives 144, while 0.9 gives 86, which becomes 96.
                int sourceDpi = Math.Max(96, (int)Math.Round(Dpi.scaleForRect(sourceArea) * 96d));
                int targetDpi = Math.Max(96, (int)Math.Round(Dpi.scaleForRect(targetArea) * 96d));

                // Each side is how far the maximized window reaches past the source work area. A
                // window at left -8 on a work area at left 0 gives 8. scaleToDpi is given both dpis along
                // with that amount.
                int left = scaleToDpi(sourceDpi, targetDpi, sourceArea.pos.x - bounds.pos.x);
                // A negative result means the frame stops short of the work area on that side
                // instead of overhanging it.
                int top = scaleToDpi(sourceDpi, targetDpi, sourceArea.pos.y - bounds.pos.y);
                // The right overhang is the frame's right edge minus the work area's right edge.
                // Bounds -8 wide 1936 on an area 0 wide 1920 give -8+1936-1920 = 8.
                int right = scaleToDpi(sourceDpi, targetDpi, bounds.pos.x + bounds.size.width - (sourceArea.pos.x + sourceArea.size.width));
                int bottom = scaleToDpi(sourceDpi, targetDpi, bounds.pos.y + bounds.size.height - (sourceArea.pos.y + sourceArea.size.height));
                // Grows targetArea outward by the scaled overhang on every side. If each side
                // stays 8, a target at 1920,0 sized 2560x1400 becomes 1912,-8 sized 2576x1416.
                Rect finalMaximized = new Rect(
                    new Pt(targetArea.pos.x - left, targetArea.pos.y - top),
                    new Sz(targetArea.size.width + left + right, targetArea.size.height + top + bottom));

                Tuple<int, int, int, int> source = rectTuple(sourceArea);
                Tuple<int, int, int, int> target = rectTuple(targetArea);
                // The margin is taken at the source dpi because the restored bounds being mapped
                // are measured on the source monitor.
                Tuple<int, int, int, int> margin = topMargin.Invoke(sourceDpi);
                // Maps the restored (normal) bounds from the source area to the target area, with
                // the margin at the source dpi and zero for the second set of four sides. Only the
                // second of the three returned bounds is used, as the visible rectangle.
                Tuple<WindowFrameMargin.Bounds, WindowFrameMargin.Bounds, WindowFrameMargin.Bounds> mapped =
                    WindowFrameMargin.mapNormalPlacement(
                        source.Item1, source.Item2, source.Item3, source.Item4,
                        target.Item1, target.Item2, target.Item3, target.Item4,
                        margin.Item1, margin.Item2, margin.Item3, margin.Item4,
                        0, 0, 0, 0,
                        new WindowFrameMargin.Bounds(restoredBounds.pos.x, restoredBounds.pos.y, restoredBounds.size.width, restoredBounds.size.height));
                WindowFrameMargin.Bounds visibleBounds = mapped.Item2;
                Rect visible = new Rect(new Pt(visibleBounds.left, visibleBounds.top), new Sz(visibleBounds.width, visibleBounds.height));

                // The flag stays set for the whole move and is cleared in the finally block, so it
                // is reset even when a step throws.
                this.@this.maximizedScreenMove = true;
                try
                {
                    // The top window is moved first, inside withoutTransitions, before any
                    // follower steps run.
                    this.@this.withoutTransitions(front, new ApplyTargetAreaAction(this.@this, targetArea, targetDisplay, front, window, targetDpi, visible));
                    // followers holds the members in the order they appear in zorderCell. Members
                    // missing from that list are then appended in snapshot order, so each member
                    // appears once in orderedWindows.
                    FSharpList<IntPtr> followers = ListModule.Filter<IntPtr>(new MemberFilter(members), this.@this.zorderCell.value.listValue);
                    FSharpList<IntPtr> orderedWindows = Operators.op_Append<IntPtr>(followers, ListModule.Filter<IntPtr>(new ZorderNonMemberFilter(followers), members));
                    // One mutable anchor, starting at the top window, is shared by every
                    // TargetAreaMoveStep of this move, so each step can see what an earlier one
                    // left in it.
                    FSharpRef<IntPtr> anchor = new FSharpRef<IntPtr>(front);
                    foreach (IntPtr hwnd in orderedWindows)
                    {
                        // Members that isSameWindow rejects get no move step, so they stay where
                        // they are.
                        if (this.@this.isSameWindow(hwnd))
                        {
                            this.@this.followerPlacements.Synchronous(hwnd, new TargetAreaMoveStep(this.@this, targetArea, targetDisplay, front, window, targetDpi, finalMaximized, visible, anchor, hwnd));
                        }
                    }
                }
                finally
                {
                    // Runs on success and on failure. It clears the flag, saves the top placement
                    // and refreshes the maximized, fullscreen and tab state before raising the
                    // snap-room event.
                    this.@this.maximizedScreenMove = false;
                    this.@this.saveTopWindowPlacement();
                    this.@this.isMaximizedExport.update();
                    this.@this.isFullscreenExport.update();
                    this.@this.updateTabVisibility();
                    this.@this.snapRoomStateEvent.Trigger(null); // topWindow now on the target's room
                }
                return null;
            }
        }

        /// <summary>
        /// Unit function that does nothing. It lets followerPlacements.Synchronous be called with
        /// no work for a handle.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitFunction : FSharpFunc<Unit, Unit>
        {
            internal NoOpUnitFunction()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }

            /// <summary>
            /// Single shared instance, since the function holds no state.
            /// </summary>
            internal static readonly NoOpUnitFunction Instance = new NoOpUnitFunction();
        }

        /// <summary>
        /// List predicate that keeps handles that isMember finds in the captured list.
        /// </summary>
        [Serializable]
        internal sealed class MemberFilter : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Membership list the predicate tests against. MaximizedMoveAction passes the member
            /// snapshot here.
            /// </summary>
            public FSharpList<IntPtr> members;

            internal MemberFilter(FSharpList<IntPtr> members)
            {
                this.members = members;
            }

            public override bool Invoke(IntPtr hwnd)
            {
                return isMember<IntPtr>(hwnd, members);
            }
        }

        /// <summary>
        /// List predicate that keeps handles isInZorder does not find in the captured list.
        /// MaximizedMoveAction uses it to append members that z-order did not place.
        /// </summary>
        [Serializable]
        internal sealed class ZorderNonMemberFilter : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// List to test against. MaximizedMoveAction passes the already ordered followers here,
            /// not the full z-order.
            /// </summary>
            public FSharpList<IntPtr> zorder;

            internal ZorderNonMemberFilter(FSharpList<IntPtr> zorder)
            {
                this.zorder = zorder;
            }

            public override bool Invoke(IntPtr hwnd)
            {
                return !isInZorder<IntPtr>(hwnd, zorder);
            }
        }

        [Serializable]
        internal sealed partial class TargetAreaMoveStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public Rect targetArea;
            public Rect targetDisplay;
            public IntPtr front;
            public Window window;
            public int targetDpi;
            public Rect finalMaximized;
            public Rect visible;
            /// <summary>
            /// Reference shared by all steps of one move; it starts at the top window when the move
            /// begins.
            /// </summary>
            public FSharpRef<IntPtr> anchor;
            /// <summary>
            /// Window this step moves; the other fields are the same for every step of the move.
            /// </summary>
            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal TargetAreaMoveStep(WindowGroup @this, Rect targetArea, Rect targetDisplay, IntPtr front, Window window, int targetDpi, Rect finalMaximized, Rect visible, FSharpRef<IntPtr> anchor, IntPtr Handle)
            {
                this.@this = @this;
                this.targetArea = targetArea;
                this.targetDisplay = targetDisplay;
                this.front = front;
                this.window = window;
                this.targetDpi = targetDpi;
                this.finalMaximized = finalMaximized;
                this.visible = visible;
                this.anchor = anchor;
                this.Handle = Handle;
            }

            /// <summary>
            /// Runs ApplyMaximizedAnchorAction for one window inside withoutTransitions. The action
            /// receives all of the move's captured values plus this step's handle.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.withoutTransitions(Handle, new ApplyMaximizedAnchorAction(this.@this, targetArea, targetDisplay, front, window, targetDpi, finalMaximized, visible, anchor, Handle));
                return null;
            }
        }

        [Serializable]
        internal sealed class ApplyBoundsStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public Rect wanted;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ApplyBoundsStep(WindowGroup @this, IntPtr Handle, Rect wanted)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.wanted = wanted;
            }

            /// <summary>
            /// Applies the wanted bounds with both option arguments left as None.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.applyWindowBoundsWithDpiHandling(Handle, wanted, null, null);
                return null;
            }
        }

        [Serializable]
        internal sealed class RevisionAsyncInvoke : FSharpFunc<long, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RevisionAsyncInvoke(WindowGroup @this, IntPtr Handle)
            {
                this.@this = @this;
                this.Handle = Handle;
            }

            /// <summary>
            /// Receives a revision number and posts a ZorderRevisionAction for it through
            /// invoker.asyncInvoke instead of running the action inline.
            /// </summary>
            public override Unit Invoke(long revision)
            {
                this.@this.invoker.asyncInvoke(new ZorderRevisionAction(this.@this, Handle, revision));
                return null;
            }
        }

        [Serializable]
        internal sealed class SaveAndRefreshState : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SaveAndRefreshState(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Saves the top window's placement and refreshes exported state, in the same order as
            /// the end of MaximizedMoveAction, without raising the snap-room event.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.saveTopWindowPlacement();
                this.@this.isMaximizedExport.update();
                this.@this.isFullscreenExport.update();
                this.@this.updateTabVisibility();
                return null;
            }
        }

        [Serializable]
        internal sealed class AddSyncFollowerStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal AddSyncFollowerStep(WindowGroup @this, IntPtr Handle)
            {
                this.@this = @this;
                this.Handle = Handle;
            }

            /// <summary>
            /// Adds the handle to synchronousFollowers for the duration of
            /// adjustWindowPlacementCore only. The finally block removes it even if the adjustment
            /// throws. The bools returned by Add, the adjustment and Remove are all ignored.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                bool changed = this.@this.synchronousFollowers.Add(Handle);
                try
                {
                    changed = this.@this.adjustWindowPlacementCore(Handle, null);
                }
                finally
                {
                    changed = this.@this.synchronousFollowers.Remove(Handle);
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class ApplyAdjustedBoundsStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public Rect adjustedBounds;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ApplyAdjustedBoundsStep(WindowGroup @this, IntPtr Handle, Rect adjustedBounds)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.adjustedBounds = adjustedBounds;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // Unlike ApplyBoundsStep, this passes Some(true) as the first option to
                // applyWindowBoundsWithDpiHandling.
                this.@this.applyWindowBoundsWithDpiHandling(Handle, adjustedBounds, FSharpOption<bool>.Some(true), null);
                return null;
            }
        }

        [Serializable]
        internal sealed class EnableTransitionsStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal EnableTransitionsStep(WindowGroup @this, IntPtr Handle)
            {
                this.@this = @this;
                this.Handle = Handle;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.enableTransitions(Handle);
                return null;
            }
        }

        [Serializable]
        internal sealed class SetMaximizedPlacementStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public Window window;
            public OSWindowPlacement Placement;
            public bool targetMaximized;
            public Rect adjustedBounds;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SetMaximizedPlacementStep(WindowGroup @this, IntPtr Handle, Window window, OSWindowPlacement Placement, bool targetMaximized, Rect adjustedBounds)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.window = window;
                this.Placement = Placement;
                this.targetMaximized = targetMaximized;
                this.adjustedBounds = adjustedBounds;
            }

            /// <summary>
            /// Tries the native maximize-or-restore call first. When it reports failure, the step
            /// falls back to setting the OS placement record.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                // When maximizing, maximizedFrameBounds is used if it holds a value, otherwise
                // adjustedBounds. When restoring, adjustedBounds is always used.
                Rect bounds = targetMaximized
                    ? OptionModule.DefaultValue<Rect>(adjustedBounds, this.@this.maximizedFrameBounds)
                    : adjustedBounds;
                // On success the same bounds are applied with dpi handling, so the window ends at
                // the rectangle handed to the native call.
                if (KeyboardNative.SetWindowMaximizedNoActivate(Handle, targetMaximized, bounds.RECT, new KeyboardNative.PlacementTiming(PlacementTimingLogger.Invoke), null))
                {
                    this.@this.applyWindowBoundsWithDpiHandling(Handle, bounds, null, null);
                    return null;
                }
                // Fallback path: a maximize target first gets adjustedBounds applied, then the
                // saved placement is set. A restore target only gets the placement.
                if (targetMaximized)
                {
                    this.@this.applyWindowBoundsWithDpiHandling(Handle, adjustedBounds, null, null);
                }
                window.setPlacement(Placement);
                return null;
            }
        }

        /// <summary>
        /// Timing callback handed to SetWindowMaximizedNoActivate; it accepts each name and
        /// duration and keeps nothing.
        /// </summary>
        internal static class PlacementTimingLogger
        {
            internal static void Invoke(string name, double ms)
            {
            }
        }

        [Serializable]
        internal sealed class RestorePlacementStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public Window window;
            public OSWindowPlacement Placement;
            public bool targetMaximized;
            public Rect adjustedBounds;
            public bool registerEcho;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RestorePlacementStep(WindowGroup @this, IntPtr Handle, Window window, OSWindowPlacement Placement, bool targetMaximized, Rect adjustedBounds, bool registerEcho)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.window = window;
                this.Placement = Placement;
                this.targetMaximized = targetMaximized;
                this.adjustedBounds = adjustedBounds;
                this.registerEcho = registerEcho;
            }

            /// <summary>
            /// Applies adjustedBounds before setPlacement when the target is maximized, then sets
            /// the saved placement.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                if (targetMaximized)
                {
                    this.@this.applyWindowBoundsWithDpiHandling(Handle, adjustedBounds, null, null);
                }
                bool applied = window.setPlacement(Placement);
                // When registerEcho is set, a failed setPlacement removes the MINIMIZEEND entry
                // for this handle from pendingMinMaxEchoes, the same clean-up RestoreEchoAction
                // does when its show call throws.
                if (!applied && registerEcho)
                {
                    this.@this.pendingMinMaxEchoes.Remove(new Tuple<IntPtr, WinEvent>(Handle, WinEvent.EVENT_SYSTEM_MINIMIZEEND));
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class ShellEventHandler : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public Qualerel.ShellEvent ShellEvent;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ShellEventHandler(WindowGroup @this, IntPtr Handle, Qualerel.ShellEvent ShellEvent)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.ShellEvent = ShellEvent;
            }

            /// <summary>
            /// Handles one shell notification for a handle inside a Cell update. _inUpdate is
            /// raised before the switch and endUpdate is called after it. Events not listed and
            /// handles outside the group do nothing between those two calls.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                CellScope cell = this.@this.Cell;
                cell._inUpdate = cell._inUpdate + 1;
                switch (ShellEvent)
                {
                    case Qualerel.ShellEvent.HSHELL_WINDOWACTIVATED:
                    case Qualerel.ShellEvent.HSHELL_RUDEAPPACTIVATED:
                        // Activation of a group member saves the current z-order; both activation
                        // kinds take this path.
                        if (this.@this.windows.set.Contains(Handle))
                        {
                            this.@this.saveZorder();
                        }
                        break;
                    case Qualerel.ShellEvent.HSHELL_REDRAW:
                        if (this.@this.windows.set.Contains(Handle))
                        {
                            // A redraw notice calls flashTab for the member's tab with false.
                            this.@this.flashTab(Tab.NewTab(Handle), false);
                        }
                        break;
                    case Qualerel.ShellEvent.HSHELL_FLASH:
                        if (this.@this.windows.set.Contains(Handle))
                        {
                            // While the current time is before suppressFlashUntil, the flash
                            // request goes straight to KeyboardNative.FlashWindow with zero
                            // arguments and no tab is flashed.
                            if (DateTime.Now < this.@this.suppressFlashUntil)
                            {
                                KeyboardNative.FlashWindow(Handle, 0u, 0);
                            }
                            else if (this.@this.windows.set.Count > 1)
                            {
                                this.@this.flashTab(Tab.NewTab(Handle), true);
                            }
                        }
                        break;
                }
                this.@this.Cell.endUpdate();
                return null;
            }
        }

        [Serializable]
        internal sealed class SnapRoomQueryFunction : FSharpFunc<Unit, FSharpList<IntPtr>>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SnapRoomQueryFunction(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Returns the group's windows that pass IsHiddenWindowPredicate, but only in "all"
            /// mode when canApplySnapRoom is true; otherwise it returns an empty list.
            /// </summary>
            public override FSharpList<IntPtr> Invoke(Unit unitVar0)
            {
                FSharpList<IntPtr> stripWindows;
                // The normalized mode is compared with string.Equals, which is ordinal and
                // case-sensitive.
                if (string.Equals(SnapTabMarginMode.normalize(this.@this.snapTabMarginMode), "all") && this.@this.canApplySnapRoom)
                {
                    Set2<IntPtr> windows = this.@this.windows;
                    stripWindows = ListModule.Filter<IntPtr>(
                        new IsHiddenWindowPredicate(this.@this),
                        new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(windows.set.ToList())).listValue);
                }
                else
                {
                    stripWindows = FSharpList<IntPtr>.Empty;
                }
                // These two calls run on both branches, so every query also saves the top
                // placement and queues child placement.
                this.@this.saveTopWindowPlacement();
                this.@this.queueChildPlacement();
                return stripWindows;
            }
        }

        [Serializable]
        internal sealed partial class HwndPredicate3 : FSharpFunc<IntPtr, bool>
        {
            public IntPtr Handle;

            /// <summary>
            /// Stores the handle for this predicate's Invoke.
            /// </summary>
            internal HwndPredicate3(IntPtr hwnd)
            {
                this.Handle = hwnd;
            }
        }

        [Serializable]
        internal sealed class NotMinimizedPredicate2 : FSharpFunc<IntPtr, bool>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal NotMinimizedPredicate2(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// True for any handle the group does not report as minimized.
            /// </summary>
            public override bool Invoke(IntPtr x)
            {
                return !this.@this.isMinimized(x);
            }
        }

        [Serializable]
        internal sealed class AdjustFollowerAction : FSharpFunc<IntPtr, Unit>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal AdjustFollowerAction(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Adjusts the placement of the given window only when isSameWindow accepts it; other
            /// handles are ignored.
            /// </summary>
            public override Unit Invoke(IntPtr other)
            {
                if (this.@this.isSameWindow(other))
                {
                    this.@this.adjustWindowPlacement(other);
                }
                return null;
            }
        }

        [Serializable]
        internal sealed partial class HwndEqualityPredicate2 : FSharpFunc<IntPtr, bool>
        {
            public IntPtr Handle;

            /// <summary>
            /// Stores the handle for this predicate's Invoke.
            /// </summary>
            internal HwndEqualityPredicate2(IntPtr hwnd)
            {
                this.Handle = hwnd;
            }
        }

        [Serializable]
        internal sealed class MinimizeStartAction : FSharpFunc<IntPtr, Unit>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal MinimizeStartAction(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Minimizes a window that is not already minimized and that isSameWindow accepts.
            /// Windows already minimized are skipped, so no entry is added for them.
            /// </summary>
            public override Unit Invoke(IntPtr other)
            {
                if (!this.@this.os.windowFromHwnd.Invoke(other).isMinimized && this.@this.isSameWindow(other))
                {
                    // The MINIMIZESTART entry is stamped with the current time before the
                    // asynchronous show call is made, so it already exists when that call takes
                    // effect.
                    this.@this.pendingMinMaxEchoes[new Tuple<IntPtr, WinEvent>(other, WinEvent.EVENT_SYSTEM_MINIMIZESTART)] = DateTime.Now;
                    this.@this.showWindowAsyncNoAnimation(other, 7);
                }
                return null;
            }
        }

        [Serializable]
        internal sealed partial class MinimizedEchoPredicate : FSharpFunc<IntPtr, bool>
        {
            public IntPtr Handle;

            /// <summary>
            /// Stores the handle for this predicate's Invoke.
            /// </summary>
            internal MinimizedEchoPredicate(IntPtr hwnd)
            {
                this.Handle = hwnd;
            }
        }

        [Serializable]
        internal sealed class RestoreEchoAction : FSharpFunc<IntPtr, Unit>
        {
            public WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RestoreEchoAction(WindowGroup @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Mirror of MinimizeStartAction for windows that are minimized. It records a
            /// MINIMIZEEND entry and then makes a synchronous show call.
            /// </summary>
            public override Unit Invoke(IntPtr other)
            {
                if (this.@this.os.windowFromHwnd.Invoke(other).isMinimized && this.@this.isSameWindow(other))
                {
                    this.@this.pendingMinMaxEchoes[new Tuple<IntPtr, WinEvent>(other, WinEvent.EVENT_SYSTEM_MINIMIZEEND)] = DateTime.Now;
                    try
                    {
                        // If the show call throws, the entry just added is removed before the
                        // exception is rethrown, so no entry is left for an event the failed call
                        // will not raise.
                        this.@this.showWindowNoAnimation(other, 4);
                    }
                    catch (Exception)
                    {
                        this.@this.pendingMinMaxEchoes.Remove(new Tuple<IntPtr, WinEvent>(other, WinEvent.EVENT_SYSTEM_MINIMIZEEND));
                        throw;
                    }
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class CaptionDragStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public WinEvent Event;
            /// <summary>
            /// Optional press-and-grab pair handed on unchanged to dispatchStripEvent; null means
            /// None.
            /// </summary>
            public FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress;

            [System.Diagnostics.DebuggerNonUserCode]
            internal CaptionDragStep(WindowGroup @this, IntPtr Handle, WinEvent Event, FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.Event = Event;
                this.fallbackPress = fallbackPress;
            }

            /// <summary>
            /// Runs DispatchStripEventStep inside ts.withContentSource and returns that call's
            /// result.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                return this.@this.ts.withContentSource<Unit>("", new DispatchStripEventStep(this.@this, Handle, Event, fallbackPress));
            }
        }

        [Serializable]
        internal sealed class DispatchStripEventStep : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public WinEvent Event;
            public FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress;

            [System.Diagnostics.DebuggerNonUserCode]
            internal DispatchStripEventStep(WindowGroup @this, IntPtr Handle, WinEvent Event, FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.Event = Event;
                this.fallbackPress = fallbackPress;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // Hands the handle, event and optional fallback press to the group's strip event
                // dispatcher.
                this.@this.dispatchStripEvent(Handle, Event, fallbackPress);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class CaptionDragState : FSharpFunc<Unit, Unit>
        {
            public WindowGroup @this;
            public IntPtr Handle;
            public WinEvent Event;
            public FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress;

            /// <summary>
            /// Keeps the same four values as CaptionDragStep for use by this class's Invoke.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CaptionDragState(WindowGroup @this, IntPtr Handle, WinEvent Event, FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>> fallbackPress)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.Event = Event;
                this.fallbackPress = fallbackPress;
            }
        }
    }
}
