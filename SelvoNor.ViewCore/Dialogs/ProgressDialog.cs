/*
 * Runs a progress window for a task given through ProgressTask and closes it once the task
 * completes. Report only stores the current and total counts. A WinForms timer on the UI thread
 * copies those counts into the label and the bar once a second. OnShown controls the window's
 * lifetime: it paints the starting state, starts the timer, awaits the task, keeps the window up
 * for at least two seconds in all, then closes it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SelvoNor.ViewCore.Dialogs
{
    public class ProgressDialog : DialogBase
    {
        private System.Windows.Forms.Timer updateProgressTimer;
        private Task progressTask;

        private int currentProgress;
        private int totalProgress;

        /// <summary>
        /// Composite format string where {0} receives the current count and {1} the total, so "{0}
        /// of {1}" shows "3 of 8".
        /// </summary>
        private string progressDescription;
        /// <summary>
        /// Milliseconds the dialog stays visible even when the task ends sooner.
        /// </summary>
        private int minimumTimeOnScreen = 2000; 

        private IContainer components;
        private Label lblMessage;
        private ProgressBar pbProgress;
        
        public ProgressDialog()
        {
            InitializeComponent();

            components = new Container();
            updateProgressTimer = new System.Windows.Forms.Timer();
            // A WinForms timer raises Tick on the UI thread, so the handler may set control
            // properties directly.
            updateProgressTimer.Interval = 1000;
            updateProgressTimer.Tick += UpdateProgressTimerOnTick;

            currentProgress = 0;

            // Assigned after InitializeComponent, which sets HasHelp to true, so this value is the
            // one that holds.
            HasHelp = false;
        }

        public ProgressDialog(string headerText, string progressDescription, int totalProgress) : this()
        {
            Header = headerText;
            this.progressDescription = progressDescription;
            this.totalProgress = totalProgress;
            lblMessage.Text = string.Format(progressDescription, 0, totalProgress);
        }

        private void UpdateProgressTimerOnTick(object sender, EventArgs eventArgs)
        {
            lblMessage.Text = string.Format(progressDescription, currentProgress, totalProgress);
            // Integer percentage: 3 of 8 gives 300 / 8 = 37. A total of zero shows 0 instead of
            // dividing by zero.
            pbProgress.Value = totalProgress > 0 ? currentProgress*100/totalProgress : 0;
        }

        public Task ProgressTask
        {
            set
            {
                progressTask = value;
            }
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Shows the initial counts at once instead of leaving the default text until the first
            // tick a second later.
            UpdateProgressTimerOnTick(this, EventArgs.Empty);

            Stopwatch timeOnScreen = Stopwatch.StartNew();

            // Start the timer and wait for the task to finish
            updateProgressTimer.Start();

            // ProgressTask must be set before the dialog is shown. A faulted task does not throw
            // here: the dialog closes all the same, and the caller reads the fault from its task.
            await Task.WhenAny(progressTask);

            // make sure that the progressDialog is visible for at least 2 seconds
            double timeSpent;
            // If the task finished after 500 ms, this waits another 1500 ms. The sleep runs on the
            // thread pool, so the UI keeps processing messages and the timer keeps updating.
            if ((timeSpent = timeOnScreen.Elapsed.TotalMilliseconds) < minimumTimeOnScreen)
            {
                await Task.Run(() =>
                {
                    Thread.Sleep((int) (minimumTimeOnScreen - timeSpent));
                });
            }

            // The task is done, close the dialog
            Close();
        }

        /// <summary>
        /// Only stores the values; the next timer tick displays them.
        /// </summary>
        public void Report(int currentProgress, int totalProgress)
        {
            this.currentProgress = currentProgress;
            this.totalProgress = totalProgress;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                // The timer was never added to components, so it is stopped, unhooked and disposed
                // here.
                updateProgressTimer.Stop();
                updateProgressTimer.Tick -= UpdateProgressTimerOnTick;
                updateProgressTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.lblMessage.ForeColor = System.Drawing.Color.Black;
            this.lblMessage.Location = new System.Drawing.Point(16, 97);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(443, 23);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "Progress message";
            // 
            // pbProgress
            // 
            this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbProgress.Location = new System.Drawing.Point(16, 123);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(440, 23);
            this.pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pbProgress.TabIndex = 2;
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(470, 174);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblMessage);
            this.HasHelp = true;
            this.Name = "ProgressDialog";
            this.Text = string.Empty;
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.pbProgress, 0);
            this.ResumeLayout(false);
        }
    }
}
