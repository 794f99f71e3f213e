/*
 * Shows an animated spinner by drawing a set of precomputed frames, one per paint. The frames come
 * from SpinningProgressRenderer and are built lazily on the first paint. That paint also starts a
 * timer whose ticks only invalidate the control, so each repaint steps one frame further. Changing
 * the size, either colour or any appearance property disposes the frames and stops the timer, and
 * the next paint rebuilds and restarts them. Speed only retimes the timer. Many inherited members
 * are shadowed so that they are hidden from the designer and IntelliSense.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace SelvoNor.Controls
{
    public class SpinningProgress : Control
    {
        #region Fields

        /// <summary>
        /// At 90 the timer interval is 1001 - 900 = 101 ms between frames.
        /// </summary>
        private const int defaultSpeed = 90;
        private int spikeCount;
        private int fadeColorCount;
        private byte colorStep;
        private int speed;
        /// <summary>
        /// Frames from the renderer; null means they must be rebuilt, which the next OnPaint does
        /// through On and Prepare.
        /// </summary>
        private Bitmap[] bitmaps;
        private Timer timer;
        /// <summary>
        /// Index of the frame the next paint draws; reset to 0 whenever the animation restarts.
        /// </summary>
        private int bitmapIndex;
        private float spikePenWidth;

        #endregion

        #region Constructors

        public SpinningProgress()
        {
            this.spikeCount = SpinningProgressRenderer.DefaultSpikeCount;
            this.fadeColorCount = SpinningProgressRenderer.DefaultFadeColorCount;
            this.colorStep = SpinningProgressRenderer.DefaultColorStep;
            this.speed = defaultSpeed;        
            this.spikePenWidth = SpinningProgressRenderer.DefaultSpikePenWidth;

            // The timer must exist before SetTimerInterval, which writes its Interval from speed,
            // so speed is assigned above first.
            this.timer = new Timer();
            SetTimerInterval();

            // Tick is wired only outside design mode; without the handler the timer runs but
            // nothing repaints, so the first frame stays still.
            if (!DesignMode)
            {
                this.timer.Tick += new EventHandler(this.timer_Tick);
            }

            // Double buffering keeps the full-frame redraw on every tick from flickering.
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);
            // Allows a transparent BackColor; BackColor is also handed to the renderer when the
            // frames are built.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        #endregion

        #region Properties
        [Category("Appearance"), DefaultValue(16)]
        public int SpikeCount
        {
            get
            {
                return spikeCount;
            }
            set
            {
                // Accepted values are 2 to 200. InvalidateBitmaps runs before the field changes,
                // but the rebuild happens on a later paint, so it sees the new value.
                if ((value <= 1) || (value > 200))
                {
                    throw new ArgumentException("Spike count must be between 1 and 200");
                }
                InvalidateBitmaps();
                this.spikeCount = value;
            }
        }

        [Category("Appearance"), DefaultValue(6)]
        public int FadeColorCount
        {
            get
            {
                return fadeColorCount;
            }
            set
            {
                // Checked against the current SpikeCount, so set SpikeCount first when raising
                // both; accepted values are 1 to SpikeCount - 1, e.g. 1 to 15 at the default 16.
                if ((value <= 0) || (value >= spikeCount))
                {
                    throw new ArgumentException("Fade color count must be between 0 and spike count");
                }
                InvalidateBitmaps();
                this.fadeColorCount = value;
            }
        }

        [Category("Appearance"), DefaultValue((byte)20)]
        public byte ColorStep
        {
            get
            {
                return colorStep;
            }
            set
            {
                // Any byte is accepted; every change still forces the frames to be rebuilt.
                InvalidateBitmaps();
                this.colorStep = value;
            }
        }

        [Category("Appearance"), DefaultValue(defaultSpeed)]
        public int Speed
        {
            get
            {
                return this.speed;
            }
            set
            {
                // A higher speed gives a shorter interval: 1 gives 991 ms and 100 gives 1 ms. The
                // frames are kept; only the timer is retimed.
                if ((value < 1) || (value > 100))
                {
                    throw new ArgumentException("Speed should be between 1 and 100");
                }
                this.speed = value;
                SetTimerInterval();
            }
        }

        [Category("Appearance"), DefaultValue(2f)]
        public float SpikePenWidth
        {
            get { return spikePenWidth; }
            set
            {
                // Zero is accepted; only negative widths are rejected.
                if (value < 0)
                {
                    throw new ArgumentException("Spike pen width cannot be negative");
                }

                InvalidateBitmaps();
                this.spikePenWidth = value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Size used when none is set.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(32, 32);
            }
        }

        /// <summary>
        /// Stops the animation and disposes of the frames. The queued repaint rebuilds them from the
        /// current settings and restarts the timer through On().
        /// </summary>
        private void InvalidateBitmaps()
        {
            Off();
            // bitmaps is null before the first paint and after an earlier invalidation, and then
            // there is nothing to dispose.
            if (bitmaps != null)
            {
                foreach (Bitmap bitmap in bitmaps)
                    bitmap.Dispose();
            }
            bitmaps = null;
            this.Invalidate();
        }

        /// <summary>
        /// Frames are drawn at the control's size and in its ForeColor and BackColor, so each of
        /// these changes must rebuild them.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            InvalidateBitmaps();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            InvalidateBitmaps();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            InvalidateBitmaps();
        }

        /// <summary>
        /// Builds the whole frame set in one call, centred at half the width and height, e.g.
        /// (16,16) for the default 32 by 32. The timer is stopped first so that no tick repaints
        /// during the rebuild.
        /// </summary>
        private void Prepare()
        {
            Off();
            SpinningProgressRenderer renderer = new SpinningProgressRenderer();
            bitmaps = renderer.Render(this.Size,
                new Size(this.Size.Width / 2, this.Size.Height / 2),
                this.SpikeCount,
                this.ForeColor,
                this.FadeColorCount,
                this.ColorStep,
                this.BackColor,
                this.SpikePenWidth);
        }

        private void Off()
        {
            if (this.timer != null)
            {
                this.timer.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the frames if they are missing and starts the timer from the first frame; the
        /// timer interval must already be set.
        /// </summary>
        private void On()
        {
            if (this.bitmaps == null)
            {
                Prepare();
            }
            this.bitmapIndex = 0;
            this.timer.Enabled = true;
        }

        /// <summary>
        /// A tick only queues a repaint; the frame advance happens in OnPaint.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The first paint, or the first after an invalidation, builds the frames and starts
            // the timer.
            if (bitmaps == null)
            {
                On();
            }
            if (bitmaps != null)
            {
                e.Graphics.DrawImage(this.bitmaps[this.bitmapIndex], 0, 0);
                // Every paint, not only those caused by ticks, advances one frame; with 16 frames
                // the index runs 0 to 15 and then wraps to 0.
                bitmapIndex = (bitmapIndex + 1) % bitmaps.Length;
            }
        }

        private void SetTimerInterval()
        {
            // Example: speed 50 gives 1001 - 500 = 501 ms.
            timer.Interval = 1001 - (speed * 10);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is stopped and unhooked before base disposal so that no tick
                // invalidates a disposed control.
                this.timer.Stop();
                this.timer.Tick -= new EventHandler(this.timer_Tick);
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Hidden events inherited
        /// <summary>
        /// Shadowed with new and hidden from the designer and IntelliSense; handlers added through
        /// a SpinningProgress reference attach to these members, not to the base Control events.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler BackgroundImageChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler BackgroundImageLayoutChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler CausesValidationChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler DoubleClick;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler Enter;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler FontChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler ImeModeChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event KeyEventHandler KeyDown;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event KeyPressEventHandler KeyPress;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event KeyEventHandler KeyUp;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler Leave;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event MouseEventHandler MouseDoubleClick;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler PaddingChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event PaintEventHandler Paint;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler TabStopChanged;
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new event EventHandler TextChanged;

        #endregion

        #region Hidden properties inherited
        /// <summary>
        /// These new auto-properties keep their own storage and do not forward to Control, so
        /// setting Text or Font through a SpinningProgress reference leaves the base Control's
        /// value as it was.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new bool AllowDrop { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Image BackgroundImage { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new ImageLayout BackgroundImageLayout { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new bool CausesValidation { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new Font Font { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new ImeMode ImeMode { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new bool TabStop { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public new string Text { get; set; }
        #endregion
    }
}
