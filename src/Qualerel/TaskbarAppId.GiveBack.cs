/*
 * Manages the taskbar identity that the program assigns to windows, along with the file that
 * records those assignments. A save helper writes the recorded entries only when they differ from
 * the last saved list. A damaged file is set aside and further saves are then blocked. Windows are
 * given back their original identity, or parked in `stuck` and `declined` when that cannot be done
 * safely. Taskbar buttons can be rebuilt through the shell's COM taskbar list. All of this state
 * is held in shared static maps and sets that nearly every method reads or replaces, so each
 * method's effect depends on what earlier calls left there.
 */
using EventBindings;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Qualerel
{
  public static partial class TaskbarAppId
  {
    /// <summary>
    /// Reports whether the entries reached disk. Once `fileBlocked` is set it answers false without
    /// attempting a write, and any exception from `saveFile` also becomes false rather than
    /// reaching the caller.
    /// </summary>
    internal static bool trySaveFile(FSharpList<TaskbarAppIdPolicy.Written> entries)
    {
      if (fileBlocked) {
        return false;
      } else {
        try {
          saveFile(entries);
          return true;
        } catch (Exception) {
          return false;
        }
      }
    }

    internal static void saveIfChanged()
    {
      {
        FSharpList<TaskbarAppIdPolicy.Written> text = listed();

        FSharpList<TaskbarAppIdPolicy.Written> memory = saved;

        // Structural F# equality compares every entry, so an unchanged list causes no disk write;
        // a failed write is ignored here and retried on the next call because `saved` is not
        // touched.
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpList<TaskbarAppIdPolicy.Written>>(text, memory)) {
          bool _ = trySaveFile(text);
          return;
        }
      }
    }

    /// <summary>
    /// Sets the recovery file aside under a timestamped name, moving it when `move` is true and
    /// copying it otherwise.
    /// </summary>
    internal static void putAside(bool move)
    {
      {
        try {

          // The backup name is built from the `%s.%s.bad` format, using `recoveryPath` and a
          // 17-digit local timestamp with millisecond precision, so repeated calls normally
          // produce distinct names.
          FSharpFunc<string, FSharpFunc<string, string>> tupledArg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s.%s.bad"));

          string path = FSharpFunc<string, string>.InvokeFast<string>(new BackupNameFormatter(tupledArg), recoveryPath, DateTime.Now.ToString("yyyyMMddHHmmssfff"));

          if (move) {
            File.Move(recoveryPath, path);
          } else {
            File.Copy(recoveryPath, path);
          }
        } catch (Exception) {
          // If the move or copy fails, saving is blocked for good: from then on `trySaveFile`
          // returns false immediately.
          fileBlocked = true;
        }
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    internal static TaskbarAppId.Rebuilt rebuildWith(int attempts, FSharpFunc<Unit, bool> canRetry, string reason, IntPtr hwnd)
    {
      if (hasButton(hwnd)) {
        if (onCurrentDesktop(hwnd)) {
          Rebuilt tuple;
          try {
            // Creation by CLSID can throw; that case lands in the outer catch and yields Failed.
            object taskbarList = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("56FDF344-FD6D-11D0-958A-006097C9A090")));

            ITaskbarList comTaskbarList = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ITaskbarList>(taskbarList);

            try {
              int initializeResult = comTaskbarList.HrInit();

              // HrInit returns an HRESULT, where any negative value is a failure and the list must
              // not be used.
              if (initializeResult >= 0) {

                // These refs are shared with the delete and add actions, which can store their
                // last results there during re-registration.
                FSharpRef<int> lastResult = new FSharpRef<int>(0);

                FSharpRef<int> lastClaim = new FSharpRef<int>(0);

                // Stamped before re-registration starts, so the tick is recorded even if the
                // rebuild then fails.
                lastRebuild = FSharpOption<int>.Some(Environment.TickCount);

                if (TaskbarOrderPolicy.reRegister(attempts, canRetry, new DeleteTabAction(hwnd, comTaskbarList, lastResult), new AddTabAction(hwnd, comTaskbarList, lastClaim))) {
                  tuple = TaskbarAppId.Rebuilt.Done;
                }
                else {
                  tuple = TaskbarAppId.Rebuilt.Failed;
                }
              }
              else {
                tuple = TaskbarAppId.Rebuilt.Failed;
              }
            }
            finally {
              // Runs on both success and failure once the cast has succeeded, so the COM reference
              // is not leaked when HrInit or `reRegister` throws.
              int releaseCount = Marshal.ReleaseComObject((object)comTaskbarList);
            }
          } catch (Exception) {
            tuple = TaskbarAppId.Rebuilt.Failed;
          }

          return tuple;
        }
        else {
          return TaskbarAppId.Rebuilt.Away;
        }
      }
      else {
        return TaskbarAppId.Rebuilt.Done;
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static TaskbarAppId.Rebuilt rebuild(string reason, IntPtr hwnd)
    {
      // A single attempt, with the `AlwaysFalse` retry check.
      return rebuildWith(1, TaskbarAppId.AlwaysFalse.Instance, reason, hwnd);
    }

    internal static string newId()
    {
      // Format "N" gives 32 hex digits without hyphens, so each call yields a new id with the
      // fixed prefix.
      return "WindowTabs.Group." + Guid.NewGuid().ToString("N");
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
    internal static c observedId<a, b, c>(a path, b hwnd, TaskbarAppId.Held h, c value)
    {
      return value;
    }

    /// <summary>
    /// Removes any retry for the window. The generation property is deleted only when the window is
    /// no longer referenced by any tracking collection or saved entry, and the policy agrees.
    /// </summary>
    internal static void cancelRetry(IntPtr hwnd)
    {
      {
        FSharpOption<Retry> removed = retries.TryFind(hwnd);

        retries = retries.Remove(hwnd);
        if (removed != null) {

          FSharpOption<Retry> unwrapped = removed;

          Retry entry = unwrapped.Value;

          bool retired = held.ContainsKey(hwnd) || given.ContainsKey(hwnd) || unpinning.ContainsKey(hwnd) || stuck.ContainsKey(hwnd) || offSavePending.Contains(hwnd) || damagedWindows.Contains(hwnd) || ListModule.Exists<TaskbarAppIdPolicy.Written>(new TaskbarAppId.WindowMatchPredicate(hwnd), saved);

          // Because `!retired` short-circuits, `removeRetryMarker` is only ever called with
          // `retired` equal to false.
          if (!retired && TaskbarAppIdPolicy.removeRetryMarker(sameWindow(entry.State), entry.State.cookieValue != null, retired)) {
            IntPtr _ = RemoveProp(hwnd, "WindowTabs.TaskbarAppId.Generation");
            return;
          }
        }
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static void decline<a>(a reason, IntPtr hwnd)
    {
      cancelRetry(hwnd);
      declined = declined.Add(hwnd, processOf(hwnd));
    }

    /// <summary>
    /// Pairs the desktop id with the probe's raw status. When probing is unsupported, the result is
    /// Some(Guid.Empty) with status 0, which reads as a known desktop rather than an unknown one.
    /// </summary>
    internal static Tuple<FSharpOption<Guid>, int> desktopReading(IntPtr hwnd)
    {
      {
        Guid id = Guid.Empty;

        if (!DesktopProbe.IsSupported) {
          return new Tuple<FSharpOption<Guid>, int>(FSharpOption<Guid>.Some(Guid.Empty), 0);
        } else {
          {
            int status = DesktopProbe.TryGetWindowDesktopId(hwnd, out id);
            // Some is returned only when the status is 0 and the id is non-empty; otherwise None,
            // with the status kept so callers can tell why.
            return new Tuple<FSharpOption<Guid>, int>(status == 0 && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(id, Guid.Empty) ? FSharpOption<Guid>.Some(id) : null, status);
          }
        }
      }
    }

    internal static FSharpOption<Guid> desktopOf(IntPtr hwnd)
    {
      return desktopReading(hwnd).Item1;
    }

    /// <summary>
    /// This and the other `CompilationMapping` properties below forward to `TaskbarAppIdStore`, so
    /// reads and writes go straight to that shared store.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> orderBusy
    {
      get
      {
        return TaskbarAppIdStore.RetiredHandles;
      }
      set
      {
        TaskbarAppIdStore.RetiredHandles = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<int> lastOrderRebuild
    {
      get
      {
        return TaskbarAppIdStore.PendingRetryIndex;
      }
      set
      {
        TaskbarAppIdStore.PendingRetryIndex = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, int> orderRebuiltAt
    {
      get
      {
        return TaskbarAppIdStore.CountByHandle;
      }
      set
      {
        TaskbarAppIdStore.CountByHandle = value;
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>> prepareActiveOrder(CancellationToken token, FSharpList<IntPtr> members)
    {
      if (members.TailOrNull != null) {

        FSharpList<IntPtr> tuple = members;

        FSharpList<IntPtr> others1 = tuple.TailOrNull;

        IntPtr accessor = tuple.HeadOrDefault;

        if (others1.TailOrNull != null ? IsManageableWindow(token, accessor) : false) {

          FSharpOption<FSharpOption<string>> text = readId(accessor);

          uint memory = processOf(accessor);

          FSharpList<IntPtr> list = ListModule.Filter<IntPtr>(new TaskbarAppId.ActiveMemberFilter(token, text, memory), others1);

          // Appends the first kept member to the end: a filtered list [B; C] becomes [B; C; B]. A
          // single kept member [B] becomes [B; B].
          FSharpList<IntPtr> list1 = list.TailOrNull != null ? Operators.op_Append<IntPtr>(list, FSharpList<IntPtr>.Cons(list.HeadOrDefault, FSharpList<IntPtr>.Empty)) : list;

          bool multiMonitor = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(explorerValue("MMTaskbarEnabled"), FSharpOption<int>.Some(1));

          if (TaskbarAppIdPolicy.alwaysCombined(explorerValue("TaskbarGlomLevel"))) {

            // With multi-monitor taskbars on, the secondary taskbars must also always combine, and
            // `MMTaskbarMode` must not be 2; with multi-monitor off, the main setting alone
            // decides.
            bool combined = !multiMonitor || (TaskbarAppIdPolicy.alwaysCombined(explorerValue("MMTaskbarGlomLevel")) && !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(explorerValue("MMTaskbarMode"), FSharpOption<int>.Some(2)));

            if (combined && list1.TailOrNull != null) {
              // The list is wrapped in a ref so the continuation can replace it between
              // invocations.
              return FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>.Some(new TaskbarAppId.ActiveOrderContinuation(token, accessor, text, memory, new FSharpRef<FSharpList<IntPtr>>(list1)));
            }
          }

          return null;
        } else {
          return null;
        }
      } else {
        return null;
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static bool changePin(IntPtr hwnd, bool pin)
    {
      return withPinnedView(hwnd, new TaskbarAppId.PinChangeAction(pin));
    }

    internal static Tuple<FSharpOption<bool>, int> readPinResult(IntPtr hwnd)
    {
      {
        // Stays None if the setter callback never runs; status stays 0 unless the failure recorder
        // writes to it.
        FSharpRef<FSharpOption<bool>> pinned = new FSharpRef<FSharpOption<bool>>(null);

        FSharpRef<int> status = new FSharpRef<int>(0);
        bool _ = withPinnedViewError(hwnd, new TaskbarAppId.FailureRecorder(status), new TaskbarAppId.PinResultSetter(pinned, status));

        return new Tuple<FSharpOption<bool>, int>(pinned.contents, status.contents);
      }
    }

    internal static FSharpOption<bool> readPin(IntPtr hwnd)
    {
      return readPinResult(hwnd).Item1;
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static void keep<a>(a reason, IntPtr hwnd, TaskbarAppIdPolicy.Written entry)
    {
      stuck = stuck.Add(hwnd, entry);
      decline<a>(reason, hwnd);
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1 })]
    internal static void giveBackCore(bool off, bool unpinned, string reason, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop)
    {
      try {

        FSharpOption<FSharpOption<string>> legacy = off ? readId(hwnd) : null;

        TaskbarAppIdPolicy.Identity tuple = TaskbarAppIdPolicy.offReturn(!off, legacy) ? TaskbarAppIdPolicy.Identity.Same : sameWindow(entry);

        switch (tuple.Tag) {
          case TaskbarAppIdPolicy.Identity.Tags.Same:

            // In off mode the id read earlier is reused, so the window is not read twice.
            FSharpOption<FSharpOption<string>> id = off ? legacy : readId(hwnd);

            if (id != null) {
              ResolveRestore(off, unpinned, hwnd, entry, original, desktop, id, null);
            } else {
              // None means the id could not be read, so the entry is parked instead of being
              // restored blindly.
              keep<string>("restore-unreadable", hwnd, entry);
            }
            break;
          case TaskbarAppIdPolicy.Identity.Tags.Different:

            keep<string>("restore-identity", hwnd, entry);
            break;
        }
      } catch (Exception) {
        // Any failure during the restore parks the entry, so it is not lost.
        keep<string>("restore-exception", hwnd, entry);
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    internal static void giveBackTo(string reason, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop)
    {
      // The ordinary path, with both `off` and `unpinned` set to false.
      giveBackCore(false, false, reason, hwnd, entry, original, desktop);
    }

    internal static void cleanupClosedOff()
    {
      {
        FSharpSet<IntPtr> savePending = SetModule.Filter<IntPtr>(TaskbarAppId.ClosedOffFilter.Instance, offSavePending);

        // When nothing has closed, the file is not rewritten.
        if (!savePending.IsEmpty) {
          {
            FSharpList<TaskbarAppIdPolicy.Written> list = ListModule.Filter<TaskbarAppIdPolicy.Written>(new TaskbarAppId.ClosedWindowPredicate(savePending), listed());

            // The listed entries are filtered by the closed handles and saved. `finishClosedOff`
            // then uses the save result to decide which handles leave the pending set and how
            // `stuck` changes.
            Tuple<FSharpSet<IntPtr>, FSharpMap<IntPtr, TaskbarAppIdPolicy.Written>> closedCleanup = TaskbarAppIdPolicy.finishClosedOff(trySaveFile(list), savePending, offSavePending, stuck);

            FSharpSet<IntPtr> cleaned = closedCleanup.Item1;

            stuck = closedCleanup.Item2;
            offSavePending = cleaned;
            return;
          }
        }
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static bool returnOff(IntPtr hwnd, FSharpOption<TaskbarAppIdPolicy.Written> @record)
    {
      // A window in `unpinning` reports success without being released here.
      if (unpinning.ContainsKey(hwnd)) {
        return true;
      } else {
        return TryReleaseWindow(hwnd, @record, null);
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static void returnOffKeeping(IntPtr hwnd, FSharpOption<TaskbarAppIdPolicy.Written> @record)
    {
      {
        bool removed = returnOff(hwnd, @record);

        if (!removed) {
          // If the release did not succeed, `ForgetWindowState` is applied to the record when one
          // is present; with no record, nothing happens.
          OptionModule.Iterate<TaskbarAppIdPolicy.Written>(new TaskbarAppId.ForgetWindowState(hwnd), @record);
          return;
        }
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static void ReleaseWindow(string reason, IntPtr hwnd)
    {
      // For "pin-lost", the pending retry is kept.
      if (!string.Equals(reason, "pin-lost")) {
        cancelRetry(hwnd);
      }

      FSharpOption<Held> state = held.TryFind(hwnd);

      if (state != null) {

        FSharpOption<Held> tuple = state;

        Held entry = tuple.Value;

        // The desktop comes from the window's filed slot when there is one, and is None otherwise.
        giveBackTo(reason, hwnd, entry.PolicyEntry, entry.OriginalId, OptionModule.Map<TaskbarAppIdPolicy.SlotKey, Guid>(TaskbarAppId.FiledSlotMapper.Instance, filed.TryFind(hwnd)));

        held = held.Remove(hwnd);
      }

      // Removed whether or not the window was held.
      filed = filed.Remove(hwnd);
    }

    internal static void releaseAll(string reason)
    {
      {
        clearRetries();

        // Only "disable" also returns off-mode windows.
        if (string.Equals(reason, "disable")) {
          returnOffKnown();
        }

        // The handles are copied into a list first, because the loop removes entries from `held`
        // as it goes.
        FSharpList<IntPtr> handles = ListModule.Map<Tuple<IntPtr, Held>, IntPtr>(TaskbarAppId.HeldHandleSelector.Instance, MapModule.ToList<IntPtr, Held>(held));

        FSharpList<IntPtr> tuple = handles;

        FSharpList<IntPtr> others2 = tuple.TailOrNull;

        // `others2` is non-null exactly while `tuple` is non-empty, so each handle in the list is
        // visited once.
        while (others2 != null) {

          IntPtr value = tuple.HeadOrDefault;

          // Looked up again, because an earlier release in the loop may already have removed this
          // handle.
          FSharpOption<Held> tuple1 = held.TryFind(value);

          if (tuple1 != null) {

            FSharpOption<Held> unwrapped = tuple1;

            Held entry = unwrapped.Value;

            switch (sameWindow(entry.PolicyEntry).Tag) {
              case TaskbarAppIdPolicy.Identity.Tags.Gone:
                held = held.Remove(value);
                break;
              case TaskbarAppIdPolicy.Identity.Tags.Different:
                held = held.Remove(value);

                keep<string>("release-identity", value, entry.PolicyEntry);
                break;
              default:
                ReleaseWindow(reason, value);
                break;
            }
          }

          tuple = others2;

          others2 = tuple.TailOrNull;
        }

        // After every release, the planning state is reset and the file is saved only if the
        // entries changed.
        lastProcessed = null;
        filed = MapModule.Empty<IntPtr, TaskbarAppIdPolicy.SlotKey>();
        slotState = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>();
        checks = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check>();
        lastDesired = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>();
        waiting = false;
        replan = false;

        saveIfChanged();
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static void scheduleIdRetry(IntPtr hwnd, Held h, FSharpOption<FSharpOption<string>> value)
    {
      // Retries only when the id was changed from outside and no existing retry already has its
      // flag set. The attempt count carries over from an existing retry and starts at 1 otherwise.
      if (TaskbarAppIdPolicy.externallyChangedId(h.ItemId, value) && !OptionModule.Exists<Retry>(TaskbarAppId.RetryFlagSelector.Instance, retries.TryFind(hwnd))) {

        int wait = OptionModule.DefaultValue<int>(1, OptionModule.Map<Retry, int>(TaskbarAppId.RetryAttemptSelector.Instance, retries.TryFind(hwnd)));

        retries = retries.Add(hwnd, new TaskbarAppId.Retry(h.PolicyEntry, h.OriginalId, wait, Environment.TickCount, TaskbarAppIdPolicy.retryMembership(hwnd, retryGroups), true, true, null));

        // Drops checks involving this window and requests a replan, so the retry is considered by
        // fresh planning.
        checks = MapModule.Filter<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check>(new TaskbarAppId.ChecksWithoutWindowFilter(hwnd), checks);
        replan = true;
        return;
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static void finishPin(IntPtr hwnd, Held h)
    {
      // The pin is reapplied only when the window is the same one and its id still reads exactly
      // as `h.ItemId`; an unreadable or missing id leads to declining instead.
      if (sameWindow(h.PolicyEntry).Equals(TaskbarAppIdPolicy.Identity.Same, LanguagePrimitives.GenericEqualityComparer)

      && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpOption<string>>>(readId(hwnd), FSharpOption<FSharpOption<string>>.Some(FSharpOption<string>.Some(h.ItemId)))) {
        ApplyHeldPin(hwnd, h, null);
        return;
      } else {
        DeclineWindow(hwnd, "pin-changed");
        return;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static object gate
    {
      get
      {
        return TaskbarAppIdStore.WorkerLock;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static TaskbarAppId.Inbox inbox
    {
      get
      {
        return TaskbarAppIdStore.Mailbox;
      }
    }

    /// <summary>
    /// Lazy, so the wake event is created on first use of `Value`.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static Lazy<AutoResetEvent> signal
    {
      get
      {
        return TaskbarAppIdStore.WakeEvent;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static Thread worker
    {
      get
      {
        return TaskbarAppIdStore.Worker;
      }
      set
      {
        TaskbarAppIdStore.Worker = value;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool recoveryPending
    {
      get
      {
        return TaskbarAppIdStore.IsWorkerRunning;
      }
      set
      {
        TaskbarAppIdStore.IsWorkerRunning = value;
      }
    }

    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    public static void orderActive(CancellationToken token, FSharpList<IntPtr> members, FSharpFunc<Unit, Unit> completed)
    {
      // When the token is already cancelled, nothing is posted and `completed` is not handed on.
      if (!token.IsCancellationRequested) {
        post(false, new TaskbarAppId.ActiveOrderPost(token, members, completed));
        return;
      }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<TaskbarAppId.Snapshot> lastPosted
    {
      get
      {
        return TaskbarAppIdStore.PendingSnapshot;
      }
      set
      {
        TaskbarAppIdStore.PendingSnapshot = value;
      }
    }
  }
}
