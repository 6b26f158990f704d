using System;

namespace EventBindings
{
  internal static partial class TopEdgeGuardHelpers
  {
    /// <summary>
    /// Prefers the per-DPI metric. If that call throws or returns zero or less, the 96-DPI metric
    /// is scaled instead.
    /// </summary>
    internal static int GetDpiScaledMetric(int dpi, int index)
    {
      int metric;
      try
      {
        metric = Qualerel.TopEdgeGuardNative.GetSystemMetricsForDpi(index, (uint) dpi);
      }
      catch (Exception)
      {
        metric = 0;
      }
      if (metric > 0)
        return metric;
      int unscaled = Qualerel.NativeWindowApi.GetSystemMetrics(index);
      // Scales the value and rounds up, e.g. 5 at dpi 120 gives (600 + 95) / 96 = 7.
      return (unscaled * dpi + 95) / 96;
    }

    /// <summary>The hit-test code the window gives the screen point (x, y.contents), within 50 ms.</summary>
    internal static Microsoft.FSharp.Core.FSharpOption<int> HitTestCodeAt(IntPtr ownerHwnd, Microsoft.FSharp.Core.FSharpRef<int> y, int x)
    {
      return Qualerel.TopEdgeChildHit.sendHit(ownerHwnd, ((y.contents & 0xFFFF) << 16) | (x & 0xFFFF), 50);
    }

    internal static bool IsBorderHitCode(int code)
    {
      return code == 3 || code == 8 || code == 9 || code == 20 || code == 21;
    }

    /// <summary>
    /// Sets y before probing because HitTestCodeAt receives the same ref cell. Scans leftwards from right in
    /// 6-pixel steps while x &gt; right - reach. For right 100 and reach 20 it probes 100, 94, 88
    /// and 82. Later hits overwrite earlier ones, so the leftmost match wins. A reach of zero or
    /// less probes nothing and returns None.
    /// </summary>
    internal static Microsoft.FSharp.Core.FSharpOption<int> FindGuardColumn(IntPtr ownerHwnd, int right, int reach, Microsoft.FSharp.Core.FSharpRef<int> y, int row)
    {
      y.contents = row;
      Microsoft.FSharp.Core.FSharpOption<int> result = null;
      int x;
      for (x = right; x > right - reach; x = x - 6)
      {
        Microsoft.FSharp.Core.FSharpOption<int> hit = HitTestCodeAt(ownerHwnd, y, x);
        if (hit != null && IsBorderHitCode(hit.Value))
          result = Microsoft.FSharp.Core.FSharpOption<int>.Some(x);
      }
      return result;
    }

    [Serializable]
    internal sealed class WndProcForwarder : Microsoft.FSharp.Core.FSharpFunc<Qualerel.Win32Message, int>
    {
      public Qualerel.TopEdgeGuard @this;

      public override int Invoke(Qualerel.Win32Message msg)
      {
        return this.@this.wndProc(msg);
      }
    }

    [Serializable]
    internal sealed class MeasureTargetFunc : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Qualerel.TopEdgeChildHit.Box, Qualerel.TopEdgeChildHit.Target, Qualerel.TopEdgeChildHit.Measurement>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal MeasureTargetFunc()
      {
      }

      public override Qualerel.TopEdgeChildHit.Measurement Invoke(Qualerel.TopEdgeChildHit.Box bounds, Qualerel.TopEdgeChildHit.Target target)
      {
        return Qualerel.TopEdgeChildHit.measureTarget(bounds, target);
      }

      /// <summary>
      /// Stateless, so one shared instance serves every caller.
      /// </summary>
      internal static readonly TopEdgeGuardHelpers.MeasureTargetFunc Instance = new TopEdgeGuardHelpers.MeasureTargetFunc();
    }

    [Serializable]
    internal sealed class DisposeGuardWindowFunc : Microsoft.FSharp.Core.FSharpFunc<Qualerel.IWindow, Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DisposeGuardWindowFunc()
      {
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.IWindow w)
      {
        // The guard is unregistered by its hwnd before the window is disposed.
        Qualerel.TopEdgeGuardPlacement.unregisterGuard(w.hwnd);
        ((IDisposable) (object) w).Dispose();
        return null;
      }

      internal static readonly TopEdgeGuardHelpers.DisposeGuardWindowFunc Instance = new TopEdgeGuardHelpers.DisposeGuardWindowFunc();
    }
  }
}
