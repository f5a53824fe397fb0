using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// Helpers shared by the connector, its converters and its setup dialogs.
    /// </summary>
    internal static class Utilities
    {
        internal enum SpecialName
        {
            ExportLogDirectory
        }

        /// <summary>
        /// The values of a multi-value index field are separated by '|', a character that cannot
        /// stand in a Windows path. A single value gives one element.
        /// </summary>
        internal const char MultiValueSeparator = '|';

        internal static string[] Split(string value)
        {
            return (value ?? string.Empty).Split(MultiValueSeparator);
        }

        /// <summary>
        /// The 0-based index positions that a normalized template uses, each once, in order.
        /// </summary>
        internal static List<int> IndexFieldsUsed(string template)
        {
            var positions = new List<int>();
            foreach (var token in EvaluateText.Parse(template))
            {
                var position = token.IsElement ? EvaluateText.IndexValuePosition(token.Text) : -1;
                if (0 <= position && !positions.Contains(position))
                    positions.Add(position);
            }
            return positions;
        }

        internal static int BatchPageCount(IBatch batch)
        {
            var count = 0;
            for (var i = batch.FirstDocumentNumber; i <= batch.LastDocumentNumber; i++)
                count += batch.GetDocument(i).PageCount;
            return count;
        }

        /// <summary>
        /// The export start that the host passes as "ExportDate" in the release data, else now.
        /// </summary>
        internal static DateTime ExportDate(IDictionary<string, string> releaseData)
        {
            return null != releaseData && releaseData.TryGetValue("ExportDate", out var value) &&
                DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.Now;
        }

        internal static string GetAssemblyVersion(Type type)
        {
            var version = type.Assembly.GetName().Version;
            return string.Format("{0}.{1}", version.Major, version.Minor);
        }

        /// <summary>
        /// A folder of the connector under the common application data folder, created when
        /// missing.
        /// </summary>
        internal static string GetSpecialName(SpecialName name, string stringId)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "DorreNia", "Express", "ExportConnectors", stringId, "Log");
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static void ToClipboard(ISerializable data)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Serializer(stream))
                    data.Serialize(writer);
                Clipboard.SetData(data.TypeId.ToString(), Convert.ToBase64String(stream.ToArray()));
            }
        }

        /// <summary>
        /// The settings of data's type that the clipboard holds, read into data; null when it
        /// holds none.
        /// </summary>
        internal static ISerializable FromClipboard(ISerializable data)
        {
            try
            {
                var text = Clipboard.GetData(data.TypeId.ToString()) as string;
                if (string.IsNullOrEmpty(text))
                    return null;
                using (var reader = new Deserializer(new MemoryStream(Convert.FromBase64String(text))))
                    return data.Deserialize(reader);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The export connectors in the folder (the connector assembly's folder when empty):
        /// every public IReleaseScript2 class, this connector's included. Assemblies that fail to
        /// load are skipped.
        /// </summary>
        internal static List<ConnectorInfo> LoadConnectorInfo(string folder)
        {
            return ConnectorTypes(folder).Select(type => (IReleaseScript2)Activator.CreateInstance(type))
                .Select(script => new ConnectorInfo(script.Id, script.Name)).ToList();
        }

        /// <summary>
        /// Creates the connector and restores the settings stored under its id (none: empty).
        /// </summary>
        internal static IReleaseScript2 DeserializeConnector(Guid id, IDictionary<Guid, byte[]> settings)
        {
            foreach (var type in ConnectorTypes(string.Empty))
            {
                var script = (IReleaseScript2)Activator.CreateInstance(type);
                if (script.Id != id)
                    continue;
                using (var stream = new MemoryStream(null != settings && settings.ContainsKey(id) ? settings[id] : new byte[0]))
                    script.DeserializeSettings(stream);
                return script;
            }
            throw new Exception(string.Format("Cannot find the export connector {0}.", id));
        }

        internal static void SerializeConnector(IReleaseScript2 script, ref IDictionary<Guid, byte[]> settings)
        {
            if (null == settings)
                settings = new Dictionary<Guid, byte[]>();
            using (var stream = new MemoryStream())
            {
                script.SerializeSettings(stream);
                settings[script.Id] = stream.ToArray();
            }
        }

        /// <summary>
        /// The connector's own image-only converters, with the settings stored under their ids.
        /// </summary>
        internal static IList<IExporter> DeserializeExporters(IDictionary<Guid, byte[]> settings)
        {
            var exporters = new List<IExporter>
            {
                new CB_Email_3._3.PDF.ExporterImageImageOnlyPdf(),
                new CB_Email_3._3.PDF.ExporterImageImageOnlyPdfA(),
                new CB_Email_3._3.TIF.ExporterImageImageOnlyTif()
            };
            foreach (IDocumentOutputConverter exporter in exporters)
            {
                if (exporter.IsCustomizable)
                    using (var stream = new MemoryStream(settings.ContainsKey(exporter.Id) ? settings[exporter.Id] : new byte[0]))
                        exporter.DeserializeSettings(stream);
            }
            return exporters;
        }

        internal static void SerializeExporters(IList<IExporter> exporters, IDictionary<Guid, byte[]> settings)
        {
            foreach (var exporter in exporters.OfType<IDocumentOutputConverter>().Where(exporter => exporter.IsCustomizable))
            {
                using (var stream = new MemoryStream())
                {
                    exporter.SerializeSettings(stream);
                    settings[exporter.Id] = stream.ToArray();
                }
            }
        }

        private static IEnumerable<Type> ConnectorTypes(string folder)
        {
            if (string.IsNullOrEmpty(folder))
                folder = Path.GetDirectoryName(typeof(Utilities).Assembly.Location);
            var types = new List<Type>();
            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                try
                {
                    var assembly = Path.GetFullPath(file) == typeof(Utilities).Assembly.Location ?
                        typeof(Utilities).Assembly : Assembly.LoadFrom(file);
                    types.AddRange(assembly.GetExportedTypes().Where(type =>
                        typeof(IReleaseScript2).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract &&
                        null != type.GetConstructor(Type.EmptyTypes)));
                }
                catch (Exception)
                {
                }
            }
            return types;
        }

        /// <summary>
        /// 0 when the host runs unlicensed (no serial number), 1 when the host is licensed.
        /// </summary>
        internal static int LicenseLevel(IApplication application)
        {
            return string.IsNullOrEmpty(application.SerialNumber) ? 0 : 1;
        }

        internal static ImageCodecInfo GetImageCodecInfo(string mimeType)
        {
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.MimeType == mimeType);
        }

        /// <summary>
        /// Deletes the file when it exists; a file that cannot be deleted is left.
        /// </summary>
        internal static void DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }
}
