/*
 * A fixed-size dialog that lets the user choose how tabs are restored at start up, through the
 * shared Settings values. The constructor checks the radio button whose mode string equals
 * Settings.TabSaveType and copies IgnoreSaveTabsNag into the checkbox. The OK button's Click
 * handler writes the choice back before the form closes with DialogResult.OK. Cancel closes with
 * DialogResult.Cancel and writes nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	public class TabOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labInfo;
		private System.Windows.Forms.GroupBox grpTabOptions;
		private System.Windows.Forms.RadioButton radStd;
		private System.Windows.Forms.RadioButton radMinimum;
		private System.Windows.Forms.RadioButton radStatic;
		private System.Windows.Forms.CheckBox chkIgnore;
		private System.Windows.Forms.Button btnOkay;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton radLatest;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// If TabSaveType matches none of the four strings, no radio button starts checked.
		/// </summary>
		public TabOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Default to current behaviors
			radStd.Checked = (Settings.TabSaveType == "STANDARD");
			radMinimum.Checked = (Settings.TabSaveType == "MINIMUM");
			radStatic.Checked = (Settings.TabSaveType == "STATIC");
			radLatest.Checked = (Settings.TabSaveType == "LATEST");
			chkIgnore.Checked = Settings.IgnoreSaveTabsNag;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TabOptions));
            this.labInfo = new System.Windows.Forms.Label();
            this.grpTabOptions = new System.Windows.Forms.GroupBox();
            this.radLatest = new System.Windows.Forms.RadioButton();
            this.radStatic = new System.Windows.Forms.RadioButton();
            this.radMinimum = new System.Windows.Forms.RadioButton();
            this.radStd = new System.Windows.Forms.RadioButton();
            this.chkIgnore = new System.Windows.Forms.CheckBox();
            this.btnOkay = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpTabOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labInfo
            // 
            this.labInfo.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labInfo.Location = new System.Drawing.Point(8, 8);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(408, 32);
            this.labInfo.TabIndex = 0;
            this.labInfo.Text = "Would you like DORVIZA to remember which tabs you have open? If so, select one of th" +
                "e following options, otherwise select Cancel:";
            // 
            // grpTabOptions
            // 
            this.grpTabOptions.Controls.Add(this.radLatest);
            this.grpTabOptions.Controls.Add(this.radStatic);
            this.grpTabOptions.Controls.Add(this.radMinimum);
            this.grpTabOptions.Controls.Add(this.radStd);
            this.grpTabOptions.Location = new System.Drawing.Point(8, 48);
            this.grpTabOptions.Name = "grpTabOptions";
            this.grpTabOptions.Size = new System.Drawing.Size(408, 176);
            this.grpTabOptions.TabIndex = 1;
            this.grpTabOptions.TabStop = false;
            this.grpTabOptions.Text = "Tab Options";
            // 
            // radLatest
            // 
            this.radLatest.Location = new System.Drawing.Point(8, 136);
            this.radLatest.Name = "radLatest";
            this.radLatest.Size = new System.Drawing.Size(392, 32);
            this.radLatest.TabIndex = 3;
            this.radLatest.Text = "Latest Tabs - display the tabs used when closing DORVIZA";
            // 
            // radStatic
            // 
            this.radStatic.Location = new System.Drawing.Point(8, 96);
            this.radStatic.Name = "radStatic";
            this.radStatic.Size = new System.Drawing.Size(392, 32);
            this.radStatic.TabIndex = 2;
            this.radStatic.Text = "Current Tabs - display the tabs I currently have open";
            // 
            // radMinimum
            // 
            this.radMinimum.Location = new System.Drawing.Point(8, 56);
            this.radMinimum.Name = "radMinimum";
            this.radMinimum.Size = new System.Drawing.Size(320, 32);
            this.radMinimum.TabIndex = 1;
            this.radMinimum.Text = "Minimum Tabs - only display my home page tab at start up";
            // 
            // radStd
            // 
            this.radStd.Location = new System.Drawing.Point(8, 16);
            this.radStd.Name = "radStd";
            this.radStd.Size = new System.Drawing.Size(376, 32);
            this.radStd.TabIndex = 0;
            this.radStd.Text = "Default Tabs - the default DORVIZA tabs will be displayed at start up";
            // 
            // chkIgnore
            // 
            this.chkIgnore.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkIgnore.Location = new System.Drawing.Point(8, 232);
            this.chkIgnore.Name = "chkIgnore";
            this.chkIgnore.Size = new System.Drawing.Size(240, 24);
            this.chkIgnore.TabIndex = 5;
            this.chkIgnore.Text = "Don\'t show this warning when DORVIZA closes";
            this.chkIgnore.Visible = false;
            // 
            // btnOkay
            // 
            this.btnOkay.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOkay.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOkay.Location = new System.Drawing.Point(336, 232);
            this.btnOkay.Name = "btnOkay";
            this.btnOkay.TabIndex = 4;
            this.btnOkay.Text = "&OK";
            this.btnOkay.Click += new System.EventHandler(this.btnOkay_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(256, 232);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            // 
            // TabOptions
            // 
            this.AcceptButton = this.btnOkay;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(422, 260);
            this.Controls.Add(this.chkIgnore);
            this.Controls.Add(this.btnOkay);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpTabOptions);
            this.Controls.Add(this.labInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(432, 296);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(432, 296);
            this.Name = "TabOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DORVIZA Tab Options";
            this.grpTabOptions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// If no radio button is checked, only the nag flag is written.
		/// </summary>
		private void btnOkay_Click(object sender, System.EventArgs e)
		{
			// The checkbox is hidden, so this writes back the value loaded in the constructor.
			Settings.IgnoreSaveTabsNag = chkIgnore.Checked;
			if (radStd.Checked) 
			{
				Settings.TabSaveType = "STANDARD";
			} 
			else if (radMinimum.Checked) 
			{
				Settings.TabSaveType = "MINIMUM";
				// Only MINIMUM also empties TabDisplay.
				Settings.TabDisplay = "";
			} 
			else if (radStatic.Checked) 
			{
				Settings.TabSaveType = "STATIC";
				// Only STATIC saves the current tabs at this moment; LATEST just records the mode.
				SectionTabsController.SaveCurrentTabs();
			}
			else if (radLatest.Checked)
			{
				Settings.TabSaveType = "LATEST";
			}
		}
	}
}
