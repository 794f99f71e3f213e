/*
 * Carries the item to display and its category key to DisplayItem handlers; both are set once, in
 * the constructor.
 */
using System;

namespace SelvoNor.Controls
{
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(Item item, string categoryKey)
        {
            Item = item;
            CategoryKey = categoryKey;
        }

        public Item Item { get; private set; }
        public string CategoryKey { get; private set; }
    }
}
