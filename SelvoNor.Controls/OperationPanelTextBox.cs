using System;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Search box of the operation control. Tab, Shift+Tab and Enter are reported as events
    /// instead of being handled by the form, so the owner moves focus or starts the search.
    /// </summary>
    public class OperationPanelTextBox : TextBox
    {
        public event EventHandler ShiftTabKey;
        public event EventHandler EnterKey;
        public event EventHandler TabKey;

        protected override bool ProcessDialogKey(Keys keyData)
        {
            EventHandler handler = null;

            switch (keyData)
            {
                case Keys.Tab:
                    handler = TabKey;
                    break;

                case Keys.Shift | Keys.Tab:
                    handler = ShiftTabKey;
                    break;

                case Keys.Enter:
                    handler = EnterKey;
                    break;
            }

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
