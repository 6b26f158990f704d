using System;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>
  /// The worker that takes the inbox's requests (active orders, releases, recovery, snapshots)
  /// and applies them: one app id per slot of a tab group, written through each window's property
  /// store before its taskbar button is re-registered, with the original ids kept in the recovery
  /// file and given back when a window leaves its group.
  /// </summary>
  public static partial class TaskbarAppId
  {
    /// <summary>The last order asked for each group's windows (one naming a window replaces the older ones naming it).</summary>
    internal static readonly System.Collections.Generic.List<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>> asked = new System.Collections.Generic.List<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>();

    /// <summary>Queues a request into the inbox under the gate; the worker then takes it.</summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static void post(bool consumeRecovery, FSharpFunc<Inbox, Unit> fill)
    {
      lock (gate)
        FillInbox(consumeRecovery, fill, null);
    }

    internal static void post(FSharpFunc<Inbox, Unit> fill)
    {
      post(true, fill);
    }

    /// <summary>Starts the worker, or wakes the one that runs. Callers hold the gate.</summary>
    internal static void start()
    {
      if (worker != null)
      {
        signal.Value.Set();
        return;
      }
      worker = new Thread(work) { IsBackground = true, Name = "TaskbarAppId" };
      worker.Start();
    }

    internal static bool running()
    {
      lock (gate)
        return IsWorkerRunning(null);
    }

    public static void nameChanged(IntPtr hwnd)
    {
      lock (observationGate)
        RecordNameChange(hwnd, null);
    }

    /// <summary>
    /// Takes the inbox, runs what it holds, then waits as ComputeOrderDelay says; returns when it
    /// says the worker is done. A failing round marks a recovery for the next request.
    /// </summary>
    internal static void work()
    {
      FSharpRef<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>> pending = new FSharpRef<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>>(FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>.Empty);
      while (true)
      {
        try
        {
          Tuple<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>, bool, FSharpOption<string>, FSharpOption<Snapshot>, long, bool> taken;
          lock (gate)
            taken = TakeInbox(null);
          foreach (Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>> order in taken.Item1)
          {
            pending.contents = ListModule.Append(pending.contents, FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>.Cons(Tuple.Create(order.Item1, order.Item2, order.Item3, prepareActiveOrder(order.Item1, order.Item2)), FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>.Empty));
            asked.RemoveAll(a => a.Item1.IsCancellationRequested || ListModule.Exists(FuncConvert.FromFunc<IntPtr, bool>(h => ListModule.Contains(h, order.Item2)), a.Item2));
            asked.Add(order);
          }
          if (taken.Item3 != null)
            releaseAll(taken.Item3.Value);
          if (taken.Item2 || (saved.IsEmpty && held.IsEmpty && File.Exists(recoveryPath)))
            recover();
          if (taken.Item4 != null)
          {
            FSharpOption<int> rebuilt = lastRebuild;
            pass(taken.Item4.Value, taken.Item5);
            // Each re-registration stamps a new lastRebuild (a new Some) and moves its button to the end,
            // so the orders last asked for are asked again after the pass's.
            if (taken.Item4.Value.enabledFlag && !ReferenceEquals(rebuilt, lastRebuild))
              foreach (Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>> order in asked)
                orderActive(order.Item1, order.Item2, order.Item3);
          }
          runOrders(pending);
          updateFlags();
        }
        catch (Exception)
        {
          lock (gate)
            MarkRecoveryPending(null);
        }
        FSharpOption<int> delay;
        lock (gate)
          delay = ComputeOrderDelay(pending, null);
        if (delay == null)
          return;
        if (delay.Value != 0)
          signal.Value.WaitOne(delay.Value);
      }
    }

    /// <summary>
    /// Runs the first queued order one window further. A finished or failed order calls its
    /// completion and leaves the queue; orders with nothing to do leave at once.
    /// </summary>
    internal static void runOrders(FSharpRef<FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>>>> pending)
    {
      while (!pending.contents.IsEmpty)
      {
        Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>, FSharpOption<FSharpFunc<Unit, FSharpOption<bool>>>> order = pending.contents.Head;
        if (order.Item4 != null && TaskbarOrderPolicy.paceRemaining(Environment.TickCount, lastOrderRebuild) > 0)
          return;
        if (order.Item4 != null && order.Item4.Value.Invoke(null) == null)
          return;
        pending.contents = pending.contents.Tail;
        order.Item3.Invoke(null);
      }
    }

    /// <summary>
    /// One pass over a snapshot: the slots of its groups are planned; windows that left their slot
    /// get their original id back; the new entries are written to the recovery file before any id
    /// is set; then each window gets its slot's id and its taskbar button is re-registered, and
    /// windows whose retry is due get it again; the result is checked (verify).
    /// </summary>
    internal static void pass(Snapshot s, long seq)
    {
      lock (observationGate)
        ApplySnapshot(s, null);
      lastProcessed = FSharpOption<Snapshot>.Some(s);
      lastCurrent = s.currentGuid;
      if (!s.enabledFlag)
      {
        if (!held.IsEmpty)
          releaseAll("disable");
        settleGiven();
        saveIfChanged();
        return;
      }
      FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired = TaskbarAppIdPolicy.slots(s.groupList, s.excludedSet, new PlaceLookup(s), filed, refused, s.sharedSet, s.shownSet, s.currentGuid);
      Tuple<FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>, FSharpList<TaskbarAppIdPolicy.Step>, bool> planned = TaskbarAppIdPolicy.settledSharedPlan(GroupNameGenerator.Instance, lastDesired, slotState, MapModule.Map(HeldGroupIdSelector.Instance, held), desired, s.sharedSet);
      FSharpList<TaskbarAppIdPolicy.Step> steps = planned.Item2;
      // A plan that changed waits for the next snapshot to settle before it is applied.
      waiting = planned.Item3;
      foreach (TaskbarAppIdPolicy.Step step in steps)
      {
        if (step is TaskbarAppIdPolicy.Step.Restore restore)
          ReleaseWindow("group-left", restore.item);
      }
      FSharpList<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>> fresh = ListModule.Choose(new ApplyStepFilter(steps), steps);
      FSharpMap<IntPtr, TaskbarAppIdPolicy.Written> rotating = MapModule.OfList(ListModule.Choose(WrittenEntryMapper.Instance, steps));
      FSharpList<TaskbarAppIdPolicy.Written> journal = ListModule.Append(ListModule.Map(new RotatingWrittenReplacer(rotating), listed()), ListModule.Map(WrittenItemSelector.Instance, fresh));
      var applied = new System.Collections.Generic.HashSet<IntPtr>();
      if (trySaveFile(journal))
      {
        foreach (Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>> item in fresh)
        {
          hold(item.Item1, item.Item2.Item1, item.Item2.Item2);
          applied.Add(item.Item1);
        }
        foreach (Tuple<IntPtr, TaskbarAppIdPolicy.Written> item in MapModule.ToList(rotating))
        {
          hold(item.Item1, item.Item2, held[item.Item1].OriginalId);
          applied.Add(item.Item1);
        }
        filed = MapModule.OfList(ListModule.Collect(MemberSlotMapper.Instance, MapModule.ToList(desired)));
        slotState = TaskbarAppIdPolicy.retainSharedSlots(s.groupList, s.sharedSet, slotState, planned.Item1);
        lastDesired = desired;
      }
      else
      {
        replan = true;
      }
      retryGroups = s.groupList;
      if (retryReady(Environment.TickCount, retryGroups))
      {
        foreach (TaskbarAppIdPolicy.Step step in ListModule.Filter(new StepConflictFilter(desired, slotState), ListModule.Collect(new StepListBuilder(s, slotState), MapModule.ToList(desired))))
        {
          TaskbarAppIdPolicy.Step.Apply apply = (TaskbarAppIdPolicy.Step.Apply)step;
          setId(apply.item1, FSharpOption<string>.Some(apply.item2));
          lastWrite = Environment.TickCount;
          rebuild("retry", apply.item1);
          OptionModule.Iterate(new RetryAction(apply.item1, held[apply.item1].PolicyEntry), retries.TryFind(apply.item1));
          applied.Add(apply.item1);
        }
      }
      verify(desired, applied, seq);
      foreach (Tuple<IntPtr, Held> item in MapModule.ToList(held))
      {
        if (item.Item2.PinPendingFlag)
          finishPin(item.Item1, item.Item2);
      }
      settleGiven();
      saveIfChanged();
    }

    /// <summary>
    /// Checks the taskbar's buttons for the slots whose windows were just given their id, once the
    /// write has settled and the windows are on this desktop: a merged button ends the check and
    /// any retry; a short count re-registers the buttons once, then retries the windows (after
    /// 5 s, growing up to 5 min); windows that refused the id are declined; a count that could not
    /// be read is read once more.
    /// </summary>
    internal static void verify(FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> desired, System.Collections.Generic.HashSet<IntPtr> applied, long seq)
    {
      foreach (Tuple<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> slot in MapModule.ToList(desired))
      {
        if (slotState.ContainsKey(slot.Item1) && ListModule.Exists(FuncConvert.FromFunc<IntPtr, bool>(applied.Contains), slot.Item2))
          checks = checks.Add(slot.Item1, new Check(slotState[slot.Item1].slotId, slot.Item2, false, lastWrite, seq, false));
      }
      checks = MapModule.Map(new FilterDesiredByCheck(desired), MapModule.Filter(new DesiredSlotPresence(desired, slotState), checks));
      int now = Environment.TickCount;
      Lazy<TaskbarAppIdPolicy.CountReading> counts = new Lazy<TaskbarAppIdPolicy.CountReading>(readCounts);
      foreach (Tuple<TaskbarAppIdPolicy.SlotKey, Check> item in MapModule.ToList(checks))
      {
        Check c = item.Item2;
        if (!TaskbarAppIdPolicy.settled(now, c.index) || !TaskbarAppIdPolicy.verificationHere(lastCurrent, item.Item1.desktopId, new AllOnCurrentDesktop(c)))
          continue;
        TaskbarAppIdPolicy.Verdict verdict = TaskbarAppIdPolicy.verdict(c.rebuilt, c.members.Length, TaskbarAppIdPolicy.countMap(counts.Value), c.id, new CheckValues(c.members));
        checks = checks.Remove(item.Item1);
        switch (verdict.Tag)
        {
          case TaskbarAppIdPolicy.Verdict.Tags.Merged:
            foreach (IntPtr hwnd in c.members)
              cancelRetry(hwnd);
            break;
          case TaskbarAppIdPolicy.Verdict.Tags.Declined:
            foreach (IntPtr hwnd in ((TaskbarAppIdPolicy.Verdict.Declined)verdict).Item)
              DeclineWindow(hwnd, "declined");
            break;
          case TaskbarAppIdPolicy.Verdict.Tags.RebuildOnce:
            foreach (IntPtr hwnd in c.members)
              rebuild("check", hwnd);
            checks = checks.Add(item.Item1, new Check(c.id, c.members, true, Environment.TickCount, c.sequence, c.retried));
            break;
          case TaskbarAppIdPolicy.Verdict.Tags.Short:
            foreach (IntPtr hwnd in c.members)
              retries = retries.Add(hwnd, new Retry(held[hwnd].PolicyEntry, held[hwnd].OriginalId, OptionModule.DefaultValue(1, OptionModule.Map(RetryAttemptSelector.Instance, retries.TryFind(hwnd))), now, TaskbarAppIdPolicy.retryMembership(hwnd, retryGroups), true, true, null));
            break;
          default:
            if (TaskbarAppIdPolicy.retryCount(c.retried, counts.Value))
              checks = checks.Add(item.Item1, new Check(c.id, c.members, c.rebuilt, now, c.sequence, true));
            break;
        }
      }
    }

    /// <summary>
    /// Sets the entry's id on the window, holds it with the id it had before, and re-registers its
    /// taskbar button. A pinned window is pinned again once the new id reads back.
    /// </summary>
    internal static void hold(IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original)
    {
      setId(hwnd, entry.appId);
      lastWrite = Environment.TickCount;
      held = held.Add(hwnd, new Held(entry, original, entry.appId.Value, entry.isPinned, false, lastWrite, null, 0, null));
      rebuild("apply", hwnd);
    }

    /// <summary>
    /// The entry for a window an Apply step gives an id: None when its id or its process cannot
    /// be read, or when it already carries one of this tool's ids.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static FSharpOption<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>> prepareApply(FSharpList<TaskbarAppIdPolicy.Step> steps, IntPtr hwnd, Unit unitVar)
    {
      FSharpOption<FSharpOption<string>> current = readId(hwnd);
      FSharpOption<FSharpOption<string>> original = current == null ? null : TaskbarAppIdPolicy.originalOf(current.Value);
      uint pid = processOf(hwnd);
      FSharpOption<long> started = startedOf(pid);
      if (original == null || started == null)
        return null;
      TaskbarAppIdPolicy.Written entry = new TaskbarAppIdPolicy.Written(hwnd.ToInt64(), pid, started.Value, TaskbarAppIdPolicy.Phase.Applied, seal(original.Value), FSharpOption<string>.Some(ListModule.Pick(new StepIdSelector(hwnd), steps)), null, null, LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(readPin(hwnd), FSharpOption<bool>.Some(true)));
      return FSharpOption<Tuple<IntPtr, Tuple<TaskbarAppIdPolicy.Written, FSharpOption<string>>>>.Some(Tuple.Create(hwnd, Tuple.Create(entry, original.Value)));
    }

    /// <summary>
    /// Gives back the ids recorded in the recovery file of an earlier run (or of a failed round);
    /// a damaged file is first copied aside.
    /// </summary>
    internal static void recover()
    {
      if (!File.Exists(recoveryPath))
        return;
      Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool> read = TaskbarAppIdPolicy.parse(File.ReadAllText(recoveryPath));
      if (read.Item2)
        putAside(false);
      saved = read.Item1;
      foreach (TaskbarAppIdPolicy.Written entry in read.Item1)
      {
        IntPtr hwnd = new IntPtr(entry.windowHandle);
        FSharpOption<FSharpOption<string>> original = unseal(entry.secretText);
        if (held.ContainsKey(hwnd) || given.ContainsKey(hwnd))
          continue;
        if (original == null)
          keep<string>("recover-unreadable", hwnd, entry);
        else
          giveBackTo("recover", hwnd, entry, original.Value, null);
      }
      settleGiven();
      saveIfChanged();
    }

    /// <summary>Given-back windows whose return has settled leave the recovery file.</summary>
    internal static void settleGiven()
    {
      int now = Environment.TickCount;
      foreach (Tuple<IntPtr, Given> item in MapModule.ToList(given))
      {
        if (TaskbarAppIdPolicy.givenCheckDue(false, now, item.Item2.At))
          PersistGiven(new FSharpRef<bool>(false), item.Item1, item.Item2);
      }
    }

    /// <summary>
    /// The restore step of a give-back once the window's current id has been read (with off, the
    /// caller read it once before deciding).
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
    internal static void ResolveRestore(bool off, bool unpinned, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop, FSharpOption<FSharpOption<string>> current, Unit unitVar)
    {
      ApplyMatchedWrite(unpinned, hwnd, entry, original, desktop, current, null);
    }

    /// <summary>
    /// Gives back the id a window holds (or, with no hold, the one its record names). True when
    /// the window has nothing of this tool's left to give back.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static bool TryReleaseWindow(IntPtr hwnd, FSharpOption<TaskbarAppIdPolicy.Written> record, Unit unitVar)
    {
      if (held.ContainsKey(hwnd))
        ReleaseWindow("disable", hwnd);
      else if (record != null)
      {
        FSharpOption<FSharpOption<string>> original = unseal(record.Value.secretText);
        if (original != null)
          giveBackCore(true, false, "disable", hwnd, record.Value, original.Value, null);
      }
      return !held.ContainsKey(hwnd) && !stuck.ContainsKey(hwnd);
    }

    /// <summary>Gives back the ids of the windows the recovery file still names.</summary>
    internal static void returnOffKnown()
    {
      foreach (TaskbarAppIdPolicy.Written entry in saved)
      {
        IntPtr hwnd = new IntPtr(entry.windowHandle);
        returnOffKeeping(hwnd, FSharpOption<TaskbarAppIdPolicy.Written>.Some(entry));
      }
      cleanupClosedOff();
    }

    internal static void clearRetries()
    {
      foreach (Tuple<IntPtr, Retry> item in MapModule.ToList(retries))
        cancelRetry(item.Item1);
    }

    /// <summary>
    /// Continues a held window's pin: clears the pending flag once it reads back pinned, issues
    /// the pin once the window shows on a desktop, and gives up after the wait.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static void ApplyHeldPin(IntPtr hwnd, Held h, Unit unitVar)
    {
      switch (TaskbarAppIdPolicy.pinObservation(Environment.TickCount, h.PinAtTime, h.PinIssuedFlag, desktopOf(hwnd)).Tag)
      {
        case TaskbarAppIdPolicy.PinObservation.Tags.PinReady:
          held = held.Add(hwnd, new Held(h.PolicyEntry, h.OriginalId, h.ItemId, false, h.PinIssuedFlag, h.PinAtTime, h.LostDesktopId, h.LostAtTime, h.LostRejectedAtTime));
          break;
        case TaskbarAppIdPolicy.PinObservation.Tags.PinIssue:
          if (changePin(hwnd, true))
            held = held.Add(hwnd, new Held(h.PolicyEntry, h.OriginalId, h.ItemId, !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(desktopOf(hwnd), FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop)), true, Environment.TickCount, h.LostDesktopId, h.LostAtTime, h.LostRejectedAtTime));
          else
            DeclineWindow(hwnd, "pin-command-failed");
          break;
        case TaskbarAppIdPolicy.PinObservation.Tags.PinExpired:
          DeclineWindow(hwnd, "pin-unverified");
          break;
      }
    }

    /// <summary>The checked windows with the id each reads now.</summary>
    [Serializable]
    internal sealed class CheckValues : FSharpFunc<Unit, FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>>
    {
      public FSharpList<IntPtr> members;

      internal CheckValues(FSharpList<IntPtr> members)
      {
        this.members = members;
      }

      public override FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>> Invoke(Unit unitVar)
      {
        return ListModule.Map(FuncConvert.FromFunc<IntPtr, Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>(hwnd => Tuple.Create(hwnd, readId(hwnd))), members);
      }
    }

    /// <summary>Queues an active-window order.</summary>
    [Serializable]
    internal sealed class ActiveOrderPost : FSharpFunc<Inbox, Unit>
    {
      public CancellationToken token;
      public FSharpList<IntPtr> members;
      public FSharpFunc<Unit, Unit> completed;

      internal ActiveOrderPost(CancellationToken token, FSharpList<IntPtr> members, FSharpFunc<Unit, Unit> completed)
      {
        this.token = token;
        this.members = members;
        this.completed = completed;
      }

      public override Unit Invoke(Inbox box)
      {
        box.orders = ListModule.Append(box.orders, FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>.Cons(Tuple.Create(token, members, completed), FSharpList<Tuple<CancellationToken, FSharpList<IntPtr>, FSharpFunc<Unit, Unit>>>.Empty));
        return null;
      }
    }

    /// <summary>Queues a snapshot in place of any not yet taken.</summary>
    [Serializable]
    internal sealed class SnapshotMessage : FSharpFunc<Inbox, Unit>
    {
      public Snapshot snapshot;

      internal SnapshotMessage(Snapshot snapshot)
      {
        this.snapshot = snapshot;
      }

      public override Unit Invoke(Inbox box)
      {
        box.snapshot = FSharpOption<Snapshot>.Some(snapshot);
        return null;
      }
    }

    /// <summary>Queues a release of every held window.</summary>
    [Serializable]
    internal sealed class ReleaseMessage : FSharpFunc<Inbox, Unit>
    {
      public string reason;

      internal ReleaseMessage(string reason)
      {
        this.reason = reason;
      }

      public override Unit Invoke(Inbox box)
      {
        box.release = FSharpOption<string>.Some(reason);
        box.snapshot = null;
        return null;
      }
    }
  }
}
