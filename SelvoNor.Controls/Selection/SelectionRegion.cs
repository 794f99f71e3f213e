namespace SelvoNor.Controls.Selection
{
    /// <summary>
    /// Class represents a contiguous selection of rows
    /// </summary>
    class SelectionRegion
    {
        /// <summary>
        /// The constructor does not check that topRow is at most bottomRow, so callers must pass
        /// them in order.
        /// </summary>
        public SelectionRegion(int topRow, int bottomRow)
        {
            BottomRow = bottomRow;
            TopRow = topRow;
        }

        public int BottomRow { get; internal set; }

        public int TopRow { get; internal set; }

    }
}
