/*
 * Supplies the helpers and closure objects that snap-preview code passes to F# functions. These
 * include adapters that turn a curried F# callback into a (sender, EventArgs) handler, refresh
 * handlers bound to a SnapPreview, singleton timer actions, rect filters and a centring closure.
 * Rect sizing goes through InsetToMonitorWorkArea, which finds the monitor nearest the rect's
 * centre and lets SnapGeometry trim the rect against that monitor's work area. Each FSharpFunc
 * returning Unit returns null, the runtime form of F# unit, and each None option is likewise null.
 */
using System;
using System.Windows.Forms;
using Qualerel;
using Microsoft.FSharp.Core;

namespace EventBindings {

internal static class SnapPreviewHelpers {
  /// <summary>
  /// Passed to MonitorFromPoint so a point off every screen still resolves to the closest monitor
  /// instead of to no monitor.
  /// </summary>
  private const uint MonitorDefaultToNearest = 2;

  /// Shrink target rect by the DWM invisible border, within the work area of the monitor nearest its centre.
  internal static FSharpOption<Rect> InsetToMonitorWorkArea(Rect r, Unit unitVar) {
    // Integer centre with truncating halves, e.g. pos (100,50) and size (801,400) give (500,250).
    var pt = new Pt(r.pos.x + r.sz.x / 2, r.pos.y + r.sz.y / 2);
    FSharpOption<DisplayMonitor> found =
      DisplayMonitor.fromHMonitor(NativeWindowApi.MonitorFromPoint(new NativePoint(pt.x, pt.y), MonitorDefaultToNearest));
    // When the handle maps to no known DisplayMonitor, the rect is returned unchanged inside Some
    // rather than None, so callers still get a preview.
    if (found == null) {
      return FSharpOption<Rect>.Some(r);
    }
    DisplayMonitor mon = found.Value;
    Rect work = mon.workRect;
    // Inset is 8 logical pixels scaled by the monitor DPI over 96, e.g. a factor of 1.5 at 144
    // DPI.
    int iw = Dpi.px(DpiHelper.GetDpiForMonitorHandle(mon.hMonitor) / 96d, 8);
    Tuple<int, int, int, int> inset =
      SnapGeometry.previewInset(iw, work.pos.x, work.pos.y, work.sz.x, work.sz.y, r.pos.x, r.pos.y, r.sz.x, r.sz.y);
    // The tuple is read as x, y, width, height.
    return FSharpOption<Rect>.Some(new Rect(new Pt(inset.Item1, inset.Item2), new Sz(inset.Item3, inset.Item4)));
  }

  /// <summary>
  /// Disposes a preview surface and swallows any exception, so a failing Dispose never reaches the
  /// caller.
  /// </summary>
  internal sealed class DisposePreviewSurface : FSharpFunc<TabGlassHost.PreviewSurface, Unit> {
    internal static readonly DisposePreviewSurface Instance = new DisposePreviewSurface();

    public override Unit Invoke(TabGlassHost.PreviewSurface value) {
      try {
        ((IDisposable)value).Dispose();
      } catch (Exception) {
      }
      return null;
    }
  }

  /// <summary>
  /// Wraps a curried F# callback so it can be attached as a (sender, EventArgs) event handler;
  /// InvokeFast applies both arguments in one call.
  /// </summary>
  internal sealed class EventCallbackHandler {
    public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

    public EventCallbackHandler(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, EventArgs e) {
      FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
    }
  }

  internal sealed class RefreshPreviewForcedHandler : FSharpFunc<EventArgs, Unit> {
    public SnapPreview @this;

    public override Unit Invoke(EventArgs e) {
      @this.RefreshPreview(true);
      return null;
    }
  }

  /// <summary>
  /// Same adapter shape and behaviour as EventCallbackHandler.
  /// </summary>
  internal sealed class EventCallbackRelay {
    public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

    public EventCallbackRelay(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
      this.callback = callback;
    }

    internal void Invoke(object sender, EventArgs e) {
      FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
    }
  }

  internal sealed class RefreshPreviewHandler : FSharpFunc<EventArgs, Unit> {
    public SnapPreview @this;

    public override Unit Invoke(EventArgs e) {
      @this.RefreshPreview(false);
      return null;
    }
  }

  /// <summary>
  /// Singleton that only stops the timer, leaving it able to start again; the Secondary, Tertiary,
  /// Quaternary and Quinary variants have the same body.
  /// </summary>
  internal sealed class StopTimerPrimary : FSharpFunc<Timer, Unit> {
    internal static readonly StopTimerPrimary Instance = new StopTimerPrimary();

    public override Unit Invoke(Timer value) {
      value.Stop();
      return null;
    }
  }

  /// <summary>
  /// Stops and then disposes the timer; StopAndReleaseTimer has the same body.
  /// </summary>
  internal sealed class StopAndDisposeTimer : FSharpFunc<Timer, Unit> {
    internal static readonly StopAndDisposeTimer Instance = new StopAndDisposeTimer();

