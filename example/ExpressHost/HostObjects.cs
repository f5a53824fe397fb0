using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    /// <summary>
    /// The host's objects that a connector sees: application, job, index fields, batch,
    /// documents and pages.
    /// </summary>
    public class HostApplication : IApplication
    {
        public string SerialNumber { get; set; } = "EXAMPLE-HOST-0001";
    }

    public class HostIndexField : IIndexField
    {
        public HostIndexField(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }

    public class HostJob : IJob
    {
        public HostJob(IIndexField[] indexFields)
        {
            IndexFields = indexFields;
        }

        public IIndexField[] IndexFields { get; }
    }

    public class HostPage : IPageEx
    {
        public HostPage(int number, string fileName)
        {
            // A page's number and sheet number are always equal, counted from 1 in the order of
            // the document's files.
            Number = SheetNumber = number;
            OutputFileName = fileName;
            // The input file and the output file are the same image, so a connector reading either
            // gets the one path.
            Properties = new Dictionary<string, string> { { "InputFileName", fileName } };
        }

        public int Number { get; }
        public int SheetNumber { get; }
        public DateTime CreationDateTime { get; } = DateTime.Now;
        public string OutputFileName { get; }
        public IDictionary<string, string> Properties { get; }
    }

    public class HostDocument : IDocument
    {
        private readonly IIndexField[] m_Fields;
        private readonly string[] m_Values;
        private readonly List<IPage> m_Pages = new List<IPage>();

        public HostDocument(int number, IIndexField[] fields, string[] values, IEnumerable<string> pageFiles)
        {
            Number = number;
            m_Fields = fields;
            m_Values = values;
            // Pages are numbered from 1 in the order the files are given. No files gives a
            // document with no pages.
            foreach (var file in pageFiles)
                m_Pages.Add(new HostPage(m_Pages.Count + 1, file));
        }

        public int Number { get; }
        public DateTime CreationDateTime { get; } = DateTime.Now;
        public int IndexDataCount => m_Fields.Length;
        public int PageCount => m_Pages.Count;

        public Guid GetIndexDataId(int position)
        {
            // The id depends only on the position, so every document has the same id for the same
            // field. Position 0 gives a GUID whose first field is 1 and the rest zero.
            return new Guid(position + 1, 0, 0, new byte[8]);
        }

        public string GetIndexDataLabel(int position)
        {
            return m_Fields[position].Label;
        }

        public string GetIndexDataValue(int position)
        {
            // The position counts from 0. A row with fewer values than fields throws for the
            // missing ones.
            return m_Values[position];
        }

        public string GetIndexDataValue(string label)
        {
            // Labels compare ordinally and case-sensitively. With duplicate labels the first one
            // wins, and an unknown label gives null.
            var position = Array.FindIndex(m_Fields, field => field.Label == label);
            return 0 <= position ? m_Values[position] : null;
        }

        public IPage GetPage(int pageNumber)
        {
            // Page numbers count from 1. Numbers outside 1 to PageCount throw.
            return m_Pages[pageNumber - 1];
        }
    }

    public class HostBatch : IBatch
    {
        private readonly IIndexField[] m_Fields;

        public HostBatch(string name, IIndexField[] fields, List<IDocument> documents)
        {
            Name = name;
            m_Fields = fields;
            Documents = documents;
        }

        public List<IDocument> Documents { get; }
        public string Name { get; }
        public DateTime CreationDateTime { get; } = DateTime.Now;
        public int IndexFieldCount => m_Fields.Length;
        public int DocumentCount => Documents.Count;
        public int FirstDocumentNumber => 1;
        /// <summary>
        /// Documents are numbered 1 to Count, as ReadBatch numbers them. With no documents this is
        /// 0, below FirstDocumentNumber.
        /// </summary>
        public int LastDocumentNumber => Documents.Count;

        public IIndexField GetIndexField(int position)
        {
            return m_Fields[position];
        }

        public IDocument GetDocument(int docNumber)
        {
            return Documents[docNumber - 1];
        }
    }
}
