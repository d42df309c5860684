/*
 * Copies one file to another with the Win32 CopyFileEx call while a dialog shows its progress. On
 * load, the form puts the destination file name into its label and starts Copy on a new thread.
 * CopyFileEx calls copyProgress as the copy goes on. copyProgress passes the percentage to the
 * progress bar on the form's thread, and it stops the copy once the Cancel button has set the
 * shared _cancel flag. After the copy, Copy puts back the source's attributes and clears the
 * attributes of any path that matches the user data source setting. It then closes the dialog.
 */
namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using System.Runtime.InteropServices;
	using System.IO;
	using Ixbeto.DORVIZA.Config;

	/// <summary>
	/// Dialog showing the progress of a file copy.
	/// </summary>
	public class FileCopyProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ProgressBar progCopy;
		/// <summary>
		/// Return codes for the progress routine that CopyFileEx acts on; copyProgress returns only
		/// CONTINUE or CANCEL.
		/// </summary>
		public const int PROGRESS_CONTINUE = 0;
		public const int PROGRESS_CANCEL = 1;
		public const int PROGRESS_STOP = 2;
		public const int PROGRESS_QUIET = 3;
		
		/// <summary>
		/// Matches the native progress routine's parameters, so CopyFileEx can call copyProgress
		/// once per progress step.
		/// </summary>
		private delegate long CopyProgressDelegate(long fileSize, long bytesTsf, long streamSize, long streamBytesTsf, uint streamNumber, uint callReason, IntPtr sourceFile, IntPtr destFile, IntPtr data);                                                                                                              
		private delegate void UpdateProgDelegate(int prog);
		[DllImport("kernel32.dll")]static extern bool CopyFileEx(string fileName, string newFileName, CopyProgressDelegate callback, IntPtr param, ref Int32 cancel, UInt32 copyFlags); 

		private string _src = string.Empty;
		private string _dest = string.Empty;
		private System.Windows.Forms.Label lblBackingUp;
		private System.Windows.Forms.PictureBox picCopy;
		/// <summary>
		/// Written by the Cancel button on the form's thread and read by copyProgress on the copy
		/// thread.
		/// </summary>
		private bool _cancel = false;

		private System.ComponentModel.Container components = null;

		public FileCopyProgress(string src, string dest)
		{
			InitializeComponent();

			_src = src;
			_dest = dest;			
		}
	
		/// <summary>
		/// Sets or publishes the label text
		/// </summary>
		public string LabelText
		{
			set{ lblBackingUp.Text=value; }
			get{ return lblBackingUp.Text; }
		}

		/// <summary>
		/// copies the source file to the destination file updating the progress bar
		/// </summary>
		public void Copy()
		{
			FileInfo inf = new FileInfo(_src);
			FileAttributes fileAttributes = inf.Attributes;
			// Setting Normal removes flags such as read-only for the whole copy; the original
			// value saved above is restored afterwards.
			inf.Attributes = FileAttributes.Normal;

			CopyProgressDelegate cpd = new CopyProgressDelegate(copyProgress);
			// The copy is stopped through copyProgress, so this flag stays clear.
			Int32 cancelFlag = 0;
			DialogResult result = DialogResult.None;

			try
			{
				// A copyFlags value of 0 asks for no extra options. The call blocks this thread
				// until the copy ends, and it returns false when the copy fails or the callback
				// cancels it.
				bool res = CopyFileEx(_src, _dest, cpd, IntPtr.Zero, ref cancelFlag, 0);

				if (res)
				{
					result = DialogResult.OK;
				}
				else
				{
					result = DialogResult.Cancel;
				}
			}
			catch (Exception e)
			{
				// The exception is only traced, so result stays None and the dialog still closes
				// with that value.
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}

			// The source gets its own attributes back.
			inf.Attributes = fileAttributes;

			//clear the attributes of the user data source
			if (_src.ToLower() == Settings.UserDatasourcePath.ToLower())
			{
				// Both checks ignore case because each side is lowercased; an attribute value of 0
				// clears every flag.
				System.IO.File.SetAttributes(_src, 0);
			}

			if (_dest.ToLower() == Settings.UserDatasourcePath.ToLower())
			{
				System.IO.File.SetAttributes(_dest, 0);
			}

			// The copy runs on its own thread: the result is given and the form closed on the form's.
			Invoke(new MethodInvoker(delegate { DialogResult = result; Close(); }));
		}

		private long copyProgress(long fileSize, long bytesTsf, long streamSize, long streamBytesTsf, uint streamNumber, uint callReason, IntPtr sourceFile, IntPtr destFile, IntPtr data)
		{
			Application.DoEvents();

			UpdateProgDelegate updProg = new UpdateProgDelegate(updateProg);
			// Percentage of the bytes copied so far; for example, 512 of 2048 bytes gives 0.25 ×
			// 100 = 25.
			int prog = Convert.ToInt32((((double)bytesTsf / (double)fileSize) * 100));

			// Invoke blocks the copy thread until updateProg has run on the form's thread.
			this.Invoke(updProg, new object[] { prog });

			if (_cancel)
			{
				// Makes CopyFileEx stop, and CopyFileEx then returns false, which becomes
				// DialogResult.Cancel.
				return (long) PROGRESS_CANCEL;
			}
			return (long) PROGRESS_CONTINUE;
		}

		/// <summary>
		/// updates the visual progress meter
		/// </summary>
		/// <param name="prog"></param>
		private void updateProg(int prog)
		{
			// Expects 0 to 100, the progress bar's default range, since the designer code sets no
			// range.
			progCopy.Value = prog;
		}

		/// <summary>
		/// clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileCopyProgress));
			this.btnCancel = new System.Windows.Forms.Button();
			this.progCopy = new System.Windows.Forms.ProgressBar();
			this.lblBackingUp = new System.Windows.Forms.Label();
			this.picCopy = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(328, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// progCopy
			// 
			this.progCopy.Location = new System.Drawing.Point(16, 56);
			this.progCopy.Name = "progCopy";
			this.progCopy.Size = new System.Drawing.Size(384, 16);
			this.progCopy.TabIndex = 1;
			// 
			// lblBackingUp
			// 
			this.lblBackingUp.Location = new System.Drawing.Point(16, 80);
			this.lblBackingUp.Name = "lblBackingUp";
			this.lblBackingUp.Size = new System.Drawing.Size(240, 23);
			this.lblBackingUp.TabIndex = 2;
			this.lblBackingUp.Text = "Backing up to {0} ...";
			// 
			// picCopy
			// 
			this.picCopy.Image = ((System.Drawing.Image)(resources.GetObject("picCopy.Image")));
			this.picCopy.Location = new System.Drawing.Point(16, 8);
			this.picCopy.Name = "picCopy";
			this.picCopy.Size = new System.Drawing.Size(260, 40);
			this.picCopy.TabIndex = 3;
			this.picCopy.TabStop = false;
			// 
			// FileCopyProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(416, 126);
			this.ControlBox = false;
			this.Controls.Add(this.picCopy);
			this.Controls.Add(this.lblBackingUp);
			this.Controls.Add(this.progCopy);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(424, 160);
			this.MinimumSize = new System.Drawing.Size(424, 160);
			this.Name = "FileCopyProgress";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Creating DORVIZA Backup";
			this.Load += new System.EventHandler(this.FileCopyProgress_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void FileCopyProgress_Load(object sender, System.EventArgs e)
		{
			// Puts the destination file name in place of the {0} placeholder in the label text.
			lblBackingUp.Text = String.Format(lblBackingUp.Text, Path.GetFileName(_dest));

			// The copy runs on its own thread so that the dialog can keep painting and take the
			// Cancel click.
			ThreadStart cpyDel = new ThreadStart(Copy);
			Thread cpyThread = new Thread(cpyDel);
			cpyThread.Start();
		}
		
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			_cancel = true;
		}
	}
}
