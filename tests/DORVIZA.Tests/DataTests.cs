/*
 * Runs the controllers for methodologies, pages, links, images, index terms and related pages
 * against the seeded data that TestData.Fresh prepares, and xUnit builds a new instance for each
 * fact. The facts refer to seeded pages by ID and check each change by reading it back through the
 * same controllers, so every assertion covers a write and a read. One fact points
 * Access.ConnectionString at a copy of the program database and passes false to the calls that
 * take a database flag; its assertions show that true and false reach different databases.
 */
using System;
using System.IO;
using System.Text;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// Methodologies, pages, links, index terms and related pages, through the business layer down
	/// to the database file.
	/// </summary>
	public class DataTests
	{
		public DataTests()
		{
			TestData.Fresh();
		}

		[Fact]
		public void MethodologyIsCreatedRenamedAndDeletedWithItsPages()
		{
			Methodology m = MethodologyController.CreateMethodology("Agile", "Short cycles");
			// The name lookup ignores case. Creating a methodology also creates its top-level
			// page, whose ID becomes the methodology's DocumentID.
			Assert.True(MethodologyController.NameExists("agile"));
			DocumentBase root = DocumentController.GetTopLevelEx(m.ID, true);
			Assert.Equal(root.ID, m.DocumentID);

			m.Name = "Agile & Lean";
			MethodologyController.SaveMethodology(m);
			Assert.Equal("Agile & Lean", MethodologyController.GetMethodology(m.ID, true).Name);

			MethodologyController.DeleteMethodology(m.ID, true);
			// Deleting with true also removes the methodology's pages, so the root page is gone as
			// well.
			Assert.Null(MethodologyController.GetMethodology(m.ID, true));
			Assert.False(DocumentController.DocumentExists(root.ID, true));
		}

		[Fact]
		public void PageIsCreatedSavedMovedCopiedWithChildrenAndDeleted()
		{
			byte[] html = Encoding.UTF8.GetBytes("<html><body><p>Risk log</p></body></html>");
			Document page = DocumentController.CreateDocument("Risk Log", 25, "Risk Log.htm", "", 100000003, ContentType.Template,
				DocumentController.GetNextChildSequence(new DocumentBase(100000003)), html, "Risks", "risk", true, true, true, false, false, null, true, true, true);
			Document child = DocumentController.CreateDocument("Risk Example", 25, "Risk Example.htm", "", page.ID, ContentType.Template,
				1, html, "", "", true, true, true, false, false, null, true, true, true);
			Assert.Equal("<html><body><p>Risk log</p></body></html>", TestData.Html(DocumentController.GetDocument(page.ID)));
			// GetNextChildSequence gave 1, so Templates (100000003) had no children in the seeded
			// data.
			Assert.Equal(1, DocumentController.GetDocument(page.ID).Sequence);

			page.Name = "Risk Register";
			page.Content = Encoding.UTF8.GetBytes("<html><body>Register</body></html>");
			DocumentController.SaveDocument(page);
			Document saved = DocumentController.GetDocument(page.ID);
			Assert.Equal("Risk Register", saved.Name);
			Assert.Contains("Register", TestData.Html(saved));

			// Moving under another parent takes that parent's type, and the child follows.
			Document moved = DocumentController.MoveDocument(page, new DocumentBase(100000002));
			Assert.Equal(100000002, moved.ParentID);
			// The moved page's child takes LifeCycle, the type of its new parent 100000002.
			Assert.Equal(ContentType.LifeCycle, DocumentController.GetDocument(child.ID).DocumentType);

			Document copy = DocumentController.CopyDocument(moved, new DocumentBase(100000004), true, false);
			Assert.NotEqual(moved.ID, copy.ID);
			DocumentBaseCollection copyKids = DocumentController.GetChildren(copy);
			Assert.Equal(1, copyKids.Count);
			Assert.Equal("Risk Example", copyKids[0].Name);
			// The copy under Examples (100000004) brings its child along, and the child takes that
			// parent's type, CaseStudy.
			Assert.Equal(ContentType.CaseStudy, copyKids[0].DocumentType);

			DocumentController.DeleteDocument(moved, true);
			Assert.False(DocumentController.DocumentExists(moved.ID, true));
			Assert.False(DocumentController.DocumentExists(child.ID, true));
			// The copy's child is a row of its own, so deleting the moved page and its child
			// leaves it in place.
			Assert.True(DocumentController.DocumentExists(copyKids[0].ID, true));

			// A page moved to another methodology takes its sub-pages along.
			Methodology other = MethodologyController.CreateMethodology("Other", "");
			DocumentController.MoveDocumentsToNewMethodology(copy, other.ID);
			Assert.Equal(other.ID, DocumentController.GetDocument(copy.ID).MethodologyID);
			Assert.Equal(other.ID, DocumentController.GetDocument(copyKids[0].ID).MethodologyID);
		}

		[Fact]
		public void DeletingAPageWithoutItsChildrenLiftsThemToTheTopAndResequencesSiblings()
		{
			DocumentBase lifecycle = new DocumentBase(100000002);
			DocumentController.DeleteDocument(lifecycle, false);
			Document initiation = DocumentController.GetDocument(100000005);
			// A ParentID of -1 marks a top-level page, and page 100000005 is lifted there when its
			// parent is deleted without its children.
			Assert.Equal(-1, initiation.ParentID);
			// Templates and Examples close the gap left at sequence 2 under the roadmap.
			Assert.Equal(2, new DocumentBase(100000003).Sequence);
			Assert.Equal(3, new DocumentBase(100000004).Sequence);
		}

		[Fact]
		public void LinksAreRebuiltFromThePageHtml()
		{
			Document welcome = DocumentController.GetDocument(100000001);
			DocumentLinkCollection links = DocumentLinkController.CreateForDocument(welcome, TestData.Html(welcome));
			Assert.Equal(2, links.Count);
			Assert.True(DocumentLinkController.IsLinkedTo(new DocumentBase(100000002)));
			// The Welcome page's HTML links to 100000002 and 100000003, so Templates is linked to
			// from page 100000001.
			Assert.Equal(100000001, DocumentLinkController.ListLinkedToDocumentLinks(new DocumentBase(100000003))[0].ID);

			// Plain page names are looked up when asked to.
			links = DocumentLinkController.CreateForDocument(welcome, "<a href=\"Examples.htm\">x</a><a href=\"http://x/1.htm\">y</a>", true);
			// The http address is not stored as a link, and rebuilding replaces the earlier links,
			// so only Examples.htm, resolved to 100000004, remains and 100000002 is no longer
			// linked.
			Assert.Equal(1, links.Count);
			Assert.Equal(100000004, DocumentLinkController.ListDocumentLinks(welcome)[0].LinkedDocumentID);
			Assert.False(DocumentLinkController.IsLinkedTo(new DocumentBase(100000002)));

			// Html with no links clears them.
			Assert.Null(DocumentLinkController.CreateForDocument(welcome, "<p>none</p>"));
			// For HTML with no links, CreateForDocument returns null rather than an empty
			// collection, and the stored links are deleted.
			Assert.False(DocumentLinkController.HasDocumentLinks(welcome));
		}

		[Fact]
		public void AnImportedHtmlFilesWebLinkOpensOutside()
		{
			bool externalImages;
			string html = DocumentController.MakeHtmlEditorSafe("", "<p>See <a href=\"http://www.example.com/\">the site</a>.</p>", true, out externalImages);
			// The third argument being true adds target="_blank" to an external link and leaves
			// the rest of the markup unchanged.
			Assert.Equal("<p>See <a href=\"http://www.example.com/\" target=\"_blank\">the site</a>.</p>", html);
		}

		[Fact]
		public void LinksTermsAndImagesAreReadAndWrittenInTheDatabaseTheyBelongTo()
		{
			// The program's database, as a copy; Templates is left there alone.
			string main = TestData.TempFile("DORVIZA.dat");
			File.Copy(Settings.DatasourcePath, main);
			Access.ConnectionString = Settings.ConstructExternalConnString(main);
			// This delete goes to the user database, so in the copy Welcome still links to
			// 100000003 as its second link.
			DocumentController.DeleteDocument(new DocumentBase(100000003));
			Document welcome = DocumentController.GetDocument(100000001, false);
			DocumentLinkCollection links = DocumentLinkController.CreateForDocument(welcome, TestData.Html(welcome));
			Assert.Equal(2, links.Count);
			Assert.Equal(100000003, new DocumentLink(links[1].ID, false).LinkedDocumentID);
			Access.ExecuteNonQuery("DELETE FROM IndexTermDocument");
			// Emptying IndexTermDocument through Access.ExecuteNonQuery does not empty what a term
			// read with false sees, so the two calls go to different databases.
			Assert.True(IndexTermController.ListTerms(false)[0].HasDocuments());
			IndexTermController.CreateTerm("Budget", false);
			Assert.True(IndexTermController.TermExists("Budget", false));
			// A term created with false is found with false and not with true.
			Assert.False(IndexTermController.TermExists("Budget", true));

			// A user's page takes its images from its HTML, and a page without one has none.
			File.WriteAllBytes(Path.Combine(Settings.UserHtmlResourcesPath, "pic.png"), new byte[] { 1, 2, 3 });
			Document page = DocumentController.CreateDocument("Risk Log", 25, "Risk Log.htm", "", 100000217, ContentType.Template, 5,
				Encoding.UTF8.GetBytes("<img src=\"pic.png\">"), "", "", true, true, true, false, false, null, true, true, true);
			Assert.Equal(1, DocumentImageController.CreateForDocument(page, Settings.UserHtmlResourcesPath).Count);
			// The image file is taken into the page's own folder, Resources/<page ID>, and the
			// stored HTML is rewritten to point at it.
			Assert.Contains(Path.Combine("Resources", page.ID.ToString(), "pic.png"), TestData.Html(DocumentController.GetDocument(page.ID)));
			page.Content = Encoding.UTF8.GetBytes("<p>none</p>");
			Assert.Empty(DocumentImageController.CreateForDocument(page, Settings.UserHtmlResourcesPath));
			// page.Content is changed without a save. CreateForDocument works from the object's
			// content and replaces the stored rows, so ListForDocument then finds none.
			Assert.Empty(DocumentImageController.ListForDocument(page));
		}

		[Fact]
		public void IndexTermsSetOnAPageAreFoundAgain()
		{
			IndexTerm term = IndexTermController.CreateTerm("Stakeholders");
			IndexTermCollection terms = new IndexTermCollection();
			terms.Add(term);
			// The existing term is found although the name is in lower case, so the page gets one
			// new term and one shared term.
			terms.Add(IndexTermController.ReadForTerm("lifecycle", true));
			IndexTermController.SetTermsForDocument(terms, new DocumentBase(100000004));

			IndexTerm found = IndexTermController.ReadForTerm("stakeholders", true);
			Assert.Equal(term.ID, found.ID);
			Assert.Equal(2, IndexTermController.GetTermsForDocument(new DocumentBase(100000004)).Count);
			DocumentBaseCollection pages = IndexTermController.GetDocumentsForTerm(IndexTermController.ReadForTerm("Lifecycle", true), 25, true);
			// The Lifecycle term was already on Project Initiation and Project Lifecycle and now
			// also on Examples, and the expected order is alphabetical.
			Assert.Equal(new[] { "Examples", "Project Initiation", "Project Lifecycle" }, new[] { pages[0].Name, pages[1].Name, pages[2].Name });
			Assert.True(found.HasDocuments());
			// Stakeholders is used only by page 100000004, so it has no other pages.
			Assert.False(found.HasOtherDocuments(100000004));

			IndexTermController.DeleteTermsForDocument(new DocumentBase(100000004));
			IndexTermController.RemoveUnusedTerms(true);
			Assert.False(IndexTermController.TermExists("Stakeholders", true));
			// RemoveUnusedTerms drops Stakeholders once the page's terms are gone, but it keeps
			// Lifecycle, which other pages still use.
			Assert.True(IndexTermController.TermExists("Lifecycle", true));
		}

		[Fact]
		public void RelatedPagesAreSetReplacedAndRemovedWithThePage()
		{
			DocumentBase templates = new DocumentBase(100000003);
			DocumentController.AddRelatedTopics(templates, new[] { 100000004, 100000005 });
			Assert.Equal(new[] { 100000004, 100000005 }, templates.RelatedDocumentsIDs);
			DocumentController.AddRelatedTopics(templates, new[] { 100000001 });
			// The second call replaces the list, so its first entry is now page 100000001,
			// Starting Off.
			Assert.Equal("Starting Off", templates.RelatedDocuments[0].Name);

			DocumentController.DeleteDocument(new DocumentBase(100000001));
			// The same templates object shows the delete, so RelatedDocumentsIDs is not kept from
			// an earlier read.
			Assert.Empty(templates.RelatedDocumentsIDs);
			Assert.Empty(new DocumentBase(100000002).RelatedDocumentsIDs);
		}

		[Fact]
		public void MissingRowsAndUnsavedObjectsAreRefused()
		{
			Assert.Throws<DocumentNotFoundException>(() => DocumentController.GetDocument(123));
			Assert.Null(MethodologyController.GetMethodology(99, true));
			// An unknown page ID throws, but an unknown methodology or page name gives null.
			Assert.Null(DocumentController.GetDocumentByName("Nowhere.htm", true));

			Document orphan = DocumentController.GetDocument(100000004).Copy();
			orphan.ID = 123;
			// A page whose ID has no row is refused with ArgumentException rather than inserted.
			Assert.Throws<ArgumentException>(() => DocumentController.SaveDocument(orphan));
		}
	}
}
