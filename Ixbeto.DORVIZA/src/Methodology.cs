/*
 * Reads, lists, inserts, updates and deletes rows of the Methodology table through the static
 * Access data layer, with a boolean choosing the user database or the other one. Single rows and
 * list results are both built by positioning a reader and calling Inflate, then stamping
 * IsFromUserDB, because Inflate never sets that flag. The optional link IDs use -1 for "none",
 * which maps to a database NULL in both directions. Save inserts while the ID is still -1 and
 * updates afterwards. The external-source methods point the shared Access.ConnectionString at
 * another file and then set it back to Settings.Datasource, so those statements must stay in that
 * order.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Text;
using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.Config;
using System.Security.Permissions;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Used to handle persistent Methodology manipulation.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class Methodology
	{
		/// <summary>
		/// Appended by LongName for core methodologies in the LITE and CLASSROOM editions.
		/// </summary>
		private const string READONLY_SUFFIX = " (read-only)";
		private const string CUSTOMIZABLE_SUFFIX = " (customizable)";

		/// <summary>
		/// -1 marks an instance that has never been saved; Save inserts while it is -1 and stores
		/// the new key here.
		/// </summary>
		private int _id = -1;
		private string _name;
		private string _description;
		private bool _isCore;
		/// <summary>
		/// Stays true on the parameterless constructor until a caller sets it; Delete and Save both
		/// use it to pick the database.
		/// </summary>
		private bool _isFromUserDB = true;
		/// <summary>
		/// -1 means no linked row; Inflate leaves -1 when the column is NULL, and Save writes NULL
		/// back while it is -1.
		/// </summary>
		private int _roadMapID = -1;
		private int _tutorialID = -1;
		private int _helpID = -1;
		private int _homeID = -1;
		private int _documentID = -1;

		/// <summary>
		/// Uses the user database.
		/// </summary>
		public Methodology(int id) : this(id, true)
		{			
		}

		public Methodology(int id, bool userDB)
		{
			IDataReader rows = Read(id, userDB);

			// The using block disposes the reader even if Inflate throws.
			using(rows)
			{
				rows.Read();
				Inflate(rows);
				// Set after Inflate because Inflate does not touch the flag, so a later Save or
				// Delete goes to the database this row came from.
				IsFromUserDB = userDB;
			}
		}

		/// <summary>
		/// Used by the list methods, which call Inflate and set IsFromUserDB themselves.
		/// </summary>
		internal Methodology(){}

		#region READ/INFLATE
		
		/// <summary>
		/// Read
		/// </summary>
		internal IDataReader Read(int id, bool userDB)
		{
			// id is an int, so the concatenated SQL contains only digits and a possible leading
			// minus sign.
			return Access.ExecuteReader("SELECT * FROM Methodology WHERE ID = " + id.ToString(), userDB);
		}
		
		/// <summary>
		/// Inflate
		/// </summary>
		internal void Inflate(IDataReader rows)
		{
			// Expects the reader to be on a row already. The four required columns are converted
			// directly, while each NULL link column leaves its field at its current value, which
			// is -1 on a new instance.
			_id = Convert.ToInt32(rows["ID"]);
			_name = Convert.ToString(rows["Name"]);
			_description = Convert.ToString(rows["Description"]);
			_isCore = Convert.ToBoolean(rows["IsCore"]);
			
			// For example, a NULL RoadMapID keeps _roadMapID at -1, and a later Save writes NULL
			// again.
			if(rows["RoadMapID"] != System.DBNull.Value)
				_roadMapID = Convert.ToInt32(rows["RoadMapID"]);

			if(rows["TutorialID"] != System.DBNull.Value)
				_tutorialID = Convert.ToInt32(rows["TutorialID"]);

			if(rows["HelpID"] != System.DBNull.Value)
				_helpID = Convert.ToInt32(rows["HelpID"]);

			if(rows["HomeID"] != System.DBNull.Value)
				_homeID = Convert.ToInt32(rows["HomeID"]);

			if(rows["DocumentID"] != System.DBNull.Value)
				_documentID = Convert.ToInt32(rows["DocumentID"]);
		}
		#endregion
		
		
		#region DELETE
		internal void Delete()
		{
			// For an unsaved instance ID is -1, so the statement deletes WHERE ID = -1.
			string sql = "DELETE FROM Methodology WHERE ID = " + ID.ToString();
			Ixbeto.DORVIZA.Data.Access.ExecuteNonQuery(sql, IsFromUserDB);
		}
		#endregion


		#region EXISTS
		/// <summary>
		/// Check to see if a methodology with the given ID exists
		/// </summary>
		/// <param name="methodologyID">ID of methodology to look for</param>
		public static bool Exists(int methodologyID)
		{
			string sql = "SELECT Count(*) FROM Methodology WHERE ID = " + methodologyID.ToString();

			// The third argument is true, so the count is taken from the user database whatever
			// database the methodology belongs to.
			int rows = (int) Access.ExecuteScalar(sql, null, true);

			return (rows > 0);
		}
		#endregion
		
		#region LIST ALL
		
		public static MethodologyCollection ListAll(bool userDB)
		{
			MethodologyCollection res = new MethodologyCollection();

			// Only this list is sorted by Name; the core and non-core queries have no ORDER BY.
			string sql = "SELECT * FROM Methodology ORDER BY Name";
			IDataReader rows = Access.ExecuteReader(sql, userDB);

			using(rows)
			{
				while(rows.Read())
				{
					// Each row gets a new instance, and the flag is stamped after Inflate because
					// Inflate does not set it.
					Methodology m = new Methodology();
					m.Inflate(rows);
					m.IsFromUserDB = userDB;
					res.Add(m);
				}// end while()
			}
			return res;
		}


		public static MethodologyCollection ListNoneCore(bool userDB)
		{
			MethodologyCollection res = new MethodologyCollection();

			string sql = "SELECT * FROM Methodology WHERE IsCore = false";
			IDataReader rows = Access.ExecuteReader(sql, userDB);
			
			using(rows)
			{
				while(rows.Read())
				{
					Methodology m = new Methodology();
					m.Inflate(rows);
					m.IsFromUserDB = userDB;
					res.Add(m);
				}// end while()
			}
			return res;
		}


		/// <summary>
		/// Used to list a the methodologies flagged as core
		/// </summary>
		public static MethodologyCollection ListCore(bool userDB)
		{
			MethodologyCollection res = new MethodologyCollection();

			string sql = "SELECT * FROM Methodology WHERE IsCore = true";
			IDataReader rows = Access.ExecuteReader(sql, userDB);
			
			using(rows)
			{
				while(rows.Read())
				{
					Methodology m = new Methodology();
					m.Inflate(rows);
					m.IsFromUserDB = userDB;
					res.Add(m);
				}// end while()
			}
			return res;
		}

		#endregion
		

		#region NameExists

		internal static bool NameExists(string name) 
		{
			string sql =  string.Format("SELECT ID FROM Methodology WHERE Name LIKE '{0}'", Access.SafeText(name)); 
			// The match uses LIKE on the text returned by SafeText, and it always queries the user
			// database; a null scalar is taken to mean that no row matched.
			return Access.ExecuteScalar(sql, null, true) != null;
		}

		#endregion

		#region FromExternalSource

		internal static MethodologyCollection ListFromExternalSource(string path)
		{
			// Access.ConnectionString is shared static state, so the ListAll call on the next line
			// reads through the external file's connection.
			Access.ConnectionString = Settings.ConstructExternalConnString(path);

			// Passing false means every returned item has IsFromUserDB set to false.
			MethodologyCollection res = ListAll(false);

			//Reset the connection string to the users default string
			Access.ConnectionString = Settings.Datasource;

			return res;
		}

		/// <summary>
		/// Returns the ID of every Document row in the external file, across all methodologies.
		/// </summary>
		internal static int[] ListAllPagesFromExternalSource(string path)
		{
			//Create the DB conn string with the destination path
			Access.ConnectionString = Settings.ConstructExternalConnString(path);
			
			// string.Format with no arguments returns the text unchanged.
			string sql = string.Format("SELECT ID FROM Document");

			ArrayList res = new ArrayList();

			IDataReader rows = Access.ExecuteReader(sql, false);

			using(rows)
			{
				while(rows.Read())
				{
					res.Add(Convert.ToInt32(rows["ID"]));
				}
			}

			//Reset the connection string to the users default string
			Access.ConnectionString = Settings.Datasource;

			// Unboxes the collected IDs into an int[]; an empty table gives an empty array.
			return (int[]) res.ToArray(typeof(int));
		}


		/// <summary>
		/// Same as ListAllPagesFromExternalSource, but keeps only the documents of one methodology.
		/// </summary>
		internal static int[] ListPagesFromExternalSource(string path, int methodologyID)
		{
			//Create the DB conn string with the destination path
			Access.ConnectionString = Settings.ConstructExternalConnString(path);
			
			string sql = string.Format("SELECT ID FROM Document WHERE MethodologyID = {0}", methodologyID);

			ArrayList res = new ArrayList();

			IDataReader rows = Access.ExecuteReader(sql, false);

			using(rows)
			{
				while(rows.Read())
				{
					res.Add(Convert.ToInt32(rows["ID"]));
				}
			}

			//Reset the connection string to the users default string
			Access.ConnectionString = Settings.Datasource;

			return (int[]) res.ToArray(typeof(int));
		}

		#endregion

		#region Pages

		/// <summary>
		/// Runs the same filtered query against the chosen database without changing the connection
		/// string.
		/// </summary>
		internal static int[] ListPages(int methodologyID, bool userDB)
		{
			string sql = string.Format("SELECT ID FROM Document WHERE MethodologyID = {0}", methodologyID);

			ArrayList res = new ArrayList();

			IDataReader rows = Access.ExecuteReader(sql, userDB);

			using(rows)
			{
				while(rows.Read())
				{
					res.Add(Convert.ToInt32(rows["ID"]));
				}
			}

			return (int[]) res.ToArray(typeof(int));
		}

		#endregion
		
		#region SAVE
		/// <summary>
		/// Returns this in both branches, so calls can be chained.
		/// </summary>
		internal Methodology Save()
		{
			if(_id == -1)
			{
				//INSERT
				string sql = "INSERT INTO Methodology (Name, Description, IsCore, RoadmapID, TutorialID, HelpID, HomeID, DocumentID) VALUES (?,?,?,?,?,?,?,?)";
			
				// The placeholders are the positional "?", so the parameters must be added in the
				// column order of the INSERT; reordering them would store values in the wrong
				// columns.
				ArrayList parms = new ArrayList();

				//Name
				parms.Add(Access.CreateParameter("@Name", Access.SafeCount(_name, 50)));
				//Description
				parms.Add(Access.CreateParameter("@Description", Access.SafeText(_description)));
				//IsCore
				parms.Add(Access.CreateParameter("@IsCore", _isCore));
				//RoadMapID
				if(_roadMapID == -1)
					parms.Add(Access.CreateParameter("@RoadmapID", System.DBNull.Value));
				else parms.Add(Access.CreateParameter("@RoadmapID", _roadMapID));

				//TutorialID
				if(_tutorialID == -1)
					parms.Add(Access.CreateParameter("@TutorialID", System.DBNull.Value));
				else parms.Add(Access.CreateParameter("@TutorialID", _tutorialID));

				//HelpID
				if(_helpID == -1)
					parms.Add(Access.CreateParameter("@HelpID", System.DBNull.Value));
				else parms.Add(Access.CreateParameter("@HelpID", _helpID));

				//HomeID
				if(_homeID == -1)
					parms.Add(Access.CreateParameter("@HomeID", System.DBNull.Value));
				else parms.Add(Access.CreateParameter("@HomeID", _homeID));

				//DocumentID
				if(_documentID == -1)
					parms.Add(Access.CreateParameter("@DocumentID", System.DBNull.Value));
				else parms.Add(Access.CreateParameter("@DocumentID", _documentID));

				// After the new key is stored in _id, a second Save takes the UPDATE branch, for
				// example producing "WHERE ID = 7" for a row inserted as 7.
				int newID = (int)Access.InsertRecord(sql, (IDataParameter[]) parms.ToArray(typeof(IDataParameter)), "ID", "Methodology", IsFromUserDB);
				
				_id = newID;
				
				return this;
			}
			else
			{
				//UPDATE
				StringBuilder sb = new StringBuilder();
				sb.Append("UPDATE Methodology SET ");
				// Unlike the insert, the update writes values into the SQL text: Name and
				// Description pass through Access.SafeText first, while the numbers and the bool
				// are formatted directly.
				sb.AppendFormat("Name = '{0}', ", Access.SafeText(_name, 50));
				sb.AppendFormat("Description = '{0}', ", Access.SafeText(_description));
				// The bool formats as True or False, for example "IsCore = True ".
				sb.AppendFormat("IsCore = {0} ", _isCore);

				// Every link clause starts with a comma because the IsCore clause comes before it,
				// and -1 is written as NULL.
				if(_roadMapID != -1)
					sb.AppendFormat(", RoadMapID = {0} ", _roadMapID);
				else sb.Append(", RoadMapID = NULL ");

				if(_tutorialID != -1)
					sb.AppendFormat(", TutorialID = {0} ", _tutorialID);
				else sb.Append(", TutorialID = NULL ");

				if(_helpID != -1)
					sb.AppendFormat(", HelpID = {0} ", _helpID);
				else sb.Append(", HelpID = NULL ");

				if(_homeID != -1)
					sb.AppendFormat(", HomeID = {0} ", _homeID);
				else sb.Append(", HomeID = NULL ");

				if(_documentID != -1)
					sb.AppendFormat(", DocumentID = {0} ", _documentID);
				else sb.Append(", DocumentID = NULL ");


				// The preceding clause ends with a space, which separates it from WHERE.
				sb.AppendFormat("WHERE ID = {0}", _id);

				Access.ExecuteNonQuery(sb.ToString(), IsFromUserDB);

				return this;
			}
		}
		#endregion

		#region Public Properties

		public int ID
		{
			// Read-only to callers; it changes only in Inflate and Save.
			get{ return _id;}
		}

		public string Name
		{
			get{ return _name;}
			set{ _name = value;}
		}	

		/// <summary>
		/// Gets the name property and makes it safe to use in a menu.
		/// </summary>
		public string MenuName
		{
			get 
			{
				// Doubles each ampersand so a menu shows it literally, for example "R&D" becomes
				// "R&&D".
				return _name.Replace("&", "&&" );
			}
		}

		/// <summary>
		/// Gets the name propery and appends " (read-only)" if the this is a core methodology 
		/// and the edition is LITE or CLASSROOM
		/// </summary>
		public string LongName
		{
			get
			{
				// Only core methodologies in the LITE or CLASSROOM edition get the suffix, for
				// example "Agile (read-only)"; every other case returns the plain name.
				if(IsCore)
				{
					//DORVIZA LITE
					if(Settings.ProductEdition == ProductEdition.DORVIZA_LITE)
						return _name + READONLY_SUFFIX;

					//DORVIZA CLASSROOM
					if(Settings.ProductEdition == ProductEdition.DORVIZA_CLASSROOM)
						return _name + READONLY_SUFFIX;
				}

				return _name;
			}
		}

		public string Description
		{
			get{ return _description;}
			set{ _description = value;}
		}

		public bool IsCore
		{
			get{ return _isCore;}
			set{ _isCore = value;}
		}

		public bool IsFromUserDB
		{
			get{ return _isFromUserDB;}
			set{ _isFromUserDB = value;}
		}

		/// <summary>
		/// Setting -1 clears the link, and the next Save writes NULL.
		/// </summary>
		public int RoadmapID
		{
			get { return _roadMapID; }
			set { _roadMapID = value; }
		}

		public int TutorialID
		{
			get { return _tutorialID; }
			set { _tutorialID = value; }
		}

		public int HelpID
		{
			get { return _helpID; }
			set { _helpID = value; }
		}

		public int HomeID
		{
			get { return _homeID; }
			set { _homeID = value; }
		}

		public int DocumentID
		{
			get { return _documentID; }
			set { _documentID = value; }
		}

		#endregion
	}
}
