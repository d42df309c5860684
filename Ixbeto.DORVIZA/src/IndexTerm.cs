/*
 * Keeps index terms in an IndexTerm table and links them to documents through IndexTermDocument
 * rows of (TermID, DocumentID). A term is loaded by ID or filled by Inflate, then written by Save,
 * and it must be saved before SetDocuments can link it. Instance methods use the database named by
 * IsFromUserDB, while Save(bool), GetDocuments and the static methods take the flag as an
 * argument. The overloads without a flag pass true.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class IndexTerm : System.IComparable
	{
		/// <summary>
		/// Holds -1 until Save inserts the term, and SetDocuments refuses to run while it does.
		/// </summary>
		private int _id = -1;
		private string _term = "";
		/// <summary>
		/// Filled by the first GetDocuments call and returned again afterwards.
		/// </summary>
		private DocumentBaseCollection _docs;
		private bool _isFromUserDB;

		internal IndexTerm()
		{
		}

		/// <summary>
		/// The ID must name an existing row, because Read's result is not checked before Inflate.
		/// </summary>
		public IndexTerm(int id, bool userDB)
		{
			// Set before Read, which picks the database from the flag.
			this.IsFromUserDB = userDB;
			using(IDataReader rdr = this.Read(id))
			{
				rdr.Read();
				this.Inflate(rdr);
			}
		}

		public IndexTerm(int id) : this(id, true)
		{
		}

		#region Internal

		internal virtual IDataReader Read(int id)
		{
			string sql = string.Format("SELECT * FROM IndexTerm WHERE ID = {0}",
				id);

			return Access.ExecuteReader(sql, this.IsFromUserDB);
		}

		internal virtual void Inflate(IDataReader data)
		{
			this._id = Convert.ToInt32(data["ID"]);
			this._term = Convert.ToString(data["Term"]);
		}

		/// <summary>
		/// Writes to the database named by userDB rather than IsFromUserDB. Both branches return
		/// this object, which carries the new ID after an insert.
		/// </summary>
		internal virtual IndexTerm Save(bool userDB)
		{
			//save
			if(this._id == -1)
			{
				//insert
				string sql = "INSERT INTO IndexTerm (Term) VALUES (?)";

				IDataParameter[] parameters = new IDataParameter[1] {
					Access.CreateParameter("@Term", this._term)
				};

				int id = (int) Access.InsertRecord(sql, parameters, "ID", "IndexTerm", userDB);
				this._id = id;
			}
			else
			{
				//update
				string sql = string.Format("UPDATE IndexTerm SET Term = '{0}' WHERE ID = {1}",
					Access.SafeText(this._term),
					this._id);

				Access.ExecuteNonQuery(sql, userDB);
			}
			return this;
		}

		/// <summary>
		/// Always writes to the database flagged true, whatever IsFromUserDB holds.
		/// </summary>
		internal virtual IndexTerm Save()
		{
			return this.Save(true);
		}

		#endregion

		#region Public

		/// <summary>
		/// All rows for this TermID are deleted, then one is inserted per document with no
		/// duplicate check, so an empty collection just clears the links.
		/// </summary>
		public void SetDocuments(DocumentBaseCollection docs)
		{
			if(this._id == -1)
				throw new Exception("You must save this IndexTerm before adding documents to it.");

			//first delete the existing
			string sql = string.Format("DELETE FROM IndexTermDocument WHERE TermID = {0}", this._id);
			Access.ExecuteNonQuery(sql, this.IsFromUserDB);

			
			//add the current
			foreach(DocumentBase doc in docs)
			{
				sql = "INSERT INTO IndexTermDocument (TermID, DocumentID) VALUES (?, ?)";

				IDataParameter[] parameters = new IDataParameter[2] {
					Access.CreateParameter("@TermID", this._id),
					Access.CreateParameter("@DocumentID", doc.ID)
				};
				Access.InsertRecord(sql, parameters, "", "IndexTermDocument", this.IsFromUserDB);
			}
		}

		/// <summary>
		/// Link rows are deleted before the term row, and the object keeps its ID afterwards.
		/// </summary>
		public void Delete()
		{
			string sql = string.Format("DELETE FROM IndexTermDocument WHERE TermID = {0}",
				this._id);
			Access.ExecuteNonQuery(sql, this._isFromUserDB);

			sql = string.Format("DELETE FROM IndexTerm WHERE ID = {0}", this._id);
			Access.ExecuteNonQuery(sql, this._isFromUserDB);
		}

		public bool HasDocuments()
		{
			string sql = string.Format("SELECT COUNT(*) FROM IndexTermDocument WHERE TermID = {0}", this.ID);
			int total = (int)Access.ExecuteScalar(sql, null, this.IsFromUserDB);
			return (total > 0);
		}

		/// <summary>
		/// A term linked to documents 4 and 9 gives true for 4, and one linked only to 4 gives
		/// false.
		/// </summary>
		public bool HasOtherDocuments(int docID)
		{
			string sql = string.Format("SELECT COUNT(*) FROM IndexTermDocument WHERE TermID = {0} AND DocumentID <> {1}", 
				this.ID, docID);
			int total = (int)Access.ExecuteScalar(sql, null, this.IsFromUserDB);
			return (total > 0);
		}

		#endregion

		#region Properties

		public int ID
		{
			get{ return this._id; }
		}

		public string Term
		{
			get{ return this._term; }
			set{ this._term = value; }
		}

		public bool IsFromUserDB
		{
			get{ return this._isFromUserDB; }
			set{ this._isFromUserDB = value; }
		}

		#endregion

		/// <summary>
		/// Deletes every term that no IndexTermDocument row refers to, so it belongs after links
		/// were removed or replaced.
		/// </summary>
		public static void RemoveUnused(bool userDB)
		{
			string sql = 
				"DELETE From IndexTerm WHERE ID NOT IN (SELECT TermID FROM IndexTermDocument)";

			Access.ExecuteNonQuery(sql, userDB);
		}

		public static void RemoveUnused()
		{
			IndexTerm.RemoveUnused(true);
		}

		#region Static

		/// <summary>
		/// The first call's result is kept in _docs and returned by later calls whatever
		/// methodologyID and userDB they pass. Only links whose document belongs to the methodology
		/// are kept, sorted by name.
		/// </summary>
		public DocumentBaseCollection GetDocuments(int methodologyID, bool userDB)
		{
			if(this._docs == null)
			{
				string sql = string.Format(
					"SELECT *, Document.Name FROM IndexTermDocument, Document WHERE TermID = {0} AND DocumentID = Document.ID AND DocumentID IN (SELECT ID FROM Document WHERE MethodologyID = {1}) ORDER BY Name ASC",
					this._id,
					methodologyID);

				IDataReader rdr = Access.ExecuteReader(sql, userDB);
				this._docs = new DocumentBaseCollection();
				DocumentBase doc;
				using(rdr)
				{
					while(rdr.Read())
					{
						doc = new DocumentBase(Convert.ToInt32(rdr["DocumentID"]), userDB);
						this._docs.Add(doc);
					}
				}
			}
			return this._docs;
		}

		public static bool Exists(string term, bool userDB)
		{
			string sql = string.Format("SELECT Count(*) FROM IndexTerm WHERE Term LIKE '{0}'",
				Access.SafeText(term));

			int total = (int) Access.ExecuteScalar(sql, null, userDB);
			return (total > 0);
		}

		/// <summary>
		/// Only the first matching row is used, and it is reloaded through the ID constructor; no
		/// row, or an ID not above zero, gives null.
		/// </summary>
		public static IndexTerm Find(string term, bool userDB)
		{
			string sql = string.Format("SELECT ID FROM IndexTerm WHERE Term LIKE '{0}'",
				Access.SafeText(term));

			IDataReader rdr = Access.ExecuteReader(sql, userDB);
			using(rdr)
			{
				if(rdr.Read())
				{
					int id = Convert.ToInt32(rdr["ID"]);
					if(id > 0)
					{	
						return new IndexTerm(id, userDB);
					}
				}
			}

			return null;
		}

		public static IndexTerm Find(string term)
		{
			return IndexTerm.Find(term, true);
		}

		/// <summary>
		/// Every loaded term is marked as coming from the database it was read from.
		/// </summary>
		public static IndexTermCollection List(bool userDB)
		{
			string sql = "SELECT * FROM IndexTerm ORDER BY Term ASC";
			IDataReader rdr = Access.ExecuteReader(sql, userDB);
			IndexTermCollection terms = new IndexTermCollection();
			IndexTerm term;
			using(rdr)
			{
				while(rdr.Read())
				{
					term = new IndexTerm();
					term.IsFromUserDB = userDB;
					term.Inflate(rdr);
					terms.Add(term);
				}
			}
			return terms;
		}

		public static IndexTermCollection List()
		{
			return List(true);
		}

		/// <summary>
		/// Reads from the database the document came from and marks each term with that flag.
		/// </summary>
		public static IndexTermCollection ListForDocument(DocumentBase doc)
		{
			IndexTermCollection terms = new IndexTermCollection();

			string sql = string.Format("SELECT * FROM IndexTerm WHERE ID IN (SELECT TermID FROM IndexTermDocument WHERE DocumentID = {0})",
				doc.ID, doc.IsFromUserDB);

			IDataReader rdr = Access.ExecuteReader(sql, doc.IsFromUserDB);
			IndexTerm term;
			using(rdr)
			{
				while(rdr.Read())
				{
					term = new IndexTerm();
					term.Inflate(rdr);
					term.IsFromUserDB = doc.IsFromUserDB;

					terms.Add(term);
				}
			}

			return terms;
		}
		#endregion Static
	
		#region IComparable Members

		/// <summary>
		/// Orders by Term with the culture-sensitive string.CompareTo, and any other argument, null
		/// included, throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj is IndexTerm)
			{
				IndexTerm term = (IndexTerm) obj;
				return this.Term.CompareTo(term.Term);
			}
			else
				throw new Exception("The supplied object is not an IndexTerm.");
		}

		#endregion
	}
}
