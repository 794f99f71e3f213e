using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.View
{
    /// <summary>
    /// The program's main window: it hosts the view framework and the plug-ins.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "SelvoNor";
            Size = new Size(1024, 768);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
