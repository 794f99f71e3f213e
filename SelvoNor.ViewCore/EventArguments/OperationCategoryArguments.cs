using SelvoNor.Controls;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for adding the categories of the operation control.
    /// </summary>
    public class OperationCategoryArguments : PriorityConstructionArgumentsBase<Category>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OperationCategoryArguments()
            : base()
        {
        }
    }
}
