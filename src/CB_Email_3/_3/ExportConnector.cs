/*
 * Sends one email per released document over SMTP, with the document converted to a file and
 * attached, its index values filled into the subject, file name and body, and an optional inline
 * thumbnail of one page. StartRelease must run after DeserializeSettings and before any batch: it
 * reads the license state, opens the temp directory, checks required settings, sets up logging and
 * picks the file type converter. StartBatch enforces the demonstration limits, and each Release
 * call runs Export for one document. When the settings ask for failed documents to be collected,
 * Release stores each failure in a BatchFailed instead of throwing, and EndBatch passes those
 * documents through a second configured connector by way of ExportBatch.
 */
using GALRANIA.Common;
using DevExpress.LookAndFeel;
using Kofax.Eclipse.Base;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CB_Email_3._3.Gmail;
using CB_Email_3._3.Office;
using CB_Email_3._3.PDF;
using CB_Email_3._3.TIF;
using CB_ProductInfo;
using ImapMessageCollection = Rebex.Net.ImapMessageCollection;
using ImapMessageInfo = Rebex.Net.ImapMessageInfo;

namespace CB_Email_3._3
{
    /// <summary>
    /// One instance keeps its state across a whole release session: the settings, the chosen
    /// converter, the license flag and the current batch are set by the host calls and then read by
    /// Export.
    /// </summary>
    public class ExportConnector : IReleaseScript2, ICbProductInfo
    {
        // Limit the number of documents and pages.
        private const int MaxiDocuments = 10;
        /// <summary>
        /// Both limits apply only while m_Activated is false, and only a strictly larger count
        /// fails, so a batch of exactly 10 documents and 100 images still passes.
        /// </summary>
        private const int MaxiPages = 100;

        /// <summary>
        /// Set by StartRelease; false means StartBatch applies the demonstration checks and Release
        /// wraps every document in a StampedDocument.
        /// </summary>
        private bool m_Activated;
        /// <summary>
        /// Replaced by DeserializeSettings and read by almost every other method, so it must be
        /// loaded before Setup or StartRelease runs.
        /// </summary>
        private ExportSettings m_Settings;
        /// <summary>
        /// Picked in StartRelease by matching an exporter Id to FileType and cleared by
        /// CustomizeSettings; its DefaultExtension sets both the temp file extension and the
        /// attachment media type.
        /// </summary>
        private IDocumentOutputConverter m_FileTypeConverter;
        /// <summary>
        /// Every exporter that is also a document converter; only the TIF converter receives this
        /// list in Export.
        /// </summary>
        private List<IDocumentOutputConverter> m_DocumentOutputConverters;
        /// <summary>
        /// Stored by CustomizeSettings and used only to customize the fallback connector in
        /// ExportBatch.
        /// </summary>
        private IJob m_Job;
        /// <summary>
        /// These three values are kept from StartRelease so ExportBatch can start the fallback
        /// connector with the same inputs.
        /// </summary>
        private IIndexField[] m_IndexFields;
        private IDictionary<string, string> m_ReleaseData;
        private IApplication m_LicenseData;
        /// <summary>
        /// The batch being released; its Name feeds every template evaluation in Export.
        /// </summary>
        private IBatch m_Batch;
        /// <summary>
        /// Null unless ExportFailed is set; while non-null, Release records exceptions here instead
        /// of rethrowing them.
        /// </summary>
        private BatchFailed m_BatchFailed;
        /// <summary>
        /// First set from the release data in StartRelease, then reset to the current time by each
        /// StartBatch; Export passes it twice to every template evaluator.
        /// </summary>
        private DateTime m_ExportStart;
        /// <summary>
        /// Both stay empty unless logging is enabled in StartRelease; an empty m_LogFile means no
        /// SMTP log writer is attached.
        /// </summary>
        private string m_LogDirectory;
        private string m_LogFile;

        /// <summary>
        /// Serves as the display name, the settings key, the temp directory name and the log
        /// directory name.
        /// </summary>
        internal static string StringId
        {
            get { return "Email"; }
        }

        public Guid Id
        {
            // Reads the GuidAttribute of the assembly that holds this type, so every build keeps
            // the same Id as long as that attribute is unchanged.
            get
            {
                return
                    new Guid(
                        ((GuidAttribute)Attribute.GetCustomAttribute(Assembly.GetAssembly(GetType()), typeof(GuidAttribute), false))
                            .Value);
            }
        }

        public string Name
        {
            get { return StringId; }
        }

        public string Description
        {
            get { return "Send an email with the document attached."; }
        }

        /// <summary>
        /// Single-page mode makes the host call Release(IDocument) once per document; the
        /// page-level methods below throw instead.
        /// </summary>
        public ReleaseMode WorkingMode
        {
            get { return ReleaseMode.SinglePageMode; }
        }

        public bool IsSupported(ReleaseMode mode)
        {
            return mode == WorkingMode;
        }

        public void DeserializeSettings(Stream input)
        {
            // Replaces the whole settings object, so any earlier values are lost.
            m_Settings = (ExportSettings) new ExportSettings().Deserialize(new Deserializer(input));
        }

        public void SerializeSettings(Stream output)
        {
            m_Settings.Serialize(StringId, output);
        }

        /// <summary>
        /// Resets the per-batch state, applies the demonstration rules when not activated, and
        /// opens the failure collector; the returned handle is always null.
        /// </summary>
        public object StartBatch(IBatch batch)
        {
            m_Batch = batch;
            m_BatchFailed = null;
            m_ExportStart = DateTime.Now;

