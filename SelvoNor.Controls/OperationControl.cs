/*
 * Draws a left column of collapsible categories and, to its right, the panel of the selected item,
 * with an optional dashboard button and a hosted dashboard control. Mouse and keyboard input is
 * hit-tested against, or routed through, the categories and the selected item, and each category's
 * FocusIndex decides where Tab, arrows and Space go. Item selection always runs through
 * OnDisplayItem, which marks the item selected, raises DisplayItem and places the search box.
 * OnPaint collapses categories that do not fit and records the right-panel bounds, so mouse hits
 * on item buttons depend on a paint having happened first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using SelvoNor.Controls.Interfaces;
using SelvoNor.Controls.Properties;
using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls
{
    public class OperationControl : UserControl, IEditable, IOperationControl
    {
        /// <summary>
        /// Raised by OnDisplayItem after the new item is marked selected and stored in
        /// SelectedItem.
        /// </summary>
        public event ItemEventHandler DisplayItem;
        /// <summary>
        /// Raised after the category's Expanded flag has already been set, so handlers see the new
        /// state.
        /// </summary>
        public event CategoryEventHandler ExpandCategory;
        public event CategoryEventHandler CollapseCategory;

        /// <summary>
        /// Width in pixels of the category column. It is set to 250 in the constructor and is
        /// reported as 0 while DisplayCategoryControl is false.
        /// </summary>
        private int categoryWidth;
        /// <summary>
        /// Vertical gap added after each category when OnPaint stacks and measures them.
        /// </summary>
        private int categoryPadding;
        private List<Category> categories;
        /// <summary>
        /// Hover state tracked by OnMouseMove, so Highlighted and HasMouseOver flags are changed
        /// only when the hovered target changes, and can be reset in OnMouseLeave.
        /// </summary>
        private Category highlightedCategory;
        private Item highlightedItem;
        private ItemButton highlightedButton;
        /// <summary>
        /// Recomputed on every paint. Mouse handlers test item buttons only inside it, so while it
        /// is still RectangleF.Empty before the first paint, no button can be hit.
        /// </summary>
        private RectangleF rightSidePanelBounds;
        /// <summary>
        /// Set by OnPaint when the expanded categories are taller than the control. While true, Tab
        /// or Shift+Tab into a neighbouring category also expands it.
        /// </summary>
        private bool compactMode;
        /// <summary>
        /// When false, no category is drawn and both width properties return 0, so the right panel,
        /// clip and dashboard control start at x = 0.
        /// </summary>
        public bool DisplayCategoryControl { get; set; }

        /// <summary>
        /// Exists only while DashboardEnabled is true; while it is null, the show/hide dashboard
        /// methods do nothing.
        /// </summary>
        private ItemButton dashBoardButton;

        private OperationPanelTextBox tbSearch;
        private ButtonEx btnSearch;

        public int CategoryWidth
        {
            get { return DisplayCategoryControl ? categoryWidth : 0; }
        }

        /// <summary>
        /// Adds a 10-pixel gap to the column width, for example 250 + 10 = 260, which is where the
        /// right panel, its clip and the dashboard control begin.
        /// </summary>
        public int CategoryWidthAndPadding
        {
            get { return DisplayCategoryControl ? categoryWidth + 10 : 0;  }
        }

        public bool DashBoardButtonVisible
        {
            get
            {
                if(dashBoardButton == null)
                {
                    return false;
                }

                return dashBoardButton.Visible;
            }
        }

        /// <summary>
        /// Fits the dashboard control into the area right of the category column and below the item
        /// header, shrunk 2 pixels left and right and 1 pixel top and bottom. With a width of 800,
        /// the rectangle starts at x = 260 with width 800 - 260 - 1 = 539, and Inflate(-2, -1)
        /// turns that into x = 262 and width 535.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            if(DashBoardControl != null)
            {
                Rectangle bounds = new Rectangle(CategoryWidthAndPadding, Item.HeaderHeight, Width - CategoryWidthAndPadding-1, Height - Item.HeaderHeight);
                bounds.Inflate(-2, -1);
                DashBoardControl.Location = bounds.Location;
                DashBoardControl.Size = bounds.Size;
            }
        }

        /// <summary>
        /// Item whose panel fills the right side. It is set only by OnDisplayItem and is cleared by
        /// ShowDashBoard and ClearCategories.
        /// </summary>
        public Item SelectedItem { get; private set; }


        private System.Windows.Forms.Control dashBoardControl;
        /// <summary>
        /// The setter removes the old control from Controls before storing the new one, then
        /// re-runs the layout so the new control gets its bounds at once; assigning null only
        /// removes the old one.
        /// </summary>
        public System.Windows.Forms.Control DashBoardControl
        {
            get
            {
                return dashBoardControl;
            }

            set
            {
                if(dashBoardControl != null)
                {
                    this.Controls.Remove(dashBoardControl);
                }
                dashBoardControl = value;
                if(dashBoardControl != null)
                {
                    this.Controls.Add(dashBoardControl);
                }

                OnSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Swaps the right side to the dashboard: it hides the dashboard button and the search
        /// controls and shows the hosted control, but only when a dashboard button exists.
        /// </summary>
        private void OnShowDashBoard()
        {
            if(dashBoardButton != null)
            {
                dashBoardButton.Visible = false;
                btnSearch.Visible = false;
                tbSearch.Visible = false;

                if(DashBoardControl != null)
                {
                    DashBoardControl.Visible = true;
                }
            }
        }

        /// <summary>
        /// Reverses the dashboard button and control visibility; the search controls are not
        /// re-shown here, since OnDisplayItem sets their visibility.
        /// </summary>
        private void OnHideDashBoard()
        {
            if(dashBoardButton != null)
            {
                dashBoardButton.Visible = true;

                if(DashBoardControl != null)
                {
                    DashBoardControl.Visible = false;
                }
            }
        }

        /// <summary>
        /// Click handler given to the dashboard button. It drops the selection, so the right panel
        /// no longer shows an item, and clears the hover reference before switching to the
        /// dashboard.
        /// </summary>
        private void ShowDashBoard(object sender, EventArgs args)
        {
            if(SelectedItem != null)
            {
                SelectedItem.Selected = false;
                SelectedItem = null;
            }

            highlightedItem = null;            
            Invalidate();

            OnShowDashBoard();
        }

        /// <summary>
        /// Calls OnHideDashBoard and then the handler, which ends in OnShowDashBoard, so the final
        /// state is the dashboard control visible and its button hidden.
        /// </summary>
        public void ShowDashBoard()
        {
            OnHideDashBoard();
            ShowDashBoard(null, EventArgs.Empty);
        }

        /// <summary>
        /// Most recently expanded category; OnPaint's compact pass never collapses it.
        /// </summary>
        private Category lastClickedCategory;

        /// <summary>
        /// InitializeComponent runs first because it creates the search box and button that later
        /// methods use. DoubleBuffered sends paints through an off-screen buffer.
        /// </summary>
        public OperationControl()
        {
            compactMode = false;
            InitializeComponent();
            DoubleBuffered = true;
            lastClickedCategory = null;
            categories = new List<Category>();
            highlightedCategory = null;
            highlightedItem = null;
            SelectedItem = null;
            highlightedButton = null;
            categoryWidth = 250;
            categoryPadding = 1;
            rightSidePanelBounds = RectangleF.Empty;
            SizeChanged += OnSizeChanged;

            OnShowDashBoard();
        }

        /// <summary>
        /// An already expanded category goes through OnExpandCategory, so ExpandCategory fires and
        /// it becomes lastClickedCategory; any other category only triggers a repaint.
        /// </summary>
        public void AddCategory(Category category)
        {
            categories.Add(category);
            if (category.Expanded)
            {
                OnExpandCategory(new CategoryEventArgs(category));
            }
            else
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Along with the list, the selection and all hover references are dropped, since they
        /// point at objects in the removed categories.
        /// </summary>
        public void ClearCategories(Category category)
        {
            categories.Clear();
            SelectedItem = null;
            // With no item left there is nothing to search, so the search controls go too.
            btnSearch.Visible = tbSearch.Visible = false;
            highlightedCategory = null;
            highlightedItem = null;
            highlightedButton = null;

            Invalidate();
        }

        /// <summary>
        /// Any expansion, whether from AddCategory, the keyboard or the mouse, makes this category
        /// lastClickedCategory, which keeps it open in compact mode.
        /// </summary>
        protected void OnExpandCategory(CategoryEventArgs args)
        {
            args.Category.Expanded = true;
            lastClickedCategory = args.Category;

            if (ExpandCategory != null)
            {
                ExpandCategory(this, args);
            }

            Invalidate();
        }

        /// <summary>
        /// Collapsing leaves lastClickedCategory unchanged.
        /// </summary>
        protected void OnCollapseCategory(CategoryEventArgs args)
        {
            args.Category.Expanded = false;

            if (CollapseCategory != null)
            {
                CollapseCategory(this, args);
            }

            Invalidate();
        }

        /// <summary>
        /// Linear search by reference that returns the first category whose Items contain the item,
        /// or null when none does.
        /// </summary>
        public Category GetItemCategory(Item item)
        {            
            foreach (Category cat in categories)
            {
                foreach (Item itm in cat.Items)
                {
                    if (itm == item)
                    {
                        return cat;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs OnDisplayItem again for the current selection, so DisplayItem fires anew and the
        /// search box is reset. The key is an empty string when the item is no longer in any
        /// category.
        /// </summary>
        public void RecreateSelectedItem()
        {
            if (SelectedItem != null)
            {
                Category cat = GetItemCategory(SelectedItem);
                OnDisplayItem(new ItemEventArgs(SelectedItem, cat != null ? cat.Key : string.Empty));
            }
        }
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// e.Item must not be null, since it is dereferenced. The previous item is deselected first
        /// so only one item is marked selected. The event fires before the search box is shown, and
        /// the box text is emptied on every call.
        /// </summary>
        protected virtual void OnDisplayItem(ItemEventArgs e)
        {
            if (SelectedItem != null)
            {
                SelectedItem.Selected = false;
            }
            e.Item.Selected = true;
            SelectedItem = e.Item;

            if (DisplayItem != null)
            {
                DisplayItem(this, e);
            }
            btnSearch.Visible = tbSearch.Visible = e.Item.HasSearchButton;
            tbSearch.Text = string.Empty;
            if(e.Item.HasSearchButton)
            {
                // Places the search box below the item's buttons. With a header height of 30, a
                // button height of 64 and 3 buttons: 30 + 10 + 74 × 3 = 262. The box top is then
                // 292 and the button top 290.
                int nextBoxPos = Category.HeaderHeight + 10 + ( ItemButton.Height + 10) * SelectedItem.ButtonCount;
                tbSearch.Top = nextBoxPos + 30;
                btnSearch.Top = tbSearch.Top - 2;
            }
            Invalidate();
        }

        /// <summary>
        /// A category's FocusIndex is -1 when it has no focus and -2 on its header button. Values 0
        /// and up are used for positions among its items.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab walks through focus positions. The first category holding focus tries to advance
            // inside itself; at its end, focus passes to the next category, or for the last
            // category to the selected item's buttons. When no category holds focus, the selected
            // item advances its own button focus, with the search box passed to it.
            if (keyData == Keys.Tab)
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i].FocusIndex != -1)
                    {
                        if (categories[i].MoveFocusNext())
                        {
                            Invalidate();
                            return true;
                        }
                        if (i + 1 < categories.Count)
                        {
                            categories[i].ClearFocus();
                            categories[i + 1].SetFocus();
                            if (compactMode)
                            {
                                categories[i + 1].Expanded = true;
                            }
                            Invalidate();
                            return true;
                        }
                        if (SelectedItem != null && SelectedItem.SetFocus())
                        {
                            categories[i].ClearFocus();
                            Invalidate();
                            return true;
                        }
                    }    
                }
                if(SelectedItem != null && SelectedItem.IncreaseFocus(tbSearch))
                {
                    Invalidate();
                    return true;
                }
            }
            else if (keyData == (Keys.Shift | Keys.Tab))
            {
                // Shift+Tab mirrors Tab. From the first category with nothing earlier, the base
                // handling takes the key so focus can leave the control. With no category focused,
                // the selected item steps back, and when it can go no further, focus moves to the
                // last position of the last category.
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i].FocusIndex != -1)
                    {
                        if (categories[i].MoveFocusBack())
                        {
                            Invalidate();
                            return true;
                        }
                        if (i > 0)
                        {
                            categories[i].ClearFocus();
                            categories[i - 1].SetFocusLast();
                            if (compactMode)
                            {
                                categories[i - 1].Expanded = true;
                            }
                            Invalidate();
                            return true;
                        }
                        return base.ProcessDialogKey(keyData);
                    }                    
                }
                if (SelectedItem != null)
                {
                    if (SelectedItem.DecreaseFocus())
                    {
                        Invalidate();
                        return true;
                    }

                    if (categories.Count > 0)
                    {
                        categories[categories.Count - 1].SetFocusLast();
                        Invalidate();
                        return true;
                    }
                }
            }
            else if (keyData == Keys.Space)
            {
                // On a header position (-2), Space toggles expansion; on an item position, it
                // displays that item. With no category focused, the selected item's ActionCommand
                // gets the key.
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i].FocusIndex != -1)
                    {
                        if (categories[i].FocusIndex == -2) // The category button
                        {
                            if (categories[i].Expanded)
                            {
                                OnCollapseCategory(new CategoryEventArgs(categories[i]));
                            }
                            else
                            {
                                OnExpandCategory(new CategoryEventArgs(categories[i]));
                            }
                            return true;
                        }
                        OnDisplayItem(new ItemEventArgs(categories[i].FocusedItem, categories[i].Key));
                        return true;
                    }                    
                }
                if(SelectedItem != null && SelectedItem.ActionCommand(this))
                {
                    return true;
                }                
            }
            else if (keyData == Keys.Down)
            {
                // Only a category with an item focused (index 0 or more) moves, and the newly
                // focused item is displayed at once, so arrows browse items. The key is always
                // reported as handled, so Down never reaches the base handling.
                for (int i = 0; i < categories.Count; i++)
                {
                    if (categories[i].FocusIndex >= 0 && categories[i].MoveFocusNext())
                    {
                        OnDisplayItem(new ItemEventArgs(categories[i].FocusedItem, categories[i].Key));
                        return true;
                    }                    

                }

                if (SelectedItem != null && SelectedItem.IncreaseFocusInternal(tbSearch))
                {
                    Invalidate();
                    return true;
                }

                return true;
            }
            else if (keyData == Keys.Up)
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    // Requiring index 1 or more means Up on the first item (index 0) does not move
                    // within the category. Like Down, the key is always consumed.
                    if (categories[i].FocusIndex >= 1 && categories[i].MoveFocusBack())
                    {
                        OnDisplayItem(new ItemEventArgs(categories[i].FocusedItem, categories[i].Key));
                        return true;
                    }
                }
                if (SelectedItem != null && SelectedItem.DecreaseFocusInternal())
                {
                    Invalidate();
                    return true;
                }
                return true;
            }            
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Entering the control puts focus on the first category; with no categories, nothing is
        /// focused.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (categories.Count > 0)
            {
                categories[0].SetFocus();
                Invalidate();
            }
        }

        /// <summary>
        /// Clears only the first category found with focus and returns true. Only when no category
        /// had focus is the selected item's button focus cleared, and then it returns false, so
        /// callers repaint only in the first case.
        /// </summary>
        private bool ClearFocus()
        {
            foreach (Category cat in categories)
            {                
                if (cat.FocusIndex != -1)
                {
                    cat.ClearFocus();
                    return true;
                }                
            }
            if(SelectedItem != null)
            {
                SelectedItem.ClearButtonFocus();
            }
            return false;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (categories.Count > 0)
            {
                if (ClearFocus())
                {
                    Invalidate();
                }                
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Only the left button counts. Categories are hit-tested in order. A header toggles
        /// expansion and takes focus. An item takes focus and is displayed unless it is already
        /// selected, in which case scanning goes on. A body hit only moves focus and keeps
        /// scanning.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                Part partHit = Part.None;
                Item hitItem = null;

                PointF mouseLocation = new PointF(e.Location.X, e.Location.Y);

                foreach (Category cat in categories)
                {
                    partHit = cat.HitTest(mouseLocation, ref hitItem);

                    if (partHit == Part.CategoryHeader)
                    {
                        if (cat.Expanded)
                        {
                            OnCollapseCategory(new CategoryEventArgs(cat));
                        }
                        else
                        {
                            OnExpandCategory(new CategoryEventArgs(cat));
                        }
                        ClearFocus();
                        cat.SetFocus();
                        Invalidate();
                        break;
                    }
                    else if (partHit == Part.Item)
                    {
                        int itemIndex = cat.Items.IndexOf(hitItem);
                        if (!cat.IsFocusedItem(itemIndex))
                        {
                            ClearFocus();
                            cat.SetFocusItem(itemIndex);  
                            Invalidate();
                        }
                        if (hitItem.Selected)
                        {
                            continue;
                        }
                        
                        // A hidden dashboard button means the dashboard is showing, so it is put
                        // back before an item replaces it.
                        if (dashBoardButton != null && dashBoardButton.Visible == false)
                        {
                            OnHideDashBoard();
                        }

                        OnDisplayItem(new ItemEventArgs(hitItem, cat.Key));
                        break;
                    }
                    else if(partHit == Part.CategoryBody)
                    {
                        ClearFocus();
                        cat.SetFocus();
                    }
                }

                // partHit holds the result for the category the loop ended on. The right panel is
                // tested only when a selected item exists, and the dashboard button takes the
                // click before item buttons.
                if (partHit == Part.None && SelectedItem != null && rightSidePanelBounds.Contains(mouseLocation))
                {
                    if (dashBoardButton != null && dashBoardButton.Visible && dashBoardButton.HitTest(mouseLocation))
                    {
                        dashBoardButton.OnClick(this);
                        return;
                    }

                    ItemButton hitItemButton;
                    hitItemButton = SelectedItem.HitTestButtons(mouseLocation);
                    if (hitItemButton != null)
                    {
                        hitItemButton.OnClick(this);                        
                    }                    
                }
            }
        }

        /// <summary>
        /// The dashboard button is tested first and wins over item buttons. Item buttons are tested
        /// only when neither it nor any category was hit. Each highlight change sets the new flag
        /// before clearing the old one and repaints.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            ItemButton hitButton = null;
            PointF mouseLocation = new PointF(e.Location.X, e.Location.Y);

            if (dashBoardButton != null && dashBoardButton.HitTest(mouseLocation))
            {
                hitButton = dashBoardButton;
            }

            Category hitCategory = null;
            Item hitItem = null;
            foreach (Category cat in categories)
            {
                if (cat.HitTest(mouseLocation, ref hitItem) != Part.None)
                {
                    hitCategory = cat;
                    break;
                }
            }

            if (hitItem != highlightedItem)
            {
                if (hitItem != null)
                {
                    hitItem.Highlighted = true;
                }
                if (highlightedItem != null)
                {
                    highlightedItem.Highlighted = false;
                }
                highlightedItem = hitItem;
                
                Invalidate();
            }

            if (hitCategory != highlightedCategory)
            {
                highlightedCategory = hitCategory;
                Invalidate();
            }

            if (hitButton == null && hitCategory == null && SelectedItem != null && rightSidePanelBounds.Contains(mouseLocation))
            {
                hitButton = SelectedItem.HitTestButtons(mouseLocation);
            }

            if (hitButton != highlightedButton)
            {
                if (highlightedButton != null)
                {
                    highlightedButton.HasMouseOver = false;
                }
                highlightedButton = hitButton;
                if (highlightedButton != null)
                {
                    highlightedButton.HasMouseOver = true;
                }

                Invalidate();
            }            

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Clears hover flags when the pointer leaves. A repaint is requested only when a category
        /// was highlighted.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (highlightedCategory != null)
            {
                if (highlightedItem != null)
                {
                    highlightedItem.Highlighted = false;
                }
                if (highlightedButton != null)
                {
                    highlightedButton.HasMouseOver = false;
                }

                highlightedItem = null;
                highlightedCategory = null;
                Invalidate();
            }
            else if(highlightedButton != null)
            {
                highlightedButton.HasMouseOver = false;
                highlightedButton = null;
            }
            
            base.OnMouseLeave(e);
        }        

        /// <summary>
        /// The first pass sums ExpandedHeight plus padding. If three categories of 300 pixels each
        /// give 903 and the control is 600 high, every expanded category without focus, other than
        /// lastClickedCategory, is collapsed, and a further repaint is queued if any changed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            int y = 0;

            bool changed = false;
            foreach (Category cat in categories)
            {
                y += cat.ExpandedHeight + categoryPadding;
            }
            if (y > Size.Height)
            {
                foreach (Category cat in categories)
                {
                    if (cat.FocusIndex == -1 && cat.Expanded)
                    {
                        if (cat != lastClickedCategory)
                        {
                            cat.Expanded = false;
                            changed = true;
                        }
                    }
                }
                if (changed)
                {
                    Invalidate();
                }                
                compactMode = true;
            }
            else
            {
                compactMode = false;
            }
            y = 0;
            // Categories are drawn with their current Height, which reflects any collapse just
            // made above.
            if (DisplayCategoryControl)
            {
                foreach (Category category in categories)
                {
                    category.Draw(this, g, y, categoryWidth, highlightedCategory == category, Font);

                    y += category.Height + categoryPadding;
                }
            }

            // Drawing of the right panel is limited to the area right of the category column,
            // intersected with the area already being repainted.
            RectangleF clip = new RectangleF(CategoryWidthAndPadding, 0, Width - CategoryWidthAndPadding, Height);
            
            clip.Intersect(g.ClipBounds);
            g.SetClip(clip);
            
            // One pixel narrower and shorter than the clip. Mouse hit tests reuse these bounds
            // until the next paint.
            rightSidePanelBounds = new RectangleF(CategoryWidthAndPadding, 0, Width - CategoryWidthAndPadding - 1, Height - 1);

            if (SelectedItem != null)
            {
                SelectedItem.DrawItemPanel(this, g, Font, rightSidePanelBounds);
            }
            else if (DisplayCategoryControl == false || categories.Count>0)
            {
                Item.DrawDefaultItemPanel(g, Font, rightSidePanelBounds);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Wired to both the search button's Click and the search box's Enter key, and forwards the
        /// box text to the selected item.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            if(SelectedItem.HasSearchButton)
            {
                SelectedItem.OnSearch(new SearchEventArgs(tbSearch.Text));
            }
        }

        /// <summary>
        /// The search controls have TabStop off, so Tab and Shift+Tab between them are wired by
        /// hand through these handlers.
        /// </summary>
        private void tbSearch_TabKey(object sender, EventArgs e)
        {
            btnSearch.Focus();
        }

        private void btnSearch_ShiftTabKey(object sender, EventArgs e)
        {
            tbSearch.Focus();
        }

        /// <summary>
        /// Focus() can raise OnGotFocus, which focuses the first category. ClearFocus then removes
        /// that, so focus ends on the selected item's buttons.
        /// </summary>
        private void tbSearch_ShiftTabKey(object sender, EventArgs e)
        {
            if(SelectedItem != null)
            {
                Focus();
                ClearFocus();
                SelectedItem.SetFocus();
                Invalidate();
            }
        }

        #region IEditable Members

        /// <summary>
        /// The IEditable clipboard commands act only while the search box has focus; otherwise they
        /// do nothing.
        /// </summary>
        public void Cut()
        {
            if (tbSearch.Focused)
            {
                tbSearch.Cut();
            }
        }

        public void Copy()
        {
            if (tbSearch.Focused)
            {
                tbSearch.Copy();
            }
        }

        public void Paste()
        {
            if (tbSearch.Focused)
            {
                tbSearch.Paste();
            }
        }

        public void Clear()
        {
            if (tbSearch.Focused)
            {
                tbSearch.Clear();
            }
        }

        public void SelectAll()
        {
            if (tbSearch.Focused)
            {
                tbSearch.SelectAll();
            }
        }
        #endregion

        public ItemButton OperationButton
        {
            get
            {
                return dashBoardButton;
            }
        }

        /// <summary>
        /// Hidden from the designer's property grid. Setting true builds a new button each time,
        /// wired to ShowDashBoard, starting with HasMouseOver true and no arrow; setting false
        /// drops it, which disables every dashboard path.
        /// </summary>
        [Browsable(false)]
        public bool DashboardEnabled
        {
            get
            {
                return dashBoardButton != null;
            }

            set
            {
                if(value == false)
                {
                    dashBoardButton = null;
                    return;
                }

                dashBoardButton = new ItemButton(Resources.Dashboard, string.Empty, ShowDashBoard); 
                dashBoardButton.HasMouseOver = true;
                dashBoardButton.HasArrow = false;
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

        /// <summary>
        /// Sizes and positions come from the resource file. Both search controls have TabStop off,
        /// so focus moves between them only through ProcessDialogKey and their TabKey and
        /// ShiftTabKey events.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationControl));
            this.btnSearch = new SelvoNor.Controls.ButtonEx();
            this.tbSearch = new SelvoNor.Controls.OperationPanelTextBox();
            this.SuspendLayout();
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.TabStop = false;
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnSearch.ShiftTabKey += new System.EventHandler(this.btnSearch_ShiftTabKey);
            resources.ApplyResources(this.tbSearch, "tbSearch");
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.TabStop = false;
            this.tbSearch.ShiftTabKey += new System.EventHandler(this.tbSearch_ShiftTabKey);
            this.tbSearch.EnterKey += new System.EventHandler(this.btnSearch_Click);
            this.tbSearch.TabKey += new System.EventHandler(this.tbSearch_TabKey);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.tbSearch);
            this.Name = "OperationControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
