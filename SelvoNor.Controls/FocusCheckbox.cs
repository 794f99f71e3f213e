/*
 * Checkbox that calls the base OnMouseEnter and OnMouseLeave when it gains or loses focus, so
 * keyboard focus triggers the same hover handling as the pointer.
 */
using System;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class FocusCheckBox : CheckBox
    {
        public FocusCheckBox()
        {
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            base.OnMouseEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            base.OnMouseLeave(e);
        }
    }
}
