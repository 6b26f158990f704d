using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  public static class GlobalServices
  {
    /// <summary>The program's services by type: the start registers them, any code gets them.</summary>
    public static class Services
    {
      static readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();
      public static void register<T>(T service) => services[typeof(T)] = service;
      public static T get<T>() => (T)services[typeof(T)];
    }
  }

  /// <summary>
  /// Runs work on the thread that created it (its message loop), through a hidden control whose
  /// handle belongs to that thread.
  /// </summary>
  public sealed class Invoker
  {
    internal readonly Control control = new Control();
    public Invoker() { var handle = control.Handle; }
    public void asyncInvoke(FSharpFunc<Unit, Unit> f) => control.BeginInvoke(new Action(() => f.Invoke(null)));
    /// <summary>As asyncInvoke; false when the work cannot be posted (the control or its thread is gone).</summary>
    public bool tryAsyncInvoke(FSharpFunc<Unit, Unit> f)
    {
      try { asyncInvoke(f); return true; } catch (Exception) { return false; }
    }
  }

  /// <summary>
  /// The invoker's thread as a SynchronizationContext. Mono's WindowsFormsSynchronizationContext
  /// sends all work to the first UI thread, whichever thread made it.
  /// </summary>
  public sealed class InvokerContext : SynchronizationContext
  {
    readonly Control control;
    public InvokerContext(Invoker invoker) { control = invoker.control; }
    public override void Post(SendOrPostCallback d, object state) => control.BeginInvoke(d, state);
    public override void Send(SendOrPostCallback d, object state) => control.Invoke(d, state);
  }

  public static class InvokerService
  {
    [ThreadStatic] static Invoker current;
    /// <summary>The invoker of the calling thread, made on its first use there.</summary>
    public static Invoker invoker => current ?? (current = new Invoker());
  }

  public static class ThreadHelper
  {
    /// <summary>Runs f on the calling thread after delayMs, unless the result is disposed first.</summary>
    public static IDisposable cancelablePostBack(int delayMs, FSharpFunc<Unit, Unit> f)
    {
      var timer = new System.Windows.Forms.Timer { Interval = Math.Max(1, delayMs) };
      timer.Tick += (sender, e) => { timer.Dispose(); f.Invoke(null); };
      timer.Start();
      return timer;
    }
  }

  public static class ResizeSuspendService
  {
    /// <summary>Set while resizing is suspended; a caption-drag plugin resets it when it starts.</summary>
    public static readonly ManualResetEventSlim Gate = new ManualResetEventSlim(false);
  }

  public static class Helper
  {
    /// <summary>f at most once per interval: calls within the interval after a call are dropped.</summary>
    public static FSharpFunc<Unit, Unit> conflate(TimeSpan interval, FSharpFunc<Unit, Unit> f) => new Conflated(interval, f, false);
    /// <summary>As conflate, but a call dropped within the interval runs once at its end, on the calling thread.</summary>
    public static FSharpFunc<Unit, Unit> conflateWithTrailing(TimeSpan interval, FSharpFunc<Unit, Unit> f) => new Conflated(interval, f, true);

    sealed class Conflated : FSharpFunc<Unit, Unit>
    {
      readonly TimeSpan interval; readonly FSharpFunc<Unit, Unit> f; readonly bool trailing;
      DateTime last = DateTime.MinValue; bool pending;
      internal Conflated(TimeSpan interval, FSharpFunc<Unit, Unit> f, bool trailing) { this.interval = interval; this.f = f; this.trailing = trailing; }
      public override Unit Invoke(Unit unitVar0)
      {
        var now = DateTime.UtcNow;
        if (now - last >= interval) { last = now; return f.Invoke(null); }
        if (trailing && !pending)
        {
          pending = true;
          ThreadHelper.cancelablePostBack((int)Math.Ceiling((last + interval - now).TotalMilliseconds), FuncConvert.FromFunc<Unit, Unit>(_ => { pending = false; return Invoke(null); }));
        }
        return null;
      }
    }
  }

  public static class UIHelper
  {
    /// <summary>The settings rows at 96 DPI: a 30 px row with a 3 px margin leaves 24 px.</summary>
    public static int settingsRowHeightPx => 30;
    public static int settingsRowMarginPx => 3;
  }

  public static class BaseExtensions
  {
    public static bool hasFlag(int value, int flag) => (value & flag) == flag;
  }

  public static class PackedWords
  {
    public static short HIWORD(IntPtr value) => (short)(((long)value >> 16) & 0xFFFF);
    public static short LOWORD(IntPtr value) => (short)((long)value & 0xFFFF);
  }

  /// <summary>Reads and sets a member of an object by name, through reflection (F#'s ? operator).</summary>
  public sealed class Dynamic
  {
    const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
    readonly object target;
    public Dynamic(FSharpOption<object> target) { this.target = target.Value; }
    public T dynamicGet<T>(string name)
    {
      var t = target.GetType();
      var p = t.GetProperty(name, Flags);
      return (T)(p != null ? p.GetValue(target) : t.GetField(name, Flags).GetValue(target));
    }
    public void dynamicSet<T>(string name, T value)
    {
      var t = target.GetType();
      var p = t.GetProperty(name, Flags);
      if (p != null) p.SetValue(target, value); else t.GetField(name, Flags).SetValue(target, value);
    }
  }
}
