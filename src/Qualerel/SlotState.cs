/*
 * Represents a slot's status as a closed set of three cases: Making with no data, Made carrying an
 * IntPtr and Broken carrying a string. The abstract base has an internal constructor and three
 * nested subclasses, so a value's case is found by type test; Tag turns that into 0, 1 or 2, which
 * are the same numbers held in Tags, and IsMaking, IsMade and IsBroken give the same tests as
 * booleans. Making hands out one shared instance, while NewMade and NewBroken allocate a new
 * object on every call. Equality, hashing and comparison on object go through typed overloads,
 * with hashing and text output built on F# core helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal abstract partial class SlotState : IEquatable<SlotState>, global::System.Collections.IStructuralEquatable, IComparable<SlotState>, IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// The instance the Making property returns on every call, so two reads of SlotState.Making
        /// are reference-equal.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly SlotState _unique_Making = new SlotState._Making();

        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.SlotState))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal SlotState()
        {
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static SlotState Making
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _unique_Making;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bool IsMaking
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // A type test rather than a reference check against the shared instance, so any
                // _Making object counts as Making.
                return this is _Making;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal static SlotState NewMade(IntPtr item)
        {
            return new Made(item);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsMade
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is Made;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal static SlotState NewBroken(string item)
        {
            return new Broken(item);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsBroken
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is Broken;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                int num;
                // Broken is tested first and Made second; anything matching neither falls through
                // to 0. For example, NewMade(p).Tag fails the Broken test, passes the Made test
                // and returns 1, while the shared Making instance fails both and returns 0.
                if (this is Broken)
                {
                    num = 2;
                }
                else
                {
                    int num2;
                    if (this is Made)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = 0;
                    }
                    num = num2;
                }
                return num;
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<SlotState, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SlotState, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Formats through the F# printf engine with the %A structured format, so the output shows
        /// the case name and its carried value rather than the CLR type name.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<SlotState, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SlotState, string>, global::Microsoft.FSharp.Core.Unit, string, string, SlotState>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Casts without a type check: an argument that is not a SlotState throws
        /// InvalidCastException, while null passes through as a null SlotState to the typed
        /// CompareTo overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((SlotState)obj);
        }

        /// <summary>
        /// Sealed so no case class can override it; hashing goes through the F# generic equality
        /// comparer so that it stays consistent with the structural Equals overloads.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or a non-SlotState argument; otherwise both sides go to the typed
        /// overload together with the caller's comparer.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            SlotState slotState = this;
            SlotState slotState2 = obj as SlotState;
            bool result;
            if (slotState2 != null)
            {
                result = slotState.Equals(slotState2, comp);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same null and type filter as the comparer overload, then delegates to Equals(SlotState)
        /// with no comparer; it is also sealed, so every case shares this logic.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SlotState slotState = obj as SlotState;
            return slotState != null && Equals(slotState);
        }

        /// <summary>
        /// Carries no fields, which is why a single shared instance can stand for this case.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(SlotState.MakingDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Making : SlotState
        {
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal _Making()
            {
            }
        }

        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(SlotState.MadeDebugView))]
        internal class Made : SlotState
        {
            /// <summary>
            /// Readonly and set only by the constructor, so a Made value never changes its pointer;
            /// a new status needs a new object.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IntPtr item;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Made(IntPtr item)
            {
                this.item = item;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            internal IntPtr Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(SlotState.BrokenDebugView))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Broken : SlotState
        {
            /// <summary>
            /// Readonly like Made.item; the message is fixed when NewBroken builds the object.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            internal Broken(string item)
            {
                this.item = item;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            internal string Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy named by DebuggerTypeProxy on _Making; it exposes no public members
        /// because the case carries no data.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class MakingDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SlotState._Making _obj;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MakingDebugView(SlotState._Making obj)
            {
                _obj = obj;
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal class MadeDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SlotState.Made _obj;

            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public MadeDebugView(SlotState.Made obj)
            {
                _obj = obj;
            }

            /// <summary>
            /// Reads the case's field directly so the debugger shows the pointer under the name
            /// Item.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            public IntPtr Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.item;
                }
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal class BrokenDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SlotState.Broken _obj;

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SlotState))]
            public BrokenDebugView(SlotState.Broken obj)
            {
                _obj = obj;
            }

            /// <summary>
            /// Shows the stored message under the name Item, even when it is null.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            public string Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _obj.item;
                }
            }
        }

        /// <summary>
        /// Numeric names for the three cases, matching the values Tag returns, so a caller can
        /// switch on Tag instead of testing types.
        /// </summary>
        internal static class Tags
        {
            public const int Making = 0;

            public const int Made = 1;

            public const int Broken = 2;
        }
    }
}
