/*
 * Runs the OAuth 2.0 authorization-code flow against the Microsoft identity platform and keeps the
 * tokens in an OfficeUser that is serialized per user name. LoginUrl sends the user to sign in
 * with a per-process random state. NewTokens(string) checks that state in the redirect query and
 * exchanges the code. RefreshTokens swaps the refresh token for new tokens once the stored
 * expiration has passed. Both paths use the private NewTokens, which posts to the token endpoint
 * with retries, and ExtractTokens, which stores the reply in the user, all under a lock on
 * connection.User.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GALRANIA.Common;
using Newtonsoft.Json.Linq;

namespace CB_Email_3._3.Office
{
    public class OfficeConnector
    {
        /// <summary>
        /// Created once per process, so a login URL from another process or an earlier run will not
        /// match it.
        /// </summary>
        internal static readonly string ConnectState = NewConnectState();

        private static string NewConnectState()
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            // 32 random bytes give 44 Base64 characters ending in one '='. Trimming it and
            // swapping '+' and '/' leaves 43 URL-safe characters.
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private const string ClientId = "YOUR_CLIENT_ID";
        private const string ClientSecret = "YOUR_CLIENT_SECRET";
        internal const string RedirectUrl = "https://www.vendor.example/Azure-login/";

        /// <summary>
        /// forceLogin appends prompt=login so that the sign-in page asks for credentials again. The
        /// offline_access scope is what yields a refresh token.
        /// </summary>
        internal static string LoginUrl(bool forceLogin)
        {
            return "https://login.microsoftonline.com/organizations/oauth2/v2.0/authorize?"
                + "response_type=code&"
                + "client_id=" + ClientId + "&"
                + "redirect_uri=" + RedirectUrl + "&"
                + "scope=https://outlook.office365.com/SMTP.Send profile email openid offline_access user.read"
                + (forceLogin ? "&prompt=login" : "")
                + "&state=" + ConnectState;
        }

        /// <summary>
        /// Returns false without any request while the expiration has not passed, returns true
        /// after a successful refresh, and otherwise throws. Because of the lock, a second caller
        /// waits and then sees the new expiration, so it returns false instead of refreshing again.
        /// </summary>
        public static bool RefreshTokens(OfficeConnection connection)
        {
            lock (connection.User)
            {
                var user = connection.User;
                var now = DateTime.Now;
                if (now > user.AccessExpiration)
                {
                    try
                    {
                        connection.Log.Write("RefreshTokens", new[] { (user.AccessExpiration - user.AccessTime).TotalSeconds.ToString(), user.AccessExpiration.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), now.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") });
                        if (ExtractTokens(connection, NewTokens(connection, new Dictionary<string, string>
                        {
                            { "grant_type", "refresh_token" },
                            { "refresh_token", user.RefreshToken },
                            { "client_id", ClientId },
                            { "client_secret", ClientSecret },
                        }), true))
                            return true;
                        // This exception is caught by the catch below, logged and rethrown
                        // unchanged.
                        throw new Exception("Unable to refresh connection to Office 365.");
                    }
                    catch (Exception ex)
                    {
                        connection.Log.Write("Exception", ex);
                        // A (400) in the message becomes a request to log in again through setup.
                        // Other errors propagate as they are.
                        if (ex.Message.Contains("(400)"))
                            throw new Exception("Unable to refresh connection to Office 365. Please login to Office in the setup dialog.");
                        throw;
                    }
                }
                return false;
            }
        }

        public static bool NewTokens(OfficeConnection connection, string query)
        {
            lock (connection.User)
            {
                // The code is exchanged only when it is present and the returned state equals
                // ConnectState. The && short-circuit makes sure that no token request is sent
                // otherwise.
                var values = System.Web.HttpUtility.ParseQueryString(query);
                var code = values.Get("code");
                var state = values.Get("state");
                return !string.IsNullOrEmpty(code) && string.Equals(state, ConnectState, StringComparison.Ordinal) && ExtractTokens(connection, NewTokens(connection, new Dictionary<string, string>
                {
                    { "grant_type", "authorization_code" },
                    { "code", code },
                    { "client_id", ClientId },
                    { "client_secret", ClientSecret },
                    { "redirect_uri", RedirectUrl },
                }), false);
            }
        }

        private static string NewTokens(OfficeConnection connection, IDictionary<string, string> parameters)
        {
            connection.Log.Write("NewTokens_Request", new[]{ "Now=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")
                , "Expiration=" + connection.User.AccessExpiration.ToString("yyyy-MM-dd HH:mm:ss.fff")
                , "User=" + connection.User.Name});

            var count = 0;     //try to get a response, max 6x
            string reply;

            while (true)
            {
                try
                {
                    reply = HttpWrapper.NewTokens("https://login.microsoftonline.com/organizations/oauth2/v2.0/token", parameters);
                    connection.Log.Write("NewTokens_Reply", "Length=" + (reply == null ? 0 : reply.Length));
                    break;
                }
                catch (Exception ex)
                {
                    // Only a closed connection or HTTP 409, 429, 500, 502, 503 or 504 is retried,
                    // recognized by text in the exception message. Anything else is rethrown at
                    // once.
                    count++;
                    connection.Log.Write($"NewTokensException_{count}", ex);

                    if (!ex.Message.Contains("The underlying connection was closed:") &&
                        !ex.Message.Contains("(409)") &&
                        !ex.Message.Contains("(429)") &&
                        !ex.Message.Contains("(500)") &&
                        !ex.Message.Contains("(502)") &&
                        !ex.Message.Contains("(503)") &&
                        !ex.Message.Contains("(504)"))
                    {
                        throw;
                    }
                    // The wait is at least one second, even when RetryDelaySeconds is zero or
                    // negative. It also happens before the final rethrow, which comes once the
                    // sixth failure makes count 6.
                    Thread.Sleep(Math.Max(1000, connection.RetryDelaySeconds * 1000));
                    if (count > 5)
                        throw;

                    connection.Log.Write("NewTokens_Retry", "");
                }
            }

            return reply;
        }

        private static bool ExtractTokens(OfficeConnection connection, string jsonReply, bool refresh)
        {
            var user = connection.User;

            try
            {
                // Any parse error, missing field or empty token lands in the catch and returns
                // false, logging only the reply length.
                var json = JObject.Parse(jsonReply);
                var accessToken = Convert.ToString(json["access_token"]);
                var refreshToken = Convert.ToString(json["refresh_token"]);
                var expiresIn = Convert.ToInt32(json["expires_in"]);
                // The id_token is a JWT whose second dot-separated segment is the Base64Url
                // payload. Its email claim becomes the user name, and this is set before the token
                // check, so it changes even when false is returned.
                var idToken = JObject.Parse(FromBase64Url(Convert.ToString(json["id_token"]).Split('.')[1]));
                user.Name = Convert.ToString(idToken["email"]);
                if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(refreshToken))
                    throw new Exception();
                var now = DateTime.Now;
                // The expiration is moved 600 seconds early. For example, an expires_in of 3600
                // marks the token expired after 3000 seconds, so RefreshTokens renews it ten
                // minutes before the reported lifetime ends.
                user.NewTokens(accessToken, now, now.AddSeconds(expiresIn).AddSeconds(-600), refreshToken);
                connection.Log.Write("NewTokens", new[] { (user.AccessExpiration - user.AccessTime).TotalSeconds.ToString(), user.AccessExpiration.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"), user.AccessTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") });
            }
            catch (Exception)
            {
                connection.Log.Write("ExtractTokens_Reply", new[] { "JsonLength=" + (jsonReply == null ? 0 : jsonReply.Length) });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores the standard alphabet and padding. A 10-character segment gets (4 - 2) % 4 = 2
        /// '=' characters, while one of length 12 gets none.
        /// </summary>
        private static string FromBase64Url(string base64Url)
        {
            base64Url = base64Url.Replace("-", "+").Replace("_", "/");
            var data = Convert.FromBase64String(base64Url.PadRight(base64Url.Length + (4 - base64Url.Length % 4) % 4, '='));
            return Encoding.UTF8.GetString(data);
        }

        public static string PrepareInitialResponse(string email, string accessToken)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes($"user={email}\u0001auth=Bearer {accessToken}\u0001\u0001"));
        }
    }

    /// <summary>
    /// Token state for one account. Serialize writes version 0 and then the five fields in the same
    /// order that Deserialize reads them.
    /// </summary>
    public class OfficeUser : ISerializable
    {
        public Guid TypeId { get { return new Guid("{6A7D76D1-0BA7-49B7-8089-8B9B58F88F0D}"); } }
        public string Label { get { return "Office365 User"; } }
        public string Category { get { return "Settings"; } }

        public string Name = "";
        public string AccessToken = "";
        internal DateTime AccessTime = DateTime.MinValue;
        internal DateTime AccessExpiration = DateTime.MinValue;
        internal string RefreshToken = "";

        public OfficeUser() { }

        internal OfficeUser(string name) { Name = name;  }

        /// <summary>
        /// Returns a new instance instead of filling this one, and any version other than 0 throws.
        /// </summary>
        public ISerializable Deserialize(Deserializer reader)
        {
            var version = reader.ReadInt32();
            if (version == 0)
                return new OfficeUser
                {
                    Name = reader.ReadString(),
                    AccessToken = reader.ReadString(),
                    AccessTime = reader.ReadDateTime(),
                    AccessExpiration = reader.ReadDateTime(),
                    RefreshToken = reader.ReadString(),
                };
            throw new Exception(string.Format("Unable to deserialize {0}, unexpected version: {1}", GetType(), version));
        }

        public void Serialize(Serializer writer)
        {
            writer.Write(0);
            writer.Write(Name);
            writer.Write(AccessToken);
            writer.Write(AccessTime);
            writer.Write(AccessExpiration);
            writer.Write(RefreshToken);
        }

        /// <summary>
        /// HasConnectInfo needs only both tokens to be present, while Connected also requires the
        /// access token to be unexpired.
        /// </summary>
        public bool HasConnectInfo { get { return !string.IsNullOrEmpty(AccessToken) && !string.IsNullOrEmpty(RefreshToken); } }
        public bool Connected { get { return !string.IsNullOrEmpty(AccessToken) && DateTime.Now < AccessExpiration && !string.IsNullOrEmpty(RefreshToken); } }

        public void NewTokens(string accessToken, DateTime accessTime, DateTime accessExpiration, string refreshToken)
        {
            AccessToken = accessToken;
            AccessTime = DateTime.Now;
            AccessExpiration = accessExpiration;
            RefreshToken = refreshToken;
        }

        /// <summary>
        /// Any failure to read the file, including a missing file, yields an empty OfficeUser whose
        /// Name is empty.
        /// </summary>
        public static OfficeUser UserInfo(string userName)
        {   
            try { return Deserializer.FromFile<OfficeUser>(TokensFile(userName)); }
            catch (Exception) { return new OfficeUser(); }
        }

        public static void SaveUserInfo(OfficeUser user)
        {
            // The file is keyed by user.Name, which ExtractTokens sets from the id_token email.
            Serializer.ToFile(user, TokensFile(user.Name));
        }

        private static string TokensFile(string userName)
        {
            // The directory under the machine-wide application data folder is created if absent on
            // every call. For example, on Windows the name a/b becomes User_a&#x2f;b.CBTokens.
            var directory = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DorreNia\\Express\\ExportConnectors"), "Office"), "Tokens");
            Directory.CreateDirectory(directory);
            // Each invalid file name character becomes &#xNN; so that any user name maps to a single
            // file name.
            return Path.Combine(directory, $"User_{Path.GetInvalidFileNameChars().Aggregate(userName, (current, ch) => current.Replace(ch.ToString(), $"&#x{(int)ch:x2};"))}.CBTokens");
        }
    }
}
