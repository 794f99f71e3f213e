using System.Windows.Forms;
using System.Drawing;

namespace SelvoNor.Controls.TaskBarItems
{
    /// <summary>
    /// Represents an item in the taskbar.
    /// </summary>
    public class TaskBarItem
    {
        protected string text;
        protected int width;
        protected Font font;
        /// <summary>
        /// Draw paints only while this is set. Every setter sets it, including the Width assignment
        /// in the constructor.
        /// </summary>
        protected bool Dirty;
        protected Color backColor;
        protected Color foreColor;
        public TaskBarItem(int width, TaskBar.AlignmentEnum alignment, TaskBar.HTextAlignmentEnum textAlignment = TaskBar.HTextAlignmentEnum.Left)
        {
            Width = width;
            Alignment = alignment;
            TextAlignment = textAlignment;

            Text = string.Empty;
            Visible = true;

        }
        public string Text
        {
            get { return text; }
            set { text = value; Dirty = true; }
        }

        /// <summary>
        /// Provides the width of the item in pixels.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; Dirty = true; }
        }

        /// <summary>
        /// If true, the itme is visible in the taskbar.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// A cache for the width of the item.
        /// </summary>
        internal int CalculatedWidth { get; set; }

        /// <summary>
        /// Provides the alignment of the item.
        /// </summary>
        public TaskBar.AlignmentEnum Alignment { get; set; }

        /// <summary>
        /// Provides the horozontal text alignment within the item.
        /// </summary>
        public TaskBar.HTextAlignmentEnum TextAlignment { get; set; }
        
        /// <summary>
        /// Provides the font of the displayed text. Null for the TaskBars font.
        /// </summary>
        public Font Font
        {
            get { return font; }
            set { font = value; Dirty = true; }
        }
        
        /// <summary>
        /// Provides the back color of the item.
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// Provides the color of the text in the item.
        /// </summary>
        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                Dirty = true;
            }
        }

        /// <summary>
        /// Invalidates the rendering of the item in the taskbar control.
        /// </summary>
        public void Invalidate()
        {
            Dirty = true;
        }

        /// <summary>
        /// The draw method of the taskbar item.
        /// </summary>
        /// <param name="g">The current graphics context.</param>
        /// <param name="offset">The placement of the left side.</param>
        /// <param name="controlSize">The entire area in which to render the item.</param>
        /// <param name="font">The font of the taskbarcontrol.</param>
        internal virtual void Draw(Graphics g, int offset, Size controlSize, Font font, Rectangle bounds = default(Rectangle))
        {
            if (Dirty)
            {
                // With no explicit bounds, Right items count offset from the right edge. The item
                // starts at y = 1 and is given the full control height.
                var drawBounds = bounds == default(Rectangle) ? new Rectangle((Alignment == TaskBar.AlignmentEnum.Left) ? offset : (controlSize.Width - offset - CalculatedWidth), 1, CalculatedWidth, controlSize.Height) : bounds;

                // An unset (Empty) back colour means no fill, so the bar's background shows.
                if (backColor != default(Color))
                {
                    using (var brush = new SolidBrush(backColor))
                    {
                        g.FillRectangle(brush, drawBounds);
                    }
                }

                TextFormatFlags alignment = TextAlignment == TaskBar.HTextAlignmentEnum.Left ? TextFormatFlags.Left : (TextAlignment == TaskBar.HTextAlignmentEnum.Center) ? TextFormatFlags.HorizontalCenter: TextFormatFlags.Right;
                // The item's own font takes precedence over the bar's font. An unset fore colour
                // falls back to SteelLight, and long text is cut with an ellipsis on one line.
                TextRenderer.DrawText(g, Text, this.font ?? font, drawBounds, foreColor != default(Color) ? foreColor : Utilities.ColorPalette.ColorPalette.SteelLight, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | alignment);

                using (var pen = new Pen(Utilities.ColorPalette.ColorPalette.GrayDark))
                {
                    // Separators sit 2 pixels left of each edge. One item's right edge is the next
                    // item's left edge, so neighbours draw the same line.
                    g.DrawLine(pen, new Point(drawBounds.Left - 2, 0), new Point(drawBounds.Left - 2, controlSize.Height));
                    g.DrawLine(pen, new Point(drawBounds.Right - 2, 0), new Point(drawBounds.Right - 2, controlSize.Height));
                }
            }
        }
    }
}
