using SelvoNor.Controls;
using SelvoNor.ViewCore.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// An extended menu item which allows for setting of a key and an item priority
    /// </summary>
    public class ExtendedMenuitem : ToolStripMenuItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text label of this item</param>
        /// <param name="priority">The priority of this item, 0 is the highest priority</param>
        public ExtendedMenuitem(string text, int priority)
            : base(text)
        {
            // An empty key means no extended submenu. HasSubmenu compares against string.Empty, so
            // each constructor without a key sets it to empty and does not leave it null.
            key = string.Empty;
            this.priority = priority;
        }

        /// <summary>
        /// Create an extended menu item with a specified action
        /// </summary>
        /// <param name="text">The text shown for this item</param>
        /// <param name="priority">The priority of the item 0 being the highest priority</param>
        /// <param name="onClick">The function to execute when this item is clicked</param>
        public ExtendedMenuitem(string text, int priority, EventHandler onClick)
            : base(text, null, onClick)
        {
            key = string.Empty;
            this.priority = priority;
        }

        /// <summary>
        /// Create an extended menu item with a specified action
        /// </summary>
        /// <param name="text">The text shown for this item</param>
        /// <param name="image">Image to draw for this item</param>
        /// <param name="priority">The priority of the item 0 being the highest priority</param>
        /// <param name="onClick">The function to execute when this item is clicked</param>
        public ExtendedMenuitem(string text, Image image, int priority, EventHandler onClick)
            : base(text, image, onClick)
        {
            key = string.Empty;
            this.priority = priority;
        }

        /// <summary>
        /// Create an extended menu item with a specified action
        /// </summary>
        /// <param name="text">The text shown for this item</param>
        /// <param name="priority">The priority of the item 0 being the highest priority</param>
        /// <param name="shortcutKeys">The shortcut to execute this menu item</param>
        /// <param name="onClick">The function to execute when this item is clicked</param>
        public ExtendedMenuitem(string text, int priority, Keys shortcutKeys, EventHandler onClick) : base(text, null, onClick, shortcutKeys)
        {
            // The shortcut keys go to the base ToolStripMenuItem, which displays them and runs the
            // item when they are pressed.
            key = string.Empty;
            this.priority = priority;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text label of this item</param>
        /// <param name="priority">The priority of this item, 0 is the highest priority</param>
        /// <param name="key">The key of the extended context menu</param>
        public ExtendedMenuitem(string text, int priority, string key)
            : base(text)
        {
            // A null key makes HasSubmenu true, because null does not equal string.Empty.
            this.key = key;
            this.priority = priority;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text shown on this item</param>
        /// <param name="priority">The priority of this item. 0 is the highest priority</param>
        /// <param name="key">The key of the extended context menu</param>
        /// <param name="onClick">The action executed when this item is clicked</param>
        public ExtendedMenuitem(string text, int priority, string key, EventHandler onClick)
            : base(text, null, onClick)
        {
            this.key = key;
            this.priority = priority;
        }

        /// <summary>
        /// The unique key for the extended context menu, if this key is stated
        /// Extended context menu events will be forwarded to the correct menu
        /// </summary>
        public string Key { get { return key; } }

        /// <summary>
        /// The priority of this item, which will be used when ordering child items.
        /// A higher priority will create an item further up in the list.
        /// </summary>
        public int Priority { get { return priority; } }

        /// <summary>
        /// Does this menu item have a submenu, requires this item to call an event on click to
        /// create the submenu items
        /// </summary>
        public bool HasSubmenu { get { return key != string.Empty; } }

        /// <summary>
        /// Is this the default item, which is shown in a bold font
        /// </summary>
        public bool Default
        {
            get
            {
                // Default is read from the current font, so it is also true when bold was set
                // directly through Font.
                return (this.Font.Style & FontStyle.Bold) == FontStyle.Bold;
            }
            set
            {
                // A new Font is built from the current one with only the Bold bit changed; other
                // style bits such as Italic are kept.
                this.Font = new System.Drawing.Font(this.Font, value ? (this.Font.Style | FontStyle.Bold) : (this.Font.Style & ~FontStyle.Bold));
            }
        }

        /// <summary>
        /// Called when the item is clicked, you must execute the EventHandler passed in here
        /// </summary>
        /// <param name="args">The click event arguments</param>
        public virtual void OnClick(EventArgs args)
        {
            // base.OnClick raises Click, which runs the handler that was passed to the
            // constructor.
            base.OnClick(args);
        }

        /// <summary>
        /// Create a new strip item to the specified context menu strip
        /// </summary>
        /// <param name="menu">Menu to add the item to</param>
        /// <param name="image">Image to draw</param>
        /// <param name="text">Text to display</param>
        /// <param name="priority">The priority</param>
        /// <param name="handler">Handler to execute when clicked</param>
        /// <param name="enabled">Is this item enabled</param>
        /// <returns>The item that was created</returns>
        public static ExtendedMenuitem AddToMenu(ContextMenuStrip menu, Image image, string text, int priority, EventHandler handler, bool enabled)
        {
            // The item is appended to the end of menu.Items. Priority is stored on the item, but
            // this method does not use it to place the item.
            ExtendedMenuitem item = new ExtendedMenuitem(text, priority, handler);
            item.Image = image;
            item.Enabled = enabled;
            menu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Create a new Edit item for the specified context menu 
        /// </summary>
        /// <param name="contextButtons">The context buttons whose edit image and state are used</param>
        /// <param name="menu">Menu to add the item to</param>
        /// <param name="handler">Handler to execute when clicked</param>
        /// <returns>The item that was created</returns>
        public static ExtendedMenuitem EditToMenu(ContextButtons contextButtons, ContextMenuStrip menu, EventHandler handler)
        {
            // Edit, Add and Remove get the fixed priorities 100, 200 and 300, so their relative
            // order holds wherever Priority is used to sort. The image and enabled state come from
            // the matching context button.
            return AddToMenu(menu, contextButtons.EditButtonImage, Resources.Edit, 100, handler, contextButtons.EditButtonEnabled);
        }

        /// <summary>
        /// Create a new Add item for the specified context menu 
        /// </summary>
        /// <param name="contextButtons">The context buttons whose add image and state are used</param>
        /// <param name="menu">Menu to add the item to</param>
        /// <param name="handler">Handler to execute when clicked</param>
        /// <returns>The item that was created</returns>
        public static ExtendedMenuitem AddToMenu(ContextButtons contextButtons, ContextMenuStrip menu, EventHandler handler)
        {
            // Uses the Add button's image and enabled state with priority 200.
            return AddToMenu(menu, contextButtons.AddButtonImage, Resources.Add, 200, handler, contextButtons.AddButtonEnabled);
        }

        /// <summary>
        /// Create a new Remove item for the specified context menu 
        /// </summary>
        /// <param name="contextButtons">The context buttons whose remove image and state are used</param>
        /// <param name="menu">Menu to add the item to</param>
        /// <param name="handler">Handler to execute when clicked</param>
        /// <returns>The item that was created</returns>
        public static ExtendedMenuitem RemoveToMenu(ContextButtons contextButtons, ContextMenuStrip menu, EventHandler handler)
        {
            // Uses the Remove button's image and enabled state with priority 300, under the Delete
            // text.
            return AddToMenu(menu, contextButtons.RemoveButtonImage, Resources.Delete, 300, handler, contextButtons.RemoveButtonEnabled);
        }

        private string key;
        private int priority;
    }
}
