/*
 * Runs backup and restore of DORVIZA content from the UI. Each public method first checks for the
 * locator or client DLL beside the executable and, if either is present, asks the user to confirm
 * that other users have closed DORVIZA. It then shows a file dialog and runs a BackupProgress
 * dialog on the chosen file. On success it shows an OptionalWarning notice, and when the user
 * ticks its ignore option that choice is saved in Settings so the notice is skipped later. When
 * the progress dialog records an exception, it is shown through ErrorDisplay.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Ixbeto.DORVIZA.Data;
using Elrora.Licensing.UI;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
    /// Logic controller for content object backup.
	/// </summary>
	public class BackupController
	{
        /// <summary>
        /// Static constructor.
        /// </summary>
        static BackupController()
        {
        }

        /// <summary>
        /// Perform a complete backup, request location if necessary.
        /// </summary>
        public static void DoBackup()
        {
            // The presence of either DLL in the executable's folder is the only signal used to
            // decide whether other users might have the data open.
            bool locatorFound = File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DORVIZALocator.dll"));
            bool clientFound = File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DORVIZAClient.dll"));

            // Cancel returns before any file dialog is shown. Without either DLL no confirmation
            // is asked at all.
            if (locatorFound || clientFound)
            {
                string message = String.Format("Please make sure that all DORVIZA users have closed down DORVIZA before starting the backup."
                    + "{0}{0}Press \"OK\" to start the backup now or \"Cancel\" to stop now.", Environment.NewLine);

                if (MessageBox.Show(message, "DORVIZA Backup", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                    == DialogResult.Cancel)
                    return;
            }

            SaveFileDialog backupDlg = new SaveFileDialog();
            backupDlg.Title = "DORVIZA Backup Location";
            backupDlg.Filter = "DORVIZA Backup File (*.pmb)|*.pmb";
            backupDlg.CheckPathExists = true;
            backupDlg.AddExtension = true;
            backupDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            backupDlg.OverwritePrompt = true;
            backupDlg.ValidateNames = true;
            // The default file name comes from Settings, and AddExtension appends .pmb if the user
            // removes it.
            backupDlg.FileName = Ixbeto.DORVIZA.Config.Settings.CreateBackupName();
            // A database version of 0 is treated as a lost connection. The check runs before the
            // save dialog is shown, so the user is never asked for a location that cannot be used.
            if (Access.GetDatabaseVersion(true) == 0)
            {
                MessageBox.Show("Database connection is lost", "Backup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (backupDlg.ShowDialog() == DialogResult.OK)
            {
                string backupFile = backupDlg.FileName;
                BackupProgress p = new BackupProgress(BackupOperation.Backup, backupFile);
                p.LabelText = String.Format("Backing up to {0}...", Path.GetFileName(backupFile));
                p.Text = "Backing up DORVIZA content & templates";
                // Only an OK result counts as success. Any other result shows an error only when
                // the progress dialog flagged an exception; otherwise nothing further is shown.
                if (p.ShowDialog() == DialogResult.OK)
                {
                    // Once IgnoreBackupSuccessful is true, every later successful backup finishes
                    // silently.
                    if (!Ixbeto.DORVIZA.Config.Settings.IgnoreBackupSuccessful)
                    {
                        string comment = String.Format("Your DORVIZA content && templates have been backed up successfully.");
                        OptionalWarning ow = new OptionalWarning(comment);
                        ow.Title = "Backup Successful";
                        ow.ShowCancel = false;
                        ow.ShowDialog();
                        if (ow.IgnoreInFuture)
                        {
                            Ixbeto.DORVIZA.Config.Settings.IgnoreBackupSuccessful = true;
                        }
                    }
                }
                else if (p.ExceptionOccurred)
                    ErrorDisplay.ShowError(p.ThrownException);
            }
        }

        /// <summary>
        /// Perform a complete restore, request location if necessary.
        /// </summary>
        public static void DoRestore()
        {
            bool locatorFound = File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DORVIZALocator.dll"));
            bool clientFound = File.Exists(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DORVIZAClient.dll"));

            if (locatorFound || clientFound)
            {
                string message = String.Format("Please make sure that all DORVIZA users have closed down DORVIZA before starting the restore."
                    + "{0}{0}Press \"OK\" to start the restore now or \"Cancel\" to stop now.", Environment.NewLine);

                if (MessageBox.Show(message, "DORVIZA Restore", MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                    == DialogResult.Cancel)
                    return;
            }

            OpenFileDialog backupDlg = new OpenFileDialog();
            backupDlg.Title = "DORVIZA Backup Location";
            // Unlike the backup dialog, this filter also offers All Files, so a backup renamed
            // without the .pmb extension can still be picked.
            backupDlg.Filter = "DORVIZA Backup File (*.pmb)|*.pmb|All Files (*.*)|*.*";
            backupDlg.CheckPathExists = true;
            backupDlg.AddExtension = true;
            backupDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            backupDlg.ValidateNames = true;

            if (backupDlg.ShowDialog() == DialogResult.OK)
            {
                string confirm = String.Format("You are about to restore DORVIZA content & templates from a backup file."
                    + "{0}Doing so will overwrite all of your current methodology data, recent pages and favourites."
                    + "{0}Do you want to proceed?", Environment.NewLine);

                // Button2 ("No") is the default, so pressing Enter does not overwrite the current
                // data. Choosing No ends the method with nothing restored.
                if (MessageBox.Show(confirm, "DORVIZA Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    string backupFile = backupDlg.FileName;
                    BackupProgress p = new BackupProgress(BackupOperation.Restore, backupFile);
                    p.LabelText = String.Format("Restoring from {0}", Path.GetFileName(backupFile));
                    p.Text = "Restoring DORVIZA content & templates";
                    if (p.ShowDialog() == DialogResult.OK)
                    {
                        // The restart notice is skipped once IgnoreRestoreRestartWarning has been
                        // set from this dialog's ignore option.
                        if (!Ixbeto.DORVIZA.Config.Settings.IgnoreRestoreRestartWarning)
                        {
                            string comment = String.Format("Restore successfully completed. The restored content && templates will not be available until you close and restart DORVIZA.");
                            OptionalWarning ow = new OptionalWarning(comment);
                            ow.ShowCancel = false;
                            ow.ShowDialog();
                            if (ow.IgnoreInFuture)
                            {
                                Ixbeto.DORVIZA.Config.Settings.IgnoreRestoreRestartWarning = true;
                            }
                        }
                    }
                    else if (p.ExceptionOccurred)
                        ErrorDisplay.ShowError(p.ThrownException);
                }
            }
        }
	}
}
