/*
 * Watches the UI thread from a background loop. Each round queues a callback through the UI
 * invoker that signals a shared auto-reset event, then waits up to 10 seconds for that signal.
 * After a missed round it calls trySaveAndRestart, unless a stop, a user crash or a forced exit is
 * in progress. The thread, stop flag, invoker and event all live in MenuEventBindings, so other
 * code reads and sets the same state.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Runtime;
using System.Threading;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Qualerel;
using EventBindings;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace Qualerel {
  // <summary>
  // Monitors the main thread for responsiveness from a separate thread
  // and restarts the application when the main thread stops responding.
  // </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Watchdog {
    /// <summary>
    /// Reads and writes pass straight through to MenuEventBindings, so this module holds no copy of
    /// its own.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<Thread> watchdogThread {
      get {
        return MenuEventBindings.watchdogThread;
      }
      set {
        MenuEventBindings.watchdogThread = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool stopRequested {
      get {
        return MenuEventBindings.stopRequested;
      }
      set {
        MenuEventBindings.stopRequested = value;
      }
    }
    /// <summary>
    /// When this is None, no ping is queued but the round still waits, so each such round counts as
    /// a miss.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<Invoker> uiThreadInvoker {
      get {
        return MenuEventBindings.uiThreadInvoker;
      }
      set {
        MenuEventBindings.uiThreadInvoker = value;
      }
    }
    // <summary>If the main thread has not responded for this many milliseconds, the app is considered stuck.</summary>
    internal static int freezeTimeout {
      [DebuggerNonUserCode()]
      get {
        return 10000;
      }
    }
    // <summary>How often to ping the main thread (ms).</summary>
    internal static int checkInterval {
      [DebuggerNonUserCode()]
      get {
        return 5000;
      }
    }
    // <summary>Require this many consecutive missed responses before triggering restart.</summary>
    internal static int requiredConsecutiveFailures {
      [DebuggerNonUserCode()]
      get {
        return 1;
      }
    }
    /// <summary>
    /// Each Set releases one WaitOne and then clears itself. A Set with no waiter stays signalled,
    /// so a reply arriving after the 10-second timeout makes the next round's wait return at once.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static AutoResetEvent pingResponse {
      get {
        return MenuEventBindings.pingResponse;
      }
    }
    internal static void writeLog(string message) {
    }
    internal static void log<a0>(a0 message) {
    }
    /// <summary>
    /// Returns false when the arguments parse to None. Otherwise it returns awaitParentExit's
    /// result for the parsed pair, with null as the second argument.
    /// </summary>
    public static bool awaitRestartParent(string[] args) {
      FSharpOption<Tuple<int, long>> a = RestartRequest.parse(args);
      if (a == null) {
        return false;
      }
      else {
        return awaitParentExit(a, null);
      }
    }
    public static void respondToPing() {
      bool a = pingResponse.Set();
    }
    // <summary>
    // Main watchdog loop. Sleeps 10s, then pings every 5s.
    // </summary>
    internal static void watchdogLoop() {
      // Wait for main thread to fully initialize before monitoring
      Thread.Sleep(10000);
      // Counts rounds in a row without a reply. Any reply resets it to zero.
      int consecutiveMisses = 0;
      while (!stopRequested) {
        try {
          FSharpOption<Invoker> invOpt = uiThreadInvoker;
          if (invOpt != null) {
            Invoker inv = invOpt.Value;
            try {
              // Failures to queue the ping are swallowed, so the round still waits and can count a
              // miss.
              inv.asyncInvoke(Watchdog.PingResponderClosure.Instance);
            } catch (Exception ex) {
            }
          }
          bool responded = pingResponse.WaitOne(10000);
          if (responded) {
            consecutiveMisses = 0;
          }
          else {
            consecutiveMisses = consecutiveMisses + 1;
            // With a threshold of 1, a single timed-out round restarts the app. For example, if
            // the UI hangs just after answering, the next ping follows the 5 s sleep and times out
            // 10 s later, so the restart starts about 15 s after the hang.
            if (consecutiveMisses >= 1 && !stopRequested && !ParentProcess.isUserCrash && !ForceExitState.isForceExiting) {
              Watchdog.trySaveAndRestart();
            }
            else {
              // user-initiated crash — leave process dead
            }
          }
          Thread.Sleep(5000);
        } catch (Exception ex0) {
          // Any other exception in the round is absorbed after the same pause, which keeps the
          // loop running until stopRequested is set.
          Thread.Sleep(5000);
        }
      }
    }
    // <summary>Stop the watchdog.</summary>
    public static void stop() {
      stopRequested = true;
      // Wakes a loop blocked in WaitOne. The loop counts this as a reply, sleeps 5 s, and exits at
      // its next check, so stopping can take about 5 s.
      bool a = pingResponse.Set();
    }
    [Serializable()]
    internal sealed class SaveTabsOnExit : FSharpFunc<Unit, Unit> {
      public ManualResetEvent saveComplete;
      [DebuggerNonUserCode()]
      internal SaveTabsOnExit(ManualResetEvent saveComplete) {
        this.saveComplete = saveComplete;
      }
      /// <summary>
      /// Save errors are swallowed, so saveComplete is always set and any waiter is released even
      /// when saving fails.
      /// </summary>
      public override Unit Invoke(Unit unitVar0) {
        try {
          GlobalServices.Services.get<IProgram>().saveTabGroupsBeforeExit();
        } catch (Exception ex) {
        }
        bool a = saveComplete.Set();
        return null;
      }
    }
    [Serializable()]
    internal sealed class LongToStringClosure : FSharpFunc<long, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<long, string> Inner;
      [DebuggerNonUserCode()]
      internal LongToStringClosure(FSharpFunc<long, string> inner) {
        this.Inner = inner;
      }
      public override string Invoke(long arg20) {
        return this.Inner.Invoke(arg20);
      }
    }
    [Serializable()]
    internal sealed class IntToFormatterClosure : FSharpFunc<int, FSharpFunc<long, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<long, string>> Inner;
      [DebuggerNonUserCode()]
      internal IntToFormatterClosure(FSharpFunc<int, FSharpFunc<long, string>> inner) {
        this.Inner = inner;
      }
      /// <summary>
      /// Applies the inner curried function to the int and wraps the resulting function in a
      /// LongToStringClosure, which only forwards calls.
      /// </summary>
      public override FSharpFunc<long, string> Invoke(int arg10) {
        FSharpFunc<long, string> clo = this.Inner.Invoke(arg10);
        return new Watchdog.LongToStringClosure(clo);
      }
    }
    [Serializable()]
    internal sealed class PingResponderClosure : FSharpFunc<Unit, Unit> {
      [DebuggerNonUserCode()]
      internal PingResponderClosure() {
      }
      public override Unit Invoke(Unit unitVar0) {
        Watchdog.respondToPing();
        return null;
      }
      /// <summary>
      /// One shared instance serves every ping, so no closure is allocated per round.
      /// </summary>
      internal static readonly Watchdog.PingResponderClosure Instance = new Watchdog.PingResponderClosure();
    }
    [Serializable()]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName()]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal static class WatchdogLoopStarter {
      /// <summary>
      /// Runs watchdogLoop on the calling thread and returns only when the loop ends.
      /// </summary>
      internal static void Invoke() {
        Watchdog.watchdogLoop();
      }
    }
  }
}
