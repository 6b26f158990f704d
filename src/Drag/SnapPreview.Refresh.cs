using System;
using Microsoft.FSharp.Core;
using static EventBindings.SnapPreviewHelpers;

namespace Qualerel
{
    public partial class SnapPreview
    {
        /// <summary>
        /// Advances the running move (easing out over its duration) and shows where it is; a move
        /// that collapsed the preview hides it when it ends. force places the preview again where
        /// it is drawn, moving or not. The clock starts once the preview is on screen.
        /// </summary>
        internal void RefreshPreview(bool force)
        {
            if (closing) return;
            if (motion != null)
            {
                if (Visible && !animationClock.IsRunning)
                {
                    animationClock.Start();
                    OptionModule.Iterate(StartTimerAlternate.Instance, animationTimer);
                }
                Rect from = motion.Value.Item1, to = motion.Value.Item2;
                double duration = motion.Value.Item3;
                double t = duration <= 0 ? 1.0 : Math.Min(1.0, animationClock.ElapsedMilliseconds / duration);
                double e = 1 - Math.Pow(1 - t, 3);
                Func<int, int, int> at = (a, b) => a + (int)Math.Round((b - a) * e);
                drawBounds = FSharpOption<Rect>.Some(new Rect(new Pt(at(from.pos.x, to.pos.x), at(from.pos.y, to.pos.y)), new Sz(at(from.size.w, to.size.w), at(from.size.h, to.size.h))));
                if (t >= 1)
                {
                    motion = null;
                    animationClock.Stop();
                    OptionModule.Iterate(StopTimerQuinary.Instance, animationTimer);
                    if (shownBounds == null)
                    {
                        HideImmediately();
                        return;
                    }
                }
                force = true;
            }
            if (force && drawBounds != null)
            {
                Rect r = drawBounds.Value;
                ShowRectangle(new Rect(r.pos, new Sz(Math.Max(1, r.size.w), Math.Max(1, r.size.h))));
            }
        }
    }
}
