/*
 * Declares the native layer a window host uses to reach Win32, DWM, GDI and the Windows Runtime
 * composition APIs. It holds blittable structs, stdcall delegate types for COM vtable entries,
 * P/Invoke imports, numeric constants and vtable slot indices. To call a COM method, the caller
 * passes an interface pointer and a slot index to method, which reads the object's vtable, wraps
 * the function pointer in the requested delegate type and caches it in the shared calls
 * dictionary, so later calls through the same entry reuse one delegate. HRESULTs from those
 * delegates go through check or checkQuiet, which turn any negative code into a HostStepFailed
 * carrying a step label and the raw code; putObject does the lookup, call and check in one step
 * for setter slots. Interface IDs, the topmost/no-topmost handles and the delegate cache are read
 * on each access from EventBindings.SharedState rather than stored here.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Collections;

namespace Qualerel {
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class TabGlassHostNative {
        /// <summary>
        /// Options passed by value to CreateDispatcherQueueController; the three ints are laid out
        /// in declaration order, so the native side sees a 12-byte record. Equality, hashing and
        /// ordering compare the three fields in order.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal struct DispatcherQueueOptions : IEquatable<TabGlassHostNative.DispatcherQueueOptions>, IStructuralEquatable, IComparable<TabGlassHostNative.DispatcherQueueOptions>, IComparable, IStructuralComparable {
            /// <summary>
            /// Byte size of the whole record, which the native API reads to check the layout; with
            /// three int fields that is 12.
            /// </summary>
            internal int dwSize;
            internal int threadType;
            internal int apartmentType;
            /// <summary>
            /// Lexicographic order over dwSize, then threadType, then apartmentType: the first
            /// field that differs decides, so {12,2,2} sorts before {12,3,0} regardless of
            /// apartmentType.
            /// </summary>
            public int CompareTo(TabGlassHostNative.DispatcherQueueOptions obj) {
                int result = dwSize.CompareTo(obj.dwSize);
                if (result != 0) {
                    return result;
                }
                result = threadType.CompareTo(obj.threadType);
                if (result != 0) {
                    return result;
                }
                return apartmentType.CompareTo(obj.apartmentType);
            }
            /// <summary>
            /// Unboxes before comparing, so a null argument throws NullReferenceException and a
            /// boxed value of another type throws InvalidCastException instead of returning an
            /// ordering.
            /// </summary>
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.DispatcherQueueOptions)obj);
            }
            /// <summary>
            /// The comparer is ignored because every field is an int with a single natural order.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                return this.CompareTo((TabGlassHostNative.DispatcherQueueOptions)obj);
            }
            /// <summary>
            /// Folds the fields in reverse declaration order: each step adds the field to the
            /// previous accumulator shifted left 6 plus shifted right 2, then adds the fixed
            /// constant, wrapping on int overflow. Equal records therefore always hash equally, and
            /// swapping two field values generally changes the result.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int a = 0;
                a = -1640531527 + (apartmentType + ((a << 6) + (a >> 2)));
                a = -1640531527 + (threadType + ((a << 6) + (a >> 2)));
                a = -1640531527 + (dwSize + ((a << 6) + (a >> 2)));
                return a;
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Delegates to the typed Equals, since int fields need no comparer.
            /// </summary>
            internal bool Equals(TabGlassHostNative.DispatcherQueueOptions obj, IEqualityComparer comp) {
                return this.Equals(obj);
            }
            /// <summary>
            /// Values of any other type, including null, are unequal rather than throwing.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.DispatcherQueueOptions) {
                    TabGlassHostNative.DispatcherQueueOptions a = (TabGlassHostNative.DispatcherQueueOptions)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            /// <summary>
            /// Field-by-field equality; all three must match exactly.
            /// </summary>
            public bool Equals(TabGlassHostNative.DispatcherQueueOptions obj) {
                return dwSize == obj.dwSize && threadType == obj.threadType && apartmentType == obj.apartmentType;
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.DispatcherQueueOptions) {
                    return this.Equals((TabGlassHostNative.DispatcherQueueOptions)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Two-float value passed by value to composition setters such as put_Offset or put_Size
        /// through PutVector2Call. Ordering goes X first, then Y.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal struct Vector2 : IEquatable<TabGlassHostNative.Vector2>, IStructuralEquatable, IComparable<TabGlassHostNative.Vector2>, IComparable, IStructuralComparable {
            internal float X;
            internal float Y;
            /// <summary>
            /// Boxes itself and goes through the comparer overload so that NaN handling is shared
            /// with compareFloat.
            /// </summary>
            public int CompareTo(TabGlassHostNative.Vector2 obj) {
                return this.CompareTo((object)obj, LanguagePrimitives.GenericComparer);
            }
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.Vector2)obj);
            }
            /// <summary>
            /// Orders by X, falling back to Y only when X compares equal; a NaN in either field is
            /// settled by the supplied comparer inside compareFloat.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                TabGlassHostNative.Vector2 other = (TabGlassHostNative.Vector2)obj;
                int result = TabGlassHostNative.compareFloat(comp, X, other.X);
                if (result != 0) {
                    return result;
                }
                return TabGlassHostNative.compareFloat(comp, Y, other.Y);
            }
            /// <summary>
            /// Same reverse-order fold as the other structs, but each float is hashed through the
            /// supplied comparer before mixing, Y first and X last.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int a = 0;
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, Y) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, X) + ((a << 6) + (a >> 2)));
                return a;
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Uses ==, so a value holding NaN is never equal to anything here, itself included.
            /// </summary>
            internal bool Equals(TabGlassHostNative.Vector2 obj, IEqualityComparer comp) {
                return X == obj.X && Y == obj.Y;
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.Vector2) {
                    TabGlassHostNative.Vector2 a = (TabGlassHostNative.Vector2)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            /// <summary>
            /// Sets both components; no range check, so NaN and infinities are stored as given.
            /// </summary>
            public Vector2(float x, float y) {
                X = x;
                Y = y;
            }
            /// <summary>
            /// Uses float.Equals, which treats NaN as equal to NaN, so for X = NaN this overload
            /// returns true against an identical value while the comparer overload above returns
            /// false.
            /// </summary>
            public bool Equals(TabGlassHostNative.Vector2 obj) {
                return X.Equals(obj.X) && Y.Equals(obj.Y);
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.Vector2) {
                    return this.Equals((TabGlassHostNative.Vector2)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Three-float value passed by value to composition setters through PutVector3Call;
        /// equality, hashing and ordering follow Vector2 with Z added last.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal struct Vector3 : IEquatable<TabGlassHostNative.Vector3>, IStructuralEquatable, IComparable<TabGlassHostNative.Vector3>, IComparable, IStructuralComparable {
            internal float X;
            internal float Y;
            internal float Z;
            public int CompareTo(TabGlassHostNative.Vector3 obj) {
                return this.CompareTo((object)obj, LanguagePrimitives.GenericComparer);
            }
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.Vector3)obj);
            }
            /// <summary>
            /// Lexicographic on X, Y, Z; for (1,2,3) against (1,2,4) the first two steps return 0
            /// and Z decides with -1.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                TabGlassHostNative.Vector3 other = (TabGlassHostNative.Vector3)obj;
                int result = TabGlassHostNative.compareFloat(comp, X, other.X);
                if (result != 0) {
                    return result;
                }
                result = TabGlassHostNative.compareFloat(comp, Y, other.Y);
                if (result != 0) {
                    return result;
                }
                return TabGlassHostNative.compareFloat(comp, Z, other.Z);
            }
            public int GetHashCode(IEqualityComparer comp) {
                int a = 0;
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, Z) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, Y) + ((a << 6) + (a >> 2)));
                a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<float>(comp, X) + ((a << 6) + (a >> 2)));
                return a;
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// NaN in any component makes this comparer-based equality false, unlike the typed
            /// Equals below which uses float.Equals.
            /// </summary>
            internal bool Equals(TabGlassHostNative.Vector3 obj, IEqualityComparer comp) {
                return X == obj.X && Y == obj.Y && Z == obj.Z;
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.Vector3) {
                    TabGlassHostNative.Vector3 a = (TabGlassHostNative.Vector3)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            public Vector3(float x, float y, float z) {
                X = x;
                Y = y;
                Z = z;
            }
            public bool Equals(TabGlassHostNative.Vector3 obj) {
                return X.Equals(obj.X) && Y.Equals(obj.Y) && Z.Equals(obj.Z);
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.Vector3) {
                    return this.Equals((TabGlassHostNative.Vector3)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Filled by GetSystemPowerStatus through a ref argument, so the field order and sizes must
        /// stay as declared: four bytes followed by two ints.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal struct SystemPowerStatus : IEquatable<TabGlassHostNative.SystemPowerStatus>, IStructuralEquatable, IComparable<TabGlassHostNative.SystemPowerStatus>, IComparable, IStructuralComparable {
            /// <summary>
            /// Byte fields come first so the two ints start on a 4-byte boundary with no padding
            /// between the groups.
            /// </summary>
            internal byte ACLineStatus;
            internal byte BatteryFlag;
            internal byte BatteryLifePercent;
            internal byte SystemStatusFlag;
            internal int BatteryLifeTime;
            internal int BatteryFullLifeTime;
            public int CompareTo(TabGlassHostNative.SystemPowerStatus obj) {
                // Each byte is widened to int before comparing, giving a plain numeric order from
                // 0 to 255.
                int result = ((int)ACLineStatus).CompareTo(obj.ACLineStatus);
                if (result != 0) {
                    return result;
                }
                result = ((int)BatteryFlag).CompareTo(obj.BatteryFlag);
                if (result != 0) {
                    return result;
                }
                result = ((int)BatteryLifePercent).CompareTo(obj.BatteryLifePercent);
                if (result != 0) {
                    return result;
                }
                result = ((int)SystemStatusFlag).CompareTo(obj.SystemStatusFlag);
                if (result != 0) {
                    return result;
                }
                result = BatteryLifeTime.CompareTo(obj.BatteryLifeTime);
                if (result != 0) {
                    return result;
                }
                return BatteryFullLifeTime.CompareTo(obj.BatteryFullLifeTime);
            }
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.SystemPowerStatus)obj);
            }
            public int CompareTo(object obj, IComparer comp) {
                return this.CompareTo((TabGlassHostNative.SystemPowerStatus)obj);
            }
            /// <summary>
            /// Bytes and ints are mixed the same way, each added as its int value, folding from
            /// BatteryFullLifeTime back to ACLineStatus.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int a = 0;
                a = -1640531527 + (BatteryFullLifeTime + ((a << 6) + (a >> 2)));
                a = -1640531527 + (BatteryLifeTime + ((a << 6) + (a >> 2)));
                a = -1640531527 + (SystemStatusFlag + ((a << 6) + (a >> 2)));
                a = -1640531527 + (BatteryLifePercent + ((a << 6) + (a >> 2)));
                a = -1640531527 + (BatteryFlag + ((a << 6) + (a >> 2)));
                a = -1640531527 + (ACLineStatus + ((a << 6) + (a >> 2)));
                return a;
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            internal bool Equals(TabGlassHostNative.SystemPowerStatus obj, IEqualityComparer comp) {
                return this.Equals(obj);
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.SystemPowerStatus) {
                    TabGlassHostNative.SystemPowerStatus a = (TabGlassHostNative.SystemPowerStatus)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            public bool Equals(TabGlassHostNative.SystemPowerStatus obj) {
                return ACLineStatus == obj.ACLineStatus
                    && BatteryFlag == obj.BatteryFlag
                    && BatteryLifePercent == obj.BatteryLifePercent
                    && SystemStatusFlag == obj.SystemStatusFlag
                    && BatteryLifeTime == obj.BatteryLifeTime
                    && BatteryFullLifeTime == obj.BatteryFullLifeTime;
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.SystemPowerStatus) {
                    return this.Equals((TabGlassHostNative.SystemPowerStatus)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Rectangle filled by GetWindowRect; right and bottom are edges, so width is right - left,
        /// for example 300 - 100 = 200.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal struct WinRect : IEquatable<TabGlassHostNative.WinRect>, IStructuralEquatable, IComparable<TabGlassHostNative.WinRect>, IComparable, IStructuralComparable {
            /// <summary>
            /// Field order must match the native rectangle layout because the struct is passed by
            /// ref to GetWindowRect.
            /// </summary>
            internal int left;
            internal int top;
            internal int right;
            internal int bottom;
            /// <summary>
            /// Orders by left, then top, then right, then bottom.
            /// </summary>
            public int CompareTo(TabGlassHostNative.WinRect obj) {
                int result = left.CompareTo(obj.left);
                if (result != 0) {
                    return result;
                }
                result = top.CompareTo(obj.top);
                if (result != 0) {
                    return result;
                }
                result = right.CompareTo(obj.right);
                if (result != 0) {
                    return result;
                }
                return bottom.CompareTo(obj.bottom);
            }
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.WinRect)obj);
            }
            public int CompareTo(object obj, IComparer comp) {
                return this.CompareTo((TabGlassHostNative.WinRect)obj);
            }
            public int GetHashCode(IEqualityComparer comp) {
                int a = 0;
                a = -1640531527 + (bottom + ((a << 6) + (a >> 2)));
                a = -1640531527 + (right + ((a << 6) + (a >> 2)));
                a = -1640531527 + (top + ((a << 6) + (a >> 2)));
                a = -1640531527 + (left + ((a << 6) + (a >> 2)));
                return a;
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            internal bool Equals(TabGlassHostNative.WinRect obj, IEqualityComparer comp) {
                return this.Equals(obj);
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.WinRect) {
                    TabGlassHostNative.WinRect a = (TabGlassHostNative.WinRect)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            public bool Equals(TabGlassHostNative.WinRect obj) {
                return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.WinRect) {
                    return this.Equals((TabGlassHostNative.WinRect)obj);
                }
                return false;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal partial struct WindowPos : IEquatable<TabGlassHostNative.WindowPos>, IStructuralEquatable, IComparable<TabGlassHostNative.WindowPos>, IComparable, IStructuralComparable {
            /// <summary>
            /// Laid out for native window-position records: two handles, position, size and flags,
            /// in this order.
            /// </summary>
            internal IntPtr hwnd;
            internal IntPtr insertAfter;
            internal int x;
            internal int y;
            internal int cx;
            internal int cy;
            internal uint flags;
            /// <summary>
            /// Unboxes before comparing, so null or a value of another type throws rather than
            /// returning an ordering.
            /// </summary>
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.WindowPos)obj);
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.WindowPos) {
                    TabGlassHostNative.WindowPos a = (TabGlassHostNative.WindowPos)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.WindowPos) {
                    return this.Equals((TabGlassHostNative.WindowPos)obj);
                }
                return false;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Struct]
        internal partial struct Msg : IEquatable<TabGlassHostNative.Msg>, IStructuralEquatable, IComparable<TabGlassHostNative.Msg>, IComparable, IStructuralComparable {
            /// <summary>
            /// Message record filled by PeekMessage and handed by ref to TranslateMessage and
            /// DispatchMessage; x and y hold the message point, and the field order must match the
            /// native layout.
            /// </summary>
            internal IntPtr hwnd;
            internal uint message;
            internal IntPtr wParam;
            internal IntPtr lParam;
            internal uint time;
            internal int x;
            internal int y;
            internal uint lPrivate;
            /// <summary>
            /// Same unboxing rule as the other structs: null or a foreign type throws.
            /// </summary>
            public int CompareTo(object obj) {
                return this.CompareTo((TabGlassHostNative.Msg)obj);
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, IEqualityComparer comp) {
                if (obj is TabGlassHostNative.Msg) {
                    TabGlassHostNative.Msg a = (TabGlassHostNative.Msg)obj;
                    return this.Equals(a, comp);
                }
                return false;
            }
            public override bool Equals(object obj) {
                if (obj is TabGlassHostNative.Msg) {
                    return this.Equals((TabGlassHostNative.Msg)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Raised by check and checkQuiet when a native call returns a negative HRESULT; it carries
        /// the step label and the raw code, and two instances are equal when both match.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        internal class HostStepFailed : Exception, IStructuralEquatable {
            internal string step;
            internal int hresult;
            /// <summary>
            /// Stores the label and code; the base Exception message is not set here, since Message
            /// is overridden below.
            /// </summary>
            internal HostStepFailed(string data0, int data1) {
                step = data0;
                hresult = data1;
            }
            /// <summary>
            /// Leaves step null and hresult zero; equality and hashing handle the null label.
            /// </summary>
            internal HostStepFailed() {
            }
            /// <summary>
            /// Rebuilds only the base Exception state from serialization data; step and hresult
            /// stay at their defaults.
            /// </summary>
            [DebuggerNonUserCode]
            protected HostStepFailed(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
            }
            /// <summary>
            /// Positional accessors exposing the two stored values; Equals and GetHashCode read
            /// through these.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal string Data0 {
                get {
                    return step;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            internal int Data1 {
                get {
                    return hresult;
                }
            }
            /// <summary>
            /// Builds the text with structured "%+A" formatting of the exception itself, so the
            /// step and code appear in the message without separate formatting code.
            /// </summary>
            public override string Message {
                get {
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TabGlassHostNative.HostStepFailed, string>>(new PrintfFormat<FSharpFunc<TabGlassHostNative.HostStepFailed, string>, Unit, string, string, TabGlassHostNative.HostStepFailed>("%+A")).Invoke(this);
                }
            }
            /// <summary>
            /// Mixes hresult first, then the label's hash (0 when null), with the same
            /// shift-and-add step the structs use.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int hash = -1640531527 + Data1;
                int stepHash = Data0 == null ? 0 : Data0.GetHashCode();
                return -1640531527 + (stepHash + ((hash << 6) + (hash >> 2)));
            }
            public override int GetHashCode() {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// The comparer is ignored; equality is the typed check on step and hresult.
            /// </summary>
            internal bool Equals(Exception obj, IEqualityComparer comp) {
                return this.Equals(obj);
            }
            /// <summary>
            /// Non-exception arguments and null return false before the typed check runs.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                TabGlassHostNative.HostStepFailed b = this;
                Exception a = obj as Exception;
                if (a != null) {
                    return b.Equals(a, comp);
                }
                return false;
            }
            /// <summary>
            /// True only for another HostStepFailed with an ordinal-equal step (both null counts as
            /// equal) and the same hresult; any other exception type is unequal.
            /// </summary>
            internal bool Equals(Exception obj) {
                TabGlassHostNative.HostStepFailed other = obj as TabGlassHostNative.HostStepFailed;
                return other != null && string.Equals(Data0, other.Data0) && Data1 == other.Data1;
            }
            /// <summary>
            /// Same filtering as the comparer overload: null and non-exception values are unequal.
            /// </summary>
            public override bool Equals(object obj) {
                TabGlassHostNative.HostStepFailed b = this;
                Exception a = obj as Exception;
                if (a != null) {
                    return b.Equals(a);
                }
                return false;
            }
        }

        /// <summary>
        /// Stdcall signature for the interop target-creation slot; like each delegate here, the
        /// first argument takes the COM interface pointer itself, since vtable methods receive the
        /// object as an explicit first parameter, and the int return is an HRESULT. p3 is written
        /// by the callee with the created object.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int CreateDesktopWindowTargetCall(IntPtr p0, IntPtr p1, int p2, ref IntPtr p3);

        /// <summary>
        /// Color-brush creation signature: a uint color value in, the new brush pointer out through
        /// p2.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int CreateWithColorCall(IntPtr p0, uint p1, ref IntPtr p2);

        /// <summary>
        /// Boolean getter; the result is a single byte written through p1, where zero is false and
        /// any other value true.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int GetBooleanCall(IntPtr p0, ref byte p1);

        /// <summary>
        /// Int getter writing its result through p1.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int GetInt32Call(IntPtr p0, ref int p1);

        /// <summary>
        /// Getter that writes an interface pointer through p1; the received pointer carries a
        /// reference the caller must release through ReleaseCall.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int GetObjectCall(IntPtr p0, ref IntPtr p1);

        /// <summary>
        /// Slot that takes only the interface pointer, such as a close call.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int NoArgumentCall(IntPtr p0);

        /// <summary>
        /// Boolean setter taking one byte, so true must be passed as a nonzero byte.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int PutBooleanCall(IntPtr p0, byte p1);

        /// <summary>
        /// Setter taking an interface pointer; putObject invokes slots through this signature.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int PutObjectCall(IntPtr p0, IntPtr p1);

        /// <summary>
        /// Passes the two floats by value, matching setters such as put_Offset or put_Size that
        /// take a two-component vector.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int PutVector2Call(IntPtr p0, TabGlassHostNative.Vector2 p1);

        /// <summary>
        /// Three-float by-value setter, used for vector slots of that width.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int PutVector3Call(IntPtr p0, TabGlassHostNative.Vector3 p1);

        /// <summary>
        /// IUnknown slot 0 signature: the interface ID is passed by ref and the matching pointer,
        /// if any, is written through p2.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate int QueryInterfaceCall(IntPtr p0, ref Guid p1, ref IntPtr p2);

        /// <summary>
        /// IUnknown Release signature; unlike the others it returns the remaining reference count
        /// as a uint, not an HRESULT, so it must not be passed to check.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate uint ReleaseCall(IntPtr p0);

        /// <summary>
        /// Float ordering for the struct comparers: ordinary values resolve through &lt;, &gt; or
        /// ==.
        /// </summary>
        private static int compareFloat(IComparer comp, float x, float y) {
            if (x < y) {
                return -1;
            }
            if (x > y) {
                return 1;
            }
            if (x == y) {
                return 0;
            }
            // Reached only when x or y is NaN, since for any other pair one of the three tests
            // above holds; the comparer then decides where NaN sorts.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, x, y);
        }

        /// <summary>
        /// Blocks on a kernel handle for up to the given milliseconds and returns the wait result
        /// code.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject")]
        internal static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

        /// <summary>
        /// Creates a dispatcher queue controller from the options, writing it through controller;
        /// the return is an HRESULT for check.
        /// </summary>
        [DllImport("CoreMessaging.dll", EntryPoint = "CreateDispatcherQueueController")]
        internal static extern int CreateDispatcherQueueController(TabGlassHostNative.DispatcherQueueOptions options, ref IntPtr controller);

        /// <summary>
        /// Marshals the string as UTF-16; length is in characters, and the created handle must
        /// later go to WindowsDeleteString.
        /// </summary>
        [DllImport("combase.dll", CharSet = CharSet.Unicode, EntryPoint = "WindowsCreateString")]
        internal static extern int WindowsCreateString(string sourceString, int length, ref IntPtr hstring);

        /// <summary>
        /// Releases a handle created by WindowsCreateString.
        /// </summary>
        [DllImport("combase.dll", EntryPoint = "WindowsDeleteString")]
        internal static extern int WindowsDeleteString(IntPtr hstring);

        /// <summary>
        /// Activates a runtime class named by an HSTRING class ID and writes the default interface
        /// pointer through instance.
        /// </summary>
        [DllImport("combase.dll", EntryPoint = "RoActivateInstance")]
        internal static extern int RoActivateInstance(IntPtr activatableClassId, ref IntPtr instance);

        /// <summary>
        /// Gets a class's activation factory or statics interface for the given interface ID, such
        /// as IID_ICompositionCapabilitiesStatics or IID_IPowerManagerStatics.
        /// </summary>
        [DllImport("combase.dll", EntryPoint = "RoGetActivationFactory")]
        internal static extern int RoGetActivationFactory(IntPtr activatableClassId, ref Guid iid, ref IntPtr factory);

        /// <summary>
        /// Writes one int attribute; size should be the byte size of value, 4 for an int, and the
        /// HRESULT is returned.
        /// </summary>
        [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
        internal static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        /// <summary>
        /// Reads one int attribute into value, for example DWMWA_CLOAKED.
        /// </summary>
        [DllImport("dwmapi.dll", EntryPoint = "DwmGetWindowAttribute")]
        internal static extern int DwmGetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        /// <summary>
        /// SetLastError lets a false result be followed by Marshal.GetLastWin32Error to read the
        /// Win32 error code.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
        internal static extern bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// After a successful call the system owns the region, so the caller must not delete it; on
        /// failure (zero) the caller still owns it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowRgn", SetLastError = true)]
        internal static extern int SetWindowRgn(IntPtr hwnd, IntPtr region, bool redraw);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        internal static extern bool ShowWindowAsync(IntPtr hwnd, int command);

        /// <summary>
        /// Creates a rectangular region the caller owns until it is handed to SetWindowRgn or freed
        /// with DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
        internal static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

        /// <summary>
        /// Writes the combination of the two sources into destination, which must already be a
        /// region; the result is a region type code, where ERROR_RGN signals failure and NULLREGION
        /// an empty result.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CombineRgn")]
        internal static extern int CombineRgn(IntPtr destination, IntPtr source1, IntPtr source2, int mode);

        /// <summary>
        /// Frees a GDI object such as a region this code still owns.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        internal static extern bool DeleteObject(IntPtr handle);

        /// <summary>
        /// Walks z-order neighbours with GW_HWNDNEXT or GW_HWNDPREV; IntPtr.Zero means no such
        /// window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindow")]
        internal static extern IntPtr GetWindow(IntPtr hwnd, uint command);

        /// <summary>
        /// Fills rect in screen coordinates; false means the window could not be queried and rect
        /// is not meaningful.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        internal static extern bool GetWindowRect(IntPtr hwnd, ref TabGlassHostNative.WinRect rect);

        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        internal static extern bool IsWindow(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        internal static extern bool IsWindowVisible(IntPtr hwnd);

        /// <summary>
        /// Wide-character form of the window-long reader; with GWL_EXSTYLE the result can be tested
        /// against WS_EX_TOPMOST with a bitwise and.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Returns a system metric; with SM_REMOTESESSION a nonzero result indicates a remote
        /// session.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
        internal static extern int GetSystemMetrics(int index);

        /// <summary>
        /// Fills status by ref; false means the values were not written.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemPowerStatus")]
        internal static extern bool GetSystemPowerStatus(ref TabGlassHostNative.SystemPowerStatus status);

        /// <summary>
        /// Non-blocking message read; with PM_REMOVE the message is taken off the queue, and false
        /// means the queue was empty for the filter.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PeekMessage")]
        internal static extern bool PeekMessage(ref TabGlassHostNative.Msg msg, IntPtr hwnd, uint filterMin, uint filterMax, uint remove);

        [DllImport("user32.dll", EntryPoint = "TranslateMessage")]
        internal static extern bool TranslateMessage(ref TabGlassHostNative.Msg msg);

        [DllImport("user32.dll", EntryPoint = "DispatchMessage")]
        internal static extern IntPtr DispatchMessage(ref TabGlassHostNative.Msg msg);

        /// <summary>
        /// handles is a raw pointer to a handle array, so count must match the number of handles it
        /// points to; wakeMask such as QS_ALLINPUT chooses which queued input ends the wait.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjects")]
        internal static extern uint MsgWaitForMultipleObjects(uint count, IntPtr handles, bool waitAll, uint milliseconds, uint wakeMask);

        /// <summary>
        /// GetWindow command used to step to the next window in z-order.
        /// </summary>
        internal static uint GW_HWNDNEXT {
            [DebuggerNonUserCode]
            get {
                return 2u;
            }
        }

        internal static uint GW_HWNDPREV {
            [DebuggerNonUserCode]
            get {
                return 3u;
            }
        }

        /// <summary>
        /// Negative index for GetWindowLong selecting the extended style bits.
        /// </summary>
        internal static int GWL_EXSTYLE {
            [DebuggerNonUserCode]
            get {
                return -20;
            }
        }

        /// <summary>
        /// Bit tested in the extended style to see whether a window is topmost.
        /// </summary>
        internal static int WS_EX_TOPMOST {
            [DebuggerNonUserCode]
            get {
                return 8;
            }
        }

        /// <summary>
        /// Insert-after handle for SetWindowPos, read from shared state on each access rather than
        /// fixed here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static IntPtr HWND_TOPMOST {
            get {
                return EventBindings.SharedState.hwndTopmost;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static IntPtr HWND_NOTOPMOST {
            get {
                return EventBindings.SharedState.hwndNoTopmost;
            }
        }

        /// <summary>
        /// ShowWindowAsync command that hides the window.
        /// </summary>
        internal static int SW_HIDE {
            [DebuggerNonUserCode]
            get {
                return 0;
            }
        }

        /// <summary>
        /// CombineRgn mode that unions the two source regions into the destination.
        /// </summary>
        internal static int RGN_OR {
            [DebuggerNonUserCode]
            get {
                return 2;
            }
        }

        /// <summary>
        /// CombineRgn result meaning the call failed; the destination region is then not reliable.
        /// </summary>
        internal static int ERROR_RGN {
            [DebuggerNonUserCode]
            get {
                return 0;
            }
        }

        internal static int NULLREGION {
            [DebuggerNonUserCode]
            get {
                return 1;
            }
        }

        /// <summary>
        /// DwmGetWindowAttribute index read into an int; a nonzero value reports the window as
        /// cloaked.
        /// </summary>
        internal static int DWMWA_CLOAKED {
            [DebuggerNonUserCode]
            get {
                return 14;
            }
        }

        /// <summary>
        /// DwmSetWindowAttribute index for enabling the host backdrop brush on a window, set with
        /// an int value.
        /// </summary>
        internal static int DWMWA_USE_HOSTBACKDROPBRUSH {
            [DebuggerNonUserCode]
            get {
                return 17;
            }
        }

        /// <summary>
        /// GetSystemMetrics index for detecting a remote session.
        /// </summary>
        internal static int SM_REMOTESESSION {
            [DebuggerNonUserCode]
            get {
                return 4096;
            }
        }

        /// <summary>
        /// PeekMessage flag that removes the returned message from the queue.
        /// </summary>
        internal static uint PM_REMOVE {
            [DebuggerNonUserCode]
            get {
                return 1u;
            }
        }

        /// <summary>
        /// MsgWaitForMultipleObjects wake mask; any kind of queued input ends the wait.
        /// </summary>
        internal static uint QS_ALLINPUT {
            [DebuggerNonUserCode]
            get {
                return 1279u;
            }
        }

        /// <summary>
        /// Interface IDs are read from EventBindings.SharedState on every access, so this module
        /// holds no copies of them.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositor {
            get {
                return EventBindings.SharedState.iidCompositor;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositor3 {
            get {
                return EventBindings.SharedState.iidCompositor3;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositorDesktopInterop {
            get {
                return EventBindings.SharedState.iidCompositorDesktopInterop;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositionTarget {
            get {
                return EventBindings.SharedState.iidCompositionTarget;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositionBrush {
            get {
                return EventBindings.SharedState.iidCompositionBrush;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IContainerVisual {
            get {
                return EventBindings.SharedState.iidContainerVisual;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IVisual {
            get {
                return EventBindings.SharedState.iidVisual;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IClosable {
            get {
                return EventBindings.SharedState.iidClosable;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_ICompositionCapabilitiesStatics {
            get {
                return EventBindings.SharedState.iidCompositionCapabilitiesStatics;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IDispatcherQueueController {
            get {
                return EventBindings.SharedState.iidDispatcherQueueController;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IAsyncInfo {
            get {
                return EventBindings.SharedState.iidAsyncInfo;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IUISettings4 {
            get {
                return EventBindings.SharedState.iidUISettings4;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Guid IID_IPowerManagerStatics {
            get {
                return EventBindings.SharedState.iidPowerManagerStatics;
            }
        }

        /// <summary>
        /// IUnknown's QueryInterface slot; Release is at 2, with AddRef at 1 between them.
        /// </summary>
        internal static int QueryInterfaceSlot {
            [DebuggerNonUserCode]
            get {
                return 0;
            }
        }

        /// <summary>
        /// Slot passed to method with ReleaseCall to drop a reference.
        /// </summary>
        internal static int ReleaseSlot {
            [DebuggerNonUserCode]
            get {
                return 2;
            }
        }

        /// <summary>
        /// Composition slot numbers count from the start of each vtable; slots 0 to 5 are the three
        /// IUnknown and three IInspectable methods, so each interface's own methods begin at 6 and
        /// these values index into that list.
        /// </summary>
        internal static int ICompositor_CreateColorBrushWithColor {
            [DebuggerNonUserCode]
            get {
                return 8;
            }
        }

        internal static int ICompositor_CreateContainerVisual {
            [DebuggerNonUserCode]
            get {
                return 9;
            }
        }

        internal static int ICompositor_CreateSpriteVisual {
            [DebuggerNonUserCode]
            get {
                return 22;
            }
        }

        /// <summary>
        /// First method after the six inherited slots.
        /// </summary>
        internal static int ICompositor3_CreateHostBackdropBrush {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        /// <summary>
        /// Slot 3 because this interop interface derives directly from IUnknown, so its first own
        /// method follows the three IUnknown slots.
        /// </summary>
        internal static int ICompositorDesktopInterop_CreateDesktopWindowTarget {
            [DebuggerNonUserCode]
            get {
                return 3;
            }
        }

        internal static int ICompositionTarget_put_Root {
            [DebuggerNonUserCode]
            get {
                return 7;
            }
        }

        /// <summary>
        /// Getter returning the children collection, whose InsertAtTop slot is listed next.
        /// </summary>
        internal static int IContainerVisual_get_Children {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        /// <summary>
        /// Inserts a visual at the top of a children collection through PutObjectCall.
        /// </summary>
        internal static int IVisualCollection_InsertAtTop {
            [DebuggerNonUserCode]
            get {
                return 9;
            }
        }

        internal static int ISpriteVisual_put_Brush {
            [DebuggerNonUserCode]
            get {
                return 7;
            }
        }

        /// <summary>
        /// Setter taking one byte through PutBooleanCall.
        /// </summary>
        internal static int IVisual_put_IsVisible {
            [DebuggerNonUserCode]
            get {
                return 19;
            }
        }

        internal static int IVisual_put_Offset {
            [DebuggerNonUserCode]
            get {
                return 21;
            }
        }

        /// <summary>
        /// Setter taking a Vector2 through PutVector2Call.
        /// </summary>
        internal static int IVisual_put_Size {
            [DebuggerNonUserCode]
            get {
                return 36;
            }
        }

        /// <summary>
        /// Close slot, called through NoArgumentCall.
        /// </summary>
        internal static int IClosable_Close {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        /// <summary>
        /// Statics method returning a capabilities object, whose two boolean getters follow.
        /// </summary>
        internal static int ICompositionCapabilitiesStatics_GetForCurrentView {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        internal static int ICompositionCapabilities_AreEffectsSupported {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        internal static int ICompositionCapabilities_AreEffectsFast {
            [DebuggerNonUserCode]
            get {
                return 7;
            }
        }

        /// <summary>
        /// Starts queue shutdown and returns an async operation whose status can be read through
        /// IAsyncInfo_get_Status.
        /// </summary>
        internal static int IDispatcherQueueController_ShutdownQueueAsync {
            [DebuggerNonUserCode]
            get {
                return 7;
            }
        }

        /// <summary>
        /// Reads the async status as an int through GetInt32Call.
        /// </summary>
        internal static int IAsyncInfo_get_Status {
            [DebuggerNonUserCode]
            get {
                return 7;
            }
        }

        /// <summary>
        /// Boolean getter read through GetBooleanCall.
        /// </summary>
        internal static int IUISettings4_get_AdvancedEffectsEnabled {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        internal static int IPowerManagerStatics_get_EnergySaverStatus {
            [DebuggerNonUserCode]
            get {
                return 6;
            }
        }

        /// <summary>
        /// Delegate cache keyed by function pointer and delegate type, held in
        /// EventBindings.SharedState so every caller shares one instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Dictionary<Tuple<IntPtr, Type>, Delegate> calls {
            get {
                return EventBindings.SharedState.calls;
            }
        }

        /// <summary>
        /// Returns a callable delegate of type T for the given vtable slot of a COM object;
        /// instance must point to a live COM interface, because its first pointer-sized word is
        /// read as the vtable address.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        internal static T method<T>(IntPtr instance, int slot) where T : Delegate {
            // First dereference: the object's first word is its vtable pointer.
            IntPtr a = Marshal.ReadIntPtr(instance);
            // Second dereference: entry slot of the vtable; on 64-bit, slot 7 is read at byte
            // offset 7 * 8 = 56.
            IntPtr b = Marshal.ReadIntPtr(a, slot * IntPtr.Size);
            Type c = typeof(T);
            Tuple<IntPtr, Type> d = new Tuple<IntPtr, Type>(b, c);
            Delegate e;
            // Objects sharing a vtable yield the same function pointer, so one cached delegate
            // serves them all; keying on T too keeps one pointer from being returned as the wrong
            // delegate type.
            if (TabGlassHostNative.calls.TryGetValue(d, out e)) {
                return LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<T>(e);
            }
            // Only on a cache miss is a new marshalling delegate built for the raw function
            // pointer.
            T f = Marshal.GetDelegateForFunctionPointer<T>(b);
            // Stores the delegate so later calls for the same pointer and type skip marshalling
            // setup.
            TabGlassHostNative.calls[d] = (Delegate)f;
            return f;
        }

        /// <summary>
        /// Formats an HRESULT as eight upper-case hex digits after "0x"; 255 gives "0x000000FF",
        /// and a negative code prints its two's-complement bits, so -1 gives "0xFFFFFFFF".
        /// </summary>
        internal static string hex(int hr) {
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("0x%08X")).Invoke(hr);
        }

        [CompilationArgumentCounts(new int[] {1, 1})]
        internal static void check(string step, int hr) {
            if (hr < 0) {
                throw new TabGlassHostNative.HostStepFailed(step, hr);
            }
        }

        /// <summary>
        /// Applies the same rule as check: a negative hr throws HostStepFailed with the step and
        /// code, and any non-negative value returns without effect.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1})]
        internal static void checkQuiet(string step, int hr) {
            if (hr < 0) {
                throw new TabGlassHostNative.HostStepFailed(step, hr);
            }
        }

        /// <summary>
        /// Looks up the PutObjectCall delegate at slot on instance, calls it with instance as the
        /// object and value as the argument, and raises HostStepFailed labelled with step if the
        /// HRESULT is negative; for example, slot ICompositionTarget_put_Root (7) sets a target's
        /// root visual.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
        internal static void putObject(string step, IntPtr instance, int slot, IntPtr value) {
            TabGlassHostNative.checkQuiet(step, TabGlassHostNative.method<TabGlassHostNative.PutObjectCall>(instance, slot).Invoke(instance, value));
        }
    }
}
