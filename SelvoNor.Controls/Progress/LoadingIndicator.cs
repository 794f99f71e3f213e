/*
 * Shows a fixed 200 by 50 box with a header label, centred over a parent control and painted as a
 * filled background with a one-pixel border. One ShowOnParent overload only adds the box and
 * brings it to the front. The other overload also starts a one-shot timer whose first tick calls
 * the given handler once, with the indicator as sender. The timer is created in the indicator's
 * component container, which Dispose releases.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using SelvoNor.Utilities.ColorPalette;
using Timer = System.Windows.Forms.Timer;

namespace SelvoNor.Controls.Progress
{
    public class LoadingIndicator : UserControl
    {
        private Timer progressStartTimer;
        private IContainer components;
        private Label lblHeader;

        public LoadingIndicator()
        {
            InitializeComponent();
            // These two styles send all painting through WM_PAINT into an off-screen buffer, which
            // cuts flicker on redraw.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            var path = new System.Drawing.Drawing2D.GraphicsPath();
            // The border path is one pixel smaller than the client area so the right and bottom
            // edges fall inside the control; a 200 by 50 box gets a path from 0,0 to 199,49.
            path.AddRectangle(new Rectangle(0, 0, Width - 1, Height - 1));

            using (Brush b = new SolidBrush(ColorPalette.BackgroundColor))
            { g.FillRectangle(b, 0, 0, Width, Height); }
            
            var p = new Pen(ColorPalette.GrayDark);
            g.DrawPath(p, path);
            p.Dispose();
            path.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// Reads and writes the header label rather than the control's own text, and is kept out of
        /// the property grid.
        /// </summary>
        [Browsable(false)]
        public string Text
        {
            get { return lblHeader.Text; }
            set { lblHeader.Text = value; }
        }

        internal static GraphicsPath GetRoundRect(Rectangle r, int offset)
        {
            // Min and Max put the corners in order, so a rectangle with negative width or height
            // still gives a normal outline.
            int Left = Math.Min(r.Left, r.Right);
            int Right = Math.Max(r.Left, r.Right);
            int Top = Math.Min(r.Top, r.Bottom);
            int Bottom = Math.Max(r.Top, r.Bottom);
            GraphicsPath gp = new GraphicsPath();
            // offset is the diameter of each corner arc; the arcs run clockwise from the top
            // right, and CloseFigure joins them with straight edges.
            gp.AddArc(Right - offset, Top, offset, offset, 270.0F, 90.0F); //Top right arc
            gp.AddArc(Right - offset, Bottom - offset, offset, offset, 0.0F, 90.0F); //Bottom right arc
            gp.AddArc(Left, Bottom - offset, offset, offset, 90.0F, 90.0F); //Bottom Left arc
            gp.AddArc(Left, Top, offset, offset, 180.0F, 90.0F); //Top Left arc
            gp.CloseFigure();
            return gp;
        }

        public static LoadingIndicator ShowOnParent(Control parent)
        {
            LoadingIndicator indicator = new LoadingIndicator();
            // The box is centred using the parent's size at call time: a 600 by 400 parent places
            // it at 200,175.
            indicator.Location = new Point(parent.Width / 2 - 100, parent.Height / 2 - 25);
            indicator.Anchor = AnchorStyles.None;
            indicator.Size = new Size(200, 50);
            parent.Controls.Add(indicator);
            indicator.BringToFront();

            return indicator;
        }

        public static LoadingIndicator ShowOnParent(Control parent, EventHandler startHeavyTaskHandler)
        {
            var indicator = ShowOnParent(parent);
            // The timer belongs to the indicator's components, so disposing the indicator stops it.
            indicator.components = new Container();
            indicator.progressStartTimer = new Timer(indicator.components);
            // The 10 ms delay lets the caller return and the message loop run before the handler
            // fires.
            indicator.progressStartTimer.Interval = 10;
            indicator.progressStartTimer.Tag = startHeavyTaskHandler;
            indicator.progressStartTimer.Tick += indicator.progressStartTimer_Tick;
            indicator.progressStartTimer.Start();
            
            return indicator;
        }

        void progressStartTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the handler runs only once, even if it takes longer
            // than the interval.
            progressStartTimer.Stop();
            if (progressStartTimer.Tag != null)
                ((EventHandler)progressStartTimer.Tag)(this, EventArgs.Empty);
            progressStartTimer.Tag = null;
            progressStartTimer = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LoadingIndicator));
            lblHeader = new Label();
            SuspendLayout();
            // 
            // lblHeader
            // 
            resources.ApplyResources(lblHeader, "lblHeader");
            lblHeader.ForeColor = Color.Black;
            lblHeader.Name = "lblHeader";
            // 
            // LoadingIndicator
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(lblHeader);
            Name = "LoadingIndicator";
            ResumeLayout(false);
        }
        #endregion

    }
}
