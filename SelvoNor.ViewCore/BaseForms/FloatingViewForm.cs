using System.Windows.Forms;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore.BaseForms
{
    /// <summary>
    /// A window that holds a view taken out of the view area (IViewController.FloatCurrentView).
    /// Closing it saves the view, unless TurnSaveOff was called, and closes the view; Unfloat
    /// hands the view back to the controller.
    /// </summary>
    public class FloatingViewForm : Form, IFloatingView
    {
        private readonly IViewController controller;
        private ViewBase view;
        private bool saveOff;
        private bool unfloating;

        public FloatingViewForm(ViewBase view, IViewController controller)
        {
            this.controller = controller;

            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = view.Size;
            View = view;
        }

        public ViewBase View
        {
            get { return view; }
            set
            {
                if (view != null)
                {
                    Controls.Remove(view);
                }

                view = value;
                Text = view.HeaderText;
                view.Dock = DockStyle.Fill;
                view.Visible = true;
                Controls.Add(view);
            }
        }

        public void TurnSaveOff()
        {
            saveOff = true;
        }

        public void Unfloat()
        {
            // The controller docks the view again, which takes it out of this window.
            unfloating = true;
            controller.UnfloatView(this);
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A view whose changes cannot be saved keeps the window open.
            if (!unfloating && !saveOff && view.ValidateSave() && !view.Save())
            {
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!unfloating)
            {
                controller.CloseFloater(this);
                view.SendCloseMessage();
            }

            base.OnFormClosed(e);
        }
    }
}
