/*
 * Parses the restart arguments from the command line into a (pid, ticks) pair. It also provides a
 * generic equality check that uses F# equality.
 */
using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
  public static class RestartRequest
  {
    /// Parses the (label, pid, ticks) triple. Returns None on any malformed
    /// argv.
    public static FSharpOption<Tuple<int, long>> parse(string[] args)
    {
      // Each rejection returns null, which F# reads as None.
      if (args == null) return null;
      if (args.Length != 3) return null;
      if (!string.Equals(args[0], "--watchdog-restart", StringComparison.Ordinal)) return null;
      int pid;
      long ticks;
      bool pidParsed = int.TryParse(args[1], out pid);
      bool ticksParsed = long.TryParse(args[2], out ticks);
      // Both numbers must parse and be strictly positive, e.g. ["--watchdog-restart", "1234",
      // "5000"] gives Some(1234, 5000), while a pid of "0" gives None.
      if (pidParsed && ticksParsed && pid > 0 && ticks > 0L)
        return FSharpOption<Tuple<int, long>>.Some(new Tuple<int, long>(pid, ticks));
      return null;
    }

    public static bool matches<T>(T expected, T actual)
    {
      // Uses F# generic equality, so F# records and tuples are compared by value.
      return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(expected, actual);
    }
  }
}
