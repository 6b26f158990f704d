/*
 * Provides matched subscribe, unsubscribe and handler-factory F# function objects for a button's
 * Click, the DropDown and SelectedIndexChanged events of combo boxes, and a
 * SettingsNumericUpDown's ValueChanged. The subscribe and unsubscribe objects store one control
 * and change its event only when invoked. The factories are stateless singletons that wrap an F#
 * callback (sender, then EventArgs) in a new adapter each call. Nested here, these classes do not
 * clash with same-named ones in EventBindings.ControlEventBindings.
 */
using System;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class EdgeRows
    {
        /// <summary>
        /// Click is raised by mouse clicks, by the keyboard when the button has focus, and by
        /// PerformClick, so the handler runs for all of these.
        /// </summary>
        [Serializable]
        internal sealed class ButtonClickAdder : FSharpFunc<EventHandler, Unit>
        {
            public Button button;
            /// <summary>
            /// Returns null, the F# unit value. Adding one delegate twice makes it run twice per
            /// click.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { button.Click += eventDelegate; return null; }
            internal ButtonClickAdder(Button button) { this.button = button; }
        }
        /// <summary>
        /// Detaches only a delegate equal to one attached before; otherwise the call does nothing.
        /// </summary>
        [Serializable]
        internal sealed class ButtonClickRemover : FSharpFunc<EventHandler, Unit>
        {
            public Button button;
            public override Unit Invoke(EventHandler eventDelegate) { button.Click -= eventDelegate; return null; }
            internal ButtonClickRemover(Button button) { this.button = button; }
        }
        /// <summary>
        /// Each call wraps the callback in a new ButtonClickInvoker, so keep the returned delegate
        /// to remove it later.
        /// </summary>
        [Serializable]
        internal sealed class ButtonClickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ButtonClickInvoker(callback).Invoke);
            internal static readonly ButtonClickHandlerFactory Instance;
            internal ButtonClickHandlerFactory() { }
            /// <summary>
            /// Creates the single shared Instance before its first use.
            /// </summary>
            static ButtonClickHandlerFactory() { Instance = new ButtonClickHandlerFactory(); }
        }

        /// <summary>
        /// DropDown fires when the combo's list portion opens, before the user picks anything.
        /// </summary>
        [Serializable]
        internal sealed class ComboDropDownAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.DropDown += eventDelegate; return null; }
            internal ComboDropDownAdder(ComboBox combo) { this.combo = combo; }
        }
        /// <summary>
        /// Must receive the same ComboBox and delegate the adder got for the detach to take effect.
        /// </summary>
        [Serializable]
        internal sealed class ComboDropDownRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.DropDown -= eventDelegate; return null; }
            internal ComboDropDownRemover(ComboBox combo) { this.combo = combo; }
        }
        /// <summary>
        /// Wraps each callback in a new ComboDropDownInvoker.
        /// </summary>
        [Serializable]
        internal sealed class ComboDropDownHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ComboDropDownInvoker(callback).Invoke);
            internal static readonly ComboDropDownHandlerFactory Instance;
            internal ComboDropDownHandlerFactory() { }
            static ComboDropDownHandlerFactory() { Instance = new ComboDropDownHandlerFactory(); }
        }

        /// <summary>
        /// Binds SelectedIndexChanged on a plain ComboBox for this module, independently of the
        /// DropDown binding on the same kind of control.
        /// </summary>
        [Serializable]
        internal sealed class ComboSelectionAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.SelectedIndexChanged += eventDelegate; return null; }
            internal ComboSelectionAdder(ComboBox combo) { this.combo = combo; }
        }
        [Serializable]
        internal sealed class ComboSelectionRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.SelectedIndexChanged -= eventDelegate; return null; }
            internal ComboSelectionRemover(ComboBox combo) { this.combo = combo; }
        }
        /// <summary>
        /// Backs each returned handler with a fresh ComboSelectionInvoker.
        /// </summary>
        [Serializable]
        internal sealed class ComboSelectionHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ComboSelectionInvoker(callback).Invoke);
            internal static readonly ComboSelectionHandlerFactory Instance;
            internal ComboSelectionHandlerFactory() { }
            static ComboSelectionHandlerFactory() { Instance = new ComboSelectionHandlerFactory(); }
        }

        /// <summary>
        /// Subscribes to ValueChanged of the SettingsNumericUpDown held in the delay field.
        /// </summary>
        [Serializable]
        internal sealed class NumericValueAdder : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Public and writable; reassigning it between add and remove leaves the first
            /// subscription in place.
            /// </summary>
            public SettingsNumericUpDown delay;
            public override Unit Invoke(EventHandler eventDelegate) { delay.ValueChanged += eventDelegate; return null; }
            internal NumericValueAdder(SettingsNumericUpDown delay) { this.delay = delay; }
        }
        [Serializable]
        internal sealed class NumericValueRemover : FSharpFunc<EventHandler, Unit>
        {
            public SettingsNumericUpDown delay;
            public override Unit Invoke(EventHandler eventDelegate) { delay.ValueChanged -= eventDelegate; return null; }
            internal NumericValueRemover(SettingsNumericUpDown delay) { this.delay = delay; }
        }
        /// <summary>
        /// Wraps each callback in a new DelayEventAdapter, giving a distinct delegate per call.
        /// </summary>
        [Serializable]
        internal sealed class NumericValueHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new DelayEventAdapter(callback).Invoke);
            internal static readonly NumericValueHandlerFactory Instance;
            internal NumericValueHandlerFactory() { }
            static NumericValueHandlerFactory() { Instance = new NumericValueHandlerFactory(); }
        }

        /// <summary>
        /// DropDown binding for the preview combo, kept apart from the plain ComboBox one by its
        /// field type.
        /// </summary>
        [Serializable]
        internal sealed class PreviewComboDropDownAdder : FSharpFunc<EventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.DropDown += eventDelegate; return null; }
            internal PreviewComboDropDownAdder(DarkMode.PreviewComboBox combo) { this.combo = combo; }
        }
        [Serializable]
        internal sealed class PreviewComboDropDownRemover : FSharpFunc<EventHandler, Unit>
        {
            public DarkMode.PreviewComboBox combo;
            public override Unit Invoke(EventHandler eventDelegate) { combo.DropDown -= eventDelegate; return null; }
            internal PreviewComboDropDownRemover(DarkMode.PreviewComboBox combo) { this.combo = combo; }
        }
        /// <summary>
        /// Uses ComboEventAdapter rather than ComboDropDownInvoker, so preview-combo drop-down
        /// callbacks run through a different adapter.
        /// </summary>
        [Serializable]
        internal sealed class PreviewComboDropDownHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ComboEventAdapter(callback).Invoke);
            internal static readonly PreviewComboDropDownHandlerFactory Instance;
            internal PreviewComboDropDownHandlerFactory() { }
            static PreviewComboDropDownHandlerFactory() { Instance = new PreviewComboDropDownHandlerFactory(); }
        }
    }
}
