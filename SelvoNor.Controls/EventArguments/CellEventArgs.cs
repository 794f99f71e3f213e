using System;
using SelvoNor.Controls.Cells;

namespace SelvoNor.Controls.EventArguments
{

    /// <summary>
    /// Class CellEventArgs.
    /// </summary>
    public class CellEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CellEventArgs"/> class.
        /// </summary>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="isKeyboardAction">TRUE if the cell click came from a keyboard action</param>
        public CellEventArgs(int columnNumber, int rowNumber, Cell cell, bool isKeyboardAction = false)
        {
            ColumnNumber = columnNumber;
            RowNumber = rowNumber;
            Cell = cell;
            // Events raised through this constructor always report action index 0.
            ActionIndex = 0;
            IsKeyboardAction = isKeyboardAction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellEventArgs"/> class.
        /// </summary>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="cell">The cell.</param>
        /// <param name="actionIndex">The action index</param>
        public CellEventArgs(int columnNumber, int rowNumber, Cell cell, int actionIndex)
        {
            // This constructor never sets IsKeyboardAction, so it stays false. Only the other
            // constructor can mark a keyboard action.
            ColumnNumber = columnNumber;
            RowNumber = rowNumber;
            Cell = cell;
            ActionIndex = actionIndex;
        }

        /// <summary>
        /// Gets the column number.
        /// </summary>
        /// <value>The column number.</value>
        public int ColumnNumber { get; private set; }

        /// <summary>
        /// Gets the row number.
        /// </summary>
        /// <value>The row number.</value>
        public int RowNumber { get; private set; }

        /// <summary>
        /// Gets the cell.
        /// </summary>
        /// <value>The cell.</value>
        public Cell Cell { get; private set; }

        /// <summary>
        /// Gets the action index.
        /// </summary>
        /// <value>The action index.</value>
        public int ActionIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the cell click came from a keyboard action
        /// </summary>
        /// <value>True if this cell click was a result of a keyboard action, otherwise FALSE</value>
        public bool IsKeyboardAction { get; private set; }
    }
}
