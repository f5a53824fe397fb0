// Stand-in for the maker's licence server, which cannot be had here. It ALWAYS REFUSES: every
// activation code, for every serial number and product, is answered "not valid". There is no
// setting, environment variable, date or test hook that makes it grant, and there must be none:
// without the maker's server the connector stays in demonstration mode.
using System;

namespace GALRANIA.Licensing
{
    /// <summary>
    /// The licence server's answer to an activation request.
    /// </summary>
    public sealed class LicenseAnswer
    {
        // Only the server makes answers, so no caller can make up a grant.
        internal LicenseAnswer(bool granted, string message, DateTime? expiryDate)
        {
            Granted = granted;
            Message = message;
            ExpiryDate = expiryDate;
        }

        /// <summary>
        /// True when the server grants the activation code for the serial number.
        /// </summary>
        public bool Granted { get; }

        /// <summary>
        /// The server's message for the user (the reason of a refusal).
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// The end of a trial licence; null for a licence without end (or when unknown).
        /// </summary>
        public DateTime? ExpiryDate { get; }
    }

    /// <summary>
    /// The licence server as the connector reaches it.
    /// </summary>
    public static class LicenseServer
    {
        /// <summary>
        /// Asks the server to grant (or confirm) the activation code for the host's serial number
        /// and the product. The stand-in refuses every request.
        /// </summary>
        public static LicenseAnswer Activate(string activationCode, string serialNumber, string productId)
        {
            return new LicenseAnswer(false, "The activation code is not valid.", null);
        }
    }
}
