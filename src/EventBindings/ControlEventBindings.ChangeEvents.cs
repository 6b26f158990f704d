/*
 * Gives several WinForms input controls a set of three F# function objects each: one subscribes an
 * EventHandler to the control's change event, one unsubscribes it, and a shared factory turns a
 * curried F# callback (sender, then EventArgs) into an EventHandler through a bridge object. The
 * subscribe and unsubscribe objects keep the control in a field and touch it only when invoked.
 * The factory keeps no state. A detach only works if the unsubscribe object receives the very
 * delegate the factory returned and the subscribe object attached.
 */
using Qualerel;
using Microsoft.FSharp.Core;
using System;
using System.Windows.Forms;

namespace EventBindings
{
    internal static partial class ControlEventBindings
    {
        /// <summary>
        /// Attaches the given handler to the preview combo's SelectedIndexChanged when invoked;
        /// construction only stores the target and subscribes nothing.
        /// </summary>
        [Serializable]
        internal sealed class PreviewComboSelectionAdder : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Public and writable. If it is reassigned after an add, the matching remove acts on
            /// the new control and the first subscription stays attached.
            /// </summary>
            public DarkMode.PreviewComboBox eventTarget;
            /// <summary>
            /// Returns null because F# represents the unit value as null. Invoking twice with one
            /// delegate subscribes it twice, so it then runs twice per change. A null target is not
            /// caught by the constructor and throws NullReferenceException here.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged += eventDelegate; return null; }
            internal PreviewComboSelectionAdder(DarkMode.PreviewComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Undoes the adder's subscription on the same preview combo, so it must be built over the
        /// same control instance the adder used.
        /// </summary>
        [Serializable]
        internal sealed class PreviewComboSelectionRemover : FSharpFunc<EventHandler, Unit>
        {
            public DarkMode.PreviewComboBox eventTarget;
            /// <summary>
            /// Delegate removal matches by target object and method. A delegate never attached is
            /// ignored without error, and after a duplicate add one call removes only the last
            /// occurrence.
            /// </summary>
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged -= eventDelegate; return null; }
            internal PreviewComboSelectionRemover(DarkMode.PreviewComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Adapts a callback curried as sender then EventArgs into the two-argument EventHandler
        /// shape the event requires.
        /// </summary>
        [Serializable]
        internal sealed class PreviewComboSelectionHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            /// <summary>
            /// Each call builds a fresh ArgsEventBridge, so two calls with the same callback yield
            /// delegates that are not equal. Keep the delegate returned here to pass to the remover
            /// later.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ArgsEventBridge(callback).Invoke);
            /// <summary>
            /// The factory has no fields, so this one instance can serve every binding of this
            /// kind.
            /// </summary>
            internal static readonly PreviewComboSelectionHandlerFactory Instance;
            internal PreviewComboSelectionHandlerFactory() { }
            /// <summary>
            /// Runs before the first access to Instance, so readers never see it unset.
            /// </summary>
            static PreviewComboSelectionHandlerFactory() { Instance = new PreviewComboSelectionHandlerFactory(); }
        }
        /// <summary>
        /// Same subscribe pattern on a plain ComboBox's SelectedIndexChanged. It differs from the
        /// preview-combo set by target type and by the invoker its factory builds.
        /// </summary>
        [Serializable]
        internal sealed class ComboSelectionAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged += eventDelegate; return null; }
            internal ComboSelectionAdder(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Must be given the same ComboBox and the same delegate the matching adder received, or
        /// the handler stays attached.
        /// </summary>
        [Serializable]
        internal sealed class ComboSelectionRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged -= eventDelegate; return null; }
            internal ComboSelectionRemover(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Wraps each callback in a new ComboSelectionInvoker whose Invoke becomes the handler
        /// method.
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
        /// Targets the same ComboBox event as ComboSelectionAdder; the two sets differ only in
        /// which invoker their factories create.
        /// </summary>
        [Serializable]
        internal sealed class ComboBoxSelectionAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged += eventDelegate; return null; }
            internal ComboBoxSelectionAdder(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        [Serializable]
        internal sealed class ComboBoxSelectionRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged -= eventDelegate; return null; }
            internal ComboBoxSelectionRemover(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Builds a ComboBoxSelectionInvoker per call; the returned delegate is the one to hand to
        /// both adder and remover.
        /// </summary>
        [Serializable]
        internal sealed class ComboBoxSelectionHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new ComboBoxSelectionInvoker(callback).Invoke);
            internal static readonly ComboBoxSelectionHandlerFactory Instance;
            internal ComboBoxSelectionHandlerFactory() { }
            static ComboBoxSelectionHandlerFactory() { Instance = new ComboBoxSelectionHandlerFactory(); }
        }
        /// <summary>
        /// Subscribes to NumericUpDown.ValueChanged, which is raised when Value changes to a
        /// different number; setting the same value again raises nothing.
        /// </summary>
        [Serializable]
        internal sealed class NumericInputValueAdder : FSharpFunc<EventHandler, Unit>
        {
            public NumericUpDown input;
            public override Unit Invoke(EventHandler eventDelegate) { input.ValueChanged += eventDelegate; return null; }
            internal NumericInputValueAdder(NumericUpDown input) { this.input = input; }
        }
        /// <summary>
        /// Detaches from ValueChanged on the stored input; it has no effect unless the delegate
        /// equals one attached there.
        /// </summary>
        [Serializable]
        internal sealed class NumericInputValueRemover : FSharpFunc<EventHandler, Unit>
        {
            public NumericUpDown input;
            public override Unit Invoke(EventHandler eventDelegate) { input.ValueChanged -= eventDelegate; return null; }
            internal NumericInputValueRemover(NumericUpDown input) { this.input = input; }
        }
        /// <summary>
        /// Creates a new NumericEventBridge for each callback, so each call returns a distinct
        /// handler.
        /// </summary>
        [Serializable]
        internal sealed class NumericInputValueHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new NumericEventBridge(callback).Invoke);
            internal static readonly NumericInputValueHandlerFactory Instance;
            internal NumericInputValueHandlerFactory() { }
            static NumericInputValueHandlerFactory() { Instance = new NumericInputValueHandlerFactory(); }
        }
        /// <summary>
        /// Same subscribe pattern for the ValueChanged event of SettingsNumericUpDown, kept
        /// separate because the field holds that specific control type.
        /// </summary>
        [Serializable]
        internal sealed class SettingsValueAdder : FSharpFunc<EventHandler, Unit>
        {
            public SettingsNumericUpDown eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.ValueChanged += eventDelegate; return null; }
            internal SettingsValueAdder(SettingsNumericUpDown eventTarget) { this.eventTarget = eventTarget; }
        }
        [Serializable]
        internal sealed class SettingsValueRemover : FSharpFunc<EventHandler, Unit>
        {
            public SettingsNumericUpDown eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.ValueChanged -= eventDelegate; return null; }
            internal SettingsValueRemover(SettingsNumericUpDown eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Routes callbacks through InvalidateEventBridge, one fresh bridge per call.
        /// </summary>
        [Serializable]
        internal sealed class SettingsValueHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new InvalidateEventBridge(callback).Invoke);
            internal static readonly SettingsValueHandlerFactory Instance;
            internal SettingsValueHandlerFactory() { }
            static SettingsValueHandlerFactory() { Instance = new SettingsValueHandlerFactory(); }
        }
        /// <summary>
        /// CheckedChanged fires when a radio button becomes checked and also when it becomes
        /// unchecked, so switching within a group raises it on two buttons.
        /// </summary>
        [Serializable]
        internal sealed class RadioCheckedAdder : FSharpFunc<EventHandler, Unit>
        {
            public RadioButton eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.CheckedChanged += eventDelegate; return null; }
            internal RadioCheckedAdder(RadioButton eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Removes from CheckedChanged on the stored radio button; duplicates need one removal
        /// each.
        /// </summary>
        [Serializable]
        internal sealed class RadioCheckedRemover : FSharpFunc<EventHandler, Unit>
        {
            public RadioButton eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.CheckedChanged -= eventDelegate; return null; }
            internal RadioCheckedRemover(RadioButton eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Wraps each callback in a new PinnedEventBridge.
        /// </summary>
        [Serializable]
        internal sealed class RadioCheckedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new PinnedEventBridge(callback).Invoke);
            internal static readonly RadioCheckedHandlerFactory Instance;
            internal RadioCheckedHandlerFactory() { }
            static RadioCheckedHandlerFactory() { Instance = new RadioCheckedHandlerFactory(); }
        }
        /// <summary>
        /// Another SelectedIndexChanged binding on a ComboBox, distinguished by the
        /// AlignEventBridge its factory uses.
        /// </summary>
        [Serializable]
        internal sealed class ListSelectionAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged += eventDelegate; return null; }
            internal ListSelectionAdder(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        [Serializable]
        internal sealed class ListSelectionRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged -= eventDelegate; return null; }
            internal ListSelectionRemover(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Returns a handler backed by a fresh AlignEventBridge on every call.
        /// </summary>
        [Serializable]
        internal sealed class ListSelectionHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new AlignEventBridge(callback).Invoke);
            internal static readonly ListSelectionHandlerFactory Instance;
            internal ListSelectionHandlerFactory() { }
            static ListSelectionHandlerFactory() { Instance = new ListSelectionHandlerFactory(); }
        }
        /// <summary>
        /// Another ComboBox SelectedIndexChanged binding, distinguished by the DirectionEventBridge
        /// its factory uses.
        /// </summary>
        [Serializable]
        internal sealed class ListSelectionChangeAdder : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged += eventDelegate; return null; }
            internal ListSelectionChangeAdder(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        [Serializable]
        internal sealed class ListSelectionChangeRemover : FSharpFunc<EventHandler, Unit>
        {
            public ComboBox eventTarget;
            public override Unit Invoke(EventHandler eventDelegate) { eventTarget.SelectedIndexChanged -= eventDelegate; return null; }
            internal ListSelectionChangeRemover(ComboBox eventTarget) { this.eventTarget = eventTarget; }
        }
        /// <summary>
        /// Returns a handler backed by a fresh DirectionEventBridge on every call; keep it to
        /// detach later.
        /// </summary>
        [Serializable]
        internal sealed class ListSelectionChangeHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) =>
                new EventHandler(new DirectionEventBridge(callback).Invoke);
            internal static readonly ListSelectionChangeHandlerFactory Instance;
            internal ListSelectionChangeHandlerFactory() { }
            static ListSelectionChangeHandlerFactory() { Instance = new ListSelectionChangeHandlerFactory(); }
        }
    }
}
