/*
 * Builds the event-binding functions and lazily generated menu sequences that the tab-strip drag
 * and context-menu code consumes. The FSharpFunc subclasses come in sets per event source (a
 * timer's Tick, a text box's LostFocus, a form's Closed): each set has functions that attach or
 * detach an EventHandler on a captured control, and a shared stateless converter that turns a
 * curried callback (sender, then args) into an EventHandler. The GeneratedSequenceBase subclasses
 * are state machines. The integer pc records which item was yielded last, GenerateNext advances
 * it, and LastGenerated exposes the item. TabContextMenuSequence nests CloseTabMenuSequence to
 * build the close-tab popup, while PinMenuItemSequence and OffScreenDirectionLabels produce their
 * lists on their own.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
namespace EventBindings
{
    internal static partial class DragHandlerClosures
    {
        [Serializable]
        internal sealed partial class GroupInfoTimerHolder : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the timer so that this function can later work on that timer's Tick event.
            /// The closure keeps a reference to the timer for as long as the closure itself is
            /// alive.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal GroupInfoTimerHolder(System.Windows.Forms.Timer groupInfoTimer)
            {
                this.groupInfoTimer = groupInfoTimer;
            }
        }
        [Serializable]
        internal sealed partial class GroupInfoTimerUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the timer whose Tick event this function detaches handlers from. It pairs
            /// with the attach function for the same timer.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal GroupInfoTimerUnsubscriber(System.Windows.Forms.Timer groupInfoTimer)
            {
                this.groupInfoTimer = groupInfoTimer;
            }
            /// <summary>
            /// Removing a delegate that was never added leaves the invocation list unchanged. To
            /// detach, the caller must pass the same EventHandler that was attached. Returning null
            /// is how F# represents the unit value.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { groupInfoTimer.Tick -= eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class CallbackToEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            /// <summary>
            /// Converter with no captured state; callers reach it through the Instance set in the
            /// type initializer.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal CallbackToEventHandler() { }
            /// <summary>
            /// Wraps the curried callback in a TabStripHelpers.EventCallbackWrapper and binds that
            /// wrapper's Invoke as the handler, so a raised event is forwarded to the callback.
            /// Each call builds a new wrapper and a new delegate.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) { return new EventHandler(new TabStripHelpers.EventCallbackWrapper(callback).Invoke); }
            /// <summary>
            /// Type initializer that creates the one shared Instance before first use. No per-call
            /// state is kept, so one object serves every caller.
            /// </summary>
            static CallbackToEventHandler() { Instance = new DragHandlerClosures.CallbackToEventHandler(); }
        }
        [Serializable]
        internal sealed partial class TimerTickHolder : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the timer for this function, which works on that timer's Tick event.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal TimerTickHolder(System.Windows.Forms.Timer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
        }
        [Serializable]
        internal sealed partial class TimerTickUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the timer whose Tick subscription this function removes.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal TimerTickUnsubscriber(System.Windows.Forms.Timer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            /// <summary>
            /// Detaches the given delegate from the captured timer's Tick event; the caller must
            /// pass the delegate that was attached. Null stands for F# unit.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.Tick -= eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class CallbackToEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CallbackToEventHandlerFactory() { }
            /// <summary>
            /// Same conversion as CallbackToEventHandler: builds a new EventCallbackWrapper around
            /// the callback for each call and returns its Invoke as an EventHandler.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) { return new EventHandler(new TabStripHelpers.EventCallbackWrapper(callback).Invoke); }
            /// <summary>
            /// Creates the single shared Instance of this stateless converter.
            /// </summary>
            static CallbackToEventHandlerFactory() { Instance = new DragHandlerClosures.CallbackToEventHandlerFactory(); }
        }
        [Serializable]
        internal sealed partial class TextBoxLostFocusSubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the text box whose LostFocus event this function subscribes to.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal TextBoxLostFocusSubscriber(System.Windows.Forms.TextBox eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            /// <summary>
            /// Appends the delegate to LostFocus. Adding the same delegate twice makes it run twice
            /// per event, so the caller must attach it only once.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.LostFocus += eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class TextBoxLostFocusUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the text box whose LostFocus subscription this function removes.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal TextBoxLostFocusUnsubscriber(System.Windows.Forms.TextBox eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            /// <summary>
            /// Removes one occurrence of the delegate from LostFocus. A delegate that was never
            /// added is ignored.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.LostFocus -= eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class CallbackToLostFocusHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CallbackToLostFocusHandler() { }
            /// <summary>
            /// Unlike the Tick converters, this one wraps the callback in
            /// TabStripHelpers.CallbackEventHandler rather than EventCallbackWrapper. A new wrapper
            /// is created on every call.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) { return new EventHandler(new TabStripHelpers.CallbackEventHandler(callback).Invoke); }
            /// <summary>
            /// Creates the single shared Instance used for LostFocus bindings.
            /// </summary>
            static CallbackToLostFocusHandler() { Instance = new DragHandlerClosures.CallbackToLostFocusHandler(); }
        }
        [Serializable]
        internal sealed partial class FormClosedSubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the AppForm whose Closed event this function subscribes to.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal FormClosedSubscriber(Qualerel.Win32.Forms.AppForm form)
            {
                this.form = form;
            }
            /// <summary>
            /// Casts the AppForm to System.Windows.Forms.Form to reach the Closed event, then
            /// attaches the delegate to it.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { ((System.Windows.Forms.Form)form).Closed += eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class FormClosedUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Captures the AppForm whose Closed subscription this function removes.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal FormClosedUnsubscriber(Qualerel.Win32.Forms.AppForm form)
            {
                this.form = form;
            }
            /// <summary>
            /// Goes through the same Form cast as the subscriber, so both calls act on one event.
            /// The delegate passed here must match the one that was attached.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { ((System.Windows.Forms.Form)form).Closed -= eventDelegate; return null; }
        }
        [Serializable]
        internal sealed partial class CallbackToClosedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CallbackToClosedHandler() { }
            /// <summary>
            /// Wraps the callback in a TabStripHelpers.CallbackEventHandler, as the LostFocus
            /// converter does.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) { return new EventHandler(new TabStripHelpers.CallbackEventHandler(callback).Invoke); }
            /// <summary>
            /// Creates the single shared Instance used for Closed bindings.
            /// </summary>
            static CallbackToClosedHandler() { Instance = new DragHandlerClosures.CallbackToClosedHandler(); }
        }
        [Serializable,System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto),CompilationMapping(SourceConstructFlags.Closure),System.Runtime.CompilerServices.SpecialName]
        sealed partial class OffScreenDirectionLabels:GeneratedSequenceBase<string>
        {
            /// <summary>
            /// Yields a localized direction label for each side of the monitor's display rectangle
            /// that the point (centerX, centerY) lies beyond, checking Left, Right, Up and Down in
            /// that order. The screen and the coordinates are captured at construction; pc and
            /// current hold the progress of the enumeration.
            /// </summary>
            public OffScreenDirectionLabels(Qualerel.MonitorScreen screen,int centerX,int centerY,int pc,string current)
            {
                this.screen = screen;
                this.centerX = centerX;
                this.centerY = centerY;
                this.pc = pc;
                this.current = current;
            }
            /// <summary>
            /// A return of 1 means current holds a new label, and a return of 0 means the sequence
            /// has ended. The pc value 1 to 4 records which check produced the last label, so the
            /// next call resumes with the following check. For example, with centerX -10, centerY
            /// 900 and a 1024x768 rectangle, the first call yields Left. The next call finds -10 is
            /// not above 1024 and 900 is not below 0, then yields Down because 900 exceeds 768. The
            /// third call returns 0.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<string> next)
            {
                int step = this.pc;
                // A pc of 0 (a fresh enumerator) or any value outside 1 to 5 starts at the Left
                // test. When the point is not left of the screen, the code falls through to step 1
                // within the same call.
                if (step < 1 || step > 5)
                {
                    if (this.centerX < 0)
                    {
                        this.pc = 1;
                        this.current = Qualerel.Localization.getString("Left");
                        return 1;
                    }
                    step = 1;
                }
                if (step == 1)
                {
                    // The X coordinate is tested against the rectangle's Width, not its Right
                    // edge. The same holds for Y and Height further down.
                    System.Drawing.Rectangle rectangle = this.screen.mon.displayRect.Rectangle;
                    if (this.centerX > rectangle.Width)
                    {
                        this.pc = 2;
                        this.current = Qualerel.Localization.getString("Right");
                        return 1;
                    }
                    step = 2;
                }
                if (step == 2)
                {
                    if (this.centerY < 0)
                    {
                        this.pc = 3;
                        this.current = Qualerel.Localization.getString("Up");
                        return 1;
                    }
                    step = 3;
                }
                if (step == 3)
                {
                    System.Drawing.Rectangle rectangle0 = this.screen.mon.displayRect.Rectangle;
                    if (this.centerY > rectangle0.Height)
                    {
                        this.pc = 4;
                        this.current = Qualerel.Localization.getString("Down");
                        return 1;
                    }
                }
                // Reaching this line means no further side remains to check. pc 5 makes any later
                // call land here again and return 0.
                this.pc= 5;
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Forces the terminal state, so that any later GenerateNext call returns 0.
            /// </summary>
            public override void Close()
            {
                this.pc = 5;
            }
            /// <summary>
            /// Reports false in every state, including the default branch. No state here needs
            /// disposing when enumeration stops early.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch(this.pc)
                    {
                        case 0:
                        case 5:
                        {
                            return false;
                        }
                        case 1:
                        {
                            return false;
                        }
                        case 2:
                        {
                            return false;
                        }
                        case 3:
                        {
                            return false;
                        }
                        case 4:
                        {
                            return false;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Returns the label stored by the most recent GenerateNext call that returned 1, or
            /// null once the sequence has ended.
            /// </summary>
            public override string LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }
            /// <summary>
            /// Starts a new enumeration at pc 0 with no current value, reusing the captured screen
            /// and coordinates. Each enumeration of the sequence therefore runs independently.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<string> GetFreshEnumerator()
            {
                return new DragHandlerClosures.OffScreenDirectionLabels(this.screen,this.centerX,this.centerY,0,null);
            }
        }
        [Serializable,System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto),CompilationMapping(SourceConstructFlags.Closure),System.Runtime.CompilerServices.SpecialName]
        internal sealed partial class PinMenuItemSequence:GeneratedSequenceBase<Qualerel.ContextMenuItem>
        {
            /// <summary>
            /// Yields the items of the pin submenu from the captured ContextMenuItem values. The
            /// edge pair is included only when showEdgeActions is true.
            /// </summary>
            public PinMenuItemSequence(bool showEdgeActions,Qualerel.ContextMenuItem pinItem,Qualerel.ContextMenuItem unpinItem,Qualerel.ContextMenuItem pinEdgeItem,Qualerel.ContextMenuItem unpinEdgeItem,Qualerel.ContextMenuItem pinAllItem,Qualerel.ContextMenuItem unpinAllItem,int pc,Qualerel.ContextMenuItem current)
            {
                this.showEdgeActions = showEdgeActions;
                this.pinItem = pinItem;
                this.unpinItem = unpinItem;
                this.pinEdgeItem = pinEdgeItem;
                this.unpinEdgeItem = unpinEdgeItem;
                this.pinAllItem = pinAllItem;
                this.unpinAllItem = unpinAllItem;
                this.pc = pc;
                this.current = current;
            }
            /// <summary>
            /// Order of items: pinItem, unpinItem, separator, then pinEdgeItem, unpinEdgeItem and a
            /// separator only when showEdgeActions is true, then pinAllItem and unpinAllItem. That
            /// makes 9 items with edge actions and 6 without. Each case sets the pc of the item it
            /// yields, and the next call resumes from that pc.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Qualerel.ContextMenuItem> next)
            {
                switch(this.pc)
                {
                    case 1:
                        this.pc = 2;
                        this.current = this.unpinItem;
                        return 1;
                    case 2:
                        this.pc = 3;
                        this.current = Qualerel.ContextMenuItem.CmiSeparator;
                        return 1;
                    case 3:
                        // Without edge actions the code jumps straight to pc 7, so the second
                        // separator is skipped as well as the edge pair. The group then flows
                        // directly from the first separator into pin-all.
                        if(this.showEdgeActions)
                        {
                            this.pc = 4;
                            this.current = this.pinEdgeItem;
                            return 1;
                        }
                        this.pc = 7;
                        this.current = this.pinAllItem;
                        return 1;
                    case 4:
                        this.pc = 5;
                        this.current = this.unpinEdgeItem;
                        return 1;
                    case 5:
                        this.pc = 6;
                        this.current = Qualerel.ContextMenuItem.CmiSeparator;
                        return 1;
                    case 6:
                        this.pc = 7;
                        this.current = this.pinAllItem;
                        return 1;
                    case 7:
                        this.pc= 8;
                        this.current = this.unpinAllItem;
                        return 1;
                    case 8:
                        // Moves past the last item into the terminal state. Control then reaches
                        // the end, where current is cleared and 0 is returned.
                        this.pc= 9;
                        break;
                    case 9:
                        break;
                    // pc 0 from GetFreshEnumerator, or any value not listed, yields the first
                    // item.
                    default:
                        this.pc = 1;
                        this.current = this.pinItem;
                        return 1;
                }
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Sets the terminal pc 9, so that any later call returns 0 without yielding.
            /// </summary>
            public override void Close()
            {
                this.pc = 9;
            }
            /// <summary>
            /// Returns false in every state; the sequence holds nothing that needs releasing.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch(this.pc)
                    {
                        case 0:
                        case 9:
                        {
                            return false;
                        }
                        case 1:
                        {
                            return false;
                        }
                        case 2:
                        {
                            return false;
                        }
                        case 3:
                        {
                            return false;
                        }
                        case 4:
                        {
                            return false;
                        }
                        case 5:
                        {
                            return false;
                        }
                        case 6:
                        {
                            return false;
                        }
                        case 7:
                        {
                            return false;
                        }
                        case 8:
                        {
                            return false;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Returns the item yielded last; this is null after the sequence has finished.
            /// </summary>
            public override Qualerel.ContextMenuItem LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }
            /// <summary>
            /// Creates a new enumerator at pc 0 with the same captured items and flag.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<Qualerel.ContextMenuItem> GetFreshEnumerator()
            {
                return new DragHandlerClosures.PinMenuItemSequence(this.showEdgeActions,this.pinItem,this.unpinItem,this.pinEdgeItem,this.unpinEdgeItem,this.pinAllItem,this.unpinAllItem,0,null);
            }
        }
        [Serializable,System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto),CompilationMapping(SourceConstructFlags.Closure),System.Runtime.CompilerServices.SpecialName]
        internal sealed partial class TabContextMenuSequence:GeneratedSequenceBase<FSharpOption<Qualerel.ContextMenuItem>>
        {
            /// <summary>
            /// Yields the tab context menu as options. The order is: move-group menu, separator,
            /// detach popup, separator, close popup, separator, window-behavior popup, then tab
            /// position, direction, pin, color and name submenus, separator, system submenu,
            /// manager item. A slot whose current is null yields None, so a consumer must skip
            /// those entries. The two built popups in cases 2 and 6 are constructed only when the
            /// enumeration reaches them.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<FSharpOption<Qualerel.ContextMenuItem>> next)
            {
                switch(this.pc)
                {
                    case 1:
                        this.pc = 2;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.CmiSeparator);
                        return 1;
                    case 2:
                    {
                        this.pc = 3;
                        // Builds the list of groups this tab can be moved into. HwndGroupFilter
                        // and AttachTabToGroupAction are constructed with the tab's hwnd, and the
                        // action also gets the Owner.
                        FSharpList<Qualerel.ContextMenuItem> attachTabsToGroupMenu = DragHandlerClosures.BuildGroupTargetMenu(this.Owner,this.menuScale,this.state,this.usable,this.linkScreens,this.linkDisplays,this.linkBounds,new DragHandlerClosures.HwndGroupFilter(this.hwnd),new DragHandlerClosures.AttachTabToGroupAction(this.Owner,this.hwnd));
                        FSharpOption<Qualerel.ContextMenuItem> attachMenu = null;
                        // TailOrNull is null only for the empty list. The attach popup is
                        // therefore built only when at least one target group exists.
                        if (attachTabsToGroupMenu.TailOrNull != null)
                        {
                            string attachTitle = Qualerel.Localization.getString("DetachAndDockingTabToGroup");
                            // The popup gets a flag list holding 1 when the owner's group z-order
                            // list has at most one entry. Otherwise it gets an empty List2.
                            Qualerel.List2<int> attachFlags = this.Owner.groupProperties.zorder.value.listValue.Length <= 1
                                ? new Qualerel.List2<int>(FSharpOption<IEnumerable<int>>.Some(FSharpList<int>.Cons(1, FSharpList<int>.Empty)))
                                : new Qualerel.List2<int>(null);
                            attachMenu = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(attachTitle, null, new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(attachTabsToGroupMenu)), attachFlags)));
                        }
                        // Maps each of the captured detach-position items through
                        // MenuItemToOption.
                        FSharpList<FSharpOption<Qualerel.ContextMenuItem>> positionItems = ListModule.Map<Qualerel.ContextMenuItem, FSharpOption<Qualerel.ContextMenuItem>>(DragHandlerClosures.MenuItemToOption.Instance, this.detachTabPositionItems);
                        // The separator between the position items and the attach popup is added
                        // only when both exist. This prevents a separator from leading or trailing
                        // the popup.
                        FSharpList<FSharpOption<Qualerel.ContextMenuItem>> separatorItems = attachMenu != null && this.detachTabPositionItems.TailOrNull != null
                            ? FSharpList<FSharpOption<Qualerel.ContextMenuItem>>.Cons(FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.CmiSeparator), FSharpList<FSharpOption<Qualerel.ContextMenuItem>>.Empty)
                            : FSharpList<FSharpOption<Qualerel.ContextMenuItem>>.Empty;
                        // The list is ordered as positions, then the optional separator, then
                        // attachMenu. ListModule.Choose with OptionIdentity then turns it into
                        // plain items. If OptionIdentity passes each option through, a None
                        // attachMenu drops out. For example, two positions plus an attach popup
                        // give four items, and no positions with a popup give one.
                        FSharpList<Qualerel.ContextMenuItem> detachItems = ListModule.Choose<FSharpOption<Qualerel.ContextMenuItem>, Qualerel.ContextMenuItem>(DragHandlerClosures.OptionIdentity.Instance, Operators.op_Append<FSharpOption<Qualerel.ContextMenuItem>>(positionItems, Operators.op_Append<FSharpOption<Qualerel.ContextMenuItem>>(separatorItems, FSharpList<FSharpOption<Qualerel.ContextMenuItem>>.Cons(attachMenu, FSharpList<FSharpOption<Qualerel.ContextMenuItem>>.Empty))));
                        FSharpOption<Qualerel.ContextMenuItem> detachMenu = null;
                        // When neither position items nor an attach popup exist, the list is empty
                        // and detachMenu stays None.
                        if (detachItems.TailOrNull != null)
                        {
                            // If the Owner reports more than one action target for this hwnd, the
                            // title names the selected tabs using the TabDetachSelectedFormat
                            // format.
                            FSharpList<IntPtr> targets = this.Owner.actionTargets(this.hwnd);
                            string detachTitle;
                            if (targets.Length > 1)
                            {
                                detachTitle = this.Owner.formatSelectedTabs(this.hwnd, targets, "TabDetachSelectedFormat");
                            }
                            else
                            {
                                string format = Qualerel.Localization.getString("TabDetachThisFormat");
                                string tabName = Qualerel.TabNameHelper.truncate(this.Owner.ts.tabInfo(Qualerel.Tab.NewTab(this.hwnd)).text);
                                // Both the {TabName} and the {0} placeholders are replaced, so the
                                // localized format may use either one. The tab's text is shortened
                                // by TabNameHelper.truncate first.
                                detachTitle = format.Replace("{TabName}", tabName).Replace("{0}", tabName);
                            }
                            detachMenu = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(detachTitle, null, new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(detachItems)), new Qualerel.List2<int>(null))));
                        }
                        // detachMenu may be null here, in which case this slot yields None rather
                        // than being skipped. pc 3 then yields the following separator as usual.
                        this.current = detachMenu;
                        return 1;
                    }
                    case 3:
                        this.pc = 4;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.CmiSeparator);
                        return 1;
                    case 4:
                        this.pc = 5;
                        // Materializes a fresh CloseTabMenuSequence (started at pc 0) into a list
                        // with SeqModule.ToList. That list becomes the contents of the
                        // CloseTabMenu popup, built with the same showEdgeActions flag and close
                        // items.
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(Qualerel.Localization.getString("CloseTabMenu"), null, new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(SeqModule.ToList<Qualerel.ContextMenuItem>(new DragHandlerClosures.CloseTabMenuSequence(this.showEdgeActions, this.closeTabItem, this.closeRightTabsItem, this.closeLeftTabsItem, this.closeOtherTabsItem, this.closeEdgeTabsItem, this.closeAllTabsItem, 0, null)))), new Qualerel.List2<int>(null))));
                        return 1;
                    case 5:
                        this.pc = 6;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.CmiSeparator);
                        return 1;
                    case 6:
                    {
                        this.pc = 7;
                        string behaviorTitle = Qualerel.Localization.getString("WindowBehaviorMenu");
                        string lockTitle = Qualerel.Localization.getString("LockWindowPositionMenu");
                        // The toggle closure captures Owner, so its Owner state, not a snapshot
                        // taken here, is what it works on.
                        FSharpFunc<Unit, Unit> lockCallback = new DragHandlerClosures.LockWindowPositionToggle(this.Owner);
                        // The lock item gets a flag list holding 8 while
                        // groupProperties.lockWindowPosition is true. Otherwise it gets an empty
                        // List2.
                        Qualerel.List2<int> lockFlags = this.Owner.groupProperties.lockWindowPosition
                            ? new Qualerel.List2<int>(FSharpOption<IEnumerable<int>>.Some(FSharpList<int>.Cons(8, FSharpList<int>.Empty)))
                            : new Qualerel.List2<int>(null);
                        Qualerel.ContextMenuItem lockItem = Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(lockTitle, null, lockCallback, lockFlags));
                        // Builds one item for each (string, string) pair in
                        // SnapTabMarginMode.choices through SnapTabMarginModeItem, which captures
                        // Owner. The items are wrapped in the SnapTabMarginMode popup.
                        Qualerel.ContextMenuItem snapMarginMenu = Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(Qualerel.Localization.getString("SnapTabMarginMode"), null, new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(ListModule.Map<Tuple<string, string>, Qualerel.ContextMenuItem>(new DragHandlerClosures.SnapTabMarginModeItem(this.Owner), Qualerel.SnapTabMarginMode.choices))), new Qualerel.List2<int>(null)));
                        // The window-behavior popup always holds exactly two items: the lock
                        // toggle first, then the snap-margin popup.
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(behaviorTitle, null, new Qualerel.List2<Qualerel.ContextMenuItem>(FSharpOption<IEnumerable<Qualerel.ContextMenuItem>>.Some(FSharpList<Qualerel.ContextMenuItem>.Cons(lockItem, FSharpList<Qualerel.ContextMenuItem>.Cons(snapMarginMenu, FSharpList<Qualerel.ContextMenuItem>.Empty)))), new Qualerel.List2<int>(null))));
                        return 1;
                    }
                    case 7:
                        this.pc = 8;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.tabPositionSubMenu);
                        return 1;
                    case 8:
                        // When the tab strip allows only one edge, this slot yields None (null
                        // current with return 1) instead of the direction submenu. The extra pc 9
                        // keeps that path separate from pc 10.
                        if(this.Owner.ts.allowedEdges.edgeList.Length == 1)
                        {
                            this.pc = 9;
                            this.current = null;
                            return 1;
                        }
                        this.pc = 10;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.tabDirectionSubMenu);
                        return 1;
                    // Both paths from case 8 converge here, so the pin submenu follows whether or
                    // not the direction submenu was shown.
                    case 9:
                    case 10:
                        this.pc = 11;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.tabPinSubMenu);
                        return 1;
                    case 11:
                        this.pc = 12;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.tabColorSubMenu);
                        return 1;
                    case 12:
                        this.pc = 13;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.tabNameSubMenu);
                        return 1;
                    case 13:
                        this.pc = 14;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(Qualerel.ContextMenuItem.CmiSeparator);
                        return 1;
                    case 14:
                        this.pc = 15;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.systemSubMenu);
                        return 1;
                    case 15:
                        this.pc = 16;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.managerItem);
                        return 1;
                    case 16:
                        // The manager item was the last one yielded. pc 17 is set and control
                        // reaches the end, where 0 is returned.
                        this.pc = 17;
                        break;
                    case 17:
                        break;
                    // A fresh enumerator at pc 0 starts with moveTabGroupToGroupMenu, which is
                    // wrapped in Some as given.
                    default:
                        this.pc = 1;
                        this.current = FSharpOption<Qualerel.ContextMenuItem>.Some(this.moveTabGroupToGroupMenu);
                        return 1;
                }
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Sets the terminal pc 17, so that later calls return 0.
            /// </summary>
            public override void Close()
            {
                this.pc = 17;
            }
            /// <summary>
            /// Returns false for pc 0 through 17 and for any other value.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch(this.pc)
                    {
                        case 0:
                        case 17:
                        {
                            return false;
                        }
                        case 1:
                        {
                            return false;
                        }
                        case 2:
                        {
                            return false;
                        }
                        case 3:
                        {
                            return false;
                        }
                        case 4:
                        {
                            return false;
                        }
                        case 5:
                        {
                            return false;
                        }
                        case 6:
                        {
                            return false;
                        }
                        case 7:
                        {
                            return false;
                        }
                        case 8:
                        {
                            return false;
                        }
                        case 9:
                        {
                            return false;
                        }
                        case 10:
                        {
                            return false;
                        }
                        case 11:
                        {
                            return false;
                        }
                        case 12:
                        {
                            return false;
                        }
                        case 13:
                        {
                            return false;
                        }
                        case 14:
                        {
                            return false;
                        }
                        case 15:
                        {
                            return false;
                        }
                        case 16:
                        {
                            return false;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Returns the option yielded last. A null value here stands for None: either a None
            /// slot or the end of the sequence.
            /// </summary>
            public override FSharpOption<Qualerel.ContextMenuItem> LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }
            /// <summary>
            /// Copies every captured menu input into a new enumerator at pc 0, so each enumeration
            /// rebuilds the detach and behavior popups from the Owner's state at that moment.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<FSharpOption<Qualerel.ContextMenuItem>> GetFreshEnumerator()
            {
                return new DragHandlerClosures.TabContextMenuSequence(this.Owner,this.hwnd,this.menuScale,this.state,this.usable,this.linkScreens,this.linkDisplays,this.linkBounds,this.showEdgeActions,this.tabDirectionSubMenu,this.tabPositionSubMenu,this.tabPinSubMenu,this.tabColorSubMenu,this.tabNameSubMenu,this.systemSubMenu,this.closeTabItem,this.closeRightTabsItem, this.closeLeftTabsItem,this.closeOtherTabsItem,this.closeEdgeTabsItem,this.closeAllTabsItem,this.managerItem,this.detachTabPositionItems,this.moveTabGroupToGroupMenu,0,null);
            }
        }
        [Serializable,System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,CharSet=System.Runtime.InteropServices.CharSet.Auto),CompilationMapping(SourceConstructFlags.Closure),System.Runtime.CompilerServices.SpecialName]
        sealed partial class CloseTabMenuSequence:GeneratedSequenceBase<Qualerel.ContextMenuItem>
        {
            /// <summary>
            /// Yields the close-tab submenu items. The edge-close item appears only when
            /// showEdgeActions is true.
            /// </summary>
            public CloseTabMenuSequence(bool showEdgeActions,Qualerel.ContextMenuItem closeTabItem,Qualerel.ContextMenuItem closeRightTabsItem,Qualerel.ContextMenuItem closeLeftTabsItem,Qualerel.ContextMenuItem closeOtherTabsItem,Qualerel.ContextMenuItem closeEdgeTabsItem,Qualerel.ContextMenuItem closeAllTabsItem,int pc,Qualerel.ContextMenuItem current)
            {
                this.showEdgeActions = showEdgeActions;
                this.closeTabItem = closeTabItem;
                this.closeRightTabsItem = closeRightTabsItem;
                this.closeLeftTabsItem = closeLeftTabsItem;
                this.closeOtherTabsItem = closeOtherTabsItem;
                this.closeEdgeTabsItem = closeEdgeTabsItem;
                this.closeAllTabsItem = closeAllTabsItem;
                this.pc = pc;
                this.current = current;
            }
            /// <summary>
            /// Order of items: closeTabItem, separator, closeLeftTabsItem, closeRightTabsItem,
            /// separator, closeOtherTabsItem, closeEdgeTabsItem only with edge actions, then
            /// closeAllTabsItem. That makes 8 items with edge actions and 7 without. The left item
            /// comes before the right one even though the constructor takes them in the opposite
            /// order.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Qualerel.ContextMenuItem> next)
            {
                switch(this.pc)
                {
                    case 1:
                        this.pc = 2;
                        this.current = Qualerel.ContextMenuItem.CmiSeparator;
                        return 1;
                    case 2:
                        this.pc = 3;
                        this.current = this.closeLeftTabsItem;
                        return 1;
                    case 3:
                        this.pc = 4;
                        this.current = this.closeRightTabsItem;
                        return 1;
                    case 4:
                        this.pc = 5;
                        this.current = Qualerel.ContextMenuItem.CmiSeparator;
                        return 1;
                    case 5:
                        this.pc = 6;
                        this.current = this.closeOtherTabsItem;
                        return 1;
                    case 6:
                        // Without edge actions the code jumps to pc 8 and yields close-all
                        // directly. The next call then ends the sequence just as it would after
                        // case 7.
                        if(this.showEdgeActions)
                        {
                            this.pc = 7;
                            this.current = this.closeEdgeTabsItem;
                            return 1;
                        }
                        this.pc = 8;
                        this.current = this.closeAllTabsItem;
                        return 1;
                    case 7:
                        this.pc = 8;
                        this.current = this.closeAllTabsItem;
                        return 1;
                    case 8:
                        this.pc = 9;
                        break;
                    case 9:
                        break;
                    // pc 0, as set by TabContextMenuSequence and GetFreshEnumerator, yields
                    // closeTabItem first.
                    default:
                        this.pc = 1;
                        this.current = this.closeTabItem;
                        return 1;
                }
                this.current = null;
                return 0;
            }
            /// <summary>
            /// Sets the terminal pc 9, so that later calls return 0.
            /// </summary>
            public override void Close()
            {
                this.pc = 9;
            }
            /// <summary>
            /// Returns false in every state; nothing needs cleanup when enumeration stops early.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch(this.pc)
                    {
                        case 0:
                        case 9:
                        {
                            return false;
                        }
                        case 1:
                        {
                            return false;
                        }
                        case 2:
                        {
                            return false;
                        }
                        case 3:
                        {
                            return false;
                        }
                        case 4:
                        {
                            return false;
                        }
                        case 5:
                        {
                            return false;
                        }
                        case 6:
                        {
                            return false;
                        }
                        case 7:
                        {
                            return false;
                        }
                        case 8:
                        {
                            return false;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Returns the item yielded last, or null once the sequence has ended.
            /// </summary>
            public override Qualerel.ContextMenuItem LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.current;
                }
            }
            /// <summary>
            /// Creates a new enumerator at pc 0 with the same flag and close items.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<Qualerel.ContextMenuItem> GetFreshEnumerator()
            {
                return new DragHandlerClosures.CloseTabMenuSequence(this.showEdgeActions,this.closeTabItem,this.closeRightTabsItem,this.closeLeftTabsItem,this.closeOtherTabsItem,this.closeEdgeTabsItem,this.closeAllTabsItem,0,null);
            }
        }
    }
}
