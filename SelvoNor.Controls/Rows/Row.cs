using System;
using System.Collections.Generic;
using SelvoNor.Controls.Cells;
using SelvoNor.Controls.Columns;

namespace SelvoNor.Controls.Rows
{
    /// <summary>
    /// A row of the list view: its cells, one per column from the left, and a tag for the
    /// caller's data.
    /// </summary>
    public class Row
    {
        private readonly List<Cell> cells;

        public Row()
        {
            cells = new List<Cell>();
            // A negative height means the list view's DefaultRowHeight.
            Height = -1;
        }

        public object Tag { get; set; }

        /// <summary>
        /// Height in pixels; negative for the list view's DefaultRowHeight.
        /// </summary>
        public short Height { get; set; }

        public void AddCell(Cell cell)
        {
            cells.Add(cell);
        }

        public void AddText(string text)
        {
            cells.Add(new Cell(text));
        }

        /// <summary>
        /// The cell at the given column, or null when the row has fewer cells.
        /// </summary>
        public Cell this[uint index]
        {
            get { return index < cells.Count ? cells[(int)index] : null; }
        }
    }

    /// <summary>
    /// A row shown under a collapsable cell while it is expanded; SubsetID ties it to that
    /// cell.
    /// </summary>
    public class SubRow : Row
    {
        public Guid SubsetID { get; set; }
    }

    /// <summary>
    /// The caption row a collapsable cell puts above its sub rows.
    /// </summary>
    public class HeaderRow : SubRow
    {
        public HeaderRow(ColumnCollection columns)
        {
            Columns = columns;
        }

        /// <summary>
        /// The columns whose captions the row shows.
        /// </summary>
        public ColumnCollection Columns { get; private set; }
    }
}
