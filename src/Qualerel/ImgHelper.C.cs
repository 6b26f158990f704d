/*
 * Turns an icon into a small square image, falling back to the unscaled icon, then the system
 * application icon, if conversion throws.
 */
using System;
using System.Drawing;

namespace Qualerel
{
    public static class ImgHelper
    {
        public static Image imgFromIcon(Icon icon)
        {
            var size = SettingsDpi.px(16);
            Img ch;
            try
            {
                // When px(16) returns exactly 16, scaling is skipped and the original icon is
                // used.
                var icon2 = size == 16 ? icon : ScaledIcon.at(icon, size);
                ch = new Img(icon2.ToBitmap());
            }
            catch (Exception)
            {
                try
                {
                    ch = new Img(icon.ToBitmap());
                }
                catch (Exception)
                {
                    ch = new Img(SystemIcons.Application.ToBitmap());
                }
            }
            // Every path ends here, so fallback images are also resized to size by size.
            return ch.resize(new Size(size, size)).bitmap;
        }
    }
}
