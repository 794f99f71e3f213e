/*
 * A clickable, focusable entry in an item's panel that paints itself and remembers where it was
 * painted. Draw computes a width from the panel and the column, then calls OnDraw. OnDraw stores
 * buttonBounds for HitTest, paints the hover or focus state, and calls OnDrawContent for the
 * bullet, primary text and optional secondary text. These steps are virtual, so subclasses can
 * replace them. A second Draw overload takes an exact rectangle instead. Both OnClick overloads
 * invoke the handler given to the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace SelvoNor.Controls
{
    public class ItemButton
    {
        private string secondaryText;
        /// <summary>
        /// Starts empty, so HitTest fails for every point until the button has been drawn.
        /// </summary>
        private RectangleF buttonBounds;
        /// <summary>
        /// May be null, in which case clicks do nothing.
        /// </summary>
        EventHandler clickHandler;

        public ItemButton(string primaryText, string secondaryText, EventHandler clickHandler)
        {
            this.HasArrow = true;
            this.PrimaryText = primaryText;
            this.secondaryText = secondaryText;
            this.HasFocus = false;
            this.HasMouseOver = false;
            this.Visible = true;
            this.buttonBounds = RectangleF.Empty;
            this.clickHandler = clickHandler;
        }

        internal bool Visible { get; set; }
        internal bool HasArrow { get; set; }
        public object Tag { get; set; }
        internal bool HasMouseOver { get; set; }
        internal bool HasFocus { get; set; }
        internal string PrimaryText { get; private set; }

        /// <summary>
        /// The owner is not used; the handler receives this button as sender and EventArgs.Empty.
        /// </summary>
        internal virtual void OnClick(OperationControl owner)
        {
            if (clickHandler != null)
            {
                clickHandler(this, EventArgs.Empty);
            }
        }

        internal virtual void OnClick(OperationControlMinimal owner)
        {
            if (clickHandler != null)
            {
                clickHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fixed at 64 px; panel layout adds 10 px of spacing per button.
        /// </summary>
        public static int Height
        {
            get { return 64; }
        }

        internal bool HitTest(PointF p)
        {
            return buttonBounds.Contains(p);
        }

        protected virtual void OnDrawContent(Graphics g, Font baseFont, RectangleF bounds, int startY, int buttonWidth, int indent)
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            Color fontColor = Utilities.ColorPalette.ColorPalette.Black;

            using (Font smallFont = new Font(baseFont.FontFamily, 11.25f))
            {
                using (Font smallerFont = new Font(baseFont.FontFamily, 8.25f))
                {
                    using (Brush b = new SolidBrush(fontColor))
                    {
                        // With an arrow, a bullet icon sits at x 28 + indent and the text at x 48
                        // + indent, offset by startY. Without one, the text wraps inside bounds
                        // inset 4 px horizontally, and startY is not applied.
                        if (HasArrow)
                        {
                            g.DrawImage(Properties.Resources.bullet_icon_16, bounds.Left + 28 + indent, 10 + bounds.Top + startY);
                            g.DrawString(PrimaryText,  smallFont, b, bounds.Left + 48 + indent, bounds.Top + 9 + startY);
                        }
                        else
                        {
                            Rectangle primaryRectangle = new Rectangle((int)bounds.Left+4, (int)bounds.Top, (int)bounds.Width-8, (int)bounds.Height);
                            g.DrawString(PrimaryText, smallFont, b, primaryRectangle);
                        }

                        // Secondary text is drawn on one line at y 36, trimmed with an ellipsis to
                        // buttonWidth − 29 and 36 px of height.
                        if (!string.IsNullOrEmpty(secondaryText))
                        {
                            StringFormat format = new StringFormat();
                            format.FormatFlags = StringFormatFlags.NoWrap;
                            format.Trimming = StringTrimming.EllipsisCharacter;

                            g.DrawString(secondaryText, smallerFont, b,
                                         new Rectangle((int) bounds.Left + 48 + indent, (int) bounds.Top + 36 + startY, buttonWidth - 29,
                                                       Height - 28), format);
                            format.Dispose();
                        }
                    }
                }
            }
        }

        protected virtual void OnDraw(Graphics g, Font baseFont, RectangleF bounds, int startY, int column, int buttonWidth)
        {
            // Columns after the first shift right by one button width plus a 10 px gap. With a
            // panel 500 wide, buttonWidth is 220, so column 2 starts at left + 20 + 230.
            int indent = column > 1 ? buttonWidth + 10 : 0;

            buttonBounds = new RectangleF(
                (int)bounds.Left + 20 + indent,
                (int)bounds.Top + startY,
                buttonWidth,
                Height-1);

            // Hover fills the button light blue and outlines it in the same color. Focus alone
            // draws only a midnight blue outline.
            if ((HasFocus || HasMouseOver))
            {
                if (HasMouseOver)
                {
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(230, 242, 250)))
                    {
                        g.FillRectangle(b, buttonBounds);
                    }
                }

                using (Pen focusPen = new Pen(HasMouseOver ? Color.FromArgb(230,242,250) : Color.MidnightBlue))
                {
                    g.DrawRectangle(focusPen, buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height);
                }
            }

            OnDrawContent(g, baseFont, bounds, startY, buttonWidth, indent);
        }

        /// <summary>
        /// Uses the given rectangle directly as the hit area and content area, with no startY
        /// offset or indent.
        /// </summary>
        protected virtual void OnDraw(Graphics g, Font baseFont, RectangleF buttonBounds)
        {
            this.buttonBounds = buttonBounds;

            if ((HasFocus || HasMouseOver))
            {
                if (HasMouseOver)
                {
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(230, 242, 250)))
                    {
                        g.FillRectangle(b, buttonBounds);
                    }
                }

                using (Pen focusPen = new Pen(HasMouseOver ? Color.FromArgb(230,242,250) : Color.MidnightBlue))
                {
                    g.DrawRectangle(focusPen, buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height);
                }
            }

            OnDrawContent(g, baseFont, buttonBounds, 0, (int)buttonBounds.Width, 0);
        }

        internal void Draw(Graphics g, Font baseFont, RectangleF bounds, int startY, int column)
        {
            int buttonWidth;

            // Column -1 means a single column: the panel width minus 40, capped at 450. A panel
            // 300 wide gives 260.
            if (column == -1)
            {
                buttonWidth = Math.Min(450, (int) bounds.Width-40);
            }
            else
            {
                // For two columns, half of (width − 40) minus a 10 px gap, capped at 450.
                buttonWidth = Math.Min(((int) bounds.Width - 40) / 2 - 10, 450);
            }

            OnDraw(g, baseFont, bounds, startY, column, buttonWidth);
        }

        internal void Draw(Graphics g, Font baseFont, RectangleF bounds)
        {
            OnDraw(g, baseFont, bounds);
        }
    }
}
