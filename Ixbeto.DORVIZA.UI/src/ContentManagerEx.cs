/*
 * A Windows Forms control that shows one page (a Document) in one of three stacked views: a
 * read-only HTML viewer, an HTML editor, or an embedded Word control. The load, create, import and
 * edit entry points first offer to save unsaved editor changes. They then replace _loadedDoc, set
 * _editing, show one view and hide the other two, and call setUpEditor to size the views and show
 * or hide the Save and Close buttons. doSave either lets the Word control store the page or writes
 * the HTML editor's body into the page's content, stores it and returns to the read-only view
 * through LoadContent. Events from the Word control bring the control back to the read-only or
 * blank view. Nearly every method reads _loadedDoc without a null check, so a page must be loaded
 * before the edit, save and Word paths run.
 */
using System;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Word;
using SHDocVw;

using Ixbeto.DORVIZA.UI.HTMLEditor;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using Utils = Ixbeto.DORVIZA.Utilities;
using DB = HtmlAgilityPack;

namespace Ixbeto.DORVIZA.UI
{    
	public class ContentManagerEx : System.Windows.Forms.UserControl
	{

		#region Data

		string _loadedUrl = "";
		/// <summary>
		/// The page currently shown or edited. Each load, create, import and edit path replaces it,
		/// and after Word saves it is read back from DocumentController so it holds the stored
		/// values.
		/// </summary>
		private Document _loadedDoc = null;
		/// <summary>
		/// True while the page is open in the HTML editor or in Word. setUpEditor uses it to leave
		/// room for the button panel and to decide whether Save and Close are shown.
		/// </summary>
		private bool _editing = false;
		/// <summary>
		/// Passed to Utils.IsExportValid before Office content is opened, and copied to the
		/// read-only viewer by the IsTrial setter.
		/// </summary>
		private bool _isTrial = true;
		private System.Collections.ArrayList visibleCommandBars = new System.Collections.ArrayList();

		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Label lblForceSrollBars;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnRelatedInfo;
		private System.Windows.Forms.CheckBox chkTemplate;
		private WinWordControl winWord;
		private System.Windows.Forms.Label lblTitle;
		private MPMMHTMLEditor cvHTMLEditor;
		private ContentViewer cvHTMLReadOnly;
		private System.Windows.Forms.OpenFileDialog fdHtml;
		private System.Windows.Forms.OpenFileDialog fdWord;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Signature used by LoadContent to run the load on the UI thread through Invoke.
		/// </summary>
		private delegate void HTMLDelegate(Document doc);

		#endregion
		#region Static Methods

		/// <summary>
		/// Win32 import that returns the asynchronous up or down state of a virtual key.
		/// </summary>
		[DllImport("User32.dll")] 
		public static extern short GetAsyncKeyState(int vKey);

		#endregion

		#region Constructor/Destructor

