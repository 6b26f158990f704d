/*
 * Function objects behind an appearance settings view: a curried adapter chain, commands that
 * export colour themes to the clipboard as JSON, name predicates, an index-based replacer, and
 * small dialog event handlers. The clipboard commands hold the AppearanceView and read its combo
 * box, themeItems, presetThemes and customThemes only when invoked, so they always see the view's
 * current state. Every export goes through the view's themesToJson and reaches the clipboard only
 * when the text is non-empty. The event forwarders take a curried callback of sender then event
 * args and expose it as one two-argument method. The handler objects capture controls and values
 * at construction and compare or update them on each event.
 */
namespace EventBindings {
    internal static partial class AppearanceClosures {
        /// <summary>
        /// Third link of the chain. It applies one int, leaving thirteen, and passes the remaining
        /// function to CurryClosure13.
        /// </summary>
        [System.Serializable]
        internal sealed class CurriedIntStageThree : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> {
            /// <summary>
            /// The function that still awaits fourteen ints. Each Invoke applies one int to it and
            /// never replaces it, so one stage object can be reused with different arguments.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> Stage3Function;

            /// <summary>
            /// Stores the function as given. A null here is not caught now; it surfaces as a
            /// NullReferenceException at the first Invoke.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CurriedIntStageThree(global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> stage3Function) {
                this.Stage3Function = stage3Function;
            }

