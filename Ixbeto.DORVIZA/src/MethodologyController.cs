using System;
using System.Text;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Collections;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Interop.Word;

namespace Ixbeto.DORVIZA
{
	/// -----------------------------------------------------------------------------
	/// <summary>
	/// Part of the BLL that handles the management of methodologies and their imports.
	/// </summary>
	/// -----------------------------------------------------------------------------
	[System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041CD494544125E95378AF0446825390ED2B4C89846473411CF16CF6BD42465BD8B676B00D31D81549C696636CC673C42CB249C6D1382D62B871D2D08D602B2CE5C75DC4991ADAD5A5F4FC01D8EABDB58B4D3476B6C22B85907178BAD34B14A05B2959A98035C39AD8AACF3C82A3DA5C26DAC2CB014F7BA83E67CAA26C3DA7CA3")] 
	public class MethodologyController
	{
		#region  Fields  


        private static ImportProgressEventArgs _progress = new ImportProgressEventArgs();
        private static int _processed = 0;
        private static int _totalPages = 0;
        private static int _importPassCount = 5;
        private static bool _cancel = false;
        // Set when a cancel was handled, so the import that saw it stops after that step.
        private static bool _cancelled = false;

		#endregion

        public static bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        private static ArrayList _findNewDurations = new ArrayList();

		#region  Constructors  

        // Subscribes to the PageProcessed and Cancelled events
        static MethodologyController()
        {
            // Handlers are wired once when the type is first used, so progress and cancel handling
            // cover every operation.
            Cancelled += new EventHandler(MethodologyController_Cancelled);
            PageProcessed += new EventHandler(MethodologyController_PageProcessed);
            
        }

		#endregion

		#region  Methods  

		/// <summary>
		/// Gets a list containing all the stored methodologies.
		/// </summary>
		/// <remarks>
		/// The methodologies don't contain htmlDescription (They do contain description) as this would take up too much space.
		/// </remarks>
		/// <returns>A MethodologyCollection.</returns>
        public static MethodologyCollection ListAll(bool userDB)
		{
            return Methodology.ListAll(userDB);
		}

        public static MethodologyCollection ListFromExternalSource(string path)
        {
            return Methodology.ListFromExternalSource(path);
        }

		#region  Create/Save  

        private static Methodology CreateMethodology(string name, string description, bool isCore, bool createMethodologyDocument)
		{
			Methodology meth;
			meth = new Methodology();
			meth.Name = name;
			meth.Description = description;
			meth.IsCore = isCore;

			meth.Save();

            if (createMethodologyDocument)
            {
                #region "Create dummy root node for new methodology"
                byte[] data = System.Text.Encoding.UTF8.GetBytes("My new methodology");
                // A placeholder root document, so a new methodology opens with a tree node; its ID
                // is saved back as the methodology's DocumentID.
                DocumentBase doc = DocumentController.CreateDocument(name, meth.ID, name + ".htm", "doc", 0, ContentType.LifeCycle, 0, data, "", "", true, false, true, true, false, data, true, true, true);
                meth.DocumentID = doc.ID;
                meth.Save();
                #endregion
            }

			return meth;
		}

		/// <summary>
		/// Creates new methodology object.
		/// </summary>
		/// <param name="name">The name</param>
		/// <param name="description">The short description</param>
		/// <param name="isCore">Indicates whether this is a core type methodology</param>
		/// <returns>The created Methodology.</returns>
        public static Methodology CreateMethodology(string name, string description, bool isCore)
		{
			return CreateMethodology(name, description, isCore, true);
		}


		/// <summary>
		/// Creates new methodology object.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="description">The short description.</param>
		/// <returns>The created Methodology.</returns>
		/// <remarks>Creates a non Core methodology by default.</remarks>
		public static Methodology CreateMethodology(string name, string description)
		{
			return CreateMethodology(name, description, false);

		}

		/// <summary>
		/// Creates a methodology holding a copy of the content of an existing one
		/// </summary>
		/// <param name="name">The name of the new methodology</param>
		/// <returns>A Methodology</returns>
		public static Methodology CreateMethodology(string name, string description, int srcMethID)
		{
            _findNewDurations.Clear();

			// No placeholder root is created, since the import supplies the tree copied from the
			// source.
			Methodology meth = CreateMethodology(name, description, false, false);

			ImportMethodology(srcMethID, meth.ID, true, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath);
            // The import pointed the shared connection strings at the user database.
            ResetDatasources();

            // Clears the counters after the copy so the next operation does not start from a stale
            // total.
            _totalPages = 0; _processed = 0;

            getFindNewAverage();

			return meth;

		}

		/// <summary>
		/// Saves a methodology
		/// </summary>
		public static Methodology SaveMethodology(Methodology m)
		{
			m.Save();
			return m;
		}

		#endregion

		#region  Special Pages  

		/// <summary>
		/// Sets the RoadmapID of this methodology to be that of
		/// a specific document
		/// </summary>
		/// <param name="m">The methodology</param>
		public static Methodology SetRoadmapPage(Methodology m, int roadMapID)
		{
			m.RoadmapID = roadMapID;
			return m.Save();
		}

		/// <summary>
		/// Sets the tutorialID of this methodology to be that of
		/// a specific document
		/// </summary>
		/// <param name="m">The methodology</param>
		public static Methodology SetTutorialPage(Methodology m, int tutorialID)
		{
			m.TutorialID = tutorialID;
			return m.Save();
		}

		/// <summary>
		/// Sets the HelpID of this methodology to be that of
		/// a specific document
		/// </summary>
		/// <param name="m">The methodology</param>
		public static Methodology SetHelpPage(Methodology m, int helpID)
		{
			m.HelpID = helpID;
			return m.Save();
		}

		/// <summary>
		/// Sets the HomeID of this methodology to be that of a specific document
		/// </summary>
		public static Methodology SetHomePage(Methodology m, int homeID)
		{
			m.HomeID = homeID;
			return m.Save();
		}

		/// <summary>
		/// Determines whether a document is one of the special pages of its methodology
		/// </summary>
		public static bool IsSpecialPage(DocumentBase doc)
		{
			Methodology m = GetMethodology(doc.MethodologyID, doc.IsFromUserDB);

			return (m.RoadmapID == doc.ID || m.TutorialID == doc.ID || m.HelpID == doc.ID || m.HomeID == doc.ID);
		}

		/// <summary>
		/// Removes special pages from a document
		/// </summary>
		public static Methodology RemoveSpecialPages(DocumentBase doc)
		{
			Methodology m = GetMethodology(doc.MethodologyID, doc.IsFromUserDB);

			if (m.RoadmapID == doc.ID)
			{
				m.RoadmapID = -1;
                m.Save();
			}

			if (m.TutorialID == doc.ID)
			{
				m.TutorialID = -1;
                m.Save();
			}

			if (m.HelpID == doc.ID)
			{   
				m.HelpID = -1;
                m.Save();
			}

			if (m.HomeID == doc.ID)
			{
				m.HomeID = -1;
                m.Save();
			}

            return m;
		}

		#endregion


		public static void ResetProgress()
		{
			// Nulling the args makes doProgress start a new object next time, so an earlier status
			// or methodology name is not carried over.
			_progress = null;
			_processed = 0;
			_totalPages = 0;
		}

		public static int[] ListPagesFromExternalSource(string source, int methodologyID)
		{
			return Methodology.ListPagesFromExternalSource(source,methodologyID);
		}

		public static int[] ListAllPagesFromExternalSource(string source)
		{
			return Methodology.ListAllPagesFromExternalSource(source);
		}

        /// <summary>
        /// Gets a list of all the pages for the specified methodology
        /// </summary>
        /// <param name="methodologyID"></param>
        /// <remarks>Optionally gets the pages if the methodology is a user added one</remarks>
        public static int[] ListPagesForMethodology(int methodologyID, bool userDB)
        {
            return Methodology.ListPages(methodologyID, userDB);
        }

        #region Events

        #region Export Cancelled

        /// <summary>
        /// Occurs when an export was cancelled.
        /// </summary>
        public static event EventHandler Cancelled;

        /// <summary>
        /// Raises the Cancelled event
        /// </summary>
        public static void OnCancelled()
        {
            // Resets the datasources before handlers run, so handlers see the normal connection
            // strings.
            ResetDatasources();
            if (Cancelled != null)
            {
                Cancelled(null, EventArgs.Empty);
            }
        }
        #endregion

        #endregion

        public static void ImportMethodologies(MethodologyCollection srcMeths, string srcPath, string destPath,
                                                string srcImagesPath, string destImagesPath)
        {

            Access.ConnectionString = Settings.ConstructExternalConnString(srcPath);
            Access.UserConnectionString = Settings.ConstructExternalConnString(destPath);

            Methodology newMeth;

            foreach (Methodology m in srcMeths)
            {
                // Cancel is checked only between methodologies; a cancel during one import is
                // handled by the checks inside that import.
                if (!_cancel)
                {
                    //Create the new methodology
                    newMeth = CreateMethodology(m.Name, m.Description, m.IsCore, false);
                    
                    // This sets the new methodology's root and special pages.
                    ImportMethodology(m.ID, newMeth.ID, srcPath, destPath, srcImagesPath, destImagesPath);
                }
                else
                {
                    //Datasources will be messed up as we change them to import methodologies
                    ResetDatasources();
                    OnCancelled();
                    return;
                }
            }

            // Puts the shared connection strings back to the configured datasources once every
            // import has finished.
            ResetDatasources();

        }

        private static double getFindNewAverage()
        {
            double totalTime = 0; 
            foreach (TimeSpan ts in _findNewDurations)
            {
                totalTime += ts.TotalMilliseconds;
            }
     
            // With no recorded durations this divides 0 by 0 and returns NaN rather than throwing.
            return totalTime / Convert.ToDouble(_findNewDurations.Count);

            
        }

		public static void DeleteMethodology(int methodologyID, bool userDB)
		{
            doProgress("Deleting content", -1);

			Methodology m = new Methodology(methodologyID, userDB);

			//Delete all the documents.
			DocumentBaseCollection tmp = DocumentController.ListForMethodology(methodologyID, userDB);

            bool wasReset = false;

            //Calculate the page processed count ourselves if necessary
            if (_totalPages == 0)
            {
                _totalPages = tmp.Count;
                wasReset = true;
            }

			foreach (DocumentBase d in tmp)
			{
				DocumentController.DeleteDocument(d);
                onPageProcessed();
            }

			//Delete this methodology record.
			m.Delete();
            _progress = null;

            if (wasReset)
            {
                _totalPages = 0;
                _processed = 0;
            }

		}

		#region  Merge  

		/// <summary>
		/// Replaces old versions of the Core methodologies in our datasource with
		/// the Core methodologies from the user datasource.
		/// </summary>
		/// <remarks>
		/// This routine is used when the user switches OutputTypes
		/// or creates a new methodology and uses the old methodology's content as a template
		/// </remarks>
		public static void MergeMethodologyContent()
		{
			MethodologyCollection oldMeths = ListCoreMethodologies(true);

			MethodologyCollection newMeths = ListCoreMethodologies(false);

			int removeProgress = 0;

			DocumentBaseCollection oldDocs;

            foreach (Methodology m in oldMeths)
			{
				//Retrieve docs from m
				oldDocs = DocumentController.ListForMethodology(m.ID, true);
                removeProgress += oldDocs.Count;
			}


			DocumentBaseCollection newDocs;
            int importProgress = 0;
			foreach (Methodology m in newMeths)
			{
				newDocs = DocumentController.ListForMethodology(m.ID, false);
				importProgress += newDocs.Count;
			}

            // Each new core document is counted once for each import pass, and the deletions add
            // one per document; added to any total that is already there.
            importProgress *= _importPassCount;

			_totalPages += removeProgress + importProgress;

            doProgress("Removing outdated content",-1);

			//Remove old methodologies
			foreach (Methodology m in oldMeths)
			{
				// Old core methodologies are deleted before the new ones are copied, so names and
				// content are not both present at once.
				DeleteMethodology(m.ID, true);
			}


			//Copy new methodologies
			foreach (Methodology m in newMeths)
			{
                Methodology newMeth = CreateMethodology(m.Name, m.Description, m.IsCore, false);

                ImportMethodology(m.ID, newMeth.ID, false, string.Empty, string.Empty);


            }

			//Check default methodology still exists

			Methodology defMeth = GetMethodology(Settings.DefaultMethodologyID,true);
            Methodology newDefMeth = null;

            // Falls back to the first remaining core methodology when the configured default was
            // deleted.
            if (defMeth == null)
            {
                MethodologyCollection tmpMeths = ListCoreMethodologies(true);

                if (tmpMeths.Count > 0)
                {
                    newDefMeth = tmpMeths[0];
                    Settings.DefaultMethodologyID = newDefMeth.ID;
                }
            }

            Methodology sysMeth = GetMethodology(Settings.SystemMethodologyID, true);

            // Falls back as the default does, to the first remaining core methodology, also when
            // the default survived.
            if (sysMeth == null)
            {
                MethodologyCollection tmpMeths = ListCoreMethodologies(true);

                if (tmpMeths.Count > 0)
                {
                    Settings.SystemMethodologyID = tmpMeths[0].ID;
                }
            }

            _progress = null;


        }

        public static Methodology GetMethodology(int methodologyID, bool userDB)
        {
            Methodology m = null;

            try
            {
                // Construction is treated as the existence test: any exception, a missing record
                // included, gives null.
                m = new Methodology(methodologyID, userDB);
            }
            catch
            {
                m = null;
            }

            return m;
        }

        /// <summary>
        /// Gets a list of non-core methodologies (By Name)
        /// </summary>
        public static MethodologyCollection ListNoneCoreMethodologies(bool userDB)
        {
            return Methodology.ListNoneCore(userDB);
        }


        /// <summary>
        /// Gets a list of core methodologies (By Name)
        /// </summary>
        public static MethodologyCollection ListCoreMethodologies(bool userDB)
        {
            return Methodology.ListCore(userDB);
        }

        /// <summary>
        /// Returns if a specific methodology name exists anywhere already (casing doesn't matter).
        /// </summary>
        public static bool NameExists(string name)
        {
            return Methodology.NameExists(name);
        }
		#endregion

		#region Helpers

        private static void doProgress(string status, double percent )
        {
            doProgress(status, percent,null,-1);
        }

       
        private static void doProgress(string status, double percent,string methName, int methID)
        {
            if (_progress == null)
            {
                _progress = new ImportProgressEventArgs();
            }

            // Values above 1 are capped; -1 passes through, and the setter ignores it, so a
            // status-only update keeps the last percentage.
            _progress.ProgressPercent = Math.Min(percent, 1);
            _progress.Status = status;
            _progress.MethodologyName = methName;
            _progress.MethodologyID = methID;

            OnImportProgress(_progress);

        }

		#region  Import helpers   
        
        /// <summary>
        /// Imports an existing Methodology from a different datasource
        /// </summary>
        /// <param name="srcMethID">The source methodology ID.</param>
        /// <param name="newMethID">The new methodology ID, in which the information will be imported into.</param>
        /// <param name="fromUserDB">Indicates whether the source methodologyID belongs to user db </param>
        internal static void ImportMethodology(int srcMethID, int newMethID, bool fromUserDB, string srcImagesPath, string destImagesPath)
        {

	        if (fromUserDB)
	        {
                ImportMethodology(srcMethID, newMethID, Settings.UserDatasourcePath, Settings.UserDatasourcePath, srcImagesPath, destImagesPath);
	        }
	        else
	        {
                ImportMethodology(srcMethID, newMethID, Settings.DatasourcePath, Settings.UserDatasourcePath, srcImagesPath, destImagesPath);
	        }

        }

		/// <summary>
		/// Imports an existing Methodology from a different datasource
		/// </summary>
        /// <param name="srcMethID">The source methodology ID.</param>
        /// <param name="newMethID">The new methodology ID, in which the information will be imported into.</param>
		/// <param name="srcPath">The source datasource path</param>
		/// <param name="destPath">The destination datasource path</param>
        internal static void ImportMethodology(int srcMethID, int newMethID, string srcPath, string destPath, string srcImagesPath, string destImagesPath)
		{
            // When the source and destination paths are the same file, the source methodology is
            // read from the user connection; otherwise it is read from the main connection, which
            // was just pointed at srcPath.
            bool sameDB = srcPath.ToLower() == destPath.ToLower();
            _cancelled = false;

			// These are shared static connection strings, so every later data call in this import
			// goes to these databases until ResetDatasources puts them back.
			Access.ConnectionString = Settings.ConstructExternalConnString(srcPath);
			Access.UserConnectionString = Settings.ConstructExternalConnString(destPath);

            Methodology oldMeth = new Methodology(srcMethID, sameDB);
            Methodology newMeth = new Methodology(newMethID,true);

            doProgress("Retrieving new content", -1, oldMeth.Name, oldMeth.ID);

            DocumentBaseCollection docList = DocumentController.ListForMethodology(srcMethID, sameDB, true);

            doProgress("Building content tree", -1, oldMeth.Name, oldMeth.ID);

            DocumentBaseCollection topLevelDocs = DocumentController.GetTopLevel(srcMethID, sameDB);

            bool wasReset = false;
            //Calculate the page processed count ourselves if necessary
            if (_totalPages == 0)
            {
                wasReset = true;
                // Each document is counted once for each import pass (_importPassCount, which is
                // 5), e.g. 40 documents give 200 expected page events for the progress bar.
                _totalPages += docList.Count * _importPassCount;
            }


            //Duplicates the documents and builds the doc import pairs
            //Every recursion look through all the images

            ArrayList docPairs = new ArrayList();
            // Copies the tree depth first and records each source/destination ID pair; the later
            // steps depend on every copied document being in this list.
            docPairs = createDocTree(topLevelDocs, -1, newMethID, docPairs, sameDB, srcImagesPath, destImagesPath);

            // Null means the copy was cancelled: nothing more is imported.
            if (docPairs == null)
                return;

            // findNewID does a binary search over this list, so it must be sorted before any link,
            // related-document, index-term or special-page step looks up a new ID.
            docPairs.Sort();

            // Reads the copies back from the destination, because the link rewrite works on the
            // stored copies and not on the source documents.
            DocumentBaseCollection newDocList = DocumentController.ListForMethodology(newMethID, true);

            doProgress("Updating links", -1, oldMeth.Name, oldMeth.ID);

            changeLinks(newDocList, docPairs);

            doProgress("Updating links table", -1, oldMeth.Name, oldMeth.ID);

            // Link table rows are rebuilt from the source documents, with both ends mapped through
            // docPairs; a linked document that was not copied maps to -1.
            changeDocumentLinks(docList, docPairs);
            if (_cancelled)
                return;

            doProgress("Updating related documents", -1, oldMeth.Name, oldMeth.ID);

            importRelDocs(docList, docPairs);
            if (_cancelled)
                return;

            doProgress("Updating index terms", -1, oldMeth.Name, oldMeth.ID);

            importIndexTerms(docList, docPairs);
            if (_cancelled)
                return;

            // Special pages that were never set (-1) or that point at documents which were not
            // copied come out as -1 on the new methodology.
            updateSpecialPages(oldMeth, newMeth, docPairs);

            doProgress("Finished", 1, oldMeth.Name, oldMeth.ID);

            _progress = null;

            // Clears only what this call set up, so a surrounding merge keeps its running totals
            // across methodologies.
            if (wasReset)
            {
                _processed = 0;
                _totalPages = 0;
            }

		}

        /// <summary>
        /// Copies the image folders of the source documents to those of their destination documents
        /// </summary>
        /// <param name="docPairs">List of src/destination </param>
        /// <param name="srcPath">Source pile of images</param>
        /// <param name="destPath">Share pile of images</param>
        private static void copyImages(System.Collections.ArrayList docPairs, string srcPath, string destPath)
        {

            DirectoryInfo srcDir = new DirectoryInfo(srcPath);

            DirectoryInfo destDir = new DirectoryInfo(destPath);

            // With no source image folder there is nothing to copy and the method returns.
            if (!srcDir.Exists)
            {
                return;
            }

            if (!destDir.Exists)
            {
                Directory.CreateDirectory(destPath);
            }

            foreach (DocImportPair dip in docPairs)
            {
                // Image folders are named by document ID; each source folder is copied into a
                // folder named after its copy's ID, and files that already exist are overwritten.
                DirectoryInfo[] matchingDirs = srcDir.GetDirectories(dip.SourceDocID.ToString());

                foreach (DirectoryInfo di in matchingDirs)
                {
                    DirectoryInfo docDestDir = Directory.CreateDirectory(Path.Combine(destPath, dip.DestinationDocID.ToString()));

                    foreach (FileInfo fi in di.GetFiles())
                    {
                        string destFile = Path.Combine(docDestDir.FullName, fi.Name);

                        File.Copy(fi.FullName, destFile, true);
                    }

                }

            }
        }


		private static void changeDocumentLinks(DocumentBaseCollection oldDocs, System.Collections.ArrayList docPairs)
		{
			DocumentLinkCollection linkList;
			Document d;
			DocumentLinkCollection documentLinkList;
			int newDocID;
			DocumentLink link;

			foreach (DocumentBase doc in oldDocs)
			{
				linkList = DocumentLinkController.ListDocumentLinks(doc);
                documentLinkList = new DocumentLinkCollection();

				// The source document's ID is mapped to its copy; all of its link rows are written
				// against that copy. A document that was not copied has none to write.
				newDocID = findNewID(doc.ID, docPairs);
				if (newDocID == -1)
				{
					onPageProcessed();
					continue;
				}
				foreach (DocumentLink l in linkList)
				{
					if (_cancel)
					{
						OnCancelled();
						return;
					}

                    link = new DocumentLink();
					link.DocumentID = newDocID;
					link.LinkedDocumentID = findNewID(l.LinkedDocumentID,docPairs);
					link.StartIndex = l.StartIndex;
					link.EndIndex = l.EndIndex;
                    documentLinkList.Add(link);
				}

				d = DocumentController.GetDocument(newDocID);

				DocumentLinkController.CreateForDocument(d, documentLinkList);

                onPageProcessed();
	

			}
		}

        private static void updateSpecialPages(Methodology srcMeth, Methodology newMeth, System.Collections.ArrayList docPairs)
        {
            // A methodology made without a root page takes the copy of the source's root page;
            // the setters below save it.
            if (newMeth.DocumentID == -1)
                newMeth.DocumentID = findNewID(srcMeth.DocumentID, docPairs);
            SetHelpPage(newMeth, findNewID(srcMeth.HelpID, docPairs));
            SetRoadmapPage(newMeth, findNewID(srcMeth.RoadmapID, docPairs));
            SetTutorialPage(newMeth, findNewID(srcMeth.TutorialID, docPairs));
            SetHomePage(newMeth, findNewID(srcMeth.HomeID, docPairs));

        }


        #region  PageProcessed

        /// <summary>
        /// Occurs when a page is processed.
        /// </summary>
        private static event EventHandler PageProcessed;

        private static void onPageProcessed()
        {
            _processed++;

            if (PageProcessed != null)
            {
                PageProcessed(null, EventArgs.Empty);
            }
        }

        private static void MethodologyController_PageProcessed(object sender, EventArgs e)
        {
            double percent;

            //When a straight methodology import is performed
            //total pages is never initialised, so evenly divide the
            //progress bar
            if (_totalPages == 0)
            {
                percent = 1;
            }
            else
            {
                // For example, 37 processed out of 200 expected gives 0.185.
                percent = Convert.ToDouble(_processed) / Convert.ToDouble(_totalPages);
            }
            
            doProgress(null, percent);
        }

        private static void MethodologyController_Cancelled(object sender, EventArgs e)
        {
            // Clears the flag after a cancel so that the next import can run.
            _progress = null;
            Cancel = false;
            _cancelled = true;
        }

        #endregion


        private static void changeShortcuts(DocumentBaseCollection docs, System.Collections.ArrayList docPairs)
		{
			Document d;

            foreach (DocumentBase doc in docs)
			{	
				if (_cancel)
				{
					OnCancelled();
					return;
				}

				if (doc.ShortcutID > -1)
				{
					d = new Document(doc);
					// A shortcut that points outside the copied set becomes -1.
					d.ShortcutID = findNewID(d.ShortcutID, docPairs);
					d.Save();
				}

                onPageProcessed();
			}
		}

		/// <summary>
		/// Changes all the links of srcDocs to those in destDocs
		/// </summary>
		/// <param name="srcDocs"></param>
		/// <param name="destDocs"></param>
		/// <param name="docPairs"></param>
		private static void changeLinks(DocumentBaseCollection srcDocs, DocumentBaseCollection destDocs, System.Collections.ArrayList docPairs)
		{
		    //When updating links in imported methodology
		    //continue if id is -1
            int errorCount = 0;

            foreach (DocumentBase doc in srcDocs)
			{
				// Documents without links still count toward progress.
				if (DocumentLinkController.HasDocumentLinks(doc))
				{
					DocumentLinkCollection newLinks = new DocumentLinkCollection();

					// 1: Replace old IDs from original document with their new IDs from replacement document
					// 2: Save new document
					Document d = DocumentController.GetDocument(doc.ID);
					string content = System.Text.Encoding.UTF8.GetString(d.Content);

					Document newDoc = DocumentController.GetDocument(findNewID(doc.ID, docPairs));

					DocumentLinkCollection docLinks = DocumentLinkController.ListDocumentLinks(doc);

					foreach (DocumentLink link in docLinks)
					{
						if (_cancel)
						{
							OnCancelled();
							return;
						}

						//Replace link

						int newLinkDocID = findNewID(link.LinkedDocumentID, docPairs);

						// Links to documents that were not copied are dropped from the new link
						// set.
						if (newLinkDocID != -1)
						{
							try
							{
								// Replaces the characters from StartIndex to EndIndex with the new
								// ID; if the new ID has a different length, later stored offsets
								// no longer line up, and offsets past the end are counted in
								// errorCount and skipped.
								content = content.Remove(link.StartIndex, link.EndIndex - link.StartIndex);
								content = content.Insert(link.StartIndex, newLinkDocID.ToString());
							}
							catch (ArgumentException)
							{
                                errorCount++;
							}

							DocumentLink newLink = new DocumentLink();
							newLink.IsFromUserDB = true;
                            newLink.DocumentID = newDoc.ID;
							newLink.LinkedDocumentID = newLinkDocID;
							newLink.StartIndex = link.StartIndex;
							newLink.EndIndex = link.EndIndex;

							newLinks.Add(newLink);

						}
					}

					newDoc.Content = System.Text.Encoding.UTF8.GetBytes(content);
					newDoc.Save();

					DocumentLinkController.CreateForDocument(newDoc, newLinks);

				}

                onPageProcessed();

			}



		}

        /// <summary>
        /// Change all the links of destDocs to their corresponding values in docPairs.
        /// </summary>
        /// <param name="destDocs"></param>
        /// <param name="docPairs"></param>
        private static void changeLinks(DocumentBaseCollection destDocs, System.Collections.ArrayList docPairs)
        {
            //This procedure fixes the destination links of the newly copied methodologies

            Document newDoc;
            string newContent;

            foreach (DocumentBase doc in destDocs)
            {
                try
                {
                    newDoc = DocumentController.GetDocument(doc.ID);

                    // Content is treated as UTF-8 both ways; if it was stored in another encoding,
                    // the round trip can change it.
                    newContent = System.Text.Encoding.UTF8.GetString(newDoc.Content);

                    newContent = parseLinks(newContent, 0, docPairs);

                    newDoc.Content = System.Text.Encoding.UTF8.GetBytes(newContent);

                    newDoc.Save();

                    onPageProcessed();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }

            }


        }

		/// <summary>
		/// Finds and replaces the links in html with their new document ids
		/// </summary>
		/// <param name="html">The html to parse</param>
		/// <param name="startPos">The position to start parsing at</param>
		/// <param name="docPairs">The document pairs - used for finding the ids</param>
		/// <returns>Modified html</returns>
        private static string parseLinks(string html, int startPos, System.Collections.ArrayList docPairs)
		{
			//Search for links
			//strip out of html these values
            int pos = html.IndexOf("href=\"", startPos);

			//No more links
			if (pos == -1)
			{
				return html;
			}
			else
			{
				// Moves past the six characters of href=" so pos points at the first character of
				// the URL.
				pos += 6; //len('href=\"')
			}

			// With no closing quote the scan stops and the html is returned as far as it was
			// changed.
			int endPos = html.IndexOf("\"", pos);

			if (endPos > -1)
			{
				string oldLink = html.Substring(pos, endPos - pos);

                // Only links to the current or the old file extension are rewritten; any other
                // link is stepped over.
                if (oldLink.IndexOf(Settings.DORVIZAFileExtension) > -1 || oldLink.IndexOf(Settings.OldDORVIZAFileExtension) > -1)
				{
					// Get old link without hash
                    string oldLinkWithoutHash;

                    string hash = "";

                    string[] split;

					if (oldLink.IndexOf("#") > -1)
					{
						split = oldLink.Split('#');
                        oldLinkWithoutHash = split[0];
                        if (split.Length > 1)
                        {
                            hash = split[1];
                        }
					}
					else
					{
                        oldLinkWithoutHash = oldLink;
					}

					//Get old doc ID
                    int oldDocID = -1;
                    try
                    {
                        // The file name, without any #fragment, must be a plain integer document
                        // ID; e.g. "12.htm#top" gives 12 and keeps "top" as the hash.
                        oldDocID = int.Parse(Path.GetFileNameWithoutExtension(oldLinkWithoutHash));
                    }
                    catch (System.FormatException)
                    {
                        //Will occur when a full qualified path is used for the file name.
                        return parseLinks(html, pos + oldLinkWithoutHash.Length, docPairs);
                    }
					
					//Get new doc ID
					int newDocID = findNewID(oldDocID, docPairs);

					// IDs in the id crossover table don't coincide?
					if (newDocID == -1)
					{
						return parseLinks(html, pos + oldLinkWithoutHash.Length, docPairs);
					}

					//Replace old doc ID with new doc ID
                    string newLinkWithoutHash = newDocID.ToString() + Settings.DORVIZAFileExtension;
                    string newLink;
					if (hash.Length > 0)
					{
						newLink = string.Format("{0}#{1}",newLinkWithoutHash,hash);
					}
					else
					{
						newLink = newLinkWithoutHash;
					}

					html = html.Remove(pos, endPos - pos);
					html = html.Insert(pos, newLink);

					// Goes on from the end of the inserted text, so a new link that is longer or
					// shorter than the old one does not throw off the rest of the scan.
					return parseLinks(html, pos + newLink.Length, docPairs);

				}
				else
				{

					//Contine to parse
					return parseLinks(html, pos + oldLink.Length, docPairs);
				}
	

			}

            return html;

		}

		/// <summary>
		/// Imports Index terms for sourced documents
		/// </summary>
		/// <param name="srcDocs"></param>
		/// <param name="docPairs"></param>
		private static void importIndexTerms(DocumentBaseCollection srcDocs, System.Collections.ArrayList docPairs)
		{
			IndexTermCollection terms;
			int newID;
			DocumentBase d;

            foreach (DocumentBase doc in srcDocs)
			{
                if (_cancel)
                {
                    OnCancelled();
                    return;
                }

                terms = IndexTermController.GetTermsForDocument(doc);
				newID = findNewID(doc.ID, docPairs);

                // Terms are only set when the source document has a copy; skipped shortcuts are
                // not counted here.
                if (newID != -1)
                {
                    d = new DocumentBase(newID);
                    IndexTermController.SetTermsForDocument(terms, d);
                    onPageProcessed();
                }
			}

		}

		/// <summary>
		/// Imports related documents
		/// </summary>
		/// <param name="srcDocs">Source documents to get related documents</param>
		/// <param name="docPairs">collection of original and copy ids</param>
		private static void importRelDocs(DocumentBaseCollection srcDocs, System.Collections.ArrayList docPairs)
		{

            int[] relDocsIds;
            int[] newRelDocsIds;

            int i;
	        int newDocID;

            foreach (DocumentBase doc in srcDocs)
            {
                if (_cancel)
                {
                    OnCancelled();
                    return;
                }

                relDocsIds = doc.RelatedDocumentsIDs;
                newRelDocsIds = new int[(relDocsIds.Length)];	

                //For each rel doc that we are copying copy the relationiship
                for (i = 0; i < relDocsIds.Length; i++)
                {
                    // Related documents that were not copied become -1 entries in the new list.
                    newRelDocsIds[i] = findNewID(relDocsIds[i], docPairs);
                }

                newDocID = findNewID(doc.ID, docPairs);
                // Not for a document that was not copied.
                if (newDocID != -1)
                    DocumentBase.SetRelatedDocumentIDs(newDocID, newRelDocsIds, true);

                onPageProcessed();
            }

		}

		/// <summary>
		/// Attemps to match the source document id to the destination id
		/// </summary>
		/// <param name="srcID"></param>
		/// <param name="docPairs"></param>
		/// <returns>The destination document id. Returns -1 if there is no match.</returns>
		private static int findNewID(int srcID, System.Collections.ArrayList docPairs)
		{
            DateTime preTime = DateTime.Now;

            DocImportComparer comparer = new DocImportComparer();

            DocImportPair searchPair = new DocImportPair();
            searchPair.SourceDocID = srcID;


            // BinarySearch relies on docPairs having been sorted with the same ordering; on a list
            // that is not sorted it can miss pairs that are there and return -1.
            int matchPos = docPairs.BinarySearch(searchPair, comparer);

			// A negative index means the source ID has no copy, e.g. a special page set to -1 or a
			// shortcut document that createDocTree skipped; callers get -1 back.
			if (matchPos < 0)
			{
				return -1;
			}
			else
			{
                DocImportPair match = (DocImportPair)docPairs[matchPos];

                DateTime postTime = DateTime.Now;
                TimeSpan duration = postTime - preTime;

                // Only successful lookups are timed, so getFindNewAverage averages over matches
                // alone.
                _findNewDurations.Add(duration);

                return match.DestinationDocID;
			}



		}

		public static void ResetDatasources()
		{
			Access.ConnectionString = Settings.Datasource;
			Access.UserConnectionString = Settings.UserDatasource;
		}

		/// <summary>
		/// Copies documents creating a duplicate document tree
		/// </summary>
		/// <param name="newParentID"></param>
		/// <param name="newMethID"></param>
		/// <returns>The list of document import pairs</returns>
		private static System.Collections.ArrayList createDocTree(DocumentBaseCollection srcDocs, int newParentID, int newMethID, System.Collections.ArrayList docPairs, bool isCore, string srcImagesPath, string destImagesPath)
		{
			//If the doc must not be duplicated - skip to its children instead.
			// Get all top level docs in first methodology
			// Get all children of all top level docs in first folder
			// Create all top level docs in destination methodology, bind to it their children

			
			foreach (DocumentBase doc in srcDocs)
			{
                if (_cancel)
                {
                    OnCancelled();
                    // Returning null on cancel goes back through the recursion, so the caller gets
                    // null instead of a list of pairs.
                    return null;
                }

				// Shortcut documents are not copied, but they still count as processed so the
				// progress total stays in step; they have no entry in docPairs.
				if (doc.ShortcutID > 0)
				{
                    //Skip the docs that arn't save in the db.                    
                    onPageProcessed();
					continue;
				}

				Document d = new Document(doc);

				Document newDoc = d.Copy();
				newDoc.ParentID = newParentID;
				newDoc.MethodologyID = newMethID;

                // The copy must be saved first to get its new ID, which ResolveImageRefs and the
                // pair record both need.
                newDoc = newDoc.Save();

                //Move the images from the html from the source to destination
                //Fix the image uri in the html        

                string newContent = "";

                // A document with no content is saved with an empty byte array, not null.
                if (newDoc.Content != null)
                {
                    newContent = DocumentController.ResolveImageRefs(newDoc.ID, System.Text.Encoding.UTF8.GetString(newDoc.Content),
                        srcImagesPath, destImagesPath, true);
                }

                newDoc.Content = System.Text.Encoding.UTF8.GetBytes(newContent);

                newDoc.Save();

                DocImportPair dip = new DocImportPair();
                dip.SourceDocID = d.ID;
                dip.DestinationDocID = newDoc.ID;

				docPairs.Add(dip);

				if (d.HasExportContent)
				{
					newDoc.SaveExportContent(d.GetExportContent());
				}

                onPageProcessed();

				// Children are read from the source document and attached under the new copy's ID;
				// the same docPairs list is passed down so the whole tree builds one list.
				docPairs = createDocTree(d.GetChildren(true), newDoc.ID, newMethID, docPairs, isCore, srcImagesPath, destImagesPath);
				if (docPairs == null)
					return null;
			}

            return docPairs;


		}


        public static event ImportProgressEventHandler ImportProgess;

        internal static void OnImportProgress(ImportProgressEventArgs e)
        {
            if (ImportProgess != null)
            {
                ImportProgess(null, e);
            }
        }

		#endregion

        /// <summary>
        /// Checks if the  methodology still exists
        /// </summary>
        /// <param name="methodologyID"></param>

        public static bool Exists(int methodologyID)
        {
            return Methodology.Exists(methodologyID);
        }


		#endregion

		#endregion

		#region  Structures  

        private struct DocImportPair : IComparable
        {
            public int SourceDocID;
            public int DestinationDocID;

            #region "IComparable impelmentation"

            public int CompareTo(object obj)
            {
                //Make sure this is the same type of object
                if (obj is DocImportPair)
                {
                    DocImportPair dip = (DocImportPair)obj;

                    // Compares the other pair's key against this one, so the order is descending
                    // by SourceDocID; Sort and BinarySearch both go through this, so the list and
                    // the search agree as long as the same order is used for both.
                    return dip.SourceDocID.CompareTo(this.SourceDocID);
                }
                else
                {
                    throw new Exception("Object is not a DocImportPair");
                }

            }
            #endregion

        }

        /// <summary>
        /// Custom comparer which compares DocImportPairs based as the source
        /// doc as the key
        /// </summary>
        private class DocImportComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                if (x is DocImportPair && y is DocImportPair)
                {
                    DocImportPair Xpair = (DocImportPair)x; 
                    DocImportPair Ypair = (DocImportPair)y; 

                    return Xpair.CompareTo(Ypair);
                }
                else
                {
                    throw new Exception("One of the objects is not a DocImportPair.");
                }
            }
        }

		#endregion

    }// end class  

    #region "External classes"

    public class ImportProgressEventArgs : EventArgs
    {
        private double _percent;
        private string _status = "";
        private string _methName = "";
        private int _methID = -1;

        public ImportProgressEventArgs()
        {

        }

        public double ProgressPercent
        {
            get { return _percent; }
            // -1 is used as "no change", so status-only updates keep the last percentage.
            set { if (value != -1) { _percent = value; } }
        }

        public string Status
        {
            get { return _status; }
            // Null leaves the current value in place, so a progress-only update keeps the last
            // status text.
            set { if (value != null) { _status = value; } }
        }

        public string MethodologyName
        {
            get { return _methName; }
            set { if (value != null) { _methName = value; } }
        }

        public int MethodologyID
        {
            get { return _methID; }
            set { _methID = value; }
        }

    }


    #endregion

}//end namespace  
