/*
 * Tracing entry points whose bodies do nothing, so the supplied message functions are never
 * invoked and cost callers no formatting work.
 */
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static class VirtualDesktopTrace
    {
        public static void log(FSharpFunc<Unit, string> _f)
        {
        }

        public static void noticeSwitch()
        {
        }

        public static bool inSwitchWindow()
        {
            // Constant answer, so callers never see a switch window as open.
            return false;
        }

        public static void handover(FSharpFunc<Unit, string> _f)
        {
        }

        public static void periodic<T>(T changed, FSharpFunc<Unit, string> f)
        {
        }
    }
}
