/*
 * Holds F# function objects that tab-strip code hands around: jobs that move a window or tab into
 * another window group, placers that work out a rectangle on a monitor work area, per-handle
 * alignment setters, and selectors and tests over tab groups. A detached tab goes through
 * TabDetachHandler, which strips it from its source strip and group and hides it. It then runs
 * TabAttachJob through the target group's invokeSync, using a margin looked up by handle in a map
 * whose entries have the shape CapturePlacementMarginMapper returns. Each placer gets a source
 * screen, current bounds and a place function, so its geometry works with any Rect-to-unit action
 * such as FramePlacementPlacer. Where a type needs state, it is held in public fields set before
 * Invoke runs.
 */
#pragma warning disable 1204
using System;

namespace EventBindings {
  internal static partial class TabStripHelpers {

  internal sealed partial class MoveWindowJob : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit> {
    /// <summary>
    /// Adds WindowHandle to targetGroup only when the group does not already hold it; otherwise
    /// nothing runs and neither moveCompleted nor moveException changes. An exception thrown during
    /// the add or the show is caught and stored in moveException as Some, so the caller learns the
    /// outcome from these two shared ref cells rather than from a thrown exception. moveCompleted
    /// is set last, so on failure it stays unchanged.
    /// </summary>
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
      try {
        global::Qualerel.Set2<global::System.IntPtr> windows = targetGroup.windows;
        if (!windows.set.Contains(WindowHandle)) {
        global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.TabAlign> alignment;
        // The new window takes the alignment of the last tab in visual order. With an empty
        // visualOrder, TryLast yields None, Map keeps it None, and the window is added with no
        // alignment.
        global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.Tab> lastTab = global::Microsoft.FSharp.Collections.ListModule.TryLast<global::Qualerel.Tab>(targetGroup.ts.visualOrder.listValue);
        global::Qualerel.TabStrip tabStrip = targetGroup.ts;
        alignment = global::Microsoft.FSharp.Core.OptionModule.Map<global::Qualerel.Tab,global::Qualerel.TabAlign>(new global::EventBindings.TabStripHelpers.TabAlignSelector(tabStrip), lastTab);
        // linked chooses addWindowLinked over addWindow. Both get the same handle, the false flag
        // and the alignment, with the three trailing arguments null.
        if (linked) {
        targetGroup.addWindowLinked(WindowHandle, false, alignment, null, null, null);
        } else {
        targetGroup.addWindow(WindowHandle, false, alignment, null, null, null);
        }
        // When away is true the window joins the group without being shown.
        if (!away) {
        window.showWindow(5);
        } else {
        }
        // Set only after the add and the optional show have returned, so a true value means the
        // whole move ran without throwing.
        moveCompleted.contents = true;
    }
    } catch (global::System.Exception caught) {
      // A thrown object that is not an Exception arrives wrapped in RuntimeWrappedException. The
      // wrapped object is taken out, so the stored value is the thrown object itself rather than
      // the wrapper.
      object unwrapped = caught is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException)caught).WrappedException : caught;
      global::System.Exception error = (global::System.Exception)unwrapped;
      moveException.contents = global::Microsoft.FSharp.Core.FSharpOption<global::System.Exception>.Some(error);
    }
    return null;
    }
  }

  /// <summary>
  /// Wraps a fixed TabStrip and returns that strip's getTabAlign for the given tab. MoveWindowJob
  /// maps it over the optional last tab.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabAlignSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Tab,global::Qualerel.TabAlign> {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Qualerel.TabStrip objectArg;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal TabAlignSelector(global::Qualerel.TabStrip objectArg) {
      this.objectArg = objectArg;
    }
    public override global::Qualerel.TabAlign Invoke(global::Qualerel.Tab tab) {
      return objectArg.getTabAlign(tab);
    }
  }

  /// <summary>
  /// Moves one window handle into the captured targetGroup through the captured decorator's
  /// moveTabToGroup, so it can be iterated over a list of handles with one target.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class MoveTabToGroupHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Qualerel.WindowGroup targetGroup;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr hwnd) {
      @this.moveTabToGroup(hwnd, targetGroup);
      return null;
    }
  }

  /// <summary>
  /// Pairs a handle with the margin function that the decorator's group captures for it. The pair
  /// type, a handle and a function from int to a four-int tuple, matches the entries of the margins
  /// map that TabDetachHandler and TabAttachJob read, so a list of these pairs can fill that map.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class CapturePlacementMarginMapper : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,Tuple<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>>> {
    public global::Qualerel.TabStripDecorator @this;
    public override Tuple<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>> Invoke(global::System.IntPtr h) {
      return new Tuple<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>>(h, this.@this.group.capturePlacementMargin(h));
    }
  }

  /// <summary>
  /// Place action of type Rect to unit: it moves the captured window to the given bounds through
  /// FramePlacement.moveDetached, with the captured margin function. Its type matches the place
  /// argument of the placer classes below.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class FramePlacementPlacer : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.Window window;
    public global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>> margin;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal FramePlacementPlacer(global::Qualerel.Window window, global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>> margin) {
      this.window = window;
      this.margin = margin;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.Rect bounds) {
      global::Qualerel.FramePlacement.moveDetached(window, margin, bounds);
      return null;
    }
  }

  /// <summary>
  /// Moves one tab out of the captured decorator into targetDecorator. The Window object is
  /// resolved before any removal, so it stays usable after the handle leaves the source strip and
  /// group. Removal from the strip and removal from the group each have their own membership test,
  /// so a handle present in only one of them is still removed from that one.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabDetachHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>> margins;
    public global::Qualerel.TabStripDecorator targetDecorator;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr tabHwnd) {
      global::Qualerel.Tab tab = global::Qualerel.Tab.NewTab(tabHwnd);
      global::Qualerel.Window tabWindow = this.@this.os.windowFromHwnd.Invoke(tabHwnd);
      global::Qualerel.Set2<global::Qualerel.Tab> tabs = this.@this.ts.tabs;
      if (tabs.set.Contains(tab)) {
      this.@this.ts.removeTab(tab);
      } else {
      }
      global::Qualerel.Set2<global::System.IntPtr> windows = this.@this.group.windows;
      if (windows.set.Contains(tabHwnd)) {
      this.@this.group.removeWindow(tabHwnd, null);
      } else {
      }
      // Blocks the calling thread for 50 milliseconds between removal and hiding. The attach step
      // starts only after this pause and the off-screen hide.
      global::System.Threading.Thread.Sleep(50);
      tabWindow.hideOffScreen(null);
      // The attach job is handed to the target group's invokeSync, and whatever that returns
      // becomes this handler's result.
      return targetDecorator.group.invokeSync<global::Microsoft.FSharp.Core.Unit>(new global::EventBindings.TabStripHelpers.TabAttachJob(margins, targetDecorator, tabHwnd, tabWindow));
    }
  }

  /// <summary>
  /// Attaches a handle to targetDecorator's group unless the group already holds it, in which case
  /// it does nothing. Running it twice for the same handle therefore adds the handle only once.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabAttachJob : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,global::Microsoft.FSharp.Core.Unit> {
    public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>> margins;
    public global::Qualerel.TabStripDecorator targetDecorator;
    public global::System.IntPtr tabHwnd;
    public global::Qualerel.Window tabWindow;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal TabAttachJob(global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Microsoft.FSharp.Core.FSharpFunc<int,Tuple<int,int,int,int>>> margins, global::Qualerel.TabStripDecorator targetDecorator, global::System.IntPtr tabHwnd, global::Qualerel.Window tabWindow) {
      this.margins = margins;
      this.targetDecorator = targetDecorator;
      this.tabHwnd = tabHwnd;
      this.tabWindow = tabWindow;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
      global::Qualerel.Set2<global::System.IntPtr> windows = targetDecorator.group.windows;
      if (!windows.set.Contains(tabHwnd)) {
      // margins must hold an entry for tabHwnd. Indexing an F# Map with a missing key throws
      // KeyNotFoundException, and then nothing is added. Placement is prepared against the target
      // group's placementBounds before the add.
      global::Qualerel.FramePlacement.prepare(tabHwnd, margins[tabHwnd], targetDecorator.group.placementBounds);
      targetDecorator.group.addWindow(tabHwnd, false, null, null, null, null);
      // The window is shown only after it is a member of the target group, undoing the
      // hideOffScreen done by TabDetachHandler.
      tabWindow.showWindow(5);
      return null;
      } else {
      return null;
      }
    }
  }

  /// <summary>
  /// Places at the given bounds first. It then asks calculatePositionInWorkArea for a position
  /// inside the screen's work area and places a second time only if x or y changed, keeping the
  /// size. Example: bounds at (100, 50) adjusted to (100, 60) give two place calls, the second at
  /// (100, 60) with the same size; an unchanged position gives one call.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class PositionAwarePlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Microsoft.FSharp.Core.FSharpOption<string> position;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen screen, global::Qualerel.Rect bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      place.Invoke(bounds);
      // Item1 of the result is x and Item2 is y. The position option is passed through unchanged.
      Tuple<int,int> adjusted = this.@this.calculatePositionInWorkArea(position, screen.mon.workRect.Rectangle, bounds.pos.x, bounds.pos.y, bounds.size.width, bounds.size.height);
      int adjustedY = adjusted.Item2;
      int adjustedX = adjusted.Item1;
      if (((adjustedX != bounds.pos.x) || (adjustedY != bounds.pos.y))) {
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(adjustedX, adjustedY), bounds.size));
      } else {
      return null;
      }
    }
  }

  /// <summary>
  /// Uses the current size as input but ignores the current position. calculateSnapBounds gets the
  /// direction, the work area and the width and height. Its (x, y, width, height) result is placed
  /// in one call, so the placed size can differ from bounds.size.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class SnapPlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public string snapDirection;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen screen, global::Qualerel.Rect bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      Tuple<int,int,int,int> snapBounds = this.@this.calculateSnapBounds(snapDirection, screen.mon.workRect.Rectangle, bounds.size.width, bounds.size.height);
      int y = snapBounds.Item2;
      int x = snapBounds.Item1;
      int width = snapBounds.Item3;
      int height = snapBounds.Item4;
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(x, y), new global::Qualerel.Size(width, height)));
    }
  }

  /// <summary>
  /// Ignores the current bounds entirely. The rectangle comes only from the direction, the percent
  /// and the screen's work area, and it is placed once.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class SnapPercentPlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public string snapDirection;
    public int percent;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen screen, global::Qualerel.Rect _bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      Tuple<int,int,int,int> snapBounds = this.@this.calculateSnapBoundsWithPercent(snapDirection, percent, screen.mon.workRect.Rectangle);
      int y = snapBounds.Item2;
      int x = snapBounds.Item1;
      int width = snapBounds.Item3;
      int height = snapBounds.Item4;
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(x, y), new global::Qualerel.Size(width, height)));
    }
  }

  /// <summary>
  /// Moves a window to targetScreen while keeping its size and its offset as fractions of the work
  /// area. Ratios come from the source work area and are applied to the target's, each product
  /// truncated toward zero by the int cast. Example: source area (0, 0, 1920, 1080), bounds at
  /// (480, 270) sized 960 by 540, target area (1920, 0, 2560, 1440). The size ratios are 0.5,
  /// giving 1280 by 720; the position ratios are 0.25, giving x = 1920 + 640 = 2560 and y = 0 + 360
  /// = 360.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class CrossScreenPlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Qualerel.MonitorScreen targetScreen;
    public global::Microsoft.FSharp.Core.FSharpOption<string> position;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen sourceScreen, global::Qualerel.Rect bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      global::System.Drawing.Rectangle sourceArea = sourceScreen.mon.workRect.Rectangle;
      double widthRatio = (((double)bounds.size.width) / ((double)sourceArea.Width));
      double heightRatio = (((double)bounds.size.height) / ((double)sourceArea.Height));
      global::System.Drawing.Rectangle targetArea = targetScreen.mon.workRect.Rectangle;
      int width = ((int)(targetArea.Width * widthRatio));
      int height = ((int)(targetArea.Height * heightRatio));
      // Offsets are measured from the source area's origin and added to the target area's origin.
      // The window keeps its relative spot even when the two areas start at different coordinates.
      double xRatio = (((double)(bounds.pos.x - sourceArea.X)) / ((double)sourceArea.Width));
      double yRatio = (((double)(bounds.pos.y - sourceArea.Y)) / ((double)sourceArea.Height));
      int x = targetArea.X + (((int)(targetArea.Width * xRatio)));
      int y = targetArea.Y + (((int)(targetArea.Height * yRatio)));
      // As in PositionAwarePlacer, the scaled rectangle is placed first. A second place call with
      // the same scaled size follows only when calculatePositionInWorkArea moves x or y within the
      // target area.
      place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(x, y), new global::Qualerel.Size(width, height)));
      Tuple<int,int> adjusted = this.@this.calculatePositionInWorkArea(position, targetArea, x, y, width, height);
      int adjustedY = adjusted.Item2;
      int adjustedX = adjusted.Item1;
      if (((adjustedX != x) || (adjustedY != y))) {
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(adjustedX, adjustedY), new global::Qualerel.Size(width, height)));
      } else {
      return null;
      }
    }
  }

  /// <summary>
  /// Scales the size to targetScreen by the same work-area ratios as CrossScreenPlacer, then snaps
  /// on the target area; the position of the original bounds plays no part. Example: a window 960
  /// wide on a 1920-wide source becomes 1280 wide for a 2560-wide target before calculateSnapBounds
  /// sees it.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class CrossScreenSnapPlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Qualerel.MonitorScreen targetScreen;
    public string snapDirection;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen sourceScreen, global::Qualerel.Rect bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      global::System.Drawing.Rectangle sourceArea = sourceScreen.mon.workRect.Rectangle;
      double widthRatio = (((double)bounds.size.width) / ((double)sourceArea.Width));
      double heightRatio = (((double)bounds.size.height) / ((double)sourceArea.Height));
      global::System.Drawing.Rectangle targetArea = targetScreen.mon.workRect.Rectangle;
      int width = ((int)(targetArea.Width * widthRatio));
      int height = ((int)(targetArea.Height * heightRatio));
      Tuple<int,int,int,int> snapBounds = this.@this.calculateSnapBounds(snapDirection, targetArea, width, height);
      int y = snapBounds.Item2;
      int x = snapBounds.Item1;
      int snapWidth = snapBounds.Item3;
      int snapHeight = snapBounds.Item4;
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(x, y), new global::Qualerel.Size(snapWidth, snapHeight)));
    }
  }

  /// <summary>
  /// Reads only targetScreen, the direction and the percent, ignoring the source screen and the
  /// bounds. The result is the same as SnapPercentPlacer given targetScreen as its screen.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class CrossScreenSnapPercentPlacer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.MonitorScreen,global::Qualerel.Rect,global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public global::Qualerel.MonitorScreen targetScreen;
    public string snapDirection;
    public int percent;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.MonitorScreen _src, global::Qualerel.Rect _bounds, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Rect,global::Microsoft.FSharp.Core.Unit> place) {
      Tuple<int,int,int,int> snapBounds = this.@this.calculateSnapBoundsWithPercent(snapDirection, percent, targetScreen.mon.workRect.Rectangle);
      int y = snapBounds.Item2;
      int x = snapBounds.Item1;
      int width = snapBounds.Item3;
      int height = snapBounds.Item4;
      return place.Invoke(new global::Qualerel.Rect(new global::Qualerel.WindowPoint(x, y), new global::Qualerel.Size(width, height)));
    }
  }

  /// <summary>
  /// Option-returning test for choose-style use. It gives Some with the tab's handle when the
  /// captured raw set contains that handle, otherwise None, so tabs whose handle is outside the set
  /// are dropped.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabHandleFilter : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.Tab,global::Microsoft.FSharp.Core.FSharpOption<global::System.IntPtr>> {
    public global::Microsoft.FSharp.Collections.FSharpSet<global::System.IntPtr> raw;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal TabHandleFilter(global::Microsoft.FSharp.Collections.FSharpSet<global::System.IntPtr> raw) {
      this.raw = raw;
    }
    public override global::Microsoft.FSharp.Core.FSharpOption<global::System.IntPtr> Invoke(global::Qualerel.Tab tab) {
      global::System.IntPtr handle = tab.item;
      if (raw.Contains(handle)) {
      return global::Microsoft.FSharp.Core.FSharpOption<global::System.IntPtr>.Some(handle);
      } else {
      return null;
      }
    }
  }

  /// <summary>
  /// Shared stateless instance that sets one alignment on each handle in hs, in list order, through
  /// ApplyAlignmentFirst. An empty list makes no calls.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class AlignTabsFirst : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>,global::Qualerel.TabAlign,global::Microsoft.FSharp.Core.Unit> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal AlignTabsFirst() {
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> hs, global::Qualerel.TabAlign alignment) {
      global::Microsoft.FSharp.Collections.ListModule.Iterate<global::System.IntPtr>(new global::EventBindings.TabStripHelpers.ApplyAlignmentFirst(alignment), hs);
      return null;
    }
    internal static readonly global::EventBindings.TabStripHelpers.AlignTabsFirst Instance = new global::EventBindings.TabStripHelpers.AlignTabsFirst();
  }

  /// <summary>
  /// Looks up the IProgram service anew on every call and sets the captured alignment, wrapped in
  /// Some, for one handle.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class ApplyAlignmentFirst : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabAlign alignment;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal ApplyAlignmentFirst(global::Qualerel.TabAlign alignment) {
      this.alignment = alignment;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr h) {
      global::Qualerel.GlobalServices.Services.get<global::Qualerel.IProgram>().setWindowAlignment(h, global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.TabAlign>.Some(alignment));
      return null;
    }
  }

  /// <summary>
  /// Behaves as AlignTabsFirst, with ApplyAlignmentSecond doing the per-handle call.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class AlignTabsSecond : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>,global::Qualerel.TabAlign,global::Microsoft.FSharp.Core.Unit> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal AlignTabsSecond() {
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> hs, global::Qualerel.TabAlign alignment) {
      global::Microsoft.FSharp.Collections.ListModule.Iterate<global::System.IntPtr>(new global::EventBindings.TabStripHelpers.ApplyAlignmentSecond(alignment), hs);
      return null;
    }
    internal static readonly global::EventBindings.TabStripHelpers.AlignTabsSecond Instance = new global::EventBindings.TabStripHelpers.AlignTabsSecond();
  }

  /// <summary>
  /// Per-handle step of AlignTabsSecond, with the same service lookup on each call as
  /// ApplyAlignmentFirst.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class ApplyAlignmentSecond : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabAlign alignment;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal ApplyAlignmentSecond(global::Qualerel.TabAlign alignment) {
      this.alignment = alignment;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr h) {
      global::Qualerel.GlobalServices.Services.get<global::Qualerel.IProgram>().setWindowAlignment(h, global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.TabAlign>.Some(alignment));
      return null;
    }
  }

  /// <summary>
  /// Behaves as AlignTabsFirst, with ApplyAlignmentThird doing the per-handle call.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class AlignTabsThird : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>,global::Qualerel.TabAlign,global::Microsoft.FSharp.Core.Unit> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal AlignTabsThird() {
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> hs, global::Qualerel.TabAlign alignment) {
      global::Microsoft.FSharp.Collections.ListModule.Iterate<global::System.IntPtr>(new global::EventBindings.TabStripHelpers.ApplyAlignmentThird(alignment), hs);
      return null;
    }
    internal static readonly global::EventBindings.TabStripHelpers.AlignTabsThird Instance = new global::EventBindings.TabStripHelpers.AlignTabsThird();
  }

  /// <summary>
  /// Per-handle step of AlignTabsThird, with the same service lookup on each call as
  /// ApplyAlignmentFirst.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class ApplyAlignmentThird : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabAlign alignment;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal ApplyAlignmentThird(global::Qualerel.TabAlign alignment) {
      this.alignment = alignment;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr h) {
      global::Qualerel.GlobalServices.Services.get<global::Qualerel.IProgram>().setWindowAlignment(h, global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.TabAlign>.Some(alignment));
      return null;
    }
  }

  /// <summary>
  /// Behaves as AlignTabsFirst, with ApplyAlignmentFourth doing the per-handle call.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class AlignTabsFourth : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>,global::Qualerel.TabAlign,global::Microsoft.FSharp.Core.Unit> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal AlignTabsFourth() {
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> hs, global::Qualerel.TabAlign alignment) {
      global::Microsoft.FSharp.Collections.ListModule.Iterate<global::System.IntPtr>(new global::EventBindings.TabStripHelpers.ApplyAlignmentFourth(alignment), hs);
      return null;
    }
    internal static readonly global::EventBindings.TabStripHelpers.AlignTabsFourth Instance = new global::EventBindings.TabStripHelpers.AlignTabsFourth();
  }

  /// <summary>
  /// Per-handle step of AlignTabsFourth, with the same service lookup on each call as
  /// ApplyAlignmentFirst.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class ApplyAlignmentFourth : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabAlign alignment;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal ApplyAlignmentFourth(global::Qualerel.TabAlign alignment) {
      this.alignment = alignment;
    }
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr h) {
      global::Qualerel.GlobalServices.Services.get<global::Qualerel.IProgram>().setWindowAlignment(h, global::Microsoft.FSharp.Core.FSharpOption<global::Qualerel.TabAlign>.Some(alignment));
      return null;
    }
  }

  /// <summary>
  /// Reads a handle's alignment from a fixed WindowGroup. It is the group-level counterpart of
  /// TabAlignSelector, which reads through a TabStrip by Tab.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabAlignGetter : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,global::Qualerel.TabAlign> {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::Qualerel.WindowGroup objectArg;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal TabAlignGetter(global::Qualerel.WindowGroup objectArg) {
      this.objectArg = objectArg;
    }
    public override global::Qualerel.TabAlign Invoke(global::System.IntPtr hwnd) {
      return objectArg.getTabAlign(hwnd);
    }
  }

  /// <summary>
  /// Hands the whole list and one alignment to the decorator's group in a single setTabsAlign call.
  /// The AlignTabs types instead go handle by handle through the IProgram service.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class SetTabsAlignAction : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr>,global::Qualerel.TabAlign,global::Microsoft.FSharp.Core.Unit> {
    public global::Qualerel.TabStripDecorator @this;
    public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.IntPtr> hs, global::Qualerel.TabAlign alignment) {
      @this.group.setTabsAlign(hs, alignment);
      return null;
    }
  }

  /// <summary>
  /// Maps a tab group to its handle and one set of bounds. info.windows is sorted ascending by
  /// handle, and the first handle for which IsWindow holds goes through WindowBoundsSelector. An
  /// empty list, or one with no live handle, yields Bounds(0, 0, 0, 0). Because of the sort, the
  /// same live windows pick the same handle whatever their list order.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class LinkBoundsSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabGroupInfo,Tuple<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds>> {
    public global::Qualerel.TabStripDecorator @this;
    public override Tuple<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> Invoke(global::Qualerel.TabGroupInfo info) {
      global::System.IntPtr h = info.groupHwnd;
      return new Tuple<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds>(h, global::Microsoft.FSharp.Core.OptionModule.DefaultValue<global::Qualerel.LinkGroupLayout.Bounds>(new global::Qualerel.LinkGroupLayout.Bounds(0, 0, 0, 0), global::Microsoft.FSharp.Core.OptionModule.Map<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds>(new global::EventBindings.TabStripHelpers.WindowBoundsSelector(this.@this), global::Microsoft.FSharp.Collections.ListModule.TryFind<global::System.IntPtr>(global::EventBindings.TabStripHelpers.IsLiveWindowTest.Instance, global::Microsoft.FSharp.Collections.ListModule.Sort<global::System.IntPtr>(info.windows)))));
    }
  }

  /// <summary>
  /// Shared stateless predicate that is true while NativeWindowApi.IsWindow reports the handle as
  /// an existing window.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class IsLiveWindowTest : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IntPtr,bool> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal IsLiveWindowTest() {
    }
    public override bool Invoke(global::System.IntPtr hWnd) {
      return global::Qualerel.NativeWindowApi.IsWindow(hWnd);
    }
    internal static readonly global::EventBindings.TabStripHelpers.IsLiveWindowTest Instance = new global::EventBindings.TabStripHelpers.IsLiveWindowTest();
  }

  /// <summary>
  /// Tests a list of desktop GUIDs against the currentValue of the snapshot passed in at
  /// construction.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class HasMultipleDesktopsTest : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Guid>,bool> {
    public global::Qualerel.VirtualDesktopGroups.Live.Snapshot state;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal HasMultipleDesktopsTest(global::Qualerel.VirtualDesktopGroups.Live.Snapshot state) {
      this.state = state;
    }
    public override bool Invoke(global::Microsoft.FSharp.Collections.FSharpList<global::System.Guid> ds) {
      // A list of zero or one desktops is never treated as spanning several. Otherwise the result
      // is true only when state.currentValue holds a value and that value is in the list; None gives false.
      if (ds.Length > 1) {
      // ContainsGuidTest runs only when currentValue is Some, checking that one GUID against ds.
      return global::Microsoft.FSharp.Core.OptionModule.Exists<global::System.Guid>(new global::EventBindings.TabStripHelpers.ContainsGuidTest(ds), state.currentValue);
      } else {
      return false;
      }
    }
  }

  /// <summary>
  /// Tests one GUID for membership in the captured list through ListHoldsItem.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class ContainsGuidTest : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Guid,bool> {
    public global::Microsoft.FSharp.Collections.FSharpList<global::System.Guid> guids;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal ContainsGuidTest(global::Microsoft.FSharp.Collections.FSharpList<global::System.Guid> guids) {
      this.guids = guids;
    }
    public override bool Invoke(global::System.Guid guid) {
      return global::EventBindings.TabStripHelpers.ListHoldsItem<global::System.Guid>(guid, guids);
    }
  }

  /// <summary>
  /// Shared stateless projection of a tab group to its groupHwnd.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class TabGroupHandleSelector : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabGroupInfo,global::System.IntPtr> {
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal TabGroupHandleSelector() {
    }
    public override global::System.IntPtr Invoke(global::Qualerel.TabGroupInfo info) {
      return info.groupHwnd;
    }
    internal static readonly global::EventBindings.TabStripHelpers.TabGroupHandleSelector Instance = new global::EventBindings.TabStripHelpers.TabGroupHandleSelector();
  }

  /// <summary>
  /// True when the captured linkBounds map has an entry for the group's handle. OrderKeySelector
  /// indexes the same map by the same key and throws for groups without one, so this test can
  /// filter a sequence before those keys are built.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class LinkedWindowTest : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabGroupInfo,bool> {
    public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> linkBounds;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal LinkedWindowTest(global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> linkBounds) {
      this.linkBounds = linkBounds;
    }
    public override bool Invoke(global::Qualerel.TabGroupInfo info) {
      return global::Microsoft.FSharp.Collections.MapModule.ContainsKey<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds>(info.groupHwnd, linkBounds);
    }
  }

  /// <summary>
  /// Builds a three-long sort key for a group from its bounds in linkBounds and its handle
  /// converted by ToInt64. linkBounds must contain info.groupHwnd, because the F# Map indexer
  /// throws KeyNotFoundException otherwise.
  /// </summary>
  [global::System.Serializable()]
  internal sealed class OrderKeySelector : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabGroupInfo,Tuple<long,long,long>> {
    public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> linkBounds;
    [global::System.Diagnostics.DebuggerNonUserCode()]
    internal OrderKeySelector(global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> linkBounds) {
      this.linkBounds = linkBounds;
    }
    public override Tuple<long,long,long> Invoke(global::Qualerel.TabGroupInfo info) {
      return global::Qualerel.LinkGroupLayout.orderKey<long>(linkBounds[info.groupHwnd], info.groupHwnd.ToInt64());
    }
  }

  [global::System.Serializable()]
  internal sealed partial class LinkMenuItemFactory<b> : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabStripDecorator,global::Qualerel.ContextMenuItem> {
    public global::Qualerel.TabStripDecorator @this;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public double menuScale;
    /// <summary>
    /// Screens captured for building the menu item.
    /// </summary>
    public global::Qualerel.MonitorScreen[] linkScreens;
    public global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.LinkGroupLayout.Bounds> linkDisplays;
    /// <summary>
    /// Handle-keyed bounds map, the same shape LinkedWindowTest and OrderKeySelector take.
    /// </summary>
    public global::Microsoft.FSharp.Collections.FSharpMap<global::System.IntPtr,global::Qualerel.LinkGroupLayout.Bounds> linkBounds;
    /// <summary>
    /// Action on a TabStripDecorator, the same input type this factory maps to a ContextMenuItem.
    /// </summary>
    public global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabStripDecorator,global::Microsoft.FSharp.Core.Unit> click;
    public global::Qualerel.TabGroupInfo info;
    /// <summary>
    /// Each entry pairs a handle with a value of the class's type parameter b.
    /// </summary>
    public global::Microsoft.FSharp.Collections.FSharpList<Tuple<global::System.IntPtr,b>> preferred;
  }
}
}
#pragma warning restore 1204
