using System;
using System.Collections.Generic;
using System.IO;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// An attachment type of the setup dialog's list: a host exporter or one of the connector's
    /// image-only converters, with the release data its setup needs (the callers also pass the
    /// job, which no setup uses). Shown by its name.
    /// </summary>
    internal class FileType
    {
        private readonly IExporter m_Exporter;
        private readonly IExporterEx m_ExporterEx;
        private readonly IDocumentOutputConverter m_Converter;
        private readonly IDictionary<string, string> m_ReleaseData;

        internal FileType(IExporterEx exporter, IJob job, IDictionary<string, string> releaseData)
        {
            m_Exporter = m_ExporterEx = exporter;
            m_ReleaseData = releaseData;
        }

        internal FileType(IDocumentOutputConverter converter, IJob job, IDictionary<string, string> releaseData)
        {
            m_Exporter = m_Converter = converter;
            m_ReleaseData = releaseData;
        }

        internal Guid Id => m_Exporter.Id;
        internal bool IsCustomizable => m_ExporterEx?.IsCustomizable ?? m_Converter.IsCustomizable;

        internal void SerializeSettings(Stream output)
        {
            if (null != m_ExporterEx)
                m_ExporterEx.SerializeSettings(output);
            else
                m_Converter.SerializeSettings(output);
        }

        internal void DeserializeSettings(Stream input)
        {
            if (null != m_ExporterEx)
                m_ExporterEx.DeserializeSettings(input);
            else
                m_Converter.DeserializeSettings(input);
        }

        /// <summary>
        /// Opens the exporter's own setup dialog.
        /// </summary>
        internal void Setup()
        {
            if (null != m_ExporterEx)
                m_ExporterEx.Setup(m_ReleaseData);
            else
                m_Converter.Setup(m_ReleaseData);
        }

        public override string ToString()
        {
            return m_Exporter.Name;
        }
    }
}