		public ContentManagerEx()
		{
			InitializeComponent();
			// These handlers let Word's closing, saving, quitting or hanging return this control
			// to a consistent view and keep _loadedDoc in step with what was stored.
			winWord.DocumentClosing += new EventHandler(winWord_DocumentClosing);
			winWord.DocumentSaving += new EventHandler(winWord_DocumentSaving);
			winWord.WordQuitting += new EventHandler(winWord_WordQuitting);
			winWord.WordNotResponding += new EventHandler(winWord_WordNotResponding);
			// The label starts hidden. showSavedLabel shows it for about one second after an HTML
			// save.
			lblTitle.Visible = false;
			lblTitle.Text = "Document saved.";
			setTooltips();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region PreWorkingCode

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.chkTemplate = new System.Windows.Forms.CheckBox();
			this.btnRelatedInfo = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblForceSrollBars = new System.Windows.Forms.Label();
			this.winWord = new Ixbeto.DORVIZA.UI.WinWordControl();
			this.cvHTMLEditor = new Ixbeto.DORVIZA.UI.MPMMHTMLEditor();
			this.cvHTMLReadOnly = new Ixbeto.DORVIZA.UI.ContentViewer();
			this.fdHtml = new System.Windows.Forms.OpenFileDialog();
			this.fdWord = new System.Windows.Forms.OpenFileDialog();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.AutoScroll = false;
			this.pnlButtons.Controls.Add(this.chkTemplate);
			this.pnlButtons.Controls.Add(this.btnRelatedInfo);
			this.pnlButtons.Controls.Add(this.btnImport);
			this.pnlButtons.Controls.Add(this.btnCancel);
			this.pnlButtons.Controls.Add(this.btnSave);
			this.pnlButtons.Controls.Add(this.label1);
			this.pnlButtons.Controls.Add(this.lblTitle);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtons.Location = new System.Drawing.Point(0, 467);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(616, 45);
			this.pnlButtons.TabIndex = 0;
			// 
			// chkTemplate
			// 
			this.chkTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.chkTemplate.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkTemplate.Location = new System.Drawing.Point(408, 15);
			this.chkTemplate.Name = "chkTemplate";
			this.chkTemplate.Size = new System.Drawing.Size(200, 24);
			this.chkTemplate.TabIndex = 4;
			this.chkTemplate.Text = "Make this document a template?";
			this.chkTemplate.Visible = false;
			// 
			// btnRelatedInfo
			// 
			this.btnRelatedInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnRelatedInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRelatedInfo.Location = new System.Drawing.Point(170, 17);
			this.btnRelatedInfo.Name = "btnRelatedInfo";
			this.btnRelatedInfo.Size = new System.Drawing.Size(75, 23);
			this.btnRelatedInfo.TabIndex = 3;
			this.btnRelatedInfo.Text = "&Related Info";
			this.btnRelatedInfo.Visible = false;
			this.btnRelatedInfo.Click += new System.EventHandler(this.btnRelatedInfo_Click);
			// 
			// btnImport
			// 
			this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnImport.Location = new System.Drawing.Point(8, 16);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(75, 23);
			this.btnImport.TabIndex = 2;
			this.btnImport.Text = "&Open";
			this.btnImport.Visible = false;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(89, 17);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Close";
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSave.Location = new System.Drawing.Point(8, 17);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 0;
			this.btnSave.Text = "&Save";
			this.btnSave.Visible = false;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(552, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 8);
			this.label1.TabIndex = 6;
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(616, 45);
			this.lblTitle.TabIndex = 5;
			this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// lblForceSrollBars
			// 
			this.lblForceSrollBars.Location = new System.Drawing.Point(100, 100);
			this.lblForceSrollBars.Name = "lblForceSrollBars";
			this.lblForceSrollBars.Size = new System.Drawing.Size(100, 23);
			this.lblForceSrollBars.TabIndex = 0;
			// 
			// winWord
			// 
			this.winWord.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.winWord.Location = new System.Drawing.Point(0, 0);
			this.winWord.Name = "winWord";
			this.winWord.Size = new System.Drawing.Size(616, 512);
			this.winWord.TabIndex = 1;
			// 
			// cvHTMLEditor
			// 
			this.cvHTMLEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cvHTMLEditor.Location = new System.Drawing.Point(0, 0);
			this.cvHTMLEditor.Name = "cvHTMLEditor";
			this.cvHTMLEditor.Size = new System.Drawing.Size(616, 512);
			this.cvHTMLEditor.TabIndex = 2;
			this.cvHTMLEditor.Visible = false;
			// 
			// cvHTMLReadOnly
			// 
			this.cvHTMLReadOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cvHTMLReadOnly.AutoScroll = true;
			this.cvHTMLReadOnly.BackColor = System.Drawing.Color.Black;
			this.cvHTMLReadOnly.IsTrial = true;
			this.cvHTMLReadOnly.Location = new System.Drawing.Point(0, 0);
			this.cvHTMLReadOnly.Name = "cvHTMLReadOnly";
			this.cvHTMLReadOnly.Size = new System.Drawing.Size(616, 512);
			this.cvHTMLReadOnly.TabIndex = 3;
			this.cvHTMLReadOnly.TrialContent = null;
			this.cvHTMLReadOnly.OpenInNewTabSelected += new Ixbeto.DORVIZA.ContentOpenNewTabEventHandler(this.cvHTMLReadOnly_OpenInNewTabSelected);
			this.cvHTMLReadOnly.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler(this.cvHTMLReadOnly_ContentSelected);
			// 
			// fdHtml
			// 
			this.fdHtml.Title = "Choose Import File(s)";
			// 
			// fdWord
			// 
			this.fdWord.Title = "Choose Office Document";
			// 
			// ContentManagerEx
			// 
			this.Controls.Add(this.pnlButtons);
			this.Controls.Add(this.cvHTMLReadOnly);
			this.Controls.Add(this.cvHTMLEditor);
			this.Controls.Add(this.winWord);
			this.Name = "ContentManagerEx";
			this.Size = new System.Drawing.Size(616, 512);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Event handling
		/*============================================================================*/
		public event ContentOpenNewTabEventHandler OpenInNewTabSelected;

		public event ContentSelectedEventHandler ContentSelected;

		/*============================================================================*/
		public event DocumentChangedEventHandler DocumentChanged;

		#endregion
		#region Event Raising

		/*============================================================================*/
		protected internal void OnDocumentChanged(DocumentChangedEventArgs e)
		{
			// The event is raised only when a handler is attached, because invoking a null
			// delegate would throw.
			if (DocumentChanged != null)
				DocumentChanged(e);
		}

		/*============================================================================*/
		protected internal void OnContentSelected(ContentSelectedEventArgs e)
		{
			if (ContentSelected != null)
				ContentSelected(e);
		}

		#endregion
		#region Properties

		/*============================================================================*/
		public string LoadedUrl
		{ 
			get { return _loadedUrl; }
		}

		public Document LoadedDoc
		{ 
			get { return _loadedDoc; }
		}

		/*============================================================================*/
		public bool IsTrial
		{
			get { return _isTrial; }
			set 
			{ 
				_isTrial = value;
				// The value is pushed to the viewer so that the trial setting also applies to the
				// read-only view.
				cvHTMLReadOnly.IsTrial = _isTrial;
			}
		}

		#endregion
		#region Public Methods

		/*============================================================================*/
		public void CheckCurrentDocumentForChanges()
		{
			// The user is asked only when isEditorDirty reports changes. "Yes" saves through
			// doSave, and "No" leaves the changes to be dropped when the caller replaces the view.
			// doSave can call LoadContent, which returns here, but by then the HTML editor is
			// hidden, so the question is not asked twice.
			if (isEditorDirty())
				if (MessageBox.Show("There are unsaved changes in the editor, do you want to save them now?" +
					Environment.NewLine + Environment.NewLine +
					"Press \"Yes\" to save them now or \"No\" to discard them." , 
					"Editor changes exist",	MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					doSave();
		}

		/*============================================================================*/
		public void ReDraw()
		{
		}

		/*============================================================================*/
		public void LoadBlankContent()
		{
			_editing = false;
			// The check must come before the views are swapped, because isEditorDirty decides what
			// to compare by which editor is still visible.
			CheckCurrentDocumentForChanges();
			cvHTMLReadOnly.Show();
			cvHTMLReadOnly.LoadBlankContent();
			cvHTMLEditor.Hide();
			winWord.Hide();
			setUpEditor();			
			// Print and page setup are enabled because the read-only viewer is now the visible
			// view, and DoPrintContent and DoPageSetup act on it.
			MenuControllerEx.TogglePrintAndPageSetup(true);
		}

		/*============================================================================*/
		private void doHTMLDelegate(Document doc)
		{
				// Runs the same steps as the direct branch of LoadContent after Invoke has moved
				// the call to the UI thread, so the two sequences must be changed together.
				CheckCurrentDocumentForChanges();
				_loadedDoc = doc;
				_editing = false;
				SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID);
				cvHTMLReadOnly.Show();
				cvHTMLReadOnly.LoadContent(doc);
				winWord.Hide();
				cvHTMLEditor.Hide();
				setUpEditor();			
				MenuControllerEx.TogglePrintAndPageSetup(true);
		}
		/*============================================================================*/
		public void LoadContent(Document doc)
		{
			try
			{
				// The viewer's InvokeRequired shows whether the caller is on another thread. In
				// that case Invoke blocks until doHTMLDelegate has finished on the UI thread.
				if (cvHTMLReadOnly.InvokeRequired)
				{
					HTMLDelegate d = new HTMLDelegate(doHTMLDelegate);

					// Invoke the method using the delegate.
					this.Invoke(d, new object[]{doc});
				}
				else
				{
					CheckCurrentDocumentForChanges();
					_loadedDoc = doc;
					_editing = false;
					// Reads the name and ID of the new page, so a null doc throws here after the
					// save prompt has already run.
					SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID);
					cvHTMLReadOnly.Show();
					cvHTMLReadOnly.LoadContent(_loadedDoc);
					winWord.Hide();
					cvHTMLEditor.Hide();
					setUpEditor();			
					MenuControllerEx.TogglePrintAndPageSetup(true);
				}
			}
			catch (Exception e)
			{
				// Any failure in either branch is passed on to the caller.
				throw e;
			}
        }

		/*============================================================================*/
		private bool isOfficeEditorAvailable()
		{
			// Word is offered only for "doc" or "docx" exports, compared in lower case, and only
			// when Utils.IsMSWordInstalled returns true. For example, "DOCX" gives "docx" and is
			// true only if Word is installed, while "xls" is always false, so such pages open in
			// the HTML editor.
			if (_loadedDoc.HasExportContent)
				switch(_loadedDoc.ExportedFileExt.ToLower())
				{
					case "doc":
						return Utils.IsMSWordInstalled(); 
					case "docx":
						return Utils.IsMSWordInstalled();
					default:
						return false;
				}
			else
				return false;
		}

		/*============================================================================*/
		public Document CreateNewPage(Document newDoc, DORVIZADocumentType newDocumentType)
		{
			// Uses ParentForm, so the control must be placed on a form before a page is created.
			this.ParentForm.Cursor = Cursors.WaitCursor;	

			CheckCurrentDocumentForChanges();
			_loadedDoc = newDoc;

			SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID);
			// The extension is set before the view is chosen, so it is already on the page when
			// the editor receives it.
			setupDocumentFileExtension(newDocumentType);
			_editing = true;
			
			// Only the Word type opens in the Word control. Excel and PowerPoint pages get "xls"
			// or "ppt" but are loaded into the HTML editor with the new-page flag set to true.
			if (newDocumentType == DORVIZADocumentType.Word)
			{
				winWord.Show();
				winWord.CreateNewDocument(_loadedDoc);
				cvHTMLReadOnly.Hide();
				cvHTMLEditor.Hide();
				_loadedDoc.ExportedFileExt = "doc";
			}
			else
			{
				winWord.Hide();
				cvHTMLReadOnly.Hide();
				cvHTMLEditor.LoadContent(_loadedDoc, true);
				cvHTMLEditor.Show();
			}
			setUpEditor();

			this.ParentForm.Cursor = Cursors.Default;	
			return _loadedDoc;
		}

		
		/*============================================================================*/
		private void setupDocumentFileExtension(DORVIZADocumentType newDocumentType)
		{
			// Maps the type to an extension: Word to "doc", Excel to "xls", PowerPoint to "ppt",
			// and any other value falls back to "doc".
			switch (newDocumentType)
			{
				case DORVIZADocumentType.Word:
					_loadedDoc.ExportedFileExt = "doc";
					break;
				case DORVIZADocumentType.Excel:
					_loadedDoc.ExportedFileExt = "xls";
					break;
				case DORVIZADocumentType.PowerPoint:
					_loadedDoc.ExportedFileExt = "ppt";
					break;
				default:
					_loadedDoc.ExportedFileExt = "doc";
					break;
			}
		}

