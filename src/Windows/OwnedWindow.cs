using System;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public sealed partial class WindowSystem
    {
        /// <summary>
        /// A window of the program's own (a z-order anchor, a mouse capture target) with the given
        /// styles; every message it gets goes to wndProc. Disposing it destroys it.
        /// </summary>
        public Window createWindow(FSharpFunc<Win32Message, int> wndProc, int style, int exStyle) =>
            new OwnedWindow(OwnedWindow.Host.create(wndProc, style, exStyle));
    }

    internal sealed class OwnedWindow : Window, IDisposable
    {
        private readonly Host host;

        internal OwnedWindow(Host host) : base(host.Handle)
        {
            this.host = host;
        }

        public void Dispose() => host.Dispose();

        /// <summary>A control, not a bare NativeWindow: Mono's WinForms destroys the handles of controls only.</summary>
        internal sealed class Host : Control
        {
            private FSharpFunc<Win32Message, int> wndProc;
            private int style, exStyle;

            internal static Host create(FSharpFunc<Win32Message, int> wndProc, int style, int exStyle)
            {
                var host = new Host { wndProc = wndProc, style = style, exStyle = exStyle };
                host.CreateHandle();
                return host;
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    cp.Style = style;
                    cp.ExStyle = exStyle;
                    return cp;
                }
            }

            protected override void WndProc(ref Message m)
            {
                m.Result = new IntPtr(wndProc.Invoke(new Win32Message(m.HWnd, m.Msg, m.WParam, m.LParam, new DefaultProc(this, m))));
            }

            internal void def(ref Message m) => base.WndProc(ref m);
        }

        /// <summary>The default handling of one message, for Win32Message.def.</summary>
        [Serializable]
        internal sealed class DefaultProc : FSharpFunc<Unit, int>
        {
            public Host host;
            public Message message;

            internal DefaultProc(Host host, Message message)
            {
                this.host = host;
                this.message = message;
            }

            public override int Invoke(Unit unitVar0)
            {
                host.def(ref message);
                return message.Result.ToInt32();
            }
        }
    }
}
