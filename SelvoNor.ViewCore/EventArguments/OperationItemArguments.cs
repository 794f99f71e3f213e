using SelvoNor.Controls;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for adding the items of one category of the operation control.
    /// </summary>
    public class OperationItemArguments : PriorityConstructionArgumentsBase<Item>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="categoryKey">The key of the category that is to load the items</param>
        public OperationItemArguments(string categoryKey)
            : base()
        {
            this.categoryKey = categoryKey;
        }

        /// <summary>
        /// The key of the category that is to load the items
        /// </summary>
        public string CategoryKey { get { return categoryKey; } }

        private string categoryKey;
    }
}
