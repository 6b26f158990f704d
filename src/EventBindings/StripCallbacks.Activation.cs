/*
 * Builds the callbacks a window group hands to its tab strip. Each one is an F# function object
 * that captures the group and the arguments of a single operation. WindowReader merges a live read
 * of a window with the presence recorded in the strip view. ActivateWindowAction is the main path.
 * With a strip preview it records the click on the group, requests a prediction, restacks, and
 * prepares and presents a desktop switch. On every path it then drops the handle from the
 * selection, foregrounds the window, and ends with either a drag stack or a strip z-order repair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security;
using System.Xml.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace EventBindings
{
    internal static partial class StripCallbacks
    {
        internal sealed partial class WindowReader : FSharpFunc<IntPtr, Qualerel.VirtualDesktopGroups.WindowRead>
        {
            /// <summary>
            /// Keeps the live read's identity and responding flag, but a presence recorded in the
            /// strip view for h wins over the live presence, which is used only when the view has
            /// no entry.
            /// </summary>
            public override Qualerel.VirtualDesktopGroups.WindowRead Invoke(IntPtr h)
            {
                // Reads identity, presence and responding state for h from the live snapshot held
                // in state; only the presence may be replaced below.
                Qualerel.VirtualDesktopGroups.WindowRead windowRead = Qualerel.VirtualDesktopGroups.Live.read(state, h);
                // DefaultValue returns the view's entry when TryFind finds one and otherwise the
                // live presence. For example, a view entry X and a live value Y give X, and no
                // view entry gives Y.
                return new Qualerel.VirtualDesktopGroups.WindowRead(windowRead.identity, OptionModule.DefaultValue<Qualerel.VirtualDesktopGroups.Presence>(windowRead.presence, MapModule.TryFind<IntPtr, Qualerel.VirtualDesktopGroups.Presence>(h, this.@this.stripView.presence)), windowRead.responding);
            }
        }

        /// <summary>
        /// Activates the tab's window. With a preview it first prepares and presents a desktop
        /// switch for the strip; on every path it then foregrounds the window and updates z-order.
        /// </summary>
        [Serializable]
        internal sealed class ActivateWindowAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The group whose strip, selection cell, z-order cell and follower placements this
            /// action reads and updates.
            /// </summary>
            public Qualerel.WindowGroup @this;

            /// <summary>
            /// Passed unchanged to setForegroundOrRestore.
            /// </summary>
            public bool force;

            /// <summary>
            /// None counts as false. True ends with a drag stack at the top instead of a strip
            /// z-order repair, and skips the window's own bringToTop.
            /// </summary>
            public FSharpOption<bool> drag;

            /// <summary>
            /// Window handle of the tab being activated; it is also the key for follower placements
            /// and for removal from the selection.
            /// </summary>
            public IntPtr Handle;

            /// <summary>
            /// Null stands for None and selects the branch without a desktop switch.
            /// </summary>
            public FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview> preview;

            /// <summary>
            /// Only stores the captured values; all work happens in Invoke, which reads the group's
            /// fields as they are at call time.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal ActivateWindowAction(Qualerel.WindowGroup @this, bool force, FSharpOption<bool> drag, IntPtr Handle, FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview> preview)
            {
                this.@this = @this;
                this.force = force;
                this.drag = drag;
                this.Handle = Handle;
                this.preview = preview;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // F# None is represented as null, so this is the case without a preview.
                if (this.preview == null)
                {
                    // Without a preview, the follower placement for this handle goes through
                    // Synchronous with a no-op continuation.
                    this.@this.followerPlacements.Synchronous(this.Handle, StripCallbacks.NoOpUnitAction.Instance);
                }
                else
                {
                    FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview> previewOption = this.preview;
                    // Value cannot fail here because the null case was handled above.
                    Qualerel.VirtualDesktopGroups.StripPreview value = previewOption.Value;
                    // Requested before any strip state changes; the result only decides whether
                    // predictedContent is set below.
                    FSharpOption<Qualerel.VirtualDesktopGroups.Live.PredictionRequest> request = Qualerel.VirtualDesktopGroups.Live.requestPrediction(value.owner, "click", this.@this.ts.hwnd);
                    // The click time, hold flag, stored preview, other-group flag and switch
                    // window are all written before the z-order repair and the switch preparation
                    // that follow.
                    this.@this.stripClickedAt = DateTime.UtcNow;
                    this.@this.shellStripHold = false;
                    this.@this.stripPreview = FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview>.Some(value);
                    this.@this.predictingOtherGroup = false;
                    // Opens a switch window 1500 ms past the current strip clock reading, e.g.
                    // 20000 gives 21500.
                    this.@this.stripSwitchUntil = this.@this.stripClock.ElapsedMilliseconds + 1500L;
                    // Runs before the handle is raised. With a preview the strip is therefore
                    // repaired twice in one activation: here, and again with the tab-activate
                    // label at the end.
                    this.@this.repairStripZorder("prediction-click");
                    // Cancelled here rather than run synchronously as in the branch without a
                    // preview.
                    this.@this.followerPlacements.Cancel(this.Handle);
                    // Raised here before the switch is prepared; the group's bringToTop runs again
                    // for the same handle after the window is foregrounded.
                    this.@this.bringToTop(this.Handle);
                    // predictedContent is Some exactly when a prediction request came back; the
                    // request value itself is discarded.
                    this.@this.predictedContent = OptionModule.Map<Qualerel.VirtualDesktopGroups.Live.PredictionRequest, Unit>(StripCallbacks.DiscardPredictionAction.Instance, request);
                    // Takes the strip and the current z-order cell value; the z-order handles
                    // become tabs through the shared NewTabFromHandle mapper.
                    Qualerel.TabStrip strip = this.@this.ts;
                    Qualerel.Tab tab = Qualerel.Tab.NewTab(this.Handle);
                    Qualerel.List2<IntPtr> zorder = this.@this.zorderCell.value;
                    FSharpFunc<IntPtr, Qualerel.Tab> toTab = StripCallbacks.NewTabFromHandle.Instance;
                    // The current z-order and the preview stack are both turned into tabs; this
                    // must run before presentDesktopSwitch below.
                    strip.prepareDesktopSwitch(tab, new Qualerel.List2<Qualerel.Tab>(FSharpOption<IEnumerable<Qualerel.Tab>>.Some(ListModule.Map<IntPtr, Qualerel.Tab>(toTab, zorder.listValue))), ListModule.Map<IntPtr, Qualerel.Tab>(StripCallbacks.PreviewTabCreator.Instance, value.stack), null);
                    // applySelected receives a new Set2 built from the set without the handle;
                    // nothing happens when the handle is not selected.
                    Qualerel.Set2<IntPtr> selected = this.@this.selectedTabsCell.value;
                    // The activated window is taken out of the selection before the switch is
                    // presented.
                    if (selected.set.Contains(this.Handle))
                    {
                        Qualerel.WindowGroup group = this.@this;
                        Qualerel.Set2<IntPtr> set = this.@this.selectedTabsCell.value;
                        group.applySelected(new Qualerel.Set2<IntPtr>(set.set.Remove(this.Handle)));
                    }

                    // Must follow prepareDesktopSwitch, which has already received the activated
                    // tab, the current z-order and the preview stack.
                    this.@this.ts.presentDesktopSwitch();
                }

                // Resolves the handle to its window wrapper through the group's window system.
                Qualerel.Window window_ = this.@this.os.windowFromHwnd.Invoke(this.Handle);
                Qualerel.Set2<IntPtr> selected2 = this.@this.selectedTabsCell.value;
                // Removal from the selection runs on every path; the set is only rebuilt when the
                // handle is in it.
                if (selected2.set.Contains(this.Handle))
                {
                    Qualerel.WindowGroup group2 = this.@this;
                    Qualerel.Set2<IntPtr> set2 = this.@this.selectedTabsCell.value;
                    group2.applySelected(new Qualerel.Set2<IntPtr>(set2.set.Remove(this.Handle)));
                }

                // force is passed through; with a preview or a drag the window's own bringToTop is
                // skipped and only the group's bringToTop runs.
                window_.setForegroundOrRestore(this.force);
                // Example: preview None with drag None or Some false makes this true, so the
                // window raises itself. Either a preview or drag Some true skips it.
                if (!((this.preview != null) || Operators.DefaultArg<bool>(this.drag, false)))
                {
                    window_.bringToTop();
                }

                // Runs on every path after foregrounding, so the group's ordering is updated even
                // when the window's own bringToTop was skipped.
                this.@this.bringToTop(this.Handle);
                // drag is read again with a default of false; the drag return and the repair below
                // are exclusive.
                if (Operators.DefaultArg<bool>(this.drag, false))
                {
                    // A drag ends with this handle alone restacked at HWND_TOP and returns without
                    // the strip z-order repair; null is the F# unit value.
                    this.@this.applyDragStack("drop-activate", FSharpList<IntPtr>.Cons(this.Handle, FSharpList<IntPtr>.Empty), Qualerel.NativeWindowPositions.HWND_TOP);
                    return null;
                }

                // Only reached without a drag; it carries the tab-activate label, unlike the
                // prediction-click repair in the preview branch.
                this.@this.repairStripZorder("tab-activate");
                // Unit results are null in F# interop.
                return null;
            }
        }

        /// <summary>
        /// Maps a prediction request to unit, so mapping over the request only records whether one
        /// existed.
        /// </summary>
        [Serializable]
        internal sealed class DiscardPredictionAction : FSharpFunc<Qualerel.VirtualDesktopGroups.Live.PredictionRequest, Unit>
        {
            [DebuggerNonUserCode]
            internal DiscardPredictionAction()
            {
            }

            /// <summary>
            /// Ignores the request. Map still yields Some(unit) for Some and None for None.
            /// </summary>
            public override Unit Invoke(Qualerel.VirtualDesktopGroups.Live.PredictionRequest request)
            {
                return null;
            }

            /// <summary>
            /// One shared instance, since the class captures nothing.
            /// </summary>
            internal static readonly DiscardPredictionAction Instance = new DiscardPredictionAction();
        }

        /// <summary>
        /// Wraps a handle as a tab; a shared singleton, since it captures nothing.
        /// </summary>
        [Serializable]
        internal sealed class NewTabFromHandle : FSharpFunc<IntPtr, Qualerel.Tab>
        {
            [DebuggerNonUserCode]
            internal NewTabFromHandle()
            {
            }

            public override Qualerel.Tab Invoke(IntPtr Item)
            {
                return Qualerel.Tab.NewTab(Item);
            }

            internal static readonly NewTabFromHandle Instance = new NewTabFromHandle();
        }

        /// <summary>
        /// Same mapping as NewTabFromHandle, used for the preview stack.
        /// </summary>
        [Serializable]
        internal sealed class PreviewTabCreator : FSharpFunc<IntPtr, Qualerel.Tab>
        {
            [DebuggerNonUserCode]
            internal PreviewTabCreator()
            {
            }

            public override Qualerel.Tab Invoke(IntPtr Item)
            {
                return Qualerel.Tab.NewTab(Item);
            }

            internal static readonly PreviewTabCreator Instance = new PreviewTabCreator();
        }

        /// <summary>
        /// Continuation that does nothing, passed where a callback is required.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitAction : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpUnitAction()
            {
            }

            /// <summary>
            /// Returns null, the F# unit value, with no side effect.
            /// </summary>
            public override Unit Invoke(Unit unitVar)
            {
                return null;
            }

            internal static readonly NoOpUnitAction Instance = new NoOpUnitAction();
        }

        /// <summary>
        /// Inverse of NewTabFromHandle: returns the handle a tab carries.
        /// </summary>
        [Serializable]
        internal sealed class TabToHandle : FSharpFunc<Qualerel.Tab, IntPtr>
        {
            [DebuggerNonUserCode]
            internal TabToHandle()
            {
            }

            public override IntPtr Invoke(Qualerel.Tab tab)
            {
                // Reads the case field item of the tab.
                return tab.item;
            }

            internal static readonly TabToHandle Instance = new TabToHandle();
        }

        [Serializable]
        internal sealed partial class PlaceTabAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// The group the tab is placed in; the other fields are the placement inputs captured
            /// when the action was built.
            /// </summary>
            public Qualerel.WindowGroup @this;

            /// <summary>
            /// Window handle whose tab is placed.
            /// </summary>
            public IntPtr Handle;

            public bool withDelay;

            /// <summary>
            /// The option fields hold null for None, so an absent alignment, pin flag, after handle
            /// or edge is stored as null.
            /// </summary>
            public FSharpOption<Qualerel.TabAlign> alignment;

            public FSharpOption<bool> pinned;

            public FSharpOption<IntPtr> after;

            /// <summary>
            /// When given, maps the placed tabs to the handle order to restore.
            /// </summary>
            public FSharpOption<FSharpFunc<FSharpList<Qualerel.TabOrder.Placed>, FSharpList<IntPtr>>> restoreOrder;

            public FSharpOption<Qualerel.TabEdges.Edge> edge;

            /// <summary>
            /// Copies each argument into its field unchanged; no defaults are applied here, so null
            /// options stay null.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal PlaceTabAction(Qualerel.WindowGroup @this, IntPtr Handle, bool withDelay, FSharpOption<Qualerel.TabAlign> alignment, FSharpOption<bool> pinned, FSharpOption<IntPtr> after, FSharpOption<FSharpFunc<FSharpList<Qualerel.TabOrder.Placed>, FSharpList<IntPtr>>> restoreOrder, FSharpOption<Qualerel.TabEdges.Edge> edge)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.withDelay = withDelay;
                this.alignment = alignment;
                this.pinned = pinned;
                this.after = after;
                this.restoreOrder = restoreOrder;
                this.edge = edge;
            }
        }

        [Serializable]
        internal sealed partial class PlaceTabAndRestoreAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the same values as PlaceTabAction, plus the place flag.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public IntPtr Handle;

            public bool withDelay;

            /// <summary>
            /// The only field PlaceTabAction lacks; it is a plain bool, so it always has a value.
            /// </summary>
            public bool place;

            public FSharpOption<Qualerel.TabAlign> alignment;

            public FSharpOption<bool> pinned;

            public FSharpOption<IntPtr> after;

            public FSharpOption<FSharpFunc<FSharpList<Qualerel.TabOrder.Placed>, FSharpList<IntPtr>>> restoreOrder;

            public FSharpOption<Qualerel.TabEdges.Edge> edge;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PlaceTabAndRestoreAction(Qualerel.WindowGroup @this, IntPtr Handle, bool withDelay, bool place, FSharpOption<Qualerel.TabAlign> alignment, FSharpOption<bool> pinned, FSharpOption<IntPtr> after, FSharpOption<FSharpFunc<FSharpList<Qualerel.TabOrder.Placed>, FSharpList<IntPtr>>> restoreOrder, FSharpOption<Qualerel.TabEdges.Edge> edge)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.withDelay = withDelay;
                this.place = place;
                this.alignment = alignment;
                this.pinned = pinned;
                this.after = after;
                this.restoreOrder = restoreOrder;
                this.edge = edge;
            }
        }

        [Serializable]
        internal sealed partial class ZorderRevisionAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the group, the handle and a z-order revision number taken when the action
            /// was built.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public IntPtr Handle;

            /// <summary>
            /// A long, so the recorded revision is 64-bit.
            /// </summary>
            public long revision;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ZorderRevisionAction(Qualerel.WindowGroup @this, IntPtr Handle, long revision)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.revision = revision;
            }
        }

        [Serializable]
        internal sealed partial class ApplyWindowPlacementAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Holds what a deferred placement needs: the window and its handle, the OS placement,
            /// the adjusted bounds, the maximized target and the sync or async choice.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public IntPtr Handle;

            /// <summary>
            /// A ref cell, so a write through it is seen by every closure holding the same cell.
            /// </summary>
            public FSharpRef<bool> queuedAsync;

            public Qualerel.Window window;

            public Qualerel.OSWindowPlacement Placement;

            public bool useAsync;

            public bool targetMaximized;

            /// <summary>
            /// Bounds are stored exactly as given at construction.
            /// </summary>
            public Qualerel.Rect adjustedBounds;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ApplyWindowPlacementAction(Qualerel.WindowGroup @this, IntPtr Handle, FSharpRef<bool> queuedAsync, Qualerel.Window window, Qualerel.OSWindowPlacement Placement, bool useAsync, bool targetMaximized, Qualerel.Rect adjustedBounds)
            {
                this.@this = @this;
                this.Handle = Handle;
                // Stores the cell reference, not its current value, so later writes to
                // queuedAsync.contents stay shared.
                this.queuedAsync = queuedAsync;
                this.window = window;
                this.Placement = Placement;
                this.useAsync = useAsync;
                this.targetMaximized = targetMaximized;
                this.adjustedBounds = adjustedBounds;
            }
        }

        [Serializable]
        internal sealed partial class IsSelectableWindowPredicate : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// A handle predicate that captures an excluded list and a front handle along with the
            /// group.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public FSharpList<IntPtr> excluded;

            public IntPtr front;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IsSelectableWindowPredicate(Qualerel.WindowGroup @this, FSharpList<IntPtr> excluded, IntPtr front)
            {
                this.@this = @this;
                this.excluded = excluded;
                this.front = front;
            }
        }

        [Serializable]
        internal sealed partial class RepaintStripAction : FSharpFunc<IntPtr, Unit>
        {
            /// <summary>
            /// Captures only the group; the handle arrives as the argument of Invoke.
            /// </summary>
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RepaintStripAction(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }

        [Serializable]
        internal sealed partial class ApplyTargetAreaAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the target area, target display, DPI and visible rectangle, together with
            /// the front handle and its window.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public Qualerel.Rect targetArea;

            public Qualerel.Rect targetDisplay;

            public IntPtr front;

            public Qualerel.Window window;

            /// <summary>
            /// DPI of the target as an int, captured with the rectangles it belongs to.
            /// </summary>
            public int targetDpi;

            public Qualerel.Rect visible;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ApplyTargetAreaAction(Qualerel.WindowGroup @this, Qualerel.Rect targetArea, Qualerel.Rect targetDisplay, IntPtr front, Qualerel.Window window, int targetDpi, Qualerel.Rect visible)
            {
                this.@this = @this;
                this.targetArea = targetArea;
                this.targetDisplay = targetDisplay;
                this.front = front;
                this.window = window;
                this.targetDpi = targetDpi;
                this.visible = visible;
            }
        }

        [Serializable]
        internal sealed partial class ApplyMaximizedAnchorAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the same values as ApplyTargetAreaAction, plus the final maximized
            /// rectangle, the shared anchor cell and the handle.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public Qualerel.Rect targetArea;

            public Qualerel.Rect targetDisplay;

            public IntPtr front;

            public Qualerel.Window window;

            public int targetDpi;

            public Qualerel.Rect finalMaximized;

            public Qualerel.Rect visible;

            /// <summary>
            /// A ref cell shared with whoever built this action, so an anchor written here is
            /// visible to it.
            /// </summary>
            public FSharpRef<IntPtr> anchor;

            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ApplyMaximizedAnchorAction(Qualerel.WindowGroup @this, Qualerel.Rect targetArea, Qualerel.Rect targetDisplay, IntPtr front, Qualerel.Window window, int targetDpi, Qualerel.Rect finalMaximized, Qualerel.Rect visible, FSharpRef<IntPtr> anchor, IntPtr Handle)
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
        }

        [Serializable]
        internal sealed partial class HandlePairPredicate : FSharpFunc<Tuple<IntPtr, IntPtr>, bool>
        {
            /// <summary>
            /// Captures only the group; each call receives a pair of handles as a Tuple.
            /// </summary>
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal HandlePairPredicate(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }

        [Serializable]
        internal sealed partial class RestoreWindowAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the group and the handle of the window concerned.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public IntPtr Handle;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RestoreWindowAction(Qualerel.WindowGroup @this, IntPtr Handle)
            {
                this.@this = @this;
                this.Handle = Handle;
            }
        }

        [Serializable]
        internal sealed partial class IsTabbedWindowPredicate : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Captures only the group; the handle is the argument.
            /// </summary>
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IsTabbedWindowPredicate(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }

        [Serializable]
        internal sealed partial class RefreshStripAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Takes unit and captures only the group.
            /// </summary>
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal RefreshStripAction(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }

        [Serializable]
        internal sealed partial class IsHiddenWindowPredicate : FSharpFunc<IntPtr, bool>
        {
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IsHiddenWindowPredicate(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }

        [Serializable]
        internal sealed partial class SelectWindowAction : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// activate is an option; null stands for None.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public IntPtr Handle;

            public FSharpOption<bool> activate;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SelectWindowAction(Qualerel.WindowGroup @this, IntPtr Handle, FSharpOption<bool> activate)
            {
                this.@this = @this;
                this.Handle = Handle;
                this.activate = activate;
            }
        }

        [Serializable]
        internal sealed partial class GuardedFrontCheck : FSharpFunc<Unit, bool>
        {
            /// <summary>
            /// Returns bool from unit, so the check is computed when it is invoked, not when it is
            /// built. It uses the captured strip window, front handle, guard list, boundary handle
            /// and normal predicate.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public Qualerel.Window strip;

            public IntPtr front;

            public FSharpList<IntPtr> guards;

            public IntPtr boundary;

            /// <summary>
            /// A handle predicate supplied by the builder and stored as given.
            /// </summary>
            public FSharpFunc<IntPtr, bool> normal;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GuardedFrontCheck(Qualerel.WindowGroup @this, Qualerel.Window strip, IntPtr front, FSharpList<IntPtr> guards, IntPtr boundary, FSharpFunc<IntPtr, bool> normal)
            {
                this.@this = @this;
                this.strip = strip;
                this.front = front;
                this.guards = guards;
                this.boundary = boundary;
                this.normal = normal;
            }
        }

        [Serializable]
        internal sealed partial class StableStateMatchPredicate : FSharpFunc<IntPtr, bool>
        {
            /// <summary>
            /// Captures the preview option, a live snapshot and the stable flag for a handle
            /// predicate.
            /// </summary>
            public Qualerel.WindowGroup @this;

            public FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview> preview;

            public Qualerel.VirtualDesktopGroups.Live.Snapshot state;

            public bool stable;

            [System.Diagnostics.DebuggerNonUserCode]
            internal StableStateMatchPredicate(Qualerel.WindowGroup @this, FSharpOption<Qualerel.VirtualDesktopGroups.StripPreview> preview, Qualerel.VirtualDesktopGroups.Live.Snapshot state, bool stable)
            {
                this.@this = @this;
                this.preview = preview;
                this.state = state;
                this.stable = stable;
            }
        }

        [Serializable]
        internal sealed partial class LookupPlacementFunc : FSharpFunc<IntPtr, FSharpOption<Tuple<Qualerel.Rect, bool, Qualerel.OSWindowPlacement>>>
        {
            /// <summary>
            /// Maps a handle to an optional triple of bounds, a flag and an OS placement; None is
            /// null.
            /// </summary>
            public Qualerel.WindowGroup @this;

            [System.Diagnostics.DebuggerNonUserCode]
            internal LookupPlacementFunc(Qualerel.WindowGroup @this)
            {
                this.@this = @this;
            }
        }
    }
}
