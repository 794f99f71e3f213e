using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for adding the items of one header of a view's context bar.
    /// </summary>
    public class ContextBarItemConstructionArguments : PriorityConstructionArgumentsBase<ContextBarItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">The view the context bar belongs to</param>
        /// <param name="categoryKey">The key of the header that is to load the items</param>
        /// <param name="id">The ID of the record the view shows</param>
        /// <param name="contextDescription">The description of what the view shows</param>
        public ContextBarItemConstructionArguments(ViewBase view, string categoryKey, RecordIdentifier id, string contextDescription)
            : base()
        {
            this.view = view;
            this.categoryKey = categoryKey;
            this.id = id;
            this.contextDescription = contextDescription;
        }

        /// <summary>
        /// The view the context bar belongs to
        /// </summary>
        public ViewBase View { get { return view; } }

        /// <summary>
        /// The key of the header that is to load the items
        /// </summary>
        public string CategoryKey { get { return categoryKey; } }

        /// <summary>
        /// The ID of the record the view shows
        /// </summary>
        public RecordIdentifier ID { get { return id; } }

        /// <summary>
        /// The description of what the view shows
        /// </summary>
        public string ContextDescription { get { return contextDescription; } }

        private ViewBase view;
        private string categoryKey;
        private RecordIdentifier id;
        private string contextDescription;
    }
}
