namespace SelvoNor.Controls
{
    /// <summary>
    /// A form that Splasher can show as a splash screen on its own thread.
    /// </summary>
    public interface ISplashForm
    {
        /// <summary>
        /// Called by Splasher.Close just before the splash form is closed.
        /// </summary>
        void Report();

        /// <summary>
        /// Status text shown on the splash screen.
        /// </summary>
        string Status { get; set; }

        /// <summary>
        /// Sets the milestone reached while starting.
        /// </summary>
        string Milestone { set; }
    }
}
