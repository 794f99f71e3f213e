using System.Drawing;
using System.IO;

namespace SelvoNor.Utilities.GUI
{
    public static class ImageUtils
    {
        /// <summary>
        /// Decodes an image file held in a byte array (PNG, JPEG, BMP, GIF ...).
        /// </summary>
        public static Image ByteArrayToImage(byte[] data)
        {
            // GDI+ needs the stream for the life of the image, so the stream is left open.
            return Image.FromStream(new MemoryStream(data));
        }
    }
}
