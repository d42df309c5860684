using System.IO;
using System.Text;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using Xunit;

namespace DORVIZA.Tests
{
	/// <summary>
	/// Importing methodologies from another database file, merging core content, exporting a page
	/// and updating a database from an older version.
	/// </summary>
	public class ImportExportTests
	{
		public ImportExportTests()
		{
			TestData.Fresh();
		}

		private static Document find(int methodologyID, string name)
		{
			foreach (DocumentBase d in DocumentController.ListForMethodology(methodologyID, true))
				if (d.Name == name)
					return DocumentController.GetDocument(d.ID);
			return null;
		}

		[Fact]
		public void MethodologiesImportFromAnotherFileWithTheirTreeLinksTermsAndRelatedPages()
		{
			// A top-level page before the root page: the root stays the copy of the root.
			DocumentController.CreateDocument("Checklist", 25, "Checklist.htm", "", -1, ContentType.LifeCycle, 0,
				Encoding.UTF8.GetBytes("<p>Check</p>"), "", "", true, true, true, false, false, null, true, true, false);
			// A shortcut to Examples, with a page of its own under it, which is not copied either.
			Access.ExecuteNonQuery("INSERT INTO Document (ID, Name, MethodologyID, ParentID, ShortcutID, DocumentTypeID, Sequence) VALUES (100000300, 'Examples', 25, 100000217, 100000004, 2, 9)");
			Access.ExecuteNonQuery("INSERT INTO Document (ID, Name, MethodologyID, ParentID, DocumentTypeID, Sequence, Content) VALUES (100000301, 'Under', 25, 100000300, 2, 1, CAST('<a href=\"100000004.pm~\">x</a>' AS BLOB))");
			DocumentLinkController.CreateForDocument(DocumentController.GetDocument(100000301), "<a href=\"100000004.pm~\">x</a>");
			DocumentController.AddRelatedTopics(new DocumentBase(100000301), new[] { 100000004 });
			string source = TestData.TempFile("Other.dat");
			File.Copy(Settings.UserDatasourcePath, source);
			MethodologyCollection available = MethodologyController.ListFromExternalSource(source);
			Assert.Equal(2, available.Count);
			MethodologyCollection chosen = new MethodologyCollection();
			chosen.Add(available[0]);

			MethodologyController.ImportMethodologies(chosen, source, Settings.UserDatasourcePath, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath);

			Assert.Equal(Settings.Datasource, Access.ConnectionString);
			Assert.Equal(3, MethodologyController.ListAll(true).Count);
			MethodologyCollection all = MethodologyController.ListAll(true);
			int newID = all[0].ID == 25 ? all[1].ID : all[0].ID;
			Assert.Equal("DORVIZA Methodology", MethodologyController.GetMethodology(newID, true).Name);
			Document welcome = find(newID, "Starting Off");
			Document lifecycle = find(newID, "Project Lifecycle");
			Assert.Contains("href=\"" + lifecycle.ID + ".pm~\"", TestData.Html(welcome));
			Assert.Equal(find(newID, "Roadmap").ID, welcome.ParentID);
			Assert.Equal(new[] { lifecycle.ID }, welcome.RelatedDocumentsIDs);
			Assert.Equal(1, IndexTermController.GetTermsForDocument(lifecycle).Count);
			Methodology imported = MethodologyController.GetMethodology(newID, true);
			Assert.Equal(find(newID, "Roadmap").ID, imported.DocumentID);
			Assert.Equal(find(newID, "Roadmap").ID, imported.HomeID);
			Assert.Equal(find(newID, "Roadmap").ID, imported.RoadmapID);
			Assert.Equal(0, (int)Access.ExecuteScalar("SELECT COUNT(*) FROM RelatedDocument WHERE DocumentID = -1", null, true));

			// Listing another file's pages leaves the data where they were.
			Assert.Equal(9, MethodologyController.ListPagesFromExternalSource(source, 25).Length);
			Assert.Equal(Settings.Datasource, Access.ConnectionString);
			Assert.Equal(10, MethodologyController.ListAllPagesFromExternalSource(source).Length);
			Assert.Equal(Settings.Datasource, Access.ConnectionString);
			// A cancel while the tree is copied ends that import: here once Project Lifecycle is
			// copied (the fifth event of that step), before its sub-page.
			int events = 0;
			ImportProgressEventHandler cancel = delegate(object sender, ImportProgressEventArgs e) { if (e.Status == "Building content tree" && ++events == 5) MethodologyController.Cancel = true; };
			MethodologyController.ImportProgess += cancel;
			try { MethodologyController.ImportMethodologies(chosen, source, Settings.UserDatasourcePath, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath); }
			finally { MethodologyController.ImportProgess -= cancel; }
			Assert.False(MethodologyController.Cancel);
			Assert.Equal(Settings.Datasource, Access.ConnectionString);

			// A cancel in a later step ends the import in the step that sees it: no step runs after.
			bool ranOn = false;
			cancel = delegate(object sender, ImportProgressEventArgs e) { if (e.Status == "Updating links") MethodologyController.Cancel = true; ranOn |= e.Status == "Updating index terms" || e.Status == "Finished"; };
			MethodologyController.ImportProgess += cancel;
			try { MethodologyController.ImportMethodologies(chosen, source, Settings.UserDatasourcePath, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath); }
			finally { MethodologyController.ImportProgess -= cancel; }
			Assert.False(ranOn);
		}

