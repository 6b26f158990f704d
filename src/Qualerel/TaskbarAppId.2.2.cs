using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel {
  public static partial class TaskbarAppId {



    [Serializable]
    internal sealed partial class PinsInvocation : FSharpFunc<object, bool> {
      public global::System.IntPtr Hwnd;
      public FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action;
      public object pins;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PinsInvocation(global::System.IntPtr hwnd, FSharpFunc<TaskbarAppId.IPins, FSharpFunc<global::System.IntPtr, bool>> action, object pins) {
        this.Hwnd = hwnd;
        this.action = action;
        this.pins = pins;
      }
      public override bool Invoke(object views) {
        return new TaskbarAppId.ViewPinClosure(Hwnd, TaskbarAppId.FailureIgnorer.Instance, action, pins).Invoke(views);
      }
    }

    [Serializable]
    internal sealed class ViewPredicate : OptimizedClosures.FSharpFunc<TaskbarAppId.IPins, global::System.IntPtr, bool> {
      internal static readonly TaskbarAppId.ViewPredicate Instance = new TaskbarAppId.ViewPredicate();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ViewPredicate() {
      }
      /// <summary>
      /// Treats the view as valid whenever IsView returns a non-negative HRESULT. The out value
      /// written into isView is ignored.
      /// </summary>
      public override bool Invoke(TaskbarAppId.IPins pins, global::System.IntPtr view) {
        int isView = 0;
        return pins.IsView(view, ref isView) >= 0;
      }
    }

    [Serializable]
    internal sealed class TitleReaderFunc : FSharpFunc<TaskbarAppId.IPropertyStore, FSharpOption<FSharpOption<string>>> {
      internal static readonly TaskbarAppId.TitleReaderFunc Instance = new TaskbarAppId.TitleReaderFunc();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal TitleReaderFunc() {
      }
      /// <summary>
      /// Reads the title-style string property through a temporary variant from withVariant. The
      /// three-way option result is passed through unchanged.
      /// </summary>
      public override FSharpOption<FSharpOption<string>> Invoke(TaskbarAppId.IPropertyStore store) {
        return TaskbarAppId.withVariant<FSharpOption<FSharpOption<string>>>(new TaskbarAppId.VariantStringReader(store));
      }
    }

    [Serializable]
    internal sealed class VariantStringReader : FSharpFunc<global::System.IntPtr, FSharpOption<FSharpOption<string>>> {
      public TaskbarAppId.IPropertyStore store;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal VariantStringReader(TaskbarAppId.IPropertyStore store) {
        this.store = store;
      }
      /// <summary>
      /// Reads property id 5 of the fixed format into the caller-supplied variant buffer. The
      /// result has three outcomes: null when the read fails or the type tag is neither 0 nor 31,
      /// Some(null) when the tag is 0 and the property is present but empty, and Some(Some text)
      /// when the tag is 31. Callers can therefore tell "could not read" apart from "no value set".
      /// </summary>
      public override FSharpOption<FSharpOption<string>> Invoke(global::System.IntPtr value) {
        TaskbarAppId.PropertyKey key = new TaskbarAppId.PropertyKey(5u);
        int hr = store.GetValue(ref key, value);
        if (hr < 0) {
          return null;
        } else {
          // The first two bytes of the variant hold its type tag. Only tags 0 and 31 are accepted
          // here.
          short variantType = global::System.Runtime.InteropServices.Marshal.ReadInt16(value);
          switch (variantType) {
            case 0:
              return FSharpOption<FSharpOption<string>>.Some(null);

            default: {
                // Subtracting 31 maps the accepted string tag to case 0. Every other tag falls to
                // the default and yields null, the same as a failed read.
                switch (variantType - 31) {
                  case 0:
                    {
                      // For tag 31, the pointer-sized field at byte offset 8 of the variant holds
                      // the address of a UTF-16 string, which is copied into a managed string.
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

    [Serializable]
    internal sealed class NullResultFunc : FSharpFunc<int, FSharpOption<FSharpOption<string>>> {
      internal static readonly TaskbarAppId.NullResultFunc Instance = new TaskbarAppId.NullResultFunc();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal NullResultFunc() {
      }
      /// <summary>
      /// Ignores its argument and always yields null, which is the "could not read" result.
      /// </summary>
      public override FSharpOption<FSharpOption<string>> Invoke(int _arg1) {
        return null;
      }
    }

    [Serializable]
    internal sealed class SetIdFunc : FSharpFunc<TaskbarAppId.IPropertyStore, int> {
      public FSharpOption<string> Id;
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SetIdFunc(FSharpOption<string> id) {
        this.Id = id;
      }
      /// <summary>
      /// Writes Id through a temporary variant and returns the HRESULT from SetValue or Commit.
      /// </summary>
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
      /// Writes property id 5 through the caller-supplied variant buffer and returns an HRESULT.
      /// When Id is None nothing is written into the buffer, so the variant is stored in whatever
      /// state withVariant handed over. The code relies on that state to clear the property.
      /// </summary>
      public override int Invoke(global::System.IntPtr value) {
        if (Id == null) {
        } else {
          FSharpOption<string> someId = Id;
          string text = someId.Value;
          // Tag 31 and offset 8 mirror the layout VariantStringReader expects, so a value written
          // here reads back as Some(Some text).
          global::System.Runtime.InteropServices.Marshal.WriteInt16(value, (short)31);
          // The text is copied into COM task memory. Its pointer lives in the variant, not in
          // managed memory.
          global::System.Runtime.InteropServices.Marshal.WriteIntPtr(value, 8, global::System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(text));
        }
        TaskbarAppId.PropertyKey key = new TaskbarAppId.PropertyKey(5u);
        // SetValue must succeed before Commit runs. A failing HRESULT is returned as is and
        // nothing is committed.
        int hr = store.SetValue(ref key, value);
        if (hr < 0) {
          return hr;
        } else {
          // Commit's HRESULT becomes the result, so a success from SetValue alone never reaches
          // the caller.
          return store.Commit();
        }
      }
    }

    [Serializable]
    internal sealed class IdentityHResult : FSharpFunc<int, int> {
      internal static readonly TaskbarAppId.IdentityHResult Instance = new TaskbarAppId.IdentityHResult();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal IdentityHResult() {
      }
      /// <summary>
      /// Passes the HRESULT through unchanged.
      /// </summary>
      public override int Invoke(int hr) {
        return hr;
      }
    }

    [Serializable]
    internal sealed class EntropyProtector : FSharpFunc<string, string> {
      internal static readonly TaskbarAppId.EntropyProtector Instance = new TaskbarAppId.EntropyProtector();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal EntropyProtector() {
      }
      /// <summary>
      /// Encrypts the UTF-8 bytes of the text for the current Windows user, using the shared
      /// entropy, and returns the result as Base64. Only the same user account, given the same
      /// entropy, can unprotect it. A null text throws in GetBytes.
      /// </summary>
      public override string Invoke(string text) {
        return global::System.Convert.ToBase64String(global::System.Security.Cryptography.ProtectedData.Protect(global::System.Text.Encoding.UTF8.GetBytes(text), TaskbarAppId.entropy, global::System.Security.Cryptography.DataProtectionScope.CurrentUser));
      }
    }

  }
}
