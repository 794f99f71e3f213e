using System;
using System.Windows.Forms;
using SelvoNor.Controls.Rows;

namespace SelvoNor.Controls.EventArguments
{
	/// <summary>
	/// Class RowEventArgs.
	/// </summary>
	public class RowEventArgs : EventArgs
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="RowEventArgs" /> class.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="row">The row.</param>
        /// <param name="mouseEventArgs">The mouse event arguments.</param>
		public RowEventArgs(int rowNumber, Row row, MouseEventArgs mouseEventArgs)
		{
			// The mouse arguments are passed on unchanged, so handlers can read the button and
			// position of the action on the row.
			RowNumber = rowNumber;
			Row = row;
			MouseEventArgs = mouseEventArgs;
		}
        

		/// <summary>
		/// Gets the mouse event args.
		/// </summary>
		/// <value>The mouse event args.</value>
		public MouseEventArgs MouseEventArgs { get; private set; }

        /// <summary>
        /// Gets the row number.
        /// </summary>
        /// <value>The row number.</value>
        public int RowNumber { get; private set; }

        /// <summary>
        /// Gets the row.
        /// </summary>
        /// <value>The row.</value>
        public Row Row { get; private set; }
}
}
