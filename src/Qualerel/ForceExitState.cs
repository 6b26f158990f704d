/*
 * Holds a single process-wide flag that any code can set or read.
 */
namespace Qualerel
{
  public static class ForceExitState
  {
    public static bool isForceExiting { get; set; }
  }
}
