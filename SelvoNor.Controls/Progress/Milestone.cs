/*
 * Draws a horizontal step tracker: a grey center bar, one ball per milestone and a label under
 * each ball. StatusValue sets the progress: 0 means no step has been entered, and n means step n
 * is active and the steps before it are done. MilestoneCollection holds the Milestone components
 * and keeps only a weak link to its progress bar, which it asks to repaint after each change.
 * Removals also pull StatusValue back within the count. Painting runs in three passes: balls and
 * labels, then the filled part of the bar, then rings, ticks or numbers on top. MilestoneConverter
 * lets the designer write each Milestone as a call to its parameterless constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Drawing2D;
using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls.Progress
{
    [System.ComponentModel.ToolboxItem(false)]
    [System.ComponentModel.DesignTimeVisible(false)]
    [TypeConverter(typeof(MilestoneConverter))]
    public class Milestone : Component
    {
        #region Constructor
        public Milestone()
            : base()
        { }

        #endregion

        #region Properties

        [Localizable(true)]
        [Browsable(true)]
        public string Text { get; set; }
        #endregion
    }

    /// <summary>
    /// Typed wrapper over CollectionBase's inner list; each public mutator rejects null, then asks
    /// the owning bar to repaint if it is still alive.
    /// </summary>
    public class MilestoneCollection : CollectionBase, IDisposable
    {
        #region Constructor

        public MilestoneCollection(MilestoneProgressBar progressBar)
        {
            // The weak reference keeps the collection from holding the control alive; once the
            // control has been collected, changes skip the repaint.
            this.progressBar = new WeakReference(progressBar);
        }

        #endregion

        #region Properties

        private WeakReference progressBar { get; set; }

        #endregion

        #region Methods

        private void EnsureItemNotNull(Milestone item)
        {
            if (item == null)
            {
                throw new ArgumentNullException();
            }
        }

        public int Add(Milestone item)
        {
            EnsureItemNotNull(item);

            int index = this.List.Add(item);

            if (progressBar.IsAlive)
            {
                ((MilestoneProgressBar)progressBar.Target).Invalidate();
            }

            return index;
        }

        public void Insert(int index, Milestone item)
        {
            EnsureItemNotNull(item);
            this.List.Insert(index, item);

            if (progressBar.IsAlive)
            {
                ((MilestoneProgressBar)progressBar.Target).Invalidate();
            }
        }

        public void Remove(Milestone item)
        {
            EnsureItemNotNull(item);
            // This goes through the list wrapper, so OnRemoveComplete below runs before the
            // repaint is requested.
            this.List.Remove(item);

            if (progressBar.IsAlive)
            {
                ((MilestoneProgressBar)progressBar.Target).Invalidate();
            }
        }

        /// <summary>
        /// Example: with four milestones and StatusValue 4, removing one leaves Count 3 and sets
        /// StatusValue to 3.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Remove and RemoveAt both end here: a status past the milestones left is brought back
            // to the last one, so painting does not index past the balls.
            if (progressBar.IsAlive && ((MilestoneProgressBar)progressBar.Target).StatusValue > Count)
            {
                ((MilestoneProgressBar)progressBar.Target).StatusValue = Count;
            }
        }

        public bool Contains(Milestone item)
        {
            return this.List.Contains(item);
        }

        public int IndexOf(Milestone item)
        {
            return this.List.IndexOf(item);
        }

        public void CopyTo(Milestone[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        #endregion

        #region Indexer Properties

        /// <summary>
        /// Read-only access: an index at or past Count returns null instead of throwing, so callers
        /// must check the result.
        /// </summary>
        public Milestone this[int index]
        {
            get
            {
                if (this.List.Count == 0 || index >= this.List.Count)
                {
                    return null;
                }

                return ((Milestone)(this.List[index]));
            }
        }
        #endregion

        #region IDisposable Members ----
        internal virtual void Dispose(bool disposing)
        {
            foreach (object o in this.List)
                ((Milestone)o).Dispose();
        }

        void IDisposable.Dispose()
        {
            // Locking on the collection makes two Dispose calls run one after the other; the
            // milestones are disposed while the lock is held.
            lock (this)
            {
                // The link is cleared before the milestones are disposed, and SuppressFinalize
                // keeps the finalizer from disposing them again.
                this.progressBar = null;
                System.GC.SuppressFinalize(this);
                Dispose(true);
            }
        }

        /// <summary>
        /// Destructor, called by the garbage collector.
        /// </summary>
        ~MilestoneCollection()
        {
            // Runs only if IDisposable.Dispose was never called, because that call suppresses
            // finalization.
            Dispose(false);
        }
        #endregion
    }

    internal class MilestoneConverter : TypeConverter
    {
        #region Constructor
        public MilestoneConverter()
            : base()
        {
        }
        #endregion

        #region Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Describes the public parameterless constructor with isComplete false, so
                // generated designer code creates each milestone with new and then assigns
                // properties such as Text separately.
                return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null, false);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }

    public class MilestoneProgressBar : UserControl
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Layout values in pixels: balls are ballSize wide at y 2, so their centres sit at y 20,
        /// level with the middle of the 16-high bar at y 12 (12 + 8).
        /// </summary>
        private const int margin = 40;
        private const int ballSize = 36;
        private const int centerBarHeight = 16;
        private const int yMargin = 12;
        private Color progressColor;
        private Color activeTextColor;

        #region Constructor ----
        public MilestoneProgressBar()
        {
            progressColor = ColorPalette.BlueDark;            
            activeTextColor = ColorPalette.BlueDark;
            InitializeComponent();

            // ResizeRedraw is needed because every position is derived from Width; without it, a
            // resize would repaint only the newly exposed strip.
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Created last, with this passed in so the collection can invalidate the control.
            Milestones = new MilestoneCollection(this);
        }
        #endregion

        #region Properties ----
        /// <summary>
        /// Content visibility makes the designer add each milestone to the existing collection
        /// instead of assigning a new one, which the private setter would not allow.
        /// </summary>
        [Localizable(true)]
        [Category("Behavior")]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public MilestoneCollection Milestones { get; private set; }
        int statusValue;

        [DefaultValue(0)]
        [Description("Sets the progress status of the control, 0 would mean you have not entered any step, 1 means your in the first step, 2 means your in step 2 and step 1 is done")]
        [Category("Behavior")]
        public int StatusValue
        {
            get
            {
                return statusValue;
            }
            set
            {
                // Out-of-range values are ignored without error: with 3 milestones, setting 5
                // leaves the status unchanged. Milestones must be added before the status can
                // rise.
                if (value < 0 || value > Milestones.Count)
                    return;

                if (value != statusValue)
                {
                    statusValue = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof(Color), "0x4682B4")]
        [Category("Appearance")]
        [Description("Color of the progress indicator in the control")]
        public Color ProgressColor
        {
            get
            {
                return progressColor;
            }
            set
            {
                // As with StatusValue, only an actual change triggers a repaint.
                if (value != progressColor)
                {
                    progressColor = value;
                    Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(Color), "0x4682B4")]
        [Description("Color of the text on the active milestone. If the ProgressColor is light then you dont want this as same color")]
        public Color ActiveTextColor
        {
            get
            {
                return activeTextColor;
            }
            set
            {
                if (value != activeTextColor)
                {
                    activeTextColor = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Methods ----

        private void DrawMilestonesBackground(Graphics g, ref Rectangle centerBarRect, Brush milestoneBackground,
                                              Pen gradientPen, Font largeFont, List<RectangleF> ballRectList)
        {
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Near;

            // OnPaint guarantees at least two milestones here. Example: Width 500 gives a bar 400
            // wide; with 5 milestones the spacing is 100 and the balls start at x 40, 140, 240,
            // 340 and 440.
            int spacing = centerBarRect.Width / (Milestones.Count - 1);
            int x = margin;
            int i = 0;
            int offset;
            using (Brush text = new SolidBrush(activeTextColor))
            {
                // An inner label reaches half the spacing to each side, minus a 10 pixel gap and
                // half a ball: with spacing 100 that is 50 - 10 - 18 = 22, a label 80 wide.
                int innerLabelOffset = spacing / 2 - 10 - ballSize / 2;
                foreach (Milestone stone in Milestones)
                {
                    RectangleF rect;
                    rect = new RectangleF(x, 2, ballSize, ballSize);
                    // OnPaint reads these rectangles back to size the progress fill.
                    ballRectList.Add(rect);
                    g.FillEllipse(milestoneBackground, x, 2, ballSize, ballSize);
                    
                    // The bar area is excluded from the clip while the outline is drawn, so the
                    // ring stops at the bar's edges and the bar seems to pass through the balls;
                    // the saved clip is restored afterwards.
                    Region r = g.Clip;
                    g.SetClip(centerBarRect, CombineMode.Exclude);
                    g.DrawEllipse(gradientPen, rect);
                    g.Clip = r;
                    r.Dispose();
                    
                    // The first and last labels use the full margin of 40 instead, making them 116
                    // wide.
                    offset = (i == 0 || i == Milestones.Count - 1) ? margin : innerLabelOffset;
                    // Labels start at y 46, 8 pixels below the ball bottom at 38, with room for 50
                    // pixels of text.
                    var textRect = new RectangleF(rect.X - offset, 46, rect.Width + offset * 2, 50);
                    
                    strFormat.LineAlignment = StringAlignment.Near;
                    // Only the active step, whose 1-based number equals statusValue, gets a bold
                    // label in ActiveTextColor; done and pending steps share the dark grey text.
                    if (statusValue == i + 1)
                    {
                        using (Font textFont = new Font(Font, FontStyle.Bold))
                        {
                            
                            g.DrawString(stone.Text, textFont, text, textRect, strFormat);
                        }
                    }
                    else
                    {
                        g.DrawString(stone.Text, Font, Brushes.DarkGray, textRect, strFormat);
                    }

                    x += spacing;
                    i++;
                }
            }
            strFormat.Dispose();
        }

        private void DrawMilestonesForeground(Graphics g, ref Rectangle centerBarRect, Brush milestoneBackground,
                                              Pen gradientPen, Font largeFont)
        {
            int i;
            StringFormat strFormat = new StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Center;

            // Uses the same x steps as DrawMilestonesBackground so each mark lands inside its
            // ball.
            int spacing = centerBarRect.Width / (Milestones.Count - 1);
            int x = margin;

            i = 0;
            using (SolidBrush progressColorBrush = new SolidBrush(progressColor))
            {
                foreach (Milestone stone in Milestones)
                {
                    RectangleF rect;
                    rect = new RectangleF(x, 2, ballSize, ballSize);
                    if (statusValue == i + 1)
                    {
                        // The active step gets a ring 7 pixels wide: a circle inset 5 is filled
                        // with the progress colour, then a circle inset 12 is filled with the
                        // background colour.
                        RectangleF r = new RectangleF(rect.X + 5, rect.Y + 5, rect.Width - 10, rect.Height - 10);
                        RectangleF r2 = new RectangleF(rect.X + 12, rect.Y + 12, rect.Width - 24, rect.Height - 24);
                        g.FillEllipse(progressColorBrush, r);
                        g.FillEllipse(milestoneBackground, r2);
                    }
                    else if (statusValue > i + 1)
                    {
                        // A done step gets a full disc inset 5, with the Tick24 image drawn 12
                        // pixels up and left of the disc centre.
                        RectangleF r = new RectangleF(rect.X + 5, rect.Y + 5, rect.Width - 10, rect.Height - 10);
                        g.FillEllipse(progressColorBrush, r);
                        g.DrawImage(Properties.Resources.Tick24, r.Left + r.Width/2 - 12, r.Top + r.Height/2 - 12);
                    }
                    else
                    {
                        // A pending step shows its 1-based number centred in the ball, in the bold
                        // 12-point font.
                        g.DrawString((i + 1).ToString(), largeFont, Brushes.DarkGray, rect, strFormat);
                    }
                    x += spacing;
                    i++;
                }
            }
            strFormat.Dispose();
        }
        #endregion

        #region Paint ----
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Fixed grey shades for the ball outline gradient and the bar's shading lines; only
            // the fill and progress colours come from ColorPalette and the properties.
            Color gradientTop = Color.FromArgb(203, 203, 203);
            Color gradientBottom =  Color.FromArgb(234, 234, 234);
            Color innerLine1 = Color.FromArgb(226, 226, 226);
            Color innerLine2 = Color.FromArgb(236, 236, 236);
            Color background = ColorPalette.BackgroundColor;

            // The gradient spans the ball height plus the 2 pixel top offset and feeds the pen
            // that outlines the balls.
            Brush linearGradientBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, ballSize + 2), gradientTop, gradientBottom);
            Font largeFont = new Font(this.Font.FontFamily, 12, FontStyle.Bold);
            g.SmoothingMode = SmoothingMode.HighQuality;

            Rectangle centerBarRect;
            using (Brush progressColorBrush = new SolidBrush(progressColor))
            using (Brush milestoneBackground = new SolidBrush(background))
            using (Pen gradientPen = new Pen(gradientTop))
            using (Pen gradientPenBottom = new Pen(gradientBottom))
            {
                // The bar starts 10 pixels right of the first ball centre and is Width minus 100
                // wide: for Width 500 it spans x 68 to 468.
                centerBarRect = new Rectangle(margin + ballSize/2 + 10, yMargin, Width - (margin+10)*2, centerBarHeight);
                g.FillRectangle(milestoneBackground, centerBarRect);
                // The top edge gets the darker grey and two lighter lines below it, and the bottom
                // edge the lightest shade, so the bar looks inset.
                g.DrawLine(gradientPen, centerBarRect.X, centerBarRect.Top, centerBarRect.Right - 1, centerBarRect.Top);
                using (Pen innerLine = new Pen(innerLine1))
                {
                    g.DrawLine(innerLine, centerBarRect.X, centerBarRect.Top + 1, centerBarRect.Right - 1, centerBarRect.Top + 1);
                }
                using (Pen innerLine = new Pen(innerLine2))
                {
                    g.DrawLine(innerLine, centerBarRect.X, centerBarRect.Top + 2, centerBarRect.Right - 1, centerBarRect.Top + 2);
                }

                g.DrawLine(gradientPenBottom, centerBarRect.X, centerBarRect.Bottom - 1, centerBarRect.Right - 1, centerBarRect.Bottom - 1);
                StringFormat textFormat = new StringFormat();
                textFormat.Alignment = StringAlignment.Center;
                using (Pen gradientBrushPen = new Pen(linearGradientBrush))
                {
                    // With fewer than two milestones only the empty bar is drawn, which also keeps
                    // the spacing division from dividing by zero.
                    if (Milestones.Count > 1)
                    {
                        var ballRectList = new List<RectangleF>();
                        DrawMilestonesBackground(g, ref centerBarRect, milestoneBackground, gradientBrushPen, largeFont,
                                                 ballRectList);
                        // The fill runs from the bar's left edge to 20 pixels (margin / 2) past
                        // the left edge of the active ball. With the layout above and status 3,
                        // that ball starts at 240, so the fill is 240 - 68 + 20 = 192 wide and
                        // ends at 260. At status 1 there is no fill.
                        if (statusValue > 1)
                        {
                            // The fill is inset 3 from the bar's top and 4 from its bottom, so it
                            // is 9 pixels high and the shading lines stay visible.
                            RectangleF r = new RectangleF(centerBarRect.X, centerBarRect.Y + 3,
                                ballRectList[statusValue - 1].Left - centerBarRect.X + margin/2, centerBarRect.Height - 7);
                            g.FillRectangle(progressColorBrush, r);
                        }
                        // Drawn last so the active ring and the ticks cover the end of the fill.
                        DrawMilestonesForeground(g, ref centerBarRect, milestoneBackground, gradientBrushPen, largeFont);
                    }
                }
                textFormat.Dispose();
            }
            
            largeFont.Dispose(); linearGradientBrush.Dispose();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion

    }
}
