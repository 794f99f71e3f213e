using System.Drawing;
using SelvoNor.Utilities.Enums;

namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// Font, colours, shape and gradient that an element is drawn with.
    /// </summary>
    public interface IStyle
    {
        Font Font { get; }
        Color ForeColor { get; set; }
        Color BackColor { get; set; }

        /// <summary>
        /// Second colour of the background gradient (from BackColor to BackColor2).
        /// </summary>
        Color BackColor2 { get; set; }
        ShapeEnum Shape { get; set; }
        GradientModeEnum GradientMode { get; set; }
    }
}
