namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// A control that takes the clipboard commands of the Edit menu.
    /// </summary>
    public interface IEditable
    {
        void Cut();
        void Copy();
        void Paste();
        void Clear();
        void SelectAll();
    }
}
