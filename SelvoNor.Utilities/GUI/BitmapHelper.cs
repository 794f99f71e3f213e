using System.Drawing;
using System.Drawing.Imaging;

namespace SelvoNor.Utilities.GUI
{
    /// <summary>
    /// Makes adjusted copies of bitmaps; the original is left as it is.
    /// </summary>
    public static class BitmapHelper
    {
        /// <summary>
        /// A copy with brightness, contrast and gamma changed. 1, 1, 1 gives an unchanged copy;
        /// brightness above 1 lightens, contrast above 1 strengthens, gamma below 1 lightens the
        /// mid-tones.
        /// </summary>
        public static Bitmap AdjustBrightnessContrast(Bitmap image, float brightness, float contrast, float gamma)
        {
            float offset = brightness - 1.0f;
            ColorMatrix matrix = new ColorMatrix(new float[][]
            {
                new float[] { contrast, 0, 0, 0, 0 },
                new float[] { 0, contrast, 0, 0, 0 },
                new float[] { 0, 0, contrast, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { offset, offset, offset, 0, 1 }
            });
            return Draw(image, matrix, gamma);
        }

        /// <summary>
        /// A copy whose opacity is multiplied by <paramref name="alpha"/> (0 transparent, 1 unchanged).
        /// </summary>
        public static Bitmap AdjustAlpha(Bitmap image, float alpha)
        {
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = alpha;
            return Draw(image, matrix, 1.0f);
        }

        /// <summary>
        /// A gray-scale copy (luminance weights 0.3, 0.59, 0.11), keeping the transparency.
        /// </summary>
        public static Bitmap MakeGrayscale(this Bitmap original)
        {
            ColorMatrix matrix = new ColorMatrix(new float[][]
            {
                new float[] { .3f, .3f, .3f, 0, 0 },
                new float[] { .59f, .59f, .59f, 0, 0 },
                new float[] { .11f, .11f, .11f, 0, 0 },
                new float[] { 0, 0, 0, 1, 0 },
                new float[] { 0, 0, 0, 0, 1 }
            });
            return Draw(original, matrix, 1.0f);
        }

        private static Bitmap Draw(Bitmap image, ColorMatrix matrix, float gamma)
        {
            Bitmap result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (ImageAttributes attributes = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(result))
            {
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                if (gamma != 1.0f)
                {
                    attributes.SetGamma(gamma, ColorAdjustType.Bitmap);
                }
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
