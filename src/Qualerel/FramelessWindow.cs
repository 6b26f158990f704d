/*
 * Classifies windows by their style and extended-style bit masks, and does the integer arithmetic
 * for a frameless window's insets. isOrdinary and isCandidate test fixed bit patterns. accepts and
 * acceptsWindow combine them: an ordinary window is always accepted, and any other window only
 * when it is a listed candidate. The inset helpers scale an Insets by a DPI factor, drop insets
 * that leave no room, and convert between outer and inner margins per side. Insets is a four-sided
 * value with structural equality, hashing and a lexicographic ordering implemented by
 * CompareInsets and CompareInsetsDirect.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static class FramelessWindow
    {
        /// <summary>
        /// True only when styleEx has no bit of 128 and style has both bits of 196608 set; style
        /// 65536 fails because only one of those two bits is present.
        /// </summary>
        public static bool isOrdinary(long style, long styleEx)
        {
            if ((styleEx & 128) == 0)
            {
                return (style & 196608) == 196608;
            }
            return false;
        }
        
        /// <summary>
        /// True only when styleEx shares no bit with 134217856 and style lacks bit 1073741824; it
        /// requires no bits, so style 0 with styleEx 0 qualifies.
        /// </summary>
        public static bool isCandidate(long style, long styleEx)
        {
            if ((styleEx & 134217856) == 0)
            {
                return (style & 1073741824) == 0;
            }
            return false;
        }
        
        /// <summary>
        /// An ordinary window passes whatever listed says; otherwise listed admits only a
        /// candidate, so a listed window with styleEx 128 is still rejected.
        /// </summary>
        public static bool accepts(long style, long styleEx, bool listed)
        {
            if (FramelessWindow.isOrdinary(style, styleEx))
            {
                return true;
            }
            if (listed)
            {
                return FramelessWindow.isCandidate(style, styleEx);
            }
            return false;
        }
        
        /// <summary>
        /// Same decision as accepts, but the listing comes lazily: isListed runs only after
        /// isOrdinary fails, hasEntries is true and isCandidate passes, and Invoke(null) supplies
        /// the F# unit value.
        /// </summary>
        public static bool acceptsWindow(long style, long styleEx, bool hasEntries, FSharpFunc<Unit, bool> isListed)
        {
            if (FramelessWindow.isOrdinary(style, styleEx))
            {
                return true;
            }
            if (hasEntries && FramelessWindow.isCandidate(style, styleEx))
            {
                return isListed.Invoke(null);
            }
            return false;
        }
        
        /// <summary>
        /// Returns the shared instance rather than allocating; because Insets compares by value,
        /// any all-zero Insets equals it.
        /// </summary>
        public static FramelessWindow.Insets zeroInsets
        {
            get
            {
                return EventBindings.DefaultInsets.ZeroValue;
            }
        }
        
        /// <summary>
        /// The factor is 0 when maximized, otherwise dpi divided by 96 with integer division and
        /// raised to at least 1: dpi 192 gives 2, dpi 144 gives 1 (truncated), dpi 0 gives 1.
        /// </summary>
        public static Tuple<int, int, int, int> scaledInsets(int dpi, bool maximized, FramelessWindow.Insets value)
        {
            int num2;
            if (maximized)
            {
                num2 = 0;
            }
            else
            {
                int num3 = dpi / 96;
                if (1 < num3)
                {
                    num2 = num3;
                }
                else
                {
                    num2 = 1;
                }
            }
            int num = num2;
            // Tuple order is top, left, right, bottom, unlike the constructor's left, top, right,
            // bottom.
            return new Tuple<int, int, int, int>(value.TopMargin * num, value.LeftMargin * num, value.RightMargin * num, value.BottomMargin * num);
        }
        
        /// <summary>
        /// When the current monitor's DPI differs from the destination's, the destination wins;
        /// when they match, the window's own value is kept. Window 96, current 96, destination 144
        /// gives 144. Equality is F# generic structural equality, so any T works.
        /// </summary>
        public static T placementDpi<T>(T windowDpi, T currentMonitorDpi, T destinationDpi)
        {
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(currentMonitorDpi, destinationDpi))
            {
                return destinationDpi;
            }
            return windowDpi;
        }
        
        public static Tuple<int, int, int, int> usableInsets(int width, int height, int top, int left, int right, int bottom)
        {
            // Sums are widened to long so two large int insets cannot wrap around under the limit.
            // If either pair covers the whole extent, all four are dropped: width 100 with left 60
            // and right 40 gives 100 >= 100 and returns zeros even if top and bottom fit.
            if ((long)left + (long)right >= (long)width || (long)top + (long)bottom >= (long)height)
            {
                return new Tuple<int, int, int, int>(0, 0, 0, 0);
            }
            return new Tuple<int, int, int, int>(top, left, right, bottom);
        }
        
        /// <summary>
        /// Subtracts each inner side from the outer one, undoing externalMargins; top 10 with
        /// innerTop 3 gives 7. Nothing is clamped, so results can be negative.
        /// </summary>
        public static Tuple<int, int, int, int> combineMargins(int top, int left, int right, int bottom, int innerTop, int innerLeft, int innerRight, int innerBottom)
        {
            return new Tuple<int, int, int, int>(top - innerTop, left - innerLeft, right - innerRight, bottom - innerBottom);
        }
        
        /// <summary>
        /// Adds the inner margin per side, so applying it to combineMargins' result with the same
        /// inner values restores the original margins.
        /// </summary>
        public static Tuple<int, int, int, int> externalMargins(int top, int left, int right, int bottom, int innerTop, int innerLeft, int innerRight, int innerBottom)
        {
            return new Tuple<int, int, int, int>(top + innerTop, left + innerLeft, right + innerRight, bottom + innerBottom);
        }
        
        /// <summary>
        /// Four margins set by the constructor and exposed through read-only properties. Equality
        /// and hashing use all four sides by value, and ordering is lexicographic by left, top,
        /// right, then bottom, so objects that compare as 0 are also Equal.
        /// </summary>
        [Serializable]
        public sealed class Insets : IEquatable<FramelessWindow.Insets>, IStructuralEquatable, IComparable<FramelessWindow.Insets>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The backing fields read by the properties, hashing, equality, both comparison
            /// helpers and scaledInsets.
            /// </summary>
            internal int LeftMargin;
            
            internal int TopMargin;
            
            internal int RightMargin;
            
            internal int BottomMargin;
            
            public int left
            {
                get
                {
                    return this.LeftMargin;
                }
            }
            
            public int top
            {
                get
                {
                    return this.TopMargin;
                }
            }
            
            public int right
            {
                get
                {
                    return this.RightMargin;
                }
            }
            
            public int bottom
            {
                get
                {
                    return this.BottomMargin;
                }
            }
            
            /// <summary>
            /// Parameters run left, top, right, bottom, whereas every tuple helper here uses top,
            /// left, right, bottom.
            /// </summary>
            public Insets(int left, int top, int right, int bottom)
            {
                this.LeftMargin = left;
                this.TopMargin = top;
                this.RightMargin = right;
                this.BottomMargin = bottom;
            }
            
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FramelessWindow.Insets, string>>(new PrintfFormat<FSharpFunc<FramelessWindow.Insets, string>, Unit, string, string, FramelessWindow.Insets>("%+A")).Invoke(this);
            }
            
            /// <summary>
            /// Null sorts before any instance, so comparing with null returns 1; two instances go
            /// to CompareInsets.
            /// </summary>
            public int CompareTo(FramelessWindow.Insets obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return FramelessWindow.CompareInsets(this, obj, null);
                    }
                    return 1;
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            
            /// <summary>
            /// The cast throws InvalidCastException for a non-Insets argument; null casts fine and
            /// yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((FramelessWindow.Insets)obj);
            }
            
            /// <summary>
            /// The comparer argument is not consulted; the order is the same fixed one, via
            /// CompareInsetsDirect.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                FramelessWindow.Insets insets = (FramelessWindow.Insets)obj;
                if (this != null)
                {
                    if ((FramelessWindow.Insets)obj != null)
                    {
                        return FramelessWindow.CompareInsetsDirect(this, insets, null);
                    }
                    return 1;
                }
                else
                {
                    if ((FramelessWindow.Insets)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            
            /// <summary>
            /// Folds the sides in bottom, right, top, left order, mixing each into the running
            /// value with shifts and a constant. The comparer is ignored, and the hash reads the
            /// same four fields that Equals does, so equal Insets hash alike.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (this.BottomMargin + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.RightMargin + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.TopMargin + ((num << 6) + (num >> 2)));
                    return -1640531527 + (this.LeftMargin + ((num << 6) + (num >> 2)));
                }
                return 0;
            }
            
            /// <summary>
            /// Goes through the comparer overload so both hash paths agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            
            /// <summary>
            /// Checks left, top, right, bottom in turn and stops at the first mismatch; a null
            /// argument is unequal to an instance.
            /// </summary>
            public bool Equals(FramelessWindow.Insets obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.LeftMargin == obj.LeftMargin)
                        {
                            if (this.TopMargin == obj.TopMargin)
                            {
                                if (this.RightMargin == obj.RightMargin)
                                {
                                    return this.BottomMargin == obj.BottomMargin;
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
            /// A non-Insets object, null included, is unequal; otherwise the typed overload
            /// decides.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                FramelessWindow.Insets obj2 = this;
                FramelessWindow.Insets insets = obj as FramelessWindow.Insets;
                if (insets != null)
                {
                    return obj2.Equals(insets, comp);
                }
                return false;
            }
            
            public bool Equals(FramelessWindow.Insets obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.LeftMargin == obj.LeftMargin)
                        {
                            if (this.TopMargin == obj.TopMargin)
                            {
                                if (this.RightMargin == obj.RightMargin)
                                {
                                    return this.BottomMargin == obj.BottomMargin;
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
            
            public sealed override bool Equals(object obj)
            {
                FramelessWindow.Insets insets = obj as FramelessWindow.Insets;
                if (insets != null)
                {
                    return Equals(insets);
                }
                return false;
            }
        }
        
        /// <summary>
        /// Each side is reduced to -1, 0 or 1, and the first nonzero result is returned. Left
        /// decides first, then top, right and bottom. Left 2, top 9 against left 3, top 0 gives -1
        /// from left alone. Both arguments must be non-null, which CompareTo checks before calling;
        /// callers pass null for the Unit parameter.
        /// </summary>
        internal static int CompareInsets(FramelessWindow.Insets @this, FramelessWindow.Insets obj, Unit unitVar)
        {
            int num;
            int a = @this.LeftMargin;
            int a2 = obj.LeftMargin;
            int objectResult;
            if (a < a2)
            {
                objectResult = -1;
            } 
            else if (a > a2)
            {
                objectResult = 1;
            }
            else
            {
                objectResult = 0;
            }
            num = objectResult;
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int a3 = @this.TopMargin;
            int a4 = obj.TopMargin;
            int objectResult2;
            if (a3 < a4)
            {
                objectResult2 = -1;
            } 
            else if (a3 > a4)
            {
                objectResult2 = 1;
            }
            else
            {
                objectResult2 = 0;
            }
            int num2;
            num2 = objectResult2;
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int a5 = @this.RightMargin;
            int a6 = obj.RightMargin;
            int objectResult3;
            if (a5 < a6)
            {
                objectResult3 = -1;
            } 
            else if (a5 > a6)
            {
                objectResult3 = 1;
            }
            else
            {
                objectResult3 = 0;
            }
            int num3;
            num3 = objectResult3;
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            int a7 = @this.BottomMargin;
            int a8 = obj.BottomMargin;
            if (a7 < a8)
            {
                return -1;
            }
            if (a7 > a8)
            {
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Same left, top, right, bottom comparison as CompareInsets, reached from the comparer
        /// overload of CompareTo, so both comparison paths order Insets identically.
        /// </summary>
        internal static int CompareInsetsDirect(FramelessWindow.Insets @this, FramelessWindow.Insets objTemp, Unit unitVar)
        {
            int a = @this.LeftMargin;
            int a2 = objTemp.LeftMargin;
            int objectResult;
            if (a < a2)
            {
                objectResult = -1;
            } 
            else if (a > a2)
            {
                objectResult = 1;
            }
            else
            {
                objectResult = 0;
            }
            int num = objectResult;
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int a3 = @this.TopMargin;
            int a4 = objTemp.TopMargin;
            int objectResult2;
            if (a3 < a4)
            {
                objectResult2 = -1;
            } 
            else if (a3 > a4)
            {
                objectResult2 = 1;
            }
            else
            {
                objectResult2 = 0;
            }
            int num2;
            num2 = objectResult2;
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int a5 = @this.RightMargin;
            int a6 = objTemp.RightMargin;
            int objectResult3;
            if (a5 < a6)
            {
                objectResult3 = -1;
            } 
            else if (a5 > a6)
            {
                objectResult3 = 1;
            }
            else
            {
                objectResult3 = 0;
            }
            int num3;
            num3 = objectResult3;
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            int a7 = @this.BottomMargin;
            int a8 = objTemp.BottomMargin;
            if (a7 < a8)
            {
                return -1;
            }
            if (a7 > a8)
            {
                return 1;
            }
            return 0;
        }
    }
}
