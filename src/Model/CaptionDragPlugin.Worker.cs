using System;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  public partial class CaptionDragPlugin
  {
    internal readonly AutoResetEvent wakeEvent = new AutoResetEvent(false);

    internal void wake() => wakeEvent.Set();

    /// <summary>The top-most visible target whose caption band holds pt.</summary>
    internal static FSharpOption<Tuple<IntPtr, Rect>> captionAt(Pt pt, IntPtr[] targets)
    {
      int band = System.Windows.Forms.SystemInformation.CaptionHeight + System.Windows.Forms.SystemInformation.FrameBorderSize.Height * 2;
      foreach (IntPtr hwnd in WindowApi.GetWindowsInZOrder())
      {
        var w = new Window(hwnd);
        if (!w.isVisible || w.isMinimized) continue;
        Rect r = w.bounds;
        if (pt.x < r.pos.x || pt.x >= r.pos.x + r.size.w || pt.y < r.pos.y || pt.y >= r.pos.y + r.size.h) continue;
        return Array.IndexOf(targets, hwnd) >= 0 && pt.y < r.pos.y + band ? FSharpOption<Tuple<IntPtr, Rect>>.Some(Tuple.Create(hwnd, r)) : null;
      }
      return null;
    }
  }

  /// <summary>
  /// The plugin's input thread: while the left button goes down on a target's caption it records
  /// the press (and where the window was grabbed) until the button is released.
  /// </summary>
  [Serializable]
  public sealed class HitTestWorker
  {
    public CaptionDragPlugin plugin;
    public HitTestWorker(CaptionDragPlugin plugin) { this.plugin = plugin; }

    public void Invoke()
    {
      bool wasDown = false;
      var clock = System.Diagnostics.Stopwatch.StartNew();
      while (Volatile.Read(ref plugin.stopping) == 0)
      {
        IntPtr[] targets = CaptionDragTargets.registered;
        plugin.wakeEvent.WaitOne(targets.Length == 0 ? plugin.healthCheckMs : plugin.releasePollMs);
        if (Volatile.Read(ref plugin.stopping) != 0) break;
        if (ResizeSuspendService.Gate.IsSet) continue;
        bool down = KeyboardNative.IsKeyPressed(1);
        if (down && !wasDown && NativeWindowApi.GetCursorPos(out NativePoint cursor))
        {
          var pt = new Pt(cursor.X, cursor.Y);
          var hit = CaptionDragPlugin.captionAt(pt, targets);
          if (hit != null)
          {
            Rect r = hit.Value.Item2;
            CaptionDragTargets.pressed(FSharpOption<Tuple<CaptionDragTargets.Press, CaptionDragFallback.Grab>>.Some(Tuple.Create(
              new CaptionDragTargets.Press(hit.Value.Item1, pt, clock.ElapsedMilliseconds), new CaptionDragFallback.Grab(new Pt(pt.x - r.pos.x, pt.y - r.pos.y)))));
          }
        }
        else if (!down && wasDown) CaptionDragTargets.pressed(null);
        wasDown = down;
      }
    }
  }

  /// <summary>Wakes the worker of plugin.</summary>
  [Serializable]
  public sealed class WakeCallback : FSharpFunc<Unit, Unit>
  {
    public CaptionDragPlugin plugin;
    public WakeCallback(CaptionDragPlugin plugin) { this.plugin = plugin; }
    public override Unit Invoke(Unit unitVar0)
    {
      plugin.wake();
      return null;
    }
  }

  public static class ThreadJoin
  {
    /// <summary>Waits for a thread to end, at most two seconds (a background thread stuck in a call is left behind).</summary>
    public static readonly FSharpFunc<Thread, Unit> joinWithTimeout = FuncConvert.FromAction<Thread>(t => t.Join(2000));
  }
}
