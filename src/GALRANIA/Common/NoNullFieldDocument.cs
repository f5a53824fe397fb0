using System;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// The same document, whose index values are never null (an empty string instead).
    /// </summary>
    internal class NoNullFieldDocument : IDocument
    {
        private readonly IDocument m_Document;

        /// <summary>
        /// All members except the two index value reads pass through to the wrapped document
        /// unchanged.
        /// </summary>
        internal NoNullFieldDocument(IDocument document)
        {
            m_Document = document;
        }

        public int Number => m_Document.Number;
        public DateTime CreationDateTime => m_Document.CreationDateTime;
        public int IndexDataCount => m_Document.IndexDataCount;
        public int PageCount => m_Document.PageCount;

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
            // Only values are replaced; ids and labels come as the host gives them.
            return m_Document.GetIndexDataValue(position) ?? string.Empty;
        }

        public string GetIndexDataValue(string label)
        {
            return m_Document.GetIndexDataValue(label) ?? string.Empty;
        }

        public IPage GetPage(int pageNumber)
        {
            // Pages are the host's own, not wrapped.
            return m_Document.GetPage(pageNumber);
        }
    }
}
