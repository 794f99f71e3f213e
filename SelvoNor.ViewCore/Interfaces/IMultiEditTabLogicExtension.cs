/*
 * Adds to ITabLogic a pair of multi-edit save hooks that take the same connection, data entity and
 * primary record ID as PreSave.
 */
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;


namespace SelvoNor.ViewCore.Interfaces
{
    public interface IMultiEditTabLogicExtension : ITabLogic
    {
        void MultiEditPreSave(IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID);
        /// <summary>
        /// Takes the same three arguments as MultiEditPreSave, so both hooks see one record.
        /// </summary>
        void MultiEditPostSave(IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID);
    }
}
