/*
 * Runs a fixed-size modal dialog in one of two layouts: an about view with product, license and
 * platform details, or a settings view that edits stored preferences. The caller passes the mode
 * and the current document, must assign License before showing the form, and must assign Browser
 * before Page Setup is clicked. The Load handler then hides groups, restacks the remaining ones
 * and sizes the window to fit them. Several buttons write straight to the static Settings store or
 * hand off to controller classes, while the history slider, the tree-branch choice and the
 * office-editor choice are only saved when OK is pressed. A successful registration revalidates
 * the license, refreshes the labels, removes the trial pages and raises RegistrationSuccessful.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;

using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.UI;
using Ixbeto.DORVIZA.Config;

using Elrora.Licensing;


namespace DORVIZA
{
	/// <summary>
    /// DORVIZA Settings (aka the splash screen that launches when you start the app)
    /// </summary>
    public class ShowSettings : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.GroupBox gbAppInfo;
		private System.Windows.Forms.Label lblProductNameLabel;
		private System.Windows.Forms.Label lblProductVersionLabel;
		private System.Windows.Forms.Label lblSerialNumberLabel;
		private System.Windows.Forms.Label lblPlatformInfoLabel;
		private System.Windows.Forms.Label lblPlatformInfo;
		private System.Windows.Forms.Label lblProductName;
		private System.Windows.Forms.Label lblProductVersion;
		private System.Windows.Forms.Label lblSerialNumber;
		private System.Windows.Forms.Button btnPageSetup;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set only through the write-only Browser property and used only by the Page Setup button,
		/// so it must be assigned before that button is clicked.
		/// </summary>
		private Ixbeto.DORVIZA.UI.ContentManagerEx _cvMain;
		private System.Windows.Forms.LinkLabel lnkCopy;
		private System.Windows.Forms.GroupBox gbSupport;
		private System.Windows.Forms.LinkLabel lnkSupportUrl;
		private System.Windows.Forms.LinkLabel lnkEmail;
		/// <summary>
		/// Read unguarded by the Load handler, so the License property must be set before the form
		/// is shown; it is replaced when registration succeeds.
		/// </summary>
		private Elrora.Licensing.ExtendedLicense _license;
		private System.Windows.Forms.GroupBox gbDataManagement;
		private System.Windows.Forms.Button btnBackup;
		private System.Windows.Forms.Button btnRestore;
		private System.Windows.Forms.GroupBox gbSettings;
		private System.Windows.Forms.Button btnResetDialogs;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Label lblRegInfoLabel;
		private System.Windows.Forms.Label lblRegInfo;
		private System.Windows.Forms.Button btnPageInfo;
		private System.Windows.Forms.Button btnShowBanner;
		private System.Windows.Forms.Label labHistory;
		/// <summary>
		/// Slider limited to 1..25 by the designer; its value only reaches
		/// Settings.HistoryPageCount when OK is pressed.
		/// </summary>
		private System.Windows.Forms.TrackBar spinHistory;
		private System.Windows.Forms.Label labValue;
		private System.Windows.Forms.GroupBox gbMainUI;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.GroupBox gbHomePage;
		private System.Windows.Forms.Label labHomePage;
		private System.Windows.Forms.Button btnHomePage;
		private System.Windows.Forms.Label labMethodology;
		private System.Windows.Forms.Label labPage;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel panDivider1;
		private System.Windows.Forms.Button btnTabOptions;
		private System.Windows.Forms.Button btnHideMethodologies;
		private System.Windows.Forms.Panel panDivider2;
		private System.Windows.Forms.CheckBox chktreeViewBranchOption;
		/// <summary>
		/// May be null; the constructor disables the home-page button in that case, which keeps
		/// btnHomePage_Click from dereferencing it.
		/// </summary>
		private Document _currentDocument;
		private System.Windows.Forms.Button btnDebugInfo;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnBranding;
		private System.Windows.Forms.OpenFileDialog fdImage;
		private System.Windows.Forms.Button btnRestoreBanner;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Hidden by the designer, yet its checked state is still loaded from and saved back to
		/// Settings.UseOfficeEditors, so the stored value round-trips unchanged.
		/// </summary>
		private System.Windows.Forms.CheckBox chkUserOfficeEditors;

		/// <summary>
		/// Modal dialog displayed to the user when DORVIZA first starts.
		/// </summary>
		/// <param name="isAboutBeingDisplayed">True if only the about information should be displayed</param>
		/// <param name="currentDocument">The document currently displayed, or null if there is none.</param>
		public ShowSettings(bool isAboutBeingDisplayed, Document currentDocument)
		{
			//Required for Windows Form Designer support
			InitializeComponent();

            // Both values are only kept here; the layout choice based on _displayAbout happens
            // later, in the Load handler.
            _currentDocument = currentDocument;
			_displayAbout = isAboutBeingDisplayed;

			// the home page can only be set when there is a current document
			btnHomePage.Enabled = (currentDocument != null);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed; controls added to Controls are released by
			// the base Form disposal.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShowSettings));
			this.btnClose = new System.Windows.Forms.Button();
			this.gbAppInfo = new System.Windows.Forms.GroupBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.lblProductNameLabel = new System.Windows.Forms.Label();
			this.lblProductVersionLabel = new System.Windows.Forms.Label();
			this.lblSerialNumberLabel = new System.Windows.Forms.Label();
			this.lblPlatformInfoLabel = new System.Windows.Forms.Label();
			this.lblPlatformInfo = new System.Windows.Forms.Label();
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblProductVersion = new System.Windows.Forms.Label();
			this.lblSerialNumber = new System.Windows.Forms.Label();
			this.lnkCopy = new System.Windows.Forms.LinkLabel();
			this.lblRegInfoLabel = new System.Windows.Forms.Label();
			this.lblRegInfo = new System.Windows.Forms.Label();
			this.btnPageSetup = new System.Windows.Forms.Button();
			this.gbSupport = new System.Windows.Forms.GroupBox();
			this.lnkSupportUrl = new System.Windows.Forms.LinkLabel();
			this.lnkEmail = new System.Windows.Forms.LinkLabel();
			this.gbDataManagement = new System.Windows.Forms.GroupBox();
			this.btnBackup = new System.Windows.Forms.Button();
			this.btnRestore = new System.Windows.Forms.Button();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.btnResetDialogs = new System.Windows.Forms.Button();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.gbMainUI = new System.Windows.Forms.GroupBox();
			this.chkUserOfficeEditors = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.btnRestoreBanner = new System.Windows.Forms.Button();
			this.btnBranding = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.chktreeViewBranchOption = new System.Windows.Forms.CheckBox();
			this.btnHideMethodologies = new System.Windows.Forms.Button();
			this.btnTabOptions = new System.Windows.Forms.Button();
			this.panDivider2 = new System.Windows.Forms.Panel();
			this.panDivider1 = new System.Windows.Forms.Panel();
			this.labValue = new System.Windows.Forms.Label();
			this.spinHistory = new System.Windows.Forms.TrackBar();
			this.labHistory = new System.Windows.Forms.Label();
			this.btnShowBanner = new System.Windows.Forms.Button();
			this.btnPageInfo = new System.Windows.Forms.Button();
			this.gbHomePage = new System.Windows.Forms.GroupBox();
			this.labPage = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labMethodology = new System.Windows.Forms.Label();
			this.btnHomePage = new System.Windows.Forms.Button();
			this.labHomePage = new System.Windows.Forms.Label();
			this.btnDebugInfo = new System.Windows.Forms.Button();
			this.fdImage = new System.Windows.Forms.OpenFileDialog();
			this.gbAppInfo.SuspendLayout();
			this.gbSupport.SuspendLayout();
			this.gbDataManagement.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.gbMainUI.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinHistory)).BeginInit();
			this.gbHomePage.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(293, 850);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "&OK";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// gbAppInfo
			// 
			this.gbAppInfo.Controls.Add(this.btnRegister);
			this.gbAppInfo.Controls.Add(this.lblProductNameLabel);
			this.gbAppInfo.Controls.Add(this.lblProductVersionLabel);
			this.gbAppInfo.Controls.Add(this.lblSerialNumberLabel);
			this.gbAppInfo.Controls.Add(this.lblPlatformInfoLabel);
			this.gbAppInfo.Controls.Add(this.lblPlatformInfo);
			this.gbAppInfo.Controls.Add(this.lblProductName);
			this.gbAppInfo.Controls.Add(this.lblProductVersion);
			this.gbAppInfo.Controls.Add(this.lblSerialNumber);
			this.gbAppInfo.Controls.Add(this.lnkCopy);
			this.gbAppInfo.Controls.Add(this.lblRegInfoLabel);
			this.gbAppInfo.Controls.Add(this.lblRegInfo);
			this.gbAppInfo.Location = new System.Drawing.Point(8, 16);
			this.gbAppInfo.Name = "gbAppInfo";
			this.gbAppInfo.Size = new System.Drawing.Size(360, 232);
			this.gbAppInfo.TabIndex = 2;
			this.gbAppInfo.TabStop = false;
			this.gbAppInfo.Text = "DORVIZA Info";
			// 
			// btnRegister
			// 
			this.btnRegister.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRegister.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRegister.Location = new System.Drawing.Point(224, 202);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(128, 23);
			this.btnRegister.TabIndex = 2;
			this.btnRegister.Text = "Register DORVIZA Now";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// lblProductNameLabel
			// 
			this.lblProductNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProductNameLabel.Location = new System.Drawing.Point(8, 16);
			this.lblProductNameLabel.Name = "lblProductNameLabel";
			this.lblProductNameLabel.Size = new System.Drawing.Size(100, 16);
			this.lblProductNameLabel.TabIndex = 0;
			this.lblProductNameLabel.Text = "Product Name:";
			// 
			// lblProductVersionLabel
			// 
			this.lblProductVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProductVersionLabel.Location = new System.Drawing.Point(8, 40);
			this.lblProductVersionLabel.Name = "lblProductVersionLabel";
			this.lblProductVersionLabel.Size = new System.Drawing.Size(100, 16);
			this.lblProductVersionLabel.TabIndex = 0;
			this.lblProductVersionLabel.Text = "Product Version:";
			// 
			// lblSerialNumberLabel
			// 
			this.lblSerialNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSerialNumberLabel.Location = new System.Drawing.Point(8, 64);
			this.lblSerialNumberLabel.Name = "lblSerialNumberLabel";
			this.lblSerialNumberLabel.Size = new System.Drawing.Size(100, 16);
			this.lblSerialNumberLabel.TabIndex = 0;
			this.lblSerialNumberLabel.Text = "Serial Number:";
			// 
			// lblPlatformInfoLabel
			// 
			this.lblPlatformInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPlatformInfoLabel.Location = new System.Drawing.Point(8, 88);
			this.lblPlatformInfoLabel.Name = "lblPlatformInfoLabel";
			this.lblPlatformInfoLabel.Size = new System.Drawing.Size(100, 16);
			this.lblPlatformInfoLabel.TabIndex = 0;
			this.lblPlatformInfoLabel.Text = "Platform Info:";
			// 
			// lblPlatformInfo
			// 
			this.lblPlatformInfo.Location = new System.Drawing.Point(112, 88);
			this.lblPlatformInfo.Name = "lblPlatformInfo";
			this.lblPlatformInfo.Size = new System.Drawing.Size(240, 64);
			this.lblPlatformInfo.TabIndex = 0;
			this.lblPlatformInfo.Text = "[Platform Info]";
			// 
			// lblProductName
			// 
			this.lblProductName.Location = new System.Drawing.Point(112, 16);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(240, 16);
			this.lblProductName.TabIndex = 0;
			this.lblProductName.Text = "[Product Name]";
			// 
			// lblProductVersion
			// 
			this.lblProductVersion.Location = new System.Drawing.Point(112, 40);
			this.lblProductVersion.Name = "lblProductVersion";
			this.lblProductVersion.Size = new System.Drawing.Size(240, 16);
			this.lblProductVersion.TabIndex = 0;
			this.lblProductVersion.Text = "[Product Version]";
			// 
			// lblSerialNumber
			// 
			this.lblSerialNumber.Location = new System.Drawing.Point(112, 64);
			this.lblSerialNumber.Name = "lblSerialNumber";
			this.lblSerialNumber.Size = new System.Drawing.Size(176, 16);
			this.lblSerialNumber.TabIndex = 0;
			this.lblSerialNumber.Text = "[Serial Number]";
			// 
			// lnkCopy
			// 
			this.lnkCopy.Location = new System.Drawing.Point(8, 208);
			this.lnkCopy.Name = "lnkCopy";
			this.lnkCopy.Size = new System.Drawing.Size(96, 16);
			this.lnkCopy.TabIndex = 1;
			this.lnkCopy.TabStop = true;
			this.lnkCopy.Text = "Copy to Clipboard";
			this.lnkCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCopy_LinkClicked);
			// 
			// lblRegInfoLabel
			// 
			this.lblRegInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblRegInfoLabel.Location = new System.Drawing.Point(8, 152);
			this.lblRegInfoLabel.Name = "lblRegInfoLabel";
			this.lblRegInfoLabel.Size = new System.Drawing.Size(100, 16);
			this.lblRegInfoLabel.TabIndex = 0;
			this.lblRegInfoLabel.Text = "Registered To:";
			// 
			// lblRegInfo
			// 
			this.lblRegInfo.Location = new System.Drawing.Point(112, 152);
			this.lblRegInfo.Name = "lblRegInfo";
			this.lblRegInfo.Size = new System.Drawing.Size(240, 48);
			this.lblRegInfo.TabIndex = 0;
			this.lblRegInfo.Text = "[Registered To]";
			// 
			// btnPageSetup
			// 
			this.btnPageSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPageSetup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPageSetup.Location = new System.Drawing.Point(9, 850);
			this.btnPageSetup.Name = "btnPageSetup";
			this.btnPageSetup.Size = new System.Drawing.Size(88, 23);
			this.btnPageSetup.TabIndex = 3;
			this.btnPageSetup.Text = "Page Setup...";
			this.btnPageSetup.Click += new System.EventHandler(this.btnPageSetup_Click);
			// 
			// gbSupport
			// 
			this.gbSupport.Controls.Add(this.lnkSupportUrl);
			this.gbSupport.Controls.Add(this.lnkEmail);
			this.gbSupport.Location = new System.Drawing.Point(8, 248);
			this.gbSupport.Name = "gbSupport";
			this.gbSupport.Size = new System.Drawing.Size(360, 48);
			this.gbSupport.TabIndex = 4;
			this.gbSupport.TabStop = false;
			this.gbSupport.Text = "Support";
			// 
			// lnkSupportUrl
			// 
			this.lnkSupportUrl.Location = new System.Drawing.Point(8, 16);
			this.lnkSupportUrl.Name = "lnkSupportUrl";
			this.lnkSupportUrl.Size = new System.Drawing.Size(168, 23);
			this.lnkSupportUrl.TabIndex = 0;
			this.lnkSupportUrl.TabStop = true;
			this.lnkSupportUrl.Text = "http://www.productsite.example";
			this.lnkSupportUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkSupportUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSupportUrl_LinkClicked);
			// 
			// lnkEmail
			// 
			this.lnkEmail.Location = new System.Drawing.Point(184, 16);
			this.lnkEmail.Name = "lnkEmail";
			this.lnkEmail.Size = new System.Drawing.Size(168, 23);
			this.lnkEmail.TabIndex = 0;
			this.lnkEmail.TabStop = true;
			this.lnkEmail.Text = "support@productsite.example";
			this.lnkEmail.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lnkEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEmail_LinkClicked);
			// 
			// gbDataManagement
			// 
			this.gbDataManagement.Controls.Add(this.btnBackup);
			this.gbDataManagement.Controls.Add(this.btnRestore);
			this.gbDataManagement.Location = new System.Drawing.Point(8, 304);
			this.gbDataManagement.Name = "gbDataManagement";
			this.gbDataManagement.Size = new System.Drawing.Size(360, 48);
			this.gbDataManagement.TabIndex = 5;
			this.gbDataManagement.TabStop = false;
			this.gbDataManagement.Text = "Data Management";
			// 
			// btnBackup
			// 
			this.btnBackup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBackup.Location = new System.Drawing.Point(16, 16);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(120, 23);
			this.btnBackup.TabIndex = 0;
			this.btnBackup.Text = "Backup Content...";
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			// 
			// btnRestore
			// 
			this.btnRestore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRestore.Location = new System.Drawing.Point(216, 16);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(120, 23);
			this.btnRestore.TabIndex = 0;
			this.btnRestore.Text = "Restore Content...";
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.btnResetDialogs);
			this.gbSettings.Location = new System.Drawing.Point(8, 360);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(360, 48);
			this.gbSettings.TabIndex = 5;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Dialog Boxes";
			// 
			// btnResetDialogs
			// 
			this.btnResetDialogs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnResetDialogs.Location = new System.Drawing.Point(8, 16);
			this.btnResetDialogs.Name = "btnResetDialogs";
			this.btnResetDialogs.Size = new System.Drawing.Size(176, 23);
			this.btnResetDialogs.TabIndex = 0;
			this.btnResetDialogs.Text = "Reset Optional Dialog Boxes";
			this.btnResetDialogs.Click += new System.EventHandler(this.btnResetDialogs_Click);
			// 
			// gbMainUI
			// 
			this.gbMainUI.Controls.Add(this.chkUserOfficeEditors);
			this.gbMainUI.Controls.Add(this.panel2);
			this.gbMainUI.Controls.Add(this.label1);
			this.gbMainUI.Controls.Add(this.btnRestoreBanner);
			this.gbMainUI.Controls.Add(this.btnBranding);
			this.gbMainUI.Controls.Add(this.panel1);
			this.gbMainUI.Controls.Add(this.chktreeViewBranchOption);
			this.gbMainUI.Controls.Add(this.btnHideMethodologies);
			this.gbMainUI.Controls.Add(this.btnTabOptions);
			this.gbMainUI.Controls.Add(this.panDivider2);
			this.gbMainUI.Controls.Add(this.panDivider1);
			this.gbMainUI.Controls.Add(this.labValue);
			this.gbMainUI.Controls.Add(this.spinHistory);
			this.gbMainUI.Controls.Add(this.labHistory);
			this.gbMainUI.Controls.Add(this.btnShowBanner);
			this.gbMainUI.Controls.Add(this.btnPageInfo);
			this.gbMainUI.Location = new System.Drawing.Point(8, 416);
			this.gbMainUI.Name = "gbMainUI";
			this.gbMainUI.Size = new System.Drawing.Size(360, 293);
			this.gbMainUI.TabIndex = 6;
			this.gbMainUI.TabStop = false;
			this.gbMainUI.Text = "Main Screen";
			// 
			// chkUserOfficeEditors
			// 
			this.chkUserOfficeEditors.Location = new System.Drawing.Point(8, 296);
			this.chkUserOfficeEditors.Name = "chkUserOfficeEditors";
			this.chkUserOfficeEditors.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chkUserOfficeEditors.Size = new System.Drawing.Size(256, 24);
			this.chkUserOfficeEditors.TabIndex = 19;
			this.chkUserOfficeEditors.Text = "Use Microsoft Office for editing templates";
			this.chkUserOfficeEditors.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkUserOfficeEditors.Visible = false;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel2.Location = new System.Drawing.Point(12, 280);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(336, 1);
			this.panel2.TabIndex = 18;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 256);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(344, 16);
			this.label1.TabIndex = 17;
			this.label1.Text = "Please Note: The optimum DORVIZA banner size is 48 by 2000 pixels";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnRestoreBanner
			// 
			this.btnRestoreBanner.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRestoreBanner.Location = new System.Drawing.Point(200, 216);
			this.btnRestoreBanner.Name = "btnRestoreBanner";
			this.btnRestoreBanner.Size = new System.Drawing.Size(152, 23);
			this.btnRestoreBanner.TabIndex = 16;
			this.btnRestoreBanner.Text = "Restore the Original Banner";
			this.btnRestoreBanner.Click += new System.EventHandler(this.btnRestoreBanner_Click);
			// 
			// btnBranding
			// 
			this.btnBranding.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBranding.Location = new System.Drawing.Point(8, 216);
			this.btnBranding.Name = "btnBranding";
			this.btnBranding.Size = new System.Drawing.Size(152, 23);
			this.btnBranding.TabIndex = 15;
			this.btnBranding.Text = "Change the DORVIZA Banner";
			this.btnBranding.Click += new System.EventHandler(this.btnBranding_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Location = new System.Drawing.Point(12, 200);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(336, 1);
			this.panel1.TabIndex = 14;
			// 
			// chktreeViewBranchOption
			// 
			this.chktreeViewBranchOption.Location = new System.Drawing.Point(8, 168);
			this.chktreeViewBranchOption.Name = "chktreeViewBranchOption";
			this.chktreeViewBranchOption.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chktreeViewBranchOption.Size = new System.Drawing.Size(256, 24);
			this.chktreeViewBranchOption.TabIndex = 13;
			this.chktreeViewBranchOption.Text = "Only display one content tree branch at a time";
			this.chktreeViewBranchOption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnHideMethodologies
			// 
			this.btnHideMethodologies.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHideMethodologies.Location = new System.Drawing.Point(200, 136);
			this.btnHideMethodologies.Name = "btnHideMethodologies";
			this.btnHideMethodologies.Size = new System.Drawing.Size(152, 23);
			this.btnHideMethodologies.TabIndex = 12;
			this.btnHideMethodologies.Text = "Hide/Show Methodologies";
			this.btnHideMethodologies.Click += new System.EventHandler(this.btnHideMethodologies_Click);
			// 
			// btnTabOptions
			// 
			this.btnTabOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTabOptions.Location = new System.Drawing.Point(8, 136);
			this.btnTabOptions.Name = "btnTabOptions";
			this.btnTabOptions.Size = new System.Drawing.Size(152, 23);
			this.btnTabOptions.TabIndex = 11;
			this.btnTabOptions.Text = "DORVIZA Tab Options";
			this.btnTabOptions.Click += new System.EventHandler(this.btnTabOptions_Click);
			// 
			// panDivider2
			// 
			this.panDivider2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panDivider2.Location = new System.Drawing.Point(12, 124);
			this.panDivider2.Name = "panDivider2";
			this.panDivider2.Size = new System.Drawing.Size(336, 1);
			this.panDivider2.TabIndex = 10;
			// 
			// panDivider1
			// 
			this.panDivider1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panDivider1.Location = new System.Drawing.Point(13, 47);
			this.panDivider1.Name = "panDivider1";
			this.panDivider1.Size = new System.Drawing.Size(336, 1);
			this.panDivider1.TabIndex = 9;
			// 
			// labValue
			// 
			this.labValue.Location = new System.Drawing.Point(216, 104);
			this.labValue.Name = "labValue";
			this.labValue.Size = new System.Drawing.Size(120, 16);
			this.labValue.TabIndex = 8;
			this.labValue.Text = "Keep last 25 pages";
			this.labValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// spinHistory
			// 
			this.spinHistory.Location = new System.Drawing.Point(208, 56);
			this.spinHistory.Maximum = 25;
			this.spinHistory.Minimum = 1;
			this.spinHistory.Name = "spinHistory";
			this.spinHistory.Size = new System.Drawing.Size(144, 45);
			this.spinHistory.TabIndex = 5;
			this.spinHistory.Value = 1;
			this.spinHistory.Scroll += new System.EventHandler(this.spinHistory_Scroll);
			// 
			// labHistory
			// 
			this.labHistory.Location = new System.Drawing.Point(8, 64);
			this.labHistory.Name = "labHistory";
			this.labHistory.Size = new System.Drawing.Size(184, 23);
			this.labHistory.TabIndex = 4;
			this.labHistory.Text = "Recently visited page list (25 max):";
			// 
			// btnShowBanner
			// 
			this.btnShowBanner.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnShowBanner.Location = new System.Drawing.Point(200, 16);
			this.btnShowBanner.Name = "btnShowBanner";
			this.btnShowBanner.Size = new System.Drawing.Size(152, 23);
			this.btnShowBanner.TabIndex = 1;
			this.btnShowBanner.Text = "Show Main Screen Banner";
			this.btnShowBanner.Click += new System.EventHandler(this.btnShowBanner_Click);
			// 
			// btnPageInfo
			// 
			this.btnPageInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPageInfo.Location = new System.Drawing.Point(8, 16);
			this.btnPageInfo.Name = "btnPageInfo";
			this.btnPageInfo.Size = new System.Drawing.Size(152, 23);
			this.btnPageInfo.TabIndex = 0;
			this.btnPageInfo.Text = "Show Page Info Panels";
			this.btnPageInfo.Click += new System.EventHandler(this.btnPageInfo_Click);
			// 
			// gbHomePage
			// 
			this.gbHomePage.Controls.Add(this.labPage);
			this.gbHomePage.Controls.Add(this.label5);
			this.gbHomePage.Controls.Add(this.labMethodology);
			this.gbHomePage.Controls.Add(this.btnHomePage);
			this.gbHomePage.Controls.Add(this.labHomePage);
			this.gbHomePage.Location = new System.Drawing.Point(8, 717);
			this.gbHomePage.Name = "gbHomePage";
			this.gbHomePage.Size = new System.Drawing.Size(360, 112);
			this.gbHomePage.TabIndex = 7;
			this.gbHomePage.TabStop = false;
			this.gbHomePage.Text = "DORVIZA Home Page";
			// 
			// labPage
			// 
			this.labPage.Location = new System.Drawing.Point(96, 48);
			this.labPage.Name = "labPage";
			this.labPage.Size = new System.Drawing.Size(256, 16);
			this.labPage.TabIndex = 6;
			this.labPage.Text = "DORVIZA Home Page:";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 48);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 16);
			this.label5.TabIndex = 5;
			this.label5.Text = "Page:";
			// 
			// labMethodology
			// 
			this.labMethodology.Location = new System.Drawing.Point(96, 24);
			this.labMethodology.Name = "labMethodology";
			this.labMethodology.Size = new System.Drawing.Size(256, 16);
			this.labMethodology.TabIndex = 2;
			this.labMethodology.Text = "DORVIZA Home Page:";
			// 
			// btnHomePage
			// 
			this.btnHomePage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHomePage.Location = new System.Drawing.Point(104, 72);
			this.btnHomePage.Name = "btnHomePage";
			this.btnHomePage.Size = new System.Drawing.Size(144, 23);
			this.btnHomePage.TabIndex = 1;
			this.btnHomePage.Text = "Use current page";
			this.btnHomePage.Click += new System.EventHandler(this.btnHomePage_Click);
			// 
			// labHomePage
			// 
			this.labHomePage.Location = new System.Drawing.Point(8, 24);
			this.labHomePage.Name = "labHomePage";
			this.labHomePage.Size = new System.Drawing.Size(80, 16);
			this.labHomePage.TabIndex = 0;
			this.labHomePage.Text = "Methodology:";
			// 
			// btnDebugInfo
			// 
			this.btnDebugInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDebugInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDebugInfo.Location = new System.Drawing.Point(8, 850);
			this.btnDebugInfo.Name = "btnDebugInfo";
			this.btnDebugInfo.Size = new System.Drawing.Size(88, 23);
			this.btnDebugInfo.TabIndex = 8;
			this.btnDebugInfo.Text = "DORVIZA Setup...";
			this.btnDebugInfo.Click += new System.EventHandler(this.btnDebugInfo_Click);
			// 
			// ShowSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 890);
			this.Controls.Add(this.btnDebugInfo);
			this.Controls.Add(this.gbHomePage);
			this.Controls.Add(this.gbMainUI);
			this.Controls.Add(this.gbDataManagement);
			this.Controls.Add(this.btnPageSetup);
			this.Controls.Add(this.gbAppInfo);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.gbSupport);
			this.Controls.Add(this.gbSettings);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(386, 922);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(386, 922);
			this.Name = "ShowSettings";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.ShowSettings_Load);
			this.gbAppInfo.ResumeLayout(false);
			this.gbSupport.ResumeLayout(false);
			this.gbDataManagement.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.gbMainUI.ResumeLayout(false);
			this.gbMainUI.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinHistory)).EndInit();
			this.gbHomePage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gets/sets the license used by the app, replaced when the user registers.
		/// </summary>
		public Elrora.Licensing.ExtendedLicense License
		{
			// No null check is made; the Load handler and getProdName dereference whatever is
			// stored here.
			get { return _license; }
			set { _license = value; }
		}

		/// <summary>
		/// Gets/sets the registered message.
		/// </summary>
		public string RegisteredMessage
		{
			// Only stored and returned; nothing else in this class reads _regMessage.
			get { return _regMessage; }
			set { _regMessage = value; }
		}

		/// <summary>
		/// sets the current browser used for the page setup.
		/// </summary>
		public Ixbeto.DORVIZA.UI.ContentManagerEx Browser
		{
			// Write-only; btnPageSetup_Click calls DoPageSetup on whatever was assigned.
			set { _cvMain = value; }
		}

		/// <summary>
		/// Returns the version number of Internet Explorer that was installed on the machine.
		/// </summary>
		private string readIEVersion()
		{
			// OpenSubKey returns null for a missing key and GetValue returns null for a missing
			// value, and either one makes the chained call throw NullReferenceException, which is
			// turned into the placeholder text.
			try
			{
				Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer");			
				return rk.GetValue("Version").ToString();
			}
			catch (System.NullReferenceException)
			{
				return "[None found]";
			}
		}

		/// <summary>
		/// appends information specific to a trial version of DORVIZA to the app name string
		/// </summary>
		/// <returns>name of the DORVIZA application</returns>
		private string getProdName()
		{
            // Example: a trial license turns the product name into the name followed by " - Trial
            // Version"; a full license leaves it unchanged.
            string appName = Application.ProductName;

            if (_license.IsTrial)
                appName += " - Trial Version";

            return appName;
		}

		/// <summary>
		/// Returns the full installation version number of MDAC on the machine
		/// </summary>
		/// <returns></returns>
		private string readMDACVersion()
		{
			// Same pattern as readIEVersion: a missing key or missing value ends in the
			// NullReferenceException handler and the placeholder.
			try
			{
				Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\DataAccess");			

				return rk.GetValue("FullInstallVer").ToString();
			}
			catch (System.NullReferenceException)
			{
				return "[None found]";
			}
		}

		/// <summary>
		/// Returns the version number of .Net Framework install on this machine
		/// </summary>
		/// <remarks>
		/// A full description of what this code should look like can be found at http://support.microsoft.com/?kbid=318785.
		/// I did attempt to adhere to it, but the actual setup of directories is nothing like the description,
		/// so I adapted it instead.
		/// </remarks>
		private string readDotNetVersion()
		{
			// Builds a semicolon-terminated list, one entry per installed framework found under
			// the NDP key.
			string returnString;
			Microsoft.Win32.RegistryKey rkParent;
			string[] SubKeys;
			
			try
			{
				returnString = "";
			
				rkParent = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
				// Each subkey is checked in one of two ways: directly through its Install value,
				// or, when that is absent, through Setup\InstallSuccess.
				SubKeys = rkParent.GetSubKeyNames();

				foreach (string sk in SubKeys)
				{
					Microsoft.Win32.RegistryKey rkSubKey = rkParent.OpenSubKey(sk);
					object installedNetFrameworkVer = rkSubKey.GetValue("Install");

					if (installedNetFrameworkVer != null)
					{
						// Direct case: a subkey whose Install value is 1 contributes its own key
						// name, so two such subkeys named A and B give "A;B;".
						int installValue = (int)installedNetFrameworkVer;
						if (installValue == 1)
							returnString = returnString + sk + ";";	
					}
					else
					{
						// Fallback case: the version text comes from the Setup subkey's Version
						// value instead of the key name, and only when InstallSuccess is 1.
						Microsoft.Win32.RegistryKey rkSPK = rkSubKey.OpenSubKey("Setup");

						// From the directory structure here...
						// SOFTWARE   .
						//	Microsoft\NET Framework Setup       .
						//		NDP                             .
						//		    [Key Name] ?
						//		        Install                 .
						//		        or
						//		        Setup\InstallSuccess    .
						//              [SP#] - Not relevant    .
						//		
						// Key name - On earlier verisons of .Net this would be set to Microsoft\.Net Framework Setup\NDP\1.0, whereas now (anything more recent than NET2003?) it should be Microsoft\.Net Framework Setup\NDP\np.netframeworkver\
						// essentially that means I need to retrieve the installed key from NDP, then test rk.OpenSubKey(Setup).GetValue("InstallSuccess") 
						// get the "Install" value from that.

						
						if (rkSPK != null)
						{
							object successfulInsall = rkSPK.GetValue("InstallSuccess");

							if (successfulInsall != null && (int) successfulInsall == 1)
								returnString = returnString + rkSPK.GetValue("Version").ToString() + ";";
							
						}
					}				
				}

				// An empty string here means the NDP key exists but no subkey qualified; a missing
				// NDP key gives the placeholder instead.
				return returnString;
			}
			catch (System.NullReferenceException)
			{
				return "[None found]";
			}

		}

		/// <summary>
		/// Returns the operating system information the version of DORVIZA is running on
		/// </summary>
		private string getPlatformInfo()
		{
			// The result is four lines: the OS version string, then the IE, MDAC and .NET lines,
			// each filled by its registry reader. The same text is shown in the dialog, copied to
			// the clipboard and written to the debug file.
			StringBuilder sb = new StringBuilder();
            string os = System.Environment.OSVersion.ToString();

			sb.Append(os);
			sb.Append(System.Environment.NewLine);
			sb.AppendFormat("Internet Explorer {0}", readIEVersion());
			sb.Append(System.Environment.NewLine);
			sb.AppendFormat("MDAC {0}", readMDACVersion());
			sb.Append(System.Environment.NewLine);
			sb.AppendFormat(".Net Framework {0}", readDotNetVersion());

			return sb.ToString();
		}


		/// <summary>
		/// Returns the full name / organizations the software is registered to.
		/// Printed on the main about box.
		/// </summary>
		private string getRegInfo()
		{
			StringBuilder sb = new StringBuilder();
			// A null license and a trial license both give the placeholder; otherwise the result
			// is the user on the first line and the organization on the second.
			if (_license != null && !_license.IsTrial)
			{	
				sb.Append(_license.User);
				sb.Append(System.Environment.NewLine);
				sb.Append(_license.Organization);

				return sb.ToString();
			}
			else
				return "[Not registered]";
		}

		/// <summary>
		/// On load routine. Lays out the dialog and fills in the product and settings information.
		/// </summary>
		private void ShowSettings_Load(object sender, System.EventArgs e)
		{
			// only show about
			if (_displayAbout)
			{
				// hide the settings part of the dialog
				gbDataManagement.Visible = false;
				// About mode keeps only the info and support groups, which occupy the top of the
				// dialog, and shrinks the window to 392 so the groups below them fall outside the
				// visible area.
				gbSettings.Visible = false;
				gbMainUI.Visible       = false;
				
                // The minimum and maximum sizes are pinned to the same value so the fixed border
                // cannot be resized; the bottom-anchored buttons move up with the new height.
                this.MinimumSize = new System.Drawing.Size(386, 392);
				this.MaximumSize = new System.Drawing.Size(386, 392);
				this.Height      = 392;
				
				btnDebugInfo.Visible = true;
				btnPageSetup.Visible = false;
				btnDebugInfo.Visible = true;
				this.Text = "About DORVIZA";
			}
			else	// full launch, display all the help stuff
			{
				// Settings mode: the home page labels are filled first, then the info and support
				// groups are hidden and the remaining groups are stacked from the top.
				setUpHomePageLabels();

				btnDebugInfo.Visible = false;
				gbAppInfo.Visible = false;
				gbSupport.Visible = false;

				// The groups are laid edge to edge with no gap. With the designer heights 48, 48,
				// 293 and 112, the tops come out as 16, 64, 112 and 405.
				gbDataManagement.Top = 16;
				
				gbSettings.Top = gbDataManagement.Top + gbDataManagement.Height;
				gbMainUI.Top = gbSettings.Top + gbSettings.Height;
				gbHomePage.Top = gbMainUI.Top + gbMainUI.Height;

				btnDebugInfo.Visible = false;

				// Example with the designer heights: 16 + 48 + 48 + 293 + 112 + 88 = 605, which is
				// used as both the minimum and maximum height.
				int heightNeeded = 16 + gbDataManagement.Height + gbSettings.Height + gbMainUI.Height + gbHomePage.Height + 88;

				this.MinimumSize = new System.Drawing.Size(386, heightNeeded);
				this.MaximumSize = new System.Drawing.Size(386, heightNeeded);
				this.Height = heightNeeded;

			}

			// fill out the license information
			lblProductName.Text    = getProdName();
			// These labels are filled in both modes, so the copy link and the debug file always
			// have the values even when the info group is hidden.
			lblProductVersion.Text = Application.ProductVersion;
			lblPlatformInfo.Text   = getPlatformInfo();
			lblRegInfo.Text        = getRegInfo();
			lblSerialNumber.Text   = _license.SerialNumber;

			// hide the option to unlock the trial version for users who already paid...
			btnRegister.Visible = _license.IsTrial;

            // no email link on Windows 2000...
            lnkEmail.Enabled = !SystemVersion.IsW2K();

			// disable the reset dialogs button?
			btnResetDialogs.Enabled = Settings.AnyDialogsSupressed();

			// disable the buttons re-displaying the user info panels?
			btnShowBanner.Enabled = !Settings.IsBannerVisible;
			// Enabled when either panel is hidden, because the click handler turns both of them
			// back on.
			btnPageInfo.Enabled   = (!Settings.IsRelatedDocsVisible || !Settings.IsPageSummaryVisible);

			// set up the history list spinner control
			spinHistory.Value = Settings.HistoryPageCount;
			// The label has to be refreshed explicitly here, because assigning Value in code does
			// not raise the Scroll event that normally updates it.
			setUpHistoryLabel();

			// hide show main treeview options...
			chktreeViewBranchOption.Checked = Settings.DisplayOneTreeviewBranch;
            // Both checkboxes mirror the stored settings here; btnClose_Click writes them back,
            // and closing the form any other way leaves the stored values as they were.
            chkUserOfficeEditors.Checked = Settings.UseOfficeEditors;

            // finally, tool tips..
			setToolTips();
		}

		/// <summary>
		/// Close the form. Will process the recently used pages setting change.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// store the recently used pages history - tell DORVIZA to trim the menu if required
			if (Settings.HistoryPageCount > spinHistory.Value)
			{
				// The history menu is trimmed only when the count shrinks, for example from 20 to
				// 10; growing from 5 to 10 just stores the new value. The count is saved before
				// the trim runs.
				Settings.HistoryPageCount = spinHistory.Value;
                MenuControllerEx.TrimRecentPagesMenu();
			}
			else
				Settings.HistoryPageCount = spinHistory.Value;

			// hide show main treeview options too..
			Settings.DisplayOneTreeviewBranch = chktreeViewBranchOption.Checked;

		    // library content use MS office editors
            Settings.UseOfficeEditors = chkUserOfficeEditors.Checked;
			
			// Only this OK path saves the slider and checkbox values before closing.
			Close();
		}

		/// <summary>
		/// Set up all the 'mouse overs info' for the buttons.
		/// </summary>
		private void setToolTips()
		{
			// The tooltips are attached to each control once, on load, through the single shared
			// ToolTip component created in the designer container.
			string toolTipMessage = string.Empty;
						
			// first the info panel...
		
			toolTipMessage = "Register your copy of DORVIZA";
			_toolTip.SetToolTip(this.btnRegister, toolTipMessage);

            toolTipMessage = "Copy the DORVIZA info to the clipboard so you can paste it into other applications, such as email.";
            _toolTip.SetToolTip(this.lnkCopy, toolTipMessage);

			// Data management panel

			toolTipMessage = "Visit DORVIZA online";
			_toolTip.SetToolTip(this.lnkSupportUrl, toolTipMessage);				   

			toolTipMessage = "Email DORVIZA support";
			
            _toolTip.SetToolTip(this.lnkEmail, toolTipMessage);
				   
			toolTipMessage = "Backup your DORVIZA content and templates to a file";
			_toolTip.SetToolTip(this.btnBackup, toolTipMessage);				   

			toolTipMessage = "Restore your DORVIZA content and templates from a file";
			_toolTip.SetToolTip(this.btnRestore, toolTipMessage);

			// Settings panel

			toolTipMessage = "Re-enable warning messages, for example when duplicating methodologies.";
			_toolTip.SetToolTip(this.btnResetDialogs, toolTipMessage);


			toolTipMessage = "Edit the page setup for printing pages from within DORVIZA.";
			_toolTip.SetToolTip(this.btnPageSetup, toolTipMessage);
				   
			toolTipMessage = "Show the DORVIZA banner on the main screen.";
			_toolTip.SetToolTip(this.btnShowBanner, toolTipMessage);				   

			toolTipMessage = "Show the DORVIZA page information panels (summary & related documents) on the main screen.";
			_toolTip.SetToolTip(this.btnPageInfo, toolTipMessage);

			toolTipMessage = "How many recently visited pages to remember (range 1 to 25).";
			_toolTip.SetToolTip(this.spinHistory, toolTipMessage);

			toolTipMessage = "Change the DORVIZA tab options.";
			_toolTip.SetToolTip(this.btnTabOptions, toolTipMessage);

			toolTipMessage = "Select the methodologies you want to see in the DORVIZA content view.";
			_toolTip.SetToolTip(this.btnHideMethodologies, toolTipMessage);

			toolTipMessage = "Select to limit the number of branches displayed in the DORVIZA content view to one.";
			_toolTip.SetToolTip(this.chktreeViewBranchOption, toolTipMessage);

            toolTipMessage = "Select to display DORVIZA configuration information.";
			_toolTip.SetToolTip(this.btnDebugInfo, toolTipMessage);

			toolTipMessage = "Select to change the banner on the DORVIZA main screen.";
			_toolTip.SetToolTip(this.btnBranding, toolTipMessage);

			toolTipMessage = "Select to restore the original DORVIZA the banner to the main screen.";
			_toolTip.SetToolTip(this.btnRestoreBanner, toolTipMessage);
            
            toolTipMessage = "Select to use Office editors when editing DORVIZA templates.";
			_toolTip.SetToolTip(this.chkUserOfficeEditors, toolTipMessage);


		}

		/// <summary>
		/// Show the page setup dialog.
		/// </summary>
		private void btnPageSetup_Click(object sender, System.EventArgs e)
		{
			// Throws if the Browser property was never set, because _cvMain is otherwise null.
			_cvMain.DoPageSetup();

		}

		/// <summary>
		/// Copy DORVIZA version/platform/user etc info to the clipboard so the tech supports folks can find it easily.
		/// </summary>
		private void lnkCopy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            StringBuilder sb = new StringBuilder();
			// The text is taken from the labels rather than recomputed, so it matches what Load or
			// registration last displayed.
			sb.AppendFormat("{0} v{1}", lblProductName.Text, lblProductVersion.Text);
			sb.Append(System.Environment.NewLine);
			sb.Append(lblSerialNumber.Text);
			sb.Append(System.Environment.NewLine);
			sb.Append(lblPlatformInfo.Text);
			sb.Append(System.Environment.NewLine);
			sb.Append(lblRegInfo.Text);
			sb.Append(System.Environment.NewLine);

            try
            {
                // The second argument keeps the text on the clipboard after the application exits.
                // Any failure is swallowed so the link never raises an error.
                Clipboard.SetDataObject(sb.ToString(), true);
            }
            catch ( Exception)
            {
                // ignore, useful on terminal services/citrix where you're not allowed to access the clipboard...
            }

		}

		/// <summary>
		/// when the support site link is clicked, this will launch the browser.
		/// </summary>
		private void lnkSupportUrl_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// if W98 or WME, use the Help.ShowHelp function, need new IE...
			if (Ixbeto.DORVIZA.Config.SystemVersion.IsW98() || Ixbeto.DORVIZA.Config.SystemVersion.IsWME())
			{
				// On these older systems the address is opened through Help.ShowHelp; on other
				// systems the app's own Browser.Launch is used.
				Help.ShowHelp(this, "http://www.productsite.example");
			}
			else
				Ixbeto.DORVIZA.UI.Browser.Launch("http://www.productsite.example");
		}

		/// <summary>
		/// on click of the email link...
		/// </summary>
		private void lnkEmail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The mailto address is handed to Help.ShowHelp; the Load handler disables this link
			// on Windows 2000.
			Help.ShowHelp(this, "mailto:support@productsite.example");

		}

		/// <summary>
		/// handles backing stuff up
		/// </summary>
		private void btnBackup_Click(object sender, System.EventArgs e)
		{
            // The reset-dialogs button is re-evaluated after the operation so it matches whatever
            // suppression state is in force afterward.
            BackupController.DoBackup();
            btnResetDialogs.Enabled = Settings.AnyDialogsSupressed();
		}

		/// <summary>
		/// handles restoring stuff
		/// </summary>
		private void btnRestore_Click(object sender, System.EventArgs e)
		{
            // Same refresh as after a backup, because a restore can change the stored settings.
            BackupController.DoRestore();
			btnResetDialogs.Enabled = Settings.AnyDialogsSupressed();
		}

		/// <summary>
		/// resets all the optional warnings back on.
		/// </summary>
		private void btnResetDialogs_Click(object sender, System.EventArgs e)
		{
			// Re-reading the state right after the reset normally disables the button.
			Settings.ResetOptionalWarnings();
			btnResetDialogs.Enabled = Settings.AnyDialogsSupressed();
		}

		/// <summary>
		/// turn on the banner, for end users convenience
		/// </summary>
		private void btnShowBanner_Click(object sender, System.EventArgs e)
		{
			// Written straight to Settings, with no OK needed. The button stays disabled until the
			// dialog is reopened.
			Settings.IsBannerVisible = true;
			btnShowBanner.Enabled = false;
		}

		/// <summary>
		/// reinstate the summary & related docs panel, again for user's ease.
		/// </summary>
		private void btnPageInfo_Click(object sender, System.EventArgs e)
		{
			// Both panels are switched on together, matching the either-hidden test the Load
			// handler uses to enable this button.
			Settings.IsPageSummaryVisible = true;
			Settings.IsRelatedDocsVisible = true;
			btnPageInfo.Enabled = false;
		}

		/// <summary>
		/// update the number of pages label as user drags the spinner.
		/// </summary>
		private void spinHistory_Scroll(object sender, System.EventArgs e)
		{
			setUpHistoryLabel();
		}

		/// <summary>
		/// handles setting up the user's old page history size
		/// </summary>
		private void setUpHistoryLabel()
		{
			// Chooses singular or plural wording: a value of 1 gives "Keep last page", and 7 gives
			// "Keep last 7 pages".
			string labelString = "Keep last page";
		
			if (spinHistory.Value > 1)
				labelString = string.Format("Keep last {0} pages", spinHistory.Value);

			labValue.Text = labelString;
		}

		/// <summary>
		/// Calls the license registration form to ask the user to enter their 
		/// new registration details.
		/// </summary>
		private void btnRegister_Click(object sender, System.EventArgs e)
		{
            // Returns true only when the user completed registration; otherwise nothing in the
            // dialog changes.
            bool registered = _license.ShowRegistrationForm();
			
			// did the user register?
			if (registered)
			{
				// Pumps messages and waits two seconds before the license is validated again.
				Application.DoEvents();
				System.Threading.Thread.Sleep(2000);

				// need to revalidate the license - reversed flow from 1st time launch...
				_license = System.ComponentModel.LicenseManager.Validate(
					typeof(MainLayoutPro), this) as Elrora.Licensing.ExtendedLicense;
				
				// The result of the LicenseManager validation is cast with "as", so a license of
				// any other type would leave _license null for the lines below.
				Application.DoEvents();

				// Refreshes every label that depends on the license, and hides the register button
				// once the license is no longer a trial.
				lblProductName.Text = getProdName();
				lblSerialNumber.Text = _license.SerialNumber;

				// hide the option to unlock the trial version for users who already paid...
				btnRegister.Visible = _license.IsTrial;
				lblRegInfo.Text = getRegInfo();

				// remove the trial version pages!
				if (! _license.IsTrial)
				{
					// For a full license, every document named as the trial page is removed from
					// the content tree, the trial welcome pages are deleted and all documents are
					// made editable again.
					DocumentBaseCollection trialPages = DocumentController.GetDocuments("Free Trial.htm", true);

					foreach(DocumentBase d in trialPages)
					{
                        ContentTreeController.RemoveDocument(d, false);
					}

					// make all the other documents editable again...
					DocumentController.DeleteTrialWelcomePages();
					DocumentController.ToggleUserEditableFlagForAllDocuments(true);
				}
				
				// see if we are running W98 or WME, if so then tell the user to restart 
			// DORVIZA so that they can access the full version...
			if (SystemVersion.IsW98() || SystemVersion.IsWME())
			{
				// On W98 or WME the user is told to restart and the dialog closes, and the event
				// is not raised on that path.
				MessageBox.Show(this,
					"Please restart DORVIZA to complete your registration and access all the great full-version features!",
					"Registration Successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
				
				this.Close();
			}
			else
				{
					// On other systems, subscribers receive the new license through
					// RegistrationEventArgs.
					if (RegistrationSuccessful != null)
					{
						RegistrationEventArgs registeredArgs = new RegistrationEventArgs(_license);
						RegistrationSuccessful(this, registeredArgs);
						Application.DoEvents();
					}
				}

			}


		}

		#region RegistrationSuccessful event


        /// <summary>
        /// Raised only from btnRegister_Click, after a successful registration on systems other
        /// than W98 and WME.
        /// </summary>
        public event RegistrationSuccessfulEventHandler RegistrationSuccessful;

		#endregion




		/// <summary>
		/// when the user selects to set a new home page, use the current document.
		/// </summary>
		private void btnHomePage_Click(object sender, System.EventArgs e)
		{
			// Reachable only when the constructor received a document, because the button is
			// disabled otherwise. The labels are refreshed at once from the stored ID.
			Settings.HomeDocumentID = _currentDocument.ID;
			setUpHomePageLabels();
		}
	   
		/// <summary>
		/// Display the current home page settings.
		/// </summary>
		private void setUpHomePageLabels()
		{
			// When the stored home ID does not match an existing document, a message is shown and
			// the page label is cleared. Otherwise the document and its methodology are looked up
			// by ID and their names are shown.
			if (DocumentController.DocumentExists(Settings.HomeDocumentID, true))
			{
				DocumentBase d = DocumentController.GetDocument(Settings.HomeDocumentID, true);
				Methodology m = MethodologyController.GetMethodology(d.MethodologyID, true);
				labMethodology.Text = m.Name;
				labPage.Text = d.Name;
			}
			else
			{
				labMethodology.Text = "No home page has been set up.";
				labPage.Text = "";
			}
		}

		/// <summary>
		/// Edit what tabs are / are not in use.
		/// </summary>
		private void btnTabOptions_Click(object sender, System.EventArgs e)
		{
			Ixbeto.DORVIZA.UI.TabOptions tabs = new Ixbeto.DORVIZA.UI.TabOptions();
			// Both option dialogs are shown modally and their results are not inspected here.
			tabs.ShowDialog();
		}

		/// <summary>
		/// Edit what methodologies are to be visible to the average user.
		/// </summary>
		private void btnHideMethodologies_Click(object sender, System.EventArgs e)
		{
			Ixbeto.DORVIZA.UI.HideMethodologies methodologies = 
				new Ixbeto.DORVIZA.UI.HideMethodologies();

			methodologies.ShowDialog();
		}

		/// <summary>
		/// displays a temp file containing debug info - useful for tech support staff
		/// </summary>
		private void btnDebugInfo_Click(object sender, System.EventArgs e)
		{
			try
			{
				string docDetails = string.Empty;
				// get the doc info
				int currentDocument = -1;

                // The -1 start value is overwritten at once; the document details are only added
                // when the ID refers to an existing document.
                currentDocument = SectionTabsController.GetCurrentDocumentID();

				if (DocumentController.DocumentExists(currentDocument, true))
				{
					Document currentDoc = DocumentController.GetDocument(currentDocument, true);

                   if (currentDoc != null)
                        docDetails = string.Format("Document details - {0}", currentDoc.ToString());
				}
				
				// The report is written to a fixed path on drive C, overwriting any earlier copy,
				// and is closed before Notepad opens it.
				TextWriter tw = new StreamWriter("C:\\DORVIZA.txt");
				tw.WriteLine(this.getPlatformInfo());
				tw.WriteLine(string.Format("User name - {0}", System.Environment.UserName));
				tw.WriteLine(string.Format("User domain name - {0}", System.Environment.UserDomainName));
				
				if (docDetails != "")
					tw.WriteLine(docDetails);

				tw.Close();

				// Two separate Notepad processes are started: one for the report and one for the
				// per-user UserData.xml under local application data, the company name and the
				// product name.
				Process run = new Process();
				run.StartInfo.FileName = @"notepad.exe";
				run.StartInfo.Arguments = @"C:\DORVIZA.txt";
				run.Start();

				// user data xml file
				string path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.CompanyName);
				path = Path.Combine(path, Application.ProductName);
				string file = Path.Combine(path, "UserData.xml");

				Process runUserData = new Process();
				runUserData.StartInfo.FileName = @"notepad.exe";
				runUserData.StartInfo.Arguments = file;
				runUserData.Start();


			}
			catch(Exception ex)
			{
				// Any failure along the way, whether writing the file or starting a process, ends
				// here with the message shown to the user.
				MessageBox.Show(string.Format("An error occurred getting DORVIZA setup information.{0}{0}{1}", 
					System.Environment.NewLine, ex.Message),
					"Failed to get debug data.", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// On button click - raise a file open dialog, user selects image file to use for the DORVIZA main banner from this point on.
		/// </summary>
		private void btnBranding_Click(object sender, System.EventArgs e)
		{
			fdImage.Filter = "Image files (*.jpg, *.jpeg)|*.jpg;*.jpeg;)";
			
			if (fdImage.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// The chosen image is copied over a fixed file name in the temp folder. The
					// flag is set only after the copy succeeds, and the new banner takes effect at
					// the next start.
					File.Copy(fdImage.FileName, Path.Combine(Settings.DORVIZATempFilePath, "DORVIZABanner.jpg"), true);

					MessageBox.Show("Your banner will be applied to the main screen the next time you start DORVIZA.",
						"Banner updated", MessageBoxButtons.OK, MessageBoxIcon.Information);
					
					Settings.IsBrandingApplied = true;
				}
				catch(IOException)
				{
					// Only IOException is caught here, for example when the existing banner file
					// cannot be overwritten.
					MessageBox.Show("DORVIZA could not overwrite the existing banner, please restart DORVIZA before trying again.");
				}
			}
		}

		/// <summary>
		/// Changed my mind, they can have the DORVIZA logo back if they like.
		/// </summary>
		private void btnRestoreBanner_Click(object sender, System.EventArgs e)
		{
			// Only the flag is cleared; the copied banner file is left in place.
			Settings.IsBrandingApplied = false;
					
			MessageBox.Show("The original DORVIZA banner will be restored to the main screen the next time you start DORVIZA.","Banner restored",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#region Private Fields
		private bool _ALT_CTRL_Keys_Pressed;
		private string _regMessage = "";		
		/// <summary>
		/// The default is always replaced by the constructor argument before Load runs.
		/// </summary>
		private bool _displayAbout = true;
		#endregion

	}
}
