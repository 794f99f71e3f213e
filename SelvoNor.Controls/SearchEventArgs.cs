using System;

namespace SelvoNor.Controls
{
    /// <summary>
    /// Carries the text typed in a search box.
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        public SearchEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
