/*
 * Gives the Snapshot record and the private Held record value semantics, and defines the small
 * function objects that work with a COM property store and shell services. Snapshot and Held
 * compare field by field and fold every field into a running hash with the same shift-and-add
 * step. PropertyKey pairs a fixed format GUID with a numeric id. The string reader and writer both
 * use id 5 and act on a raw variant buffer that withVariant supplies. ViewPinClosure passes its
 * window handle, action and pins object on to withService inside a PinsInvocation, and
 * EntropyProtector encrypts text for the current user.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel {
  public static partial class TaskbarAppId {
    public sealed partial class Snapshot : IEquatable<Snapshot>, global::System.Collections.IStructuralEquatable, IComparable<Snapshot>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      /// <summary>
      /// Folds all seven fields into one hash, starting from zero. Each step adds the constant, the
      /// field's hash and the previous hash mixed as (hash &lt;&lt; 6) + (hash &gt;&gt; 2), so the
      /// order of the steps changes the result. Passing comp through makes the nested F# option,
      /// map and sets hash by their contents.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          // appGuid goes in first while hash is still zero, so after this line hash is just the
          // constant plus the option's hash.
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<global::System.Guid>>(comp, appGuid) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<global::System.IntPtr, TaskbarAppIdPolicy.Place>>(comp, placeByHandle) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, shownSet) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, sharedSet) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, excludedSet) + ((hash << 6) + (hash >> 2))));
          // The group list hashes through its own structural GetHashCode with the same comparer,
          // which walks each handle and its nested handle list.
          hash = (-1640531527 + (groupList.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
          // The flag counts as 1 or 0, so two snapshots that differ only in enabledValue get
          // different inputs at this step.
          hash = (-1640531527 + ((enabledValue ? (1) : (0)) + ((hash << 6) + (hash >> 2))));
          return hash;
        } else {
          // A null receiver hashes to zero.
          return 0;
        }
      }
      /// <summary>
      /// Uses F#'s generic equality comparer, so the default hash agrees with Equals(object) and
      /// the typed Equals.
      /// </summary>
      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Checks enabledValue first, then the group list, the three handle sets, the handle-to-place
      /// map and finally appGuid. The first mismatch returns false. A null receiver counts as equal
      /// only to a null argument.
      /// </summary>
      public bool Equals(TaskbarAppId.Snapshot obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          if (obj != null) {
            {
              TaskbarAppId.Snapshot self = this;
              TaskbarAppId.Snapshot other = obj;
              if (self.enabledValue == other.enabledValue) {
                FSharpList<global::System.Tuple<global::System.IntPtr, FSharpList<global::System.IntPtr>>> selfGroups = self.groupList;
                FSharpList<global::System.Tuple<global::System.IntPtr, FSharpList<global::System.IntPtr>>> otherGroups = other.groupList;
                // The list is boxed to reach the structural Equals overload that takes a comparer.
                if (selfGroups.Equals((object)otherGroups, comp)) {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, self.excludedSet, other.excludedSet)) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, self.sharedSet, other.sharedSet)) {
                      if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<global::System.IntPtr>>(comp, self.shownSet, other.shownSet)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<global::System.IntPtr, TaskbarAppIdPolicy.Place>>(comp, self.placeByHandle, other.placeByHandle)) {
                          return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<global::System.Guid>>(comp, self.appGuid, other.appGuid);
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
                return false;
              }
            }
          } else {
            return false;
          }
        } else {
          // Two nulls count as equal.
          return obj == null;
        }
      }
      /// <summary>
      /// Any argument that is not a Snapshot, null included, gives false instead of throwing.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        {
          TaskbarAppId.Snapshot other = obj as TaskbarAppId.Snapshot;
          if (other != null) {
            return Equals(other, comp);
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Checks the fields in the same order as the comparer overload, but uses F#'s ER-mode
      /// equality. In that mode equality is a true equivalence relation, so NaN inside any nested
      /// value equals itself.
      /// </summary>
      public bool Equals(TaskbarAppId.Snapshot obj) {
        if (this != null) {
          if (obj != null) {
            {
              TaskbarAppId.Snapshot self = this;
              TaskbarAppId.Snapshot other = obj;
              if (self.enabledValue == other.enabledValue) {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<global::System.Tuple<global::System.IntPtr, FSharpList<global::System.IntPtr>>>>(self.groupList, other.groupList)) {
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<global::System.IntPtr>>(self.excludedSet, other.excludedSet)) {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<global::System.IntPtr>>(self.sharedSet, other.sharedSet)) {
                      if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<global::System.IntPtr>>(self.shownSet, other.shownSet)) {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<global::System.IntPtr, TaskbarAppIdPolicy.Place>>(self.placeByHandle, other.placeByHandle)) {
                          return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<global::System.Guid>>(self.appGuid, other.appGuid);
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
                return false;
              }
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Sends Snapshot arguments to the typed Equals. Anything else, including null, is unequal.
      /// </summary>
      public sealed override bool Equals(object obj) {
        {
          TaskbarAppId.Snapshot other = obj as TaskbarAppId.Snapshot;
          if (other != null) {
            return Equals(other);
          } else {
            return false;
          }
        }
      }
    }

    /// <summary>
    /// Value key made of a format GUID and an unsigned id. Keys order by GUID first and by id only
    /// when the GUIDs tie, and they are equal only when both parts match.
    /// </summary>
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal struct PropertyKey : IEquatable<PropertyKey>, global::System.Collections.IStructuralEquatable, IComparable<PropertyKey>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      internal global::System.Guid format;
      /// <summary>
      /// Compared as unsigned, so an id of 0x80000000 sorts above an id of 1.
      /// </summary>
      internal uint pid;
      /// <summary>
      /// Example: with equal formats, pid 3 against pid 5 returns -1. When the formats differ, the
      /// GUID comparison's sign is returned as it is and pid is never read.
      /// </summary>
      public int CompareTo(TaskbarAppId.PropertyKey obj) {
        TaskbarAppId.PropertyKey self = this;
        TaskbarAppId.PropertyKey other = obj;
        // The generic comparer orders Guids through their own IComparable implementation.
        int formatOrder = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Guid>(LanguagePrimitives.GenericComparer, self.format, other.format);
        if (formatOrder < 0) {
          return formatOrder;
        } else {
          if (formatOrder > 0) {
            return formatOrder;
          } else {
            if (self.pid < other.pid) {
              return -1;
            } else {
              return self.pid > other.pid ? 1 : 0;
            }
          }
        }
      }
      /// <summary>
      /// Unboxes obj directly, so a null or a value of another type throws instead of returning a
      /// sign.
      /// </summary>
      public int CompareTo(object obj) {
        return CompareTo((TaskbarAppId.PropertyKey)obj);
      }
      /// <summary>
      /// Same ordering as the typed CompareTo, except that the supplied comparer orders the GUIDs.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        {
          TaskbarAppId.PropertyKey self = this;
          TaskbarAppId.PropertyKey other = (TaskbarAppId.PropertyKey)obj;
          int formatOrder = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::System.Guid>(comp, self.format, other.format);
          if (formatOrder < 0) {
            return formatOrder;
          } else {
            if (formatOrder > 0) {
              return formatOrder;
            } else {
              if (self.pid < other.pid) {
                return -1;
              } else {
                return self.pid > other.pid ? 1 : 0;
              }
            }
          }
        }
      }
      /// <summary>
      /// Folds pid first, then format. Starting from zero, pid 5 gives -1640531527 + 5 =
      /// -1640531522 before the GUID is mixed in.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        int hash = 0;
        hash = (-1640531527 + ((int)pid + ((hash << 6) + (hash >> 2))));
        hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::System.Guid>(comp, format) + ((hash << 6) + (hash >> 2))));
        return hash;
      }
      public override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Keys are equal when their GUIDs match under comp and their ids are equal.
      /// </summary>
      internal bool Equals(TaskbarAppId.PropertyKey obj, global::System.Collections.IEqualityComparer comp) {
        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::System.Guid>(comp, format, obj.format)) {
          return pid == obj.pid;
        } else {
          return false;
        }
      }
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        if (obj is TaskbarAppId.PropertyKey) {
          return Equals((TaskbarAppId.PropertyKey)obj, comp);
        } else {
          return false;
        }
      }
      /// <summary>
      /// Every key built through this constructor gets the same fixed format GUID, so such keys
      /// differ only by pid.
      /// </summary>
      public PropertyKey(uint pid) {
        this.format = new global::System.Guid("9F4C2855-9F79-4B39-A8D0-E1D42DE1D5F3");
        this.pid = pid;
      }
      /// <summary>
      /// Typed equality with no boxing. The GUID goes through F#'s ER-mode equality and the ids
      /// through plain integer equality.
      /// </summary>
      public bool Equals(TaskbarAppId.PropertyKey obj) {
        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Guid>(format, obj.format)) {
          return pid == obj.pid;
        } else {
          return false;
        }
      }
      /// <summary>
      /// A null or a non-PropertyKey argument gives false.
      /// </summary>
      public override bool Equals(object obj) {
        if (obj is TaskbarAppId.PropertyKey) {
          return Equals((TaskbarAppId.PropertyKey)obj);
        } else {
          return false;
        }
      }
    }

    /// <summary>
    /// When invoked with a pins object, looks up a service through withService. It passes IViews'
    /// GUID as both identifier arguments, and a PinsInvocation carrying the captured handle, the
    /// action and the pins. The result is whatever withService returns.
    /// </summary>
    [Serializable]
    internal sealed class ViewPinClosure : FSharpFunc<object, bool> {
      /// <summary>
      /// These three fields are set once by the constructor and copied unchanged into each
      /// PinsInvocation that Invoke creates.
      /// </summary>
      public global::System.IntPtr Hwnd;
      public FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action;
      public object shell;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ViewPinClosure(global::System.IntPtr hwnd, FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action, object shell) {
        this.Hwnd = hwnd;
        this.action = action;
        this.shell = shell;
      }
      public override bool Invoke(object pins) {
        // shell is stored as object and converted back to IShellServices here. If it holds another
        // type, the conversion throws before withService runs.
        return TaskbarAppId.withService<bool>(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TaskbarAppId.IShellServices>(shell), typeof(TaskbarAppId.IViews).GUID, typeof(TaskbarAppId.IViews).GUID, new TaskbarAppId.PinsInvocation(Hwnd, action, pins));
      }
    }

    [Serializable]
    internal sealed partial class PinsInvocation : FSharpFunc<object, bool> {
      /// <summary>
      /// Carries the same handle, action and pins values that ViewPinClosure passes in, so the
      /// callback given to withService can reach all three.
      /// </summary>
      public global::System.IntPtr Hwnd;
      public FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action;
      public object pins;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PinsInvocation(global::System.IntPtr hwnd, FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action, object pins) {
        this.Hwnd = hwnd;
        this.action = action;
        this.pins = pins;
      }
    }

    /// <summary>
    /// Stateless, so a single shared instance serves every caller.
    /// </summary>
    [Serializable]
    internal sealed class ViewPredicate : OptimizedClosures.FSharpFunc<TaskbarAppId.IPins, global::System.IntPtr, bool> {
      internal static readonly TaskbarAppId.ViewPredicate Instance = new TaskbarAppId.ViewPredicate();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ViewPredicate() {
      }
      /// <summary>
      /// Calls IsView for the given view with a scratch int that starts at zero. The answer depends
      /// only on the returned HRESULT being non-negative, which means success.
      /// </summary>
      public override bool Invoke(TaskbarAppId.IPins pins, global::System.IntPtr view) {
        int isView = 0;
        return pins.IsView(view, ref isView) >= 0;
      }
    }

    /// <summary>
    /// Stateless entry point for reading the string property. It asks withVariant for a variant
    /// buffer and reads it with a VariantStringReader bound to the given store.
    /// </summary>
    [Serializable]
    internal sealed class TitleReaderFunc : FSharpFunc<TaskbarAppId.IPropertyStore, FSharpOption<FSharpOption<string>>> {
      internal static readonly TaskbarAppId.TitleReaderFunc Instance = new TaskbarAppId.TitleReaderFunc();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TitleReaderFunc() {
      }
      /// <summary>
      /// The nested option keeps a failed read (None) apart from a property that exists but is
      /// empty (Some None).
      /// </summary>
      public override FSharpOption<FSharpOption<string>> Invoke(TaskbarAppId.IPropertyStore store) {
        return TaskbarAppId.withVariant<FSharpOption<FSharpOption<string>>>(new TaskbarAppId.VariantStringReader(store));
      }
    }

    /// <summary>
    /// Reads property id 5 from the captured store into the buffer that the caller passes in.
    /// </summary>
    [Serializable]
    internal sealed class VariantStringReader : FSharpFunc<global::System.IntPtr, FSharpOption<FSharpOption<string>>> {
      public TaskbarAppId.IPropertyStore store;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariantStringReader(TaskbarAppId.IPropertyStore store) {
        this.store = store;
      }
      /// <summary>
      /// There are three outcomes. A failing GetValue or an unhandled type tag gives None, tag 0
      /// gives Some(None), and tag 31 gives Some(Some text).
      /// </summary>
      public override FSharpOption<FSharpOption<string>> Invoke(global::System.IntPtr value) {
        TaskbarAppId.PropertyKey key = new TaskbarAppId.PropertyKey(5u);
        int hr = store.GetValue(ref key, value);
        // A negative HRESULT means GetValue failed, and the buffer is not inspected.
        if (hr < 0) {
          return null;
        } else {
          // The first two bytes of the variant buffer hold its type tag.
          short variantType = global::System.Runtime.InteropServices.Marshal.ReadInt16(value);
          switch (variantType) {
            case 0:
              return FSharpOption<FSharpOption<string>>.Some(null);

            default: {
                // Subtracting 31 and switching on zero is a test for tag 31 exactly. Every other
                // non-zero tag falls to default.
                switch (variantType - 31) {
                  case 0:
                    {
                      // Reads the string pointer stored at offset 8 and copies it as UTF-16 text
                      // up to its terminator.
                      return FSharpOption<FSharpOption<string>>.Some(FSharpOption<string>.Some(global::System.Runtime.InteropServices.Marshal.PtrToStringUni(global::System.Runtime.InteropServices.Marshal.ReadIntPtr(value, 8))));
                    }

                  default:
                    return null;
                }
              }
          }
        }
      }
    }

    /// <summary>
    /// Ignores its int argument and returns None, the same result the reader gives for a failed
    /// read.
    /// </summary>
    [Serializable]
    internal sealed class NullResultFunc : FSharpFunc<int, FSharpOption<FSharpOption<string>>> {
      internal static readonly TaskbarAppId.NullResultFunc Instance = new TaskbarAppId.NullResultFunc();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal NullResultFunc() {
      }
      public override FSharpOption<FSharpOption<string>> Invoke(int _arg1) {
        return null;
      }
    }

    /// <summary>
    /// Writes Id into the given store through a variant buffer from withVariant and returns the
    /// writer's HRESULT unchanged.
    /// </summary>
    [Serializable]
    internal sealed class SetIdFunc : FSharpFunc<TaskbarAppId.IPropertyStore, int> {
      public FSharpOption<string> Id;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SetIdFunc(FSharpOption<string> id) {
        this.Id = id;
      }
      public override int Invoke(TaskbarAppId.IPropertyStore store) {
        return TaskbarAppId.withVariant<int>(new TaskbarAppId.VariantStringWriter(Id, store));
      }
    }

    [Serializable]
    internal sealed class VariantStringWriter : FSharpFunc<global::System.IntPtr, int> {
      public FSharpOption<string> Id;
      public TaskbarAppId.IPropertyStore store;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariantStringWriter(FSharpOption<string> id, TaskbarAppId.IPropertyStore store) {
        this.Id = id;
        this.store = store;
      }
      /// <summary>
      /// Fills the buffer when there is text, stores it under id 5 and then commits. The result is
      /// an HRESULT that is non-negative only when both SetValue and Commit succeed.
      /// </summary>
      public override int Invoke(global::System.IntPtr value) {
        // When Id is None nothing is written, so SetValue gets the buffer exactly as withVariant
        // supplied it.
        if (Id == null) {
        } else {
          FSharpOption<string> someId = Id;
          string text = someId.Value;
          // Tag 31 at offset 0 and a CoTaskMem UTF-16 copy of the text at offset 8 match the
          // layout that VariantStringReader expects.
          global::System.Runtime.InteropServices.Marshal.WriteInt16(value, (short)31);
          global::System.Runtime.InteropServices.Marshal.WriteIntPtr(value, 8, global::System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(text));
        }
        // Uses the same id-5 key as the reader, so a value written here reads back through
        // VariantStringReader.
        TaskbarAppId.PropertyKey key = new TaskbarAppId.PropertyKey(5u);
        int hr = store.SetValue(ref key, value);
        // A failed SetValue returns its HRESULT at once and Commit is skipped. On success the
        // result is Commit's own HRESULT.
        if (hr < 0) {
          return hr;
        } else {
          return store.Commit();
        }
      }
    }

    /// <summary>
    /// Stateless function that passes an HRESULT through unchanged. One shared instance serves
    /// every caller.
    /// </summary>
    [Serializable]
    internal sealed class IdentityHResult : FSharpFunc<int, int> {
      internal static readonly TaskbarAppId.IdentityHResult Instance = new TaskbarAppId.IdentityHResult();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal IdentityHResult() {
      }
      public override int Invoke(int hr) {
        return hr;
      }
    }

    /// <summary>
    /// Encodes the text as UTF-8 bytes and protects them with DPAPI in CurrentUser scope using the
    /// shared entropy bytes. The output is returned as Base64. Only the same Windows user,
    /// supplying the same entropy, can unprotect it.
    /// </summary>
    [Serializable]
    internal sealed class EntropyProtector : FSharpFunc<string, string> {
      internal static readonly TaskbarAppId.EntropyProtector Instance = new TaskbarAppId.EntropyProtector();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EntropyProtector() {
      }
      public override string Invoke(string text) {
        return global::System.Convert.ToBase64String(global::System.Security.Cryptography.ProtectedData.Protect(global::System.Text.Encoding.UTF8.GetBytes(text), TaskbarAppId.entropy, global::System.Security.Cryptography.DataProtectionScope.CurrentUser));
      }
    }

    /// <summary>
    /// Record of six fields. The read-only properties return the backing fields. Equality and
    /// hashing use all six fields, while ordering compares written and original here and leaves the
    /// rest to CompareHeld or OrderHeld.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class Held : IEquatable<Held>, global::System.Collections.IStructuralEquatable, IComparable<Held>, global::System.IComparable, global::System.Collections.IStructuralComparable {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal TaskbarAppIdPolicy.Written written;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal FSharpOption<string> originalText;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string idText;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool pinPendingValue;
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool pinIssuedValue;
      /// <summary>
      /// A plain int that equality, hashing and ordering use as stored; nothing in this class
      /// checks its range.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int pinAtIndex;
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      internal TaskbarAppIdPolicy.Written entry {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.written;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      internal FSharpOption<string> original {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.originalText;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      internal string id {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.idText;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      internal bool pinPending {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.pinPendingValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      internal bool pinIssued {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.pinIssuedValue;
        }
      }

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      internal int pinAt {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.pinAtIndex;
        }
      }

      internal Held(TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, string id, bool pinPending, bool pinIssued, int pinAt) {
        this.written = entry;
        this.originalText = original;
        this.idText = id;
        this.pinPendingValue = pinPending;
        this.pinIssuedValue = pinIssued;
        this.pinAtIndex = pinAt;
      }
      /// <summary>
      /// Formats the record with F#'s %+A structured printing, which lists the field names and
      /// their values.
      /// </summary>
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TaskbarAppId.Held, string>>(new PrintfFormat<FSharpFunc<TaskbarAppId.Held, string>, Unit, string, string, TaskbarAppId.Held>("%+A")).Invoke(this);
      }
      /// <summary>
      /// A null record sorts before any non-null one, and two nulls compare equal. written is
      /// ordered by its own structural CompareTo, and original by F# generic comparison, where None
      /// sorts before Some.
      /// </summary>
      public int CompareTo(TaskbarAppId.Held obj) {
        if (this != null) {
          if (obj != null) {
            {
              TaskbarAppId.Held self = this;
              TaskbarAppId.Held other = obj;
              int writtenOrder;
              {
                TaskbarAppIdPolicy.Written selfWritten = self.written;
                TaskbarAppIdPolicy.Written otherWritten = other.written;
                writtenOrder = selfWritten.CompareTo((object)otherWritten, LanguagePrimitives.GenericComparer);
              }
              if (writtenOrder < 0) {
                return writtenOrder;
              } else {
                if (writtenOrder > 0) {
                  return writtenOrder;
                } else {
                  int originalOrder = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, self.originalText, other.originalText);
                  if (originalOrder < 0) {
                    return originalOrder;
                  } else {
                    if (originalOrder > 0) {
                      return originalOrder;
                    } else {
                      // Ties on written and original are settled by CompareHeld, which receives
                      // both records and null.
                      return TaskbarAppId.CompareHeld(self, other, null);
                    }
                  }
                }
              }
            }
          } else {
            return 1;
          }
        } else if (obj != null) {
          return -1;
        } else {
          return 0;
        }
      }
      public int CompareTo(object obj) {
        return CompareTo((TaskbarAppId.Held)obj);
      }
      /// <summary>
      /// Same null handling as the typed CompareTo, but the supplied comparer orders written and
      /// original, and ties go to OrderHeld. A non-null argument that is not a Held makes the cast
      /// throw.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        {
          TaskbarAppId.Held self = this;
          TaskbarAppId.Held other = (TaskbarAppId.Held)obj;
          if (this != null) {
            if (other != null) {
              {
                int writtenOrder;
                {
                  TaskbarAppIdPolicy.Written selfWritten = self.written;
                  TaskbarAppIdPolicy.Written otherWritten = other.written;
                  writtenOrder = selfWritten.CompareTo((object)otherWritten, comp);
                }
                if (writtenOrder < 0) {
                  return writtenOrder;
                } else {
                  if (writtenOrder > 0) {
                    return writtenOrder;
                  } else {
                    int originalOrder = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, self.originalText, other.originalText);
                    if (originalOrder < 0) {
                      return originalOrder;
                    } else {
                      if (originalOrder > 0) {
                        return originalOrder;
                      } else {
                        return TaskbarAppId.OrderHeld(self, other, null);
                      }
                    }
                  }
                }
              }
            } else {
              return 1;
            }
          } else if (other != null) {
            return -1;
          } else {
            return 0;
          }
        }
      }
      /// <summary>
      /// Folds the fields in reverse declaration order, starting with pinAt. From zero, pinAt 2
      /// gives -1640531527 + 2 = -1640531525 as the first value.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          int hash = 0;
          hash = (-1640531527 + (this.pinAtIndex + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + ((this.pinIssuedValue ? (1) : (0)) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + ((this.pinPendingValue ? (1) : (0)) + ((hash << 6) + (hash >> 2))));
          // A null id adds 0 instead of calling GetHashCode on null.
          hash = (-1640531527 + ((object.ReferenceEquals(this.idText, null) ? (0) : (this.idText.GetHashCode())) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.originalText) + ((hash << 6) + (hash >> 2))));
          hash = (-1640531527 + (this.written.GetHashCode(comp) + ((hash << 6) + (hash >> 2))));
          return hash;
        } else {
          return 0;
        }
      }
      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// Checks written, original, id, the two pin flags and pinAt in that order, and the first
      /// mismatch returns false. id uses ordinal String.Equals, so two null ids are equal.
      /// </summary>
      internal bool Equals(TaskbarAppId.Held obj, global::System.Collections.IEqualityComparer comp) {
        if (this != null) {
          if (obj != null) {
            {
              TaskbarAppId.Held self = this;
              TaskbarAppId.Held other = obj;
              {
                TaskbarAppIdPolicy.Written selfWritten = self.written;
                TaskbarAppIdPolicy.Written otherWritten = other.written;
                if (selfWritten.Equals(otherWritten, comp)) {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, self.originalText, other.originalText)) {
                    if (global::System.String.Equals(self.idText, other.idText)) {
                      if (self.pinPendingValue == other.pinPendingValue) {
                        if (self.pinIssuedValue == other.pinIssuedValue) {
                          return self.pinAtIndex == other.pinAtIndex;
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
              }
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// A null or a non-Held argument gives false.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        {
          TaskbarAppId.Held self = this;
          TaskbarAppId.Held other = obj as TaskbarAppId.Held;
          if (other != null) {
            return self.Equals(other, comp);
          } else {
            return false;
          }
        }
      }
      /// <summary>
      /// Same field order as the comparer overload. written uses its own Equals and original uses
      /// F#'s ER-mode equality.
      /// </summary>
      public bool Equals(TaskbarAppId.Held obj) {
        if (this != null) {
          if (obj != null) {
            {
              TaskbarAppId.Held self = this;
              TaskbarAppId.Held other = obj;
              if (self.written.Equals(other.written)) {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(self.originalText, other.originalText)) {
                  if (global::System.String.Equals(self.idText, other.idText)) {
                    if (self.pinPendingValue == other.pinPendingValue) {
                      if (self.pinIssuedValue == other.pinIssuedValue) {
                        return self.pinAtIndex == other.pinAtIndex;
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
            }
          } else {
            return false;
          }
        } else {
          return obj == null;
        }
      }
      /// <summary>
      /// Sends Held arguments to the typed Equals, which agrees with the hash from GetHashCode.
      /// </summary>
      public sealed override bool Equals(object obj) {
        {
          TaskbarAppId.Held other = obj as TaskbarAppId.Held;
          if (other != null) {
            return Equals(other);
          } else {
            return false;
          }
        }
      }
    }
  }
}
