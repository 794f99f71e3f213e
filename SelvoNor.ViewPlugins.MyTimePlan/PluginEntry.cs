/*
 * Serves as the plugin's entry point into the host. Init stores the connection manager and the
 * framework callbacks in static fields. It then registers handlers that add the settings tab, the
 * ribbon and operation-list entries and a login action, and it registers the data providers. Other
 * plugin classes read DataModel and Framework statically, so Init must run before any of them.
 */
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using SelvoNor.ViewPlugins.MyTimePlan.ViewPages;
using SelvoNor.ViewPlugins.MyTimePlan.Views;
using SelvoNor.ViewPlugins.MyTimePlan.Api;

namespace SelvoNor.ViewPlugins.MyTimePlan
{
    public class PluginEntry : IPlugin
    {
        /// <summary>
        /// Shared by every view and handler in the plugin; null until Init runs.
        /// </summary>
        internal static IConnectionManager DataModel;

        internal static IApplicationCallbacks Framework;

        public string Description
        {
            get { return Properties.Resources.MyTimePlan; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Adds one operation whose handler opens the export view.
        /// </summary>
        public void GetOperations(IOperationList operations)
        {
            operations.AddOperation(Properties.Resources.ViewMyTimePlan, PluginOperations.ShowMyTimePlanExportView);

        }

        /// <summary>
        /// Always false, and Message always returns null, so this plugin answers no host feature
        /// queries or messages.
        /// </summary>
        public bool ImplementsFeature(object sender, string message, object parameters)
        {
            return false;

        }

        public void Init(IConnectionManager dataModel, IApplicationCallbacks frameworkCallbacks)
        {
            // Set first because every handler registered below reads these static fields.
            PluginEntry.DataModel = dataModel;

            PluginEntry.Framework = frameworkCallbacks;

            // Static event subscription: ConstructTabs runs for each tab panel being built and
            // filters by context name itself.
            SelvoNor.ViewCore.Controls.TabControl.TabPanelConstructionHandler += PluginOperations.ConstructTabs;

            frameworkCallbacks.AddOperationCategoryConstructionHandler(PluginOperations.AddOperationCategoryHandler);
            frameworkCallbacks.AddOperationItemConstructionHandler(PluginOperations.AddOperationItemHandler);
            frameworkCallbacks.AddOperationButttonConstructionHandler(PluginOperations.AddOperationButtonHandler);

            frameworkCallbacks.AddRibbonPageConstructionHandler(PluginOperations.AddRibbonPages);
            frameworkCallbacks.AddRibbonPageCategoryConstructionHandler(PluginOperations.AddRibbonPageCategories);
            frameworkCallbacks.AddRibbonPageCategoryItemConstructionHandler(PluginOperations.AddRibbonPageCategoryItems);

            frameworkCallbacks.AddLoginHandler(PluginOperations.OnLogin);
            // Must run before any PluginProviders getter is used, for example when the settings
            // page loads or a login triggers the manager.
            PluginProviders.RegisterDataProviders();
        }

        public object Message(object sender, string message, object parameters)
        {
            return null;
        }
    }
}
