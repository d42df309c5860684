/*
 * Shows a modal progress window while a methodology or document operation runs on a thread-pool
 * thread through a delegate's BeginInvoke. Each public Do method sets the title and subscribes a
 * progress handler to a controller event. It then starts the async call with a completion callback
 * and blocks in ShowDialog. Progress handlers move label and bar updates onto the window's thread
 * with Invoke. The callback collects the result or exception through EndInvoke, sets _isComplete
 * and sets DialogResult to end the dialog, after which callers read Success, ThrownException,
 * Methodology or Document.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;

namespace Ixbeto.DORVIZA.UI {
	/// <summary>
	/// Create a progress status window
	/// </summary>
	public class ShowProgress : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar pbProg;

		/// <summary>
		/// Set only by afterMethDuplicate on success; stays null for every other operation or on
		/// failure.
		/// </summary>
		private Methodology _methodology = null;
		/// <summary>
		/// Set only by afterCopyDoc on success.
		/// </summary>
		private Document _document = null;
		/// <summary>
		/// Set by every completion callback, on success or failure; ShowProgress_Closing refuses to
		/// close until it is true, and ShowProgress_Shown closes at once if it already is.
		/// </summary>
		private bool _isComplete = false;
		/// <summary>
		/// Cleared at the start of each Do method and set only in a callback's catch block.
		/// </summary>
		private Exception _thrownException = null;
		/// <summary>
		/// Starts true and is only ever set to false, so after one failure it stays false for the
		/// life of this window.
		/// </summary>
		private bool _success=true;
		
		
		/// <summary>
		/// Delegate types matching the controller methods so they can be run with BeginInvoke; each
		/// callback casts AsyncResult.AsyncDelegate back to the same type to call EndInvoke.
		/// </summary>
		public delegate void DeleteMethodologyAsyncDelegate (int methodologyID, bool userDB);
		public delegate Methodology CreateMethodologyDelegate (string name, string description, int srcMeth);
		public delegate Document CopyDocumentDelegate (DocumentBase srcDoc, DocumentBase targetDoc, bool copyKids, bool excludeShortcuts, int targetMethID);
		public delegate void MoveDocumentsToNewMethodologyDelegate (Document parentDoc, int targetMethodologyID);
		public delegate void DeleteDocumentDelegate (DocumentBase parentDoc, bool deleteChildren);

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Get an instance of the exception thrown during processing or null if none
		/// </summary>
		public Exception ThrownException {
			get {return _thrownException;}
		}
	
		/// <summary>
		/// Get an instance of whether the operation succeeded or not
		/// </summary>
		public bool Success {
			get {return _success;}
		}


		public ShowProgress () {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The callbacks report to the window from the worker thread, and the work can end
			// before the window shows: the handle is made now, and a finished work closes it once
			// shown.
			CreateHandle();
			this.Shown += new EventHandler(ShowProgress_Shown);
		}

		private void ShowProgress_Shown(object sender, EventArgs e) {
			if (_isComplete)
				Close();
		}

		/// <summary>
		/// Blocks the caller until the dialog closes. The progress handler is subscribed before
		/// BeginInvoke so no early progress event is missed.
		/// </summary>
		public void DoDeleteMethodology (int methodologyID, bool userDB) {
			this.Text = "Deleting Methodology...";
			_thrownException = null;
			MethodologyController.ImportProgess += new ImportProgressEventHandler(DoProgress);
			AsyncCallback cb = new AsyncCallback (afterMethDelete);
			DeleteMethodologyAsyncDelegate del = new DeleteMethodologyAsyncDelegate (MethodologyController.DeleteMethodology);
			// No state object is passed; the callback recovers the delegate from the AsyncResult
			// instead.
			del.BeginInvoke(methodologyID, userDB, cb, null);
			Application.DoEvents();
			// Returns once a completion callback sets DialogResult.
			ShowDialog();
		}

		
		/// <summary>
		/// Runs on the worker thread when DeleteMethodology ends.
		/// </summary>
		private void afterMethDelete (IAsyncResult ar) {
			try {
				DeleteMethodologyAsyncDelegate del = (DeleteMethodologyAsyncDelegate)((AsyncResult) ar).AsyncDelegate;
				// EndInvoke rethrows any exception from the controller method, which sends control
				// to the catch block.
				del.EndInvoke(ar);
				// Invoke runs the update on the window's thread and waits for it; 100 fills the
				// bar at its default 0 to 100 range.
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {"Methodology deleted successfully", 100});				
				MethodologyController.ImportProgess -= new ImportProgressEventHandler(DoProgress);
				// Set before DialogResult so ShowProgress_Closing lets the dialog close.
				_isComplete = true;
				Application.DoEvents();
				// Setting DialogResult on a modally shown form closes it and ends ShowDialog.
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) {
				_isComplete = true;
				_success = false;
				Application.DoEvents();
				this.DialogResult = DialogResult.Cancel;
				// The Cancel result and the stored exception let the caller tell this failure from
				// success.
				_thrownException = ex;
			}
		}

		/// <summary>
		/// Same sequence as DoDeleteMethodology, but the callback keeps the new methodology in
		/// _methodology.
		/// </summary>
		public void DoDuplicateMethodology (string newName, string newDescription, int sourceID) {
			this.Text = "Duplicating Methodology...";
			_thrownException = null;
			MethodologyController.ImportProgess += new ImportProgressEventHandler(DoProgress);
			AsyncCallback cb = new AsyncCallback (afterMethDuplicate);
			CreateMethodologyDelegate del = new CreateMethodologyDelegate (MethodologyController.CreateMethodology);
			del.BeginInvoke(newName, newDescription, sourceID, cb, null);
			Application.DoEvents();
			ShowDialog();
		}

		
		private void afterMethDuplicate (IAsyncResult ar) {
			try {
				CreateMethodologyDelegate del = (CreateMethodologyDelegate)((AsyncResult) ar).AsyncDelegate;
				// The methodology returned by CreateMethodology, read later through the
				// Methodology property.
				_methodology = del.EndInvoke(ar);
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {"Methodology duplicated successfully", 100});				
				MethodologyController.ImportProgess -= new ImportProgressEventHandler(DoProgress);
				_isComplete = true;
				Application.DoEvents();
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) {
				_isComplete = true;
				_success = false;
				Application.DoEvents();
				this.DialogResult = DialogResult.Cancel;
				_thrownException = ex;
			}
		}
		
		/// <summary>
		/// Get a reference to the created methodology
		/// </summary>
		public Methodology Methodology {
			get {
				return _methodology;
			}
		}
	
		/// <summary>
		/// Uses DocumentController.Progress and DoCopyProgress instead of the methodology import
		/// event.
		/// </summary>
		public void DoCopyDocument (DocumentBase srcDoc, DocumentBase targetDoc, bool copyKids, bool excludeShortcuts, int targetMethID) {
			this.Text = "Copying Contents...";
			_thrownException = null;
			DocumentController.Progress += new PageProcessedEventHandler(DoCopyProgress);
			AsyncCallback cb = new AsyncCallback (afterCopyDoc);
			CopyDocumentDelegate del = new CopyDocumentDelegate (DocumentController.CopyDocument);
			del.BeginInvoke(srcDoc, targetDoc, copyKids, excludeShortcuts, targetMethID, cb, null);
			Application.DoEvents();
			ShowDialog();
		}

		 
		private void afterCopyDoc (IAsyncResult ar) {
			try {
				CopyDocumentDelegate del = (CopyDocumentDelegate)((AsyncResult) ar).AsyncDelegate;
				// The document returned by CopyDocument, read later through the Document property.
				_document = del.EndInvoke(ar);
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {"Document copy complete", 100});				
				DocumentController.Progress -= new PageProcessedEventHandler(DoCopyProgress);
				_isComplete = true;
				Application.DoEvents();
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) {
				_isComplete = true;
				_success = false;
				Application.DoEvents();
				this.DialogResult = DialogResult.Cancel;
				_thrownException = ex;
			}
		}
		
		/// <summary>
		/// Get a reference to the copied document
		/// </summary>
		public Document Document {
			get {
				return _document;
			}
		}

		/// <summary>
		/// Same pattern as DoCopyDocument, with no result kept.
		/// </summary>
		public void DoMoveDocumentsToNewMethodology (Document parentDoc, int targetMethodologyID) {
			this.Text = "Moving Documents...";
			_thrownException = null;
			DocumentController.Progress += new PageProcessedEventHandler(DoCopyProgress);
			AsyncCallback cb = new AsyncCallback (afterMoveDocs);
			MoveDocumentsToNewMethodologyDelegate del = new MoveDocumentsToNewMethodologyDelegate (DocumentController.MoveDocumentsToNewMethodology);
			del.BeginInvoke(parentDoc, targetMethodologyID, cb, null);
			Application.DoEvents();
			ShowDialog();
		}

		private void afterMoveDocs (IAsyncResult ar) {
			try {
				MoveDocumentsToNewMethodologyDelegate del = (MoveDocumentsToNewMethodologyDelegate)((AsyncResult) ar).AsyncDelegate;
				del.EndInvoke(ar);
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {"Document move completing..", 100});				
				DocumentController.Progress -= new PageProcessedEventHandler(DoCopyProgress);
				_isComplete = true;
				Application.DoEvents();
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) {
				_isComplete = true;
				_success = false;
				Application.DoEvents();
				this.DialogResult = DialogResult.Cancel;
				_thrownException = ex;
			}
		}
		
		/// <summary>
		/// Same pattern as DoCopyDocument; afterDeleteDoc keeps no result.
		/// </summary>
		public void DoDeleteDocument (DocumentBase parentDoc, bool deleteChildren) {
			this.Text = "Deleting Documents...";
			_thrownException = null;
			DocumentController.Progress += new PageProcessedEventHandler(DoCopyProgress);
			AsyncCallback cb = new AsyncCallback (afterDeleteDoc);
			DeleteDocumentDelegate del = new DeleteDocumentDelegate (DocumentController.DeleteDocument);
			del.BeginInvoke(parentDoc, deleteChildren, cb, null);
			Application.DoEvents();
			ShowDialog();
		}

		private void afterDeleteDoc (IAsyncResult ar) {
			try {
				DeleteDocumentDelegate del = (DeleteDocumentDelegate)((AsyncResult) ar).AsyncDelegate;
				del.EndInvoke(ar);
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {"Document deletion completing..", 100});				
				DocumentController.Progress -= new PageProcessedEventHandler(DoCopyProgress);
				_isComplete = true;
				Application.DoEvents();
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex) {
				_isComplete = true;
				_success = false;
				Application.DoEvents();
				this.DialogResult = DialogResult.Cancel;
				_thrownException = ex;
			}
		}
		
		/// <summary>
		/// Events with a null Status are ignored. Percent is a fraction: 0.423 becomes
		/// Ceiling(42.3) = 43 for the bar. When already on the window's thread only the label
		/// changes, not the bar.
		/// </summary>
		public void DoCopyProgress (PageProcessedEventArgs e) {
			if (e.Status!=null) {
				if (lblStatus.InvokeRequired) {
					//we are in a different thread. Must use "Invoke" approach
					Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {e.Status, Convert.ToInt32 (Math.Ceiling (e.Percent * 100))});				
				}
				else {
					this.lblStatus.Text = e.Status;
				}
			}
		}

		/// <summary>
		/// Same as DoCopyProgress but with no null check on Status; ProgressPercent 0.5 becomes 50.
		/// </summary>
		public void DoProgress (object sender, ImportProgressEventArgs e) {
			if (lblStatus.InvokeRequired) {
				//we are in a different thread. Must use "Invoke" approach
				Invoke (new UpdateStatusLabel (this.updateStatusLabel), new object [] {e.Status, Convert.ToInt32 (Math.Ceiling (e.ProgressPercent * 100))});				
			}
			else {
				this.lblStatus.Text = e.Status;
			}
		}

		private delegate void UpdateStatusLabel (string text, int progress);
		/// <summary>
		/// Always called on the window's thread through Invoke. ProgressBar throws
		/// ArgumentOutOfRangeException if progress falls outside Minimum..Maximum, which here are 0
		/// and 100.
		/// </summary>
		private void updateStatusLabel (string text, int progress) {
			this.lblStatus.Text = text;
			this.pbProg.Value = progress;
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowProgress));
            this.lblStatus = new System.Windows.Forms.Label();
            this.pbProg = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(16, 21);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(248, 14);
            this.lblStatus.TabIndex = 5;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbProg
            // 
            this.pbProg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbProg.Location = new System.Drawing.Point(16, 36);
            this.pbProg.Name = "pbProg";
            this.pbProg.Size = new System.Drawing.Size(256, 14);
            this.pbProg.TabIndex = 4;
            // 
            // ShowProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 70);
            this.ControlBox = false;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pbProg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowProgress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DORVIZA Progress";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ShowProgress_Closing);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// With ControlBox turned off, this handler is what stops the window closing while work
		/// runs; the message is shown and the close is cancelled until _isComplete is true.
		/// </summary>
		private void ShowProgress_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (!_isComplete) {
				MessageBox.Show ("You cannot cancel this process before it completes.", "DORVIZA Process", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.Cancel = true;
			}
		}

	}
}
