using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace SelvoNor.Controls
{
    /// <summary>
    /// A structure for holding messages from the operating system
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeMessage
    {
        /// <summary>
        /// The handle the message was created for
        /// </summary>
        public IntPtr handle;

        /// <summary>
        /// The actual message
        /// </summary>
        public uint msg;

        /// <summary>
        /// The message parameter
        /// </summary>
        public IntPtr wParam;

        /// <summary>
        /// The message data parameter
        /// </summary>
        public IntPtr lParam;

        /// <summary>
        /// The time of the message
        /// </summary>
        public uint time;

        /// <summary>
        /// The point at which the message was created
        /// </summary>
        public Point p;
    }
}
