/*
 * Chooses a singular or plural format key by count, and joins a caption to size text.
 */
namespace Qualerel {
public static class TabGroupHeader
{
  public static string formatKey(int count)
  {
    // Only exactly 1 is singular; 0 and negatives take plural.
    if (count == 1) { return "TabGroupSizeSingularFormat"; }
    else { return "TabGroupSizePluralFormat"; }
  }

  public static string append(string caption, string size)
  {
    return ((caption + " : ") + size);
  }
}
}
