using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>
  /// The two decompilations of these modules read the same record fields under different names;
  /// each other spelling here is the field it stands for.
  /// </summary>
  public static partial class TaskbarAppIdPolicy
  {
    public sealed partial class Written
    {
      internal long startedAt => startedTicks;
      internal Phase phaseState => currentPhase;
      internal FSharpOption<string> secretText => secretValue;
      internal FSharpOption<string> appId => idValue;
      internal FSharpOption<string> previousAppId => previousValue;
      internal bool isPinned => pinned;
    }

    public sealed partial class Slot
    {
      internal IntPtr slotLeader => leaderHandle;
    }
  }

  public static partial class TaskbarAppId
  {
    internal sealed partial class Held
    {
      internal TaskbarAppIdPolicy.Written written => PolicyEntry;
      internal FSharpOption<string> originalText => OriginalId;
      internal string idText => ItemId;
      internal bool pinPendingValue => PinPendingFlag;
      internal bool pinIssuedValue => PinIssuedFlag;
      internal int pinAtIndex => PinAtTime;
      internal int LostAttempts => LostAtTime;
    }

    internal sealed partial class Given
    {
      internal TaskbarAppIdPolicy.Written entryPolicy => PolicyEntry;
      internal FSharpOption<Guid> desktopId => Desktop;
      internal int atPosition => At;
      internal bool rebuiltFlag => Rebuilt2;
      internal bool retriedFlag => Retried;
      internal bool pausedFlag => Paused;
      internal bool confirmedFlag => Confirmed;

      internal Given(TaskbarAppIdPolicy.Written entry, FSharpOption<Guid> desktop, int at, bool rebuilt, bool retried, bool paused, bool confirmed)
        : this(entry, desktop, at, rebuilt, retried, paused, confirmed, null, false)
      {
      }
    }

    internal sealed partial class Unpinning
    {
      internal TaskbarAppIdPolicy.Written entryPolicy => policyEntry;
      internal FSharpOption<Guid> desktopValue => desktopId;
      internal int atPosition => position;
    }

    internal sealed partial class Check
    {
      internal bool Pinned => isRebuilt;
      internal int SinceTick => index;
      internal long Token => sequence;
      internal bool Active => wasRetried;
    }

    internal sealed partial class Inbox
    {
      internal bool recoverValue => RecoverFlag;
      internal FSharpOption<string> releaseValue => ReleaseText;
      internal FSharpOption<Snapshot> snapshotValue => SnapshotValue;
      internal bool stopValue => StopFlag;
      internal long seqValue => SeqNumber;
    }

    public sealed partial class Snapshot
    {
      internal FSharpSet<IntPtr> heldSet => excludedSet;
      internal FSharpMap<IntPtr, TaskbarAppIdPolicy.Place> placeByHandle => placeMap;
      internal FSharpOption<Guid> appGuid => currentGuid;
    }
  }
}
