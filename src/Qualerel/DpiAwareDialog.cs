using System;
using System.Drawing;
using System.Windows.Forms;

namespace Qualerel {
  [Serializable]
  public class DpiAwareDialog : Form {
    internal double previousScale;
    internal double scale;
    internal bool applying;

    /// <summary>The controls are authored at 1.0; the scale current now is given back on close.</summary>
    public DpiAwareDialog() {
      previousScale = SettingsDpi.current();
      scale = 1.0;
    }

    public void InitializeDpi(double target) {
      // The controls are laid out at `scale`; move them to `target`.
      SettingsDpi.applyScale(this, scale, target);
      scale = target;
    }

    public void ApplyDpi(double target, Rectangle suggested) {
      // Ignores non-positive or unchanged targets, and calls made while a rescale is already
      // running, so the controls are never scaled twice.
      if (target > 0 && target != scale && !applying) {
        applying = true;
        SuspendLayout();
        try {
          // Rescale the controls before the new bounds are applied.
          SettingsDpi.applyScale(this, scale, target);
          scale = target;
          Bounds = suggested;
        } finally {
          ResumeLayout(true);
          // Cleared in finally so a failed rescale does not block every later change.
          applying = false;
        }
        Invalidate(true);
      }
    }

    // WM_DPICHANGED: the new DPI in the low word of wParam, the suggested bounds at lParam.
    protected override void WndProc(ref Message m) {
      if (m.Msg == 0x02E0) {
        NativeRect2 r = System.Runtime.InteropServices.Marshal.PtrToStructure<NativeRect2>(m.LParam);
        ApplyDpi((m.WParam.ToInt64() & 0xFFFF) / Dpi.BaseDpi, Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom));
        m.Result = IntPtr.Zero;
      }
      else base.WndProc(ref m);
    }

    // Make this dialog's scale the current one, then reassert it once the
    // dialog has been shown.
    protected override void OnShown(EventArgs e) {
      base.OnShown(e);
      SettingsDpi.setCurrent(scale);
      SettingsDpi.reassertAfterShow(this);
    }

    protected override void OnFormClosed(FormClosedEventArgs e) {
      // Restore the scale that was current before this dialog.
      SettingsDpi.setCurrent(previousScale);
      base.OnFormClosed(e);
    }
  }
}
