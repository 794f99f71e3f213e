namespace SelvoNor.DataLayer.BusinessObjects.CustomerOrders
{
    /// <summary>
    /// HTML colours of list view column headers when visual styles are off.
    /// </summary>
    public static class SettingProperty
    {
        public const string HTMLColor_ListView_NormalState = "#F0F0F0";
        public const string HTMLColor_ListView_DownState = "#C8C8C8";
        public const string HTMLColor_ListView_EnterState = "#E0E0E0";
    }
}
