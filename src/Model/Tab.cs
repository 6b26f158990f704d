using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>A tab: the window it stands for. Equal, ordered and hashed by handle.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class Tab : IEquatable<Tab>, IStructuralEquatable, IComparable<Tab>, IComparable, IStructuralComparable
  {
    public IntPtr item { get; }
    Tab(IntPtr item) { this.item = item; }
    public static Tab NewTab(IntPtr item) => new Tab(item);
    public int Tag => 0;
    public int CompareTo(Tab obj) => obj == null ? 1 : item.ToInt64().CompareTo(obj.item.ToInt64());
    public int CompareTo(object obj) => CompareTo(obj as Tab);
    public int CompareTo(object obj, IComparer comp) => CompareTo(obj as Tab);
    public bool Equals(Tab obj) => obj != null && obj.item == item;
    public bool Equals(Tab obj, IEqualityComparer comp) => Equals(obj);
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as Tab);
    public override bool Equals(object obj) => Equals(obj as Tab);
    public int GetHashCode(IEqualityComparer comp) => item.GetHashCode();
    public override int GetHashCode() => item.GetHashCode();
    public override string ToString() => "Tab " + item;
  }

  /// <summary>The side of the strip a tab keeps to.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class TabAlign : FieldlessUnion<TabAlign>
  {
    TabAlign(int tag) : base(tag) { }
    public static TabAlign Left { get; } = new TabAlign(0);
    public static TabAlign Right { get; } = new TabAlign(1);
    public bool IsLeft => Tag == 0;
    public bool IsRight => Tag == 1;
  }

  /// <summary>The part of a tab a point is over.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public sealed class TabPart : FieldlessUnion<TabPart>
  {
    TabPart(int tag) : base(tag) { }
    public static TabPart TabBackground { get; } = new TabPart(0);
    public static TabPart TabClose { get; } = new TabPart(1);
    public static TabPart TabIcon { get; } = new TabPart(2);
    public static TabPart TabPin { get; } = new TabPart(3);
  }

  /// <summary>What a tab shows of its window: the title and the small (smallIcon) and big (bigIcon) icons.</summary>
  [Serializable]
  public sealed class TabInfo
  {
    public string text { get; }
    public Icon smallIcon { get; }
    public Icon bigIcon { get; }
    public TabInfo(string text, Icon iconSmall, Icon iconBig) { this.text = text; smallIcon = iconSmall; bigIcon = iconBig; }
  }

  /// <summary>
  /// A group as the menus of other groups see it: its strip's handle, its tab titles and count,
  /// its preview image at 100 % and scaled, its windows and their icons (big, small).
  /// </summary>
  [Serializable]
  public sealed class TabGroupInfo
  {
    public IntPtr groupHwnd { get; }
    public FSharpList<string> titles { get; }
    public int count { get; }
    public FSharpOption<Img> normalImage { get; }
    public FSharpOption<Img> scaledImage { get; }
    public FSharpList<IntPtr> windows { get; }
    public FSharpMap<IntPtr, Tuple<FSharpOption<Img>, FSharpOption<Img>>> icons { get; }
    public TabGroupInfo(IntPtr groupHwnd, FSharpList<string> titles, int count, FSharpOption<Img> normalImage, FSharpOption<Img> scaledImage,
      FSharpList<IntPtr> windows, FSharpMap<IntPtr, Tuple<FSharpOption<Img>, FSharpOption<Img>>> icons)
    {
      this.groupHwnd = groupHwnd; this.titles = titles; this.count = count; this.normalImage = normalImage;
      this.scaledImage = scaledImage; this.windows = windows; this.icons = icons;
    }
  }

  /// <summary>The group a closed tab came from: the strip handle it was saved under.</summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class GroupRef
  {
    public abstract int Tag { get; }
    public static GroupRef NewSavedToken(IntPtr item) => new SavedToken(item);
    public sealed class SavedToken : GroupRef { public IntPtr item { get; } internal SavedToken(IntPtr item) { this.item = item; } public override int Tag => 1; }
  }

  /// <summary>Where the groups offered in a "move to group" menu stand: on which display, in what order.</summary>
  public static class LinkGroupLayout
  {
    [Serializable]
    public struct Bounds
    {
      public readonly int x, y, width, height;
      public Bounds(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>NoPrefix with one display; OnDisplay i for the display holding most of the group; OnNoDisplay when none does.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class DisplayPrefix
    {
      public abstract int Tag { get; }
      public static DisplayPrefix NoPrefix { get; } = new _NoPrefix();
      public static DisplayPrefix OnNoDisplay { get; } = new _OnNoDisplay();
      public static DisplayPrefix NewOnDisplay(int item) => new OnDisplay(item);
      public sealed class _NoPrefix : DisplayPrefix { public override int Tag => 0; }
      public sealed class _OnNoDisplay : DisplayPrefix { public override int Tag => 1; }
      public sealed class OnDisplay : DisplayPrefix { public int item { get; } internal OnDisplay(int item) { this.item = item; } public override int Tag => 2; }
    }

    static long overlap(Bounds a, Bounds b)
    {
      long w = Math.Min(a.x + a.width, b.x + b.width) - Math.Max(a.x, b.x);
      long h = Math.Min(a.y + a.height, b.y + b.height) - Math.Max(a.y, b.y);
      return w > 0 && h > 0 ? w * h : 0;
    }

    public static DisplayPrefix displayIndex(Bounds bounds, FSharpList<Bounds> displays)
    {
      if (displays.Length <= 1) return DisplayPrefix.NoPrefix;
      int best = -1; long bestArea = 0, i = 0;
      foreach (var d in displays)
      {
        long area = overlap(bounds, d);
        if (area > bestArea) { best = (int)i; bestArea = area; }
        i++;
      }
      return best < 0 ? DisplayPrefix.OnNoDisplay : DisplayPrefix.NewOnDisplay(best);
    }

    /// <summary>Left to right, then top to bottom; tie orders groups with the same corner.</summary>
    public static Tuple<long, long, T> orderKey<T>(Bounds bounds, T tie) => Tuple.Create((long)bounds.x, (long)bounds.y, tie);
  }

  public static class LinkGroupTabs
  {
    /// <summary>
    /// The tabs with those named in preferred first, in preferred's order, the others after them
    /// in their own order; and how many tabs there are.
    /// </summary>
    public static Tuple<FSharpList<Tuple<a, c>>, int> ordered<a, b, c>(FSharpList<Tuple<a, b>> preferred, FSharpList<Tuple<a, c>> tabs)
    {
      var keys = ListModule.Map(FuncConvert.FromFunc<Tuple<a, b>, a>(p => p.Item1), preferred);
      var sorted = ListModule.SortBy(FuncConvert.FromFunc<Tuple<a, c>, int>(t =>
      {
        var i = ListModule.TryFindIndex(FuncConvert.FromFunc<a, bool>(k => EqualityComparer<a>.Default.Equals(k, t.Item1)), keys);
        return i == null ? int.MaxValue : i.Value;
      }), tabs);
      return Tuple.Create(sorted, tabs.Length);
    }
  }
}
