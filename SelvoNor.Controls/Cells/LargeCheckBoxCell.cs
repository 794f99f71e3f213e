using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using SelvoNor.Controls.Columns;
using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// Same as CheckBoxCell, except size of the actual checkbox is increased and the checkmark is visible when checked
    /// </summary>
    public class LargeCheckBoxCell : CheckBoxCell
    {
        public LargeCheckBoxCell(bool checkValue)
            : base(checkValue)
        {
        }

        public LargeCheckBoxCell(bool checkValue, 
                                bool enabled,
                                CheckBoxAlignmentEnum alignment) 
            : base(checkValue, enabled, alignment)
        {
        }

        public LargeCheckBoxCell(bool checkValue, bool enabled)
            : base(checkValue, enabled)
        {
        }

        public LargeCheckBoxCell(string text, bool checkValue)
            : base(text, checkValue)
        {
        }

        public LargeCheckBoxCell(string text, Image image, bool checkValue)
            : base(text, image, checkValue)
        {
        }

        public LargeCheckBoxCell(string text, bool checkValue, bool enabled)
            : base(text, checkValue, enabled)
        {
        }

        public LargeCheckBoxCell(string text, Image image, bool checkValue, bool enabled)
            : base(text, image, checkValue, enabled)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override void Draw(Graphics g, Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
        {
            // First, draw a background for the cell
            Style usedStyle = style ?? column.DefaultStyle ?? defaultStyle;
            // The fill is skipped on a selected row so the row's selection highlight is left
            // showing behind the checkbox.
            if (usedStyle.BackColor != Color.Empty && !rowIsSelected)
            {
                using (var brush = new SolidBrush(usedStyle.BackColor))
                    g.FillRectangle(brush, cellBounds);
            }

            // Fixed 20x20 box; it is written to the inherited partSize on every draw, and the text
            // offset below depends on it.
            partSize = new Size(20, 20);

            Point boxLocation;
            if (checkBoxAlignment == CheckBoxAlignmentEnum.Left)
            {
                // With left alignment the box sits checkboxLeftIndent from the cell edge, centred
                // vertically; e.g. a 40 px tall cell at Top 0 gives Y = 20 - 10 = 10.
                boxLocation = new Point(cellBounds.Left + checkboxLeftIndent,
                                   cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - partSize.Height / 2);
            }
            else
            {
                // Centred alignment: in a 100 px wide cell at Left 0, X = 50 - 10 = 40.
                boxLocation = new Point(cellBounds.Left + (cellBounds.Width / 2) - partSize.Width / 2,
                                   cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - partSize.Height / 2);
            }

            // The graphics are very close to native, but not the same as the native outcome, considering border, 
            // background and tickmark colors as well as sizes of the tickmark.

            // This is the disabled checkbox. Disabled has nothing to do with UI state in this context
            if (!Enabled)
            {
                var border = Color.FromArgb(177, 177, 177);
                var startColor = Color.FromArgb(240, 240, 240);
                var endColor = Color.FromArgb(251, 251, 251);

                // Draw outer border
                using (var pen = new Pen(border))
                    g.DrawRectangle(pen, boxLocation.X, boxLocation.Y, 20, 20);

                // Draw gradient inside border
                using (LinearGradientBrush checkBoxBrush = new LinearGradientBrush(
                    new Point(boxLocation.X, boxLocation.Y),
                    new Point(boxLocation.X + 20, boxLocation.Y + 20),
                    startColor,
                    endColor))
                {
                    // The fill starts one pixel inside so the border drawn above stays visible.
                    g.FillRectangle(checkBoxBrush, new Rectangle(boxLocation.X + 1, boxLocation.Y + 1, 19, 19));
                }
            }
            else
            {
                Color outerBorder;	//Color of the outer border.
                Color gradientStart; //Color at the upper left corner of the box
                Color gradientEnd; //Color at the lower right corner of the box
                Color innerBorderGradientStart; //Color at the upper left of the inner border
                Color innerBorderGradientEnd; //Color at the lower right of the inner border

                // A pressed look takes priority over hover when both flags are set.
                if (mouseDown)
                {
                    outerBorder = Color.FromArgb(44, 98, 139);
                    gradientStart = Color.FromArgb(94, 182, 247);
                    gradientEnd = Color.FromArgb(193, 230, 252);
                    innerBorderGradientStart = Color.FromArgb(157, 213, 252);
                    innerBorderGradientEnd = Color.FromArgb(224, 244, 255);
                }
                else if (hover)
                {
                    outerBorder = Color.FromArgb(85, 134, 163);
                    gradientStart = Color.FromArgb(121, 198, 249);
                    gradientEnd = Color.FromArgb(207, 236, 253);
                    innerBorderGradientStart = Color.FromArgb(177, 233, 253);
                    innerBorderGradientEnd = Color.FromArgb(231, 247, 254);
                }
                else
                {
                    outerBorder = Color.FromArgb(142, 143, 143);
                    gradientStart = Color.FromArgb(174, 179, 185);
                    gradientEnd = Color.FromArgb(233, 233, 234);
                    innerBorderGradientStart = Color.FromArgb(203, 207, 213);
                    innerBorderGradientEnd = Color.FromArgb(246, 246, 246);
                }

                using (var pen = new Pen(outerBorder))
                    g.DrawRectangle(pen, boxLocation.X, boxLocation.Y, 20, 20);

                using (
                    LinearGradientBrush checkBoxBrush = new LinearGradientBrush(
                        new Point(boxLocation.X, boxLocation.Y),
                        new Point(boxLocation.X + 20, boxLocation.Y + 20),
                        gradientStart,
                        gradientEnd))
                {
                    // The outer gradient leaves a one-pixel gap inside the border, and the inner
                    // gradient below then covers all of it except a one-pixel ring.
                    g.FillRectangle(checkBoxBrush, new Rectangle(boxLocation.X + 2, boxLocation.Y + 2, 17, 17));
                }

                using (
                    LinearGradientBrush checkBoxBrush = new LinearGradientBrush(
                        new Point(boxLocation.X + 2, boxLocation.Y + 2),
                        new Point(boxLocation.X + 18, boxLocation.Y + 18),
                        innerBorderGradientStart,
                        innerBorderGradientEnd))
                {
                    // Drawn last so it paints over the middle of the outer gradient, giving the
                    // inner border effect.
                    g.FillRectangle(checkBoxBrush, new Rectangle(boxLocation.X + 3, boxLocation.Y + 3, 15, 15));
                } 
            }

            // Check value drawn to the checkbox. This is different from the mouse states, as it overwrites the mouse states (art based)
            if(checkValue == CheckState.Checked)
            {
                // A disabled box still shows its tick, drawn at lower contrast.
                // The resource getter returns a new bitmap on every call, so each one is released here.
                using (Bitmap tickmark = Resources.Tickmark16)
                {
                    if(Enabled)
                        g.DrawImage(tickmark, boxLocation.X + 2, boxLocation.Y + 2, 16, 16);
                    else
                        using (Bitmap dimmed = ListViewBitmapHelper.AdjustBrightnessContrast(tickmark, 1.0f, 1.0f, 0.3f))
                            g.DrawImage(dimmed, boxLocation.X + 2, boxLocation.Y + 2, 16, 16);
                }
            }

            // The text is moved right past the box in both alignments, so centred boxes can
            // overlap the text area; e.g. a 10 px indent moves the text 20 + 10 + 1 = 31 px.
            cellBounds.X += partSize.Width + checkboxLeftIndent + 1;
            cellBounds.Width -= partSize.Width + checkboxLeftIndent + 1;

            DrawTextPart(g, usedStyle, column, cellBounds, overrideTextColor, hasVisualStyles);
        }
    }
}
