/*
 * Loads plugin assemblies from a Plugins folder beside the running assembly, keeps the created
 * plugin objects in one list, and fans calls out to them in load order. Load must run first: it
 * reads the override map saved by SaveOverrides and, for each DLL or EXE, loads either the file
 * itself or its replacement from the Overrides subfolder. After loading, the host calls Init,
 * Login and LogOff, gathers dashboard items, context styles and operations, and shuts down with
 * StopAllTasks, then CheckTasksStopped until it returns true, then Dispose. The dashboard cache
 * and the list of plugins still finishing tasks are state shared across these calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Xml;
using SelvoNor.DataLayer.BusinessObjects.Dashboard;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.DataLayer.BusinessObjects.Constants;
using SelvoNor.Services.Interfaces;
using SelvoNor.Services.Interfaces.Constants;
using SelvoNor.Utilities.IO;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Plugin Controller
    /// For running plugins from the main program
    /// </summary>
    public class PluginController
    {
        /// <summary>
        /// One pairing of a plugin file name with the name of the replacement chosen for it; an
        /// empty OverrideName means no replacement.
        /// </summary>
        public class OverrideRecord
        {
            public string OriginalName = string.Empty;
            public string OverrideName = string.Empty;

            public OverrideRecord()
            {
            }

            /// <summary>
            /// Returns the replacement name with the part before the original's last dot segment
            /// removed. For OriginalName "Acme.Plugin" and OverrideName "Acme.PluginCustom", the
            /// last segment "Plugin" has length 6, so 11 - 6 = 5 and the result is "PluginCustom".
            /// This relies on OverrideName being at least that many characters long.
            /// </summary>
            public override string ToString()
            {
                if(OverrideName==string.Empty)
                {
                    return Resources.NoOverrideSelected;
                }

                string[] partsOriginal = OriginalName.Split('.');
                string lastPart = partsOriginal[partsOriginal.Length - 1];

                return OverrideName.Substring(OriginalName.Length - lastPart.Length);
            }
        }

        /// <summary>
        /// Cached result of GetDashboardItems; null means it must be rebuilt, which LogOff forces.
        /// </summary>
        IList<DashboardItemPluginResolver> dashBoardItemsWithResolver;

        /// <summary>
        /// Plugins that reported unfinished work in StopAllTasks. It is null when nothing is
        /// pending, and CheckTasksStopped shrinks it until it is null again.
        /// </summary>
        List<IPluginV2> pluginsWithTasksToFinish;
        /// <summary>
        /// Optional provider from the host whose dashboard items are registered after those of
        /// every plugin.
        /// </summary>
        IPluginDashboardProvider frameworkDashboardProvider;

        public void SetFrameworkDashboardProvider(IPluginDashboardProvider frameworkDashboardProvider)
        {
            this.frameworkDashboardProvider = frameworkDashboardProvider;
        }

        /// <summary>
        /// Number of plugins loaded
        /// </summary>
        public int Count
        {
            get
            {
                // Dispose sets the list to null, so a count of zero is reported then instead of
                // throwing.
                if (plugins != null)
                {
                    return plugins.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns a plugin with a given index
        /// </summary>
        /// <param name="index">The index of the plugin</param>
        /// <returns>The plugin with the given index</returns>
        public IPlugin this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of an exception, so callers must check
                // the result.
                if (index < 0 || index > Count - 1)
                {
                    return null;
                }
                else
                {
                    return plugins[index];
                }
            }
        }

        /// <summary>
        /// Gets the dashboard items to be rendered
        /// </summary>
        /// <returns></returns>
        public IList<DashboardItemPluginResolver> GetDashboardItems()
        {
            // Plugins are asked only once; later calls return the same list until LogOff clears
            // it.
            if (dashBoardItemsWithResolver != null)
            {
                return dashBoardItemsWithResolver;
            }

            IPlugin plugin;
            // A single argument object collects items from every provider, so the resulting list
            // follows plugin load order, with framework items last.
            DashboardItemArguments dashboardItems = new DashboardItemArguments();

            for (int x = 0; x < Count; x++)
            {
                plugin = this[x];
                if (plugin is IPluginDashboardProvider)
                {
                    (plugin as IPluginDashboardProvider).RegisterDashBoardItems(dashboardItems);
                }
            }

            if (frameworkDashboardProvider != null)
            {
                frameworkDashboardProvider.RegisterDashBoardItems(dashboardItems);
            }

            dashBoardItemsWithResolver = dashboardItems.Items;
            return dashBoardItemsWithResolver;
        }

        /// <summary>
        /// Login
        /// </summary>
        public void Login()
        {
            // Only plugins that also implement IPluginV2 take part in login and logout; plain
            // IPlugin ones are skipped. The list must not have been disposed.
            foreach (IPlugin plugin in plugins)
            {
                if (plugin is IPluginV2)
                {
                    (plugin as IPluginV2).Login();
                }
            }
        }

        /// <summary>
        /// Log off
        /// </summary>
        public void LogOff()
        {
            foreach (IPlugin plugin in plugins)
            {
                if (plugin is IPluginV2)
                {
                    (plugin as IPluginV2).LogOut();
                }
            }

            // Dropping the cache makes the next GetDashboardItems ask the plugins again, so items
            // can differ for the next user.
            dashBoardItemsWithResolver = null;
        }

        /// <summary>
        /// Stop Tasks
        /// </summary>
        /// <returns>All tasks stopped (true/false)</returns>
        public bool StopAllTasks()
        {
            // Replaces any earlier pending list, so each call starts a fresh shutdown round.
            pluginsWithTasksToFinish = new List<IPluginV2>();
            bool taskInProgress;
            foreach (IPlugin plugin in plugins)
            {
                if (plugin is IPluginV2)
                {
                    // Reset before each call because the flag is only set by the plugin when it
                    // still has work running.
                    taskInProgress = false;
                    (plugin as IPluginV2).StopAllTasks(ref taskInProgress);
                    if (taskInProgress)
                    {
                        pluginsWithTasksToFinish.Add(plugin as IPluginV2);
                    }
                }
            }

            if (pluginsWithTasksToFinish.Count == 0)
            {
                // Null rather than empty marks that nothing is pending, which CheckTasksStopped
                // and GetWaitingTaskDescriptions test for.
                pluginsWithTasksToFinish = null;

                return true;
            }

            // False means the host should keep polling CheckTasksStopped and may show
            // GetWaitingTaskDescriptions meanwhile.
            return false;
        }

        /// <summary>
        /// Check Tasks Stopped
        /// </summary>
        /// <returns></returns>
        public bool CheckTasksStopped()
        {
            // Also true when StopAllTasks was never called.
            if (pluginsWithTasksToFinish == null)
            {
                return true;
            }

            bool taskInProgress;
            for (int index = 0; index < pluginsWithTasksToFinish.Count; index++)
            {
                taskInProgress = false;
                pluginsWithTasksToFinish[index].CheckTasksStopped(ref taskInProgress);

                if (!taskInProgress)
                {
                    // Plugins that are done are removed; the index is stepped back so the item
                    // that moved into this slot is not skipped. For example, removing index 0 of
                    // three makes the old index 1 the new index 0, which the next pass checks.
                    pluginsWithTasksToFinish.RemoveAt(index);
                    index--;
                }
            }

            if (pluginsWithTasksToFinish.Count == 0)
            {
                pluginsWithTasksToFinish = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get a list of the tasks being wait for.
        /// </summary>
        /// <returns></returns>
        public List<string> GetWaitingTaskDescriptions()
        {
            // Every pending plugin appends to the same list, so descriptions come out grouped by
            // plugin in pending order; the list is empty if none are pending.
            List<string> taskDescriptions = new List<string>();
            if (pluginsWithTasksToFinish != null)
            {
                foreach (IPluginV2 plugin in pluginsWithTasksToFinish)
                {
                    plugin.GetWaitingTaskDescriptions(taskDescriptions);
                }
            }

            return taskDescriptions;
        }


        /// <summary>
        /// Initializes the plugins with the data model and callbacks.
        /// </summary>
        /// <param name="dataModel">The data model the plugins can use.</param>
        /// <param name="frameworkCallbacks">The callbacks in the main program which are available for the plugin.</param>
        public void Init(IConnectionManager dataModel, IApplicationCallbacks frameworkCallbacks)
        {
            // Must run after Load; each plugin receives the same data connection and host
            // callbacks.
            foreach (IPlugin plugin in plugins)
            {
                plugin.Init(dataModel, frameworkCallbacks);
            }
        }

        /// <summary>
        /// Disposes all the plugins loaded and clears the list of plugins.
        /// </summary>
        public void Dispose()
        {
            foreach (IPlugin plugin in plugins)
            {
                plugin.Dispose();
            }

            // After this Count reports zero, but the methods that loop over the list directly need
            // a fresh Load before they can be used.
            plugins = null;
        }

        /// <summary>
        /// Finds the plugin implementing a given message send to it.
        /// </summary>
        /// <param name="sender">Who send the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="parameters">Additional parameters sent with the message.</param>
        /// <returns>The first found plugin implementing the message or null if none found.</returns>
        public IPlugin FindImplentor(object sender, string message, object parameters)
        {
            // Plugins are tried in load order and the first one that claims the message wins, even
            // if later ones would also claim it.
            foreach (IPlugin plugin in plugins)
            {
                if (plugin.ImplementsFeature(sender, message, parameters))
                {
                    return plugin;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the context styles held by any of the loaded plugins.
        /// </summary>
        /// <returns>Returns the context style descriptors provided by the plugins.</returns>
        public Dictionary<Guid, ContextStyleDescriptor> GetPluginContextStyleDescriptors()
        {
            // Every context style provider adds into this shared dictionary keyed by Guid.
            Dictionary<Guid, ContextStyleDescriptor> descriptors = new Dictionary<Guid, ContextStyleDescriptor>();

            foreach (IPlugin plugin in plugins)
            {
                if (plugin is IPluginContextStyleProvider)
                {
                    (plugin as IPluginContextStyleProvider).AddContexts(descriptors);
                }
            }

            return descriptors;
        }

        /// <summary>
        /// Writes every record with a non-empty OverrideName to PluginOverrides.xml, replacing the
        /// file. Records without a replacement are left out, so clearing a choice removes it from
        /// the file.
        /// </summary>
        public static void SaveOverrides(List<OverrideRecord> overrides)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("OverridePlugins");
            doc.AppendChild(root);

            XmlElement infoElem;
            XmlElement overrideRoot = doc.CreateElement("Overrides");
            root.AppendChild(overrideRoot);
            foreach (OverrideRecord record in overrides)
            {
                if (record.OverrideName != String.Empty)
                {
                    infoElem = doc.CreateElement("Override");
                    overrideRoot.AppendChild(infoElem);

                    XmlElement originalElem = doc.CreateElement("Original");
                    infoElem.AppendChild(originalElem);
                    originalElem.AppendChild(doc.CreateTextNode(record.OriginalName));

                    XmlElement fileName = doc.CreateElement("OverrideFile");
                    infoElem.AppendChild(fileName);
                    fileName.AppendChild(doc.CreateTextNode(record.OverrideName));
                }
            }

            // An empty Template element is also written at the root after the Overrides list.
            infoElem = doc.CreateElement("Template");
            root.AppendChild(infoElem);
            // The folder chain under common application data is created as needed so the save does
            // not fail on a first run.
            FolderItem overridesFolder = FolderItem.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData).Child("Lightspeed POS");
            if(!overridesFolder.Exists)
            {
                overridesFolder.CreateAsFolder();
            }

            overridesFolder = overridesFolder.Child("Framework");
            if(!overridesFolder.Exists)
            {
                overridesFolder.CreateAsFolder();
            }

            FolderItem xmlFile = overridesFolder.Child("PluginOverrides.xml");
            doc.Save(xmlFile.AbsolutePath);
        }

        /// <summary>
        /// Reads the file written by SaveOverrides into a map from Original to OverrideFile. If the
        /// file is missing, an empty map is returned.
        /// </summary>
        public static Dictionary<string, string> LoadPluginOverrides()
        {
            FolderItem overridesFolder = FolderItem.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData).Child("Lightspeed POS");
            if(!overridesFolder.Exists)
            {
                overridesFolder.CreateAsFolder();
            }

            overridesFolder = overridesFolder.Child("Framework");
            if(!overridesFolder.Exists)
            {
                overridesFolder.CreateAsFolder();
            }

            FolderItem xmlFile = overridesFolder.Child("PluginOverrides.xml");
            Dictionary<string, string> overrides = new Dictionary<string, string>();

            if(!xmlFile.Exists)
            {
                return overrides;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, the XML loader does not fetch external resources such as DTDs
            // referenced by the file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(xmlFile.AbsolutePath);
                // Takes the first child of the document, which SaveOverrides writes as the
                // OverridePlugins root, and walks its Overrides entries.
                foreach (XmlNode node in doc.ChildNodes[0].SelectSingleNode("Overrides"))
                {
                    // A repeated Original throws in Add; as with any other error here, the catch
                    // then returns whatever entries were added before it.
                    overrides.Add(node.SelectSingleNode("Original").InnerText, node.SelectSingleNode("OverrideFile").InnerText);
                }

                return overrides;
            }
            catch (Exception)
            {
                // Any parse or structure error is swallowed, so loading continues with the entries
                // read so far, possibly none.
                return overrides;
            }
        }

        /// <summary>
        /// Folder of the executing assembly, taken from its CodeBase URI; unescaping turns
        /// sequences such as %20 back into the characters of the real path.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// Lists the DLLs in a subfolder of Plugins\Overrides named after the plugin, or an empty
        /// list when the Overrides folder does not exist.
        /// </summary>
        public static List<FolderItem> GetOverrides(string pluginName)
        {
            FolderItem basePath = new FolderItem(AssemblyDirectory).Child("Plugins").Child("Overrides");
            if(basePath.Exists)
            {
                return basePath.FilteredChildren(pluginName + "\\*.dll");
            }
            else
            {
                return new List<FolderItem>();
            }
        }

        /// <summary>
        /// Gets the DLL files found in the .\Plugin\ folder.
        /// </summary>
        /// <returns>A list of file paths to all the plugin files</returns>
        public static List<FolderItem> GetPluginFiles()
        {
            // Both DLL and EXE files are returned by the one semicolon-separated filter.
            return new FolderItem(AssemblyDirectory).Child("Plugins").FilteredChildren("*.dll;*.exe");
        }

        /// <summary>
        /// Loads all the plugins from the Plugins folder.
        /// </summary>
        /// <param name="loadEventHandler">Called for each plugin that was loaded.</param>
        /// <param name="loadFailedHandler">Called for each file that failed to load.</param>
        public void Load(PluginLoadEventHandler loadEventHandler, PluginFailEventHandler loadFailedHandler)
        {
            // Passed to each LoadPlugin call.
            HashSet<Guid> requireLicenses = new HashSet<Guid>();
            // The handlers are attached only for this load and removed at the end, so later manual
            // LoadPlugin activity would not reach them.
            PluginLoaded += loadEventHandler;
            PluginLoadFailed += loadFailedHandler;
            FolderItem pluginPath = FolderItem.FromPath(AssemblyDirectory).Child("Plugins");
            if (!pluginPath.Exists) // If we make a release of the program without any plugins we need the folder to exist
            {
                pluginPath.CreateAsFolder();
            }

            FolderItem overridePath = pluginPath.Child("Overrides");
            if (!overridePath.Exists)
            {
                // Null here turns off every override below, even when the saved map has entries.
                overridePath = null;
            }


            Dictionary<string, string> overrides = LoadPluginOverrides();

            // The map is keyed by the plugin file's Name, and the stored override value gets the
            // same extension added before it is looked up in the Overrides folder.
            foreach (FolderItem file in pluginPath.FilteredChildren("*.dll;*.exe"))
            {
                bool overridden = false;
                if(file.FileTypeIs(".dll"))
                {
                    // The replacement is used only when a mapping exists and its file is present;
                    // otherwise the file from Plugins itself is loaded, so a stale mapping falls
                    // back without error.
                    if (overrides.ContainsKey(file.Name) && overridePath != null && overridePath.Child(overrides[file.Name] + ".dll").Exists)
                    {
                        LoadPlugin(overridePath.Child(overrides[file.Name] + ".dll"), requireLicenses);
                        overridden = true;
                    }

                    if (!overridden)
                    {
                        LoadPlugin(file, requireLicenses);
                    }
                }
                else if (file.FileTypeIs(".exe"))
                {
                    if (overrides.ContainsKey(file.Name) && overridePath != null && overridePath.Child(overrides[file.Name] + ".exe").Exists)
                    {
                        LoadPlugin(overridePath.Child(overrides[file.Name] + ".exe"), requireLicenses);
                        overridden = true;
                    }

                    if (!overridden)
                    {
                        LoadPlugin(file, requireLicenses);
                    }
                }

            }

            PluginLoaded -= loadEventHandler;
            PluginLoadFailed -= loadFailedHandler;
        }

        /// <summary>
        /// Gets the tables for a specific plugin a key/value list with name of file and SQL for the file
        /// </summary>
        /// <param name="plugin">The plugin</param>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetTables(IPlugin plugin)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

            // Opens the assembly's embedded customsql.xml resource, if any, and disposes it at the
            // end.
            Stream customSQLStream = plugin.GetType().Assembly.GetManifestResourceStream(plugin.GetType().Assembly.GetName().Name + ".customsql.xml");

            string[] resourceNames = plugin.GetType().Assembly.GetManifestResourceNames();

            for (int x = 0; x < resourceNames.Length; x++)
            {
                // Name matching is case-sensitive: a resource qualifies when its name contains
                // "Tables" and ends with "SQL".
                if (resourceNames[x].Contains("Tables") && resourceNames[x].EndsWith("SQL"))
                {
                    StreamReader streamReader = new StreamReader(plugin.GetType().Assembly.GetManifestResourceStream(resourceNames[x]));

                    string[] parts = resourceNames[x].Split('.');

                    // The key is the second-to-last dotted segment: "X.Tables.Customer.SQL" splits
                    // into four parts, so parts[2] gives "Customer".
                    result.Add(new KeyValuePair<string, string>(parts[parts.Length - 2], streamReader.ReadToEnd()));

                    streamReader.Close();
                    streamReader.Dispose();
                }
            }

            customSQLStream?.Dispose();
            return result;
        }

        /// <summary>
        /// Loads the plugins found in a file.
        /// </summary>
        /// <param name="item">The file to load the plugins from.</param>
        /// <param name="requireLicenses">The set of licenses required by the loaded plugins.</param>
        private void LoadPlugin(FolderItem item, HashSet<Guid> requireLicenses)
        {
            Assembly pluginAssembly;
            Type[] types;
            IPlugin plugin;

            try
            {
                // Once an assembly is loaded it stays in the process even if no plugin type is
                // found in it.
                pluginAssembly = Assembly.LoadFrom(item.AbsolutePath);

                // Read all the modules found in the plugin library.
                foreach (Module module in pluginAssembly.GetModules())
                {
                    // Read all the types in the module.
                    types = module.GetTypes();
                    foreach (Type type in types)
                    {
                        // Any type that exposes IPlugin by full name counts, and one file can
                        // contribute several plugins.
                        if (type.GetInterface(typeof(IPlugin).FullName) != null)
                        {
                            string typeName = type.FullName;
                            // Each instance is created from the file path and unwrapped, then
                            // added in discovery order, which sets the indexer order.
                            plugin = (IPlugin)Activator.CreateInstanceFrom(item.AbsolutePath, typeName).Unwrap();
                            plugins.Add(plugin);
                            if (PluginLoaded != null)
                            {
                                // Raised with a null sender after each plugin is added.
                                PluginLoaded(null, new LoadPluginArguments(plugin));
                            }
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException exc)
            {
                if (PluginLoadFailed != null)
                {
                    // A failure is reported with the file it came from, and loading continues with
                    // the next file. Plugins from this file that were added before the failure
                    // stay in the list.
                    PluginLoadFailed(null, new PluginFailArguments(exc.Message, item));
                }
            }
            catch (Exception exc)
            {
                if (PluginLoadFailed != null)
                {
                    PluginLoadFailed(null, new PluginFailArguments(exc.Message, item));
                }
            }
        }

        public void GetOperations(IOperationList operationList, ref SortedList<string, PluginOperationEventHander> resultList)
        {
            int count = Count;

            // The caller's list reference is replaced with a fresh sorted list, and then each
            // plugin, in index order, registers into operationList.
            resultList = new SortedList<string, PluginOperationEventHander>();

            for (int x = 0; x < count; x++)
            {
                this[x].GetOperations(operationList);
            }
        }

        /// <summary>
        /// Events to load a plugin.
        /// </summary>
        public PluginLoadEventHandler PluginLoaded;
        /// <summary>
        /// Events to load a plugin failed.
        /// </summary>
        public PluginFailEventHandler PluginLoadFailed;
        /// <summary>
        /// Created empty by the constructor, filled by LoadPlugin, and set to null by Dispose.
        /// </summary>
        private List<IPlugin> plugins;

        public PluginController()
        {
            plugins = new List<IPlugin>();
        }
    }
}
