/*
 * Models a tree of value types as a tagged union: four leaf cases for 32-bit and 64-bit integers,
 * booleans and strings, plus three composite cases for sequences, products and sums. Each instance
 * carries an integer tag that tells callers which case it is. Leaf cases are shared single
 * instances. Composite cases are nested subclasses that hold their child trees together with a
 * pair of functions: one turns an Object into a list of parts and the other builds an Object from
 * such parts. Small view classes and the debugger attributes decide how instances look in a
 * debugger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// Each case is told apart by _tag alone. The four leaf cases are plain TypeTree instances with
    /// no subclass, so code must test Tag or an Is* property before casting to TypeSequence,
    /// TypeProduct or TypeSum.
    /// </summary>
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [Serializable]
    public class TypeTree
    {
        /// <summary>
        /// Set once by the constructor and never changed. Values 0 to 3 come from the leaf
        /// singletons and values 4 to 6 from the subclass constructors, matching the constants in
        /// Tags.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Int32 _tag;

        /// <summary>
        /// Built once when the type loads, so every read of TypeInt32 returns this same object. Two
        /// leaf values of the same case are therefore always the same reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TypeTree _unique_TypeInt32 = new TypeTree(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TypeTree _unique_TypeInt64 = new TypeTree(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TypeTree _unique_TypeBool = new TypeTree(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TypeTree _unique_TypeString = new TypeTree(3);

        /// <summary>
        /// Internal, so outside code can get instances only through the static properties and New*
        /// factories. The tag is stored without a range check, so code in this assembly must pass a
        /// value that matches Tags.
        /// </summary>
        [DebuggerNonUserCode]
        internal TypeTree(Int32 _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the shared instance rather than allocating a new one. The same holds for
        /// TypeInt64, TypeBool and TypeString.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static TypeTree TypeInt32 => _unique_TypeInt32;

        /// <summary>
        /// Reads Tag and does not test the runtime type, so it agrees with the case only while
        /// every constructor call passes the matching tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeInt32 => Tag == 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static TypeTree TypeInt64 => _unique_TypeInt64;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeInt64 => Tag == 1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static TypeTree TypeBool => _unique_TypeBool;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeBool => Tag == 2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static TypeTree TypeString => _unique_TypeString;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeString => Tag == 3;

        /// <summary>
        /// Allocates a new TypeSequence on every call and stores the three arguments as given,
        /// without checks. The first argument describes the element type, and the two functions
        /// convert between a value and its list of elements.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static TypeTree NewTypeSequence(TypeTree item1, FSharpFunc<Object, IEnumerable<Object>> item2, FSharpFunc<IEnumerable<Object>, Object> item3) => new TypeSequence(item1, item2, item3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeSequence => Tag == 4;

        /// <summary>
        /// The first argument is the list of component types. It is kept as the same IEnumerable
        /// reference, not copied, so a lazy or later-changed sequence is seen as it is whenever it
        /// is read.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static TypeTree NewTypeProduct(IEnumerable<TypeTree> item1, FSharpFunc<Object, IEnumerable<Object>> item2, FSharpFunc<IEnumerable<Object>, Object> item3) => new TypeProduct(item1, item2, item3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeProduct => Tag == 5;

        /// <summary>
        /// Unlike the other composites, the child types come from a function of an Int32. The
        /// second and third functions move a value to and from an (Int32, parts) tuple, so the
        /// Int32 in that tuple is the kind of number the first function takes.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static TypeTree NewTypeSum(FSharpFunc<Int32, IEnumerable<TypeTree>> item1, FSharpFunc<Object, Tuple<Int32, IEnumerable<Object>>> item2, FSharpFunc<Tuple<Int32, IEnumerable<Object>>, Object> item3) => new TypeSum(item1, item2, item3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Boolean IsTypeSum => Tag == 6;

        /// <summary>
        /// The only discriminator used by the Is* properties. A switch over it can be matched
        /// against the constants in Tags, for example 5 for instances made by NewTypeProduct.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public Int32 Tag => this._tag;

        /// <summary>
        /// Used only by the DebuggerDisplay attribute. It formats the whole value with F#
        /// structured printing, with a width and precision setting that keeps debugger text short.
        /// </summary>
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TypeTree, String>, Unit, String, String, String>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Uses F# structured %A formatting, so nested cases and their fields are printed
        /// recursively. The function fields show only as function objects, not as their behaviour.
        /// </summary>
        public override String ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TypeTree, String>, Unit, String, String, TypeTree>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Case with tag 4. Its fields are hidden from the debugger's default view, and
        /// TypeSequenceView shows them instead.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(TypeSequenceView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class TypeSequence : TypeTree
        {
            /// <summary>
            /// The element type tree. It is not checked, so it may be null if the factory was given
            /// null.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TypeTree item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Object, IEnumerable<Object>> item2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<IEnumerable<Object>, Object> item3;
            /// <summary>
            /// Passes 4 to the base constructor, which makes IsTypeSequence true and keeps Tag in
            /// step with Tags.TypeSequence.
            /// </summary>
            [DebuggerNonUserCode]
            internal TypeSequence(TypeTree item1, FSharpFunc<Object, IEnumerable<Object>> item2, FSharpFunc<IEnumerable<Object>, Object> item3) : base(4)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
            /// <summary>
            /// Read-only accessors. Fields are set only in the constructor, so a TypeSequence never
            /// changes after it is built.
            /// </summary>
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public TypeTree Item1 => this.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            public FSharpFunc<Object, IEnumerable<Object>> Item2 => this.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
            public FSharpFunc<IEnumerable<Object>, Object> Item3 => this.item3;
        }

        /// <summary>
        /// Case with tag 5. It holds a fixed list of component types, unlike TypeSum, which gets
        /// its child types from a function.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(TypeProductView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class TypeProduct : TypeTree
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<TypeTree> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Object, IEnumerable<Object>> item2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<IEnumerable<Object>, Object> item3;
            /// <summary>
            /// Passes 5 to the base constructor, matching Tags.TypeProduct.
            /// </summary>
            [DebuggerNonUserCode]
            internal TypeProduct(IEnumerable<TypeTree> item1, FSharpFunc<Object, IEnumerable<Object>> item2, FSharpFunc<IEnumerable<Object>, Object> item3) : base(5)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public IEnumerable<TypeTree> Item1 => this.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            public FSharpFunc<Object, IEnumerable<Object>> Item2 => this.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            public FSharpFunc<IEnumerable<Object>, Object> Item3 => this.item3;
        }

        /// <summary>
        /// Case with tag 6. All three fields are functions, so the shape of the children can only
        /// be seen by calling item1 with an Int32.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(TypeSumView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class TypeSum : TypeTree
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Int32, IEnumerable<TypeTree>> item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Object, Tuple<Int32, IEnumerable<Object>>> item2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpFunc<Tuple<Int32, IEnumerable<Object>>, Object> item3;
            /// <summary>
            /// Passes 6 to the base constructor, matching Tags.TypeSum.
            /// </summary>
            [DebuggerNonUserCode]
            internal TypeSum(FSharpFunc<Int32, IEnumerable<TypeTree>> item1, FSharpFunc<Object, Tuple<Int32, IEnumerable<Object>>> item2, FSharpFunc<Tuple<Int32, IEnumerable<Object>>, Object> item3) : base(6)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }
            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            public FSharpFunc<Int32, IEnumerable<TypeTree>> Item1 => this.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
            public FSharpFunc<Object, Tuple<Int32, IEnumerable<Object>>> Item2 => this.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
            public FSharpFunc<Tuple<Int32, IEnumerable<Object>>, Object> Item3 => this.item3;
        }
        /// <summary>
        /// Debugger proxy named by TypeSequence's DebuggerTypeProxy attribute. It reads the
        /// internal fields directly and shows them as properties, because the fields themselves are
        /// marked never browsable.
        /// </summary>
        internal sealed class TypeSequenceView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypeTree.TypeSequence _obj;

            [DebuggerNonUserCode]
            public TypeSequenceView(TypeSequence obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public TypeTree Item1 => this._obj.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
            public FSharpFunc<Object, IEnumerable<Object>> Item2 => this._obj.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 4, 2)]
            public FSharpFunc<IEnumerable<Object>, Object> Item3 => this._obj.item3;
        }
        /// <summary>
        /// Debugger proxy for TypeProduct. It shows the stored component sequence without
        /// enumerating or copying it.
        /// </summary>
        internal sealed class TypeProductView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypeTree.TypeProduct _obj;
            [DebuggerNonUserCode]
            public TypeProductView(TypeProduct obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public IEnumerable<TypeTree> Item1 => this._obj.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 1)]
            public FSharpFunc<Object, IEnumerable<Object>> Item2 => this._obj.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 5, 2)]
            public FSharpFunc<IEnumerable<Object>, Object> Item3 => this._obj.item3;
        }
        /// <summary>
        /// Debugger proxy for TypeSum. It shows the three functions as objects, since they can't be
        /// expanded without being called.
        /// </summary>
        internal sealed class TypeSumView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypeTree.TypeSum _obj;
            [DebuggerNonUserCode]
            public TypeSumView(TypeSum obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            public FSharpFunc<Int32, IEnumerable<TypeTree>> Item1 => this._obj.item1;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 1)]
            public FSharpFunc<Object, Tuple<Int32, IEnumerable<Object>>> Item2 => this._obj.item2;

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 6, 2)]
            public FSharpFunc<Tuple<Int32, IEnumerable<Object>>, Object> Item3 => this._obj.item3;
        }

        /// <summary>
        /// Named constants for the values Tag can take. They must stay equal to the numbers passed
        /// to the constructors above, or switches on Tag will pick the wrong case.
        /// </summary>
        public static class Tags
        {
            public const Int32 TypeInt32 = 0;
            public const Int32 TypeInt64 = 1;
            public const Int32 TypeBool = 2;
            public const Int32 TypeString = 3;
            public const Int32 TypeSequence = 4;
            public const Int32 TypeProduct = 5;
            public const Int32 TypeSum = 6;
        }
    }
}
