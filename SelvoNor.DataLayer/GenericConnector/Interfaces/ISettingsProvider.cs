using System;
using SelvoNor.DataLayer.GenericConnector.DataEntities;
using SelvoNor.DataLayer.GenericConnector.Enums;

namespace SelvoNor.DataLayer.GenericConnector.Interfaces
{
    /// <summary>
    /// Reads and writes the stored settings of the user who is logged in.
    /// </summary>
    public interface ISettingsProvider
    {
        /// <summary>
        /// Gets the setting; its <see cref="Setting.Value"/> is <paramref name="defaultValue"/> when none is stored.
        /// </summary>
        Setting GetSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue);

        /// <summary>
        /// Gets the setting; its <see cref="Setting.LongUserSetting"/> is <paramref name="defaultValue"/> when none is stored.
        /// </summary>
        Setting GetLongSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue);

        /// <summary>
        /// Stores the setting's value and long value.
        /// </summary>
        void SaveSetting(IConnectionManager entry, Guid settingID, SettingsLevel level, Setting setting);
    }
}
