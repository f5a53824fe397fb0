namespace CB_Email.Dialog
{
  partial class SetupDialog
  {
    private System.ComponentModel.IContainer components;

    private DevExpress.Utils.ToolTipController toolTipController;
    private DevExpress.XtraBars.BarManager barManagerForPopupMenu;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.PopupMenu popupMenuFileName;
    private DevExpress.XtraBars.PopupMenu popupMenuSubject;
    private DevExpress.XtraBars.PopupMenu popupMenuFrom;
    private DevExpress.XtraBars.PopupMenu popupMenuFromName;
    private DevExpress.XtraEditors.SimpleButton btnOK;
    private DevExpress.XtraEditors.SimpleButton btnCancel;
    private DevExpress.XtraEditors.SimpleButton btnHelp;
    private DevExpress.XtraTab.XtraTabControl tab;
    private DevExpress.XtraTab.XtraTabPage tabSend;
    private DevExpress.XtraEditors.GroupControl grpEmail;
    private DevExpress.XtraEditors.LabelControl txtSampleFromName;
    private DevExpress.XtraEditors.LabelControl txtSampleFrom;
    private DevExpress.XtraEditors.SimpleButton btnFrom;
    private DevExpress.XtraEditors.SimpleButton btnDisplayName;
    private DevExpress.XtraEditors.LabelControl txtSampleSubject;
    private DevExpress.XtraEditors.SimpleButton btnSubject;
    private DevExpress.XtraEditors.TextEdit txtSubject;
    private DevExpress.XtraEditors.CheckEdit chkAllowNoTo;
    private DevExpress.XtraEditors.MemoEdit txtCc;
    private DevExpress.XtraEditors.SimpleButton btnCc;
    private DevExpress.XtraEditors.LabelControl lblCc;
    private DevExpress.XtraEditors.TextEdit txtTestTo;
    private DevExpress.XtraEditors.LabelControl lblTestTo;
    private DevExpress.XtraEditors.TextEdit txtDisplayName;
    private DevExpress.XtraEditors.LabelControl lblDisplayName;
    private DevExpress.XtraEditors.SimpleButton btnTest;
    private DevExpress.XtraEditors.TextEdit txtFrom;
    private DevExpress.XtraEditors.LabelControl lblFrom;
    private DevExpress.XtraEditors.LabelControl lblSubject;
    private DevExpress.XtraEditors.ComboBoxEdit lstTo;
    private DevExpress.XtraEditors.LabelControl lblTo;
    private DevExpress.XtraEditors.PictureEdit tipTo;
    private DevExpress.XtraEditors.PictureEdit tipAllowNoTo;
    private DevExpress.XtraEditors.GroupControl grpServer;
    private DevExpress.XtraEditors.LabelControl lblSsl;
    private DevExpress.XtraEditors.ComboBoxEdit lstSsl;
    private DevExpress.XtraEditors.LabelControl lblSeconds;
    private DevExpress.XtraEditors.TextEdit txtTimeOut;
    private DevExpress.XtraEditors.LabelControl lblTimeOut;
    private DevExpress.XtraEditors.TextEdit txtPort;
    private DevExpress.XtraEditors.LabelControl lblPort;
    private DevExpress.XtraEditors.TextEdit txtPassword;
    private DevExpress.XtraEditors.LabelControl lblPassword;
    private DevExpress.XtraEditors.TextEdit txtUserName;
    private DevExpress.XtraEditors.LabelControl lblUserName;
    private DevExpress.XtraEditors.TextEdit txtServerAddress;
    private DevExpress.XtraEditors.LabelControl lblServerAddress;
    private DevExpress.XtraTab.XtraTabPage tabMessage;
    private DevExpress.XtraEditors.SplitContainerControl splitTextHtml;
    private DevExpress.XtraEditors.GroupControl grpText;
    private DevExpress.XtraEditors.LabelControl lblMessageText;
    private DevExpress.XtraEditors.PictureEdit tipMessageText;
    private DevExpress.XtraEditors.MemoEdit txtMessageText;
    private DevExpress.XtraEditors.GroupControl grpHtml;
    private DevExpress.XtraEditors.SplitContainerControl splitMessagePreview;
    private DevExpress.XtraEditors.SimpleButton btnImageSetup;
    private DevExpress.XtraEditors.LabelControl lblMessageHtml;
    private DevExpress.XtraEditors.MemoEdit txtMessageHtml;
    private DevExpress.XtraEditors.PictureEdit tipMessageHtml;
    private DevExpress.XtraEditors.LabelControl lblHtmlMessage;
    private System.Windows.Forms.WebBrowser txtHtmlMessage;
    private DevExpress.XtraEditors.MemoEdit lblBorder;
    private DevExpress.XtraTab.XtraTabPage tabAttachment;
    private System.Windows.Forms.Panel panelFileFromDisk;
    private DevExpress.XtraEditors.ComboBoxEdit lstError;
    private DevExpress.XtraEditors.LabelControl lblError;
    private DevExpress.XtraEditors.TextEdit txtDiskFileName;
    private DevExpress.XtraEditors.LabelControl lblDiskFileName;
    private DevExpress.XtraEditors.SimpleButton btnDiskFileName;
    private DevExpress.XtraEditors.LabelControl txtSampleDiskFileName;
    private DevExpress.XtraEditors.CheckEdit chkFileFromDisk;
    private System.Windows.Forms.Panel panelImageFileName;
    private DevExpress.XtraEditors.TextEdit txtFileName;
    private DevExpress.XtraEditors.LabelControl lblFileName;
    private DevExpress.XtraEditors.ComboBoxEdit lstFileType;
    private DevExpress.XtraEditors.SimpleButton btnFileName;
    private DevExpress.XtraEditors.SimpleButton btnFileType;
    private DevExpress.XtraEditors.LabelControl lblFileType;
    private DevExpress.XtraEditors.LabelControl txtSampleFileName;
    private DevExpress.XtraEditors.CheckEdit chkImageFile;
    private DevExpress.XtraTab.XtraTabPage tabErrors;
    private System.Windows.Forms.Panel panelExportFailed;
    private DevExpress.XtraEditors.LabelControl lblInvalidErrorField;
    private DevExpress.XtraEditors.ComboBoxEdit lstInvalidErrorField;
    private DevExpress.XtraEditors.ComboBoxEdit lstConnector;
    private DevExpress.XtraEditors.LabelControl lblExport;
    private DevExpress.XtraEditors.SimpleButton btnConnectorSetup;
    private DevExpress.XtraEditors.CheckEdit chkExportFailed;
    private DevExpress.XtraEditors.SimpleButton btnActivate;
    private DevExpress.XtraEditors.CheckEdit chkReadReceipt;
    private DevExpress.XtraEditors.LabelControl lblSendDelayUnit;
    private DevExpress.XtraEditors.PictureEdit tipSendDelay;
    private DevExpress.XtraEditors.TextEdit txtSendDelay;
    private DevExpress.XtraEditors.LabelControl lblSendDelay;
    private DevExpress.XtraEditors.CheckEdit chkLog;
    private DevExpress.XtraEditors.LabelControl lblAuthentication;
    private DevExpress.XtraEditors.ComboBoxEdit lstAuthentication;
    private DevExpress.XtraEditors.SimpleButton btnSettings;
    private DevExpress.XtraBars.PopupMenu popupMenuSettings;
    private DevExpress.XtraBars.BarButtonItem mnuCopy;
    private DevExpress.XtraBars.BarButtonItem mnuPaste;
    private DevExpress.XtraEditors.CheckEdit chkNoChunk;
    private DevExpress.XtraEditors.LabelControl lblTlsVersions;
    private DevExpress.XtraEditors.CheckedComboBoxEdit lstTlsVersions;
    private System.Windows.Forms.Panel panelGmail;
    private DevExpress.XtraEditors.PictureEdit btnGmailConnect;
    private System.Windows.Forms.Panel panelOffice;
    private DevExpress.XtraEditors.ComboBoxEdit lstServerType;
    private DevExpress.XtraEditors.LabelControl lblServerType;
    private System.Windows.Forms.Panel panelSmtp;
    private DevExpress.XtraEditors.CheckEdit chkKeepOutgoing;
    private DevExpress.XtraEditors.LabelControl txtGmailUserName;
    private DevExpress.XtraEditors.SimpleButton btnOfficeConnect;
    private DevExpress.XtraEditors.LabelControl txtOfficeUserName;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
      DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem6 = new DevExpress.Utils.ToolTipItem();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupDialog));
      DevExpress.Utils.SuperToolTip superToolTip9 = new DevExpress.Utils.SuperToolTip();
      DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
      this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
      this.barManagerForPopupMenu = new DevExpress.XtraBars.BarManager(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.mnuCopy = new DevExpress.XtraBars.BarButtonItem();
      this.mnuPaste = new DevExpress.XtraBars.BarButtonItem();
      this.popupMenuFileName = new DevExpress.XtraBars.PopupMenu(this.components);
      this.popupMenuSubject = new DevExpress.XtraBars.PopupMenu(this.components);
      this.popupMenuFrom = new DevExpress.XtraBars.PopupMenu(this.components);
      this.popupMenuFromName = new DevExpress.XtraBars.PopupMenu(this.components);
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.btnActivate = new DevExpress.XtraEditors.SimpleButton();
      this.btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.tabErrors = new DevExpress.XtraTab.XtraTabPage();
      this.panelExportFailed = new System.Windows.Forms.Panel();
      this.lblInvalidErrorField = new DevExpress.XtraEditors.LabelControl();
      this.lstInvalidErrorField = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lstConnector = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblExport = new DevExpress.XtraEditors.LabelControl();
      this.btnConnectorSetup = new DevExpress.XtraEditors.SimpleButton();
      this.chkExportFailed = new DevExpress.XtraEditors.CheckEdit();
      this.tabAttachment = new DevExpress.XtraTab.XtraTabPage();
      this.panelFileFromDisk = new System.Windows.Forms.Panel();
      this.lstError = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblError = new DevExpress.XtraEditors.LabelControl();
      this.txtDiskFileName = new DevExpress.XtraEditors.TextEdit();
      this.lblDiskFileName = new DevExpress.XtraEditors.LabelControl();
      this.btnDiskFileName = new DevExpress.XtraEditors.SimpleButton();
      this.txtSampleDiskFileName = new DevExpress.XtraEditors.LabelControl();
      this.chkFileFromDisk = new DevExpress.XtraEditors.CheckEdit();
      this.panelImageFileName = new System.Windows.Forms.Panel();
      this.txtFileName = new DevExpress.XtraEditors.TextEdit();
      this.lblFileName = new DevExpress.XtraEditors.LabelControl();
      this.lstFileType = new DevExpress.XtraEditors.ComboBoxEdit();
      this.btnFileName = new DevExpress.XtraEditors.SimpleButton();
      this.btnFileType = new DevExpress.XtraEditors.SimpleButton();
      this.lblFileType = new DevExpress.XtraEditors.LabelControl();
      this.txtSampleFileName = new DevExpress.XtraEditors.LabelControl();
      this.chkImageFile = new DevExpress.XtraEditors.CheckEdit();
      this.tabMessage = new DevExpress.XtraTab.XtraTabPage();
      this.splitTextHtml = new DevExpress.XtraEditors.SplitContainerControl();
      this.grpText = new DevExpress.XtraEditors.GroupControl();
      this.lblMessageText = new DevExpress.XtraEditors.LabelControl();
      this.tipMessageText = new DevExpress.XtraEditors.PictureEdit();
      this.txtMessageText = new DevExpress.XtraEditors.MemoEdit();
      this.grpHtml = new DevExpress.XtraEditors.GroupControl();
      this.splitMessagePreview = new DevExpress.XtraEditors.SplitContainerControl();
      this.btnImageSetup = new DevExpress.XtraEditors.SimpleButton();
      this.lblMessageHtml = new DevExpress.XtraEditors.LabelControl();
      this.txtMessageHtml = new DevExpress.XtraEditors.MemoEdit();
      this.tipMessageHtml = new DevExpress.XtraEditors.PictureEdit();
      this.lblHtmlMessage = new DevExpress.XtraEditors.LabelControl();
      this.txtHtmlMessage = new System.Windows.Forms.WebBrowser();
      this.lblBorder = new DevExpress.XtraEditors.MemoEdit();
      this.tabSend = new DevExpress.XtraTab.XtraTabPage();
      this.grpEmail = new DevExpress.XtraEditors.GroupControl();
      this.lblSendDelayUnit = new DevExpress.XtraEditors.LabelControl();
      this.tipSendDelay = new DevExpress.XtraEditors.PictureEdit();
      this.txtSendDelay = new DevExpress.XtraEditors.TextEdit();
      this.lblSendDelay = new DevExpress.XtraEditors.LabelControl();
      this.chkReadReceipt = new DevExpress.XtraEditors.CheckEdit();
      this.txtSampleFromName = new DevExpress.XtraEditors.LabelControl();
      this.txtSampleFrom = new DevExpress.XtraEditors.LabelControl();
      this.btnFrom = new DevExpress.XtraEditors.SimpleButton();
      this.btnDisplayName = new DevExpress.XtraEditors.SimpleButton();
      this.txtSampleSubject = new DevExpress.XtraEditors.LabelControl();
      this.btnSubject = new DevExpress.XtraEditors.SimpleButton();
      this.txtSubject = new DevExpress.XtraEditors.TextEdit();
      this.chkAllowNoTo = new DevExpress.XtraEditors.CheckEdit();
      this.txtCc = new DevExpress.XtraEditors.MemoEdit();
      this.btnCc = new DevExpress.XtraEditors.SimpleButton();
      this.lblCc = new DevExpress.XtraEditors.LabelControl();
      this.txtTestTo = new DevExpress.XtraEditors.TextEdit();
      this.lblTestTo = new DevExpress.XtraEditors.LabelControl();
      this.txtDisplayName = new DevExpress.XtraEditors.TextEdit();
      this.lblDisplayName = new DevExpress.XtraEditors.LabelControl();
      this.btnTest = new DevExpress.XtraEditors.SimpleButton();
      this.txtFrom = new DevExpress.XtraEditors.TextEdit();
      this.lblFrom = new DevExpress.XtraEditors.LabelControl();
      this.lblSubject = new DevExpress.XtraEditors.LabelControl();
      this.lstTo = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblTo = new DevExpress.XtraEditors.LabelControl();
      this.tipTo = new DevExpress.XtraEditors.PictureEdit();
      this.tipAllowNoTo = new DevExpress.XtraEditors.PictureEdit();
      this.grpServer = new DevExpress.XtraEditors.GroupControl();
      this.panelOffice = new System.Windows.Forms.Panel();
      this.txtOfficeUserName = new DevExpress.XtraEditors.LabelControl();
      this.btnOfficeConnect = new DevExpress.XtraEditors.SimpleButton();
      this.panelGmail = new System.Windows.Forms.Panel();
      this.chkKeepOutgoing = new DevExpress.XtraEditors.CheckEdit();
      this.txtGmailUserName = new DevExpress.XtraEditors.LabelControl();
      this.btnGmailConnect = new DevExpress.XtraEditors.PictureEdit();
      this.lstServerType = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblServerType = new DevExpress.XtraEditors.LabelControl();
      this.chkNoChunk = new DevExpress.XtraEditors.CheckEdit();
      this.chkLog = new DevExpress.XtraEditors.CheckEdit();
      this.lblSeconds = new DevExpress.XtraEditors.LabelControl();
      this.txtTimeOut = new DevExpress.XtraEditors.TextEdit();
      this.lblTimeOut = new DevExpress.XtraEditors.LabelControl();
      this.panelSmtp = new System.Windows.Forms.Panel();
      this.lblServerAddress = new DevExpress.XtraEditors.LabelControl();
      this.txtServerAddress = new DevExpress.XtraEditors.TextEdit();
      this.lblTlsVersions = new DevExpress.XtraEditors.LabelControl();
      this.lblUserName = new DevExpress.XtraEditors.LabelControl();
      this.lstTlsVersions = new DevExpress.XtraEditors.CheckedComboBoxEdit();
      this.txtUserName = new DevExpress.XtraEditors.TextEdit();
      this.lblPassword = new DevExpress.XtraEditors.LabelControl();
      this.lblAuthentication = new DevExpress.XtraEditors.LabelControl();
      this.txtPassword = new DevExpress.XtraEditors.TextEdit();
      this.lstAuthentication = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lblPort = new DevExpress.XtraEditors.LabelControl();
      this.txtPort = new DevExpress.XtraEditors.TextEdit();
      this.lblSsl = new DevExpress.XtraEditors.LabelControl();
      this.lstSsl = new DevExpress.XtraEditors.ComboBoxEdit();
      this.tab = new DevExpress.XtraTab.XtraTabControl();
      this.btnHelp = new DevExpress.XtraEditors.SimpleButton();
      this.btnSettings = new DevExpress.XtraEditors.SimpleButton();
      this.popupMenuSettings = new DevExpress.XtraBars.PopupMenu(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.barManagerForPopupMenu)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFileName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuSubject)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFrom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFromName)).BeginInit();
      this.tabErrors.SuspendLayout();
      this.panelExportFailed.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstInvalidErrorField.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstConnector.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkExportFailed.Properties)).BeginInit();
      this.tabAttachment.SuspendLayout();
      this.panelFileFromDisk.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstError.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtDiskFileName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkFileFromDisk.Properties)).BeginInit();
      this.panelImageFileName.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtFileName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstFileType.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkImageFile.Properties)).BeginInit();
      this.tabMessage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitTextHtml)).BeginInit();
      this.splitTextHtml.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grpText)).BeginInit();
      this.grpText.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tipMessageText.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtMessageText.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpHtml)).BeginInit();
      this.grpHtml.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitMessagePreview)).BeginInit();
      this.splitMessagePreview.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtMessageHtml.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipMessageHtml.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblBorder.Properties)).BeginInit();
      this.tabSend.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grpEmail)).BeginInit();
      this.grpEmail.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tipSendDelay.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSendDelay.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkReadReceipt.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSubject.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAllowNoTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtCc.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtTestTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtDisplayName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtFrom.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipAllowNoTo.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpServer)).BeginInit();
      this.grpServer.SuspendLayout();
      this.panelOffice.SuspendLayout();
      this.panelGmail.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.chkKeepOutgoing.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnGmailConnect.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstServerType.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkNoChunk.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkLog.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtTimeOut.Properties)).BeginInit();
      this.panelSmtp.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtServerAddress.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTlsVersions.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtUserName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstAuthentication.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtPort.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstSsl.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tab)).BeginInit();
      this.tab.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuSettings)).BeginInit();
      this.SuspendLayout();
      // 
      // toolTipController
      // 
      this.toolTipController.AutoPopDelay = 30000;
      // 
      // barManagerForPopupMenu
      // 
      this.barManagerForPopupMenu.DockControls.Add(this.barDockControlTop);
      this.barManagerForPopupMenu.DockControls.Add(this.barDockControlBottom);
      this.barManagerForPopupMenu.DockControls.Add(this.barDockControlLeft);
      this.barManagerForPopupMenu.DockControls.Add(this.barDockControlRight);
      this.barManagerForPopupMenu.Form = this;
      this.barManagerForPopupMenu.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.mnuCopy,
            this.mnuPaste});
      this.barManagerForPopupMenu.MaxItemId = 2;
      // 
      // mnuCopy
      // 
      this.mnuCopy.Caption = "Copy";
      this.mnuCopy.Id = 0;
      this.mnuCopy.Name = "mnuCopy";
      this.mnuCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuCopy_ItemClick);
      // 
      // mnuPaste
      // 
      this.mnuPaste.Caption = "Paste";
      this.mnuPaste.Id = 1;
      this.mnuPaste.Name = "mnuPaste";
      this.mnuPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.mnuPaste_ItemClick);
      // 
      // popupMenuFileName
      // 
      this.popupMenuFileName.Manager = this.barManagerForPopupMenu;
      this.popupMenuFileName.Name = "popupMenuFileName";
      // 
      // popupMenuSubject
      // 
      this.popupMenuSubject.Manager = this.barManagerForPopupMenu;
      this.popupMenuSubject.Name = "popupMenuSubject";
      // 
      // popupMenuFrom
      // 
      this.popupMenuFrom.Manager = this.barManagerForPopupMenu;
      this.popupMenuFrom.Name = "popupMenuFrom";
      // 
      // popupMenuFromName
      // 
      this.popupMenuFromName.Manager = this.barManagerForPopupMenu;
      this.popupMenuFromName.Name = "popupMenuFromName";
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(597, 527);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "Cancel";
      // 
      // btnActivate
      // 
      this.btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnActivate.Enabled = false;
      this.btnActivate.Location = new System.Drawing.Point(322, 527);
      this.btnActivate.Name = "btnActivate";
      this.btnActivate.Size = new System.Drawing.Size(107, 23);
      this.btnActivate.TabIndex = 2;
      this.btnActivate.Text = "Acti&vate...";
      this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Location = new System.Drawing.Point(516, 527);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 4;
      this.btnOK.Text = "OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // tabErrors
      // 
      this.tabErrors.Controls.Add(this.panelExportFailed);
      this.tabErrors.Controls.Add(this.chkExportFailed);
      this.tabErrors.Name = "tabErrors";
      this.tabErrors.Size = new System.Drawing.Size(666, 478);
      this.tabErrors.Text = "Errors";
      // 
      // panelExportFailed
      // 
      this.panelExportFailed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelExportFailed.Controls.Add(this.lblInvalidErrorField);
      this.panelExportFailed.Controls.Add(this.lstInvalidErrorField);
      this.panelExportFailed.Controls.Add(this.lstConnector);
      this.panelExportFailed.Controls.Add(this.lblExport);
      this.panelExportFailed.Controls.Add(this.btnConnectorSetup);
      this.panelExportFailed.Enabled = false;
      this.panelExportFailed.Location = new System.Drawing.Point(0, 25);
      this.panelExportFailed.Name = "panelExportFailed";
      this.panelExportFailed.Size = new System.Drawing.Size(666, 52);
      this.panelExportFailed.TabIndex = 1;
      // 
      // lblInvalidErrorField
      // 
      this.lblInvalidErrorField.Location = new System.Drawing.Point(42, 8);
      this.lblInvalidErrorField.Name = "lblInvalidErrorField";
      this.lblInvalidErrorField.Size = new System.Drawing.Size(163, 13);
      this.lblInvalidErrorField.TabIndex = 0;
      this.lblInvalidErrorField.Text = "Save error message in index &field:";
      // 
      // lstInvalidErrorField
      // 
      this.lstInvalidErrorField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lstInvalidErrorField.Location = new System.Drawing.Point(231, 5);
      this.lstInvalidErrorField.Name = "lstInvalidErrorField";
      this.lstInvalidErrorField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstInvalidErrorField.Properties.DropDownRows = 15;
      this.lstInvalidErrorField.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstInvalidErrorField.Size = new System.Drawing.Size(349, 20);
      this.lstInvalidErrorField.TabIndex = 1;
      // 
      // lstConnector
      // 
      this.lstConnector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lstConnector.Location = new System.Drawing.Point(231, 28);
      this.lstConnector.Name = "lstConnector";
      this.lstConnector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstConnector.Properties.DropDownRows = 15;
      this.lstConnector.Properties.Sorted = true;
      this.lstConnector.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstConnector.Size = new System.Drawing.Size(349, 20);
      this.lstConnector.TabIndex = 3;
      // 
      // lblExport
      // 
      this.lblExport.Location = new System.Drawing.Point(42, 31);
      this.lblExport.Name = "lblExport";
      this.lblExport.Size = new System.Drawing.Size(36, 13);
      this.lblExport.TabIndex = 2;
      this.lblExport.Text = "Exp&ort:";
      // 
      // btnConnectorSetup
      // 
      this.btnConnectorSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnConnectorSetup.Location = new System.Drawing.Point(586, 27);
      this.btnConnectorSetup.Name = "btnConnectorSetup";
      this.btnConnectorSetup.Size = new System.Drawing.Size(75, 23);
      this.btnConnectorSetup.TabIndex = 4;
      this.btnConnectorSetup.Text = "S&etup...";
      this.btnConnectorSetup.Click += new System.EventHandler(this.btnConnectorSetup_Click);
      // 
      // chkExportFailed
      // 
      this.chkExportFailed.Location = new System.Drawing.Point(3, 3);
      this.chkExportFailed.Name = "chkExportFailed";
      this.chkExportFailed.Properties.Caption = "E&xport failed emails to separate destination";
      this.chkExportFailed.Size = new System.Drawing.Size(285, 19);
      this.chkExportFailed.TabIndex = 0;
      this.chkExportFailed.CheckedChanged += new System.EventHandler(this.chkExportFailed_CheckedChanged);
      // 
      // tabAttachment
      // 
      this.tabAttachment.Controls.Add(this.panelFileFromDisk);
      this.tabAttachment.Controls.Add(this.chkFileFromDisk);
      this.tabAttachment.Controls.Add(this.panelImageFileName);
      this.tabAttachment.Controls.Add(this.chkImageFile);
      this.tabAttachment.Name = "tabAttachment";
      this.tabAttachment.Size = new System.Drawing.Size(666, 478);
      this.tabAttachment.Text = "&Attachment (document)";
      // 
      // panelFileFromDisk
      // 
      this.panelFileFromDisk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelFileFromDisk.Controls.Add(this.lstError);
      this.panelFileFromDisk.Controls.Add(this.lblError);
      this.panelFileFromDisk.Controls.Add(this.txtDiskFileName);
      this.panelFileFromDisk.Controls.Add(this.lblDiskFileName);
      this.panelFileFromDisk.Controls.Add(this.btnDiskFileName);
      this.panelFileFromDisk.Controls.Add(this.txtSampleDiskFileName);
      this.panelFileFromDisk.Enabled = false;
      this.panelFileFromDisk.Location = new System.Drawing.Point(0, 127);
      this.panelFileFromDisk.Name = "panelFileFromDisk";
      this.panelFileFromDisk.Size = new System.Drawing.Size(666, 72);
      this.panelFileFromDisk.TabIndex = 3;
      // 
      // lstError
      // 
      this.lstError.Location = new System.Drawing.Point(183, 47);
      this.lstError.Name = "lstError";
      this.lstError.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstError.Properties.DropDownRows = 15;
      this.lstError.Properties.Items.AddRange(new object[] {
            "Continue",
            "Abort export"});
      this.lstError.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstError.Size = new System.Drawing.Size(150, 20);
      this.lstError.TabIndex = 7;
      // 
      // lblError
      // 
      this.lblError.Location = new System.Drawing.Point(42, 50);
      this.lblError.Name = "lblError";
      this.lblError.Size = new System.Drawing.Size(120, 13);
      this.lblError.TabIndex = 6;
      this.lblError.Text = "When file does not exist:";
      // 
      // txtDiskFileName
      // 
      this.txtDiskFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtDiskFileName.EditValue = "";
      this.txtDiskFileName.Location = new System.Drawing.Point(123, 5);
      this.txtDiskFileName.Name = "txtDiskFileName";
      this.txtDiskFileName.Size = new System.Drawing.Size(457, 20);
      this.txtDiskFileName.TabIndex = 1;
      this.txtDiskFileName.EditValueChanged += new System.EventHandler(this.txtDiskFileName_EditValueChanged);
      // 
      // lblDiskFileName
      // 
      this.lblDiskFileName.Location = new System.Drawing.Point(42, 8);
      this.lblDiskFileName.Name = "lblDiskFileName";
      this.lblDiskFileName.Size = new System.Drawing.Size(49, 13);
      this.lblDiskFileName.TabIndex = 0;
      this.lblDiskFileName.Text = "&File name:";
      // 
      // btnDiskFileName
      // 
      this.btnDiskFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDiskFileName.Location = new System.Drawing.Point(586, 4);
      this.btnDiskFileName.Name = "btnDiskFileName";
      this.btnDiskFileName.Size = new System.Drawing.Size(75, 23);
      this.btnDiskFileName.TabIndex = 2;
      this.btnDiskFileName.Text = "Setup...";
      this.btnDiskFileName.Click += new System.EventHandler(this.btnDiskFileName_Click);
      // 
      // txtSampleDiskFileName
      // 
      this.txtSampleDiskFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSampleDiskFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtSampleDiskFileName.Location = new System.Drawing.Point(126, 27);
      this.txtSampleDiskFileName.Name = "txtSampleDiskFileName";
      this.txtSampleDiskFileName.Size = new System.Drawing.Size(535, 15);
      this.txtSampleDiskFileName.TabIndex = 3;
      // 
      // chkFileFromDisk
      // 
      this.chkFileFromDisk.Location = new System.Drawing.Point(3, 105);
      this.chkFileFromDisk.Name = "chkFileFromDisk";
      this.chkFileFromDisk.Properties.Caption = "Attach file(s) from disk";
      this.chkFileFromDisk.Size = new System.Drawing.Size(165, 19);
      this.chkFileFromDisk.TabIndex = 2;
      this.chkFileFromDisk.CheckedChanged += new System.EventHandler(this.chkFileFromDisk_CheckedChanged);
      // 
      // panelImageFileName
      // 
      this.panelImageFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelImageFileName.Controls.Add(this.txtFileName);
      this.panelImageFileName.Controls.Add(this.lblFileName);
      this.panelImageFileName.Controls.Add(this.lstFileType);
      this.panelImageFileName.Controls.Add(this.btnFileName);
      this.panelImageFileName.Controls.Add(this.btnFileType);
      this.panelImageFileName.Controls.Add(this.lblFileType);
      this.panelImageFileName.Controls.Add(this.txtSampleFileName);
      this.panelImageFileName.Enabled = false;
      this.panelImageFileName.Location = new System.Drawing.Point(0, 25);
      this.panelImageFileName.Name = "panelImageFileName";
      this.panelImageFileName.Size = new System.Drawing.Size(666, 72);
      this.panelImageFileName.TabIndex = 1;
      // 
      // txtFileName
      // 
      this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtFileName.EditValue = "";
      this.txtFileName.Location = new System.Drawing.Point(123, 5);
      this.txtFileName.Name = "txtFileName";
      this.txtFileName.Size = new System.Drawing.Size(457, 20);
      this.txtFileName.TabIndex = 1;
      this.txtFileName.EditValueChanged += new System.EventHandler(this.txtFileName_EditValueChanged);
      // 
      // lblFileName
      // 
      this.lblFileName.Location = new System.Drawing.Point(42, 8);
      this.lblFileName.Name = "lblFileName";
      this.lblFileName.Size = new System.Drawing.Size(31, 13);
      this.lblFileName.TabIndex = 0;
      this.lblFileName.Text = "&Name:";
      // 
      // lstFileType
      // 
      this.lstFileType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lstFileType.Location = new System.Drawing.Point(123, 47);
      this.lstFileType.Name = "lstFileType";
      this.lstFileType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstFileType.Properties.DropDownRows = 15;
      this.lstFileType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstFileType.Size = new System.Drawing.Size(457, 20);
      this.lstFileType.TabIndex = 5;
      this.lstFileType.SelectedIndexChanged += new System.EventHandler(this.lstFileType_SelectedIndexChanged);
      // 
      // btnFileName
      // 
      this.btnFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnFileName.Location = new System.Drawing.Point(586, 4);
      this.btnFileName.Name = "btnFileName";
      this.btnFileName.Size = new System.Drawing.Size(75, 23);
      this.btnFileName.TabIndex = 2;
      this.btnFileName.Text = "S&etup...";
      this.btnFileName.Click += new System.EventHandler(this.btnFileName_Click);
      // 
      // btnFileType
      // 
      this.btnFileType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnFileType.Location = new System.Drawing.Point(586, 46);
      this.btnFileType.Name = "btnFileType";
      this.btnFileType.Size = new System.Drawing.Size(75, 23);
      this.btnFileType.TabIndex = 6;
      this.btnFileType.Text = "Set&up...";
      this.btnFileType.Click += new System.EventHandler(this.btnFileType_Click);
      // 
      // lblFileType
      // 
      this.lblFileType.Location = new System.Drawing.Point(42, 50);
      this.lblFileType.Name = "lblFileType";
      this.lblFileType.Size = new System.Drawing.Size(28, 13);
      this.lblFileType.TabIndex = 4;
      this.lblFileType.Text = "&Type:";
      // 
      // txtSampleFileName
      // 
      this.txtSampleFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSampleFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtSampleFileName.Location = new System.Drawing.Point(126, 27);
      this.txtSampleFileName.Name = "txtSampleFileName";
      this.txtSampleFileName.Size = new System.Drawing.Size(535, 15);
      this.txtSampleFileName.TabIndex = 3;
      // 
      // chkImageFile
      // 
      this.chkImageFile.Location = new System.Drawing.Point(3, 3);
      this.chkImageFile.Name = "chkImageFile";
      this.chkImageFile.Properties.Caption = "Attach image file";
      this.chkImageFile.Size = new System.Drawing.Size(165, 19);
      this.chkImageFile.TabIndex = 0;
      this.chkImageFile.CheckedChanged += new System.EventHandler(this.chkImageFile_CheckedChanged);
      // 
      // tabMessage
      // 
      this.tabMessage.Controls.Add(this.splitTextHtml);
      this.tabMessage.Name = "tabMessage";
      this.tabMessage.Size = new System.Drawing.Size(666, 478);
      this.tabMessage.Text = "&Message";
      // 
      // splitTextHtml
      // 
      this.splitTextHtml.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitTextHtml.Horizontal = false;
      this.splitTextHtml.Location = new System.Drawing.Point(0, 0);
      this.splitTextHtml.Name = "splitTextHtml";
      this.splitTextHtml.Panel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.splitTextHtml.Panel1.Controls.Add(this.grpText);
      this.splitTextHtml.Panel1.Text = "Panel1";
      this.splitTextHtml.Panel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.splitTextHtml.Panel2.Controls.Add(this.grpHtml);
      this.splitTextHtml.Panel2.Text = "Panel2";
      this.splitTextHtml.Size = new System.Drawing.Size(666, 458);
      this.splitTextHtml.SplitterPosition = 156;
      this.splitTextHtml.TabIndex = 0;
      this.splitTextHtml.Text = "splitContainerControl1";
      // 
      // grpText
      // 
      this.grpText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.grpText.Controls.Add(this.lblMessageText);
      this.grpText.Controls.Add(this.tipMessageText);
      this.grpText.Controls.Add(this.txtMessageText);
      this.grpText.Location = new System.Drawing.Point(3, 3);
      this.grpText.Name = "grpText";
      this.grpText.Size = new System.Drawing.Size(660, 150);
      this.grpText.TabIndex = 0;
      this.grpText.Text = "Text";
      // 
      // lblMessageText
      // 
      this.lblMessageText.Location = new System.Drawing.Point(9, 27);
      this.lblMessageText.Name = "lblMessageText";
      this.lblMessageText.Size = new System.Drawing.Size(46, 13);
      this.lblMessageText.TabIndex = 0;
      this.lblMessageText.Text = "M&essage:";
      // 
      // tipMessageText
      // 
      this.tipMessageText.EditValue = global::CB_Email_3._3.Properties.Resources.Info;
      this.tipMessageText.Location = new System.Drawing.Point(94, 23);
      this.tipMessageText.Name = "tipMessageText";
      this.tipMessageText.Properties.AllowFocused = false;
      this.tipMessageText.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.tipMessageText.Properties.Appearance.Options.UseBackColor = true;
      this.tipMessageText.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.tipMessageText.Size = new System.Drawing.Size(24, 24);
      toolTipItem1.Text = "You may insert a reference to an index field either by manually typing it or by " +
          "means of the right-click menu. Such a reference consists of the index field name" +
          " between square brackets, e.g. [Name].";
      superToolTip2.Items.Add(toolTipItem1);
      this.tipMessageText.SuperTip = superToolTip2;
      this.tipMessageText.TabIndex = 1;
      this.tipMessageText.ToolTipController = this.toolTipController;
      // 
      // txtMessageText
      // 
      this.txtMessageText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtMessageText.Location = new System.Drawing.Point(120, 24);
      this.txtMessageText.Name = "txtMessageText";
      this.txtMessageText.Properties.BeforeShowMenu += new DevExpress.XtraEditors.Controls.BeforeShowMenuEventHandler(this.txtMessageText_Properties_BeforeShowMenu);
      this.txtMessageText.Size = new System.Drawing.Size(422, 121);
      this.txtMessageText.TabIndex = 2;
      // 
      // grpHtml
      // 
      this.grpHtml.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.grpHtml.Controls.Add(this.splitMessagePreview);
      this.grpHtml.Location = new System.Drawing.Point(3, 3);
      this.grpHtml.Name = "grpHtml";
      this.grpHtml.Size = new System.Drawing.Size(660, 290);
      this.grpHtml.TabIndex = 0;
      this.grpHtml.Text = "Html";
      // 
      // splitMessagePreview
      // 
      this.splitMessagePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitMessagePreview.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.None;
      this.splitMessagePreview.Horizontal = false;
      this.splitMessagePreview.Location = new System.Drawing.Point(5, 23);
      this.splitMessagePreview.Name = "splitMessagePreview";
      this.splitMessagePreview.Panel1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.splitMessagePreview.Panel1.Controls.Add(this.btnImageSetup);
      this.splitMessagePreview.Panel1.Controls.Add(this.lblMessageHtml);
      this.splitMessagePreview.Panel1.Controls.Add(this.txtMessageHtml);
      this.splitMessagePreview.Panel1.Controls.Add(this.tipMessageHtml);
      this.splitMessagePreview.Panel1.Text = "Panel1";
      this.splitMessagePreview.Panel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.splitMessagePreview.Panel2.Controls.Add(this.lblHtmlMessage);
      this.splitMessagePreview.Panel2.Controls.Add(this.txtHtmlMessage);
      this.splitMessagePreview.Panel2.Controls.Add(this.lblBorder);
      this.splitMessagePreview.Panel2.Text = "Panel2";
      this.splitMessagePreview.Size = new System.Drawing.Size(650, 262);
      this.splitMessagePreview.SplitterPosition = 128;
      this.splitMessagePreview.TabIndex = 0;
      this.splitMessagePreview.Text = "splitContainerControl1";
      // 
      // btnImageSetup
      // 
      this.btnImageSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnImageSetup.Enabled = false;
      this.btnImageSetup.Location = new System.Drawing.Point(543, 0);
      this.btnImageSetup.Name = "btnImageSetup";
      this.btnImageSetup.Size = new System.Drawing.Size(107, 23);
      this.btnImageSetup.TabIndex = 3;
      this.btnImageSetup.Text = "&Image setup...";
      this.btnImageSetup.Click += new System.EventHandler(this.btnImageSetup_Click);
      // 
      // lblMessageHtml
      // 
      this.lblMessageHtml.Location = new System.Drawing.Point(4, 4);
      this.lblMessageHtml.Name = "lblMessageHtml";
      this.lblMessageHtml.Size = new System.Drawing.Size(46, 13);
      this.lblMessageHtml.TabIndex = 0;
      this.lblMessageHtml.Text = "Messa&ge:";
      // 
      // txtMessageHtml
      // 
      this.txtMessageHtml.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtMessageHtml.Location = new System.Drawing.Point(115, 1);
      this.txtMessageHtml.Name = "txtMessageHtml";
      this.txtMessageHtml.Properties.BeforeShowMenu += new DevExpress.XtraEditors.Controls.BeforeShowMenuEventHandler(this.txtMessageHtml_Properties_BeforeShowMenu);
      this.txtMessageHtml.Size = new System.Drawing.Size(422, 125);
      this.txtMessageHtml.TabIndex = 2;
      this.txtMessageHtml.EditValueChanged += new System.EventHandler(this.txtMessageHtml_EditValueChanged);
      // 
      // tipMessageHtml
      // 
      this.tipMessageHtml.EditValue = global::CB_Email_3._3.Properties.Resources.Info;
      this.tipMessageHtml.Location = new System.Drawing.Point(89, 0);
      this.tipMessageHtml.Name = "tipMessageHtml";
      this.tipMessageHtml.Properties.AllowFocused = false;
      this.tipMessageHtml.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.tipMessageHtml.Properties.Appearance.Options.UseBackColor = true;
      this.tipMessageHtml.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.tipMessageHtml.Size = new System.Drawing.Size(24, 24);
      toolTipItem2.Text = resources.GetString("toolTipItem7.Text");
      superToolTip3.Items.Add(toolTipItem2);
      this.tipMessageHtml.SuperTip = superToolTip3;
      this.tipMessageHtml.TabIndex = 1;
      this.tipMessageHtml.ToolTipController = this.toolTipController;
      // 
      // lblHtmlMessage
      // 
      this.lblHtmlMessage.Location = new System.Drawing.Point(4, 5);
      this.lblHtmlMessage.Name = "lblHtmlMessage";
      this.lblHtmlMessage.Size = new System.Drawing.Size(42, 13);
      this.lblHtmlMessage.TabIndex = 0;
      this.lblHtmlMessage.Text = "Preview:";
      // 
      // txtHtmlMessage
      // 
      this.txtHtmlMessage.AllowWebBrowserDrop = false;
      this.txtHtmlMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtHtmlMessage.Location = new System.Drawing.Point(170, 44);
      this.txtHtmlMessage.MinimumSize = new System.Drawing.Size(20, 20);
      this.txtHtmlMessage.Name = "txtHtmlMessage";
      this.txtHtmlMessage.Size = new System.Drawing.Size(323, 31);
      this.txtHtmlMessage.TabIndex = 2;
      this.txtHtmlMessage.TabStop = false;
      // 
      // lblBorder
      // 
      this.lblBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lblBorder.Enabled = false;
      this.lblBorder.Location = new System.Drawing.Point(115, 2);
      this.lblBorder.Name = "lblBorder";
      this.lblBorder.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
      this.lblBorder.Size = new System.Drawing.Size(422, 126);
      this.lblBorder.TabIndex = 1;
      this.lblBorder.TabStop = false;
      // 
      // tabSend
      // 
      this.tabSend.Controls.Add(this.grpEmail);
      this.tabSend.Controls.Add(this.grpServer);
      this.tabSend.Name = "tabSend";
      this.tabSend.Size = new System.Drawing.Size(666, 478);
      this.tabSend.Text = "&Send information";
      // 
      // grpEmail
      // 
      this.grpEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.grpEmail.Controls.Add(this.lblSendDelayUnit);
      this.grpEmail.Controls.Add(this.tipSendDelay);
      this.grpEmail.Controls.Add(this.txtSendDelay);
      this.grpEmail.Controls.Add(this.lblSendDelay);
      this.grpEmail.Controls.Add(this.chkReadReceipt);
      this.grpEmail.Controls.Add(this.txtSampleFromName);
      this.grpEmail.Controls.Add(this.txtSampleFrom);
      this.grpEmail.Controls.Add(this.btnFrom);
      this.grpEmail.Controls.Add(this.btnDisplayName);
      this.grpEmail.Controls.Add(this.txtSampleSubject);
      this.grpEmail.Controls.Add(this.btnSubject);
      this.grpEmail.Controls.Add(this.txtSubject);
      this.grpEmail.Controls.Add(this.chkAllowNoTo);
      this.grpEmail.Controls.Add(this.txtCc);
      this.grpEmail.Controls.Add(this.btnCc);
      this.grpEmail.Controls.Add(this.lblCc);
      this.grpEmail.Controls.Add(this.txtTestTo);
      this.grpEmail.Controls.Add(this.lblTestTo);
      this.grpEmail.Controls.Add(this.txtDisplayName);
      this.grpEmail.Controls.Add(this.lblDisplayName);
      this.grpEmail.Controls.Add(this.btnTest);
      this.grpEmail.Controls.Add(this.txtFrom);
      this.grpEmail.Controls.Add(this.lblFrom);
      this.grpEmail.Controls.Add(this.lblSubject);
      this.grpEmail.Controls.Add(this.lstTo);
      this.grpEmail.Controls.Add(this.lblTo);
      this.grpEmail.Controls.Add(this.tipTo);
      this.grpEmail.Controls.Add(this.tipAllowNoTo);
      this.grpEmail.Location = new System.Drawing.Point(3, 150);
      this.grpEmail.Name = "grpEmail";
      this.grpEmail.Size = new System.Drawing.Size(660, 325);
      this.grpEmail.TabIndex = 1;
      this.grpEmail.Text = "Email Header";
      // 
      // lblSendDelayUnit
      // 
      this.lblSendDelayUnit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSendDelayUnit.Location = new System.Drawing.Point(171, 281);
      this.lblSendDelayUnit.Name = "lblSendDelayUnit";
      this.lblSendDelayUnit.Size = new System.Drawing.Size(37, 13);
      this.lblSendDelayUnit.TabIndex = 26;
      this.lblSendDelayUnit.Text = "minutes";
      // 
      // tipSendDelay
      // 
      this.tipSendDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.tipSendDelay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.tipSendDelay.EditValue = global::CB_Email_3._3.Properties.Resources.Info;
      this.tipSendDelay.Location = new System.Drawing.Point(94, 276);
      this.tipSendDelay.Name = "tipSendDelay";
      this.tipSendDelay.Properties.AllowFocused = false;
      this.tipSendDelay.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.tipSendDelay.Properties.Appearance.Options.UseBackColor = true;
      this.tipSendDelay.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.tipSendDelay.Size = new System.Drawing.Size(24, 24);
      toolTipItem3.Text = "This option is dedicated to Mandrill.\r\nIt makes use of the \"X-MC-SendAt\" header e" +
          "ntry.";
      superToolTip4.Items.Add(toolTipItem3);
      this.tipSendDelay.SuperTip = superToolTip4;
      this.tipSendDelay.TabIndex = 24;
      this.tipSendDelay.ToolTipController = this.toolTipController;
      // 
      // txtSendDelay
      // 
      this.txtSendDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.txtSendDelay.Location = new System.Drawing.Point(120, 278);
      this.txtSendDelay.Name = "txtSendDelay";
      this.txtSendDelay.Properties.Appearance.Options.UseTextOptions = true;
      this.txtSendDelay.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.txtSendDelay.Properties.Mask.EditMask = "#####";
      this.txtSendDelay.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.txtSendDelay.Size = new System.Drawing.Size(45, 20);
      this.txtSendDelay.TabIndex = 25;
      // 
      // lblSendDelay
      // 
      this.lblSendDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSendDelay.Location = new System.Drawing.Point(9, 281);
      this.lblSendDelay.Name = "lblSendDelay";
      this.lblSendDelay.Size = new System.Drawing.Size(57, 13);
      this.lblSendDelay.TabIndex = 23;
      this.lblSendDelay.Text = "Send delay:";
      // 
      // chkReadReceipt
      // 
      this.chkReadReceipt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chkReadReceipt.Location = new System.Drawing.Point(118, 302);
      this.chkReadReceipt.Name = "chkReadReceipt";
      this.chkReadReceipt.Properties.Caption = "Request a read receipt";
      this.chkReadReceipt.Size = new System.Drawing.Size(170, 19);
      this.chkReadReceipt.TabIndex = 27;
      // 
      // txtSampleFromName
      // 
      this.txtSampleFromName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSampleFromName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtSampleFromName.Location = new System.Drawing.Point(123, 87);
      this.txtSampleFromName.Name = "txtSampleFromName";
      this.txtSampleFromName.Size = new System.Drawing.Size(531, 15);
      this.txtSampleFromName.TabIndex = 7;
      // 
      // txtSampleFrom
      // 
      this.txtSampleFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSampleFrom.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtSampleFrom.Location = new System.Drawing.Point(123, 46);
      this.txtSampleFrom.Name = "txtSampleFrom";
      this.txtSampleFrom.Size = new System.Drawing.Size(531, 15);
      this.txtSampleFrom.TabIndex = 3;
      // 
      // btnFrom
      // 
      this.btnFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnFrom.Location = new System.Drawing.Point(580, 23);
      this.btnFrom.Name = "btnFrom";
      this.btnFrom.Size = new System.Drawing.Size(75, 23);
      this.btnFrom.TabIndex = 2;
      this.btnFrom.Text = "Setup...";
      this.btnFrom.Click += new System.EventHandler(this.btnFrom_Click);
      // 
      // btnDisplayName
      // 
      this.btnDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDisplayName.Location = new System.Drawing.Point(580, 64);
      this.btnDisplayName.Name = "btnDisplayName";
      this.btnDisplayName.Size = new System.Drawing.Size(75, 23);
      this.btnDisplayName.TabIndex = 6;
      this.btnDisplayName.Text = "Setup...";
      this.btnDisplayName.Click += new System.EventHandler(this.btnDisplayName_Click);
      // 
      // txtSampleSubject
      // 
      this.txtSampleSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSampleSubject.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtSampleSubject.Location = new System.Drawing.Point(123, 259);
      this.txtSampleSubject.Name = "txtSampleSubject";
      this.txtSampleSubject.Size = new System.Drawing.Size(531, 15);
      this.txtSampleSubject.TabIndex = 22;
      // 
      // btnSubject
      // 
      this.btnSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSubject.Location = new System.Drawing.Point(580, 236);
      this.btnSubject.Name = "btnSubject";
      this.btnSubject.Size = new System.Drawing.Size(75, 23);
      this.btnSubject.TabIndex = 21;
      this.btnSubject.Text = "Setup...";
      this.btnSubject.Click += new System.EventHandler(this.btnSubject_Click);
      // 
      // txtSubject
      // 
      this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSubject.EditValue = "";
      this.txtSubject.Location = new System.Drawing.Point(120, 237);
      this.txtSubject.Name = "txtSubject";
      this.txtSubject.Size = new System.Drawing.Size(454, 20);
      this.txtSubject.TabIndex = 20;
      this.txtSubject.EditValueChanged += new System.EventHandler(this.txtSubject_EditValueChanged);
      // 
      // chkAllowNoTo
      // 
      this.chkAllowNoTo.Location = new System.Drawing.Point(118, 153);
      this.chkAllowNoTo.Name = "chkAllowNoTo";
      this.chkAllowNoTo.Properties.Caption = "Do not email document when the index value used in \"To\" is empty";
      this.chkAllowNoTo.Size = new System.Drawing.Size(391, 19);
      this.chkAllowNoTo.TabIndex = 15;
      // 
      // txtCc
      // 
      this.txtCc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtCc.Location = new System.Drawing.Point(120, 175);
      this.txtCc.Name = "txtCc";
      this.txtCc.Properties.ReadOnly = true;
      this.txtCc.Size = new System.Drawing.Size(454, 59);
      this.txtCc.TabIndex = 17;
      // 
      // btnCc
      // 
      this.btnCc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCc.Location = new System.Drawing.Point(580, 173);
      this.btnCc.Name = "btnCc";
      this.btnCc.Size = new System.Drawing.Size(75, 23);
      toolTipItem4.Text = "Send a test email using the current \'server\' and \'from\' settings.";
      superToolTip5.Items.Add(toolTipItem4);
      this.btnCc.SuperTip = superToolTip5;
      this.btnCc.TabIndex = 18;
      this.btnCc.Text = "&Edit...";
      this.btnCc.Click += new System.EventHandler(this.btnCc_Click);
      // 
      // lblCc
      // 
      this.lblCc.Location = new System.Drawing.Point(9, 178);
      this.lblCc.Name = "lblCc";
      this.lblCc.Size = new System.Drawing.Size(16, 13);
      this.lblCc.TabIndex = 16;
      this.lblCc.Text = "Cc:";
      // 
      // txtTestTo
      // 
      this.txtTestTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtTestTo.Location = new System.Drawing.Point(120, 106);
      this.txtTestTo.Name = "txtTestTo";
      this.txtTestTo.Size = new System.Drawing.Size(454, 20);
      this.txtTestTo.TabIndex = 9;
      // 
      // lblTestTo
      // 
      this.lblTestTo.Location = new System.Drawing.Point(9, 109);
      this.lblTestTo.Name = "lblTestTo";
      this.lblTestTo.Size = new System.Drawing.Size(69, 13);
      this.lblTestTo.TabIndex = 8;
      this.lblTestTo.Text = "To (test onl&y):";
      // 
      // txtDisplayName
      // 
      this.txtDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtDisplayName.Location = new System.Drawing.Point(120, 65);
      this.txtDisplayName.Name = "txtDisplayName";
      this.txtDisplayName.Size = new System.Drawing.Size(454, 20);
      this.txtDisplayName.TabIndex = 5;
      this.txtDisplayName.EditValueChanged += new System.EventHandler(this.txtDisplayName_EditValueChanged);
      // 
      // lblDisplayName
      // 
      this.lblDisplayName.Location = new System.Drawing.Point(9, 68);
      this.lblDisplayName.Name = "lblDisplayName";
      this.lblDisplayName.Size = new System.Drawing.Size(67, 13);
      this.lblDisplayName.TabIndex = 4;
      this.lblDisplayName.Text = "&Display name:";
      // 
      // btnTest
      // 
      this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnTest.Location = new System.Drawing.Point(580, 105);
      this.btnTest.Name = "btnTest";
      this.btnTest.Size = new System.Drawing.Size(75, 23);
      toolTipItem5.Text = "Send a test email using the current \'server\' and \'from\' settings.";
      superToolTip6.Items.Add(toolTipItem5);
      this.btnTest.SuperTip = superToolTip6;
      this.btnTest.TabIndex = 10;
      this.btnTest.Text = "&Test...";
      this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
      // 
      // txtFrom
      // 
      this.txtFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtFrom.Location = new System.Drawing.Point(120, 24);
      this.txtFrom.Name = "txtFrom";
      this.txtFrom.Size = new System.Drawing.Size(454, 20);
      this.txtFrom.TabIndex = 1;
      this.txtFrom.EditValueChanged += new System.EventHandler(this.txtFrom_EditValueChanged);
      // 
      // lblFrom
      // 
      this.lblFrom.Location = new System.Drawing.Point(9, 27);
      this.lblFrom.Name = "lblFrom";
      this.lblFrom.Size = new System.Drawing.Size(28, 13);
      this.lblFrom.TabIndex = 0;
      this.lblFrom.Text = "&From:";
      // 
      // lblSubject
      // 
      this.lblSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lblSubject.Location = new System.Drawing.Point(9, 240);
      this.lblSubject.Name = "lblSubject";
      this.lblSubject.Size = new System.Drawing.Size(40, 13);
      this.lblSubject.TabIndex = 19;
      this.lblSubject.Text = "Subje&ct:";
      // 
      // lstTo
      // 
      this.lstTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lstTo.Location = new System.Drawing.Point(120, 129);
      this.lstTo.Name = "lstTo";
      this.lstTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstTo.Properties.DropDownRows = 15;
      this.lstTo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstTo.Size = new System.Drawing.Size(454, 20);
      this.lstTo.TabIndex = 13;
      // 
      // lblTo
      // 
      this.lblTo.Location = new System.Drawing.Point(9, 132);
      this.lblTo.Name = "lblTo";
      this.lblTo.Size = new System.Drawing.Size(16, 13);
      this.lblTo.TabIndex = 11;
      this.lblTo.Text = "T&o:";
      // 
      // tipTo
      // 
      this.tipTo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.tipTo.EditValue = global::CB_Email_3._3.Properties.Resources.Info;
      this.tipTo.Location = new System.Drawing.Point(94, 127);
      this.tipTo.Name = "tipTo";
      this.tipTo.Properties.AllowFocused = false;
      this.tipTo.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.tipTo.Properties.Appearance.Options.UseBackColor = true;
      this.tipTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.tipTo.Size = new System.Drawing.Size(24, 24);
      toolTipItem6.Text = resources.GetString("toolTipItem4.Text");
      superToolTip7.Items.Add(toolTipItem6);
      this.tipTo.SuperTip = superToolTip7;
      this.tipTo.TabIndex = 12;
      this.tipTo.ToolTipController = this.toolTipController;
      // 
      // tipAllowNoTo
      // 
      this.tipAllowNoTo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.tipAllowNoTo.EditValue = global::CB_Email_3._3.Properties.Resources.Info;
      this.tipAllowNoTo.Location = new System.Drawing.Point(94, 150);
      this.tipAllowNoTo.Name = "tipAllowNoTo";
      this.tipAllowNoTo.Properties.AllowFocused = false;
      this.tipAllowNoTo.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.tipAllowNoTo.Properties.Appearance.Options.UseBackColor = true;
      this.tipAllowNoTo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.tipAllowNoTo.Size = new System.Drawing.Size(24, 24);
      toolTipItem7.Text = resources.GetString("toolTipItem5.Text");
      superToolTip9.Items.Add(toolTipItem7);
      this.tipAllowNoTo.SuperTip = superToolTip9;
      this.tipAllowNoTo.TabIndex = 14;
      this.tipAllowNoTo.ToolTipController = this.toolTipController;
      // 
      // grpServer
      // 
      this.grpServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.grpServer.Controls.Add(this.lstServerType);
      this.grpServer.Controls.Add(this.lblServerType);
      this.grpServer.Controls.Add(this.chkNoChunk);
      this.grpServer.Controls.Add(this.chkLog);
      this.grpServer.Controls.Add(this.lblSeconds);
      this.grpServer.Controls.Add(this.txtTimeOut);
      this.grpServer.Controls.Add(this.lblTimeOut);
      this.grpServer.Controls.Add(this.panelSmtp);
      this.grpServer.Controls.Add(this.panelOffice);
      this.grpServer.Controls.Add(this.panelGmail);
      this.grpServer.Location = new System.Drawing.Point(3, 3);
      this.grpServer.Name = "grpServer";
      this.grpServer.Size = new System.Drawing.Size(660, 142);
      this.grpServer.TabIndex = 0;
      this.grpServer.Text = "SMTP Server";
      // 
      // panelOffice
      // 
      this.panelOffice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelOffice.Controls.Add(this.txtOfficeUserName);
      this.panelOffice.Controls.Add(this.btnOfficeConnect);
      this.panelOffice.Enabled = false;
      this.panelOffice.Location = new System.Drawing.Point(3, 45);
      this.panelOffice.Name = "panelOffice";
      this.panelOffice.Size = new System.Drawing.Size(654, 70);
      this.panelOffice.TabIndex = 0;
      // 
      // txtOfficeUserName
      // 
      this.txtOfficeUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtOfficeUserName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtOfficeUserName.Location = new System.Drawing.Point(210, 5);
      this.txtOfficeUserName.Name = "txtOfficeUserName";
      this.txtOfficeUserName.Size = new System.Drawing.Size(441, 23);
      this.txtOfficeUserName.TabIndex = 1;
      // 
      // btnOfficeConnect
      // 
      this.btnOfficeConnect.Location = new System.Drawing.Point(116, 5);
      this.btnOfficeConnect.Name = "btnOfficeConnect";
      this.btnOfficeConnect.Size = new System.Drawing.Size(75, 23);
      this.btnOfficeConnect.TabIndex = 0;
      this.btnOfficeConnect.Text = "Sign in";
      this.btnOfficeConnect.Click += new System.EventHandler(this.btnOfficeConnect_Click);
      // 
      // panelGmail
      // 
      this.panelGmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelGmail.Controls.Add(this.chkKeepOutgoing);
      this.panelGmail.Controls.Add(this.txtGmailUserName);
      this.panelGmail.Controls.Add(this.btnGmailConnect);
      this.panelGmail.Enabled = false;
      this.panelGmail.Location = new System.Drawing.Point(3, 45);
      this.panelGmail.Name = "panelGmail";
      this.panelGmail.Size = new System.Drawing.Size(654, 70);
      this.panelGmail.TabIndex = 3;
      // 
      // chkKeepOutgoing
      // 
      this.chkKeepOutgoing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this.chkKeepOutgoing.Location = new System.Drawing.Point(114, 48);
      this.chkKeepOutgoing.Name = "chkKeepOutgoing";
      this.chkKeepOutgoing.Properties.Caption = "Keep outgoing mail in sent box";
      this.chkKeepOutgoing.Size = new System.Drawing.Size(185, 19);
      this.chkKeepOutgoing.TabIndex = 2;
      // 
      // txtGmailUserName
      // 
      this.txtGmailUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtGmailUserName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.txtGmailUserName.Location = new System.Drawing.Point(328, 1);
      this.txtGmailUserName.Name = "txtGmailUserName";
      this.txtGmailUserName.Size = new System.Drawing.Size(323, 45);
      this.txtGmailUserName.TabIndex = 1;
      // 
      // btnGmailConnect
      // 
      this.btnGmailConnect.EditValue = global::CB_Email_3._3.Properties.Resources.GmailEnabled;
      this.btnGmailConnect.Location = new System.Drawing.Point(113, 1);
      this.btnGmailConnect.Name = "btnGmailConnect";
      this.btnGmailConnect.Properties.AllowFocused = false;
      this.btnGmailConnect.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.btnGmailConnect.Properties.Appearance.Options.UseBackColor = true;
      this.btnGmailConnect.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.btnGmailConnect.Size = new System.Drawing.Size(191, 46);
      this.btnGmailConnect.TabIndex = 0;
      this.btnGmailConnect.ToolTipController = this.toolTipController;
      this.btnGmailConnect.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnGmailConnect_MouseDown);
      this.btnGmailConnect.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnGmailConnect_MouseUp);
      // 
      // lstServerType
      // 
      this.lstServerType.Location = new System.Drawing.Point(120, 24);
      this.lstServerType.Name = "lstServerType";
      this.lstServerType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstServerType.Properties.DropDownRows = 15;
      this.lstServerType.Properties.Items.AddRange(new object[] {
            "Gmail",
            "Office 365",
            "SMTP"});
      this.lstServerType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstServerType.Size = new System.Drawing.Size(75, 20);
      this.lstServerType.TabIndex = 1;
      this.lstServerType.SelectedIndexChanged += new System.EventHandler(this.lstServerType_SelectedIndexChanged);
      // 
      // lblServerType
      // 
      this.lblServerType.Location = new System.Drawing.Point(9, 27);
      this.lblServerType.Name = "lblServerType";
      this.lblServerType.Size = new System.Drawing.Size(61, 13);
      this.lblServerType.TabIndex = 0;
      this.lblServerType.Text = "Server type:";
      // 
      // chkNoChunk
      // 
      this.chkNoChunk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkNoChunk.Location = new System.Drawing.Point(535, 116);
      this.chkNoChunk.Name = "chkNoChunk";
      this.chkNoChunk.Properties.Caption = "Disable chunking";
      this.chkNoChunk.Size = new System.Drawing.Size(119, 19);
      this.chkNoChunk.TabIndex = 18;
      // 
      // chkLog
      // 
      this.chkLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.chkLog.Location = new System.Drawing.Point(373, 116);
      this.chkLog.Name = "chkLog";
      this.chkLog.Properties.Caption = "Log communication";
      this.chkLog.Size = new System.Drawing.Size(125, 19);
      this.chkLog.TabIndex = 17;
      // 
      // lblSeconds
      // 
      this.lblSeconds.Location = new System.Drawing.Point(176, 119);
      this.lblSeconds.Name = "lblSeconds";
      this.lblSeconds.Size = new System.Drawing.Size(39, 13);
      this.lblSeconds.TabIndex = 8;
      this.lblSeconds.Text = "seconds";
      // 
      // txtTimeOut
      // 
      this.txtTimeOut.Location = new System.Drawing.Point(120, 116);
      this.txtTimeOut.Name = "txtTimeOut";
      this.txtTimeOut.Properties.Appearance.Options.UseTextOptions = true;
      this.txtTimeOut.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.txtTimeOut.Properties.Mask.EditMask = "#####";
      this.txtTimeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.txtTimeOut.Size = new System.Drawing.Size(50, 20);
      this.txtTimeOut.TabIndex = 7;
      // 
      // lblTimeOut
      // 
      this.lblTimeOut.Location = new System.Drawing.Point(9, 119);
      this.lblTimeOut.Name = "lblTimeOut";
      this.lblTimeOut.Size = new System.Drawing.Size(42, 13);
      this.lblTimeOut.TabIndex = 6;
      this.lblTimeOut.Text = "T&imeout:";
      // 
      // panelSmtp
      // 
      this.panelSmtp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panelSmtp.Controls.Add(this.lblServerAddress);
      this.panelSmtp.Controls.Add(this.txtServerAddress);
      this.panelSmtp.Controls.Add(this.lblTlsVersions);
      this.panelSmtp.Controls.Add(this.lblUserName);
      this.panelSmtp.Controls.Add(this.lstTlsVersions);
      this.panelSmtp.Controls.Add(this.txtUserName);
      this.panelSmtp.Controls.Add(this.lblPassword);
      this.panelSmtp.Controls.Add(this.lblAuthentication);
      this.panelSmtp.Controls.Add(this.txtPassword);
      this.panelSmtp.Controls.Add(this.lstAuthentication);
      this.panelSmtp.Controls.Add(this.lblPort);
      this.panelSmtp.Controls.Add(this.txtPort);
      this.panelSmtp.Controls.Add(this.lblSsl);
      this.panelSmtp.Controls.Add(this.lstSsl);
      this.panelSmtp.Enabled = false;
      this.panelSmtp.Location = new System.Drawing.Point(3, 45);
      this.panelSmtp.Name = "panelSmtp";
      this.panelSmtp.Size = new System.Drawing.Size(654, 70);
      this.panelSmtp.TabIndex = 2;
      // 
      // lblServerAddress
      // 
      this.lblServerAddress.Location = new System.Drawing.Point(6, 5);
      this.lblServerAddress.Name = "lblServerAddress";
      this.lblServerAddress.Size = new System.Drawing.Size(43, 13);
      this.lblServerAddress.TabIndex = 0;
      this.lblServerAddress.Text = "Add&ress:";
      // 
      // txtServerAddress
      // 
      this.txtServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtServerAddress.Location = new System.Drawing.Point(117, 2);
      this.txtServerAddress.Name = "txtServerAddress";
      this.txtServerAddress.Size = new System.Drawing.Size(235, 20);
      this.txtServerAddress.TabIndex = 1;
      // 
      // lblTlsVersions
      // 
      this.lblTlsVersions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblTlsVersions.Enabled = false;
      this.lblTlsVersions.Location = new System.Drawing.Point(372, 28);
      this.lblTlsVersions.Name = "lblTlsVersions";
      this.lblTlsVersions.Size = new System.Drawing.Size(85, 13);
      this.lblTlsVersions.TabIndex = 13;
      this.lblTlsVersions.Text = "TLS/SSL versions:";
      // 
      // lblUserName
      // 
      this.lblUserName.Location = new System.Drawing.Point(6, 28);
      this.lblUserName.Name = "lblUserName";
      this.lblUserName.Size = new System.Drawing.Size(55, 13);
      this.lblUserName.TabIndex = 2;
      this.lblUserName.Text = "&User name:";
      // 
      // lstTlsVersions
      // 
      this.lstTlsVersions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lstTlsVersions.EditValue = "";
      this.lstTlsVersions.Enabled = false;
      this.lstTlsVersions.Location = new System.Drawing.Point(473, 25);
      this.lstTlsVersions.Name = "lstTlsVersions";
      this.lstTlsVersions.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstTlsVersions.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("SSL 3.0"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TLS 1.0"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TLS 1.1"),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("TLS 1.2")});
      this.lstTlsVersions.Properties.ShowAllItemVisible = false;
      this.lstTlsVersions.Size = new System.Drawing.Size(178, 20);
      this.lstTlsVersions.TabIndex = 14;
      // 
      // txtUserName
      // 
      this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtUserName.Location = new System.Drawing.Point(117, 25);
      this.txtUserName.Name = "txtUserName";
      this.txtUserName.Size = new System.Drawing.Size(235, 20);
      this.txtUserName.TabIndex = 3;
      // 
      // lblPassword
      // 
      this.lblPassword.Location = new System.Drawing.Point(6, 51);
      this.lblPassword.Name = "lblPassword";
      this.lblPassword.Size = new System.Drawing.Size(50, 13);
      this.lblPassword.TabIndex = 4;
      this.lblPassword.Text = "Pass&word:";
      // 
      // lblAuthentication
      // 
      this.lblAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblAuthentication.Location = new System.Drawing.Point(372, 51);
      this.lblAuthentication.Name = "lblAuthentication";
      this.lblAuthentication.Size = new System.Drawing.Size(74, 13);
      this.lblAuthentication.TabIndex = 15;
      this.lblAuthentication.Text = "Authentication:";
      // 
      // txtPassword
      // 
      this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtPassword.Location = new System.Drawing.Point(117, 48);
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.Properties.PasswordChar = '*';
      this.txtPassword.Size = new System.Drawing.Size(235, 20);
      this.txtPassword.TabIndex = 5;
      // 
      // lstAuthentication
      // 
      this.lstAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lstAuthentication.Location = new System.Drawing.Point(473, 48);
      this.lstAuthentication.Name = "lstAuthentication";
      this.lstAuthentication.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstAuthentication.Properties.DropDownRows = 15;
      this.lstAuthentication.Properties.Items.AddRange(new object[] {
            "Auto",
            "Plain",
            "DigestMD5",
            "CramMD5",
            "Login",
            "Ntlm",
            "GssApi",
            "OAuth20"});
      this.lstAuthentication.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstAuthentication.Size = new System.Drawing.Size(178, 20);
      this.lstAuthentication.TabIndex = 16;
      // 
      // lblPort
      // 
      this.lblPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblPort.Location = new System.Drawing.Point(564, 5);
      this.lblPort.Name = "lblPort";
      this.lblPort.Size = new System.Drawing.Size(24, 13);
      this.lblPort.TabIndex = 11;
      this.lblPort.Text = "&Port:";
      // 
      // txtPort
      // 
      this.txtPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txtPort.Location = new System.Drawing.Point(606, 2);
      this.txtPort.Name = "txtPort";
      this.txtPort.Properties.Appearance.Options.UseTextOptions = true;
      this.txtPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.txtPort.Properties.Mask.EditMask = "#####";
      this.txtPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
      this.txtPort.Size = new System.Drawing.Size(45, 20);
      this.txtPort.TabIndex = 12;
      // 
      // lblSsl
      // 
      this.lblSsl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lblSsl.Location = new System.Drawing.Point(372, 5);
      this.lblSsl.Name = "lblSsl";
      this.lblSsl.Size = new System.Drawing.Size(21, 13);
      this.lblSsl.TabIndex = 9;
      this.lblSsl.Text = "SS&L:";
      // 
      // lstSsl
      // 
      this.lstSsl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lstSsl.Location = new System.Drawing.Point(473, 2);
      this.lstSsl.Name = "lstSsl";
      this.lstSsl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.lstSsl.Properties.DropDownRows = 15;
      this.lstSsl.Properties.Items.AddRange(new object[] {
            "No",
            "Implicit",
            "Explicit"});
      this.lstSsl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.lstSsl.Size = new System.Drawing.Size(66, 20);
      this.lstSsl.TabIndex = 10;
      this.lstSsl.SelectedIndexChanged += new System.EventHandler(this.lstSsl_SelectedIndexChanged);
      // 
      // tab
      // 
      this.tab.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right))));
      this.tab.Location = new System.Drawing.Point(6, 6);
      this.tab.Name = "tab";
      this.tab.SelectedTabPage = this.tabSend;
      this.tab.Size = new System.Drawing.Size(675, 509);
      this.tab.TabIndex = 0;
      this.tab.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabSend,
            this.tabMessage,
            this.tabAttachment,
            this.tabErrors});
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(435, 527);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(75, 23);
      this.btnHelp.TabIndex = 3;
      this.btnHelp.Text = "Help";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // btnSettings
      // 
      this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnSettings.Location = new System.Drawing.Point(6, 527);
      this.btnSettings.Name = "btnSettings";
      this.btnSettings.Size = new System.Drawing.Size(75, 23);
      this.btnSettings.TabIndex = 1;
      this.btnSettings.Text = "Settings...";
      this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
      // 
      // popupMenuSettings
      // 
      this.popupMenuSettings.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuPaste)});
      this.popupMenuSettings.Manager = this.barManagerForPopupMenu;
      this.popupMenuSettings.Name = "popupMenuSettings";
      this.popupMenuSettings.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenuSettings_BeforePopup);
      // 
      // SetupDialog
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(684, 562);
      this.Controls.Add(this.btnSettings);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.tab);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnActivate);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.HelpButton = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimizeBox = false;
      this.Name = "SetupDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Email - {0} - Setup{1}";
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SetupDialog_HelpButtonClicked);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SetupDialog_FormClosing);
      this.Load += new System.EventHandler(this.SetupDialog_Load);
      ((System.ComponentModel.ISupportInitialize)(this.barManagerForPopupMenu)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFileName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuSubject)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFrom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuFromName)).EndInit();
      this.tabErrors.ResumeLayout(false);
      this.panelExportFailed.ResumeLayout(false);
      this.panelExportFailed.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstInvalidErrorField.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstConnector.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkExportFailed.Properties)).EndInit();
      this.tabAttachment.ResumeLayout(false);
      this.panelFileFromDisk.ResumeLayout(false);
      this.panelFileFromDisk.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lstError.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtDiskFileName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkFileFromDisk.Properties)).EndInit();
      this.panelImageFileName.ResumeLayout(false);
      this.panelImageFileName.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtFileName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstFileType.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkImageFile.Properties)).EndInit();
      this.tabMessage.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitTextHtml)).EndInit();
      this.splitTextHtml.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grpText)).EndInit();
      this.grpText.ResumeLayout(false);
      this.grpText.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tipMessageText.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtMessageText.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpHtml)).EndInit();
      this.grpHtml.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitMessagePreview)).EndInit();
      this.splitMessagePreview.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.txtMessageHtml.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipMessageHtml.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lblBorder.Properties)).EndInit();
      this.tabSend.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grpEmail)).EndInit();
      this.grpEmail.ResumeLayout(false);
      this.grpEmail.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.tipSendDelay.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSendDelay.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkReadReceipt.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtSubject.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAllowNoTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtCc.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtTestTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtDisplayName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtFrom.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tipAllowNoTo.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpServer)).EndInit();
      this.grpServer.ResumeLayout(false);
      this.grpServer.PerformLayout();
      this.panelOffice.ResumeLayout(false);
      this.panelGmail.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.chkKeepOutgoing.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.btnGmailConnect.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstServerType.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkNoChunk.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkLog.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtTimeOut.Properties)).EndInit();
      this.panelSmtp.ResumeLayout(false);
      this.panelSmtp.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txtServerAddress.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTlsVersions.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtUserName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstAuthentication.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txtPort.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstSsl.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tab)).EndInit();
      this.tab.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuSettings)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