            /// <summary>
            /// Gets its result in two steps: it applies arg to the stored function, then wraps what
            /// comes back. Each call builds a new CurryClosure13, so earlier results are
            /// unaffected.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> Invoke(int arg) {
                // Partial application. After this int, thirteen more are needed before a string
                // comes out.
                var next = this.Stage3Function.Invoke(arg);
                // The remainder is wrapped rather than returned bare, so the next int also passes
                // through a wrapper object, here CurryClosure13.
                return new global::EventBindings.AppearanceClosures.CurryClosure13(next);
            }
        }

        /// <summary>
        /// Second link of the chain. It applies one int, leaving fourteen, and passes the remaining
        /// function to CurriedIntStageThree.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CurriedIntStageTwo : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>> {
            /// <summary>
            /// The function that still awaits fifteen ints. Invoke applies the first of them.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>> Stage2Function;

            /// <summary>
            /// Keeps the reference without copying or checking it; every stage built from this one
            /// shares the same underlying function.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CurriedIntStageTwo(global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>> stage2Function) {
                this.Stage2Function = stage2Function;
            }

            /// <summary>
            /// Applies one int and returns a new CurriedIntStageThree over the rest. For example,
            /// with ints 1, 2, 3 supplied in turn, 1 is consumed here, 2 by the next stage, and 3
            /// by CurryClosure13.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> Invoke(int arg) {
                // The remainder awaits fourteen ints.
                var next = this.Stage2Function.Invoke(arg);
                // This stage passes the rest on to CurriedIntStageThree, keeping the chain's order
                // intact.
                return new global::EventBindings.AppearanceClosures.CurriedIntStageThree(next);
            }
        }

        /// <summary>
        /// First link of a curried chain that takes one string, then fifteen ints, and ends in a
        /// string. Each stage applies a single argument to the function it wraps and wraps what
        /// remains in the next stage: this one, then CurriedIntStageTwo, then CurriedIntStageThree,
        /// then CurryClosure13. Changing the arity of the wrapped function means changing every
        /// stage's type together.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CurriedStringStage : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>>> {
            /// <summary>
            /// The whole function: a string followed by fifteen ints, giving a string. Only this
            /// stage accepts the string.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>>> Stage1Function;

            /// <summary>
            /// Entry point of the chain. Whoever builds it passes the full function here, and later
            /// stages receive only what remains.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CurriedStringStage(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>>> stage1Function) {
                this.Stage1Function = stage1Function;
            }

            /// <summary>
            /// The string is always applied first, before any int. What comes back is the function
            /// of fifteen ints, wrapped in CurriedIntStageTwo.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>>> Invoke(string arg) {
                // Partial application with the string. Nothing is computed until every argument in
                // the chain has been supplied.
                var next = this.Stage1Function.Invoke(arg);
                // Each Invoke yields a fresh CurriedIntStageTwo, so one string stage can start
                // several independent chains.
                return new global::EventBindings.AppearanceClosures.CurriedIntStageTwo(next);
            }
        }

        /// <summary>
        /// Wraps the view's themeToJsonObject as an FSharpFunc, so it can be handed to list
        /// functions such as a map. Exceptions from that method are not caught here.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ThemeToJsonConverter : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.ColorThemeData, string> {
            /// <summary>
            /// Captures the view and not a snapshot of it. Any state themeToJsonObject reads is the
            /// state at call time.
            /// </summary>
            internal ThemeToJsonConverter(global::Qualerel.AppearanceView @this) { this.@this = @this; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            public override string Invoke(global::Qualerel.ColorThemeData theme) {
                // The string comes straight from themeToJsonObject with no check for null or
                // empty.
                return this.@this.themeToJsonObject(theme);
            }
        }

        /// <summary>
        /// Clipboard command for the theme now being edited: its colours, the name of the selected
        /// entry, and a one-element JSON export.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyCurrentThemeToClipboard : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
            internal CopyCurrentThemeToClipboard(global::Qualerel.AppearanceView @this) { this.@this = @this; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            /// <summary>
            /// The unit argument carries no data. Everything comes from the view at call time, so
            /// edits made after this object was built are included.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit) {
                // The catch covers everything in this block, not just the clipboard call: reading
                // the colours and building the JSON fail silently too. SetText can also throw
                // ExternalException while another process holds the clipboard.
                try {
                    // Taken first, so later steps see one consistent set of colours. Only its
                    // fifteen colour fields are used.
                    var theme = this.@this.getCurrentColors();
                    string name;
                    {
                        // The selection index is used directly as a position in themeItems. This
                        // assumes the combo box entries and themeItems are in the same order.
                        var idx = this.@this.colorThemeComboBox.SelectedIndex;
                        // A negative SelectedIndex (nothing selected) or an index past the end of
                        // themeItems falls back to "Custom". That is the same name an unsaved
                        // custom entry gets.
                        if (idx >= 0 && idx < this.@this.themeItems.Length) {
                            var item = this.@this.themeItems[idx];
                            var matchValue = item;
                            // A saved custom entry carries its own name. For example, a custom
                            // item holding "Ocean" exports as "Ocean".
                            if (matchValue.IsCustomTheme) {
                                name = ((global::Qualerel.ThemeItem.CustomTheme)matchValue).item;
                            } else if (matchValue.IsUnsavedCustom) {
                                // An unsaved custom entry has no stored name, so it gets the fixed
                                // label.
                                name = "Custom";
                            } else {
                                // Every item that is neither CustomTheme nor UnsavedCustom is cast
                                // to Preset. If that cast fails, the catch below swallows it and
                                // nothing reaches the clipboard.
                                name = ((global::Qualerel.ThemeItem.Preset)matchValue).item;
                            }
                        } else {
                            // Reached, for example, when SelectedIndex is -1, or when it is 5 and
                            // themeItems has only 5 entries (valid indexes 0 to 4).
                            name = "Custom";
                        }
                    }
                    // The name comes from the combo box selection, not from getCurrentColors. Only
                    // the fifteen colour fields are carried over, so any name the current colours
                    // hold is dropped.
                    var newTheme = new global::Qualerel.ColorThemeData(name, theme.inactiveTextColor, theme.selectedTextColor, theme.mouseOverTextColor, theme.activeTextColor, theme.flashTextColor, theme.inactiveTabColor, theme.selectedTabColor, theme.mouseOverTabColor, theme.activeTabColor, theme.flashTabColor, theme.inactiveBorderColor, theme.selectedBorderColor, theme.mouseOverBorderColor, theme.activeBorderColor, theme.flashBorderColor);
                    // themesToJson takes a list, so the single theme is wrapped as a one-element
                    // list and goes through the same serializer as the preset and custom exports.
                    var json = this.@this.themesToJson(global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.ColorThemeData>.Cons(newTheme, global::Microsoft.FSharp.Collections.FSharpList<global::Qualerel.ColorThemeData>.Empty));
                    // Clipboard.SetText throws ArgumentNullException on null or empty text.
                    // Checking first leaves the existing clipboard contents untouched when there
                    // is nothing to copy.
                    if (!string.IsNullOrEmpty(json)) {
                        // Replaces whatever text the clipboard held. Clipboard calls need an STA
                        // thread; the ThreadStateException thrown otherwise would also be
                        // swallowed by the catch.
                        global::System.Windows.Forms.Clipboard.SetText(json);
                    }
                } catch (global::System.Exception) {
                    // ignore clipboard errors
                }
                // F# represents unit as null, so null is the value every Unit-returning FSharpFunc
                // here hands back.
                return null;
            }
        }

        /// <summary>
        /// Clipboard command that exports every preset theme, in presetThemes order, as one JSON
        /// document.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyPresetThemesToClipboard : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
            internal CopyPresetThemesToClipboard(global::Qualerel.AppearanceView @this) { this.@this = @this; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            /// <summary>
            /// Builds the whole list before serializing. If any preset lookup throws, nothing is
            /// copied at all, not even the presets that succeeded.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit) {
                try {
                    // Each preset name is turned into its colour data one-to-one, keeping the
                    // order of presetThemes.
                    var validPresets = global::Microsoft.FSharp.Collections.ListModule.Map<string, global::Qualerel.ColorThemeData>(new global::EventBindings.AppearanceClosures.PresetColorLookup(this.@this), this.@this.presetThemes);
                    // The same serializer as the single-theme export. If presetThemes is empty,
                    // the list passed in is empty, and whatever that yields is still filtered by
                    // the check below.
                    var json = this.@this.themesToJson(validPresets);
                    // Null or empty output leaves the clipboard as it was, as in the other export
                    // commands.
                    if (!string.IsNullOrEmpty(json)) {
                        global::System.Windows.Forms.Clipboard.SetText(json);
                    }
                } catch (global::System.Exception) {
                    // ignore clipboard errors
                }
                // Unit, returned as null. The outcome is reported to nobody, so the caller cannot
                // tell whether anything was copied.
                return null;
            }
        }

        /// <summary>
        /// Adapts getPresetColors to an FSharpFunc for the ListModule.Map call in
        /// CopyPresetThemesToClipboard.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PresetColorLookup : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Qualerel.ColorThemeData> {
            internal PresetColorLookup(global::Qualerel.AppearanceView @this) { this.@this = @this; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            public override global::Qualerel.ColorThemeData Invoke(string name) {
                // If getPresetColors throws for a name, the map stops. The caller's catch then
                // drops the entire preset export, not just that entry.
                return this.@this.getPresetColors(name);
            }
        }

        /// <summary>
        /// Clipboard command that exports the view's stored custom themes as one JSON document.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CopyCustomThemesToClipboard : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
            internal CopyCustomThemesToClipboard(global::Qualerel.AppearanceView @this) { this.@this = @this; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            /// <summary>
            /// Reads customThemes at call time, so themes added or removed since construction are
            /// reflected.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unit) {
                try {
                    // With no custom themes the clipboard is left as it was rather than receiving
                    // an empty export.
                    if (this.@this.customThemes.Length > 0) {
                        // The list is passed unchanged, so the export keeps the stored order and
                        // names of the custom themes.
                        var json = this.@this.themesToJson(this.@this.customThemes);
                        if (!string.IsNullOrEmpty(json)) {
                            global::System.Windows.Forms.Clipboard.SetText(json);
                        }
                    }
                } catch (global::System.Exception) {
                    // ignore clipboard errors
                }
                // Unit, returned as null, whether or not anything was copied.
                return null;
            }
        }

        /// <summary>
        /// Predicate over ColorThemeData that holds when the theme's name equals the captured name.
        /// It is suited to list searches and filters.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ThemeNameMatcher : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.ColorThemeData, bool> {
            /// <summary>
            /// Fixed at construction. Changing it later changes what every subsequent Invoke
            /// matches.
            /// </summary>
            public string themeName;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ThemeNameMatcher(string themeName) {
                this.themeName = themeName;
            }

            public override bool Invoke(global::Qualerel.ColorThemeData t) {
                // Ordinal and case-sensitive, so "Dark" does not match "dark". Two null names
                // compare equal.
                return string.Equals(t.themeName, this.themeName);
            }
        }

        /// <summary>
        /// Two-argument function object of index and theme. Callers can pass both arguments in one
        /// call instead of applying them one at a time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReplaceThemeAtIndex : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::Qualerel.ColorThemeData, global::Qualerel.ColorThemeData> {
            /// <summary>
            /// The replacement value. The same instance goes into the result wherever the index
            /// matches.
            /// </summary>
            public global::Qualerel.ColorThemeData newTheme;
            /// <summary>
            /// Compared by plain equality with the index passed to Invoke, so it must use the same
            /// zero-based counting as the caller.
            /// </summary>
            public int idx;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReplaceThemeAtIndex(global::Qualerel.ColorThemeData newTheme, int idx) {
                this.newTheme = newTheme;
                this.idx = idx;
            }

            public override global::Qualerel.ColorThemeData Invoke(int i, global::Qualerel.ColorThemeData t) {
                // Meant for an indexed map over a theme list; only position idx is swapped. For
                // example, idx = 2 over [a; b; c; d] gives [a; b; newTheme; d]. An idx outside the
                // list leaves every element as it was.
                return i == this.idx ? this.newTheme : t;
            }
        }

        /// <summary>
        /// Predicate over ThemeItem that holds when the entry corresponds to the captured theme's
        /// name. It is suited to locating the combo box entry for a theme.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ThemeItemNameMatcher : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.ThemeItem, bool> {
            /// <summary>
            /// Only its themeName is read; the colours play no part in matching.
            /// </summary>
            public global::Qualerel.ColorThemeData theme;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ThemeItemNameMatcher(global::Qualerel.ColorThemeData theme) {
                this.theme = theme;
            }

            /// <summary>
            /// Preset items never match, even when a preset has the same name as theme.
            /// </summary>
            public override bool Invoke(global::Qualerel.ThemeItem item) {
                var matchValue = item;
                // Saved custom entries compare their stored name with theme's name, ordinal and
                // case-sensitive. "Ocean" does not match "ocean".
                if (matchValue.IsCustomTheme) {
                    // Safe to cast here, because IsCustomTheme was just checked.
                    var t = (global::Qualerel.ThemeItem.CustomTheme)item;
                    return string.Equals(t.item, this.theme.themeName);
                }
                if (matchValue.IsUnsavedCustom) {
                    // An unsaved custom entry matches only a theme named exactly "Custom".
                    // CopyCurrentThemeToClipboard uses the same literal for that entry, so the two
                    // must stay in step.
                    return string.Equals(this.theme.themeName, "Custom");
                }
                // Reached for every entry that is neither a saved nor an unsaved custom theme.
                return false;
            }
        }

        /// <summary>
        /// Holder for a curried callback of sender then event args. Its Invoke has the (object,
        /// EventArgs) shape needed to bind it as an event handler method.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class CallbackEventForwarder {
            /// <summary>
            /// The callback being forwarded. It is invoked on every event and never replaced.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

            /// <summary>
            /// Takes the callback as given. A null is only noticed when the first event arrives.
            /// </summary>
            public CallbackEventForwarder(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }

            /// <summary>
            /// Adapts the curried F# callback to the (sender, e) shape an EventHandler needs.
            /// InvokeFast passes both arguments in one call when the callback is a two-argument
            /// closure, and otherwise applies them one at a time.
            /// </summary>
            internal void Invoke(object sender, global::System.EventArgs e) {
                // The Unit result is discarded, since the handler returns void. Exceptions from
                // the callback are not caught and reach the event's raiser.
                global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.EventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Handler run on each change of a name text box. It enables the OK button only when the
        /// text differs from the name the dialog started with.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EnableOkOnNameChange : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// The starting name, fixed when the handler is built. It stays the same even if the
            /// theme is renamed elsewhere afterwards.
            /// </summary>
            public string currentName;
            public global::System.Windows.Forms.TextBox textBox;
            /// <summary>
            /// Button whose Enabled flag is rewritten on every event. Any other code that sets it
            /// is overridden at the next text change.
            /// </summary>
            public global::System.Windows.Forms.Button okBtn;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EnableOkOnNameChange(string currentName, global::System.Windows.Forms.TextBox textBox, global::System.Windows.Forms.Button okBtn) {
                this.currentName = currentName;
                this.textBox = textBox;
                this.okBtn = okBtn;
            }

            /// <summary>
            /// The event arguments are not read. The decision depends only on the current text of
            /// the box.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventArgs e) {
                // The comparison is ordinal and case-sensitive. With currentName "Dark", typing
                // "dark" enables OK and typing "Dark" back disables it again. Clearing the box
                // enables OK whenever currentName is non-empty.
                this.okBtn.Enabled = !string.Equals(this.textBox.Text, this.currentName);
                // Unit, as null.
                return null;
            }
        }

        /// <summary>
        /// Holder with the same shape and behaviour as CallbackEventForwarder. It wraps a curried
        /// callback so it can be bound as a (sender, e) method.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class CallbackEventForwarderB {
            /// <summary>
            /// Curried callback, fixed at construction and applied once per event.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

            /// <summary>
            /// Stores the callback reference without checking it.
            /// </summary>
            public CallbackEventForwarderB(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }

            /// <summary>
            /// Same adaptation as CallbackEventForwarder: both event arguments go to the curried
            /// callback through InvokeFast.
            /// </summary>
            internal void Invoke(object sender, global::System.EventArgs e) {
                // The two-argument InvokeFast path is used when the callback supports it.
                // Otherwise the sender is applied first and the event args second.
                global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.EventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Handler that applies dark styling to a dialog when its event fires, using the form
        /// captured at construction.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplyDarkModeToForm : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// The dialog to restyle. It is held by reference, so the handler keeps it alive as
            /// long as the handler itself is referenced.
            /// </summary>
            public global::Qualerel.DpiAwareDialog form;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ApplyDarkModeToForm(global::Qualerel.DpiAwareDialog form) {
                this.form = form;
            }

            /// <summary>
            /// The event arguments are not read. The form is styled the same way every time the
            /// event fires.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventArgs e) {
                try {
                    // Any failure while theming is swallowed, so the dialog still opens, just
                    // without dark styling.
                    global::Qualerel.DarkMode.applyDarkThemeBranch15ToForm(this.form, true);
                } catch (global::System.Exception) {
                    // ignore theming errors
                }
                // Unit, as null, whether or not the styling succeeded.
                return null;
            }
        }

        /// <summary>
        /// Per-theme action that appends a theme's name to a combo box. It fits an iteration over a
        /// theme list.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddThemeNameToComboBox : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.ColorThemeData, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Target combo box. Items are appended and never cleared here, so calling this for a
            /// list twice lists every name twice.
            /// </summary>
            public global::System.Windows.Forms.ComboBox comboBox;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AddThemeNameToComboBox(global::System.Windows.Forms.ComboBox comboBox) {
                this.comboBox = comboBox;
            }

            /// <summary>
            /// Only the name is added, not the theme object. The selected text therefore cannot be
            /// mapped back to colours without a separate lookup.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::Qualerel.ColorThemeData t) {
                // There is no duplicate check, so the box gets one entry per theme in the order
                // they arrive. ComboBox.Items.Add throws ArgumentNullException if the name is
                // null.
                this.comboBox.Items.Add(t.themeName);
                // Unit, as null.
                return null;
            }
        }

        /// <summary>
        /// Predicate that holds when a name equals the captured text regardless of case. It is
        /// suited to detecting a name already in use.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NameMatchesIgnoreCase : global::Microsoft.FSharp.Core.FSharpFunc<string, bool> {
            /// <summary>
            /// Text to compare against, fixed at construction.
            /// </summary>
            public string text;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal NameMatchesIgnoreCase(string text) {
                this.text = text;
            }

            /// <summary>
            /// With the static string.Equals, null against null is true and null against any text
            /// is false, so no exception arises.
            /// </summary>
            public override bool Invoke(string n) {
                // The match is ordinal and case-insensitive, with no trimming. "dark" matches
                // "DARK", but " Dark" does not.
                return string.Equals(n, this.text, global::System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Third holder of the same kind, forwarding a curried (sender, e) callback through one
        /// two-argument method.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class CallbackEventForwarderC {
            /// <summary>
            /// Curried callback applied on every event.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

            /// <summary>
            /// Stores the callback without checking it.
            /// </summary>
            public CallbackEventForwarderC(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }

            internal void Invoke(object sender, global::System.EventArgs e) {
                // Passes both event arguments to the callback and discards the Unit result.
                // Exceptions propagate to whoever raised the event.
                global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.EventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(this.callback, sender, e);
            }
        }

        /// <summary>
        /// Handler run when the preset selection changes. It hands the view, the combo box and the
        /// OK button to updateSaveOkButton.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplyPresetSelection : global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Captures all three references at once. Later replacing the view's controls does not
            /// retarget this handler.
            /// </summary>
            internal ApplyPresetSelection(global::Qualerel.AppearanceView @this, global::System.Windows.Forms.ComboBox comboBox, global::System.Windows.Forms.Button okBtn) { this.@this = @this; this.comboBox = comboBox; this.okBtn = okBtn; }
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Qualerel.AppearanceView @this;

            /// <summary>
            /// Combo box whose state updateSaveOkButton is given to inspect.
            /// </summary>
            public global::System.Windows.Forms.ComboBox comboBox;
            /// <summary>
            /// Button that updateSaveOkButton is given to adjust.
            /// </summary>
            public global::System.Windows.Forms.Button okBtn;

            /// <summary>
            /// The event arguments are not read or passed on. Every selection change triggers the
            /// same call.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventArgs e) {
                // The fourth argument is passed as null.
                AppearanceClosures.updateSaveOkButton(this.@this, this.comboBox, this.okBtn, null);
                // Unit, as null.
                return null;
            }
        }

        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class CallbackEventForwarderD {
            /// <summary>
            /// Curried callback of sender then event args, held like those of the other forwarders.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback;

            /// <summary>
            /// Stores the callback reference as given, without a check.
            /// </summary>
            public CallbackEventForwarderD(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
        }
    }
}
