using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using SelvoNor.Utilities.GUI;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore.Controls
{
    /// <summary>
    /// A dashboard control
    /// </summary>
    public class Dashboard :UserControl
    {
        /// <summary>
        /// Holds only added items. The configuration card is kept separately and never counted in
        /// ItemCount.
        /// </summary>
        List<DashboardItem> items;

        /// <summary>
        /// Every card, including the configuration card, is drawn and hit-tested at this fixed
        /// pixel size.
        /// </summary>
        const int DashboardItemWidth = 480;
        const int DashboardItemHeight = 106;
        const int MarginLeftX = 3;
        const int MarginTopY = 0;

        /// <summary>
        /// Gap between columns (X) and between rows (Y).
        /// </summary>
        const int PaddingX = 35;
        const int PaddingY = 10;

        DashboardItem hoverItem;
        DashboardItem mouseDownItem;
        DashboardItem dashBoardManagementItem;
        DashboardItem focusedItem;
        /// <summary>
        /// 0 means no part has focus. 1 to 3 match Button1 to Button3, as set on mouse down.
        /// </summary>
        int focusItemPart;
        /// <summary>
        /// Inclusive index range of the items on the current page. Both layout passes update it.
        /// </summary>
        int firstItemDrawn;
        int lastItemDrawn;

        /// <summary>
        /// Zero-based page index into items.
        /// </summary>
        int page;

        bool refreshState;

        bool loading;

        private IContainer components;

        private int Rows
        {
            get
            {
                int rowHeight = DashboardItemHeight + PaddingY;

                // A row needs 106 px plus 10 px of gap, but the last row needs no trailing gap, so
                // PaddingY is added back before dividing. For example, Height 338 gives 348 / 116
                // = 3 rows, and Height 337 gives 2.
                return (int)((float)(Height + PaddingY) / rowHeight);
            }
        }

        private int Columns
        {
            get
            {
                int colWidth = DashboardItemWidth + PaddingX;

                // Same idea for columns, less the left margin. For example, Width 998 gives (995 +
                // 35) / 515 = 2 columns, and Width 997 gives 1.
                return (int)((float)((Width - MarginLeftX) + PaddingX) / colWidth);
            }
        }

        /// <summary>
        /// If a dashboard is displaying items they can be removed from the dashboard. In this
        /// case then this event will be invoked.
        /// </summary>
        [Category("Property Changed"), SelvoNorUsage(CodeUsage.Advanced, "This event is fired when an item achknowledge its being removed off the dashboard")]
        public event DashboardItemDelegate ItemRemoved;

        /// <summary>
        /// Occurs when the Configure button on the empty dashboard item is clicked
        /// </summary>
        [Category("Property Changed"), SelvoNorUsage(CodeUsage.Advanced, "This event is fired when then configure button is pressed")]
        public event EventHandler ConfigureDashboard;

        /// <summary>
        /// Occurs when the user pages left or right
        /// </summary>
        [Category("Property Changed"), SelvoNorUsage(CodeUsage.Advanced, "This event is fired when the user changes pages in the dashboard")]
        public event EventHandler PageChanged;

        /// <summary>
        /// Returns the number of items that are added to this dashboard control
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Returns the number of items that are added to this dashboard control")]
        public int ItemCount { get { return items.Count; } }
        
        /// <summary>
        /// Constructor
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Constructor")]
        public Dashboard()
        {
            refreshState = false;
            loading = false;
            page = 0;
            firstItemDrawn = 0;
            lastItemDrawn = 0;
            focusItemPart = 0;

            InitializeComponent();

            items = new List<DashboardItem>();

            DoubleBuffered = true;

            // Selectable lets the control take focus, so Tab reaches ProcessDialogKey.
            SetStyle(ControlStyles.Selectable, true);
            // Layout depends on size, so every resize repaints everything.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Clears all items from the dashboard
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Clears all the items and displays them again")]
        public void ClearItems()
        {
            items.Clear();
            
            RecalculateLayout();
            Invalidate();
        }

        /// <summary>
        /// Adds an item to the dashboard
        /// </summary>
        /// <param name="item">Item to add to the dashboard</param>
        [SelvoNorUsage(CodeUsage.Advanced, "Adds an item to the dashboard")]
        public void AddItem(DashboardItem item)
        {
            items.Add(item);
            RecalculateLayout();
            Invalidate();
        }

        /// <summary>
        /// Removes an item from the dashboard
        /// </summary>
        /// <param name="item">An item to remove from the dashboard</param>
        internal void RemoveItem(DashboardItem item)
        {
            // This neither relayouts nor repaints. The event is raised after removal, so handlers
            // already see the reduced ItemCount.
            items.Remove(item);

            if (ItemRemoved != null)
            {
                ItemRemoved(this, new DashboardItemEventArgs(item));
            }
        }

        /// <summary>
        /// Invokes the page changed event
        /// </summary>
        protected virtual void OnPageChanged()
        {
            if (PageChanged != null)
            {
                PageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// On Resize
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // Page stuff goes here, we need to be able to determin the amount of items that fit on one page
            // so the page changed event would need to be fired here
            OnPageChanged();

            // PageChanged fires on every resize, even when the page index stays the same.
            base.OnResize(e);
        }
        
        /// <summary>
        /// On mouse down
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (loading)
            {
                return;
            }

            // Focus raises Enter, and OnEnter picks the first focusable part. This must happen
            // before the assignment below so the clicked button overrides that choice.
            if (!Focused)
            {
                // Fire the Enter event so focus handler is called.
                Focus();
            }

            if (hoverItem != null && hoverItem.hoverPart != DashboardItem.HoverPartEnum.None)
            {
                mouseDownItem = hoverItem;
                mouseDownItem.mouseIsDown = true;
                Invalidate();
                // Capture keeps mouse up and move arriving here even if the pointer leaves the
                // control while the button is held.
                Capture = true;

                if (hoverItem.hoverPart == DashboardItem.HoverPartEnum.Button1)
                {
                    focusedItem = hoverItem;
                    focusItemPart = 1;
                }
                else if (hoverItem.hoverPart == DashboardItem.HoverPartEnum.Button2)
                {
                    focusedItem = hoverItem;
                    focusItemPart = 2;
                }
                else if (hoverItem.hoverPart == DashboardItem.HoverPartEnum.Button3)
                {
                    focusedItem = hoverItem;
                    focusItemPart = 3;
                }
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// On mouse up
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Capture && mouseDownItem != null)
            {
                mouseDownItem.mouseIsDown = false;

                if (hoverItem != null && hoverItem.hoverPart != DashboardItem.HoverPartEnum.None)
                {
                    // The action goes to whatever part is under the pointer at release. That is
                    // decided by hit testing during capture, not by mouseDownItem.
                    hoverItem.PartMouseUp(this, e);
                    Invalidate();
                }

                Capture = false;
                mouseDownItem = null;
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Fires the OnMouseMove event. The event must be protected so it cannot be called
        /// directly from a DashboardItem (internal).
        /// </summary>
        /// <param name="e"></param>
        internal void FireMouseMove(MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        /// <summary>
        /// Displays a Loading text instead of displaying the dashboard items.
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Displays a Loading text instead of displaying the dashboard items")]
        public bool Loading
        {
            get
            {
                return loading;
            }
            set
            {
                loading = value;
                // Always repaints, unlike RefreshState, which repaints only on change.
                Invalidate();
            }
        }

        /// <summary>
        /// Displays all items as being 'grayed out'.
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Displays all items as being 'grayed out'")]
        public bool RefreshState
        {
            get
            {
                return refreshState;
            }
            set
            {
                if (value != refreshState)
                {
                    refreshState = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// On mouse move
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (loading)
            {
                return;
            }
            
            DashboardItem dashBoardItem;
            DashboardItem foundItem = null;

            Rectangle dashboardBounds = new Rectangle(0, 0, DashboardItemWidth, DashboardItemHeight);

            // The configuration card is hit-tested only when the list is empty.
            if (items.Count == 0 && dashBoardManagementItem != null)
            {
                // No items, display only the dashboard item
                dashboardBounds.X = dashBoardManagementItem.TopLeft.X;
                dashboardBounds.Y = dashBoardManagementItem.TopLeft.Y;
                if (dashboardBounds.Contains(e.Location))
                {
                    Point itemLocation = new Point(e.Location.X - dashBoardManagementItem.TopLeft.X, e.Location.Y - dashBoardManagementItem.TopLeft.Y);
                    // Coordinates are made card-relative. A true result means the item's hover
                    // state changed and needs a repaint.
                    bool hoverChanged = dashBoardManagementItem.MouseMove(itemLocation, DashboardItemWidth, DashboardItemHeight);
                    foundItem = dashBoardManagementItem;
                    if (hoverChanged)
                    {
                        Invalidate();
                    }
                }
            }
            else if (items.Count != 0)
            {
                // Determin if this mouse move is over a DashboardItem
                for (int itemCounter = firstItemDrawn; itemCounter <= lastItemDrawn; itemCounter++)
                {
                    // Only items on the current page are hit-tested.
                    dashBoardItem = items[itemCounter];
                    dashboardBounds.X = dashBoardItem.TopLeft.X;
                    dashboardBounds.Y = dashBoardItem.TopLeft.Y;

                    // This mouse move is over this item so tell the item
                    // that the mouse is moving, and break from this loop
                    if (dashboardBounds.Contains(e.Location))
                    {
                        Point itemLocation = new Point(e.Location.X - dashBoardItem.TopLeft.X, e.Location.Y -dashBoardItem.TopLeft.Y);
                        bool hoverChanged = dashBoardItem.MouseMove(itemLocation, DashboardItemWidth, DashboardItemHeight);
                        foundItem = dashBoardItem;

                        // Repaint only when the hover part changed, so moves within one part cost no repaint
                        if (!hoverChanged)
                        {
                            break;
                        }
                        Invalidate();
                        break;
                    }
                }
            }
            
            // The previous item's hoverPart is cleared so it stops drawing its highlight.
            if (!ReferenceEquals(foundItem, hoverItem))
            {
                // fire MouseLeave event
                if (hoverItem != null)
                {
                    hoverItem.hoverPart = DashboardItem.HoverPartEnum.None;
                }

                hoverItem = foundItem;

                // Invalidate this dashboard to repaint all items. This is to accommodate the highlighting of items
                Invalidate();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Called when the mouse leaves this dashboard
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            // The hover item is kept when nothing on it is highlighted.
            if (hoverItem != null && hoverItem.hoverPart != DashboardItem.HoverPartEnum.None)
            {
                hoverItem.hoverPart = DashboardItem.HoverPartEnum.None;
                hoverItem = null;
                Invalidate();
            }
            base.OnMouseLeave(e);
        }

        internal void RecalculateLayout()
        {
            // Indices and pages may shift after a change, so keyboard focus is dropped rather than
            // left on an item that may be off the page.
            focusedItem = null;
            focusItemPart = 0;

            int rowCounter;
            int colCounter;
            int itemCounter;
            int rows;
            int cols;
            int itemsOnPage;
            cols = Columns;
            rows = Rows;
            rowCounter = 0;
            colCounter = 0;
            int left = 0;
            int top = 0;
            int page = 0;

            bool pageChanged = false;

            itemsOnPage = cols * rows;
            // Steps back until the current page's first index exists. For example, with 7 items
            // and 6 per page, page 2 starts at index 12, so page drops to 1, which starts at 6.
            // With no items, page always ends at 0.
            while (items.Count < this.page * itemsOnPage + 1 && this.page > 0)
            {
                this.page--;
                pageChanged = true;
            }

            // Page Drawing start position
            if (pageChanged)
            {
                OnPageChanged();
            }
            firstItemDrawn = this.page * itemsOnPage;

            for (itemCounter = firstItemDrawn; itemCounter < items.Count; itemCounter++)
            {
                if (rowCounter == 0)
                {
                    page++;
                }

                DashboardItem item = items[itemCounter];

                // Items fill top to bottom and then left to right, so a column is filled before
                // the next starts. With 3 rows, index 3 goes to column 1 at left 518.
                left = colCounter * (DashboardItemWidth + PaddingX) + MarginLeftX;
                top = rowCounter * (DashboardItemHeight + PaddingY);

                item.TopLeft = new Point(left, top);

                lastItemDrawn = itemCounter;

                // Keep track of the number of drawn items
                rowCounter++;

                if (rowCounter >= rows)
                {
                    rowCounter = 0;
                    colCounter++;

                    if (colCounter >= cols)
                    {
                        break;
                    }
                }
            }
        }

        private void ConfigureDashboardHandler(object sender, EventArgs args)
        {
            if (ConfigureDashboard != null)
            {
                ConfigureDashboard(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Process dialog keys
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                if (SetNextFocusItem())
                {
                    Invalidate();
                }

                // Tab is consumed only while a part is still focused. Once SetNextFocusItem runs
                // out, the key falls to the base so focus moves to the next control.
                if (focusedItem != null)
                {
                    return true;
                }
            }
            else if (keyData == (Keys.Tab | Keys.Shift))
            {
                if (SetPrevFocusItem())
                {
                    Invalidate();
                }

                if (focusedItem != null)
                {
                    return true;
                }
            }
            else if (keyData == Keys.Space ||
                     keyData == Keys.Enter)
            {
                // Space and Enter are not consumed here and still reach the base handler after the
                // action.
                if (Focused && focusedItem != null)
                {
                    focusedItem.ActionKey(focusItemPart);
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        private bool SetNextFocusItem()
        {
            DashboardItem savedFocusedItem = focusedItem;
            int focusedItemIndex = -1;

            if (focusedItem != null)
            {
                focusedItemIndex = items.IndexOf(focusedItem);
                if (focusedItemIndex < 0)
                {
                    focusedItemIndex = -1;
                }

                if (focusedItemIndex > lastItemDrawn)
                {
                    focusedItemIndex = lastItemDrawn;
                }
            }

            if (focusedItemIndex < firstItemDrawn)
            {
                // Starts one before the page so the loop's first step lands on firstItemDrawn. For
                // example, page start 6 gives 5, and the loop checks 6.
                focusedItemIndex = firstItemDrawn - 1; // -1 = we start checking the current item by incrementing, ex 5 (-1 +1 = 0)                
            }

            // if users is clicking on the body of the dashboard item (nothing to do with buttons) then we reposition to the buttons.
            if (focusedItem != null && focusedItem.CanFocusNextPart(focusItemPart))
            {
                // Parts count from 1, with 0 meaning none. CanFocusNextPart(part) true means a
                // later part exists on the same item, so focus stays on this item.
                focusItemPart++;
                return true;
            }            

            if (items.Count == 0)
            {
                // Only management card is present
                if (dashBoardManagementItem != null)
                {
                    // An empty dashboard has only the configuration card. The first Tab enters its
                    // parts, and the next Tab past its last part leaves the control.
                    if (focusedItem == null)
                    {
                        focusItemPart = 0;
                        focusedItem = dashBoardManagementItem;
                        if (focusedItem.CanFocusNextPart(focusItemPart))
                        {
                            focusItemPart++;
                            return true;
                        }
                    }

                    // Ran out of focus items
                    focusedItem = null;
                    focusItemPart = 0;
                }
            }
            else
            {
                // Find the next item from start of current focused item to end of all items
                for (int i = focusedItemIndex + 1; i <= lastItemDrawn; i++)
                {
                    // A newly reached item starts from part 0 so its first focusable part is
                    // chosen.
                    focusItemPart = 0;
                    focusedItem = items[i];

                    if (focusedItem.CanFocusNextPart(focusItemPart))
                    {
                        focusItemPart++;
                        return true;
                    }
                }

                // Page to next page
                if (items.Count - 1 > lastItemDrawn) // if i have 1,2,3,4 displayed and my last item is 4, then it's out of the page
                {
                    // Find the next item from start of current focused item to end of all items
                    for (int i = lastItemDrawn + 1; i < items.Count; i++)
                    {
                        // Tab only pages right when some later item has a focusable part, so a
                        // trailing page with nothing to focus is never opened.
                        if (items[i].CanFocusNextPart(0))
                        {
                            PageRight();
                            // PageRight leaves layout to the next paint. firstItemDrawn and
                            // lastItemDrawn must be updated now so the recursive search looks at
                            // the new page. This also clears focus, so the search starts at that
                            // page's first item.
                            RecalculateLayout();
                            return SetNextFocusItem();
                        }
                    }
                }

                // Nothing focusable remains here or on later pages.
                focusedItem = null;
            }

            // True when the focused item changed, including when focus was lost, so the caller
            // knows to repaint.
            return !ReferenceEquals(focusedItem, savedFocusedItem);
        }

        /// <summary>
        /// Goes to the next page (if any)
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Goes to the next page (if any)")]
        public void PageRight()
        {
            // Only the page index changes here, and the layout is redone by the paint that
            // follows.
            if (CanPageRight)
            {
                page++;
                Invalidate();
                OnPageChanged();
            }
        }

        /// <summary>
        /// Goes to the previous page
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Goes to the previous page")]
        public void PageLeft()
        {
            if (CanPageLeft)
            {
                page--;
                Invalidate();
                OnPageChanged();
            }
        }

        /// <summary>
        /// Determitns id the control supports paging to the left (current page is not the left most page)
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Determitns id the control supports paging to the left (current page is not the left most page)")]
        public bool CanPageLeft
        {
            get
            {
                return page > 0;
            }
        }

        /// <summary>
        /// Determitns id the control supports paging to the right (if there are any more pages to go to)
        /// </summary>
        [SelvoNorUsage(CodeUsage.Advanced, "Determitns id the control supports paging to the right (if there are any more pages to go to)")]
        public bool CanPageRight
        {
            get
            {
                // A zero-sized control has no page capacity. The check on itemsOnPage
                // below also avoids dividing by zero.
                if (Width == 0 || Height == 0)
                {
                    return false;
                }

                int cols = Columns;
                int rows = Rows;
                int itemsOnPage = cols*rows;

                if (itemsOnPage == 0)
                {
                    return false;
                }

                // Ceiling division. For example, 7 items at 6 per page give 2 pages, so only page
                // 0 can page right.
                int numPages = items.Count/itemsOnPage;
                if (numPages*itemsOnPage < items.Count)
                {
                    numPages++;
                }

                return page < numPages - 1;
            }
        }

        private bool SetPrevFocusItem()
        {
            int newItemPart;
            DashboardItem savedFocusedItem = focusedItem;

            int focusedItemIndex = -1;
            
            if (focusedItem != null)
            {
                focusedItemIndex = items.IndexOf(focusedItem);
                if (focusedItemIndex < 0)
                {
                    focusedItemIndex = lastItemDrawn;
                }

                if (focusedItemIndex < firstItemDrawn)
                {
                    focusedItemIndex = firstItemDrawn;
                }

                if (focusedItemIndex > lastItemDrawn)
                {
                    focusedItemIndex = lastItemDrawn;
                }
            }

            // CanFocusPrevPart reports the part to land on through newItemPart.
            if (focusedItem != null && focusedItem.CanFocusPrevPart(focusItemPart, out newItemPart))
            {
                focusItemPart = newItemPart;
                return true;
            }

            if (items.Count == 0)
            {
                // Only management card is present
                if (dashBoardManagementItem != null && focusedItem == null)
                {
                    focusItemPart = 0;
                    focusedItem = dashBoardManagementItem;
                    if (focusedItem.CanFocusPrevPart(focusItemPart, out newItemPart))
                    {
                        focusItemPart = newItemPart;
                        return true;
                    }
                }

                // Ran out of focus items
                focusedItem = null;
            }
            else
            {
                // Find the previous item from the current focused item back to the first item on the page
                for (int i = focusedItemIndex - 1; i >= firstItemDrawn; i--) // check the previous item, if my current item is 5, i check 4
                {
                    // Starting from part 0 lets the item choose its landing part, which may be its
                    // last.
                    focusItemPart = 0;
                    focusedItem = items[i];

                    if (focusedItem.CanFocusPrevPart(focusItemPart, out newItemPart))
                    {
                        focusItemPart = newItemPart;
                        return true;
                    }
                }
                focusedItem = null;
            }

            return !ReferenceEquals(focusedItem, savedFocusedItem);
        }

        /// <summary>
        /// On leave
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLeave(EventArgs e)
        {
            // Drops the focus highlight when focus moves to another control.
            if (focusedItem != null)
            {
                focusedItem = null;
                Invalidate();
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// On enter
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnter(EventArgs e)
        {
            // Each entry, by mouse or Tab, starts again from the first focusable part on the page.
            focusedItem = null;
            focusItemPart = 0;

            if (SetNextFocusItem())
            {
                Invalidate();
            }
            base.OnEnter(e);
        }

        /// <summary>
        /// Fire when drawing the "Loading..." text when the control.Loading porpery is true
        /// </summary>
        /// <param name="e">Paint event arguments</param>
        protected virtual void OnPaintLoadingIndicator(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            const int MINWIDTH = 150;
            int width = MINWIDTH;
            string text = Resources.Loading + @"...";
            // 9 * 1.25 = 11.25 pt in the control's font family.
            Font f = new Font(Font.FontFamily, (9)*1.25f);
            SizeF len = g.MeasureString(text, f);
            if (len.Width > width - PaddingY)
            {
                width = (int) len.Width + PaddingY;
            }
            // A fixed 150 x 50 box centred on the control.
            Rectangle textRect = new Rectangle(Width/2 - 75, Height/2 - 25, MINWIDTH, 50);

            using (GraphicsPath path = PathHelper.GetRoundRect(textRect, 8))
            {
                // The gradient spans the full control height, so only the slice under the box
                // shows.
                using (LinearGradientBrush lBrsh = new LinearGradientBrush(new Point(0, 0), new Point(0, Height),
                                                                            Color.White, Color.FromArgb(240, 240, 240)))
                {
                    g.FillPath(lBrsh, path);
                }

                using (Pen bodyOutlinePen = new Pen(Color.FromArgb(164, 164, 164)))
                {
                    g.DrawPath(bodyOutlinePen, path);
                }

                StringFormat center = new StringFormat();
                center.Alignment = StringAlignment.Center;
                center.LineAlignment = StringAlignment.Center;
                using (Brush hc = new SolidBrush(Color.FromArgb(37, 41, 102)))
                {
                    g.DrawString(text, f, hc, new RectangleF(textRect.Left + 1, textRect.Top + 1, textRect.Width - 2, textRect.Height - 2), center);
                }
                center.Dispose();
            }

            f.Dispose();

            // Paint event subscribers still run while loading, because OnPaint returns right after
            // this call.
            base.OnPaint(e);
        }

        /// <summary>
        /// On paint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            int cols = Columns;
            int rows = Rows;

            int top = 0;
            int left = 0;
            int colCounter = 0;
            int rowCounter = 0;
            int itemCounter;
            int page = 0;

            bool pageChanged = false;

            if (loading)
            {
                OnPaintLoadingIndicator(e);
                return;
            }

            Graphics g = e.Graphics;
            Region clipRect = g.Clip;

            int itemsOnPage = cols * rows;
            // RemoveItem and resizing do not re-clamp the page, so it is clamped again here before
            // anything is drawn.
            while (items.Count < this.page * itemsOnPage + 1 && this.page > 0)
            {
                // Start trying with page - 1
                this.page--;
                pageChanged = true;
            }
            if (pageChanged)
            {
                OnPageChanged();
            }

            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            if (focusedItem == null && Focused)
            {
                // Restores keyboard focus after a relayout has cleared it. This runs before the
                // loop below, so it uses the previous paint's page range.
                SetNextFocusItem();
            }

            using (Pen bodyOutlinePen = new Pen(Color.FromArgb(164, 164, 164)))
            {
                firstItemDrawn = this.page * itemsOnPage;
                
                if (items.Count == 0)
                {
                    page = 1;
                    left = colCounter * (DashboardItemWidth + PaddingX) + MarginLeftX + 5;
                    top = rowCounter * (DashboardItemHeight + PaddingY) + MarginTopY + 3;

                    // Add management card
                    if (dashBoardManagementItem == null)
                    {
                        // Created only on the first paint with an empty list. Until then, mouse
                        // and keyboard handling find no configuration card.
                        dashBoardManagementItem = new DashboardConfigurationItem(Guid.NewGuid(), Resources.Dashboard)
                                                      {
                                                          InformationText = Resources.NoDashboardItemsError,
                                                          State = DashboardItem.ItemStateEnum.Error
                                                      };
                        dashBoardManagementItem.SetButton(0, Resources.Configure, ConfigureDashboardHandler);
                    }

                    DashboardItem item = dashBoardManagementItem;
                    item.TopLeft = new Point(left, top);

                    // Intersecting the clip keeps an item's drawing inside its own card.
                    g.SetClip(new Rectangle(left, top, DashboardItemWidth, DashboardItemHeight), CombineMode.Intersect);
                    // Save is taken after the clip and before the translate, so the item draws at
                    // (0,0) in its own coordinates.
                    GraphicsState oldState = g.Save();
                    g.TranslateTransform(left, top);

                    // Only the focused card receives its focused part. The others get 0.
                    item.Draw(g, Font, DashboardItemWidth, DashboardItemHeight, ReferenceEquals(focusedItem, item) ? focusItemPart : 0,
                        RefreshState);

                    g.Restore(oldState);
                    // Restore brings back the intersected clip that Save captured, so the full
                    // paint clip has to be reassigned before the next card.
                    g.Clip = clipRect;
                }
                else
                {
                    for (itemCounter = firstItemDrawn; itemCounter < items.Count; itemCounter++)
                    {
                        if (rowCounter == 0)
                        {
                            page++;
                        }

                        DashboardItem item = items[itemCounter];

                        // The +5 and +3 offsets differ from RecalculateLayout. TopLeft is
                        // overwritten here, so mouse hit testing after a paint matches what is
                        // drawn.
                        left = colCounter * (DashboardItemWidth + PaddingX) + MarginLeftX + 5;
                        top = rowCounter * (DashboardItemHeight + PaddingY) + MarginTopY + 3;

                        item.TopLeft = new Point(left, top);

                        g.SetClip(new Rectangle(left, top, DashboardItemWidth, DashboardItemHeight), CombineMode.Intersect);
                        GraphicsState oldState = g.Save();
                        g.TranslateTransform(left, top);

                        item.Draw(g, Font, DashboardItemWidth, DashboardItemHeight, ReferenceEquals(focusedItem, item) ? focusItemPart : 0,
                            RefreshState);

                        // Stays at the last item actually placed on this page, which bounds hit
                        // testing and Tab order.
                        lastItemDrawn = itemCounter;

                        g.Restore(oldState);
                        g.Clip = clipRect;

                        // Keep track of the number of drawn items
                        rowCounter++;

                        if (rowCounter >= rows)
                        {
                            rowCounter = 0;
                            colCounter++;

                            if (colCounter >= cols)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "Dashboard";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