            if (!m_Activated)
            {
                // License exceeded check (document count and page count check)
                var licenseErrorMessage =
                    ExportConnectorSettings.Instance.IsExpired ?
                        "Your Activation Code has expired. " :
                        "";
                // For example a batch of 11 documents, or of 8 documents with 120 images in total,
                // is refused before any document is sent.
                if (
                    MaxiDocuments < batch.DocumentCount ||
                    MaxiPages < Utilities.BatchPageCount(batch))
                {
                    var message =
                        $"You are currently running in demonstration mode, only batches containing up to {MaxiDocuments} documents or a total of {MaxiPages} images can be exported." + Environment.NewLine +
                        "Please delete some documents or images and try again.";
                    // The hint about activating is appended only when an ExpressId is set.
                    var upgrade = string.IsNullOrEmpty(ExportConnectorSettings.Instance.ExpressId) ?
                        "" :
                        Environment.NewLine + "To switch the selected export connector to production mode, click 'Activate...' in the export setup dialog.";
                    throw new Exception(licenseErrorMessage + message + upgrade);
                }

                var doExport = $"Do you want to export batch {batch.Name}?";
                // The confirmation is shown only when an ActivationCode exists; any answer other
                // than Yes aborts the batch.
                if (
                    !string.IsNullOrEmpty(ExportConnectorSettings.Instance.ActivationCode) &&
                    DialogResult.Yes !=
                    SupraMessageBox.Show(UserLookAndFeel.Default,
                        licenseErrorMessage + "You are currently running in demonstration mode, a stamp may be applied to some or all images." + Environment.NewLine + Environment.NewLine + doExport,
                        Name))
                {
                    throw new Exception("Export cancelled by user.");
                }
            }

            // The collector is rebuilt for every batch, so failures from an earlier batch are not
            // carried over.
            if (m_Settings.ExportFailed)
            {
                m_BatchFailed = new BatchFailed(m_Batch, m_Settings.InvalidErrorField);
            }

            return null;
        }

        /// <summary>
        /// Wraps the document to guard against null index fields, stamps it in demonstration mode,
        /// and sends it through Export.
        /// </summary>
        public void Release(IDocument nullFieldDocument)
        {
            IDocument noNullFieldDocument = new NoNullFieldDocument(nullFieldDocument);

            IDocument document = m_Activated ? noNullFieldDocument : new StampedDocument(noNullFieldDocument);

            try
            {
                Export(document);
            }
            catch (Exception exc)
            {
                // Without a collector the original exception is rethrown with its stack trace, so
                // the host marks the document as failed.
                if (m_BatchFailed == null)
                    throw;

                // With a collector the failure is recorded and Release returns normally, leaving
                // the document for EndBatch to replay.
                m_BatchFailed.AppendDocument(document, exc);
            }
        }

