using System;
using System.Collections;

namespace Qualerel
{
    public static partial class TabGlassWay
    {
        public partial class Start
        {
            /// <summary>The host is up: its start succeeded.</summary>
            public bool IsStarted => IsReady;
        }

        public sealed partial class Conditions
        {
            public bool Equals(Conditions obj, IEqualityComparer comp) => Equals(obj);
        }
    }

    public static partial class TabGlassBackdrops
    {
        /// <summary>Whether the window is one of the glass backdrops.</summary>
        public static bool isBackdrop(IntPtr hwnd) => windows.ContainsKey(hwnd);
    }
}
