using System;
using System.Windows.Forms;

using System.Drawing.Drawing2D;
using System.Drawing;

using SelvoNor.Utilities.GUI;

namespace SelvoNor.Controls
{
    /// <summary>
    /// The ImageBox is an embeddable control (drop-down) that renders a picture within the bounds of its control. The picture
    /// is rendered depending on its bounds and will scale and position the picture to fit in the available space.
    /// </summary>
    /// <remarks>Implements the <see cref="System.Windows.Forms.UserControl" />
    /// <seealso cref="System.Windows.Forms.UserControl" /></remarks>
    public partial class ImageBox : UserControl
    {
        /// <summary>
        /// Set by OnClose so later scaling no longer asks the panel to repaint.
        /// </summary>
        private bool closing;
        private Image image;
        /// <summary>
        /// Kept unscaled, so each resize scales from the full picture and not from an earlier
        /// result.
        /// </summary>
        private Bitmap originalPicture;
        /// <summary>
        /// The bitmap Paint draws; it can be the same object as originalPicture, which is why every
        /// dispose of it first compares references.
        /// </summary>
        private Bitmap scaledPicture;

        /// <summary>
        /// Constructs a Picture box initalized with a byte array that contains an image.
        /// </summary>
        /// <param name="imageArray"></param>
        public ImageBox(byte[] imageArray)
            : this()
        {
            // The array is decoded twice: once for the working bitmap, whose decoded source is
            // disposed after the copy, and once for the Image the property returns.
            using (Image decoded = ImageUtils.ByteArrayToImage(imageArray))
            {
                originalPicture = new Bitmap(decoded);
            }
            image = ImageUtils.ByteArrayToImage(imageArray);
        }

        /// <summary>
        /// Constructs a Picture box initalized with an image.
        /// </summary>
        public ImageBox(Image image)
            : this()
        {
            // Scaling uses its own Bitmap copy; the Image property returns the caller's object.
            originalPicture = new Bitmap(image);
            this.image = image;
        }

        /// <summary>
        /// Constructs a Picture box without containing an image. The <see cref="SetPicture(byte[])" /> method can be used to set the image after initalisation.
        /// </summary>
        public ImageBox()
            : base()
        {
            InitializeComponent();
            closing = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The constructors don't scale; it happens here, once the panel has its loaded size.
            if (originalPicture != null)
            {
                ScalePicture();
            }
            dbpImagePanel.Focus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            dbpImagePanel.Focus();
        }

        /// <summary>
        /// Gets the image for the current picture loaded
        /// </summary>
        /// <value>The image.</value>
        [System.ComponentModel.Browsable(false)]
        public Image Image
        {
            get
            {
                return image;
            }
        }

        /// <summary>
        /// Called before closing the panel. Disposes the Bitmap of the scaled picture that was created to fit in the drop-down dimensions, and the original picture.
        /// </summary>
        public void OnClose()
        {
            closing = true;
            // When the picture needed no scaling, scaledPicture is the original and is disposed
            // with it.
            if (scaledPicture != null && scaledPicture != originalPicture)
            {
                scaledPicture.Dispose();
            }
            if (originalPicture != null)
            {
                originalPicture.Dispose();
                originalPicture = null;
            }
        }

        /// <summary>
        /// Returns a reference to itself because the control derives from the Panel Windows Forms control.
        /// </summary>
        /// <value>The embedded control.</value>
        public Control EmbeddedControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Sets a byte array of an image as the image for this ImageBox and triggers a resize and repaint to display the image
        /// </summary>
        /// <param name="imageArray">The byte array containing the image</param>
        public void SetPicture(byte[] imageArray)
        {
            // The replaced original is disposed once ScalePicture no longer draws from it.
            Bitmap previous = originalPicture;
            using (Image decoded = ImageUtils.ByteArrayToImage(imageArray))
            {
                originalPicture = new Bitmap(decoded);
            }
            image = ImageUtils.ByteArrayToImage(imageArray);
            ScalePicture();
            if (previous != null)
            {
                previous.Dispose();
            }
        }

