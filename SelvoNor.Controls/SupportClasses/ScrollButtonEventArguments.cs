/*
 * Event data for a scroll button: its text, tag, pressed state, index and key. The setters are
 * internal, so only this assembly can change the values after construction.
 */
using System;

namespace SelvoNor.Controls.SupportClasses
{
    public class ScrollButtonEventArguments : EventArgs
    {
        public ScrollButtonEventArguments(string text, object tag, bool pressed, int index, string key)
        {           
            Tag = tag;
            Text = text;
            Pressed = pressed;
            Index = index;
            Key = key;
        }

        public string Text { get; internal set; }
        public object Tag { get; internal set; }
        public bool Pressed { get; internal set; }
        public int Index { get; internal set; }
        public string Key { get; internal set; }
    }
}
