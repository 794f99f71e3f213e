using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls
{
    /// <summary>
    /// ListView that paints its own selection and alternating row colours, can suppress painting,
    /// auto-fits columns and shows sub-item images through Win32 messages.
    /// </summary>
    public class ExtendedListView : System.Windows.Forms.ListView
    {
        private int sortColumn;
        private bool sortedBackwards;
        /// <summary>
        /// Key and value are both the item index, so this works as a set of indices coloured as
        /// selected.
        /// </summary>
        private Dictionary<int, int> lastSelectedItems;  // Used for fixing the 'Every other row' coloring
        private const int WM_PAINT = 0x0F;
        private bool useEveryOtherRowColoring;
        private bool lockDrawing;
        private bool needsBestFit;

        #region Dll Imports

        // retrieve LVItem
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref LVITEM lParam);

        // Send message to a listview to set its extended listview style.
        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr SendMessageW(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        #endregion

        #region Constructors

        public ExtendedListView()
        {
            lastSelectedItems = new Dictionary<int, int>();
            lockDrawing = false;

            DoubleBuffered = true; // this is all that should be needed, the others are for futureproofing

            // Default values
            needsBestFit = false;
            // -1 means no sort column; ColumnImageToRight ignores negative indices.
            sortColumn = -1;
            sortedBackwards = false;
            useEveryOtherRowColoring = true;
        }

        #endregion

        #region Win32Api

        /// <summary>
        /// Column format flag (LVCOLUMN.fmt) that puts the column image right of the text
        /// </summary>
        private const int LVCFMT_BITMAP_ON_RIGHT  = 0x1000;
        // Methods for Items
        private static readonly int LVM_GETITEM     = (Marshal.SystemDefaultCharSize == 1 ? 0x1005 : 0x104B); // ansi : unicode

        /// <summary>
        /// The LVITEM structure defines an item in a list view control.
        /// This structure can be used to define the item attributes and create an item,
        /// retrieve item information, or set new item information.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct LVITEM
        {
            public int mask;
            public int iItem;
            public int subItem;
            public int state;
            public int stateMask;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;

            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
            public int iIndent;
        }

        /// <summary>
        /// Possible flags for ListView LVITEM structure
        /// </summary>
        private const int LVIF_IMAGE = 0x02;

        private static readonly int LVM_SETITEM = (Marshal.SystemDefaultCharSize == 1 ? 0x1006 : 0x104C); // ansi : unicode

        /// <summary>
        /// Extended list view styles.
        /// </summary>
        private const int LVM_SETEXTENDEDLISTVIEWSTYLE  = 0x1036;
        private const int LVS_EX_SUBITEMIMAGES          = 0x0002;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        class LVCOLUMN
        {
            public uint   mask;
            public int    fmt;
            public int    cx;
            public IntPtr pszText;       // Depending on mask, this may be an ANSI or UNICODE string; not our concern
            public int    cchTextMax;
            public int    iSubItem;
            public int    iOrder;
            public int    iImage;
        };
        private const int LVM_GETCOLUMNW = 0x105f;
        private const int LVM_SETCOLUMNW = 0x1060;

        /// <summary>
        /// Possible flags for SendMessage() called by automatic window scroll.
        /// </summary>
        private const int LVM_ENSUREVISIBLE = 0x1013;
        private const int LVM_SETITEMSTATE = 0x102B;
        private const int LVIS_SELECTED = 0x0002;

        /// <summary>
        /// Sets the attributes of a list-view item
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lvi"></param>
        /// <returns></returns>
        private bool ListView_SetItem(IntPtr hwnd, ref LVITEM lvi)
        {
            return SendMessage(hwnd, LVM_SETITEM, IntPtr.Zero, ref lvi) != 0;
        }

        /// <summary>
        /// Returns the attributes of a list-view item
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lvi"></param>
        /// <returns></returns>
        private bool ListView_GetItem(IntPtr hwnd, ref LVITEM lvi)
        {
            return SendMessage(hwnd, LVM_GETITEM, IntPtr.Zero, ref lvi) != 0;
        }

        private void ListView_SetExtendedListViewStyleEx(IntPtr hwnd, int mask, int style)
        {
            SendMessage(hwnd, LVM_SETEXTENDEDLISTVIEWSTYLE, new IntPtr(mask), new IntPtr(style));
        }

        /// <summary>
        /// Sets the image index for list item subitems
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="index"></param>
        /// <param name="subItemIndex"></param>
        /// <param name="imageIndex"></param>
        private void ListView_SetSubItemImageIndex(IntPtr hwnd, int index, int subItemIndex, int imageIndex)
        {
            LVITEM lvim = default(LVITEM);
            lvim.iItem = index;
            lvim.subItem = subItemIndex;
            lvim.iImage = imageIndex;
            lvim.mask = LVIF_IMAGE;

            ListView_SetItem(hwnd, ref lvim);
        }

        /// <summary>
        /// Retrieves the image index for list item subitems
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="index"></param>
        /// <param name="subItemIndex"></param>
        /// <returns></returns>
        private int ListView_GetSubItemImageIndex(IntPtr hwnd, int index, int subItemIndex)
        {
            LVITEM lvim = default(LVITEM);
            lvim.iItem = index;
            lvim.subItem = subItemIndex;
            lvim.mask = LVIF_IMAGE;

            bool isSuccess = ListView_GetItem(hwnd, ref lvim);
            // -1 is returned when the native call fails.
            return (isSuccess ? lvim.iImage : -1);
        }
        #endregion

        #region Properties
        public int SortColumn
        {
            get { return sortColumn; }
            set
            {
                // Once the handle exists, the previous column loses the format and the new column
                // gets it. Before that, ColumnImageToRight returns at once and
                // OnCreateControl applies the current column later.
                if (sortColumn != -1)
                    ColumnImageToRight(sortColumn, false);

                sortColumn = value;
                ColumnImageToRight(sortColumn);
            }
        }

        /// <summary>
        /// HideSelection is forced on, so the native highlight vanishes without focus. These
        /// handlers recolour selected rows themselves: Highlight while focused,
        /// ListViewLostFocusBlue otherwise. ForeColor changes only when it is black, so custom text
        /// colours survive.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (SelectedItems.Count > 0 && useEveryOtherRowColoring)
            {
                // Row colouring applies only to single-select lists or lists without groups; the
                // same test recurs below.
                if (!MultiSelect || Groups.Count <= 0)
                {
                    // Color blue when gaining focus
                    foreach (ListViewItem lwi in SelectedItems)
                    {
                        lwi.BackColor = System.Drawing.SystemColors.Highlight;
                        if (lwi.ForeColor == ColorPalette.Black)
                            lwi.ForeColor = System.Drawing.SystemColors.HighlightText;
                    }
                }
            }

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (SelectedItems.Count > 0 && useEveryOtherRowColoring)
            {
                if (!MultiSelect || Groups.Count <= 0)
                {
                    // Color dark blue when losing focus
                    foreach (ListViewItem lwi in SelectedItems)
                    {
                        lwi.BackColor = ColorPalette.ListViewLostFocusBlue;
                        if (lwi.ForeColor == ColorPalette.Black)
                            lwi.ForeColor = System.Drawing.SystemColors.HighlightText;
                    }
                }
            }

            base.OnLostFocus(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (useEveryOtherRowColoring)
            {
                if (!MultiSelect || Groups.Count <= 0)
                {
                    // We want to keep the selected rows colored blue outside the control
                    if (!HideSelection)
                        HideSelection = true;

                    // Delete all the previously selected items that are no longer selected
                    if (lastSelectedItems.Count > 0)
                    {
                        bool foundItem;
                        List<int> eraseList = new List<int>();
                        foreach (int itemIndex in lastSelectedItems.Values)
                        {
                            foundItem = false;
                            foreach (ListViewItem item in SelectedItems)
                            {
                                if (item.Index == itemIndex)
                                {
                                    foundItem = true;
                                    break;
                                }
                            }

                            if (!foundItem)
                            {
                                if (itemIndex < Items.Count)
                                {
                                    if (itemIndex % 2 == 0)
                                        Items[itemIndex].BackColor = ColorPalette.White;
                                    else
                                        Items[itemIndex].BackColor = ColorPalette.ListViewGrayLight;

                                    if (Items[itemIndex].ForeColor == System.Drawing.SystemColors.HighlightText)
                                        Items[itemIndex].ForeColor = ColorPalette.Black;
                                }
                                // Removals are collected first because the dictionary cannot
                                // change while its Values are being enumerated.
                                eraseList.Add(itemIndex);
                            }
                        }
                        foreach (int erase in eraseList)
                            lastSelectedItems.Remove(erase);
                    }

                    // Save the selected items and color them blue
                    foreach (ListViewItem lwi in SelectedItems)
                    {
                        if (!lastSelectedItems.ContainsKey(lwi.Index))
                        {
                            lastSelectedItems.Add(lwi.Index, lwi.Index);
                            lwi.BackColor = System.Drawing.SystemColors.Highlight;
                            if (lwi.ForeColor == ColorPalette.Black)    
                                lwi.ForeColor = System.Drawing.SystemColors.HighlightText;
                        }
                    }
                }
            }

            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// This property set is set to true will use every other line coloring.
        /// </summary>
        public bool UseEveryOtherRowColoring
        {
            get { return useEveryOtherRowColoring; }
            set { useEveryOtherRowColoring = value; }
        }
        #endregion

        /// <summary>
        /// Only items added through this method get the stripe. Items.Count before the add is the
        /// new row's index: the fourth row has index 3, which is odd, so it is grey.
        /// </summary>
        public void Add(ListViewItem item)
        {
            if (useEveryOtherRowColoring)
            {
                if (!MultiSelect || Groups.Count <= 0)
                {
                    // Use gray for every other row
                    if (Items.Count % 2 == 1)
                        item.BackColor = ColorPalette.ListViewGrayLight;
                }
            }

            Items.Add(item);
        }
        
        /// <summary>
        /// Pauses drawing of the list view updates until turned off.
        /// </summary>
        public bool LockDrawing
        {
            get { return lockDrawing; }
            // Turning drawing back on invalidates the control so the paints dropped in WndProc are
            // redone.
            set
            {
                lockDrawing = value;
                if (!value)
                    Invalidate();
            }
        }
        
        /// <summary>
        /// Sets the column widths to display the whole column and column header of all the columns.
        /// </summary>
        public void BestFitColumns()
        {
            // Each column gets the wider of its content width (-1) and header width (-2). With
            // content 120 and header 80, -2 reads back 80 < 120, so the column goes back to -1. An
            // empty list uses the header width.
            int width;
            bool setLockDrawing = false;

            // The lock is released only if this method took it, so a caller's own lock stays in
            // place.
            if (!lockDrawing)
            {
                LockDrawing = true;
                setLockDrawing = true;
            }

            foreach (ColumnHeader column in Columns)
            {
                if (Items.Count == 0)
                {
                    column.Width = -2;
                }
                else
                {
                    column.Width = -1;
                    width = column.Width;
                    // A read-back of -1 means the width was not resolved. The fit is retried after
                    // the next WM_PAINT.
                    if (width == -1)
                    {
                        needsBestFit = true;
                        break;
                    }
                    
                    column.Width = -2;
                    if (column.Width < width)
                        column.Width = -1;
                }

            }

            if (setLockDrawing)
                LockDrawing = false;
        }

        /// <summary>
        /// Sets the column widths to display column header of all the columns and the entire width
        /// of the last column upto the width of the control.
        /// </summary>
        public void BestFitColumnsDataNoWiderThanView()
        {
            int otherColumnsWidth = 0;
            bool setLockDrawing = false;

            if (!lockDrawing)
            {
                LockDrawing = true;
                setLockDrawing = true;
            }

            // All columns except the last fit their header. With no columns, Columns[-1] throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < Columns.Count - 1; i++)
                Columns[i].Width = -2;

            if (setLockDrawing)
                LockDrawing = false;

            // Widths are read after unlocking. The last column takes what remains, less 30 pixels:
            // Width 500 with other columns of 120 and 150 gives 200. The result is not clamped.
            for (int i = 0; i < Columns.Count - 1; i++)
                otherColumnsWidth += Columns[i].Width;

            Columns[Columns.Count - 1].Width = Width - 30 - otherColumnsWidth;
        }

        /// <summary>
        /// Sets the width of the columns to the width of the data contained in the columns.
        /// </summary>
        public void BestFitColumnsData()
        {
            bool setLockDrawing = false;

            if (!lockDrawing)
            {
                LockDrawing = true;
                setLockDrawing = true;
            }

            foreach (ColumnHeader column in Columns)
            {
                column.Width = -2;    
            }

            // With no columns this index is -1 and throws.
            Columns[Columns.Count - 1].Width = -2;

            if (setLockDrawing)
                LockDrawing = false;
        }

        /// <summary>
        /// Scrolls the list down to reveal the selected item.
        /// </summary>
        public void ShowSelectedItem()
        {
            // Focus is set even when nothing is selected. Only the first selected item is scrolled
            // into view.
            Focus();
            if (SelectedItems.Count > 0)
            {
                EnsureVisible(SelectedItems[0].Index);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void WndProc(ref Message m)
        {
            // WM_PAINT is dropped without calling base while LockDrawing is on.
            if (m.Msg == WM_PAINT && lockDrawing)
                return;

            base.WndProc(ref m);

            // Check if we need best fit which has failed
            if (m.Msg == WM_PAINT && needsBestFit)
            {
                // The flag is cleared before the retry, so a retry that fails again sets it for
                // the following paint.
                needsBestFit = false;
                BestFitColumns();
            }
        }
        
        #region Sorting
        private const int LVM_GETITEMA = 0x1005;
        private const int LVM_SETITEMA = 0x1006;
        private static readonly int LVM_GETITEMW = 0x104B;
        private static readonly int LVM_SETITEMW = 0x104C;
        
        public bool SortedBackwards
        {
            set
            {
                sortedBackwards = value;
            }
            get
            {
                return sortedBackwards;
            }
        }

        #endregion

        #region Subitem Images
        /// <summary>
        /// Called when the handle has been created
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Sub-item images appear only with this extended style set. The sort column format is
            // applied here because it is skipped before the handle exists.
            ListView_SetExtendedListViewStyleEx(Handle, LVS_EX_SUBITEMIMAGES, LVS_EX_SUBITEMIMAGES);

            if (SortColumn != -1)
                ColumnImageToRight(SortColumn);
         }

        /// <summary>
        /// Sets the image index for list item subitems
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subItemIndex"></param>
        /// <param name="imageIndex"></param>
        public void SetSubItemImageIndex(int index, int subItemIndex, int imageIndex)
        {
            ListView_SetSubItemImageIndex(Handle, index, subItemIndex, imageIndex);
        }

        /// <summary>
        /// Retrieves the image index for list item subitems
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subItemIndex"></param>
        /// <returns></returns>
        public int GetSubItemImageIndex(int index, int subItemIndex)
        {
            return ListView_GetSubItemImageIndex(Handle, index, subItemIndex);
        }
        #endregion Subitem Images
        
        #region Overridden method's of ListView class

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return also raises DoubleClick, so double-click handlers run on Enter, and the key
            // still goes on to base.
            if (keyData == Keys.Return)
                OnDoubleClick(EventArgs.Empty);

            return base.ProcessDialogKey(keyData);
        }
        #endregion Overridden method's of ListView class

        #region Sorting
        private void ColumnImageToRight(int index, bool toRight = true)
        {
            if (!IsHandleCreated)
                return;
            if (Columns.Count == 0)
                return;
            if (index < 0)
                return;

            if (index >= Columns.Count)
                throw new ArgumentOutOfRangeException("index");

            // The column is read with all mask bits set. Its format gets (or, with toRight false,
            // loses) bit 0x1000, the header format flag that puts the column image to the right of
            // the text.
            IntPtr ptrColumn = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LVCOLUMN)) + 100);

            LVCOLUMN column = new LVCOLUMN
            {
                mask = 0xFFFF
            };

            Marshal.StructureToPtr(column, ptrColumn, false);
            SendMessageW(Handle, LVM_GETCOLUMNW, (IntPtr)index, ptrColumn);
            column = (LVCOLUMN)Marshal.PtrToStructure(ptrColumn, typeof(LVCOLUMN));
            column.fmt = toRight ? column.fmt | LVCFMT_BITMAP_ON_RIGHT : column.fmt & ~LVCFMT_BITMAP_ON_RIGHT;
            // The text is supplied from a new Unicode buffer. That buffer and the structure block
            // are freed after the set message.
            column.pszText = Marshal.StringToHGlobalUni(Columns[index].Text);
            Marshal.StructureToPtr(column, ptrColumn, false);
            SendMessageW(Handle, LVM_SETCOLUMNW, (IntPtr)index, ptrColumn);
            Marshal.FreeHGlobal(column.pszText);
            Marshal.FreeHGlobal(ptrColumn);
        }
        #endregion
    }
}
