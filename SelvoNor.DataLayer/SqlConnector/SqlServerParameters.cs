using System;
using System.Data;
using System.Data.SqlClient;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// Adds parameters to SQL Server commands.
    /// </summary>
    public static class SqlServerParameters
    {
        /// <summary>
        /// Adds the parameter <paramref name="name"/> of type <paramref name="type"/>; a null value is sent as NULL.
        /// </summary>
        public static void MakeParam(SqlCommand command, string name, object value, SqlDbType type)
        {
            command.Parameters.Add(name, type).Value = value ?? DBNull.Value;
        }
    }
}
