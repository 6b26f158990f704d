/*
 * Supplies the small function objects and records that tab-edge layout code uses when filtering
 * drag groups, finding hidden rows, hit-testing rows and matching remembered snap rooms, plus a
 * retry state machine for external snapping. Each FSharpFunc subclass stores its inputs in fields
 * when built and reads them on every Invoke, so one instance can be passed as a predicate or
 * projection and called many times. Reserve and ExternalSnapRoomMemory are immutable records with
 * value equality, hashing and ordering; their comparison and hashing partly call helpers on
 * TabEdgeLayout. ExternalSnapRetry.transition is a pure function: the caller holds the State,
 * passes each Input in and gets back the next State with an Action. timerDelay and waitsForSettle
 * use the same State to time the next step.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
  public static partial class TabEdgeLayout
  {
    internal sealed partial class DragGroupFilter<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
      /// <summary>
      /// Accepts an element only when ContainsElement reports it is absent from the captured drag
      /// group, so filtering with it drops the dragged items.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal DragGroupFilter(global::Microsoft.FSharp.Collections.FSharpList<T> dragGroup)
      {
        this.dragGroup = dragGroup;
      }

      public override bool Invoke(T t)
      {
        return !global::Qualerel.TabEdgeLayout.ContainsElement<T>(t, this.dragGroup);
      }
    }

    /// <summary>
    /// Counterpart to DragGroupFilter that selects items in the captured drag group, tested with
    /// ContainsMember rather than ContainsElement.
    /// </summary>
    [global::System.Serializable]
    internal sealed class InDragGroupPredicate<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
    {
      public global::Microsoft.FSharp.Collections.FSharpList<T> dragGroup;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal InDragGroupPredicate(global::Microsoft.FSharp.Collections.FSharpList<T> dragGroup)
      {
        this.dragGroup = dragGroup;
      }

      public override bool Invoke(T t)
      {
        return global::Qualerel.TabEdgeLayout.ContainsMember<T>(t, this.dragGroup);
      }
    }

    /// <summary>
    /// True only for offsets strictly before the captured scroll position; an offset equal to
    /// scroll is not counted.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BeforeScrollPredicate : global::Microsoft.FSharp.Core.FSharpFunc<int, bool>
    {
      public int scroll;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal BeforeScrollPredicate(int scroll)
      {
        this.scroll = scroll;
      }

      public override bool Invoke(int s)
      {
        return s < this.scroll;
      }
    }

    /// <summary>
    /// Flags a row whose far end runs past the end of the visible window, which ends at scroll +
    /// view.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HiddenRowFilter : global::Microsoft.FSharp.Core.FSharpFunc<int, bool>
    {
      public global::Qualerel.TabEdgeLayout.Rows rows;

      public int view;

      public int scroll;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HiddenRowFilter(global::Qualerel.TabEdgeLayout.Rows rows, int view, int scroll)
      {
        this.rows = rows;
        this.view = view;
        this.scroll = scroll;
      }

      public override bool Invoke(int s)
      {
        // With scroll 100, view 300 and row length 40, offset 370 ends at 410 > 400 and is
        // flagged, while offset 360 ends exactly at 400 and is not.
        return s + this.rows.lengthValue > this.scroll + this.view;
      }
    }

    /// <summary>
    /// Projects the int half of an (id, int) pair; it holds no state, so one shared Instance per id
    /// type serves every caller.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ItemIndexSelector<id> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<id, int>, int>
    {
      internal static readonly global::Qualerel.TabEdgeLayout.ItemIndexSelector<id> Instance = new global::Qualerel.TabEdgeLayout.ItemIndexSelector<id>();

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ItemIndexSelector()
      {
      }

      public override int Invoke(global::System.Tuple<id, int> tupledArg)
      {
        return tupledArg.Item2;
      }
    }

    /// <summary>
    /// Hit-tests the position at against the row at index i of sorted and returns Some id when at
    /// lies inside that row's band, otherwise None. It takes the index so it can read the
    /// neighbouring entries, and the neighbour arithmetic expects sorted to be in ascending offset
    /// order.
    /// </summary>
    [global::System.Serializable]
    internal sealed class HitTestRowBand<id> : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::System.Tuple<id, int>, global::Microsoft.FSharp.Core.FSharpOption<id>>
    {
      public global::Qualerel.TabEdgeLayout.Rows rows;

      public double leading;

      public double trailing;

      public int at;

      public global::System.Tuple<id, int>[] sorted;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HitTestRowBand(global::Qualerel.TabEdgeLayout.Rows rows, double leading, double trailing, int at, global::System.Tuple<id, int>[] sorted)
      {
        this.rows = rows;
        this.leading = leading;
        this.trailing = trailing;
        this.at = at;
        this.sorted = sorted;
      }

      public override global::Microsoft.FSharp.Core.FSharpOption<id> Invoke(int i, global::System.Tuple<id, int> tupledArg)
      {
        id item = tupledArg.Item1;
        int offset = tupledArg.Item2;
        // A neighbour counts as adjacent when its offset is within one pitch of this row's offset;
        // only then is the gap between the two rows shared.
        bool nearPrevious = i > 0 && offset - this.sorted[i - 1].Item2 <= this.rows.pitch;
        bool nearNext = i + 1 < this.sorted.Length && this.sorted[i + 1].Item2 - offset <= this.rows.pitch;
        // With an adjacent neighbour the boundary is the midpoint between one row's end and the
        // next row's start, and row i's end uses the same expression as row i+1's start, so their
        // bands meet exactly; otherwise the row's own edge is inset by leading or trailing.
        // Example: pitch 30, length 24, offsets 0, 30, 60, row i = 1 at 30: start = (0 + 24 + 30)
        // / 2 = 27, end = (30 + 24 + 60) / 2 = 57.
        double start = nearPrevious
          ? (this.sorted[i - 1].Item2 + this.rows.lengthValue + offset) / 2.0
          : offset + this.leading;
        double end = nearNext
          ? (offset + this.rows.lengthValue + this.sorted[i + 1].Item2) / 2.0
          : offset + this.rows.lengthValue - this.trailing;
        // The interval is half-open, so a point exactly on a shared midpoint belongs to the later
        // row.
        if (this.at >= start && this.at < end)
        {
          return global::Microsoft.FSharp.Core.FSharpOption<id>.Some(item);
        }

        // A null FSharpOption is None.
        return null;
      }
    }

    /// <summary>
    /// Returns its option argument unchanged; it holds no state, so a single Instance is shared.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FirstHitPicker<id> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<id>, global::Microsoft.FSharp.Core.FSharpOption<id>>
    {
      internal static readonly global::Qualerel.TabEdgeLayout.FirstHitPicker<id> Instance = new global::Qualerel.TabEdgeLayout.FirstHitPicker<id>();

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FirstHitPicker()
      {
      }

      public override global::Microsoft.FSharp.Core.FSharpOption<id> Invoke(global::Microsoft.FSharp.Core.FSharpOption<id> x)
      {
        return x;
      }
    }

    /// <summary>
    /// Immutable record of four integers named top, left, right and bottom, compared by value
    /// across all four fields, with ordering handed to CompareReservesForward or
    /// CompareReservesDirect.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class Reserve : global::System.IEquatable<Qualerel.TabEdgeLayout.Reserve>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Qualerel.TabEdgeLayout.Reserve>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int topValue;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int leftValue;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int rightValue;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int bottomValue;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public int top
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.topValue;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public int left
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.leftValue;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public int right
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.rightValue;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public int bottom
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.bottomValue;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TabEdgeLayout.Reserve))]
      public Reserve(int top, int left, int right, int bottom)
      {
        this.topValue = top;
        this.leftValue = left;
        this.rightValue = right;
        this.bottomValue = bottom;
      }

      public override string ToString()
      {
        // The %+A format prints the record in structured form, including its field names.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabEdgeLayout.Reserve, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabEdgeLayout.Reserve, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TabEdgeLayout.Reserve>("%+A")).Invoke(this);
      }

      public int CompareTo(global::Qualerel.TabEdgeLayout.Reserve obj)
      {
        // A null argument makes this instance compare greater, returning 1; otherwise
        // CompareReservesForward decides.
        return ((object)this == null) ? ((object)obj == null) ? 0 : -1 : (!((object)obj == null)) ? global::Qualerel.TabEdgeLayout.CompareReservesForward(this, obj, null) : 1;
      }

      public int CompareTo(object obj)
      {
        // The direct cast throws InvalidCastException when obj is not a Reserve; a null obj passes
        // the cast and yields 1.
        global::Qualerel.TabEdgeLayout.Reserve reserve = (global::Qualerel.TabEdgeLayout.Reserve)obj;
        return ((object)this == null) ? ((object)reserve == null) ? 0 : -1 : (!((object)((global::Qualerel.TabEdgeLayout.Reserve)obj) == null)) ? global::Qualerel.TabEdgeLayout.CompareReservesForward(this, reserve, null) : 1;
      }

      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        global::Qualerel.TabEdgeLayout.Reserve reserve = (global::Qualerel.TabEdgeLayout.Reserve)obj;
        // This overload calls CompareReservesDirect instead of the Forward variant and does not
        // pass comp on.
        return ((object)this == null) ? ((object)((global::Qualerel.TabEdgeLayout.Reserve)obj) == null) ? 0 : -1 : (!((object)((global::Qualerel.TabEdgeLayout.Reserve)obj) == null)) ? global::Qualerel.TabEdgeLayout.CompareReservesDirect(this, reserve, null) : 1;
      }

      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        // The comp argument is ignored and the hash depends only on the four fields, so equal
        // reserves hash equally.
        if ((object)this == null)
        {
          return 0;
        }

        int hash = 0;
        // Folds the fields in the order bottom, right, left, top. Each step shifts the running
        // hash left by 6 and right by 2, adds the field and a fixed constant, and wraps on
        // overflow in an unchecked context.
        hash = -1640531527 + (this.bottomValue + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.rightValue + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.leftValue + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.topValue + ((hash << 6) + (hash >> 2)));
        return hash;
      }

      public override sealed int GetHashCode()
      {
        // Routes through the structural overload with F#'s generic equality comparer, which that
        // overload does not use.
        return ((global::System.Collections.IStructuralEquatable)this).GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(global::Qualerel.TabEdgeLayout.Reserve obj, global::System.Collections.IEqualityComparer comp)
      {
        // Compares all four fields one by one; two nulls are equal, and null against a non-null
        // value is not.
        return !((object)this == null) ? !((object)obj == null) && this.topValue == obj.topValue && this.leftValue == obj.leftValue && this.rightValue == obj.rightValue && this.bottomValue == obj.bottomValue : (object)obj == null;
      }

      public override sealed bool Equals(object obj)
      {
        global::Qualerel.TabEdgeLayout.Reserve a = obj as global::Qualerel.TabEdgeLayout.Reserve;
        // Any obj that is not a Reserve, including null, is unequal.
        return a != null && ((global::System.IEquatable<global::Qualerel.TabEdgeLayout.Reserve>)this).Equals(a) != false;
      }

      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        global::Qualerel.TabEdgeLayout.Reserve other = this;
        global::Qualerel.TabEdgeLayout.Reserve reserve = obj as global::Qualerel.TabEdgeLayout.Reserve;
        // A non-Reserve obj gives false before comp is reached, and the typed overload it calls
        // ignores comp.
        return reserve != null && other.Equals(reserve, comp) != false;
      }

      public bool Equals(global::Qualerel.TabEdgeLayout.Reserve obj)
      {
        return !((object)this == null) ? !((object)obj == null) && this.topValue == obj.topValue && this.leftValue == obj.leftValue && this.rightValue == obj.rightValue && this.bottomValue == obj.bottomValue : (object)obj == null;
      }
    }

    /// <summary>
    /// Selects edge specs whose edgeValue equals the captured edge, using the Equals(object,
    /// IEqualityComparer) overload with F#'s generic equality comparer.
    /// </summary>
    [global::System.Serializable]
    internal sealed class EdgeMatchPredicate : global::Microsoft.FSharp.Core.FSharpFunc<TabEdgeLayout.EdgeSpec, bool>
    {
      public global::Qualerel.TabEdges.Edge edge;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EdgeMatchPredicate(global::Qualerel.TabEdges.Edge edge)
      {
        this.edge = edge;
      }

      public override bool Invoke(TabEdgeLayout.EdgeSpec s)
      {
        return s.edgeValue.Equals(this.edge, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }
    }

    /// <summary>
    /// Immutable record of three 4-int tuples: a work area plus two boxes held as before and after.
    /// RoomMemoryPredicate reads all three to decide whether a stored entry applies, and hashing
    /// and ordering are left to HashSnapRoom and CompareSnapRoomThirdTuple.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ExternalSnapRoomMemory : global::System.IEquatable<Qualerel.TabEdgeLayout.ExternalSnapRoomMemory>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Qualerel.TabEdgeLayout.ExternalSnapRoomMemory>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.Tuple<int, int, int, int> workAreaValue;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.Tuple<int, int, int, int> beforeValue;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::System.Tuple<int, int, int, int> afterValue;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public global::System.Tuple<int, int, int, int> workArea
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.workAreaValue;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public global::System.Tuple<int, int, int, int> before
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.beforeValue;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public global::System.Tuple<int, int, int, int> after
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.afterValue;
        }
      }

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory))]
      public ExternalSnapRoomMemory(global::System.Tuple<int, int, int, int> workArea, global::System.Tuple<int, int, int, int> before, global::System.Tuple<int, int, int, int> after)
      {
        this.workAreaValue = workArea;
        this.beforeValue = before;
        this.afterValue = after;
      }

      public override string ToString()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory>("%+A")).Invoke(this);
      }

      public int CompareTo(global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory obj)
      {
        // Null handling matches Reserve: this instance ranks above a null argument.
        return ((object)this == null) ? ((object)obj == null) ? 0 : -1 : (!((object)obj == null)) ? global::Qualerel.TabEdgeLayout.CompareSnapRoomThirdTuple(this, obj, null) : 1;
      }

      public int CompareTo(object obj)
      {
        global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory externalSnapRoomMemory = (global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory)obj;
        // The cast throws when obj is some other type.
        return ((object)this == null) ? ((object)externalSnapRoomMemory == null) ? 0 : -1 : (!((object)((global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory)obj) == null)) ? global::Qualerel.TabEdgeLayout.CompareSnapRoomThirdTuple(this, externalSnapRoomMemory, null) : 1;
      }

      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory externalSnapRoomMemory = (global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory)obj;
        // This overload calls the Direct comparison helper and does not pass comp on.
        return ((object)this == null) ? ((object)((global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory)obj) == null) ? 0 : -1 : (!((object)((global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory)obj) == null)) ? global::Qualerel.TabEdgeLayout.CompareSnapRoomThirdTupleDirect(this, externalSnapRoomMemory, null) : 1;
      }

      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        // comp is not passed to HashSnapRoom.
        return ((object)this == null) ? 0 : global::Qualerel.TabEdgeLayout.HashSnapRoom(this, null);
      }

      public override sealed int GetHashCode()
      {
        return ((global::System.Collections.IStructuralEquatable)this).GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory obj, global::System.Collections.IEqualityComparer comp)
      {
        if (!((object)this == null))
        {
          if (!((object)obj == null))
          {
            // Compares the work-area tuple item by item here and leaves before and after to
            // SnapRoomEquals; a differing work area returns false before SnapRoomEquals runs.
            global::System.Tuple<int, int, int, int> item = this.workAreaValue;
            global::System.Tuple<int, int, int, int> item2 = obj.workAreaValue;
            return item.Item1 == item2.Item1 && item.Item2 == item2.Item2 && item.Item3 == item2.Item3 && item.Item4 == item2.Item4 && global::Qualerel.TabEdgeLayout.SnapRoomEquals(this, obj, null);
          }

          return false;
        }

        return (object)obj == null;
      }

      public override sealed bool Equals(object obj)
      {
        global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory a = obj as global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory;
        return a != null && ((global::System.IEquatable<global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory>)this).Equals(a) != false;
      }

      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory other = this;
        global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory externalSnapRoomMemory = obj as global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory;
        return externalSnapRoomMemory != null && other.Equals(externalSnapRoomMemory, comp) != false;
      }

      public bool Equals(global::Qualerel.TabEdgeLayout.ExternalSnapRoomMemory obj)
      {
        // The typed overload compares all three tuples through F#'s generic equality instead of
        // calling SnapRoomEquals.
        return !((object)this == null) ? !((object)obj == null) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Tuple<int, int, int, int>>(this.workAreaValue, obj.workAreaValue) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Tuple<int, int, int, int>>(this.beforeValue, obj.beforeValue) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Tuple<int, int, int, int>>(this.afterValue, obj.afterValue) : (object)obj == null;
      }
    }

    /// <summary>
    /// Decides whether a stored room memory applies to the current box (x, y, w, h) inside the
    /// current work area (ax, ay, aw, ah), taking the released flag and the arranged count into
    /// account.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RoomMemoryPredicate : global::Microsoft.FSharp.Core.FSharpFunc<TabEdgeLayout.ExternalSnapRoomMemory, bool>
    {
      public bool released;

      public int arranged;

      public int ax;

      public int ay;

      public int aw;

      public int ah;

      public int x;

      public int y;

      public int w;

      public int h;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RoomMemoryPredicate(bool released, int arranged, int ax, int ay, int aw, int ah, int x, int y, int w, int h)
      {
        this.released = released;
        this.arranged = arranged;
        this.ax = ax;
        this.ay = ay;
        this.aw = aw;
        this.ah = ah;
        this.x = x;
        this.y = y;
        this.w = w;
        this.h = h;
      }

      public override bool Invoke(TabEdgeLayout.ExternalSnapRoomMemory previous)
      {
        global::System.Tuple<int, int, int, int> item = previous.workAreaValue;
        // The work area must match item by item, or the memory is rejected whatever its boxes
        // hold.
        if (item.Item1 == this.ax && item.Item2 == this.ay && item.Item3 == this.aw && item.Item4 == this.ah)
        {
          global::System.Tuple<int, int, int, int> item2 = previous.afterValue;
          // A match against the after box is enough on its own.
          if (global::Qualerel.TabEdgeLayout.sameSnapRoomBox(this.x, this.y, this.w, this.h, item2.Item1, item2.Item2, item2.Item3, item2.Item4))
          {
            return true;
          }

          item2 = previous.beforeValue;
          // A match against the before box is accepted unless released is true and arranged equals
          // 1. For example, released with arranged 2, or not released with any arranged value,
          // still accepts a before-box match.
          return global::Qualerel.TabEdgeLayout.sameSnapRoomBox(this.x, this.y, this.w, this.h, item2.Item1, item2.Item2, item2.Item3, item2.Item4) && !(this.released && this.arranged == 1);
        }

        return false;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class ExternalSnapRetry
    {
      /// <summary>
      /// Fixed poll interval in milliseconds, which timerDelay returns while the state is
      /// ButtonWaiting.
      /// </summary>
      public static int delayMs
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 250;
        }
      }

      /// <summary>
      /// Budget of pressed ticks given each time transition starts a fresh Checking state.
      /// </summary>
      public static int maxButtonChecks
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 20;
        }
      }

      [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
      public static int remainingMs(int settleMs, long now, long changedAt)
      {
        // Clamping elapsed at zero treats a changedAt later than now as no time passed, which
        // leaves the full settleMs remaining.
        long elapsed = global::System.Math.Max(0L, now - changedAt);
        // Example: settleMs 500, now 1300, changedAt 1000 gives elapsed 300 and 200 ms left; at
        // now 1600 the difference is -100 and is clamped to 0. The result lies between 0 and
        // settleMs, and is 0 when settleMs is negative, so the int cast cannot overflow.
        return (int)global::System.Math.Max(0L, settleMs - elapsed);
      }

      [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
      public static int timerDelay(int settleMs, State state, long now, long changedAt)
      {
        // In ButtonWaiting (tag 2) the settle deadline is ignored and the fixed poll interval is
        // used.
        if (state.Tag == 2)
        {
          return delayMs;
        }

        // The delay is at least 1 ms, so a settle period that has already run out still schedules
        // a real timer rather than a zero delay.
        return global::System.Math.Max(1, remainingMs(settleMs, now, changedAt));
      }

      [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
      public static bool waitsForSettle(int settleMs, State state, long now, long changedAt)
      {
        // ButtonWaiting never waits for settle; the other states wait while any settle time
        // remains.
        if (state.Tag == 2)
        {
          return false;
        }

        return remainingMs(settleMs, now, changedAt) > 0;
      }

      [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
      public static global::System.Tuple<State, Action> transition(State state, Input input)
      {
        // State tags are 0 Idle, 1 Checking, 2 ButtonWaiting, 3 StateWaiting and 4
        // NotificationWaiting. Input tag 2 is Tick, which carries a pressed flag; the other input
        // cases are told apart by tag alone.
        switch (input.Tag)
        {
          case 0:
            // Input 0 in Checking or ButtonWaiting keeps the current countdown and only asks for
            // another schedule. In any other state it restarts Checking with the full budget of
            // 20.
            switch (state.Tag)
            {
              case 1:
              case 2:
                return new global::System.Tuple<State, Action>(state, Action.Schedule);

              default:
                return new global::System.Tuple<State, Action>(State.NewChecking(maxButtonChecks), Action.Schedule);
            }

          case 1:
            // Input 1 acts only in StateWaiting, where it restarts Checking with the full budget;
            // every other state ignores it.
            if (state.Tag == 3)
            {
              return new global::System.Tuple<State, Action>(State.NewChecking(maxButtonChecks), Action.Schedule);
            }

            return new global::System.Tuple<State, Action>(state, Action.Nothing);

          case 2:
            {
              bool pressed = ((Input.Tick)input).Item;
              int remaining;
              // Ticks are handled only in Checking or ButtonWaiting, where both states carry the
              // remaining budget; every other state ignores a tick.
              switch (state.Tag)
              {
                case 1:
                  remaining = ((State.Checking)state).Item;
                  break;

                case 2:
                  remaining = ((State.ButtonWaiting)state).Item;
                  break;

                default:
                  return new global::System.Tuple<State, Action>(state, Action.Nothing);
              }

              // A tick with the flag clear returns to Checking with the budget unchanged and asks
              // for Inspect.
              if (!pressed)
              {
                return new global::System.Tuple<State, Action>(State.NewChecking(remaining), Action.Inspect);
              }

              // While the flag stays set, each tick spends one unit and schedules again. Starting
              // from Checking(20), the 21st pressed tick in a row finds 0 and moves to
              // NotificationWaiting, which then ignores ticks.
              return remaining > 0
                ? new global::System.Tuple<State, Action>(State.NewButtonWaiting(remaining - 1), Action.Schedule)
                : new global::System.Tuple<State, Action>(State.NotificationWaiting, Action.Nothing);
            }

          case 3:
            // Input 3 moves to StateWaiting from any state and drops any countdown.
            return new global::System.Tuple<State, Action>(State.StateWaiting, Action.Nothing);

          default:
            // Any other input resets to Idle with no action.
            return new global::System.Tuple<State, Action>(State.Idle, Action.Nothing);
        }
      }

      [global::System.Serializable]
      [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
      [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
      public partial class State : global::System.IEquatable<State>, global::System.Collections.IStructuralEquatable, global::System.IComparable<State>, global::System.IComparable, global::System.Collections.IStructuralComparable
      {
        /// <summary>
        /// Case tag read by transition and the timer helpers; tags 1 and 2 are the cases that carry
        /// the remaining budget.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Idle, StateWaiting and NotificationWaiting carry no data, so one shared instance of each
        /// is enough.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly State _unique_Idle = new State(0);

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly State _unique_StateWaiting = new State(3);

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly State _unique_NotificationWaiting = new State(4);
      }
    }
  }
}
