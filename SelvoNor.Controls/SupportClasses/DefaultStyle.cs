/*
 * Supplies a basic IStyle: black text on a gradient from white to light gray, built from either a
 * font family or a ready font. Font can be set only through a constructor, while the colours,
 * Shape and GradientMode stay writable. Shape and GradientMode start at their enum defaults.
 */
using System.Drawing;

using SelvoNor.Utilities.GUI;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.Enums;

namespace SelvoNor.Controls.SupportClasses
{
    internal class DefaultStyle : IStyle
    {
        public DefaultStyle(FontFamily baseFont)
        {
            // Builds a 12-point font from the given family; the other constructor uses the
            // caller's font as given.
            Font = new Font(baseFont, 12);
            BackColor = ColorPalette.White;
            BackColor2 = ColorPalette.GrayLight;
            ForeColor = ColorPalette.Black;
        }

        public DefaultStyle(Font font)
        {
            Font = font;
            BackColor = ColorPalette.White;
            BackColor2 = ColorPalette.GrayLight;
            ForeColor = ColorPalette.Black;
        }
        public Font Font
        {
            get;
            private set;
        }
        public Color ForeColor
        {
            get;
            set;
        }
        public Color BackColor
        {
            get;
            set;
        }
        public Color BackColor2
        {
            get;
            set;
        }
        
        public ShapeEnum Shape
        {
            get;
            set;
        }
        public GradientModeEnum GradientMode
        {
            get;
            set;
        }
    }

}
