/*
 * Each test drives the program's real controls and dialogs in a shown host form and then checks
 * the stored documents and settings through DocumentBase, DocumentController and Settings. The
 * constructor resets the test data and binds the static tree and tab controllers to new controls,
 * and Dispose closes the host. The `names` helper turns a node level into one comma list, so a
 * single assertion checks both the members and their order. The `drop` helper raises the tree's
 * drop handler at a computed screen point instead of a real drag. A modal dialog is answered by a
 * handler registered with Ui.WhenShown before the call that shows it.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.UI;
using Ixbeto.DORVIZA.UI.HTMLEditor;
using Qios.DevSuite.Components;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// The tree, tabs, menus, editor and dialogs, run as the program joins them, under Xvfb.
	/// </summary>
	public class ScreenTests : IDisposable
	{
		/// <summary>
		/// Tests add controls and a menu to this form. The constructor shows it, and Dispose closes
		/// it after each test.
		/// </summary>
		private Form _host = new Form();

		public ScreenTests()
		{
			// The data is reset before the static controllers are bound, so every test starts from
			// the same pages, IDs and settings.
			TestData.Fresh();
			ContentTreeController.Init(new ContentTree());
			SectionTabsController.Init(new SectionTabs());
			_host.Show();
		}

		public void Dispose()
		{
			_host.Close();
		}

		/// <summary>
		/// Joins node texts with commas and puts no separator before the first one. An empty
		/// collection gives "".
		/// </summary>
		private static string names(TreeNodeCollection nodes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (TreeNode node in nodes)
				sb.Append(sb.Length > 0 ? "," : "").Append(node.Text);
			return sb.ToString();
		}

		[Fact]
		public void TheTreeShowsVisibleMethodologiesAndMovesPagesAmongSiblingsAndLevels()
		{
			ContentTree main = new ContentTree();
			// This tree is never added to the host. Init(true) alone fills it with the methodology
			// root and its four top pages.
			main.Init(true);
			Assert.Equal("DORVIZA Methodology", names(main.Nodes));
			Assert.Equal("Starting Off,Project Lifecycle,Templates,Examples", names(main.Nodes[0].Nodes));

			ContentTree tree = new ContentTree();
			tree.ManageMode = true;
			_host.Controls.Add(tree);
			// With LifeCycle only that area is the root. The reload with All shows the whole
			// methodology, and ExpandToDocument makes page 100000003 (Templates) the one the moves
			// below act on.
			tree.LoadContent(ContentType.LifeCycle, MethodologyController.GetMethodology(25, true));
			Assert.Equal("Project Lifecycle", names(tree.Nodes));
			tree.LoadContent(ContentType.All, MethodologyController.GetMethodology(25, true));
			tree.ExpandToDocument(new DocumentBase(100000003), true, true);

			// MoveUp swaps Templates with the sibling above it, and the stored Sequence follows.
			// Templates is now second of four, and the test reads back 2.
			tree.MoveUp();
			Assert.Equal("Starting Off,Templates,Project Lifecycle,Examples", names(tree.Nodes[0].Nodes));
			Assert.Equal(2, new DocumentBase(100000003).Sequence);
			tree.MoveDown();
			Assert.Equal("Starting Off,Project Lifecycle,Templates,Examples", names(tree.Nodes[0].Nodes));

			// DownLevel makes Templates the last child of its previous sibling, Project Lifecycle
			// (100000002), after Project Initiation. As the last child it cannot move down.
			tree.DownLevel();
			Assert.Equal(100000002, new DocumentBase(100000003).ParentID);
			Assert.Equal("Project Initiation,Templates", names(tree.Nodes[0].Nodes[1].Nodes));
			Assert.False(new DocumentBase(100000003).CanMoveDown());
			// UpLevel returns the page to parent 100000217 and places it straight after the page
			// it left, which restores the original order.
			tree.UpLevel();
			Assert.Equal(100000217, new DocumentBase(100000003).ParentID);
			Assert.Equal("Starting Off,Project Lifecycle,Templates,Examples", names(tree.Nodes[0].Nodes));
			Assert.True(new DocumentBase(100000003).CanMoveUp());
		}

		// Drops the dragged node on the target node, or beside the nodes when there is none.
		private static void drop(ContentTree target, ContentNode dragged, TreeNode onto, bool copy)
		{
			// With no target node the point is 5 px in from the left and 2 px above the bottom of
			// the client area, below the nodes. Otherwise it is 2 px inside the node, halfway down
			// its bounds.
			Point point = onto == null ? new Point(5, target.ClientSize.Height - 2)
				: new Point(onto.Bounds.Left + 2, onto.Bounds.Top + onto.Bounds.Height / 2);
			// DragEventArgs carry screen coordinates, so the client point is converted before the
			// event is built.
			point = target.PointToScreen(point);
			// The key state is 0 and both effects are allowed. Only the chosen effect tells the
			// handler whether to copy or move.
			Ui.Call(target, "OnDragDrop", new DragEventArgs(new DataObject(dragged), 0, point.X, point.Y,
				DragDropEffects.Copy | DragDropEffects.Move, copy ? DragDropEffects.Copy : DragDropEffects.Move));
		}

		[Fact]
		public void PagesDraggedFromTheOtherMethodologyAreCopiedOrMovedAndWithinItsOwnTreeStayInIt()
		{
			// The second methodology gets one LifeCycle page, Risk, directly under its root
			// document.
			Methodology other = MethodologyController.CreateMethodology("Other", "");
			DocumentController.CreateDocument("Risk", other.ID, "Risk.htm", "", other.DocumentID, ContentType.LifeCycle, 1,
				Encoding.UTF8.GetBytes("<p>Risk</p>"), "", "", true, true, true, false, false, null, true, true, true);
			MethManager manager = new MethManager(MethodologyController.GetMethodology(25, true));
			manager.Show();
			// Choosing the other methodology and area fills cTargetTree, the drag source for this
			// test.
			Ui.Get<ComboBox>(manager, "cbOtherMeths").SelectedValue = other.ID;
			Ui.Get<ComboBox>(manager, "cbOtherDocType").SelectedValue = ContentType.LifeCycle;
			ContentTree tree = Ui.Get<ContentTree>(manager, "cTree");
			ContentTree otherTree = Ui.Get<ContentTree>(manager, "cTargetTree");
			Assert.Equal("Project Lifecycle", names(tree.Nodes));
			otherTree.ExpandAll();
			tree.ExpandAll();
			ContentNode risk = (ContentNode)otherTree.Nodes[0].Nodes[0];

			// A copy dropped on the area root is appended after Project Initiation. The source
			// methodology still has its one page.
			drop(tree, risk, tree.Nodes[0], true);
			Assert.Equal("Project Initiation,Risk", names(tree.Nodes[0].Nodes));
			Assert.Equal(1, DocumentController.GetChildren(other.DocumentID).Count);

			// A move dropped on Project Initiation takes the same document out of the other
			// methodology. Its ID is unchanged, and it now belongs to methodology 25 under page
			// 100000005.
			drop(tree, risk, tree.Nodes[0].Nodes[0], false);
			Assert.Equal(0, DocumentController.GetChildren(other.DocumentID).Count);
			Assert.Equal(0, otherTree.Nodes[0].Nodes.Count);
			Assert.Equal(25, new DocumentBase(risk.NodeContent.ID).MethodologyID);
			Assert.Equal(100000005, new DocumentBase(risk.NodeContent.ID).ParentID);

			// A copy dropped beside the nodes of its own tree stays in this methodology.
			drop(tree, (ContentNode)tree.Nodes[0].Nodes[0], null, true);
			// The copy made by the drop has the same file name, so the search finds two documents,
			// and both must be in methodology 25.
			Assert.Equal(2, DocumentController.GetDocuments("Project Initiation.htm", true).Count);
			foreach (DocumentBase doc in DocumentController.GetDocuments("Project Initiation.htm", true))
				Assert.Equal(25, doc.MethodologyID);
			manager.Close();
		}

		[Fact]
		public void PagesOfACoreMethodologyAreCopiedWithTheShownTypeAndNotMovedByADrop()
		{
			// The new methodology has no pages, and the core methodology 25 becomes the other
			// tree.
			Methodology mine = MethodologyController.CreateMethodology("Mine", "");
			MethManager manager = new MethManager(mine);
			manager.Show();
			Ui.Get<ComboBox>(manager, "cbOtherMeths").SelectedValue = 25;
			ContentTree otherTree = Ui.Get<ContentTree>(manager, "cTargetTree");
			ContentNode page = (ContentNode)otherTree.Nodes[0];
			// A lambda so that each call searches again and sees the copies added after it was
			// made.
			Func<DocumentBaseCollection> copies = () => DocumentController.GetDocuments(page.NodeContent.FileName, true);
			otherTree.SelectedNode = page;
			// The copy button acts on the node selected in the other tree. The new copy takes the
			// area shown in cbCurrentDocType.
			Ui.Call(manager, "btnCopy_Click", null, EventArgs.Empty);
			Assert.Equal(mine.ID, copies()[1].MethodologyID);
			Assert.Equal(Ui.Get<ComboBox>(manager, "cbCurrentDocType").SelectedValue, copies()[1].DocumentType);

			// A move dropped from the core tree still copies. There are then three documents with
			// that file name, and the first is still in methodology 25.
			drop(Ui.Get<ContentTree>(manager, "cTree"), page, null, false);
			Assert.Equal(3, copies().Count);
			Assert.Equal(25, copies()[0].MethodologyID);
			manager.Close();
		}

		[Fact]
		public void TabsAreRestoredSavedAndClosedAsTheTabOptionsSay()
		{
			// In static mode the tabs come from TabDisplay: entries of "name~|documentID" joined
			// by "~~||".
			Settings.TabSaveType = Settings.TAB_SAVE_TYPE_STATIC;
			Settings.TabDisplay = "Lifecycle~|100000002~~||Templates~|100000003";
			SectionTabs tabs = new SectionTabs();
			int shown = 0;
			tabs.TabSelected += delegate(TabSelectedEventArgs e) { shown = e.DocumentID; };
			// Init selects the first restored tab, and that fires TabSelected with 100000002.
			SectionTabsController.Init(tabs);
			Assert.Equal(100000002, shown);

			// The true argument selects the new tab at once. SaveCurrentTabs then appends it to
			// the stored string.
			SectionTabsController.AddTab("Examples", 100000004, true);
			Assert.Equal(100000004, shown);
			SectionTabsController.SaveCurrentTabs();
			Assert.Equal("Lifecycle~|100000002~~||Templates~|100000003~~||Examples~|100000004", Settings.TabDisplay);

			DORVIZATabButton templates = (DORVIZATabButton)tabs.Controls[1];
			// In static mode, closing a tab rewrites TabDisplay straight away without a separate
			// save. Controls[1] is the Templates tab.
			Ui.Call(templates, "miCloseTab_Click", templates, EventArgs.Empty);
			Assert.Equal("Lifecycle~|100000002~~||Examples~|100000004", Settings.TabDisplay);
			DORVIZATabButton first = (DORVIZATabButton)tabs.Controls[0];
			Ui.Call(first, "miCloseOtherTabs_Click", first, EventArgs.Empty);
			Assert.Equal("Lifecycle~|100000002", Settings.TabDisplay);

			// In standard mode the stored tabs are not used: five tab controls appear with the
			// home page current, and DoCloseDownTasks empties the setting.
			Settings.TabSaveType = Settings.TAB_SAVE_TYPE_STANDARD;
			tabs = new SectionTabs();
			SectionTabsController.Init(tabs);
			Assert.Equal(5, tabs.Controls.Count);
			Assert.Equal(Settings.HomeDocumentID, SectionTabsController.GetCurrentDocumentID());
			SectionTabsController.DoCloseDownTasks();
			Assert.Equal("", Settings.TabDisplay);
		}

		[Fact]
		public void RecentPagesAndFavouritesAreKeptInOrderOpenedTrimmedAndOrganized()
		{
			DORVIZAMainMenuEx menu = new DORVIZAMainMenuEx();
			_host.Menu = menu;
			// A limit of three for four created pages: the newest comes first, the oldest
			// (Starting Off) is dropped, and titles are numbered from 1.
			Settings.HistoryPageCount = 3;
			Settings.UserRecentPages = "";
			Settings.UserFavourites = "";
			QMenuItem opened = null;
			// The delegate given to Init is the click handler for menu entries, so `opened`
			// records which page a click asks for.
			MenuControllerEx.Init(_host, delegate(object sender, QMenuEventArgs e) { opened = e.MenuItem; }, menu);
			foreach (int id in new[] { 100000001, 100000002, 100000003, 100000004 })
				MenuControllerEx.CreateRecentPagesMenuItem(id, 25, new DocumentBase(id).Name, "DORVIZA Methodology");
			QMenuItemCollection recent = menu.DORVIZARecentPagesMenuItem.MenuItems;
			Assert.Equal("1. DORVIZA Methodology - Examples,2. DORVIZA Methodology - Templates,3. DORVIZA Methodology - Project Lifecycle",
				string.Join(",", new[] { recent[0].Title, recent[1].Title, recent[2].Title }));

			// Saving and then rebuilding from the settings must give the same order.
			MenuControllerEx.SaveRecentPages();
			MenuControllerEx.SetUpRecentPagesMenu();
			Assert.Equal("1. DORVIZA Methodology - Examples", recent[0].Title);
			recent[1].PerformClick();
			Assert.Equal(100000003, ((DORVIZAMenuItemEx)opened).DocumentID);
			// Trimming applies the lower limit to the existing menu, leaving one entry.
			Settings.HistoryPageCount = 1;
			MenuControllerEx.TrimRecentPagesMenu();
			Assert.Equal(1, recent.Count);

			MenuControllerEx.CreateFavouritesMenuItem(100000002);
			MenuControllerEx.CreateFavouritesMenuItem(100000003);
			// Each favourite is stored as "documentID~|methodologyID~|page~|methodology", and
			// every entry, the last one too, ends with "~~||".
			Assert.Equal("100000002~|25~|Project Lifecycle~|DORVIZA Methodology~~||100000003~|25~|Templates~|DORVIZA Methodology~~||", Settings.UserFavourites);
			// The handler removes the first favourite and confirms. The stored string changes only
			// by the time DoCloseDownTasks has run.
			Ui.WhenShown<frmOrganizeFavourites>(delegate(frmOrganizeFavourites organize)
			{
				Ui.Get<ListBox>(organize, "listFavourites").SelectedIndex = 0;
				Ui.Get<Button>(organize, "btnRemove").PerformClick();
				Ui.Get<Button>(organize, "btnOK").PerformClick();
			});
			new frmOrganizeFavourites().ShowDialog();
			MenuControllerEx.DoCloseDownTasks();
			Assert.Equal("100000003~|25~|Templates~|DORVIZA Methodology~~||", Settings.UserFavourites);
			// The remaining favourite is the fourth menu item, after three other items.
			Assert.Equal("DORVIZA Methodology - Templates", menu.DORVIZAFavouritesMenuItem.MenuItems[3].Title);

			// Pages of a removed methodology go, also from within another entry.
			DORVIZAMenuItemEx outer = (DORVIZAMenuItemEx)menu.DORVIZAFavouritesMenuItem.MenuItems[3];
			// The outer entry is given methodology 99 so it survives. The inner entry with
			// methodology 25 shows that removal also looks inside nested entries.
			outer.MethodologyID = 99;
			outer.MenuItems.Insert(0, new DORVIZAMenuItemEx(100000004, 25, "Examples", "DORVIZA Methodology", ContentType.doc));
			MenuControllerEx.RemoveMethodologyFromMenus(25);
			Assert.Equal(0, outer.MenuItems.Count);
			Assert.Equal(0, recent.Count);
			// The recent list held only methodology 25 pages, so it empties, while the favourites
			// menu keeps its four items.
			Assert.Equal(4, menu.DORVIZAFavouritesMenuItem.MenuItems.Count);
		}

		[Fact]
		public void TheEditorLinksSelectedTextToAPageRemovesTheLinkAndInsertsAnImage()
		{
			MPMMHTMLEditor editor = new MPMMHTMLEditor();
			_host.Controls.Add(editor);
			// The editor's page content is read through the inner HtmlEditorControl and its source
			// text box.
			editor.LoadContent(DocumentController.GetDocument(100000003), false);
			HtmlEditorControl html = Ui.Get<HtmlEditorControl>(editor, "htmlEd");
			TextBox source = Ui.Get<TextBox>(html, "txtHtml");
			Assert.Equal("<h1>Templates</h1><a name=\"list\"></a><p>Templates for each phase.</p>", html.InnerHtml);

			// The selected range in the source box is the text that the link button wraps.
			source.Select(source.Text.IndexOf("Templates for"), "Templates for each phase.".Length);
			DocumentBase offered = null;
			Ui.WhenShown<EditPageLink>(delegate(EditPageLink dialog)
			{
				offered = Ui.Get<PagePicker>(dialog, "pagePicker").SelectedDocument;
				Ui.Get<PagePicker>(dialog, "pagePicker").BindDocument(new DocumentBase(100000004));
				dialog.AcceptButton.PerformClick();
			});
			// The link button opens EditPageLink. The handler records the page offered first,
			// binds page 100000004 and accepts, and the link href becomes "100000004.pm~".
			Ui.Call(html, "toolbar_ButtonClick", null, new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(html, "btnLink")));
			Assert.Contains("<p><a href=\"100000004.pm~\">Templates for each phase.</a></p>", html.InnerHtml);
			// A new link is offered the first page.
			Assert.NotNull(offered);

			// With the text already linked, the dialog opens on the linked page, and remove_Click
			// unwraps the text again.
			Ui.WhenShown<EditPageLink>(delegate(EditPageLink dialog)
			{
				Assert.Equal(100000004, Ui.Get<PagePicker>(dialog, "pagePicker").SelectedDocument.ID);
				Ui.Call(dialog, "remove_Click", null, EventArgs.Empty);
			});
			Ui.Call(html, "toolbar_ButtonClick", null, new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(html, "btnLink")));
			Assert.EndsWith("<p>Templates for each phase.</p>", html.InnerHtml);

			// An empty selection at 0 puts the image at the very start of the body.
			source.Select(0, 0);
			Ui.WhenShown<EditImageLink>(delegate(EditImageLink dialog)
			{
				Ui.Get<TextBox>(dialog, "txtPath").Text = "/tmp/plan.png";
				Ui.Get<TextBox>(dialog, "txtAlt").Text = "Plan";
				Ui.Get<ComboBox>(dialog, "cbAlign").SelectedItem = ImageAlignOption.Left;
				dialog.AcceptButton.PerformClick();
			});
			Ui.Call(html, "toolbar_ButtonClick", null, new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(html, "btnImage")));
			Assert.StartsWith("<img src=\"/tmp/plan.png\" alt=\"Plan\" align=\"left\"><h1>", html.InnerHtml);
			// BodyHtml is the editor content wrapped in a body tag.
			Assert.Equal("<body>" + html.InnerHtml + "</body>", editor.BodyHtml);
		}

		[Fact]
		public void SaveAsCopiesThePageWithItsSubPagesToTheChosenMethodology()
		{
			// Without a methodology of the user's own there is nowhere to save.
			// The area it takes is the one it shows.
			bool canSave = true;
			object area = null;
			// The handler records whether Save was enabled and which area was shown, then closes
			// without saving.
			Ui.WhenShown<SaveAsDialogue>(delegate(SaveAsDialogue shown) { canSave = Ui.Get<Button>(shown, "btnSave").Enabled; area = Ui.Get<ComboBox>(shown, "cbOtherDocType").SelectedValue; shown.Close(); });
			SaveAsDialogue none = new SaveAsDialogue(ContentType.LifeCycle);
			none.ShowDialog();
			Assert.False(canSave);
			// Even when the dialog is closed without saving, DocumentType reports the area it
			// showed.
			Assert.Equal(area, none.DocumentType);

			Methodology mine = MethodologyController.CreateMethodology("Mine", "");
			SaveAsDialogue dialog = new SaveAsDialogue(ContentType.LifeCycle);
			Ui.WhenShown<SaveAsDialogue>(delegate(SaveAsDialogue shown)
			{
				Ui.Get<TextBox>(shown, "txtNewName").Text = "Our Lifecycle";
				Ui.Get<ComboBox>(shown, "cbOtherDocType").SelectedValue = ContentType.LifeCycle;
				Ui.Get<Button>(shown, "btnSave").PerformClick();
			});
			Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			// The dialog only gathers the name, methodology, area and child choice, and
			// CopyDocument does the copy with them. The copy is top-level, so its ParentID is -1,
			// and its children come with it.
			Document copy = DocumentController.CopyDocument(new DocumentBase(100000002), dialog.NewDocumentName, dialog.MethodologyID,
				dialog.DocumentType, dialog.CopyChildren, true);
			Assert.Equal(mine.ID, copy.MethodologyID);
			Assert.Equal(-1, copy.ParentID);
			Assert.Equal("Our Lifecycle", copy.Name);
			Assert.Equal(ContentType.LifeCycle, copy.DocumentType);
			Assert.Equal("Project Initiation", DocumentController.GetChildren(copy)[0].Name);
		}

		[Fact]
		public void TheMethodologyIndexListsATermsPagesAndOpensOne()
		{
			MethodologyIndex index = new MethodologyIndex(MethodologyController.GetMethodology(25, true));
			Ui.WhenShown<MethodologyIndex>(delegate(MethodologyIndex shown)
			{
				// Selecting the first term fills lvDocs with that term's pages in the listed
				// order.
				DocumentIndex list = Ui.Get<DocumentIndex>(shown, "methIndex");
				Ui.Get<ListView>(list, "lvTerms").Items[0].Selected = true;
				ListView docs = Ui.Get<ListView>(list, "lvDocs");
				Assert.Equal("Project Initiation,Project Lifecycle", docs.Items[0].Text + "," + docs.Items[1].Text);
				// The handler clicks nothing else: selecting a page is enough for ShowDialog to
				// return OK with that page as Document.
				docs.Items[1].Selected = true;
			});
			Assert.Equal(DialogResult.OK, index.ShowDialog());
			Assert.Equal(100000002, index.Document.ID);
		}

		[Fact]
		public void APageShowsWithItsLinksRewrittenAndAFollowedLinkSelectsItsPage()
		{
			ContentViewer viewer = new ContentViewer();
			// IsTrial is cleared before any page is loaded.
			viewer.IsTrial = false;
			_host.Controls.Add(viewer);
			DocumentBase selected = null;
			string anchor = null;
			viewer.ContentSelected += delegate(ContentSelectedEventArgs e) { selected = e.Content; anchor = e.Anchor; };

			viewer.LoadContent(DocumentController.GetDocument(100000001));
			AxSHDocVw.AxWebBrowser browser = Ui.Get<AxSHDocVw.AxWebBrowser>(viewer, "webBrowser");
			// The browser loads the page asynchronously, so Ui.Until polls for its text. Loading
			// also makes the page current for the tab controller.
			Assert.True(Ui.Until(() => browser.PageText.Contains("Welcome to DORVIZA")));
			Assert.Equal(100000001, SectionTabsController.GetCurrentDocumentID());
			mshtml.IHTMLElementCollection links = (mshtml.IHTMLElementCollection)((mshtml.HTMLDocument)browser.Document).links.tags("a");
			// Sized for the two links the page is expected to hold. A third link would overflow
			// the array.
			string[] hrefs = new string[2];
			int i = 0;
			foreach (mshtml.HTMLAnchorElementClass a in links)
				hrefs[i++] = a.href;
			// Page links are rewritten to "[[documentID,pm~]]", with any anchor kept after "#".
			Assert.Equal("[[100000002,pm~]]", hrefs[0]);
			Assert.Equal("[[100000003,pm~#list]]", hrefs[1]);

			// A click follows the link from the page's folder.
			object url = "file://" + System.IO.Path.Combine(Settings.DORVIZAAppDataPath, hrefs[1]), none = null;
			browser.Navigate2(ref url, ref none, ref none, ref none, ref none);
			Assert.True(Ui.Until(() => selected != null));
			Assert.Equal(100000003, selected.ID);
			Assert.Equal("list", anchor);
		}
	}
}
