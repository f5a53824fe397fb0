/*
 * Holds the log, timeout, retry delay and user that the token code reads. Connect either checks
 * stored tokens for an export run or, when the user is not connected, shows the login dialog.
 */
using System;
using System.Windows.Forms;
using CB_Email_3._3.Common;

namespace CB_Email_3._3.Office
{
    public class OfficeConnection
    {
        public OfficeUser User { get; private set; }
        internal Log Log;
        internal int TimeoutSeconds;
        internal int RetryDelaySeconds;

        public bool Connected { get { return User.Connected; } }

        public void Connect(string logDirectory, bool exportQueue, int timeoutSeconds, int retryDelaySeconds, OfficeUser user)
        {
            Log = new Log(logDirectory);
            TimeoutSeconds = timeoutSeconds;
            RetryDelaySeconds = retryDelaySeconds;
            User = user;

            if (exportQueue)
            {
                if (!User.HasConnectInfo) throw new Exception("Your Office 365 account requires a login. You can do this in the Setup dialog box.");
                // An export run cannot prompt, so tokens whose AccessTime is more than 89 days old
                // are rejected. For example, an AccessTime 90 days back gives 90 > 89 and throws.
                if ((DateTime.Now - User.AccessTime).TotalDays > 89) throw new Exception("Your Office 365 account requires a new login. You can do this in the Setup dialog box.");
            }
            else if (!Connected)
            {
                using (var loginDialog = new LoginDialog(this))
                    loginDialog.ShowDialog();
            }
        }
    }
}
