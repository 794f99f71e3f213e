using System;
using System.Collections.Generic;
using System.Drawing;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.Settings;

namespace SelvoNor.Services.Interfaces.SupportClasses
{
    /// <summary>
    /// The settings the program keeps between sessions.
    /// </summary>
    public interface IApplicationSettings
    {
        bool RibbonMinimized { get; set; }

        bool MainMaximized { get; set; }

        Point MainLocation { get; set; }

        Point MainSize { get; set; }

        Guid DefaultServer { get; set; }

        string LastLoginName { get; set; }

        string UILanguage { get; set; }

        Dictionary<Guid, SQLServerLoginEntry> SQLServers { get; set; }

        SQLServerLoginEntry CurrentLoginEntry { get; set; }

        bool UseLocalHelp { get; set; }

        RecordIdentifier HardwareProfileID { get; set; }

        int PageSize { get; set; }

        bool TokenLogin { get; set; }

        /// <summary>
        /// Loads the settings from the settings stream.
        /// </summary>
        void Load(SettingsBase stream);

        /// <summary>
        /// Saves the settings to the settings stream.
        /// </summary>
        void Save(SettingsBase stream);
    }
}
