namespace SelvoNor.Controls
{
    /// <summary>
    /// Represents a context bar click event handler
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="args">Event arguments</param>
    public delegate void ContextbarClickEventHandler(object sender, ContextBarClickEventArguments args);

    /// <summary>
    /// Represents a context bar cursor info event handler.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="args">Cursor event arguments</param>
    public delegate void ContextbarCursorInfoHandler(object sender, ContextBarCursorEventArguments args);
}
