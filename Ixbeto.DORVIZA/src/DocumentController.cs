using System;
using System.Data;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using HtmlAgilityPack;
using Ixbeto.DORVIZA.Config;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
	[System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentController
	{
		#region structors

		/// <summary>
		/// Wires the internal page-processed event to the progress calculation once, before any
		/// static member is used.
		/// </summary>
		static DocumentController()
		{
			_progress = new PageProcessedEventArgs();
			_processedArgs = null;
			_docCount = 0;
			_docTotal = 0;

			PageProcessed += new EventHandler(DocumentController_PageProcessed);
		}

		#endregion

		#region methods

		public static void UpdateDatabase()
		{
			Trace.WriteLine(GetDatabaseVersion().ToString());
		}

		/// <summary>
		/// Any failure, including a missing table or an empty result, is traced and reported as
		/// version 0.
		/// </summary>
		private static int GetDatabaseVersion()
		{
			try
			{
				IDataReader reader = Access.ExecuteReader(
					"SELECT ID, Version FROM DatabaseVersion",
					true);

				reader.Read();
				int val = Convert.ToInt32(reader["Version"]);
				reader.Close();

				return val;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
				Trace.WriteLine(e.StackTrace);
				return 0;
			}
		}

		public static Document GetDocument(int documentID)
		{
			return new Document(documentID, true);
		}

		public static Document GetDocumentWithRawContent(int documentID, bool userDB)
		{
			return new Document(documentID, userDB, false);
		}

		public static Document GetDocument(int documentID, bool userDB)
		{
			return new Document(documentID, userDB);
		}

		public static DocumentBaseCollection GetDocuments(string docName, bool userDB)
		{
			return DocumentBase.Find(docName, userDB);
		}

		public static DocumentBase GetDocumentByMethodology(string docName, int methID, bool userDB)
		{
			// Returns the first page with this name in the given methodology, or null if there is
			// none.
			DocumentBaseCollection baseColl = GetDocuments(docName, userDB);
			foreach (DocumentBase doc in baseColl)
			{
				if (doc.MethodologyID == methID)
					return doc;
			}

			return null;
		}

		public static Document GetDocumentByName(string docName, bool userDB)
		{
			DocumentBaseCollection docs = DocumentBase.Find(docName, userDB);

			if (docs.Count > 0)
			{
				// Several pages can share a name. Only the first match is loaded.
				return GetDocument(docs[0].ID, userDB);
			}
			else
			{
				return null;
			}
		}

		public static DocumentBase GetDocument(string docName, bool userDB)
		{
			DocumentBaseCollection docs = DocumentBase.Find(docName, userDB);

			if (docs.Count > 0)
			{
				return docs[0];
			}
			else
			{
				return null;
			}
		}

		public static bool IsDescendent(DocumentBase child, DocumentBase parent)
		{
			// The page itself is not in its own descendant list, so IsDescendent(x, x) is false.
			DocumentBaseCollection docs = GetAllChildren(parent, false);
			foreach (DocumentBase doc in docs)
			{
				if (doc.ID == child.ID)
					return true;
			}

			return false;
		}


		public static int GetNextChildSequence(int methodologyID, ContentType docType, bool userDB)
		{
			// The document type is not passed on. The sequence depends only on the methodology and
			// the database.
			return DocumentBase.GetNextChildSequence(methodologyID, userDB);
		}

		public static int GetNextChildSequence(DocumentBase parent)
		{
			return parent.GetNextChildSequence();
		}

		public static bool DocumentExists(int docID, bool userDB)
		{
			return DocumentBase.Exists(docID, userDB);
		}

		public static Document CreateDocument( string name,
			int methodologyID,
			string fileName,
			string exportedFileExt,
			int parentID,
			ContentType docType,
			int sequence,
			byte[] content,
			string summary,
			string keywords,
			bool isPrintable,
			bool isExportable,
			bool isSearchable,
			bool isTrialContent,
			bool hasExportContent,
			byte[] exportContent,
			bool isUserEditable, 
			bool userDB,
			bool resequence)
		{
			// A shortcut ID of -1 means the new page is not a shortcut.
			return CreateDocument(name, methodologyID, fileName, exportedFileExt, parentID, -1, docType, sequence,
				content, summary, keywords, isPrintable, isExportable, isSearchable, isTrialContent, hasExportContent,
				exportContent, isUserEditable, userDB, resequence);
		}

		public static Document CreateDocument( string name,
			int methodologyID,
			string fileName,
			string exportedFileExt,
			int parentID,
			int shortcutID,
			ContentType docType,
			int sequence,
			byte[] content,
			string summary,
			string keywords,
			bool isPrintable,
			bool isExportable,
			bool isSearchable,
			bool isTrialContent,
			bool hasExportContent,
			byte[] exportContent,
			bool isUserEditable, 
			bool userDB,
			bool resequence)
		{

			Document doc = new Document();
			doc.Name = name;
			doc.MethodologyID = methodologyID;
			doc.FileName = fileName;
			doc.ExportedFileExt = exportedFileExt;
			doc.ParentID = parentID;
			doc.ShortcutID = shortcutID;
			doc.DocumentType = docType;
			doc.Sequence = sequence;
			doc.Content = content;
			doc.Summary = summary;
			doc.Keywords = keywords;
			doc.IsPrintable = isPrintable;
			doc.IsExportable = isExportable;
			doc.IsSearchable = isSearchable;
			doc.IsTrialContent = isTrialContent; 

			doc.HasExportContent = hasExportContent;
			doc.IsUserEditable = isUserEditable;
			doc.IsFromUserDB = userDB;

			// The page is saved before its export content so that the page has an ID for that
			// content to attach to.
			doc.Save();

			if (hasExportContent)
				doc.SaveExportContent(exportContent);

			if (resequence)
				DocumentBase.Resequence(doc);

			return doc;

		}

		public static Document CreateDocument( string name,
			int methodologyID,
			string fileName,
			string exportedFileExt,
			int parentID,
			ContentType docType,
			int sequence,
			byte[] content,
			string summary,
			string keywords,
			bool isPrintable,
			bool isExportable,
			bool isSearchable,
			bool isTrialContent,
			bool hasExportContent,
			byte[] exportContent)
		{
			return CreateDocument(name,
				methodologyID,
				fileName,
				exportedFileExt,
				parentID,
				docType,
				sequence,
				content,
				summary,
				keywords,
				isPrintable,
				isExportable,
				isSearchable,
				isTrialContent,
				hasExportContent,
				exportContent,
				false,
				false,
				false);
		}

		public static DocumentBase CreateEmptyDocument(int methodologyID, ContentType docType, bool userDB)
		{
			DocumentBase doc = new DocumentBase();

			doc.MethodologyID = methodologyID;

			doc.DocumentType = docType;

			doc.IsFromUserDB = userDB;

			return doc;
		}

		public static void ExportDocument(Document doc, string path)
		{
			byte[] content = null;

			// A stored export body is written out as is. Otherwise the export is built from the
			// page, and any existing file at path is replaced.
			if (doc.HasExportContent)
			{
				content = doc.GetExportContent();
			}
			else
			{
				content = DocumentParser.ParseForExport(doc);
			}
				
			FileStream fs = File.Create(path);

			fs.Write(content, 0, content.Length);

			fs.Close();
		}

		/// <summary>
		/// Returns every descendant depth-first: the direct children first, then each child's
		/// subtree in turn. A leaf page gives an empty collection.
		/// </summary>
		public static DocumentBaseCollection GetAllChildren(DocumentBase doc, bool excludeShortcuts)
		{
			DocumentBaseCollection allKids = new DocumentBaseCollection();

			DocumentBaseCollection kids = GetChildren(doc, excludeShortcuts);

			// dump the kids to the collection
			allKids.AddRange( kids );

			// recurse then dump that collection to this one
			foreach (DocumentBase kid in kids)
			{
				allKids.AddRange( GetAllChildren(kid, excludeShortcuts) );
			}

			return allKids;
		}

		/// <summary>
		/// Clears index terms, related pages, special-page entries, links, the on-disk image
		/// directory and image rows before the page row itself. This order removes dependents
		/// first.
		/// </summary>
		public static void DeleteSingleDocument(DocumentBase doc, int newParentID)
		{
			IndexTermController.DeleteTermsForDocument(doc);

			doc.RemoveAllRelatedDocuments();

			// see if this page is a special page (ex: Glossary)
			// it it is, try to remove it
			if (MethodologyController.IsSpecialPage(doc))
				MethodologyController.RemoveSpecialPages(doc);

			// remove document links
			DocumentLinkController.DeleteForDocument(doc);

			// remove image dir for this document
			DirectoryInfo di = new DirectoryInfo( Path.Combine(Settings.UserHtmlResourcesPath, doc.ID.ToString()));
			// Deletes the page's image directory recursively, including subdirectories.
			if (di.Exists)
				di.Delete(true);

			// remove image entries for this document
			DocumentImageController.DeleteForDocument(doc, true);

			// remove this doc's sequence
			doc.Sequence = -1;

			doc.Delete(newParentID);

		}

		/// <summary>
		/// Deletes the page, all its descendants when delChildren is set, and every shortcut to the
		/// page. Each deleted item raises one progress step.
		/// </summary>
		public static void DeleteDocument(DocumentBase doc, bool delChildren)
		{
			_progress.Percent = 0.0;
			doProgress("Deleting " + doc.Name, -1);
			DocumentBaseCollection docs = new DocumentBaseCollection();

			// only list children if necessary
			if (delChildren)
			{
				DocumentBaseCollection childDocs = GetAllChildren(doc, false);
				_docTotal += childDocs.Count;
				docs.Add(doc);
				docs.AddRange(childDocs);
				// The total is fixed before shortcuts are appended below. Deleting those shortcuts
				// can push the count past the total, which doProgress clamps.
				_docTotal = docs.Count;
			}
			else
			{
				docs.Add(doc);
			}

			// always remove associated shortcuts
			DocumentBaseCollection shorts = ListShortcuts(doc.ID, doc.IsFromUserDB);
			docs.AddRange(shorts);

			foreach(DocumentBase dbase in docs)
			{
				// -1 is passed as the new parent, so no page is given to DeleteSingleDocument as a
				// new parent.
				DeleteSingleDocument(dbase, -1);
				OnPageProcessed();
			}
		}

		public static void DeleteDocument(DocumentBase doc)
		{
			DeleteDocument(doc, false);
		}

		/// <summary>
		/// Content is treated as UTF-8 both ways. Page links that match a stored page by file name
		/// are rewritten to that page's ID.
		/// </summary>
		public static byte[] ParseLinks(byte[] data, bool userDB)
		{
			string html = Encoding.UTF8.GetString(data);

			// look for any links (href="blahblah.htm" or "#anchor") and
			// translate those instances to point to the database entries.

			html = parseLinks(html, 0, userDB);

			return Encoding.UTF8.GetBytes(html);
		}

		private static string parseLinks(string html, int begin, bool userDB)
		{
			// Scans from `begin` so that text already rewritten is never scanned again. Each
			// recursive call moves `begin` past the last href handled.
			int hrefPos = html.IndexOf("href=\"", begin);

			if (hrefPos > -1)
			{
				// Skips the 6 characters of `href="` so that hrefPos points at the first character
				// of the link value.
				hrefPos += 6;

				int quotePos = html.IndexOf("\"", hrefPos);
				if(quotePos > -1)
				{
					string href = html.Substring(hrefPos, quotePos-hrefPos);

					// see if this is an html page reference
					int pos = href.IndexOf(".htm");
					if (pos > -1)
					{
                        string anchor = "";
                        
                        // check for anchors
                        if (href.IndexOf("#") > -1)
                        {
                            // Splits off the anchor so that only the file part is looked up by
                            // name. "intro.htm#top" looks up "intro.htm" and keeps "top".
                            string[] parts = href.Split('#');
                            if (parts.Length > 0)
                                href = parts[0];
                            if (parts.Length > 1)
                                anchor = parts[1];
                        }

						// get document with this name
						DocumentBase doc = GetDocument(href, userDB);
						if (doc != null)
						{
							// The new link is the page ID plus the product file extension. With ID
							// 42, "intro.htm#top" becomes "42" + extension + "#top".
							string val = doc.ID + Settings.DORVIZAFileExtension;

                            if (anchor.Length > 0)
                                val = string.Format("{0}#{1}",val,anchor);

                            // Swaps in the new value in place. Scanning resumes after val.Length,
                            // not after the old href length, because the two lengths can differ.
                            html = html.Remove(hrefPos, quotePos-hrefPos);
							html = html.Insert(hrefPos, val);

							// now parse the rest of the document
							return parseLinks(html, hrefPos+val.Length, userDB);
						}
						else
						{
							// No page has this name, so the href is left unchanged and the scan
							// goes on after it.
							return parseLinks(html, hrefPos+href.Length, userDB);
						}
					}
					else
					{
						return parseLinks(html, hrefPos+href.Length, userDB);
					}
				}
			}

			return html;

		}

		public static SearchDocumentCollection Search(string term, int methodologyID)
		{
			return SearchDocument.Search(term, methodologyID);
		}

		public static DocumentBaseCollection GetChildren(int parentID)
		{
			return GetChildren( parentID, false );
		}

		public static DocumentBaseCollection GetChildren(int parentID, bool excludeShortcuts)
		{
			DocumentBase doc = new DocumentBase(parentID);

			return doc.GetChildren(excludeShortcuts);
		}

		public static DocumentBaseCollection GetChildren(DocumentBase doc)
		{
			return GetChildren(doc, false);
		}

		public static DocumentBaseCollection GetChildren(DocumentBase doc, bool excludeShortcuts)
		{
			return doc.GetChildren(excludeShortcuts);
		}

		public static DocumentBase GetTopLevelEx(int methodologyID, bool userDB)
		{
			// Takes the first entry, so it throws if the methodology has no top-level page.
			return DocumentBase.GetTopLevelEx(methodologyID, userDB)[0];
		}

		public static DocumentBaseCollection GetTopLevel(int methodologyID, bool userDB)
		{
			return DocumentBase.GetTopLevel(methodologyID, userDB);
		}

		public static DocumentBaseCollection GetTopLevel(int methodologyID)
		{
			return GetTopLevel(methodologyID, true);
		}

		public static string ConnectionString
		{
			get
			{
				return Access.ConnectionString;
			}
			set
			{
				Access.ConnectionString = value;
			}
		}

		public static DocumentBaseCollection ListAllDocuments(bool userDB)
		{
			return DocumentBase.ListAll(userDB);
		}

		public static DocumentBaseCollection ListForMethodology(int methodologyID, bool userDB)
		{
			return ListForMethodology(methodologyID, userDB, false);
		}

		public static DocumentBaseCollection ListForMethodology(int methodologyID, bool userDB, bool excludeShortcuts)
		{
			return DocumentBase.ListForMethodology(methodologyID, userDB, excludeShortcuts);
		}

		public static DocumentBaseCollection ListForMethodology(int methodologyID)
		{
			return ListForMethodology(methodologyID, true);
		}

		public static DocumentBaseCollection ListShortcuts(int docID, bool userDB)
		{
			return DocumentBase.ListShortcuts(docID, userDB);
		}

		public static void AddRelatedTopics(DocumentBase doc, DocumentBaseCollection relPages)
		{
			doc.RemoveRelatedDocuments();
			doc.SetRelatedDocuments(relPages);
		}

		public static void AddRelatedTopics(DocumentBase doc, int[] relPageIDs)
		{
			doc.RemoveRelatedDocuments();
			doc.SetRelatedDocuments(relPageIDs);
		}

		/// <summary>
		/// Updates the passed document if it exists.  
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static Document SaveDocument(Document doc)
		{
			return SaveDocument(doc, true);
		}

		/// <summary>
		/// Only existing pages can be saved. The lookup below throws if the ID is unknown, and that
		/// is turned into an ArgumentException for "id".
		/// </summary>
		public static Document SaveDocument(Document doc, bool resequence)
		{
			// this will throw a DocumentNotFoundException if it doesn't
			// already exist.
			try
			{
				new DocumentBase(doc.ID, doc.IsFromUserDB);
			}
			catch(DocumentNotFoundException dnfe)
			{
				throw new ArgumentException("This document cannot be saved because it doesn't exist already - use Create instead.", "id", dnfe);
			}
				
			doc.Save();

			if (resequence)
				DocumentBase.Resequence(doc);
			
			return doc;
		}

		public static Document MoveDocument(DocumentBase docMoving, DocumentBase newParent)
		{
			Document doc = GetDocument(docMoving.ID);
			// The moved page takes the new parent's type and methodology and is placed after the
			// parent's current last child.
			doc.DocumentType = newParent.DocumentType;
			doc.MethodologyID = newParent.MethodologyID;
			doc.ParentID = newParent.ID;
			doc.Sequence = GetNextChildSequence(newParent);

			// when moving a document, also move it's children
			// if they're being moved to a different methodology.
			// this means, prune child relations, related 
			// documents, and links.

			if (docMoving.MethodologyID != newParent.MethodologyID)
			{
				doc.RemoveRelatedDocuments();
				DocumentLinkController.DeleteForDocument(doc);
			}

			Document savedDoc = SaveDocument(doc);

			moveChildren(savedDoc);

			return savedDoc;
		}

		/// <summary>
		/// Walks the whole subtree and gives every descendant the moved page's methodology and
		/// type. Related pages and links are pruned only where a page's methodology differs.
		/// </summary>
		private static void moveChildren(DocumentBase movedParent)
		{
			foreach(DocumentBase child in movedParent.GetChildren(false))
			{
				Document doc = GetDocument(child.ID, child.IsFromUserDB);

				if (doc.MethodologyID != movedParent.MethodologyID)
				{
					doc.RemoveRelatedDocuments();
					DocumentLinkController.DeleteForDocument(doc);
				}

				doc.MethodologyID = movedParent.MethodologyID;
				doc.DocumentType = movedParent.DocumentType;
				doc.Save();
				// if the base dbase object doesn't know about children
				// this recursive call will kind of make that happen.
				moveChildren(doc);
			}
		}

		public static Document MoveDocument(DocumentBase docMoving, ContentType docType, int newMethID)
		{
			Document doc = GetDocument(docMoving.ID);
			doc.MethodologyID = newMethID;
			doc.DocumentType = docType;
			// ParentID -1 makes the page top level in the new methodology. Related pages and links
			// are always pruned here.
			doc.ParentID = -1;
			doc.Sequence = GetNextChildSequence(newMethID, doc.DocumentType, doc.IsFromUserDB);

			doc.RemoveRelatedDocuments();
			DocumentLinkController.DeleteForDocument(doc);
			
			Document savedDoc = SaveDocument(doc);
			moveChildren(savedDoc);

			return savedDoc;
		}

		public static void CopyDocumentResources(int srcID, int targetID)
		{
			CopyDocumentResources(srcID, targetID, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath);
		}

		/// <summary>
		/// Copies all image resources for a given document to a new document id.
		/// </summary>
		/// <param name="srcID">The document to copy from.</param>
		/// <param name="targetID">The document to copy to.</param>
		public static void CopyDocumentResources(int srcID, int targetID, string srcPath, string destPath)
		{
			string docPath = Path.Combine(srcPath, srcID.ToString());

			string destDocPath = Path.Combine(destPath, targetID.ToString());

			if (!Directory.Exists(docPath))
				return;

			if (!Directory.Exists(destDocPath))
				Directory.CreateDirectory(destDocPath);

			DirectoryInfo dirInfo = new DirectoryInfo(docPath);
			FileInfo[] files = dirInfo.GetFiles();
			foreach (FileInfo file in files)
			{
				file.CopyTo(Path.Combine(destDocPath, file.Name), true);
			}
		}

		/// <summary>
		/// This strips unwanted tags out of the editors html (Office project files),
		/// maps relative paths to absolute path, and makes images relative to their documentID
		/// owner.  
		/// <p>The PHTML editor produces background images, href image refs, etc. that are relative
		/// to the working directory.  This interferes with image collection resources in the
		/// presentation project that come from a database instead of a filesystem.  </p>
		/// <p>This method ensures that image reference will always be semi-portable and in
		/// the right place.</p></summary>
		/// <param name="html"></param>
		/// <returns></returns>
		public static string MakeHtmlEditorSafe(string root, string html, bool stripScripts, out bool externalRefsFound)
		{
			externalRefsFound = false;

			if (html == null)
				return null;

			if (Utilities.IsContentMHTML(html))
				return html;

			HtmlDocument htmlDoc = new HtmlDocument();

			htmlDoc.LoadHtml(html);

			// img tags with background and src tags
			HtmlNodeCollection nodes = htmlDoc.DocumentNode.SelectNodes("//*[@background or @src]");

			// scripts
			HtmlNodeCollection scripts = null;

			// attributes
			HtmlNodeCollection attribs = null;

			// Scripts and elements are selected before images are rewritten, so the later passes
			// work on the nodes of this one parsed document.
			if (stripScripts)
			{
				scripts = htmlDoc.DocumentNode.SelectNodes("//script");
				attribs = htmlDoc.DocumentNode.SelectNodes("//*");
			}

			// handle images
			if (nodes != null)
			{
				foreach (HtmlNode node in nodes)
				{
					string nodeType = node.Name.ToLower();

					// ignore anchor tags that use href
					if (nodeType == "href" || nodeType == "link")
						continue;
					
					HtmlAttribute src = node.Attributes["src"];
					if (src != null)
					{
						if (src.Value.IndexOf("http://") > -1)
							externalRefsFound = true;

						string val = Settings.GetMappedPath(root, src.Value);
						src.Value = val;
					}
				}
			}

			if (stripScripts)
			{
				// strip <scripts>
				if (scripts != null)
				{
					foreach (HtmlNode node in scripts)
					{
						// RemoveAll empties the script's contents and attributes but leaves the
						// tag itself in place.
						node.RemoveAll();
					}
				}

				// remove onthis="lalala" and javascript hrefs
				if (attribs != null)
				{
					foreach (HtmlNode node in attribs)
					{
						if (node.HasAttributes)
						{
							// remove ALL attributes on forms and iframes
							if ((node.Name.ToLower() == "form") || (node.Name.ToLower() == "iframe"))
							{
								if (node.HasAttributes)
									node.Attributes.RemoveAll();
							}
							else
							{
								// A copy is walked: target="_blank" may be added below.
								foreach(HtmlAttribute attrib in new System.Collections.Generic.List<HtmlAttribute>(node.Attributes))
								{
									// Any attribute whose name starts with "on" has its value
									// blanked rather than removed. This matches names like
									// "onclick", and also any other name that begins with "on".
									if (attrib.Name.ToLower().IndexOf("on") == 0)
										attrib.Value = "";

									if (attrib.Name.ToLower() == "href")
									{
										// A "javascript" href is replaced with "#". The
										// case-insensitive check is made after trimming leading
										// spaces.
										if (attrib.Value.Trim().ToLower().IndexOf("javascript") == 0)
											attrib.Value = "#";

										// Any href containing "://" also gets target="_blank", so
										// absolute links open outside the current view.
										if (attrib.Value.ToLower().IndexOf("://") > -1)
											node.SetAttributeValue("target", "_blank");

										if (attrib.Value.Trim() == "")
											attrib.Value = "#";
									}
								}
							}
						}				
					}
				}
			}

			return htmlDoc.DocumentNode.InnerHtml;
		}

		// finds all images referenced in this doc
		// pulls them from the root directory (probably Methodology) and puts them into the isolated 
		// resources/document id/ dir.  Updates the links to refer to these new refs.  This
		// is called after a document has been saved or imported in from content provided
		// by the editor.
		public static string ResolveImageRefs(int docID, string html, string srcRoot, string destRoot, bool overwrite)
		{
			if (html == null || html == string.Empty)
				return html;

			if (Utilities.IsContentMHTML(html))
				return html;

			Hashtable links = new Hashtable();

			// References and kept files are compared in the form the file system gives paths.
			string resourcesDir = "resources" + Path.DirectorySeparatorChar;

			HtmlDocument htmlDoc = new HtmlDocument();

			htmlDoc.LoadHtml(html);

			// img tags with background and src tags
			HtmlNodeCollection nodes = htmlDoc.DocumentNode.SelectNodes("//*[@background or @src]");

			// With no image nodes the method returns before the directory is created or cleaned,
			// so existing files stay.
			if (nodes == null)
				return htmlDoc.DocumentNode.InnerHtml;

			string path = Path.Combine(destRoot, docID.ToString());

			// make sure the dir exists
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			// handle images
			foreach (HtmlNode node in nodes)
			{
				string nodeType = node.Name.ToLower();

				// ignore anchor tags that use href
				if (nodeType == "href" || nodeType == "link")
					continue;

				HtmlAttribute src = node.Attributes["src"];
				if (src == null)
				{
					src = node.Attributes["background"];
					if (src == null)
						continue;
				}

				// translate paths		
				string val = Settings.GetMappedPath(srcRoot, src.Value);

				// skip external references
				if (val.IndexOf("://") > -1)
					continue;

				// The mapped path may be URL-encoded, such as "%20" for a space, so it is decoded
				// before it is checked on disk.
				FileInfo file = new FileInfo(HttpUtility.UrlDecode(val));

				// see if it's in the resources dir wither way
				if (!file.Exists && ((src.Value.ToLower().IndexOf(resourcesDir)) == 0))
				{
					file = new FileInfo(Path.Combine(srcRoot, src.Value.Remove(0, 10)));
				}

				// we have a file, if it exists, get the new url of it (in the resources of the doc ID)
				string nURL = Settings.GetResourcesPathRelative(docID, file.Name);

				// if the file wasn't in the doc resources path already, copy it there.
				if (file.DirectoryName.ToLower() != path.ToLower())
				{
					// A missing source file leaves the reference unchanged and adds no entry to
					// `links`. This means cleanResourcesDir may delete a file that such a
					// reference still names.
					if (!file.Exists)
						continue;
					
					string targetPath = Path.Combine(path, file.Name);

					// if we're not overwriting, inspect the link table
					// to see if this file has already been copied, and
					// assign it's new URL accordingly after we copy
					// the file (if it's not already copied)
					if (!overwrite)
					{
						if (links.ContainsKey(file.FullName.ToLower()))
						{
							targetPath = links[file.FullName.ToLower()].ToString();
						}
						else
						{	
							// as a result of doing this, the file.exists = false and
							// having to file an exists() check before setting targetPath
							// isn't needed since originPath never refers to the destPath in
							// this case
							targetPath = getFilePath(targetPath, docID);
						}
					}

					// now actually copy the file
					file.CopyTo(targetPath, true);
					// The link is rebuilt from the actual target path, so a renamed copy such as
					// "a[1].gif" is what the page points to.
					nURL = Settings.GetResourcesPathRelative(docID, targetPath);
				}					
									
				// set the link
				src.Value = nURL;

				// get the new URL in the root to fix path in the task bars
				nURL = Settings.GetMappedPath(destRoot, nURL).ToLower();

				// if we can't map it, maybe the reference itself (resources/...) is adequate.
				if (!File.Exists(nURL) && ((src.Value.ToLower().IndexOf(resourcesDir)) == 0))
				{
					nURL = Path.Combine(destRoot, src.Value.Remove(0, 10)).ToLower();
				}
								
				// now update the links to make sure we don't import things 2x redundantly
				if (!links.ContainsKey(file.FullName.ToLower()))
				{
					links.Add(file.FullName.ToLower(), nURL);
				}
			}

			// Deletes every file in the document's resources directory that no reference kept. The
			// directory ends up holding only images this HTML uses.
			cleanResourcesDir(links, path);

			// return the modified code
			return htmlDoc.DocumentNode.InnerHtml;
		}

		/// <summary>
		/// Goes through the destination dir and removes any files that
		/// aren't keepers.
		/// </summary>
		/// <param name="keepers">A hashtable that has enumerable values of files to keep.</param>
		/// <param name="path">The destination directory to look in.</param>
		private static void cleanResourcesDir(Hashtable keepers, string path)
		{
			// get all files in this dir
			DirectoryInfo dInfo = new DirectoryInfo(path);
			
			if (!dInfo.Exists)
				return;

			FileInfo[] files = dInfo.GetFiles();

			// make sure each file is accounted for
			foreach(FileInfo info in files)
			{
				// A file is kept only if its lowercased full path appears among the hashtable's
				// values. Keys are not consulted.
				if (!keepers.ContainsValue(info.FullName.ToLower()))
				{
					// delete the ones that aren't accounted for
					info.Delete();
				}
			}
		}


		public static Document ResolveImageRefs(Document target)
		{
			if (target.Content == null || target.Content.Length == 0)
				return target;

			string html = Encoding.UTF8.GetString(target.Content);

			html = ResolveImageRefs(target.ID, html, Settings.UserHtmlResourcesPath, Settings.UserHtmlResourcesPath, true);

			target.Content = Encoding.UTF8.GetBytes(html);

			// save doc with no resequencing
			return SaveDocument(target, false);
		}

		// copies related docs to another single doc
		public static void CopyRelatedDocs(DocumentBase srcDoc, DocumentBase targetDoc)
		{
			int[] relDocs = srcDoc.GetRelatedDocumentIDs();

			// now save the target
			targetDoc.SetRelatedDocuments(relDocs);
		}
		
		// moves a document and all its children to new methodology
		public static void MoveDocumentsToNewMethodology(Document parentDoc, int targetMethodologyID)
		{
			_progress.Percent = 0.0;
			doProgress("Moving documents", -1);

			DocumentBaseCollection allKids = GetAllChildren(parentDoc, true);
			// The document itself moves with its children.
			allKids.Add(parentDoc);

			_docCount = 0;
			_docTotal = allKids.Count;

			foreach(DocumentBase doc in allKids )
			{
				// grab this doc
				Document temp = GetDocument(doc.ID, true);

				// set new methodology
				temp.MethodologyID = targetMethodologyID;

				SaveDocument(temp);

				// update status
				OnPageProcessed();
			}
		}
		
		// copies a document and all children to a new methodology
		public static Document CopyDocument(DocumentBase srcDoc, DocumentBase targetDoc, bool copyKids, bool excludeShortcuts, int targetMethID)
		{
			_progress.Percent = 0.0;
			doProgress("Starting document copy", -1);

			// get doc, and if it is a shortcut, get it's source
			Document srcDocFull = GetDocument(srcDoc.ID);
			// A shortcut is replaced by the page it points to, so the copy holds real content
			// rather than another shortcut.
			if (srcDocFull.ShortcutID > -1)
				srcDocFull = GetDocument(srcDoc.ShortcutID, true);

			// get Children
			DocumentBaseCollection allKids = null;

			// total is always 1 (srcDoc) unless
			// copyKids is true
			_docTotal = 1;
			if (copyKids)
			{
				allKids = GetAllChildren(srcDoc, excludeShortcuts);
				// When children are copied, the total counts only the descendants. The top page
				// itself raises no progress step.
				_docTotal = allKids.Count;
			}

			// make a copy of the src document given
			Document newDoc = srcDocFull.Copy();

			// update doc type
			newDoc.DocumentType = targetDoc.DocumentType;

			// update parent
			newDoc.ParentID = targetDoc.ID;

			// get the next highest child seq
			newDoc.Sequence = GetNextChildSequence(targetDoc);

			// check for a different methodology
			if (targetMethID != -1)
				newDoc.MethodologyID = targetMethID;
			else
				newDoc.MethodologyID = targetDoc.MethodologyID;

			newDoc.Save();

			// now copy related docs to the new one
			CopyRelatedDocs(srcDocFull, newDoc);

			// reorder to get sequence ok
			DocumentBase.Resequence( newDoc );

			// copy export doc
			if (srcDocFull.HasExportContent)
				newDoc.SaveExportContent(srcDocFull.GetExportContent());

			// copy image resources
			CopyDocumentResources(srcDoc.ID, newDoc.ID);

			// if copyKids = true, recurse through source int target doc
			// and copy all
			if (copyKids && allKids != null)
			{
				doProgress("Copying child documents", -1);
				copyChildren(allKids, srcDoc, newDoc, excludeShortcuts);
				doProgress("Child documents copied successfully", -1);
			}

			return newDoc;
		}

		/// <summary>
		/// A targetMethID of -1 means the copy takes the target page's methodology.
		/// </summary>
		public static Document CopyDocument(DocumentBase srcDoc, DocumentBase targetDoc, bool copyKids, bool excludeShortcuts)
		{
			return CopyDocument(srcDoc, targetDoc, copyKids, excludeShortcuts, -1);
		}

		private static void copyChildren(DocumentBaseCollection allKids, DocumentBase src, DocumentBase target, bool excludeShortcuts, int targetMethID)
		{
			DocumentBaseCollection children = src.GetChildren(excludeShortcuts);

			foreach (DocumentBase child in children)
			{
				// Only children in the pre-listed allKids are copied. With excludeShortcuts set,
				// this filters out shortcuts at every level.
				if (allKids.Contains(child))
				{
					Document childDoc = null;

					// check for shortcut
					if (child.ShortcutID > -1)
					{
						childDoc = GetDocument(child.ShortcutID);
					}
					else
					{
						childDoc = GetDocument(child.ID);
					}

					Document newDoc = childDoc.Copy();

					newDoc.DocumentType = target.DocumentType;

					if (targetMethID != -1)
						newDoc.MethodologyID = targetMethID;
					else
						newDoc.MethodologyID = target.MethodologyID;
				
					newDoc.ParentID = target.ID;
					// Copied children keep their original sequence numbers, so their order under
					// the new parent matches the source.
					newDoc.Sequence = child.Sequence;

					newDoc.RemoveRelatedDocuments();

					newDoc.Save();

					if (childDoc.HasExportContent)
						newDoc.SaveExportContent(childDoc.GetExportContent());

					// copy image resources
					CopyDocumentResources(child.ID, newDoc.ID);

					// This recursion drops targetMethID and passes -1, so grandchildren take their
					// methodology from their copied parent.
					copyChildren(allKids, child, newDoc, excludeShortcuts);

					OnPageProcessed();
				}
			}
		}

		private static void copyChildren(DocumentBaseCollection allKids, DocumentBase src, DocumentBase target, bool excludeShortcuts)
		{
			copyChildren(allKids, src, target, excludeShortcuts, -1);
		}

		// copies document into a new methodology
		public static Document CopyDocument(DocumentBase srcDoc, int methodologyID, ContentType docType, bool copyKids, bool excludeShortcuts)
		{
			return CopyDocument(srcDoc, "", methodologyID, docType, copyKids, excludeShortcuts);
		}

		// copies document into a new methodology
		public static Document CopyDocument(DocumentBase srcDoc, string newDocName, int methodologyID, ContentType docType, bool copyKids, bool excludeShortcuts)
		{
			// get doc, and if it is a shortcut, get it's source
			Document srcDocFull = GetDocument(srcDoc.ID);
			if (srcDocFull.ShortcutID > -1)
				srcDocFull = GetDocument(srcDocFull.ShortcutID);

			// copy with children doesn't copy related pages
			// so lets get ready to re-add the copied related
			// documents based on the top level copied doc's source.

			// get Children
			DocumentBaseCollection allKids = null;
			if (copyKids)
			{
				allKids = GetAllChildren(srcDoc, excludeShortcuts);
			}

			// make a copy of the src document given
			Document newDoc = srcDocFull.Copy();

			// update doc type
			newDoc.DocumentType = docType;

			// existing parent in the same methodology; in another one the copy goes to the top level
			newDoc.ParentID = methodologyID == srcDoc.MethodologyID ? srcDoc.ParentID : -1;

			// The copy takes the next sequence number for the target methodology.
			newDoc.Sequence = GetNextChildSequence(methodologyID, srcDoc.DocumentType, srcDoc.IsFromUserDB);

			newDoc.MethodologyID = methodologyID;

			// set new name if required
			if (newDocName != "")
				newDoc.Name = newDocName;

			newDoc.Save();

			DocumentBase.Resequence(newDoc);

			CopyRelatedDocs(srcDocFull, newDoc);

			// copy export doc
			if (srcDocFull.HasExportContent)
				newDoc.SaveExportContent(srcDocFull.GetExportContent());

			// copy image resources
			CopyDocumentResources(srcDoc.ID, newDoc.ID);

			// if copyKids = true, recurse through source int target doc
			// and copy all
			if (copyKids && allKids != null)
			{
				copyChildren(allKids, srcDoc, newDoc, excludeShortcuts);
			}

			return newDoc;
		}

		public static void SaveExportContent(Document doc, byte[] content, string exportExt, bool isExportable)
		{
			if (content != null && content.Length > 0)
			{
				doc.SaveExportContent(content);
				// Every dot is stripped from the extension, so ".pdf" is stored as "pdf".
				doc.ExportedFileExt = exportExt.Replace(".", "");
				doc.HasExportContent = true;
				doc.IsExportable = isExportable;
				doc.Save();
			}
			else
			{
				doc.SaveExportContent(null);
				doc.HasExportContent = false;
				doc.IsExportable = false;
				doc.Save();
			}
		}
		
		// override
		public static void SaveExportContent(Document doc, byte[] content, string exportExt)
		{
			SaveExportContent(doc, content, exportExt, true);
		}

		/// <summary>
		/// Writes to the parent of the resources directory under a GUID-based name, so concurrent
		/// calls do not collide. A null doc produces an empty file.
		/// </summary>
		private static string createHtmlFile(HtmlDocument doc)
		{
			// put it in the first parent path of the resources dir (add the parent for our needs)
			DirectoryInfo dirInfo = new DirectoryInfo(Settings.UserHtmlResourcesPath);
			dirInfo = dirInfo.Parent;

			string path = dirInfo.FullName;

			path = Path.Combine(path, "createHtmlFile" + Guid.NewGuid().ToString() + Settings.DORVIZAFileExtension);

			// Create a file to write to. 
			StreamWriter sw = File.CreateText(path);

			if (doc != null)
				doc.Save(sw);

			sw.Close();

			return path;
		}

		public static string ParseResources(string root, string html)
		{
			return ParseResources(-1, root, html);
		}

		/// <summary>
		/// Finds all image links in an html file
		/// </summary>
		/// <param name="html"></param>
		/// <param name="root"></param>
		/// <returns>html with fixed (absolute) links - no path is the absolute path of the file to open for edit.</returns>
		public static string ParseResources(int docID, string root, string html)
		{
			if (html == null || html == string.Empty)
				return createHtmlFile(null);

			Hashtable links = new Hashtable();

			HtmlDocument htmlDoc = new HtmlDocument();

			htmlDoc.LoadHtml(html);

			// img tags with background and src tags
			HtmlNodeCollection nodes = htmlDoc.DocumentNode.SelectNodes("//*[@background or @lowsrc or @src or @href]");
			
			string resourcesPath = string.Empty;

			if (docID > -1)
			{
				// this sections checks if we need to prep the dir and remove any
				// old ones not in the file
				resourcesPath = prepResourcesDir(docID.ToString());
			}

			if (nodes != null)
			{
				foreach (HtmlNode node in nodes) 
				{
					links = parseLink(node, "background", links, root, docID);
					links = parseLink(node, "href", links, root, docID);
					links = parseLink(node, "src", links, root, docID);
					links = parseLink(node, "lowsrc", links, root, docID);
				}
			}

			// now remove any files still in the resources dir that shouldn't be
			if (resourcesPath != string.Empty)
			{
				DirectoryInfo dInfo = new DirectoryInfo(resourcesPath);
				FileInfo[] files = dInfo.GetFiles();

				for (int i=0; i < files.Length; i++)
				{
					// This compares the exact FullName, which is case-sensitive here. Values
					// stored by parseLink come from getFilePath and are not lowercased.
					if (!links.ContainsValue(files[i].FullName))
						files[i].Delete();					
				}
			}

			string path = "";

			try
			{
				// create the temp file and save to the tmp dir
				path = createHtmlFile(htmlDoc);
			}
			catch (ArgumentException e)
			{
				throw e;
			}
		
			return path;
		}

		private static string prepResourcesDir(string docID)
		{
			string resourcesPath = Path.Combine(Settings.UserHtmlResourcesPath, docID);

			// make sure the dir exists
			if (!Directory.Exists(resourcesPath))
				Directory.CreateDirectory(resourcesPath);

			return resourcesPath;
		}

		private static Hashtable parseLink(HtmlNode node, string name, Hashtable links, string root, int docID)
		{
			HtmlAttribute src = node.Attributes[name];

			if (src == null)
				return links;

			// skip href unless node type is a link
			if (name == "href" && node.Name != "link")
				return links;			
	
			string newVal = string.Empty;

			if (docID > -1)
			{
				// when a document exists, we need to load resources into a
				// file in the ISP/resources dir and point there.

				if (links.ContainsKey(src.Value))
				{
					newVal = links[src.Value].ToString();
				}
				else
				{
					// where does this file go?
					string newPath = getFilePath(src.Value, docID);
					newVal = newPath;

					FileInfo file = new FileInfo(src.Value);
					// The copy is skipped when the source is missing or is already the target. The
					// reference still points to newPath either way.
					if (file.Exists && (file.FullName.ToLower() != newPath.ToLower()) )
					{
						// copy the file
						file.CopyTo(newPath, true);

						// store our change
						links.Add(src.Value, newVal);
					}
				}
			}
			else
			{
				// when a document doesn't exist, use the base root to find the images
				// since they won't be moved

				newVal = Path.Combine(root, src.Value);
			}

			// set the images rel path to this file
			src.Value = newVal;

			return links;
		}

		// returns the updated file path along with a physical
		// file if needed.
		private static string getFilePath(string fileName, int docID)
		{
			// get the path the file would theroetically be at
			// for our purposes
			string path = Settings.GetResourcesPath(docID, fileName);

			// see if the path exists
			int inc = 1;
			// Loops until the path names no existing file. If "pic.gif" is taken, the first try is
			// "pic[1].gif".
			while (File.Exists(path))
			{
				// get the filename
				string name = Path.GetFileNameWithoutExtension(path);

				// check to see if we marked it earlier
				// look for a [(number)]
				int right = name.LastIndexOf(']');
				int left = name.LastIndexOf('[');
				if (right == -1 || left == -1)
				{
					// couldn't find it - add file incrementor
					path = addIncrement(path, 1);
					continue;
				}
				else if (left > -1)
				{
					left += 1;
					string increment = name.Substring(left, right-left);
					int val = -1;
					try
					{
						val = int.Parse(increment);
					}
					catch(FormatException)
					{
						// no number found
						path = addIncrement(path, 1);
						continue;
					}

					// remove this increment
					left--;
					right++;
					name = name.Remove(left, right-left);

					// increment our file
					path = Path.Combine(Path.GetDirectoryName(path), name+Path.GetExtension(path));
					inc = val+1;
					path = addIncrement(path, inc);
					continue;
				}
			}

			return path;
		}

		private static string addIncrement(string fileName, int count)
		{
			string name = Path.GetFileNameWithoutExtension(fileName);
			// Puts the counter between the name and the extension. For example, ("img.png", 2)
			// gives "img[2].png" in the same directory.
			name = string.Format("{0}[{1}]{2}",name,count,Path.GetExtension(fileName));
			fileName = Path.Combine(Path.GetDirectoryName(fileName), name);
			return fileName;
		}


		private static bool fileAlreadyParsed(string file)
		{
			// Rooted paths always count as not parsed. Relative paths are checked against the
			// parent of the resources directory.
			if (Path.IsPathRooted(file))
				return false;

			// get the doc path from the resources directory
			DirectoryInfo dirInfo = new DirectoryInfo(Settings.UserHtmlResourcesPath);

			dirInfo = dirInfo.Parent;

			string fileName = Path.Combine(dirInfo.FullName, file);

			return File.Exists(fileName);
		}

		public static string[] GetImageRefs(DocumentBase doc)
		{
			string path = Path.Combine(Settings.UserHtmlResourcesPath, doc.ID.ToString());

			// Returns null, not an empty array, when the page has no resources directory.
			if (!Directory.Exists(path))
				return null;

			return Directory.GetFiles(path);
		}

		public static void DeleteTrialWelcomePages()
		{
			// remove text welcome page (if it exists)
			DocumentBaseCollection docs = GetDocuments("Free Trial.htm", true);
		
			foreach(DocumentBase doc in docs)
			{
				DeleteDocument(doc, true);
			}

			// reset TrailWelcomePageID
			Settings.TrialWelcomePageID = -1;
		}

		public static void ToggleUserEditableFlagForAllDocuments(bool isUserEditable)
		{
			// Sets the flag on every page row at once, with no per-page filter.
			string sql = "update document set isUserEditable=true";

			// if false, set sql to false
			if (!isUserEditable)
				sql = "update document set isUserEditable=false";

			Access.ExecuteNonQuery(sql);
		}

		/// <summary>
		/// Compresses every stored page body and then every export body, overwriting each in place.
		/// Null and zero-length fields are skipped.
		/// </summary>
		public static void CompressBinaryContent()
		{
			CompressDocuments();
			CompressExportDocuments();
		}

		private static void CompressExportDocuments()
		{
			ArrayList docs = new ArrayList();

			// select all docs
			string sql = "select ID, ExportContent from exportdocument";
			// All rows are read and compressed into memory first. The updates run only after the
			// reader is closed, so no update happens while the result set is open.
			IDataReader reader = Access.ExecuteReader(sql);
			using (reader)
			{
				while(reader.Read())
				{
					// get the ID
					int docID = Convert.ToInt32( reader["ID"] );

					// get the binary data length
					byte[] data = null;
					long origLen = 0;

					int ordinal = reader.GetOrdinal("ExportContent");
					if ( reader[ordinal] != DBNull.Value )
					{
						// GetBytes with a null buffer returns the field length and copies nothing.
						// That length sizes the real read below.
						origLen = reader.GetBytes(ordinal, 0, data, 0, 0);

						if (origLen > 0)
						{
							Document doc = new Document();

							doc.ID = docID;

							// get the extent of the field (Actual LoB will be returned)
							data = new byte[origLen];

							// read the data
							reader.GetBytes(ordinal, 0, data, 0, Convert.ToInt32(origLen));

							// compress
							data = DocumentBase.CompressContent(data);

							// store it
							doc.Content = data;
				
							docs.Add( doc );
						}

					}
				}
			}
			reader.Close();

			foreach( Document doc in docs )
			{
				StringBuilder sb = new StringBuilder();
				// The ID is formatted into the SQL text, and the content goes in as the single
				// positional "?" parameter.
				sb.AppendFormat("UPDATE ExportDocument SET ExportContent = ? WHERE ID = {0}", doc.ID);

				IDataParameter param = null;
				if (doc.Content == null)
				{
					param = Access.CreateParameter("@ExportContent", DBNull.Value);
				}
				else
				{
					param = Access.CreateParameter("@ExportContent", doc.Content);
				}

				ArrayList paramList = new ArrayList();
				paramList.Add(param);

				Access.ExecuteNonQuery(sb.ToString(), (IDataParameter[])paramList.ToArray(typeof(IDataParameter)), true);
			}

		}

		private static void CompressDocuments()
		{
			ArrayList docs = new ArrayList();

			// select all docs
			string sql = "select ID, content from document";
			IDataReader reader = Access.ExecuteReader(sql);
			using (reader)
			{
				while(reader.Read())
				{
					// get the ID
					int docID = Convert.ToInt32( reader["ID"] );

					// get the binary data length
					byte[] data = null;
					long origLen = 0;

					int ordinal = reader.GetOrdinal("Content");
					if ( reader[ordinal] != DBNull.Value )
					{
						origLen = reader.GetBytes(ordinal, 0, data, 0, 0);

						if (origLen > 0)
						{
							Document doc = new Document();

							doc.ID = docID;

							// get the extent of the field (Actual LoB will be returned)
							data = new byte[origLen];

							// read the data
							reader.GetBytes(ordinal, 0, data, 0, Convert.ToInt32(origLen));

							// compress
							data = DocumentBase.CompressContent(data);

							// store it
							doc.Content = data;
				
							docs.Add( doc );
						}

					}
				}
			}
			reader.Close();

			foreach( Document doc in docs )
			{
				StringBuilder sb = new StringBuilder();
				// The ID comes from an int read back from the table, so only digits are formatted
				// into the statement.
				sb.AppendFormat("UPDATE Document SET Content = ? WHERE ID = {0}", doc.ID);
                
				IDataParameter param = null;
				if (doc.Content == null)
				{
					param = Access.CreateParameter("@Content", DBNull.Value);
				}
				else
				{
					param = Access.CreateParameter("@Content", doc.Content);
				}

				ArrayList paramList = new ArrayList();
				paramList.Add(param);

				Access.ExecuteNonQuery(sb.ToString(), (IDataParameter[])paramList.ToArray(typeof(IDataParameter)), true);
			}
		}

		#endregion

		#region events

		private static event EventHandler PageProcessed;

		public static event PageProcessedEventHandler Progress;

		private static void OnPageProcessed()
		{
			// _docCount only ever grows here. Each operation that reports progress resets the
			// total, and only some of them reset this count.
			_docCount++;

			if (PageProcessed != null)
				PageProcessed(null, EventArgs.Empty);
		}

		private static void DocumentController_PageProcessed(object sender, EventArgs e)
		{
			double percent;
			
			// With no total known, the first processed page reports 100 percent.
			if (_docTotal == 0)
				percent = 1;
			else
				percent = Convert.ToDouble(_docCount) / Convert.ToDouble(_docTotal);

			doProgress(null, percent);
		}

		private static void doProgress(string status, double percent)
		{
			if (_progress == null)
				_progress = new PageProcessedEventArgs();

			// A percent of -1 means "status only": the last percent is kept and only the status
			// text changes.
			if (percent != -1.0)
				_progress.Percent = Math.Min(percent, 1.0);

			_progress.Status = status;

			OnProgress(_progress);
		}

		internal static void OnProgress(PageProcessedEventArgs e)
		{
			if (Progress != null)
				Progress(e);
		}

		#endregion

		#region fields

		private static PageProcessedEventArgs _progress;
		public static PageProcessedEventArgs _processedArgs;

		public static int _docCount;
		public static int _docTotal;

		#endregion
	}
}
