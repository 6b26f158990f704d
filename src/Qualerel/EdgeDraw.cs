/*
 * Record of two flags, inside and across, with structural equality, hashing and ordering. Ordering
 * compares inside first and looks at across only on a tie, with false before true, and a null
 * instance sorts before any non-null one.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class EdgeDraw : IEquatable<EdgeDraw>, IStructuralEquatable, IComparable<EdgeDraw>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool insideFlag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool acrossFlag;

    public bool inside {
      [DebuggerNonUserCode]
      get {
        return this.insideFlag;
      }
    }

    public bool across {
      [DebuggerNonUserCode]
      get {
        return this.acrossFlag;
      }
    }

    public EdgeDraw(bool inside, bool across) {
      this.insideFlag = inside;
      this.acrossFlag = across;
    }
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EdgeDraw, string>>(
          new PrintfFormat<FSharpFunc<EdgeDraw, string>, Unit, string, string, EdgeDraw>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Example: (inside false, across true) against (inside true, across false) gives -1 because
    /// inside decides; (true, false) against (true, true) ties on inside and gives -1 on across.
    /// </summary>
    public int CompareTo(EdgeDraw obj) {
      EdgeDraw this2 = this;
      if (this2 != null) {
        if (obj != null) {
          int rel;
          bool inside = this2.inside;
          bool e = obj.inside;
          if ((inside ? 1 : 0) < (e ? 1 : 0)) {
            rel = -1;
          }
          else {
            rel = ((inside ? 1 : 0) > (e ? 1 : 0)) ? 1 : 0;
          }
          if (rel < 0) {
            return rel;
          }
          if (rel > 0) {
            return rel;
          }
          bool across = this2.across;
          bool ee = obj.across;
          if ((across ? 1 : 0) < (ee ? 1 : 0)) {
            rel = -1;
          }
          else {
            rel = ((across ? 1 : 0) > (ee ? 1 : 0)) ? 1 : 0;
          }
          return rel;
        }
        return 1;
      }
      if (obj != null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// The cast throws InvalidCastException when obj is some other type, while null passes through
    /// and compares as smaller.
    /// </summary>
    public int CompareTo(object obj) {
      return this.CompareTo((EdgeDraw)obj);
    }
    /// <summary>
    /// Applies the same inside-then-across order as CompareTo(EdgeDraw); comp is not consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      EdgeDraw obj2 = this;
      EdgeDraw this2 = (EdgeDraw)obj;
      if (obj2 != null) {
        if ((EdgeDraw)obj != null) {
          int rel;
          bool inside = obj2.inside;
          bool e = this2.inside;
          if ((inside ? 1 : 0) < (e ? 1 : 0)) {
            rel = -1;
          }
          else {
            rel = ((inside ? 1 : 0) > (e ? 1 : 0)) ? 1 : 0;
          }
          if (rel < 0) {
            return rel;
          }
          if (rel > 0) {
            return rel;
          }
          bool across = obj2.across;
          bool ee = this2.across;
          if ((across ? 1 : 0) < (ee ? 1 : 0)) {
            return -1;
          }
          return ((across ? 1 : 0) > (ee ? 1 : 0)) ? 1 : 0;
        }
        return 1;
      }
      if ((EdgeDraw)obj != null) {
        return -1;
      }
      return 0;
    }
    /// <summary>
    /// Folds across and then inside into an accumulator starting at 0, each step adding the flag as
    /// 1 or 0, the accumulator shifted left 6 plus shifted right 2, and a fixed constant;
    /// arithmetic wraps on overflow. With across true the first step gives -1640531526, with across
    /// false -1640531527.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      EdgeDraw this2 = this;
      if (this2 != null) {
        int combine = 0;
        combine = -1640531527 + ((this2.across ? 1 : 0) + ((combine << 6) + (combine >> 2)));
        combine = -1640531527 + ((this2.inside ? 1 : 0) + ((combine << 6) + (combine >> 2)));
        return combine;
      }
      return 0;
    }
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Equal when both flags match; a null argument gives false, and comp is not used.
    /// </summary>
    public bool Equals(EdgeDraw obj, IEqualityComparer comp) {
      EdgeDraw this2 = this;
      if (this2 != null) {
        if (obj != null) {
          if (this2.inside == obj.inside) {
            return this2.across == obj.across;
          }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }
    /// <summary>
    /// Anything that is not an EdgeDraw, null included, is unequal.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      EdgeDraw obj2 = this;
      object objTemp = obj;
      EdgeDraw x = objTemp as EdgeDraw;
      if (x != null) {
        return obj2.Equals(x, comp);
      }
      return false;
    }
    public bool Equals(EdgeDraw obj) {
      EdgeDraw this2 = this;
      if (this2 != null) {
        if (obj != null) {
          if (this2.inside == obj.inside) {
            return this2.across == obj.across;
          }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }
    /// <summary>
    /// Gives the same result as Equals(object, comp), with the type test done through as.
    /// </summary>
    public sealed override bool Equals(object obj) {
      object objTemp = obj;
      EdgeDraw x = objTemp as EdgeDraw;
      if (x != null) {
        return this.Equals(x);
      }
      return false;
    }
  }
}
