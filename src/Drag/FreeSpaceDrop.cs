using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// Tabs dropped where no strip takes them leave their group for one of their own there: their
    /// window's corner goes where the drag image showed it, or, with the pointer on the left, right
    /// or top edge of a screen, into that half of the work area or all of it, as the snap preview
    /// shows while the drag is there.
    /// </summary>
    public sealed class FreeSpaceDrop : IDragDropParent
    {
        SnapPreview preview;

        public void dragBegin() { }

        /// <summary>The area a drop at the point snaps into, if it is on a screen's left, right or top edge.</summary>
        FSharpOption<Rect> snapAt(Pt pt)
        {
            FSharpOption<DisplayMonitor> mon = DisplayMonitor.fromHMonitor(NativeWindowApi.MonitorFromPoint(new NativePoint(pt.x, pt.y), 2));
            if (mon == null || new DragHelpers.OutsideWorkAreaTest(pt).Invoke(mon.Value)) return null;
            Rect work = mon.Value.workRect;
            int half = work.size.w / 2;
            if (pt.x <= work.pos.x + 1) return FSharpOption<Rect>.Some(new Rect(work.pos, new Sz(half, work.size.h)));
            if (pt.x >= work.pos.x + work.size.w - 2) return FSharpOption<Rect>.Some(new Rect(new Pt(work.pos.x + work.size.w - half, work.pos.y), new Sz(half, work.size.h)));
            return pt.y <= work.pos.y + 1 ? FSharpOption<Rect>.Some(work) : null;
        }

        public void dragPreview(Tuple<FSharpOption<Pt>, object, IntPtr> at)
        {
            FSharpOption<Rect> snap = at.Item1 != null && at.Item2 is TabDragInfo ? snapAt(at.Item1.Value) : null;
            if (snap == null && preview == null) return;
            (preview ?? (preview = new SnapPreview())).UpdateBounds(OptionModule.Bind(SnapPreviewHelpers.NonEmptyRectToPreview.Instance, snap), false, FSharpList<IntPtr>.Empty, null);
        }

        public void dragDrop(Tuple<Pt, object> drop)
        {
            if (!(drop.Item2 is TabDragInfo info)) return;
            Window window = new Window(info.tab.item);
            Rect target = snapAt(drop.Item1)?.Value ?? new Rect(info.dropOrigin.Invoke(drop.Item1), window.bounds.size);
            TabStripDecorator holder = TabStripHelpers.FindOtherDecorator(null, info.tab.item, null)?.Value;
            if (holder != null)
            {
                holder.detachTabsCommon(ListModule.Filter(FuncConvert.FromFunc<IntPtr, bool>(holder.group.windows.Contains), info.hwnds), new PlaceAt(target));
                return;
            }
            // The windows belong to no group now (a strip they entered could not keep them).
            IGroup created = GlobalServices.Services.get<IDesktop>().createGroup();
            foreach (IntPtr h in info.hwnds) created.addWindowUnplaced(h);
            window.move(target);
        }

        public void dragEnd() => preview?.HideImmediately();

        /// <summary>Moves the detached group to the drop's rectangle.</summary>
        sealed class PlaceAt : OptimizedClosures.FSharpFunc<MonitorScreen, Rect, FSharpFunc<Rect, Unit>, Unit>
        {
            readonly Rect target;
            public PlaceAt(Rect target) { this.target = target; }
            public override Unit Invoke(MonitorScreen screen, Rect bounds, FSharpFunc<Rect, Unit> move) => move.Invoke(target);
        }
    }
}
