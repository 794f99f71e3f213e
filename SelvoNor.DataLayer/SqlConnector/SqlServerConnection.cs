using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SelvoNor.DataLayer.GenericConnector.Interfaces;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// The SQL Server connection of a <see cref="SqlServerConnectionManager"/>. It keeps the connection
    /// string of the last successful login and opens a pooled connection for each command.
    /// </summary>
    internal class SqlServerConnection : IDatabaseConnection
    {
        /// <summary>
        /// Null until a login succeeds.
        /// </summary>
        internal string ConnectionString { get; set; }

        /// <summary>
        /// The user of the program who logged in.
        /// </summary>
        internal string UserName { get; set; }

        /// <summary>
        /// The data area the user works in.
        /// </summary>
        internal string DataAreaID { get; set; }

        /// <summary>
        /// Gets the SQL Server connection of <paramref name="entry"/>.
        /// </summary>
        internal static SqlServerConnection Of(IConnectionManager entry)
        {
            SqlServerConnection connection = entry == null ? null : entry.Connection as SqlServerConnection;
            if (connection == null)
            {
                throw new InvalidOperationException("The connection manager has no SQL Server connection.");
            }
            return connection;
        }

        /// <summary>
        /// Opens a connection to the database of the last successful login.
        /// </summary>
        internal SqlConnection Open()
        {
            if (ConnectionString == null)
            {
                throw new InvalidOperationException("Not logged in to a database.");
            }
            SqlConnection connection = new SqlConnection(ConnectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        public void ExecuteStatement(SqlServerStatement statement)
        {
            using (SqlCommand command = statement.CreateCommand())
            {
                ExecuteNonQuery(command);
            }
        }

        internal int ExecuteNonQuery(SqlCommand command)
        {
            return Run(command, c => c.ExecuteNonQuery());
        }

        internal object ExecuteScalar(SqlCommand command)
        {
            return Run(command, c => c.ExecuteScalar());
        }

        internal List<T> Execute<T>(SqlCommand command, Action<IDataReader, T> populate) where T : new()
        {
            return Run(command, c =>
            {
                List<T> result = new List<T>();
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T item = new T();
                        populate(reader, item);
                        result.Add(item);
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// Runs <paramref name="command"/> on a connection opened for it alone.
        /// </summary>
        private TResult Run<TResult>(SqlCommand command, Func<SqlCommand, TResult> run)
        {
            using (SqlConnection connection = Open())
            {
                command.Connection = connection;
                try
                {
                    return run(command);
                }
                finally
                {
                    command.Connection = null;
                }
            }
        }
    }
}
