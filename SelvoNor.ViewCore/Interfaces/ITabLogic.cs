using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The required set of methods that must be implemented by the logic side of a tab.
    /// </summary>
    public interface ITabLogic
    {
        /// <summary>
        /// This function is called right before the main saving of secondary tables is called.
        /// </summary>
        /// <param name="entry">Connection to use</param>
        /// <param name="dataEntity">A data entity that has new values.</param>
        /// <param name="primaryRecordID">The ID of the main record.</param>
        void PreSave(IConnectionManager entry, IDataEntity dataEntity, RecordIdentifier primaryRecordID);
        /// <summary>
        /// This function is called right after the secondary tables is saved.
        /// </summary>
        /// <param name="entry">Connection to use</param>
        /// <param name="dataEntity">A data entity that has new values.</param>
        /// <param name="primaryRecordID">The ID of the main record.</param>
        void PostLoad(IConnectionManager entry, IDataEntity dataEntity, RecordIdentifier primaryRecordID);
    }
}
