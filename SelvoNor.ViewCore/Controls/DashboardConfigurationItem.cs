using System;
using System.Drawing;

namespace SelvoNor.ViewCore.Controls
{
    /// <summary>
    /// The dashboard configuration item.
    /// </summary>
    internal class DashboardConfigurationItem : DashboardItem
    {
        /// <summary>
        /// Creates a new <see cref="DashboardConfigurationItem"/>.
        /// </summary>
        /// <param name="id">The ID to use for the dashboard item.</param>
        /// <param name="headerText">The header text to display on the item.</param>
        public DashboardConfigurationItem(Guid id, string headerText)
            :base(id, headerText, false, 0)
        { }

        /// <summary>
        /// The configuration item doesn't support a close button.
        /// </summary>
        protected override bool CloseButtonContains(Point location, int width, int height)
        {
            // Always false, so no point on this card counts as its close button.
            return false;
        }

        /// <summary>
        /// The configuration item doesn't have a close button.
        /// </summary>
        protected override void DrawCloseButton(Graphics g, int width, int height)
        {
        }
    }
}
