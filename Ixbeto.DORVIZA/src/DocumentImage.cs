/*
 * Stores image files as rows of an [Image] table and links them to documents through DocumentImage
 * rows of (DocumentID, ImageID), in whichever of two databases the userDB flag selects. Instances
 * are filled from a reader by Inflate and written by Save, which inserts while the ID is -1 and
 * updates otherwise. CreateForDocument parses a document's HTML and reads each referenced file
 * below a root folder. It reuses or saves a matching image row for each file, points the reference
 * at a path under Resources and the document ID, and saves the changed HTML. SetForDocument
 * replaces a document's links, and DeleteUnusedImages then drops image rows that nothing links to.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Security.Permissions;
using Ixbeto.DORVIZA.Data;
using HtmlAgilityPack;
using System.Text;

namespace Ixbeto.DORVIZA
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class DocumentImage
	{
		/// <summary>
		/// The ID must name an existing row, because the result of rdr.Read is not checked before
		/// Inflate reads the columns.
		/// </summary>
		public DocumentImage(int id, bool userDB)
		{
			using(IDataReader rdr = this.Read(id, userDB))
			{
				rdr.Read();
				this.IsFromUserDB = userDB;
				this.Inflate(rdr);
			}
		}

		internal DocumentImage(){}

		public int ID
		{
			get{ return this._id; }
			set{ this._id = value; }
		}

		public int MethodologyID
		{
			get{ return this._methodologyID; }
			set{ this._methodologyID = value; }
		}

		public bool IsFromUserDB
		{
			get{ return this._userDB;}
			set{ this._userDB = value;}
		}

		public string FileName
		{
			get{ return this._fileName; }
			set{ this._fileName = value; }
		}

		public byte[] ImageContent
		{
			get{ return this._imageContent; }
			set{ this._imageContent = value; }
		}

		/// <summary>
		/// Returns the names of the images linked to the document, taken from the document's own
		/// database; a document without links gives an empty array.
		/// </summary>
		public static string[] ListNamesForDocument(DocumentBase doc)
		{
			string sql = string.Format("SELECT FileName FROM [Image] WHERE ID IN (SELECT ImageID FROM DocumentImage WHERE DocumentID = {0})",
				doc.ID);
			IDataReader rdr = Access.ExecuteReader(sql, doc.IsFromUserDB);
			ArrayList names = new ArrayList();
			using(rdr)
			{
				while(rdr.Read())
				{
					names.Add(Convert.ToString(rdr["FileName"]));
				}
			}

			return (string[]) names.ToArray(typeof(string));
		}

		public static void DeleteForDocument(int docID, bool userDB)
		{
			string sql = string.Format("DELETE FROM DocumentImage WHERE DocumentID = {0}",
				docID);
			Access.ExecuteNonQuery(sql, userDB);
		}
		
		/// <summary>
		/// Deletes every image row whose ID appears in no link row, so it belongs after links were
		/// removed or replaced in the same database.
		/// </summary>
		public static void DeleteUnusedImages(bool userDB)
		{
			string sql = "DELETE FROM [Image] WHERE ID NOT IN (SELECT ImageID FROM DocumentImage)";
			Access.ExecuteNonQuery(sql, userDB);
		}

		#region Internal

		/// <summary>
		/// Fills the fields from the reader's current row and leaves IsFromUserDB as the caller set
		/// it. With a null buffer, ADO.NET's GetBytes returns the field length, which sizes the
		/// array that the second call fills. A NULL or zero-length column leaves ImageContent null.
		/// </summary>
		internal virtual void Inflate(IDataReader data)
		{
			this._id = Convert.ToInt32(data["ID"]);
			this._fileName = Convert.ToString(data["FileName"]);
			this._methodologyID = Convert.ToInt32(data["MethodologyID"]);

			this._imageContent = null;

			Int64 length = 0;
			int ordinal = data.GetOrdinal("ImageContent");
			if(data[ordinal] != DBNull.Value)
			{
				length = data.GetBytes(ordinal, 0, this._imageContent, 0, 0);

				if(length > 0)
				{
					this._imageContent = new byte[length];
					data.GetBytes(ordinal, 0, this._imageContent, 0, Convert.ToInt32(length));
				}
				else
				{
					this._imageContent = null;
				}
			}
		}

		internal virtual IDataReader Read(int id, bool userDB)
		{
			string sql = string.Format("SELECT * FROM [Image] WHERE ID = {0}",
				id);

			return Access.ExecuteReader(sql, userDB);
		} 
		#endregion

		#region Public

		/// <summary>
		/// A new image is returned as a fresh instance reloaded from the database, while an update
		/// returns this object, so callers should keep the return value.
		/// </summary>
		public DocumentImage Save()
		{
			if(this._id == -1)
			{
				//insert
				string sql = "INSERT INTO [Image] (MethodologyID, FileName, ImageContent) VALUES (?,?,?)";

				// The placeholders are positional, so the array order must match the column list.
				// The third slot is set below because null content has to be sent as DBNull.Value.
				IDataParameter[] parameters = new IDataParameter[3] {
					Access.CreateParameter("@MethodologyID", this._methodologyID),
					Access.CreateParameter("@FileName", Access.SafeText(this._fileName)),
					null
				};

				if(this._imageContent == null)
					parameters[2] = Access.CreateParameter("@ImageContent", DBNull.Value);
				else
					parameters[2] = Access.CreateParameter("@ImageContent", this._imageContent);

				int newID = (int) Access.InsertRecord(sql, parameters, "ID", "[Image]", this.IsFromUserDB);
				this._id = newID;
				return new DocumentImage(this._id, this.IsFromUserDB);
			}
			else
			{
				//update
				string sql = string.Format(
					"UPDATE [Image] SET MethodologyID = {0}, Filename = '{1}' WHERE ID = {2}",
					this._methodologyID,
					Access.SafeText(this._fileName),
					this._id);
				// Metadata and content go in two statements, and only the content is passed as a
				// parameter.
				Access.ExecuteNonQuery(sql, this.IsFromUserDB);
				
				sql = string.Format("UPDATE [Image] SET ImageContent = ? WHERE ID = {0}", this._id);
				IDataParameter val = null;

				if(this._imageContent == null)
					val = Access.CreateParameter("@ImageContent", DBNull.Value);
				else
					val = Access.CreateParameter("@ImageContent", this._imageContent);

				ArrayList parameters = new ArrayList();
				parameters.Add(val);
				
				Access.ExecuteNonQuery(sql,
						(IDataParameter[])parameters.ToArray(typeof(IDataParameter)), this.IsFromUserDB);
				
				return this;
			}
		}

		/// <summary>
		/// Deletes all of the document's links first, then adds one row per image. The COUNT check
		/// skips an image already linked in this pass, so for images 5, 5 and 8 it inserts (doc, 5)
		/// and (doc, 8). The images must already be saved, and userDB picks the database whatever
		/// their own flags say.
		/// </summary>
		public static void SetForDocument(int documentID, DocumentImageCollection images, bool userDB)
		{
			string sql = string.Format("DELETE FROM DocumentImage WHERE DocumentID = {0}",
				documentID);

			Access.ExecuteNonQuery(sql, userDB);
			
			int total;
			foreach(DocumentImage image in images)
			{
				sql = string.Format(@"SELECT COUNT(*) FROM DocumentImage WHERE DocumentID = {0} and ImageID = {1}",
					documentID, image.ID);
				
				total = (int) Access.ExecuteScalar(sql, null, userDB);

				if(total == 0)
				{
					sql = string.Format("INSERT INTO DocumentImage (DocumentID, ImageID) VALUES ({0}, {1})",
						documentID, image.ID);
				
					Access.ExecuteNonQuery(sql, userDB);
				}
			}
			
		}

		public static DocumentImageCollection ListAll(bool userDB)
		{
			string sql = string.Format("SELECT * FROM [Image]");

			IDataReader rdr = Access.ExecuteReader(sql, userDB);

			DocumentImageCollection links = new DocumentImageCollection();
			DocumentImage image;
			using(rdr)
			{
				while(rdr.Read())
				{
					image = new DocumentImage();
					image.Inflate(rdr);
					image.IsFromUserDB = userDB;

					links.Add(image);
				}
			}
			return links;
		}

		/// <summary>
		/// Collects the linked IDs, then loads each image through the ID constructor, which runs a
		/// further query while this reader is still open.
		/// </summary>
		public static DocumentImageCollection GetForDocument(int documentID,
			bool userDB)
		{
			string sql = string.Format(
				"SELECT ImageID FROM DocumentImage WHERE DocumentID = {0}", documentID);
			
			IDataReader rdr = Access.ExecuteReader(sql, userDB);

			DocumentImageCollection links = new DocumentImageCollection();
			DocumentImage link;
			using(rdr)
			{
				while(rdr.Read())
				{
					link = new DocumentImage(Convert.ToInt32(rdr["ImageID"]), userDB);
					link.IsFromUserDB = userDB;
					links.Add(link);
				}
			}
			return links;
		}

		/// <summary>
		/// Creates a List of images that are required for the supplied document. 
		/// Changes the file path of each image reference in the HTML to the
		/// Resources folder of the document and saves the changed HTML as the
		/// content of the document.
		/// </summary>
		/// <param name="documentID"></param>
		/// <param name="methodologyID"></param>
		/// <param name="root"></param>
		/// <param name="html"></param>
		/// <param name="userDB"></param>
		/// <returns></returns>
		public static DocumentImageCollection CreateForDocument(int documentID, int methodologyID, 
			string root, string html, bool userDB)
		{
			DocumentImageCollection links = new DocumentImageCollection();

			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(html);

            // Parse errors are only traced, and processing goes on with the tree that was built.
            foreach (HtmlParseError error in doc.ParseErrors)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("Parse error in doc {0}: {1} on line {2} pos {3}",
                    documentID, error.Reason, error.Line, error.LinePosition));
            }

			#region Add resource files
			// SelectNodes returns null rather than an empty collection when no element at any
			// depth has either attribute.
			HtmlNodeCollection nodes = doc.DocumentNode.SelectNodes("//*[@background or @src]");
			// No image: the empty list leaves the document without image links.
			if(nodes == null)
				return links;

			string name;
			HtmlAttribute att;
			foreach(HtmlNode node in nodes)
			{
				name = node.Name.ToLower();

				if(name == "href" || name == "link")
					continue; //skip link nodes because att value is the document file name
					
				// When an element has both attributes, src is used and background stays untouched.
				att =  node.Attributes["src"];
				if(att == null)
				{
					att = node.Attributes["background"];
					if(att == null)
						continue; //not a src att
				}
				
				// Paths are resolved against root; references leaving root are skipped, and so are
				// those that are no file path, such as a web address.
				string path;
				try
				{
					// Path.Combine returns att.Value alone when it is rooted, so an absolute
					// reference is kept only if it lies below root. The catches also cover the
					// GetFullPath calls in IsInsideFolder.
					path = Path.Combine(root, att.Value);

					//only image files below the root folder are read
					if(!IsInsideFolder(path, root))
						continue;
				}
				catch(ArgumentException) { continue; }
				catch(NotSupportedException) { continue; }

				//there are documents that do not have an image 
				//that the document refers to
				FileInfo file = new FileInfo(path);
				// A missing file keeps its original attribute value and adds no image.
				if(file.Exists)
				{
					//image is referenced in a child folder of the
					//root folder (ie. HTML/Resources/157/157-2.jpg]). 
					//Update the path accordingly when saving the file
					FileStream stream = File.OpenRead(path);
					byte[] image = new byte[Convert.ToInt32(stream.Length)];
					stream.Read(image, 0 , Convert.ToInt32(stream.Length));
					stream.Close();

					// Only the file name is kept, so for document 157 a file at pics\old\a.jpg
					// below root becomes Resources\157\a.jpg on Windows.
					string actualRelativePath = Path.Combine("Resources", documentID.ToString());
					actualRelativePath = Path.Combine(actualRelativePath, Path.GetFileName(path));

					//replace the file path with the correct relative to where
					//it is stored in the DocumentImage Table
					att.Value = actualRelativePath;

					//test if this image object already exists
					DocumentImage link = DocumentImage.Find(Path.GetFileName(path), methodologyID, userDB);
					if(link != null)
					{
						links.Add(link);
					}
					else
					{
						link = new DocumentImage();
						link.MethodologyID = methodologyID;
						
						link.IsFromUserDB = userDB;
						link.FileName = Path.GetFileName(path);
						link.ImageContent = image;
						link = link.Save();

						links.Add(link);
					}

				}
			}
			#endregion

			#region Link Document
			// Reads from the database that userDB names, and saves the rewritten HTML as UTF-8.
			Document docObj = DocumentController.GetDocument(documentID, userDB);
			docObj.Content = Encoding.UTF8.GetBytes(doc.DocumentNode.InnerHtml);
			// This save runs whenever some element has src or background, even if no file was
			// found. When no element has either, the early return above leaves the stored HTML
			// unchanged.
			docObj.Save();

			#endregion

			return links;
		}
		/// <summary>
		/// The name is matched with LIKE within the methodology. When several rows match, the last
		/// one read is kept; no match gives null. IsFromUserDB is not set on the result.
		/// </summary>
		public static DocumentImage Find(string fileName, int methodologyID, bool userDB)
		{
			string sql = string.Format(
				"SELECT * FROM [Image] WHERE MethodologyID={1} AND Filename LIKE '{0}'",
				Access.SafeText(fileName), methodologyID);

			IDataReader rdr = Access.ExecuteReader(sql, userDB);
			
			DocumentImage image = null;
			using(rdr)
			{
				while(rdr.Read())
				{
					image = new DocumentImage();
					image.Inflate(rdr);
				}
			}
			return image;
		}
		#endregion

		/// <summary>
		/// A null or empty folder means the current directory. The added separator stops a sibling
		/// from passing: with folder C:\docs, C:\docs2\a.gif fails the prefix test against C:\docs\
		/// and C:\docs\img\a.gif passes. Case is ignored, and the folder itself does not count as
		/// inside.
		/// </summary>
		private static bool IsInsideFolder(string path, string folder)
		{
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if(!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				basePath += Path.DirectorySeparatorChar;

			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		#region Private Properties
		private int _id = -1;
		private int _methodologyID = -1;
		private bool _userDB;

		private string _fileName = string.Empty;
		private byte[] _imageContent;
		#endregion
	}
}
