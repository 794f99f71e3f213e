/*
 * Adds counts, the replication counter reached and an already-sent flag to a record; flagged
 * records' unit ranges are deleted before sending.
 */
using System;
using System.Resources;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.IO.JSON;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    [Serializable]
    public class MyTimePlanTransaction : MyTimePlanRecord
    {
        public MyTimePlanTransaction()
        {
        }

        public int NoOfItems { get; set; }

        public int NoOfTransactions { get; set; }

        public int LastReplicationCounter { get; set; }

        public bool DataAlreadySent { get; set; }
    }


}
