/*
 * Keeps a browser-like history of views shown in one host panel, plus a set of views shown in
 * separate floating windows. The backwards list holds the current view at index 0 followed by
 * older ones, and forwards holds the views left by Back, nearest first. Add, Back, Forward and the
 * discard paths rebuild these lists, set currentView to backwards[0] or a fallback, raise
 * StateChanged and call ChangeCurrentView to swap the controls in the panel. Most navigation first
 * calls SaveCurrentView and stops if it fails. Data-change notices go to every listed view except
 * the sender, then to DataChanged listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore
{
    public class ViewController : IViewController
    {
        /// <summary>
        /// Held weakly, so this controller does not keep the callbacks object alive. The error path
        /// in Add and ChangeCurrentView read its Target, which becomes null once the object is
        /// collected.
        /// </summary>
        private readonly WeakReference applicationCallBacks;
        /// <summary>
        /// The host panel, also held weakly. ChangeCurrentView, ViewPanelResized and ClearNoSave
        /// skip the panel work once it has been collected.
        /// </summary>
        private WeakReference parentPanel;

        /// <summary>
        /// Mirrors backwards[0] after Add, Back, Forward and the discard paths. It is null before
        /// the first Add and after a clear.
        /// </summary>
        private ViewBase currentView;
        /// <summary>
        /// Index 0 is the view on screen and later entries are older. Add caps the list at
        /// MAX_VIEW_COUNT + 1 = 9 entries by closing the oldest entry beyond that.
        /// </summary>
        private List<ViewBase> backwards;
        /// <summary>
        /// Views left behind by Back, with the most recently left at index 0. Back caps the list at
        /// MAX_VIEW_COUNT = 8, and any Add empties it.
        /// </summary>
        private List<ViewBase> forwards;
        /// <summary>
        /// Floating windows opened by FloatCurrentView. Each entry's View was taken out of the
        /// panel history.
        /// </summary>
        private List<IFloatingView> floated;
        private const int MAX_VIEW_COUNT = 8;

        /// <summary>
        /// Raised whenever the history or the current view changes. Within this class, subscribers
        /// are added only through AddViewChangeHandler.
        /// </summary>
        private event EventHandler StateChanged;

        /// <summary>
        /// Raised last by NotifyDataChanged, after every listed view other than the sender has been
        /// told of the change.
        /// </summary>
        public event ChangeInformationHandler DataChanged;
        /// <summary>
        /// Extra header and item builders that FillViewContextBar runs only for views with the
        /// ContextBar attribute.
        /// </summary>
        private event ContextBarHeaderConstructionEventHandler ConstructContextBarCategories;
        private event ContextBarItemConstructionEventHandler ConstructContextBarItems;
        /// <summary>
        /// Creates the floating window in FloatCurrentView. When it is null, FloatCurrentView does
        /// nothing.
        /// </summary>
        private readonly RequestNewFloatingViewHandler requestNewFloatingViewHandler;
        /// <summary>
        /// Supplies a fallback view when discarding the current view leaves both history lists
        /// empty.
        /// </summary>
        private readonly RequestNewHomeView requestNewHomeView;

        public ViewController(ScrollableControl parent, RequestNewFloatingViewHandler requestNewFloatingViewHandler, RequestNewHomeView requestNewHomeView, IApplicationCallbacks applicationCallbacks)
        {
            currentView = null;
            this.requestNewFloatingViewHandler = requestNewFloatingViewHandler;
            this.requestNewHomeView = requestNewHomeView;
            applicationCallBacks = new WeakReference(applicationCallbacks);
            parentPanel = new WeakReference(parent);
            backwards = new List<ViewBase>();
            forwards = new List<ViewBase>();
            floated = new List<IFloatingView>();
        }

        /// <summary>
        /// More than one entry is needed because backwards[0] is the current view itself. For
        /// example, [current, previous] gives true.
        /// </summary>
        public bool CanBack
        {
            get
            {
                return backwards.Count > 1;
            }
        }

        public bool CanForward
        {
            get 
            { 
                return forwards.Count > 0; 
            }
        }

        /// <summary>
        /// Float, print, page setup and print preview report true when no view is current, while
        /// help and close report false. Otherwise each tests the matching bit of the view's
        /// Attributes, with NotFloatable inverted.
        /// </summary>
        public bool CanShowHelp
        {
            get
            {
                return currentView != null && (currentView.Attributes & ViewAttributes.Help) == ViewAttributes.Help;
            }
        }

        public bool CanFloatCurrent
        {
            get
            {
                return currentView == null || (currentView.Attributes & ViewAttributes.NotFloatable) != ViewAttributes.NotFloatable;
            }
        }

        public bool CanPrintCurrent
        {
            get
            {
                return currentView == null || (currentView.Attributes & ViewAttributes.Print) == ViewAttributes.Print;
            }
        }

        public bool CanPageSetupCurrent
        {
            get
            {
                return currentView == null || (currentView.Attributes & ViewAttributes.PageSetup) == ViewAttributes.PageSetup;
            }
        }

        public bool CanPrintPreviewCurrent
        {
            get
            {
                return currentView == null || (currentView.Attributes & ViewAttributes.PrintPreview) == ViewAttributes.PrintPreview;
            }
        }

        public bool CanCloseCurrent
        {
            get
            {
                return currentView != null && (currentView.Attributes & ViewAttributes.Close) == ViewAttributes.Close;
            }
        }

        public void OnClipboardChanged()
        {
            if (currentView != null)
            {
                currentView.OnClipboardChanged();
            }
        }

        /// <summary>
        /// Views whose ValidateSave returns false are skipped. A failed Save does not stop the
        /// remaining views from being saved.
        /// </summary>
        public void SaveViewsAndFloaters()
        {
            // First save the current view.
            if (currentView != null && currentView.ValidateSave())
            {
                currentView.Save();
            }

            // Then save any floaters.            
            foreach (IFloatingView view in floated)
            {
                if (view.View.ValidateSave())
                {
                    view.View.Save();
                }
            }
        }

        /// <summary>
        /// Only drops the window from the list; it neither closes the window nor saves its view.
        /// </summary>
        public void CloseFloater(IFloatingView wnd)
        {
            floated.Remove(wnd);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CloseFloatersNoSave()
        {
            // The loop always takes index 0, so it ends only if closing a window removes it from
            // floated, as CloseFloater does. Calling TurnSaveOff before each Close is the only
            // difference from CloseFloaters.
            if (floated.Count > 0)
            {
                while (floated.Count > 0)
                {
                    floated[0].TurnSaveOff();
                    floated[0].Close();
                }
            }
        }

        public void CloseFloaters()
        {
            if (floated.Count > 0)
            {
                // Uses the same index-0 loop as CloseFloatersNoSave but without TurnSaveOff, so it
                // depends on Close removing the entry in the same way.
                while (floated.Count > 0)
                {
                    floated[0].Close();
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a different instance showing the same record does not count.
        /// </summary>
        public bool ViewIsFloated(ViewBase view)
        {
            foreach (IFloatingView window in floated)
            {
                if (ReferenceEquals(view, window.View))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps oldView for newView in place, wherever it sits in the history or a floating
        /// window. It fails when nothing is current, when oldView is neither current nor floated,
        /// or when its save fails.
        /// </summary>
        public bool ReplaceView(ViewBase oldView, ViewBase newView)
        {
            // Decides which of the two replacement paths below is taken.
            bool isFloated = ViewIsFloated(oldView);

            // Even a floated oldView is refused while no view is current.
            if (currentView == null)
            {
                return false;
            }

            if (ReferenceEquals(oldView, currentView) || isFloated)
            {
                // When ValidateSave returns false, the old view is replaced without saving. Only a
                // save that was attempted and failed aborts the replacement.
                if (oldView.ValidateSave() && !oldView.Save())
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // A view that has not been loaded is initialized and given its context bar before it
            // is shown, as in Add.
            if (!newView.IsLoaded)
            {
                newView.Initialize();
                FillViewContextBar(newView);
            }

            if (!isFloated)
            {
                // Only the first matching slot in each list is replaced. newView keeps the old
                // view's position, so Back and Forward reach newView where they would have reached
                // oldView.
                for (int i = 0; i < backwards.Count; i++)
                {
                    if (ReferenceEquals(backwards[i], oldView))
                    {
                        backwards[i] = newView;
                        break;
                    }
                }

                for (int i = 0; i < forwards.Count; i++)
                {
                    if (ReferenceEquals(forwards[i], oldView))
                    {
                        forwards[i] = newView;
                        break;
                    }
                }

                // ChangeCurrentView runs before currentView is reassigned, because it needs only
                // the two views passed to it.
                if (ReferenceEquals(oldView, currentView))
                {
                    ChangeCurrentView(oldView, newView);
                    currentView = newView;
                    currentView.Focus();
                }

                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }

                // The old view is closed only after it has been swapped out of the lists and the
                // panel.
                oldView.SendCloseMessage();
            }
            else
            {
                // A floated oldView keeps its window, which is handed newView. The history and
                // StateChanged are left alone on this path.
                foreach (IFloatingView window in floated)
                {
                    if (ReferenceEquals(oldView, window.View))
                    {
                        window.View = newView;
                        oldView.SendCloseMessage();
                        break;
                    }
                }
            }

            return true;
        }

        public void RefreshState()
        {
            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shows view as the new current view and returns it. It returns null when the current view
        /// fails to save or when an exception occurs. A view matches an existing entry when both
        /// type and ID are equal. With mayRecycle, the existing instance is shown instead of the
        /// passed one; otherwise the existing instance is closed and the passed view is used.
        /// </summary>
        public ViewBase Add(ViewBase view, bool mayRecycle)
        {
            bool reEntry = false;

            try
            {
                // A floating window showing the same type and record is asked to unfloat before
                // the history is searched.
                foreach (IFloatingView window in floated)
                {
                    if (window.View.GetType().Equals(view.GetType()) && window.View.ID.Equals(view.ID))
                    {
                        window.Unfloat();
                        break;
                    }
                }

                //Save current view before continuing
                if (!SaveCurrentView())
                {
                    return null;
                }

                // If the match is the current view, it is flashed and returned with nothing else
                // changed. The loop breaks right after Remove, so the changed list is never
                // enumerated again.
                foreach (ViewBase backwardView in backwards)
                {
                    if (backwardView.GetType().Equals(view.GetType()) && backwardView.ID.Equals(view.ID))
                    {
                        if (ReferenceEquals(currentView, backwardView))
                        {
                            backwardView.Flash();
                            return backwardView;
                        }
                        backwards.Remove(backwardView);

                        if (mayRecycle)
                        {
                            view = backwardView;
                        }
                        else
                        {
                            backwardView.SendCloseMessage();
                        }
                        reEntry = true;
                        break;
                    }
                }
                // The forward history is searched only when backwards had no match.
                if (!reEntry)
                {
                    foreach (ViewBase fwdview in forwards)
                    {
                        if (fwdview.GetType().Equals(view.GetType()) && fwdview.ID.Equals(view.ID))
                        {
                            forwards.Remove(fwdview);

                            if (mayRecycle)
                            {
                                view = fwdview;
                            }
                            else
                            {
                                fwdview.SendCloseMessage();
                            }
                            if (backwards.Count > (MAX_VIEW_COUNT + 1))
                            {
                                backwards[backwards.Count - 1].SendCloseMessage();
                                backwards.RemoveAt(backwards.Count - 1);
                            }
                            reEntry = true;
                            break;
                        }
                    }
                }
                // Any Add discards the whole forward history and closes each view in it, much as a
                // browser does after following a new link.
                ClearForward();

                ViewBase old = currentView;

                if (!view.IsLoaded)
                {
                    view.Initialize();
                    FillViewContextBar(view);
                }

                // Worked example: with 9 entries already present, the insert makes 10, which
                // exceeds MAX_VIEW_COUNT + 1 = 9. The oldest entry at the end is then closed and
                // removed.
                backwards.Insert(0, view);

                if (backwards.Count > (MAX_VIEW_COUNT + 1))
                {
                    backwards[backwards.Count - 1].SendCloseMessage();
                    backwards.RemoveAt(backwards.Count - 1);
                }

                currentView = backwards[0];

                // StateChanged is raised before the panel swap. Focus and DisplayComplete come
                // after it, so the new view is already in the panel when it is told it is
                // complete.
                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }

                ChangeCurrentView(old, currentView);

                currentView.Focus();
                currentView.DisplayComplete();

                return currentView;
            } 
            catch (Exception e) 
            {
                // If the failure came after the new view became current, that view is discarded.
                // DiscardCurrentView then picks a previous, forward or home view in its place.
                if (ReferenceEquals(currentView, view))
                {
                    DiscardCurrentView(view);
                }
                
                // Logging depends on the callbacks object still being alive. The user is shown the
                // message either way.
                if (applicationCallBacks != null && applicationCallBacks.IsAlive)
                {
                    ((IApplicationCallbacks) applicationCallBacks.Target).LogMessage(LogMessageType.Error, e.Message + (e.InnerException != null ? " " + e.InnerException : string.Empty), null);
                }
                MessageBox.Show(Properties.Resources.UnexpectedErrorOccuredPressOkToContinue);
                return null;
            }
        }

        /// <summary>
        /// Returns true when nothing is current. A failed Validate, or a Save that was attempted
        /// and returned false, yields false. SaveUserInterface still runs whenever a view exists,
        /// whatever the outcome.
        /// </summary>
        public bool SaveCurrentView()
        {
            bool ok = true;

            if (currentView != null)
            {
                if (currentView.Validate())
                {
                    if (currentView.ValidateSave() && !currentView.Save())
                    {
                        ok = false;
                    }
                }
                else
                {
                    ok = false;
                }

                currentView.SaveUserInterface();
            }

            return ok;
        }

        /// <summary>
        /// Closes every history entry, including the current view, because it sits at backwards[0].
        /// The panel is not touched here; ClearNoSave removes the control first.
        /// </summary>
        private void ClearBack()
        {
            currentView = null;

            foreach(ViewBase view in backwards)
            {
                view.SendCloseMessage();
            }
            backwards.Clear();            
        }

        private void ClearForward()
        {
            foreach(ViewBase view in forwards)
            {
                view.SendCloseMessage();
            }
            forwards.Clear();
        }

        /// <summary>
        /// The view always builds its own headers and items, and outside handlers add to them only
        /// when the view has the ContextBar attribute. When no header results, nothing is added,
        /// completed or shown.
        /// </summary>
        private void FillViewContextBar(ViewBase view)
        {
            bool first = true;

            RecordIdentifier ID = view.ID;
            string contextDesc = view.ContextDescription;

            ContextBarHeaderConstructionArguments args = new ContextBarHeaderConstructionArguments(view.GetType().ToString(), view, ID);
            SelvoNor.Controls.ContextBar contextBar = view.SetupContextBarHeaders(args);

            if (ConstructContextBarCategories != null && (view.Attributes & ViewAttributes.ContextBar) == ViewAttributes.ContextBar)
            {
                ConstructContextBarCategories(this, args);
            }

            if (args.Count > 0)
            {
                foreach (ContextBarHeader header in args)
                {
                    ContextBarItemConstructionArguments itemArgs = new ContextBarItemConstructionArguments(view, header.Key, ID, contextDesc);
                    view.SetupContextBarItems(itemArgs);

                    if (ConstructContextBarItems != null && (view.Attributes & ViewAttributes.ContextBar) == ViewAttributes.ContextBar)
                    {
                        ConstructContextBarItems(this, itemArgs);
                    }

                    // && binds tighter than ||, so a header is kept when it got items. It is also
                    // kept when it is the first header of a view with the ContextBar attribute,
                    // even if it is empty.
                    if (itemArgs.Count > 0 || first && (view.Attributes & ViewAttributes.ContextBar) == ViewAttributes.ContextBar)
                    {
                        header.Add(itemArgs);
                        contextBar.Headers.Add(header);
                    }

                    // The first header carries the icon and the read-only state whether or not it
                    // was added to the bar.
                    if (first) // Pick up some functionality to display on top of the contextbar
                    {
                        header.Image = view.HeaderIcon;
                        header.ReadOnly = view.ReadOnly;
                        header.ReadOnlyReason = view.ReadOnlyReasonShort;
                    }

                    first = false;
                }

                contextBar.Complete(ID);
                contextBar.Invalidate();
                // The bar is completed for every view that has headers, but it is made visible
                // only when the attribute is set.
                if ((view.Attributes & ViewAttributes.ContextBar) == ViewAttributes.ContextBar)
                {
                    contextBar.Visible = true;
                }
            }
        }

        /// <summary>
        /// Does nothing once the host panel has been collected. Layout stays suspended for the
        /// whole swap.
        /// </summary>
        private void ChangeCurrentView(ViewBase oldCurrentView, ViewBase newCurrentView)
        {
            if(parentPanel == null)
            {
                return;
            }
            if(!parentPanel.IsAlive)
            {
                return;
            }
            ScrollableControl parent = (ScrollableControl)parentPanel.Target;

            parent.SuspendLayout();

            // Callbacks move with the current view: the new view receives them, and the old one is
            // set to null. If the callbacks object was collected, the new view gets null.
            if(newCurrentView != null)
            {
                //Pull off a handler which allows info to be sent to the MainForm for temporary pick ups.
                newCurrentView.Callbacks = (IApplicationCallbacks)applicationCallBacks.Target;

                // The new view is added and docked while parked at -5000, -5000. It is moved to
                // the origin and made visible only after the old view has been removed.
                newCurrentView.Location = new Point(-5000, -5000);
                newCurrentView.AdjustToMaxSize(parent.Height, parent.Width); 
                newCurrentView.Dock = DockStyle.Fill;
                parent.Controls.Add(newCurrentView);
                newCurrentView.BringToFront();
            }

            if(oldCurrentView != null)
            {
                oldCurrentView.Callbacks = null;
                oldCurrentView.Visible = false;
                oldCurrentView.OnHide();
                parent.Controls.Remove(oldCurrentView);

                oldCurrentView.OnIsNotTopmost();
            }
            if (newCurrentView != null)
            {
                newCurrentView.Location = new Point(0, 0);
                newCurrentView.Visible = true;
                newCurrentView.OnIsTopmost();
                newCurrentView.Focus();
            }
            parent.ResumeLayout();
            
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ViewPanelResized()
        {
            // Passes the panel's height and then its width, in the same order ChangeCurrentView
            // uses.
            if (currentView != null && parentPanel != null && parentPanel.IsAlive)
            {
                ScrollableControl parent = (ScrollableControl) parentPanel.Target;
                
                currentView.AdjustToMaxSize(parent.Height, parent.Width);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowHelp(ViewBase view)
        {
            // Works for any given view, not only the current one, but still requires its Help bit.
            if (view != null && (view.Attributes & ViewAttributes.Help) == ViewAttributes.Help)
            {
                view.ShowHelp();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowHelp()
        {
            if (currentView != null && (currentView.Attributes & ViewAttributes.Help) == ViewAttributes.Help)
            {
                currentView.ShowHelp();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void Print()
        {
            if (currentView != null && (currentView.Attributes & ViewAttributes.Print) == ViewAttributes.Print)
            {
                currentView.ManualPrint();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void PageSetup()
        {
            if (currentView != null && (currentView.Attributes & ViewAttributes.PageSetup) == ViewAttributes.PageSetup)
            {
                currentView.ManualPageSetup();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PrintPreview()
        {
            if (currentView != null && (currentView.Attributes & ViewAttributes.PrintPreview) == ViewAttributes.PrintPreview)
            {
                currentView.ManualPrintPreview();
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string HeaderText
        {
            get
            {
                if (currentView == null)
                {
                    return string.Empty;
                }
                return currentView.HeaderText;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<ViewBase> GetForwardsEnumerator()
        {
            // Returns the live list rather than a copy. Index 0 is the view Forward would show
            // next, and enumerating while navigation changes the list makes List<T> throw.
            return forwards;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public IEnumerable<ViewBase> GetBackwardsEnumerator()
        {
            // Also the live list, and it includes the current view at index 0.
            return backwards;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ClearNoSave()
        {
            // Saves nothing. The current view is hidden and, if the panel is still alive, removed
            // from it. Then every history view is closed. Floating windows stay open, and the
            // method always returns true.
            ScrollableControl parent = null;
            if (parentPanel != null && parentPanel.IsAlive)
            {
                parent = (ScrollableControl)parentPanel.Target;
            }
            if(parent != null)
            {
                parent.SuspendLayout();
            }            
            if (currentView != null)
            {
                currentView.Visible = false;
                if(parent != null)
                {
                    parent.Controls.Remove(currentView);
                }
            }
            if(parent != null)
            {
                parent.ResumeLayout();
            }
            ClearBack();
            ClearForward();
            return true;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Clear()
        {
            // Returns false and changes nothing when the current view fails to save.
            if (!SaveCurrentView())
            {
                return false;
            }
            return ClearNoSave();
        }

        /// <summary>
        /// Worked example: backwards [C, B, A] with forwards [] becomes backwards [B, A] and
        /// forwards [C], with B current.
        /// </summary>
        public void Back()
        {
            if (backwards.Count > 1)
            {
                if (!SaveCurrentView())
                {
                    return;
                }
                forwards.Insert(0, backwards[0]);
                backwards.RemoveAt(0);

                // Keeps forwards to MAX_VIEW_COUNT = 8 entries by closing the one farthest from
                // the current view.
                if (forwards.Count > MAX_VIEW_COUNT)
                {
                    forwards[forwards.Count - 1].SendCloseMessage();
                    forwards.RemoveAt(forwards.Count - 1);
                }

                ViewBase old = currentView;
                currentView = backwards[0];

                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }

                ChangeCurrentView(old, currentView);
            }
        }

        /// <summary>
        /// Reverse of Back: forwards[0] returns to the front of backwards. No cap is applied here.
        /// </summary>
        public void Forward()
        {
            if (forwards.Count > 0)
            {
                if (!SaveCurrentView())
                {
                    return;
                }
                backwards.Insert(0, forwards[0]);
                forwards.RemoveAt(0);

                ViewBase old = currentView;
                currentView = backwards[0];

                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }

                ChangeCurrentView(old, currentView);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DisplayItemFromBackStack(ViewBase view)
        {
            // Jumps to an older view by moving it to index 1 and stepping Back once. For example,
            // backwards [C, B, A] with A chosen gives [C, A, B], and Back then makes A current,
            // leaving backwards [A, B] and forwards [C]. A view that is not found is ignored.
            int index = backwards.IndexOf(view);

            if (index < 0)
                return;

            backwards.RemoveAt(index);
            backwards.Insert(1, view);
            Back();
        }

        /// <summary>
        /// This calls the statechanged when we want to display the menus etc...
        /// </summary>
        /// <see cref="SelvoNor.ViewCore.ViewController"/>
        public void NotifyStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void DisplayItemFromForwardStack(ViewBase view)
        {
            // Moves the chosen view to forwards[0] and steps Forward once. For example, forwards
            // [X, Y, Z] with Z chosen gives [Z, X, Y], and Forward then shows Z and leaves
            // forwards [X, Y].
            int index = forwards.IndexOf(view);

            if (index < 0)
                return;

            forwards.RemoveAt(index);
            forwards.Insert(0, view);
            Forward();
        }

        /// <summary>
        /// Calls OnIsTopmost only when the add succeeded; a null result is returned as is.
        /// </summary>
        public ViewBase Add(ViewBase view)
        {
            ViewBase result = Add(view, false);
            if (result != null)
                result.OnIsTopmost();
            return result;// Mark this form as topmost, let the function know we aren't recycling
        }

        /// <summary>
        /// Checks if the view should be saved and then saved if ok
        /// </summary>
        /// <param name="view">The view that needs to be checked and saved</param>
        public bool CloseView(ViewBase view)
        {
            // Always returns true. A view that is neither current nor floated is left alone.
            if (ReferenceEquals(view, currentView))
            {
                CloseCurrentView();
            } else
            {
                foreach (IFloatingView window in floated)
                {
                    // Floated views are matched with ==, while the current view above is matched
                    // by reference.
                    if(view == window.View)
                    {
                        view.OnIsNotTopmost();
                        window.Close();
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The view is discarded only after a successful save. DiscardCurrentView then chooses the
        /// next current view.
        /// </summary>
        public bool CloseCurrentView()
        {
            if (!SaveCurrentView())
            {
                return false;
            }

            if (currentView != null)
            {
                DiscardCurrentView(currentView);
            }

            return true;
        }

        /// <summary>
        /// Checks the forward history, the backward history (which includes the current view) and
        /// every floated view, and stops at the first one with work in progress.
        /// </summary>
        public bool HasProgressRunning()
        {
            for (int i = 0; i < forwards.Count; i++)
            {
                if (forwards[i].HasProgressRunning())
                {
                    return true;
                }
            }

            for (int i = 0; i < backwards.Count; i++)
            {
                if (backwards[i].HasProgressRunning())
                {
                    return true;
                }
            }

            for (int i = 0; i < floated.Count; i++)
            {
                if (floated[i].View.HasProgressRunning())
                {
                    return true;
                }
            }

            return false;
        }

        public void NotifyDataChanged(object sender, DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param)
        {
            // Each loop re-reads the list count. If a notified view removed an entry, the index
            // steps back once so the entry that shifted down is not skipped. For example, with
            // three entries, if notifying index 1 removes one, the next pass sees i = 2 with count
            // 3 > 2, so i becomes 1 and the shifted entry is notified.
            int count = forwards.Count;

            // Send event to all open views that something has changed and that they should refresh the info they have.
            
            for (int i = 0; i < forwards.Count; i++)
            {
                if (forwards.Count < count)
                {
                    i--;
                    count = forwards.Count;
                }
                // The sender is skipped, so the view that made the change is not notified of it.
                if (!ReferenceEquals(sender, forwards[i]))
                {
                    forwards[i].OnDataChanged(changeHint, objectName, changeIdentifier, param);
                }
            }

            count = backwards.Count;

            for (int i = 0; i < backwards.Count; i++)
            {
                if (backwards.Count < count)
                {
                    i--;
                    count = backwards.Count;
                }

                if (!ReferenceEquals(sender, backwards[i]))
                {
                    backwards[i].OnDataChanged(changeHint, objectName, changeIdentifier, param);
                }
            }

            count = floated.Count;

            for(int i = 0; i < floated.Count; i++)
            {
                if (floated.Count < count)
                {
                    i--;
                    count = floated.Count;
                }

                if (!ReferenceEquals(floated[i].View, sender))
                {
                    floated[i].View.OnDataChanged(changeHint, objectName, changeIdentifier, param);
                }
            }
            if (DataChanged != null)
            {
                DataChanged(changeHint, objectName, changeIdentifier, param);
            }
        }

        /// <summary>
        /// The window leaves floated before Add runs, so the floating-window search in Add does not
        /// find it again.
        /// </summary>
        public void UnfloatView(IFloatingView window)
        {
            floated.Remove(window);
            Add(window.View); // Add will take care of removing the other copy if it's in the lists
        }

        /// <summary>
        /// The view leaves the history with viewIsGettingFloated set, so it gets no close message
        /// and remains usable inside the new window. Another view becomes current before the window
        /// is shown.
        /// </summary>
        public void FloatCurrentView()
        {
            if (currentView != null && requestNewFloatingViewHandler != null)
            {
                ViewBase view = currentView;
                DiscardCurrentView(view, true);
                IFloatingView wnd = requestNewFloatingViewHandler.Invoke(view);
                wnd.Show();
                floated.Add(wnd);
            }
        }

        /// <summary>
        /// Removes view from wherever it is. A floated view has its window closed with saving off,
        /// the current view is replaced by the next candidate, and any other history entry is
        /// simply removed. The close message is withheld when the view is about to be floated.
        /// </summary>
        private void DiscardCurrentView(ViewBase view, bool viewIsGettingFloated)
        {
            // First check if the viewbase to discard is floated
            foreach (IFloatingView window in floated)
            {
                if (ReferenceEquals(window.View, view))
                {
                    window.TurnSaveOff();
                    window.Close(); // The close event tag will inform us if this view is to be sent a close message or not
                    CloseFloater(window);
                    return;
                }
            }

            if (ReferenceEquals(view, currentView))
            {
                ViewBase old = currentView;

                // Send close message if view is not getting floated. (floated views mustn't get the close message)
                if (!viewIsGettingFloated)
                {
                    // backwards[0] is the current view here, so this closes view itself.
                    backwards[0].SendCloseMessage();
                }
                backwards.RemoveAt(0);

                // The next current view, in order of preference: the next older view; else the
                // nearest forward view, moved into the now empty backwards list; else a new home
                // view added through Add; else none.
                if (backwards.Count > 0)
                {
                    currentView = backwards[0];
                }
                else if (forwards.Count > 0)
                {
                    currentView = forwards[0];
                    forwards.RemoveAt(0);
                    backwards.Add(currentView);
                }
                else if (requestNewHomeView != null)
                {
                    currentView = Add(requestNewHomeView());
                }
                else
                {
                    currentView = null;
                }

                if (StateChanged != null)
                {
                    StateChanged(this, new EventArgs());
                }

                ChangeCurrentView(old, currentView);

                return;
            }

            // A view that is neither floated nor current is removed from whichever history list
            // holds it. Each loop breaks right after Remove, so enumeration does not continue over
            // a changed list.
            foreach (ViewBase fwd in forwards)
            {
                if (ReferenceEquals(view, fwd))
                {
                    // Send close message if view is not getting floated. (floated views mustn't get the close message)
                    if (!viewIsGettingFloated)
                    {
                        fwd.SendCloseMessage();
                    }

                    forwards.Remove(fwd);
                    break;
                }
            }

            foreach (ViewBase back in backwards)
            {
                if (ReferenceEquals(view, back))
                {
                    // Send close message if view is not getting floated. (floated views mustn't get the close message)
                    if (!viewIsGettingFloated)
                    {
                        back.SendCloseMessage();
                    }

                    backwards.Remove(back);
                    break;
                }
            }

            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Tells the view it is no longer topmost before discarding it; this path closes the view
        /// rather than floating it.
        /// </summary>
        public void DiscardCurrentView(ViewBase view)
        {
            view.OnIsNotTopmost();
            DiscardCurrentView(view, false);
        }

        /// <summary>
        /// Handlers added here run in FillViewContextBar for views with the ContextBar attribute,
        /// on the first build and on every rebuild.
        /// </summary>
        public void AddContextBarItemConstructionHandler(ContextBarItemConstructionEventHandler handler)
        {
            ConstructContextBarItems += handler;
        }

        public void AddContextBarCategoryConstructionHandler(ContextBarHeaderConstructionEventHandler handler)
        {
            ConstructContextBarCategories += handler;
        }

        public ViewBase CurrentView
        {
            get
            {
                return currentView;
            }
        }

        public void AddViewChangeHandler(EventHandler handler)
        {
            StateChanged += handler;
        }

        /// <summary>
        /// Clears the bar and runs the full build again, so the view and the added handlers can
        /// change an existing view's bar.
        /// </summary>
        public void RebuildViewContextBar(ViewBase view)
        {
            view.ClearContextBar();
            FillViewContextBar(view);
        }
    }
}
