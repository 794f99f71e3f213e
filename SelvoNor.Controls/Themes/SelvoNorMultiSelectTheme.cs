using SelvoNor.Controls.Rows;

namespace SelvoNor.Controls.Themes
{
    /// <summary>
    /// Extension to <see cref="SelvoNorTheme"/> that provides a MultiSelect experience for a <see cref="ListView"/>. 
    /// </summary>
    /// <seealso cref="SelvoNorTheme"/>
    public class SelvoNorMultiSelectTheme : SelvoNorTheme
    {
        /// <summary>
        /// Creates a new instance of SelvoNorMultiSelectTheme
        /// </summary>
        public SelvoNorMultiSelectTheme()
            : base()
        {
        }

        /// <summary>
        /// Default is <see cref="ListView.SelectionModelEnum.FullRowMultiSelection"/>
        /// This value will be used in the Views method <see cref="ListView.GetDefaultSelectionModel"/> <br/>
        /// If 'Default' is not explicitly set for the <see cref="ListView"/> this theme will be applied.
        /// </summary>
        public override ListView.SelectionModelEnum SelectionModel
        {
            get
            {
                // Always returns FullRowMultiSelection and has no setter, so a ListView using this
                // theme without an explicit SelectionModel selects whole rows, several at a time.
                // To get a different default, override this property in another theme rather than
                // changing this one.
                return ListView.SelectionModelEnum.FullRowMultiSelection;
            }
        }
    }
}