		/*============================================================================*/
		public Document ImportNewPage(Document newDoc, string fileName, bool hasExportContent)
		{
			CheckCurrentDocumentForChanges();
			_loadedDoc = newDoc;

			_editing = true;
			// Without export content, the file is treated as HTML and processed into the HTML
			// editor. With export content, the Word control loads the page instead.
			if(!hasExportContent)
			{
				winWord.Hide();
				cvHTMLReadOnly.Hide();
				cvHTMLEditor.Show();
				cvHTMLEditor.ProcessHTMLFile(fileName);
			}
			else
			{
				// The page carries the imported Office file, which Word opens before the save.
				winWord.LoadDORVIZADocument(_loadedDoc);
				winWord.Show();
				cvHTMLReadOnly.Hide();
				cvHTMLEditor.Hide();
			}

			setUpEditor();
			// The imported page is stored at once. On the HTML path doSave also returns to the
			// read-only view. On the Word path the page is read back from DocumentController.
			doSave();
			return _loadedDoc;
		}

		/*============================================================================*/
		private void setUpEditor()
		{
			// With the control 512 high and the panel 45 high, editing gives views 467 high so the
			// panel stays clear. Read-only mode gives all three views the full 512.
			if(_editing)
			{
				winWord.Height = this.Height - pnlButtons.Height;
				cvHTMLEditor.Height = this.Height - pnlButtons.Height;
				cvHTMLReadOnly.Height = this.Height - pnlButtons.Height;
 			}
			else
			{
				winWord.Height = this.Height;
				cvHTMLEditor.Height = this.Height;
				cvHTMLReadOnly.Height = this.Height;
			}

			// While Word is shown, Save and Close stay hidden, because saving and closing then go
			// through the Word control's events handled below.
			if(winWord.Visible)
			{					
				btnCancel.Visible = false;
				btnSave.Visible = false;
				// Close is placed 88 pixels right of Save. With Save at 8, Close moves to 96.
				btnCancel.Left = btnSave.Left + 88;	
			}
			else
			{
				btnCancel.Visible = _editing;
				btnSave.Visible = _editing;
				btnCancel.Left = btnSave.Left + 88;																
			}

		}

