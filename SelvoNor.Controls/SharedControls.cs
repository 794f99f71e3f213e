namespace SelvoNor.Controls
{
    /// <summary>
    /// Class that contains code that needs to be used by many controls
    /// </summary>
    public class SharedControls
    {
        /// <summary>
        /// Handler for displaying an unexpected error message
        /// </summary>
        /// <param name="e">The exception that was raised</param>
        public static void ShowUnexpectedError(System.Exception e)
        {
            // With no log configured, logging is skipped but the user still sees the message.
            if (ErrorLog != null)
            {
                // The inner exception is appended in its full string form on a new line, and only
                // when one exists.
                ErrorLog.LogMessage(Utilities.ErrorHandling.LogMessageType.Error, e.Message + (e.InnerException != null ? "\n" + e.InnerException : string.Empty), null);
            }

            System.Windows.Forms.MessageBox.Show(SelvoNor.Controls.Properties.Resources.UnexpectedErrorOccurred);
        }

        /// <summary>
        /// Static, so one log serves every control.
        /// </summary>
        public static Utilities.ErrorHandling.IErrorLog ErrorLog;
    }
}
