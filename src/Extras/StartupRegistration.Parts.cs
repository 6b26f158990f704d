using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.Win32;

namespace Qualerel
{
    public static partial class StartupRegistration
    {
        /// <summary>The name of the program's shortcut and of an older Run value: the program's own name.</summary>
        internal static string entryName => typeof(StartupRegistration).Assembly.GetName().Name;

        /// <summary>The target of the shortcut file at path, read through the one link object.</summary>
        internal static string readTarget(IShellLink link, IPersistFile file, string path)
        {
            file.Load(path, 0);
            var target = new StringBuilder(32768);
            link.GetPath(target, target.Capacity, IntPtr.Zero, 0);
            return target.ToString();
        }

        /// <summary>
        /// Reads every shortcut in the folder (a missing folder has none) on an STA thread with one
        /// link object, and hands collect the ones that start exe.
        /// </summary>
        internal static T inspectShortcuts<T>(string folder, string exe, FSharpFunc<Exception, Unit> onError, FSharpFunc<IEnumerable<string>, T> collect)
        {
            string[] paths = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.lnk") : new string[0];
            return onSta(new MatchingShortcutScanner<T>(exe, onError, collect, paths));
        }

        /// <summary>Whether a value under the Run key (how older versions started the program) starts exe.</summary>
        internal static bool legacyMatches(string exe)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runKey))
                return key != null && key.GetValueNames().Any(name => registryMatches(exe, key.GetValue(name)));
        }

        /// <summary>The first free shortcut path in the folder: "name.lnk", then "name (1).lnk", "name (2).lnk" ...</summary>
        internal static string freeShortcutPath(string folder, int n)
        {
            string path = Path.Combine(folder, n == 0 ? entryName + ".lnk" : entryName + " (" + n + ").lnk");
            return File.Exists(path) ? freeShortcutPath(folder, n + 1) : path;
        }

        internal sealed partial class LegacyEntryRemover
        {
            /// <summary>Deletes the Run values that start exe; values of other programs stay.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(runKey, true))
                    if (key != null)
                        foreach (string name in key.GetValueNames())
                            if (registryMatches(exe, key.GetValue(name))) key.DeleteValue(name, false);
                return null;
            }
        }
    }
}
