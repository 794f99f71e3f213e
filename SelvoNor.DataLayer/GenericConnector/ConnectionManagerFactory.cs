using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.DataLayer.SqlConnector;

namespace SelvoNor.DataLayer.GenericConnector
{
    /// <summary>
    /// Creates the connection manager that logs in to the database.
    /// </summary>
    public static class ConnectionManagerFactory
    {
        /// <summary>
        /// Gets the type name of the default connection manager, as stored with a login entry.
        /// </summary>
        public static string ConnectionManager
        {
            get { return typeof(SqlServerConnectionManager).FullName; }
        }

        /// <summary>
        /// Creates a connection manager that is not logged in yet.
        /// </summary>
        public static IConnectionManager CreateConnectionManager()
        {
            return new SqlServerConnectionManager();
        }
    }
}
