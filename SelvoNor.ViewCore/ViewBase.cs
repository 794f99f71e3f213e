using System;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Controls.Progress;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.Utilities.ErrorHandling;
using SelvoNor.ViewCore.Enums;
using SelvoNor.ViewCore.EventArguments;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Base class of every view the ViewController shows. Subclasses put their controls in
    /// pnlBottom; the view's context bar sits at the right. The controller calls Initialize once
    /// (which loads the data), asks ValidateSave and Save before it navigates away, and calls
    /// SendCloseMessage when the view leaves the history for good.
    /// </summary>
    public class ViewBase : UserControl
    {
        private const int CONTEXT_BAR_WIDTH = 200;
        private const int TIMED_PROGRESS_INTERVAL = 1500;

        protected Panel pnlBottom;
        private Panel pnlContextBar;
        private ContextBar contextBar;

        private LoadingIndicator progress;
        private bool isLoaded;
        private Size fixedSize;

        public ViewBase()
        {
            InitializeComponent();

            Attributes = ViewAttributes.None;
            HeaderText = string.Empty;
        }

        /// <summary>
        /// The attributes a small view starts from: it can be closed and shows its context bar.
        /// </summary>
        protected static ViewAttributes DefaultSmallViewAttributes
        {
            get { return ViewAttributes.Close | ViewAttributes.ContextBar; }
        }

        /// <summary>
        /// What the view offers (close, print, help, context bar...). Read by the ViewController.
        /// </summary>
        public ViewAttributes Attributes { get; set; }

        /// <summary>
        /// The text the main window shows for the view.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// The icon shown at the top of the context bar.
        /// </summary>
        public Image HeaderIcon { get; set; }

        /// <summary>
        /// Shown as a read-only bar at the top of the context bar.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The short reason shown with ReadOnly; null shows the default text.
        /// </summary>
        public virtual string ReadOnlyReasonShort
        {
            get { return null; }
        }

        /// <summary>
        /// Describes what the view shows; handed to the context bar item handlers.
        /// </summary>
        public virtual string ContextDescription
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The name of the view's context; the text of the view's own header in the context bar.
        /// </summary>
        protected virtual string LogicalContextName
        {
            get { return HeaderText; }
        }

        /// <summary>
        /// The record the view shows. Together with the type it tells two views apart.
        /// </summary>
        public virtual RecordIdentifier ID
        {
            get { return RecordIdentifier.Empty; }
        }

        /// <summary>
        /// The main window's callbacks, set while the view is the current docked view and null
        /// otherwise.
        /// </summary>
        public IApplicationCallbacks Callbacks { get; set; }

        /// <summary>
        /// True once Initialize has run.
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
        }

        /// <summary>
        /// Loads the data of the view; only the first call does anything.
        /// </summary>
        public void Initialize()
        {
            if (isLoaded)
            {
                return;
            }

            isLoaded = true;
            LoadData(false);
        }

        /// <summary>
        /// Override to load the data into the controls.
        /// </summary>
        /// <param name="isRevert">True when the unsaved changes are thrown away.</param>
        protected virtual void LoadData(bool isRevert)
        {
        }

        /// <summary>
        /// Override to tell whether there are changes to save.
        /// </summary>
        protected virtual bool DataIsModified()
        {
            return false;
        }

        /// <summary>
        /// Override to save the changes; false when they could not be saved.
        /// </summary>
        protected virtual bool SaveData()
        {
            return true;
        }

        /// <summary>
        /// Override to store the layout settings (sort order...) of the view.
        /// </summary>
        public virtual void SaveUserInterface()
        {
        }

        /// <summary>
        /// Called when another view reports a change of data.
        /// </summary>
        public virtual void OnDataChanged(DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param)
        {
        }

        /// <summary>
        /// True when the view is loaded and holds changes, that is when Save must be called.
        /// </summary>
        public bool ValidateSave()
        {
            try
            {
                return isLoaded && DataIsModified();
            }
            catch (Exception e)
            {
                ReportError(e, Resources.UnexpectedErrorOccuredWhenTryingToValidatePressOkToContinue);
                return false;
            }
        }

        /// <summary>
        /// Saves the changes; false when the save failed and the view must stay.
        /// </summary>
        public bool Save()
        {
            try
            {
                return SaveData();
            }
            catch (Exception e)
            {
                ReportError(e, Resources.UnexpectedErrorOccuredWhenTryingToSavePressOkToContinue);
                return false;
            }
        }

        /// <summary>
        /// Tells the view that it is closed and will not be shown again.
        /// </summary>
        public void SendCloseMessage()
        {
            OnClose();
        }

        /// <summary>
        /// Override to release what the view holds when it closes.
        /// </summary>
        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Builds the view's own headers of the context bar: the actions header (key: type name +
        /// ".Actions") and the related forms header (key: type name + "Forms").
        /// </summary>
        /// <returns>The view's context bar, which the caller fills.</returns>
        public ContextBar SetupContextBarHeaders(ContextBarHeaderConstructionArguments args)
        {
            args.Add(new ContextBarHeader(LogicalContextName, GetType().ToString() + ".Actions"), 10);
            args.Add(new ContextBarHeader(Resources.Related, GetType().ToString() + "Forms"), 50);

            return contextBar;
        }

        /// <summary>
        /// Lets the view add its items to one header of the context bar.
        /// </summary>
        public void SetupContextBarItems(ContextBarItemConstructionArguments args)
        {
            OnSetupContextBarItems(args);
        }

        /// <summary>
        /// Override to add items to the headers of the context bar; arguments.CategoryKey tells
        /// which header.
        /// </summary>
        protected virtual void OnSetupContextBarItems(ContextBarItemConstructionArguments arguments)
        {
        }

        /// <summary>
        /// Removes every header and item and hides the context bar until it is filled again.
        /// </summary>
        public void ClearContextBar()
        {
            contextBar.Clear();
            contextBar.Visible = false;
        }

        /// <summary>
        /// Briefly tints the view, to show the user that the view asked for is this one.
        /// </summary>
        public void Flash()
        {
            Color normal = pnlBottom.BackColor;
            Timer timer = new Timer();

            pnlBottom.BackColor = SystemColors.Highlight;
            pnlBottom.Refresh();

            timer.Interval = 150;
            timer.Tick += delegate
            {
                timer.Stop();
                timer.Dispose();
                pnlBottom.BackColor = normal;
            };
            timer.Start();
            Focus();
        }

        /// <summary>
        /// Called once the view is docked, shown and focused.
        /// </summary>
        public virtual void DisplayComplete()
        {
        }

        public virtual void OnClipboardChanged()
        {
        }

        /// <summary>
        /// Called when the view becomes the one the user works in.
        /// </summary>
        public virtual void OnIsTopmost()
        {
        }

        /// <summary>
        /// Called when another view takes the user's focus from this one.
        /// </summary>
        public virtual void OnIsNotTopmost()
        {
        }

        /// <summary>
        /// Called when the view is taken out of the view area.
        /// </summary>
        public virtual void OnHide()
        {
        }

        /// <summary>
        /// Fits the view into an area of the given size. A FixedSize view keeps at least the size
        /// it was designed with and scrolls when the area is smaller; other views fill the area.
        /// </summary>
        public void AdjustToMaxSize(int height, int width)
        {
            if ((Attributes & ViewAttributes.FixedSize) != ViewAttributes.FixedSize)
            {
                return;
            }

            // The first call comes before the view is docked, so Size is still the designed size.
            if (fixedSize.IsEmpty)
            {
                fixedSize = Size;
            }

            AutoScrollMinSize = fixedSize;
            AutoScroll = height < fixedSize.Height || width < fixedSize.Width;
        }

        /// <summary>
        /// Shows the help of the view.
        /// </summary>
        public virtual void ShowHelp()
        {
            if (Callbacks != null)
            {
                Callbacks.ShowHelp(GetType().Assembly, GetType().ToString());
            }
        }

        /// <summary>
        /// Override to print the view (ViewAttributes.Print).
        /// </summary>
        public virtual void ManualPrint()
        {
        }

        /// <summary>
        /// Override to set up the printed page (ViewAttributes.PageSetup).
        /// </summary>
        public virtual void ManualPageSetup()
        {
        }

        /// <summary>
        /// Override to show a print preview (ViewAttributes.PrintPreview).
        /// </summary>
        public virtual void ManualPrintPreview()
        {
        }

        /// <summary>
        /// True while a progress display is shown.
        /// </summary>
        public bool HasProgressRunning()
        {
            return progress != null;
        }

        /// <summary>
        /// Shows a progress display with the text over the view and then runs the work on the UI
        /// thread, once the display had a moment to paint. The display stays until HideProgress
        /// is called, so the work must call it when it is done.
        /// </summary>
        protected void ShowProgress(MethodInvoker work, string text)
        {
            HideProgress();

            progress = LoadingIndicator.ShowOnParent(this, delegate
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    HideProgress();
                    SharedControls.ShowUnexpectedError(e);
                }
            });
            progress.Text = text;
        }

        /// <summary>
        /// Shows a progress display with the text for a moment, as a notice.
        /// </summary>
        protected void ShowTimedProgress(string text)
        {
            HideProgress();

            LoadingIndicator indicator = LoadingIndicator.ShowOnParent(this);
            Timer timer = new Timer();

            indicator.Text = text;
            progress = indicator;

            timer.Interval = TIMED_PROGRESS_INTERVAL;
            timer.Tick += delegate
            {
                timer.Stop();
                timer.Dispose();

                // A newer display may have taken this one's place.
                if (ReferenceEquals(progress, indicator))
                {
                    HideProgress();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Removes the progress display.
        /// </summary>
        protected void HideProgress()
        {
            if (progress != null)
            {
                LoadingIndicator indicator = progress;

                progress = null;
                Controls.Remove(indicator);
                indicator.Dispose();
            }
        }

        protected string GetLocalizedSearchingText()
        {
            return Resources.Searching;
        }

        private void ReportError(Exception e, string message)
        {
            if (SharedControls.ErrorLog != null)
            {
                SharedControls.ErrorLog.LogMessage(LogMessageType.Error, e.Message + (e.InnerException != null ? " " + e.InnerException : string.Empty), null);
            }

            MessageBox.Show(message);
        }

        private void OnContextBarVisibleChanged(object sender, EventArgs e)
        {
            // The bar sits in a panel of its own, so that its items find the view three parents
            // up; the panel takes room only while the bar is shown.
            pnlContextBar.Width = contextBar.Visible ? CONTEXT_BAR_WIDTH : 0;
        }

        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlContextBar = new System.Windows.Forms.Panel();
            this.contextBar = new SelvoNor.Controls.ContextBar();
            this.pnlContextBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 0);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(700, 500);
            this.pnlBottom.TabIndex = 0;
            // 
            // pnlContextBar
            // 
            this.pnlContextBar.Controls.Add(this.contextBar);
            this.pnlContextBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlContextBar.Location = new System.Drawing.Point(700, 0);
            this.pnlContextBar.Name = "pnlContextBar";
            this.pnlContextBar.Size = new System.Drawing.Size(0, 500);
            this.pnlContextBar.TabIndex = 1;
            // 
            // contextBar
            // 
            this.contextBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextBar.Name = "contextBar";
            this.contextBar.TabIndex = 0;
            this.contextBar.Visible = false;
            this.contextBar.VisibleChanged += new System.EventHandler(this.OnContextBarVisibleChanged);
            // 
            // ViewBase
            // 
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlContextBar);
            this.Name = "ViewBase";
            this.Size = new System.Drawing.Size(700, 500);
            this.pnlContextBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
