using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Header that makes up the top of a touch dialog.
    /// </summary>
    public class TouchDialogHeader : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Image icon;
        private string primaryText;
        private string secondaryText;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TouchDialogHeader()
        {
            // Double buffering with all painting in WM_PAINT keeps the filled header from
            // flickering when it is redrawn.
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The header is never selectable, so it never takes focus from the dialog's buttons.
            this.SetStyle(ControlStyles.Selectable, false);            

            BackColor = Color.Transparent;
            icon = Properties.Resources.DialogMessage_48;
            // This height does not last, because OnResize snaps it to 57.
            Size = new Size(Size.Width, 70);
            primaryText = string.Empty;
            secondaryText = string.Empty;

            TabStop = false;

            this.UpdateStyles();
        }

        /// <summary>
        /// Gets or sets the primary displayed text of the header
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        public string PrimaryText
        {
            get
            {
                return primaryText;
            }
            set
            {
                primaryText = value;
                // Repaint so the new text shows at once.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the optional secondary displayed text of the header.
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        public string SecondaryText
        {
            get
            {
                return secondaryText;
            }
            set
            {
                secondaryText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Handler for the paint event.
        /// </summary>
        /// <param name="e">Provides access to the graphics used to paint the control.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Font topFont = new System.Drawing.Font(Font.FontFamily, 12, FontStyle.Bold);

            Graphics g = e.Graphics;
            // The path is inset by one pixel on the right and bottom, so the outline drawn with
            // Pens.SteelBlue stays inside the client area. The 12 is the corner radius.
            GraphicsPath top = PathHelper.GetTopRoundedRect(new Rectangle(0, 0, Width - 1, Height - 1), 12);
            // Anti-aliasing is turned on only for the path and then restored, so the text drawing
            // below runs in the caller's mode.
            SmoothingMode oldSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.DrawPath(Pens.SteelBlue, top);
            g.FillPath(Brushes.SteelBlue, top);
            top.Dispose();
            g.SmoothingMode = oldSmoothingMode;

            // Both texts go into one string split by a newline. The 57 pixel box matches the fixed
            // height, and WordBreak with EndEllipsis cuts off long text.
            TextRenderer.DrawText(g,
                                    PrimaryText + "\n" + SecondaryText,
                                    topFont,
                                    new Rectangle(4, 1, Width - 8, 57),
                                    Color.White,
                                    TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.TextBoxControl);           
            topFont.Dispose();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // The height is pinned to 57 whatever the layout or designer asks for. Setting Size
            // here raises OnResize once more, and this check then ends it.
            if (this.Size.Height != 57)
            {
                this.Size = new Size(this.Size.Width, 57);
            }
        }

        /// <summary>
        /// Disposes of all the resources taken by this control.
        /// </summary>
        /// <param name="disposing">Indicates whether Dispose is called from managed code.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes necessary components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
