/*
 * Converts a document into an image-only PDF/A file, with the compliance level chosen in a dialog
 * and kept between sessions. The settings are stored as a version number 0 followed by the
 * compliance value as an int. Convert writes each page's image file into a PdfWriter using either
 * PDF/A-1b or PDF/A-2b.
 */
using GALRANIA.Common.PdfLib;
using System.Collections.Generic;
using System.IO;
using System;

namespace CB_Email_3._3.PDF
{
    class ExporterImageImageOnlyPdfA : Kofax.Eclipse.Base.IDocumentOutputConverter
    {
        private PdfWriter.Compliance m_Compliance;
        public Guid Id { get { return new Guid("{6551527B-F803-4C30-80D3-884498D75237}"); } }
        public string Name { get { return "PDF/A (Image Only)"; } }
        public string Description { get { return "PDF/A (Image Only)"; } }
        public string DefaultExtension { get { return ".PDF"; } }
        public bool IsCustomizable { get { return true; } }
        internal PdfWriter.Compliance Compliance { get { return m_Compliance; } set { m_Compliance = value; } }

        public void DeserializeSettings(Stream input)
        {
            using (GALRANIA.Common.Deserializer d = new GALRANIA.Common.Deserializer(input))
            {
                try
                {
                    // Settings are read only when the leading version is 0; on any other version
                    // or a read failure, the exception is swallowed and Compliance keeps its
                    // previous value.
                    if (d.ReadInt32() == 0)
                    {
                        Compliance = (PdfWriter.Compliance)d.ReadInt32();
                    }
                    else
                        throw new Exception("Deserialization: Unexpected version.");
                }
                catch (Exception)
                {
                }
            }
        }

        public void SerializeSettings(Stream output)
        {
            using (GALRANIA.Common.Serializer s = new GALRANIA.Common.Serializer(output))
            {
                // The write order must match DeserializeSettings: version 0 first, then the
                // compliance value.
                s.Write(0);
                s.Write((int)Compliance);
            }
        }

        public void Setup(IDictionary<string, string> releaseData, List<Kofax.Eclipse.Base.IDocument> documents)
        {
            Setup(releaseData);
        }

        public void Setup(IDictionary<string, string> releaseData)
        {
            // The dialog starts with the current value, and a cancelled dialog leaves Compliance
            // unchanged.
            ComplianceDialog d = new ComplianceDialog();
            d.Compliance = Compliance;
            if (System.Windows.Forms.DialogResult.OK == d.ShowDialog())
            {
                Compliance = d.Compliance;
            }
        }

        public void Convert(Kofax.Eclipse.Base.IDocument document, string outputFileName)
        {
            // Only PdfA1b is used as stored; every other value, including plain Pdf, produces
            // PDF/A-2b.
            using (PdfWriter pdf = new PdfWriter(new FileStream(outputFileName, FileMode.Create), (PdfWriter.Compliance.PdfA1b != Compliance) ? PdfWriter.Compliance.PdfA2b : PdfWriter.Compliance.PdfA1b, document.PageCount))
            {
                for (int pageIndex = 1; pageIndex <= document.PageCount; pageIndex++)
                {
                    pdf.WriteTiff(document.GetPage(pageIndex).OutputFileName);
                }
            }
        }
    }
}
