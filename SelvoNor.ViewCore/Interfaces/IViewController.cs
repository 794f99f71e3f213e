/*
 * Contract for the component that manages the current view, its back and forward history and its
 * floating view windows, so callers can navigate, save, close, print and broadcast data changes
 * without the concrete class. ViewController implements it and keeps the current view at the head
 * of its backward history.
 */
using System.Collections.Generic;
using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore.Enums;

namespace SelvoNor.ViewCore.Interfaces
{
    public interface IViewController
    {
        bool CanBack { get; }
        bool CanForward { get; }
        bool CanShowHelp { get; }
        bool CanFloatCurrent { get; }
        bool CanPrintCurrent { get; }
        bool CanPageSetupCurrent { get; }
        bool CanPrintPreviewCurrent { get; }
        bool CanCloseCurrent { get; }

        void OnClipboardChanged();

        void SaveViewsAndFloaters();

        void CloseFloater(IFloatingView wnd);

        void CloseFloatersNoSave();

        void CloseFloaters();

        bool ViewIsFloated(ViewBase view);

        bool ReplaceView(ViewBase oldView, ViewBase newView);

        void RefreshState();

        /// <summary>
        /// In ViewController this returns null when the current view fails to save. mayRecycle lets
        /// an existing view with the same type and ID be shown instead of the passed one.
        /// </summary>
        ViewBase Add(ViewBase view, bool mayRecycle);

        bool SaveCurrentView();

        void ViewPanelResized();

        void ShowHelp(ViewBase view);

        void ShowHelp();

        void Print();

        void PageSetup();

        void PrintPreview();

        string HeaderText { get; }

        IEnumerable<ViewBase> GetForwardsEnumerator();

        IEnumerable<ViewBase> GetBackwardsEnumerator();

        bool ClearNoSave();

        bool Clear();

        void Back();

        void Forward();

        void DisplayItemFromBackStack(ViewBase view);

        void NotifyStateChanged();

        void DisplayItemFromForwardStack(ViewBase view);

        ViewBase Add(ViewBase view);

        bool CloseView(ViewBase view);

        bool CloseCurrentView();

        bool HasProgressRunning();

        /// <summary>
        /// The defaults for the last two parameters apply only when calling through this interface,
        /// because ViewController's own signature declares none.
        /// </summary>
        void NotifyDataChanged(object sender, DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier = default, object param = null);

        void UnfloatView(IFloatingView window);

        void FloatCurrentView();

        void DiscardCurrentView(ViewBase view);

        void AddViewChangeHandler(System.EventHandler handler);

        void RebuildViewContextBar(ViewBase view);

        void AddContextBarItemConstructionHandler(ContextBarItemConstructionEventHandler handler);

        void AddContextBarCategoryConstructionHandler(ContextBarHeaderConstructionEventHandler handler);

        ViewBase CurrentView { get; }
    }
}
