namespace SelvoNor.Controls.SupportClasses
{
    /// <summary>
    /// Where a touch key sits in a TouchScrollButtonPanel. Docked keys stay at the end of the
    /// panel (right when horizontal, bottom when vertical) and do not scroll.
    /// </summary>
    public enum DockEnum
    {
        DockNone,
        DockEnd
    }

    /// <summary>
    /// Where a touch key draws its image. Center: centred vertically at the left edge, with the
    /// text beside it. Above: centred in the key, without text.
    /// </summary>
    public enum ImageAlignment
    {
        Center,
        Above
    }

    /// <summary>
    /// Keys that draw an arrow instead of text: the scroll arrows at the start and end of a panel.
    /// </summary>
    public enum SpecialKeyEnum
    {
        None,
        StartArrow,
        EndArrow
    }
}
