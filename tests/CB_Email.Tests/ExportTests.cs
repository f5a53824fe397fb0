using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CB_Email_3._3;
using GALRANIA.Common;
using MimeKit;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// Batches exported through the example host and the real ExportConnector to an SMTP server
    /// on 127.0.0.1.
    /// </summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own host folder and SMTP listener, and Dispose releases both, so
        /// files and received messages never carry over between tests.
        /// </summary>
        private readonly TestHost m_Host = new TestHost();
        private readonly SmtpListener m_Smtp = new SmtpListener();

        public void Dispose()
        {
            m_Smtp.Dispose();
            m_Host.Dispose();
        }

        [Fact]
        public void EachDocumentIsMailedWithItsTemplatesBodiesAndAttachments()
        {
            var disk1 = Path.Combine(m_Host.Folder, "terms.txt");
            var disk2 = Path.Combine(m_Host.Folder, "prices.txt");
            File.WriteAllText(disk1, "terms");
            File.WriteAllText(disk2, "prices");
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            settings.Cc.Add("archive@example.com", "Archive");
            // Placeholders in the HTML body are filled per document: the thumbnail and the disk
            // image must end up as cid: references to inline parts, and the width as the
            // thumbnail's own width.
            settings.MessageHtml = "<p>Dear [Customer]</p><img src=\"[Document Thumbnail]\" width=\"[Document Thumbnail Width]\"><img src=\"[Image From Disk]\">";
            settings.ImageFileName = Path.Combine(m_Host.Folder, "logo.png");
            using (var logo = new System.Drawing.Bitmap(14, 4))
                logo.Save(settings.ImageFileName, System.Drawing.Imaging.ImageFormat.Png);
            settings.ThumbnailSize = new System.Drawing.Size(100, 100);
            settings.ReadReceipt = true;
            settings.SendDelay = 5;
            settings.AttachDiskFile = true;
            // The fourth index value is the Disk column, so each document attaches the files named
            // in its own row.
            settings.DiskFileName = "<IndexValue4>";
            // A row holds the index values in header order, then the page files. Commas separate
            // an address from its display name, semicolons separate recipients, and
            // MultiValueSeparator lets one Disk field name two files.
            var batch = m_Host.Batch("Batch001", "To\tCustomer\tInvoice\tDisk",
                "ann@example.com,Ann Smith;bob@example.com\tAnn\t1001\t" + disk1 + Utilities.MultiValueSeparator + disk2 + "\t" + m_Host.Page("a1") + "\t" + m_Host.Page("a2"),
                "carl@example.com\tCarl\t1002\t" + disk1 + "\t" + m_Host.Page("b1") + "\t" + m_Host.Page("b2") + "\t" + m_Host.Page("b3"),
                "dora@example.com\tDora\t1003\t" + disk2 + "\t" + m_Host.Page("c1"));

            Assert.Empty(m_Host.Export(settings, batch));

            Assert.Equal(3, m_Smtp.Messages.Count);
            var first = m_Smtp.Messages[0].Message;
            // The envelope lists the To recipients in their written order, followed by the Cc
            // address.
            Assert.Equal(new[] { "ann@example.com", "bob@example.com", "archive@example.com" }, m_Smtp.Messages[0].Recipients);
            Assert.Equal("Ann Smith", first.To[0].Name);
            Assert.Equal("Archive", first.Cc[0].Name);
            Assert.Equal("scanner@example.com", ((MailboxAddress)first.From[0]).Address);
            Assert.Equal("Scanner Batch001", first.From[0].Name);
            Assert.Equal("Invoice 1001", first.Subject);
            Assert.Equal("Dear Ann", first.TextBody.Trim());
            Assert.Equal("scanner@example.com", first.Headers["Disposition-Notification-To"]);
            // SendDelay is 5 minutes, so the scheduled time lies about five minutes ahead;
            // comparing against four leaves room for the time the test itself takes.
            Assert.True(DateTime.Parse(first.Headers["X-MC-SendAt"]) > DateTime.UtcNow.AddMinutes(4));

            var thumbnail = first.BodyParts.OfType<MimePart>().Single(part => part.ContentType.MimeType == "image/jpeg");
            Assert.Contains("src=\"cid:" + thumbnail.ContentId + "\"", first.HtmlBody);
            Assert.Contains("width=\"77\"", first.HtmlBody);
            var logoPart = first.BodyParts.OfType<MimePart>().Single(part => part.ContentType.MimeType == "image/png");
            Assert.Contains("src=\"cid:" + logoPart.ContentId + "\"", first.HtmlBody);

            var attachments = first.Attachments.OfType<MimePart>().ToList();
            // The document's own PDF comes first, then the disk files in the order the Disk field
            // names them.
            Assert.Equal(new[] { "Invoice-1001.PDF", "terms.txt", "prices.txt" }, attachments.Select(part => part.FileName));
            Assert.Equal("application/pdf", attachments[0].ContentType.MimeType);
            // AssertStamped returns the saved PDF, so pdfinfo can confirm that both pages of the
            // first document went into one file.
            Assert.Matches(@"Pages:\s+2\n", ConverterTests.Run("pdfinfo", AssertStamped(attachments[0], "first")));

            // Each document attaches only its own disk files.
            Assert.Equal(new[] { "Invoice-1002.PDF", "terms.txt" }, m_Smtp.Messages[1].Message.Attachments.OfType<MimePart>().Select(part => part.FileName));
            Assert.Equal("Invoice 1003", m_Smtp.Messages[2].Message.Subject);
        }

        [Fact]
        public void AttachmentTypeGivesTheExtensionAndMediaType()
        {
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            var batch = m_Host.Batch("Batch002", "To\tCustomer\tInvoice", "ann@example.com\tAnn\t1001\t" + m_Host.Page("a1") + "\t" + m_Host.Page("a2"));
            // TIFF in its default format, which the example host's own TIFF converter writes.
            settings.FileType = new CB_Email_3._3.TIF.ExporterImageImageOnlyTif().Id;
            // Both exports go to the same listener, so Messages[0] holds the TIFF and Messages[1]
            // the PDF/A.
            Assert.Empty(m_Host.Export(settings, batch));
            settings.FileType = new CB_Email_3._3.PDF.ExporterImageImageOnlyPdfA().Id;
            Assert.Empty(m_Host.Export(settings, batch));

            var tif = (MimePart)m_Smtp.Messages[0].Message.Attachments.Single();
            Assert.Equal("Invoice-1001.TIF", tif.FileName);
            Assert.Equal("image/tiff", tif.ContentType.MimeType);
            var stored = new MemoryStream();
            tif.Content.DecodeTo(stored);
            using (var image = System.Drawing.Image.FromStream(stored))
                Assert.Equal(2, image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
            var pdfA = m_Smtp.Messages[1].Message.Attachments.Single();
            Assert.Equal("application/pdf", pdfA.ContentType.MimeType);
        }

        [Fact]
        public void EmptyRecipientIsSkippedWhenAllowed()
        {
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            settings.AllowNoTo = true;
            // The first row has an empty To field. With AllowNoTo that document is dropped without
            // an error and the next one is still sent.
            var batch = m_Host.Batch("Batch003", "To\tCustomer\tInvoice",
                "\tAnn\t1001\t" + m_Host.Page("a1"),
                "bob@example.com\tBob\t1002\t" + m_Host.Page("b1"));

            Assert.Empty(m_Host.Export(settings, batch));

            Assert.Equal("Invoice 1002", m_Smtp.Messages.Single().Message.Subject);
        }

        [Fact]
        public void MissingDiskFileFailsItsDocumentUnlessTheRuleIsContinue()
        {
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            settings.AttachDiskFile = true;
            settings.DiskFileName = "<IndexValue4>";
            var batch = m_Host.Batch("Batch004", "To\tCustomer\tInvoice\tDisk",
                "ann@example.com\tAnn\t1001\t" + Path.Combine(m_Host.Folder, "missing.txt") + "\t" + m_Host.Page("a1"));

            // The default error rule stops the failing document and sends nothing for it. The
            // error names the document by its number in the batch.
            Assert.Equal(new[] { "document 1: Invalid disk file name." }, m_Host.Export(settings, batch));
            Assert.Empty(m_Smtp.Messages);

            settings.Error = ExportSettings.ErrorMode.Continue;
            Assert.Empty(m_Host.Export(settings, batch));
            // With Continue, the document is sent with only its own PDF and without the missing
            // disk file.
            Assert.Equal(new[] { "Invoice-1001.PDF" }, m_Smtp.Messages.Single().Message.Attachments.OfType<MimePart>().Select(part => part.FileName));
        }

        [Fact]
        public void FailedDocumentReachesTheSecondConnectorWithItsError()
        {
            var second = TestHost.SmtpSettings(m_Smtp.Port);
            // To and MessageText name the Supervisor field and the [Error] placeholder, so the
            // second connector mails the failure to the supervisor with the error as its body.
            second.To = "Supervisor";
            second.MessageText = "[Error]";
            var secondSettings = new MemoryStream();
            second.Serialize(ExportConnector.StringId, secondSettings);
            var id = new ExportConnector().Id;
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            settings.AttachDiskFile = true;
            settings.DiskFileName = "<IndexValue4>";
            settings.ExportFailed = true;
            settings.InvalidErrorField = "Error";
            // The second connector's settings are looked up by its id, so the dictionary key must
            // be the same id the Connector is built with.
            settings.Connector = new Connector(id, true, new Dictionary<Guid, byte[]> { { id, secondSettings.ToArray() } }, new Dictionary<Guid, byte[]>());
            var disk = Path.Combine(m_Host.Folder, "terms.txt");
            File.WriteAllText(disk, "terms");
            var batch = m_Host.Batch("Batch005", "To\tCustomer\tInvoice\tDisk\tSupervisor\tError",
                "ann@example.com\tAnn\t1001\tmissing.txt\tboss@example.com\t\t" + m_Host.Page("a1"),
                "bob@example.com\tBob\t1002\t" + disk + "\tboss@example.com\t\t" + m_Host.Page("b1"));

            // A document the second connector takes over counts as exported, so the first
            // connector reports no error.
            Assert.Empty(m_Host.Export(settings, batch));

            // Bob's mail comes from the first connector during the run, and Ann's failed document
            // reaches the supervisor only afterwards.
            Assert.Equal(new[] { "bob@example.com", "boss@example.com" }, m_Smtp.Messages.Select(message => message.Recipients.Single()));
            Assert.Equal("Invoice 1001", m_Smtp.Messages[1].Message.Subject);
            Assert.Equal("Invalid disk file name.", m_Smtp.Messages[1].Message.TextBody.Trim());
            AssertStamped(m_Smtp.Messages[1].Message.Attachments.OfType<MimePart>().Single(), "failed");
        }

        /// <summary>
        /// Demonstration mode: the PDF attachment's first page, white in its lower half, carries
        /// the stamp there. Returns the PDF's path.
        /// </summary>
        private string AssertStamped(MimePart attachment, string name)
        {
            var pdf = Path.Combine(m_Host.Folder, name + ".pdf");
            using (var output = File.Create(pdf))
                attachment.Content.DecodeTo(output);
            // pdftoppm appends a page suffix to the output name, hence the wildcard below. Each
            // call needs its own name so that Single finds exactly one file.
            ConverterTests.Run("pdftoppm", "-r 50 -gray -f 1 -l 1 \"" + pdf + "\" \"" + Path.Combine(m_Host.Folder, name) + "\"");
            var rendered = File.ReadAllBytes(Directory.GetFiles(m_Host.Folder, name + "-*.pgm").Single());
            // The PGM header sits at the start of the file, so the second half of the bytes lies
            // inside the lower half of the image. A grey level below 128 there means something
            // dark was drawn on white.
            Assert.Contains(rendered.Skip(rendered.Length / 2), level => level < 128);
            return pdf;
        }

        [Fact]
        public void ReleaseStopsBeforeSendingOnMissingRecipientOrDemonstrationLimits()
        {
            var settings = TestHost.SmtpSettings(m_Smtp.Port);
            var page = m_Host.Page("a1");
            var eleven = Enumerable.Range(1, 11).Select(n => "ann@example.com\tAnn\t" + n + "\t" + page).ToArray();
            var pages = "ann@example.com\tAnn\t1\t" + string.Join("\t", Enumerable.Repeat(page, 101));

            // Eleven documents exceed the demonstration limit of ten. The whole batch is refused
            // with a single error.
            Assert.Contains("demonstration mode, only batches containing up to 10 documents", m_Host.Export(settings, m_Host.Batch("Eleven", "To\tCustomer\tInvoice", eleven)).Single());
            Assert.Contains("demonstration mode", m_Host.Export(settings, m_Host.Batch("Pages", "To\tCustomer\tInvoice", pages)).Single());
            // With no To in the setup the batch fails before any document is handled.
            settings.To = "";
            Assert.Equal(new[] { "batch: No recipient defined in the export setup dialog box." }, m_Host.Export(settings, m_Host.Batch("One", "To\tCustomer\tInvoice", eleven[0])));
            // None of the three refusals sent anything, so these checks run before any connection.
            Assert.Empty(m_Smtp.Messages);
        }

        [Fact]
        public void NoChunkSendsWithDataAndLogWritesTheConversation()
        {
            using (var chunking = new SmtpListener(chunking: true))
            {
                var settings = TestHost.SmtpSettings(chunking.Port);
                var batch = m_Host.Batch("Batch006", "To\tCustomer\tInvoice", "ann@example.com\tAnn\t1001\t" + m_Host.Page("a1"));
                // The first export runs with chunking offered and default settings, so it must use
                // BDAT.
                Assert.Empty(m_Host.Export(settings, batch));
                settings.NoChunk = true;
                settings.Log = true;
                var logDirectory = GALRANIA.Common.Utilities.GetSpecialName(GALRANIA.Common.Utilities.SpecialName.ExportLogDirectory, ExportConnector.StringId);
                // Log files that already exist are noted, so the new file can be told apart from
                // them afterwards.
                var logs = Directory.GetFiles(logDirectory);
                var questions = new List<string>();
                // Turning on the log asks one question. Answering Yes lets the export go on and
                // write the log.
                using (TestHost.Answer(DialogResult.Yes, questions))
                    Assert.Empty(m_Host.Export(settings, batch));

                // With NoChunk set, the second message uses DATA even though the server offers
                // BDAT.
                Assert.Equal(new[] { true, false }, chunking.Messages.Select(message => message.Bdat));
                Assert.Single(questions);
                var log = Directory.GetFiles(logDirectory).Except(logs).Single();
                Assert.Contains("MAIL FROM:<scanner@example.com>", File.ReadAllText(log));
            }
        }

        [Fact]
        public void ProductInfosNameTheConnectorAndItsVersion()
        {
            var connector = new ExportConnector();
            var info = connector.ProductInfos(new Dictionary<string, string[]>())["GALRANIA.Id"];

            Assert.Equal(connector.Id.ToString(), info[1]);
            Assert.Equal(typeof(ExportConnector).Assembly.GetName().Version.ToString(), info[4]);
            Assert.NotEqual(Guid.Empty, connector.Id);
        }
    }
}
