/*
 * Runs the plug-in's export code against an HTTP service hosted in-process on a free loopback
 * port. The constructor starts the host with a thread-safe log, clears the static state of the two
 * fake providers and registers them in the shared DataProviderFactory singleton; Dispose stops the
 * host and registers the plug-in's own providers again. Tests build records with Tx and settings
 * with Settings, then call MyTimePlanConnector or MyTimePlanManager. They compare the events the
 * host stored, rendered by Held, or the markers the fake settings provider was given. The fakes
 * keep state in static fields, which works because xUnit runs the tests of one class one after
 * another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MyTimePlanService;
using SelvoNor.DataLayer.DataProviders;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.Utilities;
using SelvoNor.ViewPlugins.MyTimePlan;
using SelvoNor.ViewPlugins.MyTimePlan.Api;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using Xunit;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The plug-in's export against the MyTimePlan service stand-in on 127.0.0.1, with the data
    /// providers replaced by the fakes below (the real settings provider's SQL is hidden).
    /// </summary>
    public class MyTimePlanExportTests : IDisposable
    {
        const string Token = "secret";
        static readonly DateTime T0 = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// T0 in milliseconds since the Unix epoch; Held subtracts it and divides by 3 600 000 to
        /// turn an event timestamp back into an hour offset.
        /// </summary>
        const double T0Ms = 1704067200000;

        readonly MyTimePlanServiceHost host;
        /// <summary>
        /// Receives the host's log lines; the batch test reads the "stored N events" lines from it.
        /// </summary>
        readonly StringWriter log = new StringWriter();
        /// <summary>
        /// Never logged in and never used by the fakes; it only has to be non-null, since a null
        /// connection gives DbConnectionInvalid.
        /// </summary>
        readonly IConnectionManager entry = ConnectionManagerFactory.CreateConnectionManager();

        public MyTimePlanExportTests()
        {
            // The log is wrapped with TextWriter.Synchronized because the host can write from more
            // than one request at a time, with uploads running concurrently.
            host = new MyTimePlanServiceHost(FreePort(), Token) { Log = TextWriter.Synchronized(log) };
            host.Start();
            // The fakes are static, so each test first clears whatever the previous test left in
            // them.
            FakeSettings.Stored = null;
            FakeSettings.Updates.Clear();
            FakeTransactions.Records = new List<MyTimePlanTransaction>();
            // The manager reaches the fakes through these registrations in the shared factory.
            Singleton<DataProviderFactory>.Instance.Register<IMyTimePlanSettingData, FakeSettings, MyTimePlanSetting>();
            Singleton<DataProviderFactory>.Instance.Register<IMyTimePlanTransactionData, FakeTransactions, MyTimePlanTransaction>();
        }

        public void Dispose()
        {
            host.Dispose();
            // Puts the plug-in's own providers back in the singleton, so tests that run later do
            // not get the fakes.
            PluginProviders.RegisterDataProviders();
        }

        class FakeSettings : IMyTimePlanSettingData
        {
            /// <summary>
            /// What Get returns; null is how the "no settings" case models missing settings.
            /// </summary>
            internal static MyTimePlanSetting Stored;
            /// <summary>
            /// Each setting passed to Update, in call order, added under a lock; tests read it only
            /// after ExportRecords returns.
            /// </summary>
            internal static readonly List<MyTimePlanSetting> Updates = new List<MyTimePlanSetting>();
            public MyTimePlanSetting Get(IConnectionManager entry) { return Stored; }
            public void Save(IConnectionManager entry, MyTimePlanSetting setting) { Stored = setting; }
            public void Update(IConnectionManager entry, MyTimePlanSetting setting) { lock (Updates) Updates.Add(setting); }
        }

        class FakeTransactions : IMyTimePlanTransactionData
        {
            internal static List<MyTimePlanTransaction> Records;
            /// <summary>
            /// Ignores both flags and returns the same list, so every call sees all records.
            /// </summary>
            public List<MyTimePlanTransaction> GetList(IConnectionManager entry, bool isManualExport, DateTime manualExportTime) { return Records; }
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose an unused port; its number is read before the
        /// listener stops, and it is left closed, which is how the "nothing listens" case gets an
        /// address with no server.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Builds a one-hour interval starting hour hours after T0, with NoOfItems twice the count
        /// so items and transactions can be told apart. Example: Tx("7", 2, 9) covers T0+2h to
        /// T0+3h with 9 transactions and 18 items; counter and sent fill LastReplicationCounter and
        /// DataAlreadySent.
        /// </summary>
        static MyTimePlanTransaction Tx(string unit, int hour, int count, int counter = 0, bool sent = false)
        {
            return new MyTimePlanTransaction { UnitId = unit, IntervalFrom = T0.AddHours(hour), IntervalTo = T0.AddHours(hour + 1), NoOfItems = count * 2, NoOfTransactions = count, LastReplicationCounter = counter, DataAlreadySent = sent };
        }

        /// <summary>
        /// The stored markers start at counter 3 and five hours before T0, so written-back markers
        /// can be told from new ones.
        /// </summary>
        MyTimePlanSetting Settings(int batchSize = 10)
        {
            return new MyTimePlanSetting { AuthToken = Token, WebserviceUrl = host.Url, BatchSize = batchSize, Concurrency = 2, RetryCounter = 1, LastReplicationCounter = 3, LastExportTime = T0.AddHours(-5) };
        }

        /// <summary>
        /// Renders each event as source@hour=amount and sorts the strings, so comparisons do not
        /// depend on upload order. Example: unit 8's event at T0+2h with amount 9 gives "8@2=9".
        /// </summary>
        static string Held(IEnumerable<RetailEvent> events)
        {
            return string.Join(" ", events.Select(x => x.Source + "@" + (x.Timestamp - T0Ms) / 3600000 + "=" + x.Amount).OrderBy(x => x));
        }

        [Theory]
        [InlineData("right token", WebserviceStatus.Success)]
        [InlineData("wrong token", WebserviceStatus.Unauthorized)]
        [InlineData("nothing listens", WebserviceStatus.Error)]
        [InlineData("no absolute url", WebserviceStatus.Unavailable)]
        public void MyTimePlanTestConnectionReportsServiceStatus(string address, WebserviceStatus expected)
        {
            MyTimePlanSetting settings = Settings();
            // Each failing case changes one thing: the token, the port (to one with no listener),
            // or the URL (to one without a scheme).
            if (address == "wrong token") settings.AuthToken = "wrong";
            if (address == "nothing listens") settings.WebserviceUrl = "http://127.0.0.1:" + FreePort() + "/";
            if (address == "no absolute url") settings.WebserviceUrl = "127.0.0.1/mytimeplan";

            Assert.Equal(expected, new MyTimePlanManager().TestConnection(settings));
        }

        [Fact]
        public void MyTimePlanConnectorExportSendsBatchAsEvents()
        {
            // The third argument is the attempt count per call, judging by the retry test, where 3
            // gives three attempts each.
            using (MyTimePlanConnector connector = new MyTimePlanConnector(host.Url, Token, 1))
            {
                // Result blocks on the async export; true means the host accepted the batch.
                Assert.True(connector.ExportAsync(new List<MyTimePlanTransaction> { Tx("7", 0, 4), Tx("8", 2, 9) }, CancellationToken.None).Result);
            }

            RetailEvent first = host.Events.Single(x => x.Source == "7");
            // The interval start goes out as the timestamp in Unix milliseconds, Amount carries
            // NoOfTransactions and NoOfItems carries the item count, here 4 and 8.
            Assert.Equal(T0Ms, first.Timestamp);
            Assert.Equal(4, first.Amount);
            Assert.Equal(8, first.NoOfItems);
            Assert.Equal("7@0=4 8@2=9", Held(host.Events));
        }

        [Fact]
        public void MyTimePlanConnectorRetriesWhenServerDropsConnection()
        {
            // Every connection is closed unanswered, so each request fails with an HttpRequestException.
            TcpListener dropper = new TcpListener(IPAddress.Loopback, 0);
            dropper.Start();
            int attempts = 0;
            // Accepts each connection and disposes it at once, counting the accepts; dropper.Stop
            // makes AcceptTcpClient throw SocketException, which ends this background thread.
            new Thread(() => { try { while (true) using (dropper.AcceptTcpClient()) Interlocked.Increment(ref attempts); } catch (SocketException) { } }) { IsBackground = true }.Start();
            using (MyTimePlanConnector connector = new MyTimePlanConnector("http://127.0.0.1:" + ((IPEndPoint)dropper.LocalEndpoint).Port, Token, 3))
            {
                Assert.False(connector.ExportAsync(new List<MyTimePlanTransaction> { Tx("7", 0, 4) }, CancellationToken.None).Result);
                Assert.False(connector.DeleteAsync(new MyTimePlanRecord { UnitId = "7", IntervalFrom = T0, IntervalTo = T0.AddHours(1) }, CancellationToken.None).Result);
            }
            dropper.Stop();
            // Three attempts for each of the two calls.
            Assert.Equal(6, attempts);
        }

        [Fact]
        public void MyTimePlanConnectorDeleteRemovesUnitSpan()
        {
            using (MyTimePlanConnector connector = new MyTimePlanConnector(host.Url, Token, 1))
            {
                connector.ExportAsync(new List<MyTimePlanTransaction> { Tx("7", 0, 1), Tx("7", 1, 2), Tx("7", 2, 3), Tx("8", 1, 4) }, CancellationToken.None).Wait();
                // The span reaches one ms past IntervalTo, so unit 7's hour 1 event goes and its hour 2 event stays.
                Assert.True(connector.DeleteAsync(new MyTimePlanRecord { UnitId = "7", IntervalFrom = T0, IntervalTo = T0.AddHours(1) }, CancellationToken.None).Result);
            }

            // Unit 7's hour 0 and hour 1 events are gone, while its hour 2 event and unit 8's
            // event remain.
            Assert.Equal("7@2=3 8@1=4", Held(host.Events));
        }

        [Theory]
        [InlineData("no connection", ExportStatus.DbConnectionInvalid)]
        [InlineData("no settings", ExportStatus.SettingsInvalid)]
        [InlineData("token refused", ExportStatus.SettingsInvalid)]
        [InlineData("no records", ExportStatus.NothingToExport)]
        public void MyTimePlanExportRecordsStopsBeforeUpload(string fault, ExportStatus expected)
        {
            // Every case except "no records" holds one record, so the status comes from the fault
            // and not from an empty list.
            FakeSettings.Stored = fault == "no settings" ? null : Settings();
            if (fault == "token refused") FakeSettings.Stored.AuthToken = "wrong";
            if (fault != "no records") FakeTransactions.Records.Add(Tx("7", 0, 1));

            // Only the "no connection" case passes a null connection.
            Assert.Equal(expected, new MyTimePlanManager().ExportRecords(fault == "no connection" ? null : entry, T0, true));
            // None of these cases gets as far as sending an event to the host.
            Assert.Empty(host.Events);
        }

        [Fact]
        public void MyTimePlanExportRecordsDeletesSentRecordsBeforeUpload()
        {
            FakeSettings.Stored = Settings();
            // Seeds the host with events for units 7 and 8 directly through the connector, outside
            // the manager.
            using (MyTimePlanConnector connector = new MyTimePlanConnector(host.Url, Token, 1))
            {
                connector.ExportAsync(new List<MyTimePlanTransaction> { Tx("7", 0, 1), Tx("7", 1, 1), Tx("8", 0, 1) }, CancellationToken.None).Wait();
            }
            // Unit 7's records are flagged as already sent and so replace its earlier events; unit
            // 9's record is new.
            FakeTransactions.Records.AddRange(new[] { Tx("7", 0, 5, sent: true), Tx("7", 1, 6, sent: true), Tx("9", 0, 7) });

            Assert.Equal(ExportStatus.Success, new MyTimePlanManager().ExportRecords(entry, T0, true));
            // Unit 7's old events are replaced; unit 8 was not sent again, so it is left alone.
            Assert.Equal("7@0=5 7@1=6 8@0=1 9@0=7", Held(host.Events));
        }

        [Fact]
        public void MyTimePlanExportRecordsUploadsNothingWhenDeleteFails()
        {
            FakeSettings.Stored = Settings();
            // The service has no route for a unit with a slash, so its delete is answered 404.
            FakeTransactions.Records.AddRange(new[] { Tx("x/y", 0, 5, 9, true), Tx("9", 0, 7, 10) });

            Assert.Equal(ExportStatus.Failed, new MyTimePlanManager().ExportRecords(entry, T0, true));
            // The failed delete stops the whole export, so unit 9's new record is not uploaded
            // either.
            Assert.Empty(host.Events);
            // Nothing went out, so the stored markers are written back unchanged.
            MyTimePlanSetting written = FakeSettings.Updates.Single();
            Assert.Equal(3, written.LastReplicationCounter);
            Assert.Equal(T0.AddHours(-5), written.LastExportTime);
        }

        [Fact]
        public void MyTimePlanExportRecordsSendsBatchesAndWritesMarkers()
        {
            FakeSettings.Stored = Settings(10);
            // 25 hourly records, with amounts 1 to 25 and counters 100 to 124.
            FakeTransactions.Records.AddRange(Enumerable.Range(0, 25).Select(i => Tx("7", i, i + 1, 100 + i)));

            Assert.Equal(ExportStatus.Success, new MyTimePlanManager().ExportRecords(entry, T0, true));
            Assert.Equal(25, host.Events.Count);
            // Batch sizes come from the host log and are sorted as text, because concurrent
            // uploads may finish in either order; as text, "10" sorts before "5".
            IEnumerable<string> batches = Regex.Matches(log.ToString(), @"stored (\d+) events").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(x => x);
            Assert.Equal(new[] { "10", "10", "5" }, batches);
            MyTimePlanSetting written = FakeSettings.Updates.Single();
            // Markers come from the last record, hour 24: counter 100 + 24 = 124, and its interval
            // end T0+25h.
            Assert.Equal(124, written.LastReplicationCounter);
            Assert.Equal(T0.AddHours(25), written.LastExportTime);
        }

        [Fact]
        public void MyTimePlanExportRecordsKeepsMarkersOfSuccessfulBatchesWhenOneFails()
        {
            FakeSettings.Stored = Settings(2);
            // A record without a unit cannot be serialised, so the second batch fails.
            FakeTransactions.Records.AddRange(new[] { Tx("7", 0, 1, 5), Tx("7", 1, 1, 6), Tx(null, 2, 1, 7), Tx("7", 3, 1, 8) });

            Assert.Equal(ExportStatus.Failed, new MyTimePlanManager().ExportRecords(entry, T0, true));
            // With batch size 2 the batches are hours 0–1 and hours 2–3, so only the first reached
            // the host and hour 3 went out with neither.
            Assert.Equal("7@0=1 7@1=1", Held(host.Events));
            MyTimePlanSetting written = FakeSettings.Updates.Single();
            // Markers stop at the last record of the last successful batch: counter 6 and T0+2h,
            // the end of hour 1.
            Assert.Equal(6, written.LastReplicationCounter);
            Assert.Equal(T0.AddHours(2), written.LastExportTime);
        }

        [Fact]
        public void MyTimePlanSchedulerRunWithoutArgumentsThrowsDbConnectionInvalid()
        {
            // Five levels up from the test output folder is taken as the repository root that
            // holds the stubs folder.
            string main = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            // Finds the mono executable on PATH; First throws if no folder holds one.
            string mono = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator).Select(d => Path.Combine(d, "mono")).First(File.Exists);
            // Arguments: the scheduler host executable, the plug-in DLL and a literal {} argument,
            // whose braces are doubled for string.Format.
            ProcessStartInfo start = new ProcessStartInfo(mono, string.Format("\"{0}\" \"{1}\" \"{{}}\"",
                Path.Combine(main, "stubs", "MelriVik.DD.Common", "SchedulerHost", "bin", "Release", "net48", "SchedulerHost.exe"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelvoNor.ViewPlugins.MyTimePlan.dll"))) { UseShellExecute = false, RedirectStandardOutput = true };

            using (Process process = Process.Start(start))
            {
                // Reading output asynchronously before waiting keeps the child from blocking on a
                // full stdout pipe.
                var output = process.StandardOutput.ReadToEndAsync();
                // After 60 s the child is killed, so the test fails on its asserts instead of
                // hanging.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }
                Assert.True(process.HasExited);
                Assert.Contains("MyTimePlanManager.Run({})", output.Result);
                // The DbConnectionInvalid message (hidden: 2048575202) followed by the first missing-argument message.
                Assert.Contains("threw: System.Exception: 20485752022048574538", output.Result);
                // The test expects exit code 1 once Run has thrown.
                Assert.Equal(1, process.ExitCode);
            }
        }
    }
}
