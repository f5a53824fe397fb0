using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;

namespace GALRANIA.Common
{
    /// <summary>
    /// The demonstration stamp: the word "DEMO", drawn large along the page's diagonal, inverts
    /// the pixels it covers. The stamped copy is written as a TIFF of the source's colour mode and
    /// resolution: bitonal as 1 bpp CCITT Group 4, grey as 8 bpp, colour as 24 bpp RGB (both
    /// Deflate). The TIFF is written here because GDI+ on Mono (libgdiplus) saves neither indexed
    /// images nor CCITT compression.
    /// </summary>
    internal static class DemoStamp
    {
        private enum ColorMode
        {
            Bitonal,
            Gray,
            Color
        }

        // TIFF tags read from the source and written to the copy.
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
            int width, height;
            ColorMode mode;
            float xResolution, yResolution;
            int[] pixels;
            using (var stream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var image = new Bitmap(stream))
            {
                width = image.Width;
                height = image.Height;
                mode = ColorModeOf(image);
                xResolution = image.HorizontalResolution;
                yResolution = image.VerticalResolution;
                pixels = ReadPixels(image);
            }

            var mark = Mark(width, height);
            for (var i = 0; i < pixels.Length; i++)
            {
                if (mark[i])
                    pixels[i] ^= 0x00FFFFFF;
            }

            switch (mode)
            {
                case ColorMode.Bitonal:
                    WriteTiff(targetFileName, width, height, 1, 1, 4, 0, EncodeGroup4(pixels, width, height), xResolution, yResolution);
                    break;
                case ColorMode.Gray:
                    var gray = new byte[pixels.Length];
                    for (var i = 0; i < pixels.Length; i++)
                        gray[i] = Luminance(pixels[i]);
                    WriteTiff(targetFileName, width, height, 8, 1, 8, 1, Deflate(gray), xResolution, yResolution);
                    break;
                default:
                    var rgb = new byte[pixels.Length * 3];
                    for (var i = 0; i < pixels.Length; i++)
                    {
                        rgb[i * 3] = (byte)(pixels[i] >> 16);
                        rgb[i * 3 + 1] = (byte)(pixels[i] >> 8);
                        rgb[i * 3 + 2] = (byte)pixels[i];
                    }
                    WriteTiff(targetFileName, width, height, 8, 3, 8, 2, Deflate(rgb), xResolution, yResolution);
                    break;
            }
        }

        /// <summary>
        /// The colour mode of the file, from its TIFF tags when it has them (GDI+ may hand any
        /// TIFF over as 32 bpp), else from the pixel format.
        /// </summary>
        private static ColorMode ColorModeOf(Image image)
        {
            var bits = ShortTag(image, TagBitsPerSample);
            var photometric = ShortTag(image, TagPhotometric);
            if (bits.HasValue && photometric.HasValue)
            {
                // Photometric 0 and 1 are white-is-zero and black-is-zero: one grey sample.
                if ((ShortTag(image, TagSamplesPerPixel) ?? 1) == 1 && photometric.Value <= 1)
                    return bits.Value == 1 ? ColorMode.Bitonal : ColorMode.Gray;
                return ColorMode.Color;
            }

            switch (image.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return ColorMode.Bitonal;
                case PixelFormat.Format16bppGrayScale:
                    return ColorMode.Gray;
                case PixelFormat.Format4bppIndexed:
                case PixelFormat.Format8bppIndexed:
                    return image.Palette.Entries.All(c => c.R == c.G && c.G == c.B) ? ColorMode.Gray : ColorMode.Color;
                default:
                    return ColorMode.Color;
            }
        }

