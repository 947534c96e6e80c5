// Stand-in for System.Data.SqlServerCe (SQL Server Compact), which does not run here. It hands each
// call on to SQLite through Mono.Data.Sqlite and rewrites what SQLite lacks: @@IDENTITY, the
// INFORMATION_SCHEMA views and backslash paths. A missing database file is made from the schema
// file of the same name with the extension .sql, when one lies beside it.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// This class derives here only from IDisposable, unlike SQL Server Compact's SqlCeConnection,
    /// which is a DbConnection, so it cannot be passed where a DbConnection is expected.
    /// </summary>
    public class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;
        private readonly string _path;

        public SqlCeConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                // Spaces are removed from each key, so "Data Source" also matches. This stub drops
                // every other key, such as Password, unlike SQL Server Compact, which uses them
                // when it opens the file.
                string key = pair[0].Replace(" ", "").Trim();
                if (pair.Length == 2 && key.Equals("DataSource", StringComparison.OrdinalIgnoreCase))
                {
                    _path = pair[1].Trim().Replace('\\', '/');
                }
            }
            Inner = new SqliteConnection("Data Source=" + _path);
        }

        public void Open()
        {
            string schema = Path.ChangeExtension(_path, ".sql");
            // When neither the database nor a schema file exists, SQLite creates an empty database
            // on Open. SQL Server Compact instead throws when the database file is not found.
            bool create = !File.Exists(_path) && File.Exists(schema);
            Inner.Open();
            if (create)
            {
                using (SqliteCommand cmd = Inner.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(schema);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Close() { Inner.Close(); }

        public SqlCeCommand CreateCommand() { return new SqlCeCommand(null, this); }

        public void Dispose() { Inner.Dispose(); }
    }

    public class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();
        private SqlCeConnection _connection;

        public SqlCeCommand() { }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
            _inner.Connection = connection.Inner;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        /// <summary>
        /// The getter gives the inner SqliteConnection rather than the SqlCeConnection, and the
        /// setter ignores its value. A command made with the parameterless constructor therefore
        /// never gets a connection, unlike SQL Server Compact, where setting Connection attaches
        /// one.
        /// </summary>
        protected override DbConnection DbConnection { get { return _connection == null ? null : _connection.Inner; } set { } }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }
        protected override DbTransaction DbTransaction { get; set; }
        public new SqlCeParameterCollection Parameters { get { return _parameters; } }

        /// <summary>
        /// Turns the SQL Server Compact text into SQLite's and binds the parameters.
        /// </summary>
        private SqliteCommand Translate()
        {
            string sql = Regex.Replace(CommandText, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"INFORMATION_SCHEMA\.TABLES", "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')", RegexOptions.IgnoreCase);
            // These rewritten views have only TABLE_NAME and COLUMN_NAME. SQL Server Compact's
            // INFORMATION_SCHEMA views also give data types and further columns, so queries that
            // use those fail here.
            sql = Regex.Replace(sql, @"INFORMATION_SCHEMA\.COLUMNS",
                "(SELECT m.name AS TABLE_NAME, c.name AS COLUMN_NAME FROM sqlite_master m, pragma_table_info(m.name) c WHERE m.type = 'table')",
                RegexOptions.IgnoreCase);
            _inner.CommandText = sql;
            _inner.Parameters.Clear();
            foreach (SqlCeParameter p in _parameters)
            {
                _inner.Parameters.Add(new SqliteParameter(p.ParameterName, p.DbType) { Value = p.Value ?? DBNull.Value });
            }
            return _inner;
        }

        public override void Prepare() { }
        public override void Cancel() { }
        public override int ExecuteNonQuery() { return Translate().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Translate().ExecuteScalar(); }
        public new SqlCeDataReader ExecuteReader() { return new SqlCeDataReader(Translate().ExecuteReader()); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(); }
        protected override DbParameter CreateDbParameter() { return new SqlCeParameter(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { _inner.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteDataReader _inner;

        internal SqlCeDataReader(SqliteDataReader inner) { _inner = inner; }

        public override bool Read() { return _inner.Read(); }
        public override bool NextResult() { return _inner.NextResult(); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
        public override object this[string name] { get { return _inner[name]; } }
        public override object this[int ordinal] { get { return _inner[ordinal]; } }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(_inner.GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(_inner.GetValue(ordinal)); }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Convert.ToInt64(_inner.GetValue(ordinal))); }
        public override DateTime GetDateTime(int ordinal) { return _inner.GetDateTime(ordinal); }
        public override object GetValue(int ordinal) { return _inner.GetValue(ordinal); }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override Type GetFieldType(int ordinal) { return _inner.GetFieldType(ordinal); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
        public override int GetValues(object[] values) { return _inner.GetValues(values); }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return _inner.IsClosed; } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override int Depth { get { return _inner.Depth; } }
        public override byte GetByte(int ordinal) { return _inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override decimal GetDecimal(int ordinal) { return _inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return _inner.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return _inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return _inner.GetInt16(ordinal); }
        public override long GetInt64(int ordinal) { return _inner.GetInt64(ordinal); }
        public override System.Collections.IEnumerator GetEnumerator() { return _inner.GetEnumerator(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { _inner.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public class SqlCeParameter : DbParameter
    {
        private SqlDbType _sqlDbType;

        public SqlCeParameter() { }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size = 0)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
            Size = size;
        }

        public SqlDbType SqlDbType
        {
            get { return _sqlDbType; }
            set
            {
                _sqlDbType = value;
                switch (value)
                {
                    case SqlDbType.Int: DbType = DbType.Int32; break;
                    case SqlDbType.Bit: DbType = DbType.Boolean; break;
                    case SqlDbType.DateTime: DbType = DbType.DateTime; break;
                    // This stub binds every type other than Int, Bit and DateTime as a string. SQL
                    // Server Compact maps each SqlDbType to its own DbType, for example Image to
                    // Binary.
                    default: DbType = DbType.String; break;
                }
            }
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }
        public override int Size { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    public class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly System.Collections.Generic.List<SqlCeParameter> _items = new System.Collections.Generic.List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter parameter) { _items.Add(parameter); return parameter; }
        public SqlCeParameter Add(string parameterName, SqlDbType type) { return Add(new SqlCeParameter(parameterName, type)); }
        public SqlCeParameter Add(string parameterName, SqlDbType type, int size) { return Add(new SqlCeParameter(parameterName, type, size)); }

        public SqlCeParameter Add(string parameterName, object value)
        {
            SqlCeParameter p = new SqlCeParameter { ParameterName = parameterName, Value = value };
            // This stub binds only int values as Int32 and everything else as a string, unlike SQL
            // Server Compact, which infers the type from the value, for example DateTime or bool.
            p.DbType = value is int ? DbType.Int32 : DbType.String;
            return Add(p);
        }

        public new SqlCeParameter this[string parameterName] { get { return _items[IndexOf(parameterName)]; } }

        public override int Add(object value) { _items.Add((SqlCeParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) { Add(v); } }
        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains((SqlCeParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((System.Collections.ICollection)_items).CopyTo(array, index); }
        public override int Count { get { return _items.Count; } }
        public override System.Collections.IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf((SqlCeParameter)value); }
        public override int IndexOf(string parameterName) { return _items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { _items.Insert(index, (SqlCeParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { _items.Remove((SqlCeParameter)value); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { _items.RemoveAt(IndexOf(parameterName)); }
        public override object SyncRoot { get { return _items; } }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return _items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (SqlCeParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { _items[IndexOf(parameterName)] = (SqlCeParameter)value; }
    }
}
