using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.Utilities.DataTypes;

using SelvoNor.Controls.Properties;


namespace SelvoNor.Controls
{
    /// <summary>
    /// ItemSearchFlagSelectionList is used to display lists with multiple values. It keeps track of all the possible selections and 
    /// whether they've been selected. Calls can be made through the property editor on a form, so that it displays a drop-down where
    /// the users can select multiple values (using checkboxes). If more than one values are selected, the control will display the
    /// as a "multiple selected" text.
    /// </summary>
    /// <remarks>Implements the <see cref="SelvoNor.DataLayer.BusinessObjects.DataEntity" />
    /// <seealso cref="SelvoNor.DataLayer.BusinessObjects.DataEntity" /></remarks>
    /// <remarks>Always make these classes of DataEntity type. This is necessary in order for these entities to
    /// be displayed using the Property Editors on any form.</remarks>
    public class ItemSearchFlagSelectionList : DataEntity
    {
        /// <summary>
        /// Copied once into a List so indexing and repeated enumeration always see the same items;
        /// the entity objects themselves are shared with the caller.
        /// </summary>
        private List<SearchFlagEntity> entities;

        /// <summary>
        /// Initialises a new instance of the ItemSearchFlagSelectionList class.
        /// </summary>
        public ItemSearchFlagSelectionList(IEnumerable<SearchFlagEntity> entities)
            : base()
        {
            this.entities = entities.ToList<SearchFlagEntity>();
        }

        /// <summary>
        /// Returns whether any of the entities in the selection have been selected
        /// </summary>
        /// <returns>True if one or more items are selected</returns>
        public bool HasSelection
        {
            get
            {
                for (int i = 0; i < entities.Count; i++)
                {
                    // Only an explicit Checked or Unchecked counts as a selection; any other value
                    // of the flag does not.
                    if (entities[i].Value == FlagCheckValue.Checked || entities[i].Value == FlagCheckValue.Unchecked)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Sets all entities in the selection to selected
        /// </summary>
        public void SelectAll()
        {
            for (int i = 0; i < entities.Count; i++)
            {
                entities[i].Value = FlagCheckValue.Checked;
            }
        }

        /// <summary>
        /// Deselects all entities in the selection
        /// </summary>
        public void SelectNone()
        {
            for (int i = 0; i < entities.Count; i++)
            {
                entities[i].Value = FlagCheckValue.Unchecked;
            }
        }

        /// <summary>
        /// Returns a list of all search flag entities and their states
        /// </summary>
        /// <returns></returns>
        public List<SearchFlagEntity> GetItemStates()
        {
            // Returns a new list holding the same entity objects, so changing their Value changes
            // this selection.
            return entities.ToList<SearchFlagEntity>();
        }

        /// <summary>
        /// Sets an item in the selection to selected
        /// </summary>
        /// <param name="index">The item in the selection to select</param>
        /// <param name="value">True if selected</param>
        public void SetSelection(int index, CheckState value)
        {
            entities[index].Value = value;
        }

        /// <summary>
        /// Returns an IEnumerable collection of all the <see cref="DataEntity" /> entities
        /// </summary>
        /// <value>The entities.</value>
        public IEnumerable<SearchFlagEntity> Entities
        {
            get
            {
                return entities;
            }
        }

        /// <summary>
        /// Sets a specified entity to either selected or not selected
        /// </summary>
        /// <param name="id">The record identifier of the object in the selection</param>
        /// <param name="value">True to set it to selected and false to set it to not selected</param>
        public void SetSelected(RecordIdentifier id, CheckState value)
        {
            int counter = 0;

            foreach (DataEntity entity in entities)
            {
                // Only the first entity with a matching ID is changed; an unknown ID changes
                // nothing.
                if (entity.ID == id)
                {
                    entities[counter].Value = value;
                    break;
                }
                counter++;
            }
        }

        /// <summary>
        /// Gets the item at the specified index
        /// </summary>
        /// <param name="index">The index of the item in the selection</param>
        /// <returns>A <see cref="DataEntity"/> object</returns>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        public SearchFlagEntity Get(int index)
        {
            // A negative or too large index throws IndexOutOfRangeException.
            int counter = 0;

            foreach (SearchFlagEntity entity in entities)
            {
                if (counter == index)
                {
                    return entity;
                }
                counter++;
            }
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// A string values representing the name (text) of the entity being worked with
        /// </summary>
        public override string Text
        {
            get
            {
                int index = 0;
                string retVal = "";

                foreach (DataEntity entity in entities)
                {
                    // A Checked flag shows its text. An Unchecked flag shows only when
                    // ControlsText is set, as "Text [NotSet]". A second shown flag returns
                    // MultipleSelected at once.
                    if (entities[index].Value == FlagCheckValue.Checked)
                    {
                        if (retVal != "")
                        {
                            return Properties.Resources.MultipleSelected;
                        }
                        retVal = entity.Text;
                    }
                    else if (entities[index].Value == FlagCheckValue.Unchecked && entities[index].ControlsText)
                    {
                        if (retVal != "")
                        {
                            return Properties.Resources.MultipleSelected;
                        }
                        retVal = string.Format("{0} [{1}]", entity.Text, Resources.NotSet);
                    }
                    index++;
                }
                return retVal;

            }
        }
    }
}
