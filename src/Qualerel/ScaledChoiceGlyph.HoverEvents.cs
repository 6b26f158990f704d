/*
 * Adapts a control's MouseEnter and MouseLeave events into F# function objects, so F# code can
 * attach, detach and build handlers for them. Each event has three parts: a subscriber that adds a
 * given EventHandler to a captured control, an unsubscriber that removes it, and a shared factory
 * that wraps a curried callback (sender, then EventArgs) into an EventHandler. Detaching only
 * works with the same delegate that was attached, so callers must keep the handler the factory
 * returned.
 */
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Qualerel
{
    public static partial class ScaledChoiceGlyph
    {
        [Serializable]
        internal sealed class MouseEnterSubscriber : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// Set once by the constructor; every Invoke acts on this same control.
            /// </summary>
            public Control control;

            [DebuggerNonUserCode]
            internal MouseEnterSubscriber(Control control)
            {
                this.control = control;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                control.MouseEnter += eventDelegate;
                // F# represents the unit value as null, so this is the normal "no result" return.
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseEnterUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseEnterUnsubscriber(Control control)
            {
                this.control = control;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                // Removal matches by delegate equality, so a handler that was never added, or a
                // freshly built equal-looking one, is removed silently without error.
                control.MouseEnter -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseEnterHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            /// <summary>
            /// The factory keeps no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> Instance;

            [DebuggerNonUserCode]
            static MouseEnterHandlerFactory()
            {
                Instance = new MouseEnterHandlerFactory();
            }

            [DebuggerNonUserCode]
            internal MouseEnterHandlerFactory()
            {
            }
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                // Each call creates a new wrapper object, so two calls with the same callback
                // return unequal delegates, and only the returned one can later be unsubscribed.
                return new EventArgsCallbackInvoker(callback).Invoke;
            }
        }

        [Serializable]
        internal sealed class MouseLeaveSubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseLeaveSubscriber(Control control)
            {
                this.control = control;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                control.MouseLeave += eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseLeaveUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public Control control;

            [DebuggerNonUserCode]
            internal MouseLeaveUnsubscriber(Control control)
            {
                this.control = control;
            }
            public override Unit Invoke(EventHandler eventDelegate)
            {
                // Same rule as the MouseEnter unsubscriber: only a delegate equal to one added
                // earlier is removed.
                control.MouseLeave -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        internal sealed class MouseLeaveHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal static readonly FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> Instance;

            [DebuggerNonUserCode]
            static MouseLeaveHandlerFactory()
            {
                Instance = new MouseLeaveHandlerFactory();
            }

            [DebuggerNonUserCode]
            internal MouseLeaveHandlerFactory()
            {
            }
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                // Unlike the MouseEnter factory, this wraps the callback in
                // EventArgsCallbackForwarder; the handler is that new object's Invoke method.
                return new EventArgsCallbackForwarder(callback).Invoke;
            }
        }
    }
}
