/*
 * Stateless boolean rules for trace decisions; each depends only on its arguments.
 */
using System.Collections.Generic;

namespace Qualerel
{
    public static class VirtualDesktopTracePolicy
    {
        public static bool switchWindow<T>(T now, T until)
        {
            // Strict comparison: when now equals until, the window counts as closed.
            return Comparer<T>.Default.Compare(now, until) < 0;
        }

        public static bool writePeriodic(bool changed, bool active)
        {
            return changed || active;
        }

        public static bool keepCloak(bool grouped, bool strip, bool active)
        {
            return grouped || strip || active;
        }

        public static bool rotate(long length)
        {
            // Strictly greater: a length exactly at the limit does not rotate.
            return length > 20971520L;
        }
    }
}
