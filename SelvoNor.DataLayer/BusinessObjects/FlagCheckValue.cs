using System.Windows.Forms;

namespace SelvoNor.DataLayer.BusinessObjects
{
    /// <summary>
    /// The two set values of a <see cref="SearchFlagEntity"/>; a flag that is not set is <see cref="CheckState.Indeterminate"/>.
    /// </summary>
    public static class FlagCheckValue
    {
        public const CheckState Checked = CheckState.Checked;
        public const CheckState Unchecked = CheckState.Unchecked;
    }
}
