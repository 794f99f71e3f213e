using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Textbox control that adds support for ShadeText
    /// </summary>
    public class ShadeTextBox : TextBox
    {
        private Label shadeBox;

        /// <summary>
        /// Constructor
        /// </summary>
        public ShadeTextBox()
        {
            // The hint is a child Label drawn over the edit area, in the normal window background
            // and gray text colors.
            shadeBox = new Label();
            shadeBox.BackColor = SystemColors.Window;
            shadeBox.ForeColor = SystemColors.GrayText;
            // A click on the label would not reach the text box, so it moves focus there to let
            // typing start.
            shadeBox.Click += new EventHandler(ShadeBox_Click);
            shadeBox.Location = new Point(2, 1);
            shadeBox.Text = string.Empty;
            Controls.Add(shadeBox);
        }

        /// <summary>
        /// Shade text
        /// </summary>
        [Localizable(true), DefaultValue("")]
        public string GhostText
        {
            get { return shadeBox.Text; }
            set { shadeBox.Text = value; }
        }

        /// <summary>
        /// Occurs when the size of the control has changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The label stays 9 px narrower and 5 px shorter than the box; a 120x24 box gives a
            // 111x19 hint.
            shadeBox.Size = new Size(Size.Width - 9, Height - 5);
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Occurs when the text in the textbox has change
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // The hint shows only while the box is editable and its text is empty or equals the
            // literal here. OnReadOnlyChanged must apply the same rule.
            shadeBox.Visible = (Text == string.Empty || Text == ("amUzAS40")) && !ReadOnly;
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Occurs when the read-only property has changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            shadeBox.Visible = (Text == string.Empty || Text == ("amUzAS40")) && !ReadOnly;
            base.OnReadOnlyChanged(e);
        }

        void ShadeBox_Click(object sender, EventArgs e)
        {
            Focus();
        }
        
        protected override void Dispose(bool disposing)
        {
            shadeBox.Click -= new EventHandler(ShadeBox_Click);
            base.Dispose(disposing);
        }
    }
}
