/*
 * Shows an exception in a modal dialog, with a link that reveals its full technical text and lets
 * the user copy it. ShowError builds a new form, puts the exception text in the detail label,
 * optionally replaces the intro, blocks in ShowDialog and then disposes the form. The Technical
 * Information link shows or hides the detail panel and copy link together and switches the form
 * between two heights, tracked by _expanded.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.UI;

namespace Elrora.Licensing.UI
{
	public class ErrorDisplay : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.LinkLabel lnkEmail;
		private System.Windows.Forms.Button btnClose;
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel pnlError;
		private AutoSizeLabel lblErrorDetail;
		private System.Windows.Forms.LinkLabel lnkSupportInfo;
		private System.Windows.Forms.LinkLabel lnkCopy;
		private static ErrorDisplay _error;
		/// <summary>
		/// True while the form is at its expanded height; it starts false to match the collapsed
		/// designer layout.
		/// </summary>
		private bool _expanded;

		public ErrorDisplay()
		{
			InitializeComponent();
		}

		public static void ShowError( Exception e )
		{
			ShowError( e, "" );
		}

		public static void ShowError( Exception e, string intro )
		{
			_error = new ErrorDisplay();
			// Exception.ToString includes the type, message and stack trace, so this is the full
			// text that the copy link later puts on the clipboard.
			_error.lblErrorDetail.Text = e.ToString();
			// An empty intro keeps the designer's default message; a null intro or exception
			// throws here.
			if ( intro.Length != 0 )
				_error.lblIntro.Text = intro;
			// Blocks until the form closes, either through the Close button or through the title
			// bar.
			_error.ShowDialog();

			// ShowDialog does not dispose the form when it closes.
			_error.Dispose();
		}
 
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblIntro = new System.Windows.Forms.Label();
			this.lnkEmail = new System.Windows.Forms.LinkLabel();
			this.btnClose = new System.Windows.Forms.Button();
			this.pnlError = new System.Windows.Forms.Panel();
			this.lblErrorDetail = new AutoSizeLabel();
			this.lnkSupportInfo = new System.Windows.Forms.LinkLabel();
			this.lnkCopy = new System.Windows.Forms.LinkLabel();
			this.pnlError.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblIntro
			// 
			this.lblIntro.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right );
			this.lblIntro.Location = new System.Drawing.Point( 8, 16 );
			this.lblIntro.Name = "lblIntro";
			this.lblIntro.Size = new System.Drawing.Size( 362, 40 );
			this.lblIntro.TabIndex = 0;
			this.lblIntro.Text = "An error has occurred, and the program needs to close. If the problem persists, please contact Ixbeto at";
			// 
			// lnkEmail
			// 
			this.lnkEmail.Location = new System.Drawing.Point( 8, 48 );
			this.lnkEmail.Name = "lnkEmail";
			this.lnkEmail.Size = new System.Drawing.Size( 240, 16 );
			this.lnkEmail.TabIndex = 1;
			this.lnkEmail.TabStop = true;
			this.lnkEmail.Text = "support@vendor.example";
			this.lnkEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnkEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkEmail_LinkClicked );
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point( 296, 80 );
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "&Close";
			this.btnClose.Click += new System.EventHandler( this.btnClose_Click );
			// 
			// pnlError
			// 
			this.pnlError.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
				| System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.pnlError.AutoScroll = true;
			this.pnlError.Controls.Add( this.lblErrorDetail );
			this.pnlError.Location = new System.Drawing.Point( 8, 72 );
			this.pnlError.Name = "pnlError";
			this.pnlError.Size = new System.Drawing.Size( 362, 0 );
			this.pnlError.TabIndex = 3;
			this.pnlError.Visible = false;
			this.pnlError.Paint += new System.Windows.Forms.PaintEventHandler( this.pnlError_Paint );
			// 
			// lblErrorDetail
			// 
			this.lblErrorDetail.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblErrorDetail.Location = new System.Drawing.Point( 0, 0 );
			this.lblErrorDetail.Name = "lblErrorDetail";
			this.lblErrorDetail.Size = new System.Drawing.Size( 362, 0 );
			this.lblErrorDetail.TabIndex = 0;
			// 
			// lnkSupportInfo
			// 
			this.lnkSupportInfo.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left );
			this.lnkSupportInfo.Location = new System.Drawing.Point( 8, 88 );
			this.lnkSupportInfo.Name = "lnkSupportInfo";
			this.lnkSupportInfo.Size = new System.Drawing.Size( 120, 23 );
			this.lnkSupportInfo.TabIndex = 4;
			this.lnkSupportInfo.TabStop = true;
			this.lnkSupportInfo.Text = "Technical Information";
			this.lnkSupportInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkSupportInfo_LinkClicked );
			// 
			// lnkCopy
			// 
			this.lnkCopy.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left );
			this.lnkCopy.Location = new System.Drawing.Point( 144, 88 );
			this.lnkCopy.Name = "lnkCopy";
			this.lnkCopy.Size = new System.Drawing.Size( 120, 23 );
			this.lnkCopy.TabIndex = 4;
			this.lnkCopy.TabStop = true;
			this.lnkCopy.Text = "Copy to Clipboard";
			this.lnkCopy.Visible = false;
			this.lnkCopy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkCopy_LinkClicked );
			// 
			// ErrorDisplay
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.ClientSize = new System.Drawing.Size( 378, 113 );
			this.Controls.Add( this.lnkSupportInfo );
			this.Controls.Add( this.pnlError );
			this.Controls.Add( this.btnClose );
			this.Controls.Add( this.lnkEmail );
			this.Controls.Add( this.lblIntro );
			this.Controls.Add( this.lnkCopy );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorDisplay";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DORVIZA Error";
			this.TopMost = true;
			this.pnlError.ResumeLayout( false );
			this.ResumeLayout( false );
		}
		#endregion

		private void lnkEmail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Passing a mailto URL to ShowHelp hands it to the shell, which opens the default mail
			// client.
			Help.ShowHelp( Form.ActiveForm, "mailto:support@vendor.example" );
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void pnlError_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void lnkSupportInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Both controls start hidden and are flipped together, so they stay in step.
			pnlError.Visible = !pnlError.Visible;
			lnkCopy.Visible = !lnkCopy.Visible;
			if ( !_expanded )
			{
				// The error panel is anchored on all four sides and starts at zero height, so
				// enlarging the form is what gives it room to show the details.
				Height = 250;
				_expanded = true;
			}
			else
			{
				Height = 144;
				_expanded = false;
			}
		}

		private void lnkCopy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The second argument keeps the copied text on the clipboard after this process exits,
			// which matters because the program is about to close.
			Clipboard.SetDataObject( lblErrorDetail.Text, true );
		}
	}
}
