/*
 * Sends time-plan transaction records from the local database to a remote web service, and runs
 * database upgrade scripts embedded in the assembly. A scheduler calls Run, which reads connection
 * details from a JSON argument map, logs in to the database and calls ExportRecords. The shorter
 * ExportRecords overloads fill in the current time or the stored connection manager. ExportRecords
 * loads the settings and checks that the service answers. It then deletes the remote ranges of
 * records already sent and sends all records in parallel batches, limited by a semaphore. Whenever
 * the export gets past loading the records, it writes the replication counter and export time it
 * reached back to the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SelvoNor.DataLayer.DatabaseUtil.ScriptInformation;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.Utilities.IO.JSON;
using MelriVik.DD.Common;
using MelriVik.DD.Common.Scheduler;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.Cryptography;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using StringEncryption = j.S.A;

namespace SelvoNor.ViewPlugins.MyTimePlan.Api
{
    /// <summary>
    /// The MyTimePlanManager class performs the transmission of data/records that are to be sent to the MyTimePlan Webservice.
    /// </summary>
    public class MyTimePlanManager : IMyTimePlanManager, ISchedulerAction
    {
        /// <summary>
        /// Connection manager passed to the first constructor. The parameterless constructor leaves
        /// it null, and then the export overloads that use it return DbConnectionInvalid.
        /// </summary>
        private readonly IConnectionManager entry;

        /// <summary>
        /// constructor
        /// </summary>
        public MyTimePlanManager(IConnectionManager connection)
        {
            entry = connection;
        }

        /// <summary>
        /// Instantiates an instance of the MyTimePlanManager class.
        /// </summary>
        public MyTimePlanManager()
        {
        }

        /// <summary>
        /// Execute database upgrade scripts found in the assembly resources
        /// </summary>
        public bool UpdateDatabase()
        {
            // Stays true only if every matching script runs without an exception; a failing script
            // does not stop the ones after it.
            bool res = true;
            Assembly assem = Assembly.GetExecutingAssembly();
            string[] assemblyResources = assem.GetManifestResourceNames();
            List<ScriptInfo> updateScripts = new List<ScriptInfo>();
            // Only resources whose name ends with the suffix below count as scripts. Each name is
            // parsed into a ScriptInfo, which gives the resource to run and the script name used
            // in the error message.
            foreach (string resource in assemblyResources)
            {
                if (resource.EndsWith(StringEncryption.ad(2048574710)))
                {
                    ScriptInfo updateScript = new ScriptInfo();
                    updateScript.ParseResourceName(resource);
                    updateScripts.Add(updateScript);
                }
            }
            // Scripts run on the stored connection manager in the order the resource names were
            // returned.
            foreach (ScriptInfo updateScript in updateScripts)
            {
                try
                {
                    entry.RunDatabaseUpdateScriptFromResource(assem, updateScript.ResourceName);
                }
                catch (Exception)
                {
                    res = false;
                    if (PluginEntry.Framework != null) PluginEntry.Framework.LogMessage(LogMessageType.Error, string.Format(Properties.Resources.DatabaseUpdateError, updateScript.ScriptName), null);
                }
            }
            return res;
        }

        /// <summary>
        /// TestConnection
        /// </summary>
        public WebserviceStatus TestConnection(MyTimePlanSetting settings)
        {
            // Null or invalid settings (a blank token or URL, or a URL that is not absolute) give
            // Unavailable without contacting the service.
            if (settings == null || !settings.IsValid())
            {
                return WebserviceStatus.Unavailable;
            }

            using (IMyTimePlanConnector connector = new MyTimePlanConnector(settings.WebserviceUrl, settings.AuthToken, settings.RetryCounter))
            {
                return connector.IsAlive();
            }
        }

        /// <summary>
        /// Automatic export for the current time, using the connection manager passed at
        /// construction.
        /// </summary>
        public ExportStatus ExportRecords()
        {
            return ExportRecords(DateTime.Now, false);
        }

        public ExportStatus ExportRecords(IConnectionManager localEntry)
        {
            return ExportRecords(localEntry, DateTime.Now, false);
        }

        public ExportStatus ExportRecords(DateTime exportDate, bool isManualExport)
        {
            return ExportRecords(entry, exportDate, isManualExport);
        }

        public ExportStatus ExportRecords(IConnectionManager localEntry, DateTime exportDate, bool isManualExport)
        {
            // Failed is the default. Only the batch phase sets Success, and the finally block
            // reads this value to choose which markers to store.
            ExportStatus result = ExportStatus.Failed;
            if (localEntry == null)
            {
                return ExportStatus.DbConnectionInvalid;
            }

            MyTimePlanSetting settings = PluginProviders.MyTimePlanSettingData.Get(localEntry);
            if (settings == null || !settings.IsValid())
            {
                return ExportStatus.SettingsInvalid;
            }

            // The service is probed once before any work is done. Error maps to Failed,
            // Unavailable and Unauthorized map to SettingsInvalid, and any other status lets the
            // export go on; this connector is disposed before the batches start.
            using (IMyTimePlanConnector connector = new MyTimePlanConnector(settings.WebserviceUrl, settings.AuthToken, settings.RetryCounter))
            {
                switch (connector.IsAlive())
                {
                    case WebserviceStatus.Error:
                        return ExportStatus.Failed;

                    case WebserviceStatus.Unavailable:
                    case WebserviceStatus.Unauthorized:
                        return ExportStatus.SettingsInvalid;
                }
            }

            // This return and the ones above come before the try, so for them the finally block
            // does not run and the stored markers stay as they are.
            List<MyTimePlanTransaction> records = PluginProviders.MyTimePlanTransactionData.GetList(localEntry, isManualExport, exportDate);
            if ((records == null) || (records.Count == 0))
            {
                return ExportStatus.NothingToExport;
            }
            // Working copies of the stored markers, raised by successful batches. A missing export
            // time is replaced by a fixed early value so the comparisons below start from a
            // non-null time.
            int lastReplicationCounter = settings.LastReplicationCounter;
            DateTime lastExportTime = settings.LastExportTime ?? new DateTime(1970, 1, 1);

            try
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                // One semaphore sized by settings.Concurrency limits how many delete and export
                // calls run at once, in both phases.
                using (SemaphoreSlim throttler = new SemaphoreSlim(settings.Concurrency))
                {
                    // Records already marked as sent are grouped by unit, and each group gets its
                    // own connector and one delete request. Result blocks until all deletes
                    // finish, and a single false stops the export before anything is sent.
                    // Example: sent records for units A, A and B give two delete requests.
                    bool anyDeleteFailed = Task.WhenAll(from x in records where x.DataAlreadySent group x by x.UnitId into rec select DeleteExported(localEntry, throttler, cts.Token, new MyTimePlanConnector(settings.WebserviceUrl, settings.AuthToken, settings.RetryCounter), rec)).Result.Any(x => !x);
                    if (anyDeleteFailed)
                    {
                        return ExportStatus.Failed;
                    }

                    IList<Task<bool>> exportResults = new List<Task<bool>>();
                    // Splits the list into consecutive batches. Example: 250 records with
                    // BatchSize 100 give ranges starting at 0, 100 and 200, and the last range has
                    // Math.Min(100, 250 - 200) = 50 records. Every record is sent, including those
                    // whose range was deleted above.
                    for (int i = 0; i < records.Count; i += settings.BatchSize)
                    {
                        List<MyTimePlanTransaction> shallowCopy = records.GetRange(i, Math.Min(settings.BatchSize, records.Count - i));
                        // Each batch runs on its own pool task with its own connector. The task
                        // waits for the async export so it can raise the markers once the batch
                        // succeeds.
                        exportResults.Add(Task.Run(() =>
                        {
                            using (IMyTimePlanConnector connector = new MyTimePlanConnector(settings.WebserviceUrl, settings.AuthToken, settings.RetryCounter))
                            {
                                Task<bool> batchResult = Export(localEntry, throttler, cts.Token, connector, shallowCopy);
                                if (batchResult.Result)
                                {
                                    // The last record of a successful batch gives the counter and
                                    // interval end that this batch reached.
                                    MyTimePlanTransaction last = shallowCopy.Last();
                                    // Batches finish in any order, so only larger values are kept.
                                    // These captured variables are shared by several threads, so
                                    // each check and write is made under a lock.
                                    lock (exportResults)
                                    {
                                        if (lastReplicationCounter < last.LastReplicationCounter)
                                        {
                                            lastReplicationCounter = last.LastReplicationCounter;
                                        }
                                        if (lastExportTime < last.IntervalTo)
                                        {
                                            lastExportTime = last.IntervalTo;
                                        }
                                    }
                                }
                                return batchResult;
                            }
                        }));
                    }

                    // Success needs every batch to return true; one false leaves result at Failed.
                    Task.WaitAll(exportResults.ToArray());
                    if (exportResults.All(x => x.Result))
                    {
                        result = ExportStatus.Success;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from either phase, such as an AggregateException surfacing through
                // Result or WaitAll, are logged with the export date and give Failed. The finally
                // block still stores the markers.
                if (PluginEntry.Framework != null) PluginEntry.Framework.LogMessage(LogMessageType.Error, string.Format(StringEncryption.ad(2048574701), exportDate, ex.Message), ex.StackTrace);
                return ExportStatus.Failed;
            }
            finally
            {
                // A new settings object carries only the two markers that Update writes. On
                // success the last record of the whole list sets them. Otherwise the highest
                // values reached by successful batches are kept, which are the stored values if no
                // batch succeeded.
                MyTimePlanSetting markers = new MyTimePlanSetting();
                if (result == ExportStatus.Success)
                {
                    MyTimePlanTransaction last = records.Last();
                    markers.LastReplicationCounter = last.LastReplicationCounter;
                    markers.LastExportTime = last.IntervalTo;
                }
                else
                {
                    markers.LastReplicationCounter = lastReplicationCounter;
                    markers.LastExportTime = lastExportTime;
                }

                PluginProviders.MyTimePlanSettingData.Update(localEntry, markers);
            }
        }

        /// <summary>
        /// Invoked by the IScheduler service.
        /// </summary>
        /// <param name="arguments">arguments</param>
        public string Run(string arguments)
        {
            // Deserialize the arguments
            Dictionary<string, string> argumentDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(arguments);

            // Runs before ExportRecords, which reads settings and records through PluginProviders.
            PluginProviders.RegisterDataProviders();
            // This local hides the field, so the export below uses the connection built here and
            // not the one from a constructor.
            IConnectionManager entry = null;

            AppConfig.WriteDbg(DebugLevel.INFO, StringEncryption.ad(2048574498));

            // An optional key picks the database type, and SqlServer is used when it is absent. An
            // unknown name makes GetConnectionType throw.
            ConnectionType connectionType = argumentDictionary.ContainsKey(StringEncryption.ad(2048574576)) ? GetConnectionType(argumentDictionary[StringEncryption.ad(2048574576)]) : ConnectionType.SqlServer;

            // Collects one message for each missing required key. Five keys are always required,
            // and a second optional key becomes required when its companion key is present.
            StringBuilder failureString = new StringBuilder();
            if (!argumentDictionary.ContainsKey(StringEncryption.ad(2048574565)))
            {
                failureString.Append(StringEncryption.ad(2048574538));
            }

            if (!argumentDictionary.ContainsKey(StringEncryption.ad(2048575402)))
            {
                failureString.Append(StringEncryption.ad(2048575385));
            }

            if (!argumentDictionary.ContainsKey(StringEncryption.ad(2048575487)))
            {
                failureString.Append(StringEncryption.ad(2048575470));
            }

            if (!argumentDictionary.ContainsKey(StringEncryption.ad(2048575432)))
            {
                failureString.Append(StringEncryption.ad(2048575295));
            }

            if (!argumentDictionary.ContainsKey(StringEncryption.ad(2048575261)))
            {
                failureString.Append(StringEncryption.ad(2048575234));
            }

            if (argumentDictionary.ContainsKey(StringEncryption.ad(2048575330)) && !argumentDictionary.ContainsKey(StringEncryption.ad(2048575313)))
            {
                failureString.Append(StringEncryption.ad(2048575160));
            }

            // A login is attempted only when no key is missing. Otherwise entry stays null,
            // ExportRecords returns DbConnectionInvalid, and the collected messages are added to
            // the thrown exception.
            if (failureString.ToString() == string.Empty)
            {
                // When the optional key pair is present, the overload that also passes a separate
                // database user and password is used.
                if (argumentDictionary.ContainsKey(StringEncryption.ad(2048575330)))
                {
                    entry = GetConnection(argumentDictionary[StringEncryption.ad(2048574565)], argumentDictionary[StringEncryption.ad(2048575402)], argumentDictionary[StringEncryption.ad(2048575487)], argumentDictionary[StringEncryption.ad(2048575432)], argumentDictionary[StringEncryption.ad(2048575261)], argumentDictionary[StringEncryption.ad(2048575330)], argumentDictionary[StringEncryption.ad(2048575313)], connectionType);
                }
                else
                {
                    entry = GetConnection(argumentDictionary[StringEncryption.ad(2048574565)], argumentDictionary[StringEncryption.ad(2048575402)], argumentDictionary[StringEncryption.ad(2048575487)], argumentDictionary[StringEncryption.ad(2048575432)], argumentDictionary[StringEncryption.ad(2048575261)], connectionType);
                }
            }

            ExportStatus exportResult = ExportRecords(entry);

            // Invalid settings or an invalid connection end the run with an exception. Every other
            // outcome is only written to the debug log, and Run returns an empty string.
            switch (exportResult)
            {
                case ExportStatus.SettingsInvalid:
                    throw new Exception(StringEncryption.ad(2048575122));

                case ExportStatus.DbConnectionInvalid:
                    throw new Exception(StringEncryption.ad(2048575202) + failureString.ToString());

                case ExportStatus.NothingToExport:
                    AppConfig.WriteDbg(DebugLevel.INFO, StringEncryption.ad(2048575014));
                    break;

                case ExportStatus.Success:
                    AppConfig.WriteDbg(DebugLevel.INFO, Properties.Resources.ExportSucces);
                    break;

                default:
                    AppConfig.WriteDbg(DebugLevel.INFO, Properties.Resources.ExportFailed);
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Waits for a semaphore slot, then asks the service to delete the whole span covered by
        /// one unit's records. Exceptions are logged and turned into false, and the slot is
        /// released in every case. The connector is disposed here, so callers pass a new one each
        /// time.
        /// </summary>
        private async Task<bool> DeleteExported(IConnectionManager localEntry, SemaphoreSlim throttler, CancellationToken cancellationToken, IMyTimePlanConnector connector, IGrouping<RecordIdentifier, MyTimePlanTransaction> record)
        {
            try
            {
                if (throttler != null)
                {
                    await throttler.WaitAsync().ConfigureAwait(false);
                }

                using (connector)
                {
                    // The span runs from the earliest IntervalFrom to the latest IntervalTo.
                    // Example: records covering 08:00–09:00 and 10:00–11:00 give one range of
                    // 08:00–11:00.
                    MyTimePlanRecord data = new MyTimePlanRecord
                    {
                        UnitId = record.Key,
                        IntervalFrom = record.Min(x => x.IntervalFrom),
                        IntervalTo = record.Max(x => x.IntervalTo)
                    };
                    return await connector.DeleteAsync(data, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                if (PluginEntry.Framework != null) PluginEntry.Framework.LogMessage(LogMessageType.Error, ex.Message, ex.StackTrace);
                return false;
            }
            finally
            {
                if (throttler != null)
                {
                    throttler.Release();
                }
            }
        }

        /// <summary>
        /// Same pattern as DeleteExported, for one batch: wait for a slot, send the batch, log any
        /// exception and turn it into false, and always release the slot.
        /// </summary>
        private async Task<bool> Export(IConnectionManager localEntry, SemaphoreSlim throttler, CancellationToken cancellationToken, IMyTimePlanConnector connector, List<MyTimePlanTransaction> transactions)
        {
            try
            {
                if (throttler != null)
                {
                    await throttler.WaitAsync().ConfigureAwait(false);
                }
                using (connector)
                {
                    return await connector.ExportAsync(transactions, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                if (PluginEntry.Framework != null) PluginEntry.Framework.LogMessage(LogMessageType.Error, ex.Message, ex.StackTrace);
                return false;
            }
            finally
            {
                if (throttler != null)
                {
                    throttler.Release();
                }
            }
        }

        private void RecordProgress(IProgress<int> progress, int counter, int totalNoRecords)
        {
            if (progress != null)
            {
                progress.Report(counter * 100 / totalNoRecords);
            }
        }


        /// <summary>
        /// Creates a new connection manager and logs in with the second argument true and empty
        /// values for the separate database user and password. The login result goes to the verbose
        /// debug log, and the manager is returned either way.
        /// </summary>
        private IConnectionManager GetConnection(string serverName, string databaseName, string userName, string password, string dataAreaID, SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType connectionType)
        {
            IConnectionManager entry = SelvoNor.DataLayer.GenericConnector.ConnectionManagerFactory.CreateConnectionManager();
            LoginResult loginResult = entry.Login(serverName, true, string.Empty, SecureStringHelper.FromString(string.Empty), databaseName, userName, SecureStringHelper.FromString(password), connectionType, SelvoNor.DataLayer.GenericConnector.Enums.ConnectionUsageType.Standard, dataAreaID);
            AppConfig.WriteDbg(DebugLevel.VERBOSE, StringEncryption.ad(2048574981) + Enum.GetName(typeof(SelvoNor.DataLayer.GenericConnector.Enums.LoginResult), loginResult));
            return entry;
        }

        /// <summary>
        /// Same as the overload above, but passes false together with the given database user and
        /// password.
        /// </summary>
        private IConnectionManager GetConnection(string serverName, string databaseName, string userName, string password, string dataAreaID, string databaseUser, string dataBasePassword, SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType connectionType)
        {
            IConnectionManager entry = SelvoNor.DataLayer.GenericConnector.ConnectionManagerFactory.CreateConnectionManager();
            LoginResult loginResult = entry.Login(serverName, false, databaseUser, SecureStringHelper.FromString(dataBasePassword), databaseName, userName, SecureStringHelper.FromString(password), connectionType, SelvoNor.DataLayer.GenericConnector.Enums.ConnectionUsageType.Standard, dataAreaID);
            AppConfig.WriteDbg(DebugLevel.VERBOSE, StringEncryption.ad(2048574981) + Enum.GetName(typeof(SelvoNor.DataLayer.GenericConnector.Enums.LoginResult), loginResult));
            return entry;
        }

        /// <summary>
        /// Compares the name exactly and case-sensitively against three known names; any other name
        /// throws.
        /// </summary>
        private SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType GetConnectionType(string connectionTypeName)
        {
            if (connectionTypeName == StringEncryption.ad(2048575071))
            {
                return SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType.DB2;
            }
            if (connectionTypeName == StringEncryption.ad(2048575043))
            {
                return SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType.MsAccess;
            }
            if (connectionTypeName == StringEncryption.ad(2048573884))
            {
                return SelvoNor.DataLayer.GenericConnector.Enums.ConnectionType.SqlServer;
            }
            throw new Exception(StringEncryption.ad(2048573858));
        }
    }
}
