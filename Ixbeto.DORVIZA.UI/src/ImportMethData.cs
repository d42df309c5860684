using System;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;
using Elrora.Licensing.UI;

namespace Ixbeto.DORVIZA.UI
{
	public class ImportMethData : System.Windows.Forms.Form
	{
		#region Form Elements and Declarations
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtDataFile;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblMethodologies;
		private System.Windows.Forms.ListView lvMeths;
		private System.Windows.Forms.ProgressBar pbStatus;
		private System.Windows.Forms.Label lblStep;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader colMeth;
		private MethodologyCollection _selMeths = null;
		private System.Windows.Forms.ImageList _ilMeth;
		private System.Windows.Forms.ToolTip _toolTip;
		private bool _inProgress = false;
		private bool _duplicateNames = false;
		// Set once the chosen methodologies are in, so a failed import is not reported as done.
		private bool _imported = false;

		// string to hold temp location of data file
		private string _tempUserDB = string.Empty;

		private string _zipLocation = string.Empty;
		private InvalidBackupException _readError = null;
		private string _tempLoc = string.Empty;
		private ArrayList	_tempPaths = new ArrayList();
		#endregion

		#region ctor, destructor and Dispose
		public ImportMethData()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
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
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImportMethData));
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtDataFile = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lvMeths = new System.Windows.Forms.ListView();
			this.colMeth = new System.Windows.Forms.ColumnHeader();
			this._ilMeth = new System.Windows.Forms.ImageList(this.components);
			this.btnImport = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblMethodologies = new System.Windows.Forms.Label();
			this.pbStatus = new System.Windows.Forms.ProgressBar();
			this.lblStep = new System.Windows.Forms.Label();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowse.Location = new System.Drawing.Point(376, 32);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 0;
			this.btnBrowse.Text = "&Browse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtDataFile
			// 
			this.txtDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtDataFile.Location = new System.Drawing.Point(16, 32);
			this.txtDataFile.Name = "txtDataFile";
			this.txtDataFile.ReadOnly = true;
			this.txtDataFile.Size = new System.Drawing.Size(344, 20);
			this.txtDataFile.TabIndex = 1;
			this.txtDataFile.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(312, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Data File";
			// 
			// lvMeths
			// 
			this.lvMeths.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvMeths.CheckBoxes = true;
			this.lvMeths.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.colMeth});
			this.lvMeths.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvMeths.LabelEdit = true;
			this.lvMeths.Location = new System.Drawing.Point(16, 80);
			this.lvMeths.Name = "lvMeths";
			this.lvMeths.Size = new System.Drawing.Size(432, 240);
			this.lvMeths.SmallImageList = this._ilMeth;
			this.lvMeths.TabIndex = 0;
			this.lvMeths.View = System.Windows.Forms.View.Details;
			this.lvMeths.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvMeths_AfterLabelEdit);
			this.lvMeths.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvMeths_MouseMove);
			// 
			// colMeth
			// 
			this.colMeth.Width = 428;
			// 
			// _ilMeth
			// 
			this._ilMeth.ImageSize = new System.Drawing.Size(16, 16);
			this._ilMeth.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ilMeth.ImageStream")));
			this._ilMeth.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnImport
			// 
			this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImport.Enabled = false;
			this.btnImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnImport.Location = new System.Drawing.Point(376, 352);
			this.btnImport.Name = "btnImport";
			this.btnImport.TabIndex = 3;
			this.btnImport.Text = "Import";
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(288, 352);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblMethodologies
			// 
			this.lblMethodologies.Location = new System.Drawing.Point(16, 64);
			this.lblMethodologies.Name = "lblMethodologies";
			this.lblMethodologies.Size = new System.Drawing.Size(312, 16);
			this.lblMethodologies.TabIndex = 2;
			this.lblMethodologies.Text = "Available Methodologies";
			// 
			// pbStatus
			// 
			this.pbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pbStatus.Location = new System.Drawing.Point(14, 356);
			this.pbStatus.Name = "pbStatus";
			this.pbStatus.Size = new System.Drawing.Size(256, 16);
			this.pbStatus.TabIndex = 4;
			this.pbStatus.Visible = false;
			// 
			// lblStep
			// 
			this.lblStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblStep.Location = new System.Drawing.Point(16, 336);
			this.lblStep.Name = "lblStep";
			this.lblStep.Size = new System.Drawing.Size(256, 16);
			this.lblStep.TabIndex = 5;
			this.lblStep.Visible = false;
			// 
			// ImportMethData
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 390);
			this.Controls.Add(this.lblStep);
			this.Controls.Add(this.pbStatus);
			this.Controls.Add(this.btnImport);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtDataFile);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.lvMeths);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblMethodologies);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(480, 424);
			this.Name = "ImportMethData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Methodology Data";
			this.Resize += new System.EventHandler(this.ImportMethData_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ImportMethData_Closing);
			this.Closed += new System.EventHandler(this.ImportMethData_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		#region UI Related Methods

		/// <summary>
		/// true means idle and the controls are enabled. false means busy and only the progress bar
		/// and step label are shown.
		/// </summary>
		private void toggleUI(bool state)
		{
			SuspendLayout();

			txtDataFile.Enabled = state;
			btnBrowse.Enabled = state;
			lvMeths.Enabled = state;
			btnClose.Enabled = state;
			btnImport.Enabled = state;

			pbStatus.Visible = !state;
			lblStep.Visible = !state;
			pbStatus.Value = 0;

			BackColor = Control.DefaultBackColor;
			this.ResumeLayout();

			// reset the success style for changing methodology names
			if(state)
			{
				foreach(MethodologyListViewItem lvi in lvMeths.Items)
				{
					// Restores the regular style on every item once work finishes.
					Font	newFont = new Font(lvi.Font,FontStyle.Regular);
					lvi.Font = newFont;
				}
			}

			_inProgress = !state;
		}

		private void loadMeths(string path)
		{
			// backup object used to read from the zip
			Backup	b = new Backup();
			b.Destination = path;
			// Progress is raised on the worker thread, and b_Progress marshals it to the UI
			// thread.
			b.Progress +=new ProgressEventHandler(b_Progress);
			b.BackupError +=new BackupErrorHandler(b_BackupError);
			lblStep.Text = "Reading Methodology Information...";
			
			// load db asynchronously; a zip file with lots of images
			// takes a long time to read
			toggleUI(false);
			RestoreOneEntryAsyncDelegate del = new RestoreOneEntryAsyncDelegate(b.ExtractOneEntry);
			AsyncCallback cb = new AsyncCallback(finishMethRead);

			// only need database
			string s = Path.GetFileName(Settings.UserDatasourcePath);
			// Only the user database entry is extracted. Its entry name is taken from the file
			// name of the application's own datasource.
			del.BeginInvoke(s, cb, null);

		}

		private void	setDuplicateNamesTip()
		{
			if(_duplicateNames)
			{
				string	s = string.Format("One or more methodologies have the same name as ones that already " +
					"exist in the application.{0}" +
					"To change a name for import, click on its name and enter a new one.",
					Environment.NewLine);
				_toolTip.SetToolTip(lvMeths,s);
			}
			else
			{
				_toolTip.SetToolTip(lvMeths,string.Empty);
			}
		}

		private void	clearDuplicateNamesTip()
		{
			_toolTip.SetToolTip(lvMeths,string.Empty);
		}
		private void	updateMethList()
		{
			lvMeths.Items.Clear();

			// add temp dir to collection of folders to delete
			_tempPaths.Add(Path.GetDirectoryName(_tempUserDB));

			// check for update required
			string	dConn = DocumentController.ConnectionString;
			// Points the shared connection string at the extracted copy, so the update check and
			// upgrade act on it and not on the application's own data. It is put back before the
			// methodologies are listed and their names checked.
			DocumentController.ConnectionString = Settings.ConstructExternalConnString(_tempUserDB);

			try
			{
				if(DatabaseUpdateController.IsDatabaseUpdateRequired(false))
				{
					DatabaseUpdateController.UpdateDatabase(false); 
				}
			}
			finally
			{
				// reset connstring, also when the update fails
				DocumentController.ConnectionString = dConn;
			}

			// list from Methodology Controller
			MethodologyCollection col = MethodologyController.ListFromExternalSource(_tempUserDB);

			// add only custom methodologies
			foreach(Methodology m in col)
			{
				// Core methodologies are never offered for import.
				if(!m.IsCore)
				{
					MethodologyListViewItem item = new MethodologyListViewItem(m);
					item.ImageIndex = 0;

					if(MethodologyController.NameExists(m.Name))
					{
						// Index 1 is the duplicate marker read by the import check and the
						// tooltip.
						item.ImageIndex = 1;
						_duplicateNames = true;
					}

					lvMeths.Items.Add(item);
				}
			}

			// no meths?
			if(lvMeths.Items.Count == 0)
			{
				string	title = string.Format("No methodologies were found to import.");

				MessageBox.Show(this,
					title,"Import Methodology",
					MessageBoxButtons.OK,MessageBoxIcon.Warning);

				// reset the ui
				txtDataFile.Clear();
				// Clears the state so a later import has no archive or database to work from.
				_selMeths = null;
				_tempUserDB = string.Empty;
				_zipLocation = string.Empty;
			}

			// one meth, make em check it
			if(lvMeths.Items.Count == 1)
			{
				// With a single methodology it is checked for the user.
				lvMeths.Items[0].Checked = true;
			}

		}

		private void	checkDuplicates()
		{
			foreach(MethodologyListViewItem item in lvMeths.Items)
			{
				if(MethodologyController.NameExists(item.Text))
				{
					item.ImageIndex = 1;
					_duplicateNames = true;
				}
			}
		}

		private void	finishMethRead(IAsyncResult ar)
		{
			// buttons get re-enabled here
			RestoreOneEntryAsyncDelegate d = (RestoreOneEntryAsyncDelegate)((AsyncResult)ar).AsyncDelegate;
			// Runs on a thread-pool thread. EndInvoke returns the path of the extracted database,
			// and all control access below goes through Invoke.
			try
			{
				_tempUserDB = d.EndInvoke(ar);
			}
			catch (Exception ex)
			{
				// A file that is no archive, or whose data can't be read, is reported alike.
				_readError = ex as InvalidBackupException ?? new InvalidBackupException("An error occurred loading the backup file", ex);
			}

			// update UI; a file that is not a data file is reported instead
			MethodInvoker invoker = new MethodInvoker(updateMethList);
			if (_readError != null)
				invoker = new MethodInvoker(showReadError);
			// The list must be filled before toggleUI(true), which resets the font of every item
			// and clears _inProgress. A data file that can't be brought up to date is reported.
			try
			{
				this.Invoke(invoker,null);
			}
			catch (Exception ex)
			{
				_readError = new InvalidBackupException("An error occurred loading the backup file", ex);
				this.Invoke(new MethodInvoker(showReadError),null);
			}

			ToggleUIDelegate	t = new ToggleUIDelegate(this.toggleUI);
			this.Invoke(t,new object[] {true});
		}

		private void b_BackupError(object sender, InvalidBackupException e)
		{
			_readError = e;
		}

		// Shown as BackupController shows a backup's error; the dialog is left for another file.
		private void	showReadError()
		{
			ErrorDisplay.ShowError(_readError);
			_readError = null;
			txtDataFile.Clear();
			_tempUserDB = string.Empty;
			_zipLocation = string.Empty;
		}

		private void	finishImport(IAsyncResult ar)
		{
			// An import that failed is reported, and the data are the application's own again.
			try
			{
				((MethodInvoker)((AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
			}
			catch (Exception ex)
			{
				MethodologyController.ResetDatasources();
				this.Invoke(new MethodInvoker(delegate { ErrorDisplay.ShowError(ex); }),null);
			}

			ToggleUIDelegate	t = new ToggleUIDelegate(this.toggleUI);
			// Duplicates are checked again after the import because the imported names now exist
			// in the application. Importing the same items again is then refused until they are
			// renamed.
			this.Invoke(t,new object[] {true});

			MethodInvoker invoker = new MethodInvoker(this.checkDuplicates);
			this.Invoke(invoker,null);

			if(_imported)
			{
				invoker = new MethodInvoker(this.doMessageDelegate);
				this.Invoke(invoker,null);
			}
		}

		private void	doMessageDelegate()
		{
			if(!Settings.IgnoreImportSuccessful)
			{
				string	msg = string.Format(
					"Your chosen methodologies were imported successfully." +
					"{0}{0}" +
					"After closing these Settings forms, you can view " +
					"your imported methodology in the Navigation Panel on the left hand side.",
					Environment.NewLine);

				OptionalWarning	ow = new OptionalWarning(msg);
				ow.Title = "Import Successful";
				ow.ShowCancel = false;

				ow.ShowDialog(this);
				// The user can switch this message off for later imports.
				Settings.IgnoreImportSuccessful = ow.IgnoreInFuture;
			}
		}

		private void	updateStatus(int status, string step)
		{
			pbStatus.Value = status;

			// An empty step keeps the current label text.
			if(step != string.Empty)
			{
				lblStep.Text = step;
			}
		}

		private void	updateStep(string methName, string step, int methID)
		{
			string	mName = string.Empty;

			foreach(MethodologyListViewItem item in lvMeths.Items)
			{
				// -1 means the event names no methodology, and the label is then left as it is.
				// The item text is shown, so a renamed methodology appears under its new name.
				if(methID != -1 && item.Methodology.ID == methID)
				{
					mName = item.Text;
				}
			}

			if(mName != string.Empty)
			{
				string	s = string.Format("{0}: {1}",mName,step);
				lblStep.Text = s;
			}
		}
		#endregion

		#region Event Handlers
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();

			// open to the documents folder
			ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			// if user has import export path, then open there
			if(Directory.Exists(Settings.UserImportExportPath))
			{
				ofd.InitialDirectory = Settings.UserImportExportPath;
			}

			ofd.Multiselect = false;
			
			ofd.Title = "Import DORVIZA Data";
			ofd.CheckFileExists = true;
			ofd.ValidateNames = true;
			ofd.Filter = "DORVIZA Data Files (*.mpm)|*.mpm|DORVIZA Backup Files (*.pmb)|*.pmb";

			DialogResult dr = ofd.ShowDialog(this);

			if(dr == DialogResult.OK)
			{
				// set ui element
				txtDataFile.Text = ofd.FileName;
				_zipLocation = txtDataFile.Text;
				loadMeths(txtDataFile.Text);

				// Import waits for the file to be read.
				btnImport.Enabled = !_inProgress;
			}
		}

		private void b_Progress(object sender, ProgressEventArgs e)
		{
			// trigger a delegate that updates the progress control on the calling thread

			UpdateStatusDelegate d = new UpdateStatusDelegate(this.updateStatus);
			this.Invoke(d, new object[] {e.Progress, string.Empty});
		}
		private void deleteTempFiles()
		{
			try
			{
				// The first folder that fails to delete ends the loop, and any later folders are
				// left in place.
				foreach(string s in _tempPaths)
				{
					if(s != string.Empty && Directory.Exists(s))
					{
						Directory.Delete(s,true);
					}
				}
			}
			catch(Exception)
			{}
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnImport_Click(object sender, System.EventArgs e)
		{
			// look for exceptions like no selected methodology or a duplicate name
			// first get collection of selected meths
			_selMeths = new MethodologyCollection();

			foreach(MethodologyListViewItem lvItem in lvMeths.Items)
			{
				if(lvItem.Checked)
				{
					// no duplicate names allowed for import
					if(lvItem.ImageIndex == 1)
					{
						string	msg = string.Format("One or more methodologies selected for import has " +
							"the same name as methodologies currently in the application.{0}" +
							"Change"	 + 
							" its name for import by clicking its name and entering a new one.",
							Environment.NewLine);

						MessageBox.Show(this,
							msg,"Import Methodology",
							MessageBoxButtons.OK,MessageBoxIcon.Warning);
						return;
					}
					else
					{
						// Copies the possibly renamed, trimmed text back into the methodology,
						// because the import uses Methodology.Name and not the list text.
						lvItem.Methodology.Name = lvItem.Text.Trim();
						_selMeths.Add(lvItem.Methodology);
					}
				}
			}

			// no selected methods
			if(_selMeths.Count == 0)
			{
				string	title = string.Format("Please select at least one methodology to import.");

				MessageBox.Show(this,
					title,"Import Methodology",
					MessageBoxButtons.OK,MessageBoxIcon.Stop);
				return;
			}

			// user deletes chosen file, MSHTML stuff throws weird ArgumentException
			if(!File.Exists(txtDataFile.Text))
			{
				string	title = string.Format("The selected import file doesn't exist. " + 
					"Check that it hasn't been moved since you selected it.");

				MessageBox.Show(this,
					title,"Import Methodology",
					MessageBoxButtons.OK,MessageBoxIcon.Stop);

				txtDataFile.Clear();
				btnImport.Enabled = false;
				lvMeths.Items.Clear();
				return;
			}

			toggleUI(false);

			// method invoker that we call to do the actual work
			MethodInvoker	doImportDelegate = new MethodInvoker(this.doImport);
			AsyncCallback	doImportCB = new AsyncCallback(this.finishImport);
			doImportDelegate.BeginInvoke(doImportCB,null);
		}

		private void	doImport()
		{
			_imported = false;
			// list of images to copy over
			ArrayList	imgIDs = new ArrayList();

			// append to collection of ids for images; can't just do templatePageID cause its always 0
			foreach(Methodology m in _selMeths)
			{
				imgIDs.AddRange(MethodologyController.ListPagesFromExternalSource(_tempUserDB,m.ID));
			}

			// create img temp folder
			Guid	tempFolderID = Guid.NewGuid();
			// A new GUID folder keeps this import's images apart from existing resources. It is
			// recorded so the folder is deleted when the form closes.
			_tempLoc = Path.Combine(Settings.UserHtmlResourcesPath,tempFolderID.ToString());

			if(!Directory.Exists(_tempLoc))
				Directory.CreateDirectory(_tempLoc);

			// add for deletion
			_tempPaths.Add(_tempLoc);

			// update visual progress
			UpdateStatusDelegate	uStatusDelegate = new UpdateStatusDelegate(this.updateStatus);
			this.Invoke(uStatusDelegate,new object[] {0,"Preparing for import..."});

			// extract images here
			try
			{
				// extract images to user resources folder
				Backup	b = new Backup();
				b.Destination = _zipLocation;
				// ToArray(typeof(int)) needs every collected page ID to be an int, or the cast
				// fails and the error path below runs.
				b.ExtractImages((int[])imgIDs.ToArray(typeof(int)),_zipLocation,_tempLoc);
			}
			catch(Exception e)
			{
				Trace.WriteLine(e.ToString());

				MessageBox.Show(this,
					"An error occurred accessing your import file, and no content was imported.",
					"Import Error",
					MessageBoxButtons.OK,MessageBoxIcon.Stop);
				return;
			}

			this.Invoke(uStatusDelegate,new object[] {0,string.Empty});

			// wire hookup the import event
			MethodologyController.ImportProgess +=new ImportProgressEventHandler(MethodologyController_ImportProgess);

			try
			{
				MethodologyController.ImportMethodologies(_selMeths,_tempUserDB,Settings.UserDatasourcePath, _tempLoc, Settings.UserHtmlResourcesPath);
			}
			finally
			{
				// unhook, also when the import fails
				MethodologyController.ImportProgess -=new ImportProgressEventHandler(MethodologyController_ImportProgess);
			}
			_imported = true;
		}

		private void MethodologyController_ImportProgess(object sender, ImportProgressEventArgs e)
		{
			// invoke delegate to update progress bar
			UpdateStatusDelegate	uStatusDelegate = new UpdateStatusDelegate(this.updateStatus);
			// ProgressPercent is a fraction, so 0.5 gives 50. It is clamped at 100, the bar's
			// range: 1.01 gives 101, which becomes 100.
			int		progress = Convert.ToInt32(e.ProgressPercent*100);
			if(progress > 100)
				progress = 100;

			this.Invoke(uStatusDelegate,new object[] {progress,string.Empty});

			// update step using delegate so its visually separate
			UpdateStepDelegate	uStepDelegate = new UpdateStepDelegate(this.updateStep);
			this.Invoke(uStepDelegate,new object[] {e.MethodologyName,e.Status,e.MethodologyID});
		}

		private void ImportMethData_Closed(object sender, System.EventArgs e)
		{
			// Deletes on a separate thread so closing does not wait on recursive deletes.
			ThreadStart ts = new ThreadStart(this.deleteTempFiles);
			Thread	t = new Thread(ts);
			t.Start();
		}

		/// Resizes the last column as form is resized
		private void ImportMethData_Resize(object sender, System.EventArgs e)
		{
			this.colMeth.Width = lvMeths.Width - 6;
		}

		private void ImportMethData_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// _inProgress is set by toggleUI(false). Refusing to close keeps the temp-file
			// deletion from running while a worker still uses those files.
			if(_inProgress)
			{
				string	msg = "This form cannot be closed while an import is in process.";

				MessageBox.Show(this,msg,"Methodology Import",
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
				e.Cancel = true;
			}
		}

		private void lvMeths_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// the item text hasn't been updated at the time the event fires,
			// so check e.Label (trimmed), which is what the text will become
			if(e.Label != null)
			{
				// dont accept empty string or whitespace
				if(e.Label.Trim() == String.Empty)
				{
					e.CancelEdit = true;
					return;
				}

				// trim whitespace
				string	checkingStr = e.Label.Trim();

				// truncate if necessary
				if(checkingStr.Length > 50)
					checkingStr = checkingStr.Substring(0,50);

				// only name is affected, not page titles
				if(!MethodologyController.NameExists(checkingStr))
				{
					// Only the trimmed label, cut to 50 characters, is checked against existing
					// names.
					lvMeths.Items[e.Item].ImageIndex = 0;
				}
				else
				{
					lvMeths.Items[e.Item].ImageIndex = 1;
				}

				// now loop over, if any reds left set dupes flag, else turn off
				foreach(ListViewItem lvi in lvMeths.Items)
				{
					// The flag ends true if any item still has the duplicate image, and false
					// otherwise. An empty list leaves it unchanged.
					if(lvi.ImageIndex == 1)
					{
						_duplicateNames = true;
						break;
					}
					else
						_duplicateNames = false;
				}
			}
		}

		private void lvMeths_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// get item at this position
			ListViewItem lvi = lvMeths.GetItemAt(e.X,e.Y);

			// if not null, set the tooltip if its a dupe image
			if(lvi != null)
			{
				if(lvi.ImageIndex == 1)
				{
					setDuplicateNamesTip();
				}
				else
				{
					clearDuplicateNamesTip();
				}
			}
			else
			{
				clearDuplicateNamesTip();
			}
		}
		#endregion

		#region Delegate Declarations
		private delegate void ToggleUIDelegate(bool status);
		private delegate void UpdateStatusDelegate(int status,string step);
		private delegate void UpdateStepDelegate(string methName, string step, int methID);
		#endregion
	}

	/// <summary>
	/// The item text starts as the methodology name. Renaming changes only the text until
	/// btnImport_Click copies it back.
	/// </summary>
	public class MethodologyListViewItem : ListViewItem
	{
		private Methodology _meth;
		public Methodology Methodology
		{
			get{return _meth;}
			set{_meth = value;}
		}

		public MethodologyListViewItem(Methodology m)
			: base(m.Name)
		{
			// set meth
			_meth = m;
		}
	}
}
