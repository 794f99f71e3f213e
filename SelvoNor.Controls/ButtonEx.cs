using System;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Button that reports Shift+Tab instead of moving focus, so its owner decides where focus
    /// goes.
    /// </summary>
    public class ButtonEx : Button
    {
        public event EventHandler ShiftTabKey;

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.Shift | Keys.Tab) && ShiftTabKey != null)
            {
                ShiftTabKey(this, EventArgs.Empty);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
