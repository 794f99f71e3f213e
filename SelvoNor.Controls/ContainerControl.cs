using System.Windows.Forms;
using System.Security.Permissions;
using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Forwards clipboard commands to ActiveControl. IEditable controls, including nested
    /// containers, are checked first, then text boxes, then combo boxes; any other control type
    /// ignores the command.
    /// </summary>
    public class ContainerControl : UserControl, IEditable
    {
        private System.ComponentModel.Container components;

        public ContainerControl()
        {
            // Double buffering is set before InitializeComponent runs.
            DoubleBuffered = true;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cuts the selection of the active control to the clipboard.
        /// </summary>
        public void Cut()
        {
            // try to cut from active control.
            try
            {
                // ActiveControl is null when no child has focus, and nothing happens then. Every
                // exception, including a busy clipboard, is swallowed.
                if (this.ActiveControl != null)
                {
                    #region IEditable control
                    // A control that is both IEditable and a TextBoxBase uses its own IEditable
                    // implementation.
                    if (this.ActiveControl is IEditable)
                    {
                        ((IEditable)this.ActiveControl).Cut();
                    }
                    #endregion

                    #region TextBox control
                    // if active Control is a textbox
                    else if (this.ActiveControl is TextBoxBase)
                    {
                        ((TextBoxBase)this.ActiveControl).Cut();
                    }
                    #endregion

                    #region ComboBox control
                    // if active Control is a ComboBox
                    else if (this.ActiveControl is ComboBox)
                    {
                        // If it is not a droplist
                        if (((ComboBox)this.ActiveControl).DropDownStyle != ComboBoxStyle.DropDownList)
                        {
                            // ComboBox has no Cut method, so the selection is copied and then
                            // removed. With nothing selected, SetText throws on the empty string
                            // and the catch leaves the box unchanged.
                            Clipboard.SetText(((ComboBox)this.ActiveControl).SelectedText);
                            ((ComboBox)this.ActiveControl).SelectedText = string.Empty;
                        }
                        else if (((ComboBox)this.ActiveControl).SelectedItem != null)
                        {
                            // A drop-down list cannot be edited, so the item text is copied but
                            // not removed; with no selected item nothing happens.
                            Clipboard.SetText(((ComboBox)this.ActiveControl).SelectedItem.ToString());
                        }
                    }
                    #endregion
                }
            }
            catch // if anything bad happens just diplay no error.
            {
            }
        }

        /// <summary>
        /// Copies the selection of the active control to the clipboard.
        /// </summary>
        public void Copy()
        {
            // try to copy from Active control
            try
            {
                if (this.ActiveControl != null)
                {
                    #region IEditable
                    if (this.ActiveControl is IEditable)
                    {
                        ((IEditable)this.ActiveControl).Copy();
                    }
                    #endregion

                    #region TextBox
                    // if Active control is a textbox
                    else if (this.ActiveControl is TextBoxBase)
                    {
                        ((TextBoxBase)this.ActiveControl).Copy();
                    }
                    #endregion

                    #region ComboBox
                    // if active Control is a ComboBox
                    else if (this.ActiveControl is ComboBox)
                    {
                        // If it is not a droplist
                        if (((ComboBox)this.ActiveControl).DropDownStyle != ComboBoxStyle.DropDownList)
                        {
                            // An empty selection makes SetText throw, so the clipboard keeps its
                            // old content.
                            Clipboard.SetText(((ComboBox)this.ActiveControl).SelectedText);
                        }
                        else
                        {
                            // With no selected item this throws, and the catch means nothing is
                            // copied.
                            Clipboard.SetText(((ComboBox)this.ActiveControl).SelectedItem.ToString());
                        }
                    }
                    #endregion
                }
            }
            catch // if anything bad happens just diplay no error.
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Paste into selection the content of the clipboard.
        /// </summary>
        public void Paste()
        {
            // try to Paste to Active Control
            try
            {
                if (this.ActiveControl != null)
                {
                    #region IEditable
                    if (this.ActiveControl is IEditable)
                    {
                        ((IEditable)this.ActiveControl).Paste();
                    }
                    #endregion

                    #region TextBox
                    // if Active control is a textbox
                    else if (this.ActiveControl is TextBoxBase)
                    {
                        ((TextBoxBase)this.ActiveControl).Paste();
                    }
                    #endregion

                    #region ComboBox
                    // if active Control is a ComboBox
                    else if (this.ActiveControl is ComboBox && ((ComboBox)this.ActiveControl).DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        // Only text is pasted; other clipboard content leaves the combo box
                        // unchanged, and drop-down lists are skipped.
                        if (Clipboard.ContainsText())
                        {
                            ((ComboBox)this.ActiveControl).SelectedText = Clipboard.GetText();
                        }
                    }
                    #endregion
                }
            }
            catch // if anything bad happens just diplay no error.
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Clears selection.
        /// </summary>
        public void Clear()
        {
            // try to Clear Active Control
            try
            {
                // Text boxes and combo boxes lose only the selection.
                if (this.ActiveControl != null)
                {
                    #region IEditable
                    if (this.ActiveControl is IEditable)
                    {
                        ((IEditable)this.ActiveControl).Clear();
                    }
                    #endregion

                    #region TextBox
                    // if Active control is a textbox
                    else if (this.ActiveControl is TextBoxBase)
                    {
                        ((TextBoxBase)this.ActiveControl).SelectedText = string.Empty;
                    }
                    #endregion

                    #region ComboBox
                    // if active Control is a ComboBox
                    else if (this.ActiveControl is ComboBox && ((ComboBox)this.ActiveControl).DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        ((ComboBox)this.ActiveControl).SelectedText = string.Empty;
                    }
                    #endregion
                }
            }
            catch // if anything bad happens just diplay no error.
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Selects all.
        /// </summary>
        public void SelectAll()
        {
            // try to Select_All Active Control
            try
            {
                // In an editable combo box this selects the whole text; drop-down lists are
                // skipped.
                if (this.ActiveControl != null)
                {
                    #region IEditable
                    if (this.ActiveControl is IEditable)
                    {
                        ((IEditable)this.ActiveControl).SelectAll();
                    }
                    #endregion

                    #region TextBox
                    // if Active control is a textbox
                    else if (this.ActiveControl is TextBoxBase)
                    {
                        ((TextBoxBase)this.ActiveControl).SelectAll();
                    }
                    #endregion

                    #region ComboBox
                    // if active Control is a ComboBox
                    else if (this.ActiveControl is ComboBox && ((ComboBox)this.ActiveControl).DropDownStyle != ComboBoxStyle.DropDownList)
                    {
                        ((ComboBox)this.ActiveControl).SelectionStart = 0;
                        ((ComboBox)this.ActiveControl).SelectionLength = ((ComboBox)this.ActiveControl).Text.Length;
                    }
                    #endregion
                }
            }
            catch // if anything bad happens just diplay no error.
            {
                // Do nothing
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ContainerControl
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ContainerControl";
            this.ResumeLayout(false);

        }
    }
}
