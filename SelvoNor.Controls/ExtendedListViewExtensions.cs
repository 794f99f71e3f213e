using System.Collections.Generic;
using System.Windows.Forms;

using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Object extensions and functions useful when working with the ExtendedListView control.
    /// </summary>
    public static class ExtendedListViewExtensions
    {
        /// <summary>
        /// Gets the selected entity id numbers
        /// </summary>
        /// <param name="listView">The control to use to find the entities</param>
        /// <returns>A List of identifiers for the selected entities</returns>
        public static List<RecordIdentifier> GetSelectedIDs(this ExtendedListView listView)
        {
            // Every selected item's Tag must hold a RecordIdentifier, or the cast throws; no
            // selection gives an empty list.
            List<RecordIdentifier> selectedItems = new List<RecordIdentifier>();
            foreach (ListViewItem lvSelectedItem in listView.SelectedItems)
            {
                selectedItems.Add((RecordIdentifier)lvSelectedItem.Tag);
            }
            return selectedItems;
        }

        /// <summary>
        /// Gets the selected data entities.
        /// </summary>
        /// <param name="listView">The control to use to find the entities</param>
        /// <returns>A List of every selected entity</returns>
        public static List<IDataEntity> GetSelectedDataEntities(this ExtendedListView listView)
        {
            // Every selected item's Tag must hold an IDataEntity; the list follows the order of
            // SelectedItems.
            List<IDataEntity> selectedItems = new List<IDataEntity>();
            foreach (ListViewItem lvSelectedItem in listView.SelectedItems)
            {
                selectedItems.Add((IDataEntity)lvSelectedItem.Tag);
            }
            return selectedItems;
        }
    }
}
