using System;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.ViewCore.Enums;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Controls the behaviour of the ViewBase objects on the view side.
    /// </summary>
    public interface IViewController
    {
        /// <summary>
        /// Called by the framework to let the view controller create the view.
        /// </summary>
        /// <param name="view"></param>
        /// <returns>The view that was created otherwise null</returns>
        ViewBase Add(ViewBase view);


        /// <summary>
        /// CurrentView may be one of several views, since floated views are handled apart from it.
        /// </summary>
        ViewBase CurrentView { get; }

        /// <summary>
        /// The error handler reports a fatal error and tells the framework to close the current view.
        /// The error handler also asks the view to attempt and recover lost resources.
        /// </summary>
        /// <param name="view">The view that is a source of the problem</param>
        void DiscardCurrentView(ViewBase view);

        /// <summary>
        /// Closes the current view, before doing that it checks if the view has unsaved data.
        /// It is also possible to revert or save based on what is configured.
        /// 
        /// If the child returns false this function return false.
        /// </summary>
        /// <returns>False aborts the close</returns>
        bool CloseCurrentView();

        /// <summary>
        /// Checks if the current view is the one to close, if it is closes it. If not
        /// it checks all floating views to check if that is what is to close.
        /// </summary>
        bool CloseView(ViewBase view);

        /// <summary>
        /// Called to notify all views that data has changed and perhaps they need to update it.
        /// </summary>
        /// <param name="sender">ViewBase must be the sender of the notification</param>
        /// <param name="changeHint">Type of change</param>
        /// <param name="objectName">If changeHint is other the objectName must be set to something to tell the system what the change is</param>
        /// <param name="changeIdentifier">The identifire to what changed</param>
        void NotifyDataChanged(object sender, IxneNexChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param);

        /// <summary>
        /// Handler registrations below add callbacks that the controller calls while it builds the
        /// context bar.
        /// </summary>
        void AddContextBarItemConstructionHandler(ContextBarItemConstructionEventHandler handler);

        void AddContextBarCategoryConstructionHandler(ContextBarHeaderConstructionEventHandler handler);

        void AddViewChangeHandler(EventHandler handler);

        /// <summary>
        /// Call this after changing something the context bar depends on, so the bar for that view
        /// is rebuilt.
        /// </summary>
        void RebuildViewContextBar(ViewBase view);

        /// <summary>
        /// Tells whether the view lives in a floating window rather than in the main view area.
        /// </summary>
        bool ViewIsFloated(ViewBase view);

        /// <summary>
        /// If the oldView if defloating update it
        /// </summary>
        /// <param name="oldView"></param>
        /// <param name="newView"></param>
        /// <returns></returns>
        bool ReplaceView(ViewBase oldView, ViewBase newView);
        /// <summary>
        /// RefreshState and NotifyStateChanged take no arguments and act on the controller's
        /// current state.
        /// </summary>
        void RefreshState();
        void NotifyStateChanged();
    }
}
