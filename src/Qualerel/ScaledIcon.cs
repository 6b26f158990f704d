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
    /// <summary>
    /// The icon at size x size pixels, from the icon's image closest to it; cached per thread
    /// by icon handle and size (the cache is emptied when it reaches cacheLimit).
    /// </summary>
    public static Icon at(Icon icon, int size) {
      var c = cache.Value;
      var key = Tuple.Create(icon.Handle, size);
      if (c.TryGetValue(key, out var hit)) return hit.Item1;
      if (c.Count >= cacheLimit) clear(c);
      var scaled = new Icon(icon, size, size);
      c[key] = Tuple.Create(scaled, IntPtr.Zero);
      return scaled;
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
