using System.ComponentModel;
using System.Drawing;
using SelvoNor.Controls.Columns;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// A text cell with a drop-down arrow at its right edge.
    /// </summary>
    public class DropDownCell : Cell
    {
        public DropDownCell(string text)
            : base(text)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override void Draw(Graphics g, Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
        {
            Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
            if (usedStyle.BackColor != Color.Empty && !rowIsSelected)
            {
                using (SolidBrush b = new SolidBrush(usedStyle.BackColor))
                    g.FillRectangle(b, cellBounds);
            }
            // The text stops short of the arrow.
            DrawTextPart(g, usedStyle, column, new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 14, cellBounds.Height), overrideTextColor, hasVisualStyles);

            // The arrow is 7 pixels wide and 4 tall. Its left edge sits 11 pixels from the right,
            // leaving a 4-pixel margin. It is centred vertically, one pixel high.
            int x = cellBounds.Right - 11;
            int y = cellBounds.Top + cellBounds.Height / 2 - 1;
            g.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }

        protected internal override int MeasureWidth(Graphics g, Column column, Style defaultStyle)
        {
            // These 14 pixels match the width taken from the text area in Draw, so the measured
            // text does not run under the arrow.
            return base.MeasureWidth(g, column, defaultStyle) + 14;
        }
    }
}
