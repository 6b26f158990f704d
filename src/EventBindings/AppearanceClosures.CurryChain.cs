/*
 * Lets a curried F# function that takes N ints and yields a string, for N from 3 to 13, be applied
 * one argument at a time, with a new wrapper at each step. Each CurryClosureN keeps its function
 * in Inner. Its Invoke passes one int to Inner at once and wraps the returned function, which
 * needs one fewer int, in CurryClosure(N-1). The chain ends at CurryClosure3, whose Invoke passes
 * its result to the CurriedFunctionAdapter constructor, and that result still needs two ints.
 * Arguments can only be given in order, because each Invoke accepts just the next one. Wrappers
 * share nothing but the function each was built around.
 */
using System;
using Microsoft.FSharp.Core;

namespace EventBindings
{
    internal static partial class AppearanceClosures
    {
        /// <summary>
        /// The last closure in the chain. For example, a CurryClosure3 over f, called with
        /// Invoke(7), returns a CurriedFunctionAdapter built from f(7), and the two remaining ints
        /// then go to that adapter.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure3 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>
        {
            /// <summary>
            /// This is the function that still needs three ints, and every Invoke reads it.
            /// Reassigning this public field changes what later calls apply. Wrappers that were
            /// already returned keep the partial result they were built with.
            /// </summary>
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> Inner;

            /// <summary>
            /// Stores inner without checking it. A null inner is accepted here and only fails, with
            /// a NullReferenceException, on the first Invoke.
            /// </summary>
            internal CurryClosure3(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// Calls Inner right away, so any work or exception Inner has for this argument happens
            /// now, not when the string is finally produced. This instance is not changed, so it
            /// can be invoked again with a different argument to start a second, independent
            /// partial application.
            /// </summary>
            public override FSharpFunc<int, FSharpFunc<int, string>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, string>> tailCallResult;
                // The result is a function of the two remaining ints. This method does not call it
                // any further.
                tailCallResult = this.Inner.Invoke(arg);
                // Allocates a new adapter on every call. The string only appears once both
                // remaining ints are passed to what this returns.
                return new CurriedFunctionAdapter(tailCallResult);
            }
        }

        /// <summary>
        /// Takes four ints. Each Invoke takes the next one and steps down to CurryClosure3, so two
        /// calls reach the adapter.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure4 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>
        {
            /// <summary>
            /// Same role as in CurryClosure3, one level higher: this function still needs four
            /// ints.
            /// </summary>
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> Inner;

            internal CurryClosure4(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// Trace with inner g: Invoke(1) returns a CurryClosure3 over g(1). Invoking that with
            /// 2 returns an adapter over g(1)(2).
            /// </summary>
            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                // The result still needs three ints, so it is wrapped one level lower, in
                // CurryClosure3.
                return new CurryClosure3(tailCallResult);
            }
        }

        /// <summary>
        /// Takes five ints. For example, calling Invoke with 1, 2, then 3 goes CurryClosure5, then
        /// CurryClosure4, then CurryClosure3, then the adapter over inner(1)(2)(3), which still
        /// needs two ints.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure5 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> Inner;

            internal CurryClosure5(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>> tailCallResult;
                // Calls Inner eagerly here, as at every level, so a failure for this argument
                // surfaces at this step.
                tailCallResult = this.Inner.Invoke(arg);
                return new CurryClosure4(tailCallResult);
            }
        }

        /// <summary>
        /// Takes six ints. Every Invoke lowers the count of remaining ints by exactly one.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure6 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> Inner;

            internal CurryClosure6(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                // The result needs five ints, so it is wrapped in CurryClosure5.
                return new CurryClosure5(tailCallResult);
            }
        }

        /// <summary>
        /// Takes seven ints and steps down to CurryClosure6. After five calls to Invoke, an adapter
        /// that still needs two ints is left.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure7 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> Inner;

            internal CurryClosure7(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                return new CurryClosure6(tailCallResult);
            }
        }

        /// <summary>
        /// Takes eight ints and steps down to CurryClosure7 on each Invoke.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure8 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> Inner;

            internal CurryClosure8(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                // Each call allocates one new wrapper. The result of a full application from this
                // level is built from six wrappers before the string exists.
                return new CurryClosure7(tailCallResult);
            }
        }

        /// <summary>
        /// Takes nine ints and steps down to CurryClosure8.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure9 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>> Inner;

            internal CurryClosure9(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                return new CurryClosure8(tailCallResult);
            }
        }

        /// <summary>
        /// Takes ten ints and steps down to CurryClosure9.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure10 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>> Inner;

            internal CurryClosure10(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                // A partially applied CurryClosure10 can be reused. Calling it twice with
                // different arguments gives two separate CurryClosure9 wrappers, each around its
                // own Inner result.
                return new CurryClosure9(tailCallResult);
            }
        }

        /// <summary>
        /// Takes eleven ints and steps down to CurryClosure10.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure11 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>> Inner;

            internal CurryClosure11(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                return new CurryClosure10(tailCallResult);
            }
        }

        /// <summary>
        /// Takes twelve ints and steps down to CurryClosure11.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure12 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>
        {
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>> Inner;

            internal CurryClosure12(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>> tailCallResult;
                tailCallResult = this.Inner.Invoke(arg);
                return new CurryClosure11(tailCallResult);
            }
        }

        /// <summary>
        /// The deepest closure, taking thirteen ints. Eleven Invoke calls go through CurryClosure12
        /// down to CurryClosure3, allocating ten closures and then one adapter. The last two ints
        /// are then passed to that adapter.
        /// </summary>
        [Serializable]
        internal sealed class CurryClosure13 : FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>>
        {
            /// <summary>
            /// This function needs all thirteen ints. As at every level, [Serializable] makes
            /// binary serialization include this field, so the function stored here must itself be
            /// serializable.
            /// </summary>
            public FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>> Inner;

            internal CurryClosure13(FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>> Invoke(int arg)
            {
                FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>> tailCallResult;
                // Applies the first of the thirteen arguments. The result needs twelve more.
                tailCallResult = this.Inner.Invoke(arg);
                // The twelve-argument remainder goes into CurryClosure12, which continues the same
                // one-step-per-call descent.
                return new CurryClosure12(tailCallResult);
            }
        }
    }
}
