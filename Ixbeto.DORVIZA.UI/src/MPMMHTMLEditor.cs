using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

using Microsoft.Win32;
using SHDocVw;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.UI.HTMLEditor;
using Ixbeto.DORVIZA.UI;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// User interface to allow editing of a resource's content as HTML
	/// </summary>
	public class MPMMHTMLEditor : System.Windows.Forms.UserControl
	{
		private Ixbeto.DORVIZA.UI.HTMLEditor.HtmlEditorControl htmlEd;
		private Document _srcDoc;
		private bool _newPage = true;
		private System.Windows.Forms.OpenFileDialog fdHtml;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor/Initialization code

		public MPMMHTMLEditor() {
			// This call is required by the Windows.Forms Designer.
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
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.htmlEd = new Ixbeto.DORVIZA.UI.HTMLEditor.HtmlEditorControl();
			this.fdHtml = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// htmlEd
			// 
			this.htmlEd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlEd.EnableVisualStyles = true;
			this.htmlEd.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.htmlEd.InnerText = null;
			this.htmlEd.IsLockedDown = true;
			this.htmlEd.Location = new System.Drawing.Point(0, 0);
			this.htmlEd.Name = "htmlEd";
			this.htmlEd.Size = new System.Drawing.Size(560, 368);
			this.htmlEd.TabIndex = 0;
			this.htmlEd.ToolbarDock = System.Windows.Forms.DockStyle.Top;
			this.htmlEd.InsertImage += new Ixbeto.DORVIZA.UI.HTMLEditor.InsertImageEventHandler(this.htmlEd_InsertImage);
			this.htmlEd.InsertPageLink += new Ixbeto.DORVIZA.UI.HTMLEditor.InsertPageLinkEventHandler(this.htmlEd_InsertPageLink);
			this.htmlEd.HtmlException += new Ixbeto.DORVIZA.UI.HTMLEditor.HtmlExceptionEventHandler(this.htmlEd_HtmlException);
			// 
			// MPMMHTMLEditor
			// 
			this.Controls.Add(this.htmlEd);
			this.Name = "MPMMHTMLEditor";
			this.Size = new System.Drawing.Size(560, 368);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Visible/Hidden
		/// <summary>
		/// Hides the HTML editor and sends it behind all other controls
		/// </summary>
		public void Hide() {
			base.Visible = false;
			base.SendToBack();
		}

		/// <summary>
		/// Ensures the HTML editor is both visible and brought to front
		/// </summary>
		public void Show() {
			// Need to disable print and page setup toolbar
			Ixbeto.DORVIZA.UI.MenuControllerEx.TogglePrintAndPageSetup(false);

			base.Visible = true;
			base.BringToFront();
		}
		#endregion

		public string BodyHtml {
			get { 
				return htmlEd.BodyHtml;
			}
		}
		public string InnerHtml {
			get { 
				return htmlEd.InnerHtml;
			}
		}
		public string InnerText {
			get {return htmlEd.InnerText;}
		}

		/// <summary>
		/// Populates the HTML editor window with the supplied document. If a brand new page
		/// is to be created, set the <strong>newPage</strong> parameter to <em>true</em> and
		/// pass the new, unsaved document: inserting an image or a link reads its methodology.
		/// </summary>
		/// <param name="doc">The document who's content is to be edited</param>
		/// <param name="newPage">A boolean value, TRUE if a new page is being created</param>
		public void LoadContent(Document doc, bool newPage) { 
			// When newPage is false, doc must be non-null; its MethodologyID, Content and Name are
			// read without a check.
			_srcDoc = doc;
			_newPage = newPage;

			// If not a new page
			if (!_newPage) {
				MethodologyController.GetMethodology(_srcDoc.MethodologyID, true);
				// load content from the document
				string html = "";
				// Null content is shown as an empty page; stored bytes are decoded as UTF-8.
				if (doc.Content != null) {
					html = System.Text.Encoding.UTF8.GetString(doc.Content);
				}
				bool isUploaded = false;
				// Clears the editor and scrolls to the top first so content from the previous page
				// does not remain visible or keep its scroll position.
				htmlEd.InnerHtml = "";
				htmlEd.scrollToTop();

				// Process the stored HTML to prevent the editor "losing" linked and embedded items.
				htmlEd.InnerHtml = DocumentController.MakeHtmlEditorSafe("", html, false, out isUploaded);
				this.setStylesheet();

				// Pages the user may not edit are loaded read-only.
				htmlEd.IsLockedDown = !_srcDoc.IsUserEditable;
				this.Text = "Edit Page - " + _srcDoc.Name;
			}
			// A new page will just show a blank canvas!
			else {
				// A new page skips the stylesheet, and is the user's to edit.
				htmlEd.InnerHtml = "";
				htmlEd.IsLockedDown = false;
			}
		}

		private void setStylesheet() {
			htmlEd.LinkStyleSheet(Settings.EditDefaultStylesheet);
		}

		#region Image Support
		/// <summary>
		/// _srcDoc must be set even for a new page, because its MethodologyID and DocumentType are
		/// read; only the document passed to the dialog is null.
		/// </summary>
		private void htmlEd_InsertImage(object sender, InsertImageEventArgs e) {
			Methodology m = MethodologyController.GetMethodology(_srcDoc.MethodologyID, true);
			DocumentBase docTemp = _srcDoc;
			if (_newPage) docTemp = null;
			EditImageLink img = new EditImageLink(docTemp, m, _srcDoc.DocumentType, e.ImagePath, e.AltText, e.ImageAlign, e.ImageWidth, e.ImageHeight, e.IsUpdate);
			DialogResult result = img.ShowDialog(this);
			if (result == DialogResult.OK) {
				// IsUpdate is passed back unchanged so the editor replaces the existing image
				// instead of inserting another.
				htmlEd.SetImage(img.SelectedImageRef, img.SelectedAltText, img.SelectedImageAlignOption, img.SelectedWidth, img.SelectedHeight, e.IsUpdate);
			}
		}
		#endregion

		#region Hyperlink Support
		private void htmlEd_InsertPageLink(object sender, PageLinkEventArgs e) {
			Methodology m = MethodologyController.GetMethodology(_srcDoc.MethodologyID, true);
			EditPageLink epl = new EditPageLink(_srcDoc, m, _srcDoc.DocumentType, e.SelectedText, e.Url, e.IsImageElement);
			DialogResult result = epl.ShowDialog(this);
			if (result == DialogResult.OK) {
				// Passing null text and URL asks the editor to remove the existing link.
				if (epl.RemoveLink) {
					htmlEd.SetPageLink(null, null);
				}
				else {
					htmlEd.SetPageLink(epl.DisplayText, epl.SelectedUrl);
				}
			}
		}
		#endregion

		#region Document Exception Handling
		private void htmlEd_HtmlException(object sender, HtmlExceptionEventArgs e) {
			MessageBox.Show(this, e.ExceptionObject.Message, "Editing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion
		#region HTML import
		public void Import() {
			// Get the user-defined UserHtmlBrowsePath
			string startPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// Falls back to the user's Personal folder when the saved browse path is missing or no
			// longer exists.
			if (Directory.Exists(Settings.UserHtmlBrowsePath)) {
				startPath = Settings.UserHtmlBrowsePath;
			}

			fdHtml.InitialDirectory = startPath;
			// The file chosen here is processed as text when its extension is .txt and as HTML
			// otherwise.
			fdHtml.Filter = "HTML files (*.html, *.htm)|*.html;*htm|Text files (*.txt)|*.txt";
			
			if (fdHtml.ShowDialog() == DialogResult.OK) {
				this.ProcessHTMLFile(fdHtml.FileName);
			}
		}

		public void ProcessHTMLFile(string fileName) {
			// Unlocks the editor before loading so imported content can be edited even if the
			// previous page was read-only.
			htmlEd.IsLockedDown = false;
			string processedFile = "";
			try {
				processedFile = parseHtmlFile(fileName, -1);
			}
			catch (System.IO.IOException) {
				string msg = "An error occurred processing your HTML file. Please check that it is not open in any other applications.";
				MessageBox.Show(this, msg, "HTML File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// An empty result means an error was already shown to the user, so the editor and the
			// saved browse path are left unchanged.
			if (processedFile != string.Empty) {
				htmlEd.LoadFromFile(processedFile);
				this.setStylesheet();

				// Remembers the folder so the next import dialog opens there.
				Settings.UserHtmlBrowsePath = Path.GetDirectoryName(fileName);
			}
		}

		/// <summary>
		/// Returns the fully-qualified path to the processed HTML file.
		/// </summary>
		private string parseHtmlFile(string path, int docID) {

			// Load the file
			FileStream fs = File.OpenRead(path);
			// The second argument lets a byte-order mark choose the encoding; without one the
			// reader defaults to UTF-8. Disposing the reader also closes fs.
			using (var reader = new StreamReader(fs, true)) {
				string html = reader.ReadToEnd();
				if (Path.GetExtension(path).ToLower() == ".txt") {
					// Plain text keeps its line breaks by turning each Environment.NewLine into a
					// br tag; a file with bare LF line endings is left unchanged.
					html = html.Replace(Environment.NewLine, "<br>");
				}
				// Load the HTML into a memory stream
				MemoryStream ms = null;
				StreamWriter sw = null;
				try {
					ms = new MemoryStream();
					sw = new StreamWriter(ms);
					sw.WriteLine(html);
					sw.Close();
				}
				catch {
					ms = null;
					sw = null;
					string message = "An error occurred processing the chosen HTML file. Please check that it contains valid HTML.";
					MessageBox.Show(this, message, "Invalid file", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return string.Empty;
				}

				string folderPath = Path.GetDirectoryName(path);
				bool isUploaded = false;
				// Relative links and images are resolved against the folder of the source file.
				html = DocumentController.MakeHtmlEditorSafe(folderPath, html, true, out isUploaded);
				if (isUploaded) {
					// There is a moderate possibility that the user may be unaware that a copy of the file will NOT be made.
					string message = string.Format("The chosen HTML file contained images that are linked directly to online resources.{0}{0}Some images may not display as expected if this page is viewed on a computer that is not connected{0}to the internet, and they will not be made available for embedding in other pages.", Environment.NewLine);
					MessageBox.Show(this, message, "External Images Found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// The temporary file is written to the parent of UserHtmlResourcesPath. A new GUID
				// in each name keeps successive imports from overwriting each other.
				DirectoryInfo di = new DirectoryInfo(Settings.UserHtmlResourcesPath);
				di = di.Parent;
				string name = di.FullName;
				name = Path.Combine(name, "createHtmlFile" + Guid.NewGuid().ToString() + Settings.DORVIZAFileExtension);
				StreamWriter writer = File.CreateText(name);
				writer.Write(html);
				writer.Close();
				writer = null;

				return name;
			}
		}

		#endregion
	}
}
