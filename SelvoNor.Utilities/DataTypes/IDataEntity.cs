namespace SelvoNor.Utilities.DataTypes
{
    /// <summary>
    /// A data entity that has an identifier, a display text and column texts.
    /// </summary>
    public interface IDataEntity
    {
        RecordIdentifier ID { get; }

        string Text { get; set; }

        /// <summary>
        /// The text of the column with the given index.
        /// </summary>
        string this[int index] { get; }
    }
}
