/*
 * Writes a PDF 1.4 file straight to a stream, one page per TIFF image, and finishes the file on
 * Close or Dispose. NewObject hands out object numbers in sequence and records the current stream
 * position as each object's byte offset. Objects written later under a reserved number overwrite
 * that offset. WriteTiff adds three objects per page. ClosePdf then writes the catalog, the page
 * tree, the optional PDF/A objects, the xref table and the trailer, and closes the stream.
 */
using System;
using System.IO;
using System.Text;
using CB_Email_3._3.Common.PdfLib;

namespace GALRANIA.Common.PdfLib
{
    public class PdfWriter : IDisposable
    {
        /// <summary>
        /// Pdf writes a plain file; the other values add the PDF/A catalog entries, metadata and
        /// output intent, and select the part and conformance letter put into the XMP.
        /// </summary>
        public enum Compliance
        {
            Pdf,
            PdfA1a,
            PdfA1b,
            PdfA2b
        }

        private readonly bool m_Patching;

        private readonly Stream m_Output;

        private readonly Compliance m_Compliance;

        private readonly int[] m_ObjectOffsets = new int[0];
        private int m_ObjectCount;
        private int m_CatalogObjectNumber;

        private readonly int m_InfoObjectNumber;

        /// <summary>
        /// Object number of each page dictionary in page order, used for the /Kids array; its
        /// length caps how many pages WriteTiff accepts.
        /// </summary>
        private readonly int[] m_PageObjectNumbers = new int[0];
        private int m_PageCount;
        private readonly int m_PagesObjectNumber;

        private int m_MetadataObjectNumber;

        private int m_StructTreeRootObjectNumber;

        private int m_DestOutputProfileObjectNumber;

        internal PdfWriter(Stream output, Compliance compliance, int pageCount)
        {
            m_Output = output;
            m_Compliance = compliance;
            // Each page takes three objects (content, image and page), and the extra 50 cover the
            // page tree, the catalog and the PDF/A objects. Object 1 is reserved for the page tree
            // before anything is written; its offset is set when ClosePdf writes it.
            m_ObjectOffsets = new int[pageCount * 3 + 50]; // for Catalog, Pages, Info, Fonts and others
            m_PageObjectNumbers = new int[pageCount];
            m_PagesObjectNumber = NewObject();
            WriteLine("%PDF-1.4");
            WriteLine(new byte[] {0x25, 0xD0, 0xCB, 0xC5, 0xD1});
        }

        public void Close()
        {
            Dispose();
        }

