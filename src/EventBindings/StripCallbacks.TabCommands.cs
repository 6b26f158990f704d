/*
 * Holds the small function objects a window group's tab strip uses as callbacks, each deriving
 * from FSharpFunc and storing what it needs in public fields. DesktopShownHandler does most of the
 * work. It builds a strip view that only has this group's windows and compares it with the last
 * applied one. It then rearranges taskbar ordering, and it refreshes dimming, visibility, caption
 * drag targets and z-order only when something has actually changed. The other classes are
 * predicates, selectors and actions over window handles and tabs. They read or write state on the
 * captured WindowGroup, push pin and alignment settings to the IProgram service, or schedule later
 * work.
 */
namespace EventBindings
{
  using Microsoft.FSharp.Core;

  internal static partial class StripCallbacks
  {
    internal sealed partial class DesktopShownHandler : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      /// <summary>
      /// Reads the captured view, shown flag and owning group. Several comparisons read group
      /// fields before the same call overwrites them (appliedStripView, stripView, desktopShown),
      /// so these steps must stay in this order.
      /// </summary>
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The presence map is filtered down to handles that are currently in the group's windows
        // set. Desktop and tick are copied unchanged, so two passes with the same desktop and the
        // same member presences produce equal views.
        Qualerel.VirtualDesktopGroups.StripView stripView = new Qualerel.VirtualDesktopGroups.StripView(this.view.desktopValue, Microsoft.FSharp.Collections.MapModule.Filter<global::System.IntPtr, Qualerel.VirtualDesktopGroups.Presence>(new StripCallbacks.WindowMembershipFilter(this.@this), this.view.presenceValue), this.view.tickValue);
        // If appliedStripView is None, Exists returns false, so the first pass never counts as
        // already applied. Otherwise sameStripView compares both the shown flags and the views.
        bool alreadyApplied = Microsoft.FSharp.Core.OptionModule.Exists<global::System.Tuple<bool, Qualerel.VirtualDesktopGroups.StripView>>(new StripCallbacks.SameStripViewPredicate(this.shown, stripView), this.@this.appliedStripView);
        // This is recorded only after the comparison above. Storing it first would make every pass
        // compare the new view with itself.
        this.@this.appliedStripView = FSharpOption<global::System.Tuple<bool, Qualerel.VirtualDesktopGroups.StripView>>.Some(new global::System.Tuple<bool, Qualerel.VirtualDesktopGroups.StripView>(this.shown, stripView));
        // Compares the desktop Guid options structurally: None against None counts as unchanged,
        // and Some against None counts as changed. It must run before stripView is replaced
        // further down.
        bool stripChanged = !Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<global::System.Guid>>(this.@this.stripView.desktopValue, stripView.desktopValue);
        // True only on a hidden-to-shown transition, because desktopShown still holds the previous
        // state here. A pass that is shown and was already shown gives false.
        bool becameShown = this.shown && !this.@this.desktopShown;
        if (stripChanged)
        {
          // Sets a deadline 1500 ms past the current stripClock reading. For example, a clock at
          // 10000 gives stripSwitchUntil 11500.
          this.@this.stripSwitchUntil = this.@this.stripClock.ElapsedMilliseconds + 1500L;
        }

        this.@this.stripView = stripView;
        // Any taskbar order in progress is cancelled when the strip moves to another desktop or
        // the group is being hidden. A pass that stays shown on the same desktop leaves it
        // running.
        if (this.@this.taskbarOrderEnabled && (stripChanged || !this.shown))
        {
          // Whatever cancelTaskbarOrder does to taskbarOrderCompleted is undone: the value from
          // before the call is put back, so the record of the last completed order survives the
          // cancel.
          FSharpOption<global::System.Tuple<global::System.IntPtr, Microsoft.FSharp.Collections.FSharpSet<global::System.IntPtr>>> completed = this.@this.taskbarOrderCompleted;
          this.@this.cancelTaskbarOrder();
          this.@this.taskbarOrderCompleted = completed;
        }

