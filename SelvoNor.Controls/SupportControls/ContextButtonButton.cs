using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.Controls.SupportControls
{
    /// <summary>
    /// The ContextButtonButton class is a button that can be colored according to the context it is used in.
    /// </summary>
	public class ContextButtonButton : UserControl
	{
        private bool isHovering;
        private bool selected;
        private bool tabHasBeenPressed;
        private bool mouseDown;
        private Rectangle buttonBounds;
        private Image image;
        private Image generatedButtonImage;
        private Color hoverBorderColor;
        private Color mouseDownColor;
        private Color contextColor;

        /// <summary>
        /// Creates a context button button. 
        /// </summary>
        public ContextButtonButton()
        {
            Size = new Size(24, 24);
            hoverBorderColor = Color.FromArgb(0, 120, 215);
            mouseDownColor = Color.FromArgb(70, Utilities.ColorPalette.ColorPalette.SteelLight);
            contextColor = SystemColors.ControlLight;

            DoubleBuffered = true;
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// The center image for the button.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Appearance")]
        public virtual Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// The generated image for the button. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Image GeneratedButtonImage
        {
            get { return generatedButtonImage; }
        }

        /// <summary>
        /// The background context color for the button.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Appearance")]
        public Color ContextColor
        {
            get { return contextColor; }
            set { contextColor = value; }
        }

        /// <summary>
        /// The return value of the button.
        /// </summary>
        [System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue(DialogResult.None), System.ComponentModel.Browsable(true)]
        public DialogResult DialogResult { get; set; }


        /// <summary>
        /// Handles creating an image for the button when the button loads.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Computed once at load with a 1-pixel margin on every side; a 24x24 button gets
            // (1,1,22,22). Painting and mouse hit-testing use this rectangle, so they keep the
            // size from load time.
            buttonBounds = new Rectangle(1, 1, Width - 2, Height - 2);
            // The generated image matches buttonBounds in size, so the default button gives a
            // 22x22 bitmap.
            generatedButtonImage = GenerateButtonImage(ContextColor, Image, Width - 2, Height - 2);

            base.OnLoad(e);
        }

        // Made static to be able to be generate images in any control.
        internal static Bitmap GenerateButtonImage(Color backgroundColor, Image centerImage, int width, int height)
        {
            // The caller receives the new bitmap and owns it.
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(backgroundColor))
            {
                graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);

                if (centerImage != null)
                {
                    // The image is centred, and the (int) casts truncate. A 15x15 image in a 22x22
                    // bitmap gives 11 - 7.5 = 3.5, drawn at (3,3).
                    RectangleF imageBounds = new RectangleF(((bitmap.Width / 2.0f) - (centerImage.Width / 2.0f)), ((bitmap.Height / 2.0f) - (centerImage.Height / 2.0f)), centerImage.Width, centerImage.Height);
                    graphics.DrawImageUnscaled(centerImage, (int)imageBounds.X, (int)imageBounds.Y);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Paints the button.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics graphics = pevent.Graphics;
            // The selection border is inset 2 pixels and the focus rectangle 3 pixels. For 24x24
            // these are (2,2,20,20) and (3,3,18,18).
            Rectangle selectionBounds = new Rectangle(2, 2, Width - 4, Height - 4);
            Rectangle focusBounds = new Rectangle(3, 3, Width - 6, Height - 6);

            using (var brush = new SolidBrush(Enabled ? contextColor : Color.LightGray))
            {
                graphics.FillRectangle(brush, buttonBounds);
            }

            if (Image != null)
            {
                RectangleF imageBounds = new RectangleF(((Width / 2.0f) - (image.Width / 2.0f)), ((Height / 2.0f) - (image.Height / 2.0f)), image.Width, image.Height);
                graphics.DrawImageUnscaled(image, (int)imageBounds.X, (int)imageBounds.Y);
            }
            else
            {
                // With no image, gray paints over the context colour.
                using (var brush = new SolidBrush(Color.Gray))
                {
                    graphics.FillRectangle(brush, buttonBounds);
                }
            }
            // The pressed overlay shows only while the pointer is still over the button.
            // mouseDownColor has alpha 70, so the colour underneath shows through.
            if (Enabled && mouseDown && isHovering)
            {
                using (var brush2 = new SolidBrush(mouseDownColor))
                {
                    graphics.FillRectangle(brush2, buttonBounds);
                }
            }
            if (Enabled && isHovering)
            { 
                ControlPaint.DrawBorder(pevent.Graphics, buttonBounds, hoverBorderColor, ButtonBorderStyle.Solid);
            }
            // While hovering, the thin hover border is drawn instead of the 2-pixel selection
            // border.
            if (Enabled && selected && !isHovering)
            {
                using (var pen = new Pen(hoverBorderColor, 2.0f))
                {
                    graphics.DrawRectangle(pen, selectionBounds);
                }
            }
            // The focus rectangle appears only after Tab has been released on this control, so
            // focus gained by clicking shows no dotted rectangle.
            if (Enabled && tabHasBeenPressed && Focused)
            {
                ControlPaint.DrawFocusRectangle(graphics, focusBounds);
            }
        }

        /// <summary>
        /// Handles the event when the user hovers over the button.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            isHovering = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        /// <summary>
        /// Handles the event when the user moves the mouse away from the button.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            isHovering = false;
            // Leaving clears the pressed state, so coming back with the button still held does not
            // show it pressed again.
            mouseDown = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Handles the event when the button is entered.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // No repaint here; OnGotFocus and OnLostFocus invalidate after the selected flag
            // changes.
            selected = true;
            base.OnEnter(e);
        }

        /// <summary>
        /// Handles the event when the button is exited.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            selected = false;
            base.OnLeave(e);
        }

        /// <summary>
        /// Handles the event when the button gains focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Handles the event when the button loses focus.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Handles the event when the mouse is pushed down on the button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the outer 1-pixel edge, outside buttonBounds, does not show the pressed
            // state.
            if (buttonBounds.Contains(e.Location))
            {
                mouseDown = true;
                Invalidate();
            }
            base.OnMouseDown(e);

        }

        /// <summary>
        /// Handles the event when the mouse button is released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Released wherever the mouse is, so the pressed look cannot stick after dragging off.
            mouseDown = false;
            if (buttonBounds.Contains(e.Location))
            {
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Handles the event when a key is released.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The flag is set once and never cleared, so the focus rectangle stays enabled for the
            // life of the control.
            if (!tabHasBeenPressed && e.KeyCode == Keys.Tab)
            {
                tabHasBeenPressed = true;
                Invalidate();
            }
            base.OnKeyUp(e);
        }
    }
}
