/*
 * Signs an IMAP and an SMTP client in with XOAUTH2, using credentials that a separate helper
 * executable supplies. Login first calls GetGmailAccessInfo, which exchanges files with the
 * helper. It then connects both clients with implicit SSL and logs each in with the same initial
 * response.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GALRANIA.Common;
using Rebex.Net;
using Timer = System.Timers.Timer;

namespace CB_Email_3._3.Gmail
{
    class GmailConnector
    {
        internal static string Login(string userName, Imap imap, Smtp smtp)
        {
            GetGmailAccessInfo(userName, out string accessToken, out string emailAddress, out string initialResponse);
            // GetGmailAccessInfo leaves every output empty when the helper fails or writes no
            // reply, so that case stops here before any connection is made.
            if (string.IsNullOrEmpty(accessToken)) throw new Exception("Missing access token");
            imap.Connect("imap.gmail.com", SslMode.Implicit);
            imap.Login(initialResponse, ImapAuthentication.XOAuth2);
            smtp.Connect("imap.gmail.com", SslMode.Implicit);
            smtp.Login(initialResponse, SmtpAuthentication.XOAuth2);
            return emailAddress;
        }

        private static void GetGmailAccessInfo(string userName, out string accessToken, out string emailAddress, out string initialResponse)
        {
            accessToken = emailAddress = initialResponse = string.Empty;

            //Get access token and email address from helper app
            var requestFileName = TempDirectory.NewFileName(".ini");               //Request starts a helper app
            var infoFileName = TempDirectory.NewFileName(".txt");                  //Reply to request
            try
            {
                // The request names the method, a format version, the user and the path where the
                // helper must write its reply. The request file's path is the helper's only
                // argument.
                File.WriteAllLines(requestFileName,
                new[]{
                        $"Method={nameof(GetGmailAccessInfo)}",
                        "Version=1",
                        $"UserName={userName}",
                        $"InfoFileName={infoFileName}" });
                using var process = new Process
                {
                    StartInfo = { FileName = Path.Combine(Application.StartupPath, @"CB_Email_Ext.exe"), Arguments = requestFileName }
                };
                process.Start();
                process.WaitForExit();
                // The reply is read only after a zero exit code. Its first three lines must hold
                // the access token, the email address and the initial response.
                if (process.ExitCode == 0 && File.Exists(infoFileName))
                {
                    var accessInfo = File.ReadAllLines(infoFileName);
                    accessToken = accessInfo[0];
                    emailAddress = accessInfo[1];
                    initialResponse = accessInfo[2];
                }
            }
            finally
            {
                Utilities.DeleteFile(requestFileName);
                Utilities.DeleteFile(infoFileName);
            }
        }
    }
}
