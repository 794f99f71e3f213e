namespace SelvoNor.Controls
{
    /// <summary>
    /// Where a separation is placed relative to the product name.
    /// </summary>
    public enum TrackSeperation
    {
        /// <summary>
        /// No separation
        /// </summary>
        None,
        /// <summary>
        /// Separation before the product name
        /// </summary>
        Before,
        /// <summary>
        /// Separation after the product name
        /// </summary>
        After
    }
}
