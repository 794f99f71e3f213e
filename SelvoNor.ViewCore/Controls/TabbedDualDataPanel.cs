/*
 * Builds a picker with one list of data entities per tab: each tab has its own list view in the
 * same spot, and only the selected tab's list is visible. Constructors store settings and create
 * empty list views; OnLoad fills list view i from data[i] and preselects the entity whose ID
 * matches selectedID, with selection events suppressed while it does so. Selecting an item writes
 * its entity to the hosting DropDownForm's SelectedData, and a click or Enter on a selected item
 * closes that form, so the panel must be hosted in a DropDownForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Controls;

namespace SelvoNor.ViewCore.Controls
{
    public class TabbedDualDataPanel:UserControl, IControlClosable
    {
        /// <summary>
        /// ID of the entity to preselect on load, compared with each entity's ID.
        /// </summary>
        private RecordIdentifier selectedID;
        /// <summary>
        /// Set while OnLoad fills and preselects rows, so SelectedIndexChanged does not push those
        /// selections to the form.
        /// </summary>
        private bool lockEvents;
        private IEnumerable<IDataEntity>[] data;
        private ImageList imageList;
        private int imageIndex;
        private bool skipIconOnFirst;
        private bool multiColumns;
        private bool onlyDisplayID;
        private bool skipIDColumn;
        /// <summary>
        /// Entity field indexes for multi-column mode; the other constructors leave this null and
        /// it is not read there.
        /// </summary>
        private int[] dataColumnIndexes;
        private ExtendedListView[] listViews;
        private ExtendedListView currentListView;
        
        private System.ComponentModel.IContainer components;
        private Panel panel2;
        private TabControl tabTabs;

        /// <summary>
        /// Single-column layout with two empty, hidden headers. Rows show the entity text alone
        /// when skipIDColumn is set, otherwise the ID followed by the text, or only the ID when
        /// onlyDisplayID is set.
        /// </summary>
        public TabbedDualDataPanel(RecordIdentifier selectedID, IEnumerable<IDataEntity>[] data, string[] tabHeaders, ImageList imageList, int imageIndex, bool skipIconOnFirst, bool skipIDColumn, bool onlyDisplayID )
        {
            InitializeComponent();
            this.dataColumnIndexes = null;
            this.onlyDisplayID = onlyDisplayID;
            this.multiColumns = false;
            this.selectedID = selectedID;
            this.data = data;
            this.imageList = imageList;
            this.imageIndex = imageIndex;
            this.skipIconOnFirst = skipIconOnFirst;
            this.skipIDColumn = skipIDColumn;
            AddTabs(tabHeaders, new string[]{string.Empty,string.Empty}, ColumnHeaderStyle.None);
        }

        /// <summary>
        /// Text-only layout with no icons; a width of 0 keeps the designer width of 287.
        /// </summary>
        public TabbedDualDataPanel(RecordIdentifier selectedID, IEnumerable<IDataEntity>[] data, string[] tabHeaders, int width )
        {
            InitializeComponent();
            this.dataColumnIndexes = null;
            this.onlyDisplayID = false;
            this.multiColumns = false;
            this.selectedID = selectedID;
            this.data = data;
            this.imageList = null;
            this.imageIndex = -1;
            this.skipIconOnFirst = false;
            this.skipIDColumn = true;
            if (width != 0)
            {
                this.Width = width;
            }
            AddTabs(tabHeaders, new string[] { string.Empty, string.Empty }, ColumnHeaderStyle.None);
        }

        /// <summary>
        /// Multi-column layout: dataColumnIndexes picks which entity fields fill each column. The
        /// first index becomes the item text and the rest become subitems.
        /// </summary>
        public TabbedDualDataPanel(RecordIdentifier selectedID, string[] headers, IEnumerable<IDataEntity>[] data, string[] tabHeaders, int[] dataColumnIndexes, ImageList imageList, int imageIndex, bool skipIconOnFirst, bool skipIDColumn, int width)
        {
            InitializeComponent();
            this.onlyDisplayID = false;
            this.dataColumnIndexes = dataColumnIndexes;
            this.multiColumns = true;
            this.selectedID = selectedID;
            this.data = data;
            this.imageList = imageList;
            this.imageIndex = imageIndex;
            this.skipIconOnFirst = skipIconOnFirst;
            this.skipIDColumn = skipIDColumn;
            
            if (width != 0)
            {
                this.Width = width;
            }

            AddTabs(tabHeaders, headers, ColumnHeaderStyle.Nonclickable);
        }

        /// <summary>
        /// Creates one hidden list view per tab header, tags it onto its tab and stores it in
        /// listViews at the tab's position. listHeaders sets the column count and captions, so it
        /// should match the number of fields OnLoad adds per row. The first list view is made
        /// visible, so tabHeaders must not be empty.
        /// </summary>
        private void AddTabs(string[] tabHeaders, string[] listHeaders, ColumnHeaderStyle columnHeaderStyle)
        {
            listViews = new ExtendedListView[tabHeaders.Length];

            ExtendedListView lv;
            int i;
            ColumnHeader[] columnHeaders;
            foreach (string s in tabHeaders)
            {
                lv = new ExtendedListView();
                TabControl.Tab t = new TabControl.Tab(s, false, false);
                t.Tag = lv;
                tabTabs.AddTab(t);

                columnHeaders = new ColumnHeader[listHeaders.Length];
                for (i = 0; i < listHeaders.Length; i++)
                {
                    columnHeaders[i] = new ColumnHeader();
                    columnHeaders[i].Text = listHeaders[i];
                }

                lv.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                            | AnchorStyles.Right);

                lv.BackColor = SystemColors.Window;
                lv.BorderStyle = BorderStyle.None;
                lv.Columns.AddRange(columnHeaders);
                lv.FullRowSelect = true;
                lv.HeaderStyle = columnHeaderStyle;
                lv.HideSelection = false;
                lv.Location = new System.Drawing.Point(3, 30);
                lv.LockDrawing = false;
                lv.MultiSelect = false;
                // Width follows this.Width at this moment, so a width set by the constructor
                // before this call is applied.
                lv.Size = new System.Drawing.Size(this.Width - 12, 152);
                lv.SortColumn = -1;
                lv.SortedBackwards = false;
                lv.TabIndex = 9;
                lv.UseCompatibleStateImageBehavior = false;
                lv.View = View.Details;
                lv.Visible = false;

                lv.SelectedIndexChanged += new EventHandler(lvItems_SelectedIndexChanged);
                lv.KeyDown += new KeyEventHandler(lvItems_KeyDown);
                lv.Click += new EventHandler(lvItems_Click);

                // Relies on tabTabs starting with no tabs, so the count after AddTab is the new
                // tab's index.
                listViews[tabTabs.TabCount-1] = lv;                
                tabTabs.Controls.Add(lv);                
            }

            currentListView = listViews[0];
            currentListView.Visible = true;
        }

        /// <summary>
        /// Fills list view i from data[i], so when data is not null it needs at least one entry per
        /// tab; when data is null the lists stay empty. Each row's Tag holds its entity for the
        /// selection handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            ListViewItem lvItem;
            int i = 0;
            ListViewItem itemToSelect = null;
            base.OnLoad (e);

            lockEvents = true;
            foreach (ExtendedListView lv in listViews)
            {    
                lv.SmallImageList = imageList;
                if (data != null)
                {
                    if (multiColumns)
                    {
                        foreach (IDataEntity entity in data[i])
                        {
                            // With dataColumnIndexes {2, 0}, field 2 becomes the item text and
                            // field 0 the only subitem; the headers passed to the constructor
                            // should list the columns in that order.
                            lvItem = new ListViewItem(entity[dataColumnIndexes[0]]);
                            for (int j = 1; j < dataColumnIndexes.Length; j++)
                            {
                                lvItem.SubItems.Add(entity[dataColumnIndexes[j]]);
                            }
                            lvItem.Tag = entity;
                            // With skipIconOnFirst set, the first row added to each list gets no
                            // icon because Items.Count is still 0; every later row gets
                            // imageIndex.
                            if (imageList != null && ((lv.Items.Count != 0 || !skipIconOnFirst)))
                            {
                                lvItem.ImageIndex = imageIndex;
                            }
                            lv.Add(lvItem);
                            if (entity.ID == selectedID)
                            {
                                itemToSelect = lvItem;
                            }
                        }
                    }
                    else
                    {
                        foreach (IDataEntity entity in data[i])
                        {
                            if (skipIDColumn)
                            {
                                lvItem = new ListViewItem(entity.Text);
                            }
                            else
                            {
                                // An empty identifier shows as a blank first column rather than
                                // its string form.
                                if (entity.ID == RecordIdentifier.Empty)
                                {
                                    lvItem = new ListViewItem(string.Empty);
                                }
                                else
                                {
                                    lvItem = new ListViewItem(entity.ID.ToString());                                    
                                }
                                if (!onlyDisplayID)
                                {
                                    lvItem.SubItems.Add(entity.Text);
                                }
                            }
                            lvItem.Tag = entity;
                            if (imageList != null && ((lv.Items.Count != 0 || !skipIconOnFirst)))
                            {
                                lvItem.ImageIndex = imageIndex;
                            }
                            lv.Add(lvItem);
                            if (entity.ID == selectedID)
                            {
                                itemToSelect = lvItem;
                            }
                        }
                    }
                    if (itemToSelect != null)
                    {
                        // Selecting here marks the row without updating SelectedData, since
                        // lockEvents is still set.
                        itemToSelect.Selected = true;
                    }
                    lv.Select();
                    // Columns are fitted after all rows are added, so the widths reflect the full
                    // contents.
                    lv.BestFitColumns();
                }
                i++;
            }
            lockEvents = false;
        }

        /// <summary>
        /// Keeps the form's SelectedData in step with selection made by the user; a cleared
        /// selection leaves SelectedData as it was.
        /// </summary>
        void lvItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!lockEvents)
            {
                DropDownForm drop = (DropDownForm)FindForm();
                if (((ExtendedListView)sender).SelectedItems.Count > 0)
                {
                    drop.SelectedData = ((IDataEntity)((ExtendedListView)sender).SelectedItems[0].Tag);
                }
            }
        }

        /// <summary>
        /// A click commits: the selected row is written to the form and the form closes. A click
        /// that leaves nothing selected does nothing.
        /// </summary>
        private void lvItems_Click(object sender, EventArgs e)
        {
            DropDownForm drop = (DropDownForm)FindForm();
            if (((ExtendedListView)sender).SelectedItems.Count > 0)
            {
                drop.SelectedData = ((IDataEntity)((ExtendedListView)sender).SelectedItems[0].Tag);
                drop.Close();
            }
        }

        /// <summary>
        /// Enter closes the form without writing SelectedData itself; the value stored is whatever
        /// the selection handler last set.
        /// </summary>
        private void lvItems_KeyDown(object sender, KeyEventArgs e)
        {
            DropDownForm drop = (DropDownForm)FindForm();
            if( (e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Enter) )
            {
                if (((ExtendedListView)sender).SelectedItems.Count > 0)
                {
                    drop.Close();
                }
            }
        }

        /// <summary>
        /// Hides the visible list view and shows the one tagged on the newly selected tab. Skipped
        /// while currentListView is still null, before AddTabs finishes.
        /// </summary>
        private void tabTabs_SelectedTabChanged(object sender, EventArgs e)
        {
            if (currentListView != null)
            {
                currentListView.Visible = false;
                currentListView = (ExtendedListView)tabTabs.SelectedTab.Tag;
                currentListView.Visible = true;
            }
        }

        public void OnClose()
        {
            // Make sure list view objects will be disposed
            for (int i = 0; i < this.tabTabs.TabCount; i++)
            {
                ((ExtendedListView)tabTabs[i].Tag).SmallImageList = null;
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

        public bool NoChangeAllowed { get; set;}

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
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabTabs = new TabControl();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel2.Location = new System.Drawing.Point(-14, 194);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(314, 25);
            this.panel2.TabIndex = 13;
            // 
            // tabTabs
            // 
            this.tabTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right))));
            this.tabTabs.Location = new System.Drawing.Point(3, 3);
            this.tabTabs.Name = "tabTabs";
            this.tabTabs.Size = new System.Drawing.Size(281, 185);
            this.tabTabs.TabIndex = 0;
            this.tabTabs.TabStop = true;
            this.tabTabs.SelectedTabChanged += new System.EventHandler(this.tabTabs_SelectedTabChanged);
            // 
            // TabbedDualDataPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabTabs);
            this.Controls.Add(this.panel2);
            this.Name = "TabbedDualDataPanel";
            this.Size = new System.Drawing.Size(287, 218);
            this.ResumeLayout(false);
        }
    }
}
