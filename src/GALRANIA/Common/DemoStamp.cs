using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace GALRANIA.Common
{
    /// <summary>
    /// The demonstration stamp: the word "DEMO", drawn large along the page's diagonal in black
    /// with a white edge. The stamped copy is written as a TIFF of the source's colour mode and
    /// resolution: bitonal as 1 bpp CCITT Group 4, grey as 8 bpp, colour as 24 bpp RGB (both
    /// Deflate). The TIFF is written here because GDI+ on Mono (libgdiplus) saves neither indexed
    /// images nor CCITT compression.
    /// </summary>
    internal static class DemoStamp
    {
        // TIFF tags written to the copy.
        private const int TagImageWidth = 256;
        private const int TagImageLength = 257;
        private const int TagBitsPerSample = 258;
        private const int TagCompression = 259;
        private const int TagPhotometric = 262;
        private const int TagStripOffsets = 273;
        private const int TagSamplesPerPixel = 277;
        private const int TagRowsPerStrip = 278;
        private const int TagStripByteCounts = 279;
        private const int TagXResolution = 282;
        private const int TagYResolution = 283;
        private const int TagResolutionUnit = 296;

        /// <summary>
        /// Writes the stamped copy of the first image of sourceFileName to targetFileName.
        /// </summary>
        internal static void Stamp(string sourceFileName, string targetFileName)
        {
            // The colour mode is the one PdfWriter sees: from the page's own TIFF tags.
            var tiff = new Tiff(sourceFileName);
            var mode = tiff.ColorMode;
            var image = tiff.Bitmap;
            int width = image.Width, height = image.Height;
            float xResolution = image.HorizontalResolution, yResolution = image.VerticalResolution;
            var pixels = ReadPixels(image);
            tiff.DisposeBitmap();

            // The mark sets its pixels, black strokes with a white edge, so that it shows on light
            // and dark areas and a page stamped twice (a failed document that a second connector
            // stamps again) still carries it.
            var mark = Mark(width, height);
            var edge = Mark(width, height, 0.26f);
            for (var i = 0; i < pixels.Length; i++)
            {
                if (mark[i])
                    pixels[i] = unchecked((int)0xFF000000);
                else if (edge[i])
                    pixels[i] = -1;
            }

            switch (mode)
            {
                case BitmapExt.ColorMode.Bw:
                    WriteTiff(targetFileName, width, height, 1, 1, 4, 0, Tiff.EncodeCcitt4(Gray(pixels), width, height), xResolution, yResolution);
                    break;
                case BitmapExt.ColorMode.Grayscale:
                    WriteTiff(targetFileName, width, height, 8, 1, 8, 1, CB_Email_3._3.Common.PdfLib.Resource.Zlib(Gray(pixels)), xResolution, yResolution);
                    break;
                default:
                    var rgb = new byte[pixels.Length * 3];
                    for (var i = 0; i < pixels.Length; i++)
                    {
                        rgb[i * 3] = (byte)(pixels[i] >> 16);
                        rgb[i * 3 + 1] = (byte)(pixels[i] >> 8);
                        rgb[i * 3 + 2] = (byte)pixels[i];
                    }
                    WriteTiff(targetFileName, width, height, 8, 3, 8, 2, CB_Email_3._3.Common.PdfLib.Resource.Zlib(rgb), xResolution, yResolution);
                    break;
            }
        }

        /// <summary>
        /// The image's pixels as 32 bpp ARGB, row after row.
        /// </summary>
        private static int[] ReadPixels(Image image)
        {
            // Bitmap(Image) draws any pixel format into a 32 bpp ARGB bitmap of the same size.
            using (var copy = new Bitmap(image))
            {
                var data = copy.LockBits(new Rectangle(0, 0, copy.Width, copy.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    var pixels = new int[copy.Width * copy.Height];
                    for (var y = 0; y < copy.Height; y++)
                        Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * copy.Width, copy.Width);
                    return pixels;
                }
                finally
                {
                    copy.UnlockBits(data);
                }
            }
        }

        /// <summary>
        /// The pixels covered by the mark: "DEMO" in thick strokes, centred on the page, rising
        /// along the diagonal from the lower left corner and 60% as long as the diagonal. The
        /// letters are drawn as lines, so no font is needed; stroke is their width, as a share of their height.
        /// </summary>
        internal static bool[] Mark(int width, int height, float stroke = 0.14f)
        {
            // Letters in boxes 0.7 wide and 1 high, 0.3 apart: the word is 3.7 by 1.
            const float wordWidth = 3.7f;
            using (var path = new GraphicsPath())
            {
                path.AddPolygon(new[] { new PointF(0, 0), new PointF(0.4f, 0), new PointF(0.7f, 0.3f), new PointF(0.7f, 0.7f), new PointF(0.4f, 1), new PointF(0, 1) });
                path.StartFigure();
                path.AddLines(new[] { new PointF(1.7f, 0), new PointF(1, 0), new PointF(1, 1), new PointF(1.7f, 1) });
                path.StartFigure();
                path.AddLine(1, 0.5f, 1.55f, 0.5f);
                path.StartFigure();
                path.AddLines(new[] { new PointF(2, 1), new PointF(2, 0), new PointF(2.35f, 0.5f), new PointF(2.7f, 0), new PointF(2.7f, 1) });
                path.StartFigure();
                path.AddEllipse(3, 0, 0.7f, 1);

                var scale = (float)(0.6 * Math.Sqrt((double)width * width + (double)height * height) / wordWidth);
                using (var matrix = new Matrix())
                {
                    // Read from the last: centre the word on the origin, scale, turn, move to the
                    // page's centre.
                    matrix.Translate(width / 2f, height / 2f);
                    matrix.Rotate((float)(-Math.Atan2(height, width) * 180 / Math.PI));
                    matrix.Scale(scale, scale);
                    matrix.Translate(-wordWidth / 2, -0.5f);
                    path.Transform(matrix);
                }

                using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    using (var pen = new Pen(Color.Black, Math.Max(1, stroke * scale)) { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round })
                    {
                        graphics.Clear(Color.White);
                        graphics.SmoothingMode = SmoothingMode.None;
                        graphics.DrawPath(pen, path);
                    }
                    var pixels = ReadPixels(bitmap);
                    return pixels.Select(p => Luminance(p) < 128).ToArray();
                }
            }
        }

        private static byte[] Gray(int[] pixels)
        {
            return pixels.Select(Luminance).ToArray();
        }

        private static byte Luminance(int argb)
        {
            return (byte)((((argb >> 16) & 0xFF) * 299 + ((argb >> 8) & 0xFF) * 587 + (argb & 0xFF) * 114) / 1000);
        }

        #region TIFF

        /// <summary>
        /// Writes a one-strip, little-endian TIFF; the strip is already compressed.
        /// </summary>
        private static void WriteTiff(string fileName, int width, int height, int bitsPerSample, int samplesPerPixel, int compression, int photometric, byte[] strip, float xResolution, float yResolution)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
            using (var writer = new BinaryWriter(stream))
            {
                // Header; the IFD offset is written at the end.
                writer.Write((ushort)0x4949);
                writer.Write((ushort)42);
                writer.Write(0u);

                const uint stripOffset = 8;
                writer.Write(strip);
                Align(writer);

                // Values longer than 4 bytes follow the strip.
                var bitsOffset = (uint)stream.Position;
                for (var i = 0; i < samplesPerPixel && 1 < samplesPerPixel; i++)
                    writer.Write((ushort)bitsPerSample);
                var resolutionOffset = (uint)stream.Position;
                var hasResolution = 0 < xResolution && 0 < yResolution;
                if (hasResolution)
                {
                    WriteRational(writer, xResolution);
                    WriteRational(writer, yResolution);
                }
                Align(writer);

                // The entries, by tag.
                var entries = new List<uint[]>
                {
                    new uint[] { TagImageWidth, 4, 1, (uint)width },
                    new uint[] { TagImageLength, 4, 1, (uint)height },
                    new uint[] { TagBitsPerSample, 3, (uint)samplesPerPixel, 1 < samplesPerPixel ? bitsOffset : (uint)bitsPerSample },
                    new uint[] { TagCompression, 3, 1, (uint)compression },
                    new uint[] { TagPhotometric, 3, 1, (uint)photometric },
                    new uint[] { TagStripOffsets, 4, 1, stripOffset },
                    new uint[] { TagSamplesPerPixel, 3, 1, (uint)samplesPerPixel },
                    new uint[] { TagRowsPerStrip, 4, 1, (uint)height },
                    new uint[] { TagStripByteCounts, 4, 1, (uint)strip.Length }
                };
                if (hasResolution)
                {
                    entries.Add(new uint[] { TagXResolution, 5, 1, resolutionOffset });
                    entries.Add(new uint[] { TagYResolution, 5, 1, resolutionOffset + 8 });
                    // Inch.
                    entries.Add(new uint[] { TagResolutionUnit, 3, 1, 2 });
                }

                var ifdOffset = (uint)stream.Position;
                writer.Write((ushort)entries.Count);
                foreach (var entry in entries)
                {
                    writer.Write((ushort)entry[0]);
                    writer.Write((ushort)entry[1]);
                    writer.Write(entry[2]);
                    // A SHORT value sits in the first two bytes, which little-endian order gives.
                    writer.Write(entry[3]);
                }
                // No next IFD.
                writer.Write(0u);

                stream.Position = 4;
                writer.Write(ifdOffset);
            }
        }

        private static void Align(BinaryWriter writer)
        {
            if (writer.BaseStream.Position % 2 != 0)
                writer.Write((byte)0);
        }

        private static void WriteRational(BinaryWriter writer, float value)
        {
            // Hundredths keep a resolution such as 72.5 dpi.
            var hundredths = (uint)Math.Round(value * 100);
            if (hundredths % 100 == 0)
            {
                writer.Write(hundredths / 100);
                writer.Write(1u);
            }
            else
            {
                writer.Write(hundredths);
                writer.Write(100u);
            }
        }

        #endregion
    }
}
