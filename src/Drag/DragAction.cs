using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;
using Timer = System.Windows.Forms.Timer;

namespace Qualerel
{
    /// <summary>
    /// One drag, from its start to its drop or cancel, on the thread that began it. A window of its
    /// own holds the mouse capture and a timer follows the pointer (MouseTrackingAction): it moves
    /// the drag image, enters and leaves the targets under the pointer (a group's strips; the own
    /// group's window through its session; another group's window body through that group), lets a
    /// group the pointer rests on come forward, and ends with a drop on the release, or a cancel on
    /// Esc or a lost capture.
    /// </summary>
    public sealed class DragAction
    {
        [DllImport("user32.dll")] static extern IntPtr SetCapture(IntPtr hwnd);

        public readonly DragActionInfo info;
        public readonly WindowSystem os = new WindowSystem();
        public readonly Cell<Pt> ptScreenCell;
        public readonly Cell<FSharpOption<IDragState>> dragStateCell = new Cell<FSharpOption<IDragState>>(null);
        public readonly Cell<FSharpOption<AnimationWindow>> animationWindowCell = new Cell<FSharpOption<AnimationWindow>>(null);
        public readonly Cell<FSharpOption<Window>> captureWindowCell = new Cell<FSharpOption<Window>>(null);
        /// <summary>The groups of the targets (each once), as the hover goes by them.</summary>
        public readonly FSharpList<Tuple<object, IDragHoverGroup>> hoverGroups;
        /// <summary>The target the pointer is on.</summary>
        public FSharpOption<IntPtr> activeTarget;
        /// <summary>The group the drag started in, while it runs a session over its own window.</summary>
        public FSharpOption<object> ownGroup;
        public FSharpOption<IOwnWindowDragSession> ownSession;
        /// <summary>What a cancel undoes, newest first.</summary>
        public FSharpList<FSharpFunc<Unit, Unit>> hoverRestores = FSharpList<FSharpFunc<Unit, Unit>>.Empty;
        public bool began, hasEnded;
        bool overOwn;
        /// <summary>Counts the hovers: a group brought forward holds only while its hover does.</summary>
        public long hoverEpoch;
        FSharpOption<TabEdges.DragHoverState<IntPtr>> hoverState;
        readonly Timer timer = new Timer { Interval = 15 };

        public DragAction(DragActionInfo info, int dragId)
        {
            this.info = info;
            ptScreenCell = new Cell<Pt>(info.initialPt);
            hoverGroups = ListModule.DistinctBy(DragHelpers.TupleObjectSelector.Instance, ListModule.Choose(DragHelpers.GroupTargetSelector.Instance, info.targets.values.listValue));
        }

        public Window captureWindow => captureWindowCell.value.Value;
        /// <summary>The drag image is the tab and its window at this scale.</summary>
        public double dragScale => TabEdges.dragPreviewScale;
        /// <summary>Some target is a side strip (left or right edge).</summary>
        public bool hasSideTargets => ListModule.Exists(FuncConvert.FromFunc<IDragDropTarget, bool>(t => t is IGroupDragTarget g && g.runsAcross), info.targets.values.listValue);
        /// <summary>A drag over its own window puts the group back itself when it is cut short.</summary>
        public bool requiresOwnRollback => ownSession != null && !hasEnded;
        public bool isLeftMouseButtonDown() => KeyboardNative.IsKeyPressed(1);

        FSharpOption<IDragDropTarget> targetOf(IntPtr hwnd) => new DragHelpers.TargetLookup(info.targets).Invoke(hwnd);
        object groupOf(IntPtr hwnd) => targetOf(hwnd)?.Value is IGroupDragTarget g ? g.group : null;

        public bool isOwnTarget(IntPtr hwnd) => ownGroup != null && ReferenceEquals(groupOf(hwnd), ownGroup.Value);
        public bool sameGroup(IntPtr a, IntPtr b) { object g = groupOf(a); return g != null && ReferenceEquals(g, groupOf(b)); }
        /// <summary>The strip the pointer is on keeps the drag (its bounds hold the point) unless another strip is hit.</summary>
        public bool stripKeeps(IntPtr hwnd, IntPtr hit, Pt pt) => hit == hwnd || targetOf(hit) == null;

