using System;
using System.Windows.Forms;
using System.IO;
using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
    /// Logic controller for management of content objects.
	/// </summary>
	public class ContentController
	{
        private static ContentManagerEx _contentManager;
        private static RelatedContentEmbossedPanel _relDocs;
        private static PageInfoEmbossedPanel _summaryInfo;

		/// <summary>
        /// Static constructor.
		/// </summary>
        static ContentController()
        {
        }

        /// <summary>
        /// Set the references to the objects this controller needs.
        /// </summary>
        /// <param name="contentManager">Content Manager.</param>
        /// <param name="relDocs">Info control for related documents.</param>
        /// <param name="summaryInfo">Info control for content summary.</param>
        public static void Init(ContentManagerEx contentManager, PageInfoEmbossedPanel summaryInfo, RelatedContentEmbossedPanel relDocs)
        {		
            // Init must run before any other member; every other method uses these fields without
            // a null check.
            _contentManager = contentManager;
            _relDocs = relDocs;
            _summaryInfo = summaryInfo;

            // Clears office files left from earlier sessions each time Init runs.
            tidyOldFiles();	
        }

        /// <summary>
        /// Asks the content manager to load the given content.
        /// </summary>
        /// <param name="doc">Content to load.</param>
        public static void LoadContent(Document doc)
        {
            _contentManager.LoadContent(doc);
        }

        private static void tidyOldFiles()
        {
            // An unset temp path skips cleanup instead of making DirectoryInfo resolve an empty
            // path.
            if (Settings.DORVIZATempFilePath == "" || Settings.DORVIZATempFilePath == null)
                return;
            DirectoryInfo di = new DirectoryInfo(Settings.DORVIZATempFilePath);
            // Only the top folder is scanned; subfolders are left alone. A missing folder makes
            // GetFiles throw, outside the try.
            FileInfo[] oldFiles = di.GetFiles();
            foreach (FileInfo fi in oldFiles)
            {
                try
                {
                    // Compared in lower case so ".DOC" and ".doc" both match.
                    string ext = System.IO.Path.GetExtension(fi.Name).ToLower();
                    if (ext == ".doc" ||
                        ext == ".ppt" ||
                        ext == ".xls" ||
                        ext == ".docx" ||
                        ext == ".pptx" ||
                        ext == ".xlsx")
                    {
                        fi.Delete();
                    }
                }
                catch (IOException)
                {
                    // Temporary file only, so no point reporting exception
                }
                catch (UnauthorizedAccessException)
                {
                    // A read-only or locked-down file is left as well
                }
            }
        }

        /// <summary>
        /// Launch content manager's edit dialog box.
        /// </summary>
        /// <param name="docID">ID of the content to edit</param>
        public static void DoEdit(int docID)
        {
            _contentManager.DoEdit(docID);
        }

        public static void DoEdit(Document doc)
        {
            _contentManager.DoEdit(doc);
        }

        /// <summary>
        /// Launch content manager's create new page dialog box.
        /// </summary>
        /// <param name="newDoc">New content shell object.</param>
        /// <returns>A new document if user completes new page creation, otherwise null.</returns>
        public static Document CreateNewPage(Document newDoc, DORVIZADocumentType newDocumentType)
        {
            return _contentManager.CreateNewPage(newDoc, newDocumentType);
        }

        /// <summary>
        /// Launch content manager's import content dialog box.
        /// </summary>
        /// <param name="newDoc">Object containing valid document metadata and author details for the new content.</param>
        /// <param name="fileName">Source file to read doc content from.</param>
        /// <returns>A new document if user completes content import, otherwise null.</returns>
        public static Document ImportNewPage(Document newDoc, string fileName, bool hasExportContent)
        {
            return _contentManager.ImportNewPage(newDoc, fileName, hasExportContent);
        }

        /// <summary>
        /// Update info controls with information about the given content.
        /// </summary>
        /// <param name="doc">Document to update by.</param>
        public static void UpdatePageInfo(Document doc)
        {
            _relDocs.LoadDocuments(doc);
            _summaryInfo.LoadContent(doc);
        }

        /// <summary>
        /// Cause the content manager to check if it's open document has been changed.
        /// </summary>
        public static void CheckCurrentDocumentForChanges()
        {
            // Change checking runs only in publisher editions; other editions never check for
            // edits.
            if (Settings.ProductEdition == ProductEdition.Publisher
                || Settings.ProductEdition == ProductEdition.LocalPublisher)
                _contentManager.CheckCurrentDocumentForChanges();
        }
        

        /// <summary>
        /// Closedown all objects this controller manages.
        /// </summary>
        public static void DoCloseDownTasks()
        {
            // Ends the word processor the content manager drives; call once at shutdown.
            _contentManager.QuitWord();
        }

        public static Document CurrentDocument()
        {
            return _contentManager.LoadedDoc;
        }
	}
}
