/*
 * A warning dialog that shows a caller-supplied message with OK and an optional Cancel button,
 * plus a "don't show again" checkbox. The constructor builds the controls and then writes the
 * message into the label. The caller may set Title, ShowCancel and IgnoreInFuture before showing
 * the form. After it closes, the caller reads the DialogResult and IgnoreInFuture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI
{
    /// <summary>
    /// Allows users to optionally ignore warnings
    /// </summary>
    public class OptionalWarning : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Button btnOkay;
        private System.Windows.Forms.CheckBox chkIgnore;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initializes a new instance of the OptionalWarning class
        /// </summary>
        /// <param name="warning">The warning message to display</param>
        public OptionalWarning(string warning)
        {
            // This must run first, because lblWarning is null until InitializeComponent creates
            // it.
            InitializeComponent();
            this.lblWarning.Text = warning;
        }

        /// <summary>
        /// Gets or sets whether warnings of this kind should be ignored in future
        /// </summary>
        public bool IgnoreInFuture
        {
            // This passes straight through to the checkbox. Setting it before showing the dialog
            // pre-ticks the box, and reading it afterwards gives the user's choice.
            get { return this.chkIgnore.Checked; }
            set { this.chkIgnore.Checked = value; }
        }

        /// <summary>
        /// Gets or sets whether to display a cancel button on the form
        /// </summary>
        public bool ShowCancel
        {
            // When the button is hidden, OK is the only clickable button and it always returns
            // DialogResult.OK.
            get { return this.btnCancel.Visible; }
            set { this.btnCancel.Visible = value; }
        }

        /// <summary>
        /// Gets or sets the the dialog's title
        /// </summary>
        public string Title
        {
            // This maps to the form's caption, which InitializeComponent sets to "Warning".
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Clean up any resources
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call releases the form and the child controls it holds.
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionalWarning));
            this.lblWarning = new System.Windows.Forms.Label();
            this.btnOkay = new System.Windows.Forms.Button();
            this.chkIgnore = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
            this.lblWarning.Location = new System.Drawing.Point(24, 16);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(344, 104);
            this.lblWarning.TabIndex = 0;
            // 
            // btnOkay
            // 
            this.btnOkay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOkay.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOkay.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOkay.Location = new System.Drawing.Point(296, 128);
            this.btnOkay.Name = "btnOkay";
            this.btnOkay.TabIndex = 1;
            this.btnOkay.Text = "&OK";
            // 
            // chkIgnore
            // 
            this.chkIgnore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkIgnore.Location = new System.Drawing.Point(8, 128);
            this.chkIgnore.Name = "chkIgnore";
            this.chkIgnore.Size = new System.Drawing.Size(200, 24);
            this.chkIgnore.TabIndex = 2;
            this.chkIgnore.Text = "Don\'t show this warning in future";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(216, 128);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            // 
            // OptionalWarning
            // 
            this.AcceptButton = this.btnOkay;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 158);
            this.Controls.Add(this.chkIgnore);
            this.Controls.Add(this.btnOkay);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.btnCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(392, 192);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(392, 192);
            this.Name = "OptionalWarning";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Warning";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
