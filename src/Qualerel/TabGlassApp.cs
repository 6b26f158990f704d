/*
 * Lazy sequences nested in four static classes, each reading its source only when it is
 * enumerated. One walks the monitors reported by a desktop wallpaper interface. For each usable
 * monitor it yields the bounds, the wallpaper path and that file's last write time, and it records
 * geometry failures in a reference cell the caller supplies and reads afterwards. Another splits
 * an array of per-row lists into bands of a fixed step and folds each band's rows together with
 * RunIntersector. The remaining two yield evenly spaced row offsets and the names of JSON
 * properties whose value is not false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Qualerel
{
  public static class TabGlass
  {
    internal sealed class WallpaperMonitorSequence : IEnumerable<WallpaperMonitor>
    {
      private readonly TabGlassNative.IDesktopWallpaper wallpaper;
      /// <summary>
      /// count.contents is read at every loop test rather than copied, so a value stored in the
      /// cell before enumeration starts is the one used.
      /// </summary>
      private readonly FSharpRef<uint> count;
      private readonly FSharpRef<bool> geometryFailed;

      public WallpaperMonitorSequence(TabGlassNative.IDesktopWallpaper wallpaper, FSharpRef<uint> count, FSharpRef<bool> geometryFailed)
      {
        this.wallpaper = wallpaper;
        this.count = count;
        this.geometryFailed = geometryFailed;
      }

      public IEnumerator<WallpaperMonitor> GetEnumerator()
      {
        for (uint index = 0U; index < count.contents; ++index)
        {
          IntPtr pathPtr = IntPtr.Zero;
          int pathResult = wallpaper.GetMonitorDevicePathAt(index, ref pathPtr);
          string monitorId = TabGlassNative.takeString(pathPtr);
          TabGlassNative.WallRect rect = default(TabGlassNative.WallRect);
          // A negative result from either query, or an empty device path, sets geometryFailed and
          // skips that monitor without yielding it.
          if (pathResult < 0 || monitorId == "" || wallpaper.GetMonitorRECT(monitorId, ref rect) < 0)
          {
            geometryFailed.contents = true;
            continue;
          }
          // Monitors with zero or negative width or height are skipped silently, and
          // geometryFailed is left unchanged.
          if (rect.right > rect.left && rect.bottom > rect.top)
          {
            IntPtr wallPtr = IntPtr.Zero;
            int wallResult = wallpaper.GetWallpaper(monitorId, ref wallPtr);
            string wallPath = TabGlassNative.takeString(wallPtr);
            // A failed GetWallpaper call gives None (null), while a successful one keeps the
            // string even when it is empty.
            FSharpOption<string> wallpaperPath = wallResult >= 0 ? FSharpOption<string>.Some(wallPath) : null;
            DateTime lastWrite;
            try
            {
              // A missing or empty path, or any exception while reading the timestamp, falls back
              // to DateTime.MinValue.
              if (wallpaperPath != null && wallpaperPath.Value != "")
                lastWrite = File.GetLastWriteTimeUtc(wallpaperPath.Value);
              else
                lastWrite = DateTime.MinValue;
            }
            catch (Exception)
            {
              lastWrite = DateTime.MinValue;
            }
            yield return new WallpaperMonitor(Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom), wallpaperPath, lastWrite);
          }
        }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }

  public static partial class TabGlassMath
  {
    internal sealed class BandSequence : IEnumerable<Tuple<int, int, FSharpList<Tuple<int, int>>>>
    {
      private readonly FSharpList<Tuple<int, int>>[] rows;
      private readonly int step;

      public BandSequence(FSharpList<Tuple<int, int>>[] rows, int step)
      {
        this.rows = rows;
        this.step = step;
      }

      public IEnumerator<Tuple<int, int, FSharpList<Tuple<int, int>>>> GetEnumerator()
      {
        // Band starts run from 0 in steps of step. For example, 5 rows with step 2 give starts 0,
        // 2 and 4 and bands [0,2), [2,4) and [4,5), and an empty array yields no bands.
        foreach (int start in Operators.OperatorIntrinsics.RangeInt32(0, step, rows.Length - 1))
        {
          int end = Math.Min(rows.Length, start + step);
          FSharpList<int> rest = SeqModule.ToList<int>(Operators.OperatorIntrinsics.RangeInt32(start + 1, 1, end - 1));
          // The fold starts from the band's first row and combines each later row with
          // RunIntersector. A one-row band has an empty rest, so it returns that row unchanged.
          yield return new Tuple<int, int, FSharpList<Tuple<int, int>>>(start, end, ListModule.Fold<int, FSharpList<Tuple<int, int>>>(new RunIntersector(rows), rows[start], rest));
        }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }

  public static partial class TabEdgeLayout
  {
    internal sealed class RowOffsetSequence : IEnumerable<int>
    {
      private readonly TabEdgeLayout.Rows rows;
      private readonly int count;

      public RowOffsetSequence(TabEdgeLayout.Rows rows, int count)
      {
        this.rows = rows;
        this.count = count;
      }

      public IEnumerator<int> GetEnumerator()
      {
        // rows.pitch is read on each step. For example, count 3 with pitch 20 yields 0, 20 and 40,
        // and a count of zero or less yields nothing.
        for (int index = 0; index < count; ++index)
          yield return index * rows.pitch;
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }

  public static partial class AppPathSettings
  {
    internal sealed class PropertyNameSequence : IEnumerable<string>
    {
      private readonly JObject parsed;

      public PropertyNameSequence(JObject parsed)
      {
        this.parsed = parsed;
      }

      public IEnumerator<string> GetEnumerator()
      {
        foreach (JProperty property in parsed.Properties())
        {
          // Boolean properties are included only when true. Properties of any other type,
          // including JSON null, are always included by name.
          if (property.Value.Type == JTokenType.Boolean)
          {
            if (property.Value.Value<bool>())
              yield return property.Name;
          }
          else
            yield return property.Name;
        }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }
    }
  }
}
