using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Version 2:
    /// A lazy loading mechanism for the tab views on data entity views.
    /// 
    /// The datamodel has asked a view to be created. The view has been created and initialized
    /// with the init function and the context information was parsed to be used to collect all 
    /// available information.
    /// 
    /// Functions like LoadRequiredData etc SaveData will no longer be called so these must be implemented by the data entity.
    /// 
    /// The DataUpdated are called when data is saved, for tabs with tables the updated is called after the MainComplete 
    /// function is finished for other tabs after the main.
    /// 
    /// The function DataChanged still exists without changes.
    /// 
    /// 
    /// </summary>
    public interface ITabViewV2 : ITabView
    {
        //After save, when tabs that need to update there data is doing so.
        void DataUpdated(RecordIdentifier context, object internalContext);

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="internalContext">The internal context.</param>
        void InitializeView(RecordIdentifier context, object internalContext);
    }
}
