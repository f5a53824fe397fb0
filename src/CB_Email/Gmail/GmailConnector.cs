/*
 * Gets Gmail OAuth details by running a helper executable and then signs the IMAP and SMTP clients
 * in with them. Parameters go to the helper in a temporary key=value file whose path is its only
 * argument. The helper writes its answer to a second temporary file, and the finally block deletes
 * both files. Login needs the access info before it connects anything, and it returns the email
 * address the helper reported.
 */
using System;
using System.IO;
using GALRANIA.Common;
using Rebex.Net;
using Application = System.Windows.Forms.Application;
using Process = System.Diagnostics.Process;

namespace CB_Email.Gmail
{
    class GmailConnector
    {
        internal static string Login(string userName, Imap imap, Smtp smtp)
        {
            string accessToken;
            string initialResponse;
            string emailAddress;
            GetGmailAccessInfo(userName, out accessToken, out emailAddress, out initialResponse);
            // An empty token also covers a helper that failed, because the out values start as
            // empty strings.
            if (string.IsNullOrEmpty(accessToken))
            {
                throw new Exception("Missing access token");
            }

            imap.Connect("imap.gmail.com", SslMode.Implicit);
            // The token itself is only checked for presence; authentication sends the initial
            // response string.
            imap.Login(initialResponse, ImapAuthentication.OAuth20);

            smtp.Connect("imap.gmail.com", SslMode.Implicit);
            smtp.Login(initialResponse, SmtpAuthentication.OAuth20);

            return emailAddress;
        }

        private static void GetGmailAccessInfo(string userName, out string accessToken, out string emailAddress, out string initialResponse)
        {
            accessToken = emailAddress = initialResponse = string.Empty;

            string paramsFile = TempDirectory.NewFileName(".ini");
            string infoFile = TempDirectory.NewFileName(".txt");
            try
            {
                File.WriteAllLines(paramsFile, new[] 
                {
                    string.Format("Method={0}", "GetGmailAccessInfo"),
                    string.Format("Version={0}", 1),
                    string.Format("UserName={0}", userName),
                    string.Format("InfoFileName={0}", infoFile)
                });

                using Process process = new Process
                {
                    StartInfo =
                    {
                        FileName = Path.Combine(Application.StartupPath, "CB_Email_Ext.exe"), Arguments = paramsFile
                    }
                };
                process.Start();
                // The call blocks with no timeout until the helper exits.
                process.WaitForExit();
                // The answer is used only on exit code 0. The file must hold at least three lines
                // (token, address, initial response), or the indexing throws
                // IndexOutOfRangeException.
                if (process.ExitCode == 0 && File.Exists(infoFile))
                {
                    var lines = File.ReadAllLines(infoFile);
                    accessToken = lines[0];
                    emailAddress = lines[1];
                    initialResponse = lines[2];
                }
            }
            finally
            {
                // This runs even when starting the process or reading the file throws.
                Utilities.DeleteFile(paramsFile);
                Utilities.DeleteFile(infoFile);
            }
        }
    }
}
