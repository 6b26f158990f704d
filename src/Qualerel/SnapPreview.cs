/*
 * A borderless, semi-transparent form that does not take focus when shown and marks where a window
 * would snap, animating between rectangles. UpdateBounds is the entry point: it sets up the timers
 * once, records the style and anchor windows, and, when the requested bounds change, starts an
 * animation toward them, shrinks toward a centered rectangle, or hides. shownBounds, drawBounds,
 * displayedBounds and motion hold the requested, animation-start, last-applied and in-flight
 * rectangles. The timers and SetGlassMode drive redraws. Switching glass mode recreates the handle
 * so that CreateParams and OnHandleCreated run again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Qualerel.TabGlassHost;

namespace Qualerel
{
    [Serializable]
    public partial class SnapPreview : Form
    {
        /// <summary>
        /// Guards the one-time setup in Configure; the timers are only Some once it has run.
        /// </summary>
        internal bool configured;
        /// <summary>
        /// Last bounds passed to UpdateBounds, compared on each call to detect a change.
        /// </summary>
        internal FSharpOption<Rect> shownBounds;
        /// <summary>
        /// Start rectangle of the latest animation; while it is Some, UpdateBounds starts the 50 ms
        /// refresh timer.
        /// </summary>
        internal FSharpOption<Rect> drawBounds;
        /// <summary>
        /// Rectangle last pushed to the window by ShowRectangle; cleared whenever the window is
        /// hidden or glass mode changes, so the next show reapplies it.
        /// </summary>
        internal FSharpOption<Rect> displayedBounds;
        internal IntPtr insertAfter;
        internal FSharpList<IntPtr> anchors;
        internal bool darkStyle;
        internal bool glassMode;
        /// <summary>
        /// Set only in OnHandleCreated, and true only when both native glass calls succeed on the
        /// current handle.
        /// </summary>
        internal bool nativeGlassReady;
        internal bool failed;
        internal bool closing;
        internal FSharpOption<PreviewSurface> surface;
        internal FSharpOption<Timer> timer;
        internal FSharpOption<Timer> animationTimer;
        /// <summary>
        /// Start rectangle, target rectangle and duration recorded by the latest AnimateTo.
        /// </summary>
        internal FSharpOption<Tuple<Rect, Rect, double>> motion;
        internal System.Diagnostics.Stopwatch animationClock;
        internal System.Diagnostics.Stopwatch pending;

        internal void ReleaseSurface()
        {
            // The field is cleared before disposing, so a call made while disposal runs sees None
            // and the surface is not disposed twice.
            var old = surface;
            surface = null;
            if (old != null)
            {
                old.Value.Dispose();
            }
        }

        /// <summary>
        /// Idempotent. It creates a 50 ms timer that calls RefreshPreview(true) and a 16 ms timer
        /// that calls RefreshPreview(false), but neither timer is started here.
        /// </summary>
        internal void Configure()
        {
            if (!configured)
            {
                configured = true;
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                AutoScaleMode = AutoScaleMode.None;
                ShowInTaskbar = false;
                BackColor = Color.FromArgb(85, 85, 85);
                Opacity = 0.67;
                var previewTimer = new Timer();
                previewTimer.Interval = 50;
                previewTimer.Tick += delegate(Object _sender, EventArgs _args) { RefreshPreview(true); };
                timer = FSharpOption<Timer>.Some(previewTimer);
                var frameTimer = new Timer();
                frameTimer.Interval = 16;
                frameTimer.Tick += delegate(Object _sender, EventArgs _args) { RefreshPreview(false); };
                animationTimer = FSharpOption<Timer>.Some(frameTimer);
            }
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. Otherwise it hides the form, stops the
        /// animation and drops the surface before flipping the flag. Opacity becomes 1.0 in glass
        /// mode and 0.67 otherwise. A live handle is recreated because the glass style bit in
        /// CreateParams is read only at handle creation.
        /// </summary>
        internal void SetGlassMode(bool value)
        {
            if (value != glassMode)
            {
                Hide();
                if (animationTimer != null)
                {
                    animationTimer.Value.Stop();
                }
                animationClock.Stop();
                ReleaseSurface();
                glassMode = value;
                displayedBounds = null;
                Opacity = value ? 1.0 : 0.67;
                if (IsHandleCreated)
                {
                    RecreateHandle();
                }
            }
        }

        /// <summary>
        /// Sets two DWM window attributes from the current darkStyle. Any exception is discarded
        /// and the method returns normally.
        /// </summary>
        internal void ApplyFrame()
        {
            try
            {
                int black = 2;
                int hr = DwmApi.DwmSetWindowAttribute(Handle, 33, ref black, 4);
                int color = darkStyle ? 0x363636 : 0xb8b8b8;
                hr = DwmApi.DwmSetWindowAttribute(Handle, 34, ref color, 4);
            }
            catch (System.Exception)
            {
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (configured)
            {
                ApplyFrame();
                // Reset first so that a value from a previous handle never carries over; it stays
                // false outside glass mode or on failure.
                nativeGlassReady = false;
                if (glassMode)
                {
                    try
                    {
                        var enable = 1;
                        // Needs a non-negative result from DwmSetWindowAttribute and a true result
                        // from SetLayeredWindowAttributes; the second call is skipped if the first
                        // fails.
                        nativeGlassReady = DwmApi.DwmSetWindowAttribute(Handle, 17, ref enable, 4) >= 0
                            && NativeWindowApi.SetLayeredWindowAttributes(Handle, 0, 255, 2);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The surface is released with each handle, so the next handle starts without one.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ReleaseSurface();
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// In glass mode no background is painted at all.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            if (!glassMode)
            {
                base.OnPaintBackground(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Set even when disposing is false.
            closing = true;
            if (disposing)
            {
                if (timer != null)
                {
                    timer.Value.Stop();
                    timer.Value.Dispose();
                }
                timer = null;
                if (animationTimer != null)
                {
                    animationTimer.Value.Stop();
                    animationTimer.Value.Dispose();
                }
                animationTimer = null;
                animationClock.Reset();
                motion = null;
                try { Hide(); }
                catch (System.Exception)
                {
                }
                ReleaseSurface();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Showing the form does not activate it, so focus stays where it was.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                // Extended styles are fixed flags, plus one more only in glass mode; changing
                // glassMode has no effect until the handle is recreated.
                cp.ExStyle = cp.ExStyle | 0x08000000 | 0x80 | 0x20 | 0x08 | 0x00080000;
                if (glassMode)
                {
                    cp.ExStyle = cp.ExStyle | 0x00200000;
                }
                return cp;
            }
        }

        internal void ShowRectangle(Rect r)
        {
            // When first shown, the form's Bounds are set directly and displayedBounds is cleared,
            // so the SetWindowPos below still runs once for the new handle state.
            if (!Visible)
            {
                Bounds = new Rectangle(r.Position.X, r.Position.Y, r.Size.Width, r.Size.Height);
                Show();
                displayedBounds = null;
            }
            var input = displayedBounds;
            var input2 = FSharpOption<Rect>.Some(r);
            // F# structural equality on the options: a repeat call with the same rectangle skips
            // SetWindowPos.
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Rect>>(input, input2))
            {
                var ok = NativeWindowApi.SetWindowPos(Handle, IntPtr.Zero, r.Position.X, r.Position.Y, r.Size.Width, r.Size.Height, 0x04 | 0x10);
                displayedBounds = FSharpOption<Rect>.Some(r);
            }
        }

        /// <summary>
        /// Clears every bounds field and the motion, then stops both timers and hides. Each step is
        /// wrapped in its own try, so a failure in one does not stop the others.
        /// </summary>
        public void HideImmediately()
        {
            shownBounds = null;
            drawBounds = null;
            displayedBounds = null;
            motion = null;
            animationClock.Reset();
            try
            {
                if (timer != null)
                {
                    timer.Value.Stop();
                }
            }
            catch (System.Exception)
            {
            }
            try
            {
                if (animationTimer != null)
                {
                    animationTimer.Value.Stop();
                }
            }
            catch (System.Exception)
            {
            }
            try { Hide(); }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The clock and frame timer start only when the form is visible; otherwise the motion is
        /// recorded with a reset clock.
        /// </summary>
        internal void AnimateTo(Rect start, Rect target, double duration)
        {
            drawBounds = FSharpOption<Rect>.Some(start);
            motion = FSharpOption<Tuple<Rect, Rect, double>>.Some(new Tuple<Rect, Rect, double>(start, target, duration));
            animationClock.Reset();
            if (Visible)
            {
                animationClock.Start();
                if (animationTimer != null)
                {
                    animationTimer.Value.Start();
                }
            }
        }

        /// <summary>
        /// Any exception anywhere in the update falls through to HideImmediately.
        /// </summary>
        public void UpdateBounds(FSharpOption<Rect> bounds, bool dark, FSharpList<IntPtr> windows, [OptionalArgument] FSharpOption<Rect> startBounds)
        {
            try
            {
                Configure();
                anchors = windows;
                var styleChanged = !(dark == darkStyle);
                darkStyle = dark;
                BackColor = dark ? Color.FromArgb(85, 85, 85) : Color.FromArgb(243, 243, 243);
                // Without a handle, the frame is applied later by OnHandleCreated.
                if (styleChanged && IsHandleCreated)
                {
                    ApplyFrame();
                }
                var input6 = shownBounds;
                if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Rect>>(bounds, input6))
                {
                    shownBounds = bounds;
                    // A rectangle with zero or negative width or height counts as None; for
                    // example, a width of 0 takes the else branch below.
                    var previewBounds = bounds != null && bounds.Value.Size.Width > 0 && bounds.Value.Size.Height > 0 ? bounds : null;
                    if (previewBounds != null)
                    {
                        Rect target = previewBounds.Value;
                        // The animation starts from what is on screen if known, then from the last
                        // animation start, then from a positive startBounds, and otherwise from
                        // SnapGeometry.previewCentered applied to the target.
                        var current = displayedBounds != null ? displayedBounds : drawBounds;
                        if (current == null && startBounds != null && startBounds.Value.Size.Width > 0 && startBounds.Value.Size.Height > 0)
                        {
                            current = startBounds;
                        }
                        Rect start;
                        if (current != null)
                        {
                            start = current.Value;
                        }
                        else
                        {
                            var targetBox = ToBoundsTuple(target);
                            var centered = SnapGeometry.previewCentered(0.0, targetBox.Item1, targetBox.Item2, targetBox.Item3, targetBox.Item4);
                            start = ToRect(centered.Item1, centered.Item2, centered.Item3, centered.Item4);
                        }
                        AnimateTo(start, target, 300);
                    }
                    else
                    {
                        // Clearing this makes a repeat call with the same degenerate bounds count
                        // as a change again.
                        shownBounds = null;
                        var _unittoOption = displayedBounds;
                        // A visible preview shrinks over 100 toward previewCentered of its own
                        // rectangle; with nothing displayed it hides at once.
                        if (_unittoOption != null)
                        {
                            Rect bounds2 = _unittoOption.Value;
                            var box2 = ToBoundsTuple(bounds2);
                            var centered = SnapGeometry.previewCentered(0.0, box2.Item1, box2.Item2, box2.Item3, box2.Item4);
                            AnimateTo(bounds2, ToRect(centered.Item1, centered.Item2, centered.Item3, centered.Item4), 100);
                        }
                        else
                        {
                            HideImmediately();
                        }
                    }
                }
                // Runs on every call, even when the bounds did not change; the refresh timer
                // starts only while drawBounds is Some, so it stays stopped after HideImmediately.
                RefreshPreview(true);
                if (drawBounds != null)
                {
                    if (timer != null)
                    {
                        timer.Value.Start();
                    }
                }
            }
            catch (System.Exception)
            {
                HideImmediately();
            }
        }

        /// <summary>
        /// Converts between Rect and its x, y, width and height, in the argument order that
        /// SnapGeometry.previewCentered takes.
        /// </summary>
        internal Tuple<Int32, Int32, Int32, Int32> ToBoundsTuple(Rect r)
        {
            return new Tuple<int, int, int, int>(r.Position.X, r.Position.Y, r.Size.Width, r.Size.Height);
        }

        internal Rect ToRect(Int32 x, Int32 y, Int32 width, Int32 height)
        {
            return new Rect(new PixelPoint(x, y), new PixelSize(width, height));
        }
    }
}
