/*
 * Declares delegate types for the view framework's callbacks and events, grouped by the area that
 * raises them. Most follow the sender-plus-arguments event pattern, and the rest pass specific
 * values. ViewController uses three of them directly: RequestNewHomeView supplies a view when
 * discarding leaves none, RequestNewFloatingViewHandler wraps a view in a floating window, and
 * ChangeInformationHandler is the type of its DataChanged event.
 */
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewCore.Ribbon;

namespace SelvoNor.ViewCore
{
    #region ShowParentView

    /// <summary>
    /// Takes no arguments; ViewController passes the returned view straight to Add when its history
    /// runs empty.
    /// </summary>
    public delegate ViewBase RequestNewHomeView();
    public delegate void ShowParentViewHandler(RecordIdentifier id);

    #endregion

    #region OperationView

    public delegate void OperationCategoryEventHandler(object sender, OperationCategoryArguments args);
    public delegate void OperationItemEventHandler(object sender, OperationItemArguments args);
    public delegate void OperationbuttonEventHandler(object sender, OperationButtonArguments args);
    public delegate void OperationTriggerEventHandler(object sender, OperationTriggerArguments args);

    #endregion

    #region NavigationView

    public delegate void ListItemEventHandler(object sender, ListItemEventArguments args);
    public delegate void ContextBarHeaderConstructionEventHandler(object sender, ContextBarHeaderConstructionArguments args);
    public delegate void ContextBarItemConstructionEventHandler(object sender, ContextBarItemConstructionArguments args);
    public delegate void SearchBarConstructionEventHandler(object sender, SearchBarConstructionArguments args);

    #endregion

    #region RibbonView

    public delegate void RibbonPageEventHandler(object sender, RibbonPageArguments args);
    public delegate void RibbonPageCategoryEventHandler(object sender, RibbonPageCategoryArguments args);
    public delegate void RibbonPageCategoryItemEventHandler(object sender, RibbonPageCategoryItemArguments args);
    public delegate void ItemHandlerKnown(CategoryItem item, ItemHandler handler);

    #endregion

    #region MenuView

    public delegate void MenuConstructionEventHandler(object sender, MenuConstructionArguments args);

    #endregion

    #region Login

    public delegate void LoginEventHandler(object sender, LoginEventArgs args);

    #endregion

    #region Tablets

    /// <summary>
    /// Receives the same change kind, object name, record identifier and extra value that
    /// ViewController.NotifyDataChanged has already passed to each open view.
    /// </summary>
    public delegate void ChangeInformationHandler(DataEntityChangeType changeType, string objectName, RecordIdentifier changeID, object param);
    /// <summary>
    /// ViewController calls Show on the returned window and then adds it to its floating list.
    /// </summary>
    public delegate IFloatingView RequestNewFloatingViewHandler(ViewBase view);

    #endregion

    #region Plugins

    public delegate void PluginLoadEventHandler(object sender, LoadPluginArguments args);
    public delegate void PluginFailEventHandler(object sender, PluginFailArguments args);

    #endregion
}
