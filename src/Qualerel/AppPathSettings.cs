/*
 * Reads a settings JSON object through UserOverrides.loadObject, turns each property's value into
 * a string in an F# list, and load hands that list to AppPath.setVersionDirectoryApps.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class AppPathSettings
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [Literal]
        public const string fileName = "VersionFolder.json";

        internal static FSharpList<string> read()
        {
            FSharpList<string> result;
            // Any exception while loading or converting is caught, so read itself returns an empty
            // list instead of throwing.
            try
            {
                FSharpOption<Newtonsoft.Json.Linq.JObject> _arg1 = UserOverrides.loadObject("Settings", fileName);
                
                if (_arg1 != null)
                {
                    FSharpOption<Newtonsoft.Json.Linq.JObject> _arg2 = _arg1;
                    Newtonsoft.Json.Linq.JObject obj = _arg2.Value;
                    // Property names are dropped and values keep the object's order, so
                    // {"a":"x","b":"y"} gives ["x"; "y"]; ToList runs the query here, inside the
                    // try.
                    result = SeqModule.ToList((from _arg3 in obj.Properties()
                                               select _arg3.Value.Value<string>()));
                }
                else
                {
                    result = ListModule.Empty<string>();
                }
            }
            catch (Exception)
            {
                result = ListModule.Empty<string>();
            }
            return result;
        }

        public static void load()
        {
            FSharpList<string> listApps = read();
            AppPath.setVersionDirectoryApps(listApps);
        }
    }

}