    public override Unit Invoke(Timer value) {
      value.Stop();
      value.Dispose();
      return null;
    }
  }

  internal sealed class StopAndReleaseTimer : FSharpFunc<Timer, Unit> {
    internal static readonly StopAndReleaseTimer Instance = new StopAndReleaseTimer();

    public override Unit Invoke(Timer value) {
      value.Stop();
      value.Dispose();
      return null;
    }
  }

  /// <summary>
  /// Predicate asking the OS whether a window handle is currently visible.
  /// </summary>
  internal sealed class WindowVisibleTest : FSharpFunc<IntPtr, bool> {
    internal static readonly WindowVisibleTest Instance = new WindowVisibleTest();

    public override bool Invoke(IntPtr hWnd) {
      return NativeWindowApi.IsWindowVisible(hWnd);
    }
  }

  internal sealed class StopTimerSecondary : FSharpFunc<Timer, Unit> {
    internal static readonly StopTimerSecondary Instance = new StopTimerSecondary();

    public override Unit Invoke(Timer value) {
      value.Stop();
      return null;
    }
  }

  internal sealed class StopTimerTertiary : FSharpFunc<Timer, Unit> {
    internal static readonly StopTimerTertiary Instance = new StopTimerTertiary();

    public override Unit Invoke(Timer value) {
      value.Stop();
      return null;
    }
  }

  /// <summary>
  /// Singleton that starts the timer; StartTimerAlternate and StartTimerLast do the same.
  /// </summary>
  internal sealed class StartTimer : FSharpFunc<Timer, Unit> {
    internal static readonly StartTimer Instance = new StartTimer();

    public override Unit Invoke(Timer value) {
      value.Start();
      return null;
    }
  }

  internal sealed class StopTimerQuaternary : FSharpFunc<Timer, Unit> {
    internal static readonly StopTimerQuaternary Instance = new StopTimerQuaternary();

    public override Unit Invoke(Timer value) {
      value.Stop();
      return null;
    }
  }

  internal sealed class StartTimerAlternate : FSharpFunc<Timer, Unit> {
    internal static readonly StartTimerAlternate Instance = new StartTimerAlternate();

    public override Unit Invoke(Timer value) {
      value.Start();
      return null;
    }
  }

  internal sealed class StopTimerQuinary : FSharpFunc<Timer, Unit> {
    internal static readonly StopTimerQuinary Instance = new StopTimerQuinary();

    public override Unit Invoke(Timer value) {
      value.Stop();
      return null;
    }
  }

  /// <summary>
  /// Yields None for a rect with zero or negative width or height, e.g. size (0,300), and otherwise
  /// the monitor-inset rect.
  /// </summary>
  internal sealed class NonEmptyRectToPreview : FSharpFunc<Rect, FSharpOption<Rect>> {
    internal static readonly NonEmptyRectToPreview Instance = new NonEmptyRectToPreview();

    public override FSharpOption<Rect> Invoke(Rect r) {
      if (r.sz.x <= 0 || r.sz.y <= 0) {
        return null;
      }
      return InsetToMonitorWorkArea(r, null);
    }
  }

  /// <summary>
  /// Same size test as NonEmptyRectToPreview, returned as a bool.
  /// </summary>
  internal sealed class HasPositiveSize : FSharpFunc<Rect, bool> {
    internal static readonly HasPositiveSize Instance = new HasPositiveSize();

    public override bool Invoke(Rect r) {
      return r.sz.x > 0 && r.sz.y > 0;
    }
  }

  /// <summary>
  /// Deferred computation over a captured SnapPreview and target, both of which must be set before
  /// Invoke: it converts target to a bounds tuple, asks previewCentered for a rect with factor 0.5,
  /// and converts back through ToRect.
  /// </summary>
  internal sealed class CenteredPreviewRect : FSharpFunc<Unit, Rect> {
    public SnapPreview @this;
    public Rect target;

    public override Rect Invoke(Unit unitVar) {
      Tuple<int, int, int, int> bounds = @this.ToBoundsTuple(target);
      Tuple<int, int, int, int> centered =
        SnapGeometry.previewCentered(0.5, bounds.Item1, bounds.Item2, bounds.Item3, bounds.Item4);
      return @this.ToRect(centered.Item1, centered.Item2, centered.Item3, centered.Item4);
    }
  }

  internal sealed class StartTimerLast : FSharpFunc<Timer, Unit> {
    internal static readonly StartTimerLast Instance = new StartTimerLast();

    public override Unit Invoke(Timer value) {
      value.Start();
      return null;
    }
  }
}

}

namespace Qualerel {

/// <summary>
/// Reads DarkMode.darkModeEnabled on every call, so a checkbox keeps the type chosen when it was
/// made even if the mode later changes.
/// </summary>
public static class DarkModeFactory {
  public static Aga.Controls.Tree.NodeControls.CheckBoxNodeBase makeNodeCheckBox() {
    if (DarkMode.darkModeEnabled) {
      return new DarkNodeCheckBox();
    }
    return new ScaledNodeCheckBox();
  }
}

}
