using System;
using SelvoNor.ViewCore.Controls;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for an event about one dashboard item
    /// </summary>
    public class DashboardItemEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">The dashboard item the event is about</param>
        public DashboardItemEventArgs(DashboardItem item)
            : base()
        {
            this.item = item;
        }

        /// <summary>
        /// The dashboard item the event is about
        /// </summary>
        public DashboardItem Item { get { return item; } }

        private DashboardItem item;
    }
}
