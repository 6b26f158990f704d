using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Qualerel
{
  /// <summary>A bitmap (mrs) with one Graphics to draw on it; Dispose frees both.</summary>
  public sealed class Img : IDisposable
  {
    public readonly Bitmap mrs;
    Graphics g;
    public Img(Bitmap bitmap) { mrs = bitmap; }
    /// <summary>A new transparent bitmap of that size.</summary>
    public Img(Sz size) : this(new Bitmap(size.width, size.height)) { }
    public Sz size => new Sz(mrs.Width, mrs.Height);
    public Graphics graphics => g ?? (g = Graphics.FromImage(mrs));
    /// <summary>A new image of that size with this one drawn scaled onto it.</summary>
    public Img resize(Sz size)
    {
      var img = new Img(size);
      img.graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      img.graphics.DrawImage(mrs, 0, 0, size.width, size.height);
      return img;
    }
    public void Dispose() { g?.Dispose(); mrs.Dispose(); }
  }
}
