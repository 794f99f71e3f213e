namespace SelvoNor.ViewCore.Constants
{
    /// <summary>
    /// Names of views that plugins ask for through FindImplementor and IPlugin.Message.
    /// </summary>
    public static class ViewNames
    {
        public const string POSAdministrationSettingsView = "POSAdministrationSettingsView";
        public const string MyTimePlanSettingsView = "MyTimePlanSettingsView";
    }
}
