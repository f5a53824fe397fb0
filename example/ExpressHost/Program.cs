using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    /// <summary>
    /// Loads the e-mail export connector and calls it as the capture host does:
    ///   setup SETTINGS LABEL...   opens the connector's setup dialog, saves its settings
    ///   export SETTINGS BATCH     exports a batch file (see ReadBatch), prints what failed
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (2 <= args.Length && "setup" == args[0])
            {
                Setup(args[1], args.Skip(2).ToArray());
                return 0;
            }
            if (3 == args.Length && "export" == args[0])
            {
                var failed = Export(args[1], args[2], Console.Out);
                return 0 == failed.Count ? 0 : 1;
            }
            Console.Error.WriteLine("usage: ExpressHost setup SETTINGS LABEL...\n       ExpressHost export SETTINGS BATCH");
            return 2;
        }

        public static IReleaseScript2 CreateConnector(string settingsFile)
        {
            IReleaseScript2 connector = new CB_Email_3._3.ExportConnector();
            // A connector new to the job starts from empty settings.
            using (var input = File.Exists(settingsFile) ? (Stream)File.OpenRead(settingsFile) : new MemoryStream())
                connector.DeserializeSettings(input);
            return connector;
        }

        /// <summary>
        /// The host's own output converters, handed to the connector: the TIFF converters that
        /// the connector's TIFF attachment type uses for its first two formats.
        /// </summary>
        public static List<IExporter> Exporters()
        {
            return new List<IExporter>
            {
                new HostTiffConverter(new Guid("{DE32AE85-FF8D-42E5-A8E7-D8EF23684E27}"), "TIFF"),
                new HostTiffConverter(new Guid("{E783CBD1-2BB3-41EA-A725-72DEDF556ABF}"), "TIFF (Technical Note 2)")
            };
        }

        public static void Setup(string settingsFile, string[] labels)
        {
            var connector = CreateConnector(settingsFile);
            var job = new HostJob(labels.Select(label => (IIndexField)new HostIndexField(label)).ToArray());
            connector.Setup(Exporters(), job, new Dictionary<string, string>(), new HostApplication());
            using (var output = File.Create(settingsFile))
                connector.SerializeSettings(output);
        }

        /// <summary>
        /// Releases every document of the batch; returns the failures ("document N: error").
        /// </summary>
        public static List<string> Export(string settingsFile, string batchFile, TextWriter log)
        {
            var connector = CreateConnector(settingsFile);
            var batch = ReadBatch(batchFile);
            var fields = Enumerable.Range(0, batch.IndexFieldCount).Select(batch.GetIndexField).ToArray();
            var failed = new List<string>();
            var result = ReleaseResult.Failed;
            object releaseHandle = null;
            try
            {
                releaseHandle = connector.StartRelease(Exporters(), fields, new Dictionary<string, string>(), new HostApplication());
                var batchHandle = connector.StartBatch(batch);
                foreach (var document in batch.Documents)
                {
                    try
                    {
                        connector.Release(document);
                        log.WriteLine("document {0}: released", document.Number);
                    }
                    catch (Exception error)
                    {
                        failed.Add(string.Format("document {0}: {1}", document.Number, error.Message));
                        log.WriteLine(failed.Last());
                    }
                }
                connector.EndBatch(batch, batchHandle, 0 == failed.Count ? ReleaseResult.Successful : ReleaseResult.Failed);
                result = ReleaseResult.Successful;
            }
            catch (Exception error)
            {
                failed.Add("batch: " + error.Message);
                log.WriteLine(failed.Last());
            }
            finally
            {
                if (null != releaseHandle)
                    connector.EndRelease(releaseHandle, result);
            }
            return failed;
        }

        /// <summary>
        /// A batch file: the first line holds the index field labels, every further line one
        /// document: its index values, then its page image paths, tab-separated. The batch is
        /// named after the file.
        /// </summary>
        public static HostBatch ReadBatch(string batchFile)
        {
            var lines = File.ReadAllLines(batchFile).Where(line => 0 < line.Length).ToArray();
            var fields = lines[0].Split('\t').Select(label => (IIndexField)new HostIndexField(label)).ToArray();
            var documents = new List<IDocument>();
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split('\t');
                documents.Add(new HostDocument(documents.Count + 1, fields, cells.Take(fields.Length).ToArray(),
                    cells.Skip(fields.Length).Select(Path.GetFullPath)));
            }
            return new HostBatch(Path.GetFileNameWithoutExtension(batchFile), fields, documents);
        }
    }
}
