using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GALRANIA.Common
{
    /// <summary>
    /// Bitmap helpers for the page image converters.
    /// </summary>
    internal static class BitmapExt
    {
        /// <summary>
        /// How a page image is stored, which decides how PdfWriter embeds it.
        /// </summary>
        internal enum ColorMode
        {
            Color,
            Grayscale,
            Bw
        }

        /// <summary>
        /// Scales a page image by a percentage, as the TIF setup dialog offers it: 0 (the stored
        /// default) and 100 keep the bitmap as it is and return it unchanged; otherwise a new 24-bit
        /// bitmap of scale percent of the width and height is returned, e.g. 50 halves both sides.
        /// The resolution is scaled alike, so the page keeps its size in inches. The source
        /// bitmap is not disposed.
        /// </summary>
        internal static Bitmap Resize(this Bitmap bitmap, int scale)
        {
            if (0 >= scale || 100 == scale)
            {
                return bitmap;
            }

            var width = Math.Max(1, (bitmap.Width * scale + 50) / 100);
            var height = Math.Max(1, (bitmap.Height * scale + 50) / 100);
            var resized = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            resized.SetResolution(bitmap.HorizontalResolution * scale / 100f, bitmap.VerticalResolution * scale / 100f);
            using (var graphics = Graphics.FromImage(resized))
            {
                // White behind the image, so the filter blends the edges with paper, not black.
                graphics.Clear(Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(bitmap, new Rectangle(0, 0, width, height));
            }
            return resized;
        }
    }
}
