using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GALRANIA.Licensing;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
    /// <summary>
    /// Asks for the activation code and has the licence server grant it for the host's serial
    /// number. The dialog closes only when the server grants the code (or on Cancel).
    /// </summary>
    public class ActivationDialog : XtraForm
    {
        private readonly IApplication m_Application;
        private readonly LabelControl lblSerialNumber;
        private readonly LabelControl lblActivationCode;
        private readonly TextEdit txtActivationCode;
        private readonly SimpleButton btnOK;
        private readonly SimpleButton btnCancel;

        public ActivationDialog(IApplication application)
        {
            m_Application = application;

            lblSerialNumber = new LabelControl { Location = new Point(12, 15), Text = "Serial number: " + application.SerialNumber };
            lblActivationCode = new LabelControl { Location = new Point(12, 45), Text = "Activation code:" };
            txtActivationCode = new TextEdit { Location = new Point(110, 42), Size = new Size(260, 20) };
            btnOK = new SimpleButton { Location = new Point(214, 80), Size = new Size(75, 23), Text = "OK" };
            btnCancel = new SimpleButton { Location = new Point(295, 80), Size = new Size(75, 23), Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;

            Text = "Activation";
            ClientSize = new Size(384, 115);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblSerialNumber, lblActivationCode, txtActivationCode, btnOK, btnCancel });
        }

        /// <summary>
        /// The code in the edit box.
        /// </summary>
        public string ActivationCode
        {
            get { return txtActivationCode.Text; }
            set { txtActivationCode.Text = value ?? string.Empty; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The dialog stays open with the server's message unless the code is granted.
            DialogResult = DialogResult.None;
            try
            {
                var answer = SendActivationCode();
                XtraMessageBox.Show(this, answer.Message, Text, MessageBoxButtons.OK, answer.Granted ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                if (answer.Granted)
                    DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                // The server could not be reached.
                XtraMessageBox.Show(this, exc.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the code with the serial number to the licence server; a granted code is saved
        /// and ExportConnectorSettings.Activated raised.
        /// </summary>
        internal LicenseAnswer SendActivationCode()
        {
            return ExportConnectorSettings.Instance.Activate(ActivationCode.Trim(), m_Application.SerialNumber);
        }
    }
}
