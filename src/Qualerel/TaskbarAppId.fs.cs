using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        internal sealed partial class LineParser : FSharpFunc<string, FSharpOption<Written>>
        {
            /// <summary>
            /// This function type takes one log line and returns the parsed record, or None when
            /// there is no record to return.
            /// </summary>
            [DebuggerNonUserCode]
            internal LineParser()
            {
            }
        }

        internal sealed partial class PolicyLogFormatter : FSharpFunc<Written, string>
        {
            /// <summary>
            /// The formatter holds no state, so one shared instance serves every call.
            /// </summary>
            internal static readonly PolicyLogFormatter Instance = new PolicyLogFormatter();

            public override string Invoke(Written e)
            {
                // The format holds nine fields in a fixed order: window handle, process id and
                // start ticks in uppercase hex, then phase, the secret value, id, previous id,
                // cookie and pinned mark. Adding, removing or reordering a field means changing
                // this string, the nested type arguments, every closure class below and both
                // InvokeFast calls together, or the types will no longer line up.
                FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> func = PrintfModule.PrintFormatToStringThen<FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>>((PrintfFormat<FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>, Unit, string, string>)new PrintfFormat<FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>, Unit, string, string, Tuple<long, uint, long, string, string, string, string, Tuple<string, string>>>("%X %X %X %s %s %s %s %s %s"));
                // Wrapping the printf function in the closure chain means each argument applied
                // returns the next typed closure, until the last string gives the finished line.
                FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> line = new LongClosure(func);
                // Only the union case with tag 1 is written as "R" (restored). Every other case,
                // including any case added later, is written as "A" (applied).
                string phase = (e.currentPhase.Tag == 1) ? "R" : "A";
                string secret = Operators.DefaultArg(e.secretValue, "-");
                string id = idText(e.idValue);
                string previous = idText(e.previousValue);
                // A missing cookie becomes "-", so the field count stays at nine and the line can
                // still be split on spaces. A present cookie is written in decimal through the
                // invariant culture.
                string cookie = OptionModule.DefaultValue("-", OptionModule.Map(IntToStringConverter.Instance, e.cookieValue));
                // "-" stands for not pinned, so every field is always a single non-empty token.
                string pinnedMark = e.pinned ? "P" : "-";
                // Arguments are applied in two batches because InvokeFast takes at most five
                // arguments at a time. The first five fill the three numbers, the phase and the
                // secret value, and the returned function takes the remaining four.
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> rest = FSharpFunc<long, uint>.InvokeFast<long, string, string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(line, e.windowHandle, e.processId, e.startedTicks, phase, secret);
                return FSharpFunc<string, string>.InvokeFast<string, string, string>(rest, id, previous, cookie, pinnedMark);
            }
        }

        /// <summary>
        /// This is the first link of a chain with one class per argument. Each link applies its
        /// argument to the wrapped function and wraps the result in the class for the next argument
        /// type, so each class's type must match the format's field at that position.
        /// </summary>
        [Serializable]
        internal sealed class LongClosure : FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> Inner;

            [DebuggerNonUserCode]
            internal LongClosure(FSharpFunc<long, FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// The window handle field is printed by the %X conversion, so a handle of 255 appears
            /// as "FF".
            /// </summary>
            public override FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Invoke(long arg10)
            {
                FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> arg11 = Inner.Invoke(arg10);
                return new UIntClosure(arg11);
            }
        }

        [Serializable]
        internal sealed class UIntClosure : FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> Inner;

            [DebuggerNonUserCode]
            internal UIntClosure(FSharpFunc<uint, FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// The process id is unsigned, so it is never printed with a sign. A process id of 4096
            /// appears as "1000".
            /// </summary>
            public override FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Invoke(uint arg20)
            {
                FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> arg21 = Inner.Invoke(arg20);
                return new TimestampClosure(arg21);
            }
        }

        [Serializable]
        internal sealed class TimestampClosure : FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> Inner;

            [DebuggerNonUserCode]
            internal TimestampClosure(FSharpFunc<long, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// The start ticks are a long printed in hex. Large tick counts come out as long runs
            /// of hex digits with no separators.
            /// </summary>
            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Invoke(long arg30)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> arg31 = Inner.Invoke(arg30);
                return new StringClosure6(arg31);
            }
        }

        [Serializable]
        internal sealed class StringClosure6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> Inner;

            [DebuggerNonUserCode]
            internal StringClosure6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Invoke(string arg40)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> arg41 = Inner.Invoke(arg40);
                return new StringClosure5(arg41);
            }
        }

        [Serializable]
        internal sealed class StringClosure5 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> Inner;

            [DebuggerNonUserCode]
            internal StringClosure5(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(string arg50)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> arg51 = Inner.Invoke(arg50);
                return new StringClosure4(arg51);
            }
        }

        [Serializable]
        internal sealed class StringClosure4 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;

            [DebuggerNonUserCode]
            internal StringClosure4(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg60)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> arg61 = Inner.Invoke(arg60);
                return new StringClosure3(arg61);
            }
        }

        [Serializable]
        internal sealed class StringClosure3 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;

            [DebuggerNonUserCode]
            internal StringClosure3(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg70)
            {
                FSharpFunc<string, FSharpFunc<string, string>> arg71 = Inner.Invoke(arg70);
                return new StringClosure2(arg71);
            }
        }

        [Serializable]
        internal sealed class StringClosure2 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            [DebuggerNonUserCode]
            internal StringClosure2(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, string> Invoke(string arg80)
            {
                FSharpFunc<string, string> arg81 = Inner.Invoke(arg80);
                return new StringClosure1(arg81);
            }
        }

        [Serializable]
        internal sealed class StringClosure1 : FSharpFunc<string, string>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;

            [DebuggerNonUserCode]
            internal StringClosure1(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            /// <summary>
            /// This is the last link in the chain. It returns the finished line instead of wrapping
            /// the result again.
            /// </summary>
            public override string Invoke(string arg90)
            {
                return Inner.Invoke(arg90);
            }
        }

        /// <summary>
        /// Converts the cookie number to text for the log line. Formatting goes through
        /// IFormattable with the invariant culture, so the digits do not depend on the machine's
        /// regional settings.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringConverter : FSharpFunc<int, string>
        {
            internal static readonly IntToStringConverter Instance = new IntToStringConverter();

            [DebuggerNonUserCode]
            internal IntToStringConverter()
            {
            }

            public override string Invoke(int value)
            {
                // The int is boxed here, so obj is never null and the empty-string branch is never
                // taken. The IFormattable branch always runs, because int implements IFormattable.
                // A value of -12 appears as "-12".
                object obj = value;
                if (obj != null)
                {
                    if (obj is IFormattable formattable)
                    {
                        return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    return "";
                }
                return obj.ToString();
            }
        }
    }
}
