/*
 * Holds the top-edge guard's showBand setting, fixed at false and never changed.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class TopEdgeGuardOptions
  {
    public static bool showBand
    {
      [DebuggerNonUserCode]
      get
      {
        return false;
      }
    }
  }
}
