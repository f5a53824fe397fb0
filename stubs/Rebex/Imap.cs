// Stand-in for the commercial Rebex mail library's IMAP client (Rebex.Net.Imap and its search and
// result types), which may not be used here. The work is done by MailKit's ImapClient; only what the
// Gmail path needs: OAuth login, select a folder, search by arrival date, delete by UID.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using Rebex.Mime.Headers;

namespace Rebex.Net
{
    public enum ImapAuthentication
    {
        XOAuth2,
        OAuth20
    }

    public class ImapSearchParameter
    {
        private ImapSearchParameter(SearchQuery query) { Query = query; }
        internal SearchQuery Query { get; }

        /// <summary>Messages that arrived in the mailbox on the day of <paramref name="date"/>.</summary>
        public static ImapSearchParameter Arrived(DateTime date) => new ImapSearchParameter(SearchQuery.DeliveredOn(date.Date));
    }

    public class ImapMessageInfo
    {
        internal ImapMessageInfo(string uniqueId, string messageId)
        {
            UniqueId = uniqueId;
            MessageId = new MessageId(messageId);
        }

        public string UniqueId { get; }

        /// <summary>The message's Message-ID (Id without angle brackets, as MailMessage.MessageId).</summary>
        public MessageId MessageId { get; }
    }

    public class ImapMessageCollection : Collection<ImapMessageInfo>
    {
        internal ImapMessageCollection(IList<ImapMessageInfo> items) : base(items) { }
    }

    public class Imap : IDisposable
    {
        private readonly ImapClient m_Client = new ImapClient();
        private IMailFolder m_Folder;

        /// <summary>Default ports: 993 for Implicit, 143 otherwise.</summary>
        public void Connect(string host, SslMode mode)
        {
            Smtp.AcceptLoopbackCertificate(m_Client, host);
            m_Client.Connect(host, mode == SslMode.Implicit ? 993 : 143, Smtp.ToSocketOptions(mode));
        }

        /// <summary>initialResponse: the base64 XOAUTH2 string prepared by the caller.</summary>
        public void Login(string initialResponse, ImapAuthentication method)
        {
            m_Client.Authenticate(Smtp.OAuth2FromInitialResponse(initialResponse));
        }

        public void SelectFolder(string name)
        {
            m_Folder?.Close();
            m_Folder = m_Client.GetFolder(name);
            m_Folder.Open(FolderAccess.ReadWrite);
        }

        /// <summary>Messages in the selected folder matching all the parameters.</summary>
        public ImapMessageCollection Search(params ImapSearchParameter[] parameters)
        {
            var folder = SelectedFolder;
            SearchQuery query = SearchQuery.All;
            foreach (var parameter in parameters ?? new ImapSearchParameter[0])
                query = query == SearchQuery.All ? parameter.Query : query.And(parameter.Query);
            var uids = folder.Search(query);
            var found = uids.Count == 0
                ? new List<ImapMessageInfo>()
                : folder.Fetch(uids, new FetchRequest(MessageSummaryItems.UniqueId | MessageSummaryItems.Envelope))
                    .Select(summary => new ImapMessageInfo(summary.UniqueId.ToString(), summary.Envelope?.MessageId))
                    .ToList();
            return new ImapMessageCollection(found);
        }

        /// <summary>Marks the message deleted in the selected folder and expunges it.</summary>
        public void DeleteMessage(string uniqueId)
        {
            var folder = SelectedFolder;
            var uid = MailKit.UniqueId.Parse(uniqueId);
            folder.Store(uid, new StoreFlagsRequest(StoreAction.Add, MessageFlags.Deleted) { Silent = true });
            if ((m_Client.Capabilities & ImapCapabilities.UidPlus) != 0)
                folder.Expunge(new[] { uid });
            else
                folder.Expunge();
        }

        public void Dispose()
        {
            try
            {
                if (m_Client.IsConnected) m_Client.Disconnect(true);
            }
            catch (Exception)
            {
                // The connection is closed by Dispose anyway.
            }
            m_Client.Dispose();
        }

        private IMailFolder SelectedFolder => m_Folder ?? throw new InvalidOperationException("No folder is selected.");
    }
}
