using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using static Qualerel.VirtualDesktopGroups;

public static partial class Program
{
    /// <summary>What the program reacts to: a shell hook notice about a window.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ProgramInput
    {
        public static class Tags
        {
            public const int ShellEvent = 0;
        }

        public Tuple<IntPtr, ShellEvent> Item { get; }
        ProgramInput(Tuple<IntPtr, ShellEvent> item) { Item = item; }
        public int Tag => Tags.ShellEvent;
        public bool IsShellEvent => true;
        public static ProgramInput NewShellEvent(Tuple<IntPtr, ShellEvent> item) => new ProgramInput(item);
    }

    /// <summary>True when the window is on the current desktop, as the window itself answers now.</summary>
    internal static bool checkWindowDesktop(AppState state, IntPtr hwnd, Unit unitVar)
    {
        try
        {
            Window w = state.os.windowFromHwnd.Invoke(hwnd);
            return !VirtualDesktopGroups.presence(w.onCurrentVirtualDesktopOrNone, w.cloakedValue).Equals(Presence.Away);
        }
        catch (Exception)
        {
            // A window that cannot be asked is not kept away.
            return true;
        }
    }

    /// <summary>Colour as the settings keep it: eight hex digits red, green, blue, alpha.</summary>
    internal static string colorToRRGGBBAA(Color c) => string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.R, c.G, c.B, c.A);

    internal static FSharpOption<Color> parseColorRRGGBBAA(string s)
    {
        uint v;
        if (s == null || s.Length != 8 || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return null;
        return FSharpOption<Color>.Some(Color.FromArgb((int)(v & 0xFF), (int)(v >> 24), (int)((v >> 16) & 0xFF), (int)((v >> 8) & 0xFF)));
    }

    /// <summary>Keeps the map in step with the group's answer for the window: its colour, or none.</summary>
    internal static void publishWindowColor(IntPtr hwnd, FSharpFunc<IntPtr, FSharpOption<Color>> color, Cell<Map2<IntPtr, Color>> cell)
    {
        FSharpOption<Color> c = color.Invoke(hwnd);
        FSharpMap<IntPtr, Color> map = cell.value.map;
        cell.set(new Map2<IntPtr, Color>(c == null ? map.Remove(hwnd) : map.Add(hwnd, c.Value)));
    }

    internal static SavedTabState.SavedAlign savedAlignOfTabAlign(TabAlign align) =>
        align.IsRight ? SavedTabState.SavedAlign.AlignEnd : SavedTabState.SavedAlign.AlignStart;

    internal static TabAlign tabAlignOfSavedAlign(SavedTabState.SavedAlign align) =>
        align.Tag == SavedTabState.SavedAlign.Tags.AlignEnd ? TabAlign.Right : TabAlign.Left;

    /// <summary>List membership, as the decompiled callers name it at each use (List.contains).</summary>
    internal static bool listContains<T>(T x, FSharpList<T> list) => ListModule.Contains(x, list);

    /// <summary>A read's presence as an on-current-desktop answer: unsure gives none.</summary>
    internal static FSharpOption<bool> onCurrentDesktopOrNone(WindowRead r) =>
        r.presenceValue.Equals(Presence.Unsure) ? null : FSharpOption<bool>.Some(r.presenceValue.Equals(Presence.Here));

    internal static GroupState groupStateOf(int index, IGroup g) => GroupStateBuilder.Instance.Invoke(index, g);

    /// <summary>The display decided for the group at index; a group without a decision stays shown.</summary>
    internal static Display decidedDisplay(FSharpList<GroupDecision> decisions, int index)
    {
        FSharpOption<GroupDecision> d = ListModule.TryFind(new DecisionForIndex(index), decisions);
        return d == null ? Display.Shown : d.Value.displayValue;
    }

    /// <summary>True while the group the closed tab was in (its standing window groupHwnd) is still tabbed.</summary>
    internal static bool closedTabIsTabbed(ClosedTabInfo info) =>
        GlobalServices.Services.get<IProgram>().groupOfWindow(info.groupHwnd) != null;

    /// <summary>
    /// Whether the window planned for a saved tab goes back to the group at index: it does when its
    /// restore targets name that group, or when nothing was worked out for it.
    /// </summary>
    internal static bool ndx(AppState state, FSharpMap<IntPtr, Tuple<FSharpList<int>, DateTime>> restoreTargets, int groupIndex, IntPtr hwnd)
    {
        FSharpOption<Tuple<FSharpList<int>, DateTime>> targets = restoreTargets.TryFind(hwnd);
        return targets == null || listContains(groupIndex, targets.Value.Item1);
    }

    [Serializable]
    internal sealed class WindowGroupMatcher : FSharpFunc<IGroup, bool>
    {
        public IntPtr hwnd;
        internal WindowGroupMatcher(IntPtr hwnd) { this.hwnd = hwnd; }
        public override bool Invoke(IGroup g) => listContains(hwnd, g.windows.listValue);
    }

    [Serializable]
    internal sealed class JoinableGroupProjection : FSharpFunc<IGroup, Tuple<IGroup, Display>>
    {
        public override Tuple<IGroup, Display> Invoke(IGroup g) => Tuple.Create(g, g.isDesktopShown ? Display.Shown : Display.Hidden);
        internal static readonly JoinableGroupProjection Instance = new JoinableGroupProjection();
    }

    /// <summary>Whether a group a closed tab may return to is shown on this desktop.</summary>
    [Serializable]
    internal sealed class RestoreTargetGroup : FSharpFunc<IGroup, bool>
    {
        public override bool Invoke(IGroup g) => g.isDesktopShown;
        internal static readonly RestoreTargetGroup Instance = new RestoreTargetGroup();
    }

    [Serializable]
    internal sealed class RestoreTargetGroupDefault : FSharpFunc<IGroup, bool>
    {
        public override bool Invoke(IGroup g) => RestoreTargetGroup.Instance.Invoke(g);
        internal static readonly RestoreTargetGroupDefault Instance = new RestoreTargetGroupDefault();
    }

    /// <summary>Each window of the group at index i, with that index and the group's home desktop.</summary>
    [Serializable]
    internal sealed class IndexedTabGroupMapping : OptimizedClosures.FSharpFunc<int, Tuple<IGroup, FSharpList<IntPtr>>, FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>>
    {
        public override FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>> Invoke(int i, Tuple<IGroup, FSharpList<IntPtr>> group)
        {
            FSharpOption<Guid> home = group.Item1.desktopHome;
            return ListModule.Map(FuncConvert.FromFunc<IntPtr, Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>(h => Tuple.Create(h, Tuple.Create(i, home))), group.Item2);
        }
        internal static readonly IndexedTabGroupMapping Instance = new IndexedTabGroupMapping();
    }

    [Serializable]
    internal sealed class GroupIdentityKey : FSharpFunc<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>, IntPtr>
    {
        public override IntPtr Invoke(Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>> entry) => entry.Item1;
        internal static readonly GroupIdentityKey Instance = new GroupIdentityKey();
    }

    /// <summary>A window with the places (group index, desktop) it is saved under.</summary>
    [Serializable]
    internal sealed class GroupSavedTabsSelector : FSharpFunc<Tuple<IntPtr, FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>>, Tuple<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>>>
    {
        public override Tuple<IntPtr, FSharpList<Tuple<int, FSharpOption<Guid>>>> Invoke(Tuple<IntPtr, FSharpList<Tuple<IntPtr, Tuple<int, FSharpOption<Guid>>>>> group) =>
            Tuple.Create(group.Item1, ListModule.Map(TupleSecondSelector.Instance, group.Item2));
        internal static readonly GroupSavedTabsSelector Instance = new GroupSavedTabsSelector();
    }

    /// <summary>
    /// What follows a group's move to another desktop, back on the program's thread: the windows
    /// taken out of the group form a group there with its settings, then the transfer ends and tab
    /// monitoring resumes if its suspension is still this move's.
    /// </summary>
    [Serializable]
    internal sealed class qm : FSharpFunc<Unit, Unit>
    {
        public AppState @this;
        public Guid desktop;
        public string position;
        public bool margin;
        public bool locked;
        public IProgram program;
        public int suspension;
        public List<IntPtr> removed;

        internal qm(AppState @this, Guid desktop, string position, bool margin, bool locked, IProgram program, int suspension, List<IntPtr> removed)
        {
            this.@this = @this; this.desktop = desktop; this.position = position; this.margin = margin;
            this.locked = locked; this.program = program; this.suspension = suspension; this.removed = removed;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            try
            {
                if (removed.Count > 0)
                {
                    IGroup g = @this.desktop.createGroup();
                    g.desktopHome = FSharpOption<Guid>.Some(desktop);
                    g.perGroupTabPositionValue = position;
                    g.snapTabHeightMargin = margin;
                    g.lockWindowPosition = locked;
                    foreach (IntPtr h in removed) g.addWindowUnplaced(h);
                }
            }
            finally
            {
                @this.desktopTransferPending = false;
                if (suspension == @this.tabMonitoringSuspendGeneration) program.resumeTabMonitoring();
            }
            return null;
        }
    }
}
