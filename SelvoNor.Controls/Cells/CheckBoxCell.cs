using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SelvoNor.Controls.Columns;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// Where the check box sits in its cell.
    /// </summary>
    public enum CheckBoxAlignmentEnum
    {
        Left,
        Center
    }

    /// <summary>
    /// A cell with a check box, optionally followed by an image and text. A click on the box
    /// (or on its text) or the action key toggles it, and the list view then raises CellAction.
    /// </summary>
    public class CheckBoxCell : ExtendedCell
    {
        public CheckBoxCell()
            : this(false, true, CheckBoxAlignmentEnum.Left)
        {
        }

        public CheckBoxCell(bool checkValue)
            : this(checkValue, true, CheckBoxAlignmentEnum.Left)
        {
        }

        public CheckBoxCell(bool checkValue, bool enabled)
            : this(checkValue, enabled, CheckBoxAlignmentEnum.Left)
        {
        }

        public CheckBoxCell(bool checkValue, bool enabled, CheckBoxAlignmentEnum alignment)
        {
            // Only Checked and Unchecked can come from the constructors; Indeterminate is reached
            // through CheckState or Toggle.
            this.checkValue = checkValue ? CheckState.Checked : CheckState.Unchecked;
            Enabled = enabled;
            checkBoxAlignment = alignment;
            checkboxLeftIndent = 3;
            // The box starts at 13 by 13, so hit testing and MeasureWidth have a size before the
            // first Draw. Draw replaces it with the glyph size when visual styles are on.
            partSize = new Size(13, 13);
        }

        public CheckBoxCell(string text, bool checkValue)
            : this(text, null, checkValue, true)
        {
        }

        public CheckBoxCell(string text, Image image, bool checkValue)
            : this(text, image, checkValue, true)
        {
        }

        public CheckBoxCell(string text, bool checkValue, bool enabled)
            : this(text, null, checkValue, enabled)
        {
        }

        public CheckBoxCell(string text, Image image, bool checkValue, bool enabled)
            : this(checkValue, enabled, CheckBoxAlignmentEnum.Left)
        {
            this.text = text;
            this.image = image;
        }

        public bool Checked
        {
            // Indeterminate reads as false here.
            get { return checkValue == CheckState.Checked; }
            set { checkValue = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return checkValue; }
            // Indeterminate is accepted even when ThreeState is false. The next toggle then moves
            // it to Checked.
            set { checkValue = value; }
        }

        /// <summary>
        /// When true, toggling runs Unchecked, Checked, Indeterminate and back.
        /// </summary>
        public bool ThreeState { get; set; }

        /// <summary>
        /// A disabled box is drawn greyed and cannot be toggled.
        /// </summary>
        public bool Enabled { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool WantsActionKey
        {
            // A disabled cell does not take the action key, which matches CellAction doing nothing
            // when disabled.
            get { return Enabled; }
        }

        protected void Toggle()
        {
            if (ThreeState)
            {
                checkValue = checkValue == CheckState.Unchecked ? CheckState.Checked
                    : checkValue == CheckState.Checked ? CheckState.Indeterminate : CheckState.Unchecked;
            }
            else
            {
                // In two-state mode anything but Checked becomes Checked, so Indeterminate toggles
                // to Checked.
                checkValue = checkValue == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            }
        }

        /// <summary>
        /// Top left corner of the box, placed as Draw places it (LargeCheckBoxCell uses the same
        /// rule).
        /// </summary>
        private Point BoxLocation(Rectangle cellBounds)
        {
            // The box is centred vertically with integer division. For example, with top 10,
            // height 21 and a 13-pixel box, y is 10 + 10 - 6 = 14.
            int y = cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - partSize.Height / 2;
            if (checkBoxAlignment == CheckBoxAlignmentEnum.Left)
                return new Point(cellBounds.Left + checkboxLeftIndent, y);
            // Centred alignment ignores checkboxLeftIndent.
            return new Point(cellBounds.Left + (cellBounds.Width / 2) - partSize.Width / 2, y);
        }

        /// <summary>
        /// The part that reacts to the mouse: the box, and with text the rest of the cell to its
        /// right.
        /// </summary>
        private Rectangle HitBounds(Rectangle cellBounds)
        {
            Point p = BoxLocation(cellBounds);
            if (string.IsNullOrEmpty(text))
                return new Rectangle(p, partSize);
            // With text, the hit area spans the full cell height from the box's left edge to the
            // cell's right edge.
            return new Rectangle(p.X, cellBounds.Top, cellBounds.Right - p.X, cellBounds.Height);
        }

        protected internal override void CellAction(ListView ownerListView, ColumnCollection columns, int rowNumber, int columnNumber)
        {
            if (Enabled)
                Toggle();
        }

        protected internal override bool MouseDown(ListView ownerListView, Rectangle cellBounds, Point location, ref bool captureMouse, int columnNumber, int rowNumber, ref bool cancelEventAction)
        {
            // A disabled cell or a press outside the hit area leaves the state untouched and
            // requests no capture.
            if (!Enabled || !HitBounds(cellBounds).Contains(location))
                return false;

            mouseDown = true;
            hover = true;
            captureMouse = true;
            return true;
        }

        protected internal override bool MouseMove(Rectangle cellBounds, Point location)
        {
            bool inside = HitBounds(cellBounds).Contains(location);
            // Returns true only when the hover state flips.
            if (inside == hover)
                return false;
            hover = inside;
            return true;
        }

        protected internal override void MouseUp(ListView ownerListView, int rowNumber, Rectangle cellBounds, Point location, ref bool triggerAction, ref int actionIndex)
        {
            // Releasing off the box cancels the toggle.
            if (mouseDown && HitBounds(cellBounds).Contains(location))
            {
                Toggle();
                // The action is triggered only when the box actually toggled.
                triggerAction = true;
            }
            // Cleared on every release, so a press released outside the box does not stay armed
            // for the next release.
            mouseDown = false;
        }

        protected internal override bool MouseHover(ListView ownerListView, Rectangle cellBounds, Point location, out bool hoverPartChanged, int rowNumber)
        {
            // A disabled cell never reports hover.
            bool inside = Enabled && HitBounds(cellBounds).Contains(location);
            hoverPartChanged = inside != hover;
            hover = inside;
            return inside;
        }

        protected internal override void ClearHover(ListView ownerListView)
        {
            // Only hover is reset; a press in progress keeps mouseDown until MouseUp.
            hover = false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override void Draw(Graphics g, Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
        {
            Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
            // The background is not filled when the row is selected or the style has no back
            // colour.
            if (usedStyle.BackColor != Color.Empty && !rowIsSelected)
            {
                using (SolidBrush b = new SolidBrush(usedStyle.BackColor))
                    g.FillRectangle(b, cellBounds);
            }

            if (hasVisualStyles)
            {
                // CheckBoxState numbers run Unchecked 1-4, Checked 5-8, Mixed 9-12, each as
                // Normal, Hot, Pressed, Disabled.
                int state = checkValue == CheckState.Checked ? (int)CheckBoxState.CheckedNormal : checkValue == CheckState.Indeterminate ? (int)CheckBoxState.MixedNormal : (int)CheckBoxState.UncheckedNormal;
                // Disabled adds 3, pressed while over the box adds 2, and hover adds 1. For
                // example, Checked (5) with hover gives 6, CheckedHot.
                state += !Enabled ? 3 : mouseDown && hover ? 2 : hover ? 1 : 0;
                // partSize follows the drawn glyph, so later hit tests and MeasureWidth use the
                // size that was last drawn.
                partSize = CheckBoxRenderer.GetGlyphSize(g, (CheckBoxState)state);
                CheckBoxRenderer.DrawCheckBox(g, BoxLocation(cellBounds), (CheckBoxState)state);
            }
            else
            {
                partSize = new Size(13, 13);
                Rectangle box = new Rectangle(BoxLocation(cellBounds), partSize);
                // Indeterminate counts as checked for the button state and is drawn with the mixed
                // glyph.
                ButtonState state = (checkValue != CheckState.Unchecked ? ButtonState.Checked : ButtonState.Normal)
                                    | (!Enabled ? ButtonState.Inactive : mouseDown && hover ? ButtonState.Pushed : ButtonState.Normal);
                if (checkValue == CheckState.Indeterminate)
                    ControlPaint.DrawMixedCheckBox(g, box, state);
                else
                    ControlPaint.DrawCheckBox(g, box, state);
            }

            // The text starts after the indent, the box and one pixel, with the same offset for
            // both alignments. With a 13-pixel box and indent 3, that is 17 pixels.
            cellBounds.X += partSize.Width + checkboxLeftIndent + 1;
            cellBounds.Width -= partSize.Width + checkboxLeftIndent + 1;
            DrawImage(g, ref cellBounds);
            DrawTextPart(g, usedStyle, column, cellBounds, overrideTextColor, hasVisualStyles);
        }

        protected internal override int MeasureWidth(Graphics g, Column column, Style defaultStyle)
        {
            // Without image or text this gives 13 + 3 + 1 + 3 = 20 pixels. An image adds its width
            // plus 4.
            int width = partSize.Width + checkboxLeftIndent + 1 + (image != null ? image.Width + 4 : 0);
            return string.IsNullOrEmpty(text) ? width + 3 : width + base.MeasureWidth(g, column, defaultStyle);
        }

        /// <summary>
        /// Check boxes order by their state first (unchecked, checked, indeterminate), then by
        /// text.
        /// </summary>
        public override int CompareTo(object obj)
        {
            CheckBoxCell other = obj as CheckBoxCell;
            if (other != null && other.checkValue != checkValue)
                return checkValue.CompareTo(other.checkValue);
            return base.CompareTo(obj);
        }

        /// <summary>
        /// Shared by Draw, hit testing and MeasureWidth, and rewritten on every Draw.
        /// </summary>
        protected Size partSize;
        protected CheckBoxAlignmentEnum checkBoxAlignment;
        protected int checkboxLeftIndent;
        protected bool mouseDown;
        protected bool hover;
        protected CheckState checkValue;
    }
}
