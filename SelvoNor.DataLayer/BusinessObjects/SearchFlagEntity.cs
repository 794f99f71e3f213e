using System.Windows.Forms;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.DataLayer.BusinessObjects
{
    /// <summary>
    /// A search flag that is either set (<see cref="FlagCheckValue.Checked"/> or <see cref="FlagCheckValue.Unchecked"/>)
    /// or not set (<see cref="CheckState.Indeterminate"/>).
    /// </summary>
    public class SearchFlagEntity : DataEntity
    {
        public SearchFlagEntity(RecordIdentifier id, string text, CheckState value, bool enableThreeState, bool controlsText)
        {
            ID = id;
            Text = text;
            Value = value;
            EnableThreeState = enableThreeState;
            ControlsText = controlsText;
        }

        /// <summary>
        /// Gets or sets the state of the flag.
        /// </summary>
        public CheckState Value { get; set; }

        /// <summary>
        /// Gets whether the flag can also be left not set (a three-state check box).
        /// </summary>
        public bool EnableThreeState { get; private set; }

        /// <summary>
        /// Gets whether an unchecked flag is shown in the selection's text too.
        /// </summary>
        public bool ControlsText { get; private set; }
    }
}
