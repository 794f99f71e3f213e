using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for an event about a list item
    /// </summary>
    public class ListItemEventArguments : EventArgs
    {
    }
}
