// Stand-in for System.Data.SqlClient: no SQL Server can be had here, so these are the members the
// back end calls, handed on to SQLite (Microsoft.Data.Sqlite). A stored procedure is the SQL text
// kept in the database table Procedures (Name, Body).
using System.Collections;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection : SqliteConnection
    {
        public SqlConnection(string connectionString) : base(connectionString) { }
    }

    public class SqlParameter : SqliteParameter
    {
        /// <summary>
        /// dbType is ignored in this stub, whereas the real SqlParameter sets its SqlDbType from
        /// it.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType) => ParameterName = parameterName;

        public SqlParameter(string parameterName, SqlDbType dbType, int size) : this(parameterName, dbType) => Size = size;

        /// <summary>
        /// isNullable, precision, scale, sourceColumn and sourceVersion are dropped here, while the
        /// real constructor stores each of them.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType, int size, ParameterDirection direction, bool isNullable,
            byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value) : this(parameterName, dbType, size)
        {
            Direction = direction;
            Value = value;
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    }

    public class SqlException : DbException
    {
        /// <summary>
        /// Public here, while the real SqlException has no public constructor.
        /// </summary>
        public SqlException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class SqlCommand : SqliteCommand
    {
        private string procedureName;

        public SqlCommand(string commandText, SqlConnection connection) : base(commandText, connection) { }

        /// <summary>StoredProcedure runs the body stored under CommandText in the Procedures table.</summary>
        public new CommandType CommandType { get; set; } = CommandType.Text;

        public new SqlDataReader ExecuteReader() => (SqlDataReader)ExecuteDbDataReader(CommandBehavior.Default);

        public new SqlDataReader ExecuteReader(CommandBehavior behavior) => (SqlDataReader)ExecuteDbDataReader(behavior);

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Run(() => new SqlDataReader(base.ExecuteDbDataReader(behavior)));

        public override int ExecuteNonQuery() => Run(() => base.ExecuteNonQuery());

        private T Run<T>(Func<T> execute)
        {
            try
            {
                if (CommandType == CommandType.StoredProcedure)
                    LoadProcedure();
                return execute();
            }
            catch (SqliteException ex)
            {
                throw new SqlException(ex.Message, ex);
            }
        }

        private void LoadProcedure()
        {
            procedureName ??= CommandText;
            using (var find = new SqliteCommand("SELECT Body FROM Procedures WHERE Name = $name", Connection))
            {
                find.Parameters.AddWithValue("$name", procedureName);
                CommandText = find.ExecuteScalar() as string
                    ?? throw new SqlException($"Could not find stored procedure '{procedureName}'.");
            }
            foreach (SqliteParameter parameter in Parameters)
            {
                // SQL Server leaves a parameter without a value out, so the procedure's default (NULL) applies.
                parameter.Value ??= DBNull.Value;
                // A return-value parameter always reads 0 in this stub, whereas SQL Server sets it
                // to the procedure's return code.
                if (parameter.Direction == ParameterDirection.ReturnValue)
                    parameter.Value = 0;
            }
            foreach (Match name in Regex.Matches(CommandText, @"@\w+"))
            {
                if (!Parameters.Contains(name.Value))
                    Parameters.Add(new SqliteParameter(name.Value, DBNull.Value));
            }
        }
    }

    public class SqlDataAdapter : DbDataAdapter
    {
        public SqlDataAdapter() { }

        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) =>
            SelectCommand = new SqlCommand(selectCommandText, selectConnection);

        public new SqlCommand SelectCommand
        {
            get => (SqlCommand)base.SelectCommand;
            set => base.SelectCommand = value;
        }
    }

    public class SqlDataReader : DbDataReader
    {
        // SQLite types each value on its own; a column's type follows its declared type, as in SQL Server.
        private static readonly (string Affinity, Type Type)[] DeclaredTypes =
        {
            ("INT", typeof(long)), ("CHAR", typeof(string)), ("TEXT", typeof(string)), ("REAL", typeof(double)),
            ("FLOA", typeof(double)), ("DOUB", typeof(double)), ("NUMERIC", typeof(decimal)), ("DEC", typeof(decimal)),
        };

        private readonly DbDataReader reader;

        public SqlDataReader(DbDataReader reader) => this.reader = reader;

        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int RecordsAffected => reader.RecordsAffected;
        public override object this[int ordinal] => reader[ordinal];
        public override object this[string name] => reader[name];
        public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => reader.GetEnumerator();
        /// <summary>
        /// An INT column reports Int64 here, where the real SqlDataReader reports Int32 for an int
        /// column.
        /// </summary>
        public override Type GetFieldType(int ordinal) =>
            DeclaredTypes.FirstOrDefault(d => reader.GetDataTypeName(ordinal).ToUpperInvariant().Contains(d.Affinity)).Type ?? reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => reader.GetName(ordinal);
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override string GetString(int ordinal) => reader.GetString(ordinal);
        public override object GetValue(int ordinal) => reader.GetValue(ordinal);
        public override int GetValues(object[] values) => reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
        public override bool NextResult() => reader.NextResult();
        public override bool Read() => reader.Read();
        public override void Close() => reader.Close();
    }
}
