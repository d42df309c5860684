/*
 * Turns a document's HTML into DocumentLink records and stores them, and wraps DocumentLink's
 * queries for callers holding a DocumentBase. The HTML is parsed with HtmlAgilityPack. Each
 * element with an href that points at a local document of the same methodology becomes a link
 * starting at the href attribute's stream position. One parser reads the target as a numeric ID in
 * a DORVIZA file name; the other also accepts .htm names and tries a name lookup first. The parsed
 * set then replaces the document's stored outgoing links through DocumentLink.SetForDocument.
 */
namespace Ixbeto.DORVIZA
{
	using System;
	using System.IO;
	using HtmlAgilityPack;

	using Ixbeto.DORVIZA.Data;
	using Ixbeto.DORVIZA.Config;

	[System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentLinkController
	{
		public static DocumentLinkCollection CreateForDocument(DocumentBase doc, 
			string html)
		{
			// Defaults to the numeric-ID parser.
			return CreateForDocument(doc, html, false);
		}

		public static DocumentLinkCollection CreateForDocument(DocumentBase doc, 
			string html, bool lookupNames)
		{
			DocumentLinkCollection links = new DocumentLinkCollection();
			if (!lookupNames)
			{
				// A null result, from null HTML or HTML with no href, still reaches
				// SetForDocument, which deletes the stored links and returns null.
				links = parseLinks(doc, html, 0, new DocumentLinkCollection());
				return DocumentLinkController.CreateForDocument(doc, links);
			}
			else
			{
				links = parseLookupLinks(doc, html, 0, new DocumentLinkCollection());
				return DocumentLinkController.CreateForDocument(doc, links);
			}
		}

		public static DocumentLinkCollection CreateForDocument(DocumentBase doc, 
			DocumentLinkCollection linked)
		{
			// Replaces the document's stored outgoing links with those in linked that name it as
			// source.
			return DocumentLink.SetForDocument(doc, linked);
		}

		private static DocumentLinkCollection parseLookupLinks(DocumentBase doc, string html,
			int begin, DocumentLinkCollection links)
		{
			if (html == null)
			{
				return null;
			}

			HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
			document.LoadHtml(html);

			// Matches any element carrying an href, not just anchors; SelectNodes gives null when
			// nothing matches.
			HtmlNodeCollection anchors = document.DocumentNode.SelectNodes("//*[@href]");

			if (anchors == null)
			{
				return null;
			}

			foreach(HtmlAgilityPack.HtmlNode anchor in anchors)
			{
				HtmlAttribute hrefAttribute = anchor.Attributes["href"];
				if (hrefAttribute != null)
				{
					string href = hrefAttribute.Value;

					// Accepts .htm targets and both DORVIZA extensions, searched for in the
					// lower-cased href.
					if (href.ToLower().IndexOf(".htm") > -1 || 
						href.ToLower().IndexOf(Settings.DORVIZAFileExtension) > -1 ||
						href.ToLower().IndexOf(Settings.OldDORVIZAFileExtension) > -1)
					{
						// An href containing :// counts as external and is ignored.
						if (href.ToLower().IndexOf("://") == -1)
						{
							// The fragment is dropped, e.g. Page.htm#top becomes Page.htm.
							if (href.IndexOf("#") > -1)
							{
								string[] part = href.Split('#');
								href = part[0];
							}

							DocumentBase linkedDoc = null;
							try
							{
								linkedDoc = DocumentController.GetDocument(href, doc.IsFromUserDB);
							}
							catch (DocumentNotFoundException)
							{
								System.Diagnostics.Trace.WriteLine("No document found for href: " + href);
							}

							// If the name lookup finds nothing, the file name without extension is
							// read as a document ID, e.g. 12.htm gives 12; a non-numeric name
							// skips this href.
							if (linkedDoc == null)
							{
								int dID = -1;
								try
								{
									dID = int.Parse(Path.GetFileNameWithoutExtension(href));
								}
								catch (FormatException)
								{
									continue;
								}

								if (dID > -1)
								{
									try
									{
										linkedDoc = DocumentController.GetDocument(dID, doc.IsFromUserDB);
									}
									catch (DocumentNotFoundException)
									{
										System.Diagnostics.Trace.WriteLine("No document found for href: " + href);
									}
								}
							}
							// Only targets in the source document's methodology are recorded.
							if (linkedDoc != null && doc.MethodologyID == linkedDoc.MethodologyID)
							{
								DocumentLink link = new DocumentLink();
								link.DocumentID = doc.ID;
								link.LinkedDocumentID = linkedDoc.ID;
								
								link.StartIndex = hrefAttribute.StreamPosition;
								// The end offset is the start plus the digit count of the linked
								// ID, e.g. position 100 and ID 345 give 100 to 103.
								link.EndIndex = hrefAttribute.StreamPosition + linkedDoc.ID.ToString().Length;
								links.Add(link);
							}
						}
					}
				}
			}

			return links;
		}

		private static DocumentLinkCollection parseLinks(DocumentBase doc, string html,
			int begin, DocumentLinkCollection links)
		{
			if (html == null)
			{
				return null;
			}

			HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
			document.LoadHtml(html);

			HtmlNodeCollection anchors = document.DocumentNode.SelectNodes("//*[@href]");

			if (anchors == null)
			{
				return null;
			}

			foreach(HtmlAgilityPack.HtmlNode anchor in anchors)
			{
				HtmlAttribute hrefAttribute = anchor.Attributes["href"];

				if (hrefAttribute != null)
				{
					string href = hrefAttribute.Value;

					// Only the two DORVIZA extensions qualify here; plain .htm links are ignored.
					if (href.ToLower().IndexOf(Settings.DORVIZAFileExtension) > -1 ||
							href.ToLower().IndexOf(Settings.OldDORVIZAFileExtension) > -1 )
					{
						if (href.ToLower().IndexOf("://") == -1)
						{
							// Both extensions are removed, then the fragment, leaving the ID text;
							// e.g. 57 followed by the extension and #sec reduces to 57.
							string docName = href.Replace(Settings.DORVIZAFileExtension, "");
							docName = docName.Replace(Settings.OldDORVIZAFileExtension, "");

							if (docName.IndexOf("#") > -1)
							{
								string[] part = docName.Split('#');
								docName = part[0];
							}

							int docID = -1;
							try
							{
								docID = int.Parse(docName);
							}
							catch (FormatException)
							{
								System.Diagnostics.Trace.WriteLine("int parsing failed for docName: " + docName);
							}

							// A failed parse leaves -1, so this href is skipped after the trace.
							if (docID != -1)
							{
								DocumentBase linkedDoc = null;
								try
								{
									linkedDoc = DocumentController.GetDocument(docID, doc.IsFromUserDB);
								}
								catch (DocumentNotFoundException exc)
								{
									System.Diagnostics.Trace.WriteLine("Document not found:");
									System.Diagnostics.Trace.WriteLine(exc.ToString());
									// A missing target skips this href rather than ending the
									// parse.
									continue;
								}

								if (linkedDoc != null && doc.MethodologyID == linkedDoc.MethodologyID)
								{
									DocumentLink link = new DocumentLink();
									link.DocumentID = doc.ID;
									link.LinkedDocumentID = linkedDoc.ID;
								
									link.StartIndex = hrefAttribute.StreamPosition;
									link.EndIndex = hrefAttribute.StreamPosition + linkedDoc.ID.ToString().Length;
									links.Add(link);
								}
							}
						}
					}
				}
			}

			return links;
		}


		public static bool HasDocumentLinks(DocumentBase doc)
		{
			return DocumentLink.HasLinks(doc.ID, doc.IsFromUserDB);
		}

		public static bool IsLinkedTo(DocumentBase doc)
		{
			return DocumentLinkController.IsLinkedTo(doc, false);
		}

		public static bool IsLinkedTo(DocumentBase doc, bool children)
		{
			return DocumentLink.IsLinkedTo(doc.ID, doc.IsFromUserDB, children);
		}

		/// <summary>
		/// Starts from the direct linkers. With children, it adds the linkers of every descendant
		/// from GetAllChildren, looked up in each descendant's own database, and skips any that the
		/// collection's Contains already reports.
		/// </summary>
		public static DocumentBaseCollection ListLinkedToDocumentLinks(DocumentBase doc, bool children)
		{
			DocumentBaseCollection lst = DocumentLink.ListLinkedToForDocument(doc.ID, doc.IsFromUserDB);
			if (children)
			{
				DocumentBaseCollection descendants = DocumentController.GetAllChildren(doc, false);
				foreach (DocumentBase lDoc in descendants)
				{
					DocumentBaseCollection linkers = DocumentLink.ListLinkedToForDocument(lDoc.ID, lDoc.IsFromUserDB);
					foreach (DocumentBase l in linkers)
					{
						if (!lst.Contains(l))
						{
							lst.Add(l);
						}
					}
				}
			}
			return lst;
		}

		public static DocumentBaseCollection ListLinkedToDocumentLinks(DocumentBase doc)
		{
			return DocumentLinkController.ListLinkedToDocumentLinks(doc, false);
		}

		public static DocumentLinkCollection ListDocumentLinks(DocumentBase doc)
		{
			return DocumentLink.ListForDocument(doc.ID, doc.IsFromUserDB);
		}

		/// <summary>
		/// Deletes links in which the document is either source or target.
		/// </summary>
		public static void DeleteForDocument(DocumentBase doc)
		{
			DocumentLink.DeleteForDocument(doc.ID, doc.IsFromUserDB);
		}
	}
}
