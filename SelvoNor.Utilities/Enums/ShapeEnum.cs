namespace SelvoNor.Utilities.Enums
{
    /// <summary>
    /// Outline of a styled element.
    /// </summary>
    public enum ShapeEnum
    {
        Rectangle,
        RoundedRectangle
    }
}
