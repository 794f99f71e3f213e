using System;
using System.Linq;
using System.Windows.Forms;

using SelvoNor.Controls.Cells;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.EventArguments;
using SelvoNor.Controls.Rows;
using SelvoNor.DataLayer.BusinessObjects;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.Controls
{

    /// <summary>
    /// The CheckBoxSelectionListPanel control is a special panel designed to be embedded in a drop-down form
    /// It can be used to select multiple data entities that have names using check boxes.
    /// </summary>
    /// <remarks>Implements the <see cref="System.Windows.Forms.UserControl" />
    /// <seealso cref="System.Windows.Forms.UserControl" />
    /// <seealso cref="IControlClosable" /></remarks>
    public partial class CheckBoxSelectionListPanel : UserControl, IControlClosable
    {
        /// <summary>
        /// Set while rows are built or changed in bulk, so lvItems_CellAction ignores cell changes
        /// made by code and only user clicks update the model and the parent form.
        /// </summary>
        private bool lockEvents;
        /// <summary>
        /// Only one of selection and searchFlags is set, by whichever public constructor ran; every
        /// handler branches on the one that is not null.
        /// </summary>
        private DataEntitySelectionList selection;
        private ItemSearchFlagSelectionList searchFlags;
        /// <summary>
        /// Scratch row reused while the constructors build the list.
        /// </summary>
        private Row lvRow;
        
        /// <summary>
        /// Initialises the CheckBoxSelectionListPanel with the selection data, containing all the information about the items and whether they've been selected
        /// </summary>
        /// <param name="selection">A <see cref="DataEntitySelectionList" /> object containing all the entites and selections</param>
        public CheckBoxSelectionListPanel(DataEntitySelectionList selection)
            : this()
        {
            // Rows are added in Entities order, so row N always maps to entry N of the selection.
            int index = 0;
            this.selection = selection;
            lockEvents = true;
            foreach (DataEntity entity in selection.Entities)
            {
                lvRow = new Row();
                lvRow.AddCell(new CheckBoxCell(entity.Text, selection.IsSelected(index)));
                // Only this constructor stores the entity on the row; rows built from search flags
                // have no Tag.
                lvRow.Tag = entity;
                lvItems.AddRow(lvRow);

                index++;
            }
            lvItems.AutoSizeColumns();
            lockEvents = false;
        }

        /// <summary>
        /// Initialises the CheckBoxSelectionListPanel with the flags data, containing all the information about the item search flags
        /// </summary>
        /// <param name="flags">A <see cref="ItemSearchFlagSelectionList" /> object containing all the entites and selections</param>
        public CheckBoxSelectionListPanel(ItemSearchFlagSelectionList flags)
            : this()
        {
            searchFlags = flags;
            lockEvents = true;
            foreach (SearchFlagEntity entity in flags.Entities)
            {
                lvRow = new Row();
                // ThreeState lets a flag cell hold a third state besides checked and unchecked.
                lvRow.AddCell(new CheckBoxCell
                {
                    ThreeState = entity.EnableThreeState,
                    CheckState = entity.Value,
                    Text = entity.Text
                });

                lvItems.AddRow(lvRow);
            }
            lvItems.AutoSizeColumns();
            lockEvents = false;

            
        }

        /// <summary>
        /// When built this way, both data fields stay null, so the buttons and clicks change no
        /// model.
        /// </summary>
        internal CheckBoxSelectionListPanel()
            : base()
        {
            //Needed for the designer, which requires the parameterless constructor.

            InitializeComponent();
        }

        /// <summary>
        /// Triggered when the drop-down form is requesting the control to be cleared of selection
        /// </summary>
        public event EventHandler RequestClear;

        /// <summary>
        /// Triggered when when the drop-down form is requesting the control no longer recommends to apply a changed selection.
        /// </summary>
        public event EventHandler RequestNoChange;
        
        /// <summary>
        /// Sets the <see cref="SelectNoneAllowed"/> property to show and hide the "Select None" button
        /// </summary>
        /// <value><c>true</c> if [select none allowed]; otherwise, <c>false</c>.</value>
        [System.ComponentModel.DefaultValue(false)]
        public bool SelectNoneAllowed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [no change allowed].
        /// </summary>
        /// <value><c>true</c> if [no change allowed]; otherwise, <c>false</c>.</value>
        public bool NoChangeAllowed { get; set; }

        /// <summary>
        /// Shuts down the CheckBoxSelectionListPanel and detaches events if any were attached
        /// </summary>
        public void OnClose()
        {
            // Only RequestClear subscribers are detached here.
            RequestClear = null;
        }

        /// <summary>
        /// Returns a reference to itself because the control derives from the Panel Windows Forms control.
        /// </summary>
        /// <value>The embedded control.</value>
        public System.Windows.Forms.Control EmbeddedControl
        {
            get
            {
                return this;
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            int index = 0;

            lockEvents = true;
            // Row position in lvItems equals the index in selection because rows were added in the
            // same order.
            foreach (Row row in lvItems.Rows)
            {
                ((CheckBoxCell)row[0]).Checked = true;
                if (selection != null)
                {
                    selection.SetSelection(index, true);
                }
                index++;
            }
            if (searchFlags != null)
            {
                searchFlags.SelectAll();
            }
            // The cells were changed with events locked, so the list is repainted by hand.
            lvItems.Refresh();
            lockEvents = false;

            // The panel must be hosted in a DropDownForm: another form makes the cast throw, and
            // no form gives a null reference below.
            DropDownForm parentForm = (DropDownForm)this.FindForm();
            if (selection != null)
            {
                parentForm.SelectedData = selection;
            }
            else if (searchFlags != null)
            {
                parentForm.SelectedData = searchFlags;
            }
            parentForm.SelectionDirty = true;
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            int index = 0;

            lockEvents = true;
            foreach (Row row in lvItems.Rows)
            {
                ((CheckBoxCell)row[0]).Checked = false;
                if (selection != null)
                {
                    selection.SetSelection(index, false);
                }
                index++;
            }
            if (searchFlags != null)
            {
                searchFlags.SelectNone();
            }
            lvItems.Refresh();
            lockEvents = false;

            DropDownForm parentForm = (DropDownForm)this.FindForm();
            if (selection != null)
            {
                parentForm.SelectedData = selection;
            }
            else if (searchFlags != null)
            {
                parentForm.SelectedData = searchFlags;
            }
            parentForm.SelectionDirty = true;
        }

        /// <summary>
        /// Closing hands the current data back but leaves SelectionDirty as it was.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DropDownForm parentForm = (DropDownForm)this.FindForm();
            if (selection != null)
            {
                parentForm.SelectedData = selection;
            }
            else if (searchFlags != null)
            {
                parentForm.SelectedData = searchFlags;
            }
            parentForm.Close();
        }

        private void lvItems_CellAction(object sender, CellEventArgs args)
        {
            // Skips changes made while lockEvents is set, and cells that are not check boxes.
            if (args.Cell is CheckBoxCell && !lockEvents)
            {
                if (selection != null)
                {
                    selection.SetSelection(args.RowNumber, ((CheckBoxCell)args.Cell).Checked);
                }
                else if (searchFlags != null)
                {
                    // RowNumber indexes Entities in the order rows were added; the array is a copy
                    // of the list, but its elements are the same entity objects, so the flag
                    // itself changes.
                    searchFlags.Entities.ToArray()[args.RowNumber].Value = ((CheckBoxCell)args.Cell).CheckState;
                }

                DropDownForm parentForm = (DropDownForm)this.FindForm();
                if (selection != null)
                {
                    parentForm.SelectedData = selection;
                }
                else if (searchFlags != null)
                {
                    parentForm.SelectedData = searchFlags;
                }
                parentForm.SelectionDirty = true;
            }

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Puts focus on the list at once so the keyboard works as soon as the panel shows.
            lvItems.Focus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus received by the panel on to the list.
            lvItems.Focus();
        }
    
    }
}
