/*
 * Models a collapsible group of items under a header, tracks keyboard focus inside the group, and
 * paints it with GDI+. The owning control calls Draw with a running Y offset, and Draw stores the
 * painted area in bounds. HitTest later reads bounds to map a point to the header, an item or the
 * body, so hit tests reflect the most recent paint. Focus moves through FocusIndex with SetFocus,
 * SetFocusLast, MoveFocusNext and MoveFocusBack; the move methods return false when no step is
 * possible within this category. Collapsing clears item highlights and pulls item focus back to
 * the header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SelvoNor.Controls.Interfaces;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.Outlook;
using System.Drawing.Text;

namespace SelvoNor.Controls
{
    /// <summary>
    /// A collapsible group of items under a header. FocusIndex encodes keyboard focus: -1 means the
    /// category has no focus, -2 means the header itself is focused, and 0 or more is the index of
    /// the focused item.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Area given to the last Draw call. It starts empty, so HitTest returns Part.None for
        /// every point until the category has been painted once.
        /// </summary>
        private RectangleF bounds;
        private bool expanded;
        /// <summary>
        /// Static, so every category shares the same 30 px header band; HitTest and Draw both rely
        /// on it.
        /// </summary>
        private static int headerHeight = 30;
        /// <summary>
        /// Size in pixels of the chevron drawn near the right edge of the header; Draw also uses
        /// arrowWidth.
        /// </summary>
        private int arrowHeight = 6;
        private int arrowWidth = 13;
        private Image image;
        /// <summary>
        /// Selects the alternate palette, the header outline and a 2 px left offset in Draw.
        /// </summary>
        private bool posTheme;


        public bool PosTheme
        {
            get { return posTheme; }
            set { posTheme = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }
        
        public string Key { get; private set; }


        internal int FocusIndex { get; set; }

        internal void SetFocus()
        {
            FocusIndex = -2;
        }

        /// <summary>
        /// Returns true only when index equals FocusIndex. The header value -2 and the unfocused
        /// value -1 never match an item index of 0 or more.
        /// </summary>
        internal bool IsFocusedItem(int index)
        {
            if (FocusIndex == index)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null while the header is focused or the category is unfocused; otherwise it
        /// indexes Items with FocusIndex.
        /// </summary>
        internal Item FocusedItem
        {
            get
            {
                if (FocusIndex >= 0)
                {
                    return Items[FocusIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        internal void SetFocusItem(int index)
        {
            FocusIndex = index;
        }



        internal void ClearFocus()
        {
            FocusIndex = -1;
        }

        /// <summary>
        /// Puts focus on the last visible item, or on the header if the category is collapsed or
        /// empty. For example, 4 items while expanded give FocusIndex 3.
        /// </summary>
        internal void SetFocusLast()
        {
            if (Items.Count > 0 && expanded)
            {
                FocusIndex = Items.Count - 1;
            }
            else
            {
                SetFocus();
            }
        }

        /// <summary>
        /// From the header, moves to item 0; from item k, moves to k+1 if that item exists and the
        /// category is expanded. On failure FocusIndex is unchanged and the method returns false.
        /// From -1 the else branch also works: with 3 items, 3 &gt; 0 holds, so FocusIndex becomes
        /// 0.
        /// </summary>
        internal bool MoveFocusNext()
        {
            if (FocusIndex == -2)
            {
                if (Items.Count > 0 && expanded)
                {
                    FocusIndex = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (Items.Count > FocusIndex + 1 && expanded)
                {
                    FocusIndex++;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Item 0 steps up to the header, and item k steps to k-1. From the header or from no
        /// focus, it returns false and leaves FocusIndex unchanged.
        /// </summary>
        internal bool MoveFocusBack()
        {
            if (FocusIndex == 0)
            {
                SetFocus();
                return true;
            }
            else if (FocusIndex > 0)
            {
                FocusIndex--;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new category starts expanded, collapsable and unfocused, with an empty item list.
        /// </summary>
        public Category(string text, string key, Image image = null)
        {
            Text = text;
            Items = new List<Item>();
            bounds = Rectangle.Empty;
            expanded = true;
            this.FocusIndex = -1;
            this.image = image;
            this.Key = key;
            this.Collapsable = true;
        }

        public bool Collapsable { get; set; }

        /// <summary>
        /// On collapse, item highlights are cleared. If the header or an item had focus, focus
        /// moves to the header because the items are no longer drawn. Expanding changes only the
        /// flag.
        /// </summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (!value)
                {
                    foreach (Item item in Items)
                    {
                        item.Highlighted = false;
                    }
                    if (FocusIndex != -1)
                    {
                        FocusIndex = -2;
                    }
                }
                expanded = value;
            }
        }

        /// <summary>
        /// Header plus 10 px of padding plus one row per item, whatever the current state. For
        /// example, 3 items in small mode give 30 + 10 + 3 × 24 = 112.
        /// </summary>
        public int ExpandedHeight
        {
            get
            {
                return HeaderHeight + 10 + Items.Count * Item.Height;
            }
        }

        /// <summary>
        /// Equals ExpandedHeight when expanded. When collapsed it is only the 30 px header. Draw
        /// uses it for bounds, which HitTest then reads.
        /// </summary>
        public int Height
        {
            get
            {
                if (expanded)
                {
                    return HeaderHeight + 10 + Items.Count * Item.Height;
                }
                else
                {
                    return HeaderHeight;
                }
            }
        }

        public string Text { get; private set; }

        public static int HeaderHeight
        {
            get { return headerHeight; }
        }

        public List<Item> Items { get; private set; }

        /// <summary>
        /// The header band is tested first, then each item in list order, then the body. The ref
        /// item is assigned only when Part.Item is returned.
        /// </summary>
        internal Part HitTest(PointF p, ref Item item)
        {
            if (bounds.Contains(p))
            {
                RectangleF header = new RectangleF(bounds.Left, bounds.Top, bounds.Width, headerHeight);
                if (header.Contains(p))
                {
                    return Part.CategoryHeader;
                }

                // The running index lets Item.HitTest compute the row position; it must match the
                // order Draw uses for items.
                int index = 0;
                
                foreach (Item i in Items)
                {
                    if (i.HitTest(p, bounds, index))
                    {
                        item = i;
                        return Part.Item;
                    }

                    index++;
                }

                return Part.CategoryBody;
            }

            return Part.None;
        }
        
        internal void Draw(IOperationControl owner, Graphics g, int startY, int width, bool highlighted, Font baseFont)
        {
            SmoothingMode oldMode = g.SmoothingMode;
            
            // bounds is updated before the clip check, so HitTest stays accurate even when this
            // category is outside the repaint area.
            bounds = new RectangleF(posTheme ? 2 : 0, startY, width, Height);

            // Nothing is painted outside the clip region, and the items' Draw is skipped too.
            if (!g.ClipBounds.IntersectsWith(bounds))
            {
                return;
            }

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
                using (Pen borderPen = new Pen(posTheme ? ColorPalette.SteelLight : Color.FromArgb(164,164,164)))
                {
                    // When expanded only the header band is filled. When collapsed the whole
                    // bounds are filled, which is the same band because Height is then
                    // HeaderHeight.
                    GraphicsPath pHeader;
                    if (expanded)
                    {
                        pHeader = new GraphicsPath();
                        if (posTheme)
                        {
                            pHeader.AddRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width, headerHeight));
                        }
                        else
                        {
                            pHeader.AddRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width, headerHeight));
                        }
                    }
                    else
                    {
                        pHeader = new GraphicsPath();
                        if (posTheme)
                        {
                            pHeader.AddRectangle(bounds);
                        }
                        else
                        {
                            pHeader.AddRectangle(bounds);
                        }
                    }

                    using (Brush b = posTheme ? new SolidBrush(ColorPalette.SteelLight) : new SolidBrush(ColorTranslator.FromHtml("#787878")))
                    {
                        // Antialiasing is turned off for the fill and restored right after it.
                        g.SmoothingMode = SmoothingMode.None;
                        g.FillPath(b, pHeader);
                        g.SmoothingMode = oldMode;
                    }

                    // The header outline is drawn only in the posTheme style.
                    if (posTheme)
                    {
                        g.DrawPath(borderPen, pHeader);
                    }

                    if (this.Collapsable)
                    {
                        using (GraphicsPath arrowPath = new GraphicsPath())
                        {
                            using (Pen arrowPen = new Pen(Color.White, 3))
                            {


                                // Expanded draws an upward chevron with its apex above the base.
                                // With header 30 and arrowHeight 6, the ends sit at top + 18 and
                                // the apex at top + 12. X runs from right − 25 through the apex at
                                // right − 18.5 to right − 12.
                                if (expanded)
                                {
                                    PointF topLeft =
                                        new PointF(bounds.Right - 12 - arrowWidth,
                                                   bounds.Top + HeaderHeight / 2f + arrowHeight / 2f);
                                    PointF bottom = new PointF(topLeft.X + arrowWidth / 2f,
                                                               topLeft.Y - arrowHeight);
                                    PointF topRight = new PointF(topLeft.X + arrowWidth, topLeft.Y);

                                    arrowPath.AddLine(topLeft, bottom);
                                    arrowPath.AddLine(bottom, topRight);
                                }
                                else
                                {
                                    // Collapsed draws the mirror image: the ends sit at top + 12
                                    // and the apex at top + 18, giving a downward chevron.
                                    PointF topLeft =
                                        new PointF(bounds.Right - 12 - arrowWidth,
                                                   bounds.Top + HeaderHeight / 2f - arrowHeight / 2f);
                                    PointF bottom = new PointF(topLeft.X + arrowWidth / 2f,
                                                               topLeft.Y + arrowHeight);
                                    PointF topRight = new PointF(topLeft.X + arrowWidth, topLeft.Y);

                                    arrowPath.AddLine(topLeft, bottom);
                                    arrowPath.AddLine(bottom, topRight);
                                }

                                SmoothingMode oldSmoothingMode = g.SmoothingMode;
                                g.SmoothingMode = SmoothingMode.HighQuality;
                                g.DrawPath(arrowPen, arrowPath);
                                g.SmoothingMode = oldSmoothingMode;
                            }
                        }
                    }

                    // pHeader is not inside a using block, so it is disposed here once the header
                    // has been painted.
                    pHeader.Dispose();
                }
            }


            if (image != null)
            {
                // A 16×16 icon sits at (6, 7) in the header. The label below starts at x 28
                // instead of 10 when an icon is present.
                g.DrawImage(image, bounds.Left + 6, bounds.Top + 7, 16, 16);
            }

            // The header font size is fixed at 11.25 pt; only the family comes from baseFont.
            using (Font font = new Font(baseFont.FontFamily, 11.25f, posTheme ? FontStyle.Regular : FontStyle.Regular))
            {
                using (Brush textBrush = new SolidBrush(Color.White))
                {
                    g.DrawString(Text, font, textBrush, bounds.Left + (image == null ? 10 : 28), bounds.Top + 5);
                }
            }

            if (expanded)
            {
                // Rows start 8 px below the header, matching the + 8 in Item.HitTest. The second
                // row (i = 1) in small mode gets startY 30 + 8 + 24 = 62, relative to bounds.Top.
                int nextY = HeaderHeight + 8;
                int i = 0;

                foreach (Item item in Items)
                {
                    // Only the row whose index equals FocusIndex draws a focus rectangle. With -1
                    // or -2 no row does.
                    item.Draw(owner, g, bounds, nextY, baseFont, FocusIndex == i);
                    nextY += Item.Height;
                    i++;
                }
            }

            // Restores the caller's smoothing mode, which the header and arrow drawing changed
            // temporarily.
            g.SmoothingMode = oldMode;
        }
    }
}