        this.@this.desktopShown = this.shown;
        // Runs after desktopShown has been updated. A new order is requested only while shown, and
        // only if the strip changed or the group has just become visible.
        if (this.@this.taskbarOrderEnabled && this.shown && (stripChanged || becameShown))
        {
          FSharpFunc<global::System.IntPtr, Microsoft.FSharp.Core.Unit> requestOrder = new StripCallbacks.TaskbarOrderRequester(this.@this);
          FSharpOption<global::System.IntPtr> front;
          // A minimized group prefers the remembered front window over the z-order head. A group
          // that is not minimized always uses the z-order head.
          if (this.@this.stripGroupMinimized)
          {
            // Drops the remembered front if that handle is no longer in the group's windows set,
            // so a closed or removed window is never requested.
            FSharpOption<global::System.IntPtr> rememberedFront = Microsoft.FSharp.Core.OptionModule.Filter<global::System.IntPtr>(new StripCallbacks.SetMembershipPredicate2(this.@this.windows), this.@this.taskbarOrderFront);
            // OrElse returns rememberedFront when it is Some and falls back to the z-order head
            // otherwise. If both are None, front is None.
            front = Microsoft.FSharp.Core.OptionModule.OrElse<global::System.IntPtr>(this.@this.zorderCell.value.tryHead, rememberedFront);
          }
          else
          {
            front = this.@this.zorderCell.value.tryHead;
          }

          // Nothing is requested when front is None. Otherwise TaskbarOrderRequester calls
          // requestTaskbarOrder with the handle and true.
          Microsoft.FSharp.Core.OptionModule.Iterate<global::System.IntPtr>(requestOrder, front);
        }

        // The notice tick is updated even when the pass ends early below.
        this.@this.ts.desktopNoticeTick = stripView.tickValue;
        // finishStripPreview is called on every pass, before the early-exit test, because its
        // result is one of the inputs to that test.
        bool previewFinished = this.@this.finishStripPreview();
        // Skips the refresh when the same shown state and view were already applied, no preview
        // finished and no strip switch is active. The taskbar order and tick updates above have
        // still been done.
        if (alreadyApplied && !previewFinished && !this.@this.stripSwitchActive)
        {
          return null;
        }

