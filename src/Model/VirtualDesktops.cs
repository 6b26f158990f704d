using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>
  /// Which virtual desktop each grouped window is on, and what the groups do about it: a group
  /// shows its strip on the desktop where its windows are, and a window that moves to another
  /// desktop leaves the group there.
  /// </summary>
  public static partial class VirtualDesktopGroups
  {
    /// <summary>Where a window is seen from the current desktop.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Presence : FieldlessUnion<Presence>
    {
      Presence(int tag) : base(tag) { }
      public static Presence Here { get; } = new Presence(0);
      public static Presence Away { get; } = new Presence(1);
      public static Presence Unsure { get; } = new Presence(2);
    }

    /// <summary>Whether a group's strip is shown on the current desktop.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Display : FieldlessUnion<Display>
    {
      Display(int tag) : base(tag) { }
      public static Display Shown { get; } = new Display(0);
      public static Display Hidden { get; } = new Display(1);
    }

    /// <summary>One window as a desktop reading saw it: handle, presence and desktop.</summary>
    [Serializable]
    public sealed class WindowRead
    {
      public IntPtr hwndValue { get; }
      public Presence presenceValue { get; }
      public FSharpOption<Guid> desktopValue { get; }
      public WindowRead(IntPtr hwnd, Presence presence, FSharpOption<Guid> desktop) { hwndValue = hwnd; presenceValue = presence; desktopValue = desktop; }
      public IntPtr identity => hwndValue;
      public Presence presence => presenceValue;
      public FSharpOption<Guid> responding => desktopValue;
    }

    /// <summary>A group as decide sees it: its index, windows, home desktop and current display.</summary>
    [Serializable]
    public sealed class GroupState
    {
      public int indexValue { get; }
      public FSharpList<IntPtr> windowsValue { get; }
      public FSharpOption<Guid> homeValue { get; }
      public Display displayValue { get; }
      public GroupState(int index, FSharpList<IntPtr> windows, FSharpOption<Guid> home, Display display) { indexValue = index; windowsValue = windows; homeValue = home; displayValue = display; }
    }

    /// <summary>What decide says of a group: shown or hidden, and the desktop it is on.</summary>
    [Serializable]
    public sealed class GroupDecision
    {
      public int indexValue { get; }
      public Display displayValue { get; }
      public FSharpOption<Guid> desktopValue { get; }
      public GroupDecision(int index, Display display, FSharpOption<Guid> desktop) { indexValue = index; displayValue = display; desktopValue = desktop; }
    }

    /// <summary>The current desktop and the desktops that exist, when known.</summary>
    [Serializable]
    public sealed class Desktops
    {
      public FSharpOption<Guid> current { get; }
      public FSharpOption<FSharpList<Guid>> listed { get; }
      public Desktops(FSharpOption<Guid> current, FSharpOption<FSharpList<Guid>> listed) { this.current = current; this.listed = listed; }
    }

    /// <summary>Windows of group groupValue to take to another desktop.</summary>
    [Serializable]
    public sealed class Visit
    {
      public int groupValue { get; }
      public FSharpList<IntPtr> windowsValue { get; }
      public Visit(int group, FSharpList<IntPtr> windows) { groupValue = group; windowsValue = windows; }
    }

    /// <summary>What a strip last knew of its desktop: the desktop, its windows' presence, the notice tick.</summary>
    [Serializable]
    public sealed class StripView
    {
      public FSharpOption<Guid> desktopValue { get; }
      public FSharpMap<IntPtr, Presence> presenceValue { get; }
      public FSharpOption<uint> tickValue { get; }
      public StripView(FSharpOption<Guid> desktop, FSharpMap<IntPtr, Presence> presence, FSharpOption<uint> tick) { desktopValue = desktop; presenceValue = presence; tickValue = tick; }
      public FSharpMap<IntPtr, Presence> presence => presenceValue;
    }

    /// <summary>A member as the strip shows it: window, alive, visible, minimized, place in a switch stack, presence.</summary>
    [Serializable]
    public sealed class StripMember
    {
      public IntPtr hwndValue { get; }
      public bool isWindowValue { get; }
      public bool isVisibleValue { get; }
      public bool isMinimizedValue { get; }
      public FSharpOption<int> stackIndexValue { get; }
      public Presence presence { get; }
      public StripMember(IntPtr hwnd, bool isWindow, bool isVisible, bool isMinimized, FSharpOption<int> stackIndex, Presence presence)
      { hwndValue = hwnd; isWindowValue = isWindow; isVisibleValue = isVisible; isMinimizedValue = isMinimized; stackIndexValue = stackIndex; this.presence = presence; }
    }

    /// <summary>A clicked tab whose window is on another desktop (owner): the window and the stack to show.</summary>
    [Serializable]
    public sealed class StripPreview
    {
      public IntPtr hwndValue { get; }
      public FSharpList<IntPtr> stack { get; }
      public Guid owner { get; }
      public StripPreview(IntPtr hwnd, FSharpList<IntPtr> stack, Guid owner) { hwndValue = hwnd; this.stack = stack; this.owner = owner; }
    }

    /// <summary>The strip's content after a predicted desktop switch: the stack and the tabs in z-order.</summary>
    [Serializable]
    public sealed class StripPrediction
    {
      public FSharpList<IntPtr> stackValue { get; }
      public FSharpList<IntPtr> zorderValue { get; }
      public StripPrediction(FSharpList<IntPtr> stack, FSharpList<IntPtr> zorder) { stackValue = stack; zorderValue = zorder; }
    }

    /// <summary>Windows on other desktops are kept out of the groups of this one.</summary>
    public static readonly bool keepAway = true;

    static bool isCloaked(FSharpOption<int> cloak) => cloak != null && (cloak.Value & VirtualDesktopReader.CloakedFlag) != 0;

    /// <summary>A direct on-current answer decides; without one a cloaked window is away; else unsure.</summary>
    public static Presence presence(FSharpOption<bool> onCurrent, FSharpOption<int> cloak)
    {
      if (onCurrent != null) return onCurrent.Value ? Presence.Here : Presence.Away;
      return isCloaked(cloak) ? Presence.Away : Presence.Unsure;
    }

    /// <summary>
    /// A grouped window's presence for the strips: shared windows are everywhere; a known desktop
    /// is compared with the current one; a cloaked window is away; else what the read said.
    /// </summary>
    public static Presence stripPresence(FSharpOption<Guid> current, bool shared, WindowRead read, FSharpOption<int> cloak)
    {
      if (shared) return Presence.Here;
      if (current != null && read.desktopValue != null) return read.desktopValue.Value == current.Value ? Presence.Here : Presence.Away;
      return isCloaked(cloak) ? Presence.Away : read.presenceValue;
    }

    /// <summary>A strip member counts when it is a live, visible, restored window not known to be away.</summary>
    public static bool stripMemberVisible(StripMember m) => m.isWindowValue && m.isVisibleValue && !m.isMinimizedValue && !m.presence.Equals(Presence.Away);

    public static bool sameStripView<T>(T shown, T otherShown, StripView view, StripView other) =>
      EqualityComparer<T>.Default.Equals(shown, otherShown)
      && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(view.desktopValue, other.desktopValue)
      && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(view.presenceValue, other.presenceValue);

    /// <summary>True when the foreground change touches the group: the old or the new foreground is a member.</summary>
    public static bool stripForegroundInvolves(FSharpSet<IntPtr> members, IntPtr previous, IntPtr foreground) =>
      members.Contains(previous) || members.Contains(foreground);

    /// <summary>
    /// Stacks strip, guards..., front one right behind the other (each pair through insertAfter,
    /// moving the second behind the first); false as soon as one step is refused.
    /// </summary>
    public static bool lowerStripFront<T>(T strip, T front, FSharpList<T> guards, FSharpFunc<T, FSharpFunc<T, bool>> insertAfter)
    {
      var chain = ListModule.Append(FSharpList<T>.Cons(strip, guards), FSharpList<T>.Cons(front, FSharpList<T>.Empty));
      foreach (var pair in ListModule.Pairwise(chain))
        if (!FSharpFunc<T, T>.InvokeFast(insertAfter, pair.Item2, pair.Item1)) return false;
      return true;
    }

    /// <summary>A member's own move is followed by the group only for a shared window.</summary>
    public static bool adoptsMoveOf(bool supersetMove, bool shared, bool followControllerMove) => shared && (supersetMove || followControllerMove);

    /// <summary>A window may leave for a group on another desktop unless it is shared or here.</summary>
    public static bool mayLeave(bool shared, Presence presence) => !shared && !presence.Equals(Presence.Here);

    /// <summary>The groups that can take a window now: those shown on the current desktop.</summary>
    public static FSharpList<T> joinable<T>(FSharpList<Tuple<T, Display>> groups) =>
      ListModule.Map(FuncConvert.FromFunc<Tuple<T, Display>, T>(g => g.Item1),
        ListModule.Filter(FuncConvert.FromFunc<Tuple<T, Display>, bool>(g => g.Item2.Equals(Display.Shown)), groups));

    /// <summary>A closed tab goes back into its group when the window is shared or the group is shown.</summary>
    public static FSharpOption<T> restoreInto<T>(bool shared, FSharpOption<T> group, FSharpFunc<T, bool> isShown) =>
      group != null && (shared || isShown.Invoke(group.Value)) ? group : null;

    static FSharpList<int> indices(FSharpList<Tuple<int, FSharpOption<Guid>>> places) =>
      ListModule.Distinct(ListModule.Map(FuncConvert.FromFunc<Tuple<int, FSharpOption<Guid>>, int>(p => p.Item1), places));

    static FSharpList<Tuple<int, FSharpOption<Guid>>> on(FSharpOption<Guid> desktop, FSharpList<Tuple<int, FSharpOption<Guid>>> places) =>
      ListModule.Filter(FuncConvert.FromFunc<Tuple<int, FSharpOption<Guid>>, bool>(p => p.Item2 == null || LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(p.Item2, desktop)), places);

    /// <summary>
    /// The saved groups (indices) a window goes back to, and whether it was saved in several:
    /// a shared window goes back to all of them; another to the one on its desktop, else the first.
    /// </summary>
    public static Tuple<FSharpList<int>, bool> savedMembership(bool shared, FSharpOption<Guid> desktop, FSharpList<Tuple<int, FSharpOption<Guid>>> places)
    {
      var all = indices(places);
      if (shared || all.Length <= 1) return Tuple.Create(all, shared && all.Length > 1);
      var here = desktop == null ? FSharpList<Tuple<int, FSharpOption<Guid>>>.Empty : on(desktop, places);
      return Tuple.Create(ListModule.Take(1, here.IsEmpty ? all : indices(here)), false);
    }

    /// <summary>
    /// The saved groups a restored window goes to: without desktop data all of them; else those on
    /// its desktop (the current one when its own is unknown), or all when none is.
    /// </summary>
    public static FSharpList<int> restoreTargets(Desktops desktops, FSharpOption<WindowRead> read, FSharpList<Tuple<int, FSharpOption<Guid>>> places)
    {
      if (desktops.current == null) return indices(places);
      var desktop = read != null && read.Value.desktopValue != null ? read.Value.desktopValue : desktops.current;
      var here = on(desktop, places);
      return indices(here.IsEmpty ? places : here);
    }

    /// <summary>
    /// Splits a group's tabs into those here and those on each other desktop (numbered from 1 in
    /// the listed order, 0 when not listed); a tab of unknown desktop counts as here.
    /// </summary>
    public static Tuple<FSharpList<Tuple<IntPtr, T>>, FSharpList<Tuple<int, Guid, FSharpList<Tuple<IntPtr, T>>>>> menuTabs<T>(
      FSharpOption<Guid> current, FSharpOption<FSharpList<Guid>> desktops, FSharpMap<IntPtr, WindowRead> reads, FSharpList<Tuple<IntPtr, T>> tabs)
    {
      var here = new List<Tuple<IntPtr, T>>();
      var away = new List<Tuple<Guid, Tuple<IntPtr, T>>>();
      foreach (var tab in tabs)
      {
        var read = reads.TryFind(tab.Item1);
        var desktop = read == null ? null : read.Value.desktopValue;
        if (desktop == null || current == null || desktop.Value == current.Value || read.Value.presenceValue.Equals(Presence.Here)) here.Add(tab);
        else away.Add(Tuple.Create(desktop.Value, tab));
      }
      var listed = desktops == null ? FSharpList<Guid>.Empty : desktops.Value;
      var others = away.GroupBy(a => a.Item1).Select(g =>
      {
        var i = ListModule.TryFindIndex(FuncConvert.FromFunc<Guid, bool>(d => d == g.Key), listed);
        return Tuple.Create(i == null ? 0 : i.Value + 1, g.Key, ListModule.OfSeq(g.Select(a => a.Item2)));
      });
      return Tuple.Create(ListModule.OfSeq(here), ListModule.OfSeq(others));
    }

    /// <summary>
    /// Shows each group on the current desktop when a member (other than a shared one) is here,
    /// hides it when its members are all away; otherwise it stays as it is. Only shared windows:
    /// shown on its home desktop. The desktop of a decision is where the group is now.
    /// </summary>
    public static FSharpList<GroupDecision> decide(Desktops desktops, FSharpMap<IntPtr, WindowRead> reads, FSharpSet<IntPtr> shared, FSharpList<GroupState> groups)
    {
      var decisions = new List<GroupDecision>();
      foreach (var g in groups)
      {
        var own = g.windowsValue.Where(h => !shared.Contains(h)).ToList();
        var seen = own.Select(h => reads.TryFind(h)).Where(r => r != null).Select(r => r.Value).ToList();
        Display display; FSharpOption<Guid> desktop;
        if (desktops.current == null) { display = Display.Shown; desktop = g.homeValue; }
        else if (own.Count == 0)
        {
          display = g.homeValue == null || g.homeValue.Value == desktops.current.Value ? Display.Shown : Display.Hidden;
          desktop = g.homeValue ?? desktops.current;
        }
        else if (seen.Any(r => r.presenceValue.Equals(Presence.Here))) { display = Display.Shown; desktop = desktops.current; }
        else if (seen.Count == own.Count && seen.All(r => r.presenceValue.Equals(Presence.Away)))
        {
          display = Display.Hidden;
          desktop = seen.Select(r => r.desktopValue).FirstOrDefault(d => d != null) ?? g.homeValue;
        }
        else { display = g.displayValue; desktop = g.homeValue; }
        decisions.Add(new GroupDecision(g.indexValue, display, desktop));
      }
      return ListModule.OfSeq(decisions);
    }

    /// <summary>
    /// The latest desktop reading as everyone reads it (a snapshot), kept up to date by the
    /// program (publish) and by the windows' own desktop notices (invalidate).
    /// </summary>
    public static class Live
    {
      /// <summary>
      /// One reading: the shared windows (on every desktop), the current desktop, the listed
      /// desktops, each window's read and raw desktop answer, and when it was read.
      /// </summary>
      [Serializable]
      public sealed class Snapshot
      {
        public readonly FSharpSet<IntPtr> sharedValue;
        public readonly FSharpOption<Guid> currentValue;
        public readonly FSharpOption<FSharpList<Guid>> desktopsValue;
        public readonly FSharpMap<IntPtr, WindowRead> readsValue;
        public readonly FSharpMap<IntPtr, Tuple<int, Guid>> resultsValue;
        public readonly DateTime readAtValue;
        public Snapshot(FSharpSet<IntPtr> shared, FSharpOption<Guid> current, FSharpOption<FSharpList<Guid>> desktops,
          FSharpMap<IntPtr, WindowRead> reads, FSharpMap<IntPtr, Tuple<int, Guid>> results, DateTime readAt)
        { sharedValue = shared; currentValue = current; desktopsValue = desktops; readsValue = reads; resultsValue = results; readAtValue = readAt; }
      }

      /// <summary>A desktop switch about to happen (to target, for reason, asked by strip) and the snapshot it will give.</summary>
      [Serializable]
      public sealed class PredictionRequest
      {
        public Snapshot predictedValue { get; }
        public Guid target { get; }
        public string reason { get; }
        public IntPtr strip { get; }
        public PredictionRequest(Snapshot predicted, Guid target, string reason, IntPtr strip) { predictedValue = predicted; this.target = target; this.reason = reason; this.strip = strip; }
      }

      /// <summary>How long a reading is trusted to say a window is away.</summary>
      internal const double FreshMs = 2000.0;

      static volatile Snapshot latest = new Snapshot(SetModule.Empty<IntPtr>(), null, null, MapModule.Empty<IntPtr, WindowRead>(), MapModule.Empty<IntPtr, Tuple<int, Guid>>(), DateTime.MinValue);
      static long invalidatedAt = DateTime.MinValue.Ticks;
      static readonly FSharpEvent<PredictionRequest> predictedEvent = new FSharpEvent<PredictionRequest>();

      /// <summary>Raised by requestPrediction; each group prepares its strip for the switch.</summary>
      public static IEvent<FSharpHandler<PredictionRequest>, PredictionRequest> predicted => predictedEvent.Publish;

      public static Snapshot snapshot() => latest;
      public static FSharpSet<IntPtr> shared() => latest.sharedValue;

      /// <summary>Makes a reading the snapshot, unless it was taken before the last invalidate.</summary>
      public static Snapshot publish(VirtualDesktopReader.Reading reading)
      {
        if (!accepts(reading.readAtValue)) return latest;
        var shared = new FSharpSet<IntPtr>(reading.desktopResultsValue.Where(r => r.Value.Item1 == 0 && EventBindings.DesktopIds.IsShared(r.Value.Item2)).Select(r => r.Key));
        latest = new Snapshot(shared, reading.registryAfterValue, reading.listedValue, reading.readsValue, reading.desktopResultsValue, reading.readAtValue);
        return latest;
      }

      /// <summary>Readings taken before now no longer count (a grouped window changed desktop).</summary>
      public static void invalidate() => System.Threading.Interlocked.Exchange(ref invalidatedAt, DateTime.UtcNow.Ticks);

      public static bool accepts(DateTime readAt) => readAt.Ticks > System.Threading.Interlocked.Read(ref invalidatedAt);

      public static bool isFresh(Snapshot s) => accepts(s.readAtValue) && (DateTime.UtcNow - s.readAtValue).TotalMilliseconds < FreshMs;

      public static WindowRead read(Snapshot s, IntPtr hwnd)
      {
        var r = s.readsValue.TryFind(hwnd);
        return r != null ? r.Value : new WindowRead(hwnd, Presence.Unsure, null);
      }

      public static bool isHere(Snapshot s, IntPtr hwnd) => s.sharedValue.Contains(hwnd) || read(s, hwnd).presenceValue.Equals(Presence.Here);

      /// <summary>Only a shared window, seen on every desktop, may also stand in a group of another desktop.</summary>
      public static bool mayDuplicate(Snapshot s, IntPtr hwnd) => s.sharedValue.Contains(hwnd);

      /// <summary>A window may follow its group to another desktop when it is not shared and is known to be off home.</summary>
      public static bool mayMove(Snapshot s, FSharpOption<Guid> home, IntPtr hwnd)
      {
        var desktop = read(s, hwnd).desktopValue;
        return !s.sharedValue.Contains(hwnd) && desktop != null && (home == null || desktop.Value != home.Value);
      }

      /// <summary>
      /// The snapshot as it will be once target is the current desktop; raised to the groups.
      /// None when nothing is known or target is already current.
      /// </summary>
      public static FSharpOption<PredictionRequest> requestPrediction(Guid target, string reason, IntPtr strip)
      {
        var s = latest;
        if (s.readsValue.IsEmpty || LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(s.currentValue, FSharpOption<Guid>.Some(target))) return null;
        var reads = MapModule.Map(FuncConvert.FromFunc<IntPtr, WindowRead, WindowRead>((h, r) =>
          new WindowRead(h, s.sharedValue.Contains(h) ? Presence.Here : r.desktopValue == null ? Presence.Unsure : r.desktopValue.Value == target ? Presence.Here : Presence.Away, r.desktopValue)), s.readsValue);
        var request = new PredictionRequest(new Snapshot(s.sharedValue, FSharpOption<Guid>.Some(target), s.desktopsValue, reads, s.resultsValue, s.readAtValue), target, reason, strip);
        predictedEvent.Trigger(request);
        return FSharpOption<PredictionRequest>.Some(request);
      }
    }
  }

  /// <summary>Which desktop a window stood on when a layout was checked.</summary>
  public static class VirtualDesktopIntegrity
  {
    [Serializable]
    public sealed class WindowDesktop
    {
      public IntPtr hwnd { get; }
      public Guid desktop { get; }
      public WindowDesktop(IntPtr hwnd, Guid desktop) { this.hwnd = hwnd; this.desktop = desktop; }
    }
  }

  /// <summary>Asks Windows' virtual desktop manager about windows, and the registry for the current desktop.</summary>
  public static class DesktopProbe
  {
    [ComImport, Guid("a5cd92ff-29be-454c-8d04-d82879fb3f1b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVirtualDesktopManager
    {
      [PreserveSig] int IsWindowOnCurrentVirtualDesktop(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] out bool onCurrent);
      [PreserveSig] int GetWindowDesktopId(IntPtr hwnd, out Guid desktop);
      [PreserveSig] int MoveWindowToDesktop(IntPtr hwnd, ref Guid desktop);
    }

    const int E_NOTIMPL = unchecked((int)0x80004001);
    /// <summary>The registry key where Windows keeps the virtual desktops.</summary>
    const string KeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\VirtualDesktops";

    [ThreadStatic] static IVirtualDesktopManager manager;
    [ThreadStatic] static bool tried;

    /// <summary>The manager of the calling thread, made on its first use there; null where Windows has none.</summary>
    internal static IVirtualDesktopManager Manager
    {
      get
      {
        if (!tried)
        {
          tried = true;
          try { manager = (IVirtualDesktopManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("aa509086-5ca9-4c25-8f95-589d3c07b48a"))); }
          catch (Exception) { manager = null; }
        }
        return manager;
      }
    }

    /// <summary>Drops the calling thread's manager (a thread that ends releases what it made).</summary>
    internal static void Release()
    {
      if (manager != null) Marshal.ReleaseComObject(manager);
      manager = null;
      tried = false;
    }

    public static bool IsSupported => Manager != null;

    public static int TryGetWindowDesktopId(IntPtr hwnd, out Guid desktop)
    {
      desktop = Guid.Empty;
      var m = Manager;
      if (m == null) return E_NOTIMPL;
      try { return m.GetWindowDesktopId(hwnd, out desktop); } catch (Exception e) { return Marshal.GetHRForException(e); }
    }

    public static int TryIsWindowOnCurrentVirtualDesktop(IntPtr hwnd, out bool onCurrent)
    {
      onCurrent = true;
      var m = Manager;
      if (m == null) return E_NOTIMPL;
      try { return m.IsWindowOnCurrentVirtualDesktop(hwnd, out onCurrent); } catch (Exception e) { return Marshal.GetHRForException(e); }
    }

    /// <summary>
    /// The registry's CurrentVirtualDesktop; failing that, the desktop of the front-most window
    /// the manager places on the current desktop.
    /// </summary>
    public static bool TryReadCurrentDesktopId(out Guid desktop)
    {
      desktop = Guid.Empty;
      try
      {
        using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath))
          if (key?.GetValue("CurrentVirtualDesktop") is byte[] bytes && bytes.Length == 16)
          {
            desktop = new Guid(bytes);
            return true;
          }
      }
      catch (Exception) { }
      if (!IsSupported) return false;
      foreach (var hwnd in WindowApi.GetWindowsInZOrder())
        if (TryIsWindowOnCurrentVirtualDesktop(hwnd, out bool onCurrent) == 0 && onCurrent
            && TryGetWindowDesktopId(hwnd, out Guid id) == 0 && id != Guid.Empty && !EventBindings.DesktopIds.IsShared(id))
        {
          desktop = id;
          return true;
        }
      return false;
    }

    /// <summary>IVirtualDesktopManagerInternal of the immersive shell (Windows 10), up to FindDesktop.</summary>
    [ComImport, Guid("F31574D6-B682-4CDC-BD56-1827860ABEC6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDesktopMover
    {
      [PreserveSig] int GetCount(out int count);
      [PreserveSig] int MoveViewToDesktop(IntPtr view, IntPtr desktop);
      [PreserveSig] int CanViewMoveDesktops(IntPtr view, out int can);
      [PreserveSig] int GetCurrentDesktop(out IntPtr desktop);
      [PreserveSig] int GetDesktops(out IntPtr desktops);
      [PreserveSig] int GetAdjacentDesktop(IntPtr from, int direction, out IntPtr desktop);
      [PreserveSig] int SwitchDesktop(IntPtr desktop);
      [PreserveSig] int CreateDesktopW(out IntPtr desktop);
      [PreserveSig] int RemoveDesktop(IntPtr desktop, IntPtr fallback);
      [PreserveSig] int FindDesktop(ref Guid id, out IntPtr desktop);
    }

    /// <summary>
    /// Takes another program's window to the desktop through the shell's view of it (the
    /// manager's MoveWindowToDesktop refuses windows the caller does not own); the HRESULT.
    /// </summary>
    public static int TryMoveWindowToDesktop(IntPtr hwnd, Guid desktop)
    {
      try
      {
        var shell = (TaskbarAppId.IShellServices)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("C2F03A33-21F5-47FA-B4BB-156362A2F239")));
        try
        {
          return TaskbarAppId.withService(shell, typeof(TaskbarAppId.IViews).GUID, typeof(TaskbarAppId.IViews).GUID, FuncConvert.FromFunc<object, int>(views =>
          {
            int hr = ((TaskbarAppId.IViews)views).GetViewForHwnd(hwnd, out IntPtr view);
            if (hr < 0) return hr;
            try
            {
              return TaskbarAppId.withService(shell, new Guid("C5E0CDCA-7B6E-41B2-9FC4-D93975CC467B"), typeof(IDesktopMover).GUID, FuncConvert.FromFunc<object, int>(mover =>
              {
                hr = ((IDesktopMover)mover).FindDesktop(ref desktop, out IntPtr target);
                if (hr < 0) return hr;
                try { return ((IDesktopMover)mover).MoveViewToDesktop(view, target); }
                finally { Marshal.Release(target); }
              }));
            }
            finally { Marshal.Release(view); }
          }));
        }
        finally { Marshal.ReleaseComObject(shell); }
      }
      catch (Exception e) { return e.HResult; }
    }

    /// <summary>The registry's VirtualDesktopIDs: the desktops that exist, in Windows' order.</summary>
    public static bool TryReadDesktopIds(out FSharpList<Guid> desktops)
    {
      desktops = FSharpList<Guid>.Empty;
      try
      {
        using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath))
          if (key?.GetValue("VirtualDesktopIDs") is byte[] bytes && bytes.Length > 0 && bytes.Length % 16 == 0)
          {
            desktops = ListModule.OfSeq(Enumerable.Range(0, bytes.Length / 16).Select(i => new Guid(bytes.Skip(16 * i).Take(16).ToArray())));
            return true;
          }
      }
      catch (Exception) { }
      return false;
    }
  }

  /// <summary>The desktop reads the program makes on its own threads (the desktop reader's and the UI's).</summary>
  public static class DesktopIdReader
  {
    public static bool IsSupported => DesktopProbe.IsSupported;
    public static int TryGetWindowDesktopId(IntPtr hwnd, out Guid desktop) => DesktopProbe.TryGetWindowDesktopId(hwnd, out desktop);
    public static bool TryReadCurrentDesktopId(out Guid desktop) => DesktopProbe.TryReadCurrentDesktopId(out desktop);
    public static bool TryReadDesktopIds(out FSharpList<Guid> desktops) => DesktopProbe.TryReadDesktopIds(out desktops);
    public static void ReleaseCurrentThread() => DesktopProbe.Release();
  }
}

namespace EventBindings
{
  /// <summary>The desktop ids Windows reports for windows that show on every desktop.</summary>
  internal static class DesktopIds
  {
    internal static Guid WindowPinned => TaskbarConstants.PrimaryGuid;
    internal static Guid AppPinned => TaskbarConstants.SecondaryGuid;
    internal static Guid Shared => TaskbarConstants.EmptyGuid;
    internal static bool IsShared(Guid id) => id == WindowPinned || id == AppPinned;
  }
}
