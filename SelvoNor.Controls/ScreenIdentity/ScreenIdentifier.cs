using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelvoNor.Controls.ScreenIdentity
{
    /// <summary> The main class to show where each screen/monitor is in a multi monitor setup. </summary>
    public class ScreenIdentifier
    {
        private Timer timer;
        private List<ScreenWindow> windows = new List<ScreenWindow>();

        /// <summary> Default constructor. </summary>
        public ScreenIdentifier()
        {
        }

        /// <summary> Figures out which monitor/display/screen is where in a multi screen setup. </summary>
        public void Identify()
        {
            // Screens are numbered from 1 in Screen.AllScreens order, so each label is its index
            // in that array plus one.
            int i = 1;

            foreach(Screen screen in Screen.AllScreens)
            {
                CreateWindow(screen, i++);
            }

            // Created after all windows are shown, so the 3000 ms countdown starts once every
            // screen is marked. A countdown still running from an earlier call is disposed, so
            // all windows close 3000 ms after the last call.
            if (timer != null)
            {
                timer.Dispose();
            }
            timer = new Timer
                {
                    Interval = 3000,
                    Enabled = true
                };

            timer.Tick += OnTimer;
        }

        private void OnTimer(object sender, EventArgs args)
        {
            // Disabled first so Tick fires only once and the windows close once.
            timer.Enabled = false;
            timer.Dispose();

            foreach(ScreenWindow window in windows)
            {
                window.Close();
            }
        }

        private void CreateWindow(Screen screen, int i)
        {
            // Manual start position keeps Location. Each window covers only the screen's working
            // area, not its full bounds.
            var window = new ScreenWindow(i)
                {
                    Location = new System.Drawing.Point(screen.WorkingArea.X, screen.WorkingArea.Y),
                    Size = screen.WorkingArea.Size,
                    StartPosition = FormStartPosition.Manual
                };

            window.Show();

            windows.Add(window);
        }
    }
}
