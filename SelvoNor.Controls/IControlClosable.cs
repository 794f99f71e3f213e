namespace SelvoNor.Controls
{
    /// <summary>
    /// A panel shown in a drop-down that is told when the drop-down closes.
    /// </summary>
    public interface IControlClosable
    {
        void OnClose();
    }
}
