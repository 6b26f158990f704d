namespace Qualerel
{
  public static class Localization
  {
    /// <summary>The text for key from the English table; a key the table lacks is shown as itself.</summary>
    public static string getString(string key) => Localization_English.strings.TryGetValue(key, out var text) ? text : key;
  }
}
