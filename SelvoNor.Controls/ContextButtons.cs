/*
 * Provides a small user control with up to three 24x24 buttons in a row, for edit, add and remove.
 * After the designer creates the buttons, the constructor builds two fixed layouts. Setting
 * Context picks one of those layouts, sizes the control to it, and then places, shows and enables
 * the buttons that belong to the chosen mode while hiding and disabling the one left out. Click
 * and MouseDown on each inner button are raised again as this control's own events, with the inner
 * button as sender. Pass-through properties expose each button's Enabled flag and generated image.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SelvoNor.Controls.SupportControls;
using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls
{
    public class ContextButtons : UserControl
    {
        /// <summary>
        /// Holds a total control size and the top-left point of each slot, indexed from the left (0
        /// is the leftmost). The Context setter reads it to place whichever buttons the chosen mode
        /// shows.
        /// </summary>
        private struct ContextControlLayout
        {
            public Size controlSize;
            public List<Point> buttonCoordinates;
        }

        /// <summary>
        /// The EditAddRemove case uses this layout. TwoButtonLayout serves the other three cases.
        /// </summary>
        private ContextControlLayout ThreeButtonLayout;
        private ContextControlLayout TwoButtonLayout;
        /// <summary>
        /// Backing field for Context. The constructor assigns it directly, so no layout is applied
        /// at construction time.
        /// </summary>
        private ButtonTypes context;
        private System.ComponentModel.IContainer components;
        private ContextButtonButton btnEdit;
        private ContextButtonButton btnAdd;
        private ContextButtonButton btnRemove;

        public ContextButtons()
        {
            InitializeComponent();

            // Initialize the Button layouts
            //
            //        Three buttons             Two buttons             Two buttons
            // ---------------------------------------------- ---------------------------------
            // | btnEdit | btnAdd | btnRemove | | btnAdd | btnRemove | | btnEdit | btnRemove |
            // ---------------------------------------------- ---------------------------------

            ThreeButtonLayout = new ContextControlLayout();
            TwoButtonLayout = new ContextControlLayout();

            // Create a window size of 84x24 with three ContextButtonButtons
            // The buttons are 24x24, with 6 pixels interspacing
            ThreeButtonLayout.controlSize = new Size(84, 24);
            // Each slot starts one 24 px button plus a 6 px gap after the previous one, giving x =
            // 0, 30 and 60. The last button ends at 60 + 24 = 84, which is exactly the control
            // width.
            ThreeButtonLayout.buttonCoordinates = new List<Point>();
            ThreeButtonLayout.buttonCoordinates.Add(new Point(0, 0));   // Button positions
            ThreeButtonLayout.buttonCoordinates.Add(new Point(24 + 6, 0)); 
            ThreeButtonLayout.buttonCoordinates.Add(new Point((24 + 6) * 2, 0));

            // Create a window size of 54x24 with two ContextButtonButtons
            // The buttons are 24x24, with 6 pixels interspacing
            TwoButtonLayout.controlSize = new Size(54, 24);
            // With two slots at x = 0 and 30, the second button ends at 30 + 24 = 54, which
            // matches the control width.
            TwoButtonLayout.buttonCoordinates = new List<Point>();
            TwoButtonLayout.buttonCoordinates.Add(new Point(0, 0));     // Button positions
            TwoButtonLayout.buttonCoordinates.Add(new Point(24 + 6, 0)); 

            // Assigning the field rather than Context relies on the designer having already placed
            // the buttons at x = 0, 30 and 60 at the full 84x24 size, which is the EditAddRemove
            // arrangement.
            context = ButtonTypes.EditAddRemove;
        }

        /// <summary>
        /// These events are raised by the private handlers below. The sender is always the inner
        /// button, not this ContextButtons control.
        /// </summary>
        public event EventHandler EditButtonClicked;
        public event EventHandler AddButtonClicked;
        public event EventHandler RemoveButtonClicked;
        public event MouseEventHandler AddButtonMouseDown;
        public event MouseEventHandler RemoveButtonMouseDown;
        public event MouseEventHandler EditButtonMouseDown;

        /// <summary>
        /// The Context setter sets Enabled on every button it touches. Set Context first and then
        /// any of these flags, or the setter will overwrite them.
        /// </summary>
        public bool EditButtonEnabled
        {
            get { return btnEdit.Enabled; }
            set { btnEdit.Enabled = value; }
        }

        public bool AddButtonEnabled
        {
            get { return btnAdd.Enabled; }
            set { btnAdd.Enabled = value; }
        }

        public bool RemoveButtonEnabled
        {
            get { return btnRemove.Enabled; }
            set { btnRemove.Enabled = value; }
        }

        /// <summary>
        /// Returns the generated edit button image to the caller.
        /// </summary>
        [Browsable(false)]
        public Image EditButtonImage
        {
            get { return btnEdit.GeneratedButtonImage; }
        }

        /// <summary>
        /// Returns the generated add button image to the caller.
        /// </summary>
        [Browsable(false)]
        public Image AddButtonImage
        {
            get { return btnAdd.GeneratedButtonImage; }
        }

        /// <summary>
        /// Returns the generated remove button image to the caller.
        /// </summary>
        [Browsable(false)]
        public Image RemoveButtonImage
        {
            get { return btnRemove.GeneratedButtonImage; }
        }

        /// <summary>
        /// These static methods return resource images directly and need no instance. The
        /// *ButtonImage properties above instead read each inner button's GeneratedButtonImage.
        /// </summary>
        public static Image GetRemoveButtonImage()
        {
            return Resources.delete2_24;
        }

        public static Image GetAddButtonImage()
        {
            return Resources.add_24;
        }

        public static Image GetEditButtonImage()
        {
            return Resources.edit_24;
        }

        /// <summary>
        /// Example: setting EditRemove gives a 54x24 control with the edit button at (0,0) and the
        /// remove button at (30,0), while the add button is hidden and disabled. A value matched by
        /// no case leaves the size and the buttons unchanged.
        /// </summary>
        [Browsable(true), Category("Behavior")]
        public ButtonTypes Context
        {
            set 
            { 
                switch (value)
                {
                    case ButtonTypes.AddRemove:
                        // Expand to 2 buttons
                        Size = TwoButtonLayout.controlSize;

                        // Adding - first in the control
                        btnAdd.Enabled = true;
                        btnAdd.Visible = true;
                        btnAdd.Location = TwoButtonLayout.buttonCoordinates[0];
                        
                        // Removing - second in the control
                        btnRemove.Enabled = true;
                        btnRemove.Visible = true;
                        btnRemove.Location = TwoButtonLayout.buttonCoordinates[1];

                        // Editing not possible
                        btnEdit.Enabled = false;
                        btnEdit.Visible = false;

                        break;
                    case ButtonTypes.EditAdd:
                        // Expand to 2 buttons
                        Size = TwoButtonLayout.controlSize;

                        // Edit button first in the control
                        btnEdit.Enabled = true;
                        btnEdit.Visible = true;
                        btnEdit.Location = TwoButtonLayout.buttonCoordinates[0];

                        // Add button second
                        btnAdd.Enabled = true;
                        btnAdd.Visible = true;
                        btnAdd.Location = TwoButtonLayout.buttonCoordinates[1];

                        // Removing not possible
                        btnRemove.Enabled = false;
                        btnRemove.Visible = false;
                        break;
                    case ButtonTypes.EditRemove:
                        // Expand to 2 buttons
                        Size = TwoButtonLayout.controlSize;

                        // Edit button first in the control
                        btnEdit.Enabled = true;
                        btnEdit.Visible = true;
                        btnEdit.Location = TwoButtonLayout.buttonCoordinates[0];

                        // Remove button second
                        btnRemove.Enabled = true;
                        btnRemove.Visible = true;
                        btnRemove.Location = TwoButtonLayout.buttonCoordinates[1];

                        // Adding not possible
                        btnAdd.Enabled = false;
                        btnAdd.Visible = false;
                        break;
                    case ButtonTypes.EditAddRemove:
                        // Expand to 3 buttons
                        Size = ThreeButtonLayout.controlSize;

                        // Edit button first in the control
                        btnEdit.Enabled = true;
                        btnEdit.Visible = true;
                        btnEdit.Location = ThreeButtonLayout.buttonCoordinates[0];

                        // Add button second
                        btnAdd.Enabled = true;
                        btnAdd.Visible = true;
                        btnAdd.Location = ThreeButtonLayout.buttonCoordinates[1];

                        // Remove button last
                        btnRemove.Enabled = true;
                        btnRemove.Visible = true;
                        btnRemove.Location = ThreeButtonLayout.buttonCoordinates[2];
                        break;
                        
                }

                // The value is stored after the switch for any input, including a value that no
                // case handled. The getter therefore reports the last value set, even when no
                // layout was applied for it.
                context = value; 
            }
            get { return context; }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
			// The null check skips raising the event when nothing is subscribed, since invoking a
			// null delegate would throw.
			if (EditButtonClicked != null)
			{
				EditButtonClicked(btnEdit, e);
			}
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
			if (AddButtonClicked != null)
			{
				AddButtonClicked(btnAdd, e);
			}
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
			if (RemoveButtonClicked != null)
			{
				RemoveButtonClicked(btnRemove, e);
			}
        }

        /// <summary>
        /// The MouseEventArgs are passed on unchanged, so their coordinates stay relative to the
        /// inner button and not to this control.
        /// </summary>
        private void btnAdd_MouseDown(object sender, MouseEventArgs e)
        {
            if (AddButtonMouseDown != null)
            {
                AddButtonMouseDown(btnAdd, e);
            }
        }

        private void btnEdit_MouseDown(object sender, MouseEventArgs e)
        {
            if (EditButtonMouseDown != null)
            {
                EditButtonMouseDown(btnEdit, e);
            }
        }

        private void btnRemove_MouseDown(object sender, MouseEventArgs e)
        {
            if (RemoveButtonMouseDown != null)
            {
                RemoveButtonMouseDown(btnRemove, e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRemove = new SelvoNor.Controls.SupportControls.ContextButtonButton();
            this.btnAdd = new SelvoNor.Controls.SupportControls.ContextButtonButton();
            this.btnEdit = new SelvoNor.Controls.SupportControls.ContextButtonButton();
            this.SuspendLayout();
            // 
            // btnRemove
            // 
            this.btnRemove.ContextColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(67)))), ((int)(((byte)(54)))));
            this.btnRemove.Image = global::SelvoNor.Controls.Properties.Resources.delete_white;
            this.btnRemove.Location = new System.Drawing.Point(60, 0);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(24, 24);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            this.btnRemove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRemove_MouseDown);
            // 
            // btnAdd
            // 
            this.btnAdd.ContextColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(189)))), ((int)(((byte)(139)))));
            this.btnAdd.Image = global::SelvoNor.Controls.Properties.Resources.add_white;
            this.btnAdd.Location = new System.Drawing.Point(30, 0);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(24, 24);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            this.btnAdd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnAdd_MouseDown);
            // 
            // btnEdit
            // 
            this.btnEdit.ContextColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(173)))), ((int)(((byte)(65)))));
            this.btnEdit.Image = global::SelvoNor.Controls.Properties.Resources.edit_white;
            this.btnEdit.Location = new System.Drawing.Point(0, 0);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(24, 24);
            this.btnEdit.TabIndex = 0;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            this.btnEdit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnEdit_MouseDown);
            // 
            // ContextButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnEdit);
            this.Name = "ContextButtons";
            this.Size = new System.Drawing.Size(84, 24);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
