using SelvoNor.DataLayer.SqlConnector;

namespace SelvoNor.DataLayer.GenericConnector.Interfaces
{
    /// <summary>
    /// The database connection of an <see cref="IConnectionManager"/>.
    /// </summary>
    public interface IDatabaseConnection
    {
        /// <summary>
        /// Runs the statement.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The connection manager is not logged in.</exception>
        void ExecuteStatement(SqlServerStatement statement);
    }
}
