/*
 * Edits an email export configuration in a modal form. The constructor builds the index-field
 * lists, popup menus, file types and connector choices, then Display copies an ExportSettings
 * object into the controls through the paired properties below. The same properties read the
 * controls back, and Save writes them into an ExportSettings: btnOK_Click does this for the
 * caller's object once validation passes, and the Gmail and Office sign-in helpers do it for
 * throwaway copies. Edits to the sender, display name, subject and file names are previewed by
 * evaluating them against fixed sample inputs. The server type combo decides which connection
 * panel is shown and which control UserName reads, and btnTest_Click sends a real message over the
 * chosen route.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALRANIA.Common;
using GALRANIA.Email.Common;
using CB_Email.Common.Extensions;
using CB_Email.Gmail;
using CB_Email_3._3;
using CB_Email_3._3.Office;
using CB_Email_3._3.PDF;
using CB_Email_3._3.Properties;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Kofax.Eclipse.Base;
using Rebex;
using Rebex.Mail;
using Rebex.Mime.Headers;
using Rebex.Net;

namespace CB_Email.Dialog
{
  /// <summary>
  /// Dialog for configuring the connector.
  /// </summary>
  public partial class SetupDialog : XtraForm
  {
    /// <summary>
    /// Caller-owned settings, filled into the controls by Display in the constructor and
    /// overwritten by Save only when OK validates.
    /// </summary>
    private readonly ExportSettings m_Settings;
    /// <summary>
    /// Caption template taken from the designer text "Email - {0} - Setup{1}" on Load.
    /// InitExportConnectorSettings formats from this copy each time, because Text itself loses its
    /// placeholders after the first format.
    /// </summary>
    private string m_CaptionFormat;
    private readonly IJob m_Job;
    private readonly List<string> m_IndexFieldNames;
    private readonly List<string> m_IndexFieldValues;
    private readonly IDictionary<string, string> m_ReleaseData;
    private readonly IApplication m_LicenseData;
    /// <summary>
    /// Backing store for Cc; the property hands out this same list, and txtCc only mirrors it as
    /// text.
    /// </summary>
    private SortedList<string, string> m_Cc;
    /// <summary>
    /// Choices for lstFileType in display order: qualifying exporters first, then the two
    /// image-only PDF types.
    /// </summary>
    private readonly List<FileType> m_FileTypes;
    /// <summary>
    /// Fixed time passed to every sample evaluation, so the previews stay stable while the dialog
    /// is open.
    /// </summary>
    private readonly DateTime m_SetupStart;
    /// <summary>
    /// Backing for the Connector property; its Guid is refreshed from lstConnector whenever the
    /// getter runs.
    /// </summary>
    private Connector m_Connector;
    
    /// <summary>
    /// Kept for the dialog's lifetime, so repeated Office sign-ins reuse one connection object and
    /// its User.
    /// </summary>
    private readonly OfficeConnection m_OfficeConnection = new OfficeConnection();

    /// <summary>
    /// The thumbnail and image fields have no control of their own: Display fills them,
    /// HtmlImageSetupDialog edits them, and Save writes them out.
    /// </summary>
    internal int ThumbnailPage;
    internal Size ThumbnailSize;
    internal int ThumbnailBorder;
    internal Color ThumbnailBorderColor;
    internal string ImageFileName;
    /// <summary>
    /// Picks which text box the shared popupMenuFileName inserts into; the Setup button that opens
    /// the menu sets it just before showing it.
    /// </summary>
    private bool m_EditingDiskFileName;
    /// <summary>
    /// Flags that let each memo's context menu gain its extra submenu only once.
    /// </summary>
    private bool m_TextMenuUpdated;
    private bool m_HtmlMenuUpdated;
    
    /// <summary>
    /// Create an instance of SetupDialog
    /// </summary>
    internal SetupDialog(ExportSettings settings, bool log, string logDirectory, IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
    {
      TempDirectory.Open(ExportConnector.StringId, 869999999);

      m_Settings = settings;
      // This call is required by the Windows Form Designer.
      InitializeComponent();

      // Align the labels for "TLS/SSL Versions" and "Authentication" with the SSL label
      lblAuthentication.Left = lblTlsVersions.Left = lblSsl.Left;

      // chkLog is set from the parameter here because Display does not touch it; Save still writes
      // Log back.
      chkLog.Checked = log;

      m_Job = job;
      // Create list of index field names and an equivalent list with values, in the same order.
      m_IndexFieldNames = new List<string>();
      m_IndexFieldValues = new List<string>();
      // A job without index fields leaves both lists empty, so the To combo and the field menus
      // get no entries.
      if (job.IndexFields != null)
      {
        foreach (IIndexField indexField in job.IndexFields)
        {
          m_IndexFieldNames.Add(indexField.Label);
          m_IndexFieldValues.Add("@" + indexField.Label);
        }
      }

      // Create the popup menus
      barManagerForPopupMenu.ForceLinkCreate();
      // After ForceLinkCreate, each evaluator fills its popup menu from the index-field names and
      // wires the click handler that inserts into the matching editor.
      EvaluateFrom.Instance.UpdateMenu(popupMenuFrom, popupMenuFrom_ItemClick, m_IndexFieldNames);
      EvaluateFromName.Instance.UpdateMenu(popupMenuFromName, popupMenuFromName_ItemClick, m_IndexFieldNames);
      EvaluateSubject.Instance.UpdateMenu(popupMenuSubject, popupMenuSubject_ItemClick, m_IndexFieldNames);
      EvaluateFileName.Instance.UpdateMenu(popupMenuFileName, popupMenuFileName_ItemClick, m_IndexFieldNames);

      m_ReleaseData = releaseData;
      m_LicenseData = licenseData;
      m_SetupStart = DateTime.Now;
      m_FileTypes = new List<FileType>();
      foreach (IExporter exporter in exporters)
      {
        // An exporter becomes a file type only when it implements both IDocumentOutputConverter
        // and IExporterEx; the others are skipped.
        if (exporter is IDocumentOutputConverter && exporter is IExporterEx)
          m_FileTypes.Add(new FileType(exporter as IExporterEx, job, releaseData));
      }
      foreach (FileType extra in
        new[]
        {new FileType(new ExporterImageImageOnlyPdf(), job, releaseData), new FileType(new ExporterImageImageOnlyPdfA(), job, releaseData)})
      {
        // The two image-only PDF types restore settings stored under their Id. With no stored
        // entry, an empty stream goes to DeserializeSettings. Save writes them back under the same
        // keys.
        if (extra.IsCustomizable)
        {
          using (MemoryStream stream = new MemoryStream(m_Settings.ExporterSettings.ContainsKey(extra.Id) ? m_Settings.ExporterSettings[extra.Id] : new byte[0]))
            extra.DeserializeSettings(stream);
        }
        m_FileTypes.Add(extra);
      }
      lstFileType.Properties.Items.AddRange(m_FileTypes);

      lstTo.Properties.Items.AddRange(m_IndexFieldNames);

      // The leading empty entry lets InvalidErrorField hold "" for no field.
      lstInvalidErrorField.Properties.Items.Add(String.Empty);
      lstInvalidErrorField.Properties.Items.AddRange(m_IndexFieldNames);

      List<ConnectorInfo> connectors = Utilities.LoadConnectorInfo(String.Empty);
      lstConnector.Properties.Items.AddRange(connectors);

      // Display runs last because the FileType, InvalidErrorField and Connector setters select
      // among list items that must already be loaded.
      Display(m_Settings);
    }

    private void Display(ExportSettings settings)
    {
      // Stored codes differ from combo positions: stored 0 (SMTP) maps to index 2, 1 (Gmail) to
      // index 0 and 2 (Office 365) to index 1, matching the designer order Gmail, Office 365,
      // SMTP. Setting the index fires lstServerType_SelectedIndexChanged, which picks the panel.
      lstServerType.SelectedIndex = new[] { 2, 0, 1 }[settings.ServerType];
      ServerAddress = settings.ServerAddress;
      Ssl = settings.Ssl;
      Port = settings.Port;
      // The UserName setter fills the SMTP text box and both sign-in labels at once.
      UserName = settings.UserName;
      Password = settings.Password;
      SslAllowedVersions = settings.SslAllowedVersions;
      Authentication = settings.Authentication;
      DeleteOutgoing = settings.DeleteOutgoing;
      NoChunk = settings.NoChunk;
      Timeout = settings.Timeout;
      From = settings.From;
      FromName = settings.FromName;
      TestTo = settings.TestTo;
      To = settings.To;
      AllowNoTo = settings.AllowNoTo;
      Cc = settings.Cc;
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

      // Setting these check boxes fires their CheckedChanged handlers, which enable the matching
      // panels.
      AttachImageFile = settings.AttachImageFile;
      FileName = settings.FileName;
      // A Guid with no matching file type leaves lstFileType without a selection.
      FileType = settings.FileType;
      AttachDiskFile = settings.AttachDiskFile;
      DiskFileName = settings.DiskFileName;
      Error = settings.Error;
      ExportFailed = settings.ExportFailed;
      InvalidErrorField = settings.InvalidErrorField;
      Connector = settings.Connector;
    }
    private int ServerType
    {
      get
      {
        // Inverse of the table in Display: index 0 (Gmail) gives 1, index 1 (Office 365) gives 2
        // and index 2 (SMTP) gives 0. Both tables must change together if the combo items are
        // reordered.
        return new[] { 1, 2, 0 }[lstServerType.SelectedIndex];
      }
    }

    /// <summary>
    /// Save the dialog setting in the provided ExportSetting object.
    /// </summary>
    /// <param name="settings"></param>
    private void Save(ExportSettings settings)
    {
      // Reading the properties can throw. Port, Timeout and SendDelay go through Convert.ToInt32,
      // Authentication parses the combo text, and FileType needs a selection. btnOK_Click shows
      // such errors, and the sign-in helpers wrap them.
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

      // Only the two image-only PDF file types created in the constructor keep their settings
      // here. They are written into the ExporterSettings of the settings object passed in.
      List<Guid> imageOnly = new List<Guid>(new[] { new ExporterImageImageOnlyPdf().Id, new ExporterImageImageOnlyPdfA().Id });
      foreach (FileType fileType in m_FileTypes)
      {
        if (imageOnly.Contains(fileType.Id) && fileType.IsCustomizable)
        {
          using (MemoryStream stream = new MemoryStream())
          {
            fileType.SerializeSettings(stream);
            byte[] bytes = stream.ToArray();
            Guid id = fileType.Id;
            // Replaces an existing entry or adds a new one, so repeated saves keep one entry per
            // Id.
            if (settings.ExporterSettings.ContainsKey(id))
              settings.ExporterSettings[id] = bytes;
            else
              settings.ExporterSettings.Add(id, bytes);
          }
        }
      }
    }

    internal string ServerAddress
    {
      // Trimmed in both directions, so leading and trailing blanks are not stored.
      get { return txtServerAddress.Text.Trim(); }
      set { txtServerAddress.Text = value.Trim(); }
    }
    internal int Port
    {
      // The text comes from a numeric mask of up to five digits, and Convert.ToInt32 throws on
      // text it cannot parse.
      get { return Convert.ToInt32(txtPort.Text); }
      set { txtPort.Text = value.ToString(); }
    }
    internal int Ssl
    {
      // The combo index is stored as is, following the designer list No, Implicit, Explicit;
      // btnTest_Click casts it to SslMode.
      get { return lstSsl.SelectedIndex; }
      set { lstSsl.SelectedIndex = value; }
    }
    internal string UserName
    {
      get
      {
        // Reads the control for the active server type: the Gmail label for 1, the Office label
        // for 2 and the SMTP text box otherwise.
        if (1 == ServerType)
          return txtGmailUserName.Text.Trim();
        return 2 == ServerType ? txtOfficeUserName.Text.Trim() : txtUserName.Text.Trim();
      }
      set { txtUserName.Text = txtGmailUserName.Text = txtOfficeUserName.Text = value.Trim(); }
    }
    internal string Password
    {
      get { return txtPassword.Text.Trim(); }
      set { txtPassword.Text = value.Trim(); }
    }
    internal Rebex.Net.TlsVersion SslAllowedVersions
    {
      // The checked items of lstTlsVersions are converted to and from the TlsVersion value by the
      // ListChecked and CheckList extensions.
      get { return (TlsVersion)lstTlsVersions.ListChecked(); }
      set { lstTlsVersions.CheckList((int)value); }
    }
    internal Rebex.Net.SmtpAuthentication Authentication
    {
      // The combo text must be an SmtpAuthentication member name, as the designer items are;
      // Enum.Parse throws on anything else, including empty text.
      get { return (Rebex.Net.SmtpAuthentication)Enum.Parse(typeof(Rebex.Net.SmtpAuthentication), lstAuthentication.Text); }
      set { lstAuthentication.Text = value.ToString(); }
    }
    /// <summary>
    /// Inverted: the check box says keep, the setting says delete, so a checked box gives
    /// DeleteOutgoing false.
    /// </summary>
    internal bool DeleteOutgoing { get { return !chkKeepOutgoing.Checked; } private set { chkKeepOutgoing.Checked = !value; } }
    internal bool NoChunk { get { return chkNoChunk.Checked; } private set { chkNoChunk.Checked = value; } }
    internal int Timeout
    {
      // Seconds. CheckServerSettings rejects values below 10, and btnTest_Click multiplies by 1000
      // to get milliseconds.
      get { return Convert.ToInt32(txtTimeOut.Text); }
      set { txtTimeOut.Text = value.ToString(); }
    }
    internal bool Log { get { return chkLog.Checked; } private set { chkLog.Checked = value; } }
    internal string From
    {
      // Localize turns the stored form into the text shown, and Normalize reverses it. The
      // previews evaluate the normalized text.
      get { return EvaluateFrom.Instance.Normalize(txtFrom.Text); }
      set { txtFrom.Text = EvaluateFrom.Instance.Localize(value); }
    }
    internal string FromName
    {
      get { return EvaluateFromName.Instance.Normalize(txtDisplayName.Text); }
      set { txtDisplayName.Text = EvaluateFromName.Instance.Localize(value); }
    }
    internal string TestTo
    {
      get { return txtTestTo.Text; }
      set { txtTestTo.Text = value; }
    }
    internal string To
    {
      // Free combo text; btnOK_Click requires it to be non-empty.
      get { return lstTo.Text; }
      set { lstTo.Text = value; }
    }
    internal bool AllowNoTo { get { return chkAllowNoTo.Checked; } set { chkAllowNoTo.Checked = value; } }
    internal SortedList<string, string> Cc
    {
      get { return m_Cc; }
      set
      {
        m_Cc = value;
        txtCc.Text = string.Empty;
        // Builds one line per entry, "address, name", or only the key when the name is empty, each
        // prefixed with CRLF. Example: a@x→"Ann" and b@y→"" give "a@x, Ann\r\nb@y". SortedList
        // keeps the lines in key order.
        foreach (KeyValuePair<string, string> entry in value)
        {
          txtCc.Text = txtCc.Text + "\r\n" + entry.Key;
          if (!string.IsNullOrEmpty(entry.Value))
            txtCc.Text = txtCc.Text + ", " + entry.Value;
        }
        // Cuts the CRLF placed before the first entry; an empty list leaves the text empty.
        if (2 <= txtCc.Text.Length)
          txtCc.Text = txtCc.Text.Substring(2);
      }
    }
    internal string Subject
    {
      // Normalize throws on text it cannot convert; btnOK_Click reads this property only to
      // trigger that check.
      get { return EvaluateSubject.Instance.Normalize(txtSubject.Text); }
      set { txtSubject.Text = EvaluateSubject.Instance.Localize(value); }
    }
    internal int SendDelay
    {
      get { return Convert.ToInt32(txtSendDelay.Text); }
      // Minutes, as the label beside the box says; parsed the same way as Port.
      set { txtSendDelay.Text = value.ToString(); }
    }
    internal bool ReadReceipt { get { return chkReadReceipt.Checked; } set { chkReadReceipt.Checked = value; } }
    internal string MessageText
    {
      get { return txtMessageText.Text.Trim(); }
      set { txtMessageText.Text = value.Trim(); }
    }
    internal string MessageHtml
    {
      get { return txtMessageHtml.Text.Trim(); }
      set { txtMessageHtml.Text = value.Trim(); }
    }
    internal bool AttachImageFile { get { return chkImageFile.Checked; } set { chkImageFile.Checked = value; } }
    internal string FileName
    {
      get { return EvaluateFileName.Instance.Normalize(txtFileName.Text); }
      set { txtFileName.Text = EvaluateFileName.Instance.Localize(value); }
    }
    internal Guid FileType
    {
      // Requires a selected item; with none, SelectedItem is null and reading Id throws.
      get { return ((FileType)lstFileType.SelectedItem).Id; }
      set
      {
        // Clearing first means an unknown Guid ends with no selection instead of keeping the
        // previous one; the loop stops at the first type with that Id.
        lstFileType.SelectedIndex = -1;
        foreach (FileType fileType in m_FileTypes)
        {
          if (value == fileType.Id)
          {
            lstFileType.SelectedItem = fileType;
            break;
          }
        }
      }
    }
    internal bool AttachDiskFile { get { return chkFileFromDisk.Checked; } set { chkFileFromDisk.Checked = value; } }
    internal string DiskFileName
    {
      get { return EvaluateFileName.Instance.Normalize(txtDiskFileName.Text); }
      set { txtDiskFileName.Text = EvaluateFileName.Instance.Localize(value); }
    }
    /// <summary>
    /// The ErrorMode value is the position in the lstError list, "Continue" then "Abort export".
    /// </summary>
    internal ExportSettings.ErrorMode Error { get { return (ExportSettings.ErrorMode)lstError.SelectedIndex; } set { lstError.SelectedIndex = (int)value; } }
    internal bool ExportFailed { get { return chkExportFailed.Checked; } set { chkExportFailed.Checked = value; } }
    internal string InvalidErrorField
    {
      get
      {
        // No selection yields "", the same as selecting the leading blank entry.
        if (-1 != lstInvalidErrorField.SelectedIndex)
          return (string)lstInvalidErrorField.SelectedItem;
        return string.Empty;
      }
      set
      {
        // A value not in the list leaves the current selection unchanged.
        foreach (string s in lstInvalidErrorField.Properties.Items)
        {
          if (s == value)
          {
            lstInvalidErrorField.SelectedItem = value;
            break;
          }
        }
      }
    }
    internal Connector Connector {
      get
      {
         // With no selection, a new Connector's Guid is used; otherwise the selected
         // ConnectorInfo's Guid. The getter writes into m_Connector, so reading the property
         // changes the stored object.
         m_Connector.Guid = (lstConnector.SelectedItem == null) ? new Connector().Guid : ((ConnectorInfo)lstConnector.SelectedItem).Guid;
         return m_Connector;
      }

      set
      {
        m_Connector = value;
        // There is no break, so when several entries share the Guid the last one stays selected.
        // If none matches, the selection is left as it was.
        foreach (ConnectorInfo entry in lstConnector.Properties.Items)
        {
          if(entry.Guid.Equals(m_Connector.Guid)) lstConnector.SelectedItem = entry;
        }
      }
    }

    private void SetupDialog_Load(object sender, EventArgs e)
    {
      Screen screen = Screen.FromControl(this);

      // Place the dialog in the center of the current work area.
      MaximumSize = new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
      // The designed size becomes the minimum, so the layout cannot shrink below it.
      MinimumSize = new Size(Size.Width, Size.Height);
      // Example: a 1920×1040 work area at the origin gives Height 750, Top (1040−750)/2 = 145,
      // Width 1200 and Left (1920−1200)/2 = 360.
      Height = Math.Min(750, MaximumSize.Height);
      Top = screen.WorkingArea.Top + (MaximumSize.Height - Height) / 2;
      Width = Math.Min(1200, MaximumSize.Width);
      Left = screen.WorkingArea.Left + (MaximumSize.Width - Width) / 2;

      // Captured before InitExportConnectorSettings first overwrites Text.
      m_CaptionFormat = Text;
      // These events are static, so FormClosing removes the handlers to keep a closed dialog from
      // being held or called.
      ExportConnectorSettings.Activated += OnActivated;
      ExportConnectorSettings.Expired += OnExpired;

      // Insets the browser one pixel inside the disabled memo that serves as its frame: a memo at
      // (115,2) sized 422×126 puts the browser at (116,3) sized 420×124.
      txtHtmlMessage.Location = new Point(lblBorder.Location.X + 1, lblBorder.Location.Y + 1);
      txtHtmlMessage.Size = new Size(lblBorder.Size.Width - 2, lblBorder.Size.Height - 2);

      // Call after setting delegates for ExportConnectorSettings.Activated and ExportConnectorSettings.Expired
      InitExportConnectorSettings();

      // Renders the preview and sets btnImageSetup for the HTML that Display loaded.
      RefreshHtml();
    }

    private void SetupDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      ExportConnectorSettings.Activated -= OnActivated;
      ExportConnectorSettings.Expired -= OnExpired;
    }

    private void txtSubject_EditValueChanged(object sender, EventArgs e)
    {
      UpdateSampleSubject();
    }

    private void UpdateSampleSubject()
    {
      try
      {
        // Evaluates with fixed sample arguments: a batch name, m_SetupStart, two sample numbers,
        // the current time, the "@label" values and an original file name. A "<" in the result
        // counts as a failure, like an exception, and turns the editor red. Otherwise the editor
        // takes lstFileType's text color.
        txtSampleSubject.Text = EvaluateSubject.Instance.Evaluate(EvaluateSubject.Instance.Normalize(txtSubject.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
        txtSubject.Properties.Appearance.ForeColor = txtSampleSubject.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
      }
      catch (Exception)
      {
        txtSampleSubject.Text = String.Empty;
        txtSubject.Properties.Appearance.ForeColor = Color.Red;
      }
    }

    private void btnSubject_Click(object sender, EventArgs e)
    {
      // The button's location is relative to grpEmail. Adding the grpEmail, tabSend and tab
      // offsets gives form client coordinates, and the height offset opens the menu below the
      // button before PointToScreen converts the point.
      Point location = btnSubject.Location;
      location.Offset(0, btnSubject.Height);
      location.Offset(tab.Location);
      location.Offset(tabSend.Location);
      location.Offset(grpEmail.Location);

      popupMenuSubject.ShowPopup(PointToScreen(location));
    }

    private void popupMenuSubject_ItemClick(object sender, ItemClickEventArgs e)
    {
      GALRANIA.Common.EvaluateText.UpdateText(txtSubject, e.Item);
    }

    private void txtFileName_EditValueChanged(object sender, EventArgs e)
    {
      UpdateSampleFileName();
    }

    private void UpdateSampleFileName()
    {
      try
      {
        txtSampleFileName.Text = EvaluateFileName.Instance.Evaluate(EvaluateFileName.Instance.Normalize(txtFileName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
        txtFileName.Properties.Appearance.ForeColor = txtSampleFileName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
      }
      catch (Exception)
      {
        txtSampleFileName.Text = String.Empty;
        txtFileName.Properties.Appearance.ForeColor = Color.Red;
      }
    }

    private void btnFileName_Click(object sender, EventArgs e)
    {
      Point location = btnFileName.Location;
      location.Offset(0, btnFileName.Height);
      location.Offset(tab.Location);
      location.Offset(tabAttachment.Location);
      location.Offset(panelImageFileName.Location);

      // Points the shared menu at txtFileName.
      m_EditingDiskFileName = false;
      popupMenuFileName.ShowPopup(PointToScreen(location));
    }

    private void popupMenuFileName_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Sends the insertion to whichever file-name box the opening Setup button flagged.
      GALRANIA.Common.EvaluateText.UpdateText(m_EditingDiskFileName ? txtDiskFileName : txtFileName, e.Item);
    }

    /// <summary>
    /// Opens the selected type's own setup; lstFileType_SelectedIndexChanged enables this button
    /// from IsCustomizable.
    /// </summary>
    private void btnFileType_Click(object sender, EventArgs e)
    {
      ((FileType)lstFileType.SelectedItem).Setup();
    }

    private void btnActivate_Click(object sender, EventArgs e)
    {
      // Repeats the conditions InitExportConnectorSettings uses for the button's visibility and
      // enabled state, checked again at click time.
      if (ExportConnectorSettings.Instance.ExpressActivated)
      {
        if (!ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring)
        {
          ActivationDialog dialog = new ActivationDialog(m_LicenseData);
          dialog.ActivationCode = ExportConnectorSettings.Instance.ActivationCode;
          dialog.ShowDialog();
        }
      }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // Resetting to None keeps the dialog open when a check throws; only the final assignment of
      // OK closes it.
      DialogResult = DialogResult.None;

      // Checks run in this order: server, recipient, subject, file name. The first failure
      // switches to its tab, focuses the control and ends in the message box below.
      try
      {
        // Check settings
        CheckServerSettings();
        if (String.IsNullOrEmpty(lstTo.Text))
        {
          tab.SelectedTabPage = tabSend;
          lstTo.Focus();
          throw new Exception("Please select the index field providing the recipient.");
        }
        try
        {
          // The discarded read runs Normalize, which throws for invalid text; the exception is
          // replaced by a short message.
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

        // Save can still throw, for example on unparsable numbers, and then DialogResult stays
        // None.
        Save(m_Settings);
        DialogResult = DialogResult.OK;
      }
      catch (Exception exception)
      {
        XtraMessageBox.Show(exception.Message, Text);
      }
    }
    /// <summary>
    /// Both license events rerun InitExportConnectorSettings to refresh the Activate button and the
    /// caption.
    /// </summary>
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
      // Shown when not activated or when expiring, and enabled only when ExpressActivated also
      // holds.
      btnActivate.Visible = !ExportConnectorSettings.Instance.IsActivated || ExportConnectorSettings.Instance.IsExpiring;
      btnActivate.Enabled = ExportConnectorSettings.Instance.ExpressActivated && btnActivate.Visible;

      // An expiring, expired license gives the suffix " - Trial mode (Expired)", and a license
      // that is neither expiring nor activated gives " - Demonstration mode". An activated,
      // non-expiring license adds nothing after "Setup".
      Text = String.Format(m_CaptionFormat, Utilities.GetAssemblyVersion(GetType()),
                           ExportConnectorSettings.Instance.IsExpiring
                           ? " - Trial mode" + (ExportConnectorSettings.Instance.IsExpired ? " (Expired)" : "")
                           : ExportConnectorSettings.Instance.IsActivated ? "" : " - Demonstration mode");
    }

    private void btnTest_Click(object sender, EventArgs e)
    {
      try
      {
        // The test recipient comes from this box, not from the To index field.
        string to = txtTestTo.Text.Trim();

        using (new WaitCursor(this))
        {
          CheckServerSettings();
          if (string.IsNullOrEmpty(to))
          {
            txtTestTo.Focus();
            throw new Exception("Please provide a recipient email address.");
          }

          // The sender starts as the configured address and display name. The Gmail and Office
          // branches below replace the address with the signed-in account and keep the display
          // name.
          MailMessage message = new MailMessage();
          message.From = new MailAddressCollection();
          message.From.Add(new MailAddress(From, FromName));
          message.To = new MailAddressCollection();
          message.To.Add(new MailAddress(to));
          message.Subject = "Test email";
          message.BodyText = "This email was sent to check the SMTP settings.";
          // The Imap client is used only on the Gmail path, for sign-in and for removing the sent
          // copy.
          using (Imap imap = new Imap())
          {
            using (Smtp smtp = new Smtp())
            {
              string directory = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, ExportConnector.StringId);
              // The log file is named from the current time in the pattern "yyyy MM dd - HH.mm.ss"
              // inside the export log directory; an empty name means logging is off.
              string logFile = Log ? Path.Combine(directory, DateTime.Now.ToString("yyyy MM dd - HH.mm.ss") + ".log") : string.Empty;
              if (!string.IsNullOrEmpty(logFile))
              {
                // The default button is No, so pressing Enter cancels. Declining throws, which
                // lands in the catch below.
                if (DialogResult.Yes != XtraMessageBox.Show(string.Format("Logging is enabled.\r\n\r\nThe communication information will be saved in:\r\n{0}\r\n\r\nThis option should only be used temporarily during testing.\r\n\r\nDo you want to continue?", directory), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                  // Log file not acceptable, cancel.
                  throw new Exception("Connect cancelled by user.");
                }
                // Log everything.
                smtp.LogWriter = new FileLogWriter(logFile, LogLevel.Debug);
              }

              // 0 connects to the configured SMTP server, with login skipped when the user name is
              // empty; 1 signs in to Gmail; 2 signs in to Office.
              switch (ServerType)
              {
                case 0:
                  smtp.Settings.SslAllowedVersions = SslAllowedVersions;

                  smtp.Connect(ServerAddress, Port, (SslMode)Ssl);
                  if (!string.IsNullOrEmpty(UserName))
                    smtp.Login(UserName, Password, Authentication);

                  break;
                case 1:
                  // GmailConnector.Login returns the account name, which is shown in the panel and
                  // used as the sender address.
                  string userName = GmailConnector.Login(UserName, imap, smtp);
                  txtGmailUserName.Text = userName;
                  MailAddressCollection gmailFrom = new MailAddressCollection();
                  gmailFrom.Add(new MailAddress(userName, message.From[0].DisplayName));
                  message.From = gmailFrom;
                  break;
                case 2:
                  // OfficeConnect sets txtOfficeUserName, which the UserName property then reads
                  // for the sender address.
                  OfficeConnect(smtp);
                  MailAddressCollection officeFrom = new MailAddressCollection();
                  officeFrom.Add(new MailAddress(UserName, message.From[0].DisplayName));
                  message.From = officeFrom;
                  break;
              }

              SmtpExtensions extensions = smtp.SupportedExtensions;
              // Chunking is removed from the enabled extensions only when the server offers it and
              // the dialog disables it.
              if (NoChunk && 0 != (extensions & SmtpExtensions.Chunking))
                smtp.EnabledExtensions = extensions & ~SmtpExtensions.Chunking;

              // Seconds to milliseconds: a timeout of 30 becomes 30000.
              smtp.Timeout = 1000 * Timeout;
              smtp.Send(message);
            }

            // For Gmail with DeleteOutgoing, after the SMTP session ends, the copy in
            // "[Gmail]/Sent Mail" is found among messages that arrived today by matching
            // Message-ID and then deleted. A missing copy throws.
            if (1 == ServerType)
            {
              if (DeleteOutgoing)
              {
                imap.SelectFolder("[Gmail]/Sent Mail");
                var messageSent = imap.Search(ImapSearchParameter.Arrived(DateTime.Now)).FirstOrDefault(msg => msg.MessageId.Id == message.MessageId.Id);
                if (messageSent == null)
                  throw new Exception(string.Format("Cannot find outgoing mail in sent box, id: {0}", message.MessageId.Id));
                imap.DeleteMessage(messageSent.UniqueId);
              }
            }
          }
        }

        XtraMessageBox.Show(string.Format("A message was successfully sent to {0}.", to), Text);
      }
      catch (Exception exception)
      {
        // Appends the inner message, so wrapped errors such as "Unable to connect to Gmail." show
        // their cause.
        string message = exception.Message;
        if (null != exception.InnerException)
          message += ", " + exception.InnerException.Message;
        XtraMessageBox.Show(message, Text);
      }
    }

    private void CheckServerSettings()
    {
      // The address and sender are required only for SMTP, because the Gmail and Office paths use
      // the signed-in account. The timeout check applies to every server type.
      if (0 == ServerType)
      {
        if (String.IsNullOrEmpty(ServerAddress))
        {
          tab.SelectedTabPage = tabSend;
          txtServerAddress.Focus();
          throw new Exception("Please provide a server address.");
        }
        if (String.IsNullOrEmpty(From))
        {
          tab.SelectedTabPage = tabSend;
          txtFrom.Focus();
          throw new Exception("Please provide the sender address.");
        }
      }
      // Reading Timeout itself throws on unparsable text, which the callers' catch blocks report.
      if (10 > Timeout)
      {
        tab.SelectedTabPage = tabSend;
        txtTimeOut.Focus();
        throw new Exception("The Timeout should be at least 10 seconds.");
      }
    }

    private void txtFrom_EditValueChanged(object sender, EventArgs e)
    {
      UpdateSampleFrom();
    }

    private void UpdateSampleFrom()
    {
      try
      {
        // Same preview scheme as UpdateSampleSubject, for the sender address.
        txtSampleFrom.Text = EvaluateFrom.Instance.Evaluate(EvaluateFrom.Instance.Normalize(txtFrom.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
        txtFrom.Properties.Appearance.ForeColor = txtSampleFrom.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
      }
      catch (Exception)
      {
        txtSampleFrom.Text = String.Empty;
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
      GALRANIA.Common.EvaluateText.UpdateText(txtFrom, e.Item);
    }

    private void txtDisplayName_EditValueChanged(object sender, EventArgs e)
    {
      UpdateSampleFromName();
    }

    private void UpdateSampleFromName()
    {
      try
      {
        // Same preview scheme, for the display name.
        txtSampleFromName.Text = EvaluateFromName.Instance.Evaluate(EvaluateFromName.Instance.Normalize(txtDisplayName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
        txtDisplayName.Properties.Appearance.ForeColor = txtSampleFromName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
      }
      catch (Exception)
      {
        txtSampleFromName.Text = String.Empty;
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
      GALRANIA.Common.EvaluateText.UpdateText(txtDisplayName, e.Item);
    }

    private void btnCc_Click(object sender, EventArgs e)
    {
      // The Cc list is edited in the sub-dialog. Cancelling keeps the current list; OK replaces it
      // and the setter rebuilds txtCc.
      CcListSetupDialog dialog = new CcListSetupDialog();
      dialog.Cc = Cc;

      if (DialogResult.OK == dialog.ShowDialog())
        Cc = dialog.Cc;
    }

    private void txtMessageHtml_EditValueChanged(object sender, EventArgs e)
    {
      RefreshHtml();
    }

    private void RefreshHtml()
    {
      // Image setup is possible only while the HTML contains one of the two image placeholders.
      btnImageSetup.Enabled = txtMessageHtml.Text.Contains("[Document Thumbnail]") || txtMessageHtml.Text.Contains("[Image From Disk]");
      // Blanks the browser first so the previous page is cleared before DocumentText is assigned.
      txtHtmlMessage.Navigate("about:blank");
      if (null != txtHtmlMessage.Document)
        txtHtmlMessage.Document.Write(string.Empty);
      // ImageFileName replaces "[Image From Disk]" so the preview shows that file, and other
      // placeholders stay as typed. A null ImageFileName removes the placeholder, as
      // string.Replace does.
      txtHtmlMessage.DocumentText = txtMessageHtml.Text.Replace("[Image From Disk]", ImageFileName);
    }

    /// <summary>
    /// Menu with index fields for the Text message
    /// </summary>
    private void txtMessageText_Properties_BeforeShowMenu(object sender, DevExpress.XtraEditors.Controls.BeforeShowMenuEventArgs e)
    {
      // The submenu is added on the first showing; the flag stops duplicate "Insert index field"
      // entries later.
      if (!m_TextMenuUpdated)
      {
        m_TextMenuUpdated = true;

        DXSubMenuItem insertIndexFieldItem = new DXSubMenuItem("Insert index field") {BeginGroup = true};
        foreach (string indexFieldName in m_IndexFieldNames)
        {
          DXMenuItem item = new DXMenuItem(indexFieldName, OnTextInsertIndexField_Click);
          item.Tag = indexFieldName;
          insertIndexFieldItem.Items.Add(item);
        }

        ((DXSubMenuItem)e.Menu).Items.Add(insertIndexFieldItem);
      }
    }

    private void OnTextInsertIndexField_Click(object sender, EventArgs e)
    {
      string item = (string) ((DXMenuItem) sender).Tag;
      // Replaces the selection with "[name]": the text "Dear " with the caret at 5 and the field
      // Name gives "Dear [Name]".
      txtMessageText.Text = txtMessageText.Text.Substring(0, txtMessageText.SelectionStart) + "[" + item + "]" + txtMessageText.Text.Substring(txtMessageText.SelectionStart + txtMessageText.SelectionLength);
    }

    /// <summary>
    /// Menu with index fields and images for the Html message
    /// </summary>
    private void txtMessageHtml_Properties_BeforeShowMenu(object sender, DevExpress.XtraEditors.Controls.BeforeShowMenuEventArgs e)
    {
      // Same once-only guard as for the text memo.
      if (!m_HtmlMenuUpdated)
      {
        m_HtmlMenuUpdated = true;

        DXSubMenuItem indexFieldValue = new DXSubMenuItem("Index value");
        foreach (string indexFieldName in m_IndexFieldNames)
        {
          DXMenuItem item = new DXMenuItem(indexFieldName, OnHtmlInsertIndexField_Click);
          item.Tag = indexFieldName;
          indexFieldValue.Items.Add(item);
        }

        DXSubMenuItem insertImage = new DXSubMenuItem("Image");
        // The image items share the insert handler. Their tags become the placeholders RefreshHtml
        // and btnImageSetup_Click look for, such as "[Image From Disk]" and "[Document
        // Thumbnail]".
        DXMenuItem imageFromDisk = new DXMenuItem("From disk", OnHtmlInsertIndexField_Click);
        imageFromDisk.Tag = "Image From Disk";
        insertImage.Items.Add(imageFromDisk);
        DXMenuItem documentThumbnail = new DXMenuItem("Document thumbnail", OnHtmlInsertIndexField_Click);
        documentThumbnail.Tag = "Document Thumbnail";
        insertImage.Items.Add(documentThumbnail);
        DXMenuItem documentThumbnailWidth = new DXMenuItem("Document thumbnail width", OnHtmlInsertIndexField_Click);
        documentThumbnailWidth.Tag = "Document Thumbnail Width";
        insertImage.Items.Add(documentThumbnailWidth);
        DXMenuItem documentThumbnailHeight = new DXMenuItem("Document thumbnail height", OnHtmlInsertIndexField_Click);
        documentThumbnailHeight.Tag = "Document Thumbnail Height";
        insertImage.Items.Add(documentThumbnailHeight);

        DXSubMenuItem insertItem = new DXSubMenuItem("Insert") {BeginGroup = true};
        insertItem.Items.Add(indexFieldValue);
        insertItem.Items.Add(insertImage);

        ((DXSubMenuItem)e.Menu).Items.Add(insertItem);
      }
    }

    private void OnHtmlInsertIndexField_Click(object sender, EventArgs e)
    {
      string item = (string) ((DXMenuItem) sender).Tag;
      // Same splice as OnTextInsertIndexField_Click; changing Text fires
      // txtMessageHtml_EditValueChanged, which refreshes the preview.
      txtMessageHtml.Text = txtMessageHtml.Text.Substring(0, txtMessageHtml.SelectionStart) + "[" + item + "]" + txtMessageHtml.Text.Substring(txtMessageHtml.SelectionStart + txtMessageHtml.SelectionLength);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // F1 is handled here and consumed; other keys go to the base class.
      if (Keys.F1 == keyData)
      {
        Help();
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

    /// <summary>
    /// F1, the title-bar help button and the Help button all open the same help page through
    /// Process.Start.
    /// </summary>
    private static void Help()
    {
      Process.Start("http://www.vendor.example/email/email-help");
    }

    private void chkImageFile_CheckedChanged(object sender, EventArgs e)
    {
      // The panel's controls are usable only while the box is checked.
      panelImageFileName.Enabled = chkImageFile.Checked;
    }

    private void btnImageSetup_Click(object sender, EventArgs e)
    {
      // The dialog is told which placeholders are present. Values are copied in and, on OK, copied
      // back before the preview is refreshed.
      HtmlImageSetupDialog dialog = new HtmlImageSetupDialog(txtMessageHtml.Text.Contains("[Document Thumbnail]"), txtMessageHtml.Text.Contains("[Image From Disk]"));
      dialog.ThumbnailPage = ThumbnailPage;
      dialog.ThumbnailSize = ThumbnailSize;
      dialog.ThumbnailBorder = ThumbnailBorder;
      dialog.ThumbnailBorderColor = ThumbnailBorderColor;
      dialog.ImageFileName = ImageFileName;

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

    private void chkFileFromDisk_CheckedChanged(object sender, EventArgs e)
    {
      panelFileFromDisk.Enabled = chkFileFromDisk.Checked;
    }

    private void btnDiskFileName_Click(object sender, EventArgs e)
    {
      // Offsets through panelFileFromDisk, tabAttachment and tab to place the shared file-name
      // menu on the disk-file row.
      Point location = btnFileName.Location;
      location.Offset(0, btnDiskFileName.Height);
      location.Offset(tab.Location);
      location.Offset(tabAttachment.Location);
      location.Offset(panelFileFromDisk.Location);

      // Points the shared menu at txtDiskFileName.
      m_EditingDiskFileName = true;
      popupMenuFileName.ShowPopup(PointToScreen(location));
    }

    private void txtDiskFileName_EditValueChanged(object sender, EventArgs e)
    {
      UpdateDiskSampleFileName();
    }

    private void UpdateDiskSampleFileName()
    {
      try
      {
        // Same preview scheme, for the disk file name.
        txtSampleDiskFileName.Text = EvaluateFileName.Instance.Evaluate(EvaluateFileName.Instance.Normalize(txtDiskFileName.Text), "Batch001", m_SetupStart, 12345, 456, DateTime.Now, m_IndexFieldValues, "Original File Name");
        txtDiskFileName.Properties.Appearance.ForeColor = txtSampleDiskFileName.Text.Contains("<") ? Color.Red : lstFileType.Properties.Appearance.ForeColor;
      }
      catch (Exception)
      {
        txtSampleDiskFileName.Text = String.Empty;
        txtDiskFileName.Properties.Appearance.ForeColor = Color.Red;
      }
    }

    private void chkExportFailed_CheckedChanged(object sender, EventArgs e)
    {
      panelExportFailed.Enabled = chkExportFailed.Checked;
    }

    private void btnConnectorSetup_Click(object sender, EventArgs e)
    {
      // Reading Connector first syncs its Guid with the combo. The setup result is written back
      // into this object's ConnectorSettings and ExporterSettings, which Save later copies into
      // the export settings.
      Connector connector = Connector;

      // create exporter list from stored exporter settings
      Guid connectorGuid = connector.Guid;
      IList<IExporter> exporters = Utilities.DeserializeExporters(connector.ExporterSettings);
      // create IReleaseScript2 object of selected Release Script
      IReleaseScript2 releaseScript = Utilities.DeserializeConnector(connectorGuid, connector.ConnectorSettings);
      // call releaseScript's Setup method
      releaseScript.Setup(exporters, m_Job, m_ReleaseData, m_LicenseData);
      // serialize updated releaseScript to the connector settings
      Utilities.SerializeConnector(releaseScript, ref connector.ConnectorSettings);
      // serialize exporter list to the corresponding exporter stream
      Utilities.SerializeExporters(exporters, connector.ExporterSettings);
    }

    private void btnSettings_Click(object sender, EventArgs e)
    {
      // The button sits directly on the form, so its location is already in client coordinates.
      Point location = btnSettings.Location;
      location.Offset(0, btnSettings.Height);
      popupMenuSettings.ShowPopup(PointToScreen(location));
    }

    private void popupMenuSettings_BeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Paste is enabled only when the clipboard holds data that FromClipboard turns into
      // EmailSettings.
      mnuPaste.Enabled = Utilities.FromClipboard(new EmailSettings()) != null;
    }

    private void mnuCopy_ItemClick(object sender, ItemClickEventArgs e)
    {
      EmailSettings settings = new EmailSettings();
      // Copy bundles the dialog state, via Save, with the serialized settings of the selected file
      // type.
      Save(settings.BaseSettings);
      using (MemoryStream stream = new MemoryStream())
      {
        ((FileType)lstFileType.SelectedItem).SerializeSettings(stream);
        settings.ImageConverterSettings =  stream.ToArray();
      }

      Utilities.ToClipboard(settings);
    }

    private void mnuPaste_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Null means the clipboard has no usable settings, and nothing changes.
      EmailSettings settings = (EmailSettings) Utilities.FromClipboard(new EmailSettings());
      if (settings != null)
      {
        // Display selects the pasted file type first, so the converter settings land on that type.
        Display(settings.BaseSettings);
        using (MemoryStream stream = new MemoryStream(settings.ImageConverterSettings))
          ((FileType) lstFileType.SelectedItem).DeserializeSettings(stream);
      }
    }

    private void lstFileType_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        // SelectedItem is null while no type is selected, for example during the FileType setter's
        // reset to -1. The resulting exception is swallowed and the button keeps its state.
        btnFileType.Enabled = ((FileType)lstFileType.SelectedItem).IsCustomizable;
      }
      catch (Exception)
      {
        // Ignored
      }
    }

    private void lstSsl_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The TLS version list is enabled only when SSL is not "No" (index 0).
      lblTlsVersions.Enabled = lstTlsVersions.Enabled = 0 != lstSsl.SelectedIndex;
    }

    private void btnGmailConnect_MouseDown(object sender, MouseEventArgs e)
    {
      // Shows the pressed image; mouse up restores it and starts the sign-in.
      btnGmailConnect.EditValue = Resources.GmailDown;
    }

    private void btnGmailConnect_MouseUp(object sender, MouseEventArgs e)
    {
      btnGmailConnect.EditValue = Resources.GmailEnabled;
      try
      {
        // forceLogin clears the user name so the sign-in window appears.
        GmailConnect(true);
      }
      catch (Exception exception)
      {
        SupraMessageBox.Show(exception, Text);
      }
    }

    /// <summary>
    /// Performs the Gmail login with the current user name.
    /// </summary>
    /// <param name="forceLogin">true: Username empty. Force the Login-Window to appear.</param>
    private void GmailConnect(bool forceLogin = false)
    {
      try
      {
        using (new WaitCursor(this))
        {
          // Saves into throwaway settings to get UserName, which reads the Gmail label when Gmail
          // is selected; errors from Save are wrapped as well.
          ExportSettings settings = new ExportSettings();
          Save(settings);
          if (forceLogin)
          {
            settings.UserName = "";
          }

          using (Imap imap = new Imap())
          {
            using (Smtp smtp = new Smtp())
            {
              string userName = GmailConnector.Login(settings.UserName, imap, smtp);
              txtGmailUserName.Text = userName;
            }
          }
        }
      }
      catch (Exception exception)
      {
        // The cause is kept as InnerException, so the caller's message can include it.
        throw new Exception("Unable to connect to Gmail.", exception);
      }
    }

    private void btnOfficeConnect_Click(object sender, EventArgs e)
    {
      try
      {
        // A fresh Smtp serves only this sign-in and is disposed afterwards; errors go to
        // SupraMessageBox.
        using (Smtp smtp = new Smtp())
          OfficeConnect(smtp, true);
      }
      catch (Exception exception)
      {
        SupraMessageBox.Show(exception, Text);
      }
    }

    private void OfficeConnect(Smtp smtp, bool forceLogin = false)
    {
      try
      {
        using (new WaitCursor(this))
        {
          ExportSettings settings = new ExportSettings();
          Save(settings);
          if (forceLogin)
          {
            settings.UserName = "";
          }

          // fetch access token
          m_OfficeConnection.Connect(string.Empty, false, 100, 30, forceLogin ? new OfficeUser() : OfficeUser.UserInfo(txtOfficeUserName.Text));
          // When Connect leaves Connected false, the method returns without signing in and without
          // an error.
          if (m_OfficeConnection.Connected)
          {
            OfficeUser.SaveUserInfo(m_OfficeConnection.User);
            // connect to server
            string accessToken = m_OfficeConnection.User.AccessToken;
            // Without an access token the login cannot proceed, so an empty one throws.
            if (string.IsNullOrEmpty(accessToken))
            {
              throw new Exception("Missing access token");
            }
            // get username
            string name = m_OfficeConnection.User.Name;
            // The account name and token build the OAuth initial response for the SMTP login, over
            // explicit SSL, on the Office 365 server.
            string initialResponse = OfficeConnector.PrepareInitialResponse(name, accessToken);
            // login
            smtp.Connect("outlook.office365.com", SslMode.Explicit);
            smtp.Login(initialResponse, SmtpAuthentication.OAuth20);
            txtOfficeUserName.Text = name;
          }
        }
      }
      catch (Exception exception)
      {
        // The message includes the cause text and keeps the original exception inside.
        throw new Exception(string.Format("Unable to connect to Office: {0}", exception.Message), exception);
      }
    }

    private void lstServerType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The three panels share one location; the selected type makes exactly one of them visible
      // and enabled.
      panelOffice.Visible = panelOffice.Enabled = 2 == ServerType;
      panelGmail.Visible = panelGmail.Enabled = 1 == ServerType;
      panelSmtp.Visible = panelSmtp.Enabled = 0 == ServerType;

      // The From row appears only for SMTP, because Gmail and Office send from the signed-in
      // account.
      foreach (var control in new Control [] { lblFrom, txtFrom, btnFrom, txtSampleFrom })
      {
        control.Visible = 0 == ServerType;
      }
    }
  }
}
