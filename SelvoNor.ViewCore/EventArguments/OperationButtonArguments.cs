using SelvoNor.Controls;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for adding the buttons of one item of the operation control.
    /// </summary>
    public class OperationButtonArguments : PriorityConstructionArgumentsBase<ItemButton>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="categoryKey">The key of the category the item belongs to</param>
        /// <param name="itemKey">The key of the item that is to load the buttons</param>
        public OperationButtonArguments(string categoryKey, string itemKey)
            : base()
        {
            this.categoryKey = categoryKey;
            this.itemKey = itemKey;
        }

        /// <summary>
        /// The key of the category the item belongs to
        /// </summary>
        public string CategoryKey { get { return categoryKey; } }

        /// <summary>
        /// The key of the item that is to load the buttons
        /// </summary>
        public string ItemKey { get { return itemKey; } }

        private string categoryKey;
        private string itemKey;
    }
}
