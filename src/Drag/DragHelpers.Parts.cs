using System;
using Microsoft.FSharp.Core;
using Qualerel;

namespace EventBindings
{
    // The halves the first commit's drag closures lack: their constructors and Invokes.
    internal static partial class DragHelpers
    {
        internal sealed partial class TargetRegisteredTest { internal TargetRegisteredTest(DragAction @this) { this.@this = @this; } }
        internal sealed partial class HoverWindowOwnerPicker { internal HoverWindowOwnerPicker(DragAction @this, IntPtr hoverWindow) { this.@this = @this; this.hoverWindow = hoverWindow; } }
        internal sealed partial class OwnTargetTest { internal OwnTargetTest(DragAction @this) { this.@this = @this; } }
        internal sealed partial class ExitActiveTargetAction { internal ExitActiveTargetAction(DragAction @this) { this.@this = @this; } }
        internal sealed partial class ExitUnownedTargetAction { internal ExitUnownedTargetAction(DragAction @this) { this.@this = @this; } }
        internal sealed partial class OwnTargetFilter { internal OwnTargetFilter(DragAction @this) { this.@this = @this; } }
        internal sealed partial class SameGroupComparer { internal SameGroupComparer(DragAction @this) { this.@this = @this; } }
        internal sealed partial class RegisteredTargetTest { internal RegisteredTargetTest(DragAction @this) { this.@this = @this; } }
        internal sealed partial class TargetDragBeginAction { internal TargetDragBeginAction(DragAction @this) { this.@this = @this; } }
        internal sealed partial class NotificationDragBeginAction { internal NotificationDragBeginAction(DragAction @this) { this.@this = @this; } }

        /// <summary>Runs the action holding the controller's lock.</summary>
        internal sealed partial class LockHolder
        {
            public override Unit Invoke(FSharpFunc<Unit, Unit> action)
            {
                lock (lockObj) return action.Invoke(null);
            }
        }

        /// <summary>The drop on the target; one it refuses falls to free space (the parent's drop).</summary>
        internal sealed partial class TargetPointDropAction
        {
            public override Unit Invoke(Pt pt)
            {
                if (!target.dragDrop(this.@this.info.data, pt)) this.@this.info.onDrop.Invoke(pt);
                return null;
            }
        }

        /// <summary>
        /// A hover that fired still holds: the drag goes on, the pointer rests where it did (no
        /// newer hover), and the drag's window still has the capture.
        /// </summary>
        internal sealed partial class DragEpochPredicate
        {
            internal DragEpochPredicate(DragAction @this, Pt point, IntPtr visible, long epoch, IntPtr captureHwnd, int captureThread)
            {
                this.@this = @this; this.Point = point; this.visible = visible; this.epoch = epoch; this.captureHwnd = captureHwnd; this.captureThread = captureThread;
            }

            public override bool Invoke(Unit unitVar0) =>
                !this.@this.hasEnded && this.@this.hoverEpoch == epoch && this.@this.os.windowFromHwnd.Invoke(captureHwnd).hasCapture;
        }
    }
}
