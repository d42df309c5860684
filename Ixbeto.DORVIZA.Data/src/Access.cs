namespace Ixbeto.DORVIZA.Data
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using Ixbeto.DORVIZA.Config;

	/// <summary>
	/// This class provides the routines that control access to the
	/// Access database
	/// </summary>
	public class Access
	{
		private static string _conn = "";
		private static string _userConn = "";

		static Access()
		{
			// The connection strings are captured once from Settings. Later changes must go
			// through ConnectionString or UserConnectionString.
			_conn = Settings.Datasource;
			_userConn = Settings.UserDatasource;
		}

		public static int GetDatabaseVersion(bool userDB)
		{
			string sqlVersion = "SELECT Version FROM DatabaseVersion";

			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection(_conn);
			OleDbCommand comm = new OleDbCommand(sqlVersion, access);

			try
			{
				access.Open();
				// CloseConnection closes the connection when the reader is disposed at the end of
				// this using block.
				using (IDataReader reader = comm.ExecuteReader(CommandBehavior.CloseConnection))
				{
					// Read's result is ignored. If the table is empty, the indexer below throws,
					// and that is not an OleDbException, so it escapes this method.
					reader.Read();
					return Convert.ToInt32(reader["Version"]);
				}
			}
			catch (OleDbException)
			{
				// Any OleDb failure, such as a missing table or an unreachable file, is reported
				// as version 0.
				access.Close();
				return 0;
			}
		}

		/// <summary>
		/// Returns whether or not the database is available
		/// </summary>
		/// <returns>Database accessibility</returns>
		private static bool isDatabaseAvailable()
		{
			// check if database file exists first
			string mpmmuserDB = System.IO.Path.Combine(Settings.DORVIZAAppDataPath, "DORVIZAUser.dat");
			// Only the file's existence is checked. A file that exists but is locked or corrupt
			// passes here and fails later at Open.
			if (!System.IO.File.Exists(mpmmuserDB)) 
			{
				// not found, prompt the user then pause for 3 secs
				string prompt = String.Format("Your DORVIZA database cannot be located, this means the action you are performing will fail.{0}{0}" +
					"Please try to rectify the problem, for instance is your computer still connected to the network?{0}{0}" +
					"Press \"OK\" to try to access the database again or \"Cancel\" to exit DORVIZA.{0}{0}" +
					"The missing database is - {1}", Environment.NewLine, mpmmuserDB);
				if (System.Windows.Forms.MessageBox.Show(prompt, "Database not accessible", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Cancel)
				{
					// After Exit the method falls through and returns true. The caller then goes
					// on to attempt the query even though shutdown was requested.
					System.Windows.Forms.Application.Exit(); // this will remove the splash screen (if there is one) so the messagebox can be seen
				}
				else
				{
					// The pause before returning false stops the caller's loop from re-prompting
					// instantly while the user fixes the connection.
					System.Threading.Thread.Sleep(3000);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// results in a DataReader
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Results of the query in a DataReader</returns>
		public static IDataReader ExecuteReader(string sql, bool userDB)
		{
			// Blocks until the user database file exists. Each failed check shows a dialog and
			// sleeps 3 seconds, so this can wait indefinitely. The check always targets the user
			// file, even when userDB is false.
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());
				

			// Set up the connection and command objects
			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection(_conn);
			OleDbCommand comm = new OleDbCommand(sql, access);

			// open connection
			access.Open();
			//	Send the query and return the results
			IDataReader reader;
			// CloseConnection ties the connection's lifetime to the reader. The caller must
			// dispose the returned reader or the connection stays open; a query that fails closes
			// it here.
			try
			{
				reader = comm.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				access.Close();
				throw;
			}
			return reader;
		}

		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// results in a DataReader
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <returns>Results of the query in a DataReader</returns>
		public static IDataReader ExecuteReader(string sql)
		{
			return ExecuteReader(sql, true);
		}

		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// results in a DataSet
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <returns>Results of the query in a DataSet</returns>
		public static DataSet ExecuteDataSet(string sql)
		{
			return ExecuteDataSet(sql, true);
		}

		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// results in a DataSet
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Results of the query in a DataSet</returns>
		public static DataSet ExecuteDataSet(string sql, bool userDB)
		{
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());

			// Set up the connection, command and adapater objects
			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection( _conn );
			OleDbCommand comm = new OleDbCommand(sql, access);
			OleDbDataAdapter adapter = new OleDbDataAdapter(comm);
			DataSet data = new DataSet();
			try
			{
				access.Open();
				adapter.Fill(data);
			}
			finally
			{
				access.Close();
			}
			return data;
		}

		/// <summary>
		/// Executes the given query with a list of parameters against the DORVIZA 
		/// database and returns the number of records that were affected
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="queryParams">Query string parameters to use</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Number of records affected</returns>
		public static int ExecuteNonQuery(string sql, IDataParameter[] queryParams, bool userDB)
		{
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());

			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection( _conn );
			OleDbCommand comm = new OleDbCommand(sql, access);
			addParams(comm, queryParams);
			// Stays -1 only if the execute throws, and in that case the exception propagates, so
			// -1 is never returned.
			int success =-1;
			try
			{
				access.Open();
				success = comm.ExecuteNonQuery();
			}
			finally
			{
				access.Close();
			}
			return success;
		}

		/// <summary>
		/// Executes the given query with a list of parameters against the DORVIZA 
		/// database and returns the number of records that were affected
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="queryParams">Query string parameters to use</param>
		/// <returns>Number of records affected</returns>
		public static int ExecuteNonQuery(string sql, IDataParameter[] queryParams)
		{
			return ExecuteNonQuery(sql, queryParams, true);
		}

		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// number of records that were affected
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Number of records affected</returns>
		public static int ExecuteNonQuery(string sql, bool userDB)
		{
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());

			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection( _conn );
			OleDbCommand comm = new OleDbCommand(sql, access);
			int success =-1;
			try
			{
				access.Open();
				success = comm.ExecuteNonQuery();
			}
			finally
			{
				access.Close();
			}
			return success;
		}


		/// <summary>
		/// Executes the given query against the DORVIZA database and returns the 
		/// number of records that were affected
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <returns>Number of records affected</returns>
		public static int ExecuteNonQuery(string sql)
		{
			return ExecuteNonQuery(sql, true);
		}

		/// <summary>
		/// Performs an new record insert action with the passed SQL query,
		/// then attempts to return the identity value of the new record
		/// </summary>
		/// <param name="sql">SQL insert query, destined for same table as the identity</param>
		/// <param name="queryParams">Parameters to use for the insert query</param>
		/// <param name="identityName">Name of the identity field</param>
		/// <returns>Any identity value returned to us</returns>
		public static object InsertRecord(string sql, IDataParameter[] queryParams, string identityName)
		{
			// Defaults the identity lookup to the "Document" table. Callers inserting elsewhere
			// must use an overload with tableName.
			return InsertRecord(sql, queryParams, identityName, "Document");
		}

		/// <summary>
		/// Performs an new record insert action with the passed SQL query,
		/// then attempts to return the identity value of the new record
		/// </summary>
		/// <param name="sql">SQL insert query, destined for same table as the identity</param>
		/// <param name="queryParams">Parameters to use for the insert query</param>
		/// <param name="identityName">Name of the identity field</param>
		/// <param name="tableName">Name of the table to query for the identity value</param>
		/// <returns>Any identity value returned to us</returns>
		public static object InsertRecord(string sql, IDataParameter[] queryParams, string identityName, string tableName)
		{
			return InsertRecord(sql, queryParams, identityName, tableName, true);
		}

		/// <summary>
		/// Performs an new record insert action with the passed SQL query,
		/// then attempts to return the identity value of the new record
		/// </summary>
		/// <param name="sql">SQL insert query, destined for same table as the identity</param>
		/// <param name="queryParams">Parameters to use for the insert query</param>
		/// <param name="identityName">Name of the identity field</param>
		/// <param name="tableName">Name of the table to query for the identity value</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Any identity value returned to us</returns>
		public static object InsertRecord(string sql, IDataParameter[] queryParams, string identityName, string tableName, bool userDB)
		{
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());

			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection( _conn );
			OleDbCommand comm = new OleDbCommand(sql, access);
			object result = null;
			addParams(comm, queryParams);
			try
			{
				access.Open();
				comm.ExecuteNonQuery();
				// An empty identityName skips the lookup and the method returns null. A null
				// identityName throws here after the insert has already run.
				if (identityName.Length > 0)
				{
					// Attempt to return the identity value
					OleDbCommand idComm = new OleDbCommand(String.Format("SELECT {0} FROM {1} ORDER BY {0} DESC", identityName, tableName), access);
					result = idComm.ExecuteScalar();
				}
			}
			finally
			{
				access.Close();
			}
			return result;
		}

		/// <summary>
		/// Executes the given query with a list of parameters against the DORVIZA 
		/// database and returns the value of the first cell (ie first column of the first row)
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="queryParams">Query string parameters to use</param>
		/// <param name="userDB">Whether to access the user database</param>
		/// <returns>Value of the first column of the first row</returns>
		public static object ExecuteScalar(string sql, IDataParameter[] queryParams, bool userDB)
		{
			do
			{
				// loop untill db becomes available
			} while (!isDatabaseAvailable());

			OleDbConnection access = userDB ? new OleDbConnection(_userConn) : new OleDbConnection( _conn );
			OleDbCommand comm = new OleDbCommand(sql, access);
			object result = null;
			addParams(comm, queryParams);
			try
			{
				access.Open();
				result = comm.ExecuteScalar();
			}
			finally
			{
				access.Close();
			}
			return result;
		}

		/// <summary>
		/// Executes the given query with a list of parameters against the DORVIZA 
		/// database and returns the value of the first cell (ie first column of the first row)
		/// </summary>
		/// <param name="sql">SQL query to execute</param>
		/// <param name="queryParams">Query string parameters to use</param>
		/// <returns>Value of the first column of the first row</returns>
		public static object ExecuteScalar(string sql, IDataParameter[] queryParams)
		{
			return ExecuteScalar(sql, queryParams, true);
		}

		/// <summary>
		/// Create an OleDb interface IDataParameter with the given name and value
		/// </summary>
		/// <param name="paramName">Name of the parameter</param>
		/// <param name="paramValue">Value of the parameter</param>
		/// <returns>OleDb implementation of IDataParameter</returns>
		public static IDataParameter CreateParameter(string paramName, object paramValue)
		{
			return new OleDbParameter(paramName, paramValue);
		}

		/// <summary>
		/// Returns a version of the given text that will fit into the given number
		/// of bytes
		/// </summary>
		/// <param name="text">Text to shrink</param>
		/// <param name="count">Number of bytes to fit the text into</param>
		/// <returns>Adjusted text to fit the given number of bytes</returns>
		public static string SafeCount(string text, int count)
		{
			// Counts UTF-16 chars, not bytes. Multi-byte text can still exceed a byte-sized column
			// after this.
			if (text.Length > count)
				return text.Substring(0, count);
			return text;
		}

		/// <summary>
		/// Returns a version of the given text that is safe to insert into the database
		/// </summary>
		/// <param name="text">Text to make safe</param>
		/// <returns>Safe version of the text</returns>
		public static string SafeText(string text)
		{
			// Doubling single quotes only helps when the text is embedded inside a quoted SQL
			// literal. It is not needed for parameter values.
			return text.Replace("'", "''");
		}

		/// <summary>
		/// Returns a version of the given text that is safe to insert into the database
		/// and also fits the given number of bytes
		/// </summary>
		/// <param name="text">Text to make safe</param>
		/// <param name="count">Number of bytes that the text must fit into</param>
		/// <returns>Safe version of the text</returns>
		public static string SafeText(string text, int count)
		{
			// make sure the text will fit in the number of bytes required
			if (CharCount(text) > count)
			{
				// Byte encode the text
				byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(text);
				// Get a char array the size of the required number of chars
				// and convert back to the same string
				text = System.Text.Encoding.UTF8.GetString(textBytes, 0, count-1);
			}

			// Quote doubling happens after truncation, so the result can be longer than count. For
			// example, a 10-byte limit on text with two quotes yields 12 characters.
			return text.Replace("'", "''");
		}

		/// <summary>
		/// Returns the number of characters contained in the given string
		/// </summary>
		/// <param name="text">Text to count</param>
		/// <returns>Number of chars in the text</returns>
		public static int CharCount(string text)
		{
			// Conver the text as UTF8 and return the number of bytes in the
			// encoded array
			byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(text);
			// This is the UTF-8 byte length, not a character count. For example, "é" gives 2.
			return textBytes.Length;
		}

		/// <summary>
		/// Get/Set the connection string for the DORVIZA database
		/// </summary>
		public static string ConnectionString
		{
			get {return _conn;}
			set {_conn = value;}
		}

		/// <summary>
		/// Get/Set the connection string for the MPMMuser database
		/// </summary>
		public static string UserConnectionString
		{
			get {return _userConn;}
			set {_userConn = value;}
		}

		/// <summary>
		/// Adds the query string parameters to the query being 
		/// executed
		/// </summary>
		/// <param name="comm">Command object to execute</param>
		/// <param name="queryParams">Query params to add to the command object</param>
		private static void addParams(OleDbCommand comm, IDataParameter[] queryParams)
		{
			// Check if there are any parameters, add
			// them to the command object
			if (queryParams != null)
			{
				OleDbParameter o;
				foreach (IDataParameter queryParam in queryParams)
				{
					// Each parameter must actually be an OleDbParameter or the cast throws. OLE DB
					// binds by position, so the array order must match the order of the ? markers.
					o = (OleDbParameter)queryParam;
					// A parameter object can belong to only one collection, so passing the same
					// array to a second call fails.
					comm.Parameters.Add(o);
				}
			}
		}
	}
}
