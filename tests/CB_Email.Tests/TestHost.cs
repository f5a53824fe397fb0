using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CB_Email_3._3;
using Xunit;

// The connector keeps process-wide state (temp folder, licence record) and shows dialogs: the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CB_Email.Tests
{
    /// <summary>
    /// What the export tests share: a folder, page images, settings and batch files for the
    /// example host, and an answer for the dialogs that the connector opens.
    /// </summary>
    public class TestHost : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "CB_Email.Tests", Guid.NewGuid().ToString("N"));

        public TestHost()
        {
            Directory.CreateDirectory(Folder);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// A colour page of 850 x 1100 pixels at 100 dpi (8.5 x 11 in): white with a black bar.
        /// </summary>
        public string Page(string name)
        {
            var path = Path.Combine(Folder, name + ".tif");
            using (var bitmap = new Bitmap(850, 1100, PixelFormat.Format24bppRgb))
            {
                bitmap.SetResolution(100, 100);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    graphics.FillRectangle(Brushes.Black, 100, 100, 650, 200);
                }
                bitmap.Save(path, ImageFormat.Tiff);
            }
            return path;
        }

        internal string WriteSettingsFile(ExportSettings settings)
        {
            var path = Path.Combine(Folder, "email.settings");
            using (var output = File.Create(path))
                settings.Serialize(ExportConnector.StringId, output);
            return path;
        }

        /// <summary>
        /// Settings for the SMTP server on 127.0.0.1: To from the "To" field, a PDF attachment.
        /// </summary>
        internal static ExportSettings SmtpSettings(int port)
        {
            return new ExportSettings
            {
                ServerAddress = "127.0.0.1",
                Port = port,
                From = "\"scanner@example.com\"",
                FromName = "\"Scanner \"<BatchName>",
                To = "To",
                Subject = "\"Invoice \"<IndexValue3>",
                FileName = "\"Invoice-\"<IndexValue3>",
                FileType = new CB_Email_3._3.PDF.ExporterImageImageOnlyPdf().Id,
                MessageText = "Dear [Customer]",
            };
        }

        /// <summary>
        /// A batch file: the labels, then one line a document (index values, then pages).
        /// </summary>
        public string Batch(string name, string labels, params string[] documents)
        {
            var path = Path.Combine(Folder, name + ".txt");
            File.WriteAllLines(path, new[] { labels }.Concat(documents));
            return path;
        }

        internal List<string> Export(ExportSettings settings, string batch)
        {
            return ExpressHost.Program.Export(WriteSettingsFile(settings), batch, TextWriter.Null);
        }

        /// <summary>
        /// Until disposed, every dialog that opens from now on is closed with the given answer; the texts
        /// of the closed dialogs are collected.
        /// </summary>
        public static IDisposable Answer(DialogResult answer, List<string> texts)
        {
            var timer = new Timer { Interval = 100 };
            var open = Application.OpenForms.Cast<Form>().ToList();
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Except(open).ToList())
                {
                    // A message box may draw its text itself: its string fields are read too.
                    texts.Add(string.Join(" ", form.Controls.Cast<Control>().Select(control => control.Text)
                        .Concat(form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(field => typeof(string) == field.FieldType).Select(field => (string)field.GetValue(form)))));
                    form.DialogResult = answer;
                    form.Close();
                }
            };
            timer.Start();
            return timer;
        }
    }
}
