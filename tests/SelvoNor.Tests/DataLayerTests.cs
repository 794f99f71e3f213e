/*
 * Exercises the data layer through the calls the program and the plug-in make: application
 * settings saved to and loaded from an XML settings file, the data provider registry the plug-in
 * fills, the parameterized UPDATE commands its setting data builds, a login against an endpoint
 * with no server, and how script names are taken from resource names. StatementRecorder acts as
 * both connection manager and connection and keeps every command it is asked to run instead of
 * sending it, so tests can read the generated SQL text and parameters. Most tests build their own
 * objects; the provider test goes through the process-wide DataProviderFactory singleton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security;
using SelvoNor.DataLayer.DataProviders;
using SelvoNor.DataLayer.DatabaseUtil.ScriptInformation;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.DataLayer.SqlConnector;
using SelvoNor.Services.Interfaces.SupportClasses;
using SelvoNor.Utilities;
using SelvoNor.Utilities.Cryptography;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.Settings;
using SelvoNor.ViewCore.Settings;
using SelvoNor.ViewPlugins.MyTimePlan;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using Xunit;

namespace SelvoNor.Tests
{
    /// <summary>
    /// The data layer as the program and the plug-in call it: settings file, data provider look-up,
    /// UPDATE statements, login without a server, update script names.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// A connection that keeps the commands of the statements it is asked to run.
        /// </summary>
        class StatementRecorder : IConnectionManager, IDatabaseConnection
        {
            /// <summary>
            /// Filled in call order by ExecuteStatement, so index 0 is the first statement run; the
            /// UPDATE test reads the commands by that position.
            /// </summary>
            public readonly List<SqlCommand> Commands = new List<SqlCommand>();
            public ISettingsProvider Settings { get { return null; } }
            public RecordIdentifier CurrentStoreID { get { return RecordIdentifier.Empty; } }
            /// <summary>
            /// Returns itself, so statements run through the manager's Connection end up in
            /// Commands.
            /// </summary>
            public IDatabaseConnection Connection { get { return this; } }
            /// <summary>
            /// Login and script running throw, so a test that reaches them through this recorder
            /// fails at once instead of passing silently.
            /// </summary>
            public LoginResult Login(string serverName, bool windowsAuthentication, string databaseUser, SecureString databasePassword, string databaseName, string userName, SecureString password, ConnectionType connectionType, ConnectionUsageType usageType, string dataAreaID) { throw new NotSupportedException(); }
            public void RunDatabaseUpdateScriptFromResource(Assembly assembly, string resourceName) { throw new NotSupportedException(); }
            public bool HasPermission(string permission) { return false; }
            /// <summary>
            /// Builds the command but never sends it; its CommandText and Parameters are what the
            /// assertions inspect.
            /// </summary>
            public void ExecuteStatement(SqlServerStatement statement) { Commands.Add(statement.CreateCommand()); }
        }

        /// <summary>
        /// Saves one SQL-login entry and one Windows-authentication entry plus window and login
        /// preferences, then loads everything into a fresh ApplicationSettings from a file read
        /// anew.
        /// </summary>
        [Fact]
        public void DataLayerApplicationSettingsRoundTripThroughSettingsFile()
        {
            // A unique folder per run keeps repeated or parallel runs from sharing one settings
            // file; the finally block deletes it again.
            string folder = Path.Combine(Path.GetTempPath(), "selvonor-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "Settings.xml");
            try
            {
                // Every optional field gets a non-default value, so each one has to survive the
                // round trip on its own.
                SQLServerLoginEntry shop = new SQLServerLoginEntry(Guid.NewGuid(), "127.0.0.1,1", false, "sa", SecureStringHelper.FromString("p@ss w0rd"), "POS", "Shop")
                {
                    StoreID = "S1",
                    ConnectionType = ConnectionType.CLOUD_SERVICE,
                    ConnectionManagerType = "Some.Manager",
                    DataAreaID = "2002"
                };
                // Windows authentication: the login and password passed here do not come back
                // after loading, as the asserts further down show.
                SQLServerLoginEntry office = new SQLServerLoginEntry(Guid.NewGuid(), "127.0.0.1", true, "ignored", SecureStringHelper.FromString("ignored"), "POS2", "Office");
                ApplicationSettings saved = new ApplicationSettings
                {
                    DefaultServer = shop.ID,
                    LastLoginName = "anna",
                    TokenLogin = true,
                    MainLocation = new Point(10, 20),
                    PageSize = 250,
                    HardwareProfileID = "HW1",
                    CurrentLoginEntry = shop
                };
                // Entries are keyed by their ID, the same key used to look up the office entry
                // after loading.
                saved.SQLServers.Add(shop.ID, shop);
                saved.SQLServers.Add(office.ID, office);

                XmlFileSettings file = new XmlFileSettings(path);
                // ApplicationSettings.Save only writes values into the XmlFileSettings object;
                // file.Save on the next line is what puts them on disk, and the read below would
                // find nothing without it.
                saved.Save(file);
                file.Save();
                // The password must not appear as plain text in the file; its exact stored form is
                // not checked.
                Assert.DoesNotContain("p@ss w0rd", File.ReadAllText(path));

                // A second XmlFileSettings instance reads from disk, so nothing carries over in
                // memory from the writer.
                XmlFileSettings read = new XmlFileSettings(path);
                read.Load();
                ApplicationSettings loaded = new ApplicationSettings();
                loaded.Load(read);

                Assert.Equal("anna", loaded.LastLoginName);
                Assert.True(loaded.TokenLogin);
                Assert.Equal(new Point(10, 20), loaded.MainLocation);
                Assert.Equal(250, loaded.PageSize);
                Assert.Equal("HW1", (string)loaded.HardwareProfileID);
                Assert.Equal(2, loaded.SQLServers.Count);

                // The current entry comes back as the shop entry with every field, including the
                // password readable again.
                SQLServerLoginEntry current = loaded.CurrentLoginEntry;
                Assert.Equal(shop.ID, current.ID);
                Assert.Equal("sa", current.Login);
                Assert.Equal("p@ss w0rd", SecureStringHelper.ToString(current.Password));
                Assert.Equal(ConnectionType.CLOUD_SERVICE, current.ConnectionType);
                Assert.Equal("S1", (string)current.StoreID);
                Assert.Equal("Some.Manager", current.ConnectionManagerType);
                Assert.Equal("2002", current.DataAreaID);

                SQLServerLoginEntry windows = loaded.SQLServers[office.ID];
                Assert.True(windows.WindowsAuthentication);
                // For the Windows-authenticated entry the login and password load as empty and
                // StoreID as zero, even though a login and password were given when it was
                // created.
                Assert.Equal(string.Empty, windows.Login);
                Assert.Equal(string.Empty, SecureStringHelper.ToString(windows.Password));
                Assert.True(windows.StoreID == 0);
                // An entry created without ConnectionManagerType gets the factory's default
                // manager name.
                Assert.Equal(ConnectionManagerFactory.ConnectionManager, windows.ConnectionManagerType);
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Values are put into the settings object with Write and never saved, so the file path
        /// only serves the constructor.
        /// </summary>
        [Fact]
        public void DataLayerApplicationSettingsLoadFallsBackOnForeignOrOldValues()
        {
            Guid id = Guid.NewGuid();
            XmlFileSettings stream = new XmlFileSettings(Path.Combine(Path.GetTempPath(), "unused.xml"));
            stream.Write("Count", "1");
            stream.Write("StoreID", "S9");
            // Not a pair of integers, so MainLocation falls back to an empty Point.
            stream.Write("MainLocation", "left,top");
            // Count 1 plus keys prefixed Connection1 is the form from which Load reads the single
            // entry.
            stream.Write("Connection1ID", id.ToString());
            stream.Write("Connection1WinAuth", "False");
            stream.Write("Connection1Login", "sa");
            // Encrypted on another machine: this one can't read it.
            stream.Write("Connection1Password", Cipher.Encrypt("p@ss", "OTHER-MACHINE"));
            // A connection type name Load does not know; the entry falls back to LOCAL.
            stream.Write("Connection1ConnectionType", "Unsupported");

            ApplicationSettings loaded = new ApplicationSettings();
            loaded.Load(stream);

            SQLServerLoginEntry entry = loaded.SQLServers[id];
            // A password that this machine cannot decrypt loads as empty instead of throwing.
            Assert.Equal(string.Empty, SecureStringHelper.ToString(entry.Password));
            Assert.Equal(ConnectionType.LOCAL, entry.ConnectionType);
            // StoreID is written once at the top level, not per connection, yet the entry reports
            // it.
            Assert.Equal("S9", (string)entry.StoreID);
            // No DataAreaID key was written, so the entry gets 1001.
            Assert.Equal("1001", entry.DataAreaID);
            Assert.Equal(new Point(), loaded.MainLocation);
            // No DefaultServer key, so no current entry is chosen.
            Assert.Null(loaded.CurrentLoginEntry);
        }

        [Fact]
        public void DataLayerPluginProvidersRegisterAndLookUpByInterfaceAndEntity()
        {
            // Registers the plug-in's providers; the look-ups below depend on this running first.
            PluginProviders.RegisterDataProviders();

            Assert.IsType<MyTimePlanSettingData>(PluginProviders.MyTimePlanSettingData);
            Assert.IsType<MyTimePlanTransactionData>(PluginProviders.MyTimePlanTransactionData);
            // A look-up pairs an interface with an entity type; the setting interface together
            // with the transaction entity is not registered and throws.
            Assert.Throws<InvalidOperationException>(() => Singleton<DataProviderFactory>.Instance.Get<IMyTimePlanSettingData, MyTimePlanTransaction>());
        }

        [Fact]
        public void DataLayerSqlServerStatementSendsEveryValueAsParameter()
        {
            // Table and field names are hidden strings: the stand-in gives their numbers.
            StatementRecorder db = new StatementRecorder();
            // Calls go straight to the recorder, so the three calls below give three commands in
            // that order.
            MyTimePlanSettingData data = new MyTimePlanSettingData();
            DateTime exported = new DateTime(2024, 5, 6, 7, 8, 9);

            // Only LastReplicationCounter is set, so the UPDATE lists just that one field, sent as
            // an Int parameter.
            data.Update(db, new MyTimePlanSetting { LastReplicationCounter = 7 });
            // Export time and counter are both set: two fields, named @p0 and @p1 in the order the
            // statement adds them.
            data.Update(db, new MyTimePlanSetting { LastExportTime = exported, LastReplicationCounter = 8 });
            // Save writes both the token and the URL: the null URL is still listed and sent as
            // DBNull, and the token with an apostrophe travels as an NVarChar parameter, never
            // inside the SQL text.
            data.Save(db, new MyTimePlanSetting { AuthToken = "O'Brien", WebserviceUrl = null });

            // Parameter names start again at @p0 for each statement.
            Assert.Equal("UPDATE 2048573507 SET 2048573807 = @p0", db.Commands[0].CommandText);
            Assert.Equal(SqlDbType.Int, db.Commands[0].Parameters["@p0"].SqlDbType);
            Assert.Equal(7, db.Commands[0].Parameters["@p0"].Value);

            Assert.Equal("UPDATE 2048573507 SET 2048573768 = @p0, 2048573807 = @p1", db.Commands[1].CommandText);
            Assert.Equal(SqlDbType.DateTime, db.Commands[1].Parameters["@p0"].SqlDbType);
            Assert.Equal(exported, db.Commands[1].Parameters["@p0"].Value);

            Assert.Equal("UPDATE 2048573507 SET 2048573894 = @p0, 2048573750 = @p1", db.Commands[2].CommandText);
            Assert.Equal(SqlDbType.NVarChar, db.Commands[2].Parameters["@p0"].SqlDbType);
            Assert.Equal("O'Brien", db.Commands[2].Parameters["@p0"].Value);
            Assert.Equal(DBNull.Value, db.Commands[2].Parameters["@p1"].Value);

            // An UPDATE with no fields cannot build a command, and Insert is rejected as early as
            // the constructor.
            Assert.Throws<InvalidOperationException>(() => new SqlServerStatement("T", StatementType.Update).CreateCommand());
            Assert.Throws<NotSupportedException>(() => new SqlServerStatement("T", StatementType.Insert));
        }

        [Theory]
        [InlineData(ConnectionType.SqlServer, LoginResult.ConnectionFailed)]
        [InlineData(ConnectionType.DB2, LoginResult.ConnectionTypeNotSupported)]
        public void DataLayerLoginWithoutServerFailsAndCallersFindNoConnection(ConnectionType type, LoginResult expected)
        {
            // A real connection manager from the factory, not the recorder.
            IConnectionManager entry = ConnectionManagerFactory.CreateConnectionManager();
            Stopwatch watch = Stopwatch.StartNew();

            // The server name points at port 1 on the local machine, where the test expects no
            // server to answer; with DB2 the result is ConnectionTypeNotSupported instead of a
            // connection failure.
            LoginResult result = entry.Login("127.0.0.1,1", false, "sa", SecureStringHelper.FromString("x"), "POS", "anna",
                SecureStringHelper.FromString(string.Empty), type, ConnectionUsageType.Standard, "1001");

            Assert.Equal(expected, result);
            // The failure has to come back within 30 seconds, so a login stuck in long timeouts
            // fails the test.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30));
            // After a failed login there is no connection: permission checks answer false, and
            // saving through the manager throws InvalidOperationException.
            Assert.False(entry.HasPermission("db_datareader"));
            Assert.Throws<InvalidOperationException>(() => new MyTimePlanSettingData().Save(entry, new MyTimePlanSetting { AuthToken = "t" }));
        }

        [Theory]
        [InlineData("SelvoNor.ViewPlugins.MyTimePlan.Scripts.001_CreateTables.sql", "001_CreateTables")]
        [InlineData("Update.sql", "Update")]
        [InlineData("NoExtension", "NoExtension")]
        public void DataLayerScriptInfoTakesScriptNameFromResourceName(string resourceName, string scriptName)
        {
            // ScriptName drops the dotted prefix and the .sql extension, so the long resource name
            // gives 001_CreateTables, and a name without a dot stays whole.
            ScriptInfo script = new ScriptInfo();
            script.ParseResourceName(resourceName);

            Assert.Equal(resourceName, script.ResourceName);
            Assert.Equal(scriptName, script.ScriptName);
        }
    }
}
