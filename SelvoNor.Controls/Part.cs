namespace SelvoNor.Controls
{
    /// <summary>
    /// What a point hits in a category.
    /// </summary>
    public enum Part
    {
        None,
        CategoryHeader,
        Item,
        CategoryBody
    }
}
