/*
 * Drives the main window through its own event handlers, which the Ui helpers reach by name, so
 * the jobs run without real clicks. The constructor resets the test data and the tab, recent-page,
 * favourite and history settings, then opens a window on a licence object built in the test. Tests
 * queue the answer to each dialog or message with Ui.WhenShown or Ui.AnswerMessage before the call
 * that shows it, and that order is needed because the call waits until the dialog closes. Results
 * are checked in the database, the settings and ContentController's current page. Helpers at the
 * end build damaged import files and report what the import dialog did with them.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DORVIZA;
using Elrora.Licensing;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.UI;
using Ixbeto.DORVIZA.UI.HTMLEditor;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// Each job run from the main window, behind the licence check: the test holds a licence of
	/// its own, which no program code can make.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		/// <summary>
		/// The window under test. Tests that check start-up state close it and put a new one here,
		/// so Dispose releases whichever window is current.
		/// </summary>
		private MainLayoutPro _window;

		/// <summary>
		/// Every test begins with the same tabs and empty recent pages and favourites. The standard
		/// tab save type keeps a close from writing the open tabs into TabDisplay unless a test
		/// asks for that.
		/// </summary>
		public MainWindowTests()
		{
			TestData.Fresh();
			Settings.TabSaveType = Settings.TAB_SAVE_TYPE_STANDARD;
			Settings.TabDisplay = "";
			Settings.UserRecentPages = "";
			Settings.UserFavourites = "";
			Settings.HistoryPageCount = 10;
			_window = open();
		}

		/// <summary>
		/// The assertion makes a window that never shows a page fail here, rather than later as a
		/// null reference in shown().
		/// </summary>
		private static MainLayoutPro open()
		{
			MainLayoutPro window = new MainLayoutPro(new ExtendedLicense("licence key", false, "Pat Tester", "Test Works", "SN-0001"));
			window.Show();
			Assert.True(Ui.Until(() => ContentController.CurrentDocument() != null));
			return window;
		}

		public void Dispose()
		{
			_window.Dispose();
		}

		/// <summary>
		/// Calls a private handler of the main window by name, with a null sender and empty event
		/// arguments, as a menu or button would.
		/// </summary>
		private void click(string handler)
		{
			Ui.Call(_window, handler, null, EventArgs.Empty);
		}

		/// <summary>
		/// Gives the ID of the page ContentController holds as current, which is the page these
		/// tests treat as on screen.
		/// </summary>
		private static int shown()
		{
			return ContentController.CurrentDocument().ID;
		}

		private ContentViewer viewer()
		{
			return Ui.Get<ContentViewer>(Ui.Get<ContentManagerEx>(_window, "_content"), "cvHTMLReadOnly");
		}

		/// <summary>
		/// Expanding the tree down to a page selects it, and selecting it is what makes it the
		/// current page in these tests.
		/// </summary>
		private void select(int docID)
		{
			Ui.Get<ContentTree>(_window, "_tree").ExpandToDocument(new DocumentBase(docID), true, true);
		}

		// Shows Starting Off and makes its last link, to Templates, the page's active element.
		private void pointAtLastLinkOfStartingOff()
		{
			// The page text is awaited first because the browser loads the page asynchronously,
			// and its link collection is empty until then.
			select(100000001);
			AxSHDocVw.AxWebBrowser browser = Ui.Get<AxSHDocVw.AxWebBrowser>(viewer(), "webBrowser");
			Assert.True(Ui.Until(() => browser.PageText.Contains("Welcome to DORVIZA")));
			mshtml.HTMLDocument page = (mshtml.HTMLDocument)browser.Document;
			// The non-public activeElement setter is called once for each anchor, and each call
			// replaces the one before. When the loop ends, the last link is the active one.
			foreach (mshtml.HTMLAnchorElementClass a in (mshtml.IHTMLElementCollection)page.links.tags("a"))
				typeof(mshtml.HTMLDocument).GetProperty("activeElement").GetSetMethod(true).Invoke(page, new object[] { a });
		}

		[Fact]
		public void APagePickedInTheTreeShowsWithItsTabSummaryRelatedPagesAndRecentEntry()
		{
			// A new window opens on the home page before anything is picked.
			Assert.Equal(Settings.HomeDocumentID, shown());
			select(100000001);
			Assert.Equal(100000001, shown());
			Assert.Equal(100000001, SectionTabsController.GetCurrentDocumentID());
			Assert.Equal("Where to begin", Ui.Get<AutoSizeLabel>(Ui.Get<PageInfoEmbossedPanel>(_window, "_pageInfo"), "lblSummary").Text);
			ListPanel related = Ui.Get<ListPanel>(Ui.Get<RelatedContentEmbossedPanel>(_window, "_related"), "lpDocs");
			Assert.Equal(1, related.Items.Count);
			Assert.Equal("Project Lifecycle", related.Controls[0].Text);
			// A recent-page entry is numbered and reads "methodology - page". The page just picked
			// is entry 0.
			Assert.Equal("1. DORVIZA Methodology - Starting Off", Ui.Get<DORVIZAMainMenuEx>(_window, "_menu").DORVIZARecentPagesMenuItem.MenuItems[0].Title);

			// A middle click on a related page opens it in a tab of its own.
			Control link = related.Controls[0];
			// A middle button release on the related link is sent straight to its OnMouseUp. The
			// five tabs a fresh window shows, plus the new tab, make six.
			Ui.Call(link, "OnMouseUp", new MouseEventArgs(MouseButtons.Middle, 1, 1, 1, 0));
			Assert.Equal(6, Ui.Get<SectionTabs>(_window, "_tabs").Controls.Count);

			// A page without content shows the empty page.
			Access.ExecuteNonQuery("UPDATE Document SET Content = NULL WHERE ID = 100000004");
			select(100000004);
			Assert.True(Ui.Until(() => Ui.Get<AxSHDocVw.AxWebBrowser>(viewer(), "webBrowser").PageText.Contains("Empty DORVIZA Document")));
		}

		[Fact]
		public void LinksLeadToPagesAndBackForwardPreviousNextAndHomeRetraceThem()
		{
			select(100000001);
			AxSHDocVw.AxWebBrowser browser = Ui.Get<AxSHDocVw.AxWebBrowser>(viewer(), "webBrowser");
			Assert.True(Ui.Until(() => browser.PageText.Contains("Welcome to DORVIZA")));
			// The viewer's own link form, [[id,pm~]], is given as a file URL under the app data
			// folder. The viewer turns that navigation into a page change, and the test waits for
			// it because navigation is asynchronous.
			object url = "file://" + Path.Combine(Settings.DORVIZAAppDataPath, "[[100000002,pm~]]"), none = null;
			browser.Navigate2(ref url, ref none, ref none, ref none, ref none);
			Assert.True(Ui.Until(() => shown() == 100000002));

			click("buttonBar_Back");
			Assert.Equal(100000001, shown());
			click("buttonBar_Forward");
			Assert.Equal(100000002, shown());
			// Next goes from Project Lifecycle to 100000005, and Previous returns from there, so
			// the two buttons walk the page order and not the history.
			click("buttonBar_Next");
			Assert.Equal(100000005, shown());
			click("buttonBar_Previous");
			Assert.Equal(100000002, shown());
			click("buttonBar_Home");
			Assert.Equal(Settings.HomeDocumentID, shown());
		}

		[Fact]
		public void ALinkOpensInABackgroundTabAndTheLatestTabsComeBackAtTheNextStart()
		{
			// With the latest-tabs setting, closing the window writes the open tabs into
			// TabDisplay, and the next window reads them back.
			Settings.TabSaveType = Settings.TAB_SAVE_TYPE_LATEST;
			pointAtLastLinkOfStartingOff();
			// A background tab leaves the current page where it was.
			Ui.Call(viewer(), "menuOpenInNewTab_Click", null, EventArgs.Empty);
			Assert.Equal(100000001, SectionTabsController.GetCurrentDocumentID());

			_window.Close();
			// Each tab is written as name~|id, with ~~|| between tabs and none after the last. The
			// added Templates tab comes sixth, behind the five start tabs.
			Assert.Equal("Starting Off~|100000001~~||Project Lifecycle~|100000002~~||Templates~|100000003~~||Examples~|100000004~~||Roadmap~|100000217~~||Templates~|100000003",
				Settings.TabDisplay);
			_window = open();
			Assert.Equal(6, Ui.Get<SectionTabs>(_window, "_tabs").Controls.Count);
			Assert.Equal(100000001, shown());

			// The browser hands over the link's full address.
			pointAtLastLinkOfStartingOff();
			mshtml.HTMLDocument page = (mshtml.HTMLDocument)Ui.Get<AxSHDocVw.AxWebBrowser>(viewer(), "webBrowser").Document;
			((mshtml.HTMLAnchorElementClass)page.activeElement).href = "file://" + Path.Combine(Settings.DORVIZAAppDataPath, "[[100000002,pm~]]");
			Ui.Call(viewer(), "menuOpenInForeground_Click", null, EventArgs.Empty);
			Assert.Equal(100000002, shown());
		}

		[Fact]
		public void ATabKeepsThePagesFullNameAcrossStarts()
		{
			// Saving the tabs only happens on close under this setting.
			Settings.TabSaveType = Settings.TAB_SAVE_TYPE_LATEST;
			Document doc = DocumentController.GetDocument(100000004);
			// The ampersand and spaces check that the separators and the name's own characters
			// don't clash.
			doc.Name = "R&D Templates for every phase";
			DocumentController.SaveDocument(doc, false);
			SectionTabsController.AddTab(doc.Name, doc.ID, false);
			// Two rounds make the second close write a name that was read back from TabDisplay, so
			// the name must survive being loaded as well as being saved.
			for (int round = 0; round < 2; round++)
			{
				_window.Refresh();
				_window.Close();
				Assert.EndsWith("~~||R&D Templates for every phase~|100000004", Settings.TabDisplay);
				_window = open();
			}
		}

		[Fact]
		public void APageOpenedInAForegroundTabIsOnceInTheHistory()
		{
			pointAtLastLinkOfStartingOff();
			Ui.Call(viewer(), "menuOpenInForeground_Click", null, EventArgs.Empty);
			Assert.Equal(100000003, shown());
			// A single Back returns to Starting Off, so opening the link in a foreground tab added
			// one history entry and not two.
			click("buttonBar_Back");
			Assert.Equal(100000001, shown());
		}

		[Fact]
		public void OnABlankTabThereIsNoPageToAddToFavourites()
		{
			select(100000004);
			SectionTabs tabs = Ui.Get<SectionTabs>(_window, "_tabs");
			// Closing all tabs from the first tab's menu leaves the blank tab showing, with no
			// page behind it.
			Ui.Call(tabs.Controls[0], "miCloseAllTabs_Click", null, EventArgs.Empty);
			Assert.True(tabs.IsBlankTabDisplayed);
			// Setting this up front keeps the add-to-favourites notice from appearing, because the
			// dialog's ignore choice sets the same setting in AFavouriteIsAdded...
			Settings.IgnoreAddToFavouritesSuccessful = true;
			click("addToFavourites_Click");
			Assert.Equal("", Settings.UserFavourites);
		}

		[Fact]
		public void WithOneTreeBranchARecentPageInAnotherMethodologyIsTheOneShown()
		{
			Settings.DisplayOneTreeviewBranch = true;
			// The third argument gives the new methodology pages from methodology 25, among them a
			// Welcome.htm page that the test then looks up.
			Methodology mine = MethodologyController.CreateMethodology("Mine", "", 25);
			ContentTreeController.RefreshContentTree();
			select(100000005);
			select(DocumentController.GetDocumentByMethodology("Welcome.htm", mine.ID, true).ID);
			// Entry 1 is the earlier page, 100000005, in methodology 25. Opening it from the other
			// methodology's branch must switch the shown page to it.
			Ui.Get<DORVIZAMainMenuEx>(_window, "_menu").DORVIZARecentPagesMenuItem.MenuItems[1].PerformClick();
			Assert.Equal(100000005, shown());
		}

		[Fact]
		public void AFavouriteIsAddedAndOpensItsPage()
		{
			select(100000004);
			// Ticking ignore-in-future on the success notice is what turns
			// IgnoreAddToFavouritesSuccessful on.
			Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning done) { done.IgnoreInFuture = true; done.AcceptButton.PerformClick(); });
			click("addToFavourites_Click");
			Assert.True(Settings.IgnoreAddToFavouritesSuccessful);
			// A favourite is stored as page id~|methodology id~|page name~|methodology name, and
			// every entry ends with ~~||.
			Assert.Equal("100000004~|25~|Examples~|DORVIZA Methodology~~||", Settings.UserFavourites);
			select(100000001);
			// The test takes item 3 of the favourites menu as the favourite just added.
			Ui.Get<DORVIZAMainMenuEx>(_window, "_menu").DORVIZAFavouritesMenuItem.MenuItems[3].PerformClick();
			Assert.Equal(100000004, shown());
		}

		[Fact]
		public void APageIsCopiedAndPastedUnderAnotherAndSavedAsACopyInAnotherMethodology()
		{
			select(100000002);
			click("copy_Click");
			select(100000004);
			// The pasted page becomes current. It is a copy named as its source, placed under
			// Examples, and its sub-page comes with it.
			click("paste_Click");
			Assert.Equal("Project Lifecycle", ContentController.CurrentDocument().Name);
			Assert.Equal(100000004, ContentController.CurrentDocument().ParentID);
			Assert.Equal("Project Initiation", DocumentController.GetChildren(shown())[0].Name);

			Methodology mine = MethodologyController.CreateMethodology("Mine", "");
			select(100000003);
			// The dialog is answered before saveAs_Click runs, because the handler waits on the
			// dialog. The copy is asserted to land in the new methodology.
			Ui.WhenShown<SaveAsDialogue>(delegate(SaveAsDialogue dialog)
			{
				Ui.Get<TextBox>(dialog, "txtNewName").Text = "Our Templates";
				Ui.Get<Button>(dialog, "btnSave").PerformClick();
			});
			click("saveAs_Click");
			Assert.Equal("Our Templates", ContentController.CurrentDocument().Name);
			Assert.Equal(mine.ID, ContentController.CurrentDocument().MethodologyID);
		}

		[Fact]
		public void APageIsEditedAndSavedAndUnsavedChangesAreOfferedBeforeAnotherPageIsEdited()
		{
			select(100000004);
			click("buttonBar_Edit");
			ContentManagerEx content = Ui.Get<ContentManagerEx>(_window, "_content");
			HtmlEditorControl editor = Ui.Get<HtmlEditorControl>(Ui.Get<MPMMHTMLEditor>(content, "cvHTMLEditor"), "htmlEd");
			editor.InnerHtml = "<h1>Examples</h1><p>See <a href=\"100000003.pm~\">Templates</a>.</p>";
			// Saving stores the editor's HTML and rebuilds the page's link table, which is why the
			// link to Templates then appears as a linked document.
			Ui.Call(content, "btnSave_Click", null, EventArgs.Empty);
			Assert.Contains("See <a href=\"100000003.pm~\">Templates</a>", TestData.Html(DocumentController.GetDocument(100000004)));
			Assert.Equal(100000003, DocumentLinkController.ListDocumentLinks(new DocumentBase(100000004))[0].LinkedDocumentID);

			click("buttonBar_Edit");
			editor.InnerHtml = "<h1>Examples</h1><p>Changed</p>";
			// The Yes answer is queued for the unsaved-changes question, which DoEdit asks before
			// it loads another page.
			Ui.AnswerMessage(DialogResult.Yes);
			ContentController.DoEdit(100000003);
			Assert.Contains("<p>Changed</p>", TestData.Html(DocumentController.GetDocument(100000004)));
			// The changes went to the page being edited, not to the page opened next, which the
			// editor now holds.
			Assert.DoesNotContain("Changed", TestData.Html(DocumentController.GetDocument(100000003)));
			Assert.Contains("Templates for each phase", editor.InnerHtml);
		}

		[Fact]
		public void AnImageInsertedInTheEditorIsKeptWithThePageWhenSaved()
		{
			string image = TestData.TempFile("plan.png");
			// A real 4x4 PNG is written, so the editor is inserting a readable image file.
			new System.Drawing.Bitmap(4, 4).Save(image, System.Drawing.Imaging.ImageFormat.Png);
			select(100000004);
			click("buttonBar_Edit");
			ContentManagerEx content = Ui.Get<ContentManagerEx>(_window, "_content");
			HtmlEditorControl editor = Ui.Get<HtmlEditorControl>(Ui.Get<MPMMHTMLEditor>(content, "cvHTMLEditor"), "htmlEd");
			editor.SetImage(image, "Plan", ImageAlignOption.NotSet, 0, 0, false);
			// The No answer waits for a message that should not come. If a prompt appears, the
			// timer answers it and stops, so a timer that is no longer enabled means the user was
			// asked.
			System.Windows.Forms.Timer unsavedPrompt = Ui.AnswerMessage(DialogResult.No);
			Ui.Call(content, "btnSave_Click", null, EventArgs.Empty);
			bool asked = !unsavedPrompt.Enabled;
			unsavedPrompt.Dispose();
			Assert.False(asked);
			// The saved HTML points at a copy under Resources/<page id>/, and that file exists in
			// the page's resources folder.
			Assert.Contains("src=\"Resources/100000004/plan.png\"", TestData.Html(DocumentController.GetDocument(100000004)));
			Assert.True(File.Exists(Path.Combine(Settings.GetResourcesDir(100000004), "plan.png")));
		}

		[Fact]
		public void ClosingThePageDialogAsksFirst()
		{
			bool stayed = false;
			select(100000002);
			// A title typed into the dialog makes closing it ask first. Cancel must keep it open.
			Ui.WhenShown<EditPage>(delegate(EditPage edit)
			{
				Ui.Get<TextBox>(edit, "txtTitle").Text = "Typed";
				System.Windows.Forms.Timer keepOpen = Ui.AnswerMessage(DialogResult.Cancel);
				edit.Close();
				keepOpen.Dispose();
				stayed = edit.Visible;
				// OK is given to the second prompt so the dialog closes and click returns. If the
				// first close went through, there is nothing left to close.
				if (stayed)
				{
					Ui.AnswerMessage(DialogResult.OK);
					edit.Close();
				}
			});
			click("buttonBar_Create");
			Assert.True(stayed);
		}

		[Fact]
		public void APageIsCreatedWithIndexTermsRelatedPagesAndATemplate()
		{
			string template = TestData.TempFile("Charter.doc");
			File.WriteAllText(template, "charter template");
			select(100000002);
			// Everything the page needs is set inside the EditPage handler, because the dialog
			// holds the create click until it closes.
			Ui.WhenShown<EditPage>(delegate(EditPage edit)
			{
				edit.TemplateFileName = template;
				Ui.Get<TextBox>(edit, "txtTitle").Text = "Project Charter";
				Ui.Get<TextBox>(edit, "txtSummary").Text = "Why the project exists";
				Ui.WhenShown<EditIndexTerms>(delegate(EditIndexTerms terms)
				{
					// The first existing term is checked before two new terms are added, and the
					// saved terms come out in that order.
					Ui.Get<ListView>(terms, "lvTerms").Items[0].Checked = true;
					// Terms made here keep the checks made before them.
					foreach (string made in new[] { "Charter", "Budget" })
					{
						Ui.Get<TextBox>(terms, "txtNewTerm").Text = made;
						Ui.Call(terms, "btnAddTerm_Click", null, EventArgs.Empty);
					}
					Ui.Call(terms, "btnSave_Click", null, EventArgs.Empty);
					// Setting DialogResult closes the modal terms dialog and returns to the page
					// dialog.
					terms.DialogResult = DialogResult.OK;
				});
				Ui.Get<Button>(edit, "btnIndexTerms").PerformClick();
				Ui.WhenShown<EditRelDocs>(delegate(EditRelDocs related)
				{
					Ui.Get<PagePicker>(related, "pagePicker").BindDocument(new DocumentBase(100000005));
					Ui.Call(related, "add_Click", null, EventArgs.Empty);
					related.AcceptButton.PerformClick();
				});
				Ui.Get<Button>(edit, "btnRelDocs").PerformClick();
				// A template that can't be read leaves the page made; the next Save edits it.
				using (new FileStream(template, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					Ui.AnswerMessage(DialogResult.OK);
					Ui.Get<Button>(edit, "btnSave").PerformClick();
				}
				// After the failed template read, this second Save must edit the page already
				// made, which the single Project Charter.htm asserted below shows.
				edit.TemplateFileName = template;
				Ui.Get<Button>(edit, "btnSave").PerformClick();
			});
			click("buttonBar_Create");
			Document page = ContentController.CurrentDocument();
			Assert.Equal("Project Charter", page.Name);
			Assert.Single(DocumentController.GetDocuments("Project Charter.htm", true));
			Assert.Equal(100000217, page.ParentID);
			IndexTermCollection terms = IndexTermController.GetTermsForDocument(page);
			Assert.Equal("Lifecycle,Charter,Budget", terms[0].Term + "," + terms[1].Term + "," + terms[2].Term);
			Assert.Equal(new[] { 100000005 }, page.RelatedDocumentsIDs);
			// The template's bytes become the page's export content, and its extension, without
			// the dot, becomes ExportedFileExt.
			Assert.Equal("charter template", Encoding.UTF8.GetString(page.GetExportContent()));
			Assert.Equal("doc", page.ExportedFileExt);

			// Its details edited later, the page keeps its template.
			Ui.WhenShown<EditPage>(delegate(EditPage edit) { Ui.Get<Button>(edit, "btnSave").PerformClick(); });
			// The page's dialog is opened directly on the saved page, and saving it without
			// touching the template must keep the stored export content.
			new EditPage(page, false).ShowDialog(_window);
			Assert.Equal("charter template", Encoding.UTF8.GetString(DocumentController.GetDocument(page.ID).GetExportContent()));
		}

		[Fact]
		public void MethodologiesAreCreatedInManageMethodologiesAndTheirMenuEntriesGoWhenDeleted()
		{
			// The chooser opens the manager from btnNew, so the manager's handler is queued inside
			// the chooser's handler.
			Ui.WhenShown<MethChooser>(delegate(MethChooser chooser)
			{
				Ui.WhenShown<MethManager>(delegate(MethManager manager)
				{
					Ui.Get<TextBox>(manager, "txtName").Text = "Project X";
					Ui.Call(manager, "btnCreate_Click", null, EventArgs.Empty);
					Ui.Call(manager, "btnSave_Click", null, EventArgs.Empty);
				});
				Ui.Call(chooser, "btnNew_Click", null, EventArgs.Empty);
				chooser.Close();
			});
			click("manageMethodologies_Click");
			ContentNode[] nodes = ContentTreeController.GetNodes();
			Assert.Equal("Project X", nodes[nodes.Length - 1].Text);
			int created = nodes[nodes.Length - 1].NodeMethodology.ID;
			// The closed manager no longer follows page work.
			Delegate progress = (Delegate)typeof(DocumentController).GetField("Progress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			Assert.DoesNotContain(progress == null ? new Delegate[0] : progress.GetInvocationList(), h => h.Target is MethManager);

			// With nothing selected, Delete and Duplicate do nothing; a duplicate shows in the tree.
			Ui.WhenShown<MethChooser>(delegate(MethChooser chooser)
			{
				ListBox list = Ui.Get<ListBox>(chooser, "lbMeths");
				// With no selection, both handlers must return without acting. Only the duplicate
				// made after this shows in the tree.
				list.SelectedIndex = -1;
				Ui.Call(chooser, "btnRemove_Click", null, EventArgs.Empty);
				Ui.Call(chooser, "btnDuplicate_Click", null, EventArgs.Empty);
				list.SelectedIndex = list.FindStringExact("Project X");
				Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning warning) { warning.AcceptButton.PerformClick(); });
				Ui.Call(chooser, "btnDuplicate_Click", null, EventArgs.Empty);
				// Duplicating runs while _inProcess is set, and the chooser is closed only when
				// that work has ended.
				Ui.Until(() => !Ui.Get<bool>(chooser, "_inProcess"));
				chooser.Close();
			});
			click("manageMethodologies_Click");
			ContentNode copy = ContentTreeController.GetNodes()[ContentTreeController.GetNodes().Length - 1];
			Assert.Equal("Project X copy (1)", copy.Text);

			// A methodology that another user removed meanwhile can't be copied or removed: that is
			// shown, and the window is given back.
			int shown = 0;
			bool usable = false;
			Ui.WhenShown<MethChooser>(delegate(MethChooser chooser)
			{
				ListBox list = Ui.Get<ListBox>(chooser, "lbMeths");
				list.SelectedIndex = list.FindStringExact("Project X copy (1)");
				// The copy is deleted behind the open chooser, which still lists it and has it
				// selected.
				MethodologyController.DeleteMethodology(copy.NodeMethodology.ID, true);
				foreach (string button in new[] { "btnDuplicate_Click", "btnRemove_Click" })
				{
					Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning warning) { warning.AcceptButton.PerformClick(); });
					// Each of the two buttons must show exactly one error, which is counted, and
					// must then leave Done enabled.
					Ui.WhenShown<Elrora.Licensing.UI.ErrorDisplay>(delegate(Elrora.Licensing.UI.ErrorDisplay error) { shown++; error.Close(); });
					Ui.Call(chooser, button, null, EventArgs.Empty);
					Ui.Until(() => !Ui.Get<bool>(chooser, "_inProcess"));
				}
				usable = Ui.Get<Button>(chooser, "btnDone").Enabled;
				chooser.Close();
			});
			click("manageMethodologies_Click");
			Assert.Equal(2, shown);
			Assert.True(usable);
			// A favourite for Project X's root page is made, so that removing the methodology is
			// seen to remove its favourite too.
			MenuControllerEx.CreateFavouritesMenuItem(nodes[nodes.Length - 1].NodeContent.ID);

			Ui.WhenShown<MethChooser>(delegate(MethChooser chooser)
			{
				ListBox list = Ui.Get<ListBox>(chooser, "lbMeths");
				list.SelectedIndex = list.FindStringExact("Project X");
				Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning warning) { warning.AcceptButton.PerformClick(); });
				Ui.Call(chooser, "btnRemove_Click", null, EventArgs.Empty);
				Ui.Until(() => !Ui.Get<bool>(chooser, "_inProcess"));
				chooser.Close();
			});
			click("manageMethodologies_Click");
			Assert.Null(MethodologyController.GetMethodology(created, true));
			Assert.Equal("", Settings.UserFavourites);
			// Only one tree node is left once both created methodologies are gone.
			Assert.Equal(1, ContentTreeController.GetNodes().Length);
		}

		[Fact]
		public void TheIndexOpensAPageThatCarriesATerm()
		{
			Ui.WhenShown<MethodologyIndex>(delegate(MethodologyIndex index)
			{
				DocumentIndex list = Ui.Get<DocumentIndex>(index, "methIndex");
				// Picking the first term and then its first page in the index dialog is what opens
				// 100000005.
				Ui.Get<ListView>(list, "lvTerms").Items[0].Selected = true;
				Ui.Get<ListView>(list, "lvDocs").Items[0].Selected = true;
			});
			click("methodologyIndex_Click");
			Assert.Equal(100000005, shown());
		}

		[Fact]
		public void TheShownMethodologiesAreExportedToAWebSiteWithANavigationTree()
		{
			byte[] template = Encoding.UTF8.GetBytes("charter template");
			// The charter is made with the template as both its content and its stored export
			// file, with the extension doc.
			Document charter = DocumentController.CreateDocument("Project Charter", 25, "Project Charter.htm", "doc", 100000217, ContentType.LifeCycle, 5,
				template, "", "", true, true, true, false, true, template, true, true, true);
			// Links to two pages' anchors on a line, and a link written with other quotes.
			Document examples = DocumentController.GetDocument(100000004);
			// Two bracketed links with anchors sit on one line, and a single-quoted href sits
			// beside a double-quoted one, so the rewriting must handle several links per line and
			// either quote style.
			examples.Content = Encoding.UTF8.GetBytes("<p><a href=\"[[100000003,pm~#list]]\">a</a> <a href=\"[[100000005,pm~#top]]\">b</a></p>\n" +
				"<p><a href='100000002.pm~'>c</a> <a href=\"100000001.pm~\">d</a></p>");
			DocumentController.SaveDocument(examples);
			// A page whose stored template is gone goes out as a page.
			Document plan = DocumentController.CreateDocument("Risk Plan", 25, "Risk Plan.htm", "doc", 100000217, ContentType.LifeCycle, 6,
				Encoding.UTF8.GetBytes("<p>Plan the risks</p>"), "", "", true, true, true, false, true, template, true, true, true);
			// Deleting the ExportDocument row leaves Risk Plan with no stored file, so the export
			// must fall back to its HTML content.
			Access.ExecuteNonQuery("DELETE FROM ExportDocument WHERE DocumentID = " + plan.ID);
			MethodologyController.CreateMethodology("Mine", "");
			ContentTreeController.RefreshContentTree();
			// The export goes beside the temp file, into its folder. The folder picker is answered
			// OK by its title, and the completion notice is accepted.
			string folder = Path.GetDirectoryName(TestData.TempFile("site"));
			Settings.UserFileExportPath = folder;
			Ui.WhenShown(delegate(Form form) { return form.Text.Contains("Browse"); }, delegate(Form form) { form.DialogResult = DialogResult.OK; });
			Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning done) { done.AcceptButton.PerformClick(); });
			System.Windows.Forms.Timer error = Ui.WhenShown<Elrora.Licensing.UI.ErrorDisplay>(delegate(Elrora.Licensing.UI.ErrorDisplay shown) { shown.Close(); });
			click("exportToWeb_Click");
			// The error timer stops once it has closed an error window, so a timer that is no
			// longer enabled means the export reported a failure.
			bool failed = !error.Enabled;
			error.Dispose();
			Assert.False(failed);
			// Each shown methodology gets a folder named after it, with the tree script and
			// leftnav.htm inside.
			string site = Path.Combine(folder, "DORVIZA Methodology");
			Assert.True(File.Exists(Path.Combine(site, "ftiens4.js")));
			Assert.Contains("f100000217 = gFld('Roadmap', '100000217.htm')", File.ReadAllText(Path.Combine(site, "leftnav.htm")));
			Assert.Contains("Welcome to DORVIZA", File.ReadAllText(Path.Combine(site, "100000001.htm")));
			string links = File.ReadAllText(Path.Combine(site, "100000004.htm"));
			// An anchored link becomes <id>.htm#anchor. The link to Starting Off becomes its
			// _content.htm page with ?a=id, opened at the top of the frames.
			Assert.Contains("href=\"100000005.htm#top\"", links);
			Assert.Contains("href=\"100000001_content.htm?a=100000001\" target=\"_top\"", links);
			// A page made from a Word template is shown as Word saves it, with its download button.
			Assert.StartsWith("<div style=\"float:right;\"><a href=\"" + charter.ID + ".doc\">", File.ReadAllText(Path.Combine(site, charter.ID + ".htm")));
			Assert.True(File.Exists(Path.Combine(folder, "Mine", "leftnav.htm")));
			Assert.Contains("Plan the risks", File.ReadAllText(Path.Combine(site, plan.ID + ".htm")));
		}

		[Fact]
		public void MethodologyDataIsImportedFromABackupFileAndCoreContentIsUpdated()
		{
			Methodology shared = MethodologyController.CreateMethodology("Shared Methods", "From another team");
			Backup backup = new Backup();
			backup.Destination = TestData.TempFile("Team.pmb");
			backup.Create();
			MethodologyController.DeleteMethodology(shared.ID, true);

			Ui.WhenShown<ImportMethData>(delegate(ImportMethData import)
			{
				Ui.Get<TextBox>(import, "txtDataFile").Text = backup.Destination;
				// The file path goes into the private _zipLocation field, and loadMeths is called
				// directly, so no file dialog is needed.
				typeof(ImportMethData).GetField("_zipLocation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(import, backup.Destination);
				Ui.Call(import, "loadMeths", backup.Destination);
				ListView list = Ui.Get<ListView>(import, "lvMeths");
				Ui.Until(() => list.Items.Count > 0);
				foreach (ListViewItem item in list.Items)
					item.Checked = item.Text == "Shared Methods";
				// Accepting the done notice also closes the import dialog, which lets
				// importData_Click return.
				Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning done) { done.AcceptButton.PerformClick(); import.Close(); });
				Ui.Call(import, "btnImport_Click", null, EventArgs.Empty);
			});
			click("importData_Click");
			ContentNode[] nodes = ContentTreeController.GetNodes();
			Assert.Equal("Shared Methods", nodes[nodes.Length - 1].Text);

			// The merge runs on a thread of its own, which leaves the window's controls to it.
			Control.CheckForIllegalCrossThreadCalls = true;
			try { click("updateContent_Click"); }
			finally { Control.CheckForIllegalCrossThreadCalls = false; }
			Assert.Null(MethodologyController.GetMethodology(25, true));
			// After the merge, methodology 25 is gone and three tree nodes remain: the two core
			// methodologies and the imported one.
			Assert.Equal(3, ContentTreeController.GetNodes().Length);
		}

		// A data file of the user's data holding "Shared Methods", which is then gone from them:
		// spoil changes its database first; with an image, a page image that can't be read.
		private static string teamFile(string spoil, bool corruptImage)
		{
			// The user database is copied while it holds Shared Methods, and the methodology is
			// then deleted, so only the copy has it.
			Methodology shared = MethodologyController.CreateMethodology("Shared Methods", "");
			string folder = Path.GetDirectoryName(TestData.TempFile("team"));
			string db = Path.Combine(folder, "DORVIZAUser.dat");
			File.Copy(Settings.UserDatasourcePath, db);
			MethodologyController.DeleteMethodology(shared.ID, true);
			if (spoil != null)
			{
				// The connection is pointed at the copy for the one statement, and
				// ResetDatasources is called before anything else reads data.
				Access.ConnectionString = Settings.ConstructExternalConnString(db);
				Access.ExecuteNonQuery(spoil, false);
				MethodologyController.ResetDatasources();
			}
			// The image entry's name is relative, as "<root page id>/plan.png". Corrupt later
			// looks that name up inside the archive.
			string image = Path.Combine(shared.DocumentID.ToString(), "plan.png");
			if (corruptImage)
			{
				Directory.CreateDirectory(Path.Combine(folder, shared.DocumentID.ToString()));
				// Sixty-four zero bytes are written as the file, placed in a folder named after
				// the page, beside the copied database.
				File.WriteAllBytes(Path.Combine(folder, image), new byte[64]);
			}
			Backup backup = new Backup();
			backup.Destination = TestData.TempFile("Team.mpm");
			backup.CreateExport(db);
			if (corruptImage)
				corrupt(backup.Destination, image);
			return backup.Destination;
		}

		// The entry's data start with a block of no known type.
		private static void corrupt(string file, string entry)
		{
			byte[] zip = File.ReadAllBytes(file);
			// ASCII decoding gives one character for each byte, so the index in the string is also
			// the byte offset of the name. The first match is the entry's local header, which
			// comes before the archive's central directory.
			int name = Encoding.ASCII.GetString(zip).IndexOf(entry);
			// In a ZIP local header, the name is preceded by the two-byte extra-field length,
			// whose low byte is at name - 2. The name's offset plus its length plus that length
			// gives the first byte of the entry's data. Only the low byte is read, so the extra
			// field is taken to be shorter than 256 bytes.
			zip[name + entry.Length + zip[name - 2]] = 7;
			File.WriteAllBytes(file, zip);
		}

		// Opens Import Methodology Data on a file and, when asked, imports "Shared Methods" from it:
		// whether a problem was reported, the import said to be done, and the dialog left usable.
		private bool[] importFrom(string file, bool import)
		{
			bool reported = false, succeeded = false, usable = false;
			Ui.WhenShown<ImportMethData>(delegate(ImportMethData dialog)
			{
				// A problem counts as reported when a licensing-library error display or a form of
				// type MessageBoxForm shows. Either one is closed, so the dialog can go on.
				System.Windows.Forms.Timer problem = Ui.WhenShown(delegate(Form form) { return form is Elrora.Licensing.UI.ErrorDisplay || form.GetType().Name == "MessageBoxForm"; },
					delegate(Form form) { reported = true; form.Close(); });
				System.Windows.Forms.Timer done = Ui.WhenShown<OptionalWarning>(delegate(OptionalWarning shown) { succeeded = true; shown.AcceptButton.PerformClick(); });
				typeof(ImportMethData).GetField("_zipLocation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(dialog, file);
				Ui.Get<TextBox>(dialog, "txtDataFile").Text = file;
				Ui.Call(dialog, "loadMeths", file);
				ListView list = Ui.Get<ListView>(dialog, "lvMeths");
				// Loading may end in a report instead of a list, so the wait stops on either, and
				// only once the dialog is no longer busy.
				Ui.Until(() => (reported || list.Items.Count > 0) && !Ui.Get<bool>(dialog, "_inProgress"));
				if (import && !reported)
				{
					foreach (ListViewItem item in list.Items)
						item.Checked = item.Text == "Shared Methods";
					Ui.Call(dialog, "btnImport_Click", null, EventArgs.Empty);
					Ui.Until(() => !Ui.Get<bool>(dialog, "_inProgress"));
				}
				// The success notice can come after the import's work ends, so the test waits up
				// to one second for it before reading succeeded.
				DateTime settled = DateTime.Now.AddSeconds(1);
				Ui.Until(() => succeeded || DateTime.Now > settled);
				// Disposing the two timers keeps them from catching dialogs shown by later calls.
				problem.Dispose();
				done.Dispose();
				// Usable means the dialog is still open and not busy after whatever it reported.
				usable = dialog.Visible && !Ui.Get<bool>(dialog, "_inProgress");
				dialog.Close();
			});
			click("importData_Click");
			return new[] { reported, succeeded, usable };
		}

		[Fact]
		public void FilesThatCannotBeImportedAreReportedAndTheImportDialogStaysUsable()
		{
			string notes = TestData.TempFile("notes.txt");
			File.WriteAllText(notes, "just notes");
			// A plain text file is reported, not imported, and the dialog stays open for another
			// try.
			Assert.Equal(new[] { true, false, true }, importFrom(notes, false));

			// A data file whose database can't be read, or brought up to date.
			string unreadable = teamFile(null, false);
			// Corrupting the database entry inside the archive leaves the archive itself readable.
			corrupt(unreadable, "DORVIZAUser.dat");
			Assert.Equal(new[] { true, false, true }, importFrom(unreadable, false));
			Assert.Equal(new[] { true, false, true }, importFrom(teamFile("DROP TABLE DatabaseVersion", false), false));
			Assert.Equal(Settings.Datasource, Access.ConnectionString);

			// One whose page image can't be read, or whose methodology can't be copied, imports
			// nothing and is not said to be done.
			Assert.Equal(new[] { true, false, true }, importFrom(teamFile(null, true), true));
			Assert.Equal(new[] { true, false, true }, importFrom(teamFile("DROP TABLE RelatedDocument", false), true));
			Assert.Equal(Settings.Datasource, Access.ConnectionString);

			// Import waits while a chosen file is read.
			bool importWhileReading = true;
			string good = teamFile(null, false);
			Ui.WhenShown<ImportMethData>(delegate(ImportMethData dialog)
			{
				// The open-file dialog is found by its title. The path goes into the combo box
				// whose text does not start with "DORVIZA ", and then Open is pressed.
				Ui.WhenShown(delegate(Form form) { return form.Text == "Import DORVIZA Data"; }, delegate(Form form)
				{
					foreach (Control c in form.Controls)
						if (c.GetType() == typeof(ComboBox) && !c.Text.StartsWith("DORVIZA "))
							c.Text = good;
					foreach (Control c in form.Controls)
						if (c is Button && c.Text.Replace("&", "") == "Open")
							((Button)c).PerformClick();
				});
				Ui.Call(dialog, "btnBrowse_Click", null, EventArgs.Empty);
				// Read right after browsing returns, while the chosen file is still being read.
				// Import must be disabled then.
				importWhileReading = Ui.Get<Button>(dialog, "btnImport").Enabled;
				Ui.Until(() => !Ui.Get<bool>(dialog, "_inProgress"));
				dialog.Close();
			});
			click("importData_Click");
			Assert.False(importWhileReading);
		}

		[Fact]
		public void ABackupIsRestoredAtTheNextStart()
		{
			// The backup dialog reports OK when the backup file is written, and the dialog's
			// private _backup gives its destination.
			BackupProgress backup = new BackupProgress(BackupOperation.Backup, TestData.TempFile("Before.pmb"));
			Assert.Equal(DialogResult.OK, backup.ShowDialog());
			DocumentController.DeleteDocument(new DocumentBase(100000004));

			BackupProgress restore = new BackupProgress(BackupOperation.Restore, Ui.Get<Backup>(backup, "_backup").Destination);
			// A restore only stages the backup. The deleted page stays gone until
			// ApplyPendingRestore runs, which then brings it back and clears TempRestorePath.
			Assert.Equal(DialogResult.OK, restore.ShowDialog());
			Assert.False(DocumentController.DocumentExists(100000004, true));
			App.ApplyPendingRestore();
			Assert.True(DocumentController.DocumentExists(100000004, true));
			Assert.Equal("", Settings.TempRestorePath);
		}

		[Fact]
		public void TheOptionsHideMethodologiesAndTheAboutBoxShowsTheLicenceWhoseRegistrationIsRefused()
		{
			MethodologyController.CreateMethodology("Mine", "");
			ContentTreeController.RefreshContentTree();
			Assert.Equal(2, ContentTreeController.GetNodes().Length);
			Ui.WhenShown<ShowSettings>(delegate(ShowSettings settings)
			{
				Ui.WhenShown<HideMethodologies>(delegate(HideMethodologies hide)
				{
					// Unticking the second item hides Mine, so only DORVIZA Methodology stays in
					// the tree.
					Ui.Get<CheckedListBox>(hide, "lbMeths").SetItemChecked(1, false);
					hide.AcceptButton.PerformClick();
				});
				Ui.Call(settings, "btnHideMethodologies_Click", null, EventArgs.Empty);
				// The history trackbar's value is saved as HistoryPageCount when the settings
				// dialog is closed.
				Ui.Get<TrackBar>(settings, "spinHistory").Value = 3;
				Ui.Call(settings, "btnClose_Click", null, EventArgs.Empty);
			});
			click("buttonBar_Settings");
			Assert.Equal("DORVIZA Methodology", ContentTreeController.GetNodes()[0].Text);
			Assert.Equal(1, ContentTreeController.GetNodes().Length);
			Assert.Equal(3, Settings.HistoryPageCount);

			Ui.WhenShown<ShowSettings>(delegate(ShowSettings about)
			{
				// The registration label shows the licence's name and company on two lines, with
				// the serial number beside them.
				Assert.Equal("Pat Tester" + Environment.NewLine + "Test Works", Ui.Get<Label>(about, "lblRegInfo").Text);
				Assert.Equal("SN-0001", Ui.Get<Label>(about, "lblSerialNumber").Text);
				Ui.Call(about, "btnRegister_Click", null, EventArgs.Empty);
				// After Register is clicked, the serial number is unchanged.
				Assert.Equal("SN-0001", Ui.Get<Label>(about, "lblSerialNumber").Text);
				about.Close();
			});
			click("about_Click");
		}

		[Fact]
		public void ThePageIsPrintedAndItsPageSetupShownOnTheStandInDevice()
		{
			// The test asserts only that Print is enabled and that both handlers return without
			// throwing.
			Assert.True(Ui.Get<DORVIZAMainMenuEx>(_window, "_menu").MPMMMPrintMenuItem.Enabled);
			click("print_Click");
			click("pageSetup_Click");
		}
	}
}
