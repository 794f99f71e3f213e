/*
 * Represents one row inside a category, plus the panel of action buttons shown for it.
 * Category.Draw paints the row through Draw, which also records hotZoneWidth for HitTest, so row
 * hit testing depends on an earlier paint. DrawItemPanel stacks the buttons in one column. When
 * they overflow the panel height, it uses two columns and places the optional search button after
 * the first column. Keyboard focus among the buttons lives in each ItemButton's HasFocus flag,
 * which SetFocus, the Increase/Decrease methods and ClearButtonFocus change. IncreaseFocus can
 * hand focus to a search TextBox once the last button is passed. Static settings such as
 * DrawLargeItems and the header heights apply to all items at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SelvoNor.Controls.Interfaces;
using SelvoNor.Utilities.Outlook;

namespace SelvoNor.Controls
{
    public class Item
    {
        /// <summary>
        /// Label drawn both in the row and in the panel header.
        /// </summary>
        private string text;
        private bool selected;
        /// <summary>
        /// Width of the clickable row, set to the parent width in Draw. It is zero until the first
        /// draw, so HitTest matches no point before then.
        /// </summary>
        private float hotZoneWidth;
        /// <summary>
        /// Ordinary buttons, in the order used for drawing and for focus movement; the search
        /// button is held separately.
        /// </summary>
        private List<ItemButton> buttons;
        /// <summary>
        /// At most one search button is held; a later AddButton with a SearchItemButton replaces
        /// it.
        /// </summary>
        private SearchItemButton searchButton;
        private bool posTheme;

        public Item(string text, string key, Image smallImage = null):this(text, key, smallImage, null)
        {

        }

        /// <summary>
        /// Creates an icon. A small image is required, the large image is optional.
        /// </summary>
        public Item(string text, string key, Image smallImage, Image largeImage)
        {
            this.text = text;
            this.Highlighted = false;
            this.selected = false;
            this.buttons = new List<ItemButton>();
            this.SmallImage = smallImage;
            this.LargeImage = largeImage;
            this.Key = key;
            this.searchButton = null;
        }

        public bool PosTheme
        {
            get { return posTheme; }
            set { posTheme = value; }
        }

        /// <summary>
        /// Get the key of this item
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Small icon
        /// </summary>
        public Image SmallImage { get; set; }

        /// <summary>
        /// Large icon
        /// </summary>
        public Image LargeImage { get; set; }

        /// <summary>
        /// Height of item header
        /// </summary>
        public static int HeaderHeight { get; set; }

        /// <summary>
        /// Height of item header when in pos display mode
        /// </summary>
        public static int POSHeaderHeight { get; set; }

        /// <summary>
        /// Defaults to small rows (Height 24) and header heights of 29 px, or 30 px in the posTheme
        /// style.
        /// </summary>
        static Item()
        {
            DrawLargeItems = false;
            HeaderHeight = 29;
            POSHeaderHeight = 30;
        }

        /// <summary>
        /// Forwards the search request to the search button. It does nothing when the item has
        /// none.
        /// </summary>
        internal void OnSearch(SearchEventArgs args)
        {
            if (searchButton != null)
            {
                searchButton.OnSearch(args);
            }
        }

        internal bool HasSearchButton
        {
            get { return searchButton != null; }
        }

        /// <summary>
        /// A SearchItemButton goes to the separate search slot; every other button is appended to
        /// the list used for focus and layout.
        /// </summary>
        public void AddButton(ItemButton button)
        {
            if (button is SearchItemButton)
            {
                searchButton = (SearchItemButton)button;
            }
            else
            {
                buttons.Add(button);
            }
        }

        /// <summary>
        /// How many ItemButtons (not the search button!) are on this Item
        /// </summary>
        public int ButtonCount
        {
            get { return buttons.Count; }
        }

        /// <summary>
        /// Removes only the ordinary buttons; a search button stays attached.
        /// </summary>
        public void ClearButtons()
        {
            buttons.Clear();
        }

        /// <summary>
        /// Row height shared by all items: 48 px with large items, 24 px otherwise. Category layout
        /// and HitTest both derive row positions from it.
        /// </summary>
        public static int Height
        {
            get { return DrawLargeItems ? 48 : 24; }
        }

        /// <summary>
        /// Whether to draw the large icons or draw the small icons
        /// </summary>
        public static bool DrawLargeItems { get; set; }

        internal bool Highlighted { get; set; }

        /// <summary>
        /// Clearing the flag also clears every button's focus, so no button keeps focus while the
        /// item is not selected.
        /// </summary>
        internal bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;

                if (!value)
                {
                    ClearButtonFocus();
                }
            }
        }

        /// <summary>
        /// Focuses the first ordinary button. It returns false when there are none, so the search
        /// button is never reached this way.
        /// </summary>
        internal bool SetFocus()
        {
            if (buttons.Count > 0)
            {
                buttons[0].HasFocus = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clicks the first button with focus and reports whether one was found. The two overloads
        /// differ only in the owner type passed on to ItemButton.OnClick.
        /// </summary>
        internal bool ActionCommand(OperationControl owner)
        {
            foreach (ItemButton button in buttons)
            {
                if (button.HasFocus)
                {
                    button.OnClick(owner);
                    return true;
                }
            }
            return false;
        }

        internal bool ActionCommand(OperationControlMinimal owner)
        {
            foreach (ItemButton button in buttons)
            {
                if (button.HasFocus)
                {
                    button.OnClick(owner);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves focus one button back. From the first button, focus is removed entirely and false
        /// is returned. For example, focus on index 2 moves to index 1 and returns true.
        /// </summary>
        internal bool DecreaseFocus()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].HasFocus)
                {
                    buttons[i].HasFocus = false;

                    if (i > 0)
                    {
                        buttons[i - 1].HasFocus = true;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like DecreaseFocus, but when the first button already has focus it keeps it and returns
        /// false.
        /// </summary>
        internal bool DecreaseFocusInternal()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].HasFocus && i > 0)
                {
                    buttons[i].HasFocus = false;
                    buttons[i - 1].HasFocus = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves focus one button forward. Past the last button, it focuses searchBox and returns
        /// true when a search button exists. Otherwise focus is cleared and false is returned. With
        /// no button focused it also returns false.
        /// </summary>
        internal bool IncreaseFocus(System.Windows.Forms.TextBox searchBox)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].HasFocus)
                {
                    buttons[i].HasFocus = false;
                    if (i + 1 < buttons.Count)
                    {
                        buttons[i + 1].HasFocus = true;
                        return true;
                    }
                    else if (searchButton != null)
                    {
                        buttons[i].HasFocus = false;
                        searchBox.Focus();
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Like IncreaseFocus, but at the last button with no search button, focus stays where it
        /// is and false is returned.
        /// </summary>
        internal bool IncreaseFocusInternal(System.Windows.Forms.TextBox searchBox)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].HasFocus)
                {
                    if (i + 1 < buttons.Count)
                    {
                        buttons[i].HasFocus = false;
                        buttons[i + 1].HasFocus = true;
                        return true;
                    }
                    else if (searchButton != null)
                    {
                        buttons[i].HasFocus = false;
                        searchBox.Focus();
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any button had focus before being cleared.
        /// </summary>
        internal bool ClearButtonFocus()
        {
            bool retVal = false;

            foreach (ItemButton button in buttons)
            {
                if (button.HasFocus)
                {
                    retVal = true;
                    button.HasFocus = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Paints an empty panel frame: a white fill, a header band of HeaderHeight, and a 2 px
        /// border in the same gray.
        /// </summary>
        internal static void DrawDefaultItemPanel(Graphics g, Font baseFont, RectangleF bounds)
        {

            using (GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath())
            {
                using (Pen headerPen = new Pen(ColorTranslator.FromHtml("#CCCEDB")))
                {
                    p.AddRectangle(bounds);
                    g.FillPath(Brushes.White, p);

                    using (GraphicsPath headerPath = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        headerPath.AddRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width, HeaderHeight));
                        using (SolidBrush b = new SolidBrush(ColorTranslator.FromHtml("#CCCEDB")))
                        {
                            g.FillPath(b, headerPath);
                        }

                        g.DrawPath(headerPen, headerPath);
                    }
                    using (Pen borderPen = new Pen(ColorTranslator.FromHtml("#CCCEDB"), 2))
                    {
                        g.DrawPath(borderPen, p);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the Item panel
        /// </summary>
        internal void DrawItemPanel(IOperationControl owner, Graphics g, Font baseFont, RectangleF bounds)
        {
            // Current layout column in the overflow path; it increases each time a button no
            // longer fits.
            int column = 1;

            using (GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath())
            {
                if (posTheme)
                {
                    p.AddRectangle(bounds);
                }
                else
                {
                    p.AddRectangle(bounds);
                }
                // The whole panel is filled white before the header band and border are drawn over
                // it.
                g.FillPath(System.Drawing.Brushes.White, p);

                using (Pen headerPen = new Pen(posTheme ? Utilities.ColorPalette.ColorPalette.GrayLight : ColorTranslator.FromHtml("#CCCEDB")))
                {
                    using (GraphicsPath headerPath = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        // The header band is 30 px tall in the posTheme style and 29 px otherwise.
                        if (posTheme)
                        {
                            headerPath.AddRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width, POSHeaderHeight));
                        }
                        else
                        {
                            headerPath.AddRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width, HeaderHeight));
                        }

                        using (Brush b = posTheme ? new SolidBrush(Utilities.ColorPalette.ColorPalette.GrayLight) : new SolidBrush(ColorTranslator.FromHtml("#CCCEDB")))
                        {
                            SmoothingMode oldMode = g.SmoothingMode;
                            g.SmoothingMode = SmoothingMode.None;
                            g.FillPath(b, headerPath);
                            g.SmoothingMode = oldMode;
                        }

                        g.DrawPath(headerPen, headerPath);
                    }
                }

                using (Font font = new Font(baseFont.FontFamily, 11.25f, posTheme ? FontStyle.Regular : FontStyle.Regular))
                {
                    // With a large image, a 24×24 icon sits at (10, 5) and the text starts at x
                    // 41; without one, the text starts at x 10.
                    if (LargeImage != null)
                    {
                        g.DrawImage(LargeImage, (int) bounds.Left + 10, (int) bounds.Top + 5, 24, 24);
                        g.DrawString(text, font, posTheme ? Brushes.Black : Brushes.Black, bounds.Left + 41,
                                     bounds.Top + 5);
                    }
                    else
                    {
                        g.DrawString(text, font, posTheme ? Brushes.Black : Brushes.Black, bounds.Left + 10,
                                     bounds.Top + 5);
                    }
                    // The owner's operation button is sized to its text width plus 10 and
                    // right-aligned 3 px from the edge, 20 px tall. For example, text 80 px wide
                    // gives a 90 px button whose left edge is at right − 93.
                    if (owner.OperationButton != null)
                    {
                        int buttonWidth =
                            System.Windows.Forms.TextRenderer.MeasureText(owner.OperationButton.PrimaryText, font).Width +
                            10;
                        owner.OperationButton.Draw(g, font,
                                                   new RectangleF(
                                                       bounds.Left + bounds.Width - buttonWidth - 3,
                                                       bounds.Top + 5,
                                                       buttonWidth,
                                                       20));
                    }
                }

                using (Pen borderPen = new Pen(posTheme ? Utilities.ColorPalette.ColorPalette.GrayLight : ColorTranslator.FromHtml("#CCCEDB"), 2))
                {
                    g.DrawPath(borderPen, p);
                }
            }

            // Button content starts Category.HeaderHeight (30) + 10 px below the panel top, not at
            // this class's own header heights.
            int nextY = (int) bounds.Top + Category.HeaderHeight + 10;

            // The search button takes one more slot below the buttons.
            nextY += (ItemButton.Height + 10) * (buttons.Count + (searchButton != null ? 1 : 0));

            // The two-column path is taken when one stacked column would run past the panel
            // bottom. For example, with the top at 0, 3 buttons plus search need 40 + 74 × 4 =
            // 336, which exceeds a bottom of 300.
            if (nextY > bounds.Bottom)
            {
                int y = 0;
                int backupY = 0;

                // y reserves one slot in the first column for the search button. It is reset to 0
                // for later columns, which do not hold it.
                if (searchButton != null)
                {
                    y = ItemButton.Height + 10;
                }

                nextY =
                    (int) bounds.Top + Category.HeaderHeight + 10;

                foreach (ItemButton button in buttons)
                {
                    // A button that would not fit, counting any reserved slot, starts a new column
                    // back at the top of the content area.
                    if (nextY + y + ItemButton.Height + 10 > bounds.Bottom)
                    {
                        // Only column 1's end is kept: that is where the search button goes.
                        if (column == 1)
                        {
                            backupY = nextY;
                        }
                        column++;
                        y = 0;
                        nextY = (int)bounds.Top + Category.HeaderHeight + 10;
                    }
                    // Buttons that fall into a third or later column are not drawn, though nextY
                    // still advances.
                    if(column < 3)
                    {
                        button.Draw(g, baseFont, bounds, nextY, column);
                    }
                    nextY += ItemButton.Height + 10;
                }


                if (searchButton != null)
                {
                    // If every button fit in column 1, the search button goes right after them;
                    // otherwise it goes at backupY, the end of column 1. It is always drawn with
                    // column 1 placement.
                    searchButton.Draw(g, baseFont, bounds, column == 1 ? nextY : backupY, 1);
                }
            }
            else
            {
                // Column -1 tells ItemButton to use the full panel width (up to 450 px) for each
                // button.
                nextY = (int)bounds.Top + Category.HeaderHeight + 10;

                foreach (ItemButton button in buttons)
                {
                    button.Draw(g, baseFont, bounds, nextY, -1);
                    nextY += ItemButton.Height + 10;
                }

                if (searchButton != null)
                {
                    searchButton.Draw(g, baseFont, bounds, nextY, -1);
                }
            }
        }

        /// <summary>
        /// Paints the row at parentBounds.Top + startY. A selected row gets a gray fill and a
        /// highlighted row gets the hover color. Either fill starts 4 px above the text and spans
        /// Height.
        /// </summary>
        internal void Draw(IOperationControl owner, Graphics g, RectangleF parentBounds, int startY, Font baseFont,
                           bool hasFocus)
        {
            SmoothingMode mode = g.SmoothingMode;
            
            using (Font font = new Font(baseFont.FontFamily, DrawLargeItems ? baseFont.Size + 5f : baseFont.Size,
                                        Highlighted && posTheme ? FontStyle.Regular : FontStyle.Regular))
            {
                if (selected)
                {
                    RectangleF bounds = new RectangleF(
                            parentBounds.Left,
                            parentBounds.Top + startY - 4,
                            parentBounds.Width,
                            Height);
                    GraphicsPath p = new GraphicsPath();
                    if (posTheme)
                    {
                        p.AddRectangle(bounds);
                    }
                    else
                    {
                        p.AddRectangle(bounds);
                    }

                    using (Brush b = posTheme ? new SolidBrush(ColorTranslator.FromHtml("#CCCEDB")) : new SolidBrush(ColorTranslator.FromHtml("#CCCEDB")))
                    {
                        using (Pen p1 = new Pen(Color.MidnightBlue))
                        {
                            g.SmoothingMode = SmoothingMode.None;
                            g.FillPath(b, p);
                            g.SmoothingMode = mode;
                            p.Dispose();
                        }
                    }
                }
                else if(Highlighted)
                {
                    RectangleF bounds = new RectangleF(
                        parentBounds.Left,
                        parentBounds.Top + startY - 4,
                        parentBounds.Width,
                        Height);
                    Brush b = new SolidBrush(Utilities.ColorPalette.ColorPalette.OperationsHoveringColor);
                    g.SmoothingMode = SmoothingMode.None;
                    g.FillRectangle(b, bounds);
                    g.SmoothingMode = mode;
                    b.Dispose();
                }

                using (Brush b = new SolidBrush((selected && posTheme ? Color.Black : Color.Black)))
                {
                    // Records the clickable width that HitTest uses for this row.
                    hotZoneWidth = parentBounds.Width;

                    // Large mode draws a 24×24 icon 7 px down with the text at x 38. Small mode
                    // draws a 16×16 icon at startY with the text at x 30.
                    if (DrawLargeItems)
                    {
                        if (LargeImage != null)
                        {
                            g.DrawImage(LargeImage, (int) parentBounds.Left + 10, (int) parentBounds.Top + startY + 7, 24, 24);
                        }
                        
                        g.DrawString(text, font, b, parentBounds.Left + (DrawLargeItems ? 38 : 30), parentBounds.Top + startY + 7);
                    }
                    else
                    {
                        if (SmallImage != null)
                        {
                            g.DrawImage(SmallImage, (int) parentBounds.Left + 10, (int) parentBounds.Top + startY, 16, 16);
                        }

                        g.DrawString(text, font, b, parentBounds.Left + (DrawLargeItems ? 38 : 30), parentBounds.Top + startY);
                    }

                    // The focus rectangle is drawn only for a focused row that is not selected. It
                    // is inset 7 px on each side, starts 2 px above the text and is Height − 6
                    // tall.
                    if (hasFocus && !selected)
                    {
                        System.Windows.Forms.ControlPaint.DrawFocusRectangle(g,
                                                                             new Rectangle((int) parentBounds.Left + 7,
                                                                                           (int) parentBounds.Top + startY - 2, 
                                                                                           (int) parentBounds.Width - 14,
                                                                                           Height - 6));
                    }
                }
            }

            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Rebuilds the row rectangle from the index rather than from a stored position. In small
        /// mode index 2 spans top + 86 to top + 110, starting 10 px in from the left. This matches
        /// the startY that Category.Draw passes.
        /// </summary>
        internal bool HitTest(PointF p, RectangleF parentBounds, int itemIndex)
        {
            RectangleF bounds = new RectangleF(
                parentBounds.Left + 10, 
                parentBounds.Top + Category.HeaderHeight + itemIndex * Height + 8, 
                hotZoneWidth, 
                Height);
            return bounds.Contains(p);
        }

        /// <summary>
        /// Uses the bounds each button stored when it was last drawn. The search button is not
        /// tested here.
        /// </summary>
        internal ItemButton HitTestButtons(PointF p)
        {
            foreach (ItemButton button in buttons)
            {
                if (button.HitTest(p)) return button;
            }

            return null;
        }
    }
}
