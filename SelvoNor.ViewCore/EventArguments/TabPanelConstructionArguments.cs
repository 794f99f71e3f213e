using SelvoNor.Utilities.DataTypes;
using Tab = SelvoNor.ViewCore.Controls.TabControl.Tab;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments used for constructing of tab panels
    /// </summary>
    public class TabPanelConstructionArguments : PriorityConstructionArgumentsBase<Tab>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contextName">The context name if known (usually the entry field text of a data entry panel)</param>
        /// <param name="context">The context ID to show, only applicable when IsMultiEdit is false</param>
        /// <param name="internalContext">A custom context that is not tied to a database record</param>
        /// <param name="isMultiEdit">Is this a multi edit page</param>
        public TabPanelConstructionArguments(string contextName, RecordIdentifier context, object internalContext, bool isMultiEdit)
            : base()
        {
            this.contextName = contextName;
            this.context = context;
            this.internalContext = internalContext;
            this.isMultiEdit = isMultiEdit;
        }

        /// <summary>
        /// The context name if known (usually the entry field text of a data entry panel)
        /// </summary>
        public string ContextName { get { return contextName; } }

        /// <summary>
        /// The context ID to show, only applicable when IsMultiEdit is false
        /// </summary>
        public RecordIdentifier Context { get { return context; } }

        /// <summary>
        /// A custom context that is not tied to a database record
        /// </summary>
        public object InternalContext { get { return internalContext; } }

        /// <summary>
        /// Is this a multi edit page
        /// </summary>
        public bool IsMultiEdit { get { return isMultiEdit; } }

        private string contextName;
        private RecordIdentifier context;
        private object internalContext;
        private bool isMultiEdit;
    }
}
