/*
 * Defines an empty plugin and two immutable records that describe a window's caption area for one
 * owner object and window class name. CaptionButtonSnapshot holds a fully known outer rectangle, a
 * list of button rectangles and a DPI value. CaptionButtonObservation holds only an optional
 * rectangle and DPI pair. Both records compare and hash by value across every field, so equal
 * field values give equal records whatever instance holds them. Each type offers two equality
 * paths: one takes an external comparer, and the other uses default generic equality.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel {
  /// <summary>
  /// Satisfies IPlugin without adding any behaviour of its own.
  /// </summary>
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class ExceptionHandlerPlugin : IPlugin {

    /// <summary>
    /// Empty body, so calling init any number of times, in any order, has no effect.
    /// </summary>
    void IPlugin.init() {
    }
  }

  /// <summary>
  /// Value record of one window's caption geometry. Equality and hashing look at all five fields:
  /// owner, class name, bounds, buttons and dpi.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
  internal sealed class CaptionButtonSnapshot : IEquatable<CaptionButtonSnapshot>, global::System.Collections.IStructuralEquatable {
    /// <summary>
    /// The lowercase properties only return the matching readonly field. The numeric attribute
    /// argument gives each field's position, 0 through 4, in the record.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    internal object owner {
      [DebuggerNonUserCode]
      get { return OwnerRef; }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    internal string className {
      [DebuggerNonUserCode]
      get { return ClassNameText; }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    internal CaptionDragPolicy.CaptionRect bounds {
      [DebuggerNonUserCode]
      get { return BoundsRect; }
    }

    /// <summary>
    /// The list is compared element by element in order, so the same rectangles in a different
    /// order make two snapshots unequal.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    internal FSharpList<CaptionDragPolicy.CaptionRect> buttons {
      [DebuggerNonUserCode]
      get { return ButtonItems; }
    }

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    internal uint dpi {
      [DebuggerNonUserCode]
      get { return DpiScale; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly object OwnerRef;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly string ClassNameText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly CaptionDragPolicy.CaptionRect BoundsRect;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FSharpList<CaptionDragPolicy.CaptionRect> ButtonItems;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly uint DpiScale;

    /// <summary>
    /// Stores each argument unchanged with no validation, so a null owner, class name or list is
    /// kept as given.
    /// </summary>
    internal CaptionButtonSnapshot(object owner, string className, CaptionDragPolicy.CaptionRect bounds, FSharpList<CaptionDragPolicy.CaptionRect> buttons, uint dpi) {
      this.OwnerRef = owner;
      this.ClassNameText = className;
      this.BoundsRect = bounds;
      this.ButtonItems = buttons;
      this.DpiScale = dpi;
    }

    /// <summary>
    /// The "%+A" format prints the record structurally with field names. It reads the fields and
    /// changes nothing.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.CaptionButtonSnapshot, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.CaptionButtonSnapshot, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.CaptionButtonSnapshot>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Folds the fields in reverse declaration order (dpi, buttons, bounds, class name, owner) into
    /// one int with the same shift-and-add step each time. The result therefore depends on field
    /// order as well as field values.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
        int n = 0;
        // n starts at 0, so both shift terms are 0 on this first step. With dpi 96, n becomes
        // -1640531527 + 96 = -1640531431, which then feeds the shifts for the buttons step.
        n = -1640531527 + ((int)this.DpiScale + ((n << 6) + (n >> 2)));
        n = -1640531527 + (this.ButtonItems.GetHashCode(comp) + ((n << 6) + (n >> 2)));
        n = -1640531527 + (this.BoundsRect.GetHashCode(comp) + ((n << 6) + (n >> 2)));
        // A null class name contributes 0 instead of calling GetHashCode on null.
        n = -1640531527 + ((this.ClassNameText == null ? 0 : this.ClassNameText.GetHashCode()) + ((n << 6) + (n >> 2)));
        n = -1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(comp, this.OwnerRef)) + ((n << 6) + (n >> 2)));
        return n;
      } else {
        return 0;
      }
    }

    /// <summary>
    /// Delegates to the comparer overload with the generic equality comparer, so both hash paths
    /// share one formula.
    /// </summary>
    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Checks fields in a fixed order (owner, class name, bounds, buttons, dpi). It returns false
    /// at the first mismatch without looking at later fields, and a null argument gives false.
    /// </summary>
    internal bool Equals(CaptionButtonSnapshot obj, global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
        if (obj != null) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, this.OwnerRef, obj.OwnerRef)) {
            // Static string.Equals is an ordinal, case-sensitive comparison: two nulls are equal,
            // and null against a non-null string is not.
            if (string.Equals(this.ClassNameText, obj.ClassNameText)) {
              CaptionDragPolicy.CaptionRect thisBounds = this.BoundsRect;
              CaptionDragPolicy.CaptionRect otherBounds = obj.BoundsRect;
              if (thisBounds.Equals(otherBounds, comp)) {
                FSharpList<CaptionDragPolicy.CaptionRect> thisButtons = this.ButtonItems;
                FSharpList<CaptionDragPolicy.CaptionRect> otherButtons = obj.ButtonItems;
                // Passes the same comparer down so the rectangles inside the list are compared the
                // same way as the bounds.
                if (thisButtons.Equals((object)otherButtons, comp)) {
                  uint thisDpi = this.DpiScale;
                  uint otherDpi = obj.DpiScale;
                  return thisDpi == otherDpi;
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        object other = (object)obj;
        return other == null;
      }
    }

    /// <summary>
    /// IStructuralEquatable entry point. A null argument or an object of any other type gives false
    /// before any field is examined.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      CaptionButtonSnapshot l = this;
      CaptionButtonSnapshot r = obj as CaptionButtonSnapshot;
      if (r != null) {
        CaptionButtonSnapshot o = r;
        return l.Equals(o, comp);
      }
      return false;
    }

    /// <summary>
    /// Same field order and short-circuiting as the comparer overload, but owner and buttons use
    /// default generic equality rather than a caller-supplied comparer.
    /// </summary>
    public bool Equals(CaptionButtonSnapshot obj) {
      if (this != null) {
        if (obj != null) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(this.OwnerRef, obj.OwnerRef)) {
            if (string.Equals(this.ClassNameText, obj.ClassNameText)) {
              if (this.BoundsRect.Equals(obj.BoundsRect)) {
                if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.CaptionDragPolicy.CaptionRect>>(this.ButtonItems, obj.ButtonItems)) {
                  uint thisDpi = this.DpiScale;
                  uint otherDpi = obj.DpiScale;
                  return thisDpi == otherDpi;
                } else {
                  return false;
                }
              } else {
                return false;
              }
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        object other = (object)obj;
        return other == null;
      }
    }

    /// <summary>
    /// Casts with as, so null or a different type returns false. A snapshot argument goes to the
    /// typed Equals.
    /// </summary>
    public sealed override bool Equals(object obj) {
      CaptionButtonSnapshot r = obj as CaptionButtonSnapshot;
      if (r != null) {
        CaptionButtonSnapshot o = r;
        return Equals(o);
      }
      return false;
    }
  }

  /// <summary>
  /// Value record of what is known about one window's caption: owner and class name always, and
  /// geometry only when available. Equality and hashing cover all three fields.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
  internal sealed class CaptionButtonObservation : IEquatable<CaptionButtonObservation>, global::System.Collections.IStructuralEquatable {
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    internal object owner {
      [DebuggerNonUserCode]
      get { return OwnerRef; }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    internal string className {
      [DebuggerNonUserCode]
      get { return ClassNameText; }
    }

    /// <summary>
    /// None means no geometry is held. Some carries the rectangle and its DPI together as one
    /// tuple, so neither can be present without the other.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    internal FSharpOption<Tuple<CaptionDragPolicy.CaptionRect, uint>> geometry {
      [DebuggerNonUserCode]
      get { return GeometryOption; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly object OwnerRef;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly string ClassNameText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FSharpOption<Tuple<CaptionDragPolicy.CaptionRect, uint>> GeometryOption;

    /// <summary>
    /// Stores arguments unchanged. Passing None for geometry is how an observation without a
    /// rectangle is built.
    /// </summary>
    internal CaptionButtonObservation(object owner, string className, FSharpOption<Tuple<CaptionDragPolicy.CaptionRect, uint>> geometry) {
      this.OwnerRef = owner;
      this.ClassNameText = className;
      this.GeometryOption = geometry;
    }

    /// <summary>
    /// Prints the record with field names, including whether geometry is None or Some.
    /// </summary>
    public override string ToString() {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.CaptionButtonObservation, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.CaptionButtonObservation, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.CaptionButtonObservation>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Mixes fields in reverse declaration order (geometry, class name, owner) with the same step
    /// as the snapshot hash. A record with no geometry still hashes its class name and owner.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
        int n = 0;
        n = -1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Qualerel.CaptionDragPolicy.CaptionRect, uint>>>(comp, this.GeometryOption)) + ((n << 6) + (n >> 2)));
        // A null class name again adds 0 instead of throwing.
        n = -1640531527 + ((this.ClassNameText == null ? 0 : this.ClassNameText.GetHashCode()) + ((n << 6) + (n >> 2)));
        n = -1640531527 + ((global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(comp, this.OwnerRef)) + ((n << 6) + (n >> 2)));
        return n;
      } else {
        return 0;
      }
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Owner first, then class name, then geometry. Geometry equality treats None as equal only to
    /// None; two Some values compare the rectangle and the DPI inside the tuple with the given
    /// comparer.
    /// </summary>
    internal bool Equals(CaptionButtonObservation obj, global::System.Collections.IEqualityComparer comp) {
      if (this != null) {
        if (obj != null) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, this.OwnerRef, obj.OwnerRef)) {
            if (string.Equals(this.ClassNameText, obj.ClassNameText)) {
              return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Qualerel.CaptionDragPolicy.CaptionRect, uint>>>(comp, this.GeometryOption, obj.GeometryOption);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        object other = (object)obj;
        return other == null;
      }
    }

    /// <summary>
    /// Non-observation or null arguments return false; otherwise it uses the comparer-based typed
    /// check.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
      CaptionButtonObservation l = this;
      CaptionButtonObservation r = obj as CaptionButtonObservation;
      if (r != null) {
        CaptionButtonObservation o = r;
        return l.Equals(o, comp);
      }
      return false;
    }

    /// <summary>
    /// Same order as the comparer version, but the owner and the optional geometry use default
    /// generic equality.
    /// </summary>
    public bool Equals(CaptionButtonObservation obj) {
      if (this != null) {
        if (obj != null) {
          if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(this.OwnerRef, obj.OwnerRef)) {
            if (string.Equals(this.ClassNameText, obj.ClassNameText)) {
              return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Qualerel.CaptionDragPolicy.CaptionRect, uint>>>(this.GeometryOption, obj.GeometryOption);
            } else {
              return false;
            }
          } else {
            return false;
          }
        } else {
          return false;
        }
      } else {
        object other = (object)obj;
        return other == null;
      }
    }

    /// <summary>
    /// Routes a matching argument to the typed Equals. Any other object, or null, returns false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      CaptionButtonObservation r = obj as CaptionButtonObservation;
      if (r != null) {
        CaptionButtonObservation o = r;
        return Equals(o);
      }
      return false;
    }
  }
}
