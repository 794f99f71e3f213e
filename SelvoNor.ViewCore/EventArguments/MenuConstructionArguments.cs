using System;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for constructing the menus
    /// </summary>
    public class MenuConstructionArguments : EventArgs
    {
    }
}
