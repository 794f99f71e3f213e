using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.DataLayer.BusinessObjects
{
    /// <summary>
    /// Base class of the data entities: a record identified by <see cref="ID"/> and shown as <see cref="Text"/>.
    /// </summary>
    public class DataEntity : IDataEntity
    {
        public DataEntity()
        {
            ID = RecordIdentifier.Empty;
            Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets the identifier of the record.
        /// </summary>
        public RecordIdentifier ID { get; set; }

        /// <summary>
        /// Gets or sets the text that shows the record, e.g. in lists and drop-downs.
        /// </summary>
        public virtual string Text { get; set; }

        /// <summary>
        /// Gets the text of a list column: column 0 is the ID, column 1 the text, any other column is empty.
        /// </summary>
        public virtual string this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return ID.ToString();
                    case 1:
                        return Text;
                    default:
                        return string.Empty;
                }
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
