using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>WINEVENTPROC: idObject and idChild are LONGs, widened here to IntPtr.</summary>
    public delegate void WinEventProc(IntPtr hook, int eventType, IntPtr hwnd, IntPtr objectId, IntPtr childId, int threadId, int time);

    /// <summary>
    /// WinEvent hooks. An out-of-context hook (flags 0) calls its procedure on the thread that set
    /// it, from that thread's message loop.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class WinEventNative
    {
        [DllImport("user32.dll")] public static extern IntPtr SetWinEventHook(int eventMin, int eventMax, IntPtr module, WinEventProc proc, int processId, int threadId, int flags);
        [DllImport("user32.dll")] public static extern bool UnhookWinEvent(IntPtr hook);
    }
}
