using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq.RuntimeHelpers;

namespace Qualerel {
  public static partial class SavedSession {

    // Every saved tab with an identity that is not yet resolved and that
    // sts does not rule out, as (identity, (group index, tab index, tab)).
    internal static IEnumerable<Tuple<String, Tuple<Int32, Int32, SavedTabState.SavedTab>>>
        SavedTabSequence(DateTime now, Double seedMaxAgeDays, Double closedTabMaxAgeDays,
                         FSharpList<SavedGroup> groups, Dictionary<Tuple<Int32, Int32>, IntPtr> resolved) {
      // Inclusive range, so no groups or an empty group yields nothing.
      foreach (var groupIndex in Operators.OperatorIntrinsics.RangeInt32(0, 1, groups.Length - 1)) {
        var group = groups[groupIndex];
        foreach (var i in Operators.OperatorIntrinsics.RangeInt32(0, 1, group.tabs.Length - 1)) {
          var st = group.tabs[i];
          // Tabs without an identity are skipped.
          var id = identityOf(st);
          // The key is the same (group index, tab index) pair that is yielded. sts is only called
          // for unresolved tabs.
          if (id != null && !resolved.ContainsKey(Tuple.Create(groupIndex, i)) &&
              !sts(now, seedMaxAgeDays, closedTabMaxAgeDays, groups, groupIndex, id.Value, st))
            yield return Tuple.Create(id.Value, Tuple.Create(groupIndex, i, st));
        }
      }
    }
  }
}
