/*
 * A toolbar control that shows a row of picture buttons and turns each button's click into a
 * public event raised by the bar itself. The constructor builds every child control, loading each
 * button's normal, hover and disabled images from the control's resources. Host code may call
 * StandardSetup or EducationalSetup to hide some buttons and slide the rest left. It can switch
 * buttons on or off through the Enabled properties and subscribe to the events. The bar holds no
 * state of its own; enabled and visible state lives on the child buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Summary description for ButtonBar.
	/// </summary>
	public class DORVIZAButtonBar : UserControl
	{
		/// <summary>
		/// Buttons sit at fixed left edges, each the previous edge plus the previous width: back 5,
		/// forward 65 (5 + 60), previous 143 (65 + 78), home 197, create 264, edit 336, export 391,
		/// import 463, print 535, settings 598. Next sits apart at 816.
		/// </summary>
		private PictureButton rbForward;
		private PictureButton rbNext;
		private PictureButton rbPrevious;
		/// <summary>
		/// A one-pixel strip docked to the top edge, sharing its colour with panel1 below.
		/// </summary>
		private System.Windows.Forms.Panel pnlTopGreyLine;
		private PictureButton rbPrint;
		private PictureButton rbExport;
		private PictureButton rbImport;
		private PictureButton rbEdit;
		private PictureButton rbCreate;
		private PictureButton rbHome;
		private PictureButton rbSettings;
		private PictureButton rbBack;
		/// <summary>
		/// A three-pixel strip at y 33 of the 36-pixel bar, anchored bottom, left and right so it
		/// stretches with the bar's width.
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		

		/// <summary>
		/// Each event carries EventArgs.Empty, so a handler learns which action was chosen only
		/// from the event it subscribed to.
		/// </summary>
		public event EventHandler Print;		
		public event EventHandler Export;
		public event EventHandler Import;
		public event EventHandler Edit;
		public event EventHandler Create;	
		public event EventHandler Home;
		public event EventHandler Settings;
		public event EventHandler Forward;
		public event EventHandler Back;
		public event EventHandler Next;
		public event EventHandler Previous;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Image resources are looked up by keys built from each control name, so renaming a button
		/// means renaming its resource entries too.
		/// </summary>
		public DORVIZAButtonBar()
		{
			
			// This call is required by the Windows.Forms Designer
			InitializeComponent();

		}

	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; when disposing is false,
			// only the base class runs.
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			// The base UserControl dispose also disposes the child buttons and panels added to
			// Controls.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DORVIZAButtonBar));
			this.rbForward = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbNext = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbPrevious = new Ixbeto.DORVIZA.UI.PictureButton();
			this.pnlTopGreyLine = new System.Windows.Forms.Panel();
			this.rbPrint = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbExport = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbImport = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbEdit = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbCreate = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbHome = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbSettings = new Ixbeto.DORVIZA.UI.PictureButton();
			this.rbBack = new Ixbeto.DORVIZA.UI.PictureButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// rbForward
			// 
			this.rbForward.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbForward.BackColor = System.Drawing.Color.Transparent;
			this.rbForward.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbForward.DisabledImage")));
			this.rbForward.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbForward.HoverImage")));
			this.rbForward.Image = ((System.Drawing.Image)(resources.GetObject("rbForward.Image")));
			this.rbForward.Location = new System.Drawing.Point(65, 1);
			this.rbForward.Name = "rbForward";
			this.rbForward.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbForward.NormalImage")));
			this.rbForward.Size = new System.Drawing.Size(78, 36);
			this.rbForward.TabIndex = 6;
			this.rbForward.TabStop = false;
			this.rbForward.ToolTipText = "Move forward in your navigation history";
			this.rbForward.Click += new System.EventHandler(this.btnForward_Click);
			// 
			// rbNext
			// 
			this.rbNext.BackColor = System.Drawing.Color.Transparent;
			this.rbNext.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbNext.DisabledImage")));
			this.rbNext.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbNext.HoverImage")));
			this.rbNext.Image = ((System.Drawing.Image)(resources.GetObject("rbNext.Image")));
			this.rbNext.Location = new System.Drawing.Point(816, 0);
			this.rbNext.Name = "rbNext";
			this.rbNext.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbNext.NormalImage")));
			this.rbNext.Size = new System.Drawing.Size(28, 35);
			this.rbNext.TabIndex = 6;
			this.rbNext.TabStop = false;
			this.rbNext.ToolTipText = "View next document in Contents panel";
			this.rbNext.Visible = false;
			this.rbNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// rbPrevious
			// 
			this.rbPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbPrevious.BackColor = System.Drawing.Color.Transparent;
			this.rbPrevious.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbPrevious.DisabledImage")));
			this.rbPrevious.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbPrevious.HoverImage")));
			this.rbPrevious.Image = ((System.Drawing.Image)(resources.GetObject("rbPrevious.Image")));
			this.rbPrevious.Location = new System.Drawing.Point(143, 1);
			this.rbPrevious.Name = "rbPrevious";
			this.rbPrevious.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbPrevious.NormalImage")));
			this.rbPrevious.Size = new System.Drawing.Size(54, 36);
			this.rbPrevious.TabIndex = 6;
			this.rbPrevious.TabStop = false;
			this.rbPrevious.ToolTipText = "View previous document in Contents panel";
			this.rbPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// pnlTopGreyLine
			// 
			this.pnlTopGreyLine.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(167)), ((System.Byte)(170)), ((System.Byte)(149)));
			this.pnlTopGreyLine.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTopGreyLine.Location = new System.Drawing.Point(0, 0);
			this.pnlTopGreyLine.Name = "pnlTopGreyLine";
			this.pnlTopGreyLine.Size = new System.Drawing.Size(888, 1);
			this.pnlTopGreyLine.TabIndex = 7;
			// 
			// rbPrint
			// 
			this.rbPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbPrint.BackColor = System.Drawing.Color.Transparent;
			this.rbPrint.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbPrint.DisabledImage")));
			this.rbPrint.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbPrint.HoverImage")));
			this.rbPrint.Image = ((System.Drawing.Image)(resources.GetObject("rbPrint.Image")));
			this.rbPrint.Location = new System.Drawing.Point(535, 1);
			this.rbPrint.Name = "rbPrint";
			this.rbPrint.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbPrint.NormalImage")));
			this.rbPrint.Size = new System.Drawing.Size(63, 36);
			this.rbPrint.TabIndex = 8;
			this.rbPrint.TabStop = false;
			this.rbPrint.ToolTipText = "Print selected content";
			this.rbPrint.Click += new System.EventHandler(this.rbPrint_Click);
			// 
			// rbExport
			// 
			this.rbExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbExport.BackColor = System.Drawing.Color.Transparent;
			this.rbExport.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbExport.DisabledImage")));
			this.rbExport.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbExport.HoverImage")));
			this.rbExport.Image = ((System.Drawing.Image)(resources.GetObject("rbExport.Image")));
			this.rbExport.Location = new System.Drawing.Point(391, 1);
			this.rbExport.Name = "rbExport";
			this.rbExport.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbExport.NormalImage")));
			this.rbExport.Size = new System.Drawing.Size(72, 36);
			this.rbExport.TabIndex = 9;
			this.rbExport.TabStop = false;
			this.rbExport.ToolTipText = "Export DORVIZA content";
			this.rbExport.Click += new System.EventHandler(this.rbExport_Click);
			// 
			// rbImport
			// 
			this.rbImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbImport.BackColor = System.Drawing.Color.Transparent;
			this.rbImport.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbImport.DisabledImage")));
			this.rbImport.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbImport.HoverImage")));
			this.rbImport.Image = ((System.Drawing.Image)(resources.GetObject("rbImport.Image")));
			this.rbImport.Location = new System.Drawing.Point(463, 1);
			this.rbImport.Name = "rbImport";
			this.rbImport.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbImport.NormalImage")));
			this.rbImport.Size = new System.Drawing.Size(72, 36);
			this.rbImport.TabIndex = 10;
			this.rbImport.TabStop = false;
			this.rbImport.ToolTipText = "Import DORVIZA content";
			this.rbImport.Click += new System.EventHandler(this.rbImport_Click);
			// 
			// rbEdit
			// 
			this.rbEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbEdit.BackColor = System.Drawing.Color.Transparent;
			this.rbEdit.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbEdit.DisabledImage")));
			this.rbEdit.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbEdit.HoverImage")));
			this.rbEdit.Image = ((System.Drawing.Image)(resources.GetObject("rbEdit.Image")));
			this.rbEdit.Location = new System.Drawing.Point(336, 1);
			this.rbEdit.Name = "rbEdit";
			this.rbEdit.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbEdit.NormalImage")));
			this.rbEdit.Size = new System.Drawing.Size(55, 36);
			this.rbEdit.TabIndex = 11;
			this.rbEdit.TabStop = false;
			this.rbEdit.ToolTipText = "Edit selected DORVIZA content";
			this.rbEdit.Click += new System.EventHandler(this.rbEdit_Click);
			// 
			// rbCreate
			// 
			this.rbCreate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbCreate.BackColor = System.Drawing.Color.Transparent;
			this.rbCreate.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbCreate.DisabledImage")));
			this.rbCreate.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbCreate.HoverImage")));
			this.rbCreate.Image = ((System.Drawing.Image)(resources.GetObject("rbCreate.Image")));
			this.rbCreate.Location = new System.Drawing.Point(264, 1);
			this.rbCreate.Name = "rbCreate";
			this.rbCreate.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbCreate.NormalImage")));
			this.rbCreate.Size = new System.Drawing.Size(72, 36);
			this.rbCreate.TabIndex = 12;
			this.rbCreate.TabStop = false;
			this.rbCreate.ToolTipText = "Create new DORVIZA content";
			this.rbCreate.Click += new System.EventHandler(this.rbCreate_Click);
			// 
			// rbHome
			// 
			this.rbHome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbHome.BackColor = System.Drawing.Color.Transparent;
			this.rbHome.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbHome.DisabledImage")));
			this.rbHome.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbHome.HoverImage")));
			this.rbHome.Image = ((System.Drawing.Image)(resources.GetObject("rbHome.Image")));
			this.rbHome.Location = new System.Drawing.Point(197, 1);
			this.rbHome.Name = "rbHome";
			this.rbHome.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbHome.NormalImage")));
			this.rbHome.Size = new System.Drawing.Size(67, 36);
			this.rbHome.TabIndex = 13;
			this.rbHome.TabStop = false;
			this.rbHome.ToolTipText = "Go to your home page";
			this.rbHome.Click += new System.EventHandler(this.rbHome_Click);
			// 
			// rbSettings
			// 
			this.rbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbSettings.BackColor = System.Drawing.Color.Transparent;
			this.rbSettings.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbSettings.DisabledImage")));
			this.rbSettings.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbSettings.HoverImage")));
			this.rbSettings.Image = ((System.Drawing.Image)(resources.GetObject("rbSettings.Image")));
			this.rbSettings.Location = new System.Drawing.Point(598, 1);
			this.rbSettings.Name = "rbSettings";
			this.rbSettings.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbSettings.NormalImage")));
			this.rbSettings.Size = new System.Drawing.Size(82, 36);
			this.rbSettings.TabIndex = 14;
			this.rbSettings.TabStop = false;
			this.rbSettings.ToolTipText = "View your DORVIZA settings";
			this.rbSettings.Click += new System.EventHandler(this.rbSettings_Click);
			// 
			// rbBack
			// 
			this.rbBack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.rbBack.BackColor = System.Drawing.Color.Transparent;
			this.rbBack.DisabledImage = ((System.Drawing.Image)(resources.GetObject("rbBack.DisabledImage")));
			this.rbBack.HoverImage = ((System.Drawing.Image)(resources.GetObject("rbBack.HoverImage")));
			this.rbBack.Image = ((System.Drawing.Image)(resources.GetObject("rbBack.Image")));
			this.rbBack.Location = new System.Drawing.Point(5, 1);
			this.rbBack.Name = "rbBack";
			this.rbBack.NormalImage = ((System.Drawing.Image)(resources.GetObject("rbBack.NormalImage")));
			this.rbBack.Size = new System.Drawing.Size(60, 36);
			this.rbBack.TabIndex = 15;
			this.rbBack.TabStop = false;
			this.rbBack.ToolTipText = "Move back in your navigation history";
			this.rbBack.Click += new System.EventHandler(this.rbBack_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(167)), ((System.Byte)(170)), ((System.Byte)(149)));
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Location = new System.Drawing.Point(0, 33);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(888, 3);
			this.panel1.TabIndex = 16;
			// 
			// DORVIZAButtonBar
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(243)), ((System.Byte)(243)), ((System.Byte)(241)));
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.rbBack);
			this.Controls.Add(this.rbSettings);
			this.Controls.Add(this.rbHome);
			this.Controls.Add(this.rbCreate);
			this.Controls.Add(this.rbEdit);
			this.Controls.Add(this.rbImport);
			this.Controls.Add(this.rbExport);
			this.Controls.Add(this.rbPrint);
			this.Controls.Add(this.pnlTopGreyLine);
			this.Controls.Add(this.rbForward);
			this.Controls.Add(this.rbNext);
			this.Controls.Add(this.rbPrevious);
			this.Name = "DORVIZAButtonBar";
			this.Size = new System.Drawing.Size(888, 36);
			this.Load += new System.EventHandler(this.ButtonBar_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Tool bar setup

		/// <summary>
		/// Hides the create, edit and import buttons and moves the rest left to fixed positions to
		/// close the gap. Create began at 264, so export takes 264, print 336 (264 + export width
		/// 72) and settings 399 (336 + print width 63). Back, forward, previous and home keep their
		/// places.
		/// </summary>
		public void StandardSetup()
		{
			
			// This runs after construction; calling it twice gives the same result because every
			// position is absolute, not an offset.
			rbImport.Visible = false;
			rbEdit.Visible = false;
			rbCreate.Visible = false;
			rbExport.Left = 264;
			rbPrint.Left = 336;
			rbSettings.Left = 399;
			
		}

		/// <summary>
		/// Works like StandardSetup but also hides export, so print moves to 264 and settings to
		/// 327 (264 + 63). The positions are absolute, so any change to a button width means
		/// updating these numbers. Neither setup makes a hidden button visible again.
		/// </summary>
		public void EducationalSetup()
		{
		
			
			rbExport.Visible = false;
			rbImport.Visible = false;
			rbEdit.Visible = false;
			rbCreate.Visible = false;
			rbPrint.Left = 264;
			rbSettings.Left = 327;

		}

		#endregion

		/// <summary>
		/// These Enabled properties also work on hidden buttons. A setup mode hides a button but
		/// leaves its enabled state unchanged.
		/// </summary>
		public bool SettingsEnabled
		{

			get
			{
				return this.rbSettings.Enabled;
			}

			set
			{
				this.rbSettings.Enabled = value;
			}
		}

		public bool HomeEnabled
		{

			get
			{
				return this.rbHome.Enabled;
			}

			set
			{
				this.rbHome.Enabled = value;
			}
		}

		public bool CreateEnabled
		{

			get
			{
				return this.rbCreate.Enabled;
			}

			set
			{
				this.rbCreate.Enabled = value;
			}
		}

		public bool EditEnabled
		{

			get
			{
				return this.rbEdit.Enabled;
			}

			set
			{
				this.rbEdit.Enabled = value;
			}
		}


		public bool ImportEnabled
		{

			get
			{
				return this.rbImport.Enabled;
			}

			set
			{
				this.rbImport.Enabled = value;
			}
		}

		public bool ExportEnabled
		{

			get
			{
				return this.rbExport.Enabled;
			}

			set
			{
				this.rbExport.Enabled = value;
			}
		}

		public bool PrintEnabled
		{

			get
			{
				return this.rbPrint.Enabled;
			}

			set
			{
				this.rbPrint.Enabled = value;
			}
		}

		public bool BackEnabled
		{

			get
			{
				return this.rbBack.Enabled;
			}

			set
			{
				this.rbBack.Enabled = value;
			}
		}

		public bool ForwardEnabled
		{

			get
			{
				return this.rbForward.Enabled;
			}

			set
			{
				this.rbForward.Enabled = value;
			}
		}

		/// <summary>
		/// The next button is hidden when created and nothing here shows it, so this flag has no
		/// visible effect.
		/// </summary>
		public bool NextEnabled
		{
			get
			{
				return this.rbNext.Enabled;
			}
			set
			{
				this.rbNext.Enabled = value;
			}
		}
		
		/// <summary>
		/// The previous button is visible from the start and neither setup hides it, so unlike
		/// NextEnabled this flag shows on screen.
		/// </summary>
		public bool PreviousEnabled
		{
			get
			{
				return this.rbPrevious.Enabled;
			}
			set
			{
				this.rbPrevious.Enabled = value;
			}
		}

		/// <summary>
		/// Each click handler raises its event with this bar as sender, not the clicked button. It
		/// checks for null because an event with no subscribers is null.
		/// </summary>
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			if (Next != null)
			{
				Next(this, System.EventArgs.Empty);
			}
		}

		private void btnForward_Click(object sender, System.EventArgs e)
		{
			if(Forward != null)
			{
				Forward(this, System.EventArgs.Empty);
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			if(Back != null)
			{
				Back(this, System.EventArgs.Empty);
			}
		}

		private void btnPrevious_Click(object sender, System.EventArgs e)
		{
			if (Previous != null)
			{
				Previous(this, System.EventArgs.Empty);
			}
		}

		
		
		private void ButtonBar_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The click is wired to the control, not its position, so print still raises its event
		/// after either setup moves it.
		/// </summary>
		private void rbPrint_Click(object sender, System.EventArgs e)
		{
			if (Print != null)
			{
				Print(this, System.EventArgs.Empty);
			}
		}

		private void rbExport_Click(object sender, System.EventArgs e)
		{
			if (Export != null)
			{
				Export(this, System.EventArgs.Empty);
			}
		}

		private void rbImport_Click(object sender, System.EventArgs e)
		{
			if (Import != null)
			{
				Import(this, System.EventArgs.Empty);
			}
		}

		private void rbEdit_Click(object sender, System.EventArgs e)
		{
			if (Edit != null)
			{
				Edit(this, System.EventArgs.Empty);
			}
		}

		private void rbCreate_Click(object sender, System.EventArgs e)
		{
			if (Create != null)
			{
				Create(this, System.EventArgs.Empty);
			}
		}

		private void rbHome_Click(object sender, System.EventArgs e)
		{
			if (Home != null)
			{
				Home(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Settings ends up as the rightmost visible button after either setup, at 399 or 327.
		/// </summary>
		private void rbSettings_Click(object sender, System.EventArgs e)
		{
			if (Settings != null)
			{
				Settings(this, System.EventArgs.Empty);
			}
		}

		private void rbBack_Click(object sender, System.EventArgs e)
		{
			if(Back != null)
			{
				Back(this, System.EventArgs.Empty);
			}
		}
	}
}
