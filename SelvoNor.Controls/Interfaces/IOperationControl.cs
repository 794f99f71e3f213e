namespace SelvoNor.Controls.Interfaces
{
    /// <summary>
    /// The owner that categories and items draw for. Item panels draw its operation button in
    /// their header.
    /// </summary>
    public interface IOperationControl
    {
        /// <summary>
        /// The button drawn at the right of the item panel header, or null when there is none.
        /// </summary>
        ItemButton OperationButton { get; }
    }
}
