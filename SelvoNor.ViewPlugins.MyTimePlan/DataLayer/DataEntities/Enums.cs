/*
 * Result codes for an export run and for a web service check, where zero, the enum default, means
 * Failed or Unavailable.
 */
namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities
{
    public enum ExportStatus
    {
        Failed = 0,
        SettingsInvalid = 1,
        DbConnectionInvalid = 2,
        NothingToExport = 3,
        Success = 4
    }

    public enum WebserviceStatus
    {
        Unavailable=0,
        Unauthorized=1,
        Error=2,
        Success=3
    }
}
