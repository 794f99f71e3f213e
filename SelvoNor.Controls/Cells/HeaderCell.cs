using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.Cells;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// Cell used primarily for header.
    /// </summary>
    public class HeaderCell : Cell
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HeaderCell()
        {
            NoTextWhenSmall = false;
            RenderSortGlyph = 0;                
        }

        /// <summary>
        /// Can be used to specify whether an arrow should be rendered indicating the column is sorted ascending or descending
        /// </summary>
        internal short RenderSortGlyph { get; set; }

        /// <summary>
        /// Allows the header cell to display an icon, typically used to display small icons in rows
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// If true, will not paint the text in the header when the cell is narrower than 16 pixels. Text that does not fit is ellipsed.
        /// </summary>
        public bool NoTextWhenSmall { get; set; }

        private void NoVisualStylesDraw(Graphics g, Rectangle cellBounds)
        {
            Point[] myArrow;

            // A value of 1 draws an upward-pointing triangle; any other non-zero value draws it
            // pointing down. The points are fixed offsets, 4 to 12 pixels left of the right edge.
            if (RenderSortGlyph == 1)
                myArrow = new Point[] {
                        new Point(cellBounds.Right - 8, cellBounds.Top + 8),
                        new Point(cellBounds.Right - 4, cellBounds.Top + 13),
                        new Point(cellBounds.Right - 12, cellBounds.Top + 13)
                    };
            else
                myArrow = new Point[] {
                        new Point(cellBounds.Right - 8, cellBounds.Top + 13),
                        new Point(cellBounds.Right - 4, cellBounds.Top + 9),
                        new Point(cellBounds.Right - 12, cellBounds.Top + 9)
                    };
            using (var arrowBrush = new SolidBrush(Color.Black))
            {
                g.FillPolygon(arrowBrush, myArrow);
            }
        }

        /// <summary>
        /// Draw the cell
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override void Draw(Graphics g, Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
        {
            // If there is a arrow specified
            // Render it

            if (RenderSortGlyph != 0 && column.Clickable)
            {
                if (hasVisualStyles)
                {
                    try
                    {
                        VisualStyleRenderer renderer =
                            new VisualStyleRenderer((RenderSortGlyph == 1) ?
                                                        VisualStyleElement.Header.SortArrow.SortedUp :
                                                        VisualStyleElement.Header.SortArrow.SortedDown);
                        
                        Size arrowSize = renderer.GetPartSize(g, ThemeSizeType.Draw);
                        // The arrow sits 2 pixels in from the right edge and is centred
                        // vertically, raised by one pixel; for a 30-pixel-high cell and a 7-pixel
                        // arrow, Top is 15 - 3 - 1 = 11 below the cell top.
                        Rectangle arrowRect = new Rectangle(
                            cellBounds.Right - arrowSize.Width - 2,
                            cellBounds.Top + (cellBounds.Bottom - cellBounds.Top)/2 - arrowSize.Height/2-1,
                            arrowSize.Width,
                            arrowSize.Height);
                        renderer.DrawBackground(g, arrowRect);

                        // Shrinking the local bounds keeps the header text clear of the themed
                        // arrow; the fallback path does not shrink them, so text can run under the
                        // drawn arrow.
                        cellBounds.Width -= arrowSize.Width;
                    }
                    catch (Exception)
                    {                        
                        // Any failure in creating or drawing the themed arrow falls back to the
                        // fixed black triangle, so a missing or broken theme part never stops the
                        // header from painting.
                        NoVisualStylesDraw(g, cellBounds);                        
                    }
                }
                else {
                    NoVisualStylesDraw(g, cellBounds);
                }
            }

            // The cell's own style wins over the style passed in by the caller.
            Cells.Style s = style ?? defaultStyle;

            // If no image exists, do text
            if (Image == null)
            {
                // Alignment enum values are cast straight to TextFormatFlags, so their numeric
                // values must stay equal to the matching flag bits.
                TextFormatFlags formatFlags = (TextFormatFlags)(VerticalAlignment == VerticalAlignmentEnum.InheritFromColumn ? column.DefaultVerticalAlignment : VerticalAlignment)
                    | (TextFormatFlags)((HorizontalAlignment == HorizontalAlignmentEnum.InheritFromColumn) ? column.HeaderHorizontalAlignment : HorizontalAlignment);

                formatFlags |= TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping;

                // The text is hidden only when both the flag is set and the remaining width is
                // under 16 pixels, so the arrow's width taken above counts toward hiding it.
                if (!NoTextWhenSmall || cellBounds.Width >= 16)                    
                {
                    // Pad the left hand side 
                    TextRenderer.DrawText(g, text, s.Font, new Rectangle(cellBounds.Left + leftIndent + 1, cellBounds.Top + topIndent, cellBounds.Width - 2, cellBounds.Height), s.TextColor, formatFlags);
                }
            }
            else
            {
                // The image is centred in the cell and never scaled; a larger image overflows the
                // bounds.
                g.DrawImage(Image, cellBounds.Left + cellBounds.Width/2 - Image.Width/2, cellBounds.Top + cellBounds.Height/2 - Image.Height/2);
            }
        }
    }
}
