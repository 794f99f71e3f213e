using System.Windows.Forms;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Window that hosts a selection panel as a drop-down. The panel finds it through FindForm
    /// and writes its selection here; whoever opened the drop-down reads it after it closes.
    /// </summary>
    public class DropDownForm : Form
    {
        /// <summary>
        /// The data the hosted panel selected.
        /// </summary>
        public IDataEntity SelectedData { get; set; }

        /// <summary>
        /// Set by the hosted panel when the selection was changed.
        /// </summary>
        public bool SelectionDirty { get; set; }
    }
}
