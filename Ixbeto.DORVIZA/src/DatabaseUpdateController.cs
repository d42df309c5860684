/*
 * Brings a document database up to the schema version in DATABASE_VERSION. It runs each pending
 * upgrade step in order, then writes the new number into the DatabaseVersion table. The only step
 * so far, for version one, creates that table, adds a DocumentID column to Methodology and
 * rebuilds the document tree. The system methodology is hung under its Roadmap.htm page, and every
 * other methodology gets a generated home-page folder with typed holder folders beneath it.
 * Callers check IsDatabaseUpdateRequired, then call UpdateDatabase with the same userDB flag,
 * which every query and save passes on to pick the database.
 */
namespace Ixbeto.DORVIZA
{
	using System;
	using System.Data;
	using System.Data.OleDb;

	using Ixbeto.DORVIZA.Data;
	using Ixbeto.DORVIZA.Config;

	[System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DatabaseUpdateController
	{
		/// <summary>
		/// Target schema version; raising it needs a matching case in UpdateDatabase's switch,
		/// keyed by the version being upgraded from.
		/// </summary>
		const int DATABASE_VERSION = 1;
		const string TABLE_NAME = "DatabaseVersion";

		/// <summary>
		/// True whenever the stored version differs from the target, including a stored version
		/// above the target.
		/// </summary>
		public static bool IsDatabaseUpdateRequired(bool userDB)
		{
			return DATABASE_VERSION != DatabaseUpdateController.GetDatabaseVersion(userDB);
		}

		public static void UpdateDatabase(bool userDB)
		{
			int currentVersion = DatabaseUpdateController.GetDatabaseVersion(userDB);
			// Runs one step per missing version, starting from the stored one; e.g. stored 0 with
			// target 1 runs only case 0, while a stored version equal to or above the target skips
			// the loop entirely.
			for (int i = currentVersion; i < DATABASE_VERSION; i++)
			{
				switch (i)
				{
					case (0):
						UpdateToVersion_One(userDB);
						break;
					default:
						break;
				}
			}
			// Runs even when no step ran; it relies on the DatabaseVersion table and its single
			// row, which the version-one step creates.
			string updateSql = string.Format("update {0} set Version = {1}", TABLE_NAME, DATABASE_VERSION);
			Access.ExecuteNonQuery(updateSql, userDB);
		}

		private static int GetDatabaseVersion(bool userDB)
		{
			return Access.GetDatabaseVersion(userDB);
		}

		#region UpdateToVersion_One

		/// <summary>
		/// Updates the database to version "One".
		/// </summary>
		private static void UpdateToVersion_One(bool userDB)
		{
			System.Diagnostics.Trace.WriteLine("UpdateToVersion_One");
			// The version table starts with one row holding 0; UpdateDatabase overwrites it with
			// the target number once the steps finish.
			string updateSql = string.Format("create table {0} (Version Integer not null )", TABLE_NAME);
			Access.ExecuteNonQuery(updateSql, userDB);
			updateSql = string.Format("insert into {0} values (0)", TABLE_NAME);
			Access.ExecuteNonQuery(updateSql, userDB);

			// The column must exist before the methodology saves below store DocumentID values.
			updateSql = "ALTER TABLE Methodology ADD COLUMN DocumentID Number";
			Access.ExecuteNonQuery(updateSql, userDB);
			// The system methodology is handled first and on its own; the loop below skips it by
			// ID.
			Version_One_UpdateCoreMethodology(userDB);

			MethodologyCollection methList = MethodologyController.ListAll(userDB);
			foreach (Methodology meth in methList)
			{
				if (meth.ID != Settings.SystemMethodologyID)
				{
					Version_One_UpdateCustomMethodology(meth, userDB);
				}
			}
			//clear out the hiddenList
			Settings.HiddenMethodologies = "";
		}

		/// <summary>
		/// Gives a non-system methodology a root folder document, points the methodology at it and
		/// files its top-level documents under that root. The root is created with parent 0 and
		/// sequence 0, and the same UTF-8 text is passed for both data arguments.
		/// </summary>
		private static void Version_One_UpdateCustomMethodology(Methodology meth, bool userDB)
		{
			byte[] data = System.Text.Encoding.UTF8.GetBytes("Methodology home page for the " + meth.Name + " methodology");
			string name = meth.Name + " home page";
			DocumentBase newRoot = DocumentController.CreateDocument(name, meth.ID, name + ".htm", "doc", 0, ContentType.Folder,
				0, data, "", "", true, false, true, true, false, data, true, userDB, true);
			meth.DocumentID = newRoot.ID;
			meth.Save();

			// An existing Introduction.htm of this methodology moves under the new root; if there
			// is none, the step is skipped.
			DocumentBase doc = DocumentController.GetDocumentByMethodology("Introduction.htm", meth.ID, userDB);
			if (doc != null)
			{
				Document theDoc = DocumentController.GetDocument(doc.ID, userDB);
				theDoc.ParentID = meth.DocumentID;
				theDoc.Save();
			}

			// Holders get sequences 0 to 5 under the root, the same order given to the system
			// methodology's sections; each is created only if documents of its type are still
			// top-level.
			Version_One_CreateDocumentHolder("Starting Off", ContentType.StartingOff, meth.ID, newRoot.ID, 0, userDB);
			Version_One_CreateDocumentHolder("Project Lifecycle", ContentType.LifeCycle, meth.ID, newRoot.ID, 1, userDB);
			Version_One_CreateDocumentHolder("Templates", ContentType.Template, meth.ID, newRoot.ID, 2, userDB);
			Version_One_CreateDocumentHolder("Case Studies", ContentType.CaseStudy, meth.ID, newRoot.ID, 3, userDB);
			Version_One_CreateDocumentHolder("Tutorial", ContentType.Tutorial, meth.ID, newRoot.ID, 4, userDB);
			Version_One_CreateDocumentHolder("Help", ContentType.Help, meth.ID, newRoot.ID, 5, userDB);

			// Runs after the holders, so typed documents have already moved; the remaining
			// top-level, non-shortcut documents go straight under the root, and the ID test keeps
			// the root from becoming its own parent.
			string sql = string.Format("update document set parentID = {0} where parentID is null and ShortcutID is null and MethodologyID={1} and ID <> {0}"
				, newRoot.ID, meth.ID);
			Access.ExecuteNonQuery(sql, userDB);
		}

		/// <summary>
		/// Rebuilds the system methodology's tree around Roadmap.htm, which becomes its root; if
		/// that page is missing or belongs to another methodology, nothing changes. Section pages
		/// are looked up by name, and their own children are reparented under them.
		/// </summary>
		private static void Version_One_UpdateCoreMethodology(bool userDB)
		{
			DocumentBase doc = DocumentController.GetDocument("Roadmap.htm", userDB);
			if (doc == null || doc.MethodologyID != Settings.SystemMethodologyID)
			{
				return;
			}
			Methodology meth = MethodologyController.GetMethodology(Settings.SystemMethodologyID, userDB);
			DocumentBase docParent = DocumentController.GetDocumentByMethodology("Introduction.htm", Settings.SystemMethodologyID, userDB);
			if (docParent != null)
			{
				Document theDoc = DocumentController.GetDocument(docParent.ID, userDB);
				theDoc.ParentID = doc.ID;
				theDoc.Save();
			}

			// Roadmap's ID is stored as the methodology's root, in the DocumentID column added
			// just before this call.
			meth.DocumentID = doc.ID;
			meth.Save();
			Document welcome = DocumentController.GetDocumentByName("Welcome.htm", userDB);
			welcome.ParentID = doc.ID;
			// Welcome.htm is renamed so that it serves as the Starting Off section.
			welcome.Name = "Starting Off";
			welcome.Save();
			processChildDoc("Contents.htm", welcome.ID, userDB);
			processChildDoc("Support.htm", welcome.ID, userDB);


			Document projectLifecycle = DocumentController.GetDocumentByName("Project Lifecycle.htm", userDB);
			projectLifecycle.ParentID = doc.ID;
			projectLifecycle.Save();
			processChildDoc("Project Initiation.htm", projectLifecycle.ID, userDB);
			processChildDoc("Project Planning.htm", projectLifecycle.ID, userDB);
			processChildDoc("Project Execution.htm", projectLifecycle.ID, userDB);
			processChildDoc("Project Closure.htm", projectLifecycle.ID, userDB);

			Document caseStudies = DocumentController.GetDocumentByName("Case Studies.htm", userDB);
			caseStudies.ParentID = doc.ID;
			caseStudies.Save();
			processChildDoc("Initiation Case Studies.htm", caseStudies.ID, userDB);
			processChildDoc("Planning Case Studies.htm", caseStudies.ID, userDB);
			processChildDoc("Execution Case Studies.htm", caseStudies.ID, userDB);
			processChildDoc("Closure Case Studies.htm", caseStudies.ID, userDB);

			Document templates = DocumentController.GetDocumentByName("Templates.htm", userDB);
			templates.ParentID = doc.ID;
			templates.Save();
			processChildDoc("Initiation Templates.htm", templates.ID, userDB);
			processChildDoc("Planning Templates.htm", templates.ID, userDB);
			processChildDoc("Execution Templates.htm", templates.ID, userDB);
			processChildDoc("Closure Templates.htm", templates.ID, userDB);

			Document help = DocumentController.GetDocumentByName("Help.htm", userDB);
			help.ParentID = doc.ID;
			help.Save();
			Document tutorial = DocumentController.GetDocumentByName("Tutorial.htm", userDB);
			tutorial.ParentID = doc.ID;
			tutorial.Save();

			// Sequences are set after all reparenting and saved in a second pass; e.g. Templates
			// gets 2 and Case Studies 3, the positions holders get in custom methodologies.
			welcome.Sequence = 0;
			projectLifecycle.Sequence = 1;
			templates.Sequence = 2;
			caseStudies.Sequence = 3;
			tutorial.Sequence = 4;
			help.Sequence = 5;

			welcome.Save();
			projectLifecycle.Save();
			templates.Save();
			caseStudies.Save();
			tutorial.Save();
			help.Save();
		}

		/// <summary>
		/// Creates a folder document of the given type under parentID only when the methodology has
		/// top-level documents of that type, then moves those documents into it; with none, no
		/// folder is made.
		/// </summary>
		private static void Version_One_CreateDocumentHolder(string name, ContentType docType
			, int methID, int parentID, int sequence, bool userDB)
		{
			// The count looks only at documents with a null parent, the same filter the later move
			// uses.
			string sql = string.Format("select count(*) as docCount from [Document] where MethodologyID = {1} and DocumentTypeID={2} and ParentID is null",
				parentID, methID, (int)docType);
			IDataReader rdr = Access.ExecuteReader(sql, userDB);
			// An aggregate count yields exactly one row, so a single Read is enough.
			rdr.Read();
			int docCount = Convert.ToInt32(rdr["docCount"]);
			rdr.Close();
			if (docCount > 0)
			{
				byte[] data = System.Text.Encoding.UTF8.GetBytes("Folder for " + name + " content.");
				DocumentBase newDoc = DocumentController.CreateDocument(name, methID, name + ".htm", "doc",parentID, docType, 
					sequence, data, "", "", true, false, true, true, false, data, true, userDB, false);
				Version_One_UpdateChildDocuments(newDoc.ID, docType, methID, userDB);
			}
		}

		/// <summary>
		/// Moves every top-level document of the given type and methodology under parentID in one
		/// statement.
		/// </summary>
		private static void Version_One_UpdateChildDocuments(int parentID, ContentType docType, int methID, bool userDB)
		{
			string sql = string.Format("update document set ParentID = {0} where MethodologyID = {1} and DocumentTypeID={2} and ParentID is null",
				parentID, methID, (int)docType);
			Access.ExecuteNonQuery(sql, userDB);
		}
		#endregion

		/// <summary>
		/// Looks a document up by name in the selected database, sets its parent and saves at once.
		/// </summary>
		private static void processChildDoc(string name, int parentID, bool userDB)
		{
			Document welcomeContents = DocumentController.GetDocumentByName(name, userDB);
			welcomeContents.ParentID = parentID;
			welcomeContents.Save();
		}

	}
}
