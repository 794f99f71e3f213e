using System;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.ViewCore.Controls;
using SelvoNor.DataLayer.GenericConnector.ProgressInformation;
using SelvoNor.DataLayer.GenericConnector.Interfaces; 


namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// A tab view with required fields
    /// </summary>
    public interface IDialogTabViewWithRequiredFields : IDialogTabView
    {
        /// <summary>
        /// This event is used by the validator to get notified when required fields need to be revalidated.
        /// </summary>
        event EventHandler RequiredInputValidate;

        /// <summary>
        /// This call is mostly used for setting flags about when the activity called RequiredInputValidate is done, so that the 
        /// state machine will know about when it can send the event.
        /// 
        /// The call can also be used to display dependent error messages when some of the fields may be valid but not others. This is of
        /// course also possible using the MainLoadComplete event since that event will trigger regardless of the content.
        /// </summary>
        /// <param name="args">Represents the TabInputControlArguments object that has been used to set up the controls in the tabview.
        /// The fieldsAreValid can be used to set the result of the validation process to a form result that will be communicated correctly
        /// to the state machine.
        /// It is also possible to send a message if needed.
        /// </param>
        void RequiredFieldsAreValid(FieldValidationArguments args);
    }
}
