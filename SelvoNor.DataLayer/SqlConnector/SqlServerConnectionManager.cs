/*
 * Logs in to SQL Server by test-opening a connection built from the login arguments. On success it
 * hands the connection string, user name and data area to the one SqlServerConnection that later
 * commands, scripts and settings reads use. Login clears the stored connection string first, so
 * after a failed login the manager counts as not logged in: HasPermission answers false and
 * SqlServerConnection.Open throws. The settings provider reaches that same connection through
 * whichever manager is passed to it. An update script runs batch by batch on one connection opened
 * for the whole script.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.Cryptography;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// Logs in to SQL Server through System.Data.SqlClient.
    /// </summary>
    public class SqlServerConnectionManager : IConnectionManager
    {
        /// <summary>
        /// Seconds a login waits for the server before it fails.
        /// </summary>
        private const int ConnectTimeout = 5;

        /// <summary>
        /// One connection object lives as long as the manager, and Login only changes its
        /// properties, so Connection returns the same instance before and after a login.
        /// </summary>
        private readonly SqlServerConnection connection = new SqlServerConnection();
        private readonly SqlServerSettings settings = new SqlServerSettings();

        public SqlServerConnectionManager()
        {
            // No member of this class sets it again, so it stays Empty.
            CurrentStoreID = RecordIdentifier.Empty;
        }

        public ISettingsProvider Settings
        {
            get { return settings; }
        }

        public RecordIdentifier CurrentStoreID { get; private set; }

        public IDatabaseConnection Connection
        {
            get { return connection; }
        }

        public LoginResult Login(string serverName, bool windowsAuthentication, string databaseUser, SecureString databasePassword, string databaseName, string userName, SecureString password, ConnectionType connectionType, ConnectionUsageType usageType, string dataAreaID)
        {
            // Cleared before any check, so a failed or unsupported login leaves no connection
            // string of an earlier login in use.
            connection.ConnectionString = null;

            if (connectionType == ConnectionType.DB2 || connectionType == ConnectionType.MsAccess)
            {
                return LoginResult.ConnectionTypeNotSupported;
            }

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            try
            {
                builder.DataSource = serverName;
                builder.InitialCatalog = databaseName;
                builder.IntegratedSecurity = windowsAuthentication;
                // Without Windows authentication the SecureString password is turned into a plain
                // string, because the builder's Password property takes a string.
                if (!windowsAuthentication)
                {
                    builder.UserID = databaseUser;
                    builder.Password = SecureStringHelper.ToString(databasePassword);
                }
                // An unreachable server fails the login after about five seconds rather than the
                // provider's longer default.
                builder.ConnectTimeout = ConnectTimeout;
                builder.ApplicationName = "SelvoNor";

                // The test connection is opened and closed at once and only proves that the
                // server, login and database accept these values. The same connection string is
                // stored below, so pooling can reuse this connection for the next Open.
                using (SqlConnection sqlConnection = new SqlConnection(builder.ConnectionString))
                {
                    sqlConnection.Open();
                }
            }
            catch (SqlException ex)
            {
                // ex.Number is the SQL Server error number. Any number not listed, such as one
                // raised by a network error, falls to ConnectionFailed.
                switch (ex.Number)
                {
                    case 18456: // login failed
                    case 18452: // untrusted domain login
                    case 18470: // login disabled
                    case 18486: // login locked out
                    case 18487: // password expired
                    case 18488: // password must be changed
                        return LoginResult.LoginFailed;
                    case 4060: // database cannot be opened
                        return LoginResult.DatabaseNotFound;
                    default:
                        return LoginResult.ConnectionFailed;
                }
            }
            catch (Exception)
            {
                // A bad server name, an authentication kind the platform lacks, ...
                return LoginResult.ConnectionFailed;
            }

            // Reached only after the test open succeeded. The connection string is assigned last,
            // so it is non-null only once the user name and data area belong to this login.
            connection.UserName = userName;
            connection.DataAreaID = dataAreaID;
            connection.ConnectionString = builder.ConnectionString;
            return LoginResult.Success;
        }

        public void RunDatabaseUpdateScriptFromResource(Assembly assembly, string resourceName)
        {
            string script;
            // GetManifestResourceStream returns null when the assembly has no resource of that
            // name, hence the ArgumentException.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new ArgumentException("No manifest resource " + resourceName + " in " + assembly.FullName + ".", "resourceName");
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    script = reader.ReadToEnd();
                }
            }

            using (SqlConnection sqlConnection = connection.Open())
            {
                // Splits at lines holding only GO, in any case and with optional spaces, because
                // GO separates client batches and SQL Server does not accept it. For example,
                // "CREATE TABLE A ...", a GO line, then "CREATE VIEW V ..." gives two batches.
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    // Pieces holding only whitespace, such as the text after a trailing GO, are
                    // skipped.
                    if (batch.Trim().Length == 0)
                    {
                        continue;
                    }
                    // Batches run in order, each in its own command on the shared connection. An
                    // exception stops the script, and the batches before it stay applied because
                    // no transaction wraps them.
                    using (SqlCommand command = new SqlCommand(batch, sqlConnection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// A permission is a database role: the user has it when the database login is a member of that
        /// role, or of db_owner. Without a login nobody has any permission.
        /// </summary>
        public bool HasPermission(string permission)
        {
            if (connection.ConnectionString == null)
            {
                return false;
            }
            using (SqlCommand command = new SqlCommand("SELECT CASE WHEN IS_MEMBER(@PERMISSION) = 1 OR IS_MEMBER('db_owner') = 1 THEN 1 ELSE 0 END"))
            {
                SqlServerParameters.MakeParam(command, "@PERMISSION", permission, System.Data.SqlDbType.NVarChar);
                // ExecuteScalar opens its own pooled connection. IS_MEMBER gives NULL for an
                // unknown role, and the CASE turns that into 0, so the result is always an int 1
                // or 0 and the cast holds.
                return (int)connection.ExecuteScalar(command) == 1;
            }
        }
    }
}
