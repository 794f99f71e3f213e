using SelvoNor.ViewCore.Ribbon;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments for loading ribbon page categories.
    /// </summary>
    public class RibbonPageCategoryArguments : PriorityConstructionArgumentsBase<PageCategory>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pageKey">The key of the page that is to load the categories</param>
        public RibbonPageCategoryArguments(string pageKey)
            : base()
        {
            // PageKey tells handlers which page is asking, so each adds only the categories that
            // belong to that page.
            this.pageKey = pageKey;
        }

        /// <summary>
        /// The key of the page that is to load the categories
        /// </summary>
        public string PageKey { get { return pageKey; } }

        /// <summary>
        /// Add a new category to the ribbon page
        /// </summary>
        /// <param name="item">The category to add</param>
        /// <param name="priority">The priority of the category to add. Categories with a priority in a high ordinal are added first</param>
        public override void Add(PageCategory item, int priority)
        {
            // Duplicate keys are ignored silently: the first category added under a key stays,
            // even if a later add gives a higher priority. The scan is linear in the number
            // already added.
            foreach (PageCategory pageCategory in this)
            {
                if (pageCategory.Key == item.Key)
                {
                    return;
                }
            }
            base.Add(item, priority);
        }

        private string pageKey;
    }
}
