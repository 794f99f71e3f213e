using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.DataLayer.GenericConnector;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.DataLayer.GenericConnector.Enums;
using SelvoNor.Services.Interfaces.SupportClasses;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.Cryptography;
using SelvoNor.Utilities.Settings;

namespace SelvoNor.ViewCore.Settings
{
    /// <summary>
    /// Class used to hold settings that need to be stored between sessions
    /// </summary>
    public class ApplicationSettings : IApplicationSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSettings" /> class.
        /// </summary>
        public ApplicationSettings()
        {
            TokenLogin = false;

            UseLocalHelp = false;
            
            RibbonMinimized = false;
            MainMaximized = true;
            MainLocation = new Point();
            MainSize = new Point();
            DefaultServer = Guid.Empty;
            LastLoginName = string.Empty;
            UILanguage = "en-US";
            HardwareProfileID = string.Empty;
            PageSize = 500;
            SQLServers = new Dictionary<Guid, SQLServerLoginEntry>();
        }

        /// <summary>
        /// Gets or sets if the Ribbon is minimized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ribbon minimized;
        ///   otherwise, <c>false</c>.
        /// </value>
        public bool RibbonMinimized { get; set; }

        /// <summary>
        /// Gets or sets if the application should launch in maximized mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if main maximized;
        ///   otherwise, <c>false</c>.
        /// </value>
        public bool MainMaximized { get; set; }

        /// <summary>
        /// Gets or sets the main location.
        /// </summary>
        /// <value>
        /// The main location.
        /// </value>
        public Point MainLocation { get; set; }

