using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Base of the touch dialogs: borderless, so a dialog's Height is its client height (the
    /// dialogs place their bottom buttons from it). When a dialog is shown over a
    /// DialogOverlayForm, the overlay keeps the result of ShowDialog here.
    /// </summary>
    public class TouchBaseForm : Form
    {
        internal DialogResult result;

        public TouchBaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
        }
    }
}
