using System;
using System.Security.Permissions;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class IndexTermController
	{
		/// <summary>
		/// Associates a list of documents with a term, replacing any previously associated documents. 
		/// </summary>
		/// <param name="term"></param>
		/// <param name="documents">Array of document file names without extension</param>
		/// <param name="userDB"></param>
		public static void SetDocumentsForTerm(IndexTerm term, string[] documents, bool userDB)
		{
			DocumentBaseCollection docs = new DocumentBaseCollection();
			DocumentBase doc; 

			// Names are given without extension; ".htm" is appended, and names with no document
			// are skipped.
			foreach(string fileName in documents)
			{
				doc = DocumentController.GetDocument(fileName + ".htm", userDB);
				if(doc != null)
					docs.Add(doc);
			}

			term.SetDocuments(docs);
		}

		/// <summary>
		/// Returns an IndexTerm Object for the indexTerm value supplied.
		/// </summary>
		/// <param name="term"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static IndexTerm ReadForTerm(string term, bool userDB)
		{
			return IndexTerm.Find(term, userDB);
		}

		/// <summary>
		/// Creates a new IndexTerm for the supplied term.  
		/// </summary>
		/// <param name="term"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static IndexTerm CreateTerm(string term, bool userDB)
		{
			IndexTerm t = new IndexTerm();
			t.Term = term;
			t.IsFromUserDB = userDB;
			t.Save(userDB);

			return t;
		}

		/// <summary>
		/// Tests if an IndexTerm with the supplied term exists.
		/// </summary>
		/// <param name="term"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static bool TermExists(string term, bool userDB)
		{
			return IndexTerm.Exists(term, userDB);
		}

		public static IndexTerm CreateTerm(string term)
		{
			return IndexTermController.CreateTerm(term, true);
		}

		/// <summary>
		/// Saves the supplied IndexTerm. 
		/// </summary>
		/// <param name="term"></param>
		public static void SaveTerm(IndexTerm term)
		{
			// Writes to the database the term was loaded from.
			term.Save(term.IsFromUserDB);
		}

		/// <summary>
		/// List all terms in the default database.
		/// </summary>
		/// <returns></returns>
		public static IndexTermCollection ListTerms()
		{
			return IndexTerm.List(true);
		}

		/// <summary>
		/// List all terms in the specified database.
		/// </summary>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static IndexTermCollection ListTerms(bool userDB)
		{
			return IndexTerm.List(userDB);
		}

		/// <summary>
		/// List all documents that use the supplied term.
		/// </summary>
		/// <param name="term"></param>
		/// <param name="methodologyID"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static DocumentBaseCollection GetDocumentsForTerm(IndexTerm term,
			int methodologyID, bool userDB)
		{
			return term.GetDocuments(methodologyID, userDB);
		}

		/// <summary>
		/// List all terms associated with the supplied document.
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static IndexTermCollection GetTermsForDocument(DocumentBase doc)
		{
			return IndexTerm.ListForDocument(doc);
		}

		/// <summary>
		/// Deletes the supplied term.
		/// </summary>
		/// <param name="term"></param>
		public static void DeleteTerm(IndexTerm term)
		{
			term.Delete();
		}

		/// <summary>
		/// Associates a list of terms with a specific document, deleting any previously associated terms. 
		/// </summary>
		/// <param name="terms"></param>
		/// <param name="doc"></param>
		public static void SetTermsForDocument(IndexTermCollection terms,
			DocumentBase doc)
		{
			// Links are cleared first so the new set replaces rather than adds.
			doc.DeleteIndexTerms();
			doc.SetIndexTerms(terms);
		}

		public static void RemoveUnusedTerms(bool userDB)
		{
			IndexTerm.RemoveUnused(userDB);
		}

		public static void DeleteTermsForDocument(DocumentBase doc)
		{
			doc.DeleteIndexTerms();
		}
	}
}
