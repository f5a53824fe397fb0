using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace CB_Email_3._3.Common.PdfLib
{
    /// <summary>
    /// Fixed data of the PDF/A files: the XMP metadata packet and the sRGB output intent profile.
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// The start of the XMP packet, plain ASCII, since PdfWriter encodes it with the system
        /// code page.
        /// </summary>
        internal const string Metadata1 = "<?xpacket begin=\"";

        /// <summary>
        /// The rest of the XMP packet (PdfWriter encodes it as UTF-8, which makes the byte order
        /// mark the packet begins with) as a format of PdfWriter's arguments: {0} the PDF/A part,
        /// {4} the date, {5} the document id, {6} the conformance letter and {7} the producer; {1}
        /// to {3} are not used.
        /// </summary>
        internal const string Metadata2 = "\uFEFF" + @""" id=""W5M0MpCehiHzreSzNTczkc9d""?>
<x:xmpmeta xmlns:x=""adobe:ns:meta/"">
 <rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"">
  <rdf:Description rdf:about="""" xmlns:pdfaid=""http://www.aiim.org/pdfa/ns/id/"">
   <pdfaid:part>{0}</pdfaid:part>
   <pdfaid:conformance>{6}</pdfaid:conformance>
  </rdf:Description>
  <rdf:Description rdf:about="""" xmlns:xmp=""http://ns.adobe.com/xap/1.0/"">
   <xmp:CreateDate>{4}</xmp:CreateDate>
   <xmp:ModifyDate>{4}</xmp:ModifyDate>
  </rdf:Description>
  <rdf:Description rdf:about="""" xmlns:xmpMM=""http://ns.adobe.com/xap/1.0/mm/"">
   <xmpMM:DocumentID>uuid:{5}</xmpMM:DocumentID>
  </rdf:Description>
  <rdf:Description rdf:about="""" xmlns:pdf=""http://ns.adobe.com/pdf/1.3/"">
   <pdf:Producer>{7}</pdf:Producer>
  </rdf:Description>
 </rdf:RDF>
</x:xmpmeta>
<?xpacket end=""w""?>";

        private static readonly byte[] m_sRGB = Zlib(SrgbProfile());

        /// <summary>
        /// An sRGB ICC profile (version 2, matrix and curves), zlib-compressed for FlateDecode.
        /// </summary>
        internal static byte[] sRGB
        {
            get { return m_sRGB; }
        }

        /// <summary>
        /// Computes the profile from the published sRGB definition (IEC 61966-2-1): the primaries
        /// and D65 white give the RGB to XYZ matrix, whose columns, adapted to the D50 white of the
        /// profile connection space by the Bradford transform, are the colorants; the tone curve
        /// is sampled.
        /// </summary>
        private static byte[] SrgbProfile()
        {
            double[] x = { 0.64, 0.30, 0.15, 0.3127 }, y = { 0.33, 0.60, 0.06, 0.3290 };
            // XYZ (Y = 1) of red, green, blue as columns, and of the white.
            var primaries = new double[3, 3];
            for (var i = 0; i < 3; i++)
            {
                primaries[0, i] = x[i] / y[i];
                primaries[1, i] = 1;
                primaries[2, i] = (1 - x[i] - y[i]) / y[i];
            }
            var d65 = new[] { x[3] / y[3], 1, (1 - x[3] - y[3]) / y[3] };
            var d50 = new[] { 0.9642, 1, 0.8249 };
            // Each primary scaled so that the three add up to the white.
            var weights = Multiply(Inverse(primaries), d65);
            var bradford = new[,] { { 0.8951, 0.2664, -0.1614 }, { -0.7502, 1.7135, 0.0367 }, { 0.0389, -0.0685, 1.0296 } };
            double[] coneD65 = Multiply(bradford, d65), coneD50 = Multiply(bradford, d50);
            var colorants = new double[3][];
            for (var i = 0; i < 3; i++)
            {
                var cone = Multiply(bradford, Enumerable.Range(0, 3).Select(row => primaries[row, i] * weights[i]).ToArray());
                colorants[i] = Multiply(Inverse(bradford), Enumerable.Range(0, 3).Select(row => cone[row] * coneD50[row] / coneD65[row]).ToArray());
            }

            var curve = new MemoryStream();
            Write(curve, "curv", 0, 1024);
            for (var i = 0; i < 1024; i++)
            {
                var value = i / 1023.0;
                Write(curve, (uint)Math.Round(65535 * (0.04045 >= value ? value / 12.92 : Math.Pow((value + 0.055) / 1.055, 2.4))), 2);
            }
            var description = "sRGB IEC61966-2.1";
            var tags = new List<Tuple<string, byte[]>>
            {
                Tuple.Create("desc", Bytes("desc", 0, (uint)description.Length + 1, description + "\0", 0, 0, new byte[70])),
                Tuple.Create("cprt", Bytes("text", 0, "No copyright, use freely\0")),
                Tuple.Create("wtpt", Xyz(d65)),
                Tuple.Create("rXYZ", Xyz(colorants[0])),
                Tuple.Create("gXYZ", Xyz(colorants[1])),
                Tuple.Create("bXYZ", Xyz(colorants[2])),
                Tuple.Create("rTRC", curve.ToArray()),
                Tuple.Create("gTRC", curve.ToArray()),
                Tuple.Create("bTRC", curve.ToArray())
            };

            // Tag data follows the header and the tag table, each on a 4-byte boundary.
            var data = new MemoryStream();
            var table = new MemoryStream();
            Write(table, (uint)tags.Count);
            foreach (var tag in tags)
            {
                Write(table, tag.Item1, (uint)(128 + 4 + 12 * tags.Count + data.Length), (uint)tag.Item2.Length);
                data.Write(tag.Item2, 0, tag.Item2.Length);
                data.SetLength((data.Length + 3) / 4 * 4);
                data.Position = data.Length;
            }
            var profile = new MemoryStream();
            // Header: size, CMM, version 2.1, display class, RGB data, XYZ connection space, date,
            // signature, platform, flags, maker, model, attributes, perceptual intent, D50.
            Write(profile, (uint)(128 + table.Length + data.Length), 0, 0x02100000, "mntrRGB XYZ ");
            Write(profile, 2024u << 16 | 1, 1u << 16, 0, "acsp", 0, 0, 0, 0, 0, 0, 0);
            profile.Write(Xyz(d50), 8, 12);
            profile.SetLength(128);
            profile.Position = 128;
            table.WriteTo(profile);
            data.WriteTo(profile);
            return profile.ToArray();
        }

        /// <summary>
        /// An XYZType tag of the values as s15Fixed16 numbers.
        /// </summary>
        private static byte[] Xyz(double[] xyz)
        {
            return Bytes("XYZ ", 0, (uint)Math.Round(xyz[0] * 65536), (uint)Math.Round(xyz[1] * 65536), (uint)Math.Round(xyz[2] * 65536));
        }

        private static byte[] Bytes(params object[] values)
        {
            var stream = new MemoryStream();
            Write(stream, values);
            return stream.ToArray();
        }

        /// <summary>
        /// Writes numbers as big-endian 4-byte values, strings as ASCII and byte arrays as they are.
        /// </summary>
        private static void Write(Stream stream, params object[] values)
        {
            foreach (var value in values)
            {
                var bytes = value as byte[] ?? (value is string ? Encoding.ASCII.GetBytes((string)value) : BigEndian(Convert.ToUInt32(value), 4));
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static void Write(Stream stream, uint value, int size)
        {
            Write(stream, BigEndian(value, size));
        }

        private static byte[] BigEndian(uint value, int size)
        {
            return Enumerable.Range(0, size).Select(i => (byte)(value >> 8 * (size - 1 - i))).ToArray();
        }

        private static double[] Multiply(double[,] matrix, double[] vector)
        {
            return Enumerable.Range(0, 3).Select(row => Enumerable.Range(0, 3).Sum(column => matrix[row, column] * vector[column])).ToArray();
        }

        private static double[,] Inverse(double[,] m)
        {
            var inverse = new double[3, 3];
            var determinant = 0.0;
            for (var row = 0; row < 3; row++)
            {
                for (var column = 0; column < 3; column++)
                {
                    // The cofactor of (column, row), the transposed place.
                    inverse[row, column] = m[(column + 1) % 3, (row + 1) % 3] * m[(column + 2) % 3, (row + 2) % 3] - m[(column + 1) % 3, (row + 2) % 3] * m[(column + 2) % 3, (row + 1) % 3];
                }
                determinant += m[0, row] * inverse[row, 0];
            }
            for (var i = 0; i < 9; i++)
            {
                inverse[i / 3, i % 3] /= determinant;
            }
            return inverse;
        }

        /// <summary>
        /// The data in zlib format (RFC 1950), which FlateDecode expects: a 2-byte header, the
        /// deflate data and the Adler-32 checksum (also TIFF compression 8).
        /// </summary>
        internal static byte[] Zlib(byte[] data)
        {
            var output = new MemoryStream();
            // Deflate with a 32 KB window; 0x789C is a multiple of 31 as the header check requires.
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
            {
                deflate.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (var value in data)
            {
                a = (a + value) % 65521;
                b = (b + a) % 65521;
            }
            Write(output, b << 16 | a);
            return output.ToArray();
        }
    }
}
