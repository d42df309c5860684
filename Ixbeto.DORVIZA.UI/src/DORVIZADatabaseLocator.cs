/*
 * A modal WinForms dialog asks where the database lives and leaves the chosen folder in the public
 * path field for the caller to read after it closes. The constructor flag picks the dialog that
 * the Find button opens: either a file dialog preset to DORVIZAUser.dat or a folder browser. On
 * Load, the same flag picks which embedded RTF text is shown. The picker handlers fill both the
 * text box and path. OK then derives path again from the text box, so anything typed by hand
 * replaces what a picker set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Resources;

namespace Ixbeto.DORVIZA.UI{
	public class DORVIZADatabaseLocator : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtDatabaseLocation;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.Label label1;
		private bool _isClientInstall;
		/// <summary>
		/// A picker sets this as soon as it returns OK. Clicking OK overwrites it from the text
		/// box, so its final value always follows the text box.
		/// </summary>
		public string path = "";
		private System.Windows.Forms.FolderBrowserDialog fdFindDir;
		private System.Windows.Forms.OpenFileDialog fdOpen;

		/// <summary>
		/// A client install picks the DORVIZAUser.dat file itself; otherwise a folder is picked and
		/// btnFind keeps its "Search" text.
		/// </summary>
		public DORVIZADatabaseLocator(bool isClientInstall)
		{
			InitializeComponent();
			_isClientInstall = isClientInstall;
			// The Find click handler is attached here rather than in InitializeComponent, so each
			// instance gets only one of btnFind_Click or btnSave_Click.
			if(_isClientInstall)
			{
				btnFind.Text = "&Find...";
				btnOK.Text = "&OK";
				btnFind.Click += new EventHandler(btnFind_Click);
				
			}
			else
			{
				btnFind.Click += new EventHandler(btnSave_Click);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DORVIZADatabaseLocator));
			this.txtDatabaseLocation = new System.Windows.Forms.TextBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.fdFindDir = new System.Windows.Forms.FolderBrowserDialog();
			this.btnOK = new System.Windows.Forms.Button();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.fdOpen = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// txtDatabaseLocation
			// 
			this.txtDatabaseLocation.Location = new System.Drawing.Point(112, 120);
			this.txtDatabaseLocation.Name = "txtDatabaseLocation";
			this.txtDatabaseLocation.Size = new System.Drawing.Size(344, 20);
			this.txtDatabaseLocation.TabIndex = 2;
			this.txtDatabaseLocation.Text = "";
			// 
			// btnFind
			// 
			this.btnFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFind.Location = new System.Drawing.Point(464, 120);
			this.btnFind.Name = "btnFind";
			this.btnFind.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.btnFind.TabIndex = 4;
			this.btnFind.Text = "S&earch ...";
			// 
			// fdFindDir
			// 
			this.fdFindDir.Description = "Locate the DORVIZA database";
			this.fdFindDir.SelectedPath = "C:\\";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(464, 160);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&Save";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextBox1.Location = new System.Drawing.Point(16, 0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(522, 104);
			this.richTextBox1.TabIndex = 1;
			this.richTextBox1.Text = "\nWe now need to set the DORVIZA database datasource on your server.\n \nPlease use the " +
				"“Find” button to select the location of the DORVIZA database. Then select “OK” to s" +
				"ave and proceed.";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 32);
			this.label1.TabIndex = 5;
			this.label1.Text = "DORVIZA Database Location";
			// 
			// fdOpen
			// 
			this.fdOpen.FileName = "DORVIZAUser.dat";
			// 
			// DORVIZADatabaseLocator
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(554, 192);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.richTextBox1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.txtDatabaseLocation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DORVIZADatabaseLocator";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Locate DORVIZA Database";
			this.Load += new System.EventHandler(this.DORVIZADatabaseLocator_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// btnOK carries DialogResult.OK, so the form closes after this runs and path holds the
		/// chosen folder.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//validate the directory chosen - should contain the DORVIZAUser.dat file
			if (txtDatabaseLocation.Text != "")
			{			
				int iLocated;
				// A case-insensitive match anywhere in the text means a file was given, so only
				// its folder is kept: "C:\Data\DORVIZAUser.dat" gives "C:\Data". Any other text is
				// taken as the folder; empty text gives an empty path.
				iLocated = txtDatabaseLocation.Text.ToLower().IndexOf("dorvizauser.dat");
				if (iLocated != -1)
				{
				path = Path.GetDirectoryName(txtDatabaseLocation.Text);
				}
				else
				{
					path = txtDatabaseLocation.Text;
				}
			}
			else
			{
				path="";
			}

		}

		private void btnFind_Click(object sender, System.EventArgs e)
		{
			if (fdOpen.ShowDialog() == DialogResult.OK)
			{
				txtDatabaseLocation.Text = fdOpen.FileName;
				// The text box keeps the full file name. OK later cuts it back to this same folder
				// through the file-name match.
				path = Path.GetDirectoryName(fdOpen.FileName);
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (fdFindDir.ShowDialog() == DialogResult.OK)
			{
				txtDatabaseLocation.Text = fdFindDir.SelectedPath;
				// A folder browser result is already a folder, so it is used as it is.
				path = fdFindDir.SelectedPath;
			}
		}

		private void DORVIZADatabaseLocator_Load(object sender, System.EventArgs e)
		{
			Stream inStream;

			if (_isClientInstall)
			{
				inStream = this.GetType().Assembly.GetManifestResourceStream("Ixbeto.DORVIZA.UI.Resources.LocateDatabaseClient.rtf");
			}
			else
			{
				inStream = this.GetType().Assembly.GetManifestResourceStream("Ixbeto.DORVIZA.UI.Resources.LocateDatabaseServer.rtf");
			}

			// Without the embedded resource the designer text stays in place.
			if (inStream != null)
			{
				// Clearing the text first lets the loaded RTF replace the designer text
				// completely.
				richTextBox1.Text = "";
				StreamReader sr = new StreamReader(inStream);
				richTextBox1.LoadFile(inStream, RichTextBoxStreamType.RichText);
				// LoadFile reads inStream directly. Closing the reader also closes that stream.
				sr.Close();
			}

		}

	}
}
