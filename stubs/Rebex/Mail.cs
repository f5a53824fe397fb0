// Stand-in for the commercial Rebex mail library's Rebex.Mail namespace (MailMessage, MailAddress,
// Attachment, LinkedResource, ...), which may not be used here. The message is built as a MimeKit
// message when it is sent (see ToMimeKit).
using System.Collections.ObjectModel;
using System.IO;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.Mail
{
    /// <summary>One e-mail address with an optional display name.</summary>
    public class MailAddress
    {
        /// <summary>A bare address or "Name &lt;address&gt;".</summary>
        public MailAddress(string address)
        {
            var text = (address ?? "").Trim();
            if (MimeKit.MailboxAddress.TryParse(text, out var parsed))
            {
                Address = parsed.Address;
                DisplayName = parsed.Name ?? "";
            }
            else
            {
                Address = text;
                DisplayName = "";
            }
        }

        public MailAddress(string address, string displayName)
        {
            Address = (address ?? "").Trim();
            DisplayName = (displayName ?? "").Trim();
        }

        public string Address { get; }
        public string DisplayName { get; }

        internal MimeKit.MailboxAddress ToMimeKit() => new MimeKit.MailboxAddress(DisplayName, Address);
    }

    public class MailAddressCollection : Collection<MailAddress>
    {
        internal void CopyTo(MimeKit.InternetAddressList list)
        {
            foreach (var address in this)
                list.Add(address.ToMimeKit());
        }
    }

    /// <summary>A file attached to a message; the file is read when the attachment is made.</summary>
    public class Attachment
    {
        public Attachment(string path, string name, string mediaType)
        {
            Data = File.ReadAllBytes(path);
            FileName = string.IsNullOrEmpty(name) ? Path.GetFileName(path) : name;
            MediaType = mediaType;
        }

        public string FileName { get; }
        public string MediaType { get; }
        internal byte[] Data { get; }
    }

    /// <summary>A file that the HTML body refers to as "cid:" + ContentId.</summary>
    public class LinkedResource
    {
        public LinkedResource(string path, string mediaType)
        {
            Data = File.ReadAllBytes(path);
            FileName = Path.GetFileName(path);
            MediaType = mediaType;
            ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
        }

        public string ContentId { get; set; }
        public string FileName { get; }
        public string MediaType { get; }
        internal byte[] Data { get; }
    }

    /// <summary>
    /// A message with text and/or HTML body, attachments and linked resources. Sent as
    /// multipart/mixed [multipart/alternative [text, multipart/related [html, resources]], attachments],
    /// leaving out the levels that are not needed.
    /// </summary>
    public class MailMessage
    {
        public MailAddressCollection From { get; set; } = new MailAddressCollection();
        public MailAddressCollection To { get; set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; set; } = new MailAddressCollection();
        public string Subject { get; set; }
        public string BodyText { get; set; }
        public string BodyHtml { get; set; }
        public MimeHeaderCollection Headers { get; } = new MimeHeaderCollection();
        public Collection<Attachment> Attachments { get; } = new Collection<Attachment>();
        public Collection<LinkedResource> Resources { get; } = new Collection<LinkedResource>();

        /// <summary>Made with the message and sent as its Message-ID header (without angle brackets).</summary>
        public MessageId MessageId { get; set; } = new MessageId(MimeKit.Utils.MimeUtils.GenerateMessageId());

        internal MimeKit.MimeMessage ToMimeKit()
        {
            var message = MimeBridge.NewMessage(From, To, CC, Subject, Headers, MessageId);
            var builder = new MimeKit.BodyBuilder
            {
                TextBody = string.IsNullOrEmpty(BodyText) ? null : BodyText,
                HtmlBody = string.IsNullOrEmpty(BodyHtml) ? null : BodyHtml
            };
            foreach (var resource in Resources)
            {
                var part = builder.LinkedResources.Add(resource.FileName, resource.Data, MimeBridge.ParseContentType(resource.MediaType));
                part.ContentId = resource.ContentId;
            }
            foreach (var attachment in Attachments)
                builder.Attachments.Add(attachment.FileName, attachment.Data, MimeBridge.ParseContentType(attachment.MediaType));
            message.Body = builder.ToMessageBody();
            return message;
        }
    }
}