        /// <summary>
        /// Gets or sets the main size.
        /// </summary>
        /// <value>
        /// The main size.
        /// </value>
        public Point MainSize { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public static IConnectionManager ConnectionManager { protected get; set; }

        /// <summary>
        /// Gets or sets the application icon.
        /// </summary>
        /// <value>
        /// The application icon.
        /// </value>
        public static Icon ApplicationIcon { get; set; }

        /// <summary>
        /// Gets or sets the name of the default server.
        /// </summary>
        /// <value>
        /// The name of the default server.
        /// </value>
        public Guid DefaultServer { get; set; }

        /// <summary>
        /// Gets or sets the name of the last login.
        /// </summary>
        /// <value>
        /// The name of the last login.
        /// </value>
        public string LastLoginName { get; set; }

        /// <summary>
        /// Gets or sets the UI language.
        /// </summary>
        /// <value>
        /// The UI language.
        /// </value>
        public string UILanguage { get; set; }

        /// <summary>
        /// Gets or sets the SQL servers.
        /// </summary>
        /// <value>
        /// The SQL servers.
        /// </value>
        public Dictionary<Guid, SQLServerLoginEntry> SQLServers { get; set; }

        /// <summary>
        /// Gets or sets the current login entry.
        /// </summary>
        /// <value>
        /// The current login entry.
        /// </value>
        public SQLServerLoginEntry CurrentLoginEntry { get; set; }

        /// <summary>
        /// Gets or sets if the help will be shown from a local source. This is useful if installation files have changed to show up to date help file
        /// </summary>
        public bool UseLocalHelp { get; set; }

        /// <summary>
        /// Gets or sets the default hardware profile.
        /// </summary>
        /// <value>
        /// The default hardware profile.
        /// </value>
        public RecordIdentifier HardwareProfileID { get; set; }

        /// <summary>
        /// Gets or sets the records per page.
        /// </summary>
        /// <value>
        /// The records per page.
        /// </value>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets if user is logged inn using token.
        /// </summary>
        /// <value>
        /// The login token.
        /// </value>
        public bool TokenLogin { get; set; }

        /// <summary>
        /// Load settings from the given settings stream
        /// </summary>
        /// <param name="stream">A settings stream to load the settings from</param>
        public void Load(SettingsBase stream)
        {
            // Start from an empty map so that loading twice does not add the same IDs again, which
            // would make the Add at the end throw.
            SQLServers = new Dictionary<Guid, SQLServerLoginEntry>();

            // A stored value that is not a valid GUID makes the Guid constructor throw, and the
            // exception leaves Load.
            DefaultServer = new Guid(stream.Read("DefaultServer", Guid.Empty.ToString()));
            // Only the exact text "True" counts as true, which matches the "True"/"False" that
            // Save writes. A missing or different value reads as false.
            TokenLogin = (stream.Read("TokenLogin", string.Empty) == "True");
            LastLoginName = stream.Read("LastLoginName", string.Empty);
            UILanguage = stream.Read("UILanguage", "en-US");

            // bool.ToString in Save gives "True" or "False", so these comparisons read back
            // exactly what was written.
            RibbonMinimized = stream.Read("RibbonMinimized", "False") == "True";
            MainMaximized = stream.Read("MainMaximized", "True") == "True";
            string locationString = stream.Read("MainLocation", string.Empty);
            string sizeString = stream.Read("MainSize", string.Empty);
            UseLocalHelp = stream.Read("UseLocalHelp", "False") == "True";
            // A missing key gives 100 here, while a fresh instance from the constructor starts at
            // 500.
            PageSize =Conversion.ToInt(stream.Read("PageSize", "100"));
            HardwareProfileID = stream.Read("HardwareProfileIDNew", string.Empty);

            // Values are stored as "X,Y", for example "120,80" gives Point(120, 80). If a value is
            // empty or will not parse, the previous MainLocation stays as it was.
            if(!string.IsNullOrWhiteSpace(locationString))
            {
                // A part that is not a number, or a string with no comma, throws here. The empty
                // catch swallows both cases.
                try
                {
                    string[] location = locationString.Split(new char[] { ',' });
                    MainLocation = new Point(
                        Convert.ToInt32(location[0]),
                        Convert.ToInt32(location[1]));
                }
                catch
                {
                }
            }

            // Same "X,Y" format as MainLocation. A bad value keeps the previous MainSize.
            if(!string.IsNullOrWhiteSpace(sizeString))
            {
                try
                {
                    string[] size = sizeString.Split(new char[] { ',' });
                    MainSize = new Point(
                        Convert.ToInt32(size[0]),
                        Convert.ToInt32(size[1]));
                }
                catch
                {
                }
            }

            // Store ID shared by all connections. An entry uses it when that entry has no store ID
            // of its own.
            string storeID = stream.Read("StoreID", "0");

            int count = Convert.ToInt32(stream.Read("Count","0")); //Read number of servers

            // Connections are numbered from 1 to Count, the same numbering Save uses.
            for (int i = 1; i <= count; ++i)
            {
                string lineStart = "Connection" + i;

                bool winAuthentication = stream.Read(lineStart + "WinAuth", "True") == "True";
                string password = string.Empty;
                // Login and password are stored only for SQL authentication. Save writes them only
                // in that case.
                if (!winAuthentication)
                {
                    // The password key is this machine's name, so settings copied from another
                    // computer may not decrypt. If decryption fails, the password stays empty and
                    // loading goes on.
                    try
                    {
                         //Password is stored encrypted
                        password = Cipher.Decrypt(
                                stream.Read(lineStart + "Password", string.Empty),
                                SystemInformation.ComputerName);
                    }
                    catch (Exception)
                    {
                    }
                }

                SQLServerLoginEntry entry = new SQLServerLoginEntry(
                    new Guid(stream.Read(lineStart + "ID", Guid.Empty.ToString())),
                    stream.Read(lineStart + "Server", "localhost"),
                    winAuthentication,
                    winAuthentication ? string.Empty : stream.Read(lineStart + "Login", string.Empty),
                    SecureStringHelper.FromString(password),
                    stream.Read(lineStart + "Database", string.Empty),
                    stream.Read(lineStart + "Description", string.Empty));

                string entryStoreID = stream.Read(lineStart + "StoreID", "0");

                // A per-entry "0" (or a missing value) falls back to the shared StoreID. An empty
                // string is kept here and becomes RecordIdentifier.Empty below.
                if(entryStoreID == "0")
                {
                    entryStoreID = storeID;
                }
                if (entryStoreID == "0")
                {
                    entry.StoreID = 0;
                }
                else if (entryStoreID == string.Empty)
                {
                    entry.StoreID = RecordIdentifier.Empty;
                }
                else
                {
                    entry.StoreID = entryStoreID;
                }

                // The stored codes are "0" for on-premise and "True" for the cloud service. Any
                // other text, including the "Unsupported" that Save writes, loads as LOCAL.
                string connectionType = stream.Read(lineStart + "ConnectionType", "0"); //0 is default

                switch (connectionType)
                {
                    case "0":
                        entry.ConnectionType = ConnectionType.ON_PREMISE;
                        break;
                    case "True":
                        entry.ConnectionType = ConnectionType.CLOUD_SERVICE;
                        break;
                    default:
                        entry.ConnectionType = ConnectionType.LOCAL;
                        break;
                }


                // An empty value falls back to the factory's default connection manager.
                entry.ConnectionManagerType = stream.Read(lineStart + "ConnectionManagerType", string.Empty);
                if (entry.ConnectionManagerType == string.Empty)
                {
                    entry.ConnectionManagerType = ConnectionManagerFactory.ConnectionManager;
                }

                // The entry whose ID matches DefaultServer becomes the current login entry.
                if (entry.ID == DefaultServer)
                {
                    CurrentLoginEntry = entry;
                }

                entry.DataAreaID = stream.Read(lineStart + "DataAreaID", "1001");

                // A duplicate ID in the file makes Add throw.
                SQLServers.Add(entry.ID, entry);
            }
        }

        /// <summary>
        /// Save settings to the given settings stream
        /// </summary>
        /// <param name="stream">A settings stream to save the settings to</param>
        public void Save(SettingsBase stream)
        {
            stream.Write("DefaultServer", DefaultServer.ToString());
            stream.Write("LastLoginName", LastLoginName);
            stream.Write("TokenLogin", TokenLogin ? "True" : "False");
            stream.Write("UILanguage", UILanguage);

            // Count must equal the number of ConnectionN groups written below, because Load reads
            // exactly that many.
            stream.Write("Count", SQLServers.Count.ToString());

            stream.Write("RibbonMinimized", RibbonMinimized.ToString());
            stream.Write("MainMaximized", MainMaximized.ToString());
            stream.Write("MainLocation", string.Format("{0},{1}", MainLocation.X, MainLocation.Y));
            stream.Write("MainSize", string.Format("{0},{1}", MainSize.X, MainSize.Y));
            stream.Write("UseLocalHelp", UseLocalHelp.ToString());
            stream.Write("PageSize", Conversion.ToStr( PageSize));
            stream.Write("HardwareProfileIDNew", (string)HardwareProfileID); // storing as a unique text value
            int counter = 0;

            foreach(SQLServerLoginEntry loginEntry in SQLServers.Values)
            {
                // Incremented before use so numbering starts at 1, as Load expects.
                counter++;

                string lineStart = "Connection" + counter;

                stream.Write(lineStart + "ID", loginEntry.ID.ToString());
                stream.Write(lineStart + "Server", loginEntry.ServerName);
                stream.Write(lineStart + "Description", loginEntry.Description);
                stream.Write(lineStart + "WinAuth", loginEntry.WindowsAuthentication ? "True" : "False");

                if(!loginEntry.WindowsAuthentication)
                {
                    stream.Write(lineStart + "Login", loginEntry.Login);
                    stream.Write(
                        lineStart + "Password",
                        Cipher.Encrypt(SecureStringHelper.ToString(loginEntry.Password), SystemInformation.ComputerName));
                }

                stream.Write(lineStart + "Database", loginEntry.DatabaseName);

                switch (loginEntry.ConnectionType)
                {
                    case ConnectionType.ON_PREMISE:
                        stream.Write(lineStart + "ConnectionType", "0");
                        break;
                    case ConnectionType.CLOUD_SERVICE:
                        stream.Write(lineStart + "ConnectionType", "True");
                        break;
                    default:
                        // Types with no stored code are written as "Unsupported", which Load reads
                        // back as LOCAL.
                        stream.Write(lineStart + "ConnectionType", "Unsupported");
                        break;
                }

                stream.Write(lineStart + "ConnectionManagerType", loginEntry.ConnectionManagerType);

                stream.Write(lineStart + "DataAreaID", loginEntry.DataAreaID);

                // Only the entry in use takes the store ID that the connection manager currently
                // holds, and that entry is changed in memory as well as saved. The comparison is
                // by reference.
                if ((loginEntry == CurrentLoginEntry) && (ConnectionManager != null) && (ConnectionManager.CurrentStoreID.DataType != RecordIdentifier.RecordIdentifierType.Null))
                {
                    loginEntry.StoreID = ConnectionManager.CurrentStoreID;
                }
                // A store ID of 0 is not written, so Load reads "0" and uses the shared StoreID
                // instead. RecordIdentifier.Empty is written as an empty string, which Load turns
                // back into Empty.
                if (loginEntry.StoreID != 0)
                {
                    stream.Write(lineStart + "StoreID", loginEntry.StoreID == RecordIdentifier.Empty ? string.Empty : (string)loginEntry.StoreID);
                }
            }
        }
    }
}
