using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace CB_Email_3._3.TIF
{
    /// <summary>
    /// Setup of the TIFF converter: the format (one of the host's TIFF converters, or uncompressed
    /// pages written by this one) and the scale of uncompressed pages.
    /// </summary>
    internal class SetupDialog : XtraForm
    {
        private LabelControl lblFormat;
        private ComboBoxEdit cboFormat;
        private LabelControl lblScale;
        private SpinEdit txtScale;
        private LabelControl lblScaleUnit;
        private SimpleButton btnOK;
        private SimpleButton btnCancel;

        public SetupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list holds the formats in the order of their values; a value out of range shows as
        /// Kofax.
        /// </summary>
        internal ExporterImageImageOnlyTif.TiffFormat Format
        {
            get
            {
                // With nothing selected the index is -1, read as Kofax. The list order must match
                // the enum values.
                return (ExporterImageImageOnlyTif.TiffFormat)Math.Max(0, cboFormat.SelectedIndex);
            }
            set
            {
                // Undefined values fall back to Kofax rather than leaving the list unselected.
                cboFormat.SelectedIndex = Enum.IsDefined(typeof(ExporterImageImageOnlyTif.TiffFormat), value) ? (int)value : (int)ExporterImageImageOnlyTif.TiffFormat.Kofax;
            }
        }

        /// <summary>
        /// Percentage of the page size, 0 for the original size (see BitmapExt.Resize).
        /// </summary>
        internal new int Scale
        {
            get
            {
                // The spin box limits the value to 0 to 100. Fractions round to the nearest
                // integer.
                return Convert.ToInt32(txtScale.Value);
            }
            set
            {
                txtScale.Value = value;
            }
        }

        /// <summary>
        /// Setting Format raises this as well, so the scale box follows loaded settings.
        /// </summary>
        private void cboFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the pages this converter writes itself are scaled.
            txtScale.Enabled = ExporterImageImageOnlyTif.TiffFormat.Uncompressed == Format;
        }

        private void InitializeComponent()
        {
            lblFormat = new LabelControl();
            cboFormat = new ComboBoxEdit();
            lblScale = new LabelControl();
            txtScale = new SpinEdit();
            lblScaleUnit = new LabelControl();
            btnOK = new SimpleButton();
            btnCancel = new SimpleButton();
            SuspendLayout();
            //
            // lblFormat
            //
            lblFormat.Location = new System.Drawing.Point(12, 18);
            lblFormat.Name = "lblFormat";
            lblFormat.TabIndex = 0;
            lblFormat.Text = "&Format:";
            //
            // cboFormat
            //
            cboFormat.Location = new System.Drawing.Point(80, 15);
            cboFormat.Name = "cboFormat";
            cboFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            cboFormat.Properties.Items.AddRange(new object[] { "Kofax", "TechNote2", "Uncompressed" });
            cboFormat.Size = new System.Drawing.Size(180, 20);
            cboFormat.TabIndex = 1;
            cboFormat.SelectedIndexChanged += new EventHandler(cboFormat_SelectedIndexChanged);
            //
            // lblScale
            //
            lblScale.Location = new System.Drawing.Point(12, 44);
            lblScale.Name = "lblScale";
            lblScale.TabIndex = 2;
            lblScale.Text = "&Scale:";
            //
            // txtScale
            //
            txtScale.Location = new System.Drawing.Point(80, 41);
            txtScale.Name = "txtScale";
            txtScale.Properties.MinValue = 0;
            txtScale.Properties.MaxValue = 100;
            txtScale.Size = new System.Drawing.Size(55, 20);
            txtScale.TabIndex = 3;
            //
            // lblScaleUnit
            //
            lblScaleUnit.Location = new System.Drawing.Point(141, 44);
            lblScaleUnit.Name = "lblScaleUnit";
            lblScaleUnit.TabIndex = 4;
            lblScaleUnit.Text = "% (0: original size)";
            //
            // btnOK
            //
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(104, 82);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 5;
            btnOK.Text = "OK";
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(185, 82);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            //
            // SetupDialog
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(272, 117);
            Controls.Add(lblFormat);
            Controls.Add(cboFormat);
            Controls.Add(lblScale);
            Controls.Add(txtScale);
            Controls.Add(lblScaleUnit);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SetupDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "TIFF";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
