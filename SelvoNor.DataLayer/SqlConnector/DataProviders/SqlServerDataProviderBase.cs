namespace SelvoNor.DataLayer.SqlConnector.DataProviders
{
    /// <summary>
    /// Base class of the data providers that read and write SQL Server through
    /// <see cref="SqlServerDataProvider"/> and <see cref="SqlServerStatement"/>.
    /// </summary>
    public abstract class SqlServerDataProviderBase
    {
        protected SqlServerDataProviderBase()
        {
        }
    }
}
