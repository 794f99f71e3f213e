/*
 * Draws a tab control whose tabs are stacked vertically in a fixed-width bar on the left, with
 * each tab's page placed to the right of that bar. HitTest and PaintTabs compute tab rows the same
 * way: rows start a fixed gap below the frame top and advance by each tab's height plus a gap, so
 * the two must change together. Hovering sets one tab's highlighted flag, and hover and focus
 * changes repaint only the left bar. OnPaint draws the frames and then hands tab drawing to
 * PaintTabs, while the Up and Down keys move the selection between enabled tabs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore.Controls
{
    public class TabControlLeft : TabControl
    {
        /// <summary>
        /// Vertical pixels between consecutive tab rows; HitTest and PaintTabs both add it after
        /// each tab's height.
        /// </summary>
        private const int ITEM_GAP = 3;
        private const int OUTER_FRAME_TOP = 10;
        private const int OUTER_FRAME_LEFT = 3;
        /// <summary>
        /// Width of the left tab bar; hit areas are this minus two LEFTRIGHT_GAP, and PlacePanel
        /// positions and sizes the page from it.
        /// </summary>
        private const int OUTER_FRAME_WIDTH = 160;
        private const int TOP_GAP = 8; // between frame and top tab
        private const int LEFTRIGHT_GAP = 5; // left-right distance between left frame edge and tab
        /// <summary>
        /// Shared by every instance and loaded from resources once, by the first constructor call
        /// that finds it unset.
        /// </summary>
        private static Image tabArrowImage;

        private System.ComponentModel.IContainer components;

        public TabControlLeft()
        {
            InitializeComponent();
            if (tabArrowImage == null)
            {
                tabArrowImage = Resources.TabArrow16;
            }
        }

        /// <summary>
        /// Returns the enabled tab whose row contains p, or null. Rows begin at y = 10 + 8 = 18 and
        /// span 150 pixels from x 8; with tab heights of 20, the second row starts at 18 + 20 + 3 =
        /// 41. Disabled tabs still advance y, so they keep their slot but are never returned.
        /// </summary>
        protected override TabControl.Tab HitTest(Point p)
        {
            int y = OUTER_FRAME_TOP + TOP_GAP;

            foreach (TabControl.Tab tab in this.Tabs)
            {
                if (tab.enabled)
                {
                    if (new Rectangle(OUTER_FRAME_LEFT + LEFTRIGHT_GAP, y, OUTER_FRAME_WIDTH - 2 * LEFTRIGHT_GAP, tab.Height).Contains(p))
                    {
                        return tab;
                    }
                }
                y += tab.Height + ITEM_GAP;
            }
            return null;
        }

     
        protected virtual void PaintTabs(PaintEventArgs e, GraphicsState savedState, GraphicsPath mainPath, Rectangle frame)
        {
            Graphics g = e.Graphics;

            // With no tabs, a single placeholder tab with resource text replaces the list and
            // becomes selected, so there is always at least one row to draw.
            if (this.TabCount == 0)
            {
                this.Tabs = new List<Tab>();
                this.Tabs.Add(new Tab(Properties.Resources.NoTabsInPanel, false, false));
                this.selectedTab = this.Tabs[0];
            }

            // frame.Top is OUTER_FRAME_TOP here, so rows start where HitTest expects them.
            int top = frame.Top + TOP_GAP;
            foreach (Tab tab in this.Tabs)
            {
                // Text area: inset by LEFTRIGHT_GAP on the left, one pixel above the row and four
                // pixels taller than the tab.
                Rectangle r = new Rectangle(frame.Left + LEFTRIGHT_GAP, top - 1, OUTER_FRAME_WIDTH - 2 * LEFTRIGHT_GAP - 1, tab.Height + 4);
                if (tab is TabSeperator)
                {
                    // A separator is a light gray line across the row's vertical middle, followed
                    // by a white line one pixel down and right of it.
                    Point pt = new Point(frame.Left + LEFTRIGHT_GAP + 2, top + tab.Height / 2);
                    int distance = frame.Width - 2 * LEFTRIGHT_GAP - 4;
                    Point pt2 = new Point(pt.X + distance, pt.Y);

                    g.DrawLine(Pens.LightGray, pt, pt2);
                    pt = new Point(pt.X + 1, pt.Y + 1);
                    pt2 = new Point(pt2.X + 1, pt2.Y + 1);
                    g.DrawLine(Pens.White, pt, pt2);
                }
                else
                {
                    if (tab == this.SelectedTab)
                    {
                        // The selected band spans the full frame width rather than the inset text
                        // area.
                        Rectangle r2 = new Rectangle(frame.Left, top, frame.Width, tab.Height);
                        using (Brush b1 = new SolidBrush(ColorTranslator.FromHtml(Resources.TabSelectedColor)))
                        {
                            var saveMode = g.SmoothingMode;
                            // Antialiasing is switched off for the fills and restored afterwards,
                            // so the rectangles have hard pixel edges.
                            g.SmoothingMode = SmoothingMode.None;
                            var fillRect = new Rectangle(r2.X, r2.Y - 1, r2.Width - 1, r2.Height + 4);
                            g.FillRectangle(b1, fillRect);
                            // With the frame at x 3 and 160 wide, the fill covers x 3 to 161, the
                            // line below covers x 162, and this 21-pixel strip covers x 163 to
                            // 183. The band therefore runs over the divider that OnPaint draws at
                            // x 163.
                            var tabArrowRect = new Rectangle(r2.X + fillRect.Width + 1, r2.Y - 1, 21,
                                fillRect.Height);

                            using (var p = new Pen(ColorTranslator.FromHtml(Resources.TabSelectedColor)))
                            {
                                g.DrawLine(p, tabArrowRect.X - 1, tabArrowRect.Y, tabArrowRect.X - 1,
                                    tabArrowRect.Y + tabArrowRect.Height - 1);
                            }
                            g.FillRectangle(b1, tabArrowRect);
                            g.SmoothingMode = saveMode;
                        }
                    }
                    else if (tab.highlighted)
                    {
                        // A hovered, unselected tab gets a pale blue fill across the full frame
                        // width.
                        Rectangle r2 = new Rectangle(frame.Left, top, frame.Width, tab.Height);
                        using (Brush b1 = new SolidBrush(Color.FromArgb(230, 242, 250)))
                        {
                            var saveMode = g.SmoothingMode;
                            g.SmoothingMode = SmoothingMode.None;
                            g.FillRectangle(b1, r2);
                            g.SmoothingMode = saveMode;
                        }
                    }

                    // Width is recomputed on every paint from the measured text plus 20 pixels.
                    tab.Width = (int)g.MeasureString(tab.Text, this.Font).Width + 20;

                    // Draw text
                    Font f = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular);
                    // Disabled tabs draw in GrayText whether or not they are selected; enabled
                    // tabs draw white on the selected band and black otherwise. Long text is cut
                    // with an ellipsis.
                    TextRenderer.DrawText(g, tab.Text, f, r,
                                            tab.enabled ? tab == this.SelectedTab ? Color.White : Color.Black : SystemColors.GrayText,
                                            TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                    // The focus rectangle is drawn only around the selected tab, and only while
                    // the control has focus.
                    if (this.HasFocus && tab == this.SelectedTab)
                    {
                        ControlPaint.DrawFocusRectangle(g,
                            new Rectangle(frame.Left + LEFTRIGHT_GAP - 3,
                                frame.Top + top - TOP_GAP - 1, r.Width - 2, tab.Height));
                    }
                    f.Dispose();
                }
                top += tab.Height + ITEM_GAP;
            }
        }

        /// <summary>
        /// Places the page right of the bar at x 3 + 160 + 4 = 167 and y 3, with width Width − 171
        /// and height Height − 5. Anchoring on all sides keeps it filling that area when the
        /// control resizes.
        /// </summary>
        protected override void PlacePanel(Tab value, Control panel)
        {
            value.View = panel;
            value.View.Location = new Point(OUTER_FRAME_LEFT + OUTER_FRAME_WIDTH + 4, OUTER_FRAME_LEFT);
            value.View.Size = new Size(this.Width - (OUTER_FRAME_LEFT + OUTER_FRAME_WIDTH + 8), this.Height - 5);
            value.View.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Controls.Add(value.View);
        }

        /// <summary>
        /// Repaints only the bar strip, from x 3 over 160 pixels at full height; false leaves child
        /// controls unrepainted.
        /// </summary>
        private void InvalidateLeftBar()
        {
            this.Invalidate(new Rectangle(OUTER_FRAME_LEFT, 0, OUTER_FRAME_WIDTH, this.Height), false);
        }

        /// <summary>
        /// When the pointer is over no enabled tab, every highlight is cleared. When it is over a
        /// tab that is not yet highlighted, all others are cleared and that tab is set, so at most
        /// one tab stays highlighted. Moving within the same tab causes no repaint.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            TabControl.Tab t = HitTest(e.Location);
            if (t == null)
            {
                foreach (TabControl.Tab tab in this.Tabs)
                {
                    if (tab.highlighted)
                    {
                        tab.highlighted = false;
                        InvalidateLeftBar();
                    }
                }
            }
            else
            {
                if (!t.highlighted)
                {
                    foreach (TabControl.Tab tab in this.Tabs)
                    {
                        tab.highlighted = false;
                    }
                    t.highlighted = true;
                    InvalidateLeftBar();
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Clears any hover highlight once the pointer leaves, repainting the bar for each tab that
        /// was cleared.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            foreach (TabControl.Tab tab in this.Tabs)
            {
                if (tab.highlighted)
                {
                    tab.highlighted = false;
                    InvalidateLeftBar();
                }
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The bar is invalidated only when the focused flag actually changes, which avoids
        /// repaints on repeated focus events.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (!this.focused)
            {
                this.focused = true;
                InvalidateLeftBar();
            }
            FireBaseGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (this.focused)
            {
                this.focused = false;
                this.InvalidateLeftBar();
            }
            FireBaseLostFocus(e);
        }

        /// <summary>
        /// Paints the outer frame with a vertical gradient, then the left bar with its border and
        /// divider, then the tab rows through PaintTabs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle outerFrame = Rectangle.Empty;

            // Set up graphics object
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // Draw the frame edge
            Rectangle frame = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
            GraphicsPath outerPath = TabControl.GetRoundRect(frame, 5, false);
            // The gradient ends 40 pixels below the frame, so the visible part stops short of full
            // WhiteSmoke.
            Brush br = new LinearGradientBrush(new Point(0, 0), new Point(0, frame.Height + 40), Color.White, Color.WhiteSmoke);
            g.FillRectangle(br, frame);
            g.DrawRectangle(Pens.LightGray, frame);
            br.Dispose();

            // The left bar is 161 pixels wide from x 2, so its right border lands at x 163, the
            // same x as the divider line drawn below.
            frame = new Rectangle(2, 2, OUTER_FRAME_WIDTH + 1, this.Height - 4);
            GraphicsPath mainPath = TabControl.GetRoundRect(frame, 1, false);
            g.FillRectangle(Brushes.WhiteSmoke, frame);
            g.DrawRectangle(Pens.LightGray, frame);
            mainPath.Dispose();
            g.DrawLine(Pens.LightGray, OUTER_FRAME_WIDTH + OUTER_FRAME_LEFT, OUTER_FRAME_TOP - 8, OUTER_FRAME_WIDTH + OUTER_FRAME_LEFT, frame.Height);

            // Graphics state is saved before the tabs are drawn and restored afterwards, so
            // settings changed while drawing tabs do not carry over.
            var savedState = g.Save();
            // The tab area starts at OUTER_FRAME_TOP, the same origin HitTest uses.
            outerFrame = new Rectangle(OUTER_FRAME_LEFT, OUTER_FRAME_TOP, OUTER_FRAME_WIDTH, this.Height - 20);

            // Draw the tabs
            PaintTabs(e, savedState, outerPath, outerFrame);
            g.Restore(savedState);

            // Ends
            outerPath.Dispose();
        }

        /// <summary>
        /// Up and Down select the nearest enabled tab in that direction, skipping disabled ones.
        /// Left and Right are consumed so they do nothing. Everything else, including Up or Down
        /// with no enabled tab further on, falls through to the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            int i;

            if (keyData == Keys.Down)
            {
                i = this.Tabs.IndexOf(this.SelectedTab);
                // Example: with tabs A, B (disabled) and C and A selected, Down skips B and
                // selects C. If SelectedTab is not in the list, IndexOf gives −1, so Down starts
                // at the first tab and Up does nothing.
                while (i < this.Tabs.Count - 1)
                {
                    i++;
                    if (this.Tabs[i].enabled)
                    {
                        this.SelectedTab = this.Tabs[i];
                        return true;
                    }
                }
            }
            else if (keyData == Keys.Up)
            {
                i = this.Tabs.IndexOf(this.SelectedTab);
                while (i > 0)
                {
                    i--;
                    if (this.Tabs[i].enabled)
                    {
                        this.SelectedTab = this.Tabs[i];
                        return true;
                    }
                }
            }
            else if (keyData == Keys.Left || keyData == Keys.Right)
            {
                // Make control ignore left and right arrows
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the empty components container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
