using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  /// <summary>
  /// An immutable list, built from any sequence (None gives the empty list). The decompiled files
  /// read its F# list as listValue or item: one field, the other is an alias.
  /// </summary>
  public sealed class List2<T> : IEnumerable<T>
  {
    public readonly FSharpList<T> listValue;
    public List2(FSharpOption<IEnumerable<T>> items) { listValue = items == null ? FSharpList<T>.Empty : ListModule.OfSeq(items.Value); }
    public FSharpList<T> item => listValue;
    public FSharpOption<T> tryHead => ListModule.TryHead(listValue);
    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)listValue).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    public override bool Equals(object obj) => obj is List2<T> o && listValue.Equals(o.listValue);
    public override int GetHashCode() => listValue.GetHashCode();
  }

  public static class List2Module
  {
    /// <summary>The items that satisfy f moved to the front, each part in its order.</summary>
    public static List2<T> moveToFront<T>(List2<T> list, FSharpFunc<T, bool> f)
    {
      var parts = ListModule.Partition(f, list.listValue);
      return new List2<T>(FSharpOption<IEnumerable<T>>.Some(ListModule.Append(parts.Item1, parts.Item2)));
    }
  }

  /// <summary>
  /// An immutable set. It compares its items with Equals, so items of any type fit, interfaces
  /// included (an F# Set needs IComparable items). The decompiled files update it as
  /// new Set2(s.set.Add(x)): set is the set itself, Add and Remove return new sets.
  /// </summary>
  public sealed class Set2<T> : IEnumerable<T>
  {
    readonly FSharpList<T> items;
    public Set2(IEnumerable<T> items) { this.items = items is Set2<T> s ? s.items : ListModule.OfSeq(SeqModule.Distinct(items)); }
    Set2(FSharpList<T> items) { this.items = items; }
    public Set2<T> set => this;
    public int Count => items.Length;
    public bool Contains(T x) { foreach (var y in items) if (EqualityComparer<T>.Default.Equals(x, y)) return true; return false; }
    public Set2<T> Add(T x) => Contains(x) ? this : new Set2<T>(ListModule.Append(items, FSharpList<T>.Cons(x, FSharpList<T>.Empty)));
    public Set2<T> Remove(T x) => Contains(x) ? new Set2<T>(ListModule.Filter(FuncConvert.FromFunc<T, bool>(y => !EqualityComparer<T>.Default.Equals(x, y)), items)) : this;
    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>An immutable map: updated as new Map2(m.map.Add(k, v)).</summary>
  public sealed class Map2<K, V>
  {
    public readonly FSharpMap<K, V> map;
    public Map2(FSharpMap<K, V> map) { this.map = map; }
    public List2<V> values => new List2<V>(FSharpOption<IEnumerable<V>>.Some(SeqModule.Map(FuncConvert.FromFunc<KeyValuePair<K, V>, V>(kv => kv.Value), map)));
  }

  /// <summary>
  /// Counts the updates running in a scope; the cells of the scope report a change at once
  /// outside an update and once at its end (endUpdate) inside one.
  /// </summary>
  public sealed class CellScope
  {
    public int _inUpdate;
    bool changedInUpdate;
    readonly FSharpEvent<Unit> changedEvent = new FSharpEvent<Unit>();
    public IEvent<FSharpHandler<Unit>, Unit> changed => changedEvent.Publish;
    public void endUpdate()
    {
      _inUpdate = _inUpdate - 1;
      if (_inUpdate == 0 && changedInUpdate) { changedInUpdate = false; changedEvent.Trigger(null); }
    }
    internal void notify()
    {
      if (_inUpdate > 0) changedInUpdate = true; else changedEvent.Trigger(null);
    }
  }

  /// <summary>A mutable value; set and map report the change to the cell's scope, if any.</summary>
  public sealed class Cell<T>
  {
    readonly CellScope scope;
    public T value { get; private set; }
    public Cell(T value, CellScope scope = null) { this.value = value; this.scope = scope; }
    public void set(T v) { value = v; scope?.notify(); }
    public void map(FSharpFunc<T, T> f) => set(f.Invoke(value));
  }
}
