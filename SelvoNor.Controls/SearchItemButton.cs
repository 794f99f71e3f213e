namespace SelvoNor.Controls
{
    /// <summary>
    /// Button of an item that comes with the search box. The item keeps it apart from its other
    /// buttons; the operation control passes the typed text to it when a search is started.
    /// </summary>
    public class SearchItemButton : ItemButton
    {
        private SearchEventHandler searchHandler;

        public SearchItemButton(string primaryText, string secondaryText, SearchEventHandler searchHandler)
            : base(primaryText, secondaryText, null)
        {
            this.searchHandler = searchHandler;
        }

        internal void OnSearch(SearchEventArgs args)
        {
            if (searchHandler != null)
            {
                searchHandler(this, args);
            }
        }
    }
}
