/*
 * Holds the process-wide state of the taskbar app-id handling as static fields, each set once by
 * the static constructor before any member is first used. Most of the state is kept in F#
 * immutable maps, sets, lists and options, keyed by IntPtr handles or by slot keys. A change
 * therefore swaps in a whole new collection rather than editing one in place, so a reader holding
 * an old reference keeps a consistent view. The constructor also sets up three separate lock
 * objects, a mailbox queue, a lazily built wake event, an empty worker-thread slot and the state
 * file path under the application data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Qualerel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
namespace EventBindings {
  /// <summary>
  /// All members are internal static, so any code in the assembly can read or replace these fields.
  /// The lock objects below only exclude one another when callers lock on them; they guard nothing
  /// by themselves.
  /// </summary>
  internal static class TaskbarAppIdStore  {
    /// <summary>The program's folder under the application data folder, shared with the settings.</summary>
    internal const string FolderName = "WindowTabs";
    /// <summary>
    /// This attribute, repeated on every field, hides the field from the debugger's variable
    /// windows and has no effect at run time.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly System.Random Rng;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly int RandomSeed;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly object SyncRoot;
    /// <summary>The lock of the module's trace output: SyncRoot under the name it is read by.</summary>
    internal static object TraceLock => SyncRoot;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> PendingHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly byte[] AppIdSalt;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppIdPolicy.Slot> SlotsByKey;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppIdPolicy.SlotKey> KeyByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppId.Held> HeldByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppId.Unpinning> UnpinningByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, System.Tuple<uint, int, int>> RectByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<Qualerel.TaskbarAppId.Snapshot> LastSnapshot;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppId.Given> GivenByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppIdPolicy.Written> WrittenByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> ClosedHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, uint> ProcessIdByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, Qualerel.TaskbarAppId.Retry> RetryByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly object StateLock;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> SkippedHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, int> AttemptsByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, int> IndexByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static int StartTick;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.IntPtr, Microsoft.FSharp.Collections.FSharpList<System.IntPtr>>> GroupedHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<Microsoft.FSharp.Collections.FSharpSet<System.IntPtr>> HandleGroups;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Qualerel.TaskbarAppId.Check> ChecksByKey;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<Qualerel.TaskbarAppIdPolicy.SlotKey, Microsoft.FSharp.Collections.FSharpList<System.IntPtr>> HandlesByKey;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsApplying;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsRefreshPending;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<int> PendingIndex;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<int> PendingSlot;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static int LastWriteTick;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> ActiveHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> PinnedHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsDirty;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<System.Guid> AppIdGuid;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsLoaded;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsSaving;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly string StateFilePath;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsEnabled;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpList<Qualerel.TaskbarAppIdPolicy.Written> WrittenRecords;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpSet<System.IntPtr> RetiredHandles;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<int> PendingRetryIndex;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Collections.FSharpMap<System.IntPtr, int> CountByHandle;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly object WorkerLock;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly Qualerel.TaskbarAppId.Inbox Mailbox;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static readonly System.Lazy<System.Threading.AutoResetEvent> WakeEvent;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static System.Threading.Thread Worker;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static bool IsWorkerRunning;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static Microsoft.FSharp.Core.FSharpOption<Qualerel.TaskbarAppId.Snapshot> PendingSnapshot;
    /// <summary>
    /// Not assigned in the static constructor, so it starts at the int default of 0.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    internal static int PendingOperations;
    /// <summary>
    /// Runs once, before the first access to any member of the class. If any step throws, every
    /// later access to the class fails with TypeInitializationException for the rest of the
    /// process.
    /// </summary>
    static TaskbarAppIdStore () {
      TaskbarAppIdStore.Rng = new Random ();
      TaskbarAppIdStore.RandomSeed = TaskbarAppId.random.Next ();
      TaskbarAppIdStore.SyncRoot = new object ();
      // Empty maps and sets mean that nothing is tracked yet; code elsewhere replaces these fields
      // with new instances rather than mutating them.
      TaskbarAppIdStore.PendingHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.AppIdSalt = Encoding.UTF8.GetBytes ("WindowTabs.TaskbarAppId.1");
      TaskbarAppIdStore.SlotsByKey = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> ();
      TaskbarAppIdStore.KeyByHandle = MapModule.Empty<IntPtr, TaskbarAppIdPolicy.SlotKey> ();
      TaskbarAppIdStore.HeldByHandle = MapModule.Empty<IntPtr, TaskbarAppId.Held> ();
      TaskbarAppIdStore.UnpinningByHandle = MapModule.Empty<IntPtr, TaskbarAppId.Unpinning> ();
      TaskbarAppIdStore.RectByHandle = MapModule.Empty<IntPtr, Tuple<uint, int, int>> ();
      TaskbarAppIdStore.LastSnapshot = null;
      TaskbarAppIdStore.GivenByHandle = MapModule.Empty<IntPtr, TaskbarAppId.Given> ();
      TaskbarAppIdStore.WrittenByHandle = MapModule.Empty<IntPtr, TaskbarAppIdPolicy.Written> ();
      TaskbarAppIdStore.ClosedHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.ProcessIdByHandle = MapModule.Empty<IntPtr, uint> ();
      TaskbarAppIdStore.RetryByHandle = MapModule.Empty<IntPtr, TaskbarAppId.Retry> ();
      TaskbarAppIdStore.StateLock = new object ();
      TaskbarAppIdStore.SkippedHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.AttemptsByHandle = MapModule.Empty<IntPtr, int> ();
      TaskbarAppIdStore.IndexByHandle = MapModule.Empty<IntPtr, int> ();
      // Environment.TickCount counts milliseconds since system start in an int and wraps to
      // negative after about 24.9 days. Elapsed time taken as a difference of two ticks stays
      // correct across the wrap only when the subtraction is unchecked; for example, int.MaxValue
      // - 5 followed by int.MinValue + 4 gives a difference of 10.
      TaskbarAppIdStore.StartTick = Environment.TickCount;
      TaskbarAppIdStore.GroupedHandles = FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>>.Empty;
      TaskbarAppIdStore.HandleGroups = SetModule.Empty<FSharpSet<IntPtr>> ();
      TaskbarAppIdStore.ChecksByKey = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check> ();
      TaskbarAppIdStore.HandlesByKey = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> ();
      TaskbarAppIdStore.IsApplying = false;
      TaskbarAppIdStore.IsRefreshPending = false;
      TaskbarAppIdStore.PendingIndex = null;
      TaskbarAppIdStore.PendingSlot = null;
      // Starts at the same moment as StartTick, so right after start-up the time since the last
      // write reads as roughly zero rather than as the system's uptime.
      TaskbarAppIdStore.LastWriteTick = Environment.TickCount;
      TaskbarAppIdStore.ActiveHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.PinnedHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.IsDirty = false;
      TaskbarAppIdStore.AppIdGuid = null;
      TaskbarAppIdStore.IsLoaded = false;
      TaskbarAppIdStore.IsSaving = false;
      // Computed once from the roaming application data folder. Later changes to that folder are
      // not seen, and Path.Combine only joins the parts; it does not create the folder or the
      // file.
      TaskbarAppIdStore.StateFilePath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), FolderName, "taskbar_applied.txt");
      TaskbarAppIdStore.IsEnabled = false;
      TaskbarAppIdStore.WrittenRecords = FSharpList<TaskbarAppIdPolicy.Written>.Empty;
      TaskbarAppIdStore.RetiredHandles = SetModule.Empty<IntPtr> ();
      TaskbarAppIdStore.PendingRetryIndex = null;
      TaskbarAppIdStore.CountByHandle = MapModule.Empty<IntPtr, int> ();
      TaskbarAppIdStore.WorkerLock = new object ();
      // The queue starts as an empty list whose items each pair a cancellation token, a list of
      // handles and a callback taking unit; the remaining arguments set the inbox's other starting
      // values.
      TaskbarAppIdStore.Mailbox = new TaskbarAppId.Inbox (FSharpList<Tuple<System.Threading.CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>.Empty, false, null, null, false, 0L);
      // The AutoResetEvent is not built here; it is made by the
      // TaskbarAppId.NewAutoResetEvent.Shared factory on the first read of WakeEvent.Value, and
      // every later read returns that same event.
      TaskbarAppIdStore.WakeEvent = LazyExtensions.Create<AutoResetEvent> (TaskbarAppId.NewAutoResetEvent.Shared);
      // No thread exists yet; Worker stays null and IsWorkerRunning stays false until other code
      // creates and starts one.
      TaskbarAppIdStore.Worker = null;
      TaskbarAppIdStore.IsWorkerRunning = false;
      TaskbarAppIdStore.PendingSnapshot = null;
    }
  }
}
