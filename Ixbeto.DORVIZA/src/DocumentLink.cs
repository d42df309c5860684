/*
 * Represents one stored link in the DocumentLink table, from a source document to a target
 * document with start and end offsets, and supplies static queries over that table. Instances are
 * filled from a reader through Inflate, or built by callers and written by Save, which inserts
 * while the ID is still -1 and updates otherwise. SetForDocument replaces a document's outgoing
 * links as a set. The list, count and delete methods query by source or target document ID.
 */
namespace Ixbeto.DORVIZA
{
	using System;
	using System.Data;
	using System.Data.OleDb;

	using Ixbeto.DORVIZA.Data;

	[System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentLink
	{
		/// <summary>
		/// -1 marks a link not yet stored, and Save relies on it to choose insert over update; the
		/// other int fields also start at -1 until set or read.
		/// </summary>
		private int _id = -1;
		private int _docID = -1;
		private int _linkedDocID = -1;
		private int _start = -1;
		private int _end = -1;
		/// <summary>
		/// Picks the database that Read queries; it defaults to the user database.
		/// </summary>
		private bool _userDB = true;

		/// <summary>
		/// Used by ListForDocument, which fills each link through Inflate rather than with a query
		/// per row.
		/// </summary>
		internal DocumentLink()
		{
		}

		public DocumentLink(int id, bool userDB)
		{
			// Assumes a row with this ID exists; Read's result is used without checking. The flag is
			// set first, as Read picks the database from it.
			this.IsFromUserDB = userDB;
			using (IDataReader rdr = this.Read(id))
			{
				rdr.Read();
				this.Inflate(rdr);
			}
		}
		internal virtual IDataReader Read(int id)
		{
			string SQL = string.Format("SELECT * FROM DocumentLink WHERE ID = {0}", id);

			return Access.ExecuteReader(SQL, this.IsFromUserDB);
		}
		/// <summary>
		/// Reads the five columns of the current row; IsFromUserDB is not read from the row, so
		/// callers set it themselves.
		/// </summary>
		internal virtual void Inflate(IDataReader data)
		{
			this._id = Convert.ToInt32(data["ID"]);
			this._docID = Convert.ToInt32(data["DocumentID"]);
			this._linkedDocID = Convert.ToInt32(data["LinkedDocumentID"]);
			this._start = Convert.ToInt32(data["StartIndex"]);
			this._end = Convert.ToInt32(data["EndIndex"]);
		}
		/// <summary>
		/// Writes to the database chosen by the argument, not by IsFromUserDB. On insert the new
		/// row's ID is kept, so a second Save of the same object updates that row.
		/// </summary>
		internal virtual DocumentLink Save(bool userDB)
		{
			if (this._id == -1)
			{
				// The ? placeholders are positional, so the parameter array below must keep the
				// column order.
				string SQL = "INSERT INTO DocumentLink (DocumentID, LinkedDocumentID, StartIndex, EndIndex) " +
					"VALUES (?,?,?,?)";
				IDataParameter parDocID = Access.CreateParameter("@DocumentID", this._docID);
				IDataParameter parlinkedDocID =  Access.CreateParameter("@LinkedDocumentD", this._linkedDocID);
				IDataParameter parstart =  Access.CreateParameter("@StartIndex", this._start);
				IDataParameter parend = Access.CreateParameter("@EndIndex", this._end);
				int ID = (int)Access.InsertRecord(SQL,new IDataParameter[]{parDocID,parlinkedDocID,parstart,parend},"ID","DocumentLink",userDB);
				this._id = ID;
			}
			else
			{
				string SQL = "UPDATE DocumentLink SET DocumentID = {0}, LinkedDocumentID = {1}, StartIndex = {2}, EndIndex = {3} WHERE ID = {4}";

				SQL = string.Format(SQL, this._docID, this._linkedDocID, this._start, this._end, this._id);
				Access.ExecuteNonQuery(SQL, userDB);
			}
			return this;
		}

		/// <summary>
		/// Sets the document links for a document.  Deletes those authored by the document first.
		/// Returns the collection of saved links.
		/// </summary>
		/// <param name="doc">Document you want to set LinkedDocuments for.</param>
		/// <param name="links">Collection of DocumentLinks to save.</param>
		public static DocumentLinkCollection SetForDocument(DocumentBase doc, DocumentLinkCollection links)
		{
			// Every existing outgoing link is removed first, even when links is null; in that case
			// nothing is inserted and null is returned.
			string SQL = string.Format("DELETE FROM DocumentLink WHERE DocumentID = {0}", doc.ID);
			Access.ExecuteNonQuery(SQL, doc.IsFromUserDB);

			if (links != null)
			{
				foreach(DocumentLink link in links)
				{
					// Links naming another document as source are skipped: they stay in the
					// returned collection but are not stored and keep their ID. Duplicates in the
					// collection are each inserted.
					if (doc.ID == link.DocumentID)
					{
						SQL = "INSERT INTO DocumentLink (DocumentID, LinkedDocumentID, StartIndex, EndIndex) " +
							"VALUES (?,?,?,?)";
						IDataParameter parDocID = Access.CreateParameter("@DocumentID", link.DocumentID);
						IDataParameter parlinkedDocID =  Access.CreateParameter("@LinkedDocumentD", link.LinkedDocumentID);
						IDataParameter parstart =  Access.CreateParameter("@StartIndex", link.StartIndex);
						IDataParameter parend = Access.CreateParameter("@EndIndex", link.EndIndex);
						int ID = (int)Access.InsertRecord(SQL,new IDataParameter[]{parDocID,parlinkedDocID,parstart,parend},"ID","DocumentLink", doc.IsFromUserDB);
						// The stored link takes the new row's ID, so the returned collection
						// carries the stored IDs.
						link.ID = ID;
					}
				}
			}

			return links;
		}

		/// <summary>
		/// Does this document link to other documents?
		/// </summary>
		public static bool HasLinks(int docID, bool userDB)
		{
			string sql = string.Format("SELECT COUNT(*) FROM DocumentLink WHERE DocumentID = {0}", docID);
			// Counts outgoing links; the scalar is cast to int for the comparison.
			return (int)Access.ExecuteScalar(sql, null, userDB) > 0;
		}

		/// <summary>
		/// Is this document linked to by other documents?
		/// </summary>
		public static bool IsLinkedTo(int docID, bool userDB, bool children)
		{
			// Without children, only direct links to this document count; with children, the
			// controller also counts links to any descendant.
			if (!children)
			{
				string sql = string.Format("SELECT COUNT(*) FROM DocumentLink WHERE LinkedDocumentID = {0}", docID);
				return (int)Access.ExecuteScalar(sql, null, userDB) > 0;
			} 
			else 
			{
				Document doc = DocumentController.GetDocument(docID, userDB);
				return DocumentLinkController.ListLinkedToDocumentLinks(doc, true).Count > 0;				
			}
		}

		/// <summary>
		/// Gets a list of documents that link to the given document.
		/// </summary>
		public static DocumentBaseCollection ListLinkedToForDocument(int docID, bool userDB)
		{
			// DISTINCT returns each linking document once, even if it holds several links here;
			// each ID is then loaded as a DocumentBase.
			string sql = string.Format("SELECT DISTINCT DocumentID FROM DocumentLink WHERE LinkedDocumentID = {0}", docID);
			using (IDataReader rdr = Access.ExecuteReader(sql, userDB))
			{
				DocumentBaseCollection links = new DocumentBaseCollection();
				while(rdr.Read())
				{
					DocumentBase doc = new DocumentBase(Convert.ToInt32(rdr["DocumentID"]), userDB);
					links.Add(doc);
				}
				return links;
			}
		}

		public static DocumentLinkCollection ListForDocument(int docID, bool userDB)
		{
			string sql = string.Format("SELECT * FROM DocumentLink WHERE DocumentID = {0}", docID);
			using (IDataReader rdr = Access.ExecuteReader(sql, userDB))
			{
				DocumentLinkCollection links = new DocumentLinkCollection();

				while (rdr.Read())
				{
					DocumentLink link = new DocumentLink();
					link.Inflate(rdr);

					// Inflate does not set the database flag, so it is copied here from the
					// argument.
					link.IsFromUserDB = userDB;

					links.Add(link);
				}
				return links;
			}
		}

		public static void DeleteForDocument(int docID, bool userDB)
		{
			// Removes links in both directions, so no stored link still names this document as
			// source or target.
			string sql = string.Format("DELETE FROM DocumentLink WHERE DocumentID = {0} OR LinkedDocumentID = {0}", docID);
			Access.ExecuteNonQuery(sql, userDB);
		}

		public int ID
		{
			get { return this._id; }
			set { this._id = value; }
		}
		public int DocumentID
		{
			get { return this._docID; }
			set { this._docID = value; }
		}
		public int LinkedDocumentID
		{
			get { return this._linkedDocID; }
			set { this._linkedDocID = value; }
		}
		public int StartIndex
		{
			get { return this._start; }
			set { this._start = value; }
		}
		public int EndIndex
		{
			get { return this._end; }
			set { this._end = value; }
		}

		public bool IsFromUserDB
		{
			get { return this._userDB; }
			set { this._userDB = value; }
		}
	}
}
