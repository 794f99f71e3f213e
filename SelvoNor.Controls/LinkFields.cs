/*
 * Draws one of three link images and is not focusable. It pins its own size to the chosen Mode: 25
 * wide and 46, 72 or 98 high for Double, Tripple and Quad. The Mode setter resizes and repaints,
 * OnSizeChanged snaps any other size back to the size for the current mode, and OnPaint picks its
 * image from the same field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls
{
    public class LinkFields : UserControl
    {
        private ModeEnum mode;
        private IContainer components;
        public LinkFields()
        {
            DoubleBuffered = true;
            // Matches the 25 by 46 size that InitializeComponent sets. Double is the first enum
            // member, so it is the value 0 named by DefaultValue.
            mode = ModeEnum.Double;
            SetStyle(ControlStyles.Selectable, false);
            this.InitializeComponent();
            TabStop = false;
        }
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(0)]
        public ModeEnum Mode
        {
            get { return this.mode; }
            set
            {
                if (value != this.mode)
                {
                    this.mode = value;
                    switch (this.mode)
                    {
                        case ModeEnum.Double:
                            this.Size = new Size(25, 46);
                            break;
                        case ModeEnum.Tripple:
                            this.Size = new Size(25, 72);
                            break;
                        case ModeEnum.Quad:
                            this.Size = new Size(25, 98);
                            break;
                    }
                    this.Invalidate();
                }
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var image = this.mode == ModeEnum.Tripple ? Resources.linkImageTrippleNew : this.mode == ModeEnum.Double ? Resources.linkImageNew : Resources.linkImageQuadNew;
            // Draws the image unscaled, one pixel from the left and centred vertically by integer
            // division. For a height of 72 and an image 40 high, y is 36 - 20 = 16.
            e.Graphics.DrawImageUnscaled(image, 1, this.Size.Height / 2 - image.Height / 2);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.mode == ModeEnum.Double)
            {
                if (this.Size.Height != 46 || this.Size.Width != 25)
                {
                    // Setting Size here raises SizeChanged again. The second pass finds the
                    // expected size and stops, so a layout or the designer cannot stretch the
                    // control.
                    this.Size = new Size(25, 46);
                }
            }
            else if (this.mode == ModeEnum.Tripple)
            {
                if (this.Size.Height != 72 || this.Size.Width != 25)
                {
                    this.Size = new Size(25, 72);
                }
            }
            else if (this.mode == ModeEnum.Quad)
            {
                if (this.Size.Height != 98 || this.Size.Width != 25)
                {
                    this.Size = new Size(25, 98);
                }
            }
            base.OnSizeChanged(e);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "LinkFields";
            this.Size = new System.Drawing.Size(25, 46);
            this.ResumeLayout(false);
        }

        public enum ModeEnum
        {
            Double,
            Tripple,
            Quad            
        }
    }
}
