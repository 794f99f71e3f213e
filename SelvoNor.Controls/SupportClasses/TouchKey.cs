/*
 * Models one rectangular touch key: its bounds, text or image, an optional start or end arrow,
 * styles and pressed state. The owner places the key with SetBounds; until then bounds is empty
 * and HitTest returns false. Draw fills the background by state, as disabled, pressed or normal.
 * It then paints an arrow icon for special keys, followed by the image and text.
 * CalculateOptimalWidth stores the text width for the owner's layout.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SelvoNor.Utilities.GUI;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.DataTypes;

using SelvoNor.Controls.Properties;

namespace SelvoNor.Controls.SupportClasses
{
    internal class TouchKey
    {
        /// <summary>
        /// Empty until SetBounds; HitTest and Draw both read it, and Draw briefly shrinks it while
        /// drawing text.
        /// </summary>
        internal Rectangle bounds;
        internal bool pressed;
        internal string text;
        internal object tag;
        internal string key;
        internal DockEnum dock;
        internal SpecialKeyEnum specialKey;
        internal bool enabled;
        internal IStyle style;
        internal IStyle pressedStyle;
        /// <summary>
        /// Set by CalculateOptimalWidth; it holds the text width only, with no room for padding,
        /// image or arrow.
        /// </summary>
        internal int calculatedOptimalWidth;
        internal Image image;
        internal ImageAlignment imageAlignment;
        internal bool clickable;

        /// <summary>
        /// A special key has empty text, so Draw paints no text for it, only its arrow.
        /// </summary>
        public TouchKey(SpecialKeyEnum specialKey)
        {
            clickable = true;
            text = string.Empty;
            tag = null;
            dock = DockEnum.DockNone;
            this.specialKey = specialKey;
            enabled = true;
            bounds = Rectangle.Empty;
        }

        public TouchKey(string text, object tag)
        {
            clickable = true;
            this.text = text;
            this.tag = tag;
            dock = DockEnum.DockNone;
            specialKey = SpecialKeyEnum.None;
            enabled = true;
            bounds = Rectangle.Empty;
        }

        public TouchKey(string text, object tag, DockEnum dock)
        {
            clickable = true;
            this.text = text;
            this.tag = tag;
            this.dock = dock;
            specialKey = SpecialKeyEnum.None;
            enabled = true;
            bounds = Rectangle.Empty;
        }

        public virtual bool HitTest(Point location)
        {
            return bounds.Contains(location);
        }

        public void SetBounds(Rectangle bounds)
        {
            this.bounds = bounds;
        }

        public bool Pressed
        {
            get
            {
                return pressed;
            }
            set
            {
                pressed = value;
            }
        }

        public void CalculateOptimalWidth(Graphics g, TextFormatFlags formatFlags, IStyle style)
        {
            // The width depends only on text and style.Font, so it must be recalculated when
            // either changes.
            calculatedOptimalWidth = TextRenderer.MeasureText(g, text, style.Font).Width;
        }

        /// <summary>
        /// The enabled parameter, not the field of the same name, picks the disabled look here.
        /// </summary>
        public virtual void Draw(Graphics g, bool enabled, TextFormatFlags formatFlags, IStyle style, bool horizontal)
        {            
            IStyle effectiveStyle = style;
            
            var path = new GraphicsPath();
            path.AddRectangle(bounds);

            // A disabled key gets a flat WhiteSmoke fill and outline, whatever its style.
            if (!enabled)
            {
                g.FillPath(Brushes.WhiteSmoke, path);
                g.DrawPath(Pens.WhiteSmoke, path);
            }
            else if (pressed)
            {
                // With a pressedStyle the fill is a top-to-bottom gradient, and the text also uses
                // that style's font and colour. Without one the fill is dark gray and the text
                // keeps the normal style.
                if (pressedStyle != null)
                {
                    var brush = new LinearGradientBrush(new Point(bounds.Left, bounds.Top),
                        new Point(bounds.Left, bounds.Bottom),
                        pressedStyle.BackColor,
                        pressedStyle.BackColor2);

                    g.FillPath(brush, path);

                    brush.Dispose();

                    effectiveStyle = pressedStyle;
                }
                else
                {
                    using(var brush = new SolidBrush(ColorPalette.GrayDark))
                    {
                        using (var pen = new Pen(ColorPalette.GrayDark))
                        {
                            g.FillPath(brush, path);
                            g.DrawPath(pen, path);
                        }
                    }
                }
            }
            else
            {
                // The normal look is a vertical gradient from BackColor to BackColor2, outlined in
                // BackColor2.
                var brush = new LinearGradientBrush(new Point(bounds.Left, bounds.Top),
                    new Point(bounds.Left, bounds.Bottom),
                    style.BackColor,
                    style.BackColor2);

                g.FillPath(brush, path);                
                brush.Dispose();

                var pen = new Pen(style.BackColor2);
                g.DrawPath(pen, path);
            }

            if (specialKey == SpecialKeyEnum.StartArrow)
            {
                var bmp = horizontal ? Resources.LeftArrow16 : Resources.UpArrow16;

                if (!enabled)
                {
                    // The disabled icon is derived from the normal one with fixed adjustment
                    // arguments.
                    bmp = BitmapHelper.AdjustBrightnessContrast(bmp, 3f, 2f, .3f);
                }

                // Centres the 16 by 16 icon: for bounds (10,20,40,30), x = 20 - 8 + 10 = 22 and y
                // = 15 - 8 + 20 = 27.
                g.DrawImage(bmp, bounds.Width / 2 - 8 + bounds.Left, bounds.Height / 2 - 8 + bounds.Top, 16, 16);
            }
            else if (specialKey == SpecialKeyEnum.EndArrow)
            {
                var bmp = horizontal ? Resources.RightArrow16 : Resources.DownArrow16;

                if (!enabled)
                {
                    bmp = BitmapHelper.AdjustBrightnessContrast(bmp, 3f, 2f, .3f);
                }

                g.DrawImage(bmp, bounds.Width / 2 - 8 + bounds.Left, bounds.Height / 2 - 8 + bounds.Top, 16, 16);
            }

            if (image != null) // Drawing the image
            {
                // An image placed Above is centred in the bounds and shifted 2 px down; in this
                // case no text is drawn.
                if (imageAlignment == ImageAlignment.Above)
                {
                    g.DrawImage(enabled ? image : BitmapHelper.AdjustBrightnessContrast((Bitmap)image, 3f, 2f, .3f), bounds.X + bounds.Width / 2 - image.Width / 2, 1 + bounds.Y + bounds.Height / 2 - image.Height / 2 + 1);
                }
                else
                {
                    // Otherwise the image sits 6 px from the left edge and is vertically centred.
                    // The text is laid out over the whole bounds, so formatFlags decide where it
                    // sits beside the image.
                    g.DrawImage(enabled ? image : BitmapHelper.AdjustBrightnessContrast((Bitmap)image, 3f, 2f, .3f), bounds.X + 6, 1 + bounds.Y + bounds.Height / 2 - image.Height / 2 + 1);

                    if (text != string.Empty) // Drawing the text next to it
                    {
                        // The bounds field itself is shrunk by 2 px per side for the text and
                        // restored afterwards; without the restore each Draw would shrink the key
                        // by 4 px in width and height.
                        bounds.Inflate(-2, -2);
                        TextRenderer.DrawText(g, text, effectiveStyle.Font, bounds, enabled ? effectiveStyle.ForeColor : Color.Gray, formatFlags);
                        bounds.Inflate(2, 2);
                    }
                }
            }
            else if (text != string.Empty)
            {
                bounds.Inflate(-2, -2);
                TextRenderer.DrawText(g, text, effectiveStyle.Font, bounds, enabled ? effectiveStyle.ForeColor : Color.Gray, formatFlags);
                bounds.Inflate(2, 2);
            }

            path.Dispose();
        }
    }
}
