using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// A description of an item that may be displayed in a searchpanel context bar
    /// </summary>
    public class SearchBarItemDescription
    {
        /// <summary>
        /// Constructor for a separator
        /// </summary>
        /// <param name="text">The text of the separator</param>
        internal SearchBarItemDescription(string text)
        {
            Text = text;
            PanelProvider = null;
            // -1 marks that no image is shown, and a separator has no panel provider to open.
            ImageIndex = -1;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text that this item should show</param>
        /// <param name="imageIndex">The image shown at the items placement</param>
        /// <param name="panelProvider">A panel provider which is used for opening the panel from the specified context bar</param>
        internal SearchBarItemDescription(string text, int imageIndex, ISearchPanelFactory panelProvider)
        {
            Text = text;
            PanelProvider = panelProvider;
            ImageIndex = imageIndex;
        }

        /// <summary>
        /// The text shown for this item
        /// </summary>
        public readonly string Text;

        /// <summary>
        /// The panel provider used for opening the search pane when this item is clicked on.
        /// </summary>
        public readonly ISearchPanelFactory PanelProvider;

        /// <summary>
        /// The image for this search bar item
        /// </summary>
        public readonly int ImageIndex;

        /// <summary>
        /// Is this item marked as a separator
        /// </summary>
        public bool IsSeparator
        {
            get
            {
                // Only the text is compared, so an ordinary item created with the text "---" also
                // counts as a separator.
                return Text == "---";
            }
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>The text of this item</returns>
        public override string ToString()
        {
            // Returns Text unchanged, so a separator shows as "---".
            return Text;
        }
    }
}
