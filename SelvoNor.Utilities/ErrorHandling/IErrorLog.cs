namespace SelvoNor.Utilities.ErrorHandling
{
    /// <summary>
    /// Somewhere to write error messages to.
    /// </summary>
    public interface IErrorLog
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="type">The kind of message</param>
        /// <param name="message">The message</param>
        /// <param name="detail">Extra detail: null, a text such as a stack trace, or an exception</param>
        void LogMessage(LogMessageType type, string message, object detail);
    }
}
