using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// A document of the demonstration mode: the same document, whose pages are stamped copies of
    /// the host's page images (see DemoStamp) in the connector's temp directory. A page is stamped
    /// the first time it is asked for.
    /// </summary>
    public class StampedDocument : IDocument
    {
        private readonly IDocument m_Document;
        private readonly Dictionary<int, IPage> m_Pages = new Dictionary<int, IPage>();

        public StampedDocument(IDocument document)
        {
            m_Document = document;
        }

        public int Number
        {
            get { return m_Document.Number; }
        }

        public DateTime CreationDateTime
        {
            get { return m_Document.CreationDateTime; }
        }

        public int IndexDataCount
        {
            get { return m_Document.IndexDataCount; }
        }

        public Guid GetIndexDataId(int position)
        {
            return m_Document.GetIndexDataId(position);
        }

        public string GetIndexDataLabel(int position)
        {
            return m_Document.GetIndexDataLabel(position);
        }

        public string GetIndexDataValue(int position)
        {
            return m_Document.GetIndexDataValue(position);
        }

        public string GetIndexDataValue(string label)
        {
            return m_Document.GetIndexDataValue(label);
        }

        public int PageCount
        {
            get { return m_Document.PageCount; }
        }

        public IPage GetPage(int pageNumber)
        {
            lock (m_Pages)
            {
                IPage page;
                if (!m_Pages.TryGetValue(pageNumber, out page))
                {
                    var source = m_Document.GetPage(pageNumber);
                    var fileName = TempDirectory.NewFileName(".tif");
                    DemoStamp.Stamp(source.OutputFileName, fileName);
                    // The page keeps its values and properties; only its image is the stamped copy.
                    var properties = (source as IPageEx)?.Properties ?? new Dictionary<string, string>();
                    page = new Page(source.Number, source.SheetNumber, source.CreationDateTime, fileName, properties);
                    m_Pages[pageNumber] = page;
                }
                return page;
            }
        }
    }
}
