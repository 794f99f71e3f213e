namespace SelvoNor.ViewCore
{
    partial class ListBaseView<T>
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListBaseView));
            this.btnsContextButtons = new SelvoNor.Controls.ContextButtons();
            this.listview = new SelvoNor.Controls.ListView();
            this.pageDataScroll = new SelvoNor.Controls.DatabasePageDisplay();
            this.searchBar = new SelvoNor.Controls.SearchBar();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.searchBar);
            this.pnlBottom.Controls.Add(this.pageDataScroll);
            this.pnlBottom.Controls.Add(this.btnsContextButtons);
            this.pnlBottom.Controls.Add(this.listview);
            // 
            // btnsContextButtons
            // 
            this.btnsContextButtons.AddButtonEnabled = true;
            resources.ApplyResources(this.btnsContextButtons, "btnsContextButtons");
            this.btnsContextButtons.BackColor = System.Drawing.Color.Transparent;
            this.btnsContextButtons.Context = SelvoNor.Controls.ButtonTypes.EditAddRemove;
            this.btnsContextButtons.EditButtonEnabled = false;
            this.btnsContextButtons.Name = "btnsContextButtons";
            this.btnsContextButtons.RemoveButtonEnabled = false;
            this.btnsContextButtons.EditButtonClicked += new System.EventHandler(this.OnEditButtonClicked);
            this.btnsContextButtons.AddButtonClicked += new System.EventHandler(this.OnAddButtonClicked);
            this.btnsContextButtons.RemoveButtonClicked += new System.EventHandler(this.OnRemoveButtonClicked);
            // 
            // listview
            // 
            resources.ApplyResources(this.listview, "listview");
            this.listview.BuddyControl = null;
            this.listview.ContentBackColor = System.Drawing.Color.White;
            this.listview.DefaultRowHeight = ((short)(22));
            this.listview.DimSelectionWhenDisabled = true;
            this.listview.EvenRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(236)))), ((int)(((byte)(226)))));
            this.listview.HeaderFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listview.HeaderHeight = ((short)(25));
            this.listview.Name = "listview";
            this.listview.OddRowColor = System.Drawing.Color.White;
            this.listview.RowLineColor = System.Drawing.Color.LightGray;
            this.listview.SelectionModel = SelvoNor.Controls.ListView.SelectionModelEnum.FullRowMultiSelect;
            this.listview.SelectionStyle = SelvoNor.Controls.ListView.SelectionStyleEnum.GradientRounded;
            this.listview.SortSetting = "0:1";
            this.listview.HeaderClicked += new SelvoNor.Controls.HeaderDelegate(this.OnListViewHeaderClicked);
            this.listview.SelectionChanged += new System.EventHandler(this.OnListViewItemsSelectionChanged);
            this.listview.CellAction += new SelvoNor.Controls.CellActionDelegate(this.OnListViewCellAction);
            this.listview.RowDoubleClick += new SelvoNor.Controls.RowClickDelegate(this.OnListViewRowDoubleClick);
            // 
            // pageDataScroll
            // 
            resources.ApplyResources(this.pageDataScroll, "pageDataScroll");
            this.pageDataScroll.BackColor = System.Drawing.Color.Transparent;
            this.pageDataScroll.Name = "pageDataScroll";
            this.pageDataScroll.PageChanged += new System.EventHandler(this.OnPageScrollPageChanged);
            // 
            // searchBar
            // 
            resources.ApplyResources(this.searchBar, "searchBar");
            this.searchBar.BackColor = System.Drawing.Color.Transparent;
            this.searchBar.BuddyControl = null;
            this.searchBar.Name = "searchBar";
            this.searchBar.SetupConditions += new System.EventHandler(this.OnSearchBarSetupConditions);
            this.searchBar.SearchClicked += new System.EventHandler(this.OnSearchBarSearchClicked);
            this.searchBar.SaveAsDefault += new System.EventHandler(this.OnSearchBarSaveAsDefault);
            this.searchBar.LoadDefault += new System.EventHandler(this.OnSearchBarLoadDefault);
            this.searchBar.UnknownControlAdd += new SelvoNor.Controls.UnknownControlCreatedDelegate(this.OnSearchBarUnknownControlAdd);
            this.searchBar.UnknownControlRemove += new SelvoNor.Controls.UnknownControlDelegate(this.OnSearchBarUnknownControlRemove);
            this.searchBar.UnknownControlHasSelection += new SelvoNor.Controls.UnknownControlSelectionDelegate(this.OnSearchBarUnknownControlHasSelection);
            this.searchBar.UnknownControlGetSelection += new SelvoNor.Controls.UnknownControlGetSelectionDelegate(this.OnSearchBarUnknownControlGetSelection);
            this.searchBar.UnknownControlSetSelection += new SelvoNor.Controls.UnknownControlSetSelectionDelegate(this.OnSearchBarUnknownControlSetSelection);
            // 
            // ListBaseView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ListBaseView";
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private SelvoNor.Controls.ContextButtons btnsContextButtons;
        private SelvoNor.Controls.ListView listview;
        private SelvoNor.Controls.DatabasePageDisplay pageDataScroll;
        private SelvoNor.Controls.SearchBar searchBar;
    }
}
