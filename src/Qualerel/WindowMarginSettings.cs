/*
 * Maps a program file name to four margins (left, top, right, bottom) read from a JSON settings
 * file. getMargin fills a shared cache from loadSettings on its first call and answers later calls
 * from that cache. reload rebuilds the cache, so file edits take effect only after it runs.
 * loadSettings turns each object entry into a tuple through readMargin.
 */
namespace Qualerel
{
    public static partial class WindowMarginSettings
    {
        /// <summary>
        /// A null value is the F# None, meaning no settings have been loaded yet.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpOption<System.Collections.Generic.Dictionary<string, System.Tuple<int, int, int, int>>> marginCache = default;

        public static System.Tuple<int, int, int, int> getMargin(string exeName)
        {
            // The file is read on the first lookup and not again until reload.
            if (marginCache == null)
            {
                marginCache = Microsoft.FSharp.Core.FSharpOption<System.Collections.Generic.Dictionary<string, System.Tuple<int, int, int, int>>>.Some(loadSettings());
            }
            System.Tuple<int, int, int, int> result;
            // The dictionary ignores case, so "App.EXE" finds an "app.exe" entry.
            if (marginCache.Value.TryGetValue(exeName, out result))
            {
                return result;
            }
            // Programs without an entry get no margin.
            return new System.Tuple<int, int, int, int>(0, 0, 0, 0);
        }

        public static void reload()
        {
            // Replaces the whole cache, so entries removed from the file disappear too.
            marginCache = Microsoft.FSharp.Core.FSharpOption<System.Collections.Generic.Dictionary<string, System.Tuple<int, int, int, int>>>.Some(loadSettings());
        }

        [Microsoft.FSharp.Core.Literal]
        public const string fileName = "WindowMargin.json";

        /// <summary>
        /// Settings/WindowMargin.json: for each program file name (any case) its margins as
        /// { "left", "top", "right", "bottom" }, in that order. No file, or a broken one, gives none.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, System.Tuple<int, int, int, int>> loadSettings()
        {
            // Names differing only in case share one entry, and the later one in the file wins.
            var margins = new System.Collections.Generic.Dictionary<string, System.Tuple<int, int, int, int>>(System.StringComparer.OrdinalIgnoreCase);
            try
            {
                Microsoft.FSharp.Core.FSharpOption<Newtonsoft.Json.Linq.JObject> loaded = UserOverrides.loadObject("Settings", fileName);
                if (loaded != null)
                {
                    foreach (Newtonsoft.Json.Linq.JProperty entry in loaded.Value.Properties())
                    {
                        // Entries whose value is not an object, such as a number or array, are
                        // skipped.
                        var marginObj = entry.Value as Newtonsoft.Json.Linq.JObject;
                        if (marginObj != null)
                            margins[entry.Name] = new System.Tuple<int, int, int, int>(readMargin(marginObj, "left"), readMargin(marginObj, "top"), readMargin(marginObj, "right"), readMargin(marginObj, "bottom"));
                    }
                }
            }
            catch (System.Exception)
            {
                // Drops entries added before the failure, so a broken file yields an empty map
                // rather than a partial one.
                margins.Clear();
            }
            return margins;
        }

        internal static int readMargin(Newtonsoft.Json.Linq.JObject marginObj, string key)
        {
            Microsoft.FSharp.Core.FSharpOption<int> optionalInt32 = JObjectHelper.getIntOption(marginObj, key);
            // A None result from getIntOption becomes 0, so that side adds no margin.
            if (optionalInt32 == null)
            {
                return 0;
            }
            return optionalInt32.Value;
        }
    }
}
