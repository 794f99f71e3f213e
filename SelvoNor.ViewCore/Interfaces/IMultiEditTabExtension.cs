using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The required methods that must be supported by a tab extension to be able to handle a multi edit.
    /// </summary>
    public interface IMultiEditTabExtension
    {
        /// <summary>
        /// Takes the hashes of the changed controls, so the extension can limit its work to the
        /// fields that were actually edited.
        /// </summary>
        void MultiEditCollectData(IDataEntity dataEntity, HashSet<int> changedControlHashes, object param);
        bool MultiEditValidateSaveUnknownControls();
        /// <summary>
        /// Receives a threaded connection and the primary record ID, so secondary records can be
        /// written against the saved main record.
        /// </summary>
        void MultiEditSaveSecondaryRecords(IConnectionManager threadedConnection, IDataEntity dataEntity, RecordIdentifier primaryRecordID);
        /// <summary>
        /// Has no parameters, so it can only act on state the extension kept from the earlier
        /// MultiEdit calls.
        /// </summary>
        void MultiEditSaveSecondaryRecordsFinalizer();
        void MultiEditRevertUnknownControl(Control control, bool isRevertField, ref bool handled);
    }
}