        ~PdfWriter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        /// <summary>
        /// Only the explicit Dispose or Close path writes the closing structures; the finalizer
        /// path just marks the writer disposed, and the flag stops a second call from writing the
        /// tail twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed == false)
            {
                if (disposing)
                {
                    ClosePdf();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// objectNumber must equal the next number NewObject hands out, or an exception is thrown.
        /// pdfObject's bytes form the dictionary body, and a non-null streamData becomes its
        /// stream.
        /// </summary>
        internal void WriteObject(int objectNumber, PdfObject pdfObject, byte[] streamData)
        {
            if (NewObject() != objectNumber)
            {
                throw new Exception("Appending an unexpected object number.");
            }

            WriteObjectHeader("", objectNumber);
            Write(pdfObject.Bytes);
            WriteObjectFooter(streamData, objectNumber);
        }

        public bool WriteTiff(string tifFileName)
        {
            var tiff = new Tiff(tifFileName);

            // Returns false once every page slot from the constructor's pageCount is used, before
            // anything is written for this image.
            if (m_PageObjectNumbers.Length <= m_PageCount)
            {
                return false;
            }

            // Inches times 7200 gives hundredths of a point (72 points per inch), rounded. For
            // example, 8.5 in becomes 61200, formatted as 612.00, and 11 in becomes 792.00.
            var widthHundredths = (uint)(tiff.SizeIn.Width * 7200f + 0.5);
            var heightHundredths = (uint)(tiff.SizeIn.Height * 7200f + 0.5);
            var widthPoints = string.Format("{0}.{1:D2}", widthHundredths / 100, widthHundredths % 100);
            var heightPoints = string.Format("{0}.{1:D2}", heightHundredths / 100, heightHundredths % 100);
            // The name uses the page index before NewPage increments it, so the first page draws
            // /Pg0.
            var pageImageName = string.Format("Pg{0}", m_PageCount);

            // Section: Page Content Stream
            var pageContentObjectNumber = WriteObjectHeader("", 0);
            // Scales the unit image square to the page size in points and draws it between a save
            // and restore of the graphics state. Length is the string's character count, which
            // equals its ASCII byte count.
            var pageContent = string.Format("q\r{0} 0 0 {1} 0 0 cm\r/{2} Do\rQ", widthPoints, heightPoints, pageImageName);
            WriteValue("Length", pageContent.Length);
            WriteObjectFooter(pageContent, pageContentObjectNumber);

            // Section: Page Image
            var pageImageObjectNumber = WriteObjectHeader("XObject", 0);
            WriteValue("Subtype", "Image");
            WriteValue("Width", tiff.SizePx.Width);
            WriteValue("Height", tiff.SizePx.Height);
            // The Filter entry tells readers how the bytes from StripDataForPdf are encoded: DCT
            // for 8-bit colour and grey, CCITT for 1-bit. K -1 selects pure two-dimensional
            // coding, and Columns and Rows give the bitmap size in pixels.
            switch (tiff.ColorMode)
            {
                case BitmapExt.ColorMode.Color:
                    WriteValue("ColorSpace", "DeviceRGB");
                    WriteValue("BitsPerComponent", 8);
                    WriteValue("Filter", "DCTDecode");
                    break;
                case BitmapExt.ColorMode.Grayscale:
                    WriteValue("ColorSpace", "DeviceGray");
                    WriteValue("BitsPerComponent", 8);
                    WriteValue("Filter", "DCTDecode");
                    break;
                case BitmapExt.ColorMode.Bw:
                    WriteValue("ColorSpace", "DeviceGray");
                    WriteValue("BitsPerComponent", 1);
                    WriteValue("Filter", "CCITTFaxDecode");
                    WriteDicoHeader("DecodeParms");
                    WriteValue("K", -1);
                    WriteValue("Columns", tiff.SizePx.Width);
                    WriteValue("Rows", tiff.SizePx.Height);
                    WriteDicoFooter();
                    break;
            }

            var pageImage = tiff.StripDataForPdf;
            WriteValue("Length", pageImage.Length);
            WriteObjectFooter(pageImage, pageImageObjectNumber);

            // Section: PDF Page
            WriteObjectHeader("Page", 0);
            // NewPage records the current object count, which here is the number WriteObjectHeader
            // just allocated for this page, so no other object may be allocated between the two
            // calls.
            NewPage();
            WriteReference("Parent", m_PagesObjectNumber);
            WriteDicoHeader("Resources");
            WriteDicoHeader("XObject");
            WriteReference(pageImageName, pageImageObjectNumber);
            WriteDicoFooter();
            WriteDicoFooter();
            WriteRectangle("MediaBox", widthPoints, heightPoints);
            WriteReference("Contents", pageContentObjectNumber);
            WriteObjectFooter();

            return true;
        }

        private void ClosePdf()
        {
            // Section: Pdf/A: Catalog
            m_CatalogObjectNumber = WriteObjectHeader("Catalog", 0);
            WriteReference("Pages", m_PagesObjectNumber);
            if (Compliance.Pdf != m_Compliance)
            {
                // Section: Pdf/A: Catalog/MarkInfo
                WriteDicoHeader("MarkInfo");
                WriteValue("Marked", "true", false);
                WriteDicoFooter();
                // Section: Pdf/A: Catalog/Metadata
                m_MetadataObjectNumber = WriteReference("Metadata");
                // Section: Pdf/A: Catalog/StructTreeRoot
                m_StructTreeRootObjectNumber = WriteReference("StructTreeRoot");
                // Section: Pdf/A: Catalog/OutputIntents
                WriteDicoHeader("OutputIntents [");
                WriteValue("Type", "OutputIntent");
                WriteValue("S", "GTS_PDFA1");
                WriteValue("OutputConditionIdentifier", "(sRGB)", false);
                WriteValue("Info", "(sRGB)", false);
                m_DestOutputProfileObjectNumber = WriteReference("DestOutputProfile");
                WriteDicoFooter();
                WriteLine("]");
            }
            WriteObjectFooter();

            // Section: Pages
            // m_Patching is never assigned here, so it stays false and the Pages object is always
            // written.
            if (false == m_Patching)
            {
                // Overwrites the offset recorded when object 1 was reserved in the constructor, so
                // the xref points at this object.
                m_ObjectOffsets[m_PagesObjectNumber-1] = (int)m_Output.Position;
                WriteObjectHeader("Pages", m_PagesObjectNumber);
                WriteLine("/Kids [");
                for (var i = 0; i < m_PageCount; ++i)
                {
                    WriteLine(string.Format("{0} 0 R", m_PageObjectNumbers[i]));
                }
                WriteLine("]");
                WriteValue("Count", m_PageCount);
                WriteObjectFooter();
            }

            // Section: Pdf/A: Helper var for Metadata
            var dateTimeNow = DateTime.Now;
            var timeZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(dateTimeNow);

            // Section: Pdf/A: Metadata
            if (m_MetadataObjectNumber != 0)
            {
                m_ObjectOffsets[m_MetadataObjectNumber-1] = (int)m_Output.Position;
                WriteObjectHeader("Metadata", m_MetadataObjectNumber);
                WriteValue("Subtype", "XML");
                var metadataDate = dateTimeNow.ToString("yyyy-MM-ddTHH:mm:ss");
                // Builds an ISO 8601 offset. For example, -3:30 gives TotalHours -3.5 and Minutes
                // -30, which are cast and made positive as -03:30; +5:30 gives +05:30, and a zero
                // offset gives Z.
                if (0 > timeZoneOffset.TotalMinutes)
                {
                    metadataDate += string.Format("-{0:D2}:{1:D2}", Math.Abs((int)timeZoneOffset.TotalHours), Math.Abs(timeZoneOffset.Minutes));
                }
                else if (0 < timeZoneOffset.TotalMinutes)
                {
                    metadataDate += string.Format("+{0:D2}:{1:D2}", (int)timeZoneOffset.TotalHours, timeZoneOffset.Minutes);
                }
                else
                {
                    metadataDate += "Z";
                }
                // Metadata1 is encoded with the system default code page. Metadata2 is filled with
                // the PDF/A part, the date, a new document GUID and the conformance letter, then
                // encoded as UTF-8. The stream is the two joined, and Length is its byte count.
                var metadata1 = Encoding.GetEncoding(0).GetBytes(Resource.Metadata1);
                // The PDF/A part (first argument) and conformance level reported in the XMP.
                var metadata = string.Format(Resource.Metadata2, PdfWriter.Compliance.PdfA2b == m_Compliance ? "2" : "1", "", "", "", metadataDate, Guid.NewGuid(), PdfWriter.Compliance.PdfA1a == m_Compliance ? 'A' : 'B', "DorreNia");
                var metadata2 = Encoding.UTF8.GetBytes(metadata);
                var streamData = new byte[metadata1.Length + metadata2.Length];
                metadata1.CopyTo(streamData, 0);
                metadata2.CopyTo(streamData, metadata1.Length);
                WriteValue("Length", streamData.Length);
                WriteObjectFooter(streamData, m_MetadataObjectNumber);
            }

            // Section: Pdf/A: StructTreeRoot
            if (m_StructTreeRootObjectNumber != 0)
            {
                m_ObjectOffsets[m_StructTreeRootObjectNumber - 1] = (int)m_Output.Position;
                WriteObjectHeader("StructTreeRoot", m_StructTreeRootObjectNumber);
                WriteObjectFooter();
            }

            // Section: Pdf/A: DestOutputProfile
            if (m_DestOutputProfileObjectNumber != 0)
            {
                m_ObjectOffsets[m_DestOutputProfileObjectNumber - 1] = (int)m_Output.Position;
                // The profile bytes are written unchanged under a FlateDecode filter, so
                // Resource.sRGB must already be deflate-compressed; N 3 declares three colour
                // components.
                var sRgb = Resource.sRGB;
                WriteObjectHeader("", m_DestOutputProfileObjectNumber);
                WriteValue("N", 3);
                WriteValue("Length", sRgb.Length);
                WriteValue("Filter", "FlateDecode");
                WriteObjectFooter(sRgb, m_DestOutputProfileObjectNumber);
            }

            // Section: Xref
            var xrefOffset = (int)m_Output.Position;
            // xrefOffset is printed after startxref so readers can find this table. Each entry is
            // a 10-digit offset, a 5-digit generation and a keyword plus a space and CR, which
            // gives the fixed 20 bytes per entry that PDF requires.
            WriteLine("xref");
            WriteLine(string.Format("0 {0}", m_ObjectCount + 1));
            WriteLine("0000000000 65535 f "); // necessary entry
            for (var i = 0; i < m_ObjectCount; ++i)
            {
                WriteLine(string.Format("{0:D10} 00000 n ", m_ObjectOffsets[i]));
            }

            // Section: Trailer
            WriteLine("trailer");
            WriteLine("<<");
            WriteValue("Size", m_ObjectCount + 1);
            WriteReference("Root", m_CatalogObjectNumber);
            // The file identifier, which PDF/A requires.
            WriteLine(string.Format("/ID [<{0:N}> <{0:N}>]", Guid.NewGuid()));
            if (0 < m_InfoObjectNumber)
            {
                WriteReference("Info", m_InfoObjectNumber);
            }
            WriteLine(">>");
            WriteLine("startxref");
            WriteLine(xrefOffset);
            WriteLine("%%EOF");

            // Closing the stream here means the writer owns it, and the stream cannot be used
            // after Close or Dispose.
            m_Output.Close();
        }

        private void Write(byte[] data)
        {
            m_Output.Write(data, 0, data.Length);
        }

        private void Write(string value)
        {
            Write(Encoding.ASCII.GetBytes(value));
        }

        private void WriteLine(byte[] value)
        {
            Write(value);
            Write(Encoding.ASCII.GetBytes(new[] { '\r' }));
        }

        private void WriteLine(string value)
        {
            Write(Encoding.ASCII.GetBytes(value));
            Write(Encoding.ASCII.GetBytes(new[] { '\r' }));
        }

        private void WriteLine(int value)
        {
            WriteLine(string.Format("{0}", value));
        }

        /// <summary>
        /// A non-positive objectNumber allocates a new number at the current position. A positive
        /// one was reserved earlier, and the caller must set its offset.
        /// </summary>
        private int WriteObjectHeader(string objectName, int objectNumber)
        {
            if (0 >= objectNumber)
            {
                objectNumber = NewObject();
            }

            Write(string.Format("{0} 0 obj\r<<\r", objectNumber));
            if (!string.IsNullOrEmpty(objectName))
            {
                WriteValue("Type", objectName);
            }
            return objectNumber;
        }

        private void WriteObjectFooter()
        {
            WriteLine(">>");
            WriteLine("endobj");
        }

        private void WriteObjectFooter(string streamData, int objectNumber)
        {
            WriteObjectFooter(Encoding.ASCII.GetBytes(streamData), objectNumber);
        }

        private void WriteObjectFooter(byte[] streamData, int objectNumber)
        {
           WriteLine(">>");
            if (null != streamData)
            {
                // The stream keyword is followed by CR LF because PDF does not allow a lone CR
                // there; other lines end with CR only.
                Write("stream\r\n");
                Write(streamData);
                WriteLine("\rendstream");
            }
            WriteLine("endobj");
        }

        private void WriteDicoHeader(string dicoName)
        {
            Write(string.Format("/{0}\r<<\r", dicoName));
        }

        private void WriteDicoFooter()
        {
            WriteLine(">>");
        }

        private int WriteReference(string objectName)
        {
            var referenceNumber = NewObject();
            Write(string.Format("/{0} {1} 0 R\r", objectName, referenceNumber));
            return referenceNumber;
        }

        private void WriteReference(string objectName, int referenceNumber)
        {
            Write(string.Format("/{0} {1} 0 R\r", objectName, referenceNumber));
        }

        private void WriteValue(string key, string value)
        {
            WriteValue(key, value, true);
        }

        /// <summary>
        /// With slash true the value is written as a PDF name, such as /Type /Page; with false it
        /// is written as given.
        /// </summary>
        private void WriteValue(string key, string value, bool slash)
        {
            Write(string.Format("/{0} {1}{2}\r", key, slash ? "/" : "", value));
        }

        private void WriteValue(string key, int value)
        {
            Write(string.Format("/{0} {1}\r", key, value));
        }

        private void WriteValue(string key, byte[] value)
        {
            Write(string.Format("/{0} ", key));
            WriteLine(value);
        }

        private void WriteRectangle(string key, string width, string height)
        {
            Write(string.Format("/{0} [0 0 {1} {2}]\r", key, width, height));
        }

        /// <summary>
        /// Records the current position for the new object and returns its 1-based number; going
        /// past the array size set in the constructor throws IndexOutOfRangeException.
        /// </summary>
        private int NewObject()
        {
            m_ObjectOffsets[m_ObjectCount++] = (int)m_Output.Position;
            return m_ObjectCount;
        }

        private void NewPage()
        {
            m_PageObjectNumbers[m_PageCount++] = m_ObjectCount;
        }
    }
}
