using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Contract the host hands to each plug-in in Init; it also carries the error log, so plug-ins
    /// report errors through the same object.
    /// </summary>
    public interface IApplicationCallbacks : SelvoNor.Utilities.ErrorHandling.IErrorLog
    {
        void ShowHelp(System.Reflection.Assembly assembly, string key);
        void Search(ISearchPanelFactory searchProvider, string text);
        void Search(ISearchPanelFactory searchProvider, SelvoNor.Utilities.Tools.SearchParameter[] parameters);
        void SuspendSearchBarClosing();
        void ResumeSearchBarClosing();
        void AddSearchBarConstructionHandler(SearchBarConstructionEventHandler handler);
        /// <summary>
        /// The role flags below are read-only here; a plug-in can query them but never change them.
        /// </summary>
        FrameworkTypeEnum FrameworkType { get; }
        bool IsSiteManager { get; }
        bool IsSiteManagerBasic { get; }
        bool IsViewManager { get; }
        bool IsAtleastSiteManagerBasic { get; }

        /// <summary>
        /// ImageList serves WinForms controls that take an image index, while GetImage returns a
        /// single image by enum value.
        /// </summary>
        ImageList GetImageList();
        System.Drawing.Image GetImage(ImageEnum imageEnum);

        IViewController ViewController { get; }

        /// <summary>
        /// Gets the main window which the application is using.
        /// </summary>
        /// <value>The window to use as parent for windows that needs a parent object.</value>
        IWin32Window MainWindow { get; }


        /// <summary>
        /// Loads a service and instantiates it with a specified name.
        /// </summary>
        /// <param name="serviceName">The configuration name for the service.</param>
        /// <param name="className">The name of the class to instantiate.</param>
        /// <param name="parameters">The parameters to send to the constructor of the class being loaded.</param>
        /// <returns>An instance of the service if it was found and got successfully initialized.</returns>
        /// <returns>NULL if the service was not found or could not initialize.</returns>
        [Obsolete("Do not use this function it will not be supported any more and is scheduled to be removed", true)]
        Object LoadService(string serviceName, string className, object[] parameters);
        /// <summary>
        /// The Add...Handler methods register callbacks with the host; none of them has a matching
        /// remove here.
        /// </summary>
        void AddLoginHandler(LoginEventHandler handler);
        SelvoNor.Utilities.IO.FolderItem SvgFolderPath { get; }
        void AddSettingsHandler(SelvoNor.Utilities.Settings.SettingsEventHandler handler);

        void SaveConfigurations();
        void AddOperationCategoryConstructionHandler(OperationCategoryEventHandler handler);
        void AddOperationItemConstructionHandler(OperationItemEventHandler handler);
        void AddOperationButttonConstructionHandler(OperationbuttonEventHandler handler);
        void AddRibbonPageConstructionHandler(RibbonPageEventHandler handler);
        void AddRibbonPageCategoryConstructionHandler(RibbonPageCategoryEventHandler handler);
        void AddRibbonPageCategoryItemConstructionHandler(RibbonPageCategoryItemEventHandler handler);
        void AddMenuConstructionConstructionHandler(MenuConstructionEventHandler handler);
        /// <summary>
        /// ContextMenuNotify passes a key and a context object, and GetContextMenuContext returns
        /// an object, so callers must cast the result themselves.
        /// </summary>
        void ContextMenuNotify(string key, ContextMenuStrip contextMenu, object context);
        object GetContextMenuContext();

        /// <summary>
        /// FindImplementor takes the same three arguments as IPlugin.ImplementsFeature and returns
        /// an IPlugin.
        /// </summary>
        IPlugin FindImplementor(object sender, string message, object parameters);
        Dictionary<Guid, ContextStyleDescriptor> GetPluginContextStyleDescriptors();
        void AddOperationTrigger(OperationTriggerEventHandler handler);
        void RunOperationWithTrigger(SelvoNor.ViewCore.EventArguments.OperationTriggerArguments args);
        void SetDashboardItemDirty(Guid dashboardID);
        void SetAllDashboardItemsDirty();
        void ShowOptionsDialog();
        /// <summary>
        /// RunOperation and CanRunOperation both identify the operation by a string key.
        /// </summary>
        bool CanRunOperation(string operationKey);
        void RunOperation(string operationKey, object sender, SelvoNor.ViewCore.EventArguments.PluginOperationArguments args);
    }
}
