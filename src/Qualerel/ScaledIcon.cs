using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security;
using System.Threading;

namespace Qualerel {
  public static class ScaledIcon {

    internal const int cacheLimit = 128;

    internal static readonly ThreadLocal<Dictionary<Tuple<IntPtr, int>, Tuple<Icon, IntPtr>>> cache =
      new ThreadLocal<Dictionary<Tuple<IntPtr, int>, Tuple<Icon, IntPtr>>>(() => new Dictionary<Tuple<IntPtr, int>, Tuple<Icon, IntPtr>>());

    /// <summary>
    /// Destroys the native handle of every cached scaled icon and empties the cache.
    /// </summary>
    internal static void clear(Dictionary<Tuple<IntPtr, int>, Tuple<Icon, IntPtr>> c) {
      foreach (KeyValuePair<Tuple<IntPtr, int>, Tuple<Icon, IntPtr>> kvp in c) {
        Tuple<Icon, IntPtr> tuple = kvp.Value;
        DpiNative.DestroyScaledIcon(tuple.Item2);
      }

      // The dictionary is cleared after the loop, since removing entries while enumerating it
      // would throw.
      c.Clear();
    }
    public static void invalidate() {
      try {
        // Only the calling thread's cache is emptied, and icons cached by other threads stay.
        // Failures are swallowed.
        clear(cache.Value);
      }
      catch (Exception ex) { }
    }
  } // module ScaledIcon
} // ns Qualerel
