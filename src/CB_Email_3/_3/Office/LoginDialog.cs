using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CB_Email_3._3.Office
{
    /// <summary>
    /// The Office 365 sign-in window: a browser opens the sign-in page and, when the page
    /// redirects to the connector's redirect address, hands the redirect's query to
    /// OfficeConnector.NewTokens and closes. Closing the window cancels the sign-in.
    /// </summary>
    internal class LoginDialog : XtraForm
    {
        private readonly OfficeConnection m_Connection;
        private readonly WebBrowser m_Browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };

        internal LoginDialog(OfficeConnection connection)
        {
            m_Connection = connection;
            Text = "Office 365 sign-in";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(520, 680);
            m_Browser.Navigating += Browser_Navigating;
            Controls.Add(m_Browser);
            Load += (sender, e) => m_Browser.Navigate(OfficeConnector.LoginUrl(true));
        }

        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (!e.Url.AbsoluteUri.StartsWith(OfficeConnector.RedirectUrl, StringComparison.OrdinalIgnoreCase))
                return;
            e.Cancel = true;
            DialogResult = OfficeConnector.NewTokens(m_Connection, e.Url.Query.TrimStart('?')) ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
    }
}
