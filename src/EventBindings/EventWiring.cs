/*
 * Exposes WinForms and custom-control events as F# function values. For each event there are three
 * classes: an adder that subscribes a given delegate to a captured control, a remover that
 * unsubscribes it, and a stateless factory that turns a curried F# callback (sender first, event
 * args second) into a delegate of the event's type. A caller gets a delegate from a factory's
 * shared Instance and passes that same delegate object to the adder and, later, to the remover.
 * Removal only works with the exact delegate that was added. Adders and removers share nothing
 * except the control reference each one holds, and the factories keep no fields.
 */
using System.Windows.Forms;
using Qualerel;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace EventBindings {
    internal static partial class EventWiring {
        [Serializable]
        internal sealed partial class FormResizeAdder : FSharpFunc<EventHandler, Unit>{
/// <summary>
/// Captures the form whose Resize event this adder acts on. Every delegate later passed to Invoke
/// is attached to this same form.
/// </summary>
[DebuggerNonUserCode]
internal FormResizeAdder(Form eventTarget){
    this.eventTarget = eventTarget;
}
/// <summary>
/// Adds the delegate to the form's Resize invocation list and returns null, which is how
/// FSharp.Core represents the unit value. Adding the same delegate twice makes it run twice on
/// every resize.
/// </summary>
public override Unit Invoke(EventHandler eventDelegate){
    eventTarget.Resize += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class FormResizeRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal FormResizeRemover(Form eventTarget){
    this.eventTarget = eventTarget;
}
/// <summary>
/// Removes one occurrence of the delegate from Resize. .NET matches delegates by equality (same
/// target object and method). A delegate from a separate factory call, even one built from the same
/// callback, therefore leaves the original subscription in place. Removing a delegate that was
/// never added does nothing.
/// </summary>
public override Unit Invoke(EventHandler eventDelegate){
    eventTarget.Resize -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ResizeHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal ResizeHandlerFactory(){
}
/// <summary>
/// Wraps the callback in a new ResizeHandler and binds that object's Invoke as the EventHandler.
/// Each call creates a fresh wrapper, so two calls with one callback give two delegates that
/// compare unequal. Keep the returned delegate if it must be unsubscribed later.
/// </summary>
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    return new EventHandler(new ResizeHandler(callback).Invoke);
}
/// <summary>
/// Runs once per type, before the first use of the type, and creates the single shared Instance.
/// The factory has no fields, so one object can serve every caller.
/// </summary>
static ResizeHandlerFactory(){
    Instance = new ResizeHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class FormBackColorAdder : FSharpFunc<EventHandler, Unit>{
/// <summary>
/// Holds a form reference like the resize adder does, but this adder is used for BackColorChanged.
/// </summary>
[DebuggerNonUserCode]
internal FormBackColorAdder(Form eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // BackColorChanged is raised after BackColor takes a new value. Setting BackColor to the value
    // it already has does not add a call here.
    eventTarget.BackColorChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class FormBackColorRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal FormBackColorRemover(Form eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes by delegate equality. If the delegate is not in the list, the form's
    // BackColorChanged subscribers stay as they are.
    eventTarget.BackColorChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class BackColorHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal BackColorHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Uses the same conversion as the resize factory, but with BackColorHandler as the wrapper.
    // The callback's curried type takes the sender first and the EventArgs second.
    return new EventHandler(new BackColorHandler(callback).Invoke);
}
static BackColorHandlerFactory(){
    Instance = new BackColorHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class NumericUpDownValueAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal NumericUpDownValueAdder(Qualerel.SettingsNumericUpDown eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // ValueChanged comes from the SettingsNumericUpDown type, which is taken from the Qualerel
    // namespace rather than from the standard NumericUpDown.
    eventTarget.ValueChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class NumericUpDownValueRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal NumericUpDownValueRemover(Qualerel.SettingsNumericUpDown eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Detaches from the SettingsNumericUpDown's ValueChanged. The delegate must be the same object
    // that the matching adder received.
    eventTarget.ValueChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class NumericValueHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal NumericValueHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Returns a delegate bound to a new NumericValueHandler each call. Callers that subscribe and
    // unsubscribe must hold on to the result rather than call this again.
    return new EventHandler(new NumericValueHandler(callback).Invoke);
}
static NumericValueHandlerFactory(){
    Instance = new NumericValueHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class TextBoxAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxAdder(TextBox eventTarget){
    this.eventTarget = eventTarget;
}
        }
        [Serializable]
        internal sealed partial class TextBoxRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxRemover(TextBox eventTarget){
    this.eventTarget = eventTarget;
}
        }
        [Serializable]
        internal sealed partial class TextBoxHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal TextBoxHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a TextBoxHandler. As with the other factories, the resulting delegate
    // has a new target object on each call.
    return new EventHandler(new TextBoxHandler(callback).Invoke);
}
static TextBoxHandlerFactory(){
    Instance = new TextBoxHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class CheckBoxCheckedAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal CheckBoxCheckedAdder(CheckBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // CheckedChanged fires whenever Checked changes, whether the user clicks or code sets the
    // property. A subscribed callback that itself changes Checked causes the event to fire again.
    eventTarget.CheckedChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class CheckBoxCheckedRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal CheckBoxCheckedRemover(CheckBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from CheckedChanged. The callback stops running on later toggles only
    // if this is the same delegate object that was added.
    eventTarget.CheckedChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class CheckBoxHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal CheckBoxHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Converts the callback using CheckBoxHandler as the wrapper. The sender the callback receives
    // is whatever object raises CheckedChanged.
    return new EventHandler(new CheckBoxHandler(callback).Invoke);
}
static CheckBoxHandlerFactory(){
    Instance = new CheckBoxHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ComboBoxSelectionAdder(ComboBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Subscribes to SelectedValueChanged, not SelectedIndexChanged, on the captured combo box.
    eventTarget.SelectedValueChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ComboBoxSelectionRemover(ComboBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Detaches from SelectedValueChanged on the same combo box captured by the constructor.
    eventTarget.SelectedValueChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal ComboBoxSelectionFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Builds the delegate around ComboBoxSelectionHandler. Its delegates never compare equal to
    // those from ComboBoxSelectionAltFactory, because the target types differ.
    return new EventHandler(new ComboBoxSelectionHandler(callback).Invoke);
}
static ComboBoxSelectionFactory(){
    Instance = new ComboBoxSelectionFactory();
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionAttacher : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ComboBoxSelectionAttacher(ComboBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Hooks the same SelectedValueChanged event as ComboBoxSelectionAdder. Removal goes by
    // delegate equality, not by which wrapper class added it. A delegate attached through either
    // class can therefore be detached through either remover.
    eventTarget.SelectedValueChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionDetacher : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ComboBoxSelectionDetacher(ComboBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes from SelectedValueChanged. If a delegate was attached once through each add
    // path, two removals are needed to clear both.
    eventTarget.SelectedValueChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ComboBoxSelectionAltFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal ComboBoxSelectionAltFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Uses ComboBoxSelectionAltHandler instead of ComboBoxSelectionHandler. The callback signature
    // stays the same (sender, then EventArgs).
    return new EventHandler(new ComboBoxSelectionAltHandler(callback).Invoke);
}
static ComboBoxSelectionAltFactory(){
    Instance = new ComboBoxSelectionAltFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonClickAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonClickAdder(Button btn){
    this.btn = btn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Click on a Button fires for mouse clicks and also for keyboard activation such as pressing
    // Space while it has focus.
    btn.Click += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonClickRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonClickRemover(Button btn){
    this.btn = btn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from Click on btn. Like the other removers, it returns the unit value
    // as null.
    btn.Click -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonClickHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal ButtonClickHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a ButtonClickHandler. Each subscription made through this factory
    // needs its own returned delegate kept for removal.
    return new EventHandler(new ButtonClickHandler(callback).Invoke);
}
static ButtonClickHandlerFactory(){
    Instance = new ButtonClickHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class TextBoxCancelAdder : FSharpFunc<CancelEventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxCancelAdder(TextBox tb){
    this.tb = tb;
}
        }
        [Serializable]
        internal sealed partial class TextBoxCancelRemover : FSharpFunc<CancelEventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxCancelRemover(TextBox tb){
    this.tb = tb;
}
        }
        [Serializable]
        internal sealed partial class CancelHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<CancelEventArgs,Unit>>,CancelEventHandler>{
[DebuggerNonUserCode]
internal CancelHandlerFactory(){
}
/// <summary>
/// Produces a CancelEventHandler instead of an EventHandler. The callback's second argument is a
/// CancelEventArgs whose Cancel flag it can set. The code raising the event reads that same args
/// object after the handlers return.
/// </summary>
public override CancelEventHandler Invoke(FSharpFunc<object,FSharpFunc<CancelEventArgs,Unit>> callback){
    return new CancelEventHandler(new CancelHandler(callback).Invoke);
}
static CancelHandlerFactory(){
    // Creates the shared Instance once per type. Nothing in the factory changes after that.
    Instance = new CancelHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class TextBoxValidatedAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxValidatedAdder(TextBox tb){
    this.tb = tb;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Validated is raised after validation has succeeded, so a callback here runs only when no
    // Validating subscriber set Cancel.
    tb.Validated += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class TextBoxValidatedRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxValidatedRemover(TextBox tb){
    this.tb = tb;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes from Validated on tb using delegate equality.
    tb.Validated -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ValidatedHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal ValidatedHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a ValidatedHandler and returns a new delegate on every call.
    return new EventHandler(new ValidatedHandler(callback).Invoke);
}
static ValidatedHandlerFactory(){
    Instance = new ValidatedHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonSizeAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonSizeAdder(Button eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Hooks SizeChanged, which is raised when the button's Size property changes. The form pairs
    // above use Resize instead.
    eventTarget.SizeChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonSizeRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonSizeRemover(Button eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from the button's SizeChanged event.
    eventTarget.SizeChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class SizeHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal SizeHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Converts the callback with SizeHandler as the wrapper. TextBoxSizeHandlerFactory is the
    // separate factory used for text boxes.
    return new EventHandler(new SizeHandler(callback).Invoke);
}
static SizeHandlerFactory(){
    Instance = new SizeHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class TextBoxSizeAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxSizeAdder(TextBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Subscribes to SizeChanged on a TextBox rather than a Button. Apart from the target type and
    // field, this matches ButtonSizeAdder.
    eventTarget.SizeChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class TextBoxSizeRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal TextBoxSizeRemover(TextBox eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Detaches from the text box's SizeChanged. A delegate added to a button's SizeChanged is not
    // affected.
    eventTarget.SizeChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class TextBoxSizeHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal TextBoxSizeHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Uses TextBoxSizeHandler as the wrapper. Its delegates are distinct from those built by
    // SizeHandlerFactory even for the same callback.
    return new EventHandler(new TextBoxSizeHandler(callback).Invoke);
}
static TextBoxSizeHandlerFactory(){
    Instance = new TextBoxSizeHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class HotKeyChangedAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal HotKeyChangedAdder(Qualerel.Win32.HotKeyControl eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Attaches the delegate to HotKeyChanged on the captured control.
    eventTarget.HotKeyChanged += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class HotKeyChangedRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal HotKeyChangedRemover(Qualerel.Win32.HotKeyControl eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from HotKeyChanged. The rules are the same as for the other removers:
    // equality-based, and a no-op if the delegate is absent.
    eventTarget.HotKeyChanged -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class HotKeyHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal HotKeyHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a HotKeyHandler and returns it as an EventHandler.
    return new EventHandler(new HotKeyHandler(callback).Invoke);
}
static HotKeyHandlerFactory(){
    Instance = new HotKeyHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonGotFocusAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonGotFocusAdder(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // GotFocus fires when the button receives input focus, whether by mouse, Tab, or code calling
    // Focus.
    dropdownBtn.GotFocus += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonGotFocusRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonGotFocusRemover(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes from GotFocus on dropdownBtn.
    dropdownBtn.GotFocus -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class GotFocusHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal GotFocusHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a GotFocusHandler. Keep the delegate so the matching remover can find
    // it.
    return new EventHandler(new GotFocusHandler(callback).Invoke);
}
static GotFocusHandlerFactory(){
    Instance = new GotFocusHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonLostFocusAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonLostFocusAdder(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // LostFocus fires when focus leaves the button. Paired with GotFocus, it brackets the time the
    // button holds focus.
    dropdownBtn.LostFocus += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonLostFocusRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonLostFocusRemover(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from LostFocus on dropdownBtn.
    dropdownBtn.LostFocus -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class LostFocusHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal LostFocusHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Builds a delegate around LostFocusHandler, new on each call.
    return new EventHandler(new LostFocusHandler(callback).Invoke);
}
static LostFocusHandlerFactory(){
    Instance = new LostFocusHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonMouseEnterAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonMouseEnterAdder(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // MouseEnter fires once each time the pointer moves into the button's bounds, not repeatedly
    // while it stays inside.
    dropdownBtn.MouseEnter += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonMouseEnterRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonMouseEnterRemover(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Detaches from MouseEnter on dropdownBtn.
    dropdownBtn.MouseEnter -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class MouseEnterHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal MouseEnterHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a MouseEnterHandler and returns the bound EventHandler.
    return new EventHandler(new MouseEnterHandler(callback).Invoke);
}
static MouseEnterHandlerFactory(){
    Instance = new MouseEnterHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ButtonMouseLeaveAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonMouseLeaveAdder(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // MouseLeave fires when the pointer exits the button's bounds, the counterpart of MouseEnter
    // above.
    dropdownBtn.MouseLeave += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ButtonMouseLeaveRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ButtonMouseLeaveRemover(Button dropdownBtn){
    this.dropdownBtn = dropdownBtn;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes the delegate from MouseLeave on dropdownBtn.
    dropdownBtn.MouseLeave -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class MouseLeaveHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal MouseLeaveHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in a MouseLeaveHandler, returning a delegate distinct from any produced
    // earlier.
    return new EventHandler(new MouseLeaveHandler(callback).Invoke);
}
static MouseLeaveHandlerFactory(){
    Instance = new MouseLeaveHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class ContextMenuOpenedAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ContextMenuOpenedAdder(ContextMenuStrip eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Opened is raised after the menu has been shown. It differs from Opening, whose
    // CancelEventArgs can stop the menu from appearing.
    eventTarget.Opened += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class ContextMenuOpenedRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal ContextMenuOpenedRemover(ContextMenuStrip eventTarget){
    this.eventTarget = eventTarget;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Removes the delegate from Opened on the captured menu strip.
    eventTarget.Opened -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class OpenedHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal OpenedHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Wraps the callback in an OpenedHandler and binds it as an EventHandler.
    return new EventHandler(new OpenedHandler(callback).Invoke);
}
static OpenedHandlerFactory(){
    Instance = new OpenedHandlerFactory();
}
        }
        [Serializable]
        internal sealed partial class MenuItemClickAdder : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal MenuItemClickAdder(ToolStripMenuItem item){
    this.item = item;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Click on a menu item fires when the item is chosen, whether by mouse or by keyboard while
    // the menu is open.
    item.Click += eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class MenuItemClickRemover : FSharpFunc<EventHandler, Unit>{
[DebuggerNonUserCode]
internal MenuItemClickRemover(ToolStripMenuItem item){
    this.item = item;
}
public override Unit Invoke(EventHandler eventDelegate){
    // Unsubscribes the delegate from item's Click event.
    item.Click -= eventDelegate;
    return null;
}
        }
        [Serializable]
        internal sealed partial class MenuItemClickHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<EventArgs,Unit>>,EventHandler>{
[DebuggerNonUserCode]
internal MenuItemClickHandlerFactory(){
}
public override EventHandler Invoke(FSharpFunc<object,FSharpFunc<EventArgs,Unit>> callback){
    // Last of the factories. It wraps the callback in a MenuItemClickHandler, and its shared
    // Instance is created by the static constructor below.
    return new EventHandler(new MenuItemClickHandler(callback).Invoke);
}
static MenuItemClickHandlerFactory(){
    Instance = new MenuItemClickHandlerFactory();
}
        }
    }
}
