using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewCore.Controls;
using SelvoNor.ViewCore.EventArguments;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Interface that is needed to be implemented by a plugin that will paint something on the dashboard
    /// for HQ.
    /// 
    /// The RegisterDashboardItems function is called by the framework to let the plugin declare which
    /// controls can be used on the Dashboard.
    /// 
    /// The LoadDashboardItem function is called by the framework when an item is activated on the dashboard.
    /// </summary>
    public interface IPluginDashboardProvider
    {
        /// <summary>
        /// Called by the framework to let the plugin register which dashboard items it wants to implement.
        /// For every item that will be supported add it to the Items list in the args.
        /// </summary>
        /// <param name="args">Arguments from the framework</param>
        void RegisterDashBoardItems(DashboardItemArguments args);

        /// <summary>
        /// Called by the framework to let the plugin initialize the dashboard item and return its data.
        /// 
        /// The item will be one of the one that was registered in the RegisterDashBoardItems call.
        /// 
        /// The function is called from a separate thread so the plugin can do database calls, long lasting 
        /// processes and socket communication without affecting the performance of the UI.
        /// </summary>
        /// <param name="threadedEntry">A data model to use for database calls</param>
        /// <param name="item">The item to initialize, only one item will be given per call.</param>
        void LoadDashboardItem(IConnectionManager threadedEntry, DashboardItem item);
    }
}
