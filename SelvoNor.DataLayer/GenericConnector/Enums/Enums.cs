namespace SelvoNor.DataLayer.GenericConnector.Enums
{
    /// <summary>
    /// The kind of a connection. The plug-ins and the scheduler name a kind of database (SqlServer, DB2,
    /// MsAccess); the program's login entries name where the database is (ON_PREMISE, CLOUD_SERVICE,
    /// LOCAL). Every value except DB2 and MsAccess logs in to SQL Server.
    /// </summary>
    public enum ConnectionType
    {
        SqlServer,
        DB2,
        MsAccess,
        ON_PREMISE,
        CLOUD_SERVICE,
        LOCAL
    }

    /// <summary>
    /// What a connection is used for.
    /// </summary>
    public enum ConnectionUsageType
    {
        Standard
    }

    /// <summary>
    /// The answer of <see cref="Interfaces.IConnectionManager.Login"/>.
    /// </summary>
    public enum LoginResult
    {
        /// <summary>The connection is open.</summary>
        Success,
        /// <summary>The server could not be reached (not there, not answering in time, or a bad name).</summary>
        ConnectionFailed,
        /// <summary>The server refused the database login.</summary>
        LoginFailed,
        /// <summary>The database does not exist or the login may not open it.</summary>
        DatabaseNotFound,
        /// <summary>The connection type is not one this data layer can open.</summary>
        ConnectionTypeNotSupported
    }

    /// <summary>
    /// Whom a saved setting is for.
    /// </summary>
    public enum SettingsLevel
    {
        /// <summary>The user who is logged in.</summary>
        User
    }
}
