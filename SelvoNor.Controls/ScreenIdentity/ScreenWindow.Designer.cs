using System;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Utilities.ColorPalette;

namespace SelvoNor.Controls.ScreenIdentity
{
    /// <summary> A window showing the screen number and matching a screen/display. </summary>
    public class ScreenWindow : Form
    {
        private string text;
        private System.ComponentModel.IContainer components;

        /// <summary> Default constructor does the initializations. </summary>
        public ScreenWindow()
        {
            InitializeComponent();

            if(components == null)
            {
                components = new System.ComponentModel.Container();
            }
            
            BorderWidth = 10;

            ForeColor = ColorPalette.RedLight;
        }

        /// <summary> Constructor with screen number parameter. </summary>
        /// <param name="screen">The screen number. Used as text</param>
        public ScreenWindow(int screen) : this()
        {
            text = screen.ToString();

            TransparencyKey = BackColor;
        }

        /// <summary> The window border is drawn with this width around the inside of the window. </summary>
        public int BorderWidth { get; set; }

        /// <summary> The main paint function takes care of drawing the rectangle, border and text. </summary>
        /// <param name="e">Standard paint event arguments, gives us access to the graphics object.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            base.OnPaint(e);
            // Border
            Brush brush = null;
            Font font = null;

            try
            {
                brush = new SolidBrush(ForeColor);

                e.Graphics.FillRectangle(brush, 0, 0, ClientSize.Width, BorderWidth);
                e.Graphics.FillRectangle(brush, 0, ClientSize.Height - BorderWidth, ClientSize.Width, BorderWidth);
                e.Graphics.FillRectangle(brush, 0, 0, BorderWidth, ClientSize.Height);
                e.Graphics.FillRectangle(brush, ClientSize.Width - BorderWidth, 0, BorderWidth, ClientSize.Height);
                
                float w = ClientRectangle.Width;
                float h = ClientRectangle.Width;

                font = new Font(FontFamily.GenericSansSerif, h, FontStyle.Regular);

                font = FindBestFitFont(e.Graphics, text, font, ClientRectangle.Size);

                SizeF size = e.Graphics.MeasureString(text, font);

                e.Graphics.DrawString(text, font, brush, (w - size.Width) / 2, 0);
            }
            finally
            {
                if(brush != null)
                {
                    brush.Dispose();
                }
                if(font != null)
                {
                    font.Dispose();
                }
            }
        }

        private static Font FindBestFitFont(Graphics g, String text, Font font, Size proposedSize)
        {
            while(true)
            {
                SizeF size = g.MeasureString(text, font);

                if(size.Height <= proposedSize.Height && size.Width <= proposedSize.Width)
                {
                    return font;
                }

                Font temp = font;

                font = new Font(font.Name, (float)(font.Size * 0.9), font.Style);
                temp.Dispose();
            }
        }

        /// <summary> Clean up any resources being used. </summary>
        /// <param name="disposing">True if managed resources should be disposed; 
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> Required method for Designer support. Do not change contents. </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ScreenWindow
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(379, 322);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4);
            this.Name = "ScreenWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
