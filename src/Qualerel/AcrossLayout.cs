/*
 * Immutable record describing one laid-out tab strip: its rows, the visible range along y, scroll
 * and button sizes, counts, strip extents and the placed tabs, each with two integers and its
 * sprite. Equality and hashing compare rows and the view fields here, then hand the remaining
 * fields to ControlEventBindings2 helpers. Hit testing runs through tryHit: it filters a point
 * against the strip width and the view range, asks TabEdgeLayout.rowAt for the tab at that y, and
 * maps that tab back to its placed entry. partAt and rowOf build on the same placed list.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using EventBindings;

namespace Qualerel {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class AcrossLayout : IEquatable<AcrossLayout>, IStructuralEquatable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal TabEdgeLayout.Rows tabRows;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int viewStartPos;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int viewSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int scrollOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int buttonSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int tabCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int stripExtent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int stripSpan;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int totalLength;

    /// <summary>
    /// Placed tabs in list order; tryHit reads only the head's sprite to choose the hit geometry
    /// for every row, and rowOf and tryHit's fallback search take the first matching entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpList<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> placedTabs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int hiddenBeforeCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int hiddenAfterCount;

    public TabEdgeLayout.Rows rows {
      [DebuggerNonUserCode]
      get {
        return this.tabRows;
      }
    }

    public int viewStart {
      [DebuggerNonUserCode]
      get {
        return this.viewStartPos;
      }
    }

    public int viewLength {
      [DebuggerNonUserCode]
      get {
        return this.viewSize;
      }
    }

    public int scroll {
      [DebuggerNonUserCode]
      get {
        return this.scrollOffset;
      }
    }

    public int button {
      [DebuggerNonUserCode]
      get {
        return this.buttonSize;
      }
    }

    public int count {
      [DebuggerNonUserCode]
      get {
        return this.tabCount;
      }
    }

    public int stripWidth {
      [DebuggerNonUserCode]
      get {
        return this.stripExtent;
      }
    }

    public int stripLength {
      [DebuggerNonUserCode]
      get {
        return this.stripSpan;
      }
    }

    public int layoutLength {
      [DebuggerNonUserCode]
      get {
        return this.totalLength;
      }
    }

    public FSharpList<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> placed {
      [DebuggerNonUserCode]
      get {
        return this.placedTabs;
      }
    }

    public int hiddenBefore {
      [DebuggerNonUserCode]
      get {
        return this.hiddenBeforeCount;
      }
    }

    public int hiddenAfter {
      [DebuggerNonUserCode]
      get {
        return this.hiddenAfterCount;
      }
    }

    public AcrossLayout(TabEdgeLayout.Rows rows, int viewStart, int viewLength, int scroll, int button, int count, int stripWidth, int stripLength, int layoutLength, FSharpList<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> placed, int hiddenBefore, int hiddenAfter) {
      this.tabRows       = rows;
      this.viewStartPos  = viewStart;
      this.viewSize      = viewLength;
      this.scrollOffset  = scroll;
      this.buttonSize     = button;
      this.tabCount       = count;
      this.stripExtent    = stripWidth;
      this.stripSpan      = stripLength;
      this.totalLength    = layoutLength;
      this.placedTabs        = placed;
      this.hiddenBeforeCount = hiddenBefore;
      this.hiddenAfterCount  = hiddenAfter;
    }
    /// <summary>
    /// Uses F# %+A formatting, which prints the record with its field names.
    /// </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AcrossLayout, string>>(
          new PrintfFormat<FSharpFunc<AcrossLayout, string>, Unit, string, string, AcrossLayout>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Delegates the hash to ControlEventBindings2.HashAcrossLayout with the given comparer; the
    /// parameterless override passes F#'s generic equality comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        return ControlEventBindings2.HashAcrossLayout(comp, this, null);
      }
      return 0;
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Short-circuits on rows (compared with comp), viewStart and viewLength, then delegates the
    /// rest to EqualsAcrossLayoutWith; a null obj gives false.
    /// </summary>
    public bool Equals(AcrossLayout obj, IEqualityComparer comp) {
      if (this != null) {
        if (obj != null) {
          if (this.rows.Equals(obj.rows, comp)) {
            if (this.viewStart == obj.viewStart) {
              if (this.viewLength == obj.viewLength) {
                return ControlEventBindings2.EqualsAcrossLayoutWith(this, obj, comp, null);
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }
    /// <summary>
    /// Any obj that is not an AcrossLayout, null included, compares unequal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      AcrossLayout obj2 = this;
      object objTemp = obj;
      AcrossLayout x = objTemp as AcrossLayout;
      if (x != null) {
        return obj2.Equals(x, comp);
      }
      return false;
    }
    /// <summary>
    /// Returns the two integers and sprite of the first placed entry that RowOfTab picks for tab,
    /// or None when no entry matches.
    /// </summary>
    public FSharpOption<Tuple<int, int, AcrossTabSprite<Tab>>> rowOf(Tab tab) {
      return ListModule.TryPick<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, Tuple<int, int, AcrossTabSprite<Tab>>>(
          new ControlEventBindings2.RowOfTab(tab), placed);
    }
    /// <summary>
    /// Returns None (null) unless x is in [0, stripWidth) and y in [viewStart, viewStart +
    /// viewLength); with viewStart 10 and viewLength 100, y values 10 through 109 pass and 110
    /// fails.
    /// </summary>
    public FSharpOption<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> tryHit(PixelPoint pt) {
      if (pt.x >= 0 && pt.x < stripWidth) {
        if (pt.y >= viewStart && pt.y < viewStart + viewLength) {
          // Each placed entry is reduced to a (tab, int) pair, the list form that rowAt takes.
          FSharpList<Tuple<Tab, int>> rows = ListModule.Map<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, Tuple<Tab, int>>(
              ControlEventBindings2.TabRowStart.Instance, placed);
          FSharpList<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> placed2 = placed;
          // An empty placed list has no sprite to read the shape from, so nothing can be hit.
          if (placed2.IsEmpty) { return null; }
          FSharpList<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> matchValue = placed2;
          AcrossTabSprite<Tab> s = matchValue.HeadOrDefault.Item4;
          // Box shapes use half the band for both inset and window, so band 8 gives 4 and 4; other
          // shapes use inset 0 and half the rows' overlap as window, clamped at 0, so overlap 6
          // gives 3 and overlap -6 gives 0.
          double inset = (TabShape.isBox(s.appearanceValue.shape) ?
              s.bandValue / 2 : 0d);
          double window = (TabShape.isBox(s.appearanceValue.shape) ?
              s.bandValue / 2 : Math.Max(0d, tabRows.overlapValue / 2d));
          FSharpOption<Tab> patternInput =
              TabEdgeLayout.rowAt<Tab>(tabRows, rows, inset, window, pt.y);
          FSharpOption<Tuple<Tab, int, int, AcrossTabSprite<Tab>>> matchValue2 = OptionModule.Bind<Tab, Tuple<Tab, int, int, AcrossTabSprite<Tab>>>(
              new ControlEventBindings2.PlacedOfTab(this), patternInput);
          // When rowAt finds no row, or its tab has no placed entry, only the rounded vertical
          // line shape gets a second pass that tests every placed entry with RoundedLineHit; other
          // shapes report no hit.
          if (matchValue2 == null) {
            if (string.Equals(TabShape.normalize(s.appearanceValue.shape), "Rounded vertical line")) {
              return ListModule.TryFind<Tuple<Tab, int, int, AcrossTabSprite<Tab>>>(
                  new ControlEventBindings2.RoundedLineHit(this, pt, rows), placed);
            }
            return matchValue2;
          }
          return matchValue2;
        }
        return null;
      }
      return null;
    }
    /// <summary>
    /// Maps a hit to its tab and part through PartOfHit; a miss from tryHit stays None.
    /// </summary>
    public FSharpOption<Tuple<Tab, TabPart>> partAt(PixelPoint pt) {
      AcrossLayout obj = this;
      return OptionModule.Map<Tuple<Tab, int, int, AcrossTabSprite<Tab>>, Tuple<Tab, TabPart>>(
          new ControlEventBindings2.PartOfHit(this, pt), obj.tryHit(pt));
    }
    /// <summary>
    /// Checks rows and viewStart here and leaves the remaining fields to EqualsAcrossLayout; a null
    /// obj gives false.
    /// </summary>
    public bool Equals(AcrossLayout obj) {
      if (this != null) {
        if (obj != null) {
          if (this.rows.Equals(obj.rows)) {
            if (this.viewStart == obj.viewStart) {
              return ControlEventBindings2.EqualsAcrossLayout(this, obj, null);
            }
            return false;
          }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }
    public sealed override bool Equals(object obj) {
      object objTemp = obj;
      AcrossLayout x = objTemp as AcrossLayout;
      if (x != null) {
        return this.Equals(x);
      }
      return false;
    }
  }
}
