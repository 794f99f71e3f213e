/*
 * Draws a tree-style expand/collapse button at the left of a list-view cell, followed by an
 * optional image and the text, and flips the Collapsed state on a click or the action key. Draw
 * sets PartSize, either from the themed tree glyph or to 8x8 when visual styles are off, and the
 * mouse handlers rebuild the button's hit rectangle from that same PartSize. Hit-testing therefore
 * depends on at least one paint: until then PartSize is empty and no press lands on the button.
 * Each toggle goes through OnCollapse or OnExpand, which pass the row number to the owning
 * ListView and can be overridden by derived cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using SelvoNor.Controls.Columns;
using System.ComponentModel;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// A collapsable cell in a treeview that contains content
    /// </summary>
    public class VirtualCollapsableCell : ExtendedCell
    {
        /// <summary>
        /// Starts collapsed with an empty part size, and an empty rectangle contains no point, so
        /// mouse presses miss the button until Draw has set PartSize.
        /// </summary>
        public VirtualCollapsableCell()
        {
            PartSize = Size.Empty;
            Collapsed = true;
        }

        public VirtualCollapsableCell(bool collapsed)
            :this()
        {
            Collapsed = collapsed;
        }

        public VirtualCollapsableCell(string text, bool collapsed)
            : this()
        {
            this.text = text;
            Collapsed = collapsed;
        }

        public VirtualCollapsableCell(string text, Image image, bool collapsed)
            : this()
        {
            this.text = text;
            this.image = image;
            Collapsed = collapsed;
        }

        /// <summary>
        /// Written by Draw on every paint and read by MouseDown, MouseUp and MouseMove to rebuild
        /// the button's hit rectangle, so the hit area follows the glyph last drawn.
        /// </summary>
        public Size PartSize { get; set; }
        
        public bool Hover { get; set; }

        /// <summary>
        /// The setter is protected, so outside code changes the state through SetCollapsed, which
        /// also notifies and repaints the owning list view.
        /// </summary>
        public bool Collapsed { get; protected set; }

        /// <summary>
        /// Always true, so the action key is routed to CellAction for this cell.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool WantsActionKey
        {
            get { return true; }
        }

        protected virtual void OnCollapse(ListView ownerListView, int rowNumber)
        {
            ownerListView.OnCollapseRow(rowNumber);
        }

        protected virtual void OnExpand(ListView ownerListView, int rowNumber)
        {
            ownerListView.OnExpandRow(rowNumber);
        }

        /// <summary>
        /// Does nothing when the value already matches, so repeated calls raise no duplicate
        /// collapse or expand notification. Only on a real change does it invalidate the whole list
        /// view so the glyph is repainted.
        /// </summary>
        public void SetCollapsed(ListView ownerListView, int rowNumber, bool value)
        {
            if (value != Collapsed)
            {
                Collapsed = value;

                if (value)
                {
                    OnCollapse(ownerListView, rowNumber);
                }
                else
                {
                    OnExpand(ownerListView, rowNumber);
                }
                
                ownerListView.Invalidate();
            }
        }

        /// <summary>
        /// Toggles without any check and notifies the list view, but unlike SetCollapsed it does
        /// not invalidate the view itself.
        /// </summary>
        protected internal override void CellAction(ListView ownerListView, ColumnCollection columns, int rowNumber, int columnNumber)
        {
            Collapsed = !Collapsed;
            if (Collapsed)
            {
                OnCollapse(ownerListView, rowNumber);
            }
            else
            {
                OnExpand(ownerListView, rowNumber);
            }
        }

        protected internal override bool MouseDown(ListView ownerListView, Rectangle cellBounds, Point location, ref bool captureMouse, int columnNumber, int rowNumber, ref bool cancelEventAction)
        {
            // The button rectangle is vertically centred and starts 2px from the left edge. For
            // example, with Top 0, Bottom 20 and an 8x8 PartSize, y is 0 + 10 - 4 = 6, giving
            // (Left+2, 6, 8, 8).
            Rectangle collapseButtonBounds = new Rectangle(cellBounds.Left + 2,
                                                           cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - PartSize.Height / 2,
                                                           PartSize.Width,
                                                           PartSize.Height);

            // If the collapse/expand button is clicked, signal to the view that it is capturing the mouse
            if (collapseButtonBounds.Contains(location))
            {
                // Mouse capture is requested and true returned only when the press lands on the
                // button; presses elsewhere in the cell return false and leave Hover unchanged.
                Hover = true;
                captureMouse = true;
                return true;
            }

            return false;
        }

        protected internal override void MouseUp(ListView ownerListView, int rowNumber, Rectangle cellBounds, Point location, ref bool triggerAction, ref int actionIndex)
        {
            Rectangle collapseButtonBounds = new Rectangle(cellBounds.Left + 2,
                                                           cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - PartSize.Height / 2,
                                                           PartSize.Width,
                                                           PartSize.Height);

            // Only a release inside the button toggles the state and sets triggerAction;
            // actionIndex is never written.
            if (collapseButtonBounds.Contains(location))
            {
                Collapsed = !Collapsed;
                if (Collapsed)
                {
                    OnCollapse(ownerListView, rowNumber);
                }
                else
                {
                    OnExpand(ownerListView, rowNumber);
                }

                triggerAction = true;
            }
        }

        /// <summary>
        /// Returns true only when Hover changes, that is on entering or leaving the button;
        /// movement that stays inside or stays outside returns false.
        /// </summary>
        protected internal override bool MouseMove(Rectangle cellBounds, Point location)
        {
            Rectangle collapseButtonBounds = new Rectangle(cellBounds.Left + 2,
                                                           cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - PartSize.Height / 2,
                                                           PartSize.Width,
                                                           PartSize.Height);

            bool inBounds = collapseButtonBounds.Contains(location);
            if (inBounds && !Hover)
            {
                Hover = true;
                return true;
            }
            if (!inBounds && Hover)
            {
                Hover = false;
                return true;
            }

            return false;
        }

        #region Cell properties overrides
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override void Draw(Graphics g, Column column, Style defaultStyle, Rectangle cellBounds, Color overrideTextColor, bool hasVisualStyles, bool rowIsSelected)
        {
            var usedStyle = style ?? column.DefaultStyle ?? defaultStyle;

            // Draws the background of the cell
            if (usedStyle.BackColor != Color.Empty)
            {
                using (SolidBrush bb = new SolidBrush(usedStyle.BackColor))
                    g.FillRectangle(bb, cellBounds);
            }

            if (hasVisualStyles)
            {
                // The Closed glyph is shown while collapsed and Opened while expanded.
                VisualStyleRenderer vsr = new VisualStyleRenderer(Collapsed ? VisualStyleElement.TreeView.Glyph.Closed : VisualStyleElement.TreeView.Glyph.Opened);
                // The size is read from the theme on each paint, so the hit tests match the glyph
                // actually drawn.
                PartSize = vsr.GetPartSize(g, ThemeSizeType.Draw);
                vsr.DrawBackground(g, new Rectangle(cellBounds.Left + 3,
                                                    cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - PartSize.Height / 2,
                                                    PartSize.Width,
                                                    PartSize.Height));
            }
            else
            {
                // Without visual styles the button is a hand-drawn 8x8 box. The horizontal stroke
                // is always drawn, and the vertical stroke is added only while collapsed, turning
                // the minus into a plus.
                PartSize = new Size(8, 8);
                // Draw vertical line (part of +/-)
                using (Pen pen = new Pen(SystemColors.ControlText))
                {
                    if (Collapsed)
                    {
                        g.DrawLine(pen, new Point(cellBounds.Left + PartSize.Width / 2 + 3, cellBounds.Top + 10), new Point(cellBounds.Left + PartSize.Width / 2 + 3, cellBounds.Bottom - 11));
                    }

                    // Draw horizontal line (part of +/-)
                    g.DrawLine(pen, new Point(cellBounds.Left + 5, (cellBounds.Top + cellBounds.Bottom) / 2), new Point(cellBounds.Left + PartSize.Width + 1, (cellBounds.Top + cellBounds.Bottom) / 2));
                }

                // Draw border around button
                using (Pen pen = new Pen(SystemColors.ControlDark))
                {
                    g.DrawRectangle(pen, new Rectangle(cellBounds.Left + 3,
                                                       cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - PartSize.Height / 2,
                                                       PartSize.Width,
                                                       PartSize.Height));
                }
            }

            // Moves the remaining area right past the button plus a 3px gap (11px for the 8x8 box)
            // before the image is drawn. DrawImage takes the bounds by ref, so the text is laid
            // out in whatever area it leaves.
            cellBounds.X += PartSize.Width + 3;
            cellBounds.Width -= PartSize.Width + 3;
            DrawImage(g, ref cellBounds);

            DrawTextPart(g, usedStyle, column, cellBounds, overrideTextColor, hasVisualStyles);
        }

        /// <summary>
        /// Reports the text width plus 24px for the button area, or plus 28px and the image width
        /// when an image is set. For example, text 60px wide gives 84; adding a 16px image gives
        /// 104.
        /// </summary>
        protected internal override int MeasureWidth(Graphics g, Column column, Style defaultStyle)
        {
            var usedStyle = style ?? column.DefaultStyle ?? defaultStyle;

            if (image == null)
                return TextRenderer.MeasureText(text, usedStyle.Font).Width + 24;
            
            return TextRenderer.MeasureText(text, usedStyle.Font).Width + 28 + image.Width;
        }
        #endregion
    }
}
