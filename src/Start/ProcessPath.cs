using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Qualerel
{
    /// <summary>
    /// The program path of a window's process, as `pid.processPath` reads it (auto-grouping, the
    /// saved session, the programs page). ProcessId is [windows]' type and lacks it.
    /// </summary>
    public static class ProcessPaths
    {
        [DllImport("kernel32.dll")] static extern IntPtr OpenProcess(int access, bool inherit, int pid);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)] static extern bool QueryFullProcessImageNameW(IntPtr process, int flags, StringBuilder path, ref int size);
        [DllImport("kernel32.dll")] static extern bool CloseHandle(IntPtr handle);

        extension(ProcessId pid)
        {
            /// <summary>The full image path; "" when the process cannot be asked.</summary>
            public string processPath
            {
                get
                {
                    // 0x1000: PROCESS_QUERY_LIMITED_INFORMATION, all QueryFullProcessImageNameW needs.
                    IntPtr process = OpenProcess(0x1000, false, pid.value);
                    if (process == IntPtr.Zero) return "";
                    try
                    {
                        var path = new StringBuilder(1024);
                        int size = path.Capacity;
                        return QueryFullProcessImageNameW(process, 0, path, ref size) ? path.ToString(0, size) : "";
                    }
                    finally
                    {
                        CloseHandle(process);
                    }
                }
            }
        }
    }
}
