using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// The program's drags: the windows they may be dropped on, what hears them begin and end, and
    /// the one drag running. One for the program (shared), made on the UI thread; drags run there.
    /// </summary>
    public sealed class DragDropController : IDragDrop
    {
        public readonly IDragDropParent parent;
        public readonly Cell<Map2<IntPtr, IDragDropTarget>> targetsCell = new Cell<Map2<IntPtr, IDragDropTarget>>(new Map2<IntPtr, IDragDropTarget>(MapModule.Empty<IntPtr, IDragDropTarget>()));
        public readonly Cell<Set2<IDragDropNotification>> notificationsCell = new Cell<Set2<IDragDropNotification>>(new Set2<IDragDropNotification>(new IDragDropNotification[0]));
        public readonly Cell<FSharpOption<DragAction>> dragActionCell = new Cell<FSharpOption<DragAction>>(null);
        public int nextDragId;
        public readonly FSharpFunc<FSharpFunc<Unit, Unit>, Unit> withLock = new DragHelpers.LockHolder(new object());

        public DragDropController(IDragDropParent parent) { this.parent = parent; }

        static DragDropController instance;
        /// <summary>The program's controller; a drop in free space detaches the dragged tabs (FreeSpaceDrop).</summary>
        public static DragDropController shared => instance ?? (instance = new DragDropController(new FreeSpaceDrop()));

        void IDragDrop.beginDrag(Tuple<IntPtr, FSharpFunc<Unit, Img>, Pt, Pt, object> request) =>
            withLock.Invoke(new DragHelpers.BeginDragRequest(this, request, request.Item4, request.Item1, request.Item3, request.Item2, request.Item5));
        void IDragDrop.registerTarget(IntPtr hwnd, IDragDropTarget target) => withLock.Invoke(new DragHelpers.AddTargetAction(this, target, hwnd));
        void IDragDrop.unregisterTarget(IntPtr hwnd) => withLock.Invoke(new DragHelpers.RemoveTargetAction(this, hwnd));
        void IDragDrop.registerNotification(IDragDropNotification notification) => withLock.Invoke(new DragHelpers.AddNotificationAction(this, notification));
        void IDragDrop.unregisterNotification(IDragDropNotification notification) => withLock.Invoke(new DragHelpers.RemoveNotificationAction(this, notification));
    }
}
