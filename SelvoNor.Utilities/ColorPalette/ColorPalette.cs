using System.Drawing;

namespace SelvoNor.Utilities.ColorPalette
{
    /// <summary>
    /// The named colours the controls draw with.
    /// </summary>
    public static class ColorPalette
    {
        public static readonly Color White = Color.FromArgb(255, 255, 255);
        public static readonly Color Black = Color.FromArgb(0, 0, 0);
        public static readonly Color BackgroundColor = Color.FromArgb(244, 244, 244);
        public static readonly Color GrayLight = Color.FromArgb(224, 224, 224);
        public static readonly Color GrayDark = Color.FromArgb(128, 128, 128);
        public static readonly Color BlueDark = Color.FromArgb(0, 70, 140);
        public static readonly Color GreenLight = Color.FromArgb(200, 235, 190);
        public static readonly Color RedLight = Color.FromArgb(245, 190, 190);
        public static readonly Color RedDark = Color.FromArgb(190, 30, 45);
        public static readonly Color MustardLight = Color.FromArgb(250, 230, 160);
        public static readonly Color MustardDark = Color.FromArgb(200, 160, 30);
        public static readonly Color SteelLight = Color.FromArgb(210, 222, 232);
        public static readonly Color ListViewGrayLight = Color.FromArgb(240, 240, 240);
        public static readonly Color ListViewLostFocusBlue = Color.FromArgb(205, 225, 245);
        public static readonly Color OperationsHoveringColor = Color.FromArgb(229, 241, 251);
    }
}
