namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The required methods that must be supported by a tab extension to be able to handle slow ViewMessages.
    /// </summary>
    public interface IMessageTabExtension
    {
        /// <summary>
        /// Both the return value and the handled flag come back to the caller; handled is passed by
        /// ref so the tab extension can set it.
        /// </summary>
        object OnViewPageMessage(object sender, string message, object param, ref bool handled);
    }
}
