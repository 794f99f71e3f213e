using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.ViewCore.Dialogs
{
    /// <summary>
    /// Base of the framework's dialogs: a fixed white dialog with a header strip at the top that
    /// shows Header. Subclasses place their controls below the strip.
    /// </summary>
    public class DialogBase : Form
    {
        private Label lblHeader;

        public DialogBase()
        {
            lblHeader = new Label();
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 60;
            lblHeader.Font = new Font("Segoe UI", 14.25F);
            lblHeader.ForeColor = Color.Black;
            lblHeader.Padding = new Padding(12, 0, 12, 0);
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            lblHeader.Name = "lblHeader";

            Controls.Add(lblHeader);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The caption shown in the header strip.
        /// </summary>
        public string Header
        {
            get { return lblHeader.Text; }
            set { lblHeader.Text = value; }
        }

        /// <summary>
        /// Whether the dialog offers the help button in its title bar.
        /// </summary>
        public bool HasHelp
        {
            get { return HelpButton; }
            set { HelpButton = value; }
        }
    }
}
