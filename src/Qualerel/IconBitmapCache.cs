/*
 * Caches rendered icon images per thread, keyed by icon handle, pixel size and scale, and calls
 * the render function only on a miss.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Qualerel.Native;
using static Qualerel.Win32;

namespace Qualerel {
public static class IconBitmapCache {
  internal static System.Threading.ThreadLocal<System.Collections.Generic.Dictionary<Tuple<IntPtr, int, int, double>, Img>> images { get; } = new System.Threading.ThreadLocal<System.Collections.Generic.Dictionary<Tuple<IntPtr, int, int, double>, Img>>(()=>new System.Collections.Generic.Dictionary<Tuple<IntPtr, int, int, double>, Img>());
  public static void clear() {
    var r = images.Value;
    foreach (var v in r.Values) v.bitmap.Dispose();
    r.Clear();
  }
  public static Img GetOrRender(Icon icon, Size size, double scale, FSharpFunc<Unit, Img> render) {
    IntPtr handle;
    // If reading the handle throws, the icon is keyed under a zero handle, so all such icons with
    // the same size and scale share one entry.
    try { handle = icon.Handle; } catch (Exception) { handle = IntPtr.Zero; }
    var key = new Tuple<IntPtr, int, int, double>(handle, size.width, size.height, scale);
    var cache = images.Value;
    if (cache.TryGetValue(key, out Img img)) return img;
    img = render.Invoke(null);
    // When the cache reaches 128 entries, it is cleared and every cached bitmap disposed before
    // the new image is added.
    if (cache.Count >= 128) clear();
    cache.Add(key, img);
    return img;
  }
}}
