/*
 * Runs a backup or restore on a worker thread behind a modal progress form. Load starts the
 * thread; run calls Create or Restore, records any exception, then posts finish to the UI thread,
 * whose DialogResult closes the form. Progress events are posted to the UI thread the same way.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Runs a backup to, or a restore from, a backup file on a worker thread, showing its progress.
	/// It closes with OK when the work is done, and with Cancel when it was cancelled or failed;
	/// a failure is kept in ThrownException.
	/// </summary>
	public class BackupProgress : Form
	{
		private BackupOperation _operation;
		private Backup _backup = new Backup();
		private ProgressBar pbProg = new ProgressBar();
		private Label lblStatus;
		/// <summary>
		/// Written from the worker thread, by run's catch or by the BackupError handler;
		/// ExceptionOccurred tests it.
		/// </summary>
		private Exception _thrownException = null;

		public BackupProgress(BackupOperation operation, string backupFile)
		{
			_operation = operation;
			_backup.Destination = backupFile;
			_backup.Progress += new ProgressEventHandler(backup_Progress);
			_backup.BackupError += new BackupErrorHandler(backup_BackupError);
			DialogParts.Frame(this, "DORVIZA", 360, 110);
			ControlBox = false;
			Button cancel = new Button();
			cancel.Text = "&Cancel";
			cancel.Dock = DockStyle.Bottom;
			cancel.Click += new EventHandler(cancel_Click);
			Controls.Add(cancel);
			pbProg.Dock = DockStyle.Top;
			Controls.Add(pbProg);
			lblStatus = DialogParts.Message(this, "", 40);
			Load += new EventHandler(BackupProgress_Load);
		}

		public string LabelText
		{
			get { return lblStatus.Text; }
			set { lblStatus.Text = value; }
		}

		public bool ExceptionOccurred
		{
			get { return _thrownException != null; }
		}

		public Exception ThrownException
		{
			get { return _thrownException; }
		}

		private void BackupProgress_Load(object sender, EventArgs e)
		{
			// Starting in Load means the window handle exists, which BeginInvoke from the worker
			// needs.
			new Thread(new ThreadStart(run)).Start();
		}

		private void run()
		{
			try
			{
				if (_operation == BackupOperation.Backup)
					_backup.Create();
				else
					_backup.Restore();
			}
			catch (Exception ex)
			{
				_thrownException = ex;
			}
			// Reached after success or failure, so the dialog closes either way.
			BeginInvoke(new MethodInvoker(finish));
		}

		private void finish()
		{
			DialogResult = (_backup.Cancel || ExceptionOccurred) ? DialogResult.Cancel : DialogResult.OK;
		}

		private void backup_Progress(object sender, ProgressEventArgs e)
		{
			// Clamped to the bar's range: 130 shows as 100, and -5 as 0.
			BeginInvoke(new MethodInvoker(delegate { pbProg.Value = Math.Max(0, Math.Min(100, e.Progress)); }));
		}

		private void backup_BackupError(object sender, InvalidBackupException e)
		{
			_thrownException = e;
		}

		private void cancel_Click(object sender, EventArgs e)
		{
			// Only sets a flag; the form stays open until run returns, and finish then reports
			// Cancel.
			_backup.Cancel = true;
		}
	}
}
