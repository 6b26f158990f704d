using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Qualerel {
  public static partial class TaskbarAppId {
    internal sealed partial class HandleMatchPredicate : FSharpFunc<TaskbarAppIdPolicy.Written, bool> {
      [DebuggerNonUserCode]
      internal HandleMatchPredicate(IntPtr hwnd) { this.Window = hwnd; }
    }
    
    [Serializable]
    internal sealed class DueRefreshPredicate : OptimizedClosures.FSharpFunc<IntPtr, Given, bool> {
      public bool final;

      public int now;

      [DebuggerNonUserCode]
      internal DueRefreshPredicate(bool final, int now) {
        this.final = final;
        this.now = now;
      }
      
      public override bool Invoke(IntPtr h, Given g) {
        if (g.pausedFlag) return false;
        if (g.confirmedFlag) return true;
        if (onCurrentDesktop(h)) return TaskbarAppIdPolicy.givenCheckDue(final, now, g.atPosition); else return false;
      }
    }
    
    [Serializable]
    internal sealed class HandleFromHeldPairSelector : FSharpFunc<Tuple<IntPtr, Held>, IntPtr> {
      internal static readonly TaskbarAppId.HandleFromHeldPairSelector Instance = new HandleFromHeldPairSelector();
      
      [DebuggerNonUserCode]
      internal HandleFromHeldPairSelector() {}
      
      public override IntPtr Invoke(Tuple<IntPtr, Held> tupledArg) {
        return tupledArg.Item1;
      }
    }
    
    [Serializable]
    internal sealed class HandleFromWrittenPairSelector : FSharpFunc<Tuple<IntPtr, TaskbarAppIdPolicy.Written>, IntPtr> {
      internal static readonly TaskbarAppId.HandleFromWrittenPairSelector Instance = new HandleFromWrittenPairSelector();
      
      [DebuggerNonUserCode]
      internal HandleFromWrittenPairSelector() {}
      
      public override IntPtr Invoke(Tuple<IntPtr, TaskbarAppIdPolicy.Written> tupledArg) {
        return tupledArg.Item1;
      }
    }
    
    [Serializable]
    internal sealed class OptionalIdentity : FSharpFunc<FSharpOption<string>, FSharpOption<string>> {
      internal static readonly TaskbarAppId.OptionalIdentity Instance = new OptionalIdentity();
      
      [DebuggerNonUserCode]
      internal OptionalIdentity() {}
      
      public override FSharpOption<string> Invoke(FSharpOption<string> x) {
        return x;
      }
    }
    
    [Serializable]
    internal sealed class GivenVerdictBuilder : FSharpFunc<string, TaskbarAppIdPolicy.GivenVerdict> {
      public Lazy<TaskbarAppIdPolicy.CountReading> counts;

      public FSharpSet<IntPtr> carriers;

      public Given Given2;

      [DebuggerNonUserCode]
      internal GivenVerdictBuilder(Lazy<TaskbarAppIdPolicy.CountReading> counts, FSharpSet<IntPtr> carriers, Given g) {
        this.counts = counts;
        this.carriers = carriers;
        this.Given2 = g;
      }
      
      public override TaskbarAppIdPolicy.GivenVerdict Invoke(string id) {
        FSharpOption<FSharpMap<string, int>> map = TaskbarAppIdPolicy.countMap(this.counts.Value);
        int carried = map != null && 0 < Operators.DefaultArg<int>(map.Value.TryFind(id), 0) ? Microsoft.FSharp.Collections.SeqModule.Length<IntPtr>(Microsoft.FSharp.Collections.SeqModule.Filter<IntPtr>(new MatchesIdOnDesktop(id), this.carriers)) : 0;
        return TaskbarAppIdPolicy.givenVerdict(Given2.rebuiltFlag, TaskbarAppIdPolicy.countMap(this.counts.Value), FSharpOption<string>.Some(id), carried);
      }
    }
    
    [Serializable]
    internal sealed class MatchesIdOnDesktop : FSharpFunc<IntPtr, bool> {
      public string id;

      [DebuggerNonUserCode]
      internal MatchesIdOnDesktop(string id) { this.id = id; }
      
      public override bool Invoke(IntPtr h) {
        return hasButton(h) && onCurrentDesktop(h) ? Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpOption<string>>>(readId(h), FSharpOption<FSharpOption<string>>.Some(FSharpOption<string>.Some(id))) : false;
      }
    }
    
    [Serializable]
    internal sealed class StaleCheckPredicate : OptimizedClosures.FSharpFunc<TaskbarAppIdPolicy.SlotKey, Check, bool> {
      public Snapshot Snapshot2;

      public long seq;

      public int now;

      [DebuggerNonUserCode]
      internal StaleCheckPredicate(Snapshot s, long seq, int now) {
        this.Snapshot2 = s;
        this.seq = seq;
        this.now = now;
      }
      
      public override bool Invoke(TaskbarAppIdPolicy.SlotKey key, Check c) {
        return TaskbarAppIdPolicy.verificationHere(Snapshot2.appGuid, key.desktopId, new AllOnDesktopCheck(c)) == true ? c.Token < seq ? now - c.SinceTick < 500 ? false : Microsoft.FSharp.Collections.ListModule.ForAll<IntPtr>(HeldAllPresentPredicate.Instance, c.Handles) : false : false;
      }
    }
    
    [Serializable]
    internal sealed class AllOnDesktopCheck : FSharpFunc<Unit, bool> {
      public Check Check2;

      [DebuggerNonUserCode]
      internal AllOnDesktopCheck(Check c) { this.Check2 = c; }
      
      public override bool Invoke(Unit unitVar0) {
        return Microsoft.FSharp.Collections.ListModule.ForAll<IntPtr>(OnCurrentDesktopPredicate.Instance, this.Check2.Handles);
      }
    }
    
    [Serializable]
    internal sealed class OnCurrentDesktopPredicate : FSharpFunc<IntPtr, bool> {
      internal static readonly TaskbarAppId.OnCurrentDesktopPredicate Instance = new OnCurrentDesktopPredicate();
      
      [DebuggerNonUserCode]
      internal OnCurrentDesktopPredicate() {}
      
      public override bool Invoke(IntPtr hwnd) {
        return onCurrentDesktop(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class HeldAllPresentPredicate : FSharpFunc<IntPtr, bool> {
      internal static readonly TaskbarAppId.HeldAllPresentPredicate Instance = new HeldAllPresentPredicate();
      
      [DebuggerNonUserCode]
      internal HeldAllPresentPredicate() {}
      
      public override bool Invoke(IntPtr h) {
        return Microsoft.FSharp.Core.OptionModule.ForAll<Held>(NotPinnedHeldPredicate.Instance, held.TryFind(h));
      }
    }
    
    [Serializable]
    internal sealed class NotPinnedHeldPredicate : FSharpFunc<Held, bool> {
      internal static readonly TaskbarAppId.NotPinnedHeldPredicate Instance = new NotPinnedHeldPredicate();
      
      [DebuggerNonUserCode]
      internal NotPinnedHeldPredicate() {}
      
      public override bool Invoke(Held h) {
        return !h.pinPendingValue;
      }
    }
    
    [Serializable]
    internal sealed class CountReader : FSharpFunc<Unit, TaskbarAppIdPolicy.CountReading> {
      internal static readonly TaskbarAppId.CountReader Instance = new CountReader();
      
      [DebuggerNonUserCode]
      internal CountReader() {}
      
      public override TaskbarAppIdPolicy.CountReading Invoke(Unit unitVar) {
        return readCounts();
      }
    }
    
    [Serializable]
    internal sealed class HasButtonPredicate : FSharpFunc<IntPtr, bool> {
      internal static readonly TaskbarAppId.HasButtonPredicate Instance = new HasButtonPredicate();
      
      [DebuggerNonUserCode]
      internal HasButtonPredicate() {}
      
      public override bool Invoke(IntPtr hwnd) {
        return hasButton(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class CountLookup : FSharpFunc<FSharpMap<string,int>, FSharpOption<int>> {
      public Check Check3;

      [DebuggerNonUserCode]
      internal CountLookup(Check c) { this.Check3 = c; }
      
      public override FSharpOption<int> Invoke(FSharpMap<string,int> m) {
        return m.TryFind(Check3.AppId);
      }
    }
    
    [Serializable]
    internal sealed class CurriedStringFunc2 : FSharpFunc<int, string> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, string> Inner;

      [DebuggerNonUserCode]
      internal CurriedStringFunc2(FSharpFunc<int, string> clo3) {
        this.Inner = clo3;
      }
      
      public override string Invoke(int arg30) {
        return this.Inner.Invoke(arg30);
      }
    }
    
    [Serializable]
    internal sealed class CurriedStringFunc22 : FSharpFunc<int, FSharpFunc<int, string>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<int, FSharpFunc<int, string>> Inner;

      [DebuggerNonUserCode]
      internal CurriedStringFunc22(FSharpFunc<int, FSharpFunc<int, string>> clo2) {
        this.Inner = clo2;
      }
      
      public override FSharpFunc<int, string> Invoke(int arg20) {
        FSharpFunc<int, string> clo3 = this.Inner.Invoke(arg20);
        return new CurriedStringFunc2(clo3);
      }
    }
    
    [Serializable]
    internal sealed class CurriedStringFunc3 : FSharpFunc<long, FSharpFunc<int, FSharpFunc<int, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<long, FSharpFunc<int, FSharpFunc<int, string>>> Inner;

      [DebuggerNonUserCode]
      internal CurriedStringFunc3(FSharpFunc<long, FSharpFunc<int, FSharpFunc<int, string>>> clo1) {
        this.Inner = clo1;
      }
      
      public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(long arg10) {
        FSharpFunc<int, FSharpFunc<int, string>> clo2 = this.Inner.Invoke(arg10);
        return new CurriedStringFunc22(clo2);
      }
    }
    
    [Serializable]
    internal sealed class ReadIdsThunk : FSharpFunc<Unit, FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>> {
      public Check Check4;

      [DebuggerNonUserCode]
      internal ReadIdsThunk(Check c) { this.Check4 = c; }
      
      public override FSharpList<Tuple<IntPtr, FSharpOption<FSharpOption<string>>>> Invoke(Unit unitVar0) {
        return Microsoft.FSharp.Collections.ListModule.Map<IntPtr, Tuple<IntPtr, FSharpOption<FSharpOption<string>>>>(HandleWithIdSelector.Instance, this.Check4.Handles);
      }
    }
    
    [Serializable]
    internal sealed class HandleWithIdSelector : FSharpFunc<IntPtr, Tuple<IntPtr, FSharpOption<FSharpOption<string>>>> {
      internal static readonly TaskbarAppId.HandleWithIdSelector Instance = new HandleWithIdSelector();
      
      [DebuggerNonUserCode]
      internal HandleWithIdSelector() {}
      
      public override Tuple<IntPtr, FSharpOption<FSharpOption<string>>> Invoke(IntPtr h) {
        return new Tuple<IntPtr, FSharpOption<FSharpOption<string>>>(h, readId(h));
      }
    }
    
    [Serializable]
    internal sealed class PlaceHandleSelector : FSharpFunc<Tuple<IntPtr, TaskbarAppIdPolicy.Place>, IntPtr> {
      internal static readonly TaskbarAppId.PlaceHandleSelector Instance = new PlaceHandleSelector();
      
      [DebuggerNonUserCode]
      internal PlaceHandleSelector() {}
      
      public override IntPtr Invoke(Tuple<IntPtr, TaskbarAppIdPolicy.Place> tupledArg) {
        return tupledArg.Item1;
      }
    }
    
    [Serializable]
    internal sealed class TupleSecondSelector : FSharpFunc<Tuple<IntPtr, FSharpList<IntPtr>>, FSharpList<IntPtr>> {
      internal static readonly TaskbarAppId.TupleSecondSelector Instance = new TupleSecondSelector();
      
      [DebuggerNonUserCode]
      internal TupleSecondSelector() {}
      
      public override FSharpList<IntPtr> Invoke(Tuple<IntPtr, FSharpList<IntPtr>> tupledArg) {
        return tupledArg.Item2;
      }
    }
    
    [Serializable]
    internal sealed class UnpinnedGivenFilter : OptimizedClosures.FSharpFunc<IntPtr, Given, bool> {
      internal static readonly TaskbarAppId.UnpinnedGivenFilter Instance = new UnpinnedGivenFilter();
      
      [DebuggerNonUserCode]
      internal UnpinnedGivenFilter() {}
      
      public override bool Invoke(IntPtr _arg1, Given g) {
        return !IsWindowGone(g.entryPolicy);
      }
    }
    
    [Serializable]
    internal sealed class GivenPlaceUpdater : OptimizedClosures.FSharpFunc<IntPtr, Given, Given> {
      public Snapshot Snapshot3;

      [DebuggerNonUserCode]
      internal GivenPlaceUpdater(Snapshot s) { this.Snapshot3 = s; }
      
      public override Given Invoke(IntPtr hwnd, Given g) {
        FSharpOption<TaskbarAppIdPolicy.Place> place = this.Snapshot3.placeByHandle.TryFind(hwnd);
        if (place != null && place.Value is TaskbarAppIdPolicy.Place.OnDesktop)
          return new Given(g.entryPolicy, FSharpOption<Guid>.Some(((TaskbarAppIdPolicy.Place.OnDesktop) place.Value).item), g.atPosition, g.rebuiltFlag, g.retriedFlag, g.pausedFlag, g.confirmedFlag);
        return new Given(g.entryPolicy, TaskbarAppIdPolicy.returnDesktop(desktopOf(hwnd)), g.atPosition, g.rebuiltFlag, g.retriedFlag, g.pausedFlag, g.confirmedFlag);
      }
    }
    
    [Serializable]
    internal sealed class UnpinnedWrittenFilter : OptimizedClosures.FSharpFunc<IntPtr, TaskbarAppIdPolicy.Written, bool> {
      internal static readonly TaskbarAppId.UnpinnedWrittenFilter Instance = new UnpinnedWrittenFilter();
      
      [DebuggerNonUserCode]
      internal UnpinnedWrittenFilter() {}
      
      public override bool Invoke(IntPtr _arg2, TaskbarAppIdPolicy.Written e) {
        return !IsWindowGone(e);
      }
    }
    
    [Serializable]
    internal sealed class ProcessMatchPredicate : OptimizedClosures.FSharpFunc<IntPtr, uint, bool> {
      internal static readonly TaskbarAppId.ProcessMatchPredicate Instance = new ProcessMatchPredicate();
      
      [DebuggerNonUserCode]
      internal ProcessMatchPredicate() {}
      
      public override bool Invoke(IntPtr hwnd, uint pid) {
        return IsWindow(hwnd) ? processOf(hwnd) == pid : false;
      }
    }
    
    [Serializable]
    internal sealed class ProcessTupleMatchPredicate : OptimizedClosures.FSharpFunc<IntPtr, Tuple<uint, int, int>, bool> {
      internal static readonly TaskbarAppId.ProcessTupleMatchPredicate Instance = new ProcessTupleMatchPredicate();
      
      [DebuggerNonUserCode]
      internal ProcessTupleMatchPredicate() {}
      
      public override bool Invoke(IntPtr hwnd, Tuple<uint, int, int> tupledArg) {
        return IsWindow(hwnd) ? processOf(hwnd) == tupledArg.Item1 : false;
      }
    }
    
    [Serializable]
    internal sealed class AllMatchSetPredicate : FSharpFunc<FSharpSet<IntPtr>, bool> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<IntPtr, bool> predicate;

      [DebuggerNonUserCode]
      internal AllMatchSetPredicate(FSharpFunc<IntPtr, bool> predicate) {
        this.predicate = predicate;
      }
      
      public override bool Invoke(FSharpSet<IntPtr> set) {
        return Microsoft.FSharp.Collections.SetModule.ForAll<IntPtr>(this.predicate, set);
      }
    }
    
    [Serializable]
    internal sealed class IsWindowPredicate : FSharpFunc<IntPtr, bool> {
      internal static readonly TaskbarAppId.IsWindowPredicate Instance = new IsWindowPredicate();
      
      [DebuggerNonUserCode]
      internal IsWindowPredicate() {}
      
      public override bool Invoke(IntPtr h) {
        return IsWindow(h);
      }
    }
    
    [Serializable]
    internal sealed class PinnedHandleOption : FSharpFunc<Tuple<IntPtr, Held>, FSharpOption<IntPtr>> {
      internal static readonly TaskbarAppId.PinnedHandleOption Instance = new PinnedHandleOption();
      
      [DebuggerNonUserCode]
      internal PinnedHandleOption() {}
      
      public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, Held> tupledArg) {
        return tupledArg.Item2.written.pinned ? FSharpOption<IntPtr>.Some(tupledArg.Item1) : null;
      }
    }
    
    [Serializable]
    internal sealed class AddHandleToSet : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, uint, FSharpSet<IntPtr>> {
      internal static readonly TaskbarAppId.AddHandleToSet Instance = new AddHandleToSet();
      
      [DebuggerNonUserCode]
      internal AddHandleToSet() {}
      
      public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, uint _arg5) {
        return set.Add(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class AddWrittenHandleToSet : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, TaskbarAppIdPolicy.Written, FSharpSet<IntPtr>> {
      internal static readonly TaskbarAppId.AddWrittenHandleToSet Instance = new AddWrittenHandleToSet();
      
      [DebuggerNonUserCode]
      internal AddWrittenHandleToSet() {}
      
      public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, TaskbarAppIdPolicy.Written _arg6) {
        return set.Add(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class AddUnpinningHandleToSet : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, Unpinning, FSharpSet<IntPtr>> {
      internal static readonly TaskbarAppId.AddUnpinningHandleToSet Instance = new AddUnpinningHandleToSet();
      
      [DebuggerNonUserCode]
      internal AddUnpinningHandleToSet() {}
      
      public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, Unpinning _arg7) {
        return set.Add(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class AddGivenHandleToSet : OptimizedClosures.FSharpFunc<FSharpSet<IntPtr>, IntPtr, Given, FSharpSet<IntPtr>> {
      internal static readonly TaskbarAppId.AddGivenHandleToSet Instance = new AddGivenHandleToSet();
      
      [DebuggerNonUserCode]
      internal AddGivenHandleToSet() {}
      
      public override FSharpSet<IntPtr> Invoke(FSharpSet<IntPtr> set, IntPtr hwnd, Given _arg8) {
        return set.Add(hwnd);
      }
    }
    
    [Serializable]
    internal sealed class PlaceLookup : FSharpFunc<IntPtr, TaskbarAppIdPolicy.Place> {
      public Snapshot Snapshot4;

      [DebuggerNonUserCode]
      internal PlaceLookup(Snapshot s) { this.Snapshot4 = s; }
      
      public override TaskbarAppIdPolicy.Place Invoke(IntPtr h) {
        return Microsoft.FSharp.Core.Operators.DefaultArg<TaskbarAppIdPolicy.Place>(this.Snapshot4.placeByHandle.TryFind(h), TaskbarAppIdPolicy.Place.Unknown);
      }
    }
    
    [Serializable]
    internal sealed class UnpinnedHandleOption : FSharpFunc<Tuple<IntPtr, Given>, FSharpOption<IntPtr>> {
      internal static readonly TaskbarAppId.UnpinnedHandleOption Instance = new UnpinnedHandleOption();
      
      [DebuggerNonUserCode]
      internal UnpinnedHandleOption() {}
      
      public override FSharpOption<IntPtr> Invoke(Tuple<IntPtr, Given> tupledArg) {
        return tupledArg.Item2.pausedFlag ? null : FSharpOption<IntPtr>.Some(tupledArg.Item1);
      }
    }
    
    [Serializable]
    internal sealed class GroupNameGenerator : FSharpFunc<Unit, string> {
      internal static readonly TaskbarAppId.GroupNameGenerator Instance = new GroupNameGenerator();
      
      [DebuggerNonUserCode]
      internal GroupNameGenerator() {}
      
      public override string Invoke(Unit a) {
        return "WindowTabs.Group." + Guid.NewGuid().ToString("N");
      }
    }
    
    [Serializable]
    internal sealed class HeldIdSelector : OptimizedClosures.FSharpFunc<IntPtr, Held, string> {
      internal static readonly TaskbarAppId.HeldIdSelector Instance = new HeldIdSelector();
      
      [DebuggerNonUserCode]
      internal HeldIdSelector() {}
      
      public override string Invoke(IntPtr _arg9, Held h) {
        return h.idText;
      }
    }
  }
}
