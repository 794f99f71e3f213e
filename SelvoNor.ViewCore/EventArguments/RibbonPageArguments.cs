using SelvoNor.ViewCore.Ribbon;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for loading of ribbon pages.
    /// </summary>
    public class RibbonPageArguments : PriorityConstructionArgumentsBase<Page>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RibbonPageArguments()
            : base()
        {
        }

        /// <summary>
        /// Add a new page to the ribbon
        /// </summary>
        /// <param name="item">The page to add</param>
        /// <param name="priority">The priority of the page to add. Pages with a priority in a high ordinal are added first</param>
        public override void Add(Page item, int priority)
        {
            // A page whose Key is already present is dropped without error, so the first page
            // added for a key stays whatever priority a later one has.
            foreach (Page page in this)
            {
                if (page.Key == item.Key)
                {
                    return;
                }
            }

            base.Add(item, priority);
        }
    }
}
