using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Coloured banner at the top of a touch dialog: an icon on the left and the banner text in
    /// white beside it. The colour is the control's BackColor.
    /// </summary>
    public class TouchDialogBanner : UserControl
    {
        private string bannerText;
        private Image icon;

        public TouchDialogBanner()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            bannerText = string.Empty;
        }

        [Localizable(true)]
        public string BannerText
        {
            get { return bannerText; }
            set
            {
                bannerText = value ?? string.Empty;
                Invalidate();
            }
        }

        /// <summary>
        /// Drawn at its own size, centred vertically; null draws no icon.
        /// </summary>
        public Image Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int textLeft = 12;
            if (icon != null)
            {
                e.Graphics.DrawImage(icon, 12, (Height - icon.Height) / 2, icon.Width, icon.Height);
                textLeft += icon.Width + 12;
            }

            using (Font font = new Font(Font.FontFamily, 14, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, bannerText, font,
                                      new Rectangle(textLeft, 0, Width - textLeft - 8, Height),
                                      Color.White,
                                      TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            }
        }
    }
}
