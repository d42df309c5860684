/*
 * A modal dialog that collects an email address, typed twice, and optional proxy server details,
 * then closes with DialogResult.OK once they pass validation. The proxy link shows or hides the
 * proxy group box and flips proxyDetailsEntered. The OK handler reads that flag to decide whether
 * the proxy fields must be filled in. The public getters read the controls directly, so they
 * return whatever the boxes hold at the moment they are called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Resources;

namespace Elrora.Licensing
{
	internal class TrialExtensionForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// True while the proxy group is expanded. It is flipped only by the link handler, decides
		/// whether OK demands proxy fields, and is exposed through
		/// ReturnProxyAddressDetailsEntered.
		/// </summary>
		private bool proxyDetailsEntered = false;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.LinkLabel lnkLabProxy;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtResult2;
		private System.Windows.Forms.TextBox txtResult1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblEmailText;
		private System.Windows.Forms.GroupBox grpProxy;
		private System.Windows.Forms.Label labPassword;
		private System.Windows.Forms.Label labUserName;
		private System.Windows.Forms.Label labProxyAddress;
		private System.Windows.Forms.Label lblProxyText;
		private System.Windows.Forms.TextBox txtProxyPassword;
		private System.Windows.Forms.TextBox txtProxyUsername;
		private System.Windows.Forms.TextBox txtProxyAddress;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox chkNoAuth;
		private System.ComponentModel.IContainer components;

		public TrialExtensionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TrialExtensionForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.grpProxy = new System.Windows.Forms.GroupBox();
			this.chkNoAuth = new System.Windows.Forms.CheckBox();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.labPassword = new System.Windows.Forms.Label();
			this.txtProxyUsername = new System.Windows.Forms.TextBox();
			this.labUserName = new System.Windows.Forms.Label();
			this.txtProxyAddress = new System.Windows.Forms.TextBox();
			this.labProxyAddress = new System.Windows.Forms.Label();
			this.lblProxyText = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lnkLabProxy = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.txtResult2 = new System.Windows.Forms.TextBox();
			this.txtResult1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblEmailText = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.grpProxy.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 136);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(386, 48);
			this.panel1.TabIndex = 16;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(200, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(296, 16);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.grpProxy);
			this.panel3.Controls.Add(this.panel2);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(386, 136);
			this.panel3.TabIndex = 18;
			// 
			// grpProxy
			// 
			this.grpProxy.Controls.Add(this.chkNoAuth);
			this.grpProxy.Controls.Add(this.txtProxyPassword);
			this.grpProxy.Controls.Add(this.labPassword);
			this.grpProxy.Controls.Add(this.txtProxyUsername);
			this.grpProxy.Controls.Add(this.labUserName);
			this.grpProxy.Controls.Add(this.txtProxyAddress);
			this.grpProxy.Controls.Add(this.labProxyAddress);
			this.grpProxy.Controls.Add(this.lblProxyText);
			this.grpProxy.Location = new System.Drawing.Point(0, 136);
			this.grpProxy.Name = "grpProxy";
			this.grpProxy.Size = new System.Drawing.Size(386, 1);
			this.grpProxy.TabIndex = 19;
			this.grpProxy.TabStop = false;
			this.grpProxy.Text = "Proxy Server Details";
			this.grpProxy.Visible = false;
			// 
			// chkNoAuth
			// 
			this.chkNoAuth.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.chkNoAuth.Location = new System.Drawing.Point(-8, 168);
			this.chkNoAuth.Name = "chkNoAuth";
			this.chkNoAuth.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chkNoAuth.Size = new System.Drawing.Size(320, 24);
			this.chkNoAuth.TabIndex = 21;
			this.chkNoAuth.Text = "My proxy server does not need a user name and address";
			this.chkNoAuth.CheckedChanged += new System.EventHandler(this.chkNoAuth_CheckedChanged);
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new System.Drawing.Point(104, 136);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.PasswordChar = '*';
			this.txtProxyPassword.Size = new System.Drawing.Size(136, 20);
			this.txtProxyPassword.TabIndex = 19;
			this.txtProxyPassword.Text = "";
			// 
			// labPassword
			// 
			this.labPassword.Location = new System.Drawing.Point(16, 136);
			this.labPassword.Name = "labPassword";
			this.labPassword.Size = new System.Drawing.Size(80, 23);
			this.labPassword.TabIndex = 20;
			this.labPassword.Text = "Password";
			// 
			// txtProxyUsername
			// 
			this.txtProxyUsername.Location = new System.Drawing.Point(104, 104);
			this.txtProxyUsername.Name = "txtProxyUsername";
			this.txtProxyUsername.Size = new System.Drawing.Size(136, 20);
			this.txtProxyUsername.TabIndex = 17;
			this.txtProxyUsername.Text = "e.g. domain\\username";
			// 
			// labUserName
			// 
			this.labUserName.Location = new System.Drawing.Point(16, 104);
			this.labUserName.Name = "labUserName";
			this.labUserName.Size = new System.Drawing.Size(80, 23);
			this.labUserName.TabIndex = 18;
			this.labUserName.Text = "User name";
			// 
			// txtProxyAddress
			// 
			this.txtProxyAddress.Location = new System.Drawing.Point(104, 72);
			this.txtProxyAddress.Name = "txtProxyAddress";
			this.txtProxyAddress.Size = new System.Drawing.Size(248, 20);
			this.txtProxyAddress.TabIndex = 15;
			this.txtProxyAddress.Text = "e.g. 10.10.2.10";
			// 
			// labProxyAddress
			// 
			this.labProxyAddress.Location = new System.Drawing.Point(16, 72);
			this.labProxyAddress.Name = "labProxyAddress";
			this.labProxyAddress.Size = new System.Drawing.Size(80, 23);
			this.labProxyAddress.TabIndex = 16;
			this.labProxyAddress.Text = "Proxy address";
			// 
			// lblProxyText
			// 
			this.lblProxyText.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblProxyText.Location = new System.Drawing.Point(3, 16);
			this.lblProxyText.Name = "lblProxyText";
			this.lblProxyText.Size = new System.Drawing.Size(380, 48);
			this.lblProxyText.TabIndex = 14;
			this.lblProxyText.Text = "If you are using a proxy server, please provide information necessary to connect" +
				" with your proxy server. If you do not know this information, please contact yo" +
				"ur network administrator.";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lnkLabProxy);
			this.panel2.Controls.Add(this.label2);
			this.panel2.Controls.Add(this.txtResult2);
			this.panel2.Controls.Add(this.txtResult1);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.lblEmailText);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(386, 136);
			this.panel2.TabIndex = 18;
			// 
			// lnkLabProxy
			// 
			this.lnkLabProxy.Location = new System.Drawing.Point(320, 112);
			this.lnkLabProxy.Name = "lnkLabProxy";
			this.lnkLabProxy.Size = new System.Drawing.Size(56, 16);
			this.lnkLabProxy.TabIndex = 20;
			this.lnkLabProxy.TabStop = true;
			this.lnkLabProxy.Text = "Proxy Info";
			this.lnkLabProxy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLabProxy_LinkClicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 18;
			this.label2.Text = "Confirm address";
			// 
			// txtResult2
			// 
			this.txtResult2.Location = new System.Drawing.Point(128, 80);
			this.txtResult2.Name = "txtResult2";
			this.txtResult2.Size = new System.Drawing.Size(248, 20);
			this.txtResult2.TabIndex = 16;
			this.txtResult2.Text = "";
			// 
			// txtResult1
			// 
			this.txtResult1.Location = new System.Drawing.Point(128, 48);
			this.txtResult1.Name = "txtResult1";
			this.txtResult1.Size = new System.Drawing.Size(248, 20);
			this.txtResult1.TabIndex = 15;
			this.txtResult1.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 17;
			this.label1.Text = "Email address";
			// 
			// lblEmailText
			// 
			this.lblEmailText.Location = new System.Drawing.Point(8, 8);
			this.lblEmailText.Name = "lblEmailText";
			this.lblEmailText.Size = new System.Drawing.Size(368, 32);
			this.lblEmailText.TabIndex = 19;
			this.lblEmailText.Text = "Please enter your email address, to allow us to email you the details of your tri" +
				"al extension.";
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 60000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.ShowAlways = true;
			// 
			// TrialExtensionForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(386, 184);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrialExtensionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Trial Extension Details";
			this.Load += new System.EventHandler(this.InputBoxForm_Load);
			this.panel1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.grpProxy.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void InputBoxForm_Load(object sender, System.EventArgs e)
		{
			this.toolTip1.SetToolTip(this.lnkLabProxy, "What is a proxy server?" + System.Environment.NewLine + System.Environment.NewLine + "A proxy server is a machine that is located between your PC and the internet." + System.Environment.NewLine + "Proxy servers analyze requests that go to and from the internet and improve" + System.Environment.NewLine + "performance by fulfilling small requests before they are sent out to the internet." + System.Environment.NewLine + System.Environment.NewLine + "If you are using DORVIZA from home then it is very unlikely you will need to set up the proxy server." + System.Environment.NewLine + System.Environment.NewLine + "If you are working from the office it may be necessary to set up the proxy server," + System.Environment.NewLine + "Your network administrator will be able to assist you with the relevant settings.");
			toolTip1.ShowAlways = true;
			this.txtResult1.Focus();
		}

		private bool isEmail(string inputEmail)
		{
			string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
				@"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
				@".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
			Regex re = new Regex(strRegex);
			if (re.IsMatch(inputEmail))
				return (true);
			else
				return (false);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			bool emailAddressValid = false;
			bool proxyDetailsValid = false;

			// This rejects only when both boxes are empty. If just one is blank, the comparison
			// below fails instead and the mismatch message is shown.
			if(this.txtResult1.Text.Length == 0 && this.txtResult2.Text.Length == 0)
			{
				System.Windows.Forms.MessageBox.Show("A blank email address is invalid, please try again.", "Blank email addresses", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
				
			if(this.txtResult1.Text.ToUpper().Equals(this.txtResult2.Text.ToUpper()))
			{
				if(isEmail(this.txtResult1.Text))
				{
					emailAddressValid = true;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Your email address is not formatted properly, please try again.", "Invalid email address format", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Your email addresses do not match, please try again.", "Values don't match", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Any path that reaches this point has a valid email. With the proxy section
			// collapsed, that is enough to close with OK.
			if(emailAddressValid && !this.proxyDetailsEntered)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
				return;
			}
			else if(this.proxyDetailsEntered)
			{
				// Each field must be non-empty, and the sample texts placed in the address and
				// user name boxes count as non-empty. When the no-authentication box is ticked,
				// only the address is required.
				if(!chkNoAuth.Checked)
				{
					proxyDetailsValid = ((this.txtProxyAddress.Text != "") && (this.txtProxyUsername.Text != "") && (this.txtProxyPassword.Text != ""));
				}
				else
				{
					proxyDetailsValid = (this.txtProxyAddress.Text != "");
				}
			}
			
			// This is reached only with the proxy section open. The checkbox chooses which
			// incomplete-details message is shown.
			if(!proxyDetailsValid)
			{
				if(!chkNoAuth.Checked)
				{
					System.Windows.Forms.MessageBox.Show("Please enter all the proxy server details.", "Proxy values incomplete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Please enter the proxy server address.", "Proxy values incomplete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return;
			}
			else if(proxyDetailsValid)
			{
				if(emailAddressValid)
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void lnkLabProxy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{			
			// Enabled takes the old flag value before the flag is flipped, so the group is enabled
			// exactly when it is being opened.
			this.grpProxy.Enabled = !proxyDetailsEntered;
			this.proxyDetailsEntered = !proxyDetailsEntered;
			if(!this.proxyDetailsEntered)
			{
				// Collapsing shrinks the form to 216 high, restores the sample texts and clears
				// the password. The getters then return these values rather than the user's
				// earlier input.
				this.grpProxy.Dock = DockStyle.None;
				this.Height = 216;
				this.grpProxy.Height = 0;
				this.txtProxyAddress.Text = "e.g. 10.10.2.10";
				this.txtProxyUsername.Text = "e.g. domain\\username";
				this.txtProxyPassword.Text = "";
				this.grpProxy.Visible = false;
				this.btnOK.Focus();
			}
			else
			{				
				// Expanding fills the group into the space left below panel2 and grows the form to
				// 416 high.
				this.grpProxy.Dock = DockStyle.Fill;
				this.Height = 416;
				this.grpProxy.Height = 200;
				this.grpProxy.Visible = true;
				this.txtProxyAddress.Focus();
			}
		}

		private void chkNoAuth_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ticking the box clears the user name and password, so the getters return empty
			// strings for them. Unticking does not restore anything.
			if(this.chkNoAuth.Checked)
			{
				this.txtProxyUsername.Text = "";
				this.txtProxyPassword.Text = "";
			}
		}

		/// <summary>
		/// The getters read the controls live, so values taken after the user collapses the proxy
		/// section come from the restored sample texts.
		/// </summary>
		public bool ReturnProxyAddressDetailsEntered
		{
			get
			{
				return this.proxyDetailsEntered;
			}
		}

		public string ReturnEmailAddress
		{
			get
			{
				return this.txtResult1.Text;
			}
		}

		public string ReturnProxyURL
		{
			get
			{
				return this.txtProxyAddress.Text;
			}
		}

		public string ReturnProxyUserName
		{
			get
			{
				return this.txtProxyUsername.Text;
			}
		}

		public string ReturnProxyPassword
		{
			get
			{
				return this.txtProxyPassword.Text;
			}
		}

		public bool HasNoAuthForProxy
		{
			get
			{
				return this.chkNoAuth.Checked;
			}
		}
	}
}
