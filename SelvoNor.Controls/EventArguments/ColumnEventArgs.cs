using System;
using SelvoNor.Controls.Columns;

namespace SelvoNor.Controls.EventArguments
{
    /// <summary>
    /// Class ColumnEventArgs.
    /// </summary>
    public class ColumnEventArgs : EventArgs
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnEventArgs"/> class.
        /// </summary>
        /// <param name="columnNumber">The column number.</param>
        /// <param name="column">The column.</param>
        public ColumnEventArgs(int columnNumber, Column column)
		{
			// The number is stored as given. Nothing checks that it matches the column's position
			// in its collection.
			ColumnNumber = columnNumber;
			Column = column;
		}
		/// <summary>
		/// Gets the column number.
		/// </summary>
		/// <value>The column number.</value>
		public int ColumnNumber { get; private set; }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>The column.</value>
        public Column Column { get; private set; }
	}
}
