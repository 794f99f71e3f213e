using System;
using System.Collections.Generic;

using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{
    /// <summary>
    /// DataEntitySelectionList is used to display lists with multiple values. It keeps track of all the possible selections and 
    /// whether they've been selected. Calls can be made through the property editor on a form, so that it displays a drop-down where
    /// the users can select all the possible selection values and it will display the selected item as "multiple selected" if more than one values are selected.
    /// </summary>
    /// <remarks>Implements the <see cref="SelvoNor.DataLayer.BusinessObjects.DataEntity" />
    /// <seealso cref="SelvoNor.DataLayer.BusinessObjects.DataEntity" /></remarks>
    public class DataEntitySelectionList : DataEntity
    {

        /// <summary>
        /// entities is enumerated again by every method, so it must return the same items in the
        /// same order each time to stay aligned with selected.
        /// </summary>
        private IEnumerable<DataEntity> entities;
        /// <summary>
        /// One flag per entity, in the order of entities.
        /// </summary>
        private List<bool> selected;

        /// <summary>
        /// Initialises a new instance of the DataEntitySelectionList class
        /// </summary>
        /// <param name="entities">Possible values to be selected</param>
        public DataEntitySelectionList(IEnumerable<DataEntity> entities)
            : base()
        {
            // Every entity starts unselected; the number of flags is fixed here.
            selected = new List<bool>();

            this.entities = entities;
            foreach (DataEntity entity in entities)
            {
                selected.Add(false);
            }
        }

        /// <summary>
        /// Returns whether any of the values in the selection have been selected
        /// </summary>
        /// <returns>True if one or more options are selected</returns>
        public bool HasSelection
        {
            get
            {
                // An empty list has no selection.
                for (int i = 0; i < selected.Count; i++)
                {
                    if (selected[i])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Selects a number of items by using the entities containing an ID to identify the entities to select
        /// </summary>
        /// <param name="keys">A collection of data entities that have the ID's of the ones to select</param>
        public void SelectSome(IEnumerable<DataEntity> keys)
        {
            int index = 0;
            foreach (DataEntity entity in entities)
            {
                foreach (DataEntity key in keys)
                {
                    // Compares each entity ID only with the PrimaryID part of the key's ID.
                    // Matches are added to the current selection; entities that don't match are
                    // never cleared.
                    if (entity.ID == key.ID.PrimaryID)
                    {
                        selected[index] = true;
                        break;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Selects a number of items by using the ID's to identify the entities to select
        /// </summary>
        /// <param name="keys">An array of ID's to find and select</param>
        public void SelectSome(RecordIdentifier[] keys)
        {
            int index = 0;
            foreach (DataEntity entity in entities)
            {
                // The break stops at the first matching key, so duplicate keys have no extra
                // effect.
                for (int k = 0; k < keys.Length; k++)
                {
                    if (entity.ID == keys[k])
                    {
                        selected[index] = true;
                        break;
                    }
                }
                index++;
            }            
        }

        /// <summary>
        /// Selects a number of items by using an array of string that identifies the entities to select
        /// </summary>
        /// <param name="keys">A list of string identifiers matching <see cref="RecordIdentifier" /> ID's</param>
        /// <remarks>None of the IDs in the list must be an empty string</remarks>
        public void SelectSome(string[] keys)
        {
            int index = 0;
            foreach (DataEntity entity in entities)
            {
                for (int k = 0; k < keys.Length; k++)
                {
                    // Each RecordIdentifier is compared directly with a string key.
                    if (entity.ID == keys[k])
                    {
                        selected[index] = true;
                        break;
                    }
                }
                index++;
            }   
        }

        /// <summary>
        /// Selects all items in the selection
        /// </summary>
        public void SelectAll()
        {
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i] = true;
            }
        }

        /// <summary>
        /// Sets all selections to false
        /// </summary>
        public void SelectNone()
        {
            for (int i = 0; i < selected.Count; i++)
            {
                selected[i] = false;
            }
        }

        /// <summary>
        /// Returns a list of the selected items
        /// </summary>
        /// <returns>A List of data entities showing the selected items in the selection.</returns>
        public List<DataEntity> GetSelectedItems()
        {
            int index = 0;
            List<DataEntity> retVal = new List<DataEntity>();
            foreach (DataEntity entity in entities)
            {
                if (selected[index])
                {
                    retVal.Add(entity);
                }
                index++;
            }
            return retVal;
        }

        /// <summary>
        /// The List containing all the Selections pertaining to this current selection lists
        /// </summary>
        /// <value>A list of items indicating whether that selection has been selected or not</value>
        public List<bool> Selections
        {
            get
            {
                // Returns the live list, not a copy, so changes made through it change this
                // selection.
                return selected;
            }
        }

        /// <summary>
        /// Returns whether the item in the selection with the spcified index is selected
        /// </summary>
        /// <param name="index">The index to select</param>
        /// <returns>True if the item is selected</returns>
        public bool IsSelected(int index)
        {
            // An index outside the list makes List<bool> throw ArgumentOutOfRangeException.
            return selected[index];
        }

        /// <summary>
        /// Sets an item in the selection to selected
        /// </summary>
        /// <param name="index">The item in the selection to select</param>
        /// <param name="value">True if selected</param>
        public void SetSelection(int index, bool value)
        {
            selected[index] = value;
        }

        /// <summary>
        /// Returns an IEnumerable collection of all the <see cref="DataEntity" /> entities
        /// </summary>
        /// <value>The entities.</value>
        public IEnumerable<DataEntity> Entities
        {
            get
            {
                return entities;
            }
        }

        /// <summary>
        /// Sets a specified item in the selection to either selected or not selected
        /// </summary>
        /// <param name="id">The record identifier of the object in the selection</param>
        /// <param name="value">True to set it to selected and false to set it to not selected</param>
        public void SetSelected(RecordIdentifier id, bool value)
        {
            // Only the first entity with a matching ID is changed; an unknown ID changes nothing.
            int counter = 0;

            foreach (DataEntity entity in entities)
            {
                if (entity.ID == id)
                {
                    selected[counter] = value;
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
        public DataEntity Get(int index)
        {
            // Walks the enumeration, so the cost grows with the index; a negative or too large
            // index throws IndexOutOfRangeException.
            int counter = 0;

            foreach(DataEntity entity in entities)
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
        /// Gets the string value for the current selection. This will be shown in drop-down controls using this this type as their selection.
        /// </summary>
        public override string Text
        {
            get
            {
                // No selection gives an empty string, one gives that entity's text, and a second
                // selected entity returns the MultipleSelected resource at once.
                int index = 0;
                string retVal = "";

                foreach (DataEntity entity in entities)
                {
                    if (selected[index])
                    {
                        if (retVal != "")
                        {
                            return Properties.Resources.MultipleSelected;
                        }
                        retVal = entity.Text;
                    }
                    index++;
                }
                return retVal;

            }
        }
    }
}
