using System;
using System.Collections.Generic;
using System.Drawing;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.Rows;

namespace SelvoNor.Controls.Cells
{
	/// <summary>
	/// This cell when clicked on/tabbed to/selected will expand and show the collapsable content in full.  It is advisable to link the subruns to the 
    /// main run using information that is inside the actual rows themselves, not the parent row data or Row collection.
	/// </summary>
    /// <seealso cref="SelvoNor.Controls.Cells.VirtualCollapsableCell" />
	public class CollapsableCell : VirtualCollapsableCell
	{
        /// <summary>
        /// Constructs a collapsable cell that has to be filled with information after construction.
        /// </summary>
		public CollapsableCell()
		{
			// This constructor leaves Rows and Columns unset, so expanding the cell does nothing
			// until AddSubRows supplies them.
			Rows = null;
			Columns = null;
			this.SubsetID = Guid.NewGuid();
            // -1 tells OnExpand to fall back to the list's default row height for the header row.
            this.HeaderRowHeight = -1;
		}

        /// <summary>
        /// Constructs a collapsable cell that has to be filled with information after construction.
        /// </summary>
        /// <param name="collapsed"></param>
        public CollapsableCell(bool collapsed)
            : this()
        {
            this.Collapsed = collapsed;
        }

        /// <summary>
        /// Constructs a collapsable cell with text in it.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="collapsed"></param>
        public CollapsableCell(string text, bool collapsed)
            : this()
        {
            this.text = text;
            this.Collapsed = collapsed;
        }

        /// <summary>
        /// Constructs a collapsable cell with an image.  This next to the text, if any.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="collapsed"></param>
        public CollapsableCell(string text, Image image, bool collapsed)
            : this()
        {
            this.text = text;
            this.image = image;
            this.Collapsed = collapsed;
        }
        
        /// <summary>
        /// Constructs a collapsable cell based on the supplied collection of rows and columns.
        /// </summary>
        /// <param name="columns">Specifies the columns used in the cell</param>
        /// <param name="rows">Defines the subruns that when expanded are supplied..</param>
		public CollapsableCell(ColumnCollection columns, List<SubRow> rows)
		{		
			// This chain does not go through the parameterless constructor, so HeaderRowHeight
			// is set to -1 here too, giving the header row the list's default height.
			this.HeaderRowHeight = -1;
			PartSize = Size.Empty;
			Collapsed = true;
			Rows = rows;
			Columns = columns;
			// Every cell gets its own SubsetID; its child rows are tied to it by being given this
			// same ID.
			this.SubsetID = Guid.NewGuid();
		}

        /// <summary>
        /// Constructs a collapsable cell based on the supplied collection of rows and columns, and a collapse state that defines if the cell starts expanded or collapsed.
        /// </summary>
        /// <param name="columns">Specifies the columns used in the cell</param>
        /// <param name="rows">Defines the subruns that when expanded are supplied.</param>
        /// <param name="collapsed">Defines if the cell initially is collapsed (true) or expanded.</param>
        public CollapsableCell(ColumnCollection columns, List<SubRow> rows, bool collapsed)
            : this(columns, rows)
        {
            this.Collapsed = collapsed;
        }

        /// <summary>
        /// Constructs a collapsable cell based on the supplied collection of rows and columns, a collapse state that defines if the cell starts expanded or collapsed and a text.
        /// </summary>
        /// <param name="columns">Specifies the columns used in the cell</param>
        /// <param name="rows">Defines the subruns that when expanded are supplied.</param>
        /// <param name="text">Sets the text in the cell.</param>
        /// <param name="collapsed">Defines if the cell initially is collapsed (true) or expanded.</param>
        public CollapsableCell(ColumnCollection columns, List<SubRow> rows, string text, bool collapsed)
            : this(columns, rows)
        {
            this.text = text;
            this.Collapsed = collapsed;
        }

        /// <summary>
        /// Constructs a collapsable cell based on the supplied collection of rows and columns, a collapse state that defines if the cell starts expanded or collapsed and a text and an image.
        /// </summary>
        /// <param name="columns">Specifies the columns used in the cell</param>
        /// <param name="rows">Defines the subruns that when expanded are supplied.</param>
        /// <param name="text">Sets the text in the cell.</param>
        /// <param name="image">Supplies an image used in the cell. This in addition to all other information in the cell.</param>
        /// <param name="collapsed">Defines if the cell initially is collapsed (true) or expanded.</param>
        public CollapsableCell(ColumnCollection columns, List<SubRow> rows, string text, Image image, bool collapsed)
            : this(columns, rows)
        {
            this.text = text;
            this.image = image;
            this.Collapsed = collapsed;
        }

