/*
 * Wraps raw COM and WinRT calls made through vtable slots. method<T> resolves a slot of an
 * instance into a callable of type T, and check turns a failing HRESULT into an exception. Each
 * helper pairs an acquired reference or HSTRING with its release. queryInterface hands its caller
 * a new reference that must later go through release. close queries IClosable, closes the object,
 * and releases only that temporary reference. WindowPos and Msg get field-by-field ordering,
 * hashing and equality so they can be compared as values.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    internal static partial class TabGlassHostNative
    {
        /// <summary>Gives a COM reference back; a zero pointer is left alone.</summary>
        internal static void release(IntPtr instance)
        {
            // The zero check runs first, so method is never asked for a slot of a zero pointer.
            if (instance != IntPtr.Zero) method<ReleaseCall>(instance, ReleaseSlot).Invoke(instance);
        }

        /// <summary>The instance's interface iid (a new reference); a failing HRESULT throws with the step name.</summary>
        internal static IntPtr queryInterface(string step, IntPtr instance, Guid iid)
        {
            // Stays zero unless the call writes an interface pointer through the ref argument.
            IntPtr result = IntPtr.Zero;
            // check runs after the call returns, so a failure throws before result is handed out.
            check(step, method<QueryInterfaceCall>(instance, QueryInterfaceSlot).Invoke(instance, ref iid, ref result));
            return result;
        }

        /// <summary>Closes a WinRT object through IClosable, when it has one; the caller still releases its own reference.</summary>
        internal static void close(IntPtr instance)
        {
            if (instance == IntPtr.Zero) return;
            // Copied to a local because the call takes the iid by reference.
            Guid iid = IID_IClosable;
            IntPtr closable = IntPtr.Zero;
            // Any negative HRESULT, such as a missing IClosable, returns silently; no reference
            // was acquired in that case.
            if (method<QueryInterfaceCall>(instance, QueryInterfaceSlot).Invoke(instance, ref iid, ref closable) < 0) return;
            // The finally releases the reference the query added, whatever checkQuiet does with
            // the Close result.
            try { checkQuiet("close", method<NoArgumentCall>(closable, IClosable_Close).Invoke(closable)); }
            finally { release(closable); }
        }

        /// <summary>Runs f on an HSTRING of text, deleted again afterwards.</summary>
        internal static T withString<T>(string text, FSharpFunc<IntPtr, T> f)
        {
            IntPtr hstring = IntPtr.Zero;
            // text.Length counts UTF-16 code units, the length WindowsCreateString takes; a null
            // text throws at Length.
            check("string " + text, WindowsCreateString(text, text.Length, ref hstring));
            // The HSTRING is deleted even when f throws, so f must not keep it past its return.
            try { return f.Invoke(hstring); }
            finally { WindowsDeleteString(hstring); }
        }

        internal partial struct WindowPos
        {
            /// <summary>Orders by the fields in declaration order, handles by their value.</summary>
            public int CompareTo(WindowPos obj)
            {
                // Handles compare as signed 64-bit values, and each later field only breaks ties.
                // For example, equal hwnd and insertAfter fall through to x.
                int result = hwnd.ToInt64().CompareTo(obj.hwnd.ToInt64());
                if (result == 0) result = insertAfter.ToInt64().CompareTo(obj.insertAfter.ToInt64());
                if (result == 0) result = x.CompareTo(obj.x);
                if (result == 0) result = y.CompareTo(obj.y);
                if (result == 0) result = cx.CompareTo(obj.cx);
                if (result == 0) result = cy.CompareTo(obj.cy);
                return result == 0 ? flags.CompareTo(obj.flags) : result;
            }

            public int CompareTo(object obj, IComparer comp) => CompareTo((WindowPos)obj);

            public int GetHashCode(IEqualityComparer comp)
            {
                int a = 0;
                // Folds the fields from the last declared back to the first, starting at 0;
                // handles contribute their own hash codes.
                foreach (int v in new[] { (int)flags, cy, cx, y, x, insertAfter.GetHashCode(), hwnd.GetHashCode() })
                    a = Hash.Combine(a, v);
                return a;
            }

            /// <summary>
            /// True exactly when every field matches, which is when CompareTo returns 0.
            /// </summary>
            public bool Equals(WindowPos obj) =>
                hwnd == obj.hwnd && insertAfter == obj.insertAfter && x == obj.x && y == obj.y && cx == obj.cx && cy == obj.cy && flags == obj.flags;

            internal bool Equals(WindowPos obj, IEqualityComparer comp) => Equals(obj);
        }

        internal partial struct Msg
        {
            /// <summary>Orders by the fields in declaration order, handles by their value.</summary>
            public int CompareTo(Msg obj)
            {
                int result = hwnd.ToInt64().CompareTo(obj.hwnd.ToInt64());
                if (result == 0) result = message.CompareTo(obj.message);
                // wParam and lParam compare as signed values, so a value with the top bit set
                // sorts before smaller positive ones.
                if (result == 0) result = wParam.ToInt64().CompareTo(obj.wParam.ToInt64());
                if (result == 0) result = lParam.ToInt64().CompareTo(obj.lParam.ToInt64());
                if (result == 0) result = time.CompareTo(obj.time);
                if (result == 0) result = x.CompareTo(obj.x);
                if (result == 0) result = y.CompareTo(obj.y);
                return result == 0 ? lPrivate.CompareTo(obj.lPrivate) : result;
            }

            public int CompareTo(object obj, IComparer comp) => CompareTo((Msg)obj);

            public int GetHashCode(IEqualityComparer comp)
            {
                int a = 0;
                // time, message and lPrivate are cast to int for the fold; handles and parameters
                // use their own hash codes.
                foreach (int v in new[] { (int)lPrivate, y, x, (int)time, lParam.GetHashCode(), wParam.GetHashCode(), (int)message, hwnd.GetHashCode() })
                    a = Hash.Combine(a, v);
                return a;
            }

            public bool Equals(Msg obj) =>
                hwnd == obj.hwnd && message == obj.message && wParam == obj.wParam && lParam == obj.lParam && time == obj.time && x == obj.x && y == obj.y && lPrivate == obj.lPrivate;

            internal bool Equals(Msg obj, IEqualityComparer comp) => Equals(obj);
        }
    }
}
