using System;
using System.IO;
using Microsoft.FSharp.Core;

namespace Shell32
{
    /// <summary>A folder shown by a shell window: files dropped on it are copied or moved into it.</summary>
    public sealed class ShellFolder
    {
        public string path { get; }

        public ShellFolder(string path)
        {
            this.path = path;
        }

        public void CopyHere(object item, object options) => copy((string)item, Path.Combine(path, Path.GetFileName((string)item)));

        public void MoveHere(object item, object options)
        {
            string source = (string)item, target = Path.Combine(path, Path.GetFileName(source));
            if (Directory.Exists(source))
                Directory.Move(source, target);
            else
                File.Move(source, target);
        }

        private static void copy(string source, string target)
        {
            if (!Directory.Exists(source))
            {
                File.Copy(source, target);
                return;
            }
            Directory.CreateDirectory(target);
            foreach (string entry in Directory.GetFileSystemEntries(source))
                copy(entry, Path.Combine(target, Path.GetFileName(entry)));
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Shell
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hwnd, System.Text.StringBuilder name, int size);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, System.Text.StringBuilder text, int size);

        /// <summary>
        /// The folder a shell window shows: the desktop's for the desktop window, and for an
        /// Explorer window the folder its title names (Explorer set to show the full path there).
        /// </summary>
        public static FSharpOption<ShellFolder> getShellFolder(IntPtr hwnd)
        {
            var name = new System.Text.StringBuilder(256);
            GetClassName(hwnd, name, name.Capacity);
            string cls = name.ToString();
            if (cls == "Progman" || cls == "WorkerW")
                return FSharpOption<ShellFolder>.Some(new ShellFolder(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)));
            var title = new System.Text.StringBuilder(1024);
            GetWindowText(hwnd, title, title.Capacity);
            string folder = title.ToString();
            return (cls == "CabinetWClass" || cls == "ExploreWClass") && Path.IsPathRooted(folder) && Directory.Exists(folder)
                ? FSharpOption<ShellFolder>.Some(new ShellFolder(folder))
                : null;
        }
    }
}

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ParentProcess
    {
        /// <summary>Set when the user brought the crash about on purpose: the watchdog then restarts nothing.</summary>
        public static bool isUserCrash;
    }
}
