/*
 * Converts a document into an image-only PDF by writing each page's image output file, in order,
 * into one PdfWriter. The converter has no settings: the serialize and deserialize methods throw
 * NotSupportedException, and Setup does nothing.
 */
using GALRANIA.Common.PdfLib;
using System.Collections.Generic;
using System.IO;
using System;

namespace CB_Email_3._3.PDF
{
    class ExporterImageImageOnlyPdf : Kofax.Eclipse.Base.IDocumentOutputConverter
    {
        public Guid Id => new Guid("{036EDE84-AD93-4FA4-896C-F81C410DD815}");
        public string Name => "PDF (Image Only)";
        public string Description => "PDF (Image Only)";
        public string DefaultExtension => ".PDF";
        public bool IsCustomizable => false;

        public void DeserializeSettings(Stream input)
        {
            throw new NotSupportedException();
        }

        public void SerializeSettings(Stream output)
        {
            throw new NotSupportedException();
        }

        public void Setup(IDictionary<string, string> releaseData, List<Kofax.Eclipse.Base.IDocument> documents)
        {
            Setup(releaseData);
        }

        public void Setup(IDictionary<string, string> releaseData)
        {
        }

        public void Convert(Kofax.Eclipse.Base.IDocument document, string outputFileName)
        {
            // FileMode.Create overwrites any existing file, and the writer is told the page count
            // before any page is written.
            using (PdfWriter pdf = new PdfWriter(new FileStream(outputFileName, FileMode.Create), PdfWriter.Compliance.Pdf, document.PageCount))
            {
                // Pages are numbered from 1, so the loop runs from 1 to PageCount inclusive.
                for (int pageIndex = 1; pageIndex <= document.PageCount; pageIndex++)
                {
                    pdf.WriteTiff(document.GetPage(pageIndex).OutputFileName);
                }
            }
        }
    }
}
