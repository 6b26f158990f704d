/*
 * Exposes window groups to the rest of the program. WindowGroup gains per-group fields for its
 * desktop home and its options. GroupInfo wraps one group as an IGroup, forwarding reads and
 * writes and notifying the group's Cell after each option change. Desktop creates groups on one
 * shared WindowSystem and keeps them in a list it replaces on every change. It raises the added or
 * removed event after the list is updated, and asks the notification for a desktop pass when a
 * group is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
  public sealed partial class WindowGroup
  {
    /// <summary>
    /// Read and written through GroupInfo without notifying the Cell, unlike the options below.
    /// </summary>
    public FSharpOption<Guid> desktopHome;
    /// <summary>The group's own options: its windows keep their place, tab height kept free when snapped, its tab position.</summary>
    public bool lockWindowPosition, snapTabHeightMargin;
    public string perGroupTabPositionValue;
  }

  /// <summary>The program's handle on a WindowGroup.</summary>
  public sealed class GroupInfo : IGroup
  {
    public readonly WindowGroup group;
    public GroupInfo(WindowGroup group) { this.group = group; }

    /// <summary>Runs an action on the group's thread, later.</summary>
    public FSharpFunc<FSharpFunc<Unit, Unit>, Unit> invokeGroup => FuncConvert.FromAction<FSharpFunc<Unit, Unit>>(group.invokeAsync);
    /// <summary>
    /// Reads the value of the group's destroyed cell.
    /// </summary>
    public bool isExited => group.isDestroyed.value;
    /// <summary>
    /// Runs the update at once on the calling thread, passing null as the unit argument.
    /// </summary>
    public void applyStripDesktop(bool shown, VirtualDesktopGroups.StripView view) => new StripCallbacks.WindowUpdateAction(group, shown, view).Invoke(null);

    /// <summary>
    /// Wraps an F# list as a List2 for the interface.
    /// </summary>
    static List2<IntPtr> list(FSharpList<IntPtr> items) => new List2<IntPtr>(FSharpOption<IEnumerable<IntPtr>>.Some(items));
    public IntPtr hwnd => group.hwnd;
    public List2<IntPtr> windows => list(group.tabOrder);
    public List2<IntPtr> visualOrder => list(group.tabOrder);
    public List2<IntPtr> visualOrderThreadSafe => list(group.visualOrderThreadSafe);
    public void addWindow(IntPtr h) => group.addWindow(h, false, null, null, null, null);
    public void addWindowUnplaced(IntPtr h) => group.addWindowUnplaced(h);
    public void removeWindow(IntPtr h) => group.removeWindow(h, null);
    public bool isPinnedThreadSafe(IntPtr h) => group.isPinned(h);
    public FSharpOption<TabAlign> explicitTabAlign(IntPtr h) => group.explicitTabAlign(h);
    /// <summary>
    /// Each call builds a fresh Tab for h and asks the strip for the color of the given type.
    /// </summary>
    public FSharpOption<Color> getTabFillColorThreadSafe(IntPtr h) => group.ts.getTabColor(Tab.NewTab(h), TabColorType.Fill);
    public FSharpOption<Color> getTabUnderlineColorThreadSafe(IntPtr h) => group.ts.getTabColor(Tab.NewTab(h), TabColorType.Underline);
    public FSharpOption<Color> getTabBorderColorThreadSafe(IntPtr h) => group.ts.getTabColor(Tab.NewTab(h), TabColorType.Border);
    public FSharpOption<Guid> desktopHome { get => group.desktopHome; set => group.desktopHome = value; }
    public bool isDesktopShown => group.isDesktopShownThreadSafe;
    /// <summary>
    /// Cell.notify runs after the field is written, so listeners read the new value.
    /// </summary>
    public bool lockWindowPosition { get => group.lockWindowPosition; set { group.lockWindowPosition = value; group.Cell.notify(); } }
    public bool snapTabHeightMargin { get => group.snapTabHeightMargin; set { group.snapTabHeightMargin = value; group.Cell.notify(); } }
    public string perGroupTabPositionValue { get => group.perGroupTabPositionValue; set { group.perGroupTabPositionValue = value; group.Cell.notify(); } }
  }

  /// <summary>The groups of the desktop; a group leaves it when its last window does.</summary>
  public sealed class Desktop : IDesktop
  {
    readonly IDesktopNotification notification;
    /// <summary>
    /// One window system shared by every group this desktop creates.
    /// </summary>
    readonly WindowSystem os = new WindowSystem();
    /// <summary>
    /// Replaced with a new list on every change rather than edited in place, so a List2 already
    /// taken from groups stays unchanged.
    /// </summary>
    List2<IGroup> groupList = new List2<IGroup>(null);
    readonly FSharpEvent<IGroup> added = new FSharpEvent<IGroup>(), removed = new FSharpEvent<IGroup>();

    public Desktop(IDesktopNotification notification) { this.notification = notification; }

    public List2<IGroup> groups => groupList;
    public IEvent<FSharpHandler<IGroup>, IGroup> groupAdded => added.Publish;
    public IEvent<FSharpHandler<IGroup>, IGroup> groupRemoved => removed.Publish;

    /// <summary>A new, empty group on the calling thread (with its strip).</summary>
    public IGroup createGroup()
    {
      var group = new WindowGroup(os);
      var info = new GroupInfo(group);
      // Removal matches by reference against this group's own GroupInfo, so other entries are
      // untouched.
      group.destroyed.AddHandler(new FSharpHandler<Unit>((sender, args) =>
      {
        groupList = new List2<IGroup>(FSharpOption<IEnumerable<IGroup>>.Some(ListModule.Filter(FuncConvert.FromFunc<IGroup, bool>(g => !ReferenceEquals(g, info)), groupList.listValue)));
        // Raised after the list no longer holds the group.
        removed.Trigger(info);
        // The windows it had may stand in other groups or on other desktops now.
        notification.desktopPass();
      }));
      // Appended at the end, so groups keeps creation order.
      groupList = new List2<IGroup>(FSharpOption<IEnumerable<IGroup>>.Some(ListModule.Append(groupList.listValue, FSharpList<IGroup>.Cons(info, FSharpList<IGroup>.Empty))));
      // Raised after the list holds the group, so handlers already find it in groups.
      added.Trigger(info);
      return info;
    }
  }
}
