/*
 * Starts each preview with its own stopped Stopwatch as its animation clock.
 */
using System.Diagnostics;

namespace Qualerel
{
    public partial class SnapPreview
    {
        public SnapPreview()
        {
            animationClock = new Stopwatch();
        }
    }
}
