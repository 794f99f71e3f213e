using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls.Properties;
using SelvoNor.Services.Interfaces.Constants;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Button that opens a menu of the entries added through AddItem. Choosing an entry calls the
    /// handler given to the constructor.
    /// </summary>
    public class ItemDropDownButton : ItemButton
    {
        private List<ToolStripItem> items;
        private Point contextMenuPosition;
        private EventHandler dropDownClickHandler;

        public ItemDropDownButton(string primaryText, string secondaryText, EventHandler dropDownClickHandler)
            : base(primaryText, secondaryText, null) // Take care of event attachment below since we want the drop down to appear.
        {
            items = new List<ToolStripItem>();

            // May be null. Menu choices then do nothing.
            this.dropDownClickHandler = dropDownClickHandler;
        }

        protected override void OnDrawContent(Graphics g, Font baseFont, RectangleF bounds, int startY, int buttonWidth, int indent)
        {
            if (HasFocus || HasMouseOver)
            {
                // The arrow is drawn only while the button has focus or the mouse over it. It sits
                // 14 px in from the right edge of the full button width.
                g.DrawImage(Resources.grey_line_arrow_down_16_24, bounds.Left + indent + buttonWidth - 14,
                            bounds.Top + startY + (Height / 2 - 12));
            }
            // The menu position is taken at paint time, so OnClick opens the menu where the button
            // was last drawn: 20 px in from the left and just below the button.
            contextMenuPosition = new Point((int)bounds.Left + indent + 20, (int)bounds.Top + startY + Height);
            // The base content gets 20 px less width, which keeps its text clear of the arrow.
            base.OnDrawContent(g, baseFont, bounds, startY, buttonWidth - 20, indent);
        }

        public void AddItem(string text, string toolTipText, object tag)
        {
            ToolStripItem item = new ToolStripMenuItem(text);
            item.ToolTipText = toolTipText;
            item.Tag = tag;

            items.Add(item);
        }

        internal override void OnClick(OperationControl owner)
        {
            ContextMenuStrip menu = new ContextMenuStrip
            {
                MinimumSize = new Size(300, 10)
            };

            /* 
             * A temporary work around to fix the following bug : http://social.msdn.microsoft.com/forums/en-US/windowsforms/thread/ccb3fc34-0f48-4d88-88fb-d119f4e5a072/
             * So as long as we keep a disabled menu item containing all the text of the longest menu item, we'll be okay. This label does not show up at all.
             * 
             * By the way, this bug just won't go away in .NET 4.0 for some reason...
             */
            ToolStripLabel stupidLabel = new ToolStripLabel(Strings.Get(1678550212)) { AutoSize = true, Visible = false, Width = 300, Anchor = AnchorStyles.Left | AnchorStyles.Right, Height = 0};
            menu.Items.Add(stupidLabel);

            foreach (ToolStripItem item in items)
            {
                menu.Items.Add(item);
            }

            // Each click builds a new menu that holds the same ToolStripItem objects.
            menu.Show(owner, contextMenuPosition);
            menu.ItemClicked += mnu_ItemClicked;
        }

        private void mnu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (dropDownClickHandler != null)
            {
                // The clicked ToolStripItem is passed as the sender, so the handler can read the
                // Tag given in AddItem.
                dropDownClickHandler(e.ClickedItem, EventArgs.Empty);
            }
        }
    }
}
