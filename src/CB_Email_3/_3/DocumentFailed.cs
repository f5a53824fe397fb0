/*
 * Presents a failed document as a read-only copy whose index value at the error field position is
 * the exception message. All other index data and the creation time come from the wrapped
 * document. Pages are copied into Page objects in the constructor, so page queries never reach the
 * original document afterwards.
 */
using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;
using GALRANIA.Common;

namespace CB_Email_3._3
{
    class DocumentFailed : IDocument
    {
        private readonly int m_Number;
        private readonly IDocument m_Document;
        private readonly int m_ErrorFieldPosition;
        private readonly string m_ErrorFieldValue;
        private readonly Page[] m_Pages;

        internal DocumentFailed(int number, IDocument document, int errorFieldPosition, Exception exc)
        {
            m_Number = number;
            m_Document = document;
            m_ErrorFieldPosition = errorFieldPosition;
            m_ErrorFieldValue = exc.Message;
            // Pages are renumbered 1..PageCount in order. Sheet number, creation time and output
            // file name are carried over, plus the property map for IPageEx pages; other pages get
            // an empty map.
            m_Pages = new Page[document.PageCount];
			for (var n=0; n<m_Pages.Length; ++n)
			{
				var page = document.GetPage(n+1);
                IDictionary<string, string> properties = new Dictionary<string, string>();

                if (page is IPageEx)
                {
                    properties = (page as IPageEx).Properties;
                }

                m_Pages[n] = new Page(n + 1, page.SheetNumber, page.CreationDateTime, page.OutputFileName, properties);
            }
        }

        public int Number
        {
            get
            {
                return m_Number;
            }
        }

        public DateTime CreationDateTime
        {
            get
            {
                return m_Document.CreationDateTime;
            }
        }

        public int IndexDataCount
        {
            get
            {
                return m_Document.IndexDataCount;
            }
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
            return (position != m_ErrorFieldPosition) ? m_Document.GetIndexDataValue(position) : m_ErrorFieldValue;
        }

        /// <summary>
        /// Compares labels with exact, case-sensitive equality and returns the first hit through
        /// the position overload, so looking up the error field by label also yields the message;
        /// an unknown label returns an empty string.
        /// </summary>
        public string GetIndexDataValue(string label)
        {
            for (var n = 0; n < IndexDataCount; ++n)
            {
                if (label == GetIndexDataLabel(n))
                {
                    return GetIndexDataValue(n);
                }
            }

            return "";
        }

        public int PageCount
        {
            get
            {
                return m_Pages.Length;
            }
        }

        public IPage GetPage(int pageNumber)
        {
            // Page numbers are 1-based; anything outside 1..PageCount returns null instead of
            // throwing.
            return (pageNumber >= 1 && m_Pages.Length >= pageNumber) ? m_Pages[pageNumber - 1] : null;
        }
    }
}
