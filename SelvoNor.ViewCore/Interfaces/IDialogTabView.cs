using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.DataLayer.GenericConnector.ProgressInformation;
using SelvoNor.DataLayer.GenericConnector.Interfaces;


namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// A TabView that allows the caller to specify when the secondary records of a data entity should be saved
    /// </summary>
    public interface IDialogTabView : ITabView
    {
        /// <summary>
        /// <para>This method will be called by the caller to the tabview. The tabview will proceed and save all secondary records
        /// since this method has now been called.</para>
        /// <para>This can be used for example in the case where more than one tabview exists and the buyer only wants 
        /// to save all the data once he/she has pressed the save button on the view that was called. This method would then of course be called
        /// in the event handler to which the save button is connected.</para>
        /// </summary>
        void SaveSecondaryRecords();
    }
}
