using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
  /// <summary>Rules for a caption drag: the caption buttons a drag may not start on.</summary>
  public static class CaptionDragPolicy
  {
    /// <summary>A rectangle by its edges (left, top, right, bottom), as UI Automation and GetWindowRect give them.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CaptionRect : IEquatable<CaptionRect>, IStructuralEquatable
    {
      public int leftValue { get; }
      public int topValue { get; }
      public int rightValue { get; }
      public int bottomValue { get; }
      public CaptionRect(int left, int top, int right, int bottom) { leftValue = left; topValue = top; rightValue = right; bottomValue = bottom; }
      public int left => leftValue; public int top => topValue; public int right => rightValue; public int bottom => bottomValue;
      public bool Equals(CaptionRect obj) => obj != null && leftValue == obj.leftValue && topValue == obj.topValue && rightValue == obj.rightValue && bottomValue == obj.bottomValue;
      public bool Equals(CaptionRect obj, IEqualityComparer comp) => Equals(obj);
      public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CaptionRect);
      public override bool Equals(object obj) => Equals(obj as CaptionRect);
      public int GetHashCode(IEqualityComparer comp) => Hash.Combine(Hash.Combine(Hash.Combine(Hash.Combine(0, bottomValue), rightValue), topValue), leftValue);
      public override int GetHashCode() => GetHashCode(null);
    }

    /// <summary>Whether caption drags are off, and the press a drag may still start from.</summary>
    [Serializable]
    public sealed class State
    {
      public bool disable { get; }
      public FSharpOption<CaptionDragTargets.Press> pending { get; }
      public State(bool disable, FSharpOption<CaptionDragTargets.Press> pending) { this.disable = disable; this.pending = pending; }
    }

    /// <summary>A caption button is a non-empty rectangle inside the window.</summary>
    public static bool validCaptionButton(CaptionRect window, CaptionRect button) =>
      button.right > button.left && button.bottom > button.top && button.left >= window.left && button.top >= window.top
        && button.right <= window.right && button.bottom <= window.bottom;
  }

  /// <summary>
  /// The windows whose caption presses the caption-drag plugin watches (grouped windows, by
  /// owner), and the press it saw last: a group reads it when the window's move starts.
  /// </summary>
  public static class CaptionDragTargets
  {
    /// <summary>A left-button press on a target's caption: the window, the screen point, the tick.</summary>
    [Serializable]
    public sealed class Press
    {
      public IntPtr hwnd { get; }
      public Pt point { get; }
      public long tick { get; }
      public Press(IntPtr hwnd, Pt point, long tick) { this.hwnd = hwnd; this.point = point; this.tick = tick; }
    }

    public static int HitTestBudgetMs => 40;
    public static int HitTestTimeoutMs => 250;
    public static int HealthCheckMs => 1000;
    public static int RetryMs => 250;
    public static int ReleasePollMs => 15;
    public static double LinkedHitTestCallbackSlowMs => 50.0;

    static readonly object gate = new object();
    static readonly Dictionary<IntPtr, object> targets = new Dictionary<IntPtr, object>();
    static FSharpOption<Tuple<Press, CaptionDragFallback.Grab>> lastPress;

    /// <summary>Wakes the plugin's worker (set by the plugin; none until then).</summary>
    public static FSharpFunc<Unit, Unit> wake;

    public static void add<T>(T owner, IntPtr hwnd)
    {
      lock (gate) targets[hwnd] = owner;
      wake?.Invoke(null);
    }

    /// <summary>Removes hwnd only when owner registered it, so a window that changed group stays with its new one.</summary>
    public static void remove<T>(T owner, IntPtr hwnd)
    {
      lock (gate)
        if (targets.TryGetValue(hwnd, out object o) && Equals(o, owner)) targets.Remove(hwnd);
    }

    internal static IntPtr[] registered { get { lock (gate) return targets.Keys.ToArray(); } }

    internal static void pressed(FSharpOption<Tuple<Press, CaptionDragFallback.Grab>> press) { lock (gate) lastPress = press; }

    /// <summary>The caption press on hwnd, while its button is still down.</summary>
    public static FSharpOption<Tuple<Press, CaptionDragFallback.Grab>> pressFor(IntPtr hwnd)
    {
      lock (gate) return lastPress != null && lastPress.Value.Item1.hwnd == hwnd ? lastPress : null;
    }

    /// <summary>
    /// The names UI Automation gives a window and its caption buttons, when it can name both: the
    /// caption buttons can then be found, and a caption double-click goes as a system command.
    /// </summary>
    public static FSharpOption<string> TryGetBothNames()
    {
      try
      {
        string window = System.Windows.Automation.ControlType.Window.ProgrammaticName, button = System.Windows.Automation.ControlType.Button.ProgrammaticName;
        return string.IsNullOrEmpty(window) || string.IsNullOrEmpty(button) ? null : FSharpOption<string>.Some(window + "/" + button);
      }
      catch (Exception) { return null; }
    }
  }

  public static class CaptionDragFallback
  {
    /// <summary>Where the caption was grabbed: the cursor's offset from the window's corner.</summary>
    [Serializable]
    public sealed class Grab
    {
      public Pt offset { get; }
      public Grab(Pt offset) { this.offset = offset; }
    }
  }
}
