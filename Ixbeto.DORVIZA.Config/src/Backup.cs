using System;
using System.IO;
using System.Management;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Permissions;

namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// Provides backup file functionality
    /// </summary>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class Backup
    {
        /// <summary>
        /// Both delegates stay null until a listener subscribes; OnProgress and OnBackupError check
        /// for that.
        /// </summary>
        private ProgressEventHandler ProgressHandler;
        private BackupErrorHandler ErrorHandler;
        /// <summary>
        /// Chunk size for streaming reads and writes; whole-file buffers below are still sized to
        /// the file length.
        /// </summary>
        private const int BUFFER_LENGTH = 20000;
        private bool _cancel = false;
        private string _backupDest = string.Empty;

        public Backup()
        {
        }

        #region "Public"
        /// <summary>
        /// The destination path for backups. Needed before calling Backup.Create() method.
        /// </summary>
        public string Destination
        {
            get
            {
                return _backupDest;
            }
            set
            {
                _backupDest = value;
            }
        }

        /// <summary>
        /// Set to true to cancel a backup or restore operation.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }

        /// <summary>
        /// Export entire LocalData folder as a data file.
        /// </summary>
        /// <param name="exportPath"></param>
        public void CreateExport(string exportPath)
        {
            create(exportPath);
        }

        /// <summary>
        /// Export a data source.
        /// </summary>
        /// <param name="datasource"></param>
        private void create(string datasource)
        {
            // Destination is also the archive path read by Restore and the extract methods, so it
            // must be set first.
            if (_backupDest == string.Empty)
            {
                throw new InvalidOperationException("You must set the 'Destination' property before using this method.");
            }

            // The archive is always written to Destination, replacing any file there, and a cancel
            // deletes that file.
            ZipOutputStream outputStream = new ZipOutputStream(File.Create(this._backupDest));

            // Uncompressed
            outputStream.SetLevel(0);
            // The product edition is written as the archive comment; Restore refuses any archive
            // whose comment differs.
            outputStream.SetComment(Settings.ProductEdition.ToString());

            // With no explicit data source, resources come from the user resources folder;
            // otherwise from the folder holding the data source.
            DirectoryInfo dir = new DirectoryInfo(Settings.UserHtmlResourcesPath);
            if (datasource != string.Empty)
            {
                dir = new DirectoryInfo(Path.GetDirectoryName(datasource));
            }

            ZipEntry zipEntry = null;

            // Add resource folders, skipping non-pagebase folders
            foreach (DirectoryInfo temp in dir.GetDirectories())
            {
                // Must be int, else continue
                try
                {
                    // Only folders whose names parse as int are archived, so a folder named "12"
                    // is kept and "images" is skipped.
                    int.Parse(temp.Name);
                }
                catch (FormatException)
                {
                    continue;
                }

                // Cancel
                if (_cancel)
                {
                    // Cancel is checked once per folder, before its files are added, and removes
                    // the partial archive.
                    outputStream.Close();
                    if (File.Exists(_backupDest)) File.Delete(_backupDest);
                    return;
                }

                // Add resources
                FileInfo[] files = temp.GetFiles();
                foreach (FileInfo tempFile in files)
                {
                    // Entry names are "folder/file", relative to the resource root, so Restore
                    // recreates the same numbered folders.
                    zipEntry = new ZipEntry(Path.Combine(temp.Name, tempFile.Name));
                    outputStream.PutNextEntry(zipEntry);

                    FileStream fs = tempFile.OpenRead();
                    // Each resource file is read into one buffer the size of the file.
                    byte[] bytes = new byte[fs.Length];
                    // Read the file into the byte array
                    fs.Read(bytes, 0, bytes.Length);
                    // Write the byte array to the new ZIP file
                    outputStream.Write(bytes, 0, bytes.Length);

                    // Close the source file
                    fs.Close();
                }
            }

            // Add datasource
            FileStream fileStreamIn = null;
            if (datasource == string.Empty)
            {
                // The data source entry is added last and is stored under its file name only, at
                // the archive root.
                fileStreamIn = new FileStream(Settings.UserDatasourcePath, FileMode.Open);
                zipEntry = new ZipEntry(Path.GetFileName(Settings.UserDatasourcePath));
            }
            else
            {
                fileStreamIn = new FileStream(datasource, FileMode.Open);
                zipEntry = new ZipEntry(Path.GetFileName(datasource));
            }
            outputStream.PutNextEntry(zipEntry);

            int offset = 0;
            // Reads go in chunks of BUFFER_LENGTH, or the whole file if smaller; for a 50000-byte
            // file the chunks are 20000, 20000 and 10000.
            int length = BUFFER_LENGTH;
            if (fileStreamIn.Length < length)
            {
                length = Convert.ToInt32(fileStreamIn.Length);
            }
            byte[] buf = new byte[fileStreamIn.Length];

            while (fileStreamIn.Read(buf, offset, length) > 0)
            {
                // Cancel
                if (_cancel)
                {
                    fileStreamIn.Close();
                    outputStream.Close();
                    if (File.Exists(_backupDest)) File.Delete(_backupDest);
                    return;
                }

                outputStream.Write(buf, offset, length);
                // Progress is computed from the offset before the chunk is added, so the last
                // event reports less than 100; for 50000 bytes the values are 0, 40 and 80.
                double progress = ((Convert.ToDouble(offset) / Convert.ToDouble(buf.Length))) * 100;
                ProgressEventArgs e = new ProgressEventArgs(Convert.ToInt32(progress));
                OnProgress(e);
                offset += length;

                // The last chunk is shrunk so that offset plus length never passes the buffer end;
                // once length reaches 0, Read returns 0 and the loop ends.
                if (offset + length > buf.Length) // On the final read, don't read past the buffer
                    length = Convert.ToInt32(buf.Length - offset);
            }

            fileStreamIn.Close();

            // Finish writes the central directory, including the edition comment, before the
            // stream is closed.
            outputStream.Finish();
            outputStream.Close();
        }

        /// <summary>
        /// Creates the resources backup file. Set Destination before calling. Listen
        /// to the ProgressHandler event.
        /// </summary>
        public void Create()
        {
            create(string.Empty);
        }

        /// <summary>
        /// Restores a backup from a file specified in Destination. Listen to
        /// the ProgressHandler event.
        /// </summary>
        public void Restore()
        {
            FileInfo backFile = new FileInfo(_backupDest);
            ZipFile backup = null;

            try
            {
                // Opening as ZipFile first checks that the archive is readable and makes its
                // comment available; errors go to BackupError rather than being thrown.
                backup = new ZipFile(_backupDest);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
                OnBackupError(new InvalidBackupException("An error occurred loading the backup file", e));
                return;
            }

            // Only archives tagged with the current edition are restored; the error message names
            // both editions.
            if (backup.ZipFileComment != Settings.ProductEdition.ToString())
            {
                InvalidBackupException ibEx =
                    new InvalidBackupException(string.Format("This backup file was created using DORVIZA {0}. Only backups from DORVIZA {1} can be restored.", backup.ZipFileComment, Settings.ProductEdition));
                backup.Close();
                OnBackupError(ibEx);
                return;
            }
            backup.Close();

            ZipInputStream zipinstream = new ZipInputStream(File.OpenRead(_backupDest));
            ZipEntry zipentry;

            long backFileSize = backFile.Length;
            long cumulativeRead = 0;
            // Every restore goes into a fresh GUID-named folder under the resources path, so
            // earlier data is never overwritten.
            string backupDestDir = Path.Combine(Settings.UserHtmlResourcesPath, Guid.NewGuid().ToString());

            while ((zipentry = zipinstream.GetNextEntry()) != null)
            {
                System.Console.WriteLine(zipentry.Name);

                string directoryName = Path.Combine(backupDestDir, Path.GetDirectoryName(zipentry.Name));
                string fileName = Path.GetFileName(zipentry.Name);
                bool isDatasource = false;

                // Entries must stay inside the restore folder
                if (!IsInsideFolder(backupDestDir, directoryName))
                {
                    continue;
                }

                // Get the right name of the data file
                if (fileName.ToLower() == Path.GetFileName(Settings.UserDatasourcePath).ToLower())
                {
                    isDatasource = true;
                    fileName = Path.GetFileNameWithoutExtension(_backupDest) + ".dat";
                }

                // Create target directory
                Directory.CreateDirectory(directoryName);

                // Read data to appropriate file, or skip folder entries
                if (fileName != string.Empty)
                {
                    FileStream fs = File.Create(Path.Combine(directoryName, fileName));

                    int size = BUFFER_LENGTH;
                    byte[] buffer = new byte[BUFFER_LENGTH];

                    while (true)
                    {
                        if (_cancel)
                        {
                            zipinstream.Close();
                            fs.Close();
                            // Cancel removes the whole restore folder, including files already
                            // written, and clears the temporary restore path.
                            Directory.Delete(backupDestDir, true);
                            Settings.TempRestorePath = "";
                            return;
                        }

                        size = zipinstream.Read(buffer, 0, buffer.Length);
                        if (size > 0)
                        {
                            try
                            {
                                fs.Write(buffer, 0, size);
                                cumulativeRead += size;
                                // Progress is measured against the archive file size on disk; the
                                // archive is uncompressed, so the extracted bytes track that size
                                // closely.
                                int progress = Convert.ToInt32((Convert.ToDouble(cumulativeRead) / Convert.ToDouble(backFileSize)) * 100);
                                OnProgress(new ProgressEventArgs(progress));
                            }
                            catch (Exception ex)
                            {
                                // A failed write ends the restore: what was written goes, as on a
                                // cancel, and the error is reported.
                                System.Console.WriteLine(ex.ToString());
                                zipinstream.Close();
                                fs.Close();
                                Directory.Delete(backupDestDir, true);
                                OnBackupError(new InvalidBackupException("An error occurred restoring the backup file", ex));
                                return;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    fs.Close();

                    if (isDatasource)
                    {
                        // The folder holding the restored data file is published through Settings
                        // for later use; it stays unset if the archive has none.
                        Settings.TempRestorePath = directoryName;
                    }
                }
            }

            zipinstream.Close();
        }

        /// <summary>
        /// Extracts images with pageIDs
        /// </summary>
        /// <param name="pageIDs"></param>
        /// <param name="zipLocation"></param>
        /// <param name="extractLocation"></param>
        public void ExtractImages(int[] pageIDs, string zipLocation, string extractLocation)
        {
            ZipFile backup = null;

            try
            {
                backup = new ZipFile(zipLocation);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                OnBackupError(new InvalidBackupException("An error occurred loading the backup file", ex));
                return;
            }

            System.Collections.IEnumerator allEntries = backup.GetEnumerator();
            while (allEntries.MoveNext())
            {
                // If this entry is a file, get its Zip entry
                if (allEntries.Current is ZipEntry)
                {
                    ZipEntry entry = (ZipEntry)allEntries.Current;

                    // The first nine characters of the entry name are taken as the page folder
                    // name; a shorter name is no page's.
                    if (entry.Name.Length < 9)
                        continue;
                    string folderName = entry.Name.Substring(0, 9);
                    int pageID = -1;

                    // If it can't be parsed to an int, continue
                    try
                    {
                        // Entries whose first nine characters do not parse as an int, such as the
                        // data file, are skipped.
                        pageID = int.Parse(folderName);
                    }
                    catch (FormatException)
                    {
                        continue;
                    }

                    // Only extract entries in a page folder that are files
                    // and not folders, for the pages asked for.
                    if (pageID > -1 && entry.IsFile && Array.IndexOf(pageIDs, pageID) > -1)
                    {
                        string extractLoc = Path.Combine(extractLocation, folderName);
                        if (!Directory.Exists(extractLoc))
                        {
                            Directory.CreateDirectory(extractLoc);
                        }

                        // Only the entry's file name is kept and placed under the page folder, so
                        // any deeper path inside the entry is dropped.
                        extractLoc = Path.Combine(extractLoc, Path.GetFileName(entry.Name));
                        FileStream sw = File.Create(extractLoc);

                        long fileSize = entry.Size;
                        long cumulativeRead = 0;

                        using (Stream zipStream = backup.GetInputStream(entry))
                        {
                            byte[] fileBytes = new byte[BUFFER_LENGTH];
                            while (true)
                            {
                                int size = zipStream.Read(fileBytes, 0, fileBytes.Length);
                                if (size > 0)
                                {
                                    try
                                    {
                                        sw.Write(fileBytes, 0, size);
                                        cumulativeRead += size;
                                        // Progress is per file, from 0 to 100, and restarts for
                                        // each extracted entry.
                                        int progress = Convert.ToInt32((Convert.ToDouble(cumulativeRead) / Convert.ToDouble(fileSize)) * 100);
                                        OnProgress(new ProgressEventArgs(progress));
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Console.WriteLine(ex.ToString());
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        sw.Close();
                    }
                }
            }
            backup.Close();
        }

        /// <summary>
        /// Extracts the entry with file name 'entryName' to the root of the
        /// current user resources area.
        /// </summary>
        /// <param name="entryName"></param>
        public string ExtractOneEntry(string entryName)
        {
            ZipFile backup = null;

            try
            {
                backup = new ZipFile(_backupDest);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                OnBackupError(new InvalidBackupException("An error occurred loading the backup file", ex));
                return string.Empty;
            }

            // The name must match the archive entry name exactly, as stored by create.
            ZipEntry entry = backup.GetEntry(entryName);
            if (entry == null)
            {
                throw new InvalidBackupException("The user database could not be found in the data file.");
            }

            // If this entry is a file, get its Zip entry
            if (entry.IsFile)
            {
                // Each call extracts into a new GUID-named folder, so repeated calls never
                // overwrite one another.
                string extractLocation = Path.Combine(Settings.UserHtmlResourcesPath, Guid.NewGuid().ToString());
                string fileName = Path.Combine(extractLocation, entryName);
                // Names that resolve outside the new folder are rejected before any folder or file
                // is created.
                if (!IsInsideFolder(extractLocation, fileName))
                {
                    throw new InvalidBackupException("The entry is not a file.");
                }

                Directory.CreateDirectory(extractLocation);

                FileStream sw = File.Create(fileName);

                long fileSize = entry.Size;
                long cumulativeRead = 0;

                using (Stream zipStream = backup.GetInputStream(entry))
                {
                    byte[] fileBytes = new byte[BUFFER_LENGTH];
                    while (true)
                    {
                        int size = zipStream.Read(fileBytes, 0, fileBytes.Length);
                        if (size > 0)
                        {
                            try
                            {
                                sw.Write(fileBytes, 0, size);
                                cumulativeRead += size;
                                int progress = Convert.ToInt32((Convert.ToDouble(cumulativeRead) / Convert.ToDouble(fileSize)) * 100);
                                OnProgress(new ProgressEventArgs(progress));
                            }
                            catch (Exception ex)
                            {
                                // An incomplete file is no data file: it goes, and the caller is told.
                                System.Console.WriteLine(ex.ToString());
                                sw.Close();
                                File.Delete(fileName);
                                throw new InvalidBackupException("An error occurred loading the backup file", ex);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                sw.Close();
                backup.Close();

                // The full path of the extracted file is returned so the caller can open it.
                return fileName;
            }
            else
            {
                throw new InvalidBackupException("The entry is not a file.");
            }
        }

        #endregion "Public"

        /// <summary>
        /// Checks that a path resolves to the base folder or a location below it.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // Both paths are made absolute and stripped of trailing separators, so "a\" and "a"
            // compare equal.
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The separator is added to the base before the prefix test so that a sibling such as
            // "base2" does not match "base".
            return string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase) ||
                fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        #region "Event handling"


        /// <summary>
        /// Handles the Progress event
        /// </summary>
        /// <param name="e"></param>
        protected internal void OnProgress(ProgressEventArgs e)
        {
            if (ProgressHandler != null)
            {
                ProgressHandler(this, e);
            }
        }

        /// <summary>
        /// Handles the BackupError event.
        /// </summary>
        /// <param name="e"></param>
        protected internal void OnBackupError(InvalidBackupException e)
        {
            if (ErrorHandler != null)
            {
                ErrorHandler(this, e);
            }
        }

        /// <summary>
        /// Progress event handler.
        /// </summary>
        public event ProgressEventHandler Progress
        {
            add { ProgressHandler += value; }
            remove { ProgressHandler -= value; }
        }

        /// <summary>
        /// Backup error event handler.
        /// </summary>
        public event BackupErrorHandler BackupError
        {
            add { ErrorHandler += value; }
            remove { ErrorHandler -= value; }
        }
        #endregion "Event handling"
    }

    /// <summary>
    /// This class returns progress information for the export or import database routines. 
    /// Can be used to update a progress bar from 0-100%. The optional Step property can contain
    /// additional information like "Creating peer table 1 of 32".
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Progress is meant to range from 0 to 100; Step stays empty unless the two-argument
        /// constructor is used.
        /// </summary>
        public int Progress = 0;
        public string Step = string.Empty;

        /// <summary>
        /// Constructor for ProgressEventArgs with no step information.
        /// </summary>
        /// <param name="prog"></param>
        public ProgressEventArgs(int prog)
        {
            Progress = prog;
        }

        /// <summary>
        /// Constructor for ProgressEventArgs with step information.
        /// </summary>
        /// <param name="prog"></param>
        /// <param name="step"></param>
        public ProgressEventArgs(int prog, string step)
        {
            Progress = prog;
            Step = step;
        }
    }

    /// <summary>
    /// Exception when the backup file is wrong.
    /// </summary>
    public class InvalidBackupException : Exception
    {
        public InvalidBackupException(string message)
            : base(message)
        {
        }

        public InvalidBackupException(string message,
            Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