        // The refresh sequence starts here. Visibility, foreground and tab visibility are updated
        // before caption drag targets are synced, the change event fires and z-order is repaired.
        this.@this.updateDimmedTabs(this.shown);
        // The cell stores the inverse of shown, so it is true while the group's desktop is hidden.
        this.@this.desktopHiddenCell.@set(!this.shown);
        this.@this.updateIsVisible();
        // The group's foreground handle is refreshed from the OS before ts.foreground is assigned
        // from foregroundTab.
        this.@this.foreground = this.@this.os.foreground.hwnd;
        this.@this.ts.foreground = this.@this.foregroundTab;
        this.@this.updateTabVisibility();
        this.@this.syncCaptionDragTargets();
        // The event carries unit, which is passed as null.
        this.@this.desktopChangedEvent.Trigger(null);
        // The fixed reason string "desktop-pass" is passed to repairStripZorder.
        this.@this.repairStripZorder("desktop-pass");
        return null;
      }
    }

    /// <summary>
    /// Used as the Map.filter predicate in DesktopShownHandler. It keeps a presence entry only when
    /// its handle belongs to the group and ignores the presence value itself.
    /// </summary>
    [global::System.Serializable]
    internal sealed class WindowMembershipFilter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::System.IntPtr, Qualerel.VirtualDesktopGroups.Presence, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal WindowMembershipFilter(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override bool Invoke(global::System.IntPtr h, Qualerel.VirtualDesktopGroups.Presence _arg6)
      {
        // Reads the group's windows on each call rather than keeping a copy, so it reflects the
        // membership at the moment of filtering.
        Qualerel.Set2<global::System.IntPtr> windows = this.@this.windows;
        return windows.@set.Contains(h);
      }
    }

    /// <summary>
    /// Tests an applied (shown, view) tuple against the shown flag and view captured at
    /// construction, using sameStripView.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SameStripViewPredicate : FSharpFunc<global::System.Tuple<bool, Qualerel.VirtualDesktopGroups.StripView>, bool>
    {
      public bool shown;

      public Qualerel.VirtualDesktopGroups.StripView view;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal SameStripViewPredicate(bool shown, Qualerel.VirtualDesktopGroups.StripView view)
      {
        this.shown = shown;
        this.view = view;
      }

      public override bool Invoke(global::System.Tuple<bool, Qualerel.VirtualDesktopGroups.StripView> tupledArg)
      {
        bool otherShown = tupledArg.Item1;
        Qualerel.VirtualDesktopGroups.StripView otherView = tupledArg.Item2;
        return Qualerel.VirtualDesktopGroups.sameStripView<bool>(this.shown, otherShown, this.view, otherView);
      }
    }

    /// <summary>
    /// Captures one Set2 instance when it is constructed and tests membership against that
    /// instance. DesktopShownHandler passes in the group's windows at the moment it builds the
    /// filter.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SetMembershipPredicate2 : FSharpFunc<global::System.IntPtr, bool>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Qualerel.Set2<global::System.IntPtr> objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal SetMembershipPredicate2(Qualerel.Set2<global::System.IntPtr> objectArg)
      {
        this.objectArg = objectArg;
      }

      public override bool Invoke(global::System.IntPtr item)
      {
        return this.objectArg.@set.Contains(item);
      }
    }

    /// <summary>
    /// Requests taskbar ordering for a given handle, always passing true as the second argument.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TaskbarOrderRequester : FSharpFunc<global::System.IntPtr, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TaskbarOrderRequester(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr hwnd)
      {
        this.@this.requestTaskbarOrder(hwnd, true);
        return null;
      }
    }

    /// <summary>
    /// Maps a (handle, WindowRead) pair to the read's presence and ignores the handle, which is the
    /// two-argument shape a map over keyed entries needs.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PresenceSelector : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::System.IntPtr, Qualerel.VirtualDesktopGroups.WindowRead, Qualerel.VirtualDesktopGroups.Presence>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal PresenceSelector()
      {
      }

      public override Qualerel.VirtualDesktopGroups.Presence Invoke(global::System.IntPtr _arg7, Qualerel.VirtualDesktopGroups.WindowRead r)
      {
        return r.presenceValue;
      }

      /// <summary>
      /// The selector holds no state, so one shared instance serves every use.
      /// </summary>
      internal static readonly StripCallbacks.PresenceSelector Instance = new StripCallbacks.PresenceSelector();
    }

    /// <summary>
    /// Captures the group and a reason string, then runs the z-order repair sequence when invoked.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RepairZorderAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      public string reason;

      [System.Diagnostics.DebuggerNonUserCode]
      internal RepairZorderAction(Qualerel.WindowGroup @this, string reason)
      {
        this.@this = @this;
        this.reason = reason;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // finishStripPreview runs first because its result decides whether ts.foreground is
        // refreshed below.
        bool previewFinished = this.@this.finishStripPreview();
        // The current z-order is saved before dimming, visibility and repair run.
        this.@this.saveZorder();
        // Dimming uses the group's current desktopShown flag, not a value captured at
        // construction.
        this.@this.updateDimmedTabs(this.@this.desktopShown);
        this.@this.updateIsVisible();
        // Unlike DesktopShownHandler, which always reassigns ts.foreground, this path updates it
        // only when a strip preview has just finished.
        if (previewFinished)
        {
          this.@this.ts.foreground = this.@this.foregroundTab;
        }

        this.@this.updateTabVisibility();
        // The reason captured at construction is passed to repairStripZorder.
        this.@this.repairStripZorder(this.reason);
        return null;
      }
    }

    /// <summary>
    /// Projects a tab to its window handle. TabItemSelectorAlt and TabItemSelectorThird below do
    /// the same.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabItemSelector : FSharpFunc<Qualerel.Tab, global::System.IntPtr>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal TabItemSelector()
      {
      }

      public override global::System.IntPtr Invoke(Qualerel.Tab _arg8)
      {
        return _arg8.item;
      }

      internal static readonly StripCallbacks.TabItemSelector Instance = new StripCallbacks.TabItemSelector();
    }

    /// <summary>
    /// Returns the tab band for an edge by delegating to the TabStrip captured at construction.
    /// BandOfEdgeSelectorAlt behaves identically.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BandOfEdgeSelector : FSharpFunc<Qualerel.TabEdges.Edge, Qualerel.List2<Qualerel.Tab>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Qualerel.TabStrip objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal BandOfEdgeSelector(Qualerel.TabStrip objectArg)
      {
        this.objectArg = objectArg;
      }

      public override Qualerel.List2<Qualerel.Tab> Invoke(Qualerel.TabEdges.Edge edge)
      {
        return this.objectArg.bandOf(edge);
      }
    }

    /// <summary>
    /// Pins each tab's window through the IProgram service, which is looked up again on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PinWindowAction : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal PinWindowAction()
      {
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg9)
      {
        global::System.IntPtr value = _arg9.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(value, true);
        return null;
      }

      internal static readonly StripCallbacks.PinWindowAction Instance = new StripCallbacks.PinWindowAction();
    }

    [global::System.Serializable]
    internal sealed class BandOfEdgeSelectorAlt : FSharpFunc<Qualerel.TabEdges.Edge, Qualerel.List2<Qualerel.Tab>>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public Qualerel.TabStrip objectArg;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal BandOfEdgeSelectorAlt(Qualerel.TabStrip objectArg)
      {
        this.objectArg = objectArg;
      }

      public override Qualerel.List2<Qualerel.Tab> Invoke(Qualerel.TabEdges.Edge edge)
      {
        return this.objectArg.bandOf(edge);
      }
    }

    /// <summary>
    /// The counterpart of PinWindowAction: it passes false to setWindowPinned for the tab's window.
    /// </summary>
    [global::System.Serializable]
    internal sealed class UnpinWindowAction : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal UnpinWindowAction()
      {
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg10)
      {
        global::System.IntPtr value = _arg10.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(value, false);
        return null;
      }

      internal static readonly StripCallbacks.UnpinWindowAction Instance = new StripCallbacks.UnpinWindowAction();
    }

    /// <summary>
    /// Wraps a window handle in a new Tab case.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NewTabFactory : FSharpFunc<global::System.IntPtr, Qualerel.Tab>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal NewTabFactory()
      {
      }

      public override Qualerel.Tab Invoke(global::System.IntPtr Item)
      {
        return Qualerel.Tab.NewTab(Item);
      }

      internal static readonly StripCallbacks.NewTabFactory Instance = new StripCallbacks.NewTabFactory();
    }

    /// <summary>
    /// True only for the captured handle. ActiveWindowPredicate and TargetWindowPredicate below
    /// test the same kind of equality.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HwndEqualityPredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public global::System.IntPtr hwnd;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal HwndEqualityPredicate(global::System.IntPtr hwnd)
      {
        this.hwnd = hwnd;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return h == this.hwnd;
      }
    }

    [global::System.Serializable]
    internal sealed class TabItemSelectorAlt : FSharpFunc<Qualerel.Tab, global::System.IntPtr>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal TabItemSelectorAlt()
      {
      }

      public override global::System.IntPtr Invoke(Qualerel.Tab _arg11)
      {
        return _arg11.item;
      }

      internal static readonly StripCallbacks.TabItemSelectorAlt Instance = new StripCallbacks.TabItemSelectorAlt();
    }

    [global::System.Serializable]
    internal sealed class ActiveWindowPredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public global::System.IntPtr active;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal ActiveWindowPredicate(global::System.IntPtr active)
      {
        this.active = active;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return h == this.active;
      }
    }

    [global::System.Serializable]
    internal sealed class TargetWindowPredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public global::System.IntPtr targetHwnd;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal TargetWindowPredicate(global::System.IntPtr targetHwnd)
      {
        this.targetHwnd = targetHwnd;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return h == this.targetHwnd;
      }
    }

    /// <summary>
    /// Pairs an index with a handle, the two-argument shape an indexed map takes.
    /// IndexRangePredicate and IndexHandlePairSelector work on pairs of this shape.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IndexHandlePairFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::System.IntPtr, global::System.Tuple<int, global::System.IntPtr>>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IndexHandlePairFactory()
      {
      }

      public override global::System.Tuple<int, global::System.IntPtr> Invoke(int i, global::System.IntPtr h)
      {
        return new global::System.Tuple<int, global::System.IntPtr>(i, h);
      }

      internal static readonly StripCallbacks.IndexHandlePairFactory Instance = new StripCallbacks.IndexHandlePairFactory();
    }

    /// <summary>
    /// Inclusive at both ends: with lo 2 and hi 4, indices 2, 3 and 4 pass. When lo is greater than
    /// hi, nothing passes.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IndexRangePredicate : FSharpFunc<global::System.Tuple<int, global::System.IntPtr>, bool>
    {
      public int lo;

      public int hi;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IndexRangePredicate(int lo, int hi)
      {
        this.lo = lo;
        this.hi = hi;
      }

      public override bool Invoke(global::System.Tuple<int, global::System.IntPtr> tupledArg)
      {
        int index = tupledArg.Item1;
        return index >= this.lo && index <= this.hi;
      }
    }

    /// <summary>
    /// Drops the index from an (index, handle) pair and keeps only the handle.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IndexHandlePairSelector : FSharpFunc<global::System.Tuple<int, global::System.IntPtr>, global::System.IntPtr>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal IndexHandlePairSelector()
      {
      }

      public override global::System.IntPtr Invoke(global::System.Tuple<int, global::System.IntPtr> tupledArg)
      {
        return tupledArg.Item2;
      }

      internal static readonly StripCallbacks.IndexHandlePairSelector Instance = new StripCallbacks.IndexHandlePairSelector();
    }

    /// <summary>
    /// Returns true for every handle except the captured active one, so used as a filter it removes
    /// the active handle.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ActiveHandlePredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public global::System.IntPtr active;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal ActiveHandlePredicate(global::System.IntPtr active)
      {
        this.active = active;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return h != this.active;
      }
    }

    [global::System.Serializable]
    internal sealed class TabItemSelectorThird : FSharpFunc<Qualerel.Tab, global::System.IntPtr>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal TabItemSelectorThird()
      {
      }

      public override global::System.IntPtr Invoke(Qualerel.Tab _arg13)
      {
        return _arg13.item;
      }

      internal static readonly StripCallbacks.TabItemSelectorThird Instance = new StripCallbacks.TabItemSelectorThird();
    }

    /// <summary>
    /// A handle passes if it is in the selected set or is the active handle. The active handle
    /// passes even when it is not selected.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SelectedActivePredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public Qualerel.Set2<global::System.IntPtr> selected;

      public global::System.IntPtr active;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal SelectedActivePredicate(Qualerel.Set2<global::System.IntPtr> selected, global::System.IntPtr active)
      {
        this.selected = selected;
        this.active = active;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return this.selected.@set.Contains(h) || h == this.active;
      }
    }

    /// <summary>
    /// Copies the tab strip's pin state for a tab's window to IProgram. The state is looked up on a
    /// fresh Tab built from the handle. The Alt, Third and Fourth variants below do exactly the
    /// same thing.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PinStateSyncAction : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PinStateSyncAction(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg14)
      {
        global::System.IntPtr item = _arg14.item;
        // The pin state is read from the group's ts at call time, so it reflects the strip as it
        // is when the action runs.
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(item, this.@this.ts.isPinned(Qualerel.Tab.NewTab(item)));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class PinStateSyncActionAlt : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PinStateSyncActionAlt(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg15)
      {
        global::System.IntPtr item = _arg15.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(item, this.@this.ts.isPinned(Qualerel.Tab.NewTab(item)));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class PinStateSyncActionThird : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PinStateSyncActionThird(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg16)
      {
        global::System.IntPtr item = _arg16.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(item, this.@this.ts.isPinned(Qualerel.Tab.NewTab(item)));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class PinStateSyncActionFourth : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PinStateSyncActionFourth(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg17)
      {
        global::System.IntPtr item = _arg17.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowPinned(item, this.@this.ts.isPinned(Qualerel.Tab.NewTab(item)));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class NewTabFactoryAlt : FSharpFunc<global::System.IntPtr, Qualerel.Tab>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal NewTabFactoryAlt()
      {
      }

      public override Qualerel.Tab Invoke(global::System.IntPtr Item)
      {
        return Qualerel.Tab.NewTab(Item);
      }

      internal static readonly StripCallbacks.NewTabFactoryAlt Instance = new StripCallbacks.NewTabFactoryAlt();
    }

    /// <summary>
    /// Gives every handle the same alignment captured at construction, always wrapped in Some.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AlignmentSetAction : FSharpFunc<global::System.IntPtr, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.TabAlign alignment;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal AlignmentSetAction(Qualerel.TabAlign alignment)
      {
        this.alignment = alignment;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr h)
      {
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowAlignment(h, FSharpOption<Qualerel.TabAlign>.Some(this.alignment));
        return null;
      }
    }

    /// <summary>
    /// Copies each tab's own alignment from the group's ts to IProgram, always as Some.
    /// TabAlignSyncActionAlt is identical.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TabAlignSyncAction : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TabAlignSyncAction(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg18)
      {
        global::System.IntPtr item = _arg18.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowAlignment(item, FSharpOption<Qualerel.TabAlign>.Some(this.@this.ts.getTabAlign(Qualerel.Tab.NewTab(item))));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class TabAlignSyncActionAlt : FSharpFunc<Qualerel.Tab, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal TabAlignSyncActionAlt(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Qualerel.Tab _arg19)
      {
        global::System.IntPtr item = _arg19.item;
        Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().setWindowAlignment(item, FSharpOption<Qualerel.TabAlign>.Some(this.@this.ts.getTabAlign(Qualerel.Tab.NewTab(item))));
        return null;
      }
    }

    /// <summary>
    /// Registers a handle as a caption drag target under the captured owner.
    /// CaptionDragRemoveAction removes it using the same owner key.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CaptionDragAddAction : FSharpFunc<global::System.IntPtr, Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public object owner;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal CaptionDragAddAction(object owner)
      {
        this.owner = owner;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr hwnd)
      {
        Qualerel.CaptionDragTargets.@add<object>(this.owner, hwnd);
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class CaptionDragRemoveAction : FSharpFunc<global::System.IntPtr, Microsoft.FSharp.Core.Unit>
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public object owner;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal CaptionDragRemoveAction(object owner)
      {
        this.owner = owner;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(global::System.IntPtr hwnd)
      {
        Qualerel.CaptionDragTargets.@remove<object>(this.owner, hwnd);
        return null;
      }
    }

    /// <summary>
    /// Keeps the rectangle and drops the placement from a (Rect, OSWindowPlacement) pair.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RectSelector : FSharpFunc<global::System.Tuple<Qualerel.Rect, Qualerel.OSWindowPlacement>, Qualerel.Rect>
    {
      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal RectSelector()
      {
      }

      public override Qualerel.Rect Invoke(global::System.Tuple<Qualerel.Rect, Qualerel.OSWindowPlacement> tupledArg)
      {
        return tupledArg.Item1;
      }

      internal static readonly StripCallbacks.RectSelector Instance = new StripCallbacks.RectSelector();
    }

    /// <summary>
    /// Asks the group whether the handle is minimized at each call and negates the answer.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NotMinimizedPredicate : FSharpFunc<global::System.IntPtr, bool>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal NotMinimizedPredicate(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override bool Invoke(global::System.IntPtr x)
      {
        return !this.@this.isMinimized(x);
      }
    }

    /// <summary>
    /// True for every handle except the captured one.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HwndPredicate2 : FSharpFunc<global::System.IntPtr, bool>
    {
      public global::System.IntPtr hwnd;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal HwndPredicate2(global::System.IntPtr hwnd)
      {
        this.hwnd = hwnd;
      }

      public override bool Invoke(global::System.IntPtr h)
      {
        return h != this.hwnd;
      }
    }

    /// <summary>
    /// Decides whether a scheduled background move for a window should still go ahead, using the
    /// group, handle, window and ticket captured when the move was scheduled.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LiveWindowPredicate : FSharpFunc<Microsoft.FSharp.Core.Unit, bool>
    {
      public Qualerel.WindowGroup @this;

      public global::System.IntPtr hwnd;

      public Qualerel.Window window;

      /// <summary>
      /// Passed to isLatestBackgroundMove together with the handle, to decide whether this
      /// scheduled move is the current one.
      /// </summary>
      public long ticket;

      [System.Diagnostics.DebuggerNonUserCode]
      internal LiveWindowPredicate(Qualerel.WindowGroup @this, global::System.IntPtr hwnd, Qualerel.Window window, long ticket)
      {
        this.@this = @this;
        this.hwnd = hwnd;
        this.window = window;
        this.ticket = ticket;
      }

      public override bool Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // No other condition is checked unless isLatestBackgroundMove accepts this handle and ticket. Otherwise the
        // result is false.
        if (StripCallbacks.isLatestBackgroundMove(this.@this, this.hwnd, this.ticket, null))
        {
          Qualerel.Set2<global::System.IntPtr> windows = this.@this.windows;
          // Every condition must hold: the handle is still a member and still the same window, the
          // desktop is shown, the group is not in a move/size, and the window is neither
          // minimized, maximized nor being moved or sized. The && chain stops at the first one
          // that fails.
          if (windows.@set.Contains(this.hwnd) && this.@this.isSameWindow(this.hwnd) && this.@this.desktopShown && !this.@this.inMoveSize.value && !this.window.isMinimized && !this.window.isMaximized && !this.window.isInMoveSize)
          {
            // Even after every check above passes, the result is false if the handle appears in
            // the shared Live set.
            return !Qualerel.VirtualDesktopGroups.Live.shared().Contains(this.hwnd);
          }
        }

        return false;
      }
    }

    [global::System.Serializable]
    internal sealed class PendingBackgroundMoveAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      public global::System.IntPtr hwnd;

      /// <summary>
      /// Compared by isLatestBackgroundMove along with the handle before the pending entry is
      /// touched.
      /// </summary>
      public long ticket;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PendingBackgroundMoveAction(Qualerel.WindowGroup @this, global::System.IntPtr hwnd, long ticket)
      {
        this.@this = @this;
        this.hwnd = hwnd;
        this.ticket = ticket;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The pending entry is removed only when isLatestBackgroundMove accepts the ticket. Otherwise it stays in
        // pendingBackgroundMoves.
        if (StripCallbacks.isLatestBackgroundMove(this.@this, this.hwnd, this.ticket, null))
        {
          bool removed = this.@this.pendingBackgroundMoves.Remove(this.hwnd);
        }

        return null;
      }
    }

    /// <summary>
    /// Given a delay and a function, schedules a cancelable post-back. After the delay, the
    /// function is handed to the group's invokeAsync instead of being run inside the posted
    /// callback.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DelayedPostBackFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      [System.Diagnostics.DebuggerNonUserCode]
      internal DelayedPostBackFactory(Qualerel.WindowGroup @this)
      {
        this.@this = @this;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(int delay, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> f)
      {
        // The post-back runs InvokeAsyncAction, which in turn calls invokeAsync, so the work
        // passes through two steps before f runs.
        global::System.IDisposable disposable = Qualerel.ThreadHelper.cancelablePostBack(delay, new StripCallbacks.InvokeAsyncAction(this.@this, f));
        return null;
      }
    }

    [global::System.Serializable]
    internal sealed class InvokeAsyncAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Action;

      [System.Diagnostics.DebuggerNonUserCode]
      internal InvokeAsyncAction(Qualerel.WindowGroup @this, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> Action)
      {
        this.@this = @this;
        this.Action = Action;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        this.@this.invokeAsync(this.Action);
        return null;
      }
    }

    /// <summary>
    /// Queries the window's DPI on each call instead of caching it, so a window moved to another
    /// monitor reports its current value.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DpiQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, uint>
    {
      public global::System.IntPtr hwnd;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal DpiQuery(global::System.IntPtr hwnd)
      {
        this.hwnd = hwnd;
      }

      public override uint Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        return Qualerel.NativeWindowApi.GetDpiForWindow(this.hwnd);
      }
    }

    /// <summary>
    /// Returns the stopwatch's elapsed milliseconds at the moment of each call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ElapsedMillisecondsQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, long>
    {
      public global::System.Diagnostics.Stopwatch watch;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal ElapsedMillisecondsQuery(global::System.Diagnostics.Stopwatch watch)
      {
        this.watch = watch;
      }

      public override long Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        return this.watch.ElapsedMilliseconds;
      }
    }

    /// <summary>
    /// Clears the pending shared-placement entry for the handle, then moves the window to the
    /// captured position only, using bounds.pos.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SharedPlacementMoveAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      public global::System.IntPtr hwnd;

      public Qualerel.Rect bounds;

      public Qualerel.Window window;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SharedPlacementMoveAction(Qualerel.WindowGroup @this, global::System.IntPtr hwnd, Qualerel.Rect bounds, Qualerel.Window window)
      {
        this.@this = @this;
        this.hwnd = hwnd;
        this.bounds = bounds;
        this.window = window;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        // The entry is removed before the asynchronous move starts, so the pending record is gone
        // by the time the move is issued.
        bool removed = this.@this.sharedPlacementWrites.Remove(this.hwnd);
        this.window.setPositionOnlyAsync(this.bounds.pos.x, this.bounds.pos.y);
        return null;
      }
    }

    /// <summary>
    /// Like SharedPlacementMoveAction, but passes the whole bounds rectangle to moveAsync instead
    /// of only its position.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SharedPlacementWriteAction : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
    {
      public Qualerel.WindowGroup @this;

      public global::System.IntPtr hwnd;

      public Qualerel.Rect bounds;

      public Qualerel.Window window;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SharedPlacementWriteAction(Qualerel.WindowGroup @this, global::System.IntPtr hwnd, Qualerel.Rect bounds, Qualerel.Window window)
      {
        this.@this = @this;
        this.hwnd = hwnd;
        this.bounds = bounds;
        this.window = window;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
      {
        bool removed = this.@this.sharedPlacementWrites.Remove(this.hwnd);
        this.window.moveAsync(this.bounds);
        return null;
      }
    }

    /// <summary>
    /// Reads the sticky frame margin for the captured sample at the DPI it is given, returning four
    /// integers.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StickyMarginReader : FSharpFunc<int, global::System.Tuple<int, int, int, int>>
    {
      public Qualerel.WindowFrameMargin.Sticky sample;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal StickyMarginReader(Qualerel.WindowFrameMargin.Sticky sample)
      {
        this.sample = sample;
      }

      public override global::System.Tuple<int, int, int, int> Invoke(int dpi)
      {
        return Qualerel.WindowFrameMargin.readSticky(dpi, this.sample);
      }
    }

    [global::System.Serializable]
    internal sealed partial class StickyMarginInsetsReader : FSharpFunc<int, global::System.Tuple<int, int, int, int>>
    {
      /// <summary>
      /// Holds the sticky sample, the insets and two separate DPI values, one for the window and
      /// one for its monitor.
      /// </summary>
      public Qualerel.WindowFrameMargin.Sticky sample;

      public Qualerel.FramelessWindow.Insets insets;

      public int windowDpi;

      public int monitorDpi;

      [global::System.Diagnostics.DebuggerNonUserCode()]
      internal StickyMarginInsetsReader(Qualerel.WindowFrameMargin.Sticky sample, Qualerel.FramelessWindow.Insets insets, int windowDpi, int monitorDpi)
      {
        this.sample = sample;
        this.insets = insets;
        this.windowDpi = windowDpi;
        this.monitorDpi = monitorDpi;
      }
    }
  }

}
