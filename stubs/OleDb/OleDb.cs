// Stand-in for the Jet / Access database engine: Mono's System.Data.OleDb is not implemented.
// These are the System.Data.OleDb classes that Access.cs uses, over SQLite through
// Mono.Data.Sqlite. They behave as Jet does where the code relies on it: '?' parameters bind by
// position (their names are ignored), whole numbers come back as Int32, Yes/No (BIT) columns as
// bool, OLE Object (BLOB) columns as byte[], and errors as OleDbException. The connection
// string's Data source='...' names the file; the provider and password are ignored.
using System.Collections;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// IsNullable is fixed at true in this stub and cannot be set, while OleDbParameter's own
	/// property can be set and defaults to false.
	/// </summary>
	public class OleDbException : Exception
	{
		public OleDbException(string message, Exception inner) : base(message, inner) { }
	}

	public class OleDbConnection : IDisposable
	{
		private readonly string _path;
		internal SqliteConnection Inner;

		public OleDbConnection(string connectionString)
		{
			_path = dataSource(connectionString);
		}

		// Data source='C:\a''b.dat' names the file C:\a'b.dat.
		private static string dataSource(string conn)
		{
			int i = conn.IndexOf("data source=", StringComparison.OrdinalIgnoreCase);
			if (i < 0)
				return string.Empty;
			i += "data source=".Length;
			if (i >= conn.Length || conn[i] != '\'')
				return conn.Substring(i).Split(';')[0];
			StringBuilder path = new StringBuilder();
			for (i++; i < conn.Length && (conn[i] != '\'' || (i + 1 < conn.Length && conn[++i] == '\'')); i++)
				path.Append(conn[i]);
			return path.ToString();
		}

		public void Open()
		{
			// Jet does not create a missing database file.
			if (!File.Exists(_path))
				throw new OleDbException(string.Format("Could not find file '{0}'.", _path), null);
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = _path;
			Inner = new SqliteConnection(builder.ConnectionString);
			try
			{
				Inner.Open();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public void Close()
		{
			if (Inner != null)
				Inner.Dispose();
			Inner = null;
		}

		public void Dispose()
		{
			Close();
		}
	}

	public class OleDbParameter : IDataParameter
	{
		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public string ParameterName { get; set; }
		public object Value { get; set; }
		public DbType DbType { get; set; }
		public ParameterDirection Direction { get; set; }
		public bool IsNullable { get { return true; } }
		public string SourceColumn { get; set; }
		public DataRowVersion SourceVersion { get; set; }
	}

	public class OleDbParameterCollection : IEnumerable
	{
		private readonly ArrayList _items = new ArrayList();

		public OleDbParameter Add(OleDbParameter parameter)
		{
			_items.Add(parameter);
			return parameter;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class OleDbCommand
	{
		private readonly string _sql;
		private readonly OleDbConnection _connection;
		private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();

		public OleDbCommand(string sql, OleDbConnection connection)
		{
			_sql = sql;
			_connection = connection;
		}

		public OleDbParameterCollection Parameters
		{
			get { return _parameters; }
		}

		// Each '?' outside a quoted literal becomes @p0, @p1... bound in the order the
		// parameters were added.
		private SqliteCommand build()
		{
			SqliteCommand command = _connection.Inner.CreateCommand();
			StringBuilder sql = new StringBuilder();
			bool quoted = false;
			int count = 0;
			foreach (char c in _sql)
			{
				if (c == '\'')
					quoted = !quoted;
				if (c == '?' && !quoted)
					sql.Append("@p").Append(count++);
				else
					sql.Append(c);
			}
			command.CommandText = sql.ToString();
			count = 0;
			foreach (OleDbParameter p in _parameters)
			{
				object value = p.Value;
				if (value is bool)
					value = (bool)value ? 1 : 0;
				command.Parameters.Add(new SqliteParameter("@p" + count++, value ?? DBNull.Value));
			}
			return command;
		}

		public int ExecuteNonQuery()
		{
			try
			{
				using (SqliteCommand command = build())
					return command.ExecuteNonQuery();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}

		public object ExecuteScalar()
		{
			using (OleDbDataReader reader = ExecuteReader(CommandBehavior.Default))
				return reader.Read() ? reader.GetValue(0) : null;
		}

		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			try
			{
				return new OleDbDataReader(build().ExecuteReader(),
					behavior == CommandBehavior.CloseConnection ? _connection : null);
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message, e);
			}
		}
	}

	// Jet lets a reader stay open while other statements write, so the rows are read at once and
	// the SQLite statement is closed before the caller sees them.
	public class OleDbDataReader : IDataReader
	{
		private readonly string[] _names;
		private readonly ArrayList _rows = new ArrayList();
		private readonly OleDbConnection _closeWith;
		private int _row = -1;
		private bool _closed;

		internal OleDbDataReader(SqliteDataReader inner, OleDbConnection closeWith)
		{
			_closeWith = closeWith;
			using (inner)
			{
				_names = new string[inner.FieldCount];
				for (int i = 0; i < _names.Length; i++)
					_names[i] = inner.GetName(i);
				while (inner.Read())
				{
					object[] row = new object[_names.Length];
					for (int i = 0; i < row.Length; i++)
						row[i] = convert(inner, i);
					_rows.Add(row);
				}
			}
		}

		private static object convert(SqliteDataReader inner, int i)
		{
			if (inner.IsDBNull(i))
				return DBNull.Value;
			string type = (inner.GetDataTypeName(i) ?? string.Empty).ToUpperInvariant();
			object value = inner.GetValue(i);
			if (type == "BIT")
				return Convert.ToBoolean(value);
			if (type == "BLOB")
				return value is string ? Encoding.UTF8.GetBytes((string)value) : value;
			if (value is long && (long)value <= int.MaxValue && (long)value >= int.MinValue)
				return Convert.ToInt32(value);
			return value;
		}

		public object GetValue(int i)
		{
			return ((object[])_rows[_row])[i];
		}

		public object this[int i] { get { return GetValue(i); } }
		public object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public int FieldCount { get { return _names.Length; } }
		public bool IsClosed { get { return _closed; } }
		public int Depth { get { return 0; } }
		public int RecordsAffected { get { return -1; } }
		public bool Read() { return ++_row < _rows.Count; }
		public bool NextResult() { return false; }
		public string GetName(int i) { return _names[i]; }
		/// <summary>
		/// Both of these take the type from the current row's value, so they fail before Read and
		/// give DBNull for a null field. OleDbDataReader gives the column's type for any row, and
		/// its GetDataTypeName gives OLE DB names such as DBTYPE_I4 rather than Int32.
		/// </summary>
		public string GetDataTypeName(int i) { return GetFieldType(i).Name; }
		public Type GetFieldType(int i) { return GetValue(i).GetType(); }
		public bool IsDBNull(int i) { return GetValue(i) == DBNull.Value; }
		/// <summary>
		/// This throws in the stub, while OleDbDataReader returns a table that describes each
		/// column.
		/// </summary>
		public DataTable GetSchemaTable() { throw new NotSupportedException(); }
		public IDataReader GetData(int i) { throw new NotSupportedException(); }

		public int GetOrdinal(string name)
		{
			for (int i = 0; i < FieldCount; i++)
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		// A null buffer asks for the field's length, as with Jet.
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = (byte[])GetValue(i);
			if (buffer == null)
				return data.Length;
			int count = (int)Math.Min(length, data.Length - fieldOffset);
			Array.Copy(data, fieldOffset, buffer, bufferOffset, count);
			return count;
		}

		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			char[] data = GetString(i).ToCharArray();
			if (buffer == null)
				return data.Length;
			int count = (int)Math.Min(length, data.Length - fieldOffset);
			Array.Copy(data, fieldOffset, buffer, bufferOffset, count);
			return count;
		}

		public int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		public bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
		public byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
		public char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
		public DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
		public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
		public double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
		public float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
		public Guid GetGuid(int i) { return new Guid(GetString(i)); }
		public short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
		public int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
		public long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
		public string GetString(int i) { return Convert.ToString(GetValue(i)); }

		public void Close()
		{
			_closed = true;
			if (_closeWith != null)
				_closeWith.Close();
		}

		public void Dispose()
		{
			Close();
		}
	}

	public class OleDbDataAdapter
	{
		private readonly OleDbCommand _command;

		public OleDbDataAdapter(OleDbCommand command)
		{
			_command = command;
		}

		public int Fill(DataSet data)
		{
			// A new table named Table is always added, so a DataSet that already holds one makes
			// Tables.Add throw. OleDbDataAdapter fills the existing Table instead.
			DataTable table = data.Tables.Add("Table");
			using (OleDbDataReader reader = _command.ExecuteReader(CommandBehavior.Default))
			{
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + i : reader.GetName(i), typeof(object));
				object[] row = new object[reader.FieldCount];
				while (reader.Read())
				{
					reader.GetValues(row);
					table.Rows.Add(row);
				}
			}
			return table.Rows.Count;
		}
	}
}
