using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Starts drags and keeps the windows a drag may be dropped on (DragDropController).</summary>
    public interface IDragDrop
    {
        /// <summary>(the window the drag starts on, the drag image, the point of the image under the pointer, the screen point, the dragged data)</summary>
        void beginDrag(Tuple<IntPtr, FSharpFunc<Unit, Img>, Pt, Pt, object> request);
        void registerTarget(IntPtr hwnd, IDragDropTarget target);
        void unregisterTarget(IntPtr hwnd);
        void registerNotification(IDragDropNotification notification);
        void unregisterNotification(IDragDropNotification notification);
    }

    /// <summary>A window a drag can be dropped on. Every call comes on the drag's thread.</summary>
    public interface IDragDropTarget
    {
        /// <summary>A drag started somewhere (every registered target hears it).</summary>
        void dragBegin();
        /// <summary>The pointer came onto the window; false refuses the data.</summary>
        bool dragEnter(object data, Pt pt);
        void dragMove(Pt pt);
        /// <summary>The pointer left without dropping (or the drag was cancelled over it).</summary>
        void dragExit();
        /// <summary>Dropped here; false when the data could not be taken.</summary>
        bool dragDrop(object data, Pt pt);
        /// <summary>The drag ended, wherever it ended.</summary>
        void dragEnd();
    }

    /// <summary>Hears that drags begin and end.</summary>
    public interface IDragDropNotification
    {
        void dragBegin();
        void dragEnd();
    }

    /// <summary>
    /// What a drag does where no target is: the preview over free space (pt None while over a
    /// target) and the drop there.
    /// </summary>
    public interface IDragDropParent
    {
        void dragBegin();
        void dragPreview(Tuple<FSharpOption<Pt>, object, IntPtr> preview);
        void dragDrop(Tuple<Pt, object> drop);
        void dragEnd();
    }

    /// <summary>A target that is one of a group's strips; group is the group's IDragHoverGroup (and IOwnWindowDragSource).</summary>
    public interface IGroupDragTarget : IDragDropTarget
    {
        object group { get; }
        /// <summary>The strip runs across a side of the window (left or right edge).</summary>
        bool runsAcross { get; }
    }

    /// <summary>A group as a drag passes over its windows.</summary>
    public interface IDragHoverGroup
    {
        /// <summary>The window is one of the group's windows or strips.</summary>
        bool ownsHoverWindow(IntPtr hwnd);
        /// <summary>The strip a drop at this point of the group's window would go to.</summary>
        FSharpOption<IntPtr> bodyDragTarget(Pt pt, FSharpOption<IntPtr> current);
        /// <summary>The pointer rested on the group: it comes to the front while valid() holds.</summary>
        void hoverFront(FSharpOption<object> data, FSharpFunc<Unit, bool> valid);
        /// <summary>The drag ended; unless it dropped here, what hovering changed is undone.</summary>
        void endHover(bool dropped);
    }

    /// <summary>A group whose own tabs, dragged, can move between the edges of its window.</summary>
    public interface IOwnWindowDragSource
    {
        FSharpOption<IOwnWindowDragSession> beginOwnWindowDrag(object data, FSharpFunc<IntPtr, bool> registered);
    }

    /// <summary>A drag of a group's tab over its own window; disposed when the drag ends.</summary>
    public interface IOwnWindowDragSession
    {
        /// <summary>The group's strip the point is on (visible: the window under it; current: the own strip entered).</summary>
        FSharpOption<IntPtr> targetAt(Pt pt, IntPtr visible, FSharpOption<IntPtr> current);
        /// <summary>The pointer left the window.</summary>
        void leaving();
        /// <summary>The pointer came back to the window.</summary>
        void prepareReturn();
        /// <summary>Forget the cached hit test.</summary>
        void refreshHit();
        /// <summary>The drag dropped (anywhere).</summary>
        void complete();
        /// <summary>The drag was cancelled: the group is put back as it was.</summary>
        void cancel();
    }

    /// <summary>What the pointer's moves do in a drag's current stage.</summary>
    public interface IDragState
    {
        void mouseMove(Pt pt);
        void dispose();
    }

    /// <summary>
    /// The first stage of a drag: the image follows the pointer, and the drag begins once the
    /// pointer has moved the system's drag distance away from where it started (or at once when a
    /// side strip could take it). A release before that is a click, not a drop.
    /// </summary>
    public sealed class DragDetectingState : IDragState
    {
        readonly DragAction action;
        public DragDetectingState(DragAction action) { this.action = action; }

        public void mouseMove(Pt pt)
        {
            action.placeImage(pt);
            Pt start = action.info.initialPt;
            if (action.began || Math.Abs(pt.x - start.x) > SystemInformation.DragSize.Width || Math.Abs(pt.y - start.y) > SystemInformation.DragSize.Height)
            {
                action.began = true;
                action.dragStateCell.set(FSharpOption<IDragState>.Some(new DragMovingState(action)));
            }
        }

        /// <summary>This stage holds nothing of its own to release.</summary>
        public void dispose() { }
    }

    /// <summary>The drag has begun: the image follows the pointer until the drag ends, then hides.</summary>
    public sealed class DragMovingState : IDragState
    {
        readonly DragAction action;
        public DragMovingState(DragAction action) { this.action = action; }
        public void mouseMove(Pt pt) => action.placeImage(pt);
        public void dispose() => OptionModule.Iterate(FuncConvert.FromAction<AnimationWindow>(w => w.Hide()), action.animationWindowCell.value);
    }

    /// <summary>
    /// A drag of tabs: the tab (tab) and the other selected tabs' windows dragged with it (otherHwnds),
    /// and what the source group does as the drag goes on.
    /// </summary>
    public sealed class TabDragInfo
    {
        public readonly Tab tabValue;
        /// <summary>A window left the strip it had entered during the drag: its source takes it back.</summary>
        public readonly FSharpFunc<IntPtr, Unit> takeBack;
        /// <summary>Runs when the drag has ended.</summary>
        public readonly FSharpFunc<Unit, Unit> onEnd;
        /// <summary>Taken when the drag starts, released when it ends.</summary>
        public readonly FSharpFunc<Unit, IDisposable> takeLease;
        public readonly FSharpList<IntPtr> otherHwnds;
        /// <summary>The drag came back onto its own window.</summary>
        public readonly FSharpFunc<Unit, Unit> onReturn;
        /// <summary>Where the dragged window's corner goes for a drop at a screen point in free space.</summary>
        public readonly FSharpFunc<Pt, Pt> dropOrigin;

        public TabDragInfo(Tab tab, FSharpList<IntPtr> others, FSharpFunc<IntPtr, Unit> returned, FSharpFunc<Unit, Unit> ended,
            FSharpFunc<Unit, IDisposable> lease, FSharpFunc<Unit, Unit> onReturn, FSharpFunc<Pt, Pt> dropOrigin)
        {
            tabValue = tab; otherHwnds = others; takeBack = returned; onEnd = ended; takeLease = lease; this.onReturn = onReturn; this.dropOrigin = dropOrigin;
        }

        public Tab tab => tabValue;
        /// <summary>Every dragged window: the tab's first.</summary>
        public FSharpList<IntPtr> hwnds => FSharpList<IntPtr>.Cons(tabValue.item, otherHwnds);
    }

    /// <summary>
    /// One drag's inputs: the targets and notifications as they were when it started, where it
    /// started, its image, its data and the controller's callbacks (clear, begin, preview, drop, end).
    /// </summary>
    public sealed class DragActionInfo
    {
        public readonly Map2<IntPtr, IDragDropTarget> targets;
        public readonly Set2<IDragDropNotification> notifications;
        public readonly IntPtr initialHwnd;
        public readonly FSharpFunc<Unit, Img> image;
        public readonly Pt imageOffset, initialPt;
        public readonly object data;
        public readonly FSharpFunc<Unit, Unit> onClear, onBegin;
        public readonly FSharpFunc<Tuple<FSharpOption<Pt>, IntPtr>, Unit> onPreview;
        public readonly FSharpFunc<Pt, Unit> onDrop;
        public readonly FSharpFunc<Unit, Unit> onEnd;

        public DragActionInfo(Map2<IntPtr, IDragDropTarget> targets, Set2<IDragDropNotification> notifications, IntPtr initialHwnd,
            FSharpFunc<Unit, Img> image, Pt imageOffset, Pt initialPt, object data, FSharpFunc<Unit, Unit> clear, FSharpFunc<Unit, Unit> begin,
            FSharpFunc<Tuple<FSharpOption<Pt>, IntPtr>, Unit> preview, FSharpFunc<Pt, Unit> drop, FSharpFunc<Unit, Unit> end)
        {
            this.targets = targets; this.notifications = notifications; this.initialHwnd = initialHwnd; this.image = image; this.imageOffset = imageOffset; this.initialPt = initialPt; this.data = data;
            onClear = clear; onBegin = begin; onPreview = preview; onDrop = drop; onEnd = end;
        }
    }

    /// <summary>Windows moved off screen during a drag, with where each was (DragHelpers.ParkWindow / RestoreParkedWindows).</summary>
    public sealed class DragWindowParking
    {
        public readonly WindowSystem os;
        public readonly Dictionary<IntPtr, Tuple<int, int, Rect>> homes = new Dictionary<IntPtr, Tuple<int, int, Rect>>();
        public DragWindowParking(WindowSystem os) { this.os = os; }
    }

    /// <summary>The mouse buttons and what they do, as a strip's tab reports them.</summary>
    public enum MouseButton { Left, Right, Middle }
    public enum MouseAction { Down, Up, Move, DoubleClick }
}
