using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GALRANIA.Common;
using GALRANIA.Email.Common;
using CB_Email.Common.Extensions;
using CB_Email.Dialog;
using CB_Email_3._3.Office;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Kofax.Eclipse.Base;
using Rebex;
using Rebex.Mail;
using Rebex.Mime.Headers;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace CB_Email_3._3.Dialogs
{
    public partial class SetupDialog : XtraForm
    {
        #region fields

        private readonly ExportSettings m_Settings;
        private string m_CaptionFormat;
        private readonly string m_LogDirectory;
        private readonly IJob m_Job;
        private readonly List<string> m_IndexFieldNames;
        private readonly List<string> m_IndexFieldValues;
        private readonly IDictionary<string, string> m_ReleaseData;
        private readonly IApplication m_LicenseData;
        private readonly List<FileType> m_FileTypes;
        /// <summary>
        /// Fixed at construction so that previews show a stable start time, while the other time
        /// argument is taken fresh on each evaluation.
        /// </summary>
        private readonly DateTime m_SetupStart;
        private Connector m_Connector;
        /// <summary>
        /// The thumbnail and disk image options have no control on this form. They are held here
        /// between Display and Save and edited through HtmlImageSetupDialog.
        /// </summary>
        internal int ThumbnailPage;
        internal Size ThumbnailSize;
        internal int ThumbnailBorder;
        internal Color ThumbnailBorderColor;
        internal string ImageFileName;

        #endregion

        #region constructor

        internal SetupDialog(ExportSettings settings, bool log, string logDirectory, IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
        {
            TempDirectory.Open(ExportConnector.StringId, 869999999);

            m_Settings = settings;
            InitializeComponent();
            lblAuthentication.Left = lblTlsVersions.Left = lblSsl.Left;
            // Display never sets Log, so pasted settings do not change this checkbox. Save still
            // stores it.
            chkLog.Checked = log;
            m_LogDirectory = logDirectory;
            m_Job = job;
            m_IndexFieldNames = new List<string>();
            m_IndexFieldValues = new List<string>();
            if (job.IndexFields != null)
                foreach (IIndexField field in job.IndexFields)
                {
                    m_IndexFieldNames.Add(field.Label);
                    // Previews receive "@" plus the label in place of each field's value. This
                    // list stays parallel to m_IndexFieldNames.
                    m_IndexFieldValues.Add("@" + field.Label);
                }
            // The bar manager's links are created now because the popup menus are filled right
            // below, before the form loads.
            barManagerForPopupMenu.ForceLinkCreate();
            EvaluateFrom.Instance.UpdateMenu(popupMenuFrom, popupMenuFrom_ItemClick, m_IndexFieldNames);
            EvaluateFromName.Instance.UpdateMenu(popupMenuFromName, popupMenuFromName_ItemClick, m_IndexFieldNames);
            EvaluateSubject.Instance.UpdateMenu(popupMenuSubject, popupMenuSubject_ItemClick, m_IndexFieldNames);
            EvaluateFileName.Instance.UpdateMenu(popupMenuFileName, popupMenuFileName_ItemClick, m_IndexFieldNames);
            m_ReleaseData = releaseData;
            m_LicenseData = licenseData;
            m_SetupStart = DateTime.Now;

            #region fill file types

            m_FileTypes = new List<FileType>();
            foreach (IExporter exporter in exporters)
            {
                // Only exporters that implement both interfaces can be offered as an attachment
                // type.
                if (!(exporter is IDocumentOutputConverter) || !(exporter is IExporterEx)) continue;
                m_FileTypes.Add(new FileType(exporter as IExporterEx, job, releaseData));
            }
            foreach (var exporter in new FileType[] { new FileType(new PDF.ExporterImageImageOnlyPdf(), job, releaseData), new FileType(new PDF.ExporterImageImageOnlyPdfA(), job, releaseData), new FileType(new TIF.ExporterImageImageOnlyTif(), job, releaseData) })
            {
                // The three image-only converters restore their options from ExporterSettings,
                // keyed by their Id. With no stored entry they read an empty stream. Save writes
                // the same entries back.
                if (exporter.IsCustomizable)
                    using (MemoryStream stream = new MemoryStream(m_Settings.ExporterSettings.ContainsKey(exporter.Id) ? m_Settings.ExporterSettings[exporter.Id] : new byte[] { }))
                        exporter.DeserializeSettings(stream);
                m_FileTypes.Add(exporter);
            }
            lstFileType.Properties.Items.AddRange(m_FileTypes);

            #endregion

            #region fill tab to
            lstTo.Properties.Items.AddRange(m_IndexFieldNames);
            #endregion

            #region fill invalid error field list

            // The empty first item allows "no field". InvalidErrorField returns an empty string
            // when nothing is selected.
            lstInvalidErrorField.Properties.Items.Add(string.Empty);
            lstInvalidErrorField.Properties.Items.AddRange(m_IndexFieldNames);

            #endregion

            #region fill connector list

            var connectorInfos = Utilities.LoadConnectorInfo(string.Empty);
            lstConnector.Properties.Items.AddRange(connectorInfos);

            #endregion connector list

            // This must run after every list above is filled. The FileType, InvalidErrorField and
            // Connector setters select an item from those lists, and they find nothing in an empty
            // list.
            Display(m_Settings);
        }

        #endregion

        void Display(ExportSettings settings)
        {
            #region server

            // Stored ServerType 0 is SMTP, 1 is Gmail and 2 is Office 365, while the combo lists
            // Gmail, Office 365, SMTP. So stored 0 shows as index 2, 1 as 0, and 2 as 1. Any
            // stored value outside 0..2 throws IndexOutOfRangeException.
            lstServerType.SelectedIndex = new[] { 2, 0, 1 }[settings.ServerType];
            ServerAddress = settings.ServerAddress;
            Ssl = settings.Ssl;
            Port = settings.Port;
            UserName = settings.UserName;
            Password = settings.Password;
            SslAllowedVersions = settings.SslAllowedVersions;
            Authentication = settings.Authentication;
            DeleteOutgoing = settings.DeleteOutgoing;
            NoChunk = settings.NoChunk;
            Timeout = settings.Timeout;

            #endregion

            #region header

            From = settings.From;
            FromName = settings.FromName;
            TestTo = settings.TestTo;
            To = settings.To;
            AllowNoTo = settings.AllowNoTo;
            Cc = settings.Cc;

            #endregion

            #region message

            Subject = settings.Subject;
            SendDelay = settings.SendDelay;
            ReadReceipt = settings.ReadReceipt;
            MessageText = settings.MessageText;
            MessageHtml = settings.MessageHtml;
            ThumbnailPage = settings.ThumbnailPage;
            ThumbnailSize = settings.ThumbnailSize;
            ThumbnailBorder = settings.ThumbnailBorder;
            ThumbnailBorderColor = settings.ThumbnailBorderColor;
            ImageFileName = settings.ImageFileName;

            #endregion

            #region attachment

            AttachImageFile = settings.AttachImageFile;
            FileName = settings.FileName;
            FileType = settings.FileType;
            AttachDiskFile = settings.AttachDiskFile;
            DiskFileName = settings.DiskFileName;
            Error = settings.Error;

            #endregion

            #region export

            ExportFailed = settings.ExportFailed;
            InvalidErrorField = settings.InvalidErrorField;
            Connector = settings.Connector;

            #endregion export
        }

        /// <summary>
        /// This is the inverse of the table in Display: index 0 (Gmail) gives 1, index 1 (Office
        /// 365) gives 2, and index 2 (SMTP) gives 0. Change both tables together. With nothing
        /// selected, the index is -1 and this throws.
        /// </summary>
        int ServerType => new[] { 1, 2, 0 }[lstServerType.SelectedIndex];

        void Save(ExportSettings settings)
        {
            settings.ServerType = ServerType;
            settings.ServerAddress = ServerAddress;
            settings.Ssl = Ssl;
            settings.Port = Port;
            settings.UserName = UserName;
            settings.Password = Password;
            settings.SslAllowedVersions = SslAllowedVersions;
            settings.Authentication = Authentication;
            settings.DeleteOutgoing = DeleteOutgoing;
            settings.NoChunk = NoChunk;
            settings.Timeout = Timeout;
            settings.Log = Log;
            settings.From = From;
            settings.FromName = FromName;
            settings.TestTo = TestTo;
            settings.To = To;
            settings.AllowNoTo = AllowNoTo;
            settings.Cc = Cc;
            settings.Subject = Subject;
            settings.SendDelay = SendDelay;
            settings.ReadReceipt = ReadReceipt;
            settings.MessageText = MessageText;
            settings.MessageHtml = MessageHtml;
            settings.ThumbnailPage = ThumbnailPage;
            settings.ThumbnailSize = ThumbnailSize;
            settings.ThumbnailBorder = ThumbnailBorder;
            settings.ThumbnailBorderColor = ThumbnailBorderColor;
            settings.ImageFileName = ImageFileName;
            settings.AttachImageFile = AttachImageFile;
            settings.FileName = FileName;
            settings.FileType = FileType;
            settings.AttachDiskFile = AttachDiskFile;
            settings.DiskFileName = DiskFileName;
            settings.Error = Error;
            settings.ExportFailed = ExportFailed;
            settings.InvalidErrorField = InvalidErrorField;
            settings.Connector = Connector;
            
            // Only these three converters have their options written back here. The list must
            // match the one in the constructor.
            var imageOnly = new[] { new PDF.ExporterImageImageOnlyPdf().Id, new PDF.ExporterImageImageOnlyPdfA().Id, new TIF.ExporterImageImageOnlyTif().Id };
            foreach (var fileType in m_FileTypes)
                if (imageOnly.Contains(fileType.Id) && fileType.IsCustomizable)
                    using (MemoryStream stream = new MemoryStream())
                    {
                        fileType.SerializeSettings(stream);
                        byte[] settingsBuffer = stream.ToArray();
                        Guid id = fileType.Id;
                        if (settings.ExporterSettings.ContainsKey(id))
                            settings.ExporterSettings[id] = settingsBuffer;
                        else
                            settings.ExporterSettings.Add(id, settingsBuffer);
                    }
        }

        internal string ServerAddress
        {
            get => txtServerAddress.Text.Trim();
            set => txtServerAddress.Text = value.Trim();
        }

        internal int Port
        {
            // An empty box makes Convert.ToInt32 throw FormatException. The mask limits the input
            // to five digits. btnOK_Click and btnTest_Click catch the exception and show its
            // message.
            get => Convert.ToInt32(txtPort.Text);
            set => txtPort.Text = value.ToString();
        }

        internal int Ssl
        {
            get => lstSsl.SelectedIndex;
            set => lstSsl.SelectedIndex = value;
        }

        internal string UserName
        {
            get
            {
                // Each server type keeps its account name in its own control, so the getter reads
                // the one that matches the current type.
                if (1 == ServerType)
                {
                    return txtGmailUserName.Text.Trim();
                }
                else if (2 == ServerType)
                {
                    return txtOfficeUserName.Text.Trim();
                }
                else
                {
                    return txtUserName.Text.Trim();
                }
            }
            set
            {
                // All three controls get the same name, so switching the server type afterwards
                // still shows the stored account.
                txtUserName.Text = txtGmailUserName.Text = txtOfficeUserName.Text = value.Trim();
            }
        }

        internal string Password
        {
            // Leading and trailing spaces are removed from the password as well.
            get => txtPassword.Text.Trim();
            set => txtPassword.Text = value.Trim();
        }

        internal TlsVersion SslAllowedVersions
        {
            get => (TlsVersion)lstTlsVersions.ListChecked();
            set => lstTlsVersions.CheckList((int)value);
        }

        internal SmtpAuthentication Authentication
        {
            // The combo item texts must match the SmtpAuthentication member names exactly, or
            // Enum.Parse throws.
            get => (SmtpAuthentication)Enum.Parse(typeof(SmtpAuthentication), lstAuthentication.Text);
            set => lstAuthentication.Text = value.ToString();
        }

        internal bool NoChunk
        {
            get => chkNoChunk.Checked;
            private set => chkNoChunk.Checked = value;
        }

        internal bool DeleteOutgoing
        {
            // The checkbox means "keep", so the stored flag is its negation.
            get => !chkKeepOutgoing.Checked;
            private set => chkKeepOutgoing.Checked = !value;
        }

        internal int Timeout
        {
            // Timeout is in seconds. btnTest_Click multiplies it by 1000, so 30 becomes 30000 ms.
            get => Convert.ToInt32(txtTimeOut.Text);
            set => txtTimeOut.Text = value.ToString();
        }

        internal bool Log
        {
            get => chkLog.Checked;
            private set => chkLog.Checked = value;
        }

        internal string From
        {
            get => EvaluateFrom.Instance.Normalize(txtFrom.Text);
            set => txtFrom.Text = EvaluateFrom.Instance.Localize(value);
        }

        internal string FromName
        {
            get => EvaluateFromName.Instance.Normalize(txtDisplayName.Text);
            set => txtDisplayName.Text = EvaluateFromName.Instance.Localize(value);
        }

        internal string TestTo
        {
            get => txtTestTo.Text;
            set => txtTestTo.Text = value;
        }

        internal string To
        {
            get => lstTo.Text;
            set => lstTo.Text = value;
        }

        internal bool AllowNoTo
        {
            get => chkAllowNoTo.Checked;
            set => chkAllowNoTo.Checked = value;
        }

        SortedList<string, string> m_Cc;

        internal SortedList<string, string> Cc
        {
            get => m_Cc;
            set
            {
                // The list is kept by reference and txtCc is only a read-only view of it. Save
                // reads m_Cc, not the text.
                m_Cc = value;
                txtCc.Text = string.Empty;
                foreach (KeyValuePair<string, string> pair in value)
                {
                    txtCc.Text += "\r\n" + pair.Key;
                    if (!string.IsNullOrEmpty(pair.Value))
                        txtCc.Text += ", " + pair.Value;
                }

                // Every entry is prefixed with CRLF, so the first two characters are stripped. For
                // example, {"a@x": "A", "b@y": ""} becomes "a@x, A\r\nb@y". An empty list gives an
                // empty text. A null list throws in the loop.
                if (2 <= txtCc.Text.Length)
                    txtCc.Text = txtCc.Text.Substring(2);
            }
        }

        internal string Subject
        {
            get => EvaluateSubject.Instance.Normalize(txtSubject.Text);
            set => txtSubject.Text = EvaluateSubject.Instance.Localize(value);
        }

        internal int SendDelay
        {
            get => Convert.ToInt32(txtSendDelay.Text);
            set => txtSendDelay.Text = value.ToString();
        }

        internal bool ReadReceipt
        {
            get => chkReadReceipt.Checked;
            set => chkReadReceipt.Checked = value;
        }

        internal string MessageText
        {
            get => txtMessageText.Text.Trim();
            set => txtMessageText.Text = value.Trim();
        }

        internal string MessageHtml
        {
            get => txtMessageHtml.Text.Trim();
            set => txtMessageHtml.Text = value.Trim();
        }

        internal bool AttachImageFile
        {
            get => chkImageFile.Checked;
            set => chkImageFile.Checked = value;
        }

        internal string FileName
        {
            get => EvaluateFileName.Instance.Normalize(txtFileName.Text);
            set => txtFileName.Text = EvaluateFileName.Instance.Localize(value);
        }

        internal Guid FileType
        {
            // With nothing selected, SelectedItem is null and reading Id throws.
            get => ((FileType)lstFileType.SelectedItem).Id;
            set
            {
                // The selection is cleared first, so an unknown Guid leaves nothing selected. It
                // does not keep the old type.
                lstFileType.SelectedIndex = -1;
                foreach (FileType fileType in m_FileTypes)
                    if (value == fileType.Id)
                    {
                        lstFileType.SelectedItem = fileType;
                        break;
                    }
            }
        }

        internal bool AttachDiskFile
        {
            get => chkFileFromDisk.Checked;
            set => chkFileFromDisk.Checked = value;
        }

        internal string DiskFileName
        {
            get => EvaluateFileName.Instance.Normalize(txtDiskFileName.Text);
            set => txtDiskFileName.Text = EvaluateFileName.Instance.Localize(value);
        }

        internal ExportSettings.ErrorMode Error
        {
            // The combo item order ("Continue", "Abort export") must follow the numeric values of
            // ExportSettings.ErrorMode.
            get => (ExportSettings.ErrorMode)lstError.SelectedIndex;
            set => lstError.SelectedIndex = (int)value;
        }

        internal bool ExportFailed
        {
            get => chkExportFailed.Checked;
            set => chkExportFailed.Checked = value;
        }

        internal string InvalidErrorField
        {
            get
            {
                if (-1 != lstInvalidErrorField.SelectedIndex)
                    return (string)lstInvalidErrorField.SelectedItem;
                return string.Empty;
            }
            set
            {
                // A value not in the list leaves the current selection unchanged. It does not
                // clear it.
                foreach (var item in lstInvalidErrorField.Properties.Items)
                    if ((string)item == value)
                    {
                        lstInvalidErrorField.SelectedItem = value;
                        break;
                    }
            }
        }

        internal Connector Connector
        {
            get
            {
                // The getter also writes the combo's current choice into m_Connector. It relies on
                // the setter having run first, which Display does from the constructor. With
                // nothing selected, a default Connector's Guid is used.
                m_Connector.Guid = null == lstConnector.SelectedItem ? new Connector().Guid : ((ConnectorInfo)lstConnector.SelectedItem).Guid;
                return m_Connector;
            }
            set
            {
                m_Connector = value;
                // There is no break, so the last matching item wins. If nothing matches, the
                // previous selection stays.
                foreach (var item in lstConnector.Properties.Items)
                    if (((ConnectorInfo)item).Guid.Equals(m_Connector.Guid))
                        lstConnector.SelectedItem = item;
            }
        }

        /// <summary>
        /// One connection object is reused for every Office sign-in from this dialog.
        /// </summary>
        readonly Office.OfficeConnection m_OfficeConnection = new Office.OfficeConnection();

        void SetupDialog_Load(object sender, EventArgs e)
        {
            Screen screen = Screen.FromControl(this);

            // The form is clamped to the screen's working area and centred in it. On a 1920×1040
            // area, Height is 750 and Top is 145; Width is 1200 and Left is 360, each counted from
            // the area's origin.
            MaximumSize = new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
            // The designer size becomes the smallest allowed size.
            MinimumSize = new Size(Size.Width, Size.Height);

            Height = Math.Min(750, MaximumSize.Height);
            Top = screen.WorkingArea.Top + (MaximumSize.Height - Height) / 2;
            Width = Math.Min(1200, MaximumSize.Width);
            Left = screen.WorkingArea.Left + (MaximumSize.Width - Width) / 2;

            // The designer caption "Email - {0} - Setup{1}" is kept as a format.
            // InitExportConnectorSettings rebuilds the caption from it on every license change, so
            // it must be captured before the first call.
            m_CaptionFormat = Text;
            // These events are reached through the type and not through this instance. FormClosing
            // removes the handlers so a closed dialog is no longer called.
            ExportConnectorSettings.Activated += OnActivated;
            ExportConnectorSettings.Expired += OnExpired;

            // The browser sits one pixel inside the disabled memo lblBorder, so the memo draws the
            // frame around it. For example, a memo at (115,2) sized 394×142 puts the browser at
            // (116,3) sized 392×140.
            txtHtmlMessage.Location = new Point(lblBorder.Location.X + 1, lblBorder.Location.Y + 1);
            txtHtmlMessage.Size = new Size(lblBorder.Size.Width - 2, lblBorder.Size.Height - 2);

            InitExportConnectorSettings();
            RefreshHtml();
        }

        private void SetupDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            ExportConnectorSettings.Activated -= OnActivated;
            ExportConnectorSettings.Expired -= OnExpired;
        }

        #region subject

        private void txtSubject_EditValueChanged(object sender, EventArgs e)
        {
            UpdateSampleSubject();
        }

        void UpdateSampleSubject()
        {
            try
            {
                txtSampleSubject.Text = EvaluateSubject.Instance.Evaluate(EvaluateSubject.Instance.Normalize(txtSubject.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
                // A "<" in the evaluated sample marks the template red, and so does an exception.
                // The normal colour is borrowed from lstFileType.
                txtSubject.Properties.Appearance.ForeColor = txtSampleSubject.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
            }
            catch (Exception)
            {
                txtSampleSubject.Text = string.Empty;
                txtSubject.Properties.Appearance.ForeColor = Color.Red;
            }
        }

        private void btnSubject_Click(object sender, EventArgs e)
        {
            // The menu position is the button's location, moved down by its height and summed
            // through each parent (grpEmail, tabSend, tab) up to the form, then converted to
            // screen coordinates.
            Point location = btnSubject.Location;
            location.Offset(0, btnSubject.Height);
            location.Offset(tab.Location);
            location.Offset(tabSend.Location);
            location.Offset(grpEmail.Location);
            popupMenuSubject.ShowPopup(PointToScreen(location));
        }

        private void popupMenuSubject_ItemClick(object sender, ItemClickEventArgs e)
        {
            EvaluateText.UpdateText(txtSubject, e.Item);
        }

        #endregion

        #region file name

        private void txtFileName_EditValueChanged(object sender, EventArgs e)
        {
            UpdateSampleFileName();
        }

        void UpdateSampleFileName()
        {
            try
            {
                txtSampleFileName.Text = EvaluateFileName.Instance.Evaluate(EvaluateFileName.Instance.Normalize(txtFileName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
                txtFileName.Properties.Appearance.ForeColor = txtSampleFileName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
            }
            catch (Exception)
            {
                txtSampleFileName.Text = string.Empty;
                txtFileName.Properties.Appearance.ForeColor = Color.Red;
            }
        }

        private void btnFileName_Click(object sender, EventArgs e)
        {
            var location = btnFileName.Location;
            location.Offset(0, btnFileName.Height);
            location.Offset(tab.Location);
            location.Offset(tabAttachment.Location);
            location.Offset(panelImageFileName.Location);
            // The file name popup menu is shared with the disk file name. This flag tells
            // popupMenuFileName_ItemClick which box to edit, so it must be set before ShowPopup.
            m_EditingDiskFileName = false;
            popupMenuFileName.ShowPopup(PointToScreen(location));
        }

        private void popupMenuFileName_ItemClick(object sender, ItemClickEventArgs e)
        {
            EvaluateText.UpdateText(m_EditingDiskFileName ? txtDiskFileName : txtFileName, e.Item);
        }

        private void btnFileType_Click(object sender, EventArgs e)
        {
            ((FileType)lstFileType.SelectedItem).Setup();
        }

        #endregion

        #region evaluation

        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (ExportConnectorSettings.Instance.ExpressActivated)
            {
                if (!ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring)
                    new ActivationDialog(m_LicenseData) { ActivationCode = ExportConnectorSettings.Instance.ActivationCode }.ShowDialog();
            }
        }

        #endregion

        #region dialog buttons

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK has no DialogResult of its own. Setting None here keeps the form open when a
            // check below throws. OK is set only after Save succeeds.
            DialogResult = DialogResult.None;
            try
            {
                CheckServerSettings();

                if (string.IsNullOrEmpty(lstTo.Text))
                {
                    tab.SelectedTabPage = tabSend;
                    lstTo.Focus();
                    throw new Exception("Please select the index field providing the recipient.");
                }

                try
                {
                    // The value is read only so that Normalize runs and can throw on an invalid
                    // template.
                    _ = Subject;
                }
                catch (Exception)
                {
                    tab.SelectedTabPage = tabSend;
                    txtSubject.Focus();
                    throw new Exception("Invalid Subject");
                }

                try
                {
                    _ = FileName;
                }
                catch (Exception)
                {
                    tab.SelectedTabPage = tabAttachment;
                    txtFileName.Focus();
                    throw new Exception("Invalid File name");
                }

                // Settings are written only after every check has passed, so a rejected dialog
                // leaves m_Settings untouched.
                Save(m_Settings);
                DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                XtraMessageBox.Show(exc.Message, Text);
            }
        }

        private void OnActivated(object sender, EventArgs e)
        {
            InitExportConnectorSettings();
        }

        private void OnExpired(object sender, EventArgs e)
        {
            InitExportConnectorSettings();
        }

        private void InitExportConnectorSettings()
        {
            btnActivate.Visible = !ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring;
            btnActivate.Enabled = ExportConnectorSettings.Instance.ExpressActivated && btnActivate.Visible;
            // {0} is the assembly version and {1} the license suffix. The suffix is " - Trial
            // mode" or " - Trial mode (Expired)" while expiring, "" when activated, and " -
            // Demonstration mode" otherwise.
            Text = string.Format(m_CaptionFormat, Utilities.GetAssemblyVersion(GetType()), ExportConnectorSettings.Instance.IsExpiring ? " - Trial mode" + (ExportConnectorSettings.Instance.IsExpired ? " (Expired)" : "") : ExportConnectorSettings.Instance.IsActivated ? "" : " - Demonstration mode");
        }

        #endregion

        private void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                var to = txtTestTo.Text.Trim();
                using (new WaitCursor(this))
                {
                    CheckServerSettings();

                    if (string.IsNullOrEmpty(to))
                    {
                        txtTestTo.Focus();
                        throw new Exception("Please provide a recipient email address.");
                    }

                    MailMessage message = new MailMessage();
                    message.From = new MailAddressCollection();
                    message.From.Add(new MailAddress(From, FromName));
                    message.To = new MailAddressCollection();
                    message.To.Add(new MailAddress(to));
                    message.Subject = "Test email";
                    message.BodyText = "This email was sent to check the SMTP settings.";

                    using (Imap imap = new Imap())
                    {
                        using (Smtp smtp = new Smtp())
                        {
                            var path = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, ExportConnector.StringId);
                            // The log file is named from the current time, so each test writes a
                            // new file.
                            var logFilePath = Log ? Path.Combine(path, DateTime.Now.ToString("yyyy MM dd - HH.mm.ss") + ".log") : string.Empty;
                            if (!string.IsNullOrEmpty(logFilePath))
                            {
                                // The default button is No, so pressing Enter cancels.
                                if (DialogResult.Yes != XtraMessageBox.Show("Logging is enabled.\r\n\r\nThe communication information will be saved in:\r\n" + path + "\r\n\r\nThis option should only be used temporarily during testing.\r\n\r\nDo you want to continue?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                                    throw new Exception("Connect cancelled by user.");

                                smtp.LogWriter = new FileLogWriter(logFilePath, LogLevel.Info);
                            }
                            switch (ServerType)
                            {
                                case 0:
                                    smtp.Settings.SslAllowedVersions = SslAllowedVersions;
                                    smtp.Connect(ServerAddress, Port, (SslMode)Ssl);
                                    if (!string.IsNullOrEmpty(UserName))
                                        smtp.Login(UserName, Password, Authentication);
                                    break;

                                case 1:
                                    var email = Gmail.GmailConnector.Login(UserName, imap, smtp);
                                    txtGmailUserName.Text = email;
                                    // For Gmail the sender becomes the signed-in account. The
                                    // display name typed in the dialog is kept.
                                    message.From = new MailAddressCollection { new MailAddress(email, message.From[0].DisplayName) };
                                    break;

                                case 2:
                                    OfficeConnect(smtp);
                                    // For Office 365 the sender becomes the signed-in user name.
                                    message.From = new MailAddressCollection { new MailAddress(UserName, message.From[0].DisplayName) };
                                    break;
                            }
                            var ext = smtp.SupportedExtensions;
                            // Chunking is switched off only when the user asked for it and the
                            // server advertises it.
                            if (NoChunk && 0 != (ext & SmtpExtensions.Chunking))
                                smtp.EnabledExtensions = ext & ~SmtpExtensions.Chunking;
                            smtp.Timeout = Timeout * 1000;
                            smtp.Send(message);
                        }

                        // The Imap object outlives the Smtp block, so after sending, the copy
                        // Gmail keeps in the sent folder can be removed.
                        if (1 == ServerType && !chkKeepOutgoing.Checked)
                        {
                            imap.SelectFolder("[Gmail]/Sent Mail");
                            // The search covers messages that arrived today and matches on the
                            // Message-ID just sent. If none matches, the test reports failure even
                            // though the mail went out.
                            var sent = imap.Search(new ImapSearchParameter[] { ImapSearchParameter.Arrived(DateTime.Now) }).FirstOrDefault(msg => msg.MessageId.Id == message.MessageId.Id);
                            if (sent == null)
                                throw new Exception("Cannot find outgoing mail in sent box, id: " + message.MessageId.Id);
                            imap.DeleteMessage(sent.UniqueId);
                        }
                    }
                }
                XtraMessageBox.Show(string.Format("A message was successfully sent to {0}.", to), Text);
            }
            catch (Exception error)
            {
                var message = error.Message;
                // The connect helpers wrap their errors, so the inner message holds the cause.
                if (error.InnerException != null)
                    message += ", " + error.InnerException.Message;

                XtraMessageBox.Show(message, Text);
            }
        }

        void CheckServerSettings()
        {
            // Address and sender are required only for plain SMTP. Gmail and Office 365 take the
            // sender from the signed-in account, and its controls are hidden for them.
            if (ServerType == 0)
            {
                if (string.IsNullOrEmpty(ServerAddress))
                {
                    tab.SelectedTabPage = tabSend;
                    txtServerAddress.Focus();
                    throw new Exception("Please provide a server address.");
                }

                if (string.IsNullOrEmpty(From))
                {
                    tab.SelectedTabPage = tabSend;
                    txtFrom.Focus();
                    throw new Exception("Please provide the sender address.");
                }
            }

            // This minimum applies to every server type.
            if (10 > Timeout)
            {
                tab.SelectedTabPage = tabSend;
                txtTimeOut.Focus();
                throw new Exception("The Timeout should be at least 10 seconds.");
            }
        }

        #region email header

        private void txtFrom_EditValueChanged(object sender, EventArgs e)
        {
            UpdateSampleFrom();
        }

        void UpdateSampleFrom()
        {
            try
            {
                txtSampleFrom.Text = EvaluateFrom.Instance.Evaluate(EvaluateFrom.Instance.Normalize(txtFrom.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
                txtFrom.Properties.Appearance.ForeColor = txtSampleFrom.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
            }
            catch (Exception)
            {
                txtSampleFrom.Text = string.Empty;
                txtFrom.Properties.Appearance.ForeColor = Color.Red;
            }
        }

        private void btnFrom_Click(object sender, EventArgs e)
        {
            Point location = btnFrom.Location;
            location.Offset(0, btnFrom.Height);
            location.Offset(tab.Location);
            location.Offset(tabSend.Location);
            location.Offset(grpEmail.Location);
            popupMenuFrom.ShowPopup(PointToScreen(location));
        }

        private void popupMenuFrom_ItemClick(object sender, ItemClickEventArgs e)
        {
            EvaluateText.UpdateText(txtFrom, e.Item);
        }

        private void txtDisplayName_EditValueChanged(object sender, EventArgs e)
        {
            UpdateSampleFromName();
        }

        void UpdateSampleFromName()
        {
            try
            {
                txtSampleFromName.Text = EvaluateFromName.Instance.Evaluate(EvaluateFromName.Instance.Normalize(txtDisplayName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
                txtDisplayName.Properties.Appearance.ForeColor = txtSampleFromName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
            }
            catch (Exception)
            {
                txtSampleFromName.Text = string.Empty;
                txtDisplayName.Properties.Appearance.ForeColor = Color.Red;
            }
        }

        private void btnDisplayName_Click(object sender, EventArgs e)
        {
            Point location = btnDisplayName.Location;
            location.Offset(0, btnDisplayName.Height);
            location.Offset(tab.Location);
            location.Offset(tabSend.Location);
            location.Offset(grpEmail.Location);
            popupMenuFromName.ShowPopup(PointToScreen(location));
        }

        private void popupMenuFromName_ItemClick(object sender, ItemClickEventArgs e)
        {
            EvaluateText.UpdateText(txtDisplayName, e.Item);
        }

        private void btnCc_Click(object sender, EventArgs e)
        {
            using (CcListSetupDialog dialog = new CcListSetupDialog())
            {
                dialog.Cc = Cc;
                if (DialogResult.OK == dialog.ShowDialog())
                    Cc = dialog.Cc;
            }
        }

        #endregion

        void txtMessageHtml_EditValueChanged(object sender, EventArgs e)
        {
            RefreshHtml();
        }

        void RefreshHtml()
        {
            // Image setup only makes sense when the HTML contains one of the two image tags. The
            // tag strings must match the menu Tags in txtMessageHtml_Properties_BeforeShowMenu.
            btnImageSetup.Enabled = txtMessageHtml.Text.Contains("[Document Thumbnail]") || txtMessageHtml.Text.Contains("[Image From Disk]");
            // The old page is cleared before the new text is set.
            txtHtmlMessage.Navigate("about:blank");
            if (null != txtHtmlMessage.Document)
                txtHtmlMessage.Document.Write(string.Empty);
            // Only the disk image is replaced with its file name for the preview. "[Document
            // Thumbnail]" is shown as written.
            txtHtmlMessage.DocumentText = txtMessageHtml.Text.Replace("[Image From Disk]", ImageFileName);
        }

        bool m_TextMenuUpdated;

        private void txtMessageText_Properties_BeforeShowMenu(object sender, BeforeShowMenuEventArgs e)
        {
            // The index field names do not change after construction, so the submenu is built only
            // on the first right-click.
            if (!m_TextMenuUpdated)
            {
                m_TextMenuUpdated = true;
                DXSubMenuItem insert = new DXSubMenuItem("Insert index field") { BeginGroup = true };
                foreach (string name in m_IndexFieldNames)
                {
                    DXMenuItem item = new DXMenuItem(name, OnTextInsertIndexField_Click) { Tag = name };
                    insert.Items.Add(item);
                }
                e.Menu.Items.Add(insert);
            }
        }

        void OnTextInsertIndexField_Click(object sender, EventArgs e)
        {
            string name = (string)(sender as DXMenuItem).Tag;
            // The selection is replaced by "[name]". For example, "Hello World" with start 6 and
            // length 5, and name "Name", becomes "Hello [Name]".
            txtMessageText.Text = txtMessageText.Text.Substring(0, txtMessageText.SelectionStart) + "[" + name + "]" + txtMessageText.Text.Substring(txtMessageText.SelectionStart + txtMessageText.SelectionLength);
        }

        bool m_HtmlMenuUpdated;

        private void txtMessageHtml_Properties_BeforeShowMenu(object sender, BeforeShowMenuEventArgs e)
        {
            if (!m_HtmlMenuUpdated)
            {
                m_HtmlMenuUpdated = true;
                DXSubMenuItem index = new DXSubMenuItem("Index value");
                foreach (string name in m_IndexFieldNames)
                {
                    DXMenuItem item = new DXMenuItem(name, OnHtmlInsertIndexField_Click) { Tag = name };
                    index.Items.Add(item);
                }
                DXSubMenuItem image = new DXSubMenuItem("Image");
                DXMenuItem diskItem = new DXMenuItem("From disk", OnHtmlInsertIndexField_Click) { Tag = "Image From Disk" };
                image.Items.Add(diskItem);
                DXMenuItem thumbnailItem = new DXMenuItem("Document thumbnail", OnHtmlInsertIndexField_Click) { Tag = "Document Thumbnail" };
                image.Items.Add(thumbnailItem);
                DXMenuItem widthItem = new DXMenuItem("Document thumbnail width", OnHtmlInsertIndexField_Click) { Tag = "Document Thumbnail Width" };
                image.Items.Add(widthItem);
                DXMenuItem heightItem = new DXMenuItem("Document thumbnail height", OnHtmlInsertIndexField_Click) { Tag = "Document Thumbnail Height" };
                image.Items.Add(heightItem);
                DXSubMenuItem insert = new DXSubMenuItem("Insert") { BeginGroup = true };
                insert.Items.Add(index);
                insert.Items.Add(image);
                e.Menu.Items.Add(insert);
            }
        }
        void OnHtmlInsertIndexField_Click(object sender, EventArgs e)
        {
            string name = (string)(sender as DXMenuItem).Tag;
            // The menu Tags become "[Image From Disk]" and "[Document Thumbnail]", which
            // RefreshHtml and btnImageSetup_Click look for.
            txtMessageHtml.Text = txtMessageHtml.Text.Substring(0, txtMessageHtml.SelectionStart) + "[" + name + "]" + txtMessageHtml.Text.Substring(txtMessageHtml.SelectionStart + txtMessageHtml.SelectionLength);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Keys.F1 == keyData)
            {
                Help();
                // Returning true stops F1 from being processed further.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void SetupDialog_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Help();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Help();
        }

        private static void Help()
        {
            Process.Start("http://docs.example/email/email-help");
        }

        private void chkImageFile_CheckedChanged(object sender, EventArgs e)
        {
            panelImageFileName.Enabled = chkImageFile.Checked;
        }

        private void btnImageSetup_Click(object sender, EventArgs e)
        {
            using (HtmlImageSetupDialog dialog = new HtmlImageSetupDialog(txtMessageHtml.Text.Contains("[Document Thumbnail]"), txtMessageHtml.Text.Contains("[Image From Disk]")))
            {
                dialog.ThumbnailPage = ThumbnailPage;
                dialog.ThumbnailSize = ThumbnailSize;
                dialog.ThumbnailBorder = ThumbnailBorder;
                dialog.ThumbnailBorderColor = ThumbnailBorderColor;
                dialog.ImageFileName = ImageFileName;
                // Values are copied back only on OK, and then the preview is redrawn.
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    ThumbnailPage = dialog.ThumbnailPage;
                    ThumbnailSize = dialog.ThumbnailSize;
                    ThumbnailBorder = dialog.ThumbnailBorder;
                    ThumbnailBorderColor = dialog.ThumbnailBorderColor;
                    ImageFileName = dialog.ImageFileName;
                    RefreshHtml();
                }
            }
        }

        private void chkFileFromDisk_CheckedChanged(object sender, EventArgs e)
        {
            panelFileFromDisk.Enabled = chkFileFromDisk.Checked;
        }

        bool m_EditingDiskFileName;

        private void btnDiskFileName_Click(object sender, EventArgs e)
        {
            var location = btnFileName.Location;
            location.Offset(0, btnDiskFileName.Height);
            location.Offset(tab.Location);
            location.Offset(tabAttachment.Location);
            location.Offset(panelFileFromDisk.Location);
            m_EditingDiskFileName = true;
            popupMenuFileName.ShowPopup(PointToScreen(location));
        }

        private void txtDiskFileName_EditValueChanged(object sender, EventArgs e)
        {
            UpdateDiskSampleFileName();
        }

        void UpdateDiskSampleFileName()
        {
            try
            {
                txtSampleDiskFileName.Text = EvaluateFileName.Instance.Evaluate(EvaluateFileName.Instance.Normalize(txtDiskFileName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
                txtDiskFileName.Properties.Appearance.ForeColor = txtSampleDiskFileName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
            }
            catch (Exception)
            {
                txtSampleDiskFileName.Text = string.Empty;
                txtDiskFileName.Properties.Appearance.ForeColor = Color.Red;
            }
        }

        private void chkExportFailed_CheckedChanged(object sender, EventArgs e)
        {
            panelExportFailed.Enabled = chkExportFailed.Checked;
        }

        private void btnConnectorSetup_Click(object sender, EventArgs e)
        {
            var connector = Connector;
            var guid = connector.Guid;
            var exporters = Utilities.DeserializeExporters(connector.ExporterSettings);
            var script = Utilities.DeserializeConnector(guid, connector.ConnectorSettings);
            script.Setup(exporters, m_Job, m_ReleaseData, m_LicenseData);
            // The settings field is passed by ref so the serializer can store a new buffer.
            Utilities.SerializeConnector(script, ref connector.ConnectorSettings);
            Utilities.SerializeExporters(exporters, connector.ExporterSettings);
        }

        #region settings

        private void mnuCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            var data = new EmailSettings();
            Save(data.BaseSettings);

            // The options of the selected attachment type travel along with the base settings.
            using (var stream = new MemoryStream())
            {
                ((FileType)lstFileType.SelectedItem).SerializeSettings(stream);
                data.ImageConverterSettings = stream.ToArray();
            }

            Utilities.ToClipboard(data);
        }

        private void mnuPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            var data = (EmailSettings)Utilities.FromClipboard(new EmailSettings());
            if (data != null)
            {
                // Display selects the pasted file type first, so the converter settings below go
                // into that converter and not into the one that was selected before.
                Display(data.BaseSettings);
                using (var stream = new MemoryStream(data.ImageConverterSettings))
                    ((FileType)lstFileType.SelectedItem).DeserializeSettings(stream);
            }
        }
        private void btnSettings_Click(object sender, EventArgs e)
        {
            // btnSettings sits directly on the form, so no parent offsets are needed.
            var location = btnSettings.Location;
            location.Offset(0, btnSettings.Height);
            popupMenuSettings.ShowPopup(PointToScreen(location));
        }

        private void popupMenuSettings_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Paste is enabled only while the clipboard holds EmailSettings data.
            mnuPaste.Enabled = null != Utilities.FromClipboard(new EmailSettings());
        }
        #endregion

        #region file type

        private void lstFileType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is null after the FileType setter clears the selection. The
                // exception from that case is swallowed on purpose.
                btnFileType.Enabled = ((FileType)lstFileType.SelectedItem).IsCustomizable;
            }
            catch (Exception)
            {
            }
        }
        #endregion
        private void lstSsl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is "No", and TLS versions only matter when SSL is used.
            lblTlsVersions.Enabled = lstTlsVersions.Enabled = lstSsl.SelectedIndex != 0;
        }

        #region server settings

        private void btnGmailConnect_MouseDown(object sender, MouseEventArgs e)
        {
            // The image is swapped between mouse down and up to look like a pressed button. The
            // connection starts on mouse up.
            btnGmailConnect.EditValue = CB_Email_3._3.Properties.Resources.GmailDown;
        }

        private void btnGmailConnect_MouseUp(object sender, MouseEventArgs e)
        {
            btnGmailConnect.EditValue = CB_Email_3._3.Properties.Resources.GmailEnabled;
            try
            {
                GmailConnect(true);
            }
            catch (Exception error)
            {
                SupraMessageBox.Show(error, Text);
            }
        }

        private void GmailConnect(bool forceLogin = false)
        {
            try
            {
                using (new WaitCursor(this))
                {
                    var settings = new ExportSettings();
                    // A temporary settings object captures the current dialog values without
                    // touching m_Settings' fields.
                    Save(settings);
                    // An empty user name makes the sign-in start fresh and not reuse the current
                    // account.
                    if (forceLogin)
                        settings.UserName = "";
                    using (Imap imap = new Imap())
                    using (Smtp smtp = new Smtp())
                    {
                        var email = Gmail.GmailConnector.Login(settings.UserName, imap, smtp);
                        txtGmailUserName.Text = email;
                    }
                }
            }
            catch (Exception error)
            {
                throw new Exception("Unable to connect to Gmail.", error);
            }
        }

        private void btnOfficeConnect_Click(object sender, EventArgs e)
        {
            try
            {
                using (var smtp = new Smtp())
                    OfficeConnect(smtp, true);
            }
            catch (Exception error)
            {
                SupraMessageBox.Show(error, Text);
            }
        }

        private void OfficeConnect(Smtp smtp, bool forceLogin = false)
        {
            try
            {
                using (new WaitCursor(this))
                {
                    var settings = new ExportSettings();
                    Save(settings);
                    if (forceLogin)
                        settings.UserName = "";
                    string logDirectory = string.Empty;
                    if (Log)
                    {
                        // The user is asked only for an interactive sign-in.
                        if (forceLogin && DialogResult.Yes != MessageBox.Show("Logging is enabled.\r\n\r\nThe communication information will be saved in:\r\n" + m_LogDirectory + "\r\n\r\nThis option should only be used temporarily during testing.\r\n\r\nDo you want to continue?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                            throw new Exception("Connect cancelled by user.");
                        logDirectory = m_LogDirectory;
                    }
                    // A forced sign-in starts from an empty user. Otherwise the user stored under
                    // the name in txtOfficeUserName is reused.
                    m_OfficeConnection.Connect(logDirectory, false, 100, 30, forceLogin ? new OfficeUser() : OfficeUser.UserInfo(txtOfficeUserName.Text));
                    if (m_OfficeConnection.Connected)
                    {
                        // The user info is saved before the token is checked.
                        OfficeUser.SaveUserInfo(m_OfficeConnection.User);
                        var accessToken = m_OfficeConnection.User.AccessToken;
                        if (string.IsNullOrEmpty(accessToken))
                        {
                            throw new Exception("Missing access token");
                        }
                        var name = m_OfficeConnection.User.Name;
                        // The login uses an OAuth 2.0 initial response built from the account name
                        // and access token.
                        var response = OfficeConnector.PrepareInitialResponse(name, accessToken);
                        smtp.Connect("outlook.office365.com", SslMode.Explicit);
                        smtp.Login(response, SmtpAuthentication.OAuth20);
                        txtOfficeUserName.Text = name;
                    }
                }
            }
            catch (Exception error)
            {
                throw new Exception("Unable to connect to Office: " + error.Message, error);
            }
        }

        private void lstServerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Exactly one server panel is visible and enabled. Disabling the hidden ones keeps
            // their controls out of the tab order.
            panelOffice.Visible = panelOffice.Enabled = 2 == ServerType;
            panelGmail.Visible = panelGmail.Enabled = 1 == ServerType;
            panelSmtp.Visible = panelSmtp.Enabled = 0 == ServerType;

            foreach (var control in new Control[] { lblFrom, txtFrom, btnFrom, txtSampleFrom })
            {
                // The sender address can be edited only for SMTP. btnTest_Click replaces it with
                // the account address for Gmail and Office 365.
                control.Visible = 0 == ServerType;
            }
        }

        #endregion
    }
}