        public void SetPicture(Image image)
        {
            Bitmap previous = originalPicture;
            originalPicture = new Bitmap(image);
            this.image = image;
            ScalePicture();
            if (previous != null)
            {
                previous.Dispose();
            }
        }

        private void ScalePicture()
        {
            // Pictures are only ever shrunk, never enlarged. The smaller ratio keeps the aspect
            // ratio: 800x400 in a 200x200 panel gives 0.25 and 0.5, so 0.25 and 200x100.
            if (originalPicture.Height > dbpImagePanel.Height || originalPicture.Width > dbpImagePanel.Width)
            {
                float widthRatio = (float)dbpImagePanel.Width / (float)originalPicture.Width;
                float heightRatio = (float)dbpImagePanel.Height / (float)originalPicture.Height;

                float scaleRatio = widthRatio < heightRatio ? widthRatio : heightRatio;

                // Sizes are truncated to whole pixels.
                Bitmap newPicture = new Bitmap((int)(originalPicture.Width * scaleRatio), (int)(originalPicture.Height * scaleRatio));
                // The old scaled bitmap is disposed only after the new one replaces it, and never
                // when it is the original.
                Bitmap temp = scaledPicture;

                Graphics gr = Graphics.FromImage(newPicture);
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.DrawImage(originalPicture, 0, 0, (int)(originalPicture.Width * scaleRatio), (int)(originalPicture.Height * scaleRatio));
                gr.Dispose();

                scaledPicture = newPicture;
                if(temp != null && temp != originalPicture)
                {
                    temp.Dispose();
                }

            }
            else if ((originalPicture.Flags >> 16) == 1) //Indexed bitmap
            {
                // Redraws the picture at full size into a new Bitmap(width, height), which GDI+
                // creates as 32bpp ARGB.
                Bitmap fullSizePicture = new Bitmap(originalPicture.Width, originalPicture.Height);
                Bitmap temp = scaledPicture;

                Graphics gr = Graphics.FromImage(fullSizePicture);
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.DrawImage(originalPicture, 0, 0, originalPicture.Width, originalPicture.Height);
                gr.Dispose();


                scaledPicture = fullSizePicture;
                if (temp != null && temp != originalPicture)
                {
                    temp.Dispose();
                }
            }
            else
            {
                // The picture already fits, so it is drawn from the original without a copy.
                Bitmap temp = scaledPicture;
                scaledPicture = originalPicture;
                if (temp != null && temp != originalPicture)
                {
                    temp.Dispose();
                }
            }

            try
            {
                // The repaint request goes through Invoke, which needs a live handle, so it is
                // skipped once disposed, closing or hidden; any exception it throws is ignored.
                if (!IsDisposed && !dbpImagePanel.IsDisposed && !closing && Visible)
                {
                    Invoke(new Action(() => { dbpImagePanel.Invalidate(); }));
                }
            }
            catch (Exception)
            {

            }
        }

        private void dbpImagePanel_Resize(object sender, EventArgs e)
        {
            // Resize can report a zero size, which would give a scale ratio of 0, so scaling waits
            // for real dimensions.
            if (originalPicture != null && dbpImagePanel.Width > 0 && dbpImagePanel.Height > 0)
            {
                ScalePicture();
            }

            dbpImagePanel.Invalidate();
        }

        private void dbpImagePanel_Paint(object sender, PaintEventArgs e)
        {
            if (scaledPicture != null)
            {
                try
                {
                    lock (scaledPicture)
                    {
                        // Centres the bitmap: a 200x100 picture in a 200x200 panel is drawn at x
                        // 0, y 50.
                        int x = (dbpImagePanel.Width - scaledPicture.Width) / 2;
                        int y = (dbpImagePanel.Height - scaledPicture.Height) / 2;
                        e.Graphics.DrawImageUnscaled(scaledPicture, x, y);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
