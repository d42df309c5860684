/*
 * Displays stored documents in a hosted web browser by writing each document's bytes to a file in
 * the application data folder and navigating to that file. Navigation is then intercepted, so
 * links between documents raise ContentSelected, OpenInNewTabSelected or SpecialPageSelected
 * events instead of being followed. After each page loads, DocumentComplete rewrites document
 * links into a bracketed, comma-for-dot form. BeforeNavigate2 recognises that form and decodes it
 * back into a document ID and an optional anchor. The shared _externalLoad flag separates pages
 * this control loaded itself from navigations started by clicking a link. Registering as the
 * browser's OLE client site lets the control supply its own context menu and filter keyboard
 * accelerators.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SHDocVw;
using mshtml;
using System.Security.Cryptography;
using System.Windows.Forms;
using HtmlAgilityPack;
using System.Web.UI.HtmlControls;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI.WebBrowser;


namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Summary description for ContentViewer.
	/// </summary>
	public class ContentViewer : System.Windows.Forms.UserControl, IOleClientSite, MsHtmlCustomization.IDocHostUIHandler
	{
		/// <summary>
		/// Links containing this prefix count as local, so doOpenInTab and BeforeNavigate2 never
		/// hand them to the external browser.
		/// </summary>
		private const string INITIAL_URI = "http://localhost/";
		/// <summary>
		/// URL of the file most recently written by createNavFile. BeforeNavigate2 compares link
		/// file names with it to detect same-page anchors, and DocumentComplete deletes the file it
		/// names.
		/// </summary>
		private string _loadedUrl = "";
		/// <summary>
		/// Set true after this control starts a navigation or raises a selection event. Set false
		/// when a bracketed document link is clicked, so BeforeNavigate2 routes that navigation to
		/// an event and DocumentComplete skips file cleanup.
		/// </summary>
		private bool _externalLoad = true;
		private AxSHDocVw.AxWebBrowser webBrowser;
		object _missing = System.Type.Missing;
		/// <summary>
		/// Bytes shown in place of any document not marked as trial content while _isTrial is set.
		/// </summary>
		byte[] _trialContent;
		Document _loadedDoc = null;
		/// <summary>
		/// Set once the browser has been resized for a non-96 DPI display, so OnPaint resizes it
		/// only once.
		/// </summary>
		bool _dpiUpdated = false;

		/// <summary>
		/// The result is negative while the key is held down, which TranslateAccelerator tests with
		/// &lt; 0.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32.dll")]
		public static extern short GetAsyncKeyState(int vKey);

		/// <summary>
		/// Starts true, so every document not flagged as trial content shows TrialContent until
		/// IsTrial is set to false.
		/// </summary>
		bool _isTrial = true;

		/// <summary>
		/// TranslateAccelerator compares nCmdID with this value to route the copy accelerator
		/// through TextCopy.
		/// </summary>
		const int ACCELERATOR_KEY_CODE_COPY = 15;
		const string HTML_COMMAND_TEXT_COPY = "Copy";
		const string HTML_COMMAND_TEXT_SELECT_ALL = "SelectAll";
		/// <summary>
		/// True when the loaded document is not user editable; copy and select all from the context
		/// menu then do nothing.
		/// </summary>
		bool _isLockedDown = true;
		/// <summary>
		/// ShowContextMenu shows this menu in place of the browser's own. It stays null until the
		/// first LoadContent call with a non-null document.
		/// </summary>
		private System.Windows.Forms.ContextMenu _contextMenu;
		private System.Windows.Forms.ContextMenu editorPopupMenu;
		private System.Windows.Forms.MenuItem copyMenuItem;
		private System.Windows.Forms.MenuItem menuSelectAll;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuOpenInNewTab;
		private System.Windows.Forms.MenuItem menuOpenInForeground;
		/// <summary>
		/// Anchor name that DocumentComplete scrolls to after the next page finishes loading, then
		/// clears.
		/// </summary>
		private string _anchor = "";

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        const int REFRESH_COMPLETELY = 3;

		public ContentViewer()
		{
			InitializeComponent();

			// The OCX exists only after InitializeComponent has created webBrowser, so it is
			// fetched here, after that call.
			object ocx = webBrowser.GetOcx();

			// Connect the client site of the OCX to this instance of the class
			IOleObject oleobject = ocx as IOleObject;
			// Making this instance the client site lets MSHTML reach the IDocHostUIHandler methods
			// below, which supply the custom context menu, accelerator filtering and host flags.
			oleobject.SetClientSite(this);
		}
        #region Public Methods
        public void Hide()
		{
			this.Visible = false;
			this.SendToBack();
		}

		public void Show()
		{
			// Re-selects the loaded document's tab, so the tab strip matches the panel being
			// brought forward.
			if (_loadedDoc != null) { SectionTabsController.UpdateCurrentTab(_loadedDoc.Name, _loadedDoc.ID); }

			// Show the panel then bring it to the front of the z order
			this.Visible = true;
			this.BringToFront();
		}

		public void LoadBlankContent()
		{
			byte[] content;

			content = Encoding.UTF8.GetBytes("<html><head><title>DORVIZA</title><link rel=\"stylesheet\" " +
				"href=\"styles.css\" type=\"text/css\"></head>&nbsp;<br>" +
				"<h1>DORVIZA Blank Tab</h1><br>Please select a page from the DORVIZA Navigation Panel on the left of " +
				"the screen to load into this new tab.</html>");

			// -999 is the ID used for generated pages that match no stored document, so the blank
			// and empty-content pages share one file name.
			_loadedUrl = createNavFile(content, -999, false, false);

			SectionTabsController.UpdateCurrentTab("Blank", -999);

			// Asks the browser not to cache the generated file, whose name is reused whenever the
			// same ID is loaded again.
			object flags = ((int)SHDocVw.BrowserNavConstants.navNoWriteToCache);
			object url = this._loadedUrl;

			webBrowser.Navigate2(ref url, ref flags, ref _missing, ref _missing, ref _missing);
			// Marks this as a load the control started, so DocumentComplete deletes the generated
			// file once the page has rendered.
			_externalLoad = true;

		}

		private void loadEmptyContent(Document doc)
		{

			byte[] content = null;

			// Picks one of four messages. Documents with export content mention the export button,
			// and the AudioEnabled and Professional editions also mention the edit button.
			if (doc.HasExportContent)
			{
				if (Settings.ProductEdition == ProductEdition.AudioEnabled || Settings.ProductEdition == ProductEdition.Professional)
				{
					content = Encoding.UTF8.GetBytes("<html><head><title>DORVIZA</title><link rel=\"stylesheet\" " +
						"href=\"styles.css\" type=\"text/css\"></head>&nbsp;<br>" +
						"<h1>Empty DORVIZA Document</h1><br>This document does not contain any content, however it does have an associated template, press the export button in the toolbar to save the template to your hard drive.<br><br>Alternatively you can press the edit button in the toolbar to open the editor and add some content.</html>");
				}
				else
				{
					content = Encoding.UTF8.GetBytes("<html><head><title>DORVIZA</title><link rel=\"stylesheet\" " +
						"href=\"styles.css\" type=\"text/css\"></head>&nbsp;<br>" +
						"<h1>Empty DORVIZA Document</h1><br>This document does not contain any content, however it does have an associated template, press the export button in the toolbar to save the template to your hard drive.</html>");
				}
			}
			else
			{

				if (Settings.ProductEdition == ProductEdition.AudioEnabled || Settings.ProductEdition == ProductEdition.Professional)
				{
					content = Encoding.UTF8.GetBytes("<html><head><title>DORVIZA</title><link rel=\"stylesheet\" " +
						"href=\"styles.css\" type=\"text/css\"></head>&nbsp;<br>" +
						"<h1>Empty DORVIZA Document</h1><br>This document does not contain any information, press the edit button in the toolbar to open the editor and add some content.</html>");
				}
				else
				{
					content = Encoding.UTF8.GetBytes("<html><head><title>DORVIZA</title><link rel=\"stylesheet\" " +
						"href=\"styles.css\" type=\"text/css\"></head>&nbsp;<br>" +
						"<h1>Empty DORVIZA Document</h1><br>This document does not contain any content.</html>");
				}
			}

			_loadedUrl = createNavFile(content, -999, false, false);

			object flags = ((int)SHDocVw.BrowserNavConstants.navNoWriteToCache);
			object url = this._loadedUrl;

			webBrowser.Navigate2(ref url, ref flags, ref _missing, ref _missing, ref _missing);
			_externalLoad = true;
		}

		public void LoadContent(Document doc)
		{
			LoadContent(doc, false);
		}

		public void LoadContent(Document doc, bool randomise)
		{

			// A null document clears the view to about:blank and leaves _loadedDoc, the tab and
			// the context menu unchanged.
			if (doc == null)
			{
				webBrowser.Navigate("about:blank", ref _missing, ref _missing, ref _missing, ref _missing);
				return;
			}

			SectionTabsController.UpdateCurrentTab(doc.Name, doc.ID);

			_isLockedDown = !doc.IsUserEditable;

			// Items 0 and 1 are Copy and Select All, in the order InitializeComponent adds them,
			// so they are enabled only for editable documents.
			_contextMenu = editorPopupMenu;

			_contextMenu.MenuItems[0].Enabled = doc.IsUserEditable;
			_contextMenu.MenuItems[1].Enabled = doc.IsUserEditable;

			// _loadedDoc is set before the content checks, so NavigateComplete2 and Show see this
			// document even when the empty-content or trial page is shown instead.
			_loadedDoc = doc;

			byte[] content;
			content = doc.Content;

			// Null content is handled before the trial check, so an empty document shows the
			// empty-content page even in trial mode.
			if (content == null) { loadEmptyContent(doc); return; }
			// In trial mode, a document not marked as trial content is replaced by the shared
			// trial bytes. If no trial bytes are set, the view falls back to about:blank.
			if (_isTrial && !doc.IsTrialContent)
			{
				if (_trialContent == null)
				{
					Trace.WriteLine("The software is in trial mode, but there is no trial content specified.");
					webBrowser.Navigate("about:blank", ref _missing, ref _missing, ref _missing, ref _missing);
					return;
				}
				content = _trialContent;
			}

			// The file is named after doc.ID, so reloading the same document overwrites its
			// previous file.
			_loadedUrl = createNavFile(content, doc.ID, randomise, doc.IsUserEditable);

			object flags = ((int)SHDocVw.BrowserNavConstants.navNoWriteToCache);
			object url = this._loadedUrl;

			webBrowser.Navigate2(ref url, ref flags, ref _missing, ref _missing, ref _missing);
			_externalLoad = true;
		}

		/// <summary>
		/// Only records the anchor; DocumentComplete performs the scroll. The anchor must therefore
		/// be set before the target page finishes loading.
		/// </summary>
		public void GotoAnchor(string anchor)
		{
			_anchor = anchor;
		}

		public void PageSetup()
		{
			if (webBrowser.Document != null)
			{
				object nullObject = new object();
				webBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_PAGESETUP, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref nullObject, ref nullObject);
			}
		}

		public void PrintPreview()
		{
			if (webBrowser.Document != null)
			{
				object nullObject = new object();
				webBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_PRINTPREVIEW, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref nullObject, ref nullObject);
			}
		}

		public void PrintContent()
		{
			if (webBrowser.Document != null)
			{
				object nullObject = new object();

				try
				{
					// PROMPTUSER shows the print dialog. Any failure is shown to the user as the
					// full exception text and is not passed on to the caller.
					webBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_PRINT, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref nullObject, ref nullObject);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
		}

		// raise an event saying that the menu item to open in a new tab has been selected
		protected internal void OnOpenInNewTabSelected(OpenNewTabEventArgs e)
		{
			// Resets _externalLoad, so the next page this control loads is treated as its own and
			// cleaned up after rendering.
			_externalLoad = true;
			if (OpenInNewTabSelected != null)
			{
				OpenInNewTabSelected(e);
			}
		}

		// raise an event saying that a page of content has been selected
		protected internal void OnContentSelected(ContentSelectedEventArgs e)
		{
			_externalLoad = true;
			if (ContentSelected != null)
			{
				ContentSelected(e);
			}
		}

		// raise an event saying that a special page has been clicked on.
		public void OnSpecialPageSelected(SpecialPageSelectedEventArgs e)
		{
			if (SpecialPageSelected != null)
			{
				SpecialPageSelected(e);
			}
		}

		#endregion

		// set the page size to take into account the monitor dpi
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (_dpiUpdated == false)
			{
				// At exactly 96 DPI on both axes nothing happens and the flag stays false, so this
				// check repeats on every paint.
				if (e.Graphics.DpiX != 96.0f || e.Graphics.DpiY != 96.0f)
				{
					setBrowserDimensions();
					_dpiUpdated = true;
				}
			}
			base.OnPaint(e);
		}

		private void setBrowserDimensions()
		{
			// Matches the browser to the control's current size. From then on, the browser's Top,
			// Bottom, Left and Right anchors keep it sized.
			this.webBrowser.Width = this.Width;
			this.webBrowser.Height = this.Height;
		}

		// convert a url so that it can be passed rendered without it being the &$%# nu anchor.
		private string escapeAnchor(string file)
		{
			// Replacing every dot with a comma and wrapping the result in double brackets yields a
			// name BeforeNavigate2 recognises as an internal document link. Example: 12.ext
			// becomes [[12,ext]].
			string newFile = file;
			newFile = newFile.Replace('.', ',');
			newFile = "[[" + newFile + "]]";

			return newFile;
		}

		private string unescapeAnchor(string file)
		{
			string newFile = file;

			// Reverses escapeAnchor and also decodes %20 to a space. Every comma becomes a dot and
			// every bracket pair is removed, wherever they appear, so whole URLs can be passed in.
			// Example: [[12,ext]]#intro becomes 12.ext#intro.
			newFile = newFile.Replace(',', '.');
			newFile = newFile.Replace("[[", "");
			newFile = newFile.Replace("]]", "");
			newFile = newFile.Replace("%20", " ");
			return newFile;
		}

		private string getAnchor(string file, out string anchor)
		{
			string newFile = file;

			string[] segs;
			// Splits on every '#' but uses only the first two parts, so 12.ext#a#b returns 12.ext
			// with anchor a. Without a '#', the input is returned unchanged with an empty anchor.
			segs = newFile.Split('#');
			if (segs.Length > 1)
			{
				anchor = segs[1];
				return segs[0];
			}
			else
			{
				anchor = "";
				return file;
			}
		}

		private void gotoAnchor(string anchor)
		{
			// Scans the a elements in the body and scrolls the first one whose name matches
			// case-insensitively into view; if none matches, nothing moves.
			HTMLDocument doc = (HTMLDocument)webBrowser.Document;
			HTMLBody body = (HTMLBody)doc.body;
			IHTMLElementCollection col = body.getElementsByTagName("a");
			foreach (IHTMLAnchorElement a in col)
			{
				IHTMLElement elem = a as IHTMLElement;
				if (elem != null && a != null && a.name != null)
				{
					if (a.name.ToLower() == anchor.ToLower())
					{
						elem.scrollIntoView(true);
						// Horizontal scroll is reset after the jump, so only the vertical position
						// changes.
						body.scrollLeft = 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// create a temporary file to render so that relative links are correct
		/// </summary>
		/// <param name="content">The raw content to save to the file.</param>
		/// <returns>The path and name of the file created</returns>
		private string createNavFile(byte[] content, int docID, bool randomise, bool isUserEditable)
		{
			// The content is decoded as UTF-8 only to detect MHTML and to feed HtmlAgilityPack;
			// MHTML content is written out as the original bytes.
			string xhtmlContent = System.Text.Encoding.UTF8.GetString(content);
			bool isMHTML = Utilities.IsContentMHTML(xhtmlContent);
			string ext;

			if (isMHTML)
			{
				ext = Settings.MPMMMHTMLFileExtension;
			}
			else
			{
				ext = Settings.DORVIZAFileExtension;
			}

			// Example: docID 42 with MHTML content writes 42 plus the MHTML extension into the
			// application data folder. The same ID always maps to the same file.
			string filename = docID.ToString() + ext;

			string wfilename = System.IO.Path.Combine(Settings.DORVIZAAppDataPath, filename);

			if (isMHTML)
			{
				System.IO.FileStream stream = System.IO.File.Create(wfilename);
				stream.Write(content, 0, content.Length);
				stream.Close();
			}
			else
			{
				HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();

				// Non-editable content is parsed as HTML. Editable content is not parsed; it is
				// appended as a single text node after an empty html element.
				if (isUserEditable == false)
				{
					doc.DocumentNode.InnerHtml = xhtmlContent;
				}
				else
				{
					HtmlNode newelement = doc.CreateElement("html");
					doc.DocumentNode.AppendChild(newelement);
					HtmlTextNode txtnode = doc.CreateTextNode(xhtmlContent);
					doc.DocumentNode.AppendChild(txtnode);
				}

				doc.Save(wfilename);

				doc = null;
			}

			string newfilename = string.Format("file://{0}", wfilename);

			if (isMHTML) { newfilename = "mhtml:" + newfilename; }

			return newfilename;
		}

		// the context menu event handler

		private void menuOpenInNewTab_Click(object sender, System.EventArgs e)
		{
			doOpenInTab(false);
		}

		private void menuOpenInForeground_Click(object sender, System.EventArgs e)
		{
			doOpenInTab(true);
		}

		private void doOpenInTab(bool foreGround)
		{
			HTMLDocument doc = (HTMLDocument)webBrowser.Document;
			string open = "";
			// The link is read from the document's active element. The Popup handler enables these
			// menu items only when that element is an anchor or area.
			if (doc.activeElement is HTMLAnchorElementClass)
			{
				HTMLAnchorElementClass a = (HTMLAnchorElementClass)doc.activeElement;
				open = a.href;
			}
			else if (doc.activeElement is HTMLAreaElementClass)
			{
				HTMLAreaElementClass a = (HTMLAreaElementClass)doc.activeElement;
				open = a.href;
			}

			// && binds tighter than ||, so this reads as: (an http or https link outside
			// INITIAL_URI) or any mailto link. Web links go to the external browser; mailto links
			// go to Help.ShowHelp except on Windows 2000.
			if ((open.IndexOf("http://") >= 0 || open.IndexOf("https://") >= 0) &&
				open.ToLower().IndexOf(INITIAL_URI) == -1 || open.IndexOf("mailto:") >= 0)
			{
				if (open.IndexOf("mailto:") >= 0)
				{
					if (!Ixbeto.DORVIZA.Config.SystemVersion.IsW2K())
					{
						Help.ShowHelp(this, open);
					}
				}
				else
				{
					Browser.Launch(open);
				}
				return;
			}

			// so we know that we are supposed to have an DORVIZA url 
			// check that it is valid and that it exists, if not the
			// trap any errors that may occur; the browser gives the link's full address, and the
			// ID follows the "[[" that starts its file name
			string docid = System.IO.Path.GetFileName(open).Substring(2, 9);
			// For mhtml: links, the ID is the first nine characters of the file name rather than
			// the nine after the brackets. Both forms assume a nine-character numeric ID, since
			// int.Parse throws on anything else.
			if (open.IndexOf("mhtml:") == 0)
			{
				string fname = System.IO.Path.GetFileName(open);
				docid = fname.Substring(0, 9);
			}


			// Only an existing document raises OpenInNewTabSelected; a missing one is logged and
			// reported to the user.
			if (DocumentController.DocumentExists(int.Parse(docid), true) == true)
			{
				doNewTabEvent(docid, foreGround);
				return;
			}

			EventLog.WriteEntry("Open in tab", string.Format("Location 1 - document does not exist {0}", docid));
			MessageBox.Show("The page that you have selected could not be found. It may have been deleted.", "DORVIZA", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void copyMenuItem_Click(object sender, System.EventArgs e)
		{
			// Does nothing for non-editable documents, which matches the disabled state set in the
			// Popup handler.
			if (!_isLockedDown) { TextCopy(); }
		}

		private void menuSelectAll_Click(object sender, System.EventArgs e)
		{
			if (!_isLockedDown) { TextSelectAll(); }
		}

		/// <summary>
		/// Unlike the menu handler, this public entry point does not check _isLockedDown.
		/// </summary>
		public void TextSelectAll()
		{
			ExecuteCommandDocument(HTML_COMMAND_TEXT_SELECT_ALL);

		}

		private void TextCopy()
		{
			// Failures are only traced: COM errors inside, and the wrapped exception from
			// ExecuteCommandDocument outside. Copying therefore never throws to its caller.
			try
			{
				if (!_isLockedDown)
				{
					try { ExecuteCommandDocument(HTML_COMMAND_TEXT_COPY); }
					catch (System.Runtime.InteropServices.COMException e)
					{
						Trace.WriteLine(e.ToString());
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}

		}

		private void ExecuteCommandDocument(string command)
		{
			ExecuteCommandDocument(command, false);
		}

		private void ExecuteCommandDocumentPrompt(string command)
		{
			ExecuteCommandDocument(command, true);
		}

		private void ExecuteCommandDocument(string command, bool prompt)
		{
            try
            {
                HTMLDocument htmlDocument = (HTMLDocument)webBrowser.Document;

                // Unsupported commands are silently skipped. Errors from execCommand itself are
                // traced and swallowed. Any other failure, such as a failed cast of the document,
                // is rethrown wrapped with the command name.
                if (htmlDocument.queryCommandSupported(command))
                {
                    try
                    {
                        htmlDocument.execCommand(command, prompt, null);
                    }
                    catch (Exception exception)
                    {
                        // working around an internet explorer bug regarding clipboard support
                        Trace.WriteLine(exception.ToString());
                    }
                }
            }
            catch (Exception exception2)
            {
                throw new Exception("Unknown MSHTML Error - command " + command, exception2);
            }
		}

		private void editorPopupMenu_Popup(object sender, System.EventArgs e)
		{

			// The open items start disabled and are enabled only when the active element is an
			// anchor or an image map area.
			menuOpenInNewTab.Enabled = false;
			menuOpenInForeground.Enabled = false;

			HTMLDocument doc = (HTMLDocument)webBrowser.Document;
			if (doc.activeElement is HTMLAnchorElementClass || doc.activeElement is HTMLAreaElementClass)
			{
				menuOpenInNewTab.Enabled = true;
				menuOpenInForeground.Enabled = true;
			}

			if (_isLockedDown == true)
			{
				this.copyMenuItem.Enabled = false;
				menuSelectAll.Enabled = false;
				return;
			}
			menuSelectAll.Enabled = true;
			this.copyMenuItem.Enabled = true;

			HTMLDocument hdoc = (HTMLDocument)webBrowser.Document;
			// Copy is disabled when the current selection range has no text.
			IHTMLTxtRange htr = (IHTMLTxtRange)hdoc.selection.createRange();

			if (htr.text == null)
			{
				copyMenuItem.Enabled = false;
			}
		}

		#region Event Handling

		#region OpenInNewTabSelected
		// declare the event handler signature
		public event ContentOpenNewTabEventHandler OpenInNewTabSelected;
		#endregion

		#region ContentSelected
		// declare the event handler signature
		public event ContentSelectedEventHandler ContentSelected;
		#endregion

		#region SpecialPageSelected
		// declare the event handler signature
		public event SpecialPageSelectedEventHandler SpecialPageSelected;
		#endregion

		#endregion

		// the loaded url file name
		public string LoadedUrl
		{
			get { return _loadedUrl; }
		}

		public Document LoadedDoc
		{
			get { return _loadedDoc; }
		}

		public byte[] TrialContent
		{
			get { return _trialContent; }
			set { _trialContent = value; }
		}

		public bool IsTrial
		{
			get { return _isTrial; }
			set { _isTrial = value; }
		}

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ContentViewer));
			this.webBrowser = new AxSHDocVw.AxWebBrowser();
			this.editorPopupMenu = new System.Windows.Forms.ContextMenu();
			this.copyMenuItem = new System.Windows.Forms.MenuItem();
			this.menuSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuOpenInNewTab = new System.Windows.Forms.MenuItem();
			this.menuOpenInForeground = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// webBrowser
			// 
			this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.webBrowser.Enabled = true;
			this.webBrowser.Location = new System.Drawing.Point(0, 0);
			this.webBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webBrowser.OcxState")));
			this.webBrowser.Size = new System.Drawing.Size(480, 312);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.webBrowser_NavigateComplete2);
			this.webBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.webBrowser_DocumentComplete);
			this.webBrowser.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.webBrowser_BeforeNavigate2);
			// 
			// editorPopupMenu
			// 
			this.editorPopupMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.copyMenuItem,
																							this.menuSelectAll,
																							this.menuItem1,
																							this.menuOpenInNewTab,
																							this.menuOpenInForeground});
			this.editorPopupMenu.Popup += new System.EventHandler(this.editorPopupMenu_Popup);
			// 
			// copyMenuItem
			// 
			this.copyMenuItem.Index = 0;
			this.copyMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.copyMenuItem.Text = "Copy (Ctrl+C)";
			this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
			// 
			// menuSelectAll
			// 
			this.menuSelectAll.Index = 1;
			this.menuSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menuSelectAll.Text = "Select All (Ctrl+A)";
			this.menuSelectAll.Click += new System.EventHandler(this.menuSelectAll_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuOpenInNewTab
			// 
			this.menuOpenInNewTab.Index = 3;
			this.menuOpenInNewTab.Text = "Open &Page in Background Tab";
			this.menuOpenInNewTab.Click += new System.EventHandler(this.menuOpenInNewTab_Click);
			// 
			// menuOpenInForeground
			// 
			this.menuOpenInForeground.Index = 4;
			this.menuOpenInForeground.Text = "Open Page in &Foreground Tab";
			this.menuOpenInForeground.Click += new System.EventHandler(this.menuOpenInForeground_Click);
			// 
			// ContentViewer
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.webBrowser);
			this.Name = "ContentViewer";
			this.Size = new System.Drawing.Size(480, 312);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ContentViewer_MouseDown);
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void webBrowser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			HTMLDocument doc = (HTMLDocument)webBrowser.Document;
			// Inserts the default view stylesheet at index 0 on every navigation, ahead of the
			// page's own sheets.
			doc.createStyleSheet(Settings.ViewDefaultStylesheet, 0);

			// A page without content shows the empty-content page, which is never MHTML.
			if (_loadedDoc != null && _loadedDoc.Content != null)
			{
				string content = System.Text.Encoding.UTF8.GetString(_loadedDoc.Content);
				if (Utilities.IsContentMHTML(content) == true)
				{

					// MHTML documents get a complete refresh after navigation completes.
					object optionalValue = REFRESH_COMPLETELY;
					webBrowser.Refresh2(ref optionalValue);
				}
			}
			// Restores the cursor that BeforeNavigate2 set to waiting.
			this.Cursor = Cursors.Default;
		}

		private void webBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{

			// convert all links to use anchors
			mshtml.IHTMLDocument2 htmlDocument = (mshtml.IHTMLDocument2)webBrowser.Document;
			IHTMLElementCollection doccol = htmlDocument.links;
			IHTMLElementCollection hrefcol = (IHTMLElementCollection)doccol.tags("a");
			IHTMLElementCollection areacol = (IHTMLElementCollection)doccol.tags("area");

			// A link is rewritten only if its file name contains the current or old document
			// extension and it is not http or https. Example: 12.ext becomes [[12,ext]], a
			// relative href that BeforeNavigate2 recognises by its brackets.
			foreach (HTMLAnchorElementClass a in hrefcol)
			{
				string link = a.href;
				string file = System.IO.Path.GetFileName(link);
				if (file.IndexOf(Settings.DORVIZAFileExtension) > -1
					|| file.IndexOf(Settings.OldDORVIZAFileExtension) > -1)
				{
					if (link.ToLower().IndexOf("http://") == -1 && link.ToLower().IndexOf("https://") == -1)
					{
						file = escapeAnchor(file);
						a.href = file;
					}
				}
			}

			// Image map areas get the same rewrite as anchors.
			foreach (HTMLAreaElementClass a in areacol)
			{
				string link = a.href;
				string file = System.IO.Path.GetFileName(link);
				if (file.IndexOf(Settings.DORVIZAFileExtension) > -1
					|| file.IndexOf(Settings.OldDORVIZAFileExtension) > -1)
				{
					if (link.ToLower().IndexOf("http://") == -1 && link.ToLower().IndexOf("https://") == -1)
					{
						file = escapeAnchor(file);
						a.href = file;
					}
				}
			}

			// if we are supposed to goto an anchor then do it
			if (_anchor.Length > 0)
			{
				// The anchor is cleared before scrolling, so it applies to this one load only.
				string a = _anchor;
				_anchor = "";
				gotoAnchor(a);
			}

			// Only loads started by this control clean up. The generated file, and every file in
			// its folder with the document or MHTML extension, is deleted. Each failure is
			// ignored, so one locked file does not stop the rest.
			if (_externalLoad)
			{
				if (_loadedUrl.ToLower().IndexOf("file://") == 0)
				{
					string tmpFileName = _loadedUrl.Replace("file://", "");
					try
					{
						File.Delete(tmpFileName);

						// remove any left over copies of the preview file
						DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(tmpFileName));

						foreach (FileInfo file in dir.GetFiles(string.Format("*{0}",Settings.DORVIZAFileExtension)))
						{
							try { file.Delete(); }
							catch (Exception) { }
						}

						foreach(FileInfo file in dir.GetFiles(string.Format("*{0}",Settings.MPMMMHTMLFileExtension)))
						{
							try
							{
								file.Delete();
							}
							catch(Exception)
							{}
						}
					}
					catch (Exception) { }
				}
			}
		}

		private void webBrowser_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			// Checks run in this order: res URLs, MHTML anchor links, plain in-page anchors,
			// external web and mailto links, bracketed document links, link-started navigations,
			// and finally a file-existence check for loads this control started. Most branches set
			// e.cancel and return.
			this.Cursor = Cursors.WaitCursor;
			string urlLoading = e.uRL.ToString();
			string newUrl = System.IO.Path.GetFileName(urlLoading);
			// Only file names are kept. Below, they are compared case-insensitively to tell a
			// same-page anchor from a link to another document.
			string currentUrl = System.IO.Path.GetFileName(_loadedUrl);

			// should never be called but just incase a windows has to be
			// activated for whatever reason.
			if (urlLoading.ToLower().IndexOf("res://") > -1)
			{
				Browser.Launch(urlLoading);
				e.cancel = true;
				return;
			}

			// Links in MHTML pages keep their mhtml: prefix. The file name is unescaped and split
			// at '#', and the anchor is either scrolled to in place or raised with its target
			// document through ContentSelected.
			if (urlLoading.IndexOf("#") > -1 && urlLoading.IndexOf("mhtml:") == 0)
			{
				_externalLoad = false;

				newUrl = unescapeAnchor(newUrl);
				if (newUrl.IndexOf("#") > -1)
				{
					string anchor = "";
					newUrl = getAnchor(newUrl, out anchor);
					newUrl = System.IO.Path.GetFileNameWithoutExtension(newUrl) + Settings.MPMMMHTMLFileExtension;

					if (String.Compare(newUrl, currentUrl, true) == 0)
					{
						gotoAnchor(anchor);
						e.cancel = true;
						return;
					}
					else
					{

						int docID = -1;
						// find the document link
						docID = Int32.Parse(System.IO.Path.GetFileNameWithoutExtension(newUrl));

						DocumentBase doc = DocumentController.GetDocument(docID);

						e.cancel = true;

						OnContentSelected(new ContentSelectedEventArgs(doc, anchor));

						return;
					}
				}
				else
				{
					newUrl = System.IO.Path.GetFileNameWithoutExtension(newUrl) + Settings.DORVIZAFileExtension;
				}
			}

			// A '#' without brackets marks an ordinary in-page anchor that was never rewritten, so
			// the browser is left to handle it.
			if (urlLoading.IndexOf("#") > -1 && urlLoading.IndexOf("[[") == -1)
			{
				e.cancel = false;
				return;
			}

			// Same precedence as in doOpenInTab: external web links and every mailto link are
			// handed off, and the browser's own navigation is cancelled.
			if ((urlLoading.IndexOf("http://") >= 0 || urlLoading.IndexOf("https://") >= 0) &&
				urlLoading.ToLower().IndexOf(INITIAL_URI) == -1 || urlLoading.IndexOf("mailto:") >= 0)
			{

				if (urlLoading.IndexOf("mailto:") >= 0)
				{
					if (!Ixbeto.DORVIZA.Config.SystemVersion.IsW2K())
					{
						Help.ShowHelp(this, urlLoading);
					}
				}
				else
				{
					Browser.Launch(urlLoading);
				}
				e.cancel = true;
				return;
			}

			// Bracketed names come from DocumentComplete's rewrite. Example: [[42,ext]]#intro
			// unescapes to 42.ext#intro. If 42 plus the document extension equals the loaded file
			// name, the page scrolls to intro; otherwise document 42 is raised with anchor intro.
			if (newUrl.IndexOf("[[") > -1 && newUrl.IndexOf("]]") > -1)
			{
				_externalLoad = false;

				newUrl = unescapeAnchor(newUrl);
				if (newUrl.IndexOf("#") > -1)
				{
					string anchor = "";
					newUrl = getAnchor(newUrl, out anchor);
					newUrl = System.IO.Path.GetFileNameWithoutExtension(newUrl) + Settings.DORVIZAFileExtension;

					if (String.Compare(newUrl, currentUrl, true) == 0)
					{
						gotoAnchor(anchor);
						e.cancel = true;
						return;
					}
					else
					{
						int docID = -1;
						// find the document link
						docID = Int32.Parse(System.IO.Path.GetFileNameWithoutExtension(newUrl));

						DocumentBase doc = DocumentController.GetDocument(docID);

						e.cancel = true;
						OnContentSelected(new ContentSelectedEventArgs(doc, anchor));

						return;
					}
				}
				else
				{
					// Without an anchor, the rebuilt name falls through to the _externalLoad check
					// below. Setting _externalLoad to false above ensures that branch is taken.
					newUrl = System.IO.Path.GetFileNameWithoutExtension(newUrl) + Settings.DORVIZAFileExtension;
				}

			}

			// A link-started navigation is always cancelled. A numeric file name raises
			// ContentSelected, a name matching a SpecialPage member raises SpecialPageSelected,
			// and anything else is logged and reported as not found.
			if (!_externalLoad)
			{
				DocumentBase doc = null;
				try
				{
					int docID = Int32.Parse(System.IO.Path.GetFileNameWithoutExtension(newUrl));
					doc = DocumentController.GetDocument(docID);
				}
				catch (Exception) { }

				if (doc != null)
				{
					e.cancel = true;
					OnContentSelected(new ContentSelectedEventArgs(doc));
				}
				else
				{
					if (Enum.IsDefined(typeof(SpecialPage), System.IO.Path.GetFileNameWithoutExtension(newUrl)))
					{
						SpecialPage page = (SpecialPage)Enum.Parse(typeof(SpecialPage), System.IO.Path.GetFileNameWithoutExtension(newUrl), true);
						OnSpecialPageSelected(new SpecialPageSelectedEventArgs(page));
					}
					else
					{
						EventLog.WriteEntry("Open in tab", string.Format("Location 2 - document exists - special page - {0}", newUrl));
						MessageBox.Show("The page that you have selected could not be found. It may have been deleted.", "DORVIZA", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
				e.cancel = true;
				return;
			}

			string newFileName = urlLoading;
			// need to check for file existance
			newFileName = unescapeAnchor(newFileName);
			if (newFileName.IndexOf("mhtml:file://") != -1)
			{
				newFileName = newFileName.Substring(13);
			}

			// A missing file cancels the navigation and is logged; about:blank is the only
			// non-file URL let through.
			if (System.IO.File.Exists(newFileName) == false && newFileName.ToLower() != "about:blank")
			{
				e.cancel = true;
				EventLog.WriteEntry("Open in tab", string.Format("Location 3 - cannot find file - {0}", newFileName));
				MessageBox.Show("The page that you have selected could not be found. It may have been deleted.", "DORVIZA", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void doNewTabEvent(string docid, bool openInForeground)
		{
			OnOpenInNewTabSelected(new OpenNewTabEventArgs(Int32.Parse(docid), openInForeground));
		}

		private bool element_HTMLAnchorEvents2_Event_onclick(IHTMLEventObj pEvtObj)
		{
			return true;
		}

		#region IOleClientSite Members

		/// <summary>
		/// These client site methods do nothing; the site exists so the browser can reach the
		/// IDocHostUIHandler methods below.
		/// </summary>
		public void SaveObject()
		{
		}

		public void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk)
		{
		}

		public void GetContainer(object ppContainer)
		{
		}

		public void ShowObject()
		{
		}

		public void OnShowWindow(bool fShow)
		{
		}

		public void RequestNewObjectLayout()
		{
		}

		#endregion

		#region IDocHostUIHandler

		public void EnableModeless(int fEnable)
		{
		}

		public void GetOptionKeyPath(ref string pOLESTRchKey, int dw)
		{
		}

		public void TranslateAccelerator(ref MsHtmlCustomization.MSG lpMsg,
			ref MsHtmlCustomization.UUID pguidCmdGroup, int nCmdID)
		{
			// Results are reported by throwing COMException: HRESULT 0 (S_OK) tells MSHTML the key
			// was handled and suppresses it, while 1 (S_FALSE) lets MSHTML process it.
			bool fwCommand = true;
			// Handle only WM_KEYDOWN messages...
			if (lpMsg.message != 0x0100)
			{
				fwCommand = false;
			}

			// Live key states decide the result, not lpMsg alone: Ctrl or F5 enables the filtering
			// below, and any held arrow key cancels it.
			bool bCTRL = GetAsyncKeyState(17) < 0;
			bool bF5 = GetAsyncKeyState(116) < 0;
			bool arrowKeys = GetAsyncKeyState(37) < 0 ||
				GetAsyncKeyState(38) < 0 ||
				GetAsyncKeyState(39) < 0 ||
				GetAsyncKeyState(40) < 0;

			// Only with Ctrl or F5 held can a key be suppressed. F, N and P are blocked; A, B, I,
			// U, Y and Z pass through; other keys keep the value from the message check.
			if (bCTRL || bF5)
			{
				// Keeps only the low byte of wParam and writes it back to the message by
				// reference. Example: Ctrl+F arrives as 0x46, which is Keys.F.
				lpMsg.wParam = lpMsg.wParam & 0xff;
				switch ((Keys)(lpMsg.wParam))
				{
					case Keys.F:
					case Keys.N:
					case Keys.P:
						fwCommand = true;
						break;

					case Keys.A:
					case Keys.B:
					case Keys.I:
					case Keys.U:
					case Keys.Y:
					case Keys.Z:
						fwCommand = false;
						break;
				}

				if (arrowKeys)
				{
					fwCommand = false;
				}
			}
			else
			{
				fwCommand = false;
			}

			// handle ctrl + C - copy
			switch (nCmdID)
			{
				// The copy command always goes through TextCopy and is reported handled, so
				// copying from a locked document does nothing.
				case ACCELERATOR_KEY_CODE_COPY:
					TextCopy();
					fwCommand = true;
					break;
			}
			if (!fwCommand)
			{
				throw new COMException("", 1);
			}
			else
			{
				throw new COMException("", 0);
			}
		}


		public MsHtmlCustomization.IDataObject FilterDataObject(MsHtmlCustomization.IDataObject pDO)
		{
			return null;
		}

		public void OnFrameWindowActivate(int fActivate)
		{
		}

		public void UpdateUI()
		{
		}

		public void ShowContextMenu(MsHtmlCustomization.ContextMenuTarget dwContext, ref MsHtmlCustomization.POINT ppt, MsHtmlCustomization.IOleCommandTarget pCommandTarget, object HTMLTagElement)
		{
			// The point MSHTML supplies is converted from screen to client coordinates, and S_OK
			// suppresses the browser's own menu. Before any LoadContent call, S_FALSE lets the
			// browser's own menu appear.
			if (this._contextMenu != null)
			{
				System.Drawing.Point p = new System.Drawing.Point(ppt.x, ppt.y);
				p = this.PointToClient(p);
				_contextMenu.Show(this, p);

				throw new COMException("", 0);
			}
			throw new COMException("", 1);
		}

		public void TranslateUrl(int dwTranslate, string pchURLIn, out string ppchURLOut)
		{
			ppchURLOut = null;
		}

		public void ShowUI(int dwID, object pActiveObject, MsHtmlCustomization.IOleCommandTarget pCommandTarget, object pFrame, object pDoc)
		{
		}

		public object GetExternal()
		{
			return null;
		}

		public void ResizeBorder(ref MsHtmlCustomization.RECT prcBorder, int pUIWindow, int fRameWindow)
		{
		}

		public MsHtmlCustomization.IDropTarget GetDropTarget(MsHtmlCustomization.IDropTarget pDropTarget)
		{
			return null;
		}

		public void GetHostInfo(ref MsHtmlCustomization.DOCHOSTUIINFO pInfo)
		{
			// Adds the no-3D-border flag while keeping any flags MSHTML has already set.
			pInfo.dwFlags = pInfo.dwFlags | MsHtmlCustomization.DOCHOSTUIFLAG.DOCHOSTUIFLAG_NO3DBORDER;
		}

		public void HideUI()
		{
		}

		public void OnDocWindowActivate(int fActivate)
		{
		}

		#endregion

		private void ContentViewer_MouseDown(object sender,
			System.Windows.Forms.MouseEventArgs e)
		{
			MessageBox.Show("Click!!");

		}
	}
}
