using System;

using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Extends the LinkLabel class by accepting spacebar and Enter keypresses to generate the required OnClick event when
    /// the link label is focused
    /// </summary>
    public class ExtendedLinkLabel : LinkLabel
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="LinkLabel" /> class.
        /// </summary>
        public ExtendedLinkLabel()
            : base()
        { 
        }

        /// <summary>
        /// Processes key presses from the keyboard and triggers events when the Return key or Enter key is pressed.
        /// </summary>
        /// <param name="keyData">One of the <see cref="System.Windows.Forms.Keys" /> that identifies the key that was pressed</param>
        /// <returns><see langword="true" /> if the key was processed by the control; otherwise, <see langword="false" />.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            /// <summary>
            /// LinkLabels really don't accept keyboard input very well out of the box. Therefore we need to override a method to get our functionality working
            /// where we raise a click event when the space bar or return key is pressed.
            /// </summary>
            if ((keyData == Keys.Enter) || (keyData == Keys.Return))
            {
                // Keys.Enter and Keys.Return have the same value, and keyData includes modifiers,
                // so Shift+Enter does not match. Returning true stops the form from handling Enter
                // itself, for example through its accept button.
                OnClick(EventArgs.Empty);
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.KeyPress" /> event.
        /// </summary>
        /// <param name="e">A <see cref="System.Windows.Forms.KeyPressEventArgs" /> that contains the event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Space comes through KeyPress rather than as a dialog key, so it is handled here;
            // Handled stops further processing of the space.
            if (e.KeyChar == ' ')
            {
                OnClick(EventArgs.Empty);
                e.Handled = true;

            }
            else
            {
                base.OnKeyPress(e);
            }
        }
    }
}
