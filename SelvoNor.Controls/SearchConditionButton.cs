/*
 * A user control holding one button that opens a menu of search conditions, where each menu item's
 * Tag holds the integer value of a SearchCondition. Whenever the menu opens, only the item whose
 * Tag matches the stored condition is checked. Picking an item stores that item's Tag value as the
 * condition and raises SearchConditionChanged. Setting SelectedCondition from code stores the
 * value without raising the event.
 */
using System;
using System.Windows.Forms;
using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls
{
    public class SearchConditionButton : UserControl
    {
        public SearchConditionButton()
        {
            InitializeComponent();
        }

        public event EventHandler SearchConditionChanged;
 
        private SearchCondition selectedCondition;
        private System.ComponentModel.IContainer components;
        private Button btnSearchCondition;
        private ContextMenuStrip searchConditions;
        private ToolStripMenuItem beginsToolStripMenuItem;
        private ToolStripMenuItem containsToolStripMenuItem;


        [System.ComponentModel.Browsable(false)]
        public System.Drawing.Image ButtonImage
        {
            get { return btnSearchCondition.Image; }
        }

        [System.ComponentModel.DefaultValue((int)SearchCondition.Begins)]
        public SearchCondition SelectedCondition
        {
            get
            {
                return selectedCondition;
            }
            // No check that the value matches a menu item; an unmatched value leaves every item
            // unchecked the next time the menu opens.
            set
            {
                selectedCondition = value;
            }
        }

        private void btnSearchCondition_Click(object sender, EventArgs e)
        {
            // Checks are refreshed on each opening, so the mark follows a condition set from code.
            // Items that are not ToolStripMenuItem are skipped.
            foreach (ToolStripItem toolStripItem in searchConditions.Items)
            {
                if (toolStripItem is ToolStripMenuItem)
                {
                    ((ToolStripMenuItem)toolStripItem).Checked = Convert.ToInt32(toolStripItem.Tag) == (int)selectedCondition;
                }
            }
            // The offset (0, button height) places the menu's top left corner at the button's
            // lower left corner.
            searchConditions.Show(btnSearchCondition, 0, btnSearchCondition.Height);
        }

        private void searchConditions_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            // Tags are the strings "0" and "1", so the begins item gives 0 and the contains item
            // gives 1 before the cast.
            SelectedCondition = (SearchCondition)Convert.ToInt32(e.ClickedItem.Tag);

            if(SearchConditionChanged != null)
            {
                // The menu's click arguments are passed on as the event data.
                SearchConditionChanged(this, e);
            }
        }

        /// <summary>
        /// A mouse press on the open menu runs the same check refresh and opens it again at the
        /// same place below the button.
        /// </summary>
        private void searchConditions_MouseDown(object sender, MouseEventArgs e)
        {
            foreach (ToolStripItem toolStripItem in searchConditions.Items)
            {
                if (toolStripItem is ToolStripMenuItem)
                {
                    ((ToolStripMenuItem)toolStripItem).Checked = Convert.ToInt32(toolStripItem.Tag) == (int)selectedCondition;
                }
            }
            searchConditions.Show(btnSearchCondition, 0, btnSearchCondition.Height);
        }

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchConditionButton));
            this.btnSearchCondition = new Button();
            this.searchConditions = new ContextMenuStrip(this.components);
            this.beginsToolStripMenuItem = new ToolStripMenuItem();
            this.containsToolStripMenuItem = new ToolStripMenuItem();
            this.searchConditions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSearchCondition
            // 
            this.btnSearchCondition.Image = Resources.search_filter_16;
            resources.ApplyResources(this.btnSearchCondition, "btnSearchCondition");
            this.btnSearchCondition.Name = "btnSearchCondition";
            this.btnSearchCondition.UseVisualStyleBackColor = true;
            this.btnSearchCondition.Click += new EventHandler(this.btnSearchCondition_Click);
            // 
            // searchConditions
            // 
            this.searchConditions.Items.AddRange(new ToolStripItem[] {
            this.beginsToolStripMenuItem,
            this.containsToolStripMenuItem});
            this.searchConditions.Name = "searchConditions";
            resources.ApplyResources(this.searchConditions, "searchConditions");
            this.searchConditions.ItemClicked += new ToolStripItemClickedEventHandler(this.searchConditions_Click);
            this.searchConditions.MouseDown += new MouseEventHandler(this.searchConditions_MouseDown);
            // 
            // beginsToolStripMenuItem
            // 
            this.beginsToolStripMenuItem.Name = "beginsToolStripMenuItem";
            resources.ApplyResources(this.beginsToolStripMenuItem, "beginsToolStripMenuItem");
            this.beginsToolStripMenuItem.Tag = "0";
            // 
            // containsToolStripMenuItem
            // 
            this.containsToolStripMenuItem.Name = "containsToolStripMenuItem";
            resources.ApplyResources(this.containsToolStripMenuItem, "containsToolStripMenuItem");
            this.containsToolStripMenuItem.Tag = "1";
            // 
            // SearchConditionButton
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnSearchCondition);
            this.Name = "SearchConditionButton";
            this.searchConditions.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
