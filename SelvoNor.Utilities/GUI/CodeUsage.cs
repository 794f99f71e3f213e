namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// Who a public member is meant for.
    /// </summary>
    public enum CodeUsage
    {
        /// <summary>
        /// For advanced use, such as plug-ins that build on the framework's controls.
        /// </summary>
        Advanced
    }
}
