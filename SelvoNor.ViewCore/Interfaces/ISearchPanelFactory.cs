using SelvoNor.DataLayer.BusinessObjects.CustomerOrders;
using SelvoNor.DataLayer.BusinessObjects.StoreItems;
using SelvoNor.Utilities.DataTypes;
using System.Collections.Generic;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.DataEntityViews;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The required set of methods that must be called on the view side of the SearchBarPanel 
    /// to create a view side searchbar.
    /// </summary>
    public interface ISearchPanelFactory
    {
        /// <summary>
        /// Get the SearchPanel to attach to the searchbar.
        /// </summary>
        /// <returns>a SearchPanel object. This SearchPanel is connected to this instance to receive all the 
        /// events from this SearchPanel instance</returns>
        SearchPanelBase GetPanel();

        /// <summary>
        /// The framework is about to close the search bar. Perform any clean up work
        /// </summary>
        void Close();

        /// <summary>
        /// The search context name is a plain string, so it stays free of the typed search classes.
        /// </summary>
        string SearchContextName { get; }

        /// <summary>
        /// maxDisplay is passed as an int; a handler should add no more than that many items to the
        /// list it is given.
        /// </summary>
        void SearchAllHandler(string text, List<SearchListViewItem> items, int maxDisplay);

        /// <summary>
        /// A mouse click has occured on a search item, handle the event appropriately
        /// </summary>
        /// <param name="item">The item that has be clicked</param>
        void DoubleClickedItem(SearchListViewItem item);

        /// <summary>
        /// Takes the same arguments as ITabView.OnDataChanged, so the panel can refresh the same
        /// way a tab does.
        /// </summary>
        void ReceiveChangeInformation(DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param);

        /// <summary>
        /// The view must tell what operations it can perform on an item. By default all operations are shown. It is 
        /// possible to take away current options.
        /// </summary>
        /// <param name="item">The item to check upon</param>
        /// <param name="canEdit">is this allowed on the item (true) or not (false)</param>
        /// <param name="canDelete">is this allowed on the item (true) or not (false)</param>
        /// <param name="canRun">is this allowed on the item (true) or not (false)</param>
        void GetItemAllowedOperations(SearchListViewItem item, ref bool canEdit, ref bool canDelete, ref bool canRun);

        /// <summary>
        /// Add takes no item because it creates a new one; Delete and Edit act on the item given.
        /// </summary>
        void Add();
        void Delete(SearchListViewItem item);
        void Edit(SearchListViewItem item);
        /// <summary>
        /// ItemCount is get-only and reports the panel's own count.
        /// </summary>
        int ItemCount {get;}
    }
}
