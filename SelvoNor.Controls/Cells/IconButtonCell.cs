using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls.Columns;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// An image that acts as a button, with the tool tip shown while the pointer is over it.
    /// </summary>
    public class IconButton
    {
        /// <summary>
        /// A null image draws nothing but still reserves 16 x 16 pixels in layout and hit tests.
        /// </summary>
        public IconButton(Image image, string toolTip)
        {
            Image = image;
            ToolTip = toolTip;
        }

        public Image Image { get; private set; }

        public string ToolTip { get; private set; }
    }

    /// <summary>
    /// A cell with one icon button and optional text. A click on the enabled icon makes the list
    /// view raise CellAction.
    /// </summary>
    public class IconButtonCell : Cell
    {
        public enum IconButtonIconAlignmentEnum
        {
            Left,
            Center,
            Right
        }

        private readonly IconButton button;
        private readonly IconButtonIconAlignmentEnum alignment;
        /// <summary>
        /// Set only at construction. A disabled cell ignores presses, shows no hover frame and
        /// draws its image greyed.
        /// </summary>
        private bool enabled;
        private bool hover;
        private bool mouseDown;

        public IconButtonCell(IconButton button, IconButtonIconAlignmentEnum alignment, string text, bool enabled)
            : base(text)
        {
            this.button = button;
            this.alignment = alignment;
            this.enabled = enabled;
        }

        /// <summary>
        /// Bounds of the icon; a missing image still takes 16 x 16 pixels.
        /// </summary>
        private Rectangle IconBounds(Rectangle cellBounds)
        {
            Size size = button.Image != null ? button.Image.Size : new Size(16, 16);
            // Left and Right icons keep 3 pixels from the edge, so a 16 px icon in a cell whose
            // Right is 100 starts at X 81.
            int x = alignment == IconButtonIconAlignmentEnum.Left ? cellBounds.Left + 3
                : alignment == IconButtonIconAlignmentEnum.Right ? cellBounds.Right - size.Width - 3
                : cellBounds.Left + (cellBounds.Width - size.Width) / 2;
            return new Rectangle(x, cellBounds.Top + (cellBounds.Height - size.Height) / 2, size.Width, size.Height);
        }

        protected internal override bool MouseDown(ListView ownerListView, Rectangle cellBounds, Point location, ref bool captureMouse, int columnNumber, int rowNumber, ref bool cancelEventAction)
        {
            // Returns true only for a press on an enabled icon. Any other press is left to the
            // list.
            if (!enabled || !IconBounds(cellBounds).Contains(location))
                return false;
            mouseDown = true;
            captureMouse = true;
            return true;
        }

        protected internal override bool MouseMove(Rectangle cellBounds, Point location)
        {
            bool inside = IconBounds(cellBounds).Contains(location);
            // True only when the pointer enters or leaves the icon, which is when the frame needs
            // repainting.
            if (inside == hover)
                return false;
            hover = inside;
            return true;
        }

        protected internal override void MouseUp(ListView ownerListView, int rowNumber, Rectangle cellBounds, Point location, ref bool triggerAction, ref int actionIndex)
        {
            // The action fires only when press and release both fall on the icon. mouseDown is
            // cleared either way.
            triggerAction = mouseDown && IconBounds(cellBounds).Contains(location);
            mouseDown = false;
        }

        protected internal override bool MouseHover(ListView ownerListView, Rectangle cellBounds, Point location, out bool hoverPartChanged, int rowNumber)
        {
            bool inside = enabled && IconBounds(cellBounds).Contains(location);
            hoverPartChanged = inside != hover;
            hover = inside;
            // The tip is set on every hover call: the button's tool tip over the icon, null
            // elsewhere.
            ownerListView.SetToolTip(inside ? button.ToolTip : null);
            return inside;
        }

        protected internal override void ClearHover(ListView ownerListView)
        {
            hover = false;
            ownerListView.SetToolTip(null);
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

            // Text beside a left or right icon starts or ends clear of it.
            Rectangle icon = IconBounds(cellBounds);
            Rectangle textBounds = cellBounds;
            if (alignment == IconButtonIconAlignmentEnum.Left)
            {
                // Text starts 6 pixels past the icon width. With the 3 px edge gap this leaves 3
                // px between icon and text.
                textBounds.X += icon.Width + 6;
                textBounds.Width -= icon.Width + 6;
            }
            else if (alignment == IconButtonIconAlignmentEnum.Right)
            {
                textBounds.Width -= icon.Width + 6;
            }
            DrawTextPart(g, usedStyle, column, textBounds, overrideTextColor, hasVisualStyles);

            if (enabled && hover)
            {
                // A pressed icon gets a sunken frame, a hovered one a raised frame.
                Rectangle frame = Rectangle.Inflate(icon, 2, 2);
                ControlPaint.DrawBorder3D(g, frame, mouseDown ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
            }
            if (button.Image != null)
            {
                if (enabled)
                    g.DrawImage(button.Image, icon);
                else
                    ControlPaint.DrawImageDisabled(g, button.Image, icon.X, icon.Y, Color.Empty);
            }
        }

        protected internal override int MeasureWidth(Graphics g, Column column, Style defaultStyle)
        {
            // Reserves the icon width plus the same 6 px gap Draw uses. With no text, the width is
            // the icon part alone.
            int icon = (button.Image != null ? button.Image.Width : 16) + 6;
            return string.IsNullOrEmpty(text) ? icon : base.MeasureWidth(g, column, defaultStyle) + icon;
        }
    }
}
