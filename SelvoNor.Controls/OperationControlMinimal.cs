using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Reduced host for items and their buttons. Item.ActionCommand and ItemButton.OnClick take it
    /// beside OperationControl; it has no members of its own.
    /// </summary>
    public class OperationControlMinimal : UserControl
    {
    }
}
