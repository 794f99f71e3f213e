using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore.Dialogs
{
    /// <summary>
    /// Modal replacement for MessageBox. Every Show and ShowEx overload ends in ShowButtons, which
    /// builds one dialog, runs it modally and returns the clicked button's value. Overloads without
    /// a caption use Resources.Information, and those without an icon use Asterisk.
    /// </summary>
    public class MessageDialog : Form
    {
        /// <summary>
        /// Each dialog holds its own image, set by DisplayIcon, so a details dialog does not change
        /// what its parent dialog paints.
        /// </summary>
        private System.Drawing.Image image = System.Drawing.SystemIcons.Asterisk.ToBitmap();

        /// <summary>
        /// Displays a message dialog with an OK button and an Info Icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text)
        {
            return Show(text, Resources.Information);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and an Info Icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Displays a message dialog with buttons and an Info Icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="buttons">Specifies which buttons to display on the dialog</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, MessageBoxButtons buttons)
        {
            return Show(text, Resources.Information, buttons);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and a specified icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, MessageBoxIcon icon)
        {
            return Show(text, Resources.Information, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and an Info Icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="buttons">Specifies which buttons to display on the dialog</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and a specified icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxIcon icon)
        {
            return Show(text, caption, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and an Info Icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="buttons">Specifies which buttons to display on the dialog</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, Resources.Information, buttons, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and a specified icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="buttons">Specifies which buttons to display on the dialog</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, null, buttons, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and a specified icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="details">Details to display when details button is clicked.</param>
        /// <param name="buttons">Specifies which buttons to display on the dialog</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption, string details, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // ShowButtons returns null when the dialog closes without a button click. That case is
            // reported as Cancel, as it is in the setup overload below.
            MessageButtonValue result = ShowButtons(text, caption, details, ToButtonSetup(buttons), icon);
            if (result != null)
            {
                return result.DialogResult;
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Displays a message dialog with buttons and a specified icon.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="details">Details to display when details button is clicked.</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <param name="setup">Setup for the buttons</param>
        /// <returns>Result from the Message Dialog.</returns>
        public static DialogResult Show(string text, string caption, string details, MessageBoxIcon icon, MessageDialogSetup setup)
        {
            MessageButtonValue result = ShowButtons(text, caption, details, setup, icon);
            if (result != null)
            {
                return result.DialogResult;
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// Displays an error message dialog
        /// </summary>
        /// <param name="caption">custom caption</param>
        /// <param name="ex">exception that caused the error</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(string caption, Exception ex)
        {
            // ex must not be null. The outermost message becomes the main text, and each inner
            // exception message, outermost first, becomes one details line. With no inner
            // exception the details stay empty and the Details button is hidden.
            string message = ex.Message;
            string details = string.Empty;

            ex = ex.InnerException;
            while(ex!=null)
            {
                details += ex.Message + Environment.NewLine;

                ex = ex.InnerException;
            }
            // Hand shares its enum value with Error, so this shows the error image.
            return MessageDialog.Show(message, caption, details, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Displays an error message dialog
        /// </summary>
        /// <param name="ex">exception that caused the error</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static DialogResult Show(Exception ex)
        {
            return Show(Resources.Information, ex);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text)
        {
            return ShowEx(text, Resources.Information);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, string caption)
        {
            return ShowEx(text, caption, new MessageDialogSetup(MessageButtonValue.OkButton));
        }

        /// <summary>
        /// Displays a message dialog with buttons and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="setup">Setup Object</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, MessageDialogSetup setup)
        {
            return ShowEx(text, Resources.Information, setup);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and a specified icon and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, MessageBoxIcon icon)
        {
            return ShowEx(text, Resources.Information, new MessageDialogSetup(MessageButtonValue.OkButton), icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="setup">Setup Object</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, string caption, MessageDialogSetup setup)
        {
            return ShowEx(text, caption, setup, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Displays a message dialog with an OK button and a specified icon and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, string caption, MessageBoxIcon icon)
        {
            return ShowEx(text, caption, new MessageDialogSetup(MessageButtonValue.OkButton), icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and an Info Icon and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="setup">Setup Object</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, MessageDialogSetup setup, MessageBoxIcon icon)
        {
            return ShowEx(text, Resources.Information, setup, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and a specified icon and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="setup">Setup Object</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, string caption, MessageDialogSetup setup, MessageBoxIcon icon)
        {
            return ShowEx(text, caption, null, setup, icon);
        }

        /// <summary>
        /// Displays a message dialog with buttons and a specified icon and returns the text on the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="details">Details to display when details button is clicked.</param>
        /// <param name="setup">Setups for the buttons</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        public static string ShowEx(string text, string caption, string details, MessageDialogSetup setup, MessageBoxIcon icon)
        {
            // Returns the caption of the clicked button, or null when the dialog closed without a
            // click. Callers therefore compare against button texts rather than a DialogResult.
            MessageButtonValue result = ShowButtons(text, caption, details, setup, icon);
            if (result != null)
            {
                return result.Text;
            }
            return null;
        }

        // Do the actual message window call
        /// <summary>
        /// Displays a message dialog with buttons and a specified icon and returns the button that was pressed.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="caption">Caption for the dialog (Only uses first line of text)</param>
        /// <param name="details">Details to display when details button is clicked.</param>
        /// <param name="setup">Setups for the buttons</param>
        /// <param name="icon">Specifies which icon to display on the message box</param>
        /// <returns>The result from the Message Dialog.</returns>
        private static MessageButtonValue ShowButtons(string text, string caption, string details, MessageDialogSetup setup, MessageBoxIcon icon)
        {
            // The modal result of ShowDialog is ignored. The answer is the result field, which
            // only OnButtonClicked sets.
            using (MessageDialog messageDialog = new MessageDialog(text, caption, details, icon, setup))
            {
                messageDialog.ShowDialog();
                return messageDialog.result;
            }
        }

        private MessageButtonValue result;
        private string details;

        // Controls
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel buttonFlowLayout;
        private Panel imagePanel;
        private Label lblText;
        private Button btnDetails;
        private TableLayoutPanel mainLayout;

        // Constants
        private const int BUTTON_LEFT_PADDING = 4;
        private const int BUTTON_RIGHT_PADDING = 4;
        private const int BUTTON_TOP_PADDING = 4;
        private const int BUTTON_BOTTOM_PADDING = 4;

        private const int MIN_BUTTON_HEIGHT = 23;
        private const int MIN_BUTTON_WIDTH = 74;

        // Constructors
        private MessageDialog(string text, string caption, string details, MessageBoxIcon icon, MessageDialogSetup setup)
        {
            // InitializeComponent must run first because it applies the resource layout and the
            // Font that AddButtons measures with.
            InitializeComponent();

            // Set the appropriate icon
            DisplayIcon(icon);

            // Set the text
            Text = caption;
            lblText.Text = text;
            // Buttons are added before AutoSize is switched on, so the form sizes itself around
            // the final text and button row.
            AddButtons(setup);

            buttonFlowLayout.AutoSize = true;
            mainLayout.AutoSize = true;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

            this.details = details;
            // Details are offered only when there is something to show.
            btnDetails.Visible = !string.IsNullOrEmpty(details);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Brings the modal dialog to the front and gives it focus once it is on screen.
            BringToFront();
            Show();
            Activate();
        }

        // Picks appropriate dialog icon
        private void DisplayIcon(MessageBoxIcon icon)
        {
            // Find the appropriate icon
            try
            {
                // MessageBoxIcon names share values (Hand and Stop equal Error, Exclamation equals
                // Warning, Asterisk equals Information), so each case also covers its aliases.
                // None and any other value fall to the info image. If loading a resource throws,
                // image keeps the Asterisk icon.
                switch (icon)
                {
                    case MessageBoxIcon.Information: // 64
                        image = SelvoNor.ViewCore.Properties.Resources.info_inverted_48;
                        break;

                    case MessageBoxIcon.Error: // 16 
                        image = SelvoNor.ViewCore.Properties.Resources.error_message_48;
                        break;

                    case MessageBoxIcon.Warning: // 48
                        image = SelvoNor.ViewCore.Properties.Resources.notification_inverted_48;
                        break;

                    case MessageBoxIcon.Question: // 32
                        image = SelvoNor.ViewCore.Properties.Resources.question_message_48;
                        break;

                    default:
                        image = SelvoNor.ViewCore.Properties.Resources.info_inverted_48;
                        break;
                }
            }
            catch
            {
                // Do nothing
            }
        }

        // Adds buttons to form
        private void AddButtons(MessageDialogSetup setup)
        {

            // The largest size is picked by width only. The whole Size of the widest button is
            // kept, so its height wins too, even when another button is taller.
            Size largestSize = new Size(0, 0);

            foreach (MessageButtonValue button in setup.Buttons)
            {
                // Also stores the size on the button value. The second loop reads ButtonSize back
                // when sizes are not equalised, so this loop must run first.
                Size buttonSize = CalculateButtonSize(button);

                if (buttonSize.Width > largestSize.Width)
                {
                    largestSize = buttonSize;
                }
            }

            if (setup.EqualButtonSizes)
            {
                // With equal sizes, the Details button matches the widest button as well.
                btnDetails.Size = largestSize;
            }

            foreach (MessageButtonValue button in setup.Buttons)
            {
                Button buttonC = CreateButton(button, setup.EqualButtonSizes ? largestSize : button.ButtonSize);
                
                buttonFlowLayout.Controls.Add(buttonC);

                // IsDefault wins over IsCancel on the same button. When several buttons carry the
                // same option, the last one added is used.
                if (button.HasOption(MessageButtonValue.ButtonOptions.IsDefault))
                {
                    AcceptButton = buttonC;
                }
                else if (button.HasOption(MessageButtonValue.ButtonOptions.IsCancel))
                {
                    CancelButton = buttonC;
                }

                // BreakAfter starts a new row in the flow layout after this button.
                if (button.HasOption(MessageButtonValue.ButtonOptions.BreakAfter))
                {
                    buttonFlowLayout.SetFlowBreak(buttonC, true);
                }
            }

            // A lone button is both accept and cancel, so Enter and Escape both press it and the
            // dialog still returns its value. An empty Buttons list adds no buttons and leaves
            // both unset.
            if (setup.Buttons.Count == 1)
            {
                Button ok = buttonFlowLayout.Controls[0] as Button;

                AcceptButton = ok;
                CancelButton = ok;
            }

            // Gives the default button the initial focus. The cast holds because AcceptButton is
            // only ever set to buttons created here.
            if (AcceptButton != null)
            {
                ((Button)AcceptButton).Select();
            }
        }

        // Paint Events
        private void ImagePanelPaint(object sender, PaintEventArgs e)
        {
            // Draws the dialog's image scaled to 48 by 48 at the panel origin.
            e.Graphics.DrawImage(image, 0, 0, 48, 48);
        }

        private void PaintSeparatorLine(object sender, PaintEventArgs e)
        {
            using (var penSeparator = new Pen(Color.FromArgb(222, 222, 222)))
            {
                e.Graphics.DrawLine(penSeparator, 1, buttonFlowLayout.Location.Y, mainLayout.Width, buttonFlowLayout.Location.Y);
            }
        }

        /// <summary>
        /// Maps the standard MessageBox button sets onto button values in their usual order. Any
        /// value not listed yields an empty setup.
        /// </summary>
        private static MessageDialogSetup ToButtonSetup(MessageBoxButtons buttons)
        {
            MessageDialogSetup setup = new MessageDialogSetup
                {
                    EqualButtonSizes = true
                };

            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    setup.Buttons.Add(MessageButtonValue.AbortButton);
                    setup.Buttons.Add(MessageButtonValue.RetryButton);
                    setup.Buttons.Add(MessageButtonValue.IgnoreButton);
                    break;

                case MessageBoxButtons.OK:
                    setup.Buttons.Add(MessageButtonValue.OkButton);
                    break;

                case MessageBoxButtons.OKCancel:
                    setup.Buttons.Add(MessageButtonValue.OkButton);
                    setup.Buttons.Add(MessageButtonValue.CancelButton);
                    break;

                case MessageBoxButtons.RetryCancel:
                    setup.Buttons.Add(MessageButtonValue.RetryButton);
                    setup.Buttons.Add(MessageButtonValue.CancelButton);
                    break;

                case MessageBoxButtons.YesNo:
                    setup.Buttons.Add(MessageButtonValue.YesButton);
                    setup.Buttons.Add(MessageButtonValue.NoButton);
                    break;

                case MessageBoxButtons.YesNoCancel:
                    setup.Buttons.Add(MessageButtonValue.YesButton);
                    setup.Buttons.Add(MessageButtonValue.NoButton);
                    setup.Buttons.Add(MessageButtonValue.CancelButton);
                    break;
            }
            return setup;
        }

        private Size CalculateButtonSize(MessageButtonValue button)
        {
            // Example: if "OK" plus the three padding spaces measures 31 by 16, the padding gives
            // 39 by 24, and the minimum width then raises it to 74 by 24.
            Size textSize = MeasureString(button.Text, Font);

            Size buttonSize = new Size
                {
                    Width = textSize.Width + BUTTON_LEFT_PADDING + BUTTON_RIGHT_PADDING,
                    Height = textSize.Height + BUTTON_TOP_PADDING + BUTTON_BOTTOM_PADDING
                };

            if (buttonSize.Width < MIN_BUTTON_WIDTH)
            {
                buttonSize.Width = MIN_BUTTON_WIDTH;
            }

            if (buttonSize.Height < MIN_BUTTON_HEIGHT)
            {
                buttonSize.Height = MIN_BUTTON_HEIGHT;
            }

            // The size is cached on the value so AddButtons can size the button later without
            // measuring again.
            button.ButtonSize = buttonSize;

            return buttonSize;
        }

        private Size MeasureString(string text, Font font)
        {
            // CreateGraphics forces the window handle to exist. This runs from the constructor,
            // before the form is shown.
            Graphics g = CreateGraphics();

            // The three trailing spaces add slack so the caption is not drawn flush against the
            // button border.
            SizeF sizeF = g.MeasureString(text + "   ", font);

            g.Dispose();

            // Rounds up so a fractional width never truncates the text.
            return new Size((int)Math.Ceiling(sizeF.Width), (int)Math.Ceiling(sizeF.Height));
        }

        private Button CreateButton(MessageButtonValue button, Size size)
        {
            Button buttonC = new Button
            {
                Size = size,
                Text = button.Text,
                Anchor = AnchorStyles.Right
            };

            buttonC.Click += OnButtonClicked;
            buttonC.Enter += OnButtonEnter;
            buttonC.Leave += OnButtonLeave;

            // Save the value in the tag for easy comparison later
            buttonC.Tag = button;

            return buttonC;
        }

        // Event methods
        private void OnButtonClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;

            if (button == null || button.Tag == null)
            {
                return;
            }

            // Tag holds the button value set in CreateButton; a button without one is ignored
            // above. Closing is posted with BeginInvoke so it happens after this click handler
            // returns, and it then ends ShowDialog.
            result = button.Tag as MessageButtonValue;

            // Ok, close this puppy
            BeginInvoke(new MethodInvoker(Close));
        }

        void OnButtonEnter(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                button.Font = Font;
            }
        }

        void OnButtonLeave(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                button.Font = Font;
            }
        }

        private void OnDetailsClick(object sender, EventArgs e)
        {
            // This resolves to the static Show(string) overload. The details open in a second
            // modal dialog with an OK button and its own info icon.
            Show(details);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
            this.buttonFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.lblText = new System.Windows.Forms.Label();
            this.btnDetails = new System.Windows.Forms.Button();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFlowLayout
            // 
            resources.ApplyResources(this.buttonFlowLayout, "buttonFlowLayout");
            this.buttonFlowLayout.BackColor = System.Drawing.Color.Transparent;
            this.buttonFlowLayout.Name = "buttonFlowLayout";
            // 
            // imagePanel
            // 
            resources.ApplyResources(this.imagePanel, "imagePanel");
            this.imagePanel.Name = "imagePanel";
            this.imagePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ImagePanelPaint);
            // 
            // lblText
            // 
            this.lblText.AutoEllipsis = true;
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.ForeColor = System.Drawing.Color.Black;
            this.lblText.Name = "lblText";
            // 
            // btnDetails
            // 
            resources.ApplyResources(this.btnDetails, "btnDetails");
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.UseVisualStyleBackColor = true;
            this.btnDetails.Click += new System.EventHandler(this.OnDetailsClick);
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.lblText, 1, 0);
            this.mainLayout.Controls.Add(this.buttonFlowLayout, 1, 1);
            this.mainLayout.Controls.Add(this.btnDetails, 0, 1);
            this.mainLayout.Controls.Add(this.imagePanel, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // MessageDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Button list and sizing rule for a dialog. The order of Buttons is the order in which they
    /// are added to the flow layout. EqualButtonSizes defaults to true.
    /// </summary>
    public class MessageDialogSetup
    {
        public MessageDialogSetup()
        {
            EqualButtonSizes = true;
            Buttons = new List<MessageButtonValue>();
        }

        public MessageDialogSetup(MessageButtonValue button)
            : this()
        {
            Buttons.Add(button);
        }

        public MessageDialogSetup(IEnumerable<MessageButtonValue> buttons)
            : this()
        {
            Buttons.AddRange(buttons);
        }

        public bool EqualButtonSizes { get; set; }
        /// <summary>
        /// Must not be set to null, because AddButtons enumerates it directly and would throw.
        /// </summary>
        public List<MessageButtonValue> Buttons { get; set; }
    }
}
