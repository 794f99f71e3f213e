/*
 * Declares a disposable connection to the MyTimePlan web service that reports its status, sends a
 * list of transactions and deletes one record, both sends cancellable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan.Api
{
    public interface IMyTimePlanConnector : IDisposable
    {
        WebserviceStatus IsAlive();
        Task<bool> ExportAsync(List<MyTimePlanTransaction> transactions, CancellationToken cancellationToken);
        Task<bool> DeleteAsync(MyTimePlanRecord record, CancellationToken cancellationToken);
    }
}
