/*
 * Gathers failed documents into a separate batch view that reuses the source batch's name,
 * creation time and index field definitions. The constructor finds the position of the index field
 * labelled with the error field name. AppendDocument then wraps each failed document in a
 * DocumentFailed that shows the exception message in that field. Documents are numbered 1, 2, 3…
 * in the order they are appended, which keeps GetDocument, FirstDocumentNumber and
 * LastDocumentNumber in step with DocumentCount.
 */
using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace CB_Email_3._3
{
    internal class BatchFailed : IBatchEx, IBatch
    {
        private readonly IBatch m_Batch;
        private readonly int m_ErrorFieldPosition;
        private readonly List<IDocument> m_Documents;
        private int m_TotalImages;

        /// <summary>
        /// Scans the index fields from last to first and stops at the first label that matches
        /// without regard to case, so with duplicate labels the highest position wins. If no label
        /// matches, the loop leaves the position at -1, which no index position equals, so no value
        /// is replaced.
        /// </summary>
        internal BatchFailed(IBatch batch, string errorFieldName)
        {
            m_Batch = batch;
            m_ErrorFieldPosition = batch.IndexFieldCount;
            while (0 <= --m_ErrorFieldPosition)
            {
                if (0 == String.Compare(batch.GetIndexField(m_ErrorFieldPosition).Label, errorFieldName, StringComparison.CurrentCultureIgnoreCase))
                {
                    break;
                }
            }

            m_Documents = new List<IDocument>();
            m_TotalImages = 0;
        }

        internal void AppendDocument(IDocument document, Exception exc)
        {
            // The wrapper's number is the count before adding plus one, which keeps numbering
            // 1-based and gap-free; the image total grows by the source document's page count.
            m_Documents.Add(new DocumentFailed(m_Documents.Count+1, document, m_ErrorFieldPosition, exc));
            m_TotalImages += document.PageCount;
        }

        public string Name
        {
            get { return m_Batch.Name; }
        }

        public DateTime CreationDateTime
        {
            get { return m_Batch.CreationDateTime; }
        }

        public int IndexFieldCount
        {
            get { return m_Batch.IndexFieldCount; }
        }

        public IIndexField GetIndexField(int position)
        {
            return m_Batch.GetIndexField(position);
        }

        public int DocumentCount
        {
            get { return m_Documents.Count; }
        }

        public int FirstDocumentNumber
        {
            get { return 1; }
        }

        public int LastDocumentNumber
        {
            get { return DocumentCount; }
        }

        /// <summary>
        /// docNumber is 1-based; values outside 1..DocumentCount throw from the list indexer.
        /// </summary>
        public IDocument GetDocument(int docNumber)
        {
            return m_Documents[docNumber-1];
        }

        public int BitonalImagesCount
        {
            get { return 0; }
        }

        public int ColorImagesCount
        {
            get { return 0; }
        }

        public int GrayscaleImagesCount
        {
            get { return 0; }
        }

        public int ManuallyDeletedPagesCount
        {
            get { return 0; }
        }

        public int TotalImagesCount
        {
            get { return m_TotalImages; }
        }

        public int TotalPagesCount
        {
            get { return 0; }
        }

        public int VRSDeletedPagesCount
        {
            get { return 0; }
        }
    }
}
