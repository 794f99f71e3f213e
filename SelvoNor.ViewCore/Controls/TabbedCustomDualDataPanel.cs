/*
 * Shows one of several caller-supplied closable user controls at a time, switching between them
 * with a TabControl whose tab i holds controls[i] in its Tag. All controls are added to the tab
 * control hidden and the first one is shown. Changing the selected tab hides the current control
 * and shows the one tagged on the new tab. Closing the panel forwards OnClose to every supplied
 * control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using SelvoNor.Controls;

namespace SelvoNor.ViewCore.Controls
{
    public class TabbedCustomDualDataPanel : UserControl, IControlClosable
    {
        private IControlClosable[] controls;
        private IControlClosable currentControl;
        private System.ComponentModel.IContainer components;
        private TabControl tabTabs;

        /// <summary>
        /// A width or height of 0 keeps the designer size of 287 by 218. controls needs at least
        /// one element and at least as many elements as headers, and each element must be a
        /// UserControl.
        /// </summary>
        public TabbedCustomDualDataPanel(IControlClosable[] controls, string[] headers, int width, int height)
        {
            InitializeComponent();
            this.controls = controls;
            
            if (width != 0)
            {
                this.Width = width;
            }

            if (height != 0)
            {
                this.Height = height;
            }

            AddTabs(headers);
        }

        private void AddTabs(string[] headers)
        {
            {
                TabControl.Tab t;
                for (int i = 0; i < headers.Length; i++)
                {
                    t = new TabControl.Tab(headers[i], false, false);
                    t.Tag = controls[i];
                    tabTabs.AddTab(t);
                    UserControl control = (UserControl)controls[i];
                    control.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                | System.Windows.Forms.AnchorStyles.Right);

                    control.Location = new System.Drawing.Point(3, 30);
                    // Sized from tabTabs' current size, which follows any width or height set in
                    // the constructor through anchoring. With the default size this gives 273 by
                    // 180, starting below the tab strip at y 30.
                    control.Size = new System.Drawing.Size(tabTabs.Width - 6, tabTabs.Height - 33);
                    control.TabIndex = 9;
                    control.Visible = false;
                    tabTabs.Controls.Add(control);
                }
            }
            
            currentControl = controls[0];
            ((UserControl)currentControl).Visible = true;
        }


        private void tabTabs_SelectedTabChanged(object sender, EventArgs e)
        {
            // currentControl stays null until AddTabs assigns it, so a selection change raised
            // before then is ignored.
            if (currentControl != null)
            {
                ((UserControl)currentControl).Visible = false;
                currentControl = (IControlClosable)tabTabs.SelectedTab.Tag;
                ((UserControl)currentControl).Visible = true;
            }
        }

        public void OnClose()
        {
            foreach (IControlClosable control in controls)
            {
                control.OnClose();
            }
        }

        public Control EmbeddedControl
        {
            get { return this; }
        }

        public bool SelectNoneAllowed
        {
            get;
            set;
        }

        public bool NoChangeAllowed { get; set; }

        public event EventHandler RequestClear;
        public event EventHandler RequestNoChange;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tabTabs = new TabControl();
            SuspendLayout();

            // 
            // tabTabs
            // 
            tabTabs.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            tabTabs.Location = new System.Drawing.Point(3, 3);
            tabTabs.Name = "tabTabs";
            tabTabs.Size = new System.Drawing.Size(279, 213);
            tabTabs.TabIndex = 0;
            tabTabs.TabStop = true;
            tabTabs.SelectedTabChanged += new EventHandler(tabTabs_SelectedTabChanged);
            // 
            // TabbedCustomDualDataPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            Controls.Add(tabTabs);
            Name = "TabbedCustomDualDataPanel";
            Size = new System.Drawing.Size(287, 218);
            ResumeLayout(false);
        }
    }
}
