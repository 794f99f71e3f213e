using System.Collections.Generic;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.ViewCore.Enums;
using SelvoNor.DataLayer.GenericConnector.ProgressInformation;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The set of methods that a TabView must provide to the main DataEntityView object that holds the 
    /// TabView objects.
    /// </summary>
    public interface ITabView
    {
        /// <summary>
        /// Causes the tab view to load its data. This method will be called differently based on the state in the state machine
        /// this means that the flags isRevert can be useful in certain cases.
        /// </summary>
        /// <param name="isRevert">Is this a revert go back to the last saved setting (true) or is it a normal load (false).</param>
        /// <param name="context">ID of the record to load. In the context of making a new object the ID will be empty.</param>
        void LoadData(bool isRevert, RecordIdentifier context, object internalContext);

        /// <summary>
        /// This method needs to return true if the tab has modified the data it received when it loaded.
        /// This will be used to decide if a save is needed when the main data view is being saved.
        /// </summary>
        /// <returns>true if the data as been modified, false otherwise.</returns>
        bool DataIsModified();
        
        /// <summary>
        /// This method will be called when it is time to save the data to the database. If the task is impossible due
        /// to an error in the form then return false otherwise return true;
        /// </summary>
        /// <returns>true of the data is saved successfully, false if the data has an error and a message has been shown. If the save succeed
        /// or is interupted to often in the background return true to avoid having the user try to resave the data.</returns>
        bool SaveData();

        /// <summary>
        /// This method is used as an essential part of the audit log functionality, since the GetAuditDescriptors
        /// method needs to be aware of the different tabs and ask them for anything they might possibly want to
        /// report to the Audit log.
        /// 
        /// The SaveData method returns true if the data was saved, but this does not mean any changes were made.
        /// If a tab wants to log a certain piece of data to the audit log, this method is the place where they 
        /// will do it.
        /// </summary>
        /// <param name="contexts">A list of contexts the tab has noticed through the course of the session. This
        /// could be as simple as the file name of the original record or something more complex that could eventually
        /// be utilized by some report of some sort.
        /// 
        /// It is possible that the data given has a ckeckbox a drop box or a text box and a checkbox. Give the data as follows:
        /// For text fields add its text value.
        /// For checkboxes add "ON" or "OFF" to simulate its value.
        /// For a list add the selected value to the text and the value of selectedvalue to the comment.
        /// For a combined control add the textbox value to teh Data field and the value of the selectedvalue to the comment.
        /// </param>
        void GetAuditDescriptors(List<AuditDescriptor> contexts);

        /// <summary>
        /// This method is called when another tab on the same view makes a change so that the tab needs
        /// to update itself accordingly.
        /// 
        /// Try to do a minimum amount of reloading here to keep the tab as responsive as possible.
        /// </summary>
        /// <param name="changeHint">The type of change that occurred</param>
        /// <param name="objectName">
        /// In the case when the changeHint is DataEntityChangeType.Other objectName specifies the type of
        /// change.
        /// Leave blank if the message is a standard message.
        /// </param>
        /// <param name="changeIdentifier"></param>
        void OnDataChanged(DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param);

        /// <summary>
        /// Called by the DataEntityView when it is time for the tabs to close.
        /// 
        /// This is when secondary database connections should be closed and any long lasting resources
        /// released. Its is also a place to do unfinished cleanup work from SaveData().
        /// </summary>
        void OnClose();

        /// <summary>
        /// This method is called when the UI should be saved for current settings of the view.
        /// This will occur just before the view is closed, both on a save and a revert.
        /// </summary>
        void SaveUserInterface();
    }
}
