/*
 * Covers a parent control with a borderless, half-opaque black form of the same size, which serves
 * as a dimming backdrop. When the overlay is activated, it centers a TouchBaseForm over itself and
 * shows it modally with the overlay as owner, storing the result in the dialog's result field. The
 * dialog is held only through a weak reference.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class DialogOverlayForm : Form
    {
        /// <summary>
        /// A weak reference keeps the overlay from holding the dialog alive, so OnActivated checks
        /// that it still exists first.
        /// </summary>
        private readonly WeakReference dialogToDisplayRef;

        public DialogOverlayForm(Control parent, TouchBaseForm dialogToDisplay)
        {
            InitializeComponent();

            // 
            // OverlayForm
            // 
            this.Size = parent.Size;
            // A Form's Location is already in screen coordinates. A child control's Location is
            // relative to its parent, so its client origin is converted to screen coordinates
            // instead.
            if (parent is Form)
                Location = parent.Location;
            else
                Location = parent.PointToScreen(Point.Empty);

            dialogToDisplayRef = new WeakReference(dialogToDisplay);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            TouchBaseForm form = (TouchBaseForm) dialogToDisplayRef.Target;

            // The dialog is shown only while it is alive, hidden and not disposed. If it is
            // already visible, a repeated activation does nothing.
            if ((dialogToDisplayRef.IsAlive) && 
                (form != null) &&
                (!form.Visible) &&
                (!form.IsDisposed))
            {
                form.StartPosition = FormStartPosition.Manual;
                // Example: an overlay at (100,50) sized 800x600 and a dialog of 400x300 give
                // (100+400-200, 50+300-150) = (300,200).
                form.Location = new Point(this.Location.X + this.Width / 2 - form.Width / 2, 
                    this.Location.Y + this.Height / 2 - form.Height / 2);

                form.result = form.ShowDialog(this);
            }
        }

        #region Dispose resources
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose resources

        #region Form Designer Generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OverlayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "OverlayForm";
            this.Opacity = 0.5D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "OverlayForm";
            this.TransparencyKey = System.Drawing.Color.White;
            this.ResumeLayout(false);

        }
        #endregion Form Designer Generated Code
    }
}
