/*
 * Stores per-user settings keyed by setting ID, the logged-in user name and the data area, reading
 * and writing through the SqlServerConnection of the manager passed in. Every command starts with
 * the create-if-missing batch, so the first read or save on a new database creates USERSETTINGS.
 * GetSetting and GetLongSetting share Read and differ only in which field receives the default.
 * SaveSetting writes both fields with an update and falls back to an insert. The setting type and
 * level arguments do not change the queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.DataEntities;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;

namespace SelvoNor.DataLayer.SqlConnector
{
    /// <summary>
    /// Keeps the settings of each user and data area in the table USERSETTINGS, which it creates when
    /// the database does not have it yet.
    /// </summary>
    internal class SqlServerSettings : ISettingsProvider
    {
        /// <summary>
        /// Prefixed to every command, and the OBJECT_ID test makes it do nothing once the table
        /// exists. The primary key on the three key columns keeps at most one row per setting, user
        /// and data area.
        /// </summary>
        private const string CreateTable =
            "IF OBJECT_ID(N'dbo.USERSETTINGS', N'U') IS NULL " +
            "CREATE TABLE dbo.USERSETTINGS (" +
            "SETTINGID UNIQUEIDENTIFIER NOT NULL, " +
            "USERNAME NVARCHAR(128) NOT NULL, " +
            "DATAAREAID NVARCHAR(10) NOT NULL, " +
            "VALUE NVARCHAR(MAX) NOT NULL, " +
            "LONGVALUE NVARCHAR(MAX) NOT NULL, " +
            "CONSTRAINT PK_USERSETTINGS PRIMARY KEY (SETTINGID, USERNAME, DATAAREAID));\n";

        public Setting GetSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue)
        {
            Setting setting = Read(entry, settingID);
            if (!setting.UserSettingExists)
            {
                // Only Value takes the default; LongUserSetting stays empty and UserSettingExists
                // stays false, so callers can tell a default from a stored value.
                setting.Value = defaultValue;
            }
            return setting;
        }

        public Setting GetLongSetting(IConnectionManager entry, Guid settingID, SettingType type, string defaultValue)
        {
            Setting setting = Read(entry, settingID);
            if (!setting.UserSettingExists)
            {
                setting.LongUserSetting = defaultValue;
            }
            return setting;
        }

        public void SaveSetting(IConnectionManager entry, Guid settingID, SettingsLevel level, Setting setting)
        {
            SqlServerConnection connection = SqlServerConnection.Of(entry);
            using (SqlCommand command = new SqlCommand())
            {
                // Updates first and inserts only when @@ROWCOUNT shows no row matched. The first
                // save of a setting inserts, and each later save updates that same row.
                command.CommandText = CreateTable +
                    "UPDATE dbo.USERSETTINGS SET VALUE = @VALUE, LONGVALUE = @LONGVALUE " +
                    "WHERE SETTINGID = @SETTINGID AND USERNAME = @USERNAME AND DATAAREAID = @DATAAREAID;\n" +
                    "IF @@ROWCOUNT = 0 " +
                    "INSERT INTO dbo.USERSETTINGS (SETTINGID, USERNAME, DATAAREAID, VALUE, LONGVALUE) " +
                    "VALUES (@SETTINGID, @USERNAME, @DATAAREAID, @VALUE, @LONGVALUE);";
                AddKey(command, connection, settingID);
                // Null values become empty strings because both columns are NOT NULL.
                SqlServerParameters.MakeParam(command, "@VALUE", setting.Value ?? string.Empty, SqlDbType.NVarChar);
                SqlServerParameters.MakeParam(command, "@LONGVALUE", setting.LongUserSetting ?? string.Empty, SqlDbType.NVarChar);
                connection.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Reads the user's stored setting; without one, an empty setting whose UserSettingExists is false.
        /// </summary>
        private static Setting Read(IConnectionManager entry, Guid settingID)
        {
            SqlServerConnection connection = SqlServerConnection.Of(entry);
            using (SqlCommand command = new SqlCommand())
            {
                command.CommandText = CreateTable +
                    "SELECT VALUE, LONGVALUE FROM dbo.USERSETTINGS " +
                    "WHERE SETTINGID = @SETTINGID AND USERNAME = @USERNAME AND DATAAREAID = @DATAAREAID;";
                AddKey(command, connection, settingID);
                List<Setting> settings = connection.Execute<Setting>(command, Populate);
                // The primary key allows at most one row, so the first row is the only one. With
                // no row, a new Setting has empty values and UserSettingExists false.
                return settings.Count > 0 ? settings[0] : new Setting();
            }
        }

        private static void Populate(IDataReader reader, Setting setting)
        {
            // These casts hold because the columns are NOT NULL NVARCHAR, so a row never gives
            // DBNull here.
            setting.Value = (string)reader["VALUE"];
            setting.LongUserSetting = (string)reader["LONGVALUE"];
            setting.UserSettingExists = true;
        }

        private static void AddKey(SqlCommand command, SqlServerConnection connection, Guid settingID)
        {
            SqlServerParameters.MakeParam(command, "@SETTINGID", settingID, SqlDbType.UniqueIdentifier);
            // A null user name or data area is sent as an empty string, so it matches rows that
            // were saved the same way.
            SqlServerParameters.MakeParam(command, "@USERNAME", connection.UserName ?? string.Empty, SqlDbType.NVarChar);
            SqlServerParameters.MakeParam(command, "@DATAAREAID", connection.DataAreaID ?? string.Empty, SqlDbType.NVarChar);
        }
    }
}
