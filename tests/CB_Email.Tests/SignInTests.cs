using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using CB_Email_3._3.Gmail;
using CB_Email_3._3.Office;
using GALRANIA.Common;
using Rebex.Net;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// Gmail and Office 365 sign-in up to where the network ends: no token server and no mail
    /// server can be reached here, so each test stops before the first outside call.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public void RedirectWithAnotherStateStoresNoTokens()
        {
            var connection = new OfficeConnection();
            var texts = new List<string>();
            // Not signed in: the setup side opens the sign-in window, closed here unanswered.
            using (TestHost.Answer(DialogResult.Cancel, texts))
                connection.Connect("", false, 100, 30, new OfficeUser());
            Assert.NotEmpty(texts);
            // The state is checked before the code is sent to the token endpoint.
            Assert.False(OfficeConnector.NewTokens(connection, "code=granted&state=another"));
            Assert.Equal("", connection.User.AccessToken);
            Assert.Equal("", connection.User.RefreshToken);
        }

        [Fact]
        public void TokensNotYetExpiredAreNotRefreshed()
        {
            var user = new OfficeUser();
            user.NewTokens("access", DateTime.Now, DateTime.Now.AddHours(1), "refresh");
            var connection = new OfficeConnection();
            connection.Connect("", true, 100, 30, user);
            // A refresh would call the token endpoint, which cannot be reached here.
            Assert.False(OfficeConnector.RefreshTokens(connection));
            Assert.Equal("access", user.AccessToken);
        }

        [Fact]
        public void SavedTokensAreReadBack()
        {
            var user = new OfficeUser { Name = "SignInTests-" + Guid.NewGuid().ToString("N") + "@example.com" };
            user.NewTokens("access", DateTime.Now, DateTime.Now.AddHours(1), "refresh");
            OfficeUser.SaveUserInfo(user);
            try
            {
                var read = OfficeUser.UserInfo(user.Name);
                Assert.Equal(new object[] { user.Name, "access", user.AccessTime, user.AccessExpiration, "refresh" },
                    new object[] { read.Name, read.AccessToken, read.AccessTime, read.AccessExpiration, read.RefreshToken });
            }
            finally
            {
                File.Delete((string)typeof(OfficeUser).GetMethod("TokensFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { user.Name }));
            }
        }

        [Fact]
        public void GmailHelperReplyIsReadAndBothFilesDeleted()
        {
            var folder = Path.GetDirectoryName(TempDirectory.NewFileName(""));
            WithHelper(() =>
            {
                using (var imap = new Imap())
                using (var smtp = new Smtp())
                {
                    // With the reply read, the login goes on to connect to Gmail: no network here.
                    Assert.IsAssignableFrom<SocketException>(Record.Exception(() => GmailConnector.Login("ann@gmail.com", imap, smtp)));
                    // No user name: the helper signs nobody in.
                    Assert.Equal("Missing access token", Assert.ThrowsAny<Exception>(() => GmailConnector.Login("", imap, smtp)).Message);
                }
            });
            Assert.DoesNotContain(Directory.GetFiles(folder), path => path.EndsWith(".ini") || path.EndsWith(".txt"));
        }

        [Fact]
        public void Office365ExportWithoutStoredTokensAsksForALogin()
        {
            using (var host = new TestHost())
            {
                var settings = TestHost.SmtpSettings(25);
                settings.ServerType = 2;
                settings.UserName = "SignInTests-" + Guid.NewGuid().ToString("N") + "@example.com";
                var batch = host.Batch("Batch001", "To\tCustomer\tInvoice", "ann@example.com\tAnn\t1001\t" + host.Page("a1"));
                Assert.Equal(new[] { "document 1: Your Office 365 account requires a login. You can do this in the Setup dialog box." },
                    host.Export(settings, batch));
            }
        }

        /// <summary>
        /// GmailConnector starts the helper from Application.StartupPath. Under dotnet test that
        /// is the test host's folder, not this output folder (which the build gives the stand-in
        /// helper), so the helper is put there for the call.
        /// </summary>
        private static void WithHelper(Action action)
        {
            var helper = Path.Combine(Application.StartupPath, "CB_Email_Ext.exe");
            var placed = !File.Exists(helper);
            if (placed)
                File.Copy(Path.Combine(Path.GetDirectoryName(new Uri(typeof(SignInTests).Assembly.CodeBase).LocalPath), "CB_Email_Ext.exe"), helper);
            try
            {
                action();
            }
            finally
            {
                if (placed)
                    File.Delete(helper);
            }
        }
    }
}
