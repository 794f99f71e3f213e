using System.Drawing;
using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls.Cells
{
    /// <summary>
    /// Bitmap adjustments for the cells; the work is done by the shared
    /// <see cref="BitmapHelper"/>.
    /// </summary>
    public static class ListViewBitmapHelper
    {
        public static Bitmap AdjustBrightnessContrast(Bitmap image, float brightness, float contrast, float gamma)
        {
            return BitmapHelper.AdjustBrightnessContrast(image, brightness, contrast, gamma);
        }
    }
}
