namespace SelvoNor.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using SelvoNor.Utilities.ColorPalette;
    using SelvoNor.Utilities.DataTypes;
    using SelvoNor.Controls.Properties;
    using SelvoNor.Utilities.GUI;

    /// <summary>
    /// Represents the contextbar.
    /// </summary>
    public class ContextBar : UserControl
    {
        private List<ContextBarHeader> headers;

        private IContainer components = null;

        private int arrowHeight = 5;
        private int arrowWidth = 13;

        private Dictionary<ContextBarHeader, HeaderInfo> headerBounds = new Dictionary<ContextBarHeader, HeaderInfo>();
        private Rectangle recordBrowserRight;
        private Rectangle recordBrowserLeft;
        private bool leftRecordBrowserHover;
        private bool rightRecordBrowserHover;
        private bool leftRecordBrowserDown;
        private bool rightRecordBrowserDown;
        private bool rightRecordEnabled;
        private bool leftRecordEnabled;

        /// <summary>
        /// Occurs when the context bar wants to know the cursor information.
        /// </summary>
        public event ContextbarCursorInfoHandler WantsCursorInfo;

        /// <summary>
        /// Initializes an instance of <see cref="ContextBar"/>.
        /// </summary>
        public ContextBar()
            : base()
        {
            recordBrowserRight = Rectangle.Empty;
            recordBrowserLeft = Rectangle.Empty;
            leftRecordBrowserHover = false;
            leftRecordBrowserDown = false;
            rightRecordBrowserHover = false;
            rightRecordBrowserDown = false;
            rightRecordEnabled = false;
            leftRecordEnabled = false;
            HasRecordCursor = false;
            this.InitializeComponent();
            // Painting runs only in WM_PAINT into an off-screen buffer, which avoids flicker from
            // the many fill and draw calls.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            headers = new List<ContextBarHeader>();
        }

        /// <summary>
        /// Gets and sets the context bar headers.
        /// </summary>
        [Browsable(false)]
        public List<ContextBarHeader> Headers
        {
            get { return headers; }
            set
            {
                // Replacing the list drops the old title rows' click areas and repaints; Complete
                // must still be called to place and add the items.
                headers = value;
                headerBounds.Clear();

                Invalidate();
            }
        }

        /// <summary>
        /// Removes all headers.
        /// </summary>
        public void Clear()
        {
            // Child controls and recorded header bounds are cleared along with the list, so no
            // stale items or click areas remain.
            headers.Clear();

            Controls.Clear();

            headerBounds.Clear();
        }

        /// <summary>
        /// Finishes placing all the item locations. Must be called after all header and items have been added.
        /// </summary>
        /// <param name="contextIdentifier">Context identifier.</param>
        public void Complete(RecordIdentifier contextIdentifier)
        {
            int y = 0;
            // A null identifier means layout only, and the existing controls and ContextID values
            // stay as they are. A non-null one removes every child control and re-adds every item
            // with the new identifier.
            bool hasNewContext = contextIdentifier != null;

            if (hasNewContext)
            {
                Controls.Clear();
            }

            int itemTop;

            foreach (ContextBarHeader header in headers)
            {
                // Same stepping as OnPaint: TopPoint for the title, then the items, then
                // ContentHeight + 25. Example: for a first expanded header with items 17 high, y
                // becomes 28, the first item goes to (38, 31), the second to (38, 55), and the
                // next header starts at 28 + ContentHeight + 25.
                y += header.TopPoint;

                itemTop = y;

                foreach (ContextBarItem item in header.Items)
                {
                    // Items sit at x 38, leaving room for the 16 px item icons drawn at x 20 in
                    // OnPaint.
                    item.Location = new Point(38, itemTop + 3);

                    if (hasNewContext)
                    {
                        item.ContextID = contextIdentifier;

                        Controls.Add(item);
                    }

                    itemTop += item.Height + 7;
                }

                y += header.ContentHeight + 25;
            }
        }

        /// <summary>
        /// Overridden OnPaint.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Font font = new Font(Font.FontFamily, 9.25f, FontStyle.Regular);

            Color headerColor = ColorTranslator.FromHtml("#2B4FA9");
            try
            {
                Graphics graphics = e.Graphics;
                graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                int offset = 0;

                foreach (ContextBarHeader header in headers)
                {
                    int imageOffset = 0;


                    // The group box spans the title row, the items and the read-only bar. It is
                    // ContentHeight + 35 tall and 179 wide, starting 10 px from the left.
                    RectangleF categoryRectangle = new RectangleF(10, offset, 179, header.ContentHeight + 20 + 15);

                    //dont't draw headers outside clip rectangle
                    if (!graphics.ClipBounds.IntersectsWith(categoryRectangle))      
                    {
                        // Collapsed or expanded, CategoryOffset equals TopPoint + 25, so this skip
                        // advances offset by exactly what a painted header adds below. Headers
                        // after a skipped one still line up with where Complete placed their
                        // items. A skipped header keeps its earlier entry in headerBounds, and its
                        // items keep their earlier visibility.
                        offset += header.ContentHeight + header.CategoryOffset;
                        continue; //if this category is outside flow we dont need to paint it
                    }

                    if (!header.Collapsed)
                    {
                        // Only expanded groups get the white fill and outline; a collapsed group
                        // shows just its title row.
                        using (SolidBrush opaqueBrush = new SolidBrush(Color.White)) //make the inside of the category opaque
                        using (Pen color = new Pen(headerColor)) //draw the outline of the rectangle
                        {
                            graphics.FillRectangle(opaqueBrush, categoryRectangle);
                            graphics.DrawRectangle(color, new Rectangle((int)categoryRectangle.X, (int)categoryRectangle.Y, (int)categoryRectangle.Width, (int)categoryRectangle.Height));
                        }
                    }
                   
                    //draw header row
                    using (Pen headerPen = new Pen(headerColor))
                    {
                        RectangleF headerRectangle = new RectangleF(categoryRectangle.Left, categoryRectangle.Top, categoryRectangle.Right - categoryRectangle.Left, 25);
                        // Mouse hit-testing reads these bounds, so a title row can only be clicked
                        // to collapse once it has been painted at least once. Headers outside the
                        // clip keep the rectangle from their last paint.
                        headerBounds[header] = new HeaderInfo(header.Text, headerRectangle); //add this rectangle to the list of header rectangles so we know what area each belongs to. we need this when we want to collapse the corresponding category

                        using (SolidBrush blueHeaderBrush = new SolidBrush(headerColor))
                        using (GraphicsPath path = new GraphicsPath())
                        {
                            path.AddRectangle(new RectangleF(categoryRectangle.Left, categoryRectangle.Top, categoryRectangle.Width, 25));
                            graphics.FillPath(blueHeaderBrush, path);
                            graphics.DrawPath(headerPen, path);
                        }

                        //draw the bar that shows if the view is read only, and some info as to why it's read only
                        if (header.ReadOnly)
                        {
                            using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#28489A")))
                            using (GraphicsPath path = new GraphicsPath())
                            {
                                // The read-only bar covers the bottom 22 px of the group box, one
                                // pixel wider so it also covers the right border line.
                                path.AddRectangle(new RectangleF(categoryRectangle.Left, (categoryRectangle.Bottom) - 21, categoryRectangle.Width + 1, 22));
                                graphics.FillPath(brush, path);
                            }

                            using(SolidBrush textBrush = new SolidBrush(Color.White))
                            {
                                graphics.DrawImage(Resources.security_16, 20, (categoryRectangle.Bottom) - 22 + 4, 16, 16);
                                StringFormat noWrap = new StringFormat(StringFormatFlags.NoWrap);
                                noWrap.Trimming = StringTrimming.EllipsisCharacter;
                                noWrap.Alignment = StringAlignment.Near;
                                // A null ReadOnlyReason falls back to the default resource text.
                                // Long text is cut with an ellipsis instead of wrapping.
                                graphics.DrawString(header.ReadOnlyReason ?? Resources.ViewReadOnly, font, textBrush, new RectangleF(40 + imageOffset, (int)(categoryRectangle.Bottom) - 23 + font.SizeInPoints / 2, (int)categoryRectangle.Width-40, 22), noWrap);
                            }
                        }
                    }

                    //Draw the category icon
                    if (header.Image != null)
                    {
                        // An icon shifts the title text 11 px to the right.
                        imageOffset = 11;
                        graphics.DrawImage(header.Image, 14, offset + 4, 16, 16);
                    }

                    //Draw the arrow that shows collapsed or not
                    using (GraphicsPath collapsePath = new GraphicsPath())
                    using (Pen collapsePen = new Pen(Color.White, 2))
                    {
                        PointF left;
                        PointF mid;
                        PointF right;
                        // Collapsed draws a chevron pointing down and expanded one pointing up,
                        // both 13 px wide and 5 px tall, centred in the 25 px title row 10 px from
                        // the right edge. With the box at x 10, the left point is at x 166 and the
                        // apex at x 172.5.
                        if (header.Collapsed)
                        {
                            left = new PointF(categoryRectangle.Right - 10 - arrowWidth, categoryRectangle.Top + (25 / 2f) - (arrowHeight / 2f));
                            mid = new PointF(left.X + (arrowWidth / 2f), left.Y + arrowHeight);
                            right = new PointF(left.X + arrowWidth, left.Y);
                            collapsePath.AddLine(left, mid);
                            collapsePath.AddLine(mid, right);
                        }
                        else
                        {
                            left = new PointF(categoryRectangle.Right - 10 - arrowWidth, categoryRectangle.Top + (25 / 2f) + (arrowHeight / 2f));
                            mid = new PointF(left.X + (arrowWidth / 2f), left.Y - arrowHeight);
                            right = new PointF(left.X + arrowWidth, left.Y);
                            collapsePath.AddLine(left, mid);
                            collapsePath.AddLine(mid, right);
                        }

                        // The previous smoothing mode is restored so only the arrow is
                        // antialiased.
                        SmoothingMode mode = graphics.SmoothingMode;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.DrawPath(collapsePen, collapsePath);
                        graphics.SmoothingMode = mode;
                    }

                    //Draw the category label
                    TextRenderer.DrawText(graphics, header.Text, font, new Rectangle(20 + imageOffset, offset + (int)font.SizeInPoints - 4, (int)categoryRectangle.Width - 20, 18), Color.White, TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

                    // offset now points at the first item row, the same y that Complete used for
                    // the first item.
                    offset += header.TopPoint;
                    int imageTextTopSpace = offset;

                    int controlTop = 0;
                    if (!header.Collapsed)
                    {
                        foreach (ContextBarItem item in header.Items)
                        {
                            item.Visible = true;

                            // The first item keeps its position. Each later item is moved to sit
                            // Height + 7 below the previous item's top, so the items stay stacked
                            // even if a height differs from when Complete placed them. Item icons
                            // are drawn at x 20 beside the labels at x 38, with the same 7 px
                            // step.
                            if (controlTop != 0 && item.Top != controlTop)
                            {
                                item.Top = controlTop;
                            }

                            if (item.Image != null)
                            {
                                graphics.DrawImage(item.Image, 20, imageTextTopSpace + 2, 16, 16);
                            }

                            imageTextTopSpace += item.Height + 7;
                            controlTop = item.Top + item.Height + 7;

                        }
                    }
                    else
                    {
                        foreach (ContextBarItem item in header.Items)
                        {
                            // Items are child controls, so they would stay visible over a
                            // collapsed group unless hidden here.
                            item.Visible = false;
                        }
                    }

                    offset += header.ContentHeight;
                    offset += 25;
                }

                if (HasRecordCursor && WantsCursorInfo != null)
                {
                    // Count starts at 0, so a handler that leaves Count unset keeps the browser
                    // hidden. Position is zero-based: Position 2 with Count 5 is shown as "3 of 5"
                    // through the %1 and %2 placeholders of RecordOf.
                    ContextBarCursorEventArguments args = new ContextBarCursorEventArguments(0,0);
                    WantsCursorInfo(this, args);
                    
                    if (args.Count > 0)
                    {
                        int imageOffset = 0;
                        // The browser is a 179 x 20 box directly below the last group.
                        RectangleF categoryRectangle = new RectangleF(10, offset, 179, 20);
                        if (graphics.ClipBounds.IntersectsWith(categoryRectangle))
                        {
                            using (Pen borderPen = new Pen(Color.FromArgb(167, 176, 180))) //draw the outline of the rectangle
                            {
                                graphics.DrawRectangle(borderPen, categoryRectangle.X, categoryRectangle.Y, categoryRectangle.Width, categoryRectangle.Height);
                            }
                        }

                        // Only one arrow is highlighted at a time, and left takes precedence.
                        if (leftRecordBrowserHover)
                        {
                            RectangleF buttonBounds = new RectangleF(categoryRectangle.Left + 2, categoryRectangle.Top + 2, 18, 18);
                            using (Brush brush = new SolidBrush(Color.FromArgb(230, 242, 250)))
                            {
                                graphics.FillRectangle(brush, buttonBounds);
                            }
                        }
                        else if (rightRecordBrowserHover)
                        {
                            RectangleF buttonBounds = new RectangleF(categoryRectangle.Right - 19, categoryRectangle.Top + 2, 18, 18);
                            using (Brush brush = new SolidBrush(Color.FromArgb(230, 242, 250)))
                            {
                                graphics.FillRectangle(brush, buttonBounds);
                            }
                        }

                        //draw arrows for the record browser
                        if (args.Position == 0)
                        {
                            // The enabled flags are only set here, during painting. OnMouseMove
                            // reads them, so arrow hover tracking follows the state of the last
                            // paint. At Position 0 the left arrow is greyed and cannot gain hover.
                            leftRecordEnabled = false;
                            graphics.DrawImage(Resources.grey_line_arrow_left_16.MakeGrayscale(), categoryRectangle.Left + 6, categoryRectangle.Top + 3);
                        }
                        else
                        {
                            leftRecordEnabled = true;
                            graphics.DrawImage(Resources.grey_line_arrow_left_16, categoryRectangle.Left + 6, categoryRectangle.Top + 3);
                        }

                        // With Count 1 both arrows are disabled, since Position 0 is both first
                        // and last.
                        if (args.Position == args.Count - 1)
                        {
                            rightRecordEnabled = false;
                            graphics.DrawImage(Resources.grey_line_arrow_right_16.MakeGrayscale(), categoryRectangle.Right - 14, categoryRectangle.Top + 3);
                        }
                        else
                        {
                            rightRecordEnabled = true;
                            graphics.DrawImage(Resources.grey_line_arrow_right_16, categoryRectangle.Right - 14, categoryRectangle.Top + 3);
                        }

                        //Draw the category label
                        TextRenderer.DrawText(graphics, Resources.RecordOf.Replace("%1", (args.Position + 1).ToString()).Replace("%2", (args.Count).ToString()), font, new Rectangle(20 + imageOffset, offset, (int)categoryRectangle.Width - 20, (int)categoryRectangle.Height), Color.Black, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.HorizontalCenter);
                        // These hit areas stay Empty until the browser has been painted once, and
                        // OnMouseMove tests for Empty before using them. They are 20 x 18, a
                        // little wider than the 18 x 18 hover highlight.
                        recordBrowserLeft = new Rectangle((int)categoryRectangle.Left + 2, (int)categoryRectangle.Top + 2, 20, 18);
                        recordBrowserRight = new Rectangle((int)categoryRectangle.Right - 21, (int)categoryRectangle.Top + 2, 20, 18);
                    }
                }
            }
            finally
            {
                // Disposed in finally so a paint that throws does not leak GDI handles.
                font.Dispose();
            }
        }

        /// <summary>
        /// Gets and sets wether the contextbar has a visuable record count and record
        /// browsing buttons.
        /// </summary>
        public bool HasRecordCursor
        {
            get;
            set;
        }

        /// <summary>
        /// Occurs when the mouse hovers
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            Point mousePos = this.PointToClient(Control.MousePosition);
            // A hover event carries no position, so the current cursor position is turned into a
            // synthetic move to refresh hover state and the cursor shape.
            this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, mousePos.X, mousePos.Y, 0));
        }

        /// <summary>
        /// Occurs when the mouse moves over the contextbar
        /// </summary>
        /// <param name="e"><see cref="MouseEventArgs"/>.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Hover is only gained by an enabled arrow whose hit area has been painted; an arrow
            // that the last paint disabled loses it.
            if (recordBrowserRight != Rectangle.Empty)
            {
                if (rightRecordEnabled && recordBrowserRight.Contains(e.Location))
                {
                    if (!rightRecordBrowserHover)
                    {
                        rightRecordBrowserHover = true;
                        Invalidate(rightRecordBrowserHover);
                    }
                }
                else if (rightRecordBrowserHover)
                {
                    rightRecordBrowserHover = false;
                    Invalidate(rightRecordBrowserHover);
                }
            }

            if (recordBrowserLeft != Rectangle.Empty)
            {
                if (leftRecordEnabled && recordBrowserLeft.Contains(e.Location))
                {
                    if (!leftRecordBrowserHover)
                    {
                        leftRecordBrowserHover = true;
                        Invalidate(recordBrowserLeft);
                    }
                }
                else if (leftRecordBrowserHover)
                {
                    leftRecordBrowserHover = false;
                    Invalidate(recordBrowserLeft);
                }
            }

            //check header areas to show the hand cursor over them
            bool inHeaderBounds = false;
            foreach (ContextBarHeader header in headerBounds.Keys)
            {
                RectangleF bounds = headerBounds[header].Bounds;
                if (bounds.Contains(e.Location.X, e.Location.Y))
                {
                    inHeaderBounds = true;
                    break;
                }
            }

            // Hand cursor over any painted title row, including its collapse arrow.
            Cursor = inHeaderBounds ? Cursors.Hand : Cursors.Arrow;
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Occurs when the contextbar loses focus.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLeave(EventArgs e)
        {
            // Leaving clears any arrow highlight so it does not stay drawn.
            if (rightRecordBrowserHover || leftRecordBrowserHover)
            {
                rightRecordBrowserHover = false;
                leftRecordBrowserHover = false;
                Invalidate();
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// Occurs when the mouse button is pressed.
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Pressing an enabled arrow only marks it as down; the browse event fires on release.
            if (leftRecordBrowserHover && leftRecordEnabled)
            {
                leftRecordBrowserDown = true;
                Invalidate(recordBrowserLeft);
            }
            else if (rightRecordBrowserHover && rightRecordEnabled)
            {
                rightRecordBrowserDown = true;
                Invalidate(rightRecordBrowserHover);
            }

            foreach (ContextBarHeader header in headerBounds.Keys)
            {
                RectangleF bounds = headerBounds[header].Bounds;
                if (bounds.Contains(e.Location.X, e.Location.Y))
                {
                    // Only one header toggles per click. Complete(null) re-stacks the existing
                    // item controls for the new heights without re-adding them or changing their
                    // ContextID, and Invalidate then repaints.
                    header.Collapsed = !header.Collapsed;
                    Complete(null);
                    Invalidate();
                    break;
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Occurs when the mouse button is released.
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (leftRecordBrowserDown)
            {
                leftRecordBrowserDown = false;
                Invalidate(recordBrowserLeft);

                // The event fires only if the pointer is still over the arrow when the button is
                // released, so dragging off the arrow cancels the click.
                if (leftRecordBrowserHover && LeftRecordBrowserClicked != null)
                {
                    LeftRecordBrowserClicked(this, EventArgs.Empty);
                }
            }
            else if (rightRecordBrowserDown)
            {
                rightRecordBrowserDown = false;
                Invalidate(rightRecordBrowserHover);

                if (rightRecordBrowserHover && RightRecordBrowserClicked != null)
                {
                    RightRecordBrowserClicked(this, EventArgs.Empty);
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Occurs when the right record browser is clicked.
        /// </summary>
        public event EventHandler RightRecordBrowserClicked;

        /// <summary>
        /// Occurs when the left record browser is clicked.
        /// </summary>
        public event EventHandler LeftRecordBrowserClicked;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Transparent;
            this.DoubleBuffered = true;
            this.Margin = new Padding(4, 4, 4, 4);
            this.Size = new Size(239, 492);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Represents the event arguments for the <see cref="ContextbarClickEventHandler"/>.
    /// </summary>
    public class ContextBarClickEventArguments : EventArgs
    {
        private Control lastFocusedControl;

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarClickEventArguments"/>.
        /// </summary>
        /// <param name="contextID">Context identifier</param>
        /// <param name="contextView">Context view</param>
        /// <param name="item">The context bar item</param>
        /// <param name="lastFocusedControl">The control that was focused immediately before this one</param>
        public ContextBarClickEventArguments(RecordIdentifier contextID, UserControl contextView, ContextBarItem item, Control lastFocusedControl)
        {
            this.ContextID = contextID;
            this.ContextView = contextView;
            this.Item = item;
            this.lastFocusedControl = lastFocusedControl;
        }

        /// <summary>
        /// Context view.
        /// </summary>
        public UserControl ContextView { get;set; }

        /// <summary>
        /// Clicked context bar item
        /// </summary>
        public ContextBarItem Item { get; set; }

        /// <summary>
        /// Context identifier.
        /// </summary>
        public RecordIdentifier ContextID { get;set; }

        /// <summary>
        /// Gets the control that was focused immediately before this one. This is also the control
        /// that is or was selected right before the context bar was clicked.
        /// </summary>
        public Control LastFocusedControl
        {
            get
            {
                return lastFocusedControl;
            }
        }
    }

    /// <summary>
    /// Represents the context bar cursor event arguments
    /// </summary>
    public class ContextBarCursorEventArguments : EventArgs
    {
        /// <summary>
        /// Initializes an instance of <see cref="ContextBarCursorEventArguments"/>.
        /// </summary>
        /// <param name="count">Number of records.</param>
        /// <param name="position">Current record</param>
        public ContextBarCursorEventArguments(int count, int position)
        {
            this.Count = count;
            this.Position = position;
        }

        /// <summary>
        /// Record count
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Current record
        /// </summary>
        public int Position { get; set; }
    }

    /// <summary>
    /// Represents an element of the context bar.
    /// </summary>
    public class ContextBarHeader
    {
        private const int ITEM_HEIGHT = 22;
        private const int MIN_HEADER_HEIGHT = 30;

        private List<ContextBarItem> items;

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarHeader"/>.
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="key">Key</param>
        public ContextBarHeader(string text, string key)
        {
            this.items = new List<ContextBarItem>();
            this.Key = key;
            this.Text = text;
            Image = null;
            ReadOnlyReason = null;
        }

        /// <summary>
        /// Contextbar item key
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Contexbar item text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Contextbar item image.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Gets and sets wether the current context is read only. Lets the user know with an info bar
        /// at the bottom of the current context.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets and sets wether this contextbar item is collapsed.
        /// </summary>
        public bool Collapsed { get; set; }

        /// <summary>
        /// Gets and sets the message to show if context is read only.
        /// Does nothing if <see cref="ReadOnly"/> is false. If the message is null
        /// the default read only message is used.
        /// </summary>
        public string ReadOnlyReason { get; set; }

        /// <summary>
        /// Height of the group body below the title row. Expanded, it is the sum of Height + 9 per
        /// item, at least 30, plus 22 when ReadOnly, so two items 17 high give 52, or 74 when read
        /// only. Collapsed, it is 0, or 10 when ReadOnly to leave room for the read-only bar under
        /// the title row.
        /// </summary>
        internal virtual int ContentHeight
        {
            get
            {
                int totalItemHeight = 0;
                if (Collapsed)
                {
                    return totalItemHeight + (ReadOnly ? 10 : 0);
                }

                foreach (ContextBarItem item in items)
                {
                    totalItemHeight += item.Height + 9;
                }

                return Math.Max(totalItemHeight, MIN_HEADER_HEIGHT) + (ReadOnly ? ITEM_HEIGHT : 0);
            }
        }

        /// <summary>
        /// Space the title row takes before the first item: 28 when expanded, 18 when collapsed.
        /// </summary>
        internal int TopPoint
        {
            get
            {
                if (!Collapsed)
                {
                    return 28; //for the title in the  category header
                }

                return 18;
            }
        }

        /// <summary>
        /// Must stay equal to TopPoint + 25. OnPaint uses it to step over a header it does not
        /// paint, and any other value would shift every header after it.
        /// </summary>
        internal int CategoryOffset
        {
            get
            {
                if (!Collapsed)
                {
                    return 25 + 28; //distance between the categories when not collapsed
                }

                return 25 + 18; //distance between the categories when collapsed
            }
        }

        internal List<ContextBarItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Sets the enable value of a contextbar item.
        /// </summary>
        /// <param name="key">Item key</param>
        /// <param name="value">Enabled value</param>
        public void SetItemEnabled(string key, bool value)
        {
            foreach (ContextBarItem item in items)
            {
                // Only the first item with a matching key is changed, and no match does nothing.
                // Items built without a key have an empty string as their key.
                if(item.Key == key)
                {
                    item.Enabled = value;
                    return;
                }
            }
        }
     
        /// <summary>
        /// Adds available context bar items to this <see cref="ContextBarHeader"/>
        /// </summary>
        /// <param name="items">
        /// The items to add
        /// </param>
        public void Add(IEnumerable<ContextBarItem> items)
        {
            this.items.AddRange(items);
        }

        /// <summary>
        /// Adds an item to this <see cref="ContextBarHeader"/>.
        /// </summary>
        /// <param name="item">
        /// The item to add
        /// </param>
        public void Add(ContextBarItem item)
        {
            items.Add(item);

        }

    }

    /// <summary>
    /// Creates an item to place in the contextbar.
    /// </summary>
    public class ContextBarItem : LinkLabel
    {
        internal RecordIdentifier ContextID;

        private WeakReference lastSelectedControl;
        
        /// <summary>
        /// Contextbar item click event handler.
        /// </summary>
        public ContextbarClickEventHandler Click;

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarItem"/>
        /// </summary>
        /// <param name="text">Item text</param>
        /// <param name="key">Item key</param>
        /// <param name="enabled">Wether the item is enabled or not.</param>
        /// <param name="click">Click event hander</param>
        public ContextBarItem(string text, string key, bool enabled, ContextbarClickEventHandler click)
            :this(text, key, null, enabled, click)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarItem"/>
        /// </summary>
        /// <param name="text">Item text</param>
        /// <param name="click">Click event hander</param>
        public ContextBarItem(string text, ContextbarClickEventHandler click)
            : this(text, string.Empty, null, true, click)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarItem"/>
        /// </summary>
        /// <param name="text">Item text</param>
        /// <param name="image">Item image</param>
        /// <param name="click">Click event hander</param>
        public ContextBarItem(string text, Image image, ContextbarClickEventHandler click)
            : this(text, string.Empty, image, true, click)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="ContextBarItem"/>
        /// </summary>
        /// <param name="text">Item text</param>
        /// <param name="key">Item key</param>
        /// <param name="image">Item image</param>
        /// <param name="enabled">Wether the item is enabled or not.</param>
        /// <param name="click">Click event hander</param>
        public ContextBarItem(string text, string key, Image image, bool enabled, ContextbarClickEventHandler click)
            : base()
        {
            // The handler goes into the item's own Click delegate field, which the keyboard and
            // mouse paths invoke.
            this.Click += click;
            this.LinkColor = ColorPalette.Black;
            this.LinkBehavior = LinkBehavior.HoverUnderline;
            this.DisabledLinkColor = SystemColors.GrayText;
            this.Text = text;
            // Auto-size stops at 150 x 50, and longer text is cut with an ellipsis.
            this.MaximumSize = new Size(150, 50);
            this.AutoSize = true;
            this.AutoEllipsis = true;
            Image = image;
            this.Enabled = enabled;
            Key = key;
        }

        /// <summary>
        /// Context bar item image.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// Peforms a dialog key process, in response
        /// to pressing a dialog shortcut key (inherited from control).
        /// </summary>
        /// <param name="keyData"><see cref="Keys"/>.</param>
        /// <returns>A boolean value.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter || keyData == Keys.Return)
            {
                // The control is held through a weak reference, so it may have been collected.
                // LastFocusedControl is then null, as it is before any mouse press on the item.
                Control cntrl = lastSelectedControl != null?(Control)lastSelectedControl.Target:null;
                // Enter acts like a click. The item's third ancestor must be a UserControl, or
                // this cast throws; the space key and mouse click paths carry the same
                // requirement.
                Click(this, new ContextBarClickEventArguments(ContextID, (UserControl)this.Parent.Parent.Parent, this, cntrl));
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Key property
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Processes the key press.
        /// </summary>
        /// <param name="e">Key press event arguments.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ')
            {
                Control cntrl = lastSelectedControl != null ? (Control)lastSelectedControl.Target : null;
                Click(this, new ContextBarClickEventArguments(ContextID, (UserControl)this.Parent.Parent.Parent, this, cntrl));
                e.Handled = true;
            }
            else
                base.OnKeyPress(e);
        }

        /// <summary>
        /// Descends through the ActiveControl of nested containers to the innermost focused
        /// control, stopping at a ListView. Returns null when a container has no active control.
        /// </summary>
        private Control FindFocusedControl(Control control)
        {
            IContainerControl container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;

                if (control is ListView)
                {
                    container = null;
                }
            }
            return control;
        }

        /// <summary>
        /// Processes the mouse down event.
        /// </summary>
        /// <param name="e">Mouse event arguments.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Recorded before the base handler runs, so it holds the control that was focused
            // before this press. The item must be on a form with an active control when pressed,
            // since both lookups are dereferenced here.
            lastSelectedControl = new WeakReference(FindFocusedControl(this.FindForm().ActiveControl));
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Processes the on click event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnClick(EventArgs e)
        {
            if(Click != null)
            {
                // Keyboard and mouse activation pass the same arguments, so handlers cannot tell
                // them apart.
                Control cntrl = lastSelectedControl != null ? (Control)lastSelectedControl.Target : null;
                Click(this, new ContextBarClickEventArguments(ContextID, (UserControl)this.Parent.Parent.Parent, this, cntrl));
            }
        }
    }

    /// <summary>
    /// Represents a header item.
    /// </summary>
    internal class HeaderInfo
    {
        /// <summary>
        /// Initializes an instance of <see cref="HeaderInfo"/>.
        /// </summary>
        /// <param name="text">Header text</param>
        /// <param name="bounds">Header rectangle</param>
        public HeaderInfo(string text, RectangleF bounds)
        {
            Text = text;
            Bounds = bounds;
        }

        /// <summary>
        /// Header text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Header rectangle.
        /// </summary>
        public RectangleF Bounds { get; set; }
    }
}
