namespace SelvoNor.Controls
{
    /// <summary>
    /// Handles an event about a category of the operation control.
    /// </summary>
    public delegate void CategoryEventHandler(object sender, CategoryEventArgs args);

    /// <summary>
    /// Handles an event about an item of the operation control.
    /// </summary>
    public delegate void ItemEventHandler(object sender, ItemEventArgs args);

    /// <summary>
    /// Handles a search with the text typed for it.
    /// </summary>
    public delegate void SearchEventHandler(object sender, SearchEventArgs args);
}
