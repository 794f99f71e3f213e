using SelvoNor.ViewCore.BaseForms;
using SelvoNor.ViewCore.Controls;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// An interface that must be implemented to be able to float a ViewBase object.
    /// </summary>
    public interface IFloatingView
    {
        /// <summary>
        /// Called by the floating control to close the view it is floating.
        /// </summary>
        void Close();

        /// <summary>
        /// Called by the floating control to unfloat the view it is floating.
        /// </summary>
        void Unfloat();

        /// <summary>
        /// Gets the view to floating.
        /// </summary>
        /// <value>
        /// The view.
        /// </value>
        ViewBase View { get; set; }

        /// <summary>
        /// The floating view must not automatically do a save of the content when an unfloat or close occurs
        /// as this should be handled by setting this method. If is necessary to turn off the auto save turn
        /// this on in the contructor of the view.
        /// </summary>
        void TurnSaveOff();

        /// <summary>
        /// Shows this floating form.
        /// </summary>
        void Show();
    }
}