		[Fact]
		public void MergingCoreContentReplacesTheCoreMethodologiesAndKeepsTheDefaultsValid()
		{
			Methodology mine = MethodologyController.CreateMethodology("Mine", "");
			MethodologyController.MergeMethodologyContent();

			Assert.Null(MethodologyController.GetMethodology(25, true));
			MethodologyCollection core = MethodologyController.ListCoreMethodologies(true);
			Assert.Equal(2, core.Count);
			Assert.NotNull(MethodologyController.GetMethodology(Settings.DefaultMethodologyID, true));
			Assert.NotNull(MethodologyController.GetMethodology(Settings.SystemMethodologyID, true));
			Assert.Equal("Mine", MethodologyController.ListNoneCoreMethodologies(true)[0].Name);
			Assert.NotNull(find(core[1].ID, "Project Initiation"));
			// Each one is its source's tree: as many pages, and the copy of its root as root.
			foreach (Methodology source in MethodologyController.ListCoreMethodologies(false))
			{
				Methodology merged = null;
				foreach (Methodology m in core)
					if (m.Name == source.Name)
						merged = m;
				Assert.Equal(DocumentController.ListForMethodology(source.ID, false).Count, DocumentController.ListForMethodology(merged.ID, true).Count);
				Assert.Equal(DocumentController.GetDocument(source.DocumentID, false).Name, DocumentController.GetDocument(merged.DocumentID).Name);
			}

			// A default that is the user's own survives; the system methodology still falls back.
			Settings.DefaultMethodologyID = mine.ID;
			MethodologyController.MergeMethodologyContent();
			Assert.Equal(mine.ID, Settings.DefaultMethodologyID);
			Assert.NotNull(MethodologyController.GetMethodology(Settings.SystemMethodologyID, true));
		}

		[Fact]
		public void APageIsExportedWithoutItsLinksOrItsStoredExportFile()
		{
			// Pages sit in a layout table whose outer cells hold navigation.
			Document lifecycle = DocumentController.GetDocument(100000002);
			lifecycle.Content = Encoding.UTF8.GetBytes("<table><tr><td>nav</td><td><p>Go to <a href=\"100000005.pm~\">Project Initiation</a></p>" +
				"<table><tr><td><img src=\"up-link.gif\"></td></tr></table></td><td>side</td></tr></table>");
			DocumentController.SaveDocument(lifecycle);
			string path = TestData.TempFile("100000002.htm");
			DocumentController.ExportDocument(DocumentController.GetDocument(100000002), path);
			Assert.Equal("<p>Go to Project Initiation</p></table>", File.ReadAllText(path));
			// A page without one is exported as it is.
			DocumentController.ExportDocument(DocumentController.GetDocument(100000001), path);
			Assert.Equal("<html><body><h1>Welcome to DORVIZA</h1><p>Read the Project Lifecycle or see the Templates.</p></body></html>", File.ReadAllText(path));

			Document examples = DocumentController.GetDocument(100000004);
			DocumentController.SaveExportContent(examples, Encoding.UTF8.GetBytes("stored file"), ".doc");
			DocumentController.ExportDocument(DocumentController.GetDocument(100000004), path);
			Assert.Equal("stored file", File.ReadAllText(path));
			Assert.Equal("doc", DocumentController.GetDocument(100000004).ExportedFileExt);
		}

		[Fact]
		public void AnOlderDatabaseIsUpdatedToTheCurrentVersion()
		{
			Access.ExecuteNonQuery("DROP TABLE DatabaseVersion");
			Access.ExecuteNonQuery("ALTER TABLE Methodology DROP COLUMN DocumentID");
			Assert.Equal(0, Access.GetDatabaseVersion(true));
			Assert.True(DatabaseUpdateController.IsDatabaseUpdateRequired(true));

			DatabaseUpdateController.UpdateDatabase(true);

			Assert.False(DatabaseUpdateController.IsDatabaseUpdateRequired(true));
			Methodology m = MethodologyController.GetMethodology(25, true);
			Document home = DocumentController.GetDocument(m.DocumentID);
			Assert.Equal("DORVIZA Methodology home page", home.Name);
			Assert.Equal(home.ID, DocumentController.GetDocument(100000217).ParentID);
			Assert.Equal(-1, MethodologyController.GetMethodology(20, true).DocumentID);
			Assert.Equal("", Settings.HiddenMethodologies);

			// An older file that is not the user's own is counted in itself: its top-level
			// Templates page gets its folder there.
			string old = TestData.TempFile("Old.dat");
			File.Copy(Settings.DatasourcePath, old);
			Access.ConnectionString = Settings.ConstructExternalConnString(old);
			Access.ExecuteNonQuery("DROP TABLE DatabaseVersion", false);
			Access.ExecuteNonQuery("ALTER TABLE Methodology DROP COLUMN DocumentID", false);
			Access.ExecuteNonQuery("UPDATE Document SET ParentID = NULL WHERE ID = 100000003", false);
			DatabaseUpdateController.UpdateDatabase(false);
			Assert.Equal("Templates", DocumentController.GetDocument(DocumentController.GetDocument(100000003, false).ParentID, false).Name);
		}
	}
}
