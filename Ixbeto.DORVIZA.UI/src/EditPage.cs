/*
 * A modal dialog that creates a new page or edits an existing one. On load it fills the title,
 * summary, keywords and HTML editor from the source document, following a shortcut to its target
 * when editing. For a new page it instead starts an empty, unlocked editor and imports a supplied
 * HTML file if one was given. The import, template, index-term and related-topic buttons only
 * stage values in fields. btnSave_Click writes all of them through DocumentController and the
 * other controllers, then closes with OK. The closing handler asks for confirmation unless the
 * result is already OK or Cancel was clicked, and HTMLFileName is read only during Load, so it
 * must be set before the form is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Text;
using HtmlAgilityPack;

using Ixbeto.DORVIZA;

using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI.HTMLEditor;
using Ixbeto.DORVIZA.Data;


namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Form for creating or editing a page.
	/// </summary>
	public class EditPage : System.Windows.Forms.Form
	{
		#region Wizbang! generated controls

		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblSummary;
		private System.Windows.Forms.TextBox txtSummary;
		private System.Windows.Forms.Label lblKeywords;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		#endregion

		/// <summary>
		/// Document being edited
		/// </summary>
		private DocumentBase _srcDoc = null;

		/// <summary>
		/// Document as created/edited
		/// </summary>
		private DocumentBase _editedDoc = null;

		/// <summary>
		/// Chooses the create branch in Load and Save; the create branch flips it to false once the
		/// page exists but its template could not be read, so the next Save edits that page instead
		/// of creating another.
		/// </summary>
		private bool _newPage = true;
		/// <summary>
		/// When true, Load does not follow a shortcut and Save places the new page under _srcDoc at
		/// the next child sequence, overriding the sibling placement.
		/// </summary>
		private bool _addChild = false;
		private bool _templateChanged = false;
		private DORVIZA.UI.HTMLEditor.HtmlEditorControl htmlEd = null;
		private TextBox txtKeywords;
		private OpenFileDialog fdHtml;

		/// <summary>
		/// Three states: null keeps the page's stored template, an empty string (set by Remove)
		/// clears the stored template on an edit save, and any other value is a file read and
		/// stored as export content at save time.
		/// </summary>
		private string _templatePath = null;
		private OpenFileDialog fdWord;
		private Button btnBrowseHTML;
		private Label lblWordFile;
		private TextBox txtWordFile;
		private Button btnBrowseWord;
		private Button btnClearTemplate;
		/// <summary>
		/// Null until the index-term dialog returns OK; Save skips SetTermsForDocument while it is
		/// null, so untouched terms are not overwritten.
		/// </summary>
		private IndexTermCollection _indexTerms = null;
		/// <summary>
		/// Loaded from the document when editing and replaced only when the related-topics dialog
		/// returns OK; Save passes it to AddRelatedTopics when not null.
		/// </summary>
		private int[] _relDocs = null;
		private Button btnOpenOffice;
		private Panel pnlNameBG;
		private Panel pnlSummaryBG;
		private Button btnIndexTerms;
		private Button btnRelDocs;

		/// <summary>
		/// Folder of the last imported file, passed to ResolveImageRefs so relative image links in
		/// imported HTML resolve against it; stays empty when nothing was imported.
		/// </summary>
		private string _importDir = "";
		private string _suppliedHTMLFileName = "";
		private string _suppliedTemplateFileName = "";

		/// <summary>
		/// Processed copy of the last import written by parseHtmlFile; it is deleted only after a
		/// save that closes the form.
		/// </summary>
		private string _tempFile;
		private Button btnShowHtml;
		private ToolTip _toolTip;
		/// <summary>
		/// Set only by the Cancel button so EditPage_Closing skips its confirmation prompt.
		/// </summary>
		private bool _supressCloseWarning = false;
	

		/// <summary>
		/// Constructor used when editing a doc
		/// </summary>
		/// <param name="doc">Document to edit</param>
		/// <param name="newPage">True if new page, false if editing</param>
		public EditPage(DocumentBase doc, bool newPage) : this(doc, newPage, false) { }

		/// <summary>
		/// Constructor used when editing a document that has is linked to another
		/// </summary>
		/// <param name="doc">Document to edit</param>
		/// <param name="newPage">True if new page, false if editing</param>
		/// <param name="addChild">True to force addChild behaviour</param>
		public EditPage(DocumentBase doc, bool newPage, bool addChild)
		{
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				_newPage = newPage;

				//
				// Set the source document property
				//
				_srcDoc = doc;
				_addChild = addChild;
			}
			catch ( Exception ) { }
		}

		/// <summary>
		/// Constructor used when creating a new doc
		/// </summary>
		/// <param name="methodologyID">Id for the new document</param>
		/// <param name="docType">Type of the new document</param>
		public EditPage(int methodologyID, ContentType docType) : this(null, true, false)
		{
			//
			// Set the source document property
			//
			_srcDoc = DocumentController.CreateEmptyDocument(methodologyID, docType, true);

			// _srcDoc here is an empty placeholder: Save takes its ParentID, ID, MethodologyID and
			// DocumentType to place the new page, and htmlEd_InsertImage passes null instead of it
			// because _newPage is true.
			_newPage = true;
		}

		/// <summary>
		/// Write-only. A non-empty value shows just the file name, e.g. "C:\t\Plan.doc" shows
		/// "Plan.doc", and becomes _templatePath so Save stores it. An empty value leaves
		/// _templatePath unchanged; txtWordFile must already exist, so set it after construction.
		/// </summary>
		public string TemplateFileName
		{
			set
			{
				_suppliedTemplateFileName = value;
				if (_suppliedTemplateFileName != "")
				{
					// Assume an empty word doc
					txtWordFile.Text = Path.GetFileName(_suppliedTemplateFileName);
					_templatePath = _suppliedTemplateFileName;
				}
			}
		}

		/// <summary>
		/// Write-only; Load reads the value only for new pages, so setting it after the form is
		/// shown or while editing has no effect.
		/// </summary>
		public string HTMLFileName
		{
			set
			{
				_suppliedHTMLFileName = value;
			}
		}

		/// <summary>
		/// Null until Save runs; afterwards it holds the result of the last CreateDocument or
		/// SaveDocument call.
		/// </summary>
		public DocumentBase EditedDocument
		{
			get { return _editedDoc;  }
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
          System.Resources.ResourceManager res_mgr = new System.Resources.ResourceManager(typeof(EditPage));
          this.txtTitle = new System.Windows.Forms.TextBox();
          this.lblTitle = new System.Windows.Forms.Label();
          this.lblSummary = new System.Windows.Forms.Label();
          this.txtSummary = new System.Windows.Forms.TextBox();
          this.txtKeywords = new System.Windows.Forms.TextBox();
          this.lblKeywords = new System.Windows.Forms.Label();
          this.btnSave = new System.Windows.Forms.Button();
          this.btnCancel = new System.Windows.Forms.Button();
          this.fdHtml = new System.Windows.Forms.OpenFileDialog();
          this.fdWord = new System.Windows.Forms.OpenFileDialog();
          this.btnBrowseHTML = new System.Windows.Forms.Button();
          this.htmlEd = new Ixbeto.DORVIZA.UI.HTMLEditor.HtmlEditorControl();
          this.lblWordFile = new System.Windows.Forms.Label();
          this.txtWordFile = new System.Windows.Forms.TextBox();
          this.btnClearTemplate = new System.Windows.Forms.Button();
          this.btnBrowseWord = new System.Windows.Forms.Button();
          this.btnIndexTerms = new System.Windows.Forms.Button();
          this.btnRelDocs = new System.Windows.Forms.Button();
          this.btnShowHtml = new System.Windows.Forms.Button();
          this.btnOpenOffice = new System.Windows.Forms.Button();
          this.pnlNameBG = new System.Windows.Forms.Panel();
          this.pnlSummaryBG = new System.Windows.Forms.Panel();
          this.pnlNameBG.SuspendLayout();
          this.pnlSummaryBG.SuspendLayout();
          this.SuspendLayout();
          // 
          // txtTitle
          // 
          this.txtTitle.Location = new System.Drawing.Point(115, 8);
          this.txtTitle.MaxLength = 246;
          this.txtTitle.Name = "txtTitle";
          this.txtTitle.Size = new System.Drawing.Size(240, 20);
          this.txtTitle.TabIndex = 0;
          this.txtTitle.Text = "Untitled Page";
          // 
          // lblTitle
          // 
          this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblTitle.ForeColor = System.Drawing.Color.White;
          this.lblTitle.Location = new System.Drawing.Point(14, 0);
          this.lblTitle.Name = "lblTitle";
          this.lblTitle.Size = new System.Drawing.Size(100, 35);
          this.lblTitle.TabIndex = 1;
          this.lblTitle.Text = "Title";
          this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // lblSummary
          // 
          this.lblSummary.Location = new System.Drawing.Point(7, 3);
          this.lblSummary.Name = "lblSummary";
          this.lblSummary.Size = new System.Drawing.Size(100, 14);
          this.lblSummary.TabIndex = 1;
          this.lblSummary.Text = "Summary";
          this.lblSummary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // txtSummary
          // 
          this.txtSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left)));
          this.txtSummary.Location = new System.Drawing.Point(6, 21);
          this.txtSummary.MaxLength = 700;
          this.txtSummary.Multiline = true;
          this.txtSummary.Name = "txtSummary";
          this.txtSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
          this.txtSummary.Size = new System.Drawing.Size(168, 227);
          this.txtSummary.TabIndex = 0;
          this.txtSummary.Text = "";
          // 
          // txtKeywords
          // 
          this.txtKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.txtKeywords.Location = new System.Drawing.Point(6, 272);
          this.txtKeywords.MaxLength = 700;
          this.txtKeywords.Multiline = true;
          this.txtKeywords.Name = "txtKeywords";
          this.txtKeywords.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
          this.txtKeywords.Size = new System.Drawing.Size(168, 128);
          this.txtKeywords.TabIndex = 1;
          this.txtKeywords.Text = "";
          // 
          // lblKeywords
          // 
          this.lblKeywords.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.lblKeywords.Location = new System.Drawing.Point(7, 254);
          this.lblKeywords.Name = "lblKeywords";
          this.lblKeywords.Size = new System.Drawing.Size(100, 16);
          this.lblKeywords.TabIndex = 1;
          this.lblKeywords.Text = "Keywords";
          this.lblKeywords.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // btnSave
          // 
          this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnSave.BackColor = System.Drawing.Color.White;
          this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnSave.Location = new System.Drawing.Point(763, 502);
          this.btnSave.Name = "btnSave";
          this.btnSave.TabIndex = 5;
          this.btnSave.Text = "&Save";
          this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
          // 
          // btnCancel
          // 
          this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnCancel.BackColor = System.Drawing.Color.White;
          this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnCancel.Location = new System.Drawing.Point(680, 502);
          this.btnCancel.Name = "btnCancel";
          this.btnCancel.TabIndex = 6;
          this.btnCancel.Text = "&Cancel";
          this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
          // 
          // fdHtml
          // 
          this.fdHtml.DefaultExt = "htm";
          this.fdHtml.Title = "Choose Import File(s)";
          // 
          // fdWord
          // 
          this.fdWord.Title = "Choose Office Document";
          // 
          // btnBrowseHTML
          // 
          this.btnBrowseHTML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.btnBrowseHTML.BackColor = System.Drawing.Color.White;
          this.btnBrowseHTML.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnBrowseHTML.Location = new System.Drawing.Point(743, 466);
          this.btnBrowseHTML.Name = "btnBrowseHTML";
          this.btnBrowseHTML.Size = new System.Drawing.Size(98, 23);
          this.btnBrowseHTML.TabIndex = 4;
          this.btnBrowseHTML.Text = "&Import Content";
          this.btnBrowseHTML.Click += new System.EventHandler(this.btnBrowseHTML_Click);
          // 
          // htmlEd
          // 
          this.htmlEd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
          this.htmlEd.EnableVisualStyles = true;
          this.htmlEd.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.htmlEd.InnerText = null;
          this.htmlEd.IsLockedDown = true;
          this.htmlEd.Location = new System.Drawing.Point(192, 40);
          this.htmlEd.Name = "htmlEd";
          this.htmlEd.Size = new System.Drawing.Size(656, 424);
          this.htmlEd.TabIndex = 0;
          this.htmlEd.ToolbarDock = System.Windows.Forms.DockStyle.Top;
          this.htmlEd.InsertImage += new Ixbeto.DORVIZA.UI.HTMLEditor.InsertImageEventHandler(this.htmlEd_InsertImage);
          this.htmlEd.InsertPageLink += new Ixbeto.DORVIZA.UI.HTMLEditor.InsertPageLinkEventHandler(this.htmlEd_InsertPageLink);
          this.htmlEd.HtmlException += new Ixbeto.DORVIZA.UI.HTMLEditor.HtmlExceptionEventHandler(this.htmlEd_HtmlException);
          // 
          // lblWordFile
          // 
          this.lblWordFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.lblWordFile.Location = new System.Drawing.Point(192, 502);
          this.lblWordFile.Name = "lblWordFile";
          this.lblWordFile.Size = new System.Drawing.Size(88, 23);
          this.lblWordFile.TabIndex = 5;
          this.lblWordFile.Text = "Template File:";
          this.lblWordFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
          // 
          // txtWordFile
          // 
          this.txtWordFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.txtWordFile.Location = new System.Drawing.Point(265, 502);
          this.txtWordFile.Name = "txtWordFile";
          this.txtWordFile.ReadOnly = true;
          this.txtWordFile.Size = new System.Drawing.Size(216, 20);
          this.txtWordFile.TabIndex = 3;
          this.txtWordFile.TabStop = false;
          this.txtWordFile.Text = "";
          // 
          // btnClearTemplate
          // 
          this.btnClearTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnClearTemplate.BackColor = System.Drawing.Color.White;
          this.btnClearTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnClearTemplate.Location = new System.Drawing.Point(575, 502);
          this.btnClearTemplate.Name = "btnClearTemplate";
          this.btnClearTemplate.TabIndex = 3;
          this.btnClearTemplate.Text = "Remove";
          this.btnClearTemplate.Click += new System.EventHandler(this.btnClearTemplate_Click);
          // 
          // btnBrowseWord
          // 
          this.btnBrowseWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnBrowseWord.BackColor = System.Drawing.Color.White;
          this.btnBrowseWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnBrowseWord.Location = new System.Drawing.Point(490, 502);
          this.btnBrowseWord.Name = "btnBrowseWord";
          this.btnBrowseWord.TabIndex = 3;
          this.btnBrowseWord.Text = "C&hoose...";
          this.btnBrowseWord.Click += new System.EventHandler(this.btnBrowseWord_Click);
          // 
          // btnIndexTerms
          // 
          this.btnIndexTerms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnIndexTerms.BackColor = System.Drawing.Color.White;
          this.btnIndexTerms.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnIndexTerms.Location = new System.Drawing.Point(7, 440);
          this.btnIndexTerms.Name = "btnIndexTerms";
          this.btnIndexTerms.Size = new System.Drawing.Size(143, 21);
          this.btnIndexTerms.TabIndex = 3;
          this.btnIndexTerms.Text = "Index &Terms";
          this.btnIndexTerms.Click += new System.EventHandler(this.btnIndexTerms_Click);
          // 
          // btnRelDocs
          // 
          this.btnRelDocs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this.btnRelDocs.BackColor = System.Drawing.Color.White;
          this.btnRelDocs.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnRelDocs.Location = new System.Drawing.Point(7, 464);
          this.btnRelDocs.Name = "btnRelDocs";
          this.btnRelDocs.Size = new System.Drawing.Size(143, 21);
          this.btnRelDocs.TabIndex = 4;
          this.btnRelDocs.Text = "Related Topics";
          this.btnRelDocs.Click += new System.EventHandler(this.btnRelDocs_Click);
          // 
          // btnShowHtml
          // 
          this.btnShowHtml.Location = new System.Drawing.Point(0, 0);
          this.btnShowHtml.Name = "btnShowHtml";
          this.btnShowHtml.TabIndex = 7;
          this.btnShowHtml.Text = "HTML";
          this.btnShowHtml.Visible = false;
          this.btnShowHtml.Click += new System.EventHandler(this.btnShowHtml_Click);
          // 
          // btnOpenOffice
          // 
          this.btnOpenOffice.FlatStyle = System.Windows.Forms.FlatStyle.System;
          this.btnOpenOffice.Location = new System.Drawing.Point(720, 8);
          this.btnOpenOffice.Name = "btnOpenOffice";
          this.btnOpenOffice.Size = new System.Drawing.Size(96, 23);
          this.btnOpenOffice.TabIndex = 12;
          this.btnOpenOffice.Text = "Open in Office";
          this.btnOpenOffice.Visible = false;
          // 
          // pnlNameBG
          // 
          this.pnlNameBG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
          this.pnlNameBG.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(175)), ((System.Byte)(171)), ((System.Byte)(150)));
          this.pnlNameBG.Controls.Add(this.txtTitle);
          this.pnlNameBG.Controls.Add(this.lblTitle);
          this.pnlNameBG.Controls.Add(this.btnOpenOffice);
          this.pnlNameBG.Location = new System.Drawing.Point(5, 3);
          this.pnlNameBG.Name = "pnlNameBG";
          this.pnlNameBG.Size = new System.Drawing.Size(844, 35);
          this.pnlNameBG.TabIndex = 0;
          // 
          // pnlSummaryBG
          // 
          this.pnlSummaryBG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left)));
          this.pnlSummaryBG.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(216)), ((System.Byte)(212)), ((System.Byte)(191)));
          this.pnlSummaryBG.Controls.Add(this.lblSummary);
          this.pnlSummaryBG.Controls.Add(this.txtSummary);
          this.pnlSummaryBG.Controls.Add(this.txtKeywords);
          this.pnlSummaryBG.Controls.Add(this.lblKeywords);
          this.pnlSummaryBG.Controls.Add(this.btnIndexTerms);
          this.pnlSummaryBG.Controls.Add(this.btnRelDocs);
          this.pnlSummaryBG.Location = new System.Drawing.Point(5, 40);
          this.pnlSummaryBG.Name = "pnlSummaryBG";
          this.pnlSummaryBG.Size = new System.Drawing.Size(183, 488);
          this.pnlSummaryBG.TabIndex = 2;
          // 
          // EditPage
          // 
          this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
          this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
          this.ClientSize = new System.Drawing.Size(856, 533);
          this.Controls.Add(this.txtWordFile);
          this.Controls.Add(this.htmlEd);
          this.Controls.Add(this.btnBrowseHTML);
          this.Controls.Add(this.btnCancel);
          this.Controls.Add(this.btnSave);
          this.Controls.Add(this.lblWordFile);
          this.Controls.Add(this.btnBrowseWord);
          this.Controls.Add(this.btnClearTemplate);
          this.Controls.Add(this.pnlNameBG);
          this.Controls.Add(this.pnlSummaryBG);
          this.Controls.Add(this.btnShowHtml);
          this.Icon = ((System.Drawing.Icon)(res_mgr.GetObject("$this.Icon")));
          this.MinimumSize = new System.Drawing.Size(800, 566);
          this.Name = "EditPage";
          this.ShowInTaskbar = false;
          this.Closing += new System.ComponentModel.CancelEventHandler(this.EditPage_Closing);
          this.Load += new System.EventHandler(this.EditPage_Load);
          this.pnlNameBG.ResumeLayout(false);
          this.pnlSummaryBG.ResumeLayout(false);
          this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Performs setup, depending on if we are editing an existing page
		/// or creating a new one
		/// </summary>
		private void EditPage_Load(object sender, System.EventArgs e)
		{
			// Set any tooltips
			setTooltips();

			// Check if this page already links off to another page
			if (_srcDoc.ShortcutID > -1 && !_addChild && !_newPage)
			{
				// Use the target page instead
				try
				{
					// A shortcut page is edited through its target, so the fields and the save
					// apply to the target. If the target is missing, _srcDoc stays the shortcut
					// itself.
					_srcDoc = DocumentController.GetDocument(_srcDoc.ShortcutID);
				}
				catch (DocumentNotFoundException)
				{
					// Doesn't matter if we can't get a referenced page
				}
			}

			// Edit branch: every field is filled from a Document wrapper over _srcDoc; the
			// new-page branch below starts empty.
			if (!_newPage)
			{
				// Typecast for convenience
				Document editedDoc = new Document(_srcDoc);

				// Display properties for this document
				txtTitle.Text = editedDoc.Name;
				txtSummary.Text = editedDoc.Summary;
				txtKeywords.Text = editedDoc.Keywords;

				// Load the methodology this page belongs to
				MethodologyController.GetMethodology(editedDoc.MethodologyID, true);
				
				// Choose the word file if needed
				if (editedDoc.HasExportContent)
				{
                    // The template box shows the page file name with the stored export extension,
                    // e.g. "Intro.htm" with "doc" gives "Intro.doc". _templatePath stays null, so
                    // saving without touching the template keeps it.
                    txtWordFile.Text = Path.ChangeExtension(editedDoc.FileName, editedDoc.ExportedFileExt);
				}

				if (editedDoc.Content != null)
				{
					// Load up the HTML content
					string html = Encoding.UTF8.GetString(editedDoc.Content);
					bool externalHtmlFound = false;

					// Stored content is UTF-8 bytes, decoded here and passed through
					// MakeHtmlEditorSafe with an empty import folder; the external-image flag is
					// ignored on load, unlike on import.
					htmlEd.InnerHtml = DocumentController.MakeHtmlEditorSafe("", html, false, out externalHtmlFound);
					
					setStylesheet();
				}

				_relDocs = editedDoc.RelatedDocumentsIDs;

				// The lock follows the document's IsUserEditable flag, and Save writes the inverse
				// of the lock back to it.
				htmlEd.IsLockedDown = !editedDoc.IsUserEditable;
				this.Text = "Edit Page - " + editedDoc.Name;
			}
			else
			{
				this.Text = "New Page";

				// A new page always starts unlocked with a one-space body and the default
				// stylesheet, before any supplied file is imported over it.
				htmlEd.IsLockedDown = false;
				
				htmlEd.BodyHtml = " ";
				
				setStylesheet();

				// We have been given the name of the source HTML file
				if (_suppliedHTMLFileName != "")
				{
					// Only new pages honour a supplied HTML file; it goes through the same path as
					// the Import Content button.
					processHTMLFile(_suppliedHTMLFileName);
				}
			}
		
			htmlEd.Focus();
		}


		/// <summary>
		/// Create the document then save it
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Validation happens before the form is disabled, so returning here leaves it usable;
			// a title of only spaces counts as empty.
			if (txtTitle.Text.Trim() == string.Empty)
			{
				string msg = string.Format("Please enter a name for this page before clicking 'Save'.");
				MessageBox.Show(this, msg, "Edit Page", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtTitle.Focus();
				return;
			}

			// Block input
			this.Enabled = false;
			this.Cursor = Cursors.WaitCursor;

			// Get input
			string title = txtTitle.Text.Trim();
			byte[] content = null;
			// An empty or null body leaves content null, so a page with no text is created without
			// content bytes.
			string html = htmlEd.BodyHtml;
			if (htmlEd.BodyHtml != null && htmlEd.BodyHtml != string.Empty)
			{
				content = Encoding.UTF8.GetBytes(html);
			}

			// Stays true unless a template read fails; only when true does Save delete the
			// temporary import file, set OK and close.
			bool saveCancelled = true;
		
			if (_newPage)
			{
				// Placement example: a source with ParentID 5 and Sequence 3 gives parent 5,
				// sequence 3, a sibling at the same level; a top-level source with ID 9 gives
				// parent 9, sequence 0. _addChild then overrides both.
				int parentID = -1;
				int sequence = 0;

				// Determine the new parent and sequence for this page
				if (_srcDoc.ParentID != -1)
				{
					// Source doc has a parent, so create on same level
					parentID = _srcDoc.ParentID;
					sequence = _srcDoc.Sequence;
				}
				else
				{
					// Source doc has no parent, so create on lower level
					parentID = _srcDoc.ID;
					sequence = 0;
				}

				if (_addChild)
				{
					// Explicit addChild, create this page as a child
					parentID = _srcDoc.ID;
					// With _addChild, the new page goes under _srcDoc at the sequence
					// GetNextChildSequence returns for it.
					sequence = DocumentController.GetNextChildSequence(_srcDoc);
				}

				// Check if template was removed at the last minute
				if (_templatePath != null
					&& _templatePath != ""
					&& !File.Exists(_templatePath))
				{
					// This check runs before CreateDocument, so a missing template aborts without
					// creating a page; the form is re-enabled and stays open.
					string msg = "The template you specified cannot be found. It may have been moved since you chose it.";
					MessageBox.Show(this, msg, "Template Moved", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.Enabled = true;
					this.Cursor = Cursors.Default;
					return;
				}
				
				// Create the document
				_editedDoc = DocumentController.CreateDocument(
					title,
					_srcDoc.MethodologyID,
					title + ".htm",
					"doc",
					parentID,
					_srcDoc.DocumentType,
					sequence,
					content,
					txtSummary.Text.Trim(),
					txtKeywords.Text.Trim(),
					true,
					false,
					true,
					true,
					false,
                    content,
					true,
					true,
					true);

				// Typecast for convenience
				Document doc = new Document(_editedDoc);

				// Resolve the image relative source links into absolute links
				html = DocumentController.ResolveImageRefs(
				doc.ID, html, _importDir,
				Settings.UserHtmlResourcesPath, false);

				// ResolveImageRefs needs the new document ID, so the page is first created with
				// the raw HTML and saved a second time only when resolution returns HTML.
				if(html != null)
				{
					// Save again to save resolved links
					doc.Content = Encoding.UTF8.GetBytes(html);
					_editedDoc = DocumentController.SaveDocument(doc);
				}

                // Save the links
                DocumentLinkController.CreateForDocument(_editedDoc, html);

				// Save the index terms
				if (_indexTerms != null)
				{
					IndexTermController.SetTermsForDocument(_indexTerms, _editedDoc);
				}

				// Save the related docs
				if (_relDocs != null)
				{
					DocumentController.AddRelatedTopics(_editedDoc, _relDocs);
				}

				// Save the template
				if (_templatePath != null && _templatePath != "")
				{
					try
					{
						// The whole template is read into memory and stored with its extension,
						// e.g. ".doc" or ".xls", through SaveExportContent.
						FileStream fs = File.OpenRead(_templatePath);
						BinaryReader r = new BinaryReader(fs);
						byte[] wordData = r.ReadBytes(Convert.ToInt32(fs.Length));
						fs.Close();

						DocumentController.SaveExportContent(doc, wordData, Path.GetExtension(_templatePath) );
					}
					catch (IOException)
					{
						string msg = String.Format("The template file you chose could not be read. It may be open in another application.{0}Please close the application and try again.", Environment.NewLine);
						MessageBox.Show(msg, "Template failed to open", MessageBoxButtons.OK, MessageBoxIcon.Information);
						// The page has already been created by this point. Clearing the template
						// and leaving saveCancelled false keeps the dialog open so Save can be
						// clicked again without a template; that Save edits the created page.
						saveCancelled = false;	// When we eventually get a save after the template is cleared
												// we should go straight home

						_templatePath = null;
						txtWordFile.Clear();
						_srcDoc = _editedDoc;
						_newPage = false;
					}
				}
			}
			else
			{
				// Retrieve an edited instance
				Document doc = new Document(_srcDoc);

				// Set the new properties
				if (doc.Name != title)
				{
					// Name has changed so get menucontroller to bubble the name up in the tree
					MenuControllerEx.RenamePage(doc.ID, title);
				}

				// A changed title also renames the file, e.g. title "Setup" becomes "Setup.htm",
				// matching how the create branch names new pages.
				doc.Name = title;
				doc.FileName = title + ".htm";
				doc.Summary = txtSummary.Text.Trim();
				doc.Keywords = txtKeywords.Text.Trim();
				// The lock state is stored inverted, matching how Load set IsLockedDown from
				// IsUserEditable.
				doc.IsUserEditable = !htmlEd.IsLockedDown;

				// Resolve the image relative source links into absolute links
				html = DocumentController.ResolveImageRefs(
					doc.ID, html, _importDir,
					Settings.UserHtmlResourcesPath, false);

				if (html != null)
				{
					// If ResolveImageRefs returns null, the document keeps its previous content
					// rather than being emptied.
					doc.Content = Encoding.UTF8.GetBytes(html);
				}

				// The document is saved before any template work, so title, summary, keywords and
				// content persist even if the template step below fails or aborts.
				_editedDoc = DocumentController.SaveDocument(doc);

                DocumentLinkController.CreateForDocument(_srcDoc, html);

				// Save the index terms
				if (_indexTerms != null)
				{
					IndexTermController.SetTermsForDocument(_indexTerms, _editedDoc);
				}

				// Save the related docs
				if (_relDocs != null)
				{
					DocumentController.AddRelatedTopics(_editedDoc, _relDocs);
				}

				// Save the template if we are need be
				if (_templatePath != null && _templatePath != "")
				{
					// In the edit branch this check comes after SaveDocument, so a moved template
					// returns with the page fields already saved and the form left open.
					if (!File.Exists(_templatePath))
					{
						string msg = "The template you specified cannot be found. It may have been moved since you chose it.";
						MessageBox.Show(this, msg, "Template Moved", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.Enabled = true;
						this.Cursor = Cursors.Default;
						return;
					}

					try
					{
						FileStream fs = File.OpenRead(_templatePath);
						BinaryReader r = new BinaryReader(fs);
						byte[] wordData = r.ReadBytes(Convert.ToInt32(fs.Length));
						fs.Close();

						// UI Disabled while saving process is ongoing
						this.Cursor = Cursors.WaitCursor;
						this.Enabled = false;
						DocumentController.SaveExportContent(doc, wordData, Path.GetExtension(_templatePath) );
						this.Cursor = Cursors.Default;
					}
					catch (IOException)
					{
						string msg = String.Format("The template file you chose could not be read. It may be open in another application.{0}Please close the application and try again.", Environment.NewLine);
						MessageBox.Show(msg, "Template failed to open", MessageBoxButtons.OK, MessageBoxIcon.Information);
						saveCancelled = false;	// When we eventually get a save after the template is cleared
												// we should go straight home

						_templatePath = null;
						// The page stays in edit mode; with _templatePath now null, the next Save
						// leaves any stored template untouched.
						txtWordFile.Clear();

						this.Cursor = Cursors.Default;
					}
				}
				else if (doc.HasExportContent && _templatePath == "")
				{
					// The template was cleared, so clear the existing export content
					DocumentController.SaveExportContent(doc, null, Path.GetExtension(_templatePath));
				}
			}

			// UI Enabled
			this.Enabled = true;
			this.Cursor = Cursors.Default;
			
			if (saveCancelled)
			{
				// File.Exists returns false for a null path, so when nothing was imported there is
				// nothing to delete.
				if (File.Exists(_tempFile))
				{
					File.Delete(_tempFile);
				}

				// DialogResult is set to OK before Close, so EditPage_Closing lets the form close
				// without a prompt.
				DialogResult = DialogResult.OK;
				Close();
			}
		}


		/// <summary>
		/// Perform a validate if OK was clicked
		/// </summary>
		private void EditPage_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string msg = string.Format("Are you sure you wish to close this form?{0}{0}Any changes you've made to the page content and information will be lost.",
				Environment.NewLine);

			// Cancel sets _supressCloseWarning, so this prompt covers other closes such as the
			// title-bar button, which leaves a modal DialogResult of Cancel (None under Mono). Save
			// sets OK first and is never prompted.
			if (DialogResult != DialogResult.OK && !_supressCloseWarning)
			{
				// Choosing OK in the prompt lets the close proceed; Cancel sets e.Cancel and keeps
				// the form open with its edits.
				if (MessageBox.Show(this, msg, "Confirm Close", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
					e.Cancel = false;
					return;
				}

				e.Cancel = true;
			}
		}


		/// <summary>
		/// Get file data
		/// </summary>
		private byte[] getData(string path)
		{
			FileStream fs = File.OpenRead(path);
			byte[] data = new byte[fs.Length];
			fs.Read(data, 0, Convert.ToInt32(fs.Length));
			fs.Close();

			return data;
		}


		/// <summary>
		/// Set up the stylesheet used for new documents
		/// </summary>
		private void setStylesheet()
		{
			// Called after every content load, in Load and after an import, so the editor always
			// has the default edit stylesheet linked.
			htmlEd.LinkStyleSheet(Settings.EditDefaultStylesheet);
		}


		/// <summary>
		/// Custom tooltip setup
		/// </summary>
		private void setTooltips()
		{
			// NOTE: Tooltip cannot yet be customized for size, colour, etc, however it does
			// support multi-line tips

			_toolTip = new System.Windows.Forms.ToolTip();

			// Details tab
			string tip = string.Empty;
			
			// Each tip is set on both the input and its label, so hovering either shows the same
			// text.
			tip = "Enter the display name for the page";
			_toolTip.SetToolTip(this.txtTitle, tip);
			_toolTip.SetToolTip(this.lblTitle, tip);

			tip = string.Format("Enter a summary for this page.{0}The summary will show up in the 'Page Summary' panel in the main content area.",
					Environment.NewLine);
			_toolTip.SetToolTip(this.txtSummary, tip);
			_toolTip.SetToolTip(this.lblSummary, tip);

			tip = string.Format("Enter keywords separated by a comma and a space (e.g. 'project, methodology, template').{0}Words entered here will be given priority when this page is searched for.",
					Environment.NewLine);
			_toolTip.SetToolTip(this.txtKeywords, tip);
			_toolTip.SetToolTip(this.lblKeywords, tip);

			tip = string.Format("Choose terms that will be associated with this page, when searched using the Index tab.");
			_toolTip.SetToolTip(this.btnIndexTerms, tip);

			tip = string.Format("Choose pages that are related to this one, and that will show up in the 'Related Topics' pane in the main content area.");
			_toolTip.SetToolTip(this.btnRelDocs, tip);

			// Import tab
			tip = string.Format("Choose an existing HTML file on which to base this page.{0}You can still edit the content after importing the HTML file.", Environment.NewLine);
			_toolTip.SetToolTip(this.btnBrowseHTML, tip);
			
			// Export tab
			tip = string.Format("Choose the Word or Excel document for this template.{0}When the 'Export' is clicked, this file will be exported.", Environment.NewLine);
			_toolTip.SetToolTip(this.btnBrowseWord, tip);

			tip = "Clear the template";
			_toolTip.SetToolTip(this.btnClearTemplate, tip);
		}


		/// <summary>
		/// Creates a temporary html page
		/// </summary>
		/// <param name="data">File data</param>
		/// <returns>File name created</returns>
		private string createHtmlFile(byte[] data)
		{
			Guid newGuid = Guid.NewGuid();

			// Get the application root directoryesource from settings
			DirectoryInfo rsrcInfo = new DirectoryInfo(Settings.UserHtmlResourcesPath);
			DirectoryInfo rootInfo = rsrcInfo.Parent;

			// Create the file on disk
			string name = "created_utf8_" + newGuid.ToString() + Settings.DORVIZAFileExtension;
			name = Path.Combine(rootInfo.FullName, name);

			// New HTML file as stream
			HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();

			HtmlNode html = doc.CreateElement("html");
			HtmlNode head = doc.CreateElement("head");
			HtmlTextNode body = doc.CreateTextNode(Encoding.UTF8.GetString(data));

			doc.DocumentNode.AppendChild(html);
			html.AppendChild(head);
			html.AppendChild(body);

			doc.Save(name);

			// Pass back this file only
			return name;
		}


		/// <summary>
		/// Performs processing on the chosen html file to make it suitable for the editor
		/// </summary>
		/// <param name="path">Path to html file</param>
		/// <param name="docID">ID of the saved document. Internal first draft files
		/// will use -1 as parameter</param>
		/// <returns>Processed file</returns>
		private string parseHtmlFile(string path, int docID)
		{
			// The reader detects the encoding from a byte-order mark if present, otherwise reading
			// as UTF-8, so imported files become a .NET string regardless of source encoding.
			FileStream fs = File.OpenRead(path);
			StreamReader sr = new StreamReader(fs, true);
			string content = sr.ReadToEnd();
			sr.Close();

			// Take care of *.txt importing
			if (Path.GetExtension(path).ToLower() == ".txt")
			{
				// Text files keep their line structure by turning each Environment.NewLine
				// sequence into a br tag; lone line feeds are left as they are.
				content = content.Replace(Environment.NewLine, "<br>");
			}

			// Save into a stream as Unicode
			MemoryStream ms = null;
			StreamWriter sw = null;
			
			try
			{
				// A failure writing the text into a memory stream shows an error and returns an
				// empty string, which processHTMLFile treats as nothing imported.
				ms = new MemoryStream();
				sw = new StreamWriter(ms);
				sw.WriteLine(content);
				sw.Close();
			}
			catch
			{
				ms = null;
				sw = null;

				string msg = "An error occurred processing the chosen HTML file. Please check that it contains valid HTML.";
				MessageBox.Show(this, msg, "Invalid file", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return String.Empty;
			}

			// Make the images relative to the included media folder
			string importDir = Path.GetDirectoryName(path);
			bool externalHtmlFound = false;

			// Image references are rewritten relative to the source file's folder; any image
			// pointing at an online resource raises externalHtmlFound and the warning below.
			content = DocumentController.MakeHtmlEditorSafe(importDir, content, true, out externalHtmlFound);

			if (externalHtmlFound)
			{
				string msg = string.Format("The chosen HTML file contained images that are linked directly to online resources.{0}{0}Some images may not display as expected if this page is viewed on a computer that is not connected{0}to the internet, and they will not be made available for embedding in other pages.",
					Environment.NewLine);

				MessageBox.Show(this, msg, "External Images Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// Save the content to a new HTML file

			// Get the application root directoryesource from settings
			DirectoryInfo resourceInfo = new DirectoryInfo(Settings.UserHtmlResourcesPath);
			resourceInfo = resourceInfo.Parent;
			string newName = resourceInfo.FullName;
			// The processed copy goes into the parent folder of UserHtmlResourcesPath under a
			// fresh GUID name, so repeated imports never overwrite each other.
			newName = Path.Combine(newName, "createHtmlFile" + Guid.NewGuid().ToString() + Settings.DORVIZAFileExtension);
			StreamWriter htmlWriter = File.CreateText(newName);
			htmlWriter.Write(content);
			htmlWriter.Close();
			htmlWriter = null;

			return newName;
		}


		/// <summary>
		/// Performs processing on the chosen html file and loads it into the editor
		/// </summary>
		/// <param name="fileName">Path to the html file</param>
		private void processHTMLFile(string fileName)
		{
			// Importing unlocks the editor so the imported content can be changed, even on a page
			// loaded as locked.
			htmlEd.IsLockedDown = false;

			// Temporarily save the processed HTML to file
			try
			{
				// On an IOException the assignment never happens, so _tempFile keeps any earlier
				// import's path and the editor keeps its content.
				_tempFile = parseHtmlFile(fileName, -1);
			}
			catch (IOException)
			{
				// Some kind of processing error. Most likely cause is that user
				// is trying to import a file that is already open in the current application
				string msg = "An error occurred processing your HTML file. Please check that it is not open in any other applications.";
				MessageBox.Show(this, msg, "HTML File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			// On success the file is loaded and restyled. Its folder is remembered both as the
			// next browse start and in _importDir for image resolution at save time.
			if (_tempFile != string.Empty)
			{
				// Load into editor control
				htmlEd.LoadFromFile(_tempFile);
				setStylesheet();
				Settings.UserHtmlBrowsePath = Path.GetDirectoryName(fileName);
				_importDir = Path.GetDirectoryName(fileName);
			}
		}

		private void btnBrowseHTML_Click(object sender, System.EventArgs e)
		{
			// e.g. C:\Documents and Settings\{username}\My Documents
			string myDocsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// Browsing starts in the last import folder if it still exists, otherwise in the
			// user's personal documents folder.
			if (Directory.Exists(Settings.UserHtmlBrowsePath))
			{
				myDocsFolder = Settings.UserHtmlBrowsePath;
			}

			fdHtml.InitialDirectory = myDocsFolder;
			fdHtml.Filter = "HTML files (*.html, *.htm)|*.html;*htm|Text files (*.txt)|*.txt";
			
			if (fdHtml.ShowDialog() == DialogResult.OK)
			{
				processHTMLFile(fdHtml.FileName);
			}
		}

		private void btnClearTemplate_Click(object sender, System.EventArgs e)
		{
			// An empty string clears the page's template at save time; null, as at the start,
			// keeps it.
			_templatePath = "";
			txtWordFile.Text = "";
		}

		private void btnBrowseWord_Click(object sender, System.EventArgs e)
		{
			// e.g. C:\Documents and Settings\{username}\My Documents
			string myDocsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (Directory.Exists(Settings.UserBrowseOfficePath))
			{
				myDocsFolder = Settings.UserBrowseOfficePath;
			}

			fdWord.InitialDirectory = myDocsFolder;
			fdWord.Filter = "Word files (*.doc)|*.doc|Excel files (*.xls)|*.xls";
			if (fdWord.ShowDialog() == DialogResult.OK)
			{
				// Only the path is stored now; the file is read at save time, which checks again
				// that it still exists.
				_templatePath = fdWord.FileName;
				txtWordFile.Text = Path.GetFileName(fdWord.FileName);
				_templateChanged = true;
				
				Settings.UserBrowseOfficePath = Path.GetDirectoryName(fdWord.FileName);
			}
		}

		private void btnIndexTerms_Click(object sender, System.EventArgs e)
		{
			// The dialog receives the currently staged terms, which are null the first time.
			// Nothing is written until Save, and a dialog closed without OK changes nothing.
			EditIndexTerms fm = new EditIndexTerms(_srcDoc, _indexTerms);

			if (fm.ShowDialog(this) == DialogResult.OK)
			{
				_indexTerms = fm.SelectedTerms;
			}
		}

		private void btnRelDocs_Click(object sender, System.EventArgs e)
		{
            // Same staging as index terms: the current IDs go in and replace _relDocs only on OK.
            EditRelDocs fm = new EditRelDocs(_srcDoc, _relDocs);

			if (fm.ShowDialog(this) == DialogResult.OK)
			{
				_relDocs = fm.SelectedDocumentIDs;
			}
		}

		private void htmlEd_InsertPageLink(object sender, PageLinkEventArgs e)
		{
			Methodology meth = MethodologyController.GetMethodology(_srcDoc.MethodologyID, true);

			EditPageLink fm = new EditPageLink(_srcDoc, meth, _srcDoc.DocumentType, e.SelectedText, e.Url, e.IsImageElement);

			if (fm.ShowDialog(this) == DialogResult.OK)
			{
				if (fm.RemoveLink)
				{
                    // Passing null text and URL tells the editor to remove the link at the
                    // selection.
                    htmlEd.SetPageLink(null, null);
				}
				else
				{
					htmlEd.SetPageLink(fm.DisplayText, fm.SelectedUrl);
				}
			}
		}

		private void btnShowHtml_Click(object sender, System.EventArgs e)
		{
			// Raw HTML round trip: whatever the viewer returns on OK replaces the whole editor
			// content.
			HtmlViewer fm = new HtmlViewer( htmlEd.InnerHtml );
			
			if( fm.ShowDialog(this) == DialogResult.OK )
			{
				htmlEd.InnerHtml = fm.Html;
			}
		}

		private void htmlEd_InsertImage(object sender, InsertImageEventArgs e)
		{
			Methodology meth = MethodologyController.GetMethodology(_srcDoc.MethodologyID, true);
			DocumentBase docBase = _srcDoc;
			// Discard the obviously incorrect doc
			if (_newPage)
			{
				docBase = null;
			}

			// e.IsUpdate is passed both to the dialog and back to SetImage, so an existing image
			// is updated in place rather than a new one inserted.
			EditImageLink fm = new EditImageLink(docBase, meth, _srcDoc.DocumentType, e.ImagePath, e.AltText, e.ImageAlign, e.ImageWidth, e.ImageHeight, e.IsUpdate);

			if (fm.ShowDialog(this) == DialogResult.OK)
			{
				htmlEd.SetImage(
					fm.SelectedImageRef, fm.SelectedAltText,
					fm.SelectedImageAlignOption, fm.SelectedWidth,
					fm.SelectedHeight, e.IsUpdate);
			}
		}

		private void htmlEd_DocumentComplete(object sender, System.EventArgs e)
		{
			if (!_newPage)
			{
				htmlEd.IsLockedDown = !_srcDoc.IsUserEditable;
			}
		}

        /// <summary>
        /// Editor errors are only reported; the form and its content stay as they were.
        /// </summary>
        private void htmlEd_HtmlException(object sender, HtmlExceptionEventArgs e)
        {
            // Feedback message
            MessageBox.Show(this, e.ExceptionObject.Message, "Editing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The flag is set before Close so EditPage_Closing skips the prompt; DialogResult is
			// not set here.
			_supressCloseWarning = true;
			Close();
		}
		#endregion
	}
}
