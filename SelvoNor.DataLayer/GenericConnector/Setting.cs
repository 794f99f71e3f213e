namespace SelvoNor.DataLayer.GenericConnector
{
    /// <summary>
    /// A stored setting, read and written through <see cref="Interfaces.IConnectionManager.Settings"/>.
    /// </summary>
    public class Setting
    {
        public Setting()
        {
            Value = string.Empty;
            LongUserSetting = string.Empty;
        }

        /// <summary>
        /// Gets or sets the value of the setting.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the long value of the setting (e.g. a layout description).
        /// </summary>
        public string LongUserSetting { get; set; }

        /// <summary>
        /// Gets or sets whether the user has a stored value of this setting.
        /// </summary>
        public bool UserSettingExists { get; set; }
    }
}
