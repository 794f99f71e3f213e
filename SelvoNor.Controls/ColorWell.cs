/*
 * A fixed-size colour swatch that opens a colour dialog when clicked or activated from the
 * keyboard, and paints its border darker while hovered or focused. The hover and focus flags are
 * set by the mouse and focus overrides and read only by OnPaint; every path that changes them or
 * the colour calls Invalidate so the swatch repaints.
 */
using System;
using System.Windows.Forms;
using SelvoNor.Controls;
using System.Drawing;

namespace SelvoNor.Controls
{
    public class ColorWell : UserControl
    {
        private bool mouseHovering;
        private bool focused;
        private Color selectedColor;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColorDialog dlgSelectColor;

        public ColorWell()
        {
            InitializeComponent();

            this.mouseHovering = false;
            this.focused = false;
            this.selectedColor = Color.White;
        }

        public Color SelectedColor
        {
            get { return this.selectedColor; }
            // Setting the colour in code repaints but does not raise SelectedColorChanged; only a
            // colour chosen in the dialog does.
            set { this.selectedColor = value; this.Invalidate(); }
        }

        public event EventHandler SelectedColorChanged;

        private void SelectColor()
        {
            this.dlgSelectColor.Color = this.selectedColor;

            // The event fires only when the dialog returns OK with a colour different from the
            // current one, so cancelling or picking the same colour again changes nothing.
            if (this.dlgSelectColor.ShowDialog() == DialogResult.OK && this.dlgSelectColor.Color != this.selectedColor)
            {
                this.selectedColor = this.dlgSelectColor.Color;
                this.Invalidate();
                if (SelectedColorChanged != null)
                    SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Any resize is undone by setting the size back to 30 by 20; that assignment raises
            // this method again, but the second pass finds the size already matching and stops.
            if (this.Size.Height != 20 || this.Size.Width != 30)
            {
                this.Size = new System.Drawing.Size(30, 20);
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Any mouse button opens the dialog.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown (e);

            this.SelectColor();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter (e);
            
            this.mouseHovering = true;

            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave (e);
            
            this.mouseHovering = false;

            this.Invalidate();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter (e);
            
            this.focused = true;
            this.Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave (e);
            
            this.focused = false;
            this.Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown (e);

            if (e.KeyCode == Keys.Space)
            {
                this.SelectColor();
                e.Handled = true;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with KeyCode lets Enter work with modifier keys held as well, and returning
            // true ends dialog-key processing here instead of passing the key on to the parent.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                this.SelectColor();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics dc = e.Graphics;
            Pen pen = new Pen(this.mouseHovering || this.focused ? Color.MidnightBlue : Color.FromArgb(0xa4, 0xa4, 0xa4));
            Brush brush = new SolidBrush(this.selectedColor);

            // DrawRectangle covers one pixel past its width, so Width - 1 keeps the border inside
            // the control; at 30 by 20 the border spans pixels 0 to 29 across and the fill 1 to
            // 28.
            dc.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
            dc.FillRectangle(brush, new Rectangle(1, 1, Width - 2, Height - 2));

            pen.Dispose();
            brush.Dispose();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.dlgSelectColor = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            // 
            // dlgSelectColor
            // 
            this.dlgSelectColor.AnyColor = true;
            this.dlgSelectColor.FullOpen = true;
            // 
            // ColorWell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "ColorWell";
            this.Size = new System.Drawing.Size(30, 20);
            this.ResumeLayout(false);
        }
    }
}
