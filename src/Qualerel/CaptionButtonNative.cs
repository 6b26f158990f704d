/*
 * Declares user32 imports for window rectangles, hung-window checks, thread DPI awareness and
 * per-window DPI, and turns GetWindowRect's output into an optional caption rectangle. Rect
 * mirrors the Win32 RECT layout so GetWindowRect can fill it through a ref parameter. Rect also
 * provides value equality, hashing and ordering over its four int fields.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel {
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    internal static class CaptionButtonNative {
        [DllImport("user32.dll")]
        internal static extern bool GetWindowRect(IntPtr hwnd, ref Rect rect);

        [DllImport("user32.dll")]
        internal static extern bool IsHungAppWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr SetThreadDpiAwarenessContext(IntPtr context);

        [DllImport("user32.dll")]
        internal static extern uint GetDpiForWindow(IntPtr hwnd);

        /// <summary>
        /// Returns Some with the window's screen rectangle, keeping the left, top, right, bottom
        /// order. It returns null, which F# reads as None, when GetWindowRect fails, for example
        /// for an invalid handle.
        /// </summary>
        internal static FSharpOption<CaptionDragPolicy.CaptionRect> bounds(IntPtr hwnd) {
            // Starts zeroed and is filled in place by the native call through ref.
            var rect = default(Rect);
            if (GetWindowRect(hwnd, ref rect)) {
                return FSharpOption<CaptionDragPolicy.CaptionRect>.Some(new CaptionDragPolicy.CaptionRect(rect.left, rect.top, rect.right, rect.bottom));
            }

            return null;
        }

        // Win32 RECT; field order must stay left/top/right/bottom.
        [StructLayout(LayoutKind.Sequential)]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        [Microsoft.FSharp.Core.StructAttribute()]
        [Serializable]
        internal struct Rect : System.IEquatable<Rect>, System.Collections.IStructuralEquatable, System.IComparable<Rect>, System.IComparable, System.Collections.IStructuralComparable {
            internal int left;
            internal int top;
            internal int right;
            internal int bottom;

            /// <summary>
            /// Orders lexicographically: left first, with top, right and bottom consulted only
            /// while the earlier fields tie. Example: (0,5,9,9) against (0,7,1,1) ties on left,
            /// then returns -1 on top.
            /// </summary>
            public int CompareTo(Rect obj) {
                int num = 0;
                System.Collections.IComparer comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                num = left < obj.left ? -1 : left == obj.left ? 0 : 1;
                if (num < 0) {
                    return num;
                }
                else if (num > 0) {
                    return num;
                }
                else {
                    comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                    num = top < obj.top ? -1 : top == obj.top ? 0 : 1;
                    if (num < 0) {
                        return num;
                    }
                    else if (num > 0) {
                        return num;
                    }
                    else {
                        comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        num = right < obj.right ? -1 : right == obj.right ? 0 : 1;
                        if (num < 0) {
                            return num;
                        }
                        else if (num > 0) {
                            return num;
                        }
                        else {
                            comparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            return bottom < obj.bottom ? -1 : bottom == obj.bottom ? 0 : 1;
                        }
                    }
                }
            }

            /// <summary>
            /// Unboxes obj, so a non-Rect throws InvalidCastException and null throws
            /// NullReferenceException.
            /// </summary>
            public int CompareTo(object obj) {
                return CompareTo((Rect)obj);
            }

            /// <summary>
            /// Uses the same field order as CompareTo(Rect). The comp argument is ignored because
            /// every field is a plain int.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp) {
                var other = (Rect)obj;
                int num = 0;
                num = left < other.left ? -1 : left == other.left ? 0 : 1;
                if (num < 0) {
                    return num;
                }
                else if (num > 0) {
                    return num;
                }
                else {
                    num = top < other.top ? -1 : top == other.top ? 0 : 1;
                    if (num < 0) {
                        return num;
                    }
                    else if (num > 0) {
                        return num;
                    }
                    else {
                        num = right < other.right ? -1 : right == other.right ? 0 : 1;
                        if (num < 0) {
                            return num;
                        }
                        else if (num > 0) {
                            return num;
                        }
                        else {
                            return bottom < other.bottom ? -1 : bottom == other.bottom ? 0 : 1;
                        }
                    }
                }
            }

            /// <summary>
            /// Folds the fields from bottom to left. Each step adds a fixed constant, the field,
            /// and left- and right-shifted copies of the running value. Equal rectangles therefore
            /// hash equally, and swapping two field values usually changes the hash. Overflow wraps
            /// unless the code is compiled in a checked context.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp) {
                int num = 0;
                num = -1640531527 + (bottom + ((num << 6) + (num >> 2)));
                num = -1640531527 + (right + ((num << 6) + (num >> 2)));
                num = -1640531527 + (top + ((num << 6) + (num >> 2)));
                num = -1640531527 + (left + ((num << 6) + (num >> 2)));
                return num;
            }

            /// <summary>
            /// Delegates to the comparer-taking overload, which ignores its argument, so both
            /// overloads return the same value.
            /// </summary>
            public override int GetHashCode() {
                return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the fields one by one; comp does not affect the result.
            /// </summary>
            internal bool Equals(Rect obj, System.Collections.IEqualityComparer comp) {
                return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
            }

            /// <summary>
            /// Returns false for null or any non-Rect without throwing, unlike CompareTo(object).
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
                if (obj is Rect) {
                    var other = (Rect)obj;
                    return Equals(other, comp);
                }

                return false;
            }

            /// <summary>
            /// Typed equality used by IEquatable&lt;Rect&gt; callers such as generic collections,
            /// with no boxing.
            /// </summary>
            public bool Equals(Rect obj) {
                return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
            }

            /// <summary>
            /// Like the comparer overload, returns false rather than throwing for null or any other
            /// type.
            /// </summary>
            public override bool Equals(object obj) {
                if (obj is Rect) {
                    return Equals((Rect)obj);
                }

                return false;
            }
        }
    }
}
