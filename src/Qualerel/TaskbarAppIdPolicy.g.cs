namespace Qualerel {
  using System;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  public static partial class TaskbarAppIdPolicy {
    public static string prefix {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return "WindowTabs.Group.";
      }
    }

    public static global::System.Guid windowPinnedDesktop {
      get {
        return EventBindings.DesktopIds.WindowPinned;
      }
    }

    public static global::System.Guid appPinnedDesktop {
      get {
        return EventBindings.DesktopIds.AppPinned;
      }
    }

    public static bool isAppPinned(FSharpOption<global::System.Guid> desktop) {
      return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<global::System.Guid>>(desktop, FSharpOption<global::System.Guid>.Some(appPinnedDesktop));
    }

    public static bool isOurs(FSharpOption<string> value) {
      return OptionModule.Exists<string>(GroupIdPrefixTest.Instance, value);
    }

    public static FSharpOption<FSharpOption<string>> originalOf(FSharpOption<string> value) {
      if (isOurs(value)) {
        return null;
      }
      return FSharpOption<FSharpOption<string>>.Some(value);
    }

    public static bool shouldPass(bool enabled, bool holding, bool suspended) {
      if (enabled ? true : holding) {
        return !suspended;
      }
      return false;
    }

    public static Place placeOf(FSharpOption<global::System.Guid> current, FSharpOption<Tuple<FSharpOption<bool>, FSharpOption<global::System.Guid>>> read) {
      if (read == null) {
        return Place.Unknown;
      }
      FSharpOption<bool> onCurrent = read.Value.Item1;
      FSharpOption<global::System.Guid> desktop = NonEmptyDesktop(read.Value.Item2);
      if (onCurrent != null && onCurrent.Value && current != null) {
        return Place.NewOnDesktop(current.Value);
      }
      if (desktop != null) {
        return Place.NewOnDesktop(desktop.Value);
      }
      return Place.Unknown;
    }

    public static global::System.Guid sharedDesktop {
      get {
        return EventBindings.DesktopIds.Shared;
      }
    }

    public static FSharpMap<SlotKey, FSharpList<IntPtr>> slots(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> excluded, FSharpFunc<IntPtr, Place> placeOf, FSharpMap<IntPtr, SlotKey> previous, FSharpSet<FSharpSet<IntPtr>> refused, FSharpSet<IntPtr> shared, FSharpSet<IntPtr> shown, FSharpOption<global::System.Guid> current) {
      FSharpMap<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>> groupsByWindow;
      groupsByWindow = MapModule.OfList<IntPtr, FSharpList<Tuple<IntPtr, IntPtr>>>(ListModule.GroupBy<Tuple<IntPtr, IntPtr>, IntPtr>(FirstItem.Instance, ListModule.Collect<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<IntPtr, IntPtr>>(PairsByGroup.Instance, groups)));
      return MapModule.OfList<SlotKey, FSharpList<IntPtr>>(ListModule.Filter<Tuple<SlotKey, FSharpList<IntPtr>>>(new RefusedGroupPredicate(refused), ListModule.Map<Tuple<SlotKey, FSharpList<Tuple<SlotKey, IntPtr>>>, Tuple<SlotKey, FSharpList<IntPtr>>>(SlotHandlesSelector.Instance, ListModule.GroupBy<Tuple<SlotKey, IntPtr>, SlotKey>(KeyOfPairSelector.Instance, ListModule.Collect<Tuple<IntPtr, FSharpList<IntPtr>>, Tuple<SlotKey, IntPtr>>(new SlotAssigner(excluded, placeOf, previous, shared, shown, current, groupsByWindow), groups)))));
    }

    public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>> plan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
      FSharpMap<SlotKey, Slot> nextSlots = MapModule.Map<SlotKey, FSharpList<IntPtr>, Slot>(new SlotAssigner2(newId, previous), desired);
      FSharpSet<IntPtr> placed;
      FSharpList<IntPtr> placedHandles = ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, IntPtr>(GroupHandlesSelector.Instance, MapModule.ToList<SlotKey, FSharpList<IntPtr>>(desired));
      placed = new FSharpSet<IntPtr>(placedHandles);
      FSharpList<Step> restores = ListModule.Choose<Tuple<IntPtr, string>, Step>(new RestoreStepPicker(placed), MapModule.ToList<IntPtr, string>(carried));
      FSharpList<Step> applies = ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, Step>(new SlotStepBuilder(carried, nextSlots), MapModule.ToList<SlotKey, FSharpList<IntPtr>>(desired));
      return Tuple.Create<FSharpMap<SlotKey, Slot>, FSharpList<Step>>(nextSlots, Operators.op_Append<Step>(restores, applies));
    }

    public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>, bool> settledPlan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
      FSharpMap<SlotKey, Tuple<Slot, FSharpList<IntPtr>>> kept;
      kept = MapModule.OfList<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>(ListModule.Choose<Tuple<SlotKey, FSharpList<IntPtr>>, Tuple<SlotKey, Tuple<Slot, FSharpList<IntPtr>>>>(new KeptSlotFilter(lastDesired, previous, carried), MapModule.ToList<SlotKey, FSharpList<IntPtr>>(desired)));
      FSharpMap<SlotKey, FSharpList<IntPtr>> toPlan;
      toPlan = MapModule.Map<SlotKey, FSharpList<IntPtr>, FSharpList<IntPtr>>(new KeptMembersSelector(kept), MapModule.Filter<SlotKey, FSharpList<IntPtr>>(new UnchangedOrKeptPredicate(lastDesired, kept), desired));
      FSharpMap<SlotKey, Slot> seeded;
      seeded = MapModule.Fold<SlotKey, Tuple<Slot, FSharpList<IntPtr>>, FSharpMap<SlotKey, Slot>>(SlotMapUpdater.Instance, previous, kept);
      Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>> planned = plan(newId, seeded, carried, toPlan);
      FSharpList<Step> steps = planned.Item2;
      FSharpMap<SlotKey, Slot> plannedSlots = planned.Item1;
      FSharpMap<SlotKey, Slot> mergedSlots;
      mergedSlots = MapModule.Map<SlotKey, Slot, Slot>(new KeptSlotSelector(kept), plannedSlots);
      FSharpList<Step> resultSteps = steps;
      FSharpMap<SlotKey, Slot> resultSlots = mergedSlots;
      return Tuple.Create<FSharpMap<SlotKey, Slot>, FSharpList<Step>, bool>(resultSlots, resultSteps, MapModule.Exists<SlotKey, FSharpList<IntPtr>>(new ChangedMembersPredicate(lastDesired), desired));
    }

    public static Tuple<FSharpMap<SlotKey, Slot>, FSharpList<Step>, bool> settledSharedPlan(FSharpFunc<Unit, string> newId, FSharpMap<SlotKey, FSharpList<IntPtr>> lastDesired, FSharpMap<SlotKey, Slot> previous, FSharpMap<IntPtr, string> carried, FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpSet<IntPtr> shared) {
      FSharpFunc<Unit, string> idSource;
      idSource = newId;
      return settledPlan(idSource, MapModule.Fold<SlotKey, FSharpList<IntPtr>, FSharpMap<SlotKey, FSharpList<IntPtr>>>(new SharedMembersRecorder(lastDesired, shared), lastDesired, desired), previous, carried, desired);
    }

    public static FSharpMap<SlotKey, FSharpList<IntPtr>> deferReturningGroups(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> returning, FSharpSet<IntPtr> shared, FSharpMap<SlotKey, FSharpList<IntPtr>> desired) {
      FSharpSet<IntPtr> blocked;
      FSharpList<IntPtr> blockedHandles = ListModule.Choose<Tuple<IntPtr, FSharpList<IntPtr>>, IntPtr>(new ReturningHandleFinder(returning, shared), groups);
      blocked = new FSharpSet<IntPtr>(blockedHandles);
      return MapModule.Filter<SlotKey, FSharpList<IntPtr>>(new BlockedSlotPredicate(shared, blocked), desired);
    }

    public static FSharpList<Step> retainWaitingShared(FSharpSet<IntPtr> shared, FSharpMap<IntPtr, SlotKey> filed, FSharpMap<SlotKey, FSharpList<IntPtr>> desired, FSharpMap<SlotKey, FSharpList<IntPtr>> eligible, FSharpList<Step> steps) {
      FSharpSet<IntPtr> retained;
      FSharpList<IntPtr> retainedHandles = ListModule.Collect<Tuple<SlotKey, FSharpList<IntPtr>>, IntPtr>(new RetainedMembersFilter(shared, filed, desired), MapModule.ToList<SlotKey, FSharpList<IntPtr>>(eligible));
      retained = new FSharpSet<IntPtr>(retainedHandles);
      return ListModule.Filter<Step>(new RetainedNotIn(retained), steps);
    }

    public static FSharpMap<SlotKey, Slot> retainSharedSlots(FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups, FSharpSet<IntPtr> shared, FSharpMap<SlotKey, Slot> previous, FSharpMap<SlotKey, Slot> next) {
      return MapModule.Fold<SlotKey, Slot, FSharpMap<SlotKey, Slot>>(new SharedGroupFilter(groups, shared), next, previous);
    }

    public static FSharpOption<string> buttonAppId(string automationId) {
      int missing;
      if (automationId == null) {
        missing = 1;
      } else {
        missing = 0;
      }
      if (missing == 0) {
        if (automationId.StartsWith("Appid: ", StringComparison.Ordinal)) {
          return FSharpOption<string>.Some(automationId.Substring(7));
        }
      }
      return null;
    }

    public static FSharpOption<int> windowCount(string name) {
      if (name == null) {
        return null;
      }
      int separator;
      separator = name.LastIndexOf(@" - ", StringComparison.Ordinal);
      if (separator < 0) {
        return null;
      }
      string tail = name.Substring(separator + 3);
      int digits = SeqModule.Length<char>(SeqModule.TakeWhile<char>(IsDigitChar.DigitPredicate, tail));
      if (digits != 0 && digits <= 4) {
        bool followedByOther;
        if (digits < tail.Length) {
          followedByOther = !(tail[digits] == ' ');
        } else {
          followedByOther = false;
        }
        if (!followedByOther) {
          return FSharpOption<int>.Some(LanguagePrimitives.ParseInt32(tail.Substring(0, digits)));
        }
      }
      return null;
    }

    public static int splitButton {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return -1;
      }
    }

    public static FSharpOption<FSharpMap<string, int>> countsById(bool combined, bool split, FSharpList<FSharpList<Tuple<string, string>>> trays) {
      FSharpList<FSharpList<Tuple<string, string>>> buttons = ListModule.Map<FSharpList<Tuple<string, string>>, FSharpList<Tuple<string, string>>>(ChooseAppIdButtons.ChooseButtonsSingleton, trays);
      if ((!combined) || ListModule.ForAll<FSharpList<Tuple<string, string>>>(IsEmptyListTest.IsEmptyListSingleton, buttons)) {
        return null;
      }
      AggregateWindowCounts aggregate = new AggregateWindowCounts(split);
      FirstItemOfCountPair byId = FirstItemOfCountPair.FirstItemOfCountPairSingleton;
      FSharpList<FSharpList<Tuple<string, int>>> counts = ListModule.Map<FSharpList<Tuple<string, string>>, FSharpList<Tuple<string, int>>>(CountGroupsByAppId.CountGroupsSingleton, buttons);
      return FSharpOption<FSharpMap<string, int>>.Some(MapModule.OfList<string, int>(ListModule.Map<Tuple<string, FSharpList<Tuple<string, int>>>, Tuple<string, int>>(aggregate, ListModule.GroupBy<Tuple<string, int>, string>(byId, ListModule.Concat<Tuple<string, int>>(counts)))));
    }

    public static bool splitAcrossTaskbars(FSharpOption<int> mode) {
      return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(mode, FSharpOption<int>.Some(2));
    }

    public static bool alwaysCombined(FSharpOption<int> glom) {
      if (glom == null) {
        return true;
      }
      return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<int>>(glom, FSharpOption<int>.Some(0));
    }

    public static Verdict verdict(bool rebuilt, int expected, FSharpOption<FSharpMap<string, int>> counts, string id, FSharpFunc<Unit, FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>> values) {
      FSharpOption<int> counted = OptionModule.Map<FSharpMap<string, int>, int>(new CountLookup(id), counts);
      FSharpOption<int> found;
      int count;
      if (counted != null) {
        found = counted;
        count = found.Value;
        bool enough;
        if (count >= expected) {
          enough = !(count == -1);
        } else {
          enough = false;
        }
        if (enough) {
          return Verdict.Merged;
        }
      }
      FSharpList<IntPtr> decliners;
      decliners = ListModule.Choose<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>, IntPtr>(new HandleFinder(id), values.Invoke(null));
      if ((decliners.TailOrNull) != null) {
        return Verdict.NewDeclined(decliners);
      }
      if (counted == null) {
        return Verdict.Unverified;
      }
      if (!rebuilt) {
        return Verdict.RebuildOnce;
      }
      return Verdict.Short;
    }

    public static GivenVerdict givenVerdict(bool rebuilt, FSharpOption<FSharpMap<string, int>> counts, FSharpOption<string> id, int holders) {
      if (counts != null) {
        FSharpOption<FSharpMap<string, int>> someCounts = counts;
        if (id != null) {
          FSharpOption<string> someId = id;
          string appId = someId.Value;
          FSharpMap<string, int> countMap = someCounts.Value;
          int count = Operators.DefaultArg<int>(countMap.TryFind(appId), 0);
          if (count != -1) {
            if (count <= holders) {
              return GivenVerdict.Refiled;
            }
          }
          if (!rebuilt) {
            return GivenVerdict.RebuildGiven;
          }
          return GivenVerdict.GivenStuck;
        }
      }
      return GivenVerdict.GivenUnverified;
    }

    public static int settleMs {
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      get {
        return 500;
      }
    }

    public static bool settled(int now, int writtenAt) {
      return (now - writtenAt) >= 500;
    }
  }

  public static partial class TaskbarAppIdPolicy {
    internal static string phaseText(Phase _arg1) {
      if (_arg1.Tag == 1) {
        return "R";
      }
      return "A";
    }
  }
}
