using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GALRANIA.Common.PdfLib;

namespace CB_Email_3._3.PDF
{
    /// <summary>
    /// Setup of the PDF/A converter: the PDF/A level its files are written to.
    /// </summary>
    internal class ComplianceDialog : XtraForm
    {
        /// <summary>
        /// The levels offered, in the order of the list.
        /// </summary>
        private static readonly PdfWriter.Compliance[] m_Levels = { PdfWriter.Compliance.PdfA1b, PdfWriter.Compliance.PdfA2b };

        private LabelControl lblCompliance;
        private ComboBoxEdit cboCompliance;
        private SimpleButton btnOK;
        private SimpleButton btnCancel;

        public ComplianceDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen level. A level that is not offered shows as PDF/A-2b, the level the
        /// converter writes for it.
        /// </summary>
        internal PdfWriter.Compliance Compliance
        {
            get
            {
                // With nothing selected the index is -1, read as PDF/A-1b. The list order must
                // match m_Levels.
                return m_Levels[Math.Max(0, cboCompliance.SelectedIndex)];
            }
            set
            {
                // Any level other than PDF/A-1b selects PDF/A-2b.
                cboCompliance.SelectedIndex = PdfWriter.Compliance.PdfA1b == value ? 0 : 1;
            }
        }

        private void InitializeComponent()
        {
            lblCompliance = new LabelControl();
            cboCompliance = new ComboBoxEdit();
            btnOK = new SimpleButton();
            btnCancel = new SimpleButton();
            SuspendLayout();
            //
            // lblCompliance
            //
            lblCompliance.Location = new System.Drawing.Point(12, 18);
            lblCompliance.Name = "lblCompliance";
            lblCompliance.TabIndex = 0;
            lblCompliance.Text = "&Compliance:";
            //
            // cboCompliance
            //
            cboCompliance.Location = new System.Drawing.Point(100, 15);
            cboCompliance.Name = "cboCompliance";
            cboCompliance.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cboCompliance.Properties.Items.AddRange(new object[] { "PDF/A-1b", "PDF/A-2b" });
            cboCompliance.Size = new System.Drawing.Size(160, 20);
            cboCompliance.TabIndex = 1;
            //
            // btnOK
            //
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(104, 56);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(185, 56);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            //
            // ComplianceDialog
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(272, 91);
            Controls.Add(lblCompliance);
            Controls.Add(cboCompliance);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ComplianceDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "PDF/A";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
