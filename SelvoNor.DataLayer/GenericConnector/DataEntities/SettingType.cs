namespace SelvoNor.DataLayer.GenericConnector.DataEntities
{
    /// <summary>
    /// The kind of a stored setting.
    /// </summary>
    public enum SettingType
    {
        /// <summary>A setting of the user interface, e.g. a list's sort order or a search bar layout.</summary>
        UISetting
    }
}