        /// <summary>
        /// Builds and sends the message for one document: the thumbnail first, then index
        /// placeholders, templates, attachments, login, send and the optional Gmail clean-up, in
        /// that order.
        /// </summary>
        private void Export(IDocument document)
        {
            // TrimStart followed by a fresh dot gives exactly one dot, so an extension of "pdf" or
            // ".pdf" both give a name ending in ".pdf".
            var documentFilename = TempDirectory.NewShortFileName("." + m_FileTypeConverter.DefaultExtension.TrimStart('.'));

            string displayName;
            string from;

            string to = string.Empty;
            string fileName = string.Empty;
            // Working copies of the body templates; each replacement below produces a new string
            // and leaves the settings untouched.
            string messageText = m_Settings.MessageText;
            string messageHTML = m_Settings.MessageHtml;

            // Placeholder names are the prefix, label and postfix joined; with prefix "<" and
            // postfix ">" this gives "<Document Thumbnail>".
            string thumbnailIndexFieldName = string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix,
                "Document Thumbnail", m_Settings.IndexFieldPostfix);
            string thumbnailIndexFieldWidth = string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix,
                "Document Thumbnail Width", m_Settings.IndexFieldPostfix);
            string thumbnailIndexFieldHeight = string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix,
                "Document Thumbnail Height", m_Settings.IndexFieldPostfix);
            string inlineThumbnail = string.Empty;
            string inlineThumbnailContentId = string.Empty;
            // A thumbnail is made only when the HTML body uses its placeholder; the width and
            // height placeholders are filled only in that case.
            if (messageHTML.Contains(thumbnailIndexFieldName))
            {
                inlineThumbnail = TempDirectory.NewShortFileName(".jpg");

                // Negative values count back from the last page and zero means the first page:
                // with 5 pages, -1 gives 5, -2 gives 4, 0 gives 1 and 3 stays 3.
                int pageNumber = m_Settings.ThumbnailPage < 0 ? document.PageCount + m_Settings.ThumbnailPage + 1 :
                    m_Settings.ThumbnailPage == 0 ? 1 : m_Settings.ThumbnailPage;
                Tiff tiff = new Tiff(document.GetPage(pageNumber).OutputFileName);
                // Each factor is how many source pixels must share one thumbnail pixel so the
                // image fits inside the border; Math.Max with 1 stops small pages being enlarged.
                double xFact = Math.Max(1,
                    tiff.Bitmap.Width / (double)(m_Settings.ThumbnailSize.Width - m_Settings.ThumbnailBorder * 2));
                double yFact = Math.Max(1,
                    tiff.Bitmap.Height / (double)(m_Settings.ThumbnailSize.Height - m_Settings.ThumbnailBorder * 2));
                // The larger factor keeps the aspect ratio and fits both sides: for a 2480 x 3508
                // page in a 200 x 300 box with a border of 5, xFact is about 13.05 and yFact about
                // 12.10, giving a 200 x 279 bitmap.
                double fact = xFact > yFact ? xFact : yFact;
                // Resize the thumbnail when border is added.
                System.Drawing.Bitmap bitmap =
                    new System.Drawing.Bitmap(
                        (int) (tiff.Bitmap.Width / fact + 0.5) + m_Settings.ThumbnailBorder*2,
                        (int) (tiff.Bitmap.Height / fact + 0.5) + m_Settings.ThumbnailBorder*2,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                // The whole bitmap is filled with the border color first, and the scaled page is
                // then drawn into the inner rectangle, leaving a band of ThumbnailBorder pixels on
                // every side.
                using (var gr = System.Drawing.Graphics.FromImage(bitmap))
                {
                    using (var brush = new System.Drawing.SolidBrush(m_Settings.ThumbnailBorderColor))
                        gr.FillRectangle(brush, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    gr.DrawImage(tiff.Bitmap,
                        new System.Drawing.Rectangle(m_Settings.ThumbnailBorder, m_Settings.ThumbnailBorder,
                            bitmap.Width - m_Settings.ThumbnailBorder*2, bitmap.Height - m_Settings.ThumbnailBorder*2),
                        new System.Drawing.Rectangle(System.Drawing.Point.Empty, tiff.Bitmap.Size),
                        System.Drawing.GraphicsUnit.Pixel);
                }
                // The page bitmap is released once it has been drawn; only the thumbnail bitmap is
                // needed from here on.
                tiff.DisposeBitmap();

                var encoderJpgCodecInfo = Utilities.GetImageCodecInfo("image/jpeg");
                var encoderParameters = new System.Drawing.Imaging.EncoderParameters();
                // JPEG quality 82 is passed as a long because the Quality encoder parameter takes
                // a long value.
                encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(
                    System.Drawing.Imaging.Encoder.Quality, 82L);
                bitmap.Save(inlineThumbnail, encoderJpgCodecInfo, encoderParameters);

                // A GUID without dashes becomes the content id; the same value is set on the
                // LinkedResource below so the "cid:" link in the HTML finds the image.
                inlineThumbnailContentId = Guid.NewGuid().ToString().Replace("-", "");
                messageHTML = messageHTML.Replace(thumbnailIndexFieldName,
                    "cid:" + inlineThumbnailContentId);
                // The width and height written into the HTML include the border, so they match the
                // saved JPEG exactly.
                messageHTML = messageHTML.Replace(thumbnailIndexFieldWidth, Convert.ToString(bitmap.Width));
                messageHTML = messageHTML.Replace(thumbnailIndexFieldHeight, Convert.ToString(bitmap.Height));

                bitmap.Dispose();
            }
            else
            {
                // Without a thumbnail the size placeholders are removed, so they do not appear as
                // literal text.
                messageHTML = messageHTML.Replace(thumbnailIndexFieldWidth, "");
                messageHTML = messageHTML.Replace(thumbnailIndexFieldHeight, "");
            }

            string imageIndexFieldName = string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix,
                "Image From Disk", m_Settings.IndexFieldPostfix);
            string contentId = string.Empty;
            // The disk image gets its own content id only when the HTML uses its placeholder; the
            // matching LinkedResource is added near the end.
            if (messageHTML.Contains(imageIndexFieldName))
            {
                contentId = Guid.NewGuid().ToString().Replace("-", "");
                messageHTML = messageHTML.Replace(imageIndexFieldName, "cid:" + contentId);
            }

            // For each index field the recipient is taken from the field whose label equals the To
            // setting, and its placeholder is replaced in both bodies; if several fields match
            // with values, the last one wins.
            for (int i = 0; i < document.IndexDataCount; i++)
            {
                string key = document.GetIndexDataLabel(i);
                string value = document.GetIndexDataValue(i);

                if (!string.IsNullOrEmpty(value) && m_Settings.To == key)
                {
                    // Trailing commas are removed so a value ending in "," does not leave an empty
                    // display name when addresses are split below.
                    to = value.TrimEnd(',');
                }

                messageText = messageText.Replace(
                    string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix, key, m_Settings.IndexFieldPostfix),
                    value);
                messageHTML = messageHTML.Replace(
                    string.Format("{0}{1}{2}", m_Settings.IndexFieldPrefix, key, m_Settings.IndexFieldPostfix), value);
            }

            // Values are kept in field order because the template evaluators and the disk file
            // expansion address them by position.
            var indexValues = new List<string>();
            for (int i = 0; i < document.IndexDataCount; i++)
            {
                indexValues.Add(document.GetIndexDataValue(i));
            }

            string inputFileName = string.Empty;
            if (0 < document.PageCount)
            {
                // Only pages that expose extra properties can supply InputFileName; otherwise it
                // stays empty for the evaluators.
                var page = document.GetPage(1) as IPageEx;
                if (page != null)
                {
                    if (!page.Properties.TryGetValue("InputFileName", out inputFileName) || inputFileName == null)
                        inputFileName = string.Empty;
                }
            }

            try
            {
                // Each evaluation failure is replaced by a short message naming the setting, and
                // the original exception is dropped.
                from = EvaluateFrom.Instance.Evaluate(m_Settings.From, m_Batch.Name, m_ExportStart, document.Number,
                    document.PageCount, m_ExportStart, indexValues, inputFileName);
            }
            catch (Exception)
            {
                throw new Exception("Invalid from.");
            }

            try
            {
                displayName = EvaluateFromName.Instance.Evaluate(m_Settings.FromName, m_Batch.Name, m_ExportStart,
                    document.Number, document.PageCount, m_ExportStart, indexValues, inputFileName);
            }
            catch (Exception)
            {
                throw new Exception("Invalid display name.");
            }

            string subject;
            try
            {
                subject = EvaluateSubject.Instance.Evaluate(m_Settings.Subject, m_Batch.Name, m_ExportStart,
                    document.Number, document.PageCount, m_ExportStart, indexValues, inputFileName);
            }
            catch (Exception)
            {
                throw new Exception("Invalid subject.");
            }

            // The attachment name is evaluated only when the converted file is attached, and an
            // empty result counts as invalid.
            if (m_Settings.AttachImageFile)
            {
                try
                {
                    fileName = EvaluateFileName.Instance.Evaluate(m_Settings.FileName, m_Batch.Name, m_ExportStart,
                        document.Number, document.PageCount, m_ExportStart, indexValues, inputFileName);
                    if (fileName.Length == 0)
                        throw new Exception();
                }
                catch (Exception)
                {
                    throw new Exception("Invalid file name.");
                }
            }

            // Some disk fields can have multiple values.
            var diskFiles = new List<string>();
            // The first index field in DiskFileName holding more than one value is expanded: if
            // field 3 holds two values, two names are evaluated, each with field 3 replaced by one
            // of them and the other fields as they are.
            if (m_Settings.AttachDiskFile)
            {
                try
                {
                    var indexFields = Utilities.IndexFieldsUsed(m_Settings.DiskFileName);      
                    int multInd = -1;
                    // With no multi-valued field this single empty entry makes the loop below run
                    // once, using the original values.
                    string [] multValues = new string [] { string.Empty };
                    foreach (int fieldInd in indexFields)
                    {
                        // Only the first multi-valued field is expanded; any later multi-valued
                        // field is passed whole to the evaluator.
                        if (1 < Utilities.Split(indexValues[fieldInd]).Length)
                        {
                            multInd = fieldInd;
                            multValues = Utilities.Split(indexValues[multInd]);
                            break;
                        }
                    }

                    foreach (string multValue in multValues)
                    {
                        List<string> valueList;
                        if (-1 == multInd)
                        {
                            valueList = indexValues;
                        }
                        else
                        {
                            valueList = new List<string>();
                            // The list is rebuilt in the original order, with just the expanded
                            // position swapped, so positional references still line up.
                            for (int fieldInd = 0; fieldInd < multInd; fieldInd++)
                            {
                                valueList.Add(indexValues[fieldInd]);
                            }
                            valueList.Add(multValue);
                            for (int fieldInd = multInd + 1; fieldInd < indexValues.Count; fieldInd++)
                            {
                                valueList.Add(indexValues[fieldInd]);
                            }
                        }
                        string diskFile = EvaluateFileName.Instance.Evaluate(m_Settings.DiskFileName, m_Batch.Name,
                            m_ExportStart, document.Number, document.PageCount, m_ExportStart, valueList, inputFileName);
                        // A template that evaluates to an empty name adds no file and raises no
                        // error.
                        if (!string.IsNullOrEmpty(diskFile))
                        {
                            // A missing file is skipped only when the error rule is Continue.
                            // Otherwise it fails the document through the catch below as "Invalid
                            // disk file name".
                            if (!File.Exists(diskFile))
                            {
                                if (m_Settings.Error != ExportSettings.ErrorMode.Continue)
                                    throw new Exception();
                            }
                            else
                            {
                                diskFiles.Add(diskFile);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Every exception inside this block, from evaluation or from the missing file
                    // rule, ends up as this single message.
                    throw new Exception("Invalid disk file name.");
                }
            }

            MailMessage message = new MailMessage();
            message.From = new MailAddressCollection();
            message.From.Add(new MailAddress(from, displayName));
            message.To = new MailAddressCollection();
            if (m_Settings.ReadReceipt)
            {
                // The read receipt is asked to go back to the evaluated sender address.
                message.Headers.Add("Disposition-Notification-To", from);
            }
            if (0 < m_Settings.SendDelay)
            {
                // The send time is SendDelay minutes from now, converted to UTC and written as
                // text, for example "2030-01-01 10:15:00".
                message.Headers.Add("X-MC-SendAt", DateTime.Now.AddMinutes(m_Settings.SendDelay).ToUniversalTime()
                    .ToString("yyyy-MM-dd HH:mm:ss"));
            }

            foreach (string address in to.Replace(':', ';').Split(';'))
            {
                if (!string.IsNullOrEmpty(address))
                {
                    var commaIndex = address.IndexOf(',');
                    if (0 > commaIndex)
                    {
                        // Plain address without display name.
                        message.To.Add(new MailAddress(address));
                    }
                    else
                    {
                        // Address followed by the display name after the first comma.
                        message.To.Add(new MailAddress(address.Substring(0, commaIndex), address.Substring(commaIndex + 1)));
                    }
                }
            }

            // With no recipient and AllowNoTo set, the document is skipped without error before
            // any file is converted; otherwise sending goes ahead with an empty To list.
            if (message.To.Count == 0)
            {
                if (m_Settings.AllowNoTo)
                {
                    return;
                }
            }

            message.Subject = subject;
            message.BodyText = messageText;
            message.BodyHtml = messageHTML;

            // Each Cc entry pairs an address with a display name and is added for every document.
            foreach (KeyValuePair<string, string> pair in m_Settings.Cc)
            {
                message.CC.Add(new MailAddress(pair.Key, pair.Value));
            }

            // The match is case-sensitive, so a converter extension of "pdf" in lower case gets
            // the default media type.
            string mediaType = "application/octet-stream";
            // The match is case-sensitive on the converter's extension, with or without its dot.
            // Any other extension is sent as application/octet-stream.
            switch (m_FileTypeConverter.DefaultExtension.TrimStart('.'))
            {
                case "PDF":
                    mediaType = "application/pdf";
                    break;
                case "TIF":
                    mediaType = "image/tiff";
                    break;
            }

            // The TIF converter also receives the full converter list; every other converter
            // converts the document on its own.
            var tif = m_FileTypeConverter as ExporterImageImageOnlyTif;
            if (tif != null)
                tif.Convert(m_DocumentOutputConverters, document, documentFilename);
            else m_FileTypeConverter.Convert(document, documentFilename);

            if (!string.IsNullOrEmpty(fileName))
            {
                // The attachment name is the evaluated file name plus the temp file's extension,
                // so the template needs no extension of its own.
                Attachment attachment = new Attachment(documentFilename, fileName + Path.GetExtension(documentFilename),
                    mediaType);
                message.Attachments.Add(attachment);
            }

            foreach (string diskFile in diskFiles)
            {
                // Disk files keep their own file name, and their media type comes from their
                // extension.
                Attachment attachment = new Attachment(diskFile, Path.GetFileName(diskFile),
                    Mime.Type(Path.GetExtension(diskFile)));
                message.Attachments.Add(attachment);
            }

            if (!string.IsNullOrEmpty(inlineThumbnail))
            {
                // The thumbnail is linked rather than attached, and its ContentId matches the
                // "cid:" reference put into the HTML earlier.
                LinkedResource embedded = new LinkedResource(inlineThumbnail, "image/jpeg");
                embedded.ContentId = inlineThumbnailContentId;
                message.Resources.Add(embedded);
            }

            if (!string.IsNullOrEmpty(contentId))
            {
                LinkedResource embedded = new LinkedResource(m_Settings.ImageFileName,
                    Mime.Type(Path.GetExtension(m_Settings.ImageFileName)));
                embedded.ContentId = contentId;
                message.Resources.Add(embedded);
            }

            // Create the objects in a using block, so that connections and resources
            // are released as soon as they are no longer used.
            using (Imap imap = new Imap())
            {
                // SMTP is nested inside IMAP so the IMAP session from a Gmail login is still open
                // for the sent-mail clean-up after sending.
                using (Smtp smtp = new Smtp())
                {
                    if (!string.IsNullOrEmpty(m_LogFile))
                    {
                        smtp.LogWriter = new Rebex.FileLogWriter(m_LogFile, Rebex.LogLevel.Info);
                    }

                    // Login connects and authenticates, and for Gmail and Office 365 it also
                    // replaces the From address with the account's own.
                    Login(message, imap, smtp);

                    var supportedExtensions = smtp.SupportedExtensions;
                    // Chunking is switched off only when the setting asks for it and the server
                    // actually advertises it; other extensions stay enabled.
                    if (m_Settings.NoChunk && SmtpExtensions.Chunking == (supportedExtensions & SmtpExtensions.Chunking))
                    {
                        smtp.EnabledExtensions = supportedExtensions & ~SmtpExtensions.Chunking;
                    }

                    // The setting is in seconds and the client timeout in milliseconds, so 30
                    // becomes 30000.
                    smtp.Timeout = m_Settings.Timeout * 1000;
                    // With both bodies empty, a bare multipart/mixed message holding only the
                    // attachments is sent instead; inline resources are not added on this path.
                    if (string.IsNullOrEmpty(message.BodyText) && string.IsNullOrEmpty(message.BodyHtml))
                    {
                        // Activecollab doesn't support messages with only attachment. BodyParts are difference then MailMessage.
                        MimeMessage mimeMessage = new MimeMessage
                        {
                            From = message.From,
                            To = message.To,
                            CC = message.CC,
                            Subject = message.Subject,
                            ContentType = new Rebex.Mime.Headers.ContentType("multipart/mixed")
                        };

                        // The read receipt and delay headers are added again because this
                        // MimeMessage is built separately from the MailMessage.
                        if (m_Settings.ReadReceipt)
                        {
                            mimeMessage.Headers.Add("Disposition-Notification-To", from);
                        }
                        if (0 < m_Settings.SendDelay)
                        {
                            mimeMessage.Headers.Add("X-MC-SendAt",
                                DateTime.Now.AddMinutes(m_Settings.SendDelay).ToUniversalTime()
                                    .ToString("yyyy-MM-dd HH:mm:ss"));
                        }

                        if (!string.IsNullOrEmpty(fileName))
                        {
                            MimeEntity attachment = new MimeEntity
                            {
                                ContentDisposition = new ContentDisposition("attachment")
                            };
                            attachment.SetContentFromFile(documentFilename,
                                fileName + Path.GetExtension(documentFilename), mediaType);
                            mimeMessage.Parts.Add(attachment);
                        }

                        foreach (string diskFile in diskFiles)
                        {
                            MimeEntity attachment = new MimeEntity
                            {
                                ContentDisposition = new ContentDisposition("attachment")
                            };
                            attachment.SetContentFromFile(diskFile, Path.GetFileName(diskFile),
                                Mime.Type(Path.GetExtension(diskFile)));
                            mimeMessage.Parts.Add(attachment);
                        }

                        smtp.Send(mimeMessage);
                    }
                    else
                    {
                        smtp.Send(message);
                    }
                }

                // On Gmail the sent copy is found by message id among today's messages in the sent
                // folder and deleted; if it cannot be found the document fails even though the
                // mail was sent.
                if (m_Settings.ServerType == 1 && m_Settings.DeleteOutgoing)
                {
                    imap.SelectFolder("[Gmail]/Sent Mail");
                    ImapMessageInfo outgoing =
                        imap.Search(
                            ImapSearchParameter.Arrived(DateTime.Now)).FirstOrDefault(msg => 
                                msg.MessageId.Id == message.MessageId.Id);
                    if (outgoing == null)
                    {
                        throw new Exception("Cannot find outgoing mail in sent box, id: " + message.MessageId.Id);
                    }
                    imap.DeleteMessage(outgoing.UniqueId);
                }
            }
        }

        /// <summary>
        /// Connects and signs in according to ServerType: 1 uses the Gmail flow, 2 uses Office 365
        /// with OAuth and any other value uses the server, port and SSL mode from the settings.
        /// </summary>
        private string Login(MailMessage message, Imap imap, Smtp smtp)
        {
            switch (m_Settings.ServerType)
            {
                case 1: // Gmail uses the user name as e-mail.
                    var userEmail = GmailConnector.Login(m_Settings.UserName, imap, smtp);
                    // The sender address becomes the signed-in account, while the evaluated
                    // display name is kept.
                    message.From = new MailAddressCollection { new MailAddress(userEmail, message.From[0].DisplayName) };
                    return "";
                case 2: // Microsoft Office365 or Outlooks.com.
                    // For this server type UserName identifies the stored user info holding the
                    // tokens, not a plain login name.
                    if (string.IsNullOrEmpty(m_Settings.UserName))
                    {
                        throw new Exception("Missing user access token");
                    }
                    var connection = new OfficeConnection();
                    connection.Connect(m_LogDirectory, true, m_Settings.Timeout, 30, OfficeUser.UserInfo(m_Settings.UserName));
                    // When tokens were refreshed, the updated user info is saved so the next
                    // connection starts from the new tokens.
                    if (OfficeConnector.RefreshTokens(connection))
                    {
                        OfficeUser.SaveUserInfo(connection.User);
                    }
                    string accessToken = connection.User.AccessToken;
                    if (string.IsNullOrEmpty(accessToken))
                    {
                        throw new Exception("Missing access token");
                    }
                    string userName = connection.User.Name;
                    // The user name and access token are combined into an XOAUTH2 initial
                    // response, which SMTP sends instead of a password.
                    string initialResponse = OfficeConnector.PrepareInitialResponse(userName, accessToken);

                    smtp.Connect("outlook.office365.com", SslMode.Explicit);
                    smtp.Login(initialResponse, SmtpAuthentication.XOAuth2);
                    message.From = new MailAddressCollection { new MailAddress(userName, message.From[0].DisplayName) };
                    return userName;
                default:
                    // The allowed SSL versions must be set before Connect, because they apply when
                    // the secure channel is opened.
                    smtp.Settings.SslAllowedVersions = m_Settings.SslAllowedVersions;
                    smtp.Connect(m_Settings.ServerAddress, m_Settings.Port, (SslMode) m_Settings.Ssl);
                    // Without a user name no SMTP login is done, and the message is sent on the
                    // unauthenticated connection.
                    if (!string.IsNullOrEmpty(m_Settings.UserName))
                    {
                        smtp.Login(m_Settings.UserName, m_Settings.Password, m_Settings.Authentication);
                    }
                    return "";
            }
        }

        /// <summary>
        /// The three page-level calls belong to the multipage release mode; since WorkingMode is
        /// single-page, any call to them means the host is misconfigured.
        /// </summary>
        public object StartDocument(IDocument doc)
        {
            // Indicate that the user uses wrong connector.
            throw new Exception(string.Format("Multipage connector is called like a single-page one: {0}", Name));
        }

        public void Release(IPage page)
        {
            // Indicate that the user uses wrong connector.
            throw new Exception(string.Format("Multipage connector is called like a single-page one: {0}", Name));
        }

        public void EndDocument(IDocument doc, object handle, ReleaseResult result)
        {
            // Indicate that the user uses wrong connector.
            throw new Exception(string.Format("Multipage connector is called like a single-page one: {0}", Name));
        }

        public void EndBatch(IBatch batch, object handle, ReleaseResult result)
        {
            // The fallback connector runs only when at least one document failed in this batch.
            if (m_BatchFailed != null && 0 < m_BatchFailed.DocumentCount)
                ExportBatch(m_BatchFailed, m_Settings.Connector);
        }

        public void EndRelease(object handle, ReleaseResult result)
        {
            // Closes the temp directory opened in StartRelease, after the last batch has finished.
            TempDirectory.Close();
        }

        // Call from Kofax Capture
        public void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData,
            IApplication licenseData)
        {
            // Old label-based settings are converted before the dialog opens, so the dialog shows
            // the positional form.
            ConvertOldSettingsToNewFormat(m_Settings, job.IndexFields);
            m_Settings.Setup(StringId, exporters, job, releaseData, licenseData);
        }

        // Call from Kofax Capture
        public void CustomizeSettings(IList<IExporter> exporters, IJob job, IApplication licenseData)
        {
            // Clearing the converter makes the next StartRelease choose it again from the current
            // FileType.
            m_FileTypeConverter = null;
            m_Job = job;
        }

        // Kofax Capture 9.0
        public object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData, IApplication licenseData)
        {
            // The license instance must be created before CheckActivated is called, and the temp
            // directory must be open before any Export writes files.
            m_ExportStart = Utilities.ExportDate(releaseData);
            ExportConnectorSettings.CreateInstance(StringId, licenseData.SerialNumber, Utilities.LicenseLevel(licenseData));
            m_IndexFields = indexFields;
            m_ReleaseData = releaseData;
            m_LicenseData = licenseData;
            m_Activated = ExportConnectorSettings.Instance.CheckActivated();
            TempDirectory.Open(StringId, 869999999);

            // Some vew settings are better to keep invisible to the administrator this
            // will cause a them to be replaced when the setup dialog box is loaded.
            ConvertOldSettingsToNewFormat(m_Settings, indexFields);

            // Check that the recipient is not empty.
            if (string.Empty == m_Settings.To)
            {
                // The three checks fail the whole release early, before any batch starts, rather
                // than failing every document.
                throw new Exception("No recipient defined in the export setup dialog box.");
            }

            // Check that the subject is not empty.
            if (string.Empty == m_Settings.Subject)
            {
                throw new Exception("No subject defined in the export setup dialog box.");
            }

            // Check that the name of the file is not empty.
            if (m_Settings.AttachImageFile && string.Empty == m_Settings.FileName)
            {
                throw new Exception("No file name defined in the export setup dialog box.");
            }

            // Prepare logging.
            m_LogDirectory = string.Empty;
            m_LogFile = string.Empty;
            if (m_Settings.Log)
            {
                // Each release writes a new log file named by its start time inside the export log
                // directory, and the user must confirm before it continues.
                m_LogDirectory = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory,
                    StringId);
                m_LogFile = Path.Combine(m_LogDirectory, DateTime.Now.ToString("yyyy MM dd - HH.mm.ss") + ".log");
                if (DialogResult.Yes !=
                    SupraMessageBox.Show(UserLookAndFeel.Default,
                        "Logging is enabled." +
                        "\r\n\r\nThe communication information will be saved in:" +
                        "\r\n" + m_LogDirectory +
                        "\r\n\r\nThis option should only be used temporarily during testing." +
                        "\r\n\r\nDo you want to continue?",
                        Name))
                {
                    throw new Exception("Export cancelled by user.");
                }
            }

            // The converter list is rebuilt on each StartRelease from the exporters the host
            // supplies.
            m_DocumentOutputConverters = new List<IDocumentOutputConverter>();
            foreach (IExporter converter in exporters)
            {
                if (converter is IDocumentOutputConverter)
                {
                    m_DocumentOutputConverters.Add(converter as IDocumentOutputConverter);
                }
            }

            // Initialize the exporter used for image conversion.
            foreach (IExporter converter in exporters)
            {
                // The first exporter with a matching Id wins; if it is not a document converter
                // the cast gives null and the built-in list below is tried.
                if (converter.Id == m_Settings.FileType)
                {
                    m_FileTypeConverter = converter as IDocumentOutputConverter;
                    break;
                }
            }

            // Use Kofax Capture 8.0 to 8.12 and some Kofax Capture 9.0 configurations.
            if (null == m_FileTypeConverter)
            {
                // Built-in converters used when the host supplies no match; a customizable one
                // loads its stored settings from ExporterSettings by Id, or from an empty stream
                // when none are stored.
                List<IExporter> imageConverters = new List<IExporter>
                {
                    new PDF.ExporterImageImageOnlyPdf(),
                    new PDF.ExporterImageImageOnlyPdfA(),
                    new TIF.ExporterImageImageOnlyTif()
                };

                foreach (IExporter converter in imageConverters)
                {
                    if (converter.Id == m_Settings.FileType)
                    {
                        m_FileTypeConverter = converter as IDocumentOutputConverter;
                        if (!m_FileTypeConverter.IsCustomizable)
                            break;
                        using (MemoryStream output = new MemoryStream(m_Settings.ExporterSettings.ContainsKey(converter.Id) ? m_Settings.ExporterSettings[converter.Id] : new byte[0]))
                        {
                            m_FileTypeConverter.DeserializeSettings(output);
                            break;
                        }
                    }
                }
            }

            // Without a converter no document can be attached, so the release stops here.
            if (null == m_FileTypeConverter)
            {
                throw new Exception("Cannot find file type converter.");
            }

            // The returned value is only an opaque handle for the host; EndRelease does not read
            // it.
            return true;
        }

        // Obsolete
        // ReSharper disable once UnusedParameter.Global
        public void Setup(IList<IExporter> exporters, IIndexField[] indexFields,
            IDictionary<string, string> releaseData)
        {
            throw new Exception("Obsolete method is called: Setup() v1.0");
        }

        // Obsolete
        // ReSharper disable once UnusedParameter.Global
        public object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields,
            IDictionary<string, string> releaseData)
        {
            throw new Exception("Obsolete method is called: StartRelease() v1.0");
        }

        /// <summary>
        /// Replaces old label-based subject and file name settings with positional placeholders,
        /// counting from 1: a match at index 2 becomes "&lt;IndexValue3&gt;". A later field with
        /// the same label overwrites an earlier one.
        /// </summary>
        private static void ConvertOldSettingsToNewFormat(ExportSettings settings, IIndexField[] indexFields)
        {
            for (var i = 0; i < indexFields.Length; i++)
            {
                string label = indexFields[i].Label;
                if (string.IsNullOrEmpty(label))
                    continue;

                if (!string.IsNullOrEmpty(settings.SubjectOld) && label == settings.SubjectOld)
                {
                    settings.Subject = string.Format("<IndexValue{0}>", i + 1);
                }

                if (!string.IsNullOrEmpty(settings.FileNameOld) && label == settings.FileNameOld)
                {
                    settings.FileName = string.Format("<IndexValue{0}>", i + 1);
                }
            }
        }

        /// <summary>
        /// Runs the failed documents through another connector's full lifecycle; the two flags
        /// record which end calls are still owed, so the finally block closes the batch and release
        /// as failed if anything throws.
        /// </summary>
        private void ExportBatch(BatchFailed batch, Connector connector)
        {
            IReleaseScript2 script = null;
            object releaseHandle = null;
            var scriptNeedsReleaseShutdown = false;
            object batchHandle = null;
            var batchNeedsShutdown = false;

            try
            {
                // The fallback connector and its exporters are rebuilt from their stored settings,
                // then customized and started with the values kept from StartRelease.
                script = Utilities.DeserializeConnector(connector.Guid, connector.ConnectorSettings);
                IList<IExporter> exporters = Utilities.DeserializeExporters(connector.ExporterSettings);

                script.CustomizeSettings(exporters, m_Job, m_LicenseData);
                releaseHandle = script.StartRelease(exporters, m_IndexFields, m_ReleaseData, m_LicenseData);
                scriptNeedsReleaseShutdown = true;

                batchHandle = script.StartBatch(batch);
                batchNeedsShutdown = true;

                for (int i = batch.FirstDocumentNumber; i <= batch.LastDocumentNumber; i++)
                {
                    IDocument document = batch.GetDocument(i);

                    // A single-page connector takes the whole document; otherwise each page goes
                    // through StartDocument and EndDocument.
                    if (script.WorkingMode == ReleaseMode.SinglePageMode)
                    {
                        script.Release(document);
                        continue;
                    }

                    // For REF_ReleaseMode_MultiPageMode:
                    ReleaseResult result = ReleaseResult.Failed;
                    object documentHandle = script.StartDocument(document);

                    try
                    {
                        for (int j = 1; j <= document.PageCount; j++)
                        {
                            script.Release(document.GetPage(j));
                        }
                        result = ReleaseResult.Successful;
                    }
                    finally
                    {
                        script.EndDocument(document, documentHandle, result);
                    }
                }
                // Each flag is cleared before its end call, so if EndBatch throws the finally
                // block skips a second EndBatch but still calls EndRelease as failed.
                batchNeedsShutdown = false;
                script.EndBatch(batch, batchHandle, ReleaseResult.Successful);
                scriptNeedsReleaseShutdown = false;
                script.EndRelease(releaseHandle, ReleaseResult.Successful);
            }
            finally
            {
                if (scriptNeedsReleaseShutdown)
                {
                    try
                    {
                        if (batchNeedsShutdown)
                        {
                            script.EndBatch(batch, batchHandle, ReleaseResult.Failed);
                        }
                    }
                    finally
                    {
                        // EndRelease runs even when the failed EndBatch throws, because it sits in
                        // its own finally.
                        script.EndRelease(releaseHandle, ReleaseResult.Failed);
                    }
                }
            }
        }
    
        //
        // ICbProductInfo
        //
        // Info used for Kofax support to easier track back who is using the connector.
        
        public IDictionary<string, string[]> ProductInfos(IDictionary<string, string[]> parameters)
        {
            // Returns fixed product identity and file lists; the parameters are not read.
            IDictionary<string, string[]> retval = new Dictionary<string, string[]>();
            // The identity entry holds the assembly Id, the names, the assembly version and the
            // product group labels.
            retval.Add("GALRANIA.Id", new string[] {
                "0",
                Id.ToString(),
                Name,
                StringId,
                Assembly.GetAssembly(GetType()).GetName().Version.ToString(),
                "Kofax Express,Export Connectors",
                "Kofax Express,3.3"
            });
            // Lists of files that belong to this connector, grouped by the keys the host reads.
            retval.Add("GALRANIA.Exp.Bin", new string[]{
                "CB_Email_Ext.exe",
                "Google.Apis.Auth.dll",
                "Google.Apis.Auth.PlatformServices.dll",
                "Google.Apis.Core.dll",
                "Google.Apis.dll",
                "Google.Apis.Oauth2.v2.dll",
                "Google.Apis.PlatformServices.dll",
                "Newtonsoft.Json.dll",
                "Rebex.Common.dll",
                "Rebex.Imap.dll",
                "Rebex.Mail.dll",
                "Rebex.Networking.dll",
                "Rebex.Smtp.dll"
            });
            retval.Add("GALRANIA.Exp.Bin.DelIfLast", new string[]{
                "Microsoft.Web.WebView2.Core.dll",
                "Microsoft.Web.WebView2.WinForms.dll",
                "runtimes\\win-x86\\native\\WebView2Loader.dll",
                "CB_ProductInfo.dll"
            });
            return retval;
        }

    }

}
