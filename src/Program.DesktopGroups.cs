/*
 * Closures passed to F# list, map and option functions by the virtual-desktop group logic. They
 * decide which saved slots a window keeps, build per-window reads and per-group states from a
 * `VirtualDesktopGroups.Live` snapshot, filter and unpack desktop-reader publications, strip
 * movable members from a group, and map windows to taskbar places and tab colors. Several closures
 * capture one snapshot, so every decision in a pass is judged against the same state rather than a
 * fresh read per window. Others capture the `AppState` and call back into it, so they must run
 * where that state may be touched.
 */
using Qualerel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using Unit = Microsoft.FSharp.Core.Unit;

public static partial class Program
{
  internal sealed partial class PlacementSelector : OptimizedClosures.FSharpFunc<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>, Tuple<FSharpList<int>, bool>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PlacementSelector(FSharpSet<IntPtr> shared)
    {
      this.shared = shared;
    }
    /// <summary>
    /// Handles treated as shared. Only consulted when a window has zero or two-plus saved places.
    /// </summary>
    public FSharpSet<IntPtr> shared;

    /// <summary>
    /// Decides saved membership for handle h from its saved places. Each place pairs an int with an
    /// optional desktop Guid. The result is whatever `savedMembership` returns: a list of ints plus
    /// a flag.
    /// </summary>
    public override Tuple<FSharpList<int>, bool> Invoke(IntPtr h, FSharpList<Tuple<int, FSharpOption<Guid>>> places)
    {
      if (!places.IsEmpty)
      {
        FSharpList<Tuple<int, FSharpOption<Guid>>> places_ = places;
        // Exactly one saved place skips the live snapshot. It passes `false` for sharing and
        // `null` (F# None) for the desktop, so a single-place window is never judged by where it
        // currently sits.
        if (places_.TailOrNull.IsEmpty)
          return VirtualDesktopGroups.savedMembership(false, null, places);
      }
      // Empty and multi-place lists take a fresh snapshot per call and read only this handle's
      // desktop from it.
      FSharpOption<Guid> liveDesktop = Qualerel.VirtualDesktopGroups.Live.read(Qualerel.VirtualDesktopGroups.Live.snapshot(), h).desktopValue;
      return VirtualDesktopGroups.savedMembership(this.shared.Contains(h), liveDesktop, places);
    }
  }

  [Serializable]
  internal sealed class SavedMembersPredicate : OptimizedClosures.FSharpFunc<int, IntPtr, bool>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SavedMembersPredicate(FSharpMap<IntPtr, Tuple<FSharpList<int>, bool>> verdicts)
    {
      this.verdicts = verdicts;
    }
    /// <summary>
    /// Per-handle results from `savedMembership` (int list plus flag), keyed by window handle.
    /// </summary>
    public FSharpMap<IntPtr, Tuple<FSharpList<int>, bool>> verdicts;

    /// <summary>
    /// Keeps index i for handle h only when listContains accepts i against h's saved list. A handle with no
    /// verdict is always kept.
    /// </summary>
    public override bool Invoke(int i, IntPtr h)
    {
      // F# represents None as `null`, so a non-null result means h has a verdict.
      FSharpOption<Tuple<FSharpList<int>, bool>> verdict = verdicts.TryFind(h);
      if (verdict != null)
      {
        FSharpOption<Tuple<FSharpList<int>, bool>> verdict_ = verdict;
        Tuple<FSharpList<int>, bool> _verdict = verdict_.Value;
        FSharpList<int> items = _verdict.Item1;
        // Only the verdict's list is consulted here. The boolean half of the tuple does not affect
        // the result.
        return Program.listContains(i, items);
      }
      return true;
    }
  }

  [Serializable]
  internal sealed class SavedMembersFilter : OptimizedClosures.FSharpFunc<IntPtr, Tuple<FSharpList<int>, bool>, bool>
  {
    internal static readonly SavedMembersFilter Instance = new SavedMembersFilter();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SavedMembersFilter()
    {
    }

    /// <summary>
    /// Keeps a verdict entry exactly when its second item is true. The handle and the int list are
    /// ignored.
    /// </summary>
    public override bool Invoke(IntPtr _arg42, Tuple<FSharpList<int>, bool> tupledArg)
    {
      FSharpList<int> items = tupledArg.Item1;
      bool unsupported = tupledArg.Item2;
      return unsupported;
    }
  }

  [Serializable]
  internal sealed class HandleSelector : FSharpFunc<Tuple<IntPtr, Tuple<FSharpList<int>, bool>>, IntPtr>
  {
    internal static readonly HandleSelector Instance = new HandleSelector();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal HandleSelector()
    {
    }

    /// <summary>
    /// Projects a (handle, verdict) pair back to its handle, e.g. after the filter above has chosen
    /// entries.
    /// </summary>
    public override IntPtr Invoke(Tuple<IntPtr, Tuple<FSharpList<int>, bool>> tupledArg)
    {
      return tupledArg.Item1;
    }
  }

  [Serializable]
  internal sealed class GroupWindowCollector : FSharpFunc<IGroup, FSharpList<IntPtr>>
  {
    internal static readonly GroupWindowCollector Instance = new GroupWindowCollector();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupWindowCollector()
    {
    }

    /// <summary>
    /// Returns the group's current window handles in list form.
    /// </summary>
    public override FSharpList<IntPtr> Invoke(IGroup g)
    {
      return g.windows.listValue;
    }
  }

  [Serializable]
  internal sealed class NotPendingFilter : FSharpFunc<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>, bool>
  {
    internal static readonly NotPendingFilter Instance = new NotPendingFilter();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal NotPendingFilter()
    {
    }

    /// <summary>
    /// Passes a publication only when its reading's supported flag is false, the reverse of
    /// `PendingFilter` but applied to the wrapper.
    /// </summary>
    public override bool Invoke(VirtualDesktopReader.Publication<VirtualDesktopReader.Reading> p)
    {
      return !p.payloadValue.supportedValue;
    }
  }

  [Serializable]
  internal sealed class WindowReadBuilder : FSharpFunc<IntPtr, Tuple<IntPtr, VirtualDesktopGroups.WindowRead>>
  {
    /// <summary>
    /// Captures one snapshot, the current desktop and an unsupported flag, so every handle mapped
    /// in one pass is judged against the same state.
    /// </summary>
    internal WindowReadBuilder(AppState @this, VirtualDesktopGroups.Live.Snapshot state, FSharpOption<Guid> current, bool unsupported) { this.@this = @this; this.state = state; this.current = current; this.unsupported = unsupported; }
    public AppState @this;
    public VirtualDesktopGroups.Live.Snapshot state;
    public FSharpOption<Guid> current;
    public bool unsupported;

    public override Tuple<IntPtr, VirtualDesktopGroups.WindowRead> Invoke(IntPtr hwnd)
    {
      // The raw read supplies the hwnd and desktop kept in the result. Only its presence is
      // replaced below.
      VirtualDesktopGroups.WindowRead r = Qualerel.VirtualDesktopGroups.Live.read(state, hwnd);
      Window w = this.@this.os.windowFromHwnd.Invoke(hwnd);
      // Order matters: a handle that is no longer a window is Away even when unsupported.
      // Unsupported mode then forces Here without consulting cloaking. Only the remaining case
      // asks `stripPresence`, which combines the current desktop, shared-set membership, the raw
      // read and the cloaked state.
      VirtualDesktopGroups.Presence presence =
          !w.isWindow
            ? VirtualDesktopGroups.Presence.Away
            : unsupported
              ? VirtualDesktopGroups.Presence.Here
              : VirtualDesktopGroups.stripPresence(current, state.sharedValue.Contains(hwnd), r, w.cloakedValue);
      // Pairs the handle with the rebuilt read so the sequence can be turned into a map keyed by
      // hwnd.
      return new Tuple<IntPtr, VirtualDesktopGroups.WindowRead>(hwnd, new VirtualDesktopGroups.WindowRead(r.hwndValue, presence, r.desktopValue));
    }
  }

  [Serializable]
  internal sealed class GroupStateBuilder : OptimizedClosures.FSharpFunc<int, IGroup, VirtualDesktopGroups.GroupState>
  {
    internal static readonly GroupStateBuilder Instance = new GroupStateBuilder();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupStateBuilder()
    {
    }

    /// <summary>
    /// Builds the state for the group at position i. The index is stored as given, so callers that
    /// pass list positions get zero-based indices.
    /// </summary>
    public override VirtualDesktopGroups.GroupState Invoke(int i, IGroup g)
    {
      FSharpList<IntPtr> shared = g.windows.listValue;
      FSharpOption<Guid> home = g.desktopHome;
      // Shown or Hidden follows `isDesktopShown` alone. The home desktop is carried separately and
      // may be None.
      VirtualDesktopGroups.Display display = g.isDesktopShown
        ? VirtualDesktopGroups.Display.Shown
        : VirtualDesktopGroups.Display.Hidden;
      return new VirtualDesktopGroups.GroupState(i, shared, home, display);
    }
  }

  [Serializable]
  internal sealed class PresenceSelector : OptimizedClosures.FSharpFunc<IntPtr, VirtualDesktopGroups.WindowRead, VirtualDesktopGroups.Presence>
  {
    internal static readonly PresenceSelector Instance = new PresenceSelector();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PresenceSelector()
    {
    }

    /// <summary>
    /// Keeps only the presence of each read, e.g. mapping a handle-to-read map to a
    /// handle-to-presence map.
    /// </summary>
    public override VirtualDesktopGroups.Presence Invoke(IntPtr _arg43, VirtualDesktopGroups.WindowRead r)
    {
      return r.presenceValue;
    }
  }

  [Serializable]
  internal sealed class MultiGroupTabPublisher : FSharpFunc<IntPtr, Unit>
  {
    internal MultiGroupTabPublisher(AppState @this, FSharpList<IGroup> groups, IGroup target) { this.@this = @this; this.groups = groups; this.target = target; }
    public AppState @this;
    public FSharpList<IGroup> groups;
    public IGroup target;

    /// <summary>
    /// Publishes tab state for `target` only when h appears in more than one of `groups`. A window
    /// in a single group, or in none, is skipped.
    /// </summary>
    public override Unit Invoke(IntPtr h)
    {
      // Counts every containing group by filtering the whole list, so each call scans all groups
      // and their window lists.
      if (ListModule.Filter<IGroup>(new GroupContainsHandle(h), groups).Length > 1)
      {
        this.@this.publishTabState(target, h);
        return null;
      }
      return null;
    }
  }

  [Serializable]
  internal sealed class GroupContainsHandle : FSharpFunc<IGroup, bool>
  {
    public IntPtr Handle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupContainsHandle(IntPtr h)
    {
      this.Handle = h;
    }

    /// <summary>
    /// True when the group's window list holds this handle. Found by linear search, with None
    /// (`null`) meaning absent.
    /// </summary>
    public override bool Invoke(IGroup g)
    {
      Qualerel.List2<System.IntPtr> windows = g.windows;
      FSharpFunc<IntPtr, bool> predicate = new HandleMatcher(Handle);
      return ListModule.TryFind<IntPtr>(predicate, windows.listValue) != null;
    }
  }

  [Serializable]
  internal sealed class HandleMatcher : FSharpFunc<IntPtr, bool>
  {
    public IntPtr Handle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal HandleMatcher(IntPtr h)
    {
      this.Handle = h;
    }

    /// <summary>
    /// Plain pointer equality: two handles match only if their values are identical.
    /// </summary>
    public override bool Invoke(IntPtr h) => h == this.Handle;
  }

  [Serializable]
  internal sealed class DesktopPassResumer : FSharpFunc<Unit, Unit>
  {
    internal DesktopPassResumer(AppState @this) { this.@this = @this; }
    public AppState @this;

    /// <summary>
    /// Runs one deferred desktop pass.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      // The pending flag is cleared before the pass runs, so any request made during `desktopPass`
      // that sets it again is not overwritten afterwards.
      this.@this.desktopPassPending = false;
      this.@this.desktopPass();
      return null;
    }
  }

  [Serializable]
  internal sealed class FillColorSelector : FSharpFunc<IntPtr, FSharpOption<Color>>
  {
    public IGroup Group;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal FillColorSelector(IGroup g)
    {
      this.Group = g;
    }

    /// <summary>
    /// Adapter that lets per-handle color lookups be passed as F# functions. None means the group
    /// has no fill color for that handle. The underline and border selectors below follow the same
    /// pattern with their own getters.
    /// </summary>
    public override FSharpOption<Color> Invoke(IntPtr arg00)
    {
      return Group.getTabFillColorThreadSafe(arg00);
    }
  }

  [Serializable]
  internal sealed class ThreadSafeUnderlineColorGetter : FSharpFunc<IntPtr, FSharpOption<Color>>
  {
    public IGroup Group;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ThreadSafeUnderlineColorGetter(IGroup g)
    {
      this.Group = g;
    }

    public override FSharpOption<Color> Invoke(IntPtr arg00)
    {
      return Group.getTabUnderlineColorThreadSafe(arg00);
    }
  }

  [Serializable]
  internal sealed class BorderColorSelector : FSharpFunc<IntPtr, FSharpOption<Color>>
  {
    public IGroup Group;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal BorderColorSelector(IGroup g)
    {
      this.Group = g;
    }

    public override FSharpOption<Color> Invoke(IntPtr arg00)
    {
      return Group.getTabBorderColorThreadSafe(arg00);
    }
  }

  [Serializable]
  internal sealed class DuplicateChecker : FSharpFunc<IntPtr, bool>
  {
    public VirtualDesktopGroups.Live.Snapshot state;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal DuplicateChecker(VirtualDesktopGroups.Live.Snapshot state)
    {
      this.state = state;
    }

    /// <summary>
    /// Asks the captured snapshot whether this window may be duplicated, so all checks in one pass
    /// share the same state.
    /// </summary>
    public override bool Invoke(IntPtr hwnd)
    {
      return Qualerel.VirtualDesktopGroups.Live.mayDuplicate(state, hwnd);
    }
  }

  [Serializable]
  internal sealed class DesktopMoveFilter : FSharpFunc<IntPtr, bool>
  {
    public VirtualDesktopGroups.Live.Snapshot state;
    public FSharpOption<Guid> home;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal DesktopMoveFilter(VirtualDesktopGroups.Live.Snapshot state, FSharpOption<Guid> home)
    {
      this.state = state;
      this.home = home;
    }

    /// <summary>
    /// Asks whether hwnd may be moved, given the captured snapshot and the group's home desktop
    /// (which may be None).
    /// </summary>
    public override bool Invoke(IntPtr hwnd)
    {
      return Qualerel.VirtualDesktopGroups.Live.mayMove(state, home, hwnd);
    }
  }

  [Serializable]
  internal sealed class MoveWindowAction : FSharpFunc<IntPtr, Unit>
  {
    internal MoveWindowAction(AppState @this, IGroup source) { this.@this = @this; this.source = source; }
    public AppState @this;
    public IGroup source;

    /// <summary>
    /// Publishes the source group's tab state for each handle it is applied to.
    /// </summary>
    public override Unit Invoke(IntPtr h)
    {
      this.@this.publishTabState(source, h);
      return null;
    }
  }

  [Serializable]
  internal sealed class GroupMoveAction : FSharpFunc<Unit, Unit>
  {
    /// <summary>
    /// Captures everything needed both to strip members now and to build the follow-up work
    /// afterwards. The fields are read once per call and not changed.
    /// </summary>
    internal GroupMoveAction(AppState @this, Guid desktop, FSharpOption<Guid> home, FSharpList<IntPtr> members, GroupInfo info, string position, bool margin, bool locked, IProgram program, int suspension) { this.@this = @this; this.desktop = desktop; this.home = home; this.members = members; this.info = info; this.position = position; this.margin = margin; this.locked = locked; this.program = program; this.suspension = suspension; }
    public AppState @this;
    public Guid desktop;
    public FSharpOption<Guid> home;
    public FSharpList<IntPtr> members;
    public GroupInfo info;
    public string position;
    public bool margin;
    public bool locked;
    public IProgram program;
    public int suspension;

    /// <summary>
    /// Removes movable members from the group, then always queues follow-up work with the handles
    /// actually removed.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      // Collects only handles really taken out of the group. Members skipped by the checks below
      // never appear here.
      List<IntPtr> removed = new List<IntPtr>();
      try
      {
        // One snapshot serves the whole loop. The current-desktop test therefore gives the same
        // answer for every member, so a desktop switch mid-loop is not seen.
        VirtualDesktopGroups.Live.Snapshot snap = Qualerel.VirtualDesktopGroups.Live.snapshot();
        for (FSharpList<IntPtr> rem = members; !(rem == null || rem.IsEmpty); rem = rem.TailOrNull)
        {
          IntPtr h = rem.HeadOrDefault;
          // A member is removed only when the snapshot's current desktop equals the target
          // `desktop` and `mayMove` allows it for the home desktop. Example: current Some(A),
          // desktop B means nothing is removed and `removed` stays empty.
          if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(snap.currentValue, FSharpOption<Guid>.Some(desktop)) && Qualerel.VirtualDesktopGroups.Live.mayMove(snap, home, h))
          {
            Set2<IntPtr> @set = info.group.windows;
            // Skips handles no longer in the group's window set, so `removeWindow` is never called
            // for a non-member and no handle is listed twice.
            if (@set.@set.Contains(h))
            {
              info.group.removeWindow(h, null);
              removed.Add(h);
            }
            else { }
          }
          else { }
        }
      }
      finally
      {
        // Posted from `finally`, so the queued object is created and sent asynchronously even if a
        // removal throws. It then gets the handles removed up to that point.
        this.@this.invoker.asyncInvoke(new qm(this.@this, desktop, position, margin, locked, program, suspension, removed));
      }
      return null;
    }
  }

  [Serializable]
  internal sealed class ReadingProjection : FSharpFunc<VirtualDesktopReader.Publication<VirtualDesktopReader.Reading>, VirtualDesktopReader.Reading>
  {
    internal static readonly ReadingProjection Instance = new ReadingProjection();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ReadingProjection()
    {
    }

    /// <summary>
    /// Unwraps a publication to its reading.
    /// </summary>
    public override VirtualDesktopReader.Reading Invoke(VirtualDesktopReader.Publication<VirtualDesktopReader.Reading> p)
    {
      return p.payloadValue;
    }
  }

  [Serializable]
  internal sealed class ReadingFilter : FSharpFunc<VirtualDesktopReader.Reading, bool>
  {
    internal static readonly ReadingFilter Instance = new ReadingFilter();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal ReadingFilter()
    {
    }

    /// <summary>
    /// Keeps every unsupported reading. A supported one is kept only when `accepts` approves its
    /// read time and its registry values before and after the read are equal.
    /// </summary>
    public override bool Invoke(VirtualDesktopReader.Reading r)
    {
      // The equality check runs only after `accepts` passes. Example: accepted time but before
      // Some(A) and after Some(B) gives false. Before and after both None counts as equal.
      if (!r.supportedValue)
        return true;
      else return Qualerel.VirtualDesktopGroups.Live.accepts(r.readAtValue)
        ? LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(r.registryBeforeValue, r.registryAfterValue)
        : false;
    }
  }

  [Serializable]
  internal sealed class PendingFilter : FSharpFunc<VirtualDesktopReader.Reading, bool>
  {
    internal static readonly PendingFilter Instance = new PendingFilter();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PendingFilter()
    {
    }

    /// <summary>
    /// Passes exactly the readings whose supported flag is true.
    /// </summary>
    public override bool Invoke(VirtualDesktopReader.Reading r)
    {
      return r.supportedValue;
    }
  }

  [Serializable]
  internal sealed class WindowReadBinder : FSharpFunc<VirtualDesktopReader.Reading, FSharpOption<VirtualDesktopGroups.WindowRead>>
  {
    public IntPtr WindowHandle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal WindowReadBinder(IntPtr hwnd)
    {
      this.WindowHandle = hwnd;
    }

    /// <summary>
    /// Looks up this handle's read in the reading. None means the handle was not read.
    /// </summary>
    public override FSharpOption<VirtualDesktopGroups.WindowRead> Invoke(VirtualDesktopReader.Reading r)
    {
      return r.readsValue.TryFind(WindowHandle);
    }
  }

  [Serializable]
  internal sealed class PresenceBinder : FSharpFunc<VirtualDesktopReader.Reading, FSharpOption<FSharpOption<bool>>>
  {
    public IntPtr WindowHandle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PresenceBinder(IntPtr hwnd)
    {
      this.WindowHandle = hwnd;
    }

    /// <summary>
    /// Nested option: the outer None means the handle is absent from the map, and the inner value
    /// is whatever the reading stored for it, which may itself be None.
    /// </summary>
    public override FSharpOption<FSharpOption<bool>> Invoke(VirtualDesktopReader.Reading r)
    {
      return r.onCurrentValue.TryFind(WindowHandle);
    }
  }

  [Serializable]
  internal sealed class WindowIndexBinder : FSharpFunc<VirtualDesktopReader.Reading, FSharpOption<FSharpOption<int>>>
  {
    public IntPtr WindowHandle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal WindowIndexBinder(IntPtr hwnd)
    {
      this.WindowHandle = hwnd;
    }

    /// <summary>
    /// Same nesting as above, but taken from the reading's cloak map.
    /// </summary>
    public override FSharpOption<FSharpOption<int>> Invoke(VirtualDesktopReader.Reading r)
    {
      return r.cloakValue.TryFind(WindowHandle);
    }
  }

  [Serializable]
  internal sealed class WindowDesktopSelector : FSharpFunc<VirtualDesktopGroups.WindowRead, FSharpOption<Guid>>
  {
    internal static readonly WindowDesktopSelector Instance = new WindowDesktopSelector();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal WindowDesktopSelector()
    {
    }

    public override FSharpOption<Guid> Invoke(VirtualDesktopGroups.WindowRead r)
    {
      return r.desktopValue;
    }
  }

  [Serializable]
  internal sealed class FirstTabExpiredHandler : FSharpFunc<IntPtr, Unit>
  {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public VirtualDesktopReader.FirstTabWaiters objectArg;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal FirstTabExpiredHandler(VirtualDesktopReader.FirstTabWaiters objectArg)
    {
      this.objectArg = objectArg;
    }

    /// <summary>
    /// Drops hwnd from the waiting collection and stores the result back on the shared waiters
    /// object, so later checks see it gone.
    /// </summary>
    public override Unit Invoke(IntPtr hwnd)
    {
      this.objectArg.waiting = this.objectArg.waiting.Remove(hwnd);
      return null;
    }
  }

  [Serializable]
  internal sealed class GroupWindowList : FSharpFunc<IGroup, FSharpList<IntPtr>>
  {
    internal static readonly GroupWindowList Instance = new GroupWindowList();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupWindowList()
    {
    }

    /// <summary>
    /// Same projection as `GroupWindowCollector`: the group's window list.
    /// </summary>
    public override FSharpList<IntPtr> Invoke(IGroup g)
    {
      return g.windows.listValue;
    }
  }

  [Serializable]
  internal sealed class GroupOrderTuple : FSharpFunc<IGroup, Tuple<IntPtr, FSharpList<IntPtr>>>
  {
    internal static readonly GroupOrderTuple Instance = new GroupOrderTuple();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupOrderTuple()
    {
    }

    public override Tuple<IntPtr, FSharpList<IntPtr>> Invoke(IGroup g)
    {
      // Merges the thread-safe visual order with the plain one via `mergedOrder`, then keeps only
      // handles still in the group's windows. It pairs the result with the group's own hwnd.
      return new Tuple<IntPtr, FSharpList<IntPtr>>(g.hwnd, ListModule.Filter<IntPtr>(new VisibleWindowFilter(g), Qualerel.SavedSession.mergedOrder(g.visualOrderThreadSafe.listValue, g.visualOrder.listValue)));
    }
  }

  [Serializable]
  internal sealed class VisibleWindowFilter : FSharpFunc<IntPtr, bool>
  {
    public IGroup Group;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal VisibleWindowFilter(IGroup g)
    {
      this.Group = g;
    }

    /// <summary>
    /// Membership test against the group's window list, read at call time rather than captured.
    /// </summary>
    public override bool Invoke(IntPtr h)
    {
      Qualerel.List2<System.IntPtr> windows = Group.windows;
      FSharpFunc<IntPtr, bool> predicate = new HandleEqualityMatcher(h);
      return ListModule.TryFind<IntPtr>(predicate, windows.listValue) != null;
    }
  }

  [Serializable]
  internal sealed class HandleEqualityMatcher : FSharpFunc<IntPtr, bool>
  {
    public IntPtr Handle;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal HandleEqualityMatcher(IntPtr h)
    {
      this.Handle = h;
    }

    /// <summary>
    /// Plain pointer equality on the captured handle.
    /// </summary>
    public override bool Invoke(IntPtr h) => h == this.Handle;
  }

  [Serializable]
  internal sealed class EmptyPlaceFactory : FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>
  {
    internal static readonly EmptyPlaceFactory Instance = new EmptyPlaceFactory();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal EmptyPlaceFactory()
    {
    }

    /// <summary>
    /// Gives every handle the same place, built from `Guid.Empty`, whatever the handle.
    /// </summary>
    public override TaskbarAppIdPolicy.Place Invoke(IntPtr _arg44)
    {
      return TaskbarAppIdPolicy.Place.NewOnDesktop(Guid.Empty);
    }
  }

  [Serializable]
  internal sealed class PlaceOfHandle : FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>
  {
    public FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> reads;
    public FSharpOption<Guid> current;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal PlaceOfHandle(FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> reads, FSharpOption<Guid> current)
    {
      this.reads = reads;
      this.current = current;
    }

    /// <summary>
    /// Finds the place for h from the captured reads and current desktop.
    /// </summary>
    public override TaskbarAppIdPolicy.Place Invoke(IntPtr h)
    {
      FSharpOption<VirtualDesktopGroups.WindowRead> read = MapModule.TryFind<IntPtr, VirtualDesktopGroups.WindowRead>(h, reads);
      // A handle without a read passes None to `placeOf`. Otherwise the read is reduced by
      // `WindowReadMapper` first.
      return TaskbarAppIdPolicy.placeOf(current, OptionModule.Map<VirtualDesktopGroups.WindowRead, Tuple<FSharpOption<bool>, FSharpOption<Guid>>>(WindowReadMapper.Instance, read));
    }
  }

  [Serializable]
  internal sealed class WindowReadMapper : FSharpFunc<VirtualDesktopGroups.WindowRead, Tuple<FSharpOption<bool>, FSharpOption<Guid>>>
  {
    internal static readonly WindowReadMapper Instance = new WindowReadMapper();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal WindowReadMapper()
    {
    }

    /// <summary>
    /// Reduces a read to the pair that placeOf expects: onCurrentDesktopOrNone's result and the read's desktop.
    /// </summary>
    public override Tuple<FSharpOption<bool>, FSharpOption<Guid>> Invoke(VirtualDesktopGroups.WindowRead r)
    {
      return new Tuple<FSharpOption<bool>, FSharpOption<Guid>>(Program.onCurrentDesktopOrNone(r), r.desktopValue);
    }
  }

  [Serializable]
  internal sealed class DesktopShownFilter : FSharpFunc<IGroup, bool>
  {
    internal static readonly DesktopShownFilter Instance = new DesktopShownFilter();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal DesktopShownFilter()
    {
    }

    /// <summary>
    /// Keeps groups whose desktop is currently shown.
    /// </summary>
    public override bool Invoke(IGroup g)
    {
      return g.isDesktopShown;
    }
  }

  [Serializable]
  internal sealed class GroupHandleSelector : FSharpFunc<IGroup, IntPtr>
  {
    internal static readonly GroupHandleSelector Instance = new GroupHandleSelector();

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupHandleSelector()
    {
    }

    /// <summary>
    /// Projects a group to its own window handle.
    /// </summary>
    public override IntPtr Invoke(IGroup g)
    {
      return g.hwnd;
    }
  }

  [Serializable]
  internal sealed class WindowPlaceMapper : FSharpFunc<Window, Tuple<IntPtr, TaskbarAppIdPolicy.Place>>
  {
    public FSharpRef<FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>> placeOf;

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal WindowPlaceMapper(FSharpRef<FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place>> placeOf)
    {
      this.placeOf = placeOf;
    }

    public override Tuple<IntPtr, TaskbarAppIdPolicy.Place> Invoke(Window w)
    {
      // Reads `placeOf.contents` on every call, so a function assigned to the ref after this
      // mapper was built is the one used.
      return new Tuple<IntPtr, TaskbarAppIdPolicy.Place>(w.hwnd, placeOf.contents.Invoke(w.hwnd));
    }
  }

  [Serializable]
  internal sealed partial class GroupWindowListSelector : FSharpFunc<IGroup, FSharpList<IntPtr>>
  {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal GroupWindowListSelector()
    {
    }

    /// <summary>
    /// Returns the group's current window handles as an F# list.
    /// </summary>
    public override FSharpList<IntPtr> Invoke(IGroup g)
    {
      return g.windows.listValue;
    }
  }
}
