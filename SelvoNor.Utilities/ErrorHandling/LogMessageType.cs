namespace SelvoNor.Utilities.ErrorHandling
{
    /// <summary>
    /// Kind of a logged message.
    /// </summary>
    public enum LogMessageType
    {
        Error
    }
}
