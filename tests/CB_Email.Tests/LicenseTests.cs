using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALRANIA.Common;
using Kofax.Eclipse.Base;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// The licence check stays in force: the stand-in licence server grants nothing, and the
    /// demonstration mode stamps every page. ExportConnectorSettings.Instance is static, so these
    /// tests run in one collection.
    /// </summary>
    [Collection("Licence")]
    public class LicenseTests : IDisposable
    {
        // A connector id of its own keeps the tests' licence files apart from a real one.
        private readonly string m_StringId = "LicenseTests-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Removing the folder deletes any licence record the test wrote under its own id.
        /// </summary>
        public void Dispose()
        {
            var folder = Path.GetDirectoryName(ExportConnectorSettings.FilePath(m_StringId));
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void StandInServerConfirmsNoRecord()
        {
            // With no record file, activation is not confirmed.
            Assert.False(ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1).CheckActivated());

            // A record file that claims the activation is not taken on its word.
            var path = ExportConnectorSettings.FilePath(m_StringId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Serializer.ToFile(new ForgedRecord(), path);
            var settings = ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1);
            // The code read back proves the forged file was loaded. Its stored "activated" flag
            // still has no effect without the server's confirmation.
            Assert.Equal("ABCD-1234", settings.ActivationCode);
            Assert.False(settings.CheckActivated());
            Assert.False(settings.IsActivated);
        }

        [Fact]
        public void ActivationDialogIsRefused()
        {
            ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1);
            var activated = false;
            EventHandler onActivated = (sender, e) => activated = true;
            ExportConnectorSettings.Activated += onActivated;
            try
            {
                using (var dialog = new ActivationDialog(new TestApplication("SN-1")) { ActivationCode = "ABCD-1234" })
                using (var timer = new Timer { Interval = 100 })
                {
                    dialog.Show();
                    // The OK handler shows the server's answer in a message box: close it.
                    var messageBoxes = 0;
                    // PerformClick blocks while the modal message box is open. The timer ticks
                    // inside that box's message loop and closes every form except the dialog.
                    timer.Tick += (sender, e) =>
                    {
                        foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(form => form != dialog).ToList())
                        {
                            messageBoxes++;
                            form.Close();
                        }
                    };
                    timer.Start();
                    dialog.AcceptButton.PerformClick();
                    timer.Stop();

                    // Exactly one message box is shown, and the refused dialog stays open with no
                    // result.
                    Assert.Equal(1, messageBoxes);
                    Assert.True(dialog.Visible);
                    Assert.Equal(DialogResult.None, dialog.DialogResult);

                    var answer = dialog.SendActivationCode();
                    Assert.False(answer.Granted);
                    Assert.Equal("The activation code is not valid.", answer.Message);
                }
            }
            finally
            {
                ExportConnectorSettings.Activated -= onActivated;
            }

            Assert.False(activated);
            // A refused activation raises no Activated event and writes no record, so a new
            // instance starts with an empty code.
            Assert.False(File.Exists(ExportConnectorSettings.FilePath(m_StringId)));
            var settings = ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1);
            Assert.Equal("", settings.ActivationCode);
            Assert.False(settings.CheckActivated());
        }

        [Fact]
        public void RecordKeepsTheActivationCodeThroughSaveAndCreateInstance()
        {
            var settings = ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1);
            settings.ActivationCode = "ABCD-1234";
            settings.Save();

            var read = ExportConnectorSettings.CreateInstance(m_StringId, "SN-1", 1);
            Assert.Equal("ABCD-1234", read.ActivationCode);
            // Save keeps the code, but a stored code alone does not make the record activated.
            Assert.False(read.CheckActivated());
        }

        [Theory]
        [InlineData(1)]
        [InlineData(8)]
        [InlineData(24)]
        public void StampedPagesAreMarkedCopiesInTheSourceFormat(int bitsPerPixel)
        {
            const int width = 400, height = 300;
            var source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tif");
            WriteTiff(source, width, height, bitsPerPixel);
            try
            {
                var properties = new Dictionary<string, string> { { "Side", "Front" } };
                var document = new Document(new Page(1, 1, DateTime.Now, source, properties));

                var page = new StampedDocument(document).GetPage(1);

                Assert.NotEqual(source, page.OutputFileName);
                // The stamped page is a new file that reuses the source page's property
                // dictionary.
                Assert.Same(properties, ((IPageEx)page).Properties);
                using (var before = new Bitmap(source))
                using (var after = new Bitmap(page.OutputFileName))
                {
                    Assert.Equal(before.Size, after.Size);
                    Assert.Equal(200, after.HorizontalResolution);
                    // TIFF tags 258 and 277 are BitsPerSample and SamplesPerPixel, so their
                    // product must equal the source depth.
                    Assert.Equal(bitsPerPixel, Tag(after, 258) * Tag(after, 277));
                    if (bitsPerPixel == 1)
                        Assert.Equal(4, Tag(after, 259)); // CCITT Group 4

                    // The mark covers a good part of the page and blackens every pixel under it.
                    var mark = DemoStamp.Mark(width, height);
                    // The mark has to cover more than a twentieth of the page, that is more than
                    // 6000 of the 400 × 300 pixels.
                    Assert.True(width * height / 20 < mark.Count(covered => covered));
                    var inMark = Array.IndexOf(mark, true);
                    Assert.Equal(Color.Black.ToArgb(), after.GetPixel(inMark % width, inMark / width).ToArgb());
                    // The top-left pixel lies outside the mark, so it must match the source.
                    Assert.False(mark[0]);
                    Assert.Equal(before.GetPixel(0, 0), after.GetPixel(0, 0));

                    // Stamped again, as a second connector does with a failed document, the page
                    // still differs from the source under the mark.
                    using (var twice = new Bitmap(new StampedDocument(new StampedDocument(document)).GetPage(1).OutputFileName))
                    {
                        var changed = Enumerable.Range(0, mark.Length).Count(i => mark[i] && before.GetPixel(i % width, i / width) != twice.GetPixel(i % width, i / width));
                        // A second stamp must not restore the source under the mark. More than a
                        // third of the marked pixels must still differ.
                        Assert.True(mark.Count(covered => covered) / 3 < changed);
                    }
                }
            }
            finally
            {
                File.Delete(source);
            }
        }

        private static int Tag(Image image, int tag)
        {
            return BitConverter.ToUInt16(image.GetPropertyItem(tag).Value, 0);
        }

        /// <summary>
        /// An uncompressed TIFF at 200 dpi: a chequerboard (1 bpp), or gradients (8 bpp grey,
        /// 24 bpp RGB).
        /// </summary>
        private static void WriteTiff(string fileName, int width, int height, int bitsPerPixel)
        {
            // Rows are padded to whole bytes: 400 pixels take 50 bytes at 1 bpp and 1200 bytes at
            // 24 bpp.
            var rowBytes = (width * bitsPerPixel + 7) / 8;
            var data = new byte[rowBytes * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    if (bitsPerPixel == 1)
                        data[y * rowBytes + x / 8] |= (byte)((x / 10 + y / 10) % 2 << (7 - x % 8));
                    else if (bitsPerPixel == 8)
                        data[y * rowBytes + x] = (byte)(x + y);
                    else
                    {
                        data[y * rowBytes + x * 3] = (byte)x;
                        data[y * rowBytes + x * 3 + 1] = (byte)y;
                        data[y * rowBytes + x * 3 + 2] = 128;
                    }
                }
            }

            // RGB is written as three 8-bit samples. Grey and bilevel use one sample at the given
            // depth.
            var samples = bitsPerPixel == 24 ? 3 : 1;
            ConverterTests.WriteTiff(fileName, width, height, samples, samples == 3 ? 8 : bitsPerPixel, samples == 3 ? 2 : 1, 1, data);
        }

        private class TestApplication : IApplication
        {
            internal TestApplication(string serialNumber)
            {
                SerialNumber = serialNumber;
            }

            /// <summary>
            /// The serial number must match the one given to CreateInstance.
            /// </summary>
            public string SerialNumber { get; }
        }

        private class Document : IDocument
        {
            private readonly IPage m_Page;

            internal Document(IPage page)
            {
                m_Page = page;
            }

            public int Number => 1;
            public DateTime CreationDateTime => DateTime.Now;
            public int IndexDataCount => 0;
            public Guid GetIndexDataId(int position) => Guid.Empty;
            public string GetIndexDataLabel(int position) => null;
            public string GetIndexDataValue(int position) => null;
            public string GetIndexDataValue(string label) => null;
            public int PageCount => 1;
            /// <summary>
            /// Every page number returns the single page, and the document has no index data.
            /// </summary>
            public IPage GetPage(int pageNumber) => m_Page;
        }

        /// <summary>
        /// A licence record as ExportConnectorSettings writes it (same type id and layout), which
        /// says "activated" without the server having said so.
        /// </summary>
        private class ForgedRecord : GALRANIA.Common.ISerializable
        {
            /// <summary>
            /// Type id and label must match ExportConnectorSettings so that CreateInstance reads
            /// this record as its own.
            /// </summary>
            public Guid TypeId => new Guid("b7d3c1e2-5a4f-4c8e-9f61-2d0a8e4b7c35");
            public string Label => "ExportConnectorSettings";

            public GALRANIA.Common.ISerializable Deserialize(Deserializer reader)
            {
                // The record is only ever written.
                throw new NotSupportedException();
            }

            public void Serialize(Serializer writer)
            {
                // Field order: layout version, activation code as a password, then two flags. The
                // first flag claims activation.
                writer.Write(1);
                writer.WritePassword("ABCD-1234");
                writer.Write(true);
                writer.Write(false);
            }
        }
    }
}
