/*
 * Holds a static class that exposes a parameterless install entry point.
 */
namespace Qualerel
{
  public static class SettingsBenchmark
  {
    public static void install()
    {

    }
  }
}
