using System;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// The drag image: a borderless topmost form that shows an image, takes no focus and lets the
    /// mouse through to the windows under it.
    /// </summary>
    public sealed class AnimationWindow : Form
    {
        private const int WS_EX_TRANSPARENT = 0x20, WS_EX_TOOLWINDOW = 0x80, WS_EX_NOACTIVATE = 0x08000000;
        private Img image;

        public AnimationWindow(WindowSystem os)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            os.windowFromHwnd.Invoke(Handle).makeTopMost();
        }

        protected override bool ShowWithoutActivation => true;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TRANSPARENT | WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE;
                return cp;
            }
        }

        public IntPtr hwnd => Handle;

        /// <summary>Sets the opacity, 0 clear to 255 opaque.</summary>
        public FSharpFunc<byte, Unit> setAlpha => new AlphaSetter(this);

        /// <summary>Shows the image at its size; the window keeps it until the next one or Dispose.</summary>
        public void setImage(Img img)
        {
            Img previous = image;
            image = img;
            BackgroundImage = img.bitmap;
            ClientSize = img.bitmap.Size;
            if (!Visible)
                Show();
            if (previous != null)
                previous.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && image != null)
            {
                image.Dispose();
                image = null;
            }
        }

        [Serializable]
        internal sealed class AlphaSetter : FSharpFunc<byte, Unit>
        {
            public AnimationWindow window;

            internal AlphaSetter(AnimationWindow window) => this.window = window;

            public override Unit Invoke(byte alpha)
            {
                window.Opacity = alpha / 255.0;
                return null;
            }
        }
    }
}
