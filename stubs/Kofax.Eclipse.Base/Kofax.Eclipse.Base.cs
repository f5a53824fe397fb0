// Stand-in for the capture host's SDK (Kofax.Eclipse.Base), which no registry serves: the
// interfaces and enums that the export connector implements and calls, written from those calls.
// The host program (here example/ExpressHost) provides the objects behind them.
using System;
using System.Collections.Generic;
using System.IO;

namespace Kofax.Eclipse.Base
{
    public enum ReleaseMode
    {
        SinglePageMode,
        MultiPageMode
    }

    public enum ReleaseResult
    {
        Successful,
        Failed
    }

    public interface IIndexField
    {
        string Label { get; }
    }

    public interface IJob
    {
        IIndexField[] IndexFields { get; }
    }

    public interface IApplication
    {
        /// <summary>Serial number of the host installation; empty when the host is not licensed.</summary>
        string SerialNumber { get; }
    }

    public interface IPage
    {
        int Number { get; }
        int SheetNumber { get; }
        DateTime CreationDateTime { get; }
        /// <summary>Path of the page image (a TIFF file).</summary>
        string OutputFileName { get; }
    }

    public interface IPageEx : IPage
    {
        IDictionary<string, string> Properties { get; }
    }

    public interface IDocument
    {
        int Number { get; }
        DateTime CreationDateTime { get; }
        int IndexDataCount { get; }
        Guid GetIndexDataId(int position);
        string GetIndexDataLabel(int position);
        string GetIndexDataValue(int position);
        string GetIndexDataValue(string label);
        int PageCount { get; }
        /// <summary>pageNumber is 1-based.</summary>
        IPage GetPage(int pageNumber);
    }

    public interface IBatch
    {
        string Name { get; }
        DateTime CreationDateTime { get; }
        int IndexFieldCount { get; }
        IIndexField GetIndexField(int position);
        int DocumentCount { get; }
        int FirstDocumentNumber { get; }
        int LastDocumentNumber { get; }
        IDocument GetDocument(int docNumber);
    }

    public interface IBatchEx : IBatch
    {
        int BitonalImagesCount { get; }
        int ColorImagesCount { get; }
        int GrayscaleImagesCount { get; }
        int ManuallyDeletedPagesCount { get; }
        int TotalImagesCount { get; }
        int TotalPagesCount { get; }
        int VRSDeletedPagesCount { get; }
    }

    public interface IExporter
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
    }

    public interface IExporterEx : IExporter
    {
        bool IsCustomizable { get; }
        void SerializeSettings(Stream output);
        void DeserializeSettings(Stream input);
        void Setup(IDictionary<string, string> releaseData);
    }

    public interface IDocumentOutputConverter : IExporter
    {
        string DefaultExtension { get; }
        bool IsCustomizable { get; }
        void SerializeSettings(Stream output);
        void DeserializeSettings(Stream input);
        void Setup(IDictionary<string, string> releaseData);
        void Setup(IDictionary<string, string> releaseData, List<IDocument> documents);
        void Convert(IDocument document, string outputFileName);
    }

    public interface IReleaseScript2
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        ReleaseMode WorkingMode { get; }
        bool IsSupported(ReleaseMode mode);
        void SerializeSettings(Stream output);
        void DeserializeSettings(Stream input);
        void Setup(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData);
        void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData);
        void CustomizeSettings(IList<IExporter> exporters, IJob job, IApplication licenseData);
        object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData);
        object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData, IApplication licenseData);
        object StartBatch(IBatch batch);
        object StartDocument(IDocument doc);
        void Release(IDocument document);
        void Release(IPage page);
        void EndDocument(IDocument doc, object handle, ReleaseResult result);
        void EndBatch(IBatch batch, object handle, ReleaseResult result);
        void EndRelease(object handle, ReleaseResult result);
    }
}
