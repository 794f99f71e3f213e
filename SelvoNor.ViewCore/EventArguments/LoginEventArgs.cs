using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments sent to the login handlers when a user logs in or out
    /// </summary>
    public class LoginEventArgs : EventArgs
    {
        public enum LoginEventTypeEnum
        {
            Login,
            Logout
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loginEventType">Whether the user logged in or out</param>
        public LoginEventArgs(LoginEventTypeEnum loginEventType)
            : base()
        {
            this.loginEventType = loginEventType;
        }

        /// <summary>
        /// Whether the user logged in or out
        /// </summary>
        public LoginEventTypeEnum LoginEventType { get { return loginEventType; } }

        private LoginEventTypeEnum loginEventType;
    }
}
