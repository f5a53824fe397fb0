using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CB_Email_3._3;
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
            settings.MessageHtml = "<p>Dear [Customer]</p><img src=\"[Document Thumbnail]\" width=\"[Document Thumbnail Width]\">";
            settings.ThumbnailSize = new System.Drawing.Size(100, 100);
            settings.ReadReceipt = true;
            settings.SendDelay = 5;
            settings.AttachDiskFile = true;
            settings.DiskFileName = "<IndexValue4>";
            var batch = m_Host.Batch("Batch001", "To\tCustomer\tInvoice\tDisk",
                "ann@example.com,Ann Smith;bob@example.com\tAnn\t1001\t" + disk1 + "|" + disk2 + "\t" + m_Host.Page("a1") + "\t" + m_Host.Page("a2"),
                "carl@example.com\tCarl\t1002\t" + disk1 + "\t" + m_Host.Page("b1") + "\t" + m_Host.Page("b2") + "\t" + m_Host.Page("b3"),
                "dora@example.com\tDora\t1003\t" + disk2 + "\t" + m_Host.Page("c1"));

            Assert.Empty(m_Host.Export(settings, batch));

            Assert.Equal(3, m_Smtp.Messages.Count);
            var first = m_Smtp.Messages[0].Message;
            Assert.Equal(new[] { "ann@example.com", "bob@example.com", "archive@example.com" }, m_Smtp.Messages[0].Recipients);
            Assert.Equal("Ann Smith", ((MailboxAddress)first.To[0]).Name);
            Assert.Equal("Archive", ((MailboxAddress)first.Cc[0]).Name);
            Assert.Equal("scanner@example.com", ((MailboxAddress)first.From[0]).Address);
            Assert.Equal("Scanner Batch001", first.From[0].Name);
            Assert.Equal("Invoice 1001", first.Subject);
            Assert.Equal("Dear Ann", first.TextBody.Trim());
            Assert.Equal("scanner@example.com", first.Headers["Disposition-Notification-To"]);
            Assert.True(DateTime.Parse(first.Headers["X-MC-SendAt"]) > DateTime.UtcNow.AddMinutes(4));

            var thumbnail = first.BodyParts.OfType<MimePart>().Single(part => part.ContentType.MimeType == "image/jpeg");
            Assert.Contains("src=\"cid:" + thumbnail.ContentId + "\"", first.HtmlBody);
            Assert.Contains("width=\"77\"", first.HtmlBody);

            var attachments = first.Attachments.OfType<MimePart>().ToList();
            Assert.Equal(new[] { "Invoice-1001.PDF", "terms.txt", "prices.txt" }, attachments.Select(part => part.FileName));
            Assert.Equal("application/pdf", attachments[0].ContentType.MimeType);
            var pdf = Path.Combine(m_Host.Folder, "first.pdf");
            using (var output = File.Create(pdf))
                attachments[0].Content.DecodeTo(output);
            Assert.Matches(@"Pages:\s+2\n", ConverterTests.Run("pdfinfo", pdf));

            Assert.Equal(new[] { "Invoice-1002.PDF", "terms.txt" }, m_Smtp.Messages[1].Message.Attachments.OfType<MimePart>().Select(part => part.FileName));
            Assert.Equal("Invoice 1003", m_Smtp.Messages[2].Message.Subject);
        }
    }
}
