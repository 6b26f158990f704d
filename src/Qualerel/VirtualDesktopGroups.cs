using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel {
  public static partial class VirtualDesktopGroups {

    // For each strip in the order: (strip, previous neighbour, next neighbour),
    // with IntPtr.Zero where a side is left out. The first strip in the list
    // has no previous side, side strips keep both, member strips no next side;
    // any other strip yields nothing.
    internal static IEnumerable<Tuple<IntPtr, IntPtr, IntPtr>> StripNeighborSequence(
        FSharpList<IntPtr> strips, IntPtr[] order, FSharpSet<IntPtr> sideStrips,
        FSharpSet<IntPtr> memberSet) {
      // Inclusive range, so an empty order yields nothing.
      foreach (var i in Operators.OperatorIntrinsics.RangeInt32(0, 1, order.Length - 1)) {
        var n = order[i];
        // IntPtr.Zero marks a missing neighbour at either end, e.g. order [a, b, c] with b a side
        // strip gives (b, a, c).
        var prev = i > 0 ? order[i - 1] : IntPtr.Zero;
        var next = i + 1 < order.Length ? order[i + 1] : IntPtr.Zero;
        // An empty strips list gives None, which never equals Some(n). The first strip wins over
        // both sets.
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(FSharpOption<IntPtr>.Some(n), ListModule.TryHead(strips)))
          yield return Tuple.Create(n, IntPtr.Zero, next);
        else if (sideStrips.Contains(n)) yield return Tuple.Create(n, prev, next);
        else if (memberSet.Contains(n)) yield return Tuple.Create(n, prev, IntPtr.Zero);
      }
    }
  }
}
