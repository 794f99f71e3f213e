using System.Collections.Generic;

using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{
    /// <summary>
    /// A type safe ComboBox that contains data with the <see cref="IDataEntity" /> interface.
    /// </summary>
    /// <seealso cref="IDataEntity" />
    public class DataComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>
        /// Basic constructor for the DataComboBox
        /// </summary>
        public DataComboBox()
            : base()
        {
        }

        /// <summary>
        /// Gets the <see cref="RecordIdentifier"/> of the <see cref="IDataEntity"/> object selected in the combo box
        /// </summary>
        /// <returns>The ID of the object selected in the combo box</returns>
        public RecordIdentifier SelectedID
        {
            // Returns RecordIdentifier.Empty when nothing is selected; a selected item that is not
            // an IDataEntity makes the cast throw.
            get
            {
                if(SelectedIndex < 0)
                {
                    return RecordIdentifier.Empty;
                }
                return ((IDataEntity)SelectedItem).ID;
            }
        }
        
         /// <summary>
         /// Loads IDataEntity objects into the combo box and selected the one with the specified ID
         /// </summary>
         /// <param name="items">The list of items that needs to be loaded into the combo box</param>
         /// <param name="selectedID">The id of the <see cref="IDataEntity"/> that should be selected in the combo box</param>
         /// <param name="erase">The old contents of the combo box will be erased if this is true</param>
        public void LoadData(IEnumerable<IDataEntity> items, RecordIdentifier selectedID, bool erase)
        {
            // With erase false, the new items are added after the existing ones and the current
            // selection can stay.
            if (erase)
            {
                Items.Clear();
            }
            foreach (IDataEntity it in items)
            {
                Items.Add(it);
                // Each match reassigns the selection, so when several items share selectedID the
                // last one wins; with no match nothing new is selected.
                if (it.ID == selectedID)
                {
                    SelectedItem = it;
                }
            }
        }

        /// <summary>
        /// Loads IDataEntity objects into the combo box and selected the one with the specified ID
        /// </summary>
        /// <param name="items">The list of items that needs to be loaded into the combo box</param>
        /// <param name="selectedID">The id of the <see cref="IDataEntity"/> that should be selected in the combo box</param>
        public void LoadData(IEnumerable<IDataEntity> items, RecordIdentifier selectedID)
        {
            LoadData(items, selectedID, true);
        }

        /// <summary>
        /// Loads the data into the combo box using the text of the object preceded by the ID of the object
        /// </summary>
        /// <param name="items">The list of items that needs to be loaded into the combo box</param>
        /// <param name="selectedID">The id of the <see cref="IDataEntity"/> that should be selected in the combo box</param>
        /// <param name="clearBeforePopulating">If true, any items in the control will be removed before loading the new items</param>
        public void LoadDataWithIDAndText(IEnumerable<IDataEntity> items, RecordIdentifier selectedID, bool clearBeforePopulating)
        {
            if(clearBeforePopulating)
            {
                Items.Clear();
            }
            foreach (IDataEntity it in items)
            {
                // Changes the Text of the passed entity itself. The part after the dash comes from
                // the entity's ToString(), so an ID of 42 with ToString() "Bread" gives "42 -
                // Bread".
                if (it.ID.ToString() != string.Empty)
                {
                    it.Text = it.ID.ToString() + " - " + it;
                }
                Items.Add(it);
                if (it.ID == selectedID)
                {
                    // The item just added is the last one, so its index is Count - 1; a later
                    // match replaces an earlier one.
                    SelectedIndex = Items.Count - 1;
                }
            }

        }

        /// <summary>
        /// Loads the data into the combo box using the text of the object preceded by the ID of the object
        /// </summary>
        /// <param name="items">The list of items that needs to be loaded into the combo box</param>
        /// <param name="selectedID">The id of the <see cref="IDataEntity"/> that should be selected in the combo box</param>
        public void PopulateWithIDAndText(List<IDataEntity> items, RecordIdentifier selectedID)
        {
            // Always clears the combo box before loading.
            LoadDataWithIDAndText(items, selectedID, true);
        }
    }
}
