using System;
using System.Collections.Generic;
using System.IO;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// An attachment type of the setup dialog's list: a host exporter or one of the connector's
    /// image-only converters, with the job and release data its setup needs. Shown by its name.
    /// </summary>
    internal class FileType
    {
        private readonly IExporterEx m_Exporter;
        private readonly IJob m_Job;
        private readonly IDictionary<string, string> m_ReleaseData;

        internal FileType(IExporterEx exporter, IJob job, IDictionary<string, string> releaseData)
        {
            m_Exporter = exporter;
            m_Job = job;
            m_ReleaseData = releaseData;
        }

        internal Guid Id => m_Exporter.Id;
        internal bool IsCustomizable => m_Exporter.IsCustomizable;

        internal void SerializeSettings(Stream output)
        {
            m_Exporter.SerializeSettings(output);
        }

        internal void DeserializeSettings(Stream input)
        {
            m_Exporter.DeserializeSettings(input);
        }

        /// <summary>
        /// Opens the exporter's own setup dialog.
        /// </summary>
        internal void Setup()
        {
            m_Exporter.Setup(m_ReleaseData);
        }

        public override string ToString()
        {
            return m_Exporter.Name;
        }
    }
}
