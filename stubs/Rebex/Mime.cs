// Stand-in for the commercial Rebex mail library's Rebex.Mime and Rebex.Mime.Headers namespaces
// (MimeMessage, MimeEntity, ContentType, ContentDisposition, MessageId, header list), which may not
// be used here. Messages are turned into MimeKit messages for sending.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Rebex.Mail;
using Rebex.Mime.Headers;

namespace Rebex.Mime.Headers
{
    public class ContentType
    {
        public ContentType(string mediaType) { MediaType = mediaType; }
        public string MediaType { get; }
    }

    public class ContentDisposition
    {
        public ContentDisposition(string disposition) { Disposition = disposition; }
        public string Disposition { get; }
    }

    /// <summary>A Message-ID; <see cref="Id"/> is without angle brackets.</summary>
    public class MessageId
    {
        public MessageId(string id) { Id = id; }
        public string Id { get; }
    }

    /// <summary>Extra header fields, written in the order added.</summary>
    public class MimeHeaderCollection : Collection<KeyValuePair<string, string>>
    {
        public void Add(string name, string value) => Add(new KeyValuePair<string, string>(name, value));
    }
}

namespace Rebex.Mime
{
    /// <summary>One body part whose content comes from a file.</summary>
    public class MimeEntity
    {
        public ContentDisposition ContentDisposition { get; set; }
        public string FileName { get; private set; }
        public string MediaType { get; private set; }
        internal byte[] Data { get; private set; }

        public void SetContentFromFile(string path, string name, string mediaType)
        {
            Data = File.ReadAllBytes(path);
            FileName = string.IsNullOrEmpty(name) ? Path.GetFileName(path) : name;
            MediaType = mediaType;
        }

        internal MimeKit.MimeEntity ToMimeKit()
        {
            var part = new MimeKit.MimePart(MimeBridge.ParseContentType(MediaType))
            {
                Content = new MimeKit.MimeContent(new MemoryStream(Data ?? new byte[0])),
                ContentTransferEncoding = MimeKit.ContentEncoding.Base64
            };
            if (ContentDisposition != null)
                part.ContentDisposition = new MimeKit.ContentDisposition(ContentDisposition.Disposition);
            if (!string.IsNullOrEmpty(FileName))
                part.FileName = FileName;
            return part;
        }
    }

    /// <summary>A message built part by part (here: multipart/mixed with attachments only).</summary>
    public class MimeMessage
    {
        public MailAddressCollection From { get; set; } = new MailAddressCollection();
        public MailAddressCollection To { get; set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; set; } = new MailAddressCollection();
        public string Subject { get; set; }
        public ContentType ContentType { get; set; } = new ContentType("multipart/mixed");
        public MimeHeaderCollection Headers { get; } = new MimeHeaderCollection();
        public Collection<MimeEntity> Parts { get; } = new Collection<MimeEntity>();
        public MessageId MessageId { get; set; } = new MessageId(MimeKit.Utils.MimeUtils.GenerateMessageId());

        internal MimeKit.MimeMessage ToMimeKit()
        {
            var message = MimeBridge.NewMessage(From, To, CC, Subject, Headers, MessageId);
            var type = MimeBridge.ParseContentType(ContentType?.MediaType ?? "multipart/mixed");
            var body = new MimeKit.Multipart(type.MediaType == "multipart" ? type.MediaSubtype : "mixed");
            foreach (var part in Parts)
                body.Add(part.ToMimeKit());
            message.Body = body;
            return message;
        }
    }

    internal static class MimeBridge
    {
        internal static MimeKit.MimeMessage NewMessage(MailAddressCollection from, MailAddressCollection to,
            MailAddressCollection cc, string subject, MimeHeaderCollection headers, MessageId id)
        {
            var message = new MimeKit.MimeMessage();
            from?.CopyTo(message.From);
            to?.CopyTo(message.To);
            cc?.CopyTo(message.Cc);
            message.Subject = subject ?? "";
            if (!string.IsNullOrEmpty(id?.Id))
                message.MessageId = id.Id;
            foreach (var header in headers)
                message.Headers.Add(header.Key, header.Value ?? "");
            return message;
        }

        internal static MimeKit.ContentType ParseContentType(string mediaType)
        {
            return MimeKit.ContentType.TryParse(mediaType ?? "", out var type)
                ? type
                : new MimeKit.ContentType("application", "octet-stream");
        }
    }
}
