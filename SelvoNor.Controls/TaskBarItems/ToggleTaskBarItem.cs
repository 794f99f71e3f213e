using System.Drawing;

namespace SelvoNor.Controls.TaskBarItems
{
    /// <summary>
    /// Represents an item in the taskbar.
    /// </summary>
    public class ToggleTaskBarItem : TaskBarItem
    {
        private Color backColor1;
        private Color backColor2;
        private Color foreColor1;
        private Color foreColor2;

        private bool useColor2;

        private int ticksPerToggle;
        private int tick;
        public ToggleTaskBarItem(int width, TaskBar.AlignmentEnum alignment, TaskBar.HTextAlignmentEnum textAlignment = TaskBar.HTextAlignmentEnum.Left) : base(width, alignment, textAlignment)
        {
            ticksPerToggle = 1;
            tick = 0;

        }
        /// <summary>
        /// Provides the BackColor used when Toggling.
        /// </summary>
        public Color BackColor2
        {
            get { return backColor2; }
            set
            {
                backColor2 = value;
            }
        }

        /// <summary>
        /// Provides the first backcolor. The other back color is not used in toggling.
        /// </summary>
        new public Color BackColor
        {
            get { return backColor1; }
            set
            {
                // Draw reads the base field, and Toggle reads backColor1, so both are set.
                backColor = value;
                backColor1 = value;
            }
        }

        /// <summary>
        /// Provides the ForeColor used when Toggling.
        /// </summary>
        public Color ForeColor2
        {
            get { return foreColor2; }
            set
            {
                foreColor2 = value;
            }
        }

        /// <summary>
        /// Provides the first forecolor. The other forecolor is not used in toggling.
        /// </summary>
        new public Color ForeColor
        {
            get { return foreColor1; }
            set
            {
                foreColor = value;
                // Draw reads the base field, and Toggle reads foreColor1, so both are set.
                foreColor1 = value;
            }
        }

        /// <summary>
        /// The number of ticks per toggle. default is 1.
        /// </summary>
        public int TicksPerToggle
        {
            get { return ticksPerToggle; }
            set
            {
                ticksPerToggle = value;
            }
        }

        /// <summary>
        /// Forces the toggle.
        /// </summary>
        public void Toggle()
        {
            // Applies the colours for the current state, then flips it. The first call applies the
            // first colours.
            backColor = useColor2 ? backColor2 : backColor1;
            foreColor = useColor2 ? foreColor2 : foreColor1;
            useColor2 = !useColor2;
        }

        /// <summary>
        /// Called externally on a timer to make the item toggle.
        /// </summary>
        public void Tick()
        {
            // Toggle fires when tick reaches ticksPerToggle. With the default of 1, every call
            // toggles, so toggles are ticksPerToggle calls apart.
            tick++;
            if (tick >= ticksPerToggle)
            {
                Toggle();
                tick = 0;
            }
        }
    }
}
