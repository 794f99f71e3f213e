/*
 * A custom-painted progress bar. OnPaint fills a background, then a bar proportional to Value
 * within Minimum..Maximum, optional dashes, and a border whose four edges each have their own
 * colour and width. Most setters invalidate, so the next paint shows the change. For the three
 * marquee styles, a WinForms Timer advances the value by Step on each tick and repaints; the value
 * wraps or bounces between the bounds. That timer is recreated whenever Style or
 * MarqueeAnimationSpeed changes, is not started in design mode, and is disposed with the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls.Progress
{
    [ToolboxBitmap(typeof(System.Windows.Forms.ProgressBar))]
    [Description("Color Progress Bar")]
    [Designer(typeof(ColorProgressBarDesigner))]
    public class ColorProgressBar : System.Windows.Forms.Control
    {
        // Private variables
        private int maximum = 100;
        private int value;
        private int minimum = 0;
        private int step = 10;
        /// <summary>
        /// Default bar colour from ColorPalette; the background and dash colours are derived from
        /// it unless UseBackColor is set.
        /// </summary>
        private System.Drawing.Color barColor = ColorPalette.RedLight;
        private FillStyles fillStyle;
        /// <summary>
        /// Empty colour by default; OnPaint uses it only when useBackColor is set, otherwise it
        /// darkens barColor.
        /// </summary>
        private System.Drawing.Color barBackColor = new Color();
        /// <summary>
        /// Index 0 left, 1 top, 2 right, 3 bottom, as used by the BorderColor and BorderWidth
        /// properties and by DrawBorder.
        /// </summary>
        private Color[] borderColors = new Color[4];
        /// <summary>
        /// Same edge order as borderColors; a width of 0 or less skips that edge in DrawBorder.
        /// </summary>
        private int[] borderWidths = new int[4];
        private bool useBackColor = false;
        private MarqueeProgressBarStyle style;
        private int marqueeAnimationSpeed = 50;
        /// <summary>
        /// Zero or below means not chosen yet: outside design mode, the first marquee paint sets it
        /// to a fifth of the width, e.g. 30 for Width 150, and keeps that value.
        /// </summary>
        private int marqueeBlockSize = -1;
        private bool useGradients = false;
        /// <summary>
        /// Exists only while a marquee style animates outside design mode.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Direction for MarqueeBackAndForth; it starts false, so a bar at Minimum bounces straight
        /// to forward on the first tick.
        /// </summary>
        private bool marqueeForward;

        ///<summary>
        /// This enumeration lists all possible fill styles of a ColorProgressBar. 
        /// <para>The enumeration consists of the following values: 
        /// <list type="table">
        /// <item><term>Solid</term><description>The progress fill has a solid filled style</description></item>
        /// <item><term>Dashed</term><description>The progress fill has a dashed filled style</description></item>
        /// </list>
        /// </para>
        /// </summary>
        public enum FillStyles
        {
            Solid = 0,
            Dashed = 1
        }
        /// <summary>
        /// This enumeration lists all possible marquee styles of a ColorProgressBar. 
        /// <para>The enumeration consists of the following values: 
        /// <list type="table">
        /// <item><term>Blocks</term><description>The style is blocks</description></item>
        /// <item><term>Continuous</term><description>The style is continuous fill</description></item>
        /// <item><term>MarqueeBlocks</term><description>The style is a moving marquee of a fixed width</description></item>
        /// <item><term>MarqueeProgressive</term><description>The style is a progressively wider bar that moves</description></item>
        /// <item><term>MarqueeBackAndForth</term><description>The style is a fixed width moving box that bounces off the left and right sides</description></item>
        /// </list>
        /// </para>
        /// </summary>
        public enum MarqueeProgressBarStyle
        {
            Blocks = 0,
            Continuous = 1,
            MarqueeBlocks = 2,
            MarqueeProgressive = 3,
            MarqueeBackAndForth = 4
        }

        /// <summary>
        /// This function initializes a ColorProgressBar object. 
        /// </summary>
        public ColorProgressBar()
        {
            Size = new System.Drawing.Size(150, 15);
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw |    // Redraw when resized
                System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | // Avoid erasing background
                System.Windows.Forms.ControlStyles.DoubleBuffer          // Use double buffering to avoid flicker
                , true                                  // These options are enabled
            );
            this.useGradients = true;

            // Initize border properties
            for (int i = 0; i < 4; i++)
            {
                // Each edge starts as a 1-pixel ColorPalette.Black border.
                this.borderColors[i] = ColorPalette.Black;
                this.borderWidths[i] = 1;
            }
        }

        [Description("ColorProgressBar color"), Category("ColorProgressBar")]
        public System.Drawing.Color BarColor
        {
            get { return barColor; }
            set { barColor = value; Invalidate(); }
        }

        [Description("ColorProgressBar background color"), Category("ColorProgressBar")]
        public System.Drawing.Color BarBackColor
        {
            get { return barBackColor; }
            set { barBackColor = value; Invalidate(); }
        }

        /// <summary>
        /// If background color for bar is used, otherwise automatic generation
        /// </summary>
        [Category("ColorProgressBar"), Description("Use background color, otherwise automatic")]
        public bool UseBackColor
        {
            get { return useBackColor; }
            set { useBackColor = value; Invalidate(); }
        }

        [Description("ColorProgressBar fill style"), Category("ColorProgressBar")]
        public FillStyles FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; Invalidate(); }
        }

        [Category("ColorProgressBar"), Description("ColorProgressBar style")]
        public MarqueeProgressBarStyle Style
        {
            get { return this.style; }
            set
            {
                // The timer is killed every time and recreated only for marquee styles, so
                // switching to Blocks or Continuous stops any animation.
                this.style = value;
                Invalidate();
                KillTimer();
                if (IsMarquee)
                    StartTimer();
            }
        }

        [Description("The current value for the ColorProgressBar, in the range specified by the Minimum and Maximum properties."),
        Category("ColorProgressBar"),
        RefreshProperties(RefreshProperties.All)]
        public int Value
        {
            get
            {
                return value;
            }
            set
            {
                // Values outside the range are ignored rather than clamped, so the old value
                // stays; Increment, Decrement and the step methods clamp before calling this.
                if (value >= minimum && value <= maximum)
                {
                    this.value = value;
                    Invalidate();
                }
            }
        }

        [Category("ColorProgressBar"),
        Description("The lower bound of the range this ColorProgressbar is working with."),
        RefreshProperties(RefreshProperties.All)]
        public int Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Raising the minimum pulls Maximum up to it when needed, and Value up through the
                // setter. Example: range 0..100 with value 20 and Minimum set to 50 gives value
                // 50.
                this.minimum = value;
                if (this.minimum > this.maximum)
                    this.maximum = this.minimum;
                if (this.minimum > this.value)
                    Value = this.minimum;
            }
        }

        [Category("ColorProgressBar"),
        Description("The uppper bound of the range this ColorProgressbar is working with."),
        RefreshProperties(RefreshProperties.All)]
        public int Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                // Lowering the maximum pulls Value down through the setter, and minimum down, when
                // they exceed it. Example: range 0..100 with value 80 and Maximum set to 60 gives
                // value 60.
                this.maximum = value;
                if (this.maximum < this.value)
                    Value = this.maximum;
                if (this.maximum < this.minimum)
                    this.minimum = this.maximum;
            }
        }

        [Category("ColorProgressBar"),
        Description("The amount to jump the current value of the control by when the Step() method is called.")]
        public int Step
        {
            get
            {
                return this.step;
            }
            set
            {
                this.step = value;
                Invalidate();
            }
        }

        [Category("ColorProgressBar"), Description("The gradients to draw progress bar.")]
        public bool UseGradients
        {
            get { return useGradients; }
            set { useGradients = value; Invalidate(); }
        }

        /// <summary>
        /// The left border color of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The left border color of ColorProgressBar")]
        public Color BorderColorLeft
        {
            get { return borderColors[0]; }
            set { borderColors[0] = value; Invalidate(); }
        }

        /// <summary>
        /// The top border color of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The top border color of ColorProgressBar")]
        public Color BorderColorTop
        {
            get { return borderColors[1]; }
            set { borderColors[1] = value; Invalidate(); }
        }

        /// <summary>
        /// The right border color of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The right border color of ColorProgressBar")]
        public Color BorderColorRight
        {
            get { return borderColors[2]; }
            set { borderColors[2] = value; Invalidate(); }
        }

        /// <summary>
        /// The bottom border color of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The bottom border color of ColorProgressBar")]
        public Color BorderColorBottom
        {
            get { return borderColors[3]; }
            set { borderColors[3] = value; Invalidate(); }
        }

        /// <summary>
        /// The left border width of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The left border width of ColorProgressBar")]
        public int BorderWidthLeft
        {
            get { return borderWidths[0]; }
            set { borderWidths[0] = value; Invalidate(); }
        }

        /// <summary>
        /// The top border width of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The top border width of ColorProgressBar")]
        public int BorderWidthTop
        {
            get { return borderWidths[1]; }
            set { borderWidths[1] = value; Invalidate(); }
        }

        /// <summary>
        /// The right border width of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The right border width of ColorProgressBar")]
        public int BorderWidthRight
        {
            get { return borderWidths[2]; }
            set { borderWidths[2] = value; Invalidate(); }
        }

        /// <summary>
        /// The bottom border width of ColorProgressBar
        /// </summary>
        [Category("ColorProgressBar"), Description("The bottom border width of ColorProgressBar")]
        public int BorderWidthBottom
        {
            get { return borderWidths[3]; }
            set { borderWidths[3] = value; Invalidate(); }
        }

        [Category("ColorProgressBar"),
         Description("The animation speed of a marquee progress bar")]
        public int MarqueeAnimationSpeed
        {
            get { return this.marqueeAnimationSpeed; }
            set
            {
                this.marqueeAnimationSpeed = value;
                KillTimer();
                if (IsMarquee)
                    StartTimer();
                Invalidate();
            }
        }

        [Category("ColorProgressBar"),
         Description("The block size of the marquee bar. 0 for progressively larger")]
        public int MarqueeBlockSize
        {
            get { return this.marqueeBlockSize; }
            set { this.marqueeBlockSize = value; Invalidate(); }
        }

        /// <summary>
        /// Increases the current Value by the amount of the Step property.
        /// </summary>
        public void PerformStep()
        {
            // Clamps at Maximum instead of overshooting; value 95 with step 10 and maximum 100
            // gives 100.
            if (this.value + this.step < this.maximum)
                Value += this.step;
            else
                Value = this.maximum;
        }

        /// <summary>
        /// Decreases the current Value by the amount of the Step property.
        /// </summary>
        public void PerformStepBack()
        {
            // Clamps at Minimum; value 5 with step 10 and minimum 0 gives 0.
            if (this.value - this.step > this.minimum)
                Value -= this.step;
            else
                Value = this.minimum;
        }

        /// <summary>
        /// Increases the value of the ColorProgressBar by a specified amount.
        /// </summary>
        /// <param name="delta">The amount by which to increment the value of the ColorProgressBar.</param>
        public void Increment(int delta)
        {
            // Same clamping as PerformStep, with delta as the amount.
            if (this.value + delta < this.maximum)
                Value += delta;
            else
                Value = this.maximum;
        }

        /// <summary>
        /// Decreases the current value of the ColorProgressBar.
        /// </summary>
        /// <param name="delta">The amount by which the value of the ColorProgressBar is reduced.</param>
        public void Decrement(int delta)
        {
            // Same clamping as PerformStepBack, with delta as the amount.
            if (this.value - delta > this.minimum)
                Value -= delta;
            else
                Value = this.minimum;
        }

        /// <summary>
        /// Overridden.  
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw the background back color
            using (SolidBrush barBackBrush = new SolidBrush(useBackColor ? barBackColor : System.Windows.Forms.ControlPaint.Dark(barColor)))
            {
                // Fills the whole client area; the bar, dashes and border are painted over it.
                e.Graphics.FillRectangle(barBackBrush, ClientRectangle);
            }

            // With an empty range, or outside MarqueeBlocks a value at Minimum, only the border is
            // drawn. This also stops the division below from dividing by zero.
            if ((maximum == minimum) || ((Style != MarqueeProgressBarStyle.MarqueeBlocks) && (value == minimum)))
            {
                DrawBorder(e.Graphics);
                return;
            }

            // Example: Width 150, value 40, range 0..100 gives 60 px; value 75, range 50..100 gives
            // 75 px.
            int progressWidth = (Width * (value - minimum)) / (maximum - minimum);

            // Full-height rectangle for the solid fill plus two half-height ones for the gradient
            // halves; for Height 15, the halves are 7 pixels each and start at 0 and 7.
            Rectangle progressSolidRect = new Rectangle(0, 0, progressWidth, Height);
            Rectangle progressGradRectTop = new Rectangle(0, 0, progressWidth, Height / 2);
            Rectangle progressGradRectBottom = new Rectangle(0, Height / 2, progressWidth, Height / 2);

            switch (Style)
            {
                case MarqueeProgressBarStyle.Blocks:
                    this.PaintBlock(e.Graphics, progressSolidRect, progressGradRectTop, progressGradRectBottom);
                    break;
                case MarqueeProgressBarStyle.Continuous:
                    // At Maximum, Continuous resets the field to Minimum while still drawing this
                    // full bar, so the next paint starts from empty.
                    if (Value == Maximum)
                        this.value = Minimum;
                    this.PaintBlock(e.Graphics, progressSolidRect, progressGradRectTop, progressGradRectBottom);
                    break;
                case MarqueeProgressBarStyle.MarqueeBlocks:
                case MarqueeProgressBarStyle.MarqueeProgressive:
                case MarqueeProgressBarStyle.MarqueeBackAndForth:
                    if ((!DesignMode) && (marqueeBlockSize <= 0))
                        marqueeBlockSize = Width / 5;
                    // Same proportion as progressWidth, in float. MarqueeBlocks draws
                    // marqueeBlockSize pixels from that position, cut off at Width; the other two
                    // styles draw from 0 to the position plus the block size. Example: Width 150,
                    // block 30, value 40 of 0..100: MarqueeBlocks fills 60..90 and
                    // MarqueeProgressive fills 0..90.
                    int percentageWidth = (int)(((float)(Value - Minimum) / ((float)Maximum - (float)Minimum)) * Width);
                    int currentPosition = Style == MarqueeProgressBarStyle.MarqueeBlocks ? percentageWidth : 0;
                    int blockWidth = Math.Min(percentageWidth + marqueeBlockSize, Width) - currentPosition;
                    // Only the rectangles that PaintBlock uses in the current fill mode are
                    // replaced.
                    if (useGradients)
                    {
                        progressGradRectTop = new Rectangle(currentPosition, 0, blockWidth, Height / 2);
                        progressGradRectBottom = new Rectangle(currentPosition, Height / 2, blockWidth, Height / 2);
                    }
                    else
                    {
                        progressSolidRect = new Rectangle(currentPosition, 0, blockWidth, Height);
                    }
                    this.PaintBlock(e.Graphics, progressSolidRect, progressGradRectTop, progressGradRectBottom);
                    break;
            }

            // Vertical 1-pixel lines in a very light tint of barColor, spaced two thirds of the
            // height apart across progressWidth. Example: Height 15 gives spacing 10, so a
            // 60-pixel bar gets lines at x = 10, 20 and so on up to 60.
            if (this.fillStyle == FillStyles.Dashed && progressWidth != 0)
            {
                int width = (int)(Height * 0.67);
                int count = progressWidth / width;
                Color dashColour = System.Windows.Forms.ControlPaint.LightLight(barColor);

                for (int n = 1; n <= count; n++)
                {
                    e.Graphics.DrawLine(new Pen(dashColour, 1), width * n, 0, width * n, Height);
                }
            }

            // Draw the border
            DrawBorder(e.Graphics);
        }

        /// <summary>
        /// With gradients, the top half fades from a darkened barColor at the top edge to barColor
        /// at mid-height and the bottom half fades back; only topRect and bottomRect are used.
        /// Without gradients, only rect is filled with plain barColor.
        /// </summary>
        private void PaintBlock(Graphics graphics, Rectangle rect, Rectangle topRect, Rectangle bottomRect)
        {
            if (useGradients)
            {
                Color darkColor = System.Windows.Forms.ControlPaint.Dark(barColor);

                using (LinearGradientBrush barBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height / 2), darkColor, barColor))
                {
                    graphics.FillRectangle(barBrush, topRect);
                }
                using (LinearGradientBrush barBrush = new LinearGradientBrush(new Point(0, (Height / 2) - 1), new Point(0, Height), barColor, darkColor))
                {
                    graphics.FillRectangle(barBrush, bottomRect);
                }
            }
            else
            {
                using (SolidBrush barBrush = new SolidBrush(barColor))
                {
                    graphics.FillRectangle(barBrush, rect);
                }
            }
        }

        /// <summary>
        /// Paints each edge whose width is above 0 as a filled band in its own colour along that
        /// side of the client area; left and top are drawn first, then right and bottom over them.
        /// </summary>
        protected void DrawBorder(Graphics g)
        {
            if (borderWidths[0] > 0)
            {
                using (SolidBrush b = new SolidBrush(borderColors[0]))
                {
                    // Left
                    g.FillRectangle(b, 0, 0, borderWidths[0], this.ClientRectangle.Height - borderWidths[0]);
                }
            }

            if (borderWidths[1] > 0)
            {
                using (SolidBrush b = new SolidBrush(borderColors[1]))
                {
                    // Top
                    g.FillRectangle(b, 0, 0, this.ClientRectangle.Width, borderWidths[1]);
                }
            }
            if (borderWidths[2] > 0)
            {
                using (SolidBrush b = new SolidBrush(borderColors[2]))
                {
                    // Right
                    g.FillRectangle(b, this.ClientRectangle.Width - borderWidths[2], 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
                }
            }

            if (borderWidths[3] > 0)
            {
                using (SolidBrush b = new SolidBrush(borderColors[3]))
                {
                    // Bottom
                    g.FillRectangle(b, 0, this.ClientRectangle.Height - borderWidths[3], this.ClientRectangle.Width, this.ClientRectangle.Height - borderWidths[3]);
                }
            }
        }

        [Browsable(false)]
        public bool IsMarquee
        {
            get
            {
                // True for the three styles that run the timer and take the marquee paint branch.
                return Style == MarqueeProgressBarStyle.MarqueeBlocks ||
                    Style == MarqueeProgressBarStyle.MarqueeProgressive ||
                    Style == MarqueeProgressBarStyle.MarqueeBackAndForth;
            }
        }
        private void KillTimer()
        {
            // Does nothing without a timer; otherwise stops it, disposes it and clears the field,
            // so StartTimer can create a new one.
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
                timer = null;
            }
        }

        private void StartTimer()
        {
            // Creates a new timer outside design mode; callers kill the previous one first.
            // marqueeAnimationSpeed is the tick interval in milliseconds, so larger values animate
            // more slowly.
            if (DesignMode) return;
            timer = new Timer
            {
                Interval = marqueeAnimationSpeed
            };
            timer.Tick += new EventHandler(OnMarqueeTimerTick);
            timer.Enabled = true;
        }

        private void OnMarqueeTimerTick(object sender, EventArgs e)
        {
            // MarqueeBlocks and MarqueeProgressive advance by Step and wrap to Minimum once past
            // Maximum. MarqueeBackAndForth moves by Step in its current direction, and at either
            // bound reverses and clamps to it. Example with step 10 on 0..100: forward from 95
            // reaches 105, so it flips and sits at 100. The field is written directly, bypassing
            // the Value setter's range check.
            switch (Style)
            {
                case MarqueeProgressBarStyle.MarqueeBlocks:
                case MarqueeProgressBarStyle.MarqueeProgressive:
                    this.value += this.step;
                    if (value > Maximum)
                        value = Minimum;
                    break;
                case MarqueeProgressBarStyle.MarqueeBackAndForth:
                    if (marqueeForward)
                    {
                        this.value += this.step;
                        if (value > Maximum)
                        {
                            marqueeForward = !marqueeForward;
                            value = Maximum;
                        }
                    }
                    else
                    {
                        value -= this.step;
                        if (value < Minimum)
                        {
                            marqueeForward = !marqueeForward;
                            value = Minimum;
                        }
                    }
                    break;
            }
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The timer is disposed only on managed disposal, after the base control is disposed.
            if (disposing)
            {
                KillTimer();
            }
        }
    }
}
