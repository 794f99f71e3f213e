using System.ComponentModel;
using SelvoNor.Controls.Cells;

namespace SelvoNor.Controls.Columns
{
    /// <summary>
    /// A column of the list view: its header cell, width limits and the defaults its cells
    /// inherit.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class Column : Component
    {
        private short width;

        public Column()
        {
            Header = new HeaderCell();
            width = 50;
            MinimumWidth = 10;
            Clickable = true;
            Sizable = true;
            SecondarySortColumn = -1;
            DefaultVerticalAlignment = Cell.VerticalAlignmentEnum.Center;
            DefaultHorizontalAlignment = Cell.HorizontalAlignmentEnum.Left;
            HeaderHorizontalAlignment = Cell.HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// The collection that holds the column; kept by <see cref="ColumnCollection"/>.
        /// </summary>
        [Browsable(false)]
        public ColumnCollection Collection { get; set; }

        /// <summary>
        /// The cell that paints the column header.
        /// </summary>
        [Browsable(false)]
        public HeaderCell Header { get; private set; }

        [Localizable(true)]
        public string HeaderText
        {
            get { return Header.Text; }
            set { Header.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Width in pixels, never below <see cref="MinimumWidth"/>.
        /// </summary>
        public short Width
        {
            get { return width; }
            set { width = value < MinimumWidth ? MinimumWidth : value; }
        }

        public short MinimumWidth { get; set; }

        /// <summary>
        /// Largest width the automatic sizing gives the column; 0 or less means no limit.
        /// </summary>
        public short MaximumWidth { get; set; }

        /// <summary>
        /// True when <see cref="ListView.AutoSizeColumns()"/> fits this column to its content.
        /// </summary>
        public bool AutoSize { get; set; }

        /// <summary>
        /// True when a click on the header sorts (or raises HeaderClicked) and the header shows
        /// hover and sort arrows.
        /// </summary>
        public bool Clickable { get; set; }

        /// <summary>
        /// True when the user may drag the header edge to resize the column.
        /// </summary>
        public bool Sizable { get; set; }

        /// <summary>
        /// Index of the column that orders rows whose cells in this column are equal; -1 for
        /// the list view's own secondary sort column.
        /// </summary>
        public short SecondarySortColumn { get; set; }

        public Style DefaultStyle { get; set; }

        public object Tag { get; set; }

        public Cell.VerticalAlignmentEnum DefaultVerticalAlignment { get; set; }

        public Cell.HorizontalAlignmentEnum DefaultHorizontalAlignment { get; set; }

        public Cell.HorizontalAlignmentEnum HeaderHorizontalAlignment { get; set; }
    }
}
