using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Cells;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.EventArguments;
using SelvoNor.Controls.Rows;
using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Base class for list containers containing a <c>SelvoNor.Controls.Listview</c> and <c>Search</c> controls. You get
    /// <c>Add</c>, <c>Edit</c> and <c>Remove</c> menus for free, including a contextbar item for an Add-button.
    /// </summary>
    /// <seealso cref="ListBaseView"/>
    public abstract partial class ListBaseView<T> : ListBaseView where T : DataEntity 
    {
        /// <summary>
        /// Current page of records
        /// </summary>
        List<T> records;

        /// <summary>
        /// Empty when no row should be focused; set by the constructor and replaced by every
        /// selection change, so a reload keeps the row selected only when exactly one row was
        /// selected.
        /// </summary>
        RecordIdentifier selectedID = string.Empty;

        /// <summary>
        /// Holds the stored sort order; it stays null until LoadData(bool) fetches it, so
        /// SaveUserInterface depends on that load having happened first.
        /// </summary>
        private Setting SortSetting { get; set; }

        /// <summary>
        /// Stays null until the search bar raises LoadDefault or SaveAsDefault; saving as default
        /// reads the stored setting first when no load has happened.
        /// </summary>
        private Setting SearchBarSetting { get; set; }

        /// <summary>
        /// Returns the current database connection.
        /// </summary>
        protected abstract IConnectionManager Connection { get; }

        /// <summary>
        /// Returns the callback manager of the appliction.
        /// </summary>
        protected abstract IApplicationCallbacks Framework { get; }


        /// <summary>
        /// Returns <c>true</c> if view or edit buttons are enabled.
        /// </summary>
        /// <remarks>
        /// The edit button is always disabled unless this property returns <c>true</c>.
        /// The edit button will always be enabled when this property returns <c>true</c>
        /// and the row is selected.
        /// </remarks>
        protected abstract bool AllowsView { get; }

        /// <summary>
        /// Returns <c>true</c> if add and delete operations are allowed.
        /// </summary>
        /// <remarks>
        /// The add and delete buttons are always disabled unless this property returns <c>true</c>.
        /// The delete button will always be enabled when this property returns <c>true</c>
        /// and at least one row is selected.
        /// </remarks>
        protected abstract bool AllowsEdit { get; }

        /// <summary>
        /// Returns a unique key identifying the list.
        /// </summary>
        /// <remarks>
        /// This key is used to enable the datamodel event mechanism.
        /// </remarks>
        protected abstract string ListKey { get; }

        /// <summary>
        /// Returns the name of the list.
        /// </summary>
        /// <remarks>
        /// This string is used for the main header text.
        /// </remarks>
        protected abstract string ListName { get; }

        /// <summary>
        /// Returns an icon representing the list.
        /// </summary>
        /// <remarks>
        /// This icon is used in the main header.
        /// </remarks>
        protected abstract Image ListIcon { get; }

        /// <summary>
        /// Override to add columns to the list.
        /// </summary>
        protected abstract void AddColumns();

        /// <summary>
        /// Returns the names of the columns this list has
        /// </summary>
        protected abstract String[] Columns { get; }

        /// <summary>
        /// Override to load data records given a sort column and searching
        /// parameters from the searchbar.
        /// </summary>
        /// <param name="sortColumn">
        /// Column to sort by. This column is guaranteed to exist.
        /// </param>
        /// <returns>A list of <c>T</c> objects.</returns>
        protected abstract List<T> LoadData(string sortColumn);

        /// <summary>
        /// Override this method to populate a row to be added to the listview
        /// </summary>
        /// <param name="row">
        /// The row to populate. Tag will be set to object.
        /// </param>
        /// <param name="record">The current record to add</param>
        protected abstract void PopulateRow(Row row, T record);

        /// <summary>
        /// Used when adding a new record
        /// </summary>
        protected abstract void AddNew();

        /// <summary>
        /// Used when editing a record
        /// </summary>
        /// <param name="id">
        /// The identifier of the record to edit.
        /// Row's tag is set to this value.
        /// </param>
        protected abstract void Edit(RecordIdentifier id);

        /// <summary>
        /// Used when deleting a record
        /// </summary>
        /// <param name="id">The identifier of the record to delete.</param>
        protected abstract bool Delete(RecordIdentifier id);
        protected abstract bool Delete(List<RecordIdentifier> ids);

        /// <summary>
        /// Used when editing a record
        /// </summary>
        /// <param name="record">
        /// The record to edit.
        /// The row's tag is set to this value.
        /// </param>
        protected abstract void Edit(T record);

        /// <summary>
        /// Used when deleting a record
        /// </summary>
        /// <param name="record">The record to delete.</param>
        protected abstract bool Delete(T record);
        protected abstract bool Delete(List<T> records);

        /// <summary>
        /// This method is called just before a context menu is shown
        /// </summary>
        /// <param name="contextMenuStrip">The context menu to use</param>
        /// <param name="listView">The current listview</param>
        protected abstract void NotifyFramework(ContextMenuStrip contextMenuStrip, SelvoNor.Controls.ListView listView);

        /// <summary>
        /// This id will be used when saving the user interface settings.
        /// </summary>
        protected abstract Guid SortSettingID { get; }

        /// <summary>
        /// This id will be used when saving the user interface settings for the search bar.
        /// </summary>
        protected abstract Guid SearchBarSettingID { get; }

        /// <summary>
        /// Makes sure AddColumns runs only once per instance, on the first load; later loads reuse
        /// the columns already built.
        /// </summary>
        bool columnsInitialized;

        /// <summary>
        /// Use this constructor to force the list box to focus on a certain row when it appears.
        /// </summary>
        /// <param name="selectedID">The ID of the row to focus on.</param>
        protected ListBaseView(RecordIdentifier selectedID) 
            : this() 
        {
            // Only matches a row whose tag equals this identifier when the rows are tagged by ID.
            this.selectedID = selectedID;
        }

        /// <summary>
        /// Create a list based dataview with add, remove and edit context menus.
        /// </summary>
        public ListBaseView()
        {
            InitializeComponent();
            // Abstract members such as AllowsEdit are called from this constructor, so overrides
            // run before the derived constructor body and cannot rely on fields it sets.
            Attributes = Enums.ViewAttributes.Buttons;

            // Items are built fresh on every Opening, so the strip starts empty.
            listview.ContextMenuStrip = new ContextMenuStrip();
            listview.ContextMenuStrip.Opening += new CancelEventHandler(OnListViewOpening);

            ReadOnly = !AllowsEdit;
            btnsContextButtons.AddButtonEnabled = !ReadOnly;

            // Both bars start hidden; EnableSearchBar and EnablePagedView turn them on later.
            searchBar.Visible = false;
            pageDataScroll.Visible = false;

            pageDataScroll.Reset();

            // The list grows upward into the search bar's space and downward into the paging bar's
            // space. For example, a list at Y 60 with a search bar at Y 30 and a 25 pixel paging
            // bar gains 30 + 25 = 55 pixels.
            listview.Height = listview.Height + (listview.Location.Y - searchBar.Location.Y) + pageDataScroll.Height;
            listview.Location = new Point(listview.Location.X, searchBar.Location.Y);
        }

        /// <summary>
        /// Always false, so the per-row delete icon column in LoadData is never added.
        /// </summary>
        protected bool SupportMultiRowDelete
        {
            get { return false; }
        }

        /// <summary>
        /// Decides how row tags are cast in the edit and delete handlers. Note that LoadData always
        /// stores record.ID as the tag.
        /// </summary>
        protected virtual ListRowTag RowTag
        {
            get { return ListRowTag.ID; }
        }

        /// <summary>
        /// Returns the name of the list.
        /// </summary>
        /// <remarks>
        /// This string is used for the main header text.
        /// </remarks>
        protected override string LogicalContextName
        {
            get { return ListName; }
        }

        /// <summary>
        /// Returns an empty identifier, since a list does not represent a single record.
        /// </summary>
        public override RecordIdentifier ID
        {
            get { return RecordIdentifier.Empty; }
        }

        /// <summary>
        /// Call this to enable the search bar.
        /// </summary>
        protected void EnableSearchBar()
        {
            searchBar.Visible = true;
            searchBar.BuddyControl = listview;

            // The list is not shifted back down here, so the search bar shares the space the
            // constructor gave to the list.
            searchBar.FocusFirstInput();
        }


        protected List<SearchParameterResult> SearchParameterResults
        {
            get
            {
                return searchBar.SearchParameterResults;
            }
        }

        /// <summary>
        /// Override this to setup search parameters.
        /// </summary>
        protected virtual void OnSearchBarSetupConditions(object sender, EventArgs e)
        {
        }

        private void OnSearchBarSearchClicked(object sender, EventArgs e)
        {
            // Runs a new query with the current search parameters, from the first page as after a
            // header click.
            pageDataScroll.Reset();

            ShowProgress(delegate { LoadData(); }, GetLocalizedSearchingText());
        }

        private void OnSearchBarSaveAsDefault(object sender, EventArgs e)
        {
            string searchSetting = searchBar.LayoutStringWithData;
            SearchBarSetting = SearchBarSetting ?? Connection.Settings.GetLongSetting(Connection, SearchBarSettingID, SelvoNor.DataLayer.GenericConnector.DataEntities.SettingType.UISetting, string.Empty);

            // Writes to the database only when the layout has changed, but the saving notice is
            // shown either way.
            if (SearchBarSetting.LongUserSetting != searchSetting)
            {
                SearchBarSetting.LongUserSetting = searchSetting;
                SearchBarSetting.UserSettingExists = true;
                Connection.Settings.SaveSetting(Connection, SearchBarSettingID, SettingsLevel.User, SearchBarSetting);
            }

            ShowTimedProgress(searchBar.GetLocalizedSavingText());
        }

        private void OnSearchBarLoadDefault(object sender, EventArgs e)
        {
            SearchBarSetting = Connection.Settings.GetLongSetting(Connection, SearchBarSettingID, SelvoNor.DataLayer.GenericConnector.DataEntities.SettingType.UISetting, string.Empty);

            // Leaves the search bar as it is when no setting is stored or the stored setting is
            // empty.
            if (SearchBarSetting != null && SearchBarSetting.LongUserSetting != string.Empty)
            {
                searchBar.LoadFromSetupString(SearchBarSetting.LongUserSetting);
            }
        }

        protected virtual void OnSearchBarUnknownControlAdd(object sender, UnknownControlCreateArguments args)
        {

        }

        protected virtual void OnSearchBarUnknownControlRemove(object sender, UnknownControlArguments args)
        {
        }

        protected virtual void OnSearchBarUnknownControlHasSelection(object sender, UnknownControlSelectionArguments args)
        {
        }

        protected virtual void OnSearchBarUnknownControlGetSelection(object sender, UnknownControlSelectionArguments args)
        {
        }

        protected virtual void OnSearchBarUnknownControlSetSelection(object sender, UnknownControlSelectionArguments args)
        {
        }

        /// <summary>
        /// Call this to enable the page scroll.
        /// </summary>
        protected void EnablePagedView(string displayText, int pageSize)
        {
            // Shrinks the list only on the first call, so calling this again does not take the
            // paging bar's height off twice.
            pageDataScroll.PageSize = pageSize;

            if (pageDataScroll.Visible == false)
            {
                listview.Height -= pageDataScroll.Height;
            }

            pageDataScroll.Visible = true;
            
            // A null text keeps the display text already set.
            if (displayText != null)
            {
                pageDataScroll.DisplayText = displayText;
            }
        }

        /// <summary>
        /// Returns the record on the current page that must be displayed first.
        /// </summary>
        protected int StartRecord
        {
            get { return pageDataScroll.StartRecord; }
        }

        /// <summary>
        /// Returns the record that must be last on the current page that should be displayed.
        /// </summary>
        protected int EndRecord
        {
            get { return pageDataScroll.EndRecord; }
        }

        void OnPageScrollPageChanged(object sender, EventArgs e)
        {
            ShowProgress(delegate {
                LoadData();
            }, GetLocalizedSearchingText());
        }

        protected virtual int DefaultSortColumn
        {
            get { return 0; }
        }

        /// <summary>
        /// Writes only when the sort has changed since the last LoadData(bool), which keeps
        /// unneeded database writes down.
        /// </summary>
        public override void SaveUserInterface()
        {
            string sortSetting = listview.SortSetting;

            if (sortSetting != SortSetting.Value)
            {
                SortSetting.Value = sortSetting;
                SortSetting.UserSettingExists = true;

                Connection.Settings.SaveSetting(Connection, SortSettingID, SettingsLevel.User, SortSetting);
            }
        }

        /// <summary>
        /// Called when the add button has been clicked.
        /// </summary>
        void OnAddButtonClicked(object sender, EventArgs e)
        {
            AddNew();
        }

        /// <summary>
        /// Called when the edit button has been clicked.
        /// </summary>
        void OnEditButtonClicked(object sender, EventArgs e)
        {
            // Only the first selected row is edited, and the edit button is enabled only when
            // exactly one row is selected. A tag of the wrong type makes the cast throw.
            switch(RowTag) 
            {
                case ListRowTag.ID:
                    Edit((RecordIdentifier) listview.Selection[0].Tag);
                    break;
                case ListRowTag.DataEntity:
                    Edit((T) listview.Selection[0].Tag);
                    break;
            }
        }

        /// <summary>
        /// Called when the remove button has been clicked.
        /// </summary>
        void OnRemoveButtonClicked(object sender, EventArgs e)
        {
            bool dataDeleted = false;
            // One selected row goes to the single-record overload, and any other count, zero
            // included, goes to the list overload.
            if (listview.Selection.Count == 1)
            {
                switch (RowTag)
                {
                    case ListRowTag.ID:
                        dataDeleted = Delete((RecordIdentifier) listview.Selection[0].Tag);
                        break;
                    case ListRowTag.DataEntity:
                        dataDeleted = Delete((T) listview.Selection[0].Tag);
                        break;
                }
                    
            }
            else
            {
                List<RecordIdentifier> ids = new List<RecordIdentifier>();
                List<T> entities = new List<T>();
                for (int i = 0 ; i < listview.Selection.Count ; i++)
                {
                    switch (RowTag)
                    {
                        case ListRowTag.ID:
                            ids.Add((RecordIdentifier)listview.Selection[i].Tag);
                            break;
                        case ListRowTag.DataEntity:
                            entities.Add((T)listview.Selection[i].Tag);
                            break;
                    }
                }

                switch (RowTag)
                {
                    case ListRowTag.ID:
                        dataDeleted = Delete(ids);
                        break;
                    case ListRowTag.DataEntity:
                        dataDeleted = Delete(entities);
                        break;
                }
            }

            // Reloads, and rereads the sort setting, only when the override reports that a
            // deletion happened.
            if (dataDeleted)
            {
                LoadData(false);
            }
        }

        protected override void OnSetupContextBarItems(ContextBarItemConstructionArguments arguments)
        {
            // The Add item is offered only in this view's own Actions category, with a sort
            // position of 10.
            if (arguments.CategoryKey == GetType() + "." + "Actions" && AllowsEdit)
            {
                arguments.Add(new ContextBarItem(Resources.Add, btnsContextButtons.AddButtonImage, OnAddButtonClicked), 10);
            }
        }

        void OnListViewItemsSelectionChanged(object sender, EventArgs e)
        {
            // This cast requires the row tags to be RecordIdentifier values, which LoadData always
            // stores.
            selectedID = (listview.Selection.Count == 1) ? (RecordIdentifier) listview.Selection[0].Tag : string.Empty;

            btnsContextButtons.EditButtonEnabled = listview.Selection.Count == 1 && AllowsView;
            btnsContextButtons.RemoveButtonEnabled = listview.Selection.Count >= 1 && AllowsEdit;
        }

        void OnListViewOpening(object sender, CancelEventArgs e)
        {
            // Menu items are rebuilt each time, so their enabled state follows the current button
            // state and NotifyFramework gets a fresh strip.
            ContextMenuStrip ctx = listview.ContextMenuStrip;
            ctx.Items.Clear();

            ExtendedMenuitem menuItem = new ExtendedMenuitem(Resources.Edit, 100, OnEditButtonClicked) {Image = btnsContextButtons.EditButtonImage, Enabled = btnsContextButtons.EditButtonEnabled, Default = true};
            ctx.Items.Add(menuItem);

            menuItem = new ExtendedMenuitem(Resources.Add, 200, OnAddButtonClicked) { Image = btnsContextButtons.AddButtonImage, Enabled = btnsContextButtons.AddButtonEnabled };
            ctx.Items.Add(menuItem);

            menuItem = new ExtendedMenuitem(Resources.Delete, 300, OnRemoveButtonClicked) { Image = btnsContextButtons.RemoveButtonImage, Enabled = btnsContextButtons.RemoveButtonEnabled };
            ctx.Items.Add(menuItem);

            NotifyFramework(listview.ContextMenuStrip, listview);

            // Cancels the menu when NotifyFramework has removed every item.
            e.Cancel = ctx.Items.Count == 0;
        }


        void OnListViewHeaderClicked(object sender, ColumnEventArgs args)
        {
            // Clicking the current sort column flips the direction, and clicking any other column
            // sorts it ascending.
            if(listview.SortColumn == args.Column)
            {
                listview.SetSortColumn(args.Column, !listview.SortedAscending);
            }
            else
            {
                listview.SetSortColumn(args.Column, true);
            }

            // Goes back to the first page, because the page contents change under the new sort
            // order.
            pageDataScroll.Reset();

            ShowProgress(delegate
                {
                    LoadData();
                }, GetLocalizedSearchingText());
        }

        void OnListViewRowDoubleClick(object sender, RowEventArgs args)
        {
            // Double-click follows the same rules as the edit button, so it does nothing unless
            // exactly one row is selected and AllowsView is true.
            if (btnsContextButtons.EditButtonEnabled)
            {
                OnEditButtonClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fired by the per-row delete icon. The result of the delete is ignored, so no reload
        /// follows here.
        /// </summary>
        void OnListViewCellAction(object sender, CellEventArgs args)
        {
            switch(RowTag)
            {
                case ListRowTag.ID:
                    Delete((RecordIdentifier) listview.Row(args.RowNumber).Tag);
                    break;
                case ListRowTag.DataEntity:
                    Delete((T) listview.Row(args.RowNumber).Tag);
                    break;
            }
        }

        /// <summary>
        /// Adds a column to the list.
        /// </summary>
        /// <param name="caption">Columns caption (header).</param>
        /// <param name="width">Width of column.</param>
        /// <param name="autoSize">True if auto size is enabled (takes less space available).</param>
        /// <param name="clickable">True if user may click the header of the column.</param>
        protected SelvoNor.Controls.Columns.Column AddColumn(string caption, short width, bool autoSize, bool clickable)
        {
            // A MaximumWidth of 0 together with a MinimumWidth of 10 applies to every column added
            // this way.
            Column newColumn = new Column
                                   {
                                       AutoSize = autoSize,
                                       Clickable = clickable,
                                       DefaultStyle = null,
                                       MaximumWidth = 0,
                                       MinimumWidth = 10,
                                       Sizable = true,
                                       Tag = null,
                                       Width = width,
                                       HeaderText = caption
                                   };
            
            listview.Columns.Add(newColumn);
            return newColumn;
        }

        protected override void LoadData(bool isRevert)
        {
            // If no setting is stored, the default sorts by column 1 ascending.
            SortSetting = Connection.Settings.GetSetting(Connection, SortSettingID, SelvoNor.DataLayer.GenericConnector.DataEntities.SettingType.UISetting, listview.CreateSortSetting(1, true));

            listview.SortSetting = SortSetting.Value;

            HeaderText = ListName;
            HeaderIcon = ListIcon;

            // Loading the header, icon and sort setting runs first; the rows are then fetched
            // under the progress display.
            ShowProgress(delegate { LoadData();}, GetLocalizedSearchingText());
        }

        public override void OnDataChanged(DataEntityChangeType changeAction, string objectName, RecordIdentifier changeIdentifier, object param)
        {
            // Reloads only for change events whose object name matches ListKey.
            if (objectName.Equals(ListKey))
            {
                ShowProgress(delegate { LoadData();}, GetLocalizedSearchingText());
            }
        }

        void LoadData()
        {
            // Rows are cleared before the columns are built, so every reload starts with an empty
            // list.
            listview.ClearRows();

            // The names are read by position, so their order must match the order in which
            // AddColumns adds the columns.
            string[] cols = Columns;

            if (!columnsInitialized)
            {
                columnsInitialized = true;

                listview.Columns.Clear();

                AddColumns();
            }

            // DefaultSortColumn must be a valid index into the columns that AddColumns created.
            if (listview.SortColumn == null)
            {
                listview.SetSortColumn(listview.Columns[DefaultSortColumn], true);
            }

            // "none" is passed when the sort column has no matching name in Columns. For example,
            // column 2 with names {"ID","Name","Price"} in descending order gives "Price
            // Descending".
            string columnSortString = "none";
            int sortIndex = listview.Columns.IndexOf(listview.SortColumn);
            if (sortIndex >= 0 && sortIndex < cols.Length)
            {
                columnSortString = cols[sortIndex] + (listview.SortedAscending ? " Ascending" : " Descending");
            }

            records = LoadData(columnSortString);

            if (pageDataScroll.Visible)
            {
                // The paging control gets the loaded records before the rows are added.
                pageDataScroll.RefreshState(records);
            }

            Row row;

            bool allowsEdit = AllowsEdit;
            
            foreach (T record in records)
            {
                row = new Row();
                PopulateRow(row, record);

                if (SupportMultiRowDelete)
                {
                    if (allowsEdit)
                    {
                        IconButton ib = new IconButton(Framework.GetImage(ImageEnum.EmbeddedListDelete), Resources.Delete);
                        row.AddCell(new IconButtonCell(ib, IconButtonCell.IconButtonIconAlignmentEnum.Center,
                                                       string.Empty, true));
                    }
                    else
                        row.AddText(string.Empty);
                }

                // Overwrites any tag set by PopulateRow, so the tag is always the record's ID.
                row.Tag = record.ID;
                listview.AddRow(row);

                // A matching row is selected as soon as it is added; the selection event is raised
                // by hand after the loop.
                if (selectedID == (RecordIdentifier) row.Tag)
                {
                    listview.Selection.Set(listview.RowCount - 1);
                }
            }

            // Brings the selected ID and button states up to date with the rows just loaded.
            OnListViewItemsSelectionChanged(this, EventArgs.Empty);

            listview.AutoSizeColumns(true);
            // Every path through ShowProgress relies on this call to close the progress display.
            HideProgress();
        }
    }
}
