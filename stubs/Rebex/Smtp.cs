// Stand-in for the commercial Rebex mail library's SMTP client (Rebex.Net.Smtp and its enums),
// which may not be used here. The work is done by MailKit's SmtpClient.
using System;
using System.Net;
using System.Security.Authentication;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace Rebex.Net
{
    /// <summary>No TLS, TLS from the start (port 465), or STARTTLS after connecting.</summary>
    public enum SslMode
    {
        None,
        Implicit,
        Explicit
    }

    /// <summary>Protocol versions allowed in the TLS handshake (bit i is the dialog's item i).</summary>
    [Flags]
    public enum TlsVersion
    {
        None = 0,
        SSL30 = 1,
        TLS10 = 2,
        TLS11 = 4,
        TLS12 = 8
    }

    /// <summary>The setup dialog's authentication list (names parsed from it), then XOAuth2.</summary>
    public enum SmtpAuthentication
    {
        Auto,
        Plain,
        DigestMD5,
        CramMD5,
        Login,
        Ntlm,
        GssApi,
        OAuth20,
        XOAuth2
    }

    /// <summary>ESMTP extensions that the server announces and the client may use.</summary>
    [Flags]
    public enum SmtpExtensions
    {
        None = 0,
        Pipelining = 1,
        EightBitMime = 2,
        Size = 4,
        Chunking = 8,
        BinaryMime = 16,
        EnhancedStatusCodes = 32,
        DeliveryStatusNotification = 64,
        StartTls = 128,
        Authentication = 256,
        Smtputf8 = 512,
        RequireTls = 1024
    }

    public class SmtpSettings
    {
        /// <summary>None (the default) keeps MailKit's default protocols.</summary>
        public TlsVersion SslAllowedVersions { get; set; }
    }

    public class Smtp : IDisposable
    {
        private static readonly (SmtpExtensions Ours, SmtpCapabilities MailKit)[] Map =
        {
            (SmtpExtensions.Pipelining, SmtpCapabilities.Pipelining),
            (SmtpExtensions.EightBitMime, SmtpCapabilities.EightBitMime),
            (SmtpExtensions.Size, SmtpCapabilities.Size),
            (SmtpExtensions.Chunking, SmtpCapabilities.Chunking),
            (SmtpExtensions.BinaryMime, SmtpCapabilities.BinaryMime),
            (SmtpExtensions.EnhancedStatusCodes, SmtpCapabilities.EnhancedStatusCodes),
            (SmtpExtensions.DeliveryStatusNotification, SmtpCapabilities.Dsn),
            (SmtpExtensions.StartTls, SmtpCapabilities.StartTLS),
            (SmtpExtensions.Authentication, SmtpCapabilities.Authentication),
            (SmtpExtensions.Smtputf8, SmtpCapabilities.UTF8),
            (SmtpExtensions.RequireTls, SmtpCapabilities.RequireTLS)
        };

        /// <summary>Sends by BDAT whenever the server offers CHUNKING and it is enabled (MailKit alone uses BDAT only for binary parts).</summary>
        private sealed class ChunkingSmtpClient : SmtpClient
        {
            public ChunkingSmtpClient(MailKit.IProtocolLogger logger) : base(logger) { }
            protected override bool PreferSendAsBinaryData => (Capabilities & SmtpCapabilities.Chunking) != 0;
        }

        private SmtpClient m_Client;
        private int m_Timeout = 120000;
        private SmtpExtensions? m_EnabledExtensions;
        private SmtpCapabilities m_RemovedCapabilities;

        public SmtpSettings Settings { get; } = new SmtpSettings();

        /// <summary>Set before Connect: the client opens the log when it is made.</summary>
        public FileLogWriter LogWriter { get; set; }

        /// <summary>Milliseconds; 0 or less waits without limit.</summary>
        public int Timeout
        {
            get => m_Timeout;
            set
            {
                m_Timeout = value;
                if (m_Client != null) m_Client.Timeout = value > 0 ? value : System.Threading.Timeout.Infinite;
            }
        }

        private SmtpClient Client
        {
            get
            {
                if (m_Client == null)
                {
                    m_Client = new ChunkingSmtpClient(LogWriter != null ? (MailKit.IProtocolLogger)LogWriter.CreateLogger() : new MailKit.NullProtocolLogger());
                    Timeout = m_Timeout;
                }
                return m_Client;
            }
        }

        /// <summary>Default ports: 465 for Implicit, 587 (submission) for Explicit, 25 for None.</summary>
        public void Connect(string host, SslMode mode)
        {
            Connect(host, mode == SslMode.Implicit ? 465 : mode == SslMode.Explicit ? 587 : 25, mode);
        }

        public void Connect(string host, int port, SslMode mode)
        {
            var client = Client;
            if (Settings.SslAllowedVersions != TlsVersion.None)
                client.SslProtocols = ToSslProtocols(Settings.SslAllowedVersions);
            AcceptLoopbackCertificate(client, host);
            m_EnabledExtensions = null;
            m_RemovedCapabilities = SmtpCapabilities.None;
            client.Connect(host, port, ToSocketOptions(mode));
        }

        public void Login(string userName, string password, SmtpAuthentication method)
        {
            var client = Client;
            if (method == SmtpAuthentication.Auto)
                client.Authenticate(userName ?? "", password ?? "");
            else
                client.Authenticate(CreateMechanism(userName ?? "", password ?? "", method));
        }

        /// <summary>OAuth: initialResponse is the base64 XOAUTH2 string ("user=...^Aauth=Bearer ...^A^A").</summary>
        public void Login(string initialResponse, SmtpAuthentication method)
        {
            if (method != SmtpAuthentication.XOAuth2 && method != SmtpAuthentication.OAuth20)
                throw new NotSupportedException("A login with an initial response needs XOAuth2 or OAuth20, not " + method + ".");
            Client.Authenticate(OAuth2FromInitialResponse(initialResponse));
        }

        /// <summary>What the server announced (including what has been switched off since).</summary>
        public SmtpExtensions SupportedExtensions => m_Client == null ? SmtpExtensions.None : ToExtensions(m_Client.Capabilities | m_RemovedCapabilities);

        /// <summary>Extensions left out here are not used for sending (e.g. without Chunking, DATA instead of BDAT).</summary>
        public SmtpExtensions EnabledExtensions
        {
            get => m_EnabledExtensions ?? SupportedExtensions;
            set => m_EnabledExtensions = value;
        }

        public void Send(Mail.MailMessage message) => Send(message.ToMimeKit());

        public void Send(Mime.MimeMessage message) => Send(message.ToMimeKit());

        private void Send(MimeKit.MimeMessage message)
        {
            var client = Client;
            if (m_EnabledExtensions.HasValue)
            {
                // MailKit lets capabilities be switched off (not on) once the server announced them.
                var off = SmtpCapabilities.None;
                foreach (var (ours, mailKit) in Map)
                    if ((m_EnabledExtensions.Value & ours) == 0) off |= mailKit;
                if ((m_EnabledExtensions.Value & SmtpExtensions.Chunking) == 0)
                    off |= SmtpCapabilities.BinaryMime; // BINARYMIME is only sent by BDAT
                m_RemovedCapabilities |= client.Capabilities & off;
                client.Capabilities &= ~off;
            }
            client.Send(message);
        }

        public void Dispose()
        {
            if (m_Client == null) return;
            try
            {
                if (m_Client.IsConnected) m_Client.Disconnect(true);
            }
            catch (Exception)
            {
                // The connection is closed by Dispose anyway.
            }
            m_Client.Dispose();
            m_Client = null;
        }

        private static SmtpExtensions ToExtensions(SmtpCapabilities capabilities)
        {
            var result = SmtpExtensions.None;
            foreach (var (ours, mailKit) in Map)
                if ((capabilities & mailKit) != 0) result |= ours;
            return result;
        }

        private static SaslMechanism CreateMechanism(string userName, string password, SmtpAuthentication method)
        {
            switch (method)
            {
                case SmtpAuthentication.Plain: return new SaslMechanismPlain(userName, password);
                case SmtpAuthentication.Login: return new SaslMechanismLogin(userName, password);
                case SmtpAuthentication.CramMD5: return new SaslMechanismCramMd5(userName, password);
                case SmtpAuthentication.DigestMD5: return new SaslMechanismDigestMd5(userName, password);
                case SmtpAuthentication.Ntlm: return new SaslMechanismNtlm(userName, password);
                case SmtpAuthentication.OAuth20:
                case SmtpAuthentication.XOAuth2: return new SaslMechanismOAuth2(userName, password); // password: the access token
                default: throw new NotSupportedException("SMTP authentication " + method + " is not supported.");
            }
        }

        internal static SaslMechanismOAuth2 OAuth2FromInitialResponse(string initialResponse)
        {
            string text;
            try
            {
                text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(initialResponse ?? ""));
            }
            catch (FormatException error)
            {
                throw new ArgumentException("The OAuth initial response is not base64.", nameof(initialResponse), error);
            }
            string user = null, token = null;
            foreach (var field in text.Split('\u0001'))
            {
                if (field.StartsWith("user=", StringComparison.Ordinal)) user = field.Substring(5);
                else if (field.StartsWith("auth=Bearer ", StringComparison.OrdinalIgnoreCase)) token = field.Substring(12);
            }
            if (user == null || token == null)
                throw new ArgumentException("The OAuth initial response lacks user= or auth=Bearer.", nameof(initialResponse));
            return new SaslMechanismOAuth2(user, token);
        }

        internal static SecureSocketOptions ToSocketOptions(SslMode mode)
        {
            switch (mode)
            {
                case SslMode.Implicit: return SecureSocketOptions.SslOnConnect;
                case SslMode.Explicit: return SecureSocketOptions.StartTls;
                default: return SecureSocketOptions.None;
            }
        }

        private static SslProtocols ToSslProtocols(TlsVersion versions)
        {
            var result = SslProtocols.None;
#pragma warning disable 618 // SSL 3.0 is offered only when the settings ask for it.
            if ((versions & TlsVersion.SSL30) != 0) result |= SslProtocols.Ssl3;
#pragma warning restore 618
            if ((versions & TlsVersion.TLS10) != 0) result |= SslProtocols.Tls;
            if ((versions & TlsVersion.TLS11) != 0) result |= SslProtocols.Tls11;
            if ((versions & TlsVersion.TLS12) != 0) result |= SslProtocols.Tls12;
            return result;
        }

        /// <summary>
        /// MailKit's own certificate check stays in force, except for a server on this machine
        /// (localhost, 127.x, ::1), whose certificate (e.g. a self-signed test one) is taken as is.
        /// </summary>
        internal static void AcceptLoopbackCertificate(MailKit.MailService client, string host)
        {
            var loopback = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(host, out var address) && IPAddress.IsLoopback(address));
            if (loopback)
            {
                client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
                client.CheckCertificateRevocation = false;
            }
        }
    }
}
