using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using UIAuto = System.Windows.Automation;

namespace Qualerel {
  /// <summary>
  /// Reads each taskbar's buttons through UI Automation, using cached properties only.
  /// </summary>
  public static partial class TaskbarAppId {
    // The cached AutomationId and Name of each button in the collection.
    internal static IEnumerable<Tuple<String, String>> ButtonInfoSequence(UIAuto.AutomationElementCollection buttons) {
      // Inclusive range from 0 to Count-1, so an empty collection yields nothing.
      foreach (var i in Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, buttons.Count - 1)) {
        // Cached values exist only because FindAll ran under an active cache request.
        var info = buttons[i].Cached;
        yield return Tuple.Create(info.AutomationId, info.Name);
      }
    }

    // For every taskbar window, the (AutomationId, Name) pairs of the
    // descendants matching the condition, read under the given cache request.
    internal static IEnumerable<FSharpList<Tuple<String, String>>> ButtonPropertyReader(
        FSharpList<IntPtr> trays, UIAuto.CacheRequest request, UIAuto.PropertyCondition condition) {
      foreach (var t in trays) {
        var tray = UIAuto.AutomationElement.FromHandle(t);
        // FindAll must run while the request is active, or the cached properties are not fetched.
        using (request.Activate()) {
          var buttons = tray.FindAll(UIAuto.TreeScope.Descendants, condition);
          // Builds the list before yielding, so each tray gives one finished list, empty when
          // nothing matches.
          yield return SeqModule.ToList(ButtonInfoSequence(buttons));
        }
      }
    }
  }
}
