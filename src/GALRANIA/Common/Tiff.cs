using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace GALRANIA.Common
{
    /// <summary>
    /// A page image file (a TIFF; of a multi-page file its first page): its bitmap, its size and
    /// colour mode as its own tags give them, and its image data in the form PdfWriter embeds.
    /// </summary>
    internal class Tiff
    {
        // The TIFF tags that are read.
        private const int ImageWidth = 256, ImageLength = 257, BitsPerSample = 258, Compression = 259,
            Photometric = 262, FillOrder = 266, StripOffsets = 273, SamplesPerPixel = 277,
            StripByteCounts = 279, XResolution = 282, YResolution = 283, ResolutionUnit = 296,
            JpegTables = 347;

        /// <summary>
        /// JPEG quality of grey and colour pages that are encoded afresh.
        /// </summary>
        private const int JpegQuality = 80;

        // CCITT modified Huffman codes (ITU-T T.4, tables 2 and 3): terminating codes of runs 0 to
        // 63, make-up codes of 64 to 1728 in steps of 64, and the make-up codes of 1792 to 2560
        // that both colours share.
        private static readonly string[] WhiteTerminating = ("00110101 000111 0111 1000 1011 1100 1110 1111 10011 10100 00111 01000 001000 000011 110100 110101 " +
            "101010 101011 0100111 0001100 0001000 0010111 0000011 0000100 0101000 0101011 0010011 0100100 0011000 00000010 00000011 00011010 " +
            "00011011 00010010 00010011 00010100 00010101 00010110 00010111 00101000 00101001 00101010 00101011 00101100 00101101 00000100 00000101 00001010 " +
            "00001011 01010010 01010011 01010100 01010101 00100100 00100101 01011000 01011001 01011010 01011011 01001010 01001011 00110010 00110011 00110100").Split(' ');
        private static readonly string[] WhiteMakeUp = ("11011 10010 010111 0110111 00110110 00110111 01100100 01100101 01101000 01100111 011001100 011001101 011010010 011010011 " +
            "011010100 011010101 011010110 011010111 011011000 011011001 011011010 011011011 010011000 010011001 010011010 011000 010011011").Split(' ');
        private static readonly string[] BlackTerminating = ("0000110111 010 11 10 011 0011 0010 00011 000101 000100 0000100 0000101 0000111 00000100 00000111 000011000 " +
            "0000010111 0000011000 0000001000 00001100111 00001101000 00001101100 00000110111 00000101000 00000010111 00000011000 000011001010 000011001011 000011001100 000011001101 000001101000 000001101001 " +
            "000001101010 000001101011 000011010010 000011010011 000011010100 000011010101 000011010110 000011010111 000001101100 000001101101 000011011010 000011011011 000001010100 000001010101 000001010110 000001010111 " +
            "000001100100 000001100101 000001010010 000001010011 000000100100 000000110111 000000111000 000000100111 000000101000 000001011000 000001011001 000000101011 000000101100 000001011010 000001100110 000001100111").Split(' ');
        private static readonly string[] BlackMakeUp = ("0000001111 000011001000 000011001001 000001011011 000000110011 000000110100 000000110101 0000001101100 0000001101101 0000001001010 0000001001011 0000001001100 0000001001101 0000001110010 " +
            "0000001110011 0000001110100 0000001110101 0000001110110 0000001110111 0000001010010 0000001010011 0000001010100 0000001010101 0000001011010 0000001011011 0000001100100 0000001100101").Split(' ');
        private static readonly string[] ExtendedMakeUp = ("00000001000 00000001100 00000001101 000000010010 000000010011 000000010100 000000010101 000000010110 000000010111 000000011100 000000011101 000000011110 " +
            "000000011111").Split(' ');
        // Group 4 vertical mode codes for a1 - b1 from -3 to 3 (ITU-T T.6, table 1).
        private static readonly string[] Vertical = { "0000010", "000010", "010", "1", "011", "000011", "0000011" };

        private readonly byte[] m_Data;
        private readonly bool m_LittleEndian;
        /// <summary>
        /// The first page's tags with their values; a rational as numerator and denominator.
        /// </summary>
        private readonly Dictionary<int, uint[]> m_Tags = new Dictionary<int, uint[]>();
        private Bitmap m_Bitmap;

        public Tiff(string path)
        {
            m_Data = File.ReadAllBytes(path);
            m_LittleEndian = 0 < m_Data.Length && 'I' == m_Data[0];
            try
            {
                if (42 == Read(2, 2))
                {
                    var ifd = Read(4, 4);
                    for (var i = 0u; i < Read(ifd, 2); i++)
                    {
                        var entry = ifd + 2 + i * 12;
                        // Byte sizes of the field types 1 to 12; 8-byte values are read as two
                        // 4-byte halves.
                        var size = new[] { 1, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8 }[Math.Min(Read(entry + 2, 2), 13u) % 13];
                        var count = Read(entry + 4, 4);
                        var valueOffset = size * count <= 4 ? entry + 8 : Read(entry + 8, 4);
                        var values = new uint[Math.Min(count, (uint)m_Data.Length) * (8 == size ? 2 : 1)];
                        for (var k = 0u; k < values.Length; k++)
                        {
                            values[k] = Read(valueOffset + k * (uint)Math.Min(size, 4), Math.Min(size, 4));
                        }
                        m_Tags[(int)Read(entry, 2)] = values;
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Not a TIFF, or a damaged one: size and colour mode are then taken from the bitmap.
                m_Tags.Clear();
            }
        }

        /// <summary>
        /// The page as a bitmap, loaded on first use from the bytes read, so the file is not kept
        /// open. The Tiff owns it: setting another bitmap disposes the one it replaces.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (null == m_Bitmap)
                {
                    m_Bitmap = new Bitmap(new MemoryStream(m_Data));
                }
                return m_Bitmap;
            }
            set
            {
                if (value != m_Bitmap)
                {
                    DisposeBitmap();
                    m_Bitmap = value;
                }
            }
        }

        public void DisposeBitmap()
        {
            if (null != m_Bitmap)
            {
                m_Bitmap.Dispose();
                m_Bitmap = null;
            }
        }

        public Size SizePx
        {
            get { return m_Tags.ContainsKey(ImageWidth) ? new Size((int)Tag(ImageWidth, 0), (int)Tag(ImageLength, 0)) : Bitmap.Size; }
        }

        /// <summary>
        /// The page size in inches, from the pixel size and the resolution.
        /// </summary>
        public SizeF SizeIn
        {
            get { return new SizeF(SizePx.Width / Dpi(XResolution), SizePx.Height / Dpi(YResolution)); }
        }

        public BitmapExt.ColorMode ColorMode
        {
            get
            {
                if (!m_Tags.ContainsKey(ImageWidth))
                {
                    return PixelFormat.Format1bppIndexed == Bitmap.PixelFormat ? BitmapExt.ColorMode.Bw : BitmapExt.ColorMode.Color;
                }
                if (1 == Tag(SamplesPerPixel, 1))
                {
                    if (1 == Tag(BitsPerSample, 1))
                    {
                        return BitmapExt.ColorMode.Bw;
                    }
                    // WhiteIsZero or BlackIsZero; a palette page counts as colour.
                    if (2 > Tag(Photometric, 0))
                    {
                        return BitmapExt.ColorMode.Grayscale;
                    }
                }
                return BitmapExt.ColorMode.Color;
            }
        }

        /// <summary>
        /// The image data as PdfWriter declares it for the colour mode: CCITT group 4 (BlackIs1
        /// false) for a bitonal page, a one-component JPEG for a grey page and a three-component
        /// JPEG for a colour page. The file's own strip is taken as it is when it is a single strip
        /// in that form; otherwise the page is encoded from its bitmap.
        /// </summary>
        public byte[] StripDataForPdf
        {
            get
            {
                uint[] offsets;
                var single = m_Tags.TryGetValue(StripOffsets, out offsets) && 1 == offsets.Length;
                var compression = Tag(Compression, 1);
                var photometric = Tag(Photometric, 0);
                switch (ColorMode)
                {
                    case BitmapExt.ColorMode.Bw:
                        // PDF decodes CCITT data with 0 as black, as a WhiteIsZero (0) TIFF does; a
                        // BlackIsZero or least-significant-bit-first (FillOrder 2) strip is encoded
                        // afresh.
                        return single && 4 == compression && 0 == photometric && 1 == Tag(FillOrder, 1) ? Strip() : EncodeCcitt4(Luminance(), Bitmap.Width, Bitmap.Height);
                    case BitmapExt.ColorMode.Grayscale:
                        // The JPEG strip of a BlackIsZero page has the one component DeviceGray needs.
                        return single && 7 == compression && 1 == photometric ? Strip() : EncodeJpegGray(Luminance(), Bitmap.Width, Bitmap.Height);
                    default:
                        // A YCbCr JPEG strip is what DCTDecode turns into DeviceRGB by default.
                        if (single && 7 == compression && 6 == photometric)
                        {
                            return Strip();
                        }
                        using (var jpeg = new MemoryStream())
                        {
                            var parameters = new EncoderParameters(1);
                            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)JpegQuality);
                            Bitmap.Save(jpeg, Utilities.GetImageCodecInfo("image/jpeg"), parameters);
                            return jpeg.ToArray();
                        }
                }
            }
        }

        /// <summary>
        /// Appends the bitmap to a TIFF file as one more page, uncompressed RGB. It stands in for
        /// Image.SaveAdd where GDI+ lacks it (libgdiplus under Mono).
        /// </summary>
        internal static void AppendPage(string path, Bitmap bitmap)
        {
            var tiff = new Tiff(path);
            // Where the last page keeps the offset of the next one (0), which is to point at the new one.
            var next = 4u;
            while (0 != tiff.Read(next, 4))
            {
                var ifd = tiff.Read(next, 4);
                next = ifd + 2 + tiff.Read(ifd, 2) * 12;
            }

            var start = (uint)tiff.m_Data.Length;
            var page = new MemoryStream();
            // Writes a value in the file's byte order.
            Action<uint, int> put = (value, size) =>
            {
                for (var i = 0; i < size; i++)
                {
                    page.WriteByte((byte)(value >> 8 * (tiff.m_LittleEndian ? i : size - 1 - i)));
                }
            };
            // Offsets are kept even.
            put(0, (int)start % 2);
            var stripOffset = start + (uint)page.Length;
            int width = bitmap.Width, height = bitmap.Height;
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var row = new byte[width * 3];
                for (var y = 0; y < height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    // GDI+ keeps blue, green, red; TIFF wants red, green, blue.
                    for (var x = 0; x < row.Length; x += 3)
                    {
                        var blue = row[x];
                        row[x] = row[x + 2];
                        row[x + 2] = blue;
                    }
                    page.Write(row, 0, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            put(0, (int)page.Length % 2);
            // The resolutions in hundredths of dots per inch, then the three bits per sample.
            var resolutionOffset = start + (uint)page.Length;
            put((uint)(bitmap.HorizontalResolution * 100 + 0.5), 4);
            put(100, 4);
            put((uint)(bitmap.VerticalResolution * 100 + 0.5), 4);
            put(100, 4);
            put(8, 2);
            put(8, 2);
            put(8, 2);
            var newIfd = start + (uint)page.Length;
            // Tag, type (3 short, 4 long, 5 rational), count and value or offset, in tag order.
            var entries = new uint[,]
            {
                { ImageWidth, 4, 1, (uint)width }, { ImageLength, 4, 1, (uint)height }, { BitsPerSample, 3, 3, resolutionOffset + 16 },
                { Compression, 3, 1, 1 }, { Photometric, 3, 1, 2 }, { StripOffsets, 4, 1, stripOffset }, { SamplesPerPixel, 3, 1, 3 },
                { 278, 4, 1, (uint)height }, { StripByteCounts, 4, 1, (uint)(width * height * 3) },
                { XResolution, 5, 1, resolutionOffset }, { YResolution, 5, 1, resolutionOffset + 8 }, { ResolutionUnit, 3, 1, 2 }
            };
            put((uint)entries.GetLength(0), 2);
            for (var i = 0; i < entries.GetLength(0); i++)
            {
                put(entries[i, 0], 2);
                put(entries[i, 1], 2);
                put(entries[i, 2], 4);
                // A single short sits in the first two bytes of the value field.
                var isShort = 3 == entries[i, 1] && 1 == entries[i, 2];
                put(entries[i, 3], isShort ? 2 : 4);
                put(0, isShort ? 2 : 0);
            }
            put(0, 4);
            put(newIfd, 4);

            using (var file = new FileStream(path, FileMode.Open, FileAccess.Write))
            {
                file.Position = start;
                file.Write(page.GetBuffer(), 0, (int)page.Length - 4);
                file.Position = next;
                file.Write(page.GetBuffer(), (int)page.Length - 4, 4);
            }
        }

        private uint Read(uint offset, int size)
        {
            uint value = 0;
            for (var i = 0; i < size; i++)
            {
                value |= (uint)m_Data[offset + i] << 8 * (m_LittleEndian ? i : size - 1 - i);
            }
            return value;
        }

        /// <summary>
        /// The tag's first value, or the default value when the page has no such tag.
        /// </summary>
        private uint Tag(int tag, uint defaultValue)
        {
            uint[] values;
            return m_Tags.TryGetValue(tag, out values) && 0 < values.Length ? values[0] : defaultValue;
        }

        /// <summary>
        /// Dots per inch in one direction; without a usable resolution tag, the bitmap's, and
        /// 96 (as GDI+ gives on Windows) where the bitmap has none either (libgdiplus gives 0).
        /// </summary>
        private float Dpi(int tag)
        {
            uint[] values;
            var unit = Tag(ResolutionUnit, 2);
            if (m_Tags.TryGetValue(tag, out values) && 2 == values.Length && 0 != values[0] && 0 != values[1] && 1 != unit)
            {
                // Unit 2 is the inch, 3 the centimetre.
                return values[0] / (float)values[1] * (3 == unit ? 2.54f : 1f);
            }
            var dpi = XResolution == tag ? Bitmap.HorizontalResolution : Bitmap.VerticalResolution;
            return 0 < dpi ? dpi : 96f;
        }

        /// <summary>
        /// The single strip of the file; of a JPEG page with its tables in the JPEGTables tag (a
        /// JPEG stream of its own: SOI, tables, EOI), the tables are put in front of the strip in
        /// place of the strip's SOI, which gives one whole JPEG stream.
        /// </summary>
        private byte[] Strip()
        {
            var strip = new byte[Tag(StripByteCounts, 0)];
            Array.Copy(m_Data, Tag(StripOffsets, 0), strip, 0, strip.Length);
            uint[] tables;
            if (7 != Tag(Compression, 1) || !m_Tags.TryGetValue(JpegTables, out tables) || 4 > tables.Length)
            {
                return strip;
            }
            return tables.Take(tables.Length - 2).Select(value => (byte)value).Concat(strip.Skip(2)).ToArray();
        }

        /// <summary>
        /// Grey levels of the bitmap (0 black to 255 white), row by row.
        /// </summary>
        private byte[] Luminance()
        {
            var bitmap = Bitmap;
            var grey = new byte[bitmap.Width * bitmap.Height];
            var data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new byte[bitmap.Width * 4];
                for (var y = 0; y < bitmap.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    for (var x = 0; x < bitmap.Width; x++)
                    {
                        grey[y * bitmap.Width + x] = (byte)((row[x * 4 + 2] * 299 + row[x * 4 + 1] * 587 + row[x * 4] * 114) / 1000);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return grey;
        }

        /// <summary>
        /// CCITT group 4 (ITU-T T.6) data of the grey levels, below 128 black; white runs are
        /// white pixels, the end closed by EOFB.
        /// </summary>
        internal static byte[] EncodeCcitt4(byte[] grey, int width, int height)
        {
            var output = new List<byte>();
            int accumulator = 0, bits = 0;
            Action<string> put = code =>
            {
                foreach (var bit in code)
                {
                    accumulator = accumulator << 1 | bit - '0';
                    if (8 == ++bits)
                    {
                        output.Add((byte)accumulator);
                        accumulator = bits = 0;
                    }
                }
            };
            // A line is coded by its changing elements (the pixels whose colour differs from the
            // pixel before; before the line is white), so those at even indices turn to black. The
            // reference line of the first line is white. Each list is closed by the width three
            // times, so the look-ups past a0 stay inside.
            var reference = new List<int> { width, width, width };
            for (var y = 0; y < height; y++)
            {
                var coding = new List<int>();
                for (var x = 0; x < width; x++)
                {
                    if (grey[y * width + x] < 128 == (0 == coding.Count % 2))
                    {
                        coding.Add(x);
                    }
                }
                coding.AddRange(new[] { width, width, width });
                // a0 starts on an imaginary white pixel before the line.
                int a0 = -1, ia = 0, ib = 0;
                var white = true;
                while (a0 < width)
                {
                    while (coding[ia] <= a0)
                    {
                        ia++;
                    }
                    while (reference[ib] <= a0)
                    {
                        ib++;
                    }
                    // b1 is the first change past a0 to the colour opposite to a0's.
                    var jb = ib + ((0 == ib % 2) == white ? 0 : 1);
                    int a1 = coding[ia], b1 = reference[jb], b2 = reference[jb + 1];
                    if (b2 < a1)
                    {
                        // Pass mode.
                        put("0001");
                        a0 = b2;
                    }
                    else if (3 >= Math.Abs(a1 - b1))
                    {
                        put(Vertical[a1 - b1 + 3]);
                        a0 = a1;
                        white = !white;
                    }
                    else
                    {
                        // Horizontal mode: the runs a0a1 and a1a2.
                        put("001");
                        PutRun(put, a1 - Math.Max(a0, 0), white);
                        PutRun(put, coding[ia + 1] - a1, !white);
                        a0 = coding[ia + 1];
                    }
                }
                reference = coding;
            }
            put("000000000001000000000001");
            put("0000000".Substring(0, (8 - bits) % 8));
            return output.ToArray();
        }

        private static void PutRun(Action<string> put, int run, bool white)
        {
            for (; 2560 <= run; run -= 2560)
            {
                put(ExtendedMakeUp[12]);
            }
            if (64 <= run)
            {
                put(1792 <= run ? ExtendedMakeUp[run / 64 - 28] : (white ? WhiteMakeUp : BlackMakeUp)[run / 64 - 1]);
                run %= 64;
            }
            put((white ? WhiteTerminating : BlackTerminating)[run]);
        }

        /// <summary>
        /// A baseline JPEG with one component of the grey levels. GDI+ (and libgdiplus) write three
        /// components even for an 8-bit grey bitmap, while PdfWriter declares DeviceGray.
        /// </summary>
        private static byte[] EncodeJpegGray(byte[] grey, int width, int height)
        {
            // The luminance quantization table of ITU-T T.81 annex K.1, scaled for the quality as
            // the IJG library does.
            var scale = 50 > JpegQuality ? 5000 / JpegQuality : 200 - 2 * JpegQuality;
            var quant = new[] { 16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
                18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99 }
                .Select(value => Math.Min(255, Math.Max(1, (value * scale + 50) / 100))).ToArray();
            // Block positions in zigzag order, diagonal by diagonal.
            var zigzag = new int[64];
            for (int sum = 0, k = 0; sum < 15; sum++)
            {
                for (var i = 0; i < 8; i++)
                {
                    var row = 0 == sum % 2 ? Math.Min(sum, 7) - i : Math.Max(0, sum - 7) + i;
                    if (0 <= row && 8 > row && 0 <= sum - row && 8 > sum - row)
                    {
                        zigzag[k++] = row * 8 + sum - row;
                    }
                }
            }
            // The luminance Huffman tables of annex K.3: code counts by length, then symbols. The
            // AC symbols after the first 39 follow in ascending order.
            var dcBits = new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
            var dcSymbols = Enumerable.Range(0, 12).Select(value => (byte)value).ToArray();
            var acBits = new byte[] { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7D };
            var acFirst = new byte[] { 0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14, 0x32,
                0x81, 0x91, 0xA1, 0x08, 0x23, 0x42, 0xB1, 0xC1, 0x15, 0x52, 0xD1, 0xF0, 0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0A };
            var acSymbols = acFirst.Concat(Enumerable.Range(0, 256).Select(value => (byte)value).Where(value => 1 <= (value & 15) && 10 >= (value & 15) && !acFirst.Contains(value))).ToArray();
            int[] dcCode = new int[256], dcSize = new int[256], acCode = new int[256], acSize = new int[256];
            foreach (var table in new[] { Tuple.Create(dcBits, dcSymbols, dcCode, dcSize), Tuple.Create(acBits, acSymbols, acCode, acSize) })
            {
                for (int length = 1, code = 0, k = 0; 16 >= length; length++, code <<= 1)
                {
                    for (var i = 0; i < table.Item1[length - 1]; i++, code++, k++)
                    {
                        table.Item3[table.Item2[k]] = code;
                        table.Item4[table.Item2[k]] = length;
                    }
                }
            }

            // SOI, DQT, SOF0 (8 bits, one component, no subsampling), DHT (DC, AC), SOS.
            var output = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            output.AddRange(zigzag.Select(i => (byte)quant[i]));
            output.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            output.AddRange(new byte[] { 0xFF, 0xC4, 0, 31, 0x00 }.Concat(dcBits).Concat(dcSymbols));
            output.AddRange(new byte[] { 0xFF, 0xC4, 0, 181, 0x10 }.Concat(acBits).Concat(acSymbols));
            output.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0x00, 0, 63, 0 });

            int accumulator = 0, bits = 0;
            // Writes the lowest length bits of the value, a 0 stuffed after each 0xFF byte.
            Action<int, int> put = (value, length) =>
            {
                for (var i = length - 1; 0 <= i; i--)
                {
                    accumulator = accumulator << 1 | value >> i & 1;
                    if (8 == ++bits)
                    {
                        output.Add((byte)accumulator);
                        if (0xFF == accumulator)
                        {
                            output.Add(0);
                        }
                        accumulator = bits = 0;
                    }
                }
            };
            // A coefficient as the symbol (zero run, bit count) and its bits, negatives as one less.
            Action<int, int, int[], int[]> putValue = (value, run, code, size) =>
            {
                var length = 0;
                while (0 < Math.Abs(value) >> length)
                {
                    length++;
                }
                put(code[run << 4 | length], size[run << 4 | length]);
                put(0 > value ? value + (1 << length) - 1 : value, length);
            };
            var cosine = new double[64];
            for (var i = 0; i < 64; i++)
            {
                cosine[i] = (0 == i / 8 ? Math.Sqrt(0.125) : 0.5) * Math.Cos((2 * (i % 8) + 1) * (i / 8) * Math.PI / 16);
            }
            var block = new double[64];
            var rows = new double[64];
            var previousDc = 0;
            for (var top = 0; top < height; top += 8)
            {
                for (var left = 0; left < width; left += 8)
                {
                    // A block past the right or bottom edge repeats the last column or row.
                    for (var i = 0; i < 64; i++)
                    {
                        block[i] = grey[Math.Min(top + i / 8, height - 1) * width + Math.Min(left + i % 8, width - 1)] - 128;
                    }
                    // The two-dimensional DCT as one-dimensional ones over the rows, then the columns.
                    for (var i = 0; i < 64; i++)
                    {
                        rows[i] = 0;
                        for (var x = 0; x < 8; x++)
                        {
                            rows[i] += block[i / 8 * 8 + x] * cosine[i % 8 * 8 + x];
                        }
                    }
                    for (var i = 0; i < 64; i++)
                    {
                        block[i] = 0;
                        for (var y = 0; y < 8; y++)
                        {
                            block[i] += rows[y * 8 + i % 8] * cosine[i / 8 * 8 + y];
                        }
                    }
                    var dc = (int)Math.Round(block[0] / quant[0]);
                    putValue(dc - previousDc, 0, dcCode, dcSize);
                    previousDc = dc;
                    var run = 0;
                    for (var k = 1; k < 64; k++)
                    {
                        var ac = (int)Math.Round(block[zigzag[k]] / quant[zigzag[k]]);
                        if (0 == ac)
                        {
                            run++;
                            continue;
                        }
                        // ZRL for each 16 zeros, then the coefficient.
                        for (; 15 < run; run -= 16)
                        {
                            put(acCode[0xF0], acSize[0xF0]);
                        }
                        putValue(ac, run, acCode, acSize);
                        run = 0;
                    }
                    if (0 < run)
                    {
                        // EOB
                        put(acCode[0], acSize[0]);
                    }
                }
            }
            // The last byte is filled with 1 bits; EOI.
            put(0x7F, (8 - bits) % 8);
            output.AddRange(new byte[] { 0xFF, 0xD9 });
            return output.ToArray();
        }
    }
}