		/*============================================================================*/
		public void DoEdit(int docID)
		{
			// Loads the page by ID and then follows the same path as DoEdit(Document).
			Document doc = DocumentController.GetDocument(docID , true);
			DoEdit(doc);
		}

		/*============================================================================*/
		public void DoEdit(Document doc)
		{
			// Editing the page that is already open in Word does nothing, so Word is not reloaded
			// and no save prompt appears. The && operator reads _loadedDoc only when Word is
			// visible.
			if (winWord.Visible && doc.ID == _loadedDoc.ID)
				return;

			// Changes in the editor belong to the page loaded now, so they are checked before it
			// is replaced.
			CheckCurrentDocumentForChanges();
			_loadedDoc = doc;
            DoEdit();
		}

		/*============================================================================*/
		private void DoEdit()
		{

			_editing = true;
			// Word opens the page only when it has export content and isOfficeEditorAvailable
			// accepts it. Every other page goes to the HTML editor with the new-page flag set to
			// false.
			if(_loadedDoc.HasExportContent && isOfficeEditorAvailable())
			{
				// If the export is refused, the BuyNow dialog is shown and the method returns
				// before setUpEditor, so the views and buttons keep their previous state.
				if(Utils.IsExportValid(_loadedDoc, _isTrial))
				{
					SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID);
					winWord.LoadDORVIZADocument(_loadedDoc);
					cvHTMLReadOnly.Hide();
					cvHTMLEditor.Hide();
					winWord.Show();
				}
				else
				{
					BuyNow b = new BuyNow(DORVIZAAction.EXCEED_EXPORT);
					b.ShowDialog();
					return;
				}
			}
			else
			{
				SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID);
				winWord.Hide();
				cvHTMLReadOnly.Hide();
				cvHTMLEditor.Show();
				cvHTMLEditor.LoadContent(_loadedDoc, false);
			}
			setUpEditor();			
		}

		
		/*============================================================================*/
		public void DoPageSetup()
		{
			if(!cvHTMLReadOnly.Visible)
			{
				MessageBox.Show("Win Word Page Setup");
			}
			else
				cvHTMLReadOnly.PageSetup();
		}

		/*============================================================================*/
		public void DoPrintContent()
		{
			if(!cvHTMLReadOnly.Visible)
			{
				MessageBox.Show("Print");
			}
			else
				cvHTMLReadOnly.PrintContent();
		}


		#endregion

		#region Private methods
		/*============================================================================*/
		private void cvHTMLReadOnly_ContentSelected(ContentSelectedEventArgs e)
		{
			// The selection goes to the host first. The viewer then scrolls to the anchor only
			// when the anchor is non-empty.
			OnContentSelected(e);
			if (e.Anchor.Length > 0)
				cvHTMLReadOnly.GotoAnchor(e.Anchor);
		}

		/*============================================================================*/
		private void cvHTMLReadOnly_OpenInNewTabSelected(OpenNewTabEventArgs e)	
		{			
			// Opens the chosen page in a new section tab, in the foreground or background as the
			// event asks.
			Document doc = DocumentController.GetDocument(e.DocumentID);
			SectionTabsController.AddTab(doc.Name, doc.ID, e.OpenInForeground);			
		}

		/*============================================================================*/
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Close returns to the read-only view of the same page. LoadContent first asks about
			// unsaved changes, so Close can still save.
			LoadContent(_loadedDoc);
		}

		/*============================================================================*/
		private bool isEditorDirty()
		{
			// For HTML, the stored bytes are decoded as UTF-8, with null treated as empty, and
			// passed through MakeHtmlEditorSafe. A new HtmlEditorControl then puts them into the
			// same form as the editor's own HTML, so a difference in formatting alone does not
			// count as an edit. For Word, the control reports its own state. With neither editor
			// visible, nothing is dirty.
			if (cvHTMLEditor.Visible)
			{
				string altHTML = "";
				if(_loadedDoc.Content != null)
					altHTML = System.Text.Encoding.UTF8.GetString(_loadedDoc.Content);

				bool outEdited = false;
				string safe = DocumentController.MakeHtmlEditorSafe("", altHTML, false, out outEdited);
                HtmlEditorControl m = new HtmlEditorControl();
				m.InnerHtml = safe;

				return cvHTMLEditor.InnerHtml != m.InnerHtml;
			}
			
			else if (winWord.Visible)
			{
				return winWord.IsDirty();
			}

			return false;
		}

		/*============================================================================*/
		private void doSave()
		{
			// The Word control writes the page, passing the page's IsExportable value. The page is
			// then read back so _loadedDoc holds the stored values before DocumentChanged is
			// raised.
			if(winWord.Visible)
			{				
				winWord.SaveDORVIZADocument(_loadedDoc, _loadedDoc.IsExportable);				
				_loadedDoc = DocumentController.GetDocument(_loadedDoc.ID);
				OnDocumentChanged(new DocumentChangedEventArgs(_loadedDoc));				
			}
			else
			{
				bool update = true;
				// A conflict is detected only by hasDocumentBeenUpdated, so only a change in
				// content length leads to the overwrite question.
				if(hasDocumentBeenUpdated())
				{
					string msg = "The document you are saving has been modified by someone else." + Environment.NewLine +
						"Press \"OK\" to overwrite their changes with yours." + Environment.NewLine +
						"Press \"Cancel\" to return the editor without saving your changes.";
					update = (MessageBox.Show(msg, "Document changed by someone else",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK);
				}
				if(update)
				{
                        string body = cvHTMLEditor.BodyHtml;
						// Image references in the editor body are resolved against the user HTML
						// resources path. If this returns null, the stored content is left
						// unchanged, but the page is still saved.
						body = DocumentController.ResolveImageRefs(_loadedDoc.ID, body, "", Settings.UserHtmlResourcesPath, false);
						if(body != null)
							_loadedDoc.Content = System.Text.Encoding.UTF8.GetBytes(body);

					DocumentController.SaveDocument(_loadedDoc);
					// Links are rebuilt from the saved body after the page itself is stored.
					DocumentLinkController.CreateForDocument(_loadedDoc, body);					
					showSavedLabel();
					// After saving, the page returns to read-only mode. The editor, whose HTML
					// still has the image references as they were before saving, is hidden first
					// so that it is not compared with the saved page.
					cvHTMLEditor.Hide();
					LoadContent(_loadedDoc);
				}
				else
					cvHTMLEditor.Focus();
			}
		}

		/*============================================================================*/
		private bool hasDocumentBeenUpdated()
		{
			// Compares only the byte length of the stored content with that of the loaded page.
			// For example, 1200 bytes against 1180 bytes gives true, the same length with
			// different bytes gives false, and a null on either side gives false.
			Document doc = DocumentController.GetDocument(_loadedDoc.ID);
			if (doc.Content != null && _loadedDoc.Content != null)
				return (doc.Content.Length != _loadedDoc.Content.Length);
			else
				return false;
		}

		#endregion

		#region Command button handlers
		/*============================================================================*/
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// A wait cursor is shown on the parent form while the save runs.
			this.ParentForm.Cursor = Cursors.WaitCursor;	

			doSave();
			this.ParentForm.Cursor = Cursors.Default;	
		}

		/*============================================================================*/
		private void showSavedLabel()
		{
			// Shows the saved label with the buttons hidden and lets the form repaint. It then
			// blocks the UI thread for one second, hides the label and shows the buttons unless
			// Word is visible. The LoadContent call that follows in doSave then hides them again.
			lblTitle.Visible = true;
			btnCancel.Visible = !lblTitle.Visible;
			btnSave.Visible = !lblTitle.Visible;
			Application.DoEvents();
			Thread.Sleep(1000);
			lblTitle.Visible = false;
			btnCancel.Visible = !winWord.Visible;
			btnSave.Visible = !winWord.Visible;
			Application.DoEvents();
		}

		/*============================================================================*/
		private void btnImport_Click(object sender, System.EventArgs e)
		{
			// Import is handled entirely by the HTML editor.
			cvHTMLEditor.Import();
		}

		/*============================================================================*/
		private void btnRelatedInfo_Click(object sender, System.EventArgs e)
		{
			// On OK, the edited copy from the dialog replaces _loadedDoc and its page information
			// is stored.
			RelatedInfo dlg = new RelatedInfo(_loadedDoc);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				_loadedDoc = dlg.EditedDocument;
				ContentController.UpdatePageInfo(_loadedDoc);
			}
		}

		#endregion

		#region Tooltips
		/*============================================================================*/
		private void setTooltips()
		{
			// ShowAlways lets the tips appear even when the form is not the active window.
			_toolTip.ShowAlways = true;
			string tip = string.Empty;
			
			tip = "Press to open an existing document into this page.";
			_toolTip.SetToolTip(btnImport, tip);

			tip = "Press to save this page.";
			_toolTip.SetToolTip(btnSave, tip);

			tip = "Press to close the editor.";
			_toolTip.SetToolTip(btnCancel, tip);

			tip = "Change related information for this page." + Environment.NewLine + 
				"Related documents, summary, indexing and keywords can be changed.";
			_toolTip.SetToolTip(btnRelatedInfo, tip);

			tip = "Select to make this document a template." + Environment.NewLine + 
				"Templates are documents that can be exported from DORVIZA.";
			_toolTip.SetToolTip(chkTemplate, tip);
		}

		#endregion
		#region Word Control event handlers

		/*============================================================================*/
		private void winWord_DocumentClosing(object sender, EventArgs e)
		{
			// When Word closes the document, the same page is shown read-only. The save prompt in
			// LoadContent still sees Word as visible.
			LoadContent(_loadedDoc);
		}

		/*============================================================================*/
        
		private void winWord_DocumentSaving(object sender, EventArgs e)
		{
			// Stores the page, reads it back and raises DocumentChanged, the same sequence as the
			// Word branch of doSave.
			DocumentController.SaveDocument(_loadedDoc);
			_loadedDoc = DocumentController.GetDocument(_loadedDoc.ID);
			OnDocumentChanged(new DocumentChangedEventArgs(_loadedDoc));
		}

		/*============================================================================*/
		private void winWord_WordQuitting(object sender, EventArgs e)
		{
			// If the page still exists after Word quits, its stored version is read back and
			// shown. Otherwise the blank content is loaded.
			if (DocumentController.DocumentExists(_loadedDoc.ID, true))
			{
				_loadedDoc = DocumentController.GetDocument(_loadedDoc.ID);
				LoadContent(_loadedDoc);
			}
			else
				LoadBlankContent();

			
		}

		/*============================================================================*/
		private void winWord_WordNotResponding(object sender, EventArgs e)
		{
			// A hung Word returns the control to the read-only view of the current page.
			LoadContent(_loadedDoc);
		}

	#endregion
		/*============================================================================*/
		public void QuitWord()
		{
			// Hands shutdown to the Word control's CloseControl.
			winWord.CloseControl();
		}
	}

}
