using System;
using System.Runtime.InteropServices;

namespace Qualerel
{
  // The geometry records. The decompiled files read one record under several names (its corner as
  // pos / l / location / origin / Position, a coordinate as x / X ...):
  // each type has one field per value and one-line aliases for the other spellings. They are
  // structs, so equality and hashing compare the fields, as F# records do.

  /// <summary>A point in screen or client pixels.</summary>
  public struct Pt
  {
    public readonly int x, y;
    public Pt(int x, int y) { this.x = x; this.y = y; }
    public int X => x; public int Y => y;
  }

  /// <summary>A point in device pixels (sprites, previews).</summary>
  public struct PixelPoint
  {
    public readonly int x, y;
    public PixelPoint(int x, int y) { this.x = x; this.y = y; }
    public static implicit operator Pt(PixelPoint p) => new Pt(p.x, p.y);
  }

  /// <summary>A point in window coordinates, as packed in window messages.</summary>
  public struct WindowPoint
  {
    public readonly int x, y;
    public WindowPoint(int x, int y) { this.x = x; this.y = y; }
    public static implicit operator Pt(WindowPoint p) => new Pt(p.x, p.y);
  }

  /// <summary>A size in pixels.</summary>
  public struct Sz
  {
    public readonly int width, height;
    public Sz(int width, int height) { this.width = width; this.height = height; }
    public int x => width; public int y => height;
    public int w => width; public int h => height;
    public int Width => width; public int Height => height;
    /// <summary>No area: a zero or negative width or height.</summary>
    public bool isEmptyArea => width <= 0 || height <= 0;
    /// <summary>Scaled by fx and fy; the products are truncated, as F#'s int does.</summary>
    public Sz mulf(double fx, double fy) => new Sz((int)(width * fx), (int)(height * fy));
  }

  /// <summary>A size in device pixels (sprites, previews).</summary>
  public struct PixelSize
  {
    public readonly int width, height;
    public PixelSize(int width, int height) { this.width = width; this.height = height; }
    public static implicit operator Sz(PixelSize s) => new Sz(s.width, s.height);
  }

  /// <summary>A size in window coordinates.</summary>
  public struct Size
  {
    public readonly int width, height;
    public Size(int width, int height) { this.width = width; this.height = height; }
    public static implicit operator Sz(Size s) => new Sz(s.width, s.height);
  }

  /// <summary>A rectangle: its top-left corner and its size.</summary>
  public struct Rect
  {
    public readonly Pt pos;
    public readonly Sz size;
    public Rect(Pt pos, Sz size) { this.pos = pos; this.size = size; }
    public Pt l => pos;
    public Pt location => pos; public Pt origin => pos; public Pt Position => pos;
    public Sz sz => size; public Sz Size => size;
    public System.Drawing.Rectangle Rectangle => new System.Drawing.Rectangle(pos.x, pos.y, size.width, size.height);
    /// <summary>The Win32 RECT (left, top, right, bottom) for the native calls.</summary>
    public NativeRect2 RECT => new NativeRect2 { Left = pos.x, Top = pos.y, Right = pos.x + size.width, Bottom = pos.y + size.height };
    /// <summary>As Rectangle.Contains: the left and top edges are inside, the right and bottom ones not.</summary>
    public bool containsPoint(Pt p) => p.x >= pos.x && p.y >= pos.y && p.x < pos.x + size.width && p.y < pos.y + size.height;
  }

  /// <summary>The Win32 POINT.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct NativePoint
  {
    public int X, Y;
    public NativePoint(int x, int y) { X = x; Y = y; }
    public System.Drawing.Point ToPoint() => new System.Drawing.Point(X, Y);
  }

  /// <summary>The Win32 RECT.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct NativeRect2
  {
    public int Left, Top, Right, Bottom;
  }
}
