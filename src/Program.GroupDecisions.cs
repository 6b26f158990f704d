/*
 * Defines small reusable function objects that the group-decision code passes to F# list, map and
 * set operations. Window handles go through lookup and membership predicates, including one that
 * flags a handle held by more than one group. Groups are numbered and turned into GroupState
 * values. Those states then have (group index, handle) pairs filtered out of their window lists,
 * and each is paired with the Display chosen by the decisions for its index. Other closures
 * capture an AppState to publish tab state, move groups between desktops or test whether a handle
 * is tabbable. The rest format decisions, handles and colors as text, and adapt closed-tab and
 * alignment values.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using Qualerel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.PrintfModule;

public static partial class Program
{
  internal sealed partial class GroupWindowListSelector :
    FSharpFunc<IGroup, FSharpList<IntPtr>>
  {
    /// <summary>
    /// Single shared instance that callers reuse instead of allocating a selector for each call.
    /// </summary>
    internal static readonly Program.GroupWindowListSelector Instance =
      new Program.GroupWindowListSelector();
  }
  [Serializable]
  internal sealed class WindowLookup :
    FSharpFunc<IntPtr, FSharpOption<VirtualDesktopGroups.WindowRead>>
  {
    /// <summary>
    /// Per-window reads keyed by handle, captured at construction; Invoke only reads it.
    /// </summary>
    public FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> readMap;
    [DebuggerNonUserCode]
    internal WindowLookup(FSharpMap<IntPtr, VirtualDesktopGroups.WindowRead> readMap) =>
      this.readMap = readMap;

    /// <summary>
    /// MapModule.TryFind returns None for a handle absent from the map instead of throwing, so
    /// unknown handles can be skipped by the caller.
    /// </summary>
    public override FSharpOption<VirtualDesktopGroups.WindowRead> Invoke(
      IntPtr h) =>
      MapModule.TryFind<IntPtr, VirtualDesktopGroups.WindowRead>(h, this.readMap);
  }
  [Serializable]
  internal sealed class GroupHomeAndWindows :
    FSharpFunc<IGroup, Tuple<FSharpOption<Guid>, FSharpList<IntPtr>>>
  {
    [DebuggerNonUserCode]
    internal GroupHomeAndWindows()
    {
    }

    /// <summary>
    /// Pairs the group's optional desktop home with its window handles as they are when Invoke
    /// runs; a group with no home yields None in the first slot.
    /// </summary>
    public override Tuple<FSharpOption<Guid>, FSharpList<IntPtr>> Invoke(
      IGroup g) =>
      new Tuple<FSharpOption<Guid>, FSharpList<IntPtr>>(g.desktopHome, g.windows.listValue);

    internal static readonly Program.GroupHomeAndWindows Instance =
      new Program.GroupHomeAndWindows();
  }
  [Serializable]
  internal sealed class SharedAcrossGroups :
    FSharpFunc<IntPtr, bool>
  {
    /// <summary>
    /// All groups to search; a handle counts as shared only when it appears in at least two of
    /// them.
    /// </summary>
    public FSharpList<IGroup> groups;
    [DebuggerNonUserCode]
    internal SharedAcrossGroups(FSharpList<IGroup> groups) => this.groups = groups;

    /// <summary>
    /// Counts matching groups by filtering the whole list, so each call scans every group once.
    /// Example: a handle in groups 1 and 3 gives a filtered length of 2, which is greater than 1,
    /// so it is shared; a handle in only one group gives 1 and is not.
    /// </summary>
    public override bool Invoke(IntPtr h) =>
      ListModule.Filter<IGroup>(new Program.ContainsWindow(h), this.groups).Length > 1;
  }
  [Serializable]
  internal sealed class ContainsWindow :
    FSharpFunc<IGroup, bool>
  {
    public IntPtr Hwnd;
    [DebuggerNonUserCode]
    internal ContainsWindow(IntPtr h) => this.Hwnd = h;

    public override bool Invoke(IGroup g)
    {
      // The group's current window list is read on each call.
      List2<IntPtr> windows =
        g.windows;
      FSharpFunc<IntPtr, bool> matches =
        new Program.MatchesWindow(this.Hwnd);
      // TryFind stops at the first equal handle and returns None, which is null, when there is no
      // match; the null test turns that into false.
      return ListModule.TryFind<IntPtr>(matches, windows.listValue) != null;
    }
  }
  [Serializable]
  internal sealed class MatchesWindow :
    FSharpFunc<IntPtr, bool>
  {
    public IntPtr Hwnd;
    [DebuggerNonUserCode]
    internal MatchesWindow(IntPtr h) => this.Hwnd = h;

    /// <summary>
    /// IntPtr compares by value, so two wrappers around the same handle match.
    /// </summary>
    public override bool Invoke(IntPtr h) => h == this.Hwnd;
  }
  [Serializable]
  internal sealed class IndexedGroup :
    OptimizedClosures.FSharpFunc<int, IGroup, Tuple<int, IGroup>>
  {
    [DebuggerNonUserCode]
    internal IndexedGroup()
    {
    }

    /// <summary>
    /// Two-argument closure that tuples a position with its group, so each group carries its
    /// position into ToGroupState.
    /// </summary>
    public override Tuple<int, IGroup> Invoke(int i, IGroup g) =>
      new Tuple<int, IGroup>(i, g);

    internal static readonly Program.IndexedGroup Instance =
      new Program.IndexedGroup();
  }
  [Serializable]
  internal sealed class ToGroupState :
    FSharpFunc<Tuple<int, IGroup>, VirtualDesktopGroups.GroupState>
  {
    [DebuggerNonUserCode]
    internal ToGroupState()
    {
    }

    public override VirtualDesktopGroups.GroupState Invoke(
      Tuple<int, IGroup> tupledArg)
    {
      // Unpacks the pair produced by IndexedGroup before handing both parts to groupStateOf.
      int index =
        tupledArg.Item1;
      IGroup group =
        tupledArg.Item2;
      // The position is passed through as the first argument of groupStateOf.
      return Program.groupStateOf(index, group);
    }

    internal static readonly Program.ToGroupState Instance =
      new Program.ToGroupState();
  }
  [Serializable]
  internal sealed class RemoveLeaving :
    FSharpFunc<VirtualDesktopGroups.GroupState, VirtualDesktopGroups.GroupState>
  {
    /// <summary>
    /// (group index, handle) pairs to drop; a handle is removed only from the group whose index
    /// matches, so the same handle stays in other groups.
    /// </summary>
    public FSharpList<Tuple<int, IntPtr>> leaving;
    [DebuggerNonUserCode]
    internal RemoveLeaving(FSharpList<Tuple<int, IntPtr>> leaving) => this.leaving = leaving;

    /// <summary>
    /// Builds a new state with only the window list filtered; indexValue, homeValue and displayValue are carried over
    /// unchanged.
    /// </summary>
    public override VirtualDesktopGroups.GroupState Invoke(
      VirtualDesktopGroups.GroupState s) =>
      new VirtualDesktopGroups.GroupState(s.indexValue, ListModule.Filter<IntPtr>(new Program.NotLeaving(this.leaving, s), s.windowsValue), s.homeValue, s.displayValue);
  }
  [Serializable]
  internal sealed class NotLeaving :
    FSharpFunc<IntPtr, bool>
  {
    public FSharpList<Tuple<int, IntPtr>> leaving;
    /// <summary>
    /// The state being filtered; only its indexValue is used, to build the pair looked up in
    /// leaving.
    /// </summary>
    public VirtualDesktopGroups.GroupState State;
    [DebuggerNonUserCode]
    internal NotLeaving(FSharpList<Tuple<int, IntPtr>> leaving, VirtualDesktopGroups.GroupState s)
    {
      this.leaving = leaving;
      this.State = s;
    }

    public override bool Invoke(IntPtr h)
    {
      int index =
        this.State.indexValue;
      Tuple<int, IntPtr> entry =
        new Tuple<int, IntPtr>(index, h);
      // Keeps h unless listContains finds (State.indexValue, h) in leaving. Example: with leaving
      // holding (2, h), h is dropped from the state with index 2 but kept in the state with index
      // 0.
      return !Program.listContains<Tuple<int, IntPtr>>(entry, this.leaving);
    }
  }
  [Serializable]
  internal sealed class RemoveSurplus :
    FSharpFunc<VirtualDesktopGroups.GroupState, VirtualDesktopGroups.GroupState>
  {
    /// <summary>
    /// (group index, handle) pairs to remove, matched per group the same way as the leaving pairs.
    /// </summary>
    public FSharpList<Tuple<int, IntPtr>> surplus;
    [DebuggerNonUserCode]
    internal RemoveSurplus(FSharpList<Tuple<int, IntPtr>> surplus) => this.surplus = surplus;

    /// <summary>
    /// Same shape as RemoveLeaving but filters by the surplus pairs; index, home and display are
    /// carried over unchanged.
    /// </summary>
    public override VirtualDesktopGroups.GroupState Invoke(
      VirtualDesktopGroups.GroupState s) =>
      new VirtualDesktopGroups.GroupState(s.indexValue, ListModule.Filter<IntPtr>(new Program.NotSurplus(this.surplus, s), s.windowsValue), s.homeValue, s.displayValue);
  }
  [Serializable]
  internal sealed class NotSurplus :
    FSharpFunc<IntPtr, bool>
  {
    public FSharpList<Tuple<int, IntPtr>> surplus;
    public VirtualDesktopGroups.GroupState State;
    [DebuggerNonUserCode]
    internal NotSurplus(FSharpList<Tuple<int, IntPtr>> surplus, VirtualDesktopGroups.GroupState s)
    {
      this.surplus = surplus;
      this.State = s;
    }

    public override bool Invoke(IntPtr h)
    {
      int index =
        this.State.indexValue;
      Tuple<int, IntPtr> entry =
        new Tuple<int, IntPtr>(index, h);
      // Keeps h unless listContains finds (State.indexValue, h) in surplus, so removal is scoped
      // to this one group.
      return !Program.listContains<Tuple<int, IntPtr>>(entry, this.surplus);
    }
  }
  [Serializable]
  internal sealed class PublishSeveral :
    FSharpFunc<IntPtr, Unit>
  {
    public AppState @this;
    /// <summary>
    /// Handles that get their tab state published; every other handle is ignored.
    /// </summary>
    public FSharpSet<IntPtr> several;
    /// <summary>
    /// Group passed to publishTabState together with each selected handle.
    /// </summary>
    public IGroup Group;
    public override Unit Invoke(IntPtr h)
    {
      // Both branches return unit (null), so the result carries nothing and the call matters only
      // for its side effect.
      if (this.several.Contains(h))
      {
        this.@this.publishTabState(this.Group, h);
        return null;
      }
      return null;
    }
  }
  [Serializable]
  internal sealed class DecisionForIndex :
    FSharpFunc<VirtualDesktopGroups.GroupDecision, bool>
  {
    public int Index;
    [DebuggerNonUserCode]
    internal DecisionForIndex(int i) => this.Index = i;

    /// <summary>
    /// Selects decisions whose indexValue equals Index; several or none may match.
    /// </summary>
    public override bool Invoke(VirtualDesktopGroups.GroupDecision dec) =>
      dec.indexValue == this.Index;
  }
  [Serializable]
  internal sealed class ApplyDecisions :
    FSharpFunc<VirtualDesktopGroups.GroupState, Tuple<VirtualDesktopGroups.GroupState, VirtualDesktopGroups.Display>>
  {
    /// <summary>
    /// Full decision list; decidedDisplay picks from it by each state's indexValue.
    /// </summary>
    public FSharpList<VirtualDesktopGroups.GroupDecision> decisions;
    [DebuggerNonUserCode]
    internal ApplyDecisions(FSharpList<VirtualDesktopGroups.GroupDecision> decisions) => this.decisions = decisions;

    /// <summary>
    /// Each state is paired with the Display that decidedDisplay derives from the decisions for that state's
    /// index.
    /// </summary>
    public override Tuple<VirtualDesktopGroups.GroupState, VirtualDesktopGroups.Display> Invoke(
      VirtualDesktopGroups.GroupState s) =>
      new Tuple<VirtualDesktopGroups.GroupState, VirtualDesktopGroups.Display>(s, Program.decidedDisplay(this.decisions, s.indexValue));
  }
  [Serializable]
  internal sealed class IsTabbableUngrouped :
    FSharpFunc<IntPtr, bool>
  {
    internal IsTabbableUngrouped(AppState @this) { this.@this = @this; }
    public AppState @this;
    public override bool Invoke(IntPtr h)
    {
      // The awaiting set is read from AppState on each call, so the current set applies rather
      // than one captured when the closure was built.
      Set2<IntPtr> awaiting =
        this.@this.isDroppedAndAwaitingGrouping.value;
      // Handles dropped and waiting to be grouped are rejected before any window lookup is made.
      if (!awaiting.@set.Contains(h))
      {
        bool tabbable;
        try
        {
          tabbable = this.@this.isTabbableWindow(this.@this.os.windowFromHwnd.Invoke(h));
        }
        catch (Exception)
        {
          tabbable = false;
        }
        return tabbable;
      }
      return false;
    }
  }
  [Serializable]
  internal sealed class MoveVisitor :
    FSharpFunc<VirtualDesktopGroups.Visit, Unit>
  {
    internal MoveVisitor(AppState @this, FSharpMap<int, IGroup> keyed, Guid targetGuid) { this.@this = @this; this.keyed = keyed; this.TargetGuid = targetGuid; }
    public AppState @this;
    public FSharpMap<int, IGroup> keyed;
    public Guid TargetGuid;
    public override Unit Invoke(VirtualDesktopGroups.Visit move)
    {
      // The F# map indexer throws KeyNotFoundException when groupValue is not a key in keyed.
      // Every visit is moved to the same TargetGuid.
      this.@this.moveDesktopGroup(this.keyed[move.groupValue], move.windowsValue, this.TargetGuid);
      return null;
    }
  }
  [Serializable]
  internal sealed class StringWrapA :
    FSharpFunc<string, string>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, string> InnerFunction;
    [DebuggerNonUserCode]
    internal StringWrapA(FSharpFunc<string, string> clo3) => this.InnerFunction = clo3;

    /// <summary>
    /// Forwards the last string argument. ChainedStringFormatA and FormatPipelineOuter wrap the
    /// earlier stages, so a curried three-string format is applied one argument at a time.
    /// </summary>
    public override string Invoke(string arg30) => this.InnerFunction.Invoke(arg30);
  }
  [Serializable]
  internal sealed class ChainedStringFormatA :
    FSharpFunc<string, FSharpFunc<string, string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;
    [DebuggerNonUserCode]
    internal ChainedStringFormatA(FSharpFunc<string, FSharpFunc<string, string>> clo2) => this.InnerFunction = clo2;

    public override FSharpFunc<string, string> Invoke(string arg20)
    {
      FSharpFunc<string, string> next =
        this.InnerFunction.Invoke(arg20);
      // Applies the second argument and wraps the result so the third can follow.
      return new Program.StringWrapA(next);
    }
  }
  [Serializable]
  internal sealed class FormatPipelineOuter :
    FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> InnerFunction;
    [DebuggerNonUserCode]
    internal FormatPipelineOuter(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo1) => this.InnerFunction = clo1;

    public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(
      string arg10)
    {
      FSharpFunc<string, FSharpFunc<string, string>> next =
        this.InnerFunction.Invoke(arg10);
      // Applies the first argument; the returned function still expects two more strings.
      return new Program.ChainedStringFormatA(next);
    }
  }
  [Serializable]
  internal sealed class HexHandle :
    FSharpFunc<IntPtr, string>
  {
    [DebuggerNonUserCode]
    internal HexHandle()
    {
    }

    /// <summary>
    /// %X prints the 64-bit value as uppercase hex with no prefix or padding. Example: a handle of
    /// 255 gives "FF".
    /// </summary>
    public override string Invoke(IntPtr h) =>
      PrintFormatToStringThen<FSharpFunc<long, string>>(new PrintfFormat<FSharpFunc<long, string>, Unit, string, string, long>("%X")).Invoke(h.ToInt64());

    internal static readonly Program.HexHandle Instance =
      new Program.HexHandle();
  }
  [Serializable]
  internal sealed class DescribeDecision :
    FSharpFunc<VirtualDesktopGroups.GroupDecision, string>
  {
    public FSharpMap<int, IGroup> keyed;
    [DebuggerNonUserCode]
    internal DescribeDecision(FSharpMap<int, IGroup> keyed) => this.keyed = keyed;

    /// <summary>
    /// Builds a label "handle:display@desktop". Example: group handle 0x1A2B, Display.Shown and a
    /// desktop whose string form starts with "abcdef12" give "1A2B:shown@abcdef12".
    /// </summary>
    public override string Invoke(VirtualDesktopGroups.GroupDecision dec)
    {
      FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>> format =
        PrintFormatToStringThen<FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<long, string, string>>("%X:%s@%s"));
      FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>> formatter =
        new Program.FormatPipelineInner(format);
      long h;
      // Any failure while looking up the group or reading its handle, such as an index missing
      // from keyed, yields 0 instead of throwing, so a label is still produced.
      try
      {
        IntPtr hwnd = this.keyed[dec.indexValue].hwnd;
        h = hwnd.ToInt64();
      }
      catch (Exception)
      {
        h = 0L;
      }
      string display =
        dec.displayValue.Equals(VirtualDesktopGroups.Display.Shown, GenericEqualityComparer) ? "shown" : "hidden";
      string desktop;
      FSharpOption<Guid> desktopId =
        dec.desktopValue;
      if (desktopId != null)
      {
        object value = desktopId.Value;
        IFormattable formattable = value as IFormattable;
        // A Guid formatted with a null format string uses its default hyphenated form, and the
        // invariant culture keeps the text independent of locale.
        string text =
          formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        // Keeps the first eight characters, the leading block of that form.
        desktop = text.Substring(0, 8);
      }
      else
      {
        // A decision without a desktop is labelled with a question mark.
        desktop = "?";
      }
      // InvokeFast applies the handle, display and desktop to the curried formatter in one call.
      return FSharpFunc<long, string>.InvokeFast<string, string>(formatter, h, display, desktop);
    }
  }
  [Serializable]
  internal sealed class StringWrapB :
    FSharpFunc<string, string>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, string> InnerFunction;
    [DebuggerNonUserCode]
    internal StringWrapB(FSharpFunc<string, string> clo3) => this.InnerFunction = clo3;

    /// <summary>
    /// Forwards the last string, the inner stage of the formatter built in DescribeDecision.
    /// </summary>
    public override string Invoke(string arg30) => this.InnerFunction.Invoke(arg30);
  }
  [Serializable]
  internal sealed class ChainedStringFormatB :
    FSharpFunc<string, FSharpFunc<string, string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, string>> InnerFunction;
    [DebuggerNonUserCode]
    internal ChainedStringFormatB(FSharpFunc<string, FSharpFunc<string, string>> clo2) => this.InnerFunction = clo2;

    public override FSharpFunc<string, string> Invoke(string arg20)
    {
      FSharpFunc<string, string> next =
        this.InnerFunction.Invoke(arg20);
      // Applies the display string and wraps the result so the desktop string can follow.
      return new Program.StringWrapB(next);
    }
  }
  [Serializable]
  internal sealed class FormatPipelineInner :
    FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>> InnerFunction;
    [DebuggerNonUserCode]
    internal FormatPipelineInner(FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, string>>> clo1) => this.InnerFunction = clo1;

    public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(
      long arg10)
    {
      FSharpFunc<string, FSharpFunc<string, string>> next =
        this.InnerFunction.Invoke(arg10);
      // Takes the handle value first, then returns a ChainedStringFormatB for the two remaining
      // strings.
      return new Program.ChainedStringFormatB(next);
    }
  }
  [Serializable]
  internal sealed class IsInGroupCheck :
    FSharpFunc<IntPtr, bool>
  {
    internal IsInGroupCheck(AppState @this) { this.@this = @this; }
    public AppState @this;
    /// <summary>
    /// Wraps isInGroup so it can be passed where an F# predicate over handles is expected.
    /// </summary>
    public override bool Invoke(IntPtr hwnd) => this.@this.isInGroup(hwnd);
  }
  [Serializable]
  internal sealed class ClosedTabIsTabbed :
    FSharpFunc<Program.ClosedTabInfo, bool>
  {
    [DebuggerNonUserCode]
    internal ClosedTabIsTabbed()
    {
    }

    /// <summary>
    /// Keeps closed-tab entries for which closedTabIsTabbed holds.
    /// </summary>
    public override bool Invoke(Program.ClosedTabInfo info) =>
      Program.closedTabIsTabbed(info);

    internal static readonly Program.ClosedTabIsTabbed Instance =
      new Program.ClosedTabIsTabbed();
  }
  [Serializable]
  internal sealed class ClosedTabNotTabbed :
    FSharpFunc<Program.ClosedTabInfo, bool>
  {
    [DebuggerNonUserCode]
    internal ClosedTabNotTabbed()
    {
    }

    /// <summary>
    /// Exact negation of ClosedTabIsTabbed, both resting on closedTabIsTabbed.
    /// </summary>
    public override bool Invoke(Program.ClosedTabInfo x) =>
      !Program.closedTabIsTabbed(x);

    internal static readonly Program.ClosedTabNotTabbed Instance =
      new Program.ClosedTabNotTabbed();
  }
  [Serializable]
  internal sealed class ClosedTabNotTabbedCopy :
    FSharpFunc<Program.ClosedTabInfo, bool>
  {
    [DebuggerNonUserCode]
    internal ClosedTabNotTabbedCopy()
    {
    }

    /// <summary>
    /// Same negation as ClosedTabNotTabbed, so the two give identical results for every entry.
    /// </summary>
    public override bool Invoke(Program.ClosedTabInfo x) =>
      !Program.closedTabIsTabbed(x);

    internal static readonly Program.ClosedTabNotTabbedCopy Instance =
      new Program.ClosedTabNotTabbedCopy();
  }
  [Serializable]
  internal sealed class FilterClosedTabs :
    FSharpFunc<FSharpList<Program.ClosedTabInfo>, FSharpList<Program.ClosedTabInfo>>
  {
    /// <summary>
    /// Predicate deciding which closed-tab entries to keep; the closure supplied here sets whether
    /// tabbed or untabbed entries survive.
    /// </summary>
    public FSharpFunc<Program.ClosedTabInfo, bool> stillTabbed;
    [DebuggerNonUserCode]
    internal FilterClosedTabs(FSharpFunc<Program.ClosedTabInfo, bool> stillTabbed) => this.stillTabbed = stillTabbed;

    public override FSharpList<Program.ClosedTabInfo> Invoke(
      FSharpList<Program.ClosedTabInfo> list) =>
      ListModule.Filter<Program.ClosedTabInfo>(this.stillTabbed, list);
  }
  [Serializable]
  internal sealed class ColorHexFormatterA :
    FSharpFunc<Color, string>
  {
    [DebuggerNonUserCode]
    internal ColorHexFormatterA()
    {
    }

    /// <summary>
    /// Delegates to colorToRRGGBBAA; the other two color formatter classes do the same, so all
    /// three give the same text for a color.
    /// </summary>
    public override string Invoke(Color c) => Program.colorToRRGGBBAA(c);

    internal static readonly Program.ColorHexFormatterA Instance =
      new Program.ColorHexFormatterA();
  }
  [Serializable]
  internal sealed class ColorHexFormatterB :
    FSharpFunc<Color, string>
  {
    [DebuggerNonUserCode]
    internal ColorHexFormatterB()
    {
    }

    /// <summary>
    /// Identical to ColorHexFormatterA, including the shared conversion.
    /// </summary>
    public override string Invoke(Color c) => Program.colorToRRGGBBAA(c);

    internal static readonly Program.ColorHexFormatterB Instance =
      new Program.ColorHexFormatterB();
  }
  [Serializable]
  internal sealed class ColorHexFormatterC :
    FSharpFunc<Color, string>
  {
    [DebuggerNonUserCode]
    internal ColorHexFormatterC()
    {
    }

    /// <summary>
    /// Identical to the other two formatters.
    /// </summary>
    public override string Invoke(Color c) => Program.colorToRRGGBBAA(c);

    internal static readonly Program.ColorHexFormatterC Instance =
      new Program.ColorHexFormatterC();
  }
  [Serializable]
  internal sealed class SavedAlignFromTabAlign :
    FSharpFunc<TabAlign, SavedTabState.SavedAlign>
  {
    [DebuggerNonUserCode]
    internal SavedAlignFromTabAlign()
    {
    }

    /// <summary>
    /// Converts a live TabAlign into its saved form through savedAlignOfTabAlign.
    /// </summary>
    public override SavedTabState.SavedAlign Invoke(TabAlign _arg1) =>
      Program.savedAlignOfTabAlign(_arg1);

    internal static readonly Program.SavedAlignFromTabAlign Instance =
      new Program.SavedAlignFromTabAlign();
  }
  [Serializable]
  internal sealed partial class OptionIdentity :
    FSharpFunc<FSharpOption<string>, FSharpOption<string>>
  {
    [DebuggerNonUserCode]
    internal OptionIdentity()
    {
    }

    /// <summary>
    /// Returns the option unchanged, None included, where a mapping function is required but no
    /// change is wanted.
    /// </summary>
    public override FSharpOption<string> Invoke(FSharpOption<string> x) => x;
  }
}
