/*
 * Keeps the static state shared by every tab-strip decorator and the helpers that read and change
 * it. The static constructor builds three seven-entry tab colour lists and a combined list, then
 * fills the decorator's static registries and settings while raising `initStage` step by step.
 * Each helper that touches a registry first checks `initStage` against the stage at which that
 * registry is assigned and calls `FailStaticInit` if it is too low, so none of them may run before
 * the constructor finishes. The registries `decorators`, `straddlingGroups` and `groupInfos` are
 * all keyed by a window group's handle. The other helpers scan lists, check window handles and
 * z-order, copy group infos out, and build the snap context menu.
 */
using System;

namespace EventBindings {
internal static partial class TabStripHelpers {
  /// <summary>
  /// Seven fill-style colour definitions, built by nesting `Cons` calls so that the red entry comes
  /// first and the pink entry last.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] 
  internal static readonly Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef> FillTabColors;
  /// <summary>
  /// Seven underline-style definitions, in the same colour order as the fill list.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] 
  internal static readonly Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef> UnderlineTabColors;
  /// <summary>
  /// Seven border-style definitions, in the same colour order as the other two lists.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] 
  internal static readonly Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef> BorderTabColors;
  /// <summary>
  /// Holds the 21 definitions from `TabColorDefs` joined in the order fill, underline, border.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] 
  internal static readonly Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef> AllTabColors;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] 
  internal static int ColorIndex;
  /// <summary>
  /// Runs once, before any static member here is used, and sets every shared field in a fixed
  /// order. `initStage` is raised after each step, so a helper that checks for stage 3, 7 or 10 can
  /// tell whether the field it needs has been assigned yet.
  /// </summary>
  static TabStripHelpers() {
    // The F# list is built from the inside out: `Empty` is consed onto pink first, and red ends up
    // at the head. Index 0 is therefore red and index 6 is pink.
    FillTabColors = Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorRed", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorBlue", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorGreen", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorYellow", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPurple", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorOrange", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPink", Qualerel.TabColorType.Fill), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Empty)))))));
    UnderlineTabColors = Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorRedUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorBlueUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorGreenUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorYellowUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPurpleUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorOrangeUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPinkUnderline", Qualerel.TabColorType.Underline), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Empty)))))));
    BorderTabColors = Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorRedBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorBlueBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorGreenBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorYellowBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPurpleBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorOrangeBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Cons(new Qualerel.TabColorDef(Qualerel.TabColorDefs.c(""), "TabColorPinkBorder", Qualerel.TabColorType.Border), Microsoft.FSharp.Collections.FSharpList<Qualerel.TabColorDef>.Empty)))))));
    // `op_Append` copies its left list and shares its right one. The inner append joins underline
    // with border, and the outer one puts the fill entries in front, which yields 7 + 7 + 7 = 21
    // entries.
    AllTabColors = Microsoft.FSharp.Core.Operators.op_Append<Qualerel.TabColorDef>(Qualerel.TabColorDefs.fillDefs, Microsoft.FSharp.Core.Operators.op_Append<Qualerel.TabColorDef>(Qualerel.TabColorDefs.underlineDefs, Qualerel.TabColorDefs.borderDefs));
    // Stage 3 comes right after this assignment. `RegisterDecorator`, `FindOtherDecorator`,
    // `IsGroupDesktopShown` and `FindValidDecorator` all check for at least 3, because this
    // dictionary is all they need.
    Qualerel.TabStripDecorator.decorators = new System.Collections.Generic.Dictionary<System.IntPtr, Qualerel.TabStripDecorator>();
    Qualerel.TabStripDecorator.initStage = 3;
    Qualerel.TabStripDecorator.startedAt = System.DateTime.UtcNow;
    Qualerel.TabStripDecorator.initStage = 4;
    // A twenty-second span, and `startedAt` is captured just before it. The code that compares the
    // two is not in this file.
    Qualerel.TabStripDecorator.restoreSettles = System.TimeSpan.FromSeconds((double) 20);
    Qualerel.TabStripDecorator.initStage = 5;
    Qualerel.TabStripDecorator.straddleTicksNeeded = 2;
    Qualerel.TabStripDecorator.initStage = 6;
    // This is the dictionary behind stage 7, which `MarkStraddlingGroup`, `ClearStraddlingGroup`
    // and `CountStraddlingGroups` check for. Each entry maps a group handle to the time it was
    // last marked.
    Qualerel.TabStripDecorator.straddlingGroups = new System.Collections.Generic.Dictionary<System.IntPtr, System.DateTime>();
    Qualerel.TabStripDecorator.initStage = 7;
    // A plain object created for use as a lock; nothing in this file locks on it.
    Qualerel.TabStripDecorator.straddleGate = new object();
    Qualerel.TabStripDecorator.initStage = 8;
    // An immutable F# set of four window class names, built from a four-item list.
    Qualerel.TabStripDecorator.shellSwitcherClasses = new Microsoft.FSharp.Collections.FSharpSet<System.String>(Microsoft.FSharp.Collections.FSharpList<System.String>.Cons("XamlExplorerHostIslandWindow", Microsoft.FSharp.Collections.FSharpList<System.String>.Cons("ForegroundStaging", Microsoft.FSharp.Collections.FSharpList<System.String>.Cons("MultitaskingViewFrame", Microsoft.FSharp.Collections.FSharpList<System.String>.Cons("TaskSwitcherWnd", Microsoft.FSharp.Collections.FSharpList<System.String>.Empty)))));
    Qualerel.TabStripDecorator.initStage = 9;
    // This is the last registry to be created, so the group-info helpers check for stage 10, the
    // final stage.
    Qualerel.TabStripDecorator.groupInfos = new System.Collections.Generic.Dictionary<System.IntPtr, Qualerel.TabGroupInfo>();
    Qualerel.TabStripDecorator.initStage = 10;
  }
  /// <summary>
  /// The dictionary's `Remove` returns false instead of throwing when the group has no entry, so
  /// calling this twice, or for an unknown group, does no harm. The result is discarded.
  /// </summary>
  internal static void RemoveGroupInfo(Qualerel.TabStripDecorator @this, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 10) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    bool removed;
    removed = Qualerel.TabStripDecorator.groupInfos.Remove(@this.windowGroup.hwnd);
  }
  /// <summary>
  /// This is keyed by the decorator's own window-group handle, the same key that `SetGroupInfo` and
  /// `RemoveGroupInfo` use.
  /// </summary>
  internal static bool HasGroupInfo(Qualerel.TabStripDecorator @this, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 10) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    return Qualerel.TabStripDecorator.groupInfos.ContainsKey(@this.windowGroup.hwnd);
  }
  /// <summary>
  /// The indexer adds an entry or replaces the existing one, so a second call for the same group
  /// overwrites the earlier info.
  /// </summary>
  internal static void SetGroupInfo(Qualerel.TabStripDecorator @this, Qualerel.TabGroupInfo info, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 10) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    Qualerel.TabStripDecorator.groupInfos[@this.windowGroup.hwnd] = info;
  }
  /// <summary>
  /// Looks up the decorator registered under the info's group handle and reports that group's
  /// thread-safe desktop-shown flag.
  /// </summary>
  internal static bool IsGroupDesktopShown(Qualerel.TabGroupInfo info, Microsoft.FSharp.Core.Unit unitVar0) {
    Qualerel.TabStripDecorator decorator = null;
    if (Qualerel.TabStripDecorator.initStage < 3) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    // A group with no registered decorator counts as shown, so callers treat an unknown group as
    // visible rather than hidden.
    if (Qualerel.TabStripDecorator.decorators.TryGetValue(info.groupHwnd, out decorator)) {
      return decorator.group.isDesktopShownThreadSafe;
    }
    else {
      return true;
    }
  }
  /// <summary>
  /// Removing an absent key is a no-op, so this can run whether or not the group was marked.
  /// </summary>
  internal static void ClearStraddlingGroup(Qualerel.TabStripDecorator @this, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 7) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    bool removed;
    removed = Qualerel.TabStripDecorator.straddlingGroups.Remove(@this.windowGroup.hwnd);
  }
  /// <summary>
  /// Counts the entries in the straddling dictionary that `StraddlingAgeFilter` accepts, given this
  /// decorator and the current time. For example, if three groups are marked and the filter accepts
  /// two of them, the result is 2. The dictionary is enumerated directly, so it must not change
  /// while the count runs.
  /// </summary>
  internal static int CountStraddlingGroups(Qualerel.TabStripDecorator @this, System.DateTime now, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 7) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    System.Collections.Generic.Dictionary<System.IntPtr, System.DateTime> straddling = Qualerel.TabStripDecorator.straddlingGroups;
    return Microsoft.FSharp.Collections.SeqModule.Length<System.Collections.Generic.KeyValuePair<System.IntPtr, System.DateTime>>(Microsoft.FSharp.Collections.SeqModule.Filter<System.Collections.Generic.KeyValuePair<System.IntPtr, System.DateTime>>(new TabStripHelpers.StraddlingAgeFilter(@this, now), straddling));
  }
  /// <summary>
  /// Stores or overwrites this group's timestamp. Marking the same group again moves its time
  /// forward instead of adding a second entry.
  /// </summary>
  internal static void MarkStraddlingGroup(Qualerel.TabStripDecorator @this, System.DateTime now, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 7) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    Qualerel.TabStripDecorator.straddlingGroups[@this.windowGroup.hwnd] = now;
  }
  /// <summary>
  /// Returns true as soon as one entry in `fresh` satisfies the matcher built from the desktop
  /// predicate and the handle. An empty list gives false.
  /// </summary>
  internal static bool ContainsWindowOnDesktop(Microsoft.FSharp.Collections.FSharpList<Qualerel.VirtualDesktopIntegrity.WindowDesktop> fresh, Microsoft.FSharp.Core.FSharpFunc<System.Guid, System.Boolean> desktop, System.IntPtr hwnd) {
    return Microsoft.FSharp.Collections.ListModule.Exists<Qualerel.VirtualDesktopIntegrity.WindowDesktop>(new TabStripHelpers.WindowDesktopMatcher(desktop, hwnd), fresh);
  }
  /// <summary>
  /// A linear scan using F# structural equality. An F# list's empty node has a null `TailOrNull`,
  /// so the loop stops there. The result is false for an empty list, and the scan returns at the
  /// first match.
  /// </summary>
  internal static bool ListContains<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Performs the same scan as `ListContains`: it compares each head with F# generic equality and
  /// stops at the empty node.
  /// </summary>
  internal static bool ListContainsItem<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Performs the same scan as `ListContains`: it returns true at the first equal element and false
  /// once the list is exhausted.
  /// </summary>
  internal static bool ListContainsValue<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// The result is the `order` list filtered by a predicate built from `hwnds`, followed by the
  /// `hwnds` list filtered by a predicate built from `order`. Each part keeps the relative order of
  /// the list it was filtered from.
  /// </summary>
  internal static Microsoft.FSharp.Collections.FSharpList<System.IntPtr> ReorderHandles(Microsoft.FSharp.Collections.FSharpList<System.IntPtr> order, Microsoft.FSharp.Collections.FSharpList<System.IntPtr> hwnds) {
    return Microsoft.FSharp.Core.Operators.op_Append<System.IntPtr>(Microsoft.FSharp.Collections.ListModule.Filter<System.IntPtr>(new TabStripHelpers.HandleOrderFilter(hwnds), order), Microsoft.FSharp.Collections.ListModule.Filter<System.IntPtr>(new TabStripHelpers.HandleMembershipFilter(order), hwnds));
  }
  /// <summary>
  /// Replaces any decorator already stored under the same window-group handle, so at most one
  /// decorator per group stays reachable through the registry.
  /// </summary>
  internal static void RegisterDecorator(Qualerel.TabStripDecorator @this, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 3) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    Qualerel.TabStripDecorator.decorators[@this.windowGroup.hwnd] = @this;
  }
  /// <summary>
  /// `stripChanged` is evaluated only when the guard follows the strip, because `&amp;&amp;`
  /// short-circuits. A guard that does not follow the strip never queues work from here.
  /// </summary>
  internal static void CheckTopEdgeGuard(Qualerel.TabStripDecorator @this, Microsoft.FSharp.Core.Unit unitVar0) {
    if (@this.topEdgeGuard.followsStrip && @this.topEdgeGuard.stripChanged(@this.ts.hwnd)) {
      @this.queueTopEdgeGuard();
      return;
    }
  }
  /// <summary>
  /// Does nothing when the new name equals the current tab text. An empty new name is passed on as
  /// `None` and any other text as `Some`, so the caller can send "" to drop a custom name.
  /// `newName` must not be null unless `tabText` is also null, because its `Length` is read.
  /// </summary>
  internal static void RenameTab(Qualerel.TabStripDecorator @this, System.IntPtr hwnd, System.String tabText, System.String newName) {
    if (!System.String.Equals(newName, tabText)) {
      Qualerel.WindowGroup group = @this.windowGroup;
      Microsoft.FSharp.Core.FSharpOption<System.String> name;
      if (newName.Length == 0) {
        name = null;
      }
      else {
        name = Microsoft.FSharp.Core.FSharpOption<System.String>.Some(newName);
      }
      group.setTabName(hwnd, name);
    }
  }
  /// <summary>
  /// Performs the same linear membership scan as `ListContains`, using F# generic equality.
  /// </summary>
  internal static bool ListIncludes<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Performs the same linear membership scan as `ListContains`; an empty list yields false.
  /// </summary>
  internal static bool ListHasMember<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Both tabs must have the same pinned state before alignment is looked at. When the pinned
  /// states differ, `getTabAlign` is never called.
  /// </summary>
  internal static bool HaveSamePinAndAlign(Qualerel.TabStripDecorator @this, Qualerel.Tab tabA, Qualerel.Tab tabB) {
    if (@this.ts.isPinned(tabA) == @this.ts.isPinned(tabB)) {
      Qualerel.TabAlign alignA = @this.ts.getTabAlign(tabA);
      Qualerel.TabAlign alignB = @this.ts.getTabAlign(tabB);
      // Uses F# structural equality, so two alignment values with equal contents compare as equal
      // even if they are different instances.
      return alignA.Equals(alignB, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }
    else {
      return false;
    }
  }
  /// <summary>
  /// Returns true only when the program is neither disabled nor shutting down. The service is
  /// fetched once per flag checked.
  /// </summary>
  internal static bool IsProgramActive(Microsoft.FSharp.Core.Unit unitVar0) {
    if (!Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().isDisabled) {
      return !Qualerel.GlobalServices.Services.@get<Qualerel.IProgram>().isShuttingDown;
    }
    else {
      return false;
    }
  }
  /// <summary>
  /// Both handles must pass `IsWindow`. The target is checked only when this decorator's own group
  /// window still exists.
  /// </summary>
  internal static bool AreWindowsValid(Qualerel.TabStripDecorator @this, Qualerel.WindowGroup targetGroup, Microsoft.FSharp.Core.Unit unitVar0) {
    return Qualerel.NativeWindowApi.IsWindow(@this.windowGroup.hwnd) ? Qualerel.NativeWindowApi.IsWindow(targetGroup.hwnd)
  :
    false;
  }
  /// <summary>
  /// Returns true only when both windows are valid, `targets` is non-empty, every target satisfies
  /// `TargetWindowMatcher`, and the head of the target group's z-order satisfies the shared head
  /// predicate.
  /// </summary>
  internal static bool IsZOrderHeadTarget(Qualerel.TabStripDecorator @this, Qualerel.WindowGroup targetGroup, Microsoft.FSharp.Collections.FSharpList<System.IntPtr> targets, Microsoft.FSharp.Core.Unit unitVar0) {
    if (AreWindowsValid(@this, targetGroup, null)) {
      // An empty target list is rejected here explicitly, because `ForAll` over an empty list
      // would return true.
      if (targets.TailOrNull != null) {
        // `OptionModule.Exists` returns false when the z-order has no head, so an empty z-order
        // also gives false.
        return Microsoft.FSharp.Collections.ListModule.ForAll<System.IntPtr>(new TabStripHelpers.TargetWindowMatcher(@this), targets) ? Microsoft.FSharp.Core.OptionModule.Exists<System.IntPtr>(TabStripHelpers.ZOrderHeadPredicates.Instance, targetGroup.zorder.value.tryHead) : false;
      }
      else {
        return false;
      }
    }
    else {
      return false;
    }
  }
  /// <summary>
  /// The snapshot is taken once, so the freshness test and every per-target match read the same
  /// state.
  /// </summary>
  internal static bool CanMoveWithinDesktops(Qualerel.WindowGroup targetGroup, Microsoft.FSharp.Collections.FSharpList<System.IntPtr> targets, Microsoft.FSharp.Core.Unit unitVar0) {
    Qualerel.VirtualDesktopGroups.Live.Snapshot snapshot = Qualerel.VirtualDesktopGroups.Live.snapshot();
    // A target group whose desktop is not shown always allows the move. Otherwise the move needs
    // `keepAway` set, a fresh snapshot, and every target to satisfy the snapshot matcher. With an
    // empty `targets` list that last test passes, so only the first two conditions decide.
    return !targetGroup.isDesktopShownThreadSafe ? true :
      Qualerel.VirtualDesktopGroups.keepAway && Qualerel.VirtualDesktopGroups.Live.isFresh(snapshot) ? Microsoft.FSharp.Collections.ListModule.ForAll<System.IntPtr>(new TabStripHelpers.FreshSnapshotMatcher(snapshot), targets) : false;
  }
  /// <summary>
  /// True only when the target group's z-order has a head and `ZOrderHeadMatcher` accepts it for
  /// this decorator; an empty z-order gives false.
  /// </summary>
  internal static bool IsTopOfZOrder(Qualerel.TabStripDecorator @this, Qualerel.WindowGroup targetGroup, Microsoft.FSharp.Core.Unit unitVar0) {
    return Microsoft.FSharp.Core.OptionModule.Exists<System.IntPtr>(new TabStripHelpers.ZOrderHeadMatcher(@this), targetGroup.zorder.value.tryHead);
  }
  /// <summary>
  /// Returns the first registered decorator that the finder accepts for this decorator and
  /// `firstHwnd`, or `None`. Dictionary enumeration order is not specified, so if several
  /// decorators match, which one is returned is not defined.
  /// </summary>
  internal static Microsoft.FSharp.Core.FSharpOption<Qualerel.TabStripDecorator> FindOtherDecorator(Qualerel.TabStripDecorator @this, System.IntPtr firstHwnd, Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 3) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    System.Collections.Generic.Dictionary<System.IntPtr, Qualerel.TabStripDecorator>.ValueCollection decorators = Qualerel.TabStripDecorator.decorators.Values;
    return Microsoft.FSharp.Collections.SeqModule.TryFind<Qualerel.TabStripDecorator>(new TabStripHelpers.OtherDecoratorFinder(@this, firstHwnd), decorators);
  }
  /// <summary>
  /// A grayed item gets a one-element list holding 1, and any other item gets a list built from
  /// `None`. This is the same empty state that `BuildSnapPercentMenu` passes to each of its items.
  /// </summary>
  internal static Qualerel.List2<System.Int32> CreateGrayedMenuState(System.Boolean isGrayed) {
    if (isGrayed) {
      return new Qualerel.List2<System.Int32>(Microsoft.FSharp.Core.FSharpOption<System.Collections.Generic.IEnumerable<System.Int32>>.Some(Microsoft.FSharp.Collections.FSharpList<System.Int32>.Cons(1, Microsoft.FSharp.Collections.FSharpList<System.Int32>.Empty)));
    }
    else {
      return new Qualerel.List2<System.Int32>(null);
    }
  }
  /// <summary>
  /// Uses an exact floating-point comparison. A scale of 1.0 picks the normal image, while 1.25, or
  /// even 0.9999, picks the scaled one. Either option may be `None`.
  /// </summary>
  internal static Microsoft.FSharp.Core.FSharpOption<Qualerel.Img> SelectGroupImage(System.Double menuScale, Qualerel.TabGroupInfo info) {
    if (menuScale == 1.0) {
      return info.normalImage;
    }
    else {
      return info.scaledImage;
    }
  }
  /// <summary>
  /// Copies the fields one for one, so width and height stay sizes rather than edges. For example,
  /// `Rectangle(10, 20, 300, 200)` becomes `Bounds(10, 20, 300, 200)`, not a right edge of 310.
  /// </summary>
  internal static Qualerel.LinkGroupLayout.Bounds ToBounds(System.Drawing.Rectangle rect) {
    return new Qualerel.LinkGroupLayout.Bounds(rect.X, rect.Y, rect.Width, rect.Height);
  }
  /// <summary>
  /// `ToList` copies the values into a new F# list, so the caller can keep or walk the result while
  /// the dictionary changes later. The element order follows the dictionary's enumeration.
  /// </summary>
  internal static Microsoft.FSharp.Collections.FSharpList<Qualerel.TabGroupInfo> GetAllGroupInfos(Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 10) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    System.Collections.Generic.Dictionary<System.IntPtr, Qualerel.TabGroupInfo>.ValueCollection infos = Qualerel.TabStripDecorator.groupInfos.Values;
    return Microsoft.FSharp.Collections.SeqModule.ToList<Qualerel.TabGroupInfo>(infos);
  }
  /// <summary>
  /// Performs the same linear membership scan as `ListContains`, returning at the first match.
  /// </summary>
  internal static bool ListHoldsItem<T>(T item, Microsoft.FSharp.Collections.FSharpList<T> list) {
    while (list.TailOrNull != null) {
      if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(item, list.HeadOrDefault)) {
        return true;
      }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Returns the same copied list of group infos as `GetAllGroupInfos`, with the same stage check
  /// and ordering.
  /// </summary>
  internal static Microsoft.FSharp.Collections.FSharpList<Qualerel.TabGroupInfo> ListGroupInfos(Microsoft.FSharp.Core.Unit unitVar0) {
    if (Qualerel.TabStripDecorator.initStage < 10) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    System.Collections.Generic.Dictionary<System.IntPtr, Qualerel.TabGroupInfo>.ValueCollection infos = Qualerel.TabStripDecorator.groupInfos.Values;
    return Microsoft.FSharp.Collections.SeqModule.ToList<Qualerel.TabGroupInfo>(infos);
  }
  /// <summary>
  /// A registered decorator is returned only while both its group window and its tab-strip window
  /// still exist. A stale registration for a closed window yields `None` instead of the dead
  /// decorator.
  /// </summary>
  internal static Microsoft.FSharp.Core.FSharpOption<Qualerel.TabStripDecorator> FindValidDecorator(Qualerel.TabGroupInfo info, Microsoft.FSharp.Core.Unit unitVar0) {
    Qualerel.TabStripDecorator decorator = null;
    if (Qualerel.TabStripDecorator.initStage < 3) {
      Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
    }
    if (Qualerel.TabStripDecorator.decorators.TryGetValue(info.groupHwnd, out decorator)) {
      return Qualerel.NativeWindowApi.IsWindow(decorator.group.hwnd) ? Qualerel.NativeWindowApi.IsWindow(decorator.ts.hwnd) ? Microsoft.FSharp.Core.FSharpOption<Qualerel.TabStripDecorator>.Some(decorator) :
      null :
      null;
    }
    else {
      return null;
    }
  }
  /// <summary>
  /// Builds a pop-up whose title is the localized "SnapPercent" template formatted with `pct`. It
  /// holds thirteen entries: four side snaps, a separator, four corner snaps, a separator, and
  /// three centering items. Each action captures the same `snapPercentFn` and `pct`, so one `pct`
  /// value drives every item. For example, `pct = 50` gives eleven commands, all bound to 50. Every
  /// regular item is built with the `List2` state for a non-grayed item.
  /// </summary>
  internal static Qualerel.ContextMenuItem BuildSnapPercentMenu(Microsoft.FSharp.Core.FSharpFunc<System.String, Microsoft.FSharp.Core.FSharpFunc<System.Int32, Microsoft.FSharp.Core.Unit>> snapPercentFn, System.Int32 pct) {
    return Qualerel.ContextMenuItem.NewCmiPopUp(new Qualerel.CmiPopUp(System.String.Format(Qualerel.Localization.getString("SnapPercent"), pct), null, new Qualerel.List2<Qualerel.ContextMenuItem>(Microsoft.FSharp.Core.FSharpOption<System.Collections.Generic.IEnumerable<Qualerel.ContextMenuItem>>.Some(Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapLeftPercent"), null, new TabStripHelpers.SnapLeftAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapRightPercent"), null, new TabStripHelpers.SnapRightAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapTopPercent"), null, new TabStripHelpers.SnapTopAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapBottomPercent"), null, new TabStripHelpers.SnapBottomAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.CmiSeparator, Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapTopLeftPercent"), null, new TabStripHelpers.SnapTopLeftAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapTopRightPercent"), null, new TabStripHelpers.SnapTopRightAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapBottomLeftPercent"), null, new TabStripHelpers.SnapBottomLeftAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapBottomRightPercent"), null, new TabStripHelpers.SnapBottomRightAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.CmiSeparator, Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapCenter"), null, new TabStripHelpers.SnapCenterAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapCenterHorizontal"), null, new TabStripHelpers.SnapCenterHorizontalAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Cons(Qualerel.ContextMenuItem.NewCmiRegular(new Qualerel.CmiRegular(Qualerel.Localization.getString("SnapCenterVertical"), null, new TabStripHelpers.SnapCenterVerticalAction(snapPercentFn, pct), new Qualerel.List2<System.Int32>(null))), Microsoft.FSharp.Collections.FSharpList<Qualerel.ContextMenuItem>.Empty))))))))))))))), new Qualerel.List2<System.Int32>(null)));
  }
}
}
