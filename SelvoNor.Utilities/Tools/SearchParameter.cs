namespace SelvoNor.Utilities.Tools
{
    /// <summary>
    /// One condition of a structured search, handed from the search bar to a search panel
    /// (IApplicationCallbacks.Search, SearchPanelBase.Search). The callers so far only pass arrays
    /// of it along without reading them, so it has no members yet.
    /// </summary>
    public class SearchParameter
    {
    }
}
