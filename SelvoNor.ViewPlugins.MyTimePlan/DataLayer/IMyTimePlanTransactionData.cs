/*
 * Declares the transaction provider, whose GetList reads transactions through a connection entry
 * using a manual-export flag and a time.
 */
using System;
using System.Collections.Generic;

using SelvoNor.DataLayer.DataProviders;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer
{
    public interface IMyTimePlanTransactionData : IDataProviderBase<MyTimePlanTransaction>
    {
        List<MyTimePlanTransaction> GetList(IConnectionManager entry, bool isManualExport, DateTime manualExportTime);
    }
}
