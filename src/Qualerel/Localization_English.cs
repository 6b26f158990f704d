using System.Collections.Generic;


namespace Qualerel
{
  public static class Localization_English
  {
    public static IDictionary<string,string> strings
    {
      // Each read passes straight through to ResourceStrings.StringTable, the fullest table;
      // nothing is cached here.
      get { return EventBindings.ResourceStrings.StringTable; }
    }
  }
}
