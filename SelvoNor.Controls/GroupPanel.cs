/*
 * Panel that paints its own background and a gray one-pixel frame before the base painting runs.
 * The brush comes from an IStyle, which the constructor sets to a default and the write-only
 * PanelStyle property can replace. Dialog keys are offered first to DialogKey subscribers, and a
 * subscriber can consume a key by marking it handled. Every resize invalidates the whole panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.Utilities.GUI;
using SelvoNor.Utilities.ColorPalette;
using SelvoNor.Utilities.Enums;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;

namespace SelvoNor.Controls
{
    public class GroupPanel : Panel
    {
        private IStyle panelStyle;
        private System.ComponentModel.IContainer components;

        public GroupPanel()
        {
            InitializeComponent();
            SetStyle(ControlStyles.ContainerControl, true);
            DoubleBuffered = true;
            // BackColor and BackColor2 are the same, so the diagonal gradient mode shows no
            // visible color change.
            panelStyle = new BaseStyle()
            {
                ForeColor = ColorPalette.Black,
                BackColor = ColorPalette.BackgroundColor,
                BackColor2 = ColorPalette.BackgroundColor,
                GradientMode = GradientModeEnum.ForwardDiagonal
            };
        }

        [Browsable(false)]
        public IStyle PanelStyle
        {
            // Setting the style does not invalidate the panel, so the new style appears at the
            // next paint.
            set { panelStyle = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A zero or negative size would give a rectangle with a negative width or height, so
            // painting is skipped entirely.
            if (Height <= 0 || Width <= 0)
                return;

            // DrawRectangle draws one pixel past the rectangle's width and height. For a 370x130
            // panel, the rectangle is 369x129, and the frame covers pixels 0 to 369 across, inside
            // the panel.
            Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // The brush spans the full Width and Height, while the fill uses the rectangle one
            // pixel smaller, so the gradient is scaled to the whole panel.
            Brush bgBrush = BaseStyle.CreateBackgroundBrush(panelStyle, new Rectangle(0, 0, Width, Height));
            g.FillRectangle(bgBrush, rect);
            bgBrush.Dispose();
            Pen framePen = new Pen(Color.FromArgb(164, 164, 164));
            g.DrawRectangle(framePen, rect);
            framePen.Dispose();
            base.OnPaint(e);
        }

        public event KeyEventHandler DialogKey;

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (DialogKey != null)
            {
                KeyEventArgs args = new KeyEventArgs(keyData);
                args.Handled = false;
                DialogKey(this, args);
                // If a subscriber sets Handled, the method returns true, which consumes the key
                // and skips the base dialog-key processing.
                if (args.Handled)
                {
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Called when the size of the group panel has been changed.
        /// This method makes sure that the graphic are updated.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The frame depends on the current size. Without a full invalidate, only newly exposed
            // areas might repaint, leaving the old frame line drawn inside the panel.
            Invalidate();
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GroupPanel
            // 
            this.Name = "GroupPanel";
            this.Size = new System.Drawing.Size(370, 130);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
