/*
 * Declares the desktop-wallpaper COM interface with its rectangle struct, and supplies the pure
 * geometry and pixel math for a glass effect. placement and reducedPlacement map a wallpaper image
 * into a frame and into an eighth-size copy, and the valid* helpers bound monitor counts, file
 * sizes and image areas. Pixel buffers use 4 bytes per pixel with alpha last: blur smooths them in
 * place, and composeRow blends a row against a backdrop. glassRuns uses an alpha test matching
 * composeRow's blend branches to find half-open runs of glass pixels. intersectRuns, bandRects and
 * glassRects turn those runs into rectangles, coarsening the band step until the count fits a
 * limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;
using System.Xml.XPath;
using Qualerel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;
namespace Qualerel
{
  internal static partial class TabGlassNative
  {
    internal static Guid clsidDesktopWallpaper
    {
      get
      {
        return EventBindings.WallpaperInterop.rem;
      }
    }
    /// <summary>
    /// The fields stay in declaration order left, top, right, bottom because GetMonitorRECT fills
    /// the struct by ref through sequential marshaling, so reordering them would scramble the
    /// rectangle.
    /// </summary>
    [Serializable]
    internal struct WallRect : IEquatable<WallRect>, IStructuralEquatable, IComparable<WallRect>, IComparable, IStructuralComparable
    {
      internal int left;
      internal int top;
      internal int right;
      internal int bottom;
      /// <summary>
      /// Compares lexicographically on left, then top, then right, then bottom; for example
      /// (0,9,9,9) sorts before (1,0,0,0).
      /// </summary>
      public int CompareTo(WallRect obj)
      {
        int result = left.CompareTo(obj.left);
        if (result != 0)
          return result;
        result = top.CompareTo(obj.top);
        if (result != 0)
          return result;
        result = right.CompareTo(obj.right);
        if (result != 0)
          return result;
        return bottom.CompareTo(obj.bottom);
      }
      public int CompareTo(object obj)
      {
        return CompareTo((WallRect) obj);
      }
      /// <summary>
      /// The comparer is ignored. Unboxing null throws NullReferenceException, and any other type
      /// throws InvalidCastException.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        return CompareTo((WallRect) obj);
      }
      /// <summary>
      /// The comparer is ignored. Folds bottom, right, top and left in that order into a shifted
      /// running hash, so rectangles that are equal under Equals always hash alike.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        int hash = 0;
        hash = -1640531527 + (bottom + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (right + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (top + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (left + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      public override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      internal bool Equals(WallRect obj, IEqualityComparer comp)
      {
        return Equals(obj);
      }
      /// <summary>
      /// Null and non-WallRect objects compare unequal instead of throwing.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (obj is WallRect)
          return Equals((WallRect) obj, comp);
        return false;
      }
      public bool Equals(WallRect obj)
      {
        return left == obj.left && top == obj.top && right == obj.right && bottom == obj.bottom;
      }
      public override bool Equals(object obj)
      {
        if (obj is WallRect)
          return Equals((WallRect) obj);
        return false;
      }
    }
    /// <summary>
    /// For a ComImport interface the declaration order fixes the vtable slots, so methods must not
    /// be reordered, removed or inserted. PreserveSig makes each call return its HRESULT as an int
    /// instead of throwing, and callers must check it.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B92B56A9-8B55-4E14-9A89-0199BBB6F93B")]
    internal interface IDesktopWallpaper
    {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int SetWallpaper([MarshalAs(UnmanagedType.LPWStr)] [In] String monitorID, [MarshalAs(UnmanagedType.LPWStr)] [In] String wallpaper);
      /// <summary>
      /// The wallpaper path comes back as a raw string pointer in the ref IntPtr, and the caller
      /// has to marshal it.
      /// </summary>
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetWallpaper([MarshalAs(UnmanagedType.LPWStr)] [In] String monitorID, [In] [Out] ref IntPtr wallpaper);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetMonitorDevicePathAt([In] UInt32 monitorIndex, [In] [Out] ref IntPtr monitorID);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetMonitorDevicePathCount([In] [Out] ref UInt32 count);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetMonitorRECT([MarshalAs(UnmanagedType.LPWStr)] [In] String monitorID, [In] [Out] ref WallRect displayRect);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int SetBackgroundColor([In] UInt32 color);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetBackgroundColor([In] [Out] ref UInt32 color);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int SetPosition([In] Int32 position);
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.I4)]
      int GetPosition([In] [Out] ref Int32 position);
    }
  }
}
namespace Qualerel
{
  public static partial class TabGlassMath
  {
    /// <summary>
    /// These position codes select placement's switch branch; Fill, Span and any unknown value all
    /// share the default cover scaling.
    /// </summary>
    public const int Center = 0;
    public const int Tile = 1;
    public const int Stretch = 2;
    public const int Fit = 3;
    public const int Fill = 4;
    public const int Span = 5;
    /// <summary>
    /// Returns (x, y, width, height). Image sizes are clamped to at least 1 so the scale ratios
    /// never divide by zero. Example with a 1920x1080 frame and a 1000x500 image: Fit uses
    /// min(1.92, 2.16) and gives 1920x960 at y=60, while Fill uses 2.16 and gives 2160x1080 at
    /// x=-120.
    /// </summary>
    public static Tuple<double,double,double,double>
      placement(int position, double fx, double fy, double fw, double fh, int imageW, int imageH)
    {
      double w = (double) Math.Max(1, imageW);
      double h = (double) Math.Max(1, imageH);
      switch (position)
      {
      case 0:
        return ComputeFittedRect(fy, fx, fw, fh, w, h, 1d);
      case 1:
        // Tile returns a single tile of native size at the frame origin.
        return Tuple.Create(fx, fy, w, h);
      case 2:
        return Tuple.Create(fx, fy, fw, fh);
      case 3:
        return ComputeFittedRect(fy, fx, fw, fh, w, h, Math.Min(fw / w, fh / h));
      default:
        return ComputeFittedRect(fy, fx, fw, fh, w, h, Math.Max(fw / w, fh / h));
      }
    }
    /// <summary>
    /// Ceiling division by 8 with a floor of 1: 1920x1080 gives 240x135, a width of 1921 gives 241,
    /// and 0 gives 1.
    /// </summary>
    public static Tuple<int,int> reducedSize(int width, int height)
    {
      return Tuple.Create(Math.Max(1, (width + 7) / 8), Math.Max(1, (height + 7) / 8));
    }
    /// <summary>
    /// Accepts 1 to 64 monitors inclusive, so a count of zero is rejected.
    /// </summary>
    public static bool validMonitorCount(uint count)
    {
      return 0u < count && count <= 64u;
    }
    /// <summary>
    /// Accepts 1 byte up to 64 MiB inclusive.
    /// </summary>
    public static bool validFileSize(long length)
    {
      return 0L < length && length <= 67108864L;
    }
    /// <summary>
    /// Widens to long before multiplying so large dimensions cannot overflow int, then caps the
    /// area at 32,000,000 pixels.
    /// </summary>
    public static bool validImageSize(int width, int height)
    {
      if (0 < width)
      {
        if (0 < height)
        {
          return (long) width * (long) height <= 32000000L;
        }
      }
      return false;
    }
    /// <summary>
    /// Scales each axis by the real ratio of the reduced size to the full size, not by exactly 1/8,
    /// because reducedSize rounds up; for a width of 1921 the factor is 241/1921.
    /// </summary>
    public static Tuple<double,double,double,double>
      reducedPlacement(int width, int height, double x, double y, double w, double h)
    {
      var reduced = reducedSize(width, height);
      int sw = reduced.Item1;
      int sh = reduced.Item2;
      double s = (double) sw / (double) width;
      double t = (double) sh / (double) height;
      return Tuple.Create(x * s, y * t, w * s, h * t);
    }
    /// <summary>
    /// Takes fy before fx, and both callers pass them in that order. It centers the image scaled by
    /// s, and the offsets go negative when the scaled image is larger than the frame.
    /// </summary>
    internal static Tuple<double,double,double,double>
      ComputeFittedRect(double fy, double fx, double fw, double fh, double iw, double ih, double s)
    {
      double scaledW = iw * s;
      double scaledH = ih * s;
      return Tuple.Create(fx + (fw - scaledW) / 2d, fy + (fh - scaledH) / 2d, scaledW, scaledH);
    }
    /// <summary>
    /// Runs one separable box-filter pass over every row (horizontal) or every column, for each of
    /// the 4 channels. A running sum of 2r+1 samples is kept, adding the sample that enters the
    /// window and subtracting the one that leaves. Edges are replicated and the average is rounded;
    /// for example, with r=1 and samples 10, 20, 30 the result is (60+1)/3=20.
    /// </summary>
    internal static void boxPass(byte[] src, byte[] dst, int width, int height, int radius, bool horizontal)
    {
      int lines = horizontal ? height : width;
      int length = (horizontal ? width : height);
      int divisor = 2 * radius + 1;
      for (int line = 0; line < lines; line = line + 1)
      {
        for (int c = 0; c != 4; c = c + 1)
        {
          int total = 0;
          for (int k = -radius; k <= radius; k = k + 1)
          {
            total = total + SampleChannel(src, width, horizontal, line, c, length, k);
          }
          for (int i = 0; i < length; i = i + 1)
          {
            // The output is written before the sum slides, so pixel i gets the window centred on
            // i.
            dst[PixelIndex(width, horizontal, line, i) + c] = (byte) ((total + divisor / 2) / divisor);
            total = total + SampleChannel(src, width, horizontal, line, c, length, i + radius + 1) - SampleChannel(src, width, horizontal, line, c, length, i - radius);
          }
        }
      }
    }
    /// <summary>
    /// Blurs in place, and does nothing unless radius, width and height are positive and the buffer
    /// holds width*height*4 bytes. Each round blurs into scratch horizontally and back vertically,
    /// so the result always ends in pixels.
    /// </summary>
    public static void blur(byte[] pixels, int width, int height, int radius)
    {
      if (0 < radius)
      {
        if (0 < width)
        {
          if (0 < height)
          {
            if (pixels.Length >= width * height * 4)
            {
              byte[] scratch = new byte[pixels.Length];
              // Runs three rounds; repeated box passes approximate a Gaussian blur.
              for (int pass = 1; pass != 4; pass = pass + 1)
              {
                boxPass(pixels, scratch, width, height, radius, true);
                boxPass(scratch, pixels, width, height, radius, false);
              }
              return;
            }
          }
        }
      }
    }
    /// <summary>
    /// Rewrites row in place; backdrop uses the same layout, and dimmed holds one flag per pixel.
    /// windowAlpha is clamped to 0..255 and dimmedAlpha to 1..255, so d is never zero as a divisor.
    /// </summary>
    public static void composeRow(byte[] row, byte[] backdrop, bool[] dimmed, int width, int windowAlpha, int dimmedAlpha)
    {
      int s = Math.Max(0, Math.Min(255, windowAlpha));
      int d = Math.Max(1, Math.Min(255, dimmedAlpha));
      for (int x = 0; x < width; x = x + 1)
      {
        int i = x * 4;
        int a = row[i + 3];
        int glassA = a * s / 255;
        Tuple<int,int> blend;
        // Transparent pixels, empty backdrop or zero glass alpha only scale alpha. Dimmed pixels
        // at or below d get alpha rescaled to a*255/d and a mix of d*s/255; for example a=100,
        // d=200, s=255 gives alpha 127 and mix 200. Otherwise the pixel blends at s only when s is
        // below 255.
        if (a <= 1 || backdrop[i + 3] == 0 || glassA == 0)
          blend = null;
        else if (dimmed[x] && a <= d)
          blend = Tuple.Create(Math.Min(255, a * 255 / d), d * s / 255);
        else if (s < 255)
          blend = Tuple.Create(a, s);
        else
          blend = null;
        // With s=255, glassA equals a, so a pixel that does not blend keeps its alpha unchanged.
        if (blend == null)
        {
          row[i + 3] = (byte) glassA;
          continue;
        }
        int mix = blend.Item2;
        int alpha = blend.Item1;
        for (int c = 0; c != 3; c = c + 1)
        {
          // Adding 127 rounds the weighted average to the nearest value instead of truncating it.
          row[i + c] = (byte) ((row[i + c] * mix + backdrop[i + c] * (255 - mix) + 127) / 255);
        }
        row[i + 3] = (byte) alpha;
      }
    }
    /// <summary>
    /// Returns sorted, disjoint half-open [start, end) runs; for example, glass at x=2, 3, 4 and 7
    /// in a width of 8 gives (2,5) and (7,8).
    /// </summary>
    public static FSharpList<Tuple<int,int>> glassRuns(byte[] row, bool[] dimmed, int width, int windowAlpha, int dimmedAlpha)
    {
      int s = Math.Max(0, Math.Min(255, windowAlpha));
      int w = Math.Max(1, Math.Min(255, dimmedAlpha));
      List<Tuple<int,int>> runs = new List<Tuple<int,int>>();
      int runStart = -1;
      for (int x = 0; x < width; x = x + 1)
      {
        if (IsGlassPixel(row, dimmed, s, w, x))
        {
          if (runStart < 0)
            runStart = x;
        }
        else if (0 <= runStart)
        {
          runs.Add(Tuple.Create(runStart, x));
          runStart = -1;
        }
      }
      // Closes a run that reaches the end of the row.
      if (0 <= runStart)
        runs.Add(Tuple.Create(runStart, width));
      return SeqModule.ToList(runs);
    }
    /// <summary>
    /// Both inputs must be sorted, disjoint half-open runs; for example [(0,10),(20,30)] with
    /// [(5,25)] gives [(5,10),(20,25)].
    /// </summary>
    public static FSharpList<Tuple<int,int>>
      intersectRuns(FSharpList<Tuple<int,int>> a, FSharpList<Tuple<int,int>> b)
    {
      return MergeIntersections(a, b, FSharpList<Tuple<int,int>>.Empty);
    }
    /// <summary>
    /// Walks both lists with two pointers, keeping each non-empty overlap and then advancing the
    /// list whose head ends first, or c when the ends tie. It stops once either list is empty.
    /// Results are consed onto acc in reverse order and reversed at the end.
    /// </summary>
    internal static FSharpList<Tuple<T,T>> MergeIntersections<T>
      (FSharpList<Tuple<T,T>> c, FSharpList<Tuple<T,T>> b, FSharpList<Tuple<T,T>> acc)
    {
      while(!c.IsEmpty)
      {
        if (b.IsEmpty)
          break;
        T hi = b.HeadOrDefault.Item2;
        T lo = b.HeadOrDefault.Item1;
        T hi1 = c.HeadOrDefault.Item2;
        T lo1 = c.HeadOrDefault.Item1;
        T start = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(lo1, lo)
          ? lo : lo1;
        T end = LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(hi1, hi)
          ? hi1 : hi;
        if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(start, end))
          acc = FSharpList<Tuple<T,T>>.Cons(Tuple.Create(start, end), acc);
        if (LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(hi1, hi))
          c = c.TailOrNull;
        else
          b = b.TailOrNull;
      }
      return ListModule.Reverse(acc);
    }
    /// <summary>
    /// Each band is (top, bottom, runs). A run with identical start and end in consecutive touching
    /// bands extends one rectangle, and anything else closes it at the last bottom. For example,
    /// bands (0,2,[(1,4)]), (2,4,[(1,4)]), (5,6,[(1,4)]) yield (1,0,3,4) and (1,5,3,1).
    /// </summary>
    public static FSharpList<Rectangle>
      bandRects(FSharpList<Tuple<int,int,FSharpList<Tuple<int,int>>>> bands)
    {
      Dictionary<Tuple<int,int>,int> open = new Dictionary<Tuple<int,int>,int>();
      List<Rectangle> finished = new List<Rectangle>();
      // Holds the previous band's bottom, which AddFinishedRect reads as the bottom edge of a
      // closed rectangle.
      FSharpRef<int> reached = new FSharpRef<int>(0);
      FSharpList<Tuple<int,int,FSharpList<Tuple<int,int>>>> b = bands;
      FSharpList<Tuple<int,int,FSharpList<Tuple<int,int>>>> b1 = b.TailOrNull;
      for (;;)
      {
        // TailOrNull is null only for the empty list, so the loop visits every band.
        if (b1 == null) break;
        var band = b.HeadOrDefault;
        int top = band.Item1;
        FSharpList<Tuple<int,int>> runs = band.Item3;
        int bottom = band.Item2;
        HashSet<Tuple<int,int>> keep = new HashSet<Tuple<int,int>>((IEnumerable<Tuple<int,int>>) runs);
        // Iterates over a snapshot so that entries can be removed from open during the loop.
        foreach(KeyValuePair<Tuple<int,int>,int> kvp in open.ToArray())
        {
          Tuple<int,int> run = kvp.Key;
          int start = kvp.Value;
          if (!(top == reached.contents && keep.Contains(run)))
          {
            AddFinishedRect(finished, reached, run.Item1, run.Item2, start);
            open.Remove(run);
          }
        }
        FSharpList<Tuple<int,int>> c = runs;
        FSharpList<Tuple<int,int>> l = c.TailOrNull;
        for (;;)
        {
          if (l == null) break;
          Tuple<int,int> run = c.HeadOrDefault;
          // An already open run keeps its original top, and a run repeated within one band is
          // opened only once.
          if (!open.ContainsKey(run))
            open[run] = top;
          c = l;
          l = c.TailOrNull;
        }
        reached.contents = bottom;
        b = b1;
        b1 = b.TailOrNull;
      }
      foreach(KeyValuePair<Tuple<int,int>,int> kvp in open)
      {
        Tuple<int,int> run = kvp.Key;
        AddFinishedRect(finished, reached, run.Item1, run.Item2, kvp.Value);
      }
      // Sorted by Y and then by X.
      return SeqModule.ToList(SeqModule.SortBy(RectToYxKey.Instance, finished));
    }
    /// <summary>
    /// rows is indexed by row, and each entry holds that row's runs. No rows gives no rectangles;
    /// otherwise reduction starts at a step of 1.
    /// </summary>
    public static FSharpList<Rectangle>
      glassRects(FSharpList<Tuple<int,int>>[] rows, int maxRects)
    {
      if (0 == rows.Length)
      {
        return FSharpList<Rectangle>.Empty;
      }
      else
      {
        return ReduceBands(rows, maxRects, 1);
      }
    }
    /// <summary>
    /// Closing happens before reached advances, so reached is still the bottom of the last band
    /// that held the run.
    /// </summary>
    internal static void AddFinishedRect
      (List<Rectangle> finished, FSharpRef<int> reached, int x0, int x1, int top)
    {
      finished.Add(new Rectangle(x0, top, x1 - x0, reached.contents - top));
    }
    internal static FSharpList<Tuple<int,int,FSharpList<Tuple<int,int>>>> BuildBands
      (FSharpList<Tuple<int,int>>[] rows, int step)
    {
      return SeqModule.ToList(new BandSequence(rows, step));
    }
    /// <summary>
    /// Doubles the step through 1, 2, 4 and so on until the count fits maxRects or the step reaches
    /// the row count. The loop therefore always ends for non-empty rows, but the final result may
    /// still exceed maxRects.
    /// </summary>
    internal static FSharpList<Rectangle> ReduceBands
      (FSharpList<Tuple<int,int>>[] rows, int maxRects, int step)
    {
      while (true)
      {
        var rects = bandRects(BuildBands(rows, step));
        if (rects.Length <= maxRects || rows.Length <= step)
          return rects;
        step = step * 2;
      }
    }
    /// <summary>
    /// Uses the same clamped s and d as composeRow. A dimmed pixel at or below d is glass when
    /// a*255/d is at least 128; with d=200, a=100 gives 127 and is not glass, while a=101 gives 128
    /// and is. Any other pixel is glass only when s is below 255 and a is at least 128.
    /// </summary>
    internal static bool IsGlassPixel(byte[] row, bool[] dimmed, int s, int d, int x)
    {
      int a = row[(x * 4) + 3];
      int glassA = (a * s) / 255;
      return 1 < a && 0 < glassA &&
        (dimmed[x] && a <= d ? (a * 255) / d >= 128 : s < 255 && 128 <= a);
    }
    /// <summary>
    /// Clamps i to 0..length-1, which replicates the edge pixels past both ends of the line.
    /// </summary>
    internal static int SampleChannel(byte[] src, int width, bool horizontal, int line, int c, int length, int i)
    {
      int x = Math.Max(0, Math.Min(length - 1, i));
      return src[PixelIndex(width, horizontal, line, x) + c];
    }
    /// <summary>
    /// Horizontally, line is the row and i is x; vertically, line is the column and i is y. Pixels
    /// are 4 bytes and the row stride is width*4.
    /// </summary>
    internal static int PixelIndex(int width, bool horizontal, int line, int i)
    {
      return horizontal ? (line * width + i) * 4 : (i * width + line) * 4;
    }
    /// <summary>
    /// Provides the (Y, X) sort key that orders rectangles top to bottom and then left to right.
    /// </summary>
    [Serializable]
    internal sealed class RectToYxKey : FSharpFunc<Rectangle,Tuple<int,int>>
    {
      internal static readonly RectToYxKey Instance = new RectToYxKey();
      internal RectToYxKey()
      {
      }
      public override Tuple<int,int> Invoke(Rectangle r)
      {
        return Tuple.Create(r.Y, r.X);
      }
    }
    /// <summary>
    /// A two-argument closure that intersects the given runs with the stored runs for row y.
    /// </summary>
    [Serializable]
    internal sealed class RunIntersector : OptimizedClosures.FSharpFunc<FSharpList<Tuple<int,int>>,int,FSharpList<Tuple<int,int>>>
    {
      public FSharpList<Tuple<int,int>>[] rows;
      internal RunIntersector(FSharpList<Tuple<int,int>>[] rows)
      {
        this.rows = rows;
      }
      public override FSharpList<Tuple<int,int>> Invoke(FSharpList<Tuple<int,int>> runs, int y)
      {
        return TabGlassMath.intersectRuns(runs, rows[y]);
      }
    }
  }
}