        public void start()
        {
            Window capture = os.createWindow(new DragHelpers.WindowProcHandler { @this = this }, int.MinValue, 0x08000080);
            captureWindowCell.set(FSharpOption<Window>.Some(capture));
            SetCapture(capture.hwnd);
            dragStateCell.set(FSharpOption<IDragState>.Some(new DragDetectingState(this)));
            var tracking = new DragHelpers.MouseTrackingAction { @this = this };
            timer.Tick += new DragHelpers.EventForwarder(FuncConvert.FromFunc<object, FSharpFunc<EventArgs, Unit>>(sender => tracking)).Invoke;
            new DragHelpers.BeginDragAction { @this = this }.Invoke(null);
            if (hasEnded) return;
            dragStateCell.value.Value.mouseMove(info.initialPt);
            timer.Start();
        }

        /// <summary>Puts the drag image where the pointer holds it.</summary>
        public void placeImage(Pt pt) =>
            OptionModule.Iterate(FuncConvert.FromAction<AnimationWindow>(w => w.Location = new Point(pt.x - (int)(info.imageOffset.x * dragScale), pt.y - (int)(info.imageOffset.y * dragScale))), animationWindowCell.value);

        /// <summary>The topmost window under the point; the program's own windows count only when they are targets.</summary>
        IntPtr windowAt(Pt pt)
        {
            foreach (Window w in os.windowsInZorder)
                if ((targetOf(w.hwnd) != null || Control.FromHandle(w.hwnd) == null) && w.isVisible && !w.isMinimized && w.bounds.containsPoint(pt))
                    return w.hwnd;
            return IntPtr.Zero;
        }

        /// <summary>The target at the point: a strip under it, the strip it is on, the own window's strip, another group's strip.</summary>
        FSharpOption<IntPtr> targetAt(Pt pt, IntPtr visible)
        {
            if (targetOf(visible) != null) return FSharpOption<IntPtr>.Some(visible);
            FSharpOption<IntPtr> kept = OptionModule.Filter(new DragHelpers.StripKeepPredicate { @this = this, Point = pt, hit = visible }, activeTarget);
            if (kept != null) return kept;
            FSharpOption<IntPtr> own = ownSession == null ? null : new DragHelpers.TargetAtFunc { @this = this, Point = pt, session = ownSession.Value, visible = visible }.Invoke(null);
            return own ?? ListModule.TryPick(new DragHelpers.HoverWindowPicker { @this = this, Point = pt, visible = visible }, hoverGroups);
        }

        public void moveDrag(Pt pt)
        {
            OptionModule.Iterate(FuncConvert.FromAction<IDragState>(s => s.mouseMove(pt)), dragStateCell.value);
            if (hasEnded || !began) return;
            IntPtr visible = windowAt(pt);
            FSharpOption<IntPtr> target = targetAt(pt, visible);
            bool own = OptionModule.Exists(new DragHelpers.OwnTargetCheck { @this = this }, target);
            if (ownSession != null && own != overOwn)
            {
                if (own) ownSession.Value.prepareReturn();
                else DragHelpers.LeaveSessionAction.Instance.Invoke(ownSession.Value);
            }
            overOwn = own;
            if (target == null || activeTarget == null || target.Value != activeTarget.Value)
            {
                // An own strip is not left: the tabs stay there unless another strip takes them.
                if (target == null) OptionModule.Iterate(new DragHelpers.ExitPreviousTargetAction { @this = this }, activeTarget);
                else if (OptionModule.Exists(new DragHelpers.NotOwnTargetTest { @this = this }, activeTarget)) new DragHelpers.StripChangeExitAction { @this = this, Window = target.Value }.Invoke(activeTarget.Value);
                activeTarget = null;
                if (target != null) dragEnter(target.Value, pt, false);
            }
            else targetOf(target.Value).Value.dragMove(pt);
            info.onPreview.Invoke(Tuple.Create(target == null ? FSharpOption<Pt>.Some(pt) : null, visible));
        }

        public void dragEnter(IntPtr hwnd, Pt pt, bool initial)
        {
            FSharpOption<IDragDropTarget> target = targetOf(hwnd);
            activeTarget = target != null && target.Value.dragEnter(info.data, pt) ? FSharpOption<IntPtr>.Some(hwnd) : null;
            if (initial) overOwn = OptionModule.Exists(new DragHelpers.OwnTargetSkip { @this = this }, activeTarget);
        }

        public void exitTarget(IntPtr hwnd)
        {
            if (activeTarget != null && activeTarget.Value == hwnd) activeTarget = null;
            OptionModule.Iterate(FuncConvert.FromAction<IDragDropTarget>(t => t.dragExit()), targetOf(hwnd));
        }