        /// <summary>
        /// Gets or sets the columns used in the expanded part of the cell.  These should be the same columns that the listview uses, .e.g. what 
        /// ColumnCollection the ListView has.
        /// </summary>
        /// <value>The columns to be used</value>
		public ColumnCollection Columns
		{
            get;
            set;
		}

        /// <summary>
        /// Gets or sets the collections of rows that will be used in the expanded section of the cell.
        /// </summary>
        /// <value>The rows to be used.</value>
		public List<SubRow> Rows
		{
			get;
            set;
		}

        /// <summary>
        /// A unique ID that identifies this collapsable cell as unique.  To connect this cell to the subrows, the subrows need to know this ID of this cell.
        /// </summary>
        /// <value>The unique ID that determines the identity of this particular collapsable cell.</value>
		public Guid SubsetID
		{
			get;
            set;
		}

        /// <summary>
        /// Adds a list of rows and columns.  If this is called after the cell has been created, then it will connect together a bunch of variables.  The SubsetID will be
        /// OK and so this will then connect this together with the proper subrows.  The CollapsableCell will handle all the work when the cell is expanded or collapsed
        /// further.
        /// </summary>
        /// <param name="columns">The columns that the subrows will use.</param>
        /// <param name="rows">The rows that will be used as subrows.</param>
        public void AddSubRows(ColumnCollection columns, List<SubRow> rows)
		{
			// Replacing the lists does not touch rows that are already shown; a cell that is
			// currently expanded still removes its old rows on collapse by their SubsetID.
			Rows = rows;
			Columns = columns;
		}

        /// <summary>
        /// Clears all the subrows and columns by setting them to null.  All saved references are discarded.
        /// </summary>
        public void ClearSubRows()
        {
            Rows = null;
            Columns = null;
        }

