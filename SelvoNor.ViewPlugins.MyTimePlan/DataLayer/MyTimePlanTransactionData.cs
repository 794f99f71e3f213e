/*
 * Reads MyTimePlan transaction rows by running the SP_MYTIMEPLANGETTRANSACTIONS stored procedure
 * and turning each returned row into a MyTimePlanTransaction. GetList builds the command and its
 * two parameters. It then hands the command to the shared SQL Server provider, with
 * PopulateMyTimePlanTransaction as the per-row mapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SelvoNor.DataLayer.SqlConnector.DataProviders;
using SelvoNor.DataLayer.SqlConnector;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.DataProviders;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer
{
    public class MyTimePlanTransactionData : SqlServerDataProviderBase, IMyTimePlanTransactionData
    {
        public MyTimePlanTransactionData() { }


        /// <summary>
        /// Copies one reader row into the given entity by column name. The direct casts need every
        /// column to be non-null and of the exact type, so a DBNull value, or a bigint NOOFITEMS
        /// unboxed as int, throws instead of converting.
        /// </summary>
        private static void PopulateMyTimePlanTransaction(IDataReader dr, MyTimePlanTransaction transaction)
        {
            transaction.UnitId = (string)dr["UNITID"];
            transaction.IntervalFrom = (DateTime)dr["INTERVALFROM"];
            transaction.IntervalTo = (DateTime)dr["INTERVALTO"];
            transaction.NoOfItems = (int)dr["NOOFITEMS"];
            transaction.NoOfTransactions = (int)dr["NOOFTRANSACTIONS"];
            transaction.LastReplicationCounter = (int)dr["LASTREPLICATIONCOUNTER"];
            transaction.DataAlreadySent = (bool)dr["DATAALREADYSENT"];
        }

        public List<MyTimePlanTransaction> GetList(IConnectionManager entry, bool isManualExport, DateTime manualExportTime)
        {
            using(SqlCommand cmd = new SqlCommand())
            {
                cmd.CommandText = "SP_MYTIMEPLANGETTRANSACTIONS";
                cmd.CommandType = CommandType.StoredProcedure;

                // The manual-export time is passed even when the flag is false.
                SqlServerParameters.MakeParam(cmd, "@ISMANUALEXPORT", isManualExport, SqlDbType.Bit);
                SqlServerParameters.MakeParam(cmd, "@MANUALEXPORTTIME", manualExportTime, SqlDbType.DateTime);

                // Execute gets the connection entry, the command and the row mapper; the using
                // block disposes the command once the list has been returned.
                return SqlServerDataProvider.Execute<MyTimePlanTransaction>(entry, cmd, CommandType.StoredProcedure, PopulateMyTimePlanTransaction);
            }
        }
    }
}
