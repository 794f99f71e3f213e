using System;
using System.Windows.Forms;
using System.Drawing;
using SelvoNor.Controls;

namespace SelvoNor.ViewCore.Ribbon
{

    /// <remarks>
    /// <para>
    /// Flag guidence:
    /// 
    /// Button is mutually exclusive from DropDown and DropDownSplit.
    ///  - Combining this flag with either of them will produce unexpected results.
    /// 
    /// DropDown is mutually exclusive from Button and DropDownSplit.
    ///  - Combining this flag with either of them will produce unexpected results.
    /// 
    /// DropDownSplit is similar to both DropDown and Button, but is an extened definition
    /// of both button and dropdown where the defined onclick action is used as a normal
    /// button onclick and the dropdown is used as defined with CategoryItemFlags.DropDown only.
    ///  - Giving the ClickHandler as NULL is the same as only combine with Flags.Dropdown.
    /// 
    /// WantsHandle needs to be combined with all the flags the item may have.
    /// </para>
    /// <para>
    /// C# Programmers: Flags may be combined with each other by simply using the PLUS sign.
    /// VB.NET Programmers: Flags may be combined with each other by simply using the OR keyword.
    /// </para>
    /// </remarks>
    public class CategoryItem
    {
        /// <summary>
        /// Each value is a single bit, so flags combine without clashing. Adding with plus equals a
        /// bitwise OR only while each flag is added once: Button + Button gives 0x2, which reads as
        /// DropDown.
        /// </summary>
        public enum CategoryItemFlags
        {
            None = 0,
            Button = 0x1,
            DropDown = 0x2,
            EditField = 0x8,
            DropDownSplit = 0x4,
            BeginOfGroup = 0x10,
            EndOfGroup = 0x20,
            Disabled = 0x40,            
            WantsHandle = 0x80
        };

        private string key;
        private string text;
        private EventHandler clickHandler;
        private SearchEventHandler textHandler;
        private Image smallImage;
        private Image largeImage;
        private CategoryItemFlags flags;
        private string superTip;
        private string superTipContent;
        private Shortcut shortCut;
        private ItemHandlerKnown itemHandlerKnownBroadcaster;

        /// <summary>
        /// Builds an item with no click handler. ClickHandler, TextHandler and both images stay
        /// null until set.
        /// </summary>
        public CategoryItem( string text, string superTipHeader, string superTipContent, CategoryItemFlags flags, string key)
        {
            this.flags = flags;
            smallImage = null;
            this.key = key;
            this.text = text;
            clickHandler = null;
            textHandler = null;
            superTip = superTipHeader;
            this.superTipContent = superTipContent;
            this.shortCut = Shortcut.None;
            this.itemHandlerKnownBroadcaster = null;
        }

        /// <summary>
        /// Short form with an empty super tip header and content.
        /// </summary>
        public CategoryItem(string text, CategoryItemFlags flags, string key) : this(text, string.Empty, string.Empty, flags, key) { }

        /// <summary>
        /// Every overload that takes images or a shortcut runs this constructor first, then
        /// overwrites the image and shortcut fields.
        /// </summary>
        public CategoryItem( string text, string superTipHeader, string superTipContent, CategoryItemFlags flags, EventHandler clickHandler, string key )
		{
            this.flags = flags;
            smallImage = null;
            this.key = key;
            this.text = text;
            this.clickHandler = clickHandler;
            this.textHandler = null;
            superTip = superTipHeader;
            this.superTipContent = superTipContent;
            this.shortCut = Shortcut.None;
            this.itemHandlerKnownBroadcaster = null;
        }

        public CategoryItem( string text, CategoryItemFlags flags, EventHandler clickHandler, string key ) : this(text, string.Empty, string.Empty, flags, clickHandler, key) { }

        public CategoryItem( string text, string superTipHeader, string superTipContent, CategoryItemFlags flags, Image smallImage, EventHandler clickHandler, string key )
            : this( text, superTipHeader, superTipContent, flags, clickHandler, key )
        {
            this.smallImage = smallImage;
        }

        public CategoryItem( string text, CategoryItemFlags flags, Image smallImage, EventHandler clickHandler, string key ) : this(text, string.Empty, string.Empty, flags, smallImage, clickHandler, key) { }

        public CategoryItem( string text, string superTipHeader, string superTipContent, CategoryItemFlags flags, Image smallImage, Image largeImage, EventHandler clickHandler, string key )
            : this( text, superTipHeader, superTipContent, flags, clickHandler, key )
        {
            this.smallImage = smallImage;
            this.largeImage = largeImage;
        }

        /// <summary>
        /// This is the only overload that sets a shortcut and a broadcaster. All others leave
        /// Shortcut.None and a null broadcaster.
        /// </summary>
        public CategoryItem(string text, string superTipHeader, string superTipContent, CategoryItemFlags flags, Image smallImage, Image largeImage, EventHandler clickHandler, string key, Shortcut shortCut, ItemHandlerKnown itemHandlerKnownBroadcaster)
            : this(text, superTipHeader, superTipContent, flags, clickHandler, key)
        {
            this.smallImage = smallImage;
            this.largeImage = largeImage;
            this.shortCut = shortCut;
            this.itemHandlerKnownBroadcaster = itemHandlerKnownBroadcaster;
        }

        public CategoryItem( string text, CategoryItemFlags flags, Image smallImage, Image largeImage, EventHandler clickHandler, string key ) : this(text, string.Empty, string.Empty, flags, smallImage, largeImage, clickHandler, key) { }


        public string Key
        {
            get { return key; }
        }

        public string Text
        {
            get { return text; }
        }

        public string SuperTip
        {
            get { return superTip; }
        }

        public string SuperTipContent
        {
            get { return superTipContent; }
        }

        public EventHandler ClickHandler
        {
            get { return clickHandler; }
            // Settable only inside this assembly, so outside code supplies the handler through the
            // constructor.
            internal set 
            { 
                clickHandler = value; 
            }
        }

        public SearchEventHandler TextHandler
        {
            get { return textHandler; }
            internal set
            {
                textHandler = value;
            }
        }

        public Image SmallImage
        {
            get { return smallImage; }
        }

        public Image LargeImage
        {
            get { return largeImage; }
        }

        public CategoryItemFlags Flags
        {
            get { return flags; }
            // Unlike the other members, flags stay publicly writable after construction.
            set { flags = value; }
        }

        public Shortcut ShortCut
        {
            get { return shortCut; }
        }

        /// <summary>
        /// Passes the handler to the broadcaster given at construction, and does nothing when none
        /// was given.
        /// </summary>
        public void OnItemHandlerKnown(ItemHandler handler)
        {
            if (itemHandlerKnownBroadcaster != null)
            {
                itemHandlerKnownBroadcaster(this, handler);                
            }
        }
    }



    /// <summary>
    /// Holds the target weakly, so this handler never keeps the control alive. The target's type
    /// must have a public Enabled property of type bool, which is found by name through reflection.
    /// </summary>
    public class ItemHandler
    {
        private WeakReference item;

        public ItemHandler(object item)
        {
            this.item = new WeakReference(item);            
        }

        public bool Enabled
        {
            get
            {
                // Once the target has been collected, the getter reports false and the setter does
                // nothing.
                object element = item.Target;
                if (element != null)
                {
                    return (bool)element.GetType().GetProperty("Enabled").GetValue(element, null);
                }
                return false;
            }
            set
            {
                object element = item.Target;
                if (element != null)
                {
                    element.GetType().GetProperty("Enabled").SetValue(element, value, null);
                }
            }
        }
    }
}
