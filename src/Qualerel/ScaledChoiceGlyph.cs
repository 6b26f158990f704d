/*
 * Tracks hover and pressed flags for a custom-drawn check box or radio glyph, and ties WinForms
 * mouse and paint events to small F# function objects that update those flags. Each handler that
 * changes a flag writes a shared FSharpRef<bool> cell and then calls Invalidate on its control, so
 * the change appears on a later Paint rather than at once. ChoiceGlyphPainter carries the control,
 * a radio flag and the same two kinds of cells for painting. Subscriber and unsubscriber pairs add
 * or remove one given delegate on MouseDown, MouseUp or Paint. The factory classes turn a curried
 * sender-then-arguments function into the matching WinForms delegate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Custom-drawn check box and radio glyphs with hover and pressed states.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ScaledChoiceGlyph
    {
        // Cache of scaled images
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Dictionary<Tuple<bool, int, bool>, Bitmap> images
        {
            // Returns the dictionary held in EventBindings.ModuleScaledChoiceGlyph, so every
            // caller shares one instance. Tuple keys compare by component values, so two equal
            // triples find the same Bitmap.
            get
            {
                return EventBindings.ModuleScaledChoiceGlyph.images;
            }
        }

        /// <summary>
        /// Per-control table whose keys are held weakly: an entry does not keep its Control alive
        /// and goes away once that control is collected. Like images, it is only a view onto the
        /// table kept in EventBindings.ModuleScaledChoiceGlyph.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static ConditionalWeakTable<Control, object> attached
        {
            get
            {
                return EventBindings.ModuleScaledChoiceGlyph.attached;
            }
        }

        /// <summary>
        /// Lets a curried F# function of sender and EventArgs serve as the target of a delegate
        /// with the EventHandler signature. The function is kept in callback and is called with
        /// both arguments on each event.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class EventArgsCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventArgsCallbackInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                // InvokeFast passes sender and arguments in one call when the function supports
                // two-argument invocation, and otherwise applies them one after the other. The
                // Unit result is discarded.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Sets the shared hot cell to true and asks for a repaint. The control is stored only so
        /// that Invalidate can be called on it after the write.
        /// </summary>
        [System.Serializable]
        internal sealed class MarkHotAndInvalidate : FSharpFunc<EventArgs, Unit>
        {
            public Control control;

            public FSharpRef<bool> hot;

            [DebuggerNonUserCode]
            internal MarkHotAndInvalidate(Control control, FSharpRef<bool> hot)
            {
                this.control = control;
                this.hot = hot;
            }

            public override Unit Invoke(EventArgs _arg1)
            {
                // Invalidate only queues a repaint and the paint code reads the cell later, so the
                // flag must already hold its new value when Invalidate is called.
                hot.contents = true;
                control.Invalidate();
                // F# represents unit as null, so returning null is the normal unit result here and
                // in the other handlers.
                return null;
            }
        }

        /// <summary>
        /// Same shape as EventArgsCallbackInvoker: it holds a curried sender-then-EventArgs
        /// function and calls it from a delegate-compatible Invoke method.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class EventArgsCallbackForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventArgsCallbackForwarder(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Resets both hot and pressed together and then repaints, so after it runs the glyph shows
        /// neither state, whatever values they held before.
        /// </summary>
        [System.Serializable]
        internal sealed class ClearHotAndPressedAction : FSharpFunc<EventArgs, Unit>
        {
            public Control control;

            public FSharpRef<bool> hot;

            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode]
            internal ClearHotAndPressedAction(Control control, FSharpRef<bool> hot, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.hot = hot;
                this.pressed = pressed;
            }

            public override Unit Invoke(EventArgs _arg2)
            {
                hot.contents = false;
                pressed.contents = false;
                control.Invalidate();
                return null;
            }
        }

        /// <summary>
        /// Adds the given delegate to the control's MouseDown event. MouseDownUnsubscriber removes
        /// it only when handed a delegate equal to the one added, meaning the same target object
        /// and method.
        /// </summary>
        [System.Serializable]
        internal sealed class MouseDownSubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseDownSubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseDown += eventDelegate;
                return null;
            }
        }

        [System.Serializable]
        internal sealed class MouseDownUnsubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseDownUnsubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                // Removing a delegate that was never added leaves the event unchanged and does not
                // throw.
                control.MouseDown -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Bridges a curried sender-then-MouseEventArgs function to the MouseEventHandler
        /// signature.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseEventArgsForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

            public MouseEventArgsForwarder(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, MouseEventArgs delegateArg1)
            {
                FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [System.Serializable]
        internal sealed class MouseEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
        {
            [DebuggerNonUserCode]
            internal MouseEventHandlerFactory()
            {
            }

            /// <summary>
            /// Each call wraps the callback in a new forwarder, so two calls with the same callback
            /// give delegates with different targets that do not compare equal. Removing a handler
            /// therefore needs the delegate returned by the call that was used to add it.
            /// </summary>
            public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                return new MouseEventHandler(new ScaledChoiceGlyph.MouseEventArgsForwarder(callback).Invoke);
            }
            /// <summary>
            /// The factory captures nothing, so one shared instance serves every call.
            /// </summary>
            internal static readonly ScaledChoiceGlyph.MouseEventHandlerFactory Instance = new ScaledChoiceGlyph.MouseEventHandlerFactory();
        }

        /// <summary>
        /// Marks the glyph as pressed and repaints. The MouseEventArgs argument is ignored, so the
        /// button and the pointer position play no part.
        /// </summary>
        [System.Serializable]
        internal sealed class MousePressedAction : FSharpFunc<MouseEventArgs, Unit>
        {
            public Control control;

            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode]
            internal MousePressedAction(Control control, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.pressed = pressed;
            }

            public override Unit Invoke(MouseEventArgs _arg3)
            {
                pressed.contents = true;
                control.Invalidate();
                return null;
            }
        }

        /// <summary>
        /// MouseUp counterpart of MouseDownSubscriber. The same equality rule applies when the
        /// delegate is later removed through MouseUpUnsubscriber.
        /// </summary>
        [System.Serializable]
        internal sealed class MouseUpSubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseUpSubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseUp += eventDelegate;
                return null;
            }
        }

        [System.Serializable]
        internal sealed class MouseUpUnsubscriber : FSharpFunc<MouseEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseUpUnsubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(MouseEventHandler eventDelegate)
            {
                control.MouseUp -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Behaves the same as MouseEventArgsForwarder and is the target type used by
        /// MouseEventHandlerBuilder.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseEventArgsInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback;

            public MouseEventArgsInvoker(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, MouseEventArgs delegateArg1)
            {
                FSharpFunc<object, MouseEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [System.Serializable]
        internal sealed class MouseEventHandlerBuilder : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>>, MouseEventHandler>
        {
            [DebuggerNonUserCode]
            internal MouseEventHandlerBuilder()
            {
            }

            /// <summary>
            /// As in MouseEventHandlerFactory, every call produces a delegate bound to a fresh
            /// invoker object.
            /// </summary>
            public override MouseEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseEventArgs, Unit>> callback)
            {
                return new MouseEventHandler(new ScaledChoiceGlyph.MouseEventArgsInvoker(callback).Invoke);
            }
            internal static readonly ScaledChoiceGlyph.MouseEventHandlerBuilder Instance = new ScaledChoiceGlyph.MouseEventHandlerBuilder();
        }

        /// <summary>
        /// Clears only the pressed cell and repaints. Hot keeps whatever value it had, so a hovered
        /// glyph stays hovered after this runs.
        /// </summary>
        [System.Serializable]
        internal sealed class MouseReleasedAction : FSharpFunc<MouseEventArgs, Unit>
        {
            public Control control;

            public FSharpRef<bool> pressed;

            [DebuggerNonUserCode]
            internal MouseReleasedAction(Control control, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.pressed = pressed;
            }

            public override Unit Invoke(MouseEventArgs _arg4)
            {
                pressed.contents = false;
                control.Invalidate();
                return null;
            }
        }

        /// <summary>
        /// Adds the given PaintEventHandler to the control's Paint event. PaintUnsubscriber removes
        /// it again only when given a delegate equal to the one added.
        /// </summary>
        [System.Serializable]
        internal sealed class PaintSubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal PaintSubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                control.Paint += eventDelegate;
                return null;
            }
        }

        [System.Serializable]
        internal sealed class PaintUnsubscriber : FSharpFunc<PaintEventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal PaintUnsubscriber(Control control)
            {
                this.control = control;
            }

            public override Unit Invoke(PaintEventHandler eventDelegate)
            {
                control.Paint -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Bridges a curried sender-then-PaintEventArgs function to the PaintEventHandler
        /// signature, the delegate type that the Paint subscriber pair works with.
        /// </summary>
        [System.Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class PaintEventArgsForwarder
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback;

            public PaintEventArgsForwarder(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, PaintEventArgs delegateArg1)
            {
                FSharpFunc<object, PaintEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [System.Serializable]
        internal sealed class PaintEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>>, PaintEventHandler>
        {
            [DebuggerNonUserCode]
            internal PaintEventHandlerFactory()
            {
            }

            /// <summary>
            /// Creates a new forwarder on each call, so the returned delegate must be kept if it
            /// will later be passed to PaintUnsubscriber.
            /// </summary>
            public override PaintEventHandler Invoke(FSharpFunc<object, FSharpFunc<PaintEventArgs, Unit>> callback)
            {
                return new PaintEventHandler(new ScaledChoiceGlyph.PaintEventArgsForwarder(callback).Invoke);
            }
            internal static readonly ScaledChoiceGlyph.PaintEventHandlerFactory Instance = new ScaledChoiceGlyph.PaintEventHandlerFactory();
        }

        [System.Serializable]
        internal sealed partial class ChoiceGlyphPainter : FSharpFunc<PaintEventArgs, Unit>
        {
            public Control control;

            /// <summary>
            /// Fixed at construction, unlike hot and pressed, which are cells that other handlers
            /// can update between paints.
            /// </summary>
            public bool radio;

            /// <summary>
            /// These are reference cells rather than plain bools. When the same cell is passed to
            /// this painter and to the mouse handlers, their writes are visible here at paint time.
            /// </summary>
            public FSharpRef<bool> hot;

            public FSharpRef<bool> pressed;

            /// <summary>
            /// Only stores its arguments. If the painter is given different cells from the ones
            /// given to the mouse handlers, it reads flags that those handlers never update.
            /// </summary>
            [DebuggerNonUserCode]
            internal ChoiceGlyphPainter(Control control, bool radio, FSharpRef<bool> hot, FSharpRef<bool> pressed)
            {
                this.control = control;
                this.radio = radio;
                this.hot = hot;
                this.pressed = pressed;
            }
        }
    }
}
