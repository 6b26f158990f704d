using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Qualerel
{
    /// <summary>What a tab shows of its window: its title and its small icon.</summary>
    public partial class Window
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int max);
        [DllImport("user32.dll")] private static extern int GetWindowTextLength(IntPtr hwnd);

        public string text
        {
            get
            {
                var sb = new StringBuilder(GetWindowTextLength(hwnd) + 1);
                GetWindowText(hwnd, sb, sb.Capacity);
                return sb.ToString();
            }
        }

        /// <summary>The window's small icon (WM_GETICON ICON_SMALL2, else its class's small icon), else its big one.</summary>
        public Icon iconSmall
        {
            get
            {
                IntPtr icon;
                if (SendMessageTimeout(hwnd, 0x007F, new IntPtr(2), IntPtr.Zero, 0x0002, 100, out icon) == IntPtr.Zero || icon == IntPtr.Zero)
                    icon = GetClassLongPtr(hwnd, -34);
                return icon == IntPtr.Zero ? iconBig : Icon.FromHandle(icon);
            }
        }
    }
}
