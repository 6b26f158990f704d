using System;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
    /// <summary>
    /// Program paths as the settings keep them. Some programs install each version into its own
    /// folder (…\app-1.2.3\app.exe); for the programs listed in Settings/VersionFolder.json that
    /// folder (the program's name with a version) is left out, so every version of such a program
    /// has the same path, and a path without it stays as it is.
    /// </summary>
    public static class AppPath
    {
        internal static FSharpList<string> versionDirectoryApps = FSharpList<string>.Empty;

        /// <summary>The file names (app.exe) of the programs that keep each version in its own folder.</summary>
        public static void setVersionDirectoryApps(FSharpList<string> apps)
        {
            versionDirectoryApps = apps;
        }

        internal static readonly char[] separators = { '\\', '/' };

        internal static string canonical(string path)
        {
            int nameStart = path.LastIndexOfAny(separators) + 1;
            string name = path.Substring(nameStart);
            // The separator before the version folder; -1 when the path has no parent folder.
            int folderStart = nameStart > 1 ? path.LastIndexOfAny(separators, nameStart - 2) : -1;
            string folder = folderStart >= 0 ? path.Substring(folderStart + 1, nameStart - folderStart - 2) : "";
            int dot = name.LastIndexOf('.');
            string version = "^" + Regex.Escape(dot > 0 ? name.Substring(0, dot) : name) + @"[-_ .]?v?\d[\d.]*$";
            foreach (string app in versionDirectoryApps)
            {
                // C:\x\app-1.2.3\app.exe becomes C:\x\app.exe; C:\x\app.exe stays.
                if (string.Equals(app, name, StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(folder, version, RegexOptions.IgnoreCase))
                    return path.Substring(0, folderStart + 1) + name;
            }
            return path;
        }

        public static FSharpList<string> canonicalise(FSharpList<string> paths)
        {
            return ListModule.Map(Microsoft.FSharp.Core.FuncConvert.FromFunc<string, string>(canonical), paths);
        }
    }
}