        private static int? ShortTag(Image image, int tag)
        {
            if (!image.PropertyIdList.Contains(tag))
                return null;
            var item = image.GetPropertyItem(tag);
            if (item.Value == null || item.Value.Length < 2)
                return null;
            return item.Type == 4 && 4 <= item.Value.Length ? (int)BitConverter.ToUInt32(item.Value, 0) : BitConverter.ToUInt16(item.Value, 0);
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
        /// letters are drawn as lines, so no font is needed.
        /// </summary>
        internal static bool[] Mark(int width, int height)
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
                    using (var pen = new Pen(Color.Black, Math.Max(1, 0.14f * scale)) { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round })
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
                var resolution = 0 < xResolution && 0 < yResolution;
                if (resolution)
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
                if (resolution)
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

        /// <summary>
        /// Compression 8: zlib stream (header, Deflate data, Adler-32 of the data).
        /// </summary>
        private static byte[] Deflate(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                using (var deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
                    deflate.Write(data, 0, data.Length);

                uint a = 1, b = 0;
                foreach (var value in data)
                {
                    a = (a + value) % 65521;
                    b = (b + a) % 65521;
                }
                var adler = (b << 16) | a;
                output.WriteByte((byte)(adler >> 24));
                output.WriteByte((byte)(adler >> 16));
                output.WriteByte((byte)(adler >> 8));
                output.WriteByte((byte)adler);
                return output.ToArray();
            }
        }

        #endregion

        #region CCITT Group 4

        // Modified Huffman codes (ITU-T T.4, tables 2 and 3), as bit strings: the terminating
        // codes for runs 0 to 63, then the make-up codes for 64 to 1728.
        private static readonly string[] m_WhiteCodes =
        {
            "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111",
            "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
            "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100",
            "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
            "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
            "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
            "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000",
            "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100",
            "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101",
            "01101000", "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101",
            "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001",
            "010011010", "011000", "010011011"
        };

        private static readonly string[] m_BlackCodes =
        {
            "0000110111", "010", "11", "10", "011", "0011", "0010", "00011",
            "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
            "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000",
            "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
            "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111",
            "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
            "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111",
            "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111",
            "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100",
            "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010", "0000001110011", "0000001110100",
            "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
            "0000001011011", "0000001100100", "0000001100101"
        };

        // The make-up codes for 1792 to 2560, the same for both colours.
        private static readonly string[] m_ExtendedCodes =
        {
            "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101",
            "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111"
        };

        // The modes of the two-dimensional coding (ITU-T T.6): pass, horizontal, and vertical for
        // b1 - a1 from -3 to 3.
        private const string PassCode = "0001";
        private const string HorizontalCode = "001";
        private static readonly string[] m_VerticalCodes = { "0000011", "000011", "011", "1", "010", "000010", "0000010" };
        private const string EndOfLine = "000000000001";

        /// <summary>
        /// Codes the image (black: luminance below the half) line by line against the line above,
        /// as libtiff does; ends with the end-of-facsimile-block.
        /// </summary>
        private static byte[] EncodeGroup4(int[] pixels, int width, int height)
        {
            var bits = new BitWriter();
            var reference = new byte[width];
            var line = new byte[width];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                    line[x] = Luminance(pixels[y * width + x]) < 128 ? (byte)1 : (byte)0;
                EncodeLine(bits, line, reference, width);
                var swap = reference;
                reference = line;
                line = swap;
            }
            bits.Put(EndOfLine);
            bits.Put(EndOfLine);
            return bits.ToArray();
        }

        private static void EncodeLine(BitWriter bits, byte[] line, byte[] reference, int width)
        {
            // The line starts with an imaginary white pixel left of the first one.
            var a0 = 0;
            var a1 = line[0] != 0 ? 0 : FindDiff(line, 0, width, 0);
            var b1 = reference[0] != 0 ? 0 : FindDiff(reference, 0, width, 0);
            while (true)
            {
                var b2 = FindDiff2(reference, b1, width, Pixel(reference, b1, width));
                if (b2 >= a1)
                {
                    var d = b1 - a1;
                    if (d < -3 || 3 < d)
                    {
                        var a2 = FindDiff2(line, a1, width, Pixel(line, a1, width));
                        bits.Put(HorizontalCode);
                        if (a0 + a1 == 0 || line[a0] == 0)
                        {
                            PutSpan(bits, a1 - a0, m_WhiteCodes);
                            PutSpan(bits, a2 - a1, m_BlackCodes);
                        }
                        else
                        {
                            PutSpan(bits, a1 - a0, m_BlackCodes);
                            PutSpan(bits, a2 - a1, m_WhiteCodes);
                        }
                        a0 = a2;
                    }
                    else
                    {
                        bits.Put(m_VerticalCodes[d + 3]);
                        a0 = a1;
                    }
                }
                else
                {
                    bits.Put(PassCode);
                    a0 = b2;
                }
                if (a0 >= width)
                    break;
                var color = line[a0];
                a1 = FindDiff(line, a0, width, color);
                b1 = FindDiff(reference, a0, width, (byte)(1 - color));
                b1 = FindDiff(reference, b1, width, color);
            }
        }

        private static byte Pixel(byte[] line, int index, int width)
        {
            return index < width ? line[index] : (byte)0;
        }

        /// <summary>
        /// The first position from start on whose pixel is not of that colour; width when none.
        /// </summary>
        private static int FindDiff(byte[] line, int start, int width, byte color)
        {
            var index = start;
            while (index < width && line[index] == color)
                index++;
            return index;
        }

        private static int FindDiff2(byte[] line, int start, int width, byte color)
        {
            return start < width ? FindDiff(line, start, width, color) : width;
        }

        private static void PutSpan(BitWriter bits, int span, string[] codes)
        {
            while (span >= 2624)
            {
                bits.Put(m_ExtendedCodes[m_ExtendedCodes.Length - 1]);
                span -= 2560;
            }
            if (span >= 64)
            {
                var makeUp = span / 64;
                bits.Put(makeUp <= 27 ? codes[63 + makeUp] : m_ExtendedCodes[makeUp - 28]);
                span -= makeUp * 64;
            }
            bits.Put(codes[span]);
        }

        /// <summary>
        /// Collects bits, most significant first in each byte.
        /// </summary>
        private class BitWriter
        {
            private readonly MemoryStream m_Stream = new MemoryStream();
            private int m_Byte;
            private int m_Count;

            internal void Put(string code)
            {
                foreach (var bit in code)
                {
                    m_Byte = (m_Byte << 1) | (bit == '1' ? 1 : 0);
                    if (++m_Count == 8)
                    {
                        m_Stream.WriteByte((byte)m_Byte);
                        m_Byte = 0;
                        m_Count = 0;
                    }
                }
            }

            internal byte[] ToArray()
            {
                if (0 < m_Count)
                    m_Stream.WriteByte((byte)(m_Byte << (8 - m_Count)));
                m_Byte = 0;
                m_Count = 0;
                return m_Stream.ToArray();
            }
        }

        #endregion
    }
}
