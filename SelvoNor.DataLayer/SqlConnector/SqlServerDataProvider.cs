using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SelvoNor.DataLayer.GenericConnector.Interfaces;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// Runs queries of the data providers on SQL Server.
    /// </summary>
    public static class SqlServerDataProvider
    {
        /// <summary>
        /// Runs <paramref name="command"/> on the database of <paramref name="entry"/> and makes one
        /// <typeparamref name="T"/> of each row, filled by <paramref name="populate"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException"><paramref name="entry"/> is not logged in.</exception>
        public static List<T> Execute<T>(IConnectionManager entry, SqlCommand command, CommandType commandType, Action<IDataReader, T> populate) where T : new()
        {
            command.CommandType = commandType;
            return SqlServerConnection.Of(entry).Execute(command, populate);
        }
    }
}
