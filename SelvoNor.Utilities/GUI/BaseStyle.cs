using System.Drawing;
using System.Drawing.Drawing2D;
using SelvoNor.Utilities.Enums;

namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// A style whose members can all be set.
    /// </summary>
    public class BaseStyle : IStyle
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public ShapeEnum Shape { get; set; }
        public GradientModeEnum GradientMode { get; set; }

        /// <summary>
        /// A brush that fills <paramref name="bounds"/> with the style's gradient from BackColor to
        /// BackColor2 in its GradientMode direction. The caller disposes the brush.
        /// </summary>
        public static Brush CreateBackgroundBrush(IStyle style, Rectangle bounds)
        {
            if (style.BackColor == style.BackColor2 || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return new SolidBrush(style.BackColor);
            }
            return new LinearGradientBrush(bounds, style.BackColor, style.BackColor2, ToLinearGradientMode(style.GradientMode));
        }

        private static LinearGradientMode ToLinearGradientMode(GradientModeEnum mode)
        {
            switch (mode)
            {
                case GradientModeEnum.Horizontal:
                    return LinearGradientMode.Horizontal;
                case GradientModeEnum.ForwardDiagonal:
                    return LinearGradientMode.ForwardDiagonal;
                case GradientModeEnum.BackwardDiagonal:
                    return LinearGradientMode.BackwardDiagonal;
                default:
                    return LinearGradientMode.Vertical;
            }
        }
    }
}
