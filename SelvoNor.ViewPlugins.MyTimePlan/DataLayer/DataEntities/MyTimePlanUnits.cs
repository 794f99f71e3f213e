/*
 * Maps a unit from service JSON; each property binds to the key in its attribute, so Description
 * reads that key exactly as written.
 */
using System.Resources;
using SelvoNor.Utilities.IO.JSON;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    public class MyTimePlanUnits
    {
        public MyTimePlanUnits()
        {
        }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("desciption")]
        public string Description { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }


}
