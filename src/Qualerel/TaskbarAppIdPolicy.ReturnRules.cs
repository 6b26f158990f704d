/*
 * Pure decision rules for returning a taskbar app id to a window and for tracking its pinned
 * state: they take readings that the caller has already made (process liveness, start time,
 * current id, virtual desktop, shell count readings, clock values) and return verdicts or updated
 * state, with no side effects. Log records are turned into text by format and read back by parse,
 * which also reports whether any line was unreadable. Identity checks and the generation test in
 * ownsGeneration feed the decisions about turning the feature off and rebuilding the taskbar. The
 * pin helpers treat windowPinnedDesktop, appPinnedDesktop and sharedDesktop as special desktop
 * values, and the timing helpers compare a caller-supplied clock against stored stamps.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Qualerel
{
  public static partial class TaskbarAppIdPolicy
  {
    /// <summary>
    /// Returns the part of an id after the first "WindowTabs.Group." length of characters, but only
    /// for ids that isOurs accepts. None, or any id isOurs rejects, gives "-".
    /// </summary>
    internal static string idText(FSharpOption<string> id)
    {
      if (id != null)
      {
        FSharpOption<string> fSharpOption = id;
        string value = fSharpOption.Value;
        if (TaskbarAppIdPolicy.isOurs(FSharpOption<string>.Some(value)))
        {
          return value.Substring("WindowTabs.Group.".Length);
        }
      }
      return "-";
    }

    /// <summary>
    /// Formats each record with PolicyLogFormatter and joins them with CRLF, with no trailing
    /// separator, so an empty list gives an empty string.
    /// </summary>
    public static string format(FSharpList<TaskbarAppIdPolicy.Written> entries)
    {
      FSharpList<string> lines = ListModule.Map<TaskbarAppIdPolicy.Written, string>(TaskbarAppIdPolicy.PolicyLogFormatter.Instance, entries);
      return string.Join("\r\n", lines);
    }

    /// <summary>
    /// Splits on CR and LF with empty lines dropped, so CRLF, LF and blank lines all behave the
    /// same. Lines that LineParser rejects are left out, and the flag is true when any line was
    /// dropped. For example, three lines of which two parse give two records and true. Null gives
    /// an empty list and false, and so does an empty string, because both counts are then zero.
    /// </summary>
    public static Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool> parse(string text)
    {
      if (text == null)
      {
        return new Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool>(FSharpList<TaskbarAppIdPolicy.Written>.Empty, false);
      }
      FSharpList<string> lines = ArrayModule.ToList<string>(text.Split(new char[]
      {
        '\r',
        '\n'
      }, StringSplitOptions.RemoveEmptyEntries));
      FSharpList<TaskbarAppIdPolicy.Written> fSharpList = ListModule.Choose<string, TaskbarAppIdPolicy.Written>(TaskbarAppIdPolicy.LineParser.Instance, lines);
      return new Tuple<FSharpList<TaskbarAppIdPolicy.Written>, bool>(fSharpList, !(fSharpList.Length == lines.Length));
    }

    /// <summary>
    /// A dead process or a different pid means Gone. If the start time is known it decides between
    /// Same and Gone. If it is unknown, the pid match alone is not trusted and the result is
    /// Undecided.
    /// </summary>
    public static TaskbarAppIdPolicy.Identity identity(TaskbarAppIdPolicy.Written entry, bool alive, uint pid, FSharpOption<long> started)
    {
      if (!alive || pid != entry.processId)
      {
        return TaskbarAppIdPolicy.Identity.Gone;
      }
      if (started != null)
      {
        FSharpOption<long> fSharpOption = started;
        if (fSharpOption.Value == entry.startedAt)
        {
          return TaskbarAppIdPolicy.Identity.Same;
        }
        return TaskbarAppIdPolicy.Identity.Gone;
      }
      return TaskbarAppIdPolicy.Identity.Undecided;
    }

    /// <summary>
    /// Each non-empty line is parsed by HandleParser and lines it rejects are skipped. The set
    /// collapses any handle that is listed twice. Null gives an empty set.
    /// </summary>
    public static FSharpSet<IntPtr> damagedHandles(string text)
    {
      if (text == null)
      {
        return SetModule.Empty<IntPtr>();
      }
      return SetModule.OfArray<IntPtr>(ArrayModule.Choose<string, IntPtr>(TaskbarAppIdPolicy.HandleParser.Instance, text.Split(new char[]
      {
        '\r',
        '\n'
      }, StringSplitOptions.RemoveEmptyEntries)));
    }

    /// <summary>
    /// True when the current id equals either the record's appId or its previousAppId, so a record
    /// still counts after one rename. An unknown current id (None) is never owned.
    /// </summary>
    public static bool ownsGeneration(TaskbarAppIdPolicy.Written entry, FSharpOption<string> current)
    {
      if (current != null)
      {
        FSharpOption<string> fSharpOption = current;
        string value = fSharpOption.Value;
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(entry.appId, FSharpOption<string>.Some(value)))
        {
          return true;
        }
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<string>>(entry.previousAppId, FSharpOption<string>.Some(value));
      }
      return false;
    }

    /// <summary>
    /// Only matters while the feature is disabled. The outer None means the current id could not be
    /// read, and Exists gives false for it. Otherwise the inner value is tested with
    /// IsOursPredicate.
    /// </summary>
    public static bool offReturn(bool enabled, FSharpOption<FSharpOption<string>> current)
    {
      if (!enabled)
      {
        return OptionModule.Exists<FSharpOption<string>>(TaskbarAppIdPolicy.IsOursPredicate.Instance, current);
      }
      return false;
    }

    /// <summary>
    /// Keeps the record only if IdentityMatcher, built from the live process readings, accepts it.
    /// A missing record stays None.
    /// </summary>
    public static FSharpOption<TaskbarAppIdPolicy.Written> offSource(bool alive, uint pid, FSharpOption<long> started, FSharpOption<TaskbarAppIdPolicy.Written> record)
    {
      return OptionModule.Filter<TaskbarAppIdPolicy.Written>(new TaskbarAppIdPolicy.IdentityMatcher(alive, pid, started), record);
    }

    /// <summary>
    /// A record is usable only when an original value was captured, the process identity is exactly
    /// Same (Undecided is not enough), and the record still owns the current id.
    /// </summary>
    public static bool offCanUseRecord(TaskbarAppIdPolicy.Identity state, TaskbarAppIdPolicy.Written entry, FSharpOption<string> current, FSharpOption<FSharpOption<string>> original)
    {
      if (original != null)
      {
        TaskbarAppIdPolicy.Identity same = TaskbarAppIdPolicy.Identity.Same;
        if (state.Equals(same, LanguagePrimitives.GenericEqualityComparer))
        {
          return TaskbarAppIdPolicy.ownsGeneration(entry, current);
        }
      }
      return false;
    }

    /// <summary>
    /// When the save succeeded, the closed handles leave the pending set and the rows are filtered
    /// through ClosedHandleFilter. When it did not, both are returned unchanged, so the next
    /// attempt still sees them.
    /// </summary>
    public static Tuple<FSharpSet<IntPtr>, FSharpMap<IntPtr, TaskbarAppIdPolicy.Written>> finishClosedOff(bool saved, FSharpSet<IntPtr> closed, FSharpSet<IntPtr> pending, FSharpMap<IntPtr, TaskbarAppIdPolicy.Written> rows)
    {
      if (saved)
      {
        return new Tuple<FSharpSet<IntPtr>, FSharpMap<IntPtr, TaskbarAppIdPolicy.Written>>(pending - closed, MapModule.Filter<IntPtr, TaskbarAppIdPolicy.Written>(new TaskbarAppIdPolicy.ClosedHandleFilter(closed), rows));
      }
      return new Tuple<FSharpSet<IntPtr>, FSharpMap<IntPtr, TaskbarAppIdPolicy.Written>>(pending, rows);
    }

    /// <summary>
    /// While an off-save is pending nothing is forgotten. Otherwise only a Gone identity is
    /// forgotten, and Undecided is kept.
    /// </summary>
    public static bool forgetGone(bool offSavePending, TaskbarAppIdPolicy.Identity state)
    {
      if (!offSavePending)
      {
        TaskbarAppIdPolicy.Identity gone = TaskbarAppIdPolicy.Identity.Gone;
        return state.Equals(gone, LanguagePrimitives.GenericEqualityComparer);
      }
      return false;
    }

    /// <summary>
    /// While a save is pending nothing is discarded. Otherwise this is true only when the current
    /// id was read (outer Some) and its inner value passes NotOursPredicate.
    /// </summary>
    public static bool discardOffStuck(bool offSavePending, FSharpOption<FSharpOption<string>> current)
    {
      if (!offSavePending)
      {
        return OptionModule.Exists<FSharpOption<string>>(TaskbarAppIdPolicy.NotOursPredicate.Instance, current);
      }
      return false;
    }

    /// <summary>
    /// Flattens the nested option: an outer None and Some None both give None.
    /// </summary>
    public static FSharpOption<a> offOriginal<a>(FSharpOption<FSharpOption<a>> original)
    {
      return Operators.DefaultArg<FSharpOption<a>>(original, null);
    }

    /// <summary>
    /// Requires all three conditions: the entry is pinned, it still owns the current id, and the
    /// desktop reads exactly as windowPinnedDesktop. An unknown desktop gives false.
    /// </summary>
    public static bool unpinBeforeReturn(TaskbarAppIdPolicy.Written entry, FSharpOption<string> current, FSharpOption<Guid> desktop)
    {
      if (entry.isPinned && TaskbarAppIdPolicy.ownsGeneration(entry, current))
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop));
      }
      return false;
    }

    /// <summary>
    /// An unpinned entry needs no pin check. A pinned one counts as verified only once its desktop
    /// reads as appPinnedDesktop.
    /// </summary>
    public static bool pinReturnVerified(TaskbarAppIdPolicy.Written entry, FSharpOption<Guid> desktop)
    {
      if (!entry.isPinned)
      {
        return true;
      }
      return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop));
    }

    /// <summary>
    /// Tracking goes ahead only when the identity is the same and the current value still equals
    /// the original. Otherwise the result is no observation and false. The last argument passed to
    /// TrackPinnedDesktop is null, which is None for an F# option.
    /// </summary>
    public static Tuple<FSharpOption<Tuple<Guid, int>>, bool> returnedPinObservation<a>(TaskbarAppIdPolicy.Written entry, bool same, a original, FSharpOption<a> current, int now, FSharpOption<Tuple<Guid, int>> previous, FSharpOption<Guid> desktop)
    {
      bool item;
      if (same)
      {
        item = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<a>>(current, FSharpOption<a>.Some(original));
      }
      else
      {
        item = false;
      }
      if (!item)
      {
        return new Tuple<FSharpOption<Tuple<Guid, int>>, bool>(null, false);
      }
      return TaskbarAppIdPolicy.TrackPinnedDesktop(entry, now, previous, desktop, null);
    }

    /// <summary>
    /// For a pin, a rotating write needs windowPinnedDesktop and any other write needs
    /// appPinnedDesktop. For an unpin, the desktop must be known and must not be appPinnedDesktop,
    /// so None gives false.
    /// </summary>
    public static bool pinWriteAllowed(bool pin, bool rotating, FSharpOption<Guid> desktop)
    {
      if (pin)
      {
        if (rotating)
        {
          return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop));
        }
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop));
      }
      if (desktop != null)
      {
        return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop));
      }
      return false;
    }

    /// <summary>
    /// Only a Counted reading yields its map. Every other reading gives None.
    /// </summary>
    public static FSharpOption<FSharpMap<string, int>> countMap(TaskbarAppIdPolicy.CountReading _arg1)
    {
      if (_arg1 is TaskbarAppIdPolicy.CountReading.Counted)
      {
        TaskbarAppIdPolicy.CountReading.Counted counted = (TaskbarAppIdPolicy.CountReading.Counted)_arg1;
        return FSharpOption<FSharpMap<string, int>>.Some(counted.Item);
      }
      return null;
    }

    /// <summary>
    /// Allows exactly one retry, and only after a temporary failure.
    /// </summary>
    public static bool retryCount(bool retried, TaskbarAppIdPolicy.CountReading _arg1)
    {
      if (_arg1 is TaskbarAppIdPolicy.CountReading._TemporaryFailure)
      {
        return !retried;
      }
      return false;
    }

    /// <summary>
    /// Secondary handling applies only when enabled reads exactly Some 1. In that case
    /// alwaysCombined decides from glom, and None or any other value gives false.
    /// </summary>
    public static bool includeSecondary(FSharpOption<int> enabled, FSharpOption<int> glom)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(enabled, FSharpOption<int>.Some(1)))
      {
        return TaskbarAppIdPolicy.alwaysCombined(glom);
      }
      return false;
    }

    /// <summary>
    /// The write may go ahead only when the identity matched and the current value still equals the
    /// original.
    /// </summary>
    public static bool canApply<a>(bool same, a original, FSharpOption<a> current)
    {
      if (same)
      {
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<a>>(current, FSharpOption<a>.Some(original));
      }
      return false;
    }

    /// <summary>
    /// An outer None means the value could not be read (Unreadable). A read value equal to Some
    /// expected gives RewriteCase. Any other read value, including a read None, gives
    /// ApplicationChanged.
    /// </summary>
    public static TaskbarAppIdPolicy.Rewrite rewriteGeneration<a>(a expected, FSharpOption<FSharpOption<a>> current)
    {
      if (current == null)
      {
        return TaskbarAppIdPolicy.Rewrite.Unreadable;
      }
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<a>>(current.Value, FSharpOption<a>.Some(expected)))
      {
        return TaskbarAppIdPolicy.Rewrite.RewriteCase;
      }
      return TaskbarAppIdPolicy.Rewrite.ApplicationChanged;
    }

    public static bool resumeAfterReturn(bool enabled, bool completed)
    {
      if (enabled)
      {
        return completed;
      }
      return false;
    }

    /// <summary>
    /// A final check is always due. Otherwise the check waits until at least 500 has elapsed on the
    /// same clock. The subtraction is signed, so when now is earlier than writtenAt the check is
    /// not due.
    /// </summary>
    public static bool givenCheckDue(bool final, int now, int writtenAt)
    {
      if (final)
      {
        return true;
      }
      return now - writtenAt >= 500;
    }

    /// <summary>
    /// The slow path waits 30000 and compares unsigned, so a negative difference counts as a huge
    /// elapsed time. For example, now 100 and at 200 give 4294967196, which means due. The fast
    /// path defers to givenCheckDue.
    /// </summary>
    public static bool returnedCheckDue(bool final, bool slow, int now, int at)
    {
      if (slow)
      {
        if (final)
        {
          return true;
        }
        return (uint)(now - at) >= 30000u;
      }
      return TaskbarAppIdPolicy.givenCheckDue(final, now, at);
    }

    /// <summary>
    /// Same rule as retryCount, except that a final pass never retries.
    /// </summary>
    public static bool retryGivenCount(bool final, bool retried, TaskbarAppIdPolicy.CountReading reading)
    {
      if (!final)
      {
        if (reading is TaskbarAppIdPolicy.CountReading._TemporaryFailure)
        {
          return !retried;
        }
        return false;
      }
      return false;
    }

    /// <summary>
    /// After a temporary failure, the return goes ahead without the shell only once the single
    /// retry has been used. A Counted reading keeps the shell path, and any other reading goes
    /// without it.
    /// </summary>
    public static bool returnWithoutShell(bool retried, TaskbarAppIdPolicy.CountReading _arg1)
    {
      TaskbarAppIdPolicy.CountReading countReading = _arg1;
      if (countReading is TaskbarAppIdPolicy.CountReading._TemporaryFailure)
      {
        return retried;
      }
      return !(countReading is TaskbarAppIdPolicy.CountReading.Counted);
    }

    /// <summary>
    /// When the window's desktop is known, a target of sharedDesktop is always here, and any other
    /// target must match it exactly. The allMembersHere callback is invoked only when the desktop
    /// is unknown.
    /// </summary>
    public static bool verificationHere(FSharpOption<Guid> current, Guid desktop, FSharpFunc<Unit, bool> allMembersHere)
    {
      if (current != null)
      {
        FSharpOption<Guid> fSharpOption = current;
        Guid observed = fSharpOption.Value;
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(desktop, TaskbarAppIdPolicy.sharedDesktop))
        {
          return true;
        }
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(observed, desktop);
      }
      return allMembersHere.Invoke(null);
    }

    /// <summary>
    /// Within 500 of the write the observation is always still needed, and isHere is not called.
    /// After that, isHere decides.
    /// </summary>
    public static bool needsSettledObservation(int now, int writtenAt, FSharpFunc<Unit, bool> isHere)
    {
      if (now - writtenAt < 500)
      {
        return true;
      }
      return isHere.Invoke(null);
    }

    /// <summary>
    /// The order of checks matters. An issued pin that reads as windowPinnedDesktop is ready. A pin
    /// not yet issued is issued once the desktop passes ExcludeEmptyAndPinnedGuid. Otherwise the
    /// state waits until 500 has elapsed and then expires. For example, with at 1000, issued true
    /// and no window-pinned reading, now 1400 gives PinWait and now 1500 gives PinExpired.
    /// </summary>
    public static TaskbarAppIdPolicy.PinObservation pinObservation(int now, int at, bool issued, FSharpOption<Guid> desktop)
    {
      if (issued && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop)))
      {
        return TaskbarAppIdPolicy.PinObservation.PinReady;
      }
      if (!issued && OptionModule.Exists<Guid>(TaskbarAppIdPolicy.ExcludeEmptyAndPinnedGuid.Instance, desktop))
      {
        return TaskbarAppIdPolicy.PinObservation.PinIssue;
      }
      if (now - at >= 500)
      {
        return TaskbarAppIdPolicy.PinObservation.PinExpired;
      }
      return TaskbarAppIdPolicy.PinObservation.PinWait;
    }

    /// <summary>
    /// Both pinned values map to sharedDesktop. Any other desktop, and None, passes through
    /// unchanged.
    /// </summary>
    public static FSharpOption<Guid> returnDesktop(FSharpOption<Guid> desktop)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop)) || LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop)))
      {
        return FSharpOption<Guid>.Some(TaskbarAppIdPolicy.sharedDesktop);
      }
      return desktop;
    }

    /// <summary>
    /// A pin blocks a rebuild. Otherwise the desktop must be known and must pass
    /// ExcludeWindowAndAppPinnedGuid.
    /// </summary>
    public static bool canRebuild(bool pin, FSharpOption<Guid> desktop)
    {
      if (!pin)
      {
        return OptionModule.Exists<Guid>(TaskbarAppIdPolicy.ExcludeWindowAndAppPinnedGuid.Instance, desktop);
      }
      return false;
    }

    /// <summary>
    /// Only an unverified pin is blocked by canRebuild. A verified pin also needs the observed
    /// desktop to still equal the current one. An unpinned entry needs only canRebuild.
    /// </summary>
    public static bool canRebuildReturned(bool pin, bool verified, FSharpOption<Guid> observed, FSharpOption<Guid> current)
    {
      bool unverifiedPin;
      if (pin)
      {
        unverifiedPin = !verified;
      }
      else
      {
        unverifiedPin = false;
      }
      if (TaskbarAppIdPolicy.canRebuild(unverifiedPin, current))
      {
        if (!pin)
        {
          return true;
        }
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(observed, current);
      }
      return false;
    }

    /// <summary>
    /// A missing desktop, or one that fails ExcludeEmptyAndWindowPinnedGuid, takes the slow path.
    /// </summary>
    public static bool returnedRebuildSlow(FSharpOption<Guid> desktop)
    {
      return !OptionModule.Exists<Guid>(TaskbarAppIdPolicy.ExcludeEmptyAndWindowPinnedGuid.Instance, desktop);
    }

    /// <summary>
    /// Stamps the rejection time when a confirmed loss is not backed by the view. A view of None
    /// counts as not backed, just like Some true. Only Some false leaves the stamp unset.
    /// </summary>
    public static FSharpOption<a> pinLossRejectedAt<a>(a now, bool confirmed, FSharpOption<bool> view)
    {
      if (confirmed)
      {
        FSharpOption<bool> y = FSharpOption<bool>.Some(false);
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<bool>>(view, y))
        {
          return FSharpOption<a>.Some(now);
        }
      }
      return null;
    }

    /// <summary>
    /// With no rejection recorded the check is always due, because ForAll is true on None.
    /// Otherwise ElapsedThirtySecondsCheck decides from now.
    /// </summary>
    public static bool pinLossCheckDue(int now, FSharpOption<int> rejectedAt)
    {
      return OptionModule.ForAll<int>(new TaskbarAppIdPolicy.ElapsedThirtySecondsCheck(now), rejectedAt);
    }

    /// <summary>
    /// Uses the same condition as pinLossRejectedAt. When that function would stamp a rejection,
    /// this one clears both the candidate and the confirmation, and every other case passes through
    /// unchanged.
    /// </summary>
    public static Tuple<FSharpOption<a>, bool> corroboratePinLoss<a>(FSharpOption<a> candidate, bool confirmed, FSharpOption<bool> view)
    {
      if (confirmed)
      {
        FSharpOption<bool> y = FSharpOption<bool>.Some(false);
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<bool>>(view, y))
        {
          return new Tuple<FSharpOption<a>, bool>(null, false);
        }
      }
      return new Tuple<FSharpOption<a>, bool>(candidate, confirmed);
    }

    /// <summary>
    /// A desktop counts as a candidate only when it is known, not Guid.Empty and not
    /// windowPinnedDesktop. It is confirmed only if the previous reading named the same desktop at
    /// least 500 ago. For example, previous Some g, at 1000 and now 1600 give (Some g, true), while
    /// now 1200 gives (Some g, false).
    /// </summary>
    public static Tuple<FSharpOption<Guid>, bool> lostPinObservation(int now, int at, FSharpOption<Guid> previous, FSharpOption<Guid> desktop)
    {
      if (desktop != null)
      {
        FSharpOption<Guid> fSharpOption = desktop;
        Guid guid = fSharpOption.Value;
        bool flag;
        if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(guid, Guid.Empty))
        {
          flag = !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(guid, TaskbarAppIdPolicy.windowPinnedDesktop);
        }
        else
        {
          flag = false;
        }
        if (flag)
        {
          FSharpOption<Guid> candidate = FSharpOption<Guid>.Some(guid);
          bool item;
          if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(previous, FSharpOption<Guid>.Some(guid)))
          {
            item = now - at >= 500;
          }
          else
          {
            item = false;
          }
          return new Tuple<FSharpOption<Guid>, bool>(candidate, item);
        }
      }
      return new Tuple<FSharpOption<Guid>, bool>(null, false);
    }

    /// <summary>
    /// Settling continues while a pin is pending or while a candidate loss is still waiting to be
    /// confirmed.
    /// </summary>
    public static bool pinSettling(bool pending, FSharpOption<Guid> candidate)
    {
      if (pending)
      {
        return true;
      }
      return candidate != null;
    }

    /// <summary>
    /// A retry needs the reason exactly "pin-lost", a pin, a matching identity, an unchanged value,
    /// and a desktop that reads as one of the two pinned values.
    /// </summary>
    public static bool retryLostPin<a>(string reason, bool pin, bool same, a original, FSharpOption<a> current, FSharpOption<Guid> desktop)
    {
      if (string.Equals(reason, "pin-lost") && pin && same && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<a>>(current, FSharpOption<a>.Some(original)))
      {
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.appPinnedDesktop)))
        {
          return true;
        }
        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop));
      }
      return false;
    }

    /// <summary>
    /// The lost-pin rule is tried first, with the identity treated as matching. Failing that, a
    /// verified pin whose desktop allows a rebuild is retried only when a return is not already in
    /// progress.
    /// </summary>
    public static bool retryReturnedPin<a>(bool pin, a original, FSharpOption<a> current, FSharpOption<Guid> desktop, bool verified, bool returning)
    {
      if (TaskbarAppIdPolicy.retryLostPin<a>("pin-lost", pin, true, original, current, desktop))
      {
        return true;
      }
      if (pin && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<a>>(current, FSharpOption<a>.Some(original)) && verified && TaskbarAppIdPolicy.canRebuild(false, desktop))
      {
        return !returning;
      }
      return false;
    }

    /// <summary>
    /// Read from EventBindings.TaskbarConstants each time it is accessed.
    /// </summary>
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static int[] retryWaitsMs
    {
      get
      {
        return EventBindings.TaskbarConstants.RetryWaitsMs;
      }
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    public static int retryStageCount
    {
      get
      {
        return EventBindings.TaskbarConstants.RetryWaitCount;
      }
    }

    /// <summary>
    /// The attempt is clamped into the range 1 to retryStageCount and used as a 1-based index. With
    /// three stages, attempt 0 uses element 0 and attempt 5 uses element 2.
    /// </summary>
    public static int retryWaitMs(int attempt)
    {
      int[] array = TaskbarAppIdPolicy.retryWaitsMs;
      int retryStageCount = TaskbarAppIdPolicy.retryStageCount;
      int capped = (retryStageCount < attempt) ? retryStageCount : attempt;
      int num = (1 < capped) ? capped : 1;
      return array[num - 1];
    }

    /// <summary>
    /// A change forces an immediate retry. Otherwise the elapsed time, compared unsigned as in
    /// returnedCheckDue, must reach the wait for this attempt.
    /// </summary>
    public static bool retryDue(int now, int at, int attempt, bool changed)
    {
      if (changed)
      {
        return true;
      }
      return (uint)(now - at) >= (uint)TaskbarAppIdPolicy.retryWaitMs(attempt);
    }

    /// <summary>
    /// Keeps the groups that HandleInListFilter accepts for hwnd and maps each one through
    /// GroupSetMapper into a set. The order of groups then has no effect, and equal entries
    /// collapse.
    /// </summary>
    public static FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> retryMembership(IntPtr hwnd, FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups)
    {
      FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> list = ListModule.Filter<Tuple<IntPtr, FSharpList<IntPtr>>>(new TaskbarAppIdPolicy.HandleInListFilter(hwnd), groups);
      return new FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>>(ListModule.Map<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<IntPtr, FSharpSet<IntPtr>>>(TaskbarAppIdPolicy.GroupSetMapper.Instance, list));
    }

    /// <summary>
    /// The marker is removed only for a Same identity that has a cookie and is not retained.
    /// </summary>
    public static bool removeRetryMarker(TaskbarAppIdPolicy.Identity identity, bool hasCookie, bool retained)
    {
      TaskbarAppIdPolicy.Identity same = TaskbarAppIdPolicy.Identity.Same;
      if (identity.Equals(same, LanguagePrimitives.GenericEqualityComparer) && hasCookie)
      {
        return !retained;
      }
      return false;
    }
  }
}
