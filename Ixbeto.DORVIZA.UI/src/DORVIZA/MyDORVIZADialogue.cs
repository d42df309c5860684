/*
 * Asks the user to name their customizable methodology copy and keeps the answer in
 * MethodologyName. Clicking OK, or pressing Enter since button1 is the AcceptButton, stores the
 * text and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORVIZA
{
	public class MyDORVIZADialogue : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labWelcome;
		private System.Windows.Forms.TextBox txtMethodologyName;
		private System.Windows.Forms.Button button1;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Default result, kept if the form is closed any way other than OK, since only
		/// button1_Click overwrites it.
		/// </summary>
		public string MethodologyName = "My DORVIZA";
		public MyDORVIZADialogue()
		{
			InitializeComponent();
			// Replaces the designer's single-paragraph text with line-broken paragraphs, so this
			// must run after InitializeComponent.
			labWelcome.Text = Environment.NewLine + "Welcome." + Environment.NewLine
				           + Environment.NewLine + "To enable you to customize DORVIZA, we have included a duplicate of this comprehensive project management methodology for you."      
			               + Environment.NewLine + Environment.NewLine
						   + "That way, you can retain the DORVIZA methodology in its original form, while customizing a duplicate of DORVIZA for your projects."
			               + Environment.NewLine + Environment.NewLine
						   + "Please enter a meaningful name for your new customizable methodology now.";
			txtMethodologyName.Focus();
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MyDORVIZADialogue));
			this.txtMethodologyName = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.labWelcome = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtMethodologyName
			// 
			this.txtMethodologyName.Location = new System.Drawing.Point(96, 176);
			this.txtMethodologyName.MaxLength = 50;
			this.txtMethodologyName.Name = "txtMethodologyName";
			this.txtMethodologyName.Size = new System.Drawing.Size(232, 20);
			this.txtMethodologyName.TabIndex = 1;
			this.txtMethodologyName.Text = "My DORVIZA";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(168, 216);
			this.button1.Name = "button1";
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// labWelcome
			// 
			this.labWelcome.Dock = System.Windows.Forms.DockStyle.Top;
			this.labWelcome.Location = new System.Drawing.Point(0, 0);
			this.labWelcome.Name = "labWelcome";
			this.labWelcome.Size = new System.Drawing.Size(426, 152);
			this.labWelcome.TabIndex = 3;
			this.labWelcome.Text = "Welcome. To enable you to customize DORVIZA, we have included a duplicate of t" +
				"his comprehensive project management methodology for you. That way, you can ret" +
				"ain the DORVIZA methodology in its original form, while customizing a duplicate of" +
				" DORVIZA for your for projects. Please give your DORVIZA duplicate a name now. ";
			this.labWelcome.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// MyDORVIZADialogue
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(426, 288);
			this.Controls.Add(this.labWelcome);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.txtMethodologyName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MyDORVIZADialogue";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Methodology Name";
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Only an exactly empty box falls back to the default; whitespace-only text is kept as
			// entered.
			MethodologyName = txtMethodologyName.Text!="" ? txtMethodologyName.Text : "My DORVIZA";
			this.Close();
		}
	}
}
