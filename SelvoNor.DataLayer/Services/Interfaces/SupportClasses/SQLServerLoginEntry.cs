using System;
using System.Security;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Services.Interfaces.SupportClasses
{
    /// <summary>
    /// A database server the program can log in to, as kept in the program's settings.
    /// </summary>
    public class SQLServerLoginEntry
    {
        public SQLServerLoginEntry(Guid id, string serverName, bool windowsAuthentication, string login, SecureString password, string databaseName, string description)
        {
            ID = id;
            ServerName = serverName;
            WindowsAuthentication = windowsAuthentication;
            Login = login;
            Password = password;
            DatabaseName = databaseName;
            Description = description;

            StoreID = 0;
            ConnectionType = ConnectionType.ON_PREMISE;
            ConnectionManagerType = string.Empty;
            DataAreaID = string.Empty;
        }

        public Guid ID { get; private set; }

        public string ServerName { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Gets whether the database login is the Windows user; otherwise it is <see cref="Login"/> and <see cref="Password"/>.
        /// </summary>
        public bool WindowsAuthentication { get; private set; }

        public string Login { get; private set; }

        public SecureString Password { get; private set; }

        public string DatabaseName { get; private set; }

        /// <summary>
        /// Gets or sets the store the program works for; 0 when none is chosen.
        /// </summary>
        public RecordIdentifier StoreID { get; set; }

        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the type name of the connection manager that logs in to this server.
        /// </summary>
        public string ConnectionManagerType { get; set; }

        public string DataAreaID { get; set; }
    }
}
