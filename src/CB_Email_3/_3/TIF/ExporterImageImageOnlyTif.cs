/*
 * Exports a document as a multi-page TIFF in one of three formats. For the Kofax and TechNote2
 * formats, it hands the work to another converter from the supplied list, matched by Id. For
 * Uncompressed, and for any stored value outside the enum, it encodes the pages itself with GDI+
 * at the chosen scale. The format and scale are set through SetupDialog and stored as a version 0
 * header followed by both values. The single-document Convert throws, so the host must call the
 * overload that takes the converter list.
 */
using GALRANIA.Common;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System;

namespace CB_Email_3._3.TIF
{
    class ExporterImageImageOnlyTif : Kofax.Eclipse.Base.IDocumentOutputConverter
    {
        /// <summary>
        /// These values are stored as ints in the settings stream, so renumbering them would change
        /// the meaning of saved settings.
        /// </summary>
        internal enum TiffFormat
        {
            Kofax = 0,
            TechNote2 = 1,
            Uncompressed = 2
        }
        /// <summary>
        /// The Kofax format looks up the first Id in this array and TechNote2 looks up the second.
        /// </summary>
        private readonly Guid[] TiffConverterIds = new Guid[] {
            new Guid("{DE32AE85-FF8D-42E5-A8E7-D8EF23684E27}"),
            new Guid("{E783CBD1-2BB3-41EA-A725-72DEDF556ABF}"),
            new Guid("{62124AE6-A055-4b2d-91BD-5F72112EB296}"),
            new Guid("{964A62D1-76D7-4ebe-AAD7-94CD9D9D1AC7}")};

        private TiffFormat m_Format;
        /// <summary>
        /// Passed to Resize for every page when the file is encoded here; it is reset to 0 when the
        /// settings cannot be read.
        /// </summary>
        private int m_Scale;
        public Guid Id => new Guid("{C0F69912-2A73-43AA-AFF8-54957B0E2CFD}");
        public string Name => "TIFF - Tagged Image File Format";
        public string Description => "TIFF - Tagged Image File Format";
        public string DefaultExtension => ".TIF";
        public bool IsCustomizable => true;

        public void DeserializeSettings(Stream input)
        {
            using (Deserializer d = new Deserializer(input))
            {
                try
                {
                    if (d.ReadInt32() == 0)
                    {
                        m_Format = (TiffFormat)d.ReadInt32();
                        m_Scale = d.ReadInt32();
                    }
                    else
                        throw new Exception("Deserialization: Unexpected version.");
                }
                catch (Exception)
                {
                    // Unlike the PDF/A converter, any read failure or unknown version resets the
                    // settings to Kofax format with scale 0.
                    m_Format = TiffFormat.Kofax;
                    m_Scale = 0;
                }
            }
        }

        public void SerializeSettings(Stream output)
        {
            using (Serializer s = new Serializer(output))
            {
                // The write order must match DeserializeSettings: version, format, scale.
                s.Write(0);
                s.Write((int)m_Format);
                s.Write(m_Scale);
            }
        }

        public void Setup(IDictionary<string, string> releaseData, List<Kofax.Eclipse.Base.IDocument> documents)
        {
            Setup(releaseData);
        }

        public void Setup(IDictionary<string, string> releaseData)
        {
            SetupDialog d = new SetupDialog();
            d.Format = m_Format;
            d.Scale = m_Scale;
            if (System.Windows.Forms.DialogResult.OK == d.ShowDialog())
            {
                m_Format = d.Format;
                m_Scale = d.Scale;
            }
        }

        public void Convert(Kofax.Eclipse.Base.IDocument document, string outputFileName)
        {
            throw new NotSupportedException();
        }

        public void Convert(List<Kofax.Eclipse.Base.IDocumentOutputConverter> converters, Kofax.Eclipse.Base.IDocument document, string outputFileName)
        {
            switch (m_Format)
            {
                case TiffFormat.Kofax:
                    // The first converter whose Id matches does the work; if none matches, no file
                    // is written and no error is raised.
                    foreach (Kofax.Eclipse.Base.IDocumentOutputConverter converter in converters)
                    {
                        if (converter.Id == TiffConverterIds[0])
                        {
                            converter.Convert(document, outputFileName);
                            break;
                        }
                    }
                    break;
                case TiffFormat.TechNote2:
                    foreach (var converter in converters)
                    {
                        if (converter.Id == TiffConverterIds[1])
                        {
                            converter.Convert(document, outputFileName);
                            break;
                        }
                    }
                    break;
                case TiffFormat.Uncompressed:
                    Convert(System.Drawing.Imaging.EncoderValue.CompressionNone, document, outputFileName, m_Scale);
                    break;
                // Reached only for int values outside the enum, which can come from stored
                // settings; these are encoded with LZW compression.
                default:
                    Convert(System.Drawing.Imaging.EncoderValue.CompressionLZW, document, outputFileName, m_Scale);
                    break;
            }
        }

        private static void Convert(EncoderValue compression, Kofax.Eclipse.Base.IDocument document, string outputFileName, int scale)
        {
            // A document with no pages produces no output file.
            if (0 < document.PageCount)
            {
                Tiff firstPage = new Tiff(document.GetPage(1).OutputFileName);
                try
                {
                    firstPage.Bitmap = firstPage.Bitmap.Resize(scale);
                    System.Drawing.Imaging.ImageCodecInfo icTIFF = Utilities.GetImageCodecInfo("image/tiff");
                    System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters(2);
                    ep.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)compression);
                    // The first Save uses MultiFrame to open a multi-frame file, so the later
                    // pages can be added to it as frames.
                    ep.Param[1] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                    firstPage.Bitmap.Save(outputFileName, icTIFF, ep);
                    for (int pageIndex = 2; pageIndex <= document.PageCount; pageIndex++)
                    {
                        Tiff page = new Tiff(document.GetPage(pageIndex).OutputFileName);
                        try
                        {
                            page.Bitmap = page.Bitmap.Resize(scale);
                            // The same parameter set is reused, so the compression stays the same
                            // and only the save flag changes to add a page frame.
                            ep.Param[1] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                            try
                            {
                                // Every page is appended through the first page's bitmap, which
                                // stays open as the target of the multi-frame save.
                                firstPage.Bitmap.SaveAdd(page.Bitmap, ep);
                            }
                            catch (NotImplementedException)
                            {
                                // libgdiplus (Mono) has no SaveAdd: the page is appended uncompressed.
                                Tiff.AppendPage(outputFileName, page.Bitmap);
                            }
                        }
                        finally
                        {
                            // Each page bitmap is released right after it is appended, so at most
                            // two page bitmaps are held in memory at any time.
                            page.DisposeBitmap();
                        }
                    }
                }
                finally
                {
                    // The first page's bitmap is released last because it is the target of every
                    // SaveAdd call.
                    firstPage.DisposeBitmap();
                }
            }
        }
    }
}
