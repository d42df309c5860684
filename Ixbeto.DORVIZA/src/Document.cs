/*
 * Loads one row of the Document table, chosen by ID from the user database or the other one, into
 * a DocumentBase subclass that adds content bytes, summary, keywords and printable, searchable and
 * trial flags. Content is stored compressed in the database and held decompressed in memory:
 * Inflate decompresses after reading, and Save and SaveExportContent compress just before writing.
 * Save inserts when ID is -1 and otherwise updates, and each time it rewrites the DocumentIndex
 * row with plain text taken from the HTML body. Export content lives in a separate ExportDocument
 * table keyed by document ID. Several properties map the stored file extension to a file-dialog
 * filter, an editor name, a COM program ID and a document type.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Text;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Web;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
    /// <summary>
    /// A LinkDemand makes the runtime check, when a caller is linked, that each immediate caller is
    /// signed with this strong-name public key, and throws a SecurityException otherwise.
    /// </summary>
    [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
        PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class Document : DocumentBase
    {
        /// <summary>
        /// Holds decompressed bytes while in memory; Save compresses it only for the duration of a
        /// write.
        /// </summary>
        byte[] _content;
        string _summary;
        string _keywords;
        bool _isPrintable;
        bool _isSearchable;
        bool _isTrialContent;
        /// <summary>
        /// Starts empty rather than null so the extension switches below work on a document built
        /// by the internal constructor.
        /// </summary>
        string _exportedFileExt = "";

        public Document(int id, bool userDB, bool dataCompressed)
        {
            // Set before Read and Inflate, so the flag already holds the caller's value while the
            // row is loaded.
            IsDataCompressed = dataCompressed;
            IDataReader results = Read(id, userDB);

            using (results)
            {
                // Only the first row is used; a missing ID raises DocumentNotFoundException and
                // the using block still disposes the reader.
                if (results.Read())
                {
                    IsFromUserDB = userDB;
                    Inflate(results);
                }
                else
                {
                    throw new DocumentNotFoundException();
                }
            }
        }

        /// <summary>
        /// Assumes compressed content when the caller does not say otherwise.
        /// </summary>
        public Document(int id, bool userDB)
            : this(id, userDB, true)
        {
        }

        /// <summary>
        /// Reloads the full row for a document known only by its base data, reading from whichever
        /// database that document came from.
        /// </summary>
        public Document(DocumentBase doc)
        {
            IDataReader results = Read(doc.ID, doc.IsFromUserDB);

            using (results)
            {
                if (results.Read())
                {
                    Inflate(results);
                    // Here the source flag is set after Inflate, whereas the first constructor
                    // sets it before.
                    IsFromUserDB = doc.IsFromUserDB;
                }
                else
                {
                    throw new DocumentNotFoundException();
                }
            }
        }

        /// <summary>
        /// Used by Copy, which fills every field itself.
        /// </summary>
        internal Document()
        {
        }

        public byte[] Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        public string Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }

        public bool IsPrintable
        {
            get { return _isPrintable; }
            set { _isPrintable = value; }
        }
        public bool IsSearchable
        {
            get { return _isSearchable; }
            set { _isSearchable = value; }
        }
        public bool IsTrialContent
        {
            get { return _isTrialContent; }
            set { _isTrialContent = value; }
        }
        /// <summary>
        /// Dots are removed on both set and get, so ".docx" is stored and returned as "docx";
        /// setting null throws a NullReferenceException from Replace.
        /// </summary>
        public string ExportedFileExt
        {
            get { return _exportedFileExt.Replace(".", ""); }
            set { _exportedFileExt = value.Replace(".", ""); }
        }
        /// <summary>
        /// Builds a file-dialog filter of "description|pattern" pairs; the match ignores case, so
        /// "DOCX" gives the docx filter, and an empty or unknown extension offers only All files.
        /// </summary>
        public string Filter
        {
            get
            {
                string filter = "";

                switch (_exportedFileExt.ToLower())
                {
                    case "doc":
                        filter = "Word Document (*.doc)|*.doc|All files (*.*)|*.*";
                        break;
                    case "docx":
                        filter = "Word Document (*.docx)|*.docx|All files (*.*)|*.*";
                        break;
                    case "xls":
                        filter = "Microsoft Office Excel Workbook (*.xls)|*.xls|All files (*.*)|*.*";
                        break;
                    case "xlsx":
                        filter = "Microsoft Office Excel Workbook (*.xlsx)|*.xlsx|All files (*.*)|*.*";
                        break;
                    case "ppt":
                        filter = "Microsoft PowerPoint Presentation (*.ppt)|*.ppt|All files (*.*)|*.*";
                        break;
                    case "pptx":
                        filter = "Microsoft PowerPoint Presentation (*.pptx)|*.pptx|All files (*.*)|*.*";
                        break;
                    default:
                        filter = "All files (*.*)|*.*";
                        break;
                }
                return filter;
            }
        }
        /// <summary>
        /// Any extension not listed, including an empty one, falls back to Microsoft Word.
        /// </summary>
        public string Editor
        {
            get
            {
                string editor = "";

                switch (_exportedFileExt.ToLower())
                {
                    case "doc":
                        editor = "Microsoft Word";
                        break;
                    case "docx":
                        editor = "Microsoft Word";
                        break;
                    case "xls":
                        editor = "Microsoft Excel";
                        break;
                    case "xlsx":
                        editor = "Microsoft Excel";
                        break;
                    case "ppt":
                        editor = "Microsoft PowerPoint";
                        break;
                    case "pptx":
                        editor = "Microsoft PowerPoint";
                        break;
                    default:
                        editor = "Microsoft Word";
                        break;
                }


                return editor;
            }
        }

        /// <summary>
        /// Returns a COM program ID for the Office application, with Word.Document as the fallback.
        /// </summary>
        public string MSOfficeDocumentProgramID
        {
            get
            {
                string documentProgramID = "";

                switch (_exportedFileExt.ToLower())
                {
                    case "doc":
                        documentProgramID = "Word.Document";
                        break;
                    case "docx":
                        documentProgramID = "Word.Document";
                        break;
                    case "xls":
                        documentProgramID = "Excel.Sheet";
                        break;
                    case "xlsx":
                        documentProgramID = "Excel.Sheet";
                        break;
                    case "ppt":
                        documentProgramID = "PowerPoint.Show";
                        break;
                    case "pptx":
                        documentProgramID = "PowerPoint.Show";
                        break;
                    default:
                        documentProgramID = "Word.Document";
                        break;
                }

                return documentProgramID;
            }
        }

        /// <summary>
        /// Never yields HTML: anything other than the Excel and PowerPoint extensions maps to Word.
        /// </summary>
        public DORVIZADocumentType MSOfficeDocumentType
        {
            get
            {
                DORVIZADocumentType documentType = DORVIZADocumentType.Word;

                switch (_exportedFileExt.ToLower())
                {
                    case "doc":
                        documentType = DORVIZADocumentType.Word;
                        break;
                    case "docx":
                        documentType = DORVIZADocumentType.Word;
                        break;
                    case "xls":
                        documentType = DORVIZADocumentType.Excel;
                        break;
                    case "xlsx":
                        documentType = DORVIZADocumentType.Excel;
                        break;
                    case "ppt":
                        documentType = DORVIZADocumentType.PowerPoint;
                        break;
                    case "pptx":
                        documentType = DORVIZADocumentType.PowerPoint;
                        break;
                    default:
                        documentType = DORVIZADocumentType.Word;
                        break;
                }

                return documentType;
            }
        }

        /// <summary>
        /// Base fields are filled first; the content is cleared so a NULL column does not leave
        /// bytes from an earlier load.
        /// </summary>
        internal override void Inflate(IDataReader contentPages)
        {
            base.Inflate(contentPages);
            _content = null;
            long blobBytes = 0;
            int blobOrdinal = contentPages.GetOrdinal("Content");
            if (contentPages[blobOrdinal] != DBNull.Value)
            {
                // Calling GetBytes with a null buffer and length 0 returns the field's total
                // length instead of copying.
                blobBytes = contentPages.GetBytes(blobOrdinal, 0, _content, 0, 0);
                // A zero-length blob is kept as null, the same as a NULL column.
                if (blobBytes > 0) //Make sure we're not retrieving an empty bit array
                {
                    _content = new byte[blobBytes];
                    // Convert.ToInt32 throws an OverflowException if the blob is longer than
                    // int.MaxValue bytes.
                    contentPages.GetBytes(blobOrdinal, 0, _content, 0, Convert.ToInt32(blobBytes));
                    _content = DeCompressContent(_content);
                }
                else
                {
                    _content = null;
                }
            }
            // Goes through the property so any dot is stripped; Convert.ToString turns a NULL
            // column into an empty string.
            ExportedFileExt = Convert.ToString(contentPages["ExportedFileExt"]);
            _summary = Convert.ToString(contentPages["Summary"]);
            _keywords = Convert.ToString(contentPages["Keywords"]);
            // Convert.ToBoolean throws an InvalidCastException if any of these flag columns is
            // NULL.
            _isPrintable = Convert.ToBoolean(contentPages["IsPrintable"]);
            _isSearchable = Convert.ToBoolean(contentPages["IsSearchable"]);
            _isTrialContent = Convert.ToBoolean(contentPages["IsTrialContent"]);

        }

        /// <summary>
        /// The copied object will have a different ID than the source.
        /// </summary>
        /// <returns></returns>
        public Document Copy()
        {
            // An ID of -1 makes a later Save insert a new row rather than overwrite the source.
            Document tmpDoc = new Document();
            tmpDoc.ID = -1;
            tmpDoc.MethodologyID = this.MethodologyID;
            // The array reference is shared, so changing the bytes of one document's content in
            // place also changes the other's.
            tmpDoc.Content = this.Content;
            tmpDoc.DocumentType = this.DocumentType;
            tmpDoc.ExportedFileExt = this.ExportedFileExt;
            tmpDoc.FileName = this.FileName;
            tmpDoc.HasExportContent = this.HasExportContent;
            tmpDoc.IsExportable = this.IsExportable;
            tmpDoc.IsPrintable = this.IsPrintable;
            tmpDoc.IsSearchable = this.IsSearchable;
            tmpDoc.IsTrialContent = this.IsTrialContent;
            tmpDoc.Keywords = this.Keywords;
            tmpDoc.Name = this.Name;
            // A parent of -1 detaches the copy, and the insert branch of Save writes it as NULL.
            tmpDoc.ParentID = -1;
            tmpDoc.Sequence = this.Sequence;
            tmpDoc.ShortcutID = this.ShortcutID;
            tmpDoc.Summary = this.Summary;
            tmpDoc.IsUserEditable = this.IsUserEditable;
            // IsFromUserDB is not assigned here, so the copy keeps whatever value a new instance
            // has.
            tmpDoc.IsDataCompressed = this.IsDataCompressed;
            return tmpDoc;
        }

        /// <summary>
        /// Chooses insert or update by ID: -1 inserts, and the new ID is stored on this instance;
        /// any other value updates that row. Returns this same instance in both cases.
        /// </summary>
        internal virtual Document Save()
        {
            if (base.ID == -1)
            {
                //Insert into database
                string sql;
                // The 17 columns match the 17 positional ? markers, so parameters must be added
                // below in exactly this column order.
                sql = "INSERT INTO Document (Name, MethodologyID, FileName, ExportedFileExt, ParentID, DocumentTypeID, Sequence, ShortcutID, Content, Summary, Keywords, IsPrintable, IsExportable, IsSearchable, IsTrialContent, HasExportContent, IsUserEditable) ";
                sql += "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

                ArrayList sqlParams = new ArrayList();

                sqlParams.Add(Access.CreateParameter("@Name", Access.SafeText(this.Name, 250)));
                sqlParams.Add(Access.CreateParameter("@MethodologyID", this.MethodologyID));
                // A name over 250 characters is cut to 246 and given ".htm", 250 in all; a
                // 300-character name keeps its first 246 characters.
                if (this.FileName.Length > 250)
                {
                    this.FileName = this.FileName.Substring(0, 246) + ".htm";
                }
                sqlParams.Add(Access.CreateParameter("@FileName", this.FileName));
                sqlParams.Add(Access.CreateParameter("@ExportedFileExt", this.ExportedFileExt));
                // Zero and negative parents are stored as NULL on insert.
                if (this.ParentID <= 0)
                {
                    sqlParams.Add(Access.CreateParameter("@ParentID", DBNull.Value));
                }
                else
                {
                    sqlParams.Add(Access.CreateParameter("@ParentID", this.ParentID));
                }
                sqlParams.Add(Access.CreateParameter("@DocumentTypeID", (int)this.DocumentType));
                sqlParams.Add(Access.CreateParameter("@Sequence", Sequence));

                // Only -1 means no shortcut; other negative values are written as they are.
                if (ShortcutID == -1)
                {
                    sqlParams.Add(Access.CreateParameter("@ShortcutID", DBNull.Value));
                }
                else
                {
                    sqlParams.Add(Access.CreateParameter("@ShortcutID", ShortcutID));
                }
                if (Content == null)
                {
                    sqlParams.Add(Access.CreateParameter("@Content", DBNull.Value));
                }
                else
                {
                    // The property is replaced with the compressed bytes for the insert and
                    // restored to the decompressed form after it; if the insert throws, Content is
                    // left compressed.
                    Content = DocumentBase.CompressContent(Content);
                    sqlParams.Add(Access.CreateParameter("@Content", Content));
                }

                sqlParams.Add(Access.CreateParameter("@Summary", Summary));

                sqlParams.Add(Access.CreateParameter("@Keywords", Keywords));

                sqlParams.Add(Access.CreateParameter("@IsPrintable", IsPrintable));

                sqlParams.Add(Access.CreateParameter("@IsExportable", IsExportable));

                sqlParams.Add(Access.CreateParameter("@IsSearchable", IsSearchable));

                sqlParams.Add(Access.CreateParameter("@IsTrialContent", IsTrialContent));

                sqlParams.Add(Access.CreateParameter("@HasExportContent", HasExportContent));

                sqlParams.Add(Access.CreateParameter("@IsUserEditable", IsUserEditable));

                //insert document and get resulting id
                int docId = (int)Access.InsertRecord(sql, (System.Data.IDataParameter[])sqlParams.ToArray(typeof(System.Data.IDataParameter)), "ID", "Document", this.IsFromUserDB);

                //uncompress content
                if (Content != null)
                    Content = DeCompressContent(Content);

                //update content id
                base.ID = docId;

                //insert into DocumentIndex 
                if (Content != null)
                {
                    // Index text is taken from the decompressed content, after it has been
                    // restored following the insert.
                    string contentText = getContentIndex(Content);

                    // With no arguments String.Format returns the text unchanged.
                    sql = String.Format("INSERT INTO DocumentIndex (DocumentID, ContentText) VALUES (?,?)");

                    ArrayList sqlParams2 = new ArrayList(2);
                    sqlParams2.Add(Access.CreateParameter("@DocumentID", docId));
                    sqlParams2.Add(Access.CreateParameter("@ContentText", contentText));

                    // A document inserted without content gets no DocumentIndex row here.
                    Access.InsertRecord(sql, (System.Data.IDataParameter[])sqlParams2.ToArray(typeof(System.Data.IDataParameter)), "ID", "DocumentIndex", this.IsFromUserDB);
                }

                //Return saved copy
                return this;
            }
            else
            {
                //Update record in database
                StringBuilder strSql = new StringBuilder();
                // Mixes values formatted into the SQL text with five ? markers; the parameters
                // below must follow the marker order Name, FileName, ExportedFileExt, Keywords,
                // Summary.
                strSql.Append("UPDATE Document SET ");
                strSql.AppendFormat("MethodologyID = '{0}', ", this.MethodologyID);
                strSql.Append("Name = ?, ");
                // Same 250-character cut as the insert branch, applied before FileName is bound.
                if (this.FileName.Length > 250)
                {
                    this.FileName = this.FileName.Substring(0, 246) + ".htm";
                }
                strSql.Append("FileName = ?, ");
                // Numbers are written straight into the text, and the Boolean flags further down
                // appear as True or False.
                strSql.AppendFormat("DocumentTypeID = {0}, ", (int)this.DocumentType);
                strSql.AppendFormat("Sequence = {0}, ", this.Sequence);

                if (this.ShortcutID == -1)
                {
                    strSql.AppendFormat("ShortcutID = NULL, ");
                }
                else
                {
                    strSql.AppendFormat("ShortcutID = {0}, ", this.ShortcutID);
                }

                // Unlike the insert branch, only -1 becomes NULL here, so a parent of 0 is written
                // as 0.
                if (this.ParentID != -1)
                {
                    strSql.AppendFormat("ParentID = {0}, ", this.ParentID);
                }
                else
                {
                    strSql.AppendFormat("ParentID = NULL, ");
                }

                strSql.Append("ExportedFileExt  = ?, ");
                strSql.AppendFormat("HasExportContent  = {0}, ", this.HasExportContent);
                strSql.AppendFormat("IsExportable  = {0}, ", this.IsExportable);
                strSql.AppendFormat("IsPrintable  = {0}, ", this._isPrintable);
                strSql.AppendFormat("IsSearchable  = {0}, ", this._isSearchable);
                strSql.AppendFormat("IsTrialContent  = {0}, ", this._isTrialContent);
                strSql.Append("Keywords  = ?, ");
                strSql.Append("Summary  = ?, ");
                strSql.AppendFormat("IsUserEditable = {0} ", this.IsUserEditable);
                strSql.AppendFormat("WHERE ID = {0}", this.ID);

                ArrayList updateParams = new ArrayList();
                updateParams.Add(Access.CreateParameter("@Name", Access.SafeText(this.Name, 250)));
                updateParams.Add(Access.CreateParameter("@FileName", this.FileName));
                updateParams.Add(Access.CreateParameter("@ExportedFileExt", this._exportedFileExt));
                // Null keywords and summary are written as empty strings here, while the insert
                // passes them through unchanged.
                updateParams.Add(Access.CreateParameter("@Keywords", this._keywords ?? ""));
                updateParams.Add(Access.CreateParameter("@Summary", this._summary ?? ""));

                // The row's other fields are written first, and the content follows in its own
                // UPDATE.
                Access.ExecuteNonQuery(strSql.ToString(), (System.Data.IDataParameter[])updateParams.ToArray(typeof(System.Data.IDataParameter)), this.IsFromUserDB);

                //Update binary field
                strSql = new StringBuilder();
                strSql.AppendFormat("UPDATE Document SET Content = ? WHERE ID = {0}", this.ID);


                IDataParameter oleDbParam2 = null;
                if (this._content == null)
                {
                    oleDbParam2 = Access.CreateParameter("@Content", DBNull.Value);
                }
                else
                {
                    // The field is compressed only for the write and decompressed again right
                    // after.
                    this._content = DocumentBase.CompressContent(this._content);
                    oleDbParam2 = Access.CreateParameter("@Content", this._content);
                }

                ArrayList sqlParams2 = new ArrayList();
                sqlParams2.Add(oleDbParam2);

                Access.ExecuteNonQuery(strSql.ToString(), (System.Data.IDataParameter[])sqlParams2.ToArray(typeof(System.Data.IDataParameter)), this.IsFromUserDB);

                //decompress array
                if (this._content != null)
                {
                    this._content = DeCompressContent(this._content);
                }

                //Update DocumentIndex
                string contentText = getContentIndex(Content);

                strSql = new StringBuilder();
                strSql.AppendFormat("UPDATE DocumentIndex SET ContentText = ? WHERE DocumentID = {0}", this.ID);

                ArrayList sqlParams3 = new ArrayList();
                // Access.SafeText is applied to the index text here.
                IDataParameter oleDbParam3 = Access.CreateParameter("@ContentText", Access.SafeText(contentText));
                sqlParams3.Add(oleDbParam3);

                Access.ExecuteNonQuery(strSql.ToString(), (System.Data.IDataParameter[])sqlParams3.ToArray(typeof(System.Data.IDataParameter)), this.IsFromUserDB);

                return this;
            }
        }

        /// <summary>
        /// Returns the plain text of the HTML body for the search index, or an empty string for
        /// null or empty content.
        /// </summary>
        private string getContentIndex(byte[] content)
        {
            //get substring of content to be stored
            if (content == null || content.Length == 0)
                return "";

            // StreamReader decodes as UTF-8 unless the bytes begin with a byte-order mark for
            // another encoding.
            MemoryStream stream = new MemoryStream(content);
            StreamReader reader = new StreamReader(stream);
            string orgHtml = reader.ReadToEnd();
            reader.Close();
            stream.Close();

            // Searches ignore case; content with no "<body" yields an empty string.
            int startBodyIndex = orgHtml.ToLower().IndexOf("<body");
            if (startBodyIndex > -1)
            {
                // If "<body" is found but "/body>" is not, the whole decoded text is returned with
                // its tags intact.
                int index = orgHtml.ToLower().LastIndexOf("/body>");
                if (index > -1)
                {
                    // For "<html><body>Hi</body></html>" the start is 6 and "/body>" is at 15, so
                    // the end becomes 21, the substring is "<body>Hi</body>", and stripping tags
                    // leaves "Hi".
                    index = index + 6; //includes last char of /body>
                    orgHtml = orgHtml.Substring(startBodyIndex, index - startBodyIndex);
                    // Removes every run from "<" to the next ">".
                    orgHtml = System.Text.RegularExpressions.Regex.Replace(orgHtml, "<[^>]*>", "");
                    orgHtml = orgHtml.Replace("&nbsp;", " ");
                    orgHtml = orgHtml.Replace("\r\n", " ");
                    orgHtml = orgHtml.Replace("\t", " ");
                    // A single pass only halves runs of spaces: four spaces become two, not one.
                    orgHtml = orgHtml.Replace("  ", " ");
                    // Deletes each "=" that is followed by a space, the space included.
                    orgHtml = orgHtml.Replace("= ", "");
                    // Entities are decoded last, so a decoded "<" or ">" is not taken for a tag.
                    orgHtml = System.Web.HttpUtility.HtmlDecode(orgHtml);
                }
                return orgHtml;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// The ID is an int, so only digits are formatted into the query.
        /// </summary>
        internal override IDataReader Read(int id, bool userDB)
        {
            return Access.ExecuteReader(String.Format("SELECT * FROM Document WHERE ID = {0}", id), userDB);
        }

        /// <summary>
        /// Without a database flag, the user database is read.
        /// </summary>
        internal override IDataReader Read(int id)
        {
            return Read(id, true);
        }

        /// <summary>
        /// When HasExportContent is false, returns the in-memory content array itself; otherwise
        /// returns the first non-NULL ExportContent for this ID, decompressed, or null if there is
        /// none.
        /// </summary>
        public byte[] GetExportContent()
        {
            if (HasExportContent)
            {
                IDataReader rs = Access.ExecuteReader(String.Format("SELECT * FROM ExportDocument WHERE DocumentID = {0}", this.ID), this.IsFromUserDB);

                byte[] value = null;
                while (rs.Read())
                {
                    if (rs["ExportContent"] != DBNull.Value)
                    {
                        int ordinal = rs.GetOrdinal("ExportContent");
                        // A null buffer with length 0 returns the field's length, which then sizes
                        // the array.
                        long bytes = rs.GetBytes(ordinal, 0, value, 0, 0);
                        value = new byte[bytes];
                        rs.GetBytes(ordinal, 0, value, 0, Convert.ToInt32(bytes));
                        value = DeCompressContent(value);
                        break;
                    }
                }
                rs.Close();

                return value;
            }
            else
            {
                return this._content;
            }
        }

        /// <summary>
        /// Keys the export row on this.ID, so it is meant for a saved document; it updates the
        /// first matching row if one exists and otherwise inserts one.
        /// </summary>
        public void SaveExportContent(byte[] data)
        {
            string sql = "SELECT ID FROM ExportDocument WHERE DocumentID = " + this.ID;

            IDataReader r = Access.ExecuteReader(sql, this.IsFromUserDB);

            int exportContentId = -1;
            using (r)
            {
                if (r.Read())
                {
                    // Only the first matching export row is used.
                    exportContentId = Convert.ToInt32(r["ID"]);
                }
            }

            if (exportContentId > -1)
            {
                //update
                sql = "UPDATE ExportDocument SET ExportContent = ? WHERE ID = ?";

                System.Collections.ArrayList sqlParams = new ArrayList();

                if (data == null)
                {
                    sqlParams.Add(Access.CreateParameter("@ExportContent", DBNull.Value));
                }
                else
                {
                    data = DocumentBase.CompressContent(data);
                    sqlParams.Add(Access.CreateParameter("@ExportContent", data));
                }

                // Binds to the second ?, the ID of the export row, even though the parameter is
                // named @DocumentID.
                sqlParams.Add(Access.CreateParameter("@DocumentID", exportContentId));

                //update binary field
                Access.ExecuteNonQuery(sql, (System.Data.IDataParameter[])sqlParams.ToArray(typeof(System.Data.IDataParameter)), IsFromUserDB);

                if (data != null)
                {
                    data = DeCompressContent(data);
                }
            }
            else
            {
                //insert
                sql = "INSERT INTO ExportDocument (DocumentID, ExportContent) VALUES (?,?)";

                System.Collections.ArrayList sqlParams = new ArrayList();
                // The insert links the new export row to this document's ID.
                sqlParams.Add(Access.CreateParameter("@DocumentID", this.ID));

                if (data == null)
                {
                    sqlParams.Add(Access.CreateParameter("@ExportContent", DBNull.Value));
                }
                else
                {
                    data = DocumentBase.CompressContent(data);
                    sqlParams.Add(Access.CreateParameter("@ExportContent", data));
                }

                //insert document export record and get resulting id
                Access.InsertRecord(sql, (System.Data.IDataParameter[])sqlParams.ToArray(typeof(System.Data.IDataParameter)), "ID", "ExportDocument", IsFromUserDB);

                if (data != null)
                {
                    data = DeCompressContent(data);
                }
            }


        }

    }
}
