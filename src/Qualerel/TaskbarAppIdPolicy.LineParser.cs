/*
 * Turns one space-separated text line into an optional Written record, and wraps a handle parser
 * as an F# function. LineParser first checks for an optional ninth element that marks the record
 * as pinned. It then picks a binder by field count. Each binder receives the phase from ParsePhase
 * through Option.bind and calls ParseWritten; for eight fields, GroupNameApplier then fills in the
 * previous group and cookie through Option.map. The pinned flag is applied last by copying the
 * result, and a None from any step makes the whole line None.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Qualerel
{
    public static partial class TaskbarAppIdPolicy
    {
        [Serializable]
        internal sealed partial class LineParser : FSharpFunc<string, FSharpOption<Written>>
        {
            /// <summary>
            /// The class has no fields, so one shared instance serves every call.
            /// </summary>
            internal static readonly LineParser Instance = new LineParser();

            public override FSharpOption<Written> Invoke(string line)
            {
                // Splitting on single spaces means a run of spaces yields empty elements, which
                // changes the element count and so the format chosen below; Trim only strips the
                // ends.
                string[] elements = line.Trim().Split(new char[] { ' ' });
                FSharpOption<bool> present;
                string[] fields;
                // Exactly nine elements means the last one is a pinned marker: "P" gives true, "-"
                // gives false, and anything else leaves present as None, so the line is rejected
                // at the end even if the rest parses.
                if (elements.Length == 9)
                {
                    string marker = elements[8];
                    if (string.Equals(marker, "P"))
                    {
                        present = FSharpOption<bool>.Some(true);
                    }
                    else if (string.Equals(marker, "-"))
                    {
                        present = FSharpOption<bool>.Some(false);
                    }
                    else
                    {
                        present = null;
                    }

                    // Keeps the first eight elements so the switch treats the line as the
                    // eight-field format.
                    fields = new string[8];
                    for (int index = 0; index < 8; index++)
                    {
                        fields[index] = elements[index];
                    }
                }
                else
                {
                    // Lines without a marker count as not pinned, so only a nine-element line
                    // ending in "P" yields a pinned record.
                    present = FSharpOption<bool>.Some(false);
                    fields = elements;
                }

                FSharpOption<Written> parsed;
                // The 5, 6 and 8 field formats share one layout: 0 goes in as Description, 1 as
                // Category, 2 as SourceName, 3 is the phase text and 4 the secret. Field 5 is the
                // group id, and 6 and 7 are the previous group and cookie. Any count other than 3,
                // 5, 6 or 8 gives None.
                switch (fields.Length)
                {
                    case 8:
                        // Only this format is guarded. GroupNameApplier calls int.Parse on the
                        // cookie, which throws on text such as "abc" or an out-of-range number,
                        // and the catch turns that into None instead of an exception for the
                        // caller.
                        try
                        {
                            parsed = OptionModule.Map<Written, Written>(
                                new GroupNameApplier(fields[6], fields[7]),
                                OptionModule.Bind<Phase, Written>(
                                    new GroupedPhaseBinder(fields[4], fields[2], fields[1], fields[5], fields[0]),
                                    ParsePhase(fields[3])));
                        }
                        catch (Exception)
                        {
                            parsed = null;
                        }
                        break;
                    case 6:
                        parsed = OptionModule.Bind<Phase, Written>(
                            new PhaseBinder(fields[4], fields[2], fields[1], fields[5], fields[0]),
                            ParsePhase(fields[3]));
                        break;
                    case 5:
                        parsed = OptionModule.Bind<Phase, Written>(
                            new UngroupedPhaseBinder(fields[4], fields[2], fields[1], fields[0]),
                            ParsePhase(fields[3]));
                        break;
                    // Three-field lines carry no phase or secret, so the phase is fixed to
                    // Applied, the secret to "unknown-original", and no group is set.
                    case 3:
                        parsed = ParseWritten(fields[0], fields[1], fields[2], Phase.Applied, FSharpOption<string>.Some("unknown-original"), null);
                        break;
                    default:
                        parsed = null;
                        break;
                }

                // Rebuilds the record instead of changing it, replacing only the pinned flag.
                // Example: "A B C D E 5 - - P", if ParsePhase accepts "D" and ParseWritten
                // succeeds, gives pinned true, group "WindowTabs.Group.5", and no previous group
                // or cookie.
                if (present != null && parsed != null)
                {
                    Written written = parsed.Value;
                    return FSharpOption<Written>.Some(new Written(
                        written.windowHandle,
                        written.processId,
                        written.startedTicks,
                        written.currentPhase,
                        written.secretValue,
                        written.idValue,
                        written.previousValue,
                        written.cookieValue,
                        present.Value));
                }

                return null;
            }
        }

        /// <summary>
        /// Closure for the eight-field format. It captures the text fields so Option.bind can
        /// supply the parsed phase, and it leaves previous group and cookie for GroupNameApplier to
        /// fill.
        /// </summary>
        [Serializable]
        internal sealed class GroupedPhaseBinder : FSharpFunc<Phase, FSharpOption<Written>>
        {
            public string secret;
            public string SourceName;
            public string Category;
            public string id;
            public string Description;

            [DebuggerNonUserCode]
            internal GroupedPhaseBinder(string secret, string sourceName, string category, string id, string description)
            {
                this.secret = secret;
                SourceName = sourceName;
                Category = category;
                this.id = id;
                Description = description;
            }

            public override FSharpOption<Written> Invoke(Phase phase)
            {
                FSharpOption<string> secretOption = ParseOptionalText(secret);
                // "-" stands for no group; any other id gets the "WindowTabs.Group." prefix, so
                // "5" becomes "WindowTabs.Group.5".
                FSharpOption<string> group = string.Equals(id, "-")
                    ? null
                    : FSharpOption<string>.Some("WindowTabs.Group." + id);
                return ParseWritten(Description, Category, SourceName, phase, secretOption, group);
            }
        }

        /// <summary>
        /// Runs only after the bind in the eight-field path succeeds. It keeps every value from its
        /// input except the previous group and cookie.
        /// </summary>
        [Serializable]
        internal sealed class GroupNameApplier : FSharpFunc<Written, Written>
        {
            public string previous;
            public string cookie;

            [DebuggerNonUserCode]
            internal GroupNameApplier(string previous, string cookie)
            {
                this.previous = previous;
                this.cookie = cookie;
            }

            public override Written Invoke(Written written)
            {
                // The previous group follows the same rule as the group id: "-" gives None, and
                // other text is prefixed.
                FSharpOption<string> previousOption = string.Equals(previous, "-")
                    ? null
                    : FSharpOption<string>.Some("WindowTabs.Group." + previous);
                // "-" means no cookie; any other text must parse as an int, and a failure
                // propagates to the try in LineParser.Invoke.
                FSharpOption<int> cookieOption = string.Equals(cookie, "-")
                    ? null
                    : FSharpOption<int>.Some(int.Parse(cookie));
                return new Written(
                    written.windowHandle,
                    written.processId,
                    written.startedTicks,
                    written.currentPhase,
                    written.secretValue,
                    written.idValue,
                    previousOption,
                    cookieOption,
                    written.pinned);
            }
        }

        /// <summary>
        /// Closure for the six-field format, with the same field mapping and group naming as
        /// GroupedPhaseBinder; no previous group or cookie is applied afterwards.
        /// </summary>
        [Serializable]
        internal sealed class PhaseBinder : FSharpFunc<Phase, FSharpOption<Written>>
        {
            public string secret;
            public string SourceName;
            public string Category;
            public string id;
            public string Description;

            [DebuggerNonUserCode]
            internal PhaseBinder(string secret, string sourceName, string category, string id, string description)
            {
                this.secret = secret;
                SourceName = sourceName;
                Category = category;
                this.id = id;
                Description = description;
            }

            public override FSharpOption<Written> Invoke(Phase phase)
            {
                FSharpOption<string> secretOption = ParseOptionalText(secret);
                FSharpOption<string> group = string.Equals(id, "-")
                    ? null
                    : FSharpOption<string>.Some("WindowTabs.Group." + id);
                return ParseWritten(Description, Category, SourceName, phase, secretOption, group);
            }
        }

        /// <summary>
        /// The five-field format has no group id, so the group argument passed to ParseWritten is
        /// always None.
        /// </summary>
        [Serializable]
        internal sealed class UngroupedPhaseBinder : FSharpFunc<Phase, FSharpOption<Written>>
        {
            public string secret;
            public string SourceName;
            public string Category;
            public string Description;

            [DebuggerNonUserCode]
            internal UngroupedPhaseBinder(string secret, string sourceName, string category, string description)
            {
                this.secret = secret;
                SourceName = sourceName;
                Category = category;
                Description = description;
            }

            public override FSharpOption<Written> Invoke(Phase phase)
            {
                return ParseWritten(Description, Category, SourceName, phase, ParseOptionalText(secret), null);
            }
        }


        [Serializable]
        internal sealed partial class TextToHandles : FSharpFunc<string, FSharpOption<IntPtr>>
        {
            [DebuggerNonUserCode]
            internal TextToHandles()
            {
            }

            internal static readonly TextToHandles Instance = new TextToHandles();

            /// <summary>
            /// Hands each line to HandleParser.Instance, so this wrapper adds no parsing of its own
            /// and returns that parser's result as is.
            /// </summary>
            public override FSharpOption<IntPtr> Invoke(string line)
            {
                return HandleParser.Instance.Invoke(line);
            }
        }

    }
}
