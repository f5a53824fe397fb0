using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CB_Email_3._3;
using CB_Email_3._3.Dialogs;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ExpressHost;
using GALRANIA.Common;
using Kofax.Eclipse.Base;
using Rebex.Net;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// The settings and the setup dialog, opened as the connector opens it.
    /// </summary>
    public class SetupDialogTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test gets
        /// its own folder and SMTP port.
        /// </summary>
        private readonly TestHost m_Host = new TestHost();
        private readonly SmtpListener m_Smtp = new SmtpListener();

        public void Dispose()
        {
            m_Smtp.Dispose();
            m_Host.Dispose();
        }

        /// <summary>
        /// Settings with a value other than the default in every field.
        /// </summary>
        private ExportSettings FullSettings()
        {
            // Every field differs from the default. A round trip that drops or resets one then
            // shows as a byte difference.
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            settings.UserName = "user";
            settings.Password = "secret";
            settings.Ssl = 2;
            settings.SslAllowedVersions = TlsVersion.TLS11 | TlsVersion.TLS12;
            settings.Authentication = SmtpAuthentication.Login;
            settings.NoChunk = true;
            settings.Timeout = 30;
            settings.TestTo = "test@example.com";
            settings.AllowNoTo = true;
            settings.Cc.Add("archive@example.com", "Archive");
            settings.Cc.Add("copy@example.com", "");
            settings.SendDelay = 3;
            settings.ReadReceipt = true;
            settings.MessageHtml = "<p>[Customer]</p>";
            settings.ThumbnailPage = -1;
            settings.ThumbnailSize = new System.Drawing.Size(200, 300);
            settings.ThumbnailBorder = 2;
            settings.ThumbnailBorderColor = System.Drawing.Color.Red;
            settings.ImageFileName = "/tmp/logo.png";
            settings.AttachDiskFile = true;
            settings.DiskFileName = "\"/tmp/\"<IndexValue2>";
            settings.FileType = new CB_Email_3._3.PDF.ExporterImageImageOnlyPdfA().Id;
            settings.Error = ExportSettings.ErrorMode.Continue;
            settings.ExportFailed = true;
            settings.InvalidErrorField = "Customer";
            var id = new ExportConnector().Id;
            settings.Connector = new Connector(id, true, new Dictionary<Guid, byte[]> { { id, new byte[] { 7 } } }, new Dictionary<Guid, byte[]>());
            settings.ExporterSettings[settings.FileType] = new byte[] { 0, 0, 0, 0, 2, 0, 0, 0 };
            // Settings of an exporter other than the chosen file type are kept and compared as
            // well.
            settings.ExporterSettings[new CB_Email_3._3.TIF.ExporterImageImageOnlyTif().Id] = new byte[] { 0, 0, 0, 0, 2, 0, 0, 0, 50, 0, 0, 0 };
            return settings;
        }

        private static byte[] Bytes(ExportSettings settings)
        {
            var stream = new MemoryStream();
            // The same id is used in every test, so byte arrays from different settings can be
            // compared.
            settings.Serialize(ExportConnector.StringId, stream);
            return stream.ToArray();
        }

        private static ExportSettings Read(byte[] data)
        {
            return (ExportSettings)new ExportSettings().Deserialize(new Deserializer(new MemoryStream(data)));
        }

        private static SetupDialog Open(ExportSettings settings)
        {
            var job = new HostJob(new IIndexField[] { new HostIndexField("To"), new HostIndexField("Customer"), new HostIndexField("Invoice") });
            // As ExportSettings.Setup does before it opens the dialog.
            ExportConnectorSettings.CreateInstance(ExportConnector.StringId, new HostApplication().SerialNumber, 1);
            var dialog = new SetupDialog(settings, settings.Log, Path.GetTempPath(), new List<IExporter>(), job, new Dictionary<string, string>(), new HostApplication());
            // Show raises Load, and DoEvents runs the queued messages, so the controls hold the
            // settings before the test reads them.
            dialog.Show();
            Application.DoEvents();
            return dialog;
        }

        private static T Field<T>(SetupDialog dialog, string name)
        {
            // The control is found by its field name. After a rename, GetField returns null and
            // the test fails with a NullReferenceException.
            return (T)typeof(SetupDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        /// <summary>
        /// Clicks the button while every dialog it opens is answered; returns their texts.
        /// </summary>
        private static List<string> Click(SetupDialog dialog, string button, DialogResult answer = DialogResult.OK)
        {
            // The handler is called directly with a null sender. Answer closes any message box it
            // opens, so the call does not block.
            var texts = new List<string>();
            using (TestHost.Answer(answer, texts))
                typeof(SetupDialog).GetMethod(button + "_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
            return texts;
        }

        [Fact]
        public void SettingsRoundTripAndOlderVersionsReadAsStored()
        {
            var data = Bytes(FullSettings());
            // Reading and writing again must give the same bytes, not just equal fields.
            Assert.Equal(data, Bytes(Read(data)));
            Assert.Equal("secret", Read(data).Password);
            // The password is read back but never appears as UTF-8 text in the stored bytes.
            Assert.DoesNotContain("secret", System.Text.Encoding.UTF8.GetString(data));

            // Version 8, as the format was then.
            var stream = new MemoryStream();
            // ToArray is read after the writer is disposed. A MemoryStream still gives its bytes
            // once closed.
            using (var writer = new Serializer(stream))
            {
                writer.Write(8);
                Array.ForEach(new[] { "smtp.example.com" }, writer.Write);
                Array.ForEach(new[] { 1, 587 }, writer.Write);
                writer.Write("user");
                writer.WritePassword("pw");
                writer.Write(60);
                Array.ForEach(new[] { "old@example.com", "Old name", "test@example.com", "To" }, writer.Write);
                writer.Write(true);
                writer.Write(0);
                Array.ForEach(new[] { "Subject", "Text", "Html", "{", "}" }, writer.Write);
                writer.Write(2);
                writer.Write(new System.Drawing.Size(10, 20));
                writer.Write(1);
                writer.Write(System.Drawing.Color.Blue);
                writer.WritePath("/tmp/image.png");
                writer.Write(false);
                writer.Write("Name");
                writer.Write(Guid.Empty);
                writer.Write(true);
                writer.Write("<IndexValue1>");
            }
            var old = Read(stream.ToArray());
            Assert.Equal("\"old@example.com\"", old.From);
            Assert.Equal("\"Old name\"", old.FromName);
            Assert.Equal(587, old.Port);
            Assert.Equal("{", old.IndexFieldPrefix);
            Assert.Equal("<IndexValue1>", old.DiskFileName);
            // Version 8 has no error mode, so the default Abort applies.
            Assert.Equal(ExportSettings.ErrorMode.Abort, old.Error);

            // An unknown version gives the defaults.
            Assert.Equal(Bytes(new ExportSettings()), Bytes(Read(new byte[] { 99, 0, 0, 0 })));
        }

        [Fact]
        public void DisplayThenSaveKeepsEveryField()
        {
            var settings = FullSettings();
            var before = Bytes(settings);
            using (var dialog = Open(settings))
            {
                // The title shows the licence mode of the record that Open creates.
                Assert.EndsWith(" - Setup - Demonstration mode", dialog.Text);
                // Full settings pass every check, so OK opens no message box.
                Assert.Empty(Click(dialog, "btnOK"));
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            // Showing and saving must write back exactly what was loaded.
            Assert.Equal(before, Bytes(settings));
        }

        [Fact]
        public void OkRefusesMissingRecipientAndInvalidSubject()
        {
            var settings = FullSettings();
            settings.To = "";
            using (var dialog = Open(settings))
            {
                // Single(): exactly one message box, and the dialog stays open.
                Assert.Contains("Please select the index field providing the recipient.", Click(dialog, "btnOK").Single());
                Assert.Equal(DialogResult.None, dialog.DialogResult);

                Field<ComboBoxEdit>(dialog, "lstTo").Text = "To";
                var subject = Field<TextEdit>(dialog, "txtSubject");
                subject.Text = "Invoice <Unknown>";
                // An invalid subject clears the sample and turns the text red.
                Assert.Equal("", Field<LabelControl>(dialog, "txtSampleSubject").Text);
                Assert.Equal(System.Drawing.Color.Red, subject.Properties.Appearance.ForeColor);
                Assert.Contains("Invalid Subject", Click(dialog, "btnOK").Single());
                Assert.Equal(DialogResult.None, dialog.DialogResult);
            }
            // A refused OK writes nothing back to the settings.
            Assert.Equal("", settings.To);
        }

        [Fact]
        public void InsertMenuPutsTheElementAtTheCaretAndTheSampleFollows()
        {
            using (var dialog = Open(FullSettings()))
            {
                var subject = Field<TextEdit>(dialog, "txtSubject");
                subject.Text = "Invoice  of <BatchName>";
                // The caret is at 8, between the two spaces of "Invoice  of".
                subject.SelectionStart = 8;
                subject.SelectionLength = 0;
                var menu = Field<PopupMenu>(dialog, "popupMenuSubject");
                // The first menu items are the job's index fields, in order.
                Assert.Equal(new[] { "To", "Customer", "Invoice" }, menu.ItemLinks.Take(3).Select(link => link.Caption));

                // The third field becomes <IndexValue3>, since index fields count from 1. It is
                // inserted at the caret: "Invoice " + "<IndexValue3>" + " of <BatchName>".
                EvaluateText.UpdateText(subject, menu.ItemLinks[2].Item);

                Assert.Equal("Invoice <IndexValue3> of <BatchName>", subject.Text);
                Assert.Equal("Invoice @Invoice of Batch001", Field<LabelControl>(dialog, "txtSampleSubject").Text);
            }
        }

        [Fact]
        public void TestSendsAMailToTheTestRecipient()
        {
            var settings = FullSettings();
            // The listener announces neither STARTTLS nor AUTH. The test mail must go out plain
            // and without a login.
            settings.UserName = "";
            settings.Ssl = 0;
            using (var dialog = Open(settings))
                Assert.Contains("A message was successfully sent to test@example.com.", Click(dialog, "btnTest").Single());

            var sent = m_Smtp.Messages.Single();
            // The test mail goes to TestTo only, not to the To field or the Cc list.
            Assert.Equal("test@example.com", sent.Recipients.Single());
            Assert.Equal("Test email", sent.Message.Subject);
        }

        [Fact]
        public void ImageSetupKeepsItsValuesAndRefusesAMissingImage()
        {
            using (var dialog = new CB_Email.Dialog.HtmlImageSetupDialog(true, true))
            {
                dialog.Show();
                Application.DoEvents();
                dialog.ThumbnailPage = -2;
                dialog.ThumbnailSize = new System.Drawing.Size(320, 240);
                dialog.ThumbnailBorder = 3;
                dialog.ThumbnailBorderColor = System.Drawing.Color.FromArgb(200, 30, 40);
                // A padded path to a file that does not exist. OK must refuse it.
                dialog.ImageFileName = " " + Path.Combine(m_Host.Folder, "missing.png") + " ";

                Assert.Equal(-2, dialog.ThumbnailPage);
                Assert.Equal(new System.Drawing.Size(320, 240), dialog.ThumbnailSize);
                Assert.Equal(3, dialog.ThumbnailBorder);
                // Compared by ToArgb, because Color equality also compares how a colour was made,
                // not just its value.
                Assert.Equal(System.Drawing.Color.FromArgb(200, 30, 40).ToArgb(), dialog.ThumbnailBorderColor.ToArgb());
                var texts = new List<string>();
                using (TestHost.Answer(DialogResult.OK, texts))
                    typeof(CB_Email.Dialog.HtmlImageSetupDialog).GetMethod("btnOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
                Assert.Contains("Please select the image file.", texts.Single());
                Assert.Equal(DialogResult.None, dialog.DialogResult);
            }
        }

        [Fact]
        public void CopiedSettingsPasteBack()
        {
            var settings = FullSettings();
            using (var dialog = Open(settings))
            {
                // The copy holds FullSettings. The edits below must be undone by the paste.
                typeof(SetupDialog).GetMethod("mnuCopy_ItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                Field<TextEdit>(dialog, "txtSubject").Text = "Changed";
                Field<TextEdit>(dialog, "txtServerAddress").Text = "other.example.com";

                typeof(SetupDialog).GetMethod("mnuPaste_ItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, null });
                Click(dialog, "btnOK");
            }
            // After pasting and OK, the saved settings equal a fresh FullSettings byte for byte.
            Assert.Equal(Bytes(FullSettings()), Bytes(settings));
        }
    }
}
