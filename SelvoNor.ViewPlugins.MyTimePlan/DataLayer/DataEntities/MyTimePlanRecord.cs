/*
 * Names a unit and a time span. The manager builds one per unit to describe the range to delete on
 * the service.
 */
using System;
using System.Resources;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.IO.JSON;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    [Serializable]
    public class MyTimePlanRecord
    {
        public MyTimePlanRecord()
        {
        }

        public RecordIdentifier UnitId { get; set; }

        public DateTime IntervalFrom { get; set; }

        public DateTime IntervalTo { get; set; }
    }
}
