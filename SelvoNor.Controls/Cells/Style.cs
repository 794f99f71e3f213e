using System;
using System.Drawing;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// The look of a cell: font, colours and border lines. A cell uses its own style, else its
    /// column's, else the list view's default style.
    /// </summary>
    public class Style
    {
        /// <summary>
        /// Which edges of the cell get a border line.
        /// </summary>
        [Flags]
        public enum BorderEnum
        {
            None = 0,
            Left = 1,
            Right = 2,
            Top = 4,
            Bottom = 8
        }

        public Style()
        {
            // An empty back colour leaves the row colour showing through the cell.
            BackColor = Color.Empty;
            TextColor = SystemColors.ControlText;
            Font = System.Windows.Forms.Control.DefaultFont;
            BorderColor = Color.Gray;
            BorderWith = 1.0f;
            Borders = BorderEnum.None;
        }

        public Style(Style copyFrom)
        {
            BackColor = copyFrom.BackColor;
            TextColor = copyFrom.TextColor;
            Font = copyFrom.Font;
            BorderColor = copyFrom.BorderColor;
            BorderWith = copyFrom.BorderWith;
            Borders = copyFrom.Borders;
        }

        public Color BackColor { get; set; }

        public Color TextColor { get; set; }

        public Font Font { get; set; }

        public Color BorderColor { get; set; }

        /// <summary>
        /// Width of the border pen.
        /// </summary>
        public float BorderWith { get; set; }

        public BorderEnum Borders { get; set; }

        /// <summary>
        /// Turns the right border line on or off, leaving the other edges as they are.
        /// </summary>
        public bool BorderRight
        {
            get { return (Borders & BorderEnum.Right) == BorderEnum.Right; }
            set { Borders = value ? Borders | BorderEnum.Right : Borders & ~BorderEnum.Right; }
        }
    }
}
