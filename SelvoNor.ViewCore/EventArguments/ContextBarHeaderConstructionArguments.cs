using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for adding the headers (categories) of a view's context bar.
    /// </summary>
    public class ContextBarHeaderConstructionArguments : PriorityConstructionArgumentsBase<ContextBarHeader>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contextName">The name of the context, the type name of the view</param>
        /// <param name="view">The view the context bar belongs to</param>
        /// <param name="id">The ID of the record the view shows</param>
        public ContextBarHeaderConstructionArguments(string contextName, ViewBase view, RecordIdentifier id)
            : base()
        {
            this.contextName = contextName;
            this.view = view;
            this.id = id;
        }

        /// <summary>
        /// The name of the context, the type name of the view
        /// </summary>
        public string ContextName { get { return contextName; } }

        /// <summary>
        /// The view the context bar belongs to
        /// </summary>
        public ViewBase View { get { return view; } }

        /// <summary>
        /// The ID of the record the view shows
        /// </summary>
        public RecordIdentifier ID { get { return id; } }

        private string contextName;
        private ViewBase view;
        private RecordIdentifier id;
    }
}
