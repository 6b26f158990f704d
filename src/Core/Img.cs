using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Qualerel
{
  /// <summary>A bitmap with one Graphics to draw on it; Dispose frees both.</summary>
  public sealed class Img : IDisposable
  {
    public readonly Bitmap bitmap;
    Graphics g;
    public Img(Bitmap bitmap) { this.bitmap = bitmap; }
    /// <summary>A new transparent bitmap of that size.</summary>
    public Img(Sz size) : this(new Bitmap(size.width, size.height)) { }
    public Sz size => new Sz(bitmap.Width, bitmap.Height);
    public Graphics graphics => g ?? (g = Graphics.FromImage(bitmap));
    /// <summary>A new image of that size with this one drawn scaled onto it.</summary>
    public Img resize(Sz size)
    {
      var img = new Img(size);
      img.graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      img.graphics.DrawImage(bitmap, 0, 0, size.width, size.height);
      return img;
    }
    public void Dispose() { g?.Dispose(); bitmap.Dispose(); }
  }
}
