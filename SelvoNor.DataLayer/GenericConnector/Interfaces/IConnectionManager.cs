using System.Reflection;
using System.Security;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.DataLayer.GenericConnector.Interfaces
{
    /// <summary>
    /// The data model handed to every plug-in and data provider: logs in to the database and gives access to it.
    /// </summary>
    public interface IConnectionManager
    {
        /// <summary>
        /// Gets the stored settings of the user who is logged in.
        /// </summary>
        ISettingsProvider Settings { get; }

        /// <summary>
        /// Gets the store the program works for; <see cref="RecordIdentifier.Empty"/> (type Null) while none is known.
        /// </summary>
        RecordIdentifier CurrentStoreID { get; }

        /// <summary>
        /// Gets the database connection.
        /// </summary>
        IDatabaseConnection Connection { get; }

        /// <summary>
        /// Opens the database connection.
        /// </summary>
        /// <param name="serverName">The database server.</param>
        /// <param name="windowsAuthentication">True to log in to the database as the Windows user; false to use
        /// <paramref name="databaseUser"/> and <paramref name="databasePassword"/>.</param>
        /// <param name="databaseUser">The database login when <paramref name="windowsAuthentication"/> is false.</param>
        /// <param name="databasePassword">The password of <paramref name="databaseUser"/>.</param>
        /// <param name="databaseName">The database.</param>
        /// <param name="userName">The user of the program, whose settings are read and written.</param>
        /// <param name="password">The password of <paramref name="userName"/>.</param>
        /// <param name="connectionType">The kind of connection.</param>
        /// <param name="usageType">What the connection is used for.</param>
        /// <param name="dataAreaID">The data area the user works in.</param>
        /// <returns><see cref="LoginResult.Success"/>, or why the connection could not be opened.</returns>
        LoginResult Login(string serverName, bool windowsAuthentication, string databaseUser, SecureString databasePassword, string databaseName, string userName, SecureString password, ConnectionType connectionType, ConnectionUsageType usageType, string dataAreaID);

        /// <summary>
        /// Runs the SQL script held in the manifest resource <paramref name="resourceName"/> of
        /// <paramref name="assembly"/>; lines holding only GO separate its batches.
        /// </summary>
        void RunDatabaseUpdateScriptFromResource(Assembly assembly, string resourceName);

        /// <summary>
        /// Gets whether the user who is logged in has the permission.
        /// </summary>
        bool HasPermission(string permission);
    }
}
