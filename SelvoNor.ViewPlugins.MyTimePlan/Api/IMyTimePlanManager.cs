/*
 * Declares the export workflow the view calls: a database update, a connection test against given
 * settings, and four ExportRecords overloads that optionally take a connection entry, an export
 * date and a manual flag.
 */
using System;

using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan.Api
{
    public interface IMyTimePlanManager
    {
        bool UpdateDatabase();
        WebserviceStatus TestConnection(MyTimePlanSetting settings);
        ExportStatus ExportRecords();
        ExportStatus ExportRecords(IConnectionManager localEntry);
        ExportStatus ExportRecords(DateTime exportDate, bool isManualExport);
        ExportStatus ExportRecords(IConnectionManager localEntry, DateTime exportDate, bool isManualExport);
    }
}
