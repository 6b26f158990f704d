using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Where the window stands among the virtual desktops.</summary>
    public partial class Window
    {
        /// <summary>The result of asking for the window's desktop, with the id it gave.</summary>
        public Tuple<int, Guid> virtualDesktopIdWithHr
        {
            get
            {
                Guid id;
                int hr = DesktopProbe.TryGetWindowDesktopId(hwnd, out id);
                return Tuple.Create(hr, id);
            }
        }

        /// <summary>The window's desktop, when the read succeeded and named one.</summary>
        public FSharpOption<Guid> desktopIdOrNone
        {
            get
            {
                Tuple<int, Guid> read = virtualDesktopIdWithHr;
                return read.Item1 == 0 && read.Item2 != Guid.Empty ? FSharpOption<Guid>.Some(read.Item2) : null;
            }
        }

        public FSharpOption<bool> onCurrentVirtualDesktopOrNone
        {
            get
            {
                bool onCurrent;
                return DesktopProbe.TryIsWindowOnCurrentVirtualDesktop(hwnd, out onCurrent) == 0 ? FSharpOption<bool>.Some(onCurrent) : null;
            }
        }

        public VirtualDesktopGroups.Presence desktopPresence =>
            VirtualDesktopGroups.presence(onCurrentVirtualDesktopOrNone, cloakedValue);
    }
}
