/*
 * Floating window that shows a live DWM thumbnail of another window next to a tab tooltip.
 * ShowPreview dismisses any current preview, picks colors and padding from the anchor's DPI and
 * the dark-mode setting, registers and sizes the thumbnail within the monitor's work area, places
 * the form beside the tooltip and shows it topmost. Any failed step hides the form again through
 * HideUnavailable, and both Dismiss and Dispose call release.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel {
  [Serializable]
  public partial class TabPreview : Form {
    internal IntPtr thumbnail;

    internal int padding;

    internal Color border;
    protected override bool ShowWithoutActivation {
      get {
        return true;
      }
    }
    /// <summary>
    /// Adds the commented tool-window, transparent and layered styles plus one further flag to
    /// whatever the base form sets.
    /// </summary>
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        cp.ExStyle =
            cp.ExStyle
            | 0x08000000
            | 0x00000080  // TOOLWINDOW
            | 0x00000020  // TRANSPARENT
            | 0x00080000; // LAYERED
        return cp;
      }
    }
    /// <summary>
    /// Two window messages are answered here with fixed results and never reach the base handler;
    /// all others go through normally.
    /// </summary>
    protected override void WndProc(ref Message message) {
      if (message.Msg == 0x0084) {
        message.Result = new IntPtr(-1);
        return;
      }
      if (message.Msg == 0x0021) {
        message.Result = new IntPtr(3);
        return;
      }
      base.WndProc(ref message);
    }
    public void Dismiss() {
      TabPreview this2 = this;
      this.Hide();
      this2.release();
    }

    internal void HideUnavailable(string reason) {
      TabPreview this2 = this;
      this2.Dismiss();
    }
    /// <summary>
    /// edge is scaled by the anchor's DPI and passed to TabPreviewPolicy.fit along with the work
    /// area less padding on both sides.
    /// </summary>
    public void ShowPreview(IntPtr hwnd, PixelPoint anchor, TabEdges.Edge tabEdge, Rectangle tooltip, int edge) {
      TabPreview this2 = this;
      this2.Dismiss();
      double scale = DpiHelper.GetDpiForPoint(anchor.x, anchor.y) / Dpi.BaseDpi;
      this.padding = Dpi.px(scale, 4);
      bool dark = Operators.DefaultArg<bool>(JObjectHelper.tryGetBool(
          GlobalServices.Services.get<ISettings>().root, "EnableDarkMode"), false);
      Color value;
      if (dark) {
        value = DarkMode.darkSurface;
      }
      else {
        value = SystemColors.Window;
      }
      this.BackColor = value;
      Color borderValue;
      if (dark) {
        borderValue = DarkMode.darkBorder;
      }
      else {
        borderValue = SystemColors.WindowFrame;
      }
      this.border = borderValue;
      DisplayMonitor monitor = DisplayMonitor.fromHMonitor(
          NativeWindowApi.MonitorFromPoint(new NativePoint(anchor.x, anchor.y), 2)).Value;
      Rect info = monitor.workRect;
      System.Drawing.Size source = System.Drawing.Size.Empty;
      var window = new WindowSystem().windowFromHwnd.Invoke(hwnd);
      if (window.isMinimized) {
        this.HideUnavailable("minimized");
        return;
      }
      // The DWM calls return an HRESULT, and any nonzero value is taken as failure and hides the
      // preview.
      if (ThumbnailNative.DwmRegisterThumbnail(this.Handle, hwnd, ref this.thumbnail) != 0) {
        this.HideUnavailable("thumbnail-registration");
        return;
      }
      if (ThumbnailNative.DwmQueryThumbnailSourceSize(this.thumbnail, ref source) != 0) {
        this.HideUnavailable("source-size-query");
        return;
      }
      // A zero or negative source size leaves nothing to fit, so it is treated as unavailable.
      if (source.Width <= 0 || source.Height <= 0) {
        this.HideUnavailable("source-size-empty");
        return;
      }
      Tuple<int, int> matchValue = TabPreviewPolicy.fit(source.Width, source.Height,
          Dpi.px(scale, edge),
          info.size.width - 2 * this.padding, info.size.height - 2 * this.padding);
      int width = matchValue.Item1;
      int height = matchValue.Item2;
      // The form adds padding on each side of the fitted thumbnail: fit giving 300 by 200 with
      // padding 4 makes a 308 by 208 form and a destination of (4, 4) to (304, 204).
      this.Size = new System.Drawing.Size(width + 2 * this.padding, height + 2 * this.padding);
      FSharpOption<Tuple<int, int>> placement =
          TabPreviewPolicy.besideTooltip(tabEdge, info.location.x, info.location.y,
          info.location.x + info.size.width, info.location.y + info.size.height,
          tooltip.Left, tooltip.Top, tooltip.Right, tooltip.Bottom,
          this.padding, this.Width, this.Height);
      // None from besideTooltip means there is no room next to the tooltip inside the work area.
      if (placement == null) {
        this.HideUnavailable("tooltip-space");
        return;
      }
      int y = placement.Value.Item2;
      int x = placement.Value.Item1;
      ThumbnailNative.NativeRect destination = new ThumbnailNative.NativeRect();
      destination.left = padding;
      destination.top = padding;
      destination.right = padding + width;
      destination.bottom = padding + height;
      ThumbnailNative.Properties properties = new ThumbnailNative.Properties();
      properties.flags = 4 | 1 | 8 | 16;
      properties.destination = destination;
      properties.opacity = 255;
      properties.visible = 1;
      if (ThumbnailNative.DwmUpdateThumbnailProperties(this.thumbnail, ref properties) != 0) {
        this.HideUnavailable("thumbnail-update");
        return;
      }
      this.Location = new Point(x, y);
      // A layered window is not drawn until its attributes are set, so this call, with 255 as the
      // alpha, comes before Show.
      bool ignored = ThumbnailNative.SetLayeredWindowAttributes(
          this.Handle, 0,
          255, 2);
      this.Show();
      new WindowSystem().windowFromHwnd.Invoke(this.Handle).makeTopMost();
      this.Invalidate();
    }
    /// <summary>
    /// release runs before the base disposal tears down the handle.
    /// </summary>
    protected override void Dispose(bool disposing) {
      TabPreview this2 = this;
      this2.release();
      base.Dispose(disposing);
    }
  }
}
