using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CB_Email_3._3.Common.PdfLib;
using CB_Email_3._3.PDF;
using CB_Email_3._3.TIF;
using GALRANIA.Common;
using GALRANIA.Common.PdfLib;
using Kofax.Eclipse.Base;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// The page image converters. Test pages are TIFF files written here (libgdiplus writes no
    /// bitonal or grey TIFF): 400 x 300 pixels at 200 dpi, i.e. 144 x 108 points, the top left
    /// quarter setBitIsBlack, the top right quarter the page's own shade (white, mid grey or red), the
    /// bottom half white. Rendered at 36 dpi a page is 72 x 54 pixels.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// Every test page has this size, and Zone, Bitonal and Pixels all index its pixels row by
        /// row.
        /// </summary>
        private const int Width = 400, Height = 300;

        /// <summary>
        /// Each instance gets its own folder. xUnit makes one instance per test, so tests never
        /// share files, and Dispose removes the folder with all it holds.
        /// </summary>
        private readonly string m_Directory = Path.Combine(Path.GetTempPath(), "ConverterTests" + Guid.NewGuid().ToString("N"));

        private class TestPage : IPage
        {
            public int Number { get; set; }
            public int SheetNumber { get { return Number; } }
            public DateTime CreationDateTime { get { return DateTime.Now; } }
            public string OutputFileName { get; set; }
        }

        private class TestDocument : IDocument
        {
            private readonly string[] m_Files;

            public TestDocument(params string[] files)
            {
                m_Files = files;
            }

            public int Number { get { return 1; } }
            public DateTime CreationDateTime { get { return DateTime.Now; } }
            public int IndexDataCount { get { return 0; } }
            public Guid GetIndexDataId(int position) { return Guid.Empty; }
            public string GetIndexDataLabel(int position) { return null; }
            public string GetIndexDataValue(int position) { return null; }
            public string GetIndexDataValue(string label) { return null; }
            public int PageCount { get { return m_Files.Length; } }
            /// <summary>
            /// Page numbers start at 1, so page 1 is the first file given.
            /// </summary>
            public IPage GetPage(int pageNumber) { return new TestPage { Number = pageNumber, OutputFileName = m_Files[pageNumber - 1] }; }
        }

        public ConverterTests()
        {
            Directory.CreateDirectory(m_Directory);
        }

        public void Dispose()
        {
            Directory.Delete(m_Directory, true);
        }

        [Fact]
        public void PdfAndPdfAShowEveryPageOfEachColourMode()
        {
            // Bitonal pages: WhiteIsZero and BlackIsZero, uncompressed and group 4 (the group 4
            // data taken from the converter's own encoding of a WhiteIsZero page).
            var bw = Bitonal("bw0.tif", 0, 1, false);
            var g4 = new Tiff(bw).StripDataForPdf;
            // These inverted bits are written below with photometric 1, so after the swap this
            // page shows the same picture as the others.
            var g4Inverted = new Tiff(Bitonal("bwi.tif", 0, 1, true)).StripDataForPdf;
            // All four pages must look alike. Each group 4 strip is written with the photometric
            // of the page it was encoded from, so its bits keep their meaning.
            var bitonal = new TestDocument(bw, Bitonal("bw1.tif", 1, 1, false), WriteTiff("g40.tif", 1, 1, 0, 4, g4), WriteTiff("g41.tif", 1, 1, 1, 4, g4Inverted));
            // Grey and colour pages: uncompressed and as a JPEG strip.
            var grey = WriteTiff("grey.tif", 1, 8, 1, 1, Pixels(1, zone => new[] { 0, 128, 255 }[zone]));
            var greyDocument = new TestDocument(grey, WriteTiff("greyjpeg.tif", 1, 8, 1, 7, new Tiff(grey).StripDataForPdf));
            // Zone 1 of this page becomes 200, 0, 0 (see Pixels), which is the red quarter checked
            // below.
            var colour = WriteTiff("colour.tif", 3, 8, 2, 1, Pixels(3, zone => new[] { 0, 200, 255 }[zone]));
            var colourDocument = new TestDocument(colour, WriteTiff("colourjpeg.tif", 3, 8, 6, 7, new Tiff(colour).StripDataForPdf));

            var converters = new IDocumentOutputConverter[] { new ExporterImageImageOnlyPdf(), new ExporterImageImageOnlyPdfA() };
            foreach (var converter in converters)
            {
                foreach (var document in new[] { bitonal, greyDocument, colourDocument })
                {
                    var pdf = Path.Combine(m_Directory, "out.pdf");
                    converter.Convert(document, pdf);
                    var info = Run("pdfinfo", "\"" + pdf + "\"");
                    // The spacing follows pdfinfo's aligned columns, and the trailing newline
                    // keeps a count of 1 from matching 12.
                    Assert.Contains("Pages:           " + document.PageCount + "\n", info);
                    Assert.Contains("Page size:       144 x 108 pts\n", info);
                    for (var page = 1; page <= document.PageCount; page++)
                    {
                        var pixels = Render(pdf, page);
                        // At 36 dpi a row is 72 pixels of 3 bytes each. Row 9, column 54 lies in
                        // the top right quarter (columns 36 to 71, rows 0 to 26), near pixel 300,
                        // 50 of the 400 x 300 page.
                        var topRight = pixels.Skip((9 * 72 + 54) * 3).Take(3).ToArray();
                        // Row 9, column 12 maps to about pixel 67, 50, inside the black quarter.
                        // The limits 64 and 192 leave a margin for rendering.
                        Assert.True(pixels.Skip((9 * 72 + 12) * 3).Take(3).All(value => 64 > value), "setBitIsBlack quarter, page " + page);
                        // Row 40 is past row 26, so it lies in the white bottom half.
                        Assert.True(pixels.Skip((40 * 72 + 36) * 3).Take(3).All(value => 192 < value), "white half, page " + page);
                        if (bitonal == document)
                        {
                            Assert.True(topRight.All(value => 192 < value), "white quarter, page " + page);
                        }
                        else if (greyDocument == document)
                        {
                            // This allows the grey level of 128 to be off by up to 28 either way.
                            Assert.True(topRight.All(value => 100 < value && 156 > value), "grey quarter, page " + page);
                        }
                        else
                        {
                            // This checks for the 200, 0, 0 red, with a margin on each channel.
                            Assert.True(150 < topRight[0] && 60 > topRight[1] && 60 > topRight[2], "red quarter, page " + page);
                        }
                    }
                }
            }
        }

        [Fact]
        public void PdfAKeepsItsLevelThroughSettingsAndCarriesMetadataAndOutputIntent()
        {
            var document = new TestDocument(Bitonal("bw.tif", 0, 1, false));
            foreach (var level in new[] { PdfWriter.Compliance.PdfA1b, PdfWriter.Compliance.PdfA2b })
            {
                var settings = new MemoryStream();
                // One instance writes the settings and a fresh one reads them, so the level must
                // survive the stream and not just the property.
                new ExporterImageImageOnlyPdfA { Compliance = level }.SerializeSettings(settings);
                var converter = new ExporterImageImageOnlyPdfA();
                converter.DeserializeSettings(new MemoryStream(settings.ToArray()));
                Assert.Equal(level, converter.Compliance);

                var pdf = Path.Combine(m_Directory, "a.pdf");
                converter.Convert(document, pdf);
                var metadata = Run("pdfinfo", "-meta \"" + pdf + "\"");
                // PDF/A-1b must report part 1 and PDF/A-2b part 2, both with conformance B.
                Assert.Contains(string.Format("<pdfaid:part>{0}</pdfaid:part>", PdfWriter.Compliance.PdfA1b == level ? 1 : 2), metadata);
                Assert.Contains("<pdfaid:conformance>B</pdfaid:conformance>", metadata);
                var bytes = File.ReadAllBytes(pdf);
                // GTS_PDFA1 is the output intent subtype for every PDF/A part, and /ID is the file
                // identifier that PDF/A requires.
                Assert.Contains("/S /GTS_PDFA1", Encoding.ASCII.GetString(bytes));
                Assert.Contains("/ID [<", Encoding.ASCII.GetString(bytes));
                // The profile is embedded as it is (Latin-1 maps each byte to one character).
                var latin1 = Encoding.GetEncoding(28591);
                Assert.Contains(latin1.GetString(Resource.sRGB), latin1.GetString(bytes));
            }
        }

        [Fact]
        public void OutputIntentProfileIsZlibSrgbWithD50Colorants()
        {
            var zlib = Resource.sRGB;
            // This checks for a zlib stream: its first two bytes, read big-endian, form a multiple
            // of 31.
            Assert.Equal(0, (zlib[0] * 256 + zlib[1]) % 31);
            var profile = new MemoryStream();
            // Skipping the 2-byte zlib header and the 4-byte Adler-32 trailer leaves the raw
            // deflate data that DeflateStream reads.
            using (var inflate = new DeflateStream(new MemoryStream(zlib, 2, zlib.Length - 6), CompressionMode.Decompress))
            {
                inflate.CopyTo(profile);
            }
            var icc = profile.ToArray();
            // Numbers in an ICC profile are big-endian.
            Func<int, uint> read = at => (uint)(icc[at] << 24 | icc[at + 1] << 16 | icc[at + 2] << 8 | icc[at + 3]);
            // This computes the Adler-32 of the inflated profile. It must equal the big-endian
            // trailer, which proves the whole profile was inflated and not just part of it.
            uint a = 1, b = 0;
            foreach (var value in icc)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            Assert.Equal(b << 16 | a, (uint)(zlib[zlib.Length - 4] << 24 | zlib[zlib.Length - 3] << 16 | zlib[zlib.Length - 2] << 8 | zlib[zlib.Length - 1]));
            // The first header field holds the size of the whole profile.
            Assert.Equal((uint)icc.Length, read(0));
            // These fields are the display device class, RGB data and the XYZ connection space,
            // followed by the acsp signature at offset 36.
            Assert.Equal("mntrRGB XYZ ", Encoding.ASCII.GetString(icc, 12, 12));
            Assert.Equal("acsp", Encoding.ASCII.GetString(icc, 36, 4));
            // Byte 8 holds the major version, which must be 2.
            Assert.Equal(2, icc[8]);
            // The colorants: published sRGB values, adding up to the D50 white.
            var tags = Enumerable.Range(0, (int)read(128)).ToDictionary(i => Encoding.ASCII.GetString(icc, 132 + i * 12, 4), i => (int)read(136 + i * 12));
            // An XYZ tag has 8 bytes of type and reserved space before its values. Each value is
            // s15Fixed16, so 65536 stands for 1.0.
            var colorants = new[] { "rXYZ", "gXYZ", "bXYZ" }.Select(tag => Enumerable.Range(0, 3).Select(i => (int)read(tags[tag] + 8 + i * 4) / 65536.0).ToArray()).ToArray();
            Assert.Equal(new[] { 0.4361, 0.2225, 0.0139 }, colorants[0], new Tolerance(0.0005));
            Assert.Equal(new[] { 0.3851, 0.7169, 0.0971 }, colorants[1], new Tolerance(0.0005));
            Assert.Equal(new[] { 0.9642, 1.0, 0.8249 }, Enumerable.Range(0, 3).Select(i => colorants.Sum(colorant => colorant[i])), new Tolerance(0.0005));
            Assert.Contains("rTRC", tags.Keys);
        }

        [Fact]
        public void TifUncompressedKeepsFormatAndScaleThroughSettingsAndWritesEveryPage()
        {
            var document = new TestDocument(Bitonal("bw.tif", 0, 1, false), WriteTiff("colour.tif", 3, 8, 2, 1, Pixels(3, zone => new[] { 0, 200, 255 }[zone])));
            foreach (var scale in new[] { 50, 0 })
            {
                var stored = new MemoryStream();
                // These settings are written by hand in their stored order (a leading 0, then
                // format, then scale). They are read by one instance and written again, so both
                // the read and the write path must keep the values.
                using (var serializer = new Serializer(stored))
                {
                    serializer.Write(0);
                    serializer.Write((int)ExporterImageImageOnlyTif.TiffFormat.Uncompressed);
                    serializer.Write(scale);
                }
                var settings = new MemoryStream();
                var first = new ExporterImageImageOnlyTif();
                first.DeserializeSettings(new MemoryStream(stored.ToArray()));
                first.SerializeSettings(settings);
                var converter = new ExporterImageImageOnlyTif();
                converter.DeserializeSettings(new MemoryStream(settings.ToArray()));

                var tif = Path.Combine(m_Directory, "out" + scale + ".tif");
                converter.Convert(new List<IDocumentOutputConverter>(), document, tif);
                using (var bitmap = new Bitmap(tif))
                {
                    // The output has one frame per page.
                    Assert.Equal(2, bitmap.GetFrameCount(FrameDimension.Page));
                    // 0 keeps the size.
                    var divisor = 0 == scale ? 1 : 2;
                    // The sample points 50,50, 300,50 and 200,250 lie in zones 0, 1 and 2. Scale
                    // 50 halves them along with the size, so 400 x 300 becomes 200 x 150.
                    for (var frame = 0; frame < 2; frame++)
                    {
                        bitmap.SelectActiveFrame(FrameDimension.Page, frame);
                        Assert.Equal(new Size(Width / divisor, Height / divisor), bitmap.Size);
                        Assert.True(64 > bitmap.GetPixel(50 / divisor, 50 / divisor).R);
                        var topRight = bitmap.GetPixel(300 / divisor, 50 / divisor);
                        // Frame 0 is the bitonal page with its white quarter, and frame 1 is the
                        // colour page with its red one.
                        Assert.True(0 == frame ? 192 < topRight.G : 150 < topRight.R && 60 > topRight.G);
                        Assert.True(192 < bitmap.GetPixel(200 / divisor, 250 / divisor).B);
                    }
                }
            }
        }

        /// <summary>
        /// A bitonal page; inverted, the image is swapped setBitIsBlack for white.
        /// </summary>
        private string Bitonal(string name, int photometric, int compression, bool inverted)
        {
            // With photometric 0 a set bit is black. With 1 the zone 0 bits stay clear instead, so
            // both give the same picture.
            var setBitIsBlack = 0 == photometric;
            // Each row starts on a byte: 400 pixels take 50 bytes a row, 15000 bytes in all.
            var strip = new byte[(Width + 7) / 8 * Height];
            for (var i = 0; i < Width * Height; i++)
            {
                // This reads as ((zone 0) == setBitIsBlack) != inverted. A bit is set where it
                // must mean black, or everywhere else when inverted.
                if ((0 == Zone(i)) == setBitIsBlack != inverted)
                {
                    // The most significant bit comes first: column 9 of a row sets 0x40 in that
                    // row's second byte.
                    strip[i / Width * ((Width + 7) / 8) + i % Width / 8] |= (byte)(0x80 >> i % Width % 8);
                }
            }
            return WriteTiff(name, 1, 1, photometric, compression, strip);
        }

        /// <summary>
        /// Uncompressed 8-bit samples: each of the samples of a pixel the level of its zone, only
        /// red in the colour zone (1) of a colour page.
        /// </summary>
        private static byte[] Pixels(int samples, Func<int, int> level)
        {
            // Sample 0 of each pixel takes its zone's level, and in zone 1 the other samples are
            // 0. A one-sample page therefore keeps its grey there, while a colour page turns red.
            return Enumerable.Range(0, Width * Height * samples).Select(i => (byte)(0 < i % samples && 1 == Zone(i / samples) ? 0 : level(Zone(i / samples)))).ToArray();
        }

        /// <summary>
        /// 0 for the setBitIsBlack quarter, 1 for the top right quarter, 2 for the white half.
        /// </summary>
        private static int Zone(int pixel)
        {
            // Pixels run row by row: pixel 250 is row 0, column 250, zone 1, and pixel 60000 is
            // row 150, zone 2.
            return Height / 2 <= pixel / Width ? 2 : Width / 2 <= pixel % Width ? 1 : 0;
        }

        private string WriteTiff(string name, int samples, int bits, int photometric, int compression, byte[] strip)
        {
            return WriteTiff(Path.Combine(m_Directory, name), Width, Height, samples, bits, photometric, compression, strip);
        }

        /// <summary>
        /// A little-endian TIFF of one strip at 200 dpi.
        /// </summary>
        internal static string WriteTiff(string path, int width, int height, int samples, int bits, int photometric, int compression, byte[] strip)
        {
            var file = new MemoryStream();
            var writer = new BinaryWriter(file);
            // The header is the little-endian byte order mark and 42, then a zero offset to the
            // first IFD that is filled in once the IFD's place is known.
            writer.Write(new byte[] { 0x49, 0x49, 42, 0, 0, 0, 0, 0 });
            // The strip follows the 8-byte header, so its offset is always 8.
            writer.Write(strip);
            // One pad byte follows an odd-length strip, so that the values and the IFD start on an
            // even offset as TIFF asks.
            writer.Write(new byte[file.Length % 2]);
            var resolutionOffset = (uint)file.Length;
            // The value 200/1 serves as both resolutions. The bits-per-sample list follows 8 bytes
            // later as three shorts plus a pad short, e.g. 8, 8, 8, 0. A one-sample page stores
            // its bits in the entry itself instead.
            writer.Write(new uint[] { 200, 1, (uint)(bits << 16 | bits), (uint)bits }.SelectMany(BitConverter.GetBytes).ToArray());
            var ifd = (uint)file.Length;
            // Tag, type (3 short, 4 long, 5 rational), count, value or offset.
            var entries = new uint[,]
            {
                { 256, 4, 1, (uint)width }, { 257, 4, 1, (uint)height }, { 258, 3, (uint)samples, 1 == samples ? (uint)bits : resolutionOffset + 8 },
                { 259, 3, 1, (uint)compression }, { 262, 3, 1, (uint)photometric }, { 273, 4, 1, 8 }, { 277, 3, 1, (uint)samples },
                { 278, 4, 1, (uint)height }, { 279, 4, 1, (uint)strip.Length }, { 282, 5, 1, resolutionOffset }, { 283, 5, 1, resolutionOffset }, { 296, 3, 1, 2 }
            };
            // TIFF requires the entries to stay sorted by tag.
            writer.Write((ushort)entries.GetLength(0));
            for (var i = 0; i < entries.GetLength(0); i++)
            {
                writer.Write((ushort)entries[i, 0]);
                writer.Write((ushort)entries[i, 1]);
                writer.Write(entries[i, 2]);
                writer.Write(entries[i, 3]);
            }
            // A zero next-IFD offset ends the file after one page.
            writer.Write(0u);
            // This patches the header's IFD offset, which was left zero above.
            file.Position = 4;
            writer.Write(ifd);
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        /// <summary>
        /// The RGB pixels of a page rendered at 36 dpi.
        /// </summary>
        private byte[] Render(string pdf, int page)
        {
            var prefix = Path.Combine(m_Directory, "page");
            // With -singlefile the output is named as the prefix plus .ppm, with no page number.
            Run("pdftoppm", string.Format("-r 36 -f {0} -l {0} -singlefile \"{1}\" \"{2}\"", page, pdf, prefix));
            var ppm = File.ReadAllBytes(prefix + ".ppm");
            // The header: P6, width, height and maximum value, each closed by one white space.
            var position = 0;
            // This skips each field and exactly one white space after it, so it assumes there are
            // no comment lines. A maximum value of 255 means one byte per sample.
            for (var field = 0; field < 4; field++, position++)
            {
                while (!char.IsWhiteSpace((char)ppm[position]))
                {
                    position++;
                }
            }
            return ppm.Skip(position).ToArray();
        }

        internal static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                // Standard error is read in the background while standard output is read here, so
                // a full pipe on either side cannot stall the program.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // If the tool exits with an error, the test fails and shows the tool's error
                // output.
                Assert.True(0 == process.ExitCode, program + ": " + error.Result);
                return output;
            }
        }

        private class Tolerance : IEqualityComparer<double>
        {
            private readonly double m_Tolerance;

            public Tolerance(double tolerance)
            {
                m_Tolerance = tolerance;
            }

            public bool Equals(double x, double y) { return Math.Abs(x - y) <= m_Tolerance; }
            /// <summary>
            /// The hash is constant: values within the tolerance count as equal, so they must never
            /// hash apart.
            /// </summary>
            public int GetHashCode(double value) { return 0; }
        }
    }
}
