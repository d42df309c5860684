using System;
using System.Data;
using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.Config;

using System.Security.Permissions;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Base class for the DORVIZA's document system. Do not use.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentBase:IComparable
	{
		private string _name;
		private string _fileName;
		private ContentType _documentType;
		private DocumentBaseCollection _relatedDocuments;
		private int _sequence;
		private bool _isUserEditable;
		private bool _isExportable;
		private int[] _relDocsIDs;
		private bool _hasExportContent;

		/// <summary>
		/// Returns an instance of DocumentBase for the given id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public DocumentBase(int id):this(id,true)
		{
        
		}
		private int _id=-1;
        int _parentID=-1;
		private int _shortcutID=-1;
		int _methodologyID=-1;
		private bool _isFromUserDB=true;//assume true for legacy samples
		private bool _isDataCompressed=true;//assume true, indicates whether this particular document's data has been compressed

		/// <summary>
		/// Returns an instance of DocumentBase for the given id and user database indicator.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public DocumentBase(int id,bool userDB)
		{
			IDataReader dr=Read(id,userDB);
			using(dr)
			{
				if(dr.Read())
				{
					Inflate(dr);
					IsFromUserDB=userDB;
				}
				else
				{
					throw new DocumentNotFoundException();
				}
			}
        }
		/// <summary>
		/// Reads the data for the given document, from the user database if indicated.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		internal virtual IDataReader Read(int id, bool userDB)
		{
			return Access.ExecuteReader("SELECT ID, MethodologyID, Name, FileName, ParentID, DocumentTypeID, Sequence, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ID = " + id, userDB);
		}
		/// <summary>
		/// Reads the data for the given document, the main database is assumed.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		internal virtual IDataReader Read(int id)
		{
			return this.Read(id,true);
		}
		/// <summary>
		/// Empty constructor
		/// </summary>
		internal DocumentBase()
		{
		}

		/// <summary>
		/// Gets the document's system identifier field.
		/// </summary>
		public int ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id=value;
			}
		}
		/// <summary>
		/// Gets whether or not the document is exportable.
		/// </summary>
		public bool IsExportable
		{
			get 
			{
				return _isExportable;
			}
			set
			{
				_isExportable=value;
			}
		}
		/// <summary>
		/// Gets the methodology ID of the document.
		/// </summary>
		public int MethodologyID
		{
			get
			{
				return _methodologyID;
			}
			set
			{
				_methodologyID=value;
			}
		}
		/// <summary>
		/// Gets the name of the document.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name=value;
			}
		}
		/// <summary>
		/// Gets the filename of the document
		/// </summary>
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				_fileName=value;
			}
		}
		/// <summary>
		/// Gets/Sets the parent ID of the document. A value of -1 indicates no parent.
		/// </summary>
		public int ParentID
		{
			get
			{
				return _parentID;
			}
			set
			{
				_parentID=value;
			}
		}
		/// <summary>
		/// Gets/Sets the content type of the document. 
		/// </summary>
		public ContentType DocumentType
		{
			get
			{
				return _documentType;
			}
			set
			{
				_documentType=value;
			}
		}
		/// <summary>
		/// Returns a collection of DocumentBase objects.
		/// </summary>
		public DocumentBaseCollection RelatedDocuments
		{
			get
			{
					return GetRelatedDocuments(this._id);
			}
		}
		/// <summary>
		/// Returns the ids of all related documents.
		/// </summary>
		public int[] RelatedDocumentsIDs
		{
			get
			{
					return this.getRelDocsIDs();
			}
		}
		/// <summary>
		/// Gets/Sets the sequence/ranking of the document., -1 implies unranked
		/// </summary>
		public int Sequence
		{
			get
			{
				return _sequence;
			}
			set
			{
				_sequence=value;
			}
		}

		public int ShortcutID
		{
			get
			{
				return _shortcutID;
			}
			set
			{
				_shortcutID=value;
			}
		}
		/// <summary>
		/// Gets/Sets whether or not the document content has been edited by the user.
		/// </summary>
		public bool IsUserEditable
		{
			get
			{
				return _isUserEditable;
			}
			set
			{
				_isUserEditable=value;
			}
		}
		/// <summary>
		/// Gets/Sets whether or not this document's data has been compressed
		/// </summary>
		public bool IsDataCompressed
		{
			get
			{
				return _isDataCompressed;
			}
			set
			{
				_isDataCompressed=value;
			}
		}
		/// <summary>
		/// gets/sets whether or not the data was fetched from the user database
		/// </summary>
		public bool IsFromUserDB
		{
			get
			{
				return _isFromUserDB;
			}
			set 
			{
				_isFromUserDB=value;
			}
		}
		/// <summary>
		/// Gets/Sets whether or not this document has export content
		/// </summary>
		public bool HasExportContent
		{
			get
			{
				return _hasExportContent;
			}
			set
			{
				_hasExportContent=value;
			}
		}
        /// <summary>
        /// Populates the object from a datareader
        /// </summary>
        /// <param name="data"></param>
		internal virtual void Inflate(IDataReader data)
		{
			_id = Convert.ToInt32(data["ID"]);
			_methodologyID = Convert.ToInt32(data["MethodologyID"]);
			_name = Convert.ToString(data["Name"]);
			_fileName = Convert.ToString(data["FileName"]);

			_parentID = (data["ParentID"] != DBNull.Value) ? Convert.ToInt32(data["ParentID"]) : -1; // -1 indicates no parent
			_documentType = (ContentType)((data["DocumentTypeID"] != DBNull.Value) ? Convert.ToInt32(data["DocumentTypeID"]) : -1);  // -1 indicates unknown
			
			_sequence=Convert.ToInt32(data["Sequence"]);
			_shortcutID=(data["ShortcutID"] != DBNull.Value) ? Convert.ToInt32(data["ShortcutID"]) : -1;

			_isUserEditable=Convert.ToBoolean(data["IsUserEditable"]);
			_hasExportContent=Convert.ToBoolean(data["HasExportContent"]);
			_isExportable=Convert.ToBoolean(data["IsExportable"]);
		}
		private int[] getRelDocsIDs()
		{
			string sql=string.Format("SELECT RelatedDocumentID FROM RelatedDocument WHERE DocumentID = {0}",this.ID);

			IDataReader dr = Access.ExecuteReader(sql,this.IsFromUserDB);
			ArrayList list = new ArrayList();
			using(dr)
			{
				while(dr.Read())
				{
					list.Add(Convert.ToInt32(dr["RelatedDocumentID"]));
				}
			}
			return (int[])list.ToArray(typeof(int));
		}
		/// <summary>
		/// Depreciated. Used to set the ids of the related documents
		/// </summary>
		/// <param name="docID"></param>
		/// <param name="relDocIDs"></param>
		public static void SetRelatedDocumentIDs(int docID, int[] relDocIDs,bool userDB)
		{
			removeRelDocs(docID,userDB);
			string sql;
			foreach(int i in relDocIDs)
			{
				sql=string.Format("INSERT INTO RelatedDocument (DocumentID, RelatedDocumentID) VALUES ({0},{1})",docID,i);
				Access.ExecuteNonQuery(sql,userDB);
			}
		}

		/// <summary>
		/// Internal. removes related docs for a particular document
		/// </summary>
		/// <param name="docID"></param>
		private static void removeRelDocs(int docID, bool userDB)
		{
			string sql=string.Format("DELETE From RelatedDocument WHERE DocumentID = {0}",docID);
			Access.ExecuteNonQuery(sql,userDB);
		}

		//gets the related documents
		internal DocumentBaseCollection GetRelatedDocuments(int id)
		{
			DocumentBaseCollection relatedDocuments=new DocumentBaseCollection();

				IDataReader dr = Access.ExecuteReader("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ID IN (SELECT RelatedDocumentID FROM RelatedDocument WHERE DocumentID = " + id + ")",IsFromUserDB);

				using(dr)
				{
					DocumentBase doc;
					while(dr.Read())
					{
						doc=new DocumentBase(Convert.ToInt32(dr["ID"]),IsFromUserDB);
						doc.IsFromUserDB=IsFromUserDB;
						relatedDocuments.Add(doc);
					}
				}
			
			return relatedDocuments;

        }
        //does not fetch the data
		internal int[] GetRelatedDocumentIDs()
		{
			ArrayList all=new ArrayList();
			string sql=string.Format("SELECT RelatedDocumentID FROM RelatedDocument WHERE DocumentID = {0}",this._id);
			IDataReader dr=Access.ExecuteReader(sql,this._isFromUserDB);
			using(dr)
			{
				while(dr.Read())
				{
					all.Add(Convert.ToInt32(dr["RelatedDocumentID"]));
				}
			}
			return (int[])all.ToArray(typeof(int));
		}

		internal void SetRelatedDocuments(DocumentBaseCollection related)
		{
			IDataParameter docp,reldocp;
			IDataParameter[] c;
                        foreach(DocumentBase b in related)
			{
				ArrayList list=new ArrayList();
				docp=Access.CreateParameter("@DocumentID",ID);
				list.Add(docp);
				reldocp=Access.CreateParameter("@RelatedDocumentID",b.ID);
				list.Add(reldocp);
				c=(IDataParameter[])list.ToArray(typeof(IDataParameter));
				Access.InsertRecord("INSERT INTO RelatedDocument (DocumentID, RelatedDocumentID) VALUES (?,?)",c,"ID","RelatedDocument",b.IsFromUserDB);
			}
		}

		internal void SetRelatedDocuments(int[] related)
		{
			IDataParameter docp,reldocp;
			IDataParameter[] c;
			foreach(int b in related)
			{
				ArrayList list=new ArrayList();
				docp=Access.CreateParameter("@DocumentID",ID);
				list.Add(docp);
				reldocp=Access.CreateParameter("@RelatedDocumentID",b);
				list.Add(reldocp);
				c=(IDataParameter[])list.ToArray(typeof(IDataParameter));
				Access.InsertRecord("INSERT INTO RelatedDocument (DocumentID, RelatedDocumentID) VALUES (?,?)",c,"ID","RelatedDocument",IsFromUserDB);
			}
		}

		/// <summary>
		/// Internal. Deletes a document from the database, moving its children to the given parent.
		/// </summary>
		/// <param name="newParent"></param>
		internal void Delete(int newParent)
		{
			string sql=string.Format("UPDATE Document SET Sequence = -1 WHERE ID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);

			Sequence=-1;
			DocumentBase.Resequence(this);

			sql=string.Format("DELETE FROM ExportDocument WHERE DocumentID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);

			sql=string.Format("DELETE FROM DocumentIndex WHERE DocumentID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);

			DocumentBaseCollection children=GetChildren(false);

			Document doc;
			foreach(DocumentBase d in children)
			{
				doc=DocumentController.GetDocument(d.ID,d.IsFromUserDB);
				doc.ParentID=newParent;
				doc.Sequence=GetNextChildSequence(doc.MethodologyID,doc.IsFromUserDB);
				DocumentController.SaveDocument(doc,false);
			}
			sql=string.Format("DELETE FROM Document WHERE ID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);
		}
		/// <summary>
		/// Internal. Deletes a document from the database.
		/// </summary>
		internal void Delete()
		{
			this.Delete(-1);
		}

		/// <summary>
		/// Removes all related documents for this document
		/// </summary>
		internal void RemoveAllRelatedDocuments()
		{
			string sql=string.Format("DELETE From RelatedDocument WHERE DocumentID = {0} OR RelatedDocumentID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);
		}
		/// <summary>
		/// Removes all related documents for this document
		/// </summary>
		internal void RemoveRelatedDocuments()
		{
			string sql=string.Format("DELETE From RelatedDocument WHERE DocumentID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);
		}
		/// <summary>
		/// Internal. Sets the index terms for this document.
		/// </summary>
		/// <param name="terms"></param>
		internal void SetIndexTerms(IndexTermCollection terms)
		{
			IDataParameter term,doc;
			IDataParameter[] c;

			foreach(IndexTerm indexTerm in terms)
			{
				ArrayList list=new ArrayList();
				term=Access.CreateParameter("@TermID",indexTerm.ID);
				list.Add(term);

				doc=Access.CreateParameter("@DocumentID",ID);
				list.Add(doc);

				c=(IDataParameter[])list.ToArray(typeof(IDataParameter));

				Access.ExecuteNonQuery("INSERT INTO IndexTermDocument (TermID, DocumentID) VALUES (?,?)",c);
			}
		}
		/// <summary>
		/// Internal. Deletes the index terms for this document.
		/// </summary>
		internal void DeleteIndexTerms()
		{
			string sql=string.Format("DELETE FROM IndexTermDocument WHERE DocumentID = {0}",ID);
			Access.ExecuteNonQuery(sql,IsFromUserDB);
		}

		public override bool Equals(object obj)
		{
			if(obj is DocumentBase)
			{
				DocumentBase doc=(DocumentBase)obj;
				return (doc.ID == this.ID);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Returns true when a sibling comes before this document.
		/// </summary>
		public bool CanMoveUp()
		{
			return countSiblings("<") > 0;
		}

		/// <summary>
		/// Returns true when a sibling comes after this document.
		/// </summary>
		public bool CanMoveDown()
		{
			return countSiblings(">") > 0;
		}

		// Siblings share the parent, or for top level documents the methodology.
		private int countSiblings(string sign)
		{
			ArrayList list = new ArrayList();
			list.Add(Access.CreateParameter("@Sequence", _sequence));
			list.Add(Access.CreateParameter("@ID", _id));
			list.Add(Access.CreateParameter("@Parent", _parentID == -1 ? _methodologyID : _parentID));
			string sql = "SELECT COUNT(*) FROM Document WHERE Sequence " + sign + " ? AND ID <> ? AND " +
				(_parentID == -1 ? "ParentID IS NULL AND MethodologyID = ?" : "ParentID = ?");
			return Convert.ToInt32(Access.ExecuteScalar(sql, (IDataParameter[])list.ToArray(typeof(IDataParameter)), _isFromUserDB));
		}

		/// <summary>
		/// Gets the next available sequence or rank for this document's children.
		/// </summary>
		/// <returns></returns>
		public int GetNextChildSequence()
		{
			string sql=string.Format("SELECT COUNT(*) FROM Document WHERE ParentID = {0}",_id);
			int existing=(int)Access.ExecuteScalar(sql,null,IsFromUserDB);
			return existing+1;
		}

        public static byte[] CompressContent(byte[] original)
        {
            // Compress the data
            MemoryStream byteStream = new MemoryStream();
            DeflaterOutputStream compStream = new DeflaterOutputStream(byteStream);
            compStream.Write(original, 0, original.Length);
            compStream.Close();

            return byteStream.ToArray();
        }

        public byte[] DeCompressContent(byte[] original)
        {
            if (!_isDataCompressed)
            {
                return original;
            }

            MemoryStream response = new MemoryStream();
            byte[] buffer = new byte[4096];
            
            try
            {
                Stream st = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(new MemoryStream(original));

                while (true)
                {
                    int size = st.Read(buffer, 0, buffer.Length);
                    if (size > 0)
                    {
                        for (int i = 0; i < size; i++)
                        {
                            response.WriteByte(buffer[i]);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                st.Close();
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException ex)
            {
                if (ex.Message.ToUpper().IndexOf("HEADER CHECKSUM ILLEGAL") != -1)
                {
                    return original;
                }
                else
                {
                    throw;
                }
            }

            return response.ToArray();
        }
		/// <summary>
		/// Gets the next available sequence or rank for any document child for the given methodology.
		/// </summary>
		/// <param name="methodologyID"></param>
		/// <returns></returns>
		public static int GetNextChildSequence(int methodologyID, bool userDB)
		{
			string sql=string.Format("SELECT COUNT(*) FROM Document WHERE MethodologyID = {0} AND ParentID IS NULL",methodologyID);
			int existing=(int)Access.ExecuteScalar(sql,null,userDB);
			return existing+1;
		}
		/// <summary>
		/// Returns true if the given document exists
		/// </summary>
		/// <param name="docID"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static bool Exists(int docID, bool userDB)
		{
			string sql=string.Format("SELECT COUNT(*) FROM Document WHERE ID = {0}",docID);
			int existing=(int)Access.ExecuteScalar(sql,null,userDB);
			return existing > 0;
		}
		/// <summary>
		/// Internal. Gets the children of this document. No content is loaded -- use DocumentController.GetDocument() to fetch the data.
		/// </summary>
		/// <returns></returns>
		public DocumentBaseCollection GetChildren(bool excludeShortcuts)
		{
            string sql = string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ParentID = {0} ORDER BY Sequence ASC",ID);
			if(excludeShortcuts)
			{
				sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ParentID = {0} AND ShortcutID IS NULL ORDER BY Sequence ASC",ID);
			}
			IDataReader reader=Access.ExecuteReader(sql,IsFromUserDB);
            DocumentBaseCollection list = new DocumentBaseCollection();
			using (reader)
			{
				while(reader.Read()) {
					DocumentBase d = new DocumentBase();
					d.Inflate(reader);
					d.IsFromUserDB=IsFromUserDB;
					list.Add(d);
				}
				return list;
			}        
        }
        /// <summary>
        /// Returns a collection of child documents for the given methodology
        /// </summary>
        /// <param name="methID"></param>
        /// <param name="userDB"></param>
        /// <param name="excludeShortcuts"></param>
        /// <returns></returns>
		public static DocumentBaseCollection ListForMethodology(int methID,bool userDB,bool excludeShortcuts)
		{
			string sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE MethodologyID = {0} ORDER BY Name ASC",methID);
			if(excludeShortcuts)
			{
				sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE MethodologyID = {0} AND ShortcutID IS NULL ORDER BY Name ASC",methID);
			}
			IDataReader reader=Access.ExecuteReader(sql,userDB);
		
			DocumentBaseCollection list = new DocumentBaseCollection();
			using (reader)
			{
				while(reader.Read()) {
					DocumentBase d = new DocumentBase();
					d.Inflate(reader);
					d.IsFromUserDB=userDB;
					list.Add(d);
				}
				return list;
			}        
		}
		
		public static DocumentBaseCollection ListForMethodology(int methID)
		{
			return DocumentBase.ListForMethodology(methID,true,false);
		}
		/// <summary>
		/// Returns a collection of documents which are shortcuts to the specified document.
		/// </summary>
		/// <param name="docID"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static DocumentBaseCollection ListShortcuts(int docID,bool userDB)
		{
			DocumentBaseCollection c=new DocumentBaseCollection();
			string sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ShortcutID = {0}",docID);
			IDataReader dr=Access.ExecuteReader(sql,userDB);
			DocumentBase doc;
			using(dr)
			{
				while(dr.Read())
				{
					doc=new DocumentBase();
					doc.IsFromUserDB=userDB;
					doc.Inflate(dr);
					c.Add(doc);
				}
			}
			return c;
		}

		public static DocumentBaseCollection Find(string docName, bool userDB)
		{
			DocumentBaseCollection c=new DocumentBaseCollection();
			string safeName=(docName == null) ? null : docName.Replace("'","''");
			string sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE FileName LIKE '{0}'",safeName);
			IDataReader dr=Access.ExecuteReader(sql,userDB);
			DocumentBase doc;
			using(dr)
			{
				while(dr.Read())
				{
					doc=new DocumentBase();
					doc.IsFromUserDB=userDB;
					doc.Inflate(dr);
					c.Add(doc);
				}
			}
			return c;
		}

        #region Sibling Resequencing
		/// <summary>
		/// Resequences the siblings of the specified document.
		/// </summary>
		/// <param name="targetDoc"></param>
		public static void Resequence(DocumentBase targetDoc)
		{
			Resequence(targetDoc,false);
        }
		public static void Resequence(DocumentBase targetDoc, bool down)
		{
			string sql="";
			int newsequence=0;
			string sign="<";
			string sign2=">=";
			if(!down)
			{
				sign="<=";
				sign2=">";
			}
            //Get the number of entities less than or 
            //equal to the target.
			if(targetDoc.ParentID==-1)
			{
				sql=("SELECT COUNT(*) FROM Document WHERE ParentID IS NULL AND MethodologyID = {0} AND Sequence " + sign + " {1} AND ID <> {2}");
				sql=string.Format(sql,targetDoc.MethodologyID,targetDoc.Sequence,targetDoc.ID,sign);
			}
			else
			{
				sql=("SELECT COUNT(*)" +"FROM Document WHERE ParentID = {0} AND Sequence " + sign + " {1} AND ID <> {2} ");
				sql=string.Format(sql,targetDoc.ParentID,targetDoc.Sequence,targetDoc.ID,sign);
			}
			int existing=(int)Access.ExecuteScalar(sql,null,targetDoc.IsFromUserDB);
			newsequence=existing+1;
			if(targetDoc.Sequence == -1)
			{
				newsequence=0;
			}
        
            //Select all entities less than newsequence.
			if(targetDoc.ParentID==-1)
			{
				sql=("SELECT ID, Sequence FROM Document WHERE ParentID IS NULL AND MethodologyID = {0} AND Sequence " + sign + " {1} AND ID <> {2} ORDER BY Sequence DESC");
				sql=string.Format(sql,targetDoc.MethodologyID,targetDoc.Sequence,targetDoc.ID,sign);
			}
			else
			{
				sql=("SELECT ID, Sequence FROM Document WHERE ParentID = {0} AND Sequence " + sign + " {1} AND ID <> {2} ORDER BY Sequence DESC");
				sql=string.Format(sql,targetDoc.ParentID,targetDoc.Sequence,targetDoc.ID,sign);
			}
			int seq=newsequence-1;

            System.Data.IDataReader d = Access.ExecuteReader(sql,targetDoc.IsFromUserDB);
            int id;
			using(d)
			{
				while(d.Read())
				{
					id=Convert.ToInt32(d["ID"]);
					sql=String.Format("UPDATE Document SET Sequence = {0} WHERE ID = {1}",seq,id);
					Access.ExecuteNonQuery(sql,targetDoc.IsFromUserDB);
					seq--;

				}
			}
            //Select all entities greater than newsequence.
			if(targetDoc.ParentID==-1)
			{
				sql=("SELECT ID, Sequence FROM Document WHERE ParentID IS NULL AND MethodologyID = {0} AND Sequence " + sign2 + " {1} AND ID <> {2} ORDER BY Sequence ASC");
				sql=string.Format(sql,targetDoc.MethodologyID,targetDoc.Sequence,targetDoc.ID,sign2);
			}
			else
			{
				sql=("SELECT ID, Sequence FROM Document WHERE ParentID = {0} AND Sequence " + sign2 + " {1} AND ID <> {2} ORDER BY Sequence ASC");
				sql=string.Format(sql,targetDoc.ParentID,targetDoc.Sequence,targetDoc.ID,sign2);
			}
			seq=newsequence+1;//count by 1
            d = Access.ExecuteReader(sql, targetDoc.IsFromUserDB);
			using(d)
			{
				while(d.Read())
				{
					id = Convert.ToInt32(d["ID"]);
					sql=String.Format("UPDATE Document SET Sequence = {0} WHERE ID = {1}",seq,id);
					Access.ExecuteNonQuery(sql,targetDoc.IsFromUserDB);
					seq++;
				}
			}
            //Set the sequence for the target entity.
			sql=String.Format("UPDATE Document SET Sequence = {0} WHERE ID = {1}",newsequence,targetDoc.ID);
			Access.ExecuteNonQuery(sql,targetDoc.IsFromUserDB);
        }
        #endregion

		public override string ToString()
		{
			return string.Format("{0}:{1} {2}",this.MethodologyID,this.ID,this.Name);
		}
		/// <summary>
		/// Returns top level  documents, excludes shortcuts
		/// </summary>
		/// <param name="methodologyID"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static DocumentBaseCollection GetTopLevelEx(int methodologyID,bool userDB)
		{
			DocumentBaseCollection list = new DocumentBaseCollection();
			string sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ParentID IS NULL AND MethodologyID = {0} AND ShortcutID IS NULL ORDER BY Sequence ASC",methodologyID);
			IDataReader dr=Access.ExecuteReader(sql,userDB);
			DocumentBase d;
			using(dr)
			{

				while (dr.Read()) {
					d = new DocumentBase();
					d.Inflate(dr);
					list.Add(d);
				}
			}
			return list;
		}
		public static DocumentBaseCollection GetTopLevel(int methodologyID,bool userDB)
		{
			DocumentBaseCollection list = new DocumentBaseCollection();
			string sql=string.Format("SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document WHERE ParentID IS NULL AND MethodologyID = {0} ORDER BY Sequence ASC",methodologyID);
			IDataReader dr=Access.ExecuteReader(sql,userDB);
			DocumentBase d;
			using(dr)
			{
				while (dr.Read()) {
					d = new DocumentBase();
					d.Inflate(dr);
					d.IsFromUserDB=userDB;
					list.Add(d);
				}
			}
			return list;
		}
		public static DocumentBaseCollection GetTopLevel(int methodologyID)
		{
			return DocumentBase.GetTopLevel(methodologyID,true);
		}
		public static DocumentBaseCollection ListAll(bool userDB)
		{
			DocumentBaseCollection list = new DocumentBaseCollection();
			string sql="SELECT ID, MethodologyID, Name, FileName, ParentID, Sequence, DocumentTypeID, ShortcutID, IsUserEditable, HasExportContent, IsExportable FROM Document";
			IDataReader dr=Access.ExecuteReader(sql,userDB);
			DocumentBase d;
			using(dr)
			{
				while (dr.Read()) {
					d = new DocumentBase();
					d.IsFromUserDB=userDB;
					d.Inflate(dr);
					list.Add(d);
				}
			}
			return list;
		}

		public bool HasChildren()
		{
			string sql=string.Format("SELECT COUNT(*) FROM Document WHERE MethodologyID = {0} AND ParentID = {1}",this._methodologyID,this._id);
			int childCount=Convert.ToInt32(Access.ExecuteScalar(sql,null,this._isFromUserDB));
			return childCount>0;
		}

		public static ContentTypeDisplayName[] GetContentTypeDisplayNames(ProductEdition edition)
		{
			
			return DocumentBase.GetContentTypeDisplayNames(edition,false);
		}
		public static  ContentTypeDisplayName[] GetContentTypeDisplayNamesByType(ProductEdition edition, bool templatesOnly)
		{
			if(templatesOnly)
			{
				ArrayList list=new ArrayList();
				ContentTypeDisplayName templates=new ContentTypeDisplayName();
				templates.DisplayName="Templates";
				templates.DocType=ContentType.Template;
				list.Add(templates);
				return (ContentTypeDisplayName[])list.ToArray(typeof(ContentTypeDisplayName));
			}
			else
			{
				return DocumentBase.GetContentTypeDisplayNames(edition,true);
			}
		}
		public static  ContentTypeDisplayName[] GetContentTypeDisplayNames(ProductEdition edition, bool excludeTemplates)
		{
            if (edition == ProductEdition.Unknown)
            {
                return null;
            }
			ArrayList list=new ArrayList();
			ContentTypeDisplayName startingOff=new ContentTypeDisplayName();
			startingOff.DisplayName="Starting Off";
			startingOff.DocType=ContentType.StartingOff;
			list.Add(startingOff);
			
            ContentTypeDisplayName lifecycle = new ContentTypeDisplayName();
			lifecycle.DisplayName="Lifecycle";
			lifecycle.DocType=ContentType.LifeCycle;
			list.Add(lifecycle);


			ContentTypeDisplayName templates = new ContentTypeDisplayName();
			templates.DisplayName="Templates";
			templates.DocType=ContentType.Template;
            if (edition == ProductEdition.Start && !excludeTemplates)
            {
                list.Add(templates);
            }

            if (edition == ProductEdition.Premium || edition == ProductEdition.Enterprise)
            {
                if (!excludeTemplates)
                {
                    list.Add(templates);
                }
                ContentTypeDisplayName caseStudy = new ContentTypeDisplayName();
                caseStudy.DisplayName = "Case Study";
                caseStudy.DocType = ContentType.CaseStudy;
                list.Add(caseStudy);

                ContentTypeDisplayName roadmap = new ContentTypeDisplayName();
                roadmap.DisplayName = "Roadmap";
                roadmap.DocType = ContentType.Roadmap;
                list.Add(roadmap);



                ContentTypeDisplayName help = new ContentTypeDisplayName();
                help.DisplayName = "Help";
                help.DocType = ContentType.Help;
                list.Add(help);

                ContentTypeDisplayName tutorial = new ContentTypeDisplayName();
                tutorial.DisplayName = "Tutorial";
                tutorial.DocType = ContentType.Tutorial;
                list.Add(tutorial);
            }
			return (ContentTypeDisplayName[])list.ToArray(typeof(ContentTypeDisplayName));
		}

        public int CompareTo(object obj)
        {
            if (obj is DocumentBase)
            {
                DocumentBase other=(DocumentBase)obj;
                return other.ID.CompareTo(this.ID);
            }
            else
            {
                throw new Exception("Object is not a ContentTypeDisplayName");
            }
        }

        public static string GetContentTypeName(ContentType cType)
        {
            string t = "Content";

            switch (cType)
            {
                case ContentType.Unknown:
                    t = "Content";
                    break;
                case ContentType.Template:
                    t = "Templates";
                    break;
                case ContentType.CaseStudy:
                    t = "Case Studies";
                    break;
                case ContentType.Workflow:
                    t = "Workflow";
                    break;
                case ContentType.LifeCycle:
                    t = "Life Cycle";
                    break;
                case ContentType.Folder:
                    t = "Folder";
                    break;
                case ContentType.StartingOff:
                    t = "Starting Off";
                    break;
                case ContentType.Roadmap:
                    t = "Road Map";
                    break;
                case ContentType.Help:
                    t = "Help";
                    break;
                case ContentType.TrialPlaceholder:
                    t = "Content ";
                    break;
                case ContentType.Tutorial:
                    t = "Tutorial";
                    break;
            }

            return t;
        }
	}
	/// <summary>
	/// The idea behind this class is to assign names to content types that the user can understand. This will be used most by the Reporting module.
	/// </summary>
	public class ContentTypeDisplayName:IComparable
	{
		private ContentType _docType;
		private string _displayName;
		/// <summary>
		/// The document type
		/// </summary>
		public ContentType DocType
		{
			get
			{
				return _docType;
			}
			set
			{
				_docType=value;
			}
		}
		/// <summary>
		/// The associated displayname
		/// </summary>
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				_displayName=value;
			}
		}

        public int CompareTo(object obj)
        {
            if (obj is ContentTypeDisplayName)
            {
                ContentTypeDisplayName other=(ContentTypeDisplayName)obj;
                return other.DisplayName.CompareTo(this.DisplayName);
            }
            else
            {
                throw new Exception("Object is not a ContentTypeDisplayName");
            }
        }

	}
}
