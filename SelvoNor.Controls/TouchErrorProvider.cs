using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls
{
    /// <summary>
    /// A TouchErrorProvider control that has precalculated size as well as drawing for use in touch displays.
    /// </summary>
    public class TouchErrorProvider : UserControl
    {
        private System.ComponentModel.IContainer components;
        private string text;

        /// <summary>
        /// Creates a new instance of the TouchErrorProvider class.
        /// </summary>
        public TouchErrorProvider()
        {
            InitializeComponent();
            // Double buffering stops flicker when the strip is filled and redrawn.
            DoubleBuffered = true;
        }

        /// <summary>
        /// Gets or sets the text in the error.
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        public string ErrorText
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
                // The height is measured only when AutoSizeErrorText is already true. Set it
                // before ErrorText, or the strip keeps its current height.
                if (AutoSizeErrorText)
                {
                    Graphics g = CreateGraphics();
                    Font font = new Font(Font.FontFamily, 8.25f);
                    Rectangle rect = new Rectangle(1, 1, Width - 2, Height - 2);
                    // The measuring width is the drawn width, from rect.Left + 25 to rect.Right - 7:
                    // Width - 34, so a 427 pixel wide strip measures at 393. The 50 limits the
                    // measured height.
                    SizeF stringSize = g.MeasureString(ErrorText, font, new SizeF(rect.Right - 7 - (rect.Left + 25),50));
                    // The height adds 15 pixels of padding to the floored text height, so 26.3
                    // becomes 41. OnResize does not pin the height while autosizing is on.
                    Size = new Size(Width, (int)(Math.Floor(stringSize.Height) + 15));
                    font.Dispose();
                    g.Dispose();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether to automatically size the error control.
        /// </summary>
        /// <value>If True, the error control will automatically size its height according to the error string. If False the height of the control stays fixed.</value>
        [Browsable(true)]
        public bool AutoSizeErrorText { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graph = e.Graphics;

            // A one pixel inset keeps the outline fully visible.
            Rectangle rect = new Rectangle(1, 1, Width - 2, Height - 2);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rect);

            Font font = new Font(Font.FontFamily, 8.25f);

            SolidBrush stringBrush = new SolidBrush(Color.White);
            SolidBrush bgBrush = new SolidBrush(ColorPalette.RedLight);
            Pen pathOutlinePen = new Pen(ColorPalette.RedDark);
            try
            {
                graph.FillPath(bgBrush, path);
                graph.DrawPath(pathOutlinePen, path);
                // The text starts 25 pixels in, to clear the 16 pixel icon drawn at x 6.
                graph.DrawString(text, font, stringBrush,
                    new RectangleF(rect.Left + 25,
                    rect.Top + 7,
                    rect.Right - 7 - (rect.Left + 25),
                    Height - 8));
                // This centres the 16 pixel icon vertically. At the default height of 28 it draws
                // at y 6.
                graph.DrawImage(Properties.Resources.warning_sq_16, rect.Left + 5, Height / 2 - 8);
            }
            finally
            {
                // The finally block releases the GDI objects even if drawing throws.
                bgBrush.Dispose();
                pathOutlinePen.Dispose();
                path.Dispose();
                font.Dispose();
                stringBrush.Dispose();
            }
        }

        /// <summary>
        /// Handles resize events by not allowing height change.
        /// </summary>
        /// <param name="eventargs">No arguments are used.</param>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            if (!AutoSizeErrorText)
            {
                // Without autosizing, the height stays fixed at 28, the designer height.
                if (this.Size.Height != 28)
                {
                    this.Size = new Size(this.Size.Width, 28);
                }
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

        #region Component Designer generated code

        /// <summary>
        /// Initializes necessary components.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TouchErrorProvider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TouchErrorProvider";
            this.Size = new System.Drawing.Size(427, 28);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
