/*
 * Plain holder for a numeric unit id with area, store and terminal identifiers kept as strings.
 */
using System.Resources;
using SelvoNor.Utilities.IO.JSON;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    public class SelvoNorUnits
    {
        public SelvoNorUnits()
        {
        }

        public int UnitId { get; set; }


        public string AreaId { get; set; }


        public string StoreId { get; set; }


        public string TerminalId { get; set; }


    }


}
