/*
 * Declares delegate types for dashboard item events and the tab control, including the factories
 * that build a tab's logic object and its view from a TabControl.Tab.
 */
using SelvoNor.Controls;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewCore.EventArguments;

namespace SelvoNor.ViewCore.Controls
{
    #region Dashboard
    
    public delegate void DashboardItemDelegate(object sender, DashboardItemEventArgs args);

    #endregion

    #region TabControl

    public delegate void TabPanelConstructionEventHandler(object sender, TabPanelConstructionArguments args);
    public delegate void WantsTabPanelEventHandler(object sender, TabPanelEventArgument args);
    /// <summary>
    /// Carries the tab control, the tab the message is for, an integer hint and an untyped payload.
    /// </summary>
    public delegate void TabMessageHandler(TabControl sender, TabControl.Tab tab, int hint, object data);
    public delegate ITabLogic LogicFactoryHandler(TabControl.Tab tab);
    public delegate ITabView PanelFactoryHandler(TabControl sender, TabControl.Tab tab);

    #endregion
}
