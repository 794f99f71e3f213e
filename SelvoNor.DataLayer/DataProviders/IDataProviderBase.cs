namespace SelvoNor.DataLayer.DataProviders
{
    /// <summary>
    /// Marks a data provider of the entity type <typeparamref name="T"/>; providers are looked up by
    /// interface and entity type in the <see cref="DataProviderFactory"/>.
    /// </summary>
    public interface IDataProviderBase<T>
    {
    }
}
