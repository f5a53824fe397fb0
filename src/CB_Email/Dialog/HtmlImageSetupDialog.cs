/*
 * A setup dialog for an image inserted into an HTML message, with one group of controls for a
 * document thumbnail (page, maximum width and height, border width and colour) and one for a file
 * on disk. The caller picks which groups are enabled through the constructor, fills the internal
 * properties, shows the dialog and then reads the same properties back, which go straight to the
 * editor controls. OK keeps the form open until an enabled image group names an existing file.
 * Browse opens a file picker that starts from the current file name.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace CB_Email.Dialog
{
	/// <summary>
	/// Dialog for setting up an image inserted into an HTML message.
	/// </summary>
	public class HtmlImageSetupDialog : DevExpress.XtraEditors.XtraForm
	{
		SpinEdit txtPage;
		SpinEdit txtHeight;
		SpinEdit txtWidth;
		SpinEdit txtBorder;
		ColorEdit txtBorderColor;
		TextEdit txtImage;
		LabelControl lblPage;
		LabelControl lblHeight;
		LabelControl lblWidth;
		LabelControl lblHeightUnits;
		LabelControl lblWidthPixels;
		LabelControl lblBorderUnit;
		LabelControl lblBorder;
		LabelControl lblBorderColor;
		LabelControl lblImage;
		LabelControl lblResize;
		SimpleButton btnOK;
		SimpleButton btnCancel;
		SimpleButton btnImage;
		GroupControl grpDocumentThumbnail;
		GroupControl grpImage;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		internal int ThumbnailPage
		{
			get
			{
				return Convert.ToInt32(this.txtPage.Value);
			}
			set
			{
				this.txtPage.Value = value;
			}
		}

		/// <summary>
		/// The width and height editors are limited by the designer to 100 to 9999, so a value set
		/// outside that range is subject to the spin editors' limits.
		/// </summary>
		internal Size ThumbnailSize
		{
			get
			{
                return new Size(Convert.ToInt32(this.txtWidth.Value), Convert.ToInt32(this.txtHeight.Value));
			}
			set
			{
				this.txtWidth.Value = value.Width;
				this.txtHeight.Value = value.Height;
			}
		}

		/// <summary>
		/// The border editor has a designer maximum of 20 pixels.
		/// </summary>
		internal int ThumbnailBorder
		{
			get
			{
				return Convert.ToInt32(this.txtBorder.Value);
			}
			set
			{
				this.txtBorder.Value = value;
			}
		}

		internal Color ThumbnailBorderColor
		{
			get
			{
				return	this.txtBorderColor.Color;
			}
			set
			{
				this.txtBorderColor.Color = value;
			}
		}

		internal string ImageFileName
		{
			get
			{
				return this.txtImage.Text.Trim();
			}
			set
			{
				// Trim is called on the incoming value, so assigning null throws a
				// NullReferenceException.
				this.txtImage.Text = value.Trim();
			}
		}

		public HtmlImageSetupDialog(bool documentThumbnail, bool imageFromDisk)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// A disabled image group also switches off the file-exists check in btnOK_Click.
			this.grpDocumentThumbnail.Enabled = documentThumbnail;
			this.grpImage.Enabled = imageFromDisk;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( this.components != null )
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.txtPage = new DevExpress.XtraEditors.SpinEdit();
			this.lblPage = new DevExpress.XtraEditors.LabelControl();
			this.btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.grpDocumentThumbnail = new DevExpress.XtraEditors.GroupControl();
			this.lblResize = new DevExpress.XtraEditors.LabelControl();
			this.lblBorderColor = new DevExpress.XtraEditors.LabelControl();
			this.txtBorderColor = new DevExpress.XtraEditors.ColorEdit();
			this.lblBorderUnit = new DevExpress.XtraEditors.LabelControl();
			this.txtBorder = new DevExpress.XtraEditors.SpinEdit();
			this.lblBorder = new DevExpress.XtraEditors.LabelControl();
			this.lblHeightUnits = new DevExpress.XtraEditors.LabelControl();
			this.lblWidthPixels = new DevExpress.XtraEditors.LabelControl();
			this.txtHeight = new DevExpress.XtraEditors.SpinEdit();
			this.lblHeight = new DevExpress.XtraEditors.LabelControl();
			this.txtWidth = new DevExpress.XtraEditors.SpinEdit();
			this.lblWidth = new DevExpress.XtraEditors.LabelControl();
			this.grpImage = new DevExpress.XtraEditors.GroupControl();
			this.btnImage = new DevExpress.XtraEditors.SimpleButton();
			this.lblImage = new DevExpress.XtraEditors.LabelControl();
			this.txtImage = new DevExpress.XtraEditors.TextEdit();
			((System.ComponentModel.ISupportInitialize)(this.txtPage.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpDocumentThumbnail)).BeginInit();
			this.grpDocumentThumbnail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtBorderColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBorder.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHeight.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtWidth.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpImage)).BeginInit();
			this.grpImage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtImage.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// txtPage
			// 
			this.txtPage.EditValue = new decimal(new int[] {
															   1,
															   0,
															   0,
															   0});
			this.txtPage.Location = new System.Drawing.Point(100, 23);
			this.txtPage.Name = "txtPage";
			this.txtPage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtPage.Properties.Mask.EditMask = "###0";
			this.txtPage.Properties.MaxValue = new decimal(new int[] {
																		 9999,
																		 0,
																		 0,
																		 0});
			this.txtPage.Properties.MinValue = new decimal(new int[] {
																		 9999,
																		 0,
																		 0,
																		 -2147483648});
			this.txtPage.Size = new System.Drawing.Size(55, 20);
			this.txtPage.TabIndex = 1;
			// 
			// lblPage
			// 
			this.lblPage.Location = new System.Drawing.Point(8, 26);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(28, 13);
			this.lblPage.TabIndex = 0;
			this.lblPage.Text = "&Page:";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(435, 167);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(516, 167);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// grpDocumentThumbnail
			// 
			this.grpDocumentThumbnail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpDocumentThumbnail.Controls.Add(this.lblResize);
			this.grpDocumentThumbnail.Controls.Add(this.lblBorderColor);
			this.grpDocumentThumbnail.Controls.Add(this.txtBorderColor);
			this.grpDocumentThumbnail.Controls.Add(this.lblBorderUnit);
			this.grpDocumentThumbnail.Controls.Add(this.txtBorder);
			this.grpDocumentThumbnail.Controls.Add(this.lblBorder);
			this.grpDocumentThumbnail.Controls.Add(this.lblHeightUnits);
			this.grpDocumentThumbnail.Controls.Add(this.lblWidthPixels);
			this.grpDocumentThumbnail.Controls.Add(this.txtHeight);
			this.grpDocumentThumbnail.Controls.Add(this.lblHeight);
			this.grpDocumentThumbnail.Controls.Add(this.txtWidth);
			this.grpDocumentThumbnail.Controls.Add(this.lblWidth);
			this.grpDocumentThumbnail.Controls.Add(this.txtPage);
			this.grpDocumentThumbnail.Controls.Add(this.lblPage);
			this.grpDocumentThumbnail.Location = new System.Drawing.Point(6, 6);
			this.grpDocumentThumbnail.Name = "grpDocumentThumbnail";
			this.grpDocumentThumbnail.Size = new System.Drawing.Size(591, 94);
			this.grpDocumentThumbnail.TabIndex = 0;
			this.grpDocumentThumbnail.Text = "Document Thumbnail";
			// 
			// lblResize
			// 
			this.lblResize.Location = new System.Drawing.Point(8, 49);
			this.lblResize.Name = "lblResize";
			this.lblResize.Size = new System.Drawing.Size(65, 13);
			this.lblResize.TabIndex = 2;
			this.lblResize.Text = "Maximum size";
			// 
			// lblBorderColor
			// 
			this.lblBorderColor.Location = new System.Drawing.Point(297, 49);
			this.lblBorderColor.Name = "lblBorderColor";
			this.lblBorderColor.Size = new System.Drawing.Size(62, 13);
			this.lblBorderColor.TabIndex = 12;
			this.lblBorderColor.Text = "Border &color:";
			// 
			// txtBorderColor
			// 
			this.txtBorderColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtBorderColor.EditValue = System.Drawing.Color.Empty;
			this.txtBorderColor.Location = new System.Drawing.Point(389, 46);
			this.txtBorderColor.Name = "txtBorderColor";
			this.txtBorderColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																												   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.txtBorderColor.Size = new System.Drawing.Size(196, 20);
			this.txtBorderColor.TabIndex = 13;
			// 
			// lblBorderUnit
			// 
			this.lblBorderUnit.Location = new System.Drawing.Point(450, 26);
			this.lblBorderUnit.Name = "lblBorderUnit";
			this.lblBorderUnit.Size = new System.Drawing.Size(27, 13);
			this.lblBorderUnit.TabIndex = 11;
			this.lblBorderUnit.Text = "pixels";
			// 
			// txtBorder
			// 
			this.txtBorder.EditValue = new decimal(new int[] {
																 0,
																 0,
																 0,
																 0});
			this.txtBorder.Location = new System.Drawing.Point(389, 23);
			this.txtBorder.Name = "txtBorder";
			this.txtBorder.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtBorder.Properties.Mask.EditMask = "###0";
			this.txtBorder.Properties.MaxValue = new decimal(new int[] {
																		   20,
																		   0,
																		   0,
																		   0});
			this.txtBorder.Size = new System.Drawing.Size(55, 20);
			this.txtBorder.TabIndex = 10;
			// 
			// lblBorder
			// 
			this.lblBorder.Location = new System.Drawing.Point(297, 26);
			this.lblBorder.Name = "lblBorder";
			this.lblBorder.Size = new System.Drawing.Size(36, 13);
			this.lblBorder.TabIndex = 9;
			this.lblBorder.Text = "&Border:";
			// 
			// lblHeightUnits
			// 
			this.lblHeightUnits.Location = new System.Drawing.Point(215, 72);
			this.lblHeightUnits.Name = "lblHeightUnits";
			this.lblHeightUnits.Size = new System.Drawing.Size(27, 13);
			this.lblHeightUnits.TabIndex = 8;
			this.lblHeightUnits.Text = "pixels";
			// 
			// lblWidthPixels
			// 
			this.lblWidthPixels.Location = new System.Drawing.Point(215, 49);
			this.lblWidthPixels.Name = "lblWidthPixels";
			this.lblWidthPixels.Size = new System.Drawing.Size(27, 13);
			this.lblWidthPixels.TabIndex = 5;
			this.lblWidthPixels.Text = "pixels";
			// 
			// txtHeight
			// 
			this.txtHeight.EditValue = new decimal(new int[] {
																 425,
																 0,
																 0,
																 0});
			this.txtHeight.Location = new System.Drawing.Point(154, 69);
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											  new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtHeight.Properties.Mask.EditMask = "###0";
			this.txtHeight.Properties.MaxValue = new decimal(new int[] {
																		   9999,
																		   0,
																		   0,
																		   0});
			this.txtHeight.Properties.MinValue = new decimal(new int[] {
																		   100,
																		   0,
																		   0,
																		   0});
			this.txtHeight.Size = new System.Drawing.Size(55, 20);
			this.txtHeight.TabIndex = 7;
			// 
			// lblHeight
			// 
			this.lblHeight.Location = new System.Drawing.Point(100, 72);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(35, 13);
			this.lblHeight.TabIndex = 6;
			this.lblHeight.Text = "&Height:";
			// 
			// txtWidth
			// 
			this.txtWidth.EditValue = new decimal(new int[] {
																255,
																0,
																0,
																0});
			this.txtWidth.Location = new System.Drawing.Point(154, 46);
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton()});
			this.txtWidth.Properties.Mask.EditMask = "###0";
			this.txtWidth.Properties.MaxValue = new decimal(new int[] {
																		  9999,
																		  0,
																		  0,
																		  0});
			this.txtWidth.Properties.MinValue = new decimal(new int[] {
																		  100,
																		  0,
																		  0,
																		  0});
			this.txtWidth.Size = new System.Drawing.Size(55, 20);
			this.txtWidth.TabIndex = 4;
			// 
			// lblWidth
			// 
			this.lblWidth.Location = new System.Drawing.Point(100, 49);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(32, 13);
			this.lblWidth.TabIndex = 3;
			this.lblWidth.Text = "&Width:";
			// 
			// grpImage
			// 
			this.grpImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.grpImage.Controls.Add(this.btnImage);
			this.grpImage.Controls.Add(this.lblImage);
			this.grpImage.Controls.Add(this.txtImage);
			this.grpImage.Location = new System.Drawing.Point(6, 106);
			this.grpImage.Name = "grpImage";
			this.grpImage.Size = new System.Drawing.Size(591, 46);
			this.grpImage.TabIndex = 1;
			this.grpImage.Text = "Image From Disk";
			// 
			// btnImage
			// 
			this.btnImage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnImage.Location = new System.Drawing.Point(478, 22);
			this.btnImage.Name = "btnImage";
			this.btnImage.Size = new System.Drawing.Size(107, 23);
			this.btnImage.TabIndex = 2;
			this.btnImage.Text = "Br&owse...";
			this.btnImage.Click += new System.EventHandler(this.btnImage_Click);
			// 
			// lblImage
			// 
			this.lblImage.Location = new System.Drawing.Point(8, 26);
			this.lblImage.Name = "lblImage";
			this.lblImage.Size = new System.Drawing.Size(49, 13);
			this.lblImage.TabIndex = 0;
			this.lblImage.Text = "File &name:";
			// 
			// txtImage
			// 
			this.txtImage.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txtImage.Location = new System.Drawing.Point(100, 23);
			this.txtImage.Name = "txtImage";
			this.txtImage.Size = new System.Drawing.Size(372, 20);
			this.txtImage.TabIndex = 1;
			// 
			// HtmlImageSetupDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(603, 202);
			this.Controls.Add(this.grpImage);
			this.Controls.Add(this.grpDocumentThumbnail);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HtmlImageSetupDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Image Setup";
			this.Load += new System.EventHandler(this.HtmlImageSetupDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.txtPage.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpDocumentThumbnail)).EndInit();
			this.grpDocumentThumbnail.ResumeLayout(false);
			this.grpDocumentThumbnail.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtBorderColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBorder.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHeight.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtWidth.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpImage)).EndInit();
			this.grpImage.ResumeLayout(false);
			this.grpImage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtImage.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private void HtmlImageSetupDialog_Load(object sender, System.EventArgs e)
		{
			Screen screen = Screen.FromControl( this );
            // The maximum height equals the current height, as does the minimum, so the user can
            // widen the form up to the screen's working area but never change its height.
            this.MaximumSize = new Size(screen.WorkingArea.Width, this.Height);

            this.MinimumSize = new Size(this.Size.Width, this.Size.Height);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The OK button has no DialogResult of its own, so resetting to None keeps the modal
			// form open unless validation below sets OK.
			this.DialogResult = DialogResult.None;

			try
			{
				// An empty or whitespace name trims to empty and fails File.Exists, so it is
				// rejected like a missing file.
				if (this.grpImage.Enabled && !File.Exists(this.ImageFileName))
				{
					this.txtImage.Focus();
					// Throwing sends control to the catch, which shows the message captioned with
					// the dialog title and leaves the form open.
					throw new Exception("Please select the image file.");
				}

				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				XtraMessageBox.Show(ex.Message, this.Text);
			}
		}

		private void btnImage_Click(object sender, System.EventArgs e)
		{
			using OpenFileDialog dialog = new OpenFileDialog();

			dialog.CheckFileExists = true;
			dialog.Filter = "All Picture files|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|Bitmap Files|*.bmp|GIF|*.gif|JPEG|*.jpg;*.jpeg|PNG|*.png|TIFF|*.tif;*.tiff";
			dialog.Title = "Select an image";
			try
			{
				// GetDirectoryName can throw for text that is not a valid path, and the empty
				// catch then keeps the picker's default folder.
				dialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.txtImage.Text);
			}
			catch (Exception)
			{
			}
			dialog.FileName = this.txtImage.Text;
			// Cancelling the picker leaves the existing file name untouched.
			if (DialogResult.OK == dialog.ShowDialog())
			{
				this.txtImage.Text = dialog.FileName;
			}
		}
	}
}
