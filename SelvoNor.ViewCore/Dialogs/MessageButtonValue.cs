using System;
using System.Drawing;
using System.Windows.Forms;
using SelvoNor.ViewCore.Properties;

namespace SelvoNor.ViewCore.Dialogs
{
    /// <summary>
    /// Describes one button of a MessageDialog. The standard buttons are single shared instances,
    /// so a result can be compared with them by reference.
    /// </summary>
    public class MessageButtonValue
    {
        [Flags]
        public enum ButtonOptions
        {
            None = 0,
            IsDefault = 1,
            IsCancel = 2,
            BreakAfter = 4
        }

        private static MessageButtonValue okButton;
        private static MessageButtonValue cancelButton;
        private static MessageButtonValue abortButton;
        private static MessageButtonValue retryButton;
        private static MessageButtonValue ignoreButton;
        private static MessageButtonValue yesButton;
        private static MessageButtonValue noButton;

        private readonly ButtonOptions options;

        /// <summary>
        /// Creates a button with its own text.
        /// </summary>
        /// <param name="text">The caption of the button, also returned by MessageDialog.ShowEx</param>
        /// <param name="dialogResult">The result MessageDialog.Show returns for this button</param>
        /// <param name="options">Default, cancel and line break options</param>
        public MessageButtonValue(string text, DialogResult dialogResult, ButtonOptions options)
        {
            Text = text;
            DialogResult = dialogResult;
            this.options = options;
        }

        public static MessageButtonValue OkButton
        {
            get { return okButton ?? (okButton = new MessageButtonValue(Resources.OK, DialogResult.OK, ButtonOptions.IsDefault)); }
        }

        public static MessageButtonValue CancelButton
        {
            get { return cancelButton ?? (cancelButton = new MessageButtonValue(Resources.Cancel, DialogResult.Cancel, ButtonOptions.IsCancel)); }
        }

        public static MessageButtonValue AbortButton
        {
            get { return abortButton ?? (abortButton = new MessageButtonValue(Resources.Abort, DialogResult.Abort, ButtonOptions.IsCancel)); }
        }

        public static MessageButtonValue RetryButton
        {
            get { return retryButton ?? (retryButton = new MessageButtonValue(Resources.Retry, DialogResult.Retry, ButtonOptions.IsDefault)); }
        }

        public static MessageButtonValue IgnoreButton
        {
            get { return ignoreButton ?? (ignoreButton = new MessageButtonValue(Resources.Ignore, DialogResult.Ignore, ButtonOptions.None)); }
        }

        public static MessageButtonValue YesButton
        {
            get { return yesButton ?? (yesButton = new MessageButtonValue(Resources.Yes, DialogResult.Yes, ButtonOptions.IsDefault)); }
        }

        public static MessageButtonValue NoButton
        {
            get { return noButton ?? (noButton = new MessageButtonValue(Resources.No, DialogResult.No, ButtonOptions.IsCancel)); }
        }

        public DialogResult DialogResult { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// The size MessageDialog measured for the button.
        /// </summary>
        public Size ButtonSize { get; set; }

        public bool HasOption(ButtonOptions option)
        {
            return (options & option) == option;
        }
    }
}
