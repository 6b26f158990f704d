/*
 * These closures carry out tab drag-and-drop for a TabStripDecorator. They drop a dragged tab onto
 * a strip edge, cancel a drag, hit-test window edges while hovering, raise or activate the dragged
 * windows, and build an own-window drag session. They share state through fields on the decorator:
 * dragInfoCell, dragPtCell, ownDragBlock, restoreOwnRemainder, foreignDragFront and
 * pendingHoverRestore. OwnWindowDragSessionFactory must run first to set ownDragBlock and
 * restoreOwnRemainder, because TabDropHandler and DragCancelAction read both later. Most closures
 * return null as the F# unit value and do nothing when their guard fails.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EventBindings
{
  internal static partial class DragHandlerClosures
  {
    internal sealed partial class TabDropHandler : FSharpFunc<Microsoft.FSharp.Core.Unit, bool>
    {
      /// <summary>
      /// Returns true when the tab ends up on the strip. The fast path handles a tab already in the
      /// strip while a drag is recorded. Otherwise the result of enterFromOutside decides the
      /// outcome, and any own-drag block is laid out on edge.
      /// </summary>
      public override bool Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // This is a direct cast, so a data value that is not a TabDragInfo throws here instead of
        // falling through.
        global::Qualerel.TabDragInfo dragInfo = ((global::Qualerel.TabDragInfo)data);
        // The in-strip move applies only while dragInfoCell holds Some and the dragged tab is
        // still a member of ts.tabs. Otherwise control falls to the enter-from-outside path.
        if ((object)(this.@this.dragInfoCell.value) != null)
        {
          if (this.@this.ts.tabs.set.Contains(dragInfo.tab))
          {
            global::Qualerel.Tab head = dragInfo.tab;
            global::Qualerel.Tab dragged = dragInfo.tab;
            // The dragged tab goes first, followed by dragGroup with every tab equal to it
            // removed, so it appears exactly once. Example: dragGroup [B; A; C] with A dragged
            // gives [A; B; C].
            global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab> @group = global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab>.Cons(head, global::Microsoft.FSharp.Collections.ListModule.Filter<global::Qualerel.Tab>(new global::EventBindings.DragHandlerClosures.NotEqualTabFilter(dragged), this.@this.ts.dragGroup));
            // The group is placed on the edge first, then the point is recorded. Slide and
            // placement are refreshed last, so both see the new edge and the new point.
            this.@this.ts.setTabsEdge(@group, edge);
            this.@this.dragPtCell.set(pt);
            this.@this.updateTsSlide();
            this.@this.updateTsPlacement();
            return true;
          }
        }
        // This is captured before enterFromOutside runs, so it records membership as it was before
        // the tab entered.
        bool wasOutsideAny = !this.@this.ts.tabs.set.Contains(dragInfo.tab);
        bool entered = this.@this.enterFromOutside(edge, dragInfo, pt);
        if (entered)
        {
          // This is Some only after OwnWindowDragSessionFactory recorded the contiguous block.
          // Without it, entering changes nothing further here.
          FSharpOption<FSharpList<global::Qualerel.Tab>> ownDragBlock = this.@this.ownDragBlock;
          if (ownDragBlock != null)
          {
            FSharpOption<FSharpList<global::Qualerel.Tab>> someBlock = ownDragBlock;
            global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab> draggedBlock = someBlock.Value;
            // The remainder of the source strip is restored only when the tab came from outside
            // this strip.
            if (wasOutsideAny)
            {
              this.@this.restoreOwnRemainder.Invoke((Microsoft.FSharp.Core.Unit)null);
            }
            // The block is deduplicated first and then reduced to tabs now in the strip. Example:
            // [A; B; A; C] with C absent gives [A; B].
            global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab> block = global::Microsoft.FSharp.Collections.ListModule.Filter<global::Qualerel.Tab>(new global::EventBindings.DragHandlerClosures.SetContainsFilter(this.@this.ts.tabs), global::Microsoft.FSharp.Collections.ListModule.Distinct<global::Qualerel.Tab>(draggedBlock));
            // dragGroup is emptied before the block is laid out, so a later in-strip move starts
            // from an empty group.
            this.@this.ts.dragGroup = global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab>.Empty;
            // prepareEdgeDragBlock is called only for a block of more than one tab. A single tab
            // goes straight to setTabsEdge.
            if (block.Length > 1)
            {
              this.@this.ts.prepareEdgeDragBlock(block);
            }
            this.@this.ts.setTabsEdge(block, edge);
            this.@this.updateTsSlide();
            this.@this.updateTsPlacement();
          }
        }
        // False means enterFromOutside declined, and no block handling was done.
        return entered;
      }
    }

    /// <summary>
    /// This predicate keeps every tab not equal to x under F# generic equality. TabDropHandler uses
    /// it to remove the dragged tab from dragGroup.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NotEqualTabFilter : FSharpFunc<global::Qualerel.Tab, bool>
    {
      /// <summary>
      /// This is the tab that the predicate rejects.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Qualerel.Tab x;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal NotEqualTabFilter(global::Qualerel.Tab x)
      {
        this.x = x;
      }

      /// <summary>
      /// Returns false only for tabs structurally equal to x.
      /// </summary>
      public override bool Invoke(global::Qualerel.Tab y)
      {
        return !this.x.Equals(y, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// This predicate tests membership in the wrapped Set2's set. TabDropHandler uses it to keep
    /// only dragged tabs still present in the strip.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SetContainsFilter : FSharpFunc<global::Qualerel.Tab, bool>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Qualerel.Set2<global::Qualerel.Tab> objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SetContainsFilter(global::Qualerel.Set2<global::Qualerel.Tab> objectArg)
      {
        this.objectArg = objectArg;
      }

      /// <summary>
      /// Returns true when item is in objectArg.set.
      /// </summary>
      public override bool Invoke(global::Qualerel.Tab item)
      {
        return this.objectArg.set.Contains(item);
      }
    }

    /// <summary>
    /// Repairs the strip's z-order only while foreignDragFront is set. It is a no-op otherwise.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RepairZorderAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      /// <summary>
      /// The tag passed to repairStripZorder identifies this call site. Both branches return unit.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        if ((object)(this.@this.foreignDragFront) != null)
        {
          this.@this.group.repairStripZorder("group-preview-presented");
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// This is a curried adapter. Given (front, predecessors), it returns a deferred action, and
    /// nothing is restored until that action is invoked.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RestoreFrontAdapter : FSharpFunc<global::System.Tuple<IntPtr, FSharpList<IntPtr>>, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>
    {
      public global::Qualerel.TabStripDecorator @this;

      /// <summary>
      /// The tuple is split, and both parts are captured in a new RestoreDragGroupFrontSync.
      /// </summary>
      public override FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Invoke(global::System.Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
      {
        IntPtr front = tupledArg.Item1;
        FSharpList<IntPtr> predecessors = tupledArg.Item2;
        return new global::EventBindings.DragHandlerClosures.RestoreDragGroupFrontSync(@this, front, predecessors);
      }
    }

    /// <summary>
    /// This deferred action routes the front restore through invokeSync instead of calling the
    /// group directly.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RestoreDragGroupFrontSync : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      public IntPtr front;

      public FSharpList<IntPtr> predecessors;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RestoreDragGroupFrontSync(global::Qualerel.TabStripDecorator @this, IntPtr front, FSharpList<IntPtr> predecessors)
      {
        this.@this = @this;
        this.front = front;
        this.predecessors = predecessors;
      }

      /// <summary>
      /// Builds a fresh RestoreDragGroupFrontAction on each invocation and runs it through
      /// invokeSync.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        return this.@this.invokeSync<Microsoft.FSharp.Core.Unit>(new global::EventBindings.DragHandlerClosures.RestoreDragGroupFrontAction(this.@this, this.front, this.predecessors));
      }
    }

    /// <summary>
    /// This action does the restore that RestoreDragGroupFrontSync schedules.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RestoreDragGroupFrontAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      public IntPtr front;

      public FSharpList<IntPtr> predecessors;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RestoreDragGroupFrontAction(global::Qualerel.TabStripDecorator @this, IntPtr front, FSharpList<IntPtr> predecessors)
      {
        this.@this = @this;
        this.front = front;
        this.predecessors = predecessors;
      }

      /// <summary>
      /// Passes the captured front and predecessors unchanged to group.restoreDragGroupFront.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        this.@this.group.restoreDragGroupFront(this.front, this.predecessors);
        return null;
      }
    }

    /// <summary>
    /// This predicate selects window handles that group.windows does not hold.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UnregisteredWindowFilter : FSharpFunc<IntPtr, bool>
    {
      public global::Qualerel.TabStripDecorator @this;

      /// <summary>
      /// True for handles not registered in group.windows.
      /// </summary>
      public override bool Invoke(IntPtr h)
      {
        return !this.@this.group.windows.set.Contains(h);
      }
    }

    /// <summary>
    /// Wraps a window handle as a Tab. It holds no state, so the single Instance is shared.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabFromHwndMapper : FSharpFunc<IntPtr, global::Qualerel.Tab>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TabFromHwndMapper()
      {
      }

      public override global::Qualerel.Tab Invoke(IntPtr Item)
      {
        return global::Qualerel.Tab.NewTab(Item);
      }

      /// <summary>
      /// This is a shared instance, so no closure is allocated per use.
      /// </summary>
      internal static readonly DragHandlerClosures.TabFromHwndMapper Instance = new global::EventBindings.DragHandlerClosures.TabFromHwndMapper();
    }

    /// <summary>
    /// Reads the dragged tab's alignment from the strip when invoked, not when the closure is
    /// built.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabAlignGetter : FSharpFunc<Microsoft.FSharp.Core.Unit, global::Qualerel.TabAlign>
    {
      public global::Qualerel.TabStripDecorator @this;

      public global::Qualerel.TabDragInfo dragInfo;

      public override global::Qualerel.TabAlign Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        return this.@this.ts.getTabAlign(this.dragInfo.tab);
      }
    }

    /// <summary>
    /// This predicate selects tabs that are members of the captured arriving list.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ArrivingTabFilter : FSharpFunc<global::Qualerel.Tab, bool>
    {
      public FSharpList<global::Qualerel.Tab> arriving;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ArrivingTabFilter(FSharpList<global::Qualerel.Tab> arriving)
      {
        this.arriving = arriving;
      }

      /// <summary>
      /// Membership is tested with isMember against arriving.
      /// </summary>
      public override bool Invoke(global::Qualerel.Tab t)
      {
        return DragHandlerClosures.isMember<global::Qualerel.Tab>(t, this.arriving);
      }
    }

    /// <summary>
    /// Previews the drag group's front window for hwnd. It accepts the same (front, predecessors)
    /// tuple shape as RestoreFrontAdapter.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PreviewDragGroupAction : FSharpFunc<global::System.Tuple<IntPtr, FSharpList<IntPtr>>, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      public IntPtr hwnd;

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<IntPtr, FSharpList<IntPtr>> tupledArg)
      {
        IntPtr front = tupledArg.Item1;
        FSharpList<IntPtr> predecessors = tupledArg.Item2;
        // Only front and the captured hwnd are passed to previewDragGroupFront.
        this.@this.group.previewDragGroupFront(this.hwnd, front);
        return null;
      }
    }

    /// <summary>
    /// Records a new drag point and refreshes the slide. Unlike a drop, it does not update
    /// placement.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DragPointUpdater : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      public global::Qualerel.Pt pt;

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The point is stored before updateTsSlide, so the slide reads the new position.
        this.@this.dragPtCell.set(this.pt);
        this.@this.updateTsSlide();
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class DragCancelAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      /// <summary>
      /// Cancels a drag. The strip and group are cleaned up only if the dragged tab is still in this
      /// strip; hover is always finished and the slide refreshed.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The top window is captured before any removal changes the group. It is kept only when it
        // is the dragged tab's window or one of otherHwnds, as decided by DragWindowFinder and
        // PivotWindowFilter.
        FSharpOption<IntPtr> topBefore = OptionModule.Bind<global::Qualerel.TabDragInfo, IntPtr>(new global::EventBindings.DragHandlerClosures.DragWindowFinder(@this), this.@this.dragInfoCell.value);
        FSharpOption<global::Qualerel.TabDragInfo> opt = this.@this.dragInfoCell.value;
        if (opt != null)
        {
          FSharpOption<global::Qualerel.TabDragInfo> someInfo = opt;
          global::Qualerel.TabDragInfo info = someInfo.Value;
          global::Qualerel.Tab tab = info.tab;
          // Cleanup applies only when the tab is still in this strip. A tab that has already left
          // skips straight to finishing the hover.
          if (this.@this.ts.tabs.set.Contains(tab))
          {
            this.@this.ts.removeTab(tab);
            // The drag state is cleared right after the dragged tab leaves the strip and before
            // any window is removed or reported through takeBack.
            this.@this.dragInfoCell.set(null);
            IntPtr hwnd = tab.item;
            this.@this.group.removeWindow(hwnd, FSharpOption<bool>.Some(false));
            info.takeBack.Invoke(hwnd);
            global::Microsoft.FSharp.Collections.FSharpList<IntPtr> xs = info.otherHwnds;
            // Visits every handle in otherHwnds; an empty list runs no iterations.
            for (global::Microsoft.FSharp.Collections.FSharpList<IntPtr> tmp = xs.TailOrNull; tmp != null; xs = tmp, tmp = xs.TailOrNull)
            {
              IntPtr obj = xs.HeadOrDefault;
              global::Qualerel.Tab other = global::Qualerel.Tab.NewTab(obj);
              // Each handle is removed from the strip and from group independently, only where
              // present. takeBack is invoked for every handle either way.
              if (this.@this.ts.tabs.set.Contains(other))
              {
                this.@this.ts.removeTab(other);
              }
              if (this.@this.group.windows.set.Contains(obj))
              {
                this.@this.group.removeWindow(obj, FSharpOption<bool>.Some(false));
              }
              info.takeBack.Invoke(obj);
            }
            // The remainder is raised only for a drag started as an own block, and only if
            // topBefore was one of the dragged windows.
            if ((object)(this.@this.ownDragBlock) != null)
            {
              OptionModule.Iterate<IntPtr>(new global::EventBindings.DragHandlerClosures.DepartedWindowRaiser(@this), topBefore);
            }
          }
        }
        // Both cleanup paths reach this line, so hover is finished and the slide refreshed even
        // when nothing was removed.
        this.@this.finishDragHover(false);
        this.@this.updateTsSlide();
        return null;
      }
    }

    /// <summary>
    /// Maps a drag to the group's current top window, but only if that window belongs to the drag.
    /// Otherwise the result is None.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DragWindowFinder : FSharpFunc<global::Qualerel.TabDragInfo, FSharpOption<IntPtr>>
    {
      public global::Qualerel.TabStripDecorator @this;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DragWindowFinder(global::Qualerel.TabStripDecorator @this)
      {
        this.@this = @this;
      }

      public override FSharpOption<IntPtr> Invoke(global::Qualerel.TabDragInfo info)
      {
        global::Qualerel.Tab tab = info.tab;
        IntPtr pivot = tab.item;
        // Filter turns a Some top window into None unless PivotWindowFilter accepts it. It also
        // returns None when tryTopWindow is None.
        return OptionModule.Filter<IntPtr>(new global::EventBindings.DragHandlerClosures.PivotWindowFilter(info, pivot), this.@this.group.tryTopWindow);
      }
    }

    [global::System.Serializable]
    internal sealed class PivotWindowFilter : FSharpFunc<IntPtr, bool>
    {
      public global::Qualerel.TabDragInfo info;

      /// <summary>
      /// This is the dragged tab's own window handle.
      /// </summary>
      public IntPtr pivot;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PivotWindowFilter(global::Qualerel.TabDragInfo info, IntPtr pivot)
      {
        this.info = info;
        this.pivot = pivot;
      }

      /// <summary>The top window is one of the dragged windows.</summary>
      public override bool Invoke(IntPtr top)
      {
        return top == this.pivot || DragHandlerClosures.isMember<IntPtr>(top, this.info.otherHwnds);
      }
    }

    /// <summary>
    /// Takes the departed window handle and raises the group's current top window relative to it.
    /// Nothing happens when the group has no top window.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DepartedWindowRaiser : FSharpFunc<IntPtr, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DepartedWindowRaiser(global::Qualerel.TabStripDecorator @this)
      {
        this.@this = @this;
      }

      /// <summary>
      /// The handle is forwarded to RaiseRemainderWindow for each top window that tryTopWindow
      /// yields, which is at most one.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(IntPtr departed)
      {
        OptionModule.Iterate<IntPtr>(new global::EventBindings.DragHandlerClosures.RaiseRemainderWindow(@this, departed), this.@this.group.tryTopWindow);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class RaiseRemainderWindow : FSharpFunc<IntPtr, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator @this;

      public IntPtr departed;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RaiseRemainderWindow(global::Qualerel.TabStripDecorator @this, IntPtr departed)
      {
        this.@this = @this;
        this.departed = departed;
      }

      /// <summary>
      /// Raises front with the departed window as its second argument, tagged "source-remainder".
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(IntPtr front)
      {
        this.@this.group.raiseDragWindow(front, FSharpOption<IntPtr>.Some(@departed), null, FSharpOption<string>.Some("source-remainder"));
        return null;
      }
    }

    /// <summary>
    /// Finds the window whose edge lies under pt. The group's top window is the reference, and
    /// current is the handle already hovered.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HoverWindowLookup : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<IntPtr>>
    {
      public global::Qualerel.TabStripDecorator x;

      public global::Qualerel.Pt pt;

      public FSharpOption<IntPtr> current;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HoverWindowLookup(global::Qualerel.TabStripDecorator x, global::Qualerel.Pt pt, FSharpOption<IntPtr> current)
      {
        this.x = x;
        this.pt = pt;
        this.current = current;
      }

      public override FSharpOption<IntPtr> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // None when group has no top window.
        return OptionModule.Bind<IntPtr, IntPtr>(new global::EventBindings.DragHandlerClosures.EdgeHitTester(this.x, this.pt, this.current), this.x.group.tryTopWindow);
      }
    }

    /// <summary>
    /// Hit-tests pt against the edges around hwnd's bounds and returns the window assigned to the
    /// edge that was hit.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EdgeHitTester : FSharpFunc<IntPtr, FSharpOption<IntPtr>>
    {
      public global::Qualerel.TabStripDecorator x;

      public global::Qualerel.Pt pt;

      public FSharpOption<IntPtr> current;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EdgeHitTester(global::Qualerel.TabStripDecorator x, global::Qualerel.Pt pt, FSharpOption<IntPtr> current)
      {
        this.x = x;
        this.pt = pt;
        this.current = current;
      }

      public override FSharpOption<IntPtr> Invoke(IntPtr hwnd)
      {
        // Takes the reference window's screen rectangle, which gives the geometry for the edge
        // test below.
        global::Qualerel.Rect bounds = this.x.os.windowFromHwnd.Invoke(hwnd).bounds;
        FSharpFunc<IntPtr, FSharpOption<global::Qualerel.TabEdges.Edge>> edgeOfHwnd = new global::EventBindings.DragHandlerClosures.TabStripEdgeLookup(this.x.@this.contents.ts);
        // This scale is the DPI at the pointer divided by BaseDpi. Example: a point at twice
        // BaseDpi gives 2.0, which is passed to ownWindowEdgeAt.
        double dpiScale = global::Qualerel.DpiHelper.GetDpiForPoint(this.pt.x, this.pt.y) / global::Qualerel.Dpi.BaseDpi;
        global::Qualerel.TabEdges.Allowed allowed = this.x.@this.contents.ts.allowedEdges;
        int left = bounds.pos.x;
        int top = bounds.pos.y;
        int width = bounds.size.width;
        int height = bounds.size.height;
        int ptX = this.pt.x;
        int ptY = this.pt.y;
        FSharpOption<IntPtr> current = this.current;
        // The current handle is mapped to its edge through the strip, so ownWindowEdgeAt knows
        // which edge is already hovered. That edge is None when current is None or edgeOfHwnd has
        // no edge for it.
        FSharpOption<global::Qualerel.TabEdges.Edge> edge = global::Qualerel.TabEdges.ownWindowEdgeAt(dpiScale, allowed, left, top, width, height, ptX, ptY, OptionModule.Bind<IntPtr, global::Qualerel.TabEdges.Edge>(edgeOfHwnd, current));
        FSharpFunc<global::Qualerel.TabEdges.Edge, IntPtr> hwndOfEdge = new global::EventBindings.DragHandlerClosures.EdgeToHwndMapper(this.x.@this.contents.ts);
        // A hit edge is turned back into its window with hwndOf. No hit gives None.
        return OptionModule.Map<global::Qualerel.TabEdges.Edge, IntPtr>(hwndOfEdge, edge);
      }
    }

    /// <summary>
    /// This wrapper calls the captured strip's edgeOfHwnd.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabStripEdgeLookup : FSharpFunc<IntPtr, FSharpOption<global::Qualerel.TabEdges.Edge>>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Qualerel.TabStrip objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TabStripEdgeLookup(global::Qualerel.TabStrip objectArg)
      {
        this.objectArg = objectArg;
      }

      public override FSharpOption<global::Qualerel.TabEdges.Edge> Invoke(IntPtr hwnd)
      {
        return this.objectArg.edgeOfHwnd(hwnd);
      }
    }

    /// <summary>
    /// This wrapper calls the captured strip's hwndOf.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EdgeToHwndMapper : FSharpFunc<global::Qualerel.TabEdges.Edge, IntPtr>
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Qualerel.TabStrip objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EdgeToHwndMapper(global::Qualerel.TabStrip objectArg)
      {
        this.objectArg = objectArg;
      }

      public override IntPtr Invoke(global::Qualerel.TabEdges.Edge edge)
      {
        return this.objectArg.hwndOf(edge);
      }
    }

    /// <summary>
    /// Raises the dragged tab's window together with the other dragged windows. It acts only when
    /// valid returns true, data is Some TabDragInfo, and the tab is in the strip. Every other case
    /// returns unit without acting.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DragWindowRaiser : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator x;

      public FSharpOption<object> data;

      public FSharpFunc<Microsoft.FSharp.Core.Unit, bool> valid;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DragWindowRaiser(global::Qualerel.TabStripDecorator x, FSharpOption<object> data, FSharpFunc<Microsoft.FSharp.Core.Unit, bool> valid)
      {
        this.x = x;
        this.data = data;
        this.valid = valid;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // valid is checked first, so an invalid drag never inspects data.
        if (this.valid.Invoke((Microsoft.FSharp.Core.Unit)null))
        {
          if (data != null)
          {
            FSharpOption<object> someData = data;
            global::Qualerel.TabDragInfo info;
            // The as-cast yields null for any other payload type, and that payload is skipped.
            if ((info = (someData.Value as global::Qualerel.TabDragInfo)) != null)
            {
              if (this.x.@this.contents.ts.tabs.set.Contains(info.tab))
              {
                global::Qualerel.TabDragInfo dragInfo = info;
                global::Qualerel.Tab tab = dragInfo.tab;
                IntPtr hwnd = tab.item;
                // The other dragged windows are handed over as Some(otherHwnds) so they are raised along
                // with the tab's own window.
                this.x.group.raiseDragWindow(hwnd, null, FSharpOption<FSharpList<IntPtr>>.Some(dragInfo.otherHwnds), null);
                return null;
              }
            }
          }
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Hands over the pending hover-restore action and clears it in the same call. A second call
    /// returns None until pendingHoverRestore is set again.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PendingHoverTaker : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>>>
    {
      public global::Qualerel.TabStripDecorator Owner;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PendingHoverTaker(global::Qualerel.TabStripDecorator owner)
      {
        this.Owner = owner;
      }

      public override FSharpOption<FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The value is read before it is cleared, so the caller receives the action that was
        // stored.
        FSharpOption<FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> result = this.Owner.pendingHoverRestore;
        this.Owner.pendingHoverRestore = null;
        return result;
      }
    }

    /// <summary>
    /// Clears both foreignDragFront and pendingHoverRestore together. After this,
    /// RepairZorderAction does nothing and PendingHoverTaker returns None.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ClearForeignDrag : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator x;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ClearForeignDrag(global::Qualerel.TabStripDecorator x)
      {
        this.x = x;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        this.x.foreignDragFront = null;
        this.x.pendingHoverRestore = null;
        return null;
      }
    }

    /// <summary>
    /// Activates the dragged tab in the group, then marks each of the other dragged windows as
    /// selected. Any other payload, or a tab missing from the strip, does nothing.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabActivateDragGroup : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator x;

      public object data;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TabActivateDragGroup(global::Qualerel.TabStripDecorator x, object data)
      {
        this.x = x;
        this.data = data;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        global::Qualerel.TabDragInfo info;
        if ((info = (this.data as global::Qualerel.TabDragInfo)) != null)
        {
          if (this.x.@this.contents.ts.tabs.set.Contains(info.tab))
          {
            global::Qualerel.TabDragInfo dragInfo = info;
            global::Microsoft.FSharp.Core.FSharpFunc<IntPtr, Microsoft.FSharp.Core.Unit> raiseWindowOf = new global::EventBindings.DragHandlerClosures.SelectWindowIfPresent(this.x);
            global::Qualerel.Tab tab = dragInfo.tab;
            global::Microsoft.FSharp.Collections.FSharpList<IntPtr> others = dragInfo.otherHwnds;
            // The tab is activated before the other windows are selected.
            this.x.group.tabActivate(tab, false, FSharpOption<bool>.Some(true));
            // Handles no longer registered in group are skipped.
            global::Microsoft.FSharp.Collections.ListModule.Iterate<IntPtr>(raiseWindowOf, others);
            return null;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Sets hwnd as selected only while group.windows holds it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SelectWindowIfPresent : FSharpFunc<IntPtr, Microsoft.FSharp.Core.Unit>
    {
      public global::Qualerel.TabStripDecorator x;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SelectWindowIfPresent(global::Qualerel.TabStripDecorator x)
      {
        this.x = x;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(IntPtr hwnd)
      {
        if (this.x.group.windows.set.Contains(hwnd))
        {
          this.x.group.setSelected(hwnd, true);
          return null;
        }
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class OwnWindowDragSessionFactory : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpOption<global::Qualerel.IOwnWindowDragSession>>
    {
      public global::Qualerel.TabStripDecorator @this;

      public object data;

      public FSharpFunc<IntPtr, bool> registered;

      /// <summary>
      /// Returns None when exactly one edge is allowed, when data is not a TabDragInfo, or when group
      /// has no top window.
      /// </summary>
      public override FSharpOption<global::Qualerel.IOwnWindowDragSession> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        global::Qualerel.TabEdges.Allowed allowed = this.@this.ts.allowedEdges;
        // A session is built only when the number of allowed edges is not exactly one.
        if (!(allowed.edgeList.Length == 1))
        {
          if (this.data is global::Qualerel.TabDragInfo)
          {
            if ((object)(this.@this.group.tryTopWindow) != null)
            {
              global::Qualerel.TabDragInfo info = ((global::Qualerel.TabDragInfo)data);
              // topWindow is read only after tryTopWindow was checked to be Some.
              IntPtr pivot = this.@this.group.topWindow;
              // The pivot's bounds are held in a ref cell, so the session and PrepareSourceDrop
              // share one value that either can replace.
              FSharpRef<global::Qualerel.Rect> pivotBounds = new FSharpRef<global::Qualerel.Rect>(this.@this.os.windowFromHwnd.Invoke(pivot).bounds);
              // This is a snapshot of the strip's visual order taken before the drag changes
              // anything.
              global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab> visual = this.@this.ts.visualOrder.listValue;
              // The dragged tab comes first, then the windows in otherHwnds, with duplicates dropped.
              // Example: tab A with otherHwnds [B; A] gives [A; B].
              FSharpList<global::System.Tuple<IntPtr, int, int, global::Qualerel.OSWindowPlacement, global::Qualerel.Rect>> contributions = ListModule.Map<global::Qualerel.Tab, global::System.Tuple<IntPtr, int, int, global::Qualerel.OSWindowPlacement, global::Qualerel.Rect>>(new global::EventBindings.DragHandlerClosures.PlacementCapture(this.@this), ListModule.Distinct<global::Qualerel.Tab>(global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.Tab>.Cons(info.tabValue, ListModule.Map<IntPtr, global::Qualerel.Tab>(global::EventBindings.DragHandlerClosures.TabFromWindowMapper.Instance, info.otherHwnds))));
              // These two flags start false. They are shared by reference with the drop action,
              // PrepareSourceDrop and the session, so a change made by one is visible to the
              // others.
              FSharpRef<bool> groupShown = new FSharpRef<bool>(false);
              FSharpRef<bool> reentered = new FSharpRef<bool>(false);
              FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> drop = new global::EventBindings.DragHandlerClosures.MarkReturnedAndRun(info, groupShown);
              // Captures each tab's state in visual order before the drag. RestoreDragState gets
              // this snapshot to put the source strip back.
              FSharpList<global::System.Tuple<global::Qualerel.Tab, global::Qualerel.TabEdges.Edge, FSharpOption<global::Qualerel.TabAlign>, bool, FSharpOption<global::Qualerel.TabEdges.Edge>>> visualSet = ListModule.Map<global::Qualerel.Tab, global::System.Tuple<global::Qualerel.Tab, global::Qualerel.TabEdges.Edge, FSharpOption<global::Qualerel.TabAlign>, bool, FSharpOption<global::Qualerel.TabEdges.Edge>>>(new global::EventBindings.DragHandlerClosures.TabStateCapture(this.@this), visual);
              // The contiguous selected tabs around the dragged tab become ownDragBlock.
              // TabDropHandler re-lays out this block, and DragCancelAction checks it before
              // raising the remainder.
              FSharpList<global::Qualerel.Tab> block = this.@this.contiguousSelectedFromTab(info.tab);
              this.@this.ownDragBlock = FSharpOption<FSharpList<global::Qualerel.Tab>>.Some(block);
              if (block.Length > 1)
              {
                this.@this.ts.prepareEdgeDragBlock(block);
              }
              // This is installed before the session is returned. TabDropHandler invokes it when
              // the dragged tab re-enters from outside the strip.
              this.@this.restoreOwnRemainder = new global::EventBindings.DragHandlerClosures.RestoreDragState(this.@this, info, visual, visualSet, block);
              // grip and caught start as None. clearHit, PrepareSourceDrop and the session all
              // share these cells.
              FSharpRef<FSharpOption<global::Qualerel.IWindow>> grip = new FSharpRef<FSharpOption<global::Qualerel.IWindow>>(null);
              FSharpRef<FSharpOption<global::System.Tuple<IntPtr, bool, long>>> caught = new FSharpRef<FSharpOption<global::System.Tuple<IntPtr, bool, long>>>(null);
              FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> clearHit = new global::EventBindings.DragHandlerClosures.ClearHitAction(caught);
              FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> prepareSourceDrop = new global::EventBindings.DragHandlerClosures.PrepareSourceDrop(this.@this, info, pivotBounds, reentered, grip, caught);
              // A single session object receives every shared cell and snapshot built above.
              return FSharpOption<global::Qualerel.IOwnWindowDragSession>.Some(new global::EventBindings.DragHandlerClosures.OwnWindowDragSession(this.@this, registered, info, pivot, pivotBounds, visual, contributions, groupShown, reentered, drop, visualSet, grip, caught, clearHit, prepareSourceDrop));
            }
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Wraps a window handle as a Tab. It is used to turn otherHwnds into tabs when building
    /// contributions.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabFromWindowMapper : FSharpFunc<IntPtr, global::Qualerel.Tab>
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TabFromWindowMapper()
      {
      }

      public override global::Qualerel.Tab Invoke(IntPtr Item)
      {
        return global::Qualerel.Tab.NewTab(Item);
      }

      internal static readonly DragHandlerClosures.TabFromWindowMapper Instance = new global::EventBindings.DragHandlerClosures.TabFromWindowMapper();
    }
  }
}