        /// <summary>
        /// The pointer resting (within the drag distance, 300 ms) on another group's window brings
        /// that group forward; the own group does not, while its strip holds the drag.
        /// </summary>
        public void hoverTick(Pt pt)
        {
            IntPtr visible = windowAt(pt);
            FSharpOption<Tuple<IDragHoverGroup, FSharpOption<object>>> pick = new DragHelpers.HoverGroupPicker { @this = this, hoverWindow = visible }.Invoke(null);
            if (pick != null && new DragHelpers.OwnGroupActiveTargetTest { @this = this }.Invoke(pick.Value)) pick = null;
            if (pick == null)
            {
                hoverState = null;
                return;
            }
            if (hoverState == null || hoverState.Value.target != visible) hoverEpoch++;
            var next = TabEdges.UpdateDragHover(Environment.TickCount, SystemInformation.DragSize.Width, OptionModule.Map(new DragHelpers.ConstantWindowSelector(visible), pick), pt.y, pt.x, hoverState, null);
            hoverState = next.Item1;
            if (!next.Item2) return;
            new DragHelpers.HoverFrontAction { @this = this, Point = pt, visible = visible, epoch = hoverEpoch, captureHwnd = captureWindow.hwnd, captureThread = Thread.CurrentThread.ManagedThreadId }.Invoke(pick.Value);
            // The z-order changed: the own window's cached hit no longer holds.
            OptionModule.Iterate(DragHelpers.RefreshHitAction.Instance, ownSession);
        }

        /// <summary>The button went up: a drop, unless the drag never began (a click).</summary>
        public void captureEnded(Pt pt) => finish(pt, !(dragStateCell.value?.Value is DragDetectingState));

        public void abort() => new DragHelpers.FinishDragAction { @this = this }.Invoke(null);

        public void abortThen(FSharpFunc<Unit, Unit> then) => new DragHelpers.FinishThenCompleteAction { @this = this, complete = then }.Invoke(null);

        /// <summary>Ends the drag once: drops at pt (on the target, else in free space) or cancels, then lets everything go.</summary>
        public void finish(Pt pt, bool drop)
        {
            if (hasEnded) return;
            hasEnded = true;
            timer.Stop();
            ptScreenCell.set(pt);
            FSharpOption<IDragState> state = dragStateCell.value;
            try
            {
                if (drop)
                {
                    if (activeTarget != null) new DragHelpers.TargetPointDropAction { @this = this, targetHwnd = activeTarget.Value, target = targetOf(activeTarget.Value).Value }.Invoke(pt);
                    else info.onDrop.Invoke(pt);
                    OptionModule.Iterate(DragHelpers.CompleteSessionAction.Instance, ownSession);
                }
                else if (ownSession != null)
                {
                    new DragHelpers.CancelSessionAction { @this = this }.Invoke(ownSession.Value);
                    ((IDisposable)ownSession.Value).Dispose();
                }
                else new DragHelpers.ExitActiveTargetAction(this).Invoke(null);
            }
            finally
            {
                ListModule.Iterate(new DragHelpers.EndHoverAction(drop), hoverGroups);
                TabEdges.cleanupDrag(ListModule.OfArray(new FSharpFunc<Unit, Unit>[] {
                    new DragHelpers.ReleaseCaptureAction { @this = this }, new DragHelpers.DisposeCaptureAction { @this = this },
                    new DragHelpers.DisposeTimerAction(timer), new DragHelpers.DisposeOptionalStateAction(state), new DragHelpers.DisposeAnimationAction { @this = this } }));
                DragHelpers.ForEachDragTarget(this, DragHelpers.SafeInvokeStep.Instance, null);
                DragHelpers.ForEachDragNotification(this, DragHelpers.SafeInvokeStep.Instance, null);
                DragHelpers.InvokeTabDragCallback(this, null);
                // A drag that never began (a click) clears itself; one that did ends through the parent.
                (began ? info.onEnd : info.onClear).Invoke(null);
            }
        }

        /// <summary>The capture window's messages: moves, the release, a lost capture and Esc.</summary>
        public int wndProc(Win32Message msg)
        {
            switch (msg.msg)
            {
                case 0x0200: moveDrag(DragHelpers.UpdateScreenPoint(this, msg, null)); return 0;
                case 0x0202: captureEnded(DragHelpers.UpdateScreenPoint(this, msg, null)); return 0;
                case 0x0215: if (captureWindowCell.value != null && msg.lParam != captureWindow.hwnd) new DragHelpers.FinishAtCellAction { @this = this }.Invoke(null); return 0;
                case 0x0100: if (msg.wParam.ToInt32() == 27) { new DragHelpers.FinishAtCellAction { @this = this }.Invoke(null); return 0; } break;
            }
            return msg.def();
        }
    }
}
