using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
  /// <summary>
  /// One follower window's lane: its stamp (stamp; a scheduled move is current while the stamp it
  /// got is), the latest pending move (pending) and whether a drain is under way (draining).
  /// </summary>
  public sealed class FollowerLane
  {
    public long stamp;
    public FSharpOption<Tuple<long, FSharpFunc<Unit, Unit>>> pending;
    public bool draining;
  }

  /// <summary>
  /// Moves the windows behind a group's top window to its bounds. Each window has a lane that
  /// holds only its latest move; moves run on the group's thread (context), a later one or a
  /// cancel makes an earlier one stale.
  /// </summary>
  public sealed class FollowerPlacementQueue
  {
    public readonly Dictionary<IntPtr, FollowerLane> lanes = new Dictionary<IntPtr, FollowerLane>();
    readonly SynchronizationContext context;

    public FollowerPlacementQueue(SynchronizationContext context) { this.context = context; }

    public FollowerLane lane(IntPtr hwnd)
    {
      if (!lanes.TryGetValue(hwnd, out FollowerLane l)) lanes[hwnd] = l = new FollowerLane();
      return l;
    }

    public long bump(FollowerLane l) => ++l.stamp;

    public bool IsCurrent(IntPtr hwnd, long revision) => FollowerPlacement.IsRevisionCurrent(this, revision, hwnd, null);

    /// <summary>Runs the lane's pending moves until none is left.</summary>
    public void drain(FollowerLane l)
    {
      for (var next = FollowerPlacement.TakePendingAction(l, null); next != null; next = FollowerPlacement.TakePendingAction(l, null))
        next.Value.Item2.Invoke(null);
    }

    public void Cancel(IntPtr hwnd) => FollowerPlacement.CancelPending(this, hwnd, null);

    public void CancelAll() => FollowerPlacement.CancelAll(this, null);

    /// <summary>Drops the window's pending move and runs f now instead.</summary>
    public void Synchronous(IntPtr hwnd, FSharpFunc<Unit, Unit> f)
    {
      FollowerPlacement.TakeLane(this, hwnd, null);
      f.Invoke(null);
    }

    /// <summary>
    /// Schedules hwnd's move to bounds while source stands at sourceBounds; refused gets the
    /// move's stamp when Windows refuses it. Returns the stamp.
    /// </summary>
    public long Schedule(Rect sourceBounds, IntPtr source, FSharpFunc<long, Unit> refused, bool maximized, IntPtr hwnd, Rect bounds)
    {
      var center = new NativePoint(bounds.pos.x + bounds.size.w / 2, bounds.pos.y + bounds.size.h / 2);
      IntPtr monitor = NativeWindowApi.MonitorFromPoint(center, 2);
      var scheduled = FollowerPlacement.ScheduleMove(this, sourceBounds, source, refused, maximized, hwnd, bounds, DpiHelper.GetDpiForMonitorHandle(monitor), monitor,
        WindowProcessInfo.GetWindowProcessId(hwnd), WindowProcessInfo.GetWindowThreadId(hwnd), null);
      if (scheduled.Item2)
        context.Post(new FollowerPlacement.DrainAction { @this = this, item = scheduled.Item1 }.Invoke, null);
      return scheduled.Item3;
    }
  }
}

namespace EventBindings
{
  internal static partial class FollowerPlacement
  {
    internal sealed partial class PlacementContinuation
    {
      internal PlacementContinuation(Qualerel.FollowerPlacementQueue @this, Qualerel.Rect sourceBounds, IntPtr source, FSharpFunc<long, Unit> refused,
        bool maximized, IntPtr hwnd, Qualerel.Rect bounds, uint dpi, IntPtr monitor, int pid, int tid, long revision)
      {
        this.@this = @this; this.sourceBounds = sourceBounds; this.source = source; this.refused = refused; this.maximized = maximized;
        Hwnd = hwnd; this.bounds = bounds; this.dpi = dpi; this.monitor = monitor; this.pid = pid; ThreadId = tid; this.revision = revision;
      }

      /// <summary>
      /// A stale move (newer move, cancel, closed or recycled window) or one whose source has
      /// moved on does nothing; a monitor whose DPI changed since, or a refused placement, goes
      /// to refused.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        if (!new WindowValidityCheck { @this = @this, Hwnd = Hwnd, revision = revision, pid = pid, ThreadId = ThreadId }.Invoke()) return null;
        if (source != IntPtr.Zero && !new Qualerel.Window(source).bounds.Equals(sourceBounds)) return null;
        if (Qualerel.DpiHelper.GetDpiForMonitorHandle(monitor) != dpi
            || !Qualerel.KeyboardNative.SetWindowMaximizedNoActivate(Hwnd, maximized, bounds.RECT, TimingReporter.Invoke, "follower "))
          refused.Invoke(revision);
        return null;
      }
    }
  }
}
