/*
 * Carries a drop-down cell event's data: the cell, its column and row numbers, tool-strip items
 * and a buddy object, all fixed by the constructor.
 */
using System;
using System.Windows.Forms;
using SelvoNor.Controls.Cells;

namespace SelvoNor.Controls.EventArguments
{
    public class CellDropDownEventArgs : EventArgs
    {
        public CellDropDownEventArgs(ToolStripItemCollection items, int columnNumber, int rowNumber, DropDownCell cell, object buddyControl)
        {
            Items = items;
            ColumnNumber = columnNumber;
            RowNumber = rowNumber;
            Cell = cell;
            BuddyControl = buddyControl;
        }

        public object BuddyControl { get; private set; }
        /// <summary>
        /// The only property a handler can set; the constructor leaves it null, so it stays null
        /// unless a handler assigns it.
        /// </summary>
        public Object ControlToEmbed { get; set; }
        public ToolStripItemCollection Items { get; private set; }
        public int ColumnNumber { get; private set; }
        public int RowNumber { get; private set; }
        public DropDownCell Cell { get; private set; }
    }
}
