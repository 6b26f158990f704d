/*
 * Lists the registered window-title match types and fetches a localized caption for each one.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
    public static class WorkspaceMatchType
    { 
        public static FSharpList<WorkspaceWindowTitleMatchType> all
        {
            get { return EventBindings.MatchTypeRegistry.allMatchTypes; }
        }

        public static string caption(WorkspaceWindowTitleMatchType t)
        {
            // The resource key is "MatchType" followed by the value's ToString text.
            return (Localization.getString("MatchType" + t.ToString()));
        }
    }
}
