/*
 * Copies dates between Date values and a MultiDateControl, using the control's checkbox, when it
 * is shown, to stand for an empty date.
 */
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls.SupportClasses
{
    public static class MultiDateControlDateExtensions
    {
        /// <summary>
        /// For an empty date without a checkbox, Value is left unchanged.
        /// </summary>
        public static void ToDateControl(this Date date,MultiDateControl ctrl)
        {
            if (date.IsEmpty)
            {
                if (ctrl.ShowCheckBox)
                {
                    ctrl.Checked = false;
                }                    
            }
            else
            {
                if (ctrl.ShowCheckBox)
                {
                    ctrl.Checked = true;
                }
                
                ctrl.Value = date.DateTime;
            }    
        }

        /// <summary>
        /// The time of day is dropped through Value.Date. Without a checkbox the result is never
        /// Empty.
        /// </summary>
        public static Date FromDateControl(MultiDateControl ctrl)
        {
            if (ctrl.ShowCheckBox)
            {
                return !ctrl.Checked ? Date.Empty : new Date( ctrl.Value.Date );
            }
            return new Date( ctrl.Value.Date );
        }
    }
}