        /// <summary>
        /// Gets or sets the height used in the header row.  If the value is negative, the normal height set by the
        /// row defaults in the parent ListView is used.
        /// </summary>
        /// <value>A value that is the height of the header row.</value>
        public sbyte HeaderRowHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Collapses the cell in the view, removing its subrows.
        /// </summary>
        /// <param name="ownerListView">The listview that owns this cell.</param>
        /// <param name="rowNumber">The row number of this cell in the listview.</param>
        protected override void OnCollapse(ListView ownerListView, int rowNumber)
        {
            // Removal stops at the first row that is not a SubRow of this cell's SubsetID, so only
            // the contiguous block directly below this row is taken out; child rows separated from
            // it by any other row stay in the view.
            for(int i = rowNumber + 1; i < ownerListView.Rows.Count; i++)
            {
                Row r = ownerListView.Rows[i];
                if (r is SubRow)
                {
                    if(((SubRow)r).SubsetID == this.SubsetID)
                    {
                        // The header row inserted on expand carries the same SubsetID, so it is
                        // removed here too, provided HeaderRow is a SubRow; otherwise the loop
                        // would stop at the header and leave the children in place.
                        ownerListView.RemoveRow(i);
                        // RemoveRow shifts the following rows up by one, so the index is stepped
                        // back to examine the row that now sits at position i.
                        i--;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Reached whether the loop stopped at another row or ran off the end of the list.
            ownerListView.OnCollapseRow(rowNumber);
        }

        /// <summary>
        /// Expands the cell in the view.
        /// </summary>
        /// <param name="ownerListView">The listview that owns this cell.</param>
        /// <param name="rowNumber">The row number of this cell in the listview.</param>
        protected override void OnExpand(ListView ownerListView, int rowNumber)
        {
			Style subRowStyle = new Style(ownerListView.DefaultStyle);
			subRowStyle.BorderColor = Color.LightGray;
			subRowStyle.BorderRight = true;

			// The owner is notified before any child rows are inserted, so rowNumber still refers
			// to this cell's row at that point.
			ownerListView.OnExpandRow(rowNumber);

			HeaderRow hr = new HeaderRow(Columns);
			hr.SubsetID = this.SubsetID;
            // A negative HeaderRowHeight means the list's DefaultRowHeight is used; for example,
            // -1 from the parameterless constructor gives the default height, while 0 gives a
            // zero-height header.
            hr.Height = this.HeaderRowHeight < 0 ? ownerListView.DefaultRowHeight : this.HeaderRowHeight;

			// When Columns is null, neither the header nor the child rows are inserted, even if
			// Rows has content.
			if (this.Columns != null)
			{
				foreach (Column c in Columns)
				{
					Cell newCell = new Cell(c.Header.Text, subRowStyle);
					hr.AddCell(newCell);
				}

				ownerListView.InsertRow(rowNumber + 1, hr);

				// Child rows go below the header: the header sits at rowNumber + 1, so the first
				// child lands at rowNumber + 2, and each following child lands one position
				// further down.
				int index = rowNumber + 2;
			
				if (this.Rows != null)
				{
					foreach (SubRow sr in this.Rows)
					{
						// Every child row is stamped with this cell's SubsetID so that OnCollapse
						// can recognise it and remove it later.
						sr.SubsetID = this.SubsetID;
						ownerListView.InsertRow(index, sr);
						index++;
					}
				}
			}			
		}

        /// <summary>
        /// Automatically sizes the columns contained in this collection, based on the size of the headers, and then the content.  Note that this only sizes the
        /// columns that are set to autosize already.  This should be called before the collapsable cell is gonnae be used or during a state change in the view when
        /// the collapsable cell is introduced.
        /// </summary>
        /// <param name="ownerListView">The listview that owns the columns.  This is needed to measure the content.</param>
        /// <returns>The width in pixels that the total of the columns will be using.  This is useful if you want to set the parent listview column to any specific size if needed.  This width is the total width of all the columns plus
        /// 16 pixels to ensure that the scrollbar never has to be used in the child rows.</returns>
        public int AutoSizeColumns(ListView ownerListView)
        {
            List<int> autoSizingColumns = new List<int>();
            // The total starts at 16 pixels of slack so the child rows never need a scrollbar;
            // with fixed columns of 100 and 50 and no autosizing columns, the result is 166.
            int totWidth = 16;

            // Columns must not be null here; Rows must also be non-null whenever at least one
            // column autosizes.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                if (this.Columns[i].AutoSize)
                {
                    autoSizingColumns.Add(i);
                }
                else
                {
                    totWidth += this.Columns[i].Width;
                }
            }

            if (autoSizingColumns.Count > 0)
            {
                using (Graphics gr = Graphics.FromImage(ownerListView.measureImage))
                {
                    int i;
                    for (i = 0; i < autoSizingColumns.Count; i++)
                    {
                        Column col = this.Columns[autoSizingColumns[i]];
                        // The header width sets the starting width, which is never below
                        // MinimumWidth; a MaximumWidth of zero or less means the width is
                        // uncapped.
                        col.Width = Math.Max((short)col.Header.MeasureWidth(gr, col, ownerListView.DefaultStyle), col.MinimumWidth);
                        if (col.MaximumWidth > 0 && col.Width > col.MaximumWidth)
                        {
                            col.Width = col.MaximumWidth;
                        }
                    }

                    // Content can only widen a column beyond its header width, never narrow it,
                    // and each widening is capped again at MaximumWidth.
                    for (i = 0; i < this.Rows.Count; i++)
                    {
                        SubRow row = this.Rows[i];
                        for (int j = 0; j < autoSizingColumns.Count; j++)
                        {
			                // Rows may have fewer cells than there are columns; a missing cell
			                // counts as zero width.
			                Cell cell = row[(uint)autoSizingColumns[j]];
			                if (cell != null)
			                {
                                Column col = this.Columns[autoSizingColumns[j]];
                                // The measured width is cast to short, so a measurement beyond the
                                // short range does not keep its value.
                                short width = (short)cell.MeasureWidth(gr, col, ownerListView.DefaultStyle);

                                if (width > col.Width)
                                {
                                    col.Width = width;
                                    if (col.MaximumWidth > 0 && col.Width > col.MaximumWidth)
                                    {
                                        col.Width = col.MaximumWidth;
                                    }
                                }
			                }
                        }
                    }
                    // The autosized widths are added only once every row has been measured, so the
                    // total reflects the final capped widths.
                    for (int j = 0; j < autoSizingColumns.Count; j++)
                    {
                        totWidth += this.Columns[autoSizingColumns[j]].Width;
                    }
                }
            }
            return totWidth;
        }
	}
}
