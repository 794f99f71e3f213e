using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// The TaskIndicator class is indicates the current statuss of a process such as a synchronization.
    /// </summary>
	public class TaskIndicator : UserControl
	{
        /// <summary>
        /// The state of the TaskIndicator
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// The task has not started.
            /// </summary>
            NotStarted,

            /// <summary>
            /// The task is in progress.
            /// </summary>
            InProgress,

            /// <summary>
            /// The task was completed.
            /// </summary>
            Done
        }

        private Timer timer;
        private StatusEnum status;
        private bool imagePartA;
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Creates a new TaskIndicator.
        /// </summary>
		public TaskIndicator()
		{
            imagePartA = false;

			InitializeComponent();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            status = StatusEnum.NotStarted;
		}

        /// <summary>
        /// Enforcees the size of the control.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Keeps the control at 20x20. Setting Size raises this again, which then finds 20x20
            // and stops.
            if (Size.Height != 20 || Size.Width != 20)
            {
                Size = new Size(20, 20);
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Provides the default size of the control
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(20, 20);
            }
        }
        /// <summary>
        /// The status of the indicator.
        /// </summary>
        public StatusEnum Status
        {
            get { return status; }

            set
            {
                if (status != value)
                {
                    // A timer exists only while the status is InProgress. Leaving that state stops
                    // it and drops it.
                    if (status == StatusEnum.InProgress)
                    {
                        timer.Stop();
                        timer.Tick -= new EventHandler(timer_Tick);
                        timer = null;
                    }

                    if (value == StatusEnum.InProgress)
                    {
                        timer = new System.Windows.Forms.Timer();
                        // The image flips every 200 ms, so one A/B cycle takes 400 ms.
                        timer.Interval = 200;
                        timer.Tick += new EventHandler(timer_Tick);
                        timer.Start();
                    }

                    status = value;
                    Invalidate();
                }
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            imagePartA = !imagePartA;
            Invalidate();
        }


        /// <summary>
        /// Overriding the OnPaint method.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            if (status == StatusEnum.InProgress)
            {
                if (imagePartA)
                {
                    g.DrawImage(Properties.Resources.RefreshIndicatorA20, 0, 0);
                }
                else
                {
                    g.DrawImage(Properties.Resources.RefreshIndicatorB20, 0, 0);
                }
            }
            else if (status == StatusEnum.Done)
            {
                g.DrawImage(Properties.Resources.RefreshIndicatorDone20, 0, 0);
            }
            else if (DesignMode)
            {
                g.DrawImage(Properties.Resources.RefreshIndicatorDone20, 0, 0);
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The tick handler is detached so that no tick invalidates the control after
                // disposal.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Tick -= new EventHandler(timer_Tick);
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Size = new Size(20, 20);
            ResumeLayout(false);
        }
	}
}
