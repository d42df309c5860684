/*
 * The main window builds a docked layout whose panel sizes come from Settings, then routes the
 * clicks of the button bar, the menu, the tree, the page view and the related pages to handlers in
 * this class. The controllers only receive the controls in Load, so they are not used before the
 * window loads. Most handlers end in showPage, which loads a page through the controllers and
 * keeps a Back/Forward list of document IDs in _history and _historyPosition. Closing writes the
 * window bounds and panel sizes back to Settings and then runs each controller's close-down tasks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elrora.Licensing;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI;
using Qios.DevSuite.Components;

namespace DORVIZA
{
	/// <summary>
	/// The main window: the methodology tree, the page tabs, the page view with its summary and
	/// related pages, the menu and the button bar. Every screen of the program opens from here.
	/// </summary>
	[LicenseProvider(typeof(ExtendedLicenseProvider))]
	public class MainLayoutPro : Form
	{
		/// <summary>
		/// Replaced when a registration succeeds in the settings dialog, so later trial checks for
		/// export and for the page view use the new licence.
		/// </summary>
		private ExtendedLicense _license;
		private DORVIZAMainMenuEx _menu = new DORVIZAMainMenuEx();
		private DORVIZAButtonBar _buttonBar = new DORVIZAButtonBar();
		private PictureBox _banner = new PictureBox();
		private ContentTree _tree = new ContentTree();
		private SectionTabs _tabs = new SectionTabs();
		private ContentManagerEx _content = new ContentManagerEx();
		private Panel _infoColumn = new Panel();
		private PageInfoEmbossedPanel _pageInfo = new PageInfoEmbossedPanel();
		private RelatedContentEmbossedPanel _related = new RelatedContentEmbossedPanel();
		/// <summary>
		/// Document IDs in the order they were visited; _historyPosition indexes the one shown, and
		/// is -1 while the list is empty, so it always stays between -1 and Count - 1.
		/// </summary>
		private ArrayList _history = new ArrayList();
		private int _historyPosition = -1;

		public MainLayoutPro(ExtendedLicense license)
		{
			_license = license;
			Text = Application.ProductName;
			// Only a starting size: Load replaces the bounds when a saved width and height are
			// both above zero.
			Size = new Size(1000, 700);
			Menu = _menu;
			_banner.Dock = DockStyle.Top;
			_banner.Height = 60;
			_banner.SizeMode = PictureBoxSizeMode.StretchImage;
			_buttonBar.Dock = DockStyle.Top;
			_tree.Dock = DockStyle.Left;
			// A saved width of zero or less means nothing usable was stored, so the default is
			// used; the same holds for the info column's width and the summary's height.
			_tree.Width = Settings.MethodologyManagerPanelWidth > 0 ? Settings.MethodologyManagerPanelWidth : 220;
			_tabs.Dock = DockStyle.Top;
			_content.Dock = DockStyle.Fill;
			_infoColumn.Dock = DockStyle.Right;
			_infoColumn.Width = Settings.PageInfoPanelWidth > 0 ? Settings.PageInfoPanelWidth : 200;
			_pageInfo.Dock = DockStyle.Top;
			_pageInfo.Height = Settings.PageInfoPanelHeight > 0 ? Settings.PageInfoPanelHeight : 288;
			_related.Dock = DockStyle.Fill;
			// WinForms docks the last added control first, so the Top summary is added after the
			// Fill list to claim its height before the related pages fill the rest. In the window,
			// likewise, the banner is added last and sits at the very top, with the button bar
			// under it, then the tree and info column on the sides, the tabs, and the content
			// filling what remains.
			_infoColumn.Controls.Add(_related);
			_infoColumn.Controls.Add(_pageInfo);
			Controls.Add(_content);
			Controls.Add(_tabs);
			Controls.Add(newSplitter(DockStyle.Right));
			Controls.Add(_infoColumn);
			Controls.Add(newSplitter(DockStyle.Left));
			Controls.Add(_tree);
			Controls.Add(_buttonBar);
			Controls.Add(_banner);
			// Events are wired here, but the controllers they rely on are only initialised in
			// Load.
			wireEvents();
			Load += new EventHandler(MainLayoutPro_Load);
			Closing += new CancelEventHandler(MainLayoutPro_Closing);
		}

		private static Splitter newSplitter(DockStyle dock)
		{
			Splitter splitter = new Splitter();
			splitter.Dock = dock;
			return splitter;
		}

		private void wireEvents()
		{
			// Some targets are shared: Print on the bar and on the menu both go to print_Click,
			// and the Settings menu item uses the button bar's handler.
			_buttonBar.Print += new EventHandler(print_Click);
			_buttonBar.Export += new EventHandler(buttonBar_Export);
			_buttonBar.Import += new EventHandler(buttonBar_Import);
			_buttonBar.Edit += new EventHandler(buttonBar_Edit);
			_buttonBar.Create += new EventHandler(buttonBar_Create);
			_buttonBar.Home += new EventHandler(buttonBar_Home);
			_buttonBar.Settings += new EventHandler(buttonBar_Settings);
			_buttonBar.Back += new EventHandler(buttonBar_Back);
			_buttonBar.Forward += new EventHandler(buttonBar_Forward);
			_buttonBar.Previous += new EventHandler(buttonBar_Previous);
			_buttonBar.Next += new EventHandler(buttonBar_Next);
			_menu.MPMMMPrintMenuItem.Click += new EventHandler(print_Click);
			_menu.DORVIZAPageSetupMenuItem.Click += new EventHandler(pageSetup_Click);
			_menu.ExportMenuItem.Click += new EventHandler(exportToWeb_Click);
			_menu.ImportMenuItem.Click += new EventHandler(importData_Click);
			_menu.UpdateContentMenuItem.Click += new EventHandler(updateContent_Click);
			_menu.CopyMenuItem.Click += new EventHandler(copy_Click);
			_menu.DORVIZAPasteMenuItem.Click += new EventHandler(paste_Click);
			_menu.SaveAsMenuItem.Click += new EventHandler(saveAs_Click);
			_menu.AddToFavouritesMenuItem.Click += new EventHandler(addToFavourites_Click);
			_menu.OrganizeFavouritesMenuItem.Click += new EventHandler(organizeFavourites_Click);
			_menu.ManageMethodologiesMenuItem.Click += new EventHandler(manageMethodologies_Click);
			_menu.MethodologyIndexMenuItem.Click += new EventHandler(methodologyIndex_Click);
			_menu.SettingsMenuItem.Click += new EventHandler(buttonBar_Settings);
			_menu.DORVIZAIntroductionPageMenuItem.Click += new EventHandler(introduction_Click);
			_menu.AboutMenuItem.Click += new EventHandler(about_Click);
			// The tree, links inside the page view and the related pages all raise ContentSelected
			// into page_Selected, so each of them adds to the Back history.
			_tree.ContentSelected += new ContentSelectedEventHandler(page_Selected);
			_content.ContentSelected += new ContentSelectedEventHandler(page_Selected);
			_content.DocumentChanged += new DocumentChangedEventHandler(content_DocumentChanged);
			_related.ContentSelected += new ContentSelectedEventHandler(page_Selected);
			_related.Close += new EventHandler(related_Close);
			_pageInfo.Close += new EventHandler(pageInfo_Close);
			_tabs.TabSelected += new TabSelectedEventHandler(tabs_TabSelected);
		}

		private void MainLayoutPro_Load(object sender, EventArgs e)
		{
			if (Settings.AppWidth > 0 && Settings.AppHeight > 0)
				Bounds = new Rectangle(Settings.AppX, Settings.AppY, Settings.AppWidth, Settings.AppHeight);
			// Standard and both educational editions reduce the button bar; any other edition,
			// such as the Enterprise edition set in App, keeps the full bar.
			if (Settings.ProductEdition == ProductEdition.Standard)
				_buttonBar.StandardSetup();
			else if (Settings.ProductEdition == ProductEdition.Education || Settings.ProductEdition == ProductEdition.Educational)
				_buttonBar.EducationalSetup();
			_content.IsTrial = _license.IsTrial;
			string banner = Path.Combine(Settings.DORVIZATempFilePath, "DORVIZABanner.jpg");
			// The banner image is read from the temp folder only when branding is applied and the
			// file is there; otherwise the banner stays empty.
			if (Settings.IsBrandingApplied && File.Exists(banner))
				_banner.Image = Image.FromFile(banner);
			showPanels();
			// The controllers keep these controls from now on. MenuControllerEx is given
			// menuPage_Activated, so its menu entries that carry a document ID open that page
			// here.
			ContentController.Init(_content, _pageInfo, _related);
			MenuControllerEx.Init(this, new QMenuEventHandler(menuPage_Activated), _menu);
			// Hidden when the default methodology has no Introduction.htm; introduction_Click
			// looks up the same page, so the item only shows when it can work.
			if (DocumentController.GetDocumentByMethodology("Introduction.htm", Settings.DefaultMethodologyID, true) == null)
				MenuControllerEx.HideIntroductionMenuItem();
			ContentTreeController.Init(_tree);
			SectionTabsController.Init(_tabs);
		}

		// The banner, page summary and related pages show as Settings say.
		private void showPanels()
		{
			_banner.Visible = Settings.IsBannerVisible;
			_pageInfo.Visible = Settings.IsPageSummaryVisible;
			_related.Visible = Settings.IsRelatedDocsVisible;
			_infoColumn.Visible = Settings.IsPageSummaryVisible || Settings.IsRelatedDocsVisible;
		}

		private void MainLayoutPro_Closing(object sender, CancelEventArgs e)
		{
			// Changes to the shown page are checked first, before the window state is stored and
			// the controllers shut down.
			ContentController.CheckCurrentDocumentForChanges();
			// Bounds are stored only for a normal window, so a maximized or minimized window
			// leaves the last normal bounds in Settings.
			if (WindowState == FormWindowState.Normal)
			{
				Settings.AppX = Left;
				Settings.AppY = Top;
				Settings.AppWidth = Width;
				Settings.AppHeight = Height;
			}
			Settings.MethodologyManagerPanelWidth = _tree.Width;
			Settings.PageInfoPanelWidth = _infoColumn.Width;
			Settings.PageInfoPanelHeight = _pageInfo.Height;
			MenuControllerEx.DoCloseDownTasks();
			SectionTabsController.DoCloseDownTasks();
			ContentController.DoCloseDownTasks();
		}

		#region Showing pages

		// A blank tab shows no page.
		private Document currentDocument()
		{
			// Every handler that acts on the current page treats null as "nothing to do".
			return _tabs.IsBlankTabDisplayed ? null : ContentController.CurrentDocument();
		}

		/// <summary>
		/// Shows a page in the current tab, with its summary and related pages, and notes it in
		/// Recent Pages and in the Back history unless it was reached through that history.
		/// </summary>
		private void showPage(int docID, bool addToHistory)
		{
			// An ID with no page behind it is ignored: nothing loads, the history is unchanged and
			// the Back/Forward buttons keep their state.
			if (!DocumentController.DocumentExists(docID, true))
				return;
			Document doc = DocumentController.GetDocument(docID);
			ContentController.LoadContent(doc);
			ContentController.UpdatePageInfo(doc);
			ContentTreeController.ExpandToDocument(doc);
			Methodology m = MethodologyController.GetMethodology(doc.MethodologyID, true);
			// The page's Recent Pages entry is removed and then made again with the page's and
			// methodology's current names.
			MenuControllerEx.RemoveDocumentFromRecentPages(doc.ID);
			MenuControllerEx.CreateRecentPagesMenuItem(doc.ID, doc.MethodologyID, doc.Name, m.Name);
			if (addToHistory)
			{
				// Entries after the current position are dropped, as in a browser. With history
				// [5, 8, 12] and position 0 after two Backs, showing page 20 removes two entries
				// from index 1, leaving [5, 20] with position 1.
				_history.RemoveRange(_historyPosition + 1, _history.Count - _historyPosition - 1);
				_history.Add(doc.ID);
				_historyPosition = _history.Count - 1;
			}
			// Back is enabled only when an earlier entry exists, Forward only when a later one
			// does.
			_buttonBar.BackEnabled = _historyPosition > 0;
			_buttonBar.ForwardEnabled = _historyPosition < _history.Count - 1;
		}

		private void page_Selected(ContentSelectedEventArgs e)
		{
			if (e.Content != null)
				showPage(e.Content.ID, true);
		}

		private void tabs_TabSelected(TabSelectedEventArgs e)
		{
			// A tab whose page no longer exists shows a blank page.
			if (DocumentController.DocumentExists(e.DocumentID, true))
				showPage(e.DocumentID, true);
			else
				_content.LoadBlankContent();
		}

		private void menuPage_Activated(object sender, QMenuEventArgs e)
		{
			DORVIZAMenuItemEx item = e.MenuItem as DORVIZAMenuItemEx;
			if (item != null)
				showPage(item.DocumentID, true);
		}

		private void content_DocumentChanged(DocumentChangedEventArgs e)
		{
			ContentController.UpdatePageInfo(e.Document);
			SectionTabsController.RenameTab(e.Document.ID, e.Document.Name);
		}

		private void buttonBar_Back(object sender, EventArgs e)
		{
			// The position moves before the page is shown, and false is passed so that moving
			// through the history does not change it.
			if (_historyPosition > 0)
				showPage((int)_history[--_historyPosition], false);
		}

		private void buttonBar_Forward(object sender, EventArgs e)
		{
			if (_historyPosition < _history.Count - 1)
				showPage((int)_history[++_historyPosition], false);
		}

		private void buttonBar_Previous(object sender, EventArgs e)
		{
			showNeighbour(-1);
		}

		private void buttonBar_Next(object sender, EventArgs e)
		{
			showNeighbour(1);
		}

		// Steps through the pages in the order the tree lists them.
		private void showNeighbour(int step)
		{
			// The list is rebuilt from the tree on each press, so it follows the tree as it is
			// now.
			ArrayList pages = new ArrayList();
			listPages(ContentTreeController.GetNodes(), pages);
			Document doc = currentDocument();
			// When the current page is not in the tree, or a blank tab is shown, the index is -1
			// and nothing happens; at either end of the list the step is also ignored.
			int index = doc == null ? -1 : pages.IndexOf(doc.ID);
			if (index >= 0 && index + step >= 0 && index + step < pages.Count)
				showPage((int)pages[index + step], true);
		}

		/// <summary>
		/// Walks depth first, each page before its sub pages. A tree A(B, C), D gives [A, B, C, D],
		/// so Next from C shows D and Next from D does nothing.
		/// </summary>
		private static void listPages(IEnumerable nodes, ArrayList pages)
		{
			foreach (ContentNode node in nodes)
			{
				pages.Add(node.NodeContent.ID);
				listPages(node.Nodes, pages);
			}
		}

		private void buttonBar_Home(object sender, EventArgs e)
		{
			showPage(Settings.HomeDocumentID, true);
		}

		private void introduction_Click(object sender, EventArgs e)
		{
			DocumentBase intro = DocumentController.GetDocumentByMethodology("Introduction.htm", Settings.DefaultMethodologyID, true);
			if (intro != null)
				showPage(intro.ID, true);
		}

		#endregion

		#region Pages

		private void print_Click(object sender, EventArgs e)
		{
			_content.DoPrintContent();
		}

		private void pageSetup_Click(object sender, EventArgs e)
		{
			_content.DoPageSetup();
		}

		private void buttonBar_Edit(object sender, EventArgs e)
		{
			if (currentDocument() != null)
				ContentController.DoEdit(currentDocument().ID);
		}

		/// <summary>
		/// Creates a page beside the current one, from an HTML or Office file when one is given.
		/// </summary>
		private void createPage(string htmlFile, string templateFile)
		{
			// The new page is placed relative to the current one, so with no current page nothing
			// is created.
			Document doc = currentDocument();
			if (doc == null)
				return;
			EditPage edit = new EditPage(doc, true);
			edit.HTMLFileName = htmlFile;
			edit.TemplateFileName = templateFile;
			if (edit.ShowDialog(this) == DialogResult.OK)
			{
				// The tree is refreshed before showPage so that ExpandToDocument can find the new
				// page's node.
				ContentTreeController.RefreshContentTree();
				showPage(edit.EditedDocument.ID, true);
			}
		}

		private void buttonBar_Create(object sender, EventArgs e)
		{
			createPage("", "");
		}

		private void buttonBar_Import(object sender, EventArgs e)
		{
			OpenFileDialog open = new OpenFileDialog();
			open.Filter = "HTML files (*.html, *.htm)|*.html;*.htm|Text files (*.txt)|*.txt|" + Utilities.OfficeDocumentsForOpenDialog();
			if (open.ShowDialog(this) != DialogResult.OK)
				return;
			// .htm, .html and .txt files are passed as the HTML file and every other choice as the
			// template file; for example "Plan.DOCX" lowers to ".docx" and becomes the template.
			string ext = Path.GetExtension(open.FileName).ToLower();
			bool isHtml = ext == ".htm" || ext == ".html" || ext == ".txt";
			createPage(isHtml ? open.FileName : "", isHtml ? "" : open.FileName);
		}

		/// <summary>
		/// Saves the current page's template, or the page itself, to a file.
		/// </summary>
		private void buttonBar_Export(object sender, EventArgs e)
		{
			Document doc = currentDocument();
			if (doc == null)
				return;
			// Utilities.IsExportValid decides with the trial flag; a refused export shows the
			// BuyNow message for exceeding the export limit.
			if (!Utilities.IsExportValid(doc, _license.IsTrial))
			{
				new BuyNow(DORVIZAAction.EXCEED_EXPORT).ShowDialog(this);
				return;
			}
			SaveFileDialog save = new SaveFileDialog();
			// A page without export content is saved as HTML: a page named "Plan" is offered as
			// "Plan.htm" with the HTML filter.
			string ext = doc.HasExportContent ? doc.ExportedFileExt : "htm";
			save.Filter = doc.HasExportContent ? doc.Filter : "HTML files (*.htm)|*.htm";
			save.FileName = doc.Name + "." + ext;
			// The remembered folder is used only while it still exists, and it is updated only
			// after a successful export.
			if (Directory.Exists(Settings.UserFileExportPath))
				save.InitialDirectory = Settings.UserFileExportPath;
			if (save.ShowDialog(this) == DialogResult.OK)
			{
				DocumentController.ExportDocument(doc, save.FileName);
				Settings.UserFileExportPath = Path.GetDirectoryName(save.FileName);
			}
		}

		private void copy_Click(object sender, EventArgs e)
		{
			if (currentDocument() != null)
				MenuControllerEx.SetCopiedDocumentID(currentDocument().ID);
		}

		/// <summary>
		/// Pastes the copied page, with its sub pages, under the current page.
		/// </summary>
		private void paste_Click(object sender, EventArgs e)
		{
			Document target = currentDocument();
			int copiedID = MenuControllerEx.GetCopiedDocumentID();
			// Needs a page to paste under and a copied page that still exists; the copied ID is
			// the one copy_Click stored through MenuControllerEx.
			if (target == null || !DocumentController.DocumentExists(copiedID, true))
				return;
			ShowProgress progress = new ShowProgress();
			progress.DoCopyDocument(new DocumentBase(copiedID), target, true, true, -1);
			// When the copy yields no document the tree and page stay as they were.
			if (progress.Document != null)
			{
				ContentTreeController.RefreshContentTree();
				showPage(progress.Document.ID, true);
			}
		}

		private void saveAs_Click(object sender, EventArgs e)
		{
			Document doc = currentDocument();
			if (doc == null)
				return;
			SaveAsDialogue saveAs = new SaveAsDialogue(doc.DocumentType);
			if (saveAs.ShowDialog(this) == DialogResult.OK)
			{
				// The new name is trimmed before the copy is made.
				Document copy = DocumentController.CopyDocument(doc, saveAs.NewDocumentName.Trim(), saveAs.MethodologyID,
					saveAs.DocumentType, saveAs.CopyChildren, true);
				ContentTreeController.RefreshContentTree();
				showPage(copy.ID, true);
			}
		}

		private void addToFavourites_Click(object sender, EventArgs e)
		{
			if (currentDocument() == null)
				return;
			MenuControllerEx.CreateFavouritesMenuItem(currentDocument().ID);
			// Once the user ticks the option to ignore it, this confirmation is not shown again.
			if (!Settings.IgnoreAddToFavouritesSuccessful)
			{
				OptionalWarning done = new OptionalWarning(currentDocument().Name + " has been added to your Favourites.");
				done.Title = "Favourites";
				done.ShowCancel = false;
				done.ShowDialog(this);
				Settings.IgnoreAddToFavouritesSuccessful = done.IgnoreInFuture;
			}
		}

		private void organizeFavourites_Click(object sender, EventArgs e)
		{
			new frmOrganizeFavourites().ShowDialog(this);
		}

		#endregion

		#region Methodologies

		/// <summary>
		/// Opens Manage Methodologies; afterwards the tree is reloaded, and menu entries for
		/// methodologies that were deleted go.
		/// </summary>
		private void manageMethodologies_Click(object sender, EventArgs e)
		{
			Document doc = currentDocument();
			// Listed before the dialog so that methodologies deleted in it can be found
			// afterwards.
			MethodologyCollection before = MethodologyController.ListAll(true);
			MethChooser chooser = new MethChooser(doc == null ? null : MethodologyController.GetMethodology(doc.MethodologyID, true));
			chooser.ShowDialog(this);
			if (!chooser.UpdateRequired)
				return;
			foreach (Methodology m in before)
			{
				// A methodology from the earlier list that can no longer be found is taken as
				// deleted, and its menu entries are removed.
				if (MethodologyController.GetMethodology(m.ID, true) == null)
					MenuControllerEx.RemoveMethodologyFromMenus(m.ID);
			}
			ContentTreeController.RefreshContentTree();
		}

		private void methodologyIndex_Click(object sender, EventArgs e)
		{
			Document doc = currentDocument();
			if (doc == null)
				return;
			MethodologyIndex index = new MethodologyIndex(MethodologyController.GetMethodology(doc.MethodologyID, true));
			if (index.ShowDialog(this) == DialogResult.OK && index.Document != null)
				showPage(index.Document.ID, true);
		}

		/// <summary>
		/// Exports the methodologies shown in the tree to a chosen folder as a web site.
		/// </summary>
		private void exportToWeb_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folder = new FolderBrowserDialog();
			// The browser opens at the folder used for the last export.
			folder.SelectedPath = Settings.UserFileExportPath;
			// With no folder chosen there is nothing to export to.
			if (folder.ShowDialog(this) != DialogResult.OK || folder.SelectedPath == "")
				return;
			Settings.UserFileExportPath = folder.SelectedPath;
			MethodologyCollection meths = new MethodologyCollection();
			// Only the tree's top nodes are taken, so methodologies hidden from the tree are not
			// exported.
			foreach (ContentNode node in ContentTreeController.GetNodes())
				meths.Add(node.NodeMethodology);
			new ExportProgress(meths, folder.SelectedPath).ShowDialog(this);
			if (!Settings.IgnoreExportSuccessful)
			{
				OptionalWarning done = new OptionalWarning("The methodologies have been exported to " + folder.SelectedPath + ".");
				done.Title = "Export Successful";
				done.ShowCancel = false;
				done.ShowDialog(this);
				Settings.IgnoreExportSuccessful = done.IgnoreInFuture;
			}
		}

		private void importData_Click(object sender, EventArgs e)
		{
			new ImportMethData().ShowDialog(this);
			ContentTreeController.RefreshContentTree();
		}

		private void updateContent_Click(object sender, EventArgs e)
		{
			new ImportMethodology().ShowDialog(this);
			ContentTreeController.RefreshContentTree();
		}

		#endregion

		#region Settings

		/// <summary>
		/// Settings and About share one dialog, with isAbout choosing between them; both hand over
		/// the licence and the page view and listen for a registration.
		/// </summary>
		private ShowSettings newSettings(bool isAbout)
		{
			ShowSettings settings = new ShowSettings(isAbout, currentDocument());
			settings.License = _license;
			settings.Browser = _content;
			settings.RegistrationSuccessful += new RegistrationSuccessfulEventHandler(settings_RegistrationSuccessful);
			return settings;
		}

		/// <summary>
		/// After the options the panels, the tree and the tabs follow the settings changed.
		/// </summary>
		private void buttonBar_Settings(object sender, EventArgs e)
		{
			// After the dialog closes, the panels, tree and tabs are brought in line with whatever
			// settings were changed.
			newSettings(false).ShowDialog(this);
			showPanels();
			ContentTreeController.RefreshContentTree();
			SectionTabsController.SaveCurrentTabs();
		}

		private void about_Click(object sender, EventArgs e)
		{
			newSettings(true).ShowDialog(this);
		}

		private void settings_RegistrationSuccessful(object sender, RegistrationEventArgs e)
		{
			// The page view's trial flag follows the new licence straight away.
			_license = e.License;
			_content.IsTrial = _license.IsTrial;
		}

		private void related_Close(object sender, EventArgs e)
		{
			// Closing a panel is kept in Settings; showPanels then hides the whole info column
			// once both panels are hidden.
			Settings.IsRelatedDocsVisible = false;
			showPanels();
		}

		private void pageInfo_Close(object sender, EventArgs e)
		{
			Settings.IsPageSummaryVisible = false;
			showPanels();
		}

		#endregion
	}
}
