using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Retry = Qualerel.TabEdgeLayout.ExternalSnapRetry;

namespace Qualerel
{
    // Room for the strip when a window is snapped or moved, as the group's snapTabMarginMode says:
    // "own" for the program's own snapping, "all" for Windows' snapping too.
    public sealed partial class TabStripDecorator
    {
        Retry.State snapRetry = Retry.State.Idle;
        FSharpOption<TabEdgeLayout.ExternalSnapRoomMemory> snapMemory;
        long snapChangedAt;
        readonly Timer snapTimer = new Timer();
        readonly Stopwatch snapClock = Stopwatch.StartNew();

        /// <summary>The top window's moves and state changes drive the retry of Windows' snaps; its ticks poll the mouse button.</summary>
        void attachSnapRoom()
        {
            snapTimer.Tick += (sender, e) => { snapTimer.Stop(); snapStep(Retry.Input.NewTick(KeyboardNative.IsKeyPressed(1))); };
            group.snapRoomEvent.Publish.AddHandler((sender, e) => snapStep(Retry.Input.Position));
            group.snapRoomStateEvent.Publish.AddHandler((sender, e) => snapStep(Retry.Input.StateChanged));
            ts.Disposed += (sender, e) => snapTimer.Dispose();
        }

        /// <summary>The part of the work area a window fills with room for the strip's edges, or all of it when the room is off.</summary>
        internal Tuple<int, int, int, int> snapRoomArea(Rectangle work, bool enabled) =>
            TabEdgeLayout.reserveArea(TabEdgeLayout.snapReserve(enabled, ts.topBandHeight, ts.edgeSpecs), work.X, work.Y, work.Width, work.Height);

        void snapStep(Retry.Input input)
        {
            long now = snapClock.ElapsedMilliseconds;
            if (input.Tag == Retry.Input.Tags.Position) snapChangedAt = now;
            var next = Retry.transition(snapRetry, input);
            snapRetry = next.Item1;
            if (next.Item2.IsSchedule)
            {
                snapTimer.Interval = Retry.timerDelay(Retry.delayMs, snapRetry, now, snapChangedAt);
                snapTimer.Start();
            }
            else if (next.Item2.IsInspect) inspectSnapRoom();
        }

        /// <summary>
        /// Once the top window has settled and the button is up: a window Windows snapped against
        /// the edges of the work area is given the room the strip needs there (code 5).
        /// </summary>
        void inspectSnapRoom()
        {
            if (group.tryTopWindow == null || !group.canApplySnapRoom) { snapStep(Retry.Input.Reset); return; }
            Window w = os.windowFromHwnd.Invoke(group.topWindow);
            bool normal = !w.isMinimized && !w.isMaximized, moving = group.inMoveSize.value || w.isInMoveSize, held = KeyboardNative.IsKeyPressed(1);
            switch (TabEdgeLayout.externalSnapReadiness(group.snapTabMarginMode, normal, moving, held))
            {
                case 0: snapStep(Retry.Input.Reset); return;
                case 1: snapStep(Retry.Input.Blocked); return;
                case 6: snapStep(Retry.Input.NewTick(true)); return;
            }
            Rect r = w.bounds;
            Rectangle work = screenOf(r).mon.workRect.Rectangle;
            var room = snapRoomArea(work, true);
            var result = TabEdgeLayout.externalSnapRoom(group.snapTabMarginMode, normal, moving, !held, Native.IsWindowArranged(w.hwnd) ? 1 : 0, snapMemory,
                work.X, work.Y, work.Width, work.Height, room.Item1, room.Item2, room.Item3, room.Item4, r.pos.x, r.pos.y, r.size.w, r.size.h);
            snapMemory = result.Item1;
            if (result.Item3 != null) w.move(new Rect(new Pt(result.Item3.Value.Item1, result.Item3.Value.Item2), new Sz(result.Item3.Value.Item3, result.Item3.Value.Item4)));
            snapStep(Retry.Input.Complete);
        }
    }
}
