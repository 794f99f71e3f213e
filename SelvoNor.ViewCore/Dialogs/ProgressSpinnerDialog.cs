/*
 * Shows a spinner and a message while work runs elsewhere, then switches to a finished state in
 * which OK closes the window. The public setters may be called from any thread: off the UI thread
 * they queue themselves with BeginInvoke and return at once. A cancel handler passed to the
 * constructor adds a Cancel button; pressing it calls the handler and enables OK. SetFinalMessage
 * ends the run by showing the last text, hiding the spinner and Cancel, and enabling OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelvoNor.ViewCore.Dialogs
{
    public class ProgressSpinnerDialog : DialogBase
    {
        private delegate void SetMessageDelegate(string message);

        private EventHandler cancelHandler;

        private IContainer components;
        private SelvoNor.Controls.SpinningProgress spinner;
        private Label lblMessage;
        private Button btnCancel;
        private Button btnOk;
        private FlowLayoutPanel buttonLayout;

        public ProgressSpinnerDialog()
        {
            InitializeComponent();

            btnCancel.Visible = false;
            // OK stays disabled until SetDone runs or Cancel is pressed, so it cannot close the
            // window while work is still running.
            btnOk.Enabled = false;

            // Set after InitializeComponent, so it replaces the size applied from resources.
            Size = new Size(449, 228);

            buttonLayout.Anchor = AnchorStyles.Right | AnchorStyles.Top;
        }

        public ProgressSpinnerDialog(EventHandler cancel):this()
        {
            // The Cancel button appears only when a handler is given.
            btnCancel.Visible = cancel != null;
            btnCancel.Enabled = cancel != null;
            cancelHandler = cancel;
        }

        public void SetTitle(string title)
        {
            if(InvokeRequired)
            {
                // Re-invokes this method on the UI thread; BeginInvoke does not wait for it to
                // run.
                BeginInvoke(new SetMessageDelegate(SetTitle), new object[]{title});
                return;
            }

            Text = title;
        }

        public void SetCaption(string caption)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new SetMessageDelegate(SetCaption), new object[] {caption});
                return;
            }

            Header = caption;
        }

        public void SetMessage(string message)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new SetMessageDelegate(SetMessage), new object[]{message});
                return;
            }

            lblMessage.Text = message;
        }

        public void SetFinalMessage(string message)
        {
            // Off the UI thread, the message and SetDone are both queued with BeginInvoke in this
            // order, so the final text is set before the finished state.
            SetMessage(message);

            if(InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(SetDone));
                return;
            }

            SetDone();
        }

        private void SetDone()
        {
            btnCancel.Visible = false;
            btnOk.Enabled = true;

            spinner.Visible = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if(cancelHandler != null)
            {
                // The handler receives this dialog as the sender.
                cancelHandler(this, EventArgs.Empty);
            }

            // Disabling Cancel stops a second press, and enabling OK lets the user close the
            // window without waiting for SetFinalMessage.
            btnCancel.Enabled = false;
            btnOk.Enabled = true;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressSpinnerDialog));
            this.spinner = new SelvoNor.Controls.SpinningProgress();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.buttonLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // spinner
            // 
            resources.ApplyResources(this.spinner, "spinner");
            this.spinner.CausesValidation = false;
            this.spinner.Name = "spinner";
            this.spinner.SpikePenWidth = 4F;
            this.spinner.TabStop = false;
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // buttonLayout
            // 
            resources.ApplyResources(this.buttonLayout, "buttonLayout");
            this.buttonLayout.Controls.Add(this.btnOk);
            this.buttonLayout.Controls.Add(this.btnCancel);
            this.buttonLayout.Name = "buttonLayout";
            // 
            // ProgressSpinnerDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonLayout);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.spinner);
            this.HasHelp = true;
            this.Name = "ProgressSpinnerDialog";
            this.Controls.SetChildIndex(this.spinner, 0);
            this.Controls.SetChildIndex(this.lblMessage, 0);
            this.Controls.SetChildIndex(this.buttonLayout, 0);
            this.buttonLayout.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
