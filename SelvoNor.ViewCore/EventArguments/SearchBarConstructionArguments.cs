using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Constructor used for constructing of search bar contents
    /// </summary>
    public class SearchBarConstructionArguments : PriorityConstructionArgumentsBase<SearchBarItemDescription>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchBarConstructionArguments()
            : base()
        {
        }

        /// <summary>
        /// Add a separator to the searchbar
        /// </summary>
        /// <param name="priority">The priority of the separator with zero being the most important</param>
        public void AddSeparator(int priority)
        {
            // A separator is an item whose text is "---"; SearchBarItemDescription.IsSeparator
            // tests that same text, so the two must stay in step.
            base.Add(new SearchBarItemDescription("---"), priority);
        }

        /// <summary>
        /// Add an new item to the searchbar
        /// </summary>
        /// <param name="text">The text which the item should display in the search bar</param>
        /// <param name="imageIndex">The image to display for this item</param>
        /// <param name="panelProvider">The search panel factory whose panels can be displayed from this bar. Can not be null.</param>
        /// <param name="priority">The priority of this item with zero being the most important</param>
        public void AddItem(string text, int imageIndex, ISearchPanelFactory panelProvider, int priority)
        {
            // Nothing here checks the panel provider; keeping it non-null is up to the caller.
            base.Add(new SearchBarItemDescription(text, imageIndex, panelProvider), priority);
        }
    }
}
