/*
 * Wraps one SqlConnection and runs stored procedures or text queries on it, returning a return
 * code, nothing, a filled DataSet or an open reader. Both constructors fix the connection string
 * and create the connection once. Each public method opens that shared connection, builds its
 * command through BuildQueryCommand (or BuildIntCommand when a return code is wanted) and closes
 * the connection in a finally block. The reader overload of RunQuery is the exception: it leaves
 * the connection open for the caller. Calls on one instance must not overlap, because opening an
 * already open SqlConnection throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Portal.Infrastructure.DataAccess
{
    /// <summary>
    /// The false argument makes use of this type a warning rather than an error.
    /// </summary>
    [Obsolete("Please consider using TalvoLio.Data.Ping.PingEntities instead.", false)]
    public class DataBaseAccess
    {
        /// <summary>
        /// Created by the constructors and reused by every call on the instance; being protected,
        /// derived classes can reach it too.
        /// </summary>
        protected SqlConnection Connection; 
        private string connectionString;

        public DataBaseAccess()
        {
            // Reads the connection string named "8ePingDb" from the application configuration; if
            // no entry has that name the indexer yields null and this line throws a
            // NullReferenceException.
            this.connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["8ePingDb"].ConnectionString;
            this.Connection = new SqlConnection(connectionString);
        }

        public DataBaseAccess(string newConnectionString)
        {
            this.connectionString = newConnectionString;
            this.Connection = new SqlConnection(connectionString);
        }

        protected string ConnectionString
        {
            get { return this.connectionString; }
        }

        /// <summary>
        /// Adds an int parameter named "ReturnValue" with ReturnValue direction, so after execution
        /// it holds the integer the procedure passed to RETURN; the rowsAffected overload of
        /// RunProcedure reads it back by that name.
        /// </summary>
        private SqlCommand BuildIntCommand(string storedProcName, IDataParameter[] parameters)
        {
            SqlCommand command = BuildQueryCommand(storedProcName, parameters);
            command.Parameters.Add(new SqlParameter("ReturnValue",SqlDbType.Int, 4, ParameterDirection.ReturnValue,
                false, 0, 0, string.Empty, DataRowVersion.Default, null));
            return command;
        }
        
        private SqlCommand BuildQueryCommand(string storedProcName, IDataParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(storedProcName, this.Connection);
            command.CommandType = CommandType.StoredProcedure;

            // Each element is cast to SqlParameter, so any other IDataParameter throws
            // InvalidCastException; the parameter objects become attached to this command, so the
            // same instances cannot be added to another command in a later call.
            foreach (SqlParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            return command;
        }

        public int RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            // The connection is opened and closed per call, and closed even when the command throws.
            this.Connection.Open();
            try
            {
                var command = BuildIntCommand(storedProcName, parameters);

                rowsAffected = command.ExecuteNonQuery();
                return (int)command.Parameters["ReturnValue"].Value;
            }
            finally
            {
                this.Connection.Close();
            }
        }

        public void RunProcedure(string storedProcName, IDataParameter[] parameters)
         {
             this.Connection.Open();
             try
             {
                 var command = BuildQueryCommand(storedProcName, parameters);
                 command.ExecuteNonQuery();
             }
             finally
             {
                 this.Connection.Close();
             }
         }

        public DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            DataSet dataSet = new DataSet();
            this.Connection.Open();
            try
            {
                SqlDataAdapter sqlDA = new SqlDataAdapter();
                sqlDA.SelectCommand = BuildQueryCommand(storedProcName, parameters);
                // The adapter finds the connection already open and leaves it open, so the finally
                // block is what closes it; a procedure returning several result sets yields tables
                // named tableName, tableName1, tableName2 and so on.
                sqlDA.Fill(dataSet, tableName);
            }
            finally
            {
                this.Connection.Close();
            }

            return dataSet;
        }

         /// <summary>
         /// Runs a stored procedure with a return value parameter and fills its results into the given data set.
         /// </summary>
         public void RunProcedure(string storedProcName, IDataParameter[] parameters, DataSet dataSet, string tableName)
         {
             this.Connection.Open();
             try
             {
                 SqlDataAdapter sqlDA = new SqlDataAdapter();
                 sqlDA.SelectCommand = BuildIntCommand(storedProcName, parameters);
                 // Unlike the overload above, this adds the return value parameter and fills a
                 // DataSet the caller owns, so tables already in it are kept and rows are added to
                 // an existing table of the same name.
                 sqlDA.Fill(dataSet, tableName);
             }
             finally
             {
                 this.Connection.Close();
             }
         }
 
         /// <summary>
         /// The query runs as plain text; the adapter builds its own command on the shared
         /// connection.
         /// </summary>
         public DataSet RunQuery(string query, string tableName)
         {
             DataSet dataSet = new DataSet();
             this.Connection.Open();
             try
             {
                 SqlDataAdapter sqlDA = new SqlDataAdapter(query, this.Connection);
                 sqlDA.Fill(dataSet, tableName);
             }
             finally
             {
                 this.Connection.Close();
             }
 
             return dataSet;
         }

         public SqlDataReader RunQuery(string query)
         {
             // The connection stays open while the reader is in use; the caller must close it,
             // either through the reader or through closeConnection. A failing query closes it here.
             this.Connection.Open();
             try
             {
                 SqlCommand command = new SqlCommand(query, this.Connection);
                 command.CommandType = CommandType.Text;
                 // With CloseConnection, closing the returned reader also closes the shared
                 // connection.
                 return command.ExecuteReader(CommandBehavior.CloseConnection);
             }
             catch
             {
                 this.Connection.Close();
                 throw;
             }
         }

         /// <summary>
         /// Needed after the reader overload of RunQuery only when the reader itself is not closed;
         /// closing an already closed connection does nothing.
         /// </summary>
         public void closeConnection()
         {
             this.Connection.Close();
         }
     }
}
