using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SelvoNor.Controls
{
    public class TouchMessageDialog : TouchBaseForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each button plays a different role depending on the MessageBoxButtons value;
        /// RearrangeButtons sets its text, slot and DialogResult.
        /// </summary>
        private TouchDialogBanner tdbBanner;
        private System.Windows.Forms.Button btnNoIgnore;
        private System.Windows.Forms.Button btnOkYesRetry;
        private System.Windows.Forms.Button btnCancelAbort;
        private System.Windows.Forms.Label lblMessage;

        public TouchMessageDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null parent is allowed and leaves placement to the framework's start positions.
        /// </summary>
        public TouchMessageDialog(Form parent, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            : this()
        {
            // Defaults from Show pass "\n", which trims to empty, so they also take the entry
            // assembly's title; that assembly must carry an AssemblyTitleAttribute or the [0]
            // index throws.
            if (caption == null || string.IsNullOrEmpty(caption.Trim()))
            {
                tdbBanner.BannerText = ((AssemblyTitleAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;
            }
            else
            {
                tdbBanner.BannerText = caption;
            }

            lblMessage.Text = text;
            SetBannerIcon(icon);
            RearrangeButtons(buttons);
            // Centring runs after the buttons are arranged and RecalculateSize has set the final
            // height.
            RecalculateSize();
            CenterToPOSScreen(parent);
        }

        /// <summary>
        /// Same steps as the Form overload, but parentCenter is used directly as the centre point
        /// with no null or bounds check.
        /// </summary>
        public TouchMessageDialog(Point parentCenter, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            : this()
        {
            if (caption == null || string.IsNullOrEmpty(caption.Trim()))
            {
                tdbBanner.BannerText = ((AssemblyTitleAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;
            }
            else
            {
                tdbBanner.BannerText = caption;
            }

            lblMessage.Text = text;
            SetBannerIcon(icon);
            RearrangeButtons(buttons);
            RecalculateSize();
            CenterToPOSScreen(parentCenter);
        }

        /// <summary>
        /// Reads and writes the banner's BackColor, so a value set here replaces the colour given
        /// in InitializeComponent.
        /// </summary>
        public Color BannerColor
        {
            get { return tdbBanner.BackColor; }
            set { tdbBanner.BackColor = value; }
        }      

        public static DialogResult Show(Form parent, string text)
        {
            // "\n" is not a real caption: the constructor trims it to empty and falls back to the
            // assembly title.
            return Show(parent, text, "\n");
        }

        public static DialogResult Show(Point parentCenter, string text)
        {
            return Show(parentCenter, text, "\n");
        }

        public static DialogResult Show(Form parent, string text, string caption)
        {
            return Show(parent, text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(Point parentCenter, string text, string caption)
        {
            return Show(parentCenter, text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(Form parent, string text, MessageBoxButtons buttons)
        {
            return Show(parent, text, "\n", buttons);
        }

        public static DialogResult Show(Point parentCenter, string text, MessageBoxButtons buttons)
        {
            return Show(parentCenter, text, "\n", buttons);
        }       

        public static DialogResult Show(Form parent, string text, MessageBoxIcon icon)
        {
            return Show(parent, text, "\n", MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(Point parentCenter, string text, MessageBoxIcon icon)
        {
            return Show(parentCenter, text, "\n", MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(parent, text, caption, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult Show(Point parentCenter, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(parentCenter, text, caption, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageBoxIcon icon)
        {
            return Show(parent, text, caption, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(Point parentCenter, string text, string caption, MessageBoxIcon icon)
        {
            return Show(parentCenter, text, caption, MessageBoxButtons.OK, icon);
        }

        public static DialogResult Show(Form parent, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(parent, text, "\n", buttons, icon);
        }

        public static DialogResult Show(Point parentCenter, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(parentCenter, text, "\n", buttons, icon);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The using block disposes the dialog once ShowDialog returns; the result is the
            // DialogResult of the button pressed, or whatever closing the form produced.
            using (TouchMessageDialog dialog = new TouchMessageDialog(parent, text, caption, buttons, icon))
            {
                return dialog.ShowDialog();
            }
        }

        public static DialogResult Show(Point parentCenter, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (TouchMessageDialog dialog = new TouchMessageDialog(parentCenter, text, caption, buttons, icon))
            {
                return dialog.ShowDialog();
            }
        }
        
        /// <summary>
        /// Only these three values change the icon. MessageBoxIcon.Error and Stop share Hand's
        /// value and Warning shares Exclamation's, so they match too; None, Information and
        /// Asterisk keep the DialogMessage_48 icon set in InitializeComponent.
        /// </summary>
        private void SetBannerIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Question:
                    tdbBanner.Icon = Properties.Resources.DialogQuestion_48;
                    break;

                case MessageBoxIcon.Hand:
                    tdbBanner.Icon = Properties.Resources.DialogError_48;
                    break;

                case MessageBoxIcon.Exclamation:
                    tdbBanner.Icon = Properties.Resources.DialogExclamation_48;
                    break;
            }
        }

        private void CenterToPOSScreen(Point parentCenter)
        {
            // Manual is needed or the form start position would override the Location set below.
            StartPosition = FormStartPosition.Manual;

            // Integer halves of the dialog size are subtracted from the centre, e.g. centre (512,
            // 384) with a 400 x 200 dialog gives Location (312, 284).
            Location = new Point(parentCenter.X - Width / 2, parentCenter.Y - Height / 2);
        }

        private void CenterToPOSScreen(Form parent)
        {
            if (parent != null)
            {
                StartPosition = FormStartPosition.Manual;

                // Left and Top place the centre in the parent's coordinates, e.g. a 1024 x 768
                // parent at (0, 0) gives (512, 384).
                Point parentcenter = new Point((parent.Width / 2) + parent.Left, (parent.Height / 2) + parent.Top);

                Location = new Point(parentcenter.X - Width / 2, parentcenter.Y - Height / 2);
            }
            else
            {
                // With no parent, CenterParent is used only if an Owner is already set; otherwise
                // the dialog centres on the screen.
                StartPosition = (Owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent);
            }
        }

        private void RearrangeButtons(MessageBoxButtons buttons)
        {
            // OK keeps the designer layout, labels and DialogResult values unchanged.
            if (buttons == MessageBoxButtons.OK)
                return;

            Point position;
            switch (buttons)
            {
                // Swaps the OK and Cancel slots so OK takes the position the designer gave Cancel.
                case MessageBoxButtons.OKCancel:
                    position = btnOkYesRetry.Location;
                    btnOkYesRetry.Location = btnCancelAbort.Location;
                    btnCancelAbort.Location = position;
                    btnOkYesRetry.DialogResult = DialogResult.OK;
                    btnCancelAbort.DialogResult = DialogResult.Cancel;
                    btnCancelAbort.Visible = true;
                    break;

                case MessageBoxButtons.YesNo:
                    // Yes moves to Cancel's slot and No takes Yes's old slot; btnCancelAbort keeps
                    // its place and its visibility is not set here.
                    position = btnOkYesRetry.Location;
                    btnOkYesRetry.Location = btnCancelAbort.Location;
                    btnNoIgnore.Location = position;
                    btnNoIgnore.Visible = true;
                    btnOkYesRetry.Text = Properties.Resources.Yes;
                    btnOkYesRetry.DialogResult = DialogResult.Yes;
                    btnNoIgnore.DialogResult = DialogResult.No;
                    break;

                case MessageBoxButtons.RetryCancel:
                    position = btnOkYesRetry.Location;
                    btnOkYesRetry.Location = btnCancelAbort.Location;
                    btnCancelAbort.Location = position;
                    btnCancelAbort.Visible = true;
                    btnOkYesRetry.Text = Properties.Resources.Retry;
                    btnOkYesRetry.DialogResult = DialogResult.Retry;
                    btnCancelAbort.DialogResult = DialogResult.Cancel;
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    // Rotates all three slots: Retry to Cancel's slot, Ignore to Retry's old slot,
                    // Abort to Ignore's old slot; the TabIndex values below set tab order for the
                    // moved buttons.
                    position = btnOkYesRetry.Location;
                    Point posNoIgnore = btnNoIgnore.Location;
                    btnOkYesRetry.Location = btnCancelAbort.Location;
                    btnNoIgnore.Location = position;
                    btnCancelAbort.Location = posNoIgnore;
                    btnCancelAbort.Visible = true;
                    btnNoIgnore.Visible = true;
                    btnOkYesRetry.Text = Properties.Resources.Retry;
                    btnCancelAbort.Text = Properties.Resources.Abort;
                    btnNoIgnore.Text = Properties.Resources.Ignore;
                    btnOkYesRetry.TabIndex = 7;
                    btnNoIgnore.TabIndex = 8;
                    btnCancelAbort.DialogResult = DialogResult.Abort;
                    btnOkYesRetry.DialogResult = DialogResult.Retry;
                    btnNoIgnore.DialogResult = DialogResult.Ignore;
                    break;

                case MessageBoxButtons.YesNoCancel:
                    // Rotates the other way: Yes to No's slot, No to Cancel's slot, Cancel to
                    // Yes's old slot.
                    position = btnOkYesRetry.Location;
                    Point posCancel = btnCancelAbort.Location;
                    btnOkYesRetry.Location = btnNoIgnore.Location;
                    btnNoIgnore.Location = posCancel;
                    btnCancelAbort.Location = position;
                    btnCancelAbort.Visible = true;
                    btnNoIgnore.Visible = true;
                    btnOkYesRetry.Text = Properties.Resources.Yes;
                    btnCancelAbort.TabIndex = 7;
                    btnOkYesRetry.DialogResult = DialogResult.Yes;
                    btnNoIgnore.DialogResult = DialogResult.No;
                    btnCancelAbort.DialogResult = DialogResult.Cancel;
                    break;
            }
        }

        private void RecalculateSize()
        {
            // Height is the label's bottom edge plus one button height plus 24 pixels of margin,
            // e.g. label at Y = 80 with height 60 and a 50 pixel button gives 214.
            Size = new Size(Width, lblMessage.Location.Y + lblMessage.Height + btnOkYesRetry.Height + 24);
            // Puts the OK/Yes/Retry button 12 pixels above the new bottom: with the numbers above,
            // Y = 214 - 12 - 50 = 152.
            btnOkYesRetry.Location = new Point(btnOkYesRetry.Location.X, Height - 12 - btnOkYesRetry.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources loads each control's size, position, text and visibility from the form's
        /// resources, so those values depend on the current UI culture.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TouchMessageDialog));
            this.tdbBanner = new SelvoNor.Controls.TouchDialogBanner();
            this.btnNoIgnore = new System.Windows.Forms.Button();
            this.btnOkYesRetry = new System.Windows.Forms.Button();
            this.btnCancelAbort = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tdbBanner
            // 
            this.tdbBanner.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(125)))), ((int)(((byte)(176)))));
            resources.ApplyResources(this.tdbBanner, "tdbBanner");
            this.tdbBanner.Icon = SelvoNor.Controls.Properties.Resources.DialogMessage_48;
            this.tdbBanner.Name = "tdbBanner";
            this.tdbBanner.TabStop = false;
            // 
            // btnNoIgnore
            // 
            resources.ApplyResources(this.btnNoIgnore, "btnNoIgnore");
            this.btnNoIgnore.Name = "btnNoIgnore";
            this.btnNoIgnore.UseVisualStyleBackColor = true;
            // 
            // btnOkYesRetry
            // 
            resources.ApplyResources(this.btnOkYesRetry, "btnOkYesRetry");
            this.btnOkYesRetry.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOkYesRetry.Name = "btnOkYesRetry";
            this.btnOkYesRetry.UseVisualStyleBackColor = true;
            // 
            // btnCancelAbort
            // 
            resources.ApplyResources(this.btnCancelAbort, "btnCancelAbort");
            this.btnCancelAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelAbort.Name = "btnCancelAbort";
            this.btnCancelAbort.UseVisualStyleBackColor = true;
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // TouchMessageDialog
            // 
            this.AcceptButton = this.btnOkYesRetry;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnCancelAbort);
            this.Controls.Add(this.btnOkYesRetry);
            this.Controls.Add(this.btnNoIgnore);
            this.Controls.Add(this.tdbBanner);
            this.Name = "TouchMessageDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
