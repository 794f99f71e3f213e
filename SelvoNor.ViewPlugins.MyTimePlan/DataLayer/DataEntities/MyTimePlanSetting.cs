/*
 * Holds the service connection options and the export markers read from the settings table.
 * IsValid requires a non-blank token and a non-blank, well-formed absolute URL. LastExportTime is
 * null when the stored column is empty.
 */
using System;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    [Serializable]
    public class MyTimePlanSetting
    {
        public MyTimePlanSetting()
        {
        }

        public string AuthToken { get; set; }

        public string WebserviceUrl { get; set; }

        public int BatchSize { get; set; }

        public int Concurrency { get; set; }

        public int RetryCounter { get; set; }

        public DateTime? LastExportTime { get; set; }

        public int LastReplicationCounter { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(AuthToken) &&
                   !string.IsNullOrWhiteSpace(WebserviceUrl) &&
                   Uri.IsWellFormedUriString(WebserviceUrl, UriKind.Absolute);
        }
    }
}
