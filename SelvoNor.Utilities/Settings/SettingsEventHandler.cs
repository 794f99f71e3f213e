using System;

namespace SelvoNor.Utilities.Settings
{
    /// <summary>
    /// Handler that a plug-in registers (IApplicationCallbacks.AddSettingsHandler) to be told
    /// when the application settings have been loaded or changed.
    /// </summary>
    public delegate void SettingsEventHandler(object sender, EventArgs args);
}
