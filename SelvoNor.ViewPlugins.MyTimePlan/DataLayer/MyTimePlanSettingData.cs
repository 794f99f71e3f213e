/*
 * Reads and writes settings through the SQL Server data layer. Get maps the first row of a text
 * query into a MyTimePlanSetting, or returns null when no row comes back. Save writes the token
 * and URL, and Update writes only the export markers. Reading and writing use the same string keys
 * for each column, so a changed key must be changed in every place it appears.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.DataLayer.SqlConnector;
using SelvoNor.DataLayer.SqlConnector.DataProviders;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using StringEncryption = j.S.A;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer
{
    public class MyTimePlanSettingData : SqlServerDataProviderBase, IMyTimePlanSettingData
    {
        public MyTimePlanSettingData()
            : base()
        {
        }

        /// <summary>
        /// Every column except the export time is cast directly, so a database null in any of them
        /// throws InvalidCastException. The export time is checked by ordinal and becomes null when
        /// the column is empty.
        /// </summary>
        private static void PopulateMyTimePlanSetting(IDataReader dr, MyTimePlanSetting setting)
        {
            setting.AuthToken = (string)dr[StringEncryption.ad(2048573894)];
            setting.WebserviceUrl = (string)dr[StringEncryption.ad(2048573750)];
            setting.BatchSize = (int)dr[StringEncryption.ad(2048573722)];
            setting.Concurrency = (int)dr[StringEncryption.ad(2048573706)];
            setting.RetryCounter = (int)dr[StringEncryption.ad(2048573816)];
            setting.LastReplicationCounter = (int)dr[StringEncryption.ad(2048573807)];
            int index = dr.GetOrdinal(StringEncryption.ad(2048573768));
            setting.LastExportTime = !dr.IsDBNull(index) ? (DateTime?)dr.GetDateTime(index) : null;
        }

        public MyTimePlanSetting Get(IConnectionManager entry)
        {
            using (SqlCommand selectCommand = new SqlCommand())
            {
                selectCommand.CommandText = StringEncryption.ad(2048573629);
                List<MyTimePlanSetting> myTimePlanSettingList = SqlServerDataProvider.Execute<MyTimePlanSetting>(entry, selectCommand, CommandType.Text, PopulateMyTimePlanSetting);
                // Only the first row is used. With no rows the caller gets null, which
                // ExportRecords reports as SettingsInvalid.
                return (myTimePlanSettingList.Count > 0) ? myTimePlanSettingList[0] : null;
            }
        }

        public void Save(IConnectionManager entry, MyTimePlanSetting setting)
        {
            SqlServerStatement sqlStatement = new SqlServerStatement(StringEncryption.ad(2048573507), StatementType.Update);
            sqlStatement.AddField(StringEncryption.ad(2048573894), setting.AuthToken);
            sqlStatement.AddField(StringEncryption.ad(2048573750), setting.WebserviceUrl);
            entry.Connection.ExecuteStatement(sqlStatement);
        }

        /// <summary>
        /// A null LastExportTime leaves the stored time unchanged, while the replication counter is
        /// always written. ExportRecords always passes a non-null time.
        /// </summary>
        public void Update(IConnectionManager entry, MyTimePlanSetting setting)
        {
            SqlServerStatement sqlStatement = new SqlServerStatement(StringEncryption.ad(2048573507), StatementType.Update);
            if (setting.LastExportTime != null)
            {
                sqlStatement.AddField(StringEncryption.ad(2048573768), setting.LastExportTime, SqlDbType.DateTime);
            }
            sqlStatement.AddField(StringEncryption.ad(2048573807), setting.LastReplicationCounter, SqlDbType.Int);
            entry.Connection.ExecuteStatement(sqlStatement);
        }
    }
}
