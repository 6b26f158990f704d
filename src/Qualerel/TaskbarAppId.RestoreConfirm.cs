/*
 * Helpers on the static TaskbarAppId class order check and inbox records, put a window's original
 * taskbar id back, confirm those returns on disk, and pass work to a background worker through the
 * shared inbox. ApplyMatchedWrite acts on the id just read from the window: when the entry still
 * owns the generation it may unpin first and then calls ApplyWrite, which writes the original id,
 * reads it back, and records the window in given or keeps it as failed. PersistGiven later
 * confirms a given record and saves. FillInbox, TakeInboxSnapshot and ReleaseIdleWorker share the
 * inbox fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;


namespace Qualerel
{
  public static partial class TaskbarAppId
  {
    /// <summary>
    /// Compares field by field and returns at the first difference: Pinned, then SinceTick, then
    /// Token, then Active, with false sorting before true. For example, equal Pinned and SinceTick
    /// 5 against 9 gives -1 without reading Token. The unit argument is not read.
    /// </summary>
    internal static int CompareChecks(TaskbarAppId.Check @this, TaskbarAppId.Check obj, Unit unitVar)
    {
      int num1;
      TaskbarAppId.Check check1 = @this;
      TaskbarAppId.Check check2 = obj;
      bool flag1 = check1.Pinned;
      bool flag2 = check2.Pinned;
      int num2;
      if ((flag1 ? 1 : 0) < (flag2 ? 1 : 0))
        num2 = -1;
      else
        num2 = (flag1 ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
      num1 = num2;
      if (num1 < 0)
        return num1;
      if (num1 > 0)
        return num1;
      TaskbarAppId.Check check3 = @this;
      TaskbarAppId.Check check4 = obj;
      int num3;
      int num4 = check3.SinceTick;
      int num5 = check4.SinceTick;
      int num6;
      if (num4 < num5)
        num6 = -1;
      else
        num6 = num4 > num5 ? 1 : 0;
      num3 = num6;
      if (num3 < 0)
        return num3;
      if (num3 > 0)
        return num3;
      TaskbarAppId.Check check5 = @this;
      TaskbarAppId.Check check6 = obj;
      int num7;
      long num8 = check5.Token;
      long num9 = check6.Token;
      int num10;
      if (num8 < num9)
        num10 = -1;
      else
        num10 = num8 > num9 ? 1 : 0;
      num7 = num10;
      if (num7 < 0)
        return num7;
      if (num7 > 0)
        return num7;
      TaskbarAppId.Check check7 = @this;
      TaskbarAppId.Check check8 = obj;
      bool flag3 = check7.Active;
      bool flag4 = check8.Active;
      if ((flag3 ? 1 : 0) < (flag4 ? 1 : 0))
        return -1;
      return (flag3 ? 1 : 0) > (flag4 ? 1 : 0) ? 1 : 0;
    }

    /// <summary>
    /// Same field order and results as CompareChecks, so either one sorts a list the same way.
    /// </summary>
    internal static int CompareChecksOrdinal(TaskbarAppId.Check @this, TaskbarAppId.Check objTemp, Unit unitVar)
    {
      int num1;
      TaskbarAppId.Check check1 = @this;
      TaskbarAppId.Check check2 = objTemp;
      bool flag1 = check1.Pinned;
      bool flag2 = check2.Pinned;
      int num2;
      if ((flag1 ? 1 : 0) < (flag2 ? 1 : 0))
        num2 = -1;
      else
        num2 = (flag1 ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
      num1 = num2;
      if (num1 < 0)
        return num1;
      if (num1 > 0)
        return num1;
      int num3;
      TaskbarAppId.Check check3 = @this;
      TaskbarAppId.Check check4 = objTemp;
      int num4 = check3.SinceTick;
      int num5 = check4.SinceTick;
      int num6;
      if (num4 < num5)
        num6 = -1;
      else
        num6 = num4 > num5 ? 1 : 0;
      num3 = num6;
      if (num3 < 0)
        return num3;
      if (num3 > 0)
        return num3;
      TaskbarAppId.Check check5 = @this;
      TaskbarAppId.Check check6 = objTemp;
      long num7 = check5.Token;
      long num8 = check6.Token;
      int num9;
      if (num7 < num8)
        num9 = -1;
      else
        num9 = num7 > num8 ? 1 : 0;
      int num10 = num9;
      if (num10 < 0)
        return num10;
      if (num10 > 0)
        return num10;
      TaskbarAppId.Check check7 = @this;
      TaskbarAppId.Check check8 = objTemp;
      bool flag3 = check7.Active;
      bool flag4 = check8.Active;
      if ((flag3 ? 1 : 0) < (flag4 ? 1 : 0))
        return -1;
      return (flag3 ? 1 : 0) > (flag4 ? 1 : 0) ? 1 : 0;
    }

    /// <summary>
    /// Exceptions from setId are swallowed because success is judged only by reading the id back
    /// afterwards.
    /// </summary>
    internal static void ApplyWrite(bool unpinned, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop, bool removing, Unit unitVar)
    {
      try
      {
        TaskbarAppId.setId(hwnd, original);
      }
      catch (Exception)
      {
      }
      // lastWrite is stamped before the read-back, so it is set on both branches and doubles as
      // the Given record's time on success.
      TaskbarAppId.lastWrite = Environment.TickCount;
      // readId yields Some of the window's id option when the read works, so this holds only when
      // the read succeeds and matches original, including original being None.
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpOption<string>>>(TaskbarAppId.readId(hwnd), FSharpOption<FSharpOption<string>>.Some(original)))
      {
        TaskbarAppId.stuck = MapModule.Remove<IntPtr, TaskbarAppIdPolicy.Written>(hwnd, TaskbarAppId.stuck);
        // Copies the entry with its phase set to Returned and all four flags false, and clears the
        // window from stuck.
        TaskbarAppId.given = MapModule.Add<IntPtr, TaskbarAppId.Given>(hwnd, new TaskbarAppId.Given(new TaskbarAppIdPolicy.Written(entry.windowHandle, entry.processId, entry.startedTicks, TaskbarAppIdPolicy.Phase.Returned, entry.secretValue, entry.idValue, entry.previousValue, entry.cookieValue, entry.pinned), desktop, TaskbarAppId.lastWrite, false, false, false, false), TaskbarAppId.given);
      }
      else
      {
        bool flag;
        // The pin is restored only when this call (or an earlier pass) took it away.
        if (removing || unpinned)
        {
          TaskbarAppIdPolicy.Identity identity1 = TaskbarAppId.sameWindow(entry);
          TaskbarAppIdPolicy.Identity identity2 = TaskbarAppIdPolicy.Identity.Same;
          flag = identity1.Equals((object) identity2, LanguagePrimitives.GenericEqualityComparer);
        }
        else
          flag = false;
        // Re-pins only if the window is still the same one and the id on it still belongs to this
        // entry's generation; otherwise only the failure is kept.
        if (flag && TaskbarAppIdPolicy.ownsGeneration(entry, OptionModule.Flatten<string>(TaskbarAppId.readId(hwnd))))
        {
          TaskbarAppId.changePin(hwnd, true);
        }
        TaskbarAppId.keep<string>("restore-failed", hwnd, entry);
      }
    }

    /// <summary>
    /// matchValue must be Some, because .Value is read without a check; its content is the id
    /// currently on the window.
    /// </summary>
    internal static void ApplyMatchedWrite(bool unpinned, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop, FSharpOption<FSharpOption<string>> matchValue, Unit unitVar)
    {
      FSharpOption<string> value = matchValue.Value;
      if (TaskbarAppIdPolicy.ownsGeneration(entry, value))
      {
        FSharpOption<Guid> fsharpOption = TaskbarAppId.desktopOf(hwnd);
        // A pinned entry needs a readable desktop to decide about unpinning, unless it is already
        // unpinned; without one the call fails instead of guessing.
        if (entry.pinned && fsharpOption == null && !unpinned)
          throw new InvalidOperationException("Window pin state unavailable.");
        bool flag1;
        // unpinned means an earlier pass already removed the pin, so it is not removed twice.
        if (TaskbarAppIdPolicy.unpinBeforeReturn(entry, value, fsharpOption))
          flag1 = !unpinned;
        else
          flag1 = false;
        bool flag2 = flag1;
        if (flag2 && !TaskbarAppId.changePin(hwnd, false))
          throw new InvalidOperationException("Window pin return failed.");
        if (!flag2)
        {
          // No unpin needed: write directly, passing removing as false so a failed write never
          // re-pins.
          TaskbarAppId.ApplyWrite(unpinned, hwnd, entry, original, desktop, flag2, null);
          return;
        }
        // After unpinning, the write goes ahead only if the pin state already reads back as
        // Some(false).
        FSharpOption<bool> fsharpOption2 = TaskbarAppId.readPin(hwnd);
        FSharpOption<bool> fsharpOption3 = FSharpOption<bool>.Some(false);
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<bool>>(fsharpOption2, fsharpOption3))
        {
          TaskbarAppId.ApplyWrite(unpinned, hwnd, entry, original, desktop, flag2, null);
          return;
        }
        // The unpin is not yet visible or cannot be read, so the window is parked in unpinning
        // with the current tick and removed from stuck for a later pass to finish.
        TaskbarAppId.stuck = MapModule.Remove<IntPtr, TaskbarAppIdPolicy.Written>(hwnd, TaskbarAppId.stuck);
        TaskbarAppId.unpinning = MapModule.Add<IntPtr, TaskbarAppId.Unpinning>(hwnd, new TaskbarAppId.Unpinning(entry, original, desktop, Environment.TickCount), TaskbarAppId.unpinning);
        return;
      }
      // The id no longer belongs to this generation but already equals the original, so it counts
      // as returned without writing.
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(value, original))
      {
        TaskbarAppId.stuck = MapModule.Remove<IntPtr, TaskbarAppIdPolicy.Written>(hwnd, TaskbarAppId.stuck);
        TaskbarAppId.given = MapModule.Add<IntPtr, TaskbarAppId.Given>(hwnd, new TaskbarAppId.Given(new TaskbarAppIdPolicy.Written(entry.windowHandle, entry.processId, entry.startedTicks, TaskbarAppIdPolicy.Phase.Returned, entry.secretValue, entry.idValue, entry.previousValue, entry.cookieValue, entry.pinned), desktop, Environment.TickCount, false, false, false, false), TaskbarAppId.given);
        return;
      }
      // Some other id is on the window; the entry is kept under restore-other and nothing is
      // written.
      TaskbarAppId.keep<string>("restore-other", hwnd, entry);
    }

    /// <summary>
    /// The record is stored as confirmed before saving, so it stays in given marked confirmed if
    /// trySaveFile fails. On success it leaves given, completed is set for the caller, and the
    /// generation property is removed only when the entry has a cookie and the window is still the
    /// same one.
    /// </summary>
    internal static void PersistGiven(FSharpRef<bool> completed, IntPtr hwnd, TaskbarAppId.Given g)
    {
      TaskbarAppId.given = MapModule.Add<IntPtr, TaskbarAppId.Given>(hwnd, new TaskbarAppId.Given(g.entryPolicy, g.desktopId, g.atPosition, g.rebuiltFlag, g.retriedFlag, g.pausedFlag, true), TaskbarAppId.given);
      // The saved list is listed() filtered by HandleFilter for this handle.
      FSharpList<TaskbarAppIdPolicy.Written> entries = ListModule.Filter<TaskbarAppIdPolicy.Written>(new TaskbarAppId.HandleFilter(hwnd), TaskbarAppId.listed());
      if (TaskbarAppId.trySaveFile(entries))
      {
        TaskbarAppId.given = MapModule.Remove<IntPtr, TaskbarAppId.Given>(hwnd, TaskbarAppId.given);
        completed.contents = true;
        if (g.entryPolicy.cookieValue != null)
        {
          TaskbarAppIdPolicy.Identity identity1 = TaskbarAppId.sameWindow(g.entryPolicy);
          TaskbarAppIdPolicy.Identity identity2 = TaskbarAppIdPolicy.Identity.Same;
          if (identity1.Equals((object) identity2, LanguagePrimitives.GenericEqualityComparer))
          {
            TaskbarAppId.RemoveProp(hwnd, "WindowTabs.TaskbarAppId.Generation");
          }
        }
      }
    }

    /// <summary>
    /// Re-adds the record with pausedFlag set and every other field kept, then raises replan;
    /// reason is not read.
    /// </summary>
    internal static void MarkGivenForReplan(IntPtr hwnd, TaskbarAppId.Given g, string reason)
    {
      TaskbarAppId.given = MapModule.Add<IntPtr, TaskbarAppId.Given>(hwnd, new TaskbarAppId.Given(g.entryPolicy, g.desktopId, g.atPosition, g.rebuiltFlag, g.retriedFlag, true, g.confirmedFlag), TaskbarAppId.given);
      TaskbarAppId.replan = true;
    }


    /// <summary>
    /// Linear membership test using F# structural equality. The empty list ends with a null tail,
    /// so an empty list returns false; the first match returns true.
    /// </summary>
    internal static bool ListContainsValue<a>(a e, FSharpList<a> xs1)
    {
      while (true)
      {
        if (xs1.TailOrNull == null)
          return false;
        FSharpList<a> fsharpList1 = xs1;
        FSharpList<a> fsharpList2 = fsharpList1.TailOrNull;
        a headOrDefault = fsharpList1.HeadOrDefault;
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(e, headOrDefault))
        {
          xs1 = fsharpList2;
        }
        else
          break;
      }
      return true;
    }

    /// <summary>
    /// Same walk and result as ListContainsValue.
    /// </summary>
    internal static bool ListHasValue<a>(a e, FSharpList<a> xs1)
    {
      while (true)
      {
        if (xs1.TailOrNull == null)
          return false;
        FSharpList<a> fsharpList1 = xs1;
        FSharpList<a> fsharpList2 = fsharpList1.TailOrNull;
        a headOrDefault = fsharpList1.HeadOrDefault;
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(e, headOrDefault))
        {
          xs1 = fsharpList2;
        }
        else
          break;
      }
      return true;
    }

    /// <summary>
    /// The decline is recorded first, then any held window is returned, then replan is raised.
    /// </summary>
    internal static void DeclineWindow(IntPtr hwnd, string reason)
    {
      TaskbarAppId.decline<string>(reason, hwnd);
      TaskbarAppId.ReturnHeldWindow(reason, hwnd);
      TaskbarAppId.replan = true;
    }

    /// <summary>
    /// True only for Identity.Gone; Same or any other identity gives false.
    /// </summary>
    internal static bool IsWindowGone(TaskbarAppIdPolicy.Written entry)
    {
      TaskbarAppIdPolicy.Identity identity1 = TaskbarAppId.sameWindow(entry);
      TaskbarAppIdPolicy.Identity identity2 = TaskbarAppIdPolicy.Identity.Gone;
      return identity1.Equals((object) identity2, LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Same walk and result as ListContainsValue.
    /// </summary>
    internal static bool ListMembership<a>(a e, FSharpList<a> xs1)
    {
      while (true)
      {
        if (xs1.TailOrNull == null)
          return false;
        FSharpList<a> fsharpList1 = xs1;
        FSharpList<a> fsharpList2 = fsharpList1.TailOrNull;
        a headOrDefault = fsharpList1.HeadOrDefault;
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(e, headOrDefault))
        {
          xs1 = fsharpList2;
        }
        else
          break;
      }
      return true;
    }

    /// <summary>
    /// n is the result of earlier comparisons: a positive n is returned as is, otherwise comparison
    /// goes on through release, snapshot, stop (false first) and seq. For example, equal options
    /// and stop with seq 3 against 7 gives -1.
    /// </summary>
    internal static int CompareInboxes(TaskbarAppId.Inbox @this, TaskbarAppId.Inbox obj, int n, Unit unitVar)
    {
      if (n > 0)
        return n;
      int fsharpOption1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, @this.releaseValue, obj.releaseValue);
      if (fsharpOption1 < 0)
        return fsharpOption1;
      if (fsharpOption1 > 0)
        return fsharpOption1;
      int num1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<TaskbarAppId.Snapshot>>(LanguagePrimitives.GenericComparer, @this.snapshotValue, obj.snapshotValue);
      if (num1 < 0)
        return num1;
      if (num1 > 0)
        return num1;
      int num2;
      TaskbarAppId.Inbox inbox = @this;
      TaskbarAppId.Inbox inboxTemp = obj;
      bool flag1 = inbox.stopValue;
      bool flag2 = inboxTemp.stopValue;
      int num3;
      if ((flag1 ? 1 : 0) < (flag2 ? 1 : 0))
        num3 = -1;
      else
        num3 = (flag1 ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
      num2 = num3;
      if (num2 < 0)
        return num2;
      if (num2 > 0)
        return num2;
      TaskbarAppId.Inbox inbox1 = @this;
      TaskbarAppId.Inbox inbox2 = obj;
      long num4 = inbox1.seqValue;
      long num5 = inbox2.seqValue;
      if (num4 < num5)
        return -1;
      return num4 > num5 ? 1 : 0;
    }

    /// <summary>
    /// Same order as CompareInboxes, but the option fields are compared with the supplied comparer.
    /// </summary>
    internal static int CompareInboxesWith(IComparer comp, TaskbarAppId.Inbox @this, TaskbarAppId.Inbox objTemp, int n, Unit unitVar)
    {
      if (n > 0)
        return n;
      int fsharpOption1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, @this.releaseValue, objTemp.releaseValue);
      if (fsharpOption1 < 0)
        return fsharpOption1;
      if (fsharpOption1 > 0)
        return fsharpOption1;
      int num1 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<TaskbarAppId.Snapshot>>(comp, @this.snapshotValue, objTemp.snapshotValue);
      if (num1 < 0)
        return num1;
      if (num1 > 0)
        return num1;
      int num2;
      TaskbarAppId.Inbox inbox = @this;
      TaskbarAppId.Inbox inboxTemp = objTemp;
      bool flag1 = inbox.stopValue;
      bool flag2 = inboxTemp.stopValue;
      int num3;
      if ((flag1 ? 1 : 0) < (flag2 ? 1 : 0))
        num3 = -1;
      else
        num3 = (flag1 ? 1 : 0) > (flag2 ? 1 : 0) ? 1 : 0;
      num2 = num3;
      if (num2 < 0)
        return num2;
      if (num2 > 0)
        return num2;
      TaskbarAppId.Inbox inbox1 = @this;
      TaskbarAppId.Inbox inbox2 = objTemp;
      long num4 = inbox1.seqValue;
      long num5 = inbox2.seqValue;
      if (num4 < num5)
        return -1;
      return num4 > num5 ? 1 : 0;
    }

    /// <summary>
    /// Reads all five values first and then clears recover, release and snapshot, so each request
    /// is handed out once. seq and stop stay as they are.
    /// </summary>
    internal static Tuple<bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool> TakeInboxSnapshot(Unit unitVar0)
    {
      bool flag1 = TaskbarAppId.inbox.recoverValue;
      FSharpOption<string> release = TaskbarAppId.inbox.releaseValue;
      FSharpOption<TaskbarAppId.Snapshot> snapshot = TaskbarAppId.inbox.snapshotValue;
      long seq = TaskbarAppId.inbox.seqValue;
      bool stop = TaskbarAppId.inbox.stopValue;
      Tuple<bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool> tuple1 = new Tuple<bool, FSharpOption<string>, FSharpOption<TaskbarAppId.Snapshot>, long, bool>(flag1, release, snapshot, seq, stop);
      TaskbarAppId.inbox.recover = false;
      TaskbarAppId.inbox.release = null;
      TaskbarAppId.inbox.snapshot = null;
      return tuple1;
    }

    /// <summary>
    /// Some(false) means work is waiting and the worker should run again. Some(true) means holding
    /// while no stop was asked, so it should wait. None means it may exit after worker is cleared.
    /// Pending work is checked before stop, so a stop never drops a queued request.
    /// </summary>
    internal static FSharpOption<bool> ReleaseIdleWorker(Unit unitVar0)
    {
      if (TaskbarAppId.inbox.recoverValue || TaskbarAppId.inbox.releaseValue != null || TaskbarAppId.inbox.snapshotValue != null)
        return FSharpOption<bool>.Some(false);
      if (TaskbarAppId.isHolding() && !TaskbarAppId.inbox.stopValue)
        return FSharpOption<bool>.Some(true);
      TaskbarAppId.worker = null;
      return null;
    }

    internal static void FillInbox(FSharpFunc<TaskbarAppId.Inbox, Unit> fill, Unit unitVar0)
    {
      // The caller writes its request into the shared inbox, then any pending recovery is folded
      // in as a one-shot recover flag.
      fill.Invoke(TaskbarAppId.inbox);
      if (TaskbarAppId.recoveryPending)
      {
        TaskbarAppId.inbox.recover = true;
        TaskbarAppId.recoveryPending = false;
      }
      // seq rises on each fill, from 4 to 5 for example, so every fill is distinct in the inbox
      // ordering.
      TaskbarAppId.inbox.seq = TaskbarAppId.inbox.seqValue + 1L;
      // start runs last, after the inbox holds the complete request.
      TaskbarAppId.start();
    }


    /// <summary>
    /// Only the flag is set. ReleaseIdleWorker stops keeping the worker once no request is waiting.
    /// </summary>
    internal static void StopInbox(Unit unitVar0)
    {
      TaskbarAppId.inbox.stop = true;
    }




  }
}
