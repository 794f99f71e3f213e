using System;
using System.Windows.Forms;
using Tab = SelvoNor.ViewCore.Controls.TabControl.Tab;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for interacting with a tab panel
    /// </summary>
    public class TabPanelEventArgument : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="index">The sequence index of the panel pressed, zero for the first panel</param>
        /// <param name="tab">The tab that created this event</param>
        public TabPanelEventArgument(int index, Tab tab)
            : base()
        {
            panel = null;
            this.index = index;
            this.tab = tab;
        }

        /// <summary>
        /// The control alocated with the tab
        /// </summary>
        public Control Panel { get { return panel; } set { panel = value; } }

        /// <summary>
        /// The tab that triggered this event
        /// </summary>
        public Tab Tab { get { return tab; } }

        /// <summary>
        /// The sequence index of the panel pressed, zero for the first panel
        /// </summary>
        public int Index { get { return index; } }

        private Tab tab;
        private int index;
        private Control panel;
    }
}
