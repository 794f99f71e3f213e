/*
 * Shows one image large and, when given several, a strip of clickable thumbnails beside it;
 * clicking a thumbnail puts its image in the large box. Every constructor chains down to the
 * parameterless one, so InitializeComponent runs before the title is extended or any image is
 * placed. The form closes from the Close button, the Escape key (the button is the CancelButton)
 * or a click on the main layout itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class ImageViewerForm : TouchBaseForm
    {
        private IContainer components;
        private TableLayoutPanel mainLayout;
        private FlowLayoutPanel buttonLayout;
        private Button btnClose;
        private PictureBox imageBox;
        private FlowLayoutPanel thumbLayout;

        public ImageViewerForm()
        {
            InitializeComponent();
        }

        private ImageViewerForm(string name)
            : this()
        {
            // Appends the name after a colon to the title set from resources; a null or empty name
            // leaves the title unchanged.
            if (!string.IsNullOrEmpty(name))
                Text += ": " + name;
        }

        public ImageViewerForm(Image image)
            : this(string.Empty, image)
        {
        }

        public ImageViewerForm(string name, params Image[] images)
            : this(name)
        {
            if (images != null)
            {
                if (images.Length > 0)
                {
                    SetImage(images[0]);
                }

                // With zero or one image the thumbnail strip is hidden. With more, every image
                // becomes a thumbnail, including the one already shown, so it can be picked again.
                if (images.Length > 1)
                {
                    thumbLayout.AutoSize = true;
                    foreach (Image image in images)
                    {
                        AddImage(image);
                    }
                }
                else
                {
                    thumbLayout.Visible = false;
                }
            }
        }

        private void AddImage(Image image)
        {
            // Thumbnails are 144 by 144 and zoomed. TabIndex continues from 10, so the first
            // thumbnail gets 10 and the second gets 11.
            var picBox = new PictureBox
                             {
                                 Size = new Size(144, 144),
                                 SizeMode = PictureBoxSizeMode.Zoom,
                                 Image = image,
                                 TabIndex = 10 + thumbLayout.Controls.Count
                             };
            picBox.Click += OnImageSelected;
            thumbLayout.Controls.Add(picBox);
        }

        private void OnImageSelected(object sender, EventArgs e)
        {
            var picBox = (PictureBox)sender;
            SetImage(picBox.Image);
        }

        private void SetImage(Image image)
        {
            imageBox.Image = image;
            // Compares against the main box's size at the time of the call. For a 400 by 300 box,
            // a 500 by 200 image is zoomed to fit, while a 300 by 200 image is centred at its own
            // size.
            if (image.Width > imageBox.Width || image.Height > imageBox.Height)
            {
                imageBox.SizeMode = PictureBoxSizeMode.Zoom;
                return;
            }

            imageBox.SizeMode = PictureBoxSizeMode.CenterImage;
        }

        private void OnClose(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImageViewerForm));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.imageBox = new System.Windows.Forms.PictureBox();
            this.thumbLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageBox)).BeginInit();
            this.buttonLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.imageBox, 0, 0);
            this.mainLayout.Controls.Add(this.thumbLayout, 1, 0);
            this.mainLayout.Controls.Add(this.buttonLayout, 0, 1);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.Click += new System.EventHandler(this.OnClose);
            // 
            // imageBox
            // 
            resources.ApplyResources(this.imageBox, "imageBox");
            this.imageBox.Name = "imageBox";
            this.imageBox.TabStop = false;
            // 
            // thumbLayout
            // 
            resources.ApplyResources(this.thumbLayout, "thumbLayout");
            this.thumbLayout.Name = "thumbLayout";
            // 
            // buttonLayout
            // 
            resources.ApplyResources(this.buttonLayout, "buttonLayout");
            this.mainLayout.SetColumnSpan(this.buttonLayout, 2);
            this.buttonLayout.Controls.Add(this.btnClose);
            this.buttonLayout.Name = "buttonLayout";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.OnClose);
            // 
            // ImageViewerForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mainLayout);
            this.Name = "ImageViewerForm";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageBox)).EndInit();
            this.buttonLayout.ResumeLayout(false);
            this.buttonLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
