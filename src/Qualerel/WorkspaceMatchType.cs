/*
 * Exposes every workspace title match type and a localized caption for each.
 */
namespace Qualerel
{
    public static class WorkspaceMatchType
    {
        public static Microsoft.FSharp.Collections.FSharpList<WorkspaceWindowTitleMatchType> all => EventBindings.WorkspaceMatchTypeValues.allMatchTypes;
        /// <summary>
        /// The lookup key is "MatchType" followed by the value's name.
        /// </summary>
        public static string caption(WorkspaceWindowTitleMatchType t) => Localization.getString($"MatchType{t}");
    }
}
